/*
 * Collection view model over TypNumeracji entities with int keys, taken from the TypyNumeracji set
 * of the unit of work.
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
    public class TypNumeracjiCollectionViewModel : CollectionViewModel<TypNumeracji, int, IFakturaDBContextUnitOfWork>
    {
        public static new TypNumeracjiCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TypNumeracjiCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// When no factory is passed, UnitOfWorkSource.GetUnitOfWorkFactory() supplies one; the
        /// lambda tells the base class which entity set to read.
        /// </summary>
        protected TypNumeracjiCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyNumeracji)
        {
        }
    }
}
