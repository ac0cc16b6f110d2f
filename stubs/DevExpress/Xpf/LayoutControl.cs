// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.LayoutControl.
// Layout groups are WPF StackPanels and layout items are ContentControls with a label; they draw
// nothing beyond what those WPF classes draw.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.LayoutControl
{
    public enum LayoutGroupView
    {
        Group,
        GroupBox,
        Tabs,
    }

    /// <summary>Grupa układu: elementy jeden pod drugim albo obok siebie (Orientation).</summary>
    public class LayoutGroup : StackPanel
    {
        public object Header { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public LayoutGroupView View { get; set; }

        public static readonly DependencyProperty SelectedTabIndexProperty =
            DependencyProperty.Register("SelectedTabIndex", typeof(int), typeof(LayoutGroup), new PropertyMetadata(0));

        /// <summary>Wybrana zakładka grupy z widokiem Tabs (zaślepka pokazuje wszystkie elementy).</summary>
        public int SelectedTabIndex
        {
            get => (int)GetValue(SelectedTabIndexProperty);
            set => SetValue(SelectedTabIndexProperty, value);
        }
    }

    public class LayoutControl : LayoutGroup
    {
        public Thickness Padding { get; set; }
    }

    public class DataLayoutControl : LayoutControl
    {
    }

    /// <summary>Element układu: treść z etykietą.</summary>
    public class LayoutItem : ContentControl
    {
        public object Label { get; set; }
    }

    public class DataLayoutItem : LayoutItem
    {
    }
}
