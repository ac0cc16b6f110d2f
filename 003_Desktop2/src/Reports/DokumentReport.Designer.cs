using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using FakturaData;
using global::Desktop2.Helpers;

namespace Desktop2.Reports
{
    partial class DokumentReport
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraReports.Parameters.StaticListLookUpSettings staticListLookUpSettings1 = new DevExpress.XtraReports.Parameters.StaticListLookUpSettings();
            this.TabelaDetail = new DevExpress.XtraReports.UI.DetailBand();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.hdrNaglowkiTabeli = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.hdrTekstyNadTabela = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.hdrSprzedawcaNabywca = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.hdrNumeriLogo = new DevExpress.XtraReports.UI.GroupHeaderBand();
            this.ftrRazemIWtym = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.ftrDowolnyTekst = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.ftrPodpisy = new DevExpress.XtraReports.UI.GroupFooterBand();
            this.PageFooter = new DevExpress.XtraReports.UI.PageFooterBand();
            this.objectDataSource1 = new DevExpress.DataAccess.ObjectBinding.ObjectDataSource(this.components);
            this.StylWydruku = new DevExpress.XtraReports.Parameters.Parameter();
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // TabelaDetail
            // 
            this.TabelaDetail.HeightF = 0F;
            this.TabelaDetail.Name = "TabelaDetail";
            this.TabelaDetail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TabelaDetail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // TopMargin
            // 
            this.TopMargin.HeightF = 11.45833F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.HeightF = 14.58333F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // hdrNaglowkiTabeli
            // 
            this.hdrNaglowkiTabeli.HeightF = 0F;
            this.hdrNaglowkiTabeli.Name = "hdrNaglowkiTabeli";
            // 
            // hdrTekstyNadTabela
            // 
            this.hdrTekstyNadTabela.HeightF = 0F;
            this.hdrTekstyNadTabela.Level = 1;
            this.hdrTekstyNadTabela.Name = "hdrTekstyNadTabela";
            // 
            // hdrSprzedawcaNabywca
            // 
            this.hdrSprzedawcaNabywca.HeightF = 0F;
            this.hdrSprzedawcaNabywca.Level = 2;
            this.hdrSprzedawcaNabywca.Name = "hdrSprzedawcaNabywca";
            // 
            // hdrNumeriLogo
            // 
            this.hdrNumeriLogo.HeightF = 0F;
            this.hdrNumeriLogo.Level = 3;
            this.hdrNumeriLogo.Name = "hdrNumeriLogo";
            // 
            // ftrRazemIWtym
            // 
            this.ftrRazemIWtym.HeightF = 0F;
            this.ftrRazemIWtym.KeepTogether = true;
            this.ftrRazemIWtym.Name = "ftrRazemIWtym";
            // 
            // ftrDowolnyTekst
            // 
            this.ftrDowolnyTekst.HeightF = 0F;
            this.ftrDowolnyTekst.Level = 1;
            this.ftrDowolnyTekst.Name = "ftrDowolnyTekst";
            // 
            // ftrPodpisy
            // 
            this.ftrPodpisy.HeightF = 0F;
            this.ftrPodpisy.Level = 2;
            this.ftrPodpisy.Name = "ftrPodpisy";
            // 
            // PageFooter
            // 
            this.PageFooter.HeightF = 8.333333F;
            this.PageFooter.Name = "PageFooter";
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(FakturaData.Dokument);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // StylWydruku
            // 
            this.StylWydruku.Description = "Styl Wydruku";
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(0)), "Styl 1"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(1)), "Styl 2"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(2)), "Styl 3"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(3)), "Styl 4"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(4)), "Styl 5"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(5)), "Styl 6"));
            staticListLookUpSettings1.LookUpValues.Add(new DevExpress.XtraReports.Parameters.LookUpValue(((short)(6)), "Styl 7"));
            this.StylWydruku.LookUpSettings = staticListLookUpSettings1;
            this.StylWydruku.Name = "StylWydruku";
            this.StylWydruku.Type = typeof(short);
            this.StylWydruku.ValueInfo = "0";
            // 
            // DokumentReport
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.TabelaDetail,
            this.TopMargin,
            this.BottomMargin,
            this.hdrNaglowkiTabeli,
            this.hdrTekstyNadTabela,
            this.hdrSprzedawcaNabywca,
            this.hdrNumeriLogo,
            this.ftrRazemIWtym,
            this.ftrDowolnyTekst,
            this.ftrPodpisy,
            this.PageFooter});
            this.ComponentStorage.AddRange(new System.ComponentModel.IComponent[] {
            this.objectDataSource1});
            this.DataSource = this.objectDataSource1;
            this.Margins = new System.Drawing.Printing.Margins(14, 15, 11, 15);
            this.Parameters.AddRange(new DevExpress.XtraReports.Parameters.Parameter[] {
            this.StylWydruku});
            this.RequestParameters = true;
            this.Version = "15.2";
            this.BeforePrint += new DevExpress.XtraReports.UI.BeforePrintEventHandler(this.DokumentReport_BeforePrint);
            ((System.ComponentModel.ISupportInitialize)(this.objectDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        private Dictionary<string, float> GetColumnWidthMapFromVb6Geometry()
        {
            var colWidths = new Dictionary<string, float>();
            var isRachunekLike = IsRachunekLike() || IsPodatnikZwolniony();
            var isMarzaLike = IsMarza() || IsKorektaMarzy();
            var showPkwiuColumn = ShouldShowPkwiuColumn();
            var mainPriceTag = GetMainPriceTag();
            var mainGrossTag = GetMainGrossTag();
            var tableBounds = GetTableBoundsByStyle();
            float availableTableWidth = tableBounds.Item2 - tableBounds.Item1;

            if (isRachunekLike || isMarzaLike)
            {
                colWidths["Lp."] = NormalizeX(450f);
                colWidths["Jm."] = NormalizeX(this.GetJmWidthTwipsByStyle());
                colWidths["Ilość"] = NormalizeX(620f);

                if (isRabatColumn)
                {
                    colWidths["Rabat %"] = NormalizeX(800f);
                    colWidths[mainPriceTag] = NormalizeX(840f);
                    colWidths[mainGrossTag] = NormalizeX(950f);
                }
                else
                {
                    colWidths[mainPriceTag] = NormalizeX(1290f);
                    colWidths[mainGrossTag] = NormalizeX(1300f);
                }

                float fixedWidth = colWidths["Lp."]
                    + colWidths["Jm."]
                    + colWidths["Ilość"]
                    + colWidths[mainPriceTag]
                    + colWidths[mainGrossTag];

                if (isRabatColumn)
                {
                    fixedWidth += colWidths["Rabat %"];
                }

                colWidths["Nazwa towaru lub usługi"] = Math.Max(1f, availableTableWidth - fixedWidth);

                if (isMarzaLike)
                {
                    colWidths["Cena brutto"] = colWidths[mainPriceTag];
                }
            }
            else if (isRabatColumn)
            {
                colWidths["Lp."] = NormalizeX(450f);
                if (showPkwiuColumn)
                {
                    colWidths["pkwiu"] = NormalizeX(940f);
                }
                colWidths["Jm."] = NormalizeX(this.GetJmWidthTwipsByStyle());
                colWidths["Ilość"] = NormalizeX(620f);
                colWidths["Rabat %"] = NormalizeX(1130f);
                colWidths[mainPriceTag] = NormalizeX(840f);
                colWidths["Wartość Netto"] = NormalizeX(990f);
                colWidths["VAT"] = NormalizeX(480f);
                colWidths["Kwota VAT"] = NormalizeX(950f);
                colWidths["Wartość Brutto"] = NormalizeX(1000f);

                float fixedWidth = colWidths["Lp."]
                    + colWidths["Jm."]
                    + colWidths["Ilość"]
                    + colWidths["Rabat %"]
                    + colWidths[mainPriceTag]
                    + colWidths["Wartość Netto"]
                    + colWidths["VAT"]
                    + colWidths["Kwota VAT"]
                    + colWidths["Wartość Brutto"];
                if (showPkwiuColumn)
                {
                    fixedWidth += colWidths["pkwiu"];
                }

                colWidths["Nazwa towaru lub usługi"] = Math.Max(1f, availableTableWidth - fixedWidth);
            }
            else
            {
                colWidths["Lp."] = NormalizeX(450f);
                if (showPkwiuColumn)
                {
                    colWidths["pkwiu"] = NormalizeX(940f);
                }
                colWidths["Jm."] = NormalizeX(this.GetJmWidthTwipsByStyle());
                colWidths["Ilość"] = NormalizeX(620f);
                colWidths[mainPriceTag] = NormalizeX(1290f);
                colWidths["Wartość Netto"] = NormalizeX(1300f);
                colWidths["VAT"] = NormalizeX(480f);
                colWidths["Kwota VAT"] = NormalizeX(1030f);
                colWidths["Wartość Brutto"] = NormalizeX(1290f);

                float fixedWidth = colWidths["Lp."]
                    + colWidths["Jm."]
                    + colWidths["Ilość"]
                    + colWidths[mainPriceTag]
                    + colWidths["Wartość Netto"]
                    + colWidths["VAT"]
                    + colWidths["Kwota VAT"]
                    + colWidths["Wartość Brutto"];
                if (showPkwiuColumn)
                {
                    fixedWidth += colWidths["pkwiu"];
                }

                colWidths["Nazwa towaru lub usługi"] = Math.Max(1f, availableTableWidth - fixedWidth);
            }

            if (Desktop2.Properties.Settings.Default.DrukBezJmIlosc)
            {
                colWidths["Nazwa towaru lub usługi"] += colWidths["Jm."] + colWidths["Ilość"];
                colWidths.Remove("Jm.");
                colWidths.Remove("Ilość");
            }

            var cfg = DokumentTypy.GetKolumnyPozycjiConfig(dok.TypDokumentu.TypyDokumentowEnum);

            if (!cfg.ShowJm && colWidths.ContainsKey("Jm."))
            {
                colWidths["Nazwa towaru lub usługi"] += colWidths["Jm."];
                colWidths.Remove("Jm.");
            }
            if (!cfg.ShowKwotaVat && colWidths.ContainsKey("Kwota VAT"))
            {
                colWidths["Nazwa towaru lub usługi"] += colWidths["Kwota VAT"];
                colWidths.Remove("Kwota VAT");
            }
            if (cfg.ShowWartoscPrzedRabatem && !isRachunekLike && !isMarzaLike)
            {
                colWidths["Wartość przed rabatem"] = NormalizeX(1150f); 
                colWidths["Nazwa towaru lub usługi"] = Math.Max(1f, colWidths["Nazwa towaru lub usługi"] - colWidths["Wartość przed rabatem"]);
            }

            return colWidths;
        }

        private bool MaPozycjeZRabatem()
        {
            foreach (PozycjaDokumentu poz in dok.PozycjeDokumentu)
            {
                if (poz.Rabat > 0)
                    return true;
            }

            return false;
        }

        private string GetWersjaJezykowaName()
        {
            if (_wersjaJezykowaResolved)
                return _wersjaJezykowaName;

            _wersjaJezykowaResolved = true;

            if (dok.WersjaJezykowa != null)
            {
                _wersjaJezykowaName = dok.WersjaJezykowa.Name;
                return _wersjaJezykowaName;
            }

            if (!dok.WersjaJezykowaID.HasValue)
                return _wersjaJezykowaName;

            if (dok.WersjaJezykowaID.Value <= 0)
                return _wersjaJezykowaName;

            using (FakturaDBContext context = new FakturaDBContext())
            {
                WersjaJezykowa wersjaJezykowa = context.WersjeJezykowe
                    .FirstOrDefault(x => x.WersjaJezykowaID == dok.WersjaJezykowaID.Value);

                if (wersjaJezykowa != null)
                    _wersjaJezykowaName = wersjaJezykowa.Name;
            }

            return _wersjaJezykowaName;
        }

        private string GetLocalizedString(string identyfikator)
        {
            string wersjaJezykowa = GetWersjaJezykowaName();
            return LokalizowaneTeksty.Przetlumacz(identyfikator, wersjaJezykowa);
        }

        private XRPanel CreateBloczekPrzelewu()
        {
            const float gap = 8f;
            float pw = PageWidth - Margins.Left - Margins.Right;
            float hw = pw * 0.31666666f;
            float ustawienieRightX = pw - hw - gap;

            Color red = Color.FromArgb(200, 0, 0);
            Font fB = new Font("Tahoma", 8f, FontStyle.Bold);
            Font fR = new Font("Tahoma", 8f, FontStyle.Regular);

            var wrapper = new XRPanel
            {
                Name = "BloczekPrzelewu",
            };

            (float diffYSig, float wystawil) sigSetings = GetSignatureVerticalMetricsByStyle();

            float podpisyBottom = this.GetSignatureTableTopByStyle() + sigSetings.diffYSig;
            wrapper.TopF = podpisyBottom + NormalizeY(1800f);

            wrapper.WidthF = pw;
            wrapper.BorderColor = red;
            wrapper.BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Dash;
            wrapper.Borders = DevExpress.XtraPrinting.BorderSide.None;

            // lewy bloczek
            var p1 = CreateBloczekPanel("BloczekLewy", 0, hw, red);
            p1.HeightF = AddBloczekRows(p1, hw, red, fB, fR,
                "Odcinek dla przyjmującego wpłatę",
                dok.Podatnik?.Name ?? "",
                dok.KontoTekstZFaktury(),
                dok.WartoscBrutto.ToString("N2", CultInfo),
                null) + 3f;
            wrapper.Controls.Add(p1);

            // prawy bloczek
            var p2 = CreateBloczekPanel("BloczekPrawy", hw + gap, ustawienieRightX, red);
            p2.HeightF = AddBloczekRows(p2, ustawienieRightX, red, fB, fR,
                "Polecenie przelewu / wpłata gotówkowa",
                dok.Podatnik?.Name ?? "",
                dok.KontoTekstZFaktury(),
                dok.WartoscBrutto.ToString("N2", CultInfo),
                "Faktura nr " + dok.NumerDokumentu) + 3f;
            wrapper.Controls.Add(p2);
            
            wrapper.HeightF = Math.Max(p1.HeightF, p2.HeightF) + 4f;
            
            wrapper.BeforePrint += BloczekPrzelewu_BeforePrint;

            return wrapper;
        }

        private void BloczekPrzelewu_BeforePrint(object sender, CancelEventArgs e)
        {
            if (!(sender is XRPanel blok))
                return;

            var podpisyWrapper = ftrPodpisy.Controls["PodpisyWrapper"] ?? ftrPodpisy.Controls["Podpisy"];
            float podpisyBottom = podpisyWrapper != null ? podpisyWrapper.BottomF : 0f;
            if (podpisyBottom <= 0f)
            {
                podpisyBottom = GetSignatureTableTopByStyle() + NormalizeY(900f);
            }

            blok.TopF = podpisyBottom + NormalizeY(120f);
            UpdatePodpisyBandHeight(blok.BottomF + 2f);
        }

        private XRPanel CreateBloczekPanel(
       string name,
       float x,
       float w,
       Color borderColor)
        {
            return new XRPanel
            {
                Name = name,
                LocationF = new PointF(x, 0f),
                WidthF = w,
                Borders = DevExpress.XtraPrinting.BorderSide.All,
                BorderColor = borderColor,
                BorderDashStyle = DevExpress.XtraPrinting.BorderDashStyle.Dash
            };
        }

        private float AddBloczekRows(XRPanel parent, float hw, Color red, Font fB, Font fR,
            string header, string ktoNazwa, string nrKonta,
            string kwota, string tytul)
        {
            void bdy(string text, Font f, float x, float yy, float w, float h, bool isRed = false, bool bot = false)
            {
                var l = new XRLabel();
                l.Text = text;
                l.Font = f;
                if (isRed) l.ForeColor = red;
                l.LocationF = new PointF(x, yy);
                l.WidthF = w; l.HeightF = h;
                l.Borders = bot ? DevExpress.XtraPrinting.BorderSide.Bottom : DevExpress.XtraPrinting.BorderSide.None;
                if (bot) l.BorderColor = red;
                l.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                parent.Controls.Add(l);
            }

            float yy = 3f;
            bdy(header, fB, 3f, yy, hw - 6f, 14f, isRed: true);
            yy += 16f;
            bdy("Odbiorca:", fB, 3f, yy, hw - 6f, 11f, isRed: true);
            yy += 12f;
            bdy(ktoNazwa, fR, 3f, yy, hw - 6f, 16f, bot: true);
            yy += 18f;
            bdy("Nr rachunku:", fB, 3f, yy, hw - 6f, 11f, isRed: true);
            yy += 12f;
            bdy(nrKonta, fR, 3f, yy, hw - 6f, 14f, bot: true);
            yy += 16f;

            if (tytul != null)
            {
                bdy("Tytułem:", fB, 3f, yy, hw * 0.6f, 11f, isRed: true);
                bdy("Kwota PLN:", fB, hw * 0.6f + 3f, yy, hw * 0.4f - 6f, 11f, isRed: true);
                yy += 12f;
                bdy(tytul, fR, 3f, yy, hw * 0.6f - 3f, 14f, bot: true);
                var k = new XRLabel();
                k.Text = kwota;
                k.Font = fB;
                k.LocationF = new PointF(hw * 0.6f + 3f, yy);
                k.WidthF = hw * 0.4f - 9f;
                k.HeightF = 14f;
                k.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
                k.BorderColor = red;
                k.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                parent.Controls.Add(k);
                yy += 16f;
            }
            else
            {
                bdy("Kwota PLN:", fB, 3f, yy, hw / 2f, 11f, isRed: true);
                var k = new XRLabel();
                k.Text = kwota;
                k.Font = fB;
                k.LocationF = new PointF(hw / 2f, yy);
                k.WidthF = hw / 2f - 6f;
                k.HeightF = 14f;
                k.Borders = DevExpress.XtraPrinting.BorderSide.Bottom;
                k.BorderColor = red;
                k.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                parent.Controls.Add(k);
                yy += 16f;
            }

            return yy;
        }
    }
}
