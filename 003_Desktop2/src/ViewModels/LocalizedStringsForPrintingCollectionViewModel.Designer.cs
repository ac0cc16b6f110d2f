using System;
using System.Collections.Generic;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System.Linq.Expressions;

namespace Desktop2.ViewModels
{
    public partial class LocalizedStringsForPrintingCollectionViewModel: Desktop2.Common.ViewModel.CollectionViewModel<FakturaData.LocalizedStringsForPrinting, int, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
    {
        public static LocalizedStringsForPrintingCollectionViewModel Create(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new LocalizedStringsForPrintingCollectionViewModel(unitOfWorkFactory));
        }

        protected LocalizedStringsForPrintingCollectionViewModel(Desktop2.Common.DataModel.IUnitOfWorkFactory<Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : 
                base(unitOfWorkFactory ?? Desktop2.FakturaDBContextDataModel.UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.LokalizowaneStringi, 
                null, null, null, false)
        {
        }
        private static readonly IEnumerable<FilterExpressionInfoLoc<FakturaData.LocalizedStringsForPrinting>> filtersRodzaje = new FilterExpressionInfoLoc<FakturaData.LocalizedStringsForPrinting>[] {
            new FilterExpressionInfoLoc<FakturaData.LocalizedStringsForPrinting>("Opisy", (x => x.TypTlumaczenia == TypTlumaczenia.Opis)), 
            new FilterExpressionInfoLoc<FakturaData.LocalizedStringsForPrinting>("Nazwy Dokumentow", (x => x.TypTlumaczenia == TypTlumaczenia.Dokumenty)), 
            new FilterExpressionInfoLoc<FakturaData.LocalizedStringsForPrinting>("Nagłowki tabeli", (x => x.TypTlumaczenia == TypTlumaczenia.Naglowek)),        
        };

        public IEnumerable<FilterExpressionInfoLoc<FakturaData.LocalizedStringsForPrinting>> RodzajeTekstow
        {
            get { return filtersRodzaje; }
        }

        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
        }
        private Expression<Func<FakturaData.LocalizedStringsForPrinting, bool>> _FilterType;
        public Expression<Func<FakturaData.LocalizedStringsForPrinting, bool>> FilterType
        {
            get { return _FilterType; }
            set
            {
                _FilterType = value;
                FilterExpression = _FilterType;
            }
        }

    }
}
