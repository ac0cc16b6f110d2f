/*
 * Shows the license-expired or unregistered-demo notice inside a dialog window and controls how
 * that window closes. On load it registers Alt shortcuts, fills the texts and demo progress bar
 * from the current license, and hooks the parent window's Closing event so the window cannot be
 * closed early. The window closes with DialogResult true after a registration that leaves the
 * license active, or false after a five-second countdown started by the continue button.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Desktop2.Helpers;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;

namespace Desktop2.Views
{
    public partial class KoniecLicencjiView : UserControl
    {
        /// <summary>
        /// Created on the continue click; ticks every 100 ms to drive the countdown.
        /// </summary>
        private DispatcherTimer? _timer;
        /// <summary>
        /// Each tick measures time from this moment rather than counting ticks, so delayed ticks
        /// don't stretch the countdown.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// While false, OnParentClosing cancels every close attempt; it is set just before this
        /// view closes the parent itself.
        /// </summary>
        private bool _timerFinished;
        private readonly AkceleratorRejestr _akc = new();

        public KoniecLicencjiView()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtRejestruj, "_Rejestracja");
            AkceleratorHelper.PodkreslLitere(txtKup, "K_up teraz");

            Loaded   += OnLoaded;
            // Releases the shortcuts registered in OnLoaded.
            Unloaded += (_, _) => _akc.Wyczysc();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Shortcuts call the click handlers directly with a null event argument, which none of
            // them read.
            _akc.Zarejestruj(this, Key.R, ModifierKeys.Alt, () => BtnRejestruj_Click(this, null!));
            _akc.Zarejestruj(this, Key.K, ModifierKeys.Alt, () => BtnKontynuuj_Click(this, null!));
            _akc.Zarejestruj(this, Key.U, ModifierKeys.Alt, () => BtnKup_Click(this, null!));


            var lic = LicenseService.Instance.CurrentLicense;
            // Days used out of a 31-day demo, clamped to 0..31 for the progress bar: 10 days left
            // gives 21, 40 left gives -9 then 0, -3 left gives 34 then 31.
            int dniUzyte = 31 - lic.DniDoKoncaDemo;
            if (dniUzyte < 0) dniUzyte = 0;
            if (dniUzyte > 31) dniUzyte = 31;

            if (lic.IsExpired)
            {
                lblInfo.Text = "Niestety upłynął już termin użytkowania programu.\nJeśli chcesz używać go w swojej pracy odnów licencję.";
                lblDniDemo.Text = "Okres licencji dobiegł końca.";
                // An expired license always shows the bar full, whatever the computed days.
                progressDemo.Value = 31;
            }
            else
            {
                lblInfo.Text = "Używasz niezarejestrowanej wersji programu Faktura VAT 2027";
                lblDniDemo.Text = $"Możesz jeszcze używać przez {lic.DniDoKoncaDemo} dni";
                progressDemo.Value = dniUzyte;
            }

            var window = Window.GetWindow(this);
            // If the view is not hosted in a window, closing is not blocked.
            if (window != null)
                window.Closing += OnParentClosing;
        }

        private void OnParentClosing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_timerFinished)
                e.Cancel = true;
        }

        private void BtnKup_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://sklep.example/sklep";
            try
            {
                // UseShellExecute makes the system open the address with its default handler
                // instead of trying to run it as a program.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch
            {
                // Any launch failure is shown to the user instead of propagating.
                Komunikaty.Blad($"Nie można otworzyć: {url}", "Otwieranie strony");
            }
        }

        private void BtnRejestruj_Click(object sender, RoutedEventArgs e)
        {
            var okno = new ThemedWindow
            {
                Title = "Faktura VAT - Rejestracja programu",
                Height = 427,
                Width = 706,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new LicencjonowanieView(),
                Owner = Window.GetWindow(this),
            };

            okno.ShowDialog();

            // Checked only after the modal registration window closes.
            if (LicenseService.Instance.CurrentLicense.IsActive)
            {
                // Must be set before DialogResult, because assigning DialogResult closes the
                // window and the Closing handler would otherwise cancel it.
                _timerFinished = true;
                var parent = Window.GetWindow(this);
                if (parent != null)
                    parent.DialogResult = true;
            }
        }

        private void BtnKontynuuj_Click(object sender, RoutedEventArgs e)
        {
            // Keeps a second click from starting another timer.
            btnKontynuuj.IsEnabled = false;
            _startTime = DateTime.Now;

            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(100);
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        private void Timer_Tick(object? sender, EventArgs e)
        {
            var elapsed = (DateTime.Now - _startTime).TotalSeconds;
            // Whole seconds left, elapsed truncated: at 2.7 s elapsed it shows 3; from 5.0 s on it
            // reaches 0 and closes.
            int pozostalo = 5 - (int)elapsed;

            if (pozostalo > 0)
            {
                btnKontynuuj.Content = $"Kontynuuj za {pozostalo} sek.";
            }
            else
            {
                // Stopped before closing so no further tick runs; the flag again precedes
                // DialogResult so the close is not cancelled.
                _timer!.Stop();
                _timerFinished = true;

                var parent = Window.GetWindow(this);
                if (parent != null)
                    parent.DialogResult = false;
            }
        }
    }
}
