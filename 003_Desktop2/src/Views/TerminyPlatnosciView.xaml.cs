/*
 * Code-behind for the payment-terms grid: print and export buttons get commands that act on the
 * grid's table view, their labels get underlined access letters, and Alt+O/D/E/P shortcuts are
 * active only while the view is loaded. Two unbound columns are computed per row from the
 * underlying Dokument: TerminPlatnosci shows the due date or the term name, and Info shows how
 * many whole days remain before that date or have passed since it. Toggling the option that shows
 * this window saves the application settings immediately.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Desktop2.Properties;
using Desktop2.Views.Common;
using FakturaData;
using System.Windows.Input;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for TerminyPlatnosciView.xaml
    /// </summary>
    public partial class TerminyPlatnosciView : UserControl
    {

        /// <summary>
        /// Holds the Alt shortcuts for this view; filled in Loaded and emptied in Unloaded.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();
        public TerminyPlatnosciView()
        {
            InitializeComponent();
            // The leading underscore marks the first letter as the access key; for the PDF label
            // the helper places the marker on 'P', matching Alt+P.
            AkceleratorHelper.PodkreslLitere(txtOdswiez, "_" + Properties.Resources.Odswiez);
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_" + Properties.Resources.Drukuj);
            AkceleratorHelper.PodkreslLitere(txtExcel, "_" + Properties.Resources.DokCollection_EksportDoExcel);
            AkceleratorHelper.PodkreslLitere(txtPdf, AkceleratorHelper.WstawAkcelerator(Properties.Resources.DokCollection_EksportDoPdf, 'P'));
            // Drukuj, Excel i PDF działają na siatce widoku: podgląd wydruku albo zapis do wskazanego pliku.
            btnDrukuj.Command = new DevExpress.Mvvm.DelegateCommand(() => tableView.ShowPrintPreviewDialog(Window.GetWindow(this)));
            // The export method is passed as the save action and runs only after the user confirms
            // a file name.
            btnExcel.Command = new DevExpress.Mvvm.DelegateCommand(() => Eksportuj("Excel (*.xlsx)|*.xlsx", tableView.ExportToXlsx));
            btnPdf.Command = new DevExpress.Mvvm.DelegateCommand(() => Eksportuj("PDF (*.pdf)|*.pdf", tableView.ExportToPdf));

            // Registering on Loaded and clearing on Unloaded ties the shortcuts to the view's
            // presence in the visual tree.
            Loaded += (s, e) =>
            {   // wszystkie definiujemy tutaj
                _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => btnOdswiez.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => btnDrukuj.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.E, ModifierKeys.Alt, () => btnExcel.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => btnPdf.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
       
        }

        private void PokazOknoTerminyPlatnosci_Changed(object sender, RoutedEventArgs e)
        {
            // Persists the settings right after the toggle, so the choice survives a restart
            // without any other save step.
            Settings.Default.Save();
        }

        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Terminy płatności: tu ogranicz do TerminPlatnosci i tylko dla wierszy dokumentów
            if (e.Column.FieldName == "TerminPlatnosci" && e.IsGetData)
            {
                // ListSourceRowIndex indexes the bound source list rather than the displayed row,
                // hence the IList cast.
                var dokument = (Dokument)((System.Collections.IList)((GridControl)sender).ItemsSource)[e.ListSourceRowIndex];
                if (dokument.TerminZaplaty != null)
                {
                    if (dokument.TerminZaplaty.IloscDni > 0)
                    {
                        DateTime terminPlatnosci = dokument.DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni);
                        e.Value = terminPlatnosci;
                    }
                    else
                    {
                        // Terms with zero or negative days show their name, so this column mixes
                        // dates and text; without a term, the cell stays empty.
                        e.Value = dokument.TerminZaplaty.Name;
                    }
                }
            }
            // Info is filled only for terms with a positive number of days; every other row gets
            // no value.
            if (e.Column.FieldName == "Info" && e.IsGetData)
            {
                var dokument = (Dokument)((System.Collections.IList)((GridControl)sender).ItemsSource)[e.ListSourceRowIndex];
                if (dokument.TerminZaplaty != null && dokument.TerminZaplaty.IloscDni > 0)
                {
                    DateTime terminPlatnosci = dokument.DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni);
                    // The comparison uses the current time of day, so a document becomes overdue
                    // at the due date's exact time rather than at the start of that day.
                    if(terminPlatnosci < DateTime.Now)
                    {
                        var timeSpan = DateTime.Now.Subtract(terminPlatnosci);
                        // The cast truncates toward zero: 3.7 days overdue gives "minęło dni: 3".
                        int dni = (int)timeSpan.TotalDays;
                        e.Value = "minęło dni: " + dni.ToString();
                    }
                    else
                    {
                        var timeSpan = terminPlatnosci.Subtract(DateTime.Now);
                        // The cast truncates as well, so a due date less than a day away gives
                        // "za: 0".
                        int dni = (int)timeSpan.TotalDays;
                        e.Value = "za: " + dni.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both exports; cancelling the dialog writes nothing.
        /// </summary>
        private static void Eksportuj(string filtr, Action<string> zapisz)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog { Filter = filtr, AddExtension = true };
            if (dlg.ShowDialog() == true) zapisz(dlg.FileName);
        }
    }
}
