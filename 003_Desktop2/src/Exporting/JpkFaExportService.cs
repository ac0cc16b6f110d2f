/*
 * Builds a JPK_FA (4) XML document from a list of invoice documents and the issuing taxpayer.
 * Export can also write it to a file the user picks in a save dialog. BuildDocument first checks
 * the VAT rate of every position and throws before creating any XML if a rate has no JPK_FA code.
 * It then walks the documents once, collecting Faktura headers, FakturaWiersz lines and, for
 * advance invoices, Zamowienie blocks with their counters in local lists. These are joined under
 * the root in file order, each section followed by its control element. The only shared state is
 * the static namespaces and the table of allowed rate codes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Win32;
using FakturaData;

namespace Desktop2.Exporting {
    internal static class JpkFaExportService {

        /// <summary>
        /// Every element made through El goes into this namespace, and the root declares the "tns"
        /// prefix for it.
        /// </summary>
        static readonly XNamespace Tns =
            "http://jpk.mf.gov.pl/wzor/2022/02/17/02171/";
        /// <summary>
        /// Used only for the address child elements of Podmiot1, which the root serializes under
        /// the "etd" prefix.
        /// </summary>
        static readonly XNamespace Etd =
            "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2018/08/24/eD/DefinicjeTypy/";

        // ========================================
        // STAŁA: dozwolone stawki VAT w JPK_FA
        // ========================================
        static readonly string[] DozwoloneP12 = {
            "23", "22", "8", "7", "5", "4", "3", "0", "zw", "oo", "np"
        };

        // Pomocnicza: zwraca listę nieobsługiwanych stawek po znormalizowaniu
        // (pusta lista = wszystko OK). Wywołaj RAZ przed nagłówkiem XML, żeby nie
        // wywalać na połowie dokumentu.
        public static List<string> SprawdzStawkiDlaJpkFa(IEnumerable<Dokument> dokumenty) {
            // Collects display labels rather than codes, without duplicates. For example, a
            // position whose rate name is "25%" and whose value is 0.25 normalizes to "25", which
            // is not allowed, so "25%" is reported once however many positions use it.
            var bad = new List<string>();
            // A null document collection or a null position list counts as empty, so the result is
            // an empty list rather than an exception.
            foreach (var dok in dokumenty ?? Enumerable.Empty<Dokument>()) {
                var pozycje = dok.PozycjeDokumentu ?? Enumerable.Empty<PozycjaDokumentu>();
                foreach (var poz in pozycje) {
                    string raw = GetStawkaVatString(poz);
                    // Exact, case-sensitive match against the normalized code that
                    // GetStawkaVatString returns, the same code later written to P_12.
                    if (!DozwoloneP12.Contains(raw)) {
                        string name = poz.StawkaNazwaZFaktury();
                        // Shows the rate name as typed on the invoice when it has one, and falls
                        // back to the normalized code when the name is blank.
                        string label = string.IsNullOrWhiteSpace(name) ? raw : name;
                        if (!bad.Contains(label)) bad.Add(label);
                    }
                }
            }
            return bad;
        }

        /// <summary>
        /// Returns false for an empty input, a cancelled dialog or a null document. The rate-check
        /// exception from BuildDocument is not caught, so it reaches the caller.
        /// </summary>
        public static bool Export(IEnumerable<Dokument> allDokumenty,
                                   Podatnik podatnik,
                                   DateTime dataOd, DateTime dataDo,
                                   int celZlozenia, string kodUrzedu) {
            var listy = (allDokumenty ?? Enumerable.Empty<Dokument>()).ToList();
            if (listy.Count == 0) return false;

            // The suggested file name embeds both period bounds in yyyyMMdd form, e.g.
            // JPK_FA_<from>_<to>.xml.
            var dlg = new SaveFileDialog {
                Title = "Zapisz plik JPK FA",
                AddExtension = true,
                Filter = "Plik XML (*.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = $"JPK_FA_{dataOd:yyyyMMdd}_{dataDo:yyyyMMdd}.xml",
                RestoreDirectory = true
            };
            // ShowDialog returns a nullable bool, so both false and null count as cancellation.
            if (dlg.ShowDialog() != true) return false;

            var doc = BuildDocument(listy, podatnik, dataOd, dataDo, celZlozenia, kodUrzedu);
            if (doc == null) return false;

            // Writes the document, including the UTF-8 declaration set in BuildDocument, to the
            // chosen path.
            doc.Save(dlg.FileName);
            return true;
        }

        // Wersja bez dialogu.
        public static XDocument BuildDocument(IEnumerable<Dokument> allDokumenty,
                                              Podatnik podatnik,
                                              DateTime dataOd, DateTime dataDo,
                                              int celZlozenia, string kodUrzedu) {
            // An empty input gives null instead of a document with no invoices. Export relies on
            // this to return false.
            var listy = (allDokumenty ?? Enumerable.Empty<Dokument>()).ToList();
            if (listy.Count == 0) return null;

            // SPRAWDŹ stawki PRZED zbudowaniem XML - inaczej wywalasz na pół pliku.
            var bad = SprawdzStawkiDlaJpkFa(listy);
            // The message uses the singular or plural form depending on how many labels were
            // rejected.
            if (bad.Count > 0) {
                throw new InvalidOperationException(
                    "Nie można wyeksportować JPK_FA(4): " +
                    (bad.Count == 1 ? "stawka VAT " : "stawki VAT ") +
                    string.Join(", ", bad) +
                    (bad.Count == 1 ? " nie występuje" : " nie występują") +
                    " w schemacie JPK_FA(4). Dozwolone: " +
                    "23, 22, 8, 7, 5, 4, 3, 0, zw, oo, np. " +
                    "Zmień stawkę na pozycjach faktury albo zawęź zakres eksportu.");
            }

            // The root starts with only Naglowek and Podmiot1. Every invoice-related section is
            // appended after the loop, so a failure inside the loop leaves no partially filled
            // root.
            var root = new XElement(Tns + "JPK",
                new XAttribute(XNamespace.Xmlns + "tns", Tns.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "etd", Etd.NamespaceName),
                CreateNaglowek(dataOd, dataDo, celZlozenia, kodUrzedu),
                CreatePodmiot1(podatnik)
            );

            // lPodmiot1 counts the Faktura elements emitted, and netWartoscSum accumulates each
            // document's gross value (WartoscBrutto). Both end up in FakturaCtrl.
            int lPodmiot1 = 0;
            decimal netWartoscSum = 0;
            int lWiersze = 0;
            // Count and net sum of FakturaWiersz lines only. Advance invoices add nothing here.
            decimal nettoWierszeSum = 0;

            var wierszeList = new List<XElement>();
            var wnaglowki = new List<XElement>();

            // Zamówienia dla faktur zaliczkowych
            int lZamowienia = 0;
            decimal wartoscZamowienSum = 0;
            var zamowieniaList = new List<XElement>();

            foreach (var dok in listy) {
                // Documents without a type enum are skipped entirely: no header, no lines, no
                // order and no contribution to any control sum.
                var typOpt = (dok as DokumentBase).TypDokumentu?.TypyDokumentowEnum;
                if (typOpt == null) continue;
                var typ = typOpt.Value;

                var pozycje = (dok.PozycjeDokumentu ?? Enumerable.Empty<PozycjaDokumentu>()).ToList();
                // Splits the positions' net and VAT into the rate buckets that feed P_13_x and
                // P_14_x.
                var vatSum = ComputeVatSums(pozycje, dok);

                var wartoscBrutto = dok.WartoscBrutto;

                string rodzaj  = GetRodzajFaktury(typ);
                bool isKorekta = typ == TypyDokumentowEnum.FKorekta;
                bool isZaliczka = typ == TypyDokumentowEnum.Fzaliczkowa;
                bool czyP22 = typ == TypyDokumentowEnum.FRR;
                // P_20 and P_21 both follow the same condition, the FVSprzedaz document type.
                bool czyPlatnikVat = typ == TypyDokumentowEnum.FVSprzedaz;
                bool czyP20 = typ == TypyDokumentowEnum.FVSprzedaz;
                // Each flag is true if either the document field is set or the keyword appears
                // anywhere in Uwagi, compared case-insensitively.
                bool czyMetodaKasowa = dok.OznMP || ContainsWycena(dok.Uwagi, "metoda kasowa");
                bool czyVatMarza = dok.OznSamofakturowanie || ContainsWycena(dok.Uwagi, "samofakturowanie");
                bool czyOdwrotneObciazenie = dok.OznOdwrotneObciazenie || dok.OznPodatekRozliczaNabywca || ContainsWycena(dok.Uwagi, "odwrotne obci");
                bool czySP = dok.SplitPayment;
                // True only for a positive exempt net sum. A negative exempt total, as on a
                // correction, still writes P_13_7 below but leaves P_19 false.
                bool czyZW = vatSum.NettoZW > 0;

                var nabywcaNazwa = dok.NazwaNabywcyZFaktury();
                var nabywcaAdres = (dok.AdresNabywcyZFaktury() +
                                    " " + dok.KodNabywcyZFaktury() +
                                    " " + dok.MiejscowoscNabywcyZFaktury()).Trim();
                // The cleaned NIP goes to P_5B, while the raw value is kept so ExtractCountryCode
                // can read its letter prefix. For example, "DE 123-456-789" gives P_5B
                // "DE123456789" and P_5A "DE".
                var nabywcaNIP = CleanNIP(dok.NIPNabywcyZFaktury());
                var nabywcaNIPRaw = dok.NIPNabywcyZFaktury();

                // A non-blank payer name replaces all four buyer fields together, so the name,
                // address and NIP written always come from the same party.
                if (!string.IsNullOrWhiteSpace(dok.NazwaPlatnika)) {
                    nabywcaNazwa = dok.NazwaPlatnika;
                    nabywcaAdres = (dok.AdresPlatnika + " " + dok.KodPlatnika + " " + dok.MiejscowoscPlatnika).Trim();
                    nabywcaNIP = CleanNIP(dok.NIPPlatnika);
                    nabywcaNIPRaw = dok.NIPPlatnika;
                }

                var sprzedawcaNazwa = podatnik?.Name ?? "";
                var sprzedawcaNIP = CleanNIP(podatnik?.NIP);

                // The null-coalescing chain only skips nulls. An empty or blank currency name is
                // caught by the next line and becomes PLN.
                var kodWaluty = dok.Waluta?.Name ?? dok.SymbolWaluty ?? "PLN";
                if (string.IsNullOrWhiteSpace(kodWaluty)) kodWaluty = "PLN";

                // Children are appended in a fixed order, and the serialized order follows the Add
                // calls. Moving an Add therefore changes the element order in the file.
                var fakturaElement = new XElement(Tns + "Faktura",
                    El("KodWaluty", kodWaluty),
                    El("P_1", FormatDate(dok.DataWystawienia)),
                    El("P_2A", dok.NumerDokumentu ?? ""),
                    El("P_3A", nabywcaNazwa),
                    El("P_3B", nabywcaAdres),
                    El("P_3C", sprzedawcaNazwa),
                    El("P_3D", BuildAdresPodatnika(podatnik))
                );
                // The seller pair P_4A/P_4B and the buyer pair P_5A/P_5B are omitted entirely when
                // the cleaned NIP is blank.
                if (!string.IsNullOrWhiteSpace(sprzedawcaNIP)) {
                    fakturaElement.Add(
                        El("P_4A", "PL"),
                        El("P_4B", sprzedawcaNIP)
                    );
                }
                if (!string.IsNullOrWhiteSpace(nabywcaNIP)) {
                    fakturaElement.Add(
                        El("P_5A", ExtractCountryCode(nabywcaNIPRaw)),
                        El("P_5B", nabywcaNIP)
                    );
                }
                // P_6 falls back to the issue date when DataDokumentu is null. P_13_4 and P_14_4
                // are always 0.00, and P_13_5 carries the 0% bucket.
                fakturaElement.Add(
                    El("P_6", FormatDate(dok.DataDokumentu ?? dok.DataWystawienia)),
                    El("P_13_1", FormatDecimal(vatSum.Netto23)),
                    El("P_14_1", FormatDecimal(vatSum.Vat23)),
                    El("P_13_2", FormatDecimal(vatSum.Netto8)),
                    El("P_14_2", FormatDecimal(vatSum.Vat8)),
                    El("P_13_3", FormatDecimal(vatSum.Netto5)),
                    El("P_14_3", FormatDecimal(vatSum.Vat5)),
                    El("P_13_4", FormatDecimal(0m)),
                    El("P_14_4", FormatDecimal(0m)),
                    El("P_13_5", FormatDecimal(vatSum.Netto0))
                );

                // P_13_7 appears only for a nonzero exempt sum, negative included.
                if (vatSum.NettoZW != 0m)
                    fakturaElement.Add(El("P_13_7", FormatDecimal(vatSum.NettoZW)));

                fakturaElement.Add(El("P_15", FormatDecimal(wartoscBrutto)),
                    El("P_16", BoolStr(czyMetodaKasowa)),
                    El("P_17", BoolStr(czyVatMarza)),
                    El("P_18", BoolStr(czyOdwrotneObciazenie)),
                    El("P_18A", BoolStr(czySP)),
                    El("P_19", BoolStr(czyZW))
                );

                // The same description text fills all three exemption-basis fields.
                if (czyZW && !string.IsNullOrWhiteSpace(dok.Opis)) {
                    fakturaElement.Add(
                        El("P_19A", dok.Opis),
                        El("P_19B", dok.Opis),
                        El("P_19C", dok.Opis)
                    );
                }

                fakturaElement.Add(
                    El("P_20", BoolStr(czyP20)),
                    El("P_21", BoolStr(czyPlatnikVat)),
                    El("P_22", BoolStr(czyP22)),
                    El("P_23", BoolStr(isKorekta)),
                    El("P_106E_2", BoolStr(dok.FakturaUproszczona)),
                    El("P_106E_3", BoolStr(isZaliczka)),
                    El("RodzajFaktury", rodzaj)
                );

                // A correction with no reason gets "-". A missing original document makes
                // NrFaKorygowanej repeat the correction's own number.
                if (isKorekta) {
                    fakturaElement.Add(
                        El("PrzyczynaKorekty", dok.DodatkowyTekst ?? "-"),
                        El("NrFaKorygowanej", dok.OryginalnyDokument?.NumerDokumentu ?? dok.NumerDokumentu ?? "")
                    );
                }

                // For advance invoices, NrFaZaliczkowej is the document's own number.
                if (isZaliczka) {
                    fakturaElement.Add(
                        El("NrFaZaliczkowej", dok.NumerDokumentu ?? "")
                    );
                }

                wnaglowki.Add(fakturaElement);

                lPodmiot1++;
                // Despite the variable name, gross values are summed, so WartoscFaktur equals the
                // sum of the P_15 values.
                netWartoscSum += wartoscBrutto;

                // ──── WIERSZE FAKTUR ────
                if (!isZaliczka) {
                    foreach (var poz in pozycje) {
                        decimal netto = poz.WartoscNetto;
                        decimal vat = poz.KwotaVAT;
                        decimal brutto = poz.WartoscBrutto;

                        // A zero quantity is treated as 1 only for the unit-price division. P_8B
                        // still prints the original quantity. For example, net 100 with quantity 3
                        // gives P_9A 33.33.
                        decimal ilosc = poz.Ilosc != 0m ? poz.Ilosc : 1m;
                        var cenaJ = Math.Round(netto / ilosc, 2);
                        var cenaJBrutto = Math.Round(brutto / ilosc, 2);
                        // P_10 is the discount amount: list price times the real quantity minus
                        // the line net. For example, CenaNetto 50, Ilosc 2 and WartoscNetto 90
                        // give 10.00. It is zero when there is no discount or no list price.
                        decimal cenaPoczatkowa = (poz.Rabat == 0 || poz.CenaNetto == 0m)
                            ? 0m
                            : Math.Round(poz.CenaNetto * poz.Ilosc - poz.WartoscNetto, 2);

                        string stawkaStrV = GetStawkaVatString(poz);

                        // P_2B repeats the invoice number so each line can be matched to its
                        // Faktura header.
                        var fwiersz = new XElement(Tns + "FakturaWiersz",
                            El("P_2B", dok.NumerDokumentu ?? ""),
                            El("P_7", CleanText(poz.Towar?.Name ?? "")),
                            El("P_8A", string.IsNullOrEmpty(poz.JmZFaktury()) ? "szt." : poz.JmZFaktury()),
                            El("P_8B", FormatIlosc(poz.Ilosc)),
                            El("P_9A", FormatDecimal(cenaJ)),
                            El("P_9B", FormatDecimal(cenaJBrutto)),
                            El("P_10", FormatDecimal(cenaPoczatkowa)),
                            El("P_11", FormatDecimal(netto)),
                            El("P_11A", FormatDecimal(brutto)),
                            El("P_12", stawkaStrV)
                        );
                        wierszeList.Add(fwiersz);
                        lWiersze++;
                        nettoWierszeSum += netto;
                    }
                }

                // ──── ZAMÓWIENIA dla faktury zaliczkowej ────
                if (isZaliczka) {
                    lZamowienia++;
                    // WartoscZamowien sums the gross values of the advance invoices, the same
                    // value written to each WartoscZamowienia.
                    wartoscZamowienSum += wartoscBrutto;

                    var zam = new List<XElement>();
                    foreach (var poz in pozycje) {
                        decimal netto = poz.WartoscNetto;
                        decimal ilosc = poz.Ilosc != 0m ? poz.Ilosc : 1m;
                        var cenaJ = Math.Round(netto / ilosc, 2);
                        string stawkaStrV = GetStawkaVatString(poz);

                        var zamWiersz = new XElement(Tns + "ZamowienieWiersz",
                            El("P_7Z", CleanText(poz.Towar?.Name ?? "")),
                            El("P_8AZ", string.IsNullOrEmpty(poz.JmZFaktury()) ? "szt." : poz.JmZFaktury()),
                            El("P_8BZ", FormatIlosc(poz.Ilosc)),
                            El("P_9AZ", FormatDecimal(cenaJ)),
                            El("P_11NettoZ", FormatDecimal(netto)),
                            El("P_11VatZ", FormatDecimal(poz.KwotaVAT)),
                            El("P_12Z", stawkaStrV)
                        );
                        zam.Add(zamWiersz);
                    }

                    var zamowienie = new XElement(Tns + "Zamowienie",
                        El("P_2AZ", dok.NumerDokumentu ?? ""),
                        El("WartoscZamowienia", FormatDecimal(wartoscBrutto))
                    );
                    // Order lines follow the number and value, so every Zamowienie lists its
                    // header fields before its lines.
                    foreach (var z in zam) zamowienie.Add(z);
                    zamowieniaList.Add(zamowienie);
                }
            }

            // Wszystko zebrane w pamięci, dopiero na koniec sklejamy w kolejności pliku.
            foreach (var ch in wnaglowki) root.Add(ch);
            root.Add(new XElement(Tns + "FakturaCtrl",
                El("LiczbaFaktur", lPodmiot1.ToString(CultureInfo.InvariantCulture)),
                El("WartoscFaktur", FormatDecimal(netWartoscSum))
            ));

            foreach (var w in wierszeList) root.Add(w);
            root.Add(new XElement(Tns + "FakturaWierszCtrl",
                El("LiczbaWierszyFaktur", lWiersze.ToString(CultureInfo.InvariantCulture)),
                El("WartoscWierszyFaktur", FormatDecimal(nettoWierszeSum))
            ));

            foreach (var z in zamowieniaList) root.Add(z);
            // ZamowienieCtrl appears only when at least one advance invoice was exported.
            if (lZamowienia > 0) {
                root.Add(new XElement(Tns + "ZamowienieCtrl",
                    El("LiczbaZamowien", lZamowienia.ToString(CultureInfo.InvariantCulture)),
                    El("WartoscZamowien", FormatDecimal(wartoscZamowienSum))
                ));
            }

            // The declaration states UTF-8 and omits the standalone attribute.
            return new XDocument(new XDeclaration("1.0", "UTF-8", null), root);
        }

        // -------------------------------
        // Section builders
        // -------------------------------

        static XElement CreateNaglowek(DateTime dataOd, DateTime dataDo, int celZlozenia, string kodUrzedu) {
            // DataWytworzeniaJPK uses local time without an offset. KodUrzedu keeps its first four
            // characters, a shorter code passes through unchanged, and null becomes empty.
            return new XElement(Tns + "Naglowek",
                new XElement(Tns + "KodFormularza",
                    "JPK_FA",
                    new XAttribute("kodSystemowy", "JPK_FA (4)"),
                    new XAttribute("wersjaSchemy", "1-0")
                ),
                El("WariantFormularza", "4"),
                El("CelZlozenia", celZlozenia.ToString(CultureInfo.InvariantCulture)),
                El("DataWytworzeniaJPK", DateTime.Now.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture)),
                El("DataOd", FormatDate(dataOd)),
                El("DataDo", FormatDate(dataDo)),
                El("KodUrzedu", (kodUrzedu ?? "").Length < 4 ? (kodUrzedu ?? "") : kodUrzedu.Substring(0, 4))
            );
        }

        /// <summary>
        /// A null taxpayer still gets the full element structure with empty values and country PL,
        /// but without the optional Ulica and NrLokalu.
        /// </summary>
        static XElement CreatePodmiot1(Podatnik podatnik) {
            if (podatnik == null)
                return new XElement(Tns + "Podmiot1",
                    new XElement(Tns + "IdentyfikatorPodmiotu", El("NIP", ""), El("PelnaNazwa", "")),
                    new XElement(Tns + "AdresPodmiotu", new XElement(Etd + "KodKraju", "PL"),
                        new XElement(Etd + "Wojewodztwo", ""), new XElement(Etd + "Powiat", ""),
                        new XElement(Etd + "Gmina", ""), new XElement(Etd + "NrDomu", ""),
                        new XElement(Etd + "Miejscowosc", ""), new XElement(Etd + "KodPocztowy", ""))
                );

            var id = new XElement(Tns + "IdentyfikatorPodmiotu",
                El("NIP", CleanNIP(podatnik.NIP)),
                El("PelnaNazwa", podatnik.Name ?? "")
            );

            // Ulica and NrLokalu are inserted only when non-blank, each at its place in the
            // sequence between Gmina and Miejscowosc.
            var adres = new XElement(Tns + "AdresPodmiotu",
                new XElement(Etd + "KodKraju", "PL"),
                new XElement(Etd + "Wojewodztwo", podatnik.Wojewodztwo?.Name ?? ""),
                new XElement(Etd + "Powiat", podatnik.Powiat ?? ""),
                new XElement(Etd + "Gmina", podatnik.Gmina ?? "")
            );
            if (!string.IsNullOrWhiteSpace(podatnik.Adress))
                adres.Add(new XElement(Etd + "Ulica", podatnik.Adress));
            adres.Add(new XElement(Etd + "NrDomu", podatnik.NrDomu ?? ""));
            if (!string.IsNullOrWhiteSpace(podatnik.NrLokalu))
                adres.Add(new XElement(Etd + "NrLokalu", podatnik.NrLokalu));
            adres.Add(new XElement(Etd + "Miejscowosc", podatnik.City ?? ""));
            adres.Add(new XElement(Etd + "KodPocztowy", podatnik.Code ?? ""));

            return new XElement(Tns + "Podmiot1", id, adres);
        }

        // -------------------------------
        // Helpers
        // -------------------------------

        static XElement El(string localName, string value) =>
            new XElement(Tns + localName, value ?? "");

        /// <summary>
        /// Invariant culture keeps the hyphenated ISO form regardless of the machine's regional
        /// settings.
        /// </summary>
        static string FormatDate(DateTime date) =>
            date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// Math.Round defaults to banker's rounding, so 2.345 becomes 2.34 and 2.355 becomes 2.36.
        /// The output always has two decimals and a dot separator.
        /// </summary>
        static string FormatDecimal(decimal value) =>
            Math.Round(value, 2).ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>
        /// Quantities round half away from zero to four decimals, so 1.00005 becomes 1.0001 and 2
        /// becomes 2.0000.
        /// </summary>
        static string FormatIlosc(decimal value) =>
            Math.Round(value, 4, MidpointRounding.AwayFromZero).ToString("0.0000", CultureInfo.InvariantCulture);

        static string BoolStr(bool value) => value ? "true" : "false";

        /// <summary>
        /// Removes hyphens, spaces and every uppercase "PL". For example, "PL 111-222-33-44"
        /// becomes "1112223344", while a lowercase "pl" prefix is kept.
        /// </summary>
        static string CleanNIP(string nip) {
            if (string.IsNullOrWhiteSpace(nip)) return "";
            return nip.Replace("-", "").Replace(" ", "").Replace("PL", "");
        }

        /// <summary>
        /// A value starting with two letters yields those letters in uppercase. Anything else,
        /// including blank input, yields PL.
        /// </summary>
        static string ExtractCountryCode(string nip) {
            if (string.IsNullOrWhiteSpace(nip)) return "PL";
            nip = nip.Trim();
            if (nip.Length >= 2 && char.IsLetter(nip[0]) && char.IsLetter(nip[1])) return nip.Substring(0, 2).ToUpperInvariant();
            return "PL";
        }

        /// <summary>
        /// Joins address, postal code and city with spaces and trims, so null parts simply leave
        /// gaps that the trim removes at the ends.
        /// </summary>
        static string BuildAdres(Kotrahent k) {
            if (k == null) return "";
            var str = k.Adress + " " + k.Code + " " + k.City;
            return str.Trim();
        }

        /// <summary>
        /// Builds the seller address written to P_3D, in the same way as the buyer address on each
        /// invoice.
        /// </summary>
        static string BuildAdresPodatnika(Podatnik p) {
            if (p == null) return "";
            var str = p.Adress + " " + p.Code + " " + p.City;
            return str.Trim();
        }

        /// <summary>
        /// Line breaks become spaces and non-breaking spaces are removed outright. Doubled spaces
        /// collapse in a single pass, so a run of four spaces becomes two.
        /// </summary>
        static string CleanText(string text) {
            if (string.IsNullOrEmpty(text)) return "";
            return text
                .Replace("\r\n", " ")
                .Replace("\n", " ")
                .Replace("\r", " ")
                .Replace("\u00A0", "")
                .Replace("  ", " ")
                .Trim();
        }

        /// <summary>
        /// Case-insensitive substring test. Blank notes never match.
        /// </summary>
        static bool ContainsWycena(string uwagi, string keyword) {
            if (string.IsNullOrWhiteSpace(uwagi)) return false;
            return uwagi.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Normalization tries the rate name first, then the numeric value, then the digits in the
        /// name, and finally "0". For example, name "odb*" gives "oo", value 0.23 gives "23", value
        /// 7.5 truncates to "7", and value 0 with name "23%" gives "23".
        /// </summary>
        static string GetStawkaVatString(PozycjaDokumentu poz) {
            var stawkaText = poz.StawkaNazwaZFaktury();
            var norm = stawkaText.ToLowerInvariant().Trim();
            if (norm == "zw." || norm == "zw")   return "zw";
            if (norm == "np." || norm == "np")   return "np";
            if (norm == "o.o." || norm == "oo" || norm == "odb*")  return "oo";

            // Gdy fizyczna Stawka ma wartość numeryczną jako ułamek
            // (0.23 -> 23), ignorujemy nazwę i używamy wartości. 0% fizyczny
            // z nazwą "zw." już rozpoznany wyżej.
            var fizyczna = poz.StawkaWartoscZFaktury();
            // A value between 0 and 1 is read as a fraction and converted to a whole percentage by
            // truncation, not rounding.
            if (fizyczna > 0.0 && fizyczna < 1.0) {
                return ((int)(fizyczna * 100)).ToString(CultureInfo.InvariantCulture);
            }
            if (fizyczna >= 1.0) {
                return ((int)fizyczna).ToString(CultureInfo.InvariantCulture);
            }

            // Reached only when the value is zero or negative. Every non-digit is stripped from
            // the name, so "23%" gives "23".
            var cleanStawka = Regex.Replace(stawkaText, @"[^\d]", "");
            if (!string.IsNullOrEmpty(cleanStawka))
                return cleanStawka;

            return "0";
        }

        /// <summary>
        /// Converts a fractional value to percent and leaves other values unchanged. The default
        /// branch of ComputeVatSums uses it to place codes without a case of their own.
        /// </summary>
        static double ParseVatRate(PozycjaDokumentu poz) {
            var v = poz.StawkaWartoscZFaktury();
            if (v > 0.0 && v < 1.0) return v * 100.0;
            return v;
        }

        /// <summary>
        /// Per-document buckets. The 22 rate is summed with 23 and the 7 rate with 8, and the 0%
        /// and exempt buckets hold net only.
        /// </summary>
        struct VatSummary {
            public decimal Netto23, Vat23;
            public decimal Netto8, Vat8;
            public decimal Netto5, Vat5;
            public decimal Netto0;
            public decimal NettoZW;
        }

        static VatSummary ComputeVatSums(List<PozycjaDokumentu> pozycje, Dokument dok) {
            var vs = new VatSummary();

            foreach (var poz in pozycje) {
                decimal netto = poz.WartoscNetto;
                decimal vat = poz.KwotaVAT;
                string stawka = GetStawkaVatString(poz);

                // Codes without a case, such as "np", "oo", "3" or "4", are placed by numeric
                // rate: 20 or more goes to the 23 bucket, 6 or more to 8, 4 or more to 5, anything
                // else to the zero bucket with its VAT dropped. For example, value 4 lands in the
                // 5 bucket and "np" with value 0 in Netto0.
                switch (stawka) {
                    case "23": case "22":
                        vs.Netto23 += netto; vs.Vat23 += vat; break;
                    case "8": case "7":
                        vs.Netto8 += netto; vs.Vat8 += vat; break;
                    case "5":
                        vs.Netto5 += netto; vs.Vat5 += vat; break;
                    case "0":
                        vs.Netto0 += netto; break;
                    case "zw":
                        vs.NettoZW += netto; break;
                    default: {
                        double vat_rate = ParseVatRate(poz);
                        if (vat_rate >= 20.0) { vs.Netto23 += netto; vs.Vat23 += vat; }
                        else if (vat_rate >= 6.0) { vs.Netto8 += netto; vs.Vat8 += vat; }
                        else if (vat_rate >= 4.0) { vs.Netto5 += netto; vs.Vat5 += vat; }
                        else { vs.Netto0 += netto; }
                        break;
                    }
                }
            }
            return vs;
        }

        /// <summary>
        /// Only corrections and advance invoices get their own kind. Every other document type is
        /// exported as VAT.
        /// </summary>
        static string GetRodzajFaktury(TypyDokumentowEnum typ) {
            switch (typ) {
            case TypyDokumentowEnum.FKorekta:                         return "KOREKTA";
            case TypyDokumentowEnum.Fzaliczkowa:               return "ZAL";
            default:                                                    return "VAT";
            }
        }
    }
}
