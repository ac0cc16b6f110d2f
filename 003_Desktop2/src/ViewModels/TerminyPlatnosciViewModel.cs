/*
 * Lists documents whose TerminZaplaty has more than zero days, narrowed by a document-type or
 * category filter and by an overdue filter. Each of the two filter properties stores its predicate
 * and rebuilds the combined expression. That expression joins a fixed payment-term condition, the
 * type predicate and, when set, the term predicate. The result goes to the base class's
 * FilterExpression. The static filters and filtersTermin lists supply the choices, and runtime
 * initialization selects the match-all entry of each.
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
    public class TerminyPlatnosciViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// One entry per document type, then the sales and purchase category filters, then a
        /// match-all entry used as the default.
        /// </summary>
        private static readonly IEnumerable<FilterExpressionInfo<Dokument>> filters = new[]
        {
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FakturaVat, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FakturaMp, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVMP),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Proforma, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVProforma),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Korekta, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Zaliczkowa, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Koncowa, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fkoncowa),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FakturaRR, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Eksportowa, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Feksportowa),
            new FilterExpressionInfo<Dokument>(Resources.Rachunek, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Rachunek),
            new FilterExpressionInfo<Dokument>(Resources.Paragon, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Paragon),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Marza, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fmarza),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_Wewnetrzna, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fwewnetrzna),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterFakturaZbiorcza, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzbiorcza),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_WDT, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWDT),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_WNT, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWNT),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterKP, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterKW, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KW),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterWZ, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterPZ, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterMM, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FakturaZakupu, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_RachunekZakupu, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RachunekZakupu),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_ParagonZakupu, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ParagonZakupu),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterZamowienieOdKlienta, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterZamowienieDlaDostawcy, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterZlecenieWewnetrzne, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZlecenieWewnetrzne),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterOferta, x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Oferta),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterDokumentySprzedazowe, x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterDokumentyZakupowe, x => x.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterWszystkie, x => true),

        };

        /// <summary>
        /// Overdue means DataWystawienia plus TerminZaplaty.IloscDni days is earlier than now: a
        /// document issued ten days ago with a 7-day term fell due three days ago and matches.
        /// DateTime.Now stays a node in the expression tree, so it is read whenever the predicate
        /// is evaluated, not once when this static array is built.
        /// </summary>
        private static readonly IEnumerable<FilterExpressionInfo<Dokument>> filtersTermin = new[]
        {
            new FilterExpressionInfo<Dokument>(Resources.TerminyPlatnosci_FilterPoTerminie, x => x.DataWystawienia.AddDays((double) x.TerminZaplaty.IloscDni) < DateTime.Now),
            new FilterExpressionInfo<Dokument>(Resources.EwidencjaVAT_FilterWszystkie, x => true),

        };

        public IEnumerable<FilterExpressionInfo<Dokument>> Filters { get { return filters; } }

        public IEnumerable<FilterExpressionInfo<Dokument>> FiltersTermin { get { return filtersTermin; } }

        /// <summary>
        /// Returns the current time shifted by ilosc days; for example 14 gives two weeks ahead and
        /// -3 gives three days ago.
        /// </summary>
        private static DateTime getDateTermin(double ilosc) 
        { 
            return DateTime.Now.AddDays(ilosc); 
        }

        Expression<Func<Dokument, bool>> _FilterTypDokumentu;
        Expression<Func<Dokument, bool>> _FilterTermin;

        /// <summary>
        /// Reused by every rebuild and cleared at its start, so predicates from an earlier
        /// selection never carry over.
        /// </summary>
        private List<Expression<Func<Dokument, bool>>> allExpressions = new List<Expression<Func<Dokument, bool>>>();

        public Expression<Func<Dokument, bool>> FilterTypDokumentu
        {
            get { return _FilterTypDokumentu; }
            set
            {
                _FilterTypDokumentu = value;
                setFilterExpression();
            }
        }

        public Expression<Func<Dokument, bool>> FilterTermin
        {
            get { return _FilterTermin; }
            set
            {
                _FilterTermin = value;
                setFilterExpression();
            }
        }

        /// <summary>
        /// Predicates are ANDed in this order: payment-term condition, type filter, term filter.
        /// With the WZ type and the overdue filter chosen, the result keeps documents with a
        /// non-null TerminZaplaty, IloscDni &gt; 0, type WZ and a due date already past.
        /// </summary>
        private void setFilterExpression()
        {
            allExpressions.Clear();
            // Always first, so every result has a non-null TerminZaplaty with a positive day
            // count, whichever other filters are chosen.
            allExpressions.Add(x => x.TerminZaplaty != null && x.TerminZaplaty.IloscDni > 0);
            allExpressions.Add(_FilterTypDokumentu);
            // Only the term filter is checked for null; the type predicate above is appended
            // unconditionally.
            if (_FilterTermin != null)
            {
                allExpressions.Add(_FilterTermin);
            }


            Expression<Func<Dokument, bool>> exp = allExpressions[0];
            for (int i = 1; i < allExpressions.Count; i++)
            {
                // The accumulated body passes through SwapVisitor with both lambdas' parameters
                // before the AndAlso join, because the new lambda is declared over the next
                // predicate's parameter only.
                exp = System.Linq.Expressions.Expression.Lambda<Func<Dokument, bool>>(System.Linq.Expressions.Expression.AndAlso(new SwapVisitor(exp.Parameters[0], allExpressions[i].Parameters[0]).Visit(exp.Body), allExpressions[i].Body), allExpressions[i].Parameters);
            }
            FilterExpression = exp;
        }

        /// <summary>
        /// Builds the DevExpress POCO proxy through ViewModelSource.Create; a null factory is
        /// resolved by the constructor.
        /// </summary>
        public static TerminyPlatnosciViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new TerminyPlatnosciViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Uses UnitOfWorkSource.GetUnitOfWorkFactory() when no factory is passed and reads from
        /// the Dokumenty repository.
        /// </summary>
        protected TerminyPlatnosciViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Dokumenty)
        {
        }

        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
            // The type filter must be set first: its setter rebuilds while _FilterTermin is still
            // null and therefore skipped. The next assignment then rebuilds with all three parts.
            // Both defaults match everything, so only the payment-term condition narrows the list.
            FilterTypDokumentu = Filters.Last().Expression;
            FilterTermin = FiltersTermin.Last().Expression;
        }
    }
}
