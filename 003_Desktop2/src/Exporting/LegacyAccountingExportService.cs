/*
 * Exports invoices to two legacy accounting formats. One is a Rewizor EPP file made of bracketed
 * section markers and comma-separated records. The other is a semicolon-separated Szark CSV
 * written after an optional template. Each public entry point either asks for a target path
 * through a save dialog or takes one directly. It then reloads the documents from the database
 * with their related data, keeps only sales and purchase documents, and writes the records in
 * Windows-1250. Net and VAT totals are summed from document positions, grouped by each position's
 * rate name, and text fields pass through Quote so embedded quotes are doubled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore;
using FakturaData;
using Microsoft.Win32;

namespace Desktop2.Exporting
{
    /// <summary>
    /// Holds no mutable state: every member is static and works only from its arguments, the
    /// database and the two constants below.
    /// </summary>
    internal static class LegacyAccountingExportService
    {
        /// <summary>
        /// Substituted wherever a position reports an empty rate name, so such positions count as
        /// zero-rate in both export formats.
        /// </summary>
        private const string DefaultVatLabel = "0%";

        /// <summary>
        /// Serves two roles. It fixes the order in which VAT lines are written for each Rewizor
        /// document. It is also the whitelist used by PozycjeDlaRewizora, so a position whose rate
        /// name is not listed here is left out of the Rewizor VAT lines and out of the GetNetto and
        /// GetVat totals.
        /// </summary>
        private static readonly string[] RewizorVatOrder =
        {
            "23%",
            "22%",
            "8%",
            "7%",
            "6%",
            "5%",
            "3%",
            "0%",
            "np.",
            "zw."
        };

        /// <summary>
        /// Shows the dialog first and returns false without touching any data when the user
        /// cancels. Otherwise it delegates to the overload below, which can still return false if
        /// none of the documents is a sales or purchase document.
        /// </summary>
        public static bool ExportDokumentyRewizor(IEnumerable<Dokument> dokumenty)
        {
            var path = SelectTargetFile("Eksport dokumentów do Rewizora GT", "rewizor", ".epp", "Plik EPP (*.epp)|*.epp");
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            return ExportDokumentyRewizor(dokumenty, path);
        }

        /// <summary>
        /// Throws ArgumentException for a blank path. Returns false and creates no file when
        /// nothing remains after reloading and filtering, because the writer is opened only after
        /// that check. Otherwise it overwrites the file and returns true.
        /// </summary>
        public static bool ExportDokumentyRewizor(IEnumerable<Dokument> dokumenty, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("Sciezka pliku jest wymagana.", nameof(path));
            }

            // Documents are reloaded by ID so their related entities are present even when the
            // caller passed detached or partly loaded objects.
            var rows = Hydrate(dokumenty)
                .Where(IsAccountingDocument)
                .ToList();

            if (rows.Count == 0)
            {
                return false;
            }

            // Taxpayer data comes from the first document that has one, else from the first
            // taxpayer row in the database. It may still be null, which BuildRewizorInfoRecord
            // handles by writing empty quoted fields.
            var taxpayer = rows.Select(x => x.Podatnik).FirstOrDefault(x => x != null) ?? LoadFallbackTaxpayer();
            var encoding = GetLegacyEncoding();

            // Passing false for append truncates any existing file at the path.
            using var writer = new StreamWriter(path, false, encoding);
            // A single INFO section heads the file; everything after it is written per document.
            writer.WriteLine("[INFO]");
            writer.WriteLine(BuildRewizorInfoRecord(taxpayer));

            foreach (var dokument in rows)
            {
                var netto = GetNetto(dokument);
                var vat = GetVat(dokument);
                // A stored gross of zero is treated as missing and rebuilt from the filtered sums,
                // e.g. netto 100.0000 and vat 23.0000 give brutto 123.0000. Any nonzero stored
                // gross is written as stored.
                var brutto = dokument.WartoscBrutto != 0 ? dokument.WartoscBrutto : netto + vat;

                writer.WriteLine("[NAGLOWEK]");
                writer.WriteLine(BuildRewizorHeaderRecord(dokument, netto, vat, brutto));

                // This content section can end up with no lines when every rate group has a zero
                // net total.
                writer.WriteLine("[ZAWARTOSC]");
                foreach (var line in BuildRewizorVatLines(dokument))
                {
                    writer.WriteLine(line);
                }

                // The contractor section is repeated for each document, so a contractor appears
                // once per document it is on.
                writer.WriteLine("[NAGLOWEK]");
                writer.WriteLine("\"KONTRAHENCI\"");
                writer.WriteLine("[ZAWARTOSC]");
                writer.WriteLine(BuildRewizorContractorRecord(dokument));

                // Only documents with a nonblank KSeF number get this extra section.
                if (!string.IsNullOrWhiteSpace(dokument.NumerKSeF))
                {
                    writer.WriteLine("[NAGLOWEK]");
                    writer.WriteLine("\"DOKUMENTYKSEF\"");
                    writer.WriteLine("[ZAWARTOSC]");
                    writer.WriteLine(BuildRewizorKSeFRecord(dokument));
                }
            }

            writer.WriteLine();
            return true;
        }

        /// <summary>
        /// Unlike the Rewizor variant, this filters documents before showing the dialog, so an
        /// empty selection returns false without prompting. The hydrated rows are passed on and
        /// reloaded again by the overload.
        /// </summary>
        public static bool ExportDokumentySzark(IEnumerable<Dokument> dokumenty)
        {
            var rows = Hydrate(dokumenty)
                .Where(IsAccountingDocument)
                .ToList();

            if (rows.Count == 0)
            {
                return false;
            }

            var path = SelectTargetFile("Eksport faktur do programu Szark", "x2Kex", ".csv", "Plik CSV (*.csv)|*.csv");
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            return ExportDokumentySzark(rows, path);
        }

        /// <summary>Zapisuje do pliku path szablon Data/Szark.txt i wiersze dokumentów księgowych.</summary>
        public static bool ExportDokumentySzark(IEnumerable<Dokument> dokumenty, string path)
        {
            // An empty result does not stop this export. The file is still created from the
            // template or left empty, and true is returned. The path is not checked for blankness
            // here.
            var rows = Hydrate(dokumenty).Where(IsAccountingDocument).ToList();
            // The template is looked up next to the application binaries, not in the current
            // working directory.
            var templatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Szark.txt");
            var encoding = GetLegacyEncoding();

            // Copying with overwrite makes the template the opening content of the output file.
            if (File.Exists(templatePath))
            {
                File.Copy(templatePath, path, true);
            }
            else
            {
                // Without a template the target is truncated, so the rows do not follow an older
                // file's content.
                File.WriteAllText(path, string.Empty, encoding);
            }

            // Append mode keeps whatever the copy or truncation above left in the file.
            using var writer = new StreamWriter(path, true, encoding);
            // Row numbers start at 1 and follow the order of the hydrated list.
            var rowId = 1;
            foreach (var dokument in rows)
            {
                writer.WriteLine(BuildSzarkRecord(dokument, rowId++));
            }

            return true;
        }

        /// <summary>
        /// Turns whatever the caller passed into fully loaded entities. Null input yields an empty
        /// list, IDs of zero or below are dropped, duplicates collapse, and only IDs found in the
        /// database come back. The query applies no ordering, so the result need not follow the
        /// caller's order. Related data is eagerly included because the context is disposed on
        /// return and the record builders read those properties afterwards.
        /// </summary>
        private static List<Dokument> Hydrate(IEnumerable<Dokument> dokumenty)
        {
            var ids = (dokumenty ?? Enumerable.Empty<Dokument>())
                .Select(x => x.DokumentID)
                .Where(x => x > 0)
                .Distinct()
                .ToList();

            if (ids.Count == 0)
            {
                return new List<Dokument>();
            }

            using var db = new FakturaDBContext();
            return db.Dokumenty
                .Where(x => ids.Contains(x.DokumentID))
                .Include(x => x.TypDokumentu)
                .ThenInclude(t => t.KategoriaDokumentow)
                .Include(x => x.Kotrahent)
                .Include(x => x.Podatnik)
                .Include(x => x.FormaPlatnosci)
                .Include(x => x.Waluta)
                .Include(x => x.PozycjeDokumentu)
                .ThenInclude(p => p.StawkaVAT)
                .Include(x => x.PozycjeDokumentu)
                .ThenInclude(p => p.Towar)
                .ToList();
        }

        /// <summary>
        /// Reached only when no hydrated document carries a taxpayer. Returns null when the
        /// taxpayer table is empty.
        /// </summary>
        private static Podatnik LoadFallbackTaxpayer()
        {
            using var db = new FakturaDBContext();
            return db.Podatnicy.FirstOrDefault();
        }

        /// <summary>
        /// Only sales and purchase categories pass. A missing type, category or enum value makes
        /// the null-propagated comparison false, so such documents are excluded.
        /// </summary>
        private static bool IsAccountingDocument(Dokument dokument)
        {
            var kategoria = dokument?.TypDokumentu?.KategoriaDokumentow?.KategorieDokumentowEnum;
            return kategoria == KategorieDokumentowEnum.DokumentySprzedazowe || kategoria == KategorieDokumentowEnum.DokumentyZakupowe;
        }

        /// <summary>
        /// Builds the single record under INFO. Fields are positional, so inserting or removing an
        /// entry shifts every later column. The creation timestamp uses the current local time in
        /// yyyyMMddHHmmss form.
        /// </summary>
        private static string BuildRewizorInfoRecord(Podatnik? taxpayer)
        {
            const string delimiter = ",";

            var values = new[]
            {
                Quote("1.12"),
                "0,1250",
                Quote("Faktura 2026 Dalnemex"),
                Quote(string.Empty),
                Quote(taxpayer?.Name),
                Quote(taxpayer?.Name),
                Quote(taxpayer?.City),
                Quote(taxpayer?.Code),
                Quote(taxpayer?.Adress),
                Quote(taxpayer?.NIP),
                Quote("m12"),
                Quote("m13"),
                Quote("m14"),
                Quote("m15"),
                "1",
                "20220101000000",
                "20221231000000",
                Quote("Faktura 2026"),
                DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture),
                Quote("Polska"),
                Quote("PL"),
                string.Empty,
                "1"
            };

            return string.Join(delimiter, values);
        }

        /// <summary>
        /// Builds one comma-separated header per document with a fixed column layout. The position
        /// of each entry is what the reader relies on, so entries must not be reordered or dropped.
        /// The issue date falls back to DataWystawienia when DataDokumentu is null, and the payment
        /// date falls back to that issue date. The position count uses all positions, including
        /// those filtered out of the totals.
        /// </summary>
        private static string BuildRewizorHeaderRecord(Dokument dokument, decimal netto, decimal vat, decimal brutto)
        {
            const string delimiter = ",";
            var kontrahent = dokument.Kotrahent;
            // FZ for purchases and FS otherwise; the same test picks the Zakup or Sprzedaż wording
            // further down.
            var mnemonik = GetRewizorMnemonik(dokument);
            // Takes the number before the first slash, e.g. "15/A" gives 15; numbers without a
            // leading integer give 0.
            var sequence = ExtractDocumentSequence(dokument.NumerDokumentu);
            // The same contractor name is cut to 20, 40 and 255 characters for three separate name
            // columns.
            var shortName = TrimToLength(kontrahent?.Name, 20);
            var longName = TrimToLength(kontrahent?.Name, 40);
            var fullName = TrimToLength(kontrahent?.Name, 255);
            var issueDate = dokument.DataDokumentu ?? dokument.DataWystawienia;
            var paymentDate = dokument.DataZaplaty ?? issueDate;

            var values = new[]
            {
                Quote(mnemonik),
                "1",
                "0",
                sequence.ToString(CultureInfo.InvariantCulture),
                string.Empty,
                string.Empty,
                Quote(dokument.NumerDokumentu),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                Quote(shortName),
                Quote(longName),
                Quote(fullName),
                Quote(kontrahent?.City),
                Quote(kontrahent?.Code),
                Quote(kontrahent?.Adress),
                Quote(kontrahent?.NIP),
                Quote(mnemonik == "FZ" ? "Zakup" : "Sprzedaż"),
                Quote(mnemonik == "FZ" ? "Zakup od kontrahenta" : "Sprzedaż dla klienta"),
                Quote(dokument.MiejsceWystawienia ?? dokument.Podatnik?.MiejscowoscWystawiania),
                FormatDateTime(dokument.DataWystawienia),
                FormatDateTime(issueDate),
                string.Empty,
                (dokument.PozycjeDokumentu?.Count ?? 0).ToString(CultureInfo.InvariantCulture),
                false ? "1" : "0",
                string.Empty,
                FormatDecimal(netto),
                string.Empty,
                FormatDecimal(vat),
                string.Empty,
                FormatDecimal(brutto),
                string.Empty,
                FormatDecimal(0),
                string.Empty,
                string.Empty,
                FormatDecimal(0),
                string.Empty,
                string.Empty,
                FormatDateTime(paymentDate),
                FormatDecimal(dokument.Pozostalo),
                string.Empty,
                FormatDecimal(brutto),
                string.Empty,
                "0",
                "0",
                "1",
                "0",
                Quote(dokument.WystawcaDokumentu),
                Quote(dokument.OdbiorcaDokumentu),
                string.Empty,
                FormatDecimal(0),
                string.Empty,
                FormatDecimal(0),
                string.Empty,
                Quote(dokument.Waluta?.Name ?? dokument.SymbolWaluty ?? "PLN"),
                FormatDecimal(dokument.PrzelicznikWaluty == 0 ? 1 : dokument.PrzelicznikWaluty),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                "0",
                "0",
                "0",
                string.Empty,
                FormatDecimal(0),
                string.Empty,
                string.Empty,
                FormatDecimal(0),
                string.Empty,
                Quote("Polska"),
                Quote("PL"),
                "1"
            };

            return string.Join(delimiter, values);
        }

        /// <summary>
        /// Groups the filtered positions by rate name, with empty names becoming "0%", and sums net
        /// and VAT per group. It then walks RewizorVatOrder, so lines always come out in that fixed
        /// order. Groups whose net total is zero are skipped even when their VAT is not. Each line
        /// writes net, VAT and gross twice, then pads with zero columns.
        /// </summary>
        private static IEnumerable<string> BuildRewizorVatLines(Dokument dokument)
        {
            // GroupBy keys are already unique, so ToDictionary cannot hit a duplicate key.
            var grouped = PozycjeDlaRewizora(dokument)
                .GroupBy(x =>
                {
                    var nazwa = x.StawkaNazwaZFaktury();
                    return !string.IsNullOrEmpty(nazwa) ? nazwa : DefaultVatLabel;
                })
                .ToDictionary(x => x.Key, x => new
                {
                    Netto = x.Sum(p => p.WartoscNetto),
                    Vat = x.Sum(p => p.KwotaVAT)
                });

            foreach (var label in RewizorVatOrder)
            {
                if (!grouped.TryGetValue(label, out var row) || row.Netto == 0)
                {
                    continue;
                }

                // The label becomes a Rewizor code and the numeric column is parsed from that
                // code. "23%" becomes "23" and 23.0000. "np." becomes "npo", which fails to parse
                // and gives rate 0.
                var translated = TranslateVatForRewizor(label);
                var rate = decimal.TryParse(translated, NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedRate)
                    ? parsedRate
                    : 0;

                const string delimiter = ",";

                var values = new[]
                {
                    Quote(translated),
                    FormatDecimal(rate),
                    FormatDecimal(row.Netto),
                    FormatDecimal(row.Vat),
                    FormatDecimal(row.Netto + row.Vat),
                    FormatDecimal(row.Netto),
                    FormatDecimal(row.Vat),
                    FormatDecimal(row.Netto + row.Vat),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0),
                    FormatDecimal(0)
                };

                yield return string.Join(delimiter, values);
            }
        }

        /// <summary>
        /// Writes the contractor record for one document. Name columns are cut to 20, 40 and 255
        /// characters as in the header, and columns without a source field are left empty.
        /// </summary>
        private static string BuildRewizorContractorRecord(Dokument dokument)
        {
            const string delimiter = ",";
            var kontrahent = dokument.Kotrahent;

            var values = new[]
            {
                "0",
                Quote(TrimToLength(kontrahent?.Name, 20)),
                Quote(TrimToLength(kontrahent?.Name, 40)),
                Quote(TrimToLength(kontrahent?.Name, 255)),
                Quote(kontrahent?.City),
                Quote(kontrahent?.Code),
                Quote(kontrahent?.Adress),
                Quote(kontrahent?.NIP),
                Quote(kontrahent?.Regon),
                Quote(kontrahent?.Phone),
                string.Empty,
                string.Empty,
                Quote(kontrahent?.Email),
                Quote(kontrahent?.WWW),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                Quote("Polska"),
                Quote("PL"),
                "1"
            };

            return string.Join(delimiter, values);
        }

        /// <summary>
        /// Anything not classified as a purchase, including a missing category, maps to FS.
        /// </summary>
        private static string GetRewizorMnemonik(Dokument dokument)
        {
            var kategoria = dokument.TypDokumentu?.KategoriaDokumentow?.KategorieDokumentowEnum;
            return kategoria == KategorieDokumentowEnum.DokumentyZakupowe ? "FZ" : "FS";
        }

        /// <summary>
        /// Links a document to its KSeF number. The key is the mnemonic, a space and the document
        /// number, cut to 30 characters (e.g. "FS 15/A"). The trimmed KSeF number is cut to 35
        /// characters. The date column is written unquoted and may be empty.
        /// </summary>
        private static string BuildRewizorKSeFRecord(Dokument dokument)
        {
            const string delimiter = ",";
            var mnemonik = GetRewizorMnemonik(dokument);
            var dokumentKey = Truncate($"{mnemonik} {(dokument.NumerDokumentu ?? string.Empty)}", 30);
            var numerKSeF = Truncate((dokument.NumerKSeF ?? string.Empty).Trim(), 35);
            var values = new[]
            {
                Quote(dokumentKey),
                Quote(numerKSeF),
                "0",
                ExtractKSeFDataNadania(dokument.NumerKSeF),
                Quote(string.Empty)
            };

            return string.Join(delimiter, values);
        }

        /// <summary>
        /// Reads the eight characters right after the first hyphen and, if all are digits, appends
        /// six zeros. For example, "ABC-12345678-XYZ" gives "12345678000000". Returns an empty
        /// string when there is no hyphen, fewer than eight characters follow it, or any of them is
        /// not a digit. The digits are not validated as a calendar date.
        /// </summary>
        private static string ExtractKSeFDataNadania(string? numerKSeF)
        {
            var value = (numerKSeF ?? string.Empty).Trim();
            var separator = value.IndexOf('-');
            // separator + 1 + 8 is the shortest length for which the Substring below cannot run
            // past the end.
            if (separator < 0 || value.Length < separator + 1 + 8)
            {
                return string.Empty;
            }

            var datePart = value.Substring(separator + 1, 8);
            if (!datePart.All(char.IsDigit))
            {
                return string.Empty;
            }

            return datePart + "000000";
        }

        /// <summary>
        /// Builds one semicolon-separated Szark row with every field quoted. Purchases swap the
        /// operation and side codes (W/P versus P/W), use kind 2 instead of 1, and fill the
        /// payment-date column, which stays empty for sales. Net and VAT totals come from the
        /// filtered positions via GetNetto and GetVat, gross is the stored WartoscBrutto, and
        /// per-rate amounts come from BuildSzarkVatBuckets.
        /// </summary>
        private static string BuildSzarkRecord(Dokument dokument, int rowId)
        {
            var kontrahent = dokument.Kotrahent;
            var typDokumentu = dokument.TypDokumentu;
            var isPurchase = typDokumentu?.KategoriaDokumentow?.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe;
            var operacja = isPurchase ? "W" : "P";
            var pm = isPurchase ? "P" : "W";
            var rodzaj = isPurchase ? "2" : "1";
            var label = isPurchase ? "Faktura zakupu" : "Faktura";
            var issueDate = dokument.DataDokumentu ?? dokument.DataWystawienia;
            var paymentDate = dokument.DataZaplaty ?? issueDate;
            // "1" when IsCashPayment matches the payment form name, otherwise "2".
            var cashPayment = IsCashPayment(dokument) ? "1" : "2";
            // Counts whole calendar days from issue to payment, floored at zero. Issued on the 1st
            // and due on the 15th gives 14; a payment date before the issue date gives 0.
            var delayDays = Math.Max(0, (paymentDate.Date - issueDate.Date).Days);
            var vatBuckets = BuildSzarkVatBuckets(dokument);
            // The contractor address is split at its last space into street and house number.
            SplitStreet(kontrahent?.Adress ?? string.Empty, out var street, out var houseNumber);

            var values = new List<string>
            {
                Quote(rowId.ToString(CultureInfo.InvariantCulture)),
                Quote("True"),
                Quote(operacja),
                Quote(FormatDate(dokument.DataWystawienia)),
                Quote(isPurchase ? FormatDate(paymentDate) : string.Empty),
                Quote(FormatDate(issueDate)),
                Quote(FormatDate(dokument.DataWystawienia)),
                Quote(dokument.NumerDokumentu),
                Quote(label),
                Quote(cashPayment),
                Quote(delayDays.ToString(CultureInfo.InvariantCulture)),
                Quote(FormatDecimal(dokument.Zaplacono)),
                Quote("0"),
                Quote("1"),
                Quote(pm),
                Quote("1"),
                Quote(FormatDecimal(GetNetto(dokument))),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(rodzaj),
                Quote("True"),
                Quote("K"),
                Quote("1"),
                Quote(kontrahent?.NIP),
                Quote(kontrahent?.Regon),
                Quote(TrimToLength(kontrahent?.Name, 30)),
                Quote(TrimToLength(kontrahent?.Name, 50)),
                Quote(string.Empty),
                Quote(string.Empty),
                Quote(street),
                Quote(houseNumber),
                Quote(kontrahent?.Code),
                Quote(kontrahent?.City),
                Quote(string.Empty),
                Quote(kontrahent?.AccountNumber),
                Quote(FormatDecimal(GetNetto(dokument))),
                Quote(FormatDecimal(GetVat(dokument))),
                Quote(FormatDecimal(dokument.WartoscBrutto)),
                Quote(FormatDecimal(vatBuckets["22_netto"])),
                Quote(FormatDecimal(vatBuckets["22_vat"])),
                Quote(FormatDecimal(vatBuckets["7_netto"])),
                Quote(FormatDecimal(vatBuckets["7_vat"])),
                Quote(FormatDecimal(vatBuckets["3_netto"])),
                Quote(FormatDecimal(vatBuckets["3_vat"])),
                Quote(FormatDecimal(vatBuckets["23_netto"])),
                Quote(FormatDecimal(vatBuckets["23_vat"])),
                Quote(FormatDecimal(vatBuckets["8_netto"])),
                Quote(FormatDecimal(vatBuckets["8_vat"])),
                Quote(FormatDecimal(vatBuckets["5_netto"])),
                Quote(FormatDecimal(vatBuckets["5_vat"])),
                Quote(FormatDecimal(vatBuckets["0_netto"])),
                Quote(FormatDecimal(vatBuckets["zw_netto"]))
            };

            return string.Join(";", values);
        }

        /// <summary>
        /// Sums net and VAT per rate into fixed keys that BuildSzarkRecord reads by name. Every key
        /// is preset to zero, so those indexer lookups always find an entry. "0%" and "zw." add
        /// only net. Labels without a case, such as "6%" or "np.", land in no bucket. This walks
        /// all positions, not the PozycjeDlaRewizora subset.
        /// </summary>
        private static Dictionary<string, decimal> BuildSzarkVatBuckets(Dokument dokument)
        {
            var result = new Dictionary<string, decimal>
            {
                ["22_netto"] = 0,
                ["22_vat"] = 0,
                ["7_netto"] = 0,
                ["7_vat"] = 0,
                ["3_netto"] = 0,
                ["3_vat"] = 0,
                ["23_netto"] = 0,
                ["23_vat"] = 0,
                ["8_netto"] = 0,
                ["8_vat"] = 0,
                ["5_netto"] = 0,
                ["5_vat"] = 0,
                ["0_netto"] = 0,
                ["zw_netto"] = 0
            };

            foreach (var pozycja in dokument.PozycjeDokumentu ?? Array.Empty<PozycjaDokumentu>())
            {
                var label = pozycja.StawkaNazwaZFaktury();
                if (string.IsNullOrEmpty(label))
                {
                    label = DefaultVatLabel;
                }

                // Matching is exact, so a rate name with different spacing or case falls through
                // without being counted.
                switch (label)
                {
                    case "22%":
                        result["22_netto"] += pozycja.WartoscNetto;
                        result["22_vat"] += pozycja.KwotaVAT;
                        break;
                    case "7%":
                        result["7_netto"] += pozycja.WartoscNetto;
                        result["7_vat"] += pozycja.KwotaVAT;
                        break;
                    case "3%":
                        result["3_netto"] += pozycja.WartoscNetto;
                        result["3_vat"] += pozycja.KwotaVAT;
                        break;
                    case "23%":
                        result["23_netto"] += pozycja.WartoscNetto;
                        result["23_vat"] += pozycja.KwotaVAT;
                        break;
                    case "8%":
                        result["8_netto"] += pozycja.WartoscNetto;
                        result["8_vat"] += pozycja.KwotaVAT;
                        break;
                    case "5%":
                        result["5_netto"] += pozycja.WartoscNetto;
                        result["5_vat"] += pozycja.KwotaVAT;
                        break;
                    case "0%":
                        result["0_netto"] += pozycja.WartoscNetto;
                        break;
                    case "zw.":
                        result["zw_netto"] += pozycja.WartoscNetto;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the RewizorVatOrder labels to Rewizor codes, and any other label to "0". Numeric
        /// codes later parse as rates in BuildRewizorVatLines; "npo" and "zw" do not.
        /// </summary>
        private static string TranslateVatForRewizor(string name)
        {
            return name switch
            {
                "23%" => "23",
                "22%" => "22",
                "8%" => "8",
                "7%" => "7",
                "6%" => "6",
                "5%" => "5",
                "3%" => "3",
                "0%" => "0",
                "np." => "npo",
                "zw." => "zw",
                _ => "0"
            };
        }

        /// <summary>
        /// Does a case-insensitive substring test for "got" on the payment form name, so any name
        /// containing it counts as cash. A missing payment form counts as non-cash.
        /// </summary>
        private static bool IsCashPayment(Dokument dokument)
        {
            var forma = dokument.FormaPlatnosci?.Name ?? string.Empty;
            return forma.IndexOf("got", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Parses the text before the first slash as an integer. "15/A" gives 15, "FV/15" gives 0
        /// because "FV" does not parse, and null or blank input gives 0. NumberStyles.Any also lets
        /// surrounding whitespace and a sign through.
        /// </summary>
        private static int ExtractDocumentSequence(string? numer)
        {
            if (string.IsNullOrWhiteSpace(numer))
            {
                return 0;
            }

            var firstPart = numer.Split('/').FirstOrDefault() ?? numer;
            return int.TryParse(firstPart, NumberStyles.Any, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        /// <summary>
        /// Splits at the last space. "Long Street 12A" gives street "Long Street" and number "12A".
        /// A value without a space becomes the street with an empty number, and blank input gives
        /// two empty strings.
        /// </summary>
        private static void SplitStreet(string input, out string street, out string houseNumber)
        {
            var value = (input ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(value))
            {
                street = string.Empty;
                houseNumber = string.Empty;
                return;
            }

            var lastSplit = value.LastIndexOf(' ');
            if (lastSplit <= 0)
            {
                street = value;
                houseNumber = string.Empty;
                return;
            }

            street = value.Substring(0, lastSplit).Trim();
            houseNumber = value.Substring(lastSplit + 1).Trim();
        }

        /// <summary>
        /// Sums net only over positions whose rate label is in RewizorVatOrder; positions with
        /// other labels add nothing.
        /// </summary>
        private static decimal GetNetto(Dokument dokument)
        {
            return PozycjeDlaRewizora(dokument).Sum(x => x.WartoscNetto);
        }

        /// <summary>
        /// Same filter as GetNetto, summing the VAT amounts instead.
        /// </summary>
        private static decimal GetVat(Dokument dokument)
        {
            return PozycjeDlaRewizora(dokument).Sum(x => x.KwotaVAT);
        }

        /// <summary>
        /// Keeps positions whose rate label, with empty treated as "0%", appears in RewizorVatOrder
        /// by exact, case-sensitive comparison. The result is lazy, so GetNetto, GetVat and
        /// BuildRewizorVatLines each enumerate the positions again.
        /// </summary>
        private static IEnumerable<PozycjaDokumentu> PozycjeDlaRewizora(Dokument dokument)
        {
            return (dokument.PozycjeDokumentu ?? Array.Empty<PozycjaDokumentu>())
                .Where(p =>
                {
                    var label = p.StawkaNazwaZFaktury();
                    if (string.IsNullOrEmpty(label))
                    {
                        label = DefaultVatLabel;
                    }

                    return RewizorVatOrder.Contains(label);
                });
        }

        /// <summary>
        /// Cuts the plain text; callers pass the result to Quote, which escapes.
        /// </summary>
        private static string TrimToLength(string? value, int length)
        {
            // Cuts by UTF-16 length, e.g. "Contractor" with length 3 gives "Con". Null becomes an
            // empty string.
            var text = value ?? string.Empty;
            return text.Length <= length ? text : text[..length];
        }

        /// <summary>
        /// Performs the same cut as TrimToLength; used for the KSeF record fields.
        /// </summary>
        private static string Truncate(string? value, int length)
        {
            var text = value ?? string.Empty;
            return text.Length <= length ? text : text[..length];
        }

        /// <summary>
        /// Doubles every double quote so the value can sit inside a quoted field; null becomes
        /// empty.
        /// </summary>
        private static string Escape(string? value)
        {
            return (value ?? string.Empty).Replace("\"", "\"\"");
        }

        /// <summary>
        /// Wraps the escaped value in double quotes: a"b becomes "a""b", and null gives "".
        /// </summary>
        private static string Quote(string? value)
        {
            return $"\"{Escape(value)}\"";
        }

        /// <summary>
        /// Invariant culture keeps the slash as the separator regardless of the user's regional
        /// settings.
        /// </summary>
        private static string FormatDate(DateTime value)
        {
            return value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Produces the 14-digit timestamp used across the EPP records; a date without a time ends
        /// in 000000.
        /// </summary>
        private static string FormatDateTime(DateTime value)
        {
            return value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes four decimal places with a dot separator: 12.5 becomes 12.5000 and 0 becomes
        /// 0.0000.
        /// </summary>
        private static string FormatDecimal(decimal value)
        {
            return value.ToString("0.0000", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Opens a modal save dialog whose default name is the base name, a hyphen, today's date as
        /// yyyyMMdd and the extension. Returns the chosen path, or null when the dialog is
        /// cancelled or closed, since ShowDialog returns a nullable bool.
        /// </summary>
        private static string? SelectTargetFile(string title, string baseName, string defaultExt, string filter)
        {
            var sfd = new SaveFileDialog
            {
                Title = title,
                AddExtension = true,
                Filter = filter,
                DefaultExt = defaultExt,
                FileName = $"{baseName}-{DateTime.Today:yyyyMMdd}{defaultExt}",
                RestoreDirectory = true
            };

            return sfd.ShowDialog() == true ? sfd.FileName : null;
        }

        /// <summary>
        /// Registers the code-pages provider before asking for code page 1250 (Windows Central
        /// European). On .NET Core that code page is not available without the provider, and
        /// GetEncoding would fail.
        /// </summary>
        private static Encoding GetLegacyEncoding()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(1250);
        }
    }
}
