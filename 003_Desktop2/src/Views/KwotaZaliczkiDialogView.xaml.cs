using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for KwotaZaliczkiDialogView.xaml
/// </summary>
public partial class KwotaZaliczkiDialogView : UserControl
{
    public KwotaZaliczkiDialogView()
    {
        // Loads the XAML only.
        InitializeComponent();
    }
}
