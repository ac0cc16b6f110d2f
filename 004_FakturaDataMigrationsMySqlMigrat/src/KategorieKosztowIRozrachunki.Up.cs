/*
 * Creates two tables in the forward step. KategorieKosztow holds categories with a name, two
 * descriptions, a display order, an inactive flag and an optional NaszaFirmaId. Platnosci holds
 * payment rows, each tied to one Dokuments row, with amount, dates, source and matching details.
 * Both tables use auto-increment integer keys and utf8mb4 text. The indexes are created only after
 * both tables exist. The existing Dokuments table with its DokumentID key must already be present,
 * since Platnosci references it.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    public partial class KategorieKosztowIRozrachunki
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IdentityColumn makes MySQL generate KategoriaKosztuId with AUTO_INCREMENT.
            // NaszaFirmaId is a nullable int with no foreign key in this method, so any integer or
            // NULL is accepted.
            migrationBuilder.CreateTable(
                name: "KategorieKosztow",
                columns: table => new
                {
                    KategoriaKosztuId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Nazwa = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OpisPodpowiedz = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OpisBaza = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KolejnoscWyswietlania = table.Column<int>(type: "int", nullable: false),
                    Nieaktywna = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    NaszaFirmaId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KategorieKosztow", x => x.KategoriaKosztuId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Kwota is decimal(18,4): 18 digits in total, 4 of them after the point, so the
            // largest value is 99999999999999.9999. Of the reference columns, only DokumentID is
            // NOT NULL. OperacjaBankowaId, DokumentKasowyID and PewnoscDopasowania may be NULL.
            migrationBuilder.CreateTable(
                name: "Platnosci",
                columns: table => new
                {
                    PlatnoscId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DokumentID = table.Column<int>(type: "int", nullable: false),
                    OperacjaBankowaId = table.Column<int>(type: "int", nullable: true),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    DataPlatnosci = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataZastepcza = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Zrodlo = table.Column<int>(type: "int", nullable: false),
                    DokumentKasowyID = table.Column<int>(type: "int", nullable: true),
                    Automatyczna = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PewnoscDopasowania = table.Column<int>(type: "int", nullable: true),
                    RegulaDopasowania = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataUtworzenia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Platnosci", x => x.PlatnoscId);
                    // With Cascade, deleting a Dokuments row also deletes every Platnosci row
                    // pointing at it. DokumentID is the only column in this table bound by a
                    // foreign key.
                    table.ForeignKey(
                        name: "FK_Platnosci_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.CreateIndex(
                name: "idx_kategoriekosztow_nieaktywna",
                table: "KategorieKosztow",
                column: "Nieaktywna");

            // These indexes are non-unique, so several payments may share the same DokumentID or
            // OperacjaBankowaId.
            migrationBuilder.CreateIndex(
                name: "idx_platnosci_dokumentid",
                table: "Platnosci",
                column: "DokumentID");

            migrationBuilder.CreateIndex(
                name: "idx_platnosci_operacjabankowaid",
                table: "Platnosci",
                column: "OperacjaBankowaId");
        }
    }
}
