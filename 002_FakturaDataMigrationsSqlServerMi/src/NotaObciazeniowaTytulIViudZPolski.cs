/*
 * Adds MiejsceWystawienia and TytulObciazenia as nullable text to NotaObciazeniowas and a required
 * ZPolski flag to DeklaracjaVIUDPozycjas; Down drops all three. The two tables change
 * independently within one migration.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations
{
    /// <summary>
    /// NotaObciazeniowas.MiejsceWystawienia i TytulObciazenia: miejsce wystawienia i tytuł
    /// obciążenia noty (NotaObciazeniowaView, wydruk noty). Istniejące noty dostają NULL.
    /// DeklaracjaVIUDPozycjas.ZPolski: sprzedaż z Polski (sekcja wydruku VIU-DO). Istniejące
    /// pozycje dostają true, jak nowe.
    /// </summary>
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260816000000_NotaObciazeniowaTytulIViudZPolski")]
    public partial class NotaObciazeniowaTytulIViudZPolski : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "MiejsceWystawienia",
                table: "NotaObciazeniowas",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "TytulObciazenia",
                table: "NotaObciazeniowas",
                type: "nvarchar(max)",
                nullable: true);

            // ZPolski is NOT NULL with default true, so every position that already exists is
            // marked true during ALTER TABLE. True is also the value the column receives when an
            // insert omits it.
            migrationBuilder.AddColumn<bool>(
                name: "ZPolski",
                table: "DeklaracjaVIUDPozycjas",
                type: "bit",
                nullable: false,
                defaultValue: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "MiejsceWystawienia",
                table: "NotaObciazeniowas");

            migrationBuilder.DropColumn(
                name: "TytulObciazenia",
                table: "NotaObciazeniowas");

            // Dropping ZPolski loses any false values set since Up, and running Up again
            // afterwards resets every row to true.
            migrationBuilder.DropColumn(
                name: "ZPolski",
                table: "DeklaracjaVIUDPozycjas");
        }
    }
}
