/*
 * Edits a single UmowaKupnaSprzedazy record and prints it as a sale-purchase contract. New records
 * start with the first Podatnik found, the current time and Zaplacono set to true. Lookups expose
 * Kotrahenci and Podatnicy, and a details collection holds the PozycjeUmowy rows tied to this
 * contract by UmowaKupnaSprzedazyId. DrukujUmoweCommand first runs Sprawdzenie, which stops at the
 * first missing field or at an empty item list and shows a message. Only when every check passes
 * does it fill UmowaKupnaReport with Entity and open a print preview.
 */
using System;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Reports;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>Podgląd.</summary>
    public class UmowaKupnaSprzedazyViewModel : SingleObjectViewModel<UmowaKupnaSprzedazy, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>Metoda wytwórcza.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        /// <returns>Widok modelu.</returns>
        public static UmowaKupnaSprzedazyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new UmowaKupnaSprzedazyViewModel(unitOfWorkFactory));
        }

        /// <summary>Konstruktor.</summary>
        /// <param name="unitOfWorkFactory">Źródło bazy dancyh.</param>
        protected UmowaKupnaSprzedazyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UmowyKupnaSprzedazy, x => x.Podpis)
        {
        }

        /// <summary>Lookup.</summary>
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci
        {
            get
            {
                return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci);
            }
        }

        /// <summary>Lookup.</summary>
        public IEntitiesViewModel<Podatnik> LookUpPodatnicy
        {
            get
            {
                return GetLookUpEntitiesViewModel(x => x.LookUpPodatnicy, x => x.Podatnicy);
            }
        }

        /// <summary>Usługi i towary.</summary>
        public CollectionViewModel<PozycjaUmowy, int, IFakturaDBContextUnitOfWork> UmowaKupnaSprzedazyPozycjeDetails
        {
            get
            {
                // Rows are the PozycjeUmowy whose UmowaKupnaSprzedazyId equals this entity's key,
                // and the setter lambda is how that key is written into a row; the last argument
                // is passed as null.
                return GetDetailsCollectionViewModel(x => x.UmowaKupnaSprzedazyPozycjeDetails, x => x.PozycjeUmowy, x => x.UmowaKupnaSprzedazyId, (x, key) => x.UmowaKupnaSprzedazyId = key, null);
            }
        }

        /// <summary>Tworzenie nowego od razu wypełnia podatnika.</summary>
        /// <returns></returns>
        protected override UmowaKupnaSprzedazy CreateEntity()
        {
            UmowaKupnaSprzedazy umowa = base.CreateEntity();

            // Takes the first Podatnik with no ordering, so with several taxpayers the pick
            // depends on query order; with none, PodatnikID keeps the value the base created.
            var p = UnitOfWork.Podatnicy.FirstOrDefault();

            if (p != null)
            {
                umowa.PodatnikID = p.PodatnikID;
            }

            umowa.DataZawarciaUmowy = DateTime.Now;
            umowa.Zaplacono = true;

            return umowa;
        }

        private bool Sprawdzenie()
        {
            // Role labels swap on PodatnikJestSprzedajacym: when true the taxpayer is called the
            // seller (sprzedawcy) and the other side the buyer (kupującego), and the reverse
            // otherwise.
            var wystawiajacy = Entity.PodatnikJestSprzedajacym ? "sprzedawcy" : "kupującego";
            var drugaStrona = Entity.PodatnikJestSprzedajacym ? "kupującego" : "sprzedawcy";

            // When a navigation property is null, that party is read by its foreign key instead,
            // so an entity without loaded references can still be checked.
            var pwistawiajacy = Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault(x => x.PodatnikID == Entity.PodatnikID);
            var pdrugaStrona = Entity.Kotrahent ?? UnitOfWork.Kotrahenci.FirstOrDefault(x => x.KotrahentID == Entity.KotrahentID);

            // Wystawiajacy dane

            if (pwistawiajacy == null || string.IsNullOrWhiteSpace(pwistawiajacy.Name))
                return Blad($"Proszę podać nazwę {wystawiajacy}.");

            // Null was ruled out above, so fields are read directly; checks run in order and
            // return at the first failure, so only one message is shown per attempt.
            if (string.IsNullOrWhiteSpace(pwistawiajacy.Adress))
                return Blad($"Proszę podać adres {wystawiajacy}.");

            if (string.IsNullOrWhiteSpace(pwistawiajacy.Code))
                return Blad($"Proszę podać kod pocztowy {wystawiajacy}.");

            if (string.IsNullOrWhiteSpace(pwistawiajacy.City))
                return Blad($"Proszę podać miejscowość {wystawiajacy}.");

            if (string.IsNullOrWhiteSpace(pwistawiajacy.NIP))
                return Blad($"Proszę podać NIP {wystawiajacy}.");

            // Druga strona dane

            if (pdrugaStrona == null || string.IsNullOrWhiteSpace(pdrugaStrona.Name))
                return Blad($"Proszę podać nazwę {drugaStrona}.");

            // The other side is checked for its ID card number and PeselOrNIP instead of NIP.
            if (string.IsNullOrWhiteSpace(pdrugaStrona.Adress))
                return Blad($"Proszę podać adres {drugaStrona}.");

            if (string.IsNullOrWhiteSpace(pdrugaStrona.Code))
                return Blad($"Proszę podać kod pocztowy {drugaStrona}.");

            if (string.IsNullOrWhiteSpace(pdrugaStrona.City))
                return Blad($"Proszę podać miejscowość {drugaStrona}.");

            if (string.IsNullOrWhiteSpace(pdrugaStrona.SeriaINrDowodu))
                return Blad($"Proszę podać numer dowodu {drugaStrona}.");

            if (string.IsNullOrWhiteSpace(pdrugaStrona.PeselOrNIP))
                return Blad($"Proszę podać PESEL {drugaStrona}.");

            // Dokumenty

            if (UmowaKupnaSprzedazyPozycjeDetails.Entities == null || UmowaKupnaSprzedazyPozycjeDetails.Entities.Count == 0)
                return Blad("Proszę dodać dokumenty do listy.");

            return true;
        }

        /// <summary>
        /// Shows the message with the contract title as caption and returns false, so each failed
        /// check can be written as a single return Blad(...).
        /// </summary>
        private static bool Blad(string komunikat)
        {
            Helpers.Komunikaty.Informacja(komunikat, "Umowa kupna - sprzedaży");
            return false;
        }

        /// <summary>Komenda.</summary>
        public System.Windows.Input.ICommand DrukujUmoweCommand
        {
            get
            {
                // Created on first read; every later read returns the same command instance.
                if (_DrukujUmoweCommand == null)
                {
                    _DrukujUmoweCommand = new DelegateCommand(DrukujUmowe);
                }

                return _DrukujUmoweCommand;
            }
        }
        private System.Windows.Input.ICommand _DrukujUmoweCommand;
        private void DrukujUmowe()
        {
            // Nothing is printed unless every field check passes.
            if (!Sprawdzenie())
            {
                return;
            }

            // The report's data source gets Entity itself, so the preview shows the current
            // in-memory values.
            var report = new UmowaKupnaReport();
            (report.DataSource as ObjectDataSource).DataSource = Entity;

            PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }
    }
}
