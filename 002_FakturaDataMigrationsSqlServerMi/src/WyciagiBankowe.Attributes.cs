using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations.SqlServer.Migrations;

[DbContext(typeof(FakturaDBContext))]
[Migration("20260812013913_WyciagiBankowe")]
public partial class WyciagiBankowe : Migration
{
}
