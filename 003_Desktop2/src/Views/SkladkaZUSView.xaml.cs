/*
 * Code-behind that only loads this view's XAML content.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class SkladkaZUSView : UserControl {
    public SkladkaZUSView() {
        InitializeComponent();
    }
}
