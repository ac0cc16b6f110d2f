/*
 * Lists document parties and can narrow the list to recipients or issuers from a navigation
 * parameter. The parameter sets RolaOdbiorcy, which drives the row filter and which columns are
 * shown. New entries inherit the current role through their isOdbiorca flag.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels
{
    public class OdbiorcaDokumentuCollectionViewModel : CollectionViewModel<OdbiorcaDokumentu, Int32, IFakturaDBContextUnitOfWork>,
        ISupportParameter
    {
        /// <summary>
        /// Virtual so the POCO proxy raises change notifications. The true defaults keep every
        /// column visible until a parameter arrives.
        /// </summary>
        public virtual Boolean PokazKolumnyWystawcy { get; set; } = true;
        public virtual Boolean PokazKolumneRoli { get; set; } = true;
        /// <summary>
        /// Null means no role context: all rows are listed and the role column is shown.
        /// </summary>
        public virtual Boolean? RolaOdbiorcy { get; set; }

        object ISupportParameter.Parameter
        {
            get { return RolaOdbiorcy; }
            // A parameter that is not a string becomes null through the as-cast, which clears the
            // filter.
            set { UstawKontekstRoli(value as String); }
        }

        private void UstawKontekstRoli(String kontekst)
        {
            // "Odbiorcy" gives true, which hides issuer columns and the role column and filters to
            // recipients. "Wystawcy" gives false, which shows issuer columns, hides the role
            // column and filters to issuers. Any other value gives null, which shows both and
            // removes the filter.
            RolaOdbiorcy = kontekst == "Odbiorcy" ? (Boolean?)true : kontekst == "Wystawcy" ? (Boolean?)false : null;
            PokazKolumnyWystawcy = !RolaOdbiorcy.GetValueOrDefault();
            PokazKolumneRoli = !RolaOdbiorcy.HasValue;

            if (!RolaOdbiorcy.HasValue)
                FilterExpression = null;
            else
            {
                // The lambda captures this local copy, so later changes to RolaOdbiorcy do not
                // alter the filter until this method runs again.
                var rola = RolaOdbiorcy.Value;
                FilterExpression = x => x.isOdbiorca == rola;
            }
        }

        public override void New()
        {
            // Without a role, GetValueOrDefault yields false, so the new party starts as a
            // non-recipient.
            this.GetDocumentServiceForNewDoc().ShowNewEntityDocument<OdbiorcaDokumentu>(this, e => { e.isOdbiorca = RolaOdbiorcy.GetValueOrDefault(); });
        }

        public static OdbiorcaDokumentuCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new OdbiorcaDokumentuCollectionViewModel(unitOfWorkFactory));
        }

        protected OdbiorcaDokumentuCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.OdbiorcyDokumentu)
        {

        }
    }
}
