using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
///     Logika interakcji dla klasy StawkaVATView.xaml
/// </summary>
public partial class StawkaVATView : UserControl
{
    public StawkaVATView()
    {
        // All layout and bindings come from the XAML.
        InitializeComponent();
    }
}
