/*
 * Implements IFiscalPrinterService for device types the program cannot drive, refusing every
 * device operation. Connect logs a failed result through FiskalLog.Wynik, passes an informational
 * message to Komunikaty.Informacja and returns false; IsConnected is always false, Disconnect does
 * nothing, and the printing, report, cash and setup operations return false or null. Only
 * GetStatus and GetAvailablePorts return real data: a fixed description and the system's serial
 * port names.
 */
using System;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Kasy fiskalne Elzab oraz Novitus. Ich obsluga wymaga biblioteki producenta,
    /// ktorej program nie zawiera - kazda operacja zwraca jawna odmowe.
    /// </summary>
    public class KasaFiskalnaNieobslugiwanaService : IFiscalPrinterService
    {
        private readonly string _nazwa;

        public KasaFiskalnaNieobslugiwanaService(FiscalPrinterType typ)
        {
            // Any type other than KasaElzab gets the Novitus label, not only the Novitus type.
            _nazwa = typ == FiscalPrinterType.KasaElzab ? "Kasa fiskalna Elzab" : "Kasa fiskalna Novitus";
        }

        public string PrinterName => _nazwa;
        public bool IsConnected => false;

        public bool Connect(string portName, int baudRate = 9600)
        {
            // The failure is logged before the message is shown; the false return tells the caller
            // no connection was made.
            FiskalLog.Wynik("Kasa", "Connect", false, $"{_nazwa} - brak biblioteki producenta");
            Desktop2.Helpers.Komunikaty.Informacja("Obsługa urządzenia „" + _nazwa + "” wymaga biblioteki producenta.\n\n"
                + "Ta wersja programu obsługuje bezpośrednio drukarki fiskalne (Elzab, Posnet, Novitus).\n"
                + "W sprawie obsługi kas fiskalnych skontaktuj się z pomocą techniczną DALNEMEX.", "Kasa fiskalna");
            return false;
        }

        public void Disconnect() { }

        public bool PrintReceipt(FiscalReceipt receipt) => false;

        public bool PrintDailyReport() => false;

        public bool OpenCashDrawer() => false;

        public string GetStatus() => $"{_nazwa} - obsługa wymaga biblioteki producenta";

        public string[] GetAvailablePorts()
        {
            // An exception while listing ports yields an empty array instead of propagating to the
            // caller.
            try { return System.IO.Ports.SerialPort.GetPortNames(); }
            catch { return Array.Empty<string>(); }
        }

        public string[]? OdczytajStawkiVAT() => null;
        public bool ProgramujStawkiVAT(decimal?[] stawki) => false;
        public bool AnulujParagon() => false;
        public bool RaportOkresowy(DateTime od, DateTime doDaty) => false;
        public bool RaportZmianowy() => false;
        public bool Wplata(decimal kwota) => false;
        public bool Wyplata(decimal kwota) => false;
        public decimal? StanKasy() => null;
        public bool LogowanieKasjera(string kasjer, string kasa) => false;
        public bool WylogowanieKasjera() => false;
        public bool SynchronizujCzas() => false;
        public bool ZamknijDrukarke() => false;
        public bool RaportTowarowZablokowanych() => false;
    }
}
