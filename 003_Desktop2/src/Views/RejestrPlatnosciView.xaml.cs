/*
 * Code-behind for the payment register grid: print and export buttons get commands that act on the
 * grid's table view, and their labels get underlined access letters. Alt+O/D/E/P shortcuts are
 * registered while the view is loaded and removed on unload. The TerminPlatnosci unbound column is
 * filled per row from the underlying Dokument.
 */
using System;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;
using Desktop2;
using FakturaData;
using Desktop2.Properties;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using System.Windows.Input;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for RejestrPlatnosciView.xaml
    /// </summary>
    public partial class RejestrPlatnosciView : UserControl
    {
        /// <summary>
        /// Holds the Alt shortcuts for this view; filled in Loaded and emptied in Unloaded.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();

        public RejestrPlatnosciView()
        {
            InitializeComponent();
            // The leading underscore marks the first letter as the access key; for the PDF label
            // the helper places the marker on 'P' instead, matching the Alt+P shortcut below.
            AkceleratorHelper.PodkreslLitere(txtOdswiez, "_" + Properties.Resources.Odswiez);
            AkceleratorHelper.PodkreslLitere(txtDrukuj, "_" + Properties.Resources.Drukuj);
            AkceleratorHelper.PodkreslLitere(txtExcel, "_" + Properties.Resources.DokCollection_EksportDoExcel);
            AkceleratorHelper.PodkreslLitere(txtPdf, AkceleratorHelper.WstawAkcelerator(Properties.Resources.DokCollection_EksportDoPdf, 'P'));
            // Drukuj, Excel i PDF działają na siatce widoku: podgląd wydruku albo zapis do wskazanego pliku.
            btnDrukuj.Command = new DevExpress.Mvvm.DelegateCommand(() => tableView.ShowPrintPreviewDialog(Window.GetWindow(this)));
            // The export method is passed as the save action and runs only if the user confirms a
            // file name.
            btnExcel.Command = new DevExpress.Mvvm.DelegateCommand(() => Eksportuj("Excel (*.xlsx)|*.xlsx", tableView.ExportToXlsx));
            btnPdf.Command = new DevExpress.Mvvm.DelegateCommand(() => Eksportuj("PDF (*.pdf)|*.pdf", tableView.ExportToPdf));

            // Registering on Loaded and clearing on Unloaded keeps the shortcuts active only while
            // the view is in the visual tree, and a later reload registers them again.
            Loaded += (s, e) =>
            {   // wszystkie definiujemy tutaj
                // The refresh button's command is not assigned in this file, so the
                // null-conditional call simply does nothing when it is unset.
                _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => btnOdswiez.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => btnDrukuj.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.E, ModifierKeys.Alt, () => btnExcel.Command?.Execute(null));
                _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => btnPdf.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // Terminy płatności: tu ogranicz do TerminPlatnosci i tylko dla wierszy dokumentów
            if (e.Column.FieldName == "TerminPlatnosci" && e.IsGetData)
            {
                // ListSourceRowIndex indexes the bound source list rather than the sorted or
                // filtered grid row, which is why ItemsSource is read as an IList.
                var dokument = (Dokument)((System.Collections.IList)((GridControl)sender).ItemsSource)[e.ListSourceRowIndex];
                if ((dokument.TerminZaplaty) != null)
                {
                    if (dokument.TerminZaplaty.IloscDni > 0)
                    {
                        // The due date is the issue date plus the term's days; for example, 14
                        // days yields a date two weeks after issue.
                        DateTime terminPlatnosci = dokument.DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni);
                        e.Value = terminPlatnosci;

                    }
                    else
                    {
                        // A term with zero or negative days shows its name instead, so this column
                        // can hold either a date or text; without a term, the cell stays empty.
                        e.Value = dokument.TerminZaplaty.Name;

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
