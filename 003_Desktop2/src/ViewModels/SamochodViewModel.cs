/*
 * Edit form for one vehicle, titled by its Name, with detail grids for its expenses and trips
 * linked by SamochodId. Before saving, it blocks a registration number that another vehicle
 * already uses.
 */
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using static FakturaData.Enums;

namespace Desktop2.ViewModels
{
    public class SamochodViewModel
        : SingleObjectViewModel<Samochod, int, IFakturaDBContextUnitOfWork>
    {
        public static SamochodViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new SamochodViewModel(unitOfWorkFactory));
        }

        protected SamochodViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork>? unitOfWorkFactory = null)
            : base(unitOfWorkFactory
                ?? UnitOfWorkSource.GetUnitOfWorkFactory(),
                  x => x.Samochody,
                  x => x.Name) { }
        #region Collections
        /// <summary>
        /// New expense rows get this vehicle's id through the setter lambda.
        /// </summary>
        public CollectionViewModel<KilometrowkaWydatek, int, IFakturaDBContextUnitOfWork> SamochodWydatkiDetails
        {
            get
            {
                return GetDetailsCollectionViewModel<SamochodViewModel, KilometrowkaWydatek, int, int>(x => x.SamochodWydatkiDetails, x => x.Wydatki, x => x.SamochodId, (x, key) => x.SamochodId = key);
            }
        }

        /// <summary>
        /// Trip rows are linked the same way, through SamochodId.
        /// </summary>
        public CollectionViewModel<Przejazd, int, IFakturaDBContextUnitOfWork> SamochodPrzejazdyDetails
        {
            get
            {
                return GetDetailsCollectionViewModel<SamochodViewModel, Przejazd, int, int>(x => x.SamochodPrzejazdyDetails, x => x.Przejazdy, x => x.SamochodId, (x, key) => x.SamochodId = key);
            }
        }
        #endregion

        protected override bool SaveCore()
        {
            // A blank registration number skips the check and saves directly.
            if (Entity != null && !string.IsNullOrWhiteSpace(Entity.NumerRejestracyjny))
            {
                var nr = Entity.NumerRejestracyjny.Trim();
                var biezacyId = Entity.SamochodId;
                // The vehicle's own id is excluded, so saving it again does not count as a
                // duplicate. Candidates are fetched into memory first, so Trim and the
                // case-insensitive compare run in .NET: " wa 123 " matches "WA 123".
                var duplikat = Repository.Where(s => s.SamochodId != biezacyId && s.NumerRejestracyjny != null)
                    .ToList()
                    .Any(s => string.Equals(s.NumerRejestracyjny.Trim(), nr, System.StringComparison.OrdinalIgnoreCase));
                if (duplikat)
                {
                    MessageBoxService.ShowMessage(
                        string.Format(Desktop2.Properties.Resources.Samochod_DuplikatNrRej, nr),
                        Desktop2.Properties.Resources.Samochod_TytulKilometrowka,
                        MessageButton.OK,
                        MessageIcon.Warning);
                    // Returns false without calling the base, so nothing is saved, and the number
                    // stored on the entity is not trimmed.
                    return false;
                }
            }
            return base.SaveCore();
        }
    }
}
