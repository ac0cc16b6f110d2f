/*
 * Edits one DeklaracjaVIUD declaration together with its positions and a taxpayer lookup.
 * CreateEntity fills in defaults for new declarations, SaveCore runs Sprawdzenie before the base
 * save, and SumaVAT totals the stored VAT amounts of the positions. DrukujCommand passes the
 * current entity to a report and opens its print preview.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using Desktop2.Common.DataModel;
using Desktop2.Common.ViewModel;
using Desktop2.FakturaDBContextDataModel;
using Desktop2.Properties;
using FakturaData;
using System;
using System.Linq;


namespace Desktop2.ViewModels
{
	public class DeklaracjaVIUDViewModel : SingleObjectViewModel<DeklaracjaVIUD, int, IFakturaDBContextUnitOfWork>
	{
		public static DeklaracjaVIUDViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			return ViewModelSource.Create(() => new DeklaracjaVIUDViewModel(unitOfWorkFactory));
		}

		protected DeklaracjaVIUDViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
			: base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.DeklaracjeVIUD, x => x.NumerReferencyjny)
		{
		}

		#region Additional lookup properties

		public IEntitiesViewModel<Podatnik> LookUpPodatnicy =>
			GetLookUpEntitiesViewModel((DeklaracjaVIUDViewModel x) => x.LookUpPodatnicy, x => x.Podatnicy);

		#endregion

		#region Details
		/// <summary>
		/// Positions are the ones whose DeklaracjaVIUDId matches this declaration's key, and the
		/// last lambda writes that key onto positions added here.
		/// </summary>
		public CollectionViewModel<DeklaracjaVIUDPozycja, int, IFakturaDBContextUnitOfWork> DeklaracjaVIUDPozycjeDetails => 
			GetDetailsCollectionViewModel(x => x.DeklaracjaVIUDPozycjeDetails, 
				x => x.PozycjeDeklaracjiVIUD, x => x.DeklaracjaVIUDId, (x,key)=> x.DeklaracjaVIUDId = key);
		#endregion

		protected override DeklaracjaVIUD CreateEntity()
		{
			DeklaracjaVIUD deklaracjaViuD = base.CreateEntity();
			deklaracjaViuD.DataWystawienia = System.DateTime.Now;
			deklaracjaViuD.Rok = DateTime.Now.Year;
			// Maps the month to its quarter: January gives 0/3+1 = 1, May gives 4/3+1 = 2, and
			// December gives 11/3+1 = 4.
			deklaracjaViuD.Kwartal = (DateTime.Now.Month - 1) / 3 + 1;
			deklaracjaViuD.CelZlozenia = "Złożenie deklaracji";
            // The first taxpayer the set returns becomes the default; when there is none,
            // PodatnikID keeps the value the base gave it.
            var sprzedawca = UnitOfWork.Podatnicy.FirstOrDefault();
            if (sprzedawca != null)
            {
                deklaracjaViuD.PodatnikID = sprzedawca.PodatnikID;
            }
            return deklaracjaViuD;
		}

		protected override bool SaveCore()
		{
			if(!Sprawdzenie()) return false;
			return base.SaveCore();
		}

		private bool Sprawdzenie()
		{
			var id = this.Entity.DeklaracjaVIUDId;
			// Year must lie between 2000 and 2100 and quarter between 1 and 4, both inclusive.
			if (Entity.Rok < 2000 || Entity.Rok > 2100) return Komunikat(Resources.DeklaracjaVIUD_PodajRok);
			if (Entity.Kwartal < 1 || Entity.Kwartal > 4) return Komunikat(Resources.DeklaracjaVIUD_PodajKwartal);
			
			// The loaded navigation property is used first, and otherwise the taxpayer is looked
			// up by PodatnikID; a taxpayer with a blank Name also fails.
			var podatnik = Entity.Podatnik ?? UnitOfWork.Podatnicy.FirstOrDefault(x => x.PodatnikID == Entity.PodatnikID);
			if (podatnik == null || string.IsNullOrWhiteSpace(podatnik.Name)) return Komunikat(Resources.DeklaracjaVIUD_PodajPodatnika);
			
			// Only an existing declaration must already have at least one stored position; a new
			// one passes without any.
			if (!IsNew())
			{
				if (!UnitOfWork.PozycjeDeklaracjiVIUD.Any(x => x.DeklaracjaVIUDId == id)) 
					return Komunikat(Resources.DeklaracjaVIUD_DodajPozycje);
			}
			return true;
		}

		private bool Komunikat(string tresc)
		{
			MessageBoxService.ShowMessage(tresc, Resources.DeklaracjaViuD, MessageButton.OK, MessageIcon.Warning);
			return false;
		}

		public decimal SumaVAT
		{
			get
			{
				var id = Entity?.DeklaracjaVIUDId ?? 0;
				// With no entity or a key of 0 or less, this returns 0 without querying; the
				// nullable cast with ?? makes a declaration with no positions sum to 0.
				if (id <= 0) return 0m;
				return UnitOfWork.PozycjeDeklaracjiVIUD
					.Where(x => x.DeklaracjaVIUDId == id)
					.Sum(x => (decimal?)x.KwotaVAT) ?? 0m;
			}
		}

		private System.Windows.Input.ICommand _DrukujCommand;
		public System.Windows.Input.ICommand DrukujCommand => _DrukujCommand ?? 
			(_DrukujCommand = new DelegateCommand(Drukuj));

		private void Drukuj()
		{
			var er = new Desktop2.Reports.DeklaracjaVIUD.DeklaracjaVIUDReport();
			(er.DataSource as DevExpress.DataAccess.ObjectBinding.ObjectDataSource).DataSource = this.Entity;
			DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(System.Windows.Application.Current.MainWindow, er);
		}
	}
}
