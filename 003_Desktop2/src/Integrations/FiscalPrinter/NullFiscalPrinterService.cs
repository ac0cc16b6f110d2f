/*
 * Implements the fiscal printer interface for when no printer is configured, without touching any
 * port. Connect, receipt printing, the daily report, the cash drawer and VAT rate reading or
 * programming each show an informational message and then return false or null. The remaining
 * operations fail silently. GetStatus returns fixed text, and serial port listing still works.
 */
using System;
using Desktop2.Helpers;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Serwis pokazujący komunikat gdy nie skonfigurowano drukarki fiskalnej
    /// </summary>
    public class NullFiscalPrinterService : IFiscalPrinterService
    {
        public string PrinterName => "Brak";
        /// <summary>
        /// Always false, so any caller that checks IsConnected before sending a command never goes
        /// on to send it.
        /// </summary>
        public bool IsConnected => false;

        /// <summary>
        /// The port name and baud rate are ignored. Returning false reports a failed connection,
        /// and the message points the user to the settings screen.
        /// </summary>
        public bool Connect(string portName, int baudRate = 9600)
        {
            Komunikaty.Informacja(
                "Drukarka fiskalna nie jest skonfigurowana.\n" +
                "Przejdź do Ustawienia → Drukarka fiskalna, aby skonfigurować drukarkę.",
                "Drukarka fiskalna");
            return false;
        }

        public void Disconnect()
        {
            // Nie robimy nic - nie ma połączenia do zamknięcia
        }

        public bool PrintReceipt(FiscalReceipt receipt)
        {
            Komunikaty.Informacja(
                "Drukarka fiskalna nie jest skonfigurowana.\n" +
                "Przejdź do Ustawienia → Drukarka fiskalna, aby skonfigurować drukarkę.",
                "Drukarka fiskalna");
            return false;
        }

        public bool PrintDailyReport()
        {
            Komunikaty.Informacja(
                "Drukarka fiskalna nie jest skonfigurowana.",
                "Drukarka fiskalna");
            return false;
        }

        public bool OpenCashDrawer()
        {
            Komunikaty.Informacja(
                "Drukarka fiskalna nie jest skonfigurowana.",
                "Drukarka fiskalna");
            return false;
        }

        public string GetStatus()
        {
            return "Brak drukarki fiskalnej";
        }

        public string[] OdczytajStawkiVAT()
        {
            Komunikaty.Informacja(
                "Drukarka fiskalna nie jest skonfigurowana.",
                "Stawki VAT");
            return null;
        }

        public bool ProgramujStawkiVAT(decimal?[] stawki)
        {
            Komunikaty.Informacja(
                "Drukarka fiskalna nie jest skonfigurowana.",
                "Stawki VAT");
            return false;
        }

        /// <summary>
        /// Serial ports are still listed without a printer, so a configuration screen can offer
        /// them. Any exception from the system query becomes an empty array instead of being
        /// thrown.
        /// </summary>
        public string[] GetAvailablePorts()
        {
            try
            {
                return System.IO.Ports.SerialPort.GetPortNames();
            }
            catch { return new string[0]; }
        }

        /// <summary>
        /// From here on, each operation returns false or null without showing any message.
        /// </summary>
        public bool AnulujParagon()
        {
            return false;
        }

        public bool RaportOkresowy(DateTime od, DateTime doDaty)
        {
            return false;
        }

        public bool RaportZmianowy()
        {
            return false;
        }

        public bool Wplata(decimal kwota)
        {
            return false;
        }

        public bool Wyplata(decimal kwota)
        {
            return false;
        }

        /// <summary>
        /// Returning null marks the cash balance as unknown, not as zero.
        /// </summary>
        public decimal? StanKasy()
        {
            return null;
        }

        public bool LogowanieKasjera(string kasjer, string kasa)
        {
            return false;
        }

        public bool WylogowanieKasjera()
        {
            return false;
        }

        public bool SynchronizujCzas()
        {
            return false;
        }

        public bool ZamknijDrukarke()
        {
            return false;
        }

        public bool RaportTowarowZablokowanych()
        {
            return false;
        }
    }
}
