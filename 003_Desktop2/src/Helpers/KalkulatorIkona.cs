using DevExpress.Xpf.Editors;
using System.Windows;

namespace Desktop2.Helpers;

/// <summary>
/// Dołącza przycisk z ikoną kalkulatora do edytorów klasy PopupCalcEdit.
/// Domyślny przycisk edytora jest wyłączany, a nowy przycisk bierze wygląd
/// z zasobu "KalkulatorGlyphTemplate" (ButtonInfo.ContentTemplate).
/// Stosować w edytorze ustawiając helpers:KalkulatorIkona.Wlacz="True".
/// </summary>
public static class KalkulatorIkona
{
    public static readonly DependencyProperty WlaczProperty =
        DependencyProperty.RegisterAttached(
            "Wlacz", typeof(bool), typeof(KalkulatorIkona),
            new PropertyMetadata(false, OnWlaczChanged));

    public static bool GetWlacz(DependencyObject obj) => (bool)obj.GetValue(WlaczProperty);
    public static void SetWlacz(DependencyObject obj, bool value) => obj.SetValue(WlaczProperty, value);

    private static void OnWlaczChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only a change to true acts. Clearing the flag leaves the added button in place.
        if (d is not PopupCalcEdit kalkulator || !(bool)e.NewValue)
            return;
        // The built-in button is turned off so that only the themed button shows and it takes the
        // default role.
        kalkulator.AllowDefaultButton = false;
        var przycisk = new ButtonInfo
        {
            IsDefaultButton = true,
            GlyphKind = GlyphKind.None,
            ContentTemplate = Application.Current.TryFindResource("KalkulatorGlyphTemplate") as DataTemplate,
        };
        kalkulator.Buttons.Add(przycisk);
    }
}
