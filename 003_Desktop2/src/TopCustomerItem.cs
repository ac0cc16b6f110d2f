/*
 * Holds one customer's sales total and invoice count, with the total formatted as currency.
 */
namespace Desktop2
{
    public class TopCustomerItem
    {
        public string CustomerName { get; set; }
        public decimal TotalSales { get; set; }
        public int InvoiceCount { get; set; }
        public string TotalSalesFormatted => $"{TotalSales:C}";
    }
}
