/*
 * Code-behind for a grid of DokumentKasowy rows. The three export menu handlers all call one
 * routine, which finds the table view by name, asks for a target file, then writes the grid as
 * XLSX, PDF or CSV. The constructor registers for a plain string message that selects all grid
 * rows. An unbound icon column asks for each row's picture, which is chosen by the row's
 * TypyDokumentowEnum.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using FakturaData;

namespace Desktop2.Views
{
    /// <summary>
    /// Interaction logic for DokumentKasowyCollectionView.xaml
    /// </summary>
    public partial class DokumentKasowyCollectionView : UserControl
    {
        private enum ExportFormat
        {
            Xlsx,
            Pdf,
            Csv
        }

        private void ExportToXlsx_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Xlsx);
        }

        private void ExportToPdf_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Pdf);
        }

        private void ExportToCsv_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            ExportToFile(ExportFormat.Csv);
        }

        private void ExportToFile(ExportFormat format)
        {
            // The view is looked up by its XAML name at export time; if no element of that name
            // exists, the export ends without a message.
            var tableView = FindName("tableView") as TableView;
            if (tableView == null)
            {
                return;
            }

            // Filter and DefaultExt come from matching switches; Csv falls under the default arm,
            // so any value other than Xlsx or Pdf gets the CSV filter and extension.
            var sfd = new Microsoft.Win32.SaveFileDialog
            {
                Filter = format switch
                {
                    ExportFormat.Xlsx => "Excel Workbook (*.xlsx)|*.xlsx",
                    ExportFormat.Pdf => "PDF Document (*.pdf)|*.pdf",
                    _ => "CSV (Comma delimited) (*.csv)|*.csv"
                },
                AddExtension = true,
                DefaultExt = format switch
                {
                    ExportFormat.Xlsx => ".xlsx",
                    ExportFormat.Pdf => ".pdf",
                    _ => ".csv"
                }
            };

            // ShowDialog returns a nullable bool, so both cancel (false) and no result (null) end
            // the export before anything is written.
            if (sfd.ShowDialog() != true)
            {
                return;
            }

            switch (format)
            {
                case ExportFormat.Xlsx:
                    tableView.ExportToXlsx(sfd.FileName);
                    break;
                case ExportFormat.Pdf:
                    tableView.ExportToPdf(sfd.FileName);
                    break;
                case ExportFormat.Csv:
                    tableView.ExportToCsv(sfd.FileName);
                    break;
            }
        }

        private decimal Wplaty = (decimal)0.0, Wyplaty = (decimal)0.0, Saldo = (decimal)0.0;

        public DokumentKasowyCollectionView()
        {
            InitializeComponent();

            // ZaznaczWszystko sends this string as the message itself, with no token; it selects
            // every row of the grid.
            Messenger.Default.Register<string>(
                this,
                m => { if (m == "DokumentKasowyCollectionSelectAll") gridControlKasowe.SelectAll(); });
        }

        /// <summary>
        /// Only reads for the IconUnbound column are answered; other columns and writes are left to
        /// the grid.
        /// </summary>
        private void gridControl_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.Column.FieldName == "IconUnbound" && e.IsGetData)
            {
                // ListSourceRowIndex indexes the bound source list, not the on-screen order, so
                // icons stay with their documents after sorting or filtering. ItemsSource must be
                // an IList holding DokumentKasowy items.
                DokumentKasowy? document = (DokumentKasowy?)((System.Collections.IList)((GridControl)sender!).ItemsSource!)[e.ListSourceRowIndex];
                e.Value = GetImage(document!.TypDokumentu.TypyDokumentowEnum);
            }
        }

        /// <summary>
        /// Maps KP to the KP.png resource and KW to KW.png; any other type returns null and leaves
        /// the cell empty.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapFrame? GetImage(TypyDokumentowEnum typ)
        {
            Uri? uriImg = null;

            if (typ == TypyDokumentowEnum.KP)
            {
                uriImg = new Uri("pack://application:,,,/Icons/KP.png");
            }
            else if (typ == TypyDokumentowEnum.KW)
            {
                uriImg = new Uri("pack://application:,,,/Icons/KW.png");
            }

            if (uriImg == null)
            {
                return null;
            }

            // A new frame is created from the application pack resource on every call, so each row
            // request loads the image again.
            return System.Windows.Media.Imaging.BitmapFrame.Create(uriImg);
        }
    }
}
