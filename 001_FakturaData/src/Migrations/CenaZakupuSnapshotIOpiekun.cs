/*
 * Adds a nullable decimal CenaZakupuSnapshot column to the PozycjaDokumentus and
 * PozycjaDokumentuMags tables, and a nullable OpiekunID column on Kotrahents that is indexed and
 * linked to Uzytkowniks. Down removes all of these again.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations;

/// <inheritdoc />
public partial class CenaZakupuSnapshotIOpiekun : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Being nullable, the new column leaves existing rows at null rather than needing a
        // default value.
        migrationBuilder.AddColumn<decimal>(
            name: "CenaZakupuSnapshot",
            table: "PozycjaDokumentus",
            type: "decimal",
            nullable: true);

        migrationBuilder.AddColumn<decimal>(
            name: "CenaZakupuSnapshot",
            table: "PozycjaDokumentuMags",
            type: "decimal",
            nullable: true);

        // Being nullable, existing Kotrahents rows need no Uzytkowniks row to point at.
        migrationBuilder.AddColumn<int>(
            name: "OpiekunID",
            table: "Kotrahents",
            type: "INTEGER",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "IX_Kotrahents_OpiekunID",
            table: "Kotrahents",
            column: "OpiekunID");

        // NoAction means deleting a referenced Uzytkowniks row neither cascades nor sets OpiekunID
        // to null.
        migrationBuilder.AddForeignKey(
            name: "FK_Kotrahents_Uzytkowniks_OpiekunID",
            table: "Kotrahents",
            column: "OpiekunID",
            principalTable: "Uzytkowniks",
            principalColumn: "UzytkownikID",
            onDelete: ReferentialAction.NoAction);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key and index depend on OpiekunID, so they are dropped before that column.
        migrationBuilder.DropForeignKey(
            name: "FK_Kotrahents_Uzytkowniks_OpiekunID",
            table: "Kotrahents");

        migrationBuilder.DropIndex(
            name: "IX_Kotrahents_OpiekunID",
            table: "Kotrahents");

        // Dropping these columns discards any values stored in them, so a rollback loses that
        // data.
        migrationBuilder.DropColumn(
            name: "CenaZakupuSnapshot",
            table: "PozycjaDokumentus");

        migrationBuilder.DropColumn(
            name: "CenaZakupuSnapshot",
            table: "PozycjaDokumentuMags");

        migrationBuilder.DropColumn(
            name: "OpiekunID",
            table: "Kotrahents");
    }
}
