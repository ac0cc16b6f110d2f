#nullable disable
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows;
using Desktop2.Helpers;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Implementacja usługi dla drukarki fiskalnej Posnet.
    /// Komunikacja po porcie szeregowym
    /// z framingiem: STX + komenda + '#' + CRC16(hex 4 znaki) + ETX.
    /// </summary>
    public class PosnetFiscalPrinterService : IFiscalPrinterService
    {
        private ISerialTransport _serialPort = new SerialPortTransport();
        private bool _isConnected;
        private string _portName;
        private int _baudRate;

        // Stałe protokołu Posnet
        private const byte STX = 0x02;  // Start of Text
        private const byte ETX = 0x03;  // End of Text
        private const byte ESC = 0x1B;  // Escape
        private const byte TAB = 0x09;  // Tabulacja - separator parametrów

        public PosnetFiscalPrinterService()
        {
        }

        public PosnetFiscalPrinterService(ISerialTransport transport)
        {
            // A null transport keeps the default serial transport.
            if (transport != null) _serialPort = transport;
        }

        public string PrinterName => "Posnet";
        public bool IsConnected => _isConnected;

        /// <summary>
        /// Łączy z drukarką fiskalną Posnet przez port COM
        /// </summary>
        /// <param name="portName">Nazwa portu (np. COM1, COM3)</param>
        /// <param name="baudRate">Prędkość transmisji (zalecane: 9600, 19200, 38400, 57600, 115200)</param>
        /// <returns>True jeśli połączenie się powiodło, false w przypadku błędu</returns>
        public bool Connect(string portName, int baudRate = 9600)
        {
            // These are stored before opening, so later calls that connect on their own reuse them
            // even if this attempt failed.
            _portName = portName;
            _baudRate = baudRate;

            try
            {
                // Zamknij istniejące połączenie jeśli jest otwarte
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    // An open port is closed first so a repeated call can reopen it with another
                    // name or speed.
                    _serialPort.Close();
                }

                // Skonfiguruj port szeregowy (sterowanie przepływem XON/XOFF)
                _serialPort.Open(portName, baudRate, Handshake.XOnXOff, readTimeout: 5000, writeTimeout: 5000);

                // The service is marked connected as soon as Open succeeds, and the status query
                // below never resets this.
                _isConnected = true;

                // Wyślij DLE (Data Link Escape) - status drukarki
                string statusResponse = SendDLE();
                if (statusResponse != null && statusResponse.Contains("ONL=1"))
                {
                    return true;
                }
                if (statusResponse != null && statusResponse.Contains("ONL=0"))
                {
                    // Drukarka nie jest online
                    FiskalneKomunikaty.Ostrzezenie(string.Format(Desktop2.Properties.Resources.Posnet_DrukarkaOffline, portName), Desktop2.Properties.Resources.Posnet_Tytul);
                }

                // This also returns true when the printer reports offline or gives no status. Only
                // an exception while opening yields false.
                return true; // Połączenie nawiązane, status nieznany
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladPolaczenia, portName, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                _isConnected = false;
                return false;
            }
        }

        /// <summary>
        /// Rozłącza z drukarką fiskalną
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
            }
            catch
            {
                // Ignoruj błędy przy zamykaniu
            }

            // This is reached even when Close throws, so the service always ends up marked
            // disconnected.
            _isConnected = false;
        }

        /// <summary>
        /// Drukuje paragon na drukarce fiskalnej Posnet
        /// </summary>
        public bool PrintReceipt(FiscalReceipt receipt)
        {
            // This is remembered so the finally block disconnects only a connection this call
            // opened; a caller that connected earlier keeps its port open.
            bool wasConnected = _isConnected;

            try
            {
                // Otwórz połączenie jeśli nie było otwarte
                if (!_isConnected)
                {
                    // Użyj portu z _portName jeśli jest ustawiony, w przeciwnym razie spróbuj COM1
                    string port = _portName ?? "COM1";
                    // Without an earlier Connect, the port falls back to COM1 and the speed to
                    // 9600.
                    int baud = _baudRate > 0 ? _baudRate : 9600;

                    if (!Connect(port, baud))
                    {
                        return false;
                    }
                }

                // 1. Otwarcie paragonu
                if (!OpenReceipt())
                {
                    // Any failed step sends trcancl so the printer is not left with a receipt
                    // open. Errors from the cancel itself are ignored.
                    CancelReceipt();
                    return false;
                }

                // 2. Pozycje paragonu
                int lineNo = 1;
                // An empty item list still opens and closes a receipt with no lines. A null
                // receipt or list throws inside the try and ends in the cancel path.
                foreach (var item in receipt.Items)
                {
                    if (!SendReceiptLine(item, lineNo))
                    {
                        CancelReceipt();
                        return false;
                    }
                    lineNo++;
                }

                // 3. Zamknięcie paragonu
                if (!CloseReceipt(receipt))
                {
                    CancelReceipt();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_WyjatekDrukowaniaParagonu, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                CancelReceipt();
                return false;
            }
            finally
            {
                // Rozłącz jeśli zostało otwarte przez tę funkcję
                if (!wasConnected)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Otwiera nowy paragon fiskalny (komenda: trinit)
        /// bm = tryb pracy systemowy, id = nazwa sprzedawcy (opcja)
        /// </summary>
        private bool OpenReceipt()
        {
            try
            {
                // Komenda: trinit z parametrami bm i id (opcja pusta)
                string command = BuildCommand("trinit", new string[] { "bm", "0", "bc", "0", "id", "", "nw", "", "nn", "" });
                return SendCommand(command);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladOtwarciaParagonu, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                return false;
            }
        }

        /// <summary>
        /// Wysyła pozycję paragonu fiskalnego (komenda: trline)
        /// </summary>
        private bool SendReceiptLine(FiscalReceiptItem item, int lineNo)
        {
            try
            {
                // Ogranicz nazwę do 40 znaków
                string itemName = CleanItemName(item.Name, 40);

                // Stawka VAT jako litera (A-F),
                string vatLetter = item.VatLetter.ToString();

                // Parametry: ilość, stawka (jako kod A-F), cena jednostkowa, wartość
                string quantity = item.Quantity.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
                // The invariant culture keeps a dot as the decimal separator whatever the system
                // locale.
                string price = item.UnitPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                // The line value is computed here, not taken from the item, and the format rounds
                // it to two places. For example, 2.49 × 1.333 = 3.31917 goes out as "3.32", with
                // quantity "1.333".
                decimal itemTotal = item.UnitPrice * item.Quantity;
                string itemValue = itemTotal.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

                // Komenda: trline z tagami: na=nazwa, il=ilość, vt=VAT(litera), pr=cena, wa=wartość, rd=rabat, rn=numer
                string command = BuildCommand("trline", new string[] {
                    "na", itemName,
                    "il", quantity,
                    "vt", vatLetter,
                    "pr", price,
                    "wa", itemValue,
                    "rd", "0",
                    "rn", ""
                });

                return SendCommand(command);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladPozycjiParagonu, item.Name, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                return false;
            }
        }

        /// <summary>
        /// Zamyka paragon fiskalny (komenda: trend)
        /// </summary>
        private bool CloseReceipt(FiscalReceipt receipt)
        {
            try
            {
                string totalAmount = receipt.TotalAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                string paymentAmt = receipt.PaymentAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

                // Ustalenie formy płatności: 2=Przelew, 4=Karta
                // Oraz wysłanie osobnej komendy trfpay (zamykanie płatności) 
                int payType = 0; // Domyślnie brak (jeśli tylko trend)
                // This is an exact, case-sensitive match. Any other value, including null or
                // "karta", sends only trend.
                if (receipt.PaymentType == "KARTA")
                {
                    payType = 4;
                }
                else if (receipt.PaymentType == "PRZELEW")
                {
                    payType = 2;
                }

                // Komenda: trfpay (Płatność) - jeżeli nie gotówka
                if (payType != 0)
                {
                    string payCmd = BuildCommand("trfpay", new string[] { "ty", payType.ToString(), "na", receipt.PaymentType ?? "", "wa", paymentAmt });
                    // The trfpay result is not checked; only the trend result decides the return
                    // value.
                    SendCommand(payCmd);
                }

                // Komenda: trend (Zakończenie paragonu) z parametrami to (suma) i fp (kwota płatności)
                string command = BuildCommand("trend", new string[] {
                    "to", totalAmount,
                    "fp", paymentAmt,
                    "re", "0"
                });

                return SendCommand(command);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladZamknieciaParagonu, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                return false;
            }
        }

        /// <summary>
        /// Anuluje paragon fiskalny (komenda: trcancl)
        /// </summary>
        private void CancelReceipt()
        {
            try
            {
                string command = BuildCommand("trcancl", new string[0]);
                SendCommand(command);
            }
            catch
            {
                // Ignoruj błędy anulowania
            }
        }

        /// <summary>
        /// Drukuje raport dobowy (komenda: dailyrep)
        /// </summary>
        public bool PrintDailyReport()
        {
            bool wasConnected = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    string port = _portName ?? "COM1";
                    int baud = _baudRate > 0 ? _baudRate : 9600;
                    if (!Connect(port, baud)) return false;
                }

                // dailyrep (raport dobowy), da = data (puste = dzisiaj)
                string cmd = BuildCommand("dailyrep", new string[] { "da", "", "cg", "1" });
                return SendCommand(cmd);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladRaportuDobowego, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                return false;
            }
            finally
            {
                if (!wasConnected) Disconnect();
            }
        }

        /// <summary>
        /// Shared wrapper for the short commands. It connects on demand, sends one frame, logs the
        /// outcome, and disconnects only if it connected itself. Its own errors go only to
        /// FiskalLog. The builder runs after connecting, inside the try, so an exception from it is
        /// logged as a failure.
        /// </summary>
        private bool WykonajPosnet(string nazwa, Func<string> budujKomende)
        {
            bool wasConnected = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    string port = _portName ?? "COM1";
                    int baud = _baudRate > 0 ? _baudRate : 9600;
                    if (!Connect(port, baud)) return false;
                }
                bool wynik = SendCommand(budujKomende());
                FiskalLog.Wynik("Posnet", nazwa, wynik);
                return wynik;
            }
            catch (Exception ex)
            {
                FiskalLog.Wynik("Posnet", nazwa, false, ex.Message);
                return false;
            }
            finally
            {
                if (!wasConnected) Disconnect();
            }
        }

        /// <summary>
        /// This sends a ready payload with tag and value already joined ("bl0"), bypassing
        /// BuildCommand.
        /// </summary>
        public bool AnulujParagon()
            => WykonajPosnet("AnulujParagon", () => WrapWithFrame("trexit\tbl0"));

        /// <summary>
        /// Both dates go out as two-digit day, two-digit month and four-digit year joined by
        /// dashes; the time of day is not sent.
        /// </summary>
        public bool RaportOkresowy(DateTime od, DateTime doDaty)
            => WykonajPosnet("RaportOkresowy", () => BuildCommand("dailyrep", new string[] {
                    "da", od.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    "db", doDaty.ToString("dd-MM-yyyy", System.Globalization.CultureInfo.InvariantCulture) }));

        public bool RaportZmianowy()
            => WykonajPosnet("RaportZmianowy", () => BuildCommand("shiftrep", new string[] { "nr", "1" }));

        public bool Wplata(decimal kwota)
            => WykonajPosnet("Wplata", () => BuildCommand("cashin", new string[] {
                    "wa", kwota.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) }));

        public bool Wyplata(decimal kwota)
            => WykonajPosnet("Wyplata", () => BuildCommand("cashout", new string[] {
                    "wa", kwota.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) }));

        /// <summary>
        /// Odczyt stanu kasy nie jest obsługiwany dla Posnet (zwraca null).
        /// </summary>
        public decimal? StanKasy()
        {
            // This always returns null, so callers must read null as "not available".
            FiskalLog.Wynik("Posnet", nameof(StanKasy), false, "odczyt stanu kasy nieobslugiwany w tej wersji");
            return null;
        }

        /// <summary>
        /// A null cashier name becomes an empty value, which BuildCommand sends as the bare tag. A
        /// blank till number falls back to "1".
        /// </summary>
        public bool LogowanieKasjera(string kasjer, string kasa)
            => WykonajPosnet("LogowanieKasjera", () => BuildCommand("cashierin", new string[] {
                    "na", kasjer ?? "",
                    "nr", string.IsNullOrWhiteSpace(kasa) ? "1" : kasa }));

        public bool WylogowanieKasjera()
            => WykonajPosnet("WylogowanieKasjera", () => WrapWithFrame("cashierout"));

        /// <summary>
        /// This sends local time to the minute; seconds are not included.
        /// </summary>
        public bool SynchronizujCzas()
            => WykonajPosnet("SynchronizujCzas", () => BuildCommand("clocksetl", new string[] {
                    "da", DateTime.Now.ToString("dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture) }));

        /// <summary>
        /// Zamknięcie drukarki to zwolnienie portu szeregowego.
        /// </summary>
        public bool ZamknijDrukarke()
        {
            // Disconnect swallows its own errors, so this path normally returns true.
            try { Disconnect(); FiskalLog.Wynik("Posnet", nameof(ZamknijDrukarke), true); return true; }
            catch (Exception ex) { FiskalLog.Wynik("Posnet", nameof(ZamknijDrukarke), false, ex.Message); return false; }
        }

        /// <summary>
        /// Raport towarów zablokowanych — funkcja niedostępna dla tego modelu.
        /// </summary>
        public bool RaportTowarowZablokowanych()
        {
            FiskalLog.Wynik("Posnet", nameof(RaportTowarowZablokowanych), false, "funkcja niedostepna dla tego modelu");
            return false;
        }

        /// <summary>
        /// Otwiera szufladę kasową (komenda: opendrawer)
        /// </summary>
        public bool OpenCashDrawer()
        {
            bool wasConnected = _isConnected;

            try
            {
                if (!_isConnected)
                {
                    // Użyj portu z _portName jeśli jest ustawiony, w przeciwnym razie spróbuj COM1
                    string port = _portName ?? "COM1";
                    int baud = _baudRate > 0 ? _baudRate : 9600;

                    if (!Connect(port, baud))
                    {
                        return false;
                    }
                }

                // Komenda: opendrawer (otwarcie szuflady kasowej)
                string command = BuildCommand("opendrawer", new string[] { "nr", "1" });
                return SendCommand(command);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladOtwarciaSzuflady, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                return false;
            }
            finally
            {
                if (!wasConnected)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Odczytuje status drukarki z bitów odpowiedzi DLE
        /// </summary>
        public string GetStatus()
        {
            // While disconnected this does no I/O.
            if (!_isConnected)
                return "Rozłączony";

            try
            {
                string dleStatus = SendDLE();
                return dleStatus != null ? $"Posnet: {dleStatus}" : "Brak odpowiedzi DLE";
            }
            catch (Exception ex)
            {
                return $"Wyjątek: {ex.Message}";
            }
        }

        /// <summary>
        /// Zwraca listę dostępnych portów COM w systemie
        /// </summary>
        public string[] GetAvailablePorts()
        {
            try
            {
                // Any failure listing ports gives an empty array, never null.
                return SerialPort.GetPortNames();
            }
            catch
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Odczytuje aktualnie zaprogramowane stawki VAT. Wysyłana jest ramka
        /// ESC "P" 23#s ESC "\", a w odpowiedzi oczekiwane jest `#X`
        /// i 7 wartości PTU rozdzielonych "/", w kolejności A..G.
        /// </summary>
        public string[] OdczytajStawkiVAT()
        {
            // When ProgramujStawkiVAT calls this for its read-back, the port is already open, so
            // this call neither reconnects nor disconnects.
            bool wasConnected = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    string port = _portName ?? "COM1";
                    int baud = _baudRate > 0 ? _baudRate : 9600;
                    if (!Connect(port, baud)) return null;
                }

                // Ramka PTU: ESC "P" body ESC "\".
                string body = "23#s";
                // The read frame carries no check value, unlike the write frame in
                // ProgramujStawkiVAT.
                string frame = (char)ESC + "P" + body + (char)ESC + "\\";

                string response = SendRawFrameGetResponse(frame);
                if (string.IsNullOrEmpty(response))
                {
                    FiskalneKomunikaty.Ostrzezenie(Desktop2.Properties.Resources.Posnet_BrakOdpowiedziOdczytStawek,
                        Desktop2.Properties.Resources.Posnet_TytulStawkiVat);
                    return null;
                }

                // A reply without "#X", or with fewer than seven values, also gives null, but
                // without the warning above.
                return ParsePosnetPtuResponse(response);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_WyjatekOdczytuStawek, ex.Message),
                    Desktop2.Properties.Resources.Posnet_TytulStawkiVat);
                return null;
            }
            finally
            {
                if (!wasConnected) Disconnect();
            }
        }

        /// <summary>
        /// Zapisuje 7 stawek VAT (A..G) do drukarki. 7 stawek
        /// oddzielonych "/", z końcową sumą kontrolną.
        /// Konwencja: 101 = pole nieużywane, 100 = ZW (zwolnione), wartość dziesiętna (np. 23,00) = standard.
        /// </summary>
        public bool ProgramujStawkiVAT(decimal?[] stawki)
        {
            // This is checked before connecting. Only the first seven entries are used.
            if (stawki == null || stawki.Length < 7)
            {
                FiskalneKomunikaty.Ostrzezenie(Desktop2.Properties.Resources.ElzabFiscalPrinterService_NieprawidlowyZestawStawek,
                    Desktop2.Properties.Resources.Posnet_TytulStawkiVat);
                return false;
            }

            bool wasConnected = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    string port = _portName ?? "COM1";
                    int baud = _baudRate > 0 ? _baudRate : 9600;
                    if (!Connect(port, baud)) return false;
                }

                StringBuilder body = new StringBuilder();
                // Body: "7$p" + A/B/C/D/E/F/G (7 stawek, każda zakończona "/").
                body.Append("7$p");
                // For 23, 8, 5, 0, exempt and two unused slots, the content is
                // "7$p23,00/8,00/5,00/0,00/100/101/101/".
                for (int i = 0; i < 7; i++)
                {
                    body.Append(FormatPosnetRate(stawki[i]));
                    body.Append('/');
                }
                string content = body.ToString();

                // The check covers the content only. It sits after the last '/' and before ESC
                // "\".
                string bcc = CalculatePosnetCheck(content);
                string frame = (char)ESC + "P" + content + bcc + (char)ESC + "\\";
                LogFrame("Posnet LBSETPTU $p", frame);

                string response = SendRawFrameGetResponse(frame);
                // An empty reply is not a failure here; the read-back decides.
                if (!string.IsNullOrEmpty(response))
                {
                    // A reply counts as rejected if it contains "#E" or either spelling of the
                    // error word, ignoring case.
                    if (response.IndexOf("#E", StringComparison.OrdinalIgnoreCase) >= 0
                        || response.IndexOf("Blad", StringComparison.OrdinalIgnoreCase) >= 0
                        || response.IndexOf("Błąd", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladProgramowaniaStawek, response),
                            Desktop2.Properties.Resources.Posnet_TytulStawkiVat);
                        return false;
                    }
                }

                // Weryfikacja read-back — odczytane stawki muszą zgadzać się z zapisanymi.
                var readBack = OdczytajStawkiVAT();
                // OdczytajStawkiVAT may already have shown its own warning before this one.
                if (readBack == null || !PosnetRatesMatch(readBack, stawki))
                {
                    FiskalneKomunikaty.Ostrzezenie(Desktop2.Properties.Resources.Posnet_BrakPotwierdzeniaZapisuStawek,
                        Desktop2.Properties.Resources.Posnet_TytulStawkiVat);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_WyjatekProgramowaniaStawek, ex.Message),
                    Desktop2.Properties.Resources.Posnet_TytulStawkiVat);
                return false;
            }
            finally
            {
                if (!wasConnected) Disconnect();
            }
        }

        /// <summary>
        /// Suma kontrolna ramki PTU:
        /// bajty ramki są sumowane XOR, start od 255.
        /// </summary>
        private string CalculatePosnetCheck(string body)
        {
            // The check starts at 255 and XORs every char of the body, without the leading ESC
            // "P". For example, "7$p" gives 0xFF ^ 0x37 ^ 0x24 ^ 0x70 = 0x9C, sent as "9C".
            byte ic = 255;
            foreach (char c in body)
            {
                ic ^= (byte)c;
            }
            return ic.ToString("X2");
        }

        /// <summary>
        /// Stawka na wejściu do programowania: dodatnia wartość dziesiętna
        /// w procentach, 100 = zwolnienie, 101 = nieużywana.
        /// </summary>
        private string FormatPosnetRate(decimal? rate)
        {
            // There are three output forms. Null becomes "101" (unused slot) and anything at or
            // above 100 becomes "100" (exempt). Any other value gets two decimals and a comma,
            // e.g. 23 → "23,00" and 8.5 → "8,50". The comma comes from pl-PL, not from the thread
            // culture.
            if (!rate.HasValue) return "101";
            if (rate.Value >= 100) return "100"; // ZW/zw.
            return rate.Value.ToString("0.00", System.Globalization.CultureInfo.GetCultureInfo("pl-PL"));
        }

        /// <summary>
        /// Rozkłada odpowiedź `#X ... /7 wartości/` na 7 czytelnych
        /// stawek. Wartość 101 oznacza slot nieużywany i jest zwracana jako "nie używana".
        /// </summary>
        private string[] ParsePosnetPtuResponse(string response)
        {
            try
            {
                // Everything before "#X" is skipped and everything from the first ESC on is
                // dropped, so the closing ESC "\" never ends up inside a value.
                int start = response.IndexOf("#X", StringComparison.OrdinalIgnoreCase);
                if (start < 0) return null;
                string tail = response.Substring(start + 2);
                int term = tail.IndexOf((char)ESC);
                if (term >= 0) tail = tail.Substring(0, term);

                int slashIndex = tail.IndexOf('/');
                if (slashIndex < 0) return null;
                // The text before the first '/' is not a rate; the seven values follow it. For
                // "xx/23/8/5/0/100/101/101/" the result is "23", "8", "5", "0", "zw.", "nie
                // używana", "nie używana". Fewer than seven fields gives null. Extra fields are
                // ignored, including the empty one after a trailing '/'.
                string[] rawRates = tail.Substring(slashIndex + 1).Split('/');
                if (rawRates.Length < 7) return null;

                string[] display = new string[7];
                for (int i = 0; i < 7; i++)
                {
                    display[i] = DescribePosnetRate(rawRates[i].Trim());
                }
                return display;
            }
            catch
            {
                return null;
            }
        }

        private string DescribePosnetRate(string raw)
        {
            if (string.IsNullOrEmpty(raw)) return "nie używana";
            // The comma is turned into a dot first. The invariant culture with NumberStyles.Any
            // would read ',' as a group separator and parse "23,00" as 2300.
            if (!decimal.TryParse(raw.Replace(',', '.'), System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out decimal value))
            {
                // An unparsable value is returned as it came, so it only matches an expected value
                // with the same text.
                return raw;
            }
            // These are the same thresholds as FormatPosnetRate: 101 and up is unused, 100 up to
            // 101 is exempt, and below that trailing zeros are dropped, e.g. "23,00" → "23" and
            // "8,50" → "8.5".
            if (value >= 101) return "nie używana";
            if (value >= 100) return "zw.";
            return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Porównuje read-back Posnet ("101" → "nie używana" itd.) z tym co
        /// wysyłaliśmy.
        /// </summary>
        private bool PosnetRatesMatch(string[] readBack, decimal?[] wanted)
        {
            for (int i = 0; i < 7; i++)
            {
                // The wanted rate goes through the same format and description as the printer's
                // answer. So 23m becomes "23,00" and then "23", and null becomes "101" and then
                // "nie używana". Both arrays must hold at least 7 entries, which the callers
                // ensure.
                string expectedDisplay = DescribePosnetRate(FormatPosnetRate(wanted[i]));
                if (!string.Equals(readBack[i], expectedDisplay, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        private string SendRawFrameGetResponse(string frame)
        {
            if (_serialPort == null || !_serialPort.IsOpen) return null;
            try
            {
                // Posnet używa CP1250 (Windows Polish) — ramka wysyłana bez
                // żadnego dodatkowego framingu.
                byte[] data = Encoding.GetEncoding(1250).GetBytes(frame);
                // Bytes left over from earlier exchanges are dropped so they are not taken as part
                // of this answer.
                _serialPort.DiscardInBuffer();
                _serialPort.Write(data, 0, data.Length);

                // This is the initial wait before polling. Polling then allows up to 3000 ms of
                // idle time in 100 ms steps. Time spent while data keeps arriving does not count,
                // so a steady trickle extends the wait.
                Thread.Sleep(400);

                StringBuilder sb = new StringBuilder();
                int waited = 0;
                while (waited < 3000)
                {
                    if (_serialPort.BytesToRead > 0)
                    {
                        byte[] buf = new byte[_serialPort.BytesToRead];
                        _serialPort.Read(buf, 0, buf.Length);
                        sb.Append(Encoding.GetEncoding(1250).GetString(buf));
                        // ESC "\" closes the reply, and once it is seen the loop stops early. If
                        // it never arrives, whatever came in before the time ran out is returned
                        // as it is.
                        if (sb.ToString().IndexOf("\u001B\\", StringComparison.Ordinal) >= 0)
                            break;
                        continue;
                    }
                    Thread.Sleep(100);
                    waited += 100;
                }
                // Null means nothing arrived at all. Only TimeoutException is caught here; any
                // other error goes to the caller's catch.
                return sb.Length > 0 ? sb.ToString() : null;
            }
            catch (System.TimeoutException)
            {
                return null;
            }
        }

        /// <summary>
        /// Each call appends one line to fiscal_ptu.log with the frame as space-separated hex of
        /// its CP1250 bytes. Any failure is swallowed so logging cannot stop the write.
        /// </summary>
        private void LogFrame(string label, string frame)
        {
            try
            {
                byte[] data = Encoding.GetEncoding(1250).GetBytes(frame);
                StringBuilder hex = new StringBuilder();
                foreach (byte b in data) hex.Append(b.ToString("X2")).Append(' ');
                string logDir = AppDataPaths.Logs;
                Directory.CreateDirectory(logDir);
                File.AppendAllText(Path.Combine(logDir, "fiscal_ptu.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + label + "] " + hex.ToString().Trim() + Environment.NewLine);
            }
            catch
            {
                // logging nie powinien wywalić głównego streamu danych
            }
        }

        /// <summary>
        /// Buduje pełną ramkę komendy Posnet: STX + komenda + parametry + "#" + CRC16 + ETX
        /// </summary>
        private string BuildCommand(string commandName, string[] parameters)
        {
            // The payload is the name followed by TAB + tag + value for each pair, with nothing
            // between tag and value. For example, ("opendrawer", {"nr","1"}) gives
            // "opendrawer\tnr1". A null or empty value sends the tag alone, as in "\tid" from
            // OpenReceipt. With an odd count, the loop bound drops the last name.
            StringBuilder sb = new StringBuilder();
            
            // Nazwa komendy
            sb.Append(commandName);

            // Dodaj parametry jako pary name+value rozdzielone TAB.
            for (int i = 0; i < parameters.Length - 1; i += 2)
            {
                sb.Append('\t');
                sb.Append(parameters[i]);      // Nazwa parametru
                if (i + 1 < parameters.Length && !string.IsNullOrEmpty(parameters[i + 1]))
                {
                    sb.Append(parameters[i + 1]);  // Wartość parametru
                }
            }

            return WrapWithFrame(sb.ToString());
        }

        /// <summary>
        /// Owija ładunek ramką protokołu Posnet: STX + ładunek + '#' + CRC16 + ETX.
        /// </summary>
        private string WrapWithFrame(string payload)
        {
            // The CRC covers the payload alone, without STX and '#'. STX and ETX are the single
            // chars 0x02 and 0x03, and each becomes one byte in CP1250.
            return (char)STX + payload + "#" + CalculateCRC16(payload) + (char)ETX;
        }

        // ─── Tablice CRC16 Posnet ───
        private static readonly byte[] Crc16HiTab = {
            0x00, 0x10, 0x20, 0x30, 0x40, 0x50, 0x60, 0x70, 0x81, 0x91, 0xA1, 0xB1, 0xC1, 0xD1, 0xE1, 0xF1,
            0x12, 0x02, 0x32, 0x22, 0x52, 0x42, 0x72, 0x62, 0x93, 0x83, 0xB3, 0xA3, 0xD3, 0xC3, 0xF3, 0xE3,
            0x24, 0x34, 0x04, 0x14, 0x64, 0x74, 0x44, 0x54, 0xA5, 0xB5, 0x85, 0x95, 0xE5, 0xF5, 0xC5, 0xD5,
            0x36, 0x26, 0x16, 0x06, 0x76, 0x66, 0x56, 0x46, 0xB7, 0xA7, 0x97, 0x87, 0xF7, 0xE7, 0xD7, 0xC7,
            0x48, 0x58, 0x68, 0x78, 0x08, 0x18, 0x28, 0x38, 0xC9, 0xD9, 0xE9, 0xF9, 0x89, 0x99, 0xA9, 0xB9,
            0x5A, 0x4A, 0x7A, 0x6A, 0x1A, 0x0A, 0x3A, 0x2A, 0xDB, 0xCB, 0xFB, 0xEB, 0x9B, 0x8B, 0xBB, 0xAB,
            0x6C, 0x7C, 0x4C, 0x5C, 0x2C, 0x3C, 0x0C, 0x1C, 0xED, 0xFD, 0xCD, 0xDD, 0xAD, 0xBD, 0x8D, 0x9D,
            0x7E, 0x6E, 0x5E, 0x4E, 0x3E, 0x2E, 0x1E, 0x0E, 0xFF, 0xEF, 0xDF, 0xCF, 0xBF, 0xAF, 0x9F, 0x8F,
            0x91, 0x81, 0xB1, 0xA1, 0xD1, 0xC1, 0xF1, 0xE1, 0x10, 0x00, 0x30, 0x20, 0x50, 0x40, 0x70, 0x60,
            0x83, 0x93, 0xA3, 0xB3, 0xC3, 0xD3, 0xE3, 0xF3, 0x02, 0x12, 0x22, 0x32, 0x42, 0x52, 0x62, 0x72,
            0xB5, 0xA5, 0x95, 0x85, 0xF5, 0xE5, 0xD5, 0xC5, 0x34, 0x24, 0x14, 0x04, 0x74, 0x64, 0x54, 0x44,
            0xA7, 0xB7, 0x87, 0x97, 0xE7, 0xF7, 0xC7, 0xD7, 0x26, 0x36, 0x06, 0x16, 0x66, 0x76, 0x46, 0x56,
            0xD9, 0xC9, 0xF9, 0xE9, 0x99, 0x89, 0xB9, 0xA9, 0x58, 0x48, 0x78, 0x68, 0x18, 0x08, 0x38, 0x28,
            0xCB, 0xDB, 0xEB, 0xFB, 0x8B, 0x9B, 0xAB, 0xBB, 0x4A, 0x5A, 0x6A, 0x7A, 0x0A, 0x1A, 0x2A, 0x3A,
            0xFD, 0xED, 0xDD, 0xCD, 0xBD, 0xAD, 0x9D, 0x8D, 0x7C, 0x6C, 0x5C, 0x4C, 0x3C, 0x2C, 0x1C, 0x0C,
            0xEF, 0xFF, 0xCF, 0xDF, 0xAF, 0xBF, 0x8F, 0x9F, 0x6E, 0x7E, 0x4E, 0x5E, 0x2E, 0x3E, 0x0E, 0x1E
        };

        private static readonly byte[] Crc16LoTab = {
            0x00, 0x21, 0x42, 0x63, 0x84, 0xA5, 0xC6, 0xE7, 0x08, 0x29, 0x4A, 0x6B, 0x8C, 0xAD, 0xCE, 0xEF,
            0x31, 0x10, 0x73, 0x52, 0xB5, 0x94, 0xF7, 0xD6, 0x39, 0x18, 0x7B, 0x5A, 0xBD, 0x9C, 0xFF, 0xDE,
            0x62, 0x43, 0x20, 0x01, 0xE6, 0xC7, 0xA4, 0x85, 0x6A, 0x4B, 0x28, 0x09, 0xEE, 0xCF, 0xAC, 0x8D,
            0x53, 0x72, 0x11, 0x30, 0xD7, 0xF6, 0x95, 0xB4, 0x5B, 0x7A, 0x19, 0x38, 0xDF, 0xFE, 0x9D, 0xBC,
            0xC4, 0xE5, 0x86, 0xA7, 0x40, 0x61, 0x02, 0x23, 0xCC, 0xED, 0x8E, 0xAF, 0x48, 0x69, 0x0A, 0x2B,
            0xF5, 0xD4, 0xB7, 0x96, 0x71, 0x50, 0x33, 0x12, 0xFD, 0xDC, 0xBF, 0x9E, 0x79, 0x58, 0x3B, 0x1A,
            0xA6, 0x87, 0xE4, 0xC5, 0x22, 0x03, 0x60, 0x41, 0xAE, 0x8F, 0xEC, 0xCD, 0x2A, 0x0B, 0x68, 0x49,
            0x97, 0xB6, 0xD5, 0xF4, 0x13, 0x32, 0x51, 0x70, 0x9F, 0xBE, 0xDD, 0xFC, 0x1B, 0x3A, 0x59, 0x78,
            0x88, 0xA9, 0xCA, 0xEB, 0x0C, 0x2D, 0x4E, 0x6F, 0x80, 0xA1, 0xC2, 0xE3, 0x04, 0x25, 0x46, 0x67,
            0xB9, 0x98, 0xFB, 0xDA, 0x3D, 0x1C, 0x7F, 0x5E, 0xB1, 0x90, 0xF3, 0xD2, 0x35, 0x14, 0x77, 0x56,
            0xEA, 0xCB, 0xA8, 0x89, 0x6E, 0x4F, 0x2C, 0x0D, 0xE2, 0xC3, 0xA0, 0x81, 0x66, 0x47, 0x24, 0x05,
            0xDB, 0xFA, 0x99, 0xB8, 0x5F, 0x7E, 0x1D, 0x3C, 0xD3, 0xF2, 0x91, 0xB0, 0x57, 0x76, 0x15, 0x34,
            0x4C, 0x6D, 0x0E, 0x2F, 0xC8, 0xE9, 0x8A, 0xAB, 0x44, 0x65, 0x06, 0x27, 0xC0, 0xE1, 0x82, 0xA3,
            0x7D, 0x5C, 0x3F, 0x1E, 0xF9, 0xD8, 0xBB, 0x9A, 0x75, 0x54, 0x37, 0x16, 0xF1, 0xD0, 0xB3, 0x92,
            0x2E, 0x0F, 0x6C, 0x4D, 0xAA, 0x8B, 0xE8, 0xC9, 0x26, 0x07, 0x64, 0x45, 0xA2, 0x83, 0xE0, 0xC1,
            0x1F, 0x3E, 0x5D, 0x7C, 0x9B, 0xBA, 0xD9, 0xF8, 0x17, 0x36, 0x55, 0x74, 0x93, 0xB2, 0xD1, 0xF0
        };

        /// <summary>
        /// Oblicza CRC16 dla ramki Posnet (wynik 4 cyfry heksadecymalne).
        /// </summary>
        private string CalculateCRC16(string data)
        {
            // Table-driven CRC over the payload only, the text between STX and '#'. Both halves
            // start at zero, and each char is cast to a byte before it indexes the tables.
            byte hi = 0;
            byte lo = 0;
            foreach (char c in data)
            {
                byte idx = (byte)(hi ^ (byte)c);
                hi = (byte)(lo ^ Crc16HiTab[idx]);
                lo = Crc16LoTab[idx];
            }
            // The high byte goes first, so hi = 0x1A and lo = 0x05 give "1A05". The frame always
            // carries exactly four uppercase hex digits.
            int crc = (hi << 8) | lo;
            return crc.ToString("X4");
        }

        /// <summary>
        /// Wysyła komendę do drukarki fiskalnej i czeka na odpowiedź
        /// Specjalna obsługa timeoutu - jeśli brak odpowiedzi, zakłada że komenda została przetworzona
        /// </summary>
        private bool SendCommand(string framedCommand)
        {
            // With a closed port this returns false without writing; callers open the port first.
            if (_serialPort == null || !_serialPort.IsOpen)
                return false;

            try
            {
                // Posnet używa kodowania CP1250
                byte[] data = Encoding.GetEncoding(1250).GetBytes(framedCommand);

                // A reply that came after an earlier command's wait is dropped so it is not taken
                // as this command's answer.
                _serialPort.DiscardInBuffer();
                // Wyślij komendę do drukarki
                _serialPort.Write(data, 0, data.Length);

                // Daj czas drukarce na przetworzenie i odpowiedź
                System.Threading.Thread.Sleep(100);

                // Sprawdź czy jest odpowiedź
                if (_serialPort.BytesToRead > 0)
                {
                    // Only bytes that arrived within the 100 ms wait are read. No reply counts as
                    // success, and so does a TimeoutException below. A reply fails only if its
                    // text contains "ERR".
                    byte[] buffer = new byte[_serialPort.BytesToRead];
                    _serialPort.Read(buffer, 0, buffer.Length);
                    string response = Encoding.GetEncoding(1250).GetString(buffer);

                    // Sprawdź czy jest odpowiedź o błędzie
                    if (response.Contains("ERR"))
                    {
                        // This dialog appears even when the call comes through WykonajPosnet,
                        // which otherwise only logs.
                        FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_DrukarkaZwrocilaBlad, response), Desktop2.Properties.Resources.Posnet_Tytul);
                        return false;
                    }
                }

                // Domyślnie zakładaj sukces
                return true;
            }
            catch (System.TimeoutException)
            {
                // Brak odpowiedzi - zakładamy że komenda została przetworzona
                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(string.Format(Desktop2.Properties.Resources.Posnet_BladKomunikacji, ex.Message), Desktop2.Properties.Resources.Posnet_Tytul);
                return false;
            }
        }

        /// <summary>
        /// Wysyła DLE (Data Link Escape) → drukarka zwraca status. Bity statusu:
        ///   bit 0 = ONL    bit 1 = PE/AKK    bit 2 = ERR
        /// </summary>
        private string SendDLE()
        {
            // A closed port gives null. So does no reply within 200 ms, or any exception, and
            // callers cannot tell these cases apart.
            if (_serialPort == null || !_serialPort.IsOpen)
                return null;

            try
            {
                // Wyślij DLE (0x10)
                byte[] dle = { 0x10 };
                // A late reply to an earlier command is dropped so its first byte is not read as
                // the status byte.
                _serialPort.DiscardInBuffer();
                // The single 0x10 byte goes out without STX, CRC or ETX framing.
                _serialPort.Write(dle, 0, 1);

                // Odczekaj na odpowiedź drukarki (status)
                System.Threading.Thread.Sleep(200);

                // Spróbuj odczytać odpowiedź
                if (_serialPort.BytesToRead > 0)
                {
                    byte[] response = new byte[_serialPort.BytesToRead];
                    _serialPort.Read(response, 0, response.Length);

                    // Pierwszy bajt to bajt statusu
                    if (response.Length >= 1)
                    {
                        // Only the first byte is decoded, and any further bytes read with it are
                        // dropped. For example, 0x05 gives ONL=1 PE/AKK=0 ERR=1.
                        byte statusByte = response[0];

                        bool online = (statusByte & 0x01) != 0;     // ONL
                        bool paperError = (statusByte & 0x02) != 0; // PE/AKK
                        bool error = (statusByte & 0x04) != 0;      // ERR

                        // Connect searches this text for "ONL=1" and "ONL=0", so the key names and
                        // the 0/1 values must stay as they are.
                        return $"ONL={(online ? "1" : "0")} PE/AKK={(paperError ? "1" : "0")} ERR={(error ? "1" : "0")}";
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Czyści nazwę towaru z niedozwolonych znaków.
        /// NIE zmieniamy przecinków, żeby ceny w cenniku drukowały się z przecinkiem (3,50 zł).
        /// Zamieniamy podwójne/pojedyncze spacje → jedna spacja.
        /// NIE kasujemy polskich znaków (przechodzą w CP1250).
        /// </summary>
        private string CleanItemName(string name, int maxLength)
        {
            // A null or empty name is replaced by "Towar".
            if (string.IsNullOrEmpty(name))
                return "Towar";

            // Line breaks and non-breaking spaces become spaces before runs are collapsed, so
            // "A\r\n  B" ends as "A B".
            name = name.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ")
                       .Replace("\u00A0", " ");
            while (name.Contains("  "))
                name = name.Replace("  ", " ");
            name = name.Trim();

            // Truncation comes after trimming, so the limit counts the cleaned text.
            if (name.Length > maxLength)
                name = name.Substring(0, maxLength);

            return name;
        }
    }
}
