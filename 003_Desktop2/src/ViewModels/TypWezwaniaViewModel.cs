/*
 * Single-object view model editing one TypWezwania from the TypyWezwania set; Create builds it
 * through ViewModelSource, and a null factory falls back to
 * UnitOfWorkSource.GetUnitOfWorkFactory().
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
    public class TypWezwaniaViewModel : SingleObjectViewModel<TypWezwania, int, IFakturaDBContextUnitOfWork>
    {
        public static TypWezwaniaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TypWezwaniaViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Besides the TypyWezwania set, the base receives x =&gt; x.Name as its third selector.
        /// </summary>
        protected TypWezwaniaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.TypyWezwania, x => x.Name)
        {
        }
    }
}
