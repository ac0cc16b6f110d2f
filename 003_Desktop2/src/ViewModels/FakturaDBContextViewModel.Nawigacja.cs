/*
 * Supplies the main document view model's ribbon and status-bar texts and turns ribbon buttons
 * into actions. The texts come from the active warehouse filter, the current license and upcoming
 * tax deadlines. Most commands only publish a string through the shared Messenger under a
 * per-screen token and leave opening the screen to whatever is registered for it. Dictionary
 * commands go through PokazSlownik, statistics presets through StatystykiZPresetem, and new
 * documents through one of two document-manager choosers. Deadline texts are recomputed on every
 * read and reach bound controls only when OdswiezLicznikTerminow raises change notifications.
 */
using System;
using System.Linq;
using System.Windows;
using Desktop2.Common.ViewModel;

using FakturaData;

using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using System.Windows.Media;

namespace Desktop2.ViewModels
{
	public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, Desktop2.FakturaDBContextDataModel.IFakturaDBContextUnitOfWork>
	{
		/// <summary>
		/// Sets PasekStanuMagazyn to empty when the warehouse feature is off or anything throws, to
		/// a fixed all-warehouses text when no warehouse is active, to the formatted resource with
		/// the name when the active ID is found, or to the all-warehouses resource when the ID
		/// matches no row.
		/// </summary>
		public void OdswiezPasekStanuMagazyn()
		{
			try
			{
				if (!Desktop2.Helpers.FeatureGate.Magazyn)
				{
					PasekStanuMagazyn = string.Empty;
					return;
				}

				// With no active warehouse ID there is no filter, so the database is not queried
				// at all.
				if (!Towar.AktywnyMagazynID.HasValue)
				{
					PasekStanuMagazyn = "MAGAZYN: wszystkie";
					return;
				}

				using (var ctx = new FakturaDBContext())
				{
					var nazwa = ctx.Magazyny.FirstOrDefault(x => x.MagazynID == Towar.AktywnyMagazynID.Value);
					PasekStanuMagazyn = nazwa != null
						? string.Format(Properties.Resources.PasekStanu_Magazyn, nazwa.Name)
						: Properties.Resources.PasekStanu_MagazynWszystkie;
				}
			}
			catch
			{
				// Any failure, including a database error, leaves the status bar blank instead of
				// propagating out of the refresh.
				PasekStanuMagazyn = string.Empty;
			}
		}

		#region Ribbon — licencja
		public string LicenseDaysCaption => LicenseDaysText;

		public string LicenseDaysToolTip
		{
			get
			{
				// Demo licenses get the buy text and every other license gets the renew text.
				if (LicenseService.Instance.CurrentLicense.IsDemo)
					return Desktop2.Properties.Resources.Ribbon_KupLicencje;
				return Desktop2.Properties.Resources.Ribbon_OdnowLicencje;
			}
		}

		public string LicenseStatusText
		{
			get
			{
				var licencja = LicenseService.Instance.CurrentLicense;
				if (licencja.IsActive)
				{
					// The owner name wins and NIP is the fallback, but ?? skips only null, so an
					// empty owner name stops the chain and adds no suffix; e.g. name null and NIP
					// "123" give the registered text followed by ": 123".
					string wlasciciel = licencja.NazwaWlasciciela ?? licencja.NIP ?? "";
					return Desktop2.Properties.Resources.Licencja_Zarejestrowana + (string.IsNullOrEmpty(wlasciciel) ? "" : ": " + wlasciciel);
				}
				// Every license that is not active falls through to the demo text with its
				// remaining days.
				return string.Format(Desktop2.Properties.Resources.Licencja_DemoPozostalo, licencja.DniDoKoncaDemo);
			}
		}

		public Brush LicenseStatusBrush
		{
			get
			{
				// The colour depends on IsActive, not IsDemo, and a new brush is created on every
				// read.
				if (!LicenseService.Instance.CurrentLicense.IsActive)
					return new SolidColorBrush(Color.FromRgb(204, 102, 0));
				return new SolidColorBrush(Color.FromRgb(0, 128, 0));
			}
		}

		public bool IsDemoMode => LicenseService.Instance.CurrentLicense.IsDemo;
		public string PodatnikName
		{
			get
			{
				try
				{
					// Takes the first taxpayer row in whatever order the store returns; no row or
					// any exception yields an empty name.
					var p = CreateUnitOfWork().Podatnicy.FirstOrDefault();
					return p != null ? p.Name : "";
				}
				catch { return ""; }
			}
		}

		public virtual void PokazLicencje()
		{
			OtworzSklepVB6();
		}

		/// <summary>
		/// Główny (górny) przycisk licencji — kieruje do sklepu (adres z
		/// <see cref="GenerujAdresSklepuVB6"/>).
		/// </summary>
		private void OtworzSklepVB6()
		{
			// The address is built before the try, so only the launch is guarded.
			var url = GenerujAdresSklepuVB6(LicenseService.Instance.CurrentLicense);
			try
			{
				// UseShellExecute hands the address to the system's default handler for it.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
				{
					FileName = url,
					UseShellExecute = true,
				});
			}
			catch
			{
				// The fallback launch uses a fixed address with the standard version and no demo
				// flag, so it does not reflect the flags or license read in GenerujAdresSklepuVB6.
				System.Diagnostics.Process.Start("http://sklep.belvetro.example//?url=program&wersja=2027STANDARD&skad=dalnemex");
			}
		}

		/// <summary>
		/// Jedno źródło adresu sklepu — używane przez przyciski licencji w ribbonie
		/// (<see cref="PokazLicencje"/>).
		/// Wersja wg flag startu programu; „&amp;demo=1” gdy licencja demo.
		/// </summary>
		internal static string GenerujAdresSklepuVB6(LicenseInfo license)
		{
			string wersja = "2027STANDARD";
			if (GlobalVar.START) wersja = "2027START";
			// PRO is checked last, so it wins when both flags are set; e.g. START and PRO both
			// true give 2027PRO, and neither gives 2027STANDARD.
			if (GlobalVar.PRO) wersja = "2027PRO";

			// A null license counts as non-demo; e.g. a demo license with START set yields
			// wersja=2027START followed by &demo=1.
			bool demo = license != null && license.IsDemo;
			return "http://sklep.belvetro.example//?url=program&wersja=" + wersja + "&skad=dalnemex"
				+ (demo ? "&demo=1" : "");
		}
		#endregion

		#region Ribbon — terminy podatkowe (ostrzeżenia)
		/// <summary>
		/// Liczba terminów podatkowych w ciągu najbliższych 7 dni. Oblicza
		/// <see cref="Desktop2.Helpers.TerminyPodatkowe"/> na żądanie.
		/// </summary>
		private int LiczbaPilnychTerminow()
		{
			try
			{
				// Fetches deadlines for the next 30 days, then counts only those from today (0
				// days) up to TerminyProgDni days ahead; e.g. deadlines at 0, 5 and 20 days with a
				// threshold of 7 count as 2. Any exception counts as none.
				return Desktop2.Helpers.TerminyPodatkowe.Nadchodzace(DateTime.Today, 30)
					.Count(t => t.DniDoTerminu >= 0 && t.DniDoTerminu <= TerminyProgDni);
			}
			catch (Exception) { return 0; }
		}

		/// <summary>
		/// Tekst przycisku w ribbonie — zależny od stanu (liczba pilnych).
		/// </summary>
		public string TerminyCaption
		{
			get
			{
				int n = LiczbaPilnychTerminow();
				// Zero shows the bell alone, while e.g. 3 shows the bell followed by 3.
				return n > 0 ? "🔔 " + n : "🔔";
			}
		}

		public string TerminyToolTip
		{
			get
			{
				// The tooltip computes the count separately from the caption, so each refresh runs
				// the deadline calculation twice.
				int n = LiczbaPilnychTerminow();
				// {1} is the same upper bound, TerminyProgDni, that LiczbaPilnychTerminow uses.
				return n == 0 ? Desktop2.Properties.Resources.Terminy_BrakPilnych
					: string.Format(Desktop2.Properties.Resources.Terminy_PilneToolTip, n, TerminyProgDni);
			}
		}

		/// <summary>
		/// Constant true, yet it is still raised in OdswiezLicznikTerminow so bound controls
		/// re-evaluate it with the caption and tooltip.
		/// </summary>
		public bool SaTerminy => true;

		public virtual void PrzelaczPanelTerminow()
		{
			// Payload and token are the same string, so any listener registered on that token
			// receives it.
			Messenger.Default.Send<string>("PrzelaczPanelTerminow", "PrzelaczPanelTerminow");
		}

		/// <summary>
		/// Odświeża licznik terminów podatkowych i stan przycisku „Terminy" w ribbonie.
		/// </summary>
		public void OdswiezLicznikTerminow()
		{
			// The caption and tooltip are computed on read, so these notifications are what make
			// the ribbon fetch a fresh count.
			this.RaisePropertyChanged(x => x.TerminyCaption);
			this.RaisePropertyChanged(x => x.TerminyToolTip);
			this.RaisePropertyChanged(x => x.SaTerminy);
		}
		#endregion

		#region Ribbon commands

		public virtual void Sklepy()
		{
			// In Send(message, token) the first argument is the payload and the second the token,
			// so listeners are selected by the "Show..." token, not by the view name.
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowSklepy");
		}

		public virtual void WooCommerce()
		{
			// The provider is stored globally before the shared store message is sent, so it is
			// already in place when a listener of ShowSklepy runs.
			GlobalVar.PreferredStoreProvider = "WooCommerce";
			Sklepy();
		}

		public virtual void BaseLinker()
		{
			GlobalVar.PreferredStoreProvider = "BaseLinker";
			Sklepy();
		}

		public virtual void PrestaShop()
		{
			GlobalVar.PreferredStoreProvider = "PrestaShop";
			Sklepy();
		}
		/// <summary>
		/// Otwiera konfigurację i zaznacza podany wezel słownika.
		/// </summary>
		private void PokazSlownik(string kluczWezla)
		{
			// Dictionary nodes are addressed with a "K:" prefix; e.g. Waluty() selects node
			// "K:Waluta".
			string wez = "K:" + kluczWezla;
			// The node is published both in the static KonfiguracjaView.WezelStartowy and as a
			// KonfiguracjaWybierz message, covering a reader of either.
			Desktop2.Views.KonfiguracjaView.WezelStartowy = wez;
			Messenger.Default.Send(wez, "KonfiguracjaWybierz");
			// The reset is queued at ApplicationIdle, so the static still holds the node while
			// Konfiguracja() runs and is cleared once the dispatcher is idle, which keeps it from
			// carrying over to a later opening.
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() => Desktop2.Views.KonfiguracjaView.WezelStartowy = null));
			Konfiguracja();
		}

		public virtual void Jednostki() { PokazSlownik("JednostkaMiary"); }
		public virtual void Umowa()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowUmowy");
		}

		public virtual void Wyglad()
		{
			WygladWezel(Desktop2.Properties.Resources.WygladTab_LogoITlo);
		}

		/// <summary>
		/// Otwiera konfigurację (ten sam formularz co przycisk Wygląd) i zaznacza
		/// dany węzeł drzewa zakładki Wygląd.
		/// </summary>
		public void WygladWezel(string nazwaWezla)
		{
			// Same sequence as PokazSlownik, but the node name is passed through without a prefix;
			// e.g. Wyglad passes a resource display text.
			Desktop2.Views.KonfiguracjaView.WezelStartowy = nazwaWezla;
			Messenger.Default.Send(nazwaWezla, "KonfiguracjaWybierz");
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle,
				new Action(() => Desktop2.Views.KonfiguracjaView.WezelStartowy = null));
			Konfiguracja();
		}
		public virtual void DokumentyMag()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowDokumentyMag");
		}

		public virtual void Organizator()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowOrganizator");
		}

		public virtual void Weryfikator()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowWeryfikator");
		}

		public virtual void Listy()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowListy");
		}

		public virtual void KalkulatorOdsetkowy()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowKalkulatorOdsetkowy");
		}

		public virtual void Etykiety()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowEtykiety");
		}

		public virtual void KodyKreskowe()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowKodyKreskowe");
		}

		public virtual void Koperty()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowKoperty");
		}

		public virtual void RejestrPlatnosciy()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowRejestrPlatnosci");
		}

		public virtual void TerminyPlatnosci()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowTerminyPlatnosci");
		}

		public virtual void Pomoc()
		{
			// Opens the help page with the default handler; any launch failure is ignored.
			try
			{
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
				{
					FileName = "https://www.dalnemex.example/dokumentacja/faktura-vat-2020-wprowadzenie/",
					UseShellExecute = true,
				});
			}
			catch { }
		}

		public virtual void RaportSprzedazy()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowRaportSprzedazy");
		}

		public virtual void Przesylka()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowPrzesylkaPobraniowa");
		}

		public virtual void EwidencjaVAT()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowEwidencjaVAT");
		}

		public virtual void RaportKasowy()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowRaportKasowy");
		}

		public virtual void KPiR()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowKPiR");
		}

		public virtual void ZUS()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowZUS");
		}

		public virtual void Kilometrowka()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowKilometrowka");
		}

		public virtual void Samochody()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowSamochody");
		}

		public virtual void Wydatki()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowWydatkiKilometrowki");
		}

		public virtual void Przejazdy()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowPrzejazdy");
		}

		public virtual void UproszczonyRejestr()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowUproszczonyRejestr");
		}

		public virtual void NotaObciazeniowa()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowNotaObciazeniowa");
		}

		public virtual void DeklaracjaVIUD()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowDeklaracjaVIUD");
		}

		public virtual void Cykliczne()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowCykliczne");
		}

		public virtual void RaportProgramu()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowRaportProgramu");
		}

		public virtual void Konta() { PokazSlownik("KontoBankowe"); }
		public virtual void FormaPlatnosci() { PokazSlownik("FormaPlatnosci"); }

		public virtual void Statystyki()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowStatystyki");
		}

		public virtual void AnalizaZysku()
		{
			// The payload here is an empty string, so only the token matters.
			Messenger.Default.Send<string>("", "ShowAnalizaZysku");
		}

		/// <summary>Otwiera Statystyki i przekazuje gotowy preset ustawien.</summary>
		private void StatystykiZPresetem(StatystykiPreset preset)
		{
			// The open request is sent first, then the preset as its own message typed
			// StatystykiPreset with no token, reaching receivers registered for that type.
			Messenger.Default.Send<string>("", "ShowStatystyki");
			Messenger.Default.Send(preset);
		}

		public virtual void ZakupyWgTowarow()
		{
			// The presets differ only in their numeric fields and in using the purchase or the
			// sales type list; the numbers are interpreted by the statistics screen.
			StatystykiZPresetem(new StatystykiPreset { Podzial = 1, Kierunek = 1, RodzajRaportu = 5, Typy = TypyZakupoweAnaliz });
		}

		public virtual void ZakupyWgDostawcow()
		{
			StatystykiZPresetem(new StatystykiPreset { Podzial = 3, Kierunek = 1, RodzajRaportu = 5, Typy = TypyZakupoweAnaliz });
		}

		public virtual void NajgorsiKlienci()
		{
			StatystykiZPresetem(new StatystykiPreset { Podzial = 3, Kierunek = 2, RodzajRaportu = 5, Typy = TypySprzedazoweAnaliz });
		}

		public virtual void NajgorsiDostawcy()
		{
			StatystykiZPresetem(new StatystykiPreset { Podzial = 3, Kierunek = 2, RodzajRaportu = 5, Typy = TypyZakupoweAnaliz });
		}

		public virtual void NajgorzejSprzedawaneTowary()
		{
			StatystykiZPresetem(new StatystykiPreset { Podzial = 1, Kierunek = 2, RodzajRaportu = 5, Typy = TypySprzedazoweAnaliz });
		}

		public virtual void ZakupWMiesiacach()
		{
			// Miesieczny, bez podzialu
			StatystykiZPresetem(new StatystykiPreset { Podzial = 0, RodzajRaportu = 5, Typy = TypyZakupoweAnaliz });
		}

		public virtual void SprzedazWgKlientow()
		{
			StatystykiZPresetem(new StatystykiPreset { Podzial = 3, Kierunek = 1, RodzajRaportu = 5, RodzajTowaru = 0, Typy = TypySprzedazoweAnaliz });
		}

		public virtual void SprzedazWgTowarow()
		{
			StatystykiZPresetem(new StatystykiPreset { Podzial = 1, Kierunek = 1, RodzajRaportu = 5, RodzajTowaru = 0, Typy = TypySprzedazoweAnaliz });
		}

		public virtual void SprzedazWgUslug()
		{
			// Same as SprzedazWgTowarow except that RodzajTowaru is 2 instead of 0.
			StatystykiZPresetem(new StatystykiPreset { Podzial = 1, Kierunek = 1, RodzajRaportu = 5, RodzajTowaru = 2, Typy = TypySprzedazoweAnaliz });
		}

		public virtual void StanyMagazynowe()
		{
			Messenger.Default.Send<string>("", "ShowStanyMagazynowe");
		}
		public virtual void PrzychodyZaplaty()
		{
			Messenger.Default.Send<string>("", "ShowPrzychodyZaplaty");
		}
		public virtual void Waluty()
		{
			PokazSlownik("Waluta");
		}
		public virtual void Stawki()
		{
			PokazSlownik("StawkaVAT");
		}
		public virtual void TerminyZaplaty()
		{
			PokazSlownik("TerminZaplaty");
		}
		public virtual void Numeracja()
		{
			PokazSlownik("Numeracja");
		}
		public virtual void Firmy()
		{
			PokazSlownik("KotrahentGrupa");
		}
		public virtual void Towary()
		{
			PokazSlownik("GrupaTowarow");
		}
		public virtual void Magazyny()
		{
			PokazSlownik("Magazyn");
		}
		public virtual void Tlumaczenia()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowTlumaczenia");
		}
		public virtual void Kotrahenci()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowKotrahenci");
		}

		public virtual void RejestrPrzelewow()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowRejestrPrzelewow");
		}

		public virtual void NewKotrahent()
		{
			// The dialog gets the editor document service built for this view model and starts a
			// new record at once.
			var dlg = NewKotrahentCollectionViewModel.Create(DocumentServices.DlaEdytora(this));
			dlg.New();
		}

		public virtual void TowaryiUslugi()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowTowaryiUslugi");
		}

		public virtual void NewTowar()
		{
			var dlg = NewTowarCollectionViewModel.Create(DocumentServices.DlaEdytora(this));
			dlg.New();
		}

		public virtual void NewUsluga()
		{
			var dlg = NewUslugaCollectionViewModel.Create(DocumentServices.DlaEdytora(this));
			dlg.New();
		}

		public virtual void DokumentyMagazynowe()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowDokumentyMagazynowe");
		}

		public virtual void NewDokumentMagazynowy()
		{
			// Warehouse documents open through the list chooser, so they follow the list-window
			// setting rather than the document one.
			var dlg = DokumentViewModel.NewDokumentMagazynowyCollectionViewModel.Create(NewDocServiceLista());
			dlg.New();
		}

		public virtual void Dokumenty()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowDokumenty");
		}

		private DevExpress.Mvvm.IDocumentManagerService NewDocService()
		{
			// Uses the in-window service when the in-place setting is on or no windowed service
			// exists, and the separate window service only otherwise.
			if (Desktop2.Properties.Settings.Default.OtwierajDokumentWewnatrz || WindowedListaService == null)
				return DocumentManagerService;
			return WindowedListaService;
		}

		private DevExpress.Mvvm.IDocumentManagerService NewDocServiceLista()
		{
			// The windowed service is used only when the list-window setting is on and that
			// service exists.
			if (!Desktop2.Properties.Settings.Default.OtwierajListyWOknie || WindowedListaService == null)
				return DocumentManagerService;
			return WindowedListaService;
		}

		/// <summary>Trzy odrebne przyciski (Sprzedaż/Zakup/Zamówienie) — nowy
		/// dokument z domyslnym typem danej kategorii.</summary>
		public virtual void NewSprzedaz()
		{
			// All three category buttons go through NewDocService, so they share the in-place
			// setting.
			DokumentCollectionViewModel.StartNowyDokumentDomyslnyTyp(NewDocService(), KategorieDokumentowEnum.DokumentySprzedazowe);
		}

		public virtual void NewZakup()
		{
			DokumentCollectionViewModel.StartNowyDokumentDomyslnyTyp(NewDocService(), KategorieDokumentowEnum.DokumentyZakupowe);
		}

		public virtual void NewZamowienie()
		{
			DokumentCollectionViewModel.StartNowyDokumentDomyslnyTyp(NewDocService(), KategorieDokumentowEnum.DokumentyZamowienia);
		}

		/// <summary>Wariant z wyborem typu dokumentu przed utworzeniem.</summary>
		public virtual void NewSprzedazZPickerem() { DokumentCollectionViewModel.StartNewDokumentZPickerem(NewDocService(), KategorieDokumentowEnum.DokumentySprzedazowe); }
		public virtual void NewZakupZPickerem() { DokumentCollectionViewModel.StartNewDokumentZPickerem(NewDocService(), KategorieDokumentowEnum.DokumentyZakupowe); }
		public virtual void NewZamowienieZPickerem() { DokumentCollectionViewModel.StartNewDokumentZPickerem(NewDocService(), KategorieDokumentowEnum.DokumentyZamowienia); }

		/// <summary>Nowa Faktura VAT bez pytań.</summary>
		public virtual void NowaFaktura() { DokumentCollectionViewModel.StartNowaFakturaVAT(NewDocService()); }

		/// <summary>Seryjny druk faktur.</summary>
		public virtual void DrukSeryjny()
		{
			// The payload here is a view name, sent under its own token rather than the shared
			// one.
			Messenger.Default.Send("DrukSeryjnyFakturView", "ShowDrukSeryjnyFaktur");
		}

		/// <summary>Tryb FKT aktywny wg ustawien programu.</summary>
		public virtual bool TrybFktAktywny => Desktop2.Properties.Settings.Default.DokumentyTrybFkt;

		/// <summary>Dialog wyboru pliku <c>.fkt</c> i import pojedynczej faktury,
		/// ktora nastepnie otwiera sie do edycji.</summary>
		public virtual void OtworzFkt()
		{
			var dialog = new Microsoft.Win32.OpenFileDialog
			{
				Filter = "Dokument Faktura VAT (*.fkt)|*.fkt|Wszystkie pliki (*.*)|*.*",
				DefaultExt = ".fkt"
			};
			var folder = Desktop2.Importing.FktSyncService.FolderFkt;
			try
			{
				// The folder is created if missing so the dialog can start there; any IO failure
				// just leaves InitialDirectory unset.
				if (!System.IO.Directory.Exists(folder))
					System.IO.Directory.CreateDirectory(folder);
				dialog.InitialDirectory = folder;
			}
			catch { /* best effort — bez InitialDirectory dialog otwiera ostatni uzywany folder */ }
			// ShowDialog returns bool?, so both cancel (false) and null end the command.
			if (dialog.ShowDialog() != true) { return; }
			try
			{
				var context = CreateUnitOfWork();
				// The import writes through this unit of work; a null result is reported as a
				// warning, while an exception is reported as an error with its message.
				var nowy = Desktop2.Importing.Vb6FlatFileImporter.ImportSingleFkt(dialog.FileName, context);
				if (nowy == null)
				{
					MessageBoxService.ShowMessage(Desktop2.Properties.Resources.FakturaDBContext_NieUdaloSieWczytacPlikuFkt, Desktop2.Properties.Resources.FakturaDBContext_OtworzDokument, MessageButton.OK, MessageIcon.Warning);
					return;
				}
				// The imported document opens as an existing entity by its DokumentID, through the
				// same chooser as new documents.
				NewDocService().ShowExistingEntityDocument<Dokument, int>(this, nowy.DokumentID);
			}
			catch (Exception ex)
			{
				MessageBoxService.ShowMessage(string.Format(Desktop2.Properties.Resources.FakturaDBContext_BladOtwieraniaPlikuFkt, ex.Message), Desktop2.Properties.Resources.FakturaDBContext_OtworzDokument, MessageButton.OK, MessageIcon.Error);
			}
		}

		/// <summary>Lista dokumentow kasowych.</summary>
		public virtual void Kasowe()
		{
			Messenger.Default.Send<string>("KotrahentGrupaCollectionView", "ShowDokumentyKasowe");
		}

		private void StartDokumentKasowy(FakturaData.TypyDokumentowEnum typ)
		{
			var svc = NewDocServiceLista();
			// The same service both creates the collection view model and shows the new document.
			var dlg = DokumentViewModel.NewDokumentKasowyCollectionViewModel.Create(svc);
			svc.ShowNewEntityDocument<DokumentKasowy>(dlg, dok =>
			{
				var uowRef = CreateUnitOfWork();
				// The initializer looks up the first type row matching the enum; if none matches,
				// TypDokumentuID keeps its default.
				var t = uowRef.TypyDokumentow.FirstOrDefault(x => x.TypyDokumentowEnum == typ);
				if (t != null) dok.TypDokumentuID = t.TypDokumentuID;
			});
		}

		/// <summary>
		/// The four cash and bank commands differ only in the enum value passed.
		/// </summary>
		public virtual void NewKP() { StartDokumentKasowy(TypyDokumentowEnum.KP); }
		public virtual void NewKW() { StartDokumentKasowy(TypyDokumentowEnum.KW); }
		public virtual void NewBP() { StartDokumentKasowy(TypyDokumentowEnum.BP); }
		public virtual void NewBW() { StartDokumentKasowy(TypyDokumentowEnum.BW); }

		public virtual void DowodWplaty()
		{
			var okno = new Desktop2.Views.DowodWplatyView(new Desktop2.ViewModels.DowodWplatyViewModel())
			{
				Owner = System.Windows.Application.Current.MainWindow
			};
			// The window is owned by the main window and shown modally, so this call blocks until
			// it closes.
			okno.ShowDialog();
		}
		#endregion
	}
}
