using Desktop2.Properties;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Buduje serwis drukarki wg typu (Ustawienia → Drukarka fiskalna: FiscalPrinterType,
    /// 0 = brak drukarki).
    /// </summary>
    public static class FiscalPrinterFactory
    {
        public static IFiscalPrinterService Zbuduj(FiscalPrinterType typ)
        {
            switch (typ)
            {
                case FiscalPrinterType.Elzab:
                    return new ElzabFiscalPrinterService();
                case FiscalPrinterType.Posnet:
                    return new PosnetFiscalPrinterService();
                case FiscalPrinterType.Novitus:
                    return new NovitusFiscalPrinterService();
                case FiscalPrinterType.KasaNovitus:
                case FiscalPrinterType.KasaElzab:
                    return new KasaFiskalnaNieobslugiwanaService(typ);
                default:
                    return new NullFiscalPrinterService();
            }
        }

        public static IFiscalPrinterService ZbudujZUstawien()
        {
            return Zbuduj((FiscalPrinterType)Settings.Default.FiscalPrinterType);
        }

        /// <summary>
        /// Drukarka z bieżących ustawień staje się aktywną drukarką programu (połączenie
        /// nawiązuje pierwsza operacja).
        /// </summary>
        public static void ZastosujUstawienia()
        {
            FiscalPrinterManager.Instance.SetPrinter(ZbudujZUstawien());
        }
    }
}
