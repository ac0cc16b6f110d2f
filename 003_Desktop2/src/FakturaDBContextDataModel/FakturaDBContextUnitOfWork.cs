/*
 * Exposes the tables of the FakturaDBContext as typed repositories, each keyed by an int, so
 * callers work through the IFakturaDBContextUnitOfWork interface rather than the Entity Framework
 * context itself. The constructor hands a context factory to the DbUnitOfWork base class. Each
 * property forwards to the inherited GetRepository with two lambdas: one takes the context and
 * returns the entity's set through Set<T>(), and the other names the entity's primary key
 * property. The class declares no fields, so any context or repository state lives in the base
 * class. Beyond constructing the object before reading a property, the code here requires no
 * particular order of calls.
 */
using Desktop2.Common.DataModel.EntityFramework;
using System;

namespace Desktop2.FakturaDBContextDataModel
{
    /// <summary>
    /// Every repository property below is an explicit interface implementation, so none of them
    /// appears on the class's own surface. Code that holds a FakturaDBContextUnitOfWork must treat
    /// it as IFakturaDBContextUnitOfWork to reach them. Adding a table means adding a member to
    /// that interface and a matching line here. If the interface gains a member without a line
    /// here, or a line here has no interface member, the class no longer compiles.
    /// </summary>
    public class FakturaDBContextUnitOfWork : DbUnitOfWork<FakturaData.FakturaDBContext>, IFakturaDBContextUnitOfWork
    {
        /// <summary>
        /// Adds no logic of its own and only forwards the delegate. The base class receives a
        /// factory rather than a finished context, so a FakturaDBContext is created only when the
        /// base invokes that delegate.
        /// </summary>
        public FakturaDBContextUnitOfWork(Func<FakturaData.FakturaDBContext> contextFactory) : base(contextFactory) { }

        /// <summary>
        /// Sets the pattern for every line below. The body is expression-bodied, so GetRepository
        /// runs again on each read of the property. The first lambda gets the context and returns
        /// its Dokument set. The second names DokumentID as the key, so a Dokument whose DokumentID
        /// is 5 is the row found by key 5. The int type argument on IRepository and GetRepository
        /// must agree with the type of the property the key lambda returns.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Dokument, int> IFakturaDBContextUnitOfWork.Dokumenty => GetRepository<FakturaData.Dokument, int>(x => x.Set<FakturaData.Dokument>(), x => x.DokumentID);
        /// <summary>
        /// Common.DataModel is written relative to the enclosing Desktop2 namespace. That is the
        /// same root the using directive at the top draws DbUnitOfWork from, so both resolve under
        /// Desktop2.Common.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.FormaPlatnosci, int> IFakturaDBContextUnitOfWork.FormyPlatnosci => GetRepository<FakturaData.FormaPlatnosci, int>(x => x.Set<FakturaData.FormaPlatnosci>(), x => x.FormaPlatnosciID);
        /// <summary>
        /// Each line names its entity type three times: in IRepository, in GetRepository and in
        /// Set. When copying a line for a new table, change all three and the key lambda together,
        /// or the repository will not point at the set its type claims.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Kotrahent, int> IFakturaDBContextUnitOfWork.Kotrahenci => GetRepository<FakturaData.Kotrahent, int>(x => x.Set<FakturaData.Kotrahent>(), x => x.KotrahentID);
        /// <summary>
        /// The property name (DokumentyMag) is what callers use, while the type argument
        /// (DokumentMag) decides which set is read. Renaming the interface member therefore changes
        /// nothing about which table is queried.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.DokumentMag, int> IFakturaDBContextUnitOfWork.DokumentyMag => GetRepository<FakturaData.DokumentMag, int>(x => x.Set<FakturaData.DokumentMag>(), x => x.DokumentMagID);
        Common.DataModel.IRepository<FakturaData.Magazyn, int> IFakturaDBContextUnitOfWork.Magazyny => GetRepository<FakturaData.Magazyn, int>(x => x.Set<FakturaData.Magazyn>(), x => x.MagazynID);
        /// <summary>
        /// PozycjeDokumentuMag and DokumentyMag are separate repositories with separate key
        /// lambdas. Any link between a row here and a DokumentMag comes from the entity classes,
        /// not from this file.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.PozycjaDokumentuMag, int> IFakturaDBContextUnitOfWork.PozycjeDokumentuMag => GetRepository<FakturaData.PozycjaDokumentuMag, int>(x => x.Set<FakturaData.PozycjaDokumentuMag>(), x => x.PozycjaDokumentuMagID);
        Common.DataModel.IRepository<FakturaData.Towar, int> IFakturaDBContextUnitOfWork.Towary => GetRepository<FakturaData.Towar, int>(x => x.Set<FakturaData.Towar>(), x => x.TowarID);
        Common.DataModel.IRepository<FakturaData.GrupaTowarow, int> IFakturaDBContextUnitOfWork.GrupyTowarow => GetRepository<FakturaData.GrupaTowarow, int>(x => x.Set<FakturaData.GrupaTowarow>(), x => x.GrupaTowarowID);
        Common.DataModel.IRepository<FakturaData.JednostkaMiary, int> IFakturaDBContextUnitOfWork.JednostkiMiary => GetRepository<FakturaData.JednostkaMiary, int>(x => x.Set<FakturaData.JednostkaMiary>(), x => x.JednostkaMiaryID);
        /// <summary>
        /// PozycjeDokumentu and Dokumenty are likewise independent members. Reading one property
        /// does not involve the other, and each gets its own GetRepository call on every access.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.PozycjaDokumentu, int> IFakturaDBContextUnitOfWork.PozycjeDokumentu => GetRepository<FakturaData.PozycjaDokumentu, int>(x => x.Set<FakturaData.PozycjaDokumentu>(), x => x.PozycjaDokumentuID);
        Common.DataModel.IRepository<FakturaData.StanMagazynowy, int> IFakturaDBContextUnitOfWork.StanyMagazynowe => GetRepository<FakturaData.StanMagazynowy, int>(x => x.Set<FakturaData.StanMagazynowy>(), x => x.StanMagazynowyID);
        /// <summary>
        /// StawkiVAT and RodzajeStawekVAT follow one after another but map two different entity
        /// types, each with its own int key (StawkaVATID and RodzajStawkiVATID).
        /// </summary>
        Common.DataModel.IRepository<FakturaData.StawkaVAT, int> IFakturaDBContextUnitOfWork.StawkiVAT => GetRepository<FakturaData.StawkaVAT, int>(x => x.Set<FakturaData.StawkaVAT>(), x => x.StawkaVATID);
        Common.DataModel.IRepository<FakturaData.RodzajStawkiVAT, int> IFakturaDBContextUnitOfWork.RodzajeStawekVAT => GetRepository<FakturaData.RodzajStawkiVAT, int>(x => x.Set<FakturaData.RodzajStawkiVAT>(), x => x.RodzajStawkiVATID);
        Common.DataModel.IRepository<FakturaData.KotrahentGrupa, int> IFakturaDBContextUnitOfWork.GrupyKotrahentow => GetRepository<FakturaData.KotrahentGrupa, int>(x => x.Set<FakturaData.KotrahentGrupa>(), x => x.KotrahentGrupaID);
        Common.DataModel.IRepository<FakturaData.SposobRozliczenia, int> IFakturaDBContextUnitOfWork.SposobyRozliczenia => GetRepository<FakturaData.SposobRozliczenia, int>(x => x.Set<FakturaData.SposobRozliczenia>(), x => x.SposobRozliczeniaID);
        Common.DataModel.IRepository<FakturaData.TypDokumentu, int> IFakturaDBContextUnitOfWork.TypyDokumentow => GetRepository<FakturaData.TypDokumentu, int>(x => x.Set<FakturaData.TypDokumentu>(), x => x.TypDokumentuID);
        Common.DataModel.IRepository<FakturaData.Waluta, int> IFakturaDBContextUnitOfWork.Waluty => GetRepository<FakturaData.Waluta, int>(x => x.Set<FakturaData.Waluta>(), x => x.WalutaID);
        Common.DataModel.IRepository<FakturaData.Podatnik, int> IFakturaDBContextUnitOfWork.Podatnicy => GetRepository<FakturaData.Podatnik, int>(x => x.Set<FakturaData.Podatnik>(), x => x.PodatnikID);
        Common.DataModel.IRepository<FakturaData.WersjaJezykowa, int> IFakturaDBContextUnitOfWork.WersjeJezykowe => GetRepository<FakturaData.WersjaJezykowa, int>(x => x.Set<FakturaData.WersjaJezykowa>(), x => x.WersjaJezykowaID);
        /// <summary>
        /// Numeracje is keyed by NumeracjaID, and TypyNumeracji on the next line by TypNumeracjiID.
        /// The key lambda must name the property exactly as the entity declares it.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Numeracja, int> IFakturaDBContextUnitOfWork.Numeracje => GetRepository<FakturaData.Numeracja, int>(x => x.Set<FakturaData.Numeracja>(), x => x.NumeracjaID);
        Common.DataModel.IRepository<FakturaData.TypNumeracji, int> IFakturaDBContextUnitOfWork.TypyNumeracji => GetRepository<FakturaData.TypNumeracji, int>(x => x.Set<FakturaData.TypNumeracji>(), x => x.TypNumeracjiID);
        Common.DataModel.IRepository<FakturaData.DokumentKasowy, int> IFakturaDBContextUnitOfWork.DokumentyKasowe => GetRepository<FakturaData.DokumentKasowy, int>(x => x.Set<FakturaData.DokumentKasowy>(), x => x.DokumentKasowyID);
        Common.DataModel.IRepository<FakturaData.Kraj, int> IFakturaDBContextUnitOfWork.Kraje => GetRepository<FakturaData.Kraj, int>(x => x.Set<FakturaData.Kraj>(), x => x.KrajID);
        Common.DataModel.IRepository<FakturaData.Wojewodztwo, int> IFakturaDBContextUnitOfWork.Wojewodztwa => GetRepository<FakturaData.Wojewodztwo, int>(x => x.Set<FakturaData.Wojewodztwo>(), x => x.WojewodztwoID);
        /// <summary>
        /// The key property is written UrzadskarbowyID, with a lower-case s, while the type is
        /// UrzadSkarbowy. The lambda has to match the declared property name, so renaming either
        /// the entity class or its key means editing this line.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.UrzadSkarbowy, int> IFakturaDBContextUnitOfWork.UrzedySkarbowe => GetRepository<FakturaData.UrzadSkarbowy, int>(x => x.Set<FakturaData.UrzadSkarbowy>(), x => x.UrzadskarbowyID);
        Common.DataModel.IRepository<FakturaData.RodzajPodatnika, int> IFakturaDBContextUnitOfWork.RodzajePodatnika => GetRepository<FakturaData.RodzajPodatnika, int>(x => x.Set<FakturaData.RodzajPodatnika>(), x => x.RodzajPodatnikaID);
        Common.DataModel.IRepository<FakturaData.OsobaWypelniajacaVAT, int> IFakturaDBContextUnitOfWork.OsobyWypelniajaceVAT => GetRepository<FakturaData.OsobaWypelniajacaVAT, int>(x => x.Set<FakturaData.OsobaWypelniajacaVAT>(), x => x.OsobaWypelniajacaVATID);
        /// <summary>
        /// The interface member LokalizowaneStringi and the entity LocalizedStringsForPrinting have
        /// unrelated names. When tracing where this table is used, search by the type, not by the
        /// property name.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.LocalizedStringsForPrinting, int> IFakturaDBContextUnitOfWork.LokalizowaneStringi => GetRepository<FakturaData.LocalizedStringsForPrinting, int>(x => x.Set<FakturaData.LocalizedStringsForPrinting>(), x => x.LocalizedStringsForPrintingID);
        Common.DataModel.IRepository<FakturaData.KrajPrzeznaczenia, int> IFakturaDBContextUnitOfWork.KrajePrzeznaczenia => GetRepository<FakturaData.KrajPrzeznaczenia, int>(x => x.Set<FakturaData.KrajPrzeznaczenia>(), x => x.KrajPrzeznaczeniaID);
        Common.DataModel.IRepository<FakturaData.WarunekDostawy, int> IFakturaDBContextUnitOfWork.WarunkiDostawy => GetRepository<FakturaData.WarunekDostawy, int>(x => x.Set<FakturaData.WarunekDostawy>(), x => x.WarunekDostawyID);
        Common.DataModel.IRepository<FakturaData.RodzajTransportu, int> IFakturaDBContextUnitOfWork.RodzajeTransportu => GetRepository<FakturaData.RodzajTransportu, int>(x => x.Set<FakturaData.RodzajTransportu>(), x => x.RodzajTransportuID);
        Common.DataModel.IRepository<FakturaData.RodzajTransakcji, int> IFakturaDBContextUnitOfWork.RodzajeTransakcji => GetRepository<FakturaData.RodzajTransakcji, int>(x => x.Set<FakturaData.RodzajTransakcji>(), x => x.RodzajTransakcjiID);
        Common.DataModel.IRepository<FakturaData.TerminZaplaty, int> IFakturaDBContextUnitOfWork.TerminyZaplaty => GetRepository<FakturaData.TerminZaplaty, int>(x => x.Set<FakturaData.TerminZaplaty>(), x => x.TerminZaplatyID);
        /// <summary>
        /// KPiR returns the repository for ZdarzenieGospodarcze, and its key is spelled
        /// ZdarzenieGospodarczeId. From here on some keys end in Id and others in ID, each copying
        /// its entity's own property name.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.ZdarzenieGospodarcze, int> IFakturaDBContextUnitOfWork.KPiR => GetRepository<FakturaData.ZdarzenieGospodarcze, int>(x => x.Set<FakturaData.ZdarzenieGospodarcze>(), x => x.ZdarzenieGospodarczeId);
        /// <summary>
        /// StatusyKPiRMiesiecy maps KPiRStatusMiesiaca keyed by KPiRStatusMiesiacaId. Nothing in
        /// this class ties these rows to the KPiR repository above.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.KPiRStatusMiesiaca, int> IFakturaDBContextUnitOfWork.StatusyKPiRMiesiecy => GetRepository<FakturaData.KPiRStatusMiesiaca, int>(x => x.Set<FakturaData.KPiRStatusMiesiaca>(), x => x.KPiRStatusMiesiacaId);
        /// <summary>
        /// The three Noty properties map three distinct entity types: NotaKorygujaca, NotaOdsetkowa
        /// and NotaObciazeniowa. Each has its own Id-suffixed key.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.NotaKorygujaca, int> IFakturaDBContextUnitOfWork.NotyKorygujace => GetRepository<FakturaData.NotaKorygujaca, int>(x => x.Set<FakturaData.NotaKorygujaca>(), x => x.NotaKorygujacaId);
        Common.DataModel.IRepository<FakturaData.NotaOdsetkowa, int> IFakturaDBContextUnitOfWork.NotyOdsetkowe => GetRepository<FakturaData.NotaOdsetkowa, int>(x => x.Set<FakturaData.NotaOdsetkowa>(), x => x.NotaOdsetkowaId);
        Common.DataModel.IRepository<FakturaData.NotaObciazeniowa, int> IFakturaDBContextUnitOfWork.NotyObciazeniowe => GetRepository<FakturaData.NotaObciazeniowa, int>(x => x.Set<FakturaData.NotaObciazeniowa>(), x => x.NotaObciazeniowaId);
        /// <summary>
        /// PozycjeNotyObciazeniowej uses a key ending in ID, while its parent type NotaObciazeniowa
        /// above uses Id. Each lambda must follow its own entity's spelling.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.NotaObciazeniowaPozycja, int> IFakturaDBContextUnitOfWork.PozycjeNotyObciazeniowej => GetRepository<FakturaData.NotaObciazeniowaPozycja, int>(x => x.Set<FakturaData.NotaObciazeniowaPozycja>(), x => x.NotaObciazeniowaPozycjaID);
        Common.DataModel.IRepository<FakturaData.DeklaracjaVIUD, int> IFakturaDBContextUnitOfWork.DeklaracjeVIUD => GetRepository<FakturaData.DeklaracjaVIUD, int>(x => x.Set<FakturaData.DeklaracjaVIUD>(), x => x.DeklaracjaVIUDId);
        /// <summary>
        /// PozycjeDeklaracjiVIUD pairs with DeklaracjeVIUD on the previous line in the same way.
        /// Both are separate repositories, each with its own key.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.DeklaracjaVIUDPozycja, int> IFakturaDBContextUnitOfWork.PozycjeDeklaracjiVIUD => GetRepository<FakturaData.DeklaracjaVIUDPozycja, int>(x => x.Set<FakturaData.DeklaracjaVIUDPozycja>(), x => x.DeklaracjaVIUDPozycjaID);
        Common.DataModel.IRepository<FakturaData.KontoBankowe, int> IFakturaDBContextUnitOfWork.KontaBankowe => GetRepository<FakturaData.KontoBankowe, int>(x => x.Set<FakturaData.KontoBankowe>(), x => x.KontoBankoweId);
        Common.DataModel.IRepository<FakturaData.Samochod, int> IFakturaDBContextUnitOfWork.Samochody => GetRepository<FakturaData.Samochod, int>(x => x.Set<FakturaData.Samochod>(), x => x.SamochodId);
        /// <summary>
        /// The member Wydatki returns the KilometrowkaWydatek repository, keyed by
        /// KilometrowkaWydatekId. The member name does not repeat the type name.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.KilometrowkaWydatek, int> IFakturaDBContextUnitOfWork.Wydatki => GetRepository<FakturaData.KilometrowkaWydatek, int>(x => x.Set<FakturaData.KilometrowkaWydatek>(), x => x.KilometrowkaWydatekId);
        Common.DataModel.IRepository<FakturaData.Przejazd, int> IFakturaDBContextUnitOfWork.Przejazdy => GetRepository<FakturaData.Przejazd, int>(x => x.Set<FakturaData.Przejazd>(), x => x.PrzejazdId);
        Common.DataModel.IRepository<FakturaData.TypZobowiazania, int> IFakturaDBContextUnitOfWork.TypyZobowiazania => GetRepository<FakturaData.TypZobowiazania, int>(x => x.Set<FakturaData.TypZobowiazania>(), x => x.TypZobowiazaniaId);
        /// <summary>
        /// PrzelewyUS and the reference tables through TypyPrzelewow each expose their own
        /// int-keyed repository. Their order in this class has no effect on behaviour.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.PrzelewUS, int> IFakturaDBContextUnitOfWork.PrzelewyUS => GetRepository<FakturaData.PrzelewUS, int>(x => x.Set<FakturaData.PrzelewUS>(), x => x.PrzelewUSID);
        Common.DataModel.IRepository<FakturaData.IdentyfikatorOkresu, int> IFakturaDBContextUnitOfWork.IdentyfikatoryOkresu => GetRepository<FakturaData.IdentyfikatorOkresu, int>(x => x.Set<FakturaData.IdentyfikatorOkresu>(), x => x.IdentyfikatorOkresuID);
        Common.DataModel.IRepository<FakturaData.SymbolFormularza, int> IFakturaDBContextUnitOfWork.SymboleFormularza => GetRepository<FakturaData.SymbolFormularza, int>(x => x.Set<FakturaData.SymbolFormularza>(), x => x.SymbolFormularzaID);
        Common.DataModel.IRepository<FakturaData.TypIdentyfikatora, int> IFakturaDBContextUnitOfWork.TypyIdentyfikatora => GetRepository<FakturaData.TypIdentyfikatora, int>(x => x.Set<FakturaData.TypIdentyfikatora>(), x => x.TypIdentyfikatoraID);
        Common.DataModel.IRepository<FakturaData.TypPrzelewu, int> IFakturaDBContextUnitOfWork.TypyPrzelewow => GetRepository<FakturaData.TypPrzelewu, int>(x => x.Set<FakturaData.TypPrzelewu>(), x => x.TypPrzelewuID);
        /// <summary>
        /// Appointment is the one entity here keyed by a property named just ID. Code that builds
        /// keys by name pattern (type name plus ID) would not fit this line.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Appointment, int> IFakturaDBContextUnitOfWork.Appointments => GetRepository<FakturaData.Appointment, int>(x => x.Set<FakturaData.Appointment>(), x => x.ID);
        /// <summary>
        /// AppointmentsBase is a separate member with its own set and its own key,
        /// AppointmentBaseID. It shares nothing with the Appointments repository above.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.AppointmentBase, int> IFakturaDBContextUnitOfWork.AppointmentsBase => GetRepository<FakturaData.AppointmentBase, int>(x => x.Set<FakturaData.AppointmentBase>(), x => x.AppointmentBaseID);
        /// <summary>
        /// UwagiDokumentow maps the entity type Uwagi keyed by UwagiID. As with the other lines,
        /// the type argument, not the member name, selects the set.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Uwagi, int> IFakturaDBContextUnitOfWork.UwagiDokumentow => GetRepository<FakturaData.Uwagi, int>(x => x.Set<FakturaData.Uwagi>(), x => x.UwagiID);
        Common.DataModel.IRepository<FakturaData.DodatkowyTekst, int> IFakturaDBContextUnitOfWork.DodatkoweTeksty => GetRepository<FakturaData.DodatkowyTekst, int>(x => x.Set<FakturaData.DodatkowyTekst>(), x => x.DodatkowyTekstID);
        Common.DataModel.IRepository<FakturaData.SzablonEmail, int> IFakturaDBContextUnitOfWork.SzablonyEmail => GetRepository<FakturaData.SzablonEmail, int>(x => x.Set<FakturaData.SzablonEmail>(), x => x.SzablonEmailId);
        Common.DataModel.IRepository<FakturaData.UproszczonyRejestrSprzedazy, int> IFakturaDBContextUnitOfWork.UproszczoneRejestrySprzedazy => GetRepository<FakturaData.UproszczonyRejestrSprzedazy, int>(x => x.Set<FakturaData.UproszczonyRejestrSprzedazy>(), x => x.UproszczonyRejestrSprzedazyId);
        Common.DataModel.IRepository<FakturaData.OdbiorcaDokumentu, int> IFakturaDBContextUnitOfWork.OdbiorcyDokumentu => GetRepository<FakturaData.OdbiorcaDokumentu, int>(x => x.Set<FakturaData.OdbiorcaDokumentu>(), x => x.OdbiorcaDokumentuID);
        /// <summary>
        /// FakturyCykliczne and Interwaly on the next line are independent repositories. Any
        /// relation between a FakturaCykliczna and an Interwal is defined in the entity model, not
        /// here.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.FakturaCykliczna, int> IFakturaDBContextUnitOfWork.FakturyCykliczne => GetRepository<FakturaData.FakturaCykliczna, int>(x => x.Set<FakturaData.FakturaCykliczna>(), x => x.FakturaCyklicznaID);
        Common.DataModel.IRepository<FakturaData.Interwal, int> IFakturaDBContextUnitOfWork.Interwaly => GetRepository<FakturaData.Interwal, int>(x => x.Set<FakturaData.Interwal>(), x => x.InterwalID);
        /// <summary>
        /// AllegroUzytkownicy, PolaczeniaSklepow and ZrodlaDanych follow the same pattern. Each one
        /// calls GetRepository again on every access to the property.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.AllegroUzytkownik, int> IFakturaDBContextUnitOfWork.AllegroUzytkownicy => GetRepository<FakturaData.AllegroUzytkownik, int>(x => x.Set<FakturaData.AllegroUzytkownik>(), x => x.AllegroUzytkownikID);
        Common.DataModel.IRepository<FakturaData.PolaczenieSklepu, int> IFakturaDBContextUnitOfWork.PolaczeniaSklepow => GetRepository<FakturaData.PolaczenieSklepu, int>(x => x.Set<FakturaData.PolaczenieSklepu>(), x => x.PolaczenieSklepuID);
        Common.DataModel.IRepository<FakturaData.ZrodloDanych, int> IFakturaDBContextUnitOfWork.ZrodlaDanych => GetRepository<FakturaData.ZrodloDanych, int>(x => x.Set<FakturaData.ZrodloDanych>(), x => x.ZrodloDanychID);
        /// <summary>
        /// Uzytkownicy and TypyUzytkownikow map two entity types, keyed by UzytkownikID and
        /// TypUzytkownikaID. Each is read through its own member.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Uzytkownik, int> IFakturaDBContextUnitOfWork.Uzytkownicy => GetRepository<FakturaData.Uzytkownik, int>(x => x.Set<FakturaData.Uzytkownik>(), x => x.UzytkownikID);
        Common.DataModel.IRepository<FakturaData.TypUzytkownika, int> IFakturaDBContextUnitOfWork.TypyUzytkownikow => GetRepository<FakturaData.TypUzytkownika, int>(x => x.Set<FakturaData.TypUzytkownika>(), x => x.TypUzytkownikaID);
        /// <summary>
        /// The member Profile maps the type Profil. ProfileModuly and ProfilGrupyDokumentow below
        /// map ProfilModul and ProfilGrupaDokumentu, each with its own ID key.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.Profil, int> IFakturaDBContextUnitOfWork.Profile => GetRepository<FakturaData.Profil, int>(x => x.Set<FakturaData.Profil>(), x => x.ProfilID);
        Common.DataModel.IRepository<FakturaData.ProfilModul, int> IFakturaDBContextUnitOfWork.ProfileModuly => GetRepository<FakturaData.ProfilModul, int>(x => x.Set<FakturaData.ProfilModul>(), x => x.ProfilModulID);
        Common.DataModel.IRepository<FakturaData.ProfilGrupaDokumentu, int> IFakturaDBContextUnitOfWork.ProfilGrupyDokumentow => GetRepository<FakturaData.ProfilGrupaDokumentu, int>(x => x.Set<FakturaData.ProfilGrupaDokumentu>(), x => x.ProfilGrupaDokumentuID);
        Common.DataModel.IRepository<FakturaData.Koperta, int> IFakturaDBContextUnitOfWork.Koperty => GetRepository<FakturaData.Koperta, int>(x => x.Set<FakturaData.Koperta>(), x => x.KopertaID);
        Common.DataModel.IRepository<FakturaData.RozmiarCzcionki, int> IFakturaDBContextUnitOfWork.RozmiaryCzcionek => GetRepository<FakturaData.RozmiarCzcionki, int>(x => x.Set<FakturaData.RozmiarCzcionki>(), x => x.RozmiarCzcionkiID);
        Common.DataModel.IRepository<FakturaData.Log, int> IFakturaDBContextUnitOfWork.Logi => GetRepository<FakturaData.Log, int>(x => x.Set<FakturaData.Log>(), x => x.LogID);
        /// <summary>
        /// NumeryRokow maps NumerRoku keyed by NumerRokuID. A lookup through this repository by key
        /// 3 targets the row whose NumerRokuID is 3.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.NumerRoku, int> IFakturaDBContextUnitOfWork.NumeryRokow => GetRepository<FakturaData.NumerRoku, int>(x => x.Set<FakturaData.NumerRoku>(), x => x.NumerRokuID);
        Common.DataModel.IRepository<FakturaData.RodzajPrzelewu, int> IFakturaDBContextUnitOfWork.RodzajePrzelewow => GetRepository<FakturaData.RodzajPrzelewu, int>(x => x.Set<FakturaData.RodzajPrzelewu>(), x => x.RodzajPrzelewuID);
        /// <summary>
        /// WezwaniaDoZaplaty uses an Id-suffixed key, while TypyWezwania on the next line uses ID.
        /// Each spelling copies its own entity.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.WezwanieDoZaplaty, int> IFakturaDBContextUnitOfWork.WezwaniaDoZaplaty => GetRepository<FakturaData.WezwanieDoZaplaty, int>(x => x.Set<FakturaData.WezwanieDoZaplaty>(), x => x.WezwanieDoZaplatyId);
        Common.DataModel.IRepository<FakturaData.TypWezwania, int> IFakturaDBContextUnitOfWork.TypyWezwania => GetRepository<FakturaData.TypWezwania, int>(x => x.Set<FakturaData.TypWezwania>(), x => x.TypWezwaniaID);
        /// <summary>
        /// PozycjeNotyOdsetkowej sits far from NotyOdsetkowe. Member order is irrelevant, because
        /// each property stands alone and is resolved by name through the interface.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.NotaOdsetkowaPozycja, int> IFakturaDBContextUnitOfWork.PozycjeNotyOdsetkowej => GetRepository<FakturaData.NotaOdsetkowaPozycja, int>(x => x.Set<FakturaData.NotaOdsetkowaPozycja>(), x => x.NotaOdsetkowaPozycjaID);
        /// <summary>
        /// UmowyKupnaSprzedazy and PozycjeUmowy both use Id-suffixed keys. They are two independent
        /// repositories.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.UmowaKupnaSprzedazy, int> IFakturaDBContextUnitOfWork.UmowyKupnaSprzedazy => GetRepository<FakturaData.UmowaKupnaSprzedazy, int>(x => x.Set<FakturaData.UmowaKupnaSprzedazy>(), x => x.UmowaKupnaSprzedazyId);
        Common.DataModel.IRepository<FakturaData.PozycjaUmowy, int> IFakturaDBContextUnitOfWork.PozycjeUmowy => GetRepository<FakturaData.PozycjaUmowy, int>(x => x.Set<FakturaData.PozycjaUmowy>(), x => x.PozycjaUmowyId);
        /// <summary>
        /// TypyZUSPrzelew and TypyWplatyZUS map two distinct entity types with ID keys. They are
        /// separate from the SkladkiZUS and OpcjeSkladekZUS members further down.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.TypZUSPrzelew, int> IFakturaDBContextUnitOfWork.TypyZUSPrzelew => GetRepository<FakturaData.TypZUSPrzelew, int>(x => x.Set<FakturaData.TypZUSPrzelew>(), x => x.TypZUSPrzelewID);
        Common.DataModel.IRepository<FakturaData.TypWplatyZUS, int> IFakturaDBContextUnitOfWork.TypyWplatyZUS => GetRepository<FakturaData.TypWplatyZUS, int>(x => x.Set<FakturaData.TypWplatyZUS>(), x => x.TypWplatyZUSID);
        Common.DataModel.IRepository<FakturaData.KotrahentKontakt, int> IFakturaDBContextUnitOfWork.KotrahentKontakty => GetRepository<FakturaData.KotrahentKontakt, int>(x => x.Set<FakturaData.KotrahentKontakt>(), x => x.KotrahentKontaktID);
        Common.DataModel.IRepository<FakturaData.TypSpotkania, int> IFakturaDBContextUnitOfWork.TypySpotkania => GetRepository<FakturaData.TypSpotkania, int>(x => x.Set<FakturaData.TypSpotkania>(), x => x.TypSpotkaniaID);
        Common.DataModel.IRepository<FakturaData.SkladkaZUS, int> IFakturaDBContextUnitOfWork.SkladkiZUS => GetRepository<FakturaData.SkladkaZUS, int>(x => x.Set<FakturaData.SkladkaZUS>(), x => x.SkladkaZUSID);
        Common.DataModel.IRepository<FakturaData.OpcjaSkladekZUS, int> IFakturaDBContextUnitOfWork.OpcjeSkladekZUS => GetRepository<FakturaData.OpcjaSkladekZUS, int>(x => x.Set<FakturaData.OpcjaSkladekZUS>(), x => x.OpcjaSkladekZUSID);
        Common.DataModel.IRepository<FakturaData.FunduszPromocji, int> IFakturaDBContextUnitOfWork.FunduszePromocji => GetRepository<FakturaData.FunduszPromocji, int>(x => x.Set<FakturaData.FunduszPromocji>(), x => x.FunduszPromocjiID);
        /// <summary>
        /// KodyPocztowe is keyed by KodPocztowyID. It is independent of the Kraje and Wojewodztwa
        /// repositories above.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.KodPocztowy, int> IFakturaDBContextUnitOfWork.KodyPocztowe => GetRepository<FakturaData.KodPocztowy, int>(x => x.Set<FakturaData.KodPocztowy>(), x => x.KodPocztowyID);
        Common.DataModel.IRepository<FakturaData.PoziomCenowy, int> IFakturaDBContextUnitOfWork.PoziomyCenowe => GetRepository<FakturaData.PoziomCenowy, int>(x => x.Set<FakturaData.PoziomCenowy>(), x => x.PoziomCenowyID);
        /// <summary>
        /// CechyTowarow and WartosciCechy map CechaTowaru and WartoscCechy. Each has its own int
        /// key, and this class does not link a value to its feature.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.CechaTowaru, int> IFakturaDBContextUnitOfWork.CechyTowarow => GetRepository<FakturaData.CechaTowaru, int>(x => x.Set<FakturaData.CechaTowaru>(), x => x.CechaTowaruID);
        /// <summary>
        /// Last mapping in the list. The key lambda returns WartoscCechyID, so key lookups through
        /// this repository use that int.
        /// </summary>
        Common.DataModel.IRepository<FakturaData.WartoscCechy, int> IFakturaDBContextUnitOfWork.WartosciCechy => GetRepository<FakturaData.WartoscCechy, int>(x => x.Set<FakturaData.WartoscCechy>(), x => x.WartoscCechyID);
    }
}
