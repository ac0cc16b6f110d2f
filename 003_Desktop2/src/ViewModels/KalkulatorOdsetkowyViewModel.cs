/*
 * Calculates the amount still due and simple interest on a late payment, using an annual rate per
 * liability type read from the database. The types are read once into Rodzaje on first access. The
 * constructor triggers that read to preselect the first type in Rodzaj. ZapiszStawki writes edited
 * rates from that cached list back to the database and then reruns Calculate, which
 * CalculateCommand also runs. The view model is also document content, so Zamknij can ask its
 * owner to close it.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Helpers;
using FakturaData;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
    public class KalkulatorOdsetkowyViewModel : ViewModelBase, IDocumentContent
    {
        public decimal Kwota { get; set; }
        public decimal Zaplacono { get; set; }
        public decimal DoZaplaty { get; set; }
        public DateTime TerminPlatnosci { get; set; }
        public DateTime DataUregulowania { get; set; }
        public decimal Odsetki { get; set; }
        public decimal Razem { get; set; }

        private ObservableCollection<TypZobowiazania> _rodzaje;
        /// <summary>
        /// The list is loaded once per instance and reused afterwards. The context is disposed
        /// after loading, so edits to items change only these in-memory objects until ZapiszStawki
        /// copies them back. An empty table gives an empty, non-null collection.
        /// </summary>
        public ObservableCollection<TypZobowiazania> Rodzaje
        {
            get
            {
                if (_rodzaje == null)
                {
                    using (var ctx = new FakturaDBContext())
                    {
                        _rodzaje = new ObservableCollection<TypZobowiazania>();

                        foreach (var z in ctx.TypyZobowiazania)
                        {
                            _rodzaje.Add(z);
                        }
                    }
                }
                return _rodzaje;

            }
        }
        public int Rodzaj { get; set; }

        public virtual string StatusStawek { get; set; }

        public void Zamknij()
        {
            if (DocumentOwner != null)
                DocumentOwner.Close(this, true);
        }

        protected IDocumentOwner DocumentOwner { get; private set; }
        object IDocumentContent.Title { get { return null; } }
        void IDocumentContent.OnClose(CancelEventArgs e) { }
        void IDocumentContent.OnDestroy() { }
        IDocumentOwner IDocumentContent.DocumentOwner
        {
            get { return DocumentOwner; }
            set { DocumentOwner = value; }
        }

        /// <summary>
        /// Zapis stawek do bazy
        /// </summary>
        public void ZapiszStawki()
        {
            try
            {
                using (var ctx = new FakturaDBContext())
                {
                    // Each cached type is looked up by id in a fresh context. Ids no longer in the
                    // database are skipped without notice, and only Wartosc is copied.
                    foreach (var edytowany in Rodzaje)
                    {
                        var target = ctx.TypyZobowiazania.FirstOrDefault(x => x.TypZobowiazaniaId == edytowany.TypZobowiazaniaId);
                        if (target != null)
                            target.Wartosc = edytowany.Wartosc;
                    }
                    ctx.SaveChanges();
                }
                StatusStawek = "Zapisano";
                Calculate(); // przelicz odsetki z nowymi stawkami
            }
            catch (Exception ex)
            {
                // Any failure, including one from SaveChanges or from the recalculation, is
                // reported through StatusStawek instead of being thrown.
                StatusStawek = "Błąd zapisu: " + ex.Message;
            }
        }

        public KalkulatorOdsetkowyViewModel()
        {
            TerminPlatnosci = DateTime.Now;
            DataUregulowania = DateTime.Now;
            var t = Rodzaje.FirstOrDefault();
            if (t != null)
                Rodzaj = t.TypZobowiazaniaId;
            // Rodzaj is a plain auto-property, so the change is announced by hand. With no types
            // Rodzaj stays 0, and Calculate then finds no rate.
            RaisePropertyChanged(nameof(Rodzaj));
        }

        private ICommand _NotaOdsetkowaCommand;
        public ICommand NotaOdsetkowaCommand
        {
            get
            {
                if (_NotaOdsetkowaCommand == null)
                    _NotaOdsetkowaCommand = new DelegateCommand(() =>
                    {
                        Messenger.Default.Send<string>("NotaOdsetkowaCollectionView", "ShowNotaOdsetkowa");
                    });
                return _NotaOdsetkowaCommand;
            }
        }

        private ICommand _CalculateCommand;
        public ICommand CalculateCommand
        {
            get
            {
                if (_CalculateCommand == null)
                    _CalculateCommand = new DelegateCommand(Calculate);
                return _CalculateCommand;
            }
        }

        private void Calculate()
        {
            // When Kwota is zero nothing is recomputed, and every result field keeps its previous
            // value.
            if (Kwota != 0)
            {
                decimal doZaplaty = 0;
                Kwota = doZaplaty = Kwota;
                // Paying the full amount or more gives 0 due. For example, Kwota 500 and Zaplacono
                // 200 give DoZaplaty 300.
                if (Zaplacono != 0)
                {
                    if (Zaplacono < Kwota)
                        doZaplaty = Kwota - Zaplacono;
                    else
                        doZaplaty = 0;
                }
                DoZaplaty = doZaplaty;
                RaisePropertyChanged(nameof(DoZaplaty));

                // Interest is recalculated only when settlement is later than the due date.
                // Otherwise Odsetki and Razem keep their earlier values.
                if (TerminPlatnosci < DataUregulowania)
                {
                    // TotalDays keeps fractions of a day, because both dates start as
                    // DateTime.Now, which includes the time of day.
                    var ile = (DataUregulowania - TerminPlatnosci).TotalDays;

                    var zobowiazanie = Rodzaje.Where(x => x.TypZobowiazaniaId == Rodzaj).FirstOrDefault();
                    decimal wartoscOdsetek = 0;
                    if (zobowiazanie != null)
                        wartoscOdsetek = Convert.ToDecimal(zobowiazanie.Wartosc);
                    // Simple interest on an actual/365 basis, with Wartosc as an annual
                    // percentage. DoZaplaty 1000, a rate of 10 and 73 days give 1000 × 0.10 × 73 /
                    // 365 = 20, so Razem is 1020. When no type matches Rodzaj, the rate is 0 and
                    // interest is zero.
                    Odsetki = DoZaplaty * (wartoscOdsetek / 100) * Convert.ToDecimal(ile) / 365;
                    Razem = DoZaplaty + Odsetki;
                    RaisePropertiesChanged(nameof(Odsetki), nameof(Razem));
                }
            }
        }
    }
}
