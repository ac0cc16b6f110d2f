using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Emulator drukarki fiskalnej — symulacja protokołu Posnet
    /// i Novitus.
    /// 
    /// Działa podstawiony pod ISerialTransport i udaje prawdziwą drukarkę:
    /// odbiera ramki, sprawdza sumy kontrolne i generuje odpowiedzi.
    /// 
    /// Odpowiedź i wysłane komendy można przechwycić i sprawdzić 
    /// działanie programu na parametrach sterujących emulatorem,
    /// np.: Blad = true, BrakPapieru = true albo Online = false.
    /// </summary>

    /// <summary>
    /// Wspólna baza emulatora — odbiór/wysyłanie bajtów jakby port COM.
    /// Implementacja protokołu dostarczona jest przez klasę pochodną.
    /// </summary>
    public abstract class EmulatorDrukarkiBase : ISerialTransport
    {
        /// <summary>
        /// Reply bytes queued by Odpowiedz and drained in FIFO order by Read, like a receive
        /// buffer.
        /// </summary>
        private readonly Queue<byte> _doOdczytu = new Queue<byte>();
        private bool _otwarty;

        /// <summary>Pełne ramki przesłane przez program do drukarki (do asercji w teście).</summary>
        public List<byte[]> OdebraneRamki { get; private set; }

        /// <summary>Przebieg komunikacji z emulatorem.</summary>
        public List<string> Log { get; private set; }

        /// <summary>Jaki port i jaka prędkość została użyta przy Open - do asercji testu.</summary>
        public string UzytyPort { get; private set; }
        public int UzytyBaud { get; private set; }
        public Handshake UzytyHandshake { get; private set; }

        protected EmulatorDrukarkiBase()
        {
            OdebraneRamki = new List<byte[]>();
            Log = new List<string>();
        }

        // ── ISerialTransport ────────────────────────────────────────────

        public bool IsOpen { get { return _otwarty; } }
        /// <summary>
        /// Replies are produced synchronously inside Write, so they are countable right after the
        /// Write returns.
        /// </summary>
        public int BytesToRead { get { return _doOdczytu.Count; } }

        public void Open(string portName, int baudRate, Handshake handshake, int readTimeout, int writeTimeout)
        {
            // Open never fails and accepts any parameters. It only records them for assertions.
            _otwarty = true;
            UzytyPort = portName;
            UzytyBaud = baudRate;
            UzytyHandshake = handshake;
            Log.Add("OPEN " + portName + " " + baudRate + " " + handshake);
        }

        public void Close()
        {
            _otwarty = false;
            Log.Add("CLOSE");
        }

        /// <summary>
        /// Clears only pending reply bytes. OdebraneRamki and Log are kept.
        /// </summary>
        public void DiscardInBuffer()
        {
            _doOdczytu.Clear();
        }

        /// <summary>Program pisze do drukarki — emulator zapamiętuje ramkę i reaguje.</summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            // Writing to a closed port throws, as SerialPort does.
            if (!_otwarty) throw new System.InvalidOperationException("Port zamkniety");
            // Copies only the written slice, so the caller reusing its buffer cannot change the
            // recorded frame.
            byte[] ramka = new byte[count];
            System.Array.Copy(buffer, offset, ramka, 0, count);
            OdebraneRamki.Add(ramka);
            Log.Add("RX  " + Hex(ramka) + "   |" + Drukowalne(ramka) + "|");
            // Each Write is treated as one whole frame. A frame split across two writes is parsed
            // as two separate frames.
            ObsluzRamke(ramka);
        }

        /// <summary>Program czyta z drukarki — emulator oddaje przygotowane bajty.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            // Returns fewer than count bytes, or 0, when the queue runs out. It never blocks and
            // never times out.
            int ile = 0;
            while (ile < count && _doOdczytu.Count > 0)
                buffer[offset + ile++] = _doOdczytu.Dequeue();
            return ile;
        }

        /// <summary>Pochodna wkłada bajty odpowiedzi drukarki.</summary>
        protected void Odpowiedz(byte[] dane)
        {
            foreach (byte b in dane) _doOdczytu.Enqueue(b);
            Log.Add("TX  " + Hex(dane) + "   |" + Drukowalne(dane) + "|");
        }

        protected void Odpowiedz(string tekst)
        {
            // Code page 1250 requires CodePagesEncodingProvider to be registered on .NET,
            // otherwise GetEncoding throws.
            Odpowiedz(Encoding.GetEncoding(1250).GetBytes(tekst));
        }

        /// <summary>Każdy protokół (Posnet/Novitus) ma inny format ramek i zasady odpowiedzi.</summary>
        protected abstract void ObsluzRamke(byte[] ramka);

        // ── pomoc diagnostyczna ─────────────────────────────────────────

        public static string Hex(byte[] d)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in d) sb.Append(b.ToString("X2")).Append(' ');
            // Example: bytes 0x02, 0x41 give "02 41".
            return sb.ToString().TrimEnd();
        }

        /// <summary>Wersja „tekstowa” ramki, gdzie bajty kontrolne zostają jako kropki.</summary>
        protected static string Drukowalne(byte[] d)
        {
            StringBuilder sb = new StringBuilder();
            // Only 32..126 are shown as characters. Bytes from 127 up, including Polish letters in
            // 1250, become dots.
            foreach (byte b in d) sb.Append(b >= 32 && b < 127 ? (char)b : '.');
            return sb.ToString();
        }
    }

    /// <summary>
    /// Emulator Posnet.
    ///
    /// Ramka programu: STX, treść, '#', 4 hex znaki CRC16, ETX.
    /// SUMA CRC16 = CRC-CCITT (XMODEM):
    ///   poly 0x1021, init 0x0000, bez odbicia bitow, bez xorout.
    /// Suma liczona na treści KOMENDY, bez STX, ETX i bez znaku '#'.
    ///
    /// Pojedynczy bajt DLE (0x10) to zapytanie o status - odpowiedź to bajt
    /// z bitami 0x01 (online), 0x02 (brak papieru), 0x04 (błąd).
    /// Ramki ESC P ... ESC \ obsługują odczyt i zapis stawek PTU.
    /// Błąd ramki lub sumy kontrolnej -> odpowiedź ".RR\t?1001\t".
    /// </summary>
    public class EmulatorPosnet : EmulatorDrukarkiBase
    {
        private const byte STX = 0x02, ETX = 0x03, DLE = 0x10;

        // ── sterowanie testami ──
        public bool Online = true;           // false -> w statusie brak bitu online
        public bool BrakPapieru;
        public bool Blad;                    // status bit 0x04
        /// <summary>Komenda (lub fragment), której odpowiedź ma być błędem - np. "{23#0".</summary>
        public string WymusBladDlaKomendy;
        /// <summary>Licznik ramek z błędną lub brakującą sumą kontrolną.</summary>
        public int LiczbaZlychSum;
        /// <summary>Stawki PTU zwracane na zapytanie o stawki i zmieniane przez zapis stawek.</summary>
        public string StawkiPtu = "23.00/8.00/5.00/0.00/100/101/101";

        /// <summary>Wszystkie rozpoznane komendy w kolejności - do sprawdzania w teście.</summary>
        public System.Collections.Generic.List<string> Komendy = new System.Collections.Generic.List<string>();

        protected override void ObsluzRamke(byte[] ramka)
        {
            // zapytanie o status - pojedynczy bajt DLE
            if (ramka.Length == 1 && ramka[0] == DLE)
            {
                // Bits combine: online with no paper gives 0x03.
                byte status = 0;
                if (Online) status |= 0x01;
                if (BrakPapieru) status |= 0x02;
                if (Blad) status |= 0x04;
                Odpowiedz(new byte[] { status });
                return;
            }

            // Ramka programu: ESC P ... ESC \
            if (ramka.Length >= 2 && ramka[0] == 0x1B && ramka[1] == (byte)'P')
            {
                ObsluzRamkeEscP(System.Text.Encoding.GetEncoding(1250).GetString(ramka));
                return;
            }
            // Frames shorter than 4 bytes or not starting with STX get no reply at all, so a
            // reader receives nothing.
            if (ramka.Length < 4 || ramka[0] != STX)
            {
                Log.Add("!! ramka bez STX - ignoruje");
                return; // drukarka nie odpowiada na ramke nie zaczynajaca sie od STX
            }
            // From here on, every malformed frame gets the ".RR\t?1001\t" reply.
            if (ramka[ramka.Length - 1] != ETX)
            {
                Log.Add("!! ramka nie konczy sie ETX");
                Odpowiedz(".RR\t?1001\t");
                return;
            }

            // Drops STX and ETX. The content is decoded as 1250 so the CRC is computed on the same
            // characters.
            string trescZSuma = System.Text.Encoding.GetEncoding(1250).GetString(ramka, 1, ramka.Length - 2);
            // LastIndexOf keeps any earlier '#' (as in "{23#0") inside the content. Exactly 4
            // characters must follow the last '#'.
            int poz = trescZSuma.LastIndexOf('#');
            if (poz < 0 || trescZSuma.Length - poz - 1 != 4)
            {
                LiczbaZlychSum++;
                Log.Add("!! brak '#CRC16' przed ETX: '" + trescZSuma + "'");
                Odpowiedz(".RR\t?1001\t");
                return;
            }

            string tresc = trescZSuma.Substring(0, poz);
            string sumaWRamce = trescZSuma.Substring(poz + 1);
            string sumaPoprawna = Crc16(tresc);
            // Case-insensitive, so lowercase hex from the program is accepted, while Crc16 always
            // returns uppercase.
            if (!string.Equals(sumaWRamce, sumaPoprawna, System.StringComparison.OrdinalIgnoreCase))
            {
                LiczbaZlychSum++;
                Log.Add("!! ZLA SUMA: w ramce '" + sumaWRamce + "', oczekiwano '" + sumaPoprawna + "'");
                Odpowiedz(".RR\t?1001\t");
                return;
            }

            // Only frames that pass the checksum are added here. Rejected frames appear in
            // OdebraneRamki only.
            Komendy.Add(tresc);

            // Substring match: a fragment forces the error for every command containing it. Null
            // or empty disables this.
            if (!string.IsNullOrEmpty(WymusBladDlaKomendy) && tresc.Contains(WymusBladDlaKomendy))
            {
                Odpowiedz("ERR 1");
                return;
            }

        }

        /// <summary>
        /// CRC16: CRC-CCITT (XMODEM).
        /// poly 0x1021, init 0x0000, bez odbicia, bez xorout. Liczony
        /// przez tabele 256-elementowe (Hi/Lo).
        /// </summary>
        public static string Crc16(string dane)
        {
            // The CRC register is held as two bytes, both starting at 0 (init 0x0000).
            byte hi = 0, lo = 0;
            foreach (char c in dane)
            {
                // The table index is the high byte XOR the next character. The tables give the new
                // high byte (shifted with the old low) and the new low byte.
                byte ind = (byte)(hi ^ (byte)c);
                hi = (byte)(lo ^ HiTab[ind]);
                lo = LoTab[ind];
            }
            // Always 4 uppercase hex digits, e.g. 0x1A2B gives "1A2B".
            int wynik = (hi << 8) | lo;
            return wynik.ToString("X4");
        }

        /// <summary>Tabele CRC-CCITT (starszy i młodszy bajt).</summary>
        private static readonly byte[] HiTab =
        {
            0, 16, 32, 48, 64, 80, 96, 112, 129, 145, 161, 177, 193, 209, 225, 241, 18, 2, 50, 34, 82, 66,
            114, 98, 147, 131, 179, 163, 211, 195, 243, 227, 36, 52, 4, 20, 100, 116, 68, 84, 165, 181, 133, 149,
            229, 245, 197, 213, 54, 38, 22, 6, 118, 102, 86, 70, 183, 167, 151, 135, 247, 231, 215, 199, 72, 88,
            104, 120, 8, 24, 40, 56, 201, 217, 233, 249, 137, 153, 169, 185, 90, 74, 122, 106, 26, 10, 58, 42,
            219, 203, 251, 235, 155, 139, 187, 171, 108, 124, 76, 92, 44, 60, 12, 28, 237, 253, 205, 221, 173,
            189, 141, 157, 126, 110, 94, 78, 62, 46, 30, 14, 255, 239, 223, 207, 191, 175, 159, 143, 145, 129,
            177, 161, 209, 193, 241, 225, 16, 0, 48, 32, 80, 64, 112, 96, 131, 147, 163, 179, 195, 211, 227,
            243, 2, 18, 34, 50, 66, 82, 98, 114, 181, 165, 149, 133, 245, 229, 213, 197, 52, 36, 20, 4, 116,
            100, 84, 68, 167, 183, 135, 151, 231, 247, 199, 215, 38, 54, 6, 22, 102, 118, 70, 86, 217, 201,
            249, 233, 153, 137, 185, 169, 88, 72, 120, 104, 24, 8, 56, 40, 203, 219, 235, 251, 139, 155, 171,
            187, 74, 90, 106, 122, 10, 26, 42, 58, 253, 237, 221, 205, 189, 173, 157, 141, 124, 108, 92, 76,
            60, 44, 28, 12, 239, 255, 207, 223, 175, 191, 143, 159, 110, 126, 78, 94, 46, 62, 14, 30
        };

        /// <summary>
        /// Indexed the same way as HiTab. Both have 256 entries, so any byte index is valid.
        /// </summary>
        private static readonly byte[] LoTab =
        {
            0, 33, 66, 99, 132, 165, 198, 231, 8, 41, 74, 107, 140, 173, 206, 239, 49, 16, 115, 82, 181, 148,
            247, 214, 57, 24, 123, 90, 189, 156, 255, 222, 98, 67, 32, 1, 230, 199, 164, 133, 106, 75, 40, 9,
            238, 207, 172, 141, 83, 114, 17, 48, 215, 246, 149, 180, 91, 122, 25, 56, 223, 254, 157, 188, 196,
            229, 134, 167, 64, 97, 2, 35, 204, 237, 142, 175, 72, 105, 10, 43, 245, 212, 183, 150, 113, 80, 51,
            18, 253, 220, 191, 158, 121, 88, 59, 26, 166, 135, 228, 197, 34, 3, 96, 65, 174, 143, 236, 205,
            42, 11, 104, 73, 151, 182, 213, 244, 19, 50, 81, 112, 159, 190, 221, 252, 27, 58, 89, 120, 136, 169,
            202, 235, 12, 45, 78, 111, 128, 161, 194, 227, 4, 37, 70, 103, 185, 152, 251, 218, 61, 28, 127, 94,
            177, 144, 243, 210, 53, 20, 119, 86, 234, 203, 168, 137, 110, 79, 44, 13, 226, 195, 160, 129,
            102, 71, 36, 5, 219, 250, 153, 184, 95, 126, 29, 60, 211, 242, 145, 176, 87, 118, 21, 52, 76, 109,
            14, 47, 200, 233, 138, 171, 68, 101, 6, 39, 192, 225, 130, 163, 125, 92, 63, 30, 249, 216, 187,
            154, 117, 84, 55, 22, 241, 208, 179, 146, 46, 15, 108, 77, 170, 139, 232, 201, 38, 7, 100, 69,
            162, 131, 224, 193, 31, 62, 93, 124, 155, 186, 217, 248, 23, 54, 85, 116, 147, 178, 209, 240
        };
        // ── obsluga ESC P ──

        private void ObsluzRamkeEscP(string ramka)
        {
            // ramka = ESC P + tresc [+ ESC \]
            string tresc = ramka.Substring(2);
            // The ESC \ terminator is optional. Anything from the first one onward is dropped.
            int konIdx = tresc.IndexOf("\x1B\\", System.StringComparison.Ordinal);
            if (konIdx >= 0) tresc = tresc.Substring(0, konIdx);
            // Added before the PTU checksum check, so rejected rate writes still appear in
            // Komendy.
            Komendy.Add(tresc);

            // odczyt stawek PTU
            if (tresc.StartsWith("23#s", System.StringComparison.Ordinal))
            {
                // The reply wraps this fixed prefix and the current StawkiPtu in ESC P ... ESC \.
                string p = "1;2;3;4;5;6;7;8;9/" ;
                Odpowiedz("\x1BP2#X" + p + StawkiPtu + "\x1B\\");
                return;
            }
            // zapis stawek PTU z suma kontrolna XOR
            if (tresc.StartsWith("7$p", System.StringComparison.Ordinal) && tresc.Length > 2)
            {
                // The last two characters are the hex checksum. The XOR from 0xFF covers
                // everything before them, including "7$p".
                string bez = tresc.Substring(0, tresc.Length - 2);
                string cks = tresc.Substring(tresc.Length - 2);
                byte suma = 0xFF;
                foreach (char c in bez) suma ^= (byte)c;
                // Example: for "7$p", 0xFF^0x37=0xC8, ^0x24=0xEC, ^0x70=0x9C, so "7$p9C" passes.
                if (!string.Equals(cks, suma.ToString("X2"), System.StringComparison.OrdinalIgnoreCase))
                {
                    LiczbaZlychSum++;
                    Log.Add("!! ZLA SUMA PTU: '" + cks + "', oczekiwano '" + suma.ToString("X2") + "'");
                    Odpowiedz("\x1BP#E1\x1B\\");  // błąd sumy
                    return;
                }

                // Drops "7$p" and trailing slashes. An empty remainder (as in "7$p9C") is
                // acknowledged but leaves StawkiPtu unchanged.
                string caly = bez.Substring(3).TrimEnd('/');
                if (!string.IsNullOrEmpty(caly)) StawkiPtu = caly;
                Odpowiedz("\x1BP#X\x1B\\");  // potwierdzenie zapisu
                return;
            }
            // pozostałe rozkazy ESC P są tylko logowane
            Log.Add("?? nieznany rozkaz ESC P: " + tresc);
        }
    }
}
