/*
 * Fills a printable A4 tax-payment slip that carries the same form twice, once in the upper half
 * of the page and once in the lower half. The caller sets the string properties, and the
 * BeforePrint handler copies each one into both matching labels, replacing the sample text placed
 * there in the designer.
 */
using System.ComponentModel;
namespace Desktop2.Reports
{
    public partial class PrzelewUSReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Each property feeds exactly two labels, one in each copy of the form.
        /// </summary>
        public string NazwaUrzedu { get; set; }
        public string NumerKontaUrzedu { get; set; }
        public string Kwota { get; set; }
        public string NumerKonta { get; set; }
        public string NazwaPodatnika { get; set; }
        public string Adres { get; set; }
        public string IdentyfikatorText { get; set; }
        public string TypIdentyfikatora { get; set; }
        public string RokText { get; set; }
        public string TypOkresu { get; set; }
        public string Okres { get; set; }   
        public string SymbolFormularza { get; set; }
        public string IdentyfikacjaZobText { get; set; }
        
        public PrzelewUSReport()
        {
            InitializeComponent();
        }


        /// <summary>
        /// InitializeComponent wires this handler to BeforePrint, so values set after construction
        /// but before printing or preview are the ones shown. Labels get the property value even
        /// when it was left unset, so sample text never survives.
        /// </summary>
        private void PrzelewUSReport_BeforePrint(object sender, CancelEventArgs e)
        {
            nazwaUrzedu.Text = NazwaUrzedu;
            numerKonta.Text = NumerKontaUrzedu;
            kwota.Text = Kwota;
            numerKontaWplacajacego.Text = NumerKonta;
            NazwaFirmy.Text = NazwaPodatnika;
            adres.Text = Adres;
            Identyfikator.Text = IdentyfikatorText;
            typIdentyfikatora.Text = TypIdentyfikatora;
            Rok.Text = RokText;
            typOkresu.Text = TypOkresu;
            numerOkresu.Text = Okres;
            symbolFormularza.Text = SymbolFormularza;
            IdentyfikacjaZob.Text = IdentyfikacjaZobText;

            // These labels form the lower copy, placed 1030.217 tenths of a millimetre below their
            // counterparts, for example 185 becomes 1215.217.
            xrLabel2.Text= NazwaUrzedu;
            xrLabel3.Text= NumerKontaUrzedu;
            xrLabel4.Text= Kwota;
            xrLabel5.Text= NumerKonta;
            xrLabel6.Text= NazwaPodatnika;
            xrLabel7.Text= Adres;
            xrLabel8.Text= IdentyfikatorText;
            xrLabel9.Text= TypIdentyfikatora;
            xrLabel10.Text= RokText;
            xrLabel11.Text= TypOkresu;
            xrLabel12.Text= Okres;
            xrLabel13.Text= SymbolFormularza;
            xrLabel14.Text= IdentyfikacjaZobText;
        }
    }
}
