/*
 * View model for the list of cash documents. It loads DokumentKasowy entities through the
 * collection base and narrows them with a filter built from the chosen document kind and an
 * optional date range. It then groups what remains into one cash report per day. Every reload,
 * deletion, filter change or change of selected document runs AktualizujPodsumowanie, which
 * rebuilds the daily reports, restores the selected report, refreshes the visible documents and
 * recomputes the inflow, outflow and balance strings. Other commands check permissions and open
 * editors for new documents, print reports and forms, edit the opening balance, and create KP
 * entries from invoices paid in cash.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using FakturaData;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.Reports;
using Desktop2.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Desktop2.ViewModels
{
    public class DokumentKasowyCollectionViewModel : CollectionViewModel<DokumentKasowy, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Day report whose documents are shown, or null when filtering leaves no reports.
        /// </summary>
        private RaportKasowyPodsumowanieItem selectedRaportKasowy;

        /// <summary>
        /// The instance is created through ViewModelSource, so callers get the DevExpress POCO
        /// wrapper rather than a plain object.
        /// </summary>
        public static new DokumentKasowyCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new DokumentKasowyCollectionViewModel(unitOfWorkFactory));
        }

        private ObservableCollection<RaportKasowyPodsumowanieItem> raportyKasowe = new();
        private ObservableCollection<DokumentKasowy> visibleDokumentyKasowe = new();

        protected DokumentKasowyCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DokumentyKasowe)
        {
            // The filters are set here, after the base constructors have set the repository, so
            // the list loads once, already filtered.
            InicjujFiltry();
            // Needed in addition to the filter setup, because FiltryChange returns before
            // computing the summary when no condition applies. An example is a stored kind that is
            // not one of the five options while the date range is off.
            AktualizujPodsumowanie(Entities);
        }

        public ObservableCollection<RaportKasowyPodsumowanieItem> RaportyKasowe
        {
            get { return raportyKasowe; }
            set
            {
                // Assigning null stores an empty collection instead, so the bound list never sees
                // null.
                raportyKasowe = value ?? new ObservableCollection<RaportKasowyPodsumowanieItem>();
                this.RaisePropertyChanged(x => x.RaportyKasowe);
            }
        }

        public ObservableCollection<DokumentKasowy> VisibleDokumentyKasowe
        {
            get { return visibleDokumentyKasowe; }
            set
            {
                visibleDokumentyKasowe = value ?? new ObservableCollection<DokumentKasowy>();
                this.RaisePropertyChanged(x => x.VisibleDokumentyKasowe);
            }
        }
        /// <summary>
        /// Every assignment, even of the same report, rebuilds VisibleDokumentyKasowe and may move
        /// SelectedEntity to the first document of that report.
        /// </summary>
        public RaportKasowyPodsumowanieItem SelectedRaportKasowy
        {
            get { return selectedRaportKasowy; }
            set
            {
                selectedRaportKasowy = value;
                this.RaisePropertyChanged(x => x.SelectedRaportKasowy);
                AktualizujWidoczneDokumenty();
            }
        }
        /// <summary>
        /// Plain auto-properties holding currency text. Their setters raise no notification;
        /// AktualizujPodsumowanie raises it for all properties after writing them.
        /// </summary>
        public string Wplaty { get; set; }
        public string Wyplaty { get; set; }
        public string Saldo { get; set; }
        public string SaldoPoprzednie { get; set; }

        /// <summary>
        /// Reloads through the base, then recomputes the reports and totals from the reloaded
        /// Entities.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            AktualizujPodsumowanie(Entities);
        }

        /// <summary>
        /// Uses the freshly loaded entities passed in rather than reading Entities again.
        /// </summary>
        protected override void OnEntitiesLoaded(IFakturaDBContextUnitOfWork unitOfWork, IEnumerable<DokumentKasowy> entities)
        {
            base.OnEntitiesLoaded(unitOfWork, entities);
            AktualizujPodsumowanie(entities);
        }

        /// <summary>
        /// Each change of the selected document recomputes the whole summary, including the daily
        /// reports and the report selection.
        /// </summary>
        protected override void OnSelectedEntityChanged()
        {
            base.OnSelectedEntityChanged();
            AktualizujPodsumowanie(Entities);
        }

        public virtual void ZaznaczWszystko()
        {
            // Only sends a string token on the default Messenger; the selecting is done by
            // whatever is registered for that message.
            Messenger.Default.Send<string>("DokumentKasowyCollectionSelectAll");
        }

        protected override void OnEntityDeleted(int primaryKey, DokumentKasowy entity)
        {
            base.OnEntityDeleted(primaryKey, entity);
            AktualizujPodsumowanie(Entities);
        }

        public string _SelectedRodzaj;
        /// <summary>
        /// Empty until the first FiltryChange call fills it with the five kind options.
        /// </summary>
        public ObservableCollection<string> filtersRodzaj = new ObservableCollection<string>();
        public ObservableCollection<string> FiltersRodzaj { get { return filtersRodzaj; } }

        /// <summary>
        /// Each assignment is written to settings at once and rebuilds the filter. No change
        /// notification is raised for SelectedRodzaj itself.
        /// </summary>
        public string SelectedRodzaj
        {
            get { return _SelectedRodzaj; }
            set
            {
                _SelectedRodzaj = value;
                Settings.Default.FilterRodzajKasa = value;
                Settings.Default.Save();
                FiltryChange();
            }
        }
        private DateTime? _DataOd;
        /// <summary>
        /// The date bounds are not stored in settings and start at one month back and today on each
        /// construction. They affect the filter only while UseDateRange is true, but every change
        /// still rebuilds it.
        /// </summary>
        public DateTime? DataOd
        {
            get { return _DataOd; }
            set
            {
                _DataOd = value;
                FiltryChange();
            }
        }
        private DateTime? _DataDo;
        public DateTime? DataDo
        {
            get { return _DataDo; }
            set
            {
                _DataDo = value;
                FiltryChange();
            }
        }
        private bool _UseDateRange;
        public bool UseDateRange
        {
            get { return _UseDateRange; }
            set
            {
                _UseDateRange = value;
                Settings.Default.FilterOkresKasa = value;
                Settings.Default.Save();
                this.RaisePropertyChanged(x => x.UseDateRange);
                FiltryChange();
            }
        }

        /// <summary>
        /// Builds FilterExpression from up to two conditions, document kind and date range, joined
        /// with AndAlso, then recomputes the summary. A kind outside FiltersRodzaj adds no
        /// condition. When no condition applies, the method returns early and the previous
        /// FilterExpression and summary stay in place.
        /// </summary>
        private void FiltryChange()
        {
            if (FiltersRodzaj.Count == 0)
            {
                filtersRodzaj = new ObservableCollection<string>();
                filtersRodzaj.Add("Wszystkie");
                filtersRodzaj.Add("KP");
                filtersRodzaj.Add("KW");
                filtersRodzaj.Add("BW");
                filtersRodzaj.Add("BP");
            }

            var filters = new List<Expression<Func<DokumentKasowy, bool>>>();

            if (FiltersRodzaj.Contains(SelectedRodzaj))
            {
                FilterExpressionInfo<DokumentKasowy> expressionInfo;
                // Choosing "Wszystkie" adds an always-true condition. With the date range on, the
                // result is that condition AndAlso the date test.
                if (SelectedRodzaj == "KP")
                    expressionInfo = new FilterExpressionInfo<DokumentKasowy>("Nazwa5", x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP);
                else if (SelectedRodzaj == "KW")
                    expressionInfo = new FilterExpressionInfo<DokumentKasowy>("Nazwa5", x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KW);
                else if (SelectedRodzaj == "BW")
                    expressionInfo = new FilterExpressionInfo<DokumentKasowy>("Nazwa5", x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BW);
                else if (SelectedRodzaj == "BP")
                    expressionInfo = new FilterExpressionInfo<DokumentKasowy>("Nazwa5", x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BP);
                else if (SelectedRodzaj == "Wszystkie")
                    expressionInfo = new FilterExpressionInfo<DokumentKasowy>("Nazwa5", x => true);
                else
                    return;

                filters.Add(expressionInfo.Expression);
            }

            if (UseDateRange)
            {
                if (DataOd != null && DataDo != null)
                {
                    // Both bounds are inclusive; the end bound compares the date only, so the
                    // documents of the whole last day count. The lambda reads DataOd and DataDo
                    // each time it runs, not when it is built.
                    var expressionInfo = new FilterExpressionInfo<DokumentKasowy>("Nazwa", x => x.DataWystawienia.Date <= DataDo && x.DataWystawienia >= DataOd);
                    filters.Add(expressionInfo.Expression);
                }
            }

            if (filters.Count == 0)
                return;

            // With a single condition, that lambda is used as it is.
            FilterExpression = filters[0];

            if (filters.Count > 1)
            {
                var expr = FilterExpression;

                for (int i = 1; i < filters.Count; i++)
                {
                    // Separately built lambdas have different parameter objects, and one lambda
                    // body may use only its own parameter. So the accumulated body is passed
                    // through SwapVisitor with both parameters before AndAlso joins it to the next
                    // body, and the new lambda takes the next filter's parameter.
                    expr = System.Linq.Expressions.Expression.Lambda<Func<DokumentKasowy, bool>>(
                        System.Linq.Expressions.Expression.AndAlso(
                            new SwapVisitor(expr.Parameters[0], filters[i].Parameters[0]).Visit(expr.Body),
                            filters[i].Body),
                        filters[i].Parameters
                    );
                }

                FilterExpression = expr;
            }

            AktualizujPodsumowanie(Entities);
        }

        private void InicjujFiltry()
        {
            // Backing fields are written directly so that the one FiltryChange at the end
            // recomputes everything. This also keeps UseDateRange from being saved back to settings.
            if (DataOd == null)
                _DataOd = DateTime.Today.AddMonths(-1);
            if (DataDo == null)
                _DataDo = DateTime.Today;

            // Only the range switch is read from settings; the dates have no stored value.
            _UseDateRange = Settings.Default.FilterOkresKasa;
            this.RaisePropertyChanged(x => x.UseDateRange);

            // An empty stored value falls back to "Wszystkie". Going through the setter saves the
            // setting and applies the filter (FiltryChange).
            if (Settings.Default.FilterRodzajKasa == "")
                SelectedRodzaj = "Wszystkie";
            else
                SelectedRodzaj = Settings.Default.FilterRodzajKasa;
        }

        /// <summary>
        /// Prints the selected daily report, or the filtered list when none is selected, with
        /// totals taken only over the printed documents.
        /// </summary>
        public virtual void DrukujRaport()
        {
            var rport = new RaportKasowy();
            var printedEntities = GetDocumentsForReportPrint();

            (rport.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = printedEntities;

            // Inflow counts KP and BW documents and outflow counts KW and BP, each summed by Kasa,
            // the same split as the on-screen summary.
            var entitieswpl = printedEntities.Where(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP || x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BW).Sum(x => x.Kasa);
            var entitieswyp = printedEntities.Where(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KW || x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BP).Sum(x => x.Kasa);

            if (SelectedRaportKasowy != null)
            {
                rport.SubTitle = "raport " + SelectedRaportKasowy.NumerRaportu + " z dnia " + SelectedRaportKasowy.Data.ToShortDateString();
            }
            else if (UseDateRange)
            {
                if (DataOd != null && DataDo != null)
                {
                    rport.SubTitle = "od " + DataOd.Value.ToShortDateString() + " do " + DataDo.Value.ToShortDateString();
                }
            }

            // The opening-balance date prefers the selected report over the date range, like the
            // subtitle above and the printed documents.
            DateTime? reportDate = null;
            if (SelectedRaportKasowy == null && UseDateRange && DataOd != null && DataDo != null)
            {
                reportDate = DataOd.Value;
            }
            else if (SelectedRaportKasowy != null)
            {
                reportDate = SelectedRaportKasowy.Data;
            }

            // A selected report's Data is a midnight date, so the opening balance covers only
            // earlier days and AktualneSaldo is the balance at the end of that day. Example: 130
            // brought forward plus inflow 40 minus outflow 10 prints 160. With no report and no
            // range, only the stored opening balance is used.
            var saldoPoprzednie = CalculateSaldoPoprzednie(reportDate);
            rport.SaldoPoprzednie = saldoPoprzednie;
            rport.AktualneSaldo = saldoPoprzednie + entitieswpl - entitieswyp;

            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, rport);
        }

        public override void New()
        {
            // Stops here when the session lacks the right to issue cash documents; the message is
            // shown by the check.
            if (BrakUprawnienWystawianieKasowe())
                return;

            New(GetDocumentServiceForNewDoc());
        }

        /// <summary>
        /// Returns true after showing a message when the session may not issue cash documents;
        /// callers stop when it returns true.
        /// </summary>
        private bool BrakUprawnienWystawianieKasowe()
        {
            if (SesjaUzytkownika.MoznaWystawic(GrupaDokumentow.Kasowe))
                return false;

            this.GetRequiredService<DevExpress.Mvvm.IMessageBoxService>().ShowMessage(Resources.Msg_BrakUprawnienDokumentyGrupy);
            return true;
        }

        public override bool CanEdit(DokumentKasowy projectionEntity)
        {
            // Editing needs both the session right for cash documents and whatever the base
            // allows; deletion below follows the same rule.
            return SesjaUzytkownika.MoznaEdytowac(GrupaDokumentow.Kasowe) && base.CanEdit(projectionEntity);
        }

        public override bool CanDelete(DokumentKasowy projectionEntity)
        {
            return SesjaUzytkownika.MoznaUsunac(GrupaDokumentow.Kasowe) && base.CanDelete(projectionEntity);
        }

        public virtual void NowaWplataKP()
        {
            OpenNewCashDocument(TypyDokumentowEnum.KP);
        }

        public virtual void NowaWyplataKW()
        {
            OpenNewCashDocument(TypyDokumentowEnum.KW);
        }

        public virtual void NowaBW()
        {
            OpenNewCashDocument(TypyDokumentowEnum.BW);
        }

        public virtual void NowaBP()
        {
            OpenNewCashDocument(TypyDokumentowEnum.BP);
        }

        public virtual void WplataBlankietowa()
        {
            // Prints a blank KP form instead of opening an editor; the next command does the same
            // for KW.
            DrukujPustyDokumentKasowy(TypyDokumentowEnum.KP);
        }

        public virtual void WyplataBlankietowa()
        {
            DrukujPustyDokumentKasowy(TypyDokumentowEnum.KW);
        }

        public virtual bool CanDrukujDokument()
        {
            return SelectedEntity != null;
        }

        public virtual void DrukujDokument()
        {
            if (SelectedEntity == null)
                return;

            // The report is bound to the single selected entity and built before the preview
            // opens.
            var rport = new DokKasowyMain();
            (rport.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = SelectedEntity;
            rport.CreateDocument();
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, rport);
        }

        /// <summary>
        /// Applies FilterExpression in memory, compiling it on each call. The result is a list, so
        /// callers can enumerate it several times. A null source gives an empty sequence, and a
        /// null filter lets everything through.
        /// </summary>
        private IEnumerable<DokumentKasowy> GetFilteredEntities(IEnumerable<DokumentKasowy> source)
        {
            if (source == null)
                return Enumerable.Empty<DokumentKasowy>();

            if (FilterExpression == null)
                return source.ToList();

            return source.Where(FilterExpression.Compile()).ToList();
        }

        /// <summary>
        /// The one place where the displayed state is rebuilt. Filtered entities feed the daily
        /// reports, which in turn set the selected report and the visible documents. The totals are
        /// written last.
        /// </summary>
        private void AktualizujPodsumowanie(IEnumerable<DokumentKasowy> source)
        {
            var visibleEntities = GetFilteredEntities(source);

            AktualizujRaportyKasowe(visibleEntities);

            var entitieswpl = visibleEntities.Where(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP || x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BW).Sum(x => x.Kasa);
            var entitieswyp = visibleEntities.Where(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KW || x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BP).Sum(x => x.Kasa);
            // The balance brought forward uses DataOd only while the date range is on. Otherwise
            // it is the stored opening balance alone, with no earlier documents added.
            var saldoPoprzednie = CalculateSaldoPoprzednie(UseDateRange ? _DataOd : null);
            // Example: opening 100 plus earlier Przychod 50 minus Rozchod 20 gives 130. Visible KP
            // of 40 and KW of 10 then give a Saldo of 160.
            var saldo = saldoPoprzednie + entitieswpl - entitieswyp;

            // Format "c2" writes currency text in the current culture with two decimals.
            Wplaty = entitieswpl.ToString("c2");
            Wyplaty = entitieswyp.ToString("c2");
            Saldo = saldo.ToString("c2");
            SaldoPoprzednie = saldoPoprzednie.ToString("c2");

            this.RaisePropertiesChanged();
        }

        /// <summary>
        /// The opening balance is StanPoczatkowyKasy of the first taxpayer record, or 0 when there
        /// is none. Given a date, every cash document issued strictly before it is loaded into
        /// memory, its Przychod added and its Rozchod subtracted; the comparison includes the time
        /// of day.
        /// </summary>
        private decimal CalculateSaldoPoprzednie(DateTime? dataOd)
        {
            using var unitOfWork = CreateUnitOfWork();

            var podatnik = unitOfWork.Podatnicy.FirstOrDefault();
            var stanPoczatkowy = podatnik?.StanPoczatkowyKasy ?? 0m;

            if (dataOd == null)
                return stanPoczatkowy;

            var wpisyPrzed = unitOfWork.DokumentyKasowe.ToList()
                .Where(x => x.DataWystawienia < dataOd.Value);

            var sumaWplat = wpisyPrzed.Sum(x => x.Przychod);
            var sumaWyplat = wpisyPrzed.Sum(x => x.Rozchod);

            return stanPoczatkowy + sumaWplat - sumaWyplat;
        }

        /// <summary>
        /// Shows a small modal dialog, built in code, to edit the first taxpayer's opening cash
        /// balance. Nothing happens when no taxpayer exists.
        /// </summary>
        public virtual void StanPoczatkowyKasy()
        {
            using var unitOfWork = CreateUnitOfWork();

            var podatnik = unitOfWork.Podatnicy.FirstOrDefault();
            if (podatnik == null)
                return;

            var spinEdit = new SpinEdit
            {
                EditValue = podatnik.StanPoczatkowyKasy,
                Mask = "c2",
                MaskUseAsDisplayFormat = true,
                Width = 160,
                Margin = new Thickness(8, 0, 0, 0)
            };

            var okButton = new SimpleButton
            {
                Content = "Wstaw",
                Width = 90,
                Margin = new Thickness(12, 0, 0, 0),
                IsDefault = true
            };

            var panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(16),
                VerticalAlignment = VerticalAlignment.Center
            };
            panel.Children.Add(new TextBlock { Text = "Stan początkowy kasy:", VerticalAlignment = VerticalAlignment.Center });
            panel.Children.Add(spinEdit);
            panel.Children.Add(okButton);

            var window = new ThemedWindow
            {
                Title = "Stan początkowy kasy",
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow,
                ShowIcon = false
            };

            // Only this button sets DialogResult to true. Closing the window any other way leaves
            // ShowDialog not true, and nothing is saved.
            okButton.Click += (s, e) =>
            {
                window.DialogResult = true;
                window.Close();
            };

            if (window.ShowDialog() == true)
            {
                // The value is saved through the same unit of work that loaded the taxpayer, and
                // the summary is then recomputed so the new opening balance shows.
                podatnik.StanPoczatkowyKasy = Convert.ToDecimal(spinEdit.Value);
                unitOfWork.SaveChanges();
                AktualizujPodsumowanie(Entities);
            }
        }

        /// <summary>
        /// Groups the given documents by calendar day, newest day first, one
        /// RaportKasowyPodsumowanieItem per day. The number is the day's position in that order,
        /// not a stored value: with days 5, 3 and 1 of a month, day 5 gets RK/001 and day 1 gets
        /// RK/003, each followed by that day's year. Numbers therefore shift when a newer day
        /// appears or the filter changes.
        /// </summary>
        private void AktualizujRaportyKasowe(IEnumerable<DokumentKasowy> source)
        {
            var raporty = source
                .OrderByDescending(x => x.DataWystawienia)
                .ThenByDescending(x => x.NumerAsInt)
                .ToList()
                .GroupBy(x => x.DataWystawienia.Date)
                .OrderByDescending(x => x.Key)
                .Select((group, index) => new RaportKasowyPodsumowanieItem
                {
                    NumerRaportu = string.Format("RK/{0:000}/{1}", index + 1, group.Key.Year),
                    Data = group.Key,
                    Wplaty = group.Where(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP || x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BW).Sum(x => x.Kasa),
                    Wyplaty = group.Where(x => x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KW || x.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.BP).Sum(x => x.Kasa),
                    Dokumenty = group.ToList()
                })
                .ToList();

            foreach (var raport in raporty)
            {
                // A day's balance is that day's inflow minus outflow, with nothing brought forward
                // from earlier days.
                raport.Saldo = raport.Wplaty - raport.Wyplaty;
            }

            RaportyKasowe = new ObservableCollection<RaportKasowyPodsumowanieItem>(raporty);

            if (raporty.Count == 0)
            {
                SelectedRaportKasowy = null;
                return;
            }

            // The previous selection survives only if a report with the same number and date still
            // exists; otherwise the newest report is selected. Each assignment also refreshes the
            // visible documents through the setter.
            if (SelectedRaportKasowy != null)
            {
                var selectedRaport = raporty.FirstOrDefault(x => x.NumerRaportu == SelectedRaportKasowy.NumerRaportu && x.Data == SelectedRaportKasowy.Data);
                SelectedRaportKasowy = selectedRaport ?? raporty.First();
            }
            else
            {
                SelectedRaportKasowy = raporty.First();
            }
        }

        /// <summary>
        /// Shows the selected report's documents oldest first, by date then number, or none when no
        /// report is selected.
        /// </summary>
        private void AktualizujWidoczneDokumenty()
        {
            var visibleDocuments = SelectedRaportKasowy != null
                ? SelectedRaportKasowy.Dokumenty.OrderBy(x => x.DataWystawienia).ThenBy(x => x.NumerAsInt).ToList()
                : new List<DokumentKasowy>();

            VisibleDokumentyKasowe = new ObservableCollection<DokumentKasowy>(visibleDocuments);

            // A selected document that is not in the shown report is replaced by the first shown
            // one, or by null when the report is empty.
            if (!VisibleDokumentyKasowe.Contains(SelectedEntity))
            {
                SelectedEntity = VisibleDokumentyKasowe.FirstOrDefault();
            }
        }

        private IList<DokumentKasowy> GetDocumentsForReportPrint()
        {
            // An empty or missing report selection falls back to all filtered entities, sorted the
            // same way.
            if (SelectedRaportKasowy != null && SelectedRaportKasowy.Dokumenty.Count > 0)
            {
                return SelectedRaportKasowy.Dokumenty.OrderBy(x => x.DataWystawienia).ThenBy(x => x.NumerAsInt).ToList();
            }

            return GetFilteredEntities(Entities).OrderBy(x => x.DataWystawienia).ThenBy(x => x.NumerAsInt).ToList();
        }

        /// <summary>
        /// Stores the ID of the first document type of the requested kind in the TypDokKasowy
        /// setting before New opens the editor. Nothing opens when the permission check fails or no
        /// such type exists.
        /// </summary>
        private void OpenNewCashDocument(TypyDokumentowEnum typ)
        {
            if (BrakUprawnienWystawianieKasowe())
                return;

            using (var unitOfWork = CreateUnitOfWork())
            {
                var typDok = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == typ);
                if (typDok == null)
                    return;

                Properties.Settings.Default.TypDokKasowy = typDok.TypDokumentuID;
                Properties.Settings.Default.Save();
            }

            New(GetDocumentServiceForNewDoc());
        }

        public virtual void DowodWplaty()
        {
            // Opens the payment receipt dialog for the selected document, modal over the main
            // window.
            new DowodWplatyView(new DowodWplatyViewModel(SelectedEntity)) { Owner = Application.Current.MainWindow }.ShowDialog();
        }
        /// <summary>
        /// Creates a KP entry for each sales invoice paid in cash within a period that has no KP
        /// yet, after the user confirms.
        /// </summary>
        public virtual void DodajRozliczoneGotowka()
        {
            DateTime od, dataDo;
            if (UseDateRange && DataOd != null && DataDo != null)
            {
                od = DataOd.Value.Date;
                dataDo = DataDo.Value.Date;
            }
            else
            {
                // Without an active range the current month is used, from day 1 to its last day;
                // in a 30-day month that is day 1 through day 30.
                od = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                dataDo = od.AddMonths(1).AddDays(-1);
            }

            if (!Komunikaty.Pytanie(
                    string.Format(Resources.DokumentKasowyCollection_PytanieWpisyKP, od, dataDo),
                    Resources.DokumentKasowy_DodajRozliczoneGotowka))
                return;

            int dodano = 0;

            // A context is created directly here rather than through CreateUnitOfWork.
            using var unitOfWork = new FakturaData.FakturaDBContext();

            var typKP = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.KP);
            if (typKP == null)
                return;

            // All documents are loaded and then filtered in memory. A document qualifies when it
            // was issued within the period, Zaplacono is above zero, its payment method name
            // contains "Gotówka" in any letter case, and its type belongs to the sales category.
            var faktury = unitOfWork.Dokumenty
                .ToList()
                .Where(d => d.DataWystawienia.Date >= od && d.DataWystawienia.Date <= dataDo)
                .Where(d => d.Zaplacono > 0)
                .Where(d => d.FormaPlatnosci != null && d.FormaPlatnosci.Name != null
                    && d.FormaPlatnosci.Name.IndexOf("Gotówka", StringComparison.OrdinalIgnoreCase) >= 0)
                .Where(d => d.TypDokumentu != null && d.TypDokumentu.KategoriaDokumentow != null
                    && d.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)
                .ToList();

            // Titles of every existing KP, with null titles taken as empty strings; the check
            // below matches invoice numbers against this list.
            var istniejaceTytuly = unitOfWork.DokumentyKasowe
                .ToList()
                .Where(k => k.TypDokumentu != null && k.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP)
                .Select(k => k.Tytulem ?? "")
                .ToList();

            foreach (var faktura in faktury)
            {
                string tytulem = "Zapłata za fakturę " + faktura.NumerDokumentu;
                // An invoice is skipped when its number occurs as a whole inside an existing KP
                // title (not as part of a longer number: "1/2026" is not in "11/2026"). Adding
                // each new title to the list stops a repeat within the same run.
                if (istniejaceTytuly.Any(t => Regex.IsMatch(t, @"(?<![\p{L}\p{N}/])" + Regex.Escape(faktura.NumerDokumentu ?? "\0") + @"(?![\p{L}\p{N}/])", RegexOptions.IgnoreCase)))
                    continue;

                // CalculateDokumentNumber returns the number text and fills the year, month and
                // sequence parts through the ref arguments.
                int numerRoku = 0, numerMiesiaca = 0, numerAsInt = 0;
                string numerDokumentu = Calculations.CalculateDokumentNumber(
                    faktura.DataWystawienia, typKP.TypDokumentuID, TypyDokumentowEnum.KP,
                    ref numerRoku, ref numerMiesiaca, ref numerAsInt);

                // The KP takes the invoice's issue date and counterparty, and its paid amount as
                // both Kasa and Przychod, with Rozchod set to 0.
                var wpisKP = new DokumentKasowy
                {
                    DataWystawienia = faktura.DataWystawienia,
                    TypDokumentuID = typKP.TypDokumentuID,
                    TypDokumentu = typKP,
                    NumerDokumentu = numerDokumentu,
                    NumerAsInt = numerAsInt,
                    NumerRoku = numerRoku,
                    NumerMiesiaca = numerMiesiaca,
                    KotrahentID = faktura.KotrahentID,
                    PodatnikID = faktura.PodatnikID ?? 1,
                    Kasa = faktura.Zaplacono,
                    Przychod = faktura.Zaplacono,
                    Rozchod = 0,
                    Tytulem = tytulem
                };

                unitOfWork.DokumentyKasowe.Add(wpisKP);
                // Saved one by one: the next KP's number is read from the saved ones.
                unitOfWork.SaveChanges();
                istniejaceTytuly.Add(tytulem);
                dodano++;
            }

            Komunikaty.Informacja(
                dodano > 0 ? string.Format(Resources.DokumentKasowyCollection_UtworzonoWpisyKP, dodano) : Resources.DokumentKasowyCollection_BrakNowychGotowkowych,
                Resources.DokumentKasowy_DodajRozliczoneGotowka);

            // The list reloads only when at least one entry was added.
            if (dodano > 0)
                Refresh();
        }

        /// <summary>
        /// Prints a form for the given kind, dated now, with a number from CalculateDokumentNumber.
        /// The entity is not added to the context here, and the method returns without printing
        /// when no type of that kind exists.
        /// </summary>
        private void DrukujPustyDokumentKasowy(TypyDokumentowEnum typ)
        {
            using (var unitOfWork = new FakturaDBContext())
            {
                var typDok = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == typ);
                if (typDok == null)
                    return;

                int numerRoku = 0, numerMiesiaca = 0, numerAsInt = 0;
                var now = DateTime.Now;
                var empty = new DokumentKasowy
                {
                    DataWystawienia = now,
                    TypDokumentuID = typDok.TypDokumentuID,
                    TypDokumentu = typDok,
                    NumerDokumentu = Calculations.CalculateDokumentNumber(now, typDok.TypDokumentuID, typ, ref numerRoku, ref numerMiesiaca, ref numerAsInt),
                    NumerAsInt = numerAsInt,
                    NumerRoku = numerRoku,
                    NumerMiesiaca = numerMiesiaca
                };

                var rport = new DokKasowyMain();
                (rport.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = empty;
                rport.CreateDocument();
                PrintHelper.ShowPrintPreview(Application.Current.MainWindow, rport);
            }
        }
    }
}
