/*
 * Builds a JPK_MAG warehouse XML file from a set of warehouse documents and the taxpayer's data,
 * then saves it to the given path. Export assembles the root with a header block and a subject
 * block. It then splits the documents by type into PZ, WZ, RW and MM sections, in that fixed
 * order, and each section is built by its own AddSekcja method. Each section holds one summary
 * element per document, then one row element per document line, then a control element with the
 * document count and the total value. All values pass through the small helpers at the bottom,
 * which derive line values from quantity times net price and format numbers and dates with the
 * invariant culture.
 */
using FakturaData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Desktop2.Exporting
{
    internal static class JpkMagExportService
    {
        /// <summary>
        /// Target namespace of the form; the root, the header and all section elements use it,
        /// bound to the tns prefix.
        /// </summary>
        private static readonly XNamespace Tns =
            "http://jpk.mf.gov.pl/wzor/2016/03/09/03093/";

        /// <summary>
        /// Namespace for the shared definition types; the NIP, name, REGON and address parts of the
        /// subject use it under the etd prefix.
        /// </summary>
        private static readonly XNamespace Etd =
            "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2016/01/25/eD/DefinicjeTypy/";

        /// <summary>
        /// Returns false without writing anything when the path is blank; otherwise it returns true
        /// once the file is saved, and any error raised while saving propagates to the caller. A
        /// null document set gives a file with only the header and subject.
        /// </summary>
        public static bool Export(
            IEnumerable<DokumentMag> dokumenty,
            Podatnik podatnik,
            DateTime dataOd,
            DateTime dataDo,
            int celZlozenia,
            string kodUrzedu,
            string sciezkaPliku)
        {
            if (string.IsNullOrWhiteSpace(sciezkaPliku))
                return false;

            // Materialised once so the four type filters below all work on the same list instead
            // of enumerating the source four times.
            var lista = (dokumenty ?? Enumerable.Empty<DokumentMag>()).ToList();

            var root = new XElement(Tns + "JPK",
                new XAttribute(XNamespace.Xmlns + "tns", Tns.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "etd", Etd.NamespaceName),

                CreateNaglowek(dataOd, dataDo, celZlozenia, kodUrzedu),
                CreatePodmiot(podatnik)
            );

            // A section is added only if its type has documents; documents with no type, or with a
            // type other than these four, appear in no section.
            AddSekcjaPZ(root, FiltrujTyp(lista, TypyDokumentowEnum.PZ));
            AddSekcjaWZ(root, FiltrujTyp(lista, TypyDokumentowEnum.WZ));
            AddSekcjaRW(root, FiltrujTyp(lista, TypyDokumentowEnum.RW));
            AddSekcjaMM(root, FiltrujTyp(lista, TypyDokumentowEnum.MM));

            var doc = new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                root
            );

            // XDocument.Save creates the file or overwrites an existing one at this path.
            doc.Save(sciezkaPliku);
            return true;
        }

        /// <summary>
        /// Keeps documents of one type, skipping those whose type object is null, and orders them
        /// by issue date and then by number so a section's summary loop and row loop walk the
        /// documents in the same sequence.
        /// </summary>
        private static List<DokumentMag> FiltrujTyp(List<DokumentMag> dokumenty, TypyDokumentowEnum typ)
        {
            return dokumenty
                .Where(d => d.TypDokumentu != null && d.TypDokumentu.TypyDokumentowEnum == typ)
                .OrderBy(d => d.DataWystawienia)
                .ThenBy(d => d.NumerDokumentu)
                .ToList();
        }

        private static XElement CreateNaglowek(
            DateTime dataOd,
            DateTime dataDo,
            int celZlozenia,
            string kodUrzedu)
        {
            // The production timestamp is local time to the second, with no zone offset. The
            // office code is cut to its first four characters, so "12345" gives "1234"; a null
            // code gives an empty element.
            return new XElement(Tns + "Naglowek",
                new XElement(Tns + "KodFormularza",
                    new XAttribute("kodSystemowy", "JPK_MAG (1)"),
                    new XAttribute("wersjaSchemy", "1-0"),
                    "JPK_MAG"),

                new XElement(Tns + "WariantFormularza", 1),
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

        /// <summary>
        /// A NIP that is blank after cleaning is written as BRAK. REGON and each address part are
        /// added only when non-blank, so a null taxpayer yields an identifier with BRAK and an
        /// empty name, and an address holding only the country code.
        /// </summary>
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

            // The country code comes first and the optional parts are appended after it in the
            // order below, which fixes their order in the output.
            var adres = new XElement(Tns + "AdresPodmiotu", new XElement(Etd + "KodKraju", "PL"));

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
        /// Skips the section entirely when the list is empty. The first loop writes one summary per
        /// document and accumulates the unrounded total. The second loop then writes every line of
        /// every document, so all summaries precede all rows. The document issue date serves as
        /// both the document date and the receipt date.
        /// </summary>
        private static void AddSekcjaPZ(XElement root, List<DokumentMag> dokumenty)
        {
            if (dokumenty.Count == 0)
                return;

            var sekcja = new XElement(Tns + "PZ");
            decimal suma = 0;

            foreach (var d in dokumenty)
            {
                var wartosc = WartoscDokumentu(d);
                suma += wartosc;

                sekcja.Add(new XElement(Tns + "PZWartosc",
                    new XElement(Tns + "NumerPZ", d.NumerDokumentu ?? ""),
                    new XElement(Tns + "DataPZ", Data(d.DataWystawienia)),
                    new XElement(Tns + "WartoscPZ", Kwota(wartosc)),
                    new XElement(Tns + "DataOtrzymaniaPZ", Data(d.DataWystawienia)),
                    new XElement(Tns + "Dostawca", d.NazwaKontrahentaZMagazynu())
                ));
            }

            // Rows point back to their document through Numer2PZ, which carries the same number as
            // NumerPZ.
            foreach (var d in dokumenty)
            {
                foreach (var p in Pozycje(d))
                {
                    sekcja.Add(new XElement(Tns + "PZWiersz",
                        new XElement(Tns + "Numer2PZ", d.NumerDokumentu ?? ""),
                        new XElement(Tns + "KodTowaruPZ", KodTowaru(p)),
                        new XElement(Tns + "NazwaTowaruPZ", NazwaTowaru(p)),
                        new XElement(Tns + "IloscPrzyjetaPZ", Ilosc(p)),
                        new XElement(Tns + "JednostkaMiaryPZ", Jednostka(p)),
                        new XElement(Tns + "CenaJednPZ", Kwota(Cena(p))),
                        new XElement(Tns + "WartoscPozycjiPZ", Kwota(WartoscPozycji(p)))
                    ));
                }
            }

            // The total is the sum of unrounded document values, rounded once here; two documents
            // worth 10.50 and 4.25 give SumaPZ 14.75 and LiczbaPZ 2.
            sekcja.Add(new XElement(Tns + "PZCtrl",
                new XElement(Tns + "LiczbaPZ", dokumenty.Count),
                new XElement(Tns + "SumaPZ", Kwota(suma))
            ));

            root.Add(sekcja);
        }

        /// <summary>
        /// Same structure as the PZ section, with the counterparty written as the recipient and the
        /// issue date doubling as the release date.
        /// </summary>
        private static void AddSekcjaWZ(XElement root, List<DokumentMag> dokumenty)
        {
            if (dokumenty.Count == 0)
                return;

            var sekcja = new XElement(Tns + "WZ");
            decimal suma = 0;

            foreach (var d in dokumenty)
            {
                var wartosc = WartoscDokumentu(d);
                suma += wartosc;

                sekcja.Add(new XElement(Tns + "WZWartosc",
                    new XElement(Tns + "NumerWZ", d.NumerDokumentu ?? ""),
                    new XElement(Tns + "DataWZ", Data(d.DataWystawienia)),
                    new XElement(Tns + "WartoscWZ", Kwota(wartosc)),
                    new XElement(Tns + "DataWydaniaWZ", Data(d.DataWystawienia)),
                    new XElement(Tns + "OdbiorcaWZ", d.NazwaKontrahentaZMagazynu())
                ));
            }

            foreach (var d in dokumenty)
            {
                foreach (var p in Pozycje(d))
                {
                    sekcja.Add(new XElement(Tns + "WZWiersz",
                        new XElement(Tns + "Numer2WZ", d.NumerDokumentu ?? ""),
                        new XElement(Tns + "KodTowaruWZ", KodTowaru(p)),
                        new XElement(Tns + "NazwaTowaruWZ", NazwaTowaru(p)),
                        new XElement(Tns + "IloscWydanaWZ", Ilosc(p)),
                        new XElement(Tns + "JednostkaMiaryWZ", Jednostka(p)),
                        new XElement(Tns + "CenaJednWZ", Kwota(Cena(p))),
                        new XElement(Tns + "WartoscPozycjiWZ", Kwota(WartoscPozycji(p)))
                    ));
                }
            }

            sekcja.Add(new XElement(Tns + "WZCtrl",
                new XElement(Tns + "LiczbaWZ", dokumenty.Count),
                new XElement(Tns + "SumaWZ", Kwota(suma))
            ));

            root.Add(sekcja);
        }

        /// <summary>
        /// Same structure as the PZ section, but the summary has no counterparty element.
        /// </summary>
        private static void AddSekcjaRW(XElement root, List<DokumentMag> dokumenty)
        {
            if (dokumenty.Count == 0)
                return;

            var sekcja = new XElement(Tns + "RW");
            decimal suma = 0;

            foreach (var d in dokumenty)
            {
                var wartosc = WartoscDokumentu(d);
                suma += wartosc;

                sekcja.Add(new XElement(Tns + "RWWartosc",
                    new XElement(Tns + "NumerRW", d.NumerDokumentu ?? ""),
                    new XElement(Tns + "DataRW", Data(d.DataWystawienia)),
                    new XElement(Tns + "WartoscRW", Kwota(wartosc)),
                    new XElement(Tns + "DataWydaniaRW", Data(d.DataWystawienia))
                ));
            }

            foreach (var d in dokumenty)
            {
                foreach (var p in Pozycje(d))
                {
                    sekcja.Add(new XElement(Tns + "RWWiersz",
                        new XElement(Tns + "Numer2RW", d.NumerDokumentu ?? ""),
                        new XElement(Tns + "KodTowaruRW", KodTowaru(p)),
                        new XElement(Tns + "NazwaTowaruRW", NazwaTowaru(p)),
                        new XElement(Tns + "IloscWydanaRW", Ilosc(p)),
                        new XElement(Tns + "JednostkaMiaryRW", Jednostka(p)),
                        new XElement(Tns + "CenaJednRW", Kwota(Cena(p))),
                        new XElement(Tns + "WartoscPozycjiRW", Kwota(WartoscPozycji(p)))
                    ));
                }
            }

            sekcja.Add(new XElement(Tns + "RWCtrl",
                new XElement(Tns + "LiczbaRW", dokumenty.Count),
                new XElement(Tns + "SumaRW", Kwota(suma))
            ));

            root.Add(sekcja);
        }

        /// <summary>
        /// Same structure as the PZ section; instead of a counterparty, each summary names the
        /// source and target warehouses, written as empty text when either is null.
        /// </summary>
        private static void AddSekcjaMM(XElement root, List<DokumentMag> dokumenty)
        {
            if (dokumenty.Count == 0)
                return;

            var sekcja = new XElement(Tns + "MM");
            decimal suma = 0;

            foreach (var d in dokumenty)
            {
                var wartosc = WartoscDokumentu(d);
                suma += wartosc;

                sekcja.Add(new XElement(Tns + "MMWartosc",
                    new XElement(Tns + "NumerMM", d.NumerDokumentu ?? ""),
                    new XElement(Tns + "DataMM", Data(d.DataWystawienia)),
                    new XElement(Tns + "WartoscMM", Kwota(wartosc)),
                    new XElement(Tns + "DataWydaniaMM", Data(d.DataWystawienia)),
                    new XElement(Tns + "SkadMM", d.MagazynZrodlowy?.Name ?? ""),
                    new XElement(Tns + "DokadMM", d.MagazynDocelowy?.Name ?? "")
                ));
            }

            foreach (var d in dokumenty)
            {
                foreach (var p in Pozycje(d))
                {
                    sekcja.Add(new XElement(Tns + "MMWiersz",
                        new XElement(Tns + "Numer2MM", d.NumerDokumentu ?? ""),
                        new XElement(Tns + "KodTowaruMM", KodTowaru(p)),
                        new XElement(Tns + "NazwaTowaruMM", NazwaTowaru(p)),
                        new XElement(Tns + "IloscWydanaMM", Ilosc(p)),
                        new XElement(Tns + "JednostkaMiaryMM", Jednostka(p)),
                        new XElement(Tns + "CenaJednMM", Kwota(Cena(p))),
                        new XElement(Tns + "WartoscPozycjiMM", Kwota(WartoscPozycji(p)))
                    ));
                }
            }

            sekcja.Add(new XElement(Tns + "MMCtrl",
                new XElement(Tns + "LiczbaMM", dokumenty.Count),
                new XElement(Tns + "SumaMM", Kwota(suma))
            ));

            root.Add(sekcja);
        }

        /// <summary>
        /// A null line collection is treated as empty, so such a document still gets a summary,
        /// with value 0.00, but no rows.
        /// </summary>
        private static IEnumerable<PozycjaDokumentuMag> Pozycje(DokumentMag d)
            => d.PozycjeDokumentuMag ?? Enumerable.Empty<PozycjaDokumentuMag>();

        /// <summary>
        /// Sums line values without rounding; rounding happens only when Kwota formats the result.
        /// </summary>
        private static decimal WartoscDokumentu(DokumentMag d)
            => Pozycje(d).Sum(WartoscPozycji);

        private static decimal Cena(PozycjaDokumentuMag p)
            => p.CenaNettoZMagazynu();

        /// <summary>
        /// Quantity times net unit price, e.g. 2.5 × 4.00 = 10.00.
        /// </summary>
        private static decimal WartoscPozycji(PozycjaDokumentuMag p)
            => p.Ilosc * Cena(p);

        private static string KodTowaru(PozycjaDokumentuMag p)
            => p.Towar?.Symbol ?? "";

        private static string NazwaTowaru(PozycjaDokumentuMag p)
            => p.Towar?.Name ?? "";

        private static string Jednostka(PozycjaDokumentuMag p)
            => p.JmZMagazynu();

        /// <summary>
        /// Keeps up to six decimals and drops trailing zeros: 2.500 gives "2.5" and 3 gives "3".
        /// </summary>
        private static string Ilosc(PozycjaDokumentuMag p)
           => Math.Round(p.Ilosc, 6).ToString("0.######", CultureInfo.InvariantCulture);

        /// <summary>
        /// Adds the trimmed value only when it is not null, empty or whitespace, so blank optional
        /// fields produce no element at all.
        /// </summary>
        private static void AddIfNotEmpty(XElement parent, XName name, string? value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                parent.Add(new XElement(name, value.Trim()));
        }

        private static string Data(DateTime d)
            => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// Rounds to two places with Math.Round's default midpoint-to-even rule, so 12.345 gives
        /// "12.34" and 12.355 gives "12.36", always with a dot and two decimals.
        /// </summary>
        private static string Kwota(decimal value)
            => Math.Round(value, 2).ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>
        /// Strips dashes, spaces and every occurrence of "PL": "PL 123-456-78-90" becomes
        /// "1234567890". A blank input returns an empty string.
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
