namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Aktywna drukarka fiskalna programu. Bez ustawionej drukarki Current to
    /// NullFiscalPrinterService, więc nigdy nie jest null.
    /// </summary>
    public class FiscalPrinterManager
    {
        private static readonly FiscalPrinterManager _instance = new FiscalPrinterManager();
        private IFiscalPrinterService _current = new NullFiscalPrinterService();

        private FiscalPrinterManager()
        {
        }

        public static FiscalPrinterManager Instance => _instance;

        public IFiscalPrinterService Current => _current;

        /// <summary>
        /// Podmienia drukarkę; poprzednia, jeśli była połączona, zostaje rozłączona.
        /// </summary>
        public void SetPrinter(IFiscalPrinterService printer)
        {
            var poprzednia = _current;
            _current = printer ?? new NullFiscalPrinterService();
            if (poprzednia != null && !ReferenceEquals(poprzednia, _current) && poprzednia.IsConnected)
            {
                try { poprzednia.Disconnect(); } catch { }
            }
        }
    }
}
