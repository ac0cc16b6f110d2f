// Stand-in for the KSeF client program (KSeF_Client.exe). It works like the client in the
// program's file protocol: holds the client's single-instance mutex, keeps the client's
// configuration in ksef_config.ini under the KSeF folder, and on Obsluz() takes signal\ksef.cmd,
// sends each out\*.xml invoice to its "KSeF" (checks the FA(3) XML, gives a KSeF number, writes
// out\info\*.info with the status, number and QR link, moves the XML to out\archive as received),
// writes out\error\*.error for a rejected one, puts the purchase invoices addressed to the firm
// into in\ (those received after the LastHwmDate_Subject2 cursor) and ends with signal\done.cmd
// or signal\error.cmd (error code on the first line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace KSeFClient
{
    public sealed class KlientKSeF : IDisposable
    {
        private const string NazwaMutexu = @"Global\KSeF_Client_2027_SingleInstance";
        private static readonly Encoding Cp1250;

        private readonly Mutex _mutex;
        private readonly Dictionary<string, string> _przyjete = new Dictionary<string, string>();   // numer faktury -> numer KSeF
        private int _sesja;

        static KlientKSeF()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Cp1250 = Encoding.GetEncoding(1250);
        }

        /// <param name="katalog">Katalog KSeF (ustawienie KSeFKatalog programu).</param>
        /// <param name="nip">NIP firmy, dla której klient jest skonfigurowany (pusty: tryb bez profili).</param>
        public KlientKSeF(string katalog, string nip, string srodowisko = "TEST")
        {
            Katalog = katalog;
            Nip = (nip ?? "").Replace("-", "").Replace(" ", "");
            Directory.CreateDirectory(Path.Combine(Katalog, "signal"));
            _mutex = new Mutex(true, NazwaMutexu);
            Ustaw("KSeF", "Environment", srodowisko);
            Ustaw("Konfiguracja", "TrybKSeF", "1");
            Ustaw("Konfiguracja", "WyciszKomunikaty", "1");
        }

        public string Katalog { get; }
        public string Nip { get; }

        /// <summary>Czy klient ma ważny token KSeF (bez niego kończy kodem 2).</summary>
        public bool Zalogowany { get; set; } = true;

        /// <summary>Faktury zakupu w KSeF dla firmy: numer KSeF, data przyjęcia, XML FA(3).</summary>
        public List<(string NumerKSeF, DateTime Przyjeta, string Xml)> Zakupy { get; } = new List<(string, DateTime, string)>();

        /// <summary>Ostatnie polecenie ksef.cmd (linie).</summary>
        public string[] OstatniePolecenie { get; private set; }

        private string Ini => Path.Combine(Katalog, "ksef_config.ini");
        private string Sygnaly => Path.Combine(Katalog, "signal");
        private string Srodowisko => Czytaj("KSeF", "Environment") ?? "TEST";

        /// <summary>Wpis ksef_config.ini (jak okno ustawień klienta).</summary>
        public void Ustaw(string sekcja, string klucz, string wartosc)
        {
            var linie = File.Exists(Ini) ? File.ReadAllLines(Ini, Cp1250).ToList() : new List<string>();
            int s = linie.FindIndex(l => l.Trim() == "[" + sekcja + "]");
            if (s < 0)
            {
                linie.Add("[" + sekcja + "]");
                linie.Add(klucz + "=" + wartosc);
            }
            else
            {
                int i = s + 1;
                while (i < linie.Count && !linie[i].StartsWith("[") && !linie[i].StartsWith(klucz + "=")) i++;
                if (i < linie.Count && linie[i].StartsWith(klucz + "="))
                    linie[i] = klucz + "=" + wartosc;
                else
                    linie.Insert(i, klucz + "=" + wartosc);
            }
            File.WriteAllLines(Ini, linie, Cp1250);
        }

        public string Czytaj(string sekcja, string klucz)
        {
            if (!File.Exists(Ini)) return null;
            string biezaca = null;
            foreach (var l in File.ReadAllLines(Ini, Cp1250))
            {
                if (l.StartsWith("[")) { biezaca = l.Trim('[', ']', ' '); continue; }
                if (biezaca == sekcja && l.StartsWith(klucz + "=")) return l.Substring(klucz.Length + 1);
            }
            return null;
        }

        /// <summary>
        /// Wykonuje czekające polecenie synchronizacji; false, gdy nie ma ksef.cmd.
        /// </summary>
        public bool Obsluz()
        {
            string plikPolecenia = Path.Combine(Sygnaly, "ksef.cmd");
            if (!File.Exists(plikPolecenia)) return false;
            OstatniePolecenie = File.ReadAllLines(plikPolecenia, Cp1250);
            File.Delete(plikPolecenia);
            if (OstatniePolecenie.FirstOrDefault()?.Trim() != "SYNC")
                return Koniec(99, "nieznane polecenie");

            string busy = Path.Combine(Sygnaly, "busy.lock");
            File.WriteAllText(busy, DateTime.Now.ToString("o"));
            try
            {
                string nip = OstatniePolecenie.Where(l => l.StartsWith("NIP=")).Select(l => l.Substring(4).Trim()).FirstOrDefault() ?? "";
                if (!string.IsNullOrEmpty(nip) && !string.IsNullOrEmpty(Nip) && nip != Nip)
                    return Koniec(4, "NIP polecenia " + nip + " inny niz NIP klienta " + Nip);
                if (!Zalogowany)
                    return Koniec(2, "brak autoryzacji");

                string folder = string.IsNullOrEmpty(nip) ? Katalog : Path.Combine(Katalog, nip);
                int odrzucone = WyslijSprzedaz(folder);
                PobierzZakupy(folder, string.IsNullOrEmpty(nip) ? "KSeF" : "KSeF_" + nip);
                return odrzucone > 0 ? Koniec(11, odrzucone + " faktur odrzuconych") : Koniec(0, null);
            }
            finally
            {
                File.Delete(busy);
            }
        }

        private bool Koniec(int kod, string opis)
        {
            if (kod == 0)
                File.WriteAllText(Path.Combine(Sygnaly, "done.cmd"), "0\r\n", Cp1250);
            else
                File.WriteAllText(Path.Combine(Sygnaly, "error.cmd"), kod + "\r\n" + opis + "\r\n", Cp1250);
            return true;
        }

        private void Postep(string tekst) => File.WriteAllText(Path.Combine(Sygnaly, "progress.txt"), tekst, Cp1250);

        private int WyslijSprzedaz(string folder)
        {
            string outDir = Path.Combine(folder, "out");
            if (!Directory.Exists(outDir)) return 0;
            string info = Path.Combine(outDir, "info"), archiwum = Path.Combine(outDir, "archive"), bledy = Path.Combine(outDir, "error");
            Directory.CreateDirectory(info);
            Directory.CreateDirectory(archiwum);
            Directory.CreateDirectory(bledy);
            _sesja++;
            string sesja = DateTime.Now.ToString("yyyyMMdd") + "-SE-" + _sesja.ToString("D6");
            int odrzucone = 0;
            var pliki = Directory.GetFiles(outDir, "*.xml");
            for (int n = 0; n < pliki.Length; n++)
            {
                string plik = pliki[n];
                string nazwa = Path.GetFileNameWithoutExtension(plik);
                Postep("Wysylanie " + (n + 1) + "/" + pliki.Length);
                string xml = File.ReadAllText(plik, Encoding.UTF8);
                string blad = Sprawdz(xml, out string numerFaktury, out string nipSprzedawcy);
                if (blad == null && _przyjete.TryGetValue(numerFaktury, out string wczesniejszy))
                {
                    ZapiszBlad(bledy, nazwa, "440", "Duplikat faktury",
                        "Duplikat faktury. Faktura o numerze KSeF: " + wczesniejszy + " zostala juz prawidlowo przeslana do systemu.");
                    odrzucone++;
                    continue;
                }
                if (blad != null)
                {
                    ZapiszBlad(bledy, nazwa, "450", "Blad weryfikacji semantyki dokumentu faktury", blad);
                    odrzucone++;
                    continue;
                }

                string numerKSeF = NadajNumer(nipSprzedawcy, xml);
                _przyjete[numerFaktury] = numerKSeF;
                var sb = new StringBuilder();
                sb.Append("STATUS=OK\r\n");
                sb.Append("KSEF_NUMBER=").Append(numerKSeF).Append("\r\n");
                sb.Append("INVOICE_NUMBER=").Append(numerFaktury).Append("\r\n");
                sb.Append("SESSION_REF=").Append(sesja).Append("\r\n");
                sb.Append("INVOICE_REF=").Append(nazwa).Append("\r\n");
                sb.Append("QR_URL=").Append(LinkWeryfikacji(numerKSeF, xml)).Append("\r\n");
                File.WriteAllText(Path.Combine(info, nazwa + ".info"), sb.ToString(), Cp1250);
                string cel = Path.Combine(archiwum, nazwa + ".xml");
                if (File.Exists(cel)) File.Delete(cel);
                File.Move(plik, cel);
            }
            return odrzucone;
        }

        /// <summary>Sprawdzenie FA(3): null, gdy faktura może być przyjęta.</summary>
        private static string Sprawdz(string xml, out string numerFaktury, out string nipSprzedawcy)
        {
            numerFaktury = null;
            nipSprzedawcy = null;
            XDocument doc;
            try { doc = XDocument.Parse(xml); }
            catch (Exception ex) { return "Dokument nie jest poprawnym XML: " + ex.Message; }
            XElement root = doc.Root;
            XNamespace ns = root.Name.Namespace;
            if (root.Name.LocalName != "Faktura")
                return "Element glowny nie jest Faktura";
            XElement kod = root.Element(ns + "Naglowek")?.Element(ns + "KodFormularza");
            if (kod == null || kod.Value.Trim() != "FA" || (string)kod.Attribute("kodSystemowy") != "FA (3)")
                return "Nieobslugiwany formularz (wymagany FA (3))";
            nipSprzedawcy = root.Element(ns + "Podmiot1")?.Element(ns + "DaneIdentyfikacyjne")?.Element(ns + "NIP")?.Value?.Trim();
            if (string.IsNullOrEmpty(nipSprzedawcy) || nipSprzedawcy.Length != 10 || !nipSprzedawcy.All(char.IsDigit))
                return "Brak lub niepoprawny NIP sprzedawcy (Podmiot1)";
            XElement fa = root.Element(ns + "Fa");
            numerFaktury = fa?.Element(ns + "P_2")?.Value?.Trim();
            if (string.IsNullOrEmpty(numerFaktury))
                return "Brak numeru faktury (P_2)";
            if (!DateTime.TryParseExact(fa.Element(ns + "P_1")?.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                return "Brak lub niepoprawna data wystawienia (P_1)";
            if (!decimal.TryParse(fa.Element(ns + "P_15")?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out _))
                return "Brak kwoty naleznosci ogolem (P_15)";
            // Passing these checks is enough for acceptance here: the document is not validated
            // against the FA(3) XSD schema, which the KSeF service does before it accepts an
            // invoice.
            return null;
        }

        /// <summary>Numer KSeF: NIP-RRRRMMDD-12 znaków skrótu treści-2 znaki sumy kontrolnej.</summary>
        private static string NadajNumer(string nip, string xml)
        {
            byte[] skrot = SHA256.HashData(Encoding.UTF8.GetBytes(xml));
            string rdzen = nip + "-" + DateTime.Today.ToString("yyyyMMdd") + "-" + Convert.ToHexString(skrot, 0, 6);
            byte suma = 0;
            foreach (char c in rdzen) suma = (byte)(suma + c);
            return rdzen + "-" + suma.ToString("X2");
        }

        private string LinkWeryfikacji(string numerKSeF, string xml)
        {
            string host = Srodowisko == "PROD" ? "qr.ksef.mf.gov.pl" : Srodowisko == "DEMO" ? "qr-demo.ksef.mf.gov.pl" : "qr-test.ksef.mf.gov.pl";
            // The date in the link comes from the KSeF number, so it is the day the number was
            // given. In the KSeF verification link, the date is the invoice's issue date (P_1).
            string data = numerKSeF.Substring(17, 2) + "-" + numerKSeF.Substring(15, 2) + "-" + numerKSeF.Substring(11, 4);
            string skrot = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(xml))).Replace('+', '-').Replace('/', '_').TrimEnd('=');
            return "https://" + host + "/invoice/" + numerKSeF.Substring(0, 10) + "/" + data + "/" + skrot;
        }

        private static void ZapiszBlad(string bledy, string nazwa, string kod, string opis, string szczegoly)
        {
            File.WriteAllText(Path.Combine(bledy, nazwa + ".error"),
                "STATUS=ERROR\r\nINVOICE_REF=" + nazwa + "\r\nERROR_CODE=" + kod + "\r\nERROR_MESSAGE=" + opis +
                "\r\nERROR_DATE=" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\nERROR_DETAILS=" + szczegoly + "\r\n", Cp1250);
        }

        /// <summary>Faktury zakupu przyjęte po kursorze LastHwmDate_Subject2 trafiają do in\.</summary>
        private void PobierzZakupy(string folder, string sekcja)
        {
            string inDir = Path.Combine(folder, "in");
            Directory.CreateDirectory(inDir);
            DateTime.TryParse(Czytaj(sekcja, "LastHwmDate_Subject2"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime kursor);
            DateTime nowy = kursor;
            foreach (var z in Zakupy.Where(z => z.Przyjeta > kursor))
            {
                File.WriteAllText(Path.Combine(inDir, z.NumerKSeF + ".xml"), z.Xml, Encoding.UTF8);
                if (z.Przyjeta > nowy) nowy = z.Przyjeta;
            }
            if (nowy > kursor)
                Ustaw(sekcja, "LastHwmDate_Subject2", nowy.ToString("o", CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            try { _mutex.ReleaseMutex(); } catch { }
            _mutex.Dispose();
        }
    }
}
