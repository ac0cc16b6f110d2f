// Stand-in for the DevExpress report class (DevExpress.XtraReports.UI.XtraReport), written from
// the calls in Desktop2; not DevExpress's code. The report holds its bands, page settings,
// parameters and data source. CreateDocument renders nothing: it raises BeforePrint on the report
// and on each printed band and control (as a real run would), fills bindings of the form "[Pole]"
// (ExpressionBindings, DataBindings and fields embedded in a text) from the data source row by
// row, and records the visible texts, in band order, as the pages of the printing system. The
// exports write those texts as plain text (see XtraPrinting.cs); printing sends nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    /// <summary>Wspólna część raportu i raportu szczegółowego: pasma i źródło danych.</summary>
    public class XtraReportBase : Band
    {
        public XtraReportBase()
        {
            Bands = new BandCollection(this);
        }

        public BandCollection Bands { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public int Level { get; set; }
        public ReportPrintOptions ReportPrintOptions { get; } = new ReportPrintOptions();

        internal override IEnumerable<XRControl> Children => Bands;

        /// <summary>Raport nadrzędny: raportu podrzędnego (XRSubreport) albo raportu szczegółowego.</summary>
        public XtraReport MasterReport
            => this is XtraReport r && r.Podraport != null ? r.Podraport.RootReport : Parent?.RootReport;
    }

    public class DetailReportBand : XtraReportBase
    {
    }

    public class XRComponentCollection : System.Collections.ObjectModel.Collection<IComponent>
    {
        public void AddRange(IComponent[] components)
        {
            foreach (var c in components) Add(c);
        }
    }

    public class XtraReport : XtraReportBase, ISupportInitialize
    {
        internal static readonly DXFont DomyslnaCzcionka = new DXFont("Arial", 9.75f);

        private float? pageWidth;
        private float? pageHeight;
        private PrintingSystemBase printingSystem;

        internal XRSubreport Podraport { get; set; }

        public XtraReport()
        {
            Parameters = new ParameterCollection();
        }

        public string Version { get; set; }
        public DXPaperKind PaperKind { get; set; } = DXPaperKind.Letter;
        public string PaperName { get; set; }
        public bool Landscape { get; set; }
        public DXMargins Margins { get; set; } = new DXMargins(100, 100, 100, 100);
        public ReportUnit ReportUnit { get; set; } = ReportUnit.HundredthsOfAnInch;
        public bool RequestParameters { get; set; } = true;
        public ParameterCollection Parameters { get; }
        /// <summary>
        /// Calculated fields are never evaluated while the document is built, so a binding to one
        /// finds no property and prints empty; DevExpress computes them per row.
        /// </summary>
        public CalculatedFieldCollection CalculatedFields { get; } = new CalculatedFieldCollection();
        public FormattingRuleSheet FormattingRuleSheet { get; } = new FormattingRuleSheet();
        public XRComponentCollection ComponentStorage { get; } = new XRComponentCollection();
        public XRWatermark Watermark { get; } = new XRWatermark();

        /// <summary>Szerokość strony w jednostkach raportu: ustawiona wprost albo z rodzaju papieru.</summary>
        public int PageWidth
        {
            get => (int)Math.Round(PageWidthF);
            set => pageWidth = value;
        }

        public int PageHeight
        {
            get
            {
                if (pageHeight.HasValue && PaperKind == DXPaperKind.Custom) return (int)Math.Round(pageHeight.Value);
                var s = DXPaperSizes.GetSize(PaperKind);
                return (int)Math.Round(NaJednostki(Landscape ? s.Width : s.Height));
            }
            set => pageHeight = value;
        }

        public float PageWidthF
        {
            get
            {
                if (pageWidth.HasValue && PaperKind == DXPaperKind.Custom) return pageWidth.Value;
                var s = DXPaperSizes.GetSize(PaperKind);
                return NaJednostki(Landscape ? s.Height : s.Width);
            }
            set => pageWidth = value;
        }

        private float NaJednostki(float setneCala)
            => ReportUnit == ReportUnit.TenthsOfAMillimeter ? setneCala * 2.54f
                : ReportUnit == ReportUnit.Pixels ? setneCala * 0.96f : setneCala;

        public PrintingSystemBase PrintingSystem => printingSystem ??= new PrintingSystemBase();

        public PageList Pages => PrintingSystem.Pages;

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>Buduje dokument: zdarzenia BeforePrint, powiązania z danymi i teksty kontrolek na stronach.</summary>
        public void CreateDocument()
        {
            Pages.Clear();
            var e = new CancelEventArgs();
            OnBeforePrint(e);
            if (e.Cancel) return;
            var druk = new DrukRaportu(this);
            druk.Drukuj();
            Pages.AddRange(druk.Strony);
        }

        /// <summary>
        /// The argument is ignored and pages are always built at once; DevExpress can build them in
        /// the background.
        /// </summary>
        public void CreateDocument(bool buildPagesInBackground) => CreateDocument();

        private void UtworzGdyBrak()
        {
            if (Pages.Count == 0) CreateDocument();
        }

        private void Eksportuj(string path)
        {
            UtworzGdyBrak();
            ExportWriter.Write(Pages, path);
        }

        private void Eksportuj(Stream stream)
        {
            UtworzGdyBrak();
            ExportWriter.Write(Pages, stream);
        }

        public void ExportToPdf(string path) => Eksportuj(path);
        /// <summary>
        /// The options are ignored, and the file holds the page texts as plain text, not a PDF as
        /// DevExpress writes.
        /// </summary>
        public void ExportToPdf(string path, PdfExportOptions options) => Eksportuj(path);
        public void ExportToPdf(Stream stream) => Eksportuj(stream);
        public void ExportToPdf(Stream stream, PdfExportOptions options) => Eksportuj(stream);
        public void ExportToXlsx(string path) => Eksportuj(path);
        public void ExportToXlsx(Stream stream) => Eksportuj(stream);
        public void ExportToXls(string path) => Eksportuj(path);
        public void ExportToXls(Stream stream) => Eksportuj(stream);
        public void ExportToCsv(string path) => Eksportuj(path);
        public void ExportToCsv(Stream stream) => Eksportuj(stream);
        public void ExportToText(string path) => Eksportuj(path);
        public void ExportToText(Stream stream) => Eksportuj(stream);
        public void ExportToHtml(string path) => Eksportuj(path);
        public void ExportToHtml(Stream stream) => Eksportuj(stream);
        public void ExportToImage(string path) => Eksportuj(path);
        public void ExportToImage(string path, ImageExportOptions options) => Eksportuj(path);
        public void ExportToImage(Stream stream) => Eksportuj(stream);
        public void ExportToImage(Stream stream, ImageExportOptions options) => Eksportuj(stream);

        /// <summary>Wydruk na drukarkę: buduje dokument, nic nie wysyła.</summary>
        public void Print() => UtworzGdyBrak();

        /// <summary>
        /// The printer name is ignored and nothing is printed; DevExpress sends the document to the
        /// named printer.
        /// </summary>
        public void Print(string printerName) => UtworzGdyBrak();

        /// <summary>Zapisuje układ raportu (pasma i kontrolki) jako XML.</summary>
        public void SaveLayoutToXml(string path) => UkladRaportu.Zapisz(this).Save(path);

        public void SaveLayoutToXml(Stream stream) => UkladRaportu.Zapisz(this).Save(stream);

        /// <summary>Wczytuje układ zapisany przez SaveLayoutToXml: zastępuje pasma raportu wczytanymi.</summary>
        public void LoadLayoutFromXml(string path) => UkladRaportu.Wczytaj(this, System.Xml.Linq.XDocument.Load(path));

        public void LoadLayoutFromXml(Stream stream) => UkladRaportu.Wczytaj(this, System.Xml.Linq.XDocument.Load(stream));
    }

    /// <summary>Znak wodny strony.</summary>
    public class XRWatermark
    {
        public string Text { get; set; }
        public DevExpress.XtraPrinting.Drawing.DirectionMode TextDirection { get; set; }
        public DXFont Font { get; set; } = new DXFont("Verdana", 36f);
        public System.Drawing.Color ForeColor { get; set; } = System.Drawing.Color.Red;
        public int TextTransparency { get; set; } = 50;
        public bool ShowBehind { get; set; } = true;
        public System.Drawing.Image Image { get; set; }
        public DevExpress.XtraPrinting.Drawing.ImageViewMode ImageViewMode { get; set; }
    }

    /// <summary>
    /// Przebieg wydruku: kolejność pasm (margines górny, nagłówek raportu, nagłówek strony,
    /// nagłówki grup od zewnętrznej, szczegóły wiersz po wierszu, stopki grup, stopka raportu,
    /// stopka strony, margines dolny); zbiera teksty widocznych kontrolek.
    /// </summary>
    internal sealed class DrukRaportu
    {
        private static readonly Regex PoleWTekscie = new Regex(@"\[([^\[\]!]+)(?:!([^\[\]]*))?\]");

        private readonly XtraReport raport;
        private readonly List<(string Sciezka, object Wiersz)> biezaceWiersze = new List<(string, object)>();
        private List<object> wierszeZakresu = new List<object>();
        private List<object> wierszeRaportu = new List<object>();
        private object wierszGlowny;
        private string sciezkaPasma = "";
        private Page strona = new Page();

        internal DrukRaportu(XtraReport raport) { this.raport = raport; }

        internal List<Page> Strony { get; } = new List<Page>();

        internal void Drukuj()
        {
            DrukujRaport(raport, null);
            Strony.Add(strona);
        }

        internal static object Rozwin(object zrodlo)
        {
            while (zrodlo is ObjectDataSource ods) zrodlo = ods.DataSource;
            return zrodlo is Type ? null : zrodlo;
        }

        private static bool JestKolekcja(object o) => o is IEnumerable && !(o is string);

        private void DrukujRaport(XtraReportBase rb, string sciezkaNadrzedna)
        {
            object zrodlo = Rozwin(rb.DataSource);
            bool maZrodlo = rb.DataSource != null;
            string sciezka = string.IsNullOrEmpty(rb.DataMember) ? "" : rb.DataMember;
            object dane;
            if (rb == raport)
            {
                wierszGlowny = zrodlo;
                dane = string.IsNullOrEmpty(sciezka) ? zrodlo : Wartosc(zrodlo, sciezka);
            }
            else
            {
                dane = string.IsNullOrEmpty(sciezka) ? zrodlo : Sciezka(sciezka);
            }

            List<object> wiersze;
            if (dane == null) wiersze = new List<object>();
            else if (JestKolekcja(dane)) wiersze = ((IEnumerable)dane).Cast<object>().ToList();
            else wiersze = new List<object> { dane };
            if (wiersze.Count == 0 && rb == raport && zrodlo == null)
            {
                int ile = maZrodlo ? rb.ReportPrintOptions.DetailCountOnEmptyDataSource : 1;
                for (int i = 0; i < ile; i++) wiersze.Add(null);
            }

            var pasma = rb.Bands.ToList();
            var naglowkiGrup = pasma.OfType<GroupHeaderBand>().OrderByDescending(b => b.Level).ToList();
            var stopkiGrup = pasma.OfType<GroupFooterBand>().OrderBy(b => b.Level).ToList();

            // Sortowanie według pól grup: od grupy zewnętrznej.
            IOrderedEnumerable<object> sort = null;
            foreach (var n in naglowkiGrup)
                foreach (var pole in n.GroupFields)
                {
                    if (pole.SortOrder == XRColumnSortOrder.None) continue;
                    Func<object, object> klucz = w => WartoscWiersza(w, sciezka, pole.FieldName);
                    var porownanie = Comparer<object>.Create(PorownajKlucze);
                    sort = sort == null
                        ? (pole.SortOrder == XRColumnSortOrder.Descending ? wiersze.OrderByDescending(klucz, porownanie) : wiersze.OrderBy(klucz, porownanie))
                        : (pole.SortOrder == XRColumnSortOrder.Descending ? sort.ThenByDescending(klucz, porownanie) : sort.ThenBy(klucz, porownanie));
                }
            if (sort != null) wiersze = sort.ToList();

            var poprzedniRaport = wierszeRaportu;
            if (rb == raport) wierszeRaportu = wiersze;

            foreach (var b in pasma.OfType<TopMarginBand>()) DrukujPasmo(b, sciezka, null);
            foreach (var b in pasma.OfType<ReportHeaderBand>()) DrukujPasmo(b, sciezka, wiersze.FirstOrDefault());
            // Page header and footer print once per report, before the first row and after the
            // last; DevExpress repeats them on every page.
            foreach (var b in pasma.OfType<PageHeaderBand>()) DrukujPasmo(b, sciezka, wiersze.FirstOrDefault());

            var poczatekGrupy = new int[naglowkiGrup.Count];
            for (int i = 0; i < wiersze.Count; i++)
            {
                var wiersz = wiersze[i];
                // Nagłówki grup, których klucz zmienił się względem poprzedniego wiersza.
                bool zmiana = i == 0;
                for (int g = 0; g < naglowkiGrup.Count; g++)
                {
                    var n = naglowkiGrup[g];
                    if (!zmiana && n.GroupFields.Count > 0 && !TeSameKlucze(n, sciezka, wiersze[i - 1], wiersz)) zmiana = true;
                    if (zmiana && (i == 0 || n.GroupFields.Count > 0))
                    {
                        poczatekGrupy[g] = i;
                        DrukujPasmo(n, sciezka, wiersz);
                    }
                }

                foreach (var d in pasma.OfType<DetailBand>()) DrukujPasmo(d, sciezka, wiersz);
                foreach (var dr in pasma.OfType<DetailReportBand>().OrderBy(b => b.Level))
                {
                    UstawWiersz(sciezka, wiersz);
                    var zakres = wierszeZakresu;
                    DrukujRaport(dr, sciezka);
                    wierszeZakresu = zakres;
                }

                // Stopki grup kończących się na tym wierszu: od wewnętrznej.
                var nastepny = i + 1 < wiersze.Count ? wiersze[i + 1] : null;
                bool koniec = i + 1 == wiersze.Count;
                var konczace = new HashSet<int>();
                for (int g = 0; g < naglowkiGrup.Count; g++)
                {
                    if (koniec || (naglowkiGrup[g].GroupFields.Count > 0 && !TeSameKlucze(naglowkiGrup[g], sciezka, wiersz, nastepny)))
                    {
                        for (int h = g; h < naglowkiGrup.Count; h++) konczace.Add(naglowkiGrup[h].Level);
                        break;
                    }
                }
                foreach (var s in stopkiGrup)
                {
                    if (!(koniec || konczace.Contains(s.Level))) continue;
                    int g = naglowkiGrup.FindIndex(n => n.Level == s.Level);
                    int od = g >= 0 ? poczatekGrupy[g] : 0;
                    wierszeZakresu = wiersze.GetRange(od, i - od + 1);
                    DrukujPasmo(s, sciezka, wiersz);
                }
            }
            if (wiersze.Count == 0)
            {
                foreach (var n in naglowkiGrup.Where(n => n.GroupFields.Count == 0)) DrukujPasmo(n, sciezka, null);
                foreach (var s in stopkiGrup) { wierszeZakresu = wiersze; DrukujPasmo(s, sciezka, null); }
            }

            wierszeZakresu = wiersze;
            foreach (var b in pasma.OfType<ReportFooterBand>()) DrukujPasmo(b, sciezka, wiersze.LastOrDefault());
            foreach (var b in pasma.OfType<PageFooterBand>()) DrukujPasmo(b, sciezka, wiersze.LastOrDefault());
            foreach (var b in pasma.OfType<BottomMarginBand>()) DrukujPasmo(b, sciezka, null);
            if (rb == raport) wierszeRaportu = poprzedniRaport;
        }

        private bool TeSameKlucze(GroupHeaderBand n, string sciezka, object a, object b)
        {
            foreach (var pole in n.GroupFields)
                if (PorownajKlucze(WartoscWiersza(a, sciezka, pole.FieldName), WartoscWiersza(b, sciezka, pole.FieldName)) != 0)
                    return false;
            return true;
        }

        private static int PorownajKlucze(object a, object b)
        {
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (a is IComparable c && a.GetType() == b.GetType()) return c.CompareTo(b);
            return string.CompareOrdinal(a.ToString(), b.ToString());
        }

        private void UstawWiersz(string sciezka, object wiersz)
        {
            biezaceWiersze.RemoveAll(w => w.Sciezka == sciezka);
            biezaceWiersze.Add((sciezka, wiersz));
        }

        private object WartoscWiersza(object wiersz, string sciezka, string pole)
        {
            UstawWiersz(sciezka, wiersz);
            return Sciezka(pole);
        }

        private void DrukujPasmo(Band pasmo, string sciezka, object wiersz)
        {
            UstawWiersz(sciezka, wiersz);
            sciezkaPasma = sciezka;
            if (!pasmo.Visible) return;
            var e = new CancelEventArgs();
            pasmo.OnBeforePrint(e);
            if (e.Cancel || !pasmo.Visible) return;
            foreach (var c in pasmo.Controls.ToList()) DrukujKontrolke(c);
        }

        private void DrukujKontrolke(XRControl c)
        {
            ZastosujPowiazania(c);
            var e = new CancelEventArgs();
            c.OnBeforePrint(e);
            if (e.Cancel || !c.Visible) return;

            switch (c)
            {
                case XRPageBreak _:
                    // A new page starts only here; pages never fill up by height, unlike
                    // DevExpress, which breaks a page when its content overflows.
                    Strony.Add(strona);
                    strona = new Page();
                    return;
                case XRSubreport sub:
                    if (sub.ReportSource != null)
                    {
                        var pod = sub.ReportSource;
                        var ev = new CancelEventArgs();
                        pod.OnBeforePrint(ev);
                        if (ev.Cancel) return;
                        var druk = new DrukRaportu(pod) { strona = strona };
                        druk.DrukujRaport(pod, null);
                        foreach (var s in druk.Strony) Strony.Add(s);
                        strona = druk.strona;
                    }
                    return;
                case XRTable tabela:
                    foreach (var w in tabela.Rows.ToList())
                    {
                        ZastosujPowiazania(w);
                        var ew = new CancelEventArgs();
                        w.OnBeforePrint(ew);
                        if (ew.Cancel || !w.Visible) continue;
                        var teksty = new List<string>();
                        foreach (var k in w.Cells.ToList())
                        {
                            ZastosujPowiazania(k);
                            var ek = new CancelEventArgs();
                            k.OnBeforePrint(ek);
                            teksty.Add(ek.Cancel || !k.Visible ? "" : TekstKontrolki(k));
                        }
                        if (teksty.Any(t => t.Length > 0)) strona.Lines.Add(string.Join("\t", teksty));
                    }
                    return;
                case XRLabel _:
                case XRBarCode _:
                    string tekst = TekstKontrolki(c);
                    if (tekst.Length > 0) strona.Lines.Add(tekst);
                    break;
            }
            foreach (var dziecko in c.Controls.ToList()) DrukujKontrolke(dziecko);
        }

        /// <summary>Tekst do wydruku: podsumowanie albo tekst z polami "[Pole]" / "[Pole!format]" wypełnionymi z danych.</summary>
        private string TekstKontrolki(XRControl c)
        {
            if (c is XRLabel l && l.Summary != null && l.Summary.Running != SummaryRunning.None)
            {
                var b = l.DataBindings["Text"];
                string pole = b?.DataMember ?? SciezkaWyrazenia(l.ExpressionBindings.FirstOrDefault(x => x.PropertyName == "Text")?.Expression);
                if (pole != null)
                {
                    // Every running summary here is a sum of the values that convert to decimal,
                    // whatever summary function the label has; DevExpress applies that function,
                    // such as count or average.
                    var zakres = l.Summary.Running == SummaryRunning.Group ? wierszeZakresu : WierszeDoSumy(pole);
                    decimal suma = 0m;
                    string sciezka = NajdluzszaSciezka(pole);
                    var biezacy = biezaceWiersze.FirstOrDefault(x => x.Sciezka == sciezka).Wiersz;
                    foreach (var w in zakres)
                    {
                        var v = WartoscWiersza(w, sciezka, pole);
                        if (v != null && v is IConvertible) suma += Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                    }
                    UstawWiersz(sciezka, biezacy);
                    string fmt = l.Summary.FormatString ?? b?.FormatString;
                    return string.IsNullOrEmpty(fmt) ? suma.ToString(CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, fmt, suma);
                }
            }
            string tekst = c.Text ?? string.Empty;
            if (wierszGlowny == null && biezaceWiersze.All(w => w.Wiersz == null)) return tekst;
            return PoleWTekscie.Replace(tekst, m =>
            {
                if (!SprobujSciezke(m.Groups[1].Value.Trim(), out object v)) return m.Value;
                return Formatuj(v, m.Groups[2].Success ? "{0:" + m.Groups[2].Value + "}" : null);
            });
        }

        private List<object> WierszeDoSumy(string pole)
        {
            string s = NajdluzszaSciezka(pole);
            if (s == "" || s == (raport.DataMember ?? "")) return wierszeRaportu;
            var dane = Wartosc(wierszGlowny, s);
            return JestKolekcja(dane) ? ((IEnumerable)dane).Cast<object>().ToList() : wierszeZakresu;
        }

        private string NajdluzszaSciezka(string pole)
        {
            string sciezka = biezaceWiersze.Select(w => w.Sciezka)
                .Where(s => s == "" || pole.StartsWith(s + ".", StringComparison.Ordinal))
                .OrderByDescending(s => s.Length).FirstOrDefault() ?? "";
            return sciezka == "" ? sciezkaPasma : sciezka;   // pole bez przedrostka: względem DataMember pasma
        }

        private static string SciezkaWyrazenia(string wyrazenie)
        {
            if (wyrazenie == null) return null;
            var m = Regex.Match(wyrazenie.Trim(), @"^\[([^\[\]]+)\]$");
            return m.Success ? m.Groups[1].Value.Trim() : null;
        }

        private void ZastosujPowiazania(XRControl c)
        {
            foreach (var b in c.DataBindings)
                Ustaw(c, b.PropertyName, Sciezka(b.DataMember), b.FormatString);
            foreach (var eb in c.ExpressionBindings)
            {
                // Only an expression that is a single [Field] is applied; any other expression
                // leaves the property unchanged, whereas DevExpress evaluates the whole
                // expression.
                string pole = SciezkaWyrazenia(eb.Expression);
                if (pole != null && SprobujSciezke(pole, out object v))
                    Ustaw(c, eb.PropertyName, v, null);
            }
        }

        private static void Ustaw(XRControl c, string wlasciwosc, object wartosc, string format)
        {
            if (wlasciwosc == "Text")
            {
                c.Text = Formatuj(wartosc, format);
                return;
            }
            var p = c.GetType().GetProperty(wlasciwosc, BindingFlags.Public | BindingFlags.Instance);
            if (p == null || !p.CanWrite) return;
            if (wartosc == null || p.PropertyType.IsInstanceOfType(wartosc)) p.SetValue(c, wartosc);
            else if (wartosc is IConvertible) p.SetValue(c, Convert.ChangeType(wartosc, p.PropertyType, CultureInfo.CurrentCulture));
        }

        private static string Formatuj(object wartosc, string format)
        {
            if (wartosc == null) return string.Empty;
            if (!string.IsNullOrEmpty(format)) return string.Format(CultureInfo.CurrentCulture, format, wartosc);
            return Convert.ToString(wartosc, CultureInfo.CurrentCulture);
        }

        private object Sciezka(string pole)
        {
            SprobujSciezke(pole, out object v);
            return v;
        }

        /// <summary>
        /// Wartość ścieżki "A.B.C": względem wiersza drukowanego pasma (pole względne wobec jego
        /// DataMember), względem bieżącego wiersza, gdy ścieżka zaczyna się od DataMember pasma z
        /// wierszami, inaczej względem źródła danych raportu; "Parameters.X" to wartość parametru raportu.
        /// </summary>
        private bool SprobujSciezke(string pole, out object wartosc)
        {
            wartosc = null;
            if (string.IsNullOrEmpty(pole)) return false;
            if (pole.StartsWith("Parameters.", StringComparison.Ordinal))
            {
                var p = raport.Parameters[pole.Substring("Parameters.".Length)];
                wartosc = p?.Value;
                return p != null;
            }
            var wierszPasma = biezaceWiersze.FirstOrDefault(x => x.Sciezka == sciezkaPasma).Wiersz;
            if (sciezkaPasma != "" && wierszPasma != null && !pole.StartsWith(sciezkaPasma + ".", StringComparison.Ordinal)
                && SprobujWartosc(wierszPasma, pole, out wartosc)) return true;
            foreach (var (s, w) in biezaceWiersze.OrderByDescending(x => x.Sciezka.Length))
            {
                if (s == "")
                {
                    if (w == null) continue;
                    if (SprobujWartosc(w, pole, out wartosc)) return true;
                }
                else if (pole.StartsWith(s + ".", StringComparison.Ordinal))
                {
                    if (w == null) return false;
                    return SprobujWartosc(w, pole.Substring(s.Length + 1), out wartosc);
                }
            }
            return wierszGlowny != null && SprobujWartosc(wierszGlowny, pole, out wartosc);
        }

        private static object Wartosc(object obiekt, string sciezka)
        {
            SprobujWartosc(obiekt, sciezka, out object v);
            return v;
        }

        private static bool SprobujWartosc(object obiekt, string sciezka, out object wartosc)
        {
            wartosc = obiekt;
            foreach (var czesc in sciezka.Split('.'))
            {
                if (wartosc == null) return true;
                var p = wartosc.GetType().GetProperty(czesc, BindingFlags.Public | BindingFlags.Instance);
                if (p == null)
                {
                    wartosc = null;
                    return false;
                }
                wartosc = p.GetValue(wartosc);
            }
            return true;
        }
    }
}
