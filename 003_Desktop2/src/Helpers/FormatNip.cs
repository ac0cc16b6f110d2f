using System.Linq;

namespace Desktop2.Helpers
{
    /// <summary>
    /// NIP na wydrukach: z kreskami (123-456-78-90), gdy tak ustawiono (DrukujNipZKreskami).
    /// </summary>
    public static class FormatNip
    {
        /// <summary>
        /// NIP z kreskami, gdy ustawienie jest włączone i NIP ma 10 cyfr bez liter (np. bez
        /// prefiksu kraju); w pozostałych przypadkach tekst bez zmian.
        /// </summary>
        public static string FormatujJesliWlaczone(string nip)
        {
            if (!Properties.Settings.Default.DrukujNipZKreskami || string.IsNullOrWhiteSpace(nip))
                return nip;
            string cyfry = new string(nip.Where(char.IsDigit).ToArray());
            if (cyfry.Length != 10 || nip.Any(char.IsLetter))
                return nip;
            return cyfry.Substring(0, 3) + "-" + cyfry.Substring(3, 3) + "-" + cyfry.Substring(6, 2) + "-" + cyfry.Substring(8, 2);
        }
    }
}
