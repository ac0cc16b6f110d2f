#pragma warning disable 1591

using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Security;

using FakturaData;
using Desktop2.Common.DataModel;
namespace Desktop2.FakturaDBContextDataModel {
	/// <summary>
	/// Adding an entity type here also needs a matching property on each implementing class.
	/// </summary>
	public interface IFakturaDBContextUnitOfWork : IUnitOfWork {
		/// <summary>
		/// Find on every repository here takes an int key.
		/// </summary>
		IRepository<Dokument, int> Dokumenty { get; }
		IRepository<FormaPlatnosci, int> FormyPlatnosci { get; }
		IRepository<Kotrahent, int> Kotrahenci { get; }
		IRepository<DokumentMag, int> DokumentyMag { get; }
		IRepository<Magazyn, int> Magazyny { get; }
		IRepository<PozycjaDokumentuMag, int> PozycjeDokumentuMag { get; }
		IRepository<Towar, int> Towary { get; }
		IRepository<GrupaTowarow, int> GrupyTowarow { get; }
		IRepository<JednostkaMiary, int> JednostkiMiary { get; }
		IRepository<PozycjaDokumentu, int> PozycjeDokumentu { get; }
		IRepository<StanMagazynowy, int> StanyMagazynowe { get; }
		IRepository<StawkaVAT, int> StawkiVAT { get; }
		IRepository<RodzajStawkiVAT, int> RodzajeStawekVAT { get; }
		IRepository<KotrahentGrupa, int> GrupyKotrahentow { get; }
		IRepository<SposobRozliczenia, int> SposobyRozliczenia { get; }
		IRepository<TypDokumentu, int> TypyDokumentow { get; }
		IRepository<Waluta, int> Waluty { get; }
		IRepository<Podatnik, int> Podatnicy { get; }
		IRepository<WersjaJezykowa, int> WersjeJezykowe { get; }
		IRepository<Numeracja, int> Numeracje { get; }
		IRepository<TypNumeracji, int> TypyNumeracji { get; }
		IRepository<DokumentKasowy, int> DokumentyKasowe { get; }
		IRepository<Kraj, int> Kraje { get; }
		IRepository<Wojewodztwo, int> Wojewodztwa { get; }
		IRepository<UrzadSkarbowy, int> UrzedySkarbowe { get; }
		IRepository<RodzajPodatnika, int> RodzajePodatnika { get; }
		IRepository<OsobaWypelniajacaVAT, int> OsobyWypelniajaceVAT { get; }
		/// <summary>
		/// LocalizedStringsForPrinting is exposed under the name LokalizowaneStringi.
		/// </summary>
		IRepository<LocalizedStringsForPrinting, int> LokalizowaneStringi { get; }
		IRepository<KrajPrzeznaczenia, int> KrajePrzeznaczenia { get; }
		IRepository<WarunekDostawy, int> WarunkiDostawy { get; }
		IRepository<RodzajTransportu, int> RodzajeTransportu { get; }
		IRepository<RodzajTransakcji, int> RodzajeTransakcji { get; }
		IRepository<TerminZaplaty, int> TerminyZaplaty { get; }
		/// <summary>
		/// The repository for ZdarzenieGospodarcze is exposed as KPiR, not under the type's name.
		/// </summary>
		IRepository<ZdarzenieGospodarcze, int> KPiR { get; }
		IRepository<KPiRStatusMiesiaca, int> StatusyKPiRMiesiecy { get; }
		IRepository<NotaKorygujaca, int> NotyKorygujace { get; }
		IRepository<NotaOdsetkowa, int> NotyOdsetkowe { get; }
		IRepository<NotaObciazeniowa, int> NotyObciazeniowe { get; }
		IRepository<NotaObciazeniowaPozycja, int> PozycjeNotyObciazeniowej { get; }
		IRepository<DeklaracjaVIUD, int> DeklaracjeVIUD { get; }
		IRepository<DeklaracjaVIUDPozycja, int> PozycjeDeklaracjiVIUD { get; }
		IRepository<KontoBankowe, int> KontaBankowe { get; }
		IRepository<Samochod, int> Samochody { get; }
		IRepository<KilometrowkaWydatek, int> Wydatki { get; }
		IRepository<Przejazd, int> Przejazdy { get; }
		IRepository<TypZobowiazania, int> TypyZobowiazania { get; }
		IRepository<PrzelewUS, int> PrzelewyUS { get; }
		IRepository<IdentyfikatorOkresu, int> IdentyfikatoryOkresu { get; }
		IRepository<SymbolFormularza, int> SymboleFormularza { get; }
		IRepository<TypIdentyfikatora, int> TypyIdentyfikatora { get; }
		IRepository<TypPrzelewu, int> TypyPrzelewow { get; }
		/// <summary>
		/// Appointment and AppointmentBase each get their own repository, so queries through one do
		/// not pass through the other.
		/// </summary>
		IRepository<Appointment, int> Appointments { get; }
		IRepository<AppointmentBase, int> AppointmentsBase { get; }
		IRepository<Uwagi, int> UwagiDokumentow { get; }
		IRepository<DodatkowyTekst, int> DodatkoweTeksty { get; }
		IRepository<SzablonEmail, int> SzablonyEmail { get; }
		IRepository<UproszczonyRejestrSprzedazy, int> UproszczoneRejestrySprzedazy { get; }
		IRepository<OdbiorcaDokumentu, int> OdbiorcyDokumentu { get; }
		IRepository<FakturaCykliczna, int> FakturyCykliczne { get; }
		IRepository<Interwal, int> Interwaly { get; }
		/// <summary>
		/// AllegroUzytkownik entities are exposed as AllegroUzytkownicy.
		/// </summary>
		IRepository<AllegroUzytkownik, int> AllegroUzytkownicy { get; }
		IRepository<PolaczenieSklepu, int> PolaczeniaSklepow { get; }
		IRepository<ZrodloDanych, int> ZrodlaDanych { get; }
		IRepository<Uzytkownik, int> Uzytkownicy { get; }
		IRepository<TypUzytkownika, int> TypyUzytkownikow { get; }
		IRepository<Profil, int> Profile { get; }
		IRepository<ProfilModul, int> ProfileModuly { get; }
		IRepository<ProfilGrupaDokumentu, int> ProfilGrupyDokumentow { get; }
		IRepository<Koperta, int> Koperty { get; }
		IRepository<RozmiarCzcionki, int> RozmiaryCzcionek { get; }
		/// <summary>
		/// Log entities are reached through Logi.
		/// </summary>
		IRepository<Log, int> Logi { get; }
		IRepository<NumerRoku, int> NumeryRokow { get; }
		IRepository<RodzajPrzelewu, int> RodzajePrzelewow { get; }
		IRepository<WezwanieDoZaplaty, int> WezwaniaDoZaplaty { get; }
		IRepository<TypWezwania, int> TypyWezwania { get; }
		IRepository<NotaOdsetkowaPozycja, int> PozycjeNotyOdsetkowej { get; }
		IRepository<UmowaKupnaSprzedazy, int> UmowyKupnaSprzedazy { get; }
		IRepository<PozycjaUmowy, int> PozycjeUmowy { get; }
		IRepository<TypZUSPrzelew, int> TypyZUSPrzelew { get; }
		IRepository<TypWplatyZUS, int> TypyWplatyZUS { get; }
		IRepository<KotrahentKontakt, int> KotrahentKontakty { get; }
		IRepository<TypSpotkania, int> TypySpotkania { get; }
		IRepository<SkladkaZUS, int> SkladkiZUS { get; }
		IRepository<OpcjaSkladekZUS, int> OpcjeSkladekZUS { get; }
		IRepository<FunduszPromocji, int> FunduszePromocji { get; }
		IRepository<KodPocztowy, int> KodyPocztowe { get; }
		IRepository<PoziomCenowy, int> PoziomyCenowe { get; }
		IRepository<CechaTowaru, int> CechyTowarow { get; }
		IRepository<WartoscCechy, int> WartosciCechy { get; }
	}
}
