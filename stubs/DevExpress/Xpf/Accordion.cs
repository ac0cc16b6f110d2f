// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Accordion.
// The accordion is a WPF ItemsControl with a selected item; its items are HeaderedItemsControls
// that can be expanded. Nothing is drawn beyond the WPF base classes.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Accordion
{
    public class AccordionSelectedItemChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void AccordionSelectedItemChangedEventHandler(object sender, AccordionSelectedItemChangedEventArgs e);

    public class AccordionControl : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(AccordionControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((AccordionControl)d).SelectedItemChanged?.Invoke(d, new AccordionSelectedItemChangedEventArgs())));

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public event AccordionSelectedItemChangedEventHandler SelectedItemChanged;
    }

    public class AccordionItem : HeaderedItemsControl
    {
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(AccordionItem),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }
    }
}
