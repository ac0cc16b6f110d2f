/*
 * Backs the list of business partners, meaning Kotrahent rows not flagged SpozaListyFirm. It
 * filters that list by first letter, group, NIP and name, prints and exports it through one report
 * bound to this view model, mails it as a PDF, and opens documents, transfers and contact entries
 * for the selected partner. Every filter setter goes through FiltryChange, which rebuilds
 * FilterExpression. Imports come either from an Access MDB file (ImportFirm, CreateAllGroups,
 * CreateKotrahent) or from parsed text, CSV, XML or clipboard records (ImportFirmRecords); both
 * paths save in batches of 100, then purge partners with unusable names and reload the list. The
 * private typ field carries the document type chosen by a Wystaw method into InitNewFaktura, and
 * static members carry a picked partner out when the view runs as a selection dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Views;
using DevExpress.Data;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using FakturaData;
using Microsoft.Win32;

namespace Desktop2.ViewModels {
    public partial class KotrahentCollectionViewModel : CollectionViewModel<Kotrahent, Int32, IFakturaDBContextUnitOfWork> {
        /// <summary>
        /// Backing field of SelectedGrupa. It may hold a name restored from settings that is not
        /// among filtersGroups; in that case FiltryChange adds no group filter.
        /// </summary>
        public string _SelectedGrupa;
        /// <summary>
        /// Group choices shown to the user: the localized "all" entry first, then the group names
        /// read once in the constructor. Groups added later appear only in a new instance.
        /// </summary>
        public ObservableCollection<string> filtersGroups = new ObservableCollection<string>();

        /// <summary>
        /// Field names handed to the delimited-file and clipboard parsers. Each is the first alias
        /// ImportFirmRecords looks up for its field, so a value under "miasto" lands in City and
        /// one under "telefon" in Phone.
        /// </summary>
        private static readonly string[] ManualFirmDefaultHeaders = new[] { "nazwa", "adres", "kod", "miasto", "nip", "telefon", "email", "symbol", "regon" };

        /// <summary>
        /// Document type stored by the last Wystaw method. InitNewFaktura reads it when the new
        /// document is initialised, so it has to be set before WystawDokument runs.
        /// </summary>
        private TypDokumentu typ;
        private ICommand _WystawFaktureCommand;
        private ICommand _WystawFaktureProFormaCommand;
        private ICommand _WystawRachunekCommand;
        private ICommand _WystawParagonCommand;
        private ICommand _WystawZamowienieCommand;

        /// <summary>
        /// The base query leaves out partners flagged SpozaListyFirm, so they never reach this list
        /// or the reports built from it.
        /// </summary>
        protected KotrahentCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci, query => query.Where(k => !k.SpozaListyFirm), null, null, false) {
            this.ImportCommand = new DelegateCommand(() => OnShowDialogCommandExecute());
            this.ImportFirmViewModel = new ImportFirmViewModel();
            this.WyslijMailemCommand = new DelegateCommand(() => OnSendMailCommand());
            this.SendMailViewModel = new SendMailViewModel();
            SelectedEntities = new ObservableCollection<Kotrahent>();
            this.TytulRaportu = Properties.Resources.KotrahentCollection_ListaFirm;
            // The letter bar gets 28 entries: ALL, 123 and the letters A to Z. FiltryChange
            // compares CurrentLitera against the first two and treats any other value as a leading
            // letter.
            char[] alfabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            AlfabetItems = new ObservableCollection<string>();
            AlfabetItems.Add("ALL");
            AlfabetItems.Add("123");
            foreach (char znak in alfabet) {
                AlfabetItems.Add(znak.ToString());
            }
            filtersGroups.Add(Properties.Resources.KotrahentCollection_Wszystkie);
            // Group names are read through a fresh unit of work at construction only; later
            // changes to groups do not update this list.
            this.CreateUnitOfWork().GrupyKotrahentow.ToList().ForEach(delegate (KotrahentGrupa grupa) {
                filtersGroups.Add(grupa.Name);
            });
            // Partners announced through AddKotrahentMessage from elsewhere are stored by
            // OnAddNewKotrahent for as long as this instance stays registered.
            Messenger.Default.Register<AddKotrahentMessage>(this, delegate (AddKotrahentMessage x) {
                this.OnAddNewKotrahent(x);
            });
        }

        /// <summary>
        /// Copies only NIP, name, REGON, city, postal code and address from the message into a new
        /// entity. It then saves through its own unit of work and calls Refresh so the new row
        /// shows in the list.
        /// </summary>
        private void OnAddNewKotrahent(AddKotrahentMessage ktr) {
            IFakturaDBContextUnitOfWork unitOfWork = CreateUnitOfWork();
            Kotrahent firma = unitOfWork.Kotrahenci.Create(isNew: true);
            firma.NIP = ktr.Kotrahent.NIP;
            firma.Name = ktr.Kotrahent.Name;
            firma.Regon = ktr.Kotrahent.Regon;
            firma.City = ktr.Kotrahent.City;
            firma.Code = ktr.Kotrahent.Code;
            firma.Adress = ktr.Kotrahent.Adress;
            unitOfWork.Kotrahenci.Add(firma);
            unitOfWork.SaveChanges();
            Refresh();
        }

        /// <summary>
        /// Dialog service registered by the view under the key SendMail. GetRequiredService fails
        /// when the view does not supply it.
        /// </summary>
        protected IDialogService DialogServiceSendMail {
            get { return this.GetRequiredService<IDialogService>("SendMail"); }
        }

        protected SendMailViewModel SendMailViewModel { get; private set; }
        public ICommand WyslijMailemCommand { get; private set; }

        /// <summary>
        /// Resets the subject and body to the default texts on every call, then shows the mail
        /// dialog. The send button's command sets Cancel when Weryfikuj rejects the input, which
        /// keeps the dialog open for correction.
        /// </summary>
        private void OnSendMailCommand() {
            if (this.SendMailViewModel == null)
                this.SendMailViewModel = new SendMailViewModel();
            this.SendMailViewModel.Temat = Properties.Resources.KotrahentCollection_ListaFirmZProgramuFakturaVat2016;
            this.SendMailViewModel.Tresc = Properties.Resources.KotrahentCollection_WitamPrzesylamyListeFirmZProgramuFakturaVat2015ProPozdrawiamy;

            var wyslijCommand = new UICommand { Caption = Views.Common.AkceleratorHelper.CaptionAkceptacji(Properties.Resources.Wyslij), IsCancel = false, IsDefault = true, };
            wyslijCommand.Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => {
                if (!SendMailViewModel.Weryfikuj(this.SendMailViewModel, this.MessageBoxService, Properties.Resources.KotrahentCollection_WysylanieListyFirmMailem) && x != null)
                    x.Cancel = true;
            }, x => true);
            var anulujCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false, };

            // ShowDialog returns the UICommand that closed the dialog. Only a close through the
            // send button runs SendMailExecute; cancelling sends nothing.
            if (DialogServiceSendMail.ShowDialog(dialogCommands: new List<UICommand>() { wyslijCommand, anulujCommand, }, title: Properties.Resources.KotrahentCollection_WysylanieListyFirmMailem, viewModel: this.SendMailViewModel) == wyslijCommand) {
                SendMailExecute();
            }
        }

        public string TytulRaportu { get; set; }

        /// <summary>
        /// Builds a fresh report with this view model as its object data source, renders it and
        /// exports it to PDF in memory. The bytes are attached as ListaFirm.pdf to an HTML message
        /// that takes its recipient, subject and body from the mail dialog.
        /// </summary>
        public async void SendMailExecute() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            report.CreateDocument();

            byte[] pdfData;
            using (var ms = new MemoryStream()) {
                report.ExportToPdf(ms);
                pdfData = ms.ToArray();
            }

            var wiadomosc = new Helpers.WiadomoscEmail {
                Odbiorca = this.SendMailViewModel.MailOdbiorcy,
                Temat = this.SendMailViewModel.Temat,
                Tresc = this.SendMailViewModel.Tresc,
                Html = true,
                Zalaczniki = {
                    new Helpers.ZalacznikEmail {
                        Nazwa = "ListaFirm.pdf",
                        Dane = pdfData,
                        TypMime = "application/pdf"
                    }
                }
            };

            // WyslijAsync yields an error text or null. An error is shown to the user; after a
            // success the confirmation appears only when the MailIsDefault setting is on.
            string? blad = await Helpers.EmailService.WyslijAsync(wiadomosc);
            if (blad != null) {
                this.MessageBoxService.ShowMessage(blad, Properties.Resources.KotrahentCollection_BladPolaczenia, MessageButton.OK, MessageIcon.Error);
            }
            else if (Properties.Settings.Default.MailIsDefault) {
                this.MessageBoxService.ShowMessage(Properties.Resources.KotrahentCollection_WiadomoscZostalaWyslanaPomyslnie, Properties.Resources.KotrahentCollection_WiadomoscWyslana, MessageButton.OK, MessageIcon.Information);
            }
        }
        /// <summary>
        /// Exposes the same collection instance as the filtersGroups field, so additions to that
        /// field show up in bound lists.
        /// </summary>
        public ObservableCollection<string> FiltersGroups {
            get {
                return this.filtersGroups;
            }
        }
        /// <summary>
        /// Writes the chosen group to the FilterGrupa setting, which OnInitializeInRuntime reads
        /// back. It then refilters the list at once.
        /// </summary>
        public string SelectedGrupa {
            get { return this._SelectedGrupa; }
            set {
                this._SelectedGrupa = value;
                Properties.Settings.Default.FilterGrupa = value;
                FiltryChange();
            }
        }
        /// <summary>
        /// Sends the text KotrahentGrupaCollectionView under the token ShowCollectionView. The
        /// recipient registered for that token decides what to show.
        /// </summary>
        public void Grupy() {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowCollectionView");
        }

        #region Filtry
        private string _FiltrNIP;
        /// <summary>
        /// Like the other filter setters, this stores the value and rebuilds the filter straight
        /// away. Every assignment therefore runs FiltryChange and raises change notices.
        /// </summary>
        public string FiltrNIP {
            get { return this._FiltrNIP; }
            set {
                this._FiltrNIP = value;
                FiltryChange();
            }
        }

        private string _FiltrNazwa;
        public string FiltrNazwa {
            get { return this._FiltrNazwa; }
            set {
                this._FiltrNazwa = value;
                FiltryChange();
            }
        }

        /// <summary>
        /// Letter choices for the first-letter bar, filled once in the constructor.
        /// </summary>
        public IList AlfabetItems { get; private set; }

        private string _CurrentLitera;
        public string CurrentLitera {
            get { return this._CurrentLitera; }
            set {
                this._CurrentLitera = value;
                FiltryChange();
            }
        }

        /// <summary>
        /// Collects one predicate for each active filter and joins them with AND into
        /// FilterExpression. An unset filter contributes nothing, and with no active filter the
        /// expression becomes x =&gt; true. Only the Expression of each FilterExpressionInfo is
        /// used; the names passed to it play no part here.
        /// </summary>
        void FiltryChange() {
            List<Expression<System.Func<Kotrahent, bool>>> filtry = new List<Expression<Func<Kotrahent, bool>>>();

            // Letter filter. A letter such as B keeps names starting with B, while ALL and 123
            // both add an always-true predicate. A null letter adds no predicate.
            if (this.CurrentLitera != null) {
                FilterExpressionInfo<Kotrahent> filtrLitery = new FilterExpressionInfo<Kotrahent>("Nazwa5",
                    x => x.Name.StartsWith(this.CurrentLitera));
                if (this.CurrentLitera == "ALL") {
                    filtrLitery = new FilterExpressionInfo<Kotrahent>("Nazwa5",
                        x => true);
                }
                if (this.CurrentLitera == "123") {
                    filtrLitery = new FilterExpressionInfo<Kotrahent>("Nazwa5",
                        x => true);
                }
                filtry.Add(filtrLitery.Expression);
            }

            // The group filter applies only when SelectedGrupa is one of the listed choices, so a
            // null or stale saved name adds none. The "all" entry matches everything. Any other
            // group keeps partners whose group name equals the value copied into nazwaGrupy.
            if (this.FiltersGroups.Contains(SelectedGrupa)) {
                var nazwaGrupy = this.SelectedGrupa;
                FilterExpressionInfo<Kotrahent> filtrGrupy;
                if (SelectedGrupa == Properties.Resources.KotrahentCollection_Wszystkie) {
                    filtrGrupy = new FilterExpressionInfo<Kotrahent>("Nazwa5",
                        x => true);
                }
                else {
                    filtrGrupy = new FilterExpressionInfo<Kotrahent>("Nazwa5",
                        x => x.KotrahentGrupa.Name == nazwaGrupy);
                }
                filtry.Add(filtrGrupy.Expression);
            }

            // The NIP and name filters are substring matches on the trimmed input. For example,
            // FiltrNIP " 123 " keeps every partner whose NIP contains 123, and blank input adds no
            // predicate.
            if (!string.IsNullOrWhiteSpace(FiltrNIP)) {
                var nip = FiltrNIP.Trim();
                var filtr = new FilterExpressionInfo<Kotrahent>("FiltrNIP", x => x.NIP.Contains(nip));
                filtry.Add(filtr.Expression);
            }

            if (!string.IsNullOrWhiteSpace(FiltrNazwa)) {
                var nazwaFirmy = FiltrNazwa.Trim();
                var filtr = new FilterExpressionInfo<Kotrahent>("FiltrNazwa", x => x.Name.Contains(nazwaFirmy));
                filtry.Add(filtr.Expression);
            }

            // RaisePropertiesChanged notifies every bound property, so the view picks up the new
            // FilterExpression.
            if (filtry.Count == 0) {
                this.FilterExpression = x => true;
                this.RaisePropertiesChanged();
                return;
            }

            // With several predicates the result is one lambda. For letter A plus a group it
            // becomes x => x.Name.StartsWith("A") && x.KotrahentGrupa.Name == nazwaGrupy.
            this.FilterExpression = filtry[0];
            if (filtry.Count > 1) {
                var exp = this.FilterExpression;
                for (int i = 1; i < filtry.Count; i++) {
                    // Each predicate was built with its own lambda parameter. SwapVisitor receives
                    // the accumulated parameter and the next predicate's parameter and visits the
                    // accumulated body, so both bodies can be joined by AndAlso under the single
                    // parameter of the new lambda.
                    exp = System.Linq.Expressions.Expression.Lambda<Func<Kotrahent, bool>>(System.Linq.Expressions.Expression.AndAlso(new SwapVisitor(exp.Parameters[0], filtry[i].Parameters[0]).Visit(exp.Body), (System.Linq.Expressions.Expression)filtry[i].Body), filtry[i].Parameters);
                }
                this.FilterExpression = exp;
            }
            this.RaisePropertiesChanged();
        }
        #endregion Filtry

        #region Initialize
        /// <summary>
        /// Restores the group saved in the FilterGrupa setting, and an empty setting selects the
        /// "all" entry. Assigning through SelectedGrupa runs FiltryChange, so the list opens
        /// already filtered.
        /// </summary>
        protected override void OnInitializeInRuntime() {
            base.OnInitializeInRuntime();
            if (Properties.Settings.Default.FilterGrupa == "") {
                this.SelectedGrupa = Properties.Resources.KotrahentCollection_Wszystkie;
            }
            else {
                this.SelectedGrupa = Properties.Settings.Default.FilterGrupa;
            }
        }

        /// <summary>
        /// Optional service. GetService returns null when the view supplies none, unlike the two
        /// required dialog services.
        /// </summary>
        protected ISplashScreenService SplashScreenService {
            get { return this.GetService<ISplashScreenService>(); }
        }

        /// <summary>
        /// ViewModelSource.Create builds the DevExpress POCO proxy that supplies services and
        /// change notification. The constructor is protected, so instances have to be made here.
        /// </summary>
        public static KotrahentCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new KotrahentCollectionViewModel(unitOfWorkFactory));
        }
        #endregion

        #region Print
        /// <summary>
        /// Shows a print preview of a fresh report bound to this view model, owned by the
        /// application's main window.
        /// </summary>
        public void DrukujListe() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, report);
        }
        #endregion

        #region Eksport
        /// <summary>
        /// All five export methods follow one pattern. Each builds a fresh report bound to this
        /// view model, renders it, and asks for a target file with the dialog starting in the
        /// application folder; cancelling writes nothing.
        /// </summary>
        public void HTML() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            report.CreateDocument();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "HTML (*.html)|*.html";
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (dialog.ShowDialog() == true) {
                report.ExportToHtml(dialog.FileName);
            }
        }

        public void TXT() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            report.CreateDocument();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "TXT (*.txt)|*.txt";
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (dialog.ShowDialog() == true) {
                report.ExportToText(dialog.FileName);
            }
        }

        public void CSV() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            report.CreateDocument();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "CSV (*.CSV)|*.CSV";
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (dialog.ShowDialog() == true) {
                report.ExportToCsv(dialog.FileName);
            }
        }

        public void XLS() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            report.CreateDocument();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "XLS (*.XLS)|*.XLS";
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (dialog.ShowDialog() == true) {
                report.ExportToXls(dialog.FileName);
            }
        }

        /// <summary>
        /// Writes an Excel XLSX workbook, as its file filter and ExportToXlsx call show.
        /// </summary>
        public void XML() {
            var report = new Reports.KotrahentCollectionReport();
            (report.DataSource as ObjectDataSource).DataSource = this;
            report.CreateDocument();
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "XLSX (*.XLSX)|*.XLSX";
            dialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (dialog.ShowDialog() == true) {
                report.ExportToXlsx(dialog.FileName);
            }
        }

        #endregion

        /// <summary>
        /// Rows checked in the grid. The print methods below broadcast this collection, Gls copies
        /// it before exporting, and ZaznaczWszystko replaces it.
        /// </summary>
        public ObservableCollection<Kotrahent> SelectedEntities { get; private set; }

        /// <summary>
        /// Opens the editor for a new partner group through the document manager service.
        /// </summary>
        public void NowaGrupa() {
            NewCompanyGroupCollectionViewModel.Create(GetDocumentManagerService()).New();
        }

        /// <summary>
        /// DrukujListy, DrukujKoperty and DrukujEtykiety each send a show request under their own
        /// token, then broadcast the checked partners in a SelectKotrahenciMessage, always in that
        /// order.
        /// </summary>
        public void DrukujListy() {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowListy");

            SelectKotrahenciMessage selectMesage = new SelectKotrahenciMessage(this.SelectedEntities);
            Messenger.Default.Send(selectMesage);
        }
        public void DrukujKoperty() {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowKoperty");

            SelectKotrahenciMessage selectMesage = new SelectKotrahenciMessage(this.SelectedEntities);
            Messenger.Default.Send(selectMesage);
        }
        public void DrukujEtykiety() {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowEtykiety");

            SelectKotrahenciMessage selectMesage = new SelectKotrahenciMessage(this.SelectedEntities);
            Messenger.Default.Send(selectMesage);
        }
        /// <summary>
        /// Sets the global transfer flags to an ordinary transfer rather than a tax office one. It
        /// then opens a new transfer document that InitZwykly fills in.
        /// </summary>
        public void DrukujPrzelew() {
            var documentManagerService = GetDocumentManagerService();
            var vm = PrzelewUSCollectionViewModel.Create();
            GlobalVar.isZwyklyPrzelew= true;
            GlobalVar.isUSPrzelew = false;
            documentManagerService.ShowNewEntityDocument(vm, this.InitZwykly, "");
        }
        /// <summary>
        /// Telefoniczny, Mailowy and KontaktList each open a new contact entry. Its initializer
        /// sets the meeting type, the selected partner and the current time.
        /// </summary>
        public void Telefoniczny() {
            var documentManagerService = GetDocumentManagerService();
            var vm = KotrahentKontaktCollectionViewModel.Create();
            documentManagerService.ShowNewEntityDocument(vm, this.InitTel, "");
        }
        /// <summary>
        /// Looks up the phone meeting type by its enum value through a fresh unit of work and links
        /// the entry to the selected partner.
        /// </summary>
        private void InitTel(KotrahentKontakt kontakt) {
            kontakt.TypSpotkaniaID = CreateUnitOfWork().TypySpotkania.Where(x => x.TypSpotkaniaEnum == TypSpotkaniaEnum.Telefoniczny).FirstOrDefault().TypSpotkaniaID;
            kontakt.KotrahentID = this.SelectedEntity.KotrahentID;
            kontakt.DataKontaktu = DateTime.Now;
        }

        public void Mailowy() {
            var documentManagerService = GetDocumentManagerService();
            var vm = KotrahentKontaktCollectionViewModel.Create();
            documentManagerService.ShowNewEntityDocument(vm, this.InitMail, "");
        }
        private void InitMail(KotrahentKontakt kontakt) {
            kontakt.TypSpotkaniaID = CreateUnitOfWork().TypySpotkania.Where(x => x.TypSpotkaniaEnum == TypSpotkaniaEnum.Mailowy).FirstOrDefault().TypSpotkaniaID;
            kontakt.KotrahentID = this.SelectedEntity.KotrahentID;
            kontakt.DataKontaktu = DateTime.Now;
        }
        public void KontaktList() {
            var documentManagerService = GetDocumentManagerService();
            var vm = KotrahentKontaktCollectionViewModel.Create();
            documentManagerService.ShowNewEntityDocument(vm, this.InitList, "");
        }
        private void InitList(KotrahentKontakt kontakt) {
            kontakt.TypSpotkaniaID = CreateUnitOfWork().TypySpotkania.Where(x => x.TypSpotkaniaEnum == TypSpotkaniaEnum.List).FirstOrDefault().TypSpotkaniaID;
            kontakt.KotrahentID = this.SelectedEntity.KotrahentID;
            kontakt.DataKontaktu = DateTime.Now;
        }

        /// <summary>
        /// PokazWszystkie, PokazRozliczone and PokazNieRozliczone open the documents view, then
        /// send the selected partner with the flag pairs (false, true), (true, false) and (false,
        /// false) respectively.
        /// </summary>
        public void PokazWszystkie() {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowDokumenty");

            SelectKotrahentMessage selectMesage = new SelectKotrahentMessage(this.SelectedEntity, false, true);
            Messenger.Default.Send(selectMesage);
        }
        public void PokazRozliczone()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowDokumenty");

            SelectKotrahentMessage selectMesage = new SelectKotrahentMessage(this.SelectedEntity, true, false);
            Messenger.Default.Send(selectMesage);
        }
        public void PokazNieRozliczone()
        {
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowDokumenty");

            SelectKotrahentMessage selectMesage = new SelectKotrahentMessage(this.SelectedEntity, false, false);
            Messenger.Default.Send(selectMesage);
        }

        #region Szybkie akcje wiersza

        /// <summary>
        /// These three computed flags report whether the selected partner has a non-blank phone,
        /// e-mail or web address. Because they have no setters, OnSelectedEntityChanged raises
        /// their change notices.
        /// </summary>
        public bool DostepnyTelefon {
            get { return this.SelectedEntity != null && !string.IsNullOrWhiteSpace(this.SelectedEntity.Phone); }
        }

        public bool DostepnyEmail {
            get { return this.SelectedEntity != null && !string.IsNullOrWhiteSpace(this.SelectedEntity.Email); }
        }

        public bool DostepneWWW {
            get { return this.SelectedEntity != null && !string.IsNullOrWhiteSpace(this.SelectedEntity.WWW); }
        }

        protected override void OnSelectedEntityChanged() {
            base.OnSelectedEntityChanged();
            this.RaisePropertyChanged(x => x.DostepnyTelefon);
            this.RaisePropertyChanged(x => x.DostepnyEmail);
            this.RaisePropertyChanged(x => x.DostepneWWW);
        }

        /// <summary>
        /// Keeps only digits and '+' from the phone number, so "+48 (12) 345-67" becomes
        /// "+481234567", and hands a tel: URI to the shell. If no digit or plus is left it does
        /// nothing, and a failure to start a handler is swallowed.
        /// </summary>
        public void Telefon() {
            if (this.SelectedEntity == null || string.IsNullOrWhiteSpace(this.SelectedEntity.Phone))
                return;
            try {
                string numer = new string(this.SelectedEntity.Phone.Where(c => char.IsDigit(c) || c == '+').ToArray());
                if (string.IsNullOrWhiteSpace(numer))
                    return;
                var psi = new System.Diagnostics.ProcessStartInfo("tel:" + numer) { UseShellExecute = true };
                System.Diagnostics.Process.Start(psi);
            }
            catch {
                // brak aplikacji obslugujacej tel: - cicho
            }
        }

        /// <summary>
        /// Passes a mailto: URI with the trimmed address to the shell, which opens the registered
        /// mail program; failures are swallowed.
        /// </summary>
        public void EMail() {
            if (this.SelectedEntity == null || string.IsNullOrWhiteSpace(this.SelectedEntity.Email))
                return;
            try {
                var psi = new System.Diagnostics.ProcessStartInfo("mailto:" + this.SelectedEntity.Email.Trim()) { UseShellExecute = true };
                System.Diagnostics.Process.Start(psi);
            }
            catch {
                // brak klienta poczty - cicho
            }
        }

        public void WWW() {
            if (this.SelectedEntity == null || string.IsNullOrWhiteSpace(this.SelectedEntity.WWW))
                return;
            try {
                var url = this.SelectedEntity.WWW.Trim();
                if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    url = "http://" + url;
                var psi = new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true };
                System.Diagnostics.Process.Start(psi);
            }
            catch {
                // brak przegladarki - cicho
            }
        }


        /// <summary>
        /// Exports the checked partners, not the focused row, to a GLS ADE text file. It needs at
        /// least one checked partner, a confirmed GlsExportView and a chosen file. GlsExportService
        /// returns how many partners were written, and that count is shown with the path; any
        /// exception is shown instead.
        /// </summary>
        public virtual void Gls() {
            var selected = this.SelectedEntities != null ? this.SelectedEntities.ToList() : new List<Kotrahent>();
            if (selected.Count == 0) {
                this.MessageBoxService.ShowMessage(Properties.Resources.KotrahentCollection_GlsWskazKontrahentow, Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Information);
                return;
            }

            // Both the dialog result and the dialog's own Confirmed flag must be true before the
            // file picker opens.
            var dialog = new Views.GlsExportView { Owner = Application.Current.MainWindow };
            dialog.SetDocumentCount(selected.Count);
            if (dialog.ShowDialog() != true || !dialog.Confirmed)
                return;

            var saveDialog = new Microsoft.Win32.SaveFileDialog {
                AddExtension = true,
                Filter = "Plik tekstowy ADE (*.txt)|*.txt",
                DefaultExt = ".txt",
                FileName = "GLS_ADE.txt"
            };
            if (saveDialog.ShowDialog() != true)
                return;

            try {
                var parametry = dialog.BuildParametry();
                var count = Helpers.GlsExportService.EksportujKotrahentow(selected, parametry, saveDialog.FileName);
                this.MessageBoxService.ShowMessage(string.Format(Properties.Resources.KotrahentCollection_GlsZapisano, count, saveDialog.FileName), Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Information);
            }
            catch (Exception ex) {
                this.MessageBoxService.ShowMessage(string.Format(Properties.Resources.KotrahentCollection_GlsEksportNiePowiodlSie, ex.Message), Properties.Resources.DokumentCollection_TytulEksportGlsAde, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Copies a three-line address block: the name, the address, then postal code and city
        /// joined by a space with blank parts left out. A "NIP:" line is appended only when the NIP
        /// is present, and clipboard failures are ignored.
        /// </summary>
        public void Kopiuj() {
            if (this.SelectedEntity == null)
                return;
            try {
                var miasto = string.Join(" ", new[] { this.SelectedEntity.Code, this.SelectedEntity.City }.Where(s => !string.IsNullOrWhiteSpace(s)));
                var tekst = this.SelectedEntity.Name + Environment.NewLine
                    + this.SelectedEntity.Adress + Environment.NewLine
                    + miasto;
                if (!string.IsNullOrWhiteSpace(this.SelectedEntity.NIP))
                    tekst += Environment.NewLine + "NIP: " + this.SelectedEntity.NIP;
                Clipboard.SetText(tekst);
            }
            catch {
                // schowek niedostepny - cicho
            }
        }

        public void SQL() {
            this.MessageBoxService.ShowMessage(Properties.Resources.KotrahentCollection_EksportSqlWPrzygotowaniu, Properties.Resources.KotrahentCollection_ImportListyFirm, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// Spotkanie and Zadanie both require a selected partner and then send the same request to
        /// show the organiser view. The partner itself is not sent.
        /// </summary>
        public void Spotkanie() {
            if (this.SelectedEntity == null)
                return;
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowOrganizator");
        }

        public void Zadanie() {
            if (this.SelectedEntity == null)
                return;
            Messenger.Default.Send("KotrahentGrupaCollectionView", "ShowOrganizator");
        }

        /// <summary>
        /// Makes the checked collection the whole loaded list and notifies every bound property.
        /// </summary>
        public void ZaznaczWszystko() {
            this.SelectedEntities = this.Entities;
            this.RaisePropertiesChanged();
        }

        public void FilerChange(object obj) {
        }

        #endregion

        /// <summary>
        /// Fills a new ordinary transfer. The recipient is the first Podatnik record, with its
        /// address written as "street, code city". The payer is the selected partner, with its own
        /// address, its account number and the current time as the transfer date.
        /// </summary>
        private void InitZwykly(PrzelewUS przelew) {
            var UnitOfWork = CreateUnitOfWork();
            var Podatnik = UnitOfWork.Podatnicy.FirstOrDefault();
            przelew.RodzajPrzelewuID = CreateUnitOfWork().RodzajePrzelewow.Where(x => x.RodzajPrzelewuEnum == RodzajPrzelewuEnum.Zwykly).FirstOrDefault().RodzajPrzelewuID;
            przelew.NazwaOdbiorcy = Podatnik.Name;
            przelew.AdresOdbiorcy = Podatnik.Adress + ", " + Podatnik.Code + " " + Podatnik.City;
            // Takes the bank account marked as default, or failing that the first one. With no
            // account at all the recipient's number and bank stay empty.
            var konto = UnitOfWork.KontaBankowe.FirstOrDefault(k => k.Domyslne) ?? UnitOfWork.KontaBankowe.FirstOrDefault();
            if (konto != null) {
                // A raw account number is formatted by KontoBankoweFormat; when it is blank, the
                // combined name-and-number text is used as it is.
                przelew.NumerRachunkuOdbiorcy = !string.IsNullOrWhiteSpace(konto.NumerKonta)
                    ? FakturaData.KontoBankoweFormat.Sformatuj(konto.NumerKonta)
                    : konto.NazwaiNumerKonta;
                przelew.BankOdbiorcy = konto.NazwaBanku;
            }
            przelew.NazwaZleceniodawcy = this.SelectedEntity.Name;
            przelew.AdresZleceniodawcy = this.SelectedEntity.Adress + ", " + this.SelectedEntity.Code + " " + this.SelectedEntity.City;
            przelew.NumerRachunkuZleceniodawcy = this.SelectedEntity.AccountNumber;
            przelew.DataPrzelewu = DateTime.Now;
        }

        /// <summary>
        /// Each Wystaw command is created on first read and reused afterwards.
        /// </summary>
        public ICommand WystawFaktureCommand {
            get {
                if (_WystawFaktureCommand == null)
                    _WystawFaktureCommand = new DelegateCommand(() => WystawFakture());
                return _WystawFaktureCommand;
            }
        }

        /// <summary>
        /// Every Wystaw method looks up its document type in a short-lived database context, stores
        /// it in typ and calls WystawDokument.
        /// </summary>
        public void WystawFakture() {
            using (FakturaDBContext db = new FakturaDBContext()) {
                if (db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).FirstOrDefault() != null) {
                    typ = db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz).FirstOrDefault();
                }
            }
            WystawDokument();
        }

        public ICommand WystawFaktureProFormaCommand {
            get {
                if (_WystawFaktureProFormaCommand == null)
                    _WystawFaktureProFormaCommand = new DelegateCommand(() => WystawFaktureProForma());
                return _WystawFaktureProFormaCommand;
            }
        }

        public void WystawFaktureProForma() {
            using (FakturaDBContext db = new FakturaDBContext()) {
                if (db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVProforma).FirstOrDefault() != null) {
                    typ = db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FVProforma).FirstOrDefault();
                }
            }
            WystawDokument();
        }

        public ICommand WystawRachunekCommand {
            get {
                if (_WystawRachunekCommand == null)
                    _WystawRachunekCommand = new DelegateCommand(() => WystawRachunek());
                return _WystawRachunekCommand;
            }
        }

        public void WystawRachunek() {
            using (FakturaDBContext db = new FakturaDBContext()) {
                if (db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Rachunek).FirstOrDefault() != null) {
                    typ = db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Rachunek).FirstOrDefault();
                }
            }
            WystawDokument();
        }

        public ICommand WystawParagonCommand {
            get {
                if (_WystawParagonCommand == null)
                    _WystawParagonCommand = new DelegateCommand(() => WystawParagon());
                return _WystawParagonCommand;
            }
        }

        public void WystawParagon() {
            using (FakturaDBContext db = new FakturaDBContext()) {
                if (db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Paragon).FirstOrDefault() != null) {
                    typ = db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.Paragon).FirstOrDefault();
                }
            }
            WystawDokument();
        }

        public ICommand WystawZamowienieCommand {
            get {
                if (_WystawZamowienieCommand == null)
                    _WystawZamowienieCommand = new DelegateCommand(() => WystawZamowienie());
                return _WystawZamowienieCommand;
            }
        }

        /// <summary>
        /// Only the order variant also switches the global document category to order documents
        /// before the type lookup.
        /// </summary>
        public void WystawZamowienie() {
            GlobalVar.KategoriaDok = KategorieDokumentowEnum.DokumentyZamowienia;
            using (FakturaDBContext db = new FakturaDBContext()) {
                if (db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta).FirstOrDefault() != null) {
                    typ = db.TypyDokumentow.Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta).FirstOrDefault();
                }
            }
            WystawDokument();
        }

        /// <summary>
        /// Opens an empty document editor. The document manager calls InitNewFaktura on the new
        /// entity, which links it to the selected partner and to the stored type.
        /// </summary>
        private void WystawDokument() {
            var documentManagerService = GetDocumentManagerService();
            var dokumentVM = DokumentCollectionViewModel.Create();
            documentManagerService.ShowNewEntityDocument(dokumentVM, this.InitNewFaktura, "");
        }

        private void InitNewFaktura(Dokument dokument) {
            dokument.KotrahentID = this.SelectedEntity.KotrahentID;
            dokument.TypDokumentuID = this.typ.TypDokumentuID;
        }
        /// <summary>
        /// Reads the distinct group names from the ListaFirm table of the MDB file and adds each
        /// non-empty one that the unit of work does not yet hold. It saves after every 100 rows
        /// read and once at the end; ImportFirm calls it first so CreateKotrahent can find groups
        /// by name.
        /// </summary>
        public void CreateAllGroups(IFakturaDBContextUnitOfWork unitOfWork, string fileName) {
            var result = Importing.MdbHelper.LoadTable(fileName, "Select DISTINCT grupa from ListaFirm");

            var ilosc = 0;
            foreach (System.Data.DataRow row in result.Rows) {
                if (row["grupa"] != null) {
                    var grp = row["grupa"].ToString();
                    if (grp != "") {
                        if (unitOfWork.GrupyKotrahentow.Count(o => o.Name == grp) == 0) {
                            var Grupa = unitOfWork.GrupyKotrahentow.Create(isNew: true);
                            Grupa.Name = row["grupa"].ToString();
                            unitOfWork.GrupyKotrahentow.Add(Grupa);
                        }
                    }
                }
                ilosc++;

                if (ilosc % 100 == 0) {
                    unitOfWork.SaveChanges();
                }
            }
            unitOfWork.SaveChanges();
        }
        /// <summary>
        /// Maps one ListaFirm row onto a new partner created in the unit of work and returns it. It
        /// returns null when the trimmed name is unusable. Groups are matched by exact name and
        /// never created here, while payment forms are created when missing. Exceptions are not
        /// caught here; ImportFirm counts them as problem rows.
        /// </summary>
        public static Kotrahent CreateKotrahent(IFakturaDBContextUnitOfWork unitOfWork, System.Data.DataRow rows) {
            var kontrahent = unitOfWork.Kotrahenci.Create(isNew: true);
            if (rows["nazwa_firmy"] != null)
                kontrahent.Name = rows["nazwa_firmy"].ToString()?.Trim();

            // The partner already added to the unit of work is detached, so a blank name does
            // not fail the validation of the next save.
            if (IsInvalidCompanyName(kontrahent.Name)) {
                unitOfWork.Kotrahenci.Detach(kontrahent);
                return null;
            }

            var symbol = rows["symbol"];
            if (rows["symbol"] != null)
                kontrahent.Symbol = rows["symbol"].ToString();
            if (rows["grupa"] != null) {
                var grp = rows["grupa"].ToString();
                if (grp != "") {
                    var Grupa = unitOfWork.GrupyKotrahentow.Where(x => x.Name == grp).FirstOrDefault();
                    if (Grupa != null) {
                        kontrahent.KotrahentGrupaID = Grupa.KotrahentGrupaID;
                    }
                }
            }
            if (rows["adres_firmy"] != null)
                kontrahent.Adress = rows["adres_firmy"].ToString();
            if (rows["kod_firmy"] != null)
                kontrahent.Code = rows["kod_firmy"].ToString();
            if (rows["miejscowosc_firmy"] != null)
                kontrahent.City = rows["miejscowosc_firmy"].ToString();
            if (rows["panstwo"] != null)
                kontrahent.Country = rows["panstwo"].ToString();
            if (rows["osoba_kontaktowa"] != null)
                kontrahent.ContactPerson = rows["osoba_kontaktowa"].ToString();
            if (rows["nip"] != null)
                kontrahent.NIP = rows["nip"].ToString()?.Trim();
            if (rows["regon"] != null)
                kontrahent.Regon = rows["regon"].ToString()?.Trim();
            if (rows["tel"] != null)
                kontrahent.Phone = rows["tel"].ToString();
            if (rows["faks"] != null)
                kontrahent.Faks = rows["faks"].ToString();
            if (rows["bank"] != null)
                kontrahent.Bank = rows["bank"].ToString();
            if (rows["nr_rach"] != null)
                kontrahent.AccountNumber = rows["nr_rach"].ToString();
            if (rows["email_firmy"] != null)
                kontrahent.Email = rows["email_firmy"].ToString();
            if (rows["www_firmy"] != null)
                kontrahent.WWW = rows["www_firmy"].ToString();
            if (rows["kor_nazwisko"] != null)
                kontrahent.MailingPerson = rows["kor_nazwisko"].ToString();
            if (rows["kor_ulica"] != null)
                kontrahent.MailingAdress = rows["kor_ulica"].ToString();
            if (rows["kor_kod"] != null)
                kontrahent.MailingCode = rows["kor_kod"].ToString();
            if (rows["kor_miasto"] != null)
                kontrahent.MailingCity = rows["kor_miasto"].ToString();
            if (rows["pesel"] != null)
                kontrahent.PeselOrNIP = rows["pesel"].ToString();
            if (rows["dowod_seria"] != null)
                kontrahent.SeriaINrDowodu = rows["dowod_seria"].ToString();
            if (rows["dowod_data_wyd"] != null)
                kontrahent.wydanyDnia = rows["dowod_data_wyd"].ToString();
            if (rows["dowod_wyd_przez"] != null)
                kontrahent.WydanyPrzez = rows["dowod_wyd_przez"].ToString();
            // Optional columns are read only when present and not DBNull. The discount is tried as
            // a short, then as a decimal in the current culture's notation rounded by Math.Round,
            // which rounds halves to even: 12 stays 12, 12.6 gives 13 and 12.5 gives 12.
            if (rows.Table.Columns.Contains("rabat") && rows["rabat"] != DBNull.Value) {
                var rabatRaw = rows["rabat"].ToString();
                if (short.TryParse(rabatRaw, out var rabat))
                    kontrahent.Rabat = rabat;
                else if (decimal.TryParse(rabatRaw, out var rabatDecimal))
                    kontrahent.Rabat = (short)Math.Round(rabatDecimal);
            }
            if (rows.Table.Columns.Contains("dod_info") && rows["dod_info"] != DBNull.Value)
                kontrahent.DodInfo = rows["dod_info"].ToString();
            if (rows.Table.Columns.Contains("termin_platnosci") && rows["termin_platnosci"] != DBNull.Value) {
                var terminRaw = rows["termin_platnosci"].ToString();
                if (!string.IsNullOrWhiteSpace(terminRaw)) {
                    // ResolveTerminZaplaty may create a term and call SaveChanges on this unit of
                    // work before the row is finished.
                    var termin = ResolveTerminZaplaty(unitOfWork, terminRaw);
                    if (termin != null)
                        kontrahent.TerminZaplatyID = termin.TerminZaplatyID;
                }
            }
            if (rows["forma_platnosci"] != null) {
                var frm = rows["forma_platnosci"].ToString();
                if (frm != "") {
                    // A newly created payment form is linked through the navigation property
                    // because it has no ID until it is saved; a later row with the same name finds
                    // it among the forms this unit of work tracks, unsaved ones included. An
                    // existing form is linked by its ID.
                    var dodana = (unitOfWork as Desktop2.Common.DataModel.EntityFramework.DbUnitOfWork<FakturaDBContext>)?.Context.FormyPlatnosci.Local.FirstOrDefault(o => o.Name == frm);
                    if (dodana != null) {
                        kontrahent.FormaPlatnosci = dodana;
                    }
                    else if (unitOfWork.FormyPlatnosci.Count(o => o.Name == frm) == 0) {

                        var Forma = unitOfWork.FormyPlatnosci.Create(isNew: true);
                        Forma.Name = rows["forma_platnosci"].ToString();
                        unitOfWork.FormyPlatnosci.Add(Forma);
                        kontrahent.FormaPlatnosci = Forma;
                    }
                    else {
                        var formaPlatnosciName = frm;
                        var Forma = unitOfWork.FormyPlatnosci.Where(x => x.Name == formaPlatnosciName).FirstOrDefault();
                        if (Forma != null) {
                            kontrahent.FormaPlatnosciID = Forma.FormaPlatnosciID;
                        }
                    }
                }
            }
            if (rows["zgoda_efaktura"] != null)
                kontrahent.ZgodaNaEFaktury = (bool)rows["zgoda_efaktura"];

            if (rows.Table.Columns.Contains("krs") && rows["krs"] != DBNull.Value)
                kontrahent.KRS = rows["krs"].ToString();
            if (rows.Table.Columns.Contains("numer_bdo") && rows["numer_bdo"] != DBNull.Value)
                kontrahent.BDO = rows["numer_bdo"].ToString();
            // The JST flag accepts a stored boolean, the words true or false, or an integer where
            // any non-zero value means true. Anything else leaves the flag unchanged.
            if (rows.Table.Columns.Contains("jst") && rows["jst"] != DBNull.Value) {
                var jstRaw = rows["jst"];
                if (jstRaw is bool jstBool) {
                    kontrahent.CzyJST = jstBool;
                }
                else if (bool.TryParse(rows["jst"].ToString(), out var jstParsed)) {
                    kontrahent.CzyJST = jstParsed;
                }
                else if (int.TryParse(rows["jst"].ToString(), out var jstInt)) {
                    kontrahent.CzyJST = jstInt != 0;
                }
            }
            // The KSeF role is taken only in the range 1 to 11. The price level is taken only in
            // the range 0 to 2 and shifted by one, so 0 becomes PoziomCenowyID 1 and 2 becomes 3.
            if (rows.Table.Columns.Contains("rola_ksef") && rows["rola_ksef"] != DBNull.Value
                && int.TryParse(rows["rola_ksef"].ToString(), out var rolaKsef) && rolaKsef >= 1 && rolaKsef <= 11)
                kontrahent.RolaKSeF = rolaKsef;
            if (rows.Table.Columns.Contains("poziom_cen") && rows["poziom_cen"] != DBNull.Value
                && int.TryParse(rows["poziom_cen"].ToString(), out var poziomCen) && poziomCen >= 0 && poziomCen <= 2)
                kontrahent.PoziomCenowyID = poziomCen + 1;
            // Provinces are loaded into memory and compared trimmed and case-insensitively, so "
            // mazowieckie" matches "Mazowieckie". An unknown name leaves WojewodztwoID unset.
            if (rows.Table.Columns.Contains("wojewodztwo") && rows["wojewodztwo"] != DBNull.Value) {
                var wojRaw = rows["wojewodztwo"].ToString()?.Trim();
                if (!string.IsNullOrWhiteSpace(wojRaw)) {
                    var wojKlasyfikacja = unitOfWork.Wojewodztwa.ToList()
                        .FirstOrDefault(x => string.Equals((x.Name ?? string.Empty).Trim(), wojRaw, StringComparison.OrdinalIgnoreCase));
                    if (wojKlasyfikacja != null)
                        kontrahent.WojewodztwoID = wojKlasyfikacja.WojewodztwoID;
                }
            }
            // Any text containing "fizyczn" in any case marks a natural person. Other values never
            // reset the flag.
            if (rows.Table.Columns.Contains("rodzaj_podatnika") && rows["rodzaj_podatnika"] != DBNull.Value) {
                var rodzaj = rows["rodzaj_podatnika"].ToString() ?? string.Empty;
                if (rodzaj.IndexOf("fizyczn", StringComparison.OrdinalIgnoreCase) >= 0)
                    kontrahent.OsobaFizyczna = true;
            }

            return kontrahent;
        }

        /// <summary>
        /// Treats these names as unusable: null or blank after trimming, made only of the letter x
        /// in any case (such as "XXX"), or exactly "-", ".", "brak" or "bez nazwy" ignoring case.
        /// Both importers and RemoveInvalidImportedKotrahents rely on this one rule.
        /// </summary>
        private static bool IsInvalidCompanyName(string name) {
            var normalized = (name ?? string.Empty).Trim();
            if (string.IsNullOrWhiteSpace(normalized))
                return true;

            var compact = normalized.ToLowerInvariant();
            if (compact.All(c => c == 'x'))
                return true;

            if (compact == "-" || compact == "." || compact == "brak" || compact == "bez nazwy")
                return true;

            return false;
        }

        /// <summary>
        /// Looks up a payment term by exact trimmed name, then, for integer input, by number of
        /// days. Failing both, it creates a term named "&lt;n&gt; dni" and saves it at once so its
        /// ID can be copied. For example, "30" with no matching name or length creates "30 dni"
        /// with 30 days, while non-numeric text that matches no name gives null.
        /// </summary>
        private static FakturaData.TerminZaplaty ResolveTerminZaplaty(IFakturaDBContextUnitOfWork unitOfWork, string value) {
            var input = value.Trim();
            var byName = unitOfWork.TerminyZaplaty.FirstOrDefault(x => x.Name == input);
            if (byName != null)
                return byName;

            if (int.TryParse(input, out var dni)) {
                var byDays = unitOfWork.TerminyZaplaty.FirstOrDefault(x => x.IloscDni == dni);
                if (byDays != null)
                    return byDays;

                var termin = unitOfWork.TerminyZaplaty.Create(isNew: true);
                termin.IloscDni = dni;
                termin.Name = $"{dni} dni";
                unitOfWork.TerminyZaplaty.Add(termin);
                unitOfWork.SaveChanges();
                return termin;
            }

            return null;
        }

        /// <summary>
        /// Short wrapper over ManualImportParsers.FirstValue that keeps the alias lists in
        /// ImportFirmRecords compact.
        /// </summary>
        private static string GetFirmRecordValue(Importing.ManualImportRecord record, params string[] aliases) {
            return Importing.ManualImportParsers.FirstValue(record, aliases);
        }

        /// <summary>
        /// Trims the text and turns blank text into null, so " " becomes null and " Abc " becomes
        /// "Abc"; empty cells are stored as null rather than empty strings.
        /// </summary>
        private static string NormalizeNullable(string value) {
            var normalized = value?.Trim();
            return string.IsNullOrWhiteSpace(normalized) ? null : normalized;
        }

        /// <summary>
        /// Imports parsed text, CSV, XML or clipboard records. A record is skipped when its name is
        /// unusable or a stored partner has the same name and NIP. Otherwise each field takes the
        /// first matching alias, missing groups and payment forms are created and saved on the
        /// spot, and the partner is added. A record that throws is counted as skipped, with its
        /// message kept in the report.
        /// </summary>
        private Importing.ManualImportReport ImportFirmRecords(IEnumerable<Importing.ManualImportRecord> records, string sourceLabel) {
            var report = new Importing.ManualImportReport();
            var uow = CreateUnitOfWork();

            foreach (var record in records) {
                try {
                    var name = NormalizeNullable(GetFirmRecordValue(record, "nazwa", "nazwafirmy", "name", "firma", "company", "col1"));
                    if (IsInvalidCompanyName(name)) {
                        report.SkippedCount++;
                        report.Errors.Add(string.Format(Properties.Resources.KotrahentCollection_PominietoBezNazwy, sourceLabel));
                        continue;
                    }

                    var nip = NormalizeNullable(GetFirmRecordValue(record, "nip", "taxid", "vatid"));
                    // The duplicate check compares name and NIP exactly against partners stored in
                    // the database through the current unit of work.
                    if (uow.Kotrahenci.Any(x => x.Name == name && x.NIP == nip)) {
                        report.SkippedCount++;
                        continue;
                    }

                    // Added once, at the end of the record: the saves of a new group or form below
                    // must not write it half-built.
                    var firma = uow.Kotrahenci.Create(isNew: false);
                    firma.Name = name;
                    firma.Symbol = NormalizeNullable(GetFirmRecordValue(record, "symbol", "kodfirmy", "code", "skrot"));
                    firma.Adress = NormalizeNullable(GetFirmRecordValue(record, "adres", "adresfirmy", "address", "ulica", "col2"));
                    firma.Code = NormalizeNullable(GetFirmRecordValue(record, "kod", "kodpocztowy", "zipcode", "postcode", "col3"));
                    firma.City = NormalizeNullable(GetFirmRecordValue(record, "miasto", "miejscowosc", "city", "miejscowoscfirmy", "col4"));
                    firma.Country = NormalizeNullable(GetFirmRecordValue(record, "panstwo", "country"));
                    firma.ContactPerson = NormalizeNullable(GetFirmRecordValue(record, "osobakontaktowa", "kontakt", "contactperson"));
                    firma.NIP = nip;
                    firma.Regon = NormalizeNullable(GetFirmRecordValue(record, "regon", "col9"));
                    firma.Phone = NormalizeNullable(GetFirmRecordValue(record, "telefon", "tel", "phone", "col6"));
                    firma.Faks = NormalizeNullable(GetFirmRecordValue(record, "faks", "fax"));
                    firma.Bank = NormalizeNullable(GetFirmRecordValue(record, "bank"));
                    firma.AccountNumber = NormalizeNullable(GetFirmRecordValue(record, "nrrach", "numerrachunku", "kontobankowe", "accountnumber"));
                    firma.Email = NormalizeNullable(GetFirmRecordValue(record, "email", "emailfirmy", "mail", "col7"));
                    firma.WWW = NormalizeNullable(GetFirmRecordValue(record, "www", "stronawww"));
                    firma.MailingPerson = NormalizeNullable(GetFirmRecordValue(record, "kornazwisko", "mailingperson"));
                    firma.MailingAdress = NormalizeNullable(GetFirmRecordValue(record, "korulica", "mailingadress"));
                    firma.MailingCode = NormalizeNullable(GetFirmRecordValue(record, "korkod", "mailingcode"));
                    firma.MailingCity = NormalizeNullable(GetFirmRecordValue(record, "kormiasto", "mailingcity"));
                    firma.PeselOrNIP = NormalizeNullable(GetFirmRecordValue(record, "pesel", "peselornip"));
                    firma.SeriaINrDowodu = NormalizeNullable(GetFirmRecordValue(record, "dowodseria", "seriainrdowodu"));
                    firma.wydanyDnia = NormalizeNullable(GetFirmRecordValue(record, "dowoddatawyd", "wydanydnia"));
                    firma.WydanyPrzez = NormalizeNullable(GetFirmRecordValue(record, "dowodwydprzez", "wydanyprzez"));
                    firma.DodInfo = NormalizeNullable(GetFirmRecordValue(record, "dodinfo", "uwagi", "opis"));
                    // The discount goes through ParseDecimal and is rounded to a short; an
                    // unparseable value leaves Rabat unchanged.
                    var rabat = GetFirmRecordValue(record, "rabat", "discount");
                    if (Importing.ManualImportParsers.ParseDecimal(rabat).HasValue)
                        firma.Rabat = (short)Math.Round(Importing.ManualImportParsers.ParseDecimal(rabat).Value);

                    // A new group or payment form is saved at once so its generated ID can be
                    // copied into the partner before the partner is added.
                    var grupa = NormalizeNullable(GetFirmRecordValue(record, "grupa", "group"));
                    if (!string.IsNullOrWhiteSpace(grupa)) {
                        var group = uow.GrupyKotrahentow.FirstOrDefault(x => x.Name == grupa);
                        if (group == null) {
                            group = uow.GrupyKotrahentow.Create(isNew: true);
                            group.Name = grupa;
                            uow.GrupyKotrahentow.Add(group);
                            uow.SaveChanges();
                        }
                        firma.KotrahentGrupaID = group.KotrahentGrupaID;
                    }

                    string formaName = NormalizeNullable(GetFirmRecordValue(record, "formaplatnosci", "sposobplatnosci", "payment", "paymentmethod"));
                    if (!string.IsNullOrWhiteSpace(formaName)) {
                        var forma = uow.FormyPlatnosci.FirstOrDefault(x => x.Name == formaName);
                        if (forma == null) {
                            forma = uow.FormyPlatnosci.Create(isNew: true);
                            forma.Name = formaName;
                            uow.FormyPlatnosci.Add(forma);
                            uow.SaveChanges();
                        }
                        firma.FormaPlatnosciID = forma.FormaPlatnosciID;
                    }

                    var termin = NormalizeNullable(GetFirmRecordValue(record, "terminplatnosci", "termin", "paymentterm"));
                    if (!string.IsNullOrWhiteSpace(termin)) {
                        var terminZaplaty = ResolveTerminZaplaty(uow, termin);
                        if (terminZaplaty != null)
                            firma.TerminZaplatyID = terminZaplaty.TerminZaplatyID;
                    }

                    var efaktura = Importing.ManualImportParsers.ParseBool(GetFirmRecordValue(record, "zgodaefaktura", "efaktura"));
                    if (efaktura.HasValue)
                        firma.ZgodaNaEFaktury = efaktura.Value;

                    // ImportedCount grows only after the record has been fully built and added.
                    uow.Kotrahenci.Add(firma);
                    report.ImportedCount++;

                    // After every 100th import the batch is saved and a new unit of work takes the
                    // following records. The final save after the loop covers the last partial
                    // batch.
                    if (report.ImportedCount % 100 == 0) {
                        uow.SaveChanges();
                        uow = CreateUnitOfWork();
                    }
                }
                catch (Exception ex) {
                    report.SkippedCount++;
                    report.Errors.Add(ex.Message);
                }
            }

            uow.SaveChanges();
            RemoveInvalidImportedKotrahents();
            Refresh();
            return report;
        }

        /// <summary>
        /// Shows the report's summary text under the import title, with a warning icon when errors
        /// were recorded and an information icon otherwise.
        /// </summary>
        private void ShowImportReport(Importing.ManualImportReport report, string successNoun) {
            this.MessageBoxService.ShowMessage(
                report.ToMessage(successNoun),
                Properties.Resources.KotrahentCollection_ImportListyFirm,
                MessageButton.OK,
                report.HasErrors ? MessageIcon.Warning : MessageIcon.Information);
        }

        /// <summary>
        /// Dispatches the option chosen in the import dialog. Faktura imports an MDB file through
        /// ImportFirm and shows no report. TXT, CSV and XMLCSV read delimited files with the
        /// default headers, XMLCSV through the CSV picker; Schowek reads the clipboard; XML passes
        /// the names firma, firmy, kontrahent, kontrahenci and record to ParseXmlFile. Any other
        /// option shows a warning.
        /// </summary>
        private void ImportFirmByOption(ManualImportOption option) {
            if (option == ManualImportOption.Faktura) {
                var fileName = OpenFile(Properties.Resources.KotrahentCollection_FirmyMdb, ".mdb");
                if (!string.IsNullOrWhiteSpace(fileName))
                    ImportFirm(fileName);
                return;
            }

            IList<Importing.ManualImportRecord> records = null;
            // For clipboard imports the option name serves as the source label; file imports
            // replace it with the file name.
            var sourceLabel = option.ToString();
            try {
                switch (option) {
                    case ManualImportOption.TXT: {
                            var fileName = OpenFile(Properties.Resources.KotrahentCollection_FiltrTxt, ".txt");
                            if (string.IsNullOrWhiteSpace(fileName))
                                return;
                            records = Importing.ManualImportParsers.ParseDelimitedFile(fileName, ManualFirmDefaultHeaders);
                            sourceLabel = Path.GetFileName(fileName);
                            break;
                        }
                    case ManualImportOption.CSV:
                    case ManualImportOption.XMLCSV: {
                            var fileName = OpenFile(Properties.Resources.KotrahentCollection_FiltrCsv, ".csv");
                            if (string.IsNullOrWhiteSpace(fileName))
                                return;
                            records = Importing.ManualImportParsers.ParseDelimitedFile(fileName, ManualFirmDefaultHeaders);
                            sourceLabel = Path.GetFileName(fileName);
                            break;
                        }
                    case ManualImportOption.Schowek:
                        records = Importing.ManualImportParsers.ParseClipboard(ManualFirmDefaultHeaders);
                        break;
                    case ManualImportOption.XML: {
                            var fileName = OpenFile(Properties.Resources.KotrahentCollection_FiltrXml, ".xml");
                            if (string.IsNullOrWhiteSpace(fileName))
                                return;
                            records = Importing.ManualImportParsers.ParseXmlFile(fileName, "firma", "firmy", "kontrahent", "kontrahenci", "record");
                            sourceLabel = Path.GetFileName(fileName);
                            break;
                        }
                    default:
                        this.MessageBoxService.ShowMessage(Properties.Resources.KotrahentCollection_WybranyFormatNieObslugiwany, Properties.Resources.KotrahentCollection_ImportListyFirm, MessageButton.OK, MessageIcon.Warning);
                        return;
                }

                // A cancelled picker has already returned silently; a source that parses to no
                // records shows a warning instead of importing.
                if (records == null || records.Count == 0) {
                    this.MessageBoxService.ShowMessage(Properties.Resources.KotrahentCollection_NieZnalezionoDanychDoImportu, Properties.Resources.KotrahentCollection_ImportListyFirm, MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                var report = ImportFirmRecords(records, sourceLabel);
                ShowImportReport(report, "firm");
            }
            catch (Exception ex) {
                // Parse errors and any failure of the import as a whole end here and are shown
                // with the exception text.
                this.MessageBoxService.ShowMessage(Properties.Resources.KotrahentCollection_ImportNiePowiodlSie + ex.Message, Properties.Resources.KotrahentCollection_ImportListyFirm, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        private static string OpenFile(string filter, string defaultExtension) {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.DefaultExt = defaultExtension;
            dialog.Filter = filter;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }

        /// <summary>
        /// Imports every row of the ListaFirm table in an MDB file and returns how many partners
        /// were taken in. A missing Access engine shows its dialog once, and any other load failure
        /// shows a warning; both return 0. Groups are created first, then rows are converted one at
        /// a time. Rows that fail are logged and counted, while rows with an unusable name or an
        /// existing name-and-NIP pair are detached.
        /// </summary>
        public int ImportFirm(string fileName) {
            System.Data.DataTable result;
            try {
                result = Importing.MdbHelper.LoadTable(fileName, "Select * from ListaFirm");
            }
            catch (Importing.MdbEngineMissingException) {
                Importing.MdbHelper.ShowAceMissingDialogOnce();
                return 0;
            }
            catch (Exception ex) {
                Helpers.Komunikaty.Ostrzezenie(Desktop2.Properties.Resources.KotrahentCollection_ImportMdbNiePowiodlSie + ex.Message, Desktop2.Properties.Resources.KotrahentCollection_ImportNiedostepny);
                return 0;
            }
            var numer = result.Rows.Count;
            int ilosc = 0;
            var unitOfWork = this.CreateUnitOfWork();
            // Runs before the row loop so that every group named in the file exists when
            // CreateKotrahent looks it up.
            this.CreateAllGroups(unitOfWork, fileName);

            numer = result.Rows.Count;
            // Keys join name and NIP with '|' and compare ignoring case, so "Acme|123" in the file
            // matches "ACME|123" in the database. The key of each accepted row is added as well,
            // so a repeat later in the same file is skipped too.
            var existingFirmKeys = new HashSet<string>(
                unitOfWork.Kotrahenci.Select(x => x.Name + "|" + x.NIP),
                StringComparer.OrdinalIgnoreCase);
            var problemRows = 0;
            foreach (System.Data.DataRow row in result.Rows) {
                Kotrahent kotrahent;
                try {
                    kotrahent = CreateKotrahent(unitOfWork, row);
                }
                catch (Exception exRow) {
                    problemRows++;
                    try { Desktop2.App.LogStartup("ImportFirm: blad wiersza: " + exRow.Message); } catch { }
                    continue;
                }
                if (kotrahent == null) {
                    // pominiety wiersz bez nazwy
                    continue;
                }
                // Repeats the name rule on the returned entity and detaches it when the name is
                // unusable.
                if (IsInvalidCompanyName(kotrahent.Name)) {
                    unitOfWork.Kotrahenci.Detach(kotrahent);
                    continue;
                }
                var firmKey = kotrahent.Name + "|" + kotrahent.NIP;
                if (existingFirmKeys.Contains(firmKey)) {
                    unitOfWork.Kotrahenci.Detach(kotrahent);
                    continue;
                }
                ilosc++;
                try {
					existingFirmKeys.Add(firmKey);
                    // Announces each accepted partner to other view models through the messenger.
                    Messenger.Default.Send(new EntityMessage<Kotrahent, int>(kotrahent.KotrahentID, EntityMessageType.Added));
                    if (ilosc % 100 == 0) {
                        unitOfWork.SaveChanges();
                        unitOfWork = CreateUnitOfWork();
                    }
                } catch (Exception exx) {
                    // A failed batch save leaves the batch's 100 rows unsaved: they count as
                    // problem rows, not imported ones, and the import goes on in a fresh unit of
                    // work. The error is logged.
                    if (ilosc % 100 == 0) {
                        ilosc -= 100;
                        problemRows += 100;
                        unitOfWork = CreateUnitOfWork();
                    }
                    try { Desktop2.App.LogStartup("ImportFirm: blad zapisu: " + exx.Message); } catch { }
                }
            }
            // Saves the last partial batch before the purge and the reload.
            unitOfWork.SaveChanges();

            // The log entry is written only when at least one row failed to convert or save.
            if (problemRows > 0) {
                try { Desktop2.App.LogStartup("ImportFirm: zaimportowano " + ilosc.ToString() + ", bledow wierszy: " + problemRows.ToString()); } catch { }
            }
            this.RemoveInvalidImportedKotrahents();
            this.Refresh();
            return ilosc;
        }

        /// <summary>
        /// Loads every partner into memory, because IsInvalidCompanyName is plain C# that a query
        /// cannot run, and keeps those with unusable names. Each one is removed only when no
        /// Dokumenty, DokumentyMag or DokumentyKasowe row refers to it. This covers all stored
        /// partners, not just imported ones, and saves once at the end.
        /// </summary>
        private void RemoveInvalidImportedKotrahents() {
            var unitOfWork = CreateUnitOfWork();
            var invalidKotrahents = unitOfWork.Kotrahenci
                .ToList()
                .Where(x => IsInvalidCompanyName(x.Name))
                .ToList();

            foreach (var ktr in invalidKotrahents) {
                var hasReferences =
                    unitOfWork.Dokumenty.Any(d => d.KotrahentID == ktr.KotrahentID)
                    || unitOfWork.DokumentyMag.Any(d => d.KotrahentID == ktr.KotrahentID)
                    || unitOfWork.DokumentyKasowe.Any(d => d.KotrahentID == ktr.KotrahentID);

                if (!hasReferences)
                    unitOfWork.Kotrahenci.Remove(ktr);
            }

            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Dialog service registered by the view under the key Import.
        /// </summary>
        protected IDialogService DialogService {
            get { return this.GetRequiredService<IDialogService>("Import"); }
        }

        public ICommand ImportCommand { get; private set; }
        protected ImportFirmViewModel ImportFirmViewModel { get; private set; }
        /// <summary>
        /// Shows the import dialog. Its accept command has an empty body, so pressing it always
        /// closes the dialog, and the option then selected in ImportFirmViewModel is run.
        /// </summary>
        private void OnShowDialogCommandExecute() {
            if (this.ImportFirmViewModel == null)
                this.ImportFirmViewModel = new ImportFirmViewModel();

            var akceptujCommand = new UICommand { Caption = Views.Common.AkceleratorHelper.CaptionAkceptacji(Properties.Resources.Importuj), IsCancel = false, IsDefault = true, };
            akceptujCommand.Command = new DelegateCommand<System.ComponentModel.CancelEventArgs>(x => {
            }, x => true);
            var anulujCommand = new UICommand { Id = MessageBoxResult.Cancel, Caption = Properties.Resources.Anuluj, IsCancel = true, IsDefault = false, };

            if (DialogService.ShowDialog(dialogCommands: new List<UICommand>() { akceptujCommand, anulujCommand, }, title: Properties.Resources.KotrahentCollection_ImportListyFirm, viewModel: this.ImportFirmViewModel) == akceptujCommand) {
                this.ImportFirmByOption(this.ImportFirmViewModel.CurrentOption);
            }
        }

        #region Dialog selection mode

        /// <summary>
        /// Wynik wyboru z widoku wywolanego w trybie dialogowym.
        /// </summary>
        public static Kotrahent DialogSelectionResult { get; set; }

        /// <summary>
        /// Czy widok jest otwarty w trybie wyboru do zwrocenia.
        /// </summary>
        public static bool IsDialogMode { get; set; }

        /// <summary>
        /// Static like the other dialog members, so it is shared by every instance of this view
        /// model.
        /// </summary>
        public static List<Kotrahent> DialogSelectionResults { get; set; } = new List<Kotrahent>();

        /// <summary>
        /// Prefers the grid's selected partner over the row passed in, stores it in the static
        /// DialogSelectionResult and closes the window. With neither available it does nothing.
        /// </summary>
        public void Wstaw(FakturaData.Kotrahent wiersz) {
            var selected = this.SelectedEntity ?? wiersz;
            if (selected == null) return;
            DialogSelectionResult = selected;
            ZamknijOkno();
        }

        /// <summary>
        /// Allows Wstaw whenever a selected partner or a passed row exists, which is the same
        /// condition Wstaw checks.
        /// </summary>
        public bool CanWstaw(FakturaData.Kotrahent wiersz) {
            return this.SelectedEntity != null || wiersz != null;
        }

        /// <summary>
        /// Closes through the current window service when the view supplies one; otherwise it falls
        /// back to the view model's own Close.
        /// </summary>
        private void ZamknijOkno() {
            var windowService = this.GetService<ICurrentWindowService>();
            if (windowService != null) {
                windowService.Close();
            }
            else {
                this.Close();
            }
        }

        #endregion
    }
}
