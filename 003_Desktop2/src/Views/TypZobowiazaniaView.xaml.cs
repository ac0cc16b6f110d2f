using System.Windows.Controls;

namespace Desktop2.Views;

public partial class TypZobowiazaniaView : UserControl
{
    /// <summary>
    /// Loads the markup.
    /// </summary>
    public TypZobowiazaniaView()
    {
        InitializeComponent();
    }
}
