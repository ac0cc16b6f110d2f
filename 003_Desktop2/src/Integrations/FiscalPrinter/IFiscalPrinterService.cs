/*
 * Contract for driving a fiscal printer or cash register. It covers connecting on a named port at
 * a baud rate that defaults to 9600, printing receipts and reports, cash in and out, VAT rates and
 * cashier sessions. Most operations report success as a bool.
 */
using System;

namespace Desktop2.Integrations.FiscalPrinter {

    public interface IFiscalPrinterService {
        string PrinterName { get; }
        bool IsConnected { get; }
        bool Connect(string portName, int baudRate = 9600);
        void Disconnect();
        bool PrintReceipt(FiscalReceipt receipt);
        bool PrintDailyReport();
        bool OpenCashDrawer();
        string GetStatus();
        string[] GetAvailablePorts();

        string[] OdczytajStawkiVAT();
        bool ProgramujStawkiVAT(decimal?[] stawki);

        bool AnulujParagon();

        bool RaportOkresowy(DateTime od, DateTime doDaty);
        bool RaportZmianowy();
        bool Wplata(decimal kwota);
        bool Wyplata(decimal kwota);
        decimal? StanKasy();

        bool LogowanieKasjera(string kasjer, string kasa);
        bool WylogowanieKasjera();
        bool SynchronizujCzas();
        bool ZamknijDrukarke();
        bool RaportTowarowZablokowanych();
    }

    public enum FiscalPrinterType {
        /// <summary>
        /// Brak is first, so an unset FiscalPrinterType holds this value.
        /// </summary>
        Brak,      // Brak drukarki fiskalnej
        Elzab,
        Posnet,
        Novitus,
        KasaNovitus, KasaElzab
    }
}
