/*
 * Builds a printable debit note from a NotaObciazeniowa object: before printing, it widens the
 * full-width controls to the printable area and writes the summed item amounts in words.
 */
namespace Desktop2.Reports.NotaObciazeniowa
{
    using System.ComponentModel;
    using System.Linq;
    using Desktop2.ViewModels;

    public partial class NotaObciazeniowaReport : DevExpress.XtraReports.UI.XtraReport
    {
        public NotaObciazeniowaReport()
        {
            InitializeComponent();
        }

        private void NotaObciazeniowaReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // Printable width is the page width minus the left and right margins; the designer
            // margins of 18 and 14 take 32 off.
            artykul.WidthF = PageWidth - Margins.Left - Margins.Right;
            xrTable1.WidthF = PageWidth - Margins.Left - Margins.Right;
            xrTable2.WidthF = PageWidth - Margins.Left - Margins.Right;
            konto.WidthF = PageWidth - Margins.Left - Margins.Right;
            slownie.WidthF = PageWidth - Margins.Left - Margins.Right;

            // Without a NotaObciazeniowa instance that has items, slownie keeps its bare designer
            // label.
            if (DataSource is DevExpress.DataAccess.ObjectBinding.ObjectDataSource ods && ods.DataSource is FakturaData.NotaObciazeniowa nota && nota.Pozycje != null)
            {
                var suma = nota.Pozycje.Sum(p => p.Kwota);
                slownie.Text = "Kwota słownie: " + Calculations.KwotaSlownie(suma, "zł");
            }
        }
    }
}
