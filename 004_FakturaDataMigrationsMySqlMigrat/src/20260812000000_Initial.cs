/*
 * Builds the starting MySQL schema through Entity Framework Core migration operations. Up sets
 * utf8mb4 as the database default, creates the tables without foreign keys, then each table that
 * references others after every table it points to, and ends by indexing each foreign-key column
 * that does not already lead a primary key. Down drops every referencing table before the table it
 * references, so no drop meets a live constraint. Entity tables get AUTO_INCREMENT int keys; the
 * two join tables use composite keys.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace FakturaData.Migrations.MySql.Migrations
{
    /// <summary>
    /// Schemat początkowy: tabele, które zmieniają późniejsze migracje (wygenerowany dotnet-ef z modelu).
    /// </summary>
    [DbContext(typeof(FakturaDBContext))]
    [Migration("20260812000000_Initial")]
    public partial class Initial : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Sets the database default character set. Each CreateTable below also repeats utf8mb4
            // on the table and on every string column, so their encoding does not rest on this
            // default. utf8mb4 holds any Unicode character, including four-byte ones that MySQL's
            // older three-byte utf8 cannot store.
            migrationBuilder.AlterDatabase()
                .Annotation("MySql:CharSet", "utf8mb4");

            // Opens a run of tables, up to ZrodloDanychs, that declare no foreign keys, so they
            // exist before any table that points to them. Name is longtext, the type used for
            // strings with no maximum length, and nullable, so a row with only a key is valid.
            migrationBuilder.CreateTable(
                name: "AllegroUzytkowniks",
                columns: table => new
                {
                    AllegroUzytkownikID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // No table references AllegroUzytkowniks, so deleting its rows triggers no
                    // foreign-key check; the key comes from the AUTO_INCREMENT counter when an
                    // insert leaves it out.
                    table.PrimaryKey("PK_AllegroUzytkowniks", x => x.AllegroUzytkownikID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // AppointmentId is a required int kept apart from the AppointmentBaseID key and tied
            // to no other table, so the database never checks it against Appointments. Start and
            // End are datetime(6), which keeps microseconds, and nothing here requires End to come
            // after Start.
            migrationBuilder.CreateTable(
                name: "AppointmentBases",
                columns: table => new
                {
                    AppointmentBaseID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    AppointmentId = table.Column<int>(type: "int", nullable: false),
                    Subject = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Description = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Start = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    End = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    AllDay = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // AllDay is tinyint(1), the MySQL type that holds a bool as 0 or 1; being not
                    // null, it always has one of those values.
                    table.PrimaryKey("PK_AppointmentBases", x => x.AppointmentBaseID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // CechaTowarus is the principal of two cascading links: WartoscCechys.CechaTowaruID
            // and the CechaTowaruTowars join table. Deleting one row here removes its values and
            // every link between it and goods in the same statement.
            migrationBuilder.CreateTable(
                name: "CechaTowarus",
                columns: table => new
                {
                    CechaTowaruID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Only the key is required; Name may be NULL, and no unique index stops two
                    // rows from having the same name.
                    table.PrimaryKey("PK_CechaTowarus", x => x.CechaTowaruID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // DodatkowyTeksts has no foreign keys in either direction; Dokuments keeps its own
            // DodatkowyTekst text column rather than a key to this table, so editing a row here
            // changes nothing in Dokuments.
            migrationBuilder.CreateTable(
                name: "DodatkowyTeksts",
                columns: table => new
                {
                    DodatkowyTekstID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Text = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Since no table references it, Down can drop DodatkowyTeksts at any point in
                    // its order.
                    table.PrimaryKey("PK_DodatkowyTeksts", x => x.DodatkowyTekstID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // FormaPlatnoscis is referenced by Kotrahents, FakturaCyklicznas and Dokuments, all
            // through nullable keys without cascade, so MySQL refuses to delete a payment form
            // still named by any of them. Domyslna is a required flag with no unique index, so
            // several rows may carry it.
            migrationBuilder.CreateTable(
                name: "FormaPlatnoscis",
                columns: table => new
                {
                    FormaPlatnosciID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Domyslna = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // Referencing tables store only this int, so renaming a payment form is seen
                    // at once by every row that points to it.
                    table.PrimaryKey("PK_FormaPlatnoscis", x => x.FormaPlatnosciID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Wartosc is decimal(18,4): 18 digits with 4 after the point, so the largest value is
            // 99999999999999.9999 and an input of 12.34567 is kept as 12.3457.
            // PozycjaDokumentus.FunduszPromocjiID is its only reference, optional and without
            // cascade.
            migrationBuilder.CreateTable(
                name: "FunduszPromocjis",
                columns: table => new
                {
                    FunduszPromocjiID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Wartosc = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a row that a document line still names fails, because the
                    // referencing key uses the default no-action rule.
                    table.PrimaryKey("PK_FunduszPromocjis", x => x.FunduszPromocjiID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // GrupaTowarows is referenced by Towars.GrupaTowarowID, nullable and without cascade;
            // a group used by any good cannot be deleted until those goods get another group or a
            // NULL key.
            migrationBuilder.CreateTable(
                name: "GrupaTowarows",
                columns: table => new
                {
                    GrupaTowarowID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Lookups by group from Towars go through IX_Towars_GrupaTowarowID, created at
                    // the end of Up.
                    table.PrimaryKey("PK_GrupaTowarows", x => x.GrupaTowarowID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // IdentyfikatorOkresus, SymbolFormularzas and TypIdentyfikatoras share the columns
            // Symbol, Opis and FullName, all optional longtext; this one adds Numer. All three are
            // referenced optionally from PrzelewUSs, with no cascade.
            migrationBuilder.CreateTable(
                name: "IdentyfikatorOkresus",
                columns: table => new
                {
                    IdentyfikatorOkresuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Numer = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Opis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FullName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // With no unique index on Symbol, two rows can share a symbol; only
                    // IdentyfikatorOkresuID tells them apart.
                    table.PrimaryKey("PK_IdentyfikatorOkresus", x => x.IdentyfikatorOkresuID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // IloscDni and TypInterwalu are not null, so every row gives both ints.
            // FakturaCyklicznas.InterwalID points here optionally, so a recurring invoice may have
            // no interval, and an interval still in use cannot be deleted.
            migrationBuilder.CreateTable(
                name: "Interwals",
                columns: table => new
                {
                    InterwalID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IloscDni = table.Column<int>(type: "int", nullable: false),
                    TypInterwalu = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting an interval clears nothing in FakturaCyklicznas; the referencing
                    // rows must be changed first or the delete fails.
                    table.PrimaryKey("PK_Interwals", x => x.InterwalID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // JednostkaMiarys is referenced by Towars without cascade and by PozycjaDokumentus
            // with cascade. Deleting a unit therefore removes each document line using it, yet the
            // whole delete fails if any good still names that unit.
            migrationBuilder.CreateTable(
                name: "JednostkaMiarys",
                columns: table => new
                {
                    JednostkaMiaryID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Domyslna = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // Domyslna has no unique index here either, so the schema accepts several rows
                    // with the flag set.
                    table.PrimaryKey("PK_JednostkaMiarys", x => x.JednostkaMiaryID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KategoriaDokumentows heads a cascade chain: TypDokumentus cascades from it, and
            // Numeracjas, FakturaCyklicznas, Dokuments, DokumentKasowys and DokumentMags cascade
            // from TypDokumentus, so one delete here can spread into all of them.
            migrationBuilder.CreateTable(
                name: "KategoriaDokumentows",
                columns: table => new
                {
                    KategoriaDokumentowID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KategorieDokumentowEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // KategorieDokumentowEnum is a required int beside Name; no unique index ties
                    // one row to one value, so two categories may share it.
                    table.PrimaryKey("PK_KategoriaDokumentows", x => x.KategoriaDokumentowID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KodPocztowys holds only an optional Kod string; no table has a foreign key to it,
            // and Kotrahents and Podatniks store their own Code as text.
            migrationBuilder.CreateTable(
                name: "KodPocztowys",
                columns: table => new
                {
                    KodPocztowyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Kod = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Being unreferenced, this table is dropped early in Down without waiting for
                    // any other table.
                    table.PrimaryKey("PK_KodPocztowys", x => x.KodPocztowyID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KontoBankowes spells its key KontoBankoweId with a lowercase d, and every foreign
            // key to it, in FakturaCyklicznas, NotaObciazeniowas, NotaOdsetkowas and
            // WezwanieDoZaplatys, uses that spelling. All four links are optional and without
            // cascade. Dokuments instead keeps account data in its own Konto text columns.
            migrationBuilder.CreateTable(
                name: "KontoBankowes",
                columns: table => new
                {
                    KontoBankoweId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NazwaiNumerKonta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwaBanku = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerKonta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Swift = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Waluta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoVAT = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Domyslne = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // KontoVAT and Domyslne are required flags, so every account row states both;
                    // nothing limits how many rows have Domyslne set.
                    table.PrimaryKey("PK_KontoBankowes", x => x.KontoBankoweId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Kopertas stores only a Name and has no foreign keys either way.
            migrationBuilder.CreateTable(
                name: "Kopertas",
                columns: table => new
                {
                    KopertaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Unreferenced, so deleting a row here never touches another table.
                    table.PrimaryKey("PK_Kopertas", x => x.KopertaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KotrahentGrupas is referenced only by Kotrahents.KotrahentGrupaID, nullable and
            // without cascade; a group still holding contractors cannot be deleted until they
            // leave it.
            migrationBuilder.CreateTable(
                name: "KotrahentGrupas",
                columns: table => new
                {
                    KotrahentGrupaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // IX_Kotrahents_KotrahentGrupaID lets MySQL list one group's contractors and
                    // check that foreign key without scanning Kotrahents.
                    table.PrimaryKey("PK_KotrahentGrupas", x => x.KotrahentGrupaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KPiRStatusMiesiacas keeps Rok and Miesiac as required ints with no unique index over
            // the pair, so the schema alone accepts two rows for the same month; the Zamkniety
            // flag belongs to each row separately.
            migrationBuilder.CreateTable(
                name: "KPiRStatusMiesiacas",
                columns: table => new
                {
                    KPiRStatusMiesiacaId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Rok = table.Column<int>(type: "int", nullable: false),
                    Miesiac = table.Column<int>(type: "int", nullable: false),
                    Zamkniety = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // The key, spelled KPiRStatusMiesiacaId, is the only constraint on this table.
                    table.PrimaryKey("PK_KPiRStatusMiesiacas", x => x.KPiRStatusMiesiacaId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KrajPrzeznaczenias is referenced optionally by Dokuments.KrajPrzeznaczeniaID.
            // Dokuments also keeps KrajPrzeznaczeniaNazwa and KrajPrzeznaczeniaISO as its own text
            // columns, which this key does not keep in step with the row here.
            migrationBuilder.CreateTable(
                name: "KrajPrzeznaczenias",
                columns: table => new
                {
                    KrajPrzeznaczeniaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A row still named by a document cannot be deleted; the link has neither a
                    // cascade nor a set-null rule.
                    table.PrimaryKey("PK_KrajPrzeznaczenias", x => x.KrajPrzeznaczeniaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Krajs has Name, SymbolISO and the required CzyUE flag. Only Podatniks.KrajID
            // references it, optionally; Kotrahents and Podatniks also hold a free-text Country
            // column that no foreign key checks.
            migrationBuilder.CreateTable(
                name: "Krajs",
                columns: table => new
                {
                    KrajID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SymbolISO = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CzyUE = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a country still used as Podatniks.KrajID fails at the database.
                    table.PrimaryKey("PK_Krajs", x => x.KrajID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KSeFInvoices stands alone: no foreign key ties it to Dokuments, so a row relates to
            // a document only through text such as InvoiceNumber. CreatedAt and UpdatedAt are
            // required datetime(6) columns with no database default, so each insert has to send
            // them.
            migrationBuilder.CreateTable(
                name: "KSeFInvoices",
                columns: table => new
                {
                    KSeFInvoiceID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    KSeFNumber = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KSeFReferenceNumber = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KSeFSessionRef = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KSeFStatus = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    InvoiceNumber = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    InvoiceType = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CreatedAt = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "datetime(6)", nullable: false)
                },
                constraints: table =>
                {
                    // All number and status values are optional longtext without a unique index,
                    // so nothing stops two rows from carrying the same KSeFNumber.
                    table.PrimaryKey("PK_KSeFInvoices", x => x.KSeFInvoiceID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // LocalizedStringsForPrintings pairs an optional Identyfikator with a required
            // TypTlumaczenia int; without a unique index the same identifier may appear any number
            // of times per type.
            migrationBuilder.CreateTable(
                name: "LocalizedStringsForPrintings",
                columns: table => new
                {
                    LocalizedStringsForPrintingID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Identyfikator = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypTlumaczenia = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No other table references it, so it imposes no order on deletes or drops.
                    table.PrimaryKey("PK_LocalizedStringsForPrintings", x => x.LocalizedStringsForPrintingID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Logs records Name, a required DataOperacji and a required TypZdarzeniaEnum int; it
            // has no foreign keys, so deleting anything a log row mentions leaves the log row in
            // place.
            migrationBuilder.CreateTable(
                name: "Logs",
                columns: table => new
                {
                    LogID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataOperacji = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    TypZdarzeniaEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key is the only index on Logs.
                    table.PrimaryKey("PK_Logs", x => x.LogID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Magazyns is referenced three ways: DokumentMags as source and as target warehouse,
            // both optional without cascade, and StanMagazynowys, required with cascade. Deleting
            // a warehouse removes its stock rows but fails while any warehouse document names it.
            migrationBuilder.CreateTable(
                name: "Magazyns",
                columns: table => new
                {
                    MagazynID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Dokuments.MagazynID and PozycjaDokumentus.MagazynID are plain int columns,
                    // not foreign keys to this table, so the database does not check them.
                    table.PrimaryKey("PK_Magazyns", x => x.MagazynID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // NumerRokus keeps Name and Symbol; PrzelewUSs.NumerRokuID points here optionally
            // without cascade.
            migrationBuilder.CreateTable(
                name: "NumerRokus",
                columns: table => new
                {
                    NumerRokuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // An entry used by any transfer blocks its own deletion.
                    table.PrimaryKey("PK_NumerRokus", x => x.NumerRokuID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // OdbiorcaDokumentus stores Name, Nazwisko, Email, the required isOdbiorca flag, a
            // binary Pieczatka as longblob, which holds up to 4 GB per value, and PieczatkaSkala
            // as text. FakturaCyklicznas.OdbiorcaDokumentuID is its only reference.
            migrationBuilder.CreateTable(
                name: "OdbiorcaDokumentus",
                columns: table => new
                {
                    OdbiorcaDokumentuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Nazwisko = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    isOdbiorca = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Pieczatka = table.Column<byte[]>(type: "longblob", nullable: true),
                    PieczatkaSkala = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // With no cascade on that reference, a recipient used by a recurring invoice
                    // cannot be deleted.
                    table.PrimaryKey("PK_OdbiorcaDokumentus", x => x.OdbiorcaDokumentuID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // OpcjaSkladekZUSs stores Rok as longtext, while KPiRStatusMiesiacas and
            // DeklaracjaVIUDs keep years as int, so comparing years across them needs a
            // conversion. SkladkaZUSs cascades from it, so deleting an option removes its monthly
            // rows.
            migrationBuilder.CreateTable(
                name: "OpcjaSkladekZUSs",
                columns: table => new
                {
                    OpcjaSkladekZUSID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Rok = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PodstawaSpoleczne = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    TerminDzien = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // PodstawaSpoleczne is decimal(18,4) and TerminDzien a required int; the
                    // schema puts no range check on either.
                    table.PrimaryKey("PK_OpcjaSkladekZUSs", x => x.OpcjaSkladekZUSID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // OsobaWypelniajacaVATs holds Imie, Nazwisko and Telefon, all optional;
            // Podatniks.OsobaWypelniajacaVATID points here optionally without cascade.
            migrationBuilder.CreateTable(
                name: "OsobaWypelniajacaVATs",
                columns: table => new
                {
                    OsobaWypelniajacaVATID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Imie = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Nazwisko = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Telefon = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A person still assigned to a taxpayer cannot be deleted at the database.
                    table.PrimaryKey("PK_OsobaWypelniajacaVATs", x => x.OsobaWypelniajacaVATID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // PoziomCenowys is referenced by the required Kotrahents.PoziomCenowyID with cascade,
            // so every contractor needs a price level. Deleting a level deletes its contractors
            // and, through them, their KotrahentKontakts, FakturaCyklicznaKotrahents and
            // WezwanieDoZaplatys rows; the whole delete fails if a no-action link such as
            // Dokuments.KotrahentID still names one of those contractors.
            migrationBuilder.CreateTable(
                name: "PoziomCenowys",
                columns: table => new
                {
                    PoziomCenowyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Because Kotrahents requires this key, this table needs at least one row
                    // before any contractor can be inserted.
                    table.PrimaryKey("PK_PoziomCenowys", x => x.PoziomCenowyID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Profils carries CzyAdministrator and CzySystemowy flags. ProfilGrupaDokumentus and
            // ProfilModuls cascade from it, while Uzytkowniks.ProfilID does not, so a profile
            // assigned to any user cannot be deleted, and an unassigned one takes its permission
            // rows with it.
            migrationBuilder.CreateTable(
                name: "Profils",
                columns: table => new
                {
                    ProfilID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CzyAdministrator = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    CzySystemowy = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // Both permission tables index ProfilID, so loading or cascading one profile's
                    // rows avoids a full scan.
                    table.PrimaryKey("PK_Profils", x => x.ProfilID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // RodzajPodatnikas pairs Name with a required RodzajPodatnikaEnum int;
            // Podatniks.RodzajPodatnikaID references it optionally.
            migrationBuilder.CreateTable(
                name: "RodzajPodatnikas",
                columns: table => new
                {
                    RodzajPodatnikaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RodzajPodatnikaEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No cascade on that link: deleting a kind still used by a taxpayer fails
                    // until the taxpayer row changes.
                    table.PrimaryKey("PK_RodzajPodatnikas", x => x.RodzajPodatnikaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // RodzajPrzelewus is referenced by PrzelewUSs.RodzajPrzelewuID, the only required link
            // of that table, with cascade: deleting a transfer kind deletes every transfer of that
            // kind.
            migrationBuilder.CreateTable(
                name: "RodzajPrzelewus",
                columns: table => new
                {
                    RodzajPrzelewuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RodzajPrzelewuEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Every PrzelewUSs row therefore needs an existing row here when it is
                    // inserted.
                    table.PrimaryKey("PK_RodzajPrzelewus", x => x.RodzajPrzelewuID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // RodzajStawkiVATs is the principal of StawkaVATs with cascade. Deleting a kind
            // removes its rates and, through the cascade on PozycjaDokumentus.StawkaVATID, every
            // document line at those rates, but fails if any good in Towars still uses one of
            // them.
            migrationBuilder.CreateTable(
                name: "RodzajStawkiVATs",
                columns: table => new
                {
                    RodzajStawkiVATID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A VAT rate cannot exist without a kind, since StawkaVATs.RodzajStawkiVATID
                    // is not null.
                    table.PrimaryKey("PK_RodzajStawkiVATs", x => x.RodzajStawkiVATID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // RodzajTransakcjis keeps Name and KodTransakcji; Dokuments.RodzajTransakcjiID
            // references it optionally without cascade.
            migrationBuilder.CreateTable(
                name: "RodzajTransakcjis",
                columns: table => new
                {
                    RodzajTransakcjiID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KodTransakcji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // IX_Dokuments_RodzajTransakcjiID serves the foreign-key check when a row here
                    // is deleted.
                    table.PrimaryKey("PK_RodzajTransakcjis", x => x.RodzajTransakcjiID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // RodzajTransportus has the same shape as RodzajTransakcjis with KodTransportu;
            // Dokuments references it in the same optional, no-cascade way.
            migrationBuilder.CreateTable(
                name: "RodzajTransportus",
                columns: table => new
                {
                    RodzajTransportuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KodTransportu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A transport kind used by any document cannot be deleted.
                    table.PrimaryKey("PK_RodzajTransportus", x => x.RodzajTransportuID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // RozmiarCzcionkis has a single required int Rozmiar and no relations, so it places no
            // constraint on creation or drop order.
            migrationBuilder.CreateTable(
                name: "RozmiarCzcionkis",
                columns: table => new
                {
                    RozmiarCzcionkiID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Rozmiar = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Duplicate sizes are allowed; only the key is unique.
                    table.PrimaryKey("PK_RozmiarCzcionkis", x => x.RozmiarCzcionkiID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Samochods keeps vehicle data as optional strings and dates plus required values:
            // flags isCiezarowy and isACOC, decimal(18,4) StawkaKilometrowki and SumaPolisyAC, and
            // ints IloscOsob, Ladownosc, StanLicznika, PrzegladCoKM and PrzegladCoMSC.
            // KilometrowkaWydateks and Przejazds cascade from it.
            migrationBuilder.CreateTable(
                name: "Samochods",
                columns: table => new
                {
                    SamochodId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerRejestracyjny = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataRejestracji = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    MarkaiModel = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    VIN = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerSilnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Firma = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ImieINazwisko = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Adres = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Kod = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Miejscowosc = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Telefon = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TelKomorkowy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Fax = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PojemnoscSilnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    isCiezarowy = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    StawkaKilometrowki = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    IloscOsob = table.Column<int>(type: "int", nullable: false),
                    Ladownosc = table.Column<int>(type: "int", nullable: false),
                    BadanieTechniczne = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    Ubezpieczenie = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    isACOC = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    SumaPolisyAC = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    StanLicznika = table.Column<int>(type: "int", nullable: false),
                    StanData = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    PrzegladCoKM = table.Column<int>(type: "int", nullable: false),
                    PrzegladCoMSC = table.Column<int>(type: "int", nullable: false),
                    OstatniPrzeglad = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    NastepnyPrzegladDo = table.Column<DateTime>(type: "datetime(6)", nullable: true)
                },
                constraints: table =>
                {
                    // Deleting a car deletes all its expense and trip rows in the same statement;
                    // the key is spelled SamochodId, and both child tables use that spelling.
                    table.PrimaryKey("PK_Samochods", x => x.SamochodId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // SposobRozliczenias stores only Name; Dokuments.SposobRozliczeniaID references it
            // optionally without cascade.
            migrationBuilder.CreateTable(
                name: "SposobRozliczenias",
                columns: table => new
                {
                    SposobRozliczeniaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A settlement method used by any document cannot be deleted.
                    table.PrimaryKey("PK_SposobRozliczenias", x => x.SposobRozliczeniaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // SymbolFormularzas has the same Symbol, Opis and FullName columns as
            // TypIdentyfikatoras; PrzelewUSs.SymbolFormularzaID references it optionally.
            migrationBuilder.CreateTable(
                name: "SymbolFormularzas",
                columns: table => new
                {
                    SymbolFormularzaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Opis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FullName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Without cascade, a symbol used by a transfer blocks its own deletion.
                    table.PrimaryKey("PK_SymbolFormularzas", x => x.SymbolFormularzaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // SzablonEmails holds Temat and Tresc as longtext and a required Typ int; with no
            // unique index on Typ, several templates may share one type.
            migrationBuilder.CreateTable(
                name: "SzablonEmails",
                columns: table => new
                {
                    SzablonEmailId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Temat = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Tresc = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Typ = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No table references a template, so templates can be deleted with no
                    // foreign-key effect.
                    table.PrimaryKey("PK_SzablonEmails", x => x.SzablonEmailId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TerminZaplatys pairs Name with a required IloscDni; Kotrahents and Dokuments
            // reference it optionally without cascade.
            migrationBuilder.CreateTable(
                name: "TerminZaplatys",
                columns: table => new
                {
                    TerminZaplatyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IloscDni = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // A payment term used by any contractor or document cannot be deleted.
                    table.PrimaryKey("PK_TerminZaplatys", x => x.TerminZaplatyID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypIdentyfikatoras is the third table with Symbol, Opis and FullName;
            // PrzelewUSs.TypIdentyfikatoraID references it optionally.
            migrationBuilder.CreateTable(
                name: "TypIdentyfikatoras",
                columns: table => new
                {
                    TypIdentyfikatoraID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Opis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FullName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Deleting a type still in use by a transfer is refused.
                    table.PrimaryKey("PK_TypIdentyfikatoras", x => x.TypIdentyfikatoraID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypNumeracjis holds a Format string and the required isShortYear flag.
            // Numeracjas.TypNumeracjiID is required and cascades, so deleting a numbering type
            // deletes every numbering that uses it.
            migrationBuilder.CreateTable(
                name: "TypNumeracjis",
                columns: table => new
                {
                    TypNumeracjiID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Format = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    isShortYear = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // No unique index on Name or Format; rows are told apart only by
                    // TypNumeracjiID.
                    table.PrimaryKey("PK_TypNumeracjis", x => x.TypNumeracjiID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypPrzelewus stores only Name; PrzelewUSs.TypPrzelewuID references it optionally.
            migrationBuilder.CreateTable(
                name: "TypPrzelewus",
                columns: table => new
                {
                    TypPrzelewuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Without cascade, a transfer type in use cannot be deleted.
                    table.PrimaryKey("PK_TypPrzelewus", x => x.TypPrzelewuID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypSpotkanias pairs Name with TypSpotkaniaEnum; KotrahentKontakts.TypSpotkaniaID
            // references it optionally without cascade.
            migrationBuilder.CreateTable(
                name: "TypSpotkanias",
                columns: table => new
                {
                    TypSpotkaniaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypSpotkaniaEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // A meeting type used by a contact entry blocks its own deletion.
                    table.PrimaryKey("PK_TypSpotkanias", x => x.TypSpotkaniaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypUzytkownikas pairs Name with TypUzytkownikaEnum; Uzytkowniks.TypUzytkownikaID
            // references it optionally.
            migrationBuilder.CreateTable(
                name: "TypUzytkownikas",
                columns: table => new
                {
                    TypUzytkownikaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypUzytkownikaEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a user type still assigned to a user fails.
                    table.PrimaryKey("PK_TypUzytkownikas", x => x.TypUzytkownikaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypWezwanias adds DomyslnyTekst to Name and TypWezwaniaEnum;
            // WezwanieDoZaplatys.TypWezwaniaID references it optionally without cascade.
            migrationBuilder.CreateTable(
                name: "TypWezwanias",
                columns: table => new
                {
                    TypWezwaniaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypWezwaniaEnum = table.Column<int>(type: "int", nullable: false),
                    DomyslnyTekst = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A type in use by a payment demand cannot be deleted.
                    table.PrimaryKey("PK_TypWezwanias", x => x.TypWezwaniaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypWplatyZUSs has Symbol and FullName; PrzelewUSs.TypWplatyZUSID references it
            // optionally.
            migrationBuilder.CreateTable(
                name: "TypWplatyZUSs",
                columns: table => new
                {
                    TypWplatyZUSID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FullName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A payment type still used by a transfer cannot be deleted.
                    table.PrimaryKey("PK_TypWplatyZUSs", x => x.TypWplatyZUSID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypZobowiazanias spells its key TypZobowiazaniaId and carries a required
            // decimal(18,4) Wartosc; NotaOdsetkowas references it optionally without cascade.
            migrationBuilder.CreateTable(
                name: "TypZobowiazanias",
                columns: table => new
                {
                    TypZobowiazaniaId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Wartosc = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false)
                },
                constraints: table =>
                {
                    // Deleting a type in use by a note fails.
                    table.PrimaryKey("PK_TypZobowiazanias", x => x.TypZobowiazaniaId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypZUSPrzelews stores Name, Konto and Prefix as optional text;
            // PrzelewUSs.TypZUSPrzelewID references it optionally.
            migrationBuilder.CreateTable(
                name: "TypZUSPrzelews",
                columns: table => new
                {
                    TypZUSPrzelewID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Konto = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Prefix = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A type used by a transfer blocks its own deletion.
                    table.PrimaryKey("PK_TypZUSPrzelews", x => x.TypZUSPrzelewID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // UproszczonyRejestrSprzedazys stands alone with a required DataSprzedazy, a required
            // decimal(18,4) Kwota and optional Uwagi; no foreign key links it to Dokuments.
            migrationBuilder.CreateTable(
                name: "UproszczonyRejestrSprzedazys",
                columns: table => new
                {
                    UproszczonyRejestrSprzedazyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DataSprzedazy = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // The key, spelled UproszczonyRejestrSprzedazyId, is the only index;
                    // DataSprzedazy has none.
                    table.PrimaryKey("PK_UproszczonyRejestrSprzedazys", x => x.UproszczonyRejestrSprzedazyId);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // UrzadSkarbowys spells its key UrzadskarbowyID with a lowercase s, and
            // Podatniks.UrzadskarbowyID uses that same spelling. Its address fields are all
            // optional longtext.
            migrationBuilder.CreateTable(
                name: "UrzadSkarbowys",
                columns: table => new
                {
                    UrzadskarbowyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Wojewodztwo = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Code = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Miasto = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Ulica = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Telefon = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A tax office still assigned to a taxpayer cannot be deleted; the link has no
                    // cascade.
                    table.PrimaryKey("PK_UrzadSkarbowys", x => x.UrzadskarbowyID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Uwagis holds a single optional UwagiText; Dokuments keeps its own Uwagi text column
            // instead of a key to this table.
            migrationBuilder.CreateTable(
                name: "Uwagis",
                columns: table => new
                {
                    UwagiID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    UwagiText = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Unreferenced, so it is dropped without waiting on any other table.
                    table.PrimaryKey("PK_Uwagis", x => x.UwagiID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Walutas stores Name and a CultureInfo string; Dokuments.WalutaID references it
            // optionally without cascade, beside its own SymbolWaluty and PrzelicznikWaluty
            // columns.
            migrationBuilder.CreateTable(
                name: "Walutas",
                columns: table => new
                {
                    WalutaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CultureInfo = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A currency used by a document cannot be deleted.
                    table.PrimaryKey("PK_Walutas", x => x.WalutaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // WarunekDostawys keeps Name and Symbol; Dokuments.WarunekDostawyID references it
            // optionally without cascade.
            migrationBuilder.CreateTable(
                name: "WarunekDostawys",
                columns: table => new
                {
                    WarunekDostawyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Deleting a delivery term named by a document fails.
                    table.PrimaryKey("PK_WarunekDostawys", x => x.WarunekDostawyID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // WersjaJezykowas stores only Name; Dokuments.WersjaJezykowaID references it
            // optionally.
            migrationBuilder.CreateTable(
                name: "WersjaJezykowas",
                columns: table => new
                {
                    WersjaJezykowaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A language version used by a document blocks its own deletion.
                    table.PrimaryKey("PK_WersjaJezykowas", x => x.WersjaJezykowaID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Wojewodztwos is referenced optionally by both Kotrahents and Podatniks, neither with
            // cascade.
            migrationBuilder.CreateTable(
                name: "Wojewodztwos",
                columns: table => new
                {
                    WojewodztwoID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A region used by any contractor or taxpayer cannot be deleted.
                    table.PrimaryKey("PK_Wojewodztwos", x => x.WojewodztwoID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // ZrodloDanychs pairs Name with ZrodloDanychEnum and is the last table without foreign
            // keys. PolaczenieSklepus.ZrodloDanychID is required and cascades, so deleting a data
            // source deletes each shop connection built on it.
            migrationBuilder.CreateTable(
                name: "ZrodloDanychs",
                columns: table => new
                {
                    ZrodloDanychID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ZrodloDanychEnum = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Every shop connection needs an existing row here, since its key is not null.
                    table.PrimaryKey("PK_ZrodloDanychs", x => x.ZrodloDanychID);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // WartoscCechys is the first table with a foreign key, placed after CechaTowarus so
            // the principal exists when the constraint is built; CechaTowaruID is required.
            migrationBuilder.CreateTable(
                name: "WartoscCechys",
                columns: table => new
                {
                    WartoscCechyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CechaTowaruID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No unique index per CechaTowarus row, so the same Name may repeat under one
                    // parent.
                    table.PrimaryKey("PK_WartoscCechys", x => x.WartoscCechyID);
                    // Cascade: deleting a CechaTowarus row deletes all its values, found quickly
                    // through IX_WartoscCechys_CechaTowaruID.
                    table.ForeignKey(
                        name: "FK_WartoscCechys_CechaTowarus_CechaTowaruID",
                        column: x => x.CechaTowaruID,
                        principalTable: "CechaTowarus",
                        principalColumn: "CechaTowaruID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // TypDokumentus requires KategoriaDokumentowID and stores TypyDokumentowEnum as a
            // required int; it precedes Numeracjas, FakturaCyklicznas and the document tables that
            // need it.
            migrationBuilder.CreateTable(
                name: "TypDokumentus",
                columns: table => new
                {
                    TypDokumentuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypyDokumentowEnum = table.Column<int>(type: "int", nullable: false),
                    KategoriaDokumentowID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // TypDokumentuID is required by Numeracjas, FakturaCyklicznas, Dokuments,
                    // DokumentKasowys and DokumentMags, and each of them cascades from it.
                    table.PrimaryKey("PK_TypDokumentus", x => x.TypDokumentuID);
                    // Cascade: removing a category deletes its types and, through them, their
                    // numberings, recurring invoices and documents of all three kinds.
                    table.ForeignKey(
                        name: "FK_TypDokumentus_KategoriaDokumentows_KategoriaDokumentowID",
                        column: x => x.KategoriaDokumentowID,
                        principalTable: "KategoriaDokumentows",
                        principalColumn: "KategoriaDokumentowID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // SkladkaZUSs holds Miesiac as text and MiesiacInt as a required int side by side,
            // plus required decimal(18,4) Spoleczne, Zdrowotne and Fundusz; nothing in the schema
            // keeps the two month columns in agreement.
            migrationBuilder.CreateTable(
                name: "SkladkaZUSs",
                columns: table => new
                {
                    SkladkaZUSID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Miesiac = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MiesiacInt = table.Column<int>(type: "int", nullable: false),
                    Spoleczne = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Zdrowotne = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Fundusz = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    OpcjaSkladekZUSID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No unique index on OpcjaSkladekZUSID with MiesiacInt, so two rows for one
                    // month under one option are accepted.
                    table.PrimaryKey("PK_SkladkaZUSs", x => x.SkladkaZUSID);
                    // Cascade: deleting an option removes its monthly rows; OpcjaSkladekZUSID is
                    // required, so no row exists without one.
                    table.ForeignKey(
                        name: "FK_SkladkaZUSs_OpcjaSkladekZUSs_OpcjaSkladekZUSID",
                        column: x => x.OpcjaSkladekZUSID,
                        principalTable: "OpcjaSkladekZUSs",
                        principalColumn: "OpcjaSkladekZUSID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // ProfilGrupaDokumentus stores three required flags, Wystawianie, Edycja and Usuwanie,
            // per Grupa int and profile; no unique index covers ProfilID with Grupa.
            migrationBuilder.CreateTable(
                name: "ProfilGrupaDokumentus",
                columns: table => new
                {
                    ProfilGrupaDokumentuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProfilID = table.Column<int>(type: "int", nullable: false),
                    Grupa = table.Column<int>(type: "int", nullable: false),
                    Wystawianie = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Edycja = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Usuwanie = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // The surrogate key is the only unique constraint on the table.
                    table.PrimaryKey("PK_ProfilGrupaDokumentus", x => x.ProfilGrupaDokumentuID);
                    // Cascade: a profile's group rows are deleted with it.
                    table.ForeignKey(
                        name: "FK_ProfilGrupaDokumentus_Profils_ProfilID",
                        column: x => x.ProfilID,
                        principalTable: "Profils",
                        principalColumn: "ProfilID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // ProfilModuls keeps a required Dozwolony flag per Modul int and profile, again
            // without a unique index on the pair.
            migrationBuilder.CreateTable(
                name: "ProfilModuls",
                columns: table => new
                {
                    ProfilModulID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    ProfilID = table.Column<int>(type: "int", nullable: false),
                    Modul = table.Column<int>(type: "int", nullable: false),
                    Dozwolony = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // Only ProfilModulID is unique.
                    table.PrimaryKey("PK_ProfilModuls", x => x.ProfilModulID);
                    // Cascade: deleting a profile deletes its module rows too.
                    table.ForeignKey(
                        name: "FK_ProfilModuls_Profils_ProfilID",
                        column: x => x.ProfilID,
                        principalTable: "Profils",
                        principalColumn: "ProfilID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // StawkaVATs stores Wartosc as double, a binary floating-point type, unlike the
            // decimal(18,4) amounts elsewhere; Kolejnosc is a required int and Domyslna a required
            // flag without a unique index.
            migrationBuilder.CreateTable(
                name: "StawkaVATs",
                columns: table => new
                {
                    StawkaVATID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Wartosc = table.Column<double>(type: "double", nullable: false),
                    Kolejnosc = table.Column<int>(type: "int", nullable: false),
                    Domyslna = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    RodzajStawkiVATID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Referenced by Towars without cascade and by PozycjaDokumentus with cascade:
                    // a rate still used by a good cannot be deleted, and one used only on document
                    // lines takes those lines with it.
                    table.PrimaryKey("PK_StawkaVATs", x => x.StawkaVATID);
                    // Cascade from RodzajStawkiVATs; RodzajStawkiVATID is required, so each rate
                    // belongs to exactly one kind.
                    table.ForeignKey(
                        name: "FK_StawkaVATs_RodzajStawkiVATs_RodzajStawkiVATID",
                        column: x => x.RodzajStawkiVATID,
                        principalTable: "RodzajStawkiVATs",
                        principalColumn: "RodzajStawkiVATID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KilometrowkaWydateks pairs NazwaKosztu and an optional DataWydatku with a required
            // decimal(18,4) KwotaWydatku and a required SamochodId.
            migrationBuilder.CreateTable(
                name: "KilometrowkaWydateks",
                columns: table => new
                {
                    KilometrowkaWydatekId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NazwaKosztu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWydatku = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    KwotaWydatku = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    SamochodId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_KilometrowkaWydateks", x => x.KilometrowkaWydatekId);
                    // Cascade: every expense row of a car is deleted with the car.
                    table.ForeignKey(
                        name: "FK_KilometrowkaWydateks_Samochods_SamochodId",
                        column: x => x.SamochodId,
                        principalTable: "Samochods",
                        principalColumn: "SamochodId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Przejazds stores Dystans as a required int and Stawka and Koszt as decimal(18,4);
            // the database keeps Koszt as given and does not compute it from Dystans and Stawka.
            migrationBuilder.CreateTable(
                name: "Przejazds",
                columns: table => new
                {
                    PrzejazdId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    SamochodId = table.Column<int>(type: "int", nullable: false),
                    Trasa = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Data = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    Wyjazd = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MiejsceDocelowe = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Dystans = table.Column<int>(type: "int", nullable: false),
                    Stawka = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Koszt = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Cel = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OpisDodatkowy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // A car's trips are found through IX_Przejazds_SamochodId, which also serves
                    // the cascade.
                    table.PrimaryKey("PK_Przejazds", x => x.PrzejazdId);
                    // Cascade: a car's trips are deleted with it.
                    table.ForeignKey(
                        name: "FK_Przejazds_Samochods_SamochodId",
                        column: x => x.SamochodId,
                        principalTable: "Samochods",
                        principalColumn: "SamochodId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Uzytkowniks stores Name and Password as optional longtext and two optional keys;
            // neither reference cascades, and Dokuments.UzytkownikID points back here without
            // cascade too.
            migrationBuilder.CreateTable(
                name: "Uzytkowniks",
                columns: table => new
                {
                    UzytkownikID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Password = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypUzytkownikaID = table.Column<int>(type: "int", nullable: true),
                    ProfilID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // A user still named by a document cannot be deleted.
                    table.PrimaryKey("PK_Uzytkowniks", x => x.UzytkownikID);
                    // Optional profile: ProfilID may be NULL, and a profile with users cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_Uzytkowniks_Profils_ProfilID",
                        column: x => x.ProfilID,
                        principalTable: "Profils",
                        principalColumn: "ProfilID");
                    // Optional user type under the same no-action delete rule.
                    table.ForeignKey(
                        name: "FK_Uzytkowniks_TypUzytkownikas_TypUzytkownikaID",
                        column: x => x.TypUzytkownikaID,
                        principalTable: "TypUzytkownikas",
                        principalColumn: "TypUzytkownikaID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // PrzelewUSs keeps a transfer's parties and account numbers as its own text columns
            // and links to eight lookup tables; only RodzajPrzelewuID is required, and it alone
            // cascades. Kwota is decimal(18,4), DataPrzelewu a required datetime(6), and Zaplacono
            // and DrukNaformularzu required flags.
            migrationBuilder.CreateTable(
                name: "PrzelewUSs",
                columns: table => new
                {
                    PrzelewUSID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    RodzajPrzelewuID = table.Column<int>(type: "int", nullable: false),
                    NazwaPodatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AdresPodatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerRachunku = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Identyfikator = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypIdentyfikatoraID = table.Column<int>(type: "int", nullable: true),
                    NazwaIAdresUS = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerRachunkuUS = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypPrzelewuID = table.Column<int>(type: "int", nullable: true),
                    NumerRokuID = table.Column<int>(type: "int", nullable: true),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    IdentyfikatorOkresuID = table.Column<int>(type: "int", nullable: true),
                    SymbolFormularzaID = table.Column<int>(type: "int", nullable: true),
                    TypZUSPrzelewID = table.Column<int>(type: "int", nullable: true),
                    NumerRachunkuZUS = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypWplatyZUSID = table.Column<int>(type: "int", nullable: true),
                    ZUSDeklaracja = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerDeklaracji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IdentyfikatorZobowiazania = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    IdentyfikatorUuzupelniajacy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwaOdbiorcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AdresOdbiorcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    BankOdbiorcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SymbolRachunkuOdbiorcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerRachunkuOdbiorcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwaZleceniodawcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AdresZleceniodawcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    BankZleceniodawcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SymbolRachunkuZleceniodawcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerRachunkuZleceniodawcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataPrzelewu = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    Tytulem = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Zaplacono = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    DrukNaformularzu = table.Column<bool>(type: "tinyint(1)", nullable: false)
                },
                constraints: table =>
                {
                    // Each of the eight foreign keys gets its own IX_PrzelewUSs_ index at the end
                    // of Up.
                    table.PrimaryKey("PK_PrzelewUSs", x => x.PrzelewUSID);
                    // Optional period identifier; a referenced row cannot be deleted.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_IdentyfikatorOkresus_IdentyfikatorOkresuID",
                        column: x => x.IdentyfikatorOkresuID,
                        principalTable: "IdentyfikatorOkresus",
                        principalColumn: "IdentyfikatorOkresuID");
                    // Optional NumerRokus row, no cascade.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_NumerRokus_NumerRokuID",
                        column: x => x.NumerRokuID,
                        principalTable: "NumerRokus",
                        principalColumn: "NumerRokuID");
                    // Required and cascading: deleting a RodzajPrzelewus row deletes its
                    // transfers.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_RodzajPrzelewus_RodzajPrzelewuID",
                        column: x => x.RodzajPrzelewuID,
                        principalTable: "RodzajPrzelewus",
                        principalColumn: "RodzajPrzelewuID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional form symbol, no cascade.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_SymbolFormularzas_SymbolFormularzaID",
                        column: x => x.SymbolFormularzaID,
                        principalTable: "SymbolFormularzas",
                        principalColumn: "SymbolFormularzaID");
                    // Optional identifier type, no cascade.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_TypIdentyfikatoras_TypIdentyfikatoraID",
                        column: x => x.TypIdentyfikatoraID,
                        principalTable: "TypIdentyfikatoras",
                        principalColumn: "TypIdentyfikatoraID");
                    // Optional TypPrzelewus row, no cascade.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_TypPrzelewus_TypPrzelewuID",
                        column: x => x.TypPrzelewuID,
                        principalTable: "TypPrzelewus",
                        principalColumn: "TypPrzelewuID");
                    // Optional TypWplatyZUSs row, no cascade.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_TypWplatyZUSs_TypWplatyZUSID",
                        column: x => x.TypWplatyZUSID,
                        principalTable: "TypWplatyZUSs",
                        principalColumn: "TypWplatyZUSID");
                    // Optional TypZUSPrzelews row, no cascade.
                    table.ForeignKey(
                        name: "FK_PrzelewUSs_TypZUSPrzelews_TypZUSPrzelewID",
                        column: x => x.TypZUSPrzelewID,
                        principalTable: "TypZUSPrzelews",
                        principalColumn: "TypZUSPrzelewID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Kotrahents stores contact, identity and mailing data as optional longtext, Rabat and
            // RolaKSeF as required ints, and required flags CzyJST, MPP, OsobaFizyczna,
            // SpozaListyFirm and ZgodaNaEFaktury. Country is free text with no link to Krajs. Of
            // its five foreign keys only PoziomCenowyID is required.
            migrationBuilder.CreateTable(
                name: "Kotrahents",
                columns: table => new
                {
                    KotrahentID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Adress = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Code = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    City = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Country = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NIP = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Regon = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KRS = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    BDO = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PeselOrNIP = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SeriaINrDowodu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WydanyPrzez = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    wydanyDnia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Phone = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Faks = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WWW = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ContactPerson = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Bank = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AccountNumber = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DodInfo = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MailingPerson = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MailingAdress = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MailingCode = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MailingCity = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Rabat = table.Column<int>(type: "int", nullable: false),
                    CzyJST = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    MPP = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OsobaFizyczna = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    SpozaListyFirm = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    ZgodaNaEFaktury = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    RolaKSeF = table.Column<int>(type: "int", nullable: false),
                    KotrahentGrupaID = table.Column<int>(type: "int", nullable: true),
                    FormaPlatnosciID = table.Column<int>(type: "int", nullable: true),
                    TerminZaplatyID = table.Column<int>(type: "int", nullable: true),
                    PoziomCenowyID = table.Column<int>(type: "int", nullable: false),
                    WojewodztwoID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // Dokuments, DokumentKasowys, DokumentMags, the three note tables,
                    // UmowaKupnaSprzedazys, Appointments, KotrahentKontakts,
                    // FakturaCyklicznaKotrahents and WezwanieDoZaplatys point at this key; only
                    // the last three cascade.
                    table.PrimaryKey("PK_Kotrahents", x => x.KotrahentID);
                    // Optional payment form; a form used by a contractor cannot be deleted.
                    table.ForeignKey(
                        name: "FK_Kotrahents_FormaPlatnoscis_FormaPlatnosciID",
                        column: x => x.FormaPlatnosciID,
                        principalTable: "FormaPlatnoscis",
                        principalColumn: "FormaPlatnosciID");
                    // Optional group; deleting the group is refused while this row names it.
                    table.ForeignKey(
                        name: "FK_Kotrahents_KotrahentGrupas_KotrahentGrupaID",
                        column: x => x.KotrahentGrupaID,
                        principalTable: "KotrahentGrupas",
                        principalColumn: "KotrahentGrupaID");
                    // Required and cascading: deleting the price level deletes the contractor,
                    // which then cascades further or fails on any no-action reference to it.
                    table.ForeignKey(
                        name: "FK_Kotrahents_PoziomCenowys_PoziomCenowyID",
                        column: x => x.PoziomCenowyID,
                        principalTable: "PoziomCenowys",
                        principalColumn: "PoziomCenowyID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional payment term, no cascade.
                    table.ForeignKey(
                        name: "FK_Kotrahents_TerminZaplatys_TerminZaplatyID",
                        column: x => x.TerminZaplatyID,
                        principalTable: "TerminZaplatys",
                        principalColumn: "TerminZaplatyID");
                    // Optional region, no cascade.
                    table.ForeignKey(
                        name: "FK_Kotrahents_Wojewodztwos_WojewodztwoID",
                        column: x => x.WojewodztwoID,
                        principalTable: "Wojewodztwos",
                        principalColumn: "WojewodztwoID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Podatniks keeps the taxpayer's data, LogoPhoto and Pieczatka as longblob, print
            // settings such as LogoOffsetX and PieczatkaSkala as text, and StanPoczatkowyKasy as
            // decimal(18,4). PeselPelnomocnika is a required bigint while PeselOsobaFizyczna is
            // longtext, so the two hold their values in different forms. All five foreign keys are
            // optional.
            migrationBuilder.CreateTable(
                name: "Podatniks",
                columns: table => new
                {
                    PodatnikID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Adress = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Code = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    City = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NIP = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Regon = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NRS = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MikrorachunekPodatkowy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    BDO = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EORI = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    GLN = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CzyJST = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    CzyGV = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PodatnikZwolniony = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Phone = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Faks = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Email = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WWW = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MiejscowoscWystawiania = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    isLogo = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    LogoPhoto = table.Column<byte[]>(type: "longblob", nullable: true),
                    DrukujPieczatkeIPodpis = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    DodajPieczatkePDF = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    isPieczatka = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Pieczatka = table.Column<byte[]>(type: "longblob", nullable: true),
                    PieczatkaSkala = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    LogoRozdzielczosc = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    LogoOffsetX = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    LogoOffsetY = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TylkoWystawianieFaktur = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    ZablokujRozliczaniePrzelewow = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    StanPoczatkowyKasy = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    UrzadskarbowyID = table.Column<int>(type: "int", nullable: true),
                    WojewodztwoID = table.Column<int>(type: "int", nullable: true),
                    RodzajPodatnikaID = table.Column<int>(type: "int", nullable: true),
                    OsobaWypelniajacaVATID = table.Column<int>(type: "int", nullable: true),
                    NazwiskoOsobaFizyczna = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PierwszeImieOsobaFizyczna = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataUrodzeniaOsobaFizyczna = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    PeselOsobaFizyczna = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwiskoPelnomocnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PierwszeImiePelnomocnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataUrodzeniaPelnomocnika = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    PeselPelnomocnika = table.Column<long>(type: "bigint", nullable: false),
                    Country = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KrajID = table.Column<int>(type: "int", nullable: true),
                    Powiat = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Gmina = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Poczta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NrDomu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NrLokalu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4")
                },
                constraints: table =>
                {
                    // Dokuments, DokumentKasowys, DokumentMags, DeklaracjaVIUDs,
                    // NotaObciazeniowas, NotaOdsetkowas, UmowaKupnaSprzedazys and
                    // WezwanieDoZaplatys reference this key; only WezwanieDoZaplatys requires it
                    // and cascades.
                    table.PrimaryKey("PK_Podatniks", x => x.PodatnikID);
                    // Optional country; the Country text column is stored separately and not
                    // checked against Krajs.
                    table.ForeignKey(
                        name: "FK_Podatniks_Krajs_KrajID",
                        column: x => x.KrajID,
                        principalTable: "Krajs",
                        principalColumn: "KrajID");
                    // Optional OsobaWypelniajacaVATs row, no cascade.
                    table.ForeignKey(
                        name: "FK_Podatniks_OsobaWypelniajacaVATs_OsobaWypelniajacaVATID",
                        column: x => x.OsobaWypelniajacaVATID,
                        principalTable: "OsobaWypelniajacaVATs",
                        principalColumn: "OsobaWypelniajacaVATID");
                    // Optional taxpayer kind, no cascade.
                    table.ForeignKey(
                        name: "FK_Podatniks_RodzajPodatnikas_RodzajPodatnikaID",
                        column: x => x.RodzajPodatnikaID,
                        principalTable: "RodzajPodatnikas",
                        principalColumn: "RodzajPodatnikaID");
                    // Optional tax office under the lowercase-s column name UrzadskarbowyID.
                    table.ForeignKey(
                        name: "FK_Podatniks_UrzadSkarbowys_UrzadskarbowyID",
                        column: x => x.UrzadskarbowyID,
                        principalTable: "UrzadSkarbowys",
                        principalColumn: "UrzadskarbowyID");
                    // Optional region, no cascade.
                    table.ForeignKey(
                        name: "FK_Podatniks_Wojewodztwos_WojewodztwoID",
                        column: x => x.WojewodztwoID,
                        principalTable: "Wojewodztwos",
                        principalColumn: "WojewodztwoID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // PolaczenieSklepus stores Server, a required Port int, BazaDanychName, Prefix,
            // Uzytkownik, Haslo, HostName, KluczAPI and StatusZamowien as text; ZrodloDanychID is
            // required.
            migrationBuilder.CreateTable(
                name: "PolaczenieSklepus",
                columns: table => new
                {
                    PolaczenieSklepuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Server = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Port = table.Column<int>(type: "int", nullable: false),
                    BazaDanychName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Prefix = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Uzytkownik = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Haslo = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    HostName = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KluczAPI = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StatusZamowien = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    ZrodloDanychID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Nothing references a shop connection, so deleting one affects no other
                    // table.
                    table.PrimaryKey("PK_PolaczenieSklepus", x => x.PolaczenieSklepuID);
                    // Cascade: deleting a data source deletes its connections.
                    table.ForeignKey(
                        name: "FK_PolaczenieSklepus_ZrodloDanychs_ZrodloDanychID",
                        column: x => x.ZrodloDanychID,
                        principalTable: "ZrodloDanychs",
                        principalColumn: "ZrodloDanychID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // FakturaCyklicznas keeps a required DataWystawieniaOD, an optional DataWystawieniaDO
            // beside the isDataZakonczenia flag, a DataDostawyOffsetDni int and required net and
            // gross totals. Its contractors live in the FakturaCyklicznaKotrahents join table, not
            // in a column here.
            migrationBuilder.CreateTable(
                name: "FakturaCyklicznas",
                columns: table => new
                {
                    FakturaCyklicznaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DataWystawieniaOD = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataWystawieniaDO = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    isDataZakonczenia = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    DataDostawyOffsetDni = table.Column<int>(type: "int", nullable: false),
                    SposobSprzedazy = table.Column<int>(type: "int", nullable: false),
                    PodatnikZwolniony = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    WartoscNetto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    WartoscBrutto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    TypDokumentuID = table.Column<int>(type: "int", nullable: false),
                    InterwalID = table.Column<int>(type: "int", nullable: true),
                    FormaPlatnosciID = table.Column<int>(type: "int", nullable: true),
                    KontoBankoweId = table.Column<int>(type: "int", nullable: true),
                    OdbiorcaDokumentuID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // Dokuments.FakturaCyklicznaID and PozycjaDokumentus.FakturaCyklicznaID point
                    // here without cascade while the join table cascades, so deleting a recurring
                    // invoice that documents or lines still name fails.
                    table.PrimaryKey("PK_FakturaCyklicznas", x => x.FakturaCyklicznaID);
                    // Optional payment form, no cascade.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznas_FormaPlatnoscis_FormaPlatnosciID",
                        column: x => x.FormaPlatnosciID,
                        principalTable: "FormaPlatnoscis",
                        principalColumn: "FormaPlatnosciID");
                    // Optional interval, no cascade.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznas_Interwals_InterwalID",
                        column: x => x.InterwalID,
                        principalTable: "Interwals",
                        principalColumn: "InterwalID");
                    // Optional bank account under the KontoBankoweId spelling.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznas_KontoBankowes_KontoBankoweId",
                        column: x => x.KontoBankoweId,
                        principalTable: "KontoBankowes",
                        principalColumn: "KontoBankoweId");
                    // Optional document recipient, no cascade.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznas_OdbiorcaDokumentus_OdbiorcaDokumentuID",
                        column: x => x.OdbiorcaDokumentuID,
                        principalTable: "OdbiorcaDokumentus",
                        principalColumn: "OdbiorcaDokumentuID");
                    // Required and cascading: deleting the document type deletes the recurring
                    // invoice, which fails if documents or lines still point at it.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznas_TypDokumentus_TypDokumentuID",
                        column: x => x.TypDokumentuID,
                        principalTable: "TypDokumentus",
                        principalColumn: "TypDokumentuID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Numeracjas ties a TypDokumentus row to a TypNumeracjis row, with a required
            // NumeracjaOD and the ResetujMiesiecznie flag. No unique index on TypDokumentuID, so
            // one document type may have several numbering rows.
            migrationBuilder.CreateTable(
                name: "Numeracjas",
                columns: table => new
                {
                    NumeracjaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NumeracjaOD = table.Column<int>(type: "int", nullable: false),
                    ResetujMiesiecznie = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    TypDokumentuID = table.Column<int>(type: "int", nullable: false),
                    TypNumeracjiID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Both keys are required; a numbering cannot exist without its document type
                    // and its numbering type.
                    table.PrimaryKey("PK_Numeracjas", x => x.NumeracjaID);
                    // Cascade from TypDokumentus.
                    table.ForeignKey(
                        name: "FK_Numeracjas_TypDokumentus_TypDokumentuID",
                        column: x => x.TypDokumentuID,
                        principalTable: "TypDokumentus",
                        principalColumn: "TypDokumentuID",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from TypNumeracjis as well, so deleting either parent removes the
                    // numbering.
                    table.ForeignKey(
                        name: "FK_Numeracjas_TypNumeracjis_TypNumeracjiID",
                        column: x => x.TypNumeracjiID,
                        principalTable: "TypNumeracjis",
                        principalColumn: "TypNumeracjiID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Towars stores Photo as longblob, descriptive strings, required flags such as
            // isTowar, EwidencjaStanu and SpozaCennika, nullable purchase amounts, and six
            // required prices CenaNettoA to C and CenaBruttoA to C. IloscTowaru is text, and the
            // CechyTowaru text sits beside the CechaTowaruTowars join table.
            migrationBuilder.CreateTable(
                name: "Towars",
                columns: table => new
                {
                    TowarID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Photo = table.Column<byte[]>(type: "longblob", nullable: true),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Symbol = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KodEAN = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PKWiU = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypTowaruEnum = table.Column<int>(type: "int", nullable: false),
                    isTowar = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    EwidencjaStanu = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    SpozaCennika = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    CechyTowaru = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CN = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WszystkieTag = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NrFakturyZakupu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Dostawca = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataPrzyjscia = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    DataWyjscia = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    LinkZdjecia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CenaZakupu = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: true),
                    CenaZakupuBrutto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: true),
                    OdliczVATProcent = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: true),
                    SprawdzajPisownie = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    KsiegowacJakoSrodekTrwaly = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    IloscTowaru = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CenaNettoA = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaNettoB = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaNettoC = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaBruttoA = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaBruttoB = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaBruttoC = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    GrupaTowarowID = table.Column<int>(type: "int", nullable: true),
                    JednostkaMiaryID = table.Column<int>(type: "int", nullable: true),
                    StawkaVATID = table.Column<int>(type: "int", nullable: true),
                    TowarID1 = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // Referenced by PozycjaDokumentus and PozycjaDokumentuMags without cascade and
                    // by StanMagazynowys and CechaTowaruTowars with cascade; deleting a good
                    // clears its stock and feature links but fails while any document line names
                    // it.
                    table.PrimaryKey("PK_Towars", x => x.TowarID);
                    // Optional group, no cascade.
                    table.ForeignKey(
                        name: "FK_Towars_GrupaTowarows_GrupaTowarowID",
                        column: x => x.GrupaTowarowID,
                        principalTable: "GrupaTowarows",
                        principalColumn: "GrupaTowarowID");
                    // Optional unit without cascade: a unit used by any good cannot be deleted,
                    // even though document lines using it would cascade.
                    table.ForeignKey(
                        name: "FK_Towars_JednostkaMiarys_JednostkaMiaryID",
                        column: x => x.JednostkaMiaryID,
                        principalTable: "JednostkaMiarys",
                        principalColumn: "JednostkaMiaryID");
                    // Optional VAT rate, no cascade.
                    table.ForeignKey(
                        name: "FK_Towars_StawkaVATs_StawkaVATID",
                        column: x => x.StawkaVATID,
                        principalTable: "StawkaVATs",
                        principalColumn: "StawkaVATID");
                    // Self-reference: TowarID1 may point at another row of Towars, and a good
                    // pointed at this way cannot be deleted until that link is cleared.
                    table.ForeignKey(
                        name: "FK_Towars_Towars_TowarID1",
                        column: x => x.TowarID1,
                        principalTable: "Towars",
                        principalColumn: "TowarID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Appointments has its own key and an optional KotrahentID, so it is created after
            // Kotrahents.
            migrationBuilder.CreateTable(
                name: "Appointments",
                columns: table => new
                {
                    ID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    KotrahentID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // No table references Appointments, so its rows delete without any foreign-key
                    // check.
                    table.PrimaryKey("PK_Appointments", x => x.ID);
                    // Optional contractor without cascade: a contractor with appointments cannot
                    // be deleted.
                    table.ForeignKey(
                        name: "FK_Appointments_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // KotrahentKontakts holds OsobaKontaktowaKlienta, a required DataKontaktu, a required
            // KotrahentID and an optional TypSpotkaniaID.
            migrationBuilder.CreateTable(
                name: "KotrahentKontakts",
                columns: table => new
                {
                    KotrahentKontaktID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    OsobaKontaktowaKlienta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataKontaktu = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    KotrahentID = table.Column<int>(type: "int", nullable: false),
                    TypSpotkaniaID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // Both foreign keys are indexed at the end of Up.
                    table.PrimaryKey("PK_KotrahentKontakts", x => x.KotrahentKontaktID);
                    // Cascade: a contractor's contact entries go with it.
                    table.ForeignKey(
                        name: "FK_KotrahentKontakts_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional meeting type, no cascade.
                    table.ForeignKey(
                        name: "FK_KotrahentKontakts_TypSpotkanias_TypSpotkaniaID",
                        column: x => x.TypSpotkaniaID,
                        principalTable: "TypSpotkanias",
                        principalColumn: "TypSpotkaniaID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // DeklaracjaVIUDs stores NumerReferencyjny, CelZlozenia, a required DataWystawienia
            // and required Rok and Kwartal ints; the schema places no range on Kwartal.
            migrationBuilder.CreateTable(
                name: "DeklaracjaVIUDs",
                columns: table => new
                {
                    DeklaracjaVIUDId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NumerReferencyjny = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    CelZlozenia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    Rok = table.Column<int>(type: "int", nullable: false),
                    Kwartal = table.Column<int>(type: "int", nullable: false),
                    PodatnikID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // DeklaracjaVIUDPozycjas cascades from this key, so deleting a declaration
                    // removes its rows.
                    table.PrimaryKey("PK_DeklaracjaVIUDs", x => x.DeklaracjaVIUDId);
                    // Optional taxpayer, no cascade: a taxpayer with declarations cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_DeklaracjaVIUDs_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // DokumentKasowys keeps its parties as text next to optional PodatnikID and
            // KotrahentID keys, Kasa, Przychod and Rozchod as decimal(18,4), and ends with the
            // same six columns as DokumentMags and Dokuments: NumerDokumentu, DataWystawienia,
            // NumerAsInt, NumerMiesiaca, NumerRoku and TypDokumentuID.
            migrationBuilder.CreateTable(
                name: "DokumentKasowys",
                columns: table => new
                {
                    DokumentKasowyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Miejscowosc = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Tytulem = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Wystawca = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Odbiorca = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NrESVAT = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Kasa = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Przychod = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Rozchod = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    PodatnikID = table.Column<int>(type: "int", nullable: true),
                    KotrahentID = table.Column<int>(type: "int", nullable: true),
                    NumerDokumentu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    NumerAsInt = table.Column<int>(type: "int", nullable: false),
                    NumerMiesiaca = table.Column<int>(type: "int", nullable: false),
                    NumerRoku = table.Column<int>(type: "int", nullable: false),
                    TypDokumentuID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // No unique index covers NumerRoku, NumerMiesiaca and NumerAsInt, so the
                    // schema does not stop two rows from taking the same number.
                    table.PrimaryKey("PK_DokumentKasowys", x => x.DokumentKasowyID);
                    // Optional contractor, no cascade.
                    table.ForeignKey(
                        name: "FK_DokumentKasowys_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Optional taxpayer, no cascade.
                    table.ForeignKey(
                        name: "FK_DokumentKasowys_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                    // Required document type with cascade, the one link that deletes these rows
                    // automatically.
                    table.ForeignKey(
                        name: "FK_DokumentKasowys_TypDokumentus_TypDokumentuID",
                        column: x => x.TypDokumentuID,
                        principalTable: "TypDokumentus",
                        principalColumn: "TypDokumentuID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // DokumentMags has two optional Magazyns keys, MagazynZrodlowyID and
            // MagazynDocelowyID, optional DataPobrania and DataZwrotu, optional taxpayer and
            // contractor, and the same six numbering columns as DokumentKasowys.
            migrationBuilder.CreateTable(
                name: "DokumentMags",
                columns: table => new
                {
                    DokumentMagID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    MiejsceWystawienia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataPobrania = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    DataZwrotu = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    PodatnikID = table.Column<int>(type: "int", nullable: true),
                    KotrahentID = table.Column<int>(type: "int", nullable: true),
                    MagazynZrodlowyID = table.Column<int>(type: "int", nullable: true),
                    MagazynDocelowyID = table.Column<int>(type: "int", nullable: true),
                    NumerDokumentu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    NumerAsInt = table.Column<int>(type: "int", nullable: false),
                    NumerMiesiaca = table.Column<int>(type: "int", nullable: false),
                    NumerRoku = table.Column<int>(type: "int", nullable: false),
                    TypDokumentuID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // PozycjaDokumentuMags cascades from this key, so deleting a warehouse
                    // document deletes its lines.
                    table.PrimaryKey("PK_DokumentMags", x => x.DokumentMagID);
                    // Optional contractor, no cascade.
                    table.ForeignKey(
                        name: "FK_DokumentMags_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Target warehouse; naming each constraint after its column keeps the two
                    // links to Magazyns distinct.
                    table.ForeignKey(
                        name: "FK_DokumentMags_Magazyns_MagazynDocelowyID",
                        column: x => x.MagazynDocelowyID,
                        principalTable: "Magazyns",
                        principalColumn: "MagazynID");
                    // Source warehouse; neither link cascades, so a warehouse named as source or
                    // target cannot be deleted.
                    table.ForeignKey(
                        name: "FK_DokumentMags_Magazyns_MagazynZrodlowyID",
                        column: x => x.MagazynZrodlowyID,
                        principalTable: "Magazyns",
                        principalColumn: "MagazynID");
                    // Optional taxpayer, no cascade.
                    table.ForeignKey(
                        name: "FK_DokumentMags_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                    // Required document type with cascade.
                    table.ForeignKey(
                        name: "FK_DokumentMags_TypDokumentus_TypDokumentuID",
                        column: x => x.TypDokumentuID,
                        principalTable: "TypDokumentus",
                        principalColumn: "TypDokumentuID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // NotaObciazeniowas stores NumerNotyObciazeniowej, required DataWystawienia and
            // TerminPlatnosci, and optional taxpayer, contractor and bank-account keys; its
            // amounts live in NotaObciazeniowaPozycjas.
            migrationBuilder.CreateTable(
                name: "NotaObciazeniowas",
                columns: table => new
                {
                    NotaObciazeniowaId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NumerNotyObciazeniowej = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    TerminPlatnosci = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    PodatnikID = table.Column<int>(type: "int", nullable: true),
                    KotrahentID = table.Column<int>(type: "int", nullable: true),
                    KontoBankoweId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // NotaObciazeniowaPozycjas cascades from this key.
                    table.PrimaryKey("PK_NotaObciazeniowas", x => x.NotaObciazeniowaId);
                    // Optional bank account, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaObciazeniowas_KontoBankowes_KontoBankoweId",
                        column: x => x.KontoBankoweId,
                        principalTable: "KontoBankowes",
                        principalColumn: "KontoBankoweId");
                    // Optional contractor, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaObciazeniowas_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Optional taxpayer, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaObciazeniowas_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // NotaOdsetkowas has NumerNotyOdsetkowej, a required DataWystawienia and four optional
            // keys; its lines live in NotaOdsetkowaPozycjas.
            migrationBuilder.CreateTable(
                name: "NotaOdsetkowas",
                columns: table => new
                {
                    NotaOdsetkowaId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NumerNotyOdsetkowej = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    PodatnikID = table.Column<int>(type: "int", nullable: true),
                    KotrahentID = table.Column<int>(type: "int", nullable: true),
                    KontoBankoweId = table.Column<int>(type: "int", nullable: true),
                    TypZobowiazaniaId = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // NotaOdsetkowaPozycjas cascades from this key.
                    table.PrimaryKey("PK_NotaOdsetkowas", x => x.NotaOdsetkowaId);
                    // Optional bank account, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaOdsetkowas_KontoBankowes_KontoBankoweId",
                        column: x => x.KontoBankoweId,
                        principalTable: "KontoBankowes",
                        principalColumn: "KontoBankoweId");
                    // Optional contractor, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaOdsetkowas_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Optional taxpayer, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaOdsetkowas_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                    // Optional obligation type under the TypZobowiazaniaId spelling, no cascade.
                    table.ForeignKey(
                        name: "FK_NotaOdsetkowas_TypZobowiazanias_TypZobowiazaniaId",
                        column: x => x.TypZobowiazaniaId,
                        principalTable: "TypZobowiazanias",
                        principalColumn: "TypZobowiazaniaId");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // UmowaKupnaSprzedazys stores Podpis, a required DataZawarciaUmowy, required
            // PodatnikJestSprzedajacym and Zaplacono flags, and optional taxpayer and contractor
            // keys; its items live in PozycjaUmowys.
            migrationBuilder.CreateTable(
                name: "UmowaKupnaSprzedazys",
                columns: table => new
                {
                    UmowaKupnaSprzedazyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Podpis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataZawarciaUmowy = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    PodatnikJestSprzedajacym = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Zaplacono = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PodatnikID = table.Column<int>(type: "int", nullable: true),
                    KotrahentID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // PozycjaUmowys cascades from this key.
                    table.PrimaryKey("PK_UmowaKupnaSprzedazys", x => x.UmowaKupnaSprzedazyId);
                    // Optional contractor, no cascade.
                    table.ForeignKey(
                        name: "FK_UmowaKupnaSprzedazys_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Optional taxpayer, no cascade.
                    table.ForeignKey(
                        name: "FK_UmowaKupnaSprzedazys_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Dokuments is the central document table. Buyer, payer, account and shipping data sit
            // in its own text columns, which no foreign key ties to Kotrahents or KontoBankowes.
            // Money columns are decimal(18,4); PrzelicznikWaluty also keeps four decimals, so a
            // rate of 4.32105 becomes 4.3211. MagazynID and DokumentMagID are plain ints without
            // foreign keys, and KategoriaDokumentu is an int unrelated to KategoriaDokumentows. Of
            // fifteen foreign keys only TypDokumentuID is required.
            migrationBuilder.CreateTable(
                name: "Dokuments",
                columns: table => new
                {
                    DokumentID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DataDokumentu = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    DataRejestracji = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    DataZakonczenia = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    DataZamowienia = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    DataWysylki = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    TerminRealizacji = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    MiejsceWystawienia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WystawcaDokumentu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OdbiorcaDokumentu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Opis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DodatkowyTekst = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Oznaczenie = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataOstatniegoPrzypomnienia = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    KategoriaDokumentu = table.Column<int>(type: "int", nullable: true),
                    SposobSprzedazy = table.Column<int>(type: "int", nullable: false),
                    NazwaNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SymbolNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AdresNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KodNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MiejscowoscNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TelefonNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FaksNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    EmailNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WWWNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NIPNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RegonNabywcy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwaPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AdresPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KodPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MiejscowoscPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TelefonPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FaksPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NIPPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    RegonPlatnika = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoBankowe = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoNazwaBanku = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoNumer = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoSwift = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoWaluta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoOpis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KontoVAT = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    SumaNetto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    WartoscBrutto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Rabat = table.Column<int>(type: "int", nullable: false),
                    Zaplacono = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Pozostalo = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    DataZaplaty = table.Column<DateTime>(type: "datetime(6)", nullable: true),
                    SymbolWaluty = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PrzelicznikWaluty = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CzyPrzeliczycWalute = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    CzyCalyMiesiac = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    DrukujKwoteRabatu = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    FakturaUproszczona = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    TowarOtrzymano = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    Odliczenie50VAT = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    SplitPayment = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    NrZamowienia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StatusZamowienia = table.Column<int>(type: "int", nullable: false),
                    NrPrzesylki = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    FirmaSpedycyjna = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KosztyWysylki = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    EmailWysylki = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    MiejsceDostawy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KrajPrzeznaczeniaNazwa = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    KrajPrzeznaczeniaISO = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OfertaOpis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OfertaWarunkiPlatnosci = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OfertaTerminWykonania = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OfertaTekstStaly = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumerKSeF = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StatusKSeF = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    SciezkaPlikuFkt = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    GTU_01 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_02 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_03 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_04 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_05 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_06 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_07 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_08 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_09 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_10 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_11 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_12 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    GTU_13 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznSW = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznEE = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznTP = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznTT_WNT = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznTT_D = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznMR_UZ = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznI_42 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznI_63 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznB_SPV = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznB_SPV_DOSTAWA = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznB_MPV_PROWIZJA = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznMP = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznMarza = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznOSS = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznWSTO_EE = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznIED = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznFP = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznP_23 = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznSamofakturowanie = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznOdwrotneObciazenie = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznPodatekRozliczaNabywca = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    OznKorektaPodstawy = table.Column<bool>(type: "tinyint(1)", nullable: false),
                    PodstawaZwolnienia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    PodatnikID = table.Column<int>(type: "int", nullable: true),
                    KotrahentID = table.Column<int>(type: "int", nullable: true),
                    FormaPlatnosciID = table.Column<int>(type: "int", nullable: true),
                    TerminZaplatyID = table.Column<int>(type: "int", nullable: true),
                    SposobRozliczeniaID = table.Column<int>(type: "int", nullable: true),
                    WalutaID = table.Column<int>(type: "int", nullable: true),
                    WersjaJezykowaID = table.Column<int>(type: "int", nullable: true),
                    KrajPrzeznaczeniaID = table.Column<int>(type: "int", nullable: true),
                    WarunekDostawyID = table.Column<int>(type: "int", nullable: true),
                    RodzajTransportuID = table.Column<int>(type: "int", nullable: true),
                    RodzajTransakcjiID = table.Column<int>(type: "int", nullable: true),
                    MagazynID = table.Column<int>(type: "int", nullable: true),
                    DokumentMagID = table.Column<int>(type: "int", nullable: true),
                    UzytkownikID = table.Column<int>(type: "int", nullable: true),
                    FakturaCyklicznaID = table.Column<int>(type: "int", nullable: true),
                    OryginalnyDokumentID = table.Column<int>(type: "int", nullable: true),
                    NumerDokumentu = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    NumerAsInt = table.Column<int>(type: "int", nullable: false),
                    NumerMiesiaca = table.Column<int>(type: "int", nullable: false),
                    NumerRoku = table.Column<int>(type: "int", nullable: false),
                    TypDokumentuID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // PozycjaDokumentus, NotaKorygujacas, ZdarzenieGospodarczes and other
                    // documents through OryginalnyDokumentID reference this key without cascade,
                    // while NotaOdsetkowaPozycjas and WezwanieDoZaplatys cascade; deleting a
                    // document that still has lines fails.
                    table.PrimaryKey("PK_Dokuments", x => x.DokumentID);
                    // Self-reference: OryginalnyDokumentID may name another document, and a
                    // document named this way cannot be deleted while the link remains.
                    table.ForeignKey(
                        name: "FK_Dokuments_Dokuments_OryginalnyDokumentID",
                        column: x => x.OryginalnyDokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID");
                    // Optional recurring invoice, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_FakturaCyklicznas_FakturaCyklicznaID",
                        column: x => x.FakturaCyklicznaID,
                        principalTable: "FakturaCyklicznas",
                        principalColumn: "FakturaCyklicznaID");
                    // Optional payment form, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_FormaPlatnoscis_FormaPlatnosciID",
                        column: x => x.FormaPlatnosciID,
                        principalTable: "FormaPlatnoscis",
                        principalColumn: "FormaPlatnosciID");
                    // Optional contractor without cascade; a contractor with documents cannot be
                    // deleted, which also stops a cascade from PoziomCenowys that reaches that
                    // contractor.
                    table.ForeignKey(
                        name: "FK_Dokuments_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Optional destination country, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_KrajPrzeznaczenias_KrajPrzeznaczeniaID",
                        column: x => x.KrajPrzeznaczeniaID,
                        principalTable: "KrajPrzeznaczenias",
                        principalColumn: "KrajPrzeznaczeniaID");
                    // Optional taxpayer, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID");
                    // Optional transaction kind, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_RodzajTransakcjis_RodzajTransakcjiID",
                        column: x => x.RodzajTransakcjiID,
                        principalTable: "RodzajTransakcjis",
                        principalColumn: "RodzajTransakcjiID");
                    // Optional transport kind, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_RodzajTransportus_RodzajTransportuID",
                        column: x => x.RodzajTransportuID,
                        principalTable: "RodzajTransportus",
                        principalColumn: "RodzajTransportuID");
                    // Optional settlement method, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_SposobRozliczenias_SposobRozliczeniaID",
                        column: x => x.SposobRozliczeniaID,
                        principalTable: "SposobRozliczenias",
                        principalColumn: "SposobRozliczeniaID");
                    // Optional payment term, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_TerminZaplatys_TerminZaplatyID",
                        column: x => x.TerminZaplatyID,
                        principalTable: "TerminZaplatys",
                        principalColumn: "TerminZaplatyID");
                    // The one required link: deleting the document type deletes the document,
                    // which itself fails if a no-action reference such as
                    // PozycjaDokumentus.DokumentID still points at it.
                    table.ForeignKey(
                        name: "FK_Dokuments_TypDokumentus_TypDokumentuID",
                        column: x => x.TypDokumentuID,
                        principalTable: "TypDokumentus",
                        principalColumn: "TypDokumentuID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional user, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_Uzytkowniks_UzytkownikID",
                        column: x => x.UzytkownikID,
                        principalTable: "Uzytkowniks",
                        principalColumn: "UzytkownikID");
                    // Optional currency, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_Walutas_WalutaID",
                        column: x => x.WalutaID,
                        principalTable: "Walutas",
                        principalColumn: "WalutaID");
                    // Optional delivery term, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_WarunekDostawys_WarunekDostawyID",
                        column: x => x.WarunekDostawyID,
                        principalTable: "WarunekDostawys",
                        principalColumn: "WarunekDostawyID");
                    // Optional language version, no cascade.
                    table.ForeignKey(
                        name: "FK_Dokuments_WersjaJezykowas_WersjaJezykowaID",
                        column: x => x.WersjaJezykowaID,
                        principalTable: "WersjaJezykowas",
                        principalColumn: "WersjaJezykowaID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // FakturaCyklicznaKotrahents links recurring invoices and contractors many-to-many
            // with just the two key columns and no identity column.
            migrationBuilder.CreateTable(
                name: "FakturaCyklicznaKotrahents",
                columns: table => new
                {
                    FakturaCyklicznaID = table.Column<int>(type: "int", nullable: false),
                    KotrahenciKotrahentID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Composite key: each pair occurs once, and the key's index also serves
                    // lookups by FakturaCyklicznaID, its leading column, so only
                    // KotrahenciKotrahentID gets a separate index.
                    table.PrimaryKey("PK_FakturaCyklicznaKotrahents", x => new { x.FakturaCyklicznaID, x.KotrahenciKotrahentID });
                    // The name is cut to 64 characters, MySQL's identifier limit, ending in a
                    // tilde: 3 for FK_, 26 for the table, 17 for the principal, 2 underscores and
                    // 16 for the shortened column. Deleting a recurring invoice removes its links.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznaKotrahents_FakturaCyklicznas_FakturaCykliczn~",
                        column: x => x.FakturaCyklicznaID,
                        principalTable: "FakturaCyklicznas",
                        principalColumn: "FakturaCyklicznaID",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade: deleting a contractor removes its links to recurring invoices.
                    table.ForeignKey(
                        name: "FK_FakturaCyklicznaKotrahents_Kotrahents_KotrahenciKotrahentID",
                        column: x => x.KotrahenciKotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // CechaTowaruTowars links CechaTowarus and Towars many-to-many through two key
            // columns, with no surrogate key.
            migrationBuilder.CreateTable(
                name: "CechaTowaruTowars",
                columns: table => new
                {
                    CechyTowarowRelacjaCechaTowaruID = table.Column<int>(type: "int", nullable: false),
                    TowaryTowarID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Composite key as in FakturaCyklicznaKotrahents: each pair once, and the
                    // leading column needs no extra index.
                    table.PrimaryKey("PK_CechaTowaruTowars", x => new { x.CechyTowarowRelacjaCechaTowaruID, x.TowaryTowarID });
                    // Name shortened to 64 characters with a trailing tilde; a deleted
                    // CechaTowarus row takes its links to goods with it.
                    table.ForeignKey(
                        name: "FK_CechaTowaruTowars_CechaTowarus_CechyTowarowRelacjaCechaTowar~",
                        column: x => x.CechyTowarowRelacjaCechaTowaruID,
                        principalTable: "CechaTowarus",
                        principalColumn: "CechaTowaruID",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade: a deleted good loses all its links to CechaTowarus.
                    table.ForeignKey(
                        name: "FK_CechaTowaruTowars_Towars_TowaryTowarID",
                        column: x => x.TowaryTowarID,
                        principalTable: "Towars",
                        principalColumn: "TowarID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // StanMagazynowys holds a decimal(18,4) Ilosc per required MagazynID and TowarID; no
            // unique index on that pair, so the schema allows two stock rows for one warehouse and
            // good.
            migrationBuilder.CreateTable(
                name: "StanMagazynowys",
                columns: table => new
                {
                    StanMagazynowyID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Ilosc = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    MagazynID = table.Column<int>(type: "int", nullable: false),
                    TowarID = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Rows are reached by warehouse or by good through the two IX_StanMagazynowys
                    // indexes.
                    table.PrimaryKey("PK_StanMagazynowys", x => x.StanMagazynowyID);
                    // Cascade: a deleted warehouse loses its stock rows.
                    table.ForeignKey(
                        name: "FK_StanMagazynowys_Magazyns_MagazynID",
                        column: x => x.MagazynID,
                        principalTable: "Magazyns",
                        principalColumn: "MagazynID",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade: a deleted good loses its stock rows.
                    table.ForeignKey(
                        name: "FK_StanMagazynowys_Towars_TowarID",
                        column: x => x.TowarID,
                        principalTable: "Towars",
                        principalColumn: "TowarID",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // DeklaracjaVIUDPozycjas stores KrajKonsumpcji and decimal(18,4) StawkaVAT,
            // WartoscNetto and KwotaVAT; StawkaVAT here is decimal, while StawkaVATs.Wartosc is
            // double.
            migrationBuilder.CreateTable(
                name: "DeklaracjaVIUDPozycjas",
                columns: table => new
                {
                    DeklaracjaVIUDPozycjaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    KrajKonsumpcji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StawkaVAT = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    WartoscNetto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    KwotaVAT = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    DeklaracjaVIUDId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Each row belongs to exactly one declaration, since DeklaracjaVIUDId is
                    // required.
                    table.PrimaryKey("PK_DeklaracjaVIUDPozycjas", x => x.DeklaracjaVIUDPozycjaID);
                    // Cascade: deleting a declaration deletes its rows.
                    table.ForeignKey(
                        name: "FK_DeklaracjaVIUDPozycjas_DeklaracjaVIUDs_DeklaracjaVIUDId",
                        column: x => x.DeklaracjaVIUDId,
                        principalTable: "DeklaracjaVIUDs",
                        principalColumn: "DeklaracjaVIUDId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // PozycjaDokumentuMags keeps required Ilosc and CenaNettoA decimals, StawkaVATNazwa as
            // text and StawkaVATWartosc as double; its good is optional.
            migrationBuilder.CreateTable(
                name: "PozycjaDokumentuMags",
                columns: table => new
                {
                    PozycjaDokumentuMagID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Ilosc = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    JM = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StawkaVATNazwa = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StawkaVATWartosc = table.Column<double>(type: "double", nullable: false),
                    CenaNettoA = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    DokumentMagID = table.Column<int>(type: "int", nullable: false),
                    TowarID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // DokumentMagID is required, TowarID is not.
                    table.PrimaryKey("PK_PozycjaDokumentuMags", x => x.PozycjaDokumentuMagID);
                    // Cascade: a warehouse document's lines are deleted with it.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentuMags_DokumentMags_DokumentMagID",
                        column: x => x.DokumentMagID,
                        principalTable: "DokumentMags",
                        principalColumn: "DokumentMagID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional good without cascade, so a good on any warehouse line cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentuMags_Towars_TowarID",
                        column: x => x.TowarID,
                        principalTable: "Towars",
                        principalColumn: "TowarID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // NotaObciazeniowaPozycjas pairs Opis with a required decimal(18,4) Kwota under a
            // required note.
            migrationBuilder.CreateTable(
                name: "NotaObciazeniowaPozycjas",
                columns: table => new
                {
                    NotaObciazeniowaPozycjaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Opis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    NotaObciazeniowaId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Its only link is the required NotaObciazeniowaId.
                    table.PrimaryKey("PK_NotaObciazeniowaPozycjas", x => x.NotaObciazeniowaPozycjaID);
                    // Cascade: deleting a note deletes its rows.
                    table.ForeignKey(
                        name: "FK_NotaObciazeniowaPozycjas_NotaObciazeniowas_NotaObciazeniowaId",
                        column: x => x.NotaObciazeniowaId,
                        principalTable: "NotaObciazeniowas",
                        principalColumn: "NotaObciazeniowaId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // PozycjaUmowys holds only Name under a required UmowaKupnaSprzedazyId.
            migrationBuilder.CreateTable(
                name: "PozycjaUmowys",
                columns: table => new
                {
                    PozycjaUmowyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Name = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    UmowaKupnaSprzedazyId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PozycjaUmowys", x => x.PozycjaUmowyId);
                    // Cascade: items are deleted with their UmowaKupnaSprzedazys row.
                    table.ForeignKey(
                        name: "FK_PozycjaUmowys_UmowaKupnaSprzedazys_UmowaKupnaSprzedazyId",
                        column: x => x.UmowaKupnaSprzedazyId,
                        principalTable: "UmowaKupnaSprzedazys",
                        principalColumn: "UmowaKupnaSprzedazyId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // NotaKorygujacas stores NumerNoty, Datawystawienia, NumerFaktury, TrescPrzedKorekta
            // and TrescPoKorekcie, an optional DokumentId and two optional keys to Kotrahents, one
            // for WystawcaNoty and one for OdbiorcaNoty.
            migrationBuilder.CreateTable(
                name: "NotaKorygujacas",
                columns: table => new
                {
                    NotaKorygujacaId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NumerNoty = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Datawystawienia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    NumerFaktury = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TrescPrzedKorekta = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TrescPoKorekcie = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DokumentId = table.Column<int>(type: "int", nullable: true),
                    WystawcaNotyKotrahentID = table.Column<int>(type: "int", nullable: true),
                    OdbiorcaNotyKotrahentID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // DokumentId ends in a lowercase d yet references Dokuments.DokumentID; MySQL
                    // matches column names without regard to case.
                    table.PrimaryKey("PK_NotaKorygujacas", x => x.NotaKorygujacaId);
                    // Optional document without cascade: a document with a note cannot be deleted.
                    table.ForeignKey(
                        name: "FK_NotaKorygujacas_Dokuments_DokumentId",
                        column: x => x.DokumentId,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID");
                    // Recipient contractor; the column prefix keeps this constraint apart from the
                    // issuer one.
                    table.ForeignKey(
                        name: "FK_NotaKorygujacas_Kotrahents_OdbiorcaNotyKotrahentID",
                        column: x => x.OdbiorcaNotyKotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                    // Issuer contractor; neither link cascades.
                    table.ForeignKey(
                        name: "FK_NotaKorygujacas_Kotrahents_WystawcaNotyKotrahentID",
                        column: x => x.WystawcaNotyKotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // NotaOdsetkowaPozycjas stores DataiNumer, a decimal(18,4) Suma, required
            // TerminPlatnosci and DataZaplaty, a DniZwloki int and decimal(18,4) Odsetki; the
            // database keeps DniZwloki and Odsetki as given rather than computing them from the
            // dates.
            migrationBuilder.CreateTable(
                name: "NotaOdsetkowaPozycjas",
                columns: table => new
                {
                    NotaOdsetkowaPozycjaID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    DataiNumer = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Suma = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    TerminPlatnosci = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataZaplaty = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DniZwloki = table.Column<int>(type: "int", nullable: false),
                    Odsetki = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    DokumentID = table.Column<int>(type: "int", nullable: false),
                    NotaOdsetkowaId = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // Both parents are required, so each row names one document and one note.
                    table.PrimaryKey("PK_NotaOdsetkowaPozycjas", x => x.NotaOdsetkowaPozycjaID);
                    // Cascade from Dokuments: removing a document removes the rows that cite it.
                    table.ForeignKey(
                        name: "FK_NotaOdsetkowaPozycjas_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from NotaOdsetkowas too, so a row can be deleted through either
                    // parent.
                    table.ForeignKey(
                        name: "FK_NotaOdsetkowaPozycjas_NotaOdsetkowas_NotaOdsetkowaId",
                        column: x => x.NotaOdsetkowaId,
                        principalTable: "NotaOdsetkowas",
                        principalColumn: "NotaOdsetkowaId",
                        onDelete: ReferentialAction.Cascade);
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // PozycjaDokumentus holds required Ilosc, prices, a Rabat int, net, VAT and gross
            // values, text StawkaVATNazwa and double StawkaVATWartosc beside the required
            // StawkaVATID. DokumentID and FakturaCyklicznaID are both optional, so the schema lets
            // a line belong to a document, a recurring invoice, both or neither. MagazynID has no
            // foreign key.
            migrationBuilder.CreateTable(
                name: "PozycjaDokumentus",
                columns: table => new
                {
                    PozycjaDokumentuID = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    NazwaPozycji = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwaNaFakturze = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    Ilosc = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaNetto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    CenaBrutto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Rabat = table.Column<int>(type: "int", nullable: false),
                    WartoscNetto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    KwotaVAT = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    WartoscBrutto = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    JM = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StawkaVATNazwa = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    StawkaVATWartosc = table.Column<double>(type: "double", nullable: false),
                    DokumentID = table.Column<int>(type: "int", nullable: true),
                    FakturaCyklicznaID = table.Column<int>(type: "int", nullable: true),
                    TowarID = table.Column<int>(type: "int", nullable: true),
                    JednostkaMiaryID = table.Column<int>(type: "int", nullable: false),
                    StawkaVATID = table.Column<int>(type: "int", nullable: false),
                    MagazynID = table.Column<int>(type: "int", nullable: true),
                    FunduszPromocjiID = table.Column<int>(type: "int", nullable: true),
                    OryginalnaPozycjaID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // Seven foreign keys, each with its own index at the end of Up.
                    table.PrimaryKey("PK_PozycjaDokumentus", x => x.PozycjaDokumentuID);
                    // Optional document without cascade, so a document's lines must be removed or
                    // detached before the document can be deleted.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID");
                    // Optional recurring invoice, no cascade.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_FakturaCyklicznas_FakturaCyklicznaID",
                        column: x => x.FakturaCyklicznaID,
                        principalTable: "FakturaCyklicznas",
                        principalColumn: "FakturaCyklicznaID");
                    // Optional FunduszPromocjis row, no cascade.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_FunduszPromocjis_FunduszPromocjiID",
                        column: x => x.FunduszPromocjiID,
                        principalTable: "FunduszPromocjis",
                        principalColumn: "FunduszPromocjiID");
                    // Required unit with cascade: deleting the unit deletes the line.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_JednostkaMiarys_JednostkaMiaryID",
                        column: x => x.JednostkaMiaryID,
                        principalTable: "JednostkaMiarys",
                        principalColumn: "JednostkaMiaryID",
                        onDelete: ReferentialAction.Cascade);
                    // Self-reference: OryginalnaPozycjaID may name another line, and a line named
                    // this way blocks its own deletion, even inside a cascade.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_PozycjaDokumentus_OryginalnaPozycjaID",
                        column: x => x.OryginalnaPozycjaID,
                        principalTable: "PozycjaDokumentus",
                        principalColumn: "PozycjaDokumentuID");
                    // Required VAT rate with cascade.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_StawkaVATs_StawkaVATID",
                        column: x => x.StawkaVATID,
                        principalTable: "StawkaVATs",
                        principalColumn: "StawkaVATID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional good, no cascade.
                    table.ForeignKey(
                        name: "FK_PozycjaDokumentus_Towars_TowarID",
                        column: x => x.TowarID,
                        principalTable: "Towars",
                        principalColumn: "TowarID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // WezwanieDoZaplatys requires DokumentID, KotrahentID and PodatnikID, each cascading,
            // so a row disappears when any of the three parents is deleted; MySQL accepts several
            // cascade paths into one table. It also keeps NumeryFaktur as text, a decimal(18,4)
            // Kwota, a Termin int and three required dates.
            migrationBuilder.CreateTable(
                name: "WezwanieDoZaplatys",
                columns: table => new
                {
                    WezwanieDoZaplatyId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    Podpis = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    WezwanieText = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NumeryFaktur = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DataWezwania = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataDokumentu = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    DataPlatnosci = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    Kwota = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Termin = table.Column<int>(type: "int", nullable: false),
                    DokumentID = table.Column<int>(type: "int", nullable: false),
                    KotrahentID = table.Column<int>(type: "int", nullable: false),
                    PodatnikID = table.Column<int>(type: "int", nullable: false),
                    KontoBankoweId = table.Column<int>(type: "int", nullable: true),
                    TypWezwaniaID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // Five foreign keys, all indexed at the end of Up.
                    table.PrimaryKey("PK_WezwanieDoZaplatys", x => x.WezwanieDoZaplatyId);
                    // Cascade from Dokuments.
                    table.ForeignKey(
                        name: "FK_WezwanieDoZaplatys_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional bank account, no cascade.
                    table.ForeignKey(
                        name: "FK_WezwanieDoZaplatys_KontoBankowes_KontoBankoweId",
                        column: x => x.KontoBankoweId,
                        principalTable: "KontoBankowes",
                        principalColumn: "KontoBankoweId");
                    // Cascade from Kotrahents.
                    table.ForeignKey(
                        name: "FK_WezwanieDoZaplatys_Kotrahents_KotrahentID",
                        column: x => x.KotrahentID,
                        principalTable: "Kotrahents",
                        principalColumn: "KotrahentID",
                        onDelete: ReferentialAction.Cascade);
                    // Cascade from Podatniks; this is the only required link from any table to
                    // Podatniks.
                    table.ForeignKey(
                        name: "FK_WezwanieDoZaplatys_Podatniks_PodatnikID",
                        column: x => x.PodatnikID,
                        principalTable: "Podatniks",
                        principalColumn: "PodatnikID",
                        onDelete: ReferentialAction.Cascade);
                    // Optional demand type, no cascade.
                    table.ForeignKey(
                        name: "FK_WezwanieDoZaplatys_TypWezwanias_TypWezwaniaID",
                        column: x => x.TypWezwaniaID,
                        principalTable: "TypWezwanias",
                        principalColumn: "TypWezwaniaID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // ZdarzenieGospodarczes holds required DataZdarzenia, RokKsiegowania and
            // MiesiacKsiegowania, text fields, a TypKsiegowania int and required decimal(18,4)
            // amounts; RazemPrzychody and RazemWydatki are stored as given, not derived from the
            // columns beside them.
            migrationBuilder.CreateTable(
                name: "ZdarzenieGospodarczes",
                columns: table => new
                {
                    ZdarzenieGospodarczeId = table.Column<int>(type: "int", nullable: false)
                        .Annotation("MySql:ValueGenerationStrategy", MySqlValueGenerationStrategy.IdentityColumn),
                    LP = table.Column<int>(type: "int", nullable: false),
                    DataZdarzenia = table.Column<DateTime>(type: "datetime(6)", nullable: false),
                    RokKsiegowania = table.Column<int>(type: "int", nullable: false),
                    MiesiacKsiegowania = table.Column<int>(type: "int", nullable: false),
                    NrDowoduKsiegowego = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    NazwaFirmy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    AdresFirmy = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    OpisZdarzenia = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    TypKsiegowania = table.Column<int>(type: "int", nullable: false),
                    WartSprzedanychTowarow = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    PozostalePrzychody = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    RazemPrzychody = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    ZakupTowarowHandlowych = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    KosztyUboczneZakupu = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Wynagrodzenie = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    PozostaleWydatki = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    RazemWydatki = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    KolumnaWolna = table.Column<decimal>(type: "decimal(18,4)", precision: 18, scale: 4, nullable: false),
                    Uwagi = table.Column<string>(type: "longtext", nullable: true)
                        .Annotation("MySql:CharSet", "utf8mb4"),
                    DokumentID = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // DokumentID is the only foreign key, and it is optional.
                    table.PrimaryKey("PK_ZdarzenieGospodarczes", x => x.ZdarzenieGospodarczeId);
                    // Without cascade, a document with rows here cannot be deleted; rows with a
                    // NULL DokumentID stand on their own.
                    table.ForeignKey(
                        name: "FK_ZdarzenieGospodarczes_Dokuments_DokumentID",
                        column: x => x.DokumentID,
                        principalTable: "Dokuments",
                        principalColumn: "DokumentID");
                })
                .Annotation("MySql:CharSet", "utf8mb4");

            // Indexes come after every table exists. Each is non-unique, so many rows may share a
            // value, and each speeds joins from the child column as well as the check MySQL runs
            // before deleting a parent; this one serves Appointments by contractor.
            migrationBuilder.CreateIndex(
                name: "IX_Appointments_KotrahentID",
                table: "Appointments",
                column: "KotrahentID");

            // Only TowaryTowarID needs an index: the composite primary key already leads with
            // CechyTowarowRelacjaCechaTowaruID.
            migrationBuilder.CreateIndex(
                name: "IX_CechaTowaruTowars_TowaryTowarID",
                table: "CechaTowaruTowars",
                column: "TowaryTowarID");

            // Finds a declaration's rows for reads and for the cascade delete without scanning
            // DeklaracjaVIUDPozycjas.
            migrationBuilder.CreateIndex(
                name: "IX_DeklaracjaVIUDPozycjas_DeklaracjaVIUDId",
                table: "DeklaracjaVIUDPozycjas",
                column: "DeklaracjaVIUDId");

            // Finds declarations by taxpayer and backs the no-action check when a taxpayer is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "IX_DeklaracjaVIUDs_PodatnikID",
                table: "DeklaracjaVIUDs",
                column: "PodatnikID");

            // Finds cash documents by contractor, the lookup MySQL needs before deleting a
            // contractor.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentKasowys_KotrahentID",
                table: "DokumentKasowys",
                column: "KotrahentID");

            // Finds cash documents by taxpayer.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentKasowys_PodatnikID",
                table: "DokumentKasowys",
                column: "PodatnikID");

            // Serves the cascade from TypDokumentus into DokumentKasowys.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentKasowys_TypDokumentuID",
                table: "DokumentKasowys",
                column: "TypDokumentuID");

            // Finds warehouse documents by contractor.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentMags_KotrahentID",
                table: "DokumentMags",
                column: "KotrahentID");

            // Finds warehouse documents by target warehouse.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentMags_MagazynDocelowyID",
                table: "DokumentMags",
                column: "MagazynDocelowyID");

            // Finds warehouse documents by source warehouse; with the previous index both Magazyns
            // links are covered.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentMags_MagazynZrodlowyID",
                table: "DokumentMags",
                column: "MagazynZrodlowyID");

            // Finds warehouse documents by taxpayer.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentMags_PodatnikID",
                table: "DokumentMags",
                column: "PodatnikID");

            // Serves the cascade from TypDokumentus into DokumentMags.
            migrationBuilder.CreateIndex(
                name: "IX_DokumentMags_TypDokumentuID",
                table: "DokumentMags",
                column: "TypDokumentuID");

            // Finds documents linked to one recurring invoice and backs the check that blocks
            // deleting it.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_FakturaCyklicznaID",
                table: "Dokuments",
                column: "FakturaCyklicznaID");

            // Finds documents by payment form.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_FormaPlatnosciID",
                table: "Dokuments",
                column: "FormaPlatnosciID");

            // Finds a contractor's documents, the same lookup MySQL uses when it checks a
            // contractor delete.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_KotrahentID",
                table: "Dokuments",
                column: "KotrahentID");

            // Finds documents by destination country row.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_KrajPrzeznaczeniaID",
                table: "Dokuments",
                column: "KrajPrzeznaczeniaID");

            // Finds the documents that name a given document through OryginalnyDokumentID.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_OryginalnyDokumentID",
                table: "Dokuments",
                column: "OryginalnyDokumentID");

            // Finds a taxpayer's documents.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_PodatnikID",
                table: "Dokuments",
                column: "PodatnikID");

            // Finds documents by transaction kind.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_RodzajTransakcjiID",
                table: "Dokuments",
                column: "RodzajTransakcjiID");

            // Finds documents by transport kind.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_RodzajTransportuID",
                table: "Dokuments",
                column: "RodzajTransportuID");

            // Finds documents by settlement method.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_SposobRozliczeniaID",
                table: "Dokuments",
                column: "SposobRozliczeniaID");

            // Finds documents by payment term.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_TerminZaplatyID",
                table: "Dokuments",
                column: "TerminZaplatyID");

            // Serves the cascade from TypDokumentus into Dokuments, which may touch many rows at
            // once.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_TypDokumentuID",
                table: "Dokuments",
                column: "TypDokumentuID");

            // Finds documents by user.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_UzytkownikID",
                table: "Dokuments",
                column: "UzytkownikID");

            // Finds documents by currency.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_WalutaID",
                table: "Dokuments",
                column: "WalutaID");

            // Finds documents by delivery term.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_WarunekDostawyID",
                table: "Dokuments",
                column: "WarunekDostawyID");

            // Finds documents by language version; with this, every Dokuments foreign key has an
            // index.
            migrationBuilder.CreateIndex(
                name: "IX_Dokuments_WersjaJezykowaID",
                table: "Dokuments",
                column: "WersjaJezykowaID");

            // Second column of the join key, so a contractor's recurring invoices can be found and
            // cascaded without a scan.
            migrationBuilder.CreateIndex(
                name: "IX_FakturaCyklicznaKotrahents_KotrahenciKotrahentID",
                table: "FakturaCyklicznaKotrahents",
                column: "KotrahenciKotrahentID");

            // Finds recurring invoices by payment form.
            migrationBuilder.CreateIndex(
                name: "IX_FakturaCyklicznas_FormaPlatnosciID",
                table: "FakturaCyklicznas",
                column: "FormaPlatnosciID");

            // Finds recurring invoices by interval.
            migrationBuilder.CreateIndex(
                name: "IX_FakturaCyklicznas_InterwalID",
                table: "FakturaCyklicznas",
                column: "InterwalID");

            // Finds recurring invoices by bank account.
            migrationBuilder.CreateIndex(
                name: "IX_FakturaCyklicznas_KontoBankoweId",
                table: "FakturaCyklicznas",
                column: "KontoBankoweId");

            // Finds recurring invoices by recipient.
            migrationBuilder.CreateIndex(
                name: "IX_FakturaCyklicznas_OdbiorcaDokumentuID",
                table: "FakturaCyklicznas",
                column: "OdbiorcaDokumentuID");

            // Serves the cascade from TypDokumentus into FakturaCyklicznas.
            migrationBuilder.CreateIndex(
                name: "IX_FakturaCyklicznas_TypDokumentuID",
                table: "FakturaCyklicznas",
                column: "TypDokumentuID");

            // Finds a car's expenses and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_KilometrowkaWydateks_SamochodId",
                table: "KilometrowkaWydateks",
                column: "SamochodId");

            // Finds a contractor's contact entries and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_KotrahentKontakts_KotrahentID",
                table: "KotrahentKontakts",
                column: "KotrahentID");

            // Finds contact entries by meeting type.
            migrationBuilder.CreateIndex(
                name: "IX_KotrahentKontakts_TypSpotkaniaID",
                table: "KotrahentKontakts",
                column: "TypSpotkaniaID");

            // Finds contractors by payment form.
            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_FormaPlatnosciID",
                table: "Kotrahents",
                column: "FormaPlatnosciID");

            // Finds contractors by group.
            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_KotrahentGrupaID",
                table: "Kotrahents",
                column: "KotrahentGrupaID");

            // Serves the cascade from PoziomCenowys into Kotrahents.
            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_PoziomCenowyID",
                table: "Kotrahents",
                column: "PoziomCenowyID");

            // Finds contractors by payment term.
            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_TerminZaplatyID",
                table: "Kotrahents",
                column: "TerminZaplatyID");

            // Finds contractors by region.
            migrationBuilder.CreateIndex(
                name: "IX_Kotrahents_WojewodztwoID",
                table: "Kotrahents",
                column: "WojewodztwoID");

            // Finds notes by document through the DokumentId column.
            migrationBuilder.CreateIndex(
                name: "IX_NotaKorygujacas_DokumentId",
                table: "NotaKorygujacas",
                column: "DokumentId");

            // Finds notes by recipient contractor.
            migrationBuilder.CreateIndex(
                name: "IX_NotaKorygujacas_OdbiorcaNotyKotrahentID",
                table: "NotaKorygujacas",
                column: "OdbiorcaNotyKotrahentID");

            // Finds notes by issuer contractor.
            migrationBuilder.CreateIndex(
                name: "IX_NotaKorygujacas_WystawcaNotyKotrahentID",
                table: "NotaKorygujacas",
                column: "WystawcaNotyKotrahentID");

            // Finds a note's rows and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_NotaObciazeniowaPozycjas_NotaObciazeniowaId",
                table: "NotaObciazeniowaPozycjas",
                column: "NotaObciazeniowaId");

            // Finds NotaObciazeniowas rows by bank account.
            migrationBuilder.CreateIndex(
                name: "IX_NotaObciazeniowas_KontoBankoweId",
                table: "NotaObciazeniowas",
                column: "KontoBankoweId");

            // Finds NotaObciazeniowas rows by contractor.
            migrationBuilder.CreateIndex(
                name: "IX_NotaObciazeniowas_KotrahentID",
                table: "NotaObciazeniowas",
                column: "KotrahentID");

            // Finds NotaObciazeniowas rows by taxpayer.
            migrationBuilder.CreateIndex(
                name: "IX_NotaObciazeniowas_PodatnikID",
                table: "NotaObciazeniowas",
                column: "PodatnikID");

            // Serves the cascade from Dokuments into NotaOdsetkowaPozycjas.
            migrationBuilder.CreateIndex(
                name: "IX_NotaOdsetkowaPozycjas_DokumentID",
                table: "NotaOdsetkowaPozycjas",
                column: "DokumentID");

            // Serves the cascade from NotaOdsetkowas into its rows.
            migrationBuilder.CreateIndex(
                name: "IX_NotaOdsetkowaPozycjas_NotaOdsetkowaId",
                table: "NotaOdsetkowaPozycjas",
                column: "NotaOdsetkowaId");

            // Finds NotaOdsetkowas rows by bank account.
            migrationBuilder.CreateIndex(
                name: "IX_NotaOdsetkowas_KontoBankoweId",
                table: "NotaOdsetkowas",
                column: "KontoBankoweId");

            // Finds NotaOdsetkowas rows by contractor.
            migrationBuilder.CreateIndex(
                name: "IX_NotaOdsetkowas_KotrahentID",
                table: "NotaOdsetkowas",
                column: "KotrahentID");

            // Finds NotaOdsetkowas rows by taxpayer.
            migrationBuilder.CreateIndex(
                name: "IX_NotaOdsetkowas_PodatnikID",
                table: "NotaOdsetkowas",
                column: "PodatnikID");

            // Finds NotaOdsetkowas rows by obligation type.
            migrationBuilder.CreateIndex(
                name: "IX_NotaOdsetkowas_TypZobowiazaniaId",
                table: "NotaOdsetkowas",
                column: "TypZobowiazaniaId");

            // Finds numberings of a document type; no uniqueness is enforced.
            migrationBuilder.CreateIndex(
                name: "IX_Numeracjas_TypDokumentuID",
                table: "Numeracjas",
                column: "TypDokumentuID");

            // Serves the cascade from TypNumeracjis into Numeracjas.
            migrationBuilder.CreateIndex(
                name: "IX_Numeracjas_TypNumeracjiID",
                table: "Numeracjas",
                column: "TypNumeracjiID");

            // Finds taxpayers by country.
            migrationBuilder.CreateIndex(
                name: "IX_Podatniks_KrajID",
                table: "Podatniks",
                column: "KrajID");

            // Finds taxpayers by OsobaWypelniajacaVATID.
            migrationBuilder.CreateIndex(
                name: "IX_Podatniks_OsobaWypelniajacaVATID",
                table: "Podatniks",
                column: "OsobaWypelniajacaVATID");

            // Finds taxpayers by kind.
            migrationBuilder.CreateIndex(
                name: "IX_Podatniks_RodzajPodatnikaID",
                table: "Podatniks",
                column: "RodzajPodatnikaID");

            // Finds taxpayers by tax office.
            migrationBuilder.CreateIndex(
                name: "IX_Podatniks_UrzadskarbowyID",
                table: "Podatniks",
                column: "UrzadskarbowyID");

            // Finds taxpayers by region.
            migrationBuilder.CreateIndex(
                name: "IX_Podatniks_WojewodztwoID",
                table: "Podatniks",
                column: "WojewodztwoID");

            // Serves the cascade from ZrodloDanychs into PolaczenieSklepus.
            migrationBuilder.CreateIndex(
                name: "IX_PolaczenieSklepus_ZrodloDanychID",
                table: "PolaczenieSklepus",
                column: "ZrodloDanychID");

            // Finds a warehouse document's lines and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentuMags_DokumentMagID",
                table: "PozycjaDokumentuMags",
                column: "DokumentMagID");

            // Finds warehouse lines by good, the check that blocks deleting a good still in use.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentuMags_TowarID",
                table: "PozycjaDokumentuMags",
                column: "TowarID");

            // Finds a document's lines, the most common join from Dokuments.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_DokumentID",
                table: "PozycjaDokumentus",
                column: "DokumentID");

            // Finds the lines of a recurring invoice.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_FakturaCyklicznaID",
                table: "PozycjaDokumentus",
                column: "FakturaCyklicznaID");

            // Finds lines by FunduszPromocjiID.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_FunduszPromocjiID",
                table: "PozycjaDokumentus",
                column: "FunduszPromocjiID");

            // Serves the cascade from JednostkaMiarys into document lines.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_JednostkaMiaryID",
                table: "PozycjaDokumentus",
                column: "JednostkaMiaryID");

            // Finds lines that name a given line through OryginalnaPozycjaID.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_OryginalnaPozycjaID",
                table: "PozycjaDokumentus",
                column: "OryginalnaPozycjaID");

            // Serves the cascade from StawkaVATs into document lines.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_StawkaVATID",
                table: "PozycjaDokumentus",
                column: "StawkaVATID");

            // Finds lines by good.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaDokumentus_TowarID",
                table: "PozycjaDokumentus",
                column: "TowarID");

            // Finds a UmowaKupnaSprzedazys row's items and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_PozycjaUmowys_UmowaKupnaSprzedazyId",
                table: "PozycjaUmowys",
                column: "UmowaKupnaSprzedazyId");

            // Finds a profile's group rows and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_ProfilGrupaDokumentus_ProfilID",
                table: "ProfilGrupaDokumentus",
                column: "ProfilID");

            // Finds a profile's module rows and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_ProfilModuls_ProfilID",
                table: "ProfilModuls",
                column: "ProfilID");

            // Finds a car's trips and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_Przejazds_SamochodId",
                table: "Przejazds",
                column: "SamochodId");

            // Finds transfers by period identifier.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_IdentyfikatorOkresuID",
                table: "PrzelewUSs",
                column: "IdentyfikatorOkresuID");

            // Finds transfers by NumerRokuID.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_NumerRokuID",
                table: "PrzelewUSs",
                column: "NumerRokuID");

            // Serves the cascade from RodzajPrzelewus into PrzelewUSs.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_RodzajPrzelewuID",
                table: "PrzelewUSs",
                column: "RodzajPrzelewuID");

            // Finds transfers by form symbol.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_SymbolFormularzaID",
                table: "PrzelewUSs",
                column: "SymbolFormularzaID");

            // Finds transfers by identifier type.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_TypIdentyfikatoraID",
                table: "PrzelewUSs",
                column: "TypIdentyfikatoraID");

            // Finds transfers by TypPrzelewuID.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_TypPrzelewuID",
                table: "PrzelewUSs",
                column: "TypPrzelewuID");

            // Finds transfers by TypWplatyZUSID.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_TypWplatyZUSID",
                table: "PrzelewUSs",
                column: "TypWplatyZUSID");

            // Finds transfers by TypZUSPrzelewID; all eight PrzelewUSs keys are now indexed.
            migrationBuilder.CreateIndex(
                name: "IX_PrzelewUSs_TypZUSPrzelewID",
                table: "PrzelewUSs",
                column: "TypZUSPrzelewID");

            // Finds an option's monthly rows and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_SkladkaZUSs_OpcjaSkladekZUSID",
                table: "SkladkaZUSs",
                column: "OpcjaSkladekZUSID");

            // Finds a warehouse's stock rows and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_StanMagazynowys_MagazynID",
                table: "StanMagazynowys",
                column: "MagazynID");

            // Finds a good's stock rows and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_StanMagazynowys_TowarID",
                table: "StanMagazynowys",
                column: "TowarID");

            // Serves the cascade from RodzajStawkiVATs into StawkaVATs.
            migrationBuilder.CreateIndex(
                name: "IX_StawkaVATs_RodzajStawkiVATID",
                table: "StawkaVATs",
                column: "RodzajStawkiVATID");

            // Finds goods by group.
            migrationBuilder.CreateIndex(
                name: "IX_Towars_GrupaTowarowID",
                table: "Towars",
                column: "GrupaTowarowID");

            // Finds goods by unit.
            migrationBuilder.CreateIndex(
                name: "IX_Towars_JednostkaMiaryID",
                table: "Towars",
                column: "JednostkaMiaryID");

            // Finds goods by VAT rate.
            migrationBuilder.CreateIndex(
                name: "IX_Towars_StawkaVATID",
                table: "Towars",
                column: "StawkaVATID");

            // Finds goods that point at a given good through TowarID1.
            migrationBuilder.CreateIndex(
                name: "IX_Towars_TowarID1",
                table: "Towars",
                column: "TowarID1");

            // Serves the cascade from KategoriaDokumentows into TypDokumentus.
            migrationBuilder.CreateIndex(
                name: "IX_TypDokumentus_KategoriaDokumentowID",
                table: "TypDokumentus",
                column: "KategoriaDokumentowID");

            // Finds UmowaKupnaSprzedazys rows by contractor.
            migrationBuilder.CreateIndex(
                name: "IX_UmowaKupnaSprzedazys_KotrahentID",
                table: "UmowaKupnaSprzedazys",
                column: "KotrahentID");

            // Finds UmowaKupnaSprzedazys rows by taxpayer.
            migrationBuilder.CreateIndex(
                name: "IX_UmowaKupnaSprzedazys_PodatnikID",
                table: "UmowaKupnaSprzedazys",
                column: "PodatnikID");

            // Finds users by profile.
            migrationBuilder.CreateIndex(
                name: "IX_Uzytkowniks_ProfilID",
                table: "Uzytkowniks",
                column: "ProfilID");

            // Finds users by user type.
            migrationBuilder.CreateIndex(
                name: "IX_Uzytkowniks_TypUzytkownikaID",
                table: "Uzytkowniks",
                column: "TypUzytkownikaID");

            // Finds a CechaTowarus row's values and serves their cascade.
            migrationBuilder.CreateIndex(
                name: "IX_WartoscCechys_CechaTowaruID",
                table: "WartoscCechys",
                column: "CechaTowaruID");

            // Serves the cascade from Dokuments into WezwanieDoZaplatys.
            migrationBuilder.CreateIndex(
                name: "IX_WezwanieDoZaplatys_DokumentID",
                table: "WezwanieDoZaplatys",
                column: "DokumentID");

            // Finds demands by bank account.
            migrationBuilder.CreateIndex(
                name: "IX_WezwanieDoZaplatys_KontoBankoweId",
                table: "WezwanieDoZaplatys",
                column: "KontoBankoweId");

            // Serves the cascade from Kotrahents into WezwanieDoZaplatys.
            migrationBuilder.CreateIndex(
                name: "IX_WezwanieDoZaplatys_KotrahentID",
                table: "WezwanieDoZaplatys",
                column: "KotrahentID");

            // Serves the cascade from Podatniks into WezwanieDoZaplatys.
            migrationBuilder.CreateIndex(
                name: "IX_WezwanieDoZaplatys_PodatnikID",
                table: "WezwanieDoZaplatys",
                column: "PodatnikID");

            // Finds demands by type.
            migrationBuilder.CreateIndex(
                name: "IX_WezwanieDoZaplatys_TypWezwaniaID",
                table: "WezwanieDoZaplatys",
                column: "TypWezwaniaID");

            // Last index; after it every foreign key in the schema is backed by an index.
            migrationBuilder.CreateIndex(
                name: "IX_ZdarzenieGospodarczes_DokumentID",
                table: "ZdarzenieGospodarczes",
                column: "DokumentID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops every table that holds a foreign key before the table it references;
            // MySQL refuses to drop a table that another table's constraint still points at. All
            // rows are lost with their tables.
            migrationBuilder.DropTable(
                name: "AllegroUzytkowniks");

            migrationBuilder.DropTable(
                name: "AppointmentBases");

            // Appointments goes before Kotrahents, which it references.
            migrationBuilder.DropTable(
                name: "Appointments");

            // The join table goes before both Towars and CechaTowarus.
            migrationBuilder.DropTable(
                name: "CechaTowaruTowars");

            // Declaration rows go before DeklaracjaVIUDs.
            migrationBuilder.DropTable(
                name: "DeklaracjaVIUDPozycjas");

            migrationBuilder.DropTable(
                name: "DodatkowyTeksts");

            // DokumentKasowys goes before Kotrahents, Podatniks and TypDokumentus.
            migrationBuilder.DropTable(
                name: "DokumentKasowys");

            // Join table before FakturaCyklicznas and Kotrahents.
            migrationBuilder.DropTable(
                name: "FakturaCyklicznaKotrahents");

            // Children of Samochods go first; Samochods follows later.
            migrationBuilder.DropTable(
                name: "KilometrowkaWydateks");

            migrationBuilder.DropTable(
                name: "KodPocztowys");

            migrationBuilder.DropTable(
                name: "Kopertas");

            // Contact entries go before Kotrahents and TypSpotkanias.
            migrationBuilder.DropTable(
                name: "KotrahentKontakts");

            migrationBuilder.DropTable(
                name: "KPiRStatusMiesiacas");

            migrationBuilder.DropTable(
                name: "KSeFInvoices");

            migrationBuilder.DropTable(
                name: "LocalizedStringsForPrintings");

            migrationBuilder.DropTable(
                name: "Logs");

            // NotaKorygujacas goes before Dokuments and Kotrahents.
            migrationBuilder.DropTable(
                name: "NotaKorygujacas");

            migrationBuilder.DropTable(
                name: "NotaObciazeniowaPozycjas");

            // NotaOdsetkowaPozycjas goes before both Dokuments and NotaOdsetkowas.
            migrationBuilder.DropTable(
                name: "NotaOdsetkowaPozycjas");

            // Numeracjas before TypDokumentus and TypNumeracjis.
            migrationBuilder.DropTable(
                name: "Numeracjas");

            // Before ZrodloDanychs.
            migrationBuilder.DropTable(
                name: "PolaczenieSklepus");

            // Warehouse lines before DokumentMags and Towars.
            migrationBuilder.DropTable(
                name: "PozycjaDokumentuMags");

            // Document lines before Dokuments, Towars, StawkaVATs, JednostkaMiarys,
            // FakturaCyklicznas and FunduszPromocjis; the self-reference needs no ordering.
            migrationBuilder.DropTable(
                name: "PozycjaDokumentus");

            // Before UmowaKupnaSprzedazys.
            migrationBuilder.DropTable(
                name: "PozycjaUmowys");

            // Permission rows before Profils.
            migrationBuilder.DropTable(
                name: "ProfilGrupaDokumentus");

            migrationBuilder.DropTable(
                name: "ProfilModuls");

            // Trips before Samochods.
            migrationBuilder.DropTable(
                name: "Przejazds");

            // PrzelewUSs before its eight lookup tables.
            migrationBuilder.DropTable(
                name: "PrzelewUSs");

            migrationBuilder.DropTable(
                name: "RozmiarCzcionkis");

            // Before OpcjaSkladekZUSs.
            migrationBuilder.DropTable(
                name: "SkladkaZUSs");

            // Stock rows before Magazyns and Towars.
            migrationBuilder.DropTable(
                name: "StanMagazynowys");

            migrationBuilder.DropTable(
                name: "SzablonEmails");

            migrationBuilder.DropTable(
                name: "UproszczonyRejestrSprzedazys");

            migrationBuilder.DropTable(
                name: "Uwagis");

            // Values before CechaTowarus.
            migrationBuilder.DropTable(
                name: "WartoscCechys");

            // Demands before Dokuments, Kotrahents, Podatniks, KontoBankowes and TypWezwanias.
            migrationBuilder.DropTable(
                name: "WezwanieDoZaplatys");

            // Before Dokuments.
            migrationBuilder.DropTable(
                name: "ZdarzenieGospodarczes");

            // From here the drops reach parents whose children are already gone.
            migrationBuilder.DropTable(
                name: "DeklaracjaVIUDs");

            migrationBuilder.DropTable(
                name: "TypSpotkanias");

            migrationBuilder.DropTable(
                name: "NotaObciazeniowas");

            migrationBuilder.DropTable(
                name: "NotaOdsetkowas");

            migrationBuilder.DropTable(
                name: "TypNumeracjis");

            migrationBuilder.DropTable(
                name: "ZrodloDanychs");

            // DokumentMags after its lines, before Magazyns, Kotrahents, Podatniks and
            // TypDokumentus.
            migrationBuilder.DropTable(
                name: "DokumentMags");

            migrationBuilder.DropTable(
                name: "FunduszPromocjis");

            migrationBuilder.DropTable(
                name: "UmowaKupnaSprzedazys");

            // Samochods has no children left at this point.
            migrationBuilder.DropTable(
                name: "Samochods");

            migrationBuilder.DropTable(
                name: "IdentyfikatorOkresus");

            migrationBuilder.DropTable(
                name: "NumerRokus");

            migrationBuilder.DropTable(
                name: "RodzajPrzelewus");

            migrationBuilder.DropTable(
                name: "SymbolFormularzas");

            migrationBuilder.DropTable(
                name: "TypIdentyfikatoras");

            migrationBuilder.DropTable(
                name: "TypPrzelewus");

            migrationBuilder.DropTable(
                name: "TypWplatyZUSs");

            migrationBuilder.DropTable(
                name: "TypZUSPrzelews");

            migrationBuilder.DropTable(
                name: "OpcjaSkladekZUSs");

            // Towars after every table that references it; its own self-reference does not block
            // the drop.
            migrationBuilder.DropTable(
                name: "Towars");

            migrationBuilder.DropTable(
                name: "CechaTowarus");

            migrationBuilder.DropTable(
                name: "TypWezwanias");

            // Dokuments after every table that references it.
            migrationBuilder.DropTable(
                name: "Dokuments");

            migrationBuilder.DropTable(
                name: "TypZobowiazanias");

            migrationBuilder.DropTable(
                name: "Magazyns");

            migrationBuilder.DropTable(
                name: "GrupaTowarows");

            migrationBuilder.DropTable(
                name: "JednostkaMiarys");

            // StawkaVATs after Towars and PozycjaDokumentus, before RodzajStawkiVATs.
            migrationBuilder.DropTable(
                name: "StawkaVATs");

            // FakturaCyklicznas after Dokuments, the join table and document lines.
            migrationBuilder.DropTable(
                name: "FakturaCyklicznas");

            // Kotrahents after every table that references it.
            migrationBuilder.DropTable(
                name: "Kotrahents");

            migrationBuilder.DropTable(
                name: "KrajPrzeznaczenias");

            // Podatniks after the document tables, the notes, UmowaKupnaSprzedazys, the
            // declarations and the demands.
            migrationBuilder.DropTable(
                name: "Podatniks");

            migrationBuilder.DropTable(
                name: "RodzajTransakcjis");

            migrationBuilder.DropTable(
                name: "RodzajTransportus");

            migrationBuilder.DropTable(
                name: "SposobRozliczenias");

            // Uzytkowniks after Dokuments and before Profils and TypUzytkownikas.
            migrationBuilder.DropTable(
                name: "Uzytkowniks");

            migrationBuilder.DropTable(
                name: "Walutas");

            migrationBuilder.DropTable(
                name: "WarunekDostawys");

            migrationBuilder.DropTable(
                name: "WersjaJezykowas");

            migrationBuilder.DropTable(
                name: "RodzajStawkiVATs");

            migrationBuilder.DropTable(
                name: "Interwals");

            migrationBuilder.DropTable(
                name: "KontoBankowes");

            migrationBuilder.DropTable(
                name: "OdbiorcaDokumentus");

            // TypDokumentus after Numeracjas, FakturaCyklicznas and the three document tables,
            // before KategoriaDokumentows.
            migrationBuilder.DropTable(
                name: "TypDokumentus");

            migrationBuilder.DropTable(
                name: "FormaPlatnoscis");

            migrationBuilder.DropTable(
                name: "KotrahentGrupas");

            // PoziomCenowys after Kotrahents.
            migrationBuilder.DropTable(
                name: "PoziomCenowys");

            migrationBuilder.DropTable(
                name: "TerminZaplatys");

            migrationBuilder.DropTable(
                name: "Krajs");

            migrationBuilder.DropTable(
                name: "OsobaWypelniajacaVATs");

            migrationBuilder.DropTable(
                name: "RodzajPodatnikas");

            migrationBuilder.DropTable(
                name: "UrzadSkarbowys");

            migrationBuilder.DropTable(
                name: "Wojewodztwos");

            // Profils after its permission tables and Uzytkowniks.
            migrationBuilder.DropTable(
                name: "Profils");

            migrationBuilder.DropTable(
                name: "TypUzytkownikas");

            // KategoriaDokumentows comes last, once TypDokumentus, the only table referencing it,
            // is gone.
            migrationBuilder.DropTable(
                name: "KategoriaDokumentows");
        }
    }
}
