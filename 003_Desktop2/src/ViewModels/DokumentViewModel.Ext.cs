/*
 * Adds counterparty lookups, GUS registry searches by NIP, postal code to city lookups and
 * document numbering to the document editor view model, along with the view state that depends on
 * the document type. Buyer data lives in view-model properties such as NazwaFirmy and NIPFirmy,
 * while payer data lives on Entity. Buyer changes therefore raise notifications for the view
 * model's own properties, and payer changes raise Entity. ChangeDokumentType and
 * CalculateDokumentNumber do nothing while _inicjalizacjaDokumentu is set. Existing counterparties
 * and numbering settings open in editors obtained from DocumentServices.DlaEdytora.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.Utils;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Data;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public partial class DokumentViewModel : SingleObjectViewModel<Dokument, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Finds the buyer's counterparty by NIP when the NIP has at least ten digits, and by name
        /// plus address otherwise. If the NIP is long enough but nothing matches, the method
        /// returns null without trying the name.
        /// </summary>
        Kotrahent ZnajdzKotrahentaDlaNabywcy()
        {
            var nip = TylkoCyfry(NIPFirmy);

            if (nip.Length >= 10)
            {
                // The last six digits narrow the database query. For example, "1234567890" gives
                // "567890", so a stored NIP is a candidate only if those six digits appear in it
                // contiguously.
                var fragment = nip.Substring(nip.Length - 6);
                var kandydaci = UnitOfWork.Kotrahenci
                    .Where(x => x.NIP != null && x.NIP.Contains(fragment))
                    .ToList();

                // The exact digit comparison runs in memory. A stored "9991234567890" contains the
                // fragment but has different digits, so it is rejected.
                return kandydaci.FirstOrDefault(x => TylkoCyfry(x.NIP) == nip);
            }

            // Null becomes empty before Trim. An empty address therefore matches only a stored
            // address that is null or whitespace.
            var nazwa = (NazwaFirmy ?? string.Empty).Trim();
            var adres = (Adresfirmy ?? string.Empty).Trim();

            if (nazwa.Length == 0)
                return null;

            var kandydaciPoNazwie = UnitOfWork.Kotrahenci
                .Where(x => x.Name != null && x.Name.Contains(nazwa))
                .ToList();

            // The database Contains only narrows the list. The final match needs the trimmed name
            // and the trimmed address to be equal, ignoring case.
            return kandydaciPoNazwie.FirstOrDefault(x =>
                string.Equals((x.Name ?? "").Trim(), nazwa, StringComparison.OrdinalIgnoreCase) &&
                string.Equals((x.Adress ?? "").Trim(), adres, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Keeps only the ASCII digits 0 to 9, so "PL 12-34" gives "1234". Null or empty input
        /// gives an empty string.
        /// </summary>
        private static string TylkoCyfry(string tekst)
        {
            if (string.IsNullOrEmpty(tekst))
                return string.Empty;

            return new string(tekst.Where(c => c >= '0' && c <= '9').ToArray());
        }

        /// <summary>
        /// Returns true if any of name, address or city holds non-whitespace text. NIP and postal
        /// code are not checked.
        /// </summary>
        private bool MaRecznieWpisaneDaneNabywcy()
        {
            return !string.IsNullOrWhiteSpace(NazwaFirmy)
                || !string.IsNullOrWhiteSpace(Adresfirmy)
                || !string.IsNullOrWhiteSpace(MiejscowoscFirmy);
        }


        /// <summary>
        /// Opens a new-entity editor for OdbiorcaDokumentu. InitNewWystawca runs on the created
        /// record before it is shown.
        /// </summary>
        public virtual void AddNewWystawca()
        {
            var documentService = DocumentServices.DlaEdytora(this);
            var viewModel = OdbiorcaDokumentuCollectionViewModel.Create(null);
            documentService.ShowNewEntityDocument(viewModel, InitNewWystawca);
        }

        private void InitNewWystawca(OdbiorcaDokumentu odbiorca)
        {
            // The new record starts with isOdbiorca cleared.
            odbiorca.isOdbiorca = false;
        }

        /// <summary>
        /// Looks up the buyer's NIP in the GUS registry, links or creates a matching counterparty,
        /// and then overwrites the buyer fields with the registry data.
        /// </summary>
        public virtual void SearchGUSKotrahent()
        {
            string nip = System.Text.RegularExpressions.Regex.Replace(NIPFirmy ?? "", "[^0-9]", "");

            // A NIP with no digits returns silently, before any login is attempted.
            if (string.IsNullOrEmpty(nip))
                return;

            try
            {
                var sessionId = GusService.Login();
                // A null session means the login failed, and a warning is shown. A null company
                // means the NIP was not found, and a different warning is shown.
                if (sessionId == null)
                {
                    MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_GusBrakPolaczenia, Resources.DokumentExt_GusTytul,
                        MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                var company = GusService.SearchByNip(nip, sessionId);
                if (company == null)
                {
                    MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_GusNieZnaleziono, Resources.DokumentExt_GusTytul,
                        MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                // The local match compares the stored NIP for exact equality with the digit-only
                // string.
                var kotrahent = UnitOfWork.Kotrahenci.FirstOrDefault(x => x.NIP == nip);

                if (kotrahent != null)
                {
                    Entity.KotrahentID = kotrahent.KotrahentID;
                    Entity.Kotrahent = kotrahent;
                }
                else
                {
                    // A missing counterparty is created from the registry data with price level 1
                    // and saved at once. SaveChanges assigns KotrahentID, which is then copied
                    // into Entity.
                    kotrahent = UnitOfWork.Kotrahenci.Create(true);
                    kotrahent.Name = company.Name;
                    kotrahent.Adress = company.Adress;
                    kotrahent.Code = company.Code;
                    kotrahent.City = company.City;
                    kotrahent.NIP = nip;
                    kotrahent.Regon = company.Regon;
                    // Prefers the payment form flagged Domyslna, then the first one. If there are
                    // none, FormaPlatnosciID is left as created.
                    var domyslnaForma = UnitOfWork.FormyPlatnosci.FirstOrDefault(x => x.Domyslna) ?? UnitOfWork.FormyPlatnosci.FirstOrDefault();
                    if (domyslnaForma != null)
                        kotrahent.FormaPlatnosciID = domyslnaForma.FormaPlatnosciID;
                    kotrahent.PoziomCenowyID = 1;
                    UnitOfWork.SaveChanges();

                    Entity.Kotrahent = kotrahent;
                    Entity.KotrahentID = kotrahent.KotrahentID;
                }

                // The lookup collections are reloaded after the possible insert, before the buyer
                // fields change.
                RefreshLookUpCollections(true);

                // The buyer fields are overwritten with registry values even when an existing
                // counterparty matched. NIPFirmy becomes its digit-only form.
                NazwaFirmy = company.Name;
                NIPFirmy = nip;
                MiejscowoscFirmy = company.City;
                KodFirmy = company.Code;
                Adresfirmy = company.Adress;
                RegonFirmy = company.Regon;

                // Raises a notification for every property and then for Entity, so the bound
                // fields and the Entity-based bindings both refresh.
                this.RaisePropertiesChanged();
                this.RaisePropertyChanged(x => x.Entity);
            }
            catch (Exception ex)
            {
                MessageBoxServiceDokument.ShowMessage(string.Format(Resources.DokumentExt_GusBladWyszukiwania, ex.Message),
                    Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Error);
            }
        }

        /// <summary>
        /// Uses the same GUS flow as SearchGUSKotrahent, but writes only the payer fields on Entity
        /// and never reads or writes the counterparty table.
        /// </summary>
        public virtual void SearchGUSPlatnik()
        {
            // The ?. operator lets the NIP be built before the Entity null check that follows.
            string nip = System.Text.RegularExpressions.Regex.Replace(Entity?.NIPPlatnika ?? "", "[^0-9]", "");

            if (string.IsNullOrEmpty(nip) || Entity == null)
                return;

            try
            {
                var sessionId = GusService.Login();
                if (sessionId == null)
                {
                    MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_GusBrakPolaczenia, Resources.DokumentExt_GusTytul,
                        MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                var company = GusService.SearchByNip(nip, sessionId);
                if (company == null)
                {
                    MessageBoxServiceDokument.ShowMessage(Resources.DokumentExt_GusNieZnaleziono, Resources.DokumentExt_GusTytul,
                        MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                Entity.NazwaPlatnika = company.Name;
                // The payer NIP is replaced by its digit-only form.
                Entity.NIPPlatnika = nip;
                Entity.MiejscowoscPlatnika = company.City;
                Entity.KodPlatnika = company.Code;
                Entity.AdresPlatnika = company.Adress;
                Entity.RegonPlatnika = company.Regon;

                this.RaisePropertyChanged(x => x.Entity);
                this.RaisePropertiesChanged();
            }
            catch (Exception ex)
            {
                MessageBoxServiceDokument.ShowMessage(string.Format(Resources.DokumentExt_GusBladWyszukiwania, ex.Message),
                    Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Error);
            }
        }


        /// <summary>
        /// Sets the buyer's city from the postal code, but only when the code is exactly six
        /// characters long. The spreadsheet XLS/Kody.xls next to the executable is read again on
        /// every call.
        /// </summary>
        public virtual void FindKodPocztowy()
        {
            if (KodFirmy != null && KodFirmy.Length == 6)
            {
                var excelPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XLS", "Kody.xls");
                DataTable codes = DaneHelper.GetDataFromExcel(excelPath);
                // Removing the dash turns "12-345" into "12345". A six-character code without a
                // dash is compared unchanged.
                string kod = KodFirmy.Replace("-", "");

                foreach (DataRow row in codes.Rows)
                {
                    // Column 1 holds the code and column 0 the city, compared as text. The first
                    // matching row wins, and no match leaves the city as it was.
                    if (row[1] != null && row[1].ToString() == kod)
                    {
                        MiejscowoscFirmy = row[0].ToString();
                        this.RaisePropertyChanged(x => x.MiejscowoscFirmy);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same lookup for the payer's postal code. Because the city is stored on Entity,
        /// Entity is raised instead of a view-model property.
        /// </summary>
        public virtual void FindKodPocztowyPlatnik()
        {
            if (Entity == null || Entity.KodPlatnika == null || Entity.KodPlatnika.Length != 6)
                return;

            var excelPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XLS", "Kody.xls");
            DataTable codes = DaneHelper.GetDataFromExcel(excelPath);
            string kod = Entity.KodPlatnika.Replace("-", "");

            foreach (DataRow row in codes.Rows)
            {
                if (row[1] != null && row[1].ToString() == kod)
                {
                    Entity.MiejscowoscPlatnika = row[0].ToString();
                    this.RaisePropertyChanged(x => x.Entity);
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the numbering settings for the document's type. It needs both a type and a number
        /// to be present.
        /// </summary>
        public virtual void ShowNumeracja()
        {
            if (Entity.TypDokumentu != null && Entity.NumerDokumentu != null)
            {
                var typ = Entity.TypDokumentu.TypyDokumentowEnum;
                int id = -1;
                // Uses a separate FakturaDBContext rather than UnitOfWork and takes the first
                // numbering entry whose type has the same enum value. If none exists, no editor
                // opens.
                using var ctx = new FakturaData.FakturaDBContext();
                var it = ctx.Numeracje.Where(x => x.TypDokumentu.TypyDokumentowEnum == typ).FirstOrDefault();
                if (it != null)
                {
                    id = it.NumeracjaID;

                    var ds = DocumentServices.DlaEdytora(this);
                    ds.ShowExistingEntityDocument<Numeracja, int>(this, id);
                }
            }
        }

        public virtual void VirtualKeyboard()
        {
            // Starts the on-screen keyboard program osk.exe.
            System.Diagnostics.Process.Start("osk.exe");
        }

        /// <summary>
        /// Finds the payer's counterparty in three tiers: the digit-only NIP, then exact name plus
        /// postal code, then exact name alone. Name and code comparisons are case-sensitive and
        /// untrimmed.
        /// </summary>
        Kotrahent FindPlatnikKotrahent()
        {
            if (Entity == null) return null;

            // All counterparties are loaded into memory, so the NIP can be compared with
            // separators ignored on both sides. For example, "123 456 78 90" matches a stored
            // "123-456-78-90".
            var kotrahenci = UnitOfWork.Kotrahenci.ToList();
            var nip = Regex.Replace(Entity.NIPPlatnika ?? "", "[^0-9]", "");

            if (!string.IsNullOrWhiteSpace(nip))
            {
                var byNip = kotrahenci.FirstOrDefault(x => Regex.Replace(x.NIP ?? "", "[^0-9]", "") == nip);
                if (byNip != null) return byNip;
            }

            if (!string.IsNullOrWhiteSpace(Entity.NazwaPlatnika) && !string.IsNullOrWhiteSpace(Entity.KodPlatnika))
            {
                var byNameAndCode = kotrahenci.FirstOrDefault(x =>
                    x.Name == Entity.NazwaPlatnika &&
                    x.Code == Entity.KodPlatnika);
                if (byNameAndCode != null) return byNameAndCode;
            }

            if (!string.IsNullOrWhiteSpace(Entity.NazwaPlatnika))
                return kotrahenci.FirstOrDefault(x => x.Name == Entity.NazwaPlatnika);

            return null;
        }

        /// <summary>
        /// Fills a new counterparty from the payer fields. The NIP is copied exactly as typed, and
        /// the payment form only when its ID is positive.
        /// </summary>
        void InitNewPlatnikKotrahent(Kotrahent kotrahent)
        {
            if (Entity == null || kotrahent == null)
                return;

            kotrahent.Name = Entity.NazwaPlatnika;
            kotrahent.Adress = Entity.AdresPlatnika;
            kotrahent.NIP = Entity.NIPPlatnika;
            kotrahent.Code = Entity.KodPlatnika;
            kotrahent.City = Entity.MiejscowoscPlatnika;

            if (Entity.FormaPlatnosciID != null && Entity.FormaPlatnosciID > 0)
                kotrahent.FormaPlatnosciID = Entity.FormaPlatnosciID;
        }

        /// <summary>
        /// Opens the editor only when the navigation property Kotrahent is loaded. The ID passed is
        /// KotrahentID, or 0 when it is null.
        /// </summary>
        public virtual void EditKotrahent()
        {
            if (Entity != null && Entity.Kotrahent != null)
            {
                int id = Entity.KotrahentID.GetValueOrDefault();
                DocumentServices.DlaEdytora(this).ShowExistingEntityDocument<Kotrahent, int>(this, id);
            }
        }

        /// <summary>
        /// Opens the counterparty found by FindPlatnikKotrahent, or shows an information message
        /// when none matches.
        /// </summary>
        public virtual void EditPlatnik()
        {
            var kotrahent = FindPlatnikKotrahent();
            if (kotrahent == null)
            {
                MessageBoxServiceDokument.ShowMessage(
                    Properties.Resources.DokumentView_NieZnalezionoPlatnikaWBazieKontrahentow,
                    Properties.Resources.DokumentView_BrakPlatnika,
                    MessageButton.OK,
                    MessageIcon.Information);
                return;
            }

            DocumentServices.DlaEdytora(this).ShowExistingEntityDocument<Kotrahent, int>(this, kotrahent.KotrahentID);
        }

        /// <summary>
        /// Opens a new counterparty editor, and InitNewPlatnikKotrahent pre-fills it from the payer
        /// fields on Entity.
        /// </summary>
        public virtual void AddPlatnikToBaza()
        {
            var documentService = DocumentServices.DlaEdytora(this);
            if (Entity == null)
                return;

            documentService.ShowNewEntityDocument<Kotrahent>(this, InitNewPlatnikKotrahent);
        }

        /// <summary>
        /// The command is created on first access and cached in its backing field. The other
        /// command properties below follow the same pattern.
        /// </summary>
        public ICommand ChangePlatnikCommand => _ChangePlatnikCommand ?? (_ChangePlatnikCommand = new DelegateCommand(ChangePlatnik));

        /// <summary>
        /// Copies the counterparty whose name equals the trimmed payer name into the payer fields.
        /// With no match, the typed text stays and nothing is raised.
        /// </summary>
        public virtual void ChangePlatnik()
        {
            if (Entity == null || string.IsNullOrWhiteSpace(Entity.NazwaPlatnika))
                return;

            var selectedName = Entity.NazwaPlatnika.Trim();
            var kotrahent = UnitOfWork.Kotrahenci.FirstOrDefault(x => x.Name == selectedName);
            if (kotrahent == null)
                return;

            // Regon is not copied here, unlike in the GUS payer search.
            Entity.NazwaPlatnika = kotrahent.Name;
            Entity.AdresPlatnika = kotrahent.Adress;
            Entity.NIPPlatnika = kotrahent.NIP;
            Entity.KodPlatnika = kotrahent.Code;
            Entity.MiejscowoscPlatnika = kotrahent.City;
            this.RaisePropertyChanged(x => x.Entity);
            this.RaisePropertiesChanged();
        }


        public ICommand AddNewMagazynCommand => _AddNewMagazynCommand ?? (_AddNewMagazynCommand = new DelegateCommand(AddNewMagazyn));
        public ICommand AddNewKotrahentCommand => _AddNewKotrahentCommand ?? (_AddNewKotrahentCommand = new DelegateCommand(AddKotrahent));
        public ICommand AddNewTerminZaplatyCommand => _AddNewTerminZaplatyCommand ?? (_AddNewTerminZaplatyCommand = new DelegateCommand(AddNewTerminZaplaty));
        public ICommand AddNewWalutaCommand => _AddNewWalutaCommand ?? (_AddNewWalutaCommand = new DelegateCommand(AddNewWaluta));
        public ICommand AddNewSposobPlatnosciCommand => _AddNewSposobPlatnosciCommand ?? (_AddNewSposobPlatnosciCommand = new DelegateCommand(AddNewSposobPlatnosci));

        public ICommand ChangeDokumentTypeCommand => _ChangeDokumentTypeCommand ?? (_ChangeDokumentTypeCommand = new DelegateCommand(ChangeDokumentType));

        /// <summary>
        /// Holds the NumerAsInt from the last number calculation. It is set to 0 when a new
        /// document switches to a purchase type.
        /// </summary>
        public int CurrentNumber { get; set; }

        void ChangeDokumentType()
        {
            if (_inicjalizacjaDokumentu)
                return;

            // The type field sets only TypDokumentuID; the navigation can still hold the previous
            // type, so it is looked up again.
            if (Entity.TypDokumentu?.TypDokumentuID != Entity.TypDokumentuID)
                Entity.TypDokumentu = UnitOfWork.TypyDokumentow.FirstOrDefault(x => x.TypDokumentuID == Entity.TypDokumentuID);
            // A null type here means TypDokumentuID matched no row, and then nothing is reapplied.
            if (Entity.TypDokumentu != null)
            {
                ApplyCommercialInvoiceLanguage(Entity.TypDokumentu.TypyDokumentowEnum);
                // IsNew() lets ApplyDokumentTypeViewState renumber only unsaved documents. The
                // header, title and bank account state are refreshed after it.
                ApplyDokumentTypeViewState(Entity.TypDokumentu, IsNew());
                RefreshDokumentNaglowek();
                UpdateTitle();
                RefreshBankAccountState();
                this.RaisePropertyChanged(x => x.Entity);
            }
        }

        /// <summary>
        /// Calculates the number only for new documents that are not purchase documents.
        /// Calculations fills the year, month and sequence parts through ref arguments.
        /// </summary>
        public virtual void CalculateDokumentNumber()
        {
            if (_inicjalizacjaDokumentu)
                return;

            if (Entity == null || Entity.TypDokumentu == null || !IsNew())
                return;

            if (DokumentTypy.CzyDokumentZakupu(Entity.TypDokumentu.TypyDokumentowEnum))
                return;

            int numerMiesiaca = 0;
            int numerRoku = 0;
            int numerAsInt = 0;

            Entity.NumerDokumentu = Calculations.CalculateDokumentNumber(
                Entity.DataWystawienia,
                Entity.TypDokumentuID,
                Entity.TypDokumentu.TypyDokumentowEnum,
                ref numerRoku,
                ref numerMiesiaca,
                ref numerAsInt,
                Entity);

            // The parts are stored on Entity next to the formatted number, and the sequence part
            // also goes to CurrentNumber.
            Entity.NumerAsInt = numerAsInt;
            Entity.NumerMiesiaca = numerMiesiaca;
            Entity.NumerRoku = numerRoku;

            CurrentNumber = numerAsInt;
            UpdateTitle();
            this.RaisePropertyChanged(x => x.Entity);
        }

        /// <summary>
        /// Applies type-specific numbering, labels and visibility to targetEntity when one is
        /// given, otherwise to Entity. Each call gets a number from Interlocked.Increment so that
        /// its ENTER and EXIT timing lines can be paired in the startup log.
        /// </summary>
        void ApplyDokumentTypeViewState(TypDokumentu? typ, bool isNewDocument = false, Dokument? targetEntity = null)
        {
            var stopwatch = Stopwatch.StartNew();
            var idx = Interlocked.Increment(ref _perfLicznikApplyTyp);
            App.LogStartup($"PERF: ApplyDokumentTypeViewState #{idx} ENTER (isNew={isNewDocument}).");

            try
            {
                var entity = targetEntity ?? Entity;
                // This early return still passes through the finally block, so the EXIT line is
                // always logged.
                if (typ == null || entity == null)
                    return;
                if (isNewDocument)
                {
                    // A new purchase document loses its number parts, and its reservation is
                    // released through NumeracjaRezerwacje.Zwolnij. A sales type gets a freshly
                    // calculated number instead.
                    if (DokumentTypy.CzyDokumentZakupu(typ.TypyDokumentowEnum))
                    {
                        entity.NumerDokumentu = "";
                        entity.NumerAsInt = 0;
                        entity.NumerMiesiaca = 0;
                        entity.NumerRoku = 0;
                        CurrentNumber = 0;
                        Desktop2.Common.Utils.NumeracjaRezerwacje.Zwolnij(entity);
                    }
                    else
                    {
                        int nextNumer = 0;
                        int numerRoku = 0;
                        int numerMiesiaca = 0;
                        entity.NumerDokumentu = Calculations.CalculateDokumentNumber(
                            entity.DataWystawienia,
                            entity.TypDokumentuID,
                            typ.TypyDokumentowEnum,
                            ref numerRoku,
                            ref numerMiesiaca,
                            ref nextNumer,
                            entity);
                        entity.NumerAsInt = nextNumer;
                        entity.NumerMiesiaca = numerMiesiaca;
                        entity.NumerRoku = numerRoku;
                        CurrentNumber = nextNumer;
                    }

                    // A new FVSprzedaz document defaults to the settlement method named "Metoda
                    // kasowa", if the lookup is loaded and contains it.
                    if (typ.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz)
                    {
                        var metodaKasowa = LookUpSposobyRozliczenia?.Entities?.FirstOrDefault(x => x.Name == "Metoda kasowa");
                        if (metodaKasowa != null)
                            entity.SposobRozliczeniaID = metodaKasowa.SposobRozliczeniaID;
                    }
                }

                if (typ.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa)
                    SetZaplaconoTekst(ZaliczkaZaplaconoTekst);
                else
                    SetZaplaconoTekst(DefaultZaplaconoTekst);

                // The label changes only for Fzaliczkowa. Every other type uses the resource text.
                DataZakonczeniaLabel = typ.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa
                    ? "Data otrzymania zaliczki:"
                    : Properties.Resources.LblDataDostawyWykUslugi;
                this.RaisePropertyChanged(x => x.DataZakonczeniaLabel);

                // RR fields and fax are mutually exclusive and are expressed as visibility
                // strings. The later shipping and offer sections use the Visibility enum instead.
                var czyRR = typ.TypyDokumentowEnum == TypyDokumentowEnum.FRR;
                RRPolaVisible = czyRR ? "Visible" : "Collapsed";
                FaksVisible = czyRR ? "Collapsed" : "Visible";
                this.RaisePropertyChanged(x => x.RRPolaVisible);
                this.RaisePropertyChanged(x => x.FaksVisible);

                KontrahentGroupHeader = DokumentTypy.CzyDokumentZakupu(typ.TypyDokumentowEnum)
                    ? "Sprzedawca"
                    : "Nabywca";
                this.RaisePropertyChanged(x => x.KontrahentGroupHeader);

                // The type is stored before the hook and before the SposobyRozliczeniaDlaTypu
                // notification. Fmarza also relabels the field as "Procedura:".
                _typDlaSposobowRozliczenia = typ.TypyDokumentowEnum;
                SposobRozliczeniaLabel = typ.TypyDokumentowEnum == TypyDokumentowEnum.Fmarza
                    ? "Procedura:"
                    : Properties.Resources.LblSposobRozliczenia;
                this.RaisePropertyChanged(x => x.SposobRozliczeniaLabel);
                HookSposobyRozliczeniaLoaded();
                this.RaisePropertyChanged(x => x.SposobyRozliczeniaDlaTypu);

                if (typ.TypyDokumentowEnum == TypyDokumentowEnum.FWDT ||
                    typ.TypyDokumentowEnum == TypyDokumentowEnum.FWNT)
                    SetIntrastatVisible("Visible");
                else
                    SetIntrastatVisible("Collapsed");

                if (typ.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
                    SetDokumentKorygowanyVisible("Visible");
                else
                    SetDokumentKorygowanyVisible("Collapsed");

                // Both order types show the order date and completion deadline and hide the
                // whole-month flag and completion date. All other types do the reverse.
                if (typ.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy ||
                    typ.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta)
                {
                    SetCalyMiesiacVisible("Collapsed");
                    SetDataZakonczeniaVisible("Collapsed");
                    SetDataZamowieniaVisible("Visible");
                    SetTerminRealizacjiVisible("Visible");
                }
                else
                {
                    SetCalyMiesiacVisible("Visible");
                    SetDataZakonczeniaVisible("Visible");
                    SetDataZamowieniaVisible("Collapsed");
                    SetTerminRealizacjiVisible("Collapsed");
                }

                var czyMagazynowy = typ.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy ||
                                    typ.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta;
                DaneWysylkiVisibility = czyMagazynowy ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                OfertaVisibility = typ.TypyDokumentowEnum == TypyDokumentowEnum.Oferta
                    ? System.Windows.Visibility.Visible
                    : System.Windows.Visibility.Collapsed;
                this.RaisePropertyChanged(x => x.DaneWysylkiVisibility);
                this.RaisePropertyChanged(x => x.OfertaVisibility);

                // The column, language and heading updates receive the target entity where they
                // take one.
                ApplySposobSprzedazyColumnsState();
                ApplyCommercialInvoiceColumnsState(typ.TypyDokumentowEnum);
                ApplyCommercialInvoiceLanguage(typ.TypyDokumentowEnum, entity);
                ApplyKolumnyPozycjiHeaders(entity);

                // The preview styles are refreshed only when the target is the bound Entity, not a
                // separate targetEntity.
                if (Entity != null && ReferenceEquals(entity, Entity))
                    RefreshPreviewStylesForEntity();
            }
            finally
            {
                App.LogStartup($"PERF: ApplyDokumentTypeViewState #{idx} EXIT - {stopwatch.ElapsedMilliseconds} ms.");
            }
        }

    }
}
