using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Emulator drukarki Novitus: ramka to ESC STX (TRESC) ETX SUMA, gdzie
    /// SUMA to XOR bajtów STX, treści i ETX z wartością początkową 0xFF.
    /// Drukarka odpowiada ACK=0x06 lub NAK=0x15; przy wymuszonym błędzie
    /// po NAK wysyła tekst błędu.
    /// </summary>
    public class EmulatorNovitus : EmulatorDrukarkiBase
    {
        private const byte STX = 0x02, ETX = 0x03, ESC = 0x1B, ACK = 0x06, NAK = 0x15;

        /// <summary>
        /// Checked only after framing and checksum pass. A forced error takes priority over this.
        /// </summary>
        public bool Gotowa = true;                 // false -> NAK
        public string WymusBladDlaKomendy;
        public int LiczbaZlychSum;
        public List<string> Komendy = new List<string>();

        protected override void ObsluzRamke(byte[] ramka)
        {
            // oczekiwany format wyslany przez program: ESC STX TRESC ETX CHECK
            if (ramka.Length < 4 || ramka[0] != ESC || ramka[1] != STX)
            {
                Log.Add("!! ramka bez ESC STX");
                Odpowiedz(new byte[] { NAK });
                return;
            }
            // The checksum is the single byte after the closing ETX, so ETX must be second to last.
            int poz = System.Array.LastIndexOf(ramka, ETX, ramka.Length - 2);
            if (poz < 2 || poz != ramka.Length - 2)
            {
                Log.Add("!! zla pozycja ETX");
                Odpowiedz(new byte[] { NAK });
                return;
            }
            int dlTresci = poz - 2;
            byte[] trescBajty = new byte[dlTresci];
            System.Array.Copy(ramka, 2, trescBajty, 0, dlTresci);

            // XOR from 0xFF over STX, content and ETX, without ESC. For content "A":
            // 0xFF^0x02=0xFD, ^0x41=0xBC, ^0x03=0xBF.
            byte suma = 0xFF;
            suma ^= STX;
            for (int i = 0; i < trescBajty.Length; i++) suma ^= trescBajty[i];
            suma ^= ETX;
            if (ramka[ramka.Length - 1] != suma)
            {
                LiczbaZlychSum++;
                Log.Add("!! ZLA SUMA: w ramce " + ramka[ramka.Length - 1].ToString("X2") + ", oczekiwano " + suma.ToString("X2"));
                Odpowiedz(new byte[] { NAK });
                return;
            }

            string tresc = Encoding.GetEncoding(1250).GetString(trescBajty);
            Komendy.Add(tresc);

            if (!string.IsNullOrEmpty(WymusBladDlaKomendy) && tresc.Contains(WymusBladDlaKomendy))
            {
                // NAK and the error text are queued together, so a single Read may return both.
                Odpowiedz(new byte[] { NAK });
                Odpowiedz("blad testowy");
                return;
            }
            if (!Gotowa)
            {
                Odpowiedz(new byte[] { NAK });
                return;
            }
            Odpowiedz(new byte[] { ACK });
        }
    }
}
