using System;
using System.Collections.Generic;
using System.Linq;

namespace FakturaData
{
    /// <summary>
    /// Tekst rachunku bankowego w formacie programu VB6: "Bank; NrKonta; [SWIFT]; waluta; [VAT]"
    /// oraz formatowanie numeru NRB.
    /// </summary>
    public static class KontoBankoweFormat
    {
        /// <summary>
        /// Opis konta ze słownika (ten sam tekst trafia do NazwaiNumerKonta).
        /// </summary>
        public static string Opisz(KontoBankowe konto)
        {
            if (konto == null)
                return string.Empty;
            return Opisz(konto.NazwaBanku, konto.NumerKonta, konto.Swift, konto.Waluta, konto.KontoVAT);
        }

        /// <summary>
        /// Składa niepuste części rozdzielone "; ", numer sformatowany jak NRB; "VAT" dla rachunku VAT.
        /// </summary>
        public static string Opisz(string nazwaBanku, string numerKonta, string swift, string waluta, bool? kontoVat)
        {
            var czesci = new List<string> { nazwaBanku, Sformatuj(numerKonta), swift, waluta, kontoVat == true ? "VAT" : null };
            return string.Join("; ", czesci.Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => c.Trim()));
        }

        /// <summary>
        /// Numer 26-cyfrowy (NRB) w grupach "12 3456 7890 ..."; inny tekst zwraca przycięty.
        /// </summary>
        public static string Sformatuj(string numer)
        {
            string nrb = NrbDoKSeF(numer);
            if (nrb.Length != 26)
                return (numer ?? string.Empty).Trim();
            string wynik = nrb.Substring(0, 2);
            for (int i = 2; i < 26; i += 4)
                wynik += " " + nrb.Substring(i, 4);
            return wynik;
        }

        /// <summary>
        /// Numer rachunku bez spacji, myślników i prefiksu kraju PL (same cyfry NRB dla KSeF).
        /// </summary>
        public static string NrbDoKSeF(string numer)
        {
            string t = new string((numer ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
            if (t.StartsWith("PL") && t.Length == 28)
                t = t.Substring(2);
            return t;
        }

        /// <summary>
        /// Rozkłada tekst VB6 "Bank; NrKonta; [SWIFT]; waluta; [VAT]" na pola. Kod waluty to trzy litery,
        /// "VAT" oznacza rachunek VAT, pozostała część po numerze to SWIFT.
        /// </summary>
        public static void RozbijZVb6(string tekst, out string bank, out string numerKonta, out string swift, out string waluta, out bool kontoVat)
        {
            bank = null; numerKonta = null; swift = null; waluta = null; kontoVat = false;
            var czesci = (tekst ?? string.Empty).Split(';').Select(c => c.Trim()).ToList();
            if (czesci.Count > 0 && czesci[0].Length > 0) bank = czesci[0];
            if (czesci.Count > 1 && czesci[1].Length > 0) numerKonta = czesci[1];
            foreach (var c in czesci.Skip(2).Where(c => c.Length > 0))
            {
                if (string.Equals(c, "VAT", StringComparison.OrdinalIgnoreCase))
                    kontoVat = true;
                else if (c.Length == 3 && c.All(char.IsLetter))
                    waluta = c.ToUpperInvariant();
                else
                    swift = c;
            }
        }
    }
}
