/*
 * Code-behind for a user control whose constructor only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Desktop2.Views;

public partial class FakturaCyklicznaView : UserControl
{
    public FakturaCyklicznaView()
    {
        InitializeComponent();
    }
}
