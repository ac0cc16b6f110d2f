using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Desktop2.Helpers;

/// <summary>
/// Wspólne okna komunikatów. Komunikaty idą przez okna DevExpress
/// (ThemedMessageBox); właścicielem jest wskazane okno albo okno główne,
/// o ile jest gotowe do pokazania dialogu. Gdy okno DevExpress się nie
/// uda, używany jest zwykły MessageBox.Show. Brak tytułu zastępuje
/// tytuł okna głównego aplikacji.
/// </summary>
public static class Komunikaty
{
    /// <summary>
    /// Static, so while set, every message in the process goes to this list instead of a window.
    /// </summary>
    private static List<string>? _przechwycone;

    /// <summary>
    /// Tryb testowy: komunikaty nie otwierają okien (te blokują test), tylko
    /// trafiają na listę.
    /// </summary>
    public static void PrzechwycDoTestu(List<string> cel) => _przechwycone = cel;
    public static void KoniecPrzechwytywania() => _przechwycone = null;
    public static bool TrybTestowy => _przechwycone != null;

    public static void Informacja(string tresc, string? tytul = null, Window? wlasciciel = null)
        => Pokaz(tresc, tytul, MessageBoxButton.OK, MessageBoxImage.Information, wlasciciel, null);

    public static void Ostrzezenie(string tresc, string? tytul = null, Window? wlasciciel = null)
        => Pokaz(tresc, tytul, MessageBoxButton.OK, MessageBoxImage.Warning, wlasciciel, null);

    public static void Blad(string tresc, string? tytul = null, Window? wlasciciel = null)
        => Pokaz(tresc, tytul, MessageBoxButton.OK, MessageBoxImage.Error, wlasciciel, null);

    /// <summary>
    /// Pytanie tak/nie z domyślnym „Nie" (domyslnieTak = false).
    /// </summary>
    public static bool Pytanie(string tresc, string? tytul = null, Window? wlasciciel = null, bool domyslnieTak = false)
        => Pokaz(tresc, tytul, MessageBoxButton.YesNo, MessageBoxImage.Question, wlasciciel,
            domyslnieTak ? MessageBoxResult.Yes : MessageBoxResult.No) == MessageBoxResult.Yes;

    public static MessageBoxResult Pokaz(string tresc, string? tytul, MessageBoxButton przyciski,
        MessageBoxImage ikona, Window? wlasciciel = null, MessageBoxResult? domyslny = null)
    {
        // In capture mode no window opens, so a test never blocks.
        if (_przechwycone != null)
        {
            // Entries look like "PYTANIE: text"; the title is not recorded.
            _przechwycone.Add(OpisIkony(ikona) + ": " + tresc);
            // Questions always answer No here, whatever domyslnieTak says, so Pytanie returns
            // false.
            return przyciski == MessageBoxButton.YesNo ? MessageBoxResult.No : MessageBoxResult.OK;
        }

        // A null or empty title takes the main window's title.
        tytul = string.IsNullOrEmpty(tytul) ? NazwaAplikacji() : tytul;

        // If the themed dialog throws, a standard MessageBox is shown instead, with no owner and
        // no default button.
        try
        {
            // An owner that isn't ready falls back to the main window, and then to no owner.
            var wlasciciel0 = OknoGotoweNaDialog(wlasciciel) ? wlasciciel : null;
            if (wlasciciel0 == null)
            {
                var glowne = Application.Current?.MainWindow;
                if (OknoGotoweNaDialog(glowne))
                    wlasciciel0 = glowne;
            }

            // domyslny is null for the OK-only dialogs.
            return ThemedMessageBox.Show(wlasciciel0, tytul, tresc, przyciski, domyslny, ikona);
        }
        catch (Exception)
        {
            // Okno DevExpress się nie pokazało — zwykły MessageBox.
            return MessageBox.Show(tresc, tytul, przyciski, ikona);
        }
    }

    /// <summary>
    /// Okno nadaje się na właściciela dialogu tylko wtedy, gdy jest
    /// załadowane, widoczne, ma niezerowy rozmiar i źródło prezentacji.
    /// </summary>
    internal static bool OknoGotoweNaDialog(Window? okno)
        => okno != null
           && okno.IsLoaded
           && okno.IsVisible
           && okno.ActualWidth > 0
           && okno.ActualHeight > 0
           && System.Windows.PresentationSource.FromVisual(okno) != null;

    private static string NazwaAplikacji()
    {
        // Tytuł głównego okna, a gdy go brak — nazwa stała.
        try
        {
            // Reading MainWindow off the UI thread throws, and that exception is swallowed.
            if (Application.Current?.MainWindow is { } okno && !string.IsNullOrWhiteSpace(okno.Title))
                return okno.Title;
        }
        catch (Exception) { }
        // Fixed fallback used when there is no main window or its title is blank.
        return "Faktura VAT 2027";
    }

    /// <summary>
    /// Information and any other icon map to INFO.
    /// </summary>
    private static string OpisIkony(MessageBoxImage ikona) => ikona switch
    {
        MessageBoxImage.Error => "BLAD",
        MessageBoxImage.Warning => "OSTRZEZENIE",
        MessageBoxImage.Question => "PYTANIE",
        _ => "INFO",
    };
}
