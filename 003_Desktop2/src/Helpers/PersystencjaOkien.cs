using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace Desktop2.Helpers
{
    /// <summary>
    /// Rozmiar i położenie okien podrzędnych zapamiętywane per widok (klucz = nazwa typu widoku
    /// Desktop2 w oknie) w pliku OknaPozycje.xml w folderze danych programu.
    /// </summary>
    public static class PersystencjaOkien
    {
        private const string NazwaPliku = "OknaPozycje.xml";
        private const double MinSzerokosc = 300;
        private const double MinWysokosc = 200;

        /// <summary>Okno już obsłużone (przywrócone albo celowo pominięte).</summary>
        public static readonly DependencyProperty PodpietoProperty =
            DependencyProperty.RegisterAttached("Podpieto", typeof(bool), typeof(PersystencjaOkien), new PropertyMetadata(false));

        public static bool GetPodpieto(DependencyObject obj) => (bool)obj.GetValue(PodpietoProperty);
        public static void SetPodpieto(DependencyObject obj, bool value) => obj.SetValue(PodpietoProperty, value);

        private static string SciezkaPliku => Path.Combine(AppDataPaths.Root, NazwaPliku);

        /// <summary>Klucz okna: nazwa typu widoku Desktop2 w oknie; null, gdy okno nie ma takiego widoku.</summary>
        public static string KluczOkna(Window okno)
        {
            if (okno == null) return null;
            UserControl widok = ZnajdzWidokDesktop2(okno.Content as DependencyObject) ?? ZnajdzWidokDesktop2(okno);
            return widok?.GetType().Name;
        }

        /// <summary>
        /// Pierwszy (wszerz) UserControl z przestrzeni nazw Desktop2 — bez kontrolek wspólnych
        /// (.Views.Common) — od podanego elementu w dół drzewa wizualnego i logicznego.
        /// </summary>
        public static UserControl ZnajdzWidokDesktop2(DependencyObject korzen)
        {
            if (korzen == null) return null;
            var kolejka = new Queue<DependencyObject>();
            var odwiedzone = new HashSet<DependencyObject>();
            kolejka.Enqueue(korzen);
            while (kolejka.Count > 0)
            {
                DependencyObject element = kolejka.Dequeue();
                if (!odwiedzone.Add(element)) continue;
                if (element is UserControl uc)
                {
                    string ns = uc.GetType().Namespace ?? "";
                    if (ns.StartsWith("Desktop2", StringComparison.Ordinal) && !ns.EndsWith(".Views.Common", StringComparison.Ordinal))
                        return uc;
                }
                if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                {
                    int liczba = VisualTreeHelper.GetChildrenCount(element);
                    for (int i = 0; i < liczba; i++)
                        kolejka.Enqueue(VisualTreeHelper.GetChild(element, i));
                }
                foreach (object dziecko in LogicalTreeHelper.GetChildren(element))
                {
                    if (dziecko is DependencyObject d)
                        kolejka.Enqueue(d);
                }
            }
            return null;
        }

        /// <summary>Przywraca zapisany rozmiar i położenie; false, gdy brak zapisu lub nie mieści się na ekranie.</summary>
        public static bool Przywroc(Window okno, string klucz)
        {
            try
            {
                XElement wpis = Wczytaj().Elements("Okno").FirstOrDefault(e => (string)e.Attribute("Klucz") == klucz);
                if (wpis == null) return false;
                double left = (double)wpis.Attribute("Left");
                double top = (double)wpis.Attribute("Top");
                double width = (double)wpis.Attribute("Width");
                double height = (double)wpis.Attribute("Height");
                if (width < MinSzerokosc || height < MinWysokosc) return false;
                var ekran = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                    SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
                if (!ekran.IntersectsWith(new Rect(left, top, width, height))) return false;

                okno.WindowStartupLocation = WindowStartupLocation.Manual;
                okno.WindowState = WindowState.Normal;
                okno.Left = left;
                okno.Top = top;
                okno.Width = width;
                okno.Height = height;
                if ((string)wpis.Attribute("Stan") == WindowState.Maximized.ToString())
                    okno.WindowState = WindowState.Maximized;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Zapisuje rozmiar i położenie okna (w stanie normalnym) pod kluczem.</summary>
        public static void Zapisz(Window okno, string klucz)
        {
            try
            {
                Rect granice = okno.WindowState == WindowState.Normal
                    ? new Rect(okno.Left, okno.Top, okno.ActualWidth, okno.ActualHeight)
                    : okno.RestoreBounds;
                if (granice.IsEmpty || granice.Width < MinSzerokosc || granice.Height < MinWysokosc) return;

                XElement dokument = Wczytaj();
                dokument.Elements("Okno").Where(e => (string)e.Attribute("Klucz") == klucz).Remove();
                dokument.Add(new XElement("Okno",
                    new XAttribute("Klucz", klucz),
                    new XAttribute("Left", granice.Left.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("Top", granice.Top.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("Width", granice.Width.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("Height", granice.Height.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("Stan", okno.WindowState == WindowState.Maximized ? WindowState.Maximized.ToString() : WindowState.Normal.ToString())));
                Directory.CreateDirectory(AppDataPaths.Root);
                dokument.Save(SciezkaPliku);
            }
            catch
            {
                // Niezapisany rozmiar nie przeszkadza w zamknięciu okna.
            }
        }

        private static XElement Wczytaj()
        {
            return File.Exists(SciezkaPliku) ? XElement.Load(SciezkaPliku) : new XElement("Okna");
        }
    }
}
