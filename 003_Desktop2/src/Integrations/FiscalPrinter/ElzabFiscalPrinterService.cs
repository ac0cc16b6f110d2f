/*
 * Drives an Elzab fiscal printer through native calls into the vendor library. Decimal amounts are
 * turned into whole grosze, quantities into thousandths, and VAT letters into group numbers 1..7.
 * Every public printing, drawer, cash and rate operation runs inside Wykonaj. Wykonaj connects on
 * demand with the remembered port and baud rate, runs the native sequence, logs the outcome, and
 * disconnects afterwards if it opened the link itself. Each native result code goes through
 * Sprawdz, where 0 means success and any other code is shown to the user.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Runtime.InteropServices;
using Desktop2.Properties;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Drukarka fiskalna Elzab przez bibliotekę producenta elzabdr.dll (P/Invoke). Biblioteka nie
    /// jest częścią programu: gdy jej brak, Connect zwraca false z komunikatem o sterowniku.
    /// Kwoty w groszach, ilości w tysięcznych, stawki PTU jako numer 1..7 (A..G).
    /// </summary>
    public class ElzabFiscalPrinterService : IFiscalPrinterService
    {
        /// <summary>
        /// The library is loaded only when an imported function is first called, so a missing or
        /// unloadable file shows up as an exception from that call, which Connect catches.
        /// </summary>
        private const string Dll = "elzabdr.dll";

        [DllImport(Dll, CharSet = CharSet.Ansi)] private static extern int CommunicationInit(int port, int baudRate, int timeout);
        [DllImport(Dll)] private static extern int CommunicationEnd();
        [DllImport(Dll)] private static extern int PrinterStatus();
        [DllImport(Dll)] private static extern int ReceiptBegin();
        [DllImport(Dll, CharSet = CharSet.Ansi)] private static extern int ReceiptItem(string nazwa, int iloscTysieczne, int cenaGrosze, int stawka);
        [DllImport(Dll)] private static extern int ReceiptEnd(int zaplataGrosze, int formaPlatnosci);
        [DllImport(Dll)] private static extern int ReceiptCancel();
        [DllImport(Dll)] private static extern int DailyReport();
        [DllImport(Dll)] private static extern int OpenDrawer();
        [DllImport(Dll)] private static extern int CashIn(int kwotaGrosze);
        [DllImport(Dll)] private static extern int CashOut(int kwotaGrosze);
        /// <summary>
        /// The caller must allocate seven elements, which the library fills for groups A..G in that
        /// order.
        /// </summary>
        [DllImport(Dll)] private static extern int ReadVatRates([Out] int[] stawkiSetne);
        [DllImport(Dll)] private static extern int WriteVatRates(int[] stawkiSetne);

        private bool _isConnected;
        /// <summary>
        /// Port and baud rate are stored even when connecting fails, so later operations in Wykonaj
        /// retry with the same settings.
        /// </summary>
        private string _portName;
        private int _baudRate;

        public string PrinterName => "Elzab";
        public bool IsConnected => _isConnected;

        public bool Connect(string portName, int baudRate = 9600)
        {
            _portName = portName;
            _baudRate = baudRate;
            try
            {
                // An already open session is closed first, so calling Connect twice does not leave
                // the previous session open.
                if (_isConnected) CommunicationEnd();
                int wynik = CommunicationInit(NumerPortu(portName), baudRate, 5000);
                // Only a return code of 0 counts as connected; any other code is shown together
                // with the port name.
                _isConnected = wynik == 0;
                if (!_isConnected)
                    FiskalneKomunikaty.Blad(Resources.ElzabFiscalPrinterService_BladPolaczenia + ": " + portName + " (" + wynik + ")",
                        Resources.ElzabFiscalPrinterService_TytulDrukarka);
                return _isConnected;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is BadImageFormatException)
            {
                // Reached when the library file or one of its exports cannot be found or loaded;
                // the user sees the driver message instead of the raw exception.
                _isConnected = false;
                FiskalneKomunikaty.Blad(Resources.ElzabFiscalPrinterService_DllNiedostepna + "\n" +
                    Resources.ElzabFiscalPrinterService_DllNiedostepnaSzczegoly + "\n" +
                    Resources.ElzabFiscalPrinterService_ZainstalujSterownik, Resources.ElzabFiscalPrinterService_TytulDrukarka);
                return false;
            }
            catch (Exception ex)
            {
                _isConnected = false;
                FiskalneKomunikaty.Blad(Resources.ElzabFiscalPrinterService_WyjatekLaczenie + ": " + ex.Message,
                    Resources.ElzabFiscalPrinterService_TytulDrukarka);
                return false;
            }
        }

        public void Disconnect()
        {
            // Errors while closing are swallowed, so the flag is cleared whatever the library
            // does.
            try { if (_isConnected) CommunicationEnd(); } catch { }
            _isConnected = false;
        }

        public bool PrintReceipt(FiscalReceipt receipt)
        {
            return Wykonaj("Paragon", Resources.ElzabFiscalPrinterService_WyjatekDrukowanieParagonu, () =>
            {
                // A failed ReceiptBegin returns without calling ReceiptCancel; a failure at any
                // later step cancels the open receipt.
                if (!Sprawdz(ReceiptBegin(), Resources.ElzabFiscalPrinterService_BladDrukarki))
                    return false;
                foreach (var item in receipt.Items)
                {
                    // Letters A..G map to 1..7, so 'C' gives 3. Any other character, including
                    // lowercase 'c' or the default '\0', falls back to group 1.
                    int stawka = item.VatLetter >= 'A' && item.VatLetter <= 'G' ? item.VatLetter - 'A' + 1 : 1;
                    // A null name is sent as "Towar". The first failing item cancels the receipt,
                    // and the remaining items are never sent.
                    if (!Sprawdz(ReceiptItem(item.Name ?? "Towar", Tysieczne(item.Quantity), Grosze(item.UnitPrice), stawka),
                        Resources.ElzabFiscalPrinterService_BladPozycjiParagonu + ": " + item.Name))
                    {
                        ReceiptCancel();
                        return false;
                    }
                }
                // The match is exact: "KARTA" sends 2, "PRZELEW" sends 3, and anything else,
                // including null or lowercase text, sends 1.
                int forma = receipt.PaymentType == "KARTA" ? 2 : receipt.PaymentType == "PRZELEW" ? 3 : 1;
                if (!Sprawdz(ReceiptEnd(Grosze(receipt.PaymentAmount), forma), Resources.ElzabFiscalPrinterService_BladZamknieciaParagonu))
                {
                    ReceiptCancel();
                    return false;
                }
                return true;
            });
        }

        public bool PrintDailyReport()
            => Wykonaj("RaportDobowy", Resources.ElzabFiscalPrinterService_BladRaportuDobowego,
                () => Sprawdz(DailyReport(), Resources.ElzabFiscalPrinterService_BladRaportuDobowego));

        public bool OpenCashDrawer()
            => Wykonaj("Szuflada", Resources.ElzabFiscalPrinterService_BladOtwarciaSzuflady,
                () => Sprawdz(OpenDrawer(), Resources.ElzabFiscalPrinterService_BladOtwarciaSzuflady));

        public string GetStatus()
        {
            // Unlike the Wykonaj-based methods this does not connect on demand, so between
            // on-demand operations it reports disconnected.
            if (!_isConnected) return "Rozłączony";
            try { return "Elzab: status " + PrinterStatus().ToString(CultureInfo.InvariantCulture); }
            catch (Exception ex) { return "Wyjątek: " + ex.Message; }
        }

        public string[] GetAvailablePorts()
        {
            try { return SerialPort.GetPortNames(); }
            catch { return new string[0]; }
        }

        /// <summary>Stawki A..G w setnych procenta: 10000 = zw., 10100 = nieużywana.</summary>
        public string[] OdczytajStawkiVAT()
        {
            // Stays null unless the read succeeds, so a null return covers connection, read and
            // exception failures alike.
            string[] wynik = null;
            Wykonaj("OdczytStawek", Resources.ElzabFiscalPrinterService_WyjatekOdczytStawek, () =>
            {
                var setne = new int[7];
                if (!Sprawdz(ReadVatRates(setne), Resources.ElzabFiscalPrinterService_WyjatekOdczytStawek))
                    return false;
                wynik = new string[7];
                for (int i = 0; i < 7; i++)
                    wynik[i] = setne[i] >= 10100 ? "nie używana" : setne[i] >= 10000 ? "zw." : (setne[i] / 100m).ToString("0.##", CultureInfo.InvariantCulture);
                return true;
            });
            return wynik;
        }

        public bool ProgramujStawkiVAT(decimal?[] stawki)
        {
            // A null or short array is rejected with a warning before any connection is made;
            // entries past the seventh are ignored.
            if (stawki == null || stawki.Length < 7)
            {
                FiskalneKomunikaty.Ostrzezenie(Resources.ElzabFiscalPrinterService_NieprawidlowyZestawStawek, Resources.ElzabFiscalPrinterService_TytulStawkiVat);
                return false;
            }
            return Wykonaj("ProgramowanieStawek", Resources.ElzabFiscalPrinterService_WyjatekProgramowanieStawek, () =>
            {
                var setne = new int[7];
                for (int i = 0; i < 7; i++)
                    setne[i] = !stawki[i].HasValue ? 10100 : stawki[i].Value >= 100 ? 10000 : (int)Math.Round(stawki[i].Value * 100);
                return Sprawdz(WriteVatRates(setne), Resources.ElzabFiscalPrinterService_WyjatekProgramowanieStawek);
            });
        }

        public bool AnulujParagon()
            => Wykonaj("AnulujParagon", Resources.ElzabFiscalPrinterService_BladDrukarki,
                () => Sprawdz(ReceiptCancel(), Resources.ElzabFiscalPrinterService_BladDrukarki));

        public bool Wplata(decimal kwota)
            => Wykonaj("Wplata", Resources.ElzabFiscalPrinterService_BladDrukarki,
                () => Sprawdz(CashIn(Grosze(kwota)), Resources.ElzabFiscalPrinterService_BladDrukarki));

        public bool Wyplata(decimal kwota)
            => Wykonaj("Wyplata", Resources.ElzabFiscalPrinterService_BladDrukarki,
                () => Sprawdz(CashOut(Grosze(kwota)), Resources.ElzabFiscalPrinterService_BladDrukarki));

        /// <summary>
        /// These operations only write a failed log entry and return false, with no message to the
        /// user; StanKasy returns null.
        /// </summary>
        public bool RaportOkresowy(DateTime od, DateTime doDaty) => Nieobslugiwane(nameof(RaportOkresowy));
        public bool RaportZmianowy() => Nieobslugiwane(nameof(RaportZmianowy));
        public decimal? StanKasy() { Nieobslugiwane(nameof(StanKasy)); return null; }
        public bool LogowanieKasjera(string kasjer, string kasa) => Nieobslugiwane(nameof(LogowanieKasjera));
        public bool WylogowanieKasjera() => Nieobslugiwane(nameof(WylogowanieKasjera));
        public bool SynchronizujCzas() => Nieobslugiwane(nameof(SynchronizujCzas));
        public bool RaportTowarowZablokowanych() => Nieobslugiwane(nameof(RaportTowarowZablokowanych));

        public bool ZamknijDrukarke()
        {
            Disconnect();
            FiskalLog.Wynik("Elzab", nameof(ZamknijDrukarke), true);
            return true;
        }

        /// <summary>
        /// Łączy się w razie potrzeby, wykonuje operację i rozłącza tylko połączenie, które sam
        /// otworzył; wyjątek trafia do użytkownika z podanym tekstem.
        /// </summary>
        private bool Wykonaj(string nazwa, string tekstBledu, Func<bool> operacja)
        {
            // Records whether the caller already held a connection, so the finally block closes
            // only a connection opened here.
            bool bylo = _isConnected;
            try
            {
                // Falls back to "COM1" and 9600 when Connect was never called. A failed Connect
                // has already shown its own message.
                if (!_isConnected && !Connect(_portName ?? "COM1", _baudRate > 0 ? _baudRate : 9600))
                    return false;
                bool ok = operacja();
                FiskalLog.Wynik("Elzab", nazwa, ok);
                return ok;
            }
            catch (Exception ex)
            {
                FiskalLog.Wynik("Elzab", nazwa, false, ex.Message);
                FiskalneKomunikaty.Blad(tekstBledu + ": " + ex.Message, Resources.ElzabFiscalPrinterService_TytulDrukarka);
                return false;
            }
            finally
            {
                // Runs after success, failure or an exception; after a failed Connect it only
                // clears the flag again.
                if (!bylo) Disconnect();
            }
        }

        private static bool Sprawdz(int kod, string tekstBledu)
        {
            if (kod == 0) return true;
            FiskalneKomunikaty.Blad(tekstBledu + " (kod " + kod.ToString(CultureInfo.InvariantCulture) + ")", Resources.ElzabFiscalPrinterService_TytulDrukarka);
            return false;
        }

        private static bool Nieobslugiwane(string operacja)
        {
            FiskalLog.Wynik("Elzab", operacja, false, "funkcja niedostepna dla tego modelu");
            return false;
        }

        private static int NumerPortu(string portName)
        {
            // "com3" becomes "COM3" and then 3. A name with no number left after removing "COM",
            // such as null or "/dev/ttyS0", gives port 1.
            string cyfry = (portName ?? "").ToUpperInvariant().Replace("COM", "");
            return int.TryParse(cyfry, out int nr) ? nr : 1;
        }

        /// <summary>
        /// Rounds half away from zero, so 12.345 becomes 1235. An amount beyond the int range
        /// throws OverflowException, which Wykonaj catches and reports.
        /// </summary>
        private static int Grosze(decimal kwota) => (int)Math.Round(kwota * 100m, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Uses the same rounding, so 1.5 gives 1500 and 0.0005 gives 1.
        /// </summary>
        private static int Tysieczne(decimal ilosc) => (int)Math.Round(ilosc * 1000m, MidpointRounding.AwayFromZero);
    }
}
