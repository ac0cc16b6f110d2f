/*
 * Builds the editor for one recurring invoice template and issues real documents from it on
 * demand. The view model loads the template through a unit of work and exposes lookups for
 * document type, payment form, bank account, interval and recipient. It also exposes a details
 * grid of line items and an add/remove list of contractors. The issue command walks from the last
 * issued date to the earlier of now and the template's end date in interval steps. For every step
 * it creates, numbers, saves and announces one document per contractor, then reloads the template.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using FakturaData;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using Desktop2.FakturaDBContextDataModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
    public class FakturaCyklicznaViewModel : SingleObjectViewModel<FakturaCykliczna, int, IFakturaDBContextUnitOfWork>
    {
        /// <summary>
        /// Instances come through the DevExpress POCO proxy, so the virtual property below gets
        /// change notification; a null factory falls back to the default one in the base
        /// constructor.
        /// </summary>
        public static FakturaCyklicznaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new FakturaCyklicznaViewModel(unitOfWorkFactory));
        }
        protected FakturaCyklicznaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.FakturyCykliczne, x => x.FakturaCyklicznaID)
        {
           // Any FakturaCykliczna message sent through the default messenger reloads this editor,
           // whichever template it carries.
           Messenger.Default.Register<FakturaCykliczna>(this, d => { Reload(); });
        }

        //uzupelniajace destynacje slown
        public IEntitiesViewModel<TypDokumentu> LookUpTypyDokumentow
        {
            // Only document types whose enum value, cast to int, is one of four listed values are
            // offered for a template.
            get { return GetLookUpEntitiesViewModel(x => x.LookUpTypyDokumentow, x => x.TypyDokumentow, x => x.Where(y => ((int)y.TypyDokumentowEnum) == 7 || ((int)y.TypyDokumentowEnum) == 16 || ((int)y.TypyDokumentowEnum) == 18 || ((int)y.TypyDokumentowEnum) == 10)); }
        }
        public IEntitiesViewModel<FormaPlatnosci> LookUpFormyPlatnosci
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpFormyPlatnosci, x => x.FormyPlatnosci); }
        }
        //Lista Kont bankowych do dokumentut
        public IEntitiesViewModel<KontoBankowe> LookUpKontaBankowe
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpKontaBankowe, x => x.KontaBankowe); }
        }
        public IEntitiesViewModel<Interwal> LookUpInterwal
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpInterwal, x => x.Interwaly); }
        }
        public IEntitiesViewModel<OdbiorcaDokumentu> LookUpOdbiorcyDokumentu
        {
            get { return GetLookUpEntitiesViewModel(x => x.LookUpOdbiorcyDokumentu, x => x.OdbiorcyDokumentu); }
        }

       
        //niezbedne destynacje slownikow master detail
        public CollectionViewModel<PozycjaDokumentu, int, IFakturaDBContextUnitOfWork> FakturaCyklicznaPozycjeDokumentuDetails
        {
            get
            {
                // Line items are the rows whose FakturaCyklicznaID equals this template's key, and
                // new rows get that key through the setter lambda.
                return GetDetailsCollectionViewModel(x => x.FakturaCyklicznaPozycjeDokumentuDetails, x => x.PozycjeDokumentu, x => x.FakturaCyklicznaID, (d, key) => d.FakturaCyklicznaID = key);
            }
        }


        protected override void RefreshLookUpCollections(bool raisePropertyChanged)
        {
            base.RefreshLookUpCollections(raisePropertyChanged);
           // The contractor list is rebuilt after the base refresh, so it follows a reload of the
           // entity.
           FakturaCyklicznafirmy = CreateAddRemoveDetailEntitiesViewModel(x => x.Kotrahenci, x => x.Kotrahenci);
        }
        protected override FakturaCykliczna CreateEntity()
        {
            var entitiy = base.CreateEntity();
            if (entitiy != null)
            {
                // New templates copy the exemption flag from the first taxpayer row, or get false
                // when that table is empty.
                entitiy.PodatnikZwolniony = UnitOfWork.Podatnicy.FirstOrDefault()?.PodatnikZwolniony ?? false;
            }
            return entitiy;
        }


        #region ADDITIONAL PUBLIC PROPERTIES
        public virtual AddRemoveDetailEntitiesViewModel<FakturaCykliczna, int, Kotrahent, int, IFakturaDBContextUnitOfWork> FakturaCyklicznafirmy { get; protected set; }

        ICommand _WystawCommand;
        public ICommand WystawCommand
        {
            get
            {
                if (_WystawCommand == null)
                {
                    // The command is created once on first access and then reused.
                    _WystawCommand = new DelegateCommand(Wystaw, CanWystaw);
                }
                return _WystawCommand;
            }
        }

        bool CanWystaw()
        {
            // Issuing needs a saved template with an interval and a document type, because Wystaw
            // reads Interwal and WystawDokument reads TypDokumentu.
            return this.Entity != null && !this.IsNew() && Entity.Interwal != null && Entity.TypDokumentu != null;
        }

        void WystawDokument(DateTime datawystawienia)
        {
           

            // Each contractor gets its own unit of work and its own SaveChanges, so documents
            // saved before a failing contractor stay saved.
            foreach (var Kontrahent in Entity.Kotrahenci) 
            {
                var uow = this.UnitOfWorkFactory.CreateUnitOfWork();
                var dok = uow.Dokumenty.Create(true);
                dok.DataWystawienia = datawystawienia;
                // The delivery date is the issue date shifted by the template's offset, for
                // example 10 March plus 14 days gives 24 March.
                dok.DataZakonczenia = datawystawienia.AddDays(Entity.DataDostawyOffsetDni); 
               
                dok.KotrahentID = Kontrahent.KotrahentID; ;

                dok.TypDokumentuID = Entity.TypDokumentuID;
                dok.MagazynID = uow.Magazyny.FirstOrDefault().MagazynID; ;
                // The currency is the one named PLN, whatever currency the template may use.
                dok.WalutaID = uow.Waluty.Where(x => x.Name == "PLN").FirstOrDefault().WalutaID;
                dok.WersjaJezykowaID = uow.WersjeJezykowe.FirstOrDefault().WersjaJezykowaID;

                int noumberm = 0;
                int numbery = 0;
                int numberoid = 0;
                // The year, month and sequence parts of the number are returned through the ref
                // values and stored on the document beside the text number.
                dok.NumerDokumentu = Calculations.CalculateDokumentNumber(datawystawienia, Entity.TypDokumentuID, Entity.TypDokumentu.TypyDokumentowEnum, ref numbery, ref noumberm, ref numberoid);
                // The year, month and sequence parts filled by the ref arguments are kept beside
                // the text number.
                dok.NumerAsInt = numberoid;
                dok.NumerMiesiaca = noumberm;
                dok.NumerRoku = numbery;

                // Line items are copied field by field, so the new document does not share rows
                // with the template.
                foreach (var item in Entity.PozycjeDokumentu)
                {
                    var Pozycja = uow.PozycjeDokumentu.Create(true);
                    Pozycja.CenaBrutto = item.CenaBrutto;
                    Pozycja.CenaNetto = item.CenaNetto;
                    Pozycja.Ilosc = item.Ilosc;
                    Pozycja.JednostkaMiaryID = item.JednostkaMiaryID;
                    Pozycja.KwotaVAT = item.KwotaVAT;
                    Pozycja.Rabat = item.Rabat;
                    Pozycja.StawkaVATID = item.StawkaVATID;
                    Pozycja.TowarID = item.TowarID;
                    Pozycja.NazwaPozycji = item.NazwaPozycji;
                    Pozycja.Uwagi = item.Uwagi;
                    Pozycja.WartoscBrutto = item.WartoscBrutto;
                    Pozycja.WartoscNetto = item.WartoscNetto;
                    dok.PozycjeDokumentu.Add(Pozycja);
                }

                // Both the outstanding amount and the gross total are the sum of line gross
                // values, for example 123.00 and 77.00 give 200.00 for each.
                dok.Pozostalo = dok.PozycjeDokumentu.Sum(x => x.WartoscBrutto);

                dok.WartoscBrutto = dok.PozycjeDokumentu.Sum(x => x.WartoscBrutto);
                dok.FormaPlatnosciID = Entity.FormaPlatnosciID;

                if (Entity.OdbiorcaDokumentu != null)
                {
                    // When Name is null, the issuer text is a space followed by the surname.
                    dok.WystawcaDokumentu = Entity.OdbiorcaDokumentu.Name != null ? Entity.OdbiorcaDokumentu.Name : " " + Entity.OdbiorcaDokumentu.Nazwisko;
                }
                dok.UstawKontoZeSlownika(Entity.KontoBankowe);
                dok.FakturaCyklicznaID = Entity.FakturaCyklicznaID;
                dok.PodatnikID = 1;
                if (Entity.PodatnikZwolniony)
                {
                    dok.Opis = Properties.Resources.NewDokumentPicker_PodatnikZwolnionyText;
                }
                // The numbering row for this document type is set to one past the sequence just
                // used and is saved in the same SaveChanges as the document.
                uow.Numeracje.ToList().Where(x => x.TypDokumentuID == dok.TypDokumentuID).FirstOrDefault().NumeracjaOD = numberoid + 1;

                uow.Dokumenty.Add(dok);
                uow.SaveChanges();
                // The Added message is sent only after saving, so listeners receive the
                // database-assigned DokumentID.
                Messenger.Default.Send(new EntityMessage<Dokument, int>(dok.DokumentID, EntityMessageType.Added));
            }







        }

        void Wystaw()
        {
            DateTime dataOd = Entity.DataWystawieniaOD;
            // With no end date the range is open up to the current time.
            DateTime dataDo = Entity.DataWystawieniaDO ?? DateTime.Now;
            DateTime ostatnio = dataOd;

            //sprawdzenie czy juz nie wystawialismy
            if (Entity.Dokumenty.Count  > 0)
            {
                // Issuing resumes after the latest issue date among documents already linked to
                // this template.
                ostatnio = Entity.Dokumenty.Max(x => x.DataWystawienia);
            }
            // The loops stop at the earlier of now and the end date, so future periods are never
            // issued ahead of time.
            DateTime koniec = DateTime.Now <= dataDo ? DateTime.Now : dataDo;

            // wedlug interwalu 
           
            if (Entity.Interwal.TypInterwalu == TypInterwalu.dzien)
            {
                // Po ostatnio wystawionej fakturze cały interwał, żeby jej dnia nie wystawić ponownie.
                for (DateTime c = ostatnio.AddDays(Entity.Interwal.IloscDni - (Entity.Dokumenty.Count > 0 ? 0 : 1)); c <= koniec; c = c.AddDays(Entity.Interwal.IloscDni))
                {
                    // For day intervals with no prior documents the first date is dataOd plus
                    // IloscDni minus one, so with IloscDni 1 and dataOd 1 May the first document
                    // is dated 1 May; with prior documents it is the last date plus IloscDni.
                    WystawDokument(c);
                }
            }

            if (Entity.Interwal.TypInterwalu == TypInterwalu.miesiac)
            {
                // For months the first date is always the start point plus the interval, so with
                // dataOd 1 May, a step of 1 and no documents, issuing starts on 1 June.
                for (DateTime c = ostatnio.AddMonths(Entity.Interwal.IloscDni); c <= koniec; c = c.AddMonths(Entity.Interwal.IloscDni))
                {
                    WystawDokument(c);
                }
            }

            if (Entity.Interwal.TypInterwalu == TypInterwalu.rok)
            {
                // Years follow the same rule as months, using IloscDni as a count of years.
                for (DateTime c = ostatnio.AddYears(Entity.Interwal.IloscDni); c <= koniec; c = c.AddYears(Entity.Interwal.IloscDni))
                {
                    WystawDokument(c);
                }
            }

            if (Entity.Interwal.TypInterwalu == TypInterwalu.tydzien)
            {
                // Weeks step by IloscDni times seven days, for example 2 weeks after 1 May gives
                // 15 May.
                for (DateTime c = ostatnio.AddDays(Entity.Interwal.IloscDni* 7); c <= koniec; c = c.AddDays(Entity.Interwal.IloscDni*7))
                {
                    WystawDokument(c);
                }
            }



            // The reload brings the newly saved documents into Entity.Dokumenty, so the next run
            // resumes after them.
            Reload();
        }

        #endregion
    }
}
