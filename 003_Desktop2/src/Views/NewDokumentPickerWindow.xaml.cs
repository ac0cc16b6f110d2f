/*
 * Runs a modal picker where the user chooses a new document type from tiles bound to a
 * NewDokumentPickerViewModel, and closes with a true result once a type is confirmed or a false
 * result on cancel. Single-click selects a tile; a double-click, the OK button or Alt+O confirms;
 * Escape, the Cancel button or Alt+A cancel. Icon paths on the view model's items are rewritten in
 * place so images can be found relative to the application folder. After load, the window asks
 * Windows to show access-key underlines, and hovering a tile swaps the application-wide cursor.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Desktop2.ViewModels;

namespace Desktop2.Views
{
    public partial class NewDokumentPickerWindow : DevExpress.Xpf.Core.ThemedWindow
    {
        /// <summary>
        /// Holds the cursor loaded from the application's images folder, or null when the file is
        /// absent or fails to load, in which case hovering falls back to the hand cursor.
        /// </summary>
        private readonly Cursor _customCursor;

        public NewDokumentPickerWindow()
        {
            InitializeComponent();
            _customCursor = TryLoadCustomCursor();
            // The handler covers a view model assigned after construction, and the direct call
            // covers one that is already present; either way the items' icon paths are rewritten
            // before they are shown.
            DataContextChanged += (_, __) => NormalizeIconsFromDataContext();
            NormalizeIconsFromDataContext();
            // Deferred to Loaded because the native window handle used by ShowAccessKeyUnderlines
            // only exists once the window has been shown.
            Loaded += (_, __) => ShowAccessKeyUnderlines();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected type the click does nothing and the dialog stays open.
            if (DataContext is NewDokumentPickerViewModel vm && vm.SelectedType != null)
            {
                vm.Confirm();
                DialogResult = true;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as NewDokumentPickerViewModel)?.Cancel();
            DialogResult = false;
        }

        private void TileButton_Click(object sender, RoutedEventArgs e)
        {
            // Each tile carries its NewDokumentTypeItem in Tag; clicks from any other element are
            // ignored.
            if ((sender as FrameworkElement)?.Tag is not NewDokumentTypeItem type) return;
            if (DataContext is NewDokumentPickerViewModel vm)
                vm.SelectedType = type;
        }

        private void TileButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement)?.Tag is not NewDokumentTypeItem type) return;
            if (DataContext is NewDokumentPickerViewModel vm)
            {
                vm.SelectAndConfirm(type);
                DialogResult = true;
            }
        }

        private void TileButton_MouseEnter(object sender, MouseEventArgs e)
        {
            // Mouse.OverrideCursor applies to the whole application, so the leave handler must
            // reset it to null.
            Mouse.OverrideCursor = _customCursor ?? Cursors.Hand;
        }

        private void TileButton_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // ESC -> Anuluj
            if (e.Key == Key.Escape)
            {
                (DataContext as NewDokumentPickerViewModel)?.Cancel();
                DialogResult = false;
                e.Handled = true;
            }
            // Alt+A -> Anuluj, Alt+O -> OK
            else if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && e.Key == Key.System)
            {
                // With Alt held, WPF reports Key.System and puts the real letter in SystemKey.
                if (e.SystemKey == Key.A)
                {
                    (DataContext as NewDokumentPickerViewModel)?.Cancel();
                    DialogResult = false;
                    e.Handled = true;
                }
                else if (e.SystemKey == Key.O)
                {
                    // Reuses the OK handler so Alt+O obeys the same rule of closing only when a
                    // type is selected.
                    OkButton_Click(this, new RoutedEventArgs());
                    e.Handled = true; // nie przekazuj '-' do Windows → usunie dzwięk
                }
            }

            // The base handler runs even after a shortcut has marked the event handled.
            base.OnKeyDown(e);
        }

        // ---------- Akceleratory: podkreślenia ----------

        private const uint WM_CHANGEUISTATE = 0x0127;
        private const int UIS_CLEAR = 2;
        private const int UISF_HIDEACCEL = 0x2;

        private void ShowAccessKeyUnderlines()
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // The wParam packs the action in the low word and the flag in the high word: 2 | (0x2
            // << 16) = 0x20002, meaning clear the hide-accelerators flag.
            SendMessage(hwnd, WM_CHANGEUISTATE, (IntPtr)(UIS_CLEAR | (UISF_HIDEACCEL << 16)), IntPtr.Zero);
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        // ---------- Kursor myszy ----------

        private static Cursor TryLoadCustomCursor()
        {
            try
            {
                // The cursor file is looked up beside the executable, under images/new-doc-types.
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "new-doc-types", "document.cur");
                if (!File.Exists(path)) return null;
                using var fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                // Any exception while opening or parsing is swallowed and turns into null.
                return new Cursor(fs);
            }
            catch { return null; }
        }
        // ---------- Win11: normalizacja ścieżek ikon ----------

        /// <summary>
        /// Zamienia np. "images/new-doc-types/x.png" lub "\images/..." na pełną ścieżkę w katalogu aplikacji.
        /// Dzięki temu Image.UriSource nie parsuje się jako nieobsługiwana wartość "\images/...", co
        /// powoduje brak podglądu w Win11.
        /// </summary>
        private void NormalizeIconsFromDataContext()
        {
            if (DataContext is not NewDokumentPickerViewModel vm || vm.DokumentTypes == null)
                return;

            // Items that are null or have a blank IconPath are skipped and keep their value.
            foreach (var item in vm.DokumentTypes.Where(x => x != null && !string.IsNullOrWhiteSpace(x.IconPath)))
            {
                try
                {
                    // Example: "images/new-doc-types/x.png" becomes "images\new-doc-types\x.png"
                    // before it is combined with the application folder.
                    var rel = item.IconPath.Replace('/', Path.DirectorySeparatorChar)
                                           .TrimStart(Path.DirectorySeparatorChar); // usuń ewentualny wiodący "\"
                    var full = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rel);

                    if (File.Exists(full))
                    {
                        // An existing file replaces IconPath with its absolute path; a missing
                        // file whose path lacks a leading "/" gets one added, and one that already
                        // has it is left unchanged.
                        item.IconPath = full; // preferowane: ścieżka absolutna
                    }
                    else if (!item.IconPath.StartsWith("/"))
                    {
                        // fallback: format "/images/..."
                        item.IconPath = "/" + item.IconPath;
                    }
                }
                catch
                {
                    // nie przeszkadzamy UI; ustaw coś sensownego
                    item.IconPath = "/images/lista_dokumentow.png";
                }
            }
        }
    }
}
