/*
 * Lists payment methods (FormaPlatnosci) through the generic CollectionViewModel and adds two
 * operations that rewrite the table through a new unit of work and then call Refresh.
 * UstawDomyslna makes one row the only Domyslna, and UstawieniaDomyslne resets the table to
 * SlownikiDomyslne.FormyPlatnosci, keeping rows that are still referenced. The view model also
 * reloads when the "SlownikiZmienione" string message arrives, which FormaPlatnosciViewModel sends
 * after clearing other defaults. Instances are made through Create so that ViewModelSource builds
 * the POCO type.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class FormaPlatnosciCollectionViewModel : CollectionViewModel<FormaPlatnosci, int, IFakturaDBContextUnitOfWork>
    {
        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            // Komunikat SlownikiZmienione odswieza automatycznie okno tej listy.
            Messenger.Default.Register<string>(this, "SlownikiZmienione", x => Refresh());
        }

        /// <summary>
        /// Every row gets Domyslna set to whether its ID equals the target's, so the old default is
        /// cleared in the same SaveChanges. For example, rows 1 (default), 2 and 3 with target 3
        /// end as false, false, true.
        /// </summary>
        public void UstawDomyslna(FormaPlatnosci wiersz)
        {
            // Wspiera menu kontekstowe (wiersz) i komende paska (zaznaczony wiersz gridu)
            var cel = wiersz ?? SelectedEntity;
            if (cel == null)
                return;

            // A new unit of work carries the update. Refresh afterwards reloads the grid so it
            // shows the new flags.
            var uow = CreateUnitOfWork();
            int celId = cel.FormaPlatnosciID;
            foreach (var fp in uow.FormyPlatnosci.ToList())
                fp.Domyslna = (fp.FormaPlatnosciID == celId);
            uow.SaveChanges();

            // Swieze dane z bazy
            Refresh();
        }

        /// <summary>
        /// Enables the command when a row is passed or a grid row is selected, the same fallback
        /// UstawDomyslna uses.
        /// </summary>
        public bool CanUstawDomyslna(FormaPlatnosci wiersz)
        {
            return wiersz != null || SelectedEntity != null;
        }

        #region Przywroc ustawienia domyslne

        /// <summary>
        /// Pyta i po potwierdzeniu przywraca formy platnosci do domyslnej listy (SlownikiDomyslne).
        /// </summary>
        public void UstawieniaDomyslne()
        {
            // Any answer other than Yes returns without touching the database.
            if (MessageBoxService.ShowMessage(
                    Resources.FormaPlatnosciCollection_PrzywrocDomyslnePytanie,
                    Resources.FormaPlatnosciCollection_TytulUstawieniaDomyslne,
                    MessageButton.YesNo, MessageIcon.Warning) != MessageResult.Yes)
                return;

            var pominiete = WykonajResetDoDomyslnych();

            Refresh();

            // A message appears only when rows were kept; a full reset finishes silently.
            if (pominiete > 0)
            {
                MessageBoxService.ShowMessage(
                    string.Format(Resources.FormaPlatnosciCollection_PrzywroconoPominieto, pominiete),
                    Resources.FormaPlatnosciCollection_TytulUstawieniaDomyslne,
                    MessageButton.OK, MessageIcon.Information);
            }
        }

        /// <summary>
        /// Deletes every unused payment method (used ones are kept and counted as skipped) and adds
        /// the missing SlownikiDomyslne names in one SaveChanges. Only the name "Przelew" becomes
        /// Domyslna. Returns the skipped count.
        /// </summary>
        public int WykonajResetDoDomyslnych()
        {
            var uow = CreateUnitOfWork();
            var zachowane = new List<string>();
            foreach (var istniejaca in uow.FormyPlatnosci.ToList())
            {
                int id = istniejaca.FormaPlatnosciID;
                // A row counts as used when Dokumenty, Kotrahenci or FakturyCykliczne has any row
                // with its ID. Used rows are kept so those references stay valid.
                if (uow.Dokumenty.Any(x => x.FormaPlatnosciID == id) || uow.Kotrahenci.Any(x => x.FormaPlatnosciID == id) || uow.FakturyCykliczne.Any(x => x.FormaPlatnosciID == id))
                {
                    // Kept rows get their flag reset so that only a kept "Przelew" stays default.
                    istniejaca.Domyslna = (istniejaca.Name == "Przelew");
                    zachowane.Add(istniejaca.Name);
                }
                else
                    uow.FormyPlatnosci.Remove(istniejaca);
            }

            // Names kept above are not added again. Contains is an exact, case-sensitive match.
            // For example, if "Przelew" was kept, only the other default names are added and the
            // method returns 1.
            foreach (var nazwa in SlownikiDomyslne.FormyPlatnosci)
                if (!zachowane.Contains(nazwa))
                    uow.FormyPlatnosci.Add(new FormaPlatnosci { Name = nazwa, Domyslna = (nazwa == "Przelew") });
            uow.SaveChanges();

            // Counts every kept row, including kept names that are not in the default list.
            return zachowane.Count;
        }

        #endregion

        public static FormaPlatnosciCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new FormaPlatnosciCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(). FormyPlatnosci is
        /// the set this list works on.
        /// </summary>
        protected FormaPlatnosciCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.FormyPlatnosci)
        {
        }
    }
}
