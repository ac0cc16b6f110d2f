using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UstawieniaMobilnaView : UserControl
{
    /// <summary>
    /// Loads the markup.
    /// </summary>
    public UstawieniaMobilnaView()
    {
        InitializeComponent();
    }
}
