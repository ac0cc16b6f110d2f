/*
 * Adds commands to the document grid's view model: printing an authorization form, restoring
 * archived KSeF XML files and importing them again, resetting purchase reimport state, starting
 * KSeF synchronisation, creating a warehouse (WZ/PZ) or cash (KP/KW) document from the selected
 * invoice, emailing the selected document as a PDF, and printing it. Each command is built on
 * first access and cached in a backing field. The KSeF actions read the first Podatnik from a
 * fresh unit of work and pass its NIP to the KSeF services only when FeatureGate.ProfileFirm is
 * on, and pass null otherwise. Results and errors reach the user through MessageBoxService message
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Common.ViewModel;
using RestSharp;
using Desktop2.Views.Common;
using Desktop2.ViewModels;
using FakturaData;
using Desktop2.Reports;

using Desktop2.Helpers;

namespace Desktop2.ViewModels {
    public partial class DokumentCollectionViewModel : CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork> {

        /// <summary>
        /// Builds the DelegateCommand on the first get and returns the same instance afterwards, so
        /// bindings always see one command object.
        /// </summary>
        public ICommand DrukujUpowaznienieCommand {
            get {
                if (_DrukujUpowaznienieCommand == null)
                    _DrukujUpowaznienieCommand = new DelegateCommand(DrukujUpowaznienie);
                return _DrukujUpowaznienieCommand;
            }
        }

        void DrukujUpowaznienie() {
            // Only the first Podatnik row is used. If there is none, the firm data has not been
            // entered, so the user is told to fill it in and no report is built.
            var podatnik = CreateUnitOfWork().Podatnicy.FirstOrDefault();
            if (podatnik == null) {
                MessageBoxService.ShowMessage(Desktop2.Properties.Resources.Msg_UzupelnijDaneFirmy, Desktop2.Properties.Resources.FakturaDBContext_DrukUpowaznienia, MessageButton.OK, MessageIcon.Information);
                return;
            }
            var r = new UpowaznienieReport(podatnik);
            // The print preview is owned by the application's main window.
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, r);
        }

        
        /// <summary>
        /// Lazily created like the other commands. It runs KSeFRegeneruj, which restores archived
        /// XML files for the selected invoices and then imports the In folder once.
        /// </summary>
        public ICommand KSeFRegenerujCommand { get { if (_KSeFRegenerujCommand == null) _KSeFRegenerujCommand = new DelegateCommand(KSeFRegeneruj); return _KSeFRegenerujCommand; } }
        void KSeFRegeneruj()
        {
            try
            {
                // A null selection is treated as an empty list, so the "select invoices" message
                // covers both cases.
                List<Dokument> zaznaczone = SelectedEntities != null ? SelectedEntities.ToList() : new List<Dokument>();
                if (zaznaczone.Count == 0) { MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_KSeFRegenZaznaczFaktury, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Information); return; }
                Integrations.KSeF.KSeFClientService svc = new Integrations.KSeF.KSeFClientService();
                Podatnik podatnik = CreateUnitOfWork().Podatnicy.FirstOrDefault();
                // The same nip value goes to GetInPath and to ImportFromFolder, so copying and
                // importing work on the same folder.
                string nip = Helpers.FeatureGate.ProfileFirm ? podatnik?.NIP : null;
                string folder = svc.GetInPath(nip);
                // Zrodlem plikow jest folder "archive" — tylko stamtad przywracamy XML-e.
                string archiveDir = System.IO.Path.Combine(folder, "archive");
                if (!System.IO.Directory.Exists(archiveDir)) { MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_KSeFRegenBrakArchiwum, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Information); return; }

                List<string> doPrzywrocenia = new List<string>();
                int pominiete = 0;
                foreach (Dokument d in zaznaczone)
                {
                    string nrKsef = (d.NumerKSeF ?? "").Trim();
                    // Numbers of 10 characters or fewer after trimming count as skipped. A null
                    // NumerKSeF becomes "" (length 0) and is skipped.
                    if (nrKsef.Length <= 10) { pominiete++; continue; }
                    // An invoice is queued only when <nrKSeF>.xml exists in archive. Otherwise it
                    // also counts as skipped, so the total equals restored plus skipped, e.g. 5
                    // selected = 3 found + 2 skipped.
                    if (System.IO.File.Exists(System.IO.Path.Combine(archiveDir, nrKsef + ".xml"))) doPrzywrocenia.Add(nrKsef);
                    else pominiete++;
                }
                if (doPrzywrocenia.Count == 0) { MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_KSeFRegenBrakPlikow, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Information); return; }

                // The prompt shows the number to restore and the number skipped. Any answer other
                // than Yes returns before a file is copied.
                if (MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_KSeFRegenPotwierdzenie, doPrzywrocenia.Count, pominiete), Properties.Resources.FakturaDBContext_KSeF, MessageButton.YesNo, MessageIcon.Question) != MessageResult.Yes) return;

                int kopiowane = 0;
                foreach (string nrKsef in doPrzywrocenia)
                {
                    try
                    {
                        // Przywracamy plik z archive pod oryginalna nazwe <nrKSeF>.xml w folderze In.
                        System.IO.File.Copy(System.IO.Path.Combine(archiveDir, nrKsef + ".xml"), System.IO.Path.Combine(folder, nrKsef + ".xml"), true);
                        // Only successful copies are counted, so the summary can show fewer copied
                        // files than were confirmed.
                        kopiowane++;
                        Integrations.KSeF.KSeFLog.Sync("Regeneracja KSeF: przygotowano " + nrKsef + ".xml");
                    }
                    catch (Exception exPlik) { Integrations.KSeF.KSeFLog.Sync("Regeneracja KSeF: BLAD kopiowania " + nrKsef + " | " + exPlik.Message); }
                }

                // Jednorazowy import: przywrocone XML-e z folderu In wracaja do bazy.
                Desktop2.Integrations.KSeF.KSeFImportResult res;
                // The import gets its own context, disposed right after. It runs even if every
                // copy failed, and then imports whatever is already in the folder.
                using (var ctxImp = new FakturaData.FakturaDBContext())
                    res = Desktop2.Integrations.KSeF.KSeFImportService.ImportFromFolder(ctxImp, nip);
                // A null import result is shown as zeros for imported, reimported and errors.
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_KSeFRegenPodsumowanie, kopiowane, res?.Imported ?? 0, res?.Reimported ?? 0, res?.Errors ?? 0), Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex)
            {
                // Any exception outside the per-file loop ends the whole operation with one error
                // box that shows the exception message.
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_KSeFRegenBlad, ex.Message), Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Error);
            }
        }

        public ICommand KSeFReimportZakupowychCommand { get { if (_KSeFReimportZakupowychCommand == null) _KSeFReimportZakupowychCommand = new DelegateCommand(KSeFReimportZakupowych); return _KSeFReimportZakupowychCommand; } }
        /// <summary>
        /// Asks for confirmation, then only resets state: it deletes the reimport_version.txt flag
        /// in the In folder and clears the HWM cursor. No download or import runs here.
        /// </summary>
        void KSeFReimportZakupowych()
        {
            try
            {
                if (MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_KSeFReimportPotwierdzenie, Properties.Resources.FakturaDBContext_KSeF, MessageButton.YesNo, MessageIcon.Question) != MessageResult.Yes) return;
                // Reset reimport_version + HWM cursor.
                Integrations.KSeF.KSeFClientService svcKsef = new Integrations.KSeF.KSeFClientService();
                Podatnik podatnikRI = CreateUnitOfWork().Podatnicy.FirstOrDefault();
                string nipRI = Helpers.FeatureGate.ProfileFirm ? podatnikRI?.NIP : null;
                // Errors while finding or deleting the flag file are swallowed, so the cursor is
                // still cleared even if the file cannot be removed.
                try { string inPath = svcKsef.GetInPath(nipRI); string flag = System.IO.Path.Combine(inPath, "reimport_version.txt"); if (System.IO.File.Exists(flag)) System.IO.File.Delete(flag); } catch { }
                // Gets the same nip and profile flag as the path lookup, so the cursor cleared
                // belongs to the same firm profile.
                Integrations.KSeF.KSeFConfig.ClearHwmCursor(nipRI, Helpers.FeatureGate.ProfileFirm);
                Integrations.KSeF.KSeFLog.Sync("Reimport zakupowych (serwis): reset reimport_version + HWM cursor");
                MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_KSeFReimportZrobione, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(string.Format(Properties.Resources.DokumentCollection_KSeFReimportBlad, ex.Message), Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Error);
            }
        }

        // Przycisk "Synchronizuj KSeF". Orkiestracja w Integrations.KSeF.KSeFSyncController.
        public ICommand KSeFSyncCommand { get { if (_KSeFSyncCommand == null) _KSeFSyncCommand = new DelegateCommand(KSeFSync); return _KSeFSyncCommand; } }
        /// <summary>
        /// async void, so the surrounding try/catch is the only place where faults from the awaited
        /// StartSync are caught and shown.
        /// </summary>
        async void KSeFSync()
        {
            try
            {
                // If a sync is already running, a second click returns with no message.
                if (Integrations.KSeF.KSeFSyncController.IsRunning) return;
                // Najpierw synchronizacja folderu (w trybie fkt) ...
                Desktop2.Importing.FktSyncService.SyncFolderIfFktMode(CreateUnitOfWork(), true);
                // "Wyslij tylko zaznaczone" — ograniczamy wysylke do faktur zaznaczonych w siatce.
                System.Collections.Generic.HashSet<int> zaznaczoneIds = null;
                if (KSeFSelectedOnly)
                {
                    // Collects the DokumentID of each selected row. When KSeFSelectedOnly is off,
                    // zaznaczoneIds stays null and null is what ExportUnsent receives.
                    zaznaczoneIds = SelectedEntities != null ? new System.Collections.Generic.HashSet<int>(SelectedEntities.Select(d => d.DokumentID)) : new System.Collections.Generic.HashSet<int>();
                    if (zaznaczoneIds.Count == 0) { MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_KSeFZaznaczDoWyslania, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Information); return; }
                }
                // ... potem cala orkiestracja sync KSeF w kontrolerze.
                Podatnik podatnik = CreateUnitOfWork().Podatnicy.FirstOrDefault();
                // The controller gets this view model's MessageBoxService, so its prompts appear
                // through the same service.
                Integrations.KSeF.KSeFSyncController ctrl = new Integrations.KSeF.KSeFSyncController(MessageBoxService);
                // Eksport wykonujemy na osobnym kontekscie
                await ctrl.StartSync(interaction => { using (var ctx = new FakturaData.FakturaDBContext()) { return Integrations.KSeF.KSeFExportService.ExportUnsent(ctx, podatnik, zaznaczoneIds, interaction); } });
            }
            catch (Exception ex)
            {
                MessageBoxService.ShowMessage(Properties.Resources.FakturaDBContext_BladSynchronizacjiKSeF + ": " + ex.Message, Properties.Resources.FakturaDBContext_KSeF, MessageButton.OK, MessageIcon.Error);
            }
        }

        public ICommand WystawWZPZCommand
        {
            get
            {
                if (_WystawWZPZCommand == null)
                    _WystawWZPZCommand = new DelegateCommand(WystawWZPZ);
                return _WystawWZPZCommand;
            }
        }

        /// <summary>
        /// Builds a warehouse document from the selected invoice: WZ for the sales category, PZ for
        /// the purchase category. For any other category the type and number are left unset.
        /// </summary>
        void WystawWZPZ()
        {
            if (SelectedEntity == null) return;
            var uow = CreateUnitOfWork();
            DokumentMag dokument = uow.DokumentyMag.Create(true);
            dokument.DataWystawienia = DateTime.Now;
            // A missing contractor id defaults to 1 and a missing PodatnikID to 0.
            dokument.KotrahentID = SelectedEntity.KotrahentID.GetValueOrDefault(1);
            dokument.PodatnikID = SelectedEntity.PodatnikID.GetValueOrDefault();
            if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)
            {
                // Expects a document type with the WZ enum value to exist, because .TypDokumentuID
                // is read straight from FirstOrDefault().
                dokument.TypDokumentuID = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.WZ).FirstOrDefault().TypDokumentuID;
                int m = 0, r = 0, n = 0;
                // The number is computed from the invoice's issue date, not from today. Year,
                // month and running number come back through the ref arguments.
                dokument.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, dokument.TypDokumentuID, TypyDokumentowEnum.WZ, ref r, ref m, ref n);
                dokument.NumerAsInt = n;
                dokument.NumerMiesiaca = m;
                dokument.NumerRoku = r;
                // Moves the numbering counter one past the number just used, e.g. n = 7 gives
                // NumeracjaOD = 8. The change is saved by the same SaveChanges as the document.
                Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == dokument.TypDokumentuID).FirstOrDefault();
                if (num != null)
                    num.NumeracjaOD = n + 1;
            }
            else if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                dokument.TypDokumentuID = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.PZ).FirstOrDefault().TypDokumentuID;
                int m = 0, r = 0, n = 0;
                dokument.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, dokument.TypDokumentuID, TypyDokumentowEnum.PZ, ref r, ref m, ref n);
                dokument.NumerAsInt = n;
                dokument.NumerMiesiaca = m;
                dokument.NumerRoku = r;
                Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == dokument.TypDokumentuID).FirstOrDefault();
                if (num != null)
                    num.NumeracjaOD = n + 1;
            }
            // Both source and target warehouse are set to the invoice's warehouse, or 0 if it has
            // none.
            dokument.MagazynZrodlowyID = SelectedEntity.MagazynID.GetValueOrDefault();
            dokument.MagazynDocelowyID = SelectedEntity.MagazynID.GetValueOrDefault();
            // Each invoice line becomes a warehouse line that copies only the quantity and the
            // product.
            foreach (PozycjaDokumentu pdMag in SelectedEntity.PozycjeDokumentu)
            {
                PozycjaDokumentuMag pozycja = uow.PozycjeDokumentuMag.Create(true);
                pozycja.Ilosc = pdMag.Ilosc;
                pozycja.TowarID = pdMag.TowarID;
                dokument.PozycjeDokumentuMag.Add(pozycja);
            }
            uow.DokumentyMag.Add(dokument);
            // One SaveChanges stores the document, its lines and the numbering change together.
            uow.SaveChanges();
            // Opens the newly saved document by its generated DokumentMagID.
            GetDocumentManagerService().ShowExistingEntityDocument<DokumentMag, int>(this, dokument.DokumentMagID);
        }

        /// <summary>
        /// Builds a cash document from the selected invoice: KP for the sales category, KW for the
        /// purchase category. Numbering works the same way as in WystawWZPZ.
        /// </summary>
        public void WystawKPKW()
        {
            if (SelectedEntity == null) return;
            var uow = CreateUnitOfWork();
            DokumentKasowy kasowy = uow.DokumentyKasowe.Create(true);
            kasowy.DataWystawienia = DateTime.Now;
            if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)
            {
                kasowy.TypDokumentuID = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.KP).FirstOrDefault().TypDokumentuID;
                int m = 0, r = 0, n = 0;
                kasowy.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, kasowy.TypDokumentuID, TypyDokumentowEnum.KP, ref r, ref m, ref n);
                kasowy.NumerAsInt = n;
                kasowy.NumerMiesiaca = m;
                kasowy.NumerRoku = r;
                Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == kasowy.TypDokumentuID).FirstOrDefault();
                if (num != null)
                    num.NumeracjaOD = n + 1;
            }
            else if (SelectedEntity.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe)
            {
                kasowy.TypDokumentuID = uow.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.KW).FirstOrDefault().TypDokumentuID;
                int m = 0, r = 0, n = 0;
                kasowy.NumerDokumentu = Calculations.CalculateDokumentNumber(SelectedEntity.DataWystawienia, kasowy.TypDokumentuID, TypyDokumentowEnum.KW, ref r, ref m, ref n);
                kasowy.NumerAsInt = n;
                kasowy.NumerMiesiaca = m;
                kasowy.NumerRoku = r;
                Numeracja num = uow.Numeracje.ToList().Where(x => x.TypDokumentuID == kasowy.TypDokumentuID).FirstOrDefault();
                if (num != null)
                    num.NumeracjaOD = n + 1;
            }
            // The cash amount is the invoice's gross value.
            kasowy.Kasa = SelectedEntity.WartoscBrutto;
            kasowy.PodatnikID = SelectedEntity.PodatnikID.GetValueOrDefault();
            // Here a missing contractor id becomes 0, while WystawWZPZ uses 1.
            kasowy.KotrahentID = SelectedEntity.KotrahentID.GetValueOrDefault();
            kasowy.Miejscowosc = SelectedEntity.MiejsceWystawienia;
            // The title is formatted from the invoice number and issue date through a resource
            // template.
            kasowy.Tytulem = string.Format(Properties.Resources.DokumentCollection_FakturaNrZDnia, SelectedEntity.NumerDokumentu, SelectedEntity.DataWystawienia);
            kasowy.Odbiorca = SelectedEntity.OdbiorcaDokumentu;
            kasowy.Wystawca = SelectedEntity.WystawcaDokumentu;
            uow.DokumentyKasowe.Add(kasowy);
            uow.SaveChanges();
            GetDocumentManagerService().ShowExistingEntityDocument<DokumentKasowy, int>(this,kasowy.DokumentKasowyID);
        }
        /// <summary>
        /// The dialog service is looked up by the "SendMail" key on every access.
        /// </summary>
        protected IDialogService DialogServiceSendMail { get { return this.GetRequiredService<IDialogService>("SendMail"); } }
        /// <summary>
        /// The SendMailViewModel is created once and reused, so each call overwrites its subject,
        /// body and recipient.
        /// </summary>
        public virtual void SendMailDokument()
        {
            if (SendMailViewModel == null)
            {
                SendMailViewModel = new SendMailViewModel();
            }
            var szablon = Helpers.SzablonEmailService.PrzygotujDlaDokumentu(SelectedEntity);
            // When no template is prepared for the document, subject and body fall back to the
            // resource texts.
            SendMailViewModel.Temat = szablon != null ? szablon.Temat : Properties.Resources.DokumentView_DokumentZProgramuFakturaVat2016;
            SendMailViewModel.Tresc = szablon != null ? szablon.Tresc : Properties.Resources.DokumentView_WitamPrzesylamyDokumentZProgramuFakturaVat2015ProPozdrawiamy;
            // The recipient address comes from EmailService for the selected document.
            SendMailViewModel.MailOdbiorcy = Helpers.EmailService.AdresDlaDokumentu(SelectedEntity);

          
            
            UICommand wyslij = new UICommand
            {
                Caption = AkceleratorHelper.CaptionAkceptacji(Properties.Resources.Wyslij),
                IsCancel = false,
                IsDefault = true,
                Command = new DelegateCommand<CancelEventArgs>(
                   x => { if(!SendMailViewModel.Weryfikuj(SendMailViewModel,MessageBoxService,Properties.Resources.DokumentView_WysylanieDokumentowMailem)) if (x != null) x.Cancel = true; },
                   x => true),
            };
            UICommand anuluj = new UICommand { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false };

            // Mail is sent only when the dialog returns the wyslij command instance itself. Cancel
            // or closing the window sends nothing.
            if (DialogServiceSendMail.ShowDialog(
                dialogCommands: new List<UICommand>() { wyslij, anuluj },
                title: Properties.Resources.DokumentView_WysylanieDokumentowMailem
                , viewModel: SendMailViewModel) == wyslij)
            {
                SendMailDok();
            }
        }

        /// <summary>
        /// async void: builds the report in the configured print style, exports it to PDF in
        /// memory, and sends it as an HTML message with one attachment.
        /// </summary>
        public async void SendMailDok()
        {
            // Wysylka przez Helpers.EmailService — PDF dolaczamy jako zalacznik.
            var r = DokumentReportFactory.Create(SelectedEntity, Properties.Settings.Default.StylWydruku);
            // CreateDocument builds the report pages before ExportToPdf writes them to the stream.
            r.CreateDocument();
            byte[] pdf;
            using (var strumien = new System.IO.MemoryStream())
            {
                r.ExportToPdf(strumien);
                pdf = strumien.ToArray();
            }
            var wiadomosc = new Helpers.WiadomoscEmail
            {
                Odbiorca = SendMailViewModel.MailOdbiorcy,
                Temat = SendMailViewModel.Temat,
                Tresc = SendMailViewModel.Tresc,
                Html = true
            };
            // The attachment is always named dokument.pdf, whatever the document number is.
            wiadomosc.Zalaczniki.Add(new Helpers.ZalacznikEmail { Nazwa = "dokument.pdf", Dane = pdf, TypMime = "application/pdf" });
            await WyslijPrzezSerwis(wiadomosc);
        }

        /// <summary>Wysylka przez Helpers.EmailService + info w oknie o wyniku.</summary>
        private async System.Threading.Tasks.Task<string> WyslijPrzezSerwis(Helpers.WiadomoscEmail wiadomosc)
        {
            // A null return is treated as success and any other string as the error text to show.
            string blad = await Helpers.EmailService.WyslijAsync(wiadomosc);
            // An error is always shown. A success message appears only when the MailIsDefault
            // setting is on.
            if (blad != null)
                MessageBoxService.ShowMessage(blad, Properties.Resources.DokumentCollection_BladPolaczenia, MessageButton.OK, MessageIcon.Error);
            else if (Properties.Settings.Default.MailIsDefault)
                MessageBoxService.ShowMessage(Properties.Resources.DokumentCollection_WiadomoscZostalaWyslanaPomyslnie, Properties.Resources.DokumentCollection_WiadomoscWyslana, MessageButton.OK, MessageIcon.Information);
            // Returns the error text or null. SendMailDok awaits the call but does not use the
            // value.
            return blad;
        }

        
        public ICommand DrukujDokCommand { get { if (_DrukujDokCommand == null) _DrukujDokCommand = new DelegateCommand(DrukujDok); return _DrukujDokCommand; } }
        /// <summary>
        /// Prints the selected document, either directly or through the print dialog, depending on
        /// the DrukWyborDrukarki setting.
        /// </summary>
        void DrukujDok()
        {
            if (SelectedEntity == null) return;
            var dokument = SelectedEntity;

            // Wariant "bez dialogu": od razu drukujemy raz na domyślnej drukarce (bez adnotacji,
            // bez wyboru drukarki/liczby kopii/podglądu). Dialog wydruku całkowicie pominięty.
            if (!Desktop2.Properties.Settings.Default.DrukWyborDrukarki)
            {
                // Direct mode prints once with no annotation and no extra copies.
                DrukujDokBezposrednio(dokument, null, 0);
                return;
            }

            var dlg = new Desktop2.Views.Printing.WydrukWindow(
                pokazZamknijPoWydruku: false,
                reportFactory: adn => DokumentReportFactory.CreateZAdnotacja(dokument, Properties.Settings.Default.StylWydruku, adn),
                wyslijMailem: null)
            {
                // Dialog na aktywnym oknie (modalnie) — gdyby MainWindow był schowany/zaslonięty,
                // Owner=null robiłby nam okno-sierotę w ALT-tab.
                Owner = System.Windows.Application.Current?.Windows.OfType<System.Windows.Window>().FirstOrDefault(x => x.IsActive)
                        ?? System.Windows.Application.Current?.MainWindow
            };
            // A false or null dialog result means the user cancelled, so nothing is printed.
            if (!dlg.ShowDialog().GetValueOrDefault()) return; // anulowano

            // Preview uses the report without an annotation and returns without printing.
            if (dlg.Rezultat == Desktop2.Views.Printing.WydrukWindow.Wynik.Podglad)
            {
                // Podgląd faktury wg ustawionego stylu wydruku.
                Desktop2.Preview.FakturaPreviewService.ShowPrintDialog(
                    Desktop2.Reports.DokumentReportFactory.Create(dokument,
                        Properties.Settings.Default.StylWydruku));
                return;
            }
            // Prints with the annotation and the number of extra copies chosen in the dialog.
            DrukujDokBezposrednio(dokument, dlg.Adnotacja, dlg.DodatkoweKopieZAdnotacja);
        }

        /// <summary>Bezpośredni druk dokumentu (wymagany + ew. kopie z adnotacją) — bez okna/dialogu.</summary>
        private void DrukujDokBezposrednio(Dokument dokument, string adnotacja, int dodatkoweKopie)
        {
            // Prints the main copy with the annotation, which may be null.
            bool ok = Desktop2.Preview.FakturaPreviewService.DrukujBezposrednio(
                DokumentReportFactory.CreateZAdnotacja(dokument, Properties.Settings.Default.StylWydruku, adnotacja));
            // Extra copies print only if the main print succeeded. Their own results are ignored,
            // so with dodatkoweKopie = 2 and a successful main print there are 3 prints, the extra
            // two annotated "KOPIA".
            for (int i = 0; i < dodatkoweKopie && ok; i++)
                Desktop2.Preview.FakturaPreviewService.DrukujBezposrednio(
                    DokumentReportFactory.CreateZAdnotacja(dokument, Properties.Settings.Default.StylWydruku, "KOPIA"));
        }
    }
}
