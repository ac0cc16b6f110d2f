/*
 * Imports purchase invoices from XML files in a taxpayer's incoming folder into the database.
 * ImportFromFolder lists the *.xml files and runs each one through ParseFa3Xml, which fills a
 * KSeFParsedInvoice. CreateDokumentFromParsed then turns that into a Dokument with items, finding
 * or creating sellers, products and VAT rates through the same context. A file goes to the archive
 * folder when it is saved or when it is the taxpayer's own sales invoice, and to the error folder
 * when parsing, document creation or saving fails. Parsing is a chain of Parse* helpers that write
 * into one shared parsed object, so later steps rely on fields and items set by earlier ones.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FakturaData;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Keeps no state of its own. Methods share data only through the EF context passed in and the
    /// KSeFParsedInvoice being filled, so the order of calls inside ParseFa3Xml and
    /// ImportFromFolder is what matters.
    /// </summary>
    public static class KSeFImportService
    {
        /// <summary>
        /// Bound to the tns prefix in ParseFa3Xml. Elements outside this namespace are still found
        /// because lookups retry without the prefix.
        /// </summary>
        private const string FA3Namespace = "http://crd.gov.pl/wzor/2025/06/25/13775/";

        /// <summary>
        /// Processes every XML file in the incoming folder for the given NIP and returns counts and
        /// messages. A failure in one file is recorded in the result rather than thrown, so the
        /// remaining files still run. Each call to the info callback is wrapped in its own try, so
        /// a failing callback cannot stop the import.
        /// </summary>
        public static KSeFImportResult ImportFromFolder(FakturaData.FakturaDBContext ctx, string nip, Action<string>? info = null)
        {
            var ksefSvc = new KSeFClientService();
            // All three folder paths come from KSeFClientService for this NIP. Only the archive
            // and error folders are created here.
            var inPath = ksefSvc.GetInPath(nip);
            var archivePath = ksefSvc.GetInArchivePath(nip);
            var errorPath = ksefSvc.GetInErrorPath(nip);

            var result = new KSeFImportResult();

            // A missing input folder is reported only as a message. Errors stays 0, and no archive
            // or error folder is created.
            if (!Directory.Exists(inPath))
            {
                result.ErrorMessages.Add($"Folder nie istnieje: {inPath}");
                return result;
            }

            // Both target folders are created once, before the loop, so per-file moves only have
            // to deal with file-level failures.
            if (!Directory.Exists(archivePath)) Directory.CreateDirectory(archivePath);
            if (!Directory.Exists(errorPath)) Directory.CreateDirectory(errorPath);

            string[] xmlFiles;
            try { xmlFiles = Directory.GetFiles(inPath, "*.xml"); }
            catch { result.ErrorMessages.Add($"Nie mozna odczytac plikow z: {inPath}"); return result; }
            // Downloaded counts files found, not files imported. Own sales invoices that get
            // skipped add to none of Imported, Reimported or Errors, so those three can sum to
            // less than Downloaded.
            result.Downloaded = xmlFiles.Length;
            if (xmlFiles.Length == 0)
            {
                try { info?.Invoke($"Brak plików XML do zaimportowania w: {inPath}"); } catch { }
                return result;
            }

            KSeFLog.Sync($"KSeF import: start, plikow w in\\: {xmlFiles.Length}");
            try { info?.Invoke($"--- Rozpoczynam import KSeF ---"); } catch { }

            // Own NIP z Podmiot — w in\ podatnika moze byc faktura wlasna (sprzedazowa).
            // Taka nie jest zakupem - POMIJAMY import do Dokumenty & FKT.
            var ownNipN = "";
            // The own NIP comes from the first Podatnicy row. With no row, or if normalization
            // throws, ownNipN stays empty and the own-sales-invoice check below never triggers.
            try { ownNipN = KSeF.KSeFConfig.NormalizeNip(ctx.Podatnicy.FirstOrDefault()?.NIP); } catch { }

            foreach (var xmlFile in xmlFiles)
            {
                var fileName = Path.GetFileName(xmlFile);
                var fileRefName = Path.GetFileNameWithoutExtension(xmlFile);
                // The file name is the KSeF number, with an optional case-insensitive "ksefref_"
                // prefix (8 characters) removed. For example, "ksefref_ABC.xml" gives "ABC" and
                // "ABC.xml" also gives "ABC".
                var ksefNumber = fileRefName;
                if (ksefNumber.StartsWith("ksefref_", StringComparison.OrdinalIgnoreCase))
                    ksefNumber = ksefNumber[8..];

                try
                {
                    // Checked before anything changes. The same flag later decides between the
                    // reimport path and a first import, and which counter goes up.
                    var exists = ctx.Dokumenty.Any(d => d.NumerKSeF == ksefNumber);
                    var xmlContent = File.ReadAllText(xmlFile);
                    // Returns null only when the text is not well-formed XML. A well-formed file
                    // without the expected elements still produces a mostly empty invoice that
                    // goes on to document creation.
                    var parsed = ParseFa3Xml(xmlContent, ksefNumber);
                    if (parsed == null)
                    {
                        result.Errors++;
                        result.ErrorMessages.Add($"Nie mozna sparsowac: {fileName}");
                        try { info?.Invoke($"BLAD XML -> przeniesiono do error: {fileName}"); } catch { }
                        // After the move to the error folder, any archive copy with the same name
                        // is deleted. This keeps a file name from being present in both folders.
                        MoveToError(xmlFile, errorPath, fileName);

                        // Usun ewentualna kopie tego pliku w archiwum
                        try
                        {
                            var check = Path.Combine(archivePath, fileName);
                            if (File.Exists(check)) File.Delete(check);
                        }
                        catch { }
                        continue;
                    }

                    // Faktura sprzedazowa z wlasnego NIP podatnika w in\ — to NIE zakup, wiec nie
                    // tworzymy Dokumentu ani wpisu w FKT. Archiwizujemy plik.
                    if (!string.IsNullOrEmpty(ownNipN) &&
                        KSeF.KSeFConfig.NormalizeNip(parsed.SprzedawcaNIP) == ownNipN)
                    {
                        // Both NIPs go through NormalizeNip, so differences in formatting do not
                        // stop the match. Such a file is archived without creating a document and
                        // without changing any counter.
                        try { info?.Invoke($"Pominieto wlasna fakture sprzedazowa: {ksefNumber}"); } catch { }
                        KSeFLog.Import($"POMINIETO wlasna fakture sprzedazowa: {ksefNumber}");
                        MoveToArchive(xmlFile, archivePath, fileName);
                        continue;
                    }

                    // This call can already commit new contractors, products and VAT rates through
                    // their own SaveChanges calls, before the document itself is saved below.
                    var doc = CreateDokumentFromParsed(ctx, parsed, ksefNumber);
                    if (doc != null)
                    {
                        if (exists)
                        {
                            // Reimport: usun stary i przypisz nowy z nowym ID
                            var old = ctx.Dokumenty.FirstOrDefault(d => d.NumerKSeF == ksefNumber);
                            // On reimport the old document is deleted and the new one gets a fresh
                            // DokumentID. Nothing is copied from the old row.
                            if (old != null)
                            {
                                // The removal and the add are committed by the same SaveChanges
                                // below. The old items go with the document.
                                ctx.PozycjeDokumentu.RemoveRange(ctx.PozycjeDokumentu.Where(p => p.DokumentID == old.DokumentID));
                                ctx.Dokumenty.Remove(old);
                                // Called with the old entity while its deletion is only tracked,
                                // not yet committed.
                                Importing.FktSyncService.UsunFktJesliTrybFkt(old);
                                LogImport($"Duplikat usuniety — reimport: {ksefNumber}");
                            }
                        }
                        ctx.Dokumenty.Add(doc);
                        // One SaveChanges commits the new document, its items, the pending
                        // reimport deletion and any REGON set on the contractor. doc.DokumentID is
                        // only known after this call.
                        ctx.SaveChanges();
                        // Tells listeners such as open lists that the document was added, using
                        // the DevExpress messenger. A failure here does not affect the import.
                        try { DevExpress.Mvvm.Messenger.Default.Send(new Desktop2.Common.ViewModel.EntityMessage<FakturaData.Dokument, int>(doc.DokumentID, Desktop2.Common.ViewModel.EntityMessageType.Added)); } catch { }
                        // Runs after the save because it needs the stored document and its ID.
                        Importing.FktSyncService.ZapiszFktJesliTrybFkt(doc);
                        // Marks the KSeF number as imported in the KSeFInvoices table. Errors
                        // inside that method are swallowed, so they never move the file to the
                        // error folder.
                        UpdateKSeFInvoiceRecord(ctx, ksefNumber, "OK");

                        if (exists)
                            result.Reimported++;
                        else
                            result.Imported++;
                        try { info?.Invoke($"{(exists ? "Reimportowano: " : "Zaimportowano: ")}{doc.NumerDokumentu ?? "?"} (KSeF: {ksefNumber})"); } catch { }
                        KSeFLog.Import($"Zaimportowano: {doc.NumerDokumentu ?? "?"} | KSeF={ksefNumber}{(exists ? " (reimport)" : "")}");

                        // The file is archived only after the save succeeded. If anything above
                        // throws, the catch block moves it to the error folder instead.
                        MoveToArchive(xmlFile, archivePath, fileName);
                    }
                    else
                    {
                        result.Errors++;
                        result.ErrorMessages.Add($"Nie udalo sie utworzyc dokumentu: {fileName}");
                        // Counted and moved like a parse failure, but any archive copy with the
                        // same name is left in place.
                        MoveToError(xmlFile, errorPath, fileName);
                    }
                }
                catch (Exception ex)
                {
                    result.Errors++;
                    result.ErrorMessages.Add($"Blad importu {fileName}: {ex.Message}");
                    LogImport($"BLAD importu {ksefNumber}: {ex.Message}");
                    MoveToError(xmlFile, errorPath, fileName);
                    try
                    {
                        // Undoes this file's pending changes in the shared context. Added entities
                        // are detached and modified or deleted ones are reset to Unchanged, so the
                        // next file's SaveChanges does not retry them. Entities the helpers had
                        // already saved stay in the database.
                        var modified = ctx.ChangeTracker.Entries().Where(e => e.State != Microsoft.EntityFrameworkCore.EntityState.Unchanged && e.State != Microsoft.EntityFrameworkCore.EntityState.Detached).ToList();
                        foreach (var entry in modified)
                            entry.State = entry.State == Microsoft.EntityFrameworkCore.EntityState.Added
                                ? Microsoft.EntityFrameworkCore.EntityState.Detached
                                : Microsoft.EntityFrameworkCore.EntityState.Unchanged;
                    }
                    catch { }
                }
            }

            // Writes one summary line per run to the sync log, after all files are done.
            KSeFLog.Sync($"KSeF import: pobrano={result.Downloaded} zaimportowano={result.Imported} reimport={result.Reimported} bledy={result.Errors}");
            return result;
        }

        /// <summary>
        /// Turns FA XML text into a KSeFParsedInvoice. The KSeF number is stored first, which
        /// ParseTotals needs before it will compute any totals. Returns null only when LoadXml
        /// fails.
        /// </summary>
        internal static KSeFParsedInvoice? ParseFa3Xml(string xmlContent, string ksefRefNumber)
        {
            var parsed = new KSeFParsedInvoice();
            parsed.NumerKSeF = ksefRefNumber;

            var doc = new System.Xml.XmlDocument();
            try { doc.LoadXml(xmlContent); }
            catch { return null; }

            var nsMgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            // The tns prefix is registered on this manager. Every XPath below uses it, and SafeGet
            // retries the same path without it.
            nsMgr.AddNamespace("tns", FA3Namespace);

            var root = doc.DocumentElement;
            // Each top-level section is looked up with the prefix, then without it. This supports
            // files whose elements are in no namespace. Podmiot1 is read as the seller, Podmiot2
            // as the buyer and Podmiot3 as a third party recorded on the document as the payer.
            var nodePodmiot1 = root.SelectSingleNode("tns:Podmiot1", nsMgr) ?? root.SelectSingleNode("Podmiot1");
            var nodePodmiot2 = root.SelectSingleNode("tns:Podmiot2", nsMgr) ?? root.SelectSingleNode("Podmiot2");
            var nodePodmiot3 = root.SelectSingleNode("tns:Podmiot3", nsMgr) ?? root.SelectSingleNode("Podmiot3");
            var nodeFa = root.SelectSingleNode("tns:Fa", nsMgr) ?? root.SelectSingleNode("Fa");

            if (nodePodmiot1 != null)
            {
                // SprzedawcaAdres holds only AdresL1. Postal code and town come separately from
                // ParseKodMiasto, which looks at both address lines.
                parsed.SprzedawcaNIP = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:NIP", nsMgr);
                parsed.SprzedawcaNrID = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:NrID", nsMgr);
                parsed.SprzedawcaNazwa = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:Nazwa", nsMgr);
                parsed.SprzedawcaAdres = SafeGet(nodePodmiot1, "tns:Adres/tns:AdresL1", nsMgr);
                parsed.SprzedawcaImie = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:ImiePierwsze", nsMgr);
                parsed.SprzedawcaNazwisko = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:Nazwisko", nsMgr);
                parsed.SprzedawcaTelefon = SafeGet(nodePodmiot1, "tns:DaneKontaktowe/tns:Telefon", nsMgr);
                parsed.SprzedawcaEmail = SafeGet(nodePodmiot1, "tns:DaneKontaktowe/tns:Email", nsMgr);
                var adresS1 = SafeGet(nodePodmiot1, "tns:Adres/tns:AdresL1", nsMgr);
                var adresS2 = SafeGet(nodePodmiot1, "tns:Adres/tns:AdresL2", nsMgr);
                // Splits a "DD-DDD Town" postal code and the town out of AdresL2 first, then
                // AdresL1.
                ParseKodMiasto(adresS1, adresS2, out string kS, out string miejS);
                parsed.SprzedawcaKod = kS;
                parsed.SprzedawcaMiejscowosc = miejS;
                // A natural person without Nazwa gets "ImiePierwsze Nazwisko", trimmed. With one
                // of the two parts missing, only the other part remains.
                if (string.IsNullOrWhiteSpace(parsed.SprzedawcaNazwa))
                    parsed.SprzedawcaNazwa = (parsed.SprzedawcaImie + " " + parsed.SprzedawcaNazwisko).Trim();
                // The identifier falls back from NIP to NrID, then to KodUE followed by NrVatUE.
                // For example, KodUE "DE" with NrVatUE "123" gives "DE123". Without NrVatUE the
                // value stays empty.
                if (string.IsNullOrWhiteSpace(parsed.SprzedawcaNIP))
                    parsed.SprzedawcaNIP = parsed.SprzedawcaNrID;
                if (string.IsNullOrWhiteSpace(parsed.SprzedawcaNIP))
                {
                    var kodUE = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:KodUE", nsMgr);
                    var nrVatUE = SafeGet(nodePodmiot1, "tns:DaneIdentyfikacyjne/tns:NrVatUE", nsMgr);
                    if (!string.IsNullOrEmpty(nrVatUE))
                        parsed.SprzedawcaNIP = kodUE + nrVatUE;
                }
            }

            // Mirrors the seller block for the buyer, with the same name and identifier fallbacks.
            if (nodePodmiot2 != null)
            {
                parsed.NabywcaNIP = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:NIP", nsMgr);
                parsed.NabywcaNrID = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:NrID", nsMgr);
                parsed.NabywcaNazwa = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:Nazwa", nsMgr);
                parsed.NabywcaAdres = SafeGet(nodePodmiot2, "tns:Adres/tns:AdresL1", nsMgr);
                parsed.NabywcaImie = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:ImiePierwsze", nsMgr);
                parsed.NabywcaNazwisko = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:Nazwisko", nsMgr);
                parsed.NabywcaTelefon = SafeGet(nodePodmiot2, "tns:DaneKontaktowe/tns:Telefon", nsMgr);
                parsed.NabywcaEmail = SafeGet(nodePodmiot2, "tns:DaneKontaktowe/tns:Email", nsMgr);
                var adresN1 = SafeGet(nodePodmiot2, "tns:Adres/tns:AdresL1", nsMgr);
                var adresN2 = SafeGet(nodePodmiot2, "tns:Adres/tns:AdresL2", nsMgr);
                ParseKodMiasto(adresN1, adresN2, out string kN, out string miejN);
                parsed.NabywcaKod = kN;
                parsed.NabywcaMiejscowosc = miejN;
                if (string.IsNullOrWhiteSpace(parsed.NabywcaNazwa))
                    parsed.NabywcaNazwa = (parsed.NabywcaImie + " " + parsed.NabywcaNazwisko).Trim();
                if (string.IsNullOrWhiteSpace(parsed.NabywcaNIP))
                    parsed.NabywcaNIP = parsed.NabywcaNrID;
                if (string.IsNullOrWhiteSpace(parsed.NabywcaNIP))
                {
                    var kodUE = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:KodUE", nsMgr);
                    var nrVatUE = SafeGet(nodePodmiot2, "tns:DaneIdentyfikacyjne/tns:NrVatUE", nsMgr);
                    if (!string.IsNullOrEmpty(nrVatUE))
                        parsed.NabywcaNIP = kodUE + nrVatUE;
                }
            }

            if (nodePodmiot3 != null)
            {
                parsed.PlatnikNIP = SafeGet(nodePodmiot3, "tns:DaneIdentyfikacyjne/tns:NIP", nsMgr);
                parsed.PlatnikIDWew = SafeGet(nodePodmiot3, "tns:DaneIdentyfikacyjne/tns:IDWew", nsMgr);

                // Without a NIP, the first 10 characters of IDWew are used. For example,
                // "1234567890-00001" gives "1234567890"; a shorter IDWew is taken whole.
                if (string.IsNullOrEmpty(parsed.PlatnikNIP) && !string.IsNullOrEmpty(parsed.PlatnikIDWew))
                    parsed.PlatnikNIP = parsed.PlatnikIDWew.Length >= 10 ? parsed.PlatnikIDWew[..10] : parsed.PlatnikIDWew;

                parsed.PlatnikNazwa = SafeGet(nodePodmiot3, "tns:DaneIdentyfikacyjne/tns:Nazwa", nsMgr);
                parsed.PlatnikRola = SafeGet(nodePodmiot3, "tns:Rola", nsMgr);
                parsed.PlatnikAdres = SafeGet(nodePodmiot3, "tns:Adres/tns:AdresL1", nsMgr);
                var adres2 = SafeGet(nodePodmiot3, "tns:Adres/tns:AdresL2", nsMgr);
                ParseKodMiasto(parsed.PlatnikAdres, adres2, out string kod, out string miej);
                parsed.PlatnikKod = kod;
                parsed.PlatnikMiejscowosc = miej;
            }

            // Without an Fa element only the party data is filled. Dates, totals, items and
            // invoice type keep their default values.
            if (nodeFa != null)
            {
                var p1 = SafeGet(nodeFa, "tns:P_1", nsMgr);
                var p6 = SafeGet(nodeFa, "tns:P_6", nsMgr);
                parsed.NumerFaktury = SafeGet(nodeFa, "tns:P_2", nsMgr);
                parsed.Currency = SafeGet(nodeFa, "tns:KodWaluty", nsMgr);
                parsed.RodzajFaktury = SafeGet(nodeFa, "tns:RodzajFaktury", nsMgr);

                // RodzajFaktury bez przestrzeni nazw
                if (string.IsNullOrEmpty(parsed.RodzajFaktury))
                    parsed.RodzajFaktury = SafeGet(nodeFa, "RodzajFaktury", nsMgr);

                // ParseISODate returns DateTime.Now for missing or unparsable input, so an absent
                // P_1 makes the import time the issue date.
                parsed.DataWystawienia = ParseISODate(p1);
                // The sale date is P_6 when present, otherwise the issue date. For a period
                // invoice with no P_6, P_6_Do then replaces it, and "Okres faktury: Od - Do" goes
                // into Uwagi only when P_6_Od is also given.
                parsed.DataSprzedazy = string.IsNullOrEmpty(p6)
                    ? parsed.DataWystawienia
                    : (DateTime?)ParseISODate(p6);
                if (string.IsNullOrEmpty(p6))
                {
                    var okresDo = SafeGet(nodeFa, "tns:OkresFa/tns:P_6_Do", nsMgr);
                    var okresOd = SafeGet(nodeFa, "tns:OkresFa/tns:P_6_Od", nsMgr);
                    if (!string.IsNullOrEmpty(okresDo))
                    {
                        parsed.DataSprzedazy = ParseISODate(okresDo);
                        if (!string.IsNullOrEmpty(okresOd))
                            parsed.Uwagi += $"Okres faktury: {okresOd} - {okresDo}\r\n";
                    }
                }

                // P_15 may be absent; ParseTotals then computes brutto from P_13_*/P_14_*.
                var p15 = SafeGet(nodeFa, "tns:P_15", nsMgr);
                // Kept separately from Brutto. CreateDokumentFromParsed uses it as a fallback for
                // the amount still to pay on settlement invoices.
                if (!string.IsNullOrEmpty(p15)) parsed.P_15 = ParseDecimal(p15);

                // The type flags come from exact, case-sensitive RodzajFaktury codes. Any other
                // code, such as VAT, leaves all three false.
                parsed.IsCorrection = parsed.RodzajFaktury == "KOR" || parsed.RodzajFaktury == "KOR_ZAL" || parsed.RodzajFaktury == "KOR_ROZ";
                parsed.IsAdvance = parsed.RodzajFaktury == "ZAL";
                parsed.IsFinal = parsed.RodzajFaktury == "ROZ";

                // The order matters. Each helper appends its lines to Uwagi in this sequence, and
                // ParseItems must run before ParseTotals. AddRozliczeniowaZaliczkaItem must come
                // last, because it compares the item sums with the Netto and VAT totals set by
                // ParseTotals.
                ParseExtras(root, nodeFa, nsMgr, parsed);
                ParseCorrection(nodeFa, nsMgr, parsed);
                ParseAdvanceInvoices(nodeFa, nsMgr, parsed);
                ParseAdnotacje(nodeFa, nsMgr, parsed);
                ParsePayment(nodeFa, nsMgr, xmlContent, parsed);
                ParseDodatkowyOpis(nodeFa, nsMgr, parsed);
                ParseZamowienia(nodeFa, nsMgr, parsed);
                ParseItems(nodeFa, nsMgr, parsed);
                ParseTotals(nodeFa, nsMgr, parsed);
                AddRozliczeniowaZaliczkaItem(nodeFa, nsMgr, parsed);
            }

            return parsed;
        }

        /// <summary>
        /// Only for ROZ and KOR_ROZ invoices. The gap between the item sums and the P_13/P_14
        /// totals is added as one negative item representing the deducted advance.
        /// </summary>
        private static void AddRozliczeniowaZaliczkaItem(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            if (!parsed.IsFinal && parsed.RodzajFaktury != "KOR_ROZ")
                return;

            // Roznica miedzy suma pozycji a sumami P_13/P_14 to odliczona zaliczka -
            // dodajemy ja jako pozycje ujemna ze stawka pozycji o najwiekszym netto.
            if (parsed.Items.Count == 0)
                return;

            decimal sumNetto = 0;
            decimal sumVat = 0;
            string? stawkaMax = null;
            decimal maxNetto = decimal.MinValue;
            foreach (var it in parsed.Items)
            {
                if ((it.Nazwa ?? "").ToLowerInvariant().Contains("zaliczka z faktury"))
                    continue;
                if (stawkaMax == null || it.WartoscNetto > maxNetto)
                {
                    stawkaMax = it.StawkaVAT;
                    maxNetto = it.WartoscNetto;
                }
                sumNetto += it.WartoscNetto;
                sumVat += it.KwotaVAT;
            }
            // Continuing the example with totals Netto 800 and VAT 184, the advance is 400 netto
            // and 62 VAT, both rounded to 2 places.
            decimal zaliczkaNetto = Math.Round(sumNetto - parsed.Netto, 2);
            decimal zaliczkaVat = Math.Round(sumVat - parsed.VAT, 2);

            if (zaliczkaNetto == decimal.Zero && zaliczkaVat == decimal.Zero)
                return;

            // stawkaMax is empty when every line was an advance line or when the largest line has
            // an empty rate. In that case no item is added.
            if (string.IsNullOrEmpty(stawkaMax))
                return;

            string znr = "";
            // Uses the first FakturaZaliczkowa that has a plain number or a KSeF number. The plain
            // number is preferred inside each node.
            var zaliczkaNodes = nodeFa.SelectNodes("tns:FakturaZaliczkowa", nsMgr);
            if (zaliczkaNodes == null || zaliczkaNodes.Count == 0)
                zaliczkaNodes = nodeFa.SelectNodes("FakturaZaliczkowa");
            if (zaliczkaNodes != null)
            {
                foreach (System.Xml.XmlNode zn in zaliczkaNodes)
                {
                    znr = SafeGet(zn, "tns:NrFaZaliczkowej", nsMgr);
                    if (string.IsNullOrEmpty(znr))
                        znr = SafeGet(zn, "tns:NrKSeFFaZaliczkowej", nsMgr);
                    if (!string.IsNullOrEmpty(znr)) break;
                }
            }

            // The item name includes the reference and the sale date, or the issue date if there
            // is none, formatted as yyyy-MM-dd. Without a reference the name is just "zaliczka z
            // faktury".
            string nazwa = !string.IsNullOrWhiteSpace(znr)
                ? "zaliczka z faktury " + znr.Trim() + "\r\nz dnia " + (parsed.DataSprzedazy ?? parsed.DataWystawienia).ToString("yyyy-MM-dd")
                : "zaliczka z faktury";

            // Each amount is the negated absolute difference, so the line is always a deduction.
            // With the numbers above: -400 netto, -62 VAT and -462 brutto, quantity 1.
            parsed.Items.Add(new KSeFParsedItem
            {
                Nazwa = nazwa,
                JednostkaMiary = "szt.",
                Ilosc = 1,
                StawkaVAT = stawkaMax,
                CenaNetto = -Math.Abs(zaliczkaNetto),
                WartoscNetto = -Math.Abs(zaliczkaNetto),
                KwotaVAT = -Math.Abs(zaliczkaVat),
                CenaBrutto = -Math.Abs(zaliczkaNetto) - Math.Abs(zaliczkaVat),
                WartoscBrutto = -Math.Abs(zaliczkaNetto) - Math.Abs(zaliczkaVat),
            });
        }

        /// <summary>
        /// Appends the authorised entity, cash discount (skonto) terms and footer register data to
        /// Uwagi. It also takes the seller's REGON from Stopka.
        /// </summary>
        private static void ParseExtras(System.Xml.XmlNode root, System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            // PodmiotUpowazniony
            var nodePodmiotUpow = root.SelectSingleNode("tns:PodmiotUpowazniony", nsMgr) ?? root.SelectSingleNode("PodmiotUpowazniony");
            if (nodePodmiotUpow != null)
            {
                var nazwa = SafeGet(nodePodmiotUpow, "tns:DaneIdentyfikacyjne/tns:Nazwa", nsMgr);
                var nip = SafeGet(nodePodmiotUpow, "tns:DaneIdentyfikacyjne/tns:NIP", nsMgr);
                var rolaPU = SafeGet(nodePodmiotUpow, "tns:RolaPU", nsMgr);
                // Written only when a name or NIP exists. The output looks like "Podmiot
                // upowazniony: X (NIP 1), rola 2", and each optional part is dropped when empty.
                if (!string.IsNullOrEmpty(nazwa) || !string.IsNullOrEmpty(nip))
                    parsed.Uwagi += $"Podmiot upowazniony: {nazwa}{(string.IsNullOrEmpty(nip) ? "" : $" (NIP {nip})")}{(string.IsNullOrEmpty(rolaPU) ? "" : $", rola {rolaPU}")}\r\n";
            }

            // Skonto
            if (nodeFa != null)
            {
                var warunki = SafeGet(nodeFa, "tns:Platnosc/tns:Skonto/tns:WarunkiSkonta", nsMgr);
                var wysokosc = SafeGet(nodeFa, "tns:Platnosc/tns:Skonto/tns:WysokoscSkonta", nsMgr);
                if (!string.IsNullOrEmpty(warunki) || !string.IsNullOrEmpty(wysokosc))
                    parsed.Uwagi += $"Skonto: {warunki}{(string.IsNullOrEmpty(wysokosc) ? "" : $" ({wysokosc})")}\r\n";
            }

            // Stopka
            var nodeStopka = root.SelectSingleNode("tns:Stopka", nsMgr) ?? root.SelectSingleNode("Stopka");
            if (nodeStopka != null)
            {
                // The REGON is later copied to the contractor only when its own Regon is empty.
                parsed.SprzedawcaRegon = SafeGet(nodeStopka, "tns:Rejestry/tns:REGON", nsMgr);
                var krs = SafeGet(nodeStopka, "tns:Rejestry/tns:KRS", nsMgr);
                var bdo = SafeGet(nodeStopka, "tns:Rejestry/tns:BDO", nsMgr);
                var stopka = SafeGet(nodeStopka, "tns:Informacje/tns:StopkaFaktury", nsMgr);
                var info = "";
                if (!string.IsNullOrEmpty(krs)) info += $"KRS: {krs}; ";
                if (!string.IsNullOrEmpty(bdo)) info += $"BDO: {bdo}; ";
                if (!string.IsNullOrEmpty(stopka)) info += stopka;
                // For example, with only KRS 123 the text "KRS: 123; " is trimmed to "Stopka: KRS:
                // 123", and the trailing ';' is removed.
                if (info.Trim().Length > 0)
                    parsed.Uwagi += $"Stopka: {info.Trim().TrimEnd(';')}\r\n";
            }
        }

        /// <summary>
        /// Runs only for KOR, KOR_ZAL and KOR_ROZ invoices. It fills the correction reason, the
        /// reference to the original and the original's date.
        /// </summary>
        private static void ParseCorrection(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            if (!parsed.IsCorrection) return;

            parsed.CorrectionReason = SafeGet(nodeFa, "tns:PrzyczynaKorekty", nsMgr);
            if (!string.IsNullOrEmpty(parsed.CorrectionReason))
                parsed.Uwagi += $"Przyczyna korekty: {parsed.CorrectionReason}\r\n";

            // The first DaneFaKorygowanej node supplies the original invoice. Any further nodes
            // are only listed in Uwagi.
            var daneKorzNodes = nodeFa.SelectNodes("tns:DaneFaKorygowanej", nsMgr);
            if (daneKorzNodes.Count == 0) daneKorzNodes = nodeFa.SelectNodes("DaneFaKorygowanej");
            if (daneKorzNodes.Count > 0)
            {
                var daneKorz = daneKorzNodes[0];
                var nrFa = SafeGet(daneKorz, "tns:NrFaKorygowanej", nsMgr);
                if (string.IsNullOrEmpty(nrFa)) nrFa = SafeGet(daneKorz, "NrFaKorygowanej", nsMgr);
                var nrKSeF = SafeGet(daneKorz, "tns:NrKSeFFaKorygowanej", nsMgr);
                if (string.IsNullOrEmpty(nrKSeF)) nrKSeF = SafeGet(daneKorz, "NrKSeFFaKorygowanej", nsMgr);
                // The plain invoice number wins over the KSeF number. A KSeF-only reference
                // becomes "KSeF:<number>", and CreateDokumentFromParsed compares that string with
                // NumerDokumentu.
                if (!string.IsNullOrEmpty(nrFa))
                {
                    parsed.CorrectionOriginalNumber = nrFa;
                    parsed.Uwagi += $"Korekta faktury: {nrFa}\r\n";
                }
                else if (!string.IsNullOrEmpty(nrKSeF))
                {
                    parsed.CorrectionOriginalKSeF = nrKSeF;
                    parsed.CorrectionOriginalNumber = $"KSeF:{nrKSeF}";
                    parsed.Uwagi += $"Korekta faktury KSeF: {nrKSeF}\r\n";
                }
                var dataOrg = SafeGet(daneKorz, "tns:DataWystFaKorygowanej", nsMgr);
                if (string.IsNullOrEmpty(dataOrg)) dataOrg = SafeGet(daneKorz, "DataWystFaKorygowanej", nsMgr);
                if (!string.IsNullOrEmpty(dataOrg))
                    parsed.CorrectionOriginalDate = ParseISODate(dataOrg);
                // Multiple DaneFaKorygowanej = jedna korekta dotyczy wielu faktur
                if (daneKorzNodes.Count > 1)
                {
                    var lista = "";
                    // Starts at 1 because node 0 was handled above. Entries without any number are
                    // skipped, and [..^2] removes the trailing ", ".
                    for (int i = 1; i < daneKorzNodes.Count; i++)
                    {
                        var nr = SafeGet(daneKorzNodes[i], "tns:NrFaKorygowanej", nsMgr);
                        if (string.IsNullOrEmpty(nr)) nr = SafeGet(daneKorzNodes[i], "tns:NrKSeFFaKorygowanej", nsMgr);
                        var dt = SafeGet(daneKorzNodes[i], "tns:DataWystFaKorygowanej", nsMgr);
                        if (!string.IsNullOrEmpty(nr)) lista += nr + (string.IsNullOrEmpty(dt) ? "" : $" ({dt})") + ", ";
                    }
                    if (lista.Length > 2)
                        parsed.Uwagi += $"Korekta zbiorcza faktur: {lista[..^2]}\r\n";
                }
            }

            // FaKorygowana is consulted only when nothing was found above. Unlike that path, it
            // never sets CorrectionOriginalKSeF.
            if (string.IsNullOrEmpty(parsed.CorrectionOriginalNumber))
            {
                var nodeFaK = nodeFa.SelectSingleNode("tns:FaKorygowana", nsMgr) ?? nodeFa.SelectSingleNode("FaKorygowana");
                if (nodeFaK != null)
                {
                    var nrFa = SafeGet(nodeFaK, "tns:NrFaKorygowanej", nsMgr);
                    var nrKSeF = SafeGet(nodeFaK, "tns:NrKSeFFaKorygowanej", nsMgr);
                    if (!string.IsNullOrEmpty(nrFa))
                    {
                        parsed.CorrectionOriginalNumber = nrFa;
                        parsed.Uwagi += $"Korekta faktury: {nrFa}\r\n";
                    }
                    else if (!string.IsNullOrEmpty(nrKSeF))
                    {
                        parsed.CorrectionOriginalNumber = $"KSeF:{nrKSeF}";
                        parsed.Uwagi += $"Korekta faktury KSeF: {nrKSeF}\r\n";
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for ROZ invoices. It lists the referenced advance invoices and the partial
        /// payments in Uwagi.
        /// </summary>
        private static void ParseAdvanceInvoices(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            if (!parsed.IsFinal) return;

            var fakturaZNodes = nodeFa.SelectNodes("tns:FakturaZaliczkowa", nsMgr);
            if (fakturaZNodes.Count == 0)
                fakturaZNodes = nodeFa.SelectNodes("FakturaZaliczkowa");

            string zalNow = "";
            // A plain number is preferred over a KSeF one. Nodes with neither add nothing.
            foreach (System.Xml.XmlNode zn in fakturaZNodes)
            {
                var nr = SafeGet(zn, "tns:NrFaZaliczkowej", nsMgr);
                var nrKSeF = SafeGet(zn, "tns:NrKSeFFaZaliczkowej", nsMgr);
                if (!string.IsNullOrEmpty(nr))
                    zalNow += nr + ", ";
                else if (!string.IsNullOrEmpty(nrKSeF))
                    zalNow += $"KSeF:{nrKSeF}, ";
            }
            if (zalNow.Length > 2)
            {
                zalNow = zalNow[..^2];
                parsed.Uwagi += $"Faktury zaliczkowe: {zalNow}\r\n";
            }

            // Partial payments
            var partialNodes = nodeFa.SelectNodes("tns:ZaliczkaCzesciowa", nsMgr);
            if (partialNodes.Count == 0)
                partialNodes = nodeFa.SelectNodes("ZaliczkaCzesciowa");
            if (partialNodes.Count > 0)
            {
                decimal total = 0;
                string platnosci = "";
                // Each payment with an amount is listed as "amount (date)", or just the amount
                // when there is no date. Entries without an amount are skipped.
                foreach (System.Xml.XmlNode pn in partialNodes)
                {
                    var data = SafeGet(pn, "tns:P_6Z", nsMgr);
                    var brutto = SafeGet(pn, "tns:P_15Z", nsMgr);
                    if (!string.IsNullOrEmpty(brutto))
                    {
                        total += ParseDecimal(brutto);
                        platnosci += string.IsNullOrEmpty(data) ? $"{brutto}, " : $"{brutto} ({data}), ";
                    }
                }
                if (platnosci.Length > 2)
                {
                    platnosci = platnosci[..^2];
                    parsed.Uwagi += $"Platnosci czesciowe: {platnosci}\r\n";
                }
            }
        }

        /// <summary>
        /// Collects one description per set annotation flag into Wycena, one per line.
        /// CreateDokumentFromParsed sets its Ozn* flags by searching Wycena for fragments of these
        /// exact texts, such as "split payment", "metoda kasowa", "samofakturowanie", "odwrotne
        /// obci" and "TP - ". Changing the wording here changes those flags.
        /// </summary>
        private static void ParseAdnotacje(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            var nodeAdnotacje = nodeFa.SelectSingleNode("tns:Adnotacje", nsMgr) ?? nodeFa.SelectSingleNode("Adnotacje");
            var wyceny = new List<string>();

            if (nodeAdnotacje != null)
            {
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:Zwolnienie/tns:P_19", wyceny, "Dostawa towarow lub swiadczenie uslug zwolnionych od podatku na podstawie art. 43 ust. 1, art. 113 ust. 1 i 9 albo przepisow wydanych na podstawie art. 82 ust. 3 lub na podstawie innych przepisow");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:P_18A", wyceny, "split payment / mechanizm podzielonej platnosci");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:P_16", wyceny, "metoda kasowa");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:P_18", wyceny, "odwrotne obciazenie / reverse charge");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:P_17", wyceny, "samofakturowanie");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:P_23", wyceny, "Procedura trojstronna uproszczona");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:PMarzy/tns:P_PMarzy_2", wyceny, "Procedura marzy - biura podrozy");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:PMarzy/tns:P_PMarzy_3_1", wyceny, "Procedura marzy - towary uzywane");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:PMarzy/tns:P_PMarzy_3_2", wyceny, "Procedura marzy - dziela sztuki");
                AddAdnotacja(nodeAdnotacje, nsMgr, "tns:PMarzy/tns:P_PMarzy_3_3", wyceny, "Procedura marzy - przedmioty kolekcjonerskie i antyki");
            }

            // TP - element na poziomie Fa
            var tpVal = SafeGet(nodeFa, "tns:TP", nsMgr);
            // TP is read from Fa itself, not from Adnotacje. Like the other flags, it counts only
            // when the value is "1" or "true".
            if (tpVal == "1" || string.Equals(tpVal?.Trim(), "true", StringComparison.OrdinalIgnoreCase))
                wyceny.Add("TP - powiazania miedzy nabywca a dokonujacym dostawy towarow lub uslugodawca");

            // Procedura flags (WSTO_EE, IED, TT_D, I_42, I_63, B_SPV, B_SPV_DOSTAWA, B_MPV_PROWIZJA)
            var procNodes = nodeFa.SelectNodes(".//tns:FaWiersz/tns:Procedura", nsMgr);
            if (procNodes.Count == 0) procNodes = nodeFa.SelectNodes(".//FaWiersz/Procedura");
            foreach (System.Xml.XmlNode pn in procNodes)
            {
                var proc = pn.InnerText;
                if (!wyceny.Contains(proc) && (proc == "WSTO_EE" || proc == "IED" || proc == "TT_D" ||
                    proc == "I_42" || proc == "I_63" || proc == "B_SPV" || proc == "B_SPV_DOSTAWA" || proc == "B_MPV_PROWIZJA"))
                    wyceny.Add(proc);
            }

            // Lines are joined with CRLF. CreateDokumentFromParsed splits on CRLF to match IED and
            // B_SPV as whole lines.
            if (wyceny.Count > 0)
                parsed.Wycena = string.Join("\r\n", wyceny);
        }

        /// <summary>
        /// Adds the text only when the value at the path is "1" or, ignoring case, "true". Any
        /// other value, such as "2", adds nothing.
        /// </summary>
        private static void AddAdnotacja(System.Xml.XmlNode adnotacje, System.Xml.XmlNamespaceManager nsMgr, string xpath, List<string> items, string text)
        {
            var val = SafeGet(adnotacje, xpath, nsMgr);
            if (val == "1" || string.Equals(val?.Trim(), "true", StringComparison.OrdinalIgnoreCase))
                items.Add(text);
        }

        /// <summary>
        /// Reads the due date, payment form, bank account and payment status from Platnosc. If no
        /// payment form was found, it also searches the raw XML text for one.
        /// </summary>
        private static void ParsePayment(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, string xmlContent, KSeFParsedInvoice parsed)
        {
            var nodePlatnosc = nodeFa.SelectSingleNode("tns:Platnosc", nsMgr) ?? nodeFa.SelectSingleNode("Platnosc");
            if (nodePlatnosc != null)
            {
                // Each field is retried with a second path: some without the prefix, some directly
                // under Platnosc instead of under RachunekBankowy.
                var termin = SafeGet(nodePlatnosc, "tns:TerminPlatnosci/tns:Termin", nsMgr);
                if (string.IsNullOrEmpty(termin)) termin = SafeGet(nodePlatnosc, "TerminPlatnosci/Termin", nsMgr);
                if (!string.IsNullOrEmpty(termin))
                    parsed.TerminPlatnosci = ParseISODate(termin);

                parsed.FormaPlatnosci = SafeGet(nodePlatnosc, "tns:FormaPlatnosci", nsMgr);
                if (string.IsNullOrEmpty(parsed.FormaPlatnosci)) parsed.FormaPlatnosci = SafeGet(nodePlatnosc, "FormaPlatnosci", nsMgr);
                parsed.NumerKonta = SafeGet(nodePlatnosc, "tns:RachunekBankowy/tns:NrRB", nsMgr);
                if (string.IsNullOrEmpty(parsed.NumerKonta)) parsed.NumerKonta = SafeGet(nodePlatnosc, "tns:NrRB", nsMgr);
                parsed.SWIFT = SafeGet(nodePlatnosc, "tns:RachunekBankowy/tns:SWIFT", nsMgr);
                if (string.IsNullOrEmpty(parsed.SWIFT)) parsed.SWIFT = SafeGet(nodePlatnosc, "tns:SWIFT", nsMgr);
                parsed.NazwaBanku = SafeGet(nodePlatnosc, "tns:RachunekBankowy/tns:NazwaBanku", nsMgr);
                if (string.IsNullOrEmpty(parsed.NazwaBanku)) parsed.NazwaBanku = SafeGet(nodePlatnosc, "tns:NazwaBanku", nsMgr);
                parsed.OpisRachunku = SafeGet(nodePlatnosc, "tns:RachunekBankowy/tns:OpisRachunku", nsMgr);
                if (string.IsNullOrEmpty(parsed.OpisRachunku)) parsed.OpisRachunku = SafeGet(nodePlatnosc, "tns:OpisRachunku", nsMgr);

                var zaplacono = SafeGet(nodePlatnosc, "tns:Zaplacono", nsMgr);
                if (string.IsNullOrEmpty(zaplacono)) zaplacono = SafeGet(nodePlatnosc, "Zaplacono", nsMgr);
                // A fully paid invoice takes its payment date from DataZaplaty. In that case the
                // partial payment data is not read.
                if (zaplacono == "1" || string.Equals(zaplacono?.Trim(), "true", StringComparison.OrdinalIgnoreCase))
                {
                    parsed.Zaplacono = true;
                    var dataZap = SafeGet(nodePlatnosc, "tns:DataZaplaty", nsMgr);
                    if (string.IsNullOrEmpty(dataZap)) dataZap = SafeGet(nodePlatnosc, "DataZaplaty", nsMgr);
                    if (!string.IsNullOrEmpty(dataZap))
                        parsed.DataZaplaty = ParseISODate(dataZap);
                }
                else
                {
                    // For partial payments, the amounts are summed and DataZaplaty ends up as the
                    // last non-empty date in document order. A marker value of "2" also marks the
                    // invoice as fully paid.
                    parsed.ZnacznikZaplatyCzesciowej = SafeGet(nodePlatnosc, "tns:ZnacznikZaplatyCzesciowej", nsMgr);
                    if (string.IsNullOrEmpty(parsed.ZnacznikZaplatyCzesciowej)) parsed.ZnacznikZaplatyCzesciowej = SafeGet(nodePlatnosc, "ZnacznikZaplatyCzesciowej", nsMgr);
                    if (!string.IsNullOrEmpty(parsed.ZnacznikZaplatyCzesciowej))
                    {
                        var zcNodes = nodePlatnosc.SelectNodes("tns:ZaplataCzesciowa", nsMgr);
                        if (zcNodes.Count == 0) zcNodes = nodePlatnosc.SelectNodes("ZaplataCzesciowa");
                        decimal total = 0;
                        foreach (System.Xml.XmlNode zc in zcNodes)
                        {
                            var kwota = SafeGet(zc, "tns:KwotaZaplatyCzesciowej", nsMgr);
                            if (string.IsNullOrEmpty(kwota)) kwota = SafeGet(zc, "KwotaZaplatyCzesciowej", nsMgr);
                            if (!string.IsNullOrEmpty(kwota)) total += ParseDecimal(kwota);
                            var data = SafeGet(zc, "tns:DataZaplatyCzesciowej", nsMgr);
                            if (string.IsNullOrEmpty(data)) data = SafeGet(zc, "DataZaplatyCzesciowej", nsMgr);
                            if (!string.IsNullOrEmpty(data))
                                parsed.DataZaplaty = ParseISODate(data);
                        }
                        parsed.ZaplataCzesciowa = total;
                        if (parsed.ZnacznikZaplatyCzesciowej.Trim() == "2") parsed.Zaplacono = true;
                    }
                }
            }

            // Fallback: extract FormaPlatnosci from raw XML (handles confused NS inheritance)
            if (string.IsNullOrEmpty(parsed.FormaPlatnosci))
            {
                // Searches the raw text for the unprefixed tag first, then the tns: tag, and takes
                // the text up to the matching closing tag. For example,
                // "<FormaPlatnosci>6</FormaPlatnosci>" gives "6". A tag with attributes does not
                // match.
                var fpIdx = xmlContent.IndexOf("<FormaPlatnosci>", StringComparison.OrdinalIgnoreCase);
                if (fpIdx < 0) fpIdx = xmlContent.IndexOf("<tns:FormaPlatnosci>", StringComparison.OrdinalIgnoreCase);
                if (fpIdx >= 0)
                {
                    bool isNs = xmlContent.Substring(fpIdx, 5) == "<tns:";
                    string openTag = isNs ? "<tns:FormaPlatnosci>" : "<FormaPlatnosci>";
                    string closeTag = isNs ? "</tns:FormaPlatnosci>" : "</FormaPlatnosci>";
                    int contentStart = fpIdx + openTag.Length;
                    int contentEnd = xmlContent.IndexOf(closeTag, contentStart, StringComparison.OrdinalIgnoreCase);
                    if (contentEnd > contentStart)
                        parsed.FormaPlatnosci = xmlContent.Substring(contentStart, contentEnd - contentStart).Trim();
                }
            }
        }

        /// <summary>
        /// Each DodatkowyOpis becomes a "Klucz: Wartosc" line under one heading in Uwagi. Entries
        /// without a key are dropped.
        /// </summary>
        private static void ParseDodatkowyOpis(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            var opisNodes = nodeFa.SelectNodes("tns:DodatkowyOpis", nsMgr);
            if (opisNodes.Count == 0) opisNodes = nodeFa.SelectNodes("DodatkowyOpis");
            var dodatkowyOpis = "";
            foreach (System.Xml.XmlNode opisNode in opisNodes)
            {
                var klucz = SafeGet(opisNode, "tns:Klucz", nsMgr);
                var wartosc = SafeGet(opisNode, "tns:Wartosc", nsMgr);
                if (!string.IsNullOrEmpty(klucz))
                    dodatkowyOpis += $"{klucz}: {wartosc}\r\n";
            }

            if (!string.IsNullOrEmpty(dodatkowyOpis))
            {
                parsed.Uwagi += "\r\n=== Dodatkowe dane ===\r\n" + dodatkowyOpis;
            }
        }

        /// <summary>
        /// Order numbers from all Zamowienia entries are joined with ", ". Entries without a number
        /// are skipped.
        /// </summary>
        private static void ParseZamowienia(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            var zamowienia = nodeFa.SelectNodes("tns:WarunkiTransakcji/tns:Zamowienia", nsMgr);
            if (zamowienia.Count == 0)
                zamowienia = nodeFa.SelectNodes("WarunkiTransakcji/Zamowienia");
            string zamowienieNr = "";
            foreach (System.Xml.XmlNode zam in zamowienia)
            {
                var nr = SafeGet(zam, "tns:NrZamowienia", nsMgr);
                if (string.IsNullOrEmpty(nr)) nr = SafeGet(zam, "NrZamowienia", nsMgr);
                if (!string.IsNullOrEmpty(nr))
                    zamowienieNr += nr + ", ";
            }
            if (zamowienieNr.Length > 2)
                parsed.ZamowienieNr = zamowienieNr[..^2];
        }

        /// <summary>
        /// Creates one KSeFParsedItem per FaWiersz. For an advance invoice without FaWiersz, it
        /// reads ZamowienieWiersz rows instead. The Z-suffixed fallbacks such as P_7Z and P_8BZ are
        /// the field names used in those rows.
        /// </summary>
        private static void ParseItems(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            var wierszs = nodeFa.SelectNodes("tns:FaWiersz", nsMgr);
            if (wierszs.Count == 0)
                wierszs = nodeFa.SelectNodes("FaWiersz");

            // Zaliczka (ZAL) bez FaWiersz — pozycje z Zamowienie/ZamowienieWiersz
            if (wierszs.Count == 0 && parsed.IsAdvance)
            {
                var nodeZamowienie = nodeFa.SelectSingleNode("tns:Zamowienie", nsMgr)
                                  ?? nodeFa.SelectSingleNode("Zamowienie")
                                  ?? nodeFa.SelectSingleNode("tns:WarunkiTransakcji/tns:Zamowienie", nsMgr)
                                  ?? nodeFa.SelectSingleNode("WarunkiTransakcji/Zamowienie");
                if (nodeZamowienie != null)
                {
                    wierszs = nodeZamowienie.SelectNodes("tns:ZamowienieWiersz", nsMgr);
                    if (wierszs.Count == 0)
                        wierszs = nodeZamowienie.SelectNodes("ZamowienieWiersz");
                }
            }

            int wierszNr = 0;
            foreach (System.Xml.XmlNode wiersz in wierszs)
            {
                var item = new KSeFParsedItem();

                item.Nazwa = SafeGet(wiersz, "tns:P_7", nsMgr);
                if (string.IsNullOrEmpty(item.Nazwa)) item.Nazwa = SafeGet(wiersz, "tns:P_7Z", nsMgr);
                item.JednostkaMiary = SafeGet(wiersz, "tns:P_8A", nsMgr);
                if (string.IsNullOrEmpty(item.JednostkaMiary)) item.JednostkaMiary = SafeGet(wiersz, "tns:P_8AZ", nsMgr);

                var ilosc = SafeGet(wiersz, "tns:P_8B", nsMgr);
                if (string.IsNullOrEmpty(ilosc)) ilosc = SafeGet(wiersz, "tns:P_8BZ", nsMgr);
                item.Ilosc = ParseDecimal(ilosc);

                var cenaNetto = SafeGet(wiersz, "tns:P_9A", nsMgr);
                var cenaBruttoPole = SafeGet(wiersz, "tns:P_9B", nsMgr);
                if (string.IsNullOrEmpty(cenaNetto)) cenaNetto = SafeGet(wiersz, "tns:P_9AZ", nsMgr);
                // BRU: obecnosc P_9B (cena jednostkowa brutto).
                item.BRU = !string.IsNullOrWhiteSpace(cenaBruttoPole);
                item.CenaNetto = ParseDecimal(cenaNetto);
                if (item.BRU) item.CenaBrutto = ParseDecimal(cenaBruttoPole);

                var vatStr = SafeGet(wiersz, "tns:P_12", nsMgr);
                if (string.IsNullOrEmpty(vatStr)) vatStr = SafeGet(wiersz, "tns:P_12Z", nsMgr);
                if (string.IsNullOrEmpty(vatStr)) vatStr = SafeGet(wiersz, "tns:P_12_XII", nsMgr);
                if (string.IsNullOrEmpty(vatStr)) vatStr = SafeGet(wiersz, "tns:P_12Z_XII", nsMgr);
                // Normalises the rate text after removing '%'. For example, "23" becomes "23%",
                // "zw" becomes "zw.", "np I" becomes "np.", "oo" becomes "np." and "0 KR" becomes
                // "0%". An empty rate is taken from DetermineVatRate.
                vatStr = vatStr?.Replace("%", "").Trim() ?? "";
                var vatLower = vatStr.ToLowerInvariant();
                if (vatLower == "zw" || vatLower == "zw.")
                    item.StawkaVAT = "zw.";
                else if (vatLower == "np" || vatLower == "np." || vatLower.StartsWith("np "))
                    item.StawkaVAT = "np.";
                else if (vatLower == "oo" || vatLower == "o.o" || vatLower == "o.o.")
                    item.StawkaVAT = "np.";
                else if (vatLower.StartsWith("0 "))
                    item.StawkaVAT = "0%";
                else if (!string.IsNullOrEmpty(vatStr))
                    item.StawkaVAT = vatStr + "%";
                else
                    item.StawkaVAT = DetermineVatRate(wiersz, nodeFa, nsMgr);

                // StanPrzed - line modified based on prior state
                var stanPrzed = SafeGet(wiersz, "tns:StanPrzed", nsMgr);
                if (string.IsNullOrEmpty(stanPrzed)) stanPrzed = SafeGet(wiersz, "StanPrzed", nsMgr);
                // Lines marked StanPrzed "1" stay in Items, so they count in the advance
                // difference above. CreateDokumentFromParsed creates no document item for them.
                item.StanPrzed = stanPrzed?.Trim() == "1";

                item.KursWaluty = SafeGet(wiersz, "tns:KursWaluty", nsMgr);
                item.PKWiU = SafeGet(wiersz, "tns:PKWiU", nsMgr);
                if (string.IsNullOrEmpty(item.PKWiU)) item.PKWiU = SafeGet(wiersz, "tns:PKWiUZ", nsMgr);
                item.GTIN = SafeGet(wiersz, "tns:GTIN", nsMgr);
                if (string.IsNullOrEmpty(item.GTIN)) item.GTIN = SafeGet(wiersz, "tns:GTINZ", nsMgr);

                var rabat = SafeGet(wiersz, "tns:P_10", nsMgr);
                var p11 = SafeGet(wiersz, "tns:P_11", nsMgr);
                if (string.IsNullOrEmpty(p11)) p11 = SafeGet(wiersz, "tns:P_11NettoZ", nsMgr);
                var p11a = SafeGet(wiersz, "tns:P_11A", nsMgr);

                // A missing P_11A is rebuilt from P_11 plus P_11Vat, written in invariant culture.
                // For example, 100 and 23 give "123".
                if (string.IsNullOrEmpty(p11a) && !string.IsNullOrEmpty(p11))
                {
                    var vatVal = SafeGet(wiersz, "tns:P_11Vat", nsMgr);
                    if (string.IsNullOrEmpty(vatVal)) vatVal = SafeGet(wiersz, "tns:P_11VatZ", nsMgr);
                    if (!string.IsNullOrEmpty(vatVal))
                        p11a = (ParseDecimal(p11) + ParseDecimal(vatVal)).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                // P_11 is NET value per line - always override CenaNetto from P_11/Ilosc
                bool nettoOverride = false;
                // The line netto P_11 replaces the unit price. For example, P_11 100 with Ilosc 4
                // gives CenaNetto 25. With Ilosc 0 the line value itself becomes the price.
                if (!string.IsNullOrEmpty(p11))
                {
                    var nettoLine = ParseDecimal(p11);
                    nettoOverride = true;
                    item.CenaNetto = item.Ilosc != 0 ? nettoLine / item.Ilosc : nettoLine;
                    // Also override CenaBrutto from P_11A if BRU mode
                    if (item.BRU && !string.IsNullOrEmpty(p11a))
                    {
                        var bruttoLine = ParseDecimal(p11a);
                        item.CenaBrutto = item.Ilosc != 0 ? bruttoLine / item.Ilosc : bruttoLine;
                    }
                    item.WartoscNetto = nettoLine;
                }
                // For a gross-only line, netto is P_11A / (1 + rate), rounded. For example, 123 at
                // 23% gives 100.00, and at "zw." the full 123.
                if (string.IsNullOrEmpty(p11) && !string.IsNullOrEmpty(p11a))
                {
                    var wartBrutto = ParseDecimal(p11a);
                    var vatRate = ParseVatRate(item.StawkaVAT);
                    var wartNetto = Math.Round(wartBrutto / (1m + vatRate), 2);
                    nettoOverride = true;
                    item.CenaNetto = item.Ilosc != 0 ? wartNetto / item.Ilosc : wartNetto;
                    item.WartoscNetto = wartNetto;
                }

                // P_11A is TOTAL line brutto (includes VAT) - ALWAYS override WartoscBrutto
                if (!string.IsNullOrEmpty(p11a))
                {
                    item.WartoscBrutto = ParseDecimal(p11a);
                    item.KwotaVAT = Math.Round(item.WartoscBrutto - item.WartoscNetto, 2);
                }
                else if (!string.IsNullOrEmpty(p11))
                {
                    // No P_11A - calculate brutto from netto + VAT rate
                    var vatRate = ParseVatRate(item.StawkaVAT);
                    var vatVal = Math.Round(item.WartoscNetto * vatRate, 2);
                    item.KwotaVAT = vatVal;
                    item.WartoscBrutto = item.WartoscNetto + vatVal;
                }

                // The P_10 discount amount becomes a percentage only when no line value replaced
                // the price. For example, 10 off price 50 with quantity 2 gives 10%.
                if (!string.IsNullOrEmpty(rabat) && !nettoOverride)
                {
                    var rabatVal = ParseDecimal(rabat);
                    if (rabatVal != 0 && item.CenaNetto != 0 && item.Ilosc != 0)
                        item.Rabat = Math.Round((rabatVal / (item.CenaNetto * item.Ilosc)) * 100, 2);
                }

                // Every row, including StanPrzed rows, advances the "Poz. n" number used in Uwagi.
                wierszNr++;
                var uwagiW = "";

                var gtu = SafeGet(wiersz, "tns:GTU", nsMgr);
                if (string.IsNullOrEmpty(gtu)) gtu = SafeGet(wiersz, "tns:GTUZ", nsMgr);
                if (!string.IsNullOrEmpty(gtu)) uwagiW += $"GTU: {gtu}; ";
                var procedura = SafeGet(wiersz, "tns:Procedura", nsMgr);
                if (!string.IsNullOrEmpty(procedura)) uwagiW += $"Procedura: {procedura}; ";
                var pkob = SafeGet(wiersz, "tns:PKOB", nsMgr);
                if (string.IsNullOrEmpty(pkob)) pkob = SafeGet(wiersz, "tns:PKOBZ", nsMgr);
                if (!string.IsNullOrEmpty(pkob)) uwagiW += $"PKOB: {pkob}; ";
                var akcyza = SafeGet(wiersz, "tns:KwotaAkcyzy", nsMgr);
                if (string.IsNullOrEmpty(akcyza)) akcyza = SafeGet(wiersz, "tns:KwotaAkcyzyZ", nsMgr);
                if (!string.IsNullOrEmpty(akcyza)) uwagiW += $"Akcyza: {akcyza}; ";
                var mpp = SafeGet(wiersz, "tns:P_12_Zal_15", nsMgr);
                if (mpp == "1") uwagiW += "Zal.15 (MPP); ";
                var indeks = SafeGet(wiersz, "tns:Indeks", nsMgr);
                if (string.IsNullOrEmpty(indeks)) indeks = SafeGet(wiersz, "tns:IndeksZ", nsMgr);
                if (!string.IsNullOrEmpty(indeks)) uwagiW += $"Indeks: {indeks}; ";
                if (uwagiW.Length > 0)
                    parsed.Uwagi += $"Poz. {wierszNr}: {uwagiW.Trim().TrimEnd(';')}\r\n";

                parsed.Items.Add(item);
            }
        }

        /// <summary>
        /// Chooses a rate for a line that has none. If P_11 equals P_11A within half a grosz, it
        /// returns "zw.". Otherwise, when Fa has no P_13_1..4, P_13_7 gives "zw." and P_13_8 gives
        /// "np.". Everything else becomes "23%".
        /// </summary>
        private static string DetermineVatRate(System.Xml.XmlNode wiersz, System.Xml.XmlNode? nodeFa, System.Xml.XmlNamespaceManager nsMgr)
        {
            // P_11 == P_11A = brak VAT w wierszu — traktujemy jako zwolniony;
            // sprawdzane przed P_13_i
            var p11 = SafeGet(wiersz, "tns:P_11", nsMgr);
            var p11a = SafeGet(wiersz, "tns:P_11A", nsMgr);
            if (!string.IsNullOrEmpty(p11) && !string.IsNullOrEmpty(p11a))
            {
                var netto = ParseDecimal(p11);
                if (Math.Abs(ParseDecimal(p11a) - netto) < 0.005m)
                    return "zw.";
            }

            if (nodeFa != null)
            {
                bool hasP13 = false;
                for (int i = 1; i <= 4; i++)
                {
                    var v = SafeGet(nodeFa, $"tns:P_13_{i}", nsMgr);
                    if (!string.IsNullOrEmpty(v)) { hasP13 = true; break; }
                }
                if (!hasP13)
                {
                    // Brak P_13_1..4: P_13_7 -> zw., P_13_8 -> np.
                    if (!string.IsNullOrEmpty(SafeGet(nodeFa, "tns:P_13_7", nsMgr))) return "zw.";
                    if (!string.IsNullOrEmpty(SafeGet(nodeFa, "tns:P_13_8", nsMgr))) return "np.";
                }
            }

            return "23%";
        }

        /// <summary>
        /// Netto sums P_13_1..5 plus the other P_13 variants, while VAT sums only P_14_1..5.
        /// Returns early with zero totals when NumerKSeF is blank, as for a file named just
        /// "ksefref_.xml".
        /// </summary>
        private static void ParseTotals(System.Xml.XmlNode nodeFa, System.Xml.XmlNamespaceManager nsMgr, KSeFParsedInvoice parsed)
        {
            if (string.IsNullOrWhiteSpace(parsed.NumerKSeF)) return;

            decimal sumNetto = 0;
            decimal sumVat = 0;
            for (int i = 1; i <= 5; i++)
            {
                var p13 = SafeGet(nodeFa, $"tns:P_13_{i}", nsMgr);
                var p14 = SafeGet(nodeFa, $"tns:P_14_{i}", nsMgr);
                if (!string.IsNullOrEmpty(p13)) sumNetto += ParseDecimal(p13);
                if (!string.IsNullOrEmpty(p14)) sumVat += ParseDecimal(p14);
            }
            // Dodatkowe stawki VAT (P_13_6_1..3, P_13_7, P_13_8, P_13_9, P_13_10, P_13_11)
            foreach (var variant in new[] { "6_1", "6_2", "6_3", "7", "8", "9", "10", "11" })
            {
                var p13v = SafeGet(nodeFa, $"tns:P_13_{variant}", nsMgr);
                if (!string.IsNullOrEmpty(p13v)) sumNetto += ParseDecimal(p13v);
            }

            parsed.Netto = sumNetto;
            parsed.VAT = sumVat;

            var p15 = SafeGet(nodeFa, "tns:P_15", nsMgr);
            // ROZ/KOR_ROZ: brutto z sum P_13/P_14; pozostale: P_15, a bez niego sumy.
            if (parsed.IsFinal || parsed.RodzajFaktury == "KOR_ROZ")
            {
                parsed.Brutto = sumNetto + sumVat;
            }
            else if (!string.IsNullOrEmpty(p15))
            {
                parsed.Brutto = ParseDecimal(p15);
            }
            else
            {
                parsed.Brutto = sumNetto + sumVat;
            }

            // DoZaplaty stays null when absent, so CreateDokumentFromParsed can tell a missing
            // value from 0.
            var doZaplaty = SafeGet(nodeFa, "tns:Rozliczenie/tns:DoZaplaty", nsMgr);
            if (!string.IsNullOrEmpty(doZaplaty))
                parsed.DoZaplaty = ParseDecimal(doZaplaty);
        }

        /// <summary>
        /// Builds an unsaved purchase document from the parsed invoice. Contractors, products and
        /// VAT rates it creates on the way are saved immediately by their helpers. The caller adds
        /// and saves the document.
        /// </summary>
        private static Dokument? CreateDokumentFromParsed(FakturaData.FakturaDBContext ctx, KSeFParsedInvoice parsed, string ksefRefNumber)
        {
            var typDok = ctx.TypyDokumentow.FirstOrDefault(t => t.TypyDokumentowEnum == FakturaData.TypyDokumentowEnum.FVZakup);
            // The purchase invoice type is looked up by enum. Without a row, the ID falls back to 2.
            int typDokumentuID = typDok?.TypDokumentuID ?? 2;

            // The number falls back to the KSeF number when P_2 is missing. The paid and remaining
            // amounts start from the Zaplacono flag and may be overwritten by the invoice-type
            // rules below. Most Ozn* flags come from substring searches in the Wycena lines
            // written by ParseAdnotacje.
            var doc = new Dokument
            {
                TypDokumentuID = typDokumentuID,
                NumerDokumentu = !string.IsNullOrWhiteSpace(parsed.NumerFaktury) ? parsed.NumerFaktury : ksefRefNumber,
                DataWystawienia = parsed.DataWystawienia,
                DataZakonczenia = parsed.DataSprzedazy ?? parsed.DataWystawienia,
                MiejsceWystawienia = "",
                WartoscBrutto = parsed.Brutto,
                Zaplacono = parsed.Zaplacono ? parsed.Brutto : 0,
                Pozostalo = parsed.Zaplacono ? 0 : parsed.Brutto,
                NumerKSeF = ksefRefNumber,
                StatusKSeF = "online",
                Uwagi = parsed.Uwagi?.Trim() ?? "",
                Opis = parsed.Wycena?.Trim() ?? "",
                SplitPayment = parsed.Wycena?.Contains("split payment") ?? false,
                OznMP = parsed.Wycena?.Contains("metoda kasowa") ?? false,
                OznSamofakturowanie = parsed.Wycena?.Contains("samofakturowanie") ?? false,
                OznOdwrotneObciazenie = parsed.Wycena?.Contains("odwrotne obci") ?? false,
                OznTP = parsed.Wycena?.Contains("TP - ") ?? false,
                OznWSTO_EE = parsed.Wycena?.Contains("WSTO_EE") ?? false,
                OznTT_D = parsed.Wycena?.Contains("TT_D") ?? false,
                OznI_42 = parsed.Wycena?.Contains("I_42") ?? false,
                OznI_63 = parsed.Wycena?.Contains("I_63") ?? false,
                OznB_SPV_DOSTAWA = parsed.Wycena?.Contains("B_SPV_DOSTAWA") ?? false,
                OznB_MPV_PROWIZJA = parsed.Wycena?.Contains("B_MPV_PROWIZJA") ?? false,
                CzyPrzeliczycWalute = !string.IsNullOrEmpty(parsed.Currency) && parsed.Currency != "PLN",
                SymbolWaluty = parsed.Currency,
            };

            // B_SPV is matched as a whole line because it is a substring of B_SPV_DOSTAWA, which a
            // Contains check would also match. IED is matched the same way.
            var wycenaTokens = (parsed.Wycena ?? "").Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            doc.OznIED = wycenaTokens.Any(x => x == "IED");
            doc.OznB_SPV = wycenaTokens.Any(x => x == "B_SPV");

            // Konto bankowe z faktury
            if (!string.IsNullOrEmpty(parsed.NumerKonta))
            {
                // Bank details are copied only when an account number exists. KontoBankowe is a
                // combined description built from bank name, number and SWIFT.
                doc.KontoNumer = parsed.NumerKonta;
                doc.KontoNazwaBanku = parsed.NazwaBanku;
                doc.KontoSwift = parsed.SWIFT;
                doc.KontoOpis = parsed.OpisRachunku;
                // Zbiorczy opis konta: bank, numer, SWIFT
                doc.KontoBankowe = FakturaData.KontoBankoweFormat.Opisz(parsed.NazwaBanku, parsed.NumerKonta, parsed.SWIFT, null, null);
            }

            // The due date comes first and is replaced by the actual payment date when there is
            // one.
            if (parsed.TerminPlatnosci != null)
                doc.DataZaplaty = parsed.TerminPlatnosci.Value;
            if (parsed.DataZaplaty != null)
                doc.DataZaplaty = parsed.DataZaplaty.Value;

            if (!string.IsNullOrEmpty(parsed.FormaPlatnosci))
            {
                // A numeric KSeF code becomes a name that must equal a FormyPlatnosci Name
                // exactly. Without a match, FormaPlatnosciID stays unset.
                var forma = MapFormaPlatnosci(parsed.FormaPlatnosci);
                var fp = ctx.FormyPlatnosci.FirstOrDefault(f => f.Name == forma);
                if (fp != null) doc.FormaPlatnosciID = fp.FormaPlatnosciID;
            }

            // Platnik (Podmiot3)
            if (!string.IsNullOrWhiteSpace(parsed.PlatnikNazwa))
            {
                // Payer data is copied only when Podmiot3 has a name.
                doc.NazwaPlatnika = parsed.PlatnikNazwa;
                doc.NIPPlatnika = parsed.PlatnikNIP;
                doc.AdresPlatnika = parsed.PlatnikAdres;
                doc.KodPlatnika = parsed.PlatnikKod;
                doc.MiejscowoscPlatnika = parsed.PlatnikMiejscowosc;
            }

            // Korekta: powiazanie z oryginalem i data dokumentu korygowanego
            if (parsed.IsCorrection && !string.IsNullOrEmpty(parsed.CorrectionOriginalNumber))
            {
                // The original is the first document whose NumerDokumentu equals the reference. A
                // KSeF-only reference is the "KSeF:..." string.
                var orig = ctx.Dokumenty.FirstOrDefault(d => d.NumerDokumentu == parsed.CorrectionOriginalNumber);
                if (orig != null)
                    doc.OryginalnyDokumentID = orig.DokumentID;
                // The correction's DataDokumentu is the original's date from the XML, or the issue
                // date of the original found in the database.
                if (parsed.CorrectionOriginalDate != null)
                    doc.DataDokumentu = parsed.CorrectionOriginalDate;
                else if (orig != null)
                    doc.DataDokumentu = orig.DataWystawienia; // fallback: data oryginalu
            }

            // ZAL/KOR_ZAL: cala wartosc jako zaplacona.
            // ROZ/KOR_ROZ: Pozostalo = DoZaplaty, inaczej P_15, inaczej WartoscBrutto.
            // Pozostale: Pozostalo = DoZaplaty, jezeli podane.
            if (parsed.IsAdvance || parsed.RodzajFaktury == "KOR_ZAL")
            {
                // Advance invoices count as fully paid. On ROZ, for example, Brutto 1230 and
                // DoZaplaty 800 give Pozostalo 800 and Zaplacono 430, and a negative Zaplacono is
                // set to 0.
                doc.Zaplacono = doc.WartoscBrutto;
                doc.Pozostalo = 0;
            }
            else if (parsed.IsFinal || parsed.RodzajFaktury == "KOR_ROZ")
            {
                var doLicznik = parsed.DoZaplaty ?? parsed.P_15 ?? doc.WartoscBrutto;
                doc.Pozostalo = doLicznik;
                doc.Zaplacono = doc.WartoscBrutto - doLicznik;
                if (doc.Zaplacono < 0) doc.Zaplacono = 0;
            }
            else if (parsed.DoZaplaty != null)
            {
                doc.Pozostalo = parsed.DoZaplaty.Value;
                doc.Zaplacono = doc.WartoscBrutto - doc.Pozostalo;
                if (doc.Zaplacono < 0) doc.Zaplacono = 0;
            }

            // The seller becomes the document's contractor, since the document is a purchase
            // invoice.
            var kontrahent = FindOrCreateKontrahent(ctx, parsed.SprzedawcaNIP, parsed.SprzedawcaNazwa,
                parsed.SprzedawcaAdres, parsed.SprzedawcaKod, parsed.SprzedawcaMiejscowosc,
                parsed.SprzedawcaTelefon, parsed.SprzedawcaEmail);
            if (kontrahent != null)
            {
                doc.KotrahentID = kontrahent.KotrahentID;
                // Fills only an empty Regon. The change is committed by the next SaveChanges on
                // the context.
                if (!string.IsNullOrWhiteSpace(parsed.SprzedawcaRegon) && string.IsNullOrWhiteSpace(kontrahent.Regon))
                    kontrahent.Regon = parsed.SprzedawcaRegon.Trim();
            }

            foreach (var item in parsed.Items)
            {
                // StanPrzed lines produce no document item.
                if (!item.StanPrzed)
                {
                    var towar = FindOrCreateTowar(ctx, item);
                    // Without a unit gross price, CenaBrutto is line gross / quantity, rounded;
                    // for example, 123 / 3 gives 41.00. Rabat is cast to int, so 12.75 becomes 12.
                    var pozycja = new PozycjaDokumentu
                    {
                        TowarID = towar.TowarID,
                        Ilosc = item.Ilosc,
                        CenaNetto = item.CenaNetto,
                        CenaBrutto = item.CenaBrutto != 0 ? item.CenaBrutto : item.Ilosc != 0 ? Math.Round(item.WartoscBrutto / item.Ilosc, 2) : item.WartoscBrutto,
                        Rabat = (int)item.Rabat,
                        WartoscNetto = item.WartoscNetto,
                        WartoscBrutto = item.WartoscBrutto,
                        KwotaVAT = item.KwotaVAT,
                        JM = item.JednostkaMiary ?? "",
                        StawkaVATNazwa = item.StawkaVAT ?? "",
                        StawkaVATWartosc = (double)ParseVatRate(item.StawkaVAT) * 100,
                        NazwaPozycji = item.Nazwa,
                    };
                    // May add and save a new rate. When it returns null, the item keeps no
                    // StawkaVATID.
                    var stawka = FindOrCreateStawka(ctx, item.StawkaVAT);
                    if (stawka != null) pozycja.StawkaVATID = stawka.StawkaVATID;
                    // The unit-of-measure ID is copied from the product only when it is greater
                    // than 0.
                    if (towar.JednostkaMiaryID > 0) pozycja.JednostkaMiaryID = towar.JednostkaMiaryID.Value;
                    doc.PozycjeDokumentu.Add(pozycja);
                }
            }

            return doc;
        }

        /// <summary>
        /// An empty rate becomes "23%". All rates are loaded and compared by trimmed Name, ignoring
        /// case. Text that does not look like a rate falls back to the existing "23%" row, which
        /// may be null. Any exception returns null.
        /// </summary>
        private static StawkaVAT? FindOrCreateStawka(FakturaData.FakturaDBContext ctx, string stawkaTxt)
        {
            try
            {
                var s = (stawkaTxt ?? "").Trim();
                if (string.IsNullOrEmpty(s)) s = "23%";
                var existing = ctx.StawkiVAT.ToList().FirstOrDefault(x => string.Equals((x.Name ?? "").Trim(), s, StringComparison.OrdinalIgnoreCase));
                if (existing != null) return existing;
                // Nie zasmiecaj slownika stawek VAT tekstami, ktore nie sa stawka -
                // wtedy uzyj istniejacej stawki "23%".
                if (!FakturaData.StawkiVatHelper.WygladaNaStawke(s))
                {
                    LogImport($"OSTRZEZENIE: '{s}' nie wyglada na stawke VAT - uzyto 23% zamiast tworzenia wpisu w slowniku.");
                    return ctx.StawkiVAT.ToList().FirstOrDefault(x => string.Equals((x.Name ?? "").Trim(), "23%", StringComparison.OrdinalIgnoreCase));
                }
                // A new rate is saved at once with RodzajStawkiVATID 1. Its value is the
                // percentage, for example 8 for "8%".
                var newStawka = new StawkaVAT
                {
                    Name = s,
                    RodzajStawkiVATID = 1,
                    Wartosc = (double)ParseVatRate(s) * 100,
                };
                ctx.StawkiVAT.Add(newStawka);
                ctx.SaveChanges();
                return newStawka;
            }
            catch { return null; }
        }

        /// <summary>
        /// Maps codes 1 to 7 to payment form names. Other numbers and non-numeric text are returned
        /// unchanged.
        /// </summary>
        private static string MapFormaPlatnosci(string ksefForma)
        {
            if (int.TryParse(ksefForma, out int code))
            {
                switch (code)
                {
                    case 1: return "Gotowka";
                    case 2: return "Karta";
                    case 3: return "Bon";
                    case 4: return "Czek";
                    case 5: return "Kredyt";
                    case 6: return "Przelew";
                    case 7: return "Mobilna";
                }
            }
            return ksefForma;
        }

        /// <summary>
        /// Matches by exact NIP first, then by exact name. Returns null when both are blank. An
        /// existing match is returned without updating its address or contact data.
        /// </summary>
        private static Kotrahent? FindOrCreateKontrahent(FakturaData.FakturaDBContext ctx, string nip, string nazwa, string adres, string kod, string miejscowosc, string telefon, string email)
        {
            if (string.IsNullOrWhiteSpace(nip) && string.IsNullOrWhiteSpace(nazwa)) return null;

            Kotrahent? k = null;
            if (!string.IsNullOrWhiteSpace(nip))
                k = ctx.Kotrahenci.FirstOrDefault(c => c.NIP == nip);
            if (k == null && !string.IsNullOrWhiteSpace(nazwa))
                k = ctx.Kotrahenci.FirstOrDefault(c => c.Name == nazwa);

            if (k == null)
            {
                // A new contractor is saved at once, so its KotrahentID is available for the
                // document.
                k = new Kotrahent
                {
                    NIP = nip ?? "",
                    Name = nazwa ?? "",
                    Adress = adres ?? "",
                    Code = kod ?? "",
                    City = miejscowosc ?? "",
                    Phone = telefon ?? "",
                    Email = email ?? "",
                };
                ctx.Kotrahenci.Add(k);
                ctx.SaveChanges();
            }

            return k;
        }

        private static Towar FindOrCreateTowar(FakturaData.FakturaDBContext ctx, KSeFParsedItem item)
        {
            // Products are matched only by exact name. A new one gets the default unit of measure,
            // or ID 1 without one, and is saved at once.
            var existing = ctx.Towary.FirstOrDefault(t => t.Name == item.Nazwa);
            if (existing == null)
            {
                var jm = ctx.JednostkiMiary.FirstOrDefault(x => x.Domyslna);
                existing = new Towar
                {
                    Name = item.Nazwa ?? "",
                    JednostkaMiaryID = jm?.JednostkaMiaryID ?? 1,
                    PKWiU = item.PKWiU ?? "",
                };
                ctx.Towary.Add(existing);
                ctx.SaveChanges();
            }
            return existing;
        }

        /// <summary>
        /// Inserts or updates the KSeFInvoices row for the number with the given status and
        /// timestamps, then saves. Any error is ignored.
        /// </summary>
        private static void UpdateKSeFInvoiceRecord(FakturaData.FakturaDBContext ctx, string ksefNumber, string status)
        {
            try
            {
                var rec = ctx.KSeFInvoices.FirstOrDefault(k => k.KSeFNumber == ksefNumber);
                if (rec == null)
                {
                    ctx.KSeFInvoices.Add(new KSeFInvoice
                    {
                        KSeFNumber = ksefNumber,
                        KSeFStatus = status,
                        CreatedAt = DateTime.Now,
                        UpdatedAt = DateTime.Now,
                    });
                }
                else
                {
                    rec.KSeFStatus = status;
                    rec.UpdatedAt = DateTime.Now;
                }
                ctx.SaveChanges();
            }
            catch { }
        }

        /// <summary>
        /// Replaces an existing archive file of the same name. If the move fails it tries copy and
        /// delete, and the last fallback deletes the source even when no archive copy was made.
        /// </summary>
        private static void MoveToArchive(string sourceFile, string archivePath, string fileName)
        {
            try
            {
                var destFile = Path.Combine(archivePath, fileName);
                if (File.Exists(destFile)) File.Delete(destFile);
                File.Move(sourceFile, destFile);
            }
            catch
            {
                try
                {
                    var destFile = Path.Combine(archivePath, fileName);
                    File.Copy(sourceFile, destFile, true);
                    File.Delete(sourceFile);
                }
                catch { try { File.Delete(sourceFile); } catch { } }
            }
        }

        /// <summary>
        /// Recreates the error folder if needed and replaces a file of the same name. If both the
        /// move and the copy fail, the file stays in the incoming folder and is processed again on
        /// the next run.
        /// </summary>
        private static void MoveToError(string sourceFile, string errorPath, string fileName)
        {
            try
            {
                if (!Directory.Exists(errorPath)) Directory.CreateDirectory(errorPath);
                var destFile = Path.Combine(errorPath, fileName);
                if (File.Exists(destFile)) File.Delete(destFile);
                File.Move(sourceFile, destFile);
            }
            catch
            {
                try
                {
                    var destFile = Path.Combine(errorPath, fileName);
                    File.Copy(sourceFile, destFile, true);
                    File.Delete(sourceFile);
                }
                catch { }
            }
        }

        private static void LogImport(string message)
        {
            KSeFLog.Import(message);
        }

        /// <summary>
        /// Returns trimmed inner text, or "" when the node is missing, the parent is null or the
        /// XPath throws. Callers can therefore use string.IsNullOrEmpty without null checks.
        /// </summary>
        private static string SafeGet(System.Xml.XmlNode parent, string xpath, System.Xml.XmlNamespaceManager nsMgr)
        {
            if (parent == null) return "";
            try
            {
                var node = parent.SelectSingleNode(xpath, nsMgr);
                if (node == null)
                {
                    // Removes every "tns:", so a multi-step path is retried entirely without
                    // prefixes. Mixed prefixed and unprefixed paths are never tried.
                    var localXpath = xpath.Replace("tns:", "");
                    node = parent.SelectSingleNode(localXpath);
                }
                return node?.InnerText?.Trim() ?? "";
            }
            catch { return ""; }
        }

        /// <summary>
        /// For example, lines "ul. Polna 1" and "12-345 Miasto" give kod "12-345" and miasto
        /// "Miasto". AdresL2 is searched before AdresL1.
        /// </summary>
        private static void ParseKodMiasto(string? adresL1, string? adresL2, out string kod, out string miasto)
        {
            kod = "";
            miasto = "";
            adresL1 = adresL1 ?? "";
            adresL2 = adresL2 ?? "";

            var idxL2 = SzukajKoduPocztowego(adresL2);
            if (idxL2 >= 0)
            {
                kod = adresL2.Substring(idxL2, 6);
                miasto = adresL2.Substring(idxL2 + 6).Trim().TrimStart(',', ' ').Trim();
                // When AdresL2 is "Miasto, 12-345" there is nothing after the code, so the text
                // before it becomes the town.
                if (miasto.Length == 0 && idxL2 > 0)
                    miasto = adresL2.Substring(0, idxL2).Trim().TrimEnd(',').Trim();
                return;
            }

            var idxL1 = SzukajKoduPocztowego(adresL1);
            if (idxL1 >= 0)
            {
                kod = adresL1.Substring(idxL1, 6);
                // When the code is in AdresL1, a non-empty AdresL2 is taken whole as the town.
                // Otherwise the text after the code is used.
                miasto = !string.IsNullOrWhiteSpace(adresL2) ? adresL2.Trim() : adresL1.Substring(idxL1 + 6).Trim().TrimStart(',', ' ').Trim();
                return;
            }

            // With no postal code in either line, kod stays empty and the town is AdresL2,
            // possibly empty.
            miasto = adresL2.Trim();
        }

        /// <summary>
        /// Finds a DD-DDD pattern that has no digit directly before or after it. For example,
        /// "112-3456" gives -1, and "x 12-345" gives 2.
        /// </summary>
        private static int SzukajKoduPocztowego(string s)
        {
            if (string.IsNullOrEmpty(s)) return -1;
            for (int i = 0; i + 6 <= s.Length; i++)
            {
                if (char.IsDigit(s[i]) && char.IsDigit(s[i + 1])
                    && s[i + 2] == '-'
                    && char.IsDigit(s[i + 3]) && char.IsDigit(s[i + 4]) && char.IsDigit(s[i + 5]))
                {
                    // Nie mylic kodu pocztowego z dluzszym ciagiem cyfr
                    bool leftOk = i == 0 || !char.IsDigit(s[i - 1]);
                    bool rightOk = i + 6 == s.Length || !char.IsDigit(s[i + 6]);
                    if (leftOk && rightOk) return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Parses with invariant culture. Missing or invalid input returns DateTime.Now, not null.
        /// </summary>
        private static DateTime ParseISODate(string? dateStr)
        {
            if (DateTime.TryParse(dateStr, System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out var dt))
                return dt;
            return DateTime.Now;
        }

        /// <summary>
        /// Commas become dots before parsing, so "1,5" gives 1.5, while "1,234.5" becomes
        /// "1.234.5", fails and gives 0. Empty input also gives 0.
        /// </summary>
        private static decimal ParseDecimal(string? val)
        {
            if (string.IsNullOrWhiteSpace(val)) return 0;
            val = val.Replace(",", ".").Trim();
            if (decimal.TryParse(val, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d))
                return d;
            return 0;
        }

        /// <summary>
        /// Returns a fraction, for example "23%" gives 0.23. "zw.", "np.", empty and unparsable
        /// text give 0.
        /// </summary>
        private static decimal ParseVatRate(string? vatStr)
        {
            if (string.IsNullOrWhiteSpace(vatStr)) return 0;
            if (vatStr == "zw." || vatStr == "np.") return 0;
            if (decimal.TryParse(vatStr.Replace("%", "").Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var d))
                return d / 100m;
            return 0;
        }
    }
}
