// Stand-in for the DevExpress report controls (DevExpress.XtraReports.UI: XRControl, XRLabel,
// XRTable, XRPanel, bands ...), written from the calls in Desktop2; not DevExpress's code.
// Controls hold what is set on them (texts, positions, sizes, fonts, children, bindings) and
// lay out nothing; XtraReport.CreateDocument (XtraReport.cs) walks them and records their texts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    /// <summary>
    /// Report controls here hold the geometry, appearance, text, bindings and children set on them
    /// and lay nothing out. The child collections set Parent when an item is inserted and clear it
    /// when the item is removed, so Report, Band and RootReport can walk up the Parent chain. A
    /// table cell or row with no width or height set directly gets its share of the table by
    /// Weight; for example, cells of weight 1 and 3 in a table 200 wide are 50 and 150 wide. A band
    /// takes its width from the root report's page width minus the left and right margins. Children
    /// gives the print order, and AllControls and FindControl walk it depth first.
    /// </summary>
    public delegate void BeforePrintEventHandler(object sender, CancelEventArgs e);

    public enum ReportUnit
    {
        HundredthsOfAnInch,
        TenthsOfAMillimeter,
        Pixels
    }

    public enum SummaryRunning
    {
        None,
        Group,
        Page,
        Report
    }

    public enum XRColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }

    public enum MultiColumnMode
    {
        None,
        UseColumnCount,
        UseColumnWidth
    }

    /// <summary>Które właściwości kontrolki mają pierwszeństwo przed stylem.</summary>
    public class StylePriority
    {
        public bool UseFont { get; set; } = true;
        public bool UseTextAlignment { get; set; } = true;
        public bool UseBorders { get; set; } = true;
        public bool UseBackColor { get; set; } = true;
        public bool UsePadding { get; set; } = true;
    }

    /// <summary>Powiązanie właściwości z wyrażeniem (obsługiwana postać "[Pole]" / "[A.B]").</summary>
    public class ExpressionBinding
    {
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            EventName = eventName;
            PropertyName = propertyName;
            Expression = expression;
        }

        public string EventName { get; set; }
        public string PropertyName { get; set; }
        public string Expression { get; set; }
    }

    public class ExpressionBindingCollection : Collection<ExpressionBinding>
    {
    }

    /// <summary>Powiązanie właściwości z polem źródła danych (DataMember, np. "Podatnik.Name").</summary>
    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember)
            : this(propertyName, dataSource, dataMember, null) { }

        public XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember;
            FormatString = formatString;
        }

        public string PropertyName { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string FormatString { get; set; }
    }

    public class XRBindingCollection : Collection<XRBinding>
    {
        public void AddRange(XRBinding[] bindings)
        {
            foreach (var b in bindings) Add(b);
        }

        internal XRBinding this[string propertyName] => this.FirstOrDefault(b => b.PropertyName == propertyName);
    }

    /// <summary>Podsumowanie (suma) wartości pola powiązanego z etykietą.</summary>
    public class XRSummary
    {
        public SummaryRunning Running { get; set; }
        public string FormatString { get; set; }
    }

    public class FormattingRule
    {
        public string Name { get; set; }
        public string Condition { get; set; }
        public Formatting Formatting { get; } = new Formatting();
    }

    public class Formatting
    {
        public DefaultBoolean Visible { get; set; } = DefaultBoolean.Default;
    }

    public class FormattingRuleCollection : Collection<FormattingRule>
    {
    }

    public class FormattingRuleSheet : Collection<FormattingRule>
    {
        public void AddRange(FormattingRule[] rules)
        {
            foreach (var r in rules) Add(r);
        }
    }

    /// <summary>Kolekcja kontrolek potomnych; dodana kontrolka dostaje rodzica.</summary>
    public class XRControlCollection : Collection<XRControl>
    {
        private readonly XRControl owner;

        public XRControlCollection(XRControl owner) { this.owner = owner; }

        public void AddRange(XRControl[] controls)
        {
            foreach (var c in controls) Add(c);
        }

        public XRControl this[string name] => this.FirstOrDefault(c => c.Name == name);

        protected override void InsertItem(int index, XRControl item)
        {
            if (item.Parent != null && item.Parent != owner) item.Parent.Controls.Remove(item);
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, XRControl item)
        {
            this[index].Parent = null;
            item.Parent = owner;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var c in this) c.Parent = null;
            base.ClearItems();
        }
    }

    /// <summary>Kontrolka raportu: trzyma położenie, rozmiar, wygląd, tekst, kontrolki potomne i powiązania.</summary>
    public class XRControl : IDisposable, IEnumerable
    {
        private DXFont font;
        private string text = string.Empty;

        public XRControl()
        {
            Controls = new XRControlCollection(this);
        }

        public string Name { get; set; }
        public virtual string Text { get => text; set => text = value ?? string.Empty; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public float Dpi { get; set; } = 100f;

        public float LeftF { get; set; }
        public float TopF { get; set; }
        public virtual float WidthF { get; set; } = 100f;
        public virtual float HeightF { get; set; } = 23f;

        public int Top { get => (int)Math.Round(TopF); set => TopF = value; }
        public int Width { get => (int)Math.Round(WidthF); set => WidthF = value; }
        public int Height { get => (int)Math.Round(HeightF); set => HeightF = value; }

        public float RightF => LeftF + WidthF;
        public float BottomF => TopF + HeightF;
        public int Bottom => (int)Math.Round(BottomF);

        public PointF LocationF
        {
            get => new PointF(LeftF, TopF);
            set { LeftF = value.X; TopF = value.Y; }
        }

        public PointFloat LocationFloat
        {
            get => new PointFloat(LeftF, TopF);
            set { LeftF = value.X; TopF = value.Y; }
        }

        public SizeF SizeF
        {
            get => new SizeF(WidthF, HeightF);
            set { WidthF = value.Width; HeightF = value.Height; }
        }

        /// <summary>Czcionka; nieustawiona jest brana od rodzica (domyślnie Arial 9,75).</summary>
        public DXFont Font
        {
            get => font ?? Parent?.Font ?? XtraReport.DomyslnaCzcionka;
            set => font = value;
        }

        public Color ForeColor { get; set; } = Color.Black;
        public Color BackColor { get; set; } = Color.Transparent;
        public Color BorderColor { get; set; } = Color.Black;
        public BorderSide Borders { get; set; } = BorderSide.None;
        public float BorderWidth { get; set; } = 1f;
        public BorderDashStyle BorderDashStyle { get; set; } = BorderDashStyle.Solid;
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool WordWrap { get; set; } = true;
        public bool Multiline { get; set; }
        public bool KeepTogether { get; set; }
        public StylePriority StylePriority { get; } = new StylePriority();

        public XRControl Parent { get; internal set; }
        public XRControlCollection Controls { get; }

        /// <summary>Raport (lub raport szczegółowy), do którego należy kontrolka.</summary>
        public XtraReportBase Report
        {
            get
            {
                for (XRControl c = this; c != null; c = c.Parent)
                    if (c is XtraReportBase r) return r;
                return null;
            }
        }

        internal XtraReport RootReport
        {
            get
            {
                XtraReport root = null;
                for (XRControl c = this; c != null; c = c.Parent)
                    if (c is XtraReport r) root = r;
                return root;
            }
        }

        public Band Band
        {
            get
            {
                for (XRControl c = this; c != null; c = c.Parent)
                    if (c is Band b) return b;
                return null;
            }
        }

        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();
        public FormattingRuleCollection FormattingRules { get; } = new FormattingRuleCollection();

        public event BeforePrintEventHandler BeforePrint;

        protected internal virtual void OnBeforePrint(CancelEventArgs e) => BeforePrint?.Invoke(this, e);

        /// <summary>Kontrolki potomne w kolejności wydruku (tabela: wiersze, wiersz: komórki).</summary>
        internal virtual IEnumerable<XRControl> Children => Controls;

        public IEnumerator GetEnumerator() => Children.GetEnumerator();

        /// <summary>Wszystkie kontrolki potomne danego typu (w głąb, rodzic przed dziećmi).</summary>
        public IEnumerable<T> AllControls<T>() where T : XRControl
        {
            foreach (var child in Children.ToList())
            {
                if (child is T t) yield return t;
                foreach (var grand in child.AllControls<T>()) yield return grand;
            }
        }

        public XRControl FindControl(string name, bool ignoreCase)
        {
            var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (var c in AllControls<XRControl>())
                if (string.Equals(c.Name, name, cmp)) return c;
            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        public override string ToString() => $"{GetType().Name} {Name}";
    }

    public class XRLabel : XRControl
    {
        public XRSummary Summary { get; set; } = new XRSummary();
        public DXStringTrimming TextTrimming { get; set; }
        public string NavigateUrl { get; set; }
        public bool AutoWidth { get; set; }
    }

    public class XRPanel : XRControl
    {
    }

    public class XRPageBreak : XRControl
    {
    }

    public class XRLine : XRControl
    {
        public float LineWidth { get; set; } = 1;
        public DXDashStyle LineStyle { get; set; }
    }

    public class XRShape : XRControl
    {
        public DevExpress.XtraPrinting.Shape.ShapeBase Shape { get; set; }
        public Color FillColor { get; set; } = Color.Transparent;
        public float LineWidth { get; set; } = 1;
    }

    public class XRPictureBox : XRControl
    {
        public System.Drawing.Image Image { get; set; }
        public ImageSizeMode Sizing { get; set; }
    }

    public class XRBarCode : XRControl
    {
        public DevExpress.XtraPrinting.BarCode.BarCodeGeneratorBase Symbology { get; set; }
        public bool AutoModule { get; set; }
        public bool ShowText { get; set; } = true;
    }

    public class XRSubreport : XRControl
    {
        private XtraReport reportSource;

        /// <summary>Raport drukowany w miejscu kontrolki; jego MasterReport to raport tej kontrolki.</summary>
        public XtraReport ReportSource
        {
            get => reportSource;
            set
            {
                if (reportSource != null) reportSource.Podraport = null;
                reportSource = value;
                if (value != null) value.Podraport = this;
            }
        }
    }

    public class XRTableCell : XRLabel
    {
        private float? width;

        public double Weight { get; set; } = 1d;
        public int RowSpan { get; set; } = 1;

        public XRTableRow Row => Parent as XRTableRow;

        /// <summary>Szerokość: ustawiona wprost albo udział wagi w szerokości tabeli.</summary>
        public override float WidthF
        {
            get
            {
                if (width.HasValue) return width.Value;
                var row = Row;
                var table = row?.Table;
                if (table == null) return 100f;
                double suma = row.Cells.Sum(c => c.Weight);
                return suma > 0 ? (float)(table.WidthF * Weight / suma) : 0f;
            }
            set => width = value;
        }

        public override float HeightF { get => Row?.HeightF ?? base.HeightF; set => base.HeightF = value; }
    }

    public class XRTableCellCollection : Collection<XRTableCell>
    {
        private readonly XRTableRow owner;

        public XRTableCellCollection(XRTableRow owner) { this.owner = owner; }

        public void AddRange(XRTableCell[] cells)
        {
            foreach (var c in cells) Add(c);
        }

        protected override void InsertItem(int index, XRTableCell item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var c in this) c.Parent = null;
            base.ClearItems();
        }
    }

    public class XRTableRow : XRControl
    {
        private float? height;

        public XRTableRow()
        {
            Cells = new XRTableCellCollection(this);
        }

        public XRTableCellCollection Cells { get; }
        public double Weight { get; set; } = 1d;
        public XRTable Table => Parent as XRTable;

        internal override IEnumerable<XRControl> Children => Cells;

        /// <summary>Wysokość: ustawiona wprost albo udział wagi w wysokości tabeli.</summary>
        public override float HeightF
        {
            get
            {
                if (height.HasValue) return height.Value;
                var table = Table;
                if (table == null) return 25f;
                double suma = table.Rows.Sum(r => r.Weight);
                return suma > 0 ? (float)(table.HeightF * Weight / suma) : 0f;
            }
            set => height = value;
        }

        public override float WidthF { get => Table?.WidthF ?? base.WidthF; set => base.WidthF = value; }
    }

    public class XRTableRowCollection : Collection<XRTableRow>
    {
        private readonly XRTable owner;

        public XRTableRowCollection(XRTable owner) { this.owner = owner; }

        public void AddRange(XRTableRow[] rows)
        {
            foreach (var r in rows) Add(r);
        }

        protected override void InsertItem(int index, XRTableRow item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var r in this) r.Parent = null;
            base.ClearItems();
        }
    }

    public class XRTable : XRControl, ISupportInitialize
    {
        public XRTable()
        {
            Rows = new XRTableRowCollection(this);
        }

        public XRTableRowCollection Rows { get; }

        internal override IEnumerable<XRControl> Children => Rows;

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike DevExpress, where they suspend and
        /// then resume the table's layout updates.
        /// </summary>
        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>Dopasowuje wysokość tabeli do sumy wysokości wierszy ustawionych wprost.</summary>
        public void AdjustSize()
        {
            if (Rows.Count == 0) return;
            float suma = 0f;
            foreach (var r in Rows) suma += r.HeightF;
            HeightF = suma;
        }
    }

    public class GroupField
    {
        public string FieldName { get; set; }
        public XRColumnSortOrder SortOrder { get; set; } = XRColumnSortOrder.Ascending;
    }

    public class GroupFieldCollection : Collection<GroupField>
    {
        public void AddRange(GroupField[] fields)
        {
            foreach (var f in fields) Add(f);
        }
    }

    public class MultiColumn
    {
        public MultiColumnMode Mode { get; set; }
        public int ColumnCount { get; set; } = 1;
        public float ColumnSpacing { get; set; }
        public float ColumnWidth { get; set; }
        public ColumnLayout Layout { get; set; }
    }

    public abstract class Band : XRControl
    {
        protected Band()
        {
            HeightF = 100f;
        }

        public bool Expanded { get; set; } = true;

        public override float WidthF
        {
            get
            {
                var r = RootReport;
                return r != null ? r.PageWidth - r.Margins.Left - r.Margins.Right : base.WidthF;
            }
            set => base.WidthF = value;
        }
    }

    public class DetailBand : Band
    {
        public MultiColumn MultiColumn { get; } = new MultiColumn();
    }

    public class TopMarginBand : Band
    {
    }

    public class BottomMarginBand : Band
    {
    }

    public class ReportHeaderBand : Band
    {
    }

    public class ReportFooterBand : Band
    {
    }

    public class PageHeaderBand : Band
    {
    }

    public class PageFooterBand : Band
    {
    }

    public class GroupBand : Band
    {
        public int Level { get; set; }
    }

    public enum GroupUnion
    {
        None,
        WholePage,
        WithFirstDetail
    }

    public class GroupHeaderBand : GroupBand
    {
        public GroupUnion GroupUnion { get; set; }
        public bool RepeatEveryPage { get; set; }
        public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
    }

    public class GroupFooterBand : GroupBand
    {
    }

    public class BandCollection : Collection<Band>
    {
        private readonly XtraReportBase owner;

        public BandCollection(XtraReportBase owner) { this.owner = owner; }

        public void AddRange(Band[] bands)
        {
            foreach (var b in bands) Add(b);
        }

        protected override void InsertItem(int index, Band item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var b in this) b.Parent = null;
            base.ClearItems();
        }
    }

    public class CalculatedField
    {
        public string Name { get; set; }
        public string DataMember { get; set; }
        public string Expression { get; set; }
    }

    public class CalculatedFieldCollection : Collection<CalculatedField>
    {
        public void AddRange(CalculatedField[] fields)
        {
            foreach (var f in fields) Add(f);
        }
    }

    public class ReportPrintOptions
    {
        public int DetailCountOnEmptyDataSource { get; set; } = 1;
    }
}
