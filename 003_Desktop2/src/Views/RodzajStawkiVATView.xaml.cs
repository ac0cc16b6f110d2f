/*
 * Code-behind that only loads this view's XAML content.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class RodzajStawkiVATView : UserControl {
    public RodzajStawkiVATView() {
        InitializeComponent();
    }
}
