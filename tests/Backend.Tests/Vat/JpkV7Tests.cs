/*
 * Tests of the JPK_V7 export. Each test seeds sales and purchase documents through DaneVat and
 * turns them into register rows with JpkV7M3RowBuilder.Build. It then checks the rows, the
 * declaration totals from ComputeDeklaracja, or the XML from BuildDocument or Export. Where
 * JpkV7MExportService.ComputeDeklaracja computes the same fields straight from the documents, the
 * tests assert that both paths agree. Each test builds its own DaneVat in a using declaration.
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
    public class JpkV7Tests
    {
        /// <summary>
        /// XML namespaces of the monthly (M) and quarterly (K) schema variants; element lookups
        /// only match when qualified with the namespace of the variant that was built.
        /// </summary>
        private static readonly XNamespace TnsM = "http://crd.gov.pl/wzor/2025/12/19/14090/";
        private static readonly XNamespace TnsK = "http://crd.gov.pl/wzor/2025/12/19/14089/";

        /// <summary>
        /// Shared data for three tests: a sales invoice with a 23% line of 1000 net and an 8% line
        /// of 200 net, marked GTU_06 and TP, and a purchase invoice of 400 net at 23% with only
        /// half its VAT deductible. The lambdas set document flags, and the trailing tuples give
        /// rate and net amount per line.
        /// </summary>
        private static DaneVat Dane()
        {
            var dane = new DaneVat();
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 1/03/2026", new DateTime(2026, 3, 5), "Odbiorca Sp. z o.o.", "5260000001",
                d => { d.GTU_06 = true; d.OznTP = true; }, ("23%", 1000m), ("8%", 200m));
            dane.Dokument(TypyDokumentowEnum.FVZakup, "FZ 7/2026", new DateTime(2026, 3, 10), "Dostawca S.A.", "PL 527-000-00-02",
                d => d.Odliczenie50VAT = true, ("23%", 400m));
            return dane;
        }

        /// <summary>
        /// Reads one declaration field as a decimal; Single fails the test when the field is
        /// missing or appears more than once.
        /// </summary>
        private static decimal Pole(XElement deklaracja, XNamespace tns, string pole)
            => decimal.Parse(deklaracja.Descendants(tns + pole).Single().Value);

        [Fact]
        public void JpkV7M_z_dokumentow_miesiaca_daje_wiersze_deklaracje_VAT7_i_plik()
        {
            using var dane = Dane();
            var wiersze = JpkV7M3RowBuilder.Build(dane.Dokumenty(), false);
            // A GUID in the temp file name keeps runs from sharing a file, and the finally block
            // deletes it even when an assertion fails.
            string plik = Path.Combine(Path.GetTempPath(), "jpk-v7m-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                // Writes the file and also returns the computed declaration in wynik, which is
                // compared with the XML below.
                JpkV7M3ExportService.Export(wiersze, dane.Podatnik(), 2026, 3, 1, "1471", false, false, null, null, plik, out var wynik);
                var xml = XDocument.Load(plik).Root;

                Assert.Equal(TnsM + "JPK", xml.Name);
                Assert.Equal("JPK_V7M (3)", xml.Element(TnsM + "Naglowek").Element(TnsM + "KodFormularza").Attribute("kodSystemowy").Value);
                Assert.Equal("3", xml.Element(TnsM + "Naglowek").Element(TnsM + "Miesiac").Value);
                Assert.Equal("5250000000", xml.Descendants(TnsM + "NIP").First().Value);
                var dekl = xml.Element(TnsM + "Deklaracja");
                Assert.Equal("VAT-7 (23)", dekl.Descendants(TnsM + "KodFormularzaDekl").Single().Attribute("kodSystemowy").Value);
                // Sprzedaż 23% i 8%, zakup 23% z odliczeniem połowy VAT (92 -> 46).
                Assert.Equal(1000m, Pole(dekl, TnsM, "P_19"));
                // 230 is 23% of 1000; P_17 and P_18 below are the 8% base of 200 and its tax of
                // 16.
                Assert.Equal(230m, Pole(dekl, TnsM, "P_20"));
                Assert.Equal(200m, Pole(dekl, TnsM, "P_17"));
                Assert.Equal(16m, Pole(dekl, TnsM, "P_18"));
                // P_37 sums the bases, 1000 + 200, and P_38 sums the output tax, 230 + 16.
                Assert.Equal(1200m, Pole(dekl, TnsM, "P_37"));
                Assert.Equal(246m, Pole(dekl, TnsM, "P_38"));
                // The purchase base of 400 at 23% carries 92 of tax, of which half, 46, is
                // deducted; P_48 is the total deductible tax, here only that 46.
                Assert.Equal(400m, Pole(dekl, TnsM, "P_42"));
                Assert.Equal(46m, Pole(dekl, TnsM, "P_43"));
                Assert.Equal(46m, Pole(dekl, TnsM, "P_48"));
                // P_51 is 246 - 46 = 200, and the returned wynik must hold the same value.
                Assert.Equal(200m, Pole(dekl, TnsM, "P_51"));
                Assert.Equal(200m, wynik.Pozycje.Single(p => p.Key == "P_51").Value);

                var sprzedaz = xml.Descendants(TnsM + "SprzedazWiersz").Single();
                // Invoice flags are written as "1" and amounts with two decimals and a dot
                // separator.
                Assert.Equal("FV 1/03/2026", sprzedaz.Element(TnsM + "DowodSprzedazy").Value);
                Assert.Equal("1", sprzedaz.Element(TnsM + "GTU_06").Value);
                Assert.Equal("1", sprzedaz.Element(TnsM + "TP").Value);
                Assert.Equal("1000.00", sprzedaz.Element(TnsM + "K_19").Value);
                var zakup = xml.Descendants(TnsM + "ZakupWiersz").Single();
                // The supplier number, entered with a country prefix, dashes and spaces, is
                // written as bare digits.
                Assert.Equal("5270000002", zakup.Element(TnsM + "NrDostawcy").Value);
                Assert.Equal("46.00", zakup.Element(TnsM + "K_43").Value);
                // The control sums repeat the output tax of 246 and the deductible tax of 46.
                Assert.Equal("246.00", xml.Descendants(TnsM + "PodatekNalezny").Single().Value);
                Assert.Equal("46.00", xml.Descendants(TnsM + "PodatekNaliczony").Single().Value);
            }
            finally
            {
                File.Delete(plik);
            }
        }

        [Fact]
        public void Korekta_faktury_daje_P_68_i_P_69_z_roznicy_pozycji()
        {
            using var dane = new DaneVat();
            // Dokument returns the saved document's id, which is used to find its line.
            int idFaktury = dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 5/03/2026", new DateTime(2026, 3, 2), "Odbiorca", "5260000001", ("23%", 1000m));
            int idPozycji;
            // The line's id only exists after the invoice is saved, so it is read back through a
            // new context.
            using (var ctx = dane.Kontekst())
                idPozycji = ctx.PozycjeDokumentu.Single(p => p.DokumentID == idFaktury).PozycjaDokumentuID;
            // The correction's single line points at the invoice line through OryginalnaPozycjaID,
            // so the row builder can take the difference between the two.
            dane.Dokument(TypyDokumentowEnum.FKorekta, "KOR 1/03/2026", new DateTime(2026, 3, 20), "Odbiorca", "5260000001",
                d => d.PozycjeDokumentu.Single().OryginalnaPozycjaID = idPozycji, ("23%", 800m));

            var wiersze = JpkV7M3RowBuilder.Build(dane.Dokumenty(), false);
            var korekta = wiersze.Single(w => w.NumerFaktury == "KOR 1/03/2026");
            // Reducing 1000 to 800 gives -200 net and -200 × 23% = -46 VAT, while K_19 holds the
            // corrected 800 and K_27 stays unset.
            Assert.Equal((-200m, -46m), (korekta.Korekta68Netto, korekta.Korekta69Vat));
            Assert.Equal(800m, korekta.Kwota("K_19"));
            Assert.False(korekta.GetFlag("K_27"));

            // The declaration carries the row's differences into P_68 and P_69 unchanged.
            JpkV7M3ExportService.ComputeDeklaracja(wiersze, false, 3, null, out var wynik);
            Assert.Equal(-200m, wynik.Pozycje.Single(p => p.Key == "P_68").Value);
            Assert.Equal(-46m, wynik.Pozycje.Single(p => p.Key == "P_69").Value);
        }

        [Fact]
        public void Korekta_faktury_w_gore_nie_daje_ujemnych_P_68_i_P_69()
        {
            using var dane = new DaneVat();
            int idFaktury = dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 6/03/2026", new DateTime(2026, 3, 2), "Odbiorca", "5260000001", ("23%", 1000m));
            int idPozycji;
            using (var ctx = dane.Kontekst())
                idPozycji = ctx.PozycjeDokumentu.Single(p => p.DokumentID == idFaktury).PozycjaDokumentuID;
            dane.Dokument(TypyDokumentowEnum.FKorekta, "KOR 2/03/2026", new DateTime(2026, 3, 20), "Odbiorca", "5260000001",
                d => d.PozycjeDokumentu.Single().OryginalnaPozycjaID = idPozycji, ("23%", 1200m));

            // Raising the line from 1000 to 1200 would give +200 and +46, yet both calculation
            // paths must leave P_68 and P_69 at zero.
            JpkV7M3ExportService.ComputeDeklaracja(JpkV7M3RowBuilder.Build(dane.Dokumenty(), false), false, 3, null, out var wynik);
            JpkV7MExportService.ComputeDeklaracja(dane.Dokumenty(), 2026, 3, 1, null, out var wynikMenu);
            foreach (var d in new[] { wynik, wynikMenu })
            {
                var pola = d.Pozycje.ToDictionary(p => p.Key, p => p.Value);
                Assert.Equal((0m, 0m), (pola["P_68"], pola["P_69"]));
            }
        }

        [Fact]
        public void Nadwyzka_podatku_naliczonego_idzie_do_P_53_a_P_51_zostaje_zerem()
        {
            using var dane = new DaneVat();
            dane.Dokument(TypyDokumentowEnum.FVSprzedaz, "FV 9/03/2026", new DateTime(2026, 3, 2), "Odbiorca", "5260000001", ("23%", 100m));
            dane.Dokument(TypyDokumentowEnum.FVZakup, "FZ 9/03/2026", new DateTime(2026, 3, 3), "Dostawca", "5270000002", ("23%", 1000m));

            // Output tax of 23 (23% of 100) meets deductible tax of 230 (23% of 1000). P_51 stays
            // at zero instead of going negative, and the difference of 207 goes to P_53.
            var xml = JpkV7M3ExportService.BuildDocument(JpkV7M3RowBuilder.Build(dane.Dokumenty(), false), dane.Podatnik(), 2026, 3, 1, "1471", false, false, null, null, out _).Root;
            var dekl = xml.Element(TnsM + "Deklaracja");
            Assert.Equal(23m, Pole(dekl, TnsM, "P_38"));
            Assert.Equal(230m, Pole(dekl, TnsM, "P_48"));
            Assert.Equal(0m, Pole(dekl, TnsM, "P_51"));
            Assert.Equal(207m, Pole(dekl, TnsM, "P_53"));
        }

        [Fact]
        public void WDT_idzie_do_K_21_eksport_do_K_22_a_faktura_RR_do_zakupow()
        {
            using var dane = new DaneVat();
            // The intra-EU supply and the export are both at 0%, and the RR invoice must land
            // among purchases.
            dane.Dokument(TypyDokumentowEnum.FWDT, "WDT 1/03/2026", new DateTime(2026, 3, 4), "Kunde GmbH", "DE123456789", ("0%", 1000m));
            dane.Dokument(TypyDokumentowEnum.Feksportowa, "EXP 1/03/2026", new DateTime(2026, 3, 6), "Client Ltd", "GB123456789", ("0%", 300m));
            dane.Dokument(TypyDokumentowEnum.FRR, "RR 1/03/2026", new DateTime(2026, 3, 8), "Rolnik", "5270000003", ("8%", 50m));

            var wiersze = JpkV7M3RowBuilder.Build(dane.Dokumenty(), false);
            var wdt = wiersze.Single(w => w.NumerFaktury == "WDT 1/03/2026");
            // The intra-EU supply fills only K_21; K_11 and K_23 stay at zero.
            Assert.Equal((1000m, 0m, 0m), (wdt.Kwota("K_21"), wdt.Kwota("K_11"), wdt.Kwota("K_23")));
            Assert.Equal(300m, wiersze.Single(w => w.NumerFaktury == "EXP 1/03/2026").Kwota("K_22"));
            var rr = wiersze.Single(w => w.NumerFaktury == "RR 1/03/2026");
            // The RR invoice becomes a purchase row with document type VAT_RR and its 50 net in
            // K_42.
            Assert.Equal((true, "VAT_RR", 50m), (rr.IsZakup, rr.DokumentZakupu, rr.Kwota("K_42")));
            JpkV7M3ExportService.ComputeDeklaracja(wiersze, false, 3, null, out var wynik);
            // Podgląd VAT-7 z menu głównego liczy te same pola wprost z dokumentów.
            JpkV7MExportService.ComputeDeklaracja(dane.Dokumenty(), 2026, 3, 1, null, out var wynikMenu);
            // Both paths must agree on all five fields.
            foreach (var d in new[] { wynik, wynikMenu })
            {
                var pola = d.Pozycje.ToDictionary(p => p.Key, p => p.Value);
                Assert.Equal((1000m, 300m, 0m, 0m, 50m), (pola["P_21"], pola["P_22"], pola["P_11"], pola["P_23"], pola["P_42"]));
            }
        }

        [Fact]
        public void Suma_kontrolna_sprzedazy_pomija_kwote_odznaczona_w_oknie_parametrow()
        {
            using var dane = Dane();
            var wiersze = JpkV7M3RowBuilder.Build(dane.Dokumenty(), false);
            // Unchecking K_18, the 8% tax of 16, on the sales row removes it from the sums, so
            // P_38 and the control sum become 230 instead of 246.
            wiersze.Single(w => !w.IsZakup).SetFlag("K_18", false);

            var xml = JpkV7M3ExportService.BuildDocument(wiersze, dane.Podatnik(), 2026, 3, 1, "1471", false, false, null, null, out _).Root;
            Assert.Equal(230m, Pole(xml.Element(TnsM + "Deklaracja"), TnsM, "P_38"));
            Assert.Equal("230.00", xml.Descendants(TnsM + "PodatekNalezny").Single().Value);
        }

        [Fact]
        public void Faktura_proforma_nie_trafia_do_ewidencji_ani_deklaracji()
        {
            using var dane = new DaneVat();
            dane.Dokument(TypyDokumentowEnum.FVProforma, "PF 1/03/2026", new DateTime(2026, 3, 2), "Odbiorca", "5260000001", ("23%", 1000m));

            // A pro forma produces no register row, and the document-based path also leaves P_19
            // at zero.
            Assert.Empty(JpkV7M3RowBuilder.Build(dane.Dokumenty(), false));
            JpkV7MExportService.ComputeDeklaracja(dane.Dokumenty(), 2026, 3, 1, null, out var wynik);
            Assert.Equal(0m, wynik.Pozycje.Single(p => p.Key == "P_19").Value);
        }

        [Fact]
        public void JpkV7K_deklaracja_VAT7K_tylko_w_ostatnim_miesiacu_kwartalu()
        {
            using var dane = Dane();
            var wiersze = JpkV7M3RowBuilder.Build(dane.Dokumenty(), false);

            // Passing true for this flag selects the quarterly JPK_V7K variant, with the TnsK
            // namespace and the VAT-7K declaration.
            var marzec = JpkV7M3ExportService.BuildDocument(wiersze, dane.Podatnik(), 2026, 3, 1, "1471", true, false, null, null, out var wynik).Root;
            Assert.Equal(TnsK + "JPK", marzec.Name);
            Assert.Equal("JPK_V7K (3)", marzec.Descendants(TnsK + "KodFormularza").Single().Attribute("kodSystemowy").Value);
            var dekl = marzec.Element(TnsK + "Deklaracja");
            Assert.Equal("VAT-7K (17)", dekl.Descendants(TnsK + "KodFormularzaDekl").Single().Attribute("kodSystemowy").Value);
            // Month 3 closes the first quarter, so the declaration is present and P_51 matches the
            // monthly case of 200.
            Assert.Equal("1", dekl.Descendants(TnsK + "Kwartal").Single().Value);
            Assert.Equal(200m, Pole(dekl, TnsK, "P_51"));
            Assert.NotNull(wynik);

            // W miesiącu, który nie zamyka kwartału, plik ma tylko ewidencję tego miesiąca.
            var luty = JpkV7M3ExportService.BuildDocument(wiersze, dane.Podatnik(), 2026, 2, 1, "1471", true, false, null, null, out var wynikLuty).Root;
            // All rows fall in month 3, so the file for month 2 has no declaration, a null wynik
            // and zero sales rows.
            Assert.Null(luty.Element(TnsK + "Deklaracja"));
            Assert.Null(wynikLuty);
            Assert.Empty(luty.Descendants(TnsK + "SprzedazWiersz"));
            Assert.Equal("0", luty.Descendants(TnsK + "LiczbaWierszySprzedazy").Single().Value);
        }
    }
}
