/*
 * Opens an MDB file through OLE DB and returns the first table that a SQL query produces. It tries
 * the ACE and JET providers in order and keeps, in static state for the whole process, the one
 * that last opened a connection so that later calls try it first. When every provider fails, it
 * throws a dedicated engine-missing exception if each error says the provider is not registered,
 * and a general one otherwise. ShowAceMissingDialogOnce offers the engine download page at most
 * once per process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows;
using Desktop2.Helpers;
using System.IO;
using System.Diagnostics;

namespace Desktop2.Importing
{
    /// <summary>
    /// Sygnalizuje, że żaden silnik MDB (ACE/JET) nie jest zainstalowany —
    /// wyjątek dla tego przypadku zamiast ogólnego komunikatu zwraca
    /// przyjazny opis.
    /// </summary>
    internal sealed class MdbEngineMissingException : InvalidOperationException
    {
        public MdbEngineMissingException(string message) : base(message) { }
    }

    internal static class MdbHelper
    {
        private const string AceDownloadUrl = "https://www.microsoft.com/en-us/download/details.aspx?id=54920";
        /// <summary>
        /// The order sets the fallback. If 16.0 is not registered, 12.0 is tried next, and JET
        /// comes last.
        /// </summary>
        private static readonly string[] Providers = new[]
        {
            "Microsoft.ACE.OLEDB.16.0",
            "Microsoft.ACE.OLEDB.12.0",
            "Microsoft.Jet.OLEDB.4.0"
        };

        /// <summary>
        /// This is set before the message box is shown, so every later call returns at once, even
        /// if that first dialog throws.
        /// </summary>
        private static bool _dialogShown;
        /// <summary>
        /// This stays null until a connection opens, and it is replaced each time a different
        /// provider succeeds.
        /// </summary>
        private static string _dzialajacyProvider;

        public static DataTable LoadTable(string fileName, string sql)
        {
            // The file is checked before any provider is tried, so a missing file is never
            // reported as a missing engine.
            if (string.IsNullOrWhiteSpace(fileName) || !File.Exists(fileName))
            {
                throw new FileNotFoundException("Nie znaleziono pliku MDB.", fileName);
            }

            List<string> errors = new List<string>();

            // Sprobuj od razu tego providera, ktory zadzialal w tej sesji, zeby nie probowac
            // kolejnych (ciezkich) providerow dla kazdej tabeli.
            IEnumerable<string> myProviders = _dzialajacyProvider == null
                ? Providers
                : new[] { _dzialajacyProvider }.Concat(Providers.Where(p => p != _dzialajacyProvider));

            // If the remembered provider is 12.0, the order becomes 12.0, 16.0 and then JET, with
            // no duplicates.
            foreach (string provider in myProviders)
            {
                OleDbConnection connection;
                // Only creating and opening the connection is guarded. A bad query thrown by Fill
                // reaches the caller without trying the next provider.
                try
                {
                    connection = new OleDbConnection(BuildConnectionString(provider, fileName));
                    connection.Open();
                }
                catch (Exception ex)
                {
                    // Ten provider nie jest zainstalowany / nie dziala — probuj nastepnego.
                    errors.Add(provider + ": " + ex.Message);
                    continue;
                }

                using (connection)
                {
                    // The provider is remembered once Open succeeds, even if the query that
                    // follows fails.
                    _dzialajacyProvider = provider;
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter(sql, connection))
                    {
                        DataSet set = new DataSet();
                        adapter.Fill(set);
                        // Only the first result table is returned, and any further tables filled
                        // into the DataSet are dropped.
                        return set.Tables[0];
                    }
                }
            }

            // Both English and Polish wording are matched. Three "not registered" errors give
            // MdbEngineMissingException, but a single other error, such as a locked file, gives
            // the general exception.
            bool zadenSilnik = errors.All(e => e.IndexOf("not registered", StringComparison.OrdinalIgnoreCase) >= 0
                                               || e.IndexOf("nie jest zarejestrowany", StringComparison.OrdinalIgnoreCase) >= 0);
            // Each provider's error is put on its own line after the message.
            string details = Environment.NewLine + string.Join(Environment.NewLine, errors);
            if (zadenSilnik)
            {
                throw new MdbEngineMissingException(BuildFriendlyMessage() + details);
            }
            throw new InvalidOperationException("Nie można otworzyć bazy MDB żadnym providerem (ACE/JET). Zainstaluj Microsoft Access Database Engine (x86/x64 zgodnie z aplikacją). " + details);
        }

        private static string BuildFriendlyMessage()
        {
            // The engine installed must match the bitness of the running process, so the message
            // names it.
            string bitness = Environment.Is64BitProcess ? "64-bitowej" : "32-bitowej";
            return "Do importu danych z plików MDB (kontrahenci, cennik, faktury, KPiR, faktury cykliczne) wymagany jest bezpłatny " +
                   "składnik Microsoft Access Database Engine w wersji " + bitness + ".";
        }

        /// <summary>
        /// Pokazuje jednorazowe pytanie, czy otworzyć stronę pobierania Microsoft ACE.
        /// </summary>
        public static void ShowAceMissingDialogOnce()
        {
            if (_dialogShown)
            {
                return;
            }
            _dialogShown = true;

            string tekst = BuildFriendlyMessage() + Environment.NewLine + Environment.NewLine +
                           "Jeśli masz zainstalowany Office/Microsoft 365 i instalator zgłosi konflikt, uruchom pobrany plik z parametrem /quiet (np. AccessDatabaseEngine_x64.exe /quiet)." + Environment.NewLine + Environment.NewLine +
                           "Czy otworzyć stronę pobierania Microsoft?";
            MessageBoxResult decyzja = Komunikaty.Pokaz(tekst, "Brak Microsoft Access Database Engine",
                MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (decyzja == MessageBoxResult.Yes)
            {
                try
                {
                    // UseShellExecute is needed for a link to open in the default browser rather
                    // than being run as an executable.
                    Process.Start(new ProcessStartInfo(AceDownloadUrl) { UseShellExecute = true });
                }
                catch
                {
                    // Otwarcie przeglądarki jest best-effort
                }
            }
        }

        private static string BuildConnectionString(string provider, string fileName)
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.Provider = provider;
            builder.DataSource = fileName;
            // With this set to false, credentials are not kept in the connection string once the
            // connection is open.
            builder.PersistSecurityInfo = false;
            return builder.ConnectionString;
        }
    }
}
