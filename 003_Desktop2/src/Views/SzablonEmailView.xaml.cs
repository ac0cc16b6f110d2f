using System.Windows.Controls;

namespace Desktop2.Views;

/// <summary>
///     Ekran edycji szablonu e-mail: edytor treści RichEdit z paskiem narzędzi
///     (cofnij, ponów, pogrubienie, kursywa, podkreślenie, wypunktowanie, numerowanie).
/// </summary>
public partial class SzablonEmailView : UserControl
{
    public SzablonEmailView()
    {
        // Editor and toolbar are declared in the XAML; the constructor only builds them.
        InitializeComponent();
    }
}
