/*
 * Declares the partial EF Core model snapshot class for FakturaDBContext migrations. Its
 * constructor only calls the ModelSnapshot base constructor.
 */
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using FakturaData.Migrations;
using Microsoft.EntityFrameworkCore.Migrations;
namespace FakturaData.Migrations;

internal partial class FakturaDBContextModelSnapshot : ModelSnapshot
{
    public FakturaDBContextModelSnapshot()
		: base()
    {
    }
}
