/*
 * Adds nullable columns to three tables and links Kotrahents to Uzytkowniks through a new indexed
 * foreign key; Down removes each addition in reverse dependency order, constraint first, then
 * index, then columns. The two CenaZakupuSnapshot columns share one definition, so a change to one
 * should be mirrored in the other.
 */
#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace FakturaData.Migrations.MySql.Migrations
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260813002139_CenaZakupuSnapshotIOpiekun")]
    public partial class CenaZakupuSnapshotIOpiekun : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows get NULL and no default value is needed; a decimal(18,4)
            // holds up to 14 integer digits and 4 fractional ones.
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

            // Nullable, so existing Kotrahents rows start without an OpiekunID link.
            migrationBuilder.AddColumn<int>(
                name: "OpiekunID",
                table: "Kotrahents",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_OpiekunID",
                table: "Kotrahents",
                column: "OpiekunID");

            // NoAction makes MySQL reject deleting a Uzytkowniks row still referenced by OpiekunID
            // instead of cascading or nulling it.
            migrationBuilder.AddForeignKey(
                name: "FK_Kotrahents_Uzytkowniks_OpiekunID",
                table: "Kotrahents",
                column: "OpiekunID",
                principalTable: "Uzytkowniks",
                principalColumn: "UzytkownikID",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint must go before its index, since MySQL refuses to drop an index a
            // foreign key still uses.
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
