/*
 * Edits one KPiR ledger entry. A new entry gets the next LP of the current year and today's date
 * and booking period. Saving is refused while the event month or the booking month is closed. The
 * helper methods copy a chosen contractor's name and address or recompute the income and expense
 * totals, then raise a change on Entity so bound fields re-read it.
 */
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.ViewModel;
using FakturaData;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Media.Animation;

namespace Desktop2.ViewModels
{
    public class ZdarzenieGospodarczeViewModel : SingleObjectViewModel<ZdarzenieGospodarcze, int, IFakturaDBContextUnitOfWork>
    {
        public static ZdarzenieGospodarczeViewModel Create(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new ZdarzenieGospodarczeViewModel(unitOfWorkFactory));
        }

        protected ZdarzenieGospodarczeViewModel(Common.DataModel.IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.KPiR, x => x.NrDowoduKsiegowego) { }

        /// <summary>
        /// LP continues the current year's numbering as the highest LP among entries dated this
        /// year plus one, e.g. 17 gives 18; the int? cast makes Max return null for a year with no
        /// entries, so numbering starts at 1.
        /// </summary>
        protected override ZdarzenieGospodarcze CreateEntity()
        {
            var entity = base.CreateEntity();
            var rok = DateTime.Now.Year;
            var lp = UnitOfWork.KPiR
                .Where(k => k.DataZdarzenia.Year == rok)
                .Select(k => (int?)k.LP)
                .Max();
            entity.LP = (lp ?? 0) + 1;
            entity.DataZdarzenia = DateTime.Now;
            entity.RokKsiegowania = rok;
            entity.MiesiacKsiegowania = DateTime.Now.Month;
            return entity;
        }

        protected override bool SaveCore()
        {
            if (Entity != null)
            {
                // The month of DataZdarzenia is checked, and so is the booking period when both of
                // its fields are above zero; if either is closed, a warning is shown and false is
                // returned without calling the base save.
                if (ZdarzenieCollectionViewModel.IsMiesiacZamkniety(UnitOfWork, Entity.DataZdarzenia.Year, Entity.DataZdarzenia.Month)
                    || (Entity.RokKsiegowania > 0 && Entity.MiesiacKsiegowania > 0 && ZdarzenieCollectionViewModel.IsMiesiacZamkniety(UnitOfWork, Entity.RokKsiegowania, Entity.MiesiacKsiegowania)))
                {
                    MessageBoxService.ShowMessage(Properties.Resources.ZdarzenieGospodarcze_MiesiacZamkniety, "KPiR", MessageButton.OK, MessageIcon.Warning);
                    return false;
                }
            }
            return base.SaveCore();
        }

        public Common.ViewModel.IEntitiesViewModel<Kotrahent> LookUpKotrahenci
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci); }
        }

        public List<Miesiac> OkresMiesiaceKsiegowania => Miesiac.GetMiesiace();

        public virtual void WybierzKotrahenta(FakturaData.Kotrahent kotrahent)
        {
            if (Entity == null || kotrahent == null) return;
            Entity.NazwaFirmy = kotrahent.Name;
            Entity.AdresFirmy = kotrahent.Adress;
            this.RaisePropertyChanged(x => x.Entity);
        }


        public virtual void CalculatePrzychody()
        {
            if (Entity != null)
            {
                // Only these two fields are summed, e.g. 1000 in goods sold and 200 other income
                // give 1200.
                Entity.RazemPrzychody = Entity.WartSprzedanychTowarow + Entity.PozostalePrzychody;
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        public virtual void CalculateWydatki()
        {
            if (Entity != null)
            {
                 // Total expenses are pay plus other expenses, e.g. 3000 and 500 give 3500.
                 Entity.RazemWydatki = Entity.Wynagrodzenie + Entity.PozostaleWydatki;
                 this.RaisePropertyChanged(x => x.Entity);
            }
        }
    }
}
