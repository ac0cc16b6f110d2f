/*
 * Sets up cost categories and a payment register in the SQLite database behind FakturaDBContext,
 * then fills the register from amounts already recorded as paid on documents. Up runs its steps in
 * order: it creates both tables, then the indexes, then a raw SQL insert. The insert needs
 * Platnosci and its foreign key to exist first. KategorieKosztow is not linked to Platnosci or
 * Dokuments here, and its NaszaFirmaId is a nullable integer with no foreign key.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using FakturaData;

#nullable disable

namespace FakturaData.Migrations
{
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260812012500_KategorieKosztowIRozrachunki")]
    /// <inheritdoc />
    public partial class KategorieKosztowIRozrachunki : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Booleans such as Nieaktywna are stored as INTEGER because SQLite has no boolean
            // type. Nazwa is nullable, so the database does not require a name.
            migrationBuilder.CreateTable(
                name: "KategorieKosztow",
                columns: table => new
                {
                    KategoriaKosztuId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    Nazwa = table.Column<string>(type: "TEXT", nullable: true),
                    OpisPodpowiedz = table.Column<string>(type: "TEXT", nullable: true),
                    OpisBaza = table.Column<string>(type: "TEXT", nullable: true),
                    KolejnoscWyswietlania = table.Column<int>(type: "INTEGER", nullable: false),
                    Nieaktywna = table.Column<bool>(type: "INTEGER", nullable: false),
                    NaszaFirmaId = table.Column<int>(type: "INTEGER", nullable: true)
                },
                constraints: table =>
                {
                    // With the Sqlite:Autoincrement annotation, SQLite hands out increasing ids
                    // and does not reuse the ids of deleted rows.
                    table.PrimaryKey("PK_KategorieKosztow", x => x.KategoriaKosztuId);
                });

            // Only DokumentID is required and enforced as a relation. OperacjaBankowaId and
            // DokumentKasowyID are nullable integers with no foreign key, so the database does not
            // check them. Kwota is a double in a column declared decimal, which SQLite treats with
            // numeric affinity rather than as an exact decimal.
            migrationBuilder.CreateTable(
                name: "Platnosci",
                columns: table => new
                {
                    PlatnoscId = table.Column<int>(type: "INTEGER", nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    DokumentID = table.Column<int>(type: "INTEGER", nullable: false),
                    OperacjaBankowaId = table.Column<int>(type: "INTEGER", nullable: true),
                    Kwota = table.Column<double>(type: "decimal", nullable: false),
                    DataPlatnosci = table.Column<DateTime>(type: "TEXT", nullable: false),
                    DataZastepcza = table.Column<bool>(type: "INTEGER", nullable: false),
                    Zrodlo = table.Column<int>(type: "INTEGER", nullable: false),
                    DokumentKasowyID = table.Column<int>(type: "INTEGER", nullable: true),
                    Automatyczna = table.Column<bool>(type: "INTEGER", nullable: false),
                    PewnoscDopasowania = table.Column<int>(type: "INTEGER", nullable: true),
                    RegulaDopasowania = table.Column<string>(type: "TEXT", nullable: true),
                    DataUtworzenia = table.Column<DateTime>(type: "TEXT", nullable: false),
                    Uwagi = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Platnosci", x => x.PlatnoscId);
                    // Cascade means deleting a document also deletes all of its payment rows,
                    // including the backfilled ones.
                    table.ForeignKey(
                        name: "FK_Platnosci_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID",
                        onDelete: ReferentialAction.Cascade);
                });

            // Supports queries that filter categories by their Nieaktywna flag.
            migrationBuilder.CreateIndex(
                name: "idx_kategoriekosztow_nieaktywna",
                table: "KategorieKosztow",
                column: "Nieaktywna");

            // Serves lookups of a document's payments, including the NOT EXISTS check in the
            // backfill below. For example, a document with Zaplacono 150 and no DataZaplaty gets
            // one row: Kwota 150, dated DataWystawienia, with DataZastepcza set to 1.
            migrationBuilder.CreateIndex(
                name: "idx_platnosci_dokumentid",
                table: "Platnosci",
                column: "DokumentID");

            // Finds the payments tied to a bank operation. All backfilled rows leave this column
            // NULL.
            migrationBuilder.CreateIndex(
                name: "idx_platnosci_operacjabankowaid",
                table: "Platnosci",
                column: "OperacjaBankowaId");

            // ---- Backfill rejestru platnosci -----------------
            // Dla KAZDEGO istniejacego dokumentu z Zaplacono > 0 powstaje dokladnie jeden wpis Platnosci:
            // Zrodlo=WpisTechniczny, data = DataZaplaty (gdy brak -> DataWystawienia, DataZastepcza=true),
            // kwota = Zaplacono (czesciowe tez). Idempotentne: WHERE NOT EXISTS chroni przed podwojnym wpisaniem.
            migrationBuilder.Sql(@"
INSERT INTO Platnosci
  (DokumentID, OperacjaBankowaId, Kwota, DataPlatnosci, DataZastepcza, Zrodlo,
   DokumentKasowyID, Automatyczna, PewnoscDopasowania, RegulaDopasowania, DataUtworzenia, Uwagi)
SELECT d.DokumentID, NULL, d.Zaplacono,
       COALESCE(d.DataZaplaty, d.DataWystawienia),
       CASE WHEN d.DataZaplaty IS NULL THEN 1 ELSE 0 END,
       4, NULL, 0, NULL, NULL, datetime('now'),
       'Wpis techniczny utworzony przy wdrozeniu rozrachunkow (saldo sprzed modulu).'
FROM Dokuments d
WHERE d.Zaplacono > 0
  AND NOT EXISTS (SELECT 1 FROM Platnosci p WHERE p.DokumentID = d.DokumentID);
");
        }
    }
}
