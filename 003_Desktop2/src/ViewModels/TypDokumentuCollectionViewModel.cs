/*
 * Collection view model listing TypDokumentu entities with int keys, read from the TypyDokumentow
 * set of the unit of work.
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
    public class TypDokumentuCollectionViewModel : CollectionViewModel<TypDokumentu, int, IFakturaDBContextUnitOfWork>
    {
        public static new TypDokumentuCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TypDokumentuCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory is replaced by UnitOfWorkSource.GetUnitOfWorkFactory(), so callers may
        /// omit it; the lambda picks the entity set the base class reads.
        /// </summary>
        protected TypDokumentuCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyDokumentow)
        {
        }
    }
}
