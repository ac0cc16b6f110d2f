/*
 * Builds the JPK V7M/V7K export for the document grid and gathers several smaller grid commands:
 * clearing KSeF numbers outside production, notices for withdrawn formats, opening the JPK web
 * client and importing JPK_FA invoices. JpkV7Core opens a parameter dialog with a callback that
 * filters documents by period and selection. It then optionally opens a declaration editor, calls
 * JpkV7M3ExportService.Export and offers a declaration preview. ImportJpkFaDokumenty turns parsed
 * invoices into Dokument entities with positions in one unit of work, reusing or creating buyers
 * and lookup data, and skips duplicates by key. Commands that write to the database end with
 * Refresh so the grid reloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using DevExpress.Mvvm;
using Desktop2.Common.ViewModel;
using Desktop2.Exporting;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Integrations.KSeF;
using Desktop2.Views;
using FakturaData;
using Dokument = FakturaData.Dokument;

namespace Desktop2.ViewModels;

public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
{
    /// <summary>
    /// Wspólna logika budowania JPK V7M / V7K: otwiera okno parametrów,
    /// filtruje dokumenty i generuje plik XML (opcjonalnie z podglądem deklaracji).
    /// </summary>
    private void JpkV7Core(bool tylkoZaznaczone, bool isKwartalny)
    {
        // This unit of work is captured by the filter callback below, so it serves every query the
        // dialog triggers; the taxpayer is simply the first Podatnik row and may be null.
        IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
        Podatnik? podatnik = unitOfWork.Podatnicy.FirstOrDefault();

        JpkV7M3ParametryView parametryView;

        // Null means no selection filter; when only selected documents are wanted but nothing is
        // selected, the set is empty and the callback returns no documents.
        HashSet<int>? zaznaczoneIds = null;
        if (tylkoZaznaczone)
        {
            zaznaczoneIds = new HashSet<int>(
                (SelectedEntities ?? Enumerable.Empty<Dokument>()).Select(d => d.DokumentID));
        }

        // The callback receives year, month, quarterly flag and date mode from the dialog and
        // returns the matching documents; isKwartalny only sets the dialog's initial mode.
        parametryView = new JpkV7M3ParametryView(
            (rokL, miesiacL, kwartalnyL, wgDatyL) =>
            {
                // For quarterly, the month is snapped to its quarter: month 8 gives (7/3)*3+1 = 7
                // and end 9, month 12 gives 10 to 12; monthly uses the single month.
                int startM = kwartalnyL ? ((miesiacL - 1) / 3) * 3 + 1 : miesiacL;
                int endM = kwartalnyL ? startM + 2 : miesiacL;
                // With wgDatyL the issue date decides; otherwise DataDokumentu decides when it has
                // a value, falling back to DataWystawienia when it is empty.
                List<Dokument> p = unitOfWork.Dokumenty.Where(d => (wgDatyL
                    ? (d.DataWystawienia.Year == rokL && d.DataWystawienia.Month >= startM && d.DataWystawienia.Month <= endM)
                    : (d.DataDokumentu.HasValue
                        ? (d.DataDokumentu.Value.Year == rokL && d.DataDokumentu.Value.Month >= startM && d.DataDokumentu.Value.Month <= endM)
                        : (d.DataWystawienia.Year == rokL && d.DataWystawienia.Month >= startM && d.DataWystawienia.Month <= endM)))).ToList();
                // The selection filter is applied in memory after the period filter, so only
                // selected documents inside the period remain.
                if (zaznaczoneIds != null)
                    p = p.Where(d => zaznaczoneIds.Contains(d.DokumentID)).ToList();
                return p;
            }, isKwartalny);

        // Offices without a code are dropped, the rest sorted by code and shown as "code - name",
        // with the city in parentheses when it is filled in.
        List<FakturaData.UrzadSkarbowy> urzedy = unitOfWork.UrzedySkarbowe.ToList();
        parametryView.UstawUrzedySkarbowe(urzedy
            .Where(u => !string.IsNullOrWhiteSpace(u.Code))
            .OrderBy(u => u.Code)
            .Select(u => string.IsNullOrWhiteSpace(u.Miasto)
                ? u.Code.Trim() + " - " + u.Name
                : $"{u.Code.Trim()} - {u.Name} ({u.Miasto})"));

        // Domyślny urząd = ten z danych Podatnika.
        if (podatnik?.UrzadSkarbowy != null && !string.IsNullOrWhiteSpace(podatnik.UrzadSkarbowy.Code))
        {
            // Preselected only when the taxpayer has an office with a non-blank code; otherwise
            // the dialog keeps its own default.
            parametryView.KodUrzedu = podatnik.UrzadSkarbowy.Code;
        }

        parametryView.Owner = Application.Current.MainWindow;
        // Preview action run from inside the dialog without closing it; it works on the view's
        // current rows and shows an information message instead when there are none.
        parametryView.GenerujPdfAkcja = view =>
        {
            List<Desktop2.Exporting.JpkV7Wiersz3Model> previewRows = view.Rows;
            if (previewRows.Count == 0)
            {
                MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_JpkBrakDokumentowWOkresie,
                    view.IsKwartalny ? Properties.Resources.DokumentCollection_TytulJpkV7K3 : Properties.Resources.DokumentCollection_TytulJpkV7M3,
                    MessageButton.OK, MessageIcon.Information);
                return;
            }
            Desktop2.Exporting.JpkV7M3ExportService.ComputeDeklaracja(previewRows, view.IsKwartalny, view.Miesiac, view.Ordzu, out var wynikPreview);
            // The preview takes a period number: the month for monthly, the quarter for quarterly,
            // e.g. month 8 gives (7/3)+1 = 3.
            int miesiacLPreview = view.IsKwartalny ? ((view.Miesiac - 1) / 3) + 1 : view.Miesiac;
            Desktop2.Vat.JpkV7DeclarationPreviewService.ShowPreview(wynikPreview, view.Rok, miesiacLPreview, view.CelZlozenia, view.IsKwartalny, podatnik);
        };

        // Both a true dialog result and the Confirmed flag are required; otherwise nothing is
        // exported.
        if (!parametryView.ShowDialog().GetValueOrDefault() || !parametryView.Confirmed)
            return;

        List<JpkV7Wiersz3Model> rows = parametryView.Rows;
        // The mode is read back from the dialog, so the user's choice there overrides the
        // isKwartalny passed in.
        bool kwartalny = parametryView.IsKwartalny;
        string okreslenie = kwartalny ? Properties.Resources.DokumentCollection_TytulJpkV7K3 : Properties.Resources.DokumentCollection_TytulJpkV7M3;

        // An empty period is reported with month and year and ends the command before any file is
        // written.
        if (rows.Count == 0)
        {
            MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_JpkBrakDokumentowWOkresieMc,
                parametryView.Miesiac,
                parametryView.Rok),
                okreslenie, MessageButton.OK, MessageIcon.Information);
            return;
        }

        // Any exception from the editor, the calculation or the export is shown as an error with
        // its message, titled with the V7M or V7K label.
        try
        {
            // Ręczne uzupełnienie deklaracji: jeśli użytkownik je zaznaczył (i nie chce tylko ewidencji),
            // wyliczamy wartości z EWD + bazy, otwieramy edytor i przekazujemy je jako override.
            IReadOnlyDictionary<string, decimal>? deklOverrides = null;
            // The editor is shown only for manual completion with a declaration part; cancelling
            // it ends the whole command without exporting.
            if (parametryView.UzupelnijRecznie && !parametryView.TylkoEwidencja)
            {
                Desktop2.Exporting.JpkV7M3ExportService.ComputeDeklaracja(rows, kwartalny, parametryView.Miesiac, parametryView.Ordzu, out var wynikDekl);
                var editView = new Desktop2.Views.JpkDeklaracjaEditView(wynikDekl);
                editView.Owner = Application.Current.MainWindow;
                if (!editView.ShowDialog().GetValueOrDefault() || !editView.Confirmed)
                    return;
                deklOverrides = editView.Overrides;
            }

            // The overrides are null unless the editor was confirmed; when Export returns false no
            // message is shown.
            bool saved = Desktop2.Exporting.JpkV7M3ExportService.Export(rows,
                podatnik,
                parametryView.Rok,
                parametryView.Miesiac,
                parametryView.CelZlozenia,
                parametryView.KodUrzedu,
                kwartalny,
                parametryView.TylkoEwidencja,
                parametryView.Ordzu,
                deklOverrides,
                out JpkV7DeklaracjaWynik? wynik);
            if (saved)
            {
                // A null result is treated as a file with only the evidence part, so a plain
                // success message is shown and there is no preview question.
                if (wynik == null)
                {
                    MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_JpkWygenerowanoEwidencja,
                        okreslenie,
                        parametryView.Miesiac,
                        parametryView.Rok),
                        okreslenie, MessageButton.OK, MessageIcon.Information);
                    return;
                }

                // The question is formatted with the label, month, year, row count and the
                // declaration form name; only Yes opens the preview.
                MessageResult wybor = MessageBoxService.ShowMessage(
                    string.Format(Properties.Resources.DokumentCollection_JpkWygenerowanoPytanie,
                    okreslenie,
                    parametryView.Miesiac,
                    parametryView.Rok,
                    rows.Count,
                    kwartalny ? "VAT-7K" : "VAT-7"),
                    okreslenie,
                    MessageButton.YesNo,
                    MessageIcon.Question);

                if (wybor == MessageResult.Yes)
                {
                    // The same month-or-quarter number as in the in-dialog preview, e.g. month 11
                    // quarterly gives quarter 4.
                    int miesiacL = kwartalny ? ((parametryView.Miesiac - 1) / 3) + 1 : parametryView.Miesiac;
                    Desktop2.Vat.JpkV7DeclarationPreviewService.ShowPreview(wynik, parametryView.Rok, miesiacL, parametryView.CelZlozenia, kwartalny, podatnik);
                }
            }
        }
        catch (Exception ex)
        {
            MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_JpkBladGenerowania,
                okreslenie,
                ex.Message),
                okreslenie, MessageButton.OK, MessageIcon.Error);
        }
    }

    /// <summary>Eksport JPK_V7K (kwartalny).</summary>
    public virtual void JpkV7K()
    {
        // The full, unfiltered quarterly variant; the monthly or quarterly choice can still be
        // changed in the dialog.
        JpkV7KCore(false);
    }

    /// <summary>Eksport JPK_V7K ograniczony do faktur zaznaczonych w gridzie.</summary>
    public void JpkV7KZaznaczone()
    {
        // Restricted to the grid's selected documents; with no selection the dialog finds no rows.
        JpkV7KCore(true);
    }

    private void JpkV7KCore(bool tylkoZaznaczone)
    {
        // Quarterly is only the dialog's starting mode; JpkV7Core reads the final mode from the
        // dialog.
        JpkV7Core(tylkoZaznaczone, true);
    }

    /// <summary>
    /// Usuwa NumerKSeF i StatusKSeF na dokumentach w bieżącej kolekcji,
    /// ale nie w środowisku PROD. Idea: operacja czysto developerska,
    /// umożliwia ponowną wysyłkę do tego samego numeru.
    /// </summary>
    public virtual void WyczyscTestoweKSeF()
    {
        // A null environment becomes empty, and "PROD" in any letter case blocks the operation
        // with a warning.
        string env = (KSeFService.Instance.Environment ?? string.Empty).Trim();
        if (string.Equals(env, "PROD", StringComparison.OrdinalIgnoreCase))
        {
            MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_WyczyscKsefProdBlokada,
                Properties.Resources.DokumentCollection_TytulWyczyscKsef,
                MessageButton.OK, MessageIcon.Warning);
            return;
        }
        // An empty environment name is shown as TEST in the confirmation text only.
        if (string.IsNullOrEmpty(env)) env = "TEST";

        // Operuj na zaznaczonych dokumentach (jeśli są), inaczej na wszystkich z bieżącego widoku.
        bool tylkoZaznaczone = SelectedEntities != null && SelectedEntities.Count > 0;
        // Both branches copy to a list, so changing entities in the loop does not affect the
        // enumeration.
        var docs = tylkoZaznaczone
            ? SelectedEntities.ToList()
            : Entities.ToList();

        // Only documents with a KSeF number count; the confirmation reports this number, and with
        // zero an information message ends the command.
        int liczbaKSeF = docs.Count(d => !string.IsNullOrEmpty(d.NumerKSeF));
        if (liczbaKSeF == 0)
        {
            MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_WyczyscKsefBrakFaktur,
                Properties.Resources.DokumentCollection_TytulWyczyscKsef,
                MessageButton.OK, MessageIcon.Information);
            return;
        }

        var ans = MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_WyczyscKsefPytanie,
            liczbaKSeF,
            tylkoZaznaczone ? Properties.Resources.DokumentCollection_WyczyscKsefZaznaczonych : "",
            env),
            Properties.Resources.DokumentCollection_TytulWyczyscKsef, MessageButton.YesNo, MessageIcon.Question);
        // Any answer other than Yes leaves both the database and the grid unchanged.
        if (ans != MessageResult.Yes) return;

        // Zmiany w bazie zapisujemy przez osobny UoW, a w gridzie czyścimy je na wybranych dokumentach.
        var unitOfWork = CreateUnitOfWork();
        // Counts documents actually updated in the database; it can be lower than liczbaKSeF when
        // a grid document no longer exists there.
        int zmiany = 0;
        foreach (var sel in docs)
        {
            if (string.IsNullOrEmpty(sel.NumerKSeF)) continue;
            var dbDok = unitOfWork.Dokumenty.FirstOrDefault(x => x.DokumentID == sel.DokumentID);
            // A document missing from the database is skipped, and its grid copy keeps its KSeF
            // values.
            if (dbDok == null) continue;
            dbDok.NumerKSeF  = null;
            dbDok.StatusKSeF = null;
            // UWAGA: NIE zerujemy IdSesjiKSeF! Bez niego nie da się później sprawdzić UPO
            // (/sessions/{id}/invoices/{ksefRef}) ani pobrać faktury przez /invoices/ksef/{numer-ksef}.
            sel.NumerKSeF  = null;
            // The grid entity is cleared too, so the view matches the database even before the
            // refresh.
            sel.StatusKSeF = null;
            zmiany++;
        }
        // One SaveChanges for all documents, then Refresh reloads the grid from the database.
        unitOfWork.SaveChanges();
        Refresh();
        MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_WyczyscKsefWynik, zmiany),
            Properties.Resources.DokumentCollection_TytulWyczyscKsef, MessageButton.OK, MessageIcon.Information);
    }
    public void JpkWycofany(object? formatParam)
    {
        // A non-string parameter becomes an empty format name; "EWP" gets its own message and any
        // other value is formatted into the generic withdrawn message.
        string format = formatParam as string ?? string.Empty;
        string trescKomunikatu = format == "EWP"
            ? Properties.Resources.DokumentCollection_JpkEwpNiedostepny
            : string.Format(Properties.Resources.DokumentCollection_JpkFormatWycofany, format);
        MessageBoxService.ShowMessage(trescKomunikatu, Properties.Resources.DokumentCollection_TytulEksportJpk, MessageButton.OK, MessageIcon.Information);
    }

    public void OtworzKlientJpkWeb()
    {
        try
        {
            // UseShellExecute lets the system open the address in the default browser; a failure
            // is shown with the exception text.
            Process.Start(new ProcessStartInfo("https://e-mikrofirma.mf.gov.pl/jpk-client/send") { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_NieOtwartoPrzegladarki, ex.Message),
                Properties.Resources.DokumentCollection_TytulKlientJpkWeb, MessageButton.OK, MessageIcon.Error);
        }
    }

    public void StatusPayU()
    {
        // Only shows an information message; no status is queried.
        MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_PayUNiedostepne,
            Properties.Resources.Dokument_StatusPlatnosciPayu, MessageButton.OK, MessageIcon.Information);
    }

    private void ShowImportErrorAfterMainWindowReady(Exception ex)
    {
        // The message is built eagerly from the exception, so the deferred code below only needs
        // the strings.
        string message = "Import z bazy MDB nie powiódł się.\n\nSzczegóły: " + ex.Message;
        string caption = "Import niedostępny";
        Application app = Application.Current;
        // Without a WPF application the warning is shown at once with no owner window.
        if (app == null)
        {
            Desktop2.Helpers.Komunikaty.Ostrzezenie(message, caption, null);
            return;
        }

        // Komunikat pokazujemy dopiero, gdy główne okno jest gotowe na dialog;
        // sprawdzamy co 100 ms, najdłużej 1200 prób.
        app.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
        {
            int attempts = 0;
            // Ticks every 100 ms at idle priority; 1200 ticks is about 120 seconds, after which
            // the timer stops and the warning is not shown.
            DispatcherTimer timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle) { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Tick += delegate
            {
                attempts++;
                // MainWindow is read again on each tick, since it may be missing or replaced while
                // the application starts.
                Window owner = Application.Current?.MainWindow;
                if (IsWindowReadyForDialog(owner))
                {
                    timer.Stop();
                    // The warning is posted again at idle priority rather than shown inside the
                    // tick, so it appears after pending UI work.
                    owner.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        Desktop2.Helpers.Komunikaty.Ostrzezenie(message, caption, owner);
                    }));
                }
                else if (attempts >= 1200)
                {
                    timer.Stop();
                }
            };
            timer.Start();
        }));
    }

    private static bool IsWindowReadyForDialog(Window? owner)
    {
        // The global shell flag must be set first; only then is the window itself checked.
        if (!GlobalVar.IsMainWindowShellReady)
            return false;

        return Desktop2.Helpers.Komunikaty.OknoGotoweNaDialog(owner);
    }

    /// <summary>Import faktur JPK_FA (nagłówki i pozycje) do DB.
    /// Dokumenty już istniejące w bazie są pomijane.</summary>
    public Desktop2.Importing.ManualImportReport ImportJpkFaDokumenty(IEnumerable<Desktop2.Helpers.JpkFaFakturaImport> faktury)
    {
        // An empty or null input returns an empty report without creating a unit of work.
        Desktop2.Importing.ManualImportReport report = new();
        List<Desktop2.Helpers.JpkFaFakturaImport> lista = (faktury ?? Enumerable.Empty<Desktop2.Helpers.JpkFaFakturaImport>()).ToList();
        if (lista.Count == 0) return report;

        IFakturaDBContextUnitOfWork uow = CreateUnitOfWork();
        // Runs before any lookup in this unit of work.
        EnsureManualImportDefaults(uow);

        FakturaData.Podatnik? podatnik = uow.Podatnicy.FirstOrDefault();
        // Without taxpayer data nothing is imported and the report carries one error.
        if (podatnik == null)
        {
            report.Errors.Add("Brak danych podatnika. Najpierw uzupelnij dane firmy (menu Firma), a nastepnie ponow import.");
            return report;
        }
        FakturaData.Magazyn? magazyn = uow.Magazyny.FirstOrDefault();
        FakturaData.WersjaJezykowa? wersjaJez = uow.WersjeJezykowe.FirstOrDefault();
        // The payment form flagged Domyslna is preferred, otherwise the first one; it is the
        // fallback for buyers and documents.
        FakturaData.FormaPlatnosci? formaPlat = uow.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? uow.FormyPlatnosci.FirstOrDefault();
        FakturaData.Waluta? walutaDomyslna = uow.Waluty.FirstOrDefault();
        int typDokumentuId = GetTypDokumentuIdByEnum(FakturaData.TypyDokumentowEnum.FVSprzedaz);

        // Keys of documents already in the database; new keys are added as documents are added, so
        // duplicates within the same batch are also skipped.
        HashSet<string> istniejace = BuildExistingDokumentKeys(uow);

        foreach (Desktop2.Helpers.JpkFaFakturaImport src in lista)
        {
            try
            {
                // Invoices without a number are counted as skipped with an error and never reach
                // the key check.
                if (string.IsNullOrWhiteSpace(src.NumerDokumentu))
                {
                    report.SkippedCount++;
                    report.Errors.Add("Pominieto fakture bez numeru (P_2A).");
                    continue;
                }

                // Create(false) only builds the entity; it is added to the repository later, and
                // only when its key is new.
                Dokument dokument = uow.Dokumenty.Create(false);
                dokument.NumerDokumentu = src.NumerDokumentu.Trim();
                dokument.TypDokumentuID = typDokumentuId;
                // A missing issue date becomes the current time; the sale date feeds both
                // DataDokumentu and DataZakonczenia.
                dokument.DataWystawienia = src.DataWystawienia ?? DateTime.Now;
                dokument.DataDokumentu = src.DataSprzedazy;
                dokument.DataZakonczenia = src.DataSprzedazy;
                dokument.PodatnikID = podatnik.PodatnikID;
                if (magazyn != null) dokument.MagazynID = magazyn.MagazynID;
                if (wersjaJez != null) dokument.WersjaJezykowaID = wersjaJez.WersjaJezykowaID;
                // The currency from the file is used when the helper returns one, otherwise the
                // first currency in the table.
                dokument.Waluta = GetOrCreateWaluta(src.KodWaluty, uow) ?? walutaDomyslna;
                if (!string.IsNullOrWhiteSpace(src.KodWaluty))
                    dokument.SymbolWaluty = src.KodWaluty.Trim().ToUpperInvariant();
                dokument.NrZamowienia = src.NrZamowienia;

                // Kontrahent (nabywca)
                FakturaData.Kotrahent? kontrahent = GetOrCreateJpkFaKontrahent(uow, src, formaPlat);
                dokument.Kotrahent = kontrahent;
                FakturaData.FormaPlatnosci? formaPlatnosci = null;
                // Payment form and payment term come from the buyer's card when set, otherwise
                // from the defaults.
                if (kontrahent?.FormaPlatnosciID.HasValue == true)
                    formaPlatnosci = uow.FormyPlatnosci.FirstOrDefault(x => x.FormaPlatnosciID == kontrahent.FormaPlatnosciID);
                dokument.FormaPlatnosci = formaPlatnosci ?? formaPlat;
                FakturaData.TerminZaplaty? termin = null;
                if (kontrahent?.TerminZaplatyID.HasValue == true)
                    termin = uow.TerminyZaplaty.FirstOrDefault(x => x.TerminZaplatyID == kontrahent.TerminZaplatyID);
                dokument.TerminZaplaty = termin ?? uow.TerminyZaplaty.FirstOrDefault();
                // Konto z kartoteki kontrahenta -> przypisz do dokumentu.
                if (!string.IsNullOrWhiteSpace(kontrahent?.AccountNumber))
                    dokument.UstawKontoZTekstu(kontrahent.AccountNumber);

                // JPK_FA: ceny w brutto ⇒ sprzedaż od brutto, w przeciwnym razie od netto.
                dokument.SposobSprzedazy = src.CenyWBrutto
                    ? FakturaData.SposobSprzedazy.brutto
                    : FakturaData.SposobSprzedazy.netto;

                // Pozycje + tworzenie brakujących towarów, jednostek i stawek VAT.
                decimal sumaBrutto = 0m;
                // Each source line becomes a position, with goods, unit and VAT rate looked up or
                // created by helpers.
                foreach (Desktop2.Helpers.JpkFaWierszImport w in src.Wiersze)
                {
                    FakturaData.Towar towar = GetOrCreateJpkFaTowar(uow, w);
                    // Unit fallback order: the line's unit, then the goods' unit, then the unit
                    // flagged Domyslna, then the first unit.
                    FakturaData.JednostkaMiary? jm = GetOrCreateJednostka(uow, w.Jm)
                                                   ?? uow.JednostkiMiary.FirstOrDefault(x => x.JednostkaMiaryID == towar.JednostkaMiaryID)
                                                   ?? uow.JednostkiMiary.FirstOrDefault(x => x.Domyslna)
                                                   ?? uow.JednostkiMiary.FirstOrDefault();
                    FakturaData.StawkaVAT? stawka = GetOrCreateStawkaVat(uow, w.StawkaVat);

                    // A zero quantity is treated as 1, so values from unit prices are never zero
                    // only because of quantity.
                    decimal ilosc = w.Ilosc != 0 ? w.Ilosc : 1m;
                    // The rate is used as a percentage: 23 gives the factor 1.23 below.
                    decimal vatRate = StawkaProcentowa(stawka);
                    decimal cenaNetto = w.CenaNetto;
                    decimal cenaBrutto = w.CenaBrutto;
                    // Missing unit prices are derived from each other: net 100 at 23 gives gross
                    // 123.00, and gross 123 gives net 100.00.
                    if (cenaBrutto == 0 && cenaNetto != 0)
                        cenaBrutto = Math.Round(cenaNetto * (1m + vatRate / 100m), 2);
                    if (cenaNetto == 0 && cenaBrutto != 0)
                        cenaNetto = Math.Round(cenaBrutto / (1m + vatRate / 100m), 2);
                    // Values from the file win; only zero values are computed, e.g. quantity 3 at
                    // net 10.00 gives 30.00.
                    decimal wartoscNetto = w.WartoscNetto != 0 ? w.WartoscNetto : Math.Round(cenaNetto * ilosc, 2);
                    decimal wartoscBrutto = w.WartoscBrutto != 0 ? w.WartoscBrutto : Math.Round(cenaBrutto * ilosc, 2);
                    if (wartoscBrutto == 0 && wartoscNetto != 0)
                        wartoscBrutto = Math.Round(wartoscNetto * (1m + vatRate / 100m), 2);
                    // VAT is the rounded difference of gross and net, e.g. gross 36.90 and net
                    // 30.00 give 6.90.
                    decimal kwotaVat = Math.Round(wartoscBrutto - wartoscNetto, 2);

                    FakturaData.PozycjaDokumentu poz = uow.PozycjeDokumentu.Create(false);
                    poz.TowarID = towar.TowarID;
                    poz.NazwaPozycji = towar.Name;
                    if (jm != null) poz.JednostkaMiaryID = jm.JednostkaMiaryID;
                    if (stawka != null) poz.StawkaVATID = stawka.StawkaVATID;
                    poz.Ilosc = ilosc;
                    poz.CenaNetto = cenaNetto;
                    poz.CenaBrutto = cenaBrutto;
                    poz.WartoscNetto = wartoscNetto;
                    poz.WartoscBrutto = wartoscBrutto;
                    poz.KwotaVAT = kwotaVat;
                    dokument.PozycjeDokumentu.Add(poz);

                    // The line sum is used only when the file has no gross total.
                    sumaBrutto += wartoscBrutto;
                }

                // A non-zero gross total from the file wins over the line sum, and Pozostalo
                // starts equal to the full gross amount.
                dokument.WartoscBrutto = src.BruttoZJpk != 0 ? src.BruttoZJpk : sumaBrutto;
                dokument.Pozostalo = dokument.WartoscBrutto;

                // The key is built from the finished document, so duplicates are found only after
                // its lines are built; a duplicate is counted as skipped without an error and is
                // not added.
                string key = BuildDokumentImportKey(dokument);
                if (istniejace.Contains(key))
                {
                    report.SkippedCount++;
                    continue;
                }

                uow.Dokumenty.Add(dokument);
                istniejace.Add(key);
                report.ImportedCount++;
            }
            catch (Exception exf)
            {
                // An exception for one invoice counts it as skipped with its number in the error,
                // and the loop continues with the next one.
                report.SkippedCount++;
                report.Errors.Add("Faktura " + src.NumerDokumentu + ": " + exf.Message);
            }
        }

        // One SaveChanges for all added documents; an exception here is not caught and reaches the
        // caller.
        uow.SaveChanges();
        Refresh();
        return report;
    }


    private FakturaData.Kotrahent GetOrCreateJpkFaKontrahent(
        IFakturaDBContextUnitOfWork unitOfWork,
        Desktop2.Helpers.JpkFaFakturaImport src,
        FakturaData.FormaPlatnosci? defaultForma)
    {
        // Null buyer NIP and name become empty strings, so the checks below need no null tests.
        string nip = (src.NabywcaNIP ?? string.Empty).Trim();
        string nazwa = (src.NabywcaNazwa ?? string.Empty).Trim();

        if (!string.IsNullOrWhiteSpace(nip))
        {
            // Dashes and spaces are removed before comparing, so "123-456 78 90" and "1234567890"
            // match.
            string nipKlucz = nip.Replace("-", string.Empty).Replace(" ", string.Empty);
            // All contractors are loaded and compared in memory with the same normalization,
            // ignoring case; the first match wins.
            FakturaData.Kotrahent? existing = unitOfWork.Kotrahenci.ToList()
                .FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.NIP)
                                     && x.NIP.Replace("-", string.Empty).Replace(" ", string.Empty).Trim()
                                            .Equals(nipKlucz, StringComparison.OrdinalIgnoreCase));
            if (existing != null) return existing;
        }

        // With neither name nor NIP the shared unknown-contractor helper supplies the buyer.
        if (string.IsNullOrWhiteSpace(nazwa) && string.IsNullOrWhiteSpace(nip))
            return GetOrCreateUnknownKotrahent(unitOfWork);

        // Rozbij P_3B na ulica + "kod miejscowosc"
        Desktop2.Helpers.JpkFaAdres adres = Desktop2.Helpers.ImportJpkFaService.RozbijAdresP3B(src.NabywcaAdres);

        FakturaData.Kotrahent nowy = unitOfWork.Kotrahenci.Create(false);
        // The name falls back to the NIP; the NIP is stored trimmed but with its dashes and spaces
        // kept.
        nowy.Name = string.IsNullOrWhiteSpace(nazwa) ? nip : nazwa;
        nowy.NIP = nip;
        nowy.Adress = adres.Ulica;
        nowy.Code = adres.KodPocztowy;
        nowy.City = adres.Miejscowosc;
        if (defaultForma != null) nowy.FormaPlatnosciID = defaultForma.FormaPlatnosciID;
        unitOfWork.Kotrahenci.Add(nowy);
        // Saved at once, so a later invoice in the same import with the same NIP finds this buyer
        // in the lookup above.
        unitOfWork.SaveChanges();
        return nowy;
    }
}
