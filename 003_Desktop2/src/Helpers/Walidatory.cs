using System;

namespace Desktop2.Helpers;

/// <summary>
///     Walidatory sum/cyfr kontrolnych identyfikatorow (NIP, REGON, PESEL, rachunki bankowe,
///     karty, ISBN/ISSN/ISMN, EAN/SSCC).
/// </summary>
public static class Walidatory
{
    /// <summary>Usuwa separatory ('-', spacje) i przycina bialy znak.</summary>
    private static string Oczysc(string? s)
    {
        // A null input becomes an empty string, so validators never see null. Only hyphens and
        // spaces are removed; any other separator, such as a dot, makes the later length or digit
        // check fail.
        return s == null ? string.Empty : s.Replace("-", "").Replace(" ", "").Trim();
    }

    /// <summary>
    ///     Rozbija numer na cyfry. null, gdy dlugosc rozna od oczekiwanej lub
    ///     ktorykolwiek znak nie jest cyfra.
    /// </summary>
    private static byte[]? NaCyfry(string? s, int dlugosc)
    {
        // The length is checked before any character is parsed, so a wrong length returns null
        // without scanning. A single non-digit anywhere also yields null.
        if (s == null || s.Length != dlugosc)
        {
            return null;
        }

        byte[] cyfry = new byte[dlugosc];
        for (int i = 0; i < dlugosc; i++)
        {
            if (!byte.TryParse(s[i].ToString(), out cyfry[i]))
            {
                return null;
            }
        }

        return cyfry;
    }

    /// <summary>
    ///     Suma kontrolna mod 10 z naprzemiennymi wagami — schemat GS1 (numeracja globalna).
    ///     wagaPierwszej: 3 dla EAN-8 i SSCC-18, 1 dla EAN-13.
    /// </summary>
    private static bool GS1Mod10(string? numer, int dlugosc, int wagaPierwszej)
    {
        byte[]? c = NaCyfry(Oczysc(numer), dlugosc);
        if (c == null)
        {
            return false;
        }

        int suma = 0;
        // The last position holds the check digit, so it is left out of the weighted sum.
        for (int i = 0; i < dlugosc - 1; i++)
        {
            // pozycje przy parzystych indeksach maja wage wagaPierwszej, pozostale 4 - wagaPierwszej
            suma += c[i] * (i % 2 == 0 ? wagaPierwszej : 4 - wagaPierwszej);
        }

        // The outer % 10 maps a sum ending in 0 to check digit 0 rather than 10. For example, a
        // sum of 57 gives 3 and a sum of 60 gives 0.
        return (10 - suma % 10) % 10 == c[dlugosc - 1];
    }

    // --- NIP: 10 cyfr, mnozniki 6,5,7,2,3,4,5,6,7; reszta -> cyfra kontrolna na pozycji 9.
    // ---
    public static bool Nip(string? numer)
    {
        byte[]? c = NaCyfry(Oczysc(numer), 10);
        if (c == null)
        {
            return false;
        }

        byte[] wagi = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
        int suma = 0;
        for (int i = 0; i < 9; i++)
        {
            suma += c[i] * wagi[i];
        }

        // A remainder of 10 gives no check digit: such a NIP is invalid (e.g. 1234567890).
        return suma % 11 == c[9];
    }

    // --- REGON: 7/9/14 cyfr, wagi 2,3,4,5,6,7 (+8,9 dla dluzszych); reszta-mod-11 -> kontrolna.
    // ---
    public static bool Regon(string? numer)
    {
        string n = Oczysc(numer);
        byte[] wagi;
        // The length picks the weight set: 6, 8 or 13 weights, one per digit before the check
        // digit. The check digit is always the last digit.
        switch (n.Length)
        {
            case 7:
                wagi = new byte[] { 2, 3, 4, 5, 6, 7 };
                break;
            case 9:
                wagi = new byte[] { 8, 9, 2, 3, 4, 5, 6, 7 };
                break;
            case 14:
                wagi = new byte[] { 2, 4, 8, 5, 0, 9, 7, 3, 6, 1, 2, 4, 8 };
                break;
            default:
                return false; // inna dlugosc - nie dotyczy walidacji REGON
        }

        byte[]? c = NaCyfry(n, n.Length);
        if (c == null)
        {
            return false;
        }

        int suma = 0;
        for (int i = 0; i < wagi.Length; i++)
        {
            suma += wagi[i] * c[i];
        }

        // A mod-11 remainder of 10 is accepted only with a check digit of 0.
        return suma % 11 % 10 == c[c.Length - 1];
    }

    // --- PESEL: 11 cyfr, wagi 9,7,3,1 cyklicznie; cyfra kontrolna + sprawdzenie daty urodzenia.
    // ---
    public static bool Pesel(string? numer)
    {
        byte[]? c = NaCyfry(Oczysc(numer), 11);
        if (c == null)
        {
            return false;
        }

        byte[] wagi = { 9, 7, 3, 1, 9, 7, 3, 1, 9, 7 };
        int suma = 0;
        for (int i = 0; i < 10; i++)
        {
            suma += wagi[i] * c[i];
        }

        // Here the mod-10 remainder itself is the check digit, with no "10 minus" step as in the
        // GS1 and ISMN checks.
        if (suma % 10 != c[10])
        {
            return false;
        }

        int rok;
        int miesiac = c[2] * 10 + c[3];
        // The tens digit of the month carries the century. For example, month digits 32 mean year
        // 20xx and month 12, and 92 mean 18xx and month 12.
        switch (c[2])
        {
            case 0: // 19xx
            case 1:
                rok = 1900;
                break;
            case 2: // 20xx
            case 3:
                rok = 2000;
                miesiac -= 20;
                break;
            case 4: // 21xx
            case 5:
                rok = 2100;
                miesiac -= 40;
                break;
            case 6: // 22xx
            case 7:
                rok = 2200;
                miesiac -= 60;
                break;
            case 8: // 18xx
            case 9:
                rok = 1800;
                miesiac -= 80;
                break;
            default:
                return false;
        }

        rok += c[0] * 10 + c[1];
        int dzien = c[4] * 10 + c[5];

        // The month range is tested first, and && short-circuits. DateTime.DaysInMonth throws for
        // a month outside 1-12. It also enforces leap years, so day 29 of month 2 passes only in a
        // leap year.
        return miesiac is >= 1 and <= 12 && dzien >= 1 && dzien <= DateTime.DaysInMonth(rok, miesiac);
    }

    // --- Numer karty (16 cyfr): algorytm Luhn. ---
    // ---
    public static bool Karta(string? numer)
    {
        byte[]? c = NaCyfry(Oczysc(numer), 16);
        if (c == null)
        {
            return false;
        }

        int suma = 0;
        for (int i = 0; i < 16; i++)
        {
            // With 16 digits, doubling the even indices doubles every second digit counted from
            // the right, skipping the check digit at index 15. Subtracting 9 equals summing the
            // product's digits: 7 * 2 = 14 gives 5.
            int wart = c[i] * (i % 2 == 0 ? 2 : 1);
            suma += wart > 9 ? wart - 9 : wart;
        }

        return suma % 10 == 0;
    }

    // --- Rachunek bankowy (NRB 26 cyfr / IBAN 28 znakow) wg ISO 7064 mod 97-10. ---
    // ---
    public static bool Konto(string? numer)
    {
        string n = Oczysc(numer);
        // No upper-casing is done, so an IBAN with a lowercase country code fails the digit check
        // below.
        if (n.Length is not 26 and not 28)
        {
            return false; // nieobslugiwany format
        }

        // NRB: kod kraju "PL" i 2 cyfry kontrolne przeniesione na koniec; IBAN: 4 pierwsze znaki na koniec.
        n = n.Length == 26
            ? (n + "PL" + n.Substring(0, 2)).Remove(0, 2)
            : (n + n.Substring(0, 4)).Remove(0, 4);

        // ISO 7064: P=25, L=21; pozostale litery sa niedozwolone w calym numerze.
        n = n.Replace("P", "25").Replace("L", "21");

        int reszta = 0;
        foreach (char ch in n)
        {
            if (ch is < '0' or > '9')
            {
                return false;
            }

            // modulo liczone cyfra po cyfrze - numer za dlugi na long
            reszta = (reszta * 10 + (ch - '0')) % 97;
        }

        // Per ISO 7064 mod 97-10, a valid rearranged number leaves a remainder of exactly 1.
        return reszta == 1;
    }

    // --- ISBN-10: wagi 10..2 na 9 cyfrach; reszta z dzielenia przez 11 -> kontrolna
    //     (ostatnia cyfra lub 'X' dla 10).
    // ---
    public static bool Isbn(string? numer)
    {
        // Upper-casing lets a lowercase 'x' match the "X" check character. The first nine
        // characters must still be digits.
        string n = Oczysc(numer).ToUpperInvariant();
        if (n.Length != 10)
        {
            return false;
        }

        int suma = 0;
        for (int i = 0; i < 9; i++)
        {
            if (!byte.TryParse(n[i].ToString(), out byte wart))
            {
                return false;
            }

            suma += wart * (10 - i);
        }

        // cyfra kontrolna 0-10; 10 kodowane jest znakiem X
        int kontrolna = (11 - suma % 11) % 11;
        // For example, suma % 11 = 1 gives check value 10, shown as "X". suma % 11 = 0 gives 0.
        string znak = kontrolna == 10 ? "X" : kontrolna.ToString();
        return znak == n[9].ToString();
    }

    // --- ISSN: 8 cyfr, wagi 8..2 na 7 cyfrach; analogicznie do ISBN (ostatnia cyfra
    //     lub 'X' dla 10). ---
    public static bool Issn(string? numer)
    {
        string n = Oczysc(numer).ToUpperInvariant();
        if (n.Length != 8)
        {
            return false;
        }

        int suma = 0;
        for (int i = 0; i < 7; i++)
        {
            if (!byte.TryParse(n[i].ToString(), out byte wart))
            {
                return false;
            }

            suma += wart * (8 - i);
        }

        int kontrolna = (11 - suma % 11) % 11;
        string znak = kontrolna == 10 ? "X" : kontrolna.ToString();
        return znak == n[7].ToString();
    }

    // --- ISMN: litera M zastepowana cyfra 3, razem 10 cyfr.
    //     Wagi 3,1,3,1..., suma mod 10, reszta do 10 = cyfra kontrolna. ---
    // ---
    public static bool Ismn(string? numer)
    {
        // Every 'M' becomes '3', not only a leading one. The result must then be exactly 10
        // digits.
        string n = Oczysc(numer).ToUpperInvariant().Replace("M", 3.ToString());
        byte[]? c = NaCyfry(n, 10);
        if (c == null)
        {
            return false;
        }

        int suma = 0;
        for (int i = 0; i < 9; i++)
        {
            suma += c[i] * (i % 2 == 0 ? 3 : 1);
        }

        return (10 - suma % 10) % 10 == c[9];
    }

    /// <summary>EAN-8 / GTIN-8 - waga 3 na cyfrach nieparzystych.</summary>
    public static bool Ean8(string? numer)
    {
        return GS1Mod10(numer, 8, 3);
    }

    /// <summary>EAN-13 / GTIN-13 - waga 1 na cyfrach nieparzystych.</summary>
    public static bool Ean13(string? numer)
    {
        return GS1Mod10(numer, 13, 1);
    }

    /// <summary>SSCC-18 - waga 3 na cyfrach nieparzystych.</summary>
    public static bool Ean18(string? numer)
    {
        return GS1Mod10(numer, 18, 3);
    }
}
