/*
 * Rolls the schema back by dropping the KategorieKosztow and Platnosci tables when this migration
 * is reverted.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    /// <inheritdoc />
    public partial class KategorieKosztowIRozrachunki : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table also deletes every row it holds.
            migrationBuilder.DropTable(
                name: "KategorieKosztow");

            migrationBuilder.DropTable(
                name: "Platnosci");
        }
    }
}
