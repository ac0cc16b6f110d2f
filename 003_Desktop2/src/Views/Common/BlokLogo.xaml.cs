/*
 * A UserControl that exposes the logo settings of the bound Podatnik as properties with change
 * notification, for the XAML to bind to. Each setter writes into the Podatnik entity, saves it
 * through Zapisz and raises notifications. Assigning a new Podatnik raises every notification at
 * once. Choosing a file loads its bytes into LogoBajty and sets MamLogo. The preview size is
 * computed by LogoSkala.RozmiarPodgladu to fit a 350×100 box. The Alt+L shortcut is active only
 * between Loaded and Unloaded.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Desktop2.Common.ViewModel;
using Desktop2.Helpers;
using FakturaData;
using DevExpress.Mvvm;
using Microsoft.Win32;

namespace Desktop2.Views.Common
{

    public partial class BlokLogo : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The change callback makes bindings re-read every delegating property from the new
        /// object. With the default null, the getters return false or null.
        /// </summary>
        public static readonly DependencyProperty PodatnikProperty =
            DependencyProperty.Register(nameof(Podatnik), typeof(Podatnik), typeof(BlokLogo),
                new PropertyMetadata(null, OnPodatnikChanged));

        /// <summary>
        /// These are the bounds passed to RozmiarPodgladu, so the preview never exceeds 350 by 100.
        /// </summary>
        private const double BoxMaxW = 350;
        private const double BoxMaxH = 100;
        private readonly AkceleratorRejestr _akc = new AkceleratorRejestr();

        public BlokLogo()
        {
            InitializeComponent();
            AkceleratorHelper.PodkreslLitere(txtZmienLogo,
                AkceleratorHelper.WstawAkcelerator(Properties.Resources.WygladLogo_ZmienLogo, 'l'));
            // The shortcut is registered on Loaded and cleared on Unloaded, so it works only while
            // the control is in the visual tree. The handler passes null event args, which
            // ZmienLogo_Click ignores.
            Loaded += (s, e) => _akc.Zarejestruj(this, System.Windows.Input.Key.L,
                System.Windows.Input.ModifierKeys.Alt, () => ZmienLogo_Click(this, null));
            Unloaded += (s, e) => _akc.Wyczysc();
        }

        public Podatnik Podatnik
        {
            get => (Podatnik)GetValue(PodatnikProperty);
            set => SetValue(PodatnikProperty, value);
        }

        private static void OnPodatnikChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BlokLogo)d).OdswiezWszystko();
        }

        /// <summary>
        /// Every setter saves at once. The row is reloaded by PodatnikID in a fresh context and
        /// overwritten with the bound Podatnik's values. Errors are shown to the user. The Changed message
        /// goes out unless an exception occurs, even when no row is found.
        /// </summary>
        private void Zapisz()
        {
            if (Podatnik == null) return;
            try
            {
                using (var db = new FakturaDBContext())
                {
                    var p = db.Podatnicy.Find(Podatnik.PodatnikID);
                    if (p != null)
                    {
                        // SetValues copies the bound object's scalar values onto the tracked row
                        // by property name, so only those columns are marked changed.
                        db.Entry(p).CurrentValues.SetValues(Podatnik);
                        db.SaveChanges();
                    }
                }
                Messenger.Default.Send(new EntityMessage<Podatnik, int>(Podatnik.PodatnikID, EntityMessageType.Changed));
            }
            catch (Exception ex)
            {
                Komunikaty.Blad("Błąd zapisu: " + ex.Message, "Błąd");
            }
        }

        // ── właściwości delegujące do Podatnika ───────────────────────────
        public bool MamLogo
        {
            get => Podatnik?.isLogo ?? false;
            set
            {
                // Assigning the current value returns early, so it neither saves nor notifies.
                if (Podatnik == null || Podatnik.isLogo == value) return;
                Podatnik.isLogo = value;
                Zapisz();
                Raise(nameof(MamLogo));
            }
        }

        public string Rozdzielczosc
        {
            get => Podatnik?.LogoRozdzielczosc;
            set
            {
                if (Podatnik == null || Podatnik.LogoRozdzielczosc == value) return;
                Podatnik.LogoRozdzielczosc = value;
                Zapisz();
                Raise(nameof(Rozdzielczosc));
                // The resolution feeds the preview size, so the width and height are re-announced
                // as well.
                OdswiezPodglad();
            }
        }

        public string OffsetX
        {
            get => Podatnik?.LogoOffsetX;
            set
            {
                if (Podatnik == null || Podatnik.LogoOffsetX == value) return;
                Podatnik.LogoOffsetX = value;
                Zapisz();
                Raise(nameof(OffsetX));
            }
        }

        public string OffsetY
        {
            get => Podatnik?.LogoOffsetY;
            set
            {
                if (Podatnik == null || Podatnik.LogoOffsetY == value) return;
                Podatnik.LogoOffsetY = value;
                Zapisz();
                Raise(nameof(OffsetY));
            }
        }

        public byte[] LogoBajty
        {
            get => Podatnik?.LogoPhoto;
            set
            {
                // Unlike the other setters there is no equality check, so every assignment saves
                // and notifies, even the same array.
                if (Podatnik == null) return;
                Podatnik.LogoPhoto = value;
                Zapisz();
                Raise(nameof(LogoBajty));
                OdswiezPodglad();
            }
        }

        // ── podgląd skalowanego logo (zachowuje proporcje) ────────────────
        public double PodgladWidth =>
            Reports.LogoSkala.RozmiarPodgladu(Podatnik?.LogoPhoto, Podatnik?.LogoRozdzielczosc, BoxMaxW, BoxMaxH).Item1;

        /// <summary>
        /// Each getter calls RozmiarPodgladu on its own, so one refresh computes the size twice.
        /// Null photo or resolution values are passed through unchanged.
        /// </summary>
        public double PodgladHeight =>
            Reports.LogoSkala.RozmiarPodgladu(Podatnik?.LogoPhoto, Podatnik?.LogoRozdzielczosc, BoxMaxW, BoxMaxH).Item2;

        private void OdswiezPodglad()
        {
            Raise(nameof(PodgladWidth));
            Raise(nameof(PodgladHeight));
        }

        /// <summary>
        /// Raises each delegating property plus both preview sizes, so bindings pick up a newly
        /// assigned Podatnik.
        /// </summary>
        private void OdswiezWszystko()
        {
            Raise(nameof(MamLogo));
            Raise(nameof(Rozdzielczosc));
            Raise(nameof(OffsetX));
            Raise(nameof(OffsetY));
            Raise(nameof(LogoBajty));
            OdswiezPodglad();
        }

        // ── logika UI ──────────────────────────────────────────────────────

        private void WybierzPlik()
        {
            if (Podatnik == null) return;
            var dlg = new OpenFileDialog
            {
                Filter = "Pliki graficzne|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Wszystkie pliki|*.*",
                Title = "Wybierz logo firmy"
            };
            // The bytes are assigned before MamLogo, which gives two separate saves. If reading
            // the file throws, neither value changes.
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    LogoBajty = File.ReadAllBytes(dlg.FileName);
                    MamLogo = true;
                }
                catch (Exception ex)
                {
                    Komunikaty.Blad("Błąd wczytywania pliku: " + ex.Message, "Błąd");
                }
            }
        }

        // przycisk „Zmień logo” i Alt+L otwierają okno wyboru obrazu
        private void ZmienLogo_Click(object sender, RoutedEventArgs e) => WybierzPlik();

        /// <summary>
        /// Both checks read Podatnik.LogoPhoto directly. A file loaded inside WybierzPlik therefore
        /// keeps the checked state that WybierzPlik set.
        /// </summary>
        private void MamLogo_Click(object sender, RoutedEventArgs e)
        {
            if (Podatnik == null) return;
            // logo już istnieje (edycja) — nie rób nic, pozostaw zaznaczony stan „Mam logo”
            if (Podatnik.LogoPhoto != null && Podatnik.LogoPhoto.Length > 0) return;

            WybierzPlik();
            // użytkownik anulował wybór pliku — odznacz „Mam logo”
            if (Podatnik.LogoPhoto == null || Podatnik.LogoPhoto.Length == 0)
            {
                MamLogo = false;
            }
        }

        private void Paint_Click(object sender, RoutedEventArgs e)
        {
            // If Paint cannot be started, the error is silently ignored.
            try { System.Diagnostics.Process.Start("mspaint.exe"); }
            catch { }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every call in this class passes an explicit name, so CallerMemberName is not relied on.
        /// </summary>
        private void Raise([CallerMemberName] string nazwa = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nazwa));
    }
}
