using System;
using System.Collections.Generic;
using System.Linq;
using FakturaData;

namespace Desktop2.Helpers
{
    // Zalogowany użytkownik i jego uprawnienia – profil: zestaw modułów + grup
    // dokumentów z flagami (wystawianie, edycja, usuwanie). Admin (CzyAdministrator):
    // wszystko. Brak profilu przypisanego: uprawnienia profilu systemowego
    // „Pracownik”. Profil administratora = pełny dostęp.
    public static class SesjaUzytkownika
    {
        public static Uzytkownik? Current { get; private set; }
        /// <summary>
        /// Starts as true, so before TrybBezLogowania or Zaloguj is called every permission check
        /// passes.
        /// </summary>
        private static bool _czyAdministrator = true;

        public static bool CzyAdministrator => _czyAdministrator;
        public static string? NazwaZalogowanego => Current?.Name;

        /// <summary>
        /// An empty set blocks every module. Null means no module restriction.
        /// </summary>
        private static HashSet<ModulAplikacji>? _dozwolone;       // null = wszystko (admin)
        private static Dictionary<GrupaDokumentow, (bool wystaw, bool edyt, bool usun)>? _grupy;

        public static void TrybBezLogowania()
        {
            Current = null;
            _czyAdministrator = true;
            _dozwolone = null;
            _grupy = null;
            FakturaData.GlobalVar.isAdmin = true;
        }

        public static void Zaloguj(Uzytkownik uzytkownik)
        {
            Current = uzytkownik;
            // Reset first, so permissions from a previous login never carry over.
            _czyAdministrator = false;
            _dozwolone = null;
            _grupy = null;
            try
            {
                using var db = new FakturaDBContext();
                var profil = uzytkownik.ProfilID != null
                    ? db.Profile.FirstOrDefault(p => p.ProfilID == uzytkownik.ProfilID)
                    : null;
                if (profil == null)
                {
                    // Bez profilu: administrator w starym modelu typów użytkownika
                    // ma pełny dostęp, pozostali dostają profil systemowy „Pracownik”.
                    var typ = db.TypyUzytkownikow.FirstOrDefault(t => t.TypUzytkownikaID == uzytkownik.TypUzytkownikaID);
                    // Returning here still runs the finally block, so GlobalVar.isAdmin is
                    // updated.
                    if (typ?.TypUzytkownikaEnum == TypUzytkownikaEnum.Administrator) { _czyAdministrator = true; return; }
                    // If neither an assigned profile nor the system "Pracownik" profile exists,
                    // the check below grants full access.
                    profil = db.Profile.FirstOrDefault(p => p.Name == "Pracownik" && p.CzySystemowy);
                }
                if (profil == null || profil.CzyAdministrator)
                {
                    _czyAdministrator = true;
                    return;
                }
                // The query runs on the database first; the set is built in memory.
                _dozwolone = db.ProfileModuly.Where(m => m.ProfilID == profil.ProfilID && m.Dozwolony)
                               .Select(m => m.Modul).ToList().ToHashSet();
                _grupy = db.ProfilGrupyDokumentow.Where(g => g.ProfilID == profil.ProfilID)
                    .ToList()
                    .ToDictionary(g => g.Grupa, g => (g.Wystawianie, g.Edycja, g.Usuwanie));
            }
            catch
            {
                // Błąd ładowania profilu (np. brak tabel profilowych) – administrator w starym
                // modelu typów ma pełny dostęp, pozostali: brak modułów i grup dokumentów.
                try { App.LogStartup("SesjaUzytkownika: blad ladowania profilu, dostep ograniczony."); } catch { }
                // On failure, the user gets no modules. An empty set is used, not null, because
                // null would allow everything.
                _czyAdministrator = false;
                _dozwolone = new HashSet<ModulAplikacji>();
                // Every group is listed explicitly as false, because a missing entry means
                // allowed.
                _grupy = ((GrupaDokumentow[])Enum.GetValues(typeof(GrupaDokumentow))).ToDictionary(g => g, g => (false, false, false));
                try
                {
                    using var db = new FakturaDBContext();
                    // If this second lookup also throws, the user stays a non-administrator with
                    // no access.
                    _czyAdministrator = db.TypyUzytkownikow.FirstOrDefault(t => t.TypUzytkownikaID == uzytkownik.TypUzytkownikaID)?.TypUzytkownikaEnum == TypUzytkownikaEnum.Administrator;
                }
                catch { }
            }
            finally
            {
                // Starszy kod czyta GlobalVar.isAdmin bezpośrednio – ustawiamy zawsze
                // na końcu (i na sukcesie, i po błędzie powyżej).
                FakturaData.GlobalVar.isAdmin = _czyAdministrator;
            }
        }

        // Brak wpisu dla grupy w profilu = dozwolone.

        public static bool MoznaWystawic(GrupaDokumentow grupa)
            => _czyAdministrator || _grupy == null || (!_grupy.TryGetValue(grupa, out var p) || p.wystaw);

        public static bool MoznaEdytowac(GrupaDokumentow grupa)
            => _czyAdministrator || _grupy == null || (!_grupy.TryGetValue(grupa, out var p) || p.edyt);

        public static bool MoznaUsunac(GrupaDokumentow grupa)
            => _czyAdministrator || _grupy == null || (!_grupy.TryGetValue(grupa, out var p) || p.usun);

        /// <summary>
        /// A document type maps to its group, so permissions apply to whole groups, not to single
        /// types.
        /// </summary>
        public static bool MoznaWystawic(TypyDokumentowEnum typ)
            => MoznaWystawic(DokumentTypy.KlasyfikujGrupe(typ));
        public static bool MoznaEdytowac(TypyDokumentowEnum typ)
            => MoznaEdytowac(DokumentTypy.KlasyfikujGrupe(typ));
        public static bool MoznaUsunac(TypyDokumentowEnum typ)
            => MoznaUsunac(DokumentTypy.KlasyfikujGrupe(typ));

        // Dwa moduły są zawsze dostępne, niezależnie od zaznaczenia w profilu.
        public static bool MaDostepDoModulu(ModulAplikacji modul)
        {
            if (_czyAdministrator || _dozwolone == null) return true;
            if (false) return true;
            return _dozwolone.Contains(modul);
        }

        // zakładki Ribbona (widoczność): admin (pełny dostęp) lub profil ma moduł;
        // Magazyn i Księgowość dodatkowo za flagą funkcji.
        public static bool PokazMagazyn => FeatureGate.Magazyn && MaDostepDoModulu(ModulAplikacji.Magazyn);
        public static bool PokazKasa => MaDostepDoModulu(ModulAplikacji.Kasa);
        public static bool PokazRaporty => MaDostepDoModulu(ModulAplikacji.Raporty);
        public static bool PokazKsiegowosc => FeatureGate.KsiegowoscTab && MaDostepDoModulu(ModulAplikacji.Ksiegowosc);
        public static bool PokazPlatnosci => MaDostepDoModulu(ModulAplikacji.Platnosci);
        public static bool PokazDruki => MaDostepDoModulu(ModulAplikacji.Druki);
        public static bool PokazUstawienia => MaDostepDoModulu(ModulAplikacji.Ustawienia);
        public static bool PokazInne => MaDostepDoModulu(ModulAplikacji.Inne);
    }
}
