using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for RozliczDokumentView.xaml
/// </summary>
public partial class RozliczDokumentView : UserControl
{
    public RozliczDokumentView()
    {
        // Loads the XAML only.
        InitializeComponent();
    }
}
