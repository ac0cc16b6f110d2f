using System.Windows.Controls;

namespace Desktop2.Views;

public partial class TypZobowiazaniaView : UserControl
{
    /// <summary>
    /// Loads markup that contains only an empty Grid.
    /// </summary>
    public TypZobowiazaniaView()
    {
        InitializeComponent();
    }
}
