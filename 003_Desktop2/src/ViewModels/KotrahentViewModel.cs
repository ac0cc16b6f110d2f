/*
 * Edits one contractor (Kotrahent) record on top of SingleObjectViewModel. It adds lookup lists,
 * detail collections keyed by KotrahentID, and date filters for document lists. Commands fill the
 * entity from the clipboard, from a postal-code spreadsheet or from a GusService company search by
 * NIP, and check VAT status and the bank account through BialaListaService. Saving can check NIP
 * and REGON when a setting is on, and writes a Log row through a separate context before the base
 * save runs. The lookups and commands operate on the base class's current Entity, and most methods
 * bail out or report when it is missing.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Microsoft.EntityFrameworkCore;

namespace Desktop2.ViewModels
{
    public class KotrahentViewModel : SingleObjectViewModel<Kotrahent, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Backing field for SelectedTyp. It is public, so writing it directly skips the settings
        /// update that the property setter does.
        /// </summary>
        public int? _SelectedTyp = null;

        /// <summary>
        /// The constructor is protected, so instances come from here. ViewModelSource builds a
        /// generated subclass that can expose public methods such as OpenWWW as commands.
        /// </summary>
        public static KotrahentViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null) {
            return ViewModelSource.Create(() => new KotrahentViewModel(unitOfWorkFactory));
        }
        /// <summary>
        /// A null factory falls back to UnitOfWorkSource's default factory. The base receives the
        /// Kotrahenci repository selector and the Name property selector.
        /// </summary>
        protected KotrahentViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.Kotrahenci, x => x.Name) {
            SearchCompanyCommand = new DelegateCommand(OnShowDialogCommandExecute);
            SprawdzWykazVatCommand = new DelegateCommand(SprawdzWykazVat);
            // Document types are read once, when the view model is built, and filtered to
            // GlobalVar.KategoriaDok. ToList materialises them, so a later change of that category
            // leaves this collection as it was.
            TypyDokumentow = new ObservableCollection<TypDokumentu>(UnitOfWork.TypyDokumentow
                    .Where(x => x.KategoriaDokumentow.KategorieDokumentowEnum == GlobalVar.KategoriaDok).ToList());
        }

        /// <summary>
        /// Fixed key/label pairs for a selector. Each label starts with the same number as its key,
        /// so keys 1 to 11 map to the texts shown.
        /// </summary>
        public IList<KeyValuePair<int, string>> RoleKSeF { get; } = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(1, "1 - Faktor"),
            new KeyValuePair<int, string>(2, "2 - Odbiorca"),
            new KeyValuePair<int, string>(3, "3 - Podmiot pierwotny"),
            new KeyValuePair<int, string>(4, "4 - Dodatkowy nabywca"),
            new KeyValuePair<int, string>(5, "5 - Wystawca faktury"),
            new KeyValuePair<int, string>(6, "6 - Dokonujący płatności (domyślnie)"),
            new KeyValuePair<int, string>(7, "7 - JST - wystawca"),
            new KeyValuePair<int, string>(8, "8 - JST - odbiorca"),
            new KeyValuePair<int, string>(9, "9 - Członek grupy VAT - wystawca"),
            new KeyValuePair<int, string>(10, "10 - Członek grupy VAT - odbiorca"),
            new KeyValuePair<int, string>(11, "11 - Pracownik")
        };

        //LookUpKraje
        public IEntitiesViewModel<Kraj> LookUpKraje { get { return GetLookUpEntitiesViewModel(x => x.LookUpKraje, x => x.Kraje); } }
        //LookUpWojewodztwa
        public IEntitiesViewModel<Wojewodztwo> LookUpWojewodztwa { get { return GetLookUpEntitiesViewModel(x => x.LookUpWojewodztwa, x => x.Wojewodztwa); } }
        //LookUpFormyPlatnosci
        public IEntitiesViewModel<FormaPlatnosci> LookUpFormyPlatnosci { get { return GetLookUpEntitiesViewModel(x => x.LookUpFormyPlatnosci, x => x.FormyPlatnosci); } }
        //LookUpTerminyZaplaty
        public IEntitiesViewModel<TerminZaplaty> LookUpTerminyZaplaty { get { return GetLookUpEntitiesViewModel(x => x.LookUpTerminyZaplaty, x => x.TerminyZaplaty); } }
        //LookUpPoziomyCenowe
        public IEntitiesViewModel<PoziomCenowy> LookUpPoziomyCenowe { get { return GetLookUpEntitiesViewModel(x => x.LookUpPoziomyCenowe, x => x.PoziomyCenowe); } }
        //LookUpGrupyKotrahentow
        public IEntitiesViewModel<KotrahentGrupa> LookUpGrupyKotrahentow { get { return GetLookUpEntitiesViewModel(x => x.LookUpGrupyKotrahentow, x => x.GrupyKotrahentow); } }
        //KotrahentDokumenty
        public CollectionViewModel<Dokument, int, IFakturaDBContextUnitOfWork> KotrahentDokumentyDetails { get { return GetDetailsCollectionViewModel(x => x.KotrahentDokumentyDetails, x => x.Dokumenty, x => x.KotrahentID, (x,key) => x.KotrahentID=key); } }
        //KotrahentKontakty
        public CollectionViewModel<KotrahentKontakt, int, IFakturaDBContextUnitOfWork> KotrahentKontaktyDetails { get { return GetDetailsCollectionViewModel(x => x.KotrahentKontaktyDetails, x => x.KotrahentKontakty, x => x.KotrahentID, (x, key) => x.KotrahentID = key); } }
        //KotrahentAppointments
        public CollectionViewModel<Appointment, int, IFakturaDBContextUnitOfWork> KotrahentAppointmentDetails { get { return GetDetailsCollectionViewModel(x => x.KotrahentAppointmentDetails, x => x.Appointments, x => x.KotrahentID, (x, key) => x.KotrahentID = key); } }
        //KotrahentDokumentyMag
        public CollectionViewModel<DokumentMag, int, IFakturaDBContextUnitOfWork> KotrahentDokumentyMagDetails { get { return GetDetailsCollectionViewModel(x => x.KotrahentDokumentyMagDetails, x => x.DokumentyMag, x => x.KotrahentID, (x, key) => x.KotrahentID = key); } }

        public ObservableCollection<TypDokumentu> _typyDokumentow = new ObservableCollection<TypDokumentu>();
        public ObservableCollection<TypDokumentu> TypyDokumentow
        {
            get => _typyDokumentow;
            protected set => _typyDokumentow = value;
        }
        /// <summary>
        /// Setting the property also saves the value as a string in user settings. A null selection
        /// is stored as the empty string, because a null int? gives "" from ToString.
        /// </summary>
        public int? SelectedTyp
        {
            get => _SelectedTyp;
            set {
                _SelectedTyp = value;
                Desktop2.Properties.Settings.Default.SelectedTyp = value.ToString();
                }
            }

        /// <summary>
        /// These boundaries are computed once, in the static constructor, when the type is first
        /// used. The Dzisiaj, Bieżący miesiąc and Bieżący rok filters instead read DateTime.Now
        /// each time they are evaluated.
        /// </summary>
        static DateTime poprzedniMiesiac;
        static DateTime startOfWeek;
        static DateTime endOfWeek;
        static KotrahentViewModel()
        {
            poprzedniMiesiac = DateTime.Now.AddMonths(-1);
            // DayOfWeek counts from Sunday as 0: the week runs from the previous Sunday at midnight
            // to the next Sunday at midnight (excluded).
            startOfWeek = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
            // Worked example: on a Wednesday, DayOfWeek is 3, so startOfWeek is the Sunday three
            // days earlier and endOfWeek is the following Sunday.
            endOfWeek = startOfWeek.AddDays(7);
        }

        /// <summary>
        /// Time filters for document lists, all based on DataWystawienia. Poprzedni miesiąc
        /// compares both month and year with poprzedniMiesiac, and AddMonths rolls the year back,
        /// so in January it matches December of the previous year.
        /// </summary>
        private static readonly IEnumerable<FilterExpressionInfo<Dokument>> filtersTime = new[] {
            new FilterExpressionInfo<Dokument>("Wszystkie", x => true),
            new FilterExpressionInfo<Dokument>("Dzisiaj", x => x.DataWystawienia.Day == DateTime.Now.Day && x.DataWystawienia.Month == DateTime.Now.Month && x.DataWystawienia.Year == DateTime.Now.Year ),
            new FilterExpressionInfo<Dokument>("Bieżący tydzień", x => x.DataWystawienia >= startOfWeek && x.DataWystawienia < endOfWeek),
            new FilterExpressionInfo<Dokument>("Bieżący miesiąc", x => x.DataWystawienia.Month == DateTime.Now.Month && x.DataWystawienia.Year == DateTime.Now.Year),
            new FilterExpressionInfo<Dokument>("Bieżący rok", x => x.DataWystawienia.Year == DateTime.Now.Year),
            new FilterExpressionInfo<Dokument>("Poprzedni miesiąc", x => x.DataWystawienia.Month == poprzedniMiesiac.Month && x.DataWystawienia.Year == poprzedniMiesiac.Year)
        };
        public IEnumerable<FilterExpressionInfo<Dokument>> FiltersTime
        {
            get { return filtersTime; }
        }

        /// <summary>
        /// The base creates the entity first, and the default price-level id is then set on top of
        /// whatever the base initialised.
        /// </summary>
        protected override Kotrahent CreateEntity() {
            var kt = base.CreateEntity();
            kt.PoziomCenowyID = 1;
            return kt;
        }

        /// <summary>
        /// Only null is filtered out; an empty or invalid address fails inside Process.Start and
        /// ends in the error message. UseShellExecute = true is needed so the system's default
        /// handler opens the URL instead of an attempt to run it as an executable.
        /// </summary>
        public virtual void OpenWWW()
        {
            if (this.Entity.WWW != null)
                try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.Entity.WWW) { UseShellExecute = true }); } catch { Desktop2.Helpers.Komunikaty.Blad("Nie można otworzyć: " + this.Entity.WWW, "Strona WWW"); }
        }

        public virtual void OpenEmail()
        {
            if (this.Entity.Email != null)
            {
                // The address is pasted into the mailto URI as is, with a fixed subject appended.
                var uriString = "mailto:" + this.Entity.Email + "?subject=Software";
                try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uriString) { UseShellExecute = true }); } catch { Desktop2.Helpers.Komunikaty.Blad("Nie można otworzyć: " + uriString, "Wiadomość e-mail"); }
            }
        }

        /// <summary>
        /// Expects at least three lines: name, street address, then postal code followed by the
        /// city, with an optional fourth line. Any exception is swallowed, so fields already
        /// assigned before the failure keep their new values.
        /// </summary>
        public virtual void ImportClipboard()
        {
            try {
                if (Entity == null)
                {
                    return;
                }
                if (!System.Windows.Clipboard.ContainsText())
                {
                    return;
                }
                var text = System.Windows.Clipboard.GetText();
                var rows = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                if (rows.Length < 3)
                    return;
                // Cleans at most the first four lines, removing every '>' and leading whitespace.
                // The rows.Length bound covers clipboard text that has only three lines.
                for (int i = 0; i < rows.Length && i <= 3; i++)
                    rows[i] = rows[i].Replace(">", "").TrimStart();
                Entity.Name = rows[0];
                Entity.Adress = rows[1];
                // The first six characters are taken as the postal code and the rest, trimmed, as
                // the city. "00-950 Warszawa" gives Code "00-950" and City "Warszawa"; a line of
                // six or fewer characters becomes the code, with an empty city.
                Entity.Code = rows[2].Length >= 6 ? rows[2].Substring(0, 6) : rows[2];
                Entity.City = rows[2].Length > 6 ? rows[2].Substring(6).Trim() : "";
                if (rows.Length > 3 && !string.IsNullOrWhiteSpace(rows[3]))
                {
                    var nip3 = rows[3].Trim();
                    // Only the length of the fourth line decides where it goes. "123456789" (9
                    // characters) goes to Phone, while "1234567890" (10 characters) goes to NIP.
                    if (nip3.Length == 9 || nip3.Length == 11)
                        Entity.Phone = nip3;
                    else
                        Entity.NIP = nip3;
                }
                // The fields were set directly on Entity, so the change is raised on Entity to
                // refresh its bindings.
                RaisePropertyChanged(x => x.Entity);
            } catch { }
        }

        public virtual void FindKodPocztowy()
        {
            // Only six-character codes are looked up, such as "00-950". The spreadsheet is read
            // again on every call.
            if (Entity.Code != null && Entity.Code.Length == 6) {
                var dt = FakturaData.DaneHelper.GetDataFromExcel(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XLS", "Kody.xls"));
                // Column 1 holds codes without the hyphen, so "00-950" is compared as "00950". The
                // first match copies column 0 into City; no match leaves City unchanged.
                var code = Entity.Code.Replace("-", "");
                foreach (DataRow row in dt.Rows)
                {
                    if (row[1] != null && row[1].ToString() == code)
                    {
                        Entity.City = row[0].ToString();
                        RaisePropertyChanged(x => x.Entity);
                        return;
                    }
                }
            }
        }

        ICommand _AddNewGroupCommand;
        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public ICommand AddNewGroupCommand { get { if (_AddNewGroupCommand == null)_AddNewGroupCommand = new DelegateCommand(AddNewGroup); return _AddNewGroupCommand; } }
        void AddNewGroup()
        {
            NewCompanyGroupCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }

        ICommand _EntityChangedCommand;
        public ICommand EntityChangedCommand { get { if (_EntityChangedCommand == null)_EntityChangedCommand = new DelegateCommand<List<object>>(EntityChanged); return _EntityChangedCommand; } }
        /// <summary>
        /// Only Appointment items are handled; others in the list are ignored. Each appointment is
        /// linked to the current contractor. An ID of 0 means it is inserted, otherwise it is
        /// updated. A fresh unit of work saves the changes at once, apart from the contractor's own
        /// Save.
        /// </summary>
        void EntityChanged(List<object> items)
        {
            if (items == null || Entity == null)
            {
                return;
            }
            var uow = UnitOfWorkFactory.CreateUnitOfWork();
            foreach (var item in items)
            {
                if (item is Appointment a)
                {
                    a.KotrahentID = Entity.KotrahentID;
                    if (a.ID == 0)
                        uow.Appointments.Add(a);
                    else
                        uow.Appointments.Update(a);
                }
            }
            uow.SaveChanges();
        }

        ICommand _AddNewFormaPlatnosciCommand;
        public ICommand AddNewFormaPlatnosciCommand { get { if (_AddNewFormaPlatnosciCommand == null)_AddNewFormaPlatnosciCommand = new DelegateCommand(AddNewFormaPlatnosci); return _AddNewFormaPlatnosciCommand; } }
        void AddNewFormaPlatnosci()
        {
            NewFormaPlatnosciCollectionViewModel.Create(DocumentServices.DlaEdytora(this), null).New();
        }
        public ICommand SearchCompanyCommand { get; private set; }

        async void OnShowDialogCommandExecute()
        {
            // A missing entity or empty NIP returns silently, before the cursor changes.
            var nip = Entity?.NIP;
            if (string.IsNullOrEmpty(nip))
                return;

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                string sid = null;
                GusCompanyData data = null;                
                // Login and search run on the thread pool so the UI stays responsive. sid and data
                // are captured and assigned inside the lambda and read after the await, back on
                // the UI thread.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    sid = GusService.Login();
                    if (sid != null)                    
                        data = GusService.SearchByNip(nip, sid);
                });
                
                // A null sid means the login failed, and this case is reported before any search
                // result is looked at. A null data after a good login means nothing was found for
                // the NIP.
                if (sid == null)
                {
                    MessageBoxServiceKotrahent.ShowMessage(Properties.Resources.DokumentExt_GusBrakPolaczenia, Properties.Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Warning);
                    return;
                }
                if (data == null)
                {
                    MessageBoxServiceKotrahent.ShowMessage(Properties.Resources.DokumentExt_GusNieZnaleziono, Properties.Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Warning);
                    return;
                }

                // Only these five fields are overwritten; NIP and the remaining fields keep their
                // values.
                Entity.Name = data.Name;
                Entity.City = data.City;
                Entity.Code = data.Code;
                Entity.Adress = data.Adress;
                Entity.Regon = data.Regon;
                RaisePropertyChanged(x => x.Entity);
            }
            catch (Exception ex)
            {
                MessageBoxServiceKotrahent.ShowMessage(string.Format(Properties.Resources.DokumentExt_GusBladWyszukiwania, ex.Message), Properties.Resources.DokumentExt_GusTytul, MessageButton.OK, MessageIcon.Error);
            }
            finally
            {
                // The finally block restores the cursor on every path, including the early returns
                // and the error path.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        public ICommand SprawdzWykazVatCommand { get; private set; }

        async void SprawdzWykazVat()
        {
            string nip = Entity?.NIP;
            // Unlike the company search, a blank NIP here is reported to the user.
            if (string.IsNullOrWhiteSpace(nip))
            {
                MessageBoxServiceKotrahent.ShowMessage(Properties.Resources.Kotrahent_WykazVatBrakNip,
                    Properties.Resources.Kotrahent_WykazVatTytul, MessageButton.OK, MessageIcon.Information);
                return;
            }
            // The account number is read before the background work starts, so the task uses the
            // entity's values as they were at that moment.
            string numerRachunku = Entity?.AccountNumber;

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            string wiadomosc;
            try
            {
                wiadomosc = await System.Threading.Tasks.Task.Run(() =>
                {
                    var wynikVat = BialaListaService.SprawdzStatusVat(nip);
                    // For each result, a non-empty Blad is shown instead of Komunikat.
                    string tekst = string.IsNullOrEmpty(wynikVat.Blad) ? wynikVat.Komunikat : wynikVat.Blad;

                    // The account check runs only when an account number is present. Its text is
                    // appended after a blank line, so the message shows the VAT status first and
                    // then the account result.
                    if (!string.IsNullOrWhiteSpace(numerRachunku))
                    {
                        var wynikKonta = BialaListaService.SprawdzRachunek(nip, numerRachunku);
                        tekst += Environment.NewLine + Environment.NewLine +
                                 (string.IsNullOrEmpty(wynikKonta.Blad) ? wynikKonta.Komunikat : wynikKonta.Blad);
                    }
                    return tekst;
                });
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
            MessageBoxServiceKotrahent.ShowMessage(wiadomosc,
                Properties.Resources.Kotrahent_WykazVatTytul, MessageButton.OK, MessageIcon.Information);
        }

        /// <summary>
        /// The service is resolved on every access and must be registered for this view model.
        /// </summary>
        protected IMessageBoxService MessageBoxServiceKotrahent { get { return this.GetRequiredService<IMessageBoxService>(); } }

        static bool SprawdzNIP(string nip)
        {
            return Desktop2.Helpers.FunkcjeWeryfikujace.SprawdzNIP(nip);
        }

        static bool SprawdzREGON(string regon)
        {
            return Desktop2.Helpers.FunkcjeWeryfikujace.SprawdzREGON(regon);
        }

        protected override bool WeryfikacjaDanych()
        {
            // The e-mail check runs before the base validation. On failure, WeryfikacjaBlad is
            // told which property failed ("Email"), and the base checks are not reached.
            if (Entity != null && !Desktop2.Helpers.FunkcjeWeryfikujace.SprawdzEmail(Entity.Email))
                return WeryfikacjaBlad("Niepoprawny adres e-mail.", "Email");

            return base.WeryfikacjaDanych();
        }

        protected override bool SaveCore()
        {
            // The NIP and REGON checks apply only when the WeryfikacjaNIP setting is on. Returning
            // false stops the save before the log row and the base save.
            if (Properties.Settings.Default.WeryfikacjaNIP && Entity != null)
            {
                // An empty NIP passes without a check. REGON below is passed to the helper even
                // when it is empty.
                if (!string.IsNullOrEmpty(Entity.NIP) && !SprawdzNIP(Entity.NIP))
                {
                    MessageBoxServiceKotrahent.ShowMessage(Properties.Resources.Kotrahent_NiepoprawnyNip,
                        Properties.Resources.Kotrahent, MessageButton.OK, MessageIcon.Information);
                    return false;
                }
                if (!SprawdzREGON(Entity.Regon))
                {
                    MessageBoxServiceKotrahent.ShowMessage(Properties.Resources.Kotrahent_NiepoprawnyRegon,
                        Properties.Resources.Kotrahent, MessageButton.OK, MessageIcon.Information);
                    return false;
                }
            }

            // The log row is saved in its own context, before base.SaveCore, so it is committed
            // even if the base save then fails. It is written on each save that gets past the
            // checks.
            using (var db = new FakturaDBContext())
            {
                FakturaData.Log log = new FakturaData.Log
                {
                    //LogID auto!
                    Name = "dodanie nowego kotrahenta",
                    TypZdarzeniaEnum = TypZdarzeniaEnum.DodanieKotrahenta,
                    DataOperacji = DateTime.Now
                };
                db.Logi.Add(log);
                db.SaveChanges();
            }
            bool result = base.SaveCore();
            return result;
        }
    }
}
