using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for DrukSeryjnyFakturView.xaml
/// </summary>
public partial class DrukSeryjnyFakturView : UserControl
{
    /// <summary>
    /// Only loads XAML; both dialog services are declared there.
    /// </summary>
    public DrukSeryjnyFakturView()
    {
        InitializeComponent();
    }
}
