/*
 * Edits one bank account and describes it with KontoBankoweFormat.Opisz, both for display and for
 * the combined legacy field NazwaiNumerKonta written before saving. The currency symbol list is
 * filled once during runtime initialisation. LegacyKontoVisibility is announced again whenever the
 * edited entity changes.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class KontoBankoweViewModel : SingleObjectViewModel<FakturaData.KontoBankowe, int, IFakturaDBContextUnitOfWork>
    {
        public static KontoBankoweViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new KontoBankoweViewModel(unitOfWorkFactory));
        }

        protected KontoBankoweViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.KontaBankowe, x => FakturaData.KontoBankoweFormat.Opisz(x))
        {
        }

        public virtual ObservableCollection<string> SymboleWalut { get; protected set; }

        /// <summary>
        /// The legacy combined field is shown only when it already holds text. The result is
        /// Collapsed when no entity is loaded.
        /// </summary>
        public Visibility LegacyKontoVisibility
        {
            get
            {
                return Entity != null && !string.IsNullOrWhiteSpace(Entity.NazwaiNumerKonta)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            SymboleWalut = new ObservableCollection<string>(WczytajSymboleWalut());
        }

        /// <summary>
        /// Prefers distinct, non-blank currency names from the Waluty set. An empty result or any
        /// exception falls back to the built-in default symbols.
        /// </summary>
        private List<string> WczytajSymboleWalut()
        {
            try
            {
                var lista = UnitOfWork.Waluty.Select(w => w.Name)
                    .Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToList();
                if (lista.Count > 0) return lista;
            }
            catch { }
            return FakturaData.SlownikiDomyslne.Waluty.Select(w => w.Symbol).ToList();
        }

        protected override void OnEntityChanged()
        {
            base.OnEntityChanged();
            // The property has no backing field, so the view sees its new value only through this
            // notification.
            this.RaisePropertyChanged(x => x.LegacyKontoVisibility);
        }

        protected override void OnBeforeEntitySaved(int primaryKey, FakturaData.KontoBankowe entity, bool isNewEntity)
        {
            base.OnBeforeEntitySaved(primaryKey, entity, isNewEntity);
            if (entity == null) return;
            // The combined field is rebuilt only when a bank name or account number is present.
            // Otherwise any existing legacy value stays as entered.
            if (!string.IsNullOrWhiteSpace(entity.NazwaBanku) || !string.IsNullOrWhiteSpace(entity.NumerKonta))
                entity.NazwaiNumerKonta = FakturaData.KontoBankoweFormat.Opisz(entity);
        }
    }
}
