/*
 * Edits one Podatnik record through the base single-object view model and adds profile management,
 * external data lookups and logo handling. Profiles are kept in three semicolon-separated
 * application settings (names, locations, statuses) that stay aligned by position; adding or
 * deleting rewrites and saves all three, then WypelnijListeProfili rebuilds Profiles from them.
 * Several commands fill Entity fields from GUS by NIP, from a generated microaccount or from a
 * postal-code sheet, then raise a change for Entity so bindings re-read it. Logo values (MamLogo,
 * chosen DPI, preview size) are computed from Entity, so OnEntityChanged and the logo setters
 * raise their notifications by hand.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using FakturaData;
using Desktop2.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class PodatnikViewModel : SingleObjectViewModel<Podatnik, int, IFakturaDBContextUnitOfWork>
    {

        /// <summary>
        /// Created lazily on first read of WojewodztwoChangeCommand, so the binding always gets the
        /// same instance.
        /// </summary>
        private ICommand _WojewodztwoChangeCommand;
        private ICommand _GenerujMikrorachunekCommand;

        // Ograniczne rozmiary podgladu loga (zgodne z etykietami w formularzu)
        private const double LogoBoxMaxW = 350;
        private const double LogoBoxMaxH = 100;
        /// <summary>
        /// Shown when Entity has no stored resolution; it is only written to Entity when the user
        /// picks a value.
        /// </summary>
        private const string LogoDpiDomyslne = "300 dpi";

        /// <summary>
        /// Replaced with a new collection on every refill, so views pick up changes only through
        /// the notification raised at the end of WypelnijListeProfili.
        /// </summary>
        public ObservableCollection<Profil> Profiles
        {
            get { return _profiles; }
            protected set { _profiles = value; }
        }
        public Profil SelectedProfile { get; set; }
        public string ProfileNewNazwa { get; set; }
        /// <summary>
        /// ViewModelSource.Create builds a DevExpress POCO proxy, which turns public virtual
        /// methods into commands and makes virtual properties raise change notifications.
        /// </summary>
        public static PodatnikViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new PodatnikViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// Backing field for Profiles.
        /// </summary>
        public ObservableCollection<Profil> _profiles = new ObservableCollection<Profil>();
        protected PodatnikViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Podatnicy, x => x.Name)
        {
            // The handler is private, so it is wrapped here by hand rather than being exposed as a
            // generated POCO command.
            SearchCompanyCommand = new DelegateCommand(OnShowDialogCommandExecute);
            WypelnijListeProfili();
        }

        /// <summary>
        /// Wypelnia liste profili
        /// </summary>
        private void WypelnijListeProfili()
        {
            Profiles = new ObservableCollection<Profil>();
            // An empty setting still splits into one empty string, so an empty ProfilesNazwy
            // yields one profile with an empty name.
            List<string> listaNazw = Properties.Settings.Default.ProfilesNazwy.Split(';').ToList();
            List<string> listaLokalizacji = Properties.Settings.Default.ProfilesLokalizacje.Split(';').ToList();
            List<string> listaStatusy = Properties.Settings.Default.ProfilesStatusy.Split(';').ToList();

            for(int i = 0; i < listaNazw.Count; i++)
            {
                Profil profil = new Profil();
                profil.Nazwa = listaNazw[i];
                // A location list shorter than the name list falls back to the name: names "A;B"
                // with locations "x" give profile B the location "B".
                profil.Lokalizacja = i < listaLokalizacji.Count ? listaLokalizacji[i] : listaNazw[i];
                profil.Status = listaStatusy[i];

                Profiles.Add(profil);
            }
            // Notifies every property, which makes the Profiles binding pick up the new
            // collection.
            this.RaisePropertiesChanged();
        }
        protected IMessageBoxService MessageBoxServicePodatnik { get { return this.GetRequiredService<IMessageBoxService>(); } }

        public virtual void DeleteProfile()
        {
            if (SelectedProfile != null)
            {
                // The profile marked "aktywny" cannot be removed; the user only gets a message.
                if (SelectedProfile.Status != "aktywny")
                {
                    List<string> listaNazw = Properties.Settings.Default.ProfilesNazwy.Split(';').ToList();
                    List<string> listaLokalizacji = Properties.Settings.Default.ProfilesLokalizacje.Split(';').ToList();
                    List<string> listaStatusy = Properties.Settings.Default.ProfilesStatusy.Split(';').ToList();

                    string nazwa = SelectedProfile.Nazwa;
                    int index = listaNazw.FindIndex(x => x == nazwa);
                    // The settings are rebuilt starting from the first entry that is kept, so a
                    // profile at position 0 starts the rebuild at position 1 instead.
                    int indexStartowy = 0;
                    if (index == 0)
                    {
                        indexStartowy = 1;
                    }
                    // Rozpoczynamy od nowa
                    Properties.Settings.Default.ProfilesNazwy = listaNazw[indexStartowy];
                    Properties.Settings.Default.ProfilesLokalizacje = listaLokalizacji[indexStartowy];
                    Properties.Settings.Default.ProfilesStatusy = listaStatusy[indexStartowy];
                    // Trace with names "A;B;C": deleting A starts at 1, giving "B" then "B;C";
                    // deleting B starts at 0, giving "A", skips B and ends with "A;C".
                    for (int i = indexStartowy + 1; i < listaNazw.Count; i++)
                    {
                        // Matching is by name, so every entry with the deleted name is dropped,
                        // and the same position is dropped from locations and statuses to keep the
                        // lists aligned.
                        if (listaNazw[i] != SelectedProfile.Nazwa)
                        {
                            Properties.Settings.Default.ProfilesNazwy += ";" + listaNazw[i];
                            Properties.Settings.Default.ProfilesLokalizacje += ";" + listaLokalizacji[i];
                            Properties.Settings.Default.ProfilesStatusy += ";" + listaStatusy[i];
                        }
                    }
                    // Persists the rewritten settings before the list is rebuilt from them.
                    Properties.Settings.Default.Save();

                    WypelnijListeProfili();
                } else {
                    MessageBoxServicePodatnik.ShowMessage(Properties.Resources.Podatnik_NieMoznaUsunacAktywnegoProfilu,
                                                Properties.Resources.PodatnikView_Profile, MessageButton.OK, MessageIcon.Information);
                }
            }

        }

        public virtual void AddNewProfile()
        {   
            // Appends to all three settings together so the positions stay aligned; no check is
            // made for a name that already exists.
            if (ProfileNewNazwa != null && ProfileNewNazwa != "")
            {
                string profileNazwy = Properties.Settings.Default.ProfilesNazwy;
                string profileLokalizacje = Properties.Settings.Default.ProfilesLokalizacje;
                string profileStatusy = Properties.Settings.Default.ProfilesStatusy;
                profileNazwy += ";" + ProfileNewNazwa;
                // New profiles get the placeholder location "lokalizacja" and the status
                // "nieaktywny", so they can later be deleted.
                profileLokalizacje += ";lokalizacja";
                profileStatusy += ";nieaktywny";
                Properties.Settings.Default.ProfilesNazwy = profileNazwy;
                Properties.Settings.Default.ProfilesLokalizacje = profileLokalizacje;
                Properties.Settings.Default.ProfilesStatusy = profileStatusy;
                Properties.Settings.Default.Save();

                WypelnijListeProfili();
            }

        }

        public IEntitiesViewModel<Kraj> LookUpKraje { get { return GetLookUpEntitiesViewModel((PodatnikViewModel x) => x.LookUpKraje, x => x.Kraje); } }
        public IEntitiesViewModel<Kotrahent> LookUpKotrahenci { get { return GetLookUpEntitiesViewModel((DokumentViewModel x) => x.LookUpKotrahenci, x => x.Kotrahenci); } }
        public IEntitiesViewModel<OsobaWypelniajacaVAT> LookUpOsobyWypelniajaceVAT { get { return GetLookUpEntitiesViewModel((PodatnikViewModel x) => x.LookUpOsobyWypelniajaceVAT, x => x.OsobyWypelniajaceVAT); } }
        public IEntitiesViewModel<RodzajPodatnika> LookUpRodzajePodatnika { get { return GetLookUpEntitiesViewModel((PodatnikViewModel x) => x.LookUpRodzajePodatnika, x => x.RodzajePodatnika); } }
        public IEntitiesViewModel<UrzadSkarbowy> LookUpUrzedySkarbowe
        {
            get
            {
                // Unfiltered by default; when the entity has a voivodeship, the list is narrowed
                // to offices whose Wojewodztwo text equals that voivodeship's Name.
                IEntitiesViewModel<UrzadSkarbowy> zwrot = GetLookUpEntitiesViewModel((PodatnikViewModel x) => x.LookUpUrzedySkarbowe, x => x.UrzedySkarbowe);
                if (Entity != null && Entity.Wojewodztwo != null)
                {
                    zwrot = GetLookUpEntitiesViewModel((PodatnikViewModel x) => x.LookUpUrzedySkarbowe, x => x.UrzedySkarbowe, x => x.Where(y => y.Wojewodztwo == Entity.Wojewodztwo.Name));
                }
                return zwrot;
            }
        }
        public IEntitiesViewModel<Wojewodztwo> LookUpWojewodztwa { get { return GetLookUpEntitiesViewModel((PodatnikViewModel x) => x.LookUpWojewodztwa, x => x.Wojewodztwa); } }
        /// <summary>
        /// Each details collection lists the documents whose PodatnikID matches this record, and
        /// new items get the key set through the assignment lambda.
        /// </summary>
        public CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork> PodatnikDokumentyDetails { get { return GetDetailsCollectionViewModel((PodatnikViewModel x) => x.PodatnikDokumentyDetails, x => x.Dokumenty, x => x.PodatnikID, (x, key) => x.PodatnikID = key); } }
        public CollectionViewModel<DokumentMag, int, IFakturaDBContextUnitOfWork> PodatnikDokumentyMagDetails { get { return GetDetailsCollectionViewModel((PodatnikViewModel x) => x.PodatnikDokumentyMagDetails, x => x.DokumentyMag, x => x.PodatnikID, (x, key) => x.PodatnikID = key); } }
        public CollectionViewModel<DokumentKasowy, int, IFakturaDBContextUnitOfWork> PodatnikDokumentyKasoweDetails { get { return GetDetailsCollectionViewModel((PodatnikViewModel x) => x.PodatnikDokumentyKasoweDetails, x => x.DokumentyKasowe, x => x.PodatnikID, (x, key) => x.PodatnikID = key); } }

        public virtual void OpenWWW()
        {
            if(Entity.WWW != null)
            {
                // UseShellExecute hands the address to the shell, so the system's default handler
                // opens it.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Entity.WWW) { UseShellExecute = true });
            }    
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which WeryfikacjaBlad reports against
        /// the named field; only when all pass is the base validation used.
        /// </summary>
        protected override bool WeryfikacjaDanych()
        {
            if (Entity != null)
            {
                // The REGON check is controlled by the WeryfikacjaNIP setting, while the e-mail
                // check below always runs.
                if (Properties.Settings.Default.WeryfikacjaNIP)
                {
                    if(!FunkcjeWeryfikujace.SprawdzREGON(Entity.Regon))
                    {
                        return WeryfikacjaBlad("Niepoprawny numer REGON." + Environment.NewLine +
                            "Możesz wyłączyć weryfikację numeru NIP w Konfiguracji programu.", "Regon");
                    }
                }
                if (!FunkcjeWeryfikujace.SprawdzEmail(Entity.Email))
                {
                    return WeryfikacjaBlad("Niepoprawny adres e-mail.", "Email");
                }
                if (Entity.DataUrodzeniaOsobaFizyczna != null)
                {
                    DateTime data = (DateTime)Entity.DataUrodzeniaOsobaFizyczna;
                    // Only the date part is compared, so today's date is accepted and tomorrow's
                    // is rejected.
                    if (data.Date > DateTime.Today)
                    {
                        return WeryfikacjaBlad("Data urodzenia nie może być z przyszłości.", "DataUrodzeniaOsobaFizyczna");
                    }
                }
            }
            return base.WeryfikacjaDanych();
        }

        public virtual void OpenEmail()
        {
            if (Entity.Email != null)
            {
                // Opens the default mail client with the stored address and a fixed subject.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mailto:" + Entity.Email + "?subject=Software") { UseShellExecute = true });
            }
        }

        public ICommand WojewodztwoChangeCommand
        {
            get
            {
                if (_WojewodztwoChangeCommand == null)
                    _WojewodztwoChangeCommand = new DelegateCommand(() => WojewodztwoChange());
                return _WojewodztwoChangeCommand;
            }
        }

        private void WojewodztwoChange()
        {
            // Refreshing the lookups makes LookUpUrzedySkarbowe rebuild its list with the newly
            // chosen voivodeship as the filter.
            RefreshLookUpCollections(true);
        }

        public ICommand GenerujMikrorachunekCommand
        {
            get
            {
                if (_GenerujMikrorachunekCommand == null)
                    _GenerujMikrorachunekCommand = new DelegateCommand(GenerujMikrorachunek);
                return _GenerujMikrorachunekCommand;
            }
        }

        private void GenerujMikrorachunek()
        {
            if (Entity == null)
                return;

            // A null result means no microaccount could be built from the NIP; the user is asked
            // to enter one and Entity is left unchanged.
            string mikrorachunek = MikrorachunekService.Generuj(Entity.NIP);
            if (mikrorachunek == null)
            {
                MessageBoxServicePodatnik.ShowMessage(Properties.Resources.Podatnik_MikrorachunekWpiszNip,
                                            Properties.Resources.Podatnik_TytulMikrorachunek, MessageButton.OK, MessageIcon.Information);
                return;
            }

            Entity.MikrorachunekPodatkowy = mikrorachunek;
            // Raised for Entity as a whole so bindings on its nested fields refresh.
            this.RaisePropertyChanged(x => x.Entity);
        }

        public ICommand SearchCompanyCommand { get; private set; }

        private void OnShowDialogCommandExecute()
        {
            string nip = Entity?.NIP;
            // Nothing is sent to GUS without a NIP.
            if (string.IsNullOrEmpty(nip)) return;

            try {
                // A session is needed for the search; a null id is reported as no connection.
                string sessionId = GusService.Login();
                if (sessionId == null)
                {
                    MessageBoxServicePodatnik.ShowMessage(Properties.Resources.DokumentExt_GusBrakPolaczenia,
                                                Properties.Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                GusCompanyData data = GusService.SearchByNip(nip, sessionId);
                if (data == null)
                {
                    MessageBoxServicePodatnik.ShowMessage(Properties.Resources.DokumentExt_GusNieZnaleziono,
                                                Properties.Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                // Only these six fields are overwritten with the GUS data; the rest of the record
                // keeps its values.
                Entity.NIP = nip;
                Entity.Name = data.Name;
                Entity.City = data.City;
                Entity.Code = data.Code;
                Entity.Adress = data.Adress;
                Entity.Regon = data.Regon;
                this.RaisePropertyChanged(x => x.Entity);
            } catch (Exception e) {
                MessageBoxServicePodatnik.ShowMessage(string.Format(Properties.Resources.DokumentExt_GusBladWyszukiwania, e.Message),
                                            Properties.Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Error);
            }
        }

        public virtual bool MamLogo
        {
            // Reads false when no entity is loaded.
            get { return Entity?.isLogo ?? false; }
            set
            {
                // Setting the current value again does nothing, so the file dialog below cannot be
                // triggered twice.
                if (Entity == null || Entity.isLogo == value) return;
                Entity.isLogo = value;
                this.RaisePropertyChanged(x => x.MamLogo);
                // Gdy właśnie przełączono na TAK, a logo jeszcze nie wczytane - od razu pytamy o plik.
                if (value && (Entity.LogoPhoto == null || Entity.LogoPhoto.Length == 0))
                    WybierzPlikLogo();
            }
        }

        // Wybór pliku z logo (wywoływany też przy włączeniu checkboxa, gdy logo jeszcze nie wczytane).
        public void WybierzPlikLogo()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "Pliki graficzne|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Wszystkie pliki|*.*";
            dialog.Title = "Wybierz logo firmy";

            // ShowDialog returns a nullable bool, so both cancel (false) and null stop here.
            if (dialog.ShowDialog() != true)
                return; // Anulowano wybór pliku

            try
            {
                // The whole file is stored as raw bytes with no format check; if reading fails,
                // the previous logo is kept and a message is shown.
                Entity.LogoPhoto = File.ReadAllBytes(dialog.FileName);
                this.RaisePropertyChanged(x => x.Entity);
                OdswiezPodgladLogo();
            }
            catch (Exception ex)
            {
                MessageBoxServicePodatnik.ShowMessage(string.Format(Properties.Resources.Podatnik_BladWczytywaniaPliku, ex.Message),
                                            Properties.Resources.Podatnik_TytulLogoFirmy, MessageButton.OK, MessageIcon.Error);
            }
        }

        // Wybór DPI (wartość LogoRozdzielczosc: DPI jako string, np. "200 dpi").
        // Domyślnie 300 dpi. Zmiana odświeża podgląd obrazka w formularzu.
        public virtual string LogoRozdzielczoscWybor
        {
            // Null or whitespace shows "300 dpi" without writing it to Entity.
            get { return string.IsNullOrWhiteSpace(Entity?.LogoRozdzielczosc) ? LogoDpiDomyslne : Entity.LogoRozdzielczosc; }
            set
            {
                if (Entity != null && Entity.LogoRozdzielczosc != value)
                {
                    Entity.LogoRozdzielczosc = value;
                    this.RaisePropertyChanged(x => x.LogoRozdzielczoscWybor);
                    // A new resolution changes the computed preview size, so it is recalculated.
                    OdswiezPodgladLogo();
                }
            }
        }

        // Wymiary podglądu logo w formularzu.
        public virtual double LogoPodgladWidth
        {
            // Receives the stored LogoRozdzielczosc, which may be empty, not the default shown by
            // LogoRozdzielczoscWybor; width and height each run the calculation separately.
            get { return Reports.LogoSkala.RozmiarPodgladu(Entity?.LogoPhoto, Entity?.LogoRozdzielczosc, LogoBoxMaxW, LogoBoxMaxH).Item1; }
        }

        public virtual double LogoPodgladHeight
        {
            get { return Reports.LogoSkala.RozmiarPodgladu(Entity?.LogoPhoto, Entity?.LogoRozdzielczosc, LogoBoxMaxW, LogoBoxMaxH).Item2; }
        }

        /// <summary>
        /// The preview sizes have no backing field, so their changes are raised here explicitly.
        /// </summary>
        public void OdswiezPodgladLogo()
        {
            this.RaisePropertyChanged(x => x.LogoPodgladWidth);
            this.RaisePropertyChanged(x => x.LogoPodgladHeight);
        }

        /// <summary>
        /// Loading another record changes every logo value computed from Entity, so all of them are
        /// re-announced.
        /// </summary>
        protected override void OnEntityChanged()
        {
            base.OnEntityChanged();
            this.RaisePropertyChanged(x => x.LogoRozdzielczoscWybor);
            this.RaisePropertyChanged(x => x.MamLogo);
            OdswiezPodgladLogo();
        }

        public virtual void FindKodPocztowy()
        {
            // Only a six-character code such as "00-950" is looked up; its dashes are removed
            // ("00950") and compared with column 1 of the sheet.
            if(Entity.Code != null && Entity.Code.Length == 6)
            {
                // The Excel sheet is read again on every call.
                var dane = FakturaData.DaneHelper.GetDataFromExcel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XLS", "Kody.xls"));
                string a = Entity.Code.Replace("-", "");
                foreach (DataRow row in dane.Rows)
                {
                    // The first matching row wins and its column 0 becomes the city.
                    if (row[1] != null && row[1].ToString() == a)
                    {
                        Entity.City = row[0].ToString();

                        this.RaisePropertyChanged(x => x.Entity);
                        return;
                    }
                }
            }
        }
    }
}
