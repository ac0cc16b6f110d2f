/*
 * Checks typed numbers (NIP, REGON, PESEL, card, account, ISBN, ISSN, ISMN and EAN) and queries
 * the VAT white list. Each Numer* property has an On*Changed handler that the DevExpress POCO
 * proxy calls after the value changes. The handler passes the value, a Walidatory method and a
 * label to Sprawdz, which sets that number's Blad/Ok pair and the shared Opis and BladOpis texts.
 * SprawdzWykaz runs the white-list lookup on a worker thread and shows its text in WynikWykazu,
 * and it can run only while WykazNIP is not blank.
 */
using System;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Threading.Tasks;

namespace Desktop2.ViewModels;

[POCOViewModel]
public class WeryfikatorViewModel : ViewModelBase
{
    public const string OPIS_POWITALNY = "Weryfikator to podręczne narzędzie do szybkiego sprawdzania poprawności najczęściej używanych danych.";

    // Numery do weryfikacji
    public virtual string NumerNIP { get; set; }
    public virtual string NumerREGON { get; set; }
    public virtual string NumerPESEL { get; set; }
    public virtual string NumerKarty { get; set; }
    public virtual string NumerKonta { get; set; }
    public virtual string NumerISBN { get; set; }
    public virtual string NumerISSN { get; set; }
    public virtual string NumerISMN { get; set; }
    public virtual string NumerEAN18 { get; set; }
    public virtual string NumerEAN8 { get; set; }
    public virtual string NumerEAN13 { get; set; }

    // Wyniki weryfikacji (Blad* = błąd walidacji, Ok* = numer poprawny)
    public virtual bool BladNIP { get; set; }
    public virtual bool OkNIP { get; set; }
    public virtual bool BladREGON { get; set; }
    public virtual bool OkREGON { get; set; }
    public virtual bool BladPESEL { get; set; }
    public virtual bool OkPESEL { get; set; }
    public virtual bool BladKarty { get; set; }
    public virtual bool OkKarty { get; set; }
    public virtual bool BladKonta { get; set; }
    public virtual bool OkKonta { get; set; }
    public virtual bool BladISBN { get; set; }
    public virtual bool OkISBN { get; set; }
    public virtual bool BladISSN { get; set; }
    public virtual bool OkISSN { get; set; }
    public virtual bool BladISMN { get; set; }
    public virtual bool OkISMN { get; set; }
    public virtual bool BladEAN18 { get; set; }
    public virtual bool OkEAN18 { get; set; }
    public virtual bool BladEAN8 { get; set; }
    public virtual bool OkEAN8 { get; set; }
    public virtual bool BladEAN13 { get; set; }
    public virtual bool OkEAN13 { get; set; }

    // Komunikaty
    public virtual string BladOpis { get; set; }
    public virtual string Opis { get; set; }

    public WeryfikatorViewModel()
    {
        // Opis starts with the welcome text and is overwritten by the last check.
        Opis = OPIS_POWITALNY;
    }

    // Wspólna obsługa weryfikacji: wartość → walidacja → ustawienie wyników
    private void Sprawdz(string wartosc, Func<string, bool> walidator, string nazwa,
        Action<bool> ustawBlad, Action<bool> ustawOk)
    {
        // A blank entry clears both flags, so neither marker shows, and it leaves Opis and
        // BladOpis as they were.
        if (string.IsNullOrWhiteSpace(wartosc))
        {
            ustawBlad(false);
            ustawOk(false);
            return;
        }

        bool poprawny = walidator(wartosc);
        // Once a non-blank value has been checked, Blad and Ok are always opposite.
        ustawBlad(!poprawny);
        ustawOk(poprawny);

        if (poprawny)
        {
            // Opis and BladOpis are shared by all numbers, so they describe whichever number
            // changed last.
            Opis = "Ten numer jest formalnie poprawny";
            BladOpis = "";
        }
        else
        {
            // The label is inserted into the message; for example, "konta" gives "Niepoprawny
            // numer konta !".
            Opis = $"Niepoprawny numer {nazwa} !";
            BladOpis = Opis;
        }
    }

    #region Obsługa zmian numerów

    /// <summary>
    /// This follows the POCO convention of naming a handler On plus the property name plus Changed,
    /// so no explicit wiring is needed.
    /// </summary>
    protected void OnNumerNIPChanged() => Sprawdz(
        NumerNIP, Helpers.Walidatory.Nip, "NIP",
        v => BladNIP = v, v => OkNIP = v);

    protected void OnNumerREGONChanged() => Sprawdz(
        NumerREGON, Helpers.Walidatory.Regon, "REGON",
        v => BladREGON = v, v => OkREGON = v);

    protected void OnNumerPESELChanged() => Sprawdz(
        NumerPESEL, Helpers.Walidatory.Pesel, "PESEL",
        v => BladPESEL = v, v => OkPESEL = v);

    protected void OnNumerKartyChanged() => Sprawdz(
        NumerKarty, Helpers.Walidatory.Karta, "karty płatniczej",
        v => BladKarty = v, v => OkKarty = v);

    protected void OnNumerKontaChanged() => Sprawdz(
        NumerKonta, Helpers.Walidatory.Konto, "konta",
        v => BladKonta = v, v => OkKonta = v);

    protected void OnNumerISBNChanged() => Sprawdz(
        NumerISBN, Helpers.Walidatory.Isbn, "ISBN",
        v => BladISBN = v, v => OkISBN = v);

    protected void OnNumerISSNChanged() => Sprawdz(
        NumerISSN, Helpers.Walidatory.Issn, "ISSN",
        v => BladISSN = v, v => OkISSN = v);

    protected void OnNumerISMNChanged() => Sprawdz(
        NumerISMN, Helpers.Walidatory.Ismn, "ISMN",
        v => BladISMN = v, v => OkISMN = v);

    protected void OnNumerEAN18Changed() => Sprawdz(
        NumerEAN18, Helpers.Walidatory.Ean18, "EAN18",
        v => BladEAN18 = v, v => OkEAN18 = v);

    protected void OnNumerEAN8Changed() => Sprawdz(
        NumerEAN8, Helpers.Walidatory.Ean8, "EAN8",
        v => BladEAN8 = v, v => OkEAN8 = v);

    protected void OnNumerEAN13Changed() => Sprawdz(
        NumerEAN13, Helpers.Walidatory.Ean13, "EAN13",
        v => BladEAN13 = v, v => OkEAN13 = v);

    #endregion

    #region Biała lista VAT (wykaz MF)

    public virtual string WykazNIP { get; set; }
    public virtual string WykazRachunek { get; set; }
    public virtual string WynikWykazu { get; set; }

    public async void SprawdzWykaz()
    {
        // The inputs are copied first, so edits made while the request runs do not affect it.
        var nip = WykazNIP;
        var rachunek = WykazRachunek;
        WynikWykazu = "Sprawdzam w wykazie MF...";
        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        try
        {
            // The service calls run off the UI thread. After the await, execution returns to the
            // WPF context, so the property is set on the UI thread.
            WynikWykazu = await Task.Run(() =>
            {
                // With no account given, only the VAT status for the NIP is checked; otherwise the
                // NIP and account are checked together.
                var w = string.IsNullOrWhiteSpace(rachunek)
                    ? BialaListaService.SprawdzStatusVat(nip)
                    : BialaListaService.SprawdzRachunek(nip, rachunek);
                // A non-empty Blad takes precedence over Komunikat.
                return string.IsNullOrEmpty(w.Blad) ? w.Komunikat : w.Blad;
            });
        }
        catch (Exception ex)
        {
            // Network or service exceptions become a message instead of escaping the async void
            // method.
            WynikWykazu = "Błąd połączenia z serwisem MF: " + ex.Message;
        }
        finally
        {
            // This runs on every path, so the wait cursor is cleared even after a failure.
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
    }

    /// <summary>
    /// This is the CanExecute check for the generated SprawdzWykaz command.
    /// </summary>
    public bool CanSprawdzWykaz() => !string.IsNullOrWhiteSpace(WykazNIP);

    /// <summary>
    /// Re-queries CanSprawdzWykaz so the command becomes enabled as soon as a NIP is typed.
    /// </summary>
    protected void OnWykazNIPChanged() => this.RaiseCanExecuteChanged(x => x.SprawdzWykaz());

    #endregion
}
