using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations
{
    public partial class WyciagiBankowe : Migration
    {
    }
}
