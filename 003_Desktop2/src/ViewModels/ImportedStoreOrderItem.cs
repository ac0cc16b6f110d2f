using FakturaData;

namespace Desktop2.ViewModels
{
	/// <summary>
	/// Holds one imported order line. Setters do no validation.
	/// </summary>
	public class ImportedStoreOrderItem
	{
		public string ExternalId { get; set; }
		public string Name { get; set; }
		public string Symbol { get; set; }
		public decimal Quantity { get; set; }
		public decimal UnitNetPrice { get; set; }
		/// <summary>Set when the shop gives the gross unit price paid; the line is then computed from it.</summary>
		public decimal? UnitGrossPrice { get; set; }
		public decimal VatRate { get; set; }
	}
}
