/*
 * Builds a one-page portrait A4 DevExpress report for a buyer's declaration about coal products.
 * All controls are placed by hand inside the report header band. The constructor moves a running
 * vertical offset y down the page: title, buyer fields, two lines per document item, the purpose
 * checklist, the exemption clause and the data-controller notice. Single-line rows go through
 * DodajLinie, which returns the next y. Wrapped paragraphs are first sized by ZmierzWysokosc so
 * each label's height fits its text before y advances. Empty buyer values become a dotted
 * placeholder via LubKropki, and the header height is set to the final y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Drawing;

using DevExpress.XtraReports.UI;
using DevExpress.Drawing;

namespace Desktop2.Reports
{
    /// <summary>
    /// Oświadczenie odbiorcy wyrobów węglowych.
    /// Strona A4 pionowa.
    /// </summary>
    public class OswiadczenieWegloweReport : XtraReport
    {
        /// <summary>
        /// Printed in place of an empty buyer field, so the paper form keeps a blank line to fill
        /// in by hand.
        /// </summary>
        private const string Kropki = "..............................";

        public OswiadczenieWegloweReport(FakturaData.Dokument dok)
        {
            // A4 pionowy
            Landscape = false;
            PaperKind = DevExpress.Drawing.Printing.DXPaperKind.A4;
            // Report units are hundredths of an inch, so this leaves a 0.8 inch margin on every
            // side.
            Margins = new System.Drawing.Printing.Margins(80, 80, 80, 80);

            // Minimalny Detail (od wymagalności DetailBand)
            var detail = new DetailBand { HeightF = 0f };

            // Header = cała treść dokumentu
            var header = new ReportHeaderBand { HeightF = 900f };

            // The detail band has zero height, so the header band alone carries the visible
            // content.
            Bands.AddRange(new Band[] { detail, header });

            // 827 is the A4 width in hundredths of an inch (8.27 in). Taking off both 80-unit
            // margins leaves 667 units, which becomes the width of every label.
            float szerokosc = 827f - Margins.Left - Margins.Right;
            string nazwaFont = "Times New Roman";
            float y = 0f;

            // ─── Tytuł ───────────────────────────────────────────────────
            header.Controls.Add(new XRLabel
            {
                Text = "OŚWIADCZENIE",
                Font = new System.Drawing.Font(nazwaFont, 16f, System.Drawing.FontStyle.Bold),
                TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter,
                LocationFloat = new DevExpress.Utils.PointFloat(0f, y),
                SizeF = new System.Drawing.SizeF(szerokosc, 40f)
            });
            // The title label is 40 units tall, so advancing 70 leaves a 30-unit gap below it.
            y += 70f;

            // ─── Dane odbiorcy (kupujący) ────────────────────────────────
            var kontrahent = dok?.Kotrahent;
            string imieNazwisko = LubKropki(kontrahent?.Name);
            // The inner Trim drops the separating space when the postcode or city is missing, and
            // the outer Trim does the same when Adress is empty. For example, Adress "Polna 1",
            // Code null and City "Kraków" give "Polna 1 Kraków". If every part is empty, the
            // result is "", which LubKropki turns into dots.
            string adres = LubKropki(
                kontrahent != null
                    ? $"{kontrahent.Adress} {((kontrahent.Code ?? "") + " " + (kontrahent.City ?? "")).Trim()}".Trim()
                    : null);
            string nrDowodu = LubKropki(kontrahent?.SeriaINrDowodu);
            string pesel    = LubKropki(kontrahent?.PeselOrNIP);

            var labelFont = new System.Drawing.Font(nazwaFont, 10f);

            // The leading spaces indent the row. Each call adds a 20-unit label and moves y down
            // by 22.
            y = DodajLinie(header, szerokosc, y, $"      Imię i nazwisko: {imieNazwisko}", labelFont);
            y = DodajLinie(header, szerokosc, y, $"      Adres zamieszkania: {adres}", labelFont);
            y = DodajLinie(header, szerokosc, y, $"      Numer dowodu osobistego: {nrDowodu}", labelFont);
            y = DodajLinie(header, szerokosc, y, $"      Numer PESEL: {pesel}", labelFont);

            y += 14f;

            // ─── Ilość i rodzaj wyrobów węglowych ────────────────────────
            if (dok != null)
            {
                // Each item adds two rows plus 6 units of spacing, so the header grows by 50 units
                // per item. An empty item list adds nothing here.
                foreach (var poz in dok.PozycjeDokumentu)
                {
                    string ilJm = $"{Desktop2.Helpers.FormatLiczb.Ilosc(poz.Ilosc)} {poz.JednostkaMiary?.Name ?? ""}";
                    y = DodajLinie(header, szerokosc, y,
                        $"      Ilość nabywanych wyrobów węglowych: {ilJm.Trim()}", labelFont);
                    y = DodajLinie(header, szerokosc, y,
                        $"      Rodzaj nabywanych wyrobów węglowych: {poz.NazwaPozycji}", labelFont);
                    y += 6f;
                }
            }

            y += 14f;

            // ─── Przeznaczenie ───────────────────────────────────────────
            y = DodajLinie(header, szerokosc, y,
                "      Przeznaczenie nabywanych wyrobów węglowych:", labelFont);
            y += 4f;

            string[] opcje = new[]
            {
                "w procesie produkcji energii elektrycznej;",
                "w procesie produkcji wyrobów energetycznych;",
                "przez gospodarstwo domowe;",
                "przez organ administracji publicznej;",
                "przez organizacje, o których mowa w art. 3 ust. 2 i 3 ustawy z dnia 24 kwietnia 2003 r. o działalności pożytku publicznego i o wolontariacie (DzU z 2018 r. poz. 450, 650 i 723);",
                "przez jednostkę Sił Zbrojnych Rzeczypospolitej Polskiej;",
                "przez podmiot systemu oświaty, o którym mowa w art. 2 ustawy z dnia 14 grugnia 2016 r. Prawo oświatowe (DzU z 2017 r. poz. 59, 949, i 2203 oraz z 2018 r. poz. 650);",
                "do przewozu towarów i pasażerów koleją;",
                "do łącznego wytwarzania ciepła i energii elektrycznej;",
                "przez żłobek i klub dziecięcy, o których mowa w ustawie z dnia 4 lutego 2011 r. o opiece nad dziećmi w wieku do lat 3 (DzU z 2018 r. poz. 603 i 650);",
                "w pracach rolniczych, ogrodniczych, w hodowli ryb oraz leśnictwie;",
                "w procesach mineralogicznych, elektrolitycznych i metalurgicznych oraz do redukcji chemicznej;",
                "przez podmiot leczniczy, o którym mowa w art. 4 ust. 1 ustawy z dnia 15 kwietnia 2011 r. o działalności leczniczej (DzU z 2018 r. poz. 160, 138 i 650);",
                "przez jednostkę organizacyjną pomocy społecznej, o której mowa w art. 6 pkt 5 ustawy z dnia 12 marca 2004 r. o pomocy społecznej (DzU z 2017 r. poz. 1769 i 1985 oraz z 2019 r. poz. 650 i 700);",
                "przez zakład energochłonny wykorzystujący wyroby węglowe, w których wprowadzony został w życie system prowadzący do osiągania celów dotyczących ochrony środowiska lub do podwyższenia efektywności energetycznej."
            };

            var opcjaFont = new System.Drawing.Font(nazwaFont, 8f);

            foreach (var opcja in opcje)
            {
                // "[ ]" is an empty checkbox for the buyer to mark by hand; no option is
                // preselected.
                string tekst = $"          [ ]  {opcja}";
                // The measured string is the exact label text, indentation included, so the
                // measured wrapping matches what the label will draw.
                float wysokoscOpcji = ZmierzWysokosc(tekst, opcjaFont, szerokosc);
                header.Controls.Add(new XRLabel
                {
                    Text = tekst,
                    Font = opcjaFont,
                    Multiline = true,
                    WordWrap = true,
                    AutoWidth = false,
                    LocationFloat = new DevExpress.Utils.PointFloat(0f, y),
                    SizeF = new System.Drawing.SizeF(szerokosc, wysokoscOpcji)
                });
                // The label is exactly as tall as its measured text, and 2 units separate it from
                // the next option.
                y += wysokoscOpcji + 2f;
            }

            y += 20f;

            // ─── Klauzula ────────────────────────────────────────────────
            string klauzula = "Oświadczam że nabywane przeze mnie wyroby węglowe są przeznaczone do celów uprawniających do zwolnienia od akzyzy zgodnie z ustawą z dnia 6 grudnia 2008 r. o podatku akcyzowym (DzU z 2018 r. poz. 1114 z późń. Zmianami).";
            var klauzulaFont = new System.Drawing.Font(nazwaFont, 10f);
            // The clause is measured with the same font and width its label uses, so the label
            // height fits the wrapped text.
            float klauzulaH = ZmierzWysokosc(klauzula, klauzulaFont, szerokosc);

            header.Controls.Add(new XRLabel
            {
                Text = klauzula,
                Font = klauzulaFont,
                Multiline = true,
                WordWrap = true,
                AutoWidth = false,
                LocationFloat = new DevExpress.Utils.PointFloat(0f, y),
                SizeF = new System.Drawing.SizeF(szerokosc, klauzulaH)
            });
            y += klauzulaH + 14f;

            // ─── RODO — informacja o podatniku ────────────────────────────
            var podatnik = dok?.Podatnik;
            string nazwaPodatnika = podatnik?.Name ?? "";
            // Trimming both spaces and commas removes the ", " left when Adress is empty. For
            // example, Adress null, Code "00-001" and City "Warszawa" give ", 00-001 Warszawa",
            // which becomes "00-001 Warszawa".
            string adresPodatnika  = podatnik != null
                ? $"{podatnik.Adress}, {((podatnik.Code ?? "") + " " + (podatnik.City ?? "")).Trim()}".Trim(new[]{' ',','})
                : "";
            // With no Podatnik, both the name and the address are empty inside this sentence.
            // Unlike buyer fields, they are not replaced by dots.
            string rodo = $"Administratorem Pani/Pana danych osobowych jest {nazwaPodatnika} z siedzibą {adresPodatnika}. " +
                          "Pani/Pana dane będą przetwarzane wyłacznie w celu kontaktu telefonicznego, wystawienia oświadczenia i faktury " +
                          "oraz w celach księgowych. Dane mogą zostać udostępnione wyłącznie podmiotom upoważnionym na podstawie określonych " +
                          "przepisów prawa. Przysługuje Pani/Panu prawo dostępu do treści swoich danych i ich poprawienia. " +
                          "Podanie danych jest dobrowolne ale niezbędne do wystawienia faktury i oświadczenia.";
            var rodoFont = new System.Drawing.Font(nazwaFont, 10f, System.Drawing.FontStyle.Bold);
            float rodoH = ZmierzWysokosc(rodo, rodoFont, szerokosc);

            header.Controls.Add(new XRLabel
            {
                Text = rodo,
                Font = rodoFont,
                Multiline = true,
                WordWrap = true,
                AutoWidth = false,
                LocationFloat = new DevExpress.Utils.PointFloat(0f, y),
                SizeF = new System.Drawing.SizeF(szerokosc, rodoH)
            });
            y += rodoH + 20f;

            // Replaces the initial 900 so the band height matches the content that was actually
            // laid out.
            header.HeightF = y;
        }

        /// <summary>
        /// Returns the trimmed value, or Kropki when the value is null, empty or only whitespace.
        /// </summary>
        private static string LubKropki(string? wartosc)
        {
            if (!string.IsNullOrWhiteSpace(wartosc))
                return wartosc.Trim();
            return Kropki;
        }

        /// <summary>Dodaje jeden wiersz tekstu i zwraca nową pozycję Y.</summary>
        private static float DodajLinie(ReportHeaderBand band, float szerokosc, float y,
            string tekst, System.Drawing.Font font)
        {
            band.Controls.Add(new XRLabel
            {
                Text = tekst,
                Font = font,
                LocationFloat = new DevExpress.Utils.PointFloat(0f, y),
                SizeF = new System.Drawing.SizeF(szerokosc, 20f)
            });
            // The 22-unit step is the 20-unit label height plus a 2-unit gap. The label does not
            // wrap, so text wider than szerokosc still gets a single 20-unit row.
            return y + 22f;
        }

        /// <summary>Estymacja wysokości tekstu wieloliniowego (brak zewn. zależności).</summary>
        private static float ZmierzWysokosc(string tekst, System.Drawing.Font font, float szerokosc)
        {
            try
            {
                // Creates a screen graphics context from a null window handle for measuring only.
                // The using declaration disposes it on return.
                using var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
                // Setting inches lets the report width in hundredths be passed as szerokosc / 100
                // and the result be read back in inches.
                g.PageUnit = System.Drawing.GraphicsUnit.Inch;
                var rozmiar = g.MeasureString(tekst ?? "", font, new System.Drawing.SizeF(szerokosc / 100f, 100f));
                // Height in inches is converted back to report units and padded by 6, with a floor
                // of 20. For example, a measured 0.5 in gives 56 and 0.1 in gives 20.
                return Math.Max(20f, rozmiar.Height * 100f + 6f);
            }
            catch
            {
                // If measuring throws, a fixed 40 units is used, which may clip or over-pad long
                // text.
                return 40f;
            }
        }
    }
}
