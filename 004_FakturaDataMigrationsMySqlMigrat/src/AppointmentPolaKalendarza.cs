/*
 * Extends the Appointments table with five calendar fields in Up and drops the same five in Down.
 * The text fields are nullable. AllDay, Start and End are NOT NULL, so they carry defaults that
 * give rows already in the table a value when each column is added.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    /// <summary>
    /// Appointments.Subject, Description, Start, End i AllDay: temat, opis, czas i cały dzień
    /// spotkania kontrahenta, które mapuje kalendarz edytora kontrahenta (KotrahentView), jak w
    /// AppointmentBases. Istniejące spotkania dostają NULL w temacie i opisie, datę
    /// 0001-01-01 w Start i End oraz AllDay false.
    /// </summary>
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260817000000_AppointmentPolaKalendarza")]
    public partial class AppointmentPolaKalendarza : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // tinyint(1) holds the bool as 0 or 1. Without defaultValue, adding a NOT NULL column
            // to a table that already has rows would leave those rows with no valid value.
            migrationBuilder.AddColumn<bool>(
                name: "AllDay",
                table: "Appointments",
                type: "tinyint(1)",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<string>(
                name: "Description",
                table: "Appointments",
                type: "longtext",
                nullable: true)
                .Annotation("MySql:CharSet", "utf8mb4");

            // datetime(6) keeps time to the microsecond, e.g. 10:15:30.123456. The default equals
            // DateTime.MinValue with Unspecified kind, so code reading old rows sees that value
            // rather than NULL.
            migrationBuilder.AddColumn<DateTime>(
                name: "End",
                table: "Appointments",
                type: "datetime(6)",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.AddColumn<DateTime>(
                name: "Start",
                table: "Appointments",
                type: "datetime(6)",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));

            migrationBuilder.AddColumn<string>(
                name: "Subject",
                table: "Appointments",
                type: "longtext",
                nullable: true)
                .Annotation("MySql:CharSet", "utf8mb4");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops run in the same order as the adds. The columns do not depend on each other, so
            // the order has no effect, and the values stored in them are lost on revert.
            migrationBuilder.DropColumn(
                name: "AllDay",
                table: "Appointments");

            migrationBuilder.DropColumn(
                name: "Description",
                table: "Appointments");

            migrationBuilder.DropColumn(
                name: "End",
                table: "Appointments");

            migrationBuilder.DropColumn(
                name: "Start",
                table: "Appointments");

            migrationBuilder.DropColumn(
                name: "Subject",
                table: "Appointments");
        }
    }
}
