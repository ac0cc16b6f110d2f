/*
 * Builds a JPK_PKPIR XML file covering one calendar year from a set of ledger entries carrying
 * revenue and expense amounts, then saves it to the given path. Export sorts the entries and adds
 * the header and subject blocks. It then writes one row element per entry and closes with a
 * control element holding the row count and the revenue total. CreatePkpirWiersz maps each entry
 * to columns K_1 to K_15. RazemPrzychody feeds both the per-row K_9 and the running total, so the
 * two agree.
 */
using FakturaData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Desktop2.Exporting
{
    internal static class JpkPkpirExportService
    {
        private static readonly XNamespace Tns =
            "http://jpk.mf.gov.pl/wzor/2016/03/09/03096/";

        private static readonly XNamespace Etd =
            "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/";

        /// <summary>
        /// Returns false without writing when the path is blank, and true after a successful save;
        /// save errors propagate. A year outside 1–9999 makes the DateTime constructor throw before
        /// anything is built.
        /// </summary>
        public static bool Export(
            IEnumerable<ZdarzenieGospodarcze> zdarzenia,
            Podatnik podatnik,
            int rok,
            int celZlozenia,
            string kodUrzedu,
            string sciezkaPliku)
        {
            if (string.IsNullOrWhiteSpace(sciezkaPliku))
                return false;

            var dataOd = new DateTime(rok, 1, 1);
            var dataDo = new DateTime(rok, 12, 31);

            // Entries are ordered by event date, then by LP, so rows come out in that order even
            // if the input is unsorted. A null input yields a file with no rows and a control
            // count of 0.
            var lista = (zdarzenia ?? Enumerable.Empty<ZdarzenieGospodarcze>())
                .OrderBy(z => z.DataZdarzenia)
                .ThenBy(z => z.LP)
                .ToList();

            var root = new XElement(Tns + "JPK",
                new XAttribute(XNamespace.Xmlns + "tns", Tns.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "etd", Etd.NamespaceName),

                CreateNaglowek(rok, dataOd, dataDo, celZlozenia, kodUrzedu),
                CreatePodmiot(podatnik)
            );

            // Accumulated unrounded and rounded once in the control element: entries with revenue
            // 100.00 and 250.50 give SumaPrzychodow 350.50.
            decimal sumaPrzychodow = 0;

            foreach (var z in lista)
            {
                root.Add(CreatePkpirWiersz(z));
                sumaPrzychodow += RazemPrzychody(z);
            }
            root.Add(CreatePkpirCtrl(lista.Count, sumaPrzychodow));

            var doc = new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                root
            );

            doc.Save(sciezkaPliku);
            return true;
        }

        private static XElement CreateNaglowek(
            int rok,
            DateTime dataOd,
            DateTime dataDo,
            int celZlozenia,
            string kodUrzedu)
        {
            // Same header layout as the warehouse export, but with variant 2 and a period that
            // always spans the full year.
            return new XElement(Tns + "Naglowek",
                new XElement(Tns + "KodFormularza",
                    new XAttribute("kodSystemowy", "JPK_PKPIR (2)"),
                    new XAttribute("wersjaSchemy", "1-0"),
                    "JPK_PKPIR"),

                new XElement(Tns + "WariantFormularza", 2),
                new XElement(Tns + "CelZlozenia", celZlozenia),
                 new XElement(Tns + "DataWytworzeniaJPK", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)),
                new XElement(Tns + "DataOd", dataOd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                new XElement(Tns + "DataDo", dataDo.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                new XElement(Tns + "DomyslnyKodWaluty", "PLN"),
                new XElement(Tns + "KodUrzedu", (kodUrzedu ?? "").Length >= 4
    ? kodUrzedu.Substring(0, 4)
    : (kodUrzedu ?? ""))
            );
        }

        private static XElement CreatePodmiot(Podatnik podatnik)
        {
            var nip = CleanNip(podatnik?.NIP);
            var nazwa = podatnik?.Name ?? "";

            var identyfikator = new XElement(Tns + "IdentyfikatorPodmiotu",
                new XElement(Etd + "NIP", string.IsNullOrWhiteSpace(nip) ? "BRAK" : nip),
                new XElement(Etd + "PelnaNazwa", nazwa)
            );

            if (!string.IsNullOrWhiteSpace(podatnik?.Regon))
                identyfikator.Add(new XElement(Etd + "REGON", podatnik.Regon.Trim()));

            var adres = new XElement(Tns + "AdresPodmiotu",
                new XElement(Etd + "KodKraju", "PL")
            );

            AddIfNotEmpty(adres, Etd + "Wojewodztwo", podatnik?.Wojewodztwo?.Name);
            AddIfNotEmpty(adres, Etd + "Powiat", podatnik?.Powiat);
            AddIfNotEmpty(adres, Etd + "Gmina", podatnik?.Gmina);
            AddIfNotEmpty(adres, Etd + "Ulica", podatnik?.Adress);
            AddIfNotEmpty(adres, Etd + "NrDomu", podatnik?.NrDomu);
            AddIfNotEmpty(adres, Etd + "NrLokalu", podatnik?.NrLokalu);
            AddIfNotEmpty(adres, Etd + "Miejscowosc", podatnik?.City);
            AddIfNotEmpty(adres, Etd + "KodPocztowy", podatnik?.Code);
            AddIfNotEmpty(adres, Etd + "Poczta", podatnik?.Poczta);

            return new XElement(Tns + "Podmiot1", identyfikator, adres);
        }

        /// <summary>
        /// Every row is marked with typ G. Columns K_3 to K_6 are omitted when blank, while K_7 to
        /// K_15 are always written, as 0.00 when zero.
        /// </summary>
        private static XElement CreatePkpirWiersz(ZdarzenieGospodarcze z)
        {
            var el = new XElement(Tns + "PKPIRWiersz",
                new XAttribute("typ", "G"),

                new XElement(Tns + "K_1", z.LP.ToString(CultureInfo.InvariantCulture)),
                new XElement(Tns + "K_2", z.DataZdarzenia.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))
            );

            AddIfNotEmpty(el, Tns + "K_3", z.NrDowoduKsiegowego);
            AddIfNotEmpty(el, Tns + "K_4", z.NazwaFirmy);
            AddIfNotEmpty(el, Tns + "K_5", z.AdresFirmy);
            AddIfNotEmpty(el, Tns + "K_6", z.OpisZdarzenia);

            el.Add(new XElement(Tns + "K_7", Kwota(z.WartSprzedanychTowarow)));
            el.Add(new XElement(Tns + "K_8", Kwota(z.PozostalePrzychody)));
            // K_9 is the sum of K_7 and K_8: 1000.00 and 200.00 give 1200.00.
            el.Add(new XElement(Tns + "K_9", Kwota(RazemPrzychody(z))));

            el.Add(new XElement(Tns + "K_10", Kwota(z.ZakupTowarowHandlowych)));
            el.Add(new XElement(Tns + "K_11", Kwota(z.KosztyUboczneZakupu)));
            el.Add(new XElement(Tns + "K_12", Kwota(z.Wynagrodzenie)));
            el.Add(new XElement(Tns + "K_13", Kwota(z.PozostaleWydatki)));
            // K_14 comes from RazemWydatki, which adds wages and other expenses: 3000.00 and
            // 500.00 give 3500.00.
            el.Add(new XElement(Tns + "K_14", Kwota(RazemWydatki(z))));
            el.Add(new XElement(Tns + "K_15", Kwota(z.KolumnaWolna)));

            return el;
        }

        private static XElement CreatePkpirCtrl(int liczbaWierszy, decimal sumaPrzychodow)
        {
            return new XElement(Tns + "PKPIRCtrl",
                new XElement(Tns + "LiczbaWierszy", liczbaWierszy.ToString(CultureInfo.InvariantCulture)),
                new XElement(Tns + "SumaPrzychodow", Kwota(sumaPrzychodow))
            );
        }

        private static decimal RazemPrzychody(ZdarzenieGospodarcze z)
            => z.WartSprzedanychTowarow + z.PozostalePrzychody;

        private static decimal RazemWydatki(ZdarzenieGospodarcze z)
            => z.Wynagrodzenie + z.PozostaleWydatki;

        private static void AddIfNotEmpty(XElement parent, XName name, string? value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                parent.Add(new XElement(name, value.Trim()));
        }

        private static string Kwota(decimal value)
            => Math.Round(value, 2).ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>
        /// Removes dashes, spaces and every "PL", and returns an empty string for blank input,
        /// which CreatePodmiot then writes as BRAK.
        /// </summary>
        private static string CleanNip(string? nip)
        {
            if (string.IsNullOrWhiteSpace(nip))
                return "";

            return nip
                .Replace("-", "")
                .Replace(" ", "")
                .Replace("PL", "")
                .Trim();
        }
    }
}
