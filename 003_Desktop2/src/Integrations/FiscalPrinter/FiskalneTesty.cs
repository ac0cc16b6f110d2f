/*
 * Runs a self-contained test suite for the fiscal printer services against emulator objects
 * instead of a physical serial device, and returns a text report plus the failure count.
 * UruchomWszystkie resets the shared counters and report buffer, registers a message list with
 * FiskalneKomunikaty so user-facing error messages can be inspected, then calls each test group in
 * a fixed order. The POSNET and NOVITUS tests each build a fresh emulator and service, drive the
 * service through its public methods, and record expectations through Sprawdz, which updates the
 * counters and appends an OK or BLAD line. The ELZAB group instead checks by reflection that the
 * service's P/Invoke declarations bind to the native library.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Testy drukarek fiskalnych na emulatorach - bez fizycznego urzadzenia i bez okienek.
    /// </summary>
    public static class FiskalneTesty
    {
        /// <summary>
        /// Pass and failure counts shared by all test methods; they are reset at the start of each
        /// UruchomWszystkie run so reruns do not accumulate.
        /// </summary>
        private static int _ok;
        private static int _blad;
        /// <summary>
        /// Report buffer that Sprawdz and Naglowek append to; it is created in UruchomWszystkie, so
        /// those helpers depend on a run being in progress.
        /// </summary>
        private static StringBuilder _raport;

        /// <summary>
        /// Returns the number of failed checks, so 0 means every check passed; the full report,
        /// ending with a summary line, comes back through raport.
        /// </summary>
        public static int UruchomWszystkie(out string raport)
        {
            _ok = 0;
            _blad = 0;
            _raport = new StringBuilder();

            // Przechwyt komunikatow - test sprawdza, ze blad trafia do uzytkownika.
            var komunikaty = new List<string>();
            // The same list is passed to the tests that assert on messages; they clear it first so
            // messages from earlier tests are not counted.
            FiskalneKomunikaty.PrzechwycDoTestu(komunikaty);
            try
            {
                Naglowek("POSNET");
                PosnetPolaczenie();
                PosnetStatusOffline();
                PosnetParagon(komunikaty);
                PosnetSumaKontrolna();
                PosnetOdczytStawek();
                PosnetRaportDobowy();

                Naglowek("ELZAB (P/Invoke)");
                ElzabWiazanieFunkcji();

                Naglowek("NOVITUS");
                NovitusPolaczenie();
                NovitusParagon(komunikaty);
                NovitusSumaKontrolna();
                NovitusBladNAK(komunikaty);
                NovitusRaportDobowy();
                NovitusOperacjeKasowe();
                NovitusStrukturaParagonu();
            }
            finally
            {
                // Runs even if a test throws, so message capture is switched off after the suite;
                // an exception still propagates and the summary lines are skipped.
                FiskalneKomunikaty.KoniecPrzechwytywania();
            }

            _raport.AppendLine();
            _raport.AppendLine($"WYNIK: {_ok} OK, {_blad} BLEDOW");
            raport = _raport.ToString();
            return _blad;
        }

        // ---------------- POSNET ----------------

        private static void PosnetPolaczenie()
        {
            var em = new EmulatorPosnet();
            var svc = new PosnetFiscalPrinterService(em);

            // No physical port is involved: the service talks to the emulator given to its
            // constructor, which records the handshake, the open state and the raw frames it
            // receives.
            bool ok = svc.Connect("COM_TEST", 9600);
            Sprawdz("Posnet Connect zwraca true", ok);
            Sprawdz("Posnet port otwarty", em.IsOpen);
            Sprawdz("Posnet uzyl XOnXOff (spec Thermal)", em.UzytyHandshake == Handshake.XOnXOff);
            // Connect is expected to query status with a single-byte DLE (0x10) frame, hence the
            // length-1 filter.
            Sprawdz("Posnet wyslal DLE (zapytanie o status)",
                em.OdebraneRamki.Any(r => r.Length == 1 && r[0] == 0x10));
            Sprawdz("Posnet IsConnected po Connect", svc.IsConnected);

            svc.Disconnect();
            Sprawdz("Posnet port zamkniety po Disconnect", !em.IsOpen);
        }

        private static void PosnetStatusOffline()
        {
            // Online = false makes the emulator report an offline printer; GetStatus must surface
            // that as ONL=0 in its text.
            var em = new EmulatorPosnet { Online = false };
            var svc = new PosnetFiscalPrinterService(em);
            svc.Connect("COM_TEST", 9600);

            var status = svc.GetStatus();
            Sprawdz("Posnet GetStatus zwraca opis stanu", !string.IsNullOrEmpty(status));
            Sprawdz("Posnet rozpoznaje drukarke offline (ONL=0)", status != null && status.Contains("ONL=0"));
        }

        private static void PosnetParagon(List<string> komunikaty)
        {
            var em = new EmulatorPosnet();
            var svc = new PosnetFiscalPrinterService(em);
            svc.Connect("COM_TEST", 9600);
            // Cleared after Connect so only messages raised by PrintReceipt are checked.
            komunikaty.Clear();

            bool ok = svc.PrintReceipt(PrzykladowyParagon());

            Sprawdz("Posnet PrintReceipt zwraca true", ok);
            Sprawdz("Posnet: zadnych zlych sum kontrolnych", em.LiczbaZlychSum == 0);

            Sprawdz("Posnet wyslal trinit (otwarcie paragonu)", em.Komendy.Any(k => k.StartsWith("trinit")));
            // The sample receipt has two items, so exactly two trline commands are expected.
            Sprawdz("Posnet wyslal trline dla obu pozycji", em.Komendy.Count(k => k.StartsWith("trline")) == 2);
            Sprawdz("Posnet wyslal trend (zamkniecie)", em.Komendy.Any(k => k.StartsWith("trend")));
            Sprawdz("Posnet NIE anulowal paragonu przy sukcesie", !em.Komendy.Any(k => k.Contains("trcancel")));

            // FindIndex returns -1 for a missing command, so a missing trinit fails iInit >= 0 and
            // a missing trend (-1) fails iEnd > iInit.
            int iInit = em.Komendy.FindIndex(k => k.StartsWith("trinit"));
            int iEnd = em.Komendy.FindIndex(k => k.StartsWith("trend"));
            Sprawdz("Posnet kolejnosc trinit -> trline -> trend", iInit >= 0 && iEnd > iInit);

            string line = em.Komendy.FirstOrDefault(k => k.StartsWith("trline"));
            Sprawdz("Posnet nazwa towaru w ramce", line != null && line.Contains("Chleb"));
            // The 3.50m unit price must be written with a dot regardless of the current culture,
            // which could otherwise format it as 3,50.
            Sprawdz("Posnet cena z kropka dziesietna (nie przecinek)",
                line != null && line.Contains("3.50") && !line.Contains("3,50"));

            Sprawdz("Posnet bez komunikatow bledu przy poprawnym paragonie", komunikaty.Count == 0);
        }

        /// <summary>
        /// Sumy kontrolne: ramka transakcyjna zaczyna sie znakiem STX (02h), konczy znakiem ETX (03h),
        /// a przed ETX stoi '#' i 4 znaki CRC16-CCITT.
        /// </summary>
        private static void PosnetSumaKontrolna()
        {
            var em = new EmulatorPosnet();
            var svc = new PosnetFiscalPrinterService(em);
            svc.Connect("COM_TEST", 9600);
            svc.PrintReceipt(PrzykladowyParagon());

            Sprawdz("Posnet sumy kontrolne zgodne ze spec THS-I-DEV-04", em.LiczbaZlychSum == 0);

            // kazda ramka transakcyjna (nie status DLE) zaczyna sie znakiem STX
            Sprawdz("Posnet kazda ramka transakcyjna ma STX na poczatku",
                em.OdebraneRamki.Where(r => r.Length > 1 && r[0] != 0x1B).All(r => r[0] == 0x02));

            // Transaction frames are taken as frames longer than 4 bytes that start with STX; the
            // single-byte DLE status query is excluded by the length filter.
            var ramkiTx = em.OdebraneRamki.Where(r => r.Length > 4 && r[0] == 0x02).ToList();
            Sprawdz("Posnet ramka KONCZY sie znakiem ETX (nie suma po ETX)",
                ramkiTx.Count > 0 && ramkiTx.All(r => r[^1] == 0x03));
            Sprawdz("Posnet suma kontrolna poprzedzona '#' i ma 4 znaki HEX",
                ramkiTx.Count > 0 && ramkiTx.All(r =>
                {
                    // Decodes the frame without its first (STX) and last (ETX) byte using code
                    // page 1250, then requires exactly four characters after the last '#': for
                    // text ending in '#1A2B', z points at '#' and txt.Length - z - 1 is 4.
                    string txt = Encoding.GetEncoding(1250).GetString(r, 1, r.Length - 2);
                    int z = txt.LastIndexOf('#');
                    return z >= 0 && (txt.Length - z - 1) == 4;
                }));

            // wektory testowe CRC-16/CCITT
            Sprawdz("Posnet CRC16 = CRC-16/CCITT (wektor '123456789' -> 31C3)",
                EmulatorPosnet.Crc16("123456789") == "31C3");
            // Both CRC checks call EmulatorPosnet.Crc16 directly with fixed inputs and compare
            // against four-character uppercase hex results, so they test the emulator's own
            // checksum routine rather than the service.
            Sprawdz("Posnet CRC16 stabilne dla 'Ala ma kota.' (2432)",
                EmulatorPosnet.Crc16("Ala ma kota.") == "2432");
        }

        private static void PosnetOdczytStawek()
        {
            // The emulator answers with seven '/'-separated rates; per the checks below, numeric
            // rates come back without decimals (23.00 becomes 23), code 100 as 'zw.' and code 101
            // as 'nie używana'.
            var em = new EmulatorPosnet { StawkiPtu = "23.00/8.00/5.00/0.00/100/101/101" };
            var svc = new PosnetFiscalPrinterService(em);
            svc.Connect("COM_TEST", 9600);

            var stawki = svc.OdczytajStawkiVAT();
            Sprawdz("Posnet OdczytajStawkiVAT zwraca wynik", stawki != null);
            // Stops on null so the indexing below cannot throw and abort the remaining tests.
            if (stawki == null)
                return;

            Sprawdz("Posnet zwrocil 7 stawek (A-G)", stawki.Length == 7);
            Sprawdz("Posnet PTU A = 23", stawki[0] == "23");
            Sprawdz("Posnet PTU B = 8", stawki[1] == "8");
            Sprawdz("Posnet PTU C = 5", stawki[2] == "5");
            Sprawdz("Posnet PTU D = 0", stawki[3] == "0");
            Sprawdz("Posnet PTU E = zw. (kod 100)", stawki[4] == "zw.");
            Sprawdz("Posnet PTU F = nie uzywana (kod 101)", stawki[5] == "nie używana");
        }

        private static void PosnetRaportDobowy()
        {
            var em = new EmulatorPosnet();
            var svc = new PosnetFiscalPrinterService(em);
            svc.Connect("COM_TEST", 9600);
            // Commands logged during Connect are counted first so the check below only sees what
            // PrintDailyReport added.
            int liczbaPrzed = em.Komendy.Count;

            bool ok = svc.PrintDailyReport();

            Sprawdz("Posnet PrintDailyReport zwraca true", ok);
            Sprawdz("Posnet wyslal komende raportu", em.Komendy.Count > liczbaPrzed);
            Sprawdz("Posnet raport - suma kontrolna OK", em.LiczbaZlychSum == 0);
        }

    // ---------------- NOVITUS ----------------

    private static void NovitusPolaczenie()
    {
        var em = new EmulatorNovitus();
        var svc = new NovitusFiscalPrinterService(em);

        bool ok = svc.Connect("COM_TEST", 9600);
        Sprawdz("Novitus Connect zwraca true", ok);
        Sprawdz("Novitus port otwarty", em.IsOpen);
        // Expects no handshake for NovitusFiscalPrinterService, unlike the XOnXOff expectation for
        // PosnetFiscalPrinterService.
        Sprawdz("Novitus uzyl Handshake.None", em.UzytyHandshake == Handshake.None);
        Sprawdz("Novitus IsConnected po Connect", svc.IsConnected);

        svc.Disconnect();
        Sprawdz("Novitus port zamkniety po Disconnect", !em.IsOpen);
    }

    private static void NovitusParagon(List<string> komunikaty)
    {
        var em = new EmulatorNovitus();
        var svc = new NovitusFiscalPrinterService(em);
        svc.Connect("COM_TEST", 9600);
        komunikaty.Clear();

        bool ok = svc.PrintReceipt(PrzykladowyParagon());

        Sprawdz("Novitus PrintReceipt zwraca true", ok);
        Sprawdz("Novitus: zadnych zlych sum kontrolnych", em.LiczbaZlychSum == 0);
        // Four is the minimum for open, two item lines and close with the two-item sample receipt.
        Sprawdz("Novitus wyslal co najmniej 4 ramki (init+2 linie+end)", em.Komendy.Count >= 4);
        Sprawdz("Novitus nazwa towaru w ramce", em.Komendy.Any(k => k.Contains("Chleb")));
        Sprawdz("Novitus bez komunikatow bledu przy poprawnym paragonie", komunikaty.Count == 0);
    }

    private static void NovitusSumaKontrolna()
    {
        var em = new EmulatorNovitus();
        var svc = new NovitusFiscalPrinterService(em);
        svc.Connect("COM_TEST", 9600);
        svc.PrintReceipt(PrzykladowyParagon());

        Sprawdz("Novitus sumy kontrolne zgodne z protokolem", em.LiczbaZlychSum == 0);
        // Each frame must start with ESC STX and, per the next check, have ETX as its
        // second-to-last byte, leaving exactly one checksum byte after ETX.
        Sprawdz("Novitus kazda ramka zaczyna sie ESC STX",
            em.OdebraneRamki.All(r => r.Length >= 2 && r[0] == 0x1B && r[1] == 0x02));
        Sprawdz("Novitus kazda ramka ma ETX przed suma",
            em.OdebraneRamki.All(r => r.Length >= 4 && r[^2] == 0x03));
    }

    private static void NovitusBladNAK(List<string> komunikaty)
    {
        // Makes the emulator reject a command containing '$e'; the checks expect PrintReceipt to
        // return false, a message mentioning NAK, and at least two '$e' commands: the rejected one
        // plus a later cancel attempt.
        var em = new EmulatorNovitus { WymusBladDlaKomendy = "$e" };
        var svc = new NovitusFiscalPrinterService(em);
        svc.Connect("COM_TEST", 9600);
        komunikaty.Clear();

        bool ok = svc.PrintReceipt(PrzykladowyParagon());

        Sprawdz("Novitus zwraca false po NAK (nie udaje sukcesu)", !ok);
        Sprawdz("Novitus pokazal komunikat o bledzie", komunikaty.Count > 0);
        Sprawdz("Novitus komunikat wspomina NAK", komunikaty.Any(k => k.Contains("NAK")));
        Sprawdz("Novitus probuje anulowac paragon po bledzie", em.Komendy.Count(k => k.Contains("$e")) >= 2);
    }

    private static void NovitusRaportDobowy()
    {
        var em = new EmulatorNovitus();
        var svc = new NovitusFiscalPrinterService(em);
        svc.Connect("COM_TEST", 9600);
        // Skip(liczbaPrzed) restricts the '#r' search to commands sent by PrintDailyReport.
        int liczbaPrzed = em.Komendy.Count;

        bool ok = svc.PrintDailyReport();

        Sprawdz("Novitus PrintDailyReport zwraca true", ok);
        Sprawdz("Novitus wyslal komende raportu dobowego (#r)", em.Komendy.Skip(liczbaPrzed).Any(k => k.Contains("#r")));
    }

    private static void NovitusOperacjeKasowe()
    {
        var em = new EmulatorNovitus();
        var svc = new NovitusFiscalPrinterService(em);
        svc.Connect("COM_TEST", 9600);

        bool w = svc.Wplata(150.75m);
        Sprawdz("Novitus Wplata zwraca true", w);
        // 150.75m must appear with a dot, independent of culture.
        Sprawdz("Novitus kwota wplaty z kropka dziesietna", em.Komendy.Any(k => k.Contains("150.75")));

        Sprawdz("Novitus Wyplata zwraca true", svc.Wyplata(20m));
        Sprawdz("Novitus RaportZmianowy zwraca true", svc.RaportZmianowy());

        // The range is expected as ';'-separated numbers (two-digit year, then month and day
        // without zero padding, start before end) followed by #o; a check below rejects an
        // ISO-style date string.
        bool so = svc.RaportOkresowy(new DateTime(2026, 1, 1), new DateTime(2026, 1, 31));
        Sprawdz("Novitus RaportOkresowy zwraca true", so);
        Sprawdz("Novitus raport okresowy: pola dat ';' przed #o (nie string RRRR-MM-DD)",
            em.Komendy.Any(k => k.Contains("26;1;1;26;1;31") && k.Contains("#o")));
        Sprawdz("Novitus raport okresowy NIE wysyla stringa daty", !em.Komendy.Any(k => k.Contains("2026-01-01")));
        Sprawdz("Novitus wplata uzywa #i (nie #v)", em.Komendy.Any(k => k.Contains("#i")) && !em.Komendy.Any(k => k.Contains("#v")));
        Sprawdz("Novitus wyplata uzywa #d", em.Komendy.Any(k => k.Contains("#d")));

        bool sc = svc.SynchronizujCzas();
        Sprawdz("Novitus SynchronizujCzas zwraca true", sc);
        Sprawdz("Novitus zegar uzywa $c z polami ';' (nie #c ze stringiem daty)",
            em.Komendy.Any(k => k.Contains("$c") && k.Contains(";")) &&
            !em.Komendy.Any(k => k.Contains("#c")));

        // Expects the login frame to use #p and to carry the cashier name passed here.
        bool lk = svc.LogowanieKasjera("Jan Kowalski", "1");
        Sprawdz("Novitus LogowanieKasjera zwraca true", lk);
        Sprawdz("Novitus logowanie uzywa #p (nie #k = raport kasy)",
            em.Komendy.Any(k => k.Contains("#p") && k.Contains("Jan Kowalski")));

        bool wk = svc.WylogowanieKasjera();
        Sprawdz("Novitus WylogowanieKasjera zwraca true", wk);
        Sprawdz("Novitus wylogowanie uzywa #q (nie #K)", em.Komendy.Any(k => k.Contains("#q")));

        // Checked last, so it covers every frame sent by all the cash operations above.
        Sprawdz("Novitus operacje kasowe - sumy kontrolne OK", em.LiczbaZlychSum == 0);
    }

    /// <summary>
    /// Novitus otwiera paragon rozkazem $h (nie $e), linie pozycji sa numerowane przed $l
    /// i rozdzielane przez CR i '/', a paragon zatwierdza komenda 1$e.
    /// </summary>
    private static void NovitusStrukturaParagonu()
    {
        var em = new EmulatorNovitus();
        var svc = new NovitusFiscalPrinterService(em);
        svc.Connect("COM_TEST", 9600);
        svc.PrintReceipt(PrzykladowyParagon());

        Sprawdz("Novitus otwiera paragon rozkazem $h (nie $e)", em.Komendy.Any(k => k.Contains("$h")));
        // Numbering starts at 1 and comes before $l, so the two sample items produce commands
        // beginning with 1$l and 2$l.
        Sprawdz("Novitus linia paragonu: numer PRZED $l", em.Komendy.Any(k => k.StartsWith("1$l")));
        Sprawdz("Novitus linia paragonu uzywa <CR> i '/' (nie TAB)",
            em.Komendy.Any(k => k.Contains("$l") && k.Contains("\r") && k.Contains("/")) &&
            !em.Komendy.Any(k => k.Contains("$l") && k.Contains("\t")));
        Sprawdz("Novitus zatwierdza paragon przez 1$e", em.Komendy.Any(k => k.StartsWith("1$e")));
        Sprawdz("Novitus numeruje kolejne linie 1,2", em.Komendy.Any(k => k.StartsWith("1$l")) && em.Komendy.Any(k => k.StartsWith("2$l")));
    }

    // ---------------- ELZAB (P/Invoke) ----------------

    /// <summary>
    /// Sprawdza, czy deklaracje [DllImport] wiaza sie z eksportami elzabdr.dll.
    /// Brak biblioteki to stan srodowiska, nie usterka kodu (DLL jest produktem
    /// firmy trzeciej i nie jest tu commitowana).
    /// </summary>
    private static void ElzabWiazanieFunkcji()
    {
        // Collects the static non-public methods of ElzabFiscalPrinterService marked with
        // DllImport; Marshal.Prelink on each forces the native binding without calling the
        // function.
        var metody = typeof(ElzabFiscalPrinterService)
            .GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(m => m.GetCustomAttributes(typeof(DllImportAttribute), false).Length > 0)
            .ToList();

        // With no declarations a POMIN line is written that counts as neither OK nor BLAD.
        if (metody.Count == 0)
        {
            _raport.AppendLine("  POMIN  brak deklaracji P/Invoke do sprawdzenia");
            return;
        }

        // najpierw sprawdzamy, czy biblioteka w ogole sie laduje
        try
        {
            // If the first method resolves, the library loaded; the exception type from this call
            // separates a missing library, a wrong architecture and a missing export.
            Marshal.Prelink(metody[0]);
        }
        catch (DllNotFoundException)
        {
            // A missing library is reported as skipped and leaves _ok and _blad unchanged, so it
            // does not affect the returned failure count.
            _raport.AppendLine("  POMIN  elzabdr.dll nie znaleziona - test wiazania pominiety");
            _raport.AppendLine("         (biblioteka nie jest czescia repo; pobierz z elzab.com.pl/ftp/kody/elzabdr.zip)");
            return;
        }
        catch (EntryPointNotFoundException)
        {
            // DLL jest, ale brakuje tego eksportu - weryfikujemy kazda funkcje z osobna
        }
        catch (BadImageFormatException)
        {
            _raport.AppendLine("  BLAD   elzabdr.dll ma NIEZGODNA ARCHITEKTURE z procesem (32 vs 64 bit)");
            // The architecture mismatch increments _blad directly instead of going through
            // Sprawdz, so it raises the returned count with its own BLAD line.
            _blad++;
            return;
        }

        // Each declaration is checked separately so one missing export does not hide the others;
        // every outcome goes through Sprawdz.
        foreach (var metoda in metody)
        {
            string nazwa = metoda.Name;
            try
            {
                Marshal.Prelink(metoda);
                Sprawdz($"Elzab P/Invoke wiaze sie: {nazwa}", true);
            }
            catch (EntryPointNotFoundException)
            {
                Sprawdz($"Elzab P/Invoke wiaze sie: {nazwa} (BRAK EKSPORTU w DLL)", false);
            }
            catch (Exception ex)
            {
                Sprawdz($"Elzab P/Invoke wiaze sie: {nazwa} ({ex.GetType().Name})", false);
            }
        }
    }

    // ---------------- pomocnicze ----------------

    private static FiscalReceipt PrzykladowyParagon()
    {
        // Two items: 2 x 3.50 + 1 x 4.20 = 7.00 + 4.20 = 11.20, matching TotalAmount and
        // PaymentAmount; tests rely on 'Chleb' in the first name, the 3.50 price and there being
        // two items.
        return new FiscalReceipt
        {
            Items = new List<FiscalReceiptItem>
            {
                new() { Name = "Chleb razowy", Quantity = 2, UnitPrice = 3.50m, VatLetter = 'C', Unit = "szt" },
                new() { Name = "Mleko 3,2%", Quantity = 1, UnitPrice = 4.20m, VatLetter = 'C', Unit = "szt" },
            },
            TotalAmount = 11.20m,
            PaymentAmount = 11.20m,
            PaymentType = "GOTOWKA"
        };
    }

    /// <summary>
    /// Appends a blank line and a section heading; counts are not affected.
    /// </summary>
    private static void Naglowek(string tekst)
    {
        _raport.AppendLine();
        _raport.AppendLine($"===== {tekst} =====");
    }

    /// <summary>
    /// Records one check: true increments _ok and writes an OK line, false increments _blad and
    /// writes a BLAD line.
    /// </summary>
    private static void Sprawdz(string opis, bool warunek)
    {
        if (warunek)
        {
            _ok++;
            _raport.AppendLine($"  OK    {opis}");
        }
        else
        {
            _blad++;
            _raport.AppendLine($"  BLAD  {opis}");
        }
    }
}
}
