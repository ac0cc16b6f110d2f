/*
 * Reads a serial-print list from either a CSV file or a line-per-value script, and writes the list
 * back as a script. Wczytaj picks the parser from the file extension and, for scripts, from the
 * line layout: ten lines per record when the second line parses as a date, seven when the seventh
 * line holds an '@', otherwise six. Every reader ends in Ponumeruj, which sets Lp from 1 upward.
 * Zapisz always writes the ten-line layout, so a saved file is read back through WczytajNowy.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Desktop2.ViewModels;

namespace Desktop2.Helpers;

/// <summary>
/// Wczytywanie i zapis listy pozycji drukowania seryjnego w formacie
/// skryptu FVAT2020 (jedna wartość w każdej linii) oraz wczytywanie pliku CSV.
/// </summary>
public static class DrukSeryjnyScriptService
{
    public static List<DrukSeryjnyPozycja> Wczytaj(string sciezka)
    {
        // On .NET Core and later, the code-pages provider must be registered before code page 1250
        // can be fetched.
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        var cp1250 = System.Text.Encoding.GetEncoding(1250);

        // Plik CSV -> parser CSV; pozostałe pliki wczytywane jako skrypt.
        if (string.Equals(Path.GetExtension(sciezka), ".csv", StringComparison.OrdinalIgnoreCase))
        {
            return WczytajCsv(File.ReadAllLines(sciezka, cp1250));
        }

        // Lines whose first non-blank character is ';' are dropped before any counting, so comment
        // lines never shift record boundaries.
        var linie = File.ReadAllLines(sciezka, cp1250)
            .Select(x => x ?? "")
            .Where(x => !x.TrimStart().StartsWith(";"))
            .ToList();

        // Trailing blank lines are trimmed first. For the date layout they are then padded back up
        // to a multiple of ten: 23 lines become 30, giving three records.
        while (linie.Count > 0 && string.IsNullOrWhiteSpace(linie[^1]))
            linie.RemoveAt(linie.Count - 1);
        // A saved script's last record may end in blank fields (no e-mail): the 10-line layout
        // gets them back, so the record count is whole again.
        if (linie.Count > 2 && DateTime.TryParse(linie[1].Trim(), out _))
            while (linie.Count % 10 != 0)
                linie.Add("");

        // The date test on the second line is what marks the ten-line layout. It uses the current
        // culture, which is the same one Zapisz writes the date with.
        if (linie.Count >= 10 && linie.Count % 10 == 0 && DateTime.TryParse(linie[1].Trim(), out _))
        {
            return WczytajNowy(linie);
        }

        // The '@' test looks only at the first record's seventh line. For example, 14 lines with
        // an address there are read as two seven-line records.
        if (linie.Count >= 7 && linie.Count % 7 == 0 && linie[6].Contains("@"))
        {
            return WczytajStary(linie, 7);
        }

        // Fallback of six lines per record. A tail shorter than six lines is dropped by the loop
        // bound in WczytajStary.
        return WczytajStary(linie, 6);
    }

    private static List<DrukSeryjnyPozycja> WczytajNowy(List<string> linie)
    {
        var wynik = new List<DrukSeryjnyPozycja>();

        // Within each block of ten, offsets 0 (invoice number), 1 (date) and 3 (blank line) are
        // not read back into the item.
        for (var i = 0; i + 9 < linie.Count; i += 10)
        {
            wynik.Add(new DrukSeryjnyPozycja
            {
                Wybrana = true,
                NazwaFirmy = linie[i + 2].Trim(),
                Adres = linie[i + 4].Trim(),
                KodMiejscowosc = linie[i + 5].Trim(),
                NIP = linie[i + 6].Trim(),
                KodyTowarow = linie[i + 7].Trim(),
                Ilosci = linie[i + 8].Trim(),
                Email = linie[i + 9].Trim()
            });
        }

        return Ponumeruj(wynik);
    }

    private static List<DrukSeryjnyPozycja> WczytajStary(List<string> linie, int naRekord)
    {
        var wynik = new List<DrukSeryjnyPozycja>();

        // The bound i + 5 needs only six lines per record, even when stepping by seven. With 13
        // lines at six per record, records start at 0 and 6, and the 13th line is ignored.
        for (var i = 0; i + 5 < linie.Count; i += naRekord)
        {
            var pozycja = new DrukSeryjnyPozycja
            {
                Wybrana = true,
                NazwaFirmy = linie[i].Trim(),
                Adres = linie[i + 1].Trim(),
                KodMiejscowosc = linie[i + 2].Trim(),
                NIP = linie[i + 3].Trim(),
                KodyTowarow = linie[i + 4].Trim(),
                Ilosci = linie[i + 5].Trim()
            };

            // In the seven-line layout, a last record missing its seventh line keeps Email unset.
            if (naRekord == 7 && i + 6 < linie.Count)
                pozycja.Email = linie[i + 6].Trim();

            wynik.Add(pozycja);
        }

        return Ponumeruj(wynik);
    }

    private static List<DrukSeryjnyPozycja> WczytajCsv(string[] linie)
    {
        var wynik = new List<DrukSeryjnyPozycja>();

        foreach (var linia in linie)
        {
            if (string.IsNullOrWhiteSpace(linia))
                continue;

            // Fields are positional after splitting on ';'. Index 0 is skipped, indexes 1 to 4
            // feed name, address, postcode/city and NIP, and 16 and 17 supply codes and quantities
            // only when the line is that long.
            var p = linia.Split(';');
            // Lines with fewer than five fields are skipped rather than failing.
            if (p.Length < 5)
                continue;

            wynik.Add(new DrukSeryjnyPozycja
            {
                Wybrana = true,
                NazwaFirmy = p[1].Trim(),
                Adres = p[2].Trim(),
                KodMiejscowosc = p[3].Trim(),
                NIP = p[4].Trim(),
                KodyTowarow = p.Length > 16 ? p[16].Trim() : "",
                Ilosci = p.Length > 17 ? p[17].Trim() : ""
            });
        }

        return Ponumeruj(wynik);
    }

    /// <summary>
    /// Lp is assigned 1..n in list order, in place, and the same list is returned.
    /// </summary>
    private static List<DrukSeryjnyPozycja> Ponumeruj(List<DrukSeryjnyPozycja> pozycje)
    {
        for (var i = 0; i < pozycje.Count; i++)
            pozycje[i].Lp = i + 1;

        return pozycje;
    }

    /// <summary>
    /// Zapis pozycji w formacie skryptu: dziesięć linii na pozycję,
    /// zaczynając od numeru faktury i daty.
    /// </summary>
    public static void Zapisz(string sciezka, IEnumerable<DrukSeryjnyPozycja> pozycje)
    {
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        var cp1250 = System.Text.Encoding.GetEncoding(1250);

        var linie = new List<string>();

        foreach (var pozycja in pozycje)
        {
            // Lp nie jest zapisywane do skryptu.
            linie.Add(pozycja.NumerWystawiony ?? "");      // 1. numer faktury
            // The date written is always today's, in the current culture's short format; it is not
            // a value stored in the item.
            linie.Add(DateTime.Today.ToShortDateString()); // 2. data
            linie.Add(pozycja.NazwaFirmy ?? "");
            linie.Add("");                                // 4. linia pusta
            linie.Add(pozycja.Adres ?? "");
            linie.Add(pozycja.KodMiejscowosc ?? "");
            linie.Add(pozycja.NIP ?? "");
            linie.Add(pozycja.KodyTowarow ?? "");
            linie.Add(pozycja.Ilosci ?? "");
            linie.Add(pozycja.Email ?? "");
        }

        // Written in code page 1250, the same encoding Wczytaj reads with.
        File.WriteAllLines(sciezka, linie, cp1250);
    }
}
