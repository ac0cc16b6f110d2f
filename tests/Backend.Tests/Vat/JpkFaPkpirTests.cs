/*
 * Builds JPK_FA and JPK_PKPIR XML from test data and checks their headers, rows and control sums.
 * The same selected invoices also go through the KIR structured XML export. Invoices and the
 * taxpayer come from a DaneVat database. PKPIR events are built in memory and written to a
 * temporary file, which each test deletes in its finally block. One test checks that an invoice
 * with a VAT rate outside the schema stops JPK_FA before any XML is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Desktop2.Exporting;
using FakturaData;
using Xunit;

namespace Backend.Tests.Vat
{
    public class JpkFaPkpirTests
    {
        /// <summary>
        /// Schema namespaces for the two files. Each element lookup must be qualified with them,
        /// because a bare name does not match a namespaced element.
        /// </summary>
        private static readonly XNamespace Fa = "http://jpk.mf.gov.pl/wzor/2022/02/17/02171/";
        private static readonly XNamespace Pkpir = "http://jpk.mf.gov.pl/wzor/2016/03/09/03096/";

        [Fact]
        public void JpkFa_wybranych_faktur_ma_naglowki_wiersze_i_sumy_kontrolne()
        {
            using var dane = new DaneVat();
            // Two rows on one invoice: 100 net at 23% and 50 net exempt. The assertions below
            // trace 100 + 23 VAT + 50 = 173.00 into P_15, and expect P_19 to be "true" for this
            // invoice.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 10/2026", new DateTime(2026, 4, 2), "Odbiorca", "5260000001", ("23%", 100m), ("zw.", 50m));
            // NIP with a country prefix; the test expects P_5A to carry "DE" for this buyer.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 11/2026", new DateTime(2026, 4, 3), "Drugi", "DE123456789", ("8%", 10m));
            // Deliberately left out of the selection below, so its 999 must not appear in any sum;
            // BuildDocument only uses the list it is given.
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 12/2026", new DateTime(2026, 4, 4), "Pominięty", "5260000003", ("23%", 999m));
            var wybrane = dane.Dokumenty().Where(d => d.NumerDokumentu != "FV 12/2026").ToList();

            // Period is 1 to 30 April. The office code is passed as "147105", but the assertion at
            // KodUrzedu expects only its first four characters, "1471".
            var xml = JpkFaExportService.BuildDocument(wybrane, dane.Podatnik(), new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), 1, "147105").Root;

            Assert.Equal(Fa + "JPK", xml.Name);
            Assert.Equal("JPK_FA (4)", xml.Descendants(Fa + "KodFormularza").Single().Attribute("kodSystemowy").Value);
            Assert.Equal("1471", xml.Descendants(Fa + "KodUrzedu").Single().Value);
            var faktury = xml.Elements(Fa + "Faktura").ToList();
            Assert.Equal(new[] { "FV 10/2026", "FV 11/2026" }, faktury.Select(f => f.Element(Fa + "P_2A").Value));
            var pierwsza = faktury[0];
            Assert.Equal("100.00", pierwsza.Element(Fa + "P_13_1").Value);
            Assert.Equal("23.00", pierwsza.Element(Fa + "P_14_1").Value);
            Assert.Equal("50.00", pierwsza.Element(Fa + "P_13_7").Value);
            Assert.Equal("true", pierwsza.Element(Fa + "P_19").Value);
            Assert.Equal("173.00", pierwsza.Element(Fa + "P_15").Value);
            Assert.Equal("DE", faktury[1].Element(Fa + "P_5A").Value);
            Assert.Equal("2", xml.Element(Fa + "FakturaCtrl").Element(Fa + "LiczbaFaktur").Value);
            // Gross total of both invoices: 173.00 + (10 + 0.80 VAT at 8%) = 183.80.
            Assert.Equal("183.80", xml.Element(Fa + "FakturaCtrl").Element(Fa + "WartoscFaktur").Value);
            // Rows are listed invoice by invoice. Rate names are written without the "%" or the
            // trailing dot: "23%" becomes "23" and "zw." becomes "zw".
            Assert.Equal(new[] { "23", "zw", "8" }, xml.Elements(Fa + "FakturaWiersz").Select(w => w.Element(Fa + "P_12").Value));
            Assert.Equal("3", xml.Element(Fa + "FakturaWierszCtrl").Element(Fa + "LiczbaWierszyFaktur").Value);
            // Net total of all three rows: 100 + 50 + 10 = 160.00.
            Assert.Equal("160.00", xml.Element(Fa + "FakturaWierszCtrl").Element(Fa + "WartoscWierszyFaktur").Value);

            // Ten sam wybór jako XML KIR (lista dokumentów: KIR → zaznaczone).
            string plik = Path.Combine(Path.GetTempPath(), "kir-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // Same two documents, written to a file; the method reports success with true.
                Assert.True(StructuredXmlExportService.ExportDokumentyKIR(wybrane, plik));
                var kir = XDocument.Load(plik).Root;
                Assert.Equal("KIR", kir.Attribute("format").Value);
                Assert.Equal(new[] { "FV 10/2026", "FV 11/2026" }, kir.Elements("Dokument").Select(d => d.Element("Numer").Value));
                var kirPierwszy = kir.Elements("Dokument").First();
                // KIR sums the first invoice per document: net 100 + 50 = 150.00, VAT 23.00, gross
                // 173.00.
                Assert.Equal(("Odbiorca", "150.00", "23.00", "173.00"), (kirPierwszy.Element("Kontrahent").Element("Nazwa").Value,
                    kirPierwszy.Element("Netto").Value, kirPierwszy.Element("VAT").Value, kirPierwszy.Element("Brutto").Value));
                // Unlike P_12 in JPK_FA, KIR keeps the rate names exactly as stored.
                Assert.Equal(new[] { "23%", "zw." }, kirPierwszy.Element("Pozycje").Elements("Pozycja").Select(p => p.Element("Stawka").Value));
            }
            finally
            {
                File.Delete(plik);
            }
        }

        [Fact]
        public void JpkFa_ze_stawka_spoza_schematu_jest_odrzucany_przed_budowa_pliku()
        {
            using var dane = new DaneVat();
            using (var ctx = dane.Kontekst())
            {
                // Adds a 6% rate that borrows the rate kind of the first existing rate, so only
                // its name and value are new.
                ctx.StawkiVAT.Add(new StawkaVAT { Name = "6%", Wartosc = 6.0, RodzajStawkiVATID = ctx.StawkiVAT.First().RodzajStawkiVATID });
                ctx.SaveChanges();
            }
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 13/2026", new DateTime(2026, 4, 2), "Odbiorca", "5260000001", ("6%", 100m));

            // The rate is rejected with InvalidOperationException, and the message names the
            // offending rate.
            var ex = Assert.Throws<InvalidOperationException>(() =>
                JpkFaExportService.BuildDocument(dane.Dokumenty(), dane.Podatnik(), new DateTime(2026, 4, 1), new DateTime(2026, 4, 30), 1, "1471"));
            Assert.Contains("stawka VAT 6%", ex.Message);
        }

        [Fact]
        public void JpkPkpir_roku_zapisuje_wiersze_ksiegi_i_sume_przychodow()
        {
            using var dane = new DaneVat();
            // Events are given out of LP order (2, then 1), and the output is expected sorted by
            // K_1.
            var zdarzenia = new[]
            {
                new ZdarzenieGospodarcze { LP = 2, DataZdarzenia = new DateTime(2026, 2, 1), NrDowoduKsiegowego = "FZ 1", NazwaFirmy = "Dostawca", OpisZdarzenia = "Zakup", ZakupTowarowHandlowych = 300m, PozostaleWydatki = 40m, Wynagrodzenie = 10m },
                new ZdarzenieGospodarcze { LP = 1, DataZdarzenia = new DateTime(2026, 1, 15), NrDowoduKsiegowego = "FV 1", NazwaFirmy = "Odbiorca", AdresFirmy = "Długa 5", OpisZdarzenia = "Sprzedaż", WartSprzedanychTowarow = 1000.10m, PozostalePrzychody = 20m },
            };
            string plik = Path.Combine(Path.GetTempPath(), "jpk-pkpir-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // Year 2026 is passed as the period, so the header spans 2026-01-01 to 2026-12-31.
                Assert.True(JpkPkpirExportService.Export(zdarzenia, dane.Podatnik(), 2026, 1, "1471", plik));
                var xml = XDocument.Load(plik).Root;

                Assert.Equal("JPK_PKPIR (2)", xml.Descendants(Pkpir + "KodFormularza").Single().Attribute("kodSystemowy").Value);
                Assert.Equal("2026-01-01", xml.Descendants(Pkpir + "DataOd").Single().Value);
                Assert.Equal("2026-12-31", xml.Descendants(Pkpir + "DataDo").Single().Value);
                var wiersze = xml.Elements(Pkpir + "PKPIRWiersz").ToList();
                Assert.Equal(new[] { "1", "2" }, wiersze.Select(w => w.Element(Pkpir + "K_1").Value));
                // Revenue of the first row: 1000.10 sales + 20 other revenue = 1020.10.
                Assert.Equal("1020.10", wiersze[0].Element(Pkpir + "K_9").Value);
                // The second event has no AdresFirmy set, and K_5 is expected to be absent from
                // its row rather than empty.
                Assert.Null(wiersze[1].Element(Pkpir + "K_5"));
                Assert.Equal("300.00", wiersze[1].Element(Pkpir + "K_10").Value);
                // 40 other expenses + 10 wages = 50.00; the 300 goods purchase sits separately in
                // K_10.
                Assert.Equal("50.00", wiersze[1].Element(Pkpir + "K_14").Value);
                Assert.Equal("2", xml.Element(Pkpir + "PKPIRCtrl").Element(Pkpir + "LiczbaWierszy").Value);
                // Only the first row has revenue, so the control sum equals its 1020.10.
                Assert.Equal("1020.10", xml.Element(Pkpir + "PKPIRCtrl").Element(Pkpir + "SumaPrzychodow").Value);
                // A blank output path makes Export return false instead of throwing.
                Assert.False(JpkPkpirExportService.Export(zdarzenia, dane.Podatnik(), 2026, 1, "1471", " "));
            }
            finally
            {
                File.Delete(plik);
            }
        }
    }
}
