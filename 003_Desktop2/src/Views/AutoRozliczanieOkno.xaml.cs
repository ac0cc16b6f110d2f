// Views/AutoRozliczanieOkno.xaml.cs
// Modalne okno ustawien auto-rozliczania: wybor typow dokumentow i form platnosci.
// Listy wartosci pochodza z FakturaData, wybor zapisywany jest w Settings.AutoRozl*.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FakturaData;

namespace Desktop2.Views
{
    public partial class AutoRozliczanieOkno : DevExpress.Xpf.Core.ThemedWindow
    {
        public AutoRozliczanieOkno()
        {
            // The database query does not run here; ZaladujListy is deferred to Loaded, so it runs
            // when ShowDialog displays the window.
            App.LogStartup("AutoRozliczanieOkno: ctor.");
            InitializeComponent();
            Loaded += (s, e) => ZaladujListy();
        }

        /// <summary>Pokazuje okno modalnie; wlasciciel ustawiany tylko gdy zostal podany.</summary>
        public static void Pokaz(Window owner)
        {
            var okno = new AutoRozliczanieOkno();
            if (owner != null) okno.Owner = owner;
            // ShowDialog blocks until Zapisz or Anuluj sets DialogResult, or until the user closes
            // the window.
            okno.ShowDialog();
        }

        private void ZaladujListy()
        {
            try
            {
                var typy = new List<string>();
                var platnosci = new List<string>();
                using (var db = new FakturaDBContext())
                {
                    // Names are deduplicated and sorted, so type names "B", "A", "B" appear once
                    // each as "A", "B".
                    typy = db.TypyDokumentow.Select(t => t.Name).Distinct().OrderBy(n => n).ToList();
                    platnosci = db.FormyPlatnosci.Select(f => f.Name).Distinct().OrderBy(n => n).ToList();
                }
                listaTypow.ItemsSource = typy;
                listaPlatnosci.ItemsSource = platnosci;

                // Only saved names that still exist in the database are reselected; with saved
                // "A;X;" and listed A and B, only A is selected. X is dropped on the next save.
                var zapisaneTypy = RozdzielListe(Properties.Settings.Default.AutoRozlRodzaje);
                var zapisanePlatnosci = RozdzielListe(Properties.Settings.Default.AutoRozlPlatnosci);
                foreach (var t in typy.Where(zapisaneTypy.Contains))
                    listaTypow.SelectedItems.Add(t);
                foreach (var p in platnosci.Where(zapisanePlatnosci.Contains))
                    listaPlatnosci.SelectedItems.Add(p);
                chkPotwierdz.IsChecked = Properties.Settings.Default.AutoRozlKomunikat;
            }
            catch (Exception ex)
            {
                // On failure the window still opens with empty or partly filled lists; the error
                // is logged and Zapisz is disabled, so the stored choice is not overwritten.
                App.LogStartup("AutoRozliczanieOkno.ZaladujListy: WYJATEK - " + ex.Message);
                btnZapisz.IsEnabled = false;
            }
        }

        /// <summary>Format Settings: nazwy rozdzielone ';' z koncowym ';'.</summary>
        internal static HashSet<string> RozdzielListe(string lista)
            => new HashSet<string>((lista ?? string.Empty).Split(new[] { ';' },
                StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0));

        private void Zapisz_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The items are the strings from ItemsSource, so ToString returns the stored name
                // unchanged.
                var typy = listaTypow.SelectedItems.Cast<object>().Select(x => x.ToString()).ToList();
                var platnosci = listaPlatnosci.SelectedItems.Cast<object>().Select(x => x.ToString()).ToList();

                var s = Properties.Settings.Default;
                // Selected A and B are stored as "A;B;". An empty selection stores an empty
                // string, which RozdzielListe reads back as an empty set.
                s.AutoRozlRodzaje = typy.Count > 0 ? string.Join(";", typy) + ";" : "";
                s.AutoRozlPlatnosci = platnosci.Count > 0 ? string.Join(";", platnosci) + ";" : "";
                s.AutoRozlKomunikat = chkPotwierdz.IsChecked == true;
                s.Save();

                // Setting DialogResult makes ShowDialog return true, and this happens only after
                // Save succeeds; after an exception the window stays open and the error is only
                // logged.
                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                App.LogStartup("AutoRozliczanieOkno.Zapisz: WYJATEK - " + ex.Message);
            }
        }

        private void Anuluj_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
