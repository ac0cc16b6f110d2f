using System;
using System.Drawing;
using System.IO;

namespace Desktop2.Reports;

/// <summary>Pomocnicze przeliczenia wymiaru logo dla podglądu i wydruku.</summary>
public static class LogoSkala
{
    /// <summary>Rozdzielczość podatnika to łańcuch z ComboBoxa: "72 dpi", "150 dpi",
    /// "200 dpi", "300 dpi", "600 dpi" lub procent "10 %".."300 %". Dla wartości
    /// nieznanej zwraca 1.0. Zwracany współczynnik jest bez dodatkowego powiększenia
    /// ekranowego.</summary>
    public static float WspolczynnikDpi(string? resolutionText)
    {
        // Input is trimmed and lowercased, so " 300 DPI " matches "300 dpi". Null or blank gives
        // 0.32, unlike other unknown text, which gives 1.0. Bare numbers "0" to "15" have their
        // own factors.
        return (resolutionText ?? string.Empty).Trim().ToLowerInvariant() switch
        {
            "" => 0.32f,
            "72 dpi" => 1.0f,
            "150 dpi" => 0.64f,
            "200 dpi" => 0.48f,
            "300 dpi" => 0.32f,
            "600 dpi" => 0.16f,
            "10 %" => 0.15f,
            "20 %" => 0.20f,
            "30 %" => 0.30f,
            "50 %" => 0.50f,
            "80 %" => 0.80f,
            "100 %" => 1.00f,
            "130 %" => 1.30f,
            "150 %" => 1.50f,
            "200 %" => 2.00f,
            "250 %" => 2.50f,
            "300 %" => 3.00f,
            "0" => 1.0f,
            "1" => 0.32f,
            "2" => 0.16f,
            "3" => 0.1f,
            "4" => 0.15f,
            "5" => 0.2f,
            "6" => 0.3f,
            "7" => 0.5f,
            "8" => 0.8f,
            "9" => 1.0f,
            "10" => 1.3f,
            "11" => 1.5f,
            "12" => 1.8f,
            "13" => 2.0f,
            "14" => 2.5f,
            "15" => 3.0f,
            _ => 1.0f,
        };
    }

    /// <summary>Wymiar obrazu przeskalowany współczynnikiem rozdzielczości (paleta
    /// 72–600 dpi lub 10–300 %), ograniczony do podanego pola. Zwraca (0,0) gdy
    /// obrazu nie ma lub nie da się go odczytać.</summary>
    public static (double Szer, double Wys) RozmiarPodgladu(byte[]? logo, string? resolutionText, double maxW, double maxH)
    {
        if (logo == null || logo.Length == 0)
            return (0, 0);
        try
        {
            using var ms = new MemoryStream(logo);
            using var img = Image.FromStream(ms);
            float scale = WspolczynnikDpi(resolutionText);
            // Unlike the printed logo, no 1.25/1.2 factor is applied here.
            double w = img.Width * scale;
            double h = img.Height * scale;
            double ratio = img.Height > 0 ? (double)img.Width / img.Height : 1;
            // Ograniczenie do pola (proporcje zachowane)
            if (w > maxW) { w = maxW; h = ratio > 0 ? w / ratio : h; }
            if (h > maxH) { h = maxH; w = h * ratio; }
            // A floor of 1 keeps a readable but tiny image from returning (0,0), which means "no
            // image".
            return (Math.Max(1, w), Math.Max(1, h));
        }
        catch
        {
            return (0, 0);
        }
    }
}
