/*
 * Builds, at print time, the item table and summary of a Dokument taken from the master report's
 * ObjectDataSource. The report's BeforePrint calls CreateDokumentPreview. It adds each named
 * control only if FindControl does not already find it: texts above the table, a header row, one
 * row per item, a totals table with a per-rate breakdown, an amount-in-words panel and a notes
 * panel. AdjustTablesSize then gives every cell sharing a Tag the same width, so columns line up
 * across tables. Each created control's own BeforePrint handler later fixes its position, reading
 * the column-cell and Razem fields that other handlers write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using Desktop2.Helpers;
using Desktop2.ViewModels;
using FakturaData;

namespace Desktop2.Reports
{
    /// <summary>
    /// Report subclass whose bands are empty in the designer and filled with controls built from
    /// code. Every builder reads the document from MasterReport.DataSource, so it must run with a
    /// master report whose data source holds a Dokument.
    /// </summary>
    public class TabelaDokumentu : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Designer-created bands. Detail, GroupHeader1, GroupFooter1 and hdrTekstyNadTabela start
        /// with zero height and receive the generated tables and panels.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter1;
        /// <summary>
        /// Typed to FakturaData.Dokument in InitializeComponent; the builders read the actual
        /// Dokument from the master report's source, not from this one.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        private DevExpress.XtraReports.UI.GroupFooterBand GroupFooter2;
        private DevExpress.XtraReports.UI.GroupHeaderBand hdrTekstyNadTabela;

        /// <summary>
        /// Public references to cells of the item table. CreateMainTable replaces them with each
        /// row's cells, so after the loop they point at the last row. BeforePrint handlers use
        /// their LeftF and RightF to place the totals, notes and words panels. Until replaced, they
        /// hold the detached cells created here.
        /// </summary>
        public DevExpress.XtraReports.UI.XRTableCell CenaNettoColumn = new DevExpress.XtraReports.UI.XRTableCell();
        public DevExpress.XtraReports.UI.XRTableCell WartNettoColumn = new DevExpress.XtraReports.UI.XRTableCell();
        public DevExpress.XtraReports.UI.XRTableCell VATColumn = new DevExpress.XtraReports.UI.XRTableCell();
        public DevExpress.XtraReports.UI.XRTableCell kwotaVATColumn = new DevExpress.XtraReports.UI.XRTableCell();
        public DevExpress.XtraReports.UI.XRTableCell WartBruttoColumn = new DevExpress.XtraReports.UI.XRTableCell();
        /// <summary>
        /// Bottom edge of the item table, stored by tableDane_BeforePrint.
        /// </summary>
        float DaneBottom;
        /// <summary>
        /// Bottom edge of the totals table as set by tableRazem_BeforePrint; Uwagi_BeforePrint
        /// places the notes panel 50 units below it.
        /// </summary>
        float RazemBottom;
        /// <summary>
        /// Top of the totals table, set to 5 by tableRazem_BeforePrint. CreateUwagi and
        /// CreatePodsumowanieSlownie read it when they create their panels, before that handler has
        /// run for the current build, so at that point it holds 0 or the value from an earlier run.
        /// </summary>
        float RazemTop;

        /// <summary>
        /// Only builds the designer bands; the content is built later by
        /// TabelaDokumentu_BeforePrint.
        /// </summary>
        public TabelaDokumentu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Decides the third argument passed to FormatLiczb.Cena for unit prices. It is true only
        /// when the document, its TypDokumentu and its enum value are all present and
        /// DokumentTypy.CzyDokumentZakupu accepts that value. A null anywhere in the chain gives a
        /// null typ and so false, and any exception thrown by the check also becomes false.
        /// </summary>
        private static bool CzyDokumentZakupowyDlaCen(Dokument dokument)
        {
            try
            {
                var typ = dokument?.TypDokumentu?.TypyDokumentowEnum;
                return typ.HasValue && FakturaData.DokumentTypy.CzyDokumentZakupu(typ.Value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the generated controls to their bands. Lookups by name make the texts panel,
        /// header, item table, totals table, summary and notes get created only once, even if the
        /// report's BeforePrint fires again for the same instance.
        /// </summary>
        private void CreateDokumentPreview()
        {
            // Precondition: the master report's DataSource is an ObjectDataSource whose DataSource
            // is a Dokument; otherwise dokument is null and the type checks below throw.
            Dokument dokument = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;

            // The search is recursive over the whole report. The texts panel goes into
            // hdrTekstyNadTabela, the outer group header, so it prints above the column header.
            DevExpress.XtraReports.UI.XRPanel panel = this.Report.FindControl("TekstyNadTabela", true) as DevExpress.XtraReports.UI.XRPanel;
            if (panel == null)
            {
                panel = CreateTekstyNadTabela();
                hdrTekstyNadTabela.Controls.Add(panel);
            }

            // The header row goes into GroupHeader1, which repeats on every page, so the column
            // captions repeat with the table.
            if (((this.Report.FindControl("Naglowki", true)) as DevExpress.XtraReports.UI.XRTable) == null)
                GroupHeader1.Controls.Add(CreateNaglowkiTabeli());

            if (((this.Report.FindControl("MainTable", true)) as DevExpress.XtraReports.UI.XRTable) == null)
                Detail.Controls.Add(CreateMainTable());

            if (((this.Report.FindControl("RazemTable", true)) as DevExpress.XtraReports.UI.XRTable) == null)
                GroupFooter1.Controls.Add(CreateRazemTable());

            DevExpress.XtraReports.UI.XRPanel panelSlownie = this.Report.FindControl("Podsumowanie", true) as DevExpress.XtraReports.UI.XRPanel;
            if (panelSlownie == null)
            {
                panelSlownie = CreatePodsumowanieSlownie();
                GroupFooter1.Controls.Add(panelSlownie);
            }

            // FWDT documents get the Intrastat block, started from the bottom edge of the summary
            // panel, which lies in the same GroupFooter1.
            if (dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWDT)
            {
                CreateIntrastat(panelSlownie.BottomF);
            }

            DevExpress.XtraReports.UI.XRPanel panelUwagi = this.Report.FindControl("Uwagi", true) as DevExpress.XtraReports.UI.XRPanel;
            if (panelUwagi == null)
            {
                panelUwagi = CreateUwagi();
                GroupFooter1.Controls.Add(panelUwagi);
            }

            // FRR documents get a declaration label in GroupFooter2, the outer footer, so it
            // prints after the totals, summary and notes. Its width is the master report's page
            // width minus both margins.
            if (dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
            {
                string prefix = "Oświadczam, że jestem rolnikiem ryczałtowym zwolnionym od podatku od towarów i usług na podstawie art. 43 ust. 1 pkt. 3 ustawy o podatku od towarów i usług.";
                Printing.CreateLabel(this, GroupFooter2.Controls, prefix, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Regular), "Rolnik").WidthF = MasterReport.PageWidth - MasterReport.Margins.Left - MasterReport.Margins.Right;
            }
        }

        /// <summary>
        /// Stacks labels top to bottom. Each label's top is the previous label's BottomF, and the
        /// panel height ends at the last one. Example: if the completion-date label ends at 20 and
        /// the payment label is 18 high, the account label starts at 38.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPanel CreateTekstyNadTabela()
        {
            float YPosistion = 0;

            Dokument dokument = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;
            DevExpress.XtraReports.UI.XRPanel panel = Printing.CreatePanel("TekstyNadTabela", false, 0, this);
            float TopTextPX = 0;

            // DataZakonczenia is matched as a DateTime, so a missing date adds no label and the
            // payment label starts at 0.
            if (dokument.DataZakonczenia is DateTime dataZakonczenia)
            {
                string prefixZakonczenia = "Data zakończenia dostawy/usługi: " + dataZakonczenia.ToShortDateString();
                var dataZakonczeniaLabel = Printing.CreateLabel(this, panel.Controls, prefixZakonczenia, Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Regular), "DataZakonczenia");
                dataZakonczeniaLabel.Padding = new PaddingInfo(0, 0, 0, 0);

                TopTextPX = dataZakonczeniaLabel.BottomF;

            }

            // FormaPlatnosci must be non-null here, because this label is added for every
            // document.
            YPosistion = Printing.CreateLabel(this, panel.Controls, "Sposób zapłaty: " + dokument.FormaPlatnosci.Name, Printing.LabelPosition.Left,
                                      new Font("Tahoma", 9, FontStyle.Regular),
                                      "sposobZaplaty", false, TopTextPX).BottomF;

            // The account label appears only for a non-blank account text; KontoTekstZFaktury is
            // called again to build the text.
            if (!string.IsNullOrWhiteSpace(dokument.KontoTekstZFaktury()))
            {

                YPosistion = Printing.CreateLabel(this, panel.Controls, "Na konto: " + dokument.KontoTekstZFaktury(), Printing.LabelPosition.Left,
                                          new Font("Tahoma", 9, FontStyle.Regular),
                                          "kontoBankowe", false, YPosistion).BottomF;
            }
            // Only a null DodatkowyTekst is skipped; an empty string still adds a label and moves
            // YPosistion.
            if (dokument.DodatkowyTekst != null)
            {
                YPosistion = Printing.CreateLabel(this, panel.Controls, dokument.DodatkowyTekst, Printing.LabelPosition.Left,
                                          new Font("Tahoma", 9, FontStyle.Regular), "dodatkowyTekst", false, YPosistion).BottomF;
            }

            // Width is left to TekstyNadTabela_BeforePrint; the height set next is the bottom of
            // the last label.
            panel.BeforePrint += TekstyNadTabela_BeforePrint;

            panel.HeightF = YPosistion;
            return panel;

        }

        /// <summary>
        /// Runs when the panel prints. It strips padding and borders from every child and sizes the
        /// panel to reach the rightmost child edge. Example: a panel at LeftF 0 with children
        /// ending at 150 and 320 gets width 320; with LeftF 10 it gets 330. CanGrow is turned off
        /// so the panel keeps its computed height.
        /// </summary>
        private void TekstyNadTabela_BeforePrint(object sender, CancelEventArgs e)
        {
            XRPanel panel = (XRPanel)sender;
            panel.CanGrow = false;
            float maxRightEnd = 0;
            foreach (XRControl control in panel.Controls)
            {
                control.Padding = new PaddingInfo(0, 0, 0, 0);
                control.Borders = DevExpress.XtraPrinting.BorderSide.None;
                if (control.RightF > maxRightEnd)
                {
                    maxRightEnd = control.RightF;
                }
            }
            panel.WidthF = panel.LeftF + maxRightEnd;
        }


        /// <summary>
        /// Writes four labels straight into GroupFooter1, the first 10 units below YPosistion and
        /// each next one at the previous label's bottom. The country name prefers the
        /// KrajPrzeznaczeniaNazwa text, then the name of KrajPrzeznaczenia, then an empty string.
        /// WarunekDostawy, RodzajTransportu and RodzajTransakcji are dereferenced directly and must
        /// be set.
        /// </summary>
        private void CreateIntrastat(float YPosistion)
        {
            Dokument dokument = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;
            string kraj = !string.IsNullOrEmpty(dokument.KrajPrzeznaczeniaNazwa) ? dokument.KrajPrzeznaczeniaNazwa : dokument.KrajPrzeznaczenia != null ? dokument.KrajPrzeznaczenia.Name : "";
            string textKraj = "Kraj przeznaczenia: " + kraj;
            var krajLabel = Printing.CreateLabel(this, GroupFooter1.Controls, textKraj, Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Regular), "kraj", false, YPosistion + 10);
            string textIncoterms = "Incoterms:" + dokument.WarunekDostawy.Symbol + " " + dokument.MiejsceDostawy + " INCOTERMS 2010";
            var incotermsLabel = Printing.CreateLabel(this, GroupFooter1.Controls, textIncoterms, Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Regular), "incoterms", false, krajLabel.BottomF);
            string textTransport = "Rodzaj transportu:" + dokument.RodzajTransportu.KodTransportu + " " + dokument.RodzajTransportu.Name;
            var transportLabel = Printing.CreateLabel(this, GroupFooter1.Controls, textTransport, Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Regular), "rodzajTransportu", false, incotermsLabel.BottomF);
            string textTransakcji = "Rodzaj transakcji:" + dokument.RodzajTransakcji.KodTransakcji + " " + dokument.RodzajTransakcji.Name;
            Printing.CreateLabel(this, GroupFooter1.Controls, textTransakcji, Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Regular), "rodzajTransakcji", false, transportLabel.BottomF);
        }

        /// <summary>
        /// Creates the notes box, with a caption and the Uwagi text placed at the caption's bottom.
        /// The top passed in is RazemTop as it stands now, and Uwagi_BeforePrint later overwrites
        /// the position and size.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPanel CreateUwagi()
        {
            Dokument dokument = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;
            DevExpress.XtraReports.UI.XRPanel panel = Printing.CreatePanel("Uwagi", false, RazemTop, this);
            string textUwagi = "Uwagi: ";
            DevExpress.XtraReports.UI.XRLabel uwagiLabel = Printing.CreateLabel(this, panel.Controls, textUwagi, Printing.LabelPosition.Left, new Font("Tahoma", 9, FontStyle.Regular), "uwagi");
            uwagiLabel.Borders = DevExpress.XtraPrinting.BorderSide.None;
            string tekstUwagi = dokument.Uwagi;
            Printing.CreateLabel(this, panel.Controls, tekstUwagi, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Regular), "uwagiLBL", false, uwagiLabel.BottomF).Borders = DevExpress.XtraPrinting.BorderSide.None;


            // CanGrow is off, so the box stays at the fixed height of 80 applied in
            // Uwagi_BeforePrint whatever the length of the notes.
            panel.CanGrow = false;
            panel.BeforePrint += Uwagi_BeforePrint;

            return panel;

        }

        /// <summary>
        /// Places the notes box under the totals table, 50 units below RazemBottom. It spans from
        /// the net value column's left edge to the gross value column's right edge. CreateMainTable
        /// assigns WartNettoColumn only for non-FRR items. When its LeftF is 0, the left edge falls
        /// back to two thirds of the printable width: for a printable width of 750 that is 500.
        /// </summary>
        private void Uwagi_BeforePrint(object sender, CancelEventArgs e)
        {
            XRControl panel = (XRControl)sender as XRPanel;


            float LeftSide = WartNettoColumn.LeftF;

            if (LeftSide == 0) LeftSide = 2 * (MasterReport.PageWidth - MasterReport.Margins.Left - MasterReport.Margins.Right) / 3f;
            panel.WidthF = WartBruttoColumn.RightF - LeftSide;
            panel.HeightF = 80;
            panel.LeftF = LeftSide;
            panel.TopF = RazemBottom + 50;

            panel.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom | DevExpress.XtraPrinting.BorderSide.Right;
        }

        /// <summary>
        /// Builds the one-row header table. Each caption is also stored as the cell Tag, and the
        /// item and totals cells carry the same strings as Tags. That is how AdjustTablesSize gives
        /// a header and the cells under it one width, so a caption change here must be repeated
        /// there. FRR documents get six captions instead of nine, matching the six cells
        /// CreateMainTable builds for them.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable CreateNaglowkiTabeli()
        {
            // A direct cast: a data source that is not a Dokument throws here instead of yielding
            // null.
            DokumentBase doc = (Dokument)(MasterReport.DataSource as ObjectDataSource).DataSource;
            List<string> headersList = new List<string>() { "Lp.", "Nazwa towaru lub usługi", "Jm.", "Ilość", "Cena Netto", "Wartość Netto", "VAT", "Kwota VAT", "Wartość Brutto" };

            if (doc.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
            {
                headersList = new List<string>() { "Lp.", "Nazwa towaru lub usługi", "Jm.", "Ilość", "Cena jedn.", "Wartość" };
            }
            if (false)
            {
                headersList = new List<string>() { "Lp.", "Nazwa towaru lub usługi", "Jm.", "Ilość", "Cena brutto", "Wartość Brutto" };
            }

            float rowHeight = 25;
            DevExpress.XtraReports.UI.XRTable tableNaglowki = new DevExpress.XtraReports.UI.XRTable();

            tableNaglowki.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            tableNaglowki.BeginInit();
            tableNaglowki.Name = "Naglowki";
            tableNaglowki.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;

            tableNaglowki.BackColor = Color.Gainsboro;
            DevExpress.XtraReports.UI.XRTableRow headerRow = new DevExpress.XtraReports.UI.XRTableRow();
            headerRow.HeightF = rowHeight;
            foreach (string header in headersList)
            {

                DevExpress.XtraReports.UI.XRTableCell naglowki = new DevExpress.XtraReports.UI.XRTableCell();
                naglowki.Text = header;
                naglowki.Tag = header;
                naglowki.Font = new System.Drawing.Font("Times New Roman", 9, FontStyle.Bold);
                naglowki.TextAlignment = TextAlignment.MiddleCenter;


                headerRow.Cells.Add(naglowki);


            }

            tableNaglowki.Rows.Add(headerRow);


            // The final position and width are set when the table prints; AdjustSize only sizes it
            // from its content for now.
            tableNaglowki.BeforePrint += tableNaglowki_BeforePrint;
            tableNaglowki.AdjustSize();
            tableNaglowki.EndInit();
            return tableNaglowki;
        }

        /// <summary>
        /// Pins the header table to the band's top-left corner and stretches it across the master
        /// report's printable width, page width minus left and right margins. For a page of 827
        /// with margins of 50 that is 727.
        /// </summary>
        private void tableNaglowki_BeforePrint(object sender, CancelEventArgs e)
        {
            XRControl table = (XRControl)sender as XRTable;
            table.LocationF = new DevExpress.Utils.PointFloat(0, 0);
            table.WidthF = MasterReport.PageWidth - MasterReport.Margins.Left - MasterReport.Margins.Right;
        }

        /// <summary>
        /// Builds one row per document item, numbered from 1 in collection order; an empty
        /// PozycjeDokumentu gives a table with no rows. Every cell gets the Tag of its header
        /// column. The trailing space appended to texts also adds to the width measured in
        /// AdjustTablesSize.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable CreateMainTable()
        {
            Dokument doc = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;


            float rowHeight = 25;

            DevExpress.XtraReports.UI.XRTable table = new DevExpress.XtraReports.UI.XRTable();
            table.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            table.BeginInit();
            table.Name = "MainTable";

            int lp = 1;
            foreach (PozycjaDokumentu dokumentPozycje in doc.PozycjeDokumentu)
            {
                DevExpress.XtraReports.UI.XRTableRow row = new DevExpress.XtraReports.UI.XRTableRow();
                row.HeightF = rowHeight;



                DevExpress.XtraReports.UI.XRTableCell LpColumn = new DevExpress.XtraReports.UI.XRTableCell();
                LpColumn.Text = lp.ToString();
                LpColumn.Tag = "Lp.";
                row.Cells.Add(LpColumn);

                DevExpress.XtraReports.UI.XRTableCell nazwaTowaru = new DevExpress.XtraReports.UI.XRTableCell();
                nazwaTowaru.Tag = "Nazwa towaru lub usługi";
                nazwaTowaru.TextAlignment = TextAlignment.MiddleLeft;
                nazwaTowaru.Text = dokumentPozycje.NazwaPozycji + " ";
                row.Cells.Add(nazwaTowaru);

                DevExpress.XtraReports.UI.XRTableCell JM = new DevExpress.XtraReports.UI.XRTableCell();
                JM.Tag = "Jm.";
                JM.Text = dokumentPozycje.JmZFaktury() + " ";
                // The chained assignment also sets the report's own TextAlignment, which keeps the
                // value from the last such line run.
                JM.TextAlignment = this.TextAlignment = TextAlignment.MiddleLeft;
                JM.WordWrap = false;
                row.Cells.Add(JM);

                DevExpress.XtraReports.UI.XRTableCell ilosc = new DevExpress.XtraReports.UI.XRTableCell();
                ilosc.Tag = "Ilość";
                ilosc.Text = dokumentPozycje.Ilosc.ToString();
                ilosc.TextAlignment = this.TextAlignment = TextAlignment.MiddleRight;
                ilosc.WordWrap = false;
                row.Cells.Add(ilosc);

                DevExpress.XtraReports.UI.XRTableCell cenaNetto = new DevExpress.XtraReports.UI.XRTableCell();
                cenaNetto.Tag = "Cena Netto";
                // The purchase check depends only on the document, so every row gets the same
                // price format.
                bool cenyHurtowe = CzyDokumentZakupowyDlaCen(doc);
                cenaNetto.Text = FormatLiczb.Cena(dokumentPozycje.CenaNetto, null, cenyHurtowe) + " ";

                if (doc.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
                {
                    cenaNetto.Tag = "Cena jedn.";
                }

                if (false)
                {
                    cenaNetto.Tag = "Cena brutto";
                    cenaNetto.Text = FormatLiczb.Cena(dokumentPozycje.CenaBrutto, null, cenyHurtowe) + " ";


                }
                cenaNetto.TextAlignment = this.TextAlignment = TextAlignment.MiddleRight;
                cenaNetto.WordWrap = false;
                row.Cells.Add(cenaNetto);
                // The field is overwritten for every row, so after the loop it points at the last
                // row's cell. The BeforePrint handlers read its LeftF as the price column's left
                // edge.
                CenaNettoColumn = cenaNetto;


                // FRR rows skip net value, VAT rate and VAT amount, which leaves six cells to
                // match the six FRR captions. The three column fields assigned inside this block
                // then keep their previous cells.
                if (doc.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FRR)
                {
                    DevExpress.XtraReports.UI.XRTableCell wartoscNetto = new DevExpress.XtraReports.UI.XRTableCell();
                    wartoscNetto.Tag = "Wartość Netto";
                    // {0:c2} formats as currency with two decimals in the current culture.
                    wartoscNetto.Text = String.Format("{0:c2}", dokumentPozycje.WartoscNetto) + " ";
                    wartoscNetto.TextAlignment = this.TextAlignment = TextAlignment.MiddleRight;
                    wartoscNetto.WordWrap = false;
                    row.Cells.Add(wartoscNetto);
                    WartNettoColumn = wartoscNetto;



                    DevExpress.XtraReports.UI.XRTableCell VAT = new DevExpress.XtraReports.UI.XRTableCell();
                    VAT.Tag = "VAT";
                    VAT.Text = dokumentPozycje.StawkaNazwaZFaktury() + " ";
                    VAT.TextAlignment = TextAlignment.MiddleCenter;
                    VAT.WordWrap = false;
                    row.Cells.Add(VAT);
                    VATColumn = VAT;

                    DevExpress.XtraReports.UI.XRTableCell kwotaVAT = new DevExpress.XtraReports.UI.XRTableCell();
                    kwotaVAT.Tag = "Kwota VAT";
                    kwotaVAT.Text = String.Format("{0:c2}", dokumentPozycje.KwotaVAT) + " ";
                    kwotaVAT.TextAlignment = this.TextAlignment = TextAlignment.MiddleRight;
                    kwotaVAT.WordWrap = false;
                    row.Cells.Add(kwotaVAT);
                    kwotaVATColumn = kwotaVAT;


                }

                // For FRR the gross value cell is tagged Wartość, so it is sized together with
                // that caption.
                DevExpress.XtraReports.UI.XRTableCell wartoscBrutto = new DevExpress.XtraReports.UI.XRTableCell();
                wartoscBrutto.Tag = "Wartość Brutto";
                if (doc.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
                {
                    wartoscBrutto.Tag = "Wartość";
                }
                wartoscBrutto.Text = String.Format("{0:c2}", dokumentPozycje.WartoscBrutto) + " ";
                wartoscBrutto.TextAlignment = this.TextAlignment = TextAlignment.MiddleRight;
                wartoscBrutto.WordWrap = false;
                row.Cells.Add(wartoscBrutto);
                WartBruttoColumn = wartoscBrutto;


                table.Rows.Add(row);
                lp++;
            }

            table.BeforePrint += tableDane_BeforePrint;
            table.AdjustSize();

            table.EndInit();
            return table;
        }



        /// <summary>
        /// Runs when the item table prints. It places the table at the band's origin, spreads it
        /// over the printable width and records its bottom in DaneBottom. It also gives every cell
        /// Times New Roman 9 with 5 units of right padding, so right-aligned amounts keep clear of
        /// the border.
        /// </summary>
        private void tableDane_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTable table = (XRTable)sender;
            table.LocationF = new DevExpress.Utils.PointFloat(0, 0);
            table.WidthF = MasterReport.PageWidth - MasterReport.Margins.Left - MasterReport.Margins.Right;

            DaneBottom = table.BottomF;

            foreach (XRTableRow item in table)
            {
                foreach (XRTableCell cell in item)
                {
                    XRControl controlMy = cell;

                    PaddingInfo paddingMy = new PaddingInfo(0, 5, 0, 0);
                    controlMy.Font = new Font("Times New Roman", 9, FontStyle.Regular);
                    controlMy.Padding = paddingMy;
                }


            }
        }

        /// <summary>
        /// Builds the totals table: a Razem row with sums of net, VAT and gross over all items, a
        /// 10-unit spacer row, then one row per distinct VAT rate name for non-FRR documents. The
        /// first cell of each row is tagged as the price column, so the label sits under it and the
        /// amounts fall under their own columns after AdjustTablesSize. For FRR only the label and
        /// the gross total remain in the first row.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable CreateRazemTable()
        {
            var cellPadding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0);


            Dokument doc = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;
            // Running sums over all items. The gross sum matches the one CreatePodsumowanieSlownie
            // computes for the amount due.
            decimal wartoscNettoITD = 0.0M;
            decimal wartoscBruttoITD = 0.0M;
            decimal kwotaVATITD = 0.0M;

            foreach (PozycjaDokumentu dokumentPozycje in doc.PozycjeDokumentu)
            {

                wartoscNettoITD += dokumentPozycje.WartoscNetto;
                wartoscBruttoITD += dokumentPozycje.WartoscBrutto;
                kwotaVATITD += dokumentPozycje.KwotaVAT;
            }

            float rowHeight = 25;

            DevExpress.XtraReports.UI.XRTable tableRazem = new DevExpress.XtraReports.UI.XRTable();

            tableRazem.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;


            tableRazem.BeginInit();
            tableRazem.Name = "RazemTable";

            DevExpress.XtraReports.UI.XRTableRow rowRazem = new DevExpress.XtraReports.UI.XRTableRow();
            rowRazem.HeightF = rowHeight;



            DevExpress.XtraReports.UI.XRTableCell razemTekst = new DevExpress.XtraReports.UI.XRTableCell();
            razemTekst.Text = "Razem:";
            razemTekst.Font = new Font("Tahoma", 9, FontStyle.Bold | FontStyle.Italic);
            razemTekst.Borders = BorderSide.None;
            // Right padding of 10, shared by the Razem label and the W tym label cells.
            var nowy = new DevExpress.XtraPrinting.PaddingInfo(0, 10, 0, 0);
            razemTekst.Padding = nowy;
            razemTekst.Tag = "Cena Netto";
            if (doc.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
            {
                razemTekst.Tag = "Cena jedn.";
            }

            if (false)
            {

                razemTekst.Tag = "Cena brutto";
            }
            rowRazem.Cells.Add(razemTekst);

            if (doc.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FRR)
            {
                DevExpress.XtraReports.UI.XRTableCell wartoscNetto = new DevExpress.XtraReports.UI.XRTableCell();
                wartoscNetto.Tag = "Wartość Netto";
                wartoscNetto.Text = String.Format("{0:c2}", wartoscNettoITD) + " ";
                wartoscNetto.Padding = cellPadding;
                wartoscNetto.WordWrap = false;
                rowRazem.Cells.Add(wartoscNetto);



                DevExpress.XtraReports.UI.XRTableCell VAT = new DevExpress.XtraReports.UI.XRTableCell();
                VAT.Tag = "VAT";
                VAT.Text = "";
                VAT.Borders = BorderSide.None;
                VAT.Padding = cellPadding;
                VAT.WordWrap = false;
                rowRazem.Cells.Add(VAT);

                DevExpress.XtraReports.UI.XRTableCell kwotaVAT = new DevExpress.XtraReports.UI.XRTableCell();
                kwotaVAT.Tag = "Kwota VAT";
                kwotaVAT.Text = String.Format("{0:c2}", kwotaVATITD) + " ";
                kwotaVAT.Padding = cellPadding;
                kwotaVAT.WordWrap = false;
                rowRazem.Cells.Add(kwotaVAT);


            }

            DevExpress.XtraReports.UI.XRTableCell wartoscBrutto = new DevExpress.XtraReports.UI.XRTableCell();
            wartoscBrutto.Tag = "Wartość Brutto";
            wartoscBrutto.Text = String.Format("{0:c2}", wartoscBruttoITD) + " ";

            if (doc.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)
            {
                wartoscBrutto.Tag = "Wartość";
            }

            wartoscBrutto.Padding = cellPadding;
            wartoscBrutto.WordWrap = false;
            wartoscBrutto.BackColor = Color.Gainsboro;
            wartoscBrutto.Font = new Font("Tahoma", 9, FontStyle.Bold);
            rowRazem.Cells.Add(wartoscBrutto);


            tableRazem.Rows.Add(rowRazem);

            // Pusty wiersz przed tabelkami W TYM:

            DevExpress.XtraReports.UI.XRTableRow rowPustyW = new DevExpress.XtraReports.UI.XRTableRow();
            rowPustyW.HeightF = 10;
            DevExpress.XtraReports.UI.XRTableCell pustyCell = new DevExpress.XtraReports.UI.XRTableCell();
            pustyCell.Text = "";
            rowPustyW.Cells.Add(pustyCell);
            tableRazem.Rows.Add(rowPustyW);

            if (doc.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.FRR)
            {
                // Distinct rate names in order of first appearance. Null or empty names are left
                // out, so items without a rate name add no breakdown row.
                List<string> nazwyStawek = new List<string>();
                foreach (PozycjaDokumentu dokumentPozycje in doc.PozycjeDokumentu)
                {
                    string nazwaStawki = dokumentPozycje.StawkaNazwaZFaktury();
                    if (!string.IsNullOrEmpty(nazwaStawki) && !nazwyStawek.Contains(nazwaStawki))
                    {
                        nazwyStawek.Add(nazwaStawki);
                    }
                }
                foreach (string nazwaStawki in nazwyStawek)
                {
                    DevExpress.XtraReports.UI.XRTableRow rowW = new DevExpress.XtraReports.UI.XRTableRow();
                    rowW.HeightF = rowHeight; // wiersz zgodny z tabela Razem

                    DevExpress.XtraReports.UI.XRTableCell w = new DevExpress.XtraReports.UI.XRTableCell();
                    w.Tag = "Cena Netto";
                    w.Borders = DevExpress.XtraPrinting.BorderSide.None;
                    w.Font = new Font("Tahoma", 9, FontStyle.Bold | FontStyle.Italic);
                    w.TextAlignment = TextAlignment.MiddleRight;
                    w.Padding = nowy;
                    // Only the first rate row carries the W tym caption; later rows leave the cell
                    // empty but keep its Tag for sizing.
                    if (nazwyStawek.IndexOf(nazwaStawki) == 0)
                    {
                        w.Text = "W tym:  ";
                    }
                    else
                    {
                        w.Text = "";
                    }

                    rowW.Cells.Add(w);



                    // wartość netto z pozycji dla danej stawki

                    decimal wartoscNetto = GetWartoscNettoForStawka(nazwaStawki);
                    // Every listed name comes from at least one item, so this sum covers those
                    // items' WartoscNetto.
                    DevExpress.XtraReports.UI.XRTableCell cellSumaStawkaNetto = new DevExpress.XtraReports.UI.XRTableCell();
                    cellSumaStawkaNetto.Text = String.Format("{0:c2}", wartoscNetto) + " ";
                    cellSumaStawkaNetto.Tag = "Wartość Netto";
                    cellSumaStawkaNetto.Padding = cellPadding;
                    cellSumaStawkaNetto.WordWrap = false;
                    rowW.Cells.Add(cellSumaStawkaNetto);

                    // stawka VAT
                    DevExpress.XtraReports.UI.XRTableCell cellStawkaVAT = new DevExpress.XtraReports.UI.XRTableCell();
                    cellStawkaVAT.Text = nazwaStawki + " ";
                    cellStawkaVAT.Borders = DevExpress.XtraPrinting.BorderSide.None;
                    cellStawkaVAT.TextAlignment = TextAlignment.MiddleCenter;
                    cellStawkaVAT.Tag = "VAT";
                    cellStawkaVAT.WordWrap = false;
                    rowW.Cells.Add(cellStawkaVAT);

                    // kwota VAT 
                    DevExpress.XtraReports.UI.XRTableCell cellSumaStawkaKwotaVAT = new DevExpress.XtraReports.UI.XRTableCell();
                    // The VAT for the rate is recomputed from its net sum and the rate value of
                    // the first item with that name. For example, net 200.00 at 23 gives 46.00 and
                    // a gross of 246.00. It is not a sum of item KwotaVAT values, and it is not
                    // rounded before formatting; c2 only rounds it for display.
                    var kwotaVATstawki = wartoscNetto * System.Convert.ToDecimal(GetWartoscStawkiZFaktury(nazwaStawki)) / 100;
                    cellSumaStawkaKwotaVAT.Text = String.Format("{0:c2}", kwotaVATstawki) + " ";
                    cellSumaStawkaKwotaVAT.Tag = "Kwota VAT";
                    cellSumaStawkaKwotaVAT.Padding = cellPadding;
                    cellSumaStawkaKwotaVAT.WordWrap = false;
                    rowW.Cells.Add(cellSumaStawkaKwotaVAT);

                    // Wartość brutto
                    DevExpress.XtraReports.UI.XRTableCell cellSumaStawkaBrutto = new DevExpress.XtraReports.UI.XRTableCell();
                    var wartoscStawki = wartoscNetto + kwotaVATstawki;
                    cellSumaStawkaBrutto.Text = String.Format("{0:c2}", wartoscStawki) + " ";
                    cellSumaStawkaBrutto.Tag = "Wartość Brutto";
                    cellSumaStawkaBrutto.Padding = cellPadding;
                    cellSumaStawkaBrutto.WordWrap = false;
                    rowW.Cells.Add(cellSumaStawkaBrutto);

                    tableRazem.Rows.Add(rowW);
                }

            }

            // Position depends on the item table's column cells, so it is set only when the table
            // prints.
            tableRazem.BeforePrint += tableRazem_BeforePrint;

            tableRazem.EndInit();
            return tableRazem;
        }



        /// <summary>
        /// Aligns the totals table with the item table: it starts at the price column's left edge
        /// and ends at the gross column's right edge, so 400 and 727 give a width of 327. It sits 5
        /// units below the top of GroupFooter1, and its top and bottom are stored for the notes
        /// panel. Every cell, the rate name included, is right-aligned here.
        /// </summary>
        private void tableRazem_BeforePrint(object sender, CancelEventArgs e)
        {
            XRTable table = (XRTable)sender;
            table.LeftF = CenaNettoColumn.LeftF;
            table.WidthF = WartBruttoColumn.RightF - CenaNettoColumn.LeftF;
            table.TopF = 5;
            RazemBottom = table.BottomF;
            RazemTop = table.TopF;

            foreach (var row in table)
            {
                foreach (var cell in (XRTableRow)row)
                {
                    ((XRTableCell)cell).TextAlignment = TextAlignment.MiddleRight;
                }
            }
        }


        /// <summary>
        /// Builds the amount-due panel. It shows the gross sum of all items, that sum in words via
        /// Calculations.KwotaSlownie with the PLN currency code, and the paid and remaining amounts
        /// stored on the document. Labels are stacked by BottomF, with an extra 10 units before
        /// Zapłacono.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPanel CreatePodsumowanieSlownie()
        {
            Dokument doc = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;

            DevExpress.XtraReports.UI.XRPanel panel = Printing.CreatePanel("Podsumowanie", false, RazemTop, this);
            panel.LeftF = 0;

            decimal wartoscSlownie = 0.0M;
            foreach (PozycjaDokumentu dokumentPozycje in doc.PozycjeDokumentu)
            {

                wartoscSlownie += dokumentPozycje.WartoscBrutto;
            }

            string textRazem = "Razem do zapłaty: " + String.Format("{0:c2}", wartoscSlownie);
            var razem = Printing.CreateLabel(this, panel.Controls, textRazem, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Bold), "RazemDoZaplaty");

            string textSlownie = "Słownie: ";
            var slownieLabel = Printing.CreateLabel(this, panel.Controls, textSlownie, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Regular), "SlownieTXT", false, razem.BottomF);


            string kwotaSlownie = Calculations.KwotaSlownie(wartoscSlownie, "PLN");
            var kwotaSlownteLabel = Printing.CreateLabel(this, panel.Controls, kwotaSlownie, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Regular), "KwotaSlownie", false, slownieLabel.BottomF);

            var textZaplacono = $"Zapłacono: {String.Format("{0:c2}", doc.Zaplacono)}";
            var zaplaccono = Printing.CreateLabel(this, panel.Controls, textZaplacono, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Regular), "Zaplacono", false, kwotaSlownteLabel.BottomF + 10);
            var textPozostalo = $"Pozostaje: {String.Format("{0:c2}", doc.Pozostalo)}";
            Printing.CreateLabel(this, panel.Controls, textPozostalo, Printing.LabelPosition.Left, new Font("Tahoma", 10, FontStyle.Regular), "Pozostaje", false, zaplaccono.BottomF);


            panel.BeforePrint += Slownie_BeforePrint;
            // Height runs from the first label's top to the bottom of the Pozostaje label, found
            // by name.
            panel.HeightF = panel.FindControl("Pozostaje", true).BottomF - razem.TopF;
            return panel;
        }

        /// <summary>
        /// Sizes the panel to its widest child, using WidthF rather than the right edge. It then
        /// caps the width at the price column's left edge, so the panel stays clear of the totals
        /// table to its right. Example: a widest label of 520 with the price column at 400 gives a
        /// width of 400.
        /// </summary>
        private void Slownie_BeforePrint(object sender, CancelEventArgs e)
        {
            XRPanel panel = (XRPanel)sender;
            panel.CanGrow = false;
            float maxRightEnd = 0;
            foreach (XRControl control in panel.Controls)
            {
                control.Borders = DevExpress.XtraPrinting.BorderSide.None;
                if (control.WidthF > maxRightEnd)
                {
                    maxRightEnd = control.WidthF;
                }
            }
            if (maxRightEnd > CenaNettoColumn.LeftF)
            {
                maxRightEnd = CenaNettoColumn.LeftF;
            }
            panel.WidthF = maxRightEnd;
        }



        /// <summary>
        /// Sums WartoscNetto of the items whose rate name equals the given one by ordinal string
        /// comparison; with no match it returns 0.
        /// </summary>
        public decimal GetWartoscNettoForStawka(string nazwaStawki)
        {
            decimal sum = 0;
            Dokument doc = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;
            foreach (PozycjaDokumentu dokumentPozycje in doc.PozycjeDokumentu)
            {
                if (dokumentPozycje.StawkaNazwaZFaktury() == nazwaStawki)
                {
                    sum += dokumentPozycje.WartoscNetto;
                }
            }
            return sum;
        }

        /// <summary>
        /// Returns the StawkaWartoscZFaktury of the first item with that rate name, or 0.0 when no
        /// item matches; CreateRazemTable treats it as a percentage.
        /// </summary>
        private double GetWartoscStawkiZFaktury(string nazwaStawki)
        {
            Dokument doc = (MasterReport.DataSource as ObjectDataSource).DataSource as Dokument;
            foreach (PozycjaDokumentu dokumentPozycje in doc.PozycjeDokumentu)
            {
                if (dokumentPozycje.StawkaNazwaZFaktury() == nazwaStawki)
                {
                    return dokumentPozycje.StawkaWartoscZFaktury();
                }
            }
            return 0.0;
        }

        /// <summary>
        /// Fits column widths across all tables at once. The first pass measures the text of every
        /// cell with a non-empty Tag and keeps the largest width per Tag, so a header, its item
        /// cells and the totals cells with that Tag share one width. The second pass writes those
        /// widths back to every tagged cell. Only the name column is treated differently, when the
        /// widths leave room on the page.
        /// </summary>
        private void AdjustTablesSize()
        {
            Dictionary<string, float> lst = new Dictionary<string, float>();
            foreach (XRTable table in this.AllControls<XRTable>())
            {
                foreach (XRTableRow row in table)
                {
                    foreach (XRTableCell cell in row)
                    {
                        if (cell.Tag.ToString() != "")
                        {
                            // MeasureString gives document units of 1/300 inch, converted here to
                            // the report unit. For example, 150 becomes 0.5 inch, that is 50
                            // hundredths, or 127 tenths of a millimetre. Other units leave the
                            // value as measured.
                            float newWidth = PrintingSystem.Graph.MeasureString(cell.Text).Width;
                            switch (ReportUnit)
                            {
                                case ReportUnit.HundredthsOfAnInch: newWidth = GraphicsUnitConverter.Convert(newWidth, GraphicsUnit.Document, GraphicsUnit.Inch) * 100; break;
                                case ReportUnit.TenthsOfAMillimeter: newWidth = GraphicsUnitConverter.Convert(newWidth, GraphicsUnit.Document, GraphicsUnit.Millimeter) * 10; break;
                            }

                            if (!lst.ContainsKey(cell.Tag.ToString()))
                            {
                                lst.Add(cell.Tag.ToString(), newWidth);
                            }
                            else
                            {
                                float value = lst[cell.Tag.ToString()];
                                if (newWidth > value)
                                {
                                    lst[cell.Tag.ToString()] = newWidth;
                                }
                            }


                        }
                    }
                }

            }

            // Printable width of the master report, the same figure the header and item tables
            // stretch to.
            float pageWidth = MasterReport.PageWidth - MasterReport.Margins.Left - MasterReport.Margins.Right;

            IEnumerable<XRTableCell> parentCells = this.AllControls<XRTableCell>();
            float sizeCells = 0;
            // sizeCells is the sum of the widest measurement of every Tag, the name column
            // included.
            foreach (float size in lst.Values)
            {
                sizeCells += size;
            }
            bool widthExtend = false;
            if (sizeCells < pageWidth)
            {
                widthExtend = true;
            }

            foreach (XRTableCell parentCell in parentCells)
            {
                string itemTag = parentCell.Tag.ToString();


                if (lst.ContainsKey(itemTag))
                {
                    // When the measurements fit on the page, the name column gets the page width
                    // minus that sum, which still contains the name column's own measured width; a
                    // page of 727 and a sum of 600 give 127. Otherwise it keeps its measured
                    // maximum, like every other column.
                    if (parentCell.Tag.ToString() == "Nazwa towaru lub usługi" & widthExtend == true)
                    {

                        parentCell.WidthF = pageWidth - sizeCells;

                    }
                    else
                    {
                        parentCell.WidthF = (float)lst[parentCell.Tag.ToString()];
                    }


                }
            }
        }

        /// <summary>
        /// Controls are created first and sized second, because sizing measures the texts of every
        /// created cell. The BeforePrint handlers attached to the controls run afterwards, as each
        /// control prints, and set positions from those widths.
        /// </summary>
        private void TabelaDokumentu_BeforePrint(object sender, CancelEventArgs e)
        {
            CreateDokumentPreview();
            AdjustTablesSize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: the content bands start with zero height and are filled at print time.
        /// GroupHeader1 repeats on every page and is kept with the first detail row.
        /// hdrTekstyNadTabela and GroupFooter2 are at Level 1, the outer group, so the texts print
        /// before the column header and the FRR label prints after GroupFooter1. The tables take
        /// their widths from the master report's page and margins, not from this report's.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.GroupFooter1 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.GroupFooter2 = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.hdrTekstyNadTabela = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.HeightF = 0F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 18.25F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 16F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.Expanded = false;
            this.GroupHeader1.GroupUnion = DevExpress.XtraReports.UI.GroupUnion.WithFirstDetail;
            this.GroupHeader1.HeightF = 0F;
            this.GroupHeader1.Name = "GroupHeader1";
            this.GroupHeader1.RepeatEveryPage = true;
            // 
            // GroupFooter1
            // 
            this.GroupFooter1.HeightF = 0F;
            this.GroupFooter1.Name = "GroupFooter1";
            // 
            // GroupFooter2
            // 
            this.GroupFooter2.HeightF = 30.20833F;
            this.GroupFooter2.Level = 1;
            this.GroupFooter2.Name = "GroupFooter2";
            // 
            // hdrTekstyNadTabela
            // 
            this.hdrTekstyNadTabela.HeightF = 0F;
            this.hdrTekstyNadTabela.Level = 1;
            this.hdrTekstyNadTabela.Name = "hdrTekstyNadTabela";
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(FakturaData.Dokument);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // TabelaDokumentu
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.GroupHeader1,
            this.GroupFooter1,
            this.GroupFooter2,
            this.hdrTekstyNadTabela});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSource1});
            this.DataSource = this.objectDataSource1;
            this.Margins = new System.Drawing.Printing.Margins(0, 0, 18, 16);
            this.Version = "14.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.TabelaDokumentu_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
