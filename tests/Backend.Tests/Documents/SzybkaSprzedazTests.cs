/*
 * Drives the quick-sale till model the way the program opens it: goods are found by code or name,
 * added with F4, and Enter, with the quick-settlement flag set, prints a receipt through a Posnet
 * emulator registered as the current fiscal printer. The tests read the emulator's command log to
 * check line amounts and the closing total, and read the captured dialog texts to check warnings
 * and the final save question. The settings, the printer manager's current printer, the
 * quick-settlement flag and message capture are all process-wide, so the constructor sets them and
 * Dispose undoes each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Helpers;
using Desktop2.Integrations.FiscalPrinter;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using FakturaData;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Szybka sprzedaż (okno kasowe) jak otwiera ją program: towary wyszukane po kodzie i nazwie
    /// dodane klawiszem F4, w rozliczeniu Enter drukuje paragon na drukarce fiskalnej (emulator
    /// Posnet podpięty jako aktywna drukarka); potem pytanie o zapis dokumentu.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class SzybkaSprzedazTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();
        /// <summary>
        /// Collects the texts of general dialogs shown during a test; as the asserts show,
        /// questions start with "PYTANIE: " and warnings with "OSTRZEZENIE: ".
        /// </summary>
        private readonly List<string> komunikaty = new List<string>();
        /// <summary>
        /// Collects messages from the fiscal-printer layer; an empty list after printing means the
        /// printer layer reported nothing.
        /// </summary>
        private readonly List<string> komunikatyDrukarki = new List<string>();

        public SzybkaSprzedazTests()
        {
            // Makes legacy code-page encodings available, which .NET Core does not offer by
            // default.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Each Ustaw call returns the same object, so the calls chain; fiscal logging is
            // turned off, the cashier code is K1, and the sale document defaults read by the till
            // are set to 0.
            ustawienia.Ustaw("FiskalLogWlaczony", false).Ustaw("FiskalMaxDlugoscNazwy", 0).Ustaw("FiskalKodKasjera", "K1")
                .Ustaw("TypDokumentuSprzedaz", 0).Ustaw("CenyPoziomSprzedaz", 0).Ustaw("MagazynDokument", 0)
                .Ustaw("WalutaDokument", 0).Ustaw("WersjaJezykowaDokument", 0).Ustaw("SposobPlatnosciDokument", 0);
            // From here until Dispose, dialogs are not shown on screen; their texts are added to
            // these lists instead.
            Komunikaty.PrzechwycDoTestu(komunikaty);
            FiskalneKomunikaty.PrzechwycDoTestu(komunikatyDrukarki);
        }

        public void Dispose()
        {
            Komunikaty.KoniecPrzechwytywania();
            FiskalneKomunikaty.KoniecPrzechwytywania();
            // Clears the process-wide printer, so a test that registers none, like the third one
            // here, finds no printer.
            FiscalPrinterManager.Instance.SetPrinter(null);
            // The quick-settlement flag is global; the tests set it just before Enter, and it is
            // reset here so later tests start without it.
            Desktop2.GlobalVar.CzySzybkarozliczenie = false;
            ustawienia.Dispose();
            baza.Dispose();
        }

        /// <summary>
        /// Seeds a taxpayer, yearly numbering starting at 1 for receipts and sales invoices, two
        /// goods, and one service. The service has the code CH2, so a search for "ch" matches it as
        /// well as CH1; the first test uses this to show that services are left out of the till.
        /// </summary>
        private void DodajDane()
        {
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Sklep Sp. z o.o.", NIP = "5250001009" });
                ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
                var format = new TypNumeracji { Name = "roczna", Format = "SYMBOL NR/ROK" };
                foreach (var typ in new[] { TypyDokumentowEnum.Paragon, TypyDokumentowEnum.FVSprzedaz })
                    ctx.Numeracje.Add(new Numeracja { NumeracjaOD = 1, TypNumeracji = format, TypDokumentu = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == typ) });
                // All three items use the first unit of measure in the seeded database.
                int szt = ctx.JednostkiMiary.First().JednostkaMiaryID;
                ctx.Towary.Add(new Towar { Name = "Chleb", Symbol = "CH1", StawkaVATID = ctx.StawkiVAT.Single(s => s.Wartosc == 23).StawkaVATID, JednostkaMiaryID = szt, CenaNettoA = 10m, CenaBruttoA = 12.30m });
                ctx.Towary.Add(new Towar { Name = "Masło", Symbol = "MA1", StawkaVATID = ctx.StawkiVAT.Single(s => s.Wartosc == 8).StawkaVATID, JednostkaMiaryID = szt, CenaNettoA = 5m, CenaBruttoA = 5.40m });
                ctx.Towary.Add(new Towar { Name = "Dostawa", Symbol = "CH2", TypTowaruEnum = TypTowaruEnum.Usluga, StawkaVATID = ctx.StawkiVAT.First().StawkaVATID, JednostkaMiaryID = szt, CenaNettoA = 20m, CenaBruttoA = 24.60m });
                ctx.SaveChanges();
            }
        }

        [Fact]
        public void Paragon_z_okna_kasowego_drukowany_na_emulatorze_drukarki_fiskalnej()
        {
            DodajDane();
            var emulator = new EmulatorPosnet();
            FiscalPrinterManager.Instance.SetPrinter(new PosnetFiscalPrinterService(emulator));
            // Connect is handled by the emulator-backed service; the test only needs it to
            // succeed.
            Assert.True(FiscalPrinterManager.Instance.Current.Connect("COM3", 9600));

            // Jak FakturaDBContextViewModel.SzybkaSprzedaz: model na nowej jednostce pracy.
            var kasa = new SzybkaSprzedazViewModel(baza.CreateUnitOfWork());
            // The till already shows the next receipt number, from the numbering set to start at 1
            // in DodajDane.
            Assert.StartsWith("Paragon nr: PAR 1/", kasa.NazwaNumer);

            // Usługi nie są sprzedawane w kasie: kod „CH” znajduje tylko chleb.
            kasa.KodKreskowy = "ch";
            // The lower-case code "ch" still finds the good coded CH1.
            kasa.KodChange();
            Assert.Equal(new[] { "Chleb" }, kasa.Towary.Select(t => t.Name));
            // F4 adds the good currently found as a new line.
            kasa.F4Press();
            kasa.Nazwa = "mas";
            kasa.NazwaChange();
            kasa.F4Press();
            // A second F4 on the same good adds a separate line rather than raising the quantity,
            // as the next assertions show.
            kasa.F4Press();
            // Each value is the good's CenaBruttoA at quantity 1.
            Assert.Equal(new[] { 12.30m, 5.40m, 5.40m }, kasa.Pozycje.Select(p => p.WartoscBrutto));
            Assert.Equal(new[] { "Chleb", "Masło", "Masło" }, kasa.Pozycje.Select(p => p.NazwaPozycji));

            Desktop2.GlobalVar.CzySzybkarozliczenie = true;
            kasa.EnterPressCommand.Execute(null);

            Assert.Empty(komunikatyDrukarki);
            // The emulator counts totals that don't match its own sum; zero means the line amounts
            // and the closing total agree.
            Assert.Equal(0, emulator.LiczbaZlychSum);
            // Each "trline" command is one receipt line, with tab-separated fields carrying
            // two-letter prefixes for name, quantity, price and value.
            var linie = emulator.Komendy.Where(k => k.StartsWith("trline")).ToList();
            Assert.Equal(3, linie.Count);
            Assert.Contains("naChleb\til1.000", linie[0]);
            Assert.Contains("pr12.30\twa12.30", linie[0]);
            Assert.Contains("naMasło\til1.000", linie[2]);
            // The closing total is 12.30 + 5.40 + 5.40 = 23.10, sent in the last command.
            Assert.StartsWith("trend\tto23.10", emulator.Komendy.Last());
            // Pytanie o zapis: w trybie przechwytywania odpowiedź „nie” - dokument nie zapisany.
            Assert.StartsWith("PYTANIE: ", Assert.Single(komunikaty));
            using (var ctx = baza.Kontekst())
                Assert.Empty(ctx.Dokumenty);
        }

        [Fact]
        public void Paragon_z_upustem_ma_pozycje_po_upuscie_zgodne_z_suma()
        {
            DodajDane();
            var emulator = new EmulatorPosnet();
            FiscalPrinterManager.Instance.SetPrinter(new PosnetFiscalPrinterService(emulator));
            Assert.True(FiscalPrinterManager.Instance.Current.Connect("COM3", 9600));
            var kasa = new SzybkaSprzedazViewModel(baza.CreateUnitOfWork());
            kasa.KodKreskowy = "CH1";
            kasa.KodChange();
            kasa.F4Press();
            // Upust 10% jak z okna upustu: 9.00 netto + 23% VAT = 11.07 brutto.
            (kasa.Pozycje[0].Rabat, kasa.Pozycje[0].WartoscBrutto) = (10, 11.07m);

            Desktop2.GlobalVar.CzySzybkarozliczenie = true;
            kasa.EnterPressCommand.Execute(null);

            // The printed price and value are the discounted 11.07, not the list price of 12.30,
            // and the total equals that single line.
            Assert.Contains("pr11.07\twa11.07", emulator.Komendy.Single(k => k.StartsWith("trline")));
            Assert.StartsWith("trend\tto11.07", emulator.Komendy.Last());
        }

        [Fact]
        public void Bez_drukarki_szuflada_ostrzega_a_paragon_proponuje_wydruk_systemowy()
        {
            DodajDane();
            // No printer is registered in this test.
            var kasa = new SzybkaSprzedazViewModel(baza.CreateUnitOfWork());
            kasa.KodKreskowy = "CH1";
            kasa.KodChange();
            kasa.F4Press();
            // F3 poza rozliczeniem zmienia paragon na fakturę z numerem faktury.
            kasa.F3PressCommand.Execute(null);
            // The heading now shows the invoice numbering from DodajDane, starting at FV 1.
            Assert.Contains(" nr: FV 1/", kasa.NazwaNumer);

            // F2 is what produces the drawer warning when no printer is present; it is the first
            // message recorded.
            kasa.F2PressCommand.Execute(null);
            Desktop2.GlobalVar.CzySzybkarozliczenie = true;
            // Enter then asks about printing on a system printer, because no fiscal printer is
            // connected, and after that asks whether to save.
            kasa.EnterPressCommand.Execute(null);

            Assert.Equal(3, komunikaty.Count);
            Assert.Equal("OSTRZEZENIE: " + Desktop2.Properties.Resources.SzybkaSprzedaz_SzufladaBrakDrukarki, komunikaty[0]);
            // Only the text before the first "{" is compared, because the resource is a format
            // text filled in at run time.
            Assert.StartsWith("PYTANIE: " + Desktop2.Properties.Resources.SzybkaSprzedaz_DrukarkaFiskalnaNiePodlaczona.Split('{')[0], komunikaty[1]);
            // The third message is the save question; it is answered "no", so no document is
            // stored.
            Assert.StartsWith("PYTANIE: ", komunikaty[2]);
            using (var ctx = baza.Kontekst())
                Assert.Empty(ctx.Dokumenty);
        }
    }
}
