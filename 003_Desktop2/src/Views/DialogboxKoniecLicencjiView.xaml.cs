/*
 * Keeps the user inside a modal license-expiry dialog until they either register successfully or
 * quit the application. On load it hooks the parent window's Closing event to cancel every close,
 * and it registers Alt+R, Alt+O and Alt+Z as shortcuts for the three buttons. The registration
 * button opens a modal registration window. If the license is active afterwards, it detaches the
 * Closing hook and sets the parent's DialogResult to true.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;

namespace Desktop2.Views
{
    public partial class DialogboxKoniecLicencjiView : UserControl
    {
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public DialogboxKoniecLicencjiView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtRejestracja, "_Rejestracja");
            AkceleratorHelper.PodkreslLitere(txtOdnow,       "_Odnów licencję");
            AkceleratorHelper.PodkreslLitere(txtZakoncz,     "_Zakończ");
            Loaded   += OnLoaded;
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Window parent = Window.GetWindow(this);
            if (parent != null)
                parent.Closing += OnParentClosing;

            _akc.Zarejestruj(this, Key.R, ModifierKeys.Alt, () => BtnRejestracja_Click(this, null));
            _akc.Zarejestruj(this, Key.O, ModifierKeys.Alt, () => BtnOdnow_Click(this, null));
            _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () => BtnZakoncz_Click(this, null));
        }

        private void OnParentClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }

        private void BtnRejestracja_Click(object sender, RoutedEventArgs e)
        {
            var parent = Window.GetWindow(this);
            var window = new ThemedWindow
            {
                Title = "Faktura VAT 2027 - Rejestracja programu",
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                Owner = parent,
                Content = new LicencjonowanieView()
            };
            window.ShowDialog();
            // The license is checked only after the registration window closes, so a failed or
            // cancelled registration leaves this dialog open.
            if (LicenseService.Instance.CurrentLicense.IsActive)
            {
                if (parent != null)
                {
                    // The hook must be removed before DialogResult is set, because setting it
                    // closes the parent and the handler would otherwise cancel that close.
                    // DialogResult applies only if the parent was opened with ShowDialog.
                    parent.Closing -= OnParentClosing;
                    parent.DialogResult = true;
                }
            }
        }

        private void BtnOdnow_Click(object sender, RoutedEventArgs e)
        {
            try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = "http://vendor.example/sklep", UseShellExecute = true }); }
            catch { }
        }

        private void BtnZakoncz_Click(object sender, RoutedEventArgs e)
        {
            Environment.Exit(0);
        }
    }
}
