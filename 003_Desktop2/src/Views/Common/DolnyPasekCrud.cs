/*
 * Hosts a code-built OK button as its only content; the button's Command is bound to OkCommand,
 * and setting that property shows the button while clearing it to null collapses it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop2.Views.Common;

/// <summary>
/// Dolny pasek widoku listy z przyciskiem OK (wybór wiersza w trybie dialogu). Bez komendy
/// (OkCommand = null) przycisk jest ukryty.
/// </summary>
public class DolnyPasekCrud : UserControl
{
    public static readonly DependencyProperty OkCommandProperty =
        DependencyProperty.Register(nameof(OkCommand), typeof(ICommand), typeof(DolnyPasekCrud),
            new PropertyMetadata(null, (d, e) => ((DolnyPasekCrud)d).przyciskOk.Visibility = e.NewValue == null ? Visibility.Collapsed : Visibility.Visible));

    private readonly Button przyciskOk;

    public DolnyPasekCrud()
    {
        // Starts collapsed: WPF does not run the change callback for the default null, so only a
        // later non-null OkCommand reveals the button.
        przyciskOk = new Button { Content = "OK", MinWidth = 80, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right, Visibility = Visibility.Collapsed };
        przyciskOk.SetBinding(Button.CommandProperty, new System.Windows.Data.Binding(nameof(OkCommand)) { Source = this });
        Content = przyciskOk;
    }

    public ICommand OkCommand
    {
        get => (ICommand)GetValue(OkCommandProperty);
        set => SetValue(OkCommandProperty, value);
    }
}
