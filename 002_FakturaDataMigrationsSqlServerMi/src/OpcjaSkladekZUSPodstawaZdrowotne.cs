/*
 * Adds a required decimal(18,4) column PodstawaZdrowotne to OpcjaSkladekZUSs, and Down drops it
 * again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations
{
    /// <summary>
    /// OpcjaSkladekZUSs.PodstawaZdrowotne: podstawa składki zdrowotnej opcji składek ZUS.
    /// Istniejące opcje dostają 0.
    /// </summary>
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260814000000_OpcjaSkladekZUSPodstawaZdrowotne")]
    public partial class OpcjaSkladekZUSPodstawaZdrowotne : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so existing options are filled with the default 0m, and code
            // reading it cannot tell a filled 0 from one entered on purpose. Scale 4 keeps four
            // decimal places, as in 4500.1234.
            migrationBuilder.AddColumn<decimal>(
                name: "PodstawaZdrowotne",
                table: "OpcjaSkladekZUSs",
                type: "decimal(18,4)",
                precision: 18,
                scale: 4,
                nullable: false,
                defaultValue: 0m);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "PodstawaZdrowotne",
                table: "OpcjaSkladekZUSs");
        }
    }
}
