/*
 * Lists mileage expense records and narrows them by an optional date range, set as
 * FilterExpression on the base collection. OnInitializeInRuntime seeds the range with the current
 * month but leaves filtering off. The setters of UwzglednijFiltr, DataOd and DataDo do not rebuild
 * the filter, so ApplyDateFilter must be called again after any of them changes.
 */
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public class KilometrowkaWydatekCollectionViewModel : CollectionViewModel<KilometrowkaWydatek, int, IFakturaDBContextUnitOfWork>
    {
        public static KilometrowkaWydatekCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new KilometrowkaWydatekCollectionViewModel(unitOfWorkFactory));
        }

        protected KilometrowkaWydatekCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Wydatki)
        {
        }

        /// <summary>Czy filtrować po dacie</summary>
        public bool UwzglednijFiltr { get; set; }
        public DateTime? DataOd { get; set; }
        public DateTime? DataDo { get; set; }

        /// <summary>
        /// Aktualizuje FilterExpression zgodnie z UwzglednijFiltr + DataOd/DataDo.
        /// Gdy UwzglednijFiltr = false - null = wszystkie wydatki.
        /// </summary>
        public virtual void ApplyDateFilter()
        {
            if (!UwzglednijFiltr) { FilterExpression = null; return; }

            var conds = new List<Expression<Func<KilometrowkaWydatek, bool>>>();
            // Both bounds are cut to midnight and copied into locals, so the expression keeps the
            // values from this call. Both ends are inclusive, and records without a date never
            // pass.
            if (DataOd.HasValue) { var od = DataOd.Value.Date; conds.Add(x => x.DataWydatku.HasValue && x.DataWydatku.Value >= od); }
            if (DataDo.HasValue) { var doo = DataDo.Value.Date; conds.Add(x => x.DataWydatku.HasValue && x.DataWydatku.Value <= doo); }

            // With filtering on but no bounds set, only undated records are dropped.
            if (conds.Count == 0) { FilterExpression = x => x.DataWydatku.HasValue; return; }

            Expression<Func<KilometrowkaWydatek, bool>> expr = conds[0];
            // The combined lambda is declared over the parameter of conds[i]. The earlier body is
            // therefore passed through SwapVisitor with both parameters before AndAlso joins it.
            // With both bounds set, the result is one lambda that tests both.
            for (int i = 1; i < conds.Count; i++)
                expr = Expression.Lambda<Func<KilometrowkaWydatek, bool>>(
                    Expression.AndAlso(new SwapVisitor(expr.Parameters[0], conds[i].Parameters[0]).Visit(expr.Body), conds[i].Body),
                    conds[i].Parameters);
            FilterExpression = expr;
        }

        //Inicjalizacja: biezacy miesiac + uwzglednij filtr=false (wszystkie wydatki)
        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            var today = DateTime.Today;
            DataOd = new DateTime(today.Year, today.Month, 1);
            DataDo = today;
            UwzglednijFiltr = false;  //default: wszystkie wydatki (filtr nieaktywny)
            ApplyDateFilter();
        }
    }
}
