/*
 * Prints invoices through DokumentReportFactory and checks the exported output. The first test
 * saves an invoice, selects it on the document list view model and prints that selection in the
 * style from settings. It exports this to PDF and then exports an annotated copy to text. The
 * other two tests build unsaved documents in memory and check computed report lines: the total
 * discount, and for a correction the refund amount in figures and in words. Settings changes go
 * through UstawieniaTestowe, and each test writes to its own temporary file; Dispose cleans up
 * both.
 */
using System;
using System.IO;
using System.Linq;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Reports;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Wydruk faktury zaznaczonej na liście dokumentów, tak jak eksport do PDF z listy: raport
    /// z fabryki w stylu z ustawień; bez aktywnej licencji ze znakiem wodnym „wersja
    /// niezarejestrowana”; adnotacja (np. KOPIA) na marginesie.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class WydrukFakturyTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        /// <summary>
        /// Holds the settings the tests change, and is disposed first in Dispose.
        /// </summary>
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();
        /// <summary>
        /// A unique file name per test instance; Dispose deletes it.
        /// </summary>
        private readonly string plik = Path.Combine(Path.GetTempPath(), "faktura-" + Guid.NewGuid().ToString("N") + ".pdf");

        public void Dispose()
        {
            ustawienia.Dispose();
            baza.Dispose();
            File.Delete(plik);
        }

        [Fact]
        public void Faktura_z_listy_do_PDF_ze_znakiem_wodnym_bez_licencji()
        {
            // A year-wide time filter for the list, and print style 1, which is read back from
            // settings when the report is created.
            ustawienia.Ustaw("FilterTime", Desktop2.Properties.Resources.DokumentCollection_Time_Year).Ustaw("StylWydruku", 1);
            // Set before DokumentCollectionViewModel.Create below, so the list is built for sales
            // documents.
            Desktop2.GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentySprzedazowe;
            // Precondition: no active licence, which is the case where the watermark is expected.
            Assert.False(Desktop2.GlobalVar.IsLicensed);
            using (var ctx = baza.Kontekst())
            {
                // The 23% rate from the seeded table; its name and value are copied onto the item
                // for printing.
                var stawka = ctx.StawkiVAT.Single(s => s.Wartosc == 23);
                var dok = new Dokument
                {
                    NumerDokumentu = "FV 3/2026",
                    MiejsceWystawienia = "Warszawa",
                    TypDokumentuID = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).TypDokumentuID,
                    Podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o.", Adress = "Polna 1", Code = "00-001", City = "Warszawa", NIP = "5250001009" },
                    Kotrahent = new Kotrahent { Name = "Odbiorca SA", Adress = "Leśna 2", Code = "30-001", City = "Kraków", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID },
                    WalutaID = ctx.Waluty.Single(w => w.Name == "PLN").WalutaID,
                    WersjaJezykowaID = ctx.WersjeJezykowe.First().WersjaJezykowaID,
                    FormaPlatnosciID = ctx.FormyPlatnosci.First().FormaPlatnosciID,
                    DataWystawienia = DateTime.Today,
                    DataZakonczenia = DateTime.Today,
                    DataRejestracji = DateTime.Now,
                    WartoscBrutto = 246m,
                    Pozostalo = 246m,
                };
                // 2 × 100 net = 200, plus 46 VAT = 246 gross, matching the document's
                // WartoscBrutto and Pozostalo.
                dok.PozycjeDokumentu.Add(new PozycjaDokumentu
                {
                    NazwaPozycji = "Usługa projektowa", Ilosc = 2, CenaNetto = 100m, CenaBrutto = 123m,
                    WartoscNetto = 200m, KwotaVAT = 46m, WartoscBrutto = 246m,
                    StawkaVATID = stawka.StawkaVATID, StawkaVATNazwa = stawka.Name, StawkaVATWartosc = stawka.Wartosc,
                    JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID, JM = "szt.",
                });
                ctx.Dokumenty.Add(dok);
                ctx.SaveChanges();
            }
            var lista = DokumentCollectionViewModel.Create(baza);
            ((ISupportServices)lista).ServiceContainer.RegisterService(new KomunikatyVat());
            // Only one document exists, so Entities.Single is the invoice just saved.
            lista.SelectedEntity = lista.Entities.Single();

            var raport = DokumentReportFactory.Create(lista.SelectedEntity, Desktop2.Properties.Settings.Default.StylWydruku);
            // CreateDocument builds the report pages before the export.
            raport.CreateDocument();
            raport.ExportToPdf(plik);

            Assert.Equal("Wersja niezarejesterowana", raport.Watermark.Text);
            // The PDF is read as plain text, and the assertions expect these strings to be found
            // in it.
            string tekst = File.ReadAllText(plik);
            Assert.Contains("FV 3/2026", tekst);
            Assert.Contains("Sprzedawca Sp. z o.o.", tekst);
            Assert.Contains("Odbiorca SA", tekst);
            Assert.Contains("Usługa projektowa", tekst);
            // The gross amount in Polish formatting, with a decimal comma.
            Assert.Contains("246,00", tekst);

            // The annotated copy keeps the same watermark, and a text export is enough to find
            // KOPIA.
            var kopia = DokumentReportFactory.CreateZAdnotacja(lista.SelectedEntity, Desktop2.Properties.Settings.Default.StylWydruku, "KOPIA");
            kopia.ExportToText(plik);
            Assert.Contains("KOPIA", File.ReadAllText(plik));
            Assert.Equal("Wersja niezarejesterowana", kopia.Watermark.Text);
        }

        [Fact]
        public void Faktura_z_pozycja_gratis_drukuje_laczny_rabat()
        {
            using var ctx = baza.Kontekst();
            // This document is never saved; the report is built straight from the in-memory
            // object.
            var dok = new Dokument
            {
                NumerDokumentu = "FV 4/2026", DrukujKwoteRabatu = true, DataWystawienia = DateTime.Today,
                TypDokumentu = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz),
                Podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o." }, Kotrahent = new Kotrahent { Name = "Odbiorca SA" },
            };
            // Rabat 100 on 2 × 123 gross makes the whole 246 a discount, which DrukujKwoteRabatu
            // prints as a total.
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Gratis", Ilosc = 2, CenaNetto = 100m, CenaBrutto = 123m, Rabat = 100, StawkaVATNazwa = "23%", StawkaVATWartosc = 23, JM = "szt." });
            var raport = DokumentReportFactory.Create(dok, 1);
            raport.ExportToText(plik);
            Assert.Contains("Łącznie udzielono rabatu 246,00", File.ReadAllText(plik));
        }

        [Fact]
        public void Korekta_slownie_podaje_kwote_do_zwrotu_a_nie_nowa_wartosc_brutto()
        {
            using var ctx = baza.Kontekst();
            var dok = new Dokument
            {
                NumerDokumentu = "FK 1/2026", DataWystawienia = DateTime.Today, OryginalnyDokument = new Dokument { NumerDokumentu = "FV 5/2026", DataWystawienia = DateTime.Today },
                TypDokumentu = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta),
                Podatnik = new Podatnik { Name = "Sprzedawca Sp. z o.o." }, Kotrahent = new Kotrahent { Name = "Odbiorca SA" },
            };
            // The item before correction: 3 × 123 = 369 gross.
            var oryginal = new PozycjaDokumentu { NazwaPozycji = "Usługa", Ilosc = 3, CenaNetto = 100m, CenaBrutto = 123m, WartoscNetto = 300m, WartoscBrutto = 369m, StawkaVATNazwa = "23%", StawkaVATWartosc = 23, JM = "szt." };
            // After correction, 1 × 123 = 123, so 369 − 123 = 246 is to be returned.
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu { NazwaPozycji = "Usługa", Ilosc = 1, CenaNetto = 100m, CenaBrutto = 123m, WartoscNetto = 100m, WartoscBrutto = 123m, StawkaVATNazwa = "23%", StawkaVATWartosc = 23, JM = "szt.", OryginalnaPozycja = oryginal });
            var raport = DokumentReportFactory.Create(dok, 1);
            raport.ExportToText(plik);
            string tekst = File.ReadAllText(plik);
            Assert.Contains("Razem do zwrotu: 246,00", tekst);
            // The amount in words must match Calculations.KwotaSlownie for 246 PLN, enclosed in
            // brackets.
            Assert.Contains("(" + Desktop2.ViewModels.Calculations.KwotaSlownie(246m, "PLN") + ")", tekst);
        }
    }
}
