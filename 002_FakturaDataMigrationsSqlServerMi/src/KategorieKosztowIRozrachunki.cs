/*
 * Reverts this schema migration by dropping the KategorieKosztow and Platnosci tables, deleting
 * any rows they hold.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations;

public partial class KategorieKosztowIRozrachunki : Migration
{
    /// <summary>
    /// EF Core runs this when the database is rolled back past this migration.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "KategorieKosztow");

        migrationBuilder.DropTable(
            name: "Platnosci");
    }
}
