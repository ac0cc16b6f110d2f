/*
 * Code-behind for the document appearance view. It maps Alt+W to the pick-image button's command,
 * opens Paint, hands itself to CustomTemplateDesigner to edit a custom style, and exposes a
 * bindable SelectedStage string. StageToVisibilityConverter turns a stage string into Visible or
 * Collapsed by comparing it with the converter parameter.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Desktop2.Properties;
using Desktop2.Reports;
using Desktop2.Views.Common;

namespace Desktop2.Views
{
    public partial class WygladDokumentuView : UserControl
    {
        private readonly Desktop2.Views.Common.AkceleratorRejestr _akc =
            new Desktop2.Views.Common.AkceleratorRejestr();

        public WygladDokumentuView()
        {
            InitializeComponent();
            // Prefixing the underscore marks the first character of the localized text, while the
            // shortcut below is fixed to Alt+W.
            AkceleratorHelper.PodkreslLitere(txtWybierzObraz, "_" + Desktop2.Properties.Resources.WygladPieczatka_WybierzObraz);

            Loaded += (s, e) =>
            {
                _akc.Zarejestruj(this, System.Windows.Input.Key.W,
                    System.Windows.Input.ModifierKeys.Alt,
                    () => btnWybierzObraz.Command?.Execute(null));
            };
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        private void ImageEditPaint_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("mspaint.exe");
        }

        private void EdytujStylWlasny_Click(object sender, RoutedEventArgs e)
        {
            CustomTemplateDesigner.Edytuj(this);
        }

        public string SelectedStage
        {
            get => (string)GetValue(SelectedStageProperty);
            set => SetValue(SelectedStageProperty, value);
        }

        /// <summary>
        /// Defaults to null and invokes OnSelectedStageChanged on each change.
        /// </summary>
        public static readonly DependencyProperty SelectedStageProperty = DependencyProperty.Register(
            "SelectedStage",
            typeof(string),
            typeof(WygladDokumentuView),
            new PropertyMetadata(null, OnSelectedStageChanged));

        private static void OnSelectedStageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
    }

    public class StageToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string current = value as string;
            string expected = parameter as string;
            // A null or empty stage falls back to "Dolna stopka", so with no value only a
            // parameter of "Dolna stopka" yields Visible.
            if (string.IsNullOrEmpty(current))
                current = "Dolna stopka";
            // The ordinal comparison is case-sensitive, so "dolna stopka" does not match "Dolna
            // stopka".
            return string.Equals(current, expected, System.StringComparison.Ordinal) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter, because converting back throws.
            throw new System.NotSupportedException();
        }
    }
}
