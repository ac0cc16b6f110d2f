/*
 * Builds KSeF e-invoice XML in the FA(3) structure from a Dokument and its seller (Podatnik) and
 * returns it as a UTF-8 string. GenerateXml first rejects documents whose item VAT rates have no
 * FA(3) total, then picks one of four builders by document type: plain, correction, advance or
 * final. Each builder adds Naglowek, Podmiot1, Podmiot2 and an optional Podmiot3, then fills a Fa
 * element in a fixed order (currency, dates, VAT totals, Adnotacje, RodzajFaktury, descriptions,
 * rows, payment) and serializes it. Shared helpers map rate names, payment forms, NIP country
 * prefixes and procedures, and VatSums collects per-bucket totals. Buyer and payer roles may be
 * looked up in FakturaDBContext, and any failure there is swallowed in favour of defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FakturaData;

namespace Desktop2.Integrations.KSeF
{
    /// <summary>
    /// Stateless static class: the only fields are readonly namespaces and a culture, so every
    /// method depends only on its arguments and, for role lookups, the database.
    /// </summary>
    public static class KSeFXmlGenerator
    {
        /// <summary>
        /// Every element name is built as FA + "Name", so all generated elements land in this
        /// namespace, which the root also declares as the default xmlns.
        /// </summary>
        private static readonly XNamespace FA = "http://crd.gov.pl/wzor/2025/06/25/13775/";
        /// <summary>
        /// Declared on the root element under the xsi prefix; no generated element or attribute
        /// uses it directly.
        /// </summary>
        private static readonly XNamespace XSI = "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// All numbers and dates are formatted with the invariant culture, so 1234.5 is written as
        /// "1234.50" and never as "1234,50" on a Polish locale.
        /// </summary>
        private static readonly CultureInfo INV = CultureInfo.InvariantCulture;

        // ═════════════════ WSPÓLNE HELPERY FORMATU ═════════════════

        private static string Fmt2(decimal v) => v.ToString("0.00", INV);
        /// <summary>
        /// Six fixed decimals for quantities and exchange rates, e.g. 2.5 becomes "2.500000" and
        /// 4.3215 becomes "4.321500".
        /// </summary>
        private static string Fmt6(decimal v) => v.ToString("0.000000", INV);
        /// <summary>
        /// Unit prices get up to four decimals with trailing zeros dropped: 12.50 becomes "12.5",
        /// 12 becomes "12" and 3.14159 is rounded to "3.1416".
        /// </summary>
        private static string FmtCena(decimal v) => v.ToString("0.####", INV);
        /// <summary>
        /// Date only, without time, e.g. a DateTime with any time of day becomes "yyyy-MM-dd".
        /// </summary>
        private static string FmtDate(DateTime d) => d.ToString("yyyy-MM-dd", INV);

        /// <summary>
        /// Used for text elements that must not be empty: null or blank input becomes "-", other
        /// input is trimmed and then cut to maxLen, so "  ABC " with maxLen 2 gives "AB".
        /// </summary>
        private static string TruncNonEmpty(string value, int maxLen)
        {
            string s = (value ?? "").Trim();
            if (s.Length == 0) s = "-";
            if (s.Length > maxLen) s = s.Substring(0, maxLen);
            return s;
        }

        /// <summary>
        /// Dodaje do wiersza FA element PKWiU i/lub CN wyciągnięty z karty towaru.
        /// Oba elementy są typu xs:string (maxLength 50).
        /// </summary>
        private static void DodajPkwiuCn(XElement wiersz, Towar towar)
        {
            // Without a product card neither PKWiU nor CN is written for the row.
            if (towar == null) return;

            string pkwiu = null;
            string cn = null;

            // PKWiU może być zapisane jako "PKWiU/CN" w jednym polu:
            // wtedy pierwszy segment = PKWiU, drugi = CN.
            if (!string.IsNullOrWhiteSpace(towar.PKWiU))
            {
                // A combined value such as "10.71.11/1905" splits into PKWiU "10.71.11" and CN
                // "1905"; "/1905" yields only a CN, and any segment after the second is ignored.
                string[] czesci = towar.PKWiU.Split('/');
                if (czesci.Length >= 1 && !string.IsNullOrWhiteSpace(czesci[0]))
                    pkwiu = czesci[0].Trim();
                if (czesci.Length >= 2 && !string.IsNullOrWhiteSpace(czesci[1]))
                    cn = czesci[1].Trim();
            }

            // Jawne pole CN nadpisuje drugi segment.
            if (!string.IsNullOrWhiteSpace(towar.CN))
                cn = towar.CN.Trim();

            // Both codes are cut to their 50-character limit; a code that is only whitespace after
            // trimming is not written.
            if (!string.IsNullOrWhiteSpace(pkwiu))
                wiersz.Add(new XElement(FA + "PKWiU", pkwiu.Length > 50 ? pkwiu.Substring(0, 50) : pkwiu));
            if (!string.IsNullOrWhiteSpace(cn))
                wiersz.Add(new XElement(FA + "CN", cn.Length > 50 ? cn.Substring(0, 50) : cn));
        }

        /// <summary>
        /// Removes spaces, hyphens and every "PL" substring (case-sensitive, anywhere in the
        /// string), so "PL 123-456-78-90" becomes "1234567890"; null or blank input returns an
        /// empty string.
        /// </summary>
        private static string CleanNip(string nip)
        {
            if (string.IsNullOrWhiteSpace(nip)) return "";
            return nip.Replace(" ", "").Replace("-", "").Replace("PL", "");
        }

        /// <summary>
        /// Zwraca prefiks kraju (2-literowy kod ISO) z NIP, np.
        ///   "DE1234567890" -> "DE",
        ///   "FR12345678901" -> "FR",
        ///   "PL1234567890" -> "PL",
        ///   "1234567890" -> "PL" (domyślnie gdy brak prefiksu).
        /// </summary>
        internal static string GetNipCountryPrefix(string nip)
        {
            // Missing NIP is treated as Polish; the value is trimmed, upper-cased and stripped of
            // spaces before the prefix is read.
            if (string.IsNullOrWhiteSpace(nip)) return "PL";
            nip = nip.Trim().ToUpperInvariant().Replace(" ", "");
            if (nip.Length >= 2)
            {
                string prefix = nip.Substring(0, 2);
                // Two leading digits mean there is no country prefix, so the default "PL" applies;
                // otherwise the first two characters are returned as they are, e.g. "de123" gives
                // "DE".
                if (char.IsDigit(prefix[0]) && char.IsDigit(prefix[1]))
                    return "PL"; // Bez prefiksu = Polska
                return prefix;
            }
            // A single-character NIP also falls back to "PL".
            return "PL";
        }

        /// <summary>
        /// Case-insensitive membership test; both "GR" and "EL" count as Greece, "XI" is included,
        /// and null input is compared as an empty string and so returns false.
        /// </summary>
        private static bool IsEuCountry(string code) => new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "EL",
            "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI",
            "ES", "SE", "XI" // XI  Irlandia Północna
        }.Contains(code?.Trim()?.ToUpperInvariant() ?? "");

        // KSeF/FA (UE) uzywa "EL" dla Grecji (KodUE), a ISO-3166 uzywa "GR".
        // Mapujemy GR -> EL tylko w warstwie XML.
        private static string ToKodUE(string code) =>
            string.Equals(code, "GR", StringComparison.OrdinalIgnoreCase) ? "EL" : code;

        // Konwersja z powrotem EL -> GR dla pelnego KodKraju w bloku Adres.
        private static string ToKodKrajuISO(string code) =>
            string.Equals(code, "EL", StringComparison.OrdinalIgnoreCase) ? "GR" : code;

        /// <summary>
        /// Sprawdza czy NIP to polski NIP (10 cyfr, z opcjonalnym prefiksem PL lub bez).
        /// </summary>
        internal static bool IsPolishNip(string nip)
        {
            // Null or blank input is never Polish.
            if (string.IsNullOrWhiteSpace(nip)) return false;
            nip = nip.Trim().Replace(" ", "").Replace("-", "");
            // Any value starting with "PL" counts as Polish regardless of what follows or how long
            // it is.
            if (nip.StartsWith("PL", StringComparison.OrdinalIgnoreCase)) return true;
            // Without a prefix only exactly ten digits qualify after spaces and hyphens are
            // removed: "123-456-78-90" gives true, "12345" gives false.
            if (nip.Length == 10 && nip.All(char.IsDigit)) return true;
            return false;
        }

        /// <summary>
        /// Intra-EU supply is recognised either by the FWDT document type or by a settlement-method
        /// name containing "TT_D" in any letter case.
        /// </summary>
        private static bool IsWDT(Dokument dok)
        {
            if (dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWDT) return true;
            string s = dok.SposobRozliczenia?.Name ?? "";
            return s.IndexOf("TT_D", StringComparison.OrdinalIgnoreCase) >= 0;
        }
        private static bool IsExport(Dokument dok)
        {
            // Export is decided by document type only; a document without a type is not an export.
            if (dok.TypDokumentu == null) return false;
            var typ = dok.TypDokumentu.TypyDokumentowEnum;
            return typ == TypyDokumentowEnum.Feksportowa;
        }
        private static bool IsOSS(Dokument dok)
        {
            // Any settlement-method name containing "oss" or "wsto" in any letter case switches
            // the document to OSS handling, which changes row rates to P_12_XII and puts all
            // totals in bucket 5.
            string s = (dok.SposobRozliczenia?.Name ?? "").ToLowerInvariant();
            return s.Contains("oss") || s.Contains("wsto");
        }
        /// <summary>
        /// These three predicates return false when the document has no type.
        /// </summary>
        private static bool IsCorrection(Dokument dok) => dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta;
        private static bool IsAdvance(Dokument dok) => dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa;
        private static bool IsFinal(Dokument dok) => dok.TypDokumentu != null && dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fkoncowa;

        // ═════════════════ MAPOWANIE STAWEK VAT (FA3) ═════════════════

        /// <summary>
        /// Mapuje nazwę stawki VAT z FakturaVAT na kod FA3.
        /// </summary>
        /// <param name="vatName">Nazwa stawki z faktury (np. "23%", "0kr.", "zw", "oo")</param>
        /// <param name="buyerNip">NIP kupującego (do rozróżnienia 0 KR/WDT/EX i np I/II)</param>
        /// <param name="isWdt">Czy to faktura WDT (z flagi/typu)</param>
        /// <param name="isExport">Czy to eksport</param>
        /// <returns>Kod FA3 dla P_12, lub null jeśli stawka nieobsługiwana</returns>
        public static string MapVatRateToKSeF(string vatName, string buyerNip, bool isWdt, bool isExport)
        {
            // A missing rate name is treated as 23%.
            if (string.IsNullOrWhiteSpace(vatName)) return "23"; // domyślnie 23%

            // Normalises by lower-casing and removing every "%" and "." while keeping inner
            // spaces, so "23%" becomes "23", "0kr." becomes "0kr" and "zw." becomes "zw".
            string s = vatName.Trim().ToLowerInvariant().Replace("%", "").Replace(".", "").Trim();

            // Bezpośrednie kody stawek podatkowych (liczby)
            switch (s)
            {
                // Plain numeric rates are passed through as the FA(3) code itself, e.g. "8%"
                // becomes "8".
                case "23": case "22": case "3":
                case "4": case "5": case "7":
                case "8":
                    return s;

                // Stawki 0% z jawnym oznaczeniem
                case "0kr": return "0 KR";
                case "0wdt": return "0 WDT";
                case "0ex": return "0 EX";
                // Stawka 0% bez oznaczenia - rozstrzygana z typu dokumentu i NIP
                case "0":
                    {
                    // An unmarked 0% is resolved in order: export wins over intra-EU supply, then
                    // the buyer NIP decides.
                    if (isExport) return "0 EX";
                    if (isWdt) return "0 WDT";

                    // Fallback: sprawdź NIP kontrahenta
                    string prefix = GetNipCountryPrefix(buyerNip);
                    // Example: "DE123456789" with both flags false has prefix "DE", an EU country
                    // other than Poland, so the result is "0 WDT".
                    if (IsEuCountry(prefix) && !prefix.Equals("PL", StringComparison.OrdinalIgnoreCase))
                        return "0 WDT";
                    // Example: "1234567890" is a Polish NIP and gives "0 KR"; a null NIP reaches
                    // neither branch, because its prefix defaults to PL and it is not a Polish
                    // NIP, so it ends as "0 EX".
                    if (IsPolishNip(buyerNip))
                        return "0 KR";

                    return "0 EX";
                }
                case "zw": return "zw";
                // Reverse-charge spellings all map to "oo".
                case "oo": case "o.o": case "odb*": case "o.o.": case "odwrotne": return "oo";
                case "np i": return "np I";
                case "np ii": return "np II";
                case "np":
                    // An unmarked "np" uses the NIP prefix: no prefix, a "PL" prefix or no NIP
                    // gives "np I", and any other prefix gives "np II".
                    return GetNipCountryPrefix(buyerNip) == "PL" ? "np I" : "np II";

                default:
                    // Null marks a rate with no FA(3) code; SprawdzStawkiDlaKSeF relies on this to
                    // block sending.
                    return null; // Nieobsługiwana stawka - nie wysyłać do KSeF
            }
        }

        /// <summary>
        /// Czy stawka VAT w ogóle występuje w schemacie FA(3) jako suma P_13_x/P_14_x.
        /// 11%, 6%, 9% i inne nie mają odpowiednika.
        /// </summary>
        internal static bool MaAgregatWFa3(string vatName)
        {
            // Only trailing dots are trimmed here, unlike MapVatRateToKSeF, so "o.o." becomes
            // "o.o" and "zw." becomes "zw". The accepted names are the ones AccumulateVat can
            // place into a P_13_x bucket.
            string s = (vatName ?? "").Trim().ToLowerInvariant().Replace("%", "").TrimEnd('.');
            switch (s)
            {
                // "3" is absent here, so a "3%" rate is reported as not allowed even though
                // MapVatRateToKSeF returns "3" for it.
                case "23": case "22": case "oo": case "zw": case "np": case "odb*": case "0wdt":
                case "np i": case "o.o": case "0kr": case "0ex": case "odwrotne":
                case "np ii": case "0": case "4": case "5": case "7": case "8":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Zwraca listę nazw stawek VAT z pozycji dokumentu, które nie są dozwolone w FA3.
        /// Puste = wszystkie stawki się mapują i można wysyłać.
        /// </summary>
        public static List<string> SprawdzStawkiDlaKSeF(Dokument dok)
        {
            var niedozwolone = new List<string>();
            // A missing document or item list produces an empty list, which callers read as "all
            // rates are allowed".
            if (dok?.PozycjeDokumentu == null) return niedozwolone;
            // OSS/WSTO_EE rows carry numeric foreign rates in P_12_XII, so no FA(3) code is needed.
            if (IsOSS(dok)) return niedozwolone;

            // Duplicates are reported once, in the order the rate names first appear on the items.
            foreach (var p in dok.PozycjeDokumentu)
            {
                // Items without a rate name are skipped here; the row builders later treat them as
                // 23%.
                string nazwa = p.StawkaNazwaZFaktury();
                if (string.IsNullOrWhiteSpace(nazwa)) continue;
                // Walidacja bez NIP nabywcy - chodzi o stawki bez odpowiednika w FA(3) (np. 6%/9%/11%).
                string kod = MapVatRateToKSeF(nazwa, null, false, false);
                // Both checks are needed: "6%" fails the mapping, while "3%" maps but has no total
                // bucket.
                if (kod == null || !MaAgregatWFa3(nazwa))
                {
                    if (!niedozwolone.Contains(nazwa)) niedozwolone.Add(nazwa);
                }
            }
            return niedozwolone;
        }

        /// <summary>
        /// Formatuje stawkę VAT jako liczbę dla OSS/WSTO_EE.
        /// </summary>
        private static string FormatVatRateForOSS(string vatName)
        {
            // Produces the numeric rate text used in P_12_XII: "19%" becomes "19.00", "7,7"
            // becomes "7.70" after the comma is swapped for a dot, and blank or unparseable text
            // becomes "0.00".
            if (string.IsNullOrWhiteSpace(vatName)) return "0.00";
            string s = vatName.Trim().Replace("%", "").Replace(',', '.').Trim();
            if (decimal.TryParse(s, NumberStyles.Any, INV, out decimal result))
                return result.ToString("0.00", INV);
            // Second attempt with Polish number rules when the invariant parse fails.
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.GetCultureInfo("pl-PL"), out result))
                return result.ToString("0.00", INV);
            return "0.00";
        }

        // ═════════════════ MAPOWANIE FORMY PŁATNOŚCI ═════════════════

        /// <summary>
        /// Mapuje nazwę formy płatności na kod FA3.
        /// Rozpoznaje formę po fragmencie nazwy.
        /// </summary>
        public static string MapPaymentFormToKSeF(string forma)
        {
            // Missing form defaults to code 6.
            if (string.IsNullOrWhiteSpace(forma)) return "6";
            // Matching is by substring, and the first match wins, so "karta kredytowa" gives "2"
            // because "kart" is checked before "kredyt"; "gotówka" gives "1" and unrecognised
            // names give "6".
            string s = forma.ToLowerInvariant();
            if (s.Contains("kart")) return "2";
            if (s.Contains("bon")) return "3";
            if (s.Contains("czek")) return "4";
            if (s.Contains("kredyt")) return "5";
            if (s.Contains("przelew") || s.Contains("online")) return "6";
            if (s.Contains("mobil")) return "7";
            if (s.Contains("got")) return "1";
            return "6";
        }

        // ═════════════════ PODMIOTY ═════════════════

        public static XElement GeneratePodmiot1(Podatnik p)
        {
            // A null Podatnik also reaches this throw, because CleanNip returns an empty string
            // for a null NIP.
            if (string.IsNullOrWhiteSpace(CleanNip(p?.NIP)))
                throw new InvalidOperationException("Brak NIP sprzedawcy (Dane podatnika) - nie mozna wygenerowac faktury KSeF.");

            // The seller name falls back to "-" when empty and is cut at 512 characters.
            var daneId = new XElement(FA + "DaneIdentyfikacyjne",
                new XElement(FA + "NIP", CleanNip(p.NIP)),
                new XElement(FA + "Nazwa", TruncNonEmpty(p.Name, 512)));

            // The seller country is always written as PL.
            var adres = new XElement(FA + "Adres",
                new XElement(FA + "KodKraju", "PL"),
                new XElement(FA + "AdresL1", TruncNonEmpty(p.Adress, 512)));
            // Postal code and city are joined with a space, e.g. "00-001 Warszawa"; when both are
            // missing the trimmed result is empty and AdresL2 is omitted.
            string adresL2 = (p.Code + " " + p.City).Trim();
            if (!string.IsNullOrEmpty(adresL2)) adres.Add(new XElement(FA + "AdresL2", adresL2));

            var podmiot = new XElement(FA + "Podmiot1", daneId, adres);
            // The contact block is written only when the seller has an e-mail address.
            if (!string.IsNullOrWhiteSpace(p.Email))
                podmiot.Add(new XElement(FA + "DaneKontaktowe", new XElement(FA + "Email", p.Email)));
            return podmiot;
        }

        /// <summary>
        /// Returns null when there is no buyer at all; callers pass the result straight to
        /// XElement.Add, which ignores null content.
        /// </summary>
        public static XElement GeneratePodmiot2(Dokument dok)
        {
            if (dok == null) return null;
            if (dok.Kotrahent == null && string.IsNullOrEmpty(dok.NazwaNabywcy)) return null;

            // Spaces are removed so that the prefix and Polish-NIP checks see compact text.
            string nipKup = dok.NIPNabywcyZFaktury().Trim().Replace(" ", "");
            string countryPrefix = GetNipCountryPrefix(nipKup);

            // Transakcje z polskim NIP (bez prefiksu lub z prefiksem "PL") są krajowe.
            bool nipWyglądaPolski = IsPolishNip(nipKup);

            // Brak NIP - traktuj jako PL
            bool brakNipPl = string.IsNullOrWhiteSpace(nipKup);
            // A Polish-looking or missing NIP forces the PL branch, even when the raw text starts
            // with "PL".
            if (nipWyglądaPolski || brakNipPl) countryPrefix = "PL";

            var daneId = new XElement(FA + "DaneIdentyfikacyjne");
            // Identification is chosen in order: Polish gives NIP, an EU prefix gives KodUE plus
            // NrVatUE, any other non-empty value gives NrID, and an empty value gives BrakID=1.
            if (!string.IsNullOrEmpty(nipKup) && countryPrefix == "PL")
            {
                daneId.Add(new XElement(FA + "NIP", CleanNip(nipKup)));
            }
            else if (!string.IsNullOrEmpty(nipKup) && IsEuCountry(countryPrefix) && countryPrefix != "PL")
            {
                // Every occurrence of the prefix is removed, not only the leading one;
                // "DE123456789" gives NrVatUE "123456789".
                string nrVatUE = nipKup.Replace(countryPrefix, "").Replace("-", "").Replace(" ", "");
                // A Greek buyer entered as "GR…" is written with KodUE "EL".
                daneId.Add(new XElement(FA + "KodUE", ToKodUE(countryPrefix)));
                daneId.Add(new XElement(FA + "NrVatUE", nrVatUE));
            }
            else if (!string.IsNullOrEmpty(nipKup))
            {
                // Example: "US-987 65" becomes NrID "US98765", because CleanNip keeps the non-PL
                // letters.
                daneId.Add(new XElement(FA + "NrID", CleanNip(nipKup)));
            }
            else
            {
                daneId.Add(new XElement(FA + "BrakID", "1"));
            }

            // Nazwa nabywcy - pomijana, gdy pusta.
            string nazwaKup = (dok.NazwaNabywcyZFaktury() ?? "").Trim();
            // Nazwa is omitted rather than defaulted when the buyer name is empty.
            if (!string.IsNullOrEmpty(nazwaKup))
                daneId.Add(new XElement(FA + "Nazwa", nazwaKup));

            var p = new XElement(FA + "Podmiot2", daneId);
            // Blok Adres tylko, gdy dokument ma adres nabywcy.
            string addr = (dok.AdresNabywcyZFaktury() ?? "").Trim();
            // KodKraju comes from the NIP prefix resolved above, so a buyer without a NIP gets
            // "PL", and a non-EU NIP contributes its raw first two characters.
            if (!string.IsNullOrEmpty(addr))
            {
                // W schemacie KodKraju musi byc ISO (GR), nie KodUE (EL)
                var adres = new XElement(FA + "Adres",
                    new XElement(FA + "KodKraju", ToKodKrajuISO(countryPrefix)),
                    new XElement(FA + "AdresL1", addr));
                // Same code-plus-city joining as for the seller; AdresL2 is skipped when both
                // parts are empty.
                string adresL2 = (dok.KodNabywcyZFaktury() + " " + dok.MiejscowoscNabywcyZFaktury()).Trim();
                if (!string.IsNullOrEmpty(adresL2))
                    adres.Add(new XElement(FA + "AdresL2", adresL2));
                p.Add(adres);
            }

            // JST i GV (1 = Tak, 2 = Nie) z flag karty kontrahenta.
            var karta = ResolveKartaNabywcy(dok);
            // The card may be null when no contractor is attached and none matches by NIP, which
            // leaves JST as 2.
            bool dokCzyJst = karta?.CzyJST ?? false;
            // GV is 1 only when the buyer card has RolaKSeF 10.
            bool dokRolaPodmiot3 = (karta != null) && (karta.RolaKSeF == 10);

            // Jeśli karta nie ma CzyJST, a płatnik ma rolę 8 (JST) - nabywca też traktowany jako JST.
            if (!dokCzyJst && !string.IsNullOrWhiteSpace(dok.NIPPlatnika) && !string.IsNullOrWhiteSpace(dok.NazwaPlatnika))
            {
                // This triggers a second database lookup, so a payer card with role 8 (or with the
                // JST flag and no role) marks the buyer as JST.
                if (ResolveRolaPodmiot3(dok) == "8")
                    dokCzyJst = true;
            }

            // FA(3) encodes these flags as 1 for yes and 2 for no.
            p.Add(new XElement(FA + "JST", dokCzyJst ? "1" : "2"));
            p.Add(new XElement(FA + "GV", dokRolaPodmiot3 ? "1" : "2"));

            return p;
        }

        /// <summary>
        /// Rozwiązuje Kontrahenta dla nabywcy: najpierw dok.Kotrahent, potem wyszukanie w bazie po NIP.
        /// </summary>
        private static Kotrahent ResolveKartaNabywcy(Dokument dok)
        {
            // Any exception, for example an unreachable database, yields null, so Podmiot2 falls
            // back to JST=2 and GV=2.
            try
            {
                if (dok.Kotrahent != null) return dok.Kotrahent;

                // Uses the stored NIPNabywcy digits only, so "PL 123-456-78-90" becomes
                // "1234567890".
                string nipDigits = new string((dok.NIPNabywcy ?? "").Where(char.IsDigit).ToArray());
                if (nipDigits.Length == 0) return null;

                // A new context is created for the lookup and disposed when the method returns.
                using var ctx = new FakturaDBContext();
                // All contractors with a NIP are loaded into memory and compared by digits only,
                // so differences in formatting still match; the first match in enumeration order
                // wins.
                var candidates = ctx.Kotrahenci
                    .Where(k => k.NIP != null && k.NIP != "")
                    .ToList()
                    .Where(k => new string(k.NIP.Where(char.IsDigit).ToArray()) == nipDigits);
                return candidates.FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Both payer name and payer NIP are required; otherwise null is returned and the builders
        /// skip Podmiot3.
        /// </summary>
        public static XElement GeneratePodmiot3(Dokument d)
        {
            if (string.IsNullOrWhiteSpace(d.NazwaPlatnika) || string.IsNullOrWhiteSpace(d.NIPPlatnika)) return null;

            // FA(3): blok Podmiot3 bez adresu i bez DaneKontaktowe - tylko DaneIdentyfikacyjne i Rola.
            string nip = (d.NIPPlatnika ?? "").Replace("PL", "").Replace(" ", "").Trim();
            // After "PL" and spaces are removed, exactly 16 characters with a hyphen at index 10,
            // such as "1234567890-ABCDE", are treated as an internal identifier (IDWew).
            bool platnikNieJestEu = nip.Length == 16 && nip.IndexOf('-') == 10;

            // FA(3): NIP (10 cyfr) albo IDWew (16 znaków, myślnik po NIP).
            var daneId = new XElement(FA + "DaneIdentyfikacyjne");
            if (platnikNieJestEu)
            {
                daneId.Add(new XElement(FA + "IDWew", nip));
            }
            else
            {
                // Otherwise hyphens are removed and the result is written as NIP, e.g.
                // "123-456-78-90" becomes "1234567890".
                daneId.Add(new XElement(FA + "NIP", nip.Replace("-", "")));
            }
            daneId.Add(new XElement(FA + "Nazwa", d.NazwaPlatnika));

            // The role comes from the contractor card, with "6" as the fallback.
            string rola = ResolveRolaPodmiot3(d);
            // Dla IDWew rola inna niż 8 zamieniana na 2.
            if (platnikNieJestEu && rola != "8") rola = "2";

            return new XElement(FA + "Podmiot3",
                daneId,
                new XElement(FA + "Rola", rola));
        }

        /// <summary>
        /// Wyznacza RolaKSeF dla Podmiot3 - najpierw z bazy Kotrahent (po nazwie i adresie, potem po NIP), potem fallback.
        /// </summary>
        private static string ResolveRolaPodmiot3(Dokument d)
        {
            // Rola z karty 1-11 wprost; karta JST bez roli -> 8; w pozostałych przypadkach 6.
            try
            {
                // Lookup order: exact name and address match first, then NIP digits.
                string nazwa = (d.NazwaPlatnika ?? "").Trim();
                string adres = (d.AdresPlatnika ?? "").Trim();
                string nipDigits = new string((d.NIPPlatnika ?? "").Where(char.IsDigit).ToArray());
                // Only the first ten digits are compared, so "PL1234567890123" searches for
                // "1234567890".
                if (nipDigits.Length > 10) nipDigits = nipDigits.Substring(0, 10);

                using var ctx = new FakturaDBContext();
                Kotrahent karta = null;
                if (nazwa.Length > 0)
                    karta = ctx.Kotrahenci.FirstOrDefault(k => k.Name == nazwa && k.Adress == adres);
                if (karta == null && nipDigits.Length > 0)
                    karta = ctx.Kotrahenci
                        .Where(k => k.NIP != null && k.NIP != "")
                        .ToList()
                        .FirstOrDefault(k => new string(k.NIP.Where(char.IsDigit).ToArray()) == nipDigits);

                if (karta != null)
                {
                    int r = karta.RolaKSeF;
                    // A card role from 1 to 11 is returned as text, e.g. 10 becomes "10"; 0 or
                    // out-of-range roles fall through to the JST check.
                    if (r >= 1 && r <= 11) return r.ToString(INV);
                    if (karta.CzyJST) return "8";
                }
            }
            catch { }
            // Reached when there is no card, the card has neither a valid role nor the JST flag,
            // or any exception occurs.
            return "6";
        }

        // ═════════════════ ADNOTACJE ═════════════════

        public static XElement GenerateAdnotacje(Dokument d)
        {
            // Settlement-method and document-type names are lower-cased once, so every phrase test
            // below ignores letter case.
            string m = (d.SposobRozliczenia?.Name ?? "").ToLowerInvariant();
            string t = (d.TypDokumentu?.Name ?? "").ToLowerInvariant();

            // Each annotation is "1" when the document flag is set or the settlement name contains
            // the phrase, and "2" otherwise.
            string p16 = (d.OznMP || m.Contains("metoda kasowa")) ? "1" : "2";
            string p17 = (d.OznSamofakturowanie || m.Contains("samofakturowanie")) ? "1" : "2";
            // Reverse charge follows either of two flags or either of two phrases.
            string p18 = (d.OznOdwrotneObciazenie || d.OznPodatekRozliczaNabywca || m.Contains("odwrotne") || m.Contains("rozlicza nabywca")) ? "1" : "2";
            string p18a = (d.SplitPayment || m.Contains("podzielonej")) ? "1" : "2";

            // Always returns an element, either with an exemption basis or with P_19N.
            var zwol = GenerateZwolnienie(d);

            // The new-means-of-transport annotation is always written as not applicable (P_22N=1).
            var noweSrodkiTransportu = new XElement(FA + "NoweSrodkiTransportu", new XElement(FA + "P_22N", "1"));

            string p23 = d.OznP_23 ? "1" : "2";

            var adnotacje = new XElement(FA + "Adnotacje",
                new XElement(FA + "P_16", p16),
                new XElement(FA + "P_17", p17),
                new XElement(FA + "P_18", p18),
                new XElement(FA + "P_18A", p18a),
                zwol,
                noweSrodkiTransportu,
                new XElement(FA + "P_23", p23));

            // Procedura marży
            bool isMarket = (m.Contains("mar") || t.Contains("mar") || d.OznMarza || d.OznMR_UZ);
            // Margin scheme applies when the flags are set or when the settlement or type name
            // contains "mar".
            var pmarzy = new XElement(FA + "PMarzy");
            if (isMarket)
            {
                // The subtype is searched in the settlement name together with the description
                // (Opis).
                string mLower = m + " " + (d.Opis ?? "").ToLowerInvariant();
                pmarzy.Add(new XElement(FA + "P_PMarzy", "1"));
                // The first match wins: OznMarza or "biur" gives P_PMarzy_2, then "sztuk", then
                // "antyk", and anything else gives P_PMarzy_3_1.
                if (d.OznMarza || mLower.Contains("biur"))
                    pmarzy.Add(new XElement(FA + "P_PMarzy_2", "1"));
                else if (mLower.Contains("sztuk"))
                    pmarzy.Add(new XElement(FA + "P_PMarzy_3_2", "1"));
                else if (mLower.Contains("antyk"))
                    pmarzy.Add(new XElement(FA + "P_PMarzy_3_3", "1"));
                else
                    pmarzy.Add(new XElement(FA + "P_PMarzy_3_1", "1"));
            }
            else
            {
                // Documents outside the margin scheme still get a PMarzy element, containing
                // P_PMarzyN=1.
                pmarzy.Add(new XElement(FA + "P_PMarzyN", "1"));
            }
            adnotacje.Add(pmarzy);

            return adnotacje;
        }

        /// <summary>
        /// The exemption basis is chosen in priority order: the basis stored on the document, then
        /// a phrase in the description, then any exempt item, and otherwise no exemption.
        /// </summary>
        private static XElement GenerateZwolnienie(Dokument d)
        {
            // Podstawa zwolnienia zapisana na dokumencie ma pierwszeństwo.
            var def = Desktop2.Exporting.ProceduryJpkHelper.ZnajdzPodstawe(d.PodstawaZwolnienia);
            // The helper's result supplies both the element name (def.Element) and its text
            // (def.Tresc), written next to P_19=1.
            if (def != null)
            {
                return new XElement(FA + "Zwolnienie",
                    new XElement(FA + "P_19", "1"),
                    new XElement(FA + def.Element, def.Tresc));
            }

            string tekstDok = d.Opis ?? "";
            // A description containing this phrase, in any letter case, selects the art. 113
            // basis.
            if (tekstDok.IndexOf("Faktura podatnika zwolnionego z VAT", StringComparison.OrdinalIgnoreCase) >= 0)
                return new XElement(FA + "Zwolnienie",
                    new XElement(FA + "P_19", "1"),
                    new XElement(FA + "P_19A", "art. 113 ust. 1 i 9 ustawy o VAT"));

            var pozycje = d.PozycjeDokumentu;
            if (pozycje != null && pozycje.Any(p =>
                {
                    string snapNazwa = (p.StawkaNazwaZFaktury() ?? "").Trim();
                    // The check is case-sensitive on the trimmed rate name: "zw" or text starting
                    // with "zw." counts, but "ZW" does not.
                    return snapNazwa == "zw" || snapNazwa.StartsWith("zw.");
                }))
            {
                return new XElement(FA + "Zwolnienie",
                    new XElement(FA + "P_19", "1"),
                    new XElement(FA + "P_19A", "art. 43 ust. 1 ustawy o VAT"));
            }

            return new XElement(FA + "Zwolnienie", new XElement(FA + "P_19N", "1"));
        }


        // ═════════════════ PŁATNOŚĆ ═════════════════

        public static XElement GeneratePlatnosc(Dokument d)
        {
            // Payment form name, with an empty name mapped to the default code.
            string formaKod = MapPaymentFormToKSeF(d.FormaPlatnosci?.Name ?? "");
            if (string.IsNullOrEmpty(formaKod)) return null; // brak formy = brak sekcji

            var pl = new XElement(FA + "Platnosc");

            // Full payment needs a positive paid amount and nothing outstanding; its date falls
            // back to the issue date.
            if (d.Zaplacono > 0 && d.Pozostalo <= 0)
            {
                // Pełna zapłata
                pl.Add(new XElement(FA + "Zaplacono", "1"));
                pl.Add(new XElement(FA + "DataZaplaty", FmtDate(d.DataZaplaty ?? d.DataWystawienia)));
            }
            else if (d.Zaplacono > 0 && d.Pozostalo > 0)
            {
                // Płatność częściowa - ZnacznikZaplatyCzesciowej + ZaplataCzesciowa
                pl.Add(new XElement(FA + "ZnacznikZaplatyCzesciowej", "1"));
                // For partial payment the paid amount is written with two decimals, and a missing
                // payment date falls back to the current time. When nothing is paid, neither block
                // is written.
                pl.Add(new XElement(FA + "ZaplataCzesciowa",
                    new XElement(FA + "KwotaZaplatyCzesciowej", Fmt2(d.Zaplacono)),
                    new XElement(FA + "DataZaplatyCzesciowej", FmtDate(d.DataZaplaty ?? DateTime.Now))));
            }

            // TerminPlatnosci/Termin - z terminu zapłaty; bez niego data zakończenia albo data wystawienia + 14 dni.
            DateTime termin;
            // With a positive day count the due date is the issue date plus that many days, e.g.
            // IloscDni 30 gives DataWystawienia + 30 days.
            if (d.TerminZaplaty != null && d.TerminZaplaty.IloscDni > 0)
                termin = d.DataWystawienia.AddDays(d.TerminZaplaty.IloscDni);
            else
                termin = d.DataZakonczenia ?? d.DataWystawienia.AddDays(14);
            pl.Add(new XElement(FA + "TerminPlatnosci",
                new XElement(FA + "Termin", FmtDate(termin))));

            // FormaPlatnosci - kod FA(3): 1 gotówka, 2 karta, 3 bon, 4 czek, 5 kredyt, 6 przelew, 7 mobilna
            pl.Add(new XElement(FA + "FormaPlatnosci", formaKod));

            // RachunekBankowy - numer w formacie KSeF, opcjonalnie SWIFT, nazwa banku i opis rachunku.
            string nrRB = FakturaData.KontoBankoweFormat.NrbDoKSeF(d.NumerKontaZFaktury());
            // The bank account block is written only when the number converts to a non-empty KSeF
            // form.
            if (!string.IsNullOrEmpty(nrRB))
            {
                var rb = new XElement(FA + "RachunekBankowy",
                    new XElement(FA + "NrRB", nrRB));
                string swift = d.SwiftZFaktury();
                if (!string.IsNullOrWhiteSpace(swift))
                    rb.Add(new XElement(FA + "SWIFT", swift.Replace(" ", "")));
                string nazwaBanku = d.NazwaBankuZFaktury();
                if (!string.IsNullOrWhiteSpace(nazwaBanku))
                    rb.Add(new XElement(FA + "NazwaBanku", TruncNonEmpty(nazwaBanku, 256)));

                // The description is built from the account currency, " rachunek VAT" when
                // KontoVAT is set, and KontoOpis: "EUR" with KontoVAT becomes "EUR rachunek VAT".
                // It is then cut at 256 characters.
                string opisRachunku = d.WalutaKontaZFaktury();
                if (d.KontoVAT) opisRachunku = (opisRachunku + " rachunek VAT").Trim();
                if (!string.IsNullOrWhiteSpace(d.KontoOpis))
                    opisRachunku = (opisRachunku + " " + d.KontoOpis).Trim();
                if (!string.IsNullOrWhiteSpace(opisRachunku))
                    rb.Add(new XElement(FA + "OpisRachunku", TruncNonEmpty(opisRachunku, 256)));

                pl.Add(rb);
            }

            return pl;
        }

        /// <summary>
        /// Generuje wiersze FaWiersz dla pozycji dokumentu.
        /// </summary>
        /// <param name="pozycje">Pozycje do wysłania (nowe lub oryginał dla korekty)</param>
        /// <param name="dok">Dokument do określenia stawki i typu</param>
        /// <param name="startNr">Numer startowy wierszy</param>
        /// <param name="stanPrzed">true = wiersz oryginału, false = nowy/ korygowany</param>
        public static List<XElement> GenerateFaWiersze(ICollection<PozycjaDokumentu> pozycje, Dokument dok, int startNr = 1, bool stanPrzed = false)
        {
            // A null item list yields no rows.
            var wiersze = new List<XElement>();
            if (pozycje == null) return wiersze;

            // A rate of 0 means PLN or no conversion, and then no row gets KursWaluty.
            decimal kurs = GetKursWaluty(dok);
            // Numbering continues from startNr, so correction rows added after the StanPrzed rows
            // keep unique NrWierszaFa values.
            int nr = startNr;

            // Określ typ dokumentu i NIP nabywcy do mapowania stawek
            bool isWdt = IsWDT(dok);
            bool isExport = IsExport(dok);
            bool isOss = IsOSS(dok);
            string nipKup = dok.NIPNabywcyZFaktury();

            foreach (var p in pozycje)
            {
                var row = new XElement(FA + "FaWiersz");

                row.Add(new XElement(FA + "NrWierszaFa", nr.ToString()));
                // Item names fall back to "-" and are cut at 512 characters.
                row.Add(new XElement(FA + "P_7", TruncNonEmpty(p.NazwaPozycji, 512)));

                // PKWiU i/lub CN na wierszu faktury.
                DodajPkwiuCn(row, p.Towar);

                string jmKSeF = p.JmZFaktury();
                if (!string.IsNullOrWhiteSpace(jmKSeF))
                    row.Add(new XElement(FA + "P_8A", jmKSeF));
                // Quantity always has six decimals, e.g. 3 becomes "3.000000".
                row.Add(new XElement(FA + "P_8B", Fmt6(p.Ilosc)));

                // Net-priced documents write net price and value (P_9A/P_11); any other sales mode
                // writes gross price and value (P_9B/P_11A).
                if (dok.SposobSprzedazy == SposobSprzedazy.netto)
                {
                    row.Add(new XElement(FA + "P_9A", FmtCena(p.CenaNetto)));
                    // The discount amount is price × quantity × Rabat/100: 100.00 × 3 at 10% gives
                    // P_10 "30.00".
                    if (p.Rabat > 0)
                        row.Add(new XElement(FA + "P_10", Fmt2(p.CenaNetto * p.Ilosc * ((decimal)p.Rabat / 100))));
                    row.Add(new XElement(FA + "P_11", Fmt2(p.WartoscNetto)));
                }
                else
                {
                    row.Add(new XElement(FA + "P_9B", FmtCena(p.CenaBrutto)));
                    // Same discount formula on the gross price for gross-priced documents.
                    if (p.Rabat > 0)
                        row.Add(new XElement(FA + "P_10", Fmt2(p.CenaBrutto * p.Ilosc * ((decimal)p.Rabat / 100))));
                    row.Add(new XElement(FA + "P_11A", Fmt2(p.WartoscBrutto)));
                }

                // Stawka VAT
                string p12Raw = p.StawkaNazwaZFaktury();
                // Rows without a rate name are treated as 23%, in step with the VAT totals.
                if (string.IsNullOrEmpty(p12Raw)) p12Raw = "23%";

                // OSS rows carry the numeric foreign rate instead of an FA(3) code.
                if (isOss)
                {
                    // OSS/WSTO_EE: P_12_XII z liczbową stawką
                    row.Add(new XElement(FA + "P_12_XII", FormatVatRateForOSS(p12Raw)));
                }
                else
                {
                    // Normalna faktura
                    row.Add(new XElement(FA + "P_12", MapVatRateToKSeF(p12Raw, nipKup, isWdt, isExport)));
                }

                // GTU z tagów towaru, a gdy brak - z nazwy towaru.
                int gtu = Desktop2.Exporting.JpkV7MExportService.WykryjNumerGtu(p.Towar?.WszystkieTag);
                // A GTU number of 0 means none was found in the tags, so the product name is tried
                // next; a positive number is written zero-padded, e.g. 6 becomes "GTU_06".
                if (gtu == 0)
                    gtu = Desktop2.Exporting.JpkV7MExportService.WykryjNumerGtu(p.Towar?.Name);
                if (gtu > 0) row.Add(new XElement(FA + "GTU", "GTU_" + gtu.ToString("00", CultureInfo.InvariantCulture)));

                // Procedura
                string proc = Desktop2.Exporting.ProceduryJpkHelper.WykryjProcedure(p.NazwaPozycji)
                           ?? Desktop2.Exporting.ProceduryJpkHelper.WykryjProcedure(p.Towar?.WszystkieTag)
                           ?? PierwszaProceduraDokumentu(dok);
                // The procedure comes from the first non-null source: item name, product tags,
                // then the document-level flags and settlement name.
                if (!string.IsNullOrEmpty(proc)) row.Add(new XElement(FA + "Procedura", proc));

                // Kurs waluty na wierszu (gdy faktura walutowa)
                if (kurs > 0) row.Add(new XElement(FA + "KursWaluty", Fmt6(kurs)));

                // StanPrzed - dla pozycji korekty (oryginał przed korektą)
                if (stanPrzed) row.Add(new XElement(FA + "StanPrzed", "1"));

                // Rows keep the order of the item collection.
                wiersze.Add(row);
                nr++;
            }

            return wiersze;
        }

        /// <summary>
        /// Wykrywa procedurę z oznaczeń i sposobu rozliczenia dokumentu.
        /// </summary>
        private static string PierwszaProceduraDokumentu(Dokument d)
        {
            // The settlement name is tested case-sensitively for the codes, except "oss", which
            // ignores letter case.
            string m = d.SposobRozliczenia?.Name ?? "";
            // The first match wins, so a document marked for both WSTO_EE and TT_D gets WSTO_EE.
            if (d.OznWSTO_EE || d.OznOSS || m.Contains("WSTO_EE") || m.IndexOf("oss", StringComparison.OrdinalIgnoreCase) >= 0) return "WSTO_EE";
            if (d.OznTT_D || m.Contains("TT_D")) return "TT_D";
            if (d.OznIED || m.Contains("IED")) return "IED";
            if (d.OznI_42 || m.Contains("I_42")) return "I_42";
            if (d.OznI_63 || m.Contains("I_63")) return "I_63";
            // B_SPV_DOSTAWA must be tested before B_SPV, because "B_SPV" is also a substring of
            // "B_SPV_DOSTAWA" and would otherwise match first.
            if (d.OznB_SPV_DOSTAWA || m.Contains("B_SPV_DOSTAWA")) return "B_SPV_DOSTAWA";
            if (d.OznB_SPV || m.Contains("B_SPV")) return "B_SPV";
            if (d.OznB_MPV_PROWIZJA || m.Contains("B_MPV_PROWIZJA")) return "B_MPV_PROWIZJA";
            return null;
        }

        // ═════════════════ NAGŁÓWEK ═════════════════

        private static XElement GenerateNaglowek()
        {
            // The form code, variant 3 and the system info text are constant for every invoice
            // type.
            var naglowek = new XElement(FA + "Naglowek");
            naglowek.Add(new XElement(FA + "KodFormularza",
                new XAttribute("kodSystemowy", "FA (3)"),
                new XAttribute("wersjaSchemy", "1-0E"), "FA"));
            naglowek.Add(new XElement(FA + "WariantFormularza", "3"));
            // Creation time is the local clock formatted to seconds, followed by the literal
            // offset text "+02:00".
            naglowek.Add(new XElement(FA + "DataWytworzeniaFa", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", INV) + "+02:00"));
            naglowek.Add(new XElement(FA + "SystemInfo", "Faktura VAT 2027"));
            return naglowek;
        }

        // ═════════════════ KURS WALUTY ═════════════════

        private static decimal GetKursWaluty(Dokument dok)
        {
            // Kurs tylko dla waluty obcej z włączonym przeliczeniem.
            string s = (dok.Waluta?.Name ?? dok.SymbolWaluty ?? "").Trim();
            // An empty currency or exactly "PLN" (compared case-sensitively after trimming) means
            // no exchange rate.
            if (string.IsNullOrEmpty(s) || s == "PLN") return 0;
            // A foreign currency still yields 0 unless conversion is enabled and the rate is
            // positive.
            if (dok.CzyPrzeliczycWalute && dok.PrzelicznikWaluty > 0)
                return dok.PrzelicznikWaluty;
            return 0;
        }

        // ═════════════════ SUMY VAT ═════════════════

        private class VatSums
        {
            /// <summary>
            /// Net (e13x) and tax (e14x) totals per FA(3) bucket: 1 holds 23/22, 2 holds 8/7, 3
            /// holds 5, 4 holds 4% and reverse-charge net, 5 holds OSS, 1361/1362/1363 hold 0%
            /// domestic/WDT/export, 137 holds exempt, 138 np I, 139 np II, and e15 holds the gross
            /// total.
            /// </summary>
            public decimal e131, e141, e132, e142, e133, e143, e134, e144, e135, e145,
                           e1361, e1362, e1363, e137, e138, e139, e15;
        }

        /// <summary>
        /// sign is -1 for the rows of the corrected original, so a correction's totals become the
        /// after-state minus the before-state.
        /// </summary>
        private static void AccumulateVat(VatSums s, ICollection<PozycjaDokumentu> pozycje, Dokument dok, bool isOss, decimal sign)
        {
            if (pozycje == null) return;
            bool isWdt = IsWDT(dok);
            bool isExport = IsExport(dok);
            string nipKup = dok.NIPNabywcyZFaktury();

            foreach (var p in pozycje)
            {
                // Each amount is rounded to two decimals before it is added, so the totals are
                // sums of rounded row values.
                decimal netto = p.WartoscNetto * sign;
                decimal vat = p.KwotaVAT * sign;

                // Same normalisation as MaAgregatWFa3: lower-case, no "%", trailing dots trimmed.
                string stawka = p.StawkaNazwaZFaktury().Trim().ToLowerInvariant().Replace("%", "").TrimEnd('.');

                // Under OSS every row goes to bucket 5 regardless of its rate.
                if (isOss) { s.e135 += Math.Round(netto, 2); s.e145 += Math.Round(vat, 2); }

                else if (stawka == "23" || stawka == "22") { s.e131 += Math.Round(netto, 2); s.e141 += Math.Round(vat, 2); }
                else if (stawka == "8" || stawka == "7") { s.e132 += Math.Round(netto, 2); s.e142 += Math.Round(vat, 2); }
                else if (stawka == "5") { s.e133 += Math.Round(netto, 2); s.e143 += Math.Round(vat, 2); }
                else if (stawka == "4" || stawka == "oo" || stawka == "odb*" || stawka == "o.o" || stawka == "o.o.") { s.e134 += Math.Round(netto, 2); if (stawka == "4") s.e144 += Math.Round(vat, 2); }
                else if (stawka == "0wdt") { s.e1362 += Math.Round(netto, 2); }
                else if (stawka == "0ex") { s.e1363 += Math.Round(netto, 2); }
                else if (stawka == "0kr") { s.e1361 += Math.Round(netto, 2); }
                else if (stawka == "0")
                {
                    // A bare "0" is routed by the same rules as the row code, so the totals match
                    // the P_12 written on the row.
                    string kod0 = MapVatRateToKSeF(stawka, nipKup, isWdt, isExport);
                    if (kod0 == "0 EX") s.e1363 += Math.Round(netto, 2);
                    else if (kod0 == "0 WDT") s.e1362 += Math.Round(netto, 2);
                    else s.e1361 += Math.Round(netto, 2);
                }
                else if (stawka == "zw") { s.e137 += Math.Round(netto, 2); }
                else if (stawka == "np ii" || (stawka == "np" && MapVatRateToKSeF(stawka, nipKup, isWdt, isExport) == "np II")) { s.e139 += Math.Round(netto, 2); }
                else if (stawka == "np" || stawka == "np i") { s.e138 += Math.Round(netto, 2); }

                // The gross total includes every row, also those matching no bucket.
                s.e15 += Math.Round(p.WartoscBrutto * sign, 2);
            }
        }

        /// <summary>
        /// Buckets are written in a fixed order; a bucket whose net and tax are both zero is left
        /// out.
        /// </summary>
        private static void EmitVatSums(XElement fa, VatSums s, bool isOss, decimal kurs)
        {
            AddVatPair(fa, "1", s.e131, s.e141, kurs);
            AddVatPair(fa, "2", s.e132, s.e142, kurs);
            AddVatPair(fa, "3", s.e133, s.e143, kurs);
            AddVatPair(fa, "4", s.e134, s.e144, kurs);
            // Bucket 5 is written only for OSS documents with a non-zero net total.
            if (isOss && s.e135 != 0)
            {
                fa.Add(new XElement(FA + "P_13_5", Fmt2(s.e135)));
                fa.Add(new XElement(FA + "P_14_5", Fmt2(s.e145)));
            }
            if (s.e1361 != 0) fa.Add(new XElement(FA + "P_13_6_1", Fmt2(s.e1361)));
            if (s.e1362 != 0) fa.Add(new XElement(FA + "P_13_6_2", Fmt2(s.e1362)));
            if (s.e1363 != 0) fa.Add(new XElement(FA + "P_13_6_3", Fmt2(s.e1363)));
            if (s.e137 != 0) fa.Add(new XElement(FA + "P_13_7", Fmt2(s.e137)));
            if (s.e138 != 0) fa.Add(new XElement(FA + "P_13_8", Fmt2(s.e138)));
            if (s.e139 != 0) fa.Add(new XElement(FA + "P_13_9", Fmt2(s.e139)));
            // P_15 is always written, even when it is 0.00.
            fa.Add(new XElement(FA + "P_15", Fmt2(s.e15)));
            // KursWalutyZ is written only for a converted foreign currency.
            if (kurs > 0) fa.Add(new XElement(FA + "KursWalutyZ", Fmt6(kurs)));
        }

        private static void AddVatPair(XElement fa, string suffix, decimal netto, decimal vat, decimal kurs)
        {
            // Skipped when both values are zero; a non-zero net with zero tax (reverse charge in
            // bucket 4) is still written.
            if (netto == 0 && vat == 0) return;
            fa.Add(new XElement(FA + "P_13_" + suffix, Fmt2(netto)));
            fa.Add(new XElement(FA + "P_14_" + suffix, Fmt2(vat)));
            // The PLN tax amount is tax × rate rounded to two decimals: 23.00 at rate 4.3 gives
            // P_14_1W "98.90".
            if (kurs > 0 && vat != 0)
                fa.Add(new XElement(FA + "P_14_" + suffix + "W", Fmt2(Math.Round(vat * kurs, 2))));
        }

        /// <summary>
        /// One set of totals for a single item list; corrections instead call AccumulateVat twice
        /// on one VatSums.
        /// </summary>
        private static void AddVatSummary(XElement fa, ICollection<PozycjaDokumentu> pozycje, Dokument dok, bool isOss, decimal sign)
        {
            var s = new VatSums();
            AccumulateVat(s, pozycje, dok, isOss, sign);
            EmitVatSums(fa, s, isOss, GetKursWaluty(dok));
        }

        /// <summary>
        /// Up to two description entries, with keys "Opis" and "Uwagi", each written only when
        /// non-empty.
        /// </summary>
        private static void AddDodatkowyOpis(XElement fa, Dokument dok)
        {
            string dt = (dok.DodatkowyTekst ?? "").Trim();
            string uw = (dok.Uwagi ?? "").Trim();
            // FA(3): DodatkowyOpis/Wartosc ma maxLength 256 znakow
            if (dt.Length > 256) dt = dt.Substring(0, 256);
            if (uw.Length > 256) uw = uw.Substring(0, 256);
            if (!string.IsNullOrEmpty(dt))
                fa.Add(new XElement(FA + "DodatkowyOpis",
                    new XElement(FA + "Klucz", "Opis"),
                    new XElement(FA + "Wartosc", dt)));
            if (!string.IsNullOrEmpty(uw))
                fa.Add(new XElement(FA + "DodatkowyOpis",
                    new XElement(FA + "Klucz", "Uwagi"),
                    new XElement(FA + "Wartosc", uw)));
        }

        /// <summary>
        /// A document without a type is a plain VAT invoice.
        /// </summary>
        private static string DetermineRodzajFaktury(Dokument dok)
        {
            if (dok.TypDokumentu == null) return "VAT";

            switch (dok.TypDokumentu.TypyDokumentowEnum)
            {
                case TypyDokumentowEnum.Fzaliczkowa: return "ZAL";
                case TypyDokumentowEnum.Fkoncowa: return "ROZ";
                case TypyDokumentowEnum.FKorekta: return "KOR";
                default:
                    // Other types become a simplified invoice (UPR) only when FakturaUproszczona
                    // is set.
                    if (dok.FakturaUproszczona) return "UPR";
                    return "VAT";
            }
        }

        // ═════════════════════════════════════════════════════════════
        // GENERUJ FAKTURĘ VAT
        // ═════════════════════════════════════════════════════════════
        public static string GenerateInvoiceXml(Dokument dok, Podatnik podatnik)
        {
            // Root element with an xsi prefix and FA as the default namespace.
            var fa = new XElement(FA + "Faktura",
                new XAttribute(XNamespace.Xmlns + "xsi", XSI.NamespaceName),
                new XAttribute("xmlns", FA.NamespaceName));

            fa.Add(GenerateNaglowek());
            // Throws when the seller NIP is missing, so no XML is produced without a seller.
            fa.Add(GeneratePodmiot1(podatnik));
            // Null is ignored by Add when there is no buyer.
            fa.Add(GeneratePodmiot2(dok));
            var podmiot3 = GeneratePodmiot3(dok);
            if (podmiot3 != null) fa.Add(podmiot3);

            // Fa z zagnieżdżonym FaWiersz
            var faElem = new XElement(FA + "Fa");
            // Currency comes from the Waluta name, then the stored symbol, then "PLN"; a blank
            // result also becomes "PLN".
            string walutaCode = (dok.Waluta?.Name ?? dok.SymbolWaluty ?? "PLN").Trim();
            if (string.IsNullOrWhiteSpace(walutaCode)) walutaCode = "PLN";
            faElem.Add(new XElement(FA + "KodWaluty", walutaCode.Trim()));
            faElem.Add(new XElement(FA + "P_1", FmtDate(dok.DataWystawienia)));
            {
                // Place of issue comes from the document, then the seller's default; P_1M is
                // omitted when both are empty.
                string m = (dok.MiejsceWystawienia ?? podatnik.MiejscowoscWystawiania ?? "").Trim();
                if (!string.IsNullOrEmpty(m))
                    faElem.Add(new XElement(FA + "P_1M", m));
            }
            faElem.Add(new XElement(FA + "P_2", TruncNonEmpty(dok.NumerDokumentu, 256)));
            // Date of sale is the completion date, or the issue date when the completion date is
            // missing.
            faElem.Add(new XElement(FA + "P_6", FmtDate(dok.DataZakonczenia ?? dok.DataWystawienia)));

            // Totals are added before Adnotacje, and rows are appended later, after the
            // descriptions.
            AddVatSummary(faElem, dok.PozycjeDokumentu, dok, IsOSS(dok), 1m);

            faElem.Add(GenerateAdnotacje(dok));
            faElem.Add(new XElement(FA + "RodzajFaktury", DetermineRodzajFaktury(dok)));

            // The receipt-invoice flag comes from OznFP or from this exact phrase in Uwagi
            // (case-sensitive).
            if (dok.OznFP || (dok.Uwagi ?? "").Contains("FP - Faktura do Paragonu"))
                faElem.Add(new XElement(FA + "FP", "1"));

            AddDodatkowyOpis(faElem, dok);

            // Wiersze
            foreach (var w in GenerateFaWiersze(dok.PozycjeDokumentu, dok))
                faElem.Add(w);

            // Platnosc
            var platnosc = GeneratePlatnosc(dok);
            // GeneratePlatnosc returns null only when no form code is produced.
            if (platnosc != null) faElem.Add(platnosc);

            fa.Add(faElem);
            return SerializeXml(fa);
        }

        // ═════════════════ FAKTURA KORYGUJĄCA ═════════════════

        public static string GenerateCorrectionXml(Dokument dok, Podatnik podatnik)
        {
            var fa = new XElement(FA + "Faktura",
                new XAttribute(XNamespace.Xmlns + "xsi", XSI.NamespaceName),
                new XAttribute("xmlns", FA.NamespaceName));

            fa.Add(GenerateNaglowek());
            fa.Add(GeneratePodmiot1(podatnik));
            fa.Add(GeneratePodmiot2(dok));
            var podmiot3 = GeneratePodmiot3(dok);
            if (podmiot3 != null) fa.Add(podmiot3);

            var faElem = new XElement(FA + "Fa");
            string walutaCode = (dok.Waluta?.Name ?? dok.SymbolWaluty ?? "PLN").Trim();
            if (string.IsNullOrWhiteSpace(walutaCode)) walutaCode = "PLN";
            faElem.Add(new XElement(FA + "KodWaluty", walutaCode.Trim()));
            faElem.Add(new XElement(FA + "P_1", FmtDate(dok.DataWystawienia)));
            {
                string m = (dok.MiejsceWystawienia ?? podatnik.MiejscowoscWystawiania ?? "").Trim();
                if (!string.IsNullOrEmpty(m))
                    faElem.Add(new XElement(FA + "P_1M", m));
            }
            faElem.Add(new XElement(FA + "P_2", TruncNonEmpty(dok.NumerDokumentu, 256)));
            faElem.Add(new XElement(FA + "P_6", FmtDate(dok.DataZakonczenia ?? dok.DataWystawienia)));

            // Example: an original row of 100.00 net at 23% corrected to 80.00 gives e131 =
            // -100.00 + 80.00 = -20.00.
            var s = new VatSums();
            bool isOss = IsOSS(dok);

            // Suma stanu PRZED i suma stanu PO
            if (dok.OryginalnyDokument != null)
                AccumulateVat(s, dok.OryginalnyDokument.PozycjeDokumentu, dok, isOss, -1m);
            // The after-state is always added; without an original document the totals are those
            // of the correction alone.
            AccumulateVat(s, dok.PozycjeDokumentu, dok, isOss, 1m);
            EmitVatSums(faElem, s, isOss, GetKursWaluty(dok));

            faElem.Add(GenerateAdnotacje(dok));

            // RodzajFaktury: KOR, KOR_ZAL lub KOR_ROZ
            string korRodzaj = "KOR";
            // The correction kind follows the type of the corrected document: advance gives
            // KOR_ZAL, final gives KOR_ROZ, and anything else, or no original, gives KOR.
            bool korZal = false;
            var oryg = dok.OryginalnyDokument;
            if (oryg != null && oryg.TypDokumentu?.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa)
                korZal = true;
            if (korZal) korRodzaj = "KOR_ZAL";
            else if (oryg != null && oryg.TypDokumentu?.TypyDokumentowEnum == TypyDokumentowEnum.Fkoncowa)
                korRodzaj = "KOR_ROZ";

            faElem.Add(new XElement(FA + "RodzajFaktury", korRodzaj));

            // DaneFaKorygowanej is written only when the original document is known.
            if (oryg != null)
            {
                var daneFaKor = new XElement(FA + "DaneFaKorygowanej");
                daneFaKor.Add(new XElement(FA + "DataWystFaKorygowanej", FmtDate(oryg.DataWystawienia)));
                daneFaKor.Add(new XElement(FA + "NrFaKorygowanej", TruncNonEmpty(oryg.NumerDokumentu, 256)));
                // An original with a KSeF number is referenced with NrKSeF=1 and that number;
                // otherwise NrKSeFN=1 is written.
                if (!string.IsNullOrWhiteSpace(oryg.NumerKSeF))
                {
                    daneFaKor.Add(new XElement(FA + "NrKSeF", "1"));
                    daneFaKor.Add(new XElement(FA + "NrKSeFFaKorygowanej", oryg.NumerKSeF));
                }
                else
                {
                    // FA(3): oryginał nie był wysłany do KSeF - NrKSeFN=1
                    daneFaKor.Add(new XElement(FA + "NrKSeFN", "1"));
                }
                faElem.Add(daneFaKor);
            }

            // An advance correction also carries the original's gross value as P_15ZK.
            if (korZal && oryg != null)
                faElem.Add(new XElement(FA + "P_15ZK", Fmt2(oryg.WartoscBrutto)));

            if (dok.OznFP || (dok.Uwagi ?? "").Contains("FP - Faktura do Paragonu"))
                faElem.Add(new XElement(FA + "FP", "1"));

            AddDodatkowyOpis(faElem, dok);

            // Wiersze: najpierw oryginał (StanPrzed), potem nowe
            int nr = 1;
            // The original rows are written first, marked StanPrzed, and numbered from 1.
            if (oryg != null)
            {
                var stanPrzed = GenerateFaWiersze(oryg.PozycjeDokumentu, dok, nr, true);
                foreach (var w in stanPrzed) faElem.Add(w);
                // The new rows continue the numbering: three original rows make the first new row
                // number 4.
                nr += stanPrzed.Count;
            }

            foreach (var w in GenerateFaWiersze(dok.PozycjeDokumentu, dok, nr, false))
                faElem.Add(w);

            // Platnosc
            var platnosc = GeneratePlatnosc(dok);
            if (platnosc != null) faElem.Add(platnosc);

            fa.Add(faElem);
            return SerializeXml(fa);
        }

        // ═════════════════ FAKTURA ZALICZKOWA ═════════════════

        public static string GenerateAdvanceXml(Dokument dok, Podatnik podatnik)
        {
            // An advance invoice has no FaWiersz rows; its items go into the Zamowienie block,
            // which is added after Platnosc.
            var fa = new XElement(FA + "Faktura",
                new XAttribute(XNamespace.Xmlns + "xsi", XSI.NamespaceName),
                new XAttribute("xmlns", FA.NamespaceName));

            fa.Add(GenerateNaglowek());
            fa.Add(GeneratePodmiot1(podatnik));
            fa.Add(GeneratePodmiot2(dok));
            var podmiot3 = GeneratePodmiot3(dok);
            if (podmiot3 != null) fa.Add(podmiot3);

            var faElem = new XElement(FA + "Fa");
            string walutaCode = (dok.Waluta?.Name ?? dok.SymbolWaluty ?? "PLN").Trim();
            if (string.IsNullOrWhiteSpace(walutaCode)) walutaCode = "PLN";
            faElem.Add(new XElement(FA + "KodWaluty", walutaCode.Trim()));
            faElem.Add(new XElement(FA + "P_1", FmtDate(dok.DataWystawienia)));
            {
                string m = (dok.MiejsceWystawienia ?? podatnik.MiejscowoscWystawiania ?? "").Trim();
                if (!string.IsNullOrEmpty(m))
                    faElem.Add(new XElement(FA + "P_1M", m));
            }
            faElem.Add(new XElement(FA + "P_2", TruncNonEmpty(dok.NumerDokumentu, 256)));
            faElem.Add(new XElement(FA + "P_6", FmtDate(dok.DataZakonczenia ?? dok.DataWystawienia)));

            // The VAT totals come from the document's own items, the same list later written as
            // order rows.
            AddVatSummary(faElem, dok.PozycjeDokumentu, dok, IsOSS(dok), 1m);

            faElem.Add(GenerateAdnotacje(dok));
            // RodzajFaktury is always ZAL here, whatever the document type.
            faElem.Add(new XElement(FA + "RodzajFaktury", "ZAL"));

            if (dok.OznFP || (dok.Uwagi ?? "").Contains("FP - Faktura do Paragonu"))
                faElem.Add(new XElement(FA + "FP", "1"));

            AddDodatkowyOpis(faElem, dok);

            // Platnosc
            var platnosc = GeneratePlatnosc(dok);
            if (platnosc != null) faElem.Add(platnosc);

            // Zamówienie
            faElem.Add(GenerateZamowienie(dok));

            fa.Add(faElem);
            return SerializeXml(fa);
        }

        /// <summary>
        /// Builds the order block: WartoscZamowienia holds the sum of the rounded gross values,
        /// followed by one row per item numbered from 1.
        /// </summary>
        private static XElement GenerateZamowienie(Dokument dok)
        {
            var zam = new XElement(FA + "Zamowienie");
            decimal total = 0;
            var wiersze = new List<XElement>();
            int nr = 1;
            bool isOss = IsOSS(dok);
            bool isWdt = IsWDT(dok);
            bool isExport = IsExport(dok);
            string nip = dok.NIPNabywcyZFaktury();
            // A null item list yields WartoscZamowienia "0.00" and no rows.
            foreach (var p in dok.PozycjeDokumentu ?? System.Linq.Enumerable.Empty<PozycjaDokumentu>())
            {
                // Example: gross values 123.004 and 50.006 round to 123.00 and 50.01, so the order
                // value is 173.01.
                total += Math.Round(p.WartoscBrutto, 2);

                var row = new XElement(FA + "ZamowienieWiersz");
                row.Add(new XElement(FA + "NrWierszaZam", nr.ToString()));
                row.Add(new XElement(FA + "P_7Z", TruncNonEmpty(p.NazwaPozycji, 512)));
                string jmKSeF = p.JmZFaktury();
                if (!string.IsNullOrWhiteSpace(jmKSeF))
                    row.Add(new XElement(FA + "P_8AZ", jmKSeF));
                row.Add(new XElement(FA + "P_8BZ", Fmt6(p.Ilosc)));
                // Order rows always use net price and net value, whatever the sales mode.
                row.Add(new XElement(FA + "P_9AZ", FmtCena(p.CenaNetto)));
                row.Add(new XElement(FA + "P_11NettoZ", Fmt2(p.WartoscNetto)));
                row.Add(new XElement(FA + "P_11VatZ", Fmt2(p.KwotaVAT)));

                string p12 = p.StawkaNazwaZFaktury();
                // Missing rate names default to 23%, as on invoice rows.
                if (string.IsNullOrEmpty(p12)) p12 = "23%";

                if (isOss)
                {
                    // Analogicznie do GenerateFaWiersze: dla OSS/WSTO_EE P_12Z_XII z liczbową stawką.
                    row.Add(new XElement(FA + "P_12Z_XII", FormatVatRateForOSS(p12)));
                }
                else
                {
                    row.Add(new XElement(FA + "P_12Z", MapVatRateToKSeF(p12, nip, isWdt, isExport)));
                }

                wiersze.Add(row);
                nr++;
            }

            // The total is added before the rows, so it comes first among Zamowienie's children.
            zam.Add(new XElement(FA + "WartoscZamowienia", Fmt2(total)));
            foreach (var w in wiersze) zam.Add(w);

            return zam;
        }

        // ═════════════════ FAKTURA ROZLICZENIOWA ═════════════════

        public static string GenerateFinalXml(Dokument dok, Podatnik podatnik)
        {
            var fa = new XElement(FA + "Faktura",
                new XAttribute(XNamespace.Xmlns + "xsi", XSI.NamespaceName),
                new XAttribute("xmlns", FA.NamespaceName));

            fa.Add(GenerateNaglowek());
            fa.Add(GeneratePodmiot1(podatnik));
            fa.Add(GeneratePodmiot2(dok));
            var podmiot3 = GeneratePodmiot3(dok);
            if (podmiot3 != null) fa.Add(podmiot3);

            var faElem = new XElement(FA + "Fa");
            string walutaCode = (dok.Waluta?.Name ?? dok.SymbolWaluty ?? "PLN").Trim();
            if (string.IsNullOrWhiteSpace(walutaCode)) walutaCode = "PLN";
            faElem.Add(new XElement(FA + "KodWaluty", walutaCode.Trim()));
            faElem.Add(new XElement(FA + "P_1", FmtDate(dok.DataWystawienia)));
            {
                string m = (dok.MiejsceWystawienia ?? podatnik.MiejscowoscWystawiania ?? "").Trim();
                if (!string.IsNullOrEmpty(m))
                    faElem.Add(new XElement(FA + "P_1M", m));
            }
            faElem.Add(new XElement(FA + "P_2", TruncNonEmpty(dok.NumerDokumentu, 256)));
            faElem.Add(new XElement(FA + "P_6", FmtDate(dok.DataZakonczenia ?? dok.DataWystawienia)));

            AddVatSummary(faElem, dok.PozycjeDokumentu, dok, IsOSS(dok), 1m);

            faElem.Add(GenerateAdnotacje(dok));
            // RodzajFaktury is always ROZ here, whatever the document type.
            faElem.Add(new XElement(FA + "RodzajFaktury", "ROZ"));

            // Sekcja ZaliczkaCzesciowa - pozycje rozliczające zaliczkę
            {
                // Items whose name contains "zaliczka z faktury" in any letter case are treated as
                // advance deductions. They produce ZaliczkaCzesciowa entries here and are left out
                // of the rows below.
                var adZaliczki = dok.PozycjeDokumentu?.Where(p => (p.NazwaPozycji ?? "").ToLowerInvariant().Contains("zaliczka z faktury")).ToList();
                if (adZaliczki != null)
                {
                    foreach (var az in adZaliczki)
                    {
                        // Deduction items are usually negative, so the absolute value is used:
                        // -500.00 becomes P_15Z "500.00".
                        decimal zalBrutto = Math.Abs(az.WartoscBrutto);
                        // Data z oryginalnej faktury zaliczkowej
                        DateTime zalData = dok.OryginalnyDokument?.DataWystawienia ?? dok.DataWystawienia;
                        faElem.Add(new XElement(FA + "ZaliczkaCzesciowa",
                            new XElement(FA + "P_6Z", FmtDate(zalData)),
                            new XElement(FA + "P_15Z", Fmt2(zalBrutto))));
                    }
                }
            }

            if (dok.OznFP || (dok.Uwagi ?? "").Contains("FP - Faktura do Paragonu"))
                faElem.Add(new XElement(FA + "FP", "1"));

            AddDodatkowyOpis(faElem, dok);

            // FakturaZaliczkowa ref
            {
                // The advance invoice is referenced by its KSeF number, or by NrKSeFZN=1 plus its
                // own number when it has no KSeF number.
                var oryg = dok.OryginalnyDokument;
                if (oryg != null)
                {
                    var fz = new XElement(FA + "FakturaZaliczkowa");
                    if (!string.IsNullOrWhiteSpace(oryg.NumerKSeF))
                    {
                        fz.Add(new XElement(FA + "NrKSeFFaZaliczkowej", oryg.NumerKSeF.Trim()));
                    }
                    else
                    {
                        // FA(3): oryginał nie został wysłany do KSeF - NrKSeFZN=1 + NrFaZaliczkowej
                        fz.Add(new XElement(FA + "NrKSeFZN", "1"));
                        fz.Add(new XElement(FA + "NrFaZaliczkowej", TruncNonEmpty(oryg.NumerDokumentu, 256)));
                    }
                    faElem.Add(fz);
                }
            }

            // Wiersze: pozycje bez wierszy z nazwą "Zaliczka z faktury"
            var wiersze = dok.PozycjeDokumentu?
                .Where(p => !(p.NazwaPozycji ?? "").ToLowerInvariant().Contains("zaliczka z faktury")).ToList()
                ?? new List<PozycjaDokumentu>();

            // Row numbering restarts at 1 and counts only the rows that are not deductions.
            int nr = 1;
            bool isWdt = IsWDT(dok);
            bool isExport = IsExport(dok);
            bool isOss = IsOSS(dok);
            string nip = dok.NIPNabywcyZFaktury();
            // Final-invoice rows are always net-priced and carry no discount, GTU, procedure or
            // exchange rate, unlike GenerateFaWiersze.
            foreach (var p in wiersze)
            {
                var row = new XElement(FA + "FaWiersz");
                row.Add(new XElement(FA + "NrWierszaFa", nr.ToString()));
                row.Add(new XElement(FA + "P_7", TruncNonEmpty(p.NazwaPozycji, 512)));
                // FA(3): PKWiU → maxLength 50
                DodajPkwiuCn(row, p.Towar);

                string jmKSeF = p.JmZFaktury();
                if (!string.IsNullOrWhiteSpace(jmKSeF))
                    row.Add(new XElement(FA + "P_8A", jmKSeF));
                row.Add(new XElement(FA + "P_8B", Fmt6(p.Ilosc)));
                // The net price is written even when the document is sold in gross.
                row.Add(new XElement(FA + "P_9A", FmtCena(p.CenaNetto)));
                row.Add(new XElement(FA + "P_11", Fmt2(p.WartoscNetto)));

                string p12 = p.StawkaNazwaZFaktury();
                if (string.IsNullOrEmpty(p12)) p12 = "23%";

                if (isOss)
                {
                    // Analogicznie do GenerateFaWiersze: dla OSS/WSTO_EE P_12_XII z liczbową stawką.
                    row.Add(new XElement(FA + "P_12_XII", FormatVatRateForOSS(p12)));
                }
                else
                {
                    // Rate mapping uses the same document flags and buyer NIP as the other row
                    // builders.
                    row.Add(new XElement(FA + "P_12", MapVatRateToKSeF(p12, nip, isWdt, isExport)));
                }

                faElem.Add(row);
                nr++;
            }

            // Platnosc
            var platnosc = GeneratePlatnosc(dok);
            if (platnosc != null) faElem.Add(platnosc);

            fa.Add(faElem);
            return SerializeXml(fa);
        }

        // ═════════════════ AGREGACJA ═════════════════

        public static string GenerateXml(Dokument dok, Podatnik podatnik)
        {
            // Validation runs before any XML is built, so a document with a disallowed rate throws
            // instead of producing partial output.
            var niedozwolone = SprawdzStawkiDlaKSeF(dok);
            if (niedozwolone.Count > 0)
            {
                // The message lists the offending rate names and switches between singular and
                // plural wording by their count.
                throw new InvalidOperationException(
                    "Nie można wysłać faktury " + dok.NumerDokumentu + " do KSeF: " +
                    (niedozwolone.Count == 1 ? "stawka VAT " : "stawki VAT ") +
                    string.Join(", ", niedozwolone) +
                    (niedozwolone.Count == 1 ? " nie występuje" : " nie występują") +
                    " w schemacie FA(3). Dozwolone: 23%, 22%, 8%, 7%, 5%, 4%, 0%, zw., np., o.o. " +
                    "Zmień stawkę na pozycjach faktury albo nie wysyłaj jej do KSeF.");
            }

            // A document without a type is generated as a plain VAT invoice.
            if (dok.TypDokumentu == null)
                return GenerateInvoiceXml(dok, podatnik);

            // Only correction, advance and final types have their own builders; every other type
            // gets the plain invoice layout.
            switch (dok.TypDokumentu.TypyDokumentowEnum)
            {
                case TypyDokumentowEnum.FKorekta:
                    return GenerateCorrectionXml(dok, podatnik);
                case TypyDokumentowEnum.Fzaliczkowa:
                    return GenerateAdvanceXml(dok, podatnik);
                case TypyDokumentowEnum.Fkoncowa:
                    return GenerateFinalXml(dok, podatnik);
                default:
                    return GenerateInvoiceXml(dok, podatnik);
            }
        }

        // ═════════════════ SERIALIZACJA ═════════════════

        private static string SerializeXml(XElement root)
        {
            // The XML declaration takes its encoding from the TextWriter, so this writer makes it
            // read UTF-8 instead of the UTF-16 a plain StringWriter reports.
            using (var sw = new Utf8StringWriter())
            {
                // Two-space indentation, with the declaration kept.
                var settings = new System.Xml.XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "  ",
                    Encoding = new UTF8Encoding(false),
                    OmitXmlDeclaration = false
                };
                using (var xw = System.Xml.XmlWriter.Create(sw, settings))
                {
                    // The XmlWriter is disposed, and so flushed, before the StringWriter's text is
                    // read.
                    root.Save(xw);
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// Creates any missing folders on the path, then overwrites the file with UTF-8 text
        /// without a byte-order mark.
        /// </summary>
        public static void SaveToFile(string xml, string filePath)
        {
            string dir = System.IO.Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir))
                System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(filePath, xml, new UTF8Encoding(false));
        }

        private sealed class Utf8StringWriter : System.IO.StringWriter
        {
            /// <summary>
            /// Only the reported encoding changes; the text itself is still held as a .NET string.
            /// </summary>
            public override Encoding Encoding => new UTF8Encoding(false);
        }
    }
}
