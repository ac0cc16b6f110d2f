/*
 * Code-behind for a user control whose content is defined wholly in its markup.
 */
using System.Windows.Controls;

namespace Desktop2.Views;

public partial class UproszczonyRejestrSprzedazyView : UserControl
{
    /// <summary>
    /// Loads the markup.
    /// </summary>
    public UproszczonyRejestrSprzedazyView()
    {
        InitializeComponent();
    }
}
