using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260813002130_CenaZakupuSnapshotIOpiekun")]
    public partial class CenaZakupuSnapshotIOpiekun : Migration
    {
    }
}
