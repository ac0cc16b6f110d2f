/*
 * Builds a posting book from the Kotrahent list. Each time entities are loaded, every contractor
 * becomes one editable row in Pozycje, holding addressee and place text. The user ticks rows, can
 * number them with GenerujNumery, and prints them with Drukuj. Both actions act only on ticked
 * rows, in list order, and show a resource message when none are ticked. Drukuj splits amounts and
 * mass into whole and fractional text for separate report columns. The Priorytet flag fills empty
 * remarks when printing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Pozycja ksiazki nadawczej
    /// </summary>
    public class KsiazkaNadawczaPozycja
    {
        /// <summary>
        /// Only rows with this flag set are printed and numbered.
        /// </summary>
        public bool Wybrana { get; set; }
        public string? Adresat { get; set; }
        public string? Miejsce { get; set; }
        public decimal? Wartosc { get; set; }
        public decimal? MasaKg { get; set; }
        public decimal? KwotaPobrania { get; set; }
        public string? Uwagi { get; set; }
        public string? NrNadawczy { get; set; }
        public decimal? Oplata { get; set; }
    }

    /// <summary>
    /// Ksiazka nadawcza przesylek pocztowych. Na tym samym ekranie:
    /// lista wyboru przesylek (kontrahenci),
    /// edycja zaznaczonych pozycji oraz nadawanie numerow polecen.
    /// </summary>
    public class KsiazkaNadawczaViewModel : CollectionViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        public static KsiazkaNadawczaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            // ViewModelSource builds the runtime POCO subclass, so the virtual properties raise
            // change notifications.
            return ViewModelSource.Create(() => new KsiazkaNadawczaViewModel(unitOfWorkFactory));
        }

        protected KsiazkaNadawczaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci)
        {
            // Starts empty so that both actions see zero ticked rows until entities arrive.
            Pozycje = new ObservableCollection<KsiazkaNadawczaPozycja>();
        }

        public virtual ObservableCollection<KsiazkaNadawczaPozycja> Pozycje { get; set; }
        /// <summary>
        /// Applies to every printed row whose own Uwagi is blank.
        /// </summary>
        public virtual bool Priorytet { get; set; }

        /// <summary>
        /// Rebuilds all rows from scratch, so ticks, numbers and edits made earlier are dropped on
        /// each reload.
        /// </summary>
        protected override void OnEntitiesAssigned(Func<Kotrahent>? getSelectedEntityCallback)
        {
            base.OnEntitiesAssigned(getSelectedEntityCallback);

            var pozycje = new ObservableCollection<KsiazkaNadawczaPozycja>();
            foreach (var kotrahent in Entities)
            {
                // A blank Adress gives just the Name. A null Code or City becomes empty and Trim
                // drops the leftover space, so a City alone gives no leading blank.
                pozycje.Add(new KsiazkaNadawczaPozycja
                {
                    Adresat = string.IsNullOrWhiteSpace(kotrahent.Adress)
                        ? kotrahent.Name
                        : kotrahent.Name + ", " + kotrahent.Adress,
                    Miejsce = ((kotrahent.Code ?? string.Empty) + " " + (kotrahent.City ?? string.Empty)).Trim()
                });
            }
            // Replaces the whole collection in one assignment, so the view gets a single property
            // change instead of one per row.
            Pozycje = pozycje;
        }

        /// <summary>
        /// Whole złoty part as text, truncated toward zero: 12.34 gives "12". Null or zero gives an
        /// empty cell.
        /// </summary>
        static string CzescZl(decimal? kwota)
        {
            if (!kwota.HasValue || kwota.Value == 0) return string.Empty;
            return ((long)kwota.Value).ToString();
        }

        /// <summary>
        /// Two-digit grosze part: 12.34 gives 0.34 * 100 = 34, so "34", and 12.05 gives "05". Null
        /// or zero gives an empty cell, like CzescZl.
        /// </summary>
        static string CzescGr(decimal? kwota)
        {
            if (!kwota.HasValue || kwota.Value == 0) return string.Empty;
            return ((int)Math.Round((kwota.Value - (long)kwota.Value) * 100)).ToString("00");
        }

        public void Drukuj()
        {
            var zaznaczone = Pozycje.Where(x => x.Wybrana).ToList();

            if (zaznaczone.Count == 0)
            {
                this.GetRequiredService<IMessageBoxService>().ShowMessage(Desktop2.Properties.Resources.KsiazkaNadawcza_ZaznaczPrzesylkiDoWydruku);
                return;
            }

            var wiersze = new List<KsiazkaNadawczaWiersz>();
            // Numbering counts ticked rows only, starting at 1.
            int lp = 0;
            foreach (KsiazkaNadawczaPozycja p in zaznaczone)
            {
                lp++;
                string masaKilogramy = string.Empty;
                string masaGramy = string.Empty;

                // Splits kilograms into whole kg and grams: 2.5 gives "2" and 500. For 3.0 the
                // grams are 0, so the grams cell stays empty.
                if (p.MasaKg.HasValue && p.MasaKg.Value != 0)
                {
                    masaKilogramy = ((long)p.MasaKg.Value).ToString();
                    int gramy = (int)Math.Round((p.MasaKg.Value - (long)p.MasaKg.Value) * 1000);
                    if (gramy > 0) masaGramy = gramy.ToString();
                }

                // A non-blank Uwagi wins. Otherwise "PRIORYTET" is printed when the flag is set,
                // or nothing.
                wiersze.Add(new KsiazkaNadawczaWiersz
                {
                    Lp = lp.ToString(),
                    Adresat = p.Adresat,
                    Miejsce = p.Miejsce,
                    WartoscZl = CzescZl(p.Wartosc),
                    WartoscGr = CzescGr(p.Wartosc),
                    MasaKg = masaKilogramy,
                    MasaG = masaGramy,
                    KwotaZl = CzescZl(p.KwotaPobrania),
                    KwotaGr = CzescGr(p.KwotaPobrania),
                    Uwagi = !string.IsNullOrWhiteSpace(p.Uwagi) ? p.Uwagi : (Priorytet ? "PRIORYTET" : string.Empty),
                    NrNadawczy = p.NrNadawczy,
                    OplataZl = CzescZl(p.Oplata),
                    OplataGr = CzescGr(p.Oplata)
                });
            }

            var raport = new KsiazkaNadawczaReport(wiersze);
            // Shows a preview owned by the main window instead of printing directly.
            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, raport);
        }

        /// <summary>
        /// Nadaje kolejne numery poleceniom na zaznaczonych przesylkach, od numeru
        /// podanego w pierwszej zaznaczonej przesylce (prefiks + ciag cyfr).
        /// </summary>
        public void GenerujNumery()
        {
            var zaznaczone = Pozycje.Where(x => x.Wybrana).ToList();

            if (zaznaczone.Count == 0)
            {
                this.GetRequiredService<IMessageBoxService>().ShowMessage(Desktop2.Properties.Resources.KsiazkaNadawcza_ZaznaczPrzesylkiNumerStartowy);
                return;
            }

            // The first ticked row holds the start number. A null entry is treated as empty and
            // fails the parse below.
            var numer = (zaznaczone[0].NrNadawczy ?? "").Trim();

            // Prefiks + koncowy ciag cyfr
            int i = numer.Length;
            while (i > 0 && char.IsDigit(numer[i - 1])) i--;
            // For "RR0099" the scan stops after "RR", giving prefix "RR" and digits "0099". With
            // no trailing digits the digit text is empty and TryParse fails.
            var prefiks = numer.Substring(0, i);
            var cyfryTekst = numer.Substring(i);

            if (!long.TryParse(cyfryTekst, out long aktualny))
            {
                this.GetRequiredService<IMessageBoxService>().ShowMessage(Desktop2.Properties.Resources.KsiazkaNadawcza_WpiszNumerStartowy);
                return;
            }

            // Keeps leading zeros: width 4 gives the format "0000". It is only a minimum, so 9999
            // is followed by "10000".
            int szerokoscCyfr = cyfryTekst.Length;

            foreach (KsiazkaNadawczaPozycja pozycja in zaznaczone)
            {
                // Continuing the example, three rows get RR0099, RR0100 and RR0101. The first row
                // keeps its own number.
                pozycja.NrNadawczy = prefiks + aktualny.ToString(new string('0', szerokoscCyfr));
                aktualny++;
            }

            // Wymuszenie odswiezenia siatki - elementy listy nie zmieniaja referencji
            var odswiezone = Pozycje.ToList();
            // Clear raises a reset, and re-adding in the same order makes the grid read the new
            // NrNadawczy values.
            Pozycje.Clear();
            foreach (var p in odswiezone) Pozycje.Add(p);
        }
    }
}
