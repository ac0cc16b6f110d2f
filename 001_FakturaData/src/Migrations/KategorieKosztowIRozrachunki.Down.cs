/*
 * Rolls the database schema back by dropping the KategorieKosztow and Platnosci tables when this
 * migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace FakturaData.Migrations
{
    public partial class KategorieKosztowIRozrachunki : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table discards every row it holds, so reverting this migration loses that
            // data.
            migrationBuilder.DropTable("KategorieKosztow");
            migrationBuilder.DropTable("Platnosci");
        }
    }
}
