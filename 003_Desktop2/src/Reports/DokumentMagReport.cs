/*
 * Builds warehouse document printouts. An abstract base lays out three common header lines plus
 * any type-specific lines a subclass passes in. It then adds a bordered table over
 * PozycjeDokumentuMag, with a bold column header printed once followed by one row per item. The
 * four subclasses differ only in the extra lines they hand to the base constructor. The three
 * static arrays describe the columns in parallel, so a column change must touch all three at the
 * same index.
 */
using System.Drawing;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Desktop2.Reports
{
    /// <summary>
    /// Wydruk dokumentu magazynowego (źródło danych: DokumentMag): nagłówek z typem, numerem,
    /// datami i wystawcą, wiersze właściwe dla rodzaju dokumentu, potem tabela pozycji
    /// (PozycjeDokumentuMag). Widok dokumentu wybiera klasę według typu dokumentu.
    /// </summary>
    public abstract class DokumentMagReport : XtraReport
    {
        /// <summary>
        /// The constructor loop reads these three arrays by the same index up to Pola.Length, so
        /// Naglowki and Szerokosci must be at least as long or the indexing throws.
        /// </summary>
        private static readonly string[] Naglowki = { "Nazwa towaru", "Symbol", "J.m.", "Ilość", "Cena netto", "Uwagi" };
        private static readonly string[] Pola = { "Towar.Name", "Towar.Symbol", "JM", "Ilosc", "CenaNettoA!0.00", "Uwagi" };
        /// <summary>
        /// These values are cell weights, not absolute sizes. They sum to 300+110+60+80+90+140 =
        /// 780, the table width, so each cell ends up at its listed width.
        /// </summary>
        private static readonly float[] Szerokosci = { 300, 110, 60, 80, 90, 140 };

        /// <summary>
        /// Each extra line is a bracket expression against DokumentMag. With no arguments, only the
        /// three common lines are printed.
        /// </summary>
        protected DokumentMagReport(params string[] wierszeRodzaju)
        {
            PaperKind = DXPaperKind.A4;
            Margins = new DevExpress.Drawing.DXMargins(50, 50, 50, 50);
            DataSource = new ObjectDataSource { Name = "objectDataSource1", DataSource = typeof(FakturaData.DokumentMag) };

            var wiersze = new System.Collections.Generic.List<string>
            {
                "[TypDokumentu.Name] nr [NumerDokumentu]",
                "Data wystawienia: [DataWystawienia!dd.MM.yyyy]   Miejsce wystawienia: [MiejsceWystawienia]",
                "Wystawca: [Podatnik.Name], [Podatnik.Adress], [Podatnik.Code] [Podatnik.City], NIP [Podatnik.NIP]",
            };
            wiersze.AddRange(wierszeRodzaju);

            // The band height follows the line count at 28 per line plus 10 spare; for example,
            // WZPZ has 3+2 lines, giving 5*28+10 = 150.
            var detal = new DetailBand { HeightF = wiersze.Count * 28F + 10F };
            Bands.Add(detal);
            for (int i = 0; i < wiersze.Count; i++)
            {
                detal.Controls.Add(new XRLabel
                {
                    Text = wiersze[i],
                    Font = new DXFont("Arial", i == 0 ? 12 : 9, i == 0 ? FontStyle.Bold : FontStyle.Regular),
                    LocationFloat = new PointFloat(0, i * 28),
                    SizeF = new SizeF(780, 26)
                });
            }

            // This nested detail report walks the PozycjeDokumentuMag collection of the same data
            // object. Its report header prints the column names once, and its detail band repeats
            // for each item.
            var pozycje = new DetailReportBand { DataMember = "PozycjeDokumentuMag", Level = 0 };
            var naglowekPozycji = new ReportHeaderBand { HeightF = 25F };
            var pozycja = new DetailBand { HeightF = 25F };
            pozycje.Bands.AddRange(new Band[] { naglowekPozycji, pozycja });
            Bands.Add(pozycje);

            var tNaglowek = Tabela(true);
            var tPozycja = Tabela(false);
            for (int i = 0; i < Pola.Length; i++)
            {
                tNaglowek.Rows[0].Cells.Add(new XRTableCell { Text = Naglowki[i], Weight = Szerokosci[i] });
                // Field paths get the collection prefix, so "Towar.Name" becomes
                // [PozycjeDokumentuMag.Towar.Name]. The "!0.00" in CenaNettoA prints the price
                // with two decimals.
                tPozycja.Rows[0].Cells.Add(new XRTableCell { Text = "[PozycjeDokumentuMag." + Pola[i] + "]", Weight = Szerokosci[i] });
            }
            naglowekPozycji.Controls.Add(tNaglowek);
            pozycja.Controls.Add(tPozycja);
        }

        /// <summary>
        /// Returns a 780x25 bordered table with one empty row for the caller to fill with cells;
        /// the flag only chooses bold for the header copy.
        /// </summary>
        private static XRTable Tabela(bool pogrubiona)
        {
            var tabela = new XRTable
            {
                SizeF = new SizeF(780, 25),
                Font = new DXFont("Arial", 8, pogrubiona ? FontStyle.Bold : FontStyle.Regular),
                Borders = BorderSide.All
            };
            tabela.Rows.Add(new XRTableRow());
            return tabela;
        }
    }

    /// <summary>Wydanie na zewnątrz (WZ) i przyjęcie z zewnątrz (PZ): z kontrahentem.</summary>
    public class WZPZMasterReport : DokumentMagReport
    {
        /// <summary>
        /// WZ and PZ share this class, and the contractor line is printed before the target
        /// warehouse.
        /// </summary>
        public WZPZMasterReport()
            : base("Kontrahent: [Kotrahent.Name], [Kotrahent.Adress], [Kotrahent.Code] [Kotrahent.City], NIP [Kotrahent.NIP]",
                   "Magazyn: [MagazynDocelowy.Name]")
        {
        }
    }

    /// <summary>Rozchód wewnętrzny (RW): z datami pobrania i zwrotu.</summary>
    public class RWMasterReport : DokumentMagReport
    {
        /// <summary>
        /// RW passes the same two lines as PW, so the two printouts differ only in the data bound.
        /// </summary>
        public RWMasterReport()
            : base("Magazyn: [MagazynDocelowy.Name]",
                   "Data pobrania: [DataPobrania!dd.MM.yyyy]   Data zwrotu: [DataZwrotu!dd.MM.yyyy]")
        {
        }
    }

    /// <summary>Przychód wewnętrzny (PW): z datami pobrania i zwrotu, jak RW.</summary>
    public class PWMasterReport : DokumentMagReport
    {
        public PWMasterReport()
            : base("Magazyn: [MagazynDocelowy.Name]",
                   "Data pobrania: [DataPobrania!dd.MM.yyyy]   Data zwrotu: [DataZwrotu!dd.MM.yyyy]")
        {
        }
    }

    /// <summary>Pozostałe dokumenty magazynowe, w tym przesunięcie międzymagazynowe (MM).</summary>
    public class MMMasterReport : DokumentMagReport
    {
        /// <summary>
        /// A single line names both the source and the target warehouse, where the other subclasses
        /// print only the target.
        /// </summary>
        public MMMasterReport()
            : base("Magazyn źródłowy: [MagazynZrodlowy.Name]   Magazyn docelowy: [MagazynDocelowy.Name]")
        {
        }
    }
}
