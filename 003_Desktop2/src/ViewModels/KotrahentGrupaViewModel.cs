/*
 * Edits a single KotrahentGrupa from GrupyKotrahentow, passing the Name selector to the
 * SingleObjectViewModel base, and adds a guard to deletion. Delete refuses to remove a group that
 * still has contractors: it shows a message and skips the base delete.
 */
using DevExpress.Mvvm;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;

namespace Desktop2.ViewModels
{
    public class KotrahentGrupaViewModel : SingleObjectViewModel<KotrahentGrupa, int, IFakturaDBContextUnitOfWork>
    {
        public static KotrahentGrupaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return DevExpress.Mvvm.POCO.ViewModelSource.Create<KotrahentGrupaViewModel>(() => new KotrahentGrupaViewModel(unitOfWorkFactory));
        }

        protected KotrahentGrupaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.GrupyKotrahentow, x => x.Name)
        {
        }

        public override void Delete()
        {
            // Only a group with no Kotrahenci is allowed through to base.Delete.
            if (this.Entity.Kotrahenci.Count > 0)
            {
                this.MessageBoxService.ShowMessage(Resources.KotrahentGrupa_NieMoznaUsunacGrupy);
                return;
            }

            base.Delete();
        }
    }
}
