/*
 * Entity Framework Core migration that adds nullable purchase-price snapshot columns to two
 * document-line tables and a nullable reference from Kotrahents to Uzytkowniks. Up creates the
 * columns, then the index, then the foreign key. Down undoes these steps in reverse order, so it
 * discards any values stored in the new columns.
 */
using FakturaData;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace FakturaData.Migrations.SqlServer.Migrations
{
    public partial class CenaZakupuSnapshotIOpiekun : Migration
    {
        /// <summary>
        /// All three columns are nullable, so existing rows take NULL and need no default value.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // With precision 18 and scale 4, a value can have up to 14 digits before the decimal
            // point and 4 after, for example 12345.6789.
            migrationBuilder.AddColumn<decimal>(
                name: "CenaZakupuSnapshot",
                table: "PozycjaDokumentus",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "CenaZakupuSnapshot",
                table: "PozycjaDokumentuMags",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OpiekunID",
                table: "Kotrahents",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_OpiekunID",
                table: "Kotrahents",
                column: "OpiekunID");

            // Because of NoAction, SQL Server rejects deleting a user while any Kotrahents row
            // still references it.
            migrationBuilder.AddForeignKey(
                name: "FK_Kotrahents_Uzytkowniks_OpiekunID",
                table: "Kotrahents",
                column: "OpiekunID",
                principalTable: "Uzytkowniks",
                principalColumn: "UzytkownikID",
                onDelete: ReferentialAction.NoAction);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint and index are dropped first because SQL Server will not drop a column
            // they depend on.
            migrationBuilder.DropForeignKey(
                name: "FK_Kotrahents_Uzytkowniks_OpiekunID",
                table: "Kotrahents");

            migrationBuilder.DropIndex(
                name: "IX_Kotrahents_OpiekunID",
                table: "Kotrahents");

            migrationBuilder.DropColumn(
                name: "CenaZakupuSnapshot",
                table: "PozycjaDokumentus");

            migrationBuilder.DropColumn(
                name: "CenaZakupuSnapshot",
                table: "PozycjaDokumentuMags");

            migrationBuilder.DropColumn(
                name: "OpiekunID",
                table: "Kotrahents");
        }
    }
}
