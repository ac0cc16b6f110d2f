using System;
using System.Linq;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Sprawdzanie pól formularzy: NIP, REGON i e-mail. Puste pole przechodzi (pola nie są
    /// obowiązkowe); sumy kontrolne liczy Walidatory.
    /// </summary>
    public static class FunkcjeWeryfikujace
    {
        /// <summary>
        /// NIP polski z cyframi kontrolnymi; prefiks "PL" jest pomijany, a numer z innym
        /// prefiksem kraju (VAT UE) nie jest sprawdzany.
        /// </summary>
        public static bool SprawdzNIP(string nip)
        {
            if (string.IsNullOrWhiteSpace(nip))
                return true;
            string n = nip.Trim();
            if (n.Length > 2 && char.IsLetter(n[0]) && char.IsLetter(n[1]))
            {
                if (!n.StartsWith("PL", StringComparison.OrdinalIgnoreCase))
                    return true;
                n = n.Substring(2);
            }
            return Walidatory.Nip(n);
        }

        public static bool SprawdzREGON(string regon)
        {
            if (string.IsNullOrWhiteSpace(regon))
                return true;
            return Walidatory.Regon(regon);
        }

        /// <summary>
        /// Adres (albo kilka adresów rozdzielonych ';' lub ','): część przed '@' i domena z kropką.
        /// </summary>
        public static bool SprawdzEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return true;
            foreach (string adres in email.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                int malpa = adres.IndexOf('@');
                if (malpa <= 0 || malpa != adres.LastIndexOf('@') || adres.Any(char.IsWhiteSpace))
                    return false;
                string domena = adres.Substring(malpa + 1);
                int kropka = domena.LastIndexOf('.');
                if (kropka <= 0 || kropka == domena.Length - 1)
                    return false;
            }
            return true;
        }
    }
}
