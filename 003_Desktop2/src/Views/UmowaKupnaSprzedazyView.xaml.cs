using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UmowaKupnaSprzedazyView : UserControl
{
    /// <summary>
    /// Loads the markup.
    /// </summary>
    public UmowaKupnaSprzedazyView()
    {
        InitializeComponent();
    }
}
