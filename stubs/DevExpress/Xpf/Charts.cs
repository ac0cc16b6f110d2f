// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Charts.
// ChartControl shows its diagram as content and draws no series; it saves or previews what WPF
// has rendered of it.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DevExpress.Xpf.Charts
{
    public class Diagram : Control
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
