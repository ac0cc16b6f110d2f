/*
 * Builds a sale contract printout in code as fixed-position paragraphs in a single report header,
 * stacked by Akapit. Four paragraphs start empty and are written in BeforePrint from the
 * UmowaKupnaSprzedazy instance that the caller places in the ObjectDataSource. These are the two
 * parties' details (swapped according to PodatnikJestSprzedajacym), a numbered list of contract
 * items, and one of two payment clauses.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;

namespace Desktop2.Reports
{
    /// <summary>
    /// Wydruk umowy kupna-sprzedaży między podatnikiem a kontrahentem. Strony zamieniają się
    /// rolami wg PodatnikJestSprzedajacym; przedmiotem umowy są pozycje umowy. Źródłem danych
    /// jest ObjectDataSource, któremu wywołujący podstawia umowę.
    /// </summary>
    public class UmowaKupnaReport : XtraReport
    {
        /// <summary>
        /// The only route by which BeforePrint reaches the contract.
        /// </summary>
        private readonly DevExpress.DataAccess.ObjectBinding.ObjectDataSource zrodlo;
        /// <summary>
        /// Paragraphs whose text is built in BeforePrint; they stay empty if no contract instance
        /// is supplied.
        /// </summary>
        private readonly XRLabel sprzedajacy;
        private readonly XRLabel kupujacy;
        private readonly XRLabel przedmiot;
        private readonly XRLabel zaplata;

        public UmowaKupnaReport()
        {
            zrodlo = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource { Name = "objectDataSource1", DataSource = typeof(UmowaKupnaSprzedazy) };
            PaperKind = DXPaperKind.A4;
            Margins = new DXMargins(80, 80, 60, 60);
            // 827 hundredths of an inch is the A4 width; subtracting both 80-unit side margins
            // leaves 667.
            float szer = 827f - 160f;
            // Running top edge shared with Akapit by ref. Each call places a paragraph at y and
            // then advances y.
            float y = 0f;

            ReportHeaderBand naglowek = new ReportHeaderBand { HeightF = 900f };
            // Trace: the title (0–40) moves y to 48. The date line moves it to 86, the seller to
            // 164, "a" to 195, the buyer to 273, the items to 401, §2 to 455, §3 to 509 and §4 to
            // 587. The extra 60 then puts the signatures at 647.
            XRLabel tytul = Akapit("UMOWA KUPNA-SPRZEDAŻY", ref y, szer, 40f);
            tytul.Font = new DXFont("Times New Roman", 16f, DXFontStyle.Bold);
            tytul.TextAlignment = TextAlignment.MiddleCenter;
            naglowek.Controls.Add(tytul);
            naglowek.Controls.Add(Akapit("zawarta w dniu [DataZawarciaUmowy!dd.MM.yyyy] pomiędzy:", ref y, szer, 30f));
            sprzedajacy = Akapit("", ref y, szer, 70f);
            naglowek.Controls.Add(sprzedajacy);
            naglowek.Controls.Add(Akapit("a", ref y, szer, 23f));
            kupujacy = Akapit("", ref y, szer, 70f);
            naglowek.Controls.Add(kupujacy);
            przedmiot = Akapit("", ref y, szer, 120f);
            naglowek.Controls.Add(przedmiot);
            naglowek.Controls.Add(Akapit("§ 2. Sprzedający oświadcza, że przedmiot umowy stanowi jego własność, jest wolny od wad prawnych oraz praw osób trzecich.", ref y, szer, 46f));
            zaplata = Akapit("", ref y, szer, 46f);
            naglowek.Controls.Add(zaplata);
            naglowek.Controls.Add(Akapit("§ 4. W sprawach nieuregulowanych niniejszą umową mają zastosowanie przepisy Kodeksu cywilnego. Umowę sporządzono w dwóch jednobrzmiących egzemplarzach, po jednym dla każdej ze stron.", ref y, szer, 70f));
            y += 60f;
            XRLabel podpisy = Akapit("..............................................                              ..............................................\r\n(sprzedający)                                                                         (kupujący)", ref y, szer, 46f);
            podpisy.TextAlignment = TextAlignment.TopCenter;
            naglowek.Controls.Add(podpisy);
            // Binds a Podpis field of the contract. It lands at 701, well inside the 900-unit
            // header.
            naglowek.Controls.Add(Akapit("[Podpis]", ref y, szer, 23f));

            // Zero-height detail band: the single contract record adds nothing, and the header
            // carries all content.
            Bands.AddRange(new Band[] { new DetailBand { HeightF = 0f }, naglowek });
            ComponentStorage.AddRange(new IComponent[] { zrodlo });
            DataSource = zrodlo;
            BeforePrint += UmowaKupnaReport_BeforePrint;
        }

        private void UmowaKupnaReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // While DataSource is still the Type or any non-contract value, all four paragraphs
            // stay empty.
            if (!(zrodlo.DataSource is UmowaKupnaSprzedazy umowa))
                return;
            // A missing party yields an empty string, so the paragraph prints only its "zwanym
            // dalej" suffix.
            string podatnik = umowa.Podatnik == null ? "" :
                $"{umowa.Podatnik.Name}, {umowa.Podatnik.Adress}, {umowa.Podatnik.Code} {umowa.Podatnik.City}, NIP: {umowa.Podatnik.NIP}";
            string kontrahent = umowa.Kotrahent == null ? "" :
                $"{umowa.Kotrahent.Name}, {umowa.Kotrahent.Adress}, {umowa.Kotrahent.Code} {umowa.Kotrahent.City}, dowód osobisty: {umowa.Kotrahent.SeriaINrDowodu}, PESEL/NIP: {umowa.Kotrahent.PeselOrNIP}";
            // When PodatnikJestSprzedajacym is true, the taxpayer is the seller and the
            // counterparty the buyer; false swaps them.
            sprzedajacy.Text = (umowa.PodatnikJestSprzedajacym ? podatnik : kontrahent) + "\r\nzwanym dalej Sprzedającym,";
            kupujacy.Text = (umowa.PodatnikJestSprzedajacym ? kontrahent : podatnik) + "\r\nzwanym dalej Kupującym.";
            // A null item list counts as empty. Items are numbered from 1 in list order, so items
            // A and B become "1. A" and "2. B" on separate lines.
            var pozycje = (umowa.PozycjeUmowy ?? Enumerable.Empty<PozycjaUmowy>()).Select((p, i) => (i + 1) + ". " + p.Name);
            przedmiot.Text = "§ 1. Sprzedający sprzedaje, a Kupujący kupuje:\r\n" + string.Join("\r\n", pozycje);
            // Zaplacono chooses between the clause saying the price was paid on signing and the
            // clause saying it will be paid by an agreed date.
            zaplata.Text = umowa.Zaplacono
                ? "§ 3. Kupujący zapłacił Sprzedającemu ustaloną cenę w dniu zawarcia umowy, co Sprzedający potwierdza podpisem."
                : "§ 3. Kupujący zapłaci Sprzedającemu ustaloną cenę w terminie uzgodnionym przez strony.";
        }

        private static XRLabel Akapit(string tekst, ref float y, float szerokosc, float wysokosc)
        {
            var etykieta = new XRLabel
            {
                Text = tekst,
                Font = new DXFont("Times New Roman", 11f),
                Multiline = true,
                WordWrap = true,
                CanGrow = true,
                LocationFloat = new DevExpress.Utils.PointFloat(0f, y),
                SizeF = new SizeF(szerokosc, wysokosc)
            };
            // The 8-unit gap keeps consecutive paragraphs apart. With CanGrow, a long paragraph
            // may print taller than its slot.
            y += wysokosc + 8f;
            return etykieta;
        }
    }
}
