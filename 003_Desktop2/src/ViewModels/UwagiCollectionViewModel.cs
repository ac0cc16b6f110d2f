/*
 * Lists document remarks from the UwagiDokumentow set and adds a way to delete every remark at
 * once. UsunWszystko asks for confirmation, with No as the default answer. It then removes each
 * remark through a fresh unit of work, saves once and refreshes the list.
 */
using Desktop2.Helpers;
using System.Collections.Generic;
using System.Linq;
using Desktop2.Common.ViewModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.DataModel;
using DevExpress.Mvvm.POCO;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class UwagiCollectionViewModel : CollectionViewModel<Uwagi, int, IFakturaDBContextUnitOfWork>
    {
        public static UwagiCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new UwagiCollectionViewModel(unitOfWorkFactory));
        }
        protected UwagiCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.UwagiDokumentow)
        {
        }
        public virtual void UsunWszystko()
        {
            if (Komunikaty.Pokaz("Czy na pewno usunąć wszystkie uwagi?","Usuń wszystko",MessageBoxButton.YesNo,MessageBoxImage.Question,null,MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                var uw = CreateUnitOfWork();
                // ToList loads all the remarks first, so removing them does not change the
                // sequence while it is being enumerated.
                foreach(var i in uw.UwagiDokumentow.ToList())
                {
                    uw.UwagiDokumentow.Remove(i);
                }
                uw.SaveChanges();
                // The removal was made in a separate unit of work, so Refresh is called so that
                // the displayed list matches the saved state.
                Refresh();
            }
        }
    }
}
