/*
 * Edits a single debit-note line item (NotaObciazeniowaPozycja) from the PozycjeNotyObciazeniowej
 * set and passes its Opis field to the base class as the entity's display property. A null factory
 * argument falls back to the default from UnitOfWorkSource, and instances are built through Create
 * and ViewModelSource.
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
    public class NotaObciazeniowaPozycjaViewModel : SingleObjectViewModel<NotaObciazeniowaPozycja, int, IFakturaDBContextUnitOfWork>
    {
        public static NotaObciazeniowaPozycjaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new NotaObciazeniowaPozycjaViewModel(unitOfWorkFactory));
        }
        protected NotaObciazeniowaPozycjaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PozycjeNotyObciazeniowej, x => x.Opis) { }
    }
}
