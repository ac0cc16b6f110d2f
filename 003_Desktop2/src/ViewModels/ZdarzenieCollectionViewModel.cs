/*
 * Shows ledger rows from the unit of work's KPiR set for a chosen year and month. Setting either
 * period value rebuilds a combined filter expression and re-reads whether that month is closed,
 * which is stored as a row in StatusyKPiRMiesiecy. The closed flag enables or disables the
 * commands for inserting documents picked in a dialog, closing or reopening a month, copying rows
 * to the clipboard, deleting the selection and renumbering LP within a year. Each write opens its
 * own unit of work, saves once and then calls Refresh. OnEntitiesLoaded then rebuilds the year
 * list and the month status.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.XtraReports.UI;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common;
using Desktop2.Common.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;
using Desktop2.Reports;
using DevExpress.Xpf.Printing;
using DevExpress.DataAccess.ObjectBinding;
using System.Windows;
using Desktop2.Views.Common;
using Desktop2.Properties;
using System.Windows.Documents;
using FakturaData;

namespace Desktop2.ViewModels
{
    /// <summary>
    /// Holds ZdarzenieGospodarcze entities with int keys, read through IFakturaDBContextUnitOfWork.
    /// </summary>
    public class ZdarzenieCollectionViewModel : CollectionViewModel<ZdarzenieGospodarcze, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// The commands are kept as concrete DelegateCommand fields so RaiseKpirCommandState can
        /// call RaiseCanExecuteChanged on them. The public properties expose them only as ICommand.
        /// </summary>
        private DelegateCommand _wczytajDaneCommand;
        private DelegateCommand _zmienStatusMiesiacaCommand;
        private DelegateCommand _kopiujDoSchowkaCommand;
        private DelegateCommand _usunZaznaczoneCommand;
        private DelegateCommand _przenumerujLpCommand;

        protected override void OnInitializeInRuntime()
        {
            base.OnInitializeInRuntime();
        }

        /// <summary>
        /// Binds the KPiRReport to this whole view model and opens a print preview over the main
        /// window. The report's DataSource must be an ObjectDataSource, because the as-cast is
        /// dereferenced directly.
        /// </summary>
        public virtual void Drukuj()
        {
            var report = new KPiRReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, report);
        }

        /// <summary>
        /// Builds the instance through ViewModelSource so the DevExpress POCO proxy supplies
        /// services and property change notification. A null factory is passed on to the
        /// constructor, which falls back to UnitOfWorkSource.
        /// </summary>
        public static ZdarzenieCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new ZdarzenieCollectionViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// Scratch list reused by setFilterExpression, which clears it on every call.
        /// </summary>
        private List<Expression<Func<ZdarzenieGospodarcze, bool>>> allExpressions = new List<Expression<Func<ZdarzenieGospodarcze, bool>>>();

        /// <summary>
        /// The base class gets either the supplied factory or the default one, and x =&gt; x.KPiR
        /// picks the repository to list.
        /// </summary>
        protected ZdarzenieCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), (x => x.KPiR))
        {
            // OkresMiesiace must be filled before OkresMiesiac is assigned, because the next line
            // searches it.
            OkresMiesiace = Miesiac.GetMiesiaceZWszystkie();
            // Selects the entry whose Wartosc equals the current month, for example 3 in March. At
            // this point OkresRok is still 0, so the setter's status refresh takes the "brak
            // danych" branch and the command fields are still null.
            OkresMiesiac = OkresMiesiace.Where(x => x.Wartosc == DateTime.Now.Month).FirstOrDefault().Wartosc;
            SelectedEntities = new ObservableCollection<ZdarzenieGospodarcze>();
            _wczytajDaneCommand = new DelegateCommand(OnShowDokumenty, CanWczytajDane);
            _zmienStatusMiesiacaCommand = new DelegateCommand(ZmienStatusMiesiaca, CanZmienStatusMiesiaca);
            _kopiujDoSchowkaCommand = new DelegateCommand(KopiujDoSchowka, CanKopiujDoSchowka);
            _usunZaznaczoneCommand = new DelegateCommand(UsunZaznaczone, CanUsunZaznaczone);
            _przenumerujLpCommand = new DelegateCommand(PrzenumerujLp, CanPrzenumerujLp);
            WczytajDaneCommand = _wczytajDaneCommand;
            ZmienStatusMiesiacaCommand = _zmienStatusMiesiacaCommand;
            KopiujDoSchowkaCommand = _kopiujDoSchowkaCommand;
            UsunZaznaczoneCommand = _usunZaznaczoneCommand;
            PrzenumerujLpCommand = _przenumerujLpCommand;
            // The picker view model receives the same factory argument, which may be null.
            Dok4KPiRCollectionViewModel = Dok4KPiRCollectionViewModel.Create(unitOfWorkFactory);
            // UstawLata sets OkresRok to the newest year, and that setter rebuilds the filter. The
            // explicit status refresh that follows then runs with the command fields already
            // assigned.
            UstawLata();
            OdswiezStatusMiesiaca();
        }

        public List<int> OkresLata { get; set; }

        public ObservableCollection<ZdarzenieGospodarcze> SelectedEntities { get; set; }

        public int _OkresRok { get; set; }
        /// <summary>
        /// Every assignment, even one with the same value, rebuilds the filter and queries the
        /// month status again. A value of 0 means no year filter.
        /// </summary>
        public int OkresRok { get { return _OkresRok; } set { this._OkresRok = value; setFilterExpression(); OdswiezStatusMiesiaca(); } }

        public List<Miesiac> OkresMiesiace { get; set; }
        public int _OkresMiesiac { get; set; }
        /// <summary>
        /// Works like OkresRok: 0 removes the month condition from the filter and reports the
        /// status as unknown.
        /// </summary>
        public int OkresMiesiac { get { return _OkresMiesiac; } set { this._OkresMiesiac = value; setFilterExpression(); OdswiezStatusMiesiaca(); } }

        /// <summary>
        /// These three are plain auto-properties. Bindings learn of changes through
        /// RaisePropertiesChanged in RaiseKpirCommandState.
        /// </summary>
        public bool IsMonthClosed { get; set; }
        public string StatusMiesiaca { get; set; }
        public string PrzyciskStatusuMiesiaca { get; set; }

        /// <summary>
        /// Combines the active conditions with AndAlso. With OkresRok 2024 and OkresMiesiac 3, the
        /// result is x =&gt; x.DataZdarzenia.Year == OkresRok &amp;&amp; x.DataZdarzenia.Month ==
        /// OkresMiesiac. With both at 0, FilterExpression is null and nothing is filtered.
        /// </summary>
        private void setFilterExpression()
        {
            allExpressions.Clear();

            if (OkresRok != 0)
            {
                // The lambda captures this, so the year is read from the property when the query
                // is built, not copied here.
                var expressionFilder = new FilterExpressionInfo<ZdarzenieGospodarcze>("Nazwa", x => x.DataZdarzenia.Year == OkresRok);
                allExpressions.Add(expressionFilder.Expression);
            }

            if (OkresMiesiac != 0)
            {
                var expressionFilder = new FilterExpressionInfo<ZdarzenieGospodarcze>("Nazwa", x => x.DataZdarzenia.Month == OkresMiesiac);
                allExpressions.Add(expressionFilder.Expression);
            }

            if (allExpressions.Count == 0)
            {
                FilterExpression = null;
            }
            else
            {
                var exp = allExpressions[0];

                for (int i = 1; i < allExpressions.Count; i++)
                {
                    // SwapVisitor is given the accumulated lambda's parameter and the next
                    // lambda's parameter, and it visits the accumulated body. The merged body is
                    // wrapped over the next lambda's parameters, so both halves must refer to that
                    // single parameter for the lambda to be valid.
                    exp = System.Linq.Expressions.Expression.Lambda<Func<ZdarzenieGospodarcze, bool>>
                    (System.Linq.Expressions.Expression.AndAlso(new SwapVisitor(exp.Parameters[0], allExpressions[i].Parameters[0]).Visit(exp.Body), allExpressions[i].Body), allExpressions[i].Parameters);
                }

                this.FilterExpression = exp;
            }
        }

        /// <summary>
        /// Assigned once in the constructor; the private setters keep views from replacing them.
        /// </summary>
        public ICommand WczytajDaneCommand { get; private set; }

        public ICommand ZmienStatusMiesiacaCommand { get; private set; }
        public ICommand KopiujDoSchowkaCommand { get; private set; }
        public ICommand UsunZaznaczoneCommand { get; private set; }

        public ICommand PrzenumerujLpCommand { get; private set; }

        /// <summary>
        /// Created in the constructor and, if it is null, again in OnShowDokumenty without a
        /// factory argument.
        /// </summary>
        protected Dok4KPiRCollectionViewModel Dok4KPiRCollectionViewModel { get; private set; }

        /// <summary>
        /// Resolved by key on each access through the POCO service container.
        /// </summary>
        public IDialogService Dok4KPiRDialogService { get { return this.GetService<IDialogService>("Dok4KPiRDialogService"); } }

        /// <summary>
        /// Opens the document picker for the current period and books the documents picked in it.
        /// Nothing opens for a closed month.
        /// </summary>
        void OnShowDokumenty()
        {
            if (IsMonthClosed)
            {
                MessageBoxService.ShowMessage(
                    Desktop2.Properties.Resources.ZdarzenieGospodarczeCollection_MiesiacZamkniety,
                    Desktop2.Properties.Resources.ZdarzenieView_KPiR,
                    MessageButton.OK,
                    MessageIcon.Information);
                return;
            }

            if (Dok4KPiRCollectionViewModel == null)
            {
                Dok4KPiRCollectionViewModel = Dok4KPiRCollectionViewModel.Create();
            }

            // A period value of 0 is not copied, so the picker keeps whatever year or month it had
            // before.
            if (OkresRok != 0)
            {
                Dok4KPiRCollectionViewModel.Rok = OkresRok;
            }

            if (OkresMiesiac != 0)
            {
                Dok4KPiRCollectionViewModel.Miesiac = OkresMiesiac;
            }

            // Runs the picker's filter command so its list matches the period just set before the
            // dialog shows it.
            Dok4KPiRCollectionViewModel.FiltryChangeCommand.Execute(null);
            // The OK command's action does nothing. Only its identity matters, because ShowDialog
            // returns the UICommand that closed the dialog.
            var okCommand = new UICommand
            {
                Caption = AkceleratorHelper.CaptionAkceptacji("Wstaw"),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(
                    x => { },
                    x => true),
            };
            var cancelCommand = new UICommand
            {
                Id = MessageBoxResult.Cancel,
                Caption = "Anuluj",
                IsCancel = true,
                IsDefault = false
            };
            // Compared by reference, so Cancel or closing the window leaves the ledger untouched.
            if (Dok4KPiRDialogService.ShowDialog(new List<UICommand> { okCommand, cancelCommand }, "Wstaw dokumenty", Dok4KPiRCollectionViewModel) == okCommand)
            {
                WstawDokumenty(Dok4KPiRCollectionViewModel.SelectedEntities);
            }
        }

        /// <summary>
        /// Books the chosen documents, skipping those already in the book, with the purchase column
        /// and net/gross choice of the document picker.
        /// </summary>
        internal void WstawDokumenty(IEnumerable<Dokument> wybrane)
        {
            {
                // All new rows go into this single unit of work and are saved together by the one
                // SaveChanges at the end.
                var unitOfWork = CreateUnitOfWork();
                var typKsiegowania = Dok4KPiRCollectionViewModel.TypKsiegowania;
                var isVatExempt = Dok4KPiRCollectionViewModel.IsVatExempt;
                // Loads every booked DokumentID into memory and drops nulls. The ids added in the
                // loop also stop a document listed twice in wybrane from being booked twice.
                var existingIds = new HashSet<int>((unitOfWork.KPiR
                    .Select(k => k.DokumentID)
                    .ToList())
                    .Where(id => id.HasValue)
                    .Select(id => id.Value));
                // Caches the highest LP per year, because rows added but not yet saved are
                // invisible to the database query. If 2024 already ends at LP 17, two new 2024
                // documents get 18 and 19.
                var maxLpByYear = new Dictionary<int, int>();

                foreach (var dokument in wybrane)
                {
                    if (existingIds.Contains(dokument.DokumentID))
                    {
                        continue;
                    }

                    existingIds.Add(dokument.DokumentID);
                    int rokWpisu = dokument.DataWystawienia.Year;

                    if (!maxLpByYear.TryGetValue(rokWpisu, out int maxLp))
                    {
                        // For a year with no rows, Max over the nullable column yields null, so
                        // numbering starts at 1.
                        maxLp = unitOfWork.KPiR
                            .Where(k => k.DataZdarzenia.Year == rokWpisu)
                            .Max(k => (int?)k.LP) ?? 0;
                    }

                    maxLp++;
                    maxLpByYear[rokWpisu] = maxLp;
                    var kwota = Dok4KPiRCollectionViewModel.ObliczWartoscKpir(dokument, isVatExempt);

                    var entity = unitOfWork.KPiR.Create();
                    entity.LP = maxLp;
                    entity.AdresFirmy = dokument.Kotrahent.Adress;
                    entity.DataZdarzenia = dokument.DataWystawienia;
                    entity.MiesiacKsiegowania = dokument.DataWystawienia.Month;
                    entity.NazwaFirmy = dokument.Kotrahent.Name;
                    entity.NrDowoduKsiegowego = dokument.NumerDokumentu;
                    entity.RokKsiegowania = dokument.DataWystawienia.Year;
                    entity.DokumentID = dokument.DokumentID;
                    entity.OpisZdarzenia = dokument.TypDokumentu.Name;
                    // A picker value of 1 means revenue booking; any other value means costs. The
                    // same value later chooses the purchase column.
                    entity.TypKsiegowania = typKsiegowania == 1 ? TypKsiegowania.Przychodu : TypKsiegowania.Koszta;

                    // The category starts from the document's own type.
                    var kategoriaKpir = dokument.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum;
                    // A correction takes its category from the corrected document. That is
                    // OryginalnyDokument, or else the first original document reached through the
                    // positions. With no source or no category, it counts as sales, and a
                    // purchase-invoice source counts as a purchase.
                    if (dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
                    {
                        var zrodlo = dokument.OryginalnyDokument;
                        if (zrodlo == null && dokument.PozycjeDokumentu != null)
                        {
                            zrodlo = dokument.PozycjeDokumentu
                                .Where(p => p.OryginalnaPozycja != null)
                                .Select(p => p.OryginalnaPozycja.Dokument)
                                .FirstOrDefault(d => d != null);
                        }

                        kategoriaKpir = zrodlo?.TypDokumentu?.KategoriaDokumentow != null ? zrodlo.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum : KategorieDokumentowEnum.DokumentySprzedazowe;
                        if (zrodlo?.TypDokumentu?.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup)
                        {
                            kategoriaKpir = KategorieDokumentowEnum.DokumentyZakupowe;
                        }
                    }

                    // A purchase invoice always counts as a purchase, whatever its category says.
                    if (dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup)
                    {
                        kategoriaKpir = KategorieDokumentowEnum.DokumentyZakupowe;
                    }

                    // Sales fill WartSprzedanychTowarow, and purchases fill ZakupTowarowHandlowych
                    // or PozostaleWydatki. Any other category leaves every amount column as Create
                    // left it.
                    if (kategoriaKpir == KategorieDokumentowEnum.DokumentySprzedazowe)
                    {
                        entity.WartSprzedanychTowarow = kwota;
                    }
                    else if (kategoriaKpir == KategorieDokumentowEnum.DokumentyZakupowe)
                    {
                        if (typKsiegowania == 1)
                        {
                            entity.ZakupTowarowHandlowych = kwota;
                        }
                        else
                        {
                            entity.PozostaleWydatki = kwota;
                        }
                    }

                    // Totals come only from the fields named here. A purchase of 200 with
                    // typKsiegowania 2 goes to PozostaleWydatki and raises RazemWydatki by 200.
                    entity.RazemPrzychody = entity.WartSprzedanychTowarow + entity.PozostalePrzychody;
                    entity.RazemWydatki = entity.PozostaleWydatki + entity.Wynagrodzenie;

                    unitOfWork.KPiR.Add(entity);
                }
                unitOfWork.SaveChanges();
                // Reloads the list through the base class so the new rows appear.
                Refresh();
            }
        }

        /// <summary>
        /// After each load, the year list may gain years from new rows, and the closed flag is
        /// re-read for the current period.
        /// </summary>
        protected override void OnEntitiesLoaded(IFakturaDBContextUnitOfWork unitOfWork, IEnumerable<ZdarzenieGospodarcze> entities)
        {
            base.OnEntitiesLoaded(unitOfWork, entities);
            UstawLata();
            OdswiezStatusMiesiaca();
        }

        /// <summary>
        /// The year list is the current year plus every positive RokKsiegowania in the ledger,
        /// newest first. If OkresRok is not among them, as with 0 at startup, the newest year is
        /// chosen, and its setter refreshes the filter and status. Otherwise only change
        /// notifications are raised so the refreshed OkresLata reaches the view.
        /// </summary>
        private void UstawLata()
        {
            var hashSetLata = new HashSet<int> { DateTime.Now.Year };
            var lataZUnitow = CreateUnitOfWork().KPiR.Select(x => x.RokKsiegowania).Distinct().ToList();
            foreach (int rok in lataZUnitow)
            {
                if (rok > 0)
                {
                    hashSetLata.Add(rok);
                }
            }

            OkresLata = hashSetLata.OrderByDescending(x => x).ToList();
            if (OkresLata.Count == 0)
            {
                OkresLata.Add(DateTime.Now.Year);
            }

            if (!OkresLata.Contains(OkresRok))
            {
                OkresRok = OkresLata.First();
            }
            else
            {
                this.RaisePropertiesChanged();
            }
        }

        /// <summary>
        /// New, edit and delete are blocked while the selected month is closed; edit and delete
        /// also need a row.
        /// </summary>
        public bool CanNew()
        {
            return !IsMonthClosed;
        }

        public bool CanEdit(ZdarzenieGospodarcze entity)
        {
            return !IsMonthClosed && entity != null;
        }

        public bool CanDelete(ZdarzenieGospodarcze entity)
        {
            return !IsMonthClosed && entity != null;
        }

        private bool CanWczytajDane()
        {
            return !IsMonthClosed;
        }

        /// <summary>
        /// Closing needs a concrete year and month, so a month value of 0 cannot be closed.
        /// </summary>
        private bool CanZmienStatusMiesiaca()
        {
            return OkresRok > 0 && OkresMiesiac > 0;
        }

        /// <summary>
        /// Enabled by a non-empty multi-selection or a single current row.
        /// </summary>
        private bool CanKopiujDoSchowka()
        {
            return ((SelectedEntities is not null && SelectedEntities.Count > 0) || (SelectedEntity is not null));
        }

        /// <summary>
        /// The multi-selection takes precedence over SelectedEntity. Each row becomes one
        /// tab-separated line: LP, short date, document number, company, description, income and
        /// expenses. The amounts use the current culture, so 1234.5 becomes "1234,50" under Polish
        /// settings.
        /// </summary>
        private void KopiujDoSchowka()
        {
            var entities = (SelectedEntities is not null && SelectedEntities.Count > 0)
                ? SelectedEntities.ToList()
                : SelectedEntity is not null
                    ? new List<ZdarzenieGospodarcze> { SelectedEntity }
                    : new List<ZdarzenieGospodarcze>();
            if (entities.Count == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            foreach (var entity in entities)
            {
                sb.AppendLine(string.Join("\t", new[]
                {
                    entity.LP.ToString(),
                    entity.DataZdarzenia.ToShortDateString(),
                    entity.NrDowoduKsiegowego ?? string.Empty,
                    entity.NazwaFirmy ?? string.Empty,
                    entity.OpisZdarzenia ?? string.Empty,
                    entity.RazemPrzychody.ToString("0.00"),
                    entity.RazemWydatki.ToString("0.00")
                }));
            }

            Clipboard.SetText(sb.ToString());

            MessageBoxService.ShowMessage(
                Desktop2.Properties.Resources.ZdarzenieGospodarczeCollection_SkopiowanoDoSchowka,
                Desktop2.Properties.Resources.ZdarzenieView_KPiR,
                MessageButton.OK,
                MessageIcon.Information);
        }

        private bool CanUsunZaznaczone()
        {
            return !IsMonthClosed && SelectedEntities is not null && SelectedEntities.Count > 0;
        }

        /// <summary>
        /// The guard repeats the CanExecute checks for direct calls.
        /// </summary>
        private void UsunZaznaczone()
        {
            if (IsMonthClosed || SelectedEntities is null || SelectedEntities.Count == 0)
            {
                return;
            }

            // Copied before the dialog so later selection changes do not affect what is deleted.
            var selected = SelectedEntities.ToList();
            if (MessageBoxService.ShowMessage(
                string.Format(Desktop2.Properties.Resources.ZdarzenieGospodarczeCollection_PotwierdzUsunZaznaczone, selected.Count),
                Desktop2.Properties.Resources.ZdarzenieView_KPiR,
                MessageButton.YesNo,
                MessageIcon.Question) != MessageResult.Yes)
            {
                return;
            }

            IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
            foreach (var selectedItem in selected)
            {
                // Each row is looked up again in a fresh unit of work by its id, and rows that are
                // no longer found are skipped.
                var entity = unitOfWork.KPiR.Find(selectedItem.ZdarzenieGospodarczeId);
                if (entity is not null)
                {
                    unitOfWork.KPiR.Remove(entity);
                }
            }

            unitOfWork.SaveChanges();
            // The selection is cleared before reloading, because the removed rows would otherwise
            // stay selected.
            SelectedEntities.Clear();
            Refresh();
        }

        private bool CanPrzenumerujLp()
        {
            return !IsMonthClosed && OkresRok > 0;
        }

        /// <summary>
        /// Only the selected month's status is checked, but rows of every month in OkresRok are
        /// renumbered.
        /// </summary>
        private void PrzenumerujLp()
        {
            if (IsMonthClosed || OkresRok <= 0)
            {
                return;
            }

            if (MessageBoxService.ShowMessage(
                string.Format(Desktop2.Properties.Resources.ZdarzenieGospodarczeCollection_PotwierdzPrzenumerujLp, OkresRok),
                Desktop2.Properties.Resources.ZdarzenieView_KPiR,
                MessageButton.YesNo,
                MessageIcon.Question) != MessageResult.Yes)
            {
                return;
            }

            IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
            // Sorts by date and then by the old LP, so rows sharing a date keep their relative
            // order.
            var items = unitOfWork.KPiR
                .Where(x => x.DataZdarzenia.Year == OkresRok)
                .OrderBy(x => x.DataZdarzenia)
                .ThenBy(x => x.LP)
                .ToList();

            // Assigns 1..n and touches only changed rows. Old LPs 1, 3, 3 on increasing dates
            // become 1, 2, 3, with only the second row modified.
            int lp = 0;
            foreach (var item in items)
            {
                lp++;
                if (item.LP != lp)
                {
                    item.LP = lp;
                }
            }

            unitOfWork.SaveChanges();
            Refresh();

            MessageBoxService.ShowMessage(
                string.Format(Desktop2.Properties.Resources.ZdarzenieGospodarczeCollection_PrzenumerowanoLp, items.Count, OkresRok),
                Desktop2.Properties.Resources.ZdarzenieView_KPiR,
                MessageButton.OK,
                MessageIcon.Information);
        }

        /// <summary>
        /// Toggles the month: no status row means open, so one is created to close it; an existing
        /// row is removed to reopen it.
        /// </summary>
        private void ZmienStatusMiesiaca()
        {
            if (OkresRok <= 0 || OkresMiesiac <= 0)
            {
                return;
            }

            IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
            var status = unitOfWork.StatusyKPiRMiesiecy.FirstOrDefault(x => x.Rok == OkresRok && x.Miesiac == OkresMiesiac);
            if (status is null)
            {
                status = unitOfWork.StatusyKPiRMiesiecy.Create();
                status.Rok = OkresRok;
                status.Miesiac = OkresMiesiac;
                unitOfWork.StatusyKPiRMiesiecy.Add(status);
            }
            else
            {
                unitOfWork.StatusyKPiRMiesiecy.Remove(status);
            }

            unitOfWork.SaveChanges();
            OdswiezStatusMiesiaca();
            Refresh();
        }

        /// <summary>
        /// A month counts as closed if any status row matches the year and month. The method is
        /// static so callers can check with their own unit of work.
        /// </summary>
        public static bool IsMiesiacZamkniety(IFakturaDBContextUnitOfWork unitOfWork, int rok, int miesiac)
        {
            return unitOfWork.StatusyKPiRMiesiecy.Any(x => x.Rok == rok && x.Miesiac == miesiac);
        }

        /// <summary>
        /// Called from the period setters, including during construction before the commands exist.
        /// </summary>
        private void OdswiezStatusMiesiaca()
        {
            if (OkresRok <= 0 || OkresMiesiac <= 0)
            {
                IsMonthClosed = false;
                StatusMiesiaca = "Status miesiąca: brak danych";
                PrzyciskStatusuMiesiaca = "Zamknij miesiąc";
                RaiseKpirCommandState();
                return;
            }

            var unitOfWork = CreateUnitOfWork();
            IsMonthClosed = IsMiesiacZamkniety(unitOfWork, OkresRok, OkresMiesiac);
            StatusMiesiaca = IsMonthClosed ? "Status miesiąca: zamknięty" : "Status miesiąca: otwarty";
            PrzyciskStatusuMiesiaca = IsMonthClosed ? "Otwórz miesiąc" : "Zamknij miesiąc";
            RaiseKpirCommandState();
        }

        /// <summary>
        /// The null-conditional calls cover the construction phase, when this can run before the
        /// command fields are assigned. RaisePropertiesChanged then notifies for all properties at
        /// once, including IsMonthClosed, StatusMiesiaca and PrzyciskStatusuMiesiaca.
        /// </summary>
        private void RaiseKpirCommandState()
        {
            _wczytajDaneCommand?.RaiseCanExecuteChanged();
            _zmienStatusMiesiacaCommand?.RaiseCanExecuteChanged();
            _kopiujDoSchowkaCommand?.RaiseCanExecuteChanged();
            _usunZaznaczoneCommand?.RaiseCanExecuteChanged();
            _przenumerujLpCommand?.RaiseCanExecuteChanged();
            this.RaisePropertiesChanged();
        }
    }
}
