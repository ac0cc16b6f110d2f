/*
 * Adds to the SQLite database used through FakturaDBContext three linked tables
 * (ProfileImportuWyciagu, WyciagiBankowe and OperacjeBankowe), plus their indexes and a foreign
 * key from Platnosci to OperacjeBankowe. The tables are created in dependency order, since each
 * foreign key needs its principal table to exist first. Bool columns are stored as INTEGER and
 * DateTime columns as TEXT, which is how the SQLite provider maps them. Money columns are CLR
 * doubles declared with the type name "decimal".
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260812013908_WyciagiBankowe")]
    public partial class WyciagiBankowe : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Created first because WyciagiBankowe references it. Apart from the key, every
            // integer and bool column here is non-nullable, so inserts must supply a value for
            // each Kolumna* field, WierszNaglowka, PominWierszeKoncowe and the flags. The text
            // settings, including the two JSON columns, may be null.
            migrationBuilder.CreateTable(
                name: "ProfileImportuWyciagu",
                columns: table => new
                {
                    ProfilImportuWyciaguId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Nazwa = table.Column<string>(type: "TEXT", nullable: true),
                    TypImportu = table.Column<int>(type: "INTEGER", nullable: false),
                    KodowanieZnakow = table.Column<string>(type: "TEXT", nullable: true),
                    Separator = table.Column<string>(type: "TEXT", nullable: true),
                    WierszNaglowka = table.Column<int>(type: "INTEGER", nullable: false),
                    JestDomyslny = table.Column<bool>(type: "INTEGER", nullable: false),
                    FormatDaty = table.Column<string>(type: "TEXT", nullable: true),
                    SeparatorDziesietny = table.Column<string>(type: "TEXT", nullable: true),
                    MapowanieKolumnJson = table.Column<string>(type: "TEXT", nullable: true),
                    NormalizacjaOpisJson = table.Column<string>(type: "TEXT", nullable: true),
                    KolumnaDataOperacji = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaDataKsiegowania = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaKwota = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaSaldo = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaStronaPrzeciwna = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaRachunek = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaTytul = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaNumer = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaTyp = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaKategoria = table.Column<int>(type: "INTEGER", nullable: false),
                    KolumnaWaluta = table.Column<int>(type: "INTEGER", nullable: false),
                    PominWierszeKoncowe = table.Column<int>(type: "INTEGER", nullable: false),
                    OdwrocZnakKwoty = table.Column<bool>(type: "INTEGER", nullable: false),
                    JestAktywny = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    // The key is autoincremented by SQLite, so inserts leave
                    // ProfilImportuWyciaguId unset and read the generated value back.
                    table.PrimaryKey("PK_ProfileImportuWyciagu", x => x.ProfilImportuWyciaguId);
                });

            // KontoBankoweId and ProfilImportuWyciaguId are nullable, so a statement can exist
            // without an account or a profile. DataOd, DataDo, DataImportu and both balances are
            // required.
            migrationBuilder.CreateTable(
                name: "WyciagiBankowe",
                columns: table => new
                {
                    WyciagBankowyId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    KontoBankoweId = table.Column<int>(type: "INTEGER", nullable: true),
                    NazwaPliku = table.Column<string>(type: "TEXT", nullable: true),
                    HashPliku = table.Column<string>(type: "TEXT", nullable: true),
                    NumerWyciagu = table.Column<string>(type: "TEXT", nullable: true),
                    DataOd = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataDo = table.Column<DateTime>(type: "TEXT", nullable: false),
                    SaldoOtwarcia = table.Column<double>(type: "decimal", nullable: false),
                    SaldoZamkniecia = table.Column<double>(type: "decimal", nullable: false),
                    WalutaRachunku = table.Column<string>(type: "TEXT", nullable: true),
                    DataImportu = table.Column<DateTime>(type: "TEXT", nullable: false),
                    SymbolKonta = table.Column<string>(type: "TEXT", nullable: true),
                    LiczbaOperacji = table.Column<int>(type: "INTEGER", nullable: false),
                    ProfilImportuWyciaguId = table.Column<int>(type: "INTEGER", nullable: true),
                    Uuid = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Each statement gets its own autoincremented WyciagBankowyId. OperacjeBankowe
                    // rows attach to this key.
                    table.PrimaryKey("PK_WyciagiBankowe", x => x.WyciagBankowyId);
                    // With SetNull, deleting a row in KontoBankowes keeps its statements and
                    // clears their KontoBankoweId. KontoBankowes must already exist when this
                    // migration runs.
                    table.ForeignKey(
                        name: "FK_WyciagiBankowe_KontoBankowes_KontoBankoweId",
                        column: x => x.KontoBankoweId,
                        principalTable: "KontoBankowes",
                        principalColumn: "KontoBankoweId",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting an import profile also uses SetNull, so statements imported with it
                    // stay and only lose the link.
                    table.ForeignKey(
                        name: "FK_WyciagiBankowe_ProfileImportuWyciagu_ProfilImportuWyciaguId",
                        column: x => x.ProfilImportuWyciaguId,
                        principalTable: "ProfileImportuWyciagu",
                        principalColumn: "ProfilImportuWyciaguId",
                        onDelete: ReferentialAction.SetNull);
                });

            // Created after WyciagiBankowe because every operation must belong to a statement:
            // WyciagBankowyId is non-nullable. DataKsiegowania and KategoriaKosztuId are optional,
            // while DataOperacji, Kwota, Kierunek, Stan and Zatwierdzona are required.
            migrationBuilder.CreateTable(
                name: "OperacjeBankowe",
                columns: table => new
                {
                    OperacjaBankowaId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    WyciagBankowyId = table.Column<int>(type: "INTEGER", nullable: false),
                    LpWyciagu = table.Column<int>(type: "INTEGER", nullable: false),
                    DataOperacji = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataKsiegowania = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Kwota = table.Column<double>(type: "decimal", nullable: false),
                    Kierunek = table.Column<int>(type: "INTEGER", nullable: false),
                    StronaPrzeciwna = table.Column<string>(type: "TEXT", nullable: true),
                    RachunekStronyPrzeciwnej = table.Column<string>(type: "TEXT", nullable: true),
                    TytulOperacji = table.Column<string>(type: "TEXT", nullable: true),
                    NumerSzczegolowy = table.Column<string>(type: "TEXT", nullable: true),
                    TypOperacji = table.Column<string>(type: "TEXT", nullable: true),
                    KategoriaOperacji = table.Column<string>(type: "TEXT", nullable: true),
                    Waluta = table.Column<string>(type: "TEXT", nullable: true),
                    HashOperacji = table.Column<string>(type: "TEXT", nullable: true),
                    Stan = table.Column<int>(type: "INTEGER", nullable: false),
                    Zatwierdzona = table.Column<bool>(type: "INTEGER", nullable: false),
                    KategoriaKosztuId = table.Column<int>(type: "INTEGER", nullable: true),
                    Uwagi = table.Column<string>(type: "TEXT", nullable: true),
                    Uuid = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The autoincremented OperacjaBankowaId is the value that Platnosci rows point
                    // to through the foreign key added at the end.
                    table.PrimaryKey("PK_OperacjeBankowe", x => x.OperacjaBankowaId);
                    // Restrict blocks deleting a KategorieKosztow row while any operation still
                    // references it. To delete the category, first clear or reassign
                    // KategoriaKosztuId on those operations.
                    table.ForeignKey(
                        name: "FK_OperacjeBankowe_KategorieKosztow_KategoriaKosztuId",
                        column: x => x.KategoriaKosztuId,
                        principalTable: "KategorieKosztow",
                        principalColumn: "KategoriaKosztuId",
                        onDelete: ReferentialAction.Restrict);
                    // Cascade removes all of a statement's operations when the statement is
                    // deleted. That cascade can still fail if a Platnosci row references one of
                    // those operations, because that foreign key has no delete action.
                    table.ForeignKey(
                        name: "FK_OperacjeBankowe_WyciagiBankowe_WyciagBankowyId",
                        column: x => x.WyciagBankowyId,
                        principalTable: "WyciagiBankowe",
                        principalColumn: "WyciagBankowyId",
                        onDelete: ReferentialAction.Cascade);
                });

            // A plain non-unique index on the booking date, which speeds up filtering and sorting
            // operations by DataKsiegowania. Rows with a null date are still stored.
            migrationBuilder.CreateIndex(
                name: "idx_operacje_dataksiegowania",
                table: "OperacjeBankowe",
                column: "DataKsiegowania");

            // Non-unique, so the database accepts two operations with the same HashOperacji. The
            // index only makes lookups by hash fast, and any duplicate check has to happen in code
            // before inserting.
            migrationBuilder.CreateIndex(
                name: "idx_operacje_hashoperacji",
                table: "OperacjeBankowe",
                column: "HashOperacji");

            // Indexes Stan so that queries selecting operations in a given state avoid a full
            // table scan.
            migrationBuilder.CreateIndex(
                name: "idx_operacje_stan",
                table: "OperacjeBankowe",
                column: "Stan");

            // Indexes the foreign key column, so finding the operations that use a category,
            // including the Restrict check on delete, does not scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_OperacjeBankowe_KategoriaKosztuId",
                table: "OperacjeBankowe",
                column: "KategoriaKosztuId");

            // Supports loading a statement's operations and the cascade delete. Both look rows up
            // by WyciagBankowyId.
            migrationBuilder.CreateIndex(
                name: "IX_OperacjeBankowe_WyciagBankowyId",
                table: "OperacjeBankowe",
                column: "WyciagBankowyId");

            // Like the operation hash, HashPliku is indexed without uniqueness, so importing the
            // same file twice is not rejected by the database itself.
            migrationBuilder.CreateIndex(
                name: "idx_wyciagi_hashpliku",
                table: "WyciagiBankowe",
                column: "HashPliku");

            // Composite index ordered by account, then start date. It serves queries filtering on
            // KontoBankoweId alone or on KontoBankoweId plus a DataOd range, but not queries
            // filtering on DataOd alone.
            migrationBuilder.CreateIndex(
                name: "idx_wyciagi_konto_dataod",
                table: "WyciagiBankowe",
                columns: new[] { "KontoBankoweId", "DataOd" });

            // Indexes the profile foreign key, so the SetNull update on profile deletion can find
            // the affected statements quickly.
            migrationBuilder.CreateIndex(
                name: "IX_WyciagiBankowe_ProfilImportuWyciaguId",
                table: "WyciagiBankowe",
                column: "ProfilImportuWyciaguId");

            // Only adds the constraint: Platnosci and its OperacjaBankowaId column must already
            // exist, and existing values must match OperacjeBankowe keys or be null. No onDelete
            // is given, so the default NoAction applies and an operation referenced by a payment
            // cannot be deleted until that reference is cleared.
            migrationBuilder.AddForeignKey(
                name: "FK_Platnosci_OperacjeBankowe_OperacjaBankowaId",
                table: "Platnosci",
                column: "OperacjaBankowaId",
                principalTable: "OperacjeBankowe",
                principalColumn: "OperacjaBankowaId");
        }
    }
}
