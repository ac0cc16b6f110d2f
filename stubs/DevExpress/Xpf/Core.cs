// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Core.
// Windows, buttons, splash screen, message box and theme helpers as the program's code and XAML
// use them. They derive from the nearest WPF class and draw nothing beyond what that class draws.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DevExpress.Xpf.Core
{
    /// <summary>Okno z dodatkowymi elementami nagłówka i paska narzędzi.</summary>
    public class ThemedWindow : Window
    {
        public static bool RoundCorners { get; set; }

        public bool ShowIcon { get; set; } = true;

        public ObservableCollection<object> HeaderItems { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> ToolbarItems { get; } = new ObservableCollection<object>();
    }

    /// <summary>Okno dialogowe (typ rozpoznawany przez program).</summary>
    public class DXDialogWindow : ThemedWindow
    {
    }

    public class SimpleButton : Button
    {
    }

    public static class ThemedMessageBox
    {
        /// <summary>Pokazuje zwykły MessageBox WPF z podanymi tytułem, treścią i przyciskami.</summary>
        public static MessageBoxResult Show(Window owner, string title, string text, MessageBoxButton messageBoxButtons,
            MessageBoxResult? defaultButton, MessageBoxImage icon)
        {
            var domyslny = defaultButton ?? MessageBoxResult.None;
            return owner != null
                ? MessageBox.Show(owner, text, title, messageBoxButtons, icon, domyslny)
                : MessageBox.Show(text, title, messageBoxButtons, icon, domyslny);
        }
    }

    public enum SplashScreenClosingMode
    {
        Default,
    }

    /// <summary>
    /// Okno powitalne: pokazuje wskazaną kontrolkę w zwykłym oknie WPF; stan i postęp są tylko
    /// przechowywane (widoki powitalne programu ich nie wiążą). Tam, gdzie WPF nie zbuduje okna
    /// (bez pulpitu Windows, jak w testach na Linuksie), okna nie ma, a wołający pracuje dalej,
    /// jak przy oknie DevExpress na osobnym wątku.
    /// </summary>
    public static class DXSplashScreen
    {
        private static Window okno;

        public static bool IsActive => okno != null;

        internal static object State { get; private set; }
        internal static double ProgressValue { get; private set; }
        internal static double MaxProgressValue { get; private set; }

        public static void Show<T>() => Show<T>(WindowStartupLocation.CenterScreen, null, SplashScreenClosingMode.Default);

        public static void Show<T>(WindowStartupLocation startupLocation, object owner, SplashScreenClosingMode closingMode)
        {
            if (okno != null)
                return;
            object widok;
            try { widok = Activator.CreateInstance(typeof(T)); }
            catch (Exception e) when (e is TypeInitializationException || e.InnerException is TypeInitializationException) { return; }
            okno = widok as Window ?? new Window
            {
                Content = widok,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                Topmost = true,
            };
            okno.WindowStartupLocation = startupLocation;
            okno.Show();
        }

        public static void SetState(object state)
        {
            State = state;
        }

        public static void Progress(double value, double maxValue = 100)
        {
            ProgressValue = value;
            MaxProgressValue = maxValue;
        }

        public static void Close()
        {
            var o = okno;
            okno = null;
            State = null;
            ProgressValue = 0;
            o?.Dispatcher.Invoke(o.Close);
        }
    }

    /// <summary>Motyw zarejestrowany w programie (po nazwie).</summary>
    public class Theme
    {
        private static readonly List<Theme> themes = new List<Theme>();

        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string Category { get; set; }
        public bool ShowInThemeSelector { get; set; } = true;

        /// <summary>Motywy zarejestrowane przez ustawienie nazwy motywu aplikacji.</summary>
        public static IReadOnlyList<Theme> Themes => themes;

        public static string DefaultThemeName => string.Empty;

        public static bool CachePaletteThemes { get; set; }

        internal static void RegisterTheme(Theme theme)
        {
            if (theme != null && FindTheme(theme.Name) == null)
                themes.Add(theme);
        }

        /// <summary>Zaślepka nie ma wbudowanych palet: rejestruje tylko motywy już nazwane.</summary>
        public static void RegisterPredefinedPaletteThemes()
        {
        }

        private static Theme FindTheme(string name)
        {
            foreach (var t in themes)
                if (string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
                    return t;
            return null;
        }
    }

    public static class ThemeManager
    {
        private static string applicationThemeName;

        public static readonly DependencyProperty ThemeNameProperty =
            DependencyProperty.RegisterAttached("ThemeName", typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetThemeName(DependencyObject obj) => (string)obj.GetValue(ThemeNameProperty);
        public static void SetThemeName(DependencyObject obj, string value) => obj.SetValue(ThemeNameProperty, value);

        public static event EventHandler ApplicationThemeChanged;

        public static string ApplicationThemeName
        {
            get => applicationThemeName;
            set
            {
                if (applicationThemeName == value)
                    return;
                applicationThemeName = value;
                if (!string.IsNullOrEmpty(value))
                    Theme.RegisterTheme(new Theme(value));
                ApplicationThemeChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static string ActualApplicationThemeName => applicationThemeName;
    }

    /// <summary>Nazwa motywu aplikacji; zapis i odczyt w pliku w katalogu danych użytkownika.</summary>
    public static class ApplicationThemeHelper
    {
        public static string ApplicationThemeName
        {
            get => ThemeManager.ApplicationThemeName;
            set => ThemeManager.ApplicationThemeName = value;
        }

        private static string PlikMotywu()
        {
            string nazwa = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Name ?? "App";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), nazwa, "ApplicationThemeName.txt");
        }

        public static void SaveApplicationThemeName()
        {
            string plik = PlikMotywu();
            Directory.CreateDirectory(Path.GetDirectoryName(plik));
            File.WriteAllText(plik, ApplicationThemeName ?? string.Empty);
        }

        public static void UpdateApplicationThemeName()
        {
            string plik = PlikMotywu();
            if (File.Exists(plik))
            {
                string nazwa = File.ReadAllText(plik).Trim();
                if (nazwa.Length > 0)
                    ApplicationThemeName = nazwa;
            }
        }
    }

    /// <summary>Obrazy biblioteki ikon, wskazywane po ścieżce względnej.</summary>
    public static class DXImageHelper
    {
        private const string Biblioteka = "pack://application:,,,/DevExpress.Images.v26.1;component/";

        public static Uri GetImageUri(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return new Uri(Biblioteka + name.TrimStart('/'), UriKind.Absolute);
        }

        /// <summary>Obraz spod adresu; gdy biblioteki ikon nie ma, null.</summary>
        public static ImageSource GetImageSource(string name)
        {
            try
            {
                var uri = GetImageUri(name);
                return uri == null ? null : BitmapFrame.Create(uri);
            }
            catch (Exception ex) when (ex is IOException || ex is NotSupportedException || ex is UriFormatException)
            {
                return null;
            }
        }
    }

    /// <summary>Obraz SVG; zaślepka nie rysuje SVG, więc daje null.</summary>
    public class SvgImageSourceExtension : MarkupExtension
    {
        public Uri Uri { get; set; }
        public Size Size { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) => null;
    }
}

namespace DevExpress.Xpf.Core.Serialization
{
    public delegate void AllowPropertyEventHandler(object sender, AllowPropertyEventArgs e);

    public class AllowPropertyEventArgs : RoutedEventArgs
    {
        public AllowPropertyEventArgs(RoutedEvent routedEvent, object source, DependencyProperty dependencyProperty)
            : base(routedEvent, source)
        {
            DependencyProperty = dependencyProperty;
        }

        public DependencyProperty DependencyProperty { get; }
        public bool Allow { get; set; } = true;
    }

    /// <summary>Zdarzenie pytające element, czy daną właściwość zapisać w układzie.</summary>
    public static class DXSerializer
    {
        public static readonly RoutedEvent AllowPropertyEvent = EventManager.RegisterRoutedEvent(
            "AllowProperty", RoutingStrategy.Direct, typeof(AllowPropertyEventHandler), typeof(DXSerializer));

        /// <summary>Pyta element (przez AllowPropertyEvent), czy właściwość wolno zapisać lub przywrócić.</summary>
        internal static bool CzyWolno(IInputElement element, DependencyProperty property)
        {
            var e = new AllowPropertyEventArgs(AllowPropertyEvent, element, property);
            element.RaiseEvent(e);
            return e.Allow;
        }
    }
}

namespace DevExpress.Xpf.Core.ConditionalFormatting
{
    /// <summary>Wygląd komórek spełniających warunek formatowania.</summary>
    public class Format
    {
        public Brush Foreground { get; set; }
    }
}

namespace DevExpress.Xpf.Utils.Themes
{
    /// <summary>Klucz zasobu pędzla palety motywu (nazwa motywu + nazwa zasobu).</summary>
    public class PaletteBrushThemeKeyExtension : ResourceKey
    {
        public string ThemeName { get; set; }
        public string ResourceKey { get; set; }

        public override System.Reflection.Assembly Assembly => null;

        public override bool Equals(object obj) =>
            obj is PaletteBrushThemeKeyExtension k && k.ThemeName == ThemeName && k.ResourceKey == ResourceKey;

        public override int GetHashCode() => System.HashCode.Combine(ThemeName, ResourceKey);
    }
}
