/*
 * Edits one WezwanieDoZaplaty record through the generic SingleObjectViewModel base, adding
 * lookups for related entities and commands bound by the view. ZbudujRaport turns the text
 * template into report content by replacing $-markers with the entity's current field values. Both
 * printing and mail sending call it, so the preview and the mailed PDF come from the same unsaved
 * state. Commands that overwrite entity fields raise a change notification for Entity so that
 * bound editors re-read them. Each command is created on first access and cached in its backing
 * field.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Ribbon;
using DevExpress.XtraReports.UI;
using FakturaData;
using Desktop2;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using Desktop2.Reports;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class WezwanieDoZaplatyViewModel : SingleObjectViewModel<WezwanieDoZaplaty, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Creation goes through ViewModelSource so the generated POCO subclass can add change
        /// notification to virtual properties such as DrukujAdresKoperta; 'new' hides the base
        /// class's Create.
        /// </summary>
        public static new WezwanieDoZaplatyViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new WezwanieDoZaplatyViewModel(unitOfWorkFactory));
        }

        /// <summary>
        /// A null factory falls back to the default one from UnitOfWorkSource; the
        /// WezwaniaDoZaplaty repository selector and the Podpis selector are handed to the base
        /// class.
        /// </summary>
        protected WezwanieDoZaplatyViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.WezwaniaDoZaplaty, x => x.Podpis) { }

        /// <summary>
        /// Each lookup reads the repository named in its second lambda from the unit of work;
        /// LookUpDokumenty is also searched by ChangeDokument.
        /// </summary>
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci { get { return GetLookUpEntitiesViewModel(x => x.LookUpKotrahenci, x => x.Kotrahenci); } }
        public IEntitiesViewModel<Dokument> LookUpDokumenty { get { return GetLookUpEntitiesViewModel(x => x.LookUpDokumenty, x => x.Dokumenty); } }
        public IEntitiesViewModel<KontoBankowe> LookUpKontaBankowe { get { return GetLookUpEntitiesViewModel(x => x.LookUpKontaBankowe, x => x.KontaBankowe); } }
        public IEntitiesViewModel<TypWezwania> LookUpTypyWezwania { get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyWezwania, x => x.TypyWezwania); } }

        protected override WezwanieDoZaplaty CreateEntity()
        {
            var e = base.CreateEntity();
            // The local current time becomes the base date for both $DATA_DZISIAJ and the computed
            // $DATA_PLATNOSCI marker.
            e.DataWezwania = DateTime.Now;
            return e;
        }

        #region Drukowanie

        private ICommand _DrukujCommand;
        public ICommand DrukujCommand
        {
            get
            {
                if (_DrukujCommand == null) { _DrukujCommand = new DelegateCommand(Drukuj); }
                return _DrukujCommand;
            }
        }

        // Czy dodawać adres odbiorcy na kopercie
        public virtual bool DrukujAdresKoperta { get; set; }

        private void Drukuj()
        {
            // A new report is built on every call, so the preview shows the entity's current
            // values, including edits not yet saved.
            PrintHelper.ShowPrintPreview(Application.Current.MainWindow, this.ZbudujRaport());
        }

        private WezwanieReport ZbudujRaport()
        {
            var report = new WezwanieReport();

            // Text priority is the entity's own text, then the type's default text only when the
            // own text is null or empty (whitespace-only text is kept), then an empty string.
            string tresc = Entity.WezwanieText;

            // Jeżeli pole pozostało puste, spróbuj skorzystać z szablonu wybranego typu
            if (string.IsNullOrEmpty(tresc) && Entity.TypWezwania != null)
            {
                tresc = Entity.TypWezwania.DomyslnyTekst;
            }

            // Guarantees a non-null string before the chain of Replace calls below.
            if (tresc == null) tresc = "";

            // Definicje markerów w Twoim szablonie
            tresc = tresc.Replace("TYTU\\u321\\'a3=", ""); // Zabezpieczenie przed błędami konwersji
            tresc = tresc.Replace("TYTU\\u321?=", "");     // Inny możliwy wariant
            tresc = tresc.Replace("TYTUŁ=", "");           // Standardowe markery

            // Dane Sprzedawcy (Podatnik)
            tresc = tresc.Replace("$NADAWCA", Entity.Podatnik?.Name ?? "");
            // A missing Podatnik, or a missing field on it, turns the marker into an empty string
            // rather than leaving it in the text.
            tresc = tresc.Replace("$ADRES_NADAWCY", Entity.Podatnik?.Adress ?? "");
            tresc = tresc.Replace("$KOD_NADAWCY", Entity.Podatnik?.Code ?? "");
            tresc = tresc.Replace("$MIEJSCOWOSC_NADAWCY", Entity.Podatnik?.City ?? "");
            tresc = tresc.Replace("$NIP_NADAWCY", Entity.Podatnik?.NIP ?? "");
            tresc = tresc.Replace("$TELEFON_NADAWCY", Entity.Podatnik?.Phone ?? "");

            // Dane Kontrahenta (Odbiorca)
            tresc = tresc.Replace("$NAZWA_FIRMY", Entity.Kotrahent?.Name ?? "");
            tresc = tresc.Replace("$ADRES_FIRMY", Entity.Kotrahent?.Adress ?? "");
            tresc = tresc.Replace("$KOD_FIRMY", Entity.Kotrahent?.Code ?? "");
            tresc = tresc.Replace("$MIEJSCOWOSC_FIRMY", Entity.Kotrahent?.City ?? "");

            // Daty i kwoty
            tresc = tresc.Replace("$DATA_DZISIAJ", Entity.DataWezwania.ToShortDateString());
            // A non-blank NumeryFaktur wins; otherwise the linked document's number is used, and
            // an empty string when there is no document.
            tresc = tresc.Replace("$NUMER_FAKTURY", !string.IsNullOrWhiteSpace(Entity.NumeryFaktur) ? Entity.NumeryFaktur : ((FakturaData.DokumentBase?)Entity.Dokument)?.NumerDokumentu ?? "");
            // ToShortDateString formats with the current culture, so the date layout follows the
            // machine's regional settings.
            tresc = tresc.Replace("$Z_DNIA", Entity.DataDokumentu.ToShortDateString());
            tresc = tresc.Replace("$TERMIN_PLATNOSCI", Entity.DataPlatnosci.ToShortDateString());
            tresc = tresc.Replace("$KONTO", FakturaData.KontoBankoweFormat.Opisz(Entity.KontoBankowe));
            tresc = tresc.Replace("$DNI", Entity.Termin.ToString());
            // Amounts always get two decimals, e.g. 1234.5 becomes "1234.50", with the current
            // culture's decimal separator.
            tresc = tresc.Replace("$KWOTA", Entity.Kwota.ToString("0.00"));
            // Computed rather than stored: DataWezwania plus Termin days, e.g. an issue on 1 March
            // with Termin 14 gives 15 March. $TERMIN_PLATNOSCI uses the stored DataPlatnosci
            // instead.
            tresc = tresc.Replace("$DATA_PLATNOSCI", Entity.DataWezwania.AddDays(Entity.Termin).ToShortDateString());
            tresc = tresc.Replace("$PODPIS", Entity.Podpis ?? "");

            report.Content = tresc;

            // Dodawanie adresu odbiorcy w okienku koperty
            if (DrukujAdresKoperta && Entity.Kotrahent != null)
            {
                string daneAdresata = Entity.Kotrahent.Name;
                string adresUlica = Entity.Kotrahent.Adress;
                // Trim removes the joining space when one part is missing, e.g. a null Code with
                // City "X" gives "X".
                string adresMiasto = (Entity.Kotrahent.Code + " " + Entity.Kotrahent.City).Trim();

                report.UstawAdresKoperta(daneAdresata, adresUlica, adresMiasto);
            }

            return report;
        }
        #endregion

        #region Wysylka mailem

        protected IDialogService DialogServiceSendMail
        {
            // Resolves the dialog service registered under the key "SendMail"; the mail helper
            // uses it to show the send dialog.
            get { return this.GetRequiredService<IDialogService>("SendMail"); }
        }

        private ICommand _WyslijMailemCommand;
        public ICommand WyslijMailemCommand
        {
            get
            {
                if (_WyslijMailemCommand == null) { _WyslijMailemCommand = new DelegateCommand(WyslijMailem); }
                return _WyslijMailemCommand;
            }
        }

        /// <summary>
        /// An async void command handler: the command returns at the first await and the send
        /// finishes later. The recipient is the contractor's Email, and only when that is blank the
        /// address EmailService derives from the linked document.
        /// </summary>
        private async void WyslijMailem()
        {
            /* email odbiorcy: najpierw adres kontrahenta z wezwania, a gdy go brak, adres z dokumentu */
            string docelowyEmail = Entity.Kotrahent?.Email;
            if (string.IsNullOrWhiteSpace(docelowyEmail))
                docelowyEmail = EmailService.AdresDlaDokumentu(Entity.Dokument);
            string docNum = string.IsNullOrWhiteSpace(Entity.NumeryFaktur) ? (Entity.Dokument != null ? Entity.Dokument.NumerDokumentu : "") : Entity.NumeryFaktur;

            /* szablon z ustawien */
            SzablonEmailService.WypelnionySzablon szablon = SzablonEmailService.PrzygotujZWezwania(Entity.TypWezwania != null ? Entity.TypWezwania.TypWezwaniaEnum : TypWezwaniaEnum.Przypomnienie, docNum, Entity.DataDokumentu, Entity.DataPlatnosci, Entity.Kwota, Entity.Podatnik, Entity.Kotrahent, Entity.Termin, KontoBankoweFormat.Opisz(Entity.KontoBankowe));

            // The document ID and type are copied into locals before the await so the history
            // callback records the values from send time, even if Entity changes meanwhile. A
            // missing type falls back to Przypomnienie, as the template call does.
            int dokumentID = Entity.DokumentID;
            TypWezwaniaEnum rodzaj = Entity.TypWezwania != null ? Entity.TypWezwania.TypWezwaniaEnum : TypWezwaniaEnum.Przypomnienie;
            // The report is passed as a factory, so ZbudujRaport runs inside the helper rather
            // than here; the last callback stores the used address and error value through
            // HistoriaWysylkiService.
            await WysylkaMailHelper.WyslijRaportMailem(
                DialogServiceSendMail,
                MessageBoxService,
                "Wysyłanie wezwania do zapłaty",
                szablon,
                "Wezwanie do zapłaty - " + docNum,
                "W załączniku przesyłamy wezwanie do zapłaty dotyczące dokumentu " + docNum + ".",
                docelowyEmail,
                () => ZbudujRaport(),
                "wezwanie.pdf",
                (adresDoWyslania, blad) => HistoriaWysylkiService.Zapisz(dokumentID, rodzaj, adresDoWyslania, blad));
        }

        #endregion
        #region Szablony i Typy

        private ICommand _PrzywrocDomyslnyTekstCommand;
        public ICommand PrzywrocDomyslnyTekstCommand
        {
            get
            {
                if (_PrzywrocDomyslnyTekstCommand == null) { _PrzywrocDomyslnyTekstCommand = new DelegateCommand(PrzywrocDomyslnyTekst); }
                return _PrzywrocDomyslnyTekstCommand;
            }
        }

        private void PrzywrocDomyslnyTekst()
        {
            // Overwrites any typed text with the type's default; without a selected type nothing
            // changes.
            if (Entity.TypWezwania != null)
            {
                Entity.WezwanieText = Entity.TypWezwania.DomyslnyTekst;
                // The notification is raised for Entity as a whole so bindings through it pick up
                // the new text.
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        private ICommand _ChangeTypeCommand;
        public ICommand ChangeTypeCommand
        {
            get
            {
                if (_ChangeTypeCommand == null) { _ChangeTypeCommand = new DelegateCommand(ChangeType); }
                return _ChangeTypeCommand;
            }
        }

        private void ChangeType()
        {
            // Only new records take the type's default text, so changing the type on a saved
            // record keeps its existing text.
            if (Entity.TypWezwania != null && this.IsNew())
            {
                /* tylko przy nowym wezwaniu, nie psuje edytowanych */
                Entity.WezwanieText = Entity.TypWezwania.DomyslnyTekst;
                this.RaisePropertyChanged(x => x.Entity);
            }
        }
        #endregion

        #region Dokument korygowany

        private ICommand _ChangeDokumentKorygowanyCommand;
        public ICommand ChangeDokumentKorygowanyCommand
        {
            get
            {
                if (_ChangeDokumentKorygowanyCommand == null) { _ChangeDokumentKorygowanyCommand = new DelegateCommand(ChangeDokument); }
                return _ChangeDokumentKorygowanyCommand;
            }
        }

        /// <summary>
        /// Copies data from the selected document into the entity. Entity.Dokument is used only if
        /// it already matches DokumentID, because after a selection change it may still point to
        /// the previous document; otherwise the document is looked up in LookUpDokumenty.
        /// </summary>
        private void ChangeDokument()
        {
            if (Entity == null || Entity.DokumentID == 0) { return; }
            Dokument dok = Entity.Dokument;
            if (dok == null || dok.DokumentID != Entity.DokumentID)
                dok = LookUpDokumenty.Entities.FirstOrDefault(x => x.DokumentID == Entity.DokumentID);
            if (dok == null) { return; }
            // A document without a contractor or Podatnik keeps the entity's current IDs instead
            // of clearing them.
            Entity.KotrahentID = dok.KotrahentID ?? Entity.KotrahentID;
            Entity.PodatnikID = dok.PodatnikID ?? Entity.PodatnikID;
            Entity.Kwota = dok.Pozostalo;
            Entity.DataDokumentu = dok.DataWystawienia;
            int iloscDni = dok.TerminZaplaty != null ? dok.TerminZaplaty.IloscDni : 0;
            // The due date is the issue date plus the payment-term days, e.g. 10 days after the
            // issue date; no term, or 0 days, leaves it equal to the issue date.
            Entity.DataPlatnosci = iloscDni > 0 ? dok.DataWystawienia.AddDays(iloscDni) : dok.DataWystawienia;
            this.RaisePropertyChanged(x => x.Entity);
        }
        #endregion

        #region Nowy kontrahent

        private ICommand _AddNewKotrahentCommand;
        public ICommand AddNewKotrahentCommand
        {
            get
            {
                if (_AddNewKotrahentCommand == null) { _AddNewKotrahentCommand = new DelegateCommand(AddNewKotrahent); }
                return _AddNewKotrahentCommand;
            }
        }

        private void AddNewKotrahent()
        {
            // Opens a new-contractor editor through the document services returned by DlaEdytora
            // for this view model.
            NewKotrahentCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
        }
        #endregion
    }
}
