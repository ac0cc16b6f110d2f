/*
 * Seeds a taxpayer and warehouse documents of several types around March 2025. It selects them the
 * way the warehouse-document list does for the export: issue date within the period, then only PZ,
 * WZ, RW and MM. It then writes the JPK_MAG file and checks its sections, header, taxpayer NIP and
 * control totals. The chosen quantities and the 2.50 net price let every expected sum be checked
 * by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Backend.Tests.Start;
using Desktop2.Exporting;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// JPK_MAG z dokumentów magazynowych okresu, wczytanych i odfiltrowanych jak w eksporcie z
    /// listy dokumentów magazynowych.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class JpkMagTests : IDisposable
    {
        /// <summary>
        /// Namespace of the JPK_MAG elements; the Element lookups below must be qualified with it.
        /// </summary>
        private static readonly XNamespace Tns = "http://jpk.mf.gov.pl/wzor/2016/03/09/03093/";
        private readonly ProgramTestowy program = new ProgramTestowy();
        /// <summary>
        /// The file name is unique per instance, so repeated runs do not collide on the output
        /// file; Dispose removes it.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "jpk-mag-" + Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            program.Dispose();
            if (File.Exists(plik)) File.Delete(plik);
        }

        [Fact]
        public void Eksport_JPK_MAG_ma_sekcje_PZ_WZ_RW_MM_z_wartosciami()
        {
            using (var ctx = program.Kontekst())
            {
                // The NIP is stored with dashes, and the file is expected to carry only the
                // digits.
                ctx.Podatnicy.Add(new Podatnik { Name = "Firma Testowa", NIP = "123-456-32-18", City = "Warszawa", Code = "00-001" });
                // Single assumes the program's database starts with exactly one warehouse, whose
                // name is later asserted as the MM source.
                var glowny = ctx.Magazyny.Single();
                var drugi = new Magazyn { Name = "Magazyn 2" };
                var towar = new Towar { Name = "Śruba M8", Symbol = "SR8", CenaNettoA = 2.50m, EwidencjaStanu = true, JednostkaMiaryID = ctx.JednostkiMiary.Single(x => x.Name == "szt.").JednostkaMiaryID };
                var dostawca = new Kotrahent { Name = "Hurtownia Sp. z o.o.", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                // Builds a single-line document for the towar and dostawca. Without a target
                // warehouse the document points back to the main one; only the MM call passes the
                // second warehouse.
                void Dokument(TypyDokumentowEnum typ, string numer, decimal ilosc, DateTime data, Magazyn doMagazynu = null)
                {
                    var d = new DokumentMag
                    {
                        TypDokumentuID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == typ).TypDokumentuID,
                        NumerDokumentu = numer, DataWystawienia = data, Kotrahent = dostawca,
                        MagazynZrodlowy = glowny, MagazynDocelowy = doMagazynu ?? glowny
                    };
                    d.PozycjeDokumentuMag.Add(new PozycjaDokumentuMag { Towar = towar, Ilosc = ilosc });
                    ctx.DokumentyMag.Add(d);
                }
                Dokument(TypyDokumentowEnum.PZ, "PZ 1/03/2025", 10, new DateTime(2025, 3, 3));
                Dokument(TypyDokumentowEnum.WZ, "WZ 1/03/2025", 4, new DateTime(2025, 3, 10));
                // Ostatni dzień okresu, po południu.
                Dokument(TypyDokumentowEnum.WZ, "WZ 2/03/2025", 2, new DateTime(2025, 3, 31, 15, 30, 0));
                Dokument(TypyDokumentowEnum.RW, "RW 1/03/2025", 1, new DateTime(2025, 3, 12));
                Dokument(TypyDokumentowEnum.MM, "MM 1/03/2025", 2, new DateTime(2025, 3, 20), drugi);
                Dokument(TypyDokumentowEnum.PW, "PW 1/03/2025", 5, new DateTime(2025, 3, 21));
                // The April PZ falls outside the period and must not reach the file.
                Dokument(TypyDokumentowEnum.PZ, "PZ 1/04/2025", 7, new DateTime(2025, 4, 1));
                ctx.SaveChanges();
            }

            // Okres marzec 2025; dokumenty i podatnik jak w DokumentMagCollectionView.EksportujJpkMag.
            var dataOd = new DateTime(2025, 3, 1);
            var dataDo = new DateTime(2025, 3, 31);
            var dc = program.Fabryka.CreateUnitOfWork();
            var podatnik = dc.Podatnicy.Include(p => p.UrzadSkarbowy).Include(p => p.Wojewodztwo).FirstOrDefault();
            // The upper bound is midnight after dataDo, so the WZ issued at 15:30 on 31 March is
            // included; comparing with dataDo itself would drop it. The type filter runs in memory
            // after loading and removes the PW.
            var dokumenty = dc.DokumentyMag
                .Include(d => d.TypDokumentu)
                .Include(d => d.Kotrahent)
                .Include(d => d.MagazynZrodlowy)
                .Include(d => d.MagazynDocelowy)
                .Include(d => d.PozycjeDokumentuMag.Select(pz => pz.Towar.JednostkaMiary))
                .Where(d => d.DataWystawienia >= dataOd && d.DataWystawienia < dataDo.AddDays(1))
                .ToList()
                .Where(d => d.TypDokumentu != null && (
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ ||
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ ||
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RW ||
                    d.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM))
                .ToList();

            // The call must report success before the file is read back.
            Assert.True(JpkMagExportService.Export(dokumenty, podatnik, dataOd, dataDo, 1, "1471", plik));

            XElement jpk = XDocument.Load(plik).Root;
            // The sections appear in this fixed order, and there is no section for PW.
            Assert.Equal(new[] { "Naglowek", "Podmiot1", "PZ", "WZ", "RW", "MM" }, jpk.Elements().Select(x => x.Name.LocalName));
            Assert.Equal("1234563218", jpk.Element(Tns + "Podmiot1").Descendants().First(x => x.Name.LocalName == "NIP").Value);
            Assert.Equal("2025-03-31", jpk.Element(Tns + "Naglowek").Element(Tns + "DataDo").Value);

            XElement pz = jpk.Element(Tns + "PZ");
            Assert.Equal("1", pz.Element(Tns + "PZCtrl").Element(Tns + "LiczbaPZ").Value);
            // Only the March PZ counts: 10 × 2.50 = 25.00.
            Assert.Equal("25.00", pz.Element(Tns + "PZCtrl").Element(Tns + "SumaPZ").Value);
            Assert.Equal("Hurtownia Sp. z o.o.", pz.Element(Tns + "PZWartosc").Element(Tns + "Dostawca").Value);
            XElement wiersz = pz.Element(Tns + "PZWiersz");
            Assert.Equal("SR8", wiersz.Element(Tns + "KodTowaruPZ").Value);
            Assert.Equal("szt.", wiersz.Element(Tns + "JednostkaMiaryPZ").Value);

            XElement wzCtrl = jpk.Element(Tns + "WZ").Element(Tns + "WZCtrl");
            // Two WZ documents: (4 + 2) × 2.50 = 15.00, so the one issued in the afternoon of the
            // last day was counted.
            Assert.Equal(("2", "15.00"), (wzCtrl.Element(Tns + "LiczbaWZ").Value, wzCtrl.Element(Tns + "SumaWZ").Value));
            // One unit released from stock: 1 × 2.50.
            Assert.Equal("2.50", jpk.Element(Tns + "RW").Element(Tns + "RWCtrl").Element(Tns + "SumaRW").Value);
            XElement mm = jpk.Element(Tns + "MM").Element(Tns + "MMWartosc");
            // The MM runs from the main warehouse to the second one, and both are identified by
            // name.
            Assert.Equal("Magazyn główny", mm.Element(Tns + "SkadMM").Value);
            Assert.Equal("Magazyn 2", mm.Element(Tns + "DokadMM").Value);
        }
    }
}
