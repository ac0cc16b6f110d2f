/*
 * Turns imported register rows into invoice documents, creating any missing reference data along
 * the way. ImportJpkV7Dokumenty builds one document per row, with one line per VAT-rate group,
 * skips rows whose import key is already known, and saves the documents in one final SaveChanges.
 * The get-or-create helpers share the caller's unit of work. When they create a row, they save at
 * once so the caller can read the new row's ID. EnsureManualImportDefaults runs first, so the
 * fallback lookups for unit, rate and payment form have a row to find.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using Microsoft.EntityFrameworkCore;

using Desktop2.Common;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;

namespace Desktop2.ViewModels
{
    public partial class DokumentCollectionViewModel : CollectionViewModel<FakturaData.Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Finds a goods row by exact trimmed name, or creates one with the row's unit and VAT
        /// rate. An empty name becomes "Pozycja importowana", so all unnamed rows share one goods
        /// entry.
        /// </summary>
        private FakturaData.Towar? GetOrCreateJpkFaTowar(IFakturaDBContextUnitOfWork unitOfWork, Desktop2.Helpers.JpkFaWierszImport w)
        {
            var name = (w.Nazwa ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(name)) name = "Pozycja importowana";
            var existing = unitOfWork.Towary.FirstOrDefault(x => x.Name == name);
            if (existing != null) return existing;
            var t = unitOfWork.Towary.Create(false);
            t.Name = name;
            t.isTowar = true;
            t.TypTowaruEnum = FakturaData.TypTowaruEnum.Towar;
            // GetOrCreateJednostka already falls back to the default or first unit when the name
            // is empty. The extra fallbacks matter only when it returns null because the table is
            // empty.
            var jm = GetOrCreateJednostka(unitOfWork, w.Jm) ?? unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.JednostkiMiary.FirstOrDefault();
            if (jm != null) t.JednostkaMiaryID = jm.JednostkaMiaryID;
            var st = GetOrCreateStawkaVat(unitOfWork, w.StawkaVat);
            if (st != null) t.StawkaVATID = st.StawkaVATID;
            unitOfWork.Towary.Add(t);
            unitOfWork.SaveChanges();
            return t;
        }

        /// <summary>
        /// A blank name resolves to the default unit, then to the first unit, and creates nothing.
        /// Any other name is matched exactly after trimming, or is inserted and saved.
        /// </summary>
        private FakturaData.JednostkaMiary? GetOrCreateJednostka(IFakturaDBContextUnitOfWork unitOfWork, string? name)
        {
            var jm = (name ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(jm))
            {
                return unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.JednostkiMiary.FirstOrDefault();
            }

            var existing = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Name == jm);
            if (existing != null) return existing;

            var created = unitOfWork.JednostkiMiary.Create(false);
            created.Name = jm;
            unitOfWork.JednostkiMiary.Add(created);
            unitOfWork.SaveChanges();
            return created;
        }

        /// <summary>
        /// Resolves a rate code to a StawkaVAT row by trying each spelling in candidates in order.
        /// If none matches, it creates a rate. For "8", it tries "8%" and then "8"; if both miss,
        /// it creates "8%" with Wartosc 8. Input is trimmed and lowercased first, and empty input
        /// is treated as "23".
        /// </summary>
        private FakturaData.StawkaVAT? GetOrCreateStawkaVat(IFakturaDBContextUnitOfWork unitOfWork, string? p12)
        {
            var raw = (p12 ?? string.Empty).Trim().ToLowerInvariant();
            if (string.IsNullOrEmpty(raw)) raw = "23";

            var candidates = new List<string>();
            // Letter codes map to the spellings a stored rate may use. "odb*" is compared as a
            // literal string, not as a wildcard pattern.
            if (raw == "zw") { candidates.Add("zw."); candidates.Add("zw"); }
            else if (raw == "np") { candidates.Add("np."); candidates.Add("np"); }
            else if (raw == "oo") { candidates.Add("o.o."); candidates.Add("oo"); candidates.Add("odb*"); }
            else { candidates.Add(raw + "%"); candidates.Add(raw); }

            foreach (var kand in candidates)
            {
                // ToList loads every rate into memory, so the comparison can trim stored names and
                // ignore case. This runs once per candidate.
                var found = unitOfWork.StawkiVAT.ToList().FirstOrDefault(x => string.Equals((x.Name ?? string.Empty).Trim(), kand, System.StringComparison.OrdinalIgnoreCase));
                if (found != null) return found;
            }

            var createdStawka = unitOfWork.StawkiVAT.Create(false);
            createdStawka.RodzajStawkiVATID = 1;
            // A created letter-code rate takes the first candidate spelling as its name and has a
            // value of 0. For example, "oo" creates "o.o.".
            if (raw == "zw" || raw == "np" || raw == "oo")
            {
                createdStawka.Name = candidates[0];
                createdStawka.Wartosc = 0;
            }
            else
            {
                createdStawka.Name = raw + "%";
                // A non-numeric code such as "abc" still gets the name "abc%", but its value falls
                // back to 23.
                createdStawka.Wartosc = double.TryParse(raw, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : 23;
            }
            unitOfWork.StawkiVAT.Add(createdStawka);
            unitOfWork.SaveChanges();
            return createdStawka;
        }

        /// <summary>
        /// Rates stored as fractions are scaled to percent, so 0.23 becomes 23. Values of 0,
        /// negative values and values of 1 or more are returned unchanged, so 23 stays 23. A null
        /// rate gives 0.
        /// </summary>
        private static decimal StawkaProcentowa(FakturaData.StawkaVAT? stawka)
        {
            if (stawka == null) return 0m;
            var v = stawka.Wartosc;
            if (v > 0 && v < 1) return (decimal)(v * 100d);
            return (decimal)v;
        }
        /// <summary>
        /// Builds and saves one document per row and returns counts and messages, without throwing
        /// for bad rows. An empty or null input returns an empty report before a unit of work is
        /// created.
        /// </summary>
        public Importing.ManualImportReport ImportJpkV7Dokumenty(IEnumerable<Desktop2.Helpers.JpkV7WierszImport> wiersze)
        {
            var report = new Importing.ManualImportReport();
            var records = (wiersze ?? Enumerable.Empty<Desktop2.Helpers.JpkV7WierszImport>()).ToList();
            if (records.Count == 0)
                return report;

            var unitOfWork = CreateUnitOfWork();
            // The defaults are seeded and saved before the taxpayer check. They stay in the
            // database even when the import stops for lack of a taxpayer.
            EnsureManualImportDefaults(unitOfWork);

            var podatnik = unitOfWork.Podatnicy.FirstOrDefault();
            if (podatnik == null)
            {
                // Without a taxpayer row, no document can get a PodatnikID, so the whole import is
                // abandoned with a single error.
                report.Errors.Add("Brak danych podatnika. Najpierw uzupelnij dane firmy (menu Firma), a nastepnie ponow import.");
                return report;
            }

            var magazyn = unitOfWork.Magazyny.FirstOrDefault();
            var wersjaJezykowa = unitOfWork.WersjeJezykowe.FirstOrDefault();
            var domyslnaForma = unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.FormyPlatnosci.FirstOrDefault();
            var waluta = unitOfWork.Waluty.FirstOrDefault();

            var typDokumentuId = GetTypDokumentuIdByEnum(TypyDokumentowEnum.FVSprzedaz);
            var typDokumentuZakupuId = GetTypDokumentuIdByEnum(TypyDokumentowEnum.FVZakup);

            // This set holds the keys of stored documents. New keys are added below, so a second
            // identical row in the same batch is also skipped.
            var existingKeys = BuildExistingDokumentKeys(unitOfWork);

            foreach (var src in records)
            {
                try
                {
                    // Rows without a number are counted as skipped and get an error message. Later
                    // rows are still processed.
                    if (string.IsNullOrWhiteSpace(src.NumerDokumentu))
                    {
                        report.SkippedCount++;
                        report.Errors.Add("Pominieto wiersz bez numeru dokumentu (DowodSprzedazy/DowodZakupu).");
                        continue;
                    }
                    var isSales = src.Typ == Desktop2.Helpers.JpkV7TypWiersza.Sprzedaz;
                    var dokument = unitOfWork.Dokumenty.Create(false);
                    dokument.NumerDokumentu = src.NumerDokumentu.Trim();
                    dokument.TypDokumentuID = isSales ? typDokumentuId : typDokumentuZakupuId;
                    // The issue date falls back to the current time. The document date falls back
                    // to the issue date, which may itself be null.
                    dokument.DataWystawienia = src.DataWystawienia ?? DateTime.Now;
                    dokument.DataDokumentu = src.DataSprzedazy ?? src.DataWystawienia;
                    dokument.DataZakonczenia = dokument.DataDokumentu;
                    dokument.PodatnikID = podatnik.PodatnikID;
                    if (magazyn != null) dokument.MagazynID = magazyn.MagazynID;
                    if (wersjaJezykowa != null) dokument.WersjaJezykowaID = wersjaJezykowa.WersjaJezykowaID;
                    dokument.Waluta = waluta;

                    var kontrahent = GetOrCreateJpkV7Kontrahent(unitOfWork, src, domyslnaForma);
                    dokument.Kotrahent = kontrahent;
                    // The contractor's own payment form and payment term win when their ID is
                    // above 0. Otherwise the default form and the first payment term are used.
                    var forma = (kontrahent?.FormaPlatnosciID ?? 0) > 0
                        ? unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.FormaPlatnosciID == kontrahent.FormaPlatnosciID)
                        : null;
                    dokument.FormaPlatnosci = forma ?? domyslnaForma;

                    var termin = (kontrahent?.TerminZaplatyID ?? 0) > 0
                        ? unitOfWork.TerminyZaplaty.FirstOrDefault(x => x.TerminZaplatyID == kontrahent.TerminZaplatyID)
                        : null;
                    dokument.TerminZaplaty = termin ?? unitOfWork.TerminyZaplaty.FirstOrDefault();

                    if (!string.IsNullOrWhiteSpace(kontrahent?.AccountNumber))
                        dokument.UstawKontoZTekstu(kontrahent.AccountNumber);
                    if (isSales)
                    {
                        // Marking flags are copied only for sales rows. Purchase rows get a note
                        // instead, but only when they are flagged as fixed assets.
                        UstawOznaczeniaJpkV7(dokument, src);
                    }
                    if (!isSales && src.SrodkiTrwale)
                    {
                        dokument.Uwagi = "Srodki trwale (import JPK_V7M)";
                    }

                    decimal brutto = 0m;
                    // Each rate group becomes a single line with quantity 1, so unit price equals
                    // line value. For example, netto 100.004 and VAT 23.001 round to 100.00 and
                    // 23.00, giving brutto 123.00.
                    foreach (var stawkaGroup in src.Stawki)
                    {
                        var stawkaVat = GetOrCreateStawkaVat(unitOfWork, stawkaGroup.Stawka);
                        var towar = GetOrCreateJpkV7Towar(unitOfWork, stawkaVat);
                        // The goods row's unit is preferred, then the default unit, then any unit.
                        // jm stays null only when the units table is empty.
                        var jm = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.JednostkaMiaryID == towar.JednostkaMiaryID)
                                 ?? unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna)
                                 ?? unitOfWork.JednostkiMiary.FirstOrDefault();

                        var netto = Math.Round(stawkaGroup.Netto, 2);
                        var vat = Math.Round(stawkaGroup.Vat, 2);
                        var bruttoPozycji = netto + vat;

                        var pozycja = unitOfWork.PozycjeDokumentu.Create(false);
                        pozycja.TowarID = towar.TowarID;
                        pozycja.NazwaPozycji = towar.Name;
                        if (jm != null) pozycja.JednostkaMiaryID = jm.JednostkaMiaryID;
                        if (stawkaVat != null) pozycja.StawkaVATID = stawkaVat.StawkaVATID;
                        pozycja.Ilosc = 1m;
                        pozycja.CenaNetto = netto;
                        pozycja.CenaBrutto = bruttoPozycji;
                        pozycja.WartoscNetto = netto;
                        pozycja.WartoscBrutto = bruttoPozycji;
                        pozycja.KwotaVAT = vat;

                        dokument.PozycjeDokumentu.Add(pozycja);
                        brutto += bruttoPozycji;
                    }

                    dokument.WartoscBrutto = brutto;
                    // The whole gross value starts as outstanding, since no payment is recorded by
                    // the import.
                    dokument.Pozostalo = brutto;

                    // The key is built only after all fields and lines are set. Contractors, goods
                    // and rates created for a row that then turns out to be a duplicate were
                    // already saved by the helpers and stay in the database.
                    var duplicateKey = BuildDokumentImportKey(dokument);
                    if (existingKeys.Contains(duplicateKey))
                    {
                        report.SkippedCount++;
                        continue;
                    }

                    unitOfWork.Dokumenty.Add(dokument);
                    existingKeys.Add(duplicateKey);
                    report.ImportedCount++;
                }
                catch (Exception ex)
                {
                    // Any exception counts the row as skipped and records its number with the
                    // message. The loop then moves on to the next row.
                    report.SkippedCount++;
                    report.Errors.Add($"Dokument {src.NumerDokumentu}: {ex.Message}");
                }
            }

            // The documents added in the loop are written by this single save, and the collection
            // is then reloaded.
            unitOfWork.SaveChanges();
            Refresh();
            return report;
        }

        /// <summary>
        /// Maps each GTU code and procedure code to its boolean flag on the document. Codes not
        /// listed are ignored, and flags are only ever set to true here, never cleared. Note that
        /// "MR_T" sets OznMarza.
        /// </summary>
        private static void UstawOznaczeniaJpkV7(FakturaData.Dokument dokument, Desktop2.Helpers.JpkV7WierszImport src)
        {
            foreach (var g in src.Gtu)
            {
                switch (g)
                {
                    case "GTU_01": dokument.GTU_01 = true; break;
                    case "GTU_02": dokument.GTU_02 = true; break;
                    case "GTU_03": dokument.GTU_03 = true; break;
                    case "GTU_04": dokument.GTU_04 = true; break;
                    case "GTU_05": dokument.GTU_05 = true; break;
                    case "GTU_06": dokument.GTU_06 = true; break;
                    case "GTU_07": dokument.GTU_07 = true; break;
                    case "GTU_08": dokument.GTU_08 = true; break;
                    case "GTU_09": dokument.GTU_09 = true; break;
                    case "GTU_10": dokument.GTU_10 = true; break;
                    case "GTU_11": dokument.GTU_11 = true; break;
                    case "GTU_12": dokument.GTU_12 = true; break;
                    case "GTU_13": dokument.GTU_13 = true; break;
                }
            }

            foreach (var p in src.Procedury)
            {
                switch (p)
                {
                    case "WSTO_EE": dokument.OznWSTO_EE = true; break;
                    case "IED": dokument.OznIED = true; break;
                    case "TP": dokument.OznTP = true; break;
                    case "TT_WNT": dokument.OznTT_WNT = true; break;
                    case "TT_D": dokument.OznTT_D = true; break;
                    case "MR_T": dokument.OznMarza = true; break;
                    case "MR_UZ": dokument.OznMR_UZ = true; break;
                    case "I_42": dokument.OznI_42 = true; break;
                    case "I_63": dokument.OznI_63 = true; break;
                    case "B_SPV": dokument.OznB_SPV = true; break;
                    case "B_SPV_DOSTAWA": dokument.OznB_SPV_DOSTAWA = true; break;
                    case "B_MPV_PROWIZJA": dokument.OznB_MPV_PROWIZJA = true; break;
                    case "KorektaPodstawyOpodt": dokument.OznKorektaPodstawy = true; break;
                }
            }

            if (src.TypFP) dokument.OznFP = true;
        }

        /// <summary>
        /// Matches a contractor by tax number first, then falls back to the unknown contractor, and
        /// otherwise creates one. A row with a tax number that does not match is always created as
        /// new, even when a contractor with the same name exists.
        /// </summary>
        private FakturaData.Kotrahent? GetOrCreateJpkV7Kontrahent(IFakturaDBContextUnitOfWork unitOfWork, Desktop2.Helpers.JpkV7WierszImport src, FakturaData.FormaPlatnosci? defaultForma)
        {
            var nip = (src.KontrahentNIP ?? string.Empty).Trim();
            var name = (src.KontrahentNazwa ?? string.Empty).Trim();

            if (!string.IsNullOrWhiteSpace(nip))
            {
                // Stored tax numbers have dashes and spaces stripped before the case-insensitive
                // comparison. The incoming value is only trimmed. All contractors are loaded into
                // memory for this comparison.
                var byNip = unitOfWork.Kotrahenci
                    .ToList()
                    .FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.NIP)
                        && x.NIP.Replace("-", string.Empty).Replace(" ", string.Empty).Trim().Equals(nip, StringComparison.OrdinalIgnoreCase));
                if (byNip != null) return byNip;
            }

            if (string.IsNullOrWhiteSpace(name) && string.IsNullOrWhiteSpace(nip))
            {
                return GetOrCreateUnknownKotrahent(unitOfWork);
            }

            var created = unitOfWork.Kotrahenci.Create(false);
            // A row with a tax number but no name gets the tax number as its name.
            created.Name = string.IsNullOrWhiteSpace(name) ? nip : name;
            created.NIP = nip;
            if (defaultForma != null) created.FormaPlatnosciID = defaultForma.FormaPlatnosciID;
            unitOfWork.Kotrahenci.Add(created);
            unitOfWork.SaveChanges();
            return created;
        }

        /// <summary>
        /// Keeps one generic goods entry per rate name, such as "Sprzedaz/zakup wg ewidencji VAT
        /// (23%)". Documents with the same rate therefore reuse the same goods row.
        /// </summary>
        private FakturaData.Towar? GetOrCreateJpkV7Towar(IFakturaDBContextUnitOfWork unitOfWork, FakturaData.StawkaVAT? stawka)
        {
            var stawkaName = (stawka?.Name ?? string.Empty).Trim();
            var name = string.IsNullOrWhiteSpace(stawkaName) ? "Sprzedaz/zakup wg ewidencji VAT" : $"Sprzedaz/zakup wg ewidencji VAT ({stawkaName})";

            var existing = unitOfWork.Towary.FirstOrDefault(x => x.Name == name);
            if (existing != null) return existing;

            var t = unitOfWork.Towary.Create(false);
            t.Name = name;
            t.isTowar = true;
            t.TypTowaruEnum = FakturaData.TypTowaruEnum.Towar;
            var jm = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.JednostkiMiary.FirstOrDefault();
            if (jm != null) t.JednostkaMiaryID = jm.JednostkaMiaryID;
            if (stawka != null) t.StawkaVATID = stawka.StawkaVATID;
            unitOfWork.Towary.Add(t);
            unitOfWork.SaveChanges();
            return t;
        }
        private static string? GetDokumentRecordValue(Importing.ManualImportRecord record, params string[] aliases)
            => Importing.ManualImportParsers.FirstValue(record, aliases);

        /// <summary>
        /// Inserts a unit "szt.", a rate "23%" and a payment form "Przelew", each only when its
        /// table is empty. All three are written by one save at the end.
        /// </summary>
        private void EnsureManualImportDefaults(IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (!unitOfWork.JednostkiMiary.Any())
            {
                var jm = unitOfWork.JednostkiMiary.Create(false);
                jm.Name = "szt.";
                unitOfWork.JednostkiMiary.Add(jm);
            }

            if (!unitOfWork.StawkiVAT.Any())
            {
                var vat = unitOfWork.StawkiVAT.Create(false);
                vat.Name = "23%";
                vat.Wartosc = 23;
                vat.RodzajStawkiVATID = 1;
                unitOfWork.StawkiVAT.Add(vat);
            }

            if (!unitOfWork.FormyPlatnosci.Any())
            {
                var forma = unitOfWork.FormyPlatnosci.Create(false);
                forma.Name = "Przelew";
                unitOfWork.FormyPlatnosci.Add(forma);
            }

            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// A blank name returns the default form, then the first form. The lookup uses the name as
        /// given, but a created form stores the trimmed name.
        /// </summary>
        private FakturaData.FormaPlatnosci GetOrCreateFormaPlatnosci(string? name, IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (string.IsNullOrWhiteSpace(name))
                return unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.FormyPlatnosci.FirstOrDefault();

            var existing = unitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Name == name);
            if (existing != null) return existing;

            var forma = unitOfWork.FormyPlatnosci.Create(false);
            forma.Name = name.Trim();
            unitOfWork.FormyPlatnosci.Add(forma);
            unitOfWork.SaveChanges();
            return forma;
        }

        /// <summary>
        /// The symbol is trimmed and uppercased for both lookup and creation, so "eur " matches
        /// "EUR". A blank symbol returns the first currency, or null when none exist.
        /// </summary>
        private FakturaData.Waluta GetOrCreateWaluta(string? symbol, IFakturaDBContextUnitOfWork unitOfWork)
        {
            if (string.IsNullOrWhiteSpace(symbol))
                return unitOfWork.Waluty.FirstOrDefault() ?? null!;

            var existing = unitOfWork.Waluty.FirstOrDefault(x => x.Name == symbol.Trim().ToUpperInvariant());
            if (existing != null) return existing;

            var waluta = unitOfWork.Waluty.Create(false);
            waluta.Name = symbol.Trim().ToUpperInvariant();
            // New currencies always get the pl-PL culture, whatever the symbol.
            waluta.CultureInfo = "pl-PL";
            unitOfWork.Waluty.Add(waluta);
            unitOfWork.SaveChanges();
            return waluta;
        }

        /// <summary>
        /// Reads the contractor fields from the first matching alias in each list. A missing name
        /// yields the unknown contractor. An existing row must match both name and tax number
        /// exactly as read, without trimming.
        /// </summary>
        private FakturaData.Kotrahent GetOrCreateManualKotrahent(IFakturaDBContextUnitOfWork unitOfWork, Importing.ManualImportRecord record)
        {
            var name = GetDokumentRecordValue(record, "nazwa", "nazwafirmy", "kontrahent", "firma", "company", "buyer");
            var nip = GetDokumentRecordValue(record, "nip", "vatid", "taxid");
            var city = GetDokumentRecordValue(record, "miasto", "miejscowosc", "city");
            var adress = GetDokumentRecordValue(record, "adres", "address", "ulica");
            var code = GetDokumentRecordValue(record, "kod", "kodpocztowy", "postcode");

            if (string.IsNullOrWhiteSpace(name))
            {
                return GetOrCreateUnknownKotrahent(unitOfWork);
            }

            var existing = unitOfWork.Kotrahenci.FirstOrDefault(x => x.Name == name && x.NIP == nip);
            if (existing != null) return existing;

            var kontrahent = unitOfWork.Kotrahenci.Create(false);
            kontrahent.Name = name.Trim();
            kontrahent.NIP = nip?.Trim();
            kontrahent.City = city?.Trim();
            kontrahent.Adress = adress?.Trim();
            kontrahent.Code = code?.Trim();
            kontrahent.Email = GetDokumentRecordValue(record, "email", "mail");
            kontrahent.Phone = GetDokumentRecordValue(record, "telefon", "tel", "phone");

            // The payment form comes from the record when it is given. Otherwise the default or
            // first form is used.
            var forma = GetOrCreateFormaPlatnosci(GetDokumentRecordValue(record, "sposobzapl", "formaplatnosci", "payment"), unitOfWork);
            if (forma != null) kontrahent.FormaPlatnosciID = forma.FormaPlatnosciID;

            unitOfWork.Kotrahenci.Add(kontrahent);
            unitOfWork.SaveChanges();
            return kontrahent;
        }

        /// <summary>
        /// Reuses goods that match by name or by a non-empty symbol. Otherwise it creates goods
        /// with the default unit and a VAT rate resolved from the record.
        /// </summary>
        private FakturaData.Towar GetOrCreateManualTowar(IFakturaDBContextUnitOfWork unitOfWork, Importing.ManualImportRecord record)
        {
            var name = GetDokumentRecordValue(record, "towar", "nazwa", "pozycja", "item", "produkt", "product");
            var symbol = GetDokumentRecordValue(record, "kod", "symbol", "barcode");

            if (string.IsNullOrWhiteSpace(name))
                name = "Pozycja importowana";

            // The symbol alias list includes "kod", which the contractor lookup also reads as a
            // postal code. The same column can therefore feed both.
            var existing = unitOfWork.Towary.FirstOrDefault(x => x.Name == name || (!string.IsNullOrEmpty(symbol) && x.Symbol == symbol));
            if (existing != null) return existing;

            var towar = unitOfWork.Towary.Create(false);
            towar.Name = name.Trim();
            towar.Symbol = symbol?.Trim();
            towar.isTowar = true;
            towar.TypTowaruEnum = TypTowaruEnum.Towar;

            var jm = unitOfWork.JednostkiMiary.FirstOrDefault(x => x.Domyslna) ?? unitOfWork.JednostkiMiary.FirstOrDefault();
            if (jm != null) towar.JednostkaMiaryID = jm.JednostkaMiaryID;

            var stawkaName = GetDokumentRecordValue(record, "stawkavat", "vat", "vatrate");
            if (string.IsNullOrWhiteSpace(stawkaName)) stawkaName = "23%";
            // "8" looks for "8" or "8%", while "8%" looks for "8%" or "8%%". Either way, a missing
            // rate is created as "8%" with value 8. An unparsable rate falls back to a value of
            // 23.
            var stawka = unitOfWork.StawkiVAT.FirstOrDefault(x => x.Name == stawkaName || x.Name == stawkaName + "%");
            if (stawka == null)
            {
                var wartosc = Importing.ManualImportParsers.ParseDecimal(stawkaName.Replace("%", string.Empty)) ?? 23m;
                stawka = unitOfWork.StawkiVAT.Create(false);
                stawka.Name = stawkaName.Contains("%") ? stawkaName : stawkaName + "%";
                stawka.Wartosc = Convert.ToDouble(wartosc);
                stawka.RodzajStawkiVATID = 1;
                unitOfWork.StawkiVAT.Add(stawka);
                // The new rate is saved here so its ID is set before the goods row references it.
                unitOfWork.SaveChanges();
            }

            towar.StawkaVATID = stawka.StawkaVATID;
            unitOfWork.Towary.Add(towar);
            unitOfWork.SaveChanges();
            return towar;
        }
    }
}
