/*
 * Lists documents that can still be entered into the KPiR book and rebuilds their query filter
 * whenever the period or document-type switches change. FiltryChange joins the enabled type
 * switches with OR, then ANDs that with an exclusion of documents already linked from KPiR rows
 * and with optional month and year conditions. After entities load, and whenever the VAT-exempt
 * switch changes, each document's WartoscKPiR is recomputed with ObliczWartoscKpir, either net or
 * gross. The chosen booking type and the exemption switch are written to application settings on
 * every real change.
 */
using DevExpress.Mvvm.POCO;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using DevExpress.Mvvm;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// ViewModel for KPiR Collection
    /// </summary>
    public class Dok4KPiRCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Backing value for TypKsiegowania; it holds one of the Wartosc numbers from
        /// TypyKsiegowania.
        /// </summary>
        private int _TypKsiegowania;
        public ObservableCollection<Dokument> SelectedEntities { get; set; }
        public static Dok4KPiRCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new Dok4KPiRCollectionViewModel(unitOfWorkFactory));
        }
        public static Dok4KPiRCollectionViewModel Create(int rok, int miesiac, IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            // Rok and Miesiac are set after construction, and each setter reruns FiltryChange, so
            // the filter is built three times, once with no period and then once for each value.
            var viewModel = ViewModelSource.Create(() => new Dok4KPiRCollectionViewModel(unitOfWorkFactory));
            viewModel.Rok = rok;
            viewModel.Miesiac = miesiac;
            return viewModel;
        }
        /// <summary>
        /// Without a factory the default one from UnitOfWorkSource is used, and the collection is
        /// built over the Dokumenty set.
        /// </summary>
        protected Dok4KPiRCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ??
                UnitOfWorkSource.GetUnitOfWorkFactory(), (x) => x.Dokumenty)
        {
            this.SelectedEntities = new System.Collections.ObjectModel.ObservableCollection<Dokument>();
            // TypyKsiegowania must be filled before the saved type is checked against it below.
            this.TypyKsiegowania = TypZakupowy.GetAll();
            this.TypKsiegowania = Properties.Settings.Default.KPiRTypZakupowy;
            // A saved value that matches no known type falls back to the first type's Wartosc,
            // which is 1 with the current list, or to 1 if the list is empty.
            if (!TypyKsiegowania.Any(x => x.Wartosc == TypKsiegowania))
            {
                TypKsiegowania = TypyKsiegowania.FirstOrDefault()?.Wartosc ?? 1;
            }
            // Initialize default filters
            FVAT = true;
            FVATZakup = true;
            Paragon = true;
            eksportowe = true;
            Korekty = true;
            PZakupu = true;
            Rachunki = true;
            RachunkiZakupu = true;
            FRR = true;
            Zaliczkowe = true;
            Koncowe = true;
            Inne = true;
            // Assigning this calls the setter, which saves the setting and recomputes values only
            // if it differs from the default false.
            IsVatExempt = Properties.Settings.Default.KPiRZwolnionyZVat;
            FiltryChange();
        }
        public List<TypZakupowy> TypyKsiegowania { get; set; }

        /// <summary>
        /// The setter returns early on an equal value, so the settings file is saved only when the
        /// choice really changes.
        /// </summary>
        public int TypKsiegowania
        {
            get => _TypKsiegowania;
            set
            {
                if (_TypKsiegowania == value) return;
                _TypKsiegowania = value;
                Properties.Settings.Default.KPiRTypZakupowy = value;
                Properties.Settings.Default.Save();
                this.RaisePropertyChanged(x => x.TypKsiegowania);
            }
        }
        public int _Rok { get; set; }
        /// <summary>
        /// A value of 0 leaves the year unfiltered; the setter rebuilds the filter on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public int Rok
        {
            get => _Rok;
            set
            {
                _Rok = value;
                FiltryChange();
            }
        }
        public int _Miesiac { get; set; }
        /// <summary>
        /// A value of 0 leaves the month unfiltered, so documents from any month of the chosen year
        /// are listed.
        /// </summary>
        public int Miesiac
        {
            get => _Miesiac;
            set
            {
                _Miesiac = value;
                FiltryChange();
            }
        }

        /// <summary>
        /// These switches have no change notification of their own; the view applies them through
        /// FiltryChangeCommand.
        /// </summary>
        public bool FVAT { get; set; }
        public bool FVATZakup { get; set; }
        public bool Paragon { get; set; }
        public bool eksportowe { get; set; }
        public bool Korekty { get; set; }
        public bool PZakupu { get; set; }
        public bool Rachunki { get; set; }
        public bool RachunkiZakupu { get; set; }
        public bool FRR { get; set; }
        public bool Zaliczkowe { get; set; }
        public bool Koncowe { get; set; }
        public bool Inne { get; set; }

        private bool _IsVatExempt;

        /// <summary>
        /// Changing this saves it, recomputes WartoscKPiR for the loaded documents and refreshes
        /// the value column header.
        /// </summary>
        public bool IsVatExempt
        {
            get => _IsVatExempt;
            set
            {
                if (_IsVatExempt == value) return;
                _IsVatExempt = value;
                Properties.Settings.Default.KPiRZwolnionyZVat = value;
                Properties.Settings.Default.Save();
                UpdateEntitiesKpirValue();
                this.RaisePropertyChanged(x => x.IsVatExempt);
                this.RaisePropertyChanged(x => x.WartoscColumnHeader);
            }
        }

        public string WartoscColumnHeader => IsVatExempt ? "Wartość (brutto)" : "Wartość (netto)";

        private ICommand _FiltryChangeCommand;
        /// <summary>
        /// The command is created on first read and then reused.
        /// </summary>
        public ICommand FiltryChangeCommand
        {
            get
            {
                if (_FiltryChangeCommand == null)
                {
                    _FiltryChangeCommand = new DelegateCommand(FiltryChange);
                }
                return _FiltryChangeCommand;
            }
        }        
        /// <summary>
        /// Every call starts from empty lists, so switches that have been turned off leave no trace
        /// in the new filter.
        /// </summary>
        private void FiltryChange()
        {
            var baseExpressionList = new List<Expression<Func<Dokument, bool>>>();

            // Filtry dotyczące typu dokumentu
            var typeExpressionList = new List<Expression<Func<Dokument, bool>>>();
            AddTypeFilter(typeExpressionList, FVAT, TypyDokumentowEnum.FVSprzedaz);
            AddTypeFilter(typeExpressionList, FVATZakup, TypyDokumentowEnum.FVZakup);
            AddTypeFilter(typeExpressionList, Paragon, TypyDokumentowEnum.Paragon);
            AddTypeFilter(typeExpressionList, eksportowe, TypyDokumentowEnum.Feksportowa);
            AddTypeFilter(typeExpressionList, Korekty, TypyDokumentowEnum.FKorekta);
            AddTypeFilter(typeExpressionList, PZakupu, TypyDokumentowEnum.ParagonZakupu);
            AddTypeFilter(typeExpressionList, Rachunki, TypyDokumentowEnum.Rachunek);
            AddTypeFilter(typeExpressionList, RachunkiZakupu, TypyDokumentowEnum.RachunekZakupu);
            AddTypeFilter(typeExpressionList, FRR, TypyDokumentowEnum.FRR);
            AddTypeFilter(typeExpressionList, Zaliczkowe, TypyDokumentowEnum.Fzaliczkowa);
            AddTypeFilter(typeExpressionList, Koncowe, TypyDokumentowEnum.Fkoncowa);
            AddTypeFilter(typeExpressionList, Inne, TypyDokumentowEnum.ParagonZakupu);
            AddTypeFilter(typeExpressionList, Inne, TypyDokumentowEnum.Paragon);

            // If no type switch is on, no type condition is added and documents of every type
            // pass.
            if (typeExpressionList.Count > 0)
            {
                baseExpressionList.Add(CombineExpressions(typeExpressionList, useAnd: false));
            }

            // Pominięcie dokumentów już zaksięgowanych
            var zaksiegowaneIds = CreateUnitOfWork().KPiR.Select(k => k.DokumentID).ToList().Where(id => id.HasValue).Select(id => id.Value).ToList();
            if (zaksiegowaneIds.Count > 0)
            {
                baseExpressionList.Add(x => !zaksiegowaneIds.Contains(x.DokumentID));
            }
            // Filtry kalendarzowe
            if (this.Miesiac != 0)
            {
                // The lambda reads Miesiac through this, so it uses the property's value at the
                // time the expression is evaluated, not a copy taken here.
                var filtrMiesiaca = new FilterExpressionInfo<Dokument>(nameof(Dokument.Nazwa), x => x.DataWystawienia.Month == this.Miesiac);
                baseExpressionList.Add(filtrMiesiaca.Expression);
            }
            if (this.Rok != 0)
            {
                var filtrRoku = new FilterExpressionInfo<Dokument>(nameof(Dokument.Nazwa), x => x.DataWystawienia.Year == this.Rok);
                baseExpressionList.Add(filtrRoku.Expression);
            }

            // Przypisanie wynikowego wyrażenia
            if (baseExpressionList.Count > 0)
            {
                // Conditions are joined with AND; for example year 2024 and month 3 with two types
                // enabled gives (type A or type B) and not booked and month 3 and year 2024.
                FilterExpression = CombineExpressions(baseExpressionList, useAnd: true);
                this.RaisePropertiesChanged();
            }
            else
            {
                FilterExpression = null;
                this.RaisePropertiesChanged();
            }
        }
        #region Metody Pomocnicze
        /// <summary>
        /// Values are recomputed only after the base class has finished loading the entities.
        /// </summary>
        protected override void OnEntitiesLoaded(IFakturaDBContextUnitOfWork unitOfWork, IEnumerable<Dokument> entities)
        {
            base.OnEntitiesLoaded(unitOfWork, entities);
            UpdateEntitiesKpirValue();
        }

        /// <summary>
        /// Dodaje filtr dla określonego typu dokumentu jeśli jest włączony.
        /// </summary>
        private void AddTypeFilter(List<Expression<Func<Dokument, bool>>> expressions, bool isEnabled, TypyDokumentowEnum type)
        {
            if (!isEnabled) return;
            // Both sides are cast to int, so the enum values are compared by their numbers.
            expressions.Add(x => (int)x.TypDokumentu.TypyDokumentowEnum == (int)type);
        }

        /// <summary>
        /// Łączy listę wyrażeń używając operatora albo AND albo OR.
        /// </summary>
        private Expression<Func<Dokument, bool>> CombineExpressions(List<Expression<Func<Dokument, bool>>> expressions, bool useAnd)
        {
            // The list must not be empty, because expressions[0] would throw; every caller checks
            // Count first.
            Expression<Func<Dokument, bool>> resultExpression = expressions[0];
            // The result nests to the left: for a, b, c with AND it is ((a && b) && c), and it
            // takes the parameters of the last expression.
            for (int i = 1; i < expressions.Count; i++)
            {
                if (useAnd)
                    resultExpression = Expression.Lambda<Func<Dokument, bool>>(Expression.AndAlso(new SwapVisitor(resultExpression.Parameters[0], expressions[i].Parameters[0]).Visit(resultExpression.Body), expressions[i].Body), expressions[i].Parameters);
                else
                    resultExpression = Expression.Lambda<Func<Dokument, bool>>(Expression.OrElse(new SwapVisitor(resultExpression.Parameters[0], expressions[i].Parameters[0]).Visit(resultExpression.Body), expressions[i].Body), expressions[i].Parameters);
            }
            return resultExpression;
        }

        private void UpdateEntitiesKpirValue()
        {
            // Entities can still be null, for example when IsVatExempt is set in the constructor
            // before anything has loaded.
            if (Entities == null)
                return;

            foreach (var dokument in Entities)
            {
                dokument.WartoscKPiR = ObliczWartoscKpir(dokument, IsVatExempt);
            }
            // Documents are changed in place, so the collection notification is raised to make the
            // grid redraw them.
            this.RaisePropertyChanged(x => x.WartoscColumnHeader);
            this.RaisePropertyChanged(x => x.Entities);
        }

        /// <summary>
        /// Returns 0 for null. A document with no positions returns WartoscBrutto whether or not it
        /// is exempt. A correction adds up, for each position, its own value minus the value of the
        /// position it corrects: net 120 against an original 100 gives 20, and gross values are
        /// used when exempt.
        /// </summary>
        public static decimal ObliczWartoscKpir(Dokument dokument, bool isVatExempt)
        {
            if (dokument == null) return 0m;

            // Jeśli nie podano pozycji dokumentu (np. dokument spoza listy wg pozycji)
            if (dokument.PozycjeDokumentu == null || dokument.PozycjeDokumentu.Count == 0)
                return dokument.WartoscBrutto;

            // Dla korekt odliczez od wartosci nowej wartosc korygowanej
            if (dokument.TypDokumentu != null && dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
            {
                decimal wartosc = 0m;
                foreach (var pozycja in dokument.PozycjeDokumentu)
                {
                    wartosc += isVatExempt ? pozycja.WartoscBrutto : pozycja.WartoscNetto;
                    // Jeżeli pozycja koryguje inną pozycję
                    if (pozycja.OryginalnaPozycja != null)
                    {
                        wartosc -= isVatExempt ? pozycja.OryginalnaPozycja.WartoscBrutto : pozycja.OryginalnaPozycja.WartoscNetto;
                    }
                }
                return wartosc;
            }

            // Dla pozostałych dokumentów: gdy !IsVatExempt bierzemy WartoscNetto wszystkich pozycji, w przeciwnym razie WartoscBrutto dokumentu
            if (!isVatExempt)
            {
                // When not exempt, the net value is the sum of the positions' net values; when
                // exempt, the document's gross total is used as it is.
                return dokument.PozycjeDokumentu.Sum(x => x.WartoscNetto);
            }
            return dokument.WartoscBrutto;
        }
        #endregion
    }

    /// <summary>
    /// An item in the booking-type choice; only Wartosc is stored in the settings.
    /// </summary>
    public class TypZakupowy
    {
        public string Name { get; set; }
        public int Wartosc { get; set; }
        public static List<TypZakupowy> GetAll()
        {
            return new List<TypZakupowy>() { new TypZakupowy { Name = "Zakup towarów i materiałów", Wartosc = 1 }, new TypZakupowy { Name = "Koszty, wydatki", Wartosc = 2 } };
        }
    }
}
