/*
 * Connects this item editor to the user settings and to barcode-scanner input. Two check-box
 * handlers save their state to Settings.Default right away. When AutDodTowCzytnik is on, the
 * search editor gets focus on load. With that setting on, an Enter key or a line break arriving in
 * the editor's value submits the item through the NowaPozycjaViewModel in DataContext. A
 * successful submit sets the host window's DialogResult to true.
 */
using Desktop2.Properties;
using Desktop2.ViewModels;
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views
{
    public partial class NowaPozycjaView : UserControl
    {
        public NowaPozycjaView()
        {
            InitializeComponent();
            Loaded += NowaPozycjaView_Loaded;
        }

        private void NowaPozycjaView_Loaded(object sender, RoutedEventArgs e)
        {
            FocusScannerInputIfNeeded();
        }

        private void TransparentFormCheckEdit_Changed(object sender, RoutedEventArgs e)
        {
            // A sender that is not a CheckEdit, or one that is unchecked or indeterminate, stores
            // false.
            bool isChecked =
                sender is CheckEdit checkEdit &&
                checkEdit.IsChecked == true;

            Settings.Default.NowaPozycjaTransparent = isChecked;
            Settings.Default.Save();
        }

        private void DontCloseCheckEdit_Changed(object sender, RoutedEventArgs e)
        {
            if (DataContext is not NowaPozycjaViewModel vm)
                return;

            // This stores the view model's NieZamykaj, not the sender's state. If DataContext is
            // not that view model, nothing is saved.
            Settings.Default.NowaPozycjaNieZamykaj = vm.NieZamykaj;
            Settings.Default.Save();
        }

        private void SearchIndexEdit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
                return;

            if (DataContext is not NowaPozycjaViewModel vm)
                return;

            if (!Settings.Default.AutDodTowCzytnik)
                return;

            // Enter is marked handled before submitting, so the key is consumed even when
            // TrySubmitScannerItem fails.
            e.Handled = true;

            if (!vm.TrySubmitScannerItem())
                return;

            if (Window.GetWindow(this) is { } window)
            {
                // Setting DialogResult closes a window that was opened with ShowDialog.
                window.DialogResult = true;
            }
        }

        private void SearchIndexEdit_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (!Settings.Default.AutDodTowCzytnik)
                return;

            if (e.NewValue is not string code || string.IsNullOrEmpty(code))
                return;

            // Only values holding a carriage return or line feed go on, e.g. "ABC123\r" from a
            // scan; ordinary typing returns here.
            if (!code.Contains('\r') && !code.Contains('\n'))
                return;

            if (DataContext is not NowaPozycjaViewModel vm)
                return;

            if (!vm.TrySubmitScannerItem())
                return;

            if (Window.GetWindow(this) is { } window)
            {
                window.DialogResult = true;
            }
        }

        private void FocusScannerInputIfNeeded()
        {
            if (!Settings.Default.AutDodTowCzytnik)
                return;

            searchIndexEdit?.Focus();
            // Both logical and keyboard focus are set, so scanner keystrokes land in the search
            // editor.
            Keyboard.Focus(searchIndexEdit);
        }
    }
}
