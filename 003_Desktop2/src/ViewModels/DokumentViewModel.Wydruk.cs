/*
 * Handles what happens to a document right after it is saved, and covers its printing, PDF export,
 * e-mail and line editing. AutoRozliczPoZapisie marks the remaining balance as paid when the
 * document type and payment form are both named in the settings lists. FiskalizujPoZapisie sends a
 * receipt to the shared fiscal printer. Both methods catch every exception and only log it. Save
 * and auto-save on close both go through SaveCore. Printing builds reports through
 * DokumentReportFactory and then runs optional follow-up prints. Line removal keeps the unit of
 * work, the entity's lines and the Pozycje grid collection in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.Windows;
using DevExpress.Xpf.Printing;
using System.Data;
using Microsoft.Win32;
using System.IO;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Preview;
using Desktop2.Common.Utils;
using Desktop2.Integrations.FiscalPrinter;
using Desktop2.Common.ViewModel;
using Desktop2.Reports;
using Desktop2.Views;
using Desktop2.Views.Common;
using Desktop2.Views.Printing;
using Desktop2.Common;
using FakturaData;
using Desktop2.ViewModels;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using Calculations = Desktop2.ViewModels.Calculations;
using Desktop2.Properties;

namespace Desktop2.ViewModels
{
    public partial class DokumentViewModel
    {
        /// <summary>
        /// Automatyczne rozliczenie nowo zapisanego dokumentu, gdy jego rodzaj i
        /// forma p\u0142atno\u015Bci s\u0105 na listach AutoRozl*. Przy w\u0142\u0105czonym
        /// komunikacie u\u017Cytkownik potwierdza rozliczenie. Rozliczenie:
        /// Zaplacono += Pozostalo, Pozostalo := 0, a brakuj\u0105ca data zap\u0142aty
        /// przyjmuje dat\u0119 wystawienia.
        /// </summary>
        private void AutoRozliczPoZapisie()
        {
            // Any exception, whether from the lookups, the dialog or SaveChanges, is logged
            // through App.LogStartup and swallowed, so the caller carries on as if nothing
            // happened.
            try
            {
                if (Entity == null) return;
                // A zero or negative balance means there is nothing left to settle.
                if (Entity.Pozostalo <= 0m) return;

                var typ = Entity.TypDokumentu;
                // The navigation property may not be loaded, so the type is looked up by ID. An ID
                // of 0 or less skips the lookup, leaves typ null and ends the method at the null
                // check below.
                if (typ == null && Entity.TypDokumentuID > 0)
                    typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);

                var forma = Entity.FormaPlatnosci;
                if (forma == null && Entity.FormaPlatnosciID.HasValue && Entity.FormaPlatnosciID.Value > 0)
                    forma = UnitOfWork.FormyPlatnosci.FirstOrDefault(x => x.FormaPlatnosciID == Entity.FormaPlatnosciID.Value);

                // Both the type and the payment form must be known, because the match below is by
                // their Name values.
                if (typ == null || forma == null) return;

                var rodzaje = Views.AutoRozliczanieOkno.RozdzielListe(Properties.Settings.Default.AutoRozlRodzaje);
                var platnosci = Views.AutoRozliczanieOkno.RozdzielListe(Properties.Settings.Default.AutoRozlPlatnosci);

                // The type name and the payment-form name must both be present in the lists that
                // RozdzielListe builds from the two settings. Either one missing leaves the
                // document untouched.
                if (!rodzaje.Contains(typ.Name) || !platnosci.Contains(forma.Name)) return;

                if (Properties.Settings.Default.AutoRozlKomunikat)
                {
                    // Any answer other than Yes leaves the balance unchanged.
                    if (MessageBoxService.ShowMessage(
                        Properties.Resources.DokumentExt_AutoRozliczeniePytanie,
                        Properties.Resources.DokumentExt_AutoRozliczenieTytul,
                        MessageButton.YesNo, MessageIcon.Question) != MessageResult.Yes) return;
                }

                // For example, Zaplacono 100.00 with Pozostalo 23.50 becomes Zaplacono 123.50 with
                // Pozostalo 0. A payment date that is already set is kept.
                Entity.Zaplacono = Entity.Zaplacono + Entity.Pozostalo;
                Entity.Pozostalo = 0m;
                if (!Entity.DataZaplaty.HasValue) Entity.DataZaplaty = Entity.DataWystawienia;
                // The change is saved right away through the view model's own UnitOfWork.
                UnitOfWork.SaveChanges();
                App.LogStartup("AutoRozliczPoZapisie: rozliczono dokument " + Entity.NumerDokumentu);
            }
            catch (Exception ex)
            {
                App.LogStartup("AutoRozliczPoZapisie: WYJATEK - " + ex.Message);
            }
        }

        /// <summary>
        /// Automatyczna fiskalizacja nowo zapisanego dokumentu. Paragon drukuje się tylko, gdy spełnione są JEDNOCZEŚNIE wszystkie warunki:
        /// - fiskalizacja dokumentów jest włączona w ustawieniach,
        /// - w ustawieniach skonfigurowano drukarkę fiskalną,
        /// - dokument ma typ „Paragon fiskalny” (FakturaData.TypyDokumentowEnum.ParagonFiskalny).
        /// Brak któregokolwiek z tych warunków wyłącza fiskalizację - dokument jest zapisywany bez wydruku paragonu.
        /// </summary>
        private void FiskalizujPoZapisie()
        {
            try
            {
                if (Entity == null) return;
                if (!Settings.Default.FiskalizacjaDokumentow) return; // warunek 1: fiskalizacja dokumentu nieaktywna
                if (Settings.Default.FiscalPrinterType == 0) return;  // warunek 2: nie skonfigurowano drukarki

                var typ = Entity.TypDokumentu;
                if (typ == null && Entity.TypDokumentuID > 0)
                    typ = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);
                // A type that cannot be resolved means no receipt is printed.
                if (typ == null) return;

                // warunek 3: paragon fiskalny TYLKO dla typu dokumentu ParagonFiskalny.
                if (typ.TypyDokumentowEnum != TypyDokumentowEnum.Paragon) return;

                // A null receipt is logged as a skip, and nothing is sent to the printer.
                var paragon = FiskalneParagony.ZDokumentu(Entity);
                if (paragon == null)
                {
                    FiskalLog.Zapisz("Dokument", "Fiskalizacja pominieta - dokument bez pozycji: " + Entity.NumerDokumentu);
                    return;
                }

                // The printer object comes from the shared FiscalPrinterManager instance. A
                // connection is opened only when it is not already connected, and it stays open
                // for later calls.
                var printer = FiscalPrinterManager.Instance.Current;
                if (!printer.IsConnected)
                {
                    string port = Settings.Default.FiscalPrinterPort;
                    // A baud rate of 0 or less in settings falls back to 9600. A setting of 19200
                    // is used as it is.
                    int baud = Settings.Default.FiscalPrinterBaudRate > 0 ? Settings.Default.FiscalPrinterBaudRate : 9600;
                    // If the connection fails, the failure is logged and shown as a warning, and
                    // the method returns without printing. The document itself stays saved.
                    if (!printer.Connect(port, baud))
                    {
                        FiskalLog.Wynik("Dokument", "Fiskalizacja " + Entity.NumerDokumentu, false, "brak polaczenia z drukarka");
                        MessageBoxService.ShowMessage(Resources.DokumentExt_FiskalizacjaBrakPolaczenia,
                            Resources.KonfDrukarkaFiskalna,
                            MessageButton.OK, MessageIcon.Warning);
                        return;
                    }
                }

                // The print result is logged either way. A failed print only warns the user and
                // does not undo the save.
                bool ok = printer.PrintReceipt(paragon);
                FiskalLog.Wynik("Dokument", "Fiskalizacja " + Entity.NumerDokumentu, ok);
                if (!ok)
                {
                    MessageBoxService.ShowMessage(Resources.DokumentExt_FiskalizacjaWydrukNiepowodzenie,
                        Resources.KonfDrukarkaFiskalna,
                        MessageButton.OK, MessageIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written both to the startup log and to the fiscal log as a failed
                // result.
                App.LogStartup("FiskalizujPoZapisie: WYJATEK - " + ex.Message);
                FiskalLog.Wynik("Dokument", "Fiskalizacja", false, ex.Message);
            }
        }

        public override void Save()
        {
            // Close runs only when SaveCore returns true and ZamknijPoZapisie is set.
            if (SaveCore())
            {
                if (Properties.Settings.Default.ZamknijPoZapisie)
                    Close();
            }
        }

        protected override bool TryClose()
        {
            // Auto-zapis przy zamykaniu.
            if (Settings.Default.AutoZapis && Entity != null && !HasValidationErrors() && NeedReset() && MoznaAutoZapisac())
                return SaveCore();

            return base.TryClose();
        }

        /// <summary>
        /// Order on destroy: release the number reservation, run the preview cleanup action if one
        /// is set, then run the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            // Zwalnia rezerwację numeru dokumentu.
            Desktop2.Common.Utils.NumeracjaRezerwacje.Zwolnij(Entity);
            ZadanieSprzataniaPodgladu?.Invoke();
            base.OnDestroy();
        }

        /// <summary>
        /// Decides whether auto-save on close may touch the document. With KSeF disabled it always
        /// returns true. Otherwise a document that already has a KSeF number, or whose status is
        /// still being processed, is left alone.
        /// </summary>
        private bool MoznaAutoZapisac()
        {
            if (!Integrations.KSeF.KSeFService.Instance.IsEnabled)
                return true;

            // Dokument wysłany już do KSeF (NumerKSeF ustawione) — nie ruszamy go
            // przy auto-zapisie przy zamykaniu
            if (!string.IsNullOrWhiteSpace(Entity.NumerKSeF))
                return false;

            // Stan przejściowy — dokument jest w trakcie przetwarzania w KSeF,
            // auto-zapis go nie rusza.
            if (Integrations.KSeF.KSeFStatusy.CzyPrzetwarzana(Entity.StatusKSeF))
                return false;

            return true;
        }

        public System.Windows.Input.ICommand WystawWZDlaDokumentuCommand
        {
            get
            {
                // The command is created on first access and cached in
                // _WystawWZDlaDokumentuCommand.
                if (_WystawWZDlaDokumentuCommand == null)
                    _WystawWZDlaDokumentuCommand = new DelegateCommand(WystawWZDlaDokumentu);
                return _WystawWZDlaDokumentuCommand;
            }
        }

        private void WystawWZDlaDokumentu()
        {
            // With the feature gate off, or a document that has no lines, nothing is created.
            if (!Helpers.FeatureGate.WystawDokDoFaktury) return;
            if (Entity == null || Entity.PozycjeDokumentu == null || !Entity.PozycjeDokumentu.Any())
                return;

            // Tworzy i od razu zapisuje dokument magazynowy z pozycjami bieżącego
            // dokumentu, a następnie otwiera go w nowym oknie.
            var uow = UnitOfWorkFactory.CreateUnitOfWork();
            // The warehouse document lives in a new unit of work from the factory, and only that
            // unit of work is saved below.
            var dokumentMag = uow.DokumentyMag.Create(true);
            dokumentMag.DataWystawienia = DateTime.Now;
            // A missing contractor ID falls back to 1, and a missing taxpayer ID falls back to 0.
            dokumentMag.KotrahentID = Entity.KotrahentID ?? 1;
            dokumentMag.PodatnikID = Entity.PodatnikID ?? 0;

            // The default target is WZ. When the source document belongs to the DokumentyZakupowe
            // category, the target becomes PZ instead, so a purchase document produces a PZ.
            TypyDokumentowEnum typDocelowy = TypyDokumentowEnum.WZ;
            if (Entity.TypDokumentu != null && Entity.TypDokumentu.KategoriaDokumentow != null && Entity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                typDocelowy = TypyDokumentowEnum.PZ;
            }

            // If no type with the target enum exists, the type and number fields stay unset and
            // the document is still saved.
            var targetType = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == typDocelowy).FirstOrDefault();
            if (targetType != null)
            {
                int miesiac = 0, rok = 0, numerint = 0;
                dokumentMag.TypDokumentuID = targetType.TypDokumentuID;
                // CalculateDokumentNumber fills rok, miesiac and numerint through ref. It uses the
                // source document's DataWystawienia, while the new document's own date is
                // DateTime.Now.
                dokumentMag.NumerDokumentu = Calculations.CalculateDokumentNumber(Entity.DataWystawienia, dokumentMag.TypDokumentuID, typDocelowy,
                    ref rok, ref miesiac, ref numerint);
                dokumentMag.NumerAsInt = numerint;
                dokumentMag.NumerMiesiaca = miesiac;
                dokumentMag.NumerRoku = rok;
                // Numeracje is loaded in full and filtered in memory. NumeracjaOD is moved past
                // the number just used, so 15 becomes 16, and it is saved by the same SaveChanges.
                var numeracja = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == dokumentMag.TypDokumentuID).FirstOrDefault();
                if (numeracja != null) numeracja.NumeracjaOD = numerint + 1;
            }

            // Both the source and the target warehouse take the document's MagazynID, or 0 when it
            // is missing.
            dokumentMag.MagazynZrodlowyID = Entity.MagazynID ?? 0;
            dokumentMag.MagazynDocelowyID = Entity.MagazynID ?? 0;
            // Each line copies only its quantity and product ID. Prices and other fields are not
            // carried over.
            foreach (var pozycja in Entity.PozycjeDokumentu)
            {
                var poz = uow.PozycjeDokumentuMag.Create(true);
                poz.Ilosc = pozycja.Ilosc;
                poz.TowarID = pozycja.TowarID;
                dokumentMag.PozycjeDokumentuMag.Add(poz);
            }
            uow.DokumentyMag.Add(dokumentMag);
            uow.SaveChanges();

            // Powiązanie dokumentu z zapisanym dokumentem magazynowym.
            Entity.DokumentMagID = dokumentMag.DokumentMagID;

            // The editor opens by the DokumentMagID that SaveChanges assigned. The link set on
            // Entity just above is not saved by this method.
            DocumentServices.DlaEdytora(this).ShowExistingEntityDocument<DokumentMag, int>(this, dokumentMag.DokumentMagID);
        }
        /// <summary>
        /// Builds one column per property found by TypeDescriptor. A Nullable&lt;T&gt; property
        /// gets a column of T, because DataColumn does not accept nullable types. An empty list
        /// gives a table with columns and no rows.
        /// </summary>
        private static System.Data.DataTable ConvertToDatatable<T>(List<T> data)
        {
            PropertyDescriptorCollection props =
                TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                if (prop.PropertyType.IsGenericType &&
                    prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    table.Columns.Add(prop.Name, prop.PropertyType.GetGenericArguments()[0]);
                else
                    table.Columns.Add(prop.Name, prop.PropertyType);
            }
            // One buffer array is reused for every row, which works because Rows.Add copies the
            // values into the new row.
            object[] values = new object[props.Count];
            foreach (T item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item);
                }
                table.Rows.Add(values);
            }
            return table;
        }
        public virtual void DrukujDokument()
        {
            // Gdy wlaczone - przed drukiem pojawia sie okno wyboru wydruku.
            if (!Settings.Default.DrukWyborDrukarki)
            {
                // Without the choice dialog, the document prints directly with no annotation and
                // no extra copies.
                WykonajDrukBezposredni(null, 0);
                return;
            }

            // The window gets a factory that builds the report for whatever annotation is chosen,
            // plus SendMail as a callback. Its owner is the active window, or the main window when
            // no window is active.
            var window = new WydrukWindow(true,
                adn => DokumentReportFactory.CreateZAdnotacja(Entity, Settings.Default.StylWydruku, adn),
                SendMail)
            {
                Owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? Application.Current?.MainWindow
            };
            // A cancelled or closed dialog prints nothing.
            if (window.ShowDialog() != true) return;

            // The preview path shows the print dialog for a report without annotation, and it
            // skips the transfer, carbon statement and close-after-print steps.
            if (window.Rezultat == WydrukWindow.Wynik.Podglad)
            {
                Preview.FakturaPreviewService.ShowPrintDialog(
                    DokumentReportFactory.Create(Entity, Settings.Default.StylWydruku));
                return;
            }

            WykonajDrukBezposredni(window.Adnotacja, window.DodatkoweKopieZAdnotacja);
        }

        private void WykonajDrukBezposredni(string? adnotacja, int dodatkoweKopie)
        {
            // The first print uses the chosen annotation, which is null when none was picked.
            bool drukOk = Preview.FakturaPreviewService.DrukujBezposrednio(
                DokumentReportFactory.CreateZAdnotacja(Entity, Settings.Default.StylWydruku, adnotacja));

            // Dodatkowe kopie zawsze z adnotacja "KOPIA".
            for (int i = 0; i < dodatkoweKopie && drukOk; i++)
            {
                Preview.FakturaPreviewService.DrukujBezposrednio(
                    DokumentReportFactory.CreateZAdnotacja(Entity, Settings.Default.StylWydruku, "KOPIA"));
            }

            // If the first print failed, no follow-up prints run and the window stays open.
            if (!drukOk) return;

            // Follow-ups run in this order: the transfer slip, then the carbon statement, then
            // closing the window.
            if (Settings.Default.DrukDodajPrzelew)
            {
                DrukujPrzelewDoDokumentu();
            }
            if (Settings.Default.DrukOswiadczenieWeglowe)
            {
                DrukujOswiadczenieWeglowe();
            }
            if (Settings.Default.ZamknijPoWydruku)
            {
                Close();
            }
        }

        /// <summary>
        /// Any failure in this print is silently ignored, with no log and no message.
        /// </summary>
        private void DrukujOswiadczenieWeglowe()
        {
            try
            {
                var report = new OswiadczenieWegloweReport(Entity);
                report.CreateDocument();
                PrintHelper.PrintDirect(report);
            }
            catch { }
        }

        private void DrukujPrzelewDoDokumentu()
        {
            try
            {
                var report = new PrzelewZwyklyReport();
                // The recipient of the transfer is the document's taxpayer, or the first taxpayer
                // in the database when the document has none.
                var podatnik = Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault();
                if (podatnik != null)
                {
                    report.NazwaOdbiorcy = podatnik.Name;
                    // Empty parts leave stray separators, which Trim removes. For example, Adress
                    // "Main 1" with an empty code and city gives "Main 1,  ", which trims to "Main
                    // 1".
                    report.AdresOdbiorcy = (podatnik.Adress + ", " + podatnik.Code + " " + podatnik.City).Trim(new char[] { ' ', ',' });
                }
                string konto = Entity.NumerKontaZFaktury();
                // A longer account string is split: its first 2 characters go to the symbol and
                // the rest to the number. A string of 2 characters or fewer goes whole into the
                // number.
                if (konto.Length > 2)
                {
                    report.SymbolRachunkuOdbiorcy = konto.Substring(0, 2);
                    report.NumerRachunkuOdbiorcy = konto.Substring(2);
                }
                else
                {
                    report.NumerRachunkuOdbiorcy = konto;
                }
                report.BankOdbiorcy = Entity.NazwaBankuZFaktury();
                // Each sender field uses the view model's company value when it is not blank, and
                // otherwise the contractor's matching field, chosen part by part.
                report.NazwaZleceniodawcy = !string.IsNullOrWhiteSpace(NazwaFirmy)
                    ? NazwaFirmy
                    : (Entity.Kotrahent != null ? Entity.Kotrahent.Name : string.Empty);
                report.AdresZleceniodawcy = ((!string.IsNullOrWhiteSpace(Adresfirmy)
                    ? Adresfirmy
                    : (Entity.Kotrahent != null ? Entity.Kotrahent.Adress : string.Empty)) + ", " +
                      (!string.IsNullOrWhiteSpace(KodFirmy)
                          ? KodFirmy
                          : (Entity.Kotrahent != null ? Entity.Kotrahent.Code : string.Empty)) + " " +
                      (!string.IsNullOrWhiteSpace(MiejscowoscFirmy)
                          ? MiejscowoscFirmy
                          : (Entity.Kotrahent != null ? Entity.Kotrahent.City : string.Empty))).Trim(new char[] { ' ', ',' });
                // The title is the type name, or "Dokument" when the type is missing, followed by
                // " nr: " and the document number.
                report.Tytulem = (Entity.TypDokumentu != null
                                     ? DokumentTypy.NazwaTypu(Entity.TypDokumentu.TypyDokumentowEnum)
                                     : "Dokument") +
                                 " nr: " + Entity.NumerDokumentu;
                // Negative amounts are clamped to zero. WartoscBrutto 100 with Zaplacono 30 gives
                // "70.00", while Zaplacono 120 gives "0.00". N2 formats with the current culture.
                report.Kwota = Math.Max(0m, Entity.WartoscBrutto - Entity.Zaplacono).ToString("N2");
                // Without a payment date, today's date is used.
                report.DataPrzelewu = Entity.DataZaplaty ?? DateTime.Today;
                report.CreateDocument();
                PrintHelper.PrintDirect(report);
            }
            catch { }
        }
        public virtual void UstawieniaWygladu()
        {
            // Sends the style-tab name as a string message with the token
            // "PokazKonfiguracjeWygladu".
            Messenger.Default.Send<string>(Desktop2.Properties.Resources.WygladTab_StyleDokumentu, "PokazKonfiguracjeWygladu");
        }
        public virtual void PodgladWydruku()
        {
            EnsureNavigationProperties();
            // The setting chooses between refreshing the embedded preview and opening a separate
            // preview window owned by the main window.
            if (Settings.Default.PodgladWewnatrzAplikacji)
                RefreshEmbeddedPreview(true);
            else
                FakturaPreviewService.Show(Application.Current.MainWindow, Entity, ResolvePreviewStyle());
        }
        public virtual void WyczyscDokument()
        {
            if (Entity == null) return;
            // Pyta przed porzuceniem niezapisanych zmian; dokument jest czyszczony
            // tylko po wyraznym potwierdzeniu (MessageResult.Yes).
            if (MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_KoszNiezapisaneZmiany, Resources.Dokument_DoKosza, MessageButton.YesNo) != MessageResult.Yes)
                return;
            // The category is stored in GlobalVar before Entity is replaced by a fresh one from
            // CreateEntity.
            if (Entity.TypDokumentu != null && Entity.TypDokumentu.KategoriaDokumentow != null)
                GlobalVar.KategoriaDok = Entity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum;
            // After the replacement, the contractor fields and the JPK procedures are synced from
            // the new entity, then bindings are refreshed and the preview is rebuilt.
            Entity = CreateEntity();
            SyncKotrahentFields();
            SyncProceduryJpkFromEntity();
            this.RaisePropertiesChanged();
            EnsureNavigationProperties();
            RefreshEmbeddedPreview(false);
        }
        public virtual void PreviewStyleChanged()
        {
            EnsureNavigationProperties();
            RefreshEmbeddedPreview(true);
        }

        protected void OnPreviewStyleIdChanged()
        {
            // While the suppression flag is set, style changes do not rebuild the preview.
            if (_suppressPreviewStyleChangedCallback)
                return;
            EnsureNavigationProperties();
            RefreshEmbeddedPreview(true);
        }
        public virtual void ExportToPDF()
        {
            // The report is built before the dialog opens. Cancelling the dialog simply discards
            // it.
            var report = DokumentReportFactory.Create(Entity, Settings.Default.StylWydruku);
            report.CreateDocument();
            var sd = new SaveFileDialog
            {
                Filter = "PDF (*.pdf)|*.pdf",
                InitialDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            if (sd.ShowDialog() == true)
            {
                report.ExportToPdf(sd.FileName);
            }
        }
        /// <summary>
        /// The service is resolved by the key "SendMail" on every access.
        /// </summary>
        protected IDialogService DialogServiceSendMail { get { return this.GetRequiredService<IDialogService>("SendMail"); } }
        protected SendMailViewModel SendMailViewModel { get; private set; }
        public virtual void SendMail()
        {
            // One SendMailViewModel is created and then reused. Subject, body and recipient are
            // overwritten on each call.
            if (SendMailViewModel == null)
                SendMailViewModel = new SendMailViewModel();

            var szablon = SzablonEmailService.PrzygotujDlaDokumentu(Entity);
            // Resource texts are used when there is no template or when a template field is null.
            SendMailViewModel.Temat = szablon?.Temat ?? Resources.DokumentView_DokumentZProgramuFakturaVat2016;
            SendMailViewModel.Tresc = szablon?.Tresc ?? Resources.DokumentView_WitamPrzesylamyDokumentZProgramuFakturaVat2015ProPozdrawiamy;

            SendMailViewModel.MailOdbiorcy = EmailService.AdresDlaDokumentu(Entity);

            var uic = new UICommand()
            {
                Caption = Desktop2.Views.Common.AkceleratorHelper.CaptionAkceptacji(Resources.Wyslij),
        
                Command = new DelegateCommand<CancelEventArgs>((x) =>
                {
                    // A failed Weryfikuj sets Cancel on the event args, so the dialog stays open
                    // for corrections.
                    if (!SendMailViewModel.Weryfikuj(SendMailViewModel, MessageBoxService, Resources.DokumentView_WysylanieDokumentowMailem))
                        if (x != null) x.Cancel = true;
                }, (x) => true),
                IsCancel = false, IsDefault = true
            };
            var uic1 = new UICommand()
            {
                Caption = Resources.Anuluj,
                IsCancel = true, IsDefault = false, Id = MessageBoxResult.Cancel
            };
            // The mail is sent only when the dialog returns the accept command, not cancel or a
            // closed window.
            if (DialogServiceSendMail.ShowDialog(new List<UICommand> { uic, uic1 },
                    Resources.DokumentView_WysylanieDokumentowMailem, SendMailViewModel) == uic)
            {
                SendMailDok();
            }
        }
        public async void SendMailDok()
        {
            // The PDF is rendered into memory and attached as "dokument.pdf", so no file is
            // written to disk.
            var report = DokumentReportFactory.Create(Entity, Settings.Default.StylWydruku);
            report.CreateDocument();
            byte[] pdf;
            using (var ms = new System.IO.MemoryStream())
            {
                report.ExportToPdf(ms);
                pdf = ms.ToArray();
            }

            string? blad = await EmailService.WyslijAsync(new WiadomoscEmail
            {
                Odbiorca = SendMailViewModel.MailOdbiorcy,
                Temat = SendMailViewModel.Temat,
                Tresc = SendMailViewModel.Tresc,
                Html = true,
                Zalaczniki =
                {
                    new ZalacznikEmail { Nazwa = "dokument.pdf", Dane = pdf, TypMime = "application/pdf" },
                },
            });
            // A non-null string from WyslijAsync is the error text. A success message appears only
            // when MailIsDefault is set.
            if (blad != null)
                MessageBoxServiceDokument.ShowMessage(blad, Resources.DokumentView_BladPolaczenia, MessageButton.OK, MessageIcon.Error);
            else if (Settings.Default.MailIsDefault)
                MessageBoxServiceDokument.ShowMessage(Resources.DokumentView_WiadomoscZostalaWyslanaPomyslnie, Resources.DokumentView_WiadomoscWyslana, MessageButton.OK, MessageIcon.Information);
        }

        public virtual void UsunPozycje()
        {
            if (SelectedPozycja != null)
            {
                // The line is removed from the unit of work (once it tracks the line), the
                // document's lines and the Pozycje collection so the grid and the saved lines match.
                if (UnitOfWork.PozycjeDokumentu.GetState(SelectedPozycja) != Common.DataModel.EntityState.Detached)
                    UnitOfWork.PozycjeDokumentu.Remove(SelectedPozycja);
                // After removal from the unit of work, the line is also removed from the entity's
                // lines and from the grid collection, and the change notifications follow.
                Entity.PozycjeDokumentu.Remove(SelectedPozycja);
                Pozycje.Remove(SelectedPozycja);
                this.RaisePropertiesChanged();
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        public bool CanUsunPozycje()
        {
            // Removing a line needs a selected line.
            return SelectedPozycja != null;
        }

        // Otwiera okno edycji zaznaczonej linii dokumentu.
        public virtual void EdytujPozycje()
        {
            if (SelectedPozycja != null)
            {
                NowaPozycja(true, null, true);
            }
        }

        public bool CanEdytujPozycje()
        {
            // Editing needs a selected line, the same rule as removal.
            return SelectedPozycja != null;
        }

        // Otwiera okno edycji istniejacej linii dokumentu (double-klik w gridzie).
        public virtual void Edit(PozycjaDokumentu? poz)
        {
            // A null line is ignored. Otherwise the line becomes the selection before the editor
            // opens, so EdytujPozycje sees it.
            if (poz == null) return;
            SelectedPozycja = poz;
            this.RaisePropertyChanged(x => x.SelectedPozycja);
            EdytujPozycje();
        }

        protected void OnSelectedPozycjaChanged()
        {
            // Changing SelectedPozycja recomputes both line-command states immediately.
            this.RaiseCanExecuteChanged(x => x.EdytujPozycje());
            this.RaiseCanExecuteChanged(x => x.UsunPozycje());
        }

        /// <summary>
        /// The service is resolved by the key "DialogServiceLista" on every access.
        /// </summary>
        protected IDialogService DialogServiceLista { get { return this.GetRequiredService<IDialogService>("DialogServiceLista"); } }
        protected TowarCollectionViewModel TowarCollectionViewModel { get; private set; }

    }
}
