using System;
using System.IO.Ports;
using System.Threading;
using System.Text;
using Desktop2.Properties;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Serwis drukarki fiskalnej Novitus
    /// Protokół oparty na dokumentacji: Novitus_Inteligentna_Kasa_Fiskalna_Ethernet ComProtocol v1.79
    /// </summary>
    public class NovitusFiscalPrinterService : IFiscalPrinterService
    {
        /// <summary>
        /// The real serial transport is the default. The constructor below replaces it only when
        /// given a non-null transport, so _serialPort is never null here.
        /// </summary>
        private ISerialTransport _serialPort = new SerialPortTransport();

        public NovitusFiscalPrinterService()
        {
        }

        public NovitusFiscalPrinterService(ISerialTransport transport)
        {
            if (transport != null)
            {
                _serialPort = transport;
            }
        }
        private bool _isConnected;
        /// <summary>
        /// Connect stores these so that commands which open the port themselves reuse the last port
        /// and speed. With nothing stored they fall back to COM1 and 9600 baud.
        /// </summary>
        private string _portName;
        private int _baudRate;
        
        // Numer linii pozycji Novitus (kolejność pozycji w paragonie)
        private int _numerLinii;
        
        // Kody ASCII
        private const byte STX = 0x02;
        private const byte ETX = 0x03;
        private const byte ESC = 0x1B;
        private const byte CR  = 0x0D;
        private const byte TAB = 0x09;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;
        private const byte ENQ = 0x05;
        private const byte DLE = 0x10;

        public string PrinterName => "Novitus";
        public bool IsConnected => _isConnected;

        public bool Connect(string portName, int baudRate = 9600)
        {
            _portName = portName;
            _baudRate = baudRate;
            
            try
            {
                // An already open port is closed first, so calling Connect again with another port
                // or speed reopens it with the new settings.
                if (_serialPort != null && _serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
                
                // Read and write timeouts are 5000 ms each.
                _serialPort.Open(portName, baudRate, Handshake.None, 5000, 5000);
                // The flag is set before the status probe. A printer that does not answer only
                // raises a warning, and Connect still returns true. Only an exception while
                // opening returns false.
                _isConnected = true;
                
                if (!CheckPrinterReady())
                {
                    FiskalneKomunikaty.Ostrzezenie(
                        string.Format(Resources.Novitus_NieOdpowiadaPort, portName),
                        Resources.Novitus_TytulDrukarka);
                }
                
                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladPolaczenia, portName, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                _isConnected = false;
                return false;
            }
        }

        /// <summary>
        /// Errors while closing are ignored, and the connected flag is always cleared.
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
            catch { }
            
            _isConnected = false;
        }

        /// <summary>
        /// Druk paragonu fiskalnego
        /// Protokół: Novitus_Inteligentna_Kasa_Fiskalna_Ethernet ComProtocol v1.79
        /// Format ramki: ESC + STX + PAYLOAD + ETX + CRC
        /// 
        /// Sekwencja komend:
        /// 1. $h - otwarcie paragonu fiskalnego
        /// 2. $l[nr_linii=lewy klucz towaru(opcjonalnie)]NAZWA CR ILOSC CR TAB<stawka>/CENA//
        /// 3. $e[pt](CR[gotówka]/[należność]/)... - zamknięcie paragonu płatnością
        /// 
        /// UWAGA: Separator linii to CR (0x0D), nie \n (0x0A)!
        /// </summary>
        public bool PrintReceipt(FiscalReceipt receipt)
        {
            // This remembers whether the port was already open, so the finally block closes it
            // only when this call opened it. The other public commands follow the same pattern.
            bool byloPolaczone = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    if (!Connect(_portName ?? "COM1", (_baudRate > 0) ? _baudRate : 9600))
                        return false;
                }

                // Krok 1: Otwórz paragon fiskalny ($h)
                if (!OpenReceipt())
                {
                    // Every failure after connecting sends the cancel command 0$e. That includes a
                    // failure to open the receipt itself.
                    CancelReceipt();
                    return false;
                }
                
                // Krok 2: Dodaj pozycje ($l)
                foreach (var item in receipt.Items)
                {
                    // Sending stops at the first rejected line, and later items are not sent.
                    if (!SendReceiptLine(item))
                    {
                        CancelReceipt();
                        return false;
                    }
                }
                
                // Krok 3: Zamknij paragon płatnością ($e)
                if (!CloseReceipt(receipt))
                {
                    CancelReceipt();
                    return false;
                }
                
                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_WyjatekDrukowaniaParagonu, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                CancelReceipt();
                return false;
            }
            finally
            {
                if (!byloPolaczone)
                {
                    Disconnect();
                }
            }
        }

        public bool PrintDailyReport()
        {
            bool byloPolaczone = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    if (!Connect(_portName ?? "COM1", (_baudRate > 0) ? _baudRate : 9600))
                        return false;
                }

                // ESC STX #r ETX CRC - raport dobowy
                // #r = 0x23 0x72
                byte[] frame = BuildNovitusFrame(new byte[] { 0x23, 0x72 });
                return SendCommandAndWaitAck(frame);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladRaportuDobowego, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                return false;
            }
            finally
            {
                if (!byloPolaczone)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Wykonuje komendę Novitus: otwiera port jeśli trzeba, buduje ramkę,
        /// zapisuje wynik do dziennika i zamyka port (jeśli otworzono go dla tej komendy).
        /// </summary>
        private bool WykonajNovitus(string nazwa, Func<byte[]> budujRamke)
        {
            bool byloPolaczone = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    if (!Connect(_portName ?? "COM1", (_baudRate > 0) ? _baudRate : 9600))
                        return false;
                }
                // The frame is built only after the port is open and inside the try. An exception
                // from building it is therefore logged as a failed result and not thrown.
                bool wynik = SendCommandAndWaitAck(budujRamke());
                FiskalLog.Wynik("Novitus", nazwa, wynik, null);
                return wynik;
            }
            catch (Exception ex)
            {
                // Failures here go only to the log and no message is shown, unlike the receipt and
                // report methods.
                FiskalLog.Wynik("Novitus", nazwa, false, ex.Message);
                return false;
            }
            finally
            {
                if (!byloPolaczone)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>Zamienia tekst na bajty w kodowaniu Windows-1250 (komunikat protokołu).</summary>
        private static byte[] Bajty(string tekst)
        {
            // On .NET, code page 1250 is available only after CodePagesEncodingProvider has been
            // registered. Otherwise GetEncoding throws.
            return Encoding.GetEncoding(1250).GetBytes(tekst);
        }

        /// <summary>Procedura $e – anulowanie otwartego paragonu fiskalnego.</summary>
        public bool AnulujParagon()
        {
            return WykonajNovitus(nameof(AnulujParagon), () => BuildNovitusFrame(Bajty("0$e")));
        }

        /// <summary>Procedura #o – raport okresowy RRMMDD–RRMMDD (bez sterowania papierem).</summary>
        public bool RaportOkresowy(DateTime od, DateTime doDaty)
        {
            return WykonajNovitus(nameof(RaportOkresowy), () =>
            {
                // Fields are not zero-padded and the year is taken modulo 100, so month 3 goes out
                // as 3, not 03. The trailing 0 comes before the command letters #o.
                string dane = (od.Year % 100) + ";" + od.Month + ";" + od.Day + ";" +
                              (doDaty.Year % 100) + ";" + doDaty.Month + ";" + doDaty.Day + ";0#o";
                return BuildNovitusFrame(Bajty(dane));
            });
        }

        /// <summary>Procedura #k – raport zmianowy z zerowaniem liczników (bez drukowania; potwierdzamy CR).</summary>
        public bool RaportZmianowy()
        {
            // The command ends with two CR characters after 23#k.
            return WykonajNovitus(nameof(RaportZmianowy), () => BuildNovitusFrame(Bajty("23#k\r\r")));
        }

        /// <summary>Procedura #i – wpłata do kasy (gotówka), format 0;0#i<kwota>/.</summary>
        public bool Wplata(decimal kwota)
        {
            // Invariant culture keeps a dot as the decimal separator whatever the Windows locale.
            // For example, 12.5 is sent as 0;0#i12.50/.
            return WykonajNovitus(nameof(Wplata), () =>
                BuildNovitusFrame(Bajty("0;0#i" + kwota.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "/")));
        }

        /// <summary>Procedura #d – wypłata z kasy (gotówka), format 0;0#d<kwota>/.</summary>
        public bool Wyplata(decimal kwota)
        {
            return WykonajNovitus(nameof(Wyplata), () =>
                BuildNovitusFrame(Bajty("0;0#d" + kwota.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "/")));
        }

        /// <summary>Procedura #t – odczyt komendy #t nie jest zaimplementowany pod Novitusem.</summary>
        public decimal? StanKasy()
        {
            // This always logs a failed result and returns null without contacting the printer.
            FiskalLog.Wynik("Novitus", nameof(StanKasy), false,
                "odczyt stanu kasy nieobslugiwany w tej wersji");
            return null;
        }

        /// <summary>Procedura #p – logowanie kasjera (numer kasy = drugie pole).</summary>
        public bool LogowanieKasjera(string kasjer, string kasa)
        {
            // A blank or whitespace cashbox number becomes 1. The cashier text is inserted as
            // given, and each field ends with CR.
            return WykonajNovitus(nameof(LogowanieKasjera), () =>
                BuildNovitusFrame(Bajty("0#p" + kasjer + "\r" + (string.IsNullOrWhiteSpace(kasa) ? "1" : kasa) + "\r")));
        }

        /// <summary>Procedura #q – wylogowanie kasjera.</summary>
        public bool WylogowanieKasjera()
        {
            return WykonajNovitus(nameof(WylogowanieKasjera), () => BuildNovitusFrame(Bajty("0#q")));
        }

        /// <summary>Procedura $c – synchronizacja czasu (format RR;MM;DD;GG;MM;SS).</summary>
        public bool SynchronizujCzas()
        {
            // The time is captured once, before the port is opened. It is sent without zero
            // padding, so 9:05:07 becomes 9;5;7.
            DateTime t = DateTime.Now;
            return WykonajNovitus(nameof(SynchronizujCzas), () =>
                BuildNovitusFrame(Bajty((t.Year % 100) + ";" + t.Month + ";" + t.Day + ";" +
                                        t.Hour + ";" + t.Minute + ";" + t.Second + "$c")));
        }

        /// <summary>Novitus nie ma osobnej komendy zamknięcia drukarki – zwalniamy port.</summary>
        public bool ZamknijDrukarke()
        {
            try
            {
                // Disconnect swallows its own errors, so this path logs success and returns true.
                Disconnect();
                FiskalLog.Wynik("Novitus", nameof(ZamknijDrukarke), true, null);
                return true;
            }
            catch (Exception ex)
            {
                FiskalLog.Wynik("Novitus", nameof(ZamknijDrukarke), false, ex.Message);
                return false;
            }
        }

        /// <summary>Procedura #w nie jest zaimplementowana pod Novitusem.</summary>
        public bool RaportTowarowZablokowanych()
        {
            FiskalLog.Wynik("Novitus", nameof(RaportTowarowZablokowanych), false,
                "funkcja niedostepna dla tego modelu");
            return false;
        }

        /// <summary>
        /// Otwiera szufladę kasową
        /// Komenda 'p' w protokole Novitus
        /// </summary>
        public bool OpenCashDrawer()
        {
            bool byloPolaczone = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    if (!Connect(_portName ?? "COM1", (_baudRate > 0) ? _baudRate : 9600))
                        return false;
                }

                // ESC STX p ETX CRC
                byte[] frame = BuildNovitusFrame(new byte[] { 0x70 }); // 'p' = ASCII 112
                return SendCommandAndWaitAck(frame);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladOtwarciaSzuflady, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                return false;
            }
            finally
            {
                if (!byloPolaczone)
                {
                    Disconnect();
                }
            }
        }

        public string GetStatus()
        {
            // Reports disconnected from the flag alone, without touching the port.
            if (!_isConnected)
                return "Rozłączony";

            try
            {
                // ESC STX #s ETX CRC - status drukarki
                // #s = 0x23 0x73
                byte[] frame = BuildNovitusFrame(new byte[] { 0x23, 0x73 });
                byte[] response = SendCommandGetResponse(frame);
                
                if (response != null && response.Length > 0)
                {
                    // The raw reply, control bytes included, is decoded as Windows-1250 and
                    // returned as is.
                    string status = Encoding.GetEncoding(1250).GetString(response);
                    return $"Novitus: {status}";
                }
                return "Novitus: brak odpowiedzi";
            }
            catch (Exception ex)
            {
                return $"Wyjątek: {ex.Message}";
            }
        }

        public string[] GetAvailablePorts()
        {
            try
            {
                // Any failure while listing ports yields an empty array.
                return SerialPort.GetPortNames();
            }
            catch { return new string[0]; }
        }

        // ============ STAWKI VAT (PTU) ============
        // Protokół drukarek fiskalnych Novitus - dokumentacja:
        // Novitus_Inteligentna_Kasa_Fiskalna_Ethernet ComProtocol v1.79,
        // sekcja 14. Obsługa pamięci stawek podatkowych (PTU):
        //   14.1 Odczyt konfiguracji stawek podatkowych ($x / kod 23#s)
        //   14.3 Programowanie stawek podatkowych ($p / kod 7$p)
        //   PTU01..PTU07 ustawiane przez numerację (enumeracja). Pole nieużywane:
        //   przy programowaniu wpisujemy "99.99".
        // Kody błędów:
        //   #02 długość komunikatu przekroczona | #03 st. podatku nie występuje w PTU |
        //   #04 sprzedaż zarejestrowana | #05 FM w trybie fiskalnym | #06 FM sformatowana |
        //   #07 zablokowano programowanie | #10 komunikat niekompletny | #12 waluta nieprawidłowa |
        //   #13 waluta = 0 | #14 przekroczony limit czasu komunikacji

        /// <summary>
        /// Odczytuje stawki PTU (komenda 23#s). Zwraca 7 opisów stawek: PTU01..PTU07.
        /// </summary>
        public string[] OdczytajStawkiVAT()
        {
            bool byloPolaczone = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    if (!Connect(_portName ?? "COM1", (_baudRate > 0) ? _baudRate : 9600))
                        return null;
                }

                // Format ramki (Novitus): <ESC>P<kod><ESC>\
                string ramkaZapytania = "\u001BP23#s\u001B\\";
                string odpowiedz = SendRawFrameGetResponse(ramkaZapytania);
                if (string.IsNullOrEmpty(odpowiedz))
                {
                    FiskalneKomunikaty.Ostrzezenie(
                        Resources.Novitus_BrakOdpowiedziOdczytStawek,
                        Resources.Novitus_TytulStawkiVat);
                    return null;
                }

                // Returns null when the reply lacks #X or holds fewer than seven rate fields.
                return ParseNovitusPtuResponse(odpowiedz);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_WyjatekOdczytuStawek, ex.Message),
                    Resources.Novitus_TytulStawkiVat);
                return null;
            }
            finally
            {
                if (!byloPolaczone)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Programuje stawki PTU (komenda 7$p). stawki[0..6] = PTU01..PTU07.
        /// null = pozycja nieużywana (wpisujemy "99.99").
        /// </summary>
        public bool ProgramujStawkiVAT(decimal?[] stawki)
        {
            // Fewer than seven entries are rejected before the port is touched. Entries beyond the
            // seventh are ignored.
            if (stawki == null || stawki.Length < 7)
            {
                FiskalneKomunikaty.Ostrzezenie(
                    Resources.ElzabFiscalPrinterService_NieprawidlowyZestawStawek,
                    Resources.Novitus_TytulStawkiVat);
                return false;
            }

            bool byloPolaczone = _isConnected;
            try
            {
                if (!_isConnected)
                {
                    if (!Connect(_portName ?? "COM1", (_baudRate > 0) ? _baudRate : 9600))
                        return false;
                }

                // Ciało komunikatu: 7$p<7 x stawka + "/">; stawka = "NN.NN" lub "99.99" (nieużywana)
                var sb = new StringBuilder();
                // For example, 23, 8, 5, 0, null, null, null gives
                // 23.00/8.00/5.00/0.00/99.99/99.99/99.99/.
                for (int i = 0; i < 7; i++)
                {
                    sb.Append(FormatNovitusRate(stawki[i]));
                    sb.Append('/');
                }
                string body = "7$p" + sb.ToString();

                // Bajt kontrolny: 0xFF XOR kolejne bajty body
                string checkHex = CalculateNovitusPtuCheck(body);

                // Pełna ramka: <ESC>P<body><hex><ESC>\
                string frame = "\u001BP" + body + checkHex + "\u001B\\";
                LogFrame("Novitus zmiana stawek PTU $p", frame);
                string odpowiedz = SendRawFrameGetResponse(frame);
                if (!string.IsNullOrEmpty(odpowiedz))
                {
                    // A reply containing #E or a NAK byte counts as rejection. An empty reply does
                    // not; in that case the read-back below decides.
                    if (odpowiedz.IndexOf("#E", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        odpowiedz.IndexOf('\x15') >= 0) // NAK
                    {
                        FiskalneKomunikaty.Blad(
                            string.Format(Resources.Novitus_BladProgramowaniaStawek, odpowiedz),
                            Resources.Novitus_TytulStawkiVat);
                        return false;
                    }
                }

                // Potwierdzenie w pamięci drukarki - odczytujemy i porównujemy
                var readBack = OdczytajStawkiVAT();
                // Both sides pass through the same formatting, so a wanted 23 matches a read-back
                // of 23.00.
                if (readBack == null || !NovitusRatesMatch(readBack, stawki))
                {
                    FiskalneKomunikaty.Ostrzezenie(
                        Resources.Novitus_NiePotwierdzonoZapisuStawek,
                        Resources.Novitus_TytulStawkiVat);
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_WyjatekProgramowaniaStawek, ex.Message),
                    Resources.Novitus_TytulStawkiVat);
                return false;
            }
            finally
            {
                if (!byloPolaczone)
                {
                    Disconnect();
                }
            }
        }

        /// <summary>
        /// Liczy bajt kontrolny: 0xFF XOR kolejne bajty komunikatu.
        /// </summary>
        private string CalculateNovitusPtuCheck(string body)
        {
            // Each char is cast to a byte. For the ASCII digits, dots, slashes and 7$p prefix that
            // make up the body, this equals the Windows-1250 byte sent. The result is two
            // uppercase hex digits, so 0x0A becomes "0A".
            byte sum = 0xFF;
            string text = body;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                sum ^= (byte)ch;
            }
            return sum.ToString("X2");
        }

        /// <summary>
        /// Zamienia stawkę na format Novitus: "NN.NN", "98.99" (zw.) lub "99.99" (nieużywana).
        /// </summary>
        private string FormatNovitusRate(decimal? rate)
        {
            // Null means unused and becomes 99.99. Any value of 100 or more becomes 98.99, meaning
            // exempt. Anything else gets two decimals with a dot, so 8 gives 8.00.
            if (!rate.HasValue) return "99.99";
            if (rate.Value >= 100) return "98.99";
            return rate.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parsuje odpowiedź 23#s -> 7 opisów stawek (PTU01..PTU07).
        /// Format: &lt;ESC&gt;P#X PTU01/PTU02/.../PTU07/&lt;CKH&gt;&lt;ESC&gt;\
        /// Wartości: 99.99 -> "nie używana", 98.99 -> "zw.".
        /// </summary>
        private string[] ParseNovitusPtuResponse(string response)
        {
            try
            {
                // Znajdź segment odpowiedzi po "#X" (pomijamy odbity kod 23#s)
                int idx = response.IndexOf("#X", StringComparison.OrdinalIgnoreCase);
                if (idx < 0) return null;

                string body = response.Substring(idx + 2);

                // Obetnij ESC (koniec komunikatu) i bajt kontrolny
                int escIdx = body.IndexOf('\x1B');
                // Everything from the first ESC onward is dropped, which removes the check bytes
                // and the terminator.
                if (escIdx >= 0)
                    body = body.Substring(0, escIdx);

                // The first seven slash-separated fields after #X are read as PTU01 to PTU07.
                int slashIdx = body.IndexOf('/');
                if (slashIdx < 0) return null;
                string ptuList = body;

                string[] parts = ptuList.Split('/');
                // Fields beyond the seventh are ignored.
                if (parts.Length < 7) return null;

                string[] result = new string[7];
                for (int j = 0; j < 7; j++)
                {
                    result[j] = DescribeNovitusRate(parts[j].Trim());
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Opis pojedynczej stawki: 99.99 -> "nie używana", 98.99 -> "zw.", inaczej liczba.
        /// </summary>
        private string DescribeNovitusRate(string raw)
        {
            // Empty text counts as unused. Commas become dots before parsing, and text that still
            // fails to parse is returned unchanged. Parsed values lose trailing zeros: 23.00
            // becomes 23 and 5.50 becomes 5.5.
            if (string.IsNullOrEmpty(raw)) return "nie używana";
            if (!decimal.TryParse(raw.Replace(',', '.'), System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out decimal val))
                return raw;
            if (val == 99.99m) return "nie używana";
            if (val == 98.99m) return "zw.";
            return val.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Porównuje odczytane stawki z zadanymi.
        /// </summary>
        private bool NovitusRatesMatch(string[] readBack, decimal?[] wanted)
        {
            for (int i = 0; i < 7; i++)
            {
                // Wanted values take the same format-then-describe path as the printer reply. So
                // null compares as "nie używana" and 100 compares as "zw.". readBack needs at
                // least seven entries, which the parser guarantees.
                string want = DescribeNovitusRate(FormatNovitusRate(wanted[i]));
                if (!string.Equals(readBack[i], want, StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Wysyła surową ramkę i odbiera całą odpowiedź (tekstową ESC P…ESC \).
        /// </summary>
        private string SendRawFrameGetResponse(string frame)
        {
            if (_serialPort == null || !_serialPort.IsOpen)
                return null;

            try
            {
                byte[] data = Encoding.GetEncoding(1250).GetBytes(frame);
                // Stale input is dropped first so that an earlier reply is not read as this one.
                _serialPort.DiscardInBuffer();
                _serialPort.Write(data, 0, data.Length);

                // Drukarka potrzebuje chwilę, żeby wystawić pełną odpowiedź – czytamy aż po ESC \
                Thread.Sleep(400);
                var sb = new StringBuilder();
                int attempts = 0;
                // Only idle time is counted. Thirty empty polls of 100 ms give about three seconds
                // of silence before giving up, and time spent reading is not counted. Reading
                // stops as soon as ESC backslash appears.
                while (attempts < 3000)
                {
                    if (_serialPort.BytesToRead > 0)
                    {
                        byte[] buffer = new byte[_serialPort.BytesToRead];
                        _serialPort.Read(buffer, 0, buffer.Length);
                        sb.Append(Encoding.GetEncoding(1250).GetString(buffer));
                        if (sb.ToString().IndexOf("\x1b\\", StringComparison.Ordinal) >= 0)
                            break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                        attempts += 100;
                    }
                }
                // Partial text is returned if the terminator never arrived. Null comes back only
                // when nothing was received.
                return sb.Length > 0 ? sb.ToString() : null;
            }
            catch (TimeoutException)
            {
                // Only timeouts become null; other exceptions reach the caller.
                return null;
            }
        }

        /// <summary>
        /// Loguje ramkę bajtową w hex do pliku (do diagnostyki komunikacji).
        /// </summary>
        private void LogFrame(string label, string frame)
        {
            try
            {
                // Bytes are written as space-separated hex, so ESC P becomes "1B 50".
                byte[] bytes = Encoding.GetEncoding(1250).GetBytes(frame);
                var sb = new StringBuilder();
                foreach (var b in bytes)
                    sb.Append(b.ToString("X2")).Append(' ');

                // Logi i konfiguracja drukarki w stałej lokalizacji menedżera (AppData)
                // niezależnie od folderu, z którego wystartowała aplikacja
                string dir = Desktop2.Helpers.AppDataPaths.Logs;
                // The folder is created if missing. Any failure while logging is ignored, so it
                // cannot fail the programming call.
                System.IO.Directory.CreateDirectory(dir);
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " [" + label + "] " + sb.ToString().Trim() + Environment.NewLine;
                System.IO.File.AppendAllText(
                    System.IO.Path.Combine(dir,
                    "fiscal_ptu.log"), line);
            }
            catch { }
        }

        // Metody pomocnicze

        /// <summary>
        /// Otwiera nowy paragon fiskalny.
        /// Komenda: $h w protokole Novitus.
        /// 
        /// Format: ESC + STX + 0$h + ETX + CRC
        /// </summary>
        private bool OpenReceipt()
        {
            try
            {
                // Resetuj licznik pozycji dla nowego paragonu
                _numerLinii = 0;

                // Komenda otwarcia paragonu fiskalnego
                // $h - otwarcie paragonu sprzedaży/fiskalnego
                byte[] frame = BuildNovitusFrame(Bajty("0$h"));
                
                return SendCommandAndWaitAck(frame);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladOtwarciaParagonu, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                return false;
            }
        }

        /// <summary>
        /// Dodaje pojedynczą pozycję do paragonu fiskalnego.
        /// 
        /// Format Novitus Ethernet (protokół ComProtocol v1.79):
        /// $l[nr_linii=lewy klucz towaru(opcjonalnie)]NAZWA CR ILOSC CR TAB<stawka>/CENA//
        /// 
        /// Symbole stawek VAT w protokole Novitus:
        /// A = 23% (podstawowa)
        /// B = 8% (ILC)
        /// C = 5% (ILC)
        /// D = 0% (MRW - opodatkowana 0%)
        /// E = ZW (zwolniona od VAT)
        /// F-M = dodatkowe stawki PTU01-PTU07
        /// 
        /// UWAGA KRYTYCZNA: Separator linii to CR (0x0D ASCII 13), nie \n (0x0A)!
        /// </summary>
        private bool SendReceiptLine(FiscalReceiptItem item)
        {
            try
            {
                // Przygotuj dane pozycji
                // Maks. 40 znaków NAZWA (bez numeru kluczowego pozycji)
                string name = CleanItemName(item.Name, 40);
                
                // Ilość: maks. 9999999.999, 7 cyfr przed kropką
                string quantity = item.Quantity.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
                
                // Stawka: pojedynczy znak A-Z (A = 23%, B = 8%, ...)
                string stawka = item.VatLetter.ToString();
                
                // Cena: maks. 9999999.99
                string price = item.UnitPrice.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                
                // Wartość: cena × ilość (dla weryfikacji)
                decimal wartosc = item.UnitPrice * item.Quantity;
                // The value is price times quantity, unrounded until formatting: 3.00 × 0.333 =
                // 0.999, sent as 1.00.
                string totalValue = wartosc.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                
                // Inkrementuj lewy klucz pozycji, o 1 na każdą kolejną pozycję.
                _numerLinii++;

                // CR separator między polami (Item name, Quantity, VAT/Price/Value/)
                // Format: <klucz>$l<NAZWA CR ILOSC CR stawka/cena/wartosc/>
                string commandString = _numerLinii + "$l" + name + "\r" +
                      quantity + "\r" +
                      stawka + "/" + price + "/" + totalValue + "/";
                
                // The key is incremented before use, so the first item is 1$lMleko CR 2.000 CR
                // A/3.49/6.98/.
                byte[] frame = BuildNovitusFrame(Bajty(commandString));
                return SendCommandAndWaitAck(frame);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladPozycjiParagonu, item.Name, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                return false;
            }
        }

        /// <summary>
        /// Zamyka paragon fiskalny z płatnością.
        /// 
        /// Format Novitus Ethernet (protokół ComProtocol v1.79):
        /// $e[pt](CR[gotówka]/[należność]/)
        /// 
        /// pt = rodzaj płatności (dla substytutu fiskalnego):
        /// - '0' = gotówka
        /// - '1' = karta/transfer  
        /// - '2' = czek/inne
        /// 
        /// Format: CR[kwota_gotówka]/ + [kwota_NALEZNOSC]/
        ///   - kwota_gotówka: kwota wpłacona przez klienta
        ///   - kwota_NALEZNOSC: należność / suma sprzedaży
        /// 
        /// UWAGI:
        /// - Separator linii to CR (0x0D), nie \n!
        /// </summary>
        private bool CloseReceipt(FiscalReceipt receipt)
        {
            try
            {
                // Kwota NALEZNOSC (suma paragonu)
                string amount = receipt.TotalAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                
                // Kwota gotówka (co klient na początek płac gotówką)
                string cashAmount = receipt.PaymentAmount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

                // 1$e[pt](CR[gotówka]/[należność]/)
                string receiptData = "\r" + cashAmount + "/" + amount + "/";
                
                // For example, a total of 45.90 paid with 50 gives 1$e CR 50.00/45.90/.
                byte[] dataBytes = Bajty("1$e" + receiptData);
                byte[] frame = BuildNovitusFrame(dataBytes);
                return SendCommandAndWaitAck(frame);
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladZamknieciaParagonu, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                return false;
            }
        }

        /// <summary>
        /// Anuluje paragon fiskalny.
        /// Komenda '0$e' - anulowanie otwartego paragonu fiskalnego.
        /// 
        /// UWAGA: Używaj tylko gdy paragon jest otwarty ale nie ma płatności!
        /// </summary>
        private void CancelReceipt()
        {
            try
            {
                // Komenda anulowania paragonu
                byte[] frame = BuildNovitusFrame(Bajty("0$e"));
                // The result is ignored and errors are swallowed, so this cleanup never throws
                // from a failure path.
                SendCommandAndWaitAck(frame);
            }
            catch { }
        }

        /// <summary>
        /// Buduje ramkę Novitus:
        /// ESC + STX + payload + ETX + CRC
        /// 
        /// ESC (27) - sekwencja startowa
        /// STX (2) - początek komunikatu
        /// payload - dane komendy
        /// ETX (3) - koniec komunikatu
        /// CRC - suma kontrolna
        /// </summary>
        private byte[] BuildNovitusFrame(byte[] payload)
        {
            // Example for payload #r (23 72): FF^02^23^72^03 = AF, so the frame is 1B 02 23 72 03
            // AF.
            byte crc = CalculateCRC(payload);
            
            // The frame is always four bytes longer than the payload.
            byte[] frame = new byte[payload.Length + 4]; // ESC + STX + payload + ETX + CRC
            frame[0] = ESC;
            frame[1] = STX;
            Array.Copy(payload, 0, frame, 2, payload.Length);
            frame[payload.Length + 2] = ETX;
            frame[payload.Length + 3] = crc;
            
            return frame;
        }

        /// <summary>
        /// Oblicza CRC = XOR wszystkich bajtów komendy (bez ESC, z STX, dane, ETX).
        /// Wartość początkowa: 0xFF.
        /// </summary>
        private byte CalculateCRC(byte[] data)
        {
            // ESC is left out of the checksum, while STX and ETX are folded in around the payload.
            byte crc = 0xFF;
            crc ^= STX;
            
            for (int i = 0; i < data.Length; i++)
            {
                crc ^= data[i];
            }
            
            crc ^= ETX;
            return crc;
        }

        /// <summary>
        /// Wysyła ramkę i czeka na ACK.
        /// </summary>
        private bool SendCommandAndWaitAck(byte[] framedCommand)
        {
            if (_serialPort == null || !_serialPort.IsOpen)
                return false;

            try
            {
                // Stale bytes are dropped first so that an ACK or NAK from a previous command is
                // not read as this one's.
                _serialPort.DiscardInBuffer();
                _serialPort.Write(framedCommand, 0, framedCommand.Length);
                
                // Czekaj na odpowiedź (ACK=0x06 lub NAK=0x15)
                Thread.Sleep(150);
                
                // Only bytes present after the fixed 150 ms pause are examined, and the first ACK
                // or NAK found decides.
                if (_serialPort.BytesToRead > 0)
                {
                    byte[] response = new byte[_serialPort.BytesToRead];
                    _serialPort.Read(response, 0, response.Length);
                    
                    for (int i = 0; i < response.Length; i++)
                    {
                        if (response[i] == NAK)
                        {
                            string error = "";
                            if (response.Length > i + 1)
                            {
                                // Any bytes after the NAK are shown as the error text.
                                error = Encoding.GetEncoding(1250).GetString(response, i + 1, response.Length - i - 1);
                            }
                            FiskalneKomunikaty.Blad(
                                string.Format(Resources.Novitus_ZwrocilaNak, error),
                                Resources.Novitus_TytulDrukarka);
                            return false;
                        }
                        if (response[i] == ACK)
                        {
                            return true;
                        }
                    }
                }
                
                // No reply counts as success, and so does a timeout below. Only a NAK or another
                // exception returns false.
                return true; // Domyślnie OK
            }
            catch (TimeoutException)
            {
                return true;
            }
            catch (Exception ex)
            {
                FiskalneKomunikaty.Blad(
                    string.Format(Resources.Novitus_BladKomunikacji, ex.Message),
                    Resources.Novitus_TytulDrukarka);
                return false;
            }
        }

        /// <summary>
        /// Wysyła ramkę i zwraca odpowiedź.
        /// </summary>
        private byte[] SendCommandGetResponse(byte[] framedCommand)
        {
            if (_serialPort == null || !_serialPort.IsOpen)
                return null;

            try
            {
                _serialPort.DiscardInBuffer();
                _serialPort.Write(framedCommand, 0, framedCommand.Length);
                
                // This waits a fixed 300 ms and returns whatever has arrived by then. Bytes
                // arriving later are not read.
                Thread.Sleep(300);
                
                if (_serialPort.BytesToRead > 0)
                {
                    byte[] response = new byte[_serialPort.BytesToRead];
                    _serialPort.Read(response, 0, response.Length);
                    return response;
                }
                
                return null;
            }
            catch
            {
                // Any error gives null.
                return null;
            }
        }

        private bool CheckPrinterReady()
        {
            try
            {
                // Komenda #s (status): drukarka uznana za gotową, jeśli zwróciła jakąkolwiek odpowiedź.
                byte[] frame = BuildNovitusFrame(new byte[] { 0x23, 0x73 });
                
                byte[] response = SendCommandGetResponse(frame);
                
                // Any reply at all counts as ready; its content is not checked.
                return response != null && response.Length > 0;
            }
            catch
            {
                return false;
            }
        }

        private string CleanItemName(string name, int maxLength)
        {
            // Null or empty becomes Towar. A name made only of spaces becomes an empty string
            // after trimming.
            if (string.IsNullOrEmpty(name))
                return "Towar";
            
            // CR separates fields in the $l command, so line breaks and no-break spaces in the
            // name become plain spaces.
            name = name.Replace("\r\n", " ")
                       .Replace("\r", " ")
                       .Replace("\n", " ")
                       .Replace("\u00A0", " ");
            
            while (name.Contains("  "))
                name = name.Replace("  ", " ");
            
            name = name.Trim();
            
            // The cut happens after cleaning, so the 40-character limit applies to the final text.
            if (name.Length > maxLength)
                name = name.Substring(0, maxLength);
            
            return name;
        }
    }
}
