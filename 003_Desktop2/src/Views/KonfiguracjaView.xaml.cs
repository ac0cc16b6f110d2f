/*
 * Code-behind for the configuration screen: a side accordion selects a settings page that is shown
 * in a content panel. Most handlers write one value to Settings.Default, save it, and then
 * re-apply it at once (fonts, number formats, list style, theme) or announce it through the
 * DevExpress Messenger so that open lists can react. A target node can arrive three ways before or
 * after loading: the static handoff field, a Messenger message, or an internal link. It is kept in
 * one pending field and applied once the accordion is rendered. Guard flags stop handlers that
 * fire while code fills controls from writing those values back. Fiscal printer actions all go
 * through one wrapper that connects, runs the action, logs it and disconnects; the database
 * section tests, saves and exports remote data-source settings.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Accordion;
using DevExpress.Xpf.Ribbon;
using FakturaData;
using Desktop2.Helpers;
using Desktop2.Properties;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using IFiscalPrinterService = Desktop2.Integrations.FiscalPrinter.IFiscalPrinterService;
using SystemColors = System.Windows.SystemColors;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Desktop2.Views
{
    public partial class KonfiguracjaView : UserControl
    {
        /// <summary>
        /// One-shot handoff: the next constructed view copies a non-null value into its pending
        /// node and clears this static, so only that one instance opens on the requested node.
        /// </summary>
        public static string WezelStartowy = null;

        /// <summary>
        /// The commands are assigned before InitializeComponent, so they already hold values while
        /// the XAML is built. The properties raise no change notification, so a later assignment
        /// would not reach bindings.
        /// </summary>
        public KonfiguracjaView()
        {
            ZapiszCmd = new DevExpress.Mvvm.DelegateCommand(() => ZapiszUstawienia(true));
            // Saves without the confirmation box and then closes, so save-and-close shows no
            // "saved" message.
            ZapiszIZamknijCmd = new DevExpress.Mvvm.DelegateCommand(() => { ZapiszUstawienia(false); CloseWindow_Click(this, null); });
            ZamknijCmd = new DevExpress.Mvvm.DelegateCommand(() => CloseWindow_Click(this, null));
            InitializeComponent();

            // The static is taken and cleared here, in the constructor, rather than in Loaded.
            // That way a second view created later does not reuse the same request.
            if (WezelStartowy != null)
            {
                _oczekujacyWezel = WezelStartowy;
                WezelStartowy = null;
            }
            // The log shows "null" when no start node was handed over, which is when
            // ZwinSlowniki_Loaded picks a default page.
            App.LogStartup("KonfiguracjaView ctor: WezelStartowy=" + (_oczekujacyWezel ?? "null"));

            // akordeon zwijany do jednego naraz (ZwinSlowniki_Loaded) - po zaladowaniu
            Loaded += ZwinSlowniki_Loaded;

            // rozmiar czcionki paska bocznego - na biezaco ze zmiana czcionki aplikacji
            Loaded += (s, e) => UstawFontSidebar(Settings.Default.FontAplikacjiRozmiar);
            // Keeps the sidebar font in step with application font changes made elsewhere while
            // this view is loaded. The Unloaded handler below removes the subscription.
            FontAplikacji.RozmiarZmieniony += UstawFontSidebar;
            Unloaded += (s, e) => FontAplikacji.RozmiarZmieniony -= UstawFontSidebar;

            // skroty (akceleratory) przyciskow paska - na widoku
            Loaded += SkrotyPaska_Loaded;
            // Clearing the shortcut registry on unload also re-arms the fiscal shortcut flag; see
            // SkrotyPaska_Unloaded.
            Unloaded += SkrotyPaska_Unloaded;

            // menu dokumentów: docelowy węzeł konfiguracji
            DevExpress.Mvvm.Messenger.Default.Register<string>(this, "KonfiguracjaWybierz", wezel => WybierzWezel(wezel));

            // podkreslona litera akceleratora przycisku "Ustawienia domyślne"
            AkceleratorHelper.PodkreslLitere(txtUstawieniaDomyslne, "Us_tawienia domyślne");
        }

        /// <summary>
        /// Save, Save-and-close and Close commands for the view's own buttons; all three are built
        /// in the constructor from the private handlers below.
        /// </summary>
        public System.Windows.Input.ICommand ZapiszCmd { get; }
        public System.Windows.Input.ICommand ZapiszIZamknijCmd { get; }
        public System.Windows.Input.ICommand ZamknijCmd { get; }

        /// <summary>
        /// Messenger target for "KonfiguracjaWybierz": it records the requested node and applies it
        /// now only if the view is already loaded. Otherwise ZwinSlowniki_Loaded applies it after
        /// the first render.
        /// </summary>
        private void WybierzWezel(string nazwa)
        {
            // Blank or null requests are ignored, so they cannot overwrite a node that is already
            // pending.
            if (string.IsNullOrWhiteSpace(nazwa)) return;
            _oczekujacyWezel = nazwa;
            // Applying is queued at Input priority rather than run inline, so a message sent
            // during layout or from another handler does not expand nodes mid-update.
            if (IsLoaded)
                Dispatcher.BeginInvoke(new Action(ZastosujOczekujacyWezel), System.Windows.Threading.DispatcherPriority.Input);
        }

        // ===== rozmiar czcionki pozycji paska bocznego =====

        private void UstawFontSidebar(double rozmiar)
        {
            // Exceptions are swallowed because this also runs from the application-wide font
            // event; a failure only leaves the sidebar at its old size.
            try
            {
                if (accordion == null) return;
                // Out-of-range or NaN sizes fall back to 14: a stored size of 30 or 6 gives 14,
                // while 12 is used as is. FontRozmiar_Loaded uses the same 8–24 range.
                if (double.IsNaN(rozmiar) || rozmiar < 8 || rozmiar > 24) rozmiar = 14;
                foreach (var item in accordion.Items)
                    UstawFontPozycji(item as AccordionItem, rozmiar);
            }
            catch { }
        }

        /// <summary>
        /// Recursive: applies the size to an item and then to every nested AccordionItem. Children
        /// that are not AccordionItems become null through the cast and are skipped.
        /// </summary>
        private static void UstawFontPozycji(AccordionItem item, double rozmiar)
        {
            if (item == null) return;
            item.FontSize = rozmiar;
            foreach (var potomek in item.Items)
                UstawFontPozycji(potomek as AccordionItem, rozmiar);
        }

        /// <summary>
        /// Only items that carry content in Tag change the page; group headers with a null Tag
        /// leave the panel and header text unchanged.
        /// </summary>
        private void Accordion_SelectedItemChanged(object sender, AccordionSelectedItemChangedEventArgs e)
        {
            var item = accordion.SelectedItem as AccordionItem;
            if (item != null && item.Tag != null)
            {
                App.LogStartup("Konfiguracja.PrzelaczWezel: " + Convert.ToString(item.Header));
                // The page object lives in the item's Tag, so switching nodes swaps existing
                // instances and does not rebuild them.
                panelTresci.Content = item.Tag;
                if (naglowekTresci != null)
                    naglowekTresci.Text = Convert.ToString(item.Header);
            }
        }

        // zeby tresc wezla nie wychodzila poza zaokraglone obramowanie
        private void PanelTresciKlip_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rebuilds the clip on every resize with 7-unit corner radii, so the clip always
            // matches the current panel size.
            panelTresciKlip.Clip = new System.Windows.Media.RectangleGeometry(
                new System.Windows.Rect(0, 0, e.NewSize.Width, e.NewSize.Height), 7, 7);
        }

        // mapowanie wezla akordeonu: "K:<klucz>" (klucz SlownikWezel) albo po nazwie
        public const string PrefiksKlucz = "K:";
        /// <summary>
        /// Node requested but not yet shown: either a display name or "K:" plus a SlownikWezel key.
        /// It is cleared only after a successful apply.
        /// </summary>
        private string _oczekujacyWezel;
        private RadioButton _radioKlasyczna, _radioNowoczesna, _radioWlasna;
        /// <summary>
        /// True while code, not the user, sets profile radios or profile settings; the Checked and
        /// checkbox handlers return early while it is set.
        /// </summary>
        private bool _stosujeProfil = false;
        private bool _ladujeFont;
        private bool _ladujeStylListy;
        /// <summary>
        /// Last VAT rounding value for which the state was recorded or a warning shown; null until
        /// the first SposobVat_Changed call.
        /// </summary>
        private bool? _ostatnioOstrzezonoDla;
        /// <summary>
        /// Set while the Loaded handlers fill the decimal-place spinners, so their EditValueChanged
        /// handlers do not save the loaded values back.
        /// </summary>
        private bool _ladujeFormat;
        /// <summary>
        /// Spinner and preview-label references are captured in the Loaded handlers;
        /// OdswiezPrzykladyFormatu reads them and skips any pair that is still null.
        /// </summary>
        private DevExpress.Xpf.Editors.SpinEdit _spinMiejscaIlosc, _spinMiejscaCeny, _spinMiejscaCenyZakup;
        private System.Windows.Controls.TextBlock _lblPrzykladIlosc, _lblPrzykladCeny, _lblPrzykladCenyZakup;

        /// <summary>
        /// Resolves the pending name or key to an accordion item, expands only the branch that
        /// holds it, selects it and shows its page. Callers must run it after the accordion items
        /// exist.
        /// </summary>
        private void ZastosujOczekujacyWezel()
        {
            if (_oczekujacyWezel == null) return;
            try
            {
                // "K:SzablonEmail" is matched by key "SzablonEmail" against SlownikWezel.Klucz;
                // any other string is matched by display name through ZnajdzWezel.
                AccordionItem node = _oczekujacyWezel.StartsWith(PrefiksKlucz, StringComparison.Ordinal)
                    ? ZnajdzWezelPoKluczu(accordion.Items, _oczekujacyWezel.Substring(PrefiksKlucz.Length))
                    : ZnajdzWezel(accordion.Items, _oczekujacyWezel);

                // When nothing matches, the request stays pending, so a later call can still apply
                // it.
                if (node == null)
                {
                    App.LogStartup("Konfiguracja.ZastosujWezel(" + _oczekujacyWezel + "): wezel nie znaleziony");
                    return;
                }

                // zwin wszystkie grupy akordeonu, rozwin tylko sciezke celu
                var goal = node;
                // Climbs to the top-level ancestor. Each ParentAccordionItem call rescans the
                // whole tree, so a node three levels deep costs three full scans.
                for (var p = ParentAccordionItem(goal); p != null; p = ParentAccordionItem(p))
                    goal = p;
                // Collapses every top-level group except the target's root, leaving one group open
                // at a time.
                foreach (var item in accordion.Items)
                {
                    if (item is AccordionItem ai)
                        ai.IsExpanded = ReferenceEquals(ai, goal);
                }
                // Expands every ancestor on the way down so the selected node is visible, even
                // when it sits inside nested groups.
                for (var p = ParentAccordionItem(node); p != null; p = ParentAccordionItem(p))
                    p.IsExpanded = true;
                node.IsExpanded = true;
                accordion.SelectedItem = node;

                // Sets the content directly as well, so the page appears even if SelectedItem did
                // not change and the selection event does not fire. The header text is updated
                // only by the selection handler.
                if (node.Tag != null)
                    panelTresci.Content = node.Tag;
                App.LogStartup("Konfiguracja.ZastosujWezel(" + _oczekujacyWezel + "): OK");
                // Cleared only on success; on a miss or an exception the request is kept for a
                // later attempt.
                _oczekujacyWezel = null;
            }
            catch (Exception ex)
            {
                // The request is logged with the exception message and left pending instead of
                // failing the caller.
                App.LogStartup("Konfiguracja.ZastosujWezel(" + _oczekujacyWezel + "): WYJATEK - " + ex.Message);
            }
        }

        /// <summary>
        /// Depth-first, pre-order search: each item is compared before its children, and the first
        /// match wins. Two nodes with the same name therefore resolve to the one that comes earlier
        /// in the tree.
        /// </summary>
        private static AccordionItem ZnajdzWezel(System.Collections.IEnumerable items, string nazwa)
        {
            // nazwa wezla: z Tag (SlownikWezel/StageObject) albo naglowek
            if (items == null) return null;
            foreach (var o in items)
            {
                if (!(o is AccordionItem item)) continue;
                // The name comes from SlownikWezel.Name, then StageObject.Name, and otherwise from
                // the header only when it is a plain string. Items with a non-string header and no
                // known Tag get null and never match a non-null name.
                string klucz = item.Tag is SlownikWezel sw
                    ? sw.Name
                    : item.Tag is StageObject so ? so.Name : item.Header as string;
                if (klucz == nazwa) return item;
                // Recurses into children only after the item itself fails to match; a null result
                // moves on to the next sibling.
                var g = ZnajdzWezel(item.Items, nazwa);
                if (g != null) return g;
            }
            return null;
        }

        // wybor wezla po kluczu SlownikWezel.Klucz
        private static AccordionItem ZnajdzWezelPoKluczu(System.Collections.IEnumerable items, string klucz)
        {
            // Same depth-first order as ZnajdzWezel, but only items whose Tag is a SlownikWezel
            // with an equal Klucz match; header text is ignored.
            if (items == null) return null;
            foreach (var o in items)
            {
                if (!(o is AccordionItem item)) continue;
                if (item.Tag is SlownikWezel sw && sw.Klucz == klucz) return item;
                var g = ZnajdzWezelPoKluczu(item.Items, klucz);
                if (g != null) return g;
            }
            return null;
        }

        // rodzic pozycji w akordeonie (null => pozycja najwyzszego poziomu albo brak)
        private AccordionItem ParentAccordionItem(AccordionItem dziecko) =>
            ZnajdzRodzica(accordion.Items, dziecko);

        /// <summary>
        /// Finds the item whose direct Items contain the child by reference, checking each item's
        /// children before descending. Top-level items therefore get null, which ends the ancestor
        /// loops in ZastosujOczekujacyWezel.
        /// </summary>
        private static AccordionItem ZnajdzRodzica(System.Collections.IEnumerable items, AccordionItem dziecko)
        {
            if (items == null) return null;
            foreach (var o in items)
            {
                if (!(o is AccordionItem item)) continue;
                // Reference comparison, so only the exact item instance counts, not an
                // equal-looking one.
                foreach (var c in item.Items)
                    if (ReferenceEquals(c, dziecko)) return item;
                var g = ZnajdzRodzica(item.Items, dziecko);
                if (g != null) return g;
            }
            return null;
        }

        /// <summary>
        /// Reads a flag from the first taxpayer row into the checkbox. Tag "TylkoWystawianieFaktur"
        /// picks that flag; any other Tag reads ZablokujRozliczaniePrzelewow.
        /// </summary>
        private void UprawnieniaCheckbox_Loaded(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox; if (cb == null) return;
            try
            {
                using (var ctx = new FakturaDBContext())
                {
                    var pod = ctx.Podatnicy.FirstOrDefault();
                    if (pod == null) { cb.IsEnabled = false; return; }
                    // The same Tag test is used in UprawnieniaCheckbox_Click, so a checkbox always
                    // reads and writes the same column.
                    bool val = (cb.Tag as string) == "TylkoWystawianieFaktur" ? pod.TylkoWystawianieFaktur : pod.ZablokujRozliczaniePrzelewow;
                    cb.IsChecked = val;
                }
            }
            catch { cb.IsEnabled = false; }
        }

        /// <summary>
        /// Writes the checkbox state back to the first taxpayer row in a short-lived context. With
        /// no row there, nothing is saved; database errors are swallowed.
        /// </summary>
        private void UprawnieniaCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox; if (cb == null) return;
            try
            {
                using (var ctx = new FakturaDBContext())
                {
                    var pod = ctx.Podatnicy.FirstOrDefault();
                    if (pod == null) return;
                    // An indeterminate (null) state counts as false.
                    bool nowa = cb.IsChecked == true;
                    if ((cb.Tag as string) == "TylkoWystawianieFaktur")
                        pod.TylkoWystawianieFaktur = nowa;
                    else
                        pod.ZablokujRozliczaniePrzelewow = nowa;
                    ctx.SaveChanges();
                }
            }
            catch { }
        }

        /// <summary>
        /// Deferred to Input priority so the accordion items are generated before they are hidden,
        /// collapsed or selected.
        /// </summary>
        private void ZwinSlowniki_Loaded(object sender, RoutedEventArgs e)
        {
            // zwiniecie/zaznaczenie grup akordeonu po wyrenderowaniu drzewa
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The users and database nodes are hidden for non-administrators, so any request
                // that targets them still selects an item that cannot be seen.
                if (!SesjaUzytkownika.CzyAdministrator)
                {
                    wezelUzytkownicy.Visibility = Visibility.Collapsed;
                    wezelBazaDanych.Visibility = Visibility.Collapsed;
                }

                // Starts with all groups collapsed; ZastosujOczekujacyWezel then opens only the
                // branch of the chosen node.
                foreach (var item in accordion.Items)
                {
                    if (item is AccordionItem ai)
                        ai.IsExpanded = false;
                }

                // A default page is chosen only when nothing is pending and no page is shown.
                // Administrators land on the users node, everyone else on the print-mode node,
                // both looked up by their localized display names.
                if (_oczekujacyWezel == null && panelTresci.Content == null)
                    _oczekujacyWezel = SesjaUzytkownika.CzyAdministrator
                        ? Desktop2.Properties.Resources.KonfUzytkownicy : Desktop2.Properties.Resources.KonfSposobDrukowania;
                // Also applies a node that WybierzWezel stored before the view was loaded.
                ZastosujOczekujacyWezel();
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        // ===== sposob otwierania list (Settings) =====

        private static bool JestKlasyczna =>
            Settings.Default.OtwierajListyWOknie
            && Settings.Default.DolnePaskiPrzyciskow
            && Settings.Default.UkryjRibbonWOknach
            && !Settings.Default.MenuHamburger;

        /// <summary>
        /// A profile counts only when all four flags match exactly. Classic is windows, bottom bars
        /// and hidden ribbon without the hamburger menu; modern is the exact opposite. Any other
        /// mix shows as the custom profile.
        /// </summary>
        private static bool JestNowoczesna =>
            !Settings.Default.OtwierajListyWOknie
            && !Settings.Default.DolnePaskiPrzyciskow
            && !Settings.Default.UkryjRibbonWOknach
            && Settings.Default.MenuHamburger;

        /// <summary>
        /// Each radio's Loaded handler stores its reference; the radios are synced only after all
        /// three have loaded.
        /// </summary>
        private void ProfilKlasyczna_Loaded(object sender, RoutedEventArgs e)
        {
            _radioKlasyczna = (RadioButton)sender;
            UstawRadiaWgUstawien();
        }

        private void ProfilNowoczesna_Loaded(object sender, RoutedEventArgs e)
        {
            _radioNowoczesna = (RadioButton)sender;
            UstawRadiaWgUstawien();
        }

        private void ProfilWlasna_Loaded(object sender, RoutedEventArgs e)
        {
            _radioWlasna = (RadioButton)sender;
            UstawRadiaWgUstawien();
        }

        /// <summary>
        /// Sets exactly one radio from the current settings, classic first, then modern, otherwise
        /// custom.
        /// </summary>
        private void UstawRadiaWgUstawien()
        {
            // Runs harmlessly until the last radio loads, because the earlier calls return here.
            if (_radioKlasyczna == null || _radioNowoczesna == null || _radioWlasna == null) return;
            // Guarded so that setting IsChecked here does not fire the Checked handlers, which
            // would rewrite the settings being displayed.
            _stosujeProfil = true;
            try
            {
                if (JestKlasyczna)
                    _radioKlasyczna.IsChecked = true;
                else if (JestNowoczesna)
                    _radioNowoczesna.IsChecked = true;
                else
                    _radioWlasna.IsChecked = true;
            }
            finally { _stosujeProfil = false; }
        }

        /// <summary>
        /// Checked by the user selects the classic set of navigation flags; the guard skips this
        /// when UstawRadiaWgUstawien set the radio.
        /// </summary>
        private void ProfilKlasyczna_Checked(object sender, RoutedEventArgs e)
        {
            if (_stosujeProfil) return;
            ZastosujProfil(osobneOkna: true, dolnePaski: true, ukryjRibbon: true, hamburger: false);
        }

        private void ProfilNowoczesna_Checked(object sender, RoutedEventArgs e)
        {
            if (_stosujeProfil) return;
            ZastosujProfil(osobneOkna: false, dolnePaski: false, ukryjRibbon: false, hamburger: true);
        }

        private void ProfilWlasna_Checked(object sender, RoutedEventArgs e)
        {
            // sama etykieta radia, nie zmieniamy checkboxów
        }

        /// <summary>
        /// Writes the four profile flags plus three flags that every profile sets to true. It does
        /// not call Save, so the values stay in memory until something else saves Settings.
        /// </summary>
        private void ZastosujProfil(bool osobneOkna, bool dolnePaski, bool ukryjRibbon, bool hamburger)
        {
            _stosujeProfil = true;
            try
            {
                Settings.Default.OtwierajListyWOknie = osobneOkna;
                Settings.Default.DolnePaskiPrzyciskow = dolnePaski;
                Settings.Default.UkryjRibbonWOknach = ukryjRibbon;
                Settings.Default.MenuHamburger = hamburger;
                // These three are set on every profile switch regardless of the chosen profile.
                Settings.Default.OtwierajDokumentWewnatrz = true;
                Settings.Default.PodgladWewnatrzAplikacji = true;
                Settings.Default.EdycjaInlinePozycji = true;
            }
            finally { _stosujeProfil = false; }

            // Messages are sent after the guard is cleared, so listeners that touch these settings
            // see normal handler behaviour.
            DevExpress.Mvvm.Messenger.Default.Send("changed", "PasekNawigacjiChanged");
            DevExpress.Mvvm.Messenger.Default.Send("changed", "PodgladWewnatrzChanged");
        }

        /// <summary>
        /// Fires when one of the individual profile checkboxes changes; it enforces a flag rule and
        /// then re-derives which radio should be checked.
        /// </summary>
        private void ProfilCheckbox_Zmieniony(object sender, RoutedEventArgs e)
        {
            if (_stosujeProfil) return; // akcje RB juz to ustawiaja
            // Deferred so the checkbox binding has already written its new value into Settings
            // before the rule reads it.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Hiding the ribbon is allowed only together with bottom button bars: turning the
                // bars off also clears the hide-ribbon flag.
                if (!Settings.Default.DolnePaskiPrzyciskow && Settings.Default.UkryjRibbonWOknach)
                    Settings.Default.UkryjRibbonWOknach = false;
                UstawRadiaWgUstawien();
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        // ===== styl programu (per uzytkownik) =====

        private void StylProgramu_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the theme list once, then shows the current theme.
            var cmb = (DevExpress.Xpf.Editors.ComboBoxEdit)sender;
            if (cmb.ItemsSource == null)
                cmb.ItemsSource = FakturaDBContextViewModel.GetAvailableThemes();
            // When no theme name is set, "Win11Light" is shown. Because that differs from the
            // empty current name, the change handler then applies and saves it.
            cmb.EditValue = string.IsNullOrWhiteSpace(DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName)
                ? "Win11Light"
                : DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName;
        }

        /// <summary>
        /// Applies a chosen theme at once to the whole application and saves it as the application
        /// theme.
        /// </summary>
        private void StylProgramu_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            string theme = e.NewValue as string;
            // Selecting the theme already in use does nothing, so filling the box in
            // StylProgramu_Loaded does not reapply the theme.
            if (string.IsNullOrWhiteSpace(theme) || theme == DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName) return;

            // natychmiastowa zmiana motywu DevExpress calej aplikacji
            DevExpress.Xpf.Core.ApplicationThemeHelper.ApplicationThemeName = theme;
            // The theme name is saved by the DevExpress helper, not through Settings.Default.
            DevExpress.Xpf.Core.ApplicationThemeHelper.SaveApplicationThemeName();

            // Broadcasts the new theme name under "StyleThemeChanged" for views that restyle
            // themselves.
            DevExpress.Mvvm.Messenger.Default.Send(theme, "StyleThemeChanged");
        }

        // ===== pasek nawigacji: Ribbon / Przyciski (per uzytkownik) =====

        private void PasekNawigacji_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // meldunek do otwartych list
            DevExpress.Mvvm.Messenger.Default.Send("changed", "PasekNawigacjiChanged");
        }

        // ===== Czcionka aplikacji (Settings.Default.FontAplikacjiRodzina/Rozmiar) =====

        private void FontRodzina_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the font family list once and shows the stored family; an empty stored value
            // shows "Tahoma".
            var cmb = (DevExpress.Xpf.Editors.ComboBoxEdit)sender;
            // The guard keeps FontRodzina_EditValueChanged from saving the value that is only
            // being displayed here.
            _ladujeFont = true;
            try
            {
                if (cmb.ItemsSource == null)
                    cmb.ItemsSource = FontAplikacji.FontySystemowe();
                string rodzina = Settings.Default.FontAplikacjiRodzina;
                cmb.EditValue = string.IsNullOrWhiteSpace(rodzina) ? "Tahoma" : rodzina;
            }
            finally { _ladujeFont = false; }
        }

        /// <summary>
        /// Shows the stored size clamped to 8–24 with a fallback of 14, the same rule the sidebar
        /// uses.
        /// </summary>
        private void FontRozmiar_Loaded(object sender, RoutedEventArgs e)
        {
            var spin = (DevExpress.Xpf.Editors.SpinEdit)sender;
            _ladujeFont = true;
            try
            {
                double rozmiar = Settings.Default.FontAplikacjiRozmiar;
                if (rozmiar < 8 || rozmiar > 24) rozmiar = 14;
                spin.EditValue = rozmiar;
            }
            finally { _ladujeFont = false; }
        }

        /// <summary>
        /// Saves a user-chosen family and re-applies the application font at once; blank selections
        /// are ignored.
        /// </summary>
        private void FontRodzina_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_ladujeFont) return;
            var wartosc = e.NewValue as string;
            if (string.IsNullOrWhiteSpace(wartosc)) return;
            Settings.Default.FontAplikacjiRodzina = wartosc;
            Settings.Default.Save();
            FontAplikacji.Zastosuj();
        }

        /// <summary>
        /// Saves a new size only when it parses and lies within 8–24. For example 16 is saved and
        /// applied, while 30 is ignored and the stored size stays unchanged.
        /// </summary>
        private void FontRozmiar_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_ladujeFont) return;
            if (e.NewValue == null) return;
            // The value is converted to text and parsed with the invariant culture, so a decimal
            // separator from the user's culture cannot change the number read.
            if (!double.TryParse(Convert.ToString(e.NewValue, System.Globalization.CultureInfo.InvariantCulture),
                System.Globalization.NumberStyles.Any,
                System.Globalization.CultureInfo.InvariantCulture, out double rozmiar)) return;
            if (rozmiar < 8 || rozmiar > 24) return;
            Settings.Default.FontAplikacjiRozmiar = rozmiar;
            Settings.Default.Save();
            FontAplikacji.Zastosuj();
        }

        // ===== Styl list: jednolity kolorystyczny wyglad header/grupy/totale/zaznaczenie =====

        private void StylListy_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the list-style choices once and shows the stored style, or "Naprzemienne
            // wiersze" when none is stored; the guard keeps the save handler quiet meanwhile.
            var cmb = (DevExpress.Xpf.Editors.ComboBoxEdit)sender;
            _ladujeStylListy = true;
            try
            {
                if (cmb.ItemsSource == null)
                    cmb.ItemsSource = StylListy.Warianty();
                string nazwa = Settings.Default.StylListy;
                cmb.EditValue = string.IsNullOrWhiteSpace(nazwa) ? "Naprzemienne wiersze" : nazwa;
            }
            finally { _ladujeStylListy = false; }
        }

        /// <summary>
        /// Saves the chosen list style and re-applies it; blank values are ignored.
        /// </summary>
        private void StylListy_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_ladujeStylListy) return;
            var nazwa = e.NewValue as string;
            if (string.IsNullOrWhiteSpace(nazwa)) return;
            Settings.Default.StylListy = nazwa;
            Settings.Default.Save();
            StylListy.Zastosuj();
        }

        // ===== Format liczb: miejsca po przecinku ilosci i cen (Settings.Default.MiejscaPoPrzecinkuIlosc/Ceny) =====

        // sposob naliczania VAT (Settings.Default.ZaokraglanieKwotVAT): ostrzezenie o konsekwencjach
        // tylko przy realnej zmianie przez uzytkownika (inicjalizacja wartosci nie ostrzega)
        private void SposobVat_Changed(object sender, RoutedEventArgs e)
        {
            // Save runs first, so the setting is persisted whether or not the warning below is
            // shown.
            try
            {
                Settings.Default.Save();

                bool nowa = Settings.Default.ZaokraglanieKwotVAT;
                // Changes that fire before the view is loaded only record the value, so filling
                // the control never warns.
                if (!IsLoaded) { _ostatnioOstrzezonoDla = nowa; return; } // inicjalizacja wartosci, nie zmiana przez usera
                // Example: loaded with true, recorded true; the user picks false, the warning
                // shows and false is recorded; a repeated event with false shows nothing.
                if (_ostatnioOstrzezonoDla == nowa) return;
                _ostatnioOstrzezonoDla = nowa; // blokuje dwukrotne okno dla tej samej wartosci

                DevExpress.Xpf.Core.ThemedMessageBox.Show((Window)null,
                    Desktop2.Properties.Resources.KonfLiczby_SposobNaliczaniaVAT,
                    Desktop2.Properties.Resources.KonfLiczby_VatOstrzezenieZmiana,
                    MessageBoxButton.OK, (MessageBoxResult?)null, MessageBoxImage.Warning);
            }
            catch { }
        }

        // przyklad VAT liczony w kodzie: raz zaokraglenie VAT od sztuki, raz od calej wartosci
        private void PrzykladVat_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the worked example of VAT on 10 units at 0.55 net and 23%, comparing per-unit
            // rounding with one rounding of the total.
            if (!(sender is System.Windows.Controls.TextBlock tb)) return;
            try
            {
                decimal cenaNetto = 0.55m;
                decimal stawka = 23m;
                // 0.55 × 0.23 = 0.1265 exactly in decimal arithmetic, before any rounding.
                decimal vatUnit = cenaNetto * (stawka / 100m);
                // Rounds 0.1265 to currency first and then multiplies by 10, so any rounding error
                // is multiplied by 10 too.
                decimal przyblyszony = 10 * Calculations.RoundCurrency(vatUnit);
                // Rounds 1.265, the VAT on the whole line, only once; any difference between the
                // two figures is what the example text shows.
                decimal wlasciwy = Calculations.RoundCurrency(10 * vatUnit);
                tb.Text = string.Format(Desktop2.Properties.Resources.KonfLiczby_VatPrzyklad,
                    10, cenaNetto.ToString("0.00"), stawka.ToString("0"), przyblyszony.ToString("0.00"), wlasciwy.ToString("0.00"));
            }
            catch { }
        }

        /// <summary>
        /// Captures the spinner and its preview label, then shows the stored quantity decimals
        /// through FormatLiczb.Ogranicz, with the save handler muted.
        /// </summary>
        private void MiejscaIlosc_Loaded(object sender, RoutedEventArgs e)
        {
            var spin = (DevExpress.Xpf.Editors.SpinEdit)sender;
            _spinMiejscaIlosc = spin;
            _lblPrzykladIlosc = ZnajdzTextBlock(spin, "lblPrzykladIlosc");
            _ladujeFormat = true;
            try
            {
                // The same Ogranicz call is used when saving, so display and storage agree on the
                // allowed range.
                spin.EditValue = FormatLiczb.Ogranicz(Settings.Default.MiejscaPoPrzecinkuIlosc);
                OdswiezPrzykladyFormatu();
            }
            finally { _ladujeFormat = false; }
        }

        /// <summary>
        /// Price decimals are clamped to 2–4 for display: a stored 1 shows as 2, a stored 6 as 4.
        /// </summary>
        private void MiejscaCeny_Loaded(object sender, RoutedEventArgs e)
        {
            var spin = (DevExpress.Xpf.Editors.SpinEdit)sender;
            _spinMiejscaCeny = spin;
            _lblPrzykladCeny = ZnajdzTextBlock(spin, "lblPrzykladCeny");
            _ladujeFormat = true;
            try
            {
                int miejsca = Settings.Default.MiejscaPoPrzecinkuCeny;
                if (miejsca < 2) miejsca = 2; if (miejsca > 4) miejsca = 4;
                spin.EditValue = miejsca;
                OdswiezPrzykladyFormatu();
            }
            finally { _ladujeFormat = false; }
        }

        // ceny zakupu: 2-4 miejsca po przecinku, jak ceny
        private void MiejscaCenyZakup_Loaded(object sender, RoutedEventArgs e)
        {
            // Purchase price decimals use the same 2–4 clamp as sale prices.
            var spin = (DevExpress.Xpf.Editors.SpinEdit)sender;
            _spinMiejscaCenyZakup = spin;
            _lblPrzykladCenyZakup = ZnajdzTextBlock(spin, "lblPrzykladCenyZakup");
            _ladujeFormat = true;
            try
            {
                int miejsca = Settings.Default.MiejscaPoPrzecinkuCenyZakup;
                if (miejsca < 2) miejsca = 2; if (miejsca > 4) miejsca = 4;
                spin.EditValue = miejsca;
                OdswiezPrzykladyFormatu();
            }
            finally { _ladujeFormat = false; }
        }

        /// <summary>
        /// Saves purchase price decimals clamped to 2–4, re-applies number formats and refreshes
        /// the previews; values that do not parse as integers are ignored.
        /// </summary>
        private void MiejscaCenyZakup_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_ladujeFormat) return;
            if (!TryOdczytajMiejsca(e.NewValue, out int miejsca)) return;
            if (miejsca < 2) miejsca = 2; if (miejsca > 4) miejsca = 4;
            Settings.Default.MiejscaPoPrzecinkuCenyZakup = miejsca;
            Settings.Default.Save();
            FormatLiczb.Zastosuj();
            OdswiezPrzykladyFormatu();
        }

        // szuka TextBlocka o podanej nazwie w calym drzewie wizualnym (od korzenia),
        // np. "lblPrzykladIlosc" / "lblPrzykladCeny" / "lblPrzykladCenyZakup"
        private static System.Windows.Controls.TextBlock ZnajdzTextBlock(System.Windows.DependencyObject start, string nazwa)
        {
            // Returns null instead of throwing, so callers can simply skip a label that is not
            // found.
            try
            {
                var korzen = start;
                // Climbs to the root of the visual tree, so the label is found anywhere in the
                // same tree, not only next to the spinner. If the label is not in the tree yet,
                // the search returns null and its preview stays empty.
                while (true)
                {
                    var rodzic = System.Windows.Media.VisualTreeHelper.GetParent(korzen);
                    if (rodzic == null) break;
                    korzen = rodzic;
                }
                return SzukajTextBlock(korzen, nazwa);
            }
            catch { return null; }
        }

        /// <summary>
        /// Depth-first search through visual children; the first TextBlock with a matching Name
        /// wins.
        /// </summary>
        private static System.Windows.Controls.TextBlock SzukajTextBlock(System.Windows.DependencyObject wezel, string nazwa)
        {
            if (wezel == null) return null;
            if (wezel is System.Windows.Controls.TextBlock tb && tb.Name == nazwa) return tb;
            int liczba = System.Windows.Media.VisualTreeHelper.GetChildrenCount(wezel);
            for (int i = 0; i < liczba; i++)
            {
                var wynik = SzukajTextBlock(System.Windows.Media.VisualTreeHelper.GetChild(wezel, i), nazwa);
                if (wynik != null) return wynik;
            }
            return null;
        }

        /// <summary>
        /// Saves quantity decimals after FormatLiczb.Ogranicz, re-applies number formats and
        /// updates the previews.
        /// </summary>
        private void MiejscaIlosc_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_ladujeFormat) return;
            if (!TryOdczytajMiejsca(e.NewValue, out int miejsca)) return;
            Settings.Default.MiejscaPoPrzecinkuIlosc = FormatLiczb.Ogranicz(miejsca);
            Settings.Default.Save();
            FormatLiczb.Zastosuj();
            OdswiezPrzykladyFormatu();
        }

        /// <summary>
        /// Same as purchase prices: the value is clamped to 2–4 before saving, so typing 5 stores
        /// and shows 4.
        /// </summary>
        private void MiejscaCeny_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (_ladujeFormat) return;
            if (!TryOdczytajMiejsca(e.NewValue, out int miejsca)) return;
            if (miejsca < 2) miejsca = 2;
            if (miejsca > 4) miejsca = 4;
            Settings.Default.MiejscaPoPrzecinkuCeny = miejsca;
            Settings.Default.Save();
            FormatLiczb.Zastosuj();
            OdswiezPrzykladyFormatu();
        }

        /// <summary>
        /// Parses an integer from any boxed editor value through its invariant-culture text; null
        /// or unparsable values return false with 0 in the out value.
        /// </summary>
        private static bool TryOdczytajMiejsca(object wartosc, out int miejsca)
        {
            miejsca = 0;
            if (wartosc == null) return false;
            return int.TryParse(Convert.ToString(wartosc, System.Globalization.CultureInfo.InvariantCulture),
                System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out miejsca);
        }

        /// <summary>
        /// Rebuilds each preview from its spinner's current value, not from Settings. Any pair with
        /// a missing label, missing spinner or unreadable value is skipped on its own.
        /// </summary>
        private void OdswiezPrzykladyFormatu()
        {
            try
            {
                if (_lblPrzykladIlosc != null && _spinMiejscaIlosc != null && TryOdczytajMiejsca(_spinMiejscaIlosc.EditValue, out int miejscaIlosci))
                    _lblPrzykladIlosc.Text = Desktop2.Properties.Resources.KonfLiczby_Przyklad + " " + FormatLiczb.PrzykladIlosci(miejscaIlosci);
                if (_lblPrzykladCeny != null && _spinMiejscaCeny != null && TryOdczytajMiejsca(_spinMiejscaCeny.EditValue, out int miejscaCeny))
                    _lblPrzykladCeny.Text = Desktop2.Properties.Resources.KonfLiczby_Przyklad + " " + FormatLiczb.PrzykladCeny(miejscaCeny);
                if (_lblPrzykladCenyZakup != null && _spinMiejscaCenyZakup != null && TryOdczytajMiejsca(_spinMiejscaCenyZakup.EditValue, out int miejscaZakup))
                    _lblPrzykladCenyZakup.Text = Desktop2.Properties.Resources.KonfLiczby_Przyklad + " " + FormatLiczb.PrzykladCeny(miejscaZakup);
            }
            catch { }
        }

        // ===== Podglad faktur: wewnatrz / osobne okno (per uzytkownik) =====

        private void PodgladWewnatrz_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Only a real bool is saved and announced; null or other values from the editor are
            // ignored.
            if (e.NewValue is bool val)
            {
                Settings.Default.PodgladWewnatrzAplikacji = val;
                Settings.Default.Save();
                DevExpress.Mvvm.Messenger.Default.Send("changed", "PodgladWewnatrzChanged");
            }
        }

        // ===== Symbol waluty na polach liczbowych (per uzytkownik) =====

        private void SymbolWaluty_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Saves the currency-symbol flag and re-applies number formats, so numeric fields pick
            // it up at once.
            if (e.NewValue is bool val)
            {
                Settings.Default.PokazujSymbolWalutyWPolach = val;
                Settings.Default.Save();
                FormatLiczb.Zastosuj();
            }
        }

        /// <summary>
        /// Persists all settings, tells listeners under "TrybFktChanged", and re-applies fiscal
        /// printer settings. A printer error is logged and does not stop the save.
        /// </summary>
        private void ZapiszUstawienia(bool pokazKomunikat)
        {
            Settings.Default.Save();
            DevExpress.Mvvm.Messenger.Default.Send("changed", "TrybFktChanged");
            // nowe ustawienia drukarki fiskalnej od razu, bez restartu programu
            try
            {
                Integrations.FiscalPrinter.FiscalPrinterFactory.ZastosujUstawienia();
            }
            catch (Exception ex)
            {
                App.LogStartup("Konfiguracja: blad zastosowania drukarki - " + ex.Message);
            }
            // The Save command shows the confirmation; Save-and-close passes false because the
            // view closes right away.
            if (pokazKomunikat)
                Komunikaty.Informacja("Ustawienia zostały zapisane.", "Konfiguracja");
        }

        // Alt+T na pasku - ustawienia domyslne
        private void SkrotyPaska_Loaded(object sender, RoutedEventArgs e) =>
            _akc.Zarejestruj(this, System.Windows.Input.Key.T, System.Windows.Input.ModifierKeys.Alt, () => ResetSettings_Click(this, null));

        /// <summary>
        /// Unloading drops every registered shortcut, including the fiscal one.
        /// </summary>
        private void SkrotyPaska_Unloaded(object sender, RoutedEventArgs e)
        {
            _akc.Wyczysc();
            // Resetting the flag lets ZarejestrujSkrotyFiskalne register Alt+J again the next time
            // the fiscal page loads.
            _akcFiskalneGotowe = false;
        }

        /// <summary>
        /// One registry for this view's keyboard shortcuts: Alt+T is added on load and Alt+J when
        /// the fiscal page first loads; both are cleared on unload.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        /// <summary>
        /// True once Alt+J is registered, so reloading the fiscal page does not register it twice.
        /// </summary>
        private bool _akcFiskalneGotowe;
        private const string TytulFiskalna = "Drukarka fiskalna";

        // Alt+J - test polaczenia z drukarka (podkreslona litera 'j')
        private void TxtTestFiscal_Loaded(object sender, RoutedEventArgs e)
        {
            // Underlines the 'j' of the localized caption and registers the matching shortcut.
            AkceleratorHelper.PodkreslLitere((TextBlock)sender, AkceleratorHelper.WstawAkcelerator(Desktop2.Properties.Resources.KonfFiskal_TestujPolaczenie, 'j'));
            ZarejestrujSkrotyFiskalne();
        }

        /// <summary>
        /// Registers Alt+J to run the printer connection test at most once per load cycle of the
        /// view.
        /// </summary>
        private void ZarejestrujSkrotyFiskalne()
        {
            if (_akcFiskalneGotowe) return;
            _akcFiskalneGotowe = true;
            _akc.Zarejestruj(this, System.Windows.Input.Key.J, System.Windows.Input.ModifierKeys.Alt,
                () => TestFiscalPrinter_Click(this, null));
        }

        // ===== zamykanie widoku (wewnatrz aplikacji / osobne okno) =====

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            // Inside the application's document host the view is closed through its owner (the
            // second argument is true); this branch takes precedence over closing a window.
            if (DataContext is DevExpress.Mvvm.IDocumentContent doc && doc.DocumentOwner != null)
            {
                doc.DocumentOwner.Close(doc, true);
                return;
            }

            var win = Window.GetWindow(this);
            // Never closes the main window, and does nothing when the view has no hosting window,
            // so Close is harmless when the view is docked directly.
            if (win == null || ReferenceEquals(win, System.Windows.Application.Current.MainWindow))
                return;
            win.Close();
        }

        // ===== Formalnosci: Auto-rozliczanie platnosci =====

        private void AutoRozliczanie_Click(object sender, RoutedEventArgs e)
        {
            // Opens the automatic-settlement window owned by the window that hosts this view, or
            // with no owner when there is none.
            AutoRozliczanieOkno.Pokaz(Window.GetWindow(this));
        }

        // ===== Formalnosci: folder plikow FKT =====

        private void WybierzFolderFkt_Click(object sender, RoutedEventArgs e)
        {
            // The WinForms folder dialog is disposed by the using block.
            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Wybierz folder plików FKT (dokumenty Faktura VAT 2026)";
                dlg.ShowNewFolderButton = true;
                // Starts in the stored folder when one is set.
                if (!string.IsNullOrWhiteSpace(Settings.Default.DokumentyFolderFkt))
                    dlg.SelectedPath = Settings.Default.DokumentyFolderFkt;
                // Only OK stores the folder; cancel leaves it unchanged. The setting is not saved
                // here, so it is persisted by a later Save.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    Settings.Default.DokumentyFolderFkt = dlg.SelectedPath;
            }
        }

        // "Ustawienia domyślne" - po potwierdzeniu reset ustawien i slownikow,
        // aktualizacja reszty komponentow bez restartu aplikacji
        private void ResetSettings_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user answers Yes; the default button is No.
            if (Komunikaty.Pokaz("Czy przywrócić wszystkie ustawienia do wartości domyślnych?\n\nSłowniki (Stawki VAT, Jednostki miar, Formy płatności, Waluty, Terminy zapłaty) zostaną wyczyszczone i utworzone od nowa z listy domyślnej. Wystawione dokumenty nie ulegną zmianie (przechowują własną kopię danych).",
                    "Ustawienia domyślne",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning,
                    null, MessageBoxResult.No) != MessageBoxResult.Yes) return;

            // The order matters: settings are reset and saved first, so the Zastosuj calls below
            // apply the default values.
            Settings.Default.Reset();
            Settings.Default.Save();
            // Re-applies font, number formats, theme colours and list style at once, so no restart
            // is needed.
            FontAplikacji.Zastosuj();
            FormatLiczb.Zastosuj();
            KoloryMotywu.Zastosuj();
            StylListy.Zastosuj();
            DevExpress.Mvvm.Messenger.Default.Send("changed", "PasekNawigacjiChanged");

            // slowniki -> seedowane domyslnie
            Desktop2.ViewModels.StawkaVATCollectionViewModel.Create(null).WykonajResetDoDomyslnych();
            // Each dictionary view model is created without a parent and reset to its seeded
            // defaults; the five resets run in sequence.
            Desktop2.ViewModels.JednostkaMiaryCollectionViewModel.Create(null).WykonajResetDoDomyslnych();
            Desktop2.ViewModels.FormaPlatnosciCollectionViewModel.Create(null).WykonajResetDoDomyslnych();
            Desktop2.ViewModels.WalutaCollectionViewModel.Create(null).WykonajResetDoDomyslnych();
            Desktop2.ViewModels.TerminZaplatyCollectionViewModel.Create(null).WykonajResetDoDomyslnych();

            // wymus ponowne zaladowanie aktywnego widoku
            var tresc = panelTresci.Content;
            // Clearing and then restoring the same content makes the panel reload the current
            // page, so it shows the reset values.
            panelTresci.Content = null;
            panelTresci.Content = tresc;

            // Lets other open views reload their dictionaries after the reset.
            DevExpress.Mvvm.Messenger.Default.Send("changed", "SlownikiZmienione");

            Komunikaty.Informacja("Przywrócono ustawienia domyślne.", "Konfiguracja");
        }

        // ===== Drukarka fiskalna (FiscalPrinterType 0 = nie wybrano) =====

        // Test polaczenia z drukarka: polaczenie wg ustawien i odczyt statusu
        private void TestFiscalPrinter_Click(object sender, RoutedEventArgs e)
        {
            // Reads port, baud and model straight from Settings and passes the baud rate as
            // stored; WykonajOperacjeFiskalna substitutes 9600 for a non-positive rate, this test
            // does not.
            string port = Settings.Default.FiscalPrinterPort;
            int baud = Settings.Default.FiscalPrinterBaudRate;
            int typ = Settings.Default.FiscalPrinterType;
            // Model 0 means no model is chosen, so no printer object is built.
            if (typ == 0)
            {
                Komunikaty.Ostrzezenie("Nie wybrano modelu drukarki fiskalnej.", TytulFiskalna);
                return;
            }
            // The factory builds a driver for the chosen model; its name appears in every message
            // below.
            var printer = Integrations.FiscalPrinter.FiscalPrinterFactory.Zbuduj((Integrations.FiscalPrinter.FiscalPrinterType)typ);
            try
            {
                // A false result from Connect means no link; a thrown exception is reported
                // separately with its message.
                if (!printer.Connect(port, baud))
                {
                    Komunikaty.Blad($"Nie udało się połączyć z drukarką {printer.PrinterName} na porcie {port} ({baud} baud).", TytulFiskalna);
                    return;
                }
                string status = printer.GetStatus();
                Komunikaty.Informacja(
                    $"Połączenie z drukarką {printer.PrinterName} ({port}, {baud} baud) udane.\n\nStatus: {status}",
                    TytulFiskalna);
            }
            catch (Exception ex)
            {
                Komunikaty.Blad("Błąd połączenia z drukarką na porcie " + port + ":\n" + ex.Message, TytulFiskalna);
            }
            finally
            {
                // Disconnect runs on every path, including the early return, and its own errors
                // are ignored so they cannot replace the reported result.
                try { printer.Disconnect(); } catch { }
            }
        }

        // Lista portow COM dostepnych w systemie; fallback COM1-COM9 gdy brak widocznych
        private void PortyFiskalne_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the port list from the ports the system reports, sorted with the default
            // string comparer, so "COM10" comes before "COM2".
            var combo = sender as DevExpress.Xpf.Editors.ComboBoxEdit;
            if (combo == null) return;
            var porty = new System.Collections.Generic.List<string>();
            // An error while listing ports is treated like an empty list.
            try { porty.AddRange(System.IO.Ports.SerialPort.GetPortNames()); } catch { }
            porty.Sort();
            // With no ports reported, COM1–COM9 are offered so a port can still be chosen.
            if (porty.Count == 0)
                for (int i = 1; i <= 9; i++) porty.Add("COM" + i);
            string zapisany = Settings.Default.FiscalPrinterPort;
            // A stored port that is not in the list is added at the top, so the combo can still
            // show it.
            if (!string.IsNullOrWhiteSpace(zapisany) && !porty.Contains(zapisany))
                porty.Insert(0, zapisany); // nie gubi recznie wpisanego portu
            combo.ItemsSource = porty;
        }

        // wspolna obsluga operacji fiskalnych: spina polaczenie drukarka - operacja - rozlaczenie
        private void WykonajOperacjeFiskalna(
            string nazwaOperacji, Func<IFiscalPrinterService, Tuple<bool, string>> akcja)
        {
            // Shared wrapper for fiscal actions. It checks a model is chosen, connects, runs the
            // action, logs and reports the result, and always disconnects. The action returns
            // (success, message); an empty message gives a default text naming the operation.
            int typ = Settings.Default.FiscalPrinterType;
            if (typ == 0)
            {
                Komunikaty.Ostrzezenie("Nie wybrano modelu drukarki fiskalnej.\n\nPrzejdź do: Drukarka fiskalna → Status.", TytulFiskalna);
                return;
            }
            var printer = Integrations.FiscalPrinter.FiscalPrinterFactory.Zbuduj(
                (Integrations.FiscalPrinter.FiscalPrinterType)typ);
            string port = Settings.Default.FiscalPrinterPort;
            // A baud rate of 0 or less falls back to 9600.
            int baud = Settings.Default.FiscalPrinterBaudRate > 0 ? Settings.Default.FiscalPrinterBaudRate : 9600;

            // Every operation logs its start with the model and port, and its outcome on each path
            // below.
            Integrations.FiscalPrinter.FiskalLog.Zapisz("UI", nazwaOperacji + ": start (" + printer.PrinterName + ", " + port + ")");
            try
            {
                if (!printer.Connect(port, baud))
                {
                    Integrations.FiscalPrinter.FiskalLog.Wynik("UI", nazwaOperacji, false, "brak polaczenia");
                    Komunikaty.Blad($"Nie udało się połączyć z drukarką {printer.PrinterName} na porcie {port}.", TytulFiskalna);
                    return;
                }

                // The action runs only after Connect has succeeded.
                var wynik = akcja(printer);
                Integrations.FiscalPrinter.FiskalLog.Wynik("UI", nazwaOperacji, wynik.Item1, wynik.Item2);
                // Success shows an information box and failure a warning; both use the action's
                // text when it has some.
                if (wynik.Item1)
                {
                    Komunikaty.Informacja(
                        string.IsNullOrWhiteSpace(wynik.Item2) ? nazwaOperacji + ": operacja wykonana." : wynik.Item2,
                        TytulFiskalna);
                }
                else
                {
                    Komunikaty.Ostrzezenie(
                        string.IsNullOrWhiteSpace(wynik.Item2) ? nazwaOperacji + ": operacja nie powiodła się." : wynik.Item2,
                        TytulFiskalna);
                }
            }
            catch (Exception ex)
            {
                Integrations.FiscalPrinter.FiskalLog.Wynik("UI", nazwaOperacji, false, ex.Message);
                Komunikaty.Blad(nazwaOperacji + " - błąd:\n" + ex.Message, TytulFiskalna);
            }
            finally
            {
                // Disconnect failures are ignored so they cannot replace the operation's result
                // message.
                try { printer.Disconnect(); } catch { }
            }
        }

        /// <summary>
        /// Reports success whenever the status can be read; the status text comes from the printer.
        /// </summary>
        private void StatusFiskalnej_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacjeFiskalna("Status drukarki", s =>
                Tuple.Create(true, "Status drukarki " + s.PrinterName + ":\n\n" + s.GetStatus()));
        }

        private void AnulujParagon_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling an open receipt runs only after confirmation.
            if (!Komunikaty.Pytanie("Anulować paragon otwarty w drukarce fiskalnej?", TytulFiskalna)) return;
            WykonajOperacjeFiskalna("Anuluj paragon", s => Tuple.Create(s.AnulujParagon(), (string)null));
        }

        // ===== Drukarka fiskalna: biblioteka producenta =====

        // modele wymagajace biblioteki producenta: Elzab (elzabdr.dll) i kasy fiskalne (4/5)
        private static bool ModelWymagaBiblioteki()
        {
            // Model types 1, 4 and 5 need the vendor library; every other type communicates over
            // the serial port.
            return Settings.Default.FiscalPrinterType is 1 or 4 or 5;
        }

        private static bool ModelToKasa()
        {
            // Types 4 and 5 are cash registers, a subset of the library models, which is why
            // callers test this first.
            return Settings.Default.FiscalPrinterType is 4 or 5; // kasa Novitus / kasa Elzab
        }

        // adresy bibliotek producentow
        private static string AdresBiblioteki()
        {
            // Maps the model to its vendor download location; models without one give null, which
            // callers show as "-" or treat as nothing to open.
            switch ((Integrations.FiscalPrinter.FiscalPrinterType)Settings.Default.FiscalPrinterType)
            {
                case Integrations.FiscalPrinter.FiscalPrinterType.Elzab:
                    return "ftp://ftp.elzab.com.pl/kody/elzabdr.zip";
                case Integrations.FiscalPrinter.FiscalPrinterType.KasaNovitus:
                    return "http://www.dalnemex.net/pliki/fiskalna/oicecrlib_5_4_4_setup.7z";
                case Integrations.FiscalPrinter.FiscalPrinterType.KasaElzab:
                    return "ftp://ftp.elzab.com.pl/serwis/ecrserw.zip";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Explains the library requirement for the chosen model. The branch order matters:
        /// registers also satisfy ModelWymagaBiblioteki, so only type 1 reaches the library-install
        /// text.
        /// </summary>
        private void TxtBibliotekaOpis_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBlock tb)) return;
            if (Settings.Default.FiscalPrinterType == 0)
            {
                tb.Text = "Nie wybrano modelu drukarki fiskalnej. Przejdź do: Drukarka fiskalna → Status i wybierz model.";
                return;
            }
            // Register models get the not-supported notice together with their download location.
            if (ModelToKasa())
            {
                tb.Text = "Kasy fiskalne komunikują się przez bibliotekę producenta (nie przez port szeregowy).\n\nTa wersja programu obsługuje bezpośrednio drukarki fiskalne (Elzab, Posnet, Novitus). W sprawie obsługi kas fiskalnych skontaktuj się z pomocą techniczną DALNEMEX.\n\nAdres biblioteki producenta (jak w Faktura VAT 2026): " + (AdresBiblioteki() ?? "-");
                return;
            }
            if (ModelWymagaBiblioteki())
            {
                tb.Text = "Drukarki ELZAB wymagają biblioteki producenta elzabdr.dll.\n\nPobierz archiwum ze strony producenta, rozpakuj plik elzabdr.dll do katalogu systemowego (C:\\Windows\\System32, a na systemach 64-bitowych do C:\\Windows\\SysWOW64), a następnie sprawdź obecność biblioteki przyciskiem obok.";
                return;
            }
            tb.Text = "Ta wersja programu komunikuje się z drukarką bezpośrednio przez port szeregowy (RS-232/USB-COM).\n\nInstalacja dodatkowej biblioteki producenta NIE jest wymagana.";
        }

        /// <summary>
        /// Same 1/4/5 test as ModelWymagaBiblioteki, so download and check buttons appear only
        /// where a library is needed.
        /// </summary>
        private void PanelBiblioteka_Loaded(object sender, RoutedEventArgs e)
        {
            // przyciski tylko dla drukarek, ktore tej biblioteki wymagaja
            if (sender is StackPanel sp)
                sp.Visibility = ModelWymagaBiblioteki() ? Visibility.Visible : Visibility.Collapsed;
        }

        private void PobierzBiblioteke_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing for models without a download location.
            string url = AdresBiblioteki();
            if (string.IsNullOrEmpty(url)) return;
            try
            {
                // Shell execute hands the address to whatever program the system uses for that
                // scheme; a failure shows the address so it can be copied by hand.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Komunikaty.Ostrzezenie("Nie udało się otworzyć adresu:\n" + url + "\n\n" + ex.Message + "\n\nSkopiuj adres ręcznie do przeglądarki lub menedżera FTP.", TytulFiskalna);
            }
        }

        private void SprawdzBiblioteke_Click(object sender, RoutedEventArgs e)
        {
            // Registers are answered with a notice instead of a file check.
            if (ModelToKasa())
            {
                Komunikaty.Informacja("Obsługa kas fiskalnych wymaga biblioteki producenta i nie jest dostępna w tej wersji programu.\n\nSkontaktuj się z pomocą techniczną DALNEMEX.", TytulFiskalna);
                return;
            }
            // Looks in the system folder and in SysWOW64 under the Windows folder; the first
            // existing file wins.
            string winDir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            string sys32 = Environment.GetFolderPath(Environment.SpecialFolder.System);
            string syswow64 = System.IO.Path.Combine(winDir, "SysWOW64");
            var sciezki = new[]
            {
                System.IO.Path.Combine(sys32, "elzabdr.dll"),
                System.IO.Path.Combine(syswow64, "elzabdr.dll")
            };
            string znaleziona = null;
            // An access error on one path is ignored and the next path is tried.
            foreach (var s in sciezki)
            {
                try { if (System.IO.File.Exists(s)) { znaleziona = s; break; } }
                catch { }
            }
            if (znaleziona != null)
                Komunikaty.Informacja("Biblioteka jest zainstalowana:\n" + znaleziona, TytulFiskalna);
            else
                Komunikaty.Ostrzezenie("Nie znaleziono biblioteki elzabdr.dll.\n\nSprawdzone lokalizacje:\n" + string.Join("\n", sciezki) + "\n\nRozpakuj plik elzabdr.dll do jednej z nich i sprawdź ponownie.", TytulFiskalna);
        }

        // ===== Drukarka fiskalna: raporty (doba / okres / zmiana / towary zablokowane) =====

        private DevExpress.Xpf.Editors.DateEdit _dfRaportOd;
        /// <summary>
        /// The date and amount editors are captured by their Loaded handlers; the report and cash
        /// handlers read them and use defaults when they are null.
        /// </summary>
        private DevExpress.Xpf.Editors.DateEdit _dfRaportDo;
        private DevExpress.Xpf.Editors.TextEdit _dfKwotaKasowa;

        /// <summary>
        /// Defaults the start date to the first day of the current month, only when the editor is
        /// still empty, so a user's choice survives a page reload.
        /// </summary>
        private void RaportOkresowyOd_Loaded(object sender, RoutedEventArgs e)
        {
            _dfRaportOd = sender as DevExpress.Xpf.Editors.DateEdit;
            if (_dfRaportOd != null && _dfRaportOd.EditValue == null)
                _dfRaportOd.EditValue = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        }

        /// <summary>
        /// Defaults the end date to today when empty.
        /// </summary>
        private void RaportOkresowyDo_Loaded(object sender, RoutedEventArgs e)
        {
            _dfRaportDo = sender as DevExpress.Xpf.Editors.DateEdit;
            if (_dfRaportDo != null && _dfRaportDo.EditValue == null)
                _dfRaportDo.EditValue = DateTime.Today;
        }

        /// <summary>
        /// Keeps the cash amount editor for PobierzKwoteKasowa; without it, the amount reads as
        /// empty.
        /// </summary>
        private void KwotaKasowa_Loaded(object sender, RoutedEventArgs e)
        {
            _dfKwotaKasowa = sender as DevExpress.Xpf.Editors.TextEdit;
        }

        // ===== Drukarka fiskalna: optymalne dlugosci nazw (minimalna 0, maksymalna 28 znakow) =====

        private void DlugosciOptymalne_Click(object sender, RoutedEventArgs e)
        {
            // Sets the minimum to 0 and maximum to 28 characters and saves them at once.
            Settings.Default.FiskalMinDlugoscNazwy = 0;
            Settings.Default.FiskalMaxDlugoscNazwy = 28;
            Settings.Default.Save();
            Komunikaty.Informacja("Ustawiono optymalne długości nazw: minimalna 0, maksymalna 28 znaków.", TytulFiskalna);
        }

        // ===== Drukarka fiskalna: katalog pliku logu =====

        private void KatalogLoguFiskalnego_Click(object sender, RoutedEventArgs e)
        {
            // Uses the WPF folder dialog; the chosen folder is stored and saved only when the
            // dialog returns true.
            var dialog = new Microsoft.Win32.OpenFolderDialog
            {
                Title = "Katalog pliku logu drukarki fiskalnej"
            };

            var aktualny = Settings.Default.FiskalLogSciezka;
            // Opens in the current log folder only if it still exists; otherwise the dialog's own
            // default is used.
            if (!string.IsNullOrWhiteSpace(aktualny) && System.IO.Directory.Exists(aktualny))
                dialog.InitialDirectory = aktualny;

            if (dialog.ShowDialog() != true) return;

            Settings.Default.FiskalLogSciezka = dialog.FolderName;
            Settings.Default.Save();
        }

        /// <summary>
        /// The daily report closes the fiscal day and cannot be undone, so it needs an explicit
        /// Yes.
        /// </summary>
        private void RaportDobowy_Click(object sender, RoutedEventArgs e)
        {
            if (!Komunikaty.Pytanie("Wykonać raport dobowy?\n\nRaport zamyka dobę fiskalną — operacji nie można cofnąć.", TytulFiskalna))
                return;
            WykonajOperacjeFiskalna("Raport dobowy", s => Tuple.Create(s.PrintDailyReport(), (string)null));
        }

        private void RaportZmianowy_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacjeFiskalna("Raport kasy / zmiany", s => Tuple.Create(s.RaportZmianowy(), (string)null));
        }

        private void RaportZablokowanych_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacjeFiskalna("Raport towarów zablokowanych",
                s => Tuple.Create(s.RaportTowarowZablokowanych(), (string)null));
        }

        /// <summary>
        /// Uses the editors' dates, or the same defaults as the Loaded handlers when an editor is
        /// missing or empty. Equal dates are allowed; a start after the end is rejected before
        /// connecting.
        /// </summary>
        private void RaportOkresowy_Click(object sender, RoutedEventArgs e)
        {
            var od = (_dfRaportOd != null && _dfRaportOd.EditValue is DateTime o) ? o : new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var doD = (_dfRaportDo != null && _dfRaportDo.EditValue is DateTime dEnd) ? dEnd : DateTime.Today;
            if (od > doD)
            {
                Komunikaty.Ostrzezenie("Data początkowa jest późniejsza niż końcowa.", TytulFiskalna);
                return;
            }
            WykonajOperacjeFiskalna("Raport okresowy", s => Tuple.Create(s.RaportOkresowy(od, doD), (string)null));
        }

        /// <summary>
        /// Reads the amount as pl-PL after turning '.' into ','. So "12.50" and "12,50" both give
        /// 12.50. Empty, unparsable, zero or negative amounts show a warning and return false.
        /// </summary>
        private bool PobierzKwoteKasowa(out decimal kwota)
        {
            kwota = 0m;
            var tekst = _dfKwotaKasowa != null ? Convert.ToString(_dfKwotaKasowa.EditValue) : null;
            if (string.IsNullOrWhiteSpace(tekst) ||
                !decimal.TryParse(tekst.Replace('.', ','), System.Globalization.NumberStyles.Any,
                    new System.Globalization.CultureInfo("pl-PL"), out kwota) || kwota <= 0m)
            {
                Komunikaty.Ostrzezenie("Podaj kwotę większą od zera.", TytulFiskalna);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deposit and withdrawal both validate the amount first, so the printer is not contacted
        /// for an invalid amount.
        /// </summary>
        private void WplataKasa_Click(object sender, RoutedEventArgs e)
        {
            if (!PobierzKwoteKasowa(out decimal kwota)) return;
            WykonajOperacjeFiskalna("Wpłata do kasy", s => Tuple.Create(s.Wplata(kwota), (string)null));
        }

        private void WyplataKasa_Click(object sender, RoutedEventArgs e)
        {
            if (!PobierzKwoteKasowa(out decimal kwota)) return;
            WykonajOperacjeFiskalna("Wypłata z kasy", s => Tuple.Create(s.Wyplata(kwota), (string)null));
        }

        private void StanKasy_Click(object sender, RoutedEventArgs e)
        {
            // A null cash state means the model cannot report it, which counts as a failure with
            // an explanatory message.
            WykonajOperacjeFiskalna("Stan gotówki w kasie", s => {
                var stan = s.StanKasy();
                // Formats the amount with two decimals and group separators, in the current
                // culture.
                return stan.HasValue
                    ? Tuple.Create(true, "Stan gotówki w kasie: " + stan.Value.ToString("N2") + " zł")
                    : Tuple.Create(false, "Drukarka " + s.PrinterName + " nie udostępnia odczytu stanu kasy.");
            });
        }

        private void LogowanieKasjera_Click(object sender, RoutedEventArgs e)
        {
            string kasjer = Settings.Default.FiskalKodKasjera;
            string kasa = Settings.Default.FiskalKodKasy;
            // The cashier code is required; the register code is passed even when empty.
            if (string.IsNullOrWhiteSpace(kasjer))
            {
                Komunikaty.Ostrzezenie("Nie podano kodu kasjera.\n\nUzupełnij pole „Kasjer” powyżej.", TytulFiskalna);
                return;
            }
            WykonajOperacjeFiskalna("Logowanie kasjera", s => Tuple.Create(s.LogowanieKasjera(kasjer, kasa), (string)null));
        }

        private void WylogowanieKasjera_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacjeFiskalna("Wylogowanie kasjera", s => Tuple.Create(s.WylogowanieKasjera(), (string)null));
        }

        private void OtworzSzuflade_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacjeFiskalna("Otwarcie szuflady", s => Tuple.Create(s.OpenCashDrawer(), (string)null));
        }

        private void SynchronizujCzas_Click(object sender, RoutedEventArgs e)
        {
            WykonajOperacjeFiskalna("Synchronizacja czasu", s => Tuple.Create(s.SynchronizujCzas(), (string)null));
        }

        private void ZamknijDrukarke_Click(object sender, RoutedEventArgs e)
        {
            if (!Komunikaty.Pytanie("Zamknąć (wyłączyć) drukarkę fiskalną?", TytulFiskalna)) return;
            WykonajOperacjeFiskalna("Zamknięcie drukarki", s => Tuple.Create(s.ZamknijDrukarke(), (string)null));
        }

        // widok stawek VAT osadzony w wezle konfiguracji (bez przycisku OK)
        private void DfStawkiVAT_Loaded(object sender, RoutedEventArgs e)
        {
            // Builds the embedded VAT rates view only once: if the host already has content, it is
            // kept. The embedded view hides its OK button.
            if (!(sender is ContentControl cc) || cc.Content != null) return;
            cc.Content = new StawkiPTUView
            {
                DataContext = ViewModelSource.Create<StawkiPTUViewModel>(),
                UkryjPrzyciskOk = true
            };
        }

        #region baza danych

        /// <summary>
        /// References to the database controls are captured by their Loaded handlers; the methods
        /// below read them and treat null as not loaded.
        /// </summary>
        private DevExpress.Xpf.Editors.ComboBoxEdit _cmbBazaTryb;
        private DevExpress.Xpf.Editors.ComboBoxEdit _cmbBazaSystem;
        private System.Windows.Controls.Button _btnBazaEksport;
        /// <summary>
        /// A password typed in this session; it has priority over the stored one and is encrypted
        /// into Settings only when remote settings are applied.
        /// </summary>
        private string _bazaHasloNowe;

        /// <summary>
        /// Index 0 is the local database (empty provider), index 1 the remote one.
        /// </summary>
        private void BazaTryb_Loaded(object sender, RoutedEventArgs e)
        {
            _cmbBazaTryb = (DevExpress.Xpf.Editors.ComboBoxEdit)sender;
            _cmbBazaTryb.SelectedIndex = string.IsNullOrEmpty(Settings.Default.BazaProvider) ? 0 : 1;
        }

        private void BazaSystem_Loaded(object sender, RoutedEventArgs e)
        {
            _cmbBazaSystem = (DevExpress.Xpf.Editors.ComboBoxEdit)sender;
            // Index 1 selects MySQL (matched case-insensitively); anything else, including empty,
            // shows SQL Server.
            _cmbBazaSystem.SelectedIndex = string.Equals(Settings.Default.BazaProvider, "MySql", StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        }

        private void BazaHaslo_Loaded(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// Keeps the typed password only in memory; it is not saved here.
        /// </summary>
        private void BazaHaslo_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            _bazaHasloNowe = e.NewValue as string;
        }

        private void BazaEksport_Loaded(object sender, RoutedEventArgs e)
        {
            _btnBazaEksport = (System.Windows.Controls.Button)sender;
        }

        /// <summary>
        /// MySQL is chosen only when the system combo has loaded with index 1; otherwise SQL Server
        /// is assumed.
        /// </summary>
        private bool BazaWybranoMySql => _cmbBazaSystem != null && _cmbBazaSystem.SelectedIndex == 1;

        /// <summary>
        /// A non-empty typed password wins; otherwise the stored protected password is decrypted.
        /// </summary>
        private string BazaAktualneHaslo()
        {
            if (!string.IsNullOrEmpty(_bazaHasloNowe)) return _bazaHasloNowe;
            return OchronaHasla.Odszyfruj(Settings.Default.BazaHasloChronione);
        }

        // true = połączenie działa i baza na serwerze istnieje (lub została utworzona)
        private bool BazaTestujPolaczenie(bool pokazSukces)
        {
            // Server, database name, login and Windows authentication are read from Settings, so
            // those fields must already be written there by their bindings.
            var s = Settings.Default;
            // The wait cursor is reset in finally so it cannot stay on after a failed test.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            WynikTestuPolaczenia wynik;
            try
            {
                wynik = BazaWybranoMySql
                    ? TestPolaczeniaBazyService.TestujMySql(s.BazaSerwer, s.BazaNazwa, s.BazaLogin, BazaAktualneHaslo())
                    : TestPolaczeniaBazyService.TestujSqlServer(s.BazaSerwer, s.BazaNazwa, s.BazaAutentykacjaWindows, s.BazaLogin, BazaAktualneHaslo());
            }
            finally { System.Windows.Input.Mouse.OverrideCursor = null; }

            // A failed connection reports the error; SQL Server adds a hint about instance names,
            // which MySQL does not get.
            if (!wynik.Sukces)
            {
                string komunikat = "Nie udało się połączyć z serwerem:\n" + wynik.Blad;
                if (!BazaWybranoMySql)
                    komunikat += "\n\nWskazówka: w polu Serwer wpisz NAZWA-SERWERA\\FVAT_DALNEMEX (lub .\\FVAT_DALNEMEX na serwerze). Przy nazwie instancji musi działać usługa 'SQL Server Browser', a port 1433 być otwarty.";
                Komunikaty.Blad(komunikat, "Baza danych");
                return false;
            }

            string wersja = wynik.WersjaSerwera;
            // The MySQL version text is saved for later use by the export.
            if (BazaWybranoMySql && !string.IsNullOrEmpty(wynik.MySqlWersjaTekst))
            {
                s.BazaMySqlWersja = wynik.MySqlWersjaTekst;
                s.Save();
            }

            // A reachable server without the database offers to create it; declining returns
            // false, so the settings are not applied.
            if (!wynik.BazaIstnieje)
            {
                if (!Komunikaty.Pytanie("Połączenie z serwerem działa, ale baza '" + s.BazaNazwa + "' nie istnieje.\n\nUtworzyć ją teraz?", "Baza danych"))
                    return false;
                // Creation replaces the test result, so a failed creation is reported from its own
                // error.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try
                {
                    wynik = BazaWybranoMySql
                        ? TestPolaczeniaBazyService.UtworzBazeMySql(s.BazaSerwer, s.BazaNazwa, s.BazaLogin, BazaAktualneHaslo())
                        : TestPolaczeniaBazyService.UtworzBazeSqlServer(s.BazaSerwer, s.BazaNazwa, s.BazaAutentykacjaWindows, s.BazaLogin, BazaAktualneHaslo());
                }
                finally { System.Windows.Input.Mouse.OverrideCursor = null; }

                if (!wynik.Sukces)
                {
                    Komunikaty.Blad("Nie udało się utworzyć bazy danych:\n" + wynik.Blad, "Baza danych");
                    return false;
                }
            }

            // Export is enabled only after a successful test or creation.
            if (_btnBazaEksport != null)
                _btnBazaEksport.IsEnabled = true;

            if (pokazSukces)
                Komunikaty.Informacja("Połączenie działa." + (string.IsNullOrEmpty(wersja) ? "" : "\n\nSerwer: " + wersja), "Baza danych");
            return true;
        }

        private void BazaTestuj_Click(object sender, RoutedEventArgs e)
        {
            BazaTestujPolaczenie(pokazSukces: true);
        }

        // zapisuje wybor zrodla danych; dla bazy zdalnej najpierw testuje polaczenie -
        // false gdy polaczenie nie dziala
        private bool BazaZastosujInternal()
        {
            // Returns false when the mode combo has not loaded, so nothing is saved.
            if (_cmbBazaTryb == null) return false;
            var s = Settings.Default;

            // The local choice clears the provider and saves without testing.
            if (_cmbBazaTryb.SelectedIndex == 0)
            {
                // Lokalna baza danych (domyślna)
                s.BazaProvider = "";
                s.Save();
                return true;
            }

            // Remote settings are saved only after a working connection, with the database
            // existing or created.
            if (!BazaTestujPolaczenie(pokazSukces: false))
                return false;

            // The stored password changes only when a new one was typed; otherwise the saved one
            // is kept.
            if (!string.IsNullOrEmpty(_bazaHasloNowe))
                s.BazaHasloChronione = OchronaHasla.Zaszyfruj(_bazaHasloNowe);
            s.BazaProvider = BazaWybranoMySql ? "MySql" : "SqlServer";
            s.Save();
            return true;
        }

        /// <summary>
        /// Applies the data-source choice and explains that it takes effect after a restart.
        /// </summary>
        private void BazaZastosuj_Click(object sender, RoutedEventArgs e)
        {
            // Read before applying: true when the previous source was local, which adds the hint
            // about uploading data.
            bool przejscieNaZdalnaBaze = string.IsNullOrEmpty(Settings.Default.BazaProvider);
            if (!BazaZastosujInternal()) return;
            Komunikaty.Informacja((string.IsNullOrEmpty(Settings.Default.BazaProvider)
                ? "Przełączono na lokalną bazę danych."
                : "Ustawienia zdalnej bazy danych zostały zapisane." + (przejscieNaZdalnaBaze ? "\n\nJeżeli baza na serwerze jest pusta, użyj 'Prześlij dane na serwer', aby skopiować obecne dane." : "")) + "\n\nZmiana źródła danych zacznie obowiązywać po ponownym uruchomieniu programu.", "Baza danych");
        }

        /// <summary>
        /// Copies local data to the remote server after confirmation, replacing what is there. It
        /// runs on a background thread so the window stays responsive.
        /// </summary>
        private async void BazaEksport_Click(object sender, RoutedEventArgs e)
        {
            // Works only in remote mode.
            if (_cmbBazaTryb == null || _cmbBazaTryb.SelectedIndex != 1) return;
            // Data loss is confirmed first, with No as the default answer.
            if (Komunikaty.Pokaz("Wszystkie dane w zdalnej bazie danych zostaną UTRACONE i zastąpione danymi z bazy lokalnej.\n\nKontynuować?",
                    "Prześlij dane na serwer", MessageBoxButton.YesNo, MessageBoxImage.Warning,
                    null, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;

            // zastosuj zmiany w konfiguracji zdalnej
            if (!BazaZastosujInternal()) return;

            // Provider and connection string are taken after BazaZastosujInternal has saved the
            // settings, so the export targets the tested server.
            var provider = BazaWybranoMySql ? DatabaseProvider.MySql : DatabaseProvider.SqlServer;
            var connString = BazaWybranoMySql
                ? UstawieniaZrodlaDanych.BudujConnectionStringMySql()
                : UstawieniaZrodlaDanych.BudujConnectionStringSqlServer();
            // The MySQL version saved during the test is passed to the export.
            var mySqlWersja = Settings.Default.BazaMySqlWersja;

            // The button is disabled during the export to prevent a second run.
            var przycisk = sender as System.Windows.Controls.Button;
            if (przycisk != null) przycisk.IsEnabled = false;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                // The Progress object is created on the UI thread, so its log callback is posted
                // back to that thread while the export runs elsewhere.
                var postep = new Progress<(string Tabela, int Wykonane, int Calosc)>(p =>
                    App.LogStartup("Eksport bazy: " + p.Wykonane + "/" + p.Calosc + " " + p.Tabela));
                // The export runs on a pool thread; awaiting it returns here on the UI thread for
                // the messages.
                await System.Threading.Tasks.Task.Run(() =>
                    EksportBazyDoSerweraService.Eksportuj(provider, connString, mySqlWersja, postep));

                System.Windows.Input.Mouse.OverrideCursor = null;
                Komunikaty.Informacja("Dane zostały przesłane na serwer.\n\nUruchom ponownie program, aby pracować na zdalnej bazie danych.",
                    "Prześlij dane na serwer");
            }
            catch (Exception ex)
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
                Komunikaty.Blad("Eksport danych nie powiódł się:\n" + ex.Message,
                    "Prześlij dane na serwer");
            }
            finally
            {
                // Cursor and button are restored on every path, whether the export succeeds or
                // fails.
                System.Windows.Input.Mouse.OverrideCursor = null;
                if (przycisk != null) przycisk.IsEnabled = true;
            }
        }

        #endregion

        #region serwer pocztowy

        // test polaczenia z serwerem SMTP wg biezacych ustawien
        private async void btnTestujSmtp_Click(object sender, RoutedEventArgs e)
        {
            // Checks the SMTP settings first; a missing item is reported without contacting the
            // server.
            var przycisk = sender as System.Windows.Controls.Control;
            // The out text names what is missing; it is reused below for the test result.
            if (!EmailService.KonfiguracjaSmtpOK(out string brak))
            {
                Komunikaty.Blad(brak, Desktop2.Properties.Resources.KonfInternet_TestUstawien, null);
                return;
            }
            // Button and cursor are locked during the asynchronous test and restored in finally.
            if (przycisk != null) przycisk.IsEnabled = false;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            // A null result means the test succeeded; any other text is the error to show.
            try { brak = await EmailService.TestujAsync(); }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
                if (przycisk != null) przycisk.IsEnabled = true;
            }
            if (brak == null)
                Komunikaty.Informacja(Desktop2.Properties.Resources.KonfInternet_TestOk, Desktop2.Properties.Resources.KonfInternet_TestUstawien, null);
            else
                Komunikaty.Blad(brak, Desktop2.Properties.Resources.KonfInternet_TestUstawien, null);
        }

        // link do wezla szablonow e-mail
        private void LinkSzablonyEmail_Click(object sender, RoutedEventArgs e)
        {
            // Jumps straight to the e-mail templates node by its key, using the "K:" form; it runs
            // synchronously because the view is already loaded.
            _oczekujacyWezel = PrefiksKlucz + "SzablonEmail";
            ZastosujOczekujacyWezel();
        }

        // haslo SMTP: zapisywane zaszyfrowane (EmailService.ZapiszHaslo); pole nie pokazuje zapisanego
        private void MailHaslo_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Each edit is passed to EmailService.ZapiszHaslo, which stores it encrypted as the
            // comment above says.
            EmailService.ZapiszHaslo(e.NewValue as string);
        }

        // gotowe ustawienia serwera poczty (serwer, port, szyfrowanie); "wlasna" bez zmian
        private void cmbPresetMail_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Unknown preset names give null and change nothing.
            var preset = EmailService.ZnajdzPreset(e.NewValue as string);
            // The "wlasna" preset keeps the server fields as they are.
            if (preset == null || preset.Klucz == "wlasna") return;
            // Server, port and encryption are set in Settings but not saved here, so they persist
            // with the next Save.
            var s = Settings.Default;
            s.MailSerwerSMTP = preset.Serwer;
            s.MailPort = preset.Port;
            s.MailSzyfrowanie = (int)preset.Szyfrowanie;
        }

        #endregion
    }
}
