/*
 * Reads the response files (.info and .error) that a KSeF client writes into per-NIP folders. It
 * matches each file to a document, sets the document's KSeF status and number, then saves once and
 * broadcasts a change message per document. The engine UpdateStatuses(ctx, nip, info) loads one
 * snapshot of candidate documents, indexed by generated name and by document number. It copies
 * archived .info files back for documents still lacking a number, then processes .info files
 * before .error files, and both passes share the tracked entities and the list of changed ids.
 * Separate exporters write signal text files: KSeF numbers whose QR image is missing, and numbers
 * of deleted invoices. Most I/O and database errors are swallowed, so a failure shows up as zero
 * updates or a missing file rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Mvvm;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using Desktop2.Common.ViewModel;
using Desktop2.Importing;

namespace Desktop2.Integrations.KSeF
{
    public static class KSeFStatusUpdateService
    {
        /// <summary>
        /// Returns true only when at least one document changed; a disabled service or any
        /// exception from the context or the engine gives false. The context lives only for this
        /// call.
        /// </summary>
        public static bool UpdateStatuses(KSeFService service)
        {
            if (!service.IsEnabled) return false;
            try
            {
                using (var ctx = new FakturaDBContext())
                    return UpdateStatuses(ctx, service.GetEffectiveNip(), null) > 0;
            }
            catch { return false; }
        }

        /// <summary>
        /// Writes qr_regen_list.txt with one "KSeFNumber|DocumentNumber" line per sales document
        /// that has no "&lt;sanitized number&gt;.jpg" in QrCodesPath. The old signal file is
        /// removed first, so an empty result or a database error leaves no file at all.
        /// </summary>
        public static void ExportMissingQRCodesToSignal(KSeFService service)
        {
            if (!service.IsEnabled) return;
            string qrPath = service.QrCodesPath;
            string signalPath = service.SignalPath;
            string signalFile = Path.Combine(signalPath, "qr_regen_list.txt");

            // This runs outside the try, so a failure to create the signal folder propagates to
            // the caller.
            if (!Directory.Exists(signalPath)) Directory.CreateDirectory(signalPath);
            try { if (File.Exists(signalFile)) File.Delete(signalFile); } catch { }

            var lines = new List<string>();
            try
            {
                using var ctx = new FakturaDBContext();
                // The non-empty number filter runs in the database; the trim-length and type
                // checks below run in memory.
                foreach (var d in ctx.Dokumenty.Include(p=>p.TypDokumentu).Where(d => d.NumerKSeF != null && d.NumerKSeF != "").ToList())
                {
                    // Numbers of 10 or fewer characters after trimming are skipped.
                    if (d.NumerKSeF.Trim().Length <= 10) continue;
                    var typ = d.TypDokumentu?.TypyDokumentowEnum;
                    // Documents with no type are kept; only recognised purchase types are skipped.
                    if (typ.HasValue && DokumentTypy.CzyDokumentZakupu(typ.Value)) continue;
                    // The image name is built from the untrimmed number, while the written line
                    // uses the trimmed one.
                    string safeName = SanitizeFileName(d.NumerKSeF);
                    if (!File.Exists(Path.Combine(qrPath, safeName + ".jpg")))
                        lines.Add($"{d.NumerKSeF.Trim()}|{d.NumerDokumentu}");
                }
            }
            catch { return; }

            if (lines.Count == 0) return;
            // Lines are joined with CRLF and the file also ends with CRLF.
            KSeFConfig.WriteSignalFile(signalFile, string.Join("\r\n", lines) + "\r\n");
        }

        /// <summary>
        /// Each of the nine characters / \ : * ? " &lt; &gt; | becomes an underscore, e.g.
        /// "12/34:5" gives "12_34_5"; null or empty gives an empty string.
        /// </summary>
        private static string SanitizeFileName(string numerKSeF)
        {
            if (string.IsNullOrEmpty(numerKSeF)) return string.Empty;
            return numerKSeF.Replace("/", "_").Replace("\\", "_").Replace(":", "_")
                .Replace("*", "_").Replace("?", "_").Replace("\"", "_")
                .Replace("<", "_").Replace(">", "_").Replace("|", "_");
        }

        // ──────────────────────────────────────────────────────────────────
        // Publiczny silnik ładujący pliki odpowiedzi FKSeF (.info, .error)
        // ──────────────────────────────────────────────────────────────────
        //
        // Zwraca liczbę zaktualizowanych dokumentów.
        public static int UpdateStatuses(FakturaDBContext ctx, string nip, Action<string> info = null)
        {
            // All three folders are resolved per NIP by the client service.
            var klient = new KSeFClientService();
            string infoPath    = klient.GetOutInfoPath(nip);
            string archivePath = klient.GetOutArchivePath(nip);
            string errorPath   = klient.GetOutErrorPath(nip);

            int updated = 0;

            // A missing info folder is created only when the archive folder exists, so archived
            // files can be copied back into it; with neither folder the method returns 0 without
            // touching the database.
            if (!Directory.Exists(infoPath))
            {
                if (Directory.Exists(archivePath))
                {
                    Directory.CreateDirectory(infoPath);
                }
                else
                {
                    return 0;
                }
            }
            if (!Directory.Exists(archivePath)) Directory.CreateDirectory(archivePath);

            bool hasInfoFiles = HasFiles(infoPath, "*.info");
            bool hasErrorFiles = HasFiles(errorPath, "*.error");
            bool hasArchiveInfoFiles = HasFiles(archivePath, "*.info");

            // Returning here skips loading documents when there is nothing to process.
            if (!hasInfoFiles && !hasErrorFiles && !hasArchiveInfoFiles) return 0;

            // Jeden snapshot dokumentów + indeksy słownikowe O(1) zamiast
            // per-file ToList().FirstOrDefault() (Mantis 9191/9155/9561).
            var index = BuildIndex(LoadCandidates(ctx));

            // Copy-back runs before the .info pass, so restored files are processed in this same
            // call.
            if (hasArchiveInfoFiles) CopyBackArchivedInfos(index.Candidates, infoPath, archivePath);

            var updatedIds = new List<int>();
            // The .info pass runs first; a document that gets a KSeF number there has it set on
            // the tracked entity, so the .error pass then treats it as already numbered.
            updated += ProcessInfoFiles(ctx, index, infoPath, archivePath, info, updatedIds);
            updated += ProcessErrorFiles(ctx, index, errorPath, info, updatedIds);

            if (updated > 0)
            {
                // This is the only SaveChanges in the engine. Invoice records upserted during a
                // run that changed no document stay tracked in the context and are not saved here.
                ctx.SaveChanges();
                foreach (int id in updatedIds)
                {
                    try
                    {
                        // Messages go out only after the save; a failing send is ignored and the
                        // remaining ids are still sent.
                        Messenger.Default.Send(new EntityMessage<Dokument, int>(id,
                            EntityMessageType.Changed));
                    }
                    catch { }
                }
            }
            return updated;
        }

        /// <summary>
        /// A missing folder or any enumeration error counts as no files.
        /// </summary>
        private static bool HasFiles(string dir, string pattern)
        {
            try { return Directory.Exists(dir) && Directory.EnumerateFiles(dir, pattern).Any(); }
            catch { return false; }
        }

        /// <summary>
        /// Holds the candidate snapshot and two lookups over it, built once per engine run.
        /// </summary>
        private sealed class DocIndex
        {
            public List<Dokument> Candidates;
            public Dictionary<string, Dokument> ByName;   // NazwaDokumentu -> dokument
            public Dictionary<string, Dokument> ByNumber; // NumerDokumentu -> dokument
        }

        /// <summary>
        /// When two documents share a key, the first one in list order wins. Names compare
        /// case-insensitively and numbers exactly. An exception while generating a name drops that
        /// document from the name lookup only.
        /// </summary>
        private static DocIndex BuildIndex(List<Dokument> candidates)
        {
            var byName = new Dictionary<string, Dokument>(StringComparer.OrdinalIgnoreCase);
            var byNumber = new Dictionary<string, Dokument>(StringComparer.Ordinal);
            foreach (var d in candidates)
            {
                try
                {
                    string nazwa = GetNazwaDokumentu(d);
                    if (!string.IsNullOrEmpty(nazwa) && !byName.ContainsKey(nazwa)) byName.Add(nazwa, d);
                }
                catch { }
                string numer = d.NumerDokumentu;
                if (!string.IsNullOrEmpty(numer) && !byNumber.ContainsKey(numer)) byNumber.Add(numer, d);
            }
            return new DocIndex { Candidates = candidates, ByName = byName, ByNumber = byNumber };
        }

        /// <summary>
        /// Loads documents with a non-empty number, then drops non-KSeF types in memory after the
        /// first ToList. Any failure yields an empty list, so no file matches a document and OK
        /// .info files are archived as not found.
        /// </summary>
        private static List<Dokument> LoadCandidates(FakturaDBContext ctx)
        {
            try
            {
                return ctx.Dokumenty
                    .Include(p => p.TypDokumentu)
                    .Where(d => d.NumerDokumentu != null && d.NumerDokumentu != "")
                    .ToList()
                    .Where(d => !IsNonKSeFType(d))
                    .ToList();
            }
            catch { return new List<Dokument>(); }
        }

        /// <summary>
        /// Purchase documents, purchase receipts and WZ are excluded; a document with no type is
        /// kept as a candidate.
        /// </summary>
        private static bool IsNonKSeFType(Dokument d)
        {
            var typ = d.TypDokumentu?.TypyDokumentowEnum;
            if (!typ.HasValue) return false;
            if (DokumentTypy.CzyDokumentZakupu(typ.Value)) return true;
            if (typ == TypyDokumentowEnum.ParagonZakupu) return true;
            if (false) return true;
            if (typ == TypyDokumentowEnum.WZ) return true;
            return false;
        }

        /// <summary>
        /// Lookup by name relies on this value equalling the base name of the response files.
        /// </summary>
        private static string GetNazwaDokumentu(Dokument d)
        {
            return Vb6FlatFileExporter.GetNazwaDokumentu(d);
        }

        /// <summary>
        /// Applies only to documents still without a KSeF number. Their &lt;name&gt;.info is copied
        /// from the archive into the info folder, but an existing file there is never overwritten.
        /// Errors are ignored per document.
        /// </summary>
        private static void CopyBackArchivedInfos(List<Dokument> candidates, string infoPath, string archivePath)
        {
            if (!Directory.Exists(archivePath)) return;
            foreach (var d in candidates)
            {
                if (!string.IsNullOrWhiteSpace(d.NumerKSeF)) continue;
                try
                {
                    string nazwa = GetNazwaDokumentu(d);
                    string src = Path.Combine(archivePath, nazwa + ".info");
                    string dst = Path.Combine(infoPath, nazwa + ".info");
                    if (File.Exists(src) && !File.Exists(dst))
                    {
                        File.Copy(src, dst);
                        KSeFLog.Sync($"KSeF status: copy-back .info z archive (Mantis 9191): {nazwa}.info");
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Parses KEY=value lines in code page 1250; when a key repeats, the last line wins. Only
        /// STATUS=OK and STATUS=PROCESSING change anything. Returns the number of documents
        /// changed.
        /// </summary>
        private static int ProcessInfoFiles(FakturaDBContext ctx, DocIndex index, string infoPath, string archivePath, Action<string> info = null, List<int> updatedIds = null)
        {
            int updated = 0;
            string[] infoFiles;
            try { infoFiles = Directory.GetFiles(infoPath, "*.info"); }
            catch { return 0; }

            foreach (var f in infoFiles)
            {
                string ksefNumber = "", status = "", invoiceNumber = "", sessionRef = "", invoiceRef = "";
                try
                {
                    // An unreadable file is skipped and left in the folder for the next run.
                    foreach (var line in File.ReadAllLines(f, Cp1250))
                    {
                        if (line.StartsWith("STATUS="))
                            status = line.Substring(7);
                        else if (line.StartsWith("KSEF_NUMBER="))
                            ksefNumber = line.Substring(12);
                        else if (line.StartsWith("INVOICE_NUMBER="))
                            invoiceNumber = line.Substring(15);
                        else if (line.StartsWith("SESSION_REF="))
                            sessionRef = line.Substring(12);
                        else if (line.StartsWith("INVOICE_REF="))
                            invoiceRef = line.Substring(12);
                    }
                }
                catch { continue; }

                // Any other status is logged and the file stays in place, so it is logged again on
                // every run.
                if (status != "OK" && status != "PROCESSING")
                {
                    KSeFLog.Sync($"KSeF status: pominieto .info (STATUS={status}): {Path.GetFileName(f)}");
                    continue;
                }
                if (status == "OK" && string.IsNullOrWhiteSpace(ksefNumber))
                {
                    KSeFLog.Sync($"KSeF status: pominieto .info (OK bez KSEF_NUMBER): {Path.GetFileName(f)}");
                    continue;
                }

                string baseName = Path.GetFileNameWithoutExtension(f);
                string infoName = Path.GetFileName(f);

                // Falls back to the file name when the number is blank or contains "FV_KSEF_".
                if (string.IsNullOrWhiteSpace(invoiceNumber) || invoiceNumber.Contains("FV_KSEF_"))
                    invoiceNumber = ParseInvoiceNumberFromFileName(baseName);

                // Without an invoice number the file is skipped before any upsert and stays in the
                // folder.
                if (string.IsNullOrWhiteSpace(invoiceNumber))
                    continue;

                // The invoice record is upserted even when no document matches; with PROCESSING
                // and no KSEF_NUMBER this does nothing.
                UpsertKSeFInvoiceRecord(ctx, ksefNumber, status, invoiceRef, sessionRef, invoiceNumber);

                // A match on the file's base name takes priority over a match on the invoice
                // number.
                var doc = FindByName(index, baseName) ?? FindByNumber(index, invoiceNumber);

                if (doc != null)
                {
                    // OK changes a document only if it has no number yet. PROCESSING changes it
                    // only if it is neither processing nor sent, so a "wysłana" document never
                    // goes back to "przetwarzana". An OK file for an already numbered document
                    // changes nothing but is still archived.
                    string newStatus = status == "OK" ? KSeFStatusy.Wyslana : KSeFStatusy.Przetwarzana;
                    string numerKSeF = status == "OK" ? ksefNumber : "";
                    bool needsUpdate = false;
                    if (status == "OK" && string.IsNullOrWhiteSpace(doc.NumerKSeF) && !string.IsNullOrWhiteSpace(numerKSeF))
                        needsUpdate = true;
                    else if (status == "PROCESSING" && !KSeFStatusy.CzyPrzetwarzana(doc.StatusKSeF) && !KSeFStatusy.CzyWyslana(doc.StatusKSeF))
                        needsUpdate = true;
                    if (needsUpdate)
                    {
                        // On PROCESSING numerKSeF is empty, so an existing number is left
                        // untouched.
                        if (!string.IsNullOrWhiteSpace(numerKSeF))
                            doc.NumerKSeF = numerKSeF;
                        doc.StatusKSeF = newStatus;
                        updated++;
                        updatedIds?.Add(doc.DokumentID);
                        KSeFLog.Sync($"KSeF status: {infoName} STATUS={status} -> dokument {doc.NumerDokumentu ?? "?"} status={newStatus}" + (string.IsNullOrWhiteSpace(numerKSeF) ? "" : $" | NrKSeF={numerKSeF}"));
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(numerKSeF))
                                info?.Invoke($"Nadano numer KSeF: {doc.NumerDokumentu ?? "?"} -> {numerKSeF}");
                            else
                                info?.Invoke($"Faktura {doc.NumerDokumentu ?? "?"} -> {newStatus}");
                        }
                        catch { }
                        // Called per changed document before the single SaveChanges in the engine.
                        FktSyncService.ZapiszFktJesliTrybFkt(doc);
                    }
                    else
                    {
                        KSeFLog.Sync($"KSeF status: {infoName} STATUS={status} -> bez zmiany (dokument {doc.NumerDokumentu ?? "?"} status={doc.StatusKSeF}, NrKSeF={doc.NumerKSeF})");
                    }
                    // Only OK files are archived; PROCESSING files stay and are read again on each
                    // run.
                    if (status == "OK") MoveFileToArchive(f, archivePath, infoName);
                }
                else
                {
                    KSeFLog.Sync($"KSeF status: {infoName} STATUS={status} -> NIE ZNALEZIONO dokumentu (baseName={baseName}, numer={invoiceNumber})");
                    // Unmatched OK files are archived too, so they are not retried from the info
                    // folder.
                    if (status == "OK") MoveFileToArchive(f, archivePath, infoName);
                }
            }

            return updated;
        }

        /// <summary>
        /// STATUS_* and ERROR_* keys feed the same variables, and the last matching line wins.
        /// Error files are never archived; only a stale 440 for a numbered document is deleted.
        /// </summary>
        private static int ProcessErrorFiles(FakturaDBContext ctx, DocIndex index, string errorPath, Action<string> info = null, List<int> updatedIds = null)
        {
            int updated = 0;
            if (!Directory.Exists(errorPath)) return 0;

            string[] errorFiles;
            try { errorFiles = Directory.GetFiles(errorPath, "*.error"); }
            catch { return 0; }

            foreach (var f in errorFiles)
            {
                string baseName = Path.GetFileNameWithoutExtension(f);
                string desc = "", errObj = "", statusCode = "";
                try
                {
                    foreach (var line in File.ReadAllLines(f, Cp1250))
                    {
                        if (line.StartsWith("STATUS_CODE=")) statusCode = line.Substring(12);
                        else if (line.StartsWith("ERROR_CODE=")) statusCode = line.Substring(11);
                        else if (line.StartsWith("STATUS_DESC=")) desc = line.Substring(12);
                        else if (line.StartsWith("ERROR_MESSAGE=")) desc = line.Substring(14);
                        else if (line.StartsWith("STATUS_DETAILS=")) errObj = line.Substring(15);
                        else if (line.StartsWith("ERROR_DETAILS=")) errObj = line.Substring(14);
                    }
                }
                catch { continue; }

                string numerKSeFDuplikatu = "";
                // For code 440 the number after "KSeF: " is taken up to the next space, e.g.
                // details "... KSeF: N123 (dup)" give "N123". Without that marker the number stays
                // empty.
                if (statusCode == "440" && !string.IsNullOrEmpty(errObj))
                {
                    int start = errObj.IndexOf("KSeF: ", StringComparison.Ordinal);
                    if (start >= 0)
                    {
                        numerKSeFDuplikatu = errObj.Substring(start + 6);
                        int end = numerKSeFDuplikatu.IndexOf(' ');
                        if (end >= 0) numerKSeFDuplikatu = numerKSeFDuplikatu.Substring(0, end);
                    }
                }

                // Unlike the .info pass, there is no fallback to lookup by document number.
                var doc = FindByName(index, baseName);
                if (doc == null)
                {
                    KSeFLog.Sync($"KSeF status: .error {Path.GetFileName(f)} ERROR_CODE={statusCode} -> NIE ZNALEZIONO dokumentu (baseName={baseName})");
                }
                else if (!string.IsNullOrWhiteSpace(doc.NumerKSeF))
                {
                    // Mantis 9277: dokument MA JUZ NrKSeF - stale .error 440
                    // nie moze juz wracac do logiki, wiec kasujemy plik.
                    if (statusCode == "440")
                    {
                        // Other codes for a numbered document are only logged, so the file stays
                        // and is logged on every run.
                        try { File.Delete(f); } catch { }
                        KSeFLog.Sync($"KSeF status: usunieto stale .error 440 (Mantis 9277) - dokument {doc.NumerDokumentu ?? "?"} ma juz NrKSeF={doc.NumerKSeF}");
                    }
                    else
                    {
                        KSeFLog.Sync($"KSeF status: .error {Path.GetFileName(f)} ERROR_CODE={statusCode} -> pominieto (dokument {doc.NumerDokumentu ?? "?"} ma juz NrKSeF)");
                    }
                }
                else
                {
                    // Priority: a 440 with a number means sent; otherwise details, then
                    // description, truncated to 80 characters after "błąd: "; otherwise the
                    // generic error. E.g. 100-character details give "błąd: " plus their first 80
                    // characters.
                    string newStatus;
                    if (statusCode == "440" && !string.IsNullOrEmpty(numerKSeFDuplikatu))
                        newStatus = KSeFStatusy.Wyslana;
                    else if (!string.IsNullOrEmpty(errObj))
                        newStatus = KSeFStatusy.BladPrefix + ": " + (errObj.Length > 80 ? errObj.Substring(0, 80) : errObj);
                    else if (!string.IsNullOrEmpty(desc))
                        newStatus = KSeFStatusy.BladPrefix + ": " + (desc.Length > 80 ? desc.Substring(0, 80) : desc);
                    else
                        newStatus = KSeFStatusy.BladWysylania;

                    // The document takes over the number that KSeF reported as the duplicate.
                    if (statusCode == "440" && !string.IsNullOrEmpty(numerKSeFDuplikatu))
                        doc.NumerKSeF = numerKSeFDuplikatu;

                    // The file is not moved, so while the document lacks a number this status is
                    // applied and counted again on every run.
                    doc.StatusKSeF = newStatus;
                    updated++;
                    updatedIds?.Add(doc.DokumentID);
                    KSeFLog.Sync($"KSeF status: .error {Path.GetFileName(f)} ERROR_CODE={statusCode} -> dokument {doc.NumerDokumentu ?? "?"} status={newStatus}" + (string.IsNullOrEmpty(numerKSeFDuplikatu) ? "" : $" | NrKSeF przejety z 440={numerKSeFDuplikatu}"));
                    try { info?.Invoke($"BLAD wysylki: {doc.NumerDokumentu ?? "?"} - {newStatus}"); } catch { }
                    FktSyncService.ZapiszFktJesliTrybFkt(doc);
                }
            }

            return updated;
        }

        /// <summary>
        /// Returns null for a blank name or no match.
        /// </summary>
        private static Dokument FindByName(DocIndex index, string baseName)
        {
            if (string.IsNullOrWhiteSpace(baseName)) return null;
            if (index.ByName.TryGetValue(baseName, out var d)) return d;
            return null;
        }

        /// <summary>
        /// Returns null for a blank number or no match; the comparison is exact.
        /// </summary>
        private static Dokument FindByNumber(DocIndex index, string invoiceNumber)
        {
            if (string.IsNullOrWhiteSpace(invoiceNumber)) return null;
            if (index.ByNumber.TryGetValue(invoiceNumber, out var d)) return d;
            return null;
        }

        /// <summary>
        /// Eksportuje do signal\deleted_list.txt wszystkie numery KSeF faktur
        /// oznaczonych w bazie jako usuniete z KSeF (status DELETED).
        /// </summary>
        public static void ExportDeletedToSignal(FakturaDBContext ctx)
        {
            // The path is fixed under BasePath\signal, and this method does not create the folder.
            // The old file is removed first, so no DELETED records leave no file.
            string signalFile = Path.Combine(Path.Combine(KSeFConfig.BasePath, "signal"), "deleted_list.txt");
            try { if (File.Exists(signalFile)) File.Delete(signalFile); } catch { }

            List<KSeFInvoice> deleted;
            try
            {
                // Records are ordered by UpdatedAt, and lines with a blank KSeF number are dropped
                // below.
                deleted = ctx.KSeFInvoices
                    .Where(k => k.KSeFStatus == "DELETED")
                    .OrderBy(k => k.UpdatedAt)
                    .ToList();
            }
            catch { return; }

            if (deleted.Count == 0) return;

            var lines = deleted
                .Where(i => !string.IsNullOrWhiteSpace(i.KSeFNumber))
                .Select(i => i.KSeFNumber.Trim());
            try
            {
                KSeFConfig.WriteSignalFile(signalFile, string.Join("\r\n", lines) + "\r\n");
            }
            catch { }
        }

        /// <summary>
        /// Eksportuje podane numery KSeF faktur usunietych z KSeF do
        /// signal\deleted_list.txt.
        /// </summary>
        public static void ExportDeletedToSignal(IEnumerable<string> ksefNumbers)
        {
            // Same output as the database overload, but from caller-supplied numbers; null or
            // all-blank input leaves no file.
            string signalFile = Path.Combine(Path.Combine(KSeFConfig.BasePath, "signal"), "deleted_list.txt");
            try { if (File.Exists(signalFile)) File.Delete(signalFile); } catch { }
            var lines = ksefNumbers?
                .Where(n => !string.IsNullOrWhiteSpace(n))
                .Select(n => n.Trim())
                .ToList();
            if (lines == null || lines.Count == 0) return;
            try { KSeFConfig.WriteSignalFile(signalFile, string.Join("\r\n", lines) + "\r\n"); }
            catch { }
        }

        /// <summary>
        /// Both response parsers read files with this code page.
        /// </summary>
        private static readonly Encoding Cp1250 = Encoding.GetEncoding(1250);

        /// <summary>
        /// For "FV_KSEF_" names with at least 5 underscore parts, parts 2 and 3 form the number,
        /// e.g. "FV_KSEF_12_2024_X" gives "12/2024". With fewer parts every underscore becomes a
        /// slash. A known prefix is removed case-sensitively, e.g. "faktura_FV_1_2024" gives
        /// "FV/1/2024".
        /// </summary>
        private static string ParseInvoiceNumberFromFileName(string baseName)
        {
            string s = baseName;
            if (s.StartsWith("FV_KSEF_"))
            {
                var parts = s.Split('_');
                if (parts.Length >= 5) return parts[2] + "/" + parts[3];
                return s.Replace("_", "/");
            }
            if (s.StartsWith("fakturazaliczkowa_")) s = s.Substring(18);
            else if (s.StartsWith("fakturakorekta_")) s = s.Substring(15);
            else if (s.StartsWith("fakturakoncowa_")) s = s.Substring(15);
            else if (s.StartsWith("faktura_")) s = s.Substring(8);
            return s.Replace("_", "/");
        }

        /// <summary>
        /// An existing archive copy is replaced. If the move fails it tries copy-then-delete, and
        /// if that fails too the source is deleted anyway, so it is not processed again.
        /// </summary>
        private static void MoveFileToArchive(string sourcePath, string archivePath, string fileName)
        {
            try
            {
                if (!Directory.Exists(archivePath)) Directory.CreateDirectory(archivePath);
                string archiveFile = Path.Combine(archivePath, fileName);
                if (File.Exists(archiveFile)) File.Delete(archiveFile);
                File.Move(sourcePath, archiveFile);
            }
            catch
            {
                try
                {
                    string archiveFile = Path.Combine(archivePath, fileName);
                    File.Copy(sourcePath, archiveFile, true);
                    File.Delete(sourcePath);
                }
                catch
                {
                    try { File.Delete(sourcePath); } catch { }
                }
            }
        }

        /// <summary>
        /// A blank KSeF number does nothing. Status is always overwritten, but blank references or
        /// invoice numbers keep their stored values. The lookup queries the database, so a record
        /// added earlier in the same unsaved run is not found and a repeated number adds a second
        /// record.
        /// </summary>
        private static void UpsertKSeFInvoiceRecord(FakturaDBContext ctx, string ksefNumber, string status, string invoiceRef, string sessionRef, string invoiceNumber)
        {
            if (string.IsNullOrWhiteSpace(ksefNumber)) return;
            try
            {
                var existing = ctx.KSeFInvoices.FirstOrDefault(k => k.KSeFNumber == ksefNumber);
                if (existing == null)
                {
                    ctx.KSeFInvoices.Add(new KSeFInvoice
                    {
                        KSeFNumber = ksefNumber,
                        KSeFStatus = status,
                        KSeFReferenceNumber = invoiceRef,
                        KSeFSessionRef = sessionRef,
                        InvoiceNumber = invoiceNumber,
                        CreatedAt = DateTime.Now,
                        UpdatedAt = DateTime.Now
                    });
                }
                else
                {
                    existing.KSeFStatus = status;
                    if (!string.IsNullOrWhiteSpace(invoiceRef)) existing.KSeFReferenceNumber = invoiceRef;
                    if (!string.IsNullOrWhiteSpace(sessionRef)) existing.KSeFSessionRef = sessionRef;
                    if (!string.IsNullOrWhiteSpace(invoiceNumber)) existing.InvoiceNumber = invoiceNumber;
                    existing.UpdatedAt = DateTime.Now;
                }
            }
            catch { }
        }
    }
}
