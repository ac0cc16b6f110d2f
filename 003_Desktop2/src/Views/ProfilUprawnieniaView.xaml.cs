/*
 * Shows the permission profiles and lets the user edit, for the selected profile, which
 * application modules are allowed and which document groups may be issued, edited or deleted. Each
 * handler opens its own short-lived FakturaDBContext and saves at once, so no entities are held
 * between calls. Selecting a profile rebuilds both grids from the two fixed name tables, merged
 * with the rows stored for that profile. Checkbox clicks write one stored row, and on a failed
 * save they reload the grids so the screen again matches the database.
 */
using DevExpress.Xpf.Editors;
using FakturaData;
using System.Linq;
using System.Windows.Controls;

namespace Desktop2.Views
{
    public partial class ProfilUprawnieniaView : UserControl
    {
        /// <summary>
        /// One row of the module grid. CzyEdytowalny is false for administrator profiles and for
        /// the always-on modules, whose Dozwolony is forced to true.
        /// </summary>
        public class ModulWiersz
        {
            public ModulAplikacji Modul { get; set; }
            public string Nazwa { get; set; }
            public bool Dozwolony { get; set; }
            public bool CzyEdytowalny { get; set; }
        }

        /// <summary>
        /// One row of the document-group grid, with one flag for each right. CzyEdytowalny is false
        /// only for administrator profiles.
        /// </summary>
        public class GrupaWiersz
        {
            public GrupaDokumentow Grupa { get; set; }
            public string Nazwa { get; set; }
            public bool Wystawianie { get; set; }
            public bool Edycja { get; set; }
            public bool Usuwanie { get; set; }
            public bool CzyEdytowalny { get; set; }
        }

        /// <summary>
        /// Sets the order and display names of the ten module rows. It also sets which ProfilModul
        /// records a new profile receives.
        /// </summary>
        private static readonly (ModulAplikacji, string)[] ModulyNazwy = new[]
        {
            (ModulAplikacji.Faktury, "Faktury"),
            (ModulAplikacji.Magazyn, "Magazyn"),
            (ModulAplikacji.Kasa, "Kasa"),
            (ModulAplikacji.Raporty, "Raporty"),
            (ModulAplikacji.Ksiegowosc, "Księgowość"),
            (ModulAplikacji.Platnosci, "Płatności"),
            (ModulAplikacji.Druki, "Druki"),
            (ModulAplikacji.Ustawienia, "Ustawienia"),
            (ModulAplikacji.Inne, "Inne"),
            (ModulAplikacji.Pomoc, "Pomoc"),
        };

        /// <summary>
        /// Sets the order and labels of the seven document-group rows. It also sets which group
        /// records a new profile receives.
        /// </summary>
        private static readonly (GrupaDokumentow, string)[] GrupyNazwy = new[]
        {
            (GrupaDokumentow.Faktury, "Faktury (wszystkie typy)"),
            (GrupaDokumentow.Paragon, "Paragony"),
            (GrupaDokumentow.Rachunek, "Rachunki"),
            (GrupaDokumentow.Magazynowe, "Dokumenty magazynowe"),
            (GrupaDokumentow.OfertyZamowienia, "Oferty i zamówienia"),
            (GrupaDokumentow.Kasowe, "Kasowe KP/KW/BP/BW"),
            (GrupaDokumentow.Zakupy, "Dokumenty zakupu"),
        };

        public ProfilUprawnieniaView()
        {
            InitializeComponent();
            // Runs on every Loaded event, not just once, so the list is rebuilt each time the
            // control is shown again.
            Loaded += (s, e) => ZaladujProfile();
        }

        private void ZaladujProfile(bool zachowajWybor = false, int? wybierzProfilID = null)
        {
            try
            {
                // An explicit wybierzProfilID takes precedence. Otherwise the current selection is
                // kept only when zachowajWybor is set, and with neither the first profile is
                // chosen.
                int? poprzedni = wybierzProfilID ?? (zachowajWybor ? (lstProfile.SelectedItem as Profil)?.ProfilID : null);

                using var db = new FakturaDBContext();
                // Ordering descending on the bool puts system profiles (true) before user-created
                // ones, then sorts by ID within each part.
                var profile = db.Profile
                    .OrderByDescending(p => p.CzySystemowy)
                    .ThenBy(p => p.ProfilID)
                    .ToList();

                lstProfile.ItemsSource = profile;

                // If the remembered ID no longer exists, this falls back to the first profile. An
                // empty list leaves nothing selected.
                var wybrany = profile.FirstOrDefault(p => poprzedni.HasValue && p.ProfilID == poprzedni.Value)
                              ?? profile.FirstOrDefault();
                lstProfile.SelectedItem = wybrany;
            }
            catch
            {
                lstProfile.ItemsSource = null;
            }
        }

        private void LstProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also called with a null e from the checkbox handlers to reload after a failed save,
            // which works because e is not used.
            if (lstProfile.SelectedItem is not Profil profil)
            {
                listaModulow.ItemsSource = null;
                listaGrup.ItemsSource = null;
                return;
            }

            try
            {
                using var db = new FakturaDBContext();

                // ToDictionary throws if a profile has two rows for the same module. The catch
                // below then clears both grids.
                var uiModuly = db.ProfileModuly
                    .Where(m => m.ProfilID == profil.ProfilID)
                    .ToDictionary(m => m.Modul, m => m.Dozwolony);

                var wierszeModulow = new System.Collections.Generic.List<ModulWiersz>();
                foreach (var (modul, nazwa) in ModulyNazwy)
                {
                    // Faktury and Pomoc are always allowed and locked, which matches the defaults
                    // given to new profiles in BtnDodajProfil_Click.
                    bool zawszeON = modul == ModulAplikacji.Faktury || modul == ModulAplikacji.Pomoc;
                    wierszeModulow.Add(new ModulWiersz
                    {
                        Modul = modul,
                        Nazwa = nazwa,
                        Dozwolony = profil.CzyAdministrator || zawszeON
                            || (uiModuly.TryGetValue(modul, out var og) && og),
                        CzyEdytowalny = !profil.CzyAdministrator && !zawszeON
                    });
                }
                listaModulow.ItemsSource = wierszeModulow;
                lblOpisMacierzy.Text = profil.CzyAdministrator
                    ? "Administrator ma zawsze pełny dostęp do wszystkich modułów."
                    : "Zaznacz moduły dostępne dla użytkowników tego profilu:";

                // ToList materialises the rows first, so the dictionary keyed by group is built in
                // memory.
                var uiGrupy = db.ProfilGrupyDokumentow
                    .Where(g => g.ProfilID == profil.ProfilID)
                    .ToList()
                    .ToDictionary(g => g.Grupa, g => g);

                var wierszeGrup = new System.Collections.Generic.List<GrupaWiersz>();
                foreach (var (grupa, nazwa) in GrupyNazwy)
                {
                    // A missing stored row leaves og null, and every right is then shown as
                    // granted. Modules work the other way: a missing row means not allowed. For
                    // example, a non-admin profile with no Paragony row shows all three boxes
                    // ticked and editable.
                    uiGrupy.TryGetValue(grupa, out var og);
                    wierszeGrup.Add(new GrupaWiersz
                    {
                        Grupa = grupa,
                        Nazwa = nazwa,
                        Wystawianie = profil.CzyAdministrator || og is null || og.Wystawianie,
                        Edycja = profil.CzyAdministrator || og is null || og.Edycja,
                        Usuwanie = profil.CzyAdministrator || og is null || og.Usuwanie,
                        CzyEdytowalny = !profil.CzyAdministrator
                    });
                }
                listaGrup.ItemsSource = wierszeGrup;
            }
            catch
            {
                listaModulow.ItemsSource = null;
                listaGrup.ItemsSource = null;
            }
        }

        private void GrupaCheckbox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The bound row is expected to already hold the clicked checkbox's new state. Only
            // that state is written below.
            if (sender is not CheckBox cb || cb.DataContext is not GrupaWiersz wiersz) return;
            if (lstProfile.SelectedItem is not Profil profil) return;

            try
            {
                using var db = new FakturaDBContext();
                var g = db.ProfilGrupyDokumentow
                    .FirstOrDefault(r => r.ProfilID == profil.ProfilID && r.Grupa == wiersz.Grupa);

                // A missing row is created with every right granted, which matches how the grid
                // shows a missing row. Changing one flag therefore keeps the other two as they
                // appeared.
                if (g is null)
                {
                    g = new ProfilGrupaDokumentu
                    {
                        ProfilID = profil.ProfilID,
                        Grupa = wiersz.Grupa,
                        Wystawianie = true,
                        Edycja = true,
                        Usuwanie = true
                    };
                    db.ProfilGrupyDokumentow.Add(g);
                }

                // The checkbox Tag picks the column. Any other tag still saves a newly created
                // all-true row unchanged.
                switch (cb.Tag as string)
                {
                    case "W": g.Wystawianie = wiersz.Wystawianie; break;
                    case "E": g.Edycja = wiersz.Edycja; break;
                    case "U": g.Usuwanie = wiersz.Usuwanie; break;
                }

                db.SaveChanges();
            }
            catch
            {
                // błąd zapisu grupy
                Helpers.Komunikaty.Informacja("Nie udało się zapisać uprawnień grupy dokumentów.", "Profile uprawnień");
                // Reloads from the database so the checkbox reverts to the stored value.
                LstProfile_SelectionChanged(lstProfile, null);
            }
        }

        private void ModulCheckbox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is not CheckBox cb || cb.DataContext is not ModulWiersz wiersz) return;
            if (lstProfile.SelectedItem is not Profil profil) return;

            try
            {
                using var db = new FakturaDBContext();

                var modul = db.ProfileModuly
                    .FirstOrDefault(m => m.ProfilID == profil.ProfilID && m.Modul == wiersz.Modul);

                // Creates the module row on first change, then takes Dozwolony from the grid row.
                if (modul is null)
                {
                    modul = new ProfilModul
                    {
                        ProfilID = profil.ProfilID,
                        Modul = wiersz.Modul
                    };
                    db.ProfileModuly.Add(modul);
                }

                modul.Dozwolony = wiersz.Dozwolony;
                db.SaveChanges();
            }
            catch
            {
                // błąd zapisu modułu
                Helpers.Komunikaty.Informacja("Nie udało się zapisać uprawnień modułu.", "Profile uprawnień");
                // Reloads from the database so the checkbox reverts to the stored value.
                LstProfile_SelectionChanged(lstProfile, null);
            }
        }

        private void BtnDodajProfil_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var nazwa = (txtNowyProfil.EditValue as string)?.Trim();
            // Blank or whitespace-only names are ignored. A name that already exists also returns
            // silently.
            if (string.IsNullOrEmpty(nazwa)) return;

            try
            {
                using var db = new FakturaDBContext();
                if (db.Profile.Any(p => p.Name == nazwa)) return;

                var profil = new Profil
                {
                    Name = nazwa,
                    CzyAdministrator = false,
                    CzySystemowy = false
                };
                db.Profile.Add(profil);

                // Links the matrix rows through the Profil navigation rather than the ID, because
                // the key does not exist until SaveChanges. The profile, its ten module rows and
                // its seven group rows are all written in one save.
                foreach (var (modul, _) in ModulyNazwy)
                {
                    db.ProfileModuly.Add(new ProfilModul
                    {
                        Profil = profil,
                        Modul = modul,
                        Dozwolony = modul == ModulAplikacji.Faktury || modul == ModulAplikacji.Pomoc
                    });
                }

                foreach (var (grupa, _) in GrupyNazwy)
                {
                    db.ProfilGrupyDokumentow.Add(new ProfilGrupaDokumentu
                    {
                        Profil = profil,
                        Grupa = grupa,
                        Wystawianie = true,
                        Edycja = true,
                        Usuwanie = true
                    });
                }

                db.SaveChanges();
                // The generated key is read back after saving so the reload can select the new
                // profile.
                var idNowego = profil.ProfilID;
                txtNowyProfil.EditValue = null;
                ZaladujProfile(wybierzProfilID: idNowego);
            }
            catch
            {
                // błąd dodania profilu
            }
        }

        private void BtnUsunProfil_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lstProfile.SelectedItem is not Profil profil) return;

            // System profiles are only refused here. Administrator rights are handled separately
            // through CzyAdministrator.
            if (profil.CzySystemowy)
            {
                Helpers.Komunikaty.Informacja("Profilu systemowego (Administrator, Księgowa, Pracownik) nie można usunąć.", "Profile uprawnień");
                return;
            }

            if (!Helpers.Komunikaty.Pytanie($"Usunąć profil \"{profil.Name}\"?\n\nUżytkownicy tego profilu zostaną przepięci na profil Pracownik.", "Profile uprawnień"))
                return;

            try
            {
                using var db = new FakturaDBContext();

                // przepnij użytkowników na Pracownika
                var pracownik = db.Profile.FirstOrDefault(p => p.Name == "Pracownik" && p.CzySystemowy);
                // Users move to the system profile named Pracownik. If no such profile exists,
                // their ProfilID becomes null.
                foreach (var u in db.Uzytkownicy.Where(u => u.ProfilID == profil.ProfilID).ToList())
                    u.ProfilID = pracownik?.ProfilID;

                // usuń macierze
                foreach (var m in db.ProfileModuly.Where(m => m.ProfilID == profil.ProfilID).ToList())
                    db.ProfileModuly.Remove(m);
                foreach (var g in db.ProfilGrupyDokumentow.Where(g => g.ProfilID == profil.ProfilID).ToList())
                    db.ProfilGrupyDokumentow.Remove(g);

                // The selected Profil came from an earlier, disposed context, so it is fetched
                // again in this context before removal.
                var doUsuniecia = db.Profile.FirstOrDefault(p => p.ProfilID == profil.ProfilID);
                if (doUsuniecia != null) db.Profile.Remove(doUsuniecia);

                // User reassignment, removal of the matrix rows and removal of the profile are
                // committed in one SaveChanges.
                db.SaveChanges();
                // Called without arguments, so after deletion the first profile in the list is
                // selected.
                ZaladujProfile();
            }
            catch
            {
                // błąd usuwania
            }
        }
    }
}
