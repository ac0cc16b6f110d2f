/*
 * A print dialog that loads saved print options from application settings into its controls, lets
 * the user change them, and writes them back whenever any action button is used. The constructor
 * fills the printer list, then the other options, and registers Alt accelerators once the window
 * has loaded; they are cleared on unload. Print, preview and the mode menu all save settings, then
 * set Rezultat, Adnotacja and DodatkoweKopieZAdnotacja and close the dialog with DialogResult true
 * so the caller can read them. Saving to a file and sending by e-mail keep the window open: the
 * first builds and exports a report through the factory, the second runs the supplied callback.
 */
using System;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Input;
using Desktop2.Helpers;
using Microsoft.Win32;
using DevExpress.Xpf.Core;
using DevExpress.XtraReports.UI;

namespace Desktop2.Views.Printing;

/// <summary>
/// Okno wydruku dokumentu: wybór drukarki, liczby kopii, czcionki i trybu kopii
/// oraz podgląd i zapis do pliku. Wybierane opcje są pamiętane między wydrukami.
/// </summary>
public partial class WydrukWindow : ThemedWindow
{
    /// <summary>
    /// This window only ever calls the factory with null, in ZapiszDoPliku_Click.
    /// </summary>
    private readonly Func<string?, XtraReport> _reportFactory;
    /// <summary>
    /// Optional; when null, the e-mail button is collapsed and Alt+W is not registered.
    /// </summary>
    private readonly Action? _wyslijMailem;
    /// <summary>
    /// Controls both whether the close-after-print checkbox is shown and whether its setting is
    /// written back in ZapiszUstawienia.
    /// </summary>
    private readonly bool _pokazZamknijPoWydruku;

    public WydrukWindow(bool pokazZamknijPoWydruku, Func<string?, XtraReport> reportFactory, Action? wyslijMailem)
    {
        InitializeComponent();
        _pokazZamknijPoWydruku = pokazZamknijPoWydruku;
        _reportFactory = reportFactory;
        _wyslijMailem = wyslijMailem;
        WczytajDrukarki();
        WczytajUstawienia();

        // Alt+D → Drukuj, Alt+P → Podgląd, Alt+Z → Zapisz do pliku...
        Common.AkceleratorHelper.PodkreslLitere(txtDrukuj, "_Drukuj");
        Common.AkceleratorHelper.PodkreslLitere(txtPodglad, "_Podgląd");
        Common.AkceleratorHelper.PodkreslLitere(txtAnuluj, "_Anuluj");
        Common.AkceleratorHelper.PodkreslLitere(txtZapiszDoPliku, "_Zapisz do pliku");
        Common.AkceleratorHelper.PodkreslLitere(txtWyslijMailem, "_Wyślij pocztą e-mail");
        // The handlers are called with null event args, which they never read.
        Loaded += (s, e) =>
        {
            // Bezpośrednie rejestracje akceleratorów.
            _akc.Zarejestruj(this, Key.D, ModifierKeys.Alt, () => Drukuj_Click(this, null!));
            _akc.Zarejestruj(this, Key.P, ModifierKeys.Alt, () => Podglad_Click(this, null!));
            // Alt+A closes without saving settings, leaving Rezultat at its default Anuluj.
            _akc.Zarejestruj(this, Key.A, ModifierKeys.Alt, () => DialogResult = false);
            _akc.Zarejestruj(this, Key.Z, ModifierKeys.Alt, () => ZapiszDoPliku_Click(this, null!));
            if (_wyslijMailem != null)
                _akc.Zarejestruj(this, Key.W, ModifierKeys.Alt, () => WyslijMailem_Click(this, null!));
        };
        Unloaded += (s, e) => _akc.Wyczysc();
    }

    /// <summary>Wynik wyboru: Anuluj (DialogResult=false), Drukuj lub Podgląd.</summary>
    public enum Wynik { Anuluj, Drukuj, Podglad }

    /// <summary>Wynik pracy okna.</summary>
    public Wynik Rezultat { get; private set; } = Wynik.Anuluj;

    /// <summary>Adnotacja wybrana w trybie wydruku (np. KOPIA, DUPLIKAT).</summary>
    public string? Adnotacja { get; private set; }

    /// <summary>Liczba dodatkowych kopii z adnotacją.</summary>
    public int DodatkoweKopieZAdnotacja { get; private set; }

    /// <summary>Akceleratory klawiszowe okna.</summary>
    private readonly Common.AkceleratorRejestr _akc = new();

    // ---------------- Drukarki ----------------

    /// <summary>Wypełnia listę drukarek i zaznacza tę zapamiętaną (lub domyślną).</summary>
    private void WczytajDrukarki()
    {
        // An empty stored name falls back to the system default printer reported by a fresh
        // PrinterSettings.
        string zapamietana = Properties.Settings.Default.DrukDrukarka;
        if (string.IsNullOrEmpty(zapamietana))
            zapamietana = new PrinterSettings().PrinterName;

        foreach (string drukarka in PrinterSettings.InstalledPrinters)
            lstDrukarki.Items.Add(drukarka);

        int indeks = -1;
        for (int i = 0; i < lstDrukarki.Items.Count; i++)
        {
            // Matching ignores case, so a stored "hp laser" selects "HP Laser".
            if (string.Equals((string)lstDrukarki.Items[i]!, zapamietana, StringComparison.OrdinalIgnoreCase))
            { indeks = i; break; }
        }
        // If the stored printer is no longer installed, the first one is selected; with no
        // printers the index stays -1 and the label shows only its prefix.
        if (indeks < 0 && lstDrukarki.Items.Count > 0) indeks = 0;
        lstDrukarki.SelectedIndex = indeks;
        OdswiezLabelDrukarki();
    }

    private void WczytajUstawienia()
    {
        // Stored copy counts below 1 show as 1; duplex is enabled only for more than one copy, and
        // the raw check below gives the same answer because Max(1, x) > 1 exactly when x > 1.
        spinKopie.EditValue = Math.Max(1, Properties.Settings.Default.DrukKopie);
        chkJedenEgzPdf.IsChecked = Properties.Settings.Default.DrukJedenEgzPdf;
        chkDwustronny.IsChecked = Properties.Settings.Default.DrukDwustronny;
        chkDwustronny.IsEnabled = Properties.Settings.Default.DrukKopie > 1;

        // The radio array is indexed with styl - 1, so this relies on the normalized id falling in
        // 1–8.
        int styl = Reports.StylWydrukuFactory.NormalizeStyleId(Properties.Settings.Default.StylWydruku);
        var stylRadios = new[] { rbStyl1, rbStyl2, rbStyl3, rbStyl4, rbStyl5, rbStyl6, rbStyl7, rbStyl8 };
        rbStyl8.IsEnabled = Reports.StylWydrukuFactory.IsStyleAvailable(8);
        stylRadios[styl - 1].IsChecked = true;

        chkPodsumowanieKorekty.IsChecked = Properties.Settings.Default.DrukPodsumowanieKorekty;
        chkPrzelew.IsChecked = Properties.Settings.Default.DrukDodajPrzelew;
        chkKopertaDL.IsChecked = Properties.Settings.Default.DrukKopertaDL;
        chkZaleglosci.IsChecked = Properties.Settings.Default.DrukZaleglosci;
        chkSaldoKolor.IsChecked = Properties.Settings.Default.DrukSaldoKolor;
        chkOswiadczenieWeglowe.IsChecked = Properties.Settings.Default.DrukOswiadczenieWeglowe;
        // The checkbox is the inverse of the setting: checked means the printer choice is not
        // shown.
        chkNiePokazuj.IsChecked = !Properties.Settings.Default.DrukWyborDrukarki;
        chkZamknijPoWydruku.IsChecked = Properties.Settings.Default.ZamknijPoWydruku;
        chkZamknijPoWydruku.Visibility = _pokazZamknijPoWydruku ? Visibility.Visible : Visibility.Collapsed;

        // The export format is not persisted; every opening starts at PDF.
        comboFormat.Items.Add("PDF");
        comboFormat.Items.Add("JPG");
        comboFormat.Items.Add("HTML");
        comboFormat.SelectedIndex = 0;

        btnWyslijMailem.Visibility = _wyslijMailem != null ? Visibility.Visible : Visibility.Collapsed;
    }

    private void OdswiezLabelDrukarki()
    {
        lblDrukarka.Text = "Wybrana drukarka: " + (lstDrukarki.SelectedItem as string);
    }

    private void LstDrukarki_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        OdswiezLabelDrukarki();
    }

    private void SpinKopie_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
    {
        // Setting EditValue, including from WczytajUstawienia, raises this event, and during
        // InitializeComponent chkDwustronny may not be connected yet, hence the null check.
        if (chkDwustronny != null)
            chkDwustronny.IsEnabled = LiczbaKopii() > 1;
    }

    private int LiczbaKopii()
    {
        // Null counts as 1; zero or negative values become 1; a value Convert cannot turn into an
        // int throws and also yields 1. For example "3" gives 3.
        try { return Math.Max(1, Convert.ToInt32(spinKopie.EditValue ?? 1)); }
        catch { return 1; }
    }

    private int WybranyStyl()
    {
        // Returns the 1-based position of the first checked radio, so rbStyl5 gives 5; with none
        // checked it falls back to style 1.
        var stylRadios = new[] { rbStyl1, rbStyl2, rbStyl3, rbStyl4, rbStyl5, rbStyl6, rbStyl7, rbStyl8 };
        for (int i = 0; i < stylRadios.Length; i++)
            if (stylRadios[i].IsChecked == true) return i + 1;
        return 1;
    }

    private void ZapiszUstawienia()
    {
        // With no selection an empty name is stored, which the next load replaces with the system
        // default printer.
        Properties.Settings.Default.DrukDrukarka = lstDrukarki.SelectedItem as string ?? "";
        Properties.Settings.Default.DrukKopie = LiczbaKopii();
        Properties.Settings.Default.DrukJedenEgzPdf = chkJedenEgzPdf.IsChecked == true;
        Properties.Settings.Default.DrukDwustronny = chkDwustronny.IsChecked == true;
        Properties.Settings.Default.StylWydruku = WybranyStyl();
        Properties.Settings.Default.DrukPodsumowanieKorekty = chkPodsumowanieKorekty.IsChecked == true;
        Properties.Settings.Default.DrukDodajPrzelew = chkPrzelew.IsChecked == true;
        Properties.Settings.Default.DrukKopertaDL = chkKopertaDL.IsChecked == true;
        Properties.Settings.Default.DrukZaleglosci = chkZaleglosci.IsChecked == true;
        Properties.Settings.Default.DrukSaldoKolor = chkSaldoKolor.IsChecked == true;
        Properties.Settings.Default.DrukOswiadczenieWeglowe = chkOswiadczenieWeglowe.IsChecked == true;
        Properties.Settings.Default.DrukWyborDrukarki = chkNiePokazuj.IsChecked != true;
        // When the checkbox is hidden, the previously stored value is left untouched.
        if (_pokazZamknijPoWydruku)
            Properties.Settings.Default.ZamknijPoWydruku = chkZamknijPoWydruku.IsChecked == true;
        Properties.Settings.Default.Save();
    }

    // ---------------- Przyciski ----------------

    private void Drukuj_Click(object sender, RoutedEventArgs e)
    {
        ZapiszUstawienia();
        // A plain print explicitly reports no annotation and no extra copies.
        Adnotacja = null;
        DodatkoweKopieZAdnotacja = 0;
        Rezultat = Wynik.Drukuj;
        DialogResult = true;
    }

    private void Podglad_Click(object sender, RoutedEventArgs e)
    {
        ZapiszUstawienia();
        // Preview leaves Adnotacja and the extra-copy count at whatever they already hold, null
        // and 0 on a fresh window.
        Rezultat = Wynik.Podglad;
        DialogResult = true;
    }

    private void Rozwin_Click(object sender, RoutedEventArgs e)
    {
        // Opens the print-mode menu directly below the dropdown button.
        mnuTryby.PlacementTarget = btnRozwin;
        mnuTryby.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
        mnuTryby.IsOpen = true;
    }

    private void DrukujTryb(string? adnotacja, int dodatkoweKopie)
    {
        ZapiszUstawienia();
        Adnotacja = adnotacja;
        DodatkoweKopieZAdnotacja = dodatkoweKopie;
        Rezultat = Wynik.Drukuj;
        DialogResult = true;
    }

    /// <summary>
    /// Each menu entry maps to an annotation and a count of extra annotated copies: original plus
    /// one copy gives (null, 1), original plus two copies (null, 2), original only (null, 0), and
    /// KOPIA or DUPLIKAT each with 0 extra.
    /// </summary>
    private void TrybOryginalKopia_Click(object sender, RoutedEventArgs e) => DrukujTryb(null, 1);
    private void TrybOryginalDwieKopie_Click(object sender, RoutedEventArgs e) => DrukujTryb(null, 2);
    private void TrybOryginal_Click(object sender, RoutedEventArgs e) => DrukujTryb(null, 0);
    private void TrybKopia_Click(object sender, RoutedEventArgs e) => DrukujTryb("KOPIA", 0);
    private void TrybDuplikat_Click(object sender, RoutedEventArgs e) => DrukujTryb("DUPLIKAT", 0);

    private void ZapiszDoPliku_Click(object sender, RoutedEventArgs e)
    {
        ZapiszUstawienia();
        try
        {
            // The document is generated before the save dialog opens, so a failure in the factory
            // or in CreateDocument is reported without asking for a file name.
            var report = _reportFactory(null);
            report.CreateDocument();
            // An unset selection is treated as PDF, and the default switch branches make any other
            // value export as PDF too.
            string format = comboFormat.SelectedItem as string ?? "PDF";
            var dlg = new SaveFileDialog();
            switch (format)
            {
                case "JPG": dlg.Filter = "JPG (*.jpg)|*.jpg"; break;
                case "HTML": dlg.Filter = "HTML (*.html)|*.html"; break;
                default: dlg.Filter = "PDF (*.pdf)|*.pdf"; break;
            }
            // Cancelling the dialog returns without exporting; the generated report is simply
            // discarded.
            if (dlg.ShowDialog(this) != true) return;

            switch (format)
            {
                case "JPG":
                    // Pages are written one after another into a single JPG file.
                    report.ExportToImage(dlg.FileName, new DevExpress.XtraPrinting.ImageExportOptions
                    {
                        Format = System.Drawing.Imaging.ImageFormat.Jpeg,
                        ExportMode = DevExpress.XtraPrinting.ImageExportMode.SingleFilePageByPage
                    });
                    break;
                case "HTML":
                    report.ExportToHtml(dlg.FileName);
                    break;
                default:
                    report.ExportToPdf(dlg.FileName);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Any exception from building, the dialog or the export is shown as an error message
            // and the window stays open.
            Komunikaty.Blad("Błąd zapisu do pliku: " + ex.Message, "Wydruk");
        }
    }

    private void WyslijMailem_Click(object sender, RoutedEventArgs e)
    {
        ZapiszUstawienia();
        // Settings are saved first; the window remains open after the callback returns.
        _wyslijMailem?.Invoke();
    }
}
