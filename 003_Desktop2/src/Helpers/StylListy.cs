using System;
using System.Windows;
using System.Windows.Media;

namespace Desktop2.Helpers;

// PERSONALIZACJA TABELI: Centralny rejestr wyglądu wszystkich list danych programu.
//
// Wszystkie listy (GridControl) używają kluczy zasobów zdefiniowanych w App.xaml
// (sekcja "TABELE") zamiast wpisanego raz na sztywno stylu w każdym widoku.
// Dzięki temu zmiana wyglądu tabel to zmiana wartości w JEDNYM miejscu:
//  - wybranie wariantu w Opcje → Wygląd okna (referencja StylListy)
//
// Przypisany przez Zastosuj(...) styl nadpisuje wartości domyślne znajdujące się
// w App.xaml.
public static class StylListy
{
    // Klucze zasobów wykorzystywane przez listy (App.xaml, sekcja "TABELE")
    public const string KluczAlternacja = "StylListyAlternacja";
    public const string KluczTloNaprzemienne = "StylListyTloNaprzemienne";
    public const string KluczLiniePoziome = "StylListyLiniePoziome";
    public const string KluczLiniePionowe = "StylListyLiniePionowe";
    public const string KluczWysokoscWiersza = "StylListyWysokoscWiersza";
    public const string KluczWysokoscNaglowka = "StylListyWysokoscNaglowka";
    public const string KluczWskaznikWiersza = "StylListyWskaznikWiersza";
    public const string KluczStylNaglowka = "StylListyStylNaglowka";
    public const string KluczStylTekstuNaglowka = "StylListyStylTekstuNaglowka";
    public const string KluczStylWiersza = "StylListyStylWiersza";

    // Nazwy wariantów prezentowane w Referencja StylListy (Opcje → Wygląd okna)
    public const string WariantDomyslny = "Domyślny (motyw)";
    public const string WariantNaprzemienne = "Naprzemienne wiersze";
    public const string WariantKompaktowy = "Kompaktowy";
    public const string WariantNaglowek = "Wyrazisty nagłówek";
    public const string WariantZaznaczenie = "Kolorowe zaznaczenie";
    public const string WariantSiatka = "Siatka (jak Excel)";
    public const string WariantKlasyczny = "Klasyczny (białe nagłówki)";

    // Domyślny wygląd tabel programu to naprzemienne wiersze. Użytkownik może
    // wybrać inny wariant w Opcje → Wygląd okna.
    public const string NazwaDomyslna = WariantNaprzemienne;

    private const string StylNaglowekWyrazisty = "StylListyNaglowekWyrazisty";
    private const string StylNaglowekSiatka = "StylListyNaglowekSiatka";
    private const string StylNaglowekBialy = "StylListyNaglowekBialy";
    private const string StylTekstNaglowkaMocny = "StylListyTekstNaglowkaMocny";
    private const string StylTekstNaglowkaSzary = "StylListyTekstNaglowkaSzary";
    private const string StylWierszZaznaczenie = "StylListyWierszZaznaczenie";
    private const string StylWierszNiebieski = "StylListyWierszNiebieski";

    // Zgłaszane po zmianie stylu
    public static event Action? StylZmieniony;

    /// <summary>Lista nazw wszystkich gotowych wariantów stylu.</summary>
    public static string[] Warianty()
    {
        // Each name must equal a case label in Zastosuj(string). A name with no matching case gets
        // the theme look.
        return new[]
        {
            WariantDomyslny,
            WariantNaprzemienne,
            WariantKompaktowy,
            WariantNaglowek,
            WariantZaznaczenie,
            WariantSiatka,
            WariantKlasyczny,
        };
    }

    /// <summary>Stosuje styl zapamiętany w ustawieniach użytkownika (wywoływane przy starcie programu).</summary>
    public static void Zastosuj()
    {
        // Any error while reading the saved setting is swallowed, so startup carries on with the
        // resources already in App.xaml.
        try { Zastosuj(Desktop2.Properties.Settings.Default.StylListy); }
        catch { }
    }
    public static void Zastosuj(string nazwa)
    {
        Application? app = Application.Current;
        // Without a running Application there is no resource dictionary to write to. Nothing is
        // changed and StylZmieniony is not raised.
        if (app == null) return;

        try
        {
            // An empty or blank name gives alternating rows, not the theme look. An unknown name
            // matches no case and keeps the theme values below.
            if (string.IsNullOrWhiteSpace(nazwa)) nazwa = NazwaDomyslna;

            // Wartości domyślne = wygląd motywu
            int alternacja = 0;
            Brush tloNaprzemienne = Brushes.Transparent;
            bool liniePoziome = true;
            bool liniePionowe = false;
            bool markerWiersza = false;
            double wysokoscWiersza = 0;   // 0 = motyw
            double wysokoscNaglowka = 0;  // 0 = motyw
            object? naglowek = null;
            object? tekstNaglowka = null;
            object? wiersz = null;

            switch (nazwa)
            {
                case WariantNaprzemienne: // = NazwaDomyslna
                    alternacja = 2;
                    tloNaprzemienne = KoloryMotywu.TloNaprzemienneListy();
                    liniePionowe = true;
                    break;

                case WariantKompaktowy:
                    wysokoscWiersza = 20;
                    wysokoscNaglowka = 22;
                    liniePionowe = true;
                    break;

                case WariantNaglowek:
                    // Zasob returns null when the key is not found, so a missing style leaves the
                    // theme header in place.
                    naglowek = Zasob(StylNaglowekWyrazisty);
                    tekstNaglowka = Zasob(StylTekstNaglowkaMocny);
                    wysokoscNaglowka = 30;
                    break;

                case WariantZaznaczenie:
                    wiersz = Zasob(StylWierszZaznaczenie);
                    wysokoscWiersza = 26;
                    break;

                case WariantSiatka:
                    naglowek = Zasob(StylNaglowekSiatka);
                    liniePionowe = true;
                    markerWiersza = true;
                    break;

                case WariantKlasyczny:
                    alternacja = 2;
                    tloNaprzemienne = KoloryMotywu.TloNaprzemienneListyKlasyczne();
                    naglowek = Zasob(StylNaglowekBialy);
                    tekstNaglowka = Zasob(StylTekstNaglowkaSzary);
                    wiersz = Zasob(StylWierszNiebieski);
                    // Classic is the only variant that turns off horizontal lines as well as
                    // vertical ones.
                    liniePoziome = false;
                    liniePionowe = false;
                    wysokoscWiersza = 22;
                    break;
            }

            // All ten keys are written on every call, including nulls and zeros. Otherwise a value
            // set by the previous variant would survive a switch to a variant that does not set
            // it.
            app.Resources[KluczAlternacja] = alternacja;
            app.Resources[KluczTloNaprzemienne] = tloNaprzemienne;
            app.Resources[KluczLiniePoziome] = liniePoziome;
            app.Resources[KluczLiniePionowe] = liniePionowe;
            app.Resources[KluczWskaznikWiersza] = markerWiersza;
            app.Resources[KluczWysokoscWiersza] = wysokoscWiersza;
            app.Resources[KluczWysokoscNaglowka] = wysokoscNaglowka;
            app.Resources[KluczStylNaglowka] = naglowek;
            app.Resources[KluczStylTekstuNaglowka] = tekstNaglowka;
            app.Resources[KluczStylWiersza] = wiersz;

            // Raised only after every key is written. An exception from a handler is swallowed by
            // the catch below, like any other failure here.
            StylZmieniony?.Invoke();
        }
        catch { }
    }

    /// <summary>
    /// TryFindResource searches the application resources and returns null instead of throwing when
    /// the key is absent.
    /// </summary>
    private static object? Zasob(string klucz)
    {
        Application? app = Application.Current;
        return app?.TryFindResource(klucz);
    }
}
