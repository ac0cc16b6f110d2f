using FakturaData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace FakturaData.Migrations
{
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260812012500_KategorieKosztowIRozrachunki")]
    public partial class KategorieKosztowIRozrachunki : Migration
    {
    }
}
