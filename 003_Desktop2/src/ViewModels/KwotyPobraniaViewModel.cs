/*
 * Prepares sticker labels showing one collect-on-delivery amount, both as digits and in words
 * (Slownie), and sends them to a report preview. Changing KwotaPobrania raises a change for
 * Slownie, because that text is computed on every read.
 */
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Naklejki z kwotami pobrania - etykiety z kwota liczbami i slownie.
    /// </summary>
    public class KwotyPobraniaViewModel
    {
        public static KwotyPobraniaViewModel Create()
        {
            return ViewModelSource.Create(() => new KwotyPobraniaViewModel());
        }

        protected KwotyPobraniaViewModel()
        {
            // The defaults of 2 columns × 4 rows give exactly 8 labels, one full page.
            LiczbaEtykiet = 8;
            Kolumny = 2;
            WierszeNaStrone = 4;
        }

        public virtual decimal KwotaPobrania { get; set; }
        public virtual int LiczbaEtykiet { get; set; }
        public virtual int Kolumny { get; set; }
        public virtual int WierszeNaStrone { get; set; }

        public string Slownie
        {
            get { return Calculations.KwotaSlownie(KwotaPobrania, "PLN"); }
        }

        /// <summary>
        /// Called by the POCO runtime after the KwotaPobrania setter. Without it, a bound Slownie
        /// would show a stale amount.
        /// </summary>
        protected void OnKwotaPobraniaChanged()
        {
            this.RaisePropertyChanged(x => x.Slownie);
        }

        public void Drukuj()
        {
            // A count below 1 ends the call without a preview or any message.
            if (LiczbaEtykiet < 1 || Kolumny < 1 || WierszeNaStrone < 1)
            {
                return;
            }

            var raport = new KwotyPobraniaReport(
                string.Format("{0:n2} zł", KwotaPobrania),
                Slownie,
                LiczbaEtykiet,
                Kolumny,
                WierszeNaStrone);

            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, raport);
        }
    }
}
