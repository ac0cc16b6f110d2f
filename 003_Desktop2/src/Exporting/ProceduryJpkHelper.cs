/*
 * Holds the shared tables of special VAT procedures and VAT-exemption bases, and converts between
 * a Dokument's flags and one text summary. ZbudujWycene writes a settlement-method prefix, then a
 * token for each procedure whose getter returns true, then the exemption-basis token, all joined
 * by "; ". OdhaczZWyceny reads such text back: it clears every procedure flag and then sets each
 * one whose token occurs in the text. Both methods walk Definicje and PodstawyZwolnienia in array
 * order, so the order of those arrays sets the token order in the text and decides which exemption
 * basis wins when several match. WykryjProcedure and WyliczProceduryZPozycji work apart from that
 * pair: they pull "(PROC xxx)" markers out of position and product text and leave the document's
 * flags alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FakturaData;

namespace Desktop2.Exporting
{
    /// <summary>
    /// Wspólna lista procedur szczególnych oraz podstaw zwolnienia od VAT.
    /// </summary>
    public static class ProceduryJpkHelper
    {
        /// <summary>Jedna podstawa zwolnienia od VAT.</summary>
        public sealed class PodstawaZwolnieniaDef
        {
            /// <summary>
            /// Stores the four strings exactly as given, with no checks. Kod must be unique and
            /// match the case used in saved summaries, because OdhaczZWyceny looks for Token with
            /// an ordinal, case-sensitive search.
            /// </summary>
            public PodstawaZwolnieniaDef(string kod, string fullText, string element, string tresc)
            {
                Kod = kod;
                FullText = fullText;
                Element = element;
                Tresc = tresc;
            }

            /// <summary>Kod podstawy (np. ZW_113).</summary>
            public string Kod { get; }

            /// <summary>Pełny tekst podstawy.</summary>
            public string FullText { get; }

            /// <summary>Element XSD FA(3) dla zwolnienia (P_19A/P_19B/P_19C).</summary>
            public string Element { get; }

            /// <summary>Treść podstawy prawnej zwolnienia.</summary>
            public string Tresc { get; }

            /// <summary>Token kodu z myślnikiem, używany w wycenie.</summary>
            public string Token
            {
                // For example, "ZW_113" becomes "ZW_113 - ". The trailing " - " stops one code
                // from matching inside a longer one: "ZW_19 - " is not a substring of "ZW_19A - ",
                // and "ZW_DYR - " is not a substring of "ZW_DYR_132 - ".
                get { return Kod + " - "; }
            }
        }

        /// <summary>Definicje procedur szczególnych wraz z odczytem i ustawieniem znacznika Dokumentu.</summary>
        public static readonly ProceduraJpkDef[] Definicje = new[]
        {
            new ProceduraJpkDef("OSS", "sprzedaż w procedurze OSS", "sprzedaż B2C konsumentom w UE rozliczana w One Stop Shop | JPK: poza ewidencją krajową (osobna ewidencja OSS w programie)", d => d.OznOSS, (d, v) => d.OznOSS = v),
            new ProceduraJpkDef("SW", "SW - dostawy w ramach sprzedaży wysyłkowej z terytorium kraju", "sprzedaż wysyłkowa z kraju (stan prawny do 30.06.2021, dziś WSTO_EE) | JPK_V7M: znacznik SW", d => d.OznSW, (d, v) => d.OznSW = v),
            new ProceduraJpkDef("EE", "EE - świadczenia usług telekomunikacyjnych, nadawczych i elektronicznych", "usługi telekomunikacyjne/nadawcze/elektroniczne dla konsumentów (do 30.06.2021, dziś WSTO_EE) | JPK_V7M: znacznik EE", d => d.OznEE, (d, v) => d.OznEE = v),
            new ProceduraJpkDef("WSTO_EE", "Procedura WSTO_EE", "wewnątrzwspólnotowa sprzedaż towarów na odległość i usługi TBE dla konsumentów UE (od 1.07.2021) | JPK_V7M: WSTO_EE", d => d.OznWSTO_EE, (d, v) => d.OznWSTO_EE = v),
            new ProceduraJpkDef("IED", "Procedura IED", "platforma/interfejs elektroniczny ułatwiający dostawę (art. 7a ustawy) | JPK_V7M: IED", d => d.OznIED, (d, v) => d.OznIED = v),
            new ProceduraJpkDef("TP", "TP - powiązania między nabywcą a dokonującym dostawy towarów lub usługodawcą", "powiązania kupujący-sprzedający (podmioty powiązane, art. 32) | JPK_V7M: TP w SprzedazWiersz", d => d.OznTP, (d, v) => d.OznTP = v),
            new ProceduraJpkDef("TT_WNT", "TT_WNT - wewnątrzwspólnotowe nabycie towarów przez drugiego podatnika VAT, transakcja trójstronna, procedura uproszczona", "WNT u drugiego w kolejności podatnika w transakcji trójstronnej uproszczonej | JPK_V7M: TT_WNT", d => d.OznTT_WNT, (d, v) => d.OznTT_WNT = v),
            new ProceduraJpkDef("TT_D", "TT_D - dostawa poza terytorium kraju przez drugiego podatnika VAT, transakcja trójstronna, procedura uproszczona", "dostawa poza PL przez drugiego podatnika w transakcji trójstronnej uproszczonej | JPK_V7M: TT_D", d => d.OznTT_D, (d, v) => d.OznTT_D = v),
            new ProceduraJpkDef("I_42", "I_42 - wewnątrzwspólnotowa dostawa po imporcie, procedura celna 42", "WDT następująca po imporcie w procedurze celnej 42 | JPK_V7M: I_42", d => d.OznI_42, (d, v) => d.OznI_42 = v),
            new ProceduraJpkDef("I_63", "I_63 - wewnątrzwspólnotowa dostawa po imporcie, procedura celna 63", "WDT następująca po imporcie w procedurze celnej 63 | JPK_V7M: I_63", d => d.OznI_63, (d, v) => d.OznI_63 = v),
            new ProceduraJpkDef("B_SPV", "B_SPV - transfer bonu jednego przeznaczenia przez podatnika działającego we własnym imieniu", "transfer bonu jednego przeznaczenia we własnym imieniu (art. 8a ust. 1) | JPK_V7M: B_SPV", d => d.OznB_SPV, (d, v) => d.OznB_SPV = v),
            new ProceduraJpkDef("B_SPV_DOSTAWA", "B_SPV_DOSTAWA - dostawa towarów i usługi, których dotyczy bon jednego przeznaczenia na rzecz podatnika, który wyemitował bon", "dostawa/usługa dot. bonu jednego przeznaczenia na rzecz emitenta bonu (art. 8a ust. 4) | JPK_V7M: B_SPV_DOSTAWA", d => d.OznB_SPV_DOSTAWA, (d, v) => d.OznB_SPV_DOSTAWA = v),
            new ProceduraJpkDef("B_MPV_PROWIZJA", "B_MPV_PROWIZJA - świadczenie usług pośrednictwa oraz innych usług dotyczących transferu bonu różnego przeznaczenia", "pośrednictwo przy transferze bonu różnego przeznaczenia (art. 8b ust. 2) | JPK_V7M: B_MPV_PROWIZJA", d => d.OznB_MPV_PROWIZJA, (d, v) => d.OznB_MPV_PROWIZJA = v),
            new ProceduraJpkDef("MP", "metoda kasowa", "mały podatnik rozliczający VAT kasowo (art. 21) - wyraz obowiązkowy na fakturze | KSeF FA(3): Adnotacje P_16=1", d => d.OznMP, (d, v) => d.OznMP = v),
            new ProceduraJpkDef("MPP", "split payment / mechanizm podzielonej płatności", "obowiązkowy MPP: faktura >15 tys. zł z towarami/usługami z zał. 15 | KSeF FA(3): Adnotacje P_18A=1 (w JPK_V7M znacznik MPP zniesiony)", d => d.SplitPayment, (d, v) => d.SplitPayment = v),
            new ProceduraJpkDef("SAMOFAKTUROWANIE", "samofakturowanie", "fakturę wystawia nabywca w imieniu sprzedawcy na podstawie umowy (art. 106d) | KSeF FA(3): Adnotacje P_17=1", d => d.OznSamofakturowanie, (d, v) => d.OznSamofakturowanie = v),
            new ProceduraJpkDef("PODATEK_NABYWCA", "podatek rozlicza nabywca", "VAT rozlicza nabywca (odwrotne obciążenie, np. art. 17) | KSeF FA(3): Adnotacje P_18=1", d => d.OznPodatekRozliczaNabywca, (d, v) => d.OznPodatekRozliczaNabywca = v),
            new ProceduraJpkDef("ODWROTNE_OBCIAZENIE", "odwrotne obciążenie / reverse charge", "reverse charge - VAT rozlicza nabywca (np. usługi z art. 28b dla podatnika UE) | KSeF FA(3): Adnotacje P_18=1", d => d.OznOdwrotneObciazenie, (d, v) => d.OznOdwrotneObciazenie = v),
            new ProceduraJpkDef("FP", "FP - faktura do paragonu", "faktura wystawiona do paragonu (art. 109 ust. 3d) | JPK_V7M: TypDokumentu FP | KSeF FA(3): FP=1", d => d.OznFP, (d, v) => d.OznFP = v),
            new ProceduraJpkDef("MARZA_BIURA", "Procedura marży - biura podróży", "usługi turystyki opodatkowane marżą (art. 119) | JPK_V7M: MR_T | KSeF FA(3): PMarzy + P_PMarzy_2", d => d.OznMarza, (d, v) => d.OznMarza = v),
            new ProceduraJpkDef("MARZA_UZYWANE", "Procedura marży - towary używane", "dostawa towarów używanych opodatkowana marżą (art. 120) | JPK_V7M: MR_UZ | KSeF FA(3): PMarzy + P_PMarzy_3_1", d => d.OznMR_UZ, (d, v) => d.OznMR_UZ = v),
            new ProceduraJpkDef("MARZA_SZTUKA", "Procedura marży - dzieła sztuki", "dostawa dzieł sztuki opodatkowana marżą (art. 120) | JPK_V7M: MR_UZ | KSeF FA(3): PMarzy + P_PMarzy_3_2", d => false, (d, v) => { if (v) d.OznMR_UZ = true; }),
            new ProceduraJpkDef("MARZA_ANTYKI", "Procedura marży - przedmioty kolekcjonerskie i antyki", "dostawa przedmiotów kolekcjonerskich i antyków opodatkowana marżą (art. 120) | JPK_V7M: MR_UZ | KSeF FA(3): PMarzy + P_PMarzy_3_3", d => false, (d, v) => { if (v) d.OznMR_UZ = true; }),
            new ProceduraJpkDef("P_23", "P_23 - faktura WE uproszczona, podatek rozlicza ostatni podatnik (adnotacja art. 136 ust. 1)", "wewnątrzwspólnotowa transakcja trójstronna uproszczona - adnotacja z art. 136 ust. 1 | KSeF FA(3): Adnotacje P_23=1", d => d.OznP_23, (d, v) => d.OznP_23 = v),
        };

        /// <summary>
        /// Podstawy zwolnienia od VAT wraz z elementem FA(3) (P_19A/P_19B/P_19C) i treścią podstawy prawnej.
        /// </summary>
        public static readonly PodstawaZwolnieniaDef[] PodstawyZwolnienia = new[]
        {
            new PodstawaZwolnieniaDef("ZW_113", "ZW_113 - Zwolnienie podmiotowe (art. 113 ust. 1 i 9 ustawy o VAT)", "P_19A", "art. 113 ust. 1 i 9 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_2", "ZW_2 - Towary (art. 43 ust. 1 pkt 2 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 2 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_18", "ZW_18 - Usługi w zakresie opieki medycznej (art. 43 ust. 1 pkt 18 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 18 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_19A", "ZW_19A - Usługi lekarza, lekarza dentysty (art. 43 ust. 1 pkt 19 lit. a ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 19 lit. a ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_19B", "ZW_19B - Usługi pielęgniarskie (art. 43 ust. 1 pkt 19 lit. b ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 19 lit. b ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_19D", "ZW_19D - Usługi psychologów (art. 43 ust. 1 pkt 19 lit. d ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 19 lit. d ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_19", "ZW_19 - Usługi w zakresie opieki medycznej (art. 43 ust. 1 pkt 19 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 19 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_24A", "ZW_24A - Opieka nad dziećmi i młodzieżą (art. 43 ust. 1 pkt 24 lit. a ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 24 lit. a ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_26", "ZW_26 - Usługi kształcenia (art. 43 ust. 1 pkt 26 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 26 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_27", "ZW_27 - Korepetycje udzielane (art. 43 ust. 1 pkt 27 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 27 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_28", "ZW_28 - Nauczanie języków (art. 43 ust. 1 pkt 28 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 28 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_29", "ZW_29 - Szkolenia BHP i inne (art. 43 ust. 1 pkt 29 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 29 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_33B", "ZW_33B - Artyści wynagradzani (art. 43 ust. 1 pkt 33 lit. b ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 33 lit. b ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_36", "ZW_36 - Najem nieruchomości (art. 43 ust. 1 pkt 36 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 36 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_37", "ZW_37 - Usługi ubezpieczeniowe (art. 43 ust. 1 pkt 37 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 37 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_39", "ZW_39 - Udzielanie poręczeń (art. 43 ust. 1 pkt 39 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 39 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_40", "ZW_40 - Usługi finansowe (art. 43 ust. 1 pkt 40 ustawy o VAT)", "P_19A", "art. 43 ust. 1 pkt 40 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_43", "ZW_43 - Zwolnienie ogólne (art. 43 ust. 1 ustawy o VAT)", "P_19A", "art. 43 ust. 1 ustawy o VAT"),
            new PodstawaZwolnieniaDef("ZW_DYR_132", "ZW_DYR_132 - Dyrektywa UE (art. 132 ust. 1 dyrektywy 2006/112/WE)", "P_19B", "art. 132 ust. 1 dyrektywy 2006/112/WE"),
            new PodstawaZwolnieniaDef("ZW_DYR_135", "ZW_DYR_135 - Dyrektywa UE (art. 135 ust. 1 dyrektywy 2006/112/WE)", "P_19B", "art. 135 ust. 1 dyrektywy 2006/112/WE"),
            new PodstawaZwolnieniaDef("ZW_DYR", "ZW_DYR - Dyrektywa UE (inny przepis dyrektywy 2006/112/WE)", "P_19B", "zwolnienie na podstawie dyrektywy 2006/112/WE"),
            new PodstawaZwolnieniaDef("ZW_INNA", "ZW_INNA - Inna podstawa prawna zwolnienia od podatku", "P_19C", "zwolnienie na podstawie innych przepisow"),
        };

        /// <summary>Szuka podstawy po kodzie (np. ZW_113, ZW_18), bez rozróżniania wielkości liter.</summary>
        public static PodstawaZwolnieniaDef ZnajdzPodstawe(string kod)
        {
            // A null, empty or all-whitespace code means no basis is set, so the method returns
            // null rather than searching.
            if (string.IsNullOrWhiteSpace(kod)) return null;
            // Trims the input and compares it ignoring case, so " zw_113 " finds the ZW_113 entry.
            // A code that is not in the table also returns null.
            kod = kod.Trim();
            return PodstawyZwolnienia.FirstOrDefault(p => string.Equals(p.Kod, kod, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// These eight codes are a subset of the Kod values in Definicje, listed in an order of
        /// their own. Nothing in this class reads the array.
        /// </summary>
        public static readonly string[] KodyProcedurFa = new[]
        {
            "WSTO_EE", "TT_D", "IED", "I_42", "I_63", "B_SPV_DOSTAWA", "B_SPV", "B_MPV_PROWIZJA"
        };

        /// <summary>
        /// Składa wycenę: prefiks nazwy sposobu rozliczenia (do pierwszego "; "), tokeny zaznaczonych procedur
        /// oraz token podstawy zwolnienia. Wynik jest przycinany do 250 znaków.
        /// </summary>
        public static string ZbudujWycene(Dokument d)
        {
            // A null document, a null SposobRozliczenia or a null Name each give an empty prefix,
            // so the result can begin directly with "; ".
            string prefiks = d?.SposobRozliczenia?.Name ?? string.Empty;
            // Keeps only the text before the first "; " so that later separators in the name are
            // not mixed up with the token list. For example, a name of "Przelew; 14 dni" gives the
            // prefix "Przelew".
            int i = prefiks.IndexOf("; ", StringComparison.Ordinal);
            if (i >= 0) prefiks = prefiks.Substring(0, i);

            var sb = new StringBuilder(prefiks);
            // With a null document the result is just the prefix. In practice that is always an
            // empty string, because a null d also gives an empty prefix.
            if (d != null)
            {
                // Tokens are appended in Definicje order, not in the order the flags were set. The
                // MARZA_SZTUKA and MARZA_ANTYKI getters always return false, so their tokens never
                // appear here; a document marked that way shows only the MARZA_UZYWANE token,
                // through OznMR_UZ.
                foreach (var def in Definicje)
                    if (def.Get(d)) sb.Append("; ").Append(def.Token);

                // ZnajdzPodstawe trims and ignores case, so a stored value such as "zw_113" still
                // adds the canonical token "ZW_113 - ". An unknown code adds nothing.
                var podstawa = ZnajdzPodstawe(d.PodstawaZwolnienia);
                if (podstawa != null) sb.Append("; ").Append(podstawa.Token);
            }

            // The result is cut at 250 characters, which can split or drop the last tokens.
            // Anything beyond the cut cannot be restored later by OdhaczZWyceny.
            return sb.Length > 250 ? sb.ToString(0, 250) : sb.ToString();
        }

        /// <summary>
        /// Odwrotność ZbudujWycene(): czyści znaczniki wszystkich procedur, a potem ustawia je
        /// na podstawie tokenów wyceny; ustawia też podstawę zwolnienia z pierwszego pasującego tokenu.
        /// </summary>
        public static void OdhaczZWyceny(Dokument d, string wycena)
        {
            // A null document is left alone and no exception is thrown.
            if (d == null) return;
            // A null text is treated as empty, so every procedure flag is cleared and
            // PodstawaZwolnienia ends up null.
            wycena = wycena ?? string.Empty;

            // Everything is cleared first, so flags that are absent from the text end up false.
            // The MARZA_SZTUKA and MARZA_ANTYKI setters ignore false, but OznMR_UZ is still
            // cleared by the MARZA_UZYWANE setter in this same pass.
            foreach (var def in Definicje) def.Set(d, false);
            // Matching is an ordinal substring test against the whole text, the prefix included.
            // Any number of procedures can be switched on, and the art and antiques tokens both
            // end up as OznMR_UZ = true.
            foreach (var def in Definicje)
                if (wycena.IndexOf(def.Token, StringComparison.Ordinal) >= 0) def.Set(d, true);

            // Any "SW -" or "EE -" also turns on WSTO_EE, on top of the SW and EE flags set above.
            if (wycena.IndexOf("SW -", StringComparison.Ordinal) >= 0) d.OznWSTO_EE = true;
            if (wycena.IndexOf("EE -", StringComparison.Ordinal) >= 0) d.OznWSTO_EE = true;

            // Resets the basis and then takes the first entry, in PodstawyZwolnienia order, whose
            // token occurs in the text. A summary holding both "ZW_113 - " and "ZW_18 - "
            // therefore gives ZW_113, and text with no token leaves the field null.
            d.PodstawaZwolnienia = null;
            foreach (var podstawa in PodstawyZwolnienia)
            {
                if (wycena.IndexOf(podstawa.Token, StringComparison.Ordinal) >= 0)
                {
                    d.PodstawaZwolnienia = podstawa.Kod;
                    break;
                }
            }
        }

        /// <summary>
        /// Wykrywa w tekście pozycji/towaru znacznik "(PROC xxx)" i zwraca kod procedury (np. MARZA_BIURA).
        /// Sam nie ustawia żadnego znacznika dokumentu.
        /// </summary>
        public static string WykryjProcedure(string tekst)
        {
            // A null, empty or all-whitespace text has no marker, so the method returns null.
            if (string.IsNullOrWhiteSpace(tekst)) return null;
            // Only the first "(PROC " is read, and it is found ignoring case, so "(proc x)" also
            // matches. The space after PROC is required: "(PROCX)" does not match.
            int idx = tekst.IndexOf("(PROC ", StringComparison.OrdinalIgnoreCase);
            if (idx < 0) return null;
            // The rest of the string begins right after the marker. The code runs from there up to
            // the first ')' or, when there is no ')', to the end of the text.
            string rest = tekst.Substring(idx + "(PROC ".Length);
            int close = rest.IndexOf(')');
            // Trims and upper-cases the code, so "Wycieczka (proc marza_biura )" gives
            // "MARZA_BIURA". The result is not checked against Definicje, so any text between the
            // marker and ')' is returned.
            string kod = (close >= 0 ? rest.Substring(0, close) : rest).Trim().ToUpperInvariant();
            // An empty code, as in "(PROC )", gives null, so callers never receive an empty
            // string.
            return kod.Length > 0 ? kod : null;
        }

        /// <summary>
        /// Kody procedur wykryte w pozycjach dokumentu (nazwa pozycji, nazwa towaru, tagi towaru).
        /// </summary>
        public static HashSet<string> WyliczProceduryZPozycji(Dokument dok)
        {
            // Comparison is ordinal, but WykryjProcedure upper-cases every code it returns, so the
            // same code found on several positions is stored once.
            var znalezione = new HashSet<string>(StringComparer.Ordinal);
            // A null document or a null position list gives an empty set.
            foreach (var p in dok?.PozycjeDokumentu ?? Enumerable.Empty<PozycjaDokumentu>())
            {
                // Each position gives at most one code, taken from the first source that has a
                // marker: the position name first, then the product name, then the product's tags.
                // A second marker further down that chain is ignored. A missing Towar passes null,
                // which WykryjProcedure turns into null.
                var kod = WykryjProcedure(p.NazwaPozycji)
                    ?? WykryjProcedure(p.Towar?.Name)
                    ?? WykryjProcedure(p.Towar?.WszystkieTag);
                if (kod != null) znalezione.Add(kod);
            }
            // Only the codes are returned. No document flag is changed here, so the caller decides
            // whether to apply them, for example through each definition's setter.
            return znalezione;
        }
    }
}
