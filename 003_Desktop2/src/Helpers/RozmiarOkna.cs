using System;
using System.Windows;
using System.Windows.Threading;
using Desktop2.Views;

namespace Desktop2.Helpers;

// Standardowe rozmiary okien: duże listy, edytor dokumentu i mały edytor – każdy względem
// rozmiaru danego ekranu (75–90% przestrzeni roboczej, limity "wygodne", nie rozciągaj
// się w nieskończoność).
public static class RozmiarOkna
{
    /// <summary>
    /// Each size is the smaller of a fixed cap and a share of the work area. A 1920-wide area gives
    /// min(1280, 1440) = 1280, and a 1366-wide one gives 1024.5. The values are read again on each
    /// access.
    /// </summary>
    public static double DuzeSzerokosc  => Math.Min(1280, SystemParameters.WorkArea.Width * 0.75);
    public static double DuzeWysokosc   => Math.Min(820,  SystemParameters.WorkArea.Height * 0.85);

    public static double EdytorSzerokosc => Math.Min(1000, SystemParameters.WorkArea.Width * 0.9);
    public static double EdytorWysokosc  => Math.Min(700,  SystemParameters.WorkArea.Height * 0.85);

    public static double DokumentSzerokosc => Math.Min(1600, SystemParameters.WorkArea.Width * 0.9);
    public static double DokumentWysokosc  => Math.Min(1000, SystemParameters.WorkArea.Height * 0.9);

    public static double MalyEdytorSzerokosc => Math.Min(620, SystemParameters.WorkArea.Width * 0.9);
    public static double MalyEdytorWysokosc  => Math.Min(520, SystemParameters.WorkArea.Height * 0.9);

    // Okno drukowania dowodu kasowego.
    public static double DokKasowyWysokosc => Math.Min(880, SystemParameters.WorkArea.Height * 0.9);
    public static double DokKasowySzerokosc => Math.Min(1040, SystemParameters.WorkArea.Width * 0.9);

    // Wariant dwukolumnowy drukowania dowodu kasowego – niższe okno.
    public static double DokKasowyWysokosc2Kolumny => Math.Min(540, SystemParameters.WorkArea.Height * 0.9);

    // Edytor Szablonu E-mail.
    public static double SzablonEmailSzerokosc => Math.Min(1150, SystemParameters.WorkArea.Width * 0.9);
    public static double SzablonEmailWysokosc => Math.Min(700, SystemParameters.WorkArea.Height * 0.9);

    // Karta kontrahenta.
    public static double KontrahentSzerokosc => Math.Min(1180, SystemParameters.WorkArea.Width * 0.9);
    public static double KontrahentWysokosc  => Math.Min(760,  SystemParameters.WorkArea.Height * 0.9);

    // Listy średnie (Raporty Strategiczne, Szablony Druków, Szablony E-mail):
    // niższy limit szerokości/wysokości niż duże listy.
    public static double SredniaListaSzerokosc  => Math.Min(1200, SystemParameters.WorkArea.Width * 0.9);
    public static double SredniaListaWysokosc   => Math.Min(860,  SystemParameters.WorkArea.Height * 0.9);
    /// <summary>
    /// Minimum sizes use the same rule with lower caps than the default medium-list size.
    /// </summary>
    public static double SredniaListaMinSzerokosc => Math.Min(1100, SystemParameters.WorkArea.Width * 0.9);
    public static double SredniaListaMinWysokosc  => Math.Min(780,  SystemParameters.WorkArea.Height * 0.9);

    // Ustawia rozmiar okna i wyśrodkowuje je na ekranie. Nie rusza okna głównego.
    public static void PowiekszOsobneOkno(FrameworkElement widok, double szerokosc, double wysokosc)
    {
        Window? okno = Window.GetWindow(widok);
        if (okno == null || OknaHelper.CzyOknoGlowne(okno)) return;
        okno.Width = szerokosc;
        okno.Height = wysokosc;
        var obszar = SystemParameters.WorkArea;
        // Centered in SystemParameters.WorkArea, the work area of the primary display. A size
        // larger than that area puts the window above or left of its edge.
        okno.Left = obszar.Left + (obszar.Width - szerokosc) / 2;
        okno.Top = obszar.Top + (obszar.Height - wysokosc) / 2;
    }

    // Dopasowuje okno do wygodnej małej wielkości (domyślnie rozmiar małego edytora):
    // oznacza je w PersystencjaOkien, a z Dispatchera przywraca normalny stan,
    // ustawia wymiary i wyśrodkowuje. Nie rusza okna głównego.
    public static void DopasujMaleOkno(FrameworkElement widok, double? wysokosc = null, double? szerokosc = null)
    {
        Window? okno = Window.GetWindow(widok);
        if (okno == null || OknaHelper.CzyOknoGlowne(okno)) return;
        double wys = wysokosc ?? MalyEdytorWysokosc;
        double szer = szerokosc ?? MalyEdytorSzerokosc;
        // The flag is set at once; the resize is queued at ApplicationIdle, after pending
        // higher-priority dispatcher work, so sizes applied earlier while loading are overridden.
        PersystencjaOkien.SetPodpieto(okno, true);
        okno.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
        {
            // Checked again because the window's state can change before the queued call runs.
            if (OknaHelper.CzyOknoGlowne(okno)) return;
            // The state is set to Normal first, so the size and position apply to the visible
            // window and not only to its restore bounds.
            okno.WindowState = WindowState.Normal;
            okno.Width = szer;
            okno.Height = wys;
            var obszar = SystemParameters.WorkArea;
            okno.Left = obszar.Left + (obszar.Width - szer) / 2;
            okno.Top = obszar.Top + (obszar.Height - wys) / 2;
        }));
    }
}
