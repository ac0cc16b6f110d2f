/*
 * Edits one ZUS contribution record (SkladkaZUS), shown by its Miesiac value. A new record without
 * an option gets the option with the highest Rok, and before each save the Polish month name in
 * Miesiac is turned into its 1-based number in MiesiacInt, which the collection view uses for the
 * deadline month.
 */
using System;
using System.Linq;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
	public class SkladkaZUSViewModel : SingleObjectViewModel<SkladkaZUS, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Order matters: index plus one is stored as MiesiacInt, so "Styczeń" maps to 1 and
        /// "Grudzień" to 12.
        /// </summary>
        private static readonly string[] MonthNames = new[]
        {
            "Styczeń", "Luty", "Marzec", "Kwiecień", "Maj", "Czerwiec",
            "Lipiec", "Sierpień", "Wrzesień", "Październik", "Listopad", "Grudzień"
        };

        public static SkladkaZUSViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new SkladkaZUSViewModel(unitOfWorkFactory));
        }
        protected SkladkaZUSViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.SkladkiZUS, x => x.Miesiac)
        {
        }

        protected override SkladkaZUS CreateEntity()
        {
            var entity = base.CreateEntity();
            // Only an unset option (zero or negative) is filled; with no options in the database
            // it stays as the base created it.
            if (entity.OpcjaSkladekZUSID <= 0)
            {
                var opcja = UnitOfWork.OpcjeSkladekZUS.OrderByDescending(x => x.Rok).FirstOrDefault();
                if (opcja != null)
                {
                    entity.OpcjaSkladekZUSID = opcja.OpcjaSkladekZUSID;
                }
            }
            return entity;
        }

        protected override bool SaveCore()
        {
            if (Entity != null)
            {
                // Array.IndexOf matches exactly and case-sensitively, so a name not in MonthNames
                // leaves MiesiacInt unchanged.
                var idx = Array.IndexOf(MonthNames, Entity.Miesiac);
                if (idx >= 0)
                {
                    Entity.MiesiacInt = idx + 1;
                }
            }
            return base.SaveCore();
        }
    }
}
