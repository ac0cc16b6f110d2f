/*
 * Copies per-workstation KSeF settings from the old INI file and the old HKCU registry branch into
 * their new counterparts. ImportujUstawieniaKSeF runs the INI step and then the registry step.
 * Neither step stops the import on a missing source: each writes a note into the shared pominiete
 * collection. The method returns the total number of values written. The INI step backs up the
 * target file and copies every key of every source section through the Win32 profile API. It also
 * moves working-folder paths to the new root and creates a profile folder tree for each valid NIP
 * it finds. CelMaRealnaKonfiguracje reads only the target INI and looks for a KSeF section that
 * has a NIP or a token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Desktop2.Importing
{
    /// <summary>
    /// Ustawienia KSeF (NIP, tokeny, profile, foldery robocze) nie siedza w bazie,
    /// lecz w osobnych miejscach per stanowisko:
    ///   - C:\DALNEMEX\KSEF\ksef_config.ini          -&gt; sekcje KSeF_&lt;NIP&gt; plus aktywny profil
    ///   - HKCU\Software\VB and VBA Program Settings\DALNEMEX_KSEF  -&gt; ustawienia VB
    /// Import kopiuje je do odpowiednikow nowej wersji.
    /// </summary>
    internal static class KSeFSettingsImporter
    {
        /// <summary>
        /// The target root is the source root plus a suffix, so the target path string begins with
        /// the source path string. The checks in PrzepiszSciezke are ordered around this.
        /// </summary>
        private const string ZrodloFolder = @"C:\DALNEMEX\KSEF";
        private const string CelFolder = @"C:\DALNEMEX\KSEF2027";
        private const string ZrodloIni = @"C:\DALNEMEX\KSEF\ksef_config.ini";
        private const string CelIni = @"C:\DALNEMEX\KSEF2027\ksef_config.ini";
        /// <summary>
        /// Both registry paths are relative to HKEY_CURRENT_USER, so the registry step reads and
        /// writes only the current Windows user's branch.
        /// </summary>
        private const string ZrodloRejestr = @"Software\VB and VBA Program Settings\DALNEMEX_KSEF";
        private const string CelRejestr = @"Software\VB and VBA Program Settings\DALNEMEX_KSEF2027";

        /// <summary>Klucze wskazujace folder roboczy - zostane przepisane ze starej sciezki na nowa.</summary>
        private static readonly string[] KluczeSciezek = { "SyncFolder", "BatchFolder", "UpoFolder" };

        /// <summary>Podfoldery tworzone dla kazdego profilu (out/in/upo/batch/qrcodes + podfoldery archiwum i bledow).</summary>
        private static readonly string[] PodfolderyProfilu =
        {
            @"out", @"in", @"upo", @"batch", @"qrcodes",
            @"in\archive", @"out\info", @"out\error", @"out\archive", @"out\skipped"
        };

        /// <summary>Migruje ustawienia KSeF. Zwraca liczbe skopiowanych wartosci.</summary>
        public static int ImportujUstawieniaKSeF(ICollection<string> pominiete)
        {
            int suma = 0;
            // The registry step runs whatever the INI step copied, and both steps add their own
            // notes to pominiete.
            suma += ImportujIni(pominiete);
            suma += ImportujRejestr(pominiete);
            return suma;
        }

        /// <summary>
        /// Czy na docelowym stanowisku istnieje realna konfiguracja KSeF (sekcja KSeF z NIP albo tokenem).
        /// </summary>
        public static bool CelMaRealnaKonfiguracje()
        {
            // Returns true at the first KSeF section that holds a non-blank NIP or any token key.
            // A missing target file means no configuration.
            try
            {
                if (!File.Exists(CelIni)) return false;
                foreach (string sekcja in PobierzSekcje(CelIni))
                {
                    // Any section whose name begins with KSeF, in any letter case, is inspected;
                    // all other sections are ignored.
                    if (!sekcja.StartsWith("KSeF", StringComparison.OrdinalIgnoreCase)) continue;
                    if (MaWartosc(CelIni, sekcja, "NIP")) return true;
                    foreach (string klucz in KluczeTokenow)
                    {
                        if (MaWartosc(CelIni, sekcja, klucz)) return true;
                    }
                }
                return false;
            }
            catch
            {
                // Blad odczytu - traktuj jak istniejaca konfiguracje
                return true;
            }
        }

        /// <summary>
        /// A non-blank value under any one of these keys counts as real configuration, even when
        /// the section's NIP is blank.
        /// </summary>
        private static readonly string[] KluczeTokenow = { "Token_TEST", "Token_DEMO", "Token_PROD", "Token" };

        private static bool MaWartosc(string plik, string sekcja, string klucz)
        {
            // An absent key reads back as the empty default from CzytajKlucz, so absent and
            // whitespace-only values both count as missing.
            return !string.IsNullOrWhiteSpace(CzytajKlucz(plik, sekcja, klucz));
        }

        // ---------------------------------------------------------------
        // ksef_config.ini
        // ---------------------------------------------------------------

        private static int ImportujIni(ICollection<string> pominiete)
        {
            // Without the source INI nothing is created on disk: no target folder, no backup and
            // no profile folders.
            if (!File.Exists(ZrodloIni))
            {
                pominiete.Add("Ustawienia KSeF: brak " + ZrodloIni + " (klient KSeF nie byl konfigurowany)");
                return 0;
            }

            // The folder must exist before the backup and before WritePrivateProfileString creates
            // the target INI. CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(CelFolder);
            // The backup is taken before any write, so it holds the target INI as it was before
            // this import. When no target INI exists yet, no backup is made.
            ZrobBackup(CelIni);

            int skopiowane = 0;
            var nipy = new List<string>();
            List<string> sekcje = PobierzSekcje(ZrodloIni);
            foreach (string sekcja in sekcje)
            {
                // Values are merged key by key into the existing target file. Target keys absent
                // from the source stay as they are, and keys present in both files take the source
                // value.
                foreach (string klucz in PobierzKluczeSekcji(ZrodloIni, sekcja))
                {
                    string wartosc = CzytajKlucz(ZrodloIni, sekcja, klucz);
                    // The rewrite happens before the write, so the target INI receives paths under
                    // the new root. Only path keys are altered, so a NIP value reaches the check
                    // below unchanged.
                    wartosc = PrzepiszSciezke(klucz, wartosc, pominiete);
                    // Only writes the API reports as successful are counted; a failed write is not
                    // recorded in pominiete.
                    if (WritePrivateProfileString(sekcja, klucz, wartosc, CelIni)) skopiowane++;

                    // NIP - do folderow profili
                    if (klucz.Equals("NIP", StringComparison.OrdinalIgnoreCase))
                        ZapamietajNip(nipy, wartosc);
                }

                // Nazwa sekcji sama w sobie niesie NIP: KSeF_<NIP>
                if (sekcja.StartsWith("KSeF_", StringComparison.OrdinalIgnoreCase))
                    ZapamietajNip(nipy, sekcja.Substring("KSeF_".Length));
            }

            // Flush cachu profilu
            WritePrivateProfileString(null, null, null, CelIni);

            // Foldery robocze dla kazdego znalezionego NIP.
            foreach (string nip in nipy)
                UtworzFolderyDlaNip(nip, pominiete);

            // The count covers INI values only; created folders are not included.
            return skopiowane;
        }

        /// <summary>Waliduje i zapamietuje znormalizowany NIP (10 cyfr).</summary>
        private static void ZapamietajNip(List<string> nipy, string surowyNip)
        {
            string nip = Integrations.KSeF.KSeFConfig.NormalizeNip(surowyNip);
            // Anything that is not exactly ten digits after normalization is dropped without a
            // note, so a malformed NIP gets no profile folders.
            if (nip.Length != 10) return;
            foreach (char z in nip)
                if (!char.IsDigit(z)) return;
            // Duplicates are skipped, so a NIP found both in a NIP key and in its KSeF_ section
            // name gets one folder tree.
            if (!nipy.Contains(nip)) nipy.Add(nip);
        }

        private static void UtworzFolderyDlaNip(string nip, ICollection<string> pominiete)
        {
            try
            {
                string baza = Path.Combine(CelFolder, nip);
                // Each valid NIP gets its own folder under the target root, holding subfolders
                // such as out and in\archive. CreateDirectory creates missing parents and accepts
                // existing folders, so running the import again does not fail here.
                Directory.CreateDirectory(baza);
                foreach (string pod in PodfolderyProfilu)
                    Directory.CreateDirectory(Path.Combine(baza, pod));
            }
            catch (Exception ex)
            {
                // A failure for one NIP is only noted, and ImportujIni goes on with the next NIP.
                pominiete.Add("Ustawienia KSeF: nie udalo sie utworzyc folderow profilu " + nip + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Przepisuje sciezki wskazujace folder startowy: SyncFolder=C:\DALNEMEX\KSEF ->
        /// C:\DALNEMEX\KSEF2027. Sciezki spoza folderu zostaja bez zmiany i trafiaja do listy pominietych.
        /// </summary>
        private static string PrzepiszSciezke(string klucz, string wartosc, ICollection<string> pominiete)
        {
            // Only keys listed in KluczeSciezek are rewritten, matched by exact case through
            // Array.IndexOf; blank values pass through unchanged.
            if (Array.IndexOf(KluczeSciezek, klucz) < 0 || string.IsNullOrWhiteSpace(wartosc)) return wartosc;

            // Values already under the target root are kept. Without this check they would fail
            // the separator test below and be wrongly reported as pointing outside the source.
            if (wartosc.StartsWith(CelFolder, StringComparison.OrdinalIgnoreCase)) return wartosc;
            // The bare source root becomes the bare target root.
            if (wartosc.Equals(ZrodloFolder, StringComparison.OrdinalIgnoreCase)) return CelFolder;
            // The separator is required, so "C:\DALNEMEX\KSEFX" is not treated as inside the
            // source. "C:\DALNEMEX\KSEF\out" becomes "C:\DALNEMEX\KSEF2027\out".
            if (wartosc.StartsWith(ZrodloFolder + @"\", StringComparison.OrdinalIgnoreCase))
                return CelFolder + wartosc.Substring(ZrodloFolder.Length);

            // A value outside the source root, for example on another drive, is written unchanged
            // and also recorded in pominiete.
            pominiete.Add("Ustawienia KSeF: " + klucz + " wskazuje poza " + ZrodloFolder + " (" + wartosc + ") - pozostawiono bez zmian");
            return wartosc;
        }

        private static void ZrobBackup(string plik)
        {
            try
            {
                if (!File.Exists(plik)) return;
                // The name gets a local timestamp in yyyyMMdd_HHmmss form plus .bak. If a backup
                // with that name already exists within the same second, it is kept and not
                // overwritten.
                string backup = plik + "." + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".bak";
                if (!File.Exists(backup)) File.Copy(plik, backup);
            }
            catch { /* backup jest best-effort */ }
        }

        // ---------------------------------------------------------------
        // Win32 INI (sekcja null = lista sekcji; klucz null = lista kluczy sekcji)
        // ---------------------------------------------------------------

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int GetPrivateProfileString(string sekcja, string klucz, string domyslna,
            StringBuilder wynik, int rozmiar, string plik);

        /// <summary>
        /// This char-array overload serves PobierzListeZerowa. A null section or key makes the API
        /// return NUL-separated names, which StringBuilder marshaling would cut at the first NUL.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int GetPrivateProfileString(string sekcja, string klucz, string domyslna,
            [Out] char[] wynik, int rozmiar, string plik);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool WritePrivateProfileString(string sekcja, string klucz, string wartosc, string plik);

        private static List<string> PobierzSekcje(string plik)
        {
            return PobierzListeZerowa(null, null, plik);
        }

        private static List<string> PobierzKluczeSekcji(string plik, string sekcja)
        {
            return PobierzListeZerowa(sekcja, null, plik);
        }

        /// <summary>
        /// Zwraca ciagi rozdzielone znakami NUL (lista sekcji lub kluczy), czytane buforem 32 KB.
        /// </summary>
        private static List<string> PobierzListeZerowa(string sekcja, string klucz, string plik)
        {
            var lista = new List<string>();
            var bufor = new char[32768];
            // The return value counts the characters copied, excluding the final terminator. A
            // missing or empty file yields 0, and so an empty list.
            int ile = GetPrivateProfileString(sekcja, klucz, "", bufor, bufor.Length, plik);
            if (ile <= 0) return lista;

            string surowy = new string(bufor, 0, ile);
            // Splitting on NUL and dropping empty pieces handles the list's trailing terminator;
            // for example, A\0B\0 gives A and B.
            foreach (string kawalek in surowy.Split('\0'))
                if (!string.IsNullOrEmpty(kawalek)) lista.Add(kawalek);
            return lista;
        }

        private static string CzytajKlucz(string plik, string sekcja, string klucz)
        {
            var sb = new StringBuilder(4096);
            // A missing key yields the empty default, and the builder's capacity caps how many
            // characters come back.
            GetPrivateProfileString(sekcja, klucz, "", sb, sb.Capacity, plik);
            return sb.ToString();
        }

        // ---------------------------------------------------------------
        // Rejestr (HKCU) - rekurencyjna kopia galezi
        // ---------------------------------------------------------------

        private static int ImportujRejestr(ICollection<string> pominiete)
        {
            try
            {
                // The source is opened read-only. If the branch is missing, it is reported and the
                // target branch is not created.
                using (RegistryKey zrodlo = Registry.CurrentUser.OpenSubKey(ZrodloRejestr))
                {
                    if (zrodlo == null)
                    {
                        pominiete.Add("Ustawienia KSeF: brak galezi rejestru DALNEMEX_KSEF");
                        return 0;
                    }

                    // CreateSubKey opens the target for writing and creates it if needed; existing
                    // target values that the source lacks remain.
                    using (RegistryKey cel = Registry.CurrentUser.CreateSubKey(CelRejestr))
                    {
                        if (cel == null)
                        {
                            pominiete.Add("Ustawienia KSeF: nie udalo sie utworzyc galezi DALNEMEX_KSEF2027");
                            return 0;
                        }
                        return KopiujPoddrzewo(zrodlo, cel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any registry exception, such as denied access, ends this step with a note and 0,
                // even if some values were already copied.
                pominiete.Add("Ustawienia KSeF (rejestr): " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Copies values first and then subkeys, depth-first. Returns the number of values written
        /// across the whole subtree.
        /// </summary>
        private static int KopiujPoddrzewo(RegistryKey zrodlo, RegistryKey cel)
        {
            int skopiowane = 0;
            foreach (string nazwa in zrodlo.GetValueNames())
            {
                // DoNotExpandEnvironmentNames keeps expandable strings in their unexpanded %NAME%
                // form. Writing with the source value kind below preserves the registry type.
                object dane = zrodlo.GetValue(nazwa, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                if (dane == null) continue;
                cel.SetValue(nazwa, dane, zrodlo.GetValueKind(nazwa));
                skopiowane++;
            }

            // Each subkey is created under the target and copied recursively. A subkey that cannot
            // be opened or created is skipped without a note.
            foreach (string podklucz in zrodlo.GetSubKeyNames())
            {
                using (RegistryKey zrodloPod = zrodlo.OpenSubKey(podklucz))
                {
                    if (zrodloPod == null) continue;
                    using (RegistryKey celPod = cel.CreateSubKey(podklucz))
                    {
                        if (celPod == null) continue;
                        skopiowane += KopiujPoddrzewo(zrodloPod, celPod);
                    }
                }
            }
            return skopiowane;
        }
    }
}
