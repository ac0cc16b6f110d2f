/*
 * A list view model for Przejazd rows whose FilterExpression can restrict rows to a date range.
 * ApplyDateFilter clears the filter when UwzglednijFiltr is false, and otherwise builds one lambda
 * per set bound and joins them with AndAlso. At runtime start the bounds default to the first day
 * of the current month through today, with the filter switched off. The three filter properties
 * are not virtual, so setting them neither raises notification nor reapplies the filter;
 * ApplyDateFilter has to be called.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Desktop2.ViewModels {
    public class PrzejazdCollectionViewModel : CollectionViewModel<Przejazd, int, IFakturaDBContextUnitOfWork> {
        public static PrzejazdCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create<PrzejazdCollectionViewModel>(() => new PrzejazdCollectionViewModel(unitOfWorkFactory));
        }
        protected PrzejazdCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Przejazdy) {
        }

        // Filtr daty
        public bool UwzglednijFiltr { get; set; }
        public DateTime? DataOd { get; set; }
        public DateTime? DataDo { get; set; }

        public virtual void ApplyDateFilter() {
            if (!UwzglednijFiltr) {
                FilterExpression = null;
                return;
            }

            List<Expression<Func<Przejazd, bool>>> parts = new List<Expression<Func<Przejazd, bool>>>();

            if (DataOd.HasValue) {
                // Both bounds are cut to midnight. A Data with a time of day on the DataDo date is
                // later than end and is excluded.
                DateTime start = DataOd.Value.Date;
                parts.Add(x => x.Data != null && x.Data >= start);
            }
            if (DataDo.HasValue) {
                DateTime end = DataDo.Value.Date;
                parts.Add(x => x.Data != null && x.Data <= end);
            }

            // With the filter on but neither bound set, only rows with no Data are dropped.
            if (parts.Count == 0) {
                FilterExpression = x => x.Data != null;
                return;
            }

            // The accumulated body is passed through SwapVisitor with the two lambdas' parameters
            // before the AndAlso, and the new lambda takes parts[i]'s parameter. With at most two
            // parts, the loop runs at most once.
            Expression<Func<Przejazd, bool>> combined = parts[0];
            for (int i = 1; i < parts.Count; i++) {
                var body = Expression.AndAlso(
                    new SwapVisitor(combined.Parameters[0], parts[i].Parameters[0]).Visit(combined.Body),
                    parts[i].Body);
                combined = Expression.Lambda<Func<Przejazd, bool>>(body, parts[i].Parameters);
            }
            FilterExpression = combined;
        }

        /// <summary>
        /// Sets the default range but leaves the filter off, so the first load shows every row.
        /// </summary>
        protected override void OnInitializeInRuntime() {
            base.OnInitializeInRuntime();
            var today = DateTime.Today;
            DataOd = new DateTime(today.Year, today.Month, 1);
            DataDo = today;
            UwzglednijFiltr = false;
            ApplyDateFilter();
        }
    }
}
