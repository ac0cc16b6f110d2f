/*
 * Code-behind for a WPF user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class AdresowanieListuView : UserControl
{
    public AdresowanieListuView() => InitializeComponent();
}
