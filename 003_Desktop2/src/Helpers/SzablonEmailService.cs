/*
 * Fills e-mail templates (a subject and a body) by replacing $-prefixed markers with data from a
 * document, a payment demand, or a loose set of values. Templates are read from the database
 * through FakturaDBContext. ZnajdzSzablon looks a type up and falls back to the general template,
 * and both PrzygotujDlaDokumentu and PrzygotujProsty use it. PrzygotujZWezwania has its own
 * lookup, which falls back to the default text of the demand type. The document and simple paths
 * build marker/value pairs for ZastapPary, while the demand path chains Replace calls directly.
 * The static arrays supply marker descriptions and type names to the UI, and each public Przygotuj
 * method returns null on any exception.
 */
using FakturaData;
using System;
using System.Globalization;
using System.Linq;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Przypisanie dokumentu do szablonu e-mail i podstawienie znaczników $... na wartości z dokumentu.
    /// </summary>
    public static class SzablonEmailService
    {
        /// <summary>
        /// Result of every Przygotuj method: the subject and the body after marker replacement. A
        /// null instance, not empty strings, means no template was available.
        /// </summary>
        public class WypelnionySzablon
        {
            public string Temat { get; set; }
            public string Tresc { get; set; }
        }

        /// <summary>Typ szablonu dla danego poziomu wezwania.</summary>
        public static SzablonEmailTyp TypSzablonuDlaWezwania(TypWezwaniaEnum typ)
        {
            // Only Wezwanie and WezwanieOstateczne have their own template types. Every other
            // value, including any enum value added later, maps to the reminder template.
            switch (typ)
            {
                case TypWezwaniaEnum.Wezwanie:
                    return SzablonEmailTyp.WezwaniaWezwanie;
                case TypWezwaniaEnum.WezwanieOstateczne:
                    return SzablonEmailTyp.WezwaniaOstateczne;
                default:
                    return SzablonEmailTyp.WezwaniaPrzypomnienie;
            }
        }

        /// <summary>
        /// Szablon e-mail dla wezwania do zapłaty. Zwraca null, gdy brak szablonu
        /// i domyślnego tekstu danego typu wezwania.
        /// </summary>
        public static WypelnionySzablon PrzygotujZWezwania(TypWezwaniaEnum typ, string numer,
            DateTime? dataDokumentu, DateTime? terminPlatnosci, decimal? kwota,
            Podatnik firma, Kotrahent dluznik, int dniNaZaplate, string kontoOpis)
        {
            // Any exception here returns null, the same result as a missing template. This covers
            // database errors and failures in the RTF converter, so callers cannot tell the cases
            // apart.
            try
            {
                // Szablon powiązany ze szczeblem wezwania, potem domyślny tekst typu wezwania
                string tresc;
                // Starts as null so that, when no subject is found, the fixed fallback subject
                // below is used.
                string temat = null;
                using (FakturaDBContext ctx = new FakturaDBContext())
                {
                    SzablonEmailTyp docelowy = TypSzablonuDlaWezwania(typ);
                    // FirstOrDefault without ordering: if several templates share a type, which
                    // one is returned is not defined here.
                    SzablonEmail szablon = ctx.SzablonyEmail.FirstOrDefault(s => s.Typ == docelowy);

                    // A stored template counts only if its body is non-blank. A template with a
                    // subject but an empty body drops to the fallback, and its subject is ignored.
                    if (szablon != null && !string.IsNullOrWhiteSpace(szablon.Tresc))
                    {
                        tresc = szablon.Tresc;
                        temat = szablon.Temat;
                    }
                    else
                    {
                        // The fallback source is the demand-type entry whose enum matches. If it
                        // is missing or its default text is blank, the method returns null.
                        TypWezwania slownik = ctx.TypyWezwania.FirstOrDefault(t => t.TypWezwaniaEnum == typ);
                        if (slownik == null || string.IsNullOrWhiteSpace(slownik.DomyslnyTekst))
                            return null;
                        // The default text is RTF, converted to plain text, and then line breaks
                        // become HTML <br>. "\r\n" is replaced first: replacing "\n" alone would
                        // leave a stray "\r" before each <br>.
                        tresc = PodgladTekstuConverter.PelnyTekstZRtf(slownik.DomyslnyTekst)
                            .Replace("\r\n", "<br>").Replace("\n", "<br>");
                        // The subject comes from the same RTF default text, so both parts of the
                        // fallback share one source.
                        temat = PodgladTekstuConverter.TytulZSzablonu(slownik.DomyslnyTekst);
                    }
                }

                // Znaczniki danych do konkretnego wezwania
                string wynik = tresc
                    .Replace("$NUMER_FAKTURY", numer ?? "")
                    .Replace("$KWOTA_DO_ZAPLATY", kwota.HasValue ? kwota.Value.ToString("C", new CultureInfo("pl-PL")) : "")
                    .Replace("$DATA_WYSTAWIENIA", dataDokumentu.HasValue ? dataDokumentu.Value.ToShortDateString() : "")
                    .Replace("$NAZWA_DOK", "dokument")
                    .Replace("$NABYWCA", dluznik != null ? (dluznik.Name ?? "") : "")
                    .Replace("$FIRMA_NAZWA", firma != null ? (firma.Name ?? "") : "")
                    .Replace("$FIRMA_MAIL", firma != null ? (firma.Email ?? "") : "")
                    .Replace("$FIRMA_WWW", firma != null ? (firma.WWW ?? "") : "")
                    .Replace("$FIRMA_ADRES", firma != null
                        ? (firma.Adress + ", " + firma.Code + " " + firma.City).Trim(' ', ',') : "")
                    .Replace("$KONTO_NAZWA", "")
                    .Replace("$KONTO_NR", kontoOpis ?? "")
                    // znaczniki specyficzne dla pisma o wezwaniu do zapłaty
                    .Replace("$NAZWA_FIRMY", dluznik != null ? (dluznik.Name ?? "") : "")
                    .Replace("$ADRES_FIRMY", dluznik != null ? (dluznik.Adress ?? "") : "")
                    .Replace("$KOD_FIRMY", dluznik != null ? (dluznik.Code ?? "") : "")
                    .Replace("$MIEJSCOWOSC_FIRMY", dluznik != null ? (dluznik.City ?? "") : "")
                    .Replace("$NADAWCA", firma != null ? (firma.Name ?? "") : "")
                    .Replace("$ADRES_NADAWCY", firma != null ? (firma.Adress ?? "") : "")
                    .Replace("$KOD_NADAWCY", firma != null ? (firma.Code ?? "") : "")
                    .Replace("$MIEJSCOWOSC_NADAWCY", firma != null ? (firma.City ?? "") : "")
                    .Replace("$NIP_NADAWCY", firma != null ? (firma.NIP ?? "") : "")
                    .Replace("$TELEFON_NADAWCY", firma != null ? (firma.Phone ?? "") : "")
                    .Replace("$NUMER_FAKTURY", numer ?? "")
                    .Replace("$Z_DNIA", dataDokumentu.HasValue ? dataDokumentu.Value.ToShortDateString() : "")
                    .Replace("$TERMIN_PLATNOSCI", terminPlatnosci.HasValue ? terminPlatnosci.Value.ToShortDateString() : "")
                    .Replace("$DATA_PLATNOSCI", DateTime.Today.AddDays(dniNaZaplate).ToShortDateString())
                    .Replace("$DATA_DZISIAJ", DateTime.Today.ToShortDateString())
                    .Replace("$KWOTA", kwota.HasValue ? kwota.Value.ToString("0.00") : "")
                    .Replace("$KONTO", kontoOpis ?? "")
                    .Replace("$DNI", dniNaZaplate.ToString())
                    .Replace("$PODPIS", firma != null ? (firma.Name ?? "") : "");

                // The body chain above is order-sensitive because each Replace is a plain
                // substring swap. $KWOTA_DO_ZAPLATY, $KONTO_NAZWA and $KONTO_NR are handled before
                // $KWOTA and $KONTO; otherwise the shorter marker would consume their prefix and
                // leave "_DO_ZAPLATY" or "_NR" behind. For kwota 1234.5, $KWOTA_DO_ZAPLATY becomes
                // pl-PL currency text, while $KWOTA becomes "0.00"-formatted text in the current
                // culture. With dniNaZaplate 14, $DATA_PLATNOSCI is today plus 14 days.
                string tematWynik;
                // Fallback subject: numer "FV/7" gives "Wezwanie do zapłaty - FV/7", and a blank
                // numer gives just "Wezwanie do zapłaty".
                if (string.IsNullOrWhiteSpace(temat))
                    tematWynik = "Wezwanie do zapłaty" + (string.IsNullOrWhiteSpace(numer) ? "" : " - " + numer);
                else
                    tematWynik = temat
                        .Replace("$NUMER_FAKTURY", numer ?? "")
                        .Replace("$NAZWA_DOK", "dokument")
                        .Replace("$KWOTA_DO_ZAPLATY", kwota.HasValue ? kwota.Value.ToString("C", new CultureInfo("pl-PL")) : "")
                        .Replace("$DATA_WYSTAWIENIA", dataDokumentu.HasValue ? dataDokumentu.Value.ToShortDateString() : "");

                // The subject supports only four markers: $NUMER_FAKTURY, $NAZWA_DOK,
                // $KWOTA_DO_ZAPLATY and $DATA_WYSTAWIENIA. Any other marker in a stored subject
                // stays as literal text.
                return new WypelnionySzablon
                {
                    Temat = tematWynik,
                    Tresc = wynik
                };
            }
            catch
            {
                // Same null as "no template": the caller's fallback handling also covers every
                // exception.
                return null;
            }
        }

        /// <summary>
        /// Looks the display name up in OpcjeTypow. A value missing from that array, such as
        /// SzablonEmailTyp.Wezwania, falls back to its enum name from ToString.
        /// </summary>
        public static string NazwaTypu(SzablonEmailTyp typ)
        {
            OpcjaTypu o = OpcjeTypow.FirstOrDefault(x => x.Wartosc == typ);
            return o != null ? o.Nazwa : typ.ToString();
        }

        /// <summary>Grupa listy szablonów: Dokumenty / Wezwania.</summary>
        public static string KategoriaSzablonu(SzablonEmailTyp typ)
        {
            // Groups the four demand-related values under "Wezwania". All other values, including
            // the interest and accounting note types, land in "Dokumenty".
            switch (typ)
            {
                case SzablonEmailTyp.Wezwania:
                case SzablonEmailTyp.WezwaniaPrzypomnienie:
                case SzablonEmailTyp.WezwaniaWezwanie:
                case SzablonEmailTyp.WezwaniaOstateczne:
                    return "Wezwania";
                default:
                    return "Dokumenty";
            }
        }

        /// <summary>
        /// Nazwa typu w liście grupowanej (Dokumenty/Wezwania) – bez prefiksu „Wezwania:”,
        /// bo nagłówek grupy już go zawiera.
        /// </summary>
        public static string NazwaTypuWGrupie(SzablonEmailTyp typ)
        {
            string nazwa = NazwaTypu(typ);
            const string pref = "Wezwania: ";
            // Ordinal prefix check. For "Wezwania: przypomnienie" the prefix is cut and the next
            // character is upper-cased, which gives "Przypomnienie". Names without the prefix are
            // returned unchanged.
            if (nazwa.StartsWith(pref, StringComparison.Ordinal))
            {
                char pierwsza = char.ToUpper(nazwa[pref.Length]);
                return pierwsza + nazwa.Substring(pref.Length + 1);
            }
            return nazwa;
        }

        /// <summary>Typ szablonu wynikający z typu dokumentu (kategorii).</summary>
        public static SzablonEmailTyp TypDlaDokumentu(Dokument dokument)
        {
            // The "as" cast plus null-conditional chain yields null when the document is not a
            // DokumentBase or any link in the chain is null. In that case the general template
            // type is used.
            KategorieDokumentowEnum? kat = (dokument as DokumentBase)
                ?.TypDokumentu?.KategoriaDokumentow?.KategorieDokumentowEnum;

            if (kat.HasValue)
            {
                // Only four categories have their own template type. Any other category falls
                // through to Ogolny.
                switch (kat.Value)
                {
                    case KategorieDokumentowEnum.DokumentySprzedazowe:
                        return SzablonEmailTyp.DokumentySprzedazy;
                    case KategorieDokumentowEnum.DokumentyZamowienia:
                        return SzablonEmailTyp.Zamowienia;
                    case KategorieDokumentowEnum.DokumentyMagazynowe:
                        return SzablonEmailTyp.DokumentyMagazynowe;
                    case KategorieDokumentowEnum.DokumentyKasowe:
                        return SzablonEmailTyp.DokumentyKasowe;
                }
            }
            return SzablonEmailTyp.Ogolny;
        }

        /// <summary>Znajduje szablon po typie; gdy brak, szablon ogólny.</summary>
        public static SzablonEmail ZnajdzSzablon(SzablonEmailTyp typ, FakturaDBContext ctx)
        {
            // Two queries at most: the requested type, then Ogolny. The result is null only when
            // neither template exists.
            SzablonEmail s = ctx.SzablonyEmail.FirstOrDefault(z => z.Typ == typ);
            if (s == null)
                s = ctx.SzablonyEmail.FirstOrDefault(z => z.Typ == SzablonEmailTyp.Ogolny);
            return s;
        }

        /// <summary>Wypełnia szablon danymi dokumentu. Zwraca null, gdy brak szablonu.</summary>
        public static WypelnionySzablon PrzygotujDlaDokumentu(Dokument dokument, SzablonEmailTyp? wymusTyp = null)
        {
            try
            {
                // The context lives only for the template lookup and the replacement. The document
                // itself comes from the caller and is not loaded through this context.
                using (FakturaDBContext ctx = new FakturaDBContext())
                {
                    // wymusTyp overrides the type derived from the document category. Even a
                    // forced type still falls back to the general template when it has no entry.
                    SzablonEmail szablon = ZnajdzSzablon(wymusTyp ?? TypDlaDokumentu(dokument), ctx);
                    if (szablon == null)
                        return null;

                    // No additional text is passed, so $TRESC is always replaced with an empty
                    // string on this path.
                    return new WypelnionySzablon
                    {
                        Temat = Zastap(szablon.Temat, dokument, null),
                        Tresc = Zastap(szablon.Tresc, dokument, null)
                    };
                }
            }
            catch
            {
                // Exceptions from the lookup or from Zastap also end up as null here.
                return null;
            }
        }

        /// <summary>
        /// Zastępuje wszystkie znane znaczniki $... wartościami z dokumentu.
        /// Znaczniki niepasujące do danego dokumentu zastępowane są pustym tekstem.
        /// </summary>
        public static string Zastap(string tekst, Dokument dokument, string dodatkowaTresc)
        {
            // A null template gives "" and an empty one gives itself. Either way no marker work is
            // done.
            if (string.IsNullOrEmpty(tekst))
                return tekst ?? "";

            // Currency values are always formatted as Polish złoty. Dates use ToShortDateString,
            // so they follow the current culture.
            var pl = new CultureInfo("pl-PL");
            // With a null document every document- or company-based value below becomes an empty
            // string.
            Podatnik firma = dokument?.Podatnik;

            string termin = "";
            // The payment due date is derived, not stored: issue date plus TerminZaplaty.IloscDni,
            // for example an issue date plus 14 days. It stays empty when the document has no
            // payment term.
            if (dokument != null && dokument.TerminZaplaty != null)
                termin = ((DokumentBase)dokument).DataWystawienia.AddDays(dokument.TerminZaplaty.IloscDni).ToShortDateString();

            // A blank buyer name on the document falls back to the contractor's name.
            string nabywca = dokument?.NazwaNabywcy;
            if (string.IsNullOrWhiteSpace(nabywca))
                nabywca = dokument?.Kotrahent?.Name;

            string kontoNazwa = dokument?.KontoNazwaBanku;
            string kontoNr = dokument?.KontoNumer;

            // Trim removes spaces and commas only at the ends of the joined text. Inner empty
            // fields keep their separators, and the "NIP:" label remains when the NIP is empty.
            var sprzedawcaPelny = "";
            if (firma != null)
                sprzedawcaPelny = (firma.Name + ", " + firma.Adress + ", " + firma.Code + " " + firma.City
                    + ", NIP: " + firma.NIP).Trim(' ', ',');

            // The 19 markers here match the keys in PrzygotujProsty and the entries in
            // OpcjeZnacznikow. Adding a marker means updating all three. $KWOTA_DO_ZAPLATY uses
            // the remaining amount (Pozostalo), not the gross total.
            var pary = new[]
            {
                ("$DATA_WYSTAWIENIA", dokument != null ? ((DokumentBase)dokument).DataWystawienia.ToShortDateString() : ""),
                ("$TERMIN_PLATNOSCI", termin),
                ("$SPOSOB_PLATNOSCI", dokument?.FormaPlatnosci?.Name ?? ""),
                ("$KWOTA_DO_ZAPLATY", dokument != null ? dokument.Pozostalo.ToString("C", pl) : ""),
                ("$NUMER_FAKTURY", ((DokumentBase)dokument)?.NumerDokumentu ?? ""),
                ("$NR_ZAMOWIENIA", dokument?.NrZamowienia ?? ""),
                ("$SUMA_NETTO", dokument != null ? dokument.SumaNetto.ToString("C", pl) : ""),
                ("$SUMA_BRUTTO", dokument != null ? dokument.WartoscBrutto.ToString("C", pl) : ""),
                ("$KONTO_NAZWA", kontoNazwa ?? ""),
                ("$FIRMA_NAZWA", firma?.Name ?? ""),
                ("$FIRMA_ADRES", firma != null ? (firma.Adress + ", " + firma.Code + " " + firma.City).Trim(' ', ',') : ""),
                ("$FIRMA_WWW", firma?.WWW ?? ""),
                ("$FIRMA_MAIL", firma?.Email ?? ""),
                ("$SPRZEDAWCA", sprzedawcaPelny),
                ("$KONTO_NR", kontoNr ?? ""),
                ("$NAZWA_DOK", ((DokumentBase)dokument)?.TypDokumentu?.Name ?? ""),
                ("$WYSTAWIONO", dokument?.MiejsceWystawienia ?? ""),
                ("$NABYWCA", nabywca ?? ""),
                ("$TRESC", dodatkowaTresc ?? "")
            };

            // The same longest-first replacement is shared with PrzygotujProsty.
            return ZastapPary(tekst, pary);
        }

        /// <summary>
        /// Wypełnia szablon prostym zestawem wartości (bez obiektu dokumentu) –
        /// np. dla noty odsetkowej. Nieużyte znaczniki zostają puste.
        /// </summary>
        public static WypelnionySzablon PrzygotujProsty(SzablonEmailTyp typ, string nazwaDok, string numer,
            DateTime? dataWystawienia, DateTime? terminPlatnosci, decimal? kwota,
            Podatnik firma, string kontoOpis)
        {
            try
            {
                SzablonEmail szablon;
                // The context is disposed right after the lookup. The template's Temat and Tresc
                // strings are used afterwards.
                using (FakturaDBContext ctx = new FakturaDBContext())
                    szablon = ZnajdzSzablon(typ, ctx);
                if (szablon == null)
                    return null;

                // This path has no document object, so the pairs below fill only what the
                // parameters provide.
                var pl = new CultureInfo("pl-PL");
                string sprzedawca = "";
                if (firma != null)
                    sprzedawca = (firma.Name + ", " + firma.Adress + ", " + firma.Code + " " + firma.City
                        + ", NIP: " + firma.NIP).Trim(' ', ',');

                // Same marker keys as in Zastap, so a template written for documents also fills
                // here. Markers with no source value, such as $NABYWCA or $SUMA_NETTO, become
                // empty rather than staying as literal text.
                var pary = new[]
                {
                    ("$DATA_WYSTAWIENIA", dataWystawienia.HasValue ? dataWystawienia.Value.ToShortDateString() : ""),
                    ("$TERMIN_PLATNOSCI", terminPlatnosci.HasValue ? terminPlatnosci.Value.ToShortDateString() : ""),
                    ("$SPOSOB_PLATNOSCI", ""),
                    ("$KWOTA_DO_ZAPLATY", kwota.HasValue ? kwota.Value.ToString("C", pl) : ""),
                    ("$NUMER_FAKTURY", numer ?? ""),
                    ("$NR_ZAMOWIENIA", ""),
                    ("$SUMA_NETTO", ""),
                    ("$SUMA_BRUTTO", ""),
                    ("$KONTO_NAZWA", ""),
                    ("$FIRMA_NAZWA", firma?.Name ?? ""),
                    ("$FIRMA_ADRES", firma != null ? (firma.Adress + ", " + firma.Code + " " + firma.City).Trim(' ', ',') : ""),
                    ("$FIRMA_WWW", firma?.WWW ?? ""),
                    ("$FIRMA_MAIL", firma?.Email ?? ""),
                    ("$SPRZEDAWCA", sprzedawca),
                    ("$KONTO_NR", kontoOpis ?? ""),
                    ("$NAZWA_DOK", nazwaDok ?? ""),
                    ("$WYSTAWIONO", ""),
                    ("$NABYWCA", ""),
                    ("$TRESC", "")
                };

                return new WypelnionySzablon
                {
                    Temat = ZastapPary(szablon.Temat, pary),
                    Tresc = ZastapPary(szablon.Tresc, pary)
                };
            }
            catch
            {
                // Lookup and replacement failures also return null.
                return null;
            }
        }

        /// <summary>
        /// Replaces each marker with its value in a single pass over the pairs. A null or empty
        /// input is returned as "" or unchanged.
        /// </summary>
        private static string ZastapPary(string tekst, (string, string)[] pary)
        {
            if (string.IsNullOrEmpty(tekst))
                return tekst ?? "";
            // wyszukiwanie od najdłuższych – żaden znacznik nie połknie innego
            foreach (var p in pary.OrderByDescending(p => p.Item1.Length))
            {
                string wart = p.Item2;
                // A null value removes the marker instead of leaving it in place.
                tekst = tekst.Replace(p.Item1, wart ?? "");
            }
            return tekst;
        }

        /// <summary>
        /// Help list of the markers filled by Zastap and PrzygotujProsty. It holds the same 19
        /// tokens as their pair arrays.
        /// </summary>
        public static readonly ZnacznikOpis[] OpisyZnacznikow = new ZnacznikOpis[]
        {
            new ZnacznikOpis { Token = "$NAZWA_DOK", Opis = "typ dokumentu" },
            new ZnacznikOpis { Token = "$NUMER_FAKTURY", Opis = "numer dokumentu" },
            new ZnacznikOpis { Token = "$DATA_WYSTAWIENIA", Opis = "data wystawienia dokumentu" },
            new ZnacznikOpis { Token = "$TERMIN_PLATNOSCI", Opis = "termin zapłaty za dokument" },
            new ZnacznikOpis { Token = "$SPOSOB_PLATNOSCI", Opis = "forma płatności" },
            new ZnacznikOpis { Token = "$KWOTA_DO_ZAPLATY", Opis = "kwota pozostała do zapłaty" },
            new ZnacznikOpis { Token = "$SUMA_NETTO", Opis = "wartość netto dokumentu" },
            new ZnacznikOpis { Token = "$SUMA_BRUTTO", Opis = "wartość brutto dokumentu" },
            new ZnacznikOpis { Token = "$WYSTAWIONO", Opis = "miejsce wystawienia" },
            new ZnacznikOpis { Token = "$NR_ZAMOWIENIA", Opis = "numer zamówienia" },
            new ZnacznikOpis { Token = "$NABYWCA", Opis = "nazwa nabywcy" },
            new ZnacznikOpis { Token = "$FIRMA_NAZWA", Opis = "nazwa Twojej firmy" },
            new ZnacznikOpis { Token = "$FIRMA_ADRES", Opis = "adres Twojej firmy" },
            new ZnacznikOpis { Token = "$FIRMA_WWW", Opis = "adres strony internetowej firmy" },
            new ZnacznikOpis { Token = "$FIRMA_MAIL", Opis = "adres e-mail firmy" },
            new ZnacznikOpis { Token = "$SPRZEDAWCA", Opis = "pełne dane sprzedawcy" },
            new ZnacznikOpis { Token = "$KONTO_NAZWA", Opis = "nazwa banku" },
            new ZnacznikOpis { Token = "$KONTO_NR", Opis = "numer konta bankowego" },
            new ZnacznikOpis { Token = "$TRESC", Opis = "treść dodatkowa" }
        };

        /// <summary>Znaczniki wezwań do zapłaty – dane dłużnika i Twojej firmy.</summary>
        public static readonly ZnacznikOpis[] OpisyZnacznikowWezwania = new ZnacznikOpis[]
        {
            new ZnacznikOpis { Token = "$NAZWA_FIRMY", Opis = "nazwa dłużnika (odbiorcy wezwania)" },
            new ZnacznikOpis { Token = "$ADRES_FIRMY", Opis = "adres dłużnika" },
            new ZnacznikOpis { Token = "$KOD_FIRMY", Opis = "kod pocztowy dłużnika" },
            new ZnacznikOpis { Token = "$MIEJSCOWOSC_FIRMY", Opis = "miejscowość dłużnika" },
            new ZnacznikOpis { Token = "$NADAWCA", Opis = "nazwa Twojej firmy" },
            new ZnacznikOpis { Token = "$ADRES_NADAWCY", Opis = "adres Twojej firmy" },
            new ZnacznikOpis { Token = "$KOD_NADAWCY", Opis = "kod pocztowy Twojej firmy" },
            new ZnacznikOpis { Token = "$MIEJSCOWOSC_NADAWCY", Opis = "miejscowość Twojej firmy" },
            new ZnacznikOpis { Token = "$NIP_NADAWCY", Opis = "NIP Twojej firmy" },
            new ZnacznikOpis { Token = "$TELEFON_NADAWCY", Opis = "telefon Twojej firmy" },
            new ZnacznikOpis { Token = "$NUMER_FAKTURY", Opis = "numer dokumentu (lub lista przy wezwaniu zbiorczym)" },
            new ZnacznikOpis { Token = "$Z_DNIA", Opis = "data wystawienia dokumentu" },
            new ZnacznikOpis { Token = "$TERMIN_PLATNOSCI", Opis = "termin płatności dokumentu" },
            new ZnacznikOpis { Token = "$KWOTA", Opis = "kwota zaległości" },
            new ZnacznikOpis { Token = "$KONTO", Opis = "nazwa i numer konta bankowego" },
            new ZnacznikOpis { Token = "$DNI", Opis = "liczba dni na zapłatę" },
            new ZnacznikOpis { Token = "$DATA_DZISIAJ", Opis = "data wystawienia wezwania" },
            new ZnacznikOpis { Token = "$DATA_PLATNOSCI", Opis = "nowy termin zapłaty (data wezwania + dni)" },
            new ZnacznikOpis { Token = "$PODPIS", Opis = "podpis pod wezwaniem" }
        };

        /// <summary>
        /// A marker token together with its user-facing description, used by both help arrays.
        /// </summary>
        public class ZnacznikOpis
        {
            public string Token { get; set; }
            public string Opis { get; set; }
        }

        /// <summary>
        /// Pairs a template type with its display name. ToString returns Nazwa so that list
        /// controls show the name.
        /// </summary>
        public class OpcjaTypu
        {
            public SzablonEmailTyp Wartosc { get; set; }
            public string Nazwa { get; set; }
            public override string ToString() { return Nazwa; }
        }

        /// <summary>
        /// Source for NazwaTypu and NazwaTypuWGrupie. Names starting with "Wezwania: " get that
        /// prefix removed in grouped lists. A type missing from this array is shown by its enum
        /// name.
        /// </summary>
        public static readonly OpcjaTypu[] OpcjeTypow = new OpcjaTypu[]
        {
            new OpcjaTypu { Wartosc = SzablonEmailTyp.Ogolny, Nazwa = "Ogólny" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.DokumentySprzedazy, Nazwa = "Dokumenty sprzedaży" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.Zamowienia, Nazwa = "Dok. zamówień" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.WezwaniaPrzypomnienie, Nazwa = "Wezwania: przypomnienie" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.WezwaniaWezwanie, Nazwa = "Wezwania: wezwanie do zapłaty" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.WezwaniaOstateczne, Nazwa = "Wezwania: ostateczne wezwanie" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.ZestawieniaDokumentow, Nazwa = "Zestawienia dok." },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.DokumentyMagazynowe, Nazwa = "Dok. magazynowe" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.DokumentyKasowe, Nazwa = "Dok. kasowe" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.NotyOdsetkowe, Nazwa = "Noty odsetkowe" },
            new OpcjaTypu { Wartosc = SzablonEmailTyp.NotyKsiegowe, Nazwa = "Noty księgowe" }
        };
    }
}
