/*
 * Copies the data of the local SQLite database into a remote SQL Server or MySQL database,
 * replacing what is there. Eksportuj first applies EF Core migrations on the target so its tables
 * exist, then orders the model's tables parent-before-child. The provider-specific method deletes
 * all rows in reverse of that order and refills each table from a SQLite reader, mapping columns
 * by name onto the target's own schema and converting each value with Konwertuj. SQL Server rows
 * go through SqlBulkCopy in batches of 5000; MySQL rows go through parameterised multi-row INSERTs
 * of 200. Progress is reported once per table, and a failure is rethrown with the table name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using FakturaData;
using MySqlConnector;
using Microsoft.Data.Sqlite;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Desktop2.Helpers;

/// <summary>
/// Eksport lokalnej bazy (Sqlite) do docelowego serwera (SQL Server / MySQL).
/// Tryb zastępowania: DELETE-all + INSERT.
/// </summary>
public static class EksportBazyDoSerweraService
{
    /// <param name="postep">Raportuje (nazwa tabeli, numer, łączna liczba tabel).</param>
    public static void Eksportuj(DatabaseProvider provider, string connString, string mySqlWersja,
        IProgress<(string Tabela, int Numer, int Razem)>? postep)
    {
        // SQLite is the source here, so it cannot also be the target.
        if (provider == DatabaseProvider.Sqlite)
            throw new ArgumentException("Eksport wymaga zdalnego providera.", nameof(provider));

        // Docelowy schemat (Migrate) na serwerze, do którego eksportujemy.
        var opcje = new DbContextOptionsBuilder<FakturaDBContext>();
        // The options point at the target server, not at the local file.
        DataSourceConfig.ConfigureProvider(opcje, provider, connString, mySqlWersja);

        List<string> tabele;
        // This context is used only to migrate and to read the model. It is disposed before
        // copying starts, and the copy runs on separate connections.
        using (var ctx = new FakturaDBContext(opcje.Options))
        {
            ctx.Database.SetCommandTimeout(600);
            ctx.Database.Migrate(); // tabele na serwerze
            FakturaDbBootstrap.WylaczEgzekwowanieFK(ctx, provider);

            // Table order comes from the EF model, so only tables mapped there are exported.
            tabele = TabeleWKolejnosciZaleznosci(ctx.Model);
        }

        if (provider == DatabaseProvider.SqlServer)
            EksportujDoSqlServer(connString, tabele, postep);
        else
            EksportujDoMySql(connString, tabele, postep);
    }

    /// <summary>Tabele posortowane tak, by rodzic szedł przed dzieckiem (wstawianie).</summary>
    private static List<string> TabeleWKolejnosciZaleznosci(IModel model)
    {
        // Maps each table to the set of tables it references. Several entity types sharing one
        // table merge into one entry, and a self-reference is left out so it cannot block its own
        // table.
        var zaleznosci = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
        foreach (var et in model.GetEntityTypes())
        {
            var tabela = et.GetTableName();
            if (tabela == null)
                continue;
            if (!zaleznosci.TryGetValue(tabela, out var rodzice))
                zaleznosci[tabela] = rodzice = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var fk in et.GetForeignKeys())
            {
                var rodzic = fk.PrincipalEntityType.GetTableName();
                if (rodzic != null && !string.Equals(rodzic, tabela, StringComparison.OrdinalIgnoreCase))
                    rodzice.Add(rodzic);
            }
        }

        var wynik = new List<string>();
        var pozostale = new Dictionary<string, HashSet<string>>(zaleznosci, StringComparer.OrdinalIgnoreCase);
        // Each round takes every table whose parents are all already placed, in alphabetical
        // order. For example, with Pozycje referencing Dokumenty and Dokumenty referencing
        // Kontrahenci, the rounds yield Kontrahenci, then Dokumenty, then Pozycje.
        while (pozostale.Count > 0)
        {
            var gotowe = pozostale
                .Where(kv => kv.Value.All(z => !pozostale.ContainsKey(z)))
                .Select(kv => kv.Key)
                .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Taking one table when a round is stuck guarantees progress, so the loop ends after
            // at most as many rounds as there are tables.
            if (gotowe.Count == 0) // cykl: weź pierwszą pozostałą tabelę
                gotowe.Add(pozostale.Keys.First());
            foreach (var tabela in gotowe)
            {
                wynik.Add(tabela);
                pozostale.Remove(tabela);
            }
        }

        return wynik;
    }

    private static void EksportujDoSqlServer(string connString, List<string> tabele,
        IProgress<(string Tabela, int Numer, int Razem)>? postep)
    {
        using var sqlite = new SqliteConnection(ConnectionStringProvider.Get());
        sqlite.Open();
        using var sql = new SqlConnection(connString);
        sql.Open();

        // Wyczyść w odwrotnej kolejności (dzieci przed rodzicami)
        using (var cmd = sql.CreateCommand())
        {
            cmd.CommandTimeout = 600;
            for (var i = tabele.Count - 1; i >= 0; i--)
            {
                cmd.CommandText = $"DELETE FROM [{tabele[i]}]";
                cmd.ExecuteNonQuery();
            }
        }

        var numer = 0;
        foreach (var tabela in tabele)
        {
            numer++;
            // Progress is reported before the table is read, so a table missing from SQLite still
            // counts toward the total.
            postep?.Report((tabela, numer, tabele.Count));

            try
            {
                // Schemat z serwera (TOP 0), nie z Sqlite.
                var wzor = new DataTable();
                // The empty result gives the DataTable the server's column names and types, which
                // Konwertuj then converts values to.
                using (var da = new SqlDataAdapter($"SELECT TOP 0 * FROM [{tabela}]", sql))
                    da.Fill(wzor);

                using var czytaj = OtworzCzytnikSqlite(sqlite, tabela);
                // A table absent from the SQLite file is skipped, and its rows on the target stay
                // deleted.
                if (czytaj == null)
                    continue;

                // Clone copies only the structure. This table is then filled, flushed and cleared
                // in turn.
                var kolumny = wzor.Clone();
                var mapa = MapaKolumn(czytaj, kolumny);

                // KeepIdentity writes the SQLite key values into identity columns instead of
                // letting the server number them, so foreign keys copied into child tables still
                // match.
                using var bulk = new SqlBulkCopy(sql, SqlBulkCopyOptions.TableLock | SqlBulkCopyOptions.KeepIdentity, null)
                {
                    DestinationTableName = $"[{tabela}]",
                    BulkCopyTimeout = 600,
                    BatchSize = 5000
                };
                // Every target column is mapped, including ones with no SQLite counterpart; those
                // keep the new row's default values.
                foreach (DataColumn k in kolumny.Columns)
                    bulk.ColumnMappings.Add(k.ColumnName, k.ColumnName);

                while (czytaj.Read())
                {
                    var wiersz = kolumny.NewRow();
                    foreach (var (idx, kol) in mapa)
                        wiersz[kol] = Konwertuj(czytaj.GetValue(idx), kol.DataType);
                    kolumny.Rows.Add(wiersz);

                    // Rows are sent every 5000 and the table is cleared. For example, 12 000 rows
                    // go as 5000, 5000, and the final 2000 after the loop.
                    if (kolumny.Rows.Count >= 5000)
                    {
                        bulk.WriteToServer(kolumny);
                        kolumny.Clear();
                    }
                }

                if (kolumny.Rows.Count > 0)
                    bulk.WriteToServer(kolumny);
            }
            catch (Exception ex)
            {
                // Wrapping keeps the original exception as the inner one and names the failing
                // table. Later tables are not attempted.
                throw new InvalidOperationException($"Blad eksportu tabeli '{tabela}': {ex.Message}", ex);
            }
        }
    }

    private static void EksportujDoMySql(string connString, List<string> tabele,
        IProgress<(string Tabela, int Numer, int Razem)>? postep)
    {
        using var sqlite = new SqliteConnection(ConnectionStringProvider.Get());
        sqlite.Open();
        using var my = new MySqlConnection(connString);
        my.Open();

        using (var cmd = my.CreateCommand())
        {
            cmd.CommandTimeout = 600;
            // This session setting stays on this connection, which is also used for every INSERT
            // below, so rows load regardless of whether their parents exist yet.
            cmd.CommandText = "SET FOREIGN_KEY_CHECKS=0";
            cmd.ExecuteNonQuery();
            for (var i = tabele.Count - 1; i >= 0; i--)
            {
                cmd.CommandText = $"DELETE FROM `{tabele[i]}`";
                cmd.ExecuteNonQuery();
            }
        }

        var numer = 0;
        foreach (var tabela in tabele)
        {
            numer++;
            postep?.Report((tabela, numer, tabele.Count));

            try
            {
                var wzor = new DataTable();
                // LIMIT 0 reads the target schema without any rows, as TOP 0 does for SQL Server.
                using (var da = new MySqlDataAdapter($"SELECT * FROM `{tabela}` LIMIT 0", my))
                    da.Fill(wzor);

                using var czytaj = OtworzCzytnikSqlite(sqlite, tabela);
                if (czytaj == null)
                    continue;

                var mapa = MapaKolumn(czytaj, wzor);
                // With no column shared by name between source and target, there is nothing to
                // insert.
                if (mapa.Count == 0)
                    continue;

                // The quoted column list is built once per table and reused for every batch, in
                // the same order as the values.
                var kolumny = string.Join(",", mapa.Select(m => $"`{m.Kol.ColumnName}`"));

                const int rozmiarPaczki = 200;
                var paczki = new List<object?[]>(rozmiarPaczki);

                while (czytaj.Read())
                {
                    // Values are stored in mapa order, matching the column list built above.
                    var wartosci = new object?[mapa.Count];
                    for (var i = 0; i < mapa.Count; i++)
                        wartosci[i] = Konwertuj(czytaj.GetValue(mapa[i].Index), mapa[i].Kol.DataType);
                    paczki.Add(wartosci);

                    // For example, 450 rows go as 200, 200, and the last 50 after the loop.
                    if (paczki.Count >= rozmiarPaczki)
                    {
                        WstawPaczkeMySql(my, tabela, kolumny, mapa.Count, paczki);
                        paczki.Clear();
                    }
                }

                if (paczki.Count > 0)
                    WstawPaczkeMySql(my, tabela, kolumny, mapa.Count, paczki);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Blad eksportu tabeli '{tabela}': {ex.Message}", ex);
            }
        }
    }

    private static void WstawPaczkeMySql(MySqlConnection my, string tabela, string kolumny,
        int liczbaKolumn, List<object?[]> wiersze)
    {
        using var cmd = my.CreateCommand();
        cmd.CommandTimeout = 600;

        var sb = new System.Text.StringBuilder();
        // Builds one multi-row INSERT. Two rows of three columns give VALUES
        // (@p0_0,@p0_1,@p0_2),(@p1_0,@p1_1,@p1_2), so a full batch of 200 rows with 10 columns
        // carries 2000 parameters.
        sb.Append("INSERT INTO `").Append(tabela).Append("` (").Append(kolumny).Append(") VALUES ");
        for (var w = 0; w < wiersze.Count; w++)
        {
            sb.Append(w > 0 ? ",(" : "(");
            for (var k = 0; k < liczbaKolumn; k++)
            {
                var p = $"@p{w}_{k}";
                sb.Append(k > 0 ? "," : "").Append(p);
                // Values are bound as parameters, and the DBNull from Konwertuj becomes SQL NULL.
                cmd.Parameters.AddWithValue(p, wiersze[w][k]);
            }
            sb.Append(')');
        }
        cmd.CommandText = sb.ToString();
        cmd.ExecuteNonQuery();
    }

    /// <summary>Czytnik SELECT * z Sqlite; null gdy tabeli fizycznie brak.</summary>
    private static SqliteDataReader? OtworzCzytnikSqlite(SqliteConnection sqlite, string tabela)
    {
        var cmd = sqlite.CreateCommand();
        cmd.CommandText = $"SELECT * FROM \"{tabela}\""; // nazwy tabel z modelu EF, nie z wejścia użytkownika
        try
        {
            return cmd.ExecuteReader();
        }
        catch (SqliteException ex)
        {
            // Only a missing table gives null and the table is skipped; other errors propagate.
            cmd.Dispose();
            // Only SQLite error code 1 with a "no such table" message counts as a missing table.
            // Every other error, including other code 1 errors, is rethrown.
            if (ex.SqliteErrorCode != 1 || !ex.Message.Contains("no such table", StringComparison.OrdinalIgnoreCase))
                throw;
            return null;
        }
    }

    /// <summary>Mapuje kolumny SELECT-a na kolumny tabeli docelowej (PO NAZWIE).</summary>
    private static List<(int Index, DataColumn Kol)> MapaKolumn(SqliteDataReader czytaj, DataTable wzor)
    {
        var mapa = new List<(int, DataColumn)>();
        // Columns are matched by name, and SQLite columns absent on the target are dropped. The
        // reader index is kept so values are read by position.
        for (var i = 0; i < czytaj.FieldCount; i++)
        {
            var nazwa = czytaj.GetName(i);
            var kol = wzor.Columns[nazwa];
            if (kol != null)
                mapa.Add((i, kol));
        }
        return mapa;
    }

    /// <summary>Konwersja wartości z Sqlite na typ kolumny docelowej.</summary>
    private static object Konwertuj(object? wartosc, Type typDocelowy)
    {
        // Null or DBNull becomes DBNull.Value, so both DataRow and parameters store NULL.
        if (wartosc == null || wartosc is DBNull)
            return DBNull.Value;

        // Nullable target types are unwrapped first, so an int? column is handled as int.
        var typ = Nullable.GetUnderlyingType(typDocelowy) ?? typDocelowy;
        // A value already of the target type, such as a long for a bigint column, passes through
        // unchanged.
        if (typ.IsInstanceOfType(wartosc))
            return wartosc;

        if (typ == typeof(Guid))
            return wartosc is byte[] b ? new Guid(b) : Guid.Parse(Convert.ToString(wartosc, System.Globalization.CultureInfo.InvariantCulture)!);
        // Dates and times stored as text are parsed with the invariant culture, independent of the
        // machine's regional settings.
        if (typ == typeof(DateTime))
            return DateTime.Parse(Convert.ToString(wartosc, System.Globalization.CultureInfo.InvariantCulture)!,
                System.Globalization.CultureInfo.InvariantCulture);
        if (typ == typeof(TimeSpan))
            return TimeSpan.Parse(Convert.ToString(wartosc, System.Globalization.CultureInfo.InvariantCulture)!,
                System.Globalization.CultureInfo.InvariantCulture);
        if (typ == typeof(byte[]))
            return wartosc; // BLOB

        // Remaining cases use Convert.ChangeType; for example, SQLite's long 1 becomes true for a
        // bool column or an int for an int column. Values that cannot convert throw, and the
        // caller wraps that with the table name.
        return Convert.ChangeType(wartosc, typ, System.Globalization.CultureInfo.InvariantCulture);
    }
}
