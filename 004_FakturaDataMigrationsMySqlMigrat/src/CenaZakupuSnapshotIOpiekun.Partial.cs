using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    public partial class CenaZakupuSnapshotIOpiekun : Migration
    {
    }
}
