#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace FakturaData.Migrations
{
    public partial class VatSumaCzastkowychDokument : Migration
    {
    }
}
