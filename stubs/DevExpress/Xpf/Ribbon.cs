// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Ribbon.
// The ribbon, its page categories, pages and groups are WPF ItemsControls holding their children;
// they draw nothing beyond what ItemsControl draws.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Ribbon
{
    public enum RibbonTitleBarVisibility
    {
        Auto,
        Collapsed,
        Visible,
    }

    public class RibbonControl : ItemsControl
    {
        public static readonly DependencyProperty IsMinimizedProperty =
            DependencyProperty.Register("IsMinimized", typeof(bool), typeof(RibbonControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsMinimized
        {
            get => (bool)GetValue(IsMinimizedProperty);
            set => SetValue(IsMinimizedProperty, value);
        }

        public RibbonTitleBarVisibility RibbonTitleBarVisibility { get; set; }
        public MDIMergeStyle MDIMergeStyle { get; set; }
        public object ApplicationMenu { get; set; }

        public ObservableCollection<IBarItem> PageHeaderItems { get; } = new ObservableCollection<IBarItem>();
        public ObservableCollection<IBarItem> ToolbarItems { get; } = new ObservableCollection<IBarItem>();
    }

    public class RibbonPageCategoryBase : ItemsControl
    {
    }

    public class RibbonDefaultPageCategory : RibbonPageCategoryBase
    {
    }

    public class RibbonPage : ItemsControl
    {
        public object Caption { get; set; }
    }

    public class RibbonPageGroup : ItemsControl
    {
        public object Caption { get; set; }

        /// <summary>Czy grupa jest widoczna: false ją zwija.</summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register("IsVisible", typeof(bool), typeof(RibbonPageGroup),
                new PropertyMetadata(true, (d, e) => ((RibbonPageGroup)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public new bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }

    /// <summary>Kontrolka wizualna grupy strony (szukana przez program w drzewie wizualnym).</summary>
    public class RibbonPageGroupControl : Control
    {
    }

    public class RibbonStatusBarControl : StatusBar
    {
        public ObservableCollection<IBarItem> LeftItems { get; } = new ObservableCollection<IBarItem>();
        public ObservableCollection<IBarItem> RightItems { get; } = new ObservableCollection<IBarItem>();
    }

    /// <summary>Menu aplikacji wstążki.</summary>
    public class ApplicationMenu : PopupMenu
    {
    }
}
