/*
 * Seeds the lookup tables by comparing each one against a fixed list or an enum and adding only
 * rows whose key (name, symbol or enum value) is missing, then calling SaveChanges. The methods
 * are static and take the context, so the caller chooses which to run. EnsureDocumentTypes relies
 * on KlasyfikujGrupe and NazwaTypu from DokumentTypy, and EnsureProfileUprawnien ensures the
 * Pracownik profile on both of its paths. Existing rows are left as they are, except that
 * EnsureRodzajPodatnikaNazwy fills in a blank name.
 */
using System;
using System.Linq;

namespace FakturaData
{
    /// <summary>
    /// Uzupełnianie słowników przy starcie programu. Każda metoda dodaje tylko brakujące wpisy,
    /// więc kolejne uruchomienie niczego nie dubluje.
    /// </summary>
    public partial class FakturaDBContext
    {
        public static void EnsureSposobyRozliczenia(FakturaDBContext ctx)
        {
            // The name is the match key, so renaming the row in the database makes the next run
            // add another 'Metoda kasowa'.
            if (!ctx.SposobyRozliczenia.Any(x => x.Name == "Metoda kasowa"))
                ctx.SposobyRozliczenia.Add(new SposobRozliczenia { Name = "Metoda kasowa" });
            ctx.SaveChanges();
        }

        /// <summary>
        /// Rodzaj podatnika dla każdej wartości RodzajPodatnikaEnum, z nazwą wyświetlaną.
        /// </summary>
        public static void EnsureRodzajPodatnikaNazwy(FakturaDBContext ctx)
        {
            // Only OsobaFizyczna gets 'Osoba fizyczna'; every other enum value is named 'Podmiot
            // niebędący osobą fizyczną'.
            foreach (RodzajPodatnikaEnum r in Enum.GetValues(typeof(RodzajPodatnikaEnum)))
            {
                string nazwa = r == RodzajPodatnikaEnum.OsobaFizyczna ? "Osoba fizyczna" : "Podmiot niebędący osobą fizyczną";
                var wpis = ctx.RodzajePodatnika.FirstOrDefault(x => x.RodzajPodatnikaEnum == r);
                // A row with a null, empty or whitespace Name is fixed in place; a row with any
                // other name is kept even if it differs from the default.
                if (wpis == null)
                    ctx.RodzajePodatnika.Add(new RodzajPodatnika { RodzajPodatnikaEnum = r, Name = nazwa });
                else if (string.IsNullOrWhiteSpace(wpis.Name))
                    wpis.Name = nazwa;
            }
            ctx.SaveChanges();
        }

        /// <summary>
        /// Słowniki faktury zawierają wszystkie nazwy z SlownikiDomyslne (jednostki, waluty, stawki
        /// VAT, terminy zapłaty).
        /// </summary>
        public static void EnsureSlownikiNazwyParytet(FakturaDBContext ctx)
        {
            // Matched by name; only 'szt.' is created as Domyslna, and existing rows are never
            // re-flagged, so the default unit stays whatever the table already says.
            foreach (var jm in SlownikiDomyslne.JednostkiMiary)
                if (!ctx.JednostkiMiary.Any(x => x.Name == jm))
                    ctx.JednostkiMiary.Add(new JednostkaMiary { Name = jm, Domyslna = jm == "szt." });

            // Each entry is a (symbol, culture) pair; the culture is written only when the
            // currency row is created.
            foreach (var (symbol, kultura) in SlownikiDomyslne.Waluty)
                if (!ctx.Waluty.Any(x => x.Name == symbol))
                    ctx.Waluty.Add(new Waluta { Name = symbol, CultureInfo = kultura });

            // Newly added rates join whichever rate kind the query returns first, or a new 'Stawki
            // krajowe' kind that EF inserts together with the rates at SaveChanges.
            var rodzaj = ctx.RodzajeStawekVAT.FirstOrDefault();
            if (rodzaj == null)
            {
                rodzaj = new RodzajStawkiVAT { Name = "Stawki krajowe" };
                ctx.RodzajeStawekVAT.Add(rodzaj);
            }
            // Kolejnosc follows the position in SlownikiDomyslne.StawkiVAT and counts entries that
            // already exist, so the third entry always gets 3; Domyslna goes only to the first
            // entry, and only when that entry is the one being added.
            int kolejnosc = 0;
            foreach (var (nazwa, wartosc, _) in SlownikiDomyslne.StawkiVAT)
            {
                kolejnosc++;
                if (!ctx.StawkiVAT.Any(x => x.Name == nazwa))
                    ctx.StawkiVAT.Add(new StawkaVAT { Name = nazwa, Wartosc = wartosc, Kolejnosc = kolejnosc, Domyslna = kolejnosc == 1, RodzajStawki = rodzaj });
            }

            // An existing payment term keeps its day count even if the default list changes it.
            foreach (var (nazwa, dni) in SlownikiDomyslne.TerminyZaplaty)
                if (!ctx.TerminyZaplaty.Any(x => x.Name == nazwa))
                    ctx.TerminyZaplaty.Add(new TerminZaplaty { Name = nazwa, IloscDni = dni });
            ctx.SaveChanges();
        }

        /// <summary>
        /// Szablon e-mail dla każdego typu bez szablonu, z domyślnym tematem i treścią (znaczniki $...).
        /// Wezwania mają sam temat: bez treści SzablonEmailService bierze tekst typu wezwania.
        /// </summary>
        public static void EnsureSzablonyEmailDomyslne(FakturaDBContext ctx)
        {
            // One template per SzablonEmailTyp value, matched by type, so an edited subject or
            // body survives later runs.
            foreach (SzablonEmailTyp typ in Enum.GetValues(typeof(SzablonEmailTyp)))
                if (!ctx.SzablonyEmail.Any(x => x.Typ == typ))
                    ctx.SzablonyEmail.Add(new SzablonEmail { Typ = typ, Temat = TematDomyslny(typ), Tresc = TrescDomyslna(typ) });
            ctx.SaveChanges();
        }

        /// <summary>
        /// ZestawieniaDokumentow gets a fixed title, Wezwania and every member numbered at or above
        /// WezwaniaPrzypomnienie get the reminder subject, and the rest '$NAZWA_DOK nr
        /// $NUMER_FAKTURY'; because of the numeric comparison, enum order decides what counts as a
        /// reminder.
        /// </summary>
        private static string TematDomyslny(SzablonEmailTyp typ) =>
            typ == SzablonEmailTyp.ZestawieniaDokumentow ? "Zestawienie dokumentów"
            : (int)typ >= (int)SzablonEmailTyp.WezwaniaPrzypomnienie || typ == SzablonEmailTyp.Wezwania ? "Wezwanie do zapłaty - $NUMER_FAKTURY"
            : "$NAZWA_DOK nr $NUMER_FAKTURY";

        /// <summary>
        /// Uses the same reminder test as TematDomyslny, and the two must stay in step; a
        /// DokumentySprzedazy template gets the greeting, the document line, the gross value and
        /// due date line, then the sign-off with $FIRMA_NAZWA.
        /// </summary>
        private static string TrescDomyslna(SzablonEmailTyp typ)
        {
            if ((int)typ >= (int)SzablonEmailTyp.WezwaniaPrzypomnienie || typ == SzablonEmailTyp.Wezwania)
                return string.Empty;
            if (typ == SzablonEmailTyp.ZestawieniaDokumentow)
                return "Dzień dobry,<br>w załączniku przesyłamy zestawienie dokumentów.<br>Pozdrawiamy";
            return "Dzień dobry,<br>w załączniku przesyłamy dokument: $NAZWA_DOK nr $NUMER_FAKTURY z dnia $DATA_WYSTAWIENIA."
                + (typ == SzablonEmailTyp.DokumentySprzedazy ? "<br>Wartość brutto: $SUMA_BRUTTO, termin płatności: $TERMIN_PLATNOSCI." : "")
                + (typ == SzablonEmailTyp.NotyOdsetkowe ? "<br>Kwota do zapłaty: $KWOTA_DO_ZAPLATY." : "")
                + "<br>Pozdrawiamy<br>$FIRMA_NAZWA";
        }

        /// <summary>
        /// Typ dokumentu dla każdej wartości TypyDokumentowEnum, w kategorii wynikającej z typu.
        /// </summary>
        public static void EnsureDocumentTypes(FakturaDBContext ctx)
        {
            // Categories are saved first because the loop below finds each one with First(), a
            // database query that does not see unsaved rows.
            foreach (KategorieDokumentowEnum k in Enum.GetValues(typeof(KategorieDokumentowEnum)))
                if (!ctx.KategorieDokumentow.Any(x => x.KategorieDokumentowEnum == k))
                    ctx.KategorieDokumentow.Add(new KategoriaDokumentow { KategorieDokumentowEnum = k, Name = k.ToString() });
            ctx.SaveChanges();

            foreach (TypyDokumentowEnum typ in Enum.GetValues(typeof(TypyDokumentowEnum)))
            {
                // Types are matched by enum value; an existing type keeps its stored name and
                // category even if NazwaTypu or the grouping changes.
                if (ctx.TypyDokumentow.Any(x => x.TypyDokumentowEnum == typ))
                    continue;
                // E.g. PZ is Magazynowe and goes to DokumentyMagazynowe, while FVSprzedaz falls to
                // Faktury and DokumentySprzedazowe.
                var kategoria = KategoriaTypu(typ);
                ctx.TypyDokumentow.Add(new TypDokumentu
                {
                    TypyDokumentowEnum = typ,
                    Name = DokumentTypy.NazwaTypu(typ),
                    KategoriaDokumentowID = ctx.KategorieDokumentow.First(x => x.KategorieDokumentowEnum == kategoria).KategoriaDokumentowID
                });
            }
            // Saved before the numbering loop so every new type has a TypDokumentuID to reference.
            ctx.SaveChanges();

            // Numeracja każdego typu (od 1, wzorzec bazowy NR/ROK); użytkownik zmienia ją w kreatorze.
            TypNumeracji bazowy = null;
            // Any type without a Numeracja, new or old, gets one starting at 1; bazowy is looked
            // up at most once and shared, and if no 'NR/ROK' format exists a single new
            // TypNumeracji is attached to all of them.
            foreach (var typDokumentu in ctx.TypyDokumentow.ToList())
            {
                if (ctx.Numeracje.Any(x => x.TypDokumentuID == typDokumentu.TypDokumentuID))
                    continue;
                bazowy ??= ctx.TypyNumeracji.FirstOrDefault(x => x.Format == "NR/ROK") ?? new TypNumeracji { Name = "NR/ROK", Format = "NR/ROK" };
                ctx.Numeracje.Add(new Numeracja { TypDokumentuID = typDokumentu.TypDokumentuID, TypNumeracji = bazowy, NumeracjaOD = 1 });
            }
            ctx.SaveChanges();
        }

        /// <summary>
        /// Paragon and Rachunek groups, like Faktury, fall to default and become
        /// DokumentySprzedazowe.
        /// </summary>
        private static KategorieDokumentowEnum KategoriaTypu(TypyDokumentowEnum typ)
        {
            switch (DokumentTypy.KlasyfikujGrupe(typ))
            {
                case GrupaDokumentow.Magazynowe: return KategorieDokumentowEnum.DokumentyMagazynowe;
                case GrupaDokumentow.Kasowe: return KategorieDokumentowEnum.DokumentyKasowe;
                case GrupaDokumentow.OfertyZamowienia: return KategorieDokumentowEnum.DokumentyZamowienia;
                case GrupaDokumentow.Zakupy: return KategorieDokumentowEnum.DokumentyZakupowe;
                default: return KategorieDokumentowEnum.DokumentySprzedazowe;
            }
        }

        /// <summary>
        /// Formy płatności z SlownikiDomyslne; domyślna to przelew.
        /// </summary>
        public static void EnsurePaymentTypes(FakturaDBContext ctx)
        {
            // Only a name exactly equal to 'Przelew' is created as default; without such a name no
            // payment form is marked default here.
            foreach (var nazwa in SlownikiDomyslne.FormyPlatnosci)
                if (!ctx.FormyPlatnosci.Any(x => x.Name == nazwa))
                    ctx.FormyPlatnosci.Add(new FormaPlatnosci { Name = nazwa, Domyslna = nazwa == "Przelew" });
            ctx.SaveChanges();
        }

        /// <summary>
        /// Typ wezwania do zapłaty dla każdej wartości TypWezwaniaEnum, z domyślną treścią
        /// (znaczniki $... wypełnia wydruk wezwania).
        /// </summary>
        public static void EnsureTypyWezwania(FakturaDBContext ctx)
        {
            const string dane = " kwoty $KWOTA zł z tytułu faktury nr $NUMER_FAKTURY z dnia $Z_DNIA, płatnej do $TERMIN_PLATNOSCI.";
            var typy = new (TypWezwaniaEnum typ, string nazwa, string tekst)[]
            {
                (TypWezwaniaEnum.Przypomnienie, "Przypomnienie o płatności", "Uprzejmie przypominamy o zapłacie" + dane +
                    " Prosimy o wpłatę na konto $KONTO do $DATA_PLATNOSCI. Jeżeli należność została już uregulowana, prosimy uznać to pismo za nieaktualne."),
                (TypWezwaniaEnum.Wezwanie, "Wezwanie do zapłaty", "Wzywamy do zapłaty" + dane +
                    " Należność prosimy wpłacić na konto $KONTO w terminie $DNI dni, do $DATA_PLATNOSCI."),
                (TypWezwaniaEnum.WezwanieOstateczne, "Ostateczne wezwanie do zapłaty", "Ostatecznie wzywamy do zapłaty" + dane +
                    " Brak wpłaty na konto $KONTO do $DATA_PLATNOSCI spowoduje skierowanie sprawy na drogę sądową bez dalszych wezwań."),
            };
            // Only the three values in the array are seeded; a TypWezwaniaEnum value without an
            // entry gets no row.
            foreach (var (typ, nazwa, tekst) in typy)
                if (!ctx.TypyWezwania.Any(x => x.TypWezwaniaEnum == typ))
                    ctx.TypyWezwania.Add(new TypWezwania { TypWezwaniaEnum = typ, Name = nazwa, DomyslnyTekst = tekst });
            ctx.SaveChanges();
        }

        /// <summary>
        /// Systemowy profil administratora z dostępem do wszystkich modułów i grup dokumentów,
        /// tworzony gdy nie ma żadnego profilu, i systemowy profil „Pracownik” dla kolejnych użytkowników.
        /// </summary>
        public static void EnsureProfileUprawnien(FakturaDBContext ctx)
        {
            // Administrator is created only on an empty Profile table, so deleting or renaming it
            // later does not bring it back.
            if (ctx.Profile.Any())
            {
                EnsureProfilPracownik(ctx);
                return;
            }
            // The admin profile gets an allowed ProfilModul for every module and full rights in
            // every group; the group rows reference the profile object, so one SaveChanges stores
            // both.
            var profil = new Profil { Name = "Administrator", CzyAdministrator = true, CzySystemowy = true, Moduly = new System.Collections.Generic.List<ProfilModul>() };
            foreach (ModulAplikacji m in Enum.GetValues(typeof(ModulAplikacji)))
                profil.Moduly.Add(new ProfilModul { Modul = m, Dozwolony = true });
            ctx.Profile.Add(profil);
            foreach (GrupaDokumentow g in Enum.GetValues(typeof(GrupaDokumentow)))
                ctx.ProfilGrupyDokumentow.Add(new ProfilGrupaDokumentu { Profil = profil, Grupa = g, Wystawianie = true, Edycja = true, Usuwanie = true });
            ctx.SaveChanges();
            EnsureProfilPracownik(ctx);
        }

        /// <summary>
        /// Profil zwykłego użytkownika: wystawia i poprawia dokumenty, bez usuwania, bez modułu
        /// Ustawienia (konfiguracja, użytkownicy).
        /// </summary>
        private static void EnsureProfilPracownik(FakturaDBContext ctx)
        {
            // Matched by name and the system flag, so a user profile named 'Pracownik' without
            // CzySystemowy does not count and a system one is added beside it.
            if (ctx.Profile.Any(p => p.Name == "Pracownik" && p.CzySystemowy))
                return;
            var profil = new Profil { Name = "Pracownik", CzySystemowy = true, Moduly = new System.Collections.Generic.List<ProfilModul>() };
            foreach (ModulAplikacji m in Enum.GetValues(typeof(ModulAplikacji)))
                profil.Moduly.Add(new ProfilModul { Modul = m, Dozwolony = m != ModulAplikacji.Ustawienia });
            ctx.Profile.Add(profil);
            foreach (GrupaDokumentow g in Enum.GetValues(typeof(GrupaDokumentow)))
                ctx.ProfilGrupyDokumentow.Add(new ProfilGrupaDokumentu { Profil = profil, Grupa = g, Wystawianie = true, Edycja = true, Usuwanie = false });
            ctx.SaveChanges();
        }

        /// <summary>
        /// Słowniki przelewu do urzędu skarbowego i do ZUS: typy identyfikatora, lata (od pięciu
        /// lat wstecz do następnego), okresy (rok, półrocza, kwartały, miesiące), symbole
        /// formularzy i typy wpłaty ZUS.
        /// </summary>
        public static void EnsureSlownikiPrzelewow(FakturaDBContext ctx)
        {
            // Keyed by symbol; FullName is 'symbol - description', e.g. 'N - NIP'.
            foreach (var (symbol, opis) in new[] { ("N", "NIP"), ("R", "REGON"), ("P", "PESEL"), ("1", "dowód osobisty"), ("2", "paszport"), ("3", "inny dokument tożsamości") })
                if (!ctx.TypyIdentyfikatora.Any(x => x.Symbol == symbol))
                    ctx.TypyIdentyfikatora.Add(new TypIdentyfikatora { Symbol = symbol, Opis = opis, FullName = symbol + " - " + opis });

            // The range moves with the clock: for current year Y, years Y-5 to Y+1 (seven rows)
            // are ensured and older rows are not removed; Symbol is rok % 100 padded to two
            // digits, so a year ending in 07 gets '07'.
            for (int rok = DateTime.Today.Year - 5; rok <= DateTime.Today.Year + 1; rok++)
            {
                string nazwa = rok.ToString();
                if (!ctx.NumeryRokow.Any(x => x.Name == nazwa))
                    ctx.NumeryRokow.Add(new NumerRoku { Name = nazwa, Symbol = (rok % 100).ToString("00") });
            }

            // ile is the count of numbered periods: R yields one row with empty Numer and FullName
            // 'R - rok' after Trim, P yields 01-02, K 01-04 and M 01-12, 19 rows in all.
            foreach (var (symbol, opis, ile) in new[] { ("R", "rok", 0), ("P", "półrocze", 2), ("K", "kwartał", 4), ("M", "miesiąc", 12) })
                for (int i = ile == 0 ? 0 : 1; i <= ile; i++)
                {
                    string numer = ile == 0 ? "" : i.ToString("00");
                    if (!ctx.IdentyfikatoryOkresu.Any(x => x.Symbol == symbol && x.Numer == numer))
                        ctx.IdentyfikatoryOkresu.Add(new IdentyfikatorOkresu { Symbol = symbol, Numer = numer, Opis = opis, FullName = (symbol + " " + numer).Trim() + " - " + opis });
                }

            // Symbol has no hyphen and Opis keeps it, giving FullName like 'VAT7K - VAT-7K'.
            foreach (var (symbol, opis) in new[] { ("VAT7", "VAT-7"), ("VAT7K", "VAT-7K"), ("VAT8", "VAT-8"), ("VAT9M", "VAT-9M"), ("VAT12", "VAT-12"),
                ("PIT4R", "PIT-4R"), ("PIT8AR", "PIT-8AR"), ("PIT28", "PIT-28"), ("PIT36", "PIT-36"), ("PIT36L", "PIT-36L"), ("PIT37", "PIT-37"), ("PIT38", "PIT-38"),
                ("CIT8", "CIT-8"), ("PCC3", "PCC-3"), ("SD3", "SD-3") })
                if (!ctx.SymboleFormularza.Any(x => x.Symbol == symbol))
                    ctx.SymboleFormularza.Add(new SymbolFormularza { Symbol = symbol, Opis = opis, FullName = symbol + " - " + opis });

            foreach (var (symbol, nazwa) in new[] { ("S", "składka za jeden miesiąc"), ("M", "składka dłuższa niż miesiąc"), ("U", "układ ratalny"),
                ("T", "odroczenie terminu płatności"), ("D", "opłata dodatkowa"), ("E", "egzekucja"), ("A", "koszty upomnienia") })
                if (!ctx.TypyWplatyZUS.Any(x => x.Symbol == symbol))
                    ctx.TypyWplatyZUS.Add(new TypWplatyZUS { Symbol = symbol, FullName = nazwa });
            // One SaveChanges covers all five lookups, so a failed save stores none of this
            // method's additions.
            ctx.SaveChanges();
        }

        /// <summary>
        /// Źródło danych sklepu dla każdej wartości ZrodloDanychEnum.
        /// </summary>
        public static void EnsureZrodlaDanychWspierane(FakturaDBContext ctx)
        {
            // Name is the enum member name as written.
            foreach (ZrodloDanychEnum z in Enum.GetValues(typeof(ZrodloDanychEnum)))
                if (!ctx.ZrodlaDanych.Any(x => x.ZrodloDanychEnum == z))
                    ctx.ZrodlaDanych.Add(new ZrodloDanych { ZrodloDanychEnum = z, Name = z.ToString() });
            ctx.SaveChanges();
        }
    }
}
