// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Bars.
// Bar items are plain WPF buttons, toggle buttons, menu items and separators; toolbars and menus
// are WPF ToolBar and ContextMenu. They draw nothing beyond what those WPF classes draw.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    /// <summary>Element paska (przycisk, pole wyboru, podmenu, separator).</summary>
    public interface IBarItem
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public enum MDIMergeStyle
    {
        Default,
        Always,
        WhenChildActivated,
        Never,
    }

    /// <summary>Przycisk paska: kliknięcie zgłasza ItemClick; IsVisible=false ukrywa element.</summary>
    public class BarButtonItem : Button, IBarItem
    {
        public ImageSource Glyph { get; set; }

        public static new readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(BarButtonItem),
                new PropertyMetadata(true, (d, e) => ((BarButtonItem)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public new bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public event ItemClickEventHandler ItemClick;

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }

    /// <summary>Pole wyboru paska: każda zmiana IsChecked zgłasza CheckedChanged.</summary>
    public class BarCheckItem : ToggleButton, IBarItem
    {
        public event ItemClickEventHandler CheckedChanged;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            CheckedChanged?.Invoke(this, new ItemClickEventArgs());
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            CheckedChanged?.Invoke(this, new ItemClickEventArgs());
        }
    }

    /// <summary>Pole edycji paska (edytor wg EditSettings, obrazek Glyph): każda zmiana EditValue zgłasza EditValueChanged.</summary>
    public class BarEditItem : ContentControl, IBarItem
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(BarEditItem),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((BarEditItem)d).EditValueChanged?.Invoke(d, new DevExpress.Xpf.Editors.EditValueChangedEventArgs(e.NewValue))));

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public static readonly DependencyProperty GlyphProperty =
            DependencyProperty.Register("Glyph", typeof(ImageSource), typeof(BarEditItem));

        public ImageSource Glyph
        {
            get => (ImageSource)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }

        public event DevExpress.Xpf.Editors.EditValueChangedEventHandler EditValueChanged;
    }

    /// <summary>Podmenu paska; Content to nagłówek.</summary>
    public class BarSubItem : MenuItem, IBarItem
    {
        public object Content
        {
            get => Header;
            set => Header = value;
        }
    }

    /// <summary>Tekst paska (np. pola paska stanu); IsVisible=false ukrywa element.</summary>
    public class BarStaticItem : ContentControl, IBarItem
    {
        public static new readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(BarStaticItem),
                new PropertyMetadata(true, (d, e) => ((BarStaticItem)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public new bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }

    public class BarItemSeparator : Separator, IBarItem
    {
    }

    /// <summary>Odwołanie do elementu paska po nazwie (BarItemName).</summary>
    public class BarItemLink : FrameworkElement
    {
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class ToolBarControl : ToolBar
    {
        public bool AllowCustomizationMenu { get; set; } = true;
        public bool ShowDragWidget { get; set; } = true;
    }

    /// <summary>Menu podręczne: ShowPopup otwiera je przy elemencie, ClosePopup zamyka.</summary>
    public class PopupMenu : ContextMenu
    {
        public void ShowPopup(UIElement control)
        {
            PlacementTarget = control;
            IsOpen = true;
        }

        public void ClosePopup()
        {
            IsOpen = false;
        }
    }

    /// <summary>Menedżer pasków: elementy paska (Items) i menu podręczne dołączane do elementów.</summary>
    public class BarManager : ContentControl
    {
        public static readonly DependencyProperty DXContextMenuProperty =
            DependencyProperty.RegisterAttached("DXContextMenu", typeof(PopupMenu), typeof(BarManager),
                new PropertyMetadata(null, (d, e) =>
                {
                    if (d is FrameworkElement fe)
                        fe.ContextMenu = e.NewValue as PopupMenu;
                }));

        public static PopupMenu GetDXContextMenu(UIElement element) => (PopupMenu)element.GetValue(DXContextMenuProperty);
        public static void SetDXContextMenu(UIElement element, PopupMenu value) => element.SetValue(DXContextMenuProperty, value);

        public ObservableCollection<IBarItem> Items { get; } = new ObservableCollection<IBarItem>();
    }
}
