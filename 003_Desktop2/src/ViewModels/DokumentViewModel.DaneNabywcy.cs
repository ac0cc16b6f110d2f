/*
 * Backs a document editing form. CsvImportPozycje reads a semicolon-separated file and turns each
 * line into a document item, reusing or creating products and falling back to default units and
 * VAT rates. The On…Changed handlers copy the buyer fields shown in the form into the entity
 * unless _wypelnianiePolNabywcy is set. A group and a first letter filter one buyer list, which is
 * rebuilt whenever either filter changes. The remaining helpers work out the header and tab
 * titles, the quick mode flags and whether the bank account is shown, cleared or filled from the
 * dictionary, all based on the current Entity and UnitOfWork.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Microsoft.Win32;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;

namespace Desktop2.ViewModels;

public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
{
    public CollectionViewModel<PozycjaDokumentu, int, IFakturaDBContextUnitOfWork> DokumentPozycjeDokumentuDetails
    {
        get
        {
            // The lambdas name this property, the document's item collection, the key that ties an
            // item to its document, and how a new item's DokumentID is set to this document's key.
            return GetDetailsCollectionViewModel(
                x => x.DokumentPozycjeDokumentuDetails,
                x => x.PozycjeDokumentu,
                x => x.DokumentID,
                (x, key) => x.DokumentID = key);
        }
    }

    /// <summary>
    /// Imports items from a CSV file and adds them to the document without saving. Each line is
    /// checked on its own and counted as added or skipped, and the refresh and summary steps at the
    /// end run only if at least one item was added.
    /// </summary>
    public virtual void ImportPozycjeCsv()
    {
        if (Entity is null) return;

        var dialog = new OpenFileDialog
        {
            Filter = "Plik CSV (*.csv;*.txt)|*.csv;*.txt|Wszystkie pliki (*.*)|*.*",
            Title = "Importuj pozycje z pliku CSV",
            CheckFileExists = true
        };
        if (dialog.ShowDialog() != true) return;

        string[] linie;
        try
        {
            linie = File.ReadAllLines(dialog.FileName, Encoding.GetEncoding("windows-1250"));
        }
        catch (Exception ex)
        {
            // A read error shows the exception text and stops the import before anything is
            // changed.
            MessageBoxService.ShowMessage(
                string.Format(Desktop2.Properties.Resources.Dokument_CsvImportBladOdczytu, ex.Message),
                Desktop2.Properties.Resources.Dokument_CsvImportTytul,
                MessageButton.OK,
                MessageIcon.Error);
            return;
        }

        // Domyślna jednostka miary i stawka VAT
        var defaultJM = UnitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? UnitOfWork.JednostkiMiary.FirstOrDefault();
        // The default rate is the one named "23%", or else the one with the highest Wartosc. If a
        // dictionary is empty the default is null, and lines that would need it are skipped.
        var defaultStawka = UnitOfWork.StawkiVAT.FirstOrDefault(s => s.Name == "23%")
                            ?? UnitOfWork.StawkiVAT.OrderByDescending(s => s.Wartosc).FirstOrDefault();

        int dodano = 0, pominieto = 0;
        // Format: nazwa;jednostka;ilosc;cenaNetto;stawkaVat(opcjonalnie)
        // Pierwsza linia traktowana jako nagłówek, jeśli zawiera "nazwa" oraz "ilosc" lub "ilość"
        int lineNo = 0;
        foreach (var surowa in linie)
        {
            lineNo++;
            var linia = (surowa ?? string.Empty).Trim();
            if (linia.Length == 0) continue;
            // Only the first line of the file is tested as a header, and blank lines still count
            // toward lineNo.
            if (lineNo == 1 && linia.ToLowerInvariant().Contains("nazwa") && (linia.ToLowerInvariant().Contains("ilosc") || linia.ToLowerInvariant().Contains("ilość"))) continue;

            var pola = linia.Split(';');
            // A line whose first field is blank is counted as skipped.
            if (pola.Length < 1 || string.IsNullOrWhiteSpace(pola[0])) { pominieto++; continue; }

            string nazwa = pola[0].Trim();
            string jmNazwa = pola.Length > 1 ? pola[1].Trim() : string.Empty;
            // A missing or unreadable quantity becomes 1, and so does zero or a negative value.
            // For example "Bolt;szt;-2;1,50" gives quantity 1, net price 1.50 and, with no fifth
            // field, the default VAT rate.
            decimal ilosc = pola.Length > 2 ? ParseDecimal(pola[2], 1m) : 1m;
            decimal cenaNetto = pola.Length > 3 ? ParseDecimal(pola[3], 0m) : 0m;
            // -1 means the fifth field gave no number. For "23%" ParseDecimal fails because of the
            // percent sign, so the rate is looked up by name below.
            double stawkaVat = pola.Length > 4 ? (double)ParseDecimal(pola[4], -1m) : -1d;
            if (ilosc <= 0) ilosc = 1;

            // Szukaj w słowniku jednostek miary (po nazwie)
            var jednostka = string.IsNullOrWhiteSpace(jmNazwa) ? null : UnitOfWork.JednostkiMiary.FirstOrDefault(x => x.Name == jmNazwa);
            jednostka ??= defaultJM;
            // The unit is matched by exact name, with defaultJM as the fallback. Without any unit
            // the line is skipped.
            if (jednostka is null) { pominieto++; continue; }

            // Szukaj w słowniku stawek VAT (po wartości lub po nazwie np. "23%")
            StawkaVAT? stawka = null;
            if (stawkaVat >= 0)
                stawka = UnitOfWork.StawkiVAT.FirstOrDefault(x => Math.Abs(x.Wartosc - stawkaVat) < 0.001);
            if (stawka is null && pola.Length > 4 && !string.IsNullOrWhiteSpace(pola[4]))
                stawka = UnitOfWork.StawkiVAT.FirstOrDefault(x => x.Name == pola[4].Trim());
            stawka ??= defaultStawka;
            if (stawka is null) { pominieto++; continue; }

            // Szukaj istniejącego towaru po nazwie, inaczej utwórz nowy i dodaj go do słownika
            var towar = UnitOfWork.Towary.FirstOrDefault(x => x.Name == nazwa)
                        ?? Entity.PozycjeDokumentu.Select(p => p.Towar).FirstOrDefault(t => t is not null && t.Name == nazwa);
            if (towar is null)
            {
                // Only a new product takes its unit, rate and prices from the CSV line. An
                // existing product keeps its own values, while the item below still uses the CSV
                // price.
                towar = UnitOfWork.Towary.Create(true);
                towar.Name = nazwa;
                towar.JednostkaMiaryID = jednostka.JednostkaMiaryID;
                towar.StawkaVATID = stawka.StawkaVATID;
                towar.CenaNettoA = cenaNetto;
                towar.CenaBruttoA = Calculations.WyliczBrutto(cenaNetto, stawka.Wartosc);
                UnitOfWork.Towary.Add(towar);
            }

            // The gross unit price is derived from the line's net price and the chosen rate. For
            // example, with net 10, quantity 3 and WyliczBrutto returning 12.30, the item gets 30
            // net, 36.90 gross and 6.90 VAT.
            var cenaBrutto = Calculations.WyliczBrutto(cenaNetto, stawka.Wartosc);
            var pozycja = UnitOfWork.PozycjeDokumentu.Create(true);
            // Both the foreign keys and the navigation objects are set, so the item carries its
            // product, unit and rate before it is saved.
            pozycja.TowarID = towar.TowarID;
            pozycja.Towar = towar;
            pozycja.NazwaPozycji = towar.Name;
            pozycja.JednostkaMiaryID = jednostka.JednostkaMiaryID;
            pozycja.JednostkaMiary = jednostka;
            pozycja.StawkaVATID = stawka.StawkaVATID;
            pozycja.StawkaVAT = stawka;
            pozycja.Ilosc = ilosc;
            // Imported items never carry a discount.
            pozycja.Rabat = 0;
            pozycja.CenaNetto = cenaNetto;
            pozycja.CenaBrutto = cenaBrutto;
            pozycja.WartoscNetto = cenaNetto * ilosc;
            pozycja.WartoscBrutto = cenaBrutto * ilosc;
            pozycja.KwotaVAT = (cenaBrutto - cenaNetto) * ilosc;
            // Dodaj do dokumentu — CollectionViewModel widzi je w Entity.PozycjeDokumentu
            Entity.PozycjeDokumentu.Add(pozycja);
            // The item is added to both Entity.PozycjeDokumentu and Pozycje.
            Pozycje.Add(pozycja);
            dodano++;
        }

        if (dodano == 0)
        {
            MessageBoxService.ShowMessage(
                Desktop2.Properties.Resources.Dokument_CsvImportBrakPozycji,
                Desktop2.Properties.Resources.Dokument_CsvImportTytul,
                MessageButton.OK,
                MessageIcon.Information);
            return;
        }

        // Notifications, navigation setup and the preview refresh happen once after the loop, not
        // once per item.
        this.RaisePropertyChanged(x => x.Entity);
        this.RaisePropertiesChanged();
        EnsureNavigationProperties();
        RefreshEmbeddedPreview(false);
        // The skipped count is added to the summary only when it is greater than zero.
        MessageBoxService.ShowMessage(
            string.Format(Desktop2.Properties.Resources.Dokument_CsvImportPodsumowanie, dodano) + (pominieto > 0 ? string.Format(Desktop2.Properties.Resources.Dokument_CsvImportPominieto, pominieto) : ""),
            Desktop2.Properties.Resources.Dokument_CsvImportTytul,
            MessageButton.OK,
            MessageIcon.Information);
    }

    // Parsuje liczbę zarówno z przecinkiem (Polska), jak i kropką (Invariant)
    private static decimal ParseDecimal(string value, decimal fallback)
    {
        // Spaces are removed and commas become dots before an invariant parse. For example "1
        // 234,50" gives 1234.50, while "1.234,50" becomes "1.234.50", fails and returns the
        // fallback.
        var v = (value ?? string.Empty).Trim();
        if (v.Length == 0) return fallback;
        v = v.Replace(" ", "").Replace(',', '.');
        if (decimal.TryParse(v, NumberStyles.Number, CultureInfo.InvariantCulture, out var r)) return r;
        return fallback;
    }

    /// <summary>
    /// DevExpress POCO calls these handlers when the matching virtual property changes. Each one
    /// copies the form value into the buyer field of the same kind, unless _wypelnianiePolNabywcy
    /// is set while the fields are being filled or there is no Entity.
    /// </summary>
    protected void OnNazwaFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.NazwaNabywcy = NazwaFirmy;
    }

    protected void OnAdresfirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.AdresNabywcy = Adresfirmy;
    }

    protected void OnNIPFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.NIPNabywcy = NIPFirmy;
    }

    protected void OnKodFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.KodNabywcy = KodFirmy;
    }

    protected void OnMiejscowoscFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.MiejscowoscNabywcy = MiejscowoscFirmy;
    }

    protected void OnRegonFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.RegonNabywcy = RegonFirmy;
    }

    protected void OnTelefonFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.TelefonNabywcy = TelefonFirmy;
    }

    protected void OnFaksFirmyChanged()
    {
        if (!_wypelnianiePolNabywcy && Entity is not null) Entity.FaksNabywcy = FaksFirmy;
    }

    public virtual bool IsQuickMode { get; set; } = false;
    /// <summary>
    /// In the code here QuickModeVisibility changes only through SetQuickMode, which keeps it in
    /// step with IsQuickMode.
    /// </summary>
    public virtual System.Windows.Visibility QuickModeVisibility { get; set; }
    public virtual System.Windows.Visibility KontoBankoweVisibility { get; set; }
    public virtual System.Windows.Visibility DaneWysylkiVisibility { get; set; }
    public virtual System.Windows.Visibility OfertaVisibility { get; set; }

    // Filtrowanie nabywcy w formularzu (grupy + zakres liter) — własna, niezależna lista.
    public ObservableCollection<string> KotrahentFiltrGrupy
    {
        get
        {
            // The list is built once and never rebuilt. The "(wszystkie)" entry comes first and
            // means no group filter, followed by group names in alphabetical order. If loading
            // fails, the list keeps whatever was added before the exception.
            if (_kotrahentFiltrGrupy == null)
            {
                _kotrahentFiltrGrupy = new ObservableCollection<string> { "(wszystkie)" };
                try
                {
                    foreach (var g in UnitOfWork.GrupyKotrahentow.OrderBy(x => x.Name)) _kotrahentFiltrGrupy.Add(g.Name);
                }
                catch { }
            }
            return _kotrahentFiltrGrupy;
        }
    }

    public virtual string KotrahentFiltrGrupa
    {
        get => _kotrahentFiltrGrupa;
        // Setting either filter rebuilds KotrahentFiltrowani straight away.
        set { _kotrahentFiltrGrupa = value; RefreshKotrahentFiltrowani(); }
    }

    public virtual string KotrahentFiltrLitera
    {
        get => _kotrahentFiltrLitera;
        set { _kotrahentFiltrLitera = value; RefreshKotrahentFiltrowani(); }
    }

    /// <summary>
    /// Null becomes "ALL", which turns the letter filter off.
    /// </summary>
    public virtual void SetKotrahentFiltrLitera(string litera) => KotrahentFiltrLitera = litera ?? "ALL";

    public ObservableCollection<Kotrahent> KotrahentFiltrowani
    {
        get
        {
            // The list is created and filled on first read, using whatever filters are set at that
            // moment.
            if (_kotrahentFiltrowani == null)
            {
                _kotrahentFiltrowani = new ObservableCollection<Kotrahent>();
                RefreshKotrahentFiltrowani();
            }
            return _kotrahentFiltrowani;
        }
    }

    private void RefreshKotrahentFiltrowani()
    {
        // The same collection instance is cleared and refilled rather than replaced. A failure
        // part way through leaves it empty or partly filled.
        if (_kotrahentFiltrowani == null) _kotrahentFiltrowani = new ObservableCollection<Kotrahent>();
        _kotrahentFiltrowani.Clear();
        try
        {
            IEnumerable<Kotrahent> baza = LookUpKotrahenci?.Entities;
            // If the lookup has no buyers, all buyers are read from UnitOfWork, sorted by name.
            if (baza == null || !baza.Any()) baza = UnitOfWork.Kotrahenci.OrderBy(k => k.Name).ToList();
            IEnumerable<Kotrahent> seq = baza;
            if (!string.IsNullOrEmpty(_kotrahentFiltrGrupa) && _kotrahentFiltrGrupa != "(wszystkie)")
                seq = seq.Where(k => k.KotrahentGrupa != null && k.KotrahentGrupa.Name == _kotrahentFiltrGrupa);
            if (!string.IsNullOrEmpty(_kotrahentFiltrLitera) && _kotrahentFiltrLitera != "ALL")
            {
                // "123" keeps names whose first character is a digit, for example a name starting
                // with "7".
                if (_kotrahentFiltrLitera == "123")
                    seq = seq.Where(k => !string.IsNullOrEmpty(k.Name) && char.IsDigit(k.Name[0]));
                else
                    seq = seq.Where(k => !string.IsNullOrEmpty(k.Name) && k.Name.StartsWith(_kotrahentFiltrLitera, StringComparison.OrdinalIgnoreCase));
            }
            foreach (var k in seq) _kotrahentFiltrowani.Add(k);
        }
        catch { }
    }

    private static string DefaultZaplaconoTekst => Desktop2.Properties.Resources.DokumentExt_Wplacono;
    private static string ZaliczkaZaplaconoTekst => Desktop2.Properties.Resources.DokumentExt_WplaconaZaliczkaBrutto;
    public virtual string NazwaFirmy { get; set; }
    public virtual string Adresfirmy { get; set; }
    public virtual string NIPFirmy { get; set; }
    public virtual string KodFirmy { get; set; }
    public virtual string MiejscowoscFirmy { get; set; }
    public virtual string RegonFirmy { get; set; }
    public virtual string TelefonFirmy { get; set; }
    public virtual string FaksFirmy { get; set; }
    public string DodInfoFirmy { get; set; }
    public string ZaplaconoTekst { get; set; }

    /// <summary>
    /// ZaplaconoTekst is not virtual, so POCO raises no change notification for it and this method
    /// raises it by hand.
    /// </summary>
    private void SetZaplaconoTekst(string value)
    {
        ZaplaconoTekst = value;
        this.RaisePropertyChanged(p => p.ZaplaconoTekst);
    }

    private void SetQuickMode(bool isQuickMode)
    {
        IsQuickMode = isQuickMode;
        QuickModeVisibility = isQuickMode ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        this.RaisePropertyChanged(x => x.IsQuickMode);
        this.RaisePropertyChanged(x => x.QuickModeVisibility);
    }

    private FormaPlatnosci? ResolveFormaPlatnosci()
    {
        // The loaded navigation property is used first. Otherwise the payment form is looked up by
        // FormaPlatnosciID when it is positive, and null is returned when neither is available.
        if (Entity?.FormaPlatnosci is not null) return Entity.FormaPlatnosci;
        if (Entity?.FormaPlatnosciID is > 0)
            return UnitOfWork.FormyPlatnosci.FirstOrDefault(x => x.FormaPlatnosciID == Entity.FormaPlatnosciID);
        return null;
    }

    private static bool ShouldHideBankAccount(FormaPlatnosci? formaPlatnosci)
    {
        // The check is a case-insensitive substring test. For example "Gotówka" contains "got" and
        // hides the account, while a null or blank name keeps it visible.
        var nazwa = formaPlatnosci?.Name?.Trim().ToLowerInvariant();
        if (string.IsNullOrWhiteSpace(nazwa)) return false;
        return nazwa.Contains("got") || nazwa.Contains("cash") || nazwa.Contains("payu");
    }

    private void RefreshDokumentNaglowek()
    {
        var typ = Entity?.TypDokumentu;
        if (typ is null && Entity is not null && Entity.TypDokumentuID > 0)
            typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);
        // When the type is not loaded, it is looked up by TypDokumentuID. Without a type the
        // generic header text is used.
        DokumentNaglowek = typ is not null
            ? FakturaData.DokumentTypy.NazwaTypu(typ.TypyDokumentowEnum) + Desktop2.Properties.Resources.DokumentExt_Nr
            : Desktop2.Properties.Resources.DokumentExt_DokumentNr;
        this.RaisePropertyChanged(x => x.DokumentNaglowek);
    }

    private string BuildTabTitle()
    {
        var typ = Entity?.TypDokumentu;
        if (typ is null && Entity is not null && Entity.TypDokumentuID > 0)
            typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);

        // For example, with type name X and number " FV/1 " the title is "Dokument: X FV/1". With
        // no type it is "Dokument", and a blank number is left out.
        string prefix = typ is null ? "Dokument" : "Dokument: " + FakturaData.DokumentTypy.NazwaTypu(typ.TypyDokumentowEnum);
        string? numer = Entity?.NumerDokumentu;
        return string.IsNullOrWhiteSpace(numer) ? prefix : $"{prefix} {numer.Trim()}";
    }

    protected override string GetTitle()
    {
        return BuildTabTitle();
    }

    protected override string GetTitleForNewEntity()
    {
        // Titles for new entities get the Entity_Changed marker appended.
        return $"{BuildTabTitle()}{Desktop2.Common.CommonResources.Entity_Changed}";
    }

    /// <summary>
    /// Does nothing without an Entity. For payment forms that hide the account, it clears the
    /// account and the selection. Otherwise it fills the account from the default dictionary
    /// account, or the first one, only when the document has no account text and no split account,
    /// so an account already set is kept.
    /// </summary>
    private void RefreshBankAccountState()
    {
        if (Entity is null) return;

        var hide = ShouldHideBankAccount(ResolveFormaPlatnosci());
        KontoBankoweVisibility = hide
            ? System.Windows.Visibility.Collapsed
            : System.Windows.Visibility.Visible;
        this.RaisePropertyChanged(x => x.KontoBankoweVisibility);

        if (hide)
        {
            Entity.WyczyscKonto();
            WybraneKontoId = null;
            this.RaisePropertyChanged(x => x.Entity);
        }
        else if (string.IsNullOrWhiteSpace(Entity.KontoBankowe) && !Entity.MaRozbiteKonto())
        {
            var domyslne = UnitOfWork.KontaBankowe.FirstOrDefault(k => k.Domyslne)
                           ?? UnitOfWork.KontaBankowe.FirstOrDefault();
            if (domyslne is not null)
            {
                Entity.UstawKontoZeSlownika(domyslne);
                WybraneKontoId = domyslne.KontoBankoweId;
                this.RaisePropertyChanged(x => x.Entity);
            }
        }
    }
}
