using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core;

namespace Desktop2.Views.Common;

/// <summary>
/// Pomocnicze funkcje do akceleratorów (skrótów z literą poprzedzoną '_'):
/// podkreślanie litery, budowanie captionów z ukrytym AccessText oraz odczyt litery skrótu.
/// </summary>
public static class AkceleratorHelper
{
    /// <summary>
    /// Wypełnia TextBlock tekstem, w którym litera za pierwszym '_' jest podkreślona.
    /// Gdy brak '_' (lub '_' jest ostatnim znakiem), wyświetla tekst bez znaków '_'.
    /// </summary>
    public static void PodkreslLitere(TextBlock tb, string tekst)
    {
        if (tb is null) return;
        tb.Inlines.Clear();
        tekst ??= string.Empty;
        int poz = tekst.IndexOf('_');
        // A trailing '_' has no letter after it to underline, so this path is taken. Replace then
        // removes every '_', not just the first: "Zapisz_" shows as "Zapisz".
        if (poz < 0 || poz >= tekst.Length - 1)
        {
            tb.Inlines.Add(new Run(tekst.Replace("_", string.Empty)));
            return;
        }
        if (poz > 0) tb.Inlines.Add(new Run(tekst.Substring(0, poz)));
        // Only the first '_' is treated as the marker; later underscores stay visible. For
        // example, "Za_pis_z" gives "Za", an underlined "p", then "is_z".
        tb.Inlines.Add(new Run(tekst[poz + 1].ToString()) { TextDecorations = TextDecorations.Underline });
        if (poz + 2 < tekst.Length) tb.Inlines.Add(new Run(tekst.Substring(poz + 2)));
    }

    /// <summary>
    /// Caption przycisku akceptującego dialog: pogrubiony, z podkreśloną pierwszą literą.
    /// </summary>
    public static object CaptionAkceptacji(string caption)
    {
        return ZbudujCaption(caption, mnemonicIndex: 0, iconPackUri: null, pogrubiony: true);
    }

    /// <summary>
    /// Buduje caption: opcjonalna ikona + tekst z podkreśloną literą o indeksie
    /// <paramref name="mnemonicIndex"/> + niewidoczny AccessText rejestrujący tę literę jako skrót.
    /// Przy indeksie spoza tekstu zwraca sam tekst bez akceleratora.
    /// </summary>
    public static object ZbudujCaption(string caption, int mnemonicIndex, string iconPackUri = null, bool pogrubiony = false)
    {
        var panel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        if (iconPackUri != null)
        {
            panel.Children.Add(new Image
            {
                Width = 16,
                Height = 16,
                Margin = new Thickness(0, 0, 5, 0),
                Source = new BitmapImage(new Uri(iconPackUri, UriKind.RelativeOrAbsolute))
            });
        }
        var txt = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        if (pogrubiony) txt.FontWeight = FontWeights.Bold;
        caption ??= string.Empty;
        // The index counts positions in a caption that has no '_' marker. An empty caption or an
        // out-of-range index yields plain text, and no access key is registered.
        if (mnemonicIndex < 0 || mnemonicIndex >= caption.Length)
        {
            txt.Inlines.Add(new Run(caption));
            panel.Children.Add(txt);
            return panel;
        }
        if (mnemonicIndex > 0) txt.Inlines.Add(new Run(caption.Substring(0, mnemonicIndex)));
        txt.Inlines.Add(new Underline(new Run(caption.Substring(mnemonicIndex, 1))));
        if (mnemonicIndex + 1 < caption.Length) txt.Inlines.Add(new Run(caption.Substring(mnemonicIndex + 1)));
        panel.Children.Add(txt);
        // Niewidoczny AccessText za tekstem, żeby WPF zarejestrował skrót
        panel.Children.Add(new AccessText
        {
            Text = "_" + caption.Substring(mnemonicIndex, 1),
            Width = 0,
            Opacity = 0
        });
        return panel;
    }

    /// <summary>
    /// Buduje element z przezroczystym AccessText (rejestruje skrót z '_' w tekście)
    /// nałożonym na widoczny TextBlock z podkreśloną literą skrótu.
    /// </summary>
    public static System.Windows.UIElement ZbudujAccessText(string tekst, bool pogrubiony = false)
    {
        tekst ??= string.Empty;
        var panel = new Grid { VerticalAlignment = VerticalAlignment.Center };
        // Both children share a single Grid cell, so the TextBlock added later is drawn over this
        // AccessText. The AccessText receives the raw text so that its '_' defines the key.
        panel.Children.Add(new AccessText { Text = tekst, Foreground = Brushes.Transparent, VerticalAlignment = VerticalAlignment.Center });
        var txt = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
        if (pogrubiony) txt.FontWeight = FontWeights.Bold;
        PodkreslLitere(txt, tekst);
        panel.Children.Add(txt);
        return panel;
    }

    /// <summary>
    /// Wstawia '_' przed pierwszym wystąpieniem litery <paramref name="litera"/> (lub jej małej wersji).
    /// Gdy litery nie ma, wstawia '_' na początku tekstu.
    /// </summary>
    public static string WstawAkcelerator(string tekst, char litera)
    {
        // A null or empty text is returned unchanged, without a marker.
        if (string.IsNullOrEmpty(tekst)) return tekst;
        int poz = tekst.IndexOf(litera);
        // This falls back to lowercase only. For example, ("Zapisz", 'P') gives "Za_pisz", but an
        // uppercase letter in the text never matches a lowercase argument.
        if (poz < 0) poz = tekst.IndexOf(char.ToLowerInvariant(litera));
        // The text is not checked for an existing '_', so a second marker can be added.
        if (poz < 0) return "_" + tekst;
        return tekst.Substring(0, poz) + "_" + tekst.Substring(poz);
    }

    /// <summary>
    /// Zwraca Key litery za pierwszym '_' w tekście. Zwraca null, gdy brak '_'
    /// lub znak nie jest literą A-Z.
    /// </summary>
    public static Key? LiteraAkceleratora(string tekst)
    {
        if (string.IsNullOrEmpty(tekst)) return null;
        int poz = tekst.IndexOf('_');
        if (poz < 0 || poz >= tekst.Length - 1) return null;
        char c = char.ToUpperInvariant(tekst[poz + 1]);
        // Only ASCII A–Z map to a key. Digits and letters such as 'Ł' give null.
        if (c is < 'A' or > 'Z') return null;
        // This relies on Key.A to Key.Z being consecutive in the enum: 'D' gives Key.A + 3, which
        // is Key.D.
        return (Key)((int)Key.A + (c - 'A'));
    }
}
