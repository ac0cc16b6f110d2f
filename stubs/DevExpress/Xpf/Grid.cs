// Stand-in for the DevExpress WPF suite (not served by any registry): DevExpress.Xpf.Grid.
// GridControl keeps its ItemsSource, columns and selection and answers row and cell questions from
// that source (row handle = position in the source; the stand-in neither sorts, filters nor
// groups rows). Views export the rows as plain text. Nothing is drawn beyond the WPF base class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Printing;

namespace DevExpress.Xpf.Grid
{
    public enum AutoGenerateColumnsMode
    {
        None,
        AddNew,
    }

    public enum MultiSelectMode
    {
        None,
        Row,
    }

    public enum NewItemRowPosition
    {
        None,
        Top,
        Bottom,
    }

    public enum GridColumnUnitType
    {
        Pixel,
        Star,
    }

    /// <summary>Szerokość kolumny: piksele albo część reszty ("*", "2*").</summary>
    [TypeConverter(typeof(GridColumnWidthConverter))]
    public struct GridColumnWidth
    {
        public GridColumnWidth(double value, GridColumnUnitType unitType = GridColumnUnitType.Pixel)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }
        public GridColumnUnitType UnitType { get; }

        public static implicit operator GridColumnWidth(double value) => new GridColumnWidth(value);

        public override string ToString() =>
            UnitType == GridColumnUnitType.Star
                ? (Value == 1 ? "*" : Value.ToString(CultureInfo.InvariantCulture) + "*")
                : Value.ToString(CultureInfo.InvariantCulture);
    }

    public class GridColumnWidthConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) =>
            destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
            {
                s = s.Trim();
                if (s.EndsWith("*", StringComparison.Ordinal))
                {
                    string liczba = s.Substring(0, s.Length - 1);
                    return new GridColumnWidth(liczba.Length == 0 ? 1 : double.Parse(liczba, CultureInfo.InvariantCulture), GridColumnUnitType.Star);
                }
                return new GridColumnWidth(double.Parse(s, CultureInfo.InvariantCulture));
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is GridColumnWidth w)
                return w.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    // ---------------------------------------------------------------- kolumny

    /// <summary>Kolumna: element treści (bez rysowania) z polem danych i ustawieniami układu.</summary>
    public class BaseColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(BaseColumn), new PropertyMetadata(true));
        public static readonly DependencyProperty VisibleIndexProperty =
            DependencyProperty.Register("VisibleIndex", typeof(int), typeof(BaseColumn), new PropertyMetadata(-1));
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(BaseColumn));
        public static readonly DependencyProperty HorizontalHeaderContentAlignmentProperty =
            DependencyProperty.Register("HorizontalHeaderContentAlignment", typeof(HorizontalAlignment), typeof(BaseColumn), new PropertyMetadata(HorizontalAlignment.Left));
        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(GridColumnWidth), typeof(BaseColumn), new PropertyMetadata(new GridColumnWidth(double.NaN)));

        public bool Visible
        {
            get => (bool)GetValue(VisibleProperty);
            set => SetValue(VisibleProperty, value);
        }

        public int VisibleIndex
        {
            get => (int)GetValue(VisibleIndexProperty);
            set => SetValue(VisibleIndexProperty, value);
        }

        public object Header
        {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public HorizontalAlignment HorizontalHeaderContentAlignment
        {
            get => (HorizontalAlignment)GetValue(HorizontalHeaderContentAlignmentProperty);
            set => SetValue(HorizontalHeaderContentAlignmentProperty, value);
        }

        public GridColumnWidth Width
        {
            get => (GridColumnWidth)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public bool FixedWidth { get; set; }
        public bool ShowInColumnChooser { get; set; } = true;
        public DataTemplate CellTemplate { get; set; }
    }

    public class ColumnBase : BaseColumn
    {
        public static readonly DependencyProperty EditSettingsProperty =
            DependencyProperty.Register("EditSettings", typeof(BaseEditSettings), typeof(ColumnBase));

        public string FieldName { get; set; }

        public BaseEditSettings EditSettings
        {
            get => (BaseEditSettings)GetValue(EditSettingsProperty);
            set => SetValue(EditSettingsProperty, value);
        }

        public UnboundColumnType UnboundType { get; set; }
        public Type UnboundDataType { get; set; }
        public bool ReadOnly { get; set; }
        public BindingBase Binding { get; set; }

        public DefaultBoolean AllowEditing { get; set; }
        public DefaultBoolean AllowMoving { get; set; }
        public DefaultBoolean AllowSorting { get; set; }
        public DefaultBoolean AllowGrouping { get; set; }
        public DefaultBoolean AllowColumnFiltering { get; set; }
        public DefaultBoolean AllowResizing { get; set; }
        public DefaultBoolean AllowBestFit { get; set; }

        /// <summary>Siatka, do której kolumna należy.</summary>
        internal GridControl Owner { get; set; }

        /// <summary>Kolumna niezwiązana: wartości daje zdarzenie CustomUnboundColumnData.</summary>
        internal bool IsUnbound => UnboundType != UnboundColumnType.Bound || UnboundDataType != null;

        /// <summary>Typ danych kolumny: typ niezwiązany albo typ pola wierszy źródła.</summary>
        public Type FieldType
        {
            get
            {
                if (IsUnbound)
                    return UnboundDataType ?? TypNiezwiazany(UnboundType);
                return Owner == null || string.IsNullOrEmpty(FieldName) ? null : Owner.TypPola(FieldName);
            }
        }

        private static Type TypNiezwiazany(UnboundColumnType typ) => typ switch
        {
            UnboundColumnType.Integer => typeof(int),
            UnboundColumnType.Decimal => typeof(decimal),
            UnboundColumnType.DateTime => typeof(DateTime),
            UnboundColumnType.String => typeof(string),
            _ => typeof(object),
        };
    }

    public class GridColumn : ColumnBase
    {
        public static readonly DependencyProperty GroupIndexProperty =
            DependencyProperty.Register("GroupIndex", typeof(int), typeof(GridColumn), new PropertyMetadata(-1));

        public int GroupIndex
        {
            get => (int)GetValue(GroupIndexProperty);
            set => SetValue(GroupIndexProperty, value);
        }
    }

    /// <summary>Kolumny siatki; indeks tekstowy szuka po FieldName.</summary>
    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        private readonly GridControl owner;

        public GridColumnCollection(GridControl owner)
        {
            this.owner = owner;
        }

        public GridColumn this[string fieldName] =>
            this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.Ordinal));

        protected override void InsertItem(int index, GridColumn item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, GridColumn item)
        {
            item.Owner = owner;
            base.SetItem(index, item);
        }
    }

    // ---------------------------------------------------------------- formatowanie warunkowe

    public class FormatConditionBase : DependencyObject
    {
        public string FieldName { get; set; }
        public string Expression { get; set; }
    }

    public class FormatCondition : FormatConditionBase
    {
        public DevExpress.Xpf.Core.ConditionalFormatting.Format Format { get; set; }
    }

    public class FormatConditionCollection : ObservableCollection<FormatConditionBase>
    {
    }

    // ---------------------------------------------------------------- zdarzenia

    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);

    /// <summary>Pytanie o wartość (albo zapis wartości) kolumny niezwiązanej dla wiersza źródła.</summary>
    public class GridColumnDataEventArgs : EventArgs
    {
        private readonly GridControl grid;

        public GridColumnDataEventArgs(GridControl grid, GridColumn column, int listSourceRowIndex, bool isGetData, object value)
        {
            this.grid = grid;
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            IsGetData = isGetData;
            Value = value;
        }

        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public bool IsGetData { get; }
        public bool IsSetData => !IsGetData;
        public object Value { get; set; }

        /// <summary>Wartość innego pola tego samego wiersza źródła.</summary>
        public object GetListSourceFieldValue(string fieldName) =>
            grid.GetCellValue(grid.GetRowHandleByListIndex(ListSourceRowIndex), fieldName);
    }

    public delegate void CustomGroupDisplayTextEventHandler(object sender, CustomGroupDisplayTextEventArgs e);

    public class CustomGroupDisplayTextEventArgs : RoutedEventArgs
    {
        public CustomGroupDisplayTextEventArgs(GridColumn column, object value, string displayText)
        {
            Column = column;
            Value = value;
            DisplayText = displayText;
        }

        public GridColumn Column { get; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }

    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
        public GridSelectionChangedEventArgs(NotifyCollectionChangedAction action)
        {
            Action = action;
        }

        public NotifyCollectionChangedAction Action { get; }
    }

    /// <summary>Komórka siatki: wiersz, kolumna i wartość.</summary>
    public class GridCell
    {
        public GridCell(int rowHandle, ColumnBase column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }
        public ColumnBase Column { get; }
        public object Value { get; }
    }

    public class RowEventArgs : RoutedEventArgs
    {
        public RowEventArgs(int rowHandle, object row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; }
        public object Row { get; }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);

    public class CellValueChangedEventArgs : RowEventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, object row, GridColumn column, object value)
            : base(rowHandle, row)
        {
            Column = column;
            Value = value;
            Cell = new GridCell(rowHandle, column, value);
        }

        public GridColumn Column { get; }
        public object Value { get; }
        public GridCell Cell { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class ShowingEditorEventArgs : RowEventArgs
    {
        public ShowingEditorEventArgs(int rowHandle, object row, GridColumn column) : base(rowHandle, row)
        {
            Column = column;
        }

        public GridColumn Column { get; }
        public bool Cancel { get; set; }
    }

    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);

    public class GridCellValidationEventArgs : ValidationEventArgs
    {
        public GridCellValidationEventArgs(object value, int rowHandle, object row, GridColumn column) : base(value)
        {
            RowHandle = rowHandle;
            Row = row;
            Column = column;
        }

        public int RowHandle { get; }
        public object Row { get; }
        public GridColumn Column { get; }
    }

    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    public class GridRowValidationEventArgs : ValidationEventArgs
    {
        public GridRowValidationEventArgs(int rowHandle, object row) : base(row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; }
        public object Row { get; }
    }

    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);

    public class InvalidRowExceptionEventArgs : RowEventArgs
    {
        public InvalidRowExceptionEventArgs(int rowHandle, object row, string errorText) : base(rowHandle, row)
        {
            ErrorText = errorText;
        }

        public string ErrorText { get; set; }
        public string WindowCaption { get; set; }
    }

    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class InitNewRowEventArgs : RoutedEventArgs
    {
        public InitNewRowEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    // ---------------------------------------------------------------- kontrolka danych

    /// <summary>
    /// Siatka danych: wiersze z ItemsSource (uchwyt wiersza = pozycja w źródle), kolumny, zaznaczenie
    /// i zapis układu kolumn do pliku XML.
    /// </summary>
    public class DataControlBase : Control
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = int.MinValue + 1;

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase),
                new PropertyMetadata(null, (d, e) => ((DataControlBase)d).OnItemsSourceChanged()));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((DataControlBase)d).OnSelectedItemChanged(e.NewValue)));
        /// <summary>The selected rows; a view model's collection bound here becomes the grid's selection list.</summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(DataControlBase),
                new PropertyMetadata(null, (d, e) => ((DataControlBase)d).SledzZaznaczone(e.OldValue, e.NewValue)));

        private IList wiersze = Array.Empty<object>();
        private bool zmianaZaznaczenia;
        private INotifyCollectionChanged obserwowane;

        public DataControlBase()
        {
            SelectedItems = new ObservableCollection<object>();
        }

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public IList SelectedItems
        {
            get => (IList)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        private void SledzZaznaczone(object stare, object nowe)
        {
            if (stare is INotifyCollectionChanged s)
                s.CollectionChanged -= ZaznaczoneZmienione;
            if (nowe is INotifyCollectionChanged n)
                n.CollectionChanged += ZaznaczoneZmienione;
        }

        private void ZaznaczoneZmienione(object sender, NotifyCollectionChangedEventArgs e) => OnSelectedItemsChanged(e.Action);

        public MultiSelectMode SelectionMode { get; set; }
        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }

        public event GridSelectionChangedEventHandler SelectionChanged;

        /// <summary>Wiersze źródła w kolejności źródła.</summary>
        internal IList Wiersze => wiersze;

        public int VisibleRowCount => wiersze.Count;

        /// <summary>Nowe źródło: wiersze czytane od nowa, także po każdej zmianie kolekcji źródła.</summary>
        protected virtual void OnItemsSourceChanged()
        {
            if (obserwowane != null)
                obserwowane.CollectionChanged -= ZrodloZmienione;
            obserwowane = ItemsSource as INotifyCollectionChanged;
            if (obserwowane != null)
                obserwowane.CollectionChanged += ZrodloZmienione;
            RefreshData();
        }

        private void ZrodloZmienione(object sender, NotifyCollectionChangedEventArgs e) => RefreshData();

        /// <summary>Ponownie czyta wiersze z ItemsSource.</summary>
        public void RefreshData()
        {
            wiersze = ItemsSource switch
            {
                null => Array.Empty<object>(),
                IList lista => lista,
                IListSource zrodlo => zrodlo.GetList(),
                IEnumerable ciag => ciag.Cast<object>().ToList(),
                _ => Array.Empty<object>(),
            };
        }

        internal bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < wiersze.Count;

        public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? wiersze[rowHandle] : null;

        public int GetRowHandleByListIndex(int listIndex) => IsValidRowHandle(listIndex) ? listIndex : InvalidRowHandle;

        public int GetRowHandleByVisibleIndex(int visibleIndex) => IsValidRowHandle(visibleIndex) ? visibleIndex : InvalidRowHandle;

        internal int GetListIndexByRowHandle(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;

        public object GetRowByListIndex(int listIndex) => GetRow(listIndex);

        public void SelectItem(int rowHandle)
        {
            var wiersz = GetRow(rowHandle);
            if (wiersz != null && !SelectedItems.Contains(wiersz))
                SelectedItems.Add(wiersz);
        }

        public void UnselectItem(int rowHandle)
        {
            var wiersz = GetRow(rowHandle);
            if (wiersz != null)
                SelectedItems.Remove(wiersz);
        }

        public void SelectAll()
        {
            foreach (var wiersz in wiersze)
                if (!SelectedItems.Contains(wiersz))
                    SelectedItems.Add(wiersz);
        }

        public void UnselectAll() => SelectedItems.Clear();

        public int[] GetSelectedRowHandles() =>
            SelectedItems.Cast<object>().Select(w => wiersze.IndexOf(w)).Where(h => h >= 0).ToArray();

        private void OnSelectedItemChanged(object nowy)
        {
            if (zmianaZaznaczenia)
                return;
            zmianaZaznaczenia = true;
            try
            {
                SelectedItems.Clear();
                if (nowy != null)
                    SelectedItems.Add(nowy);
            }
            finally { zmianaZaznaczenia = false; }
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private void OnSelectedItemsChanged(NotifyCollectionChangedAction akcja)
        {
            if (zmianaZaznaczenia)
                return;
            zmianaZaznaczenia = true;
            try
            {
                if (SelectedItem == null || !SelectedItems.Contains(SelectedItem))
                    SelectedItem = SelectedItems.Count > 0 ? SelectedItems[0] : null;
            }
            finally { zmianaZaznaczenia = false; }
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(akcja));
        }
    }

    public class GridControl : DataControlBase
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register("View", typeof(DataViewBase), typeof(GridControl),
                new PropertyMetadata(null, (d, e) =>
                {
                    if (e.OldValue is DataViewBase stary) stary.DataControl = null;
                    if (e.NewValue is DataViewBase nowy) nowy.DataControl = (GridControl)d;
                }));

        public GridControl()
        {
            Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public DataViewBase View
        {
            get => (DataViewBase)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public event GridColumnDataEventHandler CustomUnboundColumnData;

        /// <summary>Przy AutoGenerateColumns=AddNew dodaje kolumnę dla każdej właściwości wierszy, której jeszcze nie ma.</summary>
        protected override void OnItemsSourceChanged()
        {
            base.OnItemsSourceChanged();
            if (AutoGenerateColumns != AutoGenerateColumnsMode.AddNew)
                return;
            var typ = TypWiersza();
            if (typ == null)
                return;
            foreach (var wl in typ.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                if (wl.GetIndexParameters().Length == 0 && Columns[wl.Name] == null)
                    Columns.Add(new GridColumn { FieldName = wl.Name });
        }
        public event CustomGroupDisplayTextEventHandler CustomGroupDisplayText;

        /// <summary>Liczba kolumn grupujących (GroupIndex ≥ 0).</summary>
        public int GroupCount => Columns.Count(c => c.GroupIndex >= 0);

        /// <summary>Zaślepka nie buduje wierszy grup, więc wiersz danych nie ma rodzica.</summary>
        public int GetParentRowHandle(int rowHandle) => InvalidRowHandle;

        /// <summary>Dzieci ma tylko wiersz grupy, a zaślepka grup nie buduje.</summary>
        public int GetChildRowHandle(int rowHandle, int childIndex) => InvalidRowHandle;

        /// <summary>Bez wierszy grup nie ma czego rozwijać.</summary>
        public void ExpandAllGroups()
        {
        }

        public object GetCellValue(int rowHandle, string fieldName)
        {
            var kolumna = Columns[fieldName];
            return kolumna != null ? GetCellValue(rowHandle, kolumna) : WartoscPola(GetRow(rowHandle), fieldName);
        }

        public object GetCellValue(int rowHandle, GridColumn column)
        {
            if (!IsValidRowHandle(rowHandle))
                return null;
            if (column.IsUnbound)
            {
                var e = new GridColumnDataEventArgs(this, column, GetListIndexByRowHandle(rowHandle), true, null);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            return WartoscPola(GetRow(rowHandle), column.FieldName);
        }

        public void SetCellValue(int rowHandle, string fieldName, object value)
        {
            var kolumna = Columns[fieldName];
            if (kolumna != null)
                SetCellValue(rowHandle, kolumna, value);
            else
                UstawPole(GetRow(rowHandle), fieldName, value);
        }

        /// <summary>Zapisuje wartość komórki w wierszu źródła; widok tabeli zgłasza CellValueChanged.</summary>
        public void SetCellValue(int rowHandle, GridColumn column, object value)
        {
            if (!IsValidRowHandle(rowHandle))
                return;
            if (column.IsUnbound)
                CustomUnboundColumnData?.Invoke(this, new GridColumnDataEventArgs(this, column, GetListIndexByRowHandle(rowHandle), false, value));
            else
                UstawPole(GetRow(rowHandle), column.FieldName, value);
            (View as TableView)?.ZglosZmianeWartosci(new CellValueChangedEventArgs(rowHandle, GetRow(rowHandle), column, value));
        }

        /// <summary>Zapisuje układ kolumn (właściwości dopuszczone przez DXSerializer.AllowProperty).</summary>
        public void SaveLayoutToXml(string path)
        {
            using var strumien = File.Create(path);
            SaveLayoutToXml(strumien);
        }

        /// <summary>
        /// Writes its own GridLayout XML with just the column index, FieldName and five column
        /// properties. The DevExpress grid's layout also holds sorting, filtering, grouping and
        /// view settings in its own serializer format. A layout file saved by the DevExpress suite
        /// therefore does not carry over here.
        /// </summary>
        public void SaveLayoutToXml(Stream stream)
        {
            var korzen = new XElement("GridLayout");
            for (int i = 0; i < Columns.Count; i++)
            {
                var kolumna = Columns[i];
                var el = new XElement("Column", new XAttribute("Index", i), new XAttribute("FieldName", kolumna.FieldName ?? string.Empty));
                foreach (var dp in WlasciwosciUkladu)
                {
                    if (!DXSerializer.CzyWolno(kolumna, dp))
                        continue;
                    var konwerter = TypeDescriptor.GetConverter(dp.PropertyType);
                    el.Add(new XElement("Property", new XAttribute("Name", dp.Name),
                        new XAttribute("Value", konwerter.ConvertToInvariantString(kolumna.GetValue(dp)) ?? string.Empty)));
                }
                korzen.Add(el);
            }
            new XDocument(korzen).Save(stream);
        }

        /// <summary>Przywraca układ kolumn zapisany przez SaveLayoutToXml (kolumny po FieldName).</summary>
        public void RestoreLayoutFromXml(string path)
        {
            using var strumien = File.OpenRead(path);
            RestoreLayoutFromXml(strumien);
        }

        /// <summary>
        /// Reads only Column elements directly under the root and matches them by FieldName.
        /// Unknown columns, unknown property names and other elements are skipped silently. Parse
        /// errors in XDocument.Load or in a converter still throw.
        /// </summary>
        public void RestoreLayoutFromXml(Stream stream)
        {
            var dokument = XDocument.Load(stream);
            foreach (var el in dokument.Root.Elements("Column"))
            {
                string pole = (string)el.Attribute("FieldName");
                var kolumna = string.IsNullOrEmpty(pole) ? null : Columns[pole];
                if (kolumna == null)
                    continue;
                foreach (var wl in el.Elements("Property"))
                {
                    var dp = WlasciwosciUkladu.FirstOrDefault(p => p.Name == (string)wl.Attribute("Name"));
                    if (dp == null || wl.Attribute("Value") == null || !DXSerializer.CzyWolno(kolumna, dp))
                        continue;
                    var konwerter = TypeDescriptor.GetConverter(dp.PropertyType);
                    kolumna.SetValue(dp, konwerter.ConvertFromInvariantString((string)wl.Attribute("Value")));
                }
            }
        }

        private static readonly DependencyProperty[] WlasciwosciUkladu =
        {
            BaseColumn.VisibleProperty,
            BaseColumn.VisibleIndexProperty,
            BaseColumn.WidthProperty,
            BaseColumn.HorizontalHeaderContentAlignmentProperty,
            GridColumn.GroupIndexProperty,
        };

        /// <summary>Kolumny widoczne w kolejności wyświetlania.</summary>
        internal List<GridColumn> KolumnyWidoczne() =>
            Columns.Where(c => c.Visible)
                .Select((c, i) => (c, i))
                .OrderBy(p => p.c.VisibleIndex < 0 ? int.MaxValue : p.c.VisibleIndex)
                .ThenBy(p => p.i)
                .Select(p => p.c)
                .ToList();

        /// <summary>Tekst komórki wg ustawień edytora kolumny.</summary>
        internal string TekstKomorki(int rowHandle, GridColumn column)
        {
            object wartosc = GetCellValue(rowHandle, column);
            return column.EditSettings != null
                ? column.EditSettings.Formatuj(wartosc)
                : Convert.ToString(wartosc, CultureInfo.CurrentCulture);
        }

        /// <summary>Typ pola (ścieżka z kropkami) wierszy źródła.</summary>
        internal Type TypPola(string sciezka)
        {
            Type typ = TypWiersza();
            foreach (var czesc in sciezka.Split('.'))
            {
                var wl = typ?.GetProperty(czesc, BindingFlags.Public | BindingFlags.Instance);
                if (wl == null)
                    return null;
                typ = wl.PropertyType;
            }
            return typ;
        }

        private Type TypWiersza()
        {
            var typListy = ItemsSource?.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (typListy != null && typListy.GetGenericArguments()[0] != typeof(object))
                return typListy.GetGenericArguments()[0];
            return Wiersze.Count > 0 ? Wiersze[0]?.GetType() : null;
        }

        internal static object WartoscPola(object wiersz, string sciezka)
        {
            if (wiersz == null || string.IsNullOrEmpty(sciezka))
                return null;
            object biezacy = wiersz;
            foreach (var czesc in sciezka.Split('.'))
            {
                if (biezacy == null)
                    return null;
                var wl = TypeDescriptor.GetProperties(biezacy)[czesc];
                if (wl == null)
                    return null;
                biezacy = wl.GetValue(biezacy);
            }
            return biezacy;
        }

        private static void UstawPole(object wiersz, string sciezka, object wartosc)
        {
            if (wiersz == null || string.IsNullOrEmpty(sciezka))
                return;
            var czesci = sciezka.Split('.');
            object wlasciciel = WartoscPola(wiersz, string.Join(".", czesci.Take(czesci.Length - 1)));
            if (czesci.Length == 1)
                wlasciciel = wiersz;
            if (wlasciciel == null)
                return;
            var wl = TypeDescriptor.GetProperties(wlasciciel)[czesci[^1]];
            if (wl == null || wl.IsReadOnly)
                return;
            var typ = Nullable.GetUnderlyingType(wl.PropertyType) ?? wl.PropertyType;
            object nowa = wartosc == null || typ.IsInstanceOfType(wartosc)
                ? wartosc
                : Convert.ChangeType(wartosc, typ, CultureInfo.CurrentCulture);
            wl.SetValue(wlasciciel, nowa);
        }
    }

    // ---------------------------------------------------------------- widoki

    /// <summary>
    /// Widok siatki: ustawienia wyglądu (przechowywane) oraz eksport wierszy do pliku; można go
    /// wydrukować przez PrintableControlLink.
    /// </summary>
    public class DataViewBase : Control, IPrintableControl
    {
        internal GridControl DataControl { get; set; }
        public GridControl Grid => DataControl;

        public bool AllowEditing { get; set; } = true;
        public bool PrintSelectedRowsOnly { get; set; }

        /// <summary>Zaślepka nie otwiera edytora komórki, więc nie ma czego zatwierdzać.</summary>
        public bool CommitEditing() => true;

        /// <summary>Zaślepka nie otwiera edytora komórki, więc nie ma czego przenosić.</summary>
        public void PostEditor()
        {
        }

        /// <summary>Zaślepka nie pokazuje panelu wyszukiwania.</summary>
        public void HideSearchPanel()
        {
        }

        /// <summary>
        /// Writes tab-separated UTF-8 text under the given path, not an Excel workbook as the
        /// DevExpress view does. A program that opens the result as XLSX gets plain text.
        /// </summary>
        public void ExportToXlsx(string filePath) => File.WriteAllText(filePath, TekstWierszy('\t'), Encoding.UTF8);

        /// <summary>
        /// Writes the same tab-separated UTF-8 text as ExportToXlsx, not a PDF document as the
        /// DevExpress view does.
        /// </summary>
        public void ExportToPdf(string filePath) => File.WriteAllText(filePath, TekstWierszy('\t'), Encoding.UTF8);

        public void ExportToCsv(string filePath) => File.WriteAllText(filePath, TekstWierszy(','), Encoding.UTF8);

        public void ExportToHtml(string filePath)
        {
            var sb = new StringBuilder("<html><body><table>\n");
            foreach (var wiersz in Tabela())
            {
                sb.Append("<tr>");
                foreach (var komorka in wiersz)
                    sb.Append("<td>").Append(System.Net.WebUtility.HtmlEncode(komorka)).Append("</td>");
                sb.Append("</tr>\n");
            }
            sb.Append("</table></body></html>\n");
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
        }

        /// <summary>Podgląd wydruku: okno z tekstem wierszy (nic nie jest drukowane).</summary>
        public void ShowPrintPreviewDialog(Window owner)
        {
            var okno = new Window
            {
                Owner = owner,
                Content = new TextBox { Text = TekstWierszy('\t'), IsReadOnly = true, FontFamily = new FontFamily("Consolas") },
                Width = 800,
                Height = 600,
            };
            okno.ShowDialog();
        }

        /// <summary>Nagłówki kolumn widocznych i teksty komórek wierszy (lub tylko zaznaczonych).</summary>
        private IEnumerable<List<string>> Tabela()
        {
            if (DataControl == null)
                yield break;
            var kolumny = DataControl.KolumnyWidoczne();
            yield return kolumny.Select(k => Convert.ToString(k.Header ?? k.FieldName, CultureInfo.CurrentCulture)).ToList();
            IEnumerable<int> uchwyty = PrintSelectedRowsOnly
                ? DataControl.GetSelectedRowHandles()
                : Enumerable.Range(0, DataControl.VisibleRowCount);
            foreach (int h in uchwyty)
                yield return kolumny.Select(k => DataControl.TekstKomorki(h, k)).ToList();
        }

        private string TekstWierszy(char separator)
        {
            var sb = new StringBuilder();
            foreach (var wiersz in Tabela())
                sb.AppendLine(string.Join(separator, wiersz.Select(t => PoleTekstu(t, separator))));
            return sb.ToString();
        }

        private static string PoleTekstu(string tekst, char separator)
        {
            tekst ??= string.Empty;
            if (tekst.IndexOf(separator) >= 0 || tekst.Contains('"') || tekst.Contains('\n'))
                return "\"" + tekst.Replace("\"", "\"\"") + "\"";
            return tekst;
        }
    }

    public class GridViewBase : DataViewBase
    {
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class TableView : GridViewBase
    {
        public bool AutoWidth { get; set; }
        public NewItemRowPosition NewItemRowPosition { get; set; }
        public bool ShowHorizontalLines { get; set; } = true;
        public bool ShowVerticalLines { get; set; } = true;
        public int AlternationCount { get; set; }
        public Brush AlternateRowBackground { get; set; }
        public bool ShowIndicator { get; set; } = true;
        public double RowMinHeight { get; set; }
        public double HeaderPanelMinHeight { get; set; }
        public Style ColumnHeaderStyle { get; set; }
        public Style ColumnHeaderContentStyle { get; set; }

        /// <summary>
        /// The conditions are only kept. No cell is formatted by them, unlike the DevExpress view,
        /// which applies matching formats to cells.
        /// </summary>
        public FormatConditionCollection FormatConditions { get; } = new FormatConditionCollection();

        /// <summary>Pozycje menu kontekstowego komórki (elementy paska).</summary>
        public ObservableCollection<object> RowCellMenuCustomizations { get; } = new ObservableCollection<object>();

        public event CellValueChangedEventHandler CellValueChanged;
        /// <summary>
        /// CellValueChanging, InvalidRowException, RowUpdated, ShowingEditor, ValidateCell,
        /// ValidateRow and InitNewRow are declared but never raised in this stub. The DevExpress
        /// view raises them while a user edits cells, posts rows or adds a new row. Only
        /// CellValueChanged fires here, and only from GridControl.SetCellValue.
        /// </summary>
        public event CellValueChangedEventHandler CellValueChanging;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event RowEventHandler RowUpdated;
        public event ShowingEditorEventHandler ShowingEditor;
        public event GridCellValidationEventHandler ValidateCell;
        public event GridRowValidationEventHandler ValidateRow;
        public event InitNewRowEventHandler InitNewRow;

        internal void ZglosZmianeWartosci(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);

        /// <summary>Zaślepka nie mierzy tekstu, więc szerokości kolumn zostają.</summary>
        public void BestFitColumns()
        {
        }
    }
}

namespace DevExpress.Xpf.Grid.LookUp
{
    /// <summary>Lista wyboru z siatką (tu: lista wyboru WPF z EditValue).</summary>
    public class LookUpEdit : DevExpress.Xpf.Editors.LookUpEditBase
    {
        /// <summary>
        /// The value is only stored and no columns are built from it. The DevExpress LookUpEdit,
        /// when this is true, creates popup grid columns for the fields of its items source.
        /// </summary>
        public bool AutoPopulateColumns { get; set; } = true;
    }
}
