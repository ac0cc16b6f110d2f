/*
 * Builds a VAT-7 style declaration printout in code. A header band holds the form name, taxpayer
 * identifiers, period and tax office. A detail band holds one line per P_ field listed in Pola,
 * with each caption from JpkDeklaracjaPolaOpisy and each value from a VAT7Pole property of the
 * source object. Two header lines are filled by per-label BeforePrint handlers that read boolean
 * properties through reflection. The protected constructor lets the quarterly variants reuse all
 * of this, changing only the form name and the month or quarter line.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Desktop2.Exporting;

namespace Desktop2.Reports
{
    /// <summary>
    /// Wydruk deklaracji VAT-7. Pola czyta ze źródła danych (ObjectDataSource), któremu wywołujący
    /// podstawia Properties.Settings.Default: NIP1..NIP10, Rok1..Rok4, Miesiac1/Miesiac2 albo
    /// VAT7Kwartal, VAT7Nazwa, VAT7Urzad, VAT71/VAT72 (cel złożenia), VAT81/VAT82 (rodzaj podatnika)
    /// i VAT7Pole10..VAT7Pole69 (pozycje P_xx).
    /// </summary>
    public class VAT7Report : XtraReport
    {
        /// <summary>Pozycje P_xx drukowane w części C-F formularza, w kolejności formularza.</summary>
        internal static readonly string[] Pola =
        {
            "10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21", "22", "23", "24", "25", "26",
            "27", "28", "29", "30", "31", "32", "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43",
            "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54", "58", "68", "69"
        };

        /// <summary>
        /// Labels for the two choices stored as pairs of booleans. Their text is set just before
        /// each label prints.
        /// </summary>
        private readonly XRLabel celLabel;
        private readonly XRLabel podatnikLabel;

        /// <summary>
        /// Monthly form: the period line shows Miesiac1 and Miesiac2.
        /// </summary>
        public VAT7Report() : this("VAT-7", false)
        {
        }

        protected VAT7Report(string formularz, bool kwartalny)
        {
            this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            this.Margins = new DXMargins(50, 50, 40, 40);
            this.DataSource = new ObjectDataSource();

            var naglowek = new ReportHeaderBand();
            var szczegoly = new DetailBand();
            Bands.AddRange(new Band[] { szczegoly, naglowek });

            // Running top edge passed by ref to Dodaj, which advances it by each label's height.
            float y = 0f;
            // The 16 pt title gets a 30-unit line and the other seven lines get 18 each, so y ends
            // at 156 and the band height is 166.
            Dodaj(naglowek, "Deklaracja dla podatku od towarów i usług " + formularz, ref y, 16f, true);
            Dodaj(naglowek, "NIP podatnika: [NIP1][NIP2][NIP3][NIP4][NIP5][NIP6][NIP7][NIP8][NIP9][NIP10]", ref y);
            Dodaj(naglowek, "Rok: [Rok1][Rok2][Rok3][Rok4]", ref y);
            Dodaj(naglowek, kwartalny ? "Kwartał: [VAT7Kwartal]" : "Miesiąc: [Miesiac1][Miesiac2]", ref y);
            Dodaj(naglowek, "Urząd skarbowy: [VAT7Urzad]", ref y);
            // Cel złożenia i rodzaj podatnika: pola logiczne zamieniane na tekst w BeforePrint.
            celLabel = Dodaj(naglowek, string.Empty, ref y);
            Dodaj(naglowek, "Nazwa podatnika: [VAT7Nazwa]", ref y);
            podatnikLabel = Dodaj(naglowek, string.Empty, ref y);
            naglowek.HeightF = y + 10f;

            float ys = 0f;
            // 48 fields at 18 units each make the detail band 864 tall. The field number builds
            // both the caption key P_xx and the value property VAT7Polexx.
            foreach (string p in Pola)
            {
                string opis = JpkDeklaracjaPolaOpisy.GetOpis("P_" + p);
                Dodaj(szczegoly, "P_" + p + " " + opis + ": [VAT7Pole" + p + "]", ref ys);
            }
            szczegoly.HeightF = ys;

            celLabel.BeforePrint += (s, e) =>
            {
                // VAT71 takes precedence over VAT72. When neither is true, only the prefix is
                // printed.
                celLabel.Text = "Cel złożenia: " + (Wartosc("VAT71") ? "złożenie deklaracji" : Wartosc("VAT72") ? "korekta deklaracji" : string.Empty);
            };
            podatnikLabel.BeforePrint += (s, e) =>
            {
                // Same rule as above: VAT81 first, then VAT82, otherwise only the prefix.
                podatnikLabel.Text = "Podatnik: " + (Wartosc("VAT81") ? "niebędący osobą fizyczną" : Wartosc("VAT82") ? "osoba fizyczna" : string.Empty);
            };
        }

        /// <summary>Pole logiczne źródła danych (ustawień) po nazwie; brak źródła daje false.</summary>
        private bool Wartosc(string nazwa)
        {
            // The source is read at print time, so it reflects whatever object the caller
            // assigned. A missing source, or a report DataSource that is not an ObjectDataSource,
            // gives null here.
            object zrodlo = (DataSource as ObjectDataSource)?.DataSource;
            var p = zrodlo?.GetType().GetProperty(nazwa);
            // An absent property, a non-bool value or false all give false.
            return p != null && p.GetValue(zrodlo) is bool b && b;
        }

        private static XRLabel Dodaj(Band pasmo, string tekst, ref float y, float rozmiar = 9.75f, bool pogrubiony = false)
        {
            var l = new XRLabel
            {
                Text = tekst,
                Font = new DXFont("Arial", rozmiar, pogrubiony ? DXFontStyle.Bold : DXFontStyle.Regular),
                LocationFloat = new DevExpress.Utils.PointFloat(0, y),
                SizeF = new System.Drawing.SizeF(720f, rozmiar > 12f ? 30f : 18f),
                TextAlignment = TextAlignment.MiddleLeft
            };
            pasmo.Controls.Add(l);
            // Advancing by the label's own height places the next label directly below it with no
            // gap.
            y += l.SizeF.Height;
            return l;
        }
    }

    /// <summary>Wydruk deklaracji kwartalnej VAT-7K (te same pola, kwartał zamiast miesiąca).</summary>
    public class VAT7KReport : VAT7Report
    {
        /// <summary>
        /// The quarterly flag switches the period line to VAT7Kwartal.
        /// </summary>
        public VAT7KReport() : base("VAT-7K", true)
        {
        }
    }

    /// <summary>Wydruk deklaracji VAT-7D (kwartalnej, te same pola co VAT-7K).</summary>
    public class VAT7DReport : VAT7Report
    {
        /// <summary>
        /// Same quarterly layout as VAT-7K; only the form name in the title differs.
        /// </summary>
        public VAT7DReport() : base("VAT-7D", true)
        {
        }
    }
}
