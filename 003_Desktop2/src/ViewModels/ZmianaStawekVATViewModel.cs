/*
 * Builds a preview of new prices for goods when their VAT rate moves from one rate to another. The
 * view sets BiezacaID, DocelowaID, PoziomCenowy and MetodaZmiany and runs StawkaChangeCommand.
 * StawkaChange then loads the non-service goods that have the current rate and makes one
 * TowaryZmiana row per good, holding its present prices at the chosen level and, when a target
 * rate is set, the new prices. It publishes the rows as a new TowaryZmiana collection.
 */
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using System.Windows.Input;


namespace Desktop2.ViewModels
{
    /// <summary>
    /// One preview row: the Act prices are the good's present net and gross at the chosen level,
    /// and the Bie prices are the computed ones, left at 0 when no target rate is chosen.
    /// </summary>
    public class TowaryZmiana
    {
        public int TowaryZmianaID { get; set; }
        public string TowarName { get; set; }
        public string Symbol { get; set; }
        public int TowarID { get; set; }
        public decimal ActNetto { get; set; }
        public decimal ActBrutto { get; set; }
        public decimal BieNetto { get; set; }
        public decimal BieBrutto { get; set; }
    }

    [POCOViewModel]
    public class ZmianaStawekVATViewModel : ViewModelBase
    {
        public ZmianaStawekVATViewModel()
        {
            PoziomCenowy = 1;
            // Defaults to the first method, the net-to-gross one.
            MetodaZmiany = MetodyZmiany.First();
            SelectedTowary = new ObservableCollection<TowaryZmiana>();
            
        }
        /// <summary>
        /// Each read opens its own FakturaDBContext and returns a new collection of all rates.
        /// </summary>
        public ObservableCollection<StawkaVAT> StawkiVAT
        {
            get
            {
                List<StawkaVAT> stawki = new List<StawkaVAT>();
                using (FakturaDBContext dbContext = new FakturaDBContext())
                {
                    stawki = dbContext.StawkiVAT.ToList();
                }
                return new ObservableCollection<StawkaVAT>(stawki);
            }
        }
        public int BiezacaID { get; set; }
        public int DocelowaID { get; set; }
        public ObservableCollection<string> MetodyZmiany
        {
            get
            {
                var metodyZmiany = new ObservableCollection<string>(
                new List<string>
                {
                    "Oblicz cenę brutto na podstawie ceny netto (cena netto + stawka VAT = cena brutto)",
                    "Oblicz cenę netto na podstawie ceny brutto (cena brutto - stawka VAT = cena netto)"
                });
                return metodyZmiany;
            }
        }
        public string MetodaZmiany { get; set; }
        public ObservableCollection<PoziomCenowy> PoziomyCenowe
        {
            get
            {
                List<PoziomCenowy> poziomyCenowe = new List<PoziomCenowy>();
                using (FakturaDBContext dbContext = new FakturaDBContext())
                {
                    poziomyCenowe = dbContext.PoziomyCenowe.ToList();
                }
                return new ObservableCollection<PoziomCenowy>(poziomyCenowe);
            }
        }
        public int PoziomCenowy { get; set; }
        public ObservableCollection<Towar> Towary { get; set; }

        ICommand _StawkaChangeCommand;
        public ICommand StawkaChangeCommand
        {
            get
            {
                // Created once on first read and reused afterwards.
                _StawkaChangeCommand = _StawkaChangeCommand ?? new DelegateCommand(StawkaChange);
                return _StawkaChangeCommand;
            }
        }

        public ObservableCollection<TowaryZmiana> TowaryZmiana { get; set; }
        public ObservableCollection<TowaryZmiana> SelectedTowary { get; set; }
        public virtual void StawkaChange()
{
    // A current rate, a price level and a method are all required; without them the previous
    // preview stays as it is.
    if (BiezacaID == 0 || PoziomCenowy == 0 || (MetodaZmiany == "" || MetodaZmiany == null)) return;
    List<Towar> towary = new List<Towar>();
    using (FakturaDBContext dbContext = new FakturaDBContext())
    {
        // Services are excluded, and only goods whose rate equals the current one are loaded.
        towary = dbContext.Towary.Where(x => x.TypTowaruEnum != TypTowaruEnum.Usluga && x.StawkaVATID == BiezacaID).ToList();
    }
    Towary = new ObservableCollection<Towar>(towary);
    TowaryZmiana = new ObservableCollection<TowaryZmiana>();
    foreach (Towar towar in Towary)
    {
        TowaryZmiana towarZmiana = new TowaryZmiana();
        towarZmiana.TowarID = towar.TowarID;
        towarZmiana.TowarName = towar.Name;
        towarZmiana.Symbol = towar.Symbol;

        // Levels 1 to 3 pick the A, B or C price; any other level leaves both present prices at 0.
        if (PoziomCenowy == 1)
        {
            towarZmiana.ActNetto = towar.CenaNettoA;
        }
        else if (PoziomCenowy == 2)
        {
            towarZmiana.ActNetto = towar.CenaNettoB;
        }
        else if (PoziomCenowy == 3)
        {
            towarZmiana.ActNetto = towar.CenaNettoC;
        }
        
            
        if (PoziomCenowy == 1)
        {
            towarZmiana.ActBrutto = towar.CenaBruttoA;
        }
        else if (PoziomCenowy == 2)
        {
            towarZmiana.ActBrutto = towar.CenaBruttoB;
        }
        else if (PoziomCenowy == 3)
        {
            towarZmiana.ActBrutto = towar.CenaBruttoC;
        }
        if (DocelowaID != 0 )
        {
            var docelowaStawka = StawkiVAT.Where(x => x.StawkaVATID == DocelowaID).FirstOrDefault();
            if (docelowaStawka == null) return;
            // The branch is chosen by exact text match with the first MetodyZmiany entry, and any
            // other text takes the net-from-gross branch, so both strings must be changed
            // together.
            if (MetodaZmiany == "Oblicz cenę brutto na podstawie ceny netto (cena netto + stawka VAT = cena brutto)")
            {
                // Net stays the same and gross is net plus net times the rate over 100, e.g. 100
                // at 23 gives 123.
                towarZmiana.BieBrutto = towarZmiana.ActNetto + (towarZmiana.ActNetto * Convert.ToDecimal(docelowaStawka.Wartosc / 100d));
                towarZmiana.BieNetto = towarZmiana.ActNetto;
            }
            else
            {
                // Gross stays the same and net is gross divided by one plus the rate, as the change
                // itself computes it, e.g. 216 at 8 gives 200.
                towarZmiana.BieNetto = towarZmiana.ActBrutto / (1 + Convert.ToDecimal(docelowaStawka.Wartosc / 100d));
                towarZmiana.BieBrutto = towarZmiana.ActBrutto;
            }
        }
        this.TowaryZmiana.Add(towarZmiana);
    }
    // TowaryZmiana is a plain property, so the change is raised by hand for bindings to pick up
    // the new collection.
    this.RaisePropertyChanged(nameof(TowaryZmiana));
}
    }
}
