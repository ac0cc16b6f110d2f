/*
 * EF Core migration that adds one non-null column, PodstawaZdrowotne, to OpcjaSkladekZUSs and
 * drops it in Down.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations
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
            // The CLR type is double while the store type is declared as decimal. Every option
            // already saved gets 0.0, because a non-null column needs a value for existing rows.
            migrationBuilder.AddColumn<double>(
                name: "PodstawaZdrowotne",
                table: "OpcjaSkladekZUSs",
                type: "decimal",
                nullable: false,
                defaultValue: 0.0);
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
