/*
 * Adds two optional text columns, Klucz and Password, to AllegroUzytkowniks when applied and
 * removes them when reverted. Up and Down touch the same table and the same two columns, so in
 * schema terms each undoes the other.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    /// <summary>
    /// AllegroUzytkowniks.Klucz i Password: klucz WebAPI i hasło użytkownika Allegro
    /// (AllegroUzytkownikCollectionView). Istniejący użytkownicy dostają NULL.
    /// </summary>
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260815000000_AllegroUzytkownikKluczIHaslo")]
    public partial class AllegroUzytkownikKluczIHaslo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both columns use longtext with utf8mb4, like the other string columns in these
            // migrations, so any Unicode text fits. Being nullable is what lets rows already in
            // the table take NULL without a default value.
            migrationBuilder.AddColumn<string>(
                name: "Klucz",
                table: "AllegroUzytkowniks",
                type: "longtext",
                nullable: true)
                .Annotation("MySql:CharSet", "utf8mb4");

            migrationBuilder.AddColumn<string>(
                name: "Password",
                table: "AllegroUzytkowniks",
                type: "longtext",
                nullable: true)
                .Annotation("MySql:CharSet", "utf8mb4");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its stored values, so a revert followed by a reapply
            // leaves both columns NULL for every row.
            migrationBuilder.DropColumn(
                name: "Klucz",
                table: "AllegroUzytkowniks");

            migrationBuilder.DropColumn(
                name: "Password",
                table: "AllegroUzytkowniks");
        }
    }
}
