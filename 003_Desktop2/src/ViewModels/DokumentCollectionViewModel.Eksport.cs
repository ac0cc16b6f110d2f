/*
 * Provides the clipboard copy and the export actions (PDF, .fkt, KIR, JPK_FA, KSeF, GLS ADE,
 * Rewizor GT, Szark, JPK_V7M) for the document list. Most actions take their documents from
 * GetExportSource, stop with an information box if the list is empty, then ask for a folder, file
 * or parameters and hand the list to an export service. JPK_FA instead queries the unit of work
 * for a date range, and KSeF filters by selection only when KSeFSelectedOnly is set. Every
 * outcome, including caught exceptions, is reported through MessageBoxService. The only state the
 * methods share is the grid selection (SelectedEntities, SelectedEntity) and the cached clipboard
 * command.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Desktop2.Common.ViewModel;
using Desktop2.Exporting;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Importing;
using Desktop2.Integrations.KSeF;
using FakturaData;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<FakturaData.Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Builds one tab-separated line per document (number, issue date, buyer name, NIP, gross
        /// value, amount remaining), so pasting into a spreadsheet gives one row per document with
        /// six columns.
        /// </summary>
        public void CopyDokumentySelectionToClipboard()
        {
            // The multi-selection wins. If it is null or empty, the single focused SelectedEntity
            // is used. For example, three highlighted rows give three lines, and no highlight but
            // a focused row gives one.
            var rows = SelectedEntities != null && SelectedEntities.Count > 0
                ? SelectedEntities.ToList()
                : SelectedEntity != null ? new List<Dokument> { SelectedEntity } : new List<Dokument>();

            // With nothing to copy the method returns silently, and the clipboard and message box
            // are left untouched.
            if (rows.Count == 0)
                return;

            var sb = new System.Text.StringBuilder();
            foreach (var d in rows)
            {
                // Null number or NIP becomes an empty field, so later columns stay aligned.
                // Amounts use the "0.00" format, so 1234.5 becomes "1234.50", with the current
                // culture's decimal separator.
                sb.AppendLine(string.Join("\t",
                    d.NumerDokumentu ?? string.Empty,
                    d.DataWystawienia.ToShortDateString(),
                    d.NazwaNabywcyZFaktury(),
                    d.Kotrahent?.NIP ?? string.Empty,
                    d.WartoscBrutto.ToString("0.00"),
                    d.Pozostalo.ToString("0.00")));
            }

            // Replaces whatever text the clipboard held, and only then confirms to the user.
            Clipboard.SetText(sb.ToString());
            MessageBoxService.ShowMessage(
                Properties.Resources.DokumentCollection_SkopiowanoDoSchowka, Properties.Resources.DokumentCollection_TytulSchowek, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Created once on first access and cached in _ClipboardCommand. Its can-execute test
        /// repeats the selection check of CopyDokumentySelectionToClipboard, so the command is
        /// disabled exactly when the copy would return without doing anything.
        /// </summary>
        public ICommand ClipboardCommand
        {
            get
            {
                if (_ClipboardCommand == null)
                {
                    _ClipboardCommand = new DelegateCommand(
                        () => CopyDokumentySelectionToClipboard(),
                        () => (SelectedEntities != null && SelectedEntities.Count > 0) || SelectedEntity != null);
                }
                return _ClipboardCommand;
            }
        }

        /// <summary>
        /// Writes one PDF per document into a folder the user picks. A failure on one document is
        /// counted and the loop continues, so one bad document does not stop the batch.
        /// </summary>
        public virtual void PDF()
        {
            var items = GetExportSource();
            if (items.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.Msg_BrakDokumentowDoEksportu, Properties.Resources.TowarCollection_EksportPdf, MessageButton.OK, MessageIcon.Information);
                return;
            }

            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Wybierz folder do zapisu plików PDF";
                dlg.ShowNewFolderButton = true;
                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;
                string folder = dlg.SelectedPath;
                int sukcesy = 0, bledy = 0;
                // The print style is read once before the loop, so every document in the batch is
                // rendered with the same style.
                int styl = Desktop2.Properties.Settings.Default.StylWydruku;
                foreach (var d in items)
                {
                    try
                    {
                        // Report pages are generated with CreateDocument before ExportToPdf writes
                        // them to disk.
                        var report = Desktop2.Reports.DokumentReportFactory.Create(d, styl);
                        report.CreateDocument();
                        // A null document number falls back to "dok_" plus the ID, so ID 57 gives
                        // "dok_57". Otherwise the number is sanitized, so "FV/12/A" becomes
                        // "FV_12_A".
                        string safeName = SanitizeFileName(d.NumerDokumentu ?? "dok_" + d.DokumentID);
                        string filePath = Path.Combine(folder, safeName + ".pdf");
                        // Keeps an existing file from being overwritten, including one written
                        // earlier in the same batch when two documents share a number.
                        filePath = GetUniqueFilePath(filePath);
                        report.ExportToPdf(filePath);
                        sukcesy++;
                    }
                    catch
                    {
                        // Any exception from building, naming or writing is swallowed here. The
                        // user only sees how many documents failed, not why.
                        bledy++;
                    }
                }
                // Reports successes out of the total, for example 8 of 10. The error line is
                // appended only when at least one document failed.
                string wynik = string.Format(Properties.Resources.DokumentCollection_EksportPdfWynik, sukcesy, items.Count);
                if (bledy > 0)
                    wynik += "\n" + string.Format(Properties.Resources.DokumentCollection_EksportPdfBledy, bledy);
                MessageBoxService.ShowMessage(wynik, Properties.Resources.TowarCollection_EksportPdf, MessageButton.OK, MessageIcon.Information);
            }
        }

        /// <summary>
        /// Replaces each of the characters / \ : * ? " &lt; &gt; | with an underscore, then trims
        /// leading and trailing whitespace.
        /// </summary>
        private static string SanitizeFileName(string name)
        {
            return System.Text.RegularExpressions.Regex.Replace(name, "[/\\\\:*?\"<>|]", "_").Trim();
        }

        /// <summary>
        /// Returns the path unchanged if no file exists there. Otherwise it tries _1, _2 and so on
        /// before the extension: if "A.pdf" and "A_1.pdf" exist, the result is "A_2.pdf".
        /// </summary>
        private static string GetUniqueFilePath(string filePath)
        {
            if (!File.Exists(filePath))
                return filePath;
            string dir = Path.GetDirectoryName(filePath);
            string nameWithoutExt = Path.GetFileNameWithoutExtension(filePath);
            string ext = Path.GetExtension(filePath);
            int n = 1;
            while (File.Exists(filePath))
            {
                filePath = Path.Combine(dir, nameWithoutExt + "_" + n + ext);
                n++;
            }
            return filePath;
        }

        /// <summary>
        /// The whole list goes to Vb6FlatFileExporter in a single call. The returned count is shown
        /// next to the list size and folder, so a shortfall is visible to the user.
        /// </summary>
        public virtual void Fkt()
        {
            var items = GetExportSource();
            if (items.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.Msg_BrakDokumentowDoEksportu, Properties.Resources.DokumentCollection_TytulEksportFkt, MessageButton.OK, MessageIcon.Information);
                return;
            }

            using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
            {
                dlg.Description = "Wybierz folder do zapisu plików .fkt";
                dlg.ShowNewFolderButton = true;

                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                try
                {
                    int count = Vb6FlatFileExporter.EksportujLista(items, dlg.SelectedPath);
                    MessageBoxService.ShowMessage(
                        string.Format(Properties.Resources.DokumentCollection_EksportFktWynik, count, items.Count, dlg.SelectedPath),
                        Properties.Resources.DokumentCollection_TytulEksportFkt, MessageButton.OK, MessageIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBoxService.ShowMessage(
                        string.Format(Properties.Resources.DokumentCollection_EksportFktBlad, ex.Message),
                        Properties.Resources.DokumentCollection_TytulEksportFkt, MessageButton.OK, MessageIcon.Error);
                }
            }
        }

        /// <summary>
        /// Menu KIR → pozycja ogólna (eksport wg filtra).
        /// </summary>
        public virtual void KIR()
        {
            // Uses GetExportSource's default source, while KIRWszystkie and KIRZaznaczone force
            // all documents or only the selected ones.
            KirCore(GetExportSource());
        }

        public void KIRWszystkie()
        {
            KirCore(GetExportSource(tylkoZaznaczone: false));
        }

        public void KIRZaznaczone()
        {
            KirCore(GetExportSource(tylkoZaznaczone: true));
        }

        /// <summary>
        /// Shared by the three KIR entry points. The success box reports source.Count, the number
        /// of documents passed in, not a count returned by the service.
        /// </summary>
        private void KirCore(List<FakturaData.Dokument> source)
        {
            if (source.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.Msg_BrakDokumentowDoEksportu, Properties.Resources.Towar_EksportXml, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // A false result ends the method with no further message from this method.
            if (!StructuredXmlExportService.ExportDokumentyKIR(source))
                return;

            MessageBoxService.ShowMessage(
                string.Format(Properties.Resources.DokumentCollection_EksportXmlWynik, source.Count),
                Properties.Resources.Towar_EksportXml, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Menu JPK → pozycja ogólna (eksport wg filtra).
        /// </summary>
        public virtual void JpkFa()
        {
            JpkFaCore(tylkoZaznaczone: false);
        }

        public void JpkFaZaznaczone()
        {
            JpkFaCore(tylkoZaznaczone: true);
        }

        /// <summary>
        /// Reads the first taxpayer from a new unit of work; it may be null and is passed to the
        /// exporter as is. The parameter dialog is prefilled with that taxpayer's tax office code
        /// and with a document count for the dialog's default period. After the user confirms, the
        /// documents are queried again for the confirmed period.
        /// </summary>
        private void JpkFaCore(bool tylkoZaznaczone)
        {
            var uow = CreateUnitOfWork();
            var podatnik = uow.Podatnicy.FirstOrDefault();

            var dlg = new Desktop2.Views.JpkFaParametryView();

            // Domyślny kod urzędu z bazy
            if (podatnik != null && podatnik.UrzadSkarbowy != null && !string.IsNullOrWhiteSpace(podatnik.UrzadSkarbowy.Code))
                dlg.KodUrzedu = podatnik.UrzadSkarbowy.Code;

            // Making the main window the owner keeps the modal dialog above it.
            dlg.Owner = Application.Current.MainWindow;

            // Liczba dokumentów w domyślnym okresie
            var startDate = dlg.DataOd;
            var endDate = dlg.DataDo;
            // Null means no selection filter. With tylkoZaznaczone set and nothing selected, the
            // set is empty, so every document is filtered out and the empty-period message
            // appears.
            var zaznaczoneIds = tylkoZaznaczone
                ? new HashSet<int>((SelectedEntities ?? Enumerable.Empty<Dokument>()).Select(d => d.DokumentID))
                : null;
            // The lower bound compares the full DateTime, and the upper bound compares only the
            // date part. A document dated at 15:30 on the DataDo day is still included. The whole
            // period is loaded before the selection filter runs in memory.
            var napoziomDocs = uow.Dokumenty
                .Where(d => d.DataWystawienia >= startDate && d.DataWystawienia.Date <= endDate)
                .ToList();
            if (zaznaczoneIds != null)
                napoziomDocs = napoziomDocs.Where(d => zaznaczoneIds.Contains(d.DokumentID)).ToList();
            dlg.SetDocumentCount(napoziomDocs.Count);
            bool? dialogResult = dlg.ShowDialog();
            // Both a true dialog result and Confirmed are required. Closing the window any other
            // way cancels.
            if (dialogResult != true || !dlg.Confirmed)
                return;
            DateTime dataOd = dlg.DataOd;
            DateTime dataDo = dlg.DataDo;
            int celZlozenia = dlg.CelZlozenia;
            string kodUrzedu = dlg.KodUrzedu;

            // Filtruj dokumenty po okresie i opcjonalnie po zaznaczeniu
            var filteredDocs = uow.Dokumenty
                .Where(d => d.DataWystawienia >= dataOd && d.DataWystawienia.Date <= dataDo)
                .ToList();
            // Same in-memory selection filter as for the preview count, now applied to the
            // confirmed period.
            if (zaznaczoneIds != null)
                filteredDocs = filteredDocs.Where(d => zaznaczoneIds.Contains(d.DokumentID)).ToList();

            // The message includes both period bounds, so the user can see which range came up
            // empty.
            if (filteredDocs.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    string.Format(Properties.Resources.DokumentCollection_JpkFaBrakDokumentowWOkresie, dataOd, dataDo),
                    Properties.Resources.FakturaDBContext_JpkFa, MessageButton.OK, MessageIcon.Information);
                return;
            }

            try
            {
                // A success message appears only when the export returns true. Any exception is
                // shown in an error box instead of propagating.
                if (StructuredXmlExportService.ExportDokumentyJpkFa(filteredDocs, podatnik, dataOd, dataDo, celZlozenia, kodUrzedu))
                {
                    MessageBoxService.ShowMessage(
                        string.Format(Properties.Resources.DokumentCollection_JpkFaWygenerowano, dataOd, dataDo, filteredDocs.Count),
                        Properties.Resources.FakturaDBContext_JpkFa, MessageButton.OK, MessageIcon.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(
                    string.Format(Properties.Resources.DokumentCollection_JpkFaBlad, ex.Message),
                    Properties.Resources.FakturaDBContext_JpkFa, MessageButton.OK, MessageIcon.Error);
            }
        }

        public virtual void KSeF()
        {
            // Runs the folder sync with wymus set to true before anything else, including before
            // the selection check below.
            FktSyncService.SyncFolderIfFktMode(CreateUnitOfWork(), wymus: true);
            HashSet<int> ksefSelectedIds = null;
            // A null ksefSelectedIds passes no selection restriction to ExportUnsent. When
            // KSeFSelectedOnly is set, an empty selection stops here with a message.
            if (KSeFSelectedOnly)
            {
                ksefSelectedIds = SelectedEntities != null
                    ? new HashSet<int>(SelectedEntities.Select(d => d.DokumentID))
                    : new HashSet<int>();
                if (ksefSelectedIds.Count == 0)
                {
                    MessageBoxService.ShowMessage(
                        Properties.Resources.DokumentCollection_KsefNieZaznaczono, Properties.Resources.DokumentCollection_TytulEksportKsefFa3, MessageButton.OK, MessageIcon.Information);
                    return;
                }
            }

            var uow = CreateUnitOfWork();
            var podatnik = uow.Podatnicy.FirstOrDefault();
            // Unlike JPK_FA, KSeF refuses to run without taxpayer data.
            if (podatnik == null)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.DokumentCollection_KsefBrakDanychPodatnika, Properties.Resources.DokumentCollection_TytulEksportKsefFa3, MessageButton.OK, MessageIcon.Warning);
                return;
            }

            try
            {
                int count;
                // The export runs against its own FakturaDBContext, separate from the unit of work
                // above, and the context is disposed as soon as ExportUnsent returns.
                using (var context = new FakturaDBContext())
                {
                    count = KSeFExportService.ExportUnsent(context, podatnik, ksefSelectedIds, new KSeFExportMessageBoxInteraction(MessageBoxService, null));
                }

                // Zero exported documents gets its own message. Otherwise the count is shown
                // together with KSeFService.Instance.OutPath.
                if (count == 0)
                    MessageBoxService.ShowMessage(
                        Properties.Resources.DokumentCollection_KsefBrakDoEksportu, Properties.Resources.DokumentCollection_TytulEksportKsefFa3, MessageButton.OK, MessageIcon.Information);
                else
                    MessageBoxService.ShowMessage(
                        string.Format(Properties.Resources.DokumentCollection_KsefWyeksportowano, count, KSeFService.Instance.OutPath),
                        Properties.Resources.DokumentCollection_TytulEksportKsefFa3, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(
                    string.Format(Properties.Resources.DokumentCollection_KsefBladEksportu, ex.Message),
                    Properties.Resources.DokumentCollection_TytulEksportKsefFa3, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Asks for GLS parameters first, showing the document count, then for the target file.
        /// Cancelling either step exits without a message.
        /// </summary>
        public virtual void Gls()
        {
            var items = GetExportSource();
            if (items.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.Msg_BrakDokumentowDoEksportu, Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Information);
                return;
            }

            var dlg = new Desktop2.Views.GlsExportView();
            dlg.Owner = Application.Current.MainWindow;
            dlg.SetDocumentCount(items.Count);
            bool? ok = dlg.ShowDialog();
            if (ok != true || !dlg.Confirmed)
                return;

            // AddExtension appends .txt when the user types a name without an extension, and the
            // suggested name is GLS_ADE.txt.
            var sfd = new Microsoft.Win32.SaveFileDialog
            {
                AddExtension = true,
                Filter = "Plik tekstowy ADE (*.txt)|*.txt",
                DefaultExt = ".txt",
                FileName = "GLS_ADE.txt"
            };
            if (sfd.ShowDialog() != true)
                return;

            try
            {
                // Parameters are read from the dialog after it has closed, so they reflect what
                // the user confirmed.
                var param = dlg.BuildParametry();
                int count = Desktop2.Helpers.GlsExportService.Eksportuj(items, param, sfd.FileName);
                // A count of zero gets a separate message from the success box, which shows the
                // count against the list size and the file path.
                if (count == 0)
                    MessageBoxService.ShowMessage(
                        Properties.Resources.DokumentCollection_GlsBrakKontrahentow, Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Information);
                else
                    MessageBoxService.ShowMessage(
                        string.Format(Properties.Resources.DokumentCollection_GlsWygenerowano, count, items.Count, sfd.FileName),
                        Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(
                    string.Format(Properties.Resources.DokumentCollection_GlsBlad, ex.Message),
                    Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Menu Rewizor GT → pozycja ogólna (eksport wg filtra).
        /// </summary>
        public virtual void RewizorGt()
        {
            // Same entry-point pattern as KIR: the default source here, all documents or only the
            // selected ones in the two variants below.
            RewizorGtCore(GetExportSource());
        }

        public void RewizorGtWszystkie()
        {
            RewizorGtCore(GetExportSource(tylkoZaznaczone: false));
        }

        public void RewizorGtZaznaczone()
        {
            RewizorGtCore(GetExportSource(tylkoZaznaczone: true));
        }

        private void RewizorGtCore(List<FakturaData.Dokument> source)
        {
            if (source.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.Msg_BrakDokumentowDoEksportu, Properties.Resources.DokumentCollection_TytulEksportRewizorGt, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // A false result from the Rewizor export ends the method with no success box. On
            // success the box reports the number of documents passed in.
            if (!LegacyAccountingExportService.ExportDokumentyRewizor(source))
                return;

            MessageBoxService.ShowMessage(
                string.Format(Properties.Resources.DokumentCollection_RewizorWyeksportowano, source.Count),
                Properties.Resources.DokumentCollection_TytulEksportRewizorGt, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Uses only the default export source, with no selected-only variant. The empty check,
        /// false-result exit and success message follow the same pattern as Rewizor GT.
        /// </summary>
        public virtual void Szark()
        {
            var items = GetExportSource();
            if (items.Count == 0)
            {
                MessageBoxService.ShowMessage(
                    Properties.Resources.Msg_BrakDokumentowDoEksportu, Properties.Resources.DokumentCollection_TytulEksportSzark, MessageButton.OK, MessageIcon.Information);
                return;
            }

            if (!LegacyAccountingExportService.ExportDokumentySzark(items))
                return;

            MessageBoxService.ShowMessage(
                string.Format(Properties.Resources.DokumentCollection_SzarkWyeksportowano, items.Count),
                Properties.Resources.DokumentCollection_TytulEksportSzark, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Menu JPK_V7M → pozycja ogólna (eksport wg filtra).
        /// </summary>
        public virtual void JpkV7M()
        {
            // JpkV7M and JpkV7MZaznaczone differ only in the tylkoZaznaczone flag passed down.
            JpkV7MCore(tylkoZaznaczone: false);
        }

        public void JpkV7MZaznaczone()
        {
            JpkV7MCore(tylkoZaznaczone: true);
        }

        private void JpkV7MCore(bool tylkoZaznaczone)
        {
            // JPK_V7M shares its core with the JPK_V7 path, with isKwartalny set to false.
            JpkV7Core(tylkoZaznaczone: tylkoZaznaczone, isKwartalny: false);
        }
    }
}
