using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Helpers;
using Desktop2.Integrations.FiscalPrinter;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Wiersz stawki PTU do wyswietlenia (litera, stawka, opis).
    /// </summary>
    public class StawkaPTURow
    {
        public string Litera { get; set; }
        public string Stawka { get; set; }
        public string Opis { get; set; }
    }

    /// <summary>
    /// ViewModel okna odczytu/programowania stawek VAT w drukarkach fiskalnych.
    ///
    /// Korzysta z: IFiscalPrinterService (Connect/OdczytajStawkiVAT/ProgramujStawkiVAT/Disconnect),
    /// FiscalPrinterFactory.ZbudujZUstawien(), Settings.Default.FiscalPrinterType/Port/BaudRate,
    /// Komunikaty.Informacja/Ostrzezenie/Pokaz.
    ///
    /// UWAGA: operacja serwisowa - programowanie stawek w drukarkach fiskalnych (szczegolnie w
    /// trybie fiskalnym) jest procedura nieodwracalna i moze wymagac interwencji serwisowej producenta.
    /// </summary>
    [POCOViewModel]
    public class StawkiPTUViewModel : ViewModelBase
    {
        #region Wlasciwosci

        /// <summary>
        /// Always holds seven rows, A..G, in this order. Row i matches position i of the arrays
        /// read from and sent to the printer.
        /// </summary>
        public ObservableCollection<StawkaPTURow> Stawki { get; private set; }

        public virtual string StatusText { get; set; }

        #endregion

        #region Konstruktor

        public StawkiPTUViewModel()
        {
            Stawki = new ObservableCollection<StawkaPTURow>();
            // Sloty PTU: A..G. Stawka domyslnie pusta - wypelniana przez Wczytaj albo
            // recznie przez uzytkownika.
            foreach (var litera in new[] { "A", "B", "C", "D", "E", "F", "G" })
            {
                Stawki.Add(new StawkaPTURow { Litera = litera, Stawka = "", Opis = "" });
            }
            StatusText = "";
        }

        #endregion

        #region Komendy

        /// <summary>
        /// Buduje serwis drukarki wskazanej w Ustawienia → Drukarka fiskalna
        /// (FiscalPrinterType/Port/BaudRate). Metoda wspolna dla Wczytaj/Zaprogramuj.
        /// </summary>
        private IFiscalPrinterService BuildService(out int typ)
        {
            // typ is read from Settings next to the factory call, and callers use 0 to stop before
            // touching any port.
            typ = Settings.Default.FiscalPrinterType; // 0=Brak,1=Elzab,2=Posnet,3=Novitus
            return FiscalPrinterFactory.ZbudujZUstawien();
        }

        /// <summary>
        /// Wczytaj stawki VAT z drukarki fiskalnej wskazanej w Ustawienia → Drukarka fiskalna.
        /// Gdy sterownik nie udostepnia odczytu (OdczytajStawkiVAT() zwraca null), wyswietla komunikat,
        /// a pola pozostaja do recznej edycji.
        /// </summary>
        public void Wczytaj()
        {
            int typ;
            IFiscalPrinterService service = BuildService(out typ);
            if (typ == 0)
            {
                Komunikaty.Ostrzezenie(
                    "Nie wybrano modelu drukarki fiskalnej.\nPrzejdź do Ustawienia → Drukarka fiskalna.",
                    "Stawki VAT w drukarce");
                return;
            }

            string port = Settings.Default.FiscalPrinterPort;
            // A stored baud rate of 0 or less falls back to 9600.
            int baud = Settings.Default.FiscalPrinterBaudRate > 0 ? Settings.Default.FiscalPrinterBaudRate : 9600;

            string[] stawki = null;
            // Disconnect runs in finally, also after a failed Connect or an exception from the
            // read. A failed Connect returns without any message and leaves the rows unchanged.
            try
            {
                if (!service.Connect(port, baud))
                    return;

                stawki = service.OdczytajStawkiVAT();
            }
            finally
            {
                service.Disconnect();
            }

            // null means the driver offers no reading, and the rows keep their current values.
            if (stawki == null)
            {
                Komunikaty.Informacja(
                    "Odczyt stawek VAT dla drukarki " + service.PrinterName +
                    " nie jest dostępny w tej wersji.\nSkorzystaj z programu serwisowego producenta.",
                    "Stawki VAT w drukarce");
                StatusText = "Odczyt niedostępny dla: " + service.PrinterName;
                return;
            }

            // Wypelnij tabele (pozycje A..G odczytane z drukarki; zw./nie używana trafiaja do opisu).
            for (int i = 0; i < Stawki.Count && i < stawki.Length; i++)
            {
                // Only the positions present in both are filled. Extra rows keep their values, and
                // extra array items are ignored.
                var wartosc = stawki[i] ?? "";
                // "zw." becomes rate "0" and "nie używana" an empty rate. Both markers stay in
                // Opis, so ParseStawka sends null for them.
                if (wartosc == "zw." || wartosc == "nie używana")
                {
                    Stawki[i].Stawka = wartosc == "zw." ? "0" : "";
                    Stawki[i].Opis = wartosc;
                }
                else
                {
                    Stawki[i].Stawka = wartosc;
                    Stawki[i].Opis = "";
                }
            }

            // The rows have no change notification, so the collection is rebuilt to make the view
            // redraw them.
            RefreshRows();
            StatusText = "Wczytano stawki z drukarki: " + service.PrinterName;
        }

        /// <summary>
        /// Programuj stawki VAT w drukarce fiskalnej po jawnym potwierdzeniu Tak/Nie (operacja serwisowa,
        /// nieodwracalna w trybie fiskalnym). Wynik ProgramujStawkiVAT jest zawsze zglaszany komunikatem.
        /// </summary>
        public void Zaprogramuj()
        {
            int typ;
            IFiscalPrinterService service = BuildService(out typ);
            if (typ == 0)
            {
                Komunikaty.Ostrzezenie(
                    "Nie wybrano modelu drukarki fiskalnej.\nPrzejdź do Ustawienia → Drukarka fiskalna.",
                    "Stawki VAT w drukarce");
                return;
            }

            // The default button is No. Anything other than Yes aborts before parsing rates or
            // opening a port.
            var wynik = Komunikaty.Pokaz(
                "UWAGA: programowanie stawek VAT jest operacją serwisową.\n\n" +
                "Wysłanie błędnych stawek do drukarki fiskalnej może uszkodzić jej konfigurację " +
                "fiskalną (w trybie fiskalnym zmiana bywa nieodwracalna i może wymagać interwencji serwisu).\n\n" +
                "Czy na pewno kontynuować programowanie stawek w drukarce " + service.PrinterName + "?",
                "Programowanie stawek VAT - operacja serwisowa",
                MessageBoxButton.YesNo, MessageBoxImage.Warning, null, MessageBoxResult.No);
            if (wynik != MessageBoxResult.Yes)
                return;

            // One entry per row A..G. Rows marked in Opis, empty rows and unparsable rows give
            // null.
            decimal?[] stawki = new decimal?[Stawki.Count];
            for (int i = 0; i < Stawki.Count; i++)
                stawki[i] = ParseStawka(Stawki[i]);

            string port = Settings.Default.FiscalPrinterPort;
            int baud = Settings.Default.FiscalPrinterBaudRate > 0 ? Settings.Default.FiscalPrinterBaudRate : 9600;

            bool wykonano = false;
            // Only Elzab (typ 1) is connected here, but Disconnect runs for every driver. A failed
            // Elzab Connect returns without any message.
            try
            {
                // Elzab wymaga polaczenia przez port COM przed programowaniem stawek.
                if (typ == 1 && !service.Connect(port, baud))
                    return;

                wykonano = service.ProgramujStawkiVAT(stawki);
            }
            finally
            {
                service.Disconnect();
            }

            if (wykonano)
            {
                Komunikaty.Informacja("Stawki VAT zostały zaprogramowane w drukarce " + service.PrinterName + ".",
                    "Stawki VAT w drukarce");
                StatusText = "Zaprogramowano stawki w drukarce: " + service.PrinterName;
            }
            else
            {
                Komunikaty.Ostrzezenie(
                    "Nie udało się zaprogramować stawek VAT w drukarce " + service.PrinterName + ".\n\n" +
                    "Sprawdź połączenie z drukarką lub skorzystaj z programu serwisowego producenta.",
                    "Stawki VAT w drukarce");
                StatusText = "Programowanie stawek nieudane: " + service.PrinterName;
            }
        }

        /// <summary>
        /// "Zamknij" - brak akcji po stronie ViewModelu.
        /// </summary>
        public void Zamknij()
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Wartosc z komorki Stawka (w %, np. "23" lub "8.00") na decimal?. Pozycje oznaczone jako
        /// zw./np./nie używana (Opis) oraz puste lub nieczytelne wartosci daja NULL.
        /// </summary>
        private decimal? ParseStawka(StawkaPTURow row)
        {
            // Markers in Opis win over the rate, matched case-insensitively: "zw...", "np..." or
            // "nie używana" give null even if Stawka holds a number.
            var opis = (row.Opis ?? "").Trim().ToLowerInvariant();
            if (opis.StartsWith("zw") || opis.StartsWith("np") || opis == "nie używana")
                return null;

            // The percent sign is dropped first, e.g. "23%" gives 23, and a comma becomes a dot.
            var raw = (row.Stawka ?? "").Replace("%", "").Replace(',', '.').Trim();
            if (string.IsNullOrEmpty(raw))
                return null;

            decimal wartosc;
            // Invariant culture is tried first, so "8.00" gives 8.00. The current culture is tried
            // only when that fails.
            if (decimal.TryParse(raw, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out wartosc)
                || decimal.TryParse(raw, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.CurrentCulture, out wartosc))
            {
                return wartosc;
            }

            return null;
        }

        /// <summary>
        /// Przebudowa ObservableCollection po zmianie wartosci wewnatrz elementow, aby widok
        /// odswiezyl wiersze.
        /// </summary>
        private void RefreshRows()
        {
            // Copies first because Clear empties the collection. The same row objects are added
            // back in the same order.
            var kopia = new List<StawkaPTURow>(Stawki);
            Stawki.Clear();
            foreach (var row in kopia)
                Stawki.Add(row);
        }

        #endregion
    }
}
