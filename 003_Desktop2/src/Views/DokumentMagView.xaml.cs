/*
 * Edits a document whose grid rows are PozycjaDokumentuMag items. When a TowarID cell changes, the
 * matching product is loaded from FakturaDBContext. Its unit, net price and VAT rate go into
 * static properties and are then copied onto the edited row. The unbound columns WartoscNetto and
 * WartoscBrutto are computed for each row from Ilosc and the row's own price and rate methods, and
 * new rows start with Ilosc 1. A bar button picks a report class by the document type, binds the
 * view model's entity to it and opens a print preview.
 */
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;
using FakturaData;
using System.Linq;
using System.Windows.Controls;
using Desktop2.ViewModels;
using Desktop2.Reports;
using System.Windows;
using System;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Xpf.LayoutControl;
using Desktop2.Views.Common;
using DevExpress.Xpf.Bars;



namespace Desktop2.Views
{
/// <summary>
    /// Interaction logic for DokumentMagView.xaml
    /// </summary>
    public partial class DokumentMagView : UserControl
    {

        /// <summary>
        /// These are static, so every instance of the view shares them. They hold the values of the
        /// last product looked up and are overwritten on each TowarID change.
        /// </summary>
        public static long SelectedTowarID { get; set; }
        public static string Jednostka { get; set; }
        public static decimal CenaNetto { get; set; }
        public static string Stawka { get; set; }
        public static double StawkaWartosc { get; set; }
        

        public DokumentMagView()
        {
             InitializeComponent();
        }

        private void grid_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Only supplies values and ignores set requests, which makes both computed columns
            // read-only.
            if (!e.IsGetData) return;
            if (e.Column.FieldName != "WartoscNetto" && e.Column.FieldName != "WartoscBrutto") return;

            var pozycja = grid.GetRowByListIndex(e.ListSourceRowIndex) as PozycjaDokumentuMag;
            if (pozycja == null) return;

            // Quantity is read from the source field. Convert.ToDecimal turns a null into 0, so an
            // empty quantity shows a value of zero.
            decimal ilosc = Convert.ToDecimal(e.GetListSourceFieldValue("Ilosc"));
            decimal cenaNetto = pozycja.CenaNettoZMagazynu();
            double stawkaWartosc = pozycja.StawkaWartoscZMagazynu();

            if (e.Column.FieldName == "WartoscNetto")
                e.Value = ilosc * cenaNetto;

            // The rate is a percentage, divided by 100 as a double before conversion. For example,
            // a net price of 100, a rate of 23 and a quantity of 2 give (100 + 100 × 0.23) × 2 =
            // 246.
            if (e.Column.FieldName == "WartoscBrutto")
                e.Value = (cenaNetto + cenaNetto * Convert.ToDecimal(stawkaWartosc / 100)) * ilosc;
        }

        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {

            // Requires DataContext to be a DokumentMagViewModel whose Entity is a DokumentMag. The
            // direct cast throws otherwise.
            var context = (DokumentMagViewModel)this.DataContext;
            DokumentMag selectedObject = context.Entity as DokumentMag;

            XtraReport report;

            // Each document type maps to its own report; any type not listed here falls back to
            // MMMasterReport.
            if (selectedObject.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PW)
            {
                report = new PWMasterReport();
            }
            else if (selectedObject.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RW)
            {
                report = new RWMasterReport();
            }
            else if(selectedObject.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ || selectedObject.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ)
            {
                report = new WZPZMasterReport();
            }
            else
            {
                report = new MMMasterReport();
            }
            (report.DataSource as ObjectDataSource).DataSource = selectedObject;
            report.CreateDocument();

            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(Application.Current.MainWindow, report);
        }

        private void LookUpEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
        }


        // Zdarzenie odbierane po edycji komórki
        private void TableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Only a change of product triggers the lookup. Edits to other columns pass through
            // untouched.
            if (e.Column.FieldName == "TowarID")
            {

                // e.Cell.Value holds the newly entered ID.
                SelectedTowarID = Convert.ToInt64(e.Cell.Value);

                using (FakturaDBContext context = new FakturaDBContext())
                {
                    var towar = context.Towary.Where(x => x.TowarID == SelectedTowarID).FirstOrDefault();


                    // If no product has that ID, FirstOrDefault gives null. The handler then
                    // returns, leaving both the statics and the row unchanged.
                    if (towar == null) return;

                    // A missing unit or VAT rate yields a null name, and a missing rate value
                    // falls back to 0.
                    Jednostka = towar.JednostkaMiary?.Name;
                    CenaNetto = towar.CenaNettoA;
                    Stawka = towar.StawkaVAT?.Name;
                    StawkaWartosc = towar.StawkaVAT?.Wartosc ?? 0;
                    
                    
                }

                // Copying onto the row item itself makes the new unit, price and rate show up in
                // the row's other cells.
                var pozycja = grid.GetRow(e.RowHandle) as PozycjaDokumentuMag;
                if (pozycja != null)
                {
                    pozycja.JM = Jednostka;
                    pozycja.CenaNettoA = CenaNetto;
                    pozycja.StawkaVATNazwa = Stawka;
                    pozycja.StawkaVATWartosc = StawkaWartosc;

                }
            }



        }

        private void TableView_InitNewRow(object sender, InitNewRowEventArgs e)
        {
            // A default quantity of 1 means the computed value columns are non-zero as soon as a
            // product is chosen.
            grid.SetCellValue(e.RowHandle, "Ilosc", 1);
        }

    }
}
