// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.NavBar.
// The navigation bar keeps its groups and selected item; a group builds one NavBarItem per item
// of its ItemsSource. Nothing is drawn beyond the WPF base classes.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DevExpress.Xpf.NavBar
{
    public class FontSettings
    {
        public double FontSize { get; set; }
    }

    /// <summary>Pozycja grupy; DataContext to element źródła, Content jego tekst.</summary>
    public class NavBarItem : FrameworkContentElement
    {
        public object Content { get; set; }
    }

    /// <summary>Wizualna kontrolka pozycji; DataContext to NavBarItem.</summary>
    public class NavBarItemControl : ContentControl
    {
    }

    public class NavBarGroup : FrameworkContentElement
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(NavBarGroup),
                new PropertyMetadata(null, (d, e) => ((NavBarGroup)d).ZbudujPozycje()));

        public object Header { get; set; }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string DisplayMemberPath { get; set; }
        public FontSettings FontSettings { get; set; }
        public FontSettings ItemFontSettings { get; set; }

        public ObservableCollection<NavBarItem> Items { get; } = new ObservableCollection<NavBarItem>();

        private void ZbudujPozycje()
        {
            Items.Clear();
            if (ItemsSource == null)
                return;
            foreach (var element in ItemsSource)
            {
                object tekst = element;
                if (!string.IsNullOrEmpty(DisplayMemberPath) && element != null)
                    tekst = TypeDescriptor.GetProperties(element)[DisplayMemberPath]?.GetValue(element);
                Items.Add(new NavBarItem { DataContext = element, Content = tekst });
            }
        }
    }

    /// <summary>Widok paska: kliknięcie pozycji i wskazanie pozycji ze źródła zdarzenia.</summary>
    public class NavBarViewBase : Control
    {
        public event RoutedEventHandler Click;

        /// <summary>Pozycja, której kontrolka jest źródłem zdarzenia (lub jej przodkiem).</summary>
        public NavBarItem GetNavBarItem(RoutedEventArgs e)
        {
            for (var d = e.OriginalSource as DependencyObject; d != null; d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            {
                if (d is NavBarItemControl kontrolka)
                    return kontrolka.DataContext as NavBarItem;
            }
            return null;
        }
    }

    public class NavBarControl : Control
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(NavBarControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public ObservableCollection<NavBarGroup> Groups { get; } = new ObservableCollection<NavBarGroup>();

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public NavBarViewBase View { get; set; } = new NavBarViewBase();
    }
}
