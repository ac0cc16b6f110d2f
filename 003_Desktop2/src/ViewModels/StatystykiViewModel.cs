/*
 * Holds the filter state and choice lists for a sales statistics screen and turns the user's
 * selections into the inputs the report calculation reads. The constructor sets defaults, fills
 * the fixed option lists, loads the document-type checkboxes from the database and registers for
 * StatystykiPreset messages. The lookup lists for contractors, groups, warehouses, currencies and
 * users open a new FakturaDBContext on every read. GetSelectedTypIds and FiltrujMagazyn narrow the
 * document set, and NaPln converts amounts while counting documents that have no rate. Both a
 * preset message and CalculateCommand lead to Calculate.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using FakturaData;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Desktop2.ViewModels
{
   [POCOViewModel]
   public partial class StatystykiViewModel : ViewModelBase
   {
      /// <summary>
      /// Backing field for the chart style, holding a StylWykresuID from StyleWykresu (1 to 4), not
      /// a list position.
      /// </summary>
      private int selectedStylWykresu;
      public int SelectedStylWykresu
      {
         get => selectedStylWykresu;
         set
         {
            // The value is stored before UpdateChartStyle runs so that it reads the new style.
            // There is no equality check, so setting the same value again still updates the chart
            // and raises the notification.
            selectedStylWykresu = value;
            // aktualizujemy widocznosc serii
            UpdateChartStyle();
            RaisePropertyChanged();
         }
      }

      public ObservableCollection<DataRaport> Dane { get; set; }

      public ObservableCollection<RodzajRaportu> RodzajeRaportu { get; set; }
      public int SelectedRodzajRaportu { get; set; }

      public ObservableCollection<TrybKlientow> TrybyKlientow { get; set; }
      public int SelectedTrybKlientow { get; set; }

      public ObservableCollection<Podzial> Podzialy { get; set; }
      public int SelectedPodzial { get; set; }

      public ObservableCollection<RodzajTowaruWybor> RodzajeTowaru { get; set; }
      public int SelectedRodzajTowaru { get; set; }

      public ObservableCollection<WartoscStatystyki> WartosciRaportu { get; set; }
      public ObservableCollection<StylWykresuStatystyki> StyleWykresu { get; set; }


      public int SelectedWartoscRaportu { get; set; }

      // Zakres dat.
      public DateTime DataOd { get; set; }
      public DateTime DataDo { get; set; }

      // Widoczności parametrów.
      public Visibility isKotrahenciVisible { get; set; }
      public Visibility isGrupyVisible { get; set; }
      public Visibility isRankingVisible { get; set; }
      public Visibility isRodzajTowaruVisible { get; set; }
      public Visibility isDateRangeVisible { get; set; }

      // Widoczność serii wykresu.
      public bool isBarSeriesVisible { get; set; }
      public bool isLineSeriesVisible { get; set; }
      public bool isAreaSeriesVisible { get; set; }

      // Wykres kołowy i XY.
      public Visibility isPieChartVisible { get; set; }
      public Visibility isXYChartVisible { get; set; }

      // Ranking.
      public int RankingLimit { get; set; }
      public int SelectedKierunekRankingu { get; set; }
      public ObservableCollection<KierunekRankingu> KierunkiRankingu { get; set; }

      // Filtracja typów dokumentów (wszystkie typy z checkboxami).
      public ObservableCollection<TypDokWybor> TypyDokWybor { get; set; }

   /// <summary>
   /// 0 means no product-group filter, matching the placeholder entry with GrupaTowarowID 0 that
   /// GrupyTowarowList puts first.
   /// </summary>
   public int SelectedGrupaTowarowFiltr { get; set; } = 0;

      /// <summary>
      /// 0 means every warehouse, because FiltrujMagazyn filters only on values above 0.
      /// </summary>
      public int SelectedMagazyn { get; set; } = 0;
    /// <summary>
    /// Cached TypDokumentuID of the correction-invoice type, where -1 means it has not been looked
    /// up yet. Once GetSelectedTypIds stores a result of 0 or more, it does not query again.
    /// </summary>
    private int fkorektaTypId = -1;

      /// <summary>
      /// 0 means no currency filter. It also makes PrzeliczacNaPln true, so amounts are converted
      /// to PLN only while all currencies are shown together.
      /// </summary>
      public int SelectedWalutaFiltr { get; set; }

      /// <summary>
      /// NaPln raises this once per converted amount, not once per document, so a document without
      /// a rate that passes through NaPln for three amounts adds 3.
      /// </summary>
      public int DokumentowBezKursu { get; set; }

    
      // Czy uwzględniać faktury korygujące.
      public bool UwzglednijKorekty { get; set; } = true;
      public bool PokazKolumneStan { get; set; } = false;

   // Lista kontrahentów z bazy (filtr „TYLKO konkretny kontrahent").
   public ObservableCollection<Kotrahent> KotrahenciList
   {
      // Each read opens a fresh context and copies every contractor, unsorted, into a new
      // collection, so a binding that re-reads this gets a new object each time.
      get
      {
         using var dc = new FakturaDBContext();
         return new ObservableCollection<Kotrahent>(dc.Kotrahenci);
      }
   }

   // ID wybranego kontrahenta.
   public int SelectedKotrahent { get; set; }
      
      public int SelectedKotrahentGrupa { get; set; }
      
      /// <summary>
      /// Filtr dokumentów po wybranych checkboxach.
      /// </summary>
      private List<int> GetSelectedTypIds()
      {
         // The result starts from the ticked checkboxes and is empty when TypyDokWybor is null or
         // nothing is ticked.
         var ids = new List<int>();
         if (TypyDokWybor != null)
         {
            foreach (var t in TypyDokWybor)
            {
               if (t.Zaznaczony) ids.Add(t.TypDokumentuID);
            }
         }
         // With corrections excluded, the correction type is dropped even if its box is ticked.
         // For example, ticked ids {3, 5} with a correction id of 5 give {3}.
         if (!UwzglednijKorekty)
         {
            if (fkorektaTypId < 0)
            {
               using (var dc = new FakturaDBContext())
               {
                  // FirstOrDefault yields 0 when no FKorekta type exists, so the later Remove only
                  // has an effect if a ticked type has id 0.
                  fkorektaTypId  = dc.TypyDokumentow
                                        .Where(x => x.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)
                                        .Select(x => x.TypDokumentuID)
                                        .FirstOrDefault();
               }
            }
            ids.Remove(fkorektaTypId);
         }
         return ids;
      }

      private List<Dokument> FiltrujMagazyn(List<Dokument> doku)
      {
            // The filters are applied one after another, each only for an id above 0. Warehouse 2
            // with user 0 and currency 0 keeps documents from warehouse 2 for any user and
            // currency. With no active filter, the same list instance is returned.
            if (SelectedMagazyn > 0)
                doku = doku.Where(x => x.MagazynID == SelectedMagazyn).ToList();


            if (SelectedUzytkownikFiltr > 0)
                doku = doku.Where(x => x.UzytkownikID == SelectedUzytkownikFiltr).ToList();

            if (SelectedWalutaFiltr > 0)
                doku = doku.Where(x => x.WalutaID == SelectedWalutaFiltr).ToList();
            
         return doku;
      }

      /// <summary>
      /// Kwota w PLN. Dla walut obcych używa przelicznika dokumentu.
      /// Dokumenty bez kursu (CzyPrzeliczycWalute = true, kurs = 0) zostają
      /// w oryginalnej walucie i są zliczane w DokumentowBezKursu.
      /// </summary>
      private decimal NaPln(Dokument d, decimal kwota)
      {
         // A null document or a zero amount returns the input unchanged and is not counted. A
         // document not flagged for conversion also keeps its amount.
         if (d == null || kwota == 0m) return kwota;
         if (!d.CzyPrzeliczycWalute) return kwota;
         // A positive rate multiplies the amount, so 100 at a rate of 4.25 gives 425.
         if (d.PrzelicznikWaluty > 0m) return kwota * d.PrzelicznikWaluty;
         // This is reached only for flagged documents whose rate is 0 or negative. Their amount
         // stays in its original currency and is counted instead.
         DokumentowBezKursu++;
         return kwota;
      }

      /// <summary>
      /// Kwoty przeliczane na PLN, gdy nie wybrano filtra waluty.
      /// </summary>
      private bool PrzeliczacNaPln => SelectedWalutaFiltr == 0;

      /// <summary>
      /// Kultura do formatowania kwot — kultura wybranej waluty albo pl-PL.
      /// </summary>
      public string KulturaKwot
      {
         get
         {
            // Any currency id above 0 triggers a lookup of its CultureInfo string. A missing row,
            // a blank value or any exception falls through to pl-PL.
            if (SelectedWalutaFiltr > 0)
            {
               try
               {
                  using var dc = new FakturaDBContext();
                  var cultId = dc.Waluty
                     .Where(w => w.WalutaID == SelectedWalutaFiltr)
                     .Select(w => w.CultureInfo)
                     .FirstOrDefault();
                  if (!string.IsNullOrWhiteSpace(cultId)) return cultId;
               }
               catch { }
            }
            return "pl-PL";
         }
      }

      /// <summary>
      /// Nazwa zakładki z Zestawieniem (PLN ⇔ waluta obca).
      /// </summary>
      public string NaglowekZestawienia
      {
         get
         {
            // The converted-to-PLN heading is used only when no currency filter is set and
            // SaWalutyObce finds at least one converted document. Each read of this property
            // therefore queries the database.
            if (PrzeliczacNaPln && SaWalutyObce) return Desktop2.Properties.Resources.Statystyki_KwotyPrzeliczoneNaPln;
            return Desktop2.Properties.Resources.Statystyki_ZestawienieDanych;
         }
      }

      /// <summary>
      /// Czy istnieją dokumenty z walutami obcymi.
      /// </summary>
      private bool SaWalutyObce
      {
         get
         {
            try
            {
               using var dc = new FakturaDBContext();
               // Only documents flagged for conversion that also have a positive rate count as
               // foreign, so documents without a rate do not. A database failure reports false.
               return dc.Dokumenty.Any(d => d.CzyPrzeliczycWalute && d.PrzelicznikWaluty > 0m);
            }
            catch
            {
               return false;
            }
         }
      }

      public ObservableCollection<KotrahentGrupa> KotrahentGrupy
      {
         get
         {
            using var dc = new FakturaDBContext();
            // Sorted by Name and, unlike the other lookup lists, without an "all" placeholder.
            return new ObservableCollection<KotrahentGrupa>(dc.GrupyKotrahentow.OrderBy(x => x.Name));
         }
      }

      public ObservableCollection<GrupaTowarow> GrupyTowarowList
      {
         get
         {
            using var dc = new FakturaDBContext();
            var list = new ObservableCollection<GrupaTowarow>(dc.GrupyTowarow.OrderBy(x => x.Name));
            // The id 0 placeholder is inserted after sorting so that it always comes first, and it
            // maps to SelectedGrupaTowarowFiltr 0, meaning no filter.
            list.Insert(0, new GrupaTowarow { GrupaTowarowID = 0, Name = "— wszystkie —" });
            return list;
         }
      }

      public ObservableCollection<Magazyn> MagazynyList
      {
         get
         {
            using var dc = new FakturaDBContext();
            var list = new ObservableCollection<Magazyn>(dc.Magazyny.OrderBy(x => x.Name));
            // The placeholder id 0 matches the SelectedMagazyn value that FiltrujMagazyn treats as
            // no filter.
            list.Insert(0, new Magazyn { MagazynID = 0, Name = "— wszystkie —" });
            return list;
         }
      }

      public ObservableCollection<Waluta> WalutyList
      {
         get
         {
            const string wszystkie = "— wszystkie —";
            var list = new ObservableCollection<Waluta>();
            // The "all" entry is added before the query, so it remains even if the query throws.
            list.Add(new Waluta { WalutaID = 0, Name = wszystkie });

            try
            {
               using var dc = new FakturaDBContext();
               // Distinct over id, name and culture lists each currency used by at least one
               // document once. Currencies that no document uses are left out. The Where rules out
               // null ids, and the ?? 0 only converts the nullable type.
               var walutyWyst = dc.Dokumenty
                  .Where(d => d.WalutaID != null && d.Waluta != null)
                  .Select(d => new { WalutaID = d.WalutaID, Name = d.Waluta.Name, CultureInfo = d.Waluta.CultureInfo })
                  .Distinct()
                  .OrderBy(w => w.Name);

               foreach (var w in walutyWyst.ToList())
               {
                  list.Add(new Waluta
                  {
                     WalutaID = w.WalutaID ?? 0,
                     Name = w.Name ?? "?",
                     CultureInfo = w.CultureInfo
                  });
               }
            }
            catch
            {
               // fail-soft: lista zawiera tylko pozycję „wszystkie”
            }
            return list;
         }
      }

      public ObservableCollection<Uzytkownik> UzytkownicyList
      {
         get
         {
            using var dc = new FakturaDBContext();
            var list = new ObservableCollection<Uzytkownik>(dc.Uzytkownicy.OrderBy(x => x.Name));
            // The id 0 entry maps to SelectedUzytkownikFiltr 0, which FiltrujMagazyn skips.
            list.Insert(0, new Uzytkownik { UzytkownikID = 0, Name = "— wszyscy —" });
            return list;
         }
      }

      public int SelectedUzytkownikFiltr { get; set; }

    /// <summary>
    /// Sets every default before any binding reads the view model. The checkbox list is built from
    /// the database here, so it holds only the types that exist at construction.
    /// </summary>
    public StatystykiViewModel()
   {
      fkorektaTypId = -1;
      // Parametry startowo ukryte.
      isKotrahenciVisible = Visibility.Collapsed;
      isGrupyVisible = Visibility.Collapsed;
      isRankingVisible = Visibility.Collapsed;
      isDateRangeVisible = Visibility.Collapsed;

      // Zgodnie z Podzial = 0 (sprzedaż w czasie) widoczna domyślnie seria słupkowa.
         isBarSeriesVisible = true;
         isLineSeriesVisible = false;
         isAreaSeriesVisible = false;

      // Start: wykres XY widoczny, kołowy ukryty.
      isPieChartVisible = Visibility.Collapsed;
      isXYChartVisible = Visibility.Visible;

      // Typy dokumentów — checkboxy.
      TypyDokWybor = new ObservableCollection<TypDokWybor>();
      // Dokumenty zakupu domyślnie odznaczone.
      using (var dc = new FakturaDBContext())
      {
         var typy = dc.TypyDokumentow
            .Where(x => (int)x.TypyDokumentowEnum == 7    // Faktura sprzedaży
                     || (int)x.TypyDokumentowEnum == 20   // Faktura zakupu
                     || (int)x.TypyDokumentowEnum == 9    // Paragon
                     || (int)x.TypyDokumentowEnum == 11   // Faktura korekta sprzedaży
                     || (int)x.TypyDokumentowEnum == 16   // Faktura korekta zakupu
                     || (int)x.TypyDokumentowEnum == 18   // Paragon korekta
                     || (int)x.TypyDokumentowEnum == 8    // Faktura zaliczkowa sprzedaży
                     || (int)x.TypyDokumentowEnum == 17   // Faktura zaliczkowa zakupu
                     || (int)x.TypyDokumentowEnum == 19   // Paragon zaliczkowy
                     || (int)x.TypyDokumentowEnum == 14   // Wydanie zewnętrzne
                     || (int)x.TypyDokumentowEnum == 15   // Przyjęcie wewnętrzne
                     || (int)x.TypyDokumentowEnum == 22)  // Korekta ilości
            .Select(x => new
            {
               x.TypDokumentuID,
               x.Name,
               x.TypyDokumentowEnum
            })
            .ToList();

         foreach (var t in typy)
         {
            // Purchase document types start unticked via CzyDokumentZakupu, and every other listed
            // type starts ticked.
            TypyDokWybor.Add(new TypDokWybor
            {
               TypDokumentuID = t.TypDokumentuID,
               Name = t.Name,
               Zaznaczony = !DokumentTypy.CzyDokumentZakupu(t.TypyDokumentowEnum)
            });
         }
      }

      RodzajeRaportu = new ObservableCollection<RodzajRaportu>
      {
          new RodzajRaportu { Name = "Bieżący tydzień", RodzajRaportuID = 1 },
          new RodzajRaportu { Name = "Poprzedni tydzień", RodzajRaportuID = 2 },
          new RodzajRaportu { Name = "Bieżący miesiąc", RodzajRaportuID = 3 },
          new RodzajRaportu { Name = "Poprzedni miesiąc", RodzajRaportuID = 4 },
          new RodzajRaportu { Name = "Bieżący rok", RodzajRaportuID = 5 },
          new RodzajRaportu { Name = "Poprzedni rok", RodzajRaportuID = 6 },
          new RodzajRaportu { Name = "Wybrany okres", RodzajRaportuID = 7 },
          new RodzajRaportu { Name = "Kwartał I", RodzajRaportuID = 8 },
          new RodzajRaportu { Name = "Kwartał II", RodzajRaportuID = 9 },
          new RodzajRaportu { Name = "Kwartał III", RodzajRaportuID = 10 },
          new RodzajRaportu { Name = "Kwartał IV", RodzajRaportuID = 11 },
          new RodzajRaportu { Name = "Ostatnie 2 tygodnie", RodzajRaportuID = 12 },
          new RodzajRaportu { Name = "Ostatnie 2 miesiące", RodzajRaportuID = 13 }
      };

      TrybyKlientow = new ObservableCollection<TrybKlientow>
         {
            new TrybKlientow { TrybID = 1, Name = "Wszyscy klienci" },
            new TrybKlientow { TrybID = 2, Name = "Wybrany kontrahent" },
            new TrybKlientow { TrybID = 3, Name = "Wybrana grupa klientów" }
         };
      // Each default is an ID from its list: 1 selects all clients, and the ranking direction 1
      // below selects best first.
      SelectedTrybKlientow = 1;

      Podzialy = new ObservableCollection<Podzial>
      {
          new Podzial { PodzialID = 0, Name = "— sprzedaż w czasie —" },
          new Podzial { PodzialID = 1, Name = "Towary (wartość)" },
          new Podzial { PodzialID = 2, Name = "Towary (ilość)" },
          new Podzial { PodzialID = 3, Name = "Klienci" },
          new Podzial { PodzialID = 4, Name = "Grupy towarów" },
          new Podzial { PodzialID = 5, Name = "Miasta" },
          new Podzial { PodzialID = 6, Name = "Państwa" },
          new Podzial { PodzialID = 7, Name = "Województwa" },
          new Podzial { PodzialID = 8, Name = "Wystawcy" },
          new Podzial { PodzialID = 9, Name = "Użytkownicy" }
      };
      SelectedPodzial = 0;

      RodzajeTowaru = new ObservableCollection<RodzajTowaruWybor>
      {
          new RodzajTowaruWybor { RodzajID = 0, Name = "— wszystkie —" },
          new RodzajTowaruWybor { RodzajID = 1, Name = "Towary" },
          new RodzajTowaruWybor { RodzajID = 2, Name = "Usługi" },
          new RodzajTowaruWybor { RodzajID = 3, Name = "Produkty" }
      };
      SelectedRodzajTowaru = 0;

      KierunkiRankingu = new ObservableCollection<KierunekRankingu>
      {
          new KierunekRankingu { KierunekID = 1, Name = "Najlepsi (malejąco)" },
          new KierunekRankingu { KierunekID = 2, Name = "Najgorsi (rosnąco)" }
      };
      SelectedKierunekRankingu = 1;

      UwzglednijKorekty = true;
      WartosciRaportu = new ObservableCollection<WartoscStatystyki>
      {
          new WartoscStatystyki { WartoscID = 1, Name = "Brutto" },
          new WartoscStatystyki { WartoscID = 2, Name = "Netto" }
      };
      StyleWykresu = new ObservableCollection<StylWykresuStatystyki>
      {
          new StylWykresuStatystyki { StylWykresuID = 1, Name = "Słupkowy" },
          new StylWykresuStatystyki { StylWykresuID = 2, Name = "Liniowy" },
          new StylWykresuStatystyki { StylWykresuID = 3, Name = "Obszarowy" },
          new StylWykresuStatystyki { StylWykresuID = 4, Name = "Kołowy" }
      };
      SelectedWartoscRaportu = 1;
      // This is assigned through the property, so UpdateChartStyle runs during construction after
      // the series and chart flags above are already set.
      SelectedStylWykresu = 1;

      RankingLimit = 10;

      // AddMonths clamps to the last valid day, so starting on the 31st after a 30-day month gives
      // the 30th of that month.
      DataOd = DateTime.Today.AddMonths(-1);
      DataDo = DateTime.Today;

      Dane = new ObservableCollection<DataRaport>();

      // Registers this instance as the recipient, so any StatystykiPreset sent through
      // Messenger.Default reaches OnPreset.
      Messenger.Default.Register<StatystykiPreset>(this, OnPreset);
   }

      private void OnPreset(StatystykiPreset p)
      {
         // A null preset is ignored. Each nullable field overrides its selection only when it has
         // a value, and the other selections stay as they are.
         if (p == null) return;
         if (p.RodzajRaportu.HasValue) SelectedRodzajRaportu = p.RodzajRaportu.Value;
         if (p.Podzial.HasValue) SelectedPodzial = p.Podzial.Value;
         if (p.Kierunek.HasValue) SelectedKierunekRankingu = p.Kierunek.Value;
         if (p.RodzajTowaru.HasValue) SelectedRodzajTowaru = p.RodzajTowaru.Value;

         // A non-empty type list replaces the checkbox state completely, so any type not in it is
         // unticked, purchase types included. A null or empty list leaves the current ticks alone.
         if (p.Typy != null && p.Typy.Count > 0)
         {
            using var dc = new FakturaDBContext();
            var set = new HashSet<int>(
               dc.TypyDokumentow.Where(x => p.Typy.Contains(x.TypyDokumentowEnum)).Select(x => x.TypDokumentuID));
            foreach (var tw in TypyDokWybor)
               tw.Zaznaczony = set.Contains(tw.TypDokumentuID);
         }

         // The calculation runs before the all-properties notification, so bindings refresh once
         // with both the new selections and the new results.
         Calculate();
         RaisePropertiesChanged();
      }

      public ICommand CalculateCommand
      {
         get
         {
            // Created on first read and cached, so every binding shares one DelegateCommand. It
            // has no CanExecute delegate, so it stays enabled.
            if (_CalculateCommand == null)
            {
               _CalculateCommand = new DelegateCommand(() => Calculate());
            }

            return _CalculateCommand;
         }
      }
      private ICommand _CalculateCommand;
   }
}
