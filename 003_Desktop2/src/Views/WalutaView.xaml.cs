using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for WalutaView.xaml
/// </summary>
public partial class WalutaView : UserControl
{
    /// <summary>
    /// The markup holds only an empty Grid; nothing is wired here.
    /// </summary>
    public WalutaView()
    {
        InitializeComponent();
    }
}
