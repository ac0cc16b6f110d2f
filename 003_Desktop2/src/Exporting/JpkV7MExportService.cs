/*
 * Builds a Polish VAT file, either the monthly V7M form or the quarterly V7K form, from invoice
 * documents and saves it as XML at a path the user picks. SplitDokumenty sorts documents into
 * sales and purchases by document type. ExportInternal then opens a save dialog and, only if a
 * path is chosen, assembles four sections in order: header, taxpayer, declaration and register.
 * All of them are built in the V7M namespace, and a quarterly export moves them to the V7K
 * namespace afterwards. CreateDeklaracja aggregates the documents through AggregateSprzedaz and
 * AggregateZakup, applies any caller overrides, rounds every position to whole złoty with Zaokr
 * and returns the rounded positions alongside the XML. ComputeDeklaracja reuses the same split and
 * calculation without a dialog or file, while CreateEwidencja writes one two-decimal row per
 * document plus control totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Xml.Linq;
using FakturaData;
using Microsoft.Win32;

namespace Desktop2.Exporting;

/// <summary>
/// Eksport JPK_V7M(2) vs Schema_V7M(2) — Centrum Informatyki Podatkowej (CIP).
/// Format: sekwencje zagniezdzone, pozycje sekwencji typu xsd:integer (P_10..P_58).
/// targetNamespace wzor/2021/12/27/11148/; kwartalnie JPK_V7K(2), wzor/2021/12/27/11149/.
/// </summary>
internal static class JpkV7MExportService
{
    /// <summary>
    /// Main namespace that every built element uses, except the natural-person child elements in
    /// CreatePodmiot, which use Etd.
    /// </summary>
    private static readonly XNamespace Tns = "http://crd.gov.pl/wzor/2021/12/27/11148/";
    /// <summary>
    /// Quarterly namespace: ExportInternal declares it as the tns prefix and renames every Tns
    /// element into it once the whole tree is built.
    /// </summary>
    private static readonly XNamespace TnsK = "http://crd.gov.pl/wzor/2021/12/27/11149/";
    /// <summary>
    /// Namespace of the natural-person NIP, name and birth-date elements; the quarterly rename
    /// matches only Tns, so these keep this namespace in both modes.
    /// </summary>
    private static readonly XNamespace Etd = "http://crd.gov.pl/xml/schematy/dziedzinowe/mf/2021/06/08/eD/DefinicjeTypy/";
    private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema";

    /// <summary>
    /// Convenience overload that applies no overrides and discards the computed declaration.
    /// </summary>
    public static bool Export(IEnumerable<Dokument> allDokumenty,
        Podatnik podatnik, int rok, int miesiac, int celZlozenia, string kodUrzedu,
        bool isKwartalny = false, string? uzasadnienieKorekty = null)
    {
        return Export(allDokumenty, podatnik, rok, miesiac, celZlozenia, kodUrzedu, isKwartalny, uzasadnienieKorekty, out _);
    }

    /// <summary>
    /// Overload for callers that replace individual positions, keyed by names such as "P_51"; the
    /// rounded declaration actually written comes back through deklaracja.
    /// </summary>
    public static bool Export(IEnumerable<Dokument> allDokumenty,
        Podatnik podatnik, int rok, int miesiac, int celZlozenia, string kodUrzedu,
        bool isKwartalny, string? uzasadnienieKorekty,
        IReadOnlyDictionary<string, decimal>? overrides, out JpkV7DeklaracjaWynik deklaracja)
    {
        return ExportInternal(allDokumenty, podatnik, rok, miesiac, celZlozenia, kodUrzedu, isKwartalny, uzasadnienieKorekty, overrides, out deklaracja);
    }

    /// <summary>
    /// Same as the overrides overload with overrides set to null, so every position is the computed
    /// value.
    /// </summary>
    public static bool Export(IEnumerable<Dokument> allDokumenty,
        Podatnik podatnik, int rok, int miesiac, int celZlozenia, string kodUrzedu,
        bool isKwartalny, string? uzasadnienieKorekty, out JpkV7DeklaracjaWynik deklaracja)
    {
        return ExportInternal(allDokumenty, podatnik, rok, miesiac, celZlozenia, kodUrzedu, isKwartalny, uzasadnienieKorekty, null, out deklaracja);
    }

    /// <summary>
    /// The steps run in a fixed order: split the documents, show the dialog, and only after a path
    /// is chosen build and save the tree. Returns false on cancel and true after the save.
    /// </summary>
    private static bool ExportInternal(IEnumerable<Dokument> allDokumenty,
        Podatnik podatnik, int rok, int miesiac, int celZlozenia, string kodUrzedu,
        bool isKwartalny, string? uzasadnienieKorekty,
        IReadOnlyDictionary<string, decimal>? overrides, out JpkV7DeklaracjaWynik deklaracja)
    {
        // Assigned first because the cancel path returns before CreateDeklaracja can fill the out
        // parameter, so a false result leaves deklaracja null.
        deklaracja = null!;
        SplitDokumenty(allDokumenty, out var sprzedaz, out var zakup);

        // In quarterly mode miesiac holds the quarter number, so quarter 2 suggests
        // JPK_V7K_<rok>_Q2.xml, while monthly month 3 suggests JPK_V7M_<rok>_03.xml.
        var kvartalSuffix = isKwartalny ? $"Q{miesiac}" : $"{miesiac:D2}";
        var saveDialog = new SaveFileDialog
        {
            Title = "Zapisz plik JPK " + (isKwartalny ? "V7K" : "V7M"),
            AddExtension = true,
            Filter = "Plik XML (*.xml)|*.xml",
            DefaultExt = ".xml",
            FileName = $"JPK_{(isKwartalny ? "V7K" : "V7M")}_{rok}_{kvartalSuffix}.xml",
            RestoreDirectory = true
        };
        // ShowDialog returns bool?, and both null and false count as cancel, so nothing is built
        // or written.
        if (saveDialog.ShowDialog() != true) return false;

        // Arguments are evaluated left to right, so the declaration is computed before the
        // register; both read the same sprzedaz and zakup lists and neither adds nor removes
        // documents.
        var root = new XElement(Tns + "JPK",
            new XAttribute(XNamespace.Xmlns + "tns", (isKwartalny ? TnsK : Tns).NamespaceName),
            new XAttribute(XNamespace.Xmlns + "etd", Etd.NamespaceName),
            CreateNaglowek(rok, miesiac, celZlozenia, kodUrzedu, isKwartalny),
            CreatePodmiot(podatnik),
            CreateDeklaracja(sprzedaz, zakup, rok, miesiac, celZlozenia, uzasadnienieKorekty, overrides, out deklaracja, isKwartalny),
            CreateEwidencja(sprzedaz, zakup));
        // The parts are built in the V7M namespace; a quarterly file moves them all to the V7K one.
        if (isKwartalny)
            foreach (var el in root.DescendantsAndSelf().Where(e => e.Name.Namespace == Tns).ToList())
                el.Name = TnsK + el.Name.LocalName;

        // The declaration pins the encoding to UTF-8, and Save writes to the chosen path,
        // replacing any existing file there.
        var doc = new XDocument(new XDeclaration("1.0", "UTF-8", null), root);
        doc.Save(saveDialog.FileName);
        return true;
    }

    /// <summary>
    /// Oblicza deklarację VAT bez zapisu pliku JPK.
    /// </summary>
    public static void ComputeDeklaracja(IEnumerable<Dokument> allDokumenty,
        int rok, int miesiac, int celZlozenia, string? uzasadnienieKorekty,
        out JpkV7DeklaracjaWynik deklaracja)
    {
        // Uses the same split as the export, so exactly the same documents count here as in the
        // written file.
        SplitDokumenty(allDokumenty, out var sprzedaz, out var zakup);
        // No overrides are passed, and the quarterly flag only changes header elements, so the
        // positions match a monthly or quarterly export without overrides. The returned XElement
        // is ignored.
        CreateDeklaracja(sprzedaz, zakup, rok, miesiac, celZlozenia, uzasadnienieKorekty, null, out deklaracja);
    }

    /// <summary>
    /// Null propagation means a null taxpayer or a missing type counts as not a natural person;
    /// CreatePodmiot makes the same test.
    /// </summary>
    public static bool IsOsobaFizyczna(Podatnik? podatnik) =>
        podatnik?.RodzajPodatnika?.RodzajPodatnikaEnum == RodzajPodatnikaEnum.OsobaFizyczna;

    // ---------------------------------------------------------------
    // 1. SPLIT FAKTUR
    // ---------------------------------------------------------------

    internal static void SplitDokumenty(IEnumerable<Dokument> allDokumenty,
        out List<Dokument> sprzedaz, out List<Dokument> zakup)
    {
        sprzedaz = [];
        zakup = [];

        // A null sequence is treated as empty, so both lists come back empty instead of throwing.
        foreach (var dok in allDokumenty ?? [])
        {
            var typ = dok.TypDokumentu?.TypyDokumentowEnum;
            // Documents without a type go into neither list and so appear neither in the
            // declaration nor in the register.
            if (typ == null) continue;

            // The sales test runs first, so a type accepted by both predicates is counted only as
            // a sale; a type accepted by neither is ignored.
            if (IsSprzedaz(typ.Value)) sprzedaz.Add(dok);
            else if (IsZakup(typ.Value)) zakup.Add(dok);
        }
    }

    /// <summary>
    /// Closed list of sale types; a document type outside this list reaches the export only if
    /// CzyDokumentZakupu accepts it as a purchase.
    /// </summary>
    private static bool IsSprzedaz(TypyDokumentowEnum typ) => typ is
        TypyDokumentowEnum.FVSprzedaz or
        TypyDokumentowEnum.Paragon or
        TypyDokumentowEnum.FKorekta or
        TypyDokumentowEnum.Fmarza or
        TypyDokumentowEnum.FWDT or
        TypyDokumentowEnum.CommercialInvoice or
        TypyDokumentowEnum.Feksportowa or
        TypyDokumentowEnum.Fkoncowa;

    /// <summary>
    /// Purchase types are decided by DokumentTypy.CzyDokumentZakupu rather than listed here.
    /// </summary>
    private static bool IsZakup(TypyDokumentowEnum typ) =>
        FakturaData.DokumentTypy.CzyDokumentZakupu(typ);

    // ---------------------------------------------------------------
    // 2. NAGLOWEK
    // ---------------------------------------------------------------

    private static XElement CreateNaglowek(int rok, int miesiac, int celZlozenia, string kodUrzedu, bool isKwartalny = false)
    {
        // Both system codes carry the variant "(2)", which matches the WariantFormularza value
        // written below.
        var kodSys = isKwartalny ? "JPK_V7K (2)" : "JPK_V7M (2)";
        // In quarterly mode miesiac is the quarter: the header takes the month closing it (Q2 gives
        // 6) and the quarter itself goes into the declaration header.
        var okresElement = new XElement(Tns + "Miesiac", (isKwartalny ? miesiac * 3 : miesiac).ToString());

        // DataWytworzeniaJPK uses the local clock at build time with no offset. An office code of
        // four or more characters keeps only its first four, so "1471 XYZ" becomes "1471"; a
        // shorter code is written unchanged.
        return new XElement(Tns + "Naglowek",
            new XElement(Tns + "KodFormularza",
                new XAttribute("kodSystemowy", kodSys),
                new XAttribute("wersjaSchemy", "1-0E"),
                "JPK_VAT"),
            new XElement(Tns + "WariantFormularza", "2"),
            new XElement(Tns + "DataWytworzeniaJPK",
                DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)),
            new XElement(Tns + "NazwaSystemu", "Faktura VAT 2027"),
            new XElement(Tns + "CelZlozenia",
                new XAttribute("poz", "P_7"),
                celZlozenia.ToString()),
            new XElement(Tns + "KodUrzedu", kodUrzedu is { Length: >= 4 } k ? k[..4] : kodUrzedu),
            new XElement(Tns + "Rok", rok.ToString()),
            okresElement);
    }

    // ---------------------------------------------------------------
    // 3. PODMIOT
    // ---------------------------------------------------------------

    private static XElement CreatePodmiot(Podatnik podatnik)
    {
        var podmiot = new XElement(Tns + "Podmiot1",
            new XAttribute("rola", "Podatnik"));

        // CleanNip strips dashes, spaces and "PL", so "PL 123-456-78-90" becomes "1234567890"; an
        // empty result is written as BRAK in both branches.
        var nip = CleanNip(podatnik?.NIP);
        var isOsobaFizyczna = podatnik?.RodzajPodatnika?.RodzajPodatnikaEnum == RodzajPodatnikaEnum.OsobaFizyczna;

        // Natural persons get NIP, first name, surname and birth date in the Etd namespace; a
        // missing name becomes an empty string and a missing birth date an empty element.
        if (isOsobaFizyczna)
        {
            var osobaFizyczna = new XElement(Tns + "OsobaFizyczna",
                new XElement(Etd + "NIP", string.IsNullOrWhiteSpace(nip) ? "BRAK" : nip),
                new XElement(Etd + "ImiePierwsze", podatnik?.PierwszeImieOsobaFizyczna ?? ""),
                new XElement(Etd + "Nazwisko", podatnik?.NazwiskoOsobaFizyczna ?? ""),
                new XElement(Etd + "DataUrodzenia",
                    podatnik?.DataUrodzeniaOsobaFizyczna?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? ""));
            podmiot.Add(osobaFizyczna);
            // Email is always written, even when empty, while Telefon is added only for a
            // non-blank phone; the other branch follows the same rule.
            podmiot.Add(new XElement(Tns + "Email", podatnik?.Email ?? ""));
            if (!string.IsNullOrWhiteSpace(podatnik?.Phone))
                podmiot.Add(new XElement(Tns + "Telefon", podatnik.Phone));
        }
        else
        {
            // Legal entities keep NIP and PelnaNazwa in Tns; a null podatnik also lands here, with
            // an empty name and NIP BRAK.
            var osobaNiefizyczna = new XElement(Tns + "OsobaNiefizyczna",
                new XElement(Tns + "NIP", string.IsNullOrWhiteSpace(nip) ? "BRAK" : nip),
                new XElement(Tns + "PelnaNazwa", podatnik?.Name ?? ""));
            podmiot.Add(osobaNiefizyczna);
            podmiot.Add(new XElement(Tns + "Email", podatnik?.Email ?? ""));
            if (!string.IsNullOrWhiteSpace(podatnik?.Phone))
                podmiot.Add(new XElement(Tns + "Telefon", podatnik.Phone));
        }

        return podmiot;
    }

    // ---------------------------------------------------------------
    // 4. DEKLARACJA — VAT-7 (P_10-P_54, P_58 + P_68, P_69)
    // WSZYSTKO tutaj wylacznie xsd:integer.
    // ---------------------------------------------------------------

    private static XElement CreateDeklaracja(List<Dokument> sprzedaz, List<Dokument> zakup,
        int rok, int miesiac, int celZlozenia, string? uzasadnienieKorekty, IReadOnlyDictionary<string, decimal>? overrides, out JpkV7DeklaracjaWynik wynik, bool isKwartalny = false)
    {
        // The aggregates hold unrounded document sums; each declaration position below does its
        // own rounding.
        var se = AggregateSprzedaz(sprzedaz);
        var za = AggregateZakup(zakup);

        // Bazowe wartości, bez zaokrąglenia.
        var netZ1 = se.NettoPozaKraj;          
        // P_12 receives the same foreign-buyer net as P_11 (see AggregateSprzedaz), but only netZ1
        // is added into P_37.
        var netZ2 = se.NettoUslugiUE;          
        var netZ3 = se.NettoImpUslug28b;       
        var vatZ3 = se.VatImpUslug28b;         
        var netZ5 = se.NettoDostArt17;         
        var vatZ5 = se.VatDostArt17;           

        // These unrounded purchase VAT sums feed P_51, while the rounded poz41 and poz43 feed
        // P_48.
        var vatB1 = za.VatTrwale;              
        var vatB2 = za.VatPozostale;            

        // VAT of FWNT documents with a foreign buyer: it is written as P_35 and subtracted both in
        // P_38 and in the P_51 calculation.
        decimal vatFWTransporty = se.VatWntTransport; 
        decimal vatFWS = 0m; 

        // --- P_37: Suma należności netto (suma kwot zaokrąglonych) ---
        var sumaNetto = Zaokr(se.NettoZw) + Zaokr(netZ1) + Zaokr(se.Netto0) +
                        Zaokr(se.Netto5) + Zaokr(se.Netto8) + Zaokr(se.Netto23) +
                        Zaokr(se.NettoWdt) + Zaokr(se.NettoEksport) +
                        Zaokr(se.NettoWnt) + Zaokr(se.NettoOdwrotne) + Zaokr(netZ3) + Zaokr(netZ5);

        // --- P_38: Suma należności VAT (suma kwot zaokrąglonych) ---
        var sumaVat = Zaokr(se.Vat5) + Zaokr(se.Vat8) + Zaokr(se.Vat23) + Zaokr(se.VatWnt) + Zaokr(se.VatOdwrotne) + Zaokr(vatZ3) + Zaokr(vatZ5) - Zaokr(vatFWTransporty) - Zaokr(vatFWS);

        // --- P_40/41, P_42/43: Pozostałe odliczenia — ZAOKRĄGLAMY całą kwotę ---
        var poz40 = Zaokr(za.NettoTrwale);
        // Each total is rounded as a whole rather than per document: two purchases with 0.40 VAT
        // each sum to 0.80 and give P_41 = 1.
        var poz41 = Zaokr(za.VatTrwale);
        var poz42 = Zaokr(za.NettoPozostale);
        var poz43 = Zaokr(za.VatPozostale);

        // --- P_48: Razem odliczenia VAT ---
        var poz48 = Zaokr(poz41) + Zaokr(poz43);

        // --- P_49 i P_52 ---
        var vatMRozchody = 0m;
        var vatMNadwyzka = 0m;

        // --- P_51: różnica podatku należnego i odliczonego, nie mniej niż 0 ---
        var sumVatNalez = se.Vat5 + se.Vat8 + se.Vat23 + se.VatWnt + se.VatOdwrotne + vatZ3 + vatZ5 - vatFWTransporty - vatFWS;
        // Unrounded due VAT and deductible VAT are each rounded once and then subtracted.
        var sumVatOdlicz = vatB1 + vatB2;
        // Example: due 1000.49 and deductible 300.60 give 1000 - 301 = 699. A negative difference
        // is clamped to 0 just below.
        var pozornyVat51 = Zaokr(sumVatNalez) - Zaokr(sumVatOdlicz);

        if (pozornyVat51 < 0)
        {
            pozornyVat51 = 0m;
        }

        // --- P_53: nadwyżka odliczeń nad podatkiem należnym (tylko gdy P_51 = 0) ---
        var roznicaNadwRozch = 0m;
        // With vatMRozchody and vatMNadwyzka at zero, the test reduces to P_51 = 0 and P_48 >=
        // P_38. For example, P_38 = 500 and P_48 = 800 give P_53 = 300, and P_48 = 500 gives P_53
        // = 0.
        if (pozornyVat51 <= 0 && Zaokr(poz48) + Zaokr(vatMRozchody) + Zaokr(vatMNadwyzka) - Zaokr(sumaVat) >= 0)
        {
            roznicaNadwRozch = Zaokr(poz48) - Zaokr(sumaVat) + Zaokr(vatMRozchody) + Zaokr(vatMNadwyzka);
        }

        // --- P_68 (Korekta netto) i P_69 (Korekta VAT) ---
        // Only a reduction is reported (the fields take no positive value); an increase gives 0.
        var poz68 = Math.Min(se.Korekta68Netto, 0m);
        var poz69 = Math.Min(se.Korekta69Vat, 0m);

        // The P_ elements are emitted in this list's order, so the list order is the order inside
        // PozycjeSzczegolowe; entries given a literal 0 are always written as 0 unless overridden.
        var pozycje = new List<KeyValuePair<string, decimal>>
        {
            new("P_10", se.NettoZw), new("P_11", netZ1), new("P_12", netZ2),
            new("P_13", se.Netto0), new("P_14", 0),
            new("P_15", se.Netto5), new("P_16", se.Vat5),
            new("P_17", se.Netto8), new("P_18", se.Vat8),
            new("P_19", se.Netto23), new("P_20", se.Vat23),
            new("P_21", se.NettoWdt), new("P_22", se.NettoEksport),
            new("P_23", se.NettoWnt), new("P_24", se.VatWnt),
            new("P_25", 0), new("P_26", 0),
            new("P_27", se.NettoOdwrotne), new("P_28", se.VatOdwrotne),
            new("P_29", netZ3), new("P_30", vatZ3),
            new("P_31", netZ5), new("P_32", vatZ5),
            new("P_33", 0), new("P_34", 0), new("P_35", vatFWTransporty), new("P_36", vatFWS), 
            new("P_37", sumaNetto), new("P_38", sumaVat), new("P_39", 0),
            new("P_40", poz40), new("P_41", poz41), new("P_42", poz42), new("P_43", poz43),
            new("P_44", 0), new("P_45", 0), new("P_46", 0), new("P_47", 0),
            new("P_48", poz48), new("P_49", vatMRozchody),
            new("P_50", 0), new("P_51", pozornyVat51), new("P_52", vatMNadwyzka),
            new("P_53", roznicaNadwRozch), new("P_54", 0),
            new("P_58", 0),
            new("P_68", poz68), new("P_69", poz69)
        };

        // An override replaces a raw value before rounding, and keys not in the list are ignored.
        // The sums computed above (P_37, P_38, P_51, P_53) are not recalculated from overridden
        // inputs.
        if (overrides != null && overrides.Count > 0)
        {
            for (int i = 0; i < pozycje.Count; i++)
            {
                if (overrides.TryGetValue(pozycje[i].Key, out var val))
                {
                    pozycje[i] = new KeyValuePair<string, decimal>(pozycje[i].Key, val);
                }
            }
        }
        // Every position, overridden or not, is rounded to whole złoty here; Poz rounds again
        // later, which leaves these integers unchanged.
        var zaokroglone = pozycje.Select(kv => new KeyValuePair<string, decimal>(kv.Key, Zaokr(kv.Value))).ToList();

        // The result holds exactly the rounded values that are written into the XML.
        wynik = new JpkV7DeklaracjaWynik(zaokroglone);

        // A quarterly file adds Kwartal with the quarter number, while a monthly one passes null,
        // which XElement skips. P_ORDZU is added trimmed, and only when a non-blank justification
        // is given.
        return new XElement(Tns + "Deklaracja",
            new XElement(Tns + "Naglowek",
                new XElement(Tns + "KodFormularzaDekl",
                    new XAttribute("kodSystemowy", isKwartalny ? "VAT-7K (16)" : "VAT-7 (22)"),
                    new XAttribute("kodPodatku", "VAT"),
                    new XAttribute("rodzajZobowiazania", "Z"),
                    new XAttribute("wersjaSchemy", "1-0E"),
                    isKwartalny ? "VAT-7K" : "VAT-7"),
                new XElement(Tns + "WariantFormularzaDekl", isKwartalny ? "16" : "22"),
                isKwartalny ? new XElement(Tns + "Kwartal", miesiac.ToString()) : null),
            new XElement(Tns + "PozycjeSzczegolowe", [
                .. zaokroglone.Select(kv => Poz(kv.Key, kv.Value)),
                string.IsNullOrWhiteSpace(uzasadnienieKorekty) ? null : new XElement(Tns + "P_ORDZU", uzasadnienieKorekty.Trim())
            ]),
            new XElement(Tns + "Pouczenia", "1"));
    }

    /// <summary>
    /// Rounds in two steps on the absolute value: first to 2 decimals away from zero, then to whole
    /// złoty. For example, 2.495 becomes 2.50 and then 3, and since the sign is reapplied at the
    /// end, -2.5 gives -3.
    /// </summary>
    internal static decimal Zaokr(decimal value)
    {
        // Round half away from zero (schemat JPK_V7M). np. 879.175 -> 879
        var av = Math.Round(Math.Abs(value), 2, MidpointRounding.AwayFromZero);
        var i = Math.Truncate(av);
        // The fraction left after truncation decides the result: 879.175 becomes 879.18 with
        // fraction 0.18, which stays at 879.
        if (av - i >= 0.5m) i += 1m;
        return value < 0 ? -i : i;
    }

    // ---------------------------------------------------------------
    // 5. EWIDENCJA — SprzedazWiersz + ZakupWiersz + kontrolki
    // ---------------------------------------------------------------

    private static XElement Poz(string name, decimal value)
    {
        // Kwoty w deklaracji JPK_V7M są zaokrąglane do pełnych złotych (Zaokr).
        var integerValue = Zaokr(value);
        // Format "0" with invariant culture gives a bare integer with no separators, for example
        // "-120".
        return new XElement(Tns + name, integerValue.ToString("0", CultureInfo.InvariantCulture));
    }

    private static XElement CreateEwidencja(List<Dokument> sprzedaz, List<Dokument> zakup)
    {
        var ewidencja = new XElement(Tns + "Ewidencja");

        // --- SPRZEDAZ ---
        int liczbaSprzedazy = 0;
        decimal podatekNalezny = 0;

        // Rows are numbered from 1 in list order, and the final counter is the row count written
        // to SprzedazCtrl.
        foreach (var dok in sprzedaz)
        {
            liczbaSprzedazy++;
            var wiersz = CreateSprzedazWiersz(dok, liczbaSprzedazy);
            ewidencja.Add(wiersz);

            // Obliczenie podatku należnego per wiersz
            var pozycje = dok.PozycjeDokumentu ?? [];
            foreach (var poz in pozycje)
            {
                // Only items with a positive rate contribute. Exempt names (-1), 0% and a null
                // rate (GetVatPercent returns 0) are skipped, and the stored sign of KwotaVAT is
                // kept unchanged.
                if (GetVatPercent(poz.StawkaVAT) > 0)
                    podatekNalezny += poz.KwotaVAT;
            }
        }

        // Control totals keep two decimals through FormatDecimal instead of the whole-złoty
        // rounding used in the declaration.
        ewidencja.Add(new XElement(Tns + "SprzedazCtrl",
            new XElement(Tns + "LiczbaWierszySprzedazy", liczbaSprzedazy.ToString()),
            new XElement(Tns + "PodatekNalezny", FormatDecimal(podatekNalezny))
        ));

        // --- ZAKUP ---
        int liczbaZakup = 0;
        decimal podatekNaliczony = 0;

        foreach (var dok in zakup)
        {
            liczbaZakup++;
            var wiersz = CreateZakupWiersz(dok, liczbaZakup);
            ewidencja.Add(wiersz);

            var pozycje = dok.PozycjeDokumentu ?? [];
            // This sums item VAT with the same sign rule as the rows: a negative gross forces it
            // negative.
            var vatDok = pozycje.Sum(p => p.KwotaVAT);
            // For example, a gross of -123 with item VAT 23 adds -23, while a positive gross adds
            // the item VAT as stored.
            podatekNaliczony += dok.WartoscBrutto < 0 ? -Math.Abs(vatDok) : vatDok;
        }

        ewidencja.Add(new XElement(Tns + "ZakupCtrl",
            new XElement(Tns + "LiczbaWierszyZakupow", liczbaZakup.ToString()),
            new XElement(Tns + "PodatekNaliczony", FormatDecimal(podatekNaliczony))
        ));

        return ewidencja;
    }

    // ---------------------------------------------------------------
    // 6. WSPOLNE HELPERS — czyszczenie i formatowanie
    // ---------------------------------------------------------------

    internal static string CleanNip(string? nip)
    {
        // Null or blank input returns an empty string, which callers write as BRAK.
        if (string.IsNullOrWhiteSpace(nip)) return "";
        // Removal is case-sensitive and applies to "PL" anywhere in the text, not only as a
        // prefix; "pl123" keeps its lowercase letters.
        return nip.Replace("-", "").Replace(" ", "").Replace("PL", "").Trim();
    }

    /// <summary>
    /// Math.Round without a mode uses banker's rounding, so 2.345 gives 2.34 and 2.355 gives 2.36;
    /// the output always shows two decimals with a dot.
    /// </summary>
    internal static string FormatDecimal(decimal value) =>
        Math.Round(value, 2).ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// Wyodrębnia liczbę procentową ze StawkaVAT.Name
    /// np. "23%" → 23, "8%" → 8, "22%" → 23, "7%" → 8, "0%" → 0, "Zw." → -1
    /// </summary>
    internal static decimal GetVatPercent(StawkaVAT stawka)
    {
        // A missing rate counts as 0%, so GroupByVatRate puts such items in Netto0.
        if (stawka == null) return 0;
        // Names are compared after trimming and lowering with the current culture, so " 23% " and
        // "ZW." match.
        var name = (stawka.Name ?? "").Trim().ToLower();
        if (name == "23%" || name == "22%") return 23; // Stare 22% wciągamy pod nowe 23%
        if (name == "8%" || name == "7%") return 8; // Starą 7% wciągamy pod nowe 8%
        if (name == "5%") return 5;
        if (name == "0%") return 0;
        // The -1 sentinel equals no bucket rate, and callers test > 0, so exempt items never count
        // as taxed.
        if (name == "zw." || name == "zw" || name == "np." || name == "np") return -1; // zwolnione sentinel
        // Any other name falls back to the numeric Wartosc, so a name such as "VAT 23" with
        // Wartosc 23 gives 23.
        return (decimal)stawka.Wartosc; // fallback
    }

    /// <summary>
    /// Uses the same four names as GetVatPercent's -1 case, so GroupByVatRate can route exempt
    /// items by name.
    /// </summary>
    internal static bool IsZwolniona(StawkaVAT stawka)
    {
        if (stawka == null) return false;
        var name = (stawka.Name ?? "").Trim().ToLower();
        return name == "zw." || name == "zw" || name == "np." || name == "np";
    }

    /// <summary>
    /// Grupuje sumy netto/VAT z pozycji dokumentu per stawka VAT.
    /// Zwraca: NettoZw (zwolnione), Netto0 (0%), Netto5, Vat5, Netto8, Vat8, Netto23, Vat23
    /// </summary>
    internal struct VatGroupSums
    {
        /// <summary>
        /// Netto and Vat total every item whatever its rate; CreateSprzedazWiersz writes them for
        /// FWNT, FWDT and export rows.
        /// </summary>
        public decimal Netto, Vat;
        public decimal Netto0;
        public decimal NettoZw; // pozycje Zw/np → P_10
        public decimal Netto5, Vat5;
        public decimal Netto8, Vat8;
        public decimal Netto23, Vat23;
    }

    internal static VatGroupSums GroupByVatRate(List<PozycjaDokumentu> pozycje)
    {
        var result = new VatGroupSums();

        foreach (var poz in pozycje)
        {
            // The rate is computed first, but the exemption check below decides before any rate
            // comparison.
            var vatPercent = GetVatPercent(poz.StawkaVAT);

            // Every item is counted in the totals, including rates that match no bucket; a
            // fallback rate of 3, for example, reaches only Netto and Vat.
            result.Netto += poz.WartoscNetto;
            result.Vat += poz.KwotaVAT;

            // The buckets are exclusive, and each item lands in at most one of them.
            if (IsZwolniona(poz.StawkaVAT))
            {
                // pozycje zwolnione/np. → NettoZw (P_10)
                result.NettoZw += poz.WartoscNetto;
            }
            else if (vatPercent == 0)
                result.Netto0 += poz.WartoscNetto;
            else if (vatPercent == 5)
            {
                result.Netto5 += poz.WartoscNetto;
                result.Vat5 += poz.KwotaVAT;
            }
            else if (vatPercent == 7 || vatPercent == 8) // Przyjmujemy, że stare 7% to 8%
            {
                // Rates 7 and 22 arrive here only through the Wartosc fallback, because
                // GetVatPercent already maps those names to 8 and 23.
                result.Netto8 += poz.WartoscNetto;
                result.Vat8 += poz.KwotaVAT;
            }
            else if (vatPercent == 22 || vatPercent == 23) // Stare 22% wciągnęliśmy pod 23%
            {
                result.Netto23 += poz.WartoscNetto;
                result.Vat23 += poz.KwotaVAT;
            }
        }

        return result;
    }

    internal static bool IsNabywcaZagraniczny(Dokument dok)
    {
        // The buyer NIP is read from the document's buyer snapshot; a null document or a missing
        // NIP gives an empty string and therefore counts as domestic.
        var nipRaw = (dok != null ? NabywcaSnapshotExtensions.NIPNabywcyZFaktury(dok) : null) ?? "";
        var nip = nipRaw.Trim();
        if (string.IsNullOrEmpty(nip)) return false;
        // "DE123456789" gives DE, which is foreign, while "1234567890" gives PL; lowercase
        // prefixes are uppercased, so "pl…" counts as domestic.
        var country = ExtractCountryCode(nip);
        return country != "PL";
    }

    /// <summary>
    /// Wyciąga kod kraju z NIP kontrahenta. Format: PL9999999999 → "PL", "P99999999" → "PL"
    /// </summary>
    internal static string ExtractCountryCode(string nip)
    {
        // Blank input defaults to PL, and so does any number that does not start with two letters.
        if (string.IsNullOrWhiteSpace(nip)) return "PL";
        nip = nip.Replace("-", "").Replace(" ", "").Trim();
        // Only the first two characters are inspected, after dashes and spaces are removed.
        if (nip.Length >= 2 && char.IsLetter(nip[0]) && char.IsLetter(nip[1]))
            return nip[..2].ToUpperInvariant();
        return "PL";
    }

    /// <summary>
    /// Case-insensitive substring test on Uwagi, so "Odwrotne obciążenie" in any part of the note
    /// marks the document.
    /// </summary>
    internal static bool IsOdwrotneObciazenie(Dokument dok) =>
        !string.IsNullOrWhiteSpace(dok?.Uwagi) && dok.Uwagi.IndexOf("odwrotne obci", StringComparison.OrdinalIgnoreCase) >= 0;

    private struct SprzedazAggregate
    {
        /// <summary>
        /// Domestic per-rate sums that become P_10, P_13 and P_15 through P_20.
        /// </summary>
        public decimal NettoZw, Netto0, Netto5, Vat5, Netto8, Vat8, Netto23, Vat23;
        public decimal NettoWdt, NettoEksport, NettoWnt, VatWnt;
        public decimal NettoOdwrotne, VatOdwrotne;
        /// <summary>
        /// Both fields receive the same net from foreign-buyer documents that are not FWNT, FWDT,
        /// export or reverse charge.
        /// </summary>
        public decimal NettoPozaKraj, NettoUslugiUE;
        public decimal NettoImpUslug28b, VatImpUslug28b;
        public decimal NettoDostArt17, VatDostArt17;
        public decimal VatWntTransport; // P_35
        public decimal Korekta68Netto, Korekta69Vat;      // P_68 / P_69
    }

    /// <summary>
    /// Each document goes to exactly one branch, and the first match wins: FWNT, FWDT, export,
    /// reverse-charge note, foreign buyer, then domestic per-rate grouping. Sums use item values as
    /// stored, without the negative-gross sign rule used for purchases.
    /// </summary>
    private static SprzedazAggregate AggregateSprzedaz(List<Dokument> sprzedaz)
    {
        var s = new SprzedazAggregate();

        foreach (var dok in sprzedaz)
        {
            // Materialised as a List because GroupByVatRate takes one.
            var pozycje = (dok.PozycjeDokumentu ?? []).ToList();
            var typ = dok.TypDokumentu?.TypyDokumentowEnum;

            var netto = pozycje.Sum(p => p.WartoscNetto);
            var vat = pozycje.Sum(p => p.KwotaVAT);
            // Evaluated for every document, but read only in the FWNT branch and the final branch.
            var isZagraniczny = IsNabywcaZagraniczny(dok);

            if (typ == TypyDokumentowEnum.FWNT)
            {
                s.NettoWnt += netto;
                s.VatWnt += vat;

                // A foreign-buyer FWNT with VAT 230 adds 230 to P_24 and 230 to P_35; P_38 adds
                // P_24 and subtracts P_35, so its net effect there is 0.
                if (isZagraniczny) s.VatWntTransport += vat;
            }
            else if (typ == TypyDokumentowEnum.FWDT)
            {
                // For intra-EU supplies and exports only the net is kept; their VAT is not summed
                // anywhere.
                s.NettoWdt += netto;
            }
            else if (typ == TypyDokumentowEnum.Feksportowa)
            {
                s.NettoEksport += netto;
                if (false)
                {
                    s.NettoDostArt17 += netto;
                    s.VatDostArt17 += vat;
                }
            }
            else if (false)
            {
                s.NettoOdwrotne += netto;
                s.VatOdwrotne += vat;
            }
            else if (IsOdwrotneObciazenie(dok))
            {
                // A reverse-charge note sends the whole document to P_29 and P_30, but only after
                // the FWNT, FWDT and export checks have failed.
                s.NettoImpUslug28b += netto;
                s.VatImpUslug28b += vat;
            }
            else
            {
                var g = GroupByVatRate(pozycje);
                if (isZagraniczny)
                {
                    // A foreign buyer's whole net goes to P_11 and P_12; the VAT of these
                    // documents is not summed, and the grouping g goes unused.
                    s.NettoPozaKraj += netto;
                    s.NettoUslugiUE += netto;
                }
                else
                {
                    s.NettoZw += g.NettoZw; // zwolnione → P_10
                    s.Netto0 += g.Netto0;
                    s.Netto5 += g.Netto5; s.Vat5 += g.Vat5;
                    s.Netto8 += g.Netto8; s.Vat8 += g.Vat8;
                    s.Netto23 += g.Netto23; s.Vat23 += g.Vat23;

                    // korekta podstawy/VAT = po korekcie - przed korektą, dla stawek 5/8/23
                    if (typ == TypyDokumentowEnum.FKorekta)
                    {
                        // Correction differences are collected only for domestic FKorekta items
                        // that carry an original position at rate 5, 8 or 23; exempt and 0% items
                        // are skipped.
                        foreach (var p in pozycje)
                        {
                            if (p.OryginalnaPozycja != null)
                            {
                                decimal pct = GetVatPercent(p.StawkaVAT);
                                if (pct == 5 || pct == 8 || pct == 23)
                                {
                                    // Example: net 100.00 corrected to 80.00 adds -20.00, and VAT
                                    // 23.00 corrected to 18.40 adds -4.60; CreateDeklaracja then
                                    // keeps only negative totals for P_68 and P_69.
                                    s.Korekta68Netto += Math.Round(p.WartoscNetto - p.OryginalnaPozycja.WartoscNetto, 2, MidpointRounding.AwayFromZero);
                                    s.Korekta69Vat += Math.Round(p.KwotaVAT - p.OryginalnaPozycja.KwotaVAT, 2, MidpointRounding.AwayFromZero);
                                }
                            }
                        }
                    }
                }
            }
        }
        return s;
    }

    /// <summary>
    /// Case-insensitive substring test on the notes, so any note containing the letters "trwa",
    /// such as "środek trwały", marks a fixed asset.
    /// </summary>
    internal static bool IsSrodekTrwaly(Dokument dok) =>
        !string.IsNullOrEmpty(dok.Uwagi) && dok.Uwagi.IndexOf("trwa", StringComparison.OrdinalIgnoreCase) >= 0;

    private struct ZakupAggregate
    {
        public decimal NettoTrwale, VatTrwale;
        public decimal NettoPozostale, VatPozostale;
    }

    private static ZakupAggregate AggregateZakup(List<Dokument> zakup)
    {
        var s = new ZakupAggregate();
        foreach (var dok in zakup)
        {
            var pozycje = dok.PozycjeDokumentu ?? [];
            var netto = pozycje.Sum(p => p.WartoscNetto);
            var vat = pozycje.Sum(p => p.KwotaVAT);

            // A negative gross forces both sums negative whatever the item signs: items with net
            // 100 and VAT 23 under a gross of -123 give -100 and -23. CreateZakupWiersz and
            // ZakupCtrl apply the same rule.
            if (dok.WartoscBrutto < 0)
            {
                netto = -Math.Abs(netto);
                vat = -Math.Abs(vat);
            }

            // Fixed-asset purchases feed P_40 and P_41 (K_40 and K_41 in the rows); every other
            // purchase feeds P_42 and P_43.
            if (IsSrodekTrwaly(dok))
            {
                s.NettoTrwale += netto;
                s.VatTrwale += vat;
            }
            else
            {
                s.NettoPozostale += netto;
                s.VatPozostale += vat;
            }
        }
        return s;
    }

    // ---------------------------------------------------------------
    // SprzedazWiersz
    // ---------------------------------------------------------------
    internal static int WykryjNumerGtu(string? tekst)
    {
        if (string.IsNullOrWhiteSpace(tekst)) return 0;
        // Unit separators and underscores become spaces before uppercasing, so "gtu_05" and "GTU
        // 05" both become "GTU 05".
        var t = tekst.Replace('\u001F', ' ').Replace('_', ' ').ToUpperInvariant();
        // Quick exit when the text contains no "GTU " at all.
        if (!t.Contains("GTU ")) return 0;
        // Szukaj od najwyższego (GTU_13 zanim GTU_01)
        for (int n = 13; n >= 1; n--)
            if (t.Contains("GTU " + n.ToString("00", CultureInfo.InvariantCulture)))
                return n;
        // Reached when "GTU " appears without a two-digit number from 01 to 13, for example "GTU
        // 5". Only one number is ever returned, so "GTU_02 GTU_12" yields 12.
        return 0;
    }

    private static bool[] WyliczGtuZPozycji(Dokument dok)
    {
        // Index 0 stays unused so that gtu[n] lines up with GTU_n for n from 1 to 13.
        var gtu = new bool[14];
        foreach (var poz in dok.PozycjeDokumentu ?? [])
        {
            // The product's tag text is tried first, and its name only when the tag yields no
            // code.
            int nr = WykryjNumerGtu(poz.Towar?.WszystkieTag);
            if (nr == 0) nr = WykryjNumerGtu(poz.Towar?.Name);
            if (nr > 0) gtu[nr] = true;
        }
        return gtu;
    }

    private static XElement CreateSprzedazWiersz(Dokument dok, int lp)
    {
        var pozycje = dok.PozycjeDokumentu ?? [];
        // Spread into a new List because GroupByVatRate requires one; the per-rate sums feed the K
        // fields below.
        var grupy = GroupByVatRate([.. pozycje]);

        // Buyer NIP and name come from the document's buyer snapshot, and blank values are written
        // as BRAK.
        var nipNabywcy = CleanNip(NabywcaSnapshotExtensions.NIPNabywcyZFaktury(dok));
        var nazwaNabywcy = NabywcaSnapshotExtensions.NazwaNabywcyZFaktury(dok) ?? "";

        var dataWystawienia = dok.DataWystawienia;
        // The sale date falls back to the issue date when DataDokumentu is null.
        var dataSprzedazy = dok.DataDokumentu ?? dok.DataWystawienia;

        var wiersz = new XElement(Tns + "SprzedazWiersz",
            new XElement(Tns + "LpSprzedazy", lp.ToString()),
            new XElement(Tns + "NrKontrahenta", string.IsNullOrWhiteSpace(nipNabywcy) ? "BRAK" : nipNabywcy),
            new XElement(Tns + "NazwaKontrahenta", string.IsNullOrWhiteSpace(nazwaNabywcy) ? "BRAK" : nazwaNabywcy),
            new XElement(Tns + "DowodSprzedazy", dok.NumerDokumentu ?? ""),
            new XElement(Tns + "DataWystawienia", dataWystawienia.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
            new XElement(Tns + "DataSprzedazy", dataSprzedazy.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))
        );

        // Optional markers are appended in this fixed order, after the dates.
        if (dok.OznFP)
            wiersz.Add(new XElement(Tns + "TypDokumentu", "FP"));

        // GTU: flagi zapisane na dokumencie LUB wykryte per-pozycja
        var gtu = WyliczGtuZPozycji(dok);
        // Each GTU element is written when either the document flag or any item's text names that
        // code, so item detection can add a code but never remove a flagged one.
        if (dok.GTU_01 || gtu[1]) wiersz.Add(new XElement(Tns + "GTU_01", "1"));
        if (dok.GTU_02 || gtu[2]) wiersz.Add(new XElement(Tns + "GTU_02", "1"));
        if (dok.GTU_03 || gtu[3]) wiersz.Add(new XElement(Tns + "GTU_03", "1"));
        if (dok.GTU_04 || gtu[4]) wiersz.Add(new XElement(Tns + "GTU_04", "1"));
        if (dok.GTU_05 || gtu[5]) wiersz.Add(new XElement(Tns + "GTU_05", "1"));
        if (dok.GTU_06 || gtu[6]) wiersz.Add(new XElement(Tns + "GTU_06", "1"));
        if (dok.GTU_07 || gtu[7]) wiersz.Add(new XElement(Tns + "GTU_07", "1"));
        if (dok.GTU_08 || gtu[8]) wiersz.Add(new XElement(Tns + "GTU_08", "1"));
        if (dok.GTU_09 || gtu[9]) wiersz.Add(new XElement(Tns + "GTU_09", "1"));
        if (dok.GTU_10 || gtu[10]) wiersz.Add(new XElement(Tns + "GTU_10", "1"));
        if (dok.GTU_11 || gtu[11]) wiersz.Add(new XElement(Tns + "GTU_11", "1"));
        if (dok.GTU_12 || gtu[12]) wiersz.Add(new XElement(Tns + "GTU_12", "1"));
        if (dok.GTU_13 || gtu[13]) wiersz.Add(new XElement(Tns + "GTU_13", "1"));

        // A missing settlement method gives an empty string, so none of the substring tests below
        // match it.
        var sposobRozliczenia = dok.SposobRozliczenia?.Name ?? string.Empty;
        var proceduryZPozycji = ProceduryJpkHelper.WyliczProceduryZPozycji(dok);

        // WSTO_EE is set by the OSS or SW flags, by the method name ("SW -", "WSTO_EE" or a
        // case-insensitive "oss"), or by item procedures; every other test here is case-sensitive.
        var isWsto   = dok.OznOSS || dok.OznSW || sposobRozliczenia.Contains("SW -")  || sposobRozliczenia.Contains("WSTO_EE") || sposobRozliczenia.IndexOf("oss", StringComparison.OrdinalIgnoreCase) >= 0 || proceduryZPozycji.Contains("WSTO_EE");
        var isIed    = dok.OznEE || sposobRozliczenia.Contains("EE -")  || sposobRozliczenia.Contains("IED") || proceduryZPozycji.Contains("IED");
        // A method name containing "biura podróży" sets MR_T and blocks MR_UZ, even when it also
        // contains "marży".
        var isTp     = sposobRozliczenia.Contains("biura podróży");
        var isMarza  = sposobRozliczenia.Contains("marży") && !isTp;
        // B_SPV_DOSTAWA is detected separately because its name contains "B_SPV", so the B_SPV
        // test below skips method names that already matched it.
        var isSpv    = sposobRozliczenia.Contains("B_SPV_DOSTAWA") || proceduryZPozycji.Contains("B_SPV_DOSTAWA");

        if (dok.OznWSTO_EE || isWsto) wiersz.Add(new XElement(Tns + "WSTO_EE", "1"));
        if (dok.OznIED || isIed) wiersz.Add(new XElement(Tns + "IED", "1"));
        if (dok.OznTP || sposobRozliczenia.Contains("TP -")) wiersz.Add(new XElement(Tns + "TP", "1"));
        if (dok.OznTT_WNT || sposobRozliczenia.Contains("TT_WNT")) wiersz.Add(new XElement(Tns + "TT_WNT", "1"));
        if (dok.OznTT_D || sposobRozliczenia.Contains("TT_D -") || proceduryZPozycji.Contains("TT_D")) wiersz.Add(new XElement(Tns + "TT_D", "1"));
        // MR_T comes from the OznMarza flag or from a travel-agency method name.
        if (dok.OznMarza || isTp) wiersz.Add(new XElement(Tns + "MR_T", "1"));
        if (dok.OznMR_UZ || isMarza) wiersz.Add(new XElement(Tns + "MR_UZ", "1"));
        if (dok.OznI_42 || sposobRozliczenia.Contains("I_42") || proceduryZPozycji.Contains("I_42")) wiersz.Add(new XElement(Tns + "I_42", "1"));
        if (dok.OznI_63 || sposobRozliczenia.Contains("I_63") || proceduryZPozycji.Contains("I_63")) wiersz.Add(new XElement(Tns + "I_63", "1"));
        // Item procedures can still add B_SPV even when the method name matched B_SPV_DOSTAWA.
        if (dok.OznB_SPV || proceduryZPozycji.Contains("B_SPV") || (sposobRozliczenia.Contains("B_SPV") && !isSpv)) wiersz.Add(new XElement(Tns + "B_SPV", "1"));
        if (dok.OznB_SPV_DOSTAWA || isSpv) wiersz.Add(new XElement(Tns + "B_SPV_DOSTAWA", "1"));
        if (dok.OznB_MPV_PROWIZJA || sposobRozliczenia.Contains("B_MPV_PROWIZJA") || proceduryZPozycji.Contains("B_MPV_PROWIZJA")) wiersz.Add(new XElement(Tns + "B_MPV_PROWIZJA", "1"));
        if (dok.OznKorektaPodstawy)
            wiersz.Add(new XElement(Tns + "KorektaPodstawyOpodt", "1"));

        // Kwoty K_10-K_36
        if (dok.TypDokumentu?.TypyDokumentowEnum == TypyDokumentowEnum.FWNT)
        {
            // FWNT, FWDT and export rows write only their own K fields, taken from the totals over
            // every item.
            wiersz.Add(Kv("K_23", grupy.Netto));
            wiersz.Add(Kv("K_24", grupy.Vat));
        }
        else if (dok.TypDokumentu?.TypyDokumentowEnum == TypyDokumentowEnum.FWDT)
        {
            wiersz.Add(Kv("K_21", grupy.Netto));
        }
        else if (dok.TypDokumentu?.TypyDokumentowEnum == TypyDokumentowEnum.Feksportowa)
        {
            wiersz.Add(Kv("K_22", grupy.Netto));
        }
        else
        {
            // Every other document type, including foreign-buyer and reverse-charge documents,
            // writes the full K_10 to K_36 set, with per-rate buckets and zeros elsewhere.
            wiersz.Add(Kv("K_10", grupy.NettoZw));  // zwolnione
            wiersz.Add(Kv("K_11", 0));
            wiersz.Add(Kv("K_12", 0));
            wiersz.Add(Kv("K_13", grupy.Netto0));
            wiersz.Add(Kv("K_14", 0));
            wiersz.Add(Kv("K_15", grupy.Netto5));
            wiersz.Add(Kv("K_16", grupy.Vat5));
            wiersz.Add(Kv("K_17", grupy.Netto8));    // 8%/7%
            wiersz.Add(Kv("K_18", grupy.Vat8));
            wiersz.Add(Kv("K_19", grupy.Netto23));   // 23%/22%
            wiersz.Add(Kv("K_20", grupy.Vat23));
            wiersz.Add(Kv("K_21", 0));
            wiersz.Add(Kv("K_22", 0));
            wiersz.Add(Kv("K_23", 0));
            wiersz.Add(Kv("K_24", 0));
            wiersz.Add(Kv("K_25", 0));
            wiersz.Add(Kv("K_26", 0));
            wiersz.Add(Kv("K_27", 0));
            wiersz.Add(Kv("K_28", 0));
            wiersz.Add(Kv("K_29", 0));
            wiersz.Add(Kv("K_30", 0));
            wiersz.Add(Kv("K_31", 0));
            wiersz.Add(Kv("K_32", 0));
            wiersz.Add(Kv("K_33", 0));
            wiersz.Add(Kv("K_34", 0));
            wiersz.Add(Kv("K_35", 0));
            wiersz.Add(Kv("K_36", 0));
        }

        return wiersz;
    }

    // ---------------------------------------------------------------
    // ZakupWiersz (kwoty xsd:decimal)
    // ---------------------------------------------------------------
    private static XElement CreateZakupWiersz(Dokument dok, int lp)
    {
        var pozycje = dok.PozycjeDokumentu ?? [];
        var netto = pozycje.Sum(p => p.WartoscNetto);
        var vat = pozycje.Sum(p => p.KwotaVAT);

        // Same negative-gross sign rule as AggregateZakup, so the row amounts agree with P_40 to
        // P_43 before rounding.
        if (dok.WartoscBrutto < 0)
        {
            netto = -Math.Abs(netto);
            vat = -Math.Abs(vat);
        }

        // Supplier number and name are read through the same buyer-snapshot accessors used for
        // sales rows; blank values are written as BRAK.
        var nipDostawcy = CleanNip(NabywcaSnapshotExtensions.NIPNabywcyZFaktury(dok));
        var nazwaDostawcy = NabywcaSnapshotExtensions.NazwaNabywcyZFaktury(dok) ?? "";
        // The purchase date is the issue date; DataDokumentu is not consulted here.
        var dataZakupu = dok.DataWystawienia;
        var isSrodek = IsSrodekTrwaly(dok);

        var wiersz = new XElement(Tns + "ZakupWiersz",
            new XElement(Tns + "LpZakupu", lp.ToString()),
            new XElement(Tns + "NrDostawcy", string.IsNullOrWhiteSpace(nipDostawcy) ? "BRAK" : nipDostawcy),
            new XElement(Tns + "NazwaDostawcy", string.IsNullOrWhiteSpace(nazwaDostawcy) ? "BRAK" : nazwaDostawcy),
            new XElement(Tns + "DowodZakupu", dok.NumerDokumentu ?? ""),
            new XElement(Tns + "DataZakupu", dataZakupu.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))
        );

        // A fixed asset fills K_40 and K_41, any other purchase fills K_42 and K_43, and K_44 to
        // K_47 are always 0.
        if (isSrodek)
        {
            wiersz.Add(Kv("K_40", netto));
            wiersz.Add(Kv("K_41", vat));
            wiersz.Add(Kv("K_42", 0));
            wiersz.Add(Kv("K_43", 0));
        }
        else
        {
            wiersz.Add(Kv("K_40", 0));
            wiersz.Add(Kv("K_41", 0));
            wiersz.Add(Kv("K_42", netto));
            wiersz.Add(Kv("K_43", vat));
        }

        wiersz.Add(Kv("K_44", 0));
        wiersz.Add(Kv("K_45", 0));
        wiersz.Add(Kv("K_46", 0));
        wiersz.Add(Kv("K_47", 0));
        return wiersz;
    }

    // ---------------------------------------------------------------
    // Kv helper: element z kwota FormatDecimal (wszystkie decimal)
    // ---------------------------------------------------------------
    private static XElement Kv(string name, decimal value) =>
        new XElement(Tns + name, FormatDecimal(value));
}
