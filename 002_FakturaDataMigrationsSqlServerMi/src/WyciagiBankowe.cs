/*
 * Reverses a schema migration by unlinking Platnosci from bank operations and dropping three
 * bank-statement tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations
{
    /// <inheritdoc />
    public partial class WyciagiBankowe : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key from Platnosci is dropped first, because SQL Server will not drop
            // OperacjeBankowe while another table still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_Platnosci_OperacjeBankowe_OperacjaBankowaId",
                table: "Platnosci");

            migrationBuilder.DropTable(
                name: "OperacjeBankowe");

            migrationBuilder.DropTable(
                name: "WyciagiBankowe");

            migrationBuilder.DropTable(
                name: "ProfileImportuWyciagu");
        }
    }
}
