/*
 * Tests serial invoice printing: reading and writing scripts with DrukSeryjnyScriptService, and
 * issuing documents with DrukSeryjnyFakturViewModel. Each test gets a new program database, a
 * UstawieniaTestowe with ZapisywanePrzezProgram set, and its own temporary directory; Dispose
 * releases all three. The first test round-trips an old-format script and issues one invoice per
 * company. The second checks that a row with no known goods code is skipped and reported. The
 * third checks that a saved script whose last company has no e-mail reads back unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Backend.Tests.Integrations;
using Backend.Tests.Start;
using Backend.Tests.Vat;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Backend.Tests.Documents
{
    /// <summary>
    /// Druk seryjny faktur: skrypt (firma, adres, NIP, kody towarów, ilości, e-mail) wczytany,
    /// zapisany i wczytany ponownie, potem wprowadzony do ewidencji: faktura na każdy wiersz,
    /// firma spoza kartoteki dopisana.
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class DrukSeryjnyFakturTests : IDisposable
    {
        private readonly BazaDokumentow baza = new BazaDokumentow();
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe { ZapisywanePrzezProgram = true };
        private readonly string katalog = Path.Combine(Path.GetTempPath(), "druk-ser-" + Guid.NewGuid().ToString("N"));

        public DrukSeryjnyFakturTests()
        {
            // Code pages such as 1250 are not available on .NET Core until this provider is
            // registered; without it GetEncoding(1250) below throws.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(katalog);
            // The mail text and script path are blanked, so values left in settings cannot affect
            // the tests.
            ustawienia.Ustaw("DrukSerTrescMaila", "").Ustaw("DrukSerSciezkaSkryptu", "");
        }

        public void Dispose()
        {
            ustawienia.Dispose();
            baza.Dispose();
            Directory.Delete(katalog, true);
        }

        [Fact]
        public void Skrypt_wczytany_zapisany_i_wystawiony_faktura_na_kazda_firme()
        {
            int fvId;
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" });
                ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
                var fv = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                // With the format "NR/SYMBOL/ROK" and a start of 1, the first invoice dated 2026
                // is numbered "1/FV/2026".
                ctx.Numeracje.Add(new Numeracja { TypDokumentu = fv, NumeracjaOD = 1, TypNumeracji = new TypNumeracji { Name = "roczna", Format = "NR/SYMBOL/ROK" } });
                // The contractor's NIP matches the first script row, so that row reuses it. The
                // second row's company is not on file and gets added, bringing the count to 2.
                ctx.Kotrahenci.Add(new Kotrahent { Name = "Stały Klient SA", NIP = "7740001454", PoziomCenowyID = ctx.PoziomyCenowe.First().PoziomCenowyID });
                int stawka23 = ctx.StawkiVAT.Single(s => s.Wartosc == 23).StawkaVATID;
                int szt = ctx.JednostkiMiary.First().JednostkaMiaryID;
                // The symbols are the codes the script refers to: ABO costs 100 net and SRW 10
                // net, both at 23%.
                ctx.Towary.Add(new Towar { Name = "Abonament", Symbol = "ABO", StawkaVATID = stawka23, JednostkaMiaryID = szt, CenaNettoA = 100m, CenaBruttoA = 123m });
                ctx.Towary.Add(new Towar { Name = "Serwis", Symbol = "SRW", StawkaVATID = stawka23, JednostkaMiaryID = szt, CenaNettoA = 10m, CenaBruttoA = 12.30m });
                ctx.SaveChanges();
                fvId = fv.TypDokumentuID;
            }

            // Skrypt starego programu: siedem linii na firmę, ostatnia to e-mail.
            string stary = Path.Combine(katalog, "abonenci.scp");
            // Fourteen lines make two companies of seven lines each: name, address, postal code
            // with city, NIP, comma-separated codes, comma-separated quantities and e-mail. In
            // "ABO,SRW" with "2,3", codes and quantities pair by position; the second company's
            // NIP is empty.
            File.WriteAllLines(stary, new[]
            {
                "Stały Klient SA", "Leśna 2", "30-001 Kraków", "7740001454", "ABO", "1", "biuro@staly.pl",
                "Nowa Firma", "Polna 5", "00-950 Warszawa", "", "ABO,SRW", "2,3", "nowa@firma.pl",
            }, System.Text.Encoding.GetEncoding(1250));

            // ViewModelSource.Create builds the DevExpress proxy that implements ISupportServices;
            // registering KomunikatyVat captures the final report in Pokazane.
            var model = ViewModelSource.Create(() => new DrukSeryjnyFakturViewModel());
            var komunikaty = new KomunikatyVat();
            ((ISupportServices)model).ServiceContainer.RegisterService(komunikaty);

            foreach (var p in DrukSeryjnyScriptService.Wczytaj(stary))
                model.Pozycje.Add(p);
            string zapisany = Path.Combine(katalog, "abonenci2.scp");
            // The rows read from the old file are saved and read again, and the tuples, Lp
            // included, must come out identical.
            DrukSeryjnyScriptService.Zapisz(zapisany, model.Pozycje);
            var ponownie = DrukSeryjnyScriptService.Wczytaj(zapisany);
            Assert.Equal(model.Pozycje.Select(p => (p.Lp, p.NazwaFirmy, p.KodMiejscowosc, p.NIP, p.KodyTowarow, p.Ilosci, p.Email)),
                ponownie.Select(p => (p.Lp, p.NazwaFirmy, p.KodMiejscowosc, p.NIP, p.KodyTowarow, p.Ilosci, p.Email)));

            // The type selects the FV numbering, and the 2026 issue date supplies the year in the
            // number.
            model.TypDokumentuID = fvId;
            model.DataWystawienia = new DateTime(2026, 5, 4);
            model.WprowadzDoEwidencji();

            // A single message reports the number issued, here 2, and the rows receive numbers in
            // row order.
            Assert.Equal(string.Format(Desktop2.Properties.Resources.DrukSeryjnyFaktur_RaportWystawiono, 2), Assert.Single(komunikaty.Pokazane));
            Assert.Equal(new[] { "1/FV/2026", "2/FV/2026" }, model.Pozycje.Select(p => p.NumerWystawiony));
            using (var ctx = baza.Kontekst())
            {
                // Ordering by the numeric part puts the invoice from the first script row first.
                var faktury = ctx.Dokumenty.Include(d => d.Kotrahent).Include(d => d.PozycjeDokumentu).OrderBy(d => d.NumerAsInt).ToList();
                Assert.Equal(new[] { "Stały Klient SA", "Nowa Firma" }, faktury.Select(d => d.Kotrahent.Name));
                // The first row orders one ABO: 100 net at 23% gives 123 gross.
                Assert.Equal(123m, faktury[0].WartoscBrutto);
                // 2 × 100 netto + 3 × 10 netto = 230 netto, VAT 23% = 52,90.
                Assert.Equal(282.90m, faktury[1].WartoscBrutto);
                // Pozostalo equals the gross total, since issuing records no payment.
                Assert.Equal(282.90m, faktury[1].Pozostalo);
                Assert.Equal(new[] { "Abonament", "Serwis" }, faktury[1].PozycjeDokumentu.Select(p => p.NazwaPozycji).OrderBy(n => n));
                var nowa = faktury[1].Kotrahent;
                // "00-950 Warszawa" from the script is split into postal code and city on the new
                // contractor.
                Assert.Equal(("00-950", "Warszawa", "nowa@firma.pl"), (nowa.Code, nowa.City, nowa.Email));
                Assert.Equal(2, ctx.Kotrahenci.Count());
                // Two invoices issued from a start of 1 leave the counter at 3, the next number to
                // use.
                Assert.Equal(3, ctx.Numeracje.Single().NumeracjaOD);
            }
        }

        [Fact]
        public void Wiersz_z_nieznanymi_kodami_pominiety_bez_dokumentu_a_kolejny_wystawiony()
        {
            int fvId;
            using (var ctx = baza.Kontekst())
            {
                ctx.Podatnicy.Add(new Podatnik { Name = "Sprzedawca Sp. z o.o.", NIP = "5250001009" });
                ctx.Numeracje.RemoveRange(ctx.Numeracje); // w miejsce domyślnej numeracji NR/ROK
                var fv = ctx.TypyDokumentow.Single(t => t.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                ctx.Numeracje.Add(new Numeracja { TypDokumentu = fv, NumeracjaOD = 1, TypNumeracji = new TypNumeracji { Name = "roczna", Format = "NR/SYMBOL/ROK" } });
                // Only ABO exists, so the code XXX in the first row matches nothing.
                ctx.Towary.Add(new Towar { Name = "Abonament", Symbol = "ABO", StawkaVATID = ctx.StawkiVAT.Single(s => s.Wartosc == 23).StawkaVATID, JednostkaMiaryID = ctx.JednostkiMiary.First().JednostkaMiaryID, CenaNettoA = 100m, CenaBruttoA = 123m });
                ctx.SaveChanges();
                fvId = fv.TypDokumentuID;
            }
            var model = ViewModelSource.Create(() => new DrukSeryjnyFakturViewModel());
            var komunikaty = new KomunikatyVat();
            ((ISupportServices)model).ServiceContainer.RegisterService(komunikaty);
            // Rows are added directly, without a script; the first row's only code is unknown.
            model.Pozycje.Add(new DrukSeryjnyPozycja { NazwaFirmy = "Bez Towaru", NIP = "1111111111", KodyTowarow = "XXX", Ilosci = "1" });
            model.Pozycje.Add(new DrukSeryjnyPozycja { NazwaFirmy = "Z Towarem", NIP = "2222222222", KodyTowarow = "ABO", Ilosci = "1" });
            model.TypDokumentuID = fvId;
            model.DataWystawienia = new DateTime(2026, 5, 4);

            model.WprowadzDoEwidencji();

            string raport = Assert.Single(komunikaty.Pokazane);
            // The report starts with the issued count, 1, and then lists the problems of the
            // skipped row.
            Assert.StartsWith(string.Format(Desktop2.Properties.Resources.DrukSeryjnyFaktur_RaportWystawiono, 1), raport);
            Assert.Contains("Bez Towaru: nieznany kod towaru 'XXX'.", raport);
            Assert.Contains("Bez Towaru: żaden kod towaru nie pasuje - dokument pominięty.", raport);
            using (var ctx = baza.Kontekst())
            {
                var faktura = ctx.Dokumenty.Include(d => d.Kotrahent).Single();
                Assert.Equal(("1/FV/2026", "Z Towarem"), (faktura.NumerDokumentu, faktura.Kotrahent.Name));
                // Firma spoza kartoteki jest dopisywana, zanim okaże się, że wiersz nie ma towarów.
                Assert.Equal(2, ctx.Kotrahenci.Count());
            }
        }

        [Fact]
        public void Zapisany_skrypt_z_ostatnia_firma_bez_emaila_wczytuje_sie_jak_zapisany()
        {
            string plik = Path.Combine(katalog, "bez-maila.scp");
            var pozycje = new[]
            {
                new DrukSeryjnyPozycja { NazwaFirmy = "Alfa", Adres = "Leśna 2", KodMiejscowosc = "30-001 Kraków", NIP = "7740001454", KodyTowarow = "ABO", Ilosci = "1", Email = "biuro@alfa.pl" },
                new DrukSeryjnyPozycja { NazwaFirmy = "Beta", Adres = "Polna 5", KodMiejscowosc = "00-950 Warszawa", NIP = "", KodyTowarow = "ABO", Ilosci = "2", Email = "" },
            };
            // The file ends with Beta's empty e-mail line. Reading it back must still give Beta
            // all seven fields, with the empty NIP and e-mail, compared without Lp.
            DrukSeryjnyScriptService.Zapisz(plik, pozycje);

            Assert.Equal(pozycje.Select(p => (p.NazwaFirmy, p.Adres, p.KodMiejscowosc, p.NIP, p.KodyTowarow, p.Ilosci, p.Email)),
                DrukSeryjnyScriptService.Wczytaj(plik).Select(p => (p.NazwaFirmy, p.Adres, p.KodMiejscowosc, p.NIP, p.KodyTowarow, p.Ilosci, p.Email)));
        }
    }
}
