/*
 * Builds the full list of navigation module descriptions for the main view model and copies the
 * most used ones into a favourites group. CreateModules creates the groups and reads the session's
 * visibility flags once. Each entry goes through a local helper that records whether it is hidden
 * rather than dropping it, so the returned array holds every entry whatever the flags say.
 * Settings-table entries are appended afterwards, always hidden. Usage counters kept in
 * application settings as "title:count" strings are then created or extended for any new titles.
 * In that second case, up to four visible modules with positive counts are copied into the
 * favourites group at the end of the list.
 */
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Helpers;
using FakturaData;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Desktop2.ViewModels
{
public partial class FakturaDBContextViewModel : DocumentsViewModel<FakturaDBContextModuleDescription, IFakturaDBContextUnitOfWork>
{
/// <summary>
/// Nothing is cached here: groups, descriptions and counters are rebuilt on every call. The order
/// of the returned array is the order of the addItem calls, then the settings tables, then any
/// favourite copies.
/// </summary>
protected override FakturaDBContextModuleDescription[] CreateModules()
{
// Paired with the exit log before the return; if anything in between throws, only this enter line
// is written.
App.LogStartup("FakturaDBContextViewModel.CreateModules: enter.");
// The favourites group is built first because this Group instance is the one every favourite copy
// at the end points to.
Group grupaSkrotow = new Group { Name = Properties.Resources.Ulubione };

    // The ?. makes Image null instead of throwing when the helper returns no URI for this SVG
    // path.
    grupaSkrotow.Image = DevExpress.Xpf.Core.DXImageHelper
        .GetImageUri("SvgImages/Icon Builder/Actions_Rating.svg")?.ToString();
    // A second name for the same Group object; the favourites code below uses Favourites, and both
    // names refer to one instance.
    var Favourites = grupaSkrotow;
    // Each group is a single object shared by reference across every description added with it.
    // Names mostly come from resources, while Cennik uses a literal string.
    var Faktury = new Group { Name = Properties.Resources.Faktury, Image = "images\\Dokumenty.png" };
    var Kotrahenci = new Group { Name = Properties.Resources.Kotrahenci, Image = "images\\Firmy.png" };
    var Cennik = new Group { Name = "Cennik", Image = "images\\cennik.png" };
    var Magazyn = new Group { Name = Properties.Resources.Magazyn, Image = "images\\Magazyn.png" };
    var Kasa = new Group { Name = Properties.Resources.Kasa, Image = "images\\Ksiegowosc.png" };
    var Raporty = new Group { Name = Properties.Resources.Raporty, Image = "images\\Raporty.png" };
    var Ksiegowosc = new Group { Name = Properties.Resources.Ksiegowosc, Image = "images\\Ksiegowosc.png" };
    var Druki = new Group { Name = Properties.Resources.Druki, Image = "images\\Druki.png" };
    var Ustawienia = new Group { Name = Properties.Resources.Ustawienia, Image = "images\\Ustawienia.png" };
    var Inne = new Group { Name = Properties.Resources.Inne, Image = "images\\dodatki.png" };
    var Pomoc = new Group { Name = Properties.Resources.Pomoc, Image = "images\\pomoc.png" };
    // Biuro has no image and is used only by the first three entries of tableDescriptions, all of
    // which end up hidden.
    var Biuro = new Group { Name = Properties.Resources.Biuro, Image = null };

    // The session flags are sampled once into locals, so UkryjWNawigacji values set here reflect
    // the flags at the moment of this call and do not follow later session changes.
    bool widocznyMagazyn = SesjaUzytkownika.PokazMagazyn;
    bool widocznyKasa = SesjaUzytkownika.PokazKasa;
    bool widocznyRaporty = SesjaUzytkownika.PokazRaporty;
    bool widocznyKsiegowosc = SesjaUzytkownika.PokazKsiegowosc;
    bool widocznyDruki = SesjaUzytkownika.PokazDruki;
    bool widocznyUstawienia = SesjaUzytkownika.PokazUstawienia;
    bool widocznyInne = SesjaUzytkownika.PokazInne;

    // Collects every description, hidden or not; the counter code and the favourite lookup both
    // search this same list.
    var results = new List<FakturaDBContextModuleDescription>();

    // Both arguments are evaluated at the call site, so gated-off descriptions are still
    // constructed and their lambdas created; the flag only decides UkryjWNawigacji.
    Action<bool, FakturaDBContextModuleDescription> addItem = (widoczny, m) =>
    {
        // Inverting here lets callers pass the visibility condition directly; for example,
        // widocznyMagazyn false gives UkryjWNawigacji true for every Magazyn entry.
        m.UkryjWNawigacji = !widoczny;
        // Added regardless of visibility, so hidden modules still get usage counters and keep
        // their place in the array order.
        results.Add(m);
    };



    // Entries whose document type starts with "NAV:" carry a NavAction delegate that calls a
    // member of this view model. The others name a view, and many pass a peek collection factory
    // selecting a unit-of-work collection.
    addItem(true, new FakturaDBContextModuleDescription("Nowy", "NAV:NowyPicker", Faktury, "images\\Nowy.png") { NavAction = () => this.NewSprzedazZPickerem() });
    // The only entry gated by TrybFktAktywny rather than by a constant, a session flag or a
    // FeatureGate flag.
    addItem(TrybFktAktywny, new FakturaDBContextModuleDescription("Otwórz", "NAV:OtworzFkt", Faktury, "images\\Dokumenty.png") { NavAction = () => this.OtworzFkt() });
    // The next few creation actions are always shown, and each calls its own view-model method.
    addItem(true, new FakturaDBContextModuleDescription("Faktura [Ctrl+F2]", "NAV:NowaSprzedaz", Faktury, "images\\DodajTowar.png") { NavAction = () => this.NewSprzedaz() });
    addItem(true, new FakturaDBContextModuleDescription("Faktura zakupu", "NAV:NowyZakup", Faktury, "images\\DodajZakup.png") { NavAction = () => this.NewZakup() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.Zamowienie, "NAV:NoweZamowienie", Faktury, "images\\DodajZamowienie.png") { NavAction = () => this.NewZamowienie() });
    // The lambda x => x.Dokumenty picks which unit-of-work collection the peek view reads. The
    // false before it is the argument the settings tables pass as true.
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.ListaDokumentow, "DokumentCollectionView", Faktury, "images\\lista_dokumentow.png", false, GetPeekCollectionViewModelFactory<Dokument, int>(x => x.Dokumenty)));
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.WyszukajDokumenty, "NAV:Wyszukaj", Faktury, "images\\wyszukaj.png") { NavAction = () => this.Wyszukaj() });
    addItem(true, new FakturaDBContextModuleDescription("Import dokumentów", "NAV:ImportDokumenty", Faktury, "images\\Dokumenty.png") { NavAction = () => this.ImportDokumenty() });
    // Four ungated KSeF actions, calling KSeFSync, EksportKSeF, KSeFSettings and KSeFToggle
    // respectively.
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.AppMenu_SynchronizacjaKSeF, "NAV:KSeFSync", Faktury, "images\\REJESTR_PRZELEWOW.png") { NavAction = () => this.KSeFSync() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.FakturaDBContext_EksportKSeF, "NAV:EksportKSeF", Faktury, "images\\Dokumenty.png") { NavAction = () => this.EksportKSeF() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.AppMenu_UstawieniaKlientaKSeF, "NAV:KSeFSettings", Faktury, "images\\ustawienia.png") { NavAction = () => this.KSeFSettings() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.AppMenu_WlaczWylaczKSeF, "NAV:KSeFToggle", Faktury, "images\\ustawienia.png") { NavAction = () => this.KSeFToggle() });
    // Only FeatureGate flags narrow the Faktury group; no session flag is checked for it.
    addItem(FeatureGate.FakturyCykliczne, new FakturaDBContextModuleDescription(Properties.Resources.FakturyCykliczne, "FakturaCyklicznaCollectionView", Faktury, "images\\cykliczne.png"));
    addItem(FeatureGate.SzybkaSprzedaz, new FakturaDBContextModuleDescription(Properties.Resources.SzybkaSprzedaz, "NAV:SzybkaSprzedaz", Faktury, "images\\szybka_sprzedaz.png") { NavAction = () => this.SzybkaSprzedaz() });
    // Document type DrukSeryjnyFakturView with no factory, shown only when FeatureGate.Adresowanie
    // is set.
    addItem(FeatureGate.Adresowanie, new FakturaDBContextModuleDescription("Druk seryjny (abonament)", "DrukSeryjnyFakturView", Faktury, "images\\Nowy.png"));
    // The Cennik view and product actions appear here and again in the Cennik group below, all
    // under FeatureGate.Cennik, so they show or hide together.
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription("Cennik [F4]", "TowarCollectionView", Faktury, "images\\cennik.png", false, GetPeekCollectionViewModelFactory<Towar, int>(x => x.Towary)));
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription(Properties.Resources.dodajNowytowar, "NAV:NowyTowar", Faktury, "images\\DodajTowar.png") { NavAction = () => this.NewTowar() });
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription(Properties.Resources.dodajNowaUsluge, "NAV:NowaUsluga", Faktury, "images\\TowaryUslugi.png") { NavAction = () => this.NewUsluga() });

    // Firms are listed in both Faktury and Kotrahenci with the same title,
    // Properties.Resources.Firmy, so they share one usage counter. A favourite copy is taken from
    // this first visible one.
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.Firmy, "KotrahentCollectionView", Faktury, "images\\Firmy.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.DodajNowego, "NAV:NowyKotrahent", Faktury, "images\\DodajKotrahent.png") { NavAction = () => this.NewKotrahent() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.Firmy, "KotrahentCollectionView", Kotrahenci, "images\\Firmy.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    // The 2 suffix keeps this NAV key distinct from the Faktury-group entry, while the view-based
    // entry just above reuses KotrahentCollectionView unchanged.
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.DodajNowego, "NAV:NowyKotrahent2", Kotrahenci, "images\\DodajKotrahent.png") { NavAction = () => this.NewKotrahent() });
    // ImportListaFirm is reachable only from the Kotrahenci group.
    addItem(true, new FakturaDBContextModuleDescription("Import firm", "NAV:ImportListaFirm", Kotrahenci, "images\\Firmy.png") { NavAction = () => this.ImportListaFirm() });
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription("Cennik [F4]", "TowarCollectionView", Cennik, "images\\cennik.png", false, GetPeekCollectionViewModelFactory<Towar, int>(x => x.Towary)));
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription(Properties.Resources.dodajNowytowar, "NAV:NowyTowar2", Cennik, "images\\DodajTowar.png") { NavAction = () => this.NewTowar() });
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription(Properties.Resources.dodajNowaUsluge, "NAV:NowaUsluga2", Cennik, "images\\TowaryUslugi.png") { NavAction = () => this.NewUsluga() });
    // Price-list import shares FeatureGate.Cennik with the other Cennik-group entries.
    addItem(FeatureGate.Cennik, new FakturaDBContextModuleDescription(Properties.Resources.TowarCollection_ImportCennika, "NAV:ImportCennik", Cennik, "images\\cennik.png") { NavAction = () => this.ImportCennik() });
    // Reuses TowarCollectionView and the Towary factory under the Magazyn resource title.
    addItem(widocznyMagazyn, new FakturaDBContextModuleDescription(Properties.Resources.Magazyn, "TowarCollectionView", Magazyn, "images\\cennik.png", false, GetPeekCollectionViewModelFactory<Towar,int>(x => x.Towary)));
    addItem(widocznyMagazyn, new FakturaDBContextModuleDescription(Properties.Resources.dodajNowytowar, "NAV:NowyTowar3", Magazyn, "images\\DodajTowar.png") { NavAction = () => this.NewTowar() });
    addItem(widocznyMagazyn, new FakturaDBContextModuleDescription(Properties.Resources.ListaMagazynow, "NAV:ListaMagazynow", Magazyn, "images\\TowaryUslugi.png") { NavAction = () => this.Magazyny() });
    // Combined conditions need both the session flag and the feature gate; either one false hides
    // the entry.
    addItem(widocznyMagazyn && FeatureGate.DokumentyMagazynowe, new FakturaDBContextModuleDescription(Properties.Resources.ListaDokumentowMagazynowych, "DokumentMagCollectionView", Magazyn, "images\\TowaryUslugi.png", false, GetPeekCollectionViewModelFactory<DokumentMag,int>(x => x.DokumentyMag)));
    // Spis z natury needs only widocznyMagazyn, not the document feature gates.
    addItem(widocznyMagazyn, new FakturaDBContextModuleDescription("Spis z natury", "NAV:SpisZNatury", Magazyn, "images\\Raporty.png") { NavAction = () => this.SpisZNatury() });
    // Stock levels peek into StanyMagazynowe with StanMagazynowy entities.
    addItem(widocznyMagazyn, new FakturaDBContextModuleDescription("Stany magazynowe", "StanMagazynowyCollectionView", Magazyn, "images\\TowaryUslugi.png", false, GetPeekCollectionViewModelFactory<StanMagazynowy, int>(x => x.StanyMagazynowe)));
    // The five warehouse document actions share one gate, widocznyMagazyn && FeatureGate.PZWZMMRW;
    // PW reuses the RW image.
    addItem(widocznyMagazyn && FeatureGate.PZWZMMRW, new FakturaDBContextModuleDescription("WZ", "NAV:NowyWZ", Magazyn, "images\\WZ.png") { NavAction = () => this.NewWZ() });
    addItem(widocznyMagazyn && FeatureGate.PZWZMMRW, new FakturaDBContextModuleDescription("PZ", "NAV:NowyPZ", Magazyn, "images\\PZ.png") { NavAction = () => this.NewPZ() });
    addItem(widocznyMagazyn && FeatureGate.PZWZMMRW, new FakturaDBContextModuleDescription("MM", "NAV:NowyMM", Magazyn, "images\\MM.png") { NavAction = () => this.NewMM() });
    addItem(widocznyMagazyn && FeatureGate.PZWZMMRW, new FakturaDBContextModuleDescription("RW", "NAV:NowyRW", Magazyn, "images\\RW.png") { NavAction = () => this.NewRW() });
    addItem(widocznyMagazyn && FeatureGate.PZWZMMRW, new FakturaDBContextModuleDescription("PW", "NAV:NowyPW", Magazyn, "images\\RW.png") { NavAction = () => this.NewPW() });
    // Every Kasa entry depends only on widocznyKasa.
    addItem(widocznyKasa, new FakturaDBContextModuleDescription(Properties.Resources.RaportKasowy, "DokumentKasowyCollectionView", Kasa, "images\\Ksiegowosc.png", false, GetPeekCollectionViewModelFactory<DokumentKasowy, int>(x => x.DokumentyKasowe)));
    addItem(widocznyKasa, new FakturaDBContextModuleDescription(Properties.Resources.NowyKP, "NAV:NowyKP", Kasa, "images\\KP.png") { NavAction = () => this.NewKP() });
    addItem(widocznyKasa, new FakturaDBContextModuleDescription(Properties.Resources.NowyKW, "NAV:NowyKW", Kasa, "images\\KW.png") { NavAction = () => this.NewKW() });
    addItem(widocznyKasa, new FakturaDBContextModuleDescription(Properties.Resources.NowyBP, "NAV:NowyBP", Kasa, "images\\KP.png") { NavAction = () => this.NewBP() });
    addItem(widocznyKasa, new FakturaDBContextModuleDescription(Properties.Resources.NowyBW, "NAV:NowyBW", Kasa, "images\\KW.png") { NavAction = () => this.NewBW() });
    // Raporty entries use widocznyRaporty, and some are further narrowed by FeatureGate.Statystyki
    // or FeatureGate.AnalizaZysku.
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.RaportSprzedazy, "PozycjaDokumentuCollectionView", Raporty, "images\\R_SPRZEDAZY.png", false, GetPeekCollectionViewModelFactory<PozycjaDokumentu,int>(x => x.PozycjeDokumentu)));
    // The EwidencjaVAT, RejestrPlatnosci and TerminyPlatnosci views all peek into the same
    // Dokumenty collection.
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.EwidencjaVAT, "EwidencjaVATView", Raporty, "images\\Ewidencja.png", false, GetPeekCollectionViewModelFactory<Dokument,int>(x => x.Dokumenty)));
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.RejestrPlatnosci, "RejestrPlatnosciView", Raporty, "images\\R_PLATNOSCI.png", false, GetPeekCollectionViewModelFactory<Dokument,int>(x => x.Dokumenty)));
    // Passes no factory and is gated by FeatureGate.Statystyki in addition to widocznyRaporty.
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Przychody / Zapłaty", "PrzychodyZaplatyView", Raporty, "images\\R_PLATNOSCI.png"));
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.TerminPlatnosci, "TerminyPlatnosciView", Raporty, "images\\Termin_Platnosci.png", false, GetPeekCollectionViewModelFactory<Dokument,int>(x => x.Dokumenty)));
    // The cash report also appears under Kasa and Ksiegowosc with the same resource title, so
    // these three entries share one counter.
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.RaportKasowy, "DokumentKasowyCollectionView", Raporty, "images\\Dokumenty.png", false, GetPeekCollectionViewModelFactory<DokumentKasowy,int>(x => x.DokumentyKasowe)));
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.RejestrPrzelewow, "PrzelewUSCollectionView", Raporty, "images\\REJESTR_PRZELEWOW.png", false, GetPeekCollectionViewModelFactory<PrzelewUS,int>(x => x.PrzelewyUS)));
    // The program log view peeks into Logi.
    addItem(widocznyRaporty, new FakturaDBContextModuleDescription(Properties.Resources.RaportProgramu, "LogCollectionView", Raporty, "images\\RAPORT_PROGRAMU.png", false, GetPeekCollectionViewModelFactory<Log,int>(x => x.Logi)));

    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription(Properties.Resources.Statystyki, "StatystykiView", Raporty, "images\\statystyki.png"));
    // Profit analysis uses FeatureGate.AnalizaZysku, a flag separate from Statystyki.
    addItem(widocznyRaporty && FeatureGate.AnalizaZysku, new FakturaDBContextModuleDescription("Analiza zysku i marży", "AnalizaZyskuView", Raporty, "images\\statystyki.png"));
    // The NAV entries from here to the end of the Raporty group each call their own view-model
    // method and share the Statystyki gate.
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Zakupy wg towarów", "NAV:ZakupyWgTowarow", Raporty, "images\\statystyki.png") { NavAction = () => this.ZakupyWgTowarow() });
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Zakupy wg dostawców", "NAV:ZakupyWgDostawcow", Raporty, "images\\statystyki.png") { NavAction = () => this.ZakupyWgDostawcow() });
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Najgorsi klienci", "NAV:NajgorsiKlienci", Raporty, "images\\statystyki.png") { NavAction = () => this.NajgorsiKlienci() });
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Najgorsi dostawcy", "NAV:NajgorsiDostawcy", Raporty, "images\\statystyki.png") { NavAction = () => this.NajgorsiDostawcy() });
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Najgorzej sprzedawane towary", "NAV:NajgorzejSprzedawaneTowary", Raporty, "images\\statystyki.png") { NavAction = () => this.NajgorzejSprzedawaneTowary() });
    addItem(widocznyRaporty && FeatureGate.Statystyki, new FakturaDBContextModuleDescription("Zakup w miesiącach", "NAV:ZakupWMiesiacach", Raporty, "images\\statystyki.png") { NavAction = () => this.ZakupWMiesiacach() });
    // Peeks into the collection named KPiR, typed as ZdarzenieGospodarcze.
    addItem(widocznyKsiegowosc && FeatureGate.KPiR, new FakturaDBContextModuleDescription("KPiR", "KPiRCollectionView", Ksiegowosc, "images\\KPiR.png", false, GetPeekCollectionViewModelFactory<ZdarzenieGospodarcze,int>(x => x.KPiR)));
    // The mileage entries share FeatureGate.Kilometrowka; Kilometrowka and Samochody both peek
    // into Samochody.
    addItem(widocznyKsiegowosc && FeatureGate.Kilometrowka, new FakturaDBContextModuleDescription(Properties.Resources.Kilometrowka, "KiloCollectionView", Ksiegowosc, "images\\Kilometrowka.png", false, GetPeekCollectionViewModelFactory<Samochod,int>(x => x.Samochody)));
    addItem(widocznyKsiegowosc && FeatureGate.Kilometrowka, new FakturaDBContextModuleDescription(Properties.Resources.Samochody, "SamochodCollectionView", Ksiegowosc, "images\\Ewidencja.png", false, GetPeekCollectionViewModelFactory<Samochod,int>(x => x.Samochody)));
    addItem(widocznyKsiegowosc && FeatureGate.Kilometrowka, new FakturaDBContextModuleDescription(Properties.Resources.Wydatki, "KilometrowkaWydatekCollectionView", Ksiegowosc, "images\\Ewidencja.png", false, GetPeekCollectionViewModelFactory<KilometrowkaWydatek,int>(x => x.Wydatki)));
    addItem(widocznyKsiegowosc && FeatureGate.Kilometrowka, new FakturaDBContextModuleDescription(Properties.Resources.Przejazdy, "PrzejazdCollectionView", Ksiegowosc, "images\\Ewidencja.png", false, GetPeekCollectionViewModelFactory<Przejazd,int>(x => x.Przejazdy)));
    // The three VAT entries share FeatureGate.VAT7. One opens VAT7View, VAT-7K runs VAT7KCommand
    // and VAT-7M runs VAT7Command, each with a null parameter.
    addItem(widocznyKsiegowosc && FeatureGate.VAT7, new FakturaDBContextModuleDescription("VAT-7", "VAT7View", Ksiegowosc, "images\\VAT7.png"));
    addItem(widocznyKsiegowosc && FeatureGate.VAT7, new FakturaDBContextModuleDescription("VAT-7K", "NAV:VAT7K", Ksiegowosc, "images\\VAT7.png") { NavAction = () => this.VAT7KCommand.Execute(null) });
    addItem(widocznyKsiegowosc && FeatureGate.VAT7, new FakturaDBContextModuleDescription("VAT-7M", "NAV:VAT7M", Ksiegowosc, "images\\VAT7.png") { NavAction = () => this.VAT7Command.Execute(null) });
    // ZUS contributions also need FeatureGate.ZUS.
    addItem(widocznyKsiegowosc && FeatureGate.ZUS, new FakturaDBContextModuleDescription("ZUS", "SkladkaZUSCollectionView", Ksiegowosc, "images\\ZUS.png", false, GetPeekCollectionViewModelFactory<SkladkaZUS,int>(x => x.SkladkiZUS)));
    // From here on the Ksiegowosc entries depend only on widocznyKsiegowosc. Several repeat
    // Raporty entries under the same titles and so share their counters.
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription("Uproszczony rejestr sprzedaży", "UproszczonyRejestrSprzedazyCollectionView", Ksiegowosc, "images\\Ksiegowosc.png", false, GetPeekCollectionViewModelFactory<UproszczonyRejestrSprzedazy,int>(x => x.UproszczoneRejestrySprzedazy)));
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription(Properties.Resources.RaportSprzedazy, "PozycjaDokumentuCollectionView", Ksiegowosc, "images\\R_SPRZEDAZY.png", false, GetPeekCollectionViewModelFactory<PozycjaDokumentu,int>(x => x.PozycjeDokumentu)));
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription(Properties.Resources.EwidencjaVAT, "EwidencjaVATView", Ksiegowosc, "images\\Ewidencja.png", false, GetPeekCollectionViewModelFactory<Dokument,int>(x => x.Dokumenty)));
    // The imports and JPK export below call view-model methods and need only widocznyKsiegowosc.
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription(Properties.Resources.FakturaDBContext_ImportFA4, "NAV:ImportFA4", Ksiegowosc, "images\\Ewidencja.png") { NavAction = () => this.ImportDaneKsiegoweFa4() });
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription(Properties.Resources.FakturaDBContext_ImportJpkVAT7M, "NAV:ImportJpkVAT7M", Ksiegowosc, "images\\Ewidencja.png") { NavAction = () => this.ImportDaneKsiegoweJpkVat7m() });
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription(Properties.Resources.FakturaDBContext_EksportJpkFA, "NAV:EksportJpkFa", Ksiegowosc, "images\\Ewidencja.png") { NavAction = () => this.EksportJpkFa() });
    addItem(widocznyKsiegowosc, new FakturaDBContextModuleDescription(Properties.Resources.RaportKasowy, "DokumentKasowyCollectionView", Ksiegowosc, "images\\Dokumenty.png", false, GetPeekCollectionViewModelFactory<DokumentKasowy,int>(x => x.DokumentyKasowe)));
    // Postal prints need both widocznyDruki and FeatureGate.PocztaDruki. Most peek into
    // Kotrahenci, while KwotyPobraniaView passes no factory.
    addItem(widocznyDruki && FeatureGate.PocztaDruki, new FakturaDBContextModuleDescription(Properties.Resources.Koperty, "AdresowanieKopertView2", Druki, "images\\koperty.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(widocznyDruki && FeatureGate.PocztaDruki, new FakturaDBContextModuleDescription("Listy", "AdresowanieListuView", Druki, "images\\koperty.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(widocznyDruki && FeatureGate.PocztaDruki, new FakturaDBContextModuleDescription(Properties.Resources.KsiazkaNadawcza, "KsiazkaNadawczaView", Druki, "images\\KSIAZKA_NADAWCZA.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(widocznyDruki && FeatureGate.PocztaDruki, new FakturaDBContextModuleDescription("Przesyłka pobraniowa", "PrzesylkaPobraniowaView", Druki, "images\\przesylka_pobraniowa.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(widocznyDruki && FeatureGate.PocztaDruki, new FakturaDBContextModuleDescription(Properties.Resources.DruczekNadania, "DruczekNadaniaView", Druki, "images\\druczek_nadania.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(widocznyDruki && FeatureGate.PocztaDruki, new FakturaDBContextModuleDescription(Properties.Resources.KwotyPobrania, "KwotyPobraniaView", Druki, "images\\kwoty_pobrania.png"));
    // Label printing is gated by FeatureGate.Etykiety; the barcode entry peeks into Towary rather
    // than firms.
    addItem(widocznyDruki && FeatureGate.Etykiety, new FakturaDBContextModuleDescription(Properties.Resources.Etykiety, "EtykietyView", Druki, "images\\etykiety.png", false, GetPeekCollectionViewModelFactory<Kotrahent,int>(x => x.Kotrahenci)));
    addItem(widocznyDruki && FeatureGate.Etykiety, new FakturaDBContextModuleDescription(Properties.Resources.KodyKreskowe, "KodyKreskoweView", Druki, "images\\kody_kreskowe.png", false, GetPeekCollectionViewModelFactory<Towar,int>(x => x.Towary)));
    // The note, contract and summons entries below need only widocznyDruki.
    addItem(widocznyDruki, new FakturaDBContextModuleDescription(Properties.Resources.NotaKorygujaca, "NotaKorygujacaCollectionView", Druki, "images\\nota.png", false, GetPeekCollectionViewModelFactory<NotaKorygujaca,int>(x => x.NotyKorygujace)));
    addItem(widocznyDruki, new FakturaDBContextModuleDescription(Properties.Resources.NotaOdsetkowa, "NotaOdsetkowaCollectionView", Druki, "images\\nota.png", false, GetPeekCollectionViewModelFactory<NotaOdsetkowa,int>(x => x.NotyOdsetkowe)));
    addItem(widocznyDruki, new FakturaDBContextModuleDescription("Nota obciążeniowa", "NotaObciazeniowaCollectionView", Druki, "images\\nota.png", false, GetPeekCollectionViewModelFactory<NotaObciazeniowa,int>(x => x.NotyObciazeniowe)));
    addItem(widocznyDruki, new FakturaDBContextModuleDescription(Properties.Resources.UmowaKupna, "UmowaKupnaSprzedazyCollectionView", Druki, "images\\umowa.png", false, GetPeekCollectionViewModelFactory<UmowaKupnaSprzedazy,int>(x => x.UmowyKupnaSprzedazy)));
    addItem(widocznyDruki, new FakturaDBContextModuleDescription(Properties.Resources.WezwanieDoZaplaty, "WezwanieDoZaplatyCollectionView", Druki, "images\\wezwanie.png", false, GetPeekCollectionViewModelFactory<WezwanieDoZaplaty,int>(x => x.WezwaniaDoZaplaty)));
    addItem(widocznyDruki, new FakturaDBContextModuleDescription(Properties.Resources.DowodWplaty, "NAV:DowodWplaty", Druki, "images\\dowod_wplaty.png") { NavAction = () => this.DowodWplaty() });
    addItem(widocznyDruki, new FakturaDBContextModuleDescription("Druk upoważnienia", "NAV:DrukUpowaznienia", Druki, "images\\umowa.png") { NavAction = () => this.DrukUpowaznienia() });
    addItem(widocznyDruki, new FakturaDBContextModuleDescription(Properties.Resources.AppMenu_Drukuj, "NAV:Drukuj", Druki, "images\\Druki.png") { NavAction = () => this.Print() });
    addItem(widocznyDruki, new FakturaDBContextModuleDescription("Deklaracja VIU-D", "DeklaracjaVIUDCollectionView", Druki, "images\\nota.png", false, GetPeekCollectionViewModelFactory<DeklaracjaVIUD,int>(x => x.DeklaracjeVIUD)));
    // Settings actions depend only on widocznyUstawienia; several execute a command with a null
    // parameter instead of calling a method.
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription("Kreator konfiguracji", "NAV:Kreator", Ustawienia, "images\\kreator.png") { NavAction = () => this.KreatorCommand.Execute(null) });
    // The legacy import calls ImportLegacyWizard under the same flag as the wizard above it.
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.FakturaDBContext_ImportZFakturaVat2011_2026, "NAV:ImportLegacy", Ustawienia, "images\\kreator.png") { NavAction = () => this.ImportLegacyWizard() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription("Konfiguracja programu", "NAV:Konfiguracja", Ustawienia, "images\\ustawienia.png") { NavAction = () => this.Konfiguracja() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.WygladDokumentu, "NAV:Wyglad", Ustawienia, "images\\wygladDokumentu.png") { NavAction = () => this.Wyglad() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.DanePodatnika, "NAV:Podatnik", Ustawienia, "images\\Firmy.png") { NavAction = () => this.Podatnik() });
    // The backup entries execute KopiaCommand and KopiaSerwisowaCommand.
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription("Zapasowa kopia bezpieczeństwa", "NAV:Kopia", Ustawienia, "images\\kopia.png") { NavAction = () => this.KopiaCommand.Execute(null) });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription("Kopia serwisowa", "NAV:KopiaSerwisowa", Ustawienia, "images\\kopia.png") { NavAction = () => this.KopiaSerwisowaCommand.Execute(null) });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.JednostkiMiar, "NAV:Jednostki", Ustawienia, "images\\JEDNOSKI_MIAR.png") { NavAction = () => this.Jednostki() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.ListaKont, "NAV:Konta", Ustawienia, "images\\lista_kont.png") { NavAction = () => this.Konta() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.FormaPlatnosci, "NAV:FormaPlatnosci", Ustawienia, "images\\SPOSOBY_PLATNOSCI.png") { NavAction = () => this.FormaPlatnosci() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.Waluty, "NAV:Waluty", Ustawienia, "images\\Waluty.png") { NavAction = () => this.Waluty() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.StawkiVAT, "NAV:Stawki", Ustawienia, "images\\Ewidencja.png") { NavAction = () => this.Stawki() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.TerminyZaplaty, "NAV:TerminyZaplaty", Ustawienia, "images\\Termin_Platnosci.png") { NavAction = () => this.TerminyZaplaty() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.TypyNumeracji, "NAV:Numeracja", Ustawienia, "images\\Numeracja.png") { NavAction = () => this.Numeracja() });
    // Calls the same Magazyny method as the Magazyn-group entry, under a different NAV key and
    // title.
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.Magazyny, "NAV:Magazyny", Ustawienia, "images\\Magazyn.png") { NavAction = () => this.Magazyny() });
    // These two titles are literals rather than resources, so their counter keys do not depend on
    // resource text.
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription("Grupy firm", "NAV:GrupyFirm", Ustawienia, "images\\Firmy.png") { NavAction = () => this.Firmy() });
    addItem(widocznyUstawienia, new FakturaDBContextModuleDescription("Grupy towarów", "NAV:GrupyTowarow", Ustawienia, "images\\TowaryUslugi.png") { NavAction = () => this.Towary() });
    // Adds one entry per language returned by Jezyk.GetJezyki(); the NAV key is built from
    // JezykID, so JezykID 2 gives "NAV:Jezyk2". The title contains ": " before the name, and the
    // counter parser below still reads it because it splits on the last colon. The foreach
    // variable is fresh per iteration in C# 5 and later, so each NavAction passes its own language
    // name.
    foreach (var jezyk in Jezyk.GetJezyki())
        addItem(widocznyUstawienia, new FakturaDBContextModuleDescription(Properties.Resources.FakturaDBContext_JezykAplikacji + ": " + jezyk.Name, "NAV:Jezyk" + jezyk.JezykID, Ustawienia, jezyk.Flaga) { NavAction = () => this.WybierzJezyk(jezyk.Name) });
    // Allegro needs three flags: widocznyInne, FeatureGate.Sklepy and FeatureGate.Allegro.
    addItem(widocznyInne && FeatureGate.Sklepy && FeatureGate.Allegro, new FakturaDBContextModuleDescription("Allegro", "NAV:Allegro", Inne, "images\\allegro.png") { NavAction = () => this.Allegro() });
    addItem(widocznyInne && FeatureGate.Sklepy, new FakturaDBContextModuleDescription(Properties.Resources.Sklepy, "SklepyView", Inne, "images\\sklepy.png"));
    // Fiscal printer setup executes FiscalPrinterConfigCommand.
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.KonfDrukarkaFiskalna, "NAV:DrukarkaFiskalna", Inne, "images\\ustawienia.png") { NavAction = () => this.FiscalPrinterConfigCommand.Execute(null) });
    // The organizer peeks into AppointmentsBase with AppointmentBase entities.
    addItem(widocznyInne && FeatureGate.Organizator, new FakturaDBContextModuleDescription(Properties.Resources.Organizator, "AppointmentCollectionView", Inne, "images\\organizator.png", false, GetPeekCollectionViewModelFactory<AppointmentBase,int>(x => x.AppointmentsBase)));
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.KursyWalut, "NAV:KursyWalut", Inne, "images\\kursy_walut.png") { NavAction = () => this.KursyWalutCommand.Execute(null) });
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Notatki, "NAV:Notatki", Inne, "images\\notatki.png") { NavAction = () => this.Notatki() });
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Przypomnienia, "NAV:Przypomnienia", Inne, "images\\Przypomnienia.png") { NavAction = () => this.Przypomnienia() });
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Kalkulator, "NAV:Kalkulator", Inne, "images\\kalkulator.png") { NavAction = () => this.Kalkulator() });
    // KalkulatorOdsetkowy is a document type with no factory.
    addItem(widocznyInne && FeatureGate.KalkulatorOdsetkowy, new FakturaDBContextModuleDescription(Properties.Resources.KalkulatorOdsetkowy, "KalkulatorOdsetkowy", Inne, "images\\KALKULATOR_ODSETKOWY.png"));
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Weryfikator, "WeryfikatorView", Inne, "images\\weryfikator.png"));
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Wyslijwiadomosc, "NAV:WyslijWiadomosc", Inne, "images\\WYSLIJ_WIADOMOSC.png") { NavAction = () => this.Wyslijwiadomosc() });
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.PolaczZeStrona, "NAV:PolaczZeStrona", Inne, "images\\POLACZ_Z_INTERNETEM.png") { NavAction = () => this.PolaczZeStrona() });
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Dodatki, "NAV:Dodatki", Inne, "images\\dodatki.png") { NavAction = () => this.Dodatki() });
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.ZarejestrujProgram, "NAV:Zarejestruj", Inne, "images\\zarejestruj.png") { NavAction = () => this.Zarejestruj() });
    // Reuses the Properties.Resources.Ustawienia string, also used as a group name, as this
    // module's title.
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Ustawienia, "NAV:MobilnaUstawienia", Inne, "images\\ustawienia.png") { NavAction = () => this.UstawieniaMobilnaCommand.Execute(null) });
    // NAV:MobilnaSynchronizuj calls Synchronizuj(), while the previous entry executes
    // UstawieniaMobilnaCommand.
    addItem(widocznyInne, new FakturaDBContextModuleDescription(Properties.Resources.Synchronizuj, "NAV:MobilnaSynchronizuj", Inne, "images\\REJESTR_PRZELEWOW.png") { NavAction = () => this.Synchronizuj() });
    // All Pomoc entries pass true, so they are never flagged hidden and stay eligible for
    // favourites.
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.OProgramie, "NAV:OProgramie", Pomoc, "images\\OProgramie.png") { NavAction = () => this.OProgramie() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.ZakupProgramu, "NAV:ZakupProgramu", Pomoc, "images\\zarejestruj.png") { NavAction = () => this.Zakup() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.Rejestracja, "NAV:Rejestracja", Pomoc, "images\\rejestruj.png") { NavAction = () => this.Rejestruj() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.Aktualizacje, "NAV:Aktualizacje", Pomoc, "images\\aktualizacje.png") { NavAction = () => this.Aktualizacje() });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.PoradaDnia, "NAV:PoradaDnia", Pomoc, "images\\porada.png") { NavAction = () => this.PoradaCommand.Execute(null) });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.KontaktZPomoca, "NAV:KontaktZPomoca", Pomoc, "images\\pomoc_techniczna.png") { NavAction = () => this.PomocTechnicznaCommand.Execute(null) });
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.PomocDoProgramu, "NAV:Pomoc", Pomoc, "images\\pomoc.png") { NavAction = () => this.Pomoc() });
    // The exit action passes a null image.
    addItem(true, new FakturaDBContextModuleDescription(Properties.Resources.AppMenu_Koniec, "NAV:Koniec", Pomoc, null) { NavAction = () => this.Koniec() });

    //Ustawienia programu
    var tableDescriptions = new List<FakturaDBContextModuleDescription>
{
    new FakturaDBContextModuleDescription (Properties.Resources.StronaGlowna, "DashboardView", Biuro),
    new FakturaDBContextModuleDescription(Properties.Resources.nowyDokumentSprzedazy, "DokumentView", Biuro, "images\\Nowy.png"),
    new FakturaDBContextModuleDescription(Properties.Resources.nowyDokumentZakupu, "DokumentView", Biuro, "images\\Nowy.png"),
    new FakturaDBContextModuleDescription(Properties.Resources.JednostkiMiar, "JednostkaMiaryCollectionView", Ustawienia, "images\\JEDNOSKI_MIAR.png", true, GetPeekCollectionViewModelFactory<JednostkaMiary,int>(x => x.JednostkiMiary)),
    new FakturaDBContextModuleDescription(Properties.Resources.ListaKont, "KontoBankoweCollectionView", Ustawienia, "images\\lista_kont.png", true, GetPeekCollectionViewModelFactory<KontoBankowe,int>(x => x.KontaBankowe)),
    new FakturaDBContextModuleDescription(Properties.Resources.StawkiVAT, "StawkaVATCollectionView", Ustawienia, "images\\Ewidencja.png", true, GetPeekCollectionViewModelFactory<StawkaVAT,int>(x => x.StawkiVAT)),
    new FakturaDBContextModuleDescription(Properties.Resources.FormyPlatnosci, "FormaPlatnosciCollectionView", Ustawienia, "images\\SPOSOBY_PLATNOSCI.png", true, GetPeekCollectionViewModelFactory<FormaPlatnosci,int>(x => x.FormyPlatnosci)),
    new FakturaDBContextModuleDescription(Properties.Resources.Towary, "GrupaTowarowCollectionView", Ustawienia, "images\\Magazyn.png", true, GetPeekCollectionViewModelFactory<GrupaTowarow,int>(x => x.GrupyTowarow)),
    new FakturaDBContextModuleDescription(Properties.Resources.Firmy, "KotrahentGrupaCollectionView", Ustawienia, "images\\Firmy.png", true, GetPeekCollectionViewModelFactory<KotrahentGrupa,int>(x => x.GrupyKotrahentow)),
    new FakturaDBContextModuleDescription(Properties.Resources.Magazyny, "MagazynCollectionView", Ustawienia, "images\\Magazyn.png", true, GetPeekCollectionViewModelFactory<Magazyn,int>(x => x.Magazyny)),
    new FakturaDBContextModuleDescription(Properties.Resources.Waluty, "WalutaCollectionView", Ustawienia, "images\\Waluty.png", true, GetPeekCollectionViewModelFactory<Waluta,int>(x => x.Waluty)),
    new FakturaDBContextModuleDescription("Numeracja", "NumeracjaCollectionView", Ustawienia, "images\\Numeracja.png", true, GetPeekCollectionViewModelFactory<Numeracja,int>(x => x.Numeracje)),
    new FakturaDBContextModuleDescription("Formaty numeracji", "TypNumeracjiCollectionView", Ustawienia, "images\\Numeracja.png", true, GetPeekCollectionViewModelFactory<TypNumeracji,int>(x => x.TypyNumeracji)),
    new FakturaDBContextModuleDescription(Properties.Resources.TerminyZaplaty, "TerminZaplatyCollectionView", Ustawienia, "images\\Termin_Platnosci.png", true, GetPeekCollectionViewModelFactory<TerminZaplaty,int>(x => x.TerminyZaplaty)),
    new FakturaDBContextModuleDescription(Properties.Resources.WygladDokumentu, "WygladDokumentuView", Ustawienia, "images\\wygladDokumentu.png", true),
    new FakturaDBContextModuleDescription("Użytkownicy", "UzytkownikCollectionView", Ustawienia, "images\\Termin_Platnosci.png", true, GetPeekCollectionViewModelFactory<Uzytkownik,int>(x => x.Uzytkownicy)),
    new FakturaDBContextModuleDescription("Wysyłka e-mail/SMS", "MailSettingsView", Ustawienia, "images\\WYSLIJ_WIADOMOSC.png", true),
    new FakturaDBContextModuleDescription("Zarządzaj cechami", "CechaTowaruCollectionView", Ustawienia, null, true),
    new FakturaDBContextModuleDescription("Gotowe uwagi", "UwagiCollectionView", Ustawienia, "images\\notatki.png", true, GetPeekCollectionViewModelFactory<Uwagi,int>(x => x.UwagiDokumentow)),
    new FakturaDBContextModuleDescription("Dodatkowe teksty nad tabelą", "DodatkoweTekstyCollectionView", Ustawienia, "images\\nota.png", true, GetPeekCollectionViewModelFactory<DodatkowyTekst,int>(x => x.DodatkoweTeksty)),
    new FakturaDBContextModuleDescription("Szablony e-mail", "SzablonEmailCollectionView", Ustawienia, "images\\WYSLIJ_WIADOMOSC.png", true, GetPeekCollectionViewModelFactory<SzablonEmail,int>(x => x.SzablonyEmail)),
    new FakturaDBContextModuleDescription("Odbiorcy i wystawcy dokumentów", "OdbiorcaDokumentuCollectionView", Ustawienia, "images\\Termin_Platnosci.png", true, GetPeekCollectionViewModelFactory<OdbiorcaDokumentu,int>(x => x.OdbiorcyDokumentu)),
    new FakturaDBContextModuleDescription("Szablony wezwań do zapłaty", "TypWezwaniaCollectionView", Ustawienia, "images\\wezwanie.png", true, GetPeekCollectionViewModelFactory<TypWezwania,int>(x => x.TypyWezwania)),
};
    // Table descriptions are always hidden whatever the session flags, so the favourite lookup
    // never picks them, though they still get counters. Their fifth argument is true, the position
    // the favourite copy fills from IsRestricted.
    foreach (var m in tableDescriptions)
{
    // Set after construction, overriding whatever the constructor put in UkryjWNawigacji.
    m.UkryjWNawigacji = true;
    // Appended after all addItem entries. Where a title repeats, as with JednostkiMiar here and at
    // the NAV:Jednostki entry, the two share one counter.
    results.Add(m);
}

// Initialize module usage counters when they are missing; otherwise register counters for new modules.
if (Properties.Settings.Default.LicznikiModulow == null ||
    Properties.Settings.Default.LicznikiModulow.Count == 0)
    {
        // A null or empty setting is replaced by a new collection. With no history every count
        // starts at 0, and this branch creates no favourites.
        Properties.Settings.Default.LicznikiModulow = new StringCollection();

        // Entries are written per description in array order, so a title used by several
        // descriptions is written once per use; for example, Properties.Resources.Firmy yields
        // several lines ending in ":0".
        foreach (var module in results)
        {
            // Format is title, a colon, then the count; the count is whatever follows the last
            // colon.
            Properties.Settings.Default.LicznikiModulow.Add(module.ModuleTitle + ":0");
            // Save runs inside the loop, once per added entry.
            Properties.Settings.Default.Save();
        }
    }
else
    {
        // Maps each stored title to its count and is rebuilt from the stored strings on every
        // call.
        var counterMap = new Dictionary<string, int>();
        foreach (string rawCounter in Properties.Settings.Default.LicznikiModulow)
        {
            // Blank strings are skipped instead of parsed.
            if (string.IsNullOrWhiteSpace(rawCounter))
                continue;

            // LastIndexOf keeps titles that contain colons intact, so "X: Polski:3" splits into
            // name "X: Polski" and count 3. A missing colon gives -1 and a leading colon gives 0;
            // the next check rejects both, as well as a colon at the very end.
            int separatorIndex = rawCounter.LastIndexOf(':');
            if (separatorIndex <= 0 || separatorIndex == rawCounter.Length - 1)
                continue;

            // For "Kasa:12" this gives the name "Kasa", and the text "12" is parsed next.
            string name = rawCounter.Substring(0, separatorIndex);
            // A non-numeric count such as "Kasa:abc" is kept with count 0 rather than dropped, so
            // the title is not registered again below.
            if (!int.TryParse(rawCounter.Substring(separatorIndex + 1), out int counter))
                counter = 0;

            // Indexer assignment lets a later duplicate line overwrite an earlier one rather than
            // throwing, as Add would.
            counterMap[name] = counter;
        }

        // Tracks whether anything was appended, so Save is called at most once in this branch.
        bool changed = false;

        // Registers every title in results that the map lacks, which covers new modules and titles
        // whose resource text now resolves differently.
        foreach (var module in results)
        {
            // A title already in the map keeps its stored count.
            if (counterMap.ContainsKey(module.ModuleTitle))
                continue;

            // Updating the map as well stops a second description with the same title from
            // appending a duplicate line.
            counterMap[module.ModuleTitle] = 0;
            // Only the new line is appended; existing strings, including malformed ones skipped
            // above, stay in the collection untouched.
            Properties.Settings.Default.LicznikiModulow.Add(module.ModuleTitle + ":0");
            changed = true;
        }

        // The settings are written only when the collection grew.
        if (changed)
            Properties.Settings.Default.Save();

        // Move four most-used modules to Favourites group (copies, originals remain in place).
        foreach (var kvp in counterMap
            .OrderByDescending(entry => entry.Value)
            .ToDictionary(pair => pair.Key, pair => pair.Value)
            .Take(4))
        {
            // Take(4) limits the candidates to four entries of the sorted map, so a skipped
            // candidate is not replaced by another. Counts of 0 or less never produce a favourite,
            // so if only two titles have positive counts, at most two copies are made.
            if (kvp.Value <= 0)
                continue;

            // Takes the first visible description with that title in results order. For Firmy this
            // is the Faktury-group entry, since it is added before the Kotrahenci one.
            var original = results.Where(x => x.ModuleTitle == kvp.Key && !x.UkryjWNawigacji).FirstOrDefault();
            // There is no visible match when every description with that title is hidden, such as
            // all Magazyn entries when widocznyMagazyn is false, or when the stored title matches
            // no module.
            if (original == null)
                continue;

            // The factory is passed to the constructor as null and then assigned, so the copy
            // shares the original's factory reference.
            var template = original.peekCollectionViewModelFactory;
            // The copy keeps the original's title, document type, image, IsRestricted and Entity,
            // and reuses its NavAction, so it opens the same target. Favourites is set both as the
            // constructor group and as ModuleGroup1. The original stays in its own group, and
            // copies are appended at the end of results.
            results.Add(new FakturaDBContextModuleDescription(original.ModuleTitle, original.DocumentType, Favourites, original.ItemImage, original.IsRestricted, null, original.Entity)
            {
                peekCollectionViewModelFactory = template,
                ModuleGroup1 = Favourites,
                NavAction = original.NavAction
            });
        }
    }

// Reached only when nothing above throws.
App.LogStartup("FakturaDBContextViewModel.CreateModules: exit.");
// Returns a new array holding every entry, including hidden ones and favourite copies.
return results.ToArray();
}
}
}
