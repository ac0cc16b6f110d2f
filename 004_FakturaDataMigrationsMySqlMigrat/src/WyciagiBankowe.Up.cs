/*
 * Up creates three tables in the order their foreign keys require: ProfileImportuWyciagu first,
 * then WyciagiBankowe, which points to it and to KontoBankowes, then OperacjeBankowe, which points
 * to WyciagiBankowe and to KategorieKosztow. Only after all three exist does it add the secondary
 * indexes. Last, it adds a foreign key from the Platnosci table to OperacjeBankowe. Each table
 * gets an auto-increment int key, and every text column uses utf8mb4.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    public partial class WyciagiBankowe
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This table must exist before WyciagiBankowe, whose foreign key refers to it. The
            // IdentityColumn annotation makes the key AUTO_INCREMENT. The text columns are
            // nullable longtext, while every int and bool column is NOT NULL, so each inserted row
            // must carry a value for them.
            migrationBuilder.CreateTable(
                name: "ProfileImportuWyciagu",
                columns: table => new
                {
                    ProfilImportuWyciaguId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Nazwa = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypImportu = table.Column<int>(type: "int", nullable: false),
                    Separator = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KodowanieZnakow = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WierszNaglowka = table.Column<int>(type: "int", nullable: false),
                    FormatDaty = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SeparatorDziesietny = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KolumnaDataKsiegowania = table.Column<int>(type: "int", nullable: false),
                    KolumnaDataOperacji = table.Column<int>(type: "int", nullable: false),
                    KolumnaTytul = table.Column<int>(type: "int", nullable: false),
                    KolumnaStronaPrzeciwna = table.Column<int>(type: "int", nullable: false),
                    KolumnaRachunek = table.Column<int>(type: "int", nullable: false),
                    KolumnaKwota = table.Column<int>(type: "int", nullable: false),
                    KolumnaSaldo = table.Column<int>(type: "int", nullable: false),
                    KolumnaWaluta = table.Column<int>(type: "int", nullable: false),
                    KolumnaNumer = table.Column<int>(type: "int", nullable: false),
                    JestDomyslny = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    JestAktywny = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    KolumnaKategoria = table.Column<int>(type: "int", nullable: false),
                    KolumnaTyp = table.Column<int>(type: "int", nullable: false),
                    MapowanieKolumnJson = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NormalizacjaOpisJson = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OdwrocZnakKwoty = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PominWierszeKoncowe = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // ProfilImportuWyciaguId is the key that
                    // FK_WyciagiBankowe_ProfileImportuWyciagu_ProfilImportuWyciaguId points to.
                    table.PrimaryKey("PK_ProfileImportuWyciagu", x => x.ProfilImportuWyciaguId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // HashPliku is varchar(255) rather than longtext because idx_wyciagi_hashpliku indexes
            // it, and MySQL cannot index a TEXT column without a prefix length. KontoBankoweId and
            // ProfilImportuWyciaguId are nullable, which the SetNull rules below need.
            migrationBuilder.CreateTable(
                name: "WyciagiBankowe",
                columns: table => new
                {
                    WyciagBankowyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NazwaPliku = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HashPliku = table.Column<string>(type: "varchar(255)", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerWyciagu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataOd = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataDo = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    SaldoOtwarcia = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    SaldoZamkniecia = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    WalutaRachunku = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataImportu = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    SymbolKonta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    LiczbaOperacji = table.Column<int>(type: "int", nullable: false),
                    Uuid = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoBankoweId = table.Column<int>(type: "int", nullable: true),
                    ProfilImportuWyciaguId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // WyciagBankowyId is the key that OperacjeBankowe rows refer to through
                    // FK_OperacjeBankowe_WyciagiBankowe_WyciagBankowyId.
                    table.PrimaryKey("PK_WyciagiBankowe", x => x.WyciagBankowyId);
                    // KontoBankowes with its KontoBankoweId key must already exist, or this
                    // CreateTable fails. Deleting an account keeps its statements and sets their
                    // KontoBankoweId to NULL.
                    table.ForeignKey(
                        name: "FK_WyciagiBankowe_KontoBankowes_KontoBankoweId",
                        column: x => x.KontoBankoweId,
                        principalTable: "KontoBankowes",
                        principalColumn: "KontoBankoweId",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting an import profile keeps the statements made with it and sets their
                    // ProfilImportuWyciaguId to NULL.
                    table.ForeignKey(
                        name: "FK_WyciagiBankowe_ProfileImportuWyciagu_ProfilImportuWyciaguId",
                        column: x => x.ProfilImportuWyciaguId,
                        principalTable: "ProfileImportuWyciagu",
                        principalColumn: "ProfilImportuWyciaguId",
                        onDelete: ReferentialAction.SetNull);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // This table is created after WyciagiBankowe because of the cascade key below.
            // WyciagBankowyId is NOT NULL, so every row must belong to a statement. HashOperacji
            // is varchar(255) so that idx_operacje_hashoperacji can index it.
            migrationBuilder.CreateTable(
                name: "OperacjeBankowe",
                columns: table => new
                {
                    OperacjaBankowaId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    LpWyciagu = table.Column<int>(type: "int", nullable: false),
                    DataOperacji = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataKsiegowania = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Kierunek = table.Column<int>(type: "int", nullable: false),
                    StronaPrzeciwna = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RachunekStronyPrzeciwnej = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TytulOperacji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerSzczegolowy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypOperacji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KategoriaOperacji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Waluta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HashOperacji = table.Column<string>(type: "varchar(255)", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Stan = table.Column<int>(type: "int", nullable: false),
                    Zatwierdzona = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Uuid = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WyciagBankowyId = table.Column<int>(type: "int", nullable: false),
                    KategoriaKosztuId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // OperacjaBankowaId is the key that Platnosci is linked to at the end of Up.
                    table.PrimaryKey("PK_OperacjeBankowe", x => x.OperacjaBankowaId);
                    // With Restrict, deleting a KategorieKosztow row that any operation still
                    // points to fails. Operations without a category, where KategoriaKosztuId is
                    // NULL, never block such a delete.
                    table.ForeignKey(
                        name: "FK_OperacjeBankowe_KategorieKosztow_KategoriaKosztuId",
                        column: x => x.KategoriaKosztuId,
                        principalTable: "KategorieKosztow",
                        principalColumn: "KategoriaKosztuId",
                        onDelete: ReferentialAction.Restrict);
                    // Deleting a statement deletes all its operations with it. If a Platnosci row
                    // points to one of those operations, the key added at the end of Up makes the
                    // whole delete fail instead.
                    table.ForeignKey(
                        name: "FK_OperacjeBankowe_WyciagiBankowe_WyciagBankowyId",
                        column: x => x.WyciagBankowyId,
                        principalTable: "WyciagiBankowe",
                        principalColumn: "WyciagBankowyId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // DataKsiegowania is nullable. A B-tree index still holds the NULL rows, so queries on
            // them can use it.
            migrationBuilder.CreateIndex(
                name: "idx_operacje_dataksiegowania",
                table: "OperacjeBankowe",
                column: "DataKsiegowania");

            // The index is not unique, so the database itself accepts two operations with the same
            // HashOperacji. It only speeds up lookups by that value.
            migrationBuilder.CreateIndex(
                name: "idx_operacje_hashoperacji",
                table: "OperacjeBankowe",
                column: "HashOperacji");

            // Indexes the int Stan column so that filtering operations by state avoids a full
            // table scan.
            migrationBuilder.CreateIndex(
                name: "idx_operacje_stan",
                table: "OperacjeBankowe",
                column: "Stan");

            // Index on the Restrict key column, used when MySQL checks whether a category row may
            // be deleted.
            migrationBuilder.CreateIndex(
                name: "IX_OperacjeBankowe_KategoriaKosztuId",
                table: "OperacjeBankowe",
                column: "KategoriaKosztuId");

            // Index on the cascade key column. A statement's operations are found through it, both
            // for reading and when the cascade deletes them.
            migrationBuilder.CreateIndex(
                name: "IX_OperacjeBankowe_WyciagBankowyId",
                table: "OperacjeBankowe",
                column: "WyciagBankowyId");

            // The index is not unique, so two statements with the same HashPliku are both stored.
            // It only speeds up lookups by that value.
            migrationBuilder.CreateIndex(
                name: "idx_wyciagi_hashpliku",
                table: "WyciagiBankowe",
                column: "HashPliku");

            // The composite index serves queries on an account and a DataOd range, such as
            // KontoBankoweId = 3 and DataOd >= some date. Through its leftmost column it also
            // serves lookups by KontoBankoweId alone, which is why that foreign key gets no
            // separate IX_ index.
            migrationBuilder.CreateIndex(
                name: "idx_wyciagi_konto_dataod",
                table: "WyciagiBankowe",
                columns: new[] { "KontoBankoweId", "DataOd" });

            // Index on the SetNull key to the import profile, used when deleting a profile sets
            // its statements' ProfilImportuWyciaguId to NULL.
            migrationBuilder.CreateIndex(
                name: "IX_WyciagiBankowe_ProfilImportuWyciaguId",
                table: "WyciagiBankowe",
                column: "ProfilImportuWyciaguId");

            // This does not create the OperacjaBankowaId column, so Platnosci must already have
            // it. OperacjeBankowe is still empty here, so MySQL accepts the key only if every
            // existing value in that column is NULL. No onDelete is given, so the action is
            // NoAction, which MySQL enforces like Restrict: a referenced operation cannot be
            // deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Platnosci_OperacjeBankowe_OperacjaBankowaId",
                table: "Platnosci",
                column: "OperacjaBankowaId",
                principalTable: "OperacjeBankowe",
                principalColumn: "OperacjaBankowaId");
        }
    }
}
