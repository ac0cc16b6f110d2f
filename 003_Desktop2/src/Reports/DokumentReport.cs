/*
 * Builds the printed form of a Dokument and rebuilds every band's controls each time the report is
 * generated. BeforePrint empties the bands and then calls CreateDokument. CreateDokument takes the
 * Dokument from the ObjectDataSource, picks the number cultures, adds controls band by band from
 * top to bottom and then widens or grows each band so its controls fit the printable width.
 * Changes to margins or paper in the printing system are copied into the report, and the document
 * is generated again. The QR helpers build a payment, document, website or PayU text from the same
 * `dok`. The PayU path can call the payment service and save the new link to the database.
 */
using Desktop2.Helpers;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Desktop2.Reports
{
    public partial class DokumentReport : XtraReport
    {
        /// <summary>
        /// Reset to 0 by ClearDynamicControls on every rebuild, so a new pass does not start from
        /// the previous pass's values.
        /// </summary>
        private float DaneBottom, RazemBottom, RazemTop;
        private bool wystawcaResolved;
        private OdbiorcaDokumentu wystawcaSlownik;
        private bool? _tabelaBezVat;
        private string _wersjaJezykowaName;
        private bool _wersjaJezykowaResolved;
        private IContainer components;
        private DetailBand TabelaDetail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private GroupHeaderBand hdrNaglowkiTabeli;
        private GroupHeaderBand hdrTekstyNadTabela;
        private GroupHeaderBand hdrSprzedawcaNabywca;
        private GroupHeaderBand hdrNumeriLogo;
        private GroupFooterBand ftrRazemIWtym;
        private GroupFooterBand ftrDowolnyTekst;
        private GroupFooterBand ftrPodpisy;
        private PageFooterBand PageFooter;
        private ObjectDataSource objectDataSource1;
        public DevExpress.XtraReports.Parameters.Parameter StylWydruku;
        /// <summary>
        /// Set by CreateDokument from the data source; every QR payload builder reads it.
        /// </summary>
        public Dokument dok { get; set; }
        /// <summary>
        /// The currency's culture, or pl-PL when the currency has none, with digit grouping forced
        /// by ApplyFormatLiczbDruk.
        /// </summary>
        public CultureInfo CultInfo { get; set; }
        public Boolean CzyStylWlasny { get; set; }
        /// <summary>Kultura używana do formatowania cen pozycji.</summary>
        private CultureInfo CenaCultInfo { get; set; }
        /// <summary>Czy dokument jest dokumentem zakupu (wpływa na formatowanie cen).</summary>
        private static bool CzyDokumentZakupowyDlaCen(Dokument dokument)
        {
            // Any exception while reading the document type counts as not a purchase, so price
            // formatting uses the non-purchase culture.
            try
            {
                var t = dokument?.TypDokumentu?.TypyDokumentowEnum;
                return t.HasValue && DokumentTypy.CzyDokumentZakupu(t.Value);
            }
            catch { return false; }
        }
        public XRTableCell WartNettoColumn = new XRTableCell();
        public XRTableCell VATColumn = new XRTableCell();
        public XRTableCell kwotaVATColumn = new XRTableCell();
        public XRTableCell WartPrzedRabatemColumn = new XRTableCell();
        public XRTableCell WartBruttoColumn = new XRTableCell();
        public XRTableCell CenaNettoColumn = new XRTableCell();
        public bool isRabatColumn;
        private float wystawcaPieczatkaSkala = 1f;

        #region Konstruktor
        public DokumentReport()
        {
            InitializeComponent();
            // Stops the preview from asking for parameter values before the document is shown.
            RequestParameters = false;

            StylWydruku.Visible = false;
            // These handlers push page setup edits made in the preview back into the report's own
            // settings.
            PrintingSystem.AfterMarginsChange += PrintingSystem_AfterMarginsChange;
            PrintingSystem.PageSettingsChanged += PrintingSystem_PageSettingsChanged;

        }


        private void PrintingSystem_PageSettingsChanged(object sender, EventArgs e)
        {
            ChangeReportSettings(sender);
        }

        private void PrintingSystem_AfterMarginsChange(object sender, MarginsChangeEventArgs e)
        {
            ChangeReportSettings(sender);
        }
        private void ChangeReportSettings(object sender)
        {
            PrintingSystemBase ps = sender as PrintingSystemBase;
            // Margins and paper are copied before CreateDocument, so the rebuilt layout uses the
            // new printable width in GetPrintableWidth and the clamping.
            Margins.Top = ps.PageMargins.Top;
            Margins.Bottom = ps.PageMargins.Bottom;
            Margins.Left = ps.PageMargins.Left;
            Margins.Right = ps.PageMargins.Right;

            PaperKind = ps.PageSettings.PaperKind;
            PaperName = ps.PageSettings.PaperName;
            Landscape = ps.PageSettings.Landscape;

            // Regenerating the document raises BeforePrint again, so all dynamic controls are
            // recreated for the new page settings.
            CreateDocument();
        }

        /// <summary>
        /// Adds netto times the FunduszPromocji rate for each position that has a fund, then rounds
        /// half up to whole units. Example: netto 1000 with a rate of 0.0125 gives 12.5, which
        /// returns 13. A sum of 12.49 returns 12. Truncate works toward zero, so a negative sum
        /// such as -2.7 has a fraction of -0.7 and returns -2.
        /// </summary>
        private decimal ObliczFunduszPromocji(Dokument dok) {

            decimal sumaPozycje = 0;

            foreach (PozycjaDokumentu item in dok.PozycjeDokumentu)
            {
                if (item.FunduszPromocji != null)
                {
                    decimal wartoscNettoPozycji = item.WartoscNetto; // Wartość netto pozycji
                    decimal funduszPromocyjny = Convert.ToDecimal(item.FunduszPromocji.Wartosc);

                    decimal fundpromocjazawartoscpozcyji = wartoscNettoPozycji * funduszPromocyjny;
                    sumaPozycje = sumaPozycje + fundpromocjazawartoscpozcyji;

                }
            }
            // Zaokrąglenie w górę do pełnych złotych, jeśli część po przecinku jest równa 0,50 lub większa
            if (sumaPozycje - Math.Truncate(sumaPozycje) >= 0.5m)
            {
                return Math.Truncate(sumaPozycje) + 1;
            }
            else
            {
                return Math.Truncate(sumaPozycje);
            }
        }

        #endregion Konstruktor
        private void CreateDokument()
        {
            #region Watermark
            // The watermark is only set when the program is not licensed.
            if (!GlobalVar.IsLicensed)
            {
                this.Watermark.Text = "Wersja niezarejesterowana";
                this.Watermark.TextDirection = DevExpress.XtraPrinting.Drawing.DirectionMode.ForwardDiagonal;
                this.Watermark.Font = new DXFont(this.Watermark.Font.Name, 40);
                this.Watermark.ForeColor = System.Drawing.Color.DodgerBlue;
                this.Watermark.TextTransparency = 150;
                this.Watermark.ShowBehind = false;
            }
            #endregion Watermark

            // The ObjectDataSource must hold a Dokument. Anything else stops generation with an
            // exception instead of printing an empty form.
            var docSource = (DataSource as ObjectDataSource).DataSource;
            dok = docSource as Dokument;
            if (dok == null)
            {
                throw new InvalidOperationException("DokumentReport: DataSource nie zawiera obiektu Dokument.");
            }

            String wlgCultInfo = dok.Waluta?.CultureInfo;

            // A culture name that .NET does not know makes the CultureInfo constructor throw.
            CultInfo = !string.IsNullOrWhiteSpace(wlgCultInfo) ? new CultureInfo(wlgCultInfo) : new CultureInfo("pl-PL");

            // Kultura z wymuszonym grupowaniem cyfr.
            CultInfo = ApplyFormatLiczbDruk(CultInfo);

            // Kultura dla cen pozycji, zależna od tego, czy dokument jest zakupowy.
            CenaCultInfo = FormatLiczb.KulturaCeny(CultInfo, CzyDokumentZakupowyDlaCen(dok));

            // Controls are added in page order. AddControlToCollection returns the added control's
            // bottom edge, and that value is used for the Intrastat block below.
            AddControlToCollection(CreateNazwaiLogo(), hdrNumeriLogo.Controls);

            CreateSprzedawcaNabywca();

            AddControlToCollection(CreateTekstyNadTabela(), hdrTekstyNadTabela.Controls);
            AddControlToCollection(CreateNaglowkiTabeli(), hdrNaglowkiTabeli.Controls);
            AddControlToCollection(CreateMainTable(), TabelaDetail.Controls);
            AddControlToCollection(CreateRazemTable(), ftrRazemIWtym.Controls);

            float fY = AddControlToCollection(CreatePodsumowanieSlownie(), ftrRazemIWtym.Controls);

            // The Intrastat block is added only for FWDT documents, placed from the bottom of the
            // amount-in-words control.
            if (dok.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWDT)
            {
                CreateIntrastat(fY);
            }
            int styl = GetStyleNumber();

            // Styles 1 to 7 always print the remarks. Other styles print them when the isBrakUwag
            // setting is off or the document has remarks.
            if (styl >= 1 && styl <= 7)
            {
                AddControlToCollection(CreateUwagi(), ftrRazemIWtym.Controls);
            }
            else
            {
                if (Properties.Settings.Default.isBrakUwag == false || dok.Uwagi != null)
                {
                    AddControlToCollection(CreateUwagi(), ftrRazemIWtym.Controls);
                }
            }
            var stalyTekst = CreateStalyTekstControl();
            if (stalyTekst != null)
            {
                AddControlToCollection(stalyTekst, ftrDowolnyTekst.Controls);
            }
            AddControlToCollection(CreatePodpisy(), ftrPodpisy.Controls);
            // Same style number as GetStyleNumber; the factory's style decides whether the
            // transfer slip is added.
            if (StylWydrukuFactory.Get(Convert.ToInt16(Parameters[0].Value) + 1).ShowBloczekPrzelewu)
            {
                AddControlToCollection(CreateBloczekPrzelewu(), ftrPodpisy.Controls);
            }
            var ksefQrCode = CreateKSeFQrCode();
            if (ksefQrCode != null)
            {
                AddControlToCollection(ksefQrCode, ftrPodpisy.Controls);
            }

            // The envelope address takes the custom footer's place. The program footer is added in
            // every case.
            if (Properties.Settings.Default.DrukKopertaDL)
            {
                AddControlToCollection(CreateAdresKopertaDL(), PageFooter.Controls);
            }
            else
            {
                if (IsCustomFooterEnabled())
                {
                    AddControlToCollection(CreateDolnaStopka(), PageFooter.Controls);
                }
            }
            AddControlToCollection(CreateProgramFooter(), PageFooter.Controls);

            // Normalization runs only after all controls exist. The header is aligned to the table
            // after its band is normalized. FitBandHeightToTable runs after NormalizeBandLayout
            // and can shrink the column header band back to the table's exact bottom, dropping the
            // 2-unit gap.
            NormalizeBandLayout(hdrNumeriLogo);
            AlignHeaderToTableRightEdge();

            NormalizeBandLayout(hdrSprzedawcaNabywca);
            NormalizeBandLayout(hdrTekstyNadTabela);
            NormalizeBandLayout(hdrNaglowkiTabeli);
            FitBandHeightToTable(hdrNaglowkiTabeli);
            NormalizeBandLayout(TabelaDetail);
            NormalizeBandLayout(ftrRazemIWtym);
            NormalizeBandLayout(ftrDowolnyTekst);
            NormalizeBandLayout(ftrPodpisy);
            NormalizeBandLayout(PageFooter);
        }

        private void DokumentReport_BeforePrint(object sender, CancelEventArgs e)
        {
            // Clearing first keeps repeated generations, such as after a page settings change,
            // from stacking duplicate controls.
            ClearDynamicControls();
            CreateDokument();
            AdjustTablesSize();
        }

        private void ClearDynamicControls()
        {
            hdrNumeriLogo.Controls.Clear();
            hdrSprzedawcaNabywca.Controls.Clear();
            hdrTekstyNadTabela.Controls.Clear();
            hdrNaglowkiTabeli.Controls.Clear();
            TabelaDetail.Controls.Clear();
            ftrRazemIWtym.Controls.Clear();
            ftrDowolnyTekst.Controls.Clear();
            ftrPodpisy.Controls.Clear();
            PageFooter.Controls.Clear();
            DaneBottom = 0;
            RazemBottom = 0;
            RazemTop = 0;
        }

        private float GetPrintableWidth()
        {
            // The usable width between the left and right margins, in the report's units.
            return PageWidth - Margins.Left - Margins.Right;
        }

        private void ClampControlToPrintableArea(XRControl control, float printableWidth)
        {
            if (control == null) return;

            // Left is kept within 0 to width-1, and width is cut to what remains, never below 1.
            // Example: with a printable width of 700, left 650 and width 100, the width becomes
            // 50.
            if (control.LeftF < 0) control.LeftF = 0;
            if (control.LeftF > printableWidth - 1f) control.LeftF = Math.Max(0, printableWidth - 1f);

            float maxWidth = Math.Max(1f, printableWidth - control.LeftF);
            if (control.WidthF > maxWidth) control.WidthF = maxWidth;
        }

        private float GetControlsBottom(XRControlCollection controls)
        {
            float bottom = 0f;
            foreach (XRControl control in controls)
            {
                // Hidden controls do not count toward the bottom edge.
                if (control == null || !control.Visible) continue;
                if (control.BottomF > bottom) bottom = control.BottomF;
            }
            return bottom;
        }

        private void NormalizeBandLayout(Band band)
        {
            if (band == null) return;

            float printableWidth = GetPrintableWidth();

            foreach (XRControl control in band.Controls)
            {
                ClampControlToPrintableArea(control, printableWidth);

                // For panels, the children are clamped and their overlaps resolved before the
                // panel is measured. The panel then grows to its lowest child plus 2 and never
                // shrinks.
                if (control is XRPanel panel)
                {
                    ClampPanelChildWidths(panel);
                    ResolveVerticalOverlapsInPanel(panel);

                    float panelBottom = GetControlsBottom(panel.Controls);
                    if (panelBottom > 0)
                        panel.HeightF = Math.Max(panel.HeightF, panelBottom + 2f);
                }
            }

            float bottom = GetControlsBottom(band.Controls);
            // The band only grows here, to the lowest visible control plus 2. An empty band keeps
            // its height.
            if (bottom > 0)
                band.HeightF = Math.Max(band.HeightF, bottom + 2f);
        }

        private void FitBandHeightToTable(Band band)
        {
            if (band == null) return;
            float maxBottom = 0f;
            foreach (XRControl control in band.Controls)
            {
                // Only visible tables count. Unlike NormalizeBandLayout, this sets the height
                // exactly, so the band can also shrink.
                if (control is XRTable && control.Visible && control.BottomF > maxBottom)
                    maxBottom = control.BottomF;
            }
            if (maxBottom > 0)
                band.HeightF = maxBottom;
        }

        private float AddControlToCollection(DevExpress.XtraReports.UI.XRControl pnl, XRControlCollection col)
        {
            col.Add(pnl);
            return pnl.BottomF;
        }

        /// <summary>Numer stylu parametru StylWydruku powiększony o 1 (StylWydrukuFactory indeksuje od 1).</summary>
        private int GetStyleNumber()
        {
            // A parameter value of 0 gives style 1.
            return Convert.ToInt16(Parameters[0].Value) + 1;
        }

        private static bool IsCustomFooterEnabled()
        {
            // Either of the two custom-footer settings turns the footer on.
            return Properties.Settings.Default.isWlasnaStopka || Properties.Settings.Default.czyWlasnaStopka;
        }

        /// <summary>Zwraca kulturę z wymuszonym grupowaniem cyfr.</summary>
        private static CultureInfo ApplyFormatLiczbDruk(CultureInfo culture)
        {
            return Desktop2.Helpers.FormatLiczb.ZastosujGrupowanie(culture);
        }

        private bool ShouldShowPaymentQr()
        {
            // This check builds the full payload. For the PayU type it can call the payment
            // service and write to the database.
            return Properties.Settings.Default.isKodQR && !string.IsNullOrWhiteSpace(BuildQrPayload());
        }

        private string BuildQrPayload()
        {
            var payloadType = Properties.Settings.Default.WygladDokumentuKodQrTyp;
            // 0 builds the document summary, 2 the website and 3 the PayU link. Every other value,
            // including 1, builds the bank transfer text.
            switch (payloadType)
            {
                case 0:
                    return BuildDocumentQrPayload();
                case 2:
                    return BuildWebsiteQrPayload();
                case 3:
                    return BuildPayUPaymentLinkPayload();
                default:
                    return BuildBankTransferQrPayload();
            }
        }

        private string BuildDocumentQrPayload()
        {
            if (dok == null) return string.Empty;

            var numerDokumentu = string.IsNullOrWhiteSpace(dok.NumerDokumentu) ? string.Empty : dok.NumerDokumentu.Trim();
            // An unset DateTime leaves the date part empty.
            var dataWystawienia = dok.DataWystawienia != default(DateTime) ? dok.DataWystawienia.ToShortDateString() : string.Empty;
            var nipNabywcy = dok.NIPNabywcyZFaktury();
            // When brutto is not positive, the remaining amount is used instead. If both are 0 or
            // less, the amount part is left out.
            var wartoscBrutto = dok.WartoscBrutto > 0 ? dok.WartoscBrutto : dok.Pozostalo;
            var wartoscBruttoText = wartoscBrutto > 0 ? wartoscBrutto.ToString("0.00", CultInfo) : string.Empty;
            var parts = new[] { numerDokumentu, dataWystawienia, nipNabywcy, wartoscBruttoText };

            // Blank parts are dropped, not left as empty fields. Example: number "A/1", no date or
            // NIP, and brutto 123.4 in pl-PL give "A/1;123,40".
            return string.Join(";", parts.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        private string BuildWebsiteQrPayload()
        {
            var website = dok?.Podatnik?.WWW;
            if (string.IsNullOrWhiteSpace(website)) return string.Empty;

            website = website.Trim();
            if (!website.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                && !website.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                website = "https://" + website;
            }

            return website;
        }

        private string BuildPayUPaymentLinkPayload()
        {
            // A PayU link is only produced when the payment method's name contains "PayU", in any
            // letter case.
            if (dok?.FormaPlatnosci?.Name == null) return string.Empty;
            if (dok.FormaPlatnosci.Name.IndexOf("PayU", StringComparison.OrdinalIgnoreCase) < 0) return string.Empty;

            // 1) Jeśli link już jest zapisany w polach dokumentu, użyj go
            var existing = new[] { dok.DodatkowyTekst, dok.Opis, dok.Uwagi };
            // The first URL found in DodatkowyTekst, then Opis, then Uwagi is reused. A link saved
            // by an earlier generation is therefore printed again without calling the service.
            foreach (var item in existing)
            {
                var url = ExtractFirstUrl(item);
                if (!string.IsNullOrWhiteSpace(url)) return url;
            }

            // 2) Wygeneruj link bezpośrednio z danych dokumentu
            var generated = TryGeneratePayULink();
            if (!string.IsNullOrWhiteSpace(generated)) return generated;

            return string.Empty;
        }

        private string TryGeneratePayULink()
        {
            try
            {
                var payuService = new PayUService();
                // Without service configuration, no link is made and no QR code is printed for
                // this type.
                if (!payuService.IsConfigured) return string.Empty;

                // The remaining amount is preferred over brutto, the reverse of the document
                // summary payload.
                var amount = dok.Pozostalo > 0 ? dok.Pozostalo : dok.WartoscBrutto;
                if (amount <= 0) return string.Empty;

                var currency = string.IsNullOrWhiteSpace(dok.Waluta?.Name) ? "PLN" : dok.Waluta.Name.Trim();
                var description = ((dok.TypDokumentu?.Name ?? string.Empty) + " " + dok.NumerDokumentu).Trim();
                // Each call uses a new transaction id, so every generation that reaches this line
                // asks the service for a new link.
                var txnId = Guid.NewGuid().ToString("N");

                // The report thread waits until the asynchronous call finishes. Running it through
                // Task.Run keeps the continuation off the caller's synchronization context.
                var link = System.Threading.Tasks.Task.Run(() =>
                    payuService.CreatePaymentLinkAsync(description, amount, currency, txnId)
                ).GetAwaiter().GetResult();

                if (string.IsNullOrWhiteSpace(link)) return string.Empty;

                // Zapisz wygenerowany link do dokumentu żeby kolejne wydruki go od razu wzięły
                try
                {
                    if (dok != null)
                    {
                        // The link and transaction id are written to the in-memory document and to
                        // the stored row found by DokumentID. A failure while saving is ignored,
                        // so the link is still returned and printed.
                        dok.DodatkowyTekst = link;
                        dok.Opis = "ID Transakcji PayU: " + txnId;
                        using var db = new FakturaDBContext();
                        var d = db.Dokumenty.Find(dok.DokumentID);
                        if (d != null)
                        {
                            d.DodatkowyTekst = link;
                            d.Opis = "ID Transakcji PayU: " + txnId;
                            db.SaveChanges();
                        }
                    }
                }
                catch { }

                return link;
            }
            catch
            {
                // Any failure while making the link gives an empty payload, which hides the QR
                // code.
                return string.Empty;
            }
        }

        private string BuildBankTransferQrPayload()
        {
            // The account is turned into an NRB. Anything other than 26 characters ends the bank
            // payload with no text.
            var nrbPl = KontoBankoweFormat.NrbDoKSeF(FakturaData.KontoSnapshotExtensions.NumerKontaZFaktury(dok));
            // Numer rachunku w formacie NRB (26 cyfr)
            if (nrbPl.Length != 26) return string.Empty;
            // The remaining amount is preferred over brutto. If it is 0 or less, or the document
            // is missing, no payload is built.
            var kwota = dok?.Pozostalo > 0 ? dok.Pozostalo : dok?.WartoscBrutto ?? 0m;
            if (kwota <= 0) return string.Empty;
            var waluta = string.IsNullOrWhiteSpace(dok?.Waluta?.Name) ? "PLN" : dok.Waluta.Name.Trim();
            // The recipient is cut to 20 characters and falls back to NazwaPlatnika. Without
            // either, no payload is built.
            var odbiorca = TrimQrField(dok?.Podatnik?.Name, 20);
            if (string.IsNullOrWhiteSpace(odbiorca)) odbiorca = TrimQrField(dok?.NazwaPlatnika, 20);
            if (string.IsNullOrWhiteSpace(odbiorca)) return string.Empty;
            var tytul = TrimQrField(($"{dok?.TypDokumentu?.Name} {dok?.NumerDokumentu}").Trim(), 140);
            // The amount goes into minor units, zero-padded to at least six digits. Example:
            // 123.45 becomes "012345". 1234567.89 becomes "123456789" and is not cut.
            var kwotaMinor = ((long)Math.Round(kwota * 100m, MidpointRounding.AwayFromZero)).ToString("000000");

            // Fields are joined with "|" in a fixed order: currency, "001", PL plus the NRB,
            // amount, recipient, title, and two empty fields.
            return string.Join("|", new[]
            {
                waluta,
                "001",
                "PL" + nrbPl,
                kwotaMinor,
                odbiorca,
                tytul,
                string.Empty,
                string.Empty
            });
        }

        private static string TrimQrField(string value, int maxLength)
        {
            if (string.IsNullOrWhiteSpace(value)) return string.Empty;
            // Line breaks become spaces so the field stays on one line, then the text is trimmed
            // and cut to maxLength.
            var normalized = value.Replace("\r", " ").Replace("\n", " ").Trim();
            return normalized.Length <= maxLength ? normalized : normalized.Substring(0, maxLength);
        }

        private static string ExtractFirstUrl(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return string.Empty;

            var normalized = text.Replace("\r", " ").Replace("\n", " ");
            // Matches http or https up to the first whitespace. Trailing '.', ',', ';', ')' and
            // ']' are stripped in any count, so a match ending in ")." loses both characters.
            var match = Regex.Match(normalized, @"https?://\S+", RegexOptions.IgnoreCase);
            if (!match.Success) return string.Empty;

            return match.Value.Trim().TrimEnd('.', ',', ';', ')', ']');
        }

        private XRBarCode CreatePaymentQrCode(string payload)
        {
            // A fixed 70 by 70 square with no padding. AutoModule sizes the modules to fill it.
            var qr = new XRBarCode
            {
                AutoModule = true,
                ShowText = false,
                Text = payload,
                WidthF = 70,
                HeightF = 70,
                Padding = new PaddingInfo(0, 0, 0, 0, 96)
            };
            // Byte mode with error correction Q and an automatic version, so the payload length
            // decides the symbol size.
            qr.Symbology = new DevExpress.XtraPrinting.BarCode.QRCodeGenerator
            {
                CompactionMode = DevExpress.XtraPrinting.BarCode.QRCodeCompactionMode.Byte,
                ErrorCorrectionLevel = DevExpress.XtraPrinting.BarCode.QRCodeErrorCorrectionLevel.Q,
                Version = DevExpress.XtraPrinting.BarCode.QRCodeVersion.AutoVersion
            };
            return qr;
        }
    }
}
