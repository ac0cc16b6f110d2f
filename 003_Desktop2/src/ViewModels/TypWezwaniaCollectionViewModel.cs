/*
 * Collection view model for TypWezwania entities keyed by int, drawn from the TypyWezwania set of
 * the unit of work.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.ViewModels
{
    public class TypWezwaniaCollectionViewModel : CollectionViewModel<TypWezwania, int, IFakturaDBContextUnitOfWork>
    {
        public static new TypWezwaniaCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TypWezwaniaCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(), letting Create()
        /// be called without arguments; the lambda selects the set the base reads.
        /// </summary>
        protected TypWezwaniaCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyWezwania)
        {
        }
    }
}
