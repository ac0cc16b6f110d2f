/*
 * Edits one DeklaracjaVIUDPozycja record and derives its VAT amount from net value and rate.
 * KwotaVAT is computed on every read, OdswiezVAT and its command copy it into the entity, and
 * SaveCore validates the record and copies the amount once more before the base save runs. KrajeUE
 * supplies the country choices.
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
	public class DeklaracjaVIUDPozycjaViewModel : SingleObjectViewModel<DeklaracjaVIUDPozycja, int, IFakturaDBContextUnitOfWork>
	{
		public static DeklaracjaVIUDPozycjaViewModel Create(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
		{
			return ViewModelSource.Create(() => new DeklaracjaVIUDPozycjaViewModel(unitOfWorkFactory));
		}

		protected DeklaracjaVIUDPozycjaViewModel(IUnitOfWorkFactory<IFakturaDBContextUnitOfWork> unitOfWorkFactory = null)
			: base(unitOfWorkFactory ?? UnitOfWorkSource.GetUnitOfWorkFactory(), x => x.PozycjeDeklaracjiVIUD, x => x.KrajKonsumpcji)
		{
		}

		#region Additional lookup properties

		/// <summary>
		/// Queried afresh on every read: EU countries other than PL, ordered by ISO symbol,
		/// returned as a new list.
		/// </summary>
		public System.Collections.Generic.IList<FakturaData.Kraj> KrajeUE =>
			UnitOfWork.Kraje
				.Where(k => k.CzyUE && k.SymbolISO != "PL")
				.OrderBy(k => k.SymbolISO)
				.ToList();
		#endregion

		// Automatyczny przelicznik: stawka od wartości netto
		public decimal KwotaVAT
		{
			get
			{
				if (Entity == null) return 0m;
				// Example: net 0.25 at rate 10 gives 0.025, which AwayFromZero rounds to 0.03
				// rather than 0.02; net 123.45 at rate 23 gives 28.3935, which becomes 28.39.
				return Math.Round(Entity.WartoscNetto * (Entity.StawkaVAT / 100m), 2, MidpointRounding.AwayFromZero);
			}
		}

		public void OdswiezVAT()
		{
			Entity.KwotaVAT = KwotaVAT;
			// Raising the change makes bound views re-read the derived value after the entity has
			// been updated.
			this.RaisePropertyChanged(x => x.KwotaVAT);
		}

		private System.Windows.Input.ICommand _OdswiezVATCommand;
		public System.Windows.Input.ICommand OdswiezVATCommand => _OdswiezVATCommand ?? 
			(_OdswiezVATCommand = new DelegateCommand(OdswiezVAT));

		protected override bool SaveCore()
		{
            if (Entity != null)
            {
                // Checks run in order, and the first failure shows a warning and stops the save; a
                // zero rate or zero net value passes.
                if (string.IsNullOrWhiteSpace(Entity.KrajKonsumpcji))
                    return Komunikat(Resources.DeklaracjaVIUDPozycja_WybierzKrajKonsumpcji);

                if (Entity.StawkaVAT < 0)
                    return Komunikat(Resources.DeklaracjaVIUDPozycja_StawkaVatUjemna);

                if (Entity.WartoscNetto < 0)
                    return Komunikat(Resources.DeklaracjaVIUDPozycja_WartoscNettoUjemna);

                Entity.KwotaVAT = KwotaVAT; // ostatni rzut przed zapisem
            }
            return base.SaveCore();
		}

		/// <summary>
		/// Always returns false, so a check can warn and end SaveCore in a single return.
		/// </summary>
		private bool Komunikat(string tresc)
		{
			MessageBoxService.ShowMessage(tresc, Resources.DeklaracjaViuD, MessageButton.OK, MessageIcon.Warning);
			return false;
		}
	}
}
