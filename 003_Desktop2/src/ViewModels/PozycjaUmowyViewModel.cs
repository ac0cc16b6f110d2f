/*
 * Edits a single contract line item (PozycjaUmowy) through the invoice unit of work, taken from
 * the given factory or else from UnitOfWorkSource. The base class is given the PozycjeUmowy
 * collection and the item's key. The editor can pick values from lookup lists of goods and of sale
 * and purchase contracts.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using Desktop2.Helpers;
using Desktop2.Properties;
namespace Desktop2.ViewModels {    
    // *** TYLKO POJEDYNCZY OBIEKT ***
    public class PozycjaUmowyViewModel : SingleObjectViewModel<PozycjaUmowy, int, IFakturaDBContextUnitOfWork> {        
        /// <summary>
        /// Built through ViewModelSource so the POCO proxy adds its property change support.
        /// </summary>
        public static PozycjaUmowyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new PozycjaUmowyViewModel(unitOfWorkFactory));
        }

        protected PozycjaUmowyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) 
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory()
                  , x => x.PozycjeUmowy
                  , x => x.PozycjaUmowyId)
        {
        }

        /// <summary>
        /// Both lookups come from the base helper, each keyed by this property and fed by the named
        /// unit-of-work collection.
        /// </summary>
        public IEntitiesViewModel<Towar> LookUpTowary {
            get {
                return GetLookUpEntitiesViewModel<PozycjaUmowyViewModel, Towar, int>(
                    x => x.LookUpTowary, x => x.Towary);
            }
        }

        public IEntitiesViewModel<UmowaKupnaSprzedazy> LookUpUmowyKupnaSprzedazy {
            get {
                return GetLookUpEntitiesViewModel<PozycjaUmowyViewModel, UmowaKupnaSprzedazy, int>(
                    x => x.LookUpUmowyKupnaSprzedazy, x => x.UmowyKupnaSprzedazy);
            }
        }

    }
}
