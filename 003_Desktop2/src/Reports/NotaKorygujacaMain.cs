/*
 * Builds a printed correction note as a DevExpress report whose content is generated in code at
 * print time rather than laid out in the designer. The BeforePrint handler clears two group header
 * bands and fills each with one panel from CreateNota: the original goes into GroupHeader2 and the
 * copy into GroupHeader1. CreateNota reads the NotaKorygujaca held by the object data source and
 * stacks labels top to bottom, placing each control at the bottom of the one above it. It uses
 * CreatePanelWithKotrahentData for the two side-by-side party boxes. When margins or page settings
 * change in the preview, they are copied into the report and the document is regenerated, so every
 * width is recomputed from the current page width and margins.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;

namespace Desktop2.Reports
{
    public class NotaKorygujacaMain : DevExpress.XtraReports.UI.XtraReport
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// Receives the copy panel; CreateDokument empties it before every build.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader1;
        /// <summary>
        /// Bound to the NotaKorygujaca type at design time; at print time its DataSource must hold
        /// an actual NotaKorygujaca instance, because CreateNota casts it with as and then reads
        /// members of the result.
        /// </summary>
        private DevExpress.DataAccess.ObjectBinding.ObjectDataSource objectDataSource1;
        /// <summary>
        /// Receives the original panel; its Level of 1 makes it the outer group relative to
        /// GroupHeader1, so the original prints above the copy.
        /// </summary>
        private DevExpress.XtraReports.UI.GroupHeaderBand GroupHeader2;
        /// <summary>
        /// Reassigned from the data source at the start of each CreateNota call, so a value set
        /// here by a caller is replaced before it is read.
        /// </summary>
        public FakturaData.NotaKorygujaca dok { get; set; }

        /// <summary>
        /// Subscribes to the printing system's margin and page-setting events so that changes made
        /// in the preview flow back into the report's own Margins and paper settings.
        /// </summary>
        public NotaKorygujacaMain()
        {
            this.InitializeComponent();
            //reset margins if they change
            this.PrintingSystem.AfterMarginsChange +=
              new DevExpress.XtraPrinting.MarginsChangeEventHandler(this.PrintingSystem_AfterMarginsChange);
            this.PrintingSystem.PageSettingsChanged +=
              new EventHandler(this.PrintingSystem_PageSettingsChanged);

        }
        private void PrintingSystem_PageSettingsChanged(object sender, EventArgs e)
        {
            ChangeReportSettings(sender);

        }
        private void PrintingSystem_AfterMarginsChange(object sender, DevExpress.XtraPrinting.MarginsChangeEventArgs e)
        {
            ChangeReportSettings(sender);
        }
        /// <summary>
        /// Copies the printing system's four margins, paper kind and name, and orientation into the
        /// report, then regenerates. The sender is cast with as to PrintingSystemBase, so a sender
        /// of any other type gives null here.
        /// </summary>
        private void ChangeReportSettings(object sender)
        {
            DevExpress.XtraPrinting.PrintingSystemBase ps = sender as DevExpress.XtraPrinting.PrintingSystemBase;
            this.Margins.Top = ps.PageMargins.Top;
            this.Margins.Bottom = ps.PageMargins.Bottom;
            this.Margins.Left = ps.PageMargins.Left;
            this.Margins.Right = ps.PageMargins.Right;

            this.PaperKind = ps.PageSettings.PaperKind;
            this.PaperName = ps.PageSettings.PaperName;
            this.Landscape = ps.PageSettings.Landscape;
            // The margins and paper must be assigned before this call, because document creation
            // raises BeforePrint and CreateNota reads PageWidth and Margins to size every panel
            // and label.
            this.CreateDocument();
        }
        /// <summary>
        /// Builds one complete note, either the original or the copy, as a single panel and returns
        /// it. isOryginal changes only the name suffix, the heading and the second instruction
        /// line. YPosition is applied directly only to the two top labels; every later control is
        /// placed from the bottom of a control above it, so the whole stack moves with it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPanel CreateNota(bool isOryginal, float YPosition)
        {
            // The suffix is appended to most control names so the two notes built in one pass get
            // different names; AddControlToCollection adds nothing when a control of the same name
            // is already in the report.
            string panelName = isOryginal ? "OryginalnyPanel" : "KopiaPanel";
            DevExpress.XtraReports.UI.XRPanel oryginalnyPanel = Desktop2.Helpers.Printing.CreatePanel(panelName, false, 0, this);
            DevExpress.DataAccess.ObjectBinding.ObjectDataSource dataSource = (this.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource);
            Object obj = dataSource.DataSource;
            // Reads the note from the data source on every call.
            dok = obj as FakturaData.NotaKorygujaca;
            string notaText = "Nota korygująca Nota/" + dok.NumerNoty;

            //lbl numer noty
            DevExpress.XtraReports.UI.XRLabel lblNumerNoty = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, notaText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 14, System.Drawing.FontStyle.Bold), "lblNumer" + panelName, false, YPosition);
            // lbl miejsce i data sprzedazy
            string miejscowoscDataText = dok.Dokument.MiejsceWystawienia + ", " + dok.Datawystawienia.Day.ToString() + " " + dok.Datawystawienia.ToString("MMMM", System.Globalization.CultureInfo.GetCultureInfo("pl-PL")) + " " + dok.Datawystawienia.Year.ToString();
            // Shares YPosition with the number label, so the note number sits on the left and the
            // place and date on the right of the same row. The date shows the day number, the full
            // month name from the pl-PL culture, and the year.
            DevExpress.XtraReports.UI.XRLabel lblMiejsceDataWystawienia = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, miejscowoscDataText, Desktop2.Helpers.Printing.LabelPosition.Right, new System.Drawing.Font("Tahoma", 8), "lblmiejsce" + panelName, false, YPosition);
            //linia pozioma pod numerem
            DevExpress.XtraReports.UI.XRLine lnNumer = new DevExpress.XtraReports.UI.XRLine();
            // The rule starts at the number label's bottom and spans the content width, which is
            // the page width minus the left and right margins. For example, with a page width of
            // 850 and the designer margins of 100 each, it is 650 wide.
            lnNumer.TopF = lblNumerNoty.BottomF;
            lnNumer.WidthF = (this.PageWidth - this.Margins.Right - this.Margins.Left);
            oryginalnyPanel.Controls.Add(lnNumer);
            //panel linia1 zalacznik

            DevExpress.XtraReports.UI.XRPanel PanelPouczenie = Desktop2.Helpers.Printing.CreatePanel("pouczenie" + panelName, false, 10, this);
            // Growing and shrinking let this panel follow the height of the wrapped instruction
            // text, which changes with the content width.
            PanelPouczenie.CanGrow = true;
            PanelPouczenie.CanShrink = true;
            string pouczenieText = "W związku ze stwierdzeniem błędu w formalnym dokumencie sprzedaży, wystawiamy niniejszą notę korygującą. Ten odcinek nalezy dołączyć do dokumentu sprzedaży. Dolny odcinek należy podpisać i pilnie odesłać na nasz adres.";
            DevExpress.XtraReports.UI.XRLabel lblPouczenie = Desktop2.Helpers.Printing.CreateLabel(this, PanelPouczenie.Controls, pouczenieText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "lblpouczenie" + panelName);
            // A fixed content width combined with word wrap makes the long instruction break into
            // several lines inside the margins.
            lblPouczenie.WidthF = this.PageWidth - this.Margins.Right - this.Margins.Left;
            lblPouczenie.WordWrap = true;
            lblPouczenie.Multiline = true;
            PanelPouczenie.TopF = lnNumer.BottomF;
            PanelPouczenie.WidthF = (this.PageWidth - this.Margins.Right - this.Margins.Left);
            // If a control with this panel's name is already in the report, that control is kept
            // and this panel is not added.
            AddControlToCollection(PanelPouczenie, oryginalnyPanel.Controls);
            //lblOryginal
            string oryginalLbl = "Nota korygująca - oryginał";
            // The heading text is the only difference in this row between the original and the
            // copy.
            if (!isOryginal)
            {
                oryginalLbl = "Nota korygująca - kopia";
            }

            // Placed 20 below the instruction panel's bottom.
            DevExpress.XtraReports.UI.XRLabel lblNotaOryginal = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, oryginalLbl, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 14), "notaOryginalLBL" + panelName, false, PanelPouczenie.BottomF + 20);



            string pouczenie2Text = "Ten egzemplarz odbiorca noty zatrzymuje w aktach i dołącza do dokumentu, którego dotyczy nota.";
            // The original's line tells the recipient to keep it with the corrected document; the
            // copy's line asks the recipient to sign it and return it.
            if (!isOryginal)
            {
                pouczenie2Text = "Ten egzemplarz odbiorca noty podpisuje i zwraca wystawcy noty.";
            }
            DevExpress.XtraReports.UI.XRLabel lblPouczenie2 = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, pouczenie2Text, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "pouczenie2LBL" + panelName, false, lblNotaOryginal.BottomF);


            //Panel zawierajacy dane kontrahenta wystawiajacego notę
            string nip = "NIP: ";
            string regon = "REGON: ";
            string sprzedawcaDaneText;
            string sprzedawcaTytulText = "Wystawca noty (odbiorca korygowanego dokumentu):";
            string sprzedawca = string.Empty;
            string sprzedawcaKod = "000";
            string sprzedawcaAdres = string.Empty;
            string sprzedawcaNip = string.Empty;
            string sprzedawcaRegon = string.Empty;
            string sprzedawcaTel = string.Empty;
            string sprzedawcaEmail = string.Empty;
            string sprzedawcaWWW = string.Empty;

            // The issuer comes from the note's own issuing contractor when one is set. Otherwise
            // it comes from the taxpayer of the corrected document, which needs dok.Dokument to be
            // non-null.
            if (dok.WystawcaNotyKotrahent != null)
            {
                FakturaData.Kotrahent kontrahent = dok.WystawcaNotyKotrahent;
                sprzedawca = kontrahent.Name;
                sprzedawcaAdres = kontrahent.Adress + ", " + kontrahent.Code + " " + kontrahent.City;
                sprzedawcaNip = kontrahent.NIP;
                sprzedawcaRegon = kontrahent.Regon;
                sprzedawcaTel = kontrahent.Phone;
                sprzedawcaEmail = kontrahent.Email;
                sprzedawcaWWW = kontrahent.WWW;
            }
            else
            {
                FakturaData.Podatnik podatnik = dok.Dokument.Podatnik;
                sprzedawca = podatnik.Name;
                sprzedawcaAdres = podatnik.Adress + ", " + podatnik.Code + " " + podatnik.City;
                sprzedawcaNip = podatnik.NIP;
                sprzedawcaRegon = podatnik.Regon;
                sprzedawcaTel = podatnik.Phone;
                sprzedawcaEmail = podatnik.Email;
                sprzedawcaWWW = podatnik.WWW;
            }

            sprzedawcaDaneText = "";
            // Both values null gives an empty line, and only NIP set gives "NIP: x". Every other
            // case prints both parts, so a REGON set with a null NIP gives "NIP: ,REGON: y",
            // because concatenating null adds nothing.
            if (sprzedawcaNip == null && sprzedawcaRegon == null)
            {
                sprzedawcaDaneText = "";
            }
            else if (sprzedawcaRegon == null && sprzedawcaNip != null)
            {
                sprzedawcaDaneText = nip + sprzedawcaNip;
            }
            else
            {
                sprzedawcaDaneText = nip + sprzedawcaNip + "," + regon + sprzedawcaRegon;
            }
            string sprzedawcaEmailText = "";
            // Follows the same rule for e-mail and WWW: with only WWW set, the line reads "Adres
            // e-mail: ,WWW: w".
            if (sprzedawcaEmail == null && sprzedawcaWWW == null)
            {
                sprzedawcaEmailText = "";
            }
            else if (sprzedawcaWWW == null && sprzedawcaEmail != null)
            {
                sprzedawcaEmailText = "Adres e-mail: " + sprzedawcaEmail;
            }
            else
            {
                sprzedawcaEmailText = "Adres e-mail: " + sprzedawcaEmail + ",WWW: " + sprzedawcaWWW;
            }

            // The issuer box goes on the left. Its final vertical position comes from the TopF
            // assignment after it is added: 10 below the second instruction line.
            DevExpress.XtraReports.UI.XRPanel panelSprzedawca = CreatePanelWithKotrahentData(sprzedawcaTytulText, sprzedawca, sprzedawcaKod, sprzedawcaAdres, sprzedawcaDaneText, "Telefon: " + sprzedawcaTel, sprzedawcaEmailText, Desktop2.Helpers.Printing.LabelPosition.Left, lblPouczenie2.BottomF + 10);
            // Adds the original or copy suffix so that the boxes from the two CreateNota calls
            // carry different names when they reach AddControlToCollection.
            panelSprzedawca.Name = panelSprzedawca.Name + panelName;
            AddControlToCollection(panelSprzedawca, oryginalnyPanel.Controls);
            panelSprzedawca.TopF = lblPouczenie2.BottomF + 10;
            //
            string nabywcaDaneText;
            string nabywcaTytulText = "Odbiorca noty (wystawca korygowanego dokumentu):";
            // The recipient is the note's receiving contractor, falling back to the corrected
            // document's contractor. Its NIP/REGON and e-mail/WWW lines follow the same null rules
            // as the issuer's.
            FakturaData.Kotrahent kontrahtent = dok.OdbiorcaNotyKotrahent;
            if (kontrahtent == null)
            {
                kontrahtent = dok.Dokument.Kotrahent;
            }
            nabywcaDaneText = "";
            if (kontrahtent.NIP == null && kontrahtent.Regon == null)
            {
                nabywcaDaneText = "";
            }
            else if (kontrahtent.Regon == null && kontrahtent.NIP != null)
            {
                nabywcaDaneText = nip + kontrahtent.NIP;
            }
            else
            {
                nabywcaDaneText = nip + kontrahtent.NIP + "," + regon + kontrahtent.Regon;
            }
            string nabywcaEmail = "";
            if (kontrahtent.Email == null && kontrahtent.WWW == null)
            {
                nabywcaEmail = "";
            }
            else if (kontrahtent.WWW == null && kontrahtent.Email != null)
            {
                nabywcaEmail = "Adres e-mail: " + kontrahtent.Email;
            }
            else
            {
                nabywcaEmail = "Adres e-mail: " + kontrahtent.Email + ",WWW: " + kontrahtent.WWW;
            }
            // Built with right alignment, so this box ends at the right margin and sits on the
            // same row as the issuer box.
            DevExpress.XtraReports.UI.XRPanel panelNabywca = CreatePanelWithKotrahentData(nabywcaTytulText, kontrahtent.Name, kontrahtent.Symbol, kontrahtent.Adress + ", " + kontrahtent.Code + " " + kontrahtent.City, nabywcaDaneText, "Telefon: " + kontrahtent.Phone, nabywcaEmail, Desktop2.Helpers.Printing.LabelPosition.Right, lblPouczenie2.BottomF + 10, true, false, kontrahtent);
            panelNabywca.Name = panelNabywca.Name + panelName;
            AddControlToCollection(panelNabywca, oryginalnyPanel.Controls);
            panelNabywca.TopF = lblPouczenie2.BottomF + 10;
            //increase height of panels to bigger one
            panelNabywca.HeightF = panelNabywca.HeightF + 10;
            panelSprzedawca.HeightF = panelSprzedawca.HeightF + 10;
            if (panelSprzedawca.HeightF > panelNabywca.HeightF)
            {
                panelNabywca.HeightF = panelSprzedawca.HeightF;
            }
            else
            {
                panelSprzedawca.HeightF = panelNabywca.HeightF;
            }


            string daneDokumentuText = "Dane dokumentu, którego dotyczy nota:";
            // The document-data block starts 10 below the recipient box; after the heights are
            // equalised, this is also 10 below the issuer box.
            DevExpress.XtraReports.UI.XRLabel lblDaneDokumnetu = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, daneDokumentuText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Underline), "lbldaneDokumentu", false, panelNabywca.BottomF + 10);
            // The invoice number typed on the note is preferred. When it is null or empty, the
            // corrected document's number is used, or an empty string if there is no document.
            string NumerFaktury = String.IsNullOrEmpty(dok.NumerFaktury) ? (dok.Dokument != null ? dok.Dokument.NumerDokumentu : "") : dok.NumerFaktury;
            string fakturaNumer = String.Format("Faktura numer: {0}", NumerFaktury);
            DevExpress.XtraReports.UI.XRLabel lblNumerFaktury = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, fakturaNumer, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), "lblFakturaNumer", false, lblDaneDokumnetu.BottomF);
            // The issue date uses the current culture's short date pattern, while the sale date
            // uses DataZakonczenia's own ToString output.
            string fakturaDataWystawienia = String.Format("data wystawienia: {0}", dok.Dokument.DataWystawienia.ToShortDateString());
            DevExpress.XtraReports.UI.XRLabel lblDataWystawienia = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, fakturaDataWystawienia, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "lblDatawystawienia", false, lblNumerFaktury.BottomF);
            string fakturaDataSprzedazy = String.Format("data sprzedaży: {0}", dok.Dokument.DataZakonczenia.ToString());
            DevExpress.XtraReports.UI.XRLabel lblDataSprzedazy = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, fakturaDataSprzedazy, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "lblDatasprzedazy", false, lblDataWystawienia.BottomF);
            string trescDoText = "Treść do sprostowania - JEST:";
            // The text to correct and the corrected text follow as two heading-and-bold-text
            // pairs, chained bottom to top, with a gap of 10 before the first heading.
            DevExpress.XtraReports.UI.XRLabel lblTrescOld = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, trescDoText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "lblTrescDO", false, lblDataSprzedazy.BottomF + 10);
            DevExpress.XtraReports.UI.XRLabel trescDoSprostowania = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, dok.TrescPrzedKorekta, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), "lblTrescDOsprostowania", false, lblTrescOld.BottomF);
            string trescPoText = "Treść prawidłowa - POWINNO BYĆ:";
            DevExpress.XtraReports.UI.XRLabel lblTrescNew = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, trescPoText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "lblTrescPO", false, trescDoSprostowania.BottomF);
            DevExpress.XtraReports.UI.XRLabel trescPoSprostowania = Desktop2.Helpers.Printing.CreateLabel(this, oryginalnyPanel.Controls, dok.TrescPoKorekcie, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), "lblTrescPOsprostowania", false, lblTrescNew.BottomF);

            // podpis i pieczec
            DevExpress.XtraReports.UI.XRPanel PanelPodpis = Desktop2.Helpers.Printing.CreatePanel("podpis" + panelName, false, 10, this);
            PanelPodpis.CanGrow = true;
            PanelPodpis.TopF = trescPoSprostowania.BottomF + 30;
            string pouczeniePodpisText = "Podpis i pieczęć osoby upoważnionej do wystawiania noty";
            DevExpress.XtraReports.UI.XRLabel lblPodpis = Desktop2.Helpers.Printing.CreateLabel(this, PanelPodpis.Controls, pouczeniePodpisText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), "podpis");
            // The panel takes the caption's width and is shifted right so that its right edge
            // meets the right margin. For example, with a content width of 650 and a caption 300
            // wide, LeftF is 350. The top border then draws the signature line above the caption.
            PanelPodpis.WidthF = lblPodpis.WidthF;
            float controlWidth = this.PageWidth - this.Margins.Right - this.Margins.Left;
            PanelPodpis.LeftF = controlWidth - PanelPodpis.WidthF;
            AddControlToCollection(PanelPodpis, oryginalnyPanel.Controls);
            //top border of panel
            PanelPodpis.Borders = DevExpress.XtraPrinting.BorderSide.Top;

            // The outer panel spans the full content width, matching the rule and the instruction
            // panel.
            oryginalnyPanel.WidthF = this.PageWidth - this.Margins.Left - this.Margins.Right;
            //compute actual height
            oryginalnyPanel.HeightF = lblPodpis.BottomF;
            return oryginalnyPanel;
        }

        /// <summary>
        /// Emptying both bands first stops repeated builds, such as those started by
        /// ChangeReportSettings, from stacking old panels on top of new ones. The original is built
        /// before the copy because the copy's position depends on it.
        /// </summary>
        private void CreateDokument()
        {
            GroupHeader2.Controls.Clear();
            GroupHeader1.Controls.Clear();
            DevExpress.XtraReports.UI.XRPanel pnl = CreateNota(isOryginal: true, 0);
            GroupHeader2.Controls.Add(pnl);

            // The copy's top labels start at the original panel's bottom, measured inside the
            // copy's own panel.
            DevExpress.XtraReports.UI.XRPanel pnl1 = CreateNota(isOryginal: false, pnl.BottomF);

            GroupHeader1.Controls.Add(pnl1);
        }
        /// <summary>
        /// Looks up pnl's name through the report's FindControl and adds pnl to col only when
        /// nothing is found. It returns the bottom of whichever control ends up in the report, so
        /// when the name is already taken, the returned value belongs to the existing control and
        /// not to pnl.
        /// </summary>
        private float AddControlToCollection(DevExpress.XtraReports.UI.XRControl pnl, DevExpress.XtraReports.UI.XRControlCollection col)
        {
            DevExpress.XtraReports.UI.XRControl controlWithinReport = this.Report.FindControl(pnl.Name, true);
            if (controlWithinReport == null)
            {
                controlWithinReport = pnl;
                col.Add(controlWithinReport);
            }


            return controlWithinReport.BottomF;
        }


        /// <summary>
        /// Builds a fixed-height box of six stacked lines: title, name, address, NIP/REGON, phone
        /// and e-mail. The box is sized to half the content width minus 50, and a right-aligned box
        /// is moved against the right margin. Callers set TopF themselves after adding the box.
        /// </summary>
        private DevExpress.XtraReports.UI.XRPanel CreatePanelWithKotrahentData(string titleText, string name, string symbol, string adres, string nipRegon, string telefon, string adresEmail, Desktop2.Helpers.Printing.LabelPosition align, float YPosition, bool geerateCode = false, bool isOsobaFizyczna = false, FakturaData.Kotrahent ktr = null)
        {
            float controlHeight = 0;
            DevExpress.XtraReports.UI.XRPanel pnlSprzedawca = Desktop2.Helpers.Printing.CreatePanel(titleText, false, 10, this);
            pnlSprzedawca.CanGrow = false;
            // Each label starts at the previous label's bottom, and every label gets the same
            // value of 5, so the six lines form one column. The title text is appended to each
            // label name to keep the names of the two boxes apart.
            DevExpress.XtraReports.UI.XRLabel lbltitle = Desktop2.Helpers.Printing.CreateLabel(this, pnlSprzedawca.Controls, titleText, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8), ("sprzedawca" + titleText), multiline: false, 0, 5, positionFromLabel: true);
            DevExpress.XtraReports.UI.XRLabel lblsprzedawcaName = Desktop2.Helpers.Printing.CreateLabel(this, pnlSprzedawca.Controls, name, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), (("spName" + titleText)), multiline: false, lbltitle.BottomF, 5, positionFromLabel: true);
            DevExpress.XtraReports.UI.XRLabel lblsprzedawcaAdres = Desktop2.Helpers.Printing.CreateLabel(this, pnlSprzedawca.Controls, adres, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), (("spAdres" + titleText)), multiline: false, lblsprzedawcaName.BottomF, 5, positionFromLabel: true);

            DevExpress.XtraReports.UI.XRLabel lblsprzedawcaNIPRegon = Desktop2.Helpers.Printing.CreateLabel(this, pnlSprzedawca.Controls, nipRegon, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), (("spNIP" + titleText)), multiline: false, lblsprzedawcaAdres.BottomF, 5, positionFromLabel: true);
            DevExpress.XtraReports.UI.XRLabel lblsprzedawcaTelefon = Desktop2.Helpers.Printing.CreateLabel(this, pnlSprzedawca.Controls, telefon, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), (("spTel" + titleText)), multiline: false, lblsprzedawcaNIPRegon.BottomF, 5, positionFromLabel: true);
            DevExpress.XtraReports.UI.XRLabel lblsprzedawcaEmail = Desktop2.Helpers.Printing.CreateLabel(this, pnlSprzedawca.Controls, adresEmail, Desktop2.Helpers.Printing.LabelPosition.Left, new System.Drawing.Font("Tahoma", 8, System.Drawing.FontStyle.Bold), (("spMail" + titleText)), multiline: false, lblsprzedawcaTelefon.BottomF, 5, positionFromLabel: true);


            controlHeight = lblsprzedawcaEmail.BottomF;

            // The height runs from the title's top to the e-mail line's bottom. For example, a
            // title at 0 and an e-mail bottom at 90 give 90.
            pnlSprzedawca.HeightF = controlHeight - lbltitle.TopF;

            float labelmaxwidth = 0;

            // Removes the borders from every label inside the box.
            foreach (DevExpress.XtraReports.UI.XRControl ctrl in pnlSprzedawca.Controls)
            {
                ctrl.Borders = DevExpress.XtraPrinting.BorderSide.None;
                if (ctrl.WidthF > labelmaxwidth)
                {
                    labelmaxwidth = ctrl.WidthF;
                }
            }
            // For example, a content width of 650 gives (650 / 2) - 50 = 275, leaving a 100 gap
            // between the left and right boxes.
            pnlSprzedawca.WidthF = (this.PageWidth - this.Margins.Right - this.Margins.Left) / 2 - 50;
            pnlSprzedawca.HeightF = controlHeight - lbltitle.TopF;

            // For a right-aligned box 275 wide in a content width of 650, LeftF becomes 375. A
            // left-aligned box keeps the LeftF given by CreatePanel.
            if (align == Desktop2.Helpers.Printing.LabelPosition.Right)
            {
                //right align= place left of the panel to the right position
                float controlWidth = this.PageWidth - this.Margins.Right - this.Margins.Left;

                pnlSprzedawca.LeftF = controlWidth - pnlSprzedawca.WidthF;
            }
            return pnlSprzedawca;
        }


        /// <summary>
        /// Runs on every document creation, including the ones triggered by ChangeReportSettings,
        /// so the notes always reflect the current data and page layout.
        /// </summary>
        private void NotaKorygujacaMain_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CreateDokument();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer setup: a zero-height Detail band, the two group headers that CreateDokument
        /// fills, margins of 100 left and right and 12 top and bottom, the data source typed as
        /// NotaKorygujaca, and the BeforePrint hook that starts each build.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.GroupHeader1 = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource();
            this.GroupHeader2 = new DevExpress.XtraReports.UI.GroupHeaderBand();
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
            this.TopMargin.HeightF = 12.5F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 12.5F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // GroupHeader1
            // 
            this.GroupHeader1.HeightF = 0F;
            this.GroupHeader1.Name = "GroupHeader1";
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(FakturaData.NotaKorygujaca);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // GroupHeader2
            // 
            this.GroupHeader2.HeightF = 1.041667F;
            this.GroupHeader2.Level = 1;
            this.GroupHeader2.Name = "GroupHeader2";
            // 
            // NotaKorygujacaMain
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin,
            this.GroupHeader1,
            this.GroupHeader2});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSource1});
            this.DataSource = this.objectDataSource1;
            this.Margins = new DevExpress.Drawing.DXMargins(100, 100, 12, 12);
            this.Version = "14.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.NotaKorygujacaMain_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
