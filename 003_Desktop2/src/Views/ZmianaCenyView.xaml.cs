using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Logika interakcji dla klasy ZmianaCenyView.xaml
/// </summary>
public partial class ZmianaCenyView : UserControl
{
    public ZmianaCenyView()
    {
        InitializeComponent();
        // Puts the cursor in the price box so a new price can be typed at once.
        cenaTXT.Focus();
    }
}
