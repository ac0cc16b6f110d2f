/*
 * Code-behind for the document editor. It routes events from the items grid, the buyer and payer
 * lookups, the payment field and the due-date fields to DokumentViewModel methods, and keeps the
 * embedded invoice preview in step with them. The constructor sets up access-key underlines and
 * preview visibility. Loaded wires theme, messenger, accelerator and view-model event
 * subscriptions, and Unloaded removes them, so the two handlers must stay paired. Inline
 * recalculation and new-row commits share the _przeliczanieInline flag to avoid re-entry, and the
 * items column layout is restored from one XML file on grid load and saved back on unload.
 */
using System;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid.LookUp;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Desktop2.Common.ViewModel;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using Desktop2.Views.Printing;

namespace Desktop2.Views
{
    public partial class DokumentView : System.Windows.Controls.UserControl
    {
        private const double TowaryGridMinHeight = 180d;
        private const double TowaryLayoutSafetyMargin = 48d;
        private const double TowaryGridMaxRatio = 0.55;
        /// <summary>
        /// FontBazowyVB6 at window height WysokoscBazowaVB6 is the reference point from which
        /// PrzeliczFontZakladek scales the tab font.
        /// </summary>
        private const double WysokoscBazowaVB6 = 595d;
        private const double FontBazowyVB6 = 11d;

        /// <summary>
        /// Set while a cell edit or a new row is being pushed into the view model. Both grid
        /// handlers return early while it is set, so grid changes they cause themselves are not
        /// treated as fresh edits.
        /// </summary>
        private bool _przeliczanieInline;
        /// <summary>
        /// Static, so positions copied in one document view can be pasted into any other view in
        /// the process. It holds references to the copied rows, not copies of them.
        /// </summary>
        private static List<PozycjaDokumentu> _clipboardPozycje;
        /// <summary>
        /// Ensures the serialization handlers in GridControl_Loaded are attached only once per
        /// view, even if the grid loads repeatedly.
        /// </summary>
        private bool _priceColsSerializationBlocked;
        /// <summary>
        /// View model whose preview and grid refresh events are currently subscribed; it is null
        /// after Unloaded.
        /// </summary>
        private DokumentViewModel _vmPodgladu;
        /// <summary>
        /// View model whose preview cleanup event is subscribed. It is tracked separately from
        /// _vmPodgladu and replaced only when DataContext holds a different view model.
        /// </summary>
        private DokumentViewModel _vmSprzatania;
        /// <summary>
        /// Created on the first qualifying edit and then reused as a restartable one-shot delay.
        /// </summary>
        private DispatcherTimer _timerOdswiezeniaPoEdycji;

        // Pola przeliczane natychmiast.
        private static readonly HashSet<string> PolaPrzeliczane = new HashSet<string> { "Ilosc", "Rabat", "CenaNetto", "CenaBrutto", "StawkaVATID" };

        // Pola kontrahenta (nabywca i płatnik) widoczne na wydruku - ich ręczna edycja odświeża podgląd PDF.
        private static readonly HashSet<string> PolaKontrahentowNaWydruku = new HashSet<string>(StringComparer.Ordinal)
        {
            "Adresfirmy", "NIPFirmy", "KodFirmy", "MiejscowoscFirmy",
            "NazwaPlatnika", "AdresPlatnika", "NIPPlatnika", "KodPlatnika", "MiejscowoscPlatnika"
        };

        // --- Pomiar czasu startu (diagnostyka wolnego otwierania faktur) ---
        // Cel: zmierzyć, ile z czasu otwarcia zabiera konstrukcja widoku (InitializeComponent) oraz ile
        // czasu drzewo UI (layout + pierwsze renderowanie) rysuje się po zwróceniu sterowania przez ctor.
        // Każdy hook sam się odłącza (operacja jednorazowa) - zero kosztu w dalszej pracy nad dokumentem.
        private System.Diagnostics.Stopwatch _perfCtor;

        /// <summary>
        /// Runs on the first LayoutUpdated only. Detaching first matters because LayoutUpdated is
        /// raised after every layout pass.
        /// </summary>
        private void OnPerfLayoutUpdatedOnce(object sender, EventArgs e)
        {
            LayoutUpdated -= OnPerfLayoutUpdatedOnce;
            App.LogStartup("PERF: DokumentView - pierwszy LayoutUpdated (Measure/Arrange gotowe): "
                + (_perfCtor?.ElapsedMilliseconds) + " ms od ctor.");
        }

        private void OnPerfFirstRender(object sender, EventArgs e)
        {
            // Rendering is raised once per frame, so the handler removes itself before doing any
            // work.
            CompositionTarget.Rendering -= OnPerfFirstRender;
            int elementy = 0;
            // A failure while counting is ignored, and the log then reports 0 elements.
            try { elementy = PerfZliczDrzewo(this, 0); } catch { }

            // Ile encji śledzi ChangeTracker kontekstu dokumentu (najliczniejsze typy).
            try
            {
                var vm = DataContext as DokumentViewModel;
                // Reaches the context through properties named UnitOfWork and Context, public or
                // not, via reflection. If either property is missing, the chain yields null and
                // nothing is logged.
                var uow = vm?.GetType().GetProperty("UnitOfWork", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(vm);
                var ctx = uow?.GetType().GetProperty("Context", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(uow) as DbContext;
                if (ctx != null)
                {
                    var wpisy = ctx.ChangeTracker.Entries().ToList();
                    // Groups tracked entries by the name of each entity type's base type, falling
                    // back to the type's own name, and keeps the eight largest groups as
                    // name=count pairs.
                    var grupy = wpisy
                        .GroupBy(x => x.Entity.GetType().BaseType?.Name ?? x.Entity.GetType().Name)
                        .OrderByDescending(g => g.Count())
                        .Take(8)
                        .Select(g => g.Key + "=" + g.Count());
                    App.LogStartup("PERF: ChangeTracker dokumentu (ctxHash=" + ctx.GetHashCode() + ") sledzi " + wpisy.Count
                        + " encji | " + string.Join(", ", grupy));
                }
            }
            catch (Exception ex)
            {
                // Any reflection or tracker failure is logged here instead of propagating into the
                // render callback.
                App.LogStartup("PERF: ChangeTracker - nie odczytano: " + ex.Message);
            }

            App.LogStartup("PERF: DokumentView - pierwsza klatka renderu: " + _perfCtor?.ElapsedMilliseconds
                + " ms od ctor, elementow w drzewie wizualnym: " + elementy + ".");
        }

        /// <summary>
        /// Counts the visual tree recursively: each node counts 1 plus its children's counts, so a
        /// root with two childless children gives 3. Nodes deeper than 60 levels are not counted,
        /// which also bounds the recursion.
        /// </summary>
        private static int PerfZliczDrzewo(System.Windows.DependencyObject root, int glebokosc)
        {
            if (root == null || glebokosc > 60) return 0;
            int n = 1;
            int dzieci = System.Windows.Media.VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < dzieci; i++)
                n += PerfZliczDrzewo(System.Windows.Media.VisualTreeHelper.GetChild(root, i), glebokosc + 1);
            return n;
        }
        // --- Koniec pomiaru czasu startu ---

        private readonly Common.AkceleratorRejestr _akc = new Common.AkceleratorRejestr();

        public DokumentView()
        {
            // This stopwatch is kept in _perfCtor, so the one-shot hooks can report their times
            // relative to construction.
            var sc = System.Diagnostics.Stopwatch.StartNew();
            App.LogStartup("PERF: DokumentView ctor ENTER (przed InitializeComponent).");
            this.InitializeComponent();
            App.LogStartup("PERF: DokumentView ctor - po InitializeComponent (parsowanie XAML): "
                + sc.ElapsedMilliseconds + " ms.");

            // Underlines access-key letters in captions taken from resources. The leading
            // underscore follows the WPF access-key convention and marks the first letter.
            Common.AkceleratorHelper.PodkreslLitere(txtDodajPozycje2, "_" + Properties.Resources.DokView_DodajPozycjeShiftIns);
            Common.AkceleratorHelper.PodkreslLitere(txtDodajZListy2, Common.AkceleratorHelper.WstawAkcelerator(Properties.Resources.DokView_DodajZListyCtrlLLower, 'L'));
            Common.AkceleratorHelper.PodkreslLitere(txtEdytujPozycje2, "_" + Properties.Resources.DokView_EdytujPozycje);
            Common.AkceleratorHelper.PodkreslLitere(txtUsunPozycje2, "_" + Properties.Resources.DokView_UsunPozycje);
            Common.AkceleratorHelper.PodkreslLitere(txtZalaczniki, "📎 Z" + '\u005F' + "ałączniki...");
            // Applied before the first display so the preview column is already sized; it is
            // applied again on Loaded.
            ZastosujWidocznoscPodgladu();

            // Hooki pomiaru (jednorazowe, usuwane po pierwszym zajściu - patrz komentarz w klasie).
            LayoutUpdated += OnPerfLayoutUpdatedOnce;
            // Both measurement hooks detach themselves after their first call.
            CompositionTarget.Rendering += OnPerfFirstRender;
            _perfCtor = sc;

            // Loaded may run again after Unloaded, and every subscription made here has a matching
            // removal in the Unloaded handler.
            Loaded += (s, e) =>
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                App.LogStartup("PERF: DokumentView.Loaded ENTER.");
                // Brings the due-date overlay and the bank-account fields in line with values that
                // were bound before the view loaded.
                UpdateTerminDateOverlay();
                UpdateKontoBankoweVisibility();
                ApplyCurrentAppTheme();
                PrzeliczFontZakladek();
                App.LogStartup("PERF: DokumentView.Loaded - po ApplyCurrentAppTheme: " + sw.ElapsedMilliseconds + " ms.");
                ZastosujWidocznoscPodgladu();
                App.LogStartup("PERF: DokumentView.Loaded - po ZastosujWidocznoscPodgladu: " + sw.ElapsedMilliseconds + " ms.");
                // Removed in Unloaded so that the application-wide theme event stops reaching a
                // view that is no longer loaded.
                ThemeManager.ApplicationThemeChanged += OnAppThemeChanged;
                podgladFaktury?.PodepnijMenuPodgladu();
                // Subscribes to the current view model's refresh requests. Calling it again with
                // the same view model changes nothing.
                PodepnijOdswiezaniePodgladu();
                // Deferred to Loaded priority, so the preview fills itself only after this layout
                // pass and only when it is still empty.
                Dispatcher.BeginInvoke((Action)(() => podgladFaktury?.OdswiezJesliPusty()), DispatcherPriority.Loaded);
                // Messages sent with the PodgladWewnatrzChanged token switch the embedded preview
                // in or out through PrzelaczPodglad.
                Messenger.Default.Register<string>(this, "PodgladWewnatrzChanged", PrzelaczPodglad);
                // Alt+A opens the attachments dialog, the same as the button does. The
                // registration is cleared again in Unloaded.
                _akc.Zarejestruj(this, System.Windows.Input.Key.A, System.Windows.Input.ModifierKeys.Alt, () => ZalacznikiButton_Click(this, null));

                (DataContext as Desktop2.ViewModels.DokumentViewModel)?.OdswiezPasekStanuSum();
                App.LogStartup("PERF: DokumentView.Loaded EXIT - RAZEM " + sw.ElapsedMilliseconds + " ms.");
            };
            Unloaded += (s, e) =>
            {
                ThemeManager.ApplicationThemeChanged -= OnAppThemeChanged;
                OdepnijOdswiezaniePodgladu();
                // Removes every messenger registration made for this view, including the
                // PodgladWewnatrzChanged one.
                Messenger.Default.Unregister(this);
                _akc.Wyczysc();
                Messenger.Default.Send("\u0001", "PasekStanuSumyChanged");
            };
        }

        /// <summary>
        /// Moves podgladFaktury into or out of the host according to the PodgladWewnatrzAplikacji
        /// setting, so with the preview off the control is detached from the tree, not just hidden.
        /// With it on, the preview column gets 2.3 star and the splitter 6 pixels. With it off,
        /// both widths are 0 and the editor panel is capped at a width of 1150.
        /// </summary>
        private void ZastosujWidocznoscPodgladu()
        {
            bool wewnatrz = Properties.Settings.Default.PodgladWewnatrzAplikacji;
            // Each branch changes Child only when it has to, so the control is not re-parented on
            // every call.
            if (documentPreviewHost != null && !wewnatrz && documentPreviewHost.Child != null)
            {
                documentPreviewHost.Child = null;
            }
            else if (documentPreviewHost != null && wewnatrz && documentPreviewHost.Child == null)
            {
                documentPreviewHost.Child = podgladFaktury;
            }
            if (documentPreviewHost != null) documentPreviewHost.Visibility = wewnatrz ? Visibility.Visible : Visibility.Collapsed;
            if (previewSplitter != null) previewSplitter.Visibility = wewnatrz ? Visibility.Visible : Visibility.Collapsed;
            if (previewColumn != null) previewColumn.Width = wewnatrz ? new GridLength(2.3, GridUnitType.Star) : new GridLength(0);
            if (previewSplitterColumn != null) previewSplitterColumn.Width = wewnatrz ? new GridLength(6) : new GridLength(0);
            if (documentEditorPanel != null) documentEditorPanel.MaxWidth = wewnatrz ? double.PositiveInfinity : 1150;
        }

        private void PrzelaczPodglad(string _)
        {
            ZastosujWidocznoscPodgladu();
            // After the preview is switched on, its menu is re-attached and it is refreshed at
            // Loaded priority, once the host has laid out its new child.
            if (Properties.Settings.Default.PodgladWewnatrzAplikacji && podgladFaktury != null)
            {
                Dispatcher.BeginInvoke((Action)(() => { podgladFaktury.PodepnijMenuPodgladu(); podgladFaktury.Odswiez(false); }), DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Handles only the NazwaPozycji column. When the typed text is contained in
        /// NazwyTowarowLista, the editor is posted at Background priority so the value commits
        /// after the current input. That commit raises CellValueChanged, which fills in the product
        /// fields.
        /// </summary>
        private void PozycjeView_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Strefa edycyjna = tylko kolumna Nazwa. Gdy celem jest towar z katalogu, wymuszamy PostEditor(),
            // zeby model natychmiast odczytal wybrana wartosc i uzupelnil pola towaru.
            if (e.Column == null || e.Column.FieldName != "NazwaPozycji")
                return;

            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            var wybrana = e.Value as string;
            // Empty text, or a name not found in the catalog list, is left to normal editing.
            if (vm == null || string.IsNullOrEmpty(wybrana) || !vm.NazwyTowarowLista.Contains(wybrana))
                return;

            var widok = sender as TableView;
            Dispatcher.BeginInvoke((Action)(() => widok?.PostEditor()), DispatcherPriority.Background);
        }

        /// <summary>
        /// Routes committed cell edits to the view model: pricing fields go to
        /// PrzeliczPozycjeInline, the name to ZmienTowarZNazwyInline and the unit to
        /// ZmienJednostkeInline. Other columns lead only to the refresh further down.
        /// </summary>
        private void PozycjeView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Returns while a recalculation is already running, so values written back by this
            // handler or by QuickView_RowUpdated are not processed a second time.
            if (_przeliczanieInline) return;

            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            var row = e.Row as PozycjaDokumentu;
            var col = e.Column?.FieldName;
            if (vm == null || row == null || string.IsNullOrEmpty(col)) return;

            try
            {
                // The flag is reset in finally, so an exception in the view model cannot leave
                // inline editing switched off.
                _przeliczanieInline = true;
                if (PolaPrzeliczane.Contains(col))
                {
                    vm.PrzeliczPozycjeInline(row, col);
                }
                else if (col == "NazwaPozycji")
                {
                    vm.ZmienTowarZNazwyInline(row);
                    var view = sender as TableView;
                    // A row not yet in vm.Pozycje is the grid's pending new row. When a catalog
                    // product was matched (TowarID not 0), the values the view model set on that
                    // row are copied into the grid's edit cells, so they show before the row is
                    // committed.
                    if (view != null && row.TowarID != 0 && vm.Pozycje != null && !vm.Pozycje.Contains(row))
                    {
                        int rh = e.RowHandle;
                        view.Grid.SetCellValue(rh, "Ilosc", row.Ilosc);
                        view.Grid.SetCellValue(rh, "CenaNetto", row.CenaNetto);
                        view.Grid.SetCellValue(rh, "CenaBrutto", row.CenaBrutto);
                        view.Grid.SetCellValue(rh, "StawkaVATID", row.StawkaVATID);
                        view.Grid.SetCellValue(rh, "JednostkaMiaryID", row.JednostkaMiaryID);
                        view.Grid.SetCellValue(rh, "KwotaVAT", row.KwotaVAT);
                        view.Grid.SetCellValue(rh, "WartoscBrutto", row.WartoscBrutto);
                    }
                }
                else if (col == "JednostkaMiaryID")
                {
                    vm.ZmienJednostkeInline(row);
                }

                // Rows already in the collection are refreshed so their computed totals show at
                // once; the pending new row is not refreshed here.
                if (vm.Pozycje != null && vm.Pozycje.Contains(row))
                {
                    if (sender is TableView view) view.Grid?.RefreshData();
                }
            }
            finally
            {
                _przeliczanieInline = false;
            }
        }

        /// <summary>
        /// Rejects a negative Ilosc and a Rabat outside 0-100 inclusive. Ilosc 0 and Rabat 100
        /// pass, while Rabat 100.5 fails. Values that cannot be read as a number are not flagged by
        /// this handler.
        /// </summary>
        private void PozycjeView_ValidateCell(object sender, DevExpress.Xpf.Grid.GridCellValidationEventArgs e)
        {
            var pole = e.Column?.FieldName;
            if (pole != "Ilosc" && pole != "Rabat") return;

            if (!ProbujNaLiczbe(e.Value, out decimal liczba))
                return;

            if (pole == "Ilosc" && liczba < 0m)
            {
                e.IsValid = false;
                e.ErrorContent = "Ilość nie może być ujemna.";
                return;
            }
            if (pole == "Rabat" && (liczba < 0m || liczba > 100m))
            {
                e.IsValid = false;
                e.ErrorContent = "Rabat musi mieścić się w zakresie 0-100.";
            }
        }

        // Wartości edytora gridu przychodzą jako decimal/double/int/string.
        private static bool ProbujNaLiczbe(object wartosc, out decimal wynik)
        {
            wynik = 0m;
            // A null value is reported as not a number.
            if (wartosc == null) return false;
            if (wartosc is decimal d) { wynik = d; return true; }
            // Numeric types are converted directly. Anything else is formatted and then parsed
            // with the current culture and NumberStyles.Any, so "12,5" gives 12.5 under a culture
            // that uses a decimal comma.
            if (wartosc is double db) { wynik = (decimal)db; return true; }
            if (wartosc is int i) { wynik = i; return true; }
            return decimal.TryParse(Convert.ToString(wartosc, CultureInfo.CurrentCulture), System.Globalization.NumberStyles.Any, CultureInfo.CurrentCulture, out wynik);
        }

        /// <summary>
        /// Commits a completed new row from the quick-entry view by passing it to
        /// DodajPozycjeZNowegoWiersza, then refreshes the grid. It is guarded by the same flag as
        /// the inline edits.
        /// </summary>
        private void QuickView_RowUpdated(object sender, DevExpress.Xpf.Grid.RowEventArgs e)
        {
            if (_przeliczanieInline) return;

            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            var row = e.Row as PozycjaDokumentu;
            if (vm == null || row == null) return;

            try
            {
                _przeliczanieInline = true;
                vm.DodajPozycjeZNowegoWiersza(row);
                var view = sender as TableView;
                view?.Grid?.RefreshData();
            }
            finally
            {
                _przeliczanieInline = false;
            }
        }

        // Auto re-render na zmianę motywu aplikacji.
        private void OnAppThemeChanged(object sender, EventArgs e)
        {
            ApplyCurrentAppTheme();
        }

        private void ApplyCurrentAppTheme()
        {
            // Sets this control's theme name explicitly to the current application theme, so its
            // DevExpress elements follow that theme.
            ThemeManager.SetThemeName(this, ThemeManager.ActualApplicationThemeName);
        }

        private void SposobPlatnosci_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Deferred to Background priority so the lookup's EditValue has settled before
            // visibility is recomputed.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() => UpdateKontoBankoweVisibility()));
        }

        /// <summary>
        /// Finds the selected payment form among the lookup's items by FormaPlatnosciID and reads
        /// its Name, both through dynamic; items lacking those members are skipped by the inner
        /// catch. A name containing "gotówk", "gotowk" or "karta", in any letter case, hides both
        /// bank-account items, so a name starting with "Karta" collapses them. Any other name shows
        /// them.
        /// </summary>
        private void UpdateKontoBankoweVisibility()
        {
            if (sposobPlatnosciLookup == null || kontoNazwaItem == null || kontoListaItem == null) return;
            string nazwa = null;
            try
            {
                var val = sposobPlatnosciLookup.EditValue;
                var items = sposobPlatnosciLookup.ItemsSource as System.Collections.IEnumerable;
                if (val != null && items != null)
                {
                    foreach (dynamic it in items)
                    {
                        try
                        {
                            object fid = it.FormaPlatnosciID;
                            if (fid != null && fid.Equals(val)) { nazwa = it.Name as string; break; }
                        }
                        catch { }
                    }
                }
            }
            catch { }

            if (string.IsNullOrEmpty(nazwa))
            {
                // No payment method: account fields stay visible.
                kontoNazwaItem.Visibility = Visibility.Visible;
                kontoListaItem.Visibility = Visibility.Visible;
                return;
            }
            var visibility = nazwa.IndexOf("gotówk", StringComparison.OrdinalIgnoreCase) >= 0
                          || nazwa.IndexOf("gotowk", StringComparison.OrdinalIgnoreCase) >= 0
                          || nazwa.IndexOf("karta", StringComparison.OrdinalIgnoreCase) >= 0
                ? Visibility.Collapsed
                : Visibility.Visible;
            kontoNazwaItem.Visibility = visibility;
            kontoListaItem.Visibility = visibility;
        }

        private void TerminDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // A date and a due-date template are mutually exclusive. Choosing a date clears the
            // template, and TerminLookup_EditValueChanged does the reverse.
            if (e.NewValue is DateTime && terminLookup != null)
                terminLookup.EditValue = null;
            UpdateTerminDateOverlay();
        }

        private void TerminLookup_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (e.NewValue != null && terminDate?.EditValue is DateTime) terminDate.EditValue = null;
            UpdateTerminDateOverlay();
        }

        private void UpdateTerminDateOverlay()
        {
            if (terminDateOverlay == null || terminDate == null || terminLookup == null) return;
            var hasDate = terminDate.EditValue is DateTime;
            var hasTemplate = terminLookup.EditValue != null;
            // The overlay shows only for an explicit date with no template selected.
            terminDateOverlay.Visibility = (hasDate && !hasTemplate) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ZalacznikiButton_Click(object sender, RoutedEventArgs e)
        {
            // DokumentID is read from DataContext.Entity through dynamic. Any failure, including a
            // missing Entity, leaves the value at 0.
            int dokumentId = 0;
            try
            {
                dynamic entity = DataContext == null ? null : ((dynamic)DataContext).Entity;
                if (entity != null) dokumentId = (int)entity.DokumentID;
            }
            catch { }
            // An ID of zero or less means the document has no stored key yet, so attachments
            // cannot be linked to it.
            if (dokumentId <= 0)
            {
                Komunikaty.Informacja("Najpierw zapisz dokument, aby móc dodać do niego załączniki.", "Załączniki", null);
                return;
            }
            // Shown modally, with this view's window as its owner.
            var addressDialog = new ZalacznikiWindow(dokumentId) { Owner = System.Windows.Window.GetWindow(this) };
            addressDialog.ShowDialog();
        }

        /// <summary>
        /// Supplies values for unbound columns. Lp is the source index plus one, so the first
        /// source item shows 1 whatever the display order. WartoscPrzedRabatem is Ilosc × CenaNetto
        /// with no discount applied, e.g. 3 × 10.00 = 30.00, and it is computed only when
        /// ItemsSource is an IList of PozycjaDokumentu and the index is in range.
        /// </summary>
        private void PozycjeGrid_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            if (e.IsGetData && e.Column?.FieldName == "Lp")
            {
                e.Value = e.ListSourceRowIndex + 1;
            }
            if (e.IsGetData && e.Column?.FieldName == "WartoscPrzedRabatem")
            {
                var items = pozycjeDokumentygrid.ItemsSource as IList<FakturaData.PozycjaDokumentu>;
                if (items != null && e.ListSourceRowIndex >= 0 && e.ListSourceRowIndex < items.Count)
                {
                    var row = items[e.ListSourceRowIndex];
                    e.Value = row.Ilosc * row.CenaNetto;
                }
            }
        }

        private void WstawZInnychDokumentow_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            CurrentVM?.WstawPozycjeZInnychDokumentow();
        }

        /// <summary>
        /// Enables menu items from the current grid state. Edit, delete, copy and both moves need a
        /// selected row, export needs at least one row, and paste needs a non-empty static
        /// clipboard.
        /// </summary>
        private void PozycjeContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var grid = pozycjeDokumentygrid;
            bool hasSelection = grid?.SelectedItem != null;
            bool hasItems = false;
            if (grid?.ItemsSource is System.Collections.IEnumerable rows)
                hasItems = rows.Cast<object>().Any();
            if (ppmEdytuj != null) ppmEdytuj.IsEnabled = hasSelection;
            if (ppmUsun != null) ppmUsun.IsEnabled = hasSelection;
            if (ppmEksport != null) ppmEksport.IsEnabled = hasItems;
            if (ppmKopiuj != null) ppmKopiuj.IsEnabled = hasSelection;
            if (ppmWklej != null) ppmWklej.IsEnabled = _clipboardPozycje != null && _clipboardPozycje.Count > 0;
            if (ppmGora != null) ppmGora.IsEnabled = hasSelection;
            if (ppmDol != null) ppmDol.IsEnabled = hasSelection;

            // Column check items are synchronized each time the menu opens.
            if (sender is ContextMenu menu) SyncKolumnyMenuItems(menu);
        }

        /// <summary>
        /// Scans one level of submenus for checkable items whose Tag is a column FieldName and
        /// copies each column's Visible into IsChecked. Items whose tag names no column are left
        /// alone.
        /// </summary>
        private void SyncKolumnyMenuItems(ContextMenu menu)
        {
            foreach (var item in menu.Items)
            {
                if (item is System.Windows.Controls.MenuItem parent && parent.HasItems)
                {
                    foreach (var child in parent.Items.OfType<System.Windows.Controls.MenuItem>())
                    {
                        if (child.IsCheckable && child.Tag is string tag)
                        {
                            var col = pozycjeDokumentygrid.Columns[tag];
                            if (col != null) child.IsChecked = col.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works in the opposite direction to SyncKolumnyMenuItems: the item's checked state
        /// becomes the column's Visible.
        /// </summary>
        private void PpmKolumnaToggle_Click(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.MenuItem mi && mi.Tag is string fieldName)
            {
                var col = pozycjeDokumentygrid.Columns[fieldName];
                if (col != null) col.Visible = mi.IsChecked;
            }
        }

        private DokumentViewModel CurrentVM => DataContext as DokumentViewModel;

        private void PpmDodajPozycje_Click(object sender, RoutedEventArgs e) => CurrentVM?.NowaPozycja();
        private void PpmEdytujPozycje_Click(object sender, RoutedEventArgs e) => CurrentVM?.EdytujPozycje();
        private void PpmUsunPozycje_Click(object sender, RoutedEventArgs e) => CurrentVM?.UsunPozycje();
        private void Waluta_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e) => CurrentVM?.OdswiezPasekStanuSum();

        #region Schowek pozycji i przesuwanie

        // Eksport widocznych kolumn gridu pozycji do schowka (tekst rozdzielany tabulatorami).
        private void PpmEksportSchowek_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes a header line of visible column captions, falling back to FieldName,
                // followed by one tab-separated line per source item.
                if (!(pozycjeDokumentygrid.ItemsSource is System.Collections.IEnumerable source)) return;

                var sb = new System.Text.StringBuilder();
                var visibleCols = pozycjeDokumentygrid.Columns.Where(c => c.Visible).ToList();
                sb.AppendLine(string.Join("\t", visibleCols.Select(c => c.Header?.ToString() ?? c.FieldName)));

                int rowIdx = 0;
                foreach (var _ in source)
                {
                    // Cells are read through the row handle of each list index, so lines follow
                    // source order; null values become empty strings.
                    var cells = visibleCols.Select(c => pozycjeDokumentygrid.GetCellValue(pozycjeDokumentygrid.GetRowHandleByListIndex(rowIdx), c)?.ToString() ?? "");
                    sb.AppendLine(string.Join("\t", cells));
                    rowIdx++;
                }
                // Any exception during the export, including one from the clipboard, is swallowed.
                System.Windows.Clipboard.SetText(sb.ToString());
            }
            catch { }
        }

        private void PpmKopiujPozycje_Click(object sender, RoutedEventArgs e)
        {
            var vm = CurrentVM;
            var source = vm?.SelectedPozycja;
            if (source == null) return;
            // Stores a reference to the selected row only, so edits made to that row before
            // pasting show up in the pasted copy.
            _clipboardPozycje = new List<PozycjaDokumentu> { source };
        }

        private void PpmWklejPozycje_Click(object sender, RoutedEventArgs e)
        {
            var vm = CurrentVM;
            if (vm == null || _clipboardPozycje == null) return;
            // Each paste builds a new PozycjaDokumentu from the stored values, copying product,
            // unit, VAT, quantity, discount, prices and totals but no key. Pasting twice therefore
            // adds two independent items.
            foreach (var src in _clipboardPozycje)
            {
                var pozycja = new PozycjaDokumentu
                {
                    TowarID = src.TowarID,
                    Towar = src.Towar,
                    NazwaPozycji = src.NazwaPozycji,
                    JednostkaMiaryID = src.JednostkaMiaryID,
                    JednostkaMiary = src.JednostkaMiary,
                    StawkaVATID = src.StawkaVATID,
                    StawkaVAT = src.StawkaVAT,
                    Ilosc = src.Ilosc,
                    Rabat = src.Rabat,
                    CenaNetto = src.CenaNetto,
                    CenaBrutto = src.CenaBrutto,
                    WartoscNetto = src.WartoscNetto,
                    KwotaVAT = src.KwotaVAT,
                    WartoscBrutto = src.WartoscBrutto
                };
                // Added directly to vm.Pozycje, without going through the inline recalculation
                // path.
                vm.Pozycje.Add(pozycja);
            }
        }

        private void PpmPrzesunGora_Click(object sender, RoutedEventArgs e) => PrzesunPozycje(-1);
        private void PpmPrzesunDol_Click(object sender, RoutedEventArgs e) => PrzesunPozycje(1);

        /// <summary>
        /// Moves the selected item one step within vm.Pozycje (-1 up, +1 down) and ignores targets
        /// out of range. Moving the first item up gives newIndex -1, and nothing happens.
        /// </summary>
        private void PrzesunPozycje(int direction)
        {
            var vm = CurrentVM;
            if (vm?.SelectedPozycja == null) return;
            var oldIndex = vm.Pozycje.IndexOf(vm.SelectedPozycja);
            var newIndex = oldIndex + direction;
            if (oldIndex < 0 || newIndex < 0 || newIndex >= vm.Pozycje.Count) return;
            vm.Pozycje.Move(oldIndex, newIndex);
            // Refreshing shows the new order and renumbers Lp, which follows the source index.
            pozycjeDokumentygrid.RefreshData();
        }

        #endregion

        #region Układ gridu pozycji

        /// <summary>
        /// Runs on each grid load. It first excludes the Visible property of five columns from
        /// layout serialization, then restores the saved layout, or best-fits the columns when no
        /// file exists.
        /// </summary>
        private void GridControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Widoczność kolumn cen, PKWiU, jednostki i VAT nie jest zapisywana w pliku układu.
            if (!_priceColsSerializationBlocked)
            {
                foreach (var name in new[] { "CenaNetto", "CenaBrutto", "Towar.PKWiU", "JednostkaMiaryID", "KwotaVAT" })
                {
                    var col = pozycjeDokumentygrid.Columns[name];
                    if (col != null)
                        ((System.Windows.ContentElement)col).AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.AllowPropertyEvent,
                            (DevExpress.Xpf.Core.Serialization.AllowPropertyEventHandler)OnPriceColumnAllowProperty);
                }
                // Set after attaching, so the handlers are not added a second time when the grid
                // loads again.
                _priceColsSerializationBlocked = true;
            }

            // Zapisany układ (PozycjeDokumentuLayout.xml) albo BestFitColumns, gdy układu nie ma.
            var swLayout = System.Diagnostics.Stopwatch.StartNew();
            if (System.IO.File.Exists(LayoutPath))
            {
                // Because Visible is not stored for the five columns, restoring the layout cannot
                // change their visibility.
                pozycjeDokumentygrid.RestoreLayoutFromXml(LayoutPath);
            }
            else
            {
                ((TableView)((GridControl)sender).View).BestFitColumns();
            }
            App.LogStartup("PERF: GridControl_Loaded (pozycje) - RestoreLayout/BestFit: "
                + swLayout.ElapsedMilliseconds + " ms.");
        }

        private void OnPriceColumnAllowProperty(object sender, DevExpress.Xpf.Core.Serialization.AllowPropertyEventArgs e)
        {
            // Only Visible is blocked; width, position and the other settings of these columns are
            // still saved and restored.
            if (e.DependencyProperty == DevExpress.Xpf.Grid.BaseColumn.VisibleProperty)
                e.Allow = false;
        }

        private void LookUpEdit_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Resolved against the application's base directory, so the file sits beside the
        /// executable.
        /// </summary>
        private string LayoutPath => System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PozycjeDokumentuLayout.xml");

        // Zapis układu kolumn (geometria, widoczność, grupowanie) do jednego pliku XML, wspólnego dla wszystkich dokumentów.
        private void pozycjeDokumentygrid_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The shared file is overwritten each time the grid unloads, so the layout of the
                // last view to unload is what gets restored next time.
                pozycjeDokumentygrid.SaveLayoutToXml(LayoutPath);
            }
            catch (UnauthorizedAccessException)
            {
                // Layout is not saved when the application folder is read-only.
            }
            catch (System.IO.IOException)
            {
                // Layout is not saved when the file cannot be written.
            }
        }

        private void LayoutControl_Loaded(object sender, RoutedEventArgs e)
        {
            var swLayoutLoaded = System.Diagnostics.Stopwatch.StartNew();
            // Puts focus on the buyer lookup when the layout loads.
            ktr_look?.Focus();
            App.LogStartup("PERF: LayoutControl_Loaded - po ktr_look.Focus(): " + swLayoutLoaded.ElapsedMilliseconds + " ms.");
            // Then selects the quick-entry tab when in quick mode and adjusts the goods layout.
            SelectQuickTabIfNeeded();
            AdjustTowaryUslugiLayout();
            App.LogStartup("PERF: LayoutControl_Loaded EXIT - RAZEM " + swLayoutLoaded.ElapsedMilliseconds + " ms.");
        }

        #endregion

        #region Odświeżenie podglądu

        /// <summary>
        /// Wpina zdarzenia odświeżania podglądu do bieżącego <see cref="DokumentViewModel"/> i wypina je ze starego.
        /// <c>DataContext</c> może zostać podmieniony, stąd porównanie z <see cref="_vmPodgladu"/>.
        /// </summary>
        private void PodepnijOdswiezaniePodgladu()
        {
            // The cleanup subscription is tracked in _vmSprzatania independently of _vmPodgladu.
            // OdepnijOdswiezaniePodgladu does not remove it, so it stays across Unloaded and is
            // moved only when a different view model appears.
            if (DataContext is DokumentViewModel vmSpr)
            {
                if (!ReferenceEquals(vmSpr, _vmSprzatania))
                {
                    if (_vmSprzatania != null) _vmSprzatania.ZadanieSprzataniaPodgladu -= SprzatnijPodglad;
                    _vmSprzatania = vmSpr;
                    _vmSprzatania.ZadanieSprzataniaPodgladu += SprzatnijPodglad;
                }
            }

            var vm = DataContext as DokumentViewModel;
            // The same view model, including null for both, means the subscriptions are already in
            // place.
            if (ReferenceEquals(vm, _vmPodgladu))
            {
                return; // already bound VM - event subscriptions unnecessary duplicated
            }

            // Old handlers are removed first so a replaced view model no longer drives this view.
            OdepnijOdswiezaniePodgladu();
            _vmPodgladu = vm;
            if (_vmPodgladu != null)
            {
                _vmPodgladu.ZadanieOdswiezeniaPodgladu += OdswiezPodglad;
                _vmPodgladu.ZadanieOdswiezeniaGriduPozycji += OdswiezGridPozycji;
            }
        }

        private void OdepnijOdswiezaniePodgladu()
        {
            // Clearing _vmPodgladu lets the next Loaded subscribe again, even to the same view
            // model.
            if (_vmPodgladu != null)
            {
                _vmPodgladu.ZadanieOdswiezeniaPodgladu -= OdswiezPodglad;
                _vmPodgladu.ZadanieOdswiezeniaGriduPozycji -= OdswiezGridPozycji;
                _vmPodgladu = null;
            }
        }

        private void SprzatnijPodglad() => podgladFaktury?.Posprzataj();

        /// <summary>
        /// Odświeżenie gridu pozycji na żądanie VM.
        /// </summary>
        private void OdswiezGridPozycji()
        {
            pozycjeDokumentygrid?.RefreshData();
        }

        /// <summary>
        /// Odświeżenie podglądu na żądanie VM.
        /// </summary>
        private void OdswiezPodglad(bool zapiszStyl)
        {
            podgladFaktury?.Odswiez(zapiszStyl);
        }

        /// <summary>
        /// <see cref="Binding.SourceUpdated"/> pól edytora dokumentu. Podgląd odświeżany (z opóźnieniem 600 ms)
        /// tylko gdy zmienione pole należy do <see cref="PolaKontrahentowNaWydruku"/>.
        /// </summary>
        private void PolaKontrahenta_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Takes the binding path of the updated target and keeps its last segment, e.g.
            // Entity.NIPFirmy becomes NIPFirmy, which is then checked against
            // PolaKontrahentowNaWydruku.
            var prop = System.Windows.Data.BindingOperations.GetBinding(e.TargetObject, e.Property)?.Path?.Path;
            if (string.IsNullOrEmpty(prop)) return;
            int kropka = prop.LastIndexOf('.');
            if (kropka >= 0) prop = prop.Substring(kropka + 1);
            if (!PolaKontrahentowNaWydruku.Contains(prop)) return;

            if (_timerOdswiezeniaPoEdycji == null)
            {
                _timerOdswiezeniaPoEdycji = new DispatcherTimer
                {
                    Interval = TimeSpan.FromMilliseconds(600)
                };
                _timerOdswiezeniaPoEdycji.Tick += OdswiezPodgladPoEdycjiKontrahenta;
            }
            // Stop followed by Start restarts the 600 ms interval, so a run of edits triggers one
            // refresh 600 ms after the last of them.
            _timerOdswiezeniaPoEdycji.Stop();
            _timerOdswiezeniaPoEdycji.Start();
        }

        private void OdswiezPodgladPoEdycjiKontrahenta(object sender, EventArgs e)
        {
            // Stopping makes the timer fire only once until the next qualifying edit restarts it.
            _timerOdswiezeniaPoEdycji?.Stop();
            (DataContext as DokumentViewModel)?.RefreshEmbeddedPreview(false);
        }

        private void DocumentPreviewHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            podgladFaktury?.DopasujZoom(e.NewSize.Width);
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Ignored while the control is not inside a window.
            if (System.Windows.Window.GetWindow(this) == null) return;

            // NaN returns the summary grid to automatic height before its columns are best-fitted.
            gridPodsumowanie.Height = double.NaN;

            viewTowaryUslugi.BestFitColumns();
            viewPodsumowanie.BestFitColumns();
            AdjustTowaryUslugiLayout();
            // The preview zoom follows the host's current width.
            if (documentPreviewHost != null) podgladFaktury?.DopasujZoom(documentPreviewHost.ActualWidth);
            PrzeliczFontZakladek();
        }

        // Rozmiar czcionki zakładek zależny od wysokości okna (11 pt przy 595, zaokrąglenie do 0,5, zakres 11-24).
        private void PrzeliczFontZakladek()
        {
            // Uses the window's height, or this control's height when there is no window or the
            // window height is 0; with no height at all nothing changes. The size is 11 × height /
            // 595, clamped to 11-24 and rounded to the nearest 0.5. At 900 px, 16.64 rounds to
            // 16.5, and at 1400 px the 25.9 result is capped at 24.
            var owner = System.Windows.Window.GetWindow(this);
            var height = owner != null && owner.ActualHeight > 0 ? owner.ActualHeight : this.ActualHeight;
            if (height <= 0) return;

            double size = FontBazowyVB6 * (height / WysokoscBazowaVB6);
            if (size < FontBazowyVB6) size = FontBazowyVB6;
            if (size > 24) size = 24;
            size = Math.Round(size * 2, MidpointRounding.AwayFromZero) / 2;

            // The resource is written only when the new size differs from the current one by at
            // least 0.01.
            if (base.Resources["RozmiarFontuZakladkiDokumentu"] is double biezacy && Math.Abs(biezacy - size) < 0.01) return;
            base.Resources["RozmiarFontuZakladkiDokumentu"] = size;
        }

        private void TowaryUslugiTabGrid_Loaded(object sender, RoutedEventArgs e)
        {
            AdjustTowaryUslugiLayout();
        }

        private void TowaryUslugiTabGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustTowaryUslugiLayout();
        }

        private void TowaryButtonsPanel_Loaded(object sender, RoutedEventArgs e)
        {
            AdjustTowaryUslugiLayout();
        }

        private void TowaryButtonsPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustTowaryUslugiLayout();
        }

        private void AdjustTowaryUslugiLayout()
        {
        }

        // Ręcznie wpisany nabywca spoza kartoteki: sam tekst, powiązanie z kontrahentem czyszczone.
        private void KtrLook_ProcessNewValue(object sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
            // Accepts free text as a buyer outside the contractor list; blank input is ignored.
            // The contractor link is cleared (KotrahentID 0, Kotrahent null) and the text becomes
            // NazwaFirmy. Handled stops the lookup's default handling of the new value.
            var txt = (e.DisplayText ?? string.Empty).Trim();
            if (txt.Length == 0) return;
            var vm = this.DataContext as Desktop2.ViewModels.DokumentViewModel;
            if (vm == null) return;

            if (vm.Entity != null)
            {
                vm.Entity.KotrahentID = 0;
                vm.Entity.Kotrahent = null;
            }
            vm.NazwaFirmy = txt;
            e.Handled = true;

            // Deferred to Background. Setting EditValue to null and then 0 forces a real value
            // change even when it was already 0, so the editor asks KtrLook_CustomDisplayText for
            // its text again.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    if (ktr_look != null)
                    {
                        ktr_look.EditValue = null;
                        ktr_look.EditValue = 0;
                    }
                }
                catch (Exception ex)
                {
                    App.LogStartup("KtrLook_ProcessNewValue/odswiezenie: " + ex.Message);
                }
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// When the document has no contractor (KotrahentID null or not above 0), the editor shows
        /// NazwaFirmy instead of the lookup text. A blank name leaves the default text.
        /// </summary>
        private void KtrLook_CustomDisplayText(object sender, DevExpress.Xpf.Editors.CustomDisplayTextEventArgs e)
        {
            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            if (vm?.Entity == null) return;
            if (vm.Entity.KotrahentID != null && vm.Entity.KotrahentID > 0) return;
            var txt = vm.NazwaFirmy;
            if (!string.IsNullOrWhiteSpace(txt))
            {
                e.DisplayText = txt;
                e.Handled = true;
            }
        }

        // Ręcznie wpisany płatnik - sama nazwa płatnika.
        private void PlatnikLook_ProcessNewValue(object sender, DevExpress.Xpf.Editors.ProcessNewValueEventArgs e)
        {
            // A free-text payer sets only NazwaPlatnika, not the other payer fields.
            var txt = (e.DisplayText ?? string.Empty).Trim();
            if (txt.Length == 0) return;
            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            if (vm?.Entity == null) return;
            vm.Entity.NazwaPlatnika = txt;
            e.Handled = true;
        }

        // Wybór płatnika z kartoteki - uzupełnienie danych płatnika przez VM.
        private void PlatnikLook_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            if (vm?.Entity == null) return;

            // The lookup's value is the payer name. The first contractor in LookUpKotrahenci whose
            // Name matches it case-insensitively goes to UstawPlatnikaZKartoteki. A name with no
            // match, such as free text, changes nothing.
            var nazwa = e.NewValue as string;
            if (string.IsNullOrWhiteSpace(nazwa)) return;

            var kontrahent = vm.LookUpKotrahenci?.Entities?.FirstOrDefault(k => string.Equals(k.Name, nazwa, StringComparison.OrdinalIgnoreCase));
            if (kontrahent == null) return;

            vm.UstawPlatnikaZKartoteki(kontrahent);
        }

        private void SelectQuickTabIfNeeded()
        {
            var vm = DataContext as Desktop2.ViewModels.DokumentViewModel;
            // Acts only in quick mode.
            if (vm == null || !vm.IsQuickMode || mainTabsGroup == null) return;
            // SelectedTabIndex is set through reflection, so nothing happens if mainTabsGroup has
            // no such property.
            mainTabsGroup.GetType().GetProperty("SelectedTabIndex")?.SetValue(mainTabsGroup, 4);
        }

        #endregion
    }
}
