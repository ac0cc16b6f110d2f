/*
 * Writes one document and its line items to a Windows-1250 text file in which every field sits on
 * its own CRLF-terminated line and is identified only by its position. Eksportuj builds the whole
 * text in memory with WriteDokument and writes it in one call. WriteDokument emits the header
 * fields, three count lines, eleven lines per item via WritePozycjaStd, an end-of-items marker,
 * then the trailing fields. EksportujLista creates the target folder and calls Eksportuj once per
 * non-null document under a unique name taken from the sanitized document number. The formatting
 * helpers write amounts with two decimals and a comma separator, and dates as day-month-year.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FakturaData;

namespace Desktop2.Importing;

/// <summary>
///  Eksportuje pojedynczy dokument w formacie flat-file kompatybilnym z VB6 FoxPro
///  (.fkt wg wzorca vbfaktura/faktura.fkt).
/// </summary>
internal static class Vb6FlatFileExporter
{
    // Windows-1250 (VB6 domyślnie)
    private static readonly Encoding Cp1250 = Encoding.GetEncoding(1250);

    /// <summary>
    /// Written after the last item line so a reader can find where the variable-length item block
    /// ends and the trailing fields begin.
    /// </summary>
    private const string SentinelKoniecPozycji = "#KONIEC_POZYCJI#";

    // Tabela standardowa: 11 kolumn — jak PozSTD.Wpisz w vb6/prnSQLT.prg
    // (KOLEJ, NAZWAGODT, KOD, JM, ILOSC, RABAT, CENASPTOW, WARTNETTO, STAWKA, KWOTAVAT, WARTBRUTTO)
    private const int LiczbaKolumnTabeliStd = 11;

    /// <summary>
    /// Eksportuje dokument (wraz z pozycjami) do pliku .fkt wg wzorca vb6/faktura.fkt.
    /// </summary>
    public static void Eksportuj(Dokument dok, string sciezkaPliku)
    {
        // Both arguments are checked before anything is built, so a bad call writes no file.
        if (dok == null) throw new ArgumentNullException(nameof(dok));
        if (string.IsNullOrWhiteSpace(sciezkaPliku)) throw new ArgumentException("Brak sciezki pliku.", nameof(sciezkaPliku));

        // The text is built fully in memory first, so an exception while building fields happens
        // before the file is opened. WriteAllText replaces any existing file at the path.
        var sb = new StringBuilder();
        WriteDokument(sb, dok);

        File.WriteAllText(sciezkaPliku, sb.ToString(), Cp1250);
    }

    /// <summary>
    /// Example: an FVProforma document numbered "PF/3" gives "fakturaproforma_PF_3.fkt".
    /// </summary>
    internal static string GetFktFileName(Dokument dok) => $"{GetNazwaDokumentu(dok)}.fkt";

    internal static string GetNazwaDokumentu(Dokument dok)
    {
        // Accepts a null document: the name then falls back to "dok_0" and the prefix to the
        // default "faktura_".
        var safeDocName = SanitizeFileName(dok?.NumerDokumentu);
        if (string.IsNullOrWhiteSpace(safeDocName))
        {
            safeDocName = $"dok_{dok?.DokumentID ?? 0}";
        }

        // A missing type, or one not listed in the switch, gets "faktura_".
        var prefix = PodajPrzedrostekFkt(dok?.TypDokumentu?.TypyDokumentowEnum);
        return $"{prefix}{safeDocName}";
    }

    // Przedrostek nazwy pliku wg typu dokumentu; domyślnie "faktura_".
    private static string PodajPrzedrostekFkt(TypyDokumentowEnum? typ) => typ switch
    {
        TypyDokumentowEnum.FVSprzedaz => "faktura_",
        TypyDokumentowEnum.FVProforma => "fakturaproforma_",
        TypyDokumentowEnum.FKorekta => "fakturakorekta_",
        TypyDokumentowEnum.Fzaliczkowa => "fakturazaliczkowa_",
        TypyDokumentowEnum.Fkoncowa => "fakturakoncowa_",
        TypyDokumentowEnum.FRR => "fakturarr_",
        TypyDokumentowEnum.Feksportowa => "fakturaeksportowa_",
        TypyDokumentowEnum.Rachunek => "rachunek_",
        TypyDokumentowEnum.Paragon => "paragon_",
        TypyDokumentowEnum.CommercialInvoice => "commercial_",
        TypyDokumentowEnum.CommercialInvoiceProforma => "commercialproforma_",
        TypyDokumentowEnum.FVZakup => "fakturazakupu_",
        TypyDokumentowEnum.Fmarza => "fakturamarza_",
        TypyDokumentowEnum.Fwewnetrzna => "fakturawewn_",
        TypyDokumentowEnum.ZamowienieOdKlienta => "zamowienieodklienta_",
        TypyDokumentowEnum.ZamowienieDlaDostawcy => "zamowieniedladostawcy_",
        TypyDokumentowEnum.ZlecenieWewnetrzne => "zlecenie_",
        TypyDokumentowEnum.Oferta => "oferta_",
        TypyDokumentowEnum.FWDT => "fakturawdt_",
        TypyDokumentowEnum.FWNT => "fakturawnt_",
        TypyDokumentowEnum.Fzbiorcza => "fakturazbiorcza_",
        TypyDokumentowEnum.RachunekZakupu => "rachunekzakupu_",
        TypyDokumentowEnum.ParagonZakupu => "paragonzakupu_",
        TypyDokumentowEnum.DowodWewnetrzny => "dowodwewnetrzny_",
        TypyDokumentowEnum.FakturaZlom => "fakturazlom_",
        TypyDokumentowEnum.Refaktura => "refaktura_",
        _ => "faktura_"
    };

    /// <summary>
    /// Eksportuje listę dokumentów jako osobne pliki .fkt do wskazanego folderu.
    /// </summary>
    public static int EksportujLista(IEnumerable<Dokument> dokumenty, string folder)
    {
        if (dokumenty == null) throw new ArgumentNullException(nameof(dokumenty));
        if (string.IsNullOrWhiteSpace(folder)) throw new ArgumentException("Brak folderu docelowego.", nameof(folder));

        // CreateDirectory also creates any missing parent folders.
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }

        // Counts only files actually written; null entries are skipped and not counted.
        int utworzone = 0;
        // Case-insensitive, so "fv_1" and "FV_1" count as the same name, matching how Windows
        // treats file names.
        var uzyteNazwy = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var dok in dokumenty)
        {
            if (dok == null)
            {
                continue;
            }

            var safeDocName = SanitizeFileName(dok.NumerDokumentu);
            if (string.IsNullOrWhiteSpace(safeDocName))
            {
                safeDocName = $"dok_{dok.DokumentID}";
            }

            var finalName = safeDocName;
            var suffix = 1;
            // Checks both names used earlier in this batch and files already on disk. Example: if
            // "FV_1.fkt" exists, the loop tries "FV_1_1", then "FV_1_2", and so on. The suffix
            // restarts at 1 for each document.
            while (uzyteNazwy.Contains(finalName) || File.Exists(Path.Combine(folder, $"{finalName}.fkt")))
            {
                finalName = $"{safeDocName}_{suffix}";
                suffix++;
            }

            uzyteNazwy.Add(finalName);

            var sciezka = Path.Combine(folder, $"{finalName}.fkt");
            // The name chosen here carries no type prefix, unlike GetFktFileName.
            Eksportuj(dok, sciezka);
            utworzone++;
        }

        return utworzone;
    }

    private static void WriteDokument(StringBuilder sb, Dokument dok)
    {
        // This name is written into the file as field [2]. It is built the same way as in
        // EksportujLista but without that method's duplicate suffix.
        var docName = SanitizeFileName(dok.NumerDokumentu);
        if (string.IsNullOrWhiteSpace(docName))
        {
            docName = $"dok_{dok.DokumentID}";
        }

        // Uses the type's display name, not the enum value used for the file name prefix.
        var typDok = dok.TypDokumentu?.Name ?? "Faktura";

        // Gross can come from the document's stored total, while net and VAT are always summed
        // from the items.
        var suma = SumaBrutto(dok);
        var sumaVat = SumaVat(dok);
        var sumaNetto = SumaNetto(dok);
        // Currency is taken from SymbolWaluty, then the currency's name, then "PLN". The following
        // check also covers a currency object whose name is blank.
        var waluta = !string.IsNullOrWhiteSpace(dok.SymbolWaluty)
            ? dok.SymbolWaluty!
            : (dok.Waluta?.Name ?? "PLN");
        if (string.IsNullOrWhiteSpace(waluta)) waluta = "PLN";

        // ---- Nagłówek (1:1 z vb6/faktura.fkt; ~55 linii pól dokumentu) ----
        PrintF(sb, "FVAT-NET");                                              // [1] zawsze na początku
        // Each PrintF writes exactly one line, and a reader finds fields only by their order after
        // the fixed first line. Adding, removing or reordering a call shifts every later field.
        PrintF(sb, docName);                                                 // [2] NazwaWw.Wwymiary
        PrintF(sb, typDok);                                                  // [3] TypDok
        PrintF(sb, dok.NumerAsInt.ToString(CultureInfo.InvariantCulture));   // [4] NumerAsInt
        PrintF(sb, dok.NumerRoku.ToString(CultureInfo.InvariantCulture));    // [5] NumerRoku
        PrintF(sb, dok.NumerDokumentu);                                      // [6] NumerDok
        PrintF(sb, FormatDate(dok.DataWystawienia));                         // [7] Data
        // Falls back to the issue date when there is no end date, so this line is never empty.
        PrintF(sb, FormatDate(dok.DataZakonczenia ?? dok.DataWystawienia));  // [8] DataDostawy
        PrintF(sb, "");                                                      // [9] RodzajPlatw (legacy)
        PrintF(sb, dok.MiejsceWystawienia);                                  // [10] MiejsceWyst
        PrintF(sb, "");                                                      // [11] MetodaKasowa (legacy)
        PrintF(sb, dok.FormaPlatnosci?.Name);                                // [12] SFormaPlap
        PrintF(sb, dok.TerminZaplaty?.Name);                                 // [13] SPlatnosc
        // A missing payment date still writes an empty line, which keeps later fields in place.
        PrintF(sb, FormatDateOptional(dok.DataZaplaty));                     // [14] DataPlatnosci
        PrintF(sb, dok.KontoTekstZFaktury());                                // [15] ZPrzyWw.NrKonta
        PrintF(sb, dok.Uwagi);                                               // [16] Uwagi
        PrintF(sb, dok.DodatkowyTekst);                                      // [17] DodatkowyTekst
        PrintF(sb, Desktop2.Exporting.ProceduryJpkHelper.ZbudujWycene(dok)); // [18] OpisDodatkowy2 (Wycena)
        PrintF(sb, FormatKwota(suma));                                       // [19] Suma
        PrintF(sb, FormatKwota(sumaVat));                                    // [20] SumaVat
        PrintF(sb, FormatKwota(sumaNetto));                                  // [21] SumaNetto
        PrintF(sb, FormatKwota(dok.Zaplacono));                              // [22] Zaplacono
        PrintF(sb, FormatKwotaWaluta(dok.Pozostalo, waluta));                // [23] Pozostalo
        // Podatnik
        PrintF(sb, dok.Podatnik?.Name);                                      // [24]
        PrintF(sb, dok.Podatnik?.Adress);                                    // [25]
        PrintF(sb, dok.Podatnik?.Code);                                      // [26]
        PrintF(sb, dok.Podatnik?.City);                                      // [27]
        PrintF(sb, dok.Podatnik?.Phone);                                     // [28]
        PrintF(sb, dok.Podatnik?.Faks);                                      // [29]
        PrintF(sb, dok.Podatnik?.Email);                                     // [30]
        PrintF(sb, dok.Podatnik?.WWW);                                       // [31]
        PrintF(sb, dok.Podatnik?.NIP);                                       // [32]
        PrintF(sb, dok.Podatnik?.Regon);                                     // [33]
        // Kontrahent
        PrintF(sb, dok.Kotrahent?.Name);                                     // [34]
        PrintF(sb, dok.Kotrahent?.Adress);                                   // [35]
        PrintF(sb, dok.Kotrahent?.Code);                                     // [36]
        PrintF(sb, dok.Kotrahent?.City);                                     // [37]
        PrintF(sb, dok.Kotrahent?.Phone);                                    // [38]
        PrintF(sb, "");                                                      // [39] Faks (legacy)
        PrintF(sb, dok.Kotrahent?.NIP);                                      // [40]
        PrintF(sb, dok.Kotrahent?.Regon);                                    // [41]
        PrintF(sb, "");                                                      // [42] Email (legacy)
        // Płatnik
        PrintF(sb, dok.NazwaPlatnika);                                       // [43]
        PrintF(sb, dok.AdresPlatnika);                                       // [44]
        PrintF(sb, dok.KodPlatnika);                                         // [45]
        PrintF(sb, dok.MiejscowoscPlatnika);                                 // [46]
        PrintF(sb, dok.TelefonPlatnika);                                     // [47]
        PrintF(sb, dok.FaksPlatnika);                                        // [48]
        PrintF(sb, dok.NIPPlatnika);                                         // [49]
        PrintF(sb, dok.RegonPlatnika);                                       // [50]
        PrintF(sb, "");                                                      // [51] nbyla
        // Metadane pozycji + nazwy 11 kolumn standardowych
        var pozycje = dok.PozycjeDokumentu != null ? dok.PozycjeDokumentu.ToList() : new List<PozycjaDokumentu>();
        // Always the fixed column count 11, not a count taken from the data.
        PrintF(sb, LiczbaKolumnTabeliStd.ToString(CultureInfo.InvariantCulture)); // [52] iloscKolwTabeliOpcjonalnych
        PrintF(sb, pozycje.Count.ToString(CultureInfo.InvariantCulture));         // [53] iloscKolwTabeli
        PrintF(sb, pozycje.Count.ToString(CultureInfo.InvariantCulture));         // [54] iloscPozycji

        // The ordinal is 1-based and follows enumeration order, not any number stored on the item.
        int lp = 1;
        foreach (var poz in pozycje)
        {
            WritePozycjaStd(sb, poz, lp, waluta);
            lp++;
        }
        PrintF(sb, SentinelKoniecPozycji); // [55..]  (step=-1 w VB6)

        PrintF(sb, dok.OdbiorcaDokumentu);                                   // [theLast+2]
        PrintF(sb, dok.WystawcaDokumentu);                                   // [theLast+3]
        // Gross-based sales write "2"; every other value writes "1".
        PrintF(sb, dok.SposobSprzedazy == SposobSprzedazy.brutto ? "2" : "1"); // [theLast+4]
        PrintF(sb, waluta);                                                  // [theLast+5]
        // Example: paid 100 against a total of 100 gives "1". A total of 0 always gives "0",
        // whatever was paid.
        PrintF(sb, dok.Zaplacono >= suma && suma > 0 ? "1" : "0");           // [theLast+6]
        PrintF(sb, dok.Opis);                                                // [theLast+7]
        PrintF(sb, "");                                                      // [theLast+8] var1
        PrintF(sb, "");                                                      // [theLast+9] var2
        PrintF(sb, "");                                                      // [theLast+10] var3
        PrintF(sb, "");                                                      // [theLast+11] var4
        PrintF(sb, "");                                                      // [theLast+12] var5
        PrintF(sb, dok.MiejsceDostawy);                                      // [theLast+13]
        PrintF(sb, dok.SwiftZFaktury());                                     // [theLast+14] SWIFT
        PrintF(sb, dok.CzyCalyMiesiac ? "1" : "0");                          // [theLast+15] JestJednaData
        PrintF(sb, dok.FakturaUproszczona ? "1" : "0");                      // [theLast+16] FakturaUproszczona
        PrintF(sb, dok.WersjaJezykowa?.Name);                                // [theLast+17] WersjaJezykowa
        PrintF(sb, dok.CzyPrzeliczycWalute ? "1" : "0");                    // [theLast+18] PrzeliczenieNaPodaneWluty
        PrintF(sb, "");                                                      // [theLast+19] PrzeliczenekNaInnejWalucie
        PrintF(sb, "");                                                      // [theLast+20] PrzeliczenekNaInnejWalucieKursowanie
        PrintF(sb, dok.DrukujKwoteRabatu ? "1" : "0");                       // [theLast+21] PokazujRabat
        // The rate is written only when currency conversion is on; otherwise the line is empty.
        PrintF(sb, dok.CzyPrzeliczycWalute ? FormatKwota(dok.PrzelicznikWaluty) : ""); // [theLast+22] PrzelicznikWalutyIlosc
        // Invariant culture uses a dot for any fractional part, unlike the comma that FormatKwota
        // writes.
        PrintF(sb, dok.Rabat.ToString(CultureInfo.InvariantCulture));       // [theLast+23] Rabat
        // Local time at export, so exporting the same document twice gives different content here.
        PrintF(sb, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); // [theLast+24] DataCzasUtworzenia
        PrintF(sb, "");                                                      // [theLast+25] DataCzasModyfikacji (legacy)
        PrintF(sb, "");                                                      // [theLast+26] PozycjaRabatu (legacy)
        PrintF(sb, dok.SplitPayment ? "1" : "0");                            // [theLast+27] SplitPayment
        PrintF(sb, dok.NumerKSeF);                                           // [theLast+28] KSeF
        PrintF(sb, dok.StatusKSeF);                                          // [theLast+29] StatusKSeF
        PrintF(sb, "");                                                      // [theLast+30] ReservedForFormula (legacy)
    }

    /// <summary>
    /// Writes exactly eleven lines per item in a fixed order. Changing this count would break the
    /// header's column count and the reader's positions.
    /// </summary>
    private static void WritePozycjaStd(StringBuilder sb, PozycjaDokumentu poz, int lp, string waluta)
    {
        // 11 kolumn standardowych — PozSTD.Wpisz w vb6/prnSQLT.prg
        PrintF(sb, lp.ToString(CultureInfo.InvariantCulture));               // KOLEJ
        // A missing product writes empty name and code lines rather than skipping them.
        PrintF(sb, poz.Towar?.Name);                                         // NAZWAGODT
        PrintF(sb, poz.Towar?.PKWiU);                                        // KOD
        PrintF(sb, poz.JmZFaktury());                                        // JM
        // Quantity uses FormatIlosc, so it can have up to four decimals, while prices and values
        // are fixed at two and followed by the currency code.
        PrintF(sb, FormatIlosc(poz.Ilosc));                                  // ILOSC
        PrintF(sb, poz.Rabat.ToString(CultureInfo.InvariantCulture));        // RABAT
        PrintF(sb, FormatKwotaWaluta(poz.CenaNetto, waluta));                // CENASPTOW
        PrintF(sb, FormatKwotaWaluta(poz.WartoscNetto, waluta));             // WARTNETTO
        PrintF(sb, FormatStawka(poz.StawkaVAT));                             // STAWKA
        PrintF(sb, FormatKwotaWaluta(poz.KwotaVAT, waluta));                 // KWOTAVAT
        PrintF(sb, FormatKwotaWaluta(poz.WartoscBrutto, waluta));            // WARTBRUTTO
    }

    private static void PrintF(StringBuilder sb, string? value)
    {
        // Null becomes an empty line, so missing data never drops a field.
        var safe = value ?? string.Empty;
        // "\r\n" is replaced before the single characters, so a CRLF becomes one space, not two.
        // Example: "a\r\nb" becomes "a b". This keeps multi-line text such as notes inside one
        // field line.
        safe = safe.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
        sb.Append(safe);
        sb.Append("\r\n");
    }

    private static string FormatKwota(decimal value)
    {
        // Example: 1234.5 gives "1234,50". There is no thousands separator, and negative values
        // keep their minus sign.
        return value.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',');
    }

    private static string FormatKwotaWaluta(decimal value, string waluta)
    {
        var kwota = FormatKwota(value);
        // Example: 12.3 with "EUR" gives "12,30 EUR". A blank currency gives the bare amount.
        return string.IsNullOrWhiteSpace(waluta) ? kwota : $"{kwota} {waluta}";
    }

    private static string FormatIlosc(decimal value)
    {
        // Example: 2.5000 gives "2,5", 3 gives "3", and 1.23456 is rounded to "1,2346".
        return value.ToString("0.####", CultureInfo.InvariantCulture).Replace('.', ',');
    }

    private static string FormatStawka(StawkaVAT? stawka)
    {
        // A missing rate writes an empty field.
        if (stawka == null) return "";
        // The rate's name is preferred. Only when it is blank is the numeric value used, cast to
        // int so any fraction is dropped, e.g. 23 gives "23%".
        return string.IsNullOrWhiteSpace(stawka.Name)
            ? $"{((int)stawka.Wartosc).ToString(CultureInfo.InvariantCulture)}%"
            : stawka.Name;
    }

    /// <summary>
    /// Day-month-year with dashes, independent of the machine's culture.
    /// </summary>
    private static string FormatDate(DateTime value) => value.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);

    private static string FormatDateOptional(DateTime? value) => value.HasValue ? FormatDate(value.Value) : "";

    private static decimal SumaBrutto(Dokument dok)
    {
        // A stored total of exactly zero counts as "not set", so the sum of the items' gross
        // values is used instead. No items gives 0.
        if (dok.WartoscBrutto != 0m) return dok.WartoscBrutto;
        var pozycje = dok.PozycjeDokumentu;
        return pozycje?.Sum(x => x.WartoscBrutto) ?? 0m;
    }

    private static decimal SumaNetto(Dokument dok)
    {
        var pozycje = dok.PozycjeDokumentu;
        // A null item collection gives 0 rather than throwing.
        return pozycje?.Sum(x => x.WartoscNetto) ?? 0m;
    }

    private static decimal SumaVat(Dokument dok)
    {
        var pozycje = dok.PozycjeDokumentu;
        return pozycje?.Sum(x => x.KwotaVAT) ?? 0m;
    }

    private static string SanitizeFileName(string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) return string.Empty;
        // Replaces each of / \ : * ? " < > | with an underscore, then trims only the ends.
        // Example: "FV/7/A" gives "FV_7_A". A whitespace-only name returns empty, and callers then
        // fall back to "dok_" plus the ID.
        return Regex.Replace(name, "[/\\\\:*?\"<>|]", "_").Trim();
    }
}
