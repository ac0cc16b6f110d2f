using System.Windows;
using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
/// Interaction logic for WyszukiwarkaDokView.xaml
/// </summary>
public partial class WyszukiwarkaDokView : UserControl
{
    public WyszukiwarkaDokView()
    {
        // Loads the XAML only.
        InitializeComponent();
    }

 
}
