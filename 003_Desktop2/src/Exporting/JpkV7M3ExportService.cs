/*
 * Builds a monthly or quarterly JPK VAT file as an XDocument from register rows and a taxpayer,
 * and can write it to disk. The dialog overload asks for a path and hands off to the path
 * overload, which calls BuildDocument and saves the result. BuildDocument puts the header, the
 * taxpayer, an optional declaration and the register under one root, in that order, and passes the
 * namespace chosen by isKwartalny to every builder so all elements share it. The declaration sums
 * flagged K_ amounts into P_ positions, applies user overrides and rounds them; the rounded values
 * also come back through an out parameter for preview. NIP cleaning, country extraction, amount
 * formatting and rounding come from JpkV7MExportService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using FakturaData;
using Microsoft.Win32;

namespace Desktop2.Exporting
{
    /// <summary>
    /// Generator JPK_V7M (3) / JPK_V7K (3) - ewidencja i opcjonalna deklaracja.
    /// Schema CRD w.14090 - miesieczne; w.14089 - kwartalne.
    /// </summary>
    internal static class JpkV7M3ExportService
    {
        /// <summary>
        /// Target namespace for the monthly variant, chosen whenever isKwartalny is false.
        /// </summary>
        private static readonly XNamespace TnsM =
            "http://crd.gov.pl/wzor/2025/12/19/14090/";

        /// <summary>
        /// Target namespace for the quarterly variant, chosen whenever isKwartalny is true.
        /// </summary>
        private static readonly XNamespace TnsK =
            "http://crd.gov.pl/wzor/2025/12/19/14089/";

        // etd = DefinicjeTypy (NIP, ImiePierwsze, Nazwisko, DataUrodzenia, TKodKraju).
        private static readonly XNamespace Etd =
            "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2022/09/13/eD/DefinicjeTypy/";

        // Pary pol podstawa/podatek K_15..K_32 emitowane razem.
        private static readonly (string a, string b)[] ParyK = new[]
        {
            ("K_15", "K_16"), ("K_17", "K_18"), ("K_19", "K_20"), ("K_23", "K_24"),
            ("K_25", "K_26"), ("K_27", "K_28"), ("K_29", "K_30"), ("K_31", "K_32")
        };

        /// <summary>Eksport z dialogiem zapisu pliku.</summary>
        public static bool Export(
            List<JpkV7Wiersz3Model> rows,
            Podatnik podatnik,
            int rok,
            int miesiac,
            int celZlozenia,
            string kodUrzedu,
            bool isKwartalny,
            bool tylkoEwidencja,
            string uzasadnienieKorekty,
            IReadOnlyDictionary<string, decimal>? overrides,
            out JpkV7DeklaracjaWynik? deklaracja)
        {
            // The out value must be set before the early return, so a cancelled dialog leaves
            // deklaracja null.
            deklaracja = null;
            // The prefix goes into the dialog title and the default name; miesiac 3 in monthly
            // mode suggests JPK_V7M_{rok}_03.xml.
            string prefix = isKwartalny ? "V7K" : "V7M";
            var dlg = new SaveFileDialog
            {
                Title = "Zapisz plik JPK " + prefix + " (3)",
                AddExtension = true,
                Filter = "Plik XML (*.xml)|*.xml",
                DefaultExt = ".xml",
                FileName = $"JPK_{prefix}_{rok}_{miesiac:D2}.xml",
                RestoreDirectory = true
            };
            // ShowDialog returns bool?, so both null and false count as cancel: the method returns
            // false and writes nothing.
            if (dlg.ShowDialog() != true) return false;

            // The chosen path goes to the overload below, which builds and saves the document.
            return Export(rows, podatnik, rok, miesiac, celZlozenia, kodUrzedu, isKwartalny,
                tylkoEwidencja, uzasadnienieKorekty, overrides, dlg.FileName, out deklaracja);
        }

        public static bool Export(
            List<JpkV7Wiersz3Model> rows,
            Podatnik podatnik,
            int rok,
            int miesiac,
            int celZlozenia,
            string kodUrzedu,
            bool isKwartalny,
            bool tylkoEwidencja,
            string uzasadnienieKorekty,
            IReadOnlyDictionary<string, decimal>? overrides,
            string filePath,
            out JpkV7DeklaracjaWynik? deklaracja)
        {
            // A blank path throws before any XML is built.
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentException("Sciezka pliku jest wymagana.", nameof(filePath));

            // The whole document, declaration included, is built in memory before anything touches
            // the file.
            var doc = BuildDocument(rows, podatnik, rok, miesiac, celZlozenia, kodUrzedu,
                isKwartalny, tylkoEwidencja, uzasadnienieKorekty, overrides, out deklaracja);
            // XDocument.Save creates or replaces the file, and true is returned only if Save does
            // not throw.
            doc.Save(filePath);
            return true;
        }

        /// <summary>Buduje dokument JPK (deklaracja opcjonalna). Zwraca tez wynik kalkulatora.</summary>
        public static XDocument BuildDocument(
            List<JpkV7Wiersz3Model> rows,
            Podatnik podatnik,
            int rok,
            int miesiac,
            int celZlozenia,
            string kodUrzedu,
            bool isKwartalny,
            bool tylkoEwidencja,
            string uzasadnienieKorekty,
            IReadOnlyDictionary<string, decimal>? overrides,
            out JpkV7DeklaracjaWynik? deklaracja)
        {
            // Stays null when no declaration is produced, for example when only the register is
            // requested.
            deklaracja = null;
            var tns = isKwartalny ? TnsK : TnsM;
            // A declaration is added unless tylkoEwidencja is set; quarterly files get one only in
            // months 3, 6, 9 and 12. For example, miesiac 5 gives 5 % 3 = 2 and no declaration,
            // while miesiac 6 gives one.
            bool podajDeklaracje = !tylkoEwidencja && (!isKwartalny || miesiac % 3 == 0);

            // LINQ to XML skips null content, so leaving this null drops the Deklaracja element
            // from the root.
            XElement? deklaracjaEl = null;
            if (podajDeklaracje)
                deklaracjaEl = CreateDeklaracja(tns, rows, isKwartalny, miesiac, uzasadnienieKorekty,
                    overrides, out deklaracja);

            // Child order follows the schema sequence (header, subject, declaration, register),
            // and the tns and etd prefixes are declared on the root.
            var root = new XElement(tns + "JPK",
                new XAttribute(XNamespace.Xmlns + "tns", tns.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "etd", Etd.NamespaceName),

                CreateNaglowek(tns, rok, miesiac, celZlozenia, kodUrzedu, isKwartalny),
                CreatePodmiot(tns, podatnik),
                deklaracjaEl,
                CreateEwidencja(tns, rows, isKwartalny, miesiac));

            // The XML declaration states UTF-8, and standalone is left out because null is passed.
            return new XDocument(new XDeclaration("1.0", "UTF-8", null), root);
        }

        /// <summary>
        /// Deklaracja wyliczona dla istniejacej listy wierszy ewidencji (bez override'ow).
        /// Daje stan poczatkowy edytora i live-preview.
        /// </summary>
        public static void ComputeDeklaracja(
            List<JpkV7Wiersz3Model> rows, bool isKwartalny, int miesiac,
            string uzasadnienieKorekty, out JpkV7DeklaracjaWynik deklaracja)
            => CreateDeklaracja(isKwartalny ? TnsK : TnsM, rows, isKwartalny, miesiac,
                uzasadnienieKorekty, null, out deklaracja);

        // =====================================================================
        // Komponenty XML
        // =====================================================================

        private static XElement CreateNaglowek(
            XNamespace tns, int rok, int miesiac, int celZlozenia, string kodUrzedu, bool isKwartalny)
        {
            // The same code is used for the system code attribute; the form text stays JPK_VAT in
            // both variants.
            string kodSystemowy = isKwartalny ? "JPK_V7K (3)" : "JPK_V7M (3)";

            // The creation time is local time with no offset. KodUrzedu is cut to its first four
            // characters, so "12345" becomes "1234", while shorter or null values are written as
            // they are. Miesiac is always the passed month, in quarterly mode too.
            return new XElement(tns + "Naglowek",
                new XElement(tns + "KodFormularza",
                    new XAttribute("kodSystemowy", kodSystemowy),
                    new XAttribute("wersjaSchemy", "1-0E"),
                    "JPK_VAT"),
                new XElement(tns + "WariantFormularza", "3"),
                new XElement(tns + "DataWytworzeniaJPK", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)),
                new XElement(tns + "NazwaSystemu", "Faktura VAT 2027"),
                new XElement(tns + "CelZlozenia", new XAttribute("poz", "P_7"), celZlozenia.ToString()),
                new XElement(tns + "KodUrzedu", (kodUrzedu ?? "").Length >= 4 ? kodUrzedu.Substring(0, 4) : kodUrzedu),
                new XElement(tns + "Rok", rok.ToString()),
                new XElement(tns + "Miesiac", miesiac.ToString()));
        }

        /// <summary>
        /// Builds Podmiot1 in one of two shapes, chosen by the taxpayer type.
        /// </summary>
        private static XElement CreatePodmiot(XNamespace tns, Podatnik podatnik)
        {
            var podmiot = new XElement(tns + "Podmiot1",
                new XAttribute("rola", "Podatnik"));

            // The NIP is cleaned by the shared helper; an empty result is written as BRAK in both
            // branches.
            string nip = JpkV7MExportService.CleanNip(podatnik?.NIP);
            // A null taxpayer or a null type is treated as a non-natural person, so the first
            // branch is only reached with a non-null podatnik.
            bool fizyczny = podatnik?.RodzajPodatnika?.RodzajPodatnikaEnum == RodzajPodatnikaEnum.OsobaFizyczna;

            if (fizyczny)
            {
                // Identity fields use the etd namespace and Email uses tns. A missing name or
                // birth date is written as an empty element.
                podmiot.Add(new XElement(tns + "OsobaFizyczna",
                    new XElement(Etd + "NIP", string.IsNullOrWhiteSpace(nip) ? "BRAK" : nip),
                    new XElement(Etd + "ImiePierwsze", podatnik.PierwszeImieOsobaFizyczna ?? ""),
                    new XElement(Etd + "Nazwisko", podatnik.NazwiskoOsobaFizyczna ?? ""),
                    new XElement(Etd + "DataUrodzenia",
                        podatnik.DataUrodzeniaOsobaFizyczna?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? ""),
                    new XElement(tns + "Email", podatnik?.Email ?? "")));
            }
            else
            {
                // Here NIP and PelnaNazwa stay in tns. A null podatnik gives NIP BRAK and an empty
                // name and email.
                podmiot.Add(new XElement(tns + "OsobaNiefizyczna",
                    new XElement(tns + "NIP", string.IsNullOrWhiteSpace(nip) ? "BRAK" : nip),
                    new XElement(tns + "PelnaNazwa", podatnik?.Name ?? ""),
                    new XElement(tns + "Email", podatnik?.Email ?? "")));
            }

            return podmiot;
        }

        /// <summary>
        /// Adds Kwota(k) over the rows whose flag k is set; an empty list gives 0.
        /// </summary>
        private static decimal SumaK(List<JpkV7Wiersz3Model> rows, string k)
            => rows.Where(r => r.GetFlag(k)).Sum(r => r.Kwota(k));

        /// <summary>
        /// Single-row version of the same rule: the amount counts only when its flag is on,
        /// otherwise 0.
        /// </summary>
        private static decimal KwotaF(JpkV7Wiersz3Model r, string k)
            => r.GetFlag(k) ? r.Kwota(k) : 0m;

        // Deklaracja - sumy pozycji P_ z wierszy ewidencji + zaokraglenia.

        private static XElement CreateDeklaracja(
            XNamespace tns,
            List<JpkV7Wiersz3Model> rows,
            bool isKwartalny,
            int miesiac,
            string uzasadnienieKorekty,
            IReadOnlyDictionary<string, decimal>? overrides,
            out JpkV7DeklaracjaWynik wynik)
        {
            // Every row goes to exactly one list by IsZakup. Unlike CreateEwidencja, rows are not
            // filtered by MiesiacOkresu here, so a quarterly declaration covers every row passed
            // in.
            var sprz = rows.Where(r => !r.IsZakup).ToList();
            var zakup = rows.Where(r => r.IsZakup).ToList();

            var sumy = new Dictionary<string, decimal>();
            // P_10..P_36 are the flagged sales totals of the matching K_10..K_36, unrounded at
            // this point.
            for (int i = 10; i <= 36; i++) sumy["P_" + i] = SumaK(sprz, "K_" + i);
            // P_360 is always 0 here, yet it still enters P_38 and is written unless overridden.
            sumy["P_360"] = 0m;
            // P_40..P_47 come from purchase rows only.
            for (int i = 40; i <= 47; i++) sumy["P_" + i] = SumaK(zakup, "K_" + i);

            // P_37 adds the base positions after rounding each one, so it equals the sum of the
            // rounded positions rather than the rounding of the raw sum.
            decimal p37 = Zaokr(sumy["P_10"]) + Zaokr(sumy["P_11"]) + Zaokr(sumy["P_13"]) + Zaokr(sumy["P_15"]) +
                          Zaokr(sumy["P_17"]) + Zaokr(sumy["P_19"]) + Zaokr(sumy["P_21"]) + Zaokr(sumy["P_22"]) +
                          Zaokr(sumy["P_23"]) + Zaokr(sumy["P_25"]) + Zaokr(sumy["P_27"]) + Zaokr(sumy["P_29"]) +
                          Zaokr(sumy["P_31"]);

            // P_38 is output tax: the tax halves of the pairs plus P_33 and P_34, minus P_35, P_36
            // and P_360, each rounded first.
            decimal p38 = Zaokr(sumy["P_16"]) + Zaokr(sumy["P_18"]) + Zaokr(sumy["P_20"]) + Zaokr(sumy["P_24"]) +
                          Zaokr(sumy["P_26"]) + Zaokr(sumy["P_28"]) + Zaokr(sumy["P_30"]) + Zaokr(sumy["P_32"]) +
                          Zaokr(sumy["P_33"]) + Zaokr(sumy["P_34"]) - Zaokr(sumy["P_35"]) - Zaokr(sumy["P_36"]) -
                          Zaokr(sumy["P_360"]);

            // P_39 is fixed at 0 but still counted in P_48 so that an override flow has a slot for
            // it.
            decimal p39 = 0m;

            // These positions have no source in the rows; they stay 0 unless an override sets
            // them.
            decimal p49 = 0m; decimal p50 = 0m; decimal p52 = 0m; decimal p54 = 0m;

            // P_48 is deductible input tax, built from rounded parts in the same way as P_38.
            decimal p48 = Zaokr(p39) + Zaokr(sumy["P_41"]) + Zaokr(sumy["P_43"]) + Zaokr(sumy["P_44"]) +
                          Zaokr(sumy["P_45"]) + Zaokr(sumy["P_46"]) + Zaokr(sumy["P_47"]);

            // Raw sums with no rounding per position, used only for P_51.
            decimal p38Surowa = sumy["P_16"] + sumy["P_18"] + sumy["P_20"] + sumy["P_24"] +
                                sumy["P_26"] + sumy["P_28"] + sumy["P_30"] + sumy["P_32"] +
                                sumy["P_33"] + sumy["P_34"] - sumy["P_35"] - sumy["P_36"] -
                                sumy["P_360"];
            // Raw counterpart of P_48, without P_39.
            decimal p48Surowa = sumy["P_41"] + sumy["P_43"] + sumy["P_44"] +
                                sumy["P_45"] + sumy["P_46"] + sumy["P_47"];
            // P_51 rounds the two raw totals and subtracts them. This can differ by a unit from
            // P_38 - P_48, which are built from rounded parts.
            decimal p51 = Zaokr(p38Surowa) - Zaokr(p48Surowa);

            // Negative tax payable is clamped to zero; the surplus is shown in P_53 instead.
            if (p51 < 0) p51 = 0m;

            // P_53 is filled only when P_51 is 0. With P_38 = 1000, P_48 = 1500 and P_49 = P_52 =
            // 0, P_51 is -500, clamped to 0, and P_53 = 1500 - 1000 = 500. A negative result is
            // also clamped to 0.
            decimal p53 = p51 > 0m ? 0m :
                (Zaokr(p48) + Zaokr(p49) + Zaokr(p52) - Zaokr(p38) < 0m
                    ? 0m
                    : Zaokr(p48) - Zaokr(p38) + Zaokr(p49) + Zaokr(p52));

            // P_68/P_69 = korekta podstawy (ujemne saldo z wierszy korekty).
            decimal p68 = Math.Min(sprz.Sum(r => r.Korekta68Netto), 0m);
            // Only a negative sum is reported: -120 gives -120, while an increase of 120 gives 0.
            // An override can still set a positive value.
            decimal p69 = Math.Min(sprz.Sum(r => r.Korekta69Vat), 0m);

            // Kolejnosc pol = kolejnosc elementow w sekwencji schemy.
            var pola = new List<KeyValuePair<string, decimal>>();
            // P_360 is placed right after P_36, matching its place in the schema sequence.
            for (int i = 10; i <= 36; i++) pola.Add(new KeyValuePair<string, decimal>("P_" + i, sumy["P_" + i]));
            pola.Add(new KeyValuePair<string, decimal>("P_360", sumy["P_360"]));
            pola.Add(new KeyValuePair<string, decimal>("P_37", p37));
            pola.Add(new KeyValuePair<string, decimal>("P_38", p38));
            // P_39 sits between P_38 and the purchase positions because the list order decides the
            // element order.
            pola.Add(new KeyValuePair<string, decimal>("P_39", p39));
            for (int i = 40; i <= 47; i++) pola.Add(new KeyValuePair<string, decimal>("P_" + i, sumy["P_" + i]));
            pola.Add(new KeyValuePair<string, decimal>("P_48", p48));
            pola.Add(new KeyValuePair<string, decimal>("P_49", p49));
            pola.Add(new KeyValuePair<string, decimal>("P_50", p50));
            pola.Add(new KeyValuePair<string, decimal>("P_51", p51));
            pola.Add(new KeyValuePair<string, decimal>("P_52", p52));
            pola.Add(new KeyValuePair<string, decimal>("P_53", p53));
            pola.Add(new KeyValuePair<string, decimal>("P_54", p54));
            // P_68 and P_69 go last, and the writing loop below treats them as a pair.
            pola.Add(new KeyValuePair<string, decimal>("P_68", p68));
            pola.Add(new KeyValuePair<string, decimal>("P_69", p69));

            // Override (edytor deklaracji, zakladka Deklaracja): zmienione przez
            // uzytkownika pozycje zastepuja wartosci wyliczone z wierszy.
            if (overrides != null && overrides.Count > 0)
            {
                // An override replaces a position by key, before rounding. Keys that are not in
                // the list are ignored, and totals such as P_51 are not recomputed from overridden
                // inputs.
                for (int i = 0; i < pola.Count; i++)
                    if (overrides.TryGetValue(pola[i].Key, out var nowa))
                        pola[i] = new KeyValuePair<string, decimal>(pola[i].Key, nowa);
            }

            // The editor result holds the rounded values in schema order, overrides included, so
            // it matches what is written.
            wynik = new JpkV7DeklaracjaWynik(pola.Select(kv =>
                new KeyValuePair<string, decimal>(kv.Key, Zaokr(kv.Value))).ToList());

            // The form code and variant differ between VAT-7 and VAT-7K, and both attribute and
            // text follow isKwartalny.
            var naglowekDekl = new XElement(tns + "Naglowek",
                new XElement(tns + "KodFormularzaDekl",
                    new XAttribute("kodSystemowy", isKwartalny ? "VAT-7K (17)" : "VAT-7 (23)"),
                    new XAttribute("kodPodatku", "VAT"),
                    new XAttribute("rodzajZobowiazania", "Z"),
                    new XAttribute("wersjaSchemy", "1-0E"),
                    isKwartalny ? "VAT-7K" : "VAT-7"),
                new XElement(tns + "WariantFormularzaDekl", isKwartalny ? "17" : "23"));
            // The quarter comes from integer division: miesiac 6 gives 5/3 + 1 = 2, and miesiac 12
            // gives 4.
            if (isKwartalny)
                naglowekDekl.Add(new XElement(tns + "Kwartal", ((miesiac - 1) / 3 + 1).ToString()));

            var poz = new XElement(tns + "PozycjeSzczegolowe");
            foreach (var (nazwa, wart) in pola)
            {
                // Every value is rounded again and written with the "0" format, so no decimal
                // places appear.
                decimal v = Zaokr(wart);
                // Opcjonalne elementy schemy pomijane gdy puste (P_54, P_68, P_69)
                if (nazwa == "P_54" && v <= 0m) continue;
                // P_68 and P_69 are skipped only when both round to zero. With P_68 = -120 and
                // P_69 = 0, both are written, P_69 as 0.
                if ((nazwa == "P_68" || nazwa == "P_69") &&
                    Zaokr(pola.First(x => x.Key == "P_68").Value) == 0 &&
                    Zaokr(pola.First(x => x.Key == "P_69").Value) == 0)
                    continue;

                // Positions other than P_54, P_68 and P_69 are always written, even when they are
                // 0.
                poz.Add(new XElement(tns + nazwa,
                    v.ToString("0", CultureInfo.InvariantCulture)));
            }

            // The correction reason is trimmed and written after all numeric positions, only when
            // it is not blank.
            if (!string.IsNullOrWhiteSpace(uzasadnienieKorekty))
                poz.Add(new XElement(tns + "P_ORDZU", uzasadnienieKorekty.Trim()));

            // Pouczenia is always 1, placed after the positions.
            return new XElement(tns + "Deklaracja",
                naglowekDekl,
                poz,
                new XElement(tns + "Pouczenia", "1"));
        }

        // =====================================================================
        // Ewidencja - SprzedazWiersz / ZakupWiersz.
        // =====================================================================

        private static XElement CreateEwidencja(
            XNamespace tns, List<JpkV7Wiersz3Model> rows, bool isKwartalny, int miesiac)
        {
            // In quarterly mode only rows whose MiesiacOkresu equals the given month go into the
            // register; monthly mode takes every row.
            var wierszeOkresu = isKwartalny
                ? rows.Where(r => r.MiesiacOkresu == miesiac).ToList()
                : rows;

            var ewidencja = new XElement(tns + "Ewidencja");

            // Numbering starts at 1 for each section because of the pre-increment.
            int lpSprz = 0;
            decimal podatekNalezny = 0m;
            foreach (var r in wierszeOkresu.Where(r => !r.IsZakup))
            {
                ewidencja.Add(CreateSprzedazWiersz(tns, r, ++lpSprz));
                // The control total counts an amount only when its flag is on, with the same
                // GetFlag check used by SumaK for the declaration.
                podatekNalezny += KwotaF(r, "K_16") + KwotaF(r, "K_18") + KwotaF(r, "K_20") +
                                  KwotaF(r, "K_24") + KwotaF(r, "K_26") + KwotaF(r, "K_28") +
                                  KwotaF(r, "K_30") + KwotaF(r, "K_32") + KwotaF(r, "K_33") +
                                  KwotaF(r, "K_34") - KwotaF(r, "K_35") - KwotaF(r, "K_36");
            }

            // The control block follows all sale rows and holds their count and the unrounded
            // flagged tax sum, formatted by the shared helper.
            ewidencja.Add(new XElement(tns + "SprzedazCtrl",
                new XElement(tns + "LiczbaWierszySprzedazy", lpSprz.ToString()),
                new XElement(tns + "PodatekNalezny", JpkV7MExportService.FormatDecimal(podatekNalezny))));

            // Purchases are numbered separately from sales, again starting at 1.
            int lpZak = 0;
            decimal podatekNaliczony = 0m;
            foreach (var r in wierszeOkresu.Where(r => r.IsZakup))
            {
                ewidencja.Add(CreateZakupWiersz(tns, r, ++lpZak));
                // Input tax uses the same flag rule as the declaration, but without rounding.
                podatekNaliczony += KwotaF(r, "K_41") + KwotaF(r, "K_43") + KwotaF(r, "K_44") +
                                    KwotaF(r, "K_45") + KwotaF(r, "K_46") + KwotaF(r, "K_47");
            }

            // Purchase control block: the row count and the input tax total.
            ewidencja.Add(new XElement(tns + "ZakupCtrl",
                new XElement(tns + "LiczbaWierszyZakupow", lpZak.ToString()),
                new XElement(tns + "PodatekNaliczony", JpkV7MExportService.FormatDecimal(podatekNaliczony))));

            return ewidencja;
        }

        /// <summary>
        /// Returns exactly one of DI, NrKSeF, OFF or BFK. A KSeF number counts only when the
        /// KSeF environment (KSeFConfig) is "PROD" and the number is
        /// non-empty. Otherwise RO and WEW documents get DI, purchases from a PL counterparty get
        /// OFF, and everything else gets BFK.
        /// </summary>
        private static XElement KsefChoice(XNamespace tns, JpkV7Wiersz3Model row, bool zakup)
        {
            // A row with no document, or a blank number, gives an empty string here, which can
            // never pass the check below.
            string nrKSeF = (row.Dokument?.NumerKSeF ?? "").Trim();
            // The environment is compared ignoring case, and a non-empty number is also required.
            bool prod = string.Equals(
                Integrations.KSeF.KSeFConfig.GetEnvironment(), "PROD",
                StringComparison.OrdinalIgnoreCase) && nrKSeF.Length > 0;

            // Sales take TypDokumentu and purchases take DokumentZakupu, so RO and WEW are checked
            // against different fields.
            string typ = zakup ? row.DokumentZakupu : row.TypDokumentu;
            // RO and WEW get DI only when no production KSeF number applies; otherwise the number
            // wins.
            if ((typ == "RO" || typ == "WEW") && !prod)
                return new XElement(tns + "DI", "1");

            if (prod)
                return new XElement(tns + "NrKSeF", nrKSeF);

            // The country comes from the buyer NIP on the invoice for both sales and purchases;
            // anything other than "PL" counts as foreign.
            bool zagraniczny =
                JpkV7MExportService.ExtractCountryCode(row.Dokument?.NIPNabywcyZFaktury() ?? "") != "PL";
            // Only domestic purchases get OFF, so sales never reach it.
            if (zakup && !zagraniczny)
                return new XElement(tns + "OFF", "1");

            return new XElement(tns + "BFK", "1");
        }

        /// <summary>
        /// Writes the K_10..K_36 amounts and the margin amount of a sale row in schema order.
        /// </summary>
        private static void EmitKSprzedaz(XNamespace tns, XElement wiersz, JpkV7Wiersz3Model row)
        {
            // Fields written alone, only when they are active.
            var jednaKwota = new HashSet<string> { "K_10", "K_11", "K_12", "K_13", "K_14", "K_21", "K_22", "K_33", "K_34", "K_35", "K_36" };
            // Every field that belongs to a base/tax pair.
            var parySet = new HashSet<string>(ParyK.SelectMany(x => new[] { x.a, x.b }));

            // A field is active only when its flag is on and its amount is non-zero.
            bool Aktywne(string f) => row.GetFlag(f) && row.Kwota(f) != 0m;

            // Walking the numbers in order keeps the elements in schema sequence.
            for (int i = 10; i <= 36; i++)
            {
                string k = "K_" + i;
                if (jednaKwota.Contains(k))
                {
                    if (Aktywne(k)) wiersz.Add(new XElement(tns + k, JpkV7MExportService.FormatDecimal(row.Kwota(k))));
                    continue;
                }

                // K_ numbers in neither set are skipped.
                if (!parySet.Contains(k)) continue;
                // The second field of a pair is skipped here because it is written together with
                // the first.
                if (k != ParyK.First(x => x.a == k || x.b == k).a) continue; // drugi element pary razem z pierwszym
                var para = ParyK.First(x => x.a == k || x.b == k);
                // A pair is written if either half is active. With K_15 flagged at 0 and K_16 =
                // 23, both are written and K_15 is 0.
                if (!Aktywne(para.a) && !Aktywne(para.b)) continue;

                // Oba elementy obecne, gdy ktorykolwiek aktywny -
                // brak flagi daje wartosc 0.
                wiersz.Add(new XElement(tns + para.a,
                    JpkV7MExportService.FormatDecimal(row.GetFlag(para.a) ? row.Kwota(para.a) : 0m)));
                // A half whose flag is off is written as 0, not left out.
                wiersz.Add(new XElement(tns + para.b,
                    JpkV7MExportService.FormatDecimal(row.GetFlag(para.b) ? row.Kwota(para.b) : 0m)));
            }

            // The margin amount follows all K_ fields and uses the same active rule.
            if (row.GetFlag("SprzedazVAT_Marza") && row.Kwota("SprzedazVAT_Marza") != 0m)
                wiersz.Add(new XElement(tns + "SprzedazVAT_Marza",
                    JpkV7MExportService.FormatDecimal(row.Kwota("SprzedazVAT_Marza"))));
        }

        /// <summary>
        /// Builds one SprzedazWiersz with counterparty data, dates, KSeF choice, markers and
        /// amounts.
        /// </summary>
        private static XElement CreateSprzedazWiersz(XNamespace tns, JpkV7Wiersz3Model row, int lp)
        {
            var doc = row.Dokument;
            // The raw buyer NIP is kept so that the country prefix can be read from it below.
            string nipCalosc = doc?.NIPNabywcyZFaktury() ?? "";
            string nipNormal = JpkV7MExportService.CleanNip(nipCalosc);
            string nazwa = doc?.NazwaNabywcyZFaktury() ?? "";
            string kraj = JpkV7MExportService.ExtractCountryCode(nipCalosc);

            var wiersz = new XElement(tns + "SprzedazWiersz",
                new XElement(tns + "LpSprzedazy", lp.ToString()));

            // KodKrajuNadaniaTIN is written only for non-PL counterparties.
            if (kraj != "PL")
                wiersz.Add(new XElement(tns + "KodKrajuNadaniaTIN", kraj));

            // A blank cleaned NIP or a blank name is written as BRAK.
            wiersz.Add(new XElement(tns + "NrKontrahenta", string.IsNullOrWhiteSpace(nipNormal) ? "BRAK" : nipNormal));
            wiersz.Add(new XElement(tns + "NazwaKontrahenta", string.IsNullOrWhiteSpace(nazwa) ? "BRAK" : nazwa));
            wiersz.Add(new XElement(tns + "DowodSprzedazy", doc?.NumerDokumentu ?? ""));
            // Rows must carry a Dokument, because doc is dereferenced directly from here on.
            wiersz.Add(new XElement(tns + "DataWystawienia", doc!.DataWystawienia.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            // When the document date is missing, the sale date falls back to the issue date.
            wiersz.Add(new XElement(tns + "DataSprzedazy",
                (doc.DataDokumentu ?? doc.DataWystawienia).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));

            // Exactly one of DI, NrKSeF or BFK, since sales never get OFF.
            wiersz.Add(KsefChoice(tns, row, false));

            if (!string.IsNullOrEmpty(row.TypDokumentu))
                wiersz.Add(new XElement(tns + "TypDokumentu", row.TypDokumentu));

            // GTU_01..GTU_13 markers are written as 1 only when flagged, in numeric order.
            for (int n = 1; n <= 13; n++)
            {
                string flaga = "GTU_" + n.ToString("00");
                if (row.GetFlag(flaga)) wiersz.Add(new XElement(tns + flaga, "1"));
            }
            // The procedure markers follow in this fixed order, each written only when flagged.
            foreach (string f in new[] { "WSTO_EE", "IED", "TP", "TT_WNT", "TT_D", "MR_T", "MR_UZ", "I_42", "I_63", "B_SPV", "B_SPV_DOSTAWA", "B_MPV_PROWIZJA" })
                if (row.GetFlag(f)) wiersz.Add(new XElement(tns + f, "1"));

            // A corrected base gets DataZaplaty when a payment date exists and Zaplacono > 0.
            // Otherwise it gets TerminPlatnosci, taken from DataZaplaty or, if that is missing,
            // the issue date.
            if (row.GetFlag("KorektaPodstawyOpodt"))
            {
                wiersz.Add(new XElement(tns + "KorektaPodstawyOpodt", "1"));
                if (doc.DataZaplaty.HasValue && doc.Zaplacono > 0m)
                    wiersz.Add(new XElement(tns + "DataZaplaty", doc.DataZaplaty.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                else
                    wiersz.Add(new XElement(tns + "TerminPlatnosci",
                        (doc.DataZaplaty ?? doc.DataWystawienia).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            }

            // Amounts come after all markers, as the element order needs.
            EmitKSprzedaz(tns, wiersz, row);

            return wiersz;
        }

        // =====================================================================

        private static XElement CreateZakupWiersz(XNamespace tns, JpkV7Wiersz3Model row, int lp)
        {
            // Same active rule as in EmitKSprzedaz: the flag is on and the amount is non-zero.
            bool Aktywne(string f) => row.GetFlag(f) && row.Kwota(f) != 0m;

            var doc = row.Dokument;
            // The supplier data are read through the invoice's buyer NIP and name accessors.
            string nipCalosc = doc?.NIPNabywcyZFaktury() ?? "";
            string nipNormal = JpkV7MExportService.CleanNip(nipCalosc);
            string nazwa = doc?.NazwaNabywcyZFaktury() ?? "";
            string kraj = JpkV7MExportService.ExtractCountryCode(nipCalosc);

            var wiersz = new XElement(tns + "ZakupWiersz",
                new XElement(tns + "LpZakupu", lp.ToString()));

            // KodKrajuNadaniaTIN is written only for non-PL counterparties.
            if (kraj != "PL")
                wiersz.Add(new XElement(tns + "KodKrajuNadaniaTIN", kraj));

            // A blank cleaned NIP or a blank name is written as BRAK.
            wiersz.Add(new XElement(tns + "NrDostawcy", string.IsNullOrWhiteSpace(nipNormal) ? "BRAK" : nipNormal));
            wiersz.Add(new XElement(tns + "NazwaDostawcy", string.IsNullOrWhiteSpace(nazwa) ? "BRAK" : nazwa));
            wiersz.Add(new XElement(tns + "DowodZakupu", doc?.NumerDokumentu ?? ""));
            // DataZakupu is the issue date, and a Dokument is required here.
            wiersz.Add(new XElement(tns + "DataZakupu",
                doc!.DataWystawienia.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));

            // Exactly one of DI, NrKSeF, OFF or BFK, decided for the purchase side.
            wiersz.Add(KsefChoice(tns, row, true));

            // The purchase document type is written only when set.
            if (!string.IsNullOrEmpty(row.DokumentZakupu))
                wiersz.Add(new XElement(tns + "DokumentZakupu", row.DokumentZakupu));

            // The IMP marker comes before the amounts.
            if (row.GetFlag("IMP"))
                wiersz.Add(new XElement(tns + "IMP", "1"));

            // K_40/K_41 i K_42/K_43 zawsze w parze.
            if (Aktywne("K_40") || Aktywne("K_41"))
            {
                // A pair is written if either half is active, and a half whose flag is off is
                // written as 0.
                wiersz.Add(new XElement(tns + "K_40", JpkV7MExportService.FormatDecimal(row.GetFlag("K_40") ? row.Kwota("K_40") : 0m)));
                wiersz.Add(new XElement(tns + "K_41", JpkV7MExportService.FormatDecimal(row.GetFlag("K_41") ? row.Kwota("K_41") : 0m)));
            }
            if (Aktywne("K_42") || Aktywne("K_43"))
            {
                wiersz.Add(new XElement(tns + "K_42", JpkV7MExportService.FormatDecimal(row.GetFlag("K_42") ? row.Kwota("K_42") : 0m)));
                wiersz.Add(new XElement(tns + "K_43", JpkV7MExportService.FormatDecimal(row.GetFlag("K_43") ? row.Kwota("K_43") : 0m)));
            }
            // These fields are written alone, only when active.
            foreach (string f in new[] { "K_44", "K_45", "K_46", "K_47" })
            {
                if (Aktywne(f)) wiersz.Add(new XElement(tns + f, JpkV7MExportService.FormatDecimal(row.Kwota(f))));
            }
            // The margin purchase amount is written last, only when flagged and non-zero.
            if (row.GetFlag("ZakupVAT_Marza") && row.Kwota("ZakupVAT_Marza") != 0m)
                wiersz.Add(new XElement(tns + "ZakupVAT_Marza", JpkV7MExportService.FormatDecimal(row.Kwota("ZakupVAT_Marza"))));

            return wiersz;
        }

        /// <summary>
        /// Rounding is forwarded to the shared helper, so the declaration uses the same rule as the
        /// other JPK export.
        /// </summary>
        internal static decimal Zaokr(decimal v) => JpkV7MExportService.Zaokr(v);
    }
}
