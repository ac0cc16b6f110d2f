/*
 * Editor for a contribution option record in the OpcjeSkladekZUS set. It offers a fixed list of
 * payment-day choices and gives a new record day 15 unless the base class supplied a positive day.
 * On save it fills in one contribution row per calendar month when the record has none.
 */
using System;
using System.Collections.Generic;
using DevExpress.Mvvm.POCO;
using FakturaData;

using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;


namespace Desktop2.ViewModels
{
    public class OpcjaSkladekZUSViewModel : SingleObjectViewModel<OpcjaSkladekZUS, Int32, IFakturaDBContextUnitOfWork>
    {
        public static OpcjaSkladekZUSViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new OpcjaSkladekZUSViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Three fixed choices of 5, 10 and 15, each pairing the day number with its description;
        /// every instance builds its own list.
        /// </summary>
        public IReadOnlyList<TerminPlatnosciZUS> TerminyPlatnosci { get; } = new List<TerminPlatnosciZUS>()
        {
            new TerminPlatnosciZUS(5, "5 - do 5. dnia następnego miesiąca (jednostki budżetowe)"),
            new TerminPlatnosciZUS(10, "10 - do 10. dnia następnego miesiąca (osoby fizyczne opłacające składkę wyłącznie za siebie)"),
            new TerminPlatnosciZUS(15, "15 - do 15. dnia następnego miesiąca (pozostali płatnicy)")
        };

        protected OpcjaSkladekZUSViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.OpcjeSkladekZUS, x => x.Rok)
        {
        }

        protected override OpcjaSkladekZUS CreateEntity()
        {
            var opcja = base.CreateEntity();
            // A zero or negative day from the base entity becomes 15, while a positive preset is
            // kept.
            if (opcja.TerminDzien <= 0)
                opcja.TerminDzien = 15;
            return opcja;
        }

        protected override bool SaveCore()
        {
            // Rows are generated only when the collection is missing or empty. For example, a
            // first save adds rows for months 1 to 12, and a later save sees a count of 12 and
            // skips this block.
            if(Entity.Skladki == null || Entity.Skladki.Count == 0)
            {
                Entity.Skladki ??= new HashSet<SkladkaZUS>();
                string[] miesiace = new[] { "Styczeń", "Luty", "Marzec", "Kwiecień", "Maj", "Czerwiec", "Lipiec", "Sierpień", "Wrzesień", "Październik", "Listopad", "Grudzień" };

                for(int i = 0; i < 12; i++)
                {
                    // Each row comes from the same UnitOfWork that base.SaveCore then saves.
                    var skladka = UnitOfWork.SkladkiZUS.Create();
                    skladka.Miesiac = miesiace[i];
                    // Month numbers are 1-based, so index 0 pairs "Styczeń" with 1 and index 11
                    // pairs "Grudzień" with 12.
                    skladka.MiesiacInt = i + 1;
                    Entity.Skladki.Add(skladka);
                }
            }

            return base.SaveCore();
        }
    }
}
