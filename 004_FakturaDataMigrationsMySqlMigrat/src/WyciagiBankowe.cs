/*
 * Reverts the bank-statement schema by removing the foreign key from Platnosci to OperacjeBankowe,
 * then dropping the OperacjeBankowe, WyciagiBankowe and ProfileImportuWyciagu tables.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace FakturaData.Migrations.MySql.Migrations;

/// <inheritdoc />
[DbContext(typeof(FakturaDBContext))]
[Migration("20260812013917_WyciagiBankowe")]
public partial class WyciagiBankowe : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // This key has to be dropped first, because dropping OperacjeBankowe while Platnosci still
        // references it would fail.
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
