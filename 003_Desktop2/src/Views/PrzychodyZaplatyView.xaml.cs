/*
 * Code-behind for a view that pairs the chart chartPrzychody with the grid view tableViewPrzychody
 * and handles four toolbar clicks: print preview of the chart, saving the chart as an image, and
 * exporting the grid to XLSX or CSV. The handlers share no state and can run in any order, and
 * each reads only the named controls created by InitializeComponent. Save handlers ask for a
 * target path first and stop on cancel. They then catch any exception from the export and show its
 * message as a warning whose caption names the action.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using Desktop2.Helpers;
using Microsoft.Win32;

namespace Desktop2.Views
{
    public partial class PrzychodyZaplatyView : UserControl
    {
        public PrzychodyZaplatyView()
        {
            InitializeComponent();
        }

        private void PrintChart_ItemClick(object sender, ItemClickEventArgs e)
        {
            try
            {
                chartPrzychody.ShowPrintPreviewDialog(Application.Current.MainWindow);
            }
            catch (Exception ex)
            {
                Komunikaty.Ostrzezenie("Nie udało się wydrukować wykresu:\n" + ex.Message, "Drukuj wykres", null);
            }
        }

        private void SaveChartImage_ItemClick(object sender, ItemClickEventArgs e)
        {
            // PNG comes first in the filter, so it is the preselected type; with AddExtension and
            // DefaultExt, a name typed without an extension, such as raport, gets .png appended.
            var dialog = new SaveFileDialog
            {
                AddExtension = true,
                Filter = "Obraz PNG (*.png)|*.png|Obraz JPEG (*.jpg)|*.jpg",
                DefaultExt = ".png",
                FileName = "wykres_przychody_zaplaty.png"
            };
            if (dialog.ShowDialog() != true)
                return;

            try
            {
                // Only the chosen path is passed here. The success message below is reached only
                // if this call returns without throwing.
                chartPrzychody.ExportToImage(dialog.FileName);
                Komunikaty.Informacja("Wykres zapisano do pliku:\n" + dialog.FileName, "Zapisz jako obraz", null);
            }
            catch (Exception ex)
            {
                Komunikaty.Ostrzezenie("Nie udało się zapisać wykresu:\n" + ex.Message, "Zapisz jako obraz", null);
            }
        }

        private void ExportToXlsx_ItemClick(object sender, ItemClickEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                Filter = "Plik Excel (*.xlsx)|*.xlsx",
                DefaultExt = ".xlsx",
                FileName = "przychody_zaplaty.xlsx"
            };
            if (dialog.ShowDialog() != true)
                return;

            try
            {
                tableViewPrzychody.ExportToXlsx(dialog.FileName);
            }
            catch (Exception ex)
            {
                Komunikaty.Ostrzezenie("Nie udało się wyeksportować zestawienia:\n" + ex.Message, "Eksport XLSX", null);
            }
        }

        private void ExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
        {
            var dialog = new SaveFileDialog
            {
                Filter = "Plik CSV (*.csv)|*.csv",
                DefaultExt = ".csv",
                FileName = "przychody_zaplaty.csv"
            };
            if (dialog.ShowDialog() != true)
                return;

            try
            {
                tableViewPrzychody.ExportToCsv(dialog.FileName);
            }
            catch (Exception ex)
            {
                Komunikaty.Ostrzezenie("Nie udało się wyeksportować zestawienia:\n" + ex.Message, "Eksport CSV", null);
            }
        }
    }
}
