// Stand-in for the DevExpress WPF printing and document viewer parts (DevExpress.Xpf.Printing,
// DevExpress.Xpf.DocumentViewer) and the XAML schema of the printing namespace, written from the
// calls in Desktop2; not DevExpress's code. The preview control holds the document it is given and
// draws nothing beyond its WPF base; the print helper builds the report's document (its texts) when
// it has none yet and sends nothing to a printer or a preview window.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DevExpress.XtraReports.UI;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/printing", "DevExpress.Xpf.Printing")]

namespace DevExpress.Xpf.DocumentViewer
{
    public enum CommandBarStyle
    {
        None,
        Bars,
        Ribbon
    }
}

namespace DevExpress.Xpf.Printing
{
    using DevExpress.Xpf.DocumentViewer;

    /// <summary>Podgląd dokumentu: trzyma źródło dokumentu, pasek poleceń i powiększenie.</summary>
    public class DocumentPreviewControl : Control
    {
        public static readonly DependencyProperty DocumentSourceProperty =
            DependencyProperty.Register(nameof(DocumentSource), typeof(object), typeof(DocumentPreviewControl));

        public static readonly DependencyProperty CommandBarStyleProperty =
            DependencyProperty.Register(nameof(CommandBarStyle), typeof(CommandBarStyle), typeof(DocumentPreviewControl),
                new PropertyMetadata(CommandBarStyle.Bars));

        public static readonly DependencyProperty ZoomFactorProperty =
            DependencyProperty.Register(nameof(ZoomFactor), typeof(double), typeof(DocumentPreviewControl), new PropertyMetadata(1d));

        public object DocumentSource
        {
            get => GetValue(DocumentSourceProperty);
            set => SetValue(DocumentSourceProperty, value);
        }

        public CommandBarStyle CommandBarStyle
        {
            get => (CommandBarStyle)GetValue(CommandBarStyleProperty);
            set => SetValue(CommandBarStyleProperty, value);
        }

        public double ZoomFactor
        {
            get => (double)GetValue(ZoomFactorProperty);
            set => SetValue(ZoomFactorProperty, value);
        }
    }

    /// <summary>Kontrolka, którą można wydrukować przez PrintableControlLink.</summary>
    public interface IPrintableControl
    {
    }

    /// <summary>Wydruk kontrolki (np. widoku siatki): trzyma kontrolkę i szablon nagłówka strony.</summary>
    public class PrintableControlLink
    {
        private readonly IPrintableControl printableControl;

        public PrintableControlLink(IPrintableControl printableControl)
        {
            this.printableControl = printableControl;
        }

        public DataTemplate PageHeaderTemplate { get; set; }

        public void CreateDocument(bool buildPagesInBackground) { }

        public void ShowPrintPreview(FrameworkElement owner) { }
    }

    /// <summary>Podgląd i wydruk raportu: pokazuje dokument taki, jak zbudowany (buduje go, gdy brak stron), nic nie wysyła.</summary>
    public static class PrintHelper
    {
        public static void ShowPrintPreview(FrameworkElement owner, XtraReport report) { if (report.Pages.Count == 0) report.CreateDocument(); }

        public static void ShowPrintPreviewDialog(FrameworkElement owner, XtraReport report) { if (report.Pages.Count == 0) report.CreateDocument(); }

        public static void PrintDirect(XtraReport report) => report.Print();

        public static void PrintDirect(XtraReport report, string printerName) => report.Print(printerName);
    }
}
