// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Docking.
// Panels are WPF ContentControls and groups are ItemsControls; DockLayoutManager holds the root
// group, keeps the active item and the closed / auto-hidden state that its DockController sets,
// raises the matching events and saves that state to XML. Nothing is drawn beyond the WPF bases.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    public class AppearanceObject
    {
        public double FontSize { get; set; }
    }

    public class Appearance
    {
        public AppearanceObject Normal { get; set; }
        public AppearanceObject Active { get; set; }
    }

    /// <summary>Element układu dokowania (panel) z podpisem, szerokością i stanem zamknięcia.</summary>
    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(object), typeof(BaseLayoutItem));

        public object Caption
        {
            get => GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        public GridLength ItemWidth { get; set; } = new GridLength(1, GridUnitType.Star);
        public bool Closed { get; internal set; }
        public bool IsAutoHidden { get; internal set; }
        public ImageSource TabCaptionImage { get; set; }
        public bool ShowTabCaptionImage { get; set; }
        public Appearance Appearance { get; set; }
    }

    public class LayoutPanel : BaseLayoutItem
    {
        public static readonly DependencyProperty MDIMergeStyleProperty =
            DependencyProperty.RegisterAttached("MDIMergeStyle", typeof(MDIMergeStyle), typeof(LayoutPanel), new PropertyMetadata(MDIMergeStyle.Default));

        public static MDIMergeStyle GetMDIMergeStyle(DependencyObject obj) => (MDIMergeStyle)obj.GetValue(MDIMergeStyleProperty);
        public static void SetMDIMergeStyle(DependencyObject obj, MDIMergeStyle value) => obj.SetValue(MDIMergeStyleProperty, value);
    }

    public class DocumentPanel : LayoutPanel
    {
    }

    /// <summary>Grupa elementów układu (pokazywana jak ItemsControl).</summary>
    public class LayoutGroup : ItemsControl
    {
        public Orientation Orientation { get; set; }
    }

    public class DocumentGroup : LayoutGroup
    {
    }

    /// <summary>Operacje na panelach: aktywacja, zamknięcie, przywrócenie, ukrycie i zadokowanie.</summary>
    public class DockController
    {
        private readonly DockLayoutManager manager;

        internal DockController(DockLayoutManager manager)
        {
            this.manager = manager;
        }

        public void Activate(BaseLayoutItem item)
        {
            manager.ActiveDockItem = item;
            manager.ZglosAktywacje(item);
        }

        /// <summary>
        /// Closing here only sets Closed and collapses the panel where it stands, and no
        /// DockItemClosing event is raised first, so the close can't be cancelled; DevExpress
        /// raises that cancelable event and moves a closed panel into the manager's ClosedPanels
        /// collection.
        /// </summary>
        public bool Close(BaseLayoutItem item)
        {
            if (item == null || item.Closed)
                return false;
            item.Closed = true;
            item.Visibility = Visibility.Collapsed;
            if (manager.ActiveDockItem == item)
                manager.ActiveDockItem = null;
            manager.ZglosZamkniecie(item);
            return true;
        }

        public bool Restore(BaseLayoutItem item)
        {
            if (item == null || !item.Closed)
                return false;
            item.Closed = false;
            item.Visibility = Visibility.Visible;
            manager.ZglosPrzywrocenie(item);
            return true;
        }

        /// <summary>
        /// Only the IsAutoHidden flag changes here and the panel stays where it is, unlike
        /// DevExpress, which moves an auto-hidden panel into an auto-hide group at the edge of the
        /// layout.
        /// </summary>
        public bool Hide(BaseLayoutItem item)
        {
            if (item == null || item.IsAutoHidden)
                return false;
            item.IsAutoHidden = true;
            manager.ZglosUkrycie(item);
            return true;
        }

        public bool Dock(BaseLayoutItem item)
        {
            if (item == null || !item.IsAutoHidden)
                return false;
            item.IsAutoHidden = false;
            return true;
        }
    }

    public class DockLayoutManager : ContentControl
    {
        public DockLayoutManager()
        {
            DockController = new DockController(this);
        }

        public DockController DockController { get; }
        public BaseLayoutItem ActiveDockItem { get; internal set; }

        public event DockItemActivatedEventHandler DockItemActivated;
        public event DockItemClosedEventHandler DockItemClosed;
        public event ItemEventHandler DockItemHidden;
        public event ItemEventHandler DockItemRestored;

        internal void ZglosAktywacje(BaseLayoutItem item) => DockItemActivated?.Invoke(this, new DockItemActivatedEventArgs(item));
        internal void ZglosZamkniecie(BaseLayoutItem item) => DockItemClosed?.Invoke(this, new DockItemClosedEventArgs(item, new[] { item }));
        internal void ZglosPrzywrocenie(BaseLayoutItem item) => DockItemRestored?.Invoke(this, new ItemEventArgs(item));
        internal void ZglosUkrycie(BaseLayoutItem item) => DockItemHidden?.Invoke(this, new ItemEventArgs(item));

        /// <summary>Panele układu (nazwane) w kolejności drzewa.</summary>
        private IEnumerable<BaseLayoutItem> Panele()
        {
            var kolejka = new Queue<object>();
            kolejka.Enqueue(Content);
            while (kolejka.Count > 0)
            {
                var o = kolejka.Dequeue();
                if (o is BaseLayoutItem element)
                    yield return element;
                if (o is ItemsControl grupa)
                    foreach (var dziecko in grupa.Items)
                        kolejka.Enqueue(dziecko);
            }
        }

        /// <summary>Zapisuje stan nazwanych paneli: zamknięcie, ukrycie i szerokość.</summary>
        public void SaveLayoutToXml(string path)
        {
            // The file holds only each named panel's Closed, IsAutoHidden and ItemWidth, not the
            // group structure, order or floating state that DevExpress serializes, so
            // RestoreLayoutFromXml can change those three values but can never rearrange panels.
            var korzen = new XElement("DockLayout",
                Panele().Where(p => !string.IsNullOrEmpty(p.Name)).Select(p => new XElement("Panel",
                    new XAttribute("Name", p.Name),
                    new XAttribute("Closed", p.Closed),
                    new XAttribute("IsAutoHidden", p.IsAutoHidden),
                    new XAttribute("ItemWidth", new GridLengthConverter().ConvertToInvariantString(p.ItemWidth)))));
            new XDocument(korzen).Save(path);
        }

        /// <summary>Przywraca stan paneli zapisany przez SaveLayoutToXml (panele po nazwie).</summary>
        public void RestoreLayoutFromXml(string path)
        {
            var panele = Panele().Where(p => !string.IsNullOrEmpty(p.Name)).ToDictionary(p => p.Name);
            foreach (var el in XDocument.Load(path).Root.Elements("Panel"))
            {
                if (!panele.TryGetValue((string)el.Attribute("Name") ?? string.Empty, out var panel))
                    continue;
                if (el.Attribute("ItemWidth") != null)
                    panel.ItemWidth = (GridLength)new GridLengthConverter().ConvertFromInvariantString((string)el.Attribute("ItemWidth"));
                if ((bool?)el.Attribute("Closed") == true)
                    DockController.Close(panel);
                else
                    DockController.Restore(panel);
                if ((bool?)el.Attribute("IsAutoHidden") == true)
                    DockController.Hide(panel);
                else
                    DockController.Dock(panel);
            }
        }
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    public class ItemEventArgs : RoutedEventArgs
    {
        public ItemEventArgs(BaseLayoutItem item)
        {
            Item = item;
        }

        public BaseLayoutItem Item { get; }
    }

    public delegate void ItemEventHandler(object sender, ItemEventArgs e);

    public class DockItemActivatedEventArgs : ItemEventArgs
    {
        public DockItemActivatedEventArgs(BaseLayoutItem item) : base(item)
        {
        }
    }

    public delegate void DockItemActivatedEventHandler(object sender, DockItemActivatedEventArgs e);

    public class DockItemClosedEventArgs : ItemEventArgs
    {
        public DockItemClosedEventArgs(BaseLayoutItem item, BaseLayoutItem[] affectedItems) : base(item)
        {
            AffectedItems = affectedItems;
        }

        public BaseLayoutItem[] AffectedItems { get; }
    }

    public delegate void DockItemClosedEventHandler(object sender, DockItemClosedEventArgs e);
}
