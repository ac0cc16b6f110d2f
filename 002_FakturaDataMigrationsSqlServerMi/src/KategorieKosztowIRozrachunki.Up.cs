/*
 * Creates the KategorieKosztow and Platnosci tables and their indexes, as the Up half of this
 * partial migration class. Platnosci rows hang off Dokuments through a cascading foreign key, so
 * the Dokuments table with its DokumentID key must already exist when this runs. The indexes are
 * created after both tables because each one targets a table built here.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations
{
    public partial class KategorieKosztowIRozrachunki
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // KategoriaKosztuId is an identity seeded at 1 with a step of 1, so the first category
            // gets 1 and the next gets 2. Nieaktywna and KolejnoscWyswietlania are NOT NULL, while
            // the text columns and NaszaFirmaId accept NULL.
            migrationBuilder.CreateTable(
                name: "KategorieKosztow",
                columns: table => new
                {
                    KategoriaKosztuId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Nazwa = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    OpisPodpowiedz = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    OpisBaza = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    KolejnoscWyswietlania = table.Column<int>(type: "int", nullable: false),
                    Nieaktywna = table.Column<bool>(type: "bit", nullable: false),
                    NaszaFirmaId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KategorieKosztow", x => x.KategoriaKosztuId);
                });

            // Kwota is decimal(18,4): up to 14 digits before the point and 4 after. For example,
            // 12345.6789 fits exactly, but a fifth decimal place cannot be stored.
            migrationBuilder.CreateTable(
                name: "Platnosci",
                columns: table => new
                {
                    PlatnoscId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    DokumentID = table.Column<int>(type: "int", nullable: false),
                    OperacjaBankowaId = table.Column<int>(type: "int", nullable: true),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    DataPlatnosci = table.Column<DateTime>(type: "datetime2", nullable: false),
                    DataZastepcza = table.Column<bool>(type: "bit", nullable: false),
                    Zrodlo = table.Column<int>(type: "int", nullable: false),
                    DokumentKasowyID = table.Column<int>(type: "int", nullable: true),
                    Automatyczna = table.Column<bool>(type: "bit", nullable: false),
                    PewnoscDopasowania = table.Column<int>(type: "int", nullable: true),
                    RegulaDopasowania = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DataUtworzenia = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Uwagi = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Platnosci", x => x.PlatnoscId);
                    // Deleting a Dokuments row also deletes all its Platnosci rows through ON
                    // DELETE CASCADE, so payments never outlive their document.
                    table.ForeignKey(
                        name: "FK_Platnosci_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index on Nieaktywna supports filtering categories by the active flag.
            migrationBuilder.CreateIndex(
                name: "idx_kategoriekosztow_nieaktywna",
                table: "KategorieKosztow",
                column: "Nieaktywna");

            // This index on DokumentID serves lookups of a document's payments and the cascade
            // delete from Dokuments.
            migrationBuilder.CreateIndex(
                name: "idx_platnosci_dokumentid",
                table: "Platnosci",
                column: "DokumentID");

            // OperacjaBankowaId is nullable, and this index still covers the rows where it is
            // NULL.
            migrationBuilder.CreateIndex(
                name: "idx_platnosci_operacjabankowaid",
                table: "Platnosci",
                column: "OperacjaBankowaId");
        }
    }
}
