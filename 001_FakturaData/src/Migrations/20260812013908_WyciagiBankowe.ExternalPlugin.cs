/*
 * Reverts the WyciagiBankowe migration: Down removes a foreign key from Platnosci, then drops
 * three tables.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations
{
    public partial class WyciagiBankowe : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This goes first because the constraint makes Platnosci reference OperacjeBankowe, so
            // dropping that table while it still exists would fail.
            migrationBuilder.DropForeignKey(name: "FK_Platnosci_OperacjeBankowe_OperacjaBankowaId", table: "Platnosci");
            migrationBuilder.DropTable(name: "OperacjeBankowe");
            migrationBuilder.DropTable(name: "WyciagiBankowe");
            migrationBuilder.DropTable(name: "ProfileImportuWyciagu");
        }
    }
}
