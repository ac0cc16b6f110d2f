/*
 * Keeps the fiscal printer choice for a settings view: a printer type index, a port and a baud
 * rate. The constructor loads them from Settings.Default and Save writes them back. The type is an
 * index into PrinterTypes: 0 means none, and 1, 2 and 3 select the Elzab, Posnet and Novitus
 * services in both TestConnection and Save, so the list order and both switches must stay in step.
 * TestConnection builds a temporary service, reads its status and reports through Komunikaty. Save
 * stores the settings, installs a new service in FiscalPrinterManager.Instance and connects it
 * when a type and a port are set.
 */
using System.Collections.Generic;
using System.IO.Ports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Helpers;
using Desktop2.Integrations.FiscalPrinter;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel okna konfiguracji drukarki fiskalnej.
    /// Korzysta z: SerialPort.GetPortNames(), FiscalPrinterManager.Instance.SetPrinter(...),
    /// Settings.Default.FiscalPrinterType/Port/BaudRate, Komunikaty (Informacja/Ostrzezenie/Blad).
    /// </summary>
    [POCOViewModel]
    public class FiscalPrinterConfigViewModel : ViewModelBase
    {
        #region Opisowe w-ct

        /// <summary>
        /// Index into PrinterTypes. 0 ("Brak") stops TestConnection early and makes Save install
        /// NullFiscalPrinterService without connecting.
        /// </summary>
        public virtual int SelectedPrinterType { get; set; }
        public virtual string SelectedPort { get; set; }
        public virtual int SelectedBaudRate { get; set; }

        public List<string> PrinterTypes { get; set; }
        public List<string> Ports { get; set; }
        public List<int> BaudRates { get; set; }

        #endregion

        #region Konstruktor

        public FiscalPrinterConfigViewModel()
        {
            // The position in this list is the SelectedPrinterType value used by the switches. For
            // example, index 2 "Posnet" maps to PosnetFiscalPrinterService, and the same index is
            // used to show the name in messages.
            PrinterTypes = new List<string> { "Brak", "Elzab", "Posnet", "Novitus" };

            // 9600 is also the fallback used when the stored baud rate is 0.
            BaudRates = new List<int> { 9600, 19200, 38400, 57600, 115200 };

            // Dostepne porty - SerialPort.GetPortNames()
            RefreshPorts();

            // Wartosci z Settings
            SelectedPrinterType = Settings.Default.FiscalPrinterType;
            SelectedPort = Settings.Default.FiscalPrinterPort;
            SelectedBaudRate = Settings.Default.FiscalPrinterBaudRate;

            // A stored baud rate of 0 is replaced by 9600, the first entry of BaudRates.
            if (SelectedBaudRate == 0)
                SelectedBaudRate = 9600;

            // An empty stored port falls back to the first listed port. RefreshPorts has already
            // run, so Ports holds either the detected ports or COM1 to COM9.
            if (string.IsNullOrEmpty(SelectedPort) && Ports.Count > 0)
                SelectedPort = Ports[0];
        }

        #endregion

        #region Porty

        /// <summary>
        /// Rebuilds Ports from SerialPort.GetPortNames. It must run before the stored port is
        /// applied, because the constructor may pick Ports[0].
        /// </summary>
        private void RefreshPorts()
        {
            try
            {
                Ports = new List<string>(SerialPort.GetPortNames());
            }
            catch
            {
                // Brak uprawnien / portow - pusta lista, uzupelniana ponizej COM1-9
                Ports = new List<string>();
            }

            // Both the exception path and an empty result end here, so after this method Ports
            // always has at least nine entries or the detected ones.
            if (Ports.Count == 0)
            {
                for (int i = 1; i <= 9; i++)
                    Ports.Add("COM" + i);
            }
        }

        #endregion

        #region Komendy

        /// <summary>Test polaczenia z wybrana drukarka.</summary>
        public void TestConnection()
        {
            // With type 0 no service is created and no port is opened.
            if (SelectedPrinterType == 0)
            {
                Komunikaty.Ostrzezenie("Nie wybrano typu drukarki fiskalnej.", "Test połączenia");
                return;
            }

            IFiscalPrinterService service;
            switch (SelectedPrinterType)
            {
                case 1:
                    service = new ElzabFiscalPrinterService();
                    break;
                case 2:
                    service = new PosnetFiscalPrinterService();
                    break;
                case 3:
                    service = new NovitusFiscalPrinterService();
                    break;
                // Any type index other than 1 to 3 only shows an informational message and creates
                // no service.
                default:
                    Komunikaty.Informacja("Drukarka: " + PrinterTypes[SelectedPrinterType] +
                        "\nSterownik nie jest jeszcze dostępny.",
                        "Test połączenia");
                    return;
            }

            // The status is read while the port is open, then Disconnect is called before the
            // success message is shown.
            if (service.Connect(SelectedPort, SelectedBaudRate))
            {
                string status = service.GetStatus();
                service.Disconnect();
                Komunikaty.Informacja("Połączenie z drukarką " + PrinterTypes[SelectedPrinterType] +
                    " - OK\nPort: " + SelectedPort + "\nStatus: " + status,
                    "Test połączenia");
            }
            else
            {
                // An empty port is shown as "(nie wybrano)" so the message still says what was
                // tried.
                Komunikaty.Blad(
                    "Nie udało się połączyć z drukarką " + PrinterTypes[SelectedPrinterType] + ".\n" +
                    "Port: " + (string.IsNullOrEmpty(SelectedPort) ? "(nie wybrano)" : SelectedPort) + "\n" +
                    "Sprawdź, czy drukarka jest włączona, podłączona do wskazanego portu\n" +
                    "oraz czy ustawiono właściwą prędkość (baud rate).",
                    "Test połączenia");
            }
        }

        /// <summary>Zapis do Settings i ustawienie aktywnej drukarki.</summary>
        public void Save()
        {
            // Zapis do Settings.Default
            Settings.Default.FiscalPrinterType = SelectedPrinterType;
            // A null port is stored as an empty string, which the constructor treats as unset on
            // the next load.
            Settings.Default.FiscalPrinterPort = SelectedPort ?? "";
            Settings.Default.FiscalPrinterBaudRate = SelectedBaudRate;
            // The settings are persisted before the service is replaced, so they are kept whatever
            // Connect later returns.
            Settings.Default.Save();

            // Inicjalizacja drukarki
            IFiscalPrinterService service;
            switch (SelectedPrinterType)
            {
                case 1:
                    service = new ElzabFiscalPrinterService();
                    break;
                case 2:
                    service = new PosnetFiscalPrinterService();
                    break;
                case 3:
                    service = new NovitusFiscalPrinterService();
                    break;
                default:
                    // Type 0 and any unknown index install NullFiscalPrinterService.
                    service = new NullFiscalPrinterService();
                    break;
            }

            FiscalPrinterManager.Instance.SetPrinter(service);
            // Connect is attempted only for a real type with a port. Its bool result is not
            // checked, so the service stays active even when connecting fails.
            if (SelectedPrinterType > 0 && !string.IsNullOrEmpty(SelectedPort))
                service.Connect(SelectedPort, SelectedBaudRate);
        }

        #endregion
    }
}
