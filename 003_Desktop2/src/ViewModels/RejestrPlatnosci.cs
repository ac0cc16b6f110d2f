/*
 * Lists documents that have a TerminZaplaty, split by Rozliczone into those with a DataZaplaty and
 * those without, and optionally narrowed to the sales or purchase category. Setting Rozliczone or
 * FilterTypDokumentu rebuilds one combined predicate from both current values and assigns it to
 * the base class's FilterExpression. Runtime initialization picks the match-all category entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop2.Common;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;
using Desktop2.Common.ViewModel;
using System.Windows;

namespace Desktop2.ViewModels
{
    public class RejestrPlatnosci : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        private static readonly IEnumerable<FilterExpressionInfo<Dokument>> filters = new[]
        {
            new FilterExpressionInfo<Dokument>("Dokumenty sprzedażowe", x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe),
            new FilterExpressionInfo<Dokument>("Dokumenty zakupowe", x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe),
            new FilterExpressionInfo<Dokument>("Wszystkie", x => true),

        };

        public IEnumerable<FilterExpressionInfo<Dokument>> Filters { get { return filters; } }

        /// <summary>
        /// ViewModelSource.Create builds a DevExpress POCO proxy descendant of the view model,
        /// which is why the constructor is protected.
        /// </summary>
        public static RejestrPlatnosci Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new RejestrPlatnosci(unitOfWorkFactory));
        }

        Expression<Func<Dokument, bool>> _filterTypDokumentu;
        /// <summary>
        /// Starts true, so until changed the list shows documents whose DataZaplaty is set.
        /// </summary>
        private bool _rozliczone = true;
        /// <summary>
        /// A null factory falls back to UnitOfWorkSource.GetUnitOfWorkFactory(); x =&gt;
        /// x.Dokumenty selects the repository the collection reads.
        /// </summary>
        protected RejestrPlatnosci(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Dokumenty)
        {
        }

        public bool Rozliczone
        {
            get
            {
                if (!_rozliczone)
                {
                    _rozliczone = false;
                }
                return _rozliczone;
            }
            set
            {
                _rozliczone = value;
                setFilterExpression();
            }
        }

        public Expression<Func<Dokument, bool>> FilterTypDokumentu
        {
            get { return _filterTypDokumentu; }
            set
            {
                _filterTypDokumentu = value;
                setFilterExpression();
            }
        }

        /// <summary>
        /// The Rozliczone condition is always added first, so allExpressions[0] always exists. The
        /// category predicate follows only when set. For Rozliczone false with the purchase filter
        /// the result is DataZaplaty == null &amp;&amp; TerminZaplaty != null &amp;&amp; category
        /// == DokumentyZakupowe.
        /// </summary>
        private void setFilterExpression()
        {
            var allExpressions = new List<Expression<Func<Dokument, bool>>>();
            if (_rozliczone)
            {
                allExpressions.Add(f => f.DataZaplaty != null && f.TerminZaplaty != null);
            }
            else
            {
                allExpressions.Add(f => f.DataZaplaty == null && f.TerminZaplaty != null);
            }

            if (_filterTypDokumentu != null)
            {
                allExpressions.Add(_filterTypDokumentu);
            }

            Expression<Func<Dokument, bool>> exp = allExpressions[0];
            for (int i = 1; i < allExpressions.Count; i++)
            {
                // The accumulated body passes through SwapVisitor with both lambdas' parameters
                // before the AndAlso join, because the new lambda is declared over the next
                // predicate's parameter alone.
                exp = System.Linq.Expressions.Expression.Lambda<Func<Dokument, bool>>(System.Linq.Expressions.Expression.AndAlso(new SwapVisitor(exp.Parameters[0], allExpressions[i].Parameters[0]).Visit(exp.Body), allExpressions[i].Body), allExpressions[i].Parameters);
            }
            FilterExpression = exp;
        }

        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            // The last entry matches everything, so at first only the Rozliczone condition narrows
            // the list.
            FilterTypDokumentu = Filters.Last().Expression;
            setFilterExpression();
        }
    }
}
