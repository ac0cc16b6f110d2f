/*
 * Builds the start-up splash view. After loading the XAML, the constructor adjusts the percent
 * label for non-Win11 themes, colours the progress bar and sets a packaged background image. It
 * then fills the year stamp and the license labels. LicenseOwner and VersionText are static and
 * are copied into the labels only during construction, so they must be set beforehand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using DevExpress.Xpf.Core;

namespace Desktop2
{
    /// <summary>
    /// Interaction logic for StartSplash.xaml
    /// </summary>
    public partial class StartSplash : UserControl
    {
        /// <summary>
        /// Shows the demo label and an empty version unless a caller sets these first.
        /// </summary>
        public static string LicenseOwner { get; set; } = "WERSJA DEMO";
        public static string VersionText { get; set; } = "";

        public StartSplash()
        {
            this.InitializeComponent();

            // Coalescing a null theme name to an empty string keeps StartsWith from throwing, and
            // that case takes the margin reset.
            var currentTheme = ApplicationThemeHelper.ApplicationThemeName ?? "";
            if (!currentTheme.StartsWith("Win11", StringComparison.OrdinalIgnoreCase))
            {
                PercentText.Margin = new System.Windows.Thickness(0);
            }
            progressBar.Foreground = new SolidColorBrush(Color.FromRgb(0, 147, 215));

            var background = new System.Windows.Media.ImageBrush();
            background.ImageSource = new BitmapImage(new Uri("pack://application:,,,/DXSplashScreen/splashscreen_PRO2027_clean.jpg", UriKind.Absolute));

            Content_Area.Background = background;

            LoadYearStamp();
            ShowLicenseSplash();
        }

        private void ShowLicenseSplash()
        {
            lblLicenseOwner.Text = LicenseOwner;
            lblVersion.Text = VersionText;
        }

        private void LoadYearStamp()
        {
            string edition = "PRO";
            // The edition is fixed here, so the URI is always ".../stamp2027_PRO.png".
            var stampUri = new Uri("pack://application:,,,/DXSplashScreen/stamp2027_" + edition + ".png", UriKind.Absolute);
            var stamp = new BitmapImage(stampUri);
            YearStamp.Source = stamp;
            // One bitmap instance serves as both the visible stamp and the image of the mask
            // brush.
            YearShineMask.ImageSource = stamp;
        }
    }
}
