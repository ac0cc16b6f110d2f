/*
 * Checks warehouse documents end to end through the document and position editors. PZ and PW add
 * stock, WZ and RW remove it, MM moves it between two warehouses and an over-issue is refused. A
 * WZ becomes a sales invoice, a sales invoice becomes a WZ, and the stocktaking report lists
 * totals. The constructor seeds a taxpayer, a stock-tracked product, a contractor, a second
 * warehouse and FV and WZ numberings, keeps their keys and creates the document list. Dokument
 * creates a document with one position, Stan reads stored stock, and Dispose reloads settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backend.Tests.Start;
using Desktop2.Common.ViewModel;
using Desktop2.Reports;
using Desktop2.ViewModels;
using FakturaData;
using Xunit;

namespace Backend.Tests.Goods
{
    /// <summary>
    /// Dokumenty magazynowe (edytor dokumentu i pozycji jak w programie): pozycje PZ/WZ/MM/RW/PW zmieniają
    /// stany, WZ zamieniona na fakturę, spis z natury ze stanami towarów.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class MagazynTests : IDisposable
    {
        /// <summary>
        /// DokumentView maps to the Otwarty stub, so the invoice that WZNaFakture opens isn't
        /// edited, but its key can be read from Parameter.
        /// </summary>
        private readonly ProgramTestowy program = new ProgramTestowy(new Dictionary<string, Func<object>>
        {
            ["DokumentMagView"] = () => DokumentMagViewModel.Create(),
            ["PozycjaDokumentuMagView"] = () => PozycjaDokumentuMagViewModel.Create(),
            ["NumeracjaView"] = () => NumeracjaViewModel.Create(),
            ["DokumentView"] = () => new Otwarty()
        });
        /// <summary>
        /// Keys of the seeded product and contractor, the pre-existing main warehouse and the added
        /// second one.
        /// </summary>
        private readonly int towar, kontrahent, glowny, drugi;
        /// <summary>
        /// Created once after seeding; it is the parent for new documents and the list the
        /// WZ-to-invoice step works on.
        /// </summary>
        private readonly DokumentMagCollectionViewModel lista;

        public MagazynTests()
        {
            using (var ctx = program.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Firma Testowa", NIP = "1234563218" });
                // Stock tracking is on so positions change stock; price A 2.50, unit szt. and 23%
                // VAT are what positions and the invoice are checked against.
                var t = new Towar
                {
                    Name = "Śruba M8", Symbol = "SR8", CenaNettoA = 2.50m, EwidencjaStanu = true,
                    JednostkaMiaryID = ctx.JednostkiMiary.Single(x => x.Name == "szt.").JednostkaMiaryID,
                    StawkaVATID = ctx.StawkiVAT.Single(x => x.Name == "23%").StawkaVATID
                };
                var k = new Kotrahent { Name = "Hurtownia", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID };
                var m = new Magazyn { Name = "Magazyn 2" };
                var numeracja = new TypNumeracji { Name = "FV", Format = "FV/NR/ROK" };
                ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
                // FV numbering from 1 gives the invoice FV/1/<year>; the WZ numbering gives a WZ
                // made from an invoice WZ/1/<year>.
                ctx.Numeracje.Add(new Numeracja { NumeracjaOD = 1, TypNumeracji = numeracja, TypDokumentuID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID });
                ctx.Numeracje.Add(new Numeracja { NumeracjaOD = 1, TypNumeracji = new TypNumeracji { Name = "WZ", Format = "WZ/NR/ROK" }, TypDokumentuID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == TypyDokumentowEnum.WZ).TypDokumentuID });
                ctx.AddRange(t, k, m);
                ctx.SaveChanges();
                (towar, kontrahent, glowny, drugi) = (t.TowarID, k.KotrahentID, ctx.Magazyny.Single(x => x.Name != "Magazyn 2").MagazynID, m.MagazynID);
            }
            lista = program.Przygotuj(DokumentMagCollectionViewModel.Create());
        }

        public void Dispose()
        {
            // Reload drops in-memory setting changes, such as FilterTime set in the invoice-to-WZ
            // test.
            Desktop2.Properties.Settings.Default.Reload();
            program.Dispose();
        }

        /// <summary>Edytor otwartego dokumentu: zapamiętuje klucz, z którym go otwarto.</summary>
        private sealed class Otwarty : DevExpress.Mvvm.ISupportServices, DevExpress.Mvvm.ISupportParentViewModel, DevExpress.Mvvm.ISupportParameter, DevExpress.Mvvm.IDocumentContent
        {
            /// <summary>
            /// Only what the document service needs from an opened view model: services, parent,
            /// parameter, owner and empty close hooks.
            /// </summary>
            public DevExpress.Mvvm.IServiceContainer ServiceContainer { get; } = new DevExpress.Mvvm.ServiceContainer(null);
            public object ParentViewModel { get; set; }
            public object Parameter { get; set; }
            public DevExpress.Mvvm.IDocumentOwner DocumentOwner { get; set; }
            public object Title => null;
            public void OnClose(System.ComponentModel.CancelEventArgs e) { }
            public void OnDestroy() { }
        }

        /// <summary>
        /// Nowy dokument danego typu z jedną pozycją towaru; typ nadaje inicjalizator, jak w
        /// poleceniach NewWZ/NewPZ/NewMM/NewRW/NewPW menu.
        /// </summary>
        private DokumentMagViewModel Dokument(TypyDokumentowEnum typ, decimal ilosc, int? doMagazynu = null)
        {
            // Looked up by enum on each call so the initializer can set the type the way the menu
            // commands do.
            int typID;
            using (var ctx = program.Kontekst())
                typID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == typ).TypDokumentuID;
            program.Dokumenty.ShowNewEntityDocument<DokumentMag>(lista, d => d.TypDokumentuID = typID);
            var dok = program.Dokumenty.Ostatni<DokumentMagViewModel>();
            // The number is type plus quantity, e.g. WZ 4, so a test can find the document in the
            // list later.
            dok.Entity.NumerDokumentu = typ + " " + ilosc;
            dok.Entity.KotrahentID = kontrahent;
            // Only MM passes a target warehouse; its source is then the main one.
            if (doMagazynu != null)
            {
                dok.Entity.MagazynZrodlowyID = glowny;
                dok.Entity.MagazynDocelowyID = doMagazynu.Value;
            }
            // The header is saved first; its positions detail then opens a position editor for it.
            dok.Save();
            Assert.False(dok.IsNew());

            dok.DokumentMagPozycjeDokumentuMagDetails.New();
            var poz = program.Dokumenty.Ostatni<PozycjaDokumentuMagViewModel>();
            poz.Entity.TowarID = towar;
            poz.Entity.Ilosc = ilosc;
            // Saving the position is what changes stock; an over-issue shows the shortage message
            // here and leaves stock unchanged.
            poz.Save();
            return dok;
        }

        /// <summary>
        /// Stored quantity of the product in one warehouse, 0 when no stock row exists.
        /// </summary>
        private decimal Stan(int magazyn)
        {
            using var ctx = program.Kontekst();
            return ctx.StanyMagazynowe.Where(x => x.TowarID == towar && x.MagazynID == magazyn).Select(x => x.Ilosc).SingleOrDefault();
        }

        [Fact]
        public void Dokumenty_zmieniaja_stany_WZ_na_fakture_i_spis_z_natury()
        {
            // Trace: PZ 10 gives 10, WZ 4 leaves 6, WZ 100 is refused and 6 stays, MM 2 leaves 4
            // here and 2 in the second warehouse, RW 1 gives 3 and PW 5 gives 8.
            Dokument(TypyDokumentowEnum.PZ, 10);
            Assert.Equal(10, Stan(glowny));
            Dokument(TypyDokumentowEnum.WZ, 4);
            Assert.Equal(6, Stan(glowny));
            Dokument(TypyDokumentowEnum.WZ, 100);
            Assert.Equal(Desktop2.Properties.Resources.PozycjaDokumentuMag_BrakWystarczajacejIlosci, program.Komunikaty.Pokazane.Last());
            Assert.Equal(6, Stan(glowny));
            Dokument(TypyDokumentowEnum.MM, 2, drugi);
            Assert.Equal(4, Stan(glowny));
            Assert.Equal(2, Stan(drugi));
            Dokument(TypyDokumentowEnum.RW, 1);
            Dokument(TypyDokumentowEnum.PW, 5);
            Assert.Equal(8, Stan(glowny));

            // WZ na fakturę sprzedaży: pozycja z ceną A towaru i stawką 23%.
            lista.Refresh();
            // The conversion is checked as available for the selected document; WZ 4 is the WZ
            // whose position was accepted.
            lista.SelectedEntity = lista.Entities.Single(x => x.NumerDokumentu == "WZ 4");
            Assert.True(lista.WidocznoscWZnaFakture);
            lista.WZNaFakture();
            // The stub's Parameter holds the key of the new invoice.
            int faktura = (int)program.Dokumenty.Ostatni<Otwarty>().Parameter;
            using (var ctx = program.Kontekst())
            {
                var dokument = ctx.Dokumenty.Single(x => x.DokumentID == faktura);
                Assert.Equal(TypyDokumentowEnum.FVSprzedaz, dokument.TypDokumentu.TypyDokumentowEnum);
                Assert.Equal(kontrahent, dokument.KotrahentID);
                Assert.Equal("FV/1/" + DateTime.Now.Year, dokument.NumerDokumentu);
                var pozycja = dokument.PozycjeDokumentu.Single();
                Assert.Equal(4, pozycja.Ilosc);
                // Net value 4 × 2.50 = 10.00.
                Assert.Equal(10.00m, pozycja.WartoscNetto);
                // Brutto z zaokrąglonej ceny brutto: 2,50 × 1,23 = 3,075 → 3,08; × 4 = 12,32.
                Assert.Equal(12.32m, pozycja.WartoscBrutto);
                // The document total equals its only position.
                Assert.Equal(12.32m, dokument.WartoscBrutto);
            }

            // Spis z natury z listy towarów (DrukujStany): stan ze wszystkich magazynów.
            var towary = program.Przygotuj(TowarCollectionViewModel.Create());
            // The report's object data source is pointed at the product list before the document
            // is built.
            var spis = new SpisZNaturyReport();
            ((DevExpress.DataAccess.ObjectBinding.ObjectDataSource)spis.DataSource).DataSource = towary;
            spis.CreateDocument();
            string[] linie = spis.Pages.SelectMany(p => p.Lines).ToArray();
            // Stock counts every warehouse: 8 + 2 = 10, and value 10 × 2.50 = 25 with two
            // decimals; the quantity is matched as a tab-delimited column.
            Assert.Contains(linie, x => x.Contains("Śruba M8") && x.Contains("SR8") && x.Contains("\t10\t") && x.Contains(25m.ToString("0.00")));
        }

        [Fact]
        public void Pozycja_z_edytora_pozycji_ma_jednostke_cene_i_stawke_towaru()
        {
            // The position holds the product's unit name, price A and VAT name, though the helper
            // set only product and quantity.
            var pz = Dokument(TypyDokumentowEnum.PZ, 10);
            using var ctx = program.Kontekst();
            var pozycja = ctx.PozycjeDokumentuMag.Single(x => x.DokumentMagID == pz.Entity.DokumentMagID);
            Assert.Equal(("szt.", 2.50m, "23%"), (pozycja.JM, pozycja.CenaNettoA, pozycja.StawkaVATNazwa));
        }

        [Fact]
        public void Pozycje_WZ_edytowane_i_usuwane_przez_edytor_pozycji_Numeracja_typu_WZ()
        {
            Dokument(TypyDokumentowEnum.PZ, 10);
            var wz = Dokument(TypyDokumentowEnum.WZ, 4);
            wz.DokumentMagPozycjeDokumentuMagDetails.New();
            var druga = program.Dokumenty.Ostatni<PozycjaDokumentuMagViewModel>();
            (druga.Entity.TowarID, druga.Entity.Ilosc) = (towar, 1);
            // A second position of 1 on the same WZ: 10 − 4 − 1 = 5.
            druga.Save();
            Assert.Equal(5, Stan(glowny));

            // Pozycje w siatce: „Edytuj pozycję” otwiera wybraną w edytorze, „Usuń pozycję” usuwa wybraną.
            var pozycje = wz.DokumentMagPozycjeDokumentuMagDetails;
            // Positions are told apart by quantity; editing must open the editor for the selected
            // position's key.
            pozycje.SelectedEntity = pozycje.Entities.Single(x => x.Ilosc == 1);
            pozycje.Edit(pozycje.SelectedEntity);
            Assert.Equal(druga.Entity.PozycjaDokumentuMagID, program.Dokumenty.Ostatni<PozycjaDokumentuMagViewModel>().Entity.PozycjaDokumentuMagID);
            pozycje.SelectedEntity = pozycje.Entities.Single(x => x.Ilosc == 4);
            // Deleting the 4-unit position leaves only the 1-unit one.
            pozycje.Delete(pozycje.SelectedEntity);
            using (var ctx = program.Kontekst())
                Assert.Equal(1m, ctx.PozycjeDokumentuMag.Single(x => x.DokumentMagID == wz.Entity.DokumentMagID).Ilosc);

            // The numbering command opens the numbering editor for the WZ's own document type.
            wz.ShowNumeracjaCommand.Execute(null);
            Assert.Equal(wz.Entity.TypDokumentuID, program.Dokumenty.Ostatni<NumeracjaViewModel>().Entity.TypDokumentuID);
        }

        [Fact]
        public void RW_otwarta_ponownie_zachowuje_date_pobrania_i_zwrotu()
        {
            int typID;
            using (var ctx = program.Kontekst())
                typID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == TypyDokumentowEnum.RW).TypDokumentuID;
            // Taken before opening so the default DataPobrania can be bounded by the times before
            // and after.
            var przed = DateTime.Now;
            program.Dokumenty.ShowNewEntityDocument<DokumentMag>(lista, d => d.TypDokumentuID = typID);
            var rw = program.Dokumenty.Ostatni<DokumentMagViewModel>();
            Assert.InRange(rw.Entity.DataPobrania.Value, przed, DateTime.Now);
            (rw.Entity.NumerDokumentu, rw.Entity.KotrahentID) = ("RW 1", kontrahent);
            (rw.Entity.DataPobrania, rw.Entity.DataZwrotu) = (new DateTime(2025, 3, 3), new DateTime(2025, 3, 10));
            rw.Save();
            // Closed after saving so the document is reopened from stored data.
            rw.Close();

            // Otwarta ponownie z listy i zapisana: daty z bazy, nie dzisiejsze.
            lista.Refresh();
            lista.Edit(lista.Entities.Single(x => x.NumerDokumentu == "RW 1"));
            var otwarta = program.Dokumenty.Ostatni<DokumentMagViewModel>();
            Assert.Equal((new DateTime(2025, 3, 3), new DateTime(2025, 3, 10)), (otwarta.Entity.DataPobrania, otwarta.Entity.DataZwrotu));
            // Saving the reopened document must keep the stored DataZwrotu.
            otwarta.Save();
            using (var ctx = program.Kontekst())
                Assert.Equal(new DateTime(2025, 3, 10), ctx.DokumentyMag.Single(x => x.NumerDokumentu == "RW 1").DataZwrotu);
        }

        [Fact]
        public void Nowy_z_listy_bez_typu_dokumentu_nie_zapisuje_sie_i_mowi_dlaczego()
        {
            // New from the list sets no document type, unlike the helper.
            lista.New();
            var dok = program.Dokumenty.Ostatni<DokumentMagViewModel>();
            (dok.Entity.NumerDokumentu, dok.Entity.KotrahentID) = ("BEZ TYPU", kontrahent);
            dok.Save();
            // Still new: the missing type blocks the save and names the field.
            Assert.True(dok.IsNew());
            Assert.Equal("Brak wypełnionego pola: Typ dokumentu", program.Komunikaty.Pokazane.Last());
        }

        [Fact]
        public void Faktura_sprzedazy_z_listy_dokumentow_na_WZ()
        {
            int faktura;
            using (var ctx = program.Kontekst())
            {
                // The invoice is inserted directly: dated today, main warehouse, the seeded
                // taxpayer and 3 units at 2.50 with the product's unit and VAT.
                var fv = new Dokument
                {
                    NumerDokumentu = "FV/7", DataWystawienia = DateTime.Today, DataRejestracji = DateTime.Now,
                    TypDokumentuID = ctx.TypyDokumentow.Single(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    KotrahentID = kontrahent, MagazynID = glowny, PodatnikID = ctx.Podatnicy.Single().PodatnikID
                };
                var t = ctx.Towary.Find(towar);
                fv.PozycjeDokumentu.Add(new PozycjaDokumentu { TowarID = towar, Ilosc = 3, CenaNetto = 2.50m, JednostkaMiaryID = t.JednostkaMiaryID.Value, StawkaVATID = t.StawkaVATID.Value });
                ctx.Dokumenty.Add(fv);
                ctx.SaveChanges();
                faktura = fv.DokumentID;
            }
            // The year filter and the sales category make today's invoice appear in the document
            // list; both are shared state, and Dispose reloads the settings.
            Desktop2.Properties.Settings.Default.FilterTime = Desktop2.Properties.Resources.DokumentCollection_Time_Year;
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            var dokumenty = program.Przygotuj(DokumentCollectionViewModel.Create(program.Fabryka));
            dokumenty.SelectedEntity = dokumenty.Entities.Single(x => x.DokumentID == faktura);

            // Runs the command on the selected invoice; it opens a WZ editor.
            dokumenty.WystawWZPZCommand.Execute(null);

            // WZ otwarta w edytorze dokumentu magazynowego; numer wg daty faktury.
            var wz = program.Dokumenty.Ostatni<DokumentMagViewModel>().Entity;
            Assert.Equal(TypyDokumentowEnum.WZ, wz.TypDokumentu.TypyDokumentowEnum);
            // First number of the WZ numbering, in the year of the invoice dated today.
            Assert.Equal("WZ/1/" + DateTime.Today.Year, wz.NumerDokumentu);
            // Contractor and source warehouse come from the invoice, and the single position from
            // its product and quantity.
            Assert.Equal((kontrahent, glowny), (wz.KotrahentID, wz.MagazynZrodlowyID));
            var pozycja = wz.PozycjeDokumentuMag.Single();
            Assert.Equal((towar, 3m), (pozycja.TowarID, pozycja.Ilosc));
        }
    }
}
