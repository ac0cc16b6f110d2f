using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UmowaKupnaSprzedazyView : UserControl
{
    /// <summary>
    /// Loads markup that contains only an empty Grid.
    /// </summary>
    public UmowaKupnaSprzedazyView()
    {
        InitializeComponent();
    }
}
