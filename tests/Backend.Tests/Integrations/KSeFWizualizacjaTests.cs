/*
 * Checks that the KSeF invoice view is built as HTML from an in-memory invoice and a fixed seller,
 * and that the verification link appears only when the invoice carries a KSeF number. Each test
 * passes the result of Faktura and Sprzedawca straight to KSeFVisualizationService.BuildHtml and
 * only searches the returned string, so no database is involved.
 */
using System;
using System.Text;
using Backend.Tests.Start;
using Desktop2.Integrations.KSeF;
using FakturaData;
using Xunit;

namespace Backend.Tests.Integrations
{
    /// <summary>
    /// Wizualizacja faktury KSeF (XML FA(3) programu przez arkusz XSLT) z numerem KSeF i linkiem
    /// weryfikacyjnym (kod QR).
    /// </summary>
    [Collection(StanGlobalny.Nazwa)]
    public sealed class KSeFWizualizacjaTests : IDisposable
    {
        private readonly UstawieniaTestowe ustawienia = new UstawieniaTestowe();

        public KSeFWizualizacjaTests()
        {
            // Code-page encodings are registered the way the program does it at startup, so the
            // visualization runs under the same encoding setup as in the application.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public void Dispose() => ustawienia.Dispose();

        /// <summary>
        /// The single line is self-consistent: 100 net plus 23 VAT gives 123 gross, which matches
        /// the document gross, so only the KSeF number differs between the tests.
        /// </summary>
        private static Dokument Faktura(string numerKSeF)
        {
            var dok = new Dokument
            {
                NumerDokumentu = "FV 9/2026",
                NumerKSeF = numerKSeF,
                DataWystawienia = new DateTime(2026, 11, 20),
                TypDokumentu = new TypDokumentu { TypyDokumentowEnum = TypyDokumentowEnum.FVSprzedaz, Name = "Faktura VAT" },
                Kotrahent = new Kotrahent { Name = "Odbiorca S.A.", NIP = "7740001454", Adress = "ul. Krótka 2", Code = "30-001", City = "Kraków" },
                NazwaNabywcy = "Odbiorca S.A.",
                NIPNabywcy = "7740001454",
                WartoscBrutto = 123m
            };
            dok.PozycjeDokumentu.Add(new PozycjaDokumentu
            {
                NazwaPozycji = "Usługa", Ilosc = 1, CenaNetto = 100m, CenaBrutto = 123m, WartoscNetto = 100m, KwotaVAT = 23m, WartoscBrutto = 123m,
                JM = "szt", StawkaVATNazwa = "23%", StawkaVATWartosc = 23
            });
            return dok;
        }

        private static Podatnik Sprzedawca()
            => new Podatnik { Name = "Nasza Firma Sp. z o.o.", NIP = "5260250995", Adress = "ul. Główna 1", Code = "00-950", City = "Warszawa" };

        [Fact]
        public void Wizualizacja_wyslanej_faktury_ma_numer_KSeF_i_link_weryfikacyjny_srodowiska()
        {
            // The asserted link prefix is built from the seller NIP and the issue date in
            // day-month-year form, so changing Sprzedawca's NIP or the invoice date means changing
            // that expected prefix as well.
            string html = KSeFVisualizationService.BuildHtml(Faktura("5260250995-20261120-0A1B2C3D4E5F-7A"), Sprzedawca());

            Assert.Contains("FV 9/2026", html);
            Assert.Contains("Odbiorca S.A.", html);
            Assert.Contains("5260250995-20261120-0A1B2C3D4E5F-7A", html);
            Assert.Contains("https://qr-test.ksef.mf.gov.pl/invoice/5260250995/20-11-2026/", html);
        }

        [Fact]
        public void Wizualizacja_bez_numeru_KSeF_nie_ma_linku_weryfikacyjnego()
        {
            // With a null KSeF number the document must still render with its number, but no
            // verification path may appear anywhere in the HTML.
            string html = KSeFVisualizationService.BuildHtml(Faktura(null), Sprzedawca());

            Assert.Contains("FV 9/2026", html);
            Assert.DoesNotContain("ksef.mf.gov.pl/invoice", html);
        }
    }
}
