/*
 * Creates new documents for this collection in two ways: by importing records from delimited or
 * XML files, and by opening an editor for a new document. On the import path,
 * ImportDokumentyByOption picks and parses a file. ImportDokumentyFromManualRecords then groups
 * the records into documents with line items, skips any whose import key already exists, and saves
 * through a unit of work in batches. The three public start methods follow one sequence: validate
 * the category, get a selection from the picker or from stored defaults, check the operator's
 * permission, then ask the document manager service to show a new Dokument filled from that
 * selection. GlobalVar.KategoriaDok and GlobalVar.CzyNowyDokumentTrybSzybki are set along the way,
 * and settings keep the chosen defaults.
 */
#region

using Desktop2.Importing;
using DevExpress.Mvvm;
using FakturaData;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using System;
using Microsoft.EntityFrameworkCore;

#endregion

namespace Desktop2.ViewModels;

/// <summary>
/// Widok listy wszystkich dokumentów w systemie.
/// </summary>
public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
{
    /// <summary>
    /// Maps a free-text type from an import record to a TypDokumentuID. It tries these in order:
    /// blank text gives the sales invoice type, then GetTypDokumentu, then an exact Name match in
    /// the database, then keywords in the upper-cased text, and finally the sales invoice type.
    /// Example: "paragon fiskalny" with no exact match becomes "PARAGON FISKALNY", which contains
    /// PARAGON, so it resolves to the Paragon type.
    /// </summary>
    private int ResolveManualTypDokumentuId(string typeName)
    {
        if (string.IsNullOrWhiteSpace(typeName))
            return GetTypDokumentuIdByEnum(TypyDokumentowEnum.FVSprzedaz);

        var typDokumentuId = GetTypDokumentu(typeName);
        // Only a positive id counts as found; zero or a negative value falls through to the
        // database lookup.
        if (typDokumentuId > 0)
            return typDokumentuId;

        // A separate context is opened just for this query and disposed before the method
        // continues or returns.
        using (var context = new FakturaDBContext())
        {
            var typDokumentu = context.TypyDokumentow.FirstOrDefault(x => x.Name == typeName);
            if (typDokumentu != null)
                return typDokumentu.TypDokumentuID;
        }

        // The keyword checks run in this order. Text containing both PROFORMA and ZAM therefore
        // resolves to the proforma type, and any text containing the letters ZAM maps to the
        // customer order type.
        var normalized = typeName.Trim().ToUpperInvariant();

        if (normalized.Contains("PARAGON"))
            return GetTypDokumentuIdByEnum(TypyDokumentowEnum.Paragon);

        if (normalized.Contains("RACHUNEK"))
            return GetTypDokumentuIdByEnum(TypyDokumentowEnum.Rachunek);

        if (normalized.Contains("PROFORMA"))
            return GetTypDokumentuIdByEnum(TypyDokumentowEnum.FVProforma);

        if (normalized.Contains("ZAM"))
            return GetTypDokumentuIdByEnum(TypyDokumentowEnum.ZamowienieOdKlienta);

        return GetTypDokumentuIdByEnum(TypyDokumentowEnum.FVSprzedaz);
    }

    // Manual/legacy import path. Seeds document groups from one or more imported records.
    private ManualImportReport ImportDokumentyFromManualRecords(IEnumerable<ManualImportRecord> records, string sourceLabel, string sourcePath, bool importSupplementaryFiles)
{
    // The report collects imported and skipped counts and error messages; with no records it is
    // returned empty and nothing is touched.
    var report = new ManualImportReport();
    // Materialised once, because the records are counted here and grouped later.
    var importRecords = records.ToList();
    if (importRecords.Count == 0)
        return report;

    var uow = CreateUnitOfWork();
    // Defaults are ensured before any lookup below reads them from this unit of work.
    EnsureManualImportDefaults(uow);

    // Supplementary files are read only from the directory of sourcePath. Only firma.dat is
    // checked for existence here; the account and transfer files are passed on as they are.
    if (importSupplementaryFiles && !string.IsNullOrWhiteSpace(sourcePath))
    {
        var sourceDirectory = Path.GetDirectoryName(sourcePath) ?? string.Empty;
        if (!string.IsNullOrWhiteSpace(sourceDirectory))
        {
            var firmaPath = Path.Combine(sourceDirectory, "firma.dat");
            var kontaPath = Path.Combine(sourceDirectory, "konta.lst");
            var przelewyPath = Path.Combine(sourceDirectory, "przelewy.dat");

            if (File.Exists(firmaPath))
                AddPodatnik(sourcePath, uow);

            Vb6FlatFileImporter.ImportKontaLst(kontaPath, uow);
            Vb6FlatFileImporter.ImportPrzelewyDat(przelewyPath, uow);
            Vb6FlatFileImporter.ImportFakturyFromLegacyConfig(sourceDirectory, uow, null);
        }
    }

    // Every document needs a taxpayer. Without one, no group is imported and the report carries
    // this single error.
    var podatnik = uow.Podatnicy.FirstOrDefault();
    if (podatnik == null)
    {
        report.Errors.Add("Brak danych podatnika. Najpierw uzupełnij dane firmy albo importuj z katalogu zawierającego firma.dat.");
        return report;
    }

    // These fallbacks may be null. The payment form prefers the entry marked Domyslna and
    // otherwise takes the first one.
    var magazyn = uow.Magazyny.FirstOrDefault();
    var wersjaJezykowa = uow.WersjeJezykowe.FirstOrDefault();
    var defaultFormaPlatnosci = uow.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? uow.FormyPlatnosci.FirstOrDefault();
    var defaultWaluta = uow.Waluty.FirstOrDefault();

    // The key set also grows as documents are added in this run, so repeated documents within the
    // same file are skipped too.
    var existingKeys = BuildExistingDokumentKeys(uow);

    // Each group becomes one document and each record in it one line item. Records that share
    // number, type and issue date are merged, so a multi-line document must repeat these three
    // fields on every line. A headerless file supplies them as "col1".."col3", as read below.
    var groups = importRecords
        .GroupBy(x => $"{GetDokumentRecordValue(x, "numer", "nrdokumentu", "docno", "number", "col1")}|{GetDokumentRecordValue(x, "rodzaj", "typ", "doctype", "type", "col2")}|{GetDokumentRecordValue(x, "datawyst", "datawystawienia", "issuedate", "col3")}");

    foreach (var group in groups)
    {
        // Each group has its own try block, so a failing group is counted as skipped with its
        // message and the remaining groups still run.
        try
        {
            // Header fields come only from the first record of the group; the other records
            // contribute only line items.
            var firstRecord = group.First();
            var numerDokumentu = GetDokumentRecordValue(firstRecord, "numer", "nrdokumentu", "docno", "number", "col1");
            if (string.IsNullOrWhiteSpace(numerDokumentu))
            {
                report.SkippedCount++;
                report.Errors.Add($"{sourceLabel}: pominięto dokument bez numeru.");
                continue;
            }

            // The new entity is only added to uow.Dokumenty after the duplicate check below
            // passes.
            var dokument = uow.Dokumenty.Create(false);
            dokument.NumerDokumentu = numerDokumentu.Trim();
            dokument.TypDokumentuID = ResolveManualTypDokumentuId(GetDokumentRecordValue(firstRecord, "rodzaj", "typ", "doctype", "type", "col2"));
            // When ParseDate yields null, the issue date falls back to the current time; the other
            // dates stay null.
            dokument.DataWystawienia = ManualImportParsers.ParseDate(
                GetDokumentRecordValue(firstRecord, "datawyst", "datawystawienia", "issuedate", "col3")) ?? DateTime.Now;
            dokument.DataZakonczenia = ManualImportParsers.ParseDate(
                GetDokumentRecordValue(firstRecord, "datasprzed", "datasprzedazy", "saledate", "col4"));
            dokument.DataDokumentu = ManualImportParsers.ParseDate(
                GetDokumentRecordValue(firstRecord, "datadok", "documentdate"));
            dokument.DataZaplaty = ManualImportParsers.ParseDate(
                GetDokumentRecordValue(firstRecord, "datazapl", "paymentdate"));
            dokument.MiejsceWystawienia = GetDokumentRecordValue(firstRecord, "miejscewyst", "miejsce", "place");
            dokument.Uwagi = GetDokumentRecordValue(firstRecord, "uwagi", "notes");
            dokument.DodatkowyTekst = GetDokumentRecordValue(firstRecord, "dodtekst", "dodatkowytekst", "extra");
            dokument.Opis = GetDokumentRecordValue(firstRecord, "opis", "description");
            dokument.UstawKontoZTekstu(GetDokumentRecordValue(firstRecord, "numerkont", "kontobankowe", "accountnumber"));
            // A named payment form is resolved or created; a null result falls back to the default
            // taken earlier. Currency is handled the same way.
            dokument.FormaPlatnosci = GetOrCreateFormaPlatnosci(GetDokumentRecordValue(firstRecord, "sposobzapl", "formaplatnosci", "paymentmethod"), uow) ?? defaultFormaPlatnosci;
            dokument.TerminZaplaty = GetTerminZaplaty(GetDokumentRecordValue(firstRecord, "terminzapl", "terminplatnosci", "paymentterm"), uow);
            dokument.Waluta = GetOrCreateWaluta(GetDokumentRecordValue(firstRecord, "waluta", "currency"), uow) ?? defaultWaluta;
            dokument.PodatnikID = podatnik.PodatnikID;
            if (magazyn != null)
                dokument.MagazynID = magazyn.MagazynID;
            if (wersjaJezykowa != null)
                dokument.WersjaJezykowaID = wersjaJezykowa.WersjaJezykowaID;
            dokument.Kotrahent = GetOrCreateManualKotrahent(uow, firstRecord);

            // Running gross total of the line items, used only when the record gives no nonzero
            // total.
            decimal wartoscBrutto = 0;
            var zaplacono = ManualImportParsers.ParseDecimal(GetDokumentRecordValue(firstRecord, "zaplacono", "paid")) ?? 0m;

            foreach (var towarRecord in group)
            {
                var towar = GetOrCreateManualTowar(uow, towarRecord);
                // The unit of measure is the product's own one if it exists, otherwise the default
                // one, otherwise any; it can still be null, and then the line item's unit is left
                // unset.
                var jm = uow.JednostkiMiary.FirstOrDefault(x => x.JednostkaMiaryID == towar.JednostkaMiaryID)
                         ?? uow.JednostkiMiary.FirstOrDefault(x => x.Domyslna)
                         ?? uow.JednostkiMiary.FirstOrDefault();
                var stawkaVat = uow.StawkiVAT.FirstOrDefault(x => x.StawkaVATID == towar.StawkaVATID)
                                ?? uow.StawkiVAT.FirstOrDefault();

                // Missing values default to quantity 1, prices 0 and VAT 23. The percent sign is
                // stripped, so "8%" parses as 8.
                var ilosc = ManualImportParsers.ParseDecimal(GetDokumentRecordValue(towarRecord, "ilosc", "quantity", "qty")) ?? 1m;
                var cenaNetto = ManualImportParsers.ParseDecimal(GetDokumentRecordValue(towarRecord, "cenanetto", "netprice", "price")) ?? 0m;
                var cenaBrutto = ManualImportParsers.ParseDecimal(GetDokumentRecordValue(towarRecord, "cenabrutto", "grossprice")) ?? 0m;
                var stawkaVatValue = ManualImportParsers.ParseDecimal((GetDokumentRecordValue(towarRecord, "stawkavat", "vat", "vatrate") ?? "23").Replace("%", string.Empty)) ?? 23m;

                // A missing gross price is derived from the net price. Example: net 100, VAT 23
                // gives 100 × 1.23 = 123.00.
                if (cenaBrutto == 0 && cenaNetto != 0)
                    cenaBrutto = Math.Round(cenaNetto * (1 + (stawkaVatValue / 100m)), 2);

                // A missing net price is derived from the gross price. Example: gross 123, VAT 8
                // gives 123 / 1.08 = 113.888…, rounded to 113.89. When both prices are 0, both
                // stay 0.
                if (cenaNetto == 0 && cenaBrutto != 0)
                    cenaNetto = Math.Round(cenaBrutto / (1 + (stawkaVatValue / 100m)), 2);

                // Line values are rounded products, and VAT is the difference of the rounded
                // values, so net plus VAT equals gross. Example: net 10.00, gross 12.30, quantity
                // 3 gives 30.00, 36.90 and VAT 6.90.
                var wartoscNetto = Math.Round(cenaNetto * ilosc, 2);
                var wartoscBruttoPozycji = Math.Round(cenaBrutto * ilosc, 2);
                var kwotaVatPozycji = Math.Round(wartoscBruttoPozycji - wartoscNetto, 2);

                var pozycja = uow.PozycjeDokumentu.Create(false);
                pozycja.TowarID = towar.TowarID;
                pozycja.NazwaPozycji = towar.Name;
                if (jm != null)
                    pozycja.JednostkaMiaryID = jm.JednostkaMiaryID;
                if (stawkaVat != null)
                    pozycja.StawkaVATID = stawkaVat.StawkaVATID;
                pozycja.Ilosc = ilosc;
                pozycja.CenaNetto = cenaNetto;
                pozycja.CenaBrutto = cenaBrutto;
                pozycja.WartoscNetto = wartoscNetto;
                pozycja.WartoscBrutto = wartoscBruttoPozycji;
                pozycja.KwotaVAT = kwotaVatPozycji;
                dokument.PozycjeDokumentu.Add(pozycja);
                wartoscBrutto += wartoscBruttoPozycji;
            }

            // A nonzero explicit total from the record wins over the summed lines.
            var razemBrutto = ManualImportParsers.ParseDecimal(GetDokumentRecordValue(firstRecord, "razembrutto", "wartoscbrutto", "grosssum")) ?? 0m;
            dokument.WartoscBrutto = razemBrutto != 0 ? razemBrutto : wartoscBrutto;
            dokument.Zaplacono = zaplacono;
            // The remaining amount is clamped at zero. Example: total 100, paid 150 gives 0, not
            // −50.
            dokument.Pozostalo = Math.Max(0m, dokument.WartoscBrutto - zaplacono);

            // The key is built only after all fields are set, because it is computed from the
            // finished document.
            var importKey = BuildDokumentImportKey(dokument);
            if (existingKeys.Contains(importKey))
            {
                report.SkippedCount++;
                continue;
            }

            uow.Dokumenty.Add(dokument);
            existingKeys.Add(importKey);
            report.ImportedCount++;

            // Every 50 imported documents, the unit of work is saved and replaced. Keys and
            // fallback lookups are reloaded from the new unit so later documents refer to its
            // entities. Example: 120 documents are saved after 50 and 100, and the last 20 in the
            // final save.
            if (report.ImportedCount % 50 == 0)
            {
                uow.SaveChanges();
                uow = CreateUnitOfWork();
                EnsureManualImportDefaults(uow);
                existingKeys = BuildExistingDokumentKeys(uow);
                podatnik = uow.Podatnicy.FirstOrDefault();
                magazyn = uow.Magazyny.FirstOrDefault();
                wersjaJezykowa = uow.WersjeJezykowe.FirstOrDefault();
                defaultFormaPlatnosci = uow.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? uow.FormyPlatnosci.FirstOrDefault();
                defaultWaluta = uow.Waluty.FirstOrDefault();
            }
        }
        catch (Exception ex)
        {
            report.SkippedCount++;
            report.Errors.Add($"{sourceLabel}: {ex.Message}");
        }
    }

    // This final save covers the documents added since the last batch; Refresh then reloads the
    // collection.
    uow.SaveChanges();
    Refresh();
    return report;
}

/// <summary>
/// Dispatches by option. Faktura goes to ImportDokumentow; TXT, CSV and XMLCSV share the delimited
/// parser with default headers; XML reads the listed element names; any other option shows a
/// warning. Any exception while picking, parsing or importing is shown as an error message.
/// </summary>
private void ImportDokumentyByOption(ManualImportOption option, bool importSupplementaryFiles)
{
    try
    {
        if (option == ManualImportOption.Faktura)
        {
            ImportDokumentow();
            return;
        }

        string? filePath = null;
        List<ManualImportRecord>? records = null;

        switch (option)
        {
            case ManualImportOption.TXT:
            case ManualImportOption.CSV:
            case ManualImportOption.XMLCSV:
                filePath = OpenImportFile("Pliki CSV/TXT (*.csv;*.txt)|*.csv;*.txt|Wszystkie pliki (*.*)|*.*", ".csv");
                // A cancelled dialog returns without any message.
                if (string.IsNullOrWhiteSpace(filePath)) return;
                records = ManualImportParsers.ParseDelimitedFile(filePath, ManualDokumentDefaultHeaders);
                break;

            case ManualImportOption.XML:
                filePath = OpenImportFile("Pliki XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*", ".xml");
                if (string.IsNullOrWhiteSpace(filePath)) return;
                records = ManualImportParsers.ParseXmlFile(filePath, "dokument", "dokumenty", "invoice", "invoices", "record");
                break;

            default:
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.DokumentCollection_ImportFormatNieobslugiwany, Desktop2.Properties.Resources.DokumentCollection_ImportTytul, MessageButton.OK, MessageIcon.Warning);
                return;
        }

        // An empty parse result is reported here, so ImportDokumentyFromManualRecords only
        // receives records.
        if (records == null || records.Count == 0)
        {
            MessageBoxService.ShowMessage(Desktop2.Properties.Resources.TowarCollection_NieZnalezionoDanychDoImportu, Desktop2.Properties.Resources.DokumentCollection_ImportTytul, MessageButton.OK, MessageIcon.Warning);
            return;
        }

        // The file name labels error messages, and the full path locates the supplementary files.
        var report = ImportDokumentyFromManualRecords(records, Path.GetFileName(filePath), filePath, importSupplementaryFiles);
        // The warning icon appears when the report holds any error.
        MessageBoxService.ShowMessage(report.ToMessage("dokumentów"), Desktop2.Properties.Resources.DokumentCollection_ImportTytul, MessageButton.OK,
            report.HasErrors ? MessageIcon.Warning : MessageIcon.Information);
    }
    catch (Exception ex)
    {
        MessageBoxService.ShowMessage(string.Format(Desktop2.Properties.Resources.DokumentCollection_ImportNiePowiodlSie, ex.Message), Desktop2.Properties.Resources.DokumentCollection_ImportTytul, MessageButton.OK, MessageIcon.Error);
    }
}

/// <summary>
/// Returns null when the dialog is cancelled or closed, because ShowDialog returns a nullable bool.
/// </summary>
private static string? OpenImportFile(string filter, string defaultExtension)
{
    Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
    dialog.DefaultExt = defaultExtension;
    dialog.Filter = filter;
    return dialog.ShowDialog() == true ? dialog.FileName : null;
}

/// <summary>
/// Uses the document service from GetDocumentServiceForNewDoc.
/// </summary>
private void StartNewDokument(KategorieDokumentowEnum kategoria)
    {
        StartNewDokumentFromContext(GetDocumentServiceForNewDoc(), kategoria);
    }

    // Otwiera ekran wyboru parametrów dla nowego dokumentu i startuje widok wybranej kategorii.

    public static void StartNewDokumentFromContext(DevExpress.Mvvm.IDocumentManagerService? docService, KategorieDokumentowEnum kategoria)
    {
        if (docService == null) return;
        // The category is stored globally before validation, so an unsupported category is
        // recorded even though nothing opens.
        GlobalVar.KategoriaDok = kategoria;

        // obsługujemy tutaj wyłącznie trzy kategorie zawarte w Enum KategorieDokumentow
        if (kategoria != KategorieDokumentowEnum.DokumentySprzedazowe &&
            kategoria != KategorieDokumentowEnum.DokumentyZakupowe &&
            kategoria != KategorieDokumentowEnum.DokumentyZamowienia)
        {
            return;
        }

        NewDokumentSelectionOptions? selection = null;
        // With the skip setting off, the picker is shown and cancelling it aborts. With it on, the
        // selection comes from stored defaults.
        if (!Desktop2.Properties.Settings.Default.SkipNewDokumentPicker)
        {
            selection = ShowNewDokumentPicker(kategoria);
            if (selection == null)
                return;
        }

        if (selection == null)
            selection = CreateSelectionFromDefaults(kategoria);

        if (selection == null)
            return;

        // Permission is checked before the settings are written, so a denied choice is not
        // remembered.
        if (!WolnoWystawic(selection.TypDokumentuEnum))
            return;

        // The picker's skip checkbox decides whether the next call shows the picker at all.
        Desktop2.Properties.Settings.Default.SkipNewDokumentPicker = selection.IsSkipDialogEnabled;
        SaveSelectionDefaults(selection);
        Desktop2.Properties.Settings.Default.Save();
        GlobalVar.CzyNowyDokumentTrybSzybki = selection.IsSzybkieWystawianie;

        // The selection reaches the new Dokument through ApplySelectionToDokument in the callback
        // passed here.
        var parameter = new object();
        docService.ShowNewEntityDocument<FakturaData.Dokument>(
            parameter,
            dok => ApplySelectionToDokument(dok, selection)
        );
    }
    // Wystawia fakturę sprzedaży bez pickera.

    public static void StartNowaFakturaVAT(DevExpress.Mvvm.IDocumentManagerService? docService)
    {
        // Shortcut for the sales category.
        StartNowyDokumentDomyslnyTyp(docService, KategorieDokumentowEnum.DokumentySprzedazowe);
    }

    // Wystawia dokument typu wymuszonego dla kategorii, bez otwierania pickera.

    public static void StartNowyDokumentDomyslnyTyp(DevExpress.Mvvm.IDocumentManagerService? docService, KategorieDokumentowEnum kategoria)
    {
        if (docService == null) return;
        if (kategoria != KategorieDokumentowEnum.DokumentySprzedazowe &&
            kategoria != KategorieDokumentowEnum.DokumentyZakupowe &&
            kategoria != KategorieDokumentowEnum.DokumentyZamowienia)
        {
            return;
        }

        // Unlike StartNewDokumentFromContext, the category is stored only after it passes
        // validation.
        GlobalVar.KategoriaDok = kategoria;

        // Timing and SQL counters are reset at entry, logged after each step, and reported once
        // the window is shown.
        var sw = System.Diagnostics.Stopwatch.StartNew();
        App.PerfSqlReset();
        App.LogStartup($"PERF: StartNowyDokumentDomyslnyTyp ENTER (kategoria={kategoria}).");

        // The defaults supply currency, language and the other options; the type is then replaced
        // by the forced one.
        var selection = CreateSelectionFromDefaults(kategoria);
        App.LogStartup($"PERF: StartNowyDokumentDomyslnyTyp - po CreateSelectionFromDefaults: {sw.ElapsedMilliseconds} ms.");
        if (selection == null)
            return;

        // Wymuszony rodzaj dokumentu dla kategorii (FV/PZ/Zamowienie).
        var wymuszony = kategoria switch
        {
            KategorieDokumentowEnum.DokumentyZakupowe => TypyDokumentowEnum.PZ,
            KategorieDokumentowEnum.DokumentyZamowienia => TypyDokumentowEnum.ZamowienieOdKlienta,
            _ => TypyDokumentowEnum.FVSprzedaz
        };
        // The forced type is looked up by enum. If no row matches, the selection keeps the default
        // type. This path saves no settings, so the stored defaults stay unchanged.
        using (var dbLookup = new FakturaData.FakturaDBContext())
        {
            var matching = dbLookup.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == wymuszony);
            if (matching != null)
            {
                selection.TypDokumentuID = matching.TypDokumentuID;
                selection.TypDokumentuEnum = matching.TypyDokumentowEnum;
                selection.NazwaDokumentu = matching.Name;
            }
        }

        // The permission check uses the forced type when a row was found.
        if (!WolnoWystawic(selection.TypDokumentuEnum))
            return;

        GlobalVar.CzyNowyDokumentTrybSzybki = selection.IsSzybkieWystawianie;

        var parameter = new object();
        App.LogStartup($"PERF: StartNowyDokumentDomyslnyTyp - przed ShowNewEntityDocument: {sw.ElapsedMilliseconds} ms.");
        docService.ShowNewEntityDocument<FakturaData.Dokument>(
            parameter,
            dok => ApplySelectionToDokument(dok, selection)
        );
        App.LogStartup($"PERF: StartNowyDokumentDomyslnyTyp EXIT - RAZEM {sw.ElapsedMilliseconds} ms (okno widoczne).");
        App.PerfSqlRaport("cale otwarcie");
    }

    // Zawsze pokazuje picker.

    public static void StartNewDokumentZPickerem(DevExpress.Mvvm.IDocumentManagerService? docService, KategorieDokumentowEnum kategoria)
    {
        // The picker is shown whatever SkipNewDokumentPicker says, but the setting is then
        // overwritten with the checkbox value, so the picker can be turned back on from here.
        if (docService == null) return;

        if (kategoria != KategorieDokumentowEnum.DokumentySprzedazowe &&
            kategoria != KategorieDokumentowEnum.DokumentyZakupowe &&
            kategoria != KategorieDokumentowEnum.DokumentyZamowienia)
        {
            return;
        }

        GlobalVar.KategoriaDok = kategoria;

        var selection = ShowNewDokumentPicker(kategoria);
        if (selection == null)
            return;

        if (!WolnoWystawic(selection.TypDokumentuEnum))
            return;

        Desktop2.Properties.Settings.Default.SkipNewDokumentPicker = selection.IsSkipDialogEnabled;
        SaveSelectionDefaults(selection);
        Desktop2.Properties.Settings.Default.Save();
        GlobalVar.CzyNowyDokumentTrybSzybki = selection.IsSzybkieWystawianie;

        var parameter = new object();
        docService.ShowNewEntityDocument<FakturaData.Dokument>(
            parameter,
            dok => ApplySelectionToDokument(dok, selection)
        );
    }

    /// <summary>
    /// Blokada przed otworzeniem nowego dokumentu gdy operator nie ma uprawnienia do wystawiania dokumentu danego typu.
    /// </summary>
    private static bool WolnoWystawic(TypyDokumentowEnum typ)
    {
        // When issuing is not allowed, a warning is shown and false stops the caller.
        if (Desktop2.Helpers.SesjaUzytkownika.MoznaWystawic(typ)) return true;
        Desktop2.Helpers.Komunikaty.Ostrzezenie("Nie masz uprawnień do wystawiania dokumentów tej grupy. Skontaktuj się z administratorem.", "Uprawnienia", null);
        return false;
    }

    /// <summary>
    /// Both the dialog result and WasClosedByOk must confirm before options are built; otherwise
    /// the caller gets null. Owner may be null when there is no current application.
    /// </summary>
    private static NewDokumentSelectionOptions? ShowNewDokumentPicker(KategorieDokumentowEnum kategoria)
    {
        var viewModel = new NewDokumentPickerViewModel(kategoria);
        var wnd = new Desktop2.Views.NewDokumentPickerWindow
        {
            Owner = System.Windows.Application.Current?.MainWindow,
            DataContext = viewModel
        };

        var ok = wnd.ShowDialog() == true;
        if (!ok || !viewModel.WasClosedByOk())
            return null;

        return viewModel.BuildSelectionOptions();
    }

    /// <summary>
    /// The type id is stored under the setting for the selection's category. Currency, language,
    /// sales mode and the flags are written for every category. Saving is left to the callers.
    /// </summary>
    private static void SaveSelectionDefaults(NewDokumentSelectionOptions selection)
    {
        if (selection == null) return;

        if (selection.KategoriaDokumentu == KategorieDokumentowEnum.DokumentyZakupowe)
        {
            Desktop2.Properties.Settings.Default.TypDokumentuZakup = selection.TypDokumentuID;
        }
        else if (selection.KategoriaDokumentu == KategorieDokumentowEnum.DokumentyZamowienia)
        {
            Desktop2.Properties.Settings.Default.TypDokumentuZamowienie = selection.TypDokumentuID;
        }
        else if (selection.KategoriaDokumentu == KategorieDokumentowEnum.DokumentySprzedazowe)
        {
            Desktop2.Properties.Settings.Default.TypDokumentuSprzedaz = selection.TypDokumentuID;
        }

        Desktop2.Properties.Settings.Default.WalutaDokument = selection.WalutaID;
        Desktop2.Properties.Settings.Default.WersjaJezykowaDokument = selection.WersjaJezykowaID;
        Desktop2.Properties.Settings.Default.SposobSprzedazyDokument = (int)selection.SposobSprzedazy;
        Desktop2.Properties.Settings.Default.SzybkieWystawianieDokument = selection.IsSzybkieWystawianie;
        Desktop2.Properties.Settings.Default.SplitPaymentDokument = selection.SplitPayment;
        Desktop2.Properties.Settings.Default.FakturaUproszczona = selection.IsFakturaUproszczona;
    }
}
