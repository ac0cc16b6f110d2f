using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UwagiView : UserControl
{
    /// <summary>
    /// Loads the markup.
    /// </summary>
    public UwagiView()
    {
        InitializeComponent();
    }
}
