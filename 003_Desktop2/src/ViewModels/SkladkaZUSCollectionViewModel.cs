/*
 * Lists ZUS contribution records (SkladkaZUS) filtered by the selected contribution option and
 * keeps a summary of what is due, what the selected record paid, what remains and the payment due
 * date. The constructor picks the first option found, which sets the filter through the
 * SelectedOpcja setter, then computes the due amounts the same way ChangeOpcja does.
 * OdswiezPodsumowanieZaplaty recomputes the summary after selection changes, loads, saves and
 * option changes, then raises change notifications for all properties. Each read of options opens
 * its own unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop2.Common.ViewModel;
using Desktop2.Common.DataModel;
using FakturaData;
using Desktop2.FakturaDBContextDataModel;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;

namespace Desktop2.ViewModels
{
    [POCOViewModel]
	public class SkladkaZUSCollectionViewModel : CollectionViewModel<SkladkaZUS, int, IFakturaDBContextUnitOfWork>
    {
		/// <summary>
		/// Public backing field; writing it directly skips FiltryChange, so only assignments
		/// through SelectedOpcja update the filter.
		/// </summary>
		public int _SelectedOpcja;
        public static SkladkaZUSCollectionViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
        {
            return ViewModelSource.Create(() => new SkladkaZUSCollectionViewModel(unitOfWorkFactory));
        }

        protected SkladkaZUSCollectionViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
            : base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.SkladkiZUS)
        {
            // With no options the ID stays 0, which still sets a filter for OpcjaSkladekZUSID 0,
            // and the due amounts keep their default of zero.
            SelectedOpcja = CreateUnitOfWork().OpcjeSkladekZUS.FirstOrDefault()?.OpcjaSkladekZUSID ?? 0;
			if (SelectedOpcja != 0)
			{
				var opcja = CreateUnitOfWork().OpcjeSkladekZUS.Where(x => x.OpcjaSkladekZUSID == SelectedOpcja).FirstOrDefault();
                if (opcja == null)
                    return;
                // Rates are percentages of the bases: with PodstawaSpoleczne 5000, social due is
                // 5000/100*30.97 = 1548.50 and the fund part 5000/100*2.45 = 122.50; with
                // PodstawaZdrowotne 4000, health is 4000/100*9 = 360.
                SpoleczneNalezne = opcja.PodstawaSpoleczne / 100 * (decimal)30.97;
                ZdrowotneNalezne = opcja.PodstawaZdrowotne / 100 * 9;
                FunduszNalezne = opcja.PodstawaSpoleczne / 100 * (decimal)2.45;
                RazemNalezne = ObliczRazemNalezne(opcja);
                OdswiezPodsumowanieZaplaty();
            }
		}

        private decimal ObliczRazemNalezne(OpcjaSkladekZUS opcja)
        {
            // Takes 27.52% of the social base and adds the health and fund amounts already stored,
            // so those two must be set before this call; with the numbers above, 1376 + 360 +
            // 122.50 = 1858.50.
            decimal razemZus = opcja.PodstawaSpoleczne / 100 * (decimal)27.52;
            return razemZus + ZdrowotneNalezne + FunduszNalezne;
        }

        public decimal RazemZaplacone { get; set; }
        public decimal Pozostalo { get; set; }
        public string Termin { get; set; }

        /// <summary>
        /// The paid and remaining amounts are recomputed from SelectedEntity after the base save.
        /// </summary>
        public override void Save(SkladkaZUS projectionEntity)
        {
            base.Save(projectionEntity);
            OdswiezPodsumowanieZaplaty();
        }

        /// <summary>
        /// Each read opens a fresh unit of work and builds a new list.
        /// </summary>
        public List<OpcjaSkladekZUS> OpcjeSkladekZUS
        {
            get { return CreateUnitOfWork().OpcjeSkladekZUS.ToList(); }
        }

		public int SelectedOpcja
		{
			get { return _SelectedOpcja; }
			set
			{
				_SelectedOpcja = value;
				FiltryChange();
			}
		}

		private void FiltryChange()
		{
			FilterExpression = new FilterExpressionInfo<SkladkaZUS>("Nazwa", x => x.OpcjaSkladekZUSID == SelectedOpcja).Expression;
		}

		/// <summary>
		/// Does nothing while no option is selected; otherwise opens that option for editing
		/// through the service named "windowedService".
		/// </summary>
		public virtual void EditRok()
        {
			if (SelectedOpcja != 0)
				this.GetService<DevExpress.Mvvm.IDocumentManagerService>("windowedService").ShowExistingEntityDocument<OpcjaSkladekZUS, int>(this, SelectedOpcja);
		}

		public virtual void AddRok()
        {
            // The new option is created through a collection view model whose document manager
            // comes from DocumentServices.DlaEdytora(this).
            NewOpcjaSkladekZUSCollectionViewModel.Create(DocumentServices.DlaEdytora(this)).New();
		}

        public decimal SpoleczneNalezne { get; set; }
        public decimal ZdrowotneNalezne { get; set; }
        public decimal FunduszNalezne { get; set; }
        public decimal RazemNalezne { get; set; }

        /// <summary>
        /// An ID of 0, or one no longer in the database, leaves the previous amounts in place.
        /// </summary>
        public virtual void ChangeOpcja()
        {
            if (SelectedOpcja != 0)
            {
                var opcja = CreateUnitOfWork().OpcjeSkladekZUS.Where(x => x.OpcjaSkladekZUSID == SelectedOpcja).FirstOrDefault();
                if (opcja == null)
                    return;
                SpoleczneNalezne = opcja.PodstawaSpoleczne / 100 * (decimal)30.97;
                ZdrowotneNalezne = opcja.PodstawaZdrowotne / 100 * 9;
                FunduszNalezne = opcja.PodstawaSpoleczne / 100 * (decimal)2.45;
                RazemNalezne = ObliczRazemNalezne(opcja);
                OdswiezPodsumowanieZaplaty();
            }
        }

        protected override void OnSelectedEntityChanged()
        {
            base.OnSelectedEntityChanged();
            OdswiezPodsumowanieZaplaty();
        }

        protected override void OnEntitiesLoaded(IFakturaDBContextUnitOfWork unitOfWork, IEnumerable<SkladkaZUS> entities)
        {
            base.OnEntitiesLoaded(unitOfWork, entities);
            OdswiezPodsumowanieZaplaty();
        }

        private void OdswiezPodsumowanieZaplaty()
        {
            // The paid total covers only the selected record, and Pozostalo goes negative when
            // more was paid than is due.
            RazemZaplacone = SelectedEntity != null
                ? SelectedEntity.Spoleczne + SelectedEntity.Zdrowotne + SelectedEntity.Fundusz
                : 0;
            Pozostalo = RazemNalezne - RazemZaplacone;
            Termin = BuildTerminText();
            this.RaisePropertiesChanged();
        }

        private string BuildTerminText()
        {
            if (SelectedOpcja == 0)
                return string.Empty;
            var opcja = CreateUnitOfWork().OpcjeSkladekZUS.FirstOrDefault(x => x.OpcjaSkladekZUSID == SelectedOpcja);
            if (opcja == null)
                return string.Empty;
            // The day defaults to 15 when TerminDzien is not positive, and an unparsable Rok falls
            // back to the current year.
            var dzien = opcja.TerminDzien <= 0 ? 15 : opcja.TerminDzien;
            int rok;
            var rokOk = int.TryParse(opcja.Rok, out rok);
            if (!rokOk)
                rok = DateTime.Now.Year;
            var miesiac = 1;
            // The deadline falls in the month after MiesiacInt: MiesiacInt 12 rolls into January
            // of Rok+1, and MiesiacInt 1 with day 31 gives February, where Math.Min clamps the day
            // to 28 or 29. With no record or MiesiacInt 0, January of Rok is used.
            if (SelectedEntity != null && SelectedEntity.MiesiacInt > 0)
            {
                miesiac = SelectedEntity.MiesiacInt + 1;
                if (miesiac > 12)
                {
                    miesiac = 1;
                    rok++;
                }
            }
            var liczbaDniWMiesiacu = DateTime.DaysInMonth(rok, miesiac);
            var dzienFaktyczny = Math.Min(dzien, liczbaDniWMiesiacu);
            return new DateTime(rok, miesiac, dzienFaktyczny).ToString("dd.MM.yyyy");
        }
    }
}
