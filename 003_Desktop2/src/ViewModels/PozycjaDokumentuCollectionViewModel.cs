using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;

namespace Desktop2.ViewModels
{
	[GeneratedCode("MvvmCodeGenerator", "2.0.0.4")]
	public class PozycjaDokumentuCollectionViewModel : CollectionViewModel<PozycjaDokumentu, int, IFakturaDBContextUnitOfWork>
	{
		private IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> _filtersWaluty;

		private Expression<Func<PozycjaDokumentu, bool>> _FilterTypDokumentu;

		private Expression<Func<PozycjaDokumentu, bool>> _FilterWaluta;

		private OkresEwidencji _selectedOkres;

		private DateTime? _DataOd;

		private DateTime? _DataDo;

		private bool _bezZaliczek;

		private IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> _filtersGrupa;

		private Expression<Func<PozycjaDokumentu, bool>> _FilterGrupa;

		private IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> _filtersSprzedawca;

		private Expression<Func<PozycjaDokumentu, bool>> _FilterSprzedawca;

		private bool _wieluSprzedawcow;

		private bool _wczytywanieTypow;

		private bool _polaczIndeksy;

		private static readonly IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> filters = new FilterExpressionInfo<PozycjaDokumentu>[30]
		{
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FakturaVat, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVSprzedaz)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FakturaMp, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVMP)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Proforma, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVProforma)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Korekta, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FKorekta)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Zaliczkowa, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzaliczkowa)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Koncowa, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fkoncowa)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FakturaRR, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Eksportowa, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Feksportowa)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.Rachunek, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Rachunek)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.Paragon, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Paragon)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Marza, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fmarza)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_Wewnetrzna, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fwewnetrzna)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterFakturaZbiorcza, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Fzbiorcza)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_WDT, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWDT)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_WNT, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FWNT)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterKP, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KP)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterKW, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.KW)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterWZ, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.WZ)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterPZ, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.PZ)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterMM, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.MM)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FakturaZakupu, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FVZakup)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_RachunekZakupu, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.RachunekZakupu)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_ParagonZakupu, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ParagonZakupu)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterZamowienieOdKlienta, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieOdKlienta)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterZamowienieDlaDostawcy, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZamowienieDlaDostawcy)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterZlecenieWewnetrzne, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.ZlecenieWewnetrzne)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterOferta, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.Oferta)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterDokumentySprzedazowe, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentySprzedazowe)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterDokumentyZakupowe, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.TypDokumentu.KategoriaDokumentow.KategorieDokumentowEnum == KategorieDokumentowEnum.DokumentyZakupowe)),
			new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterWszystkie, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => true))
		};

		private static readonly IEnumerable<OkresEwidencjiInfo> filtersOkres = new OkresEwidencjiInfo[10]
		{
			new OkresEwidencjiInfo(Resources.EwidencjaVAT_FilterWszystkie, OkresEwidencji.Wszystkie),
			new OkresEwidencjiInfo(Resources.EwidencjaVAT_FilterDzisiaj, OkresEwidencji.Dzisiaj),
			new OkresEwidencjiInfo(Resources.EwidencjaVAT_FilterBiezacyTydzien, OkresEwidencji.BiezacyTydzien),
			new OkresEwidencjiInfo(Resources.EwidencjaVAT_FilterBiezacyMiesiac, OkresEwidencji.BiezacyMiesiac),
			new OkresEwidencjiInfo(Resources.EwidencjaVAT_FilterBiezacyRok, OkresEwidencji.BiezacyRok),
			new OkresEwidencjiInfo(Resources.EwidencjaVAT_FilterPoprzedniMiesiac, OkresEwidencji.PoprzedniMiesiac),
			new OkresEwidencjiInfo("Bieżący kwartał", OkresEwidencji.BiezacyKwartal),
			new OkresEwidencjiInfo("Poprzedni kwartał", OkresEwidencji.PoprzedniKwartal),
			new OkresEwidencjiInfo("Za dany miesiąc", OkresEwidencji.ZaDanyMiesiac),
			new OkresEwidencjiInfo("Za dany rok", OkresEwidencji.ZaDanyRok)
		};

		private int _okresMiesiac = DateTime.Today.Month;

		private int _okresRok = DateTime.Today.Year;

		private bool _filtrujWgDatySprzedazy = true;

		private string _kodTowaru = "";

		private bool _sprzedazFakturaVat = true;

		private bool _sprzedazFakturaMp = true;

		private bool _sprzedazProforma = true;

		private bool _sprzedazKorekta = true;

		private bool _sprzedazZaliczkowa = true;

		private bool _sprzedazKoncowa = true;

		private bool _sprzedazRr = true;

		private bool _sprzedazEksportowa = true;

		private bool _sprzedazRachunek = true;

		private bool _sprzedazParagon = true;

		private bool _sprzedazCommercialInvoice = true;

		private bool _sprzedazCommercialInvoiceProforma = true;

		private bool _sprzedazMarza = true;

		private bool _sprzedazWewnetrzna = true;

		private bool _sprzedazWdt = true;

		private bool _sprzedazWnt = true;

		private bool _zakupFaktura = true;

		private bool _zakupDowodWewnetrzny = true;

		private bool _zakupRachunek = true;

		private bool _zakupParagon = true;

		private bool _zakupRr = true;

		private List<Expression<Func<PozycjaDokumentu, bool>>> allExpressions = new List<Expression<Func<PozycjaDokumentu, bool>>>();

		private ObservableCollection<PozycjaRaportuAgregat> _pozycjeAgregat = new ObservableCollection<PozycjaRaportuAgregat>();

		public IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> Filters => filters;

		public IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> FiltersWaluta
		{
			get
			{
				if (_filtersWaluty == null)
				{
					_filtersWaluty = BuildFiltryWaluty();
				}
				return _filtersWaluty;
			}
		}

		private IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> BuildFiltryWaluty()
		{
			List<FilterExpressionInfo<PozycjaDokumentu>> list = new List<FilterExpressionInfo<PozycjaDokumentu>>
			{
				new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterWszystkie, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => true))
			};
			try
			{
				var enumerable = (from w in (from d in CreateUnitOfWork().Dokumenty
							where d.WalutaID != null && d.Waluta != null
							select new { d.WalutaID, d.Waluta.Name }).Distinct()
					orderby w.Name
					select w).ToList();
				foreach (var waluta in enumerable)
				{
					int? id = waluta.WalutaID;
					list.Add(new FilterExpressionInfo<PozycjaDokumentu>(waluta.Name ?? "?", (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.WalutaID == id)));
				}
			}
			catch
			{
			}
			return list;
		}

		public Expression<Func<PozycjaDokumentu, bool>> FilterTypDokumentu
		{
			get
			{
				return _FilterTypDokumentu;
			}
			set
			{
				_FilterTypDokumentu = value;
				setFilterExpression();
			}
		}

		public Expression<Func<PozycjaDokumentu, bool>> FilterWaluta
		{
			get
			{
				return _FilterWaluta;
			}
			set
			{
				_FilterWaluta = value;
				setFilterExpression();
			}
		}

		public IEnumerable<OkresEwidencjiInfo> FiltersOkres => filtersOkres;

		public IEnumerable<int> MiesiaceOkresu => Enumerable.Range(1, 12);

		public IEnumerable<int> LataOkresu => Enumerable.Range(2000, DateTime.Today.Year - 2000 + 2).Reverse();

		public OkresEwidencji SelectedOkres
		{
			get
			{
				return _selectedOkres;
			}
			set
			{
				_selectedOkres = value;
				this.RaisePropertyChanged((PozycjaDokumentuCollectionViewModel x) => x.PokazWyborMiesiaca);
				this.RaisePropertyChanged((PozycjaDokumentuCollectionViewModel x) => x.PokazWyborRoku);
				setFilterExpression();
			}
		}

		public int OkresMiesiac
		{
			get
			{
				return _okresMiesiac;
			}
			set
			{
				_okresMiesiac = value;
				setFilterExpression();
			}
		}

		public int OkresRok
		{
			get
			{
				return _okresRok;
			}
			set
			{
				_okresRok = value;
				setFilterExpression();
			}
		}

		public bool PokazWyborMiesiaca => _selectedOkres == OkresEwidencji.ZaDanyMiesiac;

		public bool PokazWyborRoku
		{
			get
			{
				if (_selectedOkres != OkresEwidencji.ZaDanyMiesiac)
				{
					return _selectedOkres == OkresEwidencji.ZaDanyRok;
				}
				return true;
			}
		}

		public bool FiltrujWgDatySprzedazy
		{
			get
			{
				return _filtrujWgDatySprzedazy;
			}
			set
			{
				_filtrujWgDatySprzedazy = value;
				setFilterExpression();
			}
		}

		public DateTime? DataOd
		{
			get
			{
				return _DataOd;
			}
			set
			{
				_DataOd = value;
				setFilterExpression();
			}
		}

		public DateTime? DataDo
		{
			get
			{
				return _DataDo;
			}
			set
			{
				_DataDo = value;
				setFilterExpression();
			}
		}

		public bool BezZaliczek
		{
			get
			{
				return _bezZaliczek;
			}
			set
			{
				_bezZaliczek = value;
				setFilterExpression();
			}
		}

		public IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> FiltersGrupa
		{
			get
			{
				if (_filtersGrupa == null)
				{
					_filtersGrupa = BuildFiltryGrupa();
				}
				return _filtersGrupa;
			}
		}

		public Expression<Func<PozycjaDokumentu, bool>> FilterGrupa
		{
			get
			{
				return _FilterGrupa;
			}
			set
			{
				_FilterGrupa = value;
				setFilterExpression();
			}
		}

		public string KodTowaru
		{
			get
			{
				return _kodTowaru;
			}
			set
			{
				_kodTowaru = value ?? "";
				setFilterExpression();
			}
		}

		public IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> FiltersSprzedawca
		{
			get
			{
				if (_filtersSprzedawca == null)
				{
					_filtersSprzedawca = BuildFiltrySprzedawca();
				}
				return _filtersSprzedawca;
			}
		}

		public Expression<Func<PozycjaDokumentu, bool>> FilterSprzedawca
		{
			get
			{
				return _FilterSprzedawca;
			}
			set
			{
				_FilterSprzedawca = value;
				setFilterExpression();
			}
		}

		public bool WieluSprzedawcow
		{
			get
			{
				_ = FiltersSprzedawca;
				return _wieluSprzedawcow;
			}
		}

		private IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> BuildFiltryGrupa()
		{
			List<FilterExpressionInfo<PozycjaDokumentu>> list = new List<FilterExpressionInfo<PozycjaDokumentu>>
			{
				new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterWszystkie, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => true))
			};
			try
			{
				var enumerable = (from g in (from p in CreateUnitOfWork().PozycjeDokumentu
							where p.Towar != null && p.Towar.GrupaTowarowID != null && p.Towar.GrupaTowarow != null
							select new { p.Towar.GrupaTowarowID, p.Towar.GrupaTowarow.Name }).Distinct()
					orderby g.Name
					select g).ToList();
				foreach (var grupa in enumerable)
				{
					int? id = grupa.GrupaTowarowID;
					list.Add(new FilterExpressionInfo<PozycjaDokumentu>(grupa.Name ?? "?", (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Towar.GrupaTowarowID == id)));
				}
			}
			catch
			{
			}
			return list;
		}

		private IEnumerable<FilterExpressionInfo<PozycjaDokumentu>> BuildFiltrySprzedawca()
		{
			List<FilterExpressionInfo<PozycjaDokumentu>> list = new List<FilterExpressionInfo<PozycjaDokumentu>>
			{
				new FilterExpressionInfo<PozycjaDokumentu>(Resources.EwidencjaVAT_FilterWszystkie, (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => true))
			};
			try
			{
				var sprzedawcy = (from s in (from p in CreateUnitOfWork().PozycjeDokumentu
							where p.Dokument != null && p.Dokument.PodatnikID != null && p.Dokument.Podatnik != null
							select new { p.Dokument.PodatnikID, p.Dokument.Podatnik.Name }).Distinct()
					orderby s.Name
					select s).ToList();
				foreach (var sprzedawca in sprzedawcy)
				{
					int? id = sprzedawca.PodatnikID;
					list.Add(new FilterExpressionInfo<PozycjaDokumentu>(sprzedawca.Name ?? "?", (Expression<Func<PozycjaDokumentu, bool>>)((PozycjaDokumentu x) => x.Dokument.PodatnikID == id)));
				}
				_wieluSprzedawcow = sprzedawcy.Count > 1;
			}
			catch
			{
			}
			return list;
		}

		public bool SprzedazFakturaVat
		{
			get
			{
				return _sprzedazFakturaVat;
			}
			set
			{
				_sprzedazFakturaVat = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazFakturaMp
		{
			get
			{
				return _sprzedazFakturaMp;
			}
			set
			{
				_sprzedazFakturaMp = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazProforma
		{
			get
			{
				return _sprzedazProforma;
			}
			set
			{
				_sprzedazProforma = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazKorekta
		{
			get
			{
				return _sprzedazKorekta;
			}
			set
			{
				_sprzedazKorekta = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazZaliczkowa
		{
			get
			{
				return _sprzedazZaliczkowa;
			}
			set
			{
				_sprzedazZaliczkowa = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazKoncowa
		{
			get
			{
				return _sprzedazKoncowa;
			}
			set
			{
				_sprzedazKoncowa = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazRr
		{
			get
			{
				return _sprzedazRr;
			}
			set
			{
				_sprzedazRr = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazEksportowa
		{
			get
			{
				return _sprzedazEksportowa;
			}
			set
			{
				_sprzedazEksportowa = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazRachunek
		{
			get
			{
				return _sprzedazRachunek;
			}
			set
			{
				_sprzedazRachunek = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazParagon
		{
			get
			{
				return _sprzedazParagon;
			}
			set
			{
				_sprzedazParagon = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazCommercialInvoice
		{
			get
			{
				return _sprzedazCommercialInvoice;
			}
			set
			{
				_sprzedazCommercialInvoice = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazCommercialInvoiceProforma
		{
			get
			{
				return _sprzedazCommercialInvoiceProforma;
			}
			set
			{
				_sprzedazCommercialInvoiceProforma = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazMarza
		{
			get
			{
				return _sprzedazMarza;
			}
			set
			{
				_sprzedazMarza = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazWewnetrzna
		{
			get
			{
				return _sprzedazWewnetrzna;
			}
			set
			{
				_sprzedazWewnetrzna = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazWdt
		{
			get
			{
				return _sprzedazWdt;
			}
			set
			{
				_sprzedazWdt = value;
				OnTypDokumentuChanged();
			}
		}

		public bool SprzedazWnt
		{
			get
			{
				return _sprzedazWnt;
			}
			set
			{
				_sprzedazWnt = value;
				OnTypDokumentuChanged();
			}
		}

		public bool ZakupFaktura
		{
			get
			{
				return _zakupFaktura;
			}
			set
			{
				_zakupFaktura = value;
				OnTypDokumentuChanged();
			}
		}

		public bool ZakupDowodWewnetrzny
		{
			get
			{
				return _zakupDowodWewnetrzny;
			}
			set
			{
				_zakupDowodWewnetrzny = value;
				OnTypDokumentuChanged();
			}
		}

		public bool ZakupRachunek
		{
			get
			{
				return _zakupRachunek;
			}
			set
			{
				_zakupRachunek = value;
				OnTypDokumentuChanged();
			}
		}

		public bool ZakupParagon
		{
			get
			{
				return _zakupParagon;
			}
			set
			{
				_zakupParagon = value;
				OnTypDokumentuChanged();
			}
		}

		public bool ZakupRr
		{
			get
			{
				return _zakupRr;
			}
			set
			{
				_zakupRr = value;
				OnTypDokumentuChanged();
			}
		}

		private void OnTypDokumentuChanged()
		{
			if (!_wczytywanieTypow)
			{
				ZapiszStanTypow();
				setFilterExpression();
			}
		}

		private void ZapiszStanTypow()
		{
			bool[] source = new bool[21]
			{
				_sprzedazFakturaVat, _sprzedazFakturaMp, _sprzedazProforma, _sprzedazKorekta, _sprzedazZaliczkowa, _sprzedazKoncowa, _sprzedazRr, _sprzedazEksportowa, _sprzedazRachunek, _sprzedazParagon,
				_sprzedazCommercialInvoice, _sprzedazCommercialInvoiceProforma, _sprzedazMarza, _sprzedazWewnetrzna, _sprzedazWdt, _sprzedazWnt, _zakupFaktura, _zakupDowodWewnetrzny, _zakupRachunek, _zakupParagon,
				_zakupRr
			};
			Desktop2.Properties.Settings.Default.RaportSprzedazyTypyDokumentow = new string(source.Select((bool b) => b ? '1' : '0').ToArray());
			Desktop2.Properties.Settings.Default.Save();
		}

		private void WczytajStanTypow()
		{
			string raportSprzedazyTypyDokumentow = Desktop2.Properties.Settings.Default.RaportSprzedazyTypyDokumentow;
			if (string.IsNullOrEmpty(raportSprzedazyTypyDokumentow) || raportSprzedazyTypyDokumentow.Length < 21)
			{
				return;
			}
			_wczytywanieTypow = true;
			_sprzedazFakturaVat = raportSprzedazyTypyDokumentow[0] == '1';
			_sprzedazFakturaMp = raportSprzedazyTypyDokumentow[1] == '1';
			_sprzedazProforma = raportSprzedazyTypyDokumentow[2] == '1';
			_sprzedazKorekta = raportSprzedazyTypyDokumentow[3] == '1';
			_sprzedazZaliczkowa = raportSprzedazyTypyDokumentow[4] == '1';
			_sprzedazKoncowa = raportSprzedazyTypyDokumentow[5] == '1';
			_sprzedazRr = raportSprzedazyTypyDokumentow[6] == '1';
			_sprzedazEksportowa = raportSprzedazyTypyDokumentow[7] == '1';
			_sprzedazRachunek = raportSprzedazyTypyDokumentow[8] == '1';
			_sprzedazParagon = raportSprzedazyTypyDokumentow[9] == '1';
			_sprzedazCommercialInvoice = raportSprzedazyTypyDokumentow[10] == '1';
			_sprzedazCommercialInvoiceProforma = raportSprzedazyTypyDokumentow[11] == '1';
			_sprzedazMarza = raportSprzedazyTypyDokumentow[12] == '1';
			_sprzedazWewnetrzna = raportSprzedazyTypyDokumentow[13] == '1';
			_sprzedazWdt = raportSprzedazyTypyDokumentow[14] == '1';
			_sprzedazWnt = raportSprzedazyTypyDokumentow[15] == '1';
			_zakupFaktura = raportSprzedazyTypyDokumentow[16] == '1';
			_zakupDowodWewnetrzny = raportSprzedazyTypyDokumentow[17] == '1';
			_zakupRachunek = raportSprzedazyTypyDokumentow[18] == '1';
			_zakupParagon = raportSprzedazyTypyDokumentow[19] == '1';
			_zakupRr = raportSprzedazyTypyDokumentow[20] == '1';
			_wczytywanieTypow = false;
		}

		private Expression<Func<PozycjaDokumentu, bool>> BuildDocumentTypeExpression()
		{
			List<TypyDokumentowEnum> selectedTypes = new List<TypyDokumentowEnum>();
			AddSelectedType(selectedTypes, SprzedazFakturaVat, TypyDokumentowEnum.FVSprzedaz);
			AddSelectedType(selectedTypes, SprzedazFakturaMp, TypyDokumentowEnum.FVMP);
			AddSelectedType(selectedTypes, SprzedazProforma, TypyDokumentowEnum.FVProforma);
			AddSelectedType(selectedTypes, SprzedazKorekta, TypyDokumentowEnum.FKorekta);
			AddSelectedType(selectedTypes, SprzedazZaliczkowa, TypyDokumentowEnum.Fzaliczkowa);
			AddSelectedType(selectedTypes, SprzedazKoncowa, TypyDokumentowEnum.Fkoncowa);
			AddSelectedType(selectedTypes, SprzedazEksportowa, TypyDokumentowEnum.Feksportowa);
			AddSelectedType(selectedTypes, SprzedazRachunek, TypyDokumentowEnum.Rachunek);
			AddSelectedType(selectedTypes, SprzedazParagon, TypyDokumentowEnum.Paragon);
			AddSelectedType(selectedTypes, SprzedazCommercialInvoice, TypyDokumentowEnum.CommercialInvoice);
			AddSelectedType(selectedTypes, SprzedazCommercialInvoiceProforma, TypyDokumentowEnum.CommercialInvoiceProforma);
			AddSelectedType(selectedTypes, SprzedazMarza, TypyDokumentowEnum.Fmarza);
			AddSelectedType(selectedTypes, SprzedazWewnetrzna, TypyDokumentowEnum.Fwewnetrzna);
			AddSelectedType(selectedTypes, SprzedazWdt, TypyDokumentowEnum.FWDT);
			AddSelectedType(selectedTypes, SprzedazWnt, TypyDokumentowEnum.FWNT);
			AddSelectedType(selectedTypes, ZakupFaktura, TypyDokumentowEnum.FVZakup);
			AddSelectedType(selectedTypes, ZakupDowodWewnetrzny, TypyDokumentowEnum.DowodWewnetrzny);
			AddSelectedType(selectedTypes, ZakupRachunek, TypyDokumentowEnum.RachunekZakupu);
			AddSelectedType(selectedTypes, ZakupParagon, TypyDokumentowEnum.ParagonZakupu);
			bool zakupRr = ZakupRr;
			if (selectedTypes.Count == 0 && !zakupRr)
			{
				return (PozycjaDokumentu x) => false;
			}
			return (PozycjaDokumentu x) => selectedTypes.Contains(x.Dokument.TypDokumentu.TypyDokumentowEnum) || (zakupRr && x.Dokument.TypDokumentu.TypyDokumentowEnum == TypyDokumentowEnum.FRR);
		}

		private static void AddSelectedType(List<TypyDokumentowEnum> selectedTypes, bool include, TypyDokumentowEnum typ)
		{
			if (include && !selectedTypes.Contains(typ))
			{
				selectedTypes.Add(typ);
			}
		}

		private void setFilterExpression()
		{
			allExpressions.Clear();
			if (_FilterTypDokumentu != null)
			{
				allExpressions.Add(_FilterTypDokumentu);
			}
			if (_FilterWaluta != null)
			{
				allExpressions.Add(_FilterWaluta);
			}
			if (_FilterGrupa != null)
			{
				allExpressions.Add(_FilterGrupa);
			}
			if (_FilterSprzedawca != null)
			{
				allExpressions.Add(_FilterSprzedawca);
			}
			Expression<Func<PozycjaDokumentu, bool>> expression = BuildOkresExpression();
			if (expression != null)
			{
				allExpressions.Add(expression);
			}
			Expression<Func<PozycjaDokumentu, bool>> expression2 = BuildDocumentTypeExpression();
			if (expression2 != null)
			{
				allExpressions.Add(expression2);
			}
			if (_DataOd.HasValue && _DataDo.HasValue)
			{
				if (_filtrujWgDatySprzedazy)
				{
					allExpressions.Add((PozycjaDokumentu x) => (x.Dokument.DataZakonczenia ?? x.Dokument.DataWystawienia) <= _DataDo && (x.Dokument.DataZakonczenia ?? x.Dokument.DataWystawienia) >= _DataOd);
				}
				else
				{
					allExpressions.Add((PozycjaDokumentu x) => x.Dokument.DataWystawienia <= _DataDo && x.Dokument.DataWystawienia >= _DataOd);
				}
			}
			if (!string.IsNullOrWhiteSpace(_kodTowaru))
			{
				string kod = _kodTowaru.Trim().ToLower();
				allExpressions.Add((PozycjaDokumentu x) => x.Towar.Symbol != null && x.Towar.Symbol.ToLower().Contains(kod));
			}
			if (_bezZaliczek)
			{
				allExpressions.Add((PozycjaDokumentu x) => x.Dokument.TypDokumentu.TypyDokumentowEnum != TypyDokumentowEnum.Fzaliczkowa);
			}
			if (allExpressions.Count == 0)
			{
				FilterExpression = null;
				return;
			}
			Expression<Func<PozycjaDokumentu, bool>> expression3 = allExpressions[0];
			for (int i = 1; i < allExpressions.Count; i++)
			{
				expression3 = Expression.Lambda<Func<PozycjaDokumentu, bool>>(Expression.AndAlso(new SwapVisitor(expression3.Parameters[0], allExpressions[i].Parameters[0]).Visit(expression3.Body), allExpressions[i].Body), allExpressions[i].Parameters);
			}
			FilterExpression = expression3;
		}

		private Expression<Func<PozycjaDokumentu, bool>> BuildOkresExpression()
		{
			DateTime todayResult = DateTime.Today;
			DateTime start;
			DateTime end;
			switch (_selectedOkres)
			{
			case OkresEwidencji.Dzisiaj:
				start = todayResult;
				end = todayResult;
				break;
			case OkresEwidencji.BiezacyTydzien:
				start = todayResult.AddDays(-1 * (int)todayResult.DayOfWeek);
				end = start.AddDays(6.0);
				break;
			case OkresEwidencji.BiezacyMiesiac:
				start = new DateTime(todayResult.Year, todayResult.Month, 1);
				end = start.AddMonths(1).AddDays(-1.0);
				break;
			case OkresEwidencji.PoprzedniMiesiac:
				start = new DateTime(todayResult.Year, todayResult.Month, 1).AddMonths(-1);
				end = start.AddMonths(1).AddDays(-1.0);
				break;
			case OkresEwidencji.BiezacyKwartal:
				start = new DateTime(todayResult.Year, (todayResult.Month - 1) / 3 * 3 + 1, 1);
				end = start.AddMonths(3).AddDays(-1.0);
				break;
			case OkresEwidencji.PoprzedniKwartal:
				start = new DateTime(todayResult.Year, (todayResult.Month - 1) / 3 * 3 + 1, 1).AddMonths(-3);
				end = start.AddMonths(3).AddDays(-1.0);
				break;
			case OkresEwidencji.BiezacyRok:
				start = new DateTime(todayResult.Year, 1, 1);
				end = new DateTime(todayResult.Year, 12, 31);
				break;
			case OkresEwidencji.ZaDanyMiesiac:
				start = new DateTime(_okresRok, Math.Min(Math.Max(_okresMiesiac, 1), 12), 1);
				end = start.AddMonths(1).AddDays(-1.0);
				break;
			case OkresEwidencji.ZaDanyRok:
				start = new DateTime(_okresRok, 1, 1);
				end = new DateTime(_okresRok, 12, 31);
				break;
			default:
				return null;
			}
			DateTime endExcl = end.AddDays(1.0);
			if (_filtrujWgDatySprzedazy)
			{
				return (PozycjaDokumentu x) => (x.Dokument.DataZakonczenia ?? x.Dokument.DataWystawienia) >= start && (x.Dokument.DataZakonczenia ?? x.Dokument.DataWystawienia) < endExcl;
			}
			return (PozycjaDokumentu x) => x.Dokument.DataWystawienia >= start && x.Dokument.DataWystawienia < endExcl;
		}

		public void OtworzDokument(PozycjaDokumentu pozycja)
		{
			if (pozycja?.Dokument == null)
			{
				return;
			}
			IDocumentManagerService service = this.GetService<IDocumentManagerService>("windowedService") ?? this.GetService<IDocumentManagerService>();
			if (service != null)
			{
				IDocument document = service.CreateDocument("DokumentView", pozycja.Dokument.DokumentID, this);
				if (document != null)
				{
					document.Show();
				}
			}
		}

		public bool CanOtworzDokument(PozycjaDokumentu pozycja)
		{
			if (pozycja != null)
			{
				return pozycja.Dokument != null;
			}
			return false;
		}

		protected override void OnInitializeInRuntime()
		{
			base.OnInitializeInRuntime();
			WczytajStanTypow();
			Expression<Func<PozycjaDokumentu, bool>> filterExpression = Filters.First().Expression;
			Expression<Func<PozycjaDokumentu, bool>> filterExpression2 = FiltersWaluta.First().Expression;
			FilterTypDokumentu = filterExpression;
			FilterWaluta = filterExpression2;
		}

		public static PozycjaDokumentuCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			return ViewModelSource.Create(() => new PozycjaDokumentuCollectionViewModel(unitOfWorkFactory));
		}

		protected PozycjaDokumentuCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
			: base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), (IFakturaDBContextUnitOfWork x) => x.PozycjeDokumentu)
		{
		}

		public bool PolaczIndeksy
		{
			get
			{
				return _polaczIndeksy;
			}
			set
			{
				_polaczIndeksy = value;
				PrzeliczAgregaty();
				this.RaisePropertyChanged((PozycjaDokumentuCollectionViewModel x) => x.PolaczIndeksy);
				this.RaisePropertyChanged((PozycjaDokumentuCollectionViewModel x) => x.PokazAgregaty);
			}
		}

		public bool PokazAgregaty => _polaczIndeksy;

		protected override void OnEntitiesAssigned(Func<PozycjaDokumentu> getSelectedEntityCallback)
		{
			base.OnEntitiesAssigned(getSelectedEntityCallback);
			if (_polaczIndeksy)
			{
				PrzeliczAgregaty();
			}
		}

		public ObservableCollection<PozycjaRaportuAgregat> PozycjeAgregat
		{
			get
			{
				return _pozycjeAgregat;
			}
			private set
			{
				_pozycjeAgregat = value;
				this.RaisePropertyChanged((PozycjaDokumentuCollectionViewModel x) => x.PozycjeAgregat);
			}
		}

		public void PrzeliczAgregaty()
		{
			if (!_polaczIndeksy)
			{
				if (_pozycjeAgregat.Count > 0)
				{
					PozycjeAgregat = new ObservableCollection<PozycjaRaportuAgregat>();
				}
				return;
			}
			ObservableCollection<PozycjaDokumentu> pozycje = Entities;
			Dictionary<(string, string), PozycjaRaportuAgregat> wynik = new Dictionary<(string, string), PozycjaRaportuAgregat>();
			List<(string, string)> kolejnosc = new List<(string, string)>();
			if (pozycje != null)
			{
				foreach (PozycjaDokumentu pozycja in pozycje)
				{
					if (pozycja == null)
					{
						continue;
					}
					string nazwa = pozycja.NazwaPozycji ?? "";
					string symbol = pozycja.Towar?.Symbol ?? "";
					(string, string) klucz = (symbol, nazwa);
					if (!wynik.TryGetValue(klucz, out PozycjaRaportuAgregat agregat))
					{
						agregat = new PozycjaRaportuAgregat
						{
							Nazwa = nazwa,
							Symbol = symbol,
							StawkaVATNazwa = pozycja.StawkaVATNazwa ?? pozycja.StawkaVAT?.Name,
							JM = pozycja.JM ?? pozycja.JednostkaMiary?.Name,
							CenaNetto = pozycja.CenaNetto,
							Waluta = pozycja.Dokument?.SymbolWaluty
						};
						wynik[klucz] = agregat;
						kolejnosc.Add(klucz);
					}
					agregat.Ilosc += pozycja.Ilosc;
					agregat.WartoscNetto += pozycja.WartoscNetto;
					agregat.KwotaVAT += pozycja.KwotaVAT;
					agregat.WartoscBrutto += pozycja.WartoscBrutto;
				}
			}
			PozycjeAgregat = new ObservableCollection<PozycjaRaportuAgregat>(kolejnosc.Select(((string, string) k) => wynik[k]));
		}
	}
}
