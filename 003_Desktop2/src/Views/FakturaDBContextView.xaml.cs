using DevExpress.Xpf.NavBar;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Ribbon;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using Desktop2.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Desktop2.Views
{
    public partial class FakturaDBContextView : UserControl
    {
        // Jawny stan auto-ukrycia paska nawigacji oraz flaga zmiany wykonywanej programowo
        // (zdarzenia DockLayoutManager wywołane przez SetNavAutoHide są wtedy pomijane).
        private bool _isNavAutoHidden;
        /// <summary>
        /// Set only for the duration of SetNavAutoHide. While it is true, DockItemHiddenRestored
        /// leaves the PasekNawigacji setting alone.
        /// </summary>
        private bool _programowaZmianaNav;

        // Szerokość rozwiniętego paska nawigacji: 240-340 px; po zwinięciu 56 px.
        private const double NavSzerokoscMin = 240d;
        private const double NavSzerokoscMax = 340d;
        private const double NavSzerokoscZwinieta = 56d;
        private bool _isNavZwiniety;
        private bool _pomiarLogaZaplanowany;

        public FakturaDBContextView()
        {
            App.LogStartup("FakturaDBContextView ctor: przed InitializeComponent.");
            InitializeComponent();
            App.LogStartup("FakturaDBContextView ctor: po InitializeComponent.");
            Loaded += FakturaDBContextView_Loaded;

            // Rozmiar fontu aplikacji: widok reaguje na zmianę tego samego ustawienia, którego używają
            // okna dokumentów. Subskrypcja w konstruktorze, wypisanie w Unloaded.
            FontAplikacji.RozmiarZmieniony += UstawFontNawigacji;
            Unloaded += (s, e) =>
                FontAplikacji.RozmiarZmieniony -= UstawFontNawigacji;

            // Obsługa kliknięcia w NavBar podpinana po załadowaniu widoku, bez podwójnej subskrypcji.
            Loaded += (s, e) =>
            {
                if (navigationBarControl == null || navigationBarControl.View == null)
                {
                    return;
                }

                // Removing before adding means a repeated Loaded event does not attach a second
                // handler. If View is null at this point, no handler is attached.
                navigationBarControl.View.Click -=
                    NavigationBarView_Click;
                navigationBarControl.View.Click +=
                    NavigationBarView_Click;
            };

            dockLayoutManager.DockItemClosed += DockLayoutManager_DockItemClosed;

            // Ukrycie lub przywrócenie panelu nawigacji mechanizmem DockLayoutManager (np. przyciskiem
            // panelu) synchronizuje ustawienie PasekNawigacji.
            dockLayoutManager.DockItemHidden += DockLayoutManager_DockItemHiddenRestored;
            dockLayoutManager.DockItemRestored += DockLayoutManager_DockItemHiddenRestored;

            // Komunikaty z modelu widoku: przełączenie paska nawigacji i panelu terminów.
            Messenger.Default.Register<string>(this, "PasekNawigacjiChanged", _ =>
                SetNavAutoHide(!Desktop2.Properties.Settings.Default.PasekNawigacji));
            Messenger.Default.Register<string>(this, "PrzelaczPanelTerminow", _ => PrzelaczPanelTerminow());

            // Zmiana stanu zwinięcia Ribbona zapisuje ustawienia.
            var deskIsMinimized = DependencyPropertyDescriptor.FromProperty(
                RibbonControl.IsMinimizedProperty, typeof(RibbonControl));
            // Every change of IsMinimized saves all settings. The handler is removed in Unloaded.
            EventHandler zapiszStanRibbona = (s, e) => Desktop2.Properties.Settings.Default.Save();
            deskIsMinimized.AddValueChanged(ribbonGlowny, zapiszStanRibbona);
            Unloaded += (s, e) => deskIsMinimized.RemoveValueChanged(ribbonGlowny,
                zapiszStanRibbona);

            // Widoczność logo w tle Ribbona zależy od miejsca zajętego przez grupy guzików -
            // po każdej zmianie układu planowany jest ponowny pomiar.
            ribbonGlowny.LayoutUpdated += ZaplanujPomiarLogaRibbona;
            Unloaded += (s, e) => ribbonGlowny.LayoutUpdated -= ZaplanujPomiarLogaRibbona;
        }

        // Podpowiedzi z nazwą modułu dla pozycji paska nawigacji. Nazwa pochodzi z treści NavBarItem,
        // a gdy jej brak - z opisu modułu w DataContext.
        private void UstawTooltipyNawigacji()
        {
            try
            {
                if (navigationBarControl == null) return;
                int znalezionych = 0, ustawionych = 0, bezModelu = 0;
                foreach (var item in ZnajdzWszystkie<NavBarItemControl>(navigationBarControl))
                {
                    znalezionych++;
                    var wm = item.DataContext as NavBarItem;
                    // The name comes from the NavBarItem content, with ModuleTitle as the
                    // fallback. Items with neither are counted in bezModelu and get no tooltip.
                    string nazwa = wm != null && wm.Content != null ? wm.Content.ToString() : null;
                    if (string.IsNullOrEmpty(nazwa))
                    {
                        var opis = item.DataContext as Desktop2.ViewModels.FakturaDBContextModuleDescription;
                        if (opis != null) nazwa = opis.ModuleTitle;
                    }
                    if (string.IsNullOrEmpty(nazwa)) { bezModelu++; continue; }
                    item.ToolTip = nazwa;
                    // Krótsze opóźnienie pokazania i dłuższa widoczność podpowiedzi.
                    ToolTipService.SetInitialShowDelay(item, 400);
                    ToolTipService.SetShowDuration(item, 10000);
                    ustawionych++;
                }
                App.LogStartup("Nav.UstawTooltipyNawigacji: znaleziono=" + znalezionych + " ustawiono=" + ustawionych + " bezModelu=" + bezModelu);
            }
            catch (Exception ex)
            {
                App.LogStartup("Nav.UstawTooltipyNawigacji: WYJATEK - " + ex.Message);
            }
        }

        // Zwraca wszystkie elementy drzewa wizualnego pod danym korzeniem będące typem T lub podtypem.
        private static IEnumerable<T> ZnajdzWszystkie<T>(DependencyObject korzen) where T : DependencyObject
        {
            // A null root yields nothing. The search is depth-first and continues inside a matched
            // element, so nested matches are returned too.
            if (korzen == null) yield break;
            int liczba = System.Windows.Media.VisualTreeHelper.GetChildrenCount(korzen);
            for (int i = 0; i < liczba; i++)
            {
                var dziecko = System.Windows.Media.VisualTreeHelper.GetChild(korzen, i);
                if (dziecko is T trafione) yield return trafione;
                foreach (var znalezione in ZnajdzWszystkie<T>(dziecko)) yield return znalezione;
            }
        }

        // Moduły oznaczone jako ukryte w nawigacji nie trafiają na pasek.
        private void ModulesNav_Filter(object sender, FilterEventArgs e)
        {
            var modul = e.Item as Desktop2.ViewModels.FakturaDBContextModuleDescription;
            // Items that are not module descriptions are always accepted.
            e.Accepted = modul == null || !modul.UkryjWNawigacji;
        }

        private void NavigationBarView_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is NavBarViewBase navigationBarView))
            {
                return;
            }

            NavBarItem navigationItem =
                navigationBarView.GetNavBarItem(e);

            if (navigationItem == null)
            {
                return;
            }

            if (!(DataContext is Desktop2.ViewModels.FakturaDBContextViewModel vm))
            {
                return;
            }

            if (!(navigationItem.DataContext is
                Desktop2.ViewModels.FakturaDBContextModuleDescription modul))
            {
                return;
            }

            // A change of module goes through the two-way SelectedItem binding. This handler
            // covers only a repeated click on the module that is already selected, which the
            // binding does not report because the value does not change.
            if (vm.SelectedModule != modul)
            {
                return;
            }

            // Ponowne kliknięcie już wybranego modułu: nawigacja odkładana do kolejki dispatchera.
            Dispatcher.BeginInvoke(new Action(() => vm.NavigateTo(modul)));
        }

        private void FakturaDBContextView_Loaded(object sender, RoutedEventArgs e)
        {
            App.LogStartup("FakturaDBContextView.Loaded.");
            // Model widoku zaczyna obsługiwać wybór modułu i otwiera moduł domyślny.
            (DataContext as Desktop2.ViewModels.FakturaDBContextViewModel)?.OnLoaded();
            UstawFontNawigacji(Desktop2.Properties.Settings.Default.FontAplikacjiRozmiar);
            // Font and navigation visibility are applied at once. Collapsing waits for Loaded
            // priority, start-page work waits for Background, and tooltips plus the startup
            // windows wait for ApplicationIdle, after layout has settled.
            SetNavAutoHide(!Desktop2.Properties.Settings.Default.PasekNawigacji);

            // Zwinięcie paska odkładane w kolejce dispatchera, aby zastosować je po ustaleniu układu okna.
            Dispatcher.BeginInvoke(new Action(() =>
                SetNavZwiniety(Desktop2.Properties.Settings.Default.PasekNawigacjiZwiniety)), DispatcherPriority.Loaded);

            // Czyszczenie tła niskich elementów nagłówka Ribbona po ustaleniu drzewa wizualnego.
            Dispatcher.BeginInvoke(new Action(WyczyscMiniSzkicWNaglowkuRibbona), DispatcherPriority.Background);

            // Strona główna pokazywana, gdy nie ma otwartych okien dokumentów.
            Dispatcher.BeginInvoke(new Action(OdswiezWidocznoscStronyGlownej), DispatcherPriority.Background);
            // Podpowiedzi ustawiane dopiero, gdy pozycje NavBar są już utworzone.
            Dispatcher.BeginInvoke(new Action(UstawTooltipyNawigacji), DispatcherPriority.ApplicationIdle);

            // Kreator przy starcie (ustawienie zapamiętane).
            if (Desktop2.Properties.Settings.Default.KreatorPrzyStarcie)
            {
                // Each startup action checks that DataContext is the view model, and for commands
                // that the command exists and CanExecute. Otherwise the action is skipped
                // silently.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DataContext is Desktop2.ViewModels.FakturaDBContextViewModel vm &&
                        vm.KreatorCommand != null &&
                        vm.KreatorCommand.CanExecute(null))
                    {
                        vm.KreatorCommand.Execute(null);
                    }
                }), DispatcherPriority.ApplicationIdle);
            }

            // Porada dnia (ustawienie zapamiętane).
            if (Desktop2.Properties.Settings.Default.PokazPoradeDnia)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DataContext is Desktop2.ViewModels.FakturaDBContextViewModel vm &&
                        vm.PoradaCommand != null &&
                        vm.PoradaCommand.CanExecute(null))
                    {
                        vm.PoradaCommand.Execute(null);
                    }
                }), DispatcherPriority.ApplicationIdle);
            }

            if (Desktop2.Properties.Settings.Default.PokazOknoListaFaktur)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DataContext is Desktop2.ViewModels.FakturaDBContextViewModel vm)
                    {
                        vm.Dokumenty();
                    }
                }), DispatcherPriority.ApplicationIdle);
            }

            if (Desktop2.Properties.Settings.Default.PokazOknoTerminyPlatnosci)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (DataContext is Desktop2.ViewModels.FakturaDBContextViewModel vm)
                    {
                        vm.TerminyPlatnosci();
                    }
                }), DispatcherPriority.ApplicationIdle);
            }
        }

        // Stosuje rozmiar fontu aplikacji do grup NavBar i otwartych zakładek dokumentów.
        // Wartość spoza zakresu 8-24 zastępowana jest domyślną 14.
        private void UstawFontNawigacji(double rozmiar)
        {
            try
            {
                // NaN or any size outside 8–24 is replaced by 14. For example, 30 becomes 14 and 8
                // stays 8.
                if (double.IsNaN(rozmiar) ||
                    rozmiar < 8d ||
                    rozmiar > 24d)
                {
                    rozmiar = 14d;
                }

                if (navigationBarControl != null && navigationBarControl.Groups != null)
                {
                    foreach (NavBarGroup grupa in navigationBarControl.Groups)
                    {
                        if (grupa != null)
                        {
                            // Missing FontSettings objects are created, so groups that had no font
                            // settings still get the size.
                            if (grupa.FontSettings == null)
                            {
                                grupa.FontSettings = new DevExpress.Xpf.NavBar.FontSettings();
                            }
                            grupa.FontSettings.FontSize =
                                rozmiar;
                            if (grupa.ItemFontSettings == null)
                            {
                                grupa.ItemFontSettings = new DevExpress.Xpf.NavBar.FontSettings();
                            }
                            grupa.ItemFontSettings.FontSize =
                                rozmiar;
                        }
                    }
                }

                if (documentGroup != null)
                {
                    foreach (BaseLayoutItem item in documentGroup.Items)
                    {
                        if (item is DocumentPanel panel)
                        {
                            UstawFontZakladki(panel, rozmiar);
                        }
                    }
                }
            }
            catch
            {
                /* stan nawigacji nie musi blokować zmiany ustawień */
            }
        }

        private static void UstawFontZakladki(DocumentPanel panel, double rozmiar)
        {
            try
            {
                if (panel == null)
                {
                    return;
                }

                if (panel.Appearance == null)
                {
                    panel.Appearance = new DevExpress.Xpf.Docking.Appearance();
                }
                if (panel.Appearance.Normal == null)
                {
                    panel.Appearance.Normal = new DevExpress.Xpf.Docking.AppearanceObject();
                }
                panel.Appearance.Normal.FontSize = rozmiar;
                if (panel.Appearance.Active == null)
                {
                    panel.Appearance.Active = new DevExpress.Xpf.Docking.AppearanceObject();
                }
                panel.Appearance.Active.FontSize = rozmiar;
            }
            catch
            {
                /* pojedyncza zakładka, której zestaw nie przyjmuje - nie blokuje reszty */
            }
        }

        private static void UstawScalanieRibbona(DocumentPanel panel)
        {
            if (panel == null) return;
            try
            {
                // A document editor tab always merges its ribbon. Other tabs never merge when
                // RibbonWewnatrzOkna is set, and use the default merge behaviour otherwise.
                var styl = JestZakladkaEdytoraDokumentu(panel)
                    ? MDIMergeStyle.Always
                    : Desktop2.Properties.Settings.Default.RibbonWewnatrzOkna
                        ? MDIMergeStyle.Never
                        : MDIMergeStyle.Default;
                LayoutPanel.SetMDIMergeStyle(panel, styl);
            }
            catch { }
        }

        // Usuwa tło Ribbona z niskich (poniżej 60 px) elementów nagłówka.
        private void WyczyscMiniSzkicWNaglowkuRibbona()
        {
            var ribbon = ZnajdzDziecko<RibbonControl>(this);
            if (ribbon == null || ribbon.Background == null) return;
            WyczyscTloNiskichElementow(ribbon, ribbon.Background);
        }

        private static void WyczyscTloNiskichElementow(DependencyObject korzen, System.Windows.Media.Brush brush)
        {
            int liczba = VisualTreeHelper.GetChildrenCount(korzen);
            for (int i = 0; i < liczba; i++)
            {
                var dziecko = VisualTreeHelper.GetChild(korzen, i);
                // Elements are matched by the very same brush instance. Those lower than 60 px
                // lose it here, while ZnajdzElementTla takes the first one of 60 px or more as the
                // logo carrier. The thresholds are complementary.
                if (dziecko is Border border && border.Background == brush &&
                    border.ActualHeight > 0 && border.ActualHeight < 60)
                {
                    border.Background = null;
                }
                if (dziecko is System.Windows.Controls.Panel panel && panel.Background == brush &&
                    panel.ActualHeight > 0 && panel.ActualHeight < 60)
                {
                    panel.Background = null;
                }
                // The RibbonControl itself is excluded so that it keeps its own background.
                if (dziecko is Control control && !(control is RibbonControl) &&
                    control.Background == brush && control.ActualHeight > 0 && control.ActualHeight < 60)
                {
                    control.Background = null;
                }
                WyczyscTloNiskichElementow(dziecko, brush);
            }
        }

        // Po zmianie układu Ribbona planuje jeden odłożony pomiar widoczności logo.
        private void ZaplanujPomiarLogaRibbona(object sender, EventArgs e)
        {
            // LayoutUpdated fires often, so at most one measurement is queued at a time.
            if (_pomiarLogaZaplanowany) return;
            _pomiarLogaZaplanowany = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The flag is cleared before measuring, so any layout change after this point
                // queues a fresh pass.
                _pomiarLogaZaplanowany = false;
                AktualizujWidocznoscLogaRibbona();
            }), DispatcherPriority.ApplicationIdle);
        }

        // Nieprzezroczystość logo w tle Ribbona zależy od odstępu między lewą krawędzią logo
        // a prawą krawędzią ostatniej widocznej grupy guzików: do 16 px logo jest niewidoczne,
        // od 136 px ma pełną nieprzezroczystość 0.6, pomiędzy rośnie liniowo.
        private void AktualizujWidocznoscLogaRibbona()
        {
            try
            {
                if (ribbonGlowny == null) return;
                var brush = ribbonGlowny.Background as System.Windows.Media.ImageBrush;
                if (brush == null || brush.ImageSource == null || ribbonGlowny.ActualWidth <= 0) return;
                var element = ZnajdzElementTla(ribbonGlowny, brush);
                if (element == null) return;

                // The logo is assumed to fill the right end of the element, with its width equal
                // to height × image aspect ratio, capped at the element width. The ratio falls
                // back to 2.9 when the image height is 0. Example: element 1200×100 and image
                // 290×100 give a logo width of 290, so the left edge is at 910 within the element.
                double proporcja = brush.ImageSource.Height > 0
                    ? brush.ImageSource.Width / brush.ImageSource.Height
                    : 2.9;
                double krawedzLogaWOknie = element.TranslatePoint(new Point(element.ActualWidth - Math.Min(element.ActualWidth, element.ActualHeight * proporcja), 0), ribbonGlowny).X;
                double granicaGuzikow = double.NaN;
                foreach (var grupa in ZnajdzWszystkie<DevExpress.Xpf.Ribbon.RibbonPageGroupControl>(ribbonGlowny))
                {
                    if (!grupa.IsVisible || grupa.ActualWidth <= 0) continue;
                    double prawaKrawedzGrupy = grupa.TranslatePoint(new Point(grupa.ActualWidth, 0), ribbonGlowny).X;
                    if (double.IsNaN(granicaGuzikow) || prawaKrawedzGrupy > granicaGuzikow)
                        granicaGuzikow = prawaKrawedzGrupy;
                }
                // With no visible button group there is nothing to measure against, so the opacity
                // stays as it is.
                if (double.IsNaN(granicaGuzikow)) return;
                double zapas = krawedzLogaWOknie - granicaGuzikow;
                // Example: a gap of 76 px gives 0.6 × (60 / 120) = 0.3. A gap of 16 px or less
                // gives 0, and 136 px or more gives 0.6.
                double docelowaNieprzezroczystosc = zapas <= 16
                    ? 0.0
                    : zapas >= 136
                        ? 0.6
                        : 0.6 * ((zapas - 16) / 120.0);
                // Changes of 0.01 or less are skipped, so layout passes that keep repeating do not
                // keep rewriting the brush.
                if (Math.Abs(brush.Opacity - docelowaNieprzezroczystosc) > 0.01)
                    brush.Opacity = docelowaNieprzezroczystosc;
            }
            catch
            {
                /* kolejna zmiana układu ponowi pomiar */
            }
        }

        private static FrameworkElement ZnajdzElementTla(DependencyObject korzen, System.Windows.Media.Brush brush)
        {
            int liczba = VisualTreeHelper.GetChildrenCount(korzen);
            for (int i = 0; i < liczba; i++)
            {
                var dziecko = VisualTreeHelper.GetChild(korzen, i);
                if (dziecko is Border border && border.Background == brush &&
                    border.ActualHeight >= 60) return border;
                if (dziecko is System.Windows.Controls.Panel panel && panel.Background == brush &&
                    panel.ActualHeight >= 60) return panel;
                if (dziecko is Control control && !(control is RibbonControl) &&
                    control.Background == brush && control.ActualHeight >= 60) return control;

                var wynik = ZnajdzElementTla(dziecko, brush);
                if (wynik != null) return wynik;
            }
            return null;
        }

        private static T ZnajdzDziecko<T>(DependencyObject korzen) where T : DependencyObject
        {
            int liczba = VisualTreeHelper.GetChildrenCount(korzen);
            for (int i = 0; i < liczba; i++)
            {
                var dziecko = VisualTreeHelper.GetChild(korzen, i);
                if (dziecko is T trafione) return trafione;
                var wnetrze = ZnajdzDziecko<T>(dziecko);
                if (wnetrze != null) return wnetrze;
            }
            return null;
        }

        private void DockLayoutManager_DockItemActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs e)
        {
            UstawScalanieRibbona(e.Item as DocumentPanel);
            // Tabs opened after the last font change get the current size when they are activated.
            UstawFontZakladki(e.Item as DocumentPanel,
                Desktop2.Properties.Settings.Default.FontAplikacjiRozmiar);
            if (JestZakladkaEdytoraDokumentu(e.Item))
            {
                UstawIkoneZakladkiDokumentu(e.Item as DocumentPanel);
            }
            // Every activation applies the saved navigation setting again.
            SetNavAutoHide(!Desktop2.Properties.Settings.Default.PasekNawigacji);
            // Sumy w pasku stanu i widoczność strony głównej według aktywnej zakładki.
            OdswiezSumyWPasku(e.Item);
            OdswiezWidocznoscStronyGlownej();
        }

        // Zakładka edytora dokumentu to DocumentPanel, którego treścią jest DokumentView.
        private static bool JestZakladkaEdytoraDokumentu(object dockItem)
        {
            return dockItem is DocumentPanel panel && panel.Content is DokumentView;
        }

        // Przekazuje modelowi widoku (pasek stanu) sumy netto i brutto aktywnego dokumentu, rozdzielone
        // znakiem \x01; bez dokumentu przekazywany jest sam separator.
        private void OdswiezSumyWPasku(object dockItem)
        {
            // The separator is always present, so UstawPasekStanuSum can split the text into a net
            // part and a gross part. With no document, both parts are empty. Null sums become
            // empty strings.
            string wiadomosc = "\x01";
            var panel = dockItem as DocumentPanel;
            var dokument = (panel?.Content as DokumentView)?.DataContext
                as Desktop2.ViewModels.DokumentViewModel;
            if (dokument != null)
                wiadomosc = (dokument.PasekStanuNetto ?? string.Empty) + "\x01" +
                            (dokument.PasekStanuBrutto ?? string.Empty);
            (DataContext as Desktop2.ViewModels.FakturaDBContextViewModel)?.UstawPasekStanuSum(wiadomosc);
        }

        private static void UstawIkoneZakladkiDokumentu(DocumentPanel panel)
        {
            // An existing tab image is kept, so the icon is created only once per panel.
            if (panel == null || panel.TabCaptionImage != null) return;
            try
            {
                panel.TabCaptionImage = new DevExpress.Xpf.Core.SvgImageSourceExtension
                {
                    Uri = new Uri("pack://application:,,,/DevExpress.Images.v26.1;component/SvgImages/Outlook Inspired/New.svg"),
                    Size = new Size(14,14)
                }.ProvideValue(null) as System.Windows.Media.ImageSource;
                panel.ShowTabCaptionImage = true;
            }
            catch { }
        }

        private void DockLayoutManager_DockItemClosed(object sender, DevExpress.Xpf.Docking.Base.DockItemClosedEventArgs e)
        {
            // The closed items are copied now because the check runs later at Background priority.
            // By then ActiveDockItem can still point at a tab that is being closed, and that tab
            // must not count as a live editor.
            var zamkniete = new List<BaseLayoutItem>();
            if (e.AffectedItems != null)
            {
                zamkniete.AddRange(e.AffectedItems);
            }
            else if (e.Item != null)
            {
                zamkniete.Add(e.Item);
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (dockLayoutManager == null) return;
                var aktywny = dockLayoutManager.ActiveDockItem;
                bool zywyEdytor = JestZakladkaEdytoraDokumentu(aktywny) &&
                                  !zamkniete.Contains(aktywny);
                App.LogStartup("Nav.DockItemClosed: aktywny=" + (aktywny == null ? "null" : aktywny.GetType().Name) +
                    " zywyEdytor=" + zywyEdytor +
                    " PasekNawigacji=" + Desktop2.Properties.Settings.Default.PasekNawigacji);

                OdswiezSumyWPasku(zywyEdytor ? aktywny : null);
                OdswiezWidocznoscStronyGlownej();
                // If a document editor is still active, the navigation state is left as it is.
                // Otherwise the saved PasekNawigacji setting is applied again.
                if (zywyEdytor)
                {
                    return;
                }

                SetNavAutoHide(!Desktop2.Properties.Settings.Default.PasekNawigacji);
            }), DispatcherPriority.Background);
        }

        // Gdy w grupie dokumentów nie ma innych okien niż strona główna, strona główna dostaje
        // DashboardView (przy pierwszym użyciu) i zostaje aktywowana.
        private void OdswiezWidocznoscStronyGlownej()
        {
            try
            {
                if (stronaGlownaPanel == null || documentGroup == null) return;
                bool sa_okna_dokumentow = false;
                foreach (var item in documentGroup.Items)
                {
                    // Any item other than the start page counts as an open document window.
                    if (item != stronaGlownaPanel) { sa_okna_dokumentow = true; break; }
                }
                // DashboardView is created only once, the first time the start page is needed
                // without content.
                if (!sa_okna_dokumentow && stronaGlownaPanel.Content == null)
                {
                    stronaGlownaPanel.Content = new DashboardView();
                    App.LogStartup("StronaGlowna: utworzono DashboardView (panel dokowania).");
                }
                // Activation happens only when no document windows remain and the start page is
                // not already active.
                if (!sa_okna_dokumentow && dockLayoutManager != null && dockLayoutManager.ActiveDockItem != stronaGlownaPanel)
                {
                    dockLayoutManager.DockController.Activate(stronaGlownaPanel);
                }
            }
            catch (Exception ex)
            {
                App.LogStartup("StronaGlowna: blad odswiezania - " + ex.Message);
            }
        }

        // Pokazuje panel nadchodzących terminów podatkowych (60 dni) albo go ukrywa.
        private void PrzelaczPanelTerminow()
        {
            try
            {
                if (panelTerminow == null) return;
                // Visibility decides the direction of the toggle. Showing the panel loads the
                // deadlines for 60 days from today.
                if (panelTerminow.Visibility == Visibility.Visible) panelTerminow.Ukryj();
                else panelTerminow.Pokaz(Desktop2.Helpers.TerminyPodatkowe.Nadchodzace(DateTime.Today, 60));
            }
            catch (Exception ex)
            {
                App.LogStartup("PanelTerminow: blad przelaczania - " + ex.Message);
            }
        }

        private void SetNavAutoHide(bool hide)
        {
            if (dockLayoutManager == null || navigationLayoutPanel == null) return;
            // A panel counts as hidden when any one of three states holds: Visibility is not
            // Visible, the panel is Closed, or it is auto-hidden. DockItemHiddenRestored uses the
            // same test, so both places agree on what "hidden" means.
            bool aktualnieAutoHide = navigationLayoutPanel.Visibility != Visibility.Visible ||
                navigationLayoutPanel.Closed || navigationLayoutPanel.IsAutoHidden;
            // When the panel is already in the requested state, only the flag is synced and
            // DockController is not called. This keeps repeated calls cheap and free of events,
            // which matters because the method runs on every tab activation and close.
            if (aktualnieAutoHide == hide)
            {
                _isNavAutoHidden = hide;
                return;
            }
            // The flag is raised before any change so that Hidden/Restored events caused by
            // Restore or Dock below do not write PasekNawigacji back. The finally block clears it
            // even after an exception.
            _programowaZmianaNav = true;
            try
            {
                if (hide)
                {
                    // Ukrycie przez Visibility - okno dokumentów dostaje miejsce panelu.
                    navigationLayoutPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Widoczność wraca zawsze; panel zamknięty jest przywracany, auto-ukryty dokowany.
                    navigationLayoutPanel.Visibility = Visibility.Visible;
                    // Visibility is restored first. Then a closed panel needs Restore and an
                    // auto-hidden one needs Dock; a merely collapsed panel needs nothing more.
                    if (navigationLayoutPanel.Closed)
                    {
                        dockLayoutManager.DockController.Restore(navigationLayoutPanel);
                    }
                    else if (navigationLayoutPanel.IsAutoHidden)
                    {
                        dockLayoutManager.DockController.Dock(navigationLayoutPanel);
                    }
                }
                _isNavAutoHidden = hide;
                App.LogStartup("Nav.SetNavAutoHide(" + hide + "): OK (panel.Visibility=" + navigationLayoutPanel.Visibility +
                    ", Closed=" + navigationLayoutPanel.Closed + ", IsAutoHidden=" + navigationLayoutPanel.IsAutoHidden + ")");
            }
            catch (Exception ex)
            {
                App.LogStartup("Nav.SetNavAutoHide(" + hide + "): WYJATEK - " + ex.Message);
            }
            finally
            {
                _programowaZmianaNav = false;
            }
        }

        // Ukrycie lub przywrócenie panelu nawigacji przez sam DockLayoutManager: stan panelu
        // zapisywany jest w ustawieniu PasekNawigacji. Zmiany programowe są pomijane.
        private void DockLayoutManager_DockItemHiddenRestored(object sender, DevExpress.Xpf.Docking.Base.ItemEventArgs e)
        {
            // Only user-driven changes of the navigation panel reach the settings. Other dock
            // items and programmatic changes are ignored.
            if (_programowaZmianaNav || e.Item != navigationLayoutPanel) return;
            bool ukryty = navigationLayoutPanel.Visibility != Visibility.Visible ||
                navigationLayoutPanel.Closed || navigationLayoutPanel.IsAutoHidden;
            _isNavAutoHidden = ukryty;
            Desktop2.Properties.Settings.Default.PasekNawigacji = !ukryty;
            Desktop2.Properties.Settings.Default.Save();
        }

        // Zwijanie i rozwijanie paska nawigacji: zmiana szerokości panelu, znaku na uchwycie
        // i ponowne ustawienie podpowiedzi.
        private void SetNavZwiniety(bool zwiniety)
        {
            if (navigationLayoutPanel == null) return;
            try
            {
                if (zwiniety)
                {
                    // The order keeps MinWidth no greater than MaxWidth at every step. On
                    // collapse, MinWidth drops to 0 before MaxWidth falls to 56. On expand,
                    // MaxWidth rises to 340 before MinWidth rises to 240.
                    navigationLayoutPanel.MinWidth = 0;
                    navigationLayoutPanel.MaxWidth = NavSzerokoscZwinieta;
                    navigationLayoutPanel.ItemWidth = new System.Windows.GridLength(NavSzerokoscZwinieta);
                }
                else
                {
                    navigationLayoutPanel.MaxWidth = NavSzerokoscMax;
                    navigationLayoutPanel.MinWidth = NavSzerokoscMin;
                    // Expanding always returns to 240 px, whatever width the panel had before it
                    // was collapsed.
                    navigationLayoutPanel.ItemWidth = new System.Windows.GridLength(NavSzerokoscMin);
                }
                _isNavZwiniety = zwiniety;
                if (toggleSidebarButton != null)
                {
                    toggleSidebarButton.Content = zwiniety ? "»" : "«";
                }

                // Tooltips are reapplied at ApplicationIdle, after the resized bar has laid out
                // its items again.
                Dispatcher.BeginInvoke(new Action(UstawTooltipyNawigacji), DispatcherPriority.ApplicationIdle);
                App.LogStartup("Nav.SetNavZwiniety(" + zwiniety + "): OK");
            }
            catch (Exception ex)
            {
                App.LogStartup("Nav.SetNavZwiniety(" + zwiniety + "): WYJATEK - " + ex.Message);
            }
        }

        // Uchwyt paska nawigacji: przełącza i zapamiętuje stan zwinięcia.
        private void ToggleSidebar_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The new state is saved before it is applied, so the setting is stored even if
            // SetNavZwiniety logs an exception.
            bool noweZwiniety = !_isNavZwiniety;
            Desktop2.Properties.Settings.Default.PasekNawigacjiZwiniety = noweZwiniety;
            Desktop2.Properties.Settings.Default.Save();
            SetNavZwiniety(noweZwiniety);
        }

        // Przełącznik paska nawigacji w Ribbonie: ukrywa lub pokazuje panel i zapisuje ustawienia.
        private void CheckPasekNawigacji_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The two-way binding has already stored PasekNawigacji. A null IsChecked is treated
            // as unchecked, which hides the panel.
            bool ukryty = !checkPasekNawigacji.IsChecked.GetValueOrDefault();
            SetNavAutoHide(ukryty);
            Desktop2.Properties.Settings.Default.Save();
        }

        // Przełącznik otwierania list w oknie: tylko zapis ustawień.
        private void CheckOtwierajListyWOknie_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The value arrives through the two-way binding, so only the save is needed here.
            Desktop2.Properties.Settings.Default.Save();
        }

        private void CheckPodgladWewnatrz_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The binding is one-way, so this handler writes the setting itself before saving and
            // notifying listeners.
            Desktop2.Properties.Settings.Default.PodgladWewnatrzAplikacji =
                checkPodgladWewnatrz.IsChecked.GetValueOrDefault();
            Desktop2.Properties.Settings.Default.Save();
            Messenger.Default.Send("changed", "PodgladWewnatrzChanged");
        }
    }
}
