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
		public decimal VatRate { get; set; }
	}
}
