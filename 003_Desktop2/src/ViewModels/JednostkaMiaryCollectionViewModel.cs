/*
 * Lists units of measure and guards their deletion and default flag. Delete reloads the unit and
 * refuses, with a warning that lists the reasons, while document lines or products still reference
 * it. UstawDomyslna and WykonajResetDoDomyslnych each work in a fresh unit of work, save once and
 * then Refresh. The list also refreshes when a string message with the SlownikiZmienione token
 * arrives, which JednostkaMiaryViewModel sends after clearing other defaults.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using Desktop2;
using Messenger = DevExpress.Mvvm.Messenger;

namespace Desktop2.ViewModels
{
    public class JednostkaMiaryCollectionViewModel : CollectionViewModel<JednostkaMiary, int, IFakturaDBContextUnitOfWork>
    {
        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            // The payload is ignored, so any message on this token reloads the list.
            Messenger.Default.Register<string>(this, "SlownikiZmienione", x => Refresh());
        }

        public override void Delete(JednostkaMiary jednostka)
        {
            if (jednostka == null)
                return;

            // A fresh unit of work loads the stored unit by key, so the usage counts come from
            // that copy's navigation collections rather than from the row passed in. A missing
            // unit or a null collection counts as 0, which lets the delete go ahead.
            var uow = CreateUnitOfWork();
            var zaladowana = uow.JednostkiMiary.Find(jednostka.JednostkaMiaryID);
            int naDokumentach = zaladowana?.PozycjeDokumentow?.Count ?? 0;
            int przyTowarach = zaladowana?.Towary?.Count ?? 0;

            if (naDokumentach > 0 || przyTowarach > 0)
            {
                var powody = new List<string>();
                if (naDokumentach > 0) powody.Add(string.Format(Properties.Resources.JednostkaMiaryCollection_NaDokumentach, naDokumentach));
                if (przyTowarach > 0) powody.Add(string.Format(Properties.Resources.JednostkaMiaryCollection_PrzyTowarach, przyTowarach));

                MessageBoxService.ShowMessage(string.Format(Properties.Resources.JednostkaMiaryCollection_NieMoznaUsunacUzywana, jednostka.Name, string.Join(", ", powody)), Properties.Resources.Usun, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            base.Delete(jednostka);
        }

        /// <summary>
        /// Acts on the clicked row, or on the selected row when none is passed. Every unit is
        /// rewritten so that only the chosen ID is default. With units 1, 2 and 3 where 1 is
        /// default, choosing 3 sets 1 and 2 to false and 3 to true in one save.
        /// </summary>
        public void UstawDomyslna(JednostkaMiary wiersz)
        {
            var cel = wiersz ?? SelectedEntity;
            if (cel == null)
                return;

            var uow = CreateUnitOfWork();
            int wybranaId = cel.JednostkaMiaryID;
            foreach (var j in uow.JednostkiMiary.ToList())
                j.Domyslna = j.JednostkaMiaryID == wybranaId;

            uow.SaveChanges();
            Refresh();
        }

        /// <summary>
        /// Pairs with UstawDomyslna as its can-execute check under the DevExpress POCO naming
        /// convention.
        /// </summary>
        public bool CanUstawDomyslna(JednostkaMiary wiersz) => wiersz != null || SelectedEntity != null;

        public void UstawieniaDomyslne()
        {
            // Nothing changes unless the user answers Yes. The skipped count is shown only when
            // some units had to be kept.
            if (MessageBoxService.ShowMessage(Properties.Resources.JednostkaMiaryCollection_PrzywrocDomyslnePytanie, Properties.Resources.FormaPlatnosciCollection_TytulUstawieniaDomyslne, MessageButton.YesNo, MessageIcon.Warning) != MessageResult.Yes)
                return;

            int pominiete = WykonajResetDoDomyslnych();
            Refresh();
            if (pominiete > 0)
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.JednostkaMiaryCollection_PrzywroconoPominieto, pominiete), Properties.Resources.FormaPlatnosciCollection_TytulUstawieniaDomyslne, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Removes every unused unit (used ones are kept and counted as skipped), then adds the
        /// standard list with "szt." as the only default. All of it is saved in one SaveChanges call.
        /// </summary>
        public int WykonajResetDoDomyslnych()
        {
            var uow = CreateUnitOfWork();
            var istniejace = uow.JednostkiMiary.ToList();
            var zachowane = new List<JednostkaMiary>();
            foreach (var j in istniejace)
            {
                // A unit still used on document lines or products is kept. Its default flag is
                // cleared first, so the list below alone decides the default.
                if ((j.PozycjeDokumentow?.Count ?? 0) > 0 || (j.Towary?.Count ?? 0) > 0)
                {
                    j.Domyslna = false;
                    zachowane.Add(j);
                    continue;
                }
                uow.JednostkiMiary.Remove(j);
            }

            foreach (var nazwa in SlownikiDomyslne.JednostkiMiary)
            {
                // Names must match exactly, so a kept unit with a list name is reused instead of
                // being added a second time, and becomes default if its name is szt. Kept units
                // whose names are not on the list stay with Domyslna false.
                var zachowana = zachowane.FirstOrDefault(z => z.Name == nazwa);
                if (zachowana != null)
                {
                    zachowana.Domyslna = (nazwa == "szt.");
                    continue;
                }
                uow.JednostkiMiary.Add(new JednostkaMiary { Name = nazwa, Domyslna = (nazwa == "szt.") });
            }

            uow.SaveChanges();
            // The count includes kept units that match list names, so it is the number of units
            // that could not be removed, not the number of list names left out.
            return zachowane.Count;
        }

        /// <summary>
        /// ViewModelSource.Create builds the DevExpress POCO runtime type, so the constructor stays
        /// protected and is reached through this method.
        /// </summary>
        public static JednostkaMiaryCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new JednostkaMiaryCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Uses the shared factory from UnitOfWorkSource when none is given. The lambda selects the
        /// JednostkiMiary repository.
        /// </summary>
        protected JednostkaMiaryCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(
                unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                x => x.JednostkiMiary) { }
    }
}
