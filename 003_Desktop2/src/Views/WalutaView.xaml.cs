using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for WalutaView.xaml
/// </summary>
public partial class WalutaView : UserControl
{
    /// <summary>
    /// Only loads the markup; nothing is wired here.
    /// </summary>
    public WalutaView()
    {
        InitializeComponent();
    }
}
