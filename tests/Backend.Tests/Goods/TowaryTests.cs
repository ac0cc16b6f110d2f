/*
 * Runs goods-related view models against a fresh temporary database. xUnit builds the class once
 * per test, so each test gets its own ProgramTestowy, and the constructor seeds three items that
 * the tests read back. The VAT-change tests build ZmianaStawekVATViewModel directly and inspect
 * its preview list. The CSV test calls the list view model's private import step by reflection, so
 * no file dialog is involved, and the menu test checks how far the inventory printout gets.
 * Dispose passes cleanup to ProgramTestowy, which restores the database path and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Backend.Tests.Start;
using Desktop2.Importing;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Towary i usługi: grupowa zmiana stawek VAT (podgląd nowych cen w oknie zmiany stawek),
    /// import cennika z CSV i spis z natury z menu.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class TowaryTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the database path already points
        /// at the temporary file when the seed context opens.
        /// </summary>
        private readonly ProgramTestowy program = new ProgramTestowy();
        private readonly int stawka23;
        private readonly int stawka8;

        public TowaryTests()
        {
            using var ctx = program.Kontekst();
            // Single throws unless the startup dictionaries hold exactly one rate with each name;
            // the IDs are kept for the tests.
            stawka23 = ctx.StawkiVAT.Single(x => x.Name == "23%").StawkaVATID;
            stawka8 = ctx.StawkiVAT.Single(x => x.Name == "8%").StawkaVATID;
            int szt = ctx.JednostkiMiary.Single(x => x.Name == "szt.").JednostkaMiaryID;
            // Seed set: Chleb is goods at 23%, Masło is goods at 8% and Dostawa is a service at
            // 23%. Each gross price matches its rate, for example 100 × 1.23 = 123.
            ctx.Towary.Add(new Towar { Name = "Chleb", Symbol = "CH", StawkaVATID = stawka23, CenaNettoA = 100m, CenaBruttoA = 123m, JednostkaMiaryID = szt });
            ctx.Towary.Add(new Towar { Name = "Masło", StawkaVATID = stawka8, CenaNettoA = 10m, CenaBruttoA = 10.80m, JednostkaMiaryID = szt });
            ctx.Towary.Add(new Towar { Name = "Dostawa", TypTowaruEnum = TypTowaruEnum.Usluga, StawkaVATID = stawka23, CenaNettoA = 50m, CenaBruttoA = 61.50m, JednostkaMiaryID = szt });
            ctx.SaveChanges();
        }

        public void Dispose() => program.Dispose();

        [Fact]
        public void Zmiana_stawek_VAT_pokazuje_nowe_ceny_towarow_z_biezaca_stawka()
        {
            var zmiana = new ZmianaStawekVATViewModel { BiezacaID = stawka23, DocelowaID = stawka8 };
            Assert.Equal(1, zmiana.PoziomCenowy);

            // Only Chleb qualifies, because Masło already has the 8% rate and Dostawa is a
            // service, so the preview holds one row: 100 net × 1.08 = 108 gross.
            zmiana.StawkaChange();
            // Usługi nie zmieniają stawki; netto zostaje, brutto = netto + 8%.
            var chleb = Assert.Single(zmiana.TowaryZmiana);
            Assert.Equal("Chleb", chleb.TowarName);
            Assert.Equal(100m, chleb.BieNetto);
            Assert.Equal(108m, chleb.BieBrutto);

            // The last entry of MetodyZmiany is the method that keeps gross; the preview is
            // rebuilt only by the second StawkaChange call.
            zmiana.MetodaZmiany = zmiana.MetodyZmiany.Last();
            zmiana.StawkaChange();
            // Brutto zostaje, netto = brutto / 1,08.
            chleb = Assert.Single(zmiana.TowaryZmiana);
            Assert.Equal(123m, chleb.BieBrutto);
            // 123 / 1.08 = 113.888…, so the value is rounded to two places before comparing.
            Assert.Equal(113.89m, Math.Round(chleb.BieNetto, 2));
        }

        [Fact]
        public void Podglad_zmiany_stawek_odswieza_liste_towarow_w_oknie()
        {
            var zmiana = new ZmianaStawekVATViewModel { BiezacaID = stawka23, DocelowaID = stawka8 };
            var zmiany = new List<string>();
            // Records every PropertyChanged name, so the test can see that running the command
            // announces a new TowaryZmiana list to bindings.
            zmiana.PropertyChanged += (s, e) => zmiany.Add(e.PropertyName);
            zmiana.StawkaChangeCommand.Execute(null);
            Assert.Contains(nameof(ZmianaStawekVATViewModel.TowaryZmiana), zmiany);
        }

        [Fact]
        public void Import_cennika_CSV_z_nowa_jednostka_grupa_i_magazynem_zapisuje_kazdy_towar_raz()
        {
            // A unique temp name keeps repeated runs from sharing the file; it is removed in
            // finally.
            string plik = Path.Combine(Path.GetTempPath(), "cennik-" + Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllText(plik, "nazwa;symbol;jednostka;stawkavat;cenanettoa;grupa;magazyn;ilosc\r\n" +
                "Śruba;SR1;paleta;7%;2,50;Złącza;Magazyn 2;10\r\nNakrętka;NK1;paleta;7%;1,00;Złącza;Magazyn 2;5\r\n");
            try
            {
                // Ciąg dalszy importu cennika z CSV po wyborze pliku w oknie Windows.
                var lista = program.Przygotuj(TowarCollectionViewModel.Create());
                // Private members are read by reflection: the default header list and the import
                // step that runs after a file is chosen.
                var naglowki = (string[])typeof(TowarCollectionViewModel).GetField("ManualTowarDefaultHeaders", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var import = typeof(TowarCollectionViewModel).GetMethod("ImportTowaryRecords", BindingFlags.Instance | BindingFlags.NonPublic);
                import.Invoke(lista, new object[] { ManualImportParsers.ParseDelimitedFile(plik, naglowki), "cennik.csv" });
                // The report comes from the second pass over the same file: no errors and still
                // two items counted, while the final count shows no duplicates were added.
                var raport = (ManualImportReport)import.Invoke(lista, new object[] { ManualImportParsers.ParseDelimitedFile(plik, naglowki), "cennik.csv" });   // ten sam plik drugi raz

                Assert.Empty(raport.Errors);
                Assert.Equal(2, raport.ImportedCount);
                using var ctx = program.Kontekst();
                var sruba = ctx.Towary.Single(x => x.Symbol == "SR1");
                Assert.Equal(("paleta", "7%", "Złącza"), (sruba.JednostkaMiary.Name, sruba.StawkaVAT.Name, sruba.GrupaTowarow.Name));
                // 2.50 net × 1.07 = 2.675 gross, stored without rounding to cents.
                Assert.Equal((2.50m, 2.675m), (sruba.CenaNettoA, sruba.CenaBruttoA));
                Assert.Equal(("Magazyn 2", 10m), (sruba.StanyMagazynowe.Single().Magazyn.Name, sruba.StanyMagazynowe.Single().Ilosc));
                // Five is the three seeded goods plus Śruba and Nakrętka, so the second import
                // added no rows.
                Assert.Equal(5, ctx.Towary.Count());
            }
            finally
            {
                File.Delete(plik);
            }
        }

        [Fact]
        public void Menu_Spis_z_natury_prowadzi_do_wydruku_stanow_cennika()
        {
            var glowny = program.Przygotuj(FakturaDBContextViewModel.Create());
            // Wydruk spisu buduje cennik; jego podgląd ma za właściciela okno główne programu
            // (Application.Current), którego na Linuksie nie ma, i tu kończy się wyjątkiem.
            var wyjatek = Assert.Throws<NullReferenceException>(() => glowny.SpisZNatury());
            Assert.Contains("TowarCollectionViewModel.SpisZNatury", wyjatek.StackTrace);
        }
    }
}
