/*
 * Supplies the repositories of IFakturaDBContextUnitOfWork for design-time use. Each interface
 * property is forwarded to the inherited GetRepository, which receives the entity type, int as the
 * key type, and a lambda that reads that entity's key property. The class keeps no state of its
 * own, so what the repositories hold and return is decided by the DesignTimeUnitOfWork base. All
 * properties are explicit interface implementations, so callers reach them only through an
 * IFakturaDBContextUnitOfWork reference, and no set-up call is needed before reading any of them.
 */
namespace Desktop2.FakturaDBContextDataModel;

/// <summary>
/// Combines the design-time base with the document-model interface, so an instance can be passed
/// wherever IFakturaDBContextUnitOfWork is expected. Its members only pair each interface property
/// with an entity type and a key selector.
/// </summary>
public class FakturaDBContextDesignTimeUnitOfWork : Desktop2.Common.DataModel.DesignTimeUnitOfWork, IFakturaDBContextUnitOfWork
{
	/// <summary>
	/// Empty, so creating an instance runs only the base class's parameterless constructor; any
	/// preparation the repositories need must happen inside GetRepository or the base.
	/// </summary>
	public FakturaDBContextDesignTimeUnitOfWork() 
	{
	}
	
	/// <summary>
	/// Explicit interface implementation: the property is not visible on a
	/// FakturaDBContextDesignTimeUnitOfWork variable, only through the interface. The type
	/// arguments must match the interface's declared IRepository&lt;FakturaData.Dokument, int&gt;
	/// exactly, or the class no longer satisfies the interface.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.Dokument, int> IFakturaDBContextUnitOfWork.Dokumenty
	{
		// The lambda x => x.DokumentID tells GetRepository how to read the int key from a
		// Dokument. Pointing it at a different int property would still compile but would give the
		// repository the wrong key. Each read of the property calls GetRepository again; whether
		// the same repository instance comes back is up to the base.
		get { return this.GetRepository<FakturaData.Dokument, int>(x => x.DokumentID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.FormaPlatnosci, int> IFakturaDBContextUnitOfWork.FormyPlatnosci
	{
		get { return this.GetRepository<FakturaData.FormaPlatnosci, int>(x => x.FormaPlatnosciID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Kotrahent, int> IFakturaDBContextUnitOfWork.Kotrahenci
	{
		// The entity type and key are spelled Kotrahent and KotrahentID as they stand. The
		// interface property name (Kotrahenci) is independent of the entity type name, so renaming
		// either one means changing both the declaration and the lambda here.
		get { return this.GetRepository<FakturaData.Kotrahent, int>(x => x.KotrahentID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.DokumentMag, int> IFakturaDBContextUnitOfWork.DokumentyMag
	{
		get { return this.GetRepository<FakturaData.DokumentMag, int>(x => x.DokumentMagID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Magazyn, int> IFakturaDBContextUnitOfWork.Magazyny
	{
		get { return this.GetRepository<FakturaData.Magazyn, int>(x => x.MagazynID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.PozycjaDokumentuMag, int> IFakturaDBContextUnitOfWork.PozycjeDokumentuMag
	{
		// Line-item entities such as PozycjaDokumentuMag get their own repository keyed by their
		// own ID. Nothing in this class ties lines to their header documents; any such link lives
		// in the entity types or the base.
		get { return this.GetRepository<FakturaData.PozycjaDokumentuMag, int>(x => x.PozycjaDokumentuMagID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Towar, int> IFakturaDBContextUnitOfWork.Towary
	{
		get { return this.GetRepository<FakturaData.Towar, int>(x => x.TowarID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.GrupaTowarow, int> IFakturaDBContextUnitOfWork.GrupyTowarow
	{
		get { return this.GetRepository<FakturaData.GrupaTowarow, int>(x => x.GrupaTowarowID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.JednostkaMiary, int> IFakturaDBContextUnitOfWork.JednostkiMiary
	{
		get { return this.GetRepository<FakturaData.JednostkaMiary, int>(x => x.JednostkaMiaryID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.PozycjaDokumentu, int> IFakturaDBContextUnitOfWork.PozycjeDokumentu
	{
		get { return this.GetRepository<FakturaData.PozycjaDokumentu, int>(x => x.PozycjaDokumentuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.StanMagazynowy, int> IFakturaDBContextUnitOfWork.StanyMagazynowe
	{
		get { return this.GetRepository<FakturaData.StanMagazynowy, int>(x => x.StanMagazynowyID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.StawkaVAT, int> IFakturaDBContextUnitOfWork.StawkiVAT
	{
		// StawkaVAT and RodzajStawkiVAT are served by two separate properties, each with its own
		// key selector. Reading one property has no effect on the other, because this class shares
		// no state between them.
		get { return this.GetRepository<FakturaData.StawkaVAT, int>(x => x.StawkaVATID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.RodzajStawkiVAT, int> IFakturaDBContextUnitOfWork.RodzajeStawekVAT
	{
		get { return this.GetRepository<FakturaData.RodzajStawkiVAT, int>(x => x.RodzajStawkiVATID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KotrahentGrupa, int> IFakturaDBContextUnitOfWork.GrupyKotrahentow
	{
		get { return this.GetRepository<FakturaData.KotrahentGrupa, int>(x => x.KotrahentGrupaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.SposobRozliczenia, int> IFakturaDBContextUnitOfWork.SposobyRozliczenia
	{
		get { return this.GetRepository<FakturaData.SposobRozliczenia, int>(x => x.SposobRozliczeniaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypDokumentu, int> IFakturaDBContextUnitOfWork.TypyDokumentow
	{
		get { return this.GetRepository<FakturaData.TypDokumentu, int>(x => x.TypDokumentuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Waluta, int> IFakturaDBContextUnitOfWork.Waluty
	{
		get { return this.GetRepository<FakturaData.Waluta, int>(x => x.WalutaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Podatnik, int> IFakturaDBContextUnitOfWork.Podatnicy
	{
		get { return this.GetRepository<FakturaData.Podatnik, int>(x => x.PodatnikID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.WersjaJezykowa, int> IFakturaDBContextUnitOfWork.WersjeJezykowe
	{
		get { return this.GetRepository<FakturaData.WersjaJezykowa, int>(x => x.WersjaJezykowaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Numeracja, int> IFakturaDBContextUnitOfWork.Numeracje
	{
		get { return this.GetRepository<FakturaData.Numeracja, int>(x => x.NumeracjaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypNumeracji, int> IFakturaDBContextUnitOfWork.TypyNumeracji
	{
		get { return this.GetRepository<FakturaData.TypNumeracji, int>(x => x.TypNumeracjiID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.DokumentKasowy, int> IFakturaDBContextUnitOfWork.DokumentyKasowe
	{
		get { return this.GetRepository<FakturaData.DokumentKasowy, int>(x => x.DokumentKasowyID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Kraj, int> IFakturaDBContextUnitOfWork.Kraje
	{
		get { return this.GetRepository<FakturaData.Kraj, int>(x => x.KrajID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Wojewodztwo, int> IFakturaDBContextUnitOfWork.Wojewodztwa
	{
		get { return this.GetRepository<FakturaData.Wojewodztwo, int>(x => x.WojewodztwoID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.UrzadSkarbowy, int> IFakturaDBContextUnitOfWork.UrzedySkarbowe
	{
		// The key property is named UrzadskarbowyID with a lowercase s. C# member names are
		// case-sensitive, so the lambda must match the entity's spelling exactly, unlike the
		// capitalisation of the interface property UrzedySkarbowe.
		get { return this.GetRepository<FakturaData.UrzadSkarbowy, int>(x => x.UrzadskarbowyID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.RodzajPodatnika, int> IFakturaDBContextUnitOfWork.RodzajePodatnika
	{
		get { return this.GetRepository<FakturaData.RodzajPodatnika, int>(x => x.RodzajPodatnikaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.OsobaWypelniajacaVAT, int> IFakturaDBContextUnitOfWork.OsobyWypelniajaceVAT
	{
		get { return this.GetRepository<FakturaData.OsobaWypelniajacaVAT, int>(x => x.OsobaWypelniajacaVATID); }
	}
	/// <summary>
	/// The interface property LokalizowaneStringi maps to the entity type
	/// LocalizedStringsForPrinting. This shows that the pairing is set only by the type arguments
	/// and the lambda, not by matching names.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.LocalizedStringsForPrinting, int> IFakturaDBContextUnitOfWork.LokalizowaneStringi
	{
		get { return this.GetRepository<FakturaData.LocalizedStringsForPrinting, int>(x => x.LocalizedStringsForPrintingID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KrajPrzeznaczenia, int> IFakturaDBContextUnitOfWork.KrajePrzeznaczenia
	{
		get { return this.GetRepository<FakturaData.KrajPrzeznaczenia, int>(x => x.KrajPrzeznaczeniaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.WarunekDostawy, int> IFakturaDBContextUnitOfWork.WarunkiDostawy
	{
		get { return this.GetRepository<FakturaData.WarunekDostawy, int>(x => x.WarunekDostawyID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.RodzajTransportu, int> IFakturaDBContextUnitOfWork.RodzajeTransportu
	{
		get { return this.GetRepository<FakturaData.RodzajTransportu, int>(x => x.RodzajTransportuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.RodzajTransakcji, int> IFakturaDBContextUnitOfWork.RodzajeTransakcji
	{
		get { return this.GetRepository<FakturaData.RodzajTransakcji, int>(x => x.RodzajTransakcjiID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TerminZaplaty, int> IFakturaDBContextUnitOfWork.TerminyZaplaty
	{
		get { return this.GetRepository<FakturaData.TerminZaplaty, int>(x => x.TerminZaplatyID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.ZdarzenieGospodarcze, int> IFakturaDBContextUnitOfWork.KPiR
	{
		// The interface property KPiR returns the repository for ZdarzenieGospodarcze entities,
		// keyed by ZdarzenieGospodarczeId. Some keys end in Id and others in ID; each lambda
		// follows its own entity's spelling.
		get { return this.GetRepository<FakturaData.ZdarzenieGospodarcze, int>(x => x.ZdarzenieGospodarczeId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KPiRStatusMiesiaca, int> IFakturaDBContextUnitOfWork.StatusyKPiRMiesiecy
	{
		get { return this.GetRepository<FakturaData.KPiRStatusMiesiaca, int>(x => x.KPiRStatusMiesiacaId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.NotaKorygujaca, int> IFakturaDBContextUnitOfWork.NotyKorygujace
	{
		get { return this.GetRepository<FakturaData.NotaKorygujaca, int>(x => x.NotaKorygujacaId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.NotaOdsetkowa, int> IFakturaDBContextUnitOfWork.NotyOdsetkowe
	{
		get { return this.GetRepository<FakturaData.NotaOdsetkowa, int>(x => x.NotaOdsetkowaId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.NotaObciazeniowa, int> IFakturaDBContextUnitOfWork.NotyObciazeniowe
	{
		get { return this.GetRepository<FakturaData.NotaObciazeniowa, int>(x => x.NotaObciazeniowaId); }
	}
	/// <summary>
	/// Debit-note lines have their own repository and key, NotaObciazeniowaPozycjaID, separate from
	/// the NotyObciazeniowe header repository above.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.NotaObciazeniowaPozycja, int> IFakturaDBContextUnitOfWork.PozycjeNotyObciazeniowej
	{
		get { return this.GetRepository<FakturaData.NotaObciazeniowaPozycja, int>(x => x.NotaObciazeniowaPozycjaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.DeklaracjaVIUD, int> IFakturaDBContextUnitOfWork.DeklaracjeVIUD
	{
		get { return this.GetRepository<FakturaData.DeklaracjaVIUD, int>(x => x.DeklaracjaVIUDId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.DeklaracjaVIUDPozycja, int> IFakturaDBContextUnitOfWork.PozycjeDeklaracjiVIUD
	{
		get { return this.GetRepository<FakturaData.DeklaracjaVIUDPozycja, int>(x => x.DeklaracjaVIUDPozycjaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KontoBankowe, int> IFakturaDBContextUnitOfWork.KontaBankowe
	{
		get { return this.GetRepository<FakturaData.KontoBankowe, int>(x => x.KontoBankoweId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Samochod, int> IFakturaDBContextUnitOfWork.Samochody
	{
		get { return this.GetRepository<FakturaData.Samochod, int>(x => x.SamochodId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KilometrowkaWydatek, int> IFakturaDBContextUnitOfWork.Wydatki
	{
		get { return this.GetRepository<FakturaData.KilometrowkaWydatek, int>(x => x.KilometrowkaWydatekId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Przejazd, int> IFakturaDBContextUnitOfWork.Przejazdy
	{
		get { return this.GetRepository<FakturaData.Przejazd, int>(x => x.PrzejazdId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypZobowiazania, int> IFakturaDBContextUnitOfWork.TypyZobowiazania
	{
		get { return this.GetRepository<FakturaData.TypZobowiazania, int>(x => x.TypZobowiazaniaId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.PrzelewUS, int> IFakturaDBContextUnitOfWork.PrzelewyUS
	{
		get { return this.GetRepository<FakturaData.PrzelewUS, int>(x => x.PrzelewUSID); }
	}
	/// <summary>
	/// Lookup tables such as IdentyfikatorOkresu follow the same pattern as document tables. The
	/// class draws no distinction between reference data and transactional data; any such
	/// difference would come from the base implementation.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.IdentyfikatorOkresu, int> IFakturaDBContextUnitOfWork.IdentyfikatoryOkresu
	{
		get { return this.GetRepository<FakturaData.IdentyfikatorOkresu, int>(x => x.IdentyfikatorOkresuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.SymbolFormularza, int> IFakturaDBContextUnitOfWork.SymboleFormularza
	{
		get { return this.GetRepository<FakturaData.SymbolFormularza, int>(x => x.SymbolFormularzaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypIdentyfikatora, int> IFakturaDBContextUnitOfWork.TypyIdentyfikatora
	{
		get { return this.GetRepository<FakturaData.TypIdentyfikatora, int>(x => x.TypIdentyfikatoraID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypPrzelewu, int> IFakturaDBContextUnitOfWork.TypyPrzelewow
	{
		get { return this.GetRepository<FakturaData.TypPrzelewu, int>(x => x.TypPrzelewuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Appointment, int> IFakturaDBContextUnitOfWork.Appointments
	{
		// Appointment is keyed by a property named plainly ID, while AppointmentBase below uses
		// AppointmentBaseID. The two are requested from GetRepository as unrelated entity types
		// with separate selectors.
		get { return this.GetRepository<FakturaData.Appointment, int>(x => x.ID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.AppointmentBase, int> IFakturaDBContextUnitOfWork.AppointmentsBase
	{
		get { return this.GetRepository<FakturaData.AppointmentBase, int>(x => x.AppointmentBaseID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Uwagi, int> IFakturaDBContextUnitOfWork.UwagiDokumentow
	{
		get { return this.GetRepository<FakturaData.Uwagi, int>(x => x.UwagiID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.DodatkowyTekst, int> IFakturaDBContextUnitOfWork.DodatkoweTeksty
	{
		get { return this.GetRepository<FakturaData.DodatkowyTekst, int>(x => x.DodatkowyTekstID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.SzablonEmail, int> IFakturaDBContextUnitOfWork.SzablonyEmail
	{
		get { return this.GetRepository<FakturaData.SzablonEmail, int>(x => x.SzablonEmailId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.UproszczonyRejestrSprzedazy, int> IFakturaDBContextUnitOfWork.UproszczoneRejestrySprzedazy
	{
		get { return this.GetRepository<FakturaData.UproszczonyRejestrSprzedazy, int>(x => x.UproszczonyRejestrSprzedazyId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.OdbiorcaDokumentu, int> IFakturaDBContextUnitOfWork.OdbiorcyDokumentu
	{
		get { return this.GetRepository<FakturaData.OdbiorcaDokumentu, int>(x => x.OdbiorcaDokumentuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.FakturaCykliczna, int> IFakturaDBContextUnitOfWork.FakturyCykliczne
	{
		get { return this.GetRepository<FakturaData.FakturaCykliczna, int>(x => x.FakturaCyklicznaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Interwal, int> IFakturaDBContextUnitOfWork.Interwaly
	{
		get { return this.GetRepository<FakturaData.Interwal, int>(x => x.InterwalID); }
	}
	/// <summary>
	/// If an entity's key ever stops being an int, the int argument must change in both the
	/// interface declaration and this line, because the explicit implementation must match the
	/// interface type exactly.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.AllegroUzytkownik, int> IFakturaDBContextUnitOfWork.AllegroUzytkownicy
	{
		get { return this.GetRepository<FakturaData.AllegroUzytkownik, int>(x => x.AllegroUzytkownikID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.PolaczenieSklepu, int> IFakturaDBContextUnitOfWork.PolaczeniaSklepow
	{
		get { return this.GetRepository<FakturaData.PolaczenieSklepu, int>(x => x.PolaczenieSklepuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.ZrodloDanych, int> IFakturaDBContextUnitOfWork.ZrodlaDanych
	{
		get { return this.GetRepository<FakturaData.ZrodloDanych, int>(x => x.ZrodloDanychID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Uzytkownik, int> IFakturaDBContextUnitOfWork.Uzytkownicy
	{
		get { return this.GetRepository<FakturaData.Uzytkownik, int>(x => x.UzytkownikID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypUzytkownika, int> IFakturaDBContextUnitOfWork.TypyUzytkownikow
	{
		get { return this.GetRepository<FakturaData.TypUzytkownika, int>(x => x.TypUzytkownikaID); }
	}
	/// <summary>
	/// Profil, ProfilModul and ProfilGrupaDokumentu are served by three independent properties.
	/// Since the members are explicit implementations, the order in which they appear in the class
	/// has no effect on behaviour.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.Profil, int> IFakturaDBContextUnitOfWork.Profile
	{
		get { return this.GetRepository<FakturaData.Profil, int>(x => x.ProfilID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.ProfilModul, int> IFakturaDBContextUnitOfWork.ProfileModuly
	{
		get { return this.GetRepository<FakturaData.ProfilModul, int>(x => x.ProfilModulID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.ProfilGrupaDokumentu, int> IFakturaDBContextUnitOfWork.ProfilGrupyDokumentow
	{
		get { return this.GetRepository<FakturaData.ProfilGrupaDokumentu, int>(x => x.ProfilGrupaDokumentuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Koperta, int> IFakturaDBContextUnitOfWork.Koperty
	{
		get { return this.GetRepository<FakturaData.Koperta, int>(x => x.KopertaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.RozmiarCzcionki, int> IFakturaDBContextUnitOfWork.RozmiaryCzcionek
	{
		get { return this.GetRepository<FakturaData.RozmiarCzcionki, int>(x => x.RozmiarCzcionkiID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.Log, int> IFakturaDBContextUnitOfWork.Logi
	{
		get { return this.GetRepository<FakturaData.Log, int>(x => x.LogID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.NumerRoku, int> IFakturaDBContextUnitOfWork.NumeryRokow
	{
		get { return this.GetRepository<FakturaData.NumerRoku, int>(x => x.NumerRokuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.RodzajPrzelewu, int> IFakturaDBContextUnitOfWork.RodzajePrzelewow
	{
		get { return this.GetRepository<FakturaData.RodzajPrzelewu, int>(x => x.RodzajPrzelewuID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.WezwanieDoZaplaty, int> IFakturaDBContextUnitOfWork.WezwaniaDoZaplaty
	{
		get { return this.GetRepository<FakturaData.WezwanieDoZaplaty, int>(x => x.WezwanieDoZaplatyId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypWezwania, int> IFakturaDBContextUnitOfWork.TypyWezwania
	{
		get { return this.GetRepository<FakturaData.TypWezwania, int>(x => x.TypWezwaniaID); }
	}
	/// <summary>
	/// PozycjeNotyOdsetkowej sits far from NotyOdsetkowe in the listing, which is harmless:
	/// position changes nothing, because each explicit member is resolved by its interface
	/// signature.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.NotaOdsetkowaPozycja, int> IFakturaDBContextUnitOfWork.PozycjeNotyOdsetkowej
	{
		get { return this.GetRepository<FakturaData.NotaOdsetkowaPozycja, int>(x => x.NotaOdsetkowaPozycjaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.UmowaKupnaSprzedazy, int> IFakturaDBContextUnitOfWork.UmowyKupnaSprzedazy
	{
		get { return this.GetRepository<FakturaData.UmowaKupnaSprzedazy, int>(x => x.UmowaKupnaSprzedazyId); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.PozycjaUmowy, int> IFakturaDBContextUnitOfWork.PozycjeUmowy
	{
		get { return this.GetRepository<FakturaData.PozycjaUmowy, int>(x => x.PozycjaUmowyId); }
	}
	/// <summary>
	/// The ZUS-related types (TypZUSPrzelew, TypWplatyZUS, and SkladkaZUS and OpcjaSkladekZUS
	/// further down) each read their own ...ID property. A mistyped selector would surface only as
	/// a compile error if the property does not exist, or as wrong keys if it points to another int
	/// member.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.TypZUSPrzelew, int> IFakturaDBContextUnitOfWork.TypyZUSPrzelew
	{
		get { return this.GetRepository<FakturaData.TypZUSPrzelew, int>(x => x.TypZUSPrzelewID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypWplatyZUS, int> IFakturaDBContextUnitOfWork.TypyWplatyZUS
	{
		get { return this.GetRepository<FakturaData.TypWplatyZUS, int>(x => x.TypWplatyZUSID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KotrahentKontakt, int> IFakturaDBContextUnitOfWork.KotrahentKontakty
	{
		get { return this.GetRepository<FakturaData.KotrahentKontakt, int>(x => x.KotrahentKontaktID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.TypSpotkania, int> IFakturaDBContextUnitOfWork.TypySpotkania
	{
		get { return this.GetRepository<FakturaData.TypSpotkania, int>(x => x.TypSpotkaniaID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.SkladkaZUS, int> IFakturaDBContextUnitOfWork.SkladkiZUS
	{
		get { return this.GetRepository<FakturaData.SkladkaZUS, int>(x => x.SkladkaZUSID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.OpcjaSkladekZUS, int> IFakturaDBContextUnitOfWork.OpcjeSkladekZUS
	{
		get { return this.GetRepository<FakturaData.OpcjaSkladekZUS, int>(x => x.OpcjaSkladekZUSID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.FunduszPromocji, int> IFakturaDBContextUnitOfWork.FunduszePromocji
	{
		get { return this.GetRepository<FakturaData.FunduszPromocji, int>(x => x.FunduszPromocjiID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.KodPocztowy, int> IFakturaDBContextUnitOfWork.KodyPocztowe
	{
		get { return this.GetRepository<FakturaData.KodPocztowy, int>(x => x.KodPocztowyID); }
	}
	Desktop2.Common.DataModel.IRepository<FakturaData.PoziomCenowy, int> IFakturaDBContextUnitOfWork.PoziomyCenowe
	{
		get { return this.GetRepository<FakturaData.PoziomCenowy, int>(x => x.PoziomCenowyID); }
	}
	/// <summary>
	/// Attributes (CechaTowaru) and their values (WartoscCechy) are exposed separately. Any
	/// relation between them is left to the entity types and to whatever the base repository does
	/// with them.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.CechaTowaru, int> IFakturaDBContextUnitOfWork.CechyTowarow
	{
		get { return this.GetRepository<FakturaData.CechaTowaru, int>(x => x.CechaTowaruID); }
	}
	/// <summary>
	/// Adding a repository means declaring it on IFakturaDBContextUnitOfWork and adding a matching
	/// property here. Until some member satisfies the new interface property, this class stops
	/// compiling against the interface.
	/// </summary>
	Desktop2.Common.DataModel.IRepository<FakturaData.WartoscCechy, int> IFakturaDBContextUnitOfWork.WartosciCechy
	{
		get { return this.GetRepository<FakturaData.WartoscCechy, int>(x => x.WartoscCechyID); }
	}
}
