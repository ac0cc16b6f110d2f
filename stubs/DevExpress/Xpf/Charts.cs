// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Charts.
// ChartControl shows its diagram as content and draws no series; it saves or previews what WPF
// has rendered of it.
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DevExpress.Xpf.Charts
{
    /// <summary>Diagram wykresu: serie podane wprost (Series) albo z SeriesItemsSource.</summary>
    [ContentProperty("Series")]
    public class Diagram : Control
    {
        public System.Collections.ObjectModel.Collection<Series> Series { get; } = new System.Collections.ObjectModel.Collection<Series>();

        public static readonly DependencyProperty SeriesItemsSourceProperty =
            DependencyProperty.Register("SeriesItemsSource", typeof(IEnumerable), typeof(Diagram));

        /// <summary>Dane serii: jedna seria na element, wg SeriesItemTemplate (przechowywane, nierysowane).</summary>
        public IEnumerable SeriesItemsSource
        {
            get => (IEnumerable)GetValue(SeriesItemsSourceProperty);
            set => SetValue(SeriesItemsSourceProperty, value);
        }

        public DataTemplate SeriesItemTemplate { get; set; }
    }

    /// <summary>Seria wykresu: punkty z DataSource, argument i wartość wg nazw pól (nierysowana).</summary>
    public class Series : FrameworkElement
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(object), typeof(Series));
        public static readonly DependencyProperty DisplayNameProperty =
            DependencyProperty.Register("DisplayName", typeof(string), typeof(Series));
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(Series), new PropertyMetadata(true));

        public object DataSource
        {
            get => GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public string DisplayName
        {
            get => (string)GetValue(DisplayNameProperty);
            set => SetValue(DisplayNameProperty, value);
        }

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
    }

    public class LineSeries2D : Series
    {
    }

    public class BarSideBySideSeries2D : Series
    {
    }

    public class AreaSeries2D : Series
    {
    }

    public class PieSeries2D : Series
    {
    }

    public class XYDiagram2D : Diagram
    {
    }

    public class SimpleDiagram2D : Diagram
    {
    }

    [ContentProperty("Diagram")]
    public class ChartControl : ContentControl
    {
        public Diagram Diagram
        {
            get => Content as Diagram;
            set => Content = value;
        }

        /// <summary>Obraz kontrolki w jej obecnym rozmiarze (co narysował WPF).</summary>
        private BitmapSource Obraz()
        {
            int szer = (int)System.Math.Max(1, ActualWidth);
            int wys = (int)System.Math.Max(1, ActualHeight);
            var bitmapa = new RenderTargetBitmap(szer, wys, 96, 96, PixelFormats.Pbgra32);
            bitmapa.Render(this);
            return bitmapa;
        }

        /// <summary>Zapisuje obraz kontrolki do pliku PNG.</summary>
        public void ExportToImage(string filePath)
        {
            var koder = new PngBitmapEncoder();
            koder.Frames.Add(BitmapFrame.Create(Obraz()));
            using var plik = File.Create(filePath);
            koder.Save(plik);
        }

        /// <summary>Podgląd wydruku: okno z obrazem kontrolki (nic nie jest drukowane).</summary>
        public void ShowPrintPreviewDialog(Window owner)
        {
            var okno = new Window
            {
                Owner = owner,
                Content = new Image { Source = Obraz(), Stretch = Stretch.None },
                SizeToContent = SizeToContent.WidthAndHeight,
            };
            okno.ShowDialog();
        }
    }
}
