using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using Desktop2.ViewModels;
using Desktop2.Views.Common;
using DevExpress.Xpf.Core;

namespace Desktop2.Views
{
    public partial class AboutView : UserControl
    {
        private const string ProducentUrl = "https://www.producent.example";

        /// <summary>
        /// Shared between OnLoaded, which registers shortcuts in it, and the Unloaded handler,
        /// which clears it.
        /// </summary>
        private readonly AkceleratorRejestr _akc = new();

        public AboutView()
        {
            InitializeComponent();

            // Kolor rysiku wg edycji
            string edycja;
            System.Windows.Media.Color color;
            // PRO is checked before START, so if both flags are set, PRO and blue win. With
            // neither flag set, STANDARD and green are used.
            if (GlobalVar.PRO)
            {
                edycja = "PRO";
                color = Color.FromRgb(0x00, 0x93, 0xD7);   // niebieski
            }
            else if (GlobalVar.START)
            {
                edycja = "START";
                color = Color.FromRgb(0xF8, 0x94, 0x1D);   // pomarańczowy
            }
            else
            {
                edycja = "STANDARD";
                color = Color.FromRgb(0x6C, 0xAD, 0x4F);   // zielony
            }

            txtTytul.Text = $"Faktura VAT 2027 {edycja}";
            paskAkcent.Background = new SolidColorBrush(color);
            txtChipLicencja.Foreground = new SolidColorBrush(color);

            var asm = Assembly.GetExecutingAssembly();
            var ver = asm.GetName().Version;
            txtWersja.Text = ver != null ? $"Wersja: {ver.Major}.{ver.Minor}.{ver.Build}" : "Wersja: ?";

            WypelnijLicencje();

            txtCopyright.Text =
                "Copyright © 1999-" + DateTime.Now.Year + " by DALNEMEX.NET. " +
                Desktop2.Properties.Resources.Copyright_WszystkiePrawa;

            AkceleratorHelper.PodkreslLitere(txtZakup, "_Zakup programu");
            AkceleratorHelper.PodkreslLitere(txtZamknij, "Za_mknij");

            Loaded += OnLoaded;
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The click handlers are called directly with a null event argument, which neither of
            // them reads.
            _akc.Zarejestruj(this, System.Windows.Input.Key.Z, System.Windows.Input.ModifierKeys.Alt,
                () => btnZakup_Click(this, null!));
            _akc.Zarejestruj(this, System.Windows.Input.Key.M, System.Windows.Input.ModifierKeys.Alt,
                () => btnZamknij_Click(this, null!));
        }

        private void WypelnijLicencje()
        {
            try
            {
                var licencja = LicenseService.Instance?.CurrentLicense;
                // A missing service instance or licence gives the same DEMO display as a demo
                // licence, but without the remaining-days line.
                if (licencja == null)
                {
                    txtWlasciciel.Text = "WERSJA DEMO";
                    txtNrLicencji.Text = "";
                    txtChipLicencja.Text = "DEMO";
                    return;
                }

                if (licencja.IsDemo)
                {
                    txtWlasciciel.Text = "WERSJA DEMO";
                    txtNrLicencji.Text = "";
                    txtChipLicencja.Text = "DEMO";
                    txtLicencjaInfo.Text = $"Pozostało {licencja.DniDoKoncaDemo} dni okresu testowego";
                    txtLicencjaInfo.Visibility = Visibility.Visible;
                }
                else
                {
                    txtChipLicencja.Text = "LICENCJA";
                    txtWlasciciel.Text = !string.IsNullOrWhiteSpace(licencja.NazwaWlasciciela)
                        ? licencja.NazwaWlasciciela : "(brak danych właściciela)";
                    txtNrLicencji.Text = !string.IsNullOrWhiteSpace(licencja.NumerLicencji)
                        ? $"Numer licencji: {licencja.NumerLicencji}" : "";
                    // Without an expiry date, txtLicencjaInfo is left untouched, so a full licence
                    // may show no validity line.
                    if (licencja.DataWygasniecia.HasValue)
                    {
                        txtLicencjaInfo.Text = $"Ważna do: {licencja.DataWygasniecia.Value:yyyy-MM-dd}";
                        txtLicencjaInfo.Foreground = new SolidColorBrush(Color.FromRgb(0x55, 0x55, 0x55));
                        txtLicencjaInfo.Visibility = Visibility.Visible;
                    }
                }
            }
            catch
            {
                // Any exception while reading the licence falls back to DEMO. txtLicencjaInfo
                // keeps whatever was set before the throw.
                txtWlasciciel.Text = "WERSJA DEMO";
                txtNrLicencji.Text = "";
                txtChipLicencja.Text = "DEMO";
            }
        }

        // ------------------------- zdarzenia -------------------------

        private void lnkStrona_Click(object sender, RoutedEventArgs e) =>
            OtworzUrl(ProducentUrl);

        private void Mail_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Marking the event handled stops the hyperlink from also navigating by itself after
            // the shell has opened the address.
            OtworzUrl(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        private void btnZakup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null service instance or any failure while building or opening the address is
                // caught, and the click then does nothing.
                string adres = FakturaDBContextViewModel.GenerujAdresSklepuVB6(LicenseService.Instance.CurrentLicense);
                OtworzUrl(adres);
            }
            catch { }
        }

        private void btnZamknij_Click(object sender, RoutedEventArgs e)
        {
            // If the control is not hosted in a window, GetWindow returns null and nothing is
            // closed.
            Window.GetWindow(this)?.Close();
        }

        private static void OtworzUrl(string url)
        {
            try
            {
                // UseShellExecute hands the address to the system's default handler, such as a
                // browser for http or a mail client for mailto.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch { }
        }
    }
}
