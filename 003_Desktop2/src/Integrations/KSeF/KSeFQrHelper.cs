using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Znalezienie zapisanych plikow QR + adresu weryfikacji z plikow .info:
    ///   qrcodes\{ksefnr}.jpg
    ///   out\info\*{numer_faktury}.info  (z linia QR_URL=...)
    /// </summary>
    public static class KSeFQrHelper
    {
        /// <summary>Sciezka do pliku QR JPEG. Puste jesli brak.</summary>
        public static string PobierzSciezkeQR(string numerKSeF)
        {
            if (string.IsNullOrWhiteSpace(numerKSeF))
                return "";

            // Nazwa pliku QR: numer KSeF z /, \ i : zastapionymi przez _
            string safeName = numerKSeF.Trim().Replace("/", "_").Replace("\\", "_").Replace(":", "_");

            string basePath = KSeFConfig.BasePath;
            // Example: " A/B:C " gives qrcodes\A_B_C.jpg. Only the exact name is checked, with no
            // wildcard search.
            string sciezka = Path.Combine(basePath, "qrcodes", safeName + ".jpg");

            return File.Exists(sciezka) ? sciezka : "";
        }

        /// <summary>URL weryfikacji KSeF z pliku .info. Puste jesli plik nie istnieje.</summary>
        public static string PobierzQRUrlZInfo(string numerFaktury)
        {
            if (string.IsNullOrWhiteSpace(numerFaktury))
                return "";

            // Plik .info ma nazwe: *{numer_faktury z / zastapionym przez _}.info
            string safeNumber = numerFaktury.Trim().Replace("/", "_");
            // The leading wildcard stands for the type prefix ("faktura_" etc.), so "A/7" searches
            // "*A_7.info". Only "/" is replaced here, unlike the QR file name.
            string searchPattern = "*" + safeNumber + ".info";
            var service = new KSeFClientService();

            // Global info is tried before global archive. With several matching files, the one
            // returned depends on directory listing order.
            string found = FindFirst(Path.Combine(KSeFConfig.BasePath, "out", "info"), searchPattern)
                ?? FindFirst(Path.Combine(KSeFConfig.BasePath, "out", "archive"), searchPattern);

            if (found == null)
            {
                // fallback na katalogi info|archive firmy wg NIP
                string nip = KSeFService.Instance.GetEffectiveNip();
                // Per-company folders are only searched when a NIP is known. Profiles without a
                // firm give "".
                if (!string.IsNullOrEmpty(nip))
                    found = FindFirst(service.GetOutInfoPath(nip), searchPattern)
                        ?? FindFirst(service.GetOutArchivePath(nip), searchPattern);
            }

            if (found == null)
                return "";

            try
            {
                // Read as Windows-1250. The first line starting with QR_URL= wins, and the prefix
                // match is case-sensitive.
                string[] lines = File.ReadAllLines(found, Encoding.GetEncoding(1250));
                foreach (string line in lines)
                {
                    if (line.StartsWith("QR_URL="))
                        return line.Substring("QR_URL=".Length).Trim();
                }
            }
            catch
            {
                // plik zablokowany / zly format
            }

            return "";
        }

        /// <summary>
        /// Returns null for a missing folder or any listing error, so callers can chain lookups
        /// with ??.
        /// </summary>
        private static string FindFirst(string folder, string pattern)
        {
            try
            {
                if (!Directory.Exists(folder))
                    return null;
                // The wildcard may stand only for the document type prefix (letters and one "_", e.g.
                // "faktura_"), so "*3_2026.info" does not find "faktura_FV 13_2026.info".
                var nazwa = new Regex("^[a-z]+_" + Regex.Escape(pattern.Substring(1)) + "$", RegexOptions.IgnoreCase);
                return Directory.GetFiles(folder, pattern).FirstOrDefault(f => nazwa.IsMatch(Path.GetFileName(f)));
            }
            catch
            {
                return null;
            }
        }
    }
}
