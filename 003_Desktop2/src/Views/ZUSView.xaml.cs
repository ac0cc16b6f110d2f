using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for ZUSView.xaml
/// </summary>
public partial class ZUSView : UserControl
{
    /// <summary>
    /// The code-behind only loads the XAML; no logic here.
    /// </summary>
    public ZUSView()
    {
        InitializeComponent();
    }
}
