/*
 * EF Core migration that adds the non-null bool column VatSumaCzastkowych to Dokuments, stored as
 * INTEGER, and drops it in Down.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations
{
    /// <summary>
    /// Dokuments.VatSumaCzastkowych: czy VAT dokumentu to suma kwot VAT pozycji. Istniejące
    /// dokumenty dostają false.
    /// </summary>
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260813010000_VatSumaCzastkowychDokument")]
    public partial class VatSumaCzastkowychDokument : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false, stored as 0, fills every existing document, since a non-null
            // column cannot be added without a value.
            migrationBuilder.AddColumn<bool>(
                name: "VatSumaCzastkowych",
                table: "Dokuments",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "VatSumaCzastkowych",
                table: "Dokuments");
        }
    }
}
