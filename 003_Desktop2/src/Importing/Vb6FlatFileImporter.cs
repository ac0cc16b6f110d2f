/*
 * Imports data files from a legacy VB6 invoicing program into the unit of work. These are bank
 * account lists, numbering settings, dictionary .dat files, transfer lists, and .fkt invoices with
 * their .difkt and .ops side files. For invoices, the search folders are resolved first and
 * GetFktFiles collects the .fkt files. ImportFktFiles then maps fixed line indices onto a
 * Dokument, reads item blocks up to a sentinel line, and reads a footer positioned relative to
 * that sentinel. During a bulk run, a FktImportCache shared by the GetOrCreate helpers lets new
 * dictionary records be reused and saved with the batch. Without a cache, each helper queries and
 * saves on its own.
 */
namespace Desktop2.Importing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using Desktop2.Common.DataModel;
    using Desktop2.Common.DataModel.EntityFramework;
    using Desktop2.FakturaDBContextDataModel;
    using FakturaData;
    using Microsoft.Win32;

    /// <summary>
    /// Holds no state besides constants and the compiled date regex. Every import method receives
    /// the unit of work from its caller, and the counting methods return how many records they
    /// added, so a zero means nothing was written.
    /// </summary>
    internal static class Vb6FlatFileImporter
    {
        /// <summary>
        /// In-memory lookup tables built once per bulk .fkt import. Every dictionary compares keys
        /// case-insensitively. The GetOrCreate helpers insert each entity they create, so a later
        /// file in the same run reuses a contractor, good, unit, rate, payment form or term that
        /// has been added but not yet saved and still has ID 0.
        /// </summary>
        private sealed class FktImportCache
        {
            /// <summary>
            /// Keyed by KluczNazwaAdres, so a contractor is found only when both the trimmed name
            /// and the trimmed address match. The NIP plays no part in matching.
            /// </summary>
            public Dictionary<string, Kotrahent> KotrahenciPoNazwaAdres = new Dictionary<string, Kotrahent>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Goods are indexed twice, by symbol here and by name below. GetOrCreateTowarFromFkt
            /// tries the symbol first and falls back to the name, so one good may be reachable
            /// under both keys.
            /// </summary>
            public Dictionary<string, Towar> TowaryPoKodzie = new Dictionary<string, Towar>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, Towar> TowaryPoNazwie = new Dictionary<string, Towar>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, JednostkaMiary> JednostkiPoNazwie = new Dictionary<string, JednostkaMiary>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, StawkaVAT> StawkiPoNazwie = new Dictionary<string, StawkaVAT>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, FormaPlatnosci> FormyPoNazwie = new Dictionary<string, FormaPlatnosci>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, TerminZaplaty> TerminyPoNazwie = new Dictionary<string, TerminZaplaty>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, SposobRozliczenia> SposobyPoNazwie = new Dictionary<string, SposobRozliczenia>(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Each table is loaded fully with ToList and indexed in memory. When two records
            /// produce the same key, the first one enumerated stays, because an existing key is
            /// never overwritten. Settlement methods are only ever read from here, and nothing adds
            /// new ones later.
            /// </summary>
            public static FktImportCache Build(IFakturaDBContextUnitOfWork unitOfWork)
            {
                var cache = new FktImportCache();

                foreach (var kh in unitOfWork.Kotrahenci.ToList())
                {
                    // A contractor with both name and address blank gets an empty key and is left
                    // out, so lookups can never return it; GetOrCreateKontrahentFromFkt treats an
                    // empty key as "no match".
                    var klucz = KluczNazwaAdres(kh.Name, kh.Adress);
                    if (klucz.Length > 0 && !cache.KotrahenciPoNazwaAdres.ContainsKey(klucz))
                    {
                        cache.KotrahenciPoNazwaAdres[klucz] = kh;
                    }
                }

                foreach (var towar in unitOfWork.Towary.ToList())
                {
                    // Symbol and name are indexed independently, so a good with no symbol is still
                    // found by its name, and a good whose name is already taken by an earlier
                    // record is still found by its symbol.
                    if (!string.IsNullOrWhiteSpace(towar.Symbol) && !cache.TowaryPoKodzie.ContainsKey(towar.Symbol))
                    {
                        cache.TowaryPoKodzie[towar.Symbol] = towar;
                    }

                    if (!string.IsNullOrWhiteSpace(towar.Name) && !cache.TowaryPoNazwie.ContainsKey(towar.Name))
                    {
                        cache.TowaryPoNazwie[towar.Name] = towar;
                    }
                }

                foreach (var jm in unitOfWork.JednostkiMiary.ToList())
                {
                    // Units and goods are keyed by the stored name as it is, while the lookups
                    // pass trimmed text. A stored name with surrounding spaces is therefore never
                    // hit through the cache.
                    if (!string.IsNullOrWhiteSpace(jm.Name) && !cache.JednostkiPoNazwie.ContainsKey(jm.Name))
                    {
                        cache.JednostkiPoNazwie[jm.Name] = jm;
                    }
                }

                foreach (var vat in unitOfWork.StawkiVAT.ToList())
                {
                    // Rates, payment forms, settlement methods and terms are trimmed before being
                    // used as keys. This matches the trimmed text that MapDokumentFromFkt and the
                    // GetOrCreate helpers look up. A null name becomes empty and is skipped.
                    var nazwa = (vat.Name ?? string.Empty).Trim();

                    // przy powtórzonych nazwach stawek zostaje pierwszy rekord
                    if (nazwa.Length > 0 && !cache.StawkiPoNazwie.ContainsKey(nazwa))
                    {
                        cache.StawkiPoNazwie[nazwa] = vat;
                    }
                }

                foreach (var forma in unitOfWork.FormyPlatnosci.ToList())
                {
                    var nazwa = (forma.Name ?? string.Empty).Trim();
                    if (nazwa.Length > 0 && !cache.FormyPoNazwie.ContainsKey(nazwa))
                    {
                        cache.FormyPoNazwie[nazwa] = forma;
                    }
                }

                foreach (var rozl in unitOfWork.SposobyRozliczenia.ToList())
                {
                    var nazwa = (rozl.Name ?? string.Empty).Trim();
                    if (nazwa.Length > 0 && !cache.SposobyPoNazwie.ContainsKey(nazwa))
                    {
                        cache.SposobyPoNazwie[nazwa] = rozl;
                    }
                }

                foreach (var termin in unitOfWork.TerminyZaplaty.ToList())
                {
                    var nazwa = (termin.Name ?? string.Empty).Trim();
                    if (nazwa.Length > 0 && !cache.TerminyPoNazwie.ContainsKey(nazwa))
                    {
                        cache.TerminyPoNazwie[nazwa] = termin;
                    }
                }

                return cache;
            }

            /// <summary>
            /// Builds the contractor key by trimming both parts and joining them with "|". For
            /// example, (" Firma ", "Polna 1") gives "Firma|Polna 1" and (null, "Polna 1") gives
            /// "|Polna 1". Only when both parts are blank is the result empty.
            /// </summary>
            public static string KluczNazwaAdres(string? nazwa, string? adres)
            {
                var n = (nazwa ?? string.Empty).Trim();
                var a = (adres ?? string.Empty).Trim();
                if (n.Length == 0 && a.Length == 0)
                {
                    return string.Empty;
                }

                return n + "|" + a;
            }
        }

        /// <summary>
        /// Zero-based line indices of header fields in a .fkt file. All access goes through
        /// ReadField, which returns an empty string past the end of the file, so short files give
        /// blank fields rather than exceptions. The lines skipped in this list (23–32, 41, 50 and
        /// 53) are not read by the importer.
        /// </summary>
        private const int IdxWersjaProgramu = 0;
        private const int IdxNazwaDokumentu = 1;
        private const int IdxRodzajDokumentu = 2;
        private const int IdxNr = 3;
        private const int IdxRok = 4;
        private const int IdxInny = 5;
        private const int IdxDataWystawienia = 6;
        private const int IdxDataSprzedazy = 7;
        private const int IdxStatusDokumentu = 8;
        private const int IdxMiejsceWystawienia = 9;
        private const int IdxZamowienie = 10;
        private const int IdxSposobZaplaty = 11;
        private const int IdxTerminZaplaty = 12;
        private const int IdxDataZaplaty = 13;
        private const int IdxNumerKonta = 14;
        private const int IdxUwagi = 15;
        private const int IdxDodatkowyTekst = 16;
        private const int IdxWycena = 17;
        private const int IdxRazemBrutto = 18;
        private const int IdxRazemVat = 19;
        private const int IdxRazemNetto = 20;
        private const int IdxZaplacono = 21;
        private const int IdxPozostaje = 22;
        private const int IdxOdbiorcaNazwa = 33;
        private const int IdxOdbiorcaAdres = 34;
        private const int IdxOdbiorcaKod = 35;
        private const int IdxOdbiorcaMiasto = 36;
        private const int IdxOdbiorcaTelefon = 37;
        private const int IdxOdbiorcaFax = 38;
        private const int IdxOdbiorcaNIP = 39;
        private const int IdxOdbiorcaRegon = 40;
        private const int IdxPlatnikNazwa = 42;
        private const int IdxPlatnikAdres = 43;
        private const int IdxPlatnikKod = 44;
        private const int IdxPlatnikMiasto = 45;
        private const int IdxPlatnikTelefon = 46;
        private const int IdxPlatnikFax = 47;
        private const int IdxPlatnikNIP = 48;
        private const int IdxPlatnikRegon = 49;
        /// <summary>
        /// When this line holds exactly 12, ImportPozycjeFromFkt reads 12-line item blocks whose
        /// last line is the goods code. Any other value, blank included, selects 11-line blocks.
        /// </summary>
        private const int IdxLiczbaKolumn = 51;
        /// <summary>
        /// The declared item count caps how many items are created. A value of 0 or unparsable text
        /// leaves the count unlimited, so reading stops only at the sentinel or at the end of the
        /// file.
        /// </summary>
        private const int IdxLiczbaPozycji = 52;
        private const int IdxPierwszaPozycja = 54;

        // Offsety pól stopki liczone od linii przed #KONIEC_POZYCJI#.
        private const int FtSposobLiczenia = 3;
        /// <summary>
        /// These offsets are added to smycz, which in ImportStopkaFromFkt is the index of the
        /// sentinel line itself, so FtWaluta reads the fourth line after the sentinel. From
        /// FtCalyMiesiac onward, and for FtSposobLiczenia, the offsets may be shifted by a further
        /// 2. Waluta, MiejsceDostawy and NumerSWIFT are never shifted.
        /// </summary>
        private const int FtWaluta = 4;
        private const int FtMiejsceDostawy = 12;
        private const int FtNumerSWIFT = 13;
        private const int FtCalyMiesiac = 14;
        private const int FtFakturaUproszczona = 15;
        private const int FtDrukowanieRabatu = 20;
        private const int FtKursWalut = 21;
        private const int FtSplitPay = 26;
        private const int FtNumerKSeF = 27;
        private const int FtStatusKSeF = 28;

        /// <summary>
        /// Compared case-insensitively against the trimmed line. It ends the item loop, and its
        /// position anchors every footer field.
        /// </summary>
        private const string SentinelKoniecPozycji = "#KONIEC_POZYCJI#";

        /// <summary>
        /// Matches a day-month-year group using '.', '-' or '/' with a year of 2–4 digits, for
        /// example "5.3.2021" or "05/03/21". TryFindDate turns the separators into '-' before
        /// parsing with the Polish culture.
        /// </summary>
        private static readonly Regex DateRegex = new Regex(@"\b\d{1,2}[.\-/]\d{1,2}[.\-/]\d{2,4}\b", RegexOptions.Compiled);

        /// <summary>
        /// Each trimmed, non-empty line of the file becomes one bank account. A missing or blank
        /// path returns 0 without touching the database.
        /// </summary>
        public static int ImportKontaLst(string filePath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return 0;
            }

            var imported = 0;
            foreach (var raw in SafeReadAllLines(filePath))
            {
                var line = (raw ?? string.Empty).Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                // The duplicate check is an exact, case-sensitive comparison of the whole trimmed
                // line against NazwaiNumerKonta, run as one query per line.
                var exists = unitOfWork.KontaBankowe.Any(x => x.NazwaiNumerKonta == line);
                if (exists)
                {
                    continue;
                }

                var konto = unitOfWork.KontaBankowe.Create();
                // The raw line is kept in NazwaiNumerKonta, which the duplicate check above
                // compares against. RozbijZVb6 fills the separate fields from the same text, and
                // imported accounts are never made the default.
                konto.NazwaiNumerKonta = line;
                // Format VB6: "Bank; NrKonta; [SWIFT]; waluta; [VAT]" → rozkładamy na pola bazy.
                FakturaData.KontoBankoweFormat.RozbijZVb6(line, out var bankR, out var nrR, out var swiftR, out var walutaR, out var vatR);
                konto.NazwaBanku = bankR;
                konto.NumerKonta = nrR;
                konto.Swift = swiftR;
                konto.Waluta = walutaR;
                konto.KontoVAT = vatR;
                konto.Domyslne = false;

                unitOfWork.KontaBankowe.Add(konto);
                imported++;
            }

            // Saves once at the end and only when at least one account was added, so a file of
            // duplicates causes no write.
            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }

            return imported;
        }

        /// <summary>
        /// Importuje ciągłość numeracji z pliku Dane\Numeracja.dat (linia = "Numeracja OD" dla kolejnego typu).
        /// Format, wzorzec, auto i reset miesięczny bierze z NumeracjaFormat.dat (linie kolejnych typów, "wartość;…;wartość").
        /// </summary>
        public static int ImportNumeracja(string dataDir, IFakturaDBContextUnitOfWork unitOfWork)
        {
            // Returns 0 when the data folder or Numeracja.dat is missing. NumeracjaFormat.dat is
            // optional, and without it every type gets the defaults set below.
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                return 0;
            }

            var numeracjaPath = Path.Combine(dataDir, "Numeracja.dat");
            if (!File.Exists(numeracjaPath))
            {
                return 0;
            }

            var linie = SafeReadAllLines(numeracjaPath);
            var formatPath = Path.Combine(dataDir, "NumeracjaFormat.dat");
            var formaty = File.Exists(formatPath) ? SafeReadAllLines(formatPath) : Array.Empty<string>();

            var imported = 0;
            // Line idx-1 of Numeracja.dat belongs to legacy type index idx, and at most 27 lines
            // are read. Indices that ZIndeksuLegacy cannot map, or that have no matching
            // TypDokumentu row, are skipped without counting.
            for (int idx = 1; idx <= linie.Length && idx <= 27; idx++)
            {
                try
                {
                    var typEnum = LegacyTypDokumentu.ZIndeksuLegacy(idx);
                    if (!typEnum.HasValue)
                    {
                        continue;
                    }

                    var typ = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == typEnum.Value);
                    if (typ == null)
                    {
                        continue;
                    }

                    // Values below 1 are raised to 1, including unparsable text, which
                    // ParseIntSafe turns into 0. For example, "0", "-5" and "abc" all start
                    // numbering at 1.
                    var numeracjaOd = ParseIntSafe(linie[idx - 1]);
                    if (numeracjaOd < 1)
                    {
                        numeracjaOd = 1;
                    }

                    // These defaults apply when NumeracjaFormat.dat is missing or has fewer than
                    // idx lines: undetermined format, no pattern of its own, automatic numbering
                    // on, and no monthly reset.
                    var format = "0";      // 0 = nieokreślony
                    var wzorzec = "";      // własny wzorzec numeracji
                    var auto = "1";        // isAutoNumeracja
                    var reset = "0";       // ResetujMiesiecznie
                    if (idx <= formaty.Length)
                    {
                        // A format line splits on ';' and each part is trimmed. For example,
                        // "3;FV/NR/ROK;1;2" gives format "3", pattern "FV/NR/ROK", auto "1" and
                        // reset "2". Missing trailing parts keep their defaults.
                        var f = (formaty[idx - 1] ?? string.Empty).Trim().Split(';');
                        if (f.Length > 0) format = f[0].Trim();
                        if (f.Length > 1) wzorzec = f[1].Trim();
                        if (f.Length > 2) auto = f[2].Trim();
                        if (f.Length > 3) reset = f[3].Trim();
                    }

                    const string BazowyFormat = "NR/ROK";
                    bool shortYear = false;
                    bool resetMonthly = false;
                    string formatIds;
                    // Format "1" gives NR/ROK with a short year. Format "2" gives NR/MIES/ROK,
                    // with a monthly reset only when reset is "1". Format "3" uses the file's
                    // pattern, or NR/ROK when the pattern is blank, with a monthly reset only when
                    // reset is "2". Any other code gives NR/ROK with no reset. The example line
                    // above therefore yields FV/NR/ROK with a monthly reset.
                    switch (format)
                    {
                        case "1": // numer/rok skrócony
                            formatIds = BazowyFormat;
                            shortYear = true;
                            break;

                        case "2": // numer/miesiąc/rok
                            formatIds = "NR/MIES/ROK";
                            resetMonthly = reset == "1";
                            break;

                        case "3": // własny wzorzec z pliku
                            formatIds = !string.IsNullOrWhiteSpace(wzorzec) ? wzorzec : BazowyFormat;
                            resetMonthly = reset == "2";
                            break;

                        default: // "0" / nieokreślony
                            formatIds = BazowyFormat;
                            break;
                    }

                    // A numbering type matches on its trimmed Format, compared case-insensitively,
                    // together with the short-year flag. The Name is not compared. The table is
                    // loaded with ToList so the trimmed comparison runs in memory.
                    var found_typ_numeracji = unitOfWork.TypyNumeracji.ToList().FirstOrDefault(z =>
                        string.Equals((z.Format ?? string.Empty).Trim(), formatIds, StringComparison.OrdinalIgnoreCase)
                        && z.isShortYear == shortYear);
                    if (found_typ_numeracji == null)
                    {
                        found_typ_numeracji = unitOfWork.TypyNumeracji.Create();
                        found_typ_numeracji.Name = formatIds;
                        found_typ_numeracji.Format = formatIds;
                        found_typ_numeracji.isShortYear = shortYear;
                        unitOfWork.TypyNumeracji.Add(found_typ_numeracji);
                        // Zapis od razu, żeby nowy typ numeracji dostał identyfikator.
                        unitOfWork.SaveChanges();
                    }

                    // The first Numeracja row for the document type is updated in place. When none
                    // exists, one is created. Either way it points to the numbering type found or
                    // created above.
                    var numeracja = unitOfWork.Numeracje.FirstOrDefault(x => x.TypDokumentuID == typ.TypDokumentuID);
                    if (numeracja == null)
                    {
                        numeracja = unitOfWork.Numeracje.Create();
                        numeracja.TypDokumentuID = typ.TypDokumentuID;
                        unitOfWork.Numeracje.Add(numeracja);
                    }

                    numeracja.TypNumeracjiID = found_typ_numeracji.TypNumeracjiID;
                    numeracja.NumeracjaOD = numeracjaOd;
                    numeracja.isAutoNumeracja = auto == "1";
                    numeracja.ResetujMiesiecznie = resetMonthly;
                    // The count includes both new rows and updates of existing ones. Any exception
                    // for one type is logged and that type is not counted.
                    imported++;
                }
                catch (Exception ex)
                {
                    // Pojedynczy błąd numeracji nie przerywa importu pozostałych typów.
                    App.LogStartup($"ImportNumeracja: blad typu {idx} - {ex.Message}");
                }
            }

            // One save stores all Numeracja rows; numbering types were already saved one by one
            // when they were created.
            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }

            return imported;
        }

        /// <summary>
        /// Reads four optional files from dataDir. A missing file contributes nothing, because
        /// CzytajLinieDat yields no lines for it. Everything added, including issuers and
        /// recipients, is stored by the single save at the end.
        /// </summary>
        public static int ImportSlownikiDat(string dataDir, IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                return 0;
            }

            var imported = 0;

            // A note is skipped when any stored note equals it exactly (ordinal and
            // case-sensitive) after trimming. The table is reloaded with ToList for every line.
            foreach (var line in CzytajLinieDat(Path.Combine(dataDir, "uwagi.dat")))
            {
                var exists = unitOfWork.UwagiDokumentow
                    .ToList()
                    .Any(x => string.Equals((x.UwagiText ?? string.Empty).Trim(), line, StringComparison.Ordinal));
                if (exists)
                {
                    continue;
                }

                var uwaga = unitOfWork.UwagiDokumentow.Create();
                uwaga.UwagiText = line;
                unitOfWork.UwagiDokumentow.Add(uwaga);
                imported++;
            }

            foreach (var line in CzytajLinieDat(Path.Combine(dataDir, "dodatkowe_teksty.dat")))
            {
                var exists = unitOfWork.DodatkoweTeksty
                    .ToList()
                    .Any(x => string.Equals((x.Text ?? string.Empty).Trim(), line, StringComparison.Ordinal));
                if (exists)
                {
                    continue;
                }

                var tekst = unitOfWork.DodatkoweTeksty.Create();
                tekst.Text = line;
                unitOfWork.DodatkoweTeksty.Add(tekst);
                imported++;
            }

            // Issuers and recipients share the OdbiorcyDokumentu table and differ only in
            // isOdbiorca: false for wystawcy.dat and true for odbiorcy.dat.
            imported += ImportWystawcyOdbiorcyDat(Path.Combine(dataDir, "wystawcy.dat"), false, unitOfWork);
            imported += ImportWystawcyOdbiorcyDat(Path.Combine(dataDir, "odbiorcy.dat"), true, unitOfWork);

            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }

            return imported;
        }

        /// <summary>
        /// Lines are split on ';'. Column 0 is the required name, 1 the surname, 3 the e-mail and 4
        /// the path to a stamp file whose bytes are stored; column 2 is not read. Lines with an
        /// empty name are skipped. Nothing is saved here.
        /// </summary>
        private static int ImportWystawcyOdbiorcyDat(string filePath, bool isOdbiorca, IFakturaDBContextUnitOfWork unitOfWork)
        {
            var imported = 0;
            // The existing rows are loaded once. Each new entry is appended below, so a repeated
            // name and surname later in the same file is also caught. Matching is case-insensitive
            // on trimmed values within the same isOdbiorca group.
            var lista = unitOfWork.OdbiorcyDokumentu.ToList();

            foreach (var line in CzytajLinieDat(filePath))
            {
                var cols = line.Split(';');
                var name = cols.Length > 0 ? cols[0].Trim() : string.Empty;
                var nazwisko = cols.Length > 1 ? cols[1].Trim() : string.Empty;
                if (name.Length == 0)
                {
                    continue;
                }

                var exists = lista.Any(o =>
                    o.isOdbiorca == isOdbiorca &&
                    string.Equals((o.Name ?? string.Empty).Trim(), name, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals((o.Nazwisko ?? string.Empty).Trim(), nazwisko, StringComparison.OrdinalIgnoreCase));
                if (exists)
                {
                    continue;
                }

                var entry = unitOfWork.OdbiorcyDokumentu.Create();
                entry.Name = name;
                entry.Nazwisko = nazwisko;
                entry.isOdbiorca = isOdbiorca;
                // The e-mail and stamp are optional. A stamp path that does not exist leaves
                // Pieczatka unset, and a read failure is swallowed by the catch below.
                if (cols.Length > 3 && !string.IsNullOrWhiteSpace(cols[3])) entry.Email = cols[3].Trim();
                if (cols.Length > 4 && !string.IsNullOrWhiteSpace(cols[4]))
                {
                    // Kolumna 4 zawiera ścieżkę pliku z pieczęcią — wczytujemy jego bajty.
                    try
                    {
                        var sciezka = cols[4].Trim();
                        if (File.Exists(sciezka))
                        {
                            entry.Pieczatka = File.ReadAllBytes(sciezka);
                        }
                    }
                    catch
                    {
                        // Brak dostepu do pliku — wpis zostaje bez pieczęci, import idzie dalej.
                    }
                }

                unitOfWork.OdbiorcyDokumentu.Add(entry);
                // Added to the in-memory list as well as to the repository, because the duplicate
                // check above looks only at lista.
                lista.Add(entry);
                imported++;
            }

            return imported;
        }

        /// <summary>
        /// Lazy iterator: a blank path or missing file gives an empty sequence, and otherwise
        /// trimmed non-empty lines are yielded. Because it uses yield, the file is read only when
        /// the caller starts enumerating.
        /// </summary>
        private static IEnumerable<string> CzytajLinieDat(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                yield break;
            }

            foreach (var raw in SafeReadAllLines(filePath))
            {
                var line = (raw ?? string.Empty).Trim();
                if (line.Length > 0)
                {
                    yield return line;
                }
            }
        }

        /// <summary>
        /// Importuje każdą niepustą linię pliku przelewów jako zapłacony przelew:
        /// data i kwota z pierwszego pasującego tokenu, odbiorca z pierwszego tokenu z literami.
        /// </summary>
        public static int ImportPrzelewyDat(string filePath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            // A blank or missing path returns 0 before the transfer kind below is looked up or
            // created.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return 0;
            }

            // Every imported transfer uses the ordinary transfer kind. When the kind is missing,
            // it is created and saved at once, so that rodzaj.RodzajPrzelewuID holds the saved key
            // used below.
            var rodzaj = unitOfWork.RodzajePrzelewow.FirstOrDefault(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly);
            if (rodzaj == null)
            {
                rodzaj = unitOfWork.RodzajePrzelewow.Create();
                rodzaj.Name = "Zwykły";
                rodzaj.RodzajPrzelewuEnum = RodzajPrzelewuEnum.Zwykly;
                unitOfWork.RodzajePrzelewow.Add(rodzaj);
                unitOfWork.SaveChanges();
            }

            var imported = 0;
            foreach (var raw in SafeReadAllLines(filePath))
            {
                var line = (raw ?? string.Empty).Trim();
                if (line.Length == 0)
                {
                    continue;
                }

                // Tokens are split on ';', tab or '|', and empty tokens are kept. For example,
                // "12.03.2021;150,00;Firma X" gives the date 12 March 2021 from the first token
                // that parses as a Polish date. The amount 150.00 comes from the first token that
                // parses as a decimal, since "12.03.2021" fails that test.
                var tokens = line.Split(new[] { ';', '\t', '|' }, StringSplitOptions.None).Select(x => (x ?? string.Empty).Trim()).ToArray();
                var dataPrzelewu = TryReadDate(tokens) ?? DateTime.Today;
                var kwota = TryReadAmount(tokens);
                // The recipient is the first token longer than two characters that contains a
                // letter, which is "Firma X" in the example above. When no token qualifies, the
                // fixed text "Import VB6" is used.
                var nazwaOdbiorcy = tokens.FirstOrDefault(x => x.Length > 2 && x.Any(char.IsLetter)) ?? "Import VB6";

                // A transfer counts as a duplicate only when the title (the whole trimmed line),
                // the amount and the date all match an existing transfer.
                var exists = unitOfWork.PrzelewyUS.Any(x =>
                    x.Tytulem == line &&
                    x.Kwota == kwota &&
                    x.DataPrzelewu == dataPrzelewu);
                if (exists)
                {
                    continue;
                }

                var przelew = unitOfWork.PrzelewyUS.Create();
                przelew.RodzajPrzelewuID = rodzaj.RodzajPrzelewuID;
                przelew.DataPrzelewu = dataPrzelewu;
                przelew.Kwota = kwota;
                przelew.Tytulem = line;
                przelew.NazwaOdbiorcy = nazwaOdbiorcy;
                przelew.NazwaZleceniodawcy = "Import VB6";
                // Every imported transfer is marked as paid and gets the same fixed ordering-party
                // name.
                przelew.Zaplacono = true;
                unitOfWork.PrzelewyUS.Add(przelew);
                imported++;
            }

            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }

            return imported;
        }

        /// <summary>
        /// A header-only import. It searches Faktury, faktury and the folder itself, then creates a
        /// document for each file using the file name as number. The date is the first date-like
        /// text or the file's last write date, the type comes from content keywords, and the
        /// amounts are zero. Items, contractor and footer are not read.
        /// </summary>
        public static int ImportFktFolder(string folderPath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (string.IsNullOrWhiteSpace(folderPath) || !Directory.Exists(folderPath))
            {
                return 0;
            }

            var files = GetFktFiles(GetFktSearchPaths(folderPath));
            if (files.Length == 0)
            {
                return 0;
            }

            var typFvSprzedaz = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
            // Bez typu faktury nie da się nic zaimportować.
            if (typFvSprzedaz == null)
            {
                return 0;
            }

            var imported = 0;
            foreach (var file in files)
            {
                var lines = SafeReadAllLines(file);
                if (lines.Length == 0)
                {
                    continue;
                }

                // Files whose first trimmed line parses as an integer are skipped. ImportFktFiles
                // applies the same test.
                if (int.TryParse((lines[0] ?? string.Empty).Trim(), out _))
                {
                    continue;
                }

                var numer = Path.GetFileNameWithoutExtension(file);
                // The first regex date within the first 120 lines is used; without one, the date
                // part of the file's last write time is used. The year and month of this date form
                // part of the duplicate key.
                var dataWyst = TryFindDate(lines) ?? File.GetLastWriteTime(file).Date;
                var typ = ResolveTypeFromContent(lines, unitOfWork) ?? typFvSprzedaz;

                // The duplicate key is the number taken from the file name plus the year and month
                // of the date above. It does not use the Nr, Rok or Inny fields that
                // ImportFktFiles reads.
                var exists = unitOfWork.Dokumenty.Any(x =>
                    x.NumerDokumentu == numer &&
                    x.NumerRoku == dataWyst.Year &&
                    x.NumerMiesiaca == dataWyst.Month);
                if (exists)
                {
                    continue;
                }

                var dok = unitOfWork.Dokumenty.Create();
                dok.NumerDokumentu = numer;
                dok.DataWystawienia = dataWyst;
                dok.NumerRoku = dataWyst.Year;
                dok.NumerMiesiaca = dataWyst.Month;
                dok.TypDokumentuID = typ.TypDokumentuID;
                dok.Uwagi = "Import VB6 .fkt: " + Path.GetFileName(file);
                dok.WartoscBrutto = 0m;
                dok.Pozostalo = 0m;
                unitOfWork.Dokumenty.Add(dok);
                imported++;
            }

            if (imported > 0)
            {
                unitOfWork.SaveChanges();
            }

            return imported;
        }

        /// <summary>
        /// Searches the folders listed in FV2005.kfg, then the Faktury folders under the program
        /// and data folders, then folderPath itself. The files found are passed to ImportFktFiles
        /// with optional progress reporting.
        /// </summary>
        public static int ImportFakturyFromLegacyConfig(string folderPath, IFakturaDBContextUnitOfWork unitOfWork, Action<int, int>? progress = null)
        {
            if (unitOfWork == null)
            {
                return 0;
            }

            // An empty result, for example when none of the folders exist, returns 0 without any
            // database access.
            var files = GetFktFiles(GetInvoiceFktSearchPaths(folderPath));
            if (files.Length == 0)
            {
                return 0;
            }

            return ImportFktFiles(files, unitOfWork, progress);
        }

        /// <summary>
        /// Covers only the WZ and PZ subfolders of the program root, and runs the same full import
        /// without progress reporting.
        /// </summary>
        public static int ImportWzPzFromLegacyFolders(string folderPath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (unitOfWork == null)
            {
                return 0;
            }

            var files = GetFktFiles(GetWzPzFktSearchPaths(folderPath));
            if (files.Length == 0)
            {
                return 0;
            }

            return ImportFktFiles(files, unitOfWork, null);
        }

        /// <summary>
        /// Importuje pojedynczy plik .fkt. Jeśli dokument o tym samym numerze, roku i miesiącu istnieje,
        /// jego pozycje są zastępowane danymi z pliku.
        /// </summary>
        internal static Dokument? ImportSingleFkt(string filePath, IFakturaDBContextUnitOfWork unitOfWork)
        {
            // Returns null without reading anything when the path is blank or missing, or when no
            // unit of work is given. An empty or unreadable file also returns null.
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath) || unitOfWork == null)
            {
                return null;
            }

            var lines = SafeReadAllLines(filePath);
            if (lines.Length == 0)
            {
                return null;
            }

            // The key rules match ImportFktFiles, so a document imported in bulk is found again
            // here. Matching uses the year from ReadDedupKey and the month of the issue date.
            var (numer, rok, dataWyst) = ReadDedupKey(lines, filePath);
            var istniejacy = unitOfWork.Dokumenty.FirstOrDefault(x =>
                x.NumerDokumentu == numer && x.NumerRoku == rok && x.NumerMiesiaca == dataWyst.Month);
            if (istniejacy != null)
            {
                // The type is resolved in the same order as the bulk import: the Rodzaj field,
                // then content keywords, then the sales invoice type. When all three fail, the
                // existing document is returned unchanged.
                var typ = ResolveTypeFromRodzaj(ReadField(lines, IdxRodzajDokumentu), unitOfWork)
                          ?? ResolveTypeFromContent(lines, unitOfWork)
                          ?? unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
                if (typ == null)
                {
                    return istniejacy;
                }

                // Old items are removed through the repository and the navigation collection is
                // cleared before mapping. MapDokumentFromFkt only appends items, so without this
                // step the old and new items would be combined.
                foreach (var pozycja in istniejacy.PozycjeDokumentu.ToList())
                {
                    unitOfWork.PozycjeDokumentu.Remove(pozycja);
                }

                istniejacy.PozycjeDokumentu.Clear();
                var dataSprzed = ParseFktDate(ReadField(lines, IdxDataSprzedazy));
                // Called without a cache, so each lookup helper queries the database and saves any
                // new record at once. The taxpayer, warehouse and language version are the first
                // rows of their tables, and the stored path is the source path, not a copy.
                MapDokumentFromFkt(
                    istniejacy,
                    lines,
                    filePath,
                    unitOfWork,
                    unitOfWork.Podatnicy.FirstOrDefault(),
                    unitOfWork.Magazyny.FirstOrDefault(),
                    unitOfWork.WersjeJezykowe.FirstOrDefault(),
                    typ,
                    numer,
                    ParseIntSafe(ReadField(lines, IdxNr)),
                    rok,
                    dataWyst,
                    dataSprzed,
                    null);
                WczytajDifktDoDokumentu(filePath, istniejacy);
                WczytajOpsDoDokumentu(filePath, istniejacy);
                istniejacy.SciezkaPlikuFkt = filePath;
                unitOfWork.SaveChanges();

                // The second ';'-separated part of the Inny field names the original of a
                // correction. Linking runs after the save above, so the document already has its
                // DokumentID.
                var korektaInny = ReadField(lines, IdxInny).Split(';');
                if (korektaInny.Length >= 2 && korektaInny[1].Trim().Length > 0)
                {
                    PodepnijOryginalyKorekt(unitOfWork, new List<(Dokument Korekta, string PierwotnyNumer)> { (istniejacy, korektaInny[1].Trim()) });
                }

                return istniejacy;
            }

            // A new document goes through the bulk path as a one-element array. That path copies
            // the file into the .fkt folder, after which the document is fetched by the same key
            // and its stored path is set to the source path. The result is null when the bulk path
            // skipped the file, for example because its first line is an integer.
            ImportFktFiles(new[] { filePath }, unitOfWork, null);
            var zaimportowany = unitOfWork.Dokumenty.FirstOrDefault(x =>
                x.NumerDokumentu == numer && x.NumerRoku == rok && x.NumerMiesiaca == dataWyst.Month);
            if (zaimportowany != null)
            {
                zaimportowany.SciezkaPlikuFkt = filePath;
                unitOfWork.SaveChanges();
            }

            return zaimportowany;
        }

        /// <summary>
        /// Copies a source .fkt file into FktSyncService.FolderFkt and returns the path the
        /// document should store. The source path is returned unchanged when no folder is
        /// configured, when the file already sits in that folder, or when any exception occurs, so
        /// mapping always receives a usable path.
        /// </summary>
        private static string KopiujDoFolderuFkt(string zrodlowyPlik)
        {
            try
            {
                var folderFkt = FktSyncService.FolderFkt;
                if (string.IsNullOrWhiteSpace(folderFkt))
                {
                    return zrodlowyPlik;
                }

                // Both folders are resolved to full paths and stripped of trailing separators
                // before the case-insensitive comparison, so "C:\Fkt\" and "c:\fkt" count as the
                // same folder.
                var folderDocelowy = Path.GetFullPath(folderFkt.TrimEnd('\\', '/'));
                var pelnaSciezka = Path.GetFullPath(zrodlowyPlik);
                var folderZrodlowy = Path.GetFullPath(Path.GetDirectoryName(pelnaSciezka) ?? string.Empty).TrimEnd('\\', '/');
                if (string.Equals(folderZrodlowy, folderDocelowy, StringComparison.OrdinalIgnoreCase))
                {
                    return zrodlowyPlik;
                }

                if (!Directory.Exists(folderDocelowy))
                {
                    Directory.CreateDirectory(folderDocelowy);
                }

                var nazwaPliku = Path.GetFileName(pelnaSciezka);
                var cel = Path.Combine(folderDocelowy, nazwaPliku);
                // A name clash with a file of different length gets a numbered suffix. For
                // example, "FV1.fkt" becomes "FV1_2.fkt", then "FV1_3.fkt", and so on until a free
                // name is found. A same-name file of equal length is reused as it is.
                if (File.Exists(cel) && !FilesAreIdentical(pelnaSciezka, cel))
                {
                    var bezRozszerzenia = Path.GetFileNameWithoutExtension(nazwaPliku);
                    var rozszerzenie = Path.GetExtension(nazwaPliku);
                    var nr = 2;
                    do
                    {
                        cel = Path.Combine(folderDocelowy, $"{bezRozszerzenia}_{nr}{rozszerzenie}");
                        nr++;
                    }
                    while (File.Exists(cel));
                }

                // After the suffix loop the target does not exist. It can exist here only when the
                // same-name file counted as identical, in which case no copy is made and that
                // file's path is returned.
                if (!File.Exists(cel))
                {
                    File.Copy(pelnaSciezka, cel, false);
                }

                return cel;
            }
            catch (Exception ex)
            {
                App.LogStartup("KopiujDoFolderuFkt: WYJATEK dla " + zrodlowyPlik + " - " + ex.Message);
                return zrodlowyPlik;
            }
        }

        /// <summary>
        /// Reads the .difkt file that shares the .fkt's base name. Any error is logged and
        /// swallowed, so a damaged side file never stops the document import.
        /// </summary>
        private static void WczytajDifktDoDokumentu(string sciezkaFkt, Dokument dok)
        {
            try
            {
                if (dok == null || string.IsNullOrWhiteSpace(sciezkaFkt))
                {
                    return;
                }

                var sciezkaDifkt = Path.ChangeExtension(sciezkaFkt, ".difkt");
                if (!File.Exists(sciezkaDifkt))
                {
                    return;
                }

                var linie = SafeReadAllLines(sciezkaDifkt);
                // The contents of markers tekst0 to tekst3 fill the offer description, payment
                // conditions, completion time and fixed text. A missing marker returns null, so
                // the value already on the document is kept.
                dok.OfertaOpis = WytnijMarkerDifkt(linie, "tekst0") ?? dok.OfertaOpis;
                dok.OfertaWarunkiPlatnosci = WytnijMarkerDifkt(linie, "tekst1") ?? dok.OfertaWarunkiPlatnosci;
                dok.OfertaTerminWykonania = WytnijMarkerDifkt(linie, "tekst2") ?? dok.OfertaTerminWykonania;
                dok.OfertaTekstStaly = WytnijMarkerDifkt(linie, "tekst3") ?? dok.OfertaTekstStaly;
            }
            catch (Exception ex)
            {
                App.LogStartup("WczytajDifktDoDokumentu: WYJATEK dla " + sciezkaFkt + " - " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the first non-blank line of the .ops file that shares the .fkt's base name. Errors
        /// are logged and swallowed, like the .difkt reader.
        /// </summary>
        private static void WczytajOpsDoDokumentu(string sciezkaFkt, Dokument dok)
        {
            try
            {
                if (dok == null || string.IsNullOrWhiteSpace(sciezkaFkt))
                {
                    return;
                }

                var sciezkaOps = Path.ChangeExtension(sciezkaFkt, ".ops");
                if (!File.Exists(sciezkaOps))
                {
                    return;
                }

                var linia = SafeReadAllLines(sciezkaOps).FirstOrDefault(l => !string.IsNullOrWhiteSpace(l));
                if (linia == null)
                {
                    return;
                }

                // Keeps the text after "[:]", or the whole line when there is none, and cuts it at
                // "!@#$%". For example, "x[:]Opis!@#$%y" gives "Opis".
                var idxSeparatora = linia.IndexOf("[:]", StringComparison.Ordinal);
                var opis = idxSeparatora >= 0 ? linia.Substring(idxSeparatora + 3) : linia;
                var idxKonca = opis.IndexOf("!@#$%", StringComparison.Ordinal);
                if (idxKonca >= 0)
                {
                    opis = opis.Substring(0, idxKonca);
                }

                opis = opis.Trim();
                if (opis.Length == 0)
                {
                    return;
                }

                // Appended with " | " rather than replacing, because MapDokumentFromFkt has
                // already put the status field into Opis.
                dok.Opis = string.IsNullOrWhiteSpace(dok.Opis) ? opis : dok.Opis + " | " + opis;
            }
            catch (Exception ex)
            {
                App.LogStartup("WczytajOpsDoDokumentu: WYJATEK dla " + sciezkaFkt + " - " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the text between &lt;marker&gt; and &lt;/marker&gt;, matched case-insensitively,
        /// on the first line that contains the opening tag. When that line has no closing tag, the
        /// rest of the line is returned. Null means no line contains the marker.
        /// </summary>
        private static string? WytnijMarkerDifkt(string[] linie, string marker)
        {
            var otwarcie = "<" + marker + ">";
            var zamkniecie = "</" + marker + ">";
            foreach (var linia in linie)
            {
                var start = (linia ?? string.Empty).IndexOf(otwarcie, StringComparison.OrdinalIgnoreCase);
                if (start >= 0)
                {
                    start += otwarcie.Length;
                    var koniec = linia!.IndexOf(zamkniecie, start, StringComparison.OrdinalIgnoreCase);
                    var tekst = koniec >= 0 ? linia.Substring(start, koniec - start) : linia.Substring(start);
                    return tekst.Replace("\n", "\r\n");
                }
            }

            return null;
        }

        /// <summary>
        /// Two files count as identical when their lengths are equal; content is not compared. Any
        /// error, such as a missing file, counts as different.
        /// </summary>
        private static bool FilesAreIdentical(string a, string b)
        {
            try
            {
                return new FileInfo(a).Length == new FileInfo(b).Length;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Derives the same number, year and issue date as ImportFktFiles. The number is the first
        /// ';'-separated part of Inny when present, otherwise "Nr/Rok" such as "15/2021", and
        /// otherwise the file name. With Nr "15" and an unparsable Rok, the number becomes "15/0"
        /// and the year is taken from the issue date.
        /// </summary>
        private static (string Numer, int Rok, DateTime DataWyst) ReadDedupKey(string[] lines, string filePath)
        {
            var nrFv = ParseIntSafe(ReadField(lines, IdxNr));
            var rokFv = ParseIntSafe(ReadField(lines, IdxRok));
            var numerZInny = (ReadField(lines, IdxInny) ?? string.Empty).Split(';')[0].Trim();
            var numer = !string.IsNullOrWhiteSpace(numerZInny)
                ? numerZInny
                : nrFv > 0 ? $"{nrFv}/{rokFv}" : Path.GetFileNameWithoutExtension(filePath);

            // The issue date is field 6, parsed as dd-MM-yyyy or in Polish format. Failing that,
            // it is the first regex date in the first 120 lines, and failing that, the file's last
            // write date.
            var dataWyst = ParseFktDate(ReadField(lines, IdxDataWystawienia)) ?? TryFindDate(lines) ?? File.GetLastWriteTime(filePath).Date;
            if (rokFv <= 0)
            {
                rokFv = dataWyst.Year;
            }

            return (numer, rokFv, dataWyst);
        }

        /// <summary>
        /// Imports only the top level of the given folder, with no subfolder search. The files go
        /// straight to ImportFktFiles with the optional progress callback.
        /// </summary>
        internal static int ImportFktFilesFromFolder(string folderPath, IFakturaDBContextUnitOfWork unitOfWork, Action<int, int>? progress = null)
        {
            if (string.IsNullOrWhiteSpace(folderPath) || !Directory.Exists(folderPath) || unitOfWork == null)
            {
                return 0;
            }

            var files = Directory.GetFiles(folderPath, "*.fkt", System.IO.SearchOption.TopDirectoryOnly);
            if (files.Length == 0)
            {
                return 0;
            }

            return ImportFktFiles(files, unitOfWork, progress);
        }

        /// <summary>
        /// Both spellings are listed. When they resolve to the same folder, GetFktFiles drops the
        /// repeated file paths through its case-insensitive set.
        /// </summary>
        public static string[] GetFktSearchPaths(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return Array.Empty<string>();
            }

            return new[]
            {
                Path.Combine(folderPath, "Faktury"),
                Path.Combine(folderPath, "faktury"),
                folderPath,
            };
        }

        /// <summary>
        /// The order matters: GetFktFiles keeps this order, and the first file producing a given
        /// number/year/month key is imported while later ones are skipped. For example, "C:\Prog"
        /// with FV2005.kfg in "C:\Prog\Dane" gives data folder "C:\Prog\Dane" and program root
        /// "C:\Prog". The kfg folders come first, then "C:\Prog\Faktury", then
        /// "C:\Prog\Dane\Faktury", then "C:\Prog" itself.
        /// </summary>
        public static string[] GetInvoiceFktSearchPaths(string folderPath)
        {
            var paths = new List<string>();
            var dataDir = ResolveDataDir(folderPath);
            var programRoot = ResolveProgramRoot(folderPath);

            foreach (var path in ReadFv2005InvoicePaths(dataDir))
            {
                AddPath(paths, path);
            }

            AddPath(paths, Path.Combine(programRoot, "Faktury"));
            AddPath(paths, Path.Combine(programRoot, "faktury"));
            if (!string.Equals(dataDir, programRoot, StringComparison.OrdinalIgnoreCase))
            {
                AddPath(paths, Path.Combine(dataDir, "Faktury"));
                AddPath(paths, Path.Combine(dataDir, "faktury"));
            }

            AddPath(paths, folderPath);
            return paths.ToArray();
        }

        /// <summary>
        /// Sprawdza, czy stary program zapisywał faktury do plików .fkt (ustawienie w rejestrze)
        /// albo czy w folderach faktur leżą pliki .fkt.
        /// </summary>
        public static bool WykryjSkladowanieFkt(string dir, out string? folderZPlikami)
        {
            folderZPlikami = null;
            var zapisDoPlikow = false;
            try
            {
                // Checks the current user's VB and VBA Program Settings key for any subkey whose
                // name starts with "FakturaVAT" and whose Konfiguracja value ZapisDoMDB is the
                // string "0". The first such subkey settles the registry check.
                using (var ustawienia = Registry.CurrentUser.OpenSubKey("Software\\VB and VBA Program Settings"))
                {
                    if (ustawienia != null)
                    {
                        foreach (var nazwa in ustawienia.GetSubKeyNames())
                        {
                            if (nazwa.StartsWith("FakturaVAT", StringComparison.OrdinalIgnoreCase))
                            {
                                using (var konfiguracja = ustawienia.OpenSubKey(nazwa + "\\Konfiguracja"))
                                {
                                    if (konfiguracja?.GetValue("ZapisDoMDB") as string == "0")
                                    {
                                        zapisDoPlikow = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Brak dostępu do rejestru — decyduje tylko obecność plików.
            }

            // Returns the first search folder that exists and holds at least one .fkt file, even
            // when the registry has already decided. Only the top level of each folder is
            // searched.
            try
            {
                if (!string.IsNullOrWhiteSpace(dir))
                {
                    foreach (var path in GetInvoiceFktSearchPaths(dir))
                    {
                        if (Directory.Exists(path) && Directory.GetFiles(path, "*.fkt").Length != 0)
                        {
                            folderZPlikami = path;
                            break;
                        }
                    }
                }
            }
            catch
            {
                // Niedostępny folder — traktujemy jak brak plików.
            }

            // True when either check succeeds. folderZPlikami can still be null when only the
            // registry indicated file storage.
            return zapisDoPlikow || folderZPlikami != null;
        }

        /// <summary>
        /// Lists WZ and PZ under the program root. A blank folderPath gives an empty root, and
        /// AddPath then keeps the bare relative names.
        /// </summary>
        public static string[] GetWzPzFktSearchPaths(string folderPath)
        {
            var paths = new List<string>();
            var programRoot = ResolveProgramRoot(folderPath);
            AddPath(paths, Path.Combine(programRoot, "WZ"));
            AddPath(paths, Path.Combine(programRoot, "PZ"));
            return paths.ToArray();
        }

        /// <summary>
        /// Handles each file in turn. It skips empty files and files whose first line is an
        /// integer, and derives the number, dates, year and type. Keys already in the database or
        /// seen earlier in this run are skipped. Otherwise it copies the file into the .fkt folder,
        /// maps header, items and footer, reads the side files, and queues the document for a
        /// batched save. Returns the number of documents added.
        /// </summary>
        private static int ImportFktFiles(string[] files, IFakturaDBContextUnitOfWork unitOfWork, Action<int, int>? progress = null)
        {
            if (files == null || files.Length == 0)
            {
                return 0;
            }

            // The sales invoice type is the last fallback for every file. Without it nothing is
            // imported and 0 is returned before any file is read.
            var typFvSprzedaz = unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
            if (typFvSprzedaz == null)
            {
                return 0;
            }

            // The first taxpayer, warehouse and language version are attached to every document in
            // the run. Each may be null, and MapDokumentFromFkt then leaves that foreign key
            // unset.
            var podatnik = unitOfWork.Podatnicy.FirstOrDefault();
            var magazyn = unitOfWork.Magazyny.FirstOrDefault();
            var wersja = unitOfWork.WersjeJezykowe.FirstOrDefault();

            // Słowniki wczytane raz na start — dalsze wyszukiwania idą w pamięci.
            var cache = FktImportCache.Build(unitOfWork);

            // Klucze istniejących dokumentów (numer, rok, miesiąc) — pomijamy dublety bez zapytań do bazy.
            var existingDokKeys = new HashSet<string>(
                unitOfWork.Dokumenty.Select(d => d.NumerDokumentu + "|" + d.NumerRoku + "|" + d.NumerMiesiaca).ToList(),
                StringComparer.OrdinalIgnoreCase);

            // Przy dużej liczbie plików wyłączamy automatyczne wykrywanie zmian i zapisujemy partiami.
            var ctx = (unitOfWork as DbUnitOfWork<FakturaDBContext>)?.Context;
            // ctx exists only when the unit of work is a DbUnitOfWork<FakturaDBContext>. Otherwise
            // change tracking is left as it is. With automatic detection off, DetectChanges is
            // called explicitly before each save, and the finally block restores the previous
            // setting even on failure.
            var originalAutoDetectChanges = true;
            if (ctx != null)
            {
                originalAutoDetectChanges = ctx.ChangeTracker.AutoDetectChangesEnabled;
                ctx.ChangeTracker.AutoDetectChangesEnabled = false;
            }

            var imported = 0;
            var processed = 0;
            // partia holds documents added since the last batch save, which are detached after it.
            // korektyDoOryginalow collects corrections to link once the whole run has been saved.
            var partia = new List<Dokument>();
            // Korekty podpinamy do oryginałów po zapisie całej partii.
            var korektyDoOryginalow = new List<(Dokument Korekta, string PierwotnyNumer)>();
            try
            {
                foreach (var file in files)
                {
                    // Progress reports the zero-based index before a file is handled, so with 10
                    // files the calls run from (0, 10) to (9, 10). Skipped files are counted too.
                    progress?.Invoke(processed++, files.Length);

                    var lines = SafeReadAllLines(file);
                    if (lines.Length == 0)
                    {
                        continue;
                    }

                    if (int.TryParse((lines[0] ?? string.Empty).Trim(), out _))
                    {
                        continue;
                    }

                    // The number follows the same rules as ReadDedupKey. It is computed inline
                    // because Inny is needed again below for the correction link.
                    var nrKolejny = ParseIntSafe(ReadField(lines, IdxNr));
                    var rok = ParseIntSafe(ReadField(lines, IdxRok));
                    var inny = ReadField(lines, IdxInny);
                    var numerZInny = (inny ?? string.Empty).Split(';')[0].Trim();
                    var numer = !string.IsNullOrWhiteSpace(numerZInny)
                        ? numerZInny
                        : nrKolejny > 0 ? $"{nrKolejny}/{rok}" : Path.GetFileNameWithoutExtension(file);

                    var dataWyst = ParseFktDate(ReadField(lines, IdxDataWystawienia)) ?? TryFindDate(lines) ?? File.GetLastWriteTime(file).Date;
                    var dataSprzed = ParseFktDate(ReadField(lines, IdxDataSprzedazy));
                    if (rok <= 0)
                    {
                        rok = dataWyst.Year;
                    }

                    // Type resolution goes from the Rodzaj field, through LegacyTypDokumentu or a
                    // type name, to content keywords and finally the sales invoice type.
                    var typ = ResolveTypeFromRodzaj(ReadField(lines, IdxRodzajDokumentu), unitOfWork)
                              ?? ResolveTypeFromContent(lines, unitOfWork)
                              ?? typFvSprzedaz;
                    // The month comes from the issue date, while the year may come from the Rok
                    // field. A document dated January 2022 with Rok "2021" therefore gets a key
                    // ending in "|2021|1".
                    var key = numer + "|" + rok + "|" + dataWyst.Month;
                    if (existingDokKeys.Contains(key))
                    {
                        continue; // ten sam dokument już w bazie
                    }

                    Dokument? dok = null;
                    try
                    {
                        // The copy is made before the document is created. On failure
                        // KopiujDoFolderuFkt returns the source path, so mapping still goes ahead.
                        var sciezkaWFolderze = KopiujDoFolderuFkt(file);
                        dok = unitOfWork.Dokumenty.Create();
                        MapDokumentFromFkt(
                            dok,
                            lines,
                            sciezkaWFolderze,
                            unitOfWork,
                            podatnik,
                            magazyn,
                            wersja,
                            typ,
                            numer,
                            nrKolejny,
                            rok,
                            dataWyst,
                            dataSprzed,
                            cache);

                        // Side files are read next to the source file, not next to the copy in the
                        // .fkt folder.
                        WczytajDifktDoDokumentu(file, dok);
                        WczytajOpsDoDokumentu(file, dok);

                        // A non-empty second ';'-separated part of Inny marks the document as a
                        // correction of the document with that number. Linking is deferred until
                        // every document has been saved.
                        var korektaInny = (inny ?? string.Empty).Split(';');
                        if (korektaInny.Length >= 2 && korektaInny[1].Trim().Length > 0)
                            korektyDoOryginalow.Add((dok, korektaInny[1].Trim()));

                        partia.Add(dok);

                        // Dopisz też do cache żeby kolejny plik z tym samym numerem został pominięty
                        existingDokKeys.Add(key);
                        imported++;

                        // Co 100 plików: zapis partii i odpięcie zapisanych encji.
                        if (imported % 100 == 0)
                        {
                            if (ctx != null)
                            {
                                ctx.ChangeTracker.DetectChanges();
                            }

                            unitOfWork.SaveChanges();
                            // After each batch save, the batch's documents and items are detached
                            // so the context does not grow with every file. Dictionary records
                            // created into the cache stay tracked.
                            OdepnijPartie(unitOfWork, partia);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is rethrown rather than logged as a file error. The finally
                        // block still restores change detection, and documents added since the
                        // last batch save are not written.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // The failed file is logged and its partly mapped document and items are
                        // detached. All bookkeeping is undone: the document leaves the batch and
                        // the correction list, its key is released for a later file with the same
                        // key, and the count is decremented. Dictionary records created while
                        // mapping it remain added.
                        App.LogStartup($"ImportFktFiles: blad pliku {Path.GetFileName(file)} - {ex.Message}");
                        // Odpinamy dokument z błędem, żeby nie trafił do zapisu z resztą partii.
                        if (dok != null)
                        {
                            try
                            {
                                foreach (var pozycja in dok.PozycjeDokumentu.ToList())
                                {
                                    unitOfWork.PozycjeDokumentu.Detach(pozycja);
                                }

                                unitOfWork.Dokumenty.Detach(dok);
                                partia.Remove(dok);
                                korektyDoOryginalow.RemoveAll(k => ReferenceEquals(k.Korekta, dok));
                                existingDokKeys.Remove(key);
                                imported--;
                            }
                            catch
                            {
                                // Odpięcie się nie powiodło — import idzie dalej.
                            }
                        }
                    }
                }

                // The final save covers documents added since the last multiple of 100. These stay
                // attached, unlike earlier batches.
                if (imported > 0)
                {
                    if (ctx != null)
                    {
                        ctx.ChangeTracker.DetectChanges();
                    }

                    unitOfWork.SaveChanges();
                }

                // Runs after the final save, so every queued correction already has its
                // DokumentID.
                PodepnijOryginalyKorekt(unitOfWork, korektyDoOryginalow);

                return imported;
            }
            finally
            {
                if (ctx != null)
                {
                    ctx.ChangeTracker.AutoDetectChangesEnabled = originalAutoDetectChanges;
                }
            }
        }

        // Podpina korekty do oryginałów po numerze zapisanym w polu "Inny".
        private static void PodepnijOryginalyKorekt(IFakturaDBContextUnitOfWork unitOfWork, List<(Dokument Korekta, string PierwotnyNumer)> korekty)
        {
            if (korekty == null || korekty.Count == 0)
            {
                return;
            }

            int podpiete = 0;
            // Each correction is reloaded by DokumentID, because documents from earlier batches
            // were detached. A correction that already has OryginalnyDokumentID is skipped.
            // Failures are logged per correction and do not stop the others.
            foreach (var (dokKorekty, pierwotnyNr) in korekty)
            {
                try
                {
                    var korekta = unitOfWork.Dokumenty.FirstOrDefault(x => x.DokumentID == dokKorekty.DokumentID);
                    if (korekta == null || korekta.OryginalnyDokumentID != null)
                        continue;

                    // Candidates are all other documents whose NumerDokumentu equals the stored
                    // original number exactly.
                    var kandydaci = unitOfWork.Dokumenty
                        .Where(x => x.NumerDokumentu == pierwotnyNr && x.DokumentID != korekta.DokumentID)
                        .ToList();

                    // With several candidates, the one in the correction's year wins, and
                    // otherwise the first candidate. For example, two documents numbered "5/2021"
                    // in years 2021 and 2022, with a correction in 2022, link to the 2022 one.
                    var oryginal = kandydaci.Count <= 1
                        ? kandydaci.FirstOrDefault()
                        : kandydaci.FirstOrDefault(x => x.NumerRoku == korekta.NumerRoku) ?? kandydaci[0];

                    if (oryginal != null)
                    {
                        korekta.OryginalnyDokumentID = oryginal.DokumentID;
                        podpiete++;
                    }
                    else
                    {
                        App.LogStartup($"PodepnijOryginalyKorekt: brak oryginalu '{pierwotnyNr}' dla korekty {korekta.NumerDokumentu}");
                    }
                }
                catch (Exception ex)
                {
                    App.LogStartup($"PodepnijOryginalyKorekt: WYJATEK - {ex.Message}");
                }
            }

            // Saves once, and only when at least one link was set. DetectChanges runs first
            // because automatic detection may still be off in the calling import.
            if (podpiete > 0)
            {
                var ctx = (unitOfWork as DbUnitOfWork<FakturaDBContext>)?.Context;
                if (ctx != null)
                {
                    ctx.ChangeTracker.DetectChanges();
                }

                unitOfWork.SaveChanges();
            }
        }

        /// <summary>
        /// Odpięcie zapisanej partii z ChangeTrackera, żeby kontekst nie rósł z każdym zaimportowanym dokumentem.
        /// </summary>
        private static void OdepnijPartie(IFakturaDBContextUnitOfWork unitOfWork, List<Dokument> partia)
        {
            foreach (var dokument in partia)
            {
                try
                {
                    foreach (var pozycja in dokument.PozycjeDokumentu.ToList())
                    {
                        unitOfWork.PozycjeDokumentu.Detach(pozycja);
                    }

                    unitOfWork.Dokumenty.Detach(dokument);
                }
                catch
                {
                    // Odpięcie się nie powiodło — pomijamy dokument.
                }
            }

            // The batch list is cleared even when detaching some document failed, so no document
            // is handled twice.
            partia.Clear();
        }

        /// <summary>
        /// Fills dok from the .fkt lines: fixed header fields first, then items through
        /// ImportPozycjeFromFkt, then the footer through ImportStopkaFromFkt. This order is
        /// required, because the footer is located from the index after the sentinel found while
        /// reading items, and Pozostalo depends on a total that may come from the item sum. The
        /// cache, or null, is passed on to every lookup helper.
        /// </summary>
        private static void MapDokumentFromFkt(
            Dokument dok,
            string[] lines,
            string file,
            IFakturaDBContextUnitOfWork unitOfWork,
            Podatnik? podatnik,
            Magazyn? magazyn,
            WersjaJezykowa? wersja,
            TypDokumentu typ,
            string numer,
            int nrKolejny,
            int rok,
            DateTime dataWyst,
            DateTime? dataSprzed,
            FktImportCache? cache = null)
        {
            dok.SciezkaPlikuFkt = file;
            dok.NumerDokumentu = numer;
            dok.NumerAsInt = nrKolejny;
            dok.DataWystawienia = dataWyst;
            // Both the completion date and the document date take the sale date, which stays null
            // when field 7 is blank or unparsable.
            dok.DataZakonczenia = dataSprzed;
            dok.DataDokumentu = dataSprzed;
            dok.NumerRoku = rok;
            dok.NumerMiesiaca = dataWyst.Month;
            dok.TypDokumentuID = typ.TypDokumentuID;
            if (podatnik != null)
            {
                dok.PodatnikID = podatnik.PodatnikID;
            }

            if (magazyn != null)
            {
                dok.MagazynID = magazyn.MagazynID;
            }

            if (wersja != null)
            {
                dok.WersjaJezykowaID = wersja.WersjaJezykowaID;
            }

            // Opis receives the status line. WczytajOpsDoDokumentu may later append the .ops
            // description to it.
            dok.Opis = ReadField(lines, IdxStatusDokumentu);
            dok.MiejsceWystawienia = ReadField(lines, IdxMiejsceWystawienia);

            // Pole zamówienia: "NrZamowienia[:]NrPrzesylki[DANE_ZAMOWIENIA]termin;wysyłka;spedycja;;koszt;status;email"
            var zamowienie = ReadField(lines, IdxZamowienie);
            if (zamowienie.Length > 0)
            {
                var numery = zamowienie;
                // For example, "Z/7[:]P9[DANE_ZAMOWIENIA]01-02-2021;03-02-2021;Kurier;;25,50;2"
                // gives order "Z/7" and shipment "P9". It also gives a completion date of 1
                // February 2021, a dispatch date of 3 February 2021, carrier "Kurier", shipping
                // cost 25.50 and status 2. The empty fourth part is not read.
                var idxDane = zamowienie.IndexOf("[DANE_ZAMOWIENIA]", StringComparison.Ordinal);
                if (idxDane >= 0)
                {
                    numery = zamowienie.Substring(0, idxDane);
                    var dane = zamowienie.Substring(idxDane + "[DANE_ZAMOWIENIA]".Length).Split(';');
                    if (dane.Length > 0)
                    {
                        dok.TerminRealizacji = ParseFktDate(dane[0]);
                    }

                    if (dane.Length > 1)
                    {
                        dok.DataWysylki = ParseFktDate(dane[1]);
                    }

                    if (dane.Length > 2 && !string.IsNullOrWhiteSpace(dane[2]))
                    {
                        dok.FirmaSpedycyjna = dane[2].Trim();
                    }

                    if (dane.Length > 4)
                    {
                        dok.KosztyWysylki = ParseFktKwota(dane[4]);
                    }

                    if (dane.Length > 5)
                    {
                        dok.StatusZamowienia = ParseIntSafe(dane[5]);
                    }

                    if (dane.Length > 6 && !string.IsNullOrWhiteSpace(dane[6]))
                    {
                        dok.EmailWysylki = dane[6].Trim();
                    }
                }

                // Without the [DANE_ZAMOWIENIA] marker, the whole field is split on "[:]". Blank
                // parts leave the order and shipment numbers unset.
                var czesci = numery.Split(new[] { "[:]" }, StringSplitOptions.None);
                if (!string.IsNullOrWhiteSpace(czesci[0]))
                {
                    dok.NrZamowienia = czesci[0].Trim();
                }

                if (czesci.Length > 1 && !string.IsNullOrWhiteSpace(czesci[1]))
                {
                    dok.NrPrzesylki = czesci[1].Trim();
                }
            }

            // The entity is assigned through the navigation property, and the foreign key is
            // copied only when the entity already has a saved ID. A form created into the cache in
            // this run still has ID 0. A blank field gives the default or first form, which may be
            // null.
            dok.FormaPlatnosci = GetOrCreateFormaPlatnosciFromFkt(unitOfWork, ReadField(lines, IdxSposobZaplaty), cache);
            if (dok.FormaPlatnosci != null && dok.FormaPlatnosci.FormaPlatnosciID != 0)
            {
                dok.FormaPlatnosciID = dok.FormaPlatnosci.FormaPlatnosciID;
            }

            // Assigned only when a term was found or created. An empty table and a blank or "BEZ
            // OPISU" field leave the term unset.
            var termin = GetOrCreateTerminZaplatyFromFkt(unitOfWork, ReadField(lines, IdxTerminZaplaty), cache);
            if (termin != null)
            {
                dok.TerminZaplaty = termin;
                if (termin.TerminZaplatyID != 0)
                {
                    dok.TerminZaplatyID = termin.TerminZaplatyID;
                }
            }

            dok.DataZaplaty = ParseFktDate(ReadField(lines, IdxDataZaplaty));
            // KontoBankowe keeps the raw VB6 text, and RozbijZVb6 splits it into bank, number,
            // currency and VAT account. SWIFT is set only when present, and the footer may
            // overwrite it later.
            dok.KontoBankowe = ReadField(lines, IdxNumerKonta);
            if (!string.IsNullOrWhiteSpace(dok.KontoBankowe))
            {
                FakturaData.KontoBankoweFormat.RozbijZVb6(dok.KontoBankowe, out var bank, out var nrKonta, out var swift, out var walutaKonta, out var kontoVat);
                dok.KontoNazwaBanku = bank;
                dok.KontoNumer = nrKonta;
                dok.KontoWaluta = walutaKonta;
                dok.KontoVAT = kontoVat;
                if (!string.IsNullOrWhiteSpace(swift))
                {
                    dok.KontoSwift = swift;
                }
            }

            dok.Uwagi = ReadField(lines, IdxUwagi);
            dok.DodatkowyTekst = ReadField(lines, IdxDodatkowyTekst);
            // Empty notes are replaced with an import marker and the file name. In the bulk path
            // this is the name of the copy in the .fkt folder, which may carry a "_2" suffix.
            if (string.IsNullOrWhiteSpace(dok.Uwagi))
            {
                dok.Uwagi = "Import VB6 .fkt: " + Path.GetFileName(file);
            }

            var wycena = ReadField(lines, IdxWycena);
            // Only exactly "netto" or "brutto", in any case, count as an explicit pricing mode.
            // Any other text sets netto here and lets the footer's calculation-method line decide,
            // through the !jawnaWycena argument below.
            var jawnaWycena = string.Equals(wycena, "netto", StringComparison.OrdinalIgnoreCase)
                              || string.Equals(wycena, "brutto", StringComparison.OrdinalIgnoreCase);
            if (jawnaWycena)
            {
                dok.SposobSprzedazy = string.Equals(wycena, "brutto", StringComparison.OrdinalIgnoreCase)
                    ? FakturaData.SposobSprzedazy.brutto
                    : FakturaData.SposobSprzedazy.netto;
            }
            else
            {
                dok.SposobSprzedazy = FakturaData.SposobSprzedazy.netto;
                Desktop2.Exporting.ProceduryJpkHelper.OdhaczZWyceny(dok, wycena);

                // Pole wyceny zawiera wtedy nazwę sposobu rozliczenia (przed "; ").
                var bazaWycena = wycena ?? string.Empty;
                // Only the part before the first "; " is used as the settlement method name. For
                // example, "Metoda A; dodatki" looks up "Metoda A". Blank text and "bez tego
                // załącznika" are ignored.
                var idxSeparatora = bazaWycena.IndexOf("; ", StringComparison.Ordinal);
                if (idxSeparatora >= 0)
                {
                    bazaWycena = bazaWycena.Substring(0, idxSeparatora);
                }

                bazaWycena = bazaWycena.Trim();
                if (bazaWycena.Length > 0 && !string.Equals(bazaWycena, "bez tego załącznika", StringComparison.OrdinalIgnoreCase))
                {
                    SposobRozliczenia? sposob = null;
                    // With a cache, only methods loaded at Build can be found, and no new
                    // settlement method is created in either branch. A name that is not found
                    // leaves SposobRozliczeniaID unchanged.
                    if (cache != null)
                    {
                        cache.SposobyPoNazwie.TryGetValue(bazaWycena, out sposob);
                    }
                    else
                    {
                        sposob = unitOfWork.SposobyRozliczenia.ToList().FirstOrDefault(x =>
                            string.Equals((x.Name ?? string.Empty).Trim(), bazaWycena, StringComparison.OrdinalIgnoreCase));
                    }

                    if (sposob != null)
                    {
                        dok.SposobRozliczeniaID = sposob.SposobRozliczeniaID;
                    }
                }
            }

            // The contractor comes from the recipient name and address. As with the payment form,
            // the foreign key is copied only when the contractor already has a saved ID.
            dok.Kotrahent = GetOrCreateKontrahentFromFkt(unitOfWork, lines, cache);
            if (dok.Kotrahent != null && dok.Kotrahent.KotrahentID != 0)
            {
                dok.KotrahentID = dok.Kotrahent.KotrahentID;
            }

            // The buyer snapshot is copied only when the recipient name is present. The postal
            // code is cleared when it has fewer than five digits, and the NIP loses its hyphens
            // and spaces.
            var nazwaNabywcy = ReadField(lines, IdxOdbiorcaNazwa);
            if (!string.IsNullOrWhiteSpace(nazwaNabywcy))
            {
                dok.NazwaNabywcy = nazwaNabywcy;
                dok.AdresNabywcy = ReadField(lines, IdxOdbiorcaAdres);
                dok.KodNabywcy = SanitizeKodPocztowy(ReadField(lines, IdxOdbiorcaKod));
                dok.MiejscowoscNabywcy = ReadField(lines, IdxOdbiorcaMiasto);
                dok.TelefonNabywcy = ReadField(lines, IdxOdbiorcaTelefon);
                dok.FaksNabywcy = ReadField(lines, IdxOdbiorcaFax);
                dok.NIPNabywcy = NormalizeNip(ReadField(lines, IdxOdbiorcaNIP));
                dok.RegonNabywcy = ReadField(lines, IdxOdbiorcaRegon);
            }

            // Payer fields are always copied, blank ones as empty strings. The payer postal code
            // is sanitized, while the payer NIP is stored as read.
            dok.NazwaPlatnika = ReadField(lines, IdxPlatnikNazwa);
            dok.AdresPlatnika = ReadField(lines, IdxPlatnikAdres);
            dok.KodPlatnika = SanitizeKodPocztowy(ReadField(lines, IdxPlatnikKod));
            dok.MiejscowoscPlatnika = ReadField(lines, IdxPlatnikMiasto);
            dok.TelefonPlatnika = ReadField(lines, IdxPlatnikTelefon);
            dok.FaksPlatnika = ReadField(lines, IdxPlatnikFax);
            dok.NIPPlatnika = ReadField(lines, IdxPlatnikNIP);
            dok.RegonPlatnika = ReadField(lines, IdxPlatnikRegon);

            // The item sum is used only when the header's gross total is zero or unparsable. For
            // example, a blank field 18 with items of 36.90 and 63.10 gives 100.00.
            var sumaPozycji = ImportPozycjeFromFkt(unitOfWork, dok, lines, out var idxPoSentinelu, cache);
            var razemBrutto = ParseFktKwota(ReadField(lines, IdxRazemBrutto));
            dok.WartoscBrutto = razemBrutto != 0m ? razemBrutto : sumaPozycji;

            // Pole "Zapłacono" może nieść dopisany "[TERMIN_ZAPLATY]data".
            var zaplaconoTxt = ReadField(lines, IdxZaplacono);
            // ParseFktKwota reads only the leading numeric part. So
            // "100,00[TERMIN_ZAPLATY]15-03-2021" gives 100.00 paid, and also 15 March 2021 as the
            // payment date when field 13 gave none.
            var zaplacono = ParseFktKwota(zaplaconoTxt);
            var idxTerminu = zaplaconoTxt.IndexOf("[TERMIN_ZAPLATY]", StringComparison.Ordinal);
            if (idxTerminu >= 0 && !dok.DataZaplaty.HasValue)
            {
                dok.DataZaplaty = ParseFktDate(zaplaconoTxt.Substring(idxTerminu + "[TERMIN_ZAPLATY]".Length));
            }

            dok.Zaplacono = zaplacono;
            // The remaining amount never goes below zero. A gross total of 250.00 with 100.00 paid
            // leaves 150.00, while 300.00 paid leaves 0.
            dok.Pozostalo = Math.Max(0m, dok.WartoscBrutto - zaplacono);

            // The footer's calculation-method line is read only when the pricing mode above was
            // not explicit.
            ImportStopkaFromFkt(unitOfWork, dok, lines, idxPoSentinelu, !jawnaWycena);
        }

        /// <summary>
        /// Every .fkt field is read through here: the trimmed line, or an empty string for a null
        /// array, a null line or an index out of range.
        /// </summary>
        private static string ReadField(string[] lines, int index)
        {
            if (lines == null || index < 0 || index >= lines.Length)
            {
                return string.Empty;
            }

            return (lines[index] ?? string.Empty).Trim();
        }

        /// <summary>
        /// Matching order is the name|address key, looked up in the cache or in the full contractor
        /// table. When there is no match and both name and address are blank, the first contractor
        /// in the table is returned, or null when the table is empty. Otherwise a new contractor is
        /// created.
        /// </summary>
        private static Kotrahent GetOrCreateKontrahentFromFkt(IFakturaDBContextUnitOfWork unitOfWork, string[] lines, FktImportCache? cache = null)
        {
            var name = ReadField(lines, IdxOdbiorcaNazwa);
            var addr = ReadField(lines, IdxOdbiorcaAdres);
            var nip = NormalizeNip(ReadField(lines, IdxOdbiorcaNIP));

            var klucz = FktImportCache.KluczNazwaAdres(name, addr);
            if (klucz.Length > 0)
            {
                if (cache != null)
                {
                    if (cache.KotrahenciPoNazwaAdres.TryGetValue(klucz, out var cached))
                    {
                        return cached;
                    }
                }
                else
                {
                    // Bez cache: wyszukanie po kluczu nazwa|adres w pełnej liście.
                    var existing = unitOfWork.Kotrahenci.ToList().FirstOrDefault(x =>
                        FktImportCache.KluczNazwaAdres(x.Name, x.Adress).Equals(klucz, StringComparison.OrdinalIgnoreCase));
                    if (existing != null)
                    {
                        return existing;
                    }
                }
            }

            // Only reached without a match. With a cache, a non-empty key that is missing from the
            // cache goes straight to creation without querying the database.
            if (string.IsNullOrWhiteSpace(name) && string.IsNullOrWhiteSpace(addr))
            {
                return unitOfWork.Kotrahenci.FirstOrDefault();
            }

            var kontrahent = unitOfWork.Kotrahenci.Create();
            // The name falls back to the normalized NIP when only the address is known, for
            // example "1234567890" for an address-only recipient with that NIP.
            kontrahent.Name = string.IsNullOrWhiteSpace(name) ? nip : name;
            kontrahent.NIP = nip;
            kontrahent.Adress = addr;
            kontrahent.Code = SanitizeKodPocztowy(ReadField(lines, IdxOdbiorcaKod));
            kontrahent.City = ReadField(lines, IdxOdbiorcaMiasto);
            kontrahent.Phone = ReadField(lines, IdxOdbiorcaTelefon);
            kontrahent.Faks = ReadField(lines, IdxOdbiorcaFax);
            kontrahent.Regon = ReadField(lines, IdxOdbiorcaRegon);
            // New contractors are kept off the company list unless the AutoDodajFirmyDoBazy
            // setting is on.
            kontrahent.SpozaListyFirm = !Desktop2.Properties.Settings.Default.AutoDodajFirmyDoBazy;

            unitOfWork.Kotrahenci.Add(kontrahent);
            // With a cache the contractor is registered under its key and saved with the batch.
            // Without one it is saved immediately, so the caller's ID check sees a real key.
            if (cache != null && klucz.Length > 0)
            {
                cache.KotrahenciPoNazwaAdres[klucz] = kontrahent;
            }
            else
            {
                unitOfWork.SaveChanges();
            }

            return kontrahent;
        }

        /// <summary>
        /// Rozpoznaje typ dokumentu z pola "Rodzaj": najpierw po znanych kodach, potem po nazwie typu w bazie.
        /// </summary>
        private static FakturaData.TypDokumentu? ResolveTypeFromRodzaj(string rodzajTxt, IFakturaDBContextUnitOfWork unitOfWork)
        {
            var rodzaj = (rodzajTxt ?? string.Empty).Trim();
            if (rodzaj.Length == 0)
            {
                return null;
            }

            // When Rozpoznaj returns a code that has no matching TypDokumentu row, null is
            // returned without trying the name match, and the caller moves on to content keywords.
            var kod = LegacyTypDokumentu.Rozpoznaj(rodzaj);
            if (kod.HasValue)
            {
                return unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == kod.Value);
            }

            // The name fallback compares the whole trimmed field with each type's Name,
            // case-insensitively and in memory.
            return unitOfWork.TypyDokumentow.ToList().FirstOrDefault(x =>
                !string.IsNullOrWhiteSpace(x.Name) && x.Name.Equals(rodzaj, StringComparison.OrdinalIgnoreCase));
        }

        private static FakturaData.FormaPlatnosci? GetOrCreateFormaPlatnosciFromFkt(IFakturaDBContextUnitOfWork unitOfWork, string? nazwa, FktImportCache? cache = null)
        {
            var name = (nazwa ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(name))
            {
                // A blank field gives the payment form marked Domyslna, or the first form when
                // none is marked, or null when the table is empty. Nothing is created in that
                // case.
                return unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.FormyPlatnosci.FirstOrDefault();
            }

            if (cache != null && cache.FormyPoNazwie.TryGetValue(name, out var cached))
            {
                return cached;
            }
            if (cache == null)
            {
                var existing = unitOfWork.FormyPlatnosci.ToList().FirstOrDefault(x =>
                    string.Equals((x.Name ?? string.Empty).Trim(), name, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    return existing;
                }
            }

            // New forms get only a name. With a cache they are saved with the batch; without one
            // they are saved at once.
            var formaPlatnosci = unitOfWork.FormyPlatnosci.Create();
            formaPlatnosci.Name = name;

            unitOfWork.FormyPlatnosci.Add(formaPlatnosci);
            if (cache != null)
            {
                cache.FormyPoNazwie[name] = formaPlatnosci;
            }
            else
            {
                unitOfWork.SaveChanges();
            }

            return formaPlatnosci;
        }

        /// <summary>
        /// Resolves a payment term from the text of field 12. A blank field or "BEZ OPISU" returns
        /// the first term in the table, and otherwise an exact trimmed name match is tried first.
        /// </summary>
        private static FakturaData.TerminZaplaty? GetOrCreateTerminZaplatyFromFkt(IFakturaDBContextUnitOfWork unitOfWork, string nazwa, FktImportCache? cache = null)
        {
            var name = (nazwa ?? string.Empty).Trim();
            if (name.Length == 0 || name.Equals("BEZ OPISU", StringComparison.OrdinalIgnoreCase))
            {
                return unitOfWork.TerminyZaplaty.FirstOrDefault();
            }

            if (cache != null && cache.TerminyPoNazwie.TryGetValue(name, out var cached))
            {
                return cached;
            }
            if (cache == null)
            {
                var existing = unitOfWork.TerminyZaplaty.ToList().FirstOrDefault(x =>
                    string.Equals((x.Name ?? string.Empty).Trim(), name, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    return existing;
                }
            }

            TerminZaplaty termin;
            // "###" followed by a number means a day count. For example, "###14" reuses any term
            // with IloscDni 14, searching the cache values when there is a cache. Found terms are
            // also registered under "###14". When none exists, a term named "14 dni" with 14 days
            // is created.
            if (name.StartsWith("###", StringComparison.Ordinal) && int.TryParse(name.Substring(3), out var iloscDni))
            {
                var terminPoDniach = cache != null
                    ? cache.TerminyPoNazwie.Values.FirstOrDefault(x => x.IloscDni == iloscDni)
                    : unitOfWork.TerminyZaplaty.FirstOrDefault(x => x.IloscDni == iloscDni);
                if (terminPoDniach != null)
                {
                    if (cache != null)
                    {
                        cache.TerminyPoNazwie[name] = terminPoDniach;
                    }
                    return terminPoDniach;
                }

                termin = unitOfWork.TerminyZaplaty.Create();
                termin.Name = iloscDni + " dni";
                termin.IloscDni = iloscDni;
            }
            else
            {
                // Other text becomes a new term with that name, and leading digits give the day
                // count. For example, "30 dni" gives 30, while "net 30" gives no digits at the
                // start and leaves IloscDni unset.
                termin = unitOfWork.TerminyZaplaty.Create();
                termin.Name = name;
                if (int.TryParse(new string(name.TakeWhile(char.IsDigit).ToArray()), out var dni))
                {
                    termin.IloscDni = dni;
                }
            }

            unitOfWork.TerminyZaplaty.Add(termin);
            if (cache != null)
            {
                cache.TerminyPoNazwie[name] = termin;
            }
            else
            {
                unitOfWork.SaveChanges();
            }

            return termin;
        }

        /// <summary>
        /// Pozycje to bloki po 11 lub 12 linii (12 gdy plik niesie kod towaru), zakończone #KONIEC_POZYCJI#.
        /// </summary>
        private static decimal ImportPozycjeFromFkt(IFakturaDBContextUnitOfWork unitOfWork, Dokument dok, string[] lines, out int idxPoSentinelu, FktImportCache? cache = null)
        {
            const int blokBezKodu = 11;
            const int blokZKodem = 12;
            // Field 51 selects the block size. For example, "12" gives 12-line blocks with the
            // goods code on the last line, while "11", blank or any other value gives 11-line
            // blocks.
            int stride = ParseIntSafe(ReadField(lines, IdxLiczbaKolumn)) == blokZKodem
                ? blokZKodem
                : blokBezKodu;

            // A declared count of 0 means no limit. Continuation blocks do not count towards it.
            int liczbaPozycji = ParseIntSafe(ReadField(lines, IdxLiczbaPozycji));
            decimal razemBruttoSuma = 0m;

            int i = IdxPierwszaPozycja;
            int licznikPozycji = 0;
            FakturaData.PozycjaDokumentu? ostatniaPozycja = null;
            // This defaults to the file length, which ImportStopkaFromFkt treats as "no footer".
            // It changes only when the sentinel line is reached.
            idxPoSentinelu = lines.Length;

            // The loop ends at the sentinel, when a full block no longer fits, or when the
            // declared count has been reached. The sentinel is checked first, so it is found even
            // right after the last full block.
            while (i < lines.Length)
            {
                if (string.Equals(ReadField(lines, i), SentinelKoniecPozycji, StringComparison.OrdinalIgnoreCase))
                {
                    idxPoSentinelu = i + 1;
                    break;
                }

                // For example, with i = 54, 11-line blocks and a 60-line file, 65 > 60 stops the
                // loop. The trailing lines are ignored and the footer is skipped because no
                // sentinel was seen.
                if (i + stride > lines.Length)
                {
                    break;
                }

                var pierwszePole = ReadField(lines, i);
                var nazwaTowaru = ReadField(lines, i + 1);
                // Markers are removed from the name before any use. A GTU number or procedure
                // found in any block, including continuation blocks, is set on the whole document.
                nazwaTowaru = LegacyItemMarkers.UsunZnaczniki(nazwaTowaru, out var gtuNumer, out var procedura);
                if (gtuNumer > 0)
                {
                    LegacyItemMarkers.UstawGtuNaDokumencie(dok, gtuNumer);
                }

                if (procedura != null)
                {
                    LegacyItemMarkers.UstawProcedureNaDokumencie(dok, procedura);
                }

                // Blok z pustym pierwszym polem to kontynuacja nazwy poprzedniej pozycji.
                if (string.IsNullOrWhiteSpace(pierwszePole) && ostatniaPozycja != null)
                {
                    if (!string.IsNullOrWhiteSpace(nazwaTowaru) && ostatniaPozycja.Towar != null)
                    {
                        ostatniaPozycja.NazwaPozycji = (ostatniaPozycja.NazwaPozycji + " " + nazwaTowaru).Trim();
                    }
                    i += stride;
                    continue;
                }

                // Reached only for blocks that start a new item, so continuation lines after the
                // last counted item are still merged into it.
                if (liczbaPozycji > 0 && licznikPozycji >= liczbaPozycji)
                {
                    break;
                }

                // Offsets within a block: 0 is the first field (only tested for blank), 1 the
                // name, 2 PKWiU, 3 the unit, and 4 the quantity. Then 5 is the discount rounded to
                // a whole number, 6 the net price, 7 the net value, 8 the rate text, 9 VAT, 10
                // gross, and 11 the code, which exists only in 12-line blocks.
                var pkwiu                 = ReadField(lines, i + 2);
                var jedn                  = ReadField(lines, i + 3);
                var ilosc                 = ParseFktIlosc(ReadField(lines, i + 4));
                var rabat                 = (int)Math.Round(ParseFktIlosc(ReadField(lines, i + 5)));
                var cenaNetto             = ParseFktKwota(ReadField(lines, i + 6));
                var wartoscNetto          = ParseFktKwota(ReadField(lines, i + 7));
                var stawkaTxt             = ReadField(lines, i + 8);
                var vat                   = ParseFktKwota(ReadField(lines, i + 9));
                var brutto                = ParseFktKwota(ReadField(lines, i + 10));
                var kod                   = stride == blokZKodem ? ReadField(lines, i + 11) : string.Empty;

                // Missing values are derived in this order: quantity 0 becomes 1, a missing net
                // value is price × quantity, a missing gross is net plus VAT, and a missing VAT is
                // gross minus net. For example, price 10.00, quantity 3, VAT 6.90 and blank net
                // and gross give net 30.00 and gross 36.90.
                if (ilosc == 0)
                {
                    ilosc = 1m;
                }

                if (wartoscNetto == 0m && cenaNetto != 0m)
                {
                    wartoscNetto = Math.Round(cenaNetto * ilosc, 2);
                }

                if (brutto == 0m)
                {
                    brutto = Math.Round(wartoscNetto + vat, 2);
                }

                if (vat == 0m && brutto != 0m)
                {
                    vat = Math.Round(brutto - wartoscNetto, 2);
                }

                // The unit gross price is gross divided by quantity, rounded to 2 places. With the
                // numbers above, 36.90 / 3 = 12.30.
                var cenaBrutto            = ilosc != 0m ? Math.Round(brutto / ilosc, 2) : cenaNetto;

                var stawka = GetOrCreateStawkaFromFkt(unitOfWork, stawkaTxt, cache);
                var jednostka = GetOrCreateJednostkaFromFkt(unitOfWork, jedn, cache);
                // A blank rate becomes "23%", and a blank unit gives the default or first unit.
                // The good is matched by code first and then by name, and these lookups may add
                // records to the cache.
                var towar = GetOrCreateTowarFromFkt(unitOfWork, nazwaTowaru, kod, jednostka, stawka, cache, pkwiu, gtuNumer);

                var pozycja = unitOfWork.PozycjeDokumentu.Create(true);
                pozycja.Towar = towar;
                // The item's name is copied from the good. A good matched by code therefore gives
                // its stored name even when the file's name differs.
                pozycja.NazwaPozycji = towar.Name;
                if (towar.TowarID != 0) pozycja.TowarID = towar.TowarID;
                if (jednostka != null)
                {
                    pozycja.JednostkaMiary = jednostka;
                    if (jednostka.JednostkaMiaryID != 0) pozycja.JednostkaMiaryID = jednostka.JednostkaMiaryID;
                }
                if (stawka != null)
                {
                    pozycja.StawkaVAT = stawka;
                    if (stawka.StawkaVATID != 0) pozycja.StawkaVATID = stawka.StawkaVATID;
                }
                pozycja.Ilosc              = ilosc;
                pozycja.Rabat              = rabat;
                pozycja.CenaNetto          = cenaNetto;
                pozycja.CenaBrutto         = cenaBrutto;
                pozycja.WartoscNetto       = wartoscNetto;
                pozycja.WartoscBrutto      = brutto;
                pozycja.KwotaVAT           = vat;
                // The item joins the document only through this collection. Saving it relies on
                // the document being saved, and detaching goes through dok.PozycjeDokumentu as
                // well.
                dok.PozycjeDokumentu.Add(pozycja);

                ostatniaPozycja = pozycja;

                razemBruttoSuma           += brutto;
                i                         += stride;
                licznikPozycji++;
            }

            return razemBruttoSuma;
        }

        private static void ImportStopkaFromFkt(IFakturaDBContextUnitOfWork unitOfWork, Dokument dok, string[] lines, int idxPoSentinelu, bool czytajSposobLiczenia = false)
        {
            // Returns without changes when no sentinel was seen (the index equals the file length)
            // or when the sentinel is the last line.
            if (idxPoSentinelu <= 0 || idxPoSentinelu >= lines.Length)
            {
                return;
            }

            int smycz = idxPoSentinelu - 1;

            // Gdy pola "cały miesiąc" / "uproszczona" nie są flagami 0/1, dalsza część stopki jest przesunięta o 2.
            int footerStartOffset =
                IsFooterField01OrEmpty(ReadField(lines, smycz + FtCalyMiesiac)) &&
                IsFooterField01OrEmpty(ReadField(lines, smycz + FtFakturaUproszczona))
                    ? 0
                    : 2;

            // The currency is never shifted. A blank line gives "PLN". SymbolWaluty always gets
            // the text, while WalutaID is set only when a currency with that name exists.
            var waluta = ReadField(lines, smycz + FtWaluta);
            if (string.IsNullOrWhiteSpace(waluta))
            {
                waluta = "PLN";
            }

            // Currencies are loaded with ToList and compared by trimmed name, case-insensitively.
            var walutaDb = unitOfWork.Waluty.ToList().FirstOrDefault(x =>
                string.Equals((x.Name ?? string.Empty).Trim(), waluta, StringComparison.OrdinalIgnoreCase));
            if (walutaDb != null)
            {
                dok.WalutaID = walutaDb.WalutaID;
            }

            dok.SymbolWaluty = waluta;

            var miejsceDostawy = ReadField(lines, smycz + FtMiejsceDostawy);
            if (!string.IsNullOrWhiteSpace(miejsceDostawy))
            {
                dok.MiejsceDostawy = miejsceDostawy;
            }

            var swiftPole = ReadField(lines, smycz + FtNumerSWIFT);
            if (!string.IsNullOrWhiteSpace(swiftPole))
            {
                dok.KontoSwift = swiftPole.Trim();
            }

            // Flags count as true only when the line is exactly "1". Blank, "0" or any other text
            // gives false.
            dok.CzyCalyMiesiac = ReadField(lines, smycz + FtCalyMiesiac + footerStartOffset) == "1";
            dok.FakturaUproszczona = ReadField(lines, smycz + FtFakturaUproszczona + footerStartOffset) == "1";
            dok.DrukujKwoteRabatu = ReadField(lines, smycz + FtDrukowanieRabatu + footerStartOffset) == "1";
            // For example, "4,5123" gives a rate of 4.5123 and turns conversion on. Text that does
            // not parse gives 0 and leaves conversion off. A blank line leaves both values as they
            // were.
            var kursWalutTxt = ReadField(lines, smycz + FtKursWalut + footerStartOffset);
            if (!string.IsNullOrWhiteSpace(kursWalutTxt))
            {
                dok.PrzelicznikWaluty = ParseFktKwota(kursWalutTxt);
                dok.CzyPrzeliczycWalute = dok.PrzelicznikWaluty != 0;
            }

            // Split payment can only be switched on here. A true value already on the document
            // stays true.
            dok.SplitPayment = dok.SplitPayment || ReadField(lines, smycz + FtSplitPay + footerStartOffset) == "1";
            dok.NumerKSeF = ReadField(lines, smycz + FtNumerKSeF + footerStartOffset);
            dok.StatusKSeF = ReadField(lines, smycz + FtStatusKSeF + footerStartOffset);

            if (czytajSposobLiczenia)
            {
                // "2" -> Brutto, "1" / "4" -> Netto.
                var sprzedaz = ReadField(lines, smycz + FtSposobLiczenia + footerStartOffset);
                // Any other value leaves the netto set in MapDokumentFromFkt.
                if (sprzedaz == "2")
                {
                    dok.SposobSprzedazy = FakturaData.SposobSprzedazy.brutto;
                    return;
                }

                if (sprzedaz == "1" || sprzedaz == "4")
                    dok.SposobSprzedazy = FakturaData.SposobSprzedazy.netto;
            }
        }

        /// <summary>
        /// Used to detect the shifted footer layout: blank, "0" and "1" pass, and any other text
        /// triggers the shift of 2.
        /// </summary>
        private static bool IsFooterField01OrEmpty(string? value)
        {
            var v = (value ?? string.Empty).Trim();
            return v.Length == 0 || v == "0" || v == "1";
        }

        /// <summary>
        /// Finds or creates a good for an item. A blank name becomes "Pozycja importowana", so all
        /// nameless items share one good through the name lookup.
        /// </summary>
        private static FakturaData.Towar GetOrCreateTowarFromFkt(
            IFakturaDBContextUnitOfWork unitOfWork,
            string? nazwa,
            string? kod,
            FakturaData.JednostkaMiary? jednostka,
            FakturaData.StawkaVAT? stawka,
            FktImportCache? cache = null,
            string? pkwiu = null,
            int gtuNumer = 0)
        {
            // The code is tried before the name. An existing good is returned as stored, with its
            // own PKWiU, unit and rate, whatever the file says.
            var name = (nazwa ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(name))
            {
                name = "Pozycja importowana";
            }

            var symbol = (kod ?? string.Empty).Trim();
            // The cache and database branches are mutually exclusive. With a cache, a good missing
            // from it is created even if a database row would have matched.
            if (cache != null)
            {
                if (symbol.Length > 0 && cache.TowaryPoKodzie.TryGetValue(symbol, out var pokod))
                {
                    return pokod;
                }
                if (cache.TowaryPoNazwie.TryGetValue(name, out var popzwie))
                {
                    return popzwie;
                }
            }
            else
            {
                // Bez cache: zapytanie przy każdym wywołaniu.
                if (symbol.Length > 0)
                {
                    var istniejacyPoKodzie = unitOfWork.Towary.FirstOrDefault(x => x.Symbol == symbol);
                    if (istniejacyPoKodzie != null)
                    {
                        return istniejacyPoKodzie;
                    }
                }

                var istniejacy = unitOfWork.Towary.FirstOrDefault(x => x.Name == name);
                if (istniejacy != null)
                {
                    return istniejacy;
                }
            }

            // New goods are plain goods. PKWiU and the GTU tag are set only when given, and unit
            // and rate are attached through navigation properties, with foreign keys copied only
            // for saved records.
            var towar = unitOfWork.Towary.Create(true);
            towar.Name = name;
            towar.Symbol = symbol;
            towar.isTowar = true;
            towar.TypTowaruEnum = TypTowaruEnum.Towar;
            if (!string.IsNullOrWhiteSpace(pkwiu)) towar.PKWiU = pkwiu.Trim();
            // The tag is set only for a positive GTU number taken from the item's name markers.
            if (gtuNumer > 0) towar.WszystkieTag = Desktop2.Exporting.GtuKody.ZnajdzPoNumerze(gtuNumer);
            if (jednostka != null)
            {
                towar.JednostkaMiary = jednostka;
                if (jednostka.JednostkaMiaryID != 0) towar.JednostkaMiaryID = jednostka.JednostkaMiaryID;
            }
            if (stawka != null)
            {
                towar.StawkaVAT = stawka;
                if (stawka.StawkaVATID != 0) towar.StawkaVATID = stawka.StawkaVATID;
            }
            // Ustawienie AutoDodajTowaryDoCennika decyduje, czy importowany towar trafia do cennika.
            towar.SpozaCennika = !Desktop2.Properties.Settings.Default.AutoDodajTowaryDoCennika;

            unitOfWork.Towary.Add(towar);
            // Registered under both code and name, so later items match by either key in the same
            // run.
            if (cache != null)
            {
                if (symbol.Length > 0)
                {
                    cache.TowaryPoKodzie[symbol] = towar;
                }
                cache.TowaryPoNazwie[name] = towar;
            }
            else
            {
                unitOfWork.SaveChanges();
            }

            return towar;
        }

        /// <summary>
        /// Finds or creates a unit by name. A blank name gives the unit marked Domyslna, or the
        /// first unit, or null.
        /// </summary>
        private static FakturaData.JednostkaMiary GetOrCreateJednostkaFromFkt(IFakturaDBContextUnitOfWork unitOfWork, string? name, FktImportCache? cache = null)
        {
            var jm = (name ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(jm))
            {
                // Nothing is created for a blank name, so items with no unit share the default
                // one.
                return unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.JednostkiMiary.FirstOrDefault();
            }

            if (cache != null && cache.JednostkiPoNazwie.TryGetValue(jm, out var cached))
            {
                return cached;
            }
            if (cache == null)
            {
                var existing = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Name == jm);
                if (existing != null)
                {
                    return existing;
                }
            }

            var nowaJm = unitOfWork.JednostkiMiary.Create(true);
            nowaJm.Name = jm;
            unitOfWork.JednostkiMiary.Add(nowaJm);
            if (cache != null)
            {
                cache.JednostkiPoNazwie[jm] = nowaJm;
            }
            else
            {
                unitOfWork.SaveChanges();
            }

            return nowaJm;
        }

        /// <summary>
        /// Finds or creates a VAT rate from the item's rate text. A blank text is treated as "23%".
        /// </summary>
        private static FakturaData.StawkaVAT GetOrCreateStawkaFromFkt(IFakturaDBContextUnitOfWork unitOfWork, string? stawkaTxt, FktImportCache? cache = null)
        {
            var stawkaTxtNorm = (stawkaTxt ?? string.Empty).Trim();
            // For example, " 8% " becomes "8%". Matching is by trimmed name, case-insensitively,
            // against the cache or the full table.
            if (string.IsNullOrEmpty(stawkaTxtNorm))
            {
                stawkaTxtNorm = "23%";
            }

            if (cache != null && cache.StawkiPoNazwie.TryGetValue(stawkaTxtNorm, out var cached))
            {
                return cached;
            }
            if (cache == null)
            {
                var existing = unitOfWork.StawkiVAT.ToList().FirstOrDefault(x =>
                    string.Equals((x.Name ?? string.Empty).Trim(), stawkaTxtNorm, StringComparison.OrdinalIgnoreCase));
                if (existing != null)
                {
                    return existing;
                }
            }

            // Tekst, który nie wygląda na stawkę VAT, zastępujemy stawką 23%.
            if (!FakturaData.StawkiVatHelper.WygladaNaStawke(stawkaTxtNorm))
            {
                // Text that WygladaNaStawke rejects is mapped to an existing "23%" record. With a
                // cache, the odd text is remembered as an alias so it resolves straight away next
                // time. When no "23%" record exists, a new "23%" rate is created instead.
                var fallback = unitOfWork.StawkiVAT.ToList().FirstOrDefault(x =>
                    string.Equals((x.Name ?? string.Empty).Trim(), "23%", StringComparison.OrdinalIgnoreCase));
                if (fallback != null)
                {
                    if (cache != null)
                    {
                        cache.StawkiPoNazwie[stawkaTxtNorm] = fallback;
                    }
                    return fallback;
                }

                stawkaTxtNorm = "23%";
            }

            // New rates get the normalized name and a percentage from WartoscProcentowa. With a
            // cache they are saved with the batch; otherwise they are saved at once.
            var stawka = unitOfWork.StawkiVAT.Create(true);
            stawka.Name = stawkaTxtNorm;
            stawka.RodzajStawkiVATID = 1;
            stawka.Wartosc = FakturaData.StawkiVatHelper.WartoscProcentowa(stawkaTxtNorm);
            unitOfWork.StawkiVAT.Add(stawka);
            if (cache != null)
            {
                cache.StawkiPoNazwie[stawkaTxtNorm] = stawka;
            }
            else
            {
                unitOfWork.SaveChanges();
            }

            return stawka;
        }

        /// <summary>
        /// Removes hyphens and spaces only, for example "123-456-78-90" becomes "1234567890".
        /// Letters and other characters are kept and nothing is validated.
        /// </summary>
        private static string NormalizeNip(string? nip)
        {
            var normalized = (nip ?? string.Empty).Replace("-", string.Empty).Replace(" ", string.Empty).Trim();
            return normalized;
        }

        /// <summary>
        /// A postal code is kept as written only when it holds at least five digits. For example,
        /// "12-345" is kept while "12-3" gives an empty string.
        /// </summary>
        private static string SanitizeKodPocztowy(string? kod)
        {
            var k = (kod ?? string.Empty).Trim();
            if (k.Length == 0)
                return string.Empty;

            var cyfry = k.Count(char.IsDigit);
            if (cyfry < 5)
                return string.Empty;

            return k;
        }

        /// <summary>
        /// Returns 0 for null, blank or non-integer text. Callers treat 0 as "missing", for example
        /// for Nr, Rok and the item count.
        /// </summary>
        private static int ParseIntSafe(string value)
        {
            return int.TryParse((value ?? string.Empty).Trim(), out var result) ? result : 0;
        }

        /// <summary>
        /// Tries dd-MM-yyyy first, so "05-03-2021" is 5 March 2021. It then tries a general parse
        /// with the Polish culture. Any time part is dropped, and null means blank or unparsable.
        /// </summary>
        private static DateTime? ParseFktDate(string value)
        {
            var raw = (value ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(raw))
            {
                return null;
            }

            if (DateTime.TryParseExact(raw, "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dt))
            {
                return dt.Date;
            }

            if (DateTime.TryParse(raw, CultureInfo.GetCultureInfo("pl-PL"), DateTimeStyles.None, out dt))
            {
                return dt.Date;
            }

            return null;
        }

        /// <summary>
        /// Parses an amount from a .fkt field. A blank value gives 0.
        /// </summary>
        private static decimal ParseFktKwota(string value)
        {
            // Wartości z legacy FKT mogą mieć różny kształt: ",98", "-13,17", "19,98 " oraz "100- ...".
            var raw = (value ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(raw))
            {
                return 0m;
            }

            // Ordinary spaces and non-breaking spaces are removed first, so "1 234,56" becomes
            // "1234,56".
            raw = raw.Replace("\u00A0", string.Empty).Replace(" ", string.Empty);

            // Bierzemy tylko początkowy fragment złożony z cyfr, separatorów i minusa.
            var dlugosc = 0;
            // The scan stops at the first character that is not a digit, comma, dot or minus. For
            // example, "19,98 zł" keeps "19,98" and "100- ..." keeps "100-".
            while (dlugosc < raw.Length && (char.IsDigit(raw[dlugosc]) || raw[dlugosc] == ',' || raw[dlugosc] == '.' || raw[dlugosc] == '-'))
            {
                dlugosc++;
            }

            // The comma becomes a dot for the invariant parse. For example, ",98" becomes ".98",
            // which parses as 0.98.
            raw = raw.Substring(0, dlugosc).Replace(",", ".");

            // NumberStyles.Number allows a trailing sign, so "100-" parses as -100. Text that
            // still fails gives 0.
            if (!decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out var amount))
            {
                return 0m;
            }

            return amount;
        }

        /// <summary>
        /// The whole string must parse, unlike ParseFktKwota. For example, "2,5" gives 2.5, while
        /// "2 szt" becomes "2szt", fails and gives 0, which the item import then raises to 1.
        /// </summary>
        private static decimal ParseFktIlosc(string value)
        {
            var raw = (value ?? string.Empty).Trim().Replace("\u00A0", string.Empty).Replace(" ", "").Replace(",", ".");
            return decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out var ilosc) ? ilosc : 0m;
        }

        /// <summary>
        /// Combines the top-level .fkt files of each existing folder in the given order. Blank and
        /// missing folders are skipped.
        /// </summary>
        private static string[] GetFktFiles(string[] searchPaths)
        {
            if (searchPaths == null || searchPaths.Length == 0)
            {
                return Array.Empty<string>();
            }

            var files = new List<string>();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var searchPath in searchPaths)
            {
                if (string.IsNullOrWhiteSpace(searchPath) || !Directory.Exists(searchPath))
                {
                    continue;
                }

                foreach (var file in Directory.GetFiles(searchPath, "*.fkt", System.IO.SearchOption.TopDirectoryOnly))
                {
                    // The case-insensitive set drops a full path that was already listed, for
                    // example when "Faktury" and "faktury" resolve to the same folder.
                    if (seen.Add(file))
                    {
                        files.Add(file);
                    }
                }
            }

            return files.ToArray();
        }

        // Linie 1..6 pliku FV2005.kfg zawierają ścieżki folderów z fakturami.
        private static IEnumerable<string> ReadFv2005InvoicePaths(string dataDir)
        {
            if (string.IsNullOrWhiteSpace(dataDir))
            {
                yield break;
            }

            var kfgPath = Path.Combine(dataDir, "FV2005.kfg");
            if (!File.Exists(kfgPath))
            {
                yield break;
            }

            var lines = SafeReadAllLines(kfgPath);
            // Reads line indices 1 through 6, which skips the first line, and stops earlier when
            // the file is shorter. Each path is normalized, and blank lines are dropped.
            for (int i = 1; i <= 6 && i < lines.Length; i++)
            {
                var path = NormalizePath(lines[i]);
                if (!string.IsNullOrWhiteSpace(path))
                {
                    yield return path;
                }
            }
        }

        /// <summary>
        /// Returns the folder itself when it contains FV2005.kfg, else its Dane subfolder when that
        /// does, else the folder unchanged. The result is normalized, and a blank input gives an
        /// empty string.
        /// </summary>
        private static string ResolveDataDir(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return string.Empty;
            }

            var cleanPath = NormalizePath(folderPath);
            if (File.Exists(Path.Combine(cleanPath, "FV2005.kfg")))
            {
                return cleanPath;
            }

            var dane = Path.Combine(cleanPath, "Dane");
            if (File.Exists(Path.Combine(dane, "FV2005.kfg")))
            {
                return dane;
            }

            return cleanPath;
        }

        /// <summary>
        /// When the data folder is named Dane, its parent is the program root, so "C:\Prog\Dane"
        /// gives "C:\Prog". Otherwise the data folder is the root.
        /// </summary>
        private static string ResolveProgramRoot(string folderPath)
        {
            var data = ResolveDataDir(folderPath);
            if (string.IsNullOrWhiteSpace(data))
            {
                return string.Empty;
            }

            if (string.Equals(Path.GetFileName(data.TrimEnd('\\', '/')), "Dane", StringComparison.OrdinalIgnoreCase))
            {
                var root = Path.GetDirectoryName(data);
                if (!string.IsNullOrWhiteSpace(root))
                {
                    return root;
                }
            }

            return data;
        }

        /// <summary>
        /// Normalizes the path and drops blanks and case-insensitive duplicates. The first
        /// occurrence keeps its place in the list.
        /// </summary>
        private static void AddPath(List<string> paths, string path)
        {
            var normalized = NormalizePath(path);
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return;
            }

            if (!paths.Any(x => string.Equals(x, normalized, StringComparison.OrdinalIgnoreCase)))
            {
                paths.Add(normalized);
            }
        }

        /// <summary>
        /// Trims whitespace, then surrounding double quotes, then trailing '\' and '/'. For
        /// example, " \"C:\\Faktury\\\" " becomes "C:\Faktury".
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            var clean = path.Trim().Trim('"');
            if (clean.Length == 0)
            {
                return string.Empty;
            }

            return clean.TrimEnd('\\', '/');
        }

        private static string[] SafeReadAllLines(string filePath)
        {
            try
            {
                // UTF-8 must be checked first: codepage 1250 decodes any byte sequence,
                // so UTF-8 files read as 1250 would silently become mojibake.
                if (HasUtf8Bom(filePath))
                {
                    // A BOM-marked file is read as UTF-8 without emitting a BOM.
                    return File.ReadAllLines(filePath, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
                }

                // Pliki danych VB6 są zapisane w kodowaniu Windows-1250.
                System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
                // Registering the code pages provider makes Windows-1250 available to GetEncoding.
                return File.ReadAllLines(filePath, System.Text.Encoding.GetEncoding(1250));
            }
            catch
            {
                try
                {
                    // When the chosen encoding fails, the file is read with the default encoding.
                    // When that also fails, an empty array is returned, so callers never see I/O
                    // exceptions and treat an unreadable file as empty.
                    return File.ReadAllLines(filePath);
                }
                catch
                {
                    return Array.Empty<string>();
                }
            }
        }

        /// <summary>
        /// Reads the first three bytes and compares them with the UTF-8 byte order mark. Files
        /// shorter than three bytes, and files that cannot be opened, count as having no BOM.
        /// </summary>
        private static bool HasUtf8Bom(string filePath)
        {
            try
            {
                using var stream = File.OpenRead(filePath);
                var buffer = new byte[3];
                return stream.Read(buffer, 0, 3) == 3 &&
                       buffer[0] == 0xEF &&
                       buffer[1] == 0xBB &&
                       buffer[2] == 0xBF;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first token that parses as a date in the Polish culture, without its time
        /// part, or null when none does.
        /// </summary>
        private static DateTime? TryReadDate(string[] tokens)
        {
            foreach (var token in tokens)
            {
                if (DateTime.TryParse(token, CultureInfo.GetCultureInfo("pl-PL"), DateTimeStyles.None, out var dt))
                {
                    return dt.Date;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans at most the first 120 lines and takes the first regex match on each line. For
        /// example, "5/3/21" becomes "5-3-21" before parsing. A line whose match does not parse is
        /// skipped and the search continues.
        /// </summary>
        private static DateTime? TryFindDate(string[] lines)
        {
            foreach (var line in lines.Take(120))
            {
                var m = DateRegex.Match(line ?? string.Empty);
                if (m.Success && DateTime.TryParse(m.Value.Replace('.', '-').Replace('/', '-'), CultureInfo.GetCultureInfo("pl-PL"), DateTimeStyles.None, out var dt))
                {
                    return dt.Date;
                }
            }

            return null;
        }

        /// <summary>
        /// The whole token must parse after spaces are removed and the comma becomes a dot. For
        /// example, "150,00" gives 150.00 while "150 zł" gives nothing. Returns 0 when no token
        /// parses.
        /// </summary>
        private static decimal TryReadAmount(string[] tokens)
        {
            foreach (var token in tokens)
            {
                var normalized = (token ?? string.Empty).Trim().Replace(" ", "").Replace(",", ".");
                if (decimal.TryParse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture, out var amount))
                {
                    return amount;
                }
            }

            return 0m;
        }

        // Rozpoznanie typu dokumentu po słowach kluczowych w początkowych liniach pliku.
        private static FakturaData.TypDokumentu? ResolveTypeFromContent(string[] lines, IFakturaDBContextUnitOfWork unitOfWork)
        {
            // Joins the first 80 lines, lower-cases them and checks keywords in a fixed priority:
            // "zakup", "korekta", "proforma" or "pro-forma", then "paragon". Text containing both
            // "zakup" and "korekta" resolves to the purchase type. Without a keyword, the sales
            // invoice type is returned, or null when that row is missing.
            var tekst = string.Join(" ", lines.Take(80)).ToLowerInvariant();
            if (tekst.Contains("zakup"))
            {
                return unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup);
            }

            if (tekst.Contains("korekta"))
            {
                return unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta);
            }

            if (tekst.Contains("proforma") || tekst.Contains("pro-forma"))
            {
                return unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVProforma);
            }

            if (tekst.Contains("paragon"))
            {
                return unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Paragon);
            }

            return unitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz);
        }
    }
}
