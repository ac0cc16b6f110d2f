/*
 * Lists debit notes (NotaObciazeniowa) from the NotyObciazeniowe set of the unit of work. When no
 * factory is passed, the default from UnitOfWorkSource is used. Instances are built through the
 * static Create method, which goes through ViewModelSource so DevExpress can generate its POCO
 * descendant.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using Desktop2.Reports;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using FakturaData;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class NotaObciazeniowaCollectionViewModel : CollectionViewModel<NotaObciazeniowa, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaObciazeniowaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NotaObciazeniowaCollectionViewModel(unitOfWorkFactory));
        }

        protected NotaObciazeniowaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.NotyObciazeniowe)
        {
        }
    }
}
