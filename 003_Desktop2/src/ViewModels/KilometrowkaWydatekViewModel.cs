/*
 * Edits a single mileage expense record on the generic single-object base. It offers the car list
 * as a lookup, sets new records to today's date, and blocks saves that fail field validation.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using FakturaData;
using System;
using System.Linq.Expressions;
using System.Windows;

using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.UI;


namespace Desktop2.ViewModels
{
    public class KilometrowkaWydatekViewModel : SingleObjectViewModel<FakturaData.KilometrowkaWydatek, int, IFakturaDBContextUnitOfWork>
    {
        public static KilometrowkaWydatekViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new KilometrowkaWydatekViewModel(unitOfWorkFactory));
        }

        protected KilometrowkaWydatekViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Wydatki, x => x.NazwaKosztu)
        {
        }

        public IEntitiesViewModel<FakturaData.Samochod> LookUpSamochody
        {
            get
            {
                return GetLookUpEntitiesViewModel<KilometrowkaWydatekViewModel, FakturaData.Samochod, int>(x => x.LookUpSamochody, x => x.Samochody);
            }
        }

        //Domyslnie nowy wydatek = dzisiejsza data
        protected override FakturaData.KilometrowkaWydatek CreateEntity()
        {
            var e = base.CreateEntity();
            // The base may return null, so the default date is set only on an actual entity.
            if (e != null) e.DataWydatku = DateTime.Today;
            return e;
        }

        //Kontrola poprawnosci pol przed zapisem
        protected override bool SaveCore()
        {
            if (Entity != null)
            {
                // Each indexer call returns a message for that field, or null. The ?? chain keeps
                // the first message in the order car, date, amount, cost name, so one problem is
                // shown per attempt.
                string blad = Entity["SamochodId"] ?? Entity["DataWydatku"] ?? Entity["KwotaWydatku"] ?? Entity["NazwaKosztu"];
                if (blad != null)
                {
                    MessageBoxService.ShowMessage(blad, Desktop2.Properties.Resources.KilometrowkaWydatek_Tytul, MessageButton.OK, MessageIcon.Warning);
                    // Returning false skips base.SaveCore, so nothing is written until the field
                    // is corrected.
                    return false;
                }
            }
            return base.SaveCore();
        }
    }
}
