// Stand-in for the PrestaSharp library (Bukimedia.PrestaSharp): one factory per webservice
// resource, with the calls the program makes.
using System.Collections.Generic;
using System.Globalization;
using Bukimedia.PrestaSharp.Entities;

namespace Bukimedia.PrestaSharp.Factories
{
    /// <summary>
    /// The factories offer only the calls listed; PrestaSharp's also have others, such as GetIds,
    /// Delete and GetByFilter on every resource, which are absent here.
    /// </summary>
    public class OrderFactory : WebserviceFactory
    {
        public OrderFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public order Get(long id) => GetEntity<order>("orders", id);
        public List<order> GetAll() => GetEntities<order>("orders", null, null, null);
    }

    public class CustomerFactory : WebserviceFactory
    {
        public CustomerFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public customer Get(long id) => GetEntity<customer>("customers", id);
    }

    public class AddressFactory : WebserviceFactory
    {
        public AddressFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public address Get(long id) => GetEntity<address>("addresses", id);
    }

    public class OrderStateFactory : WebserviceFactory
    {
        public OrderStateFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public order_state Get(long id) => GetEntity<order_state>("order_states", id);
    }

    public class ProductFactory : WebserviceFactory
    {
        public ProductFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public product Get(long id) => GetEntity<product>("products", id);
        public List<product> GetAll() => GetEntities<product>("products", null, null, null);
        public product Add(product encja) => AddEntity("products", encja);
    }

    public class TaxFactory : WebserviceFactory
    {
        public TaxFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public tax Get(long id) => GetEntity<tax>("taxes", id);
        public List<tax> GetAll() => GetEntities<tax>("taxes", null, null, null);
    }

    public class TaxRuleFactory : WebserviceFactory
    {
        public TaxRuleFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public List<tax_rule> GetAll() => GetEntities<tax_rule>("tax_rules", null, null, null);
        public List<tax_rule> GetByFilter(Dictionary<string, string> filter, string sort, string limit)
            => GetEntities<tax_rule>("tax_rules", filter, sort, limit);
    }

    public class StockAvailableFactory : WebserviceFactory
    {
        public StockAvailableFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }
        public stock_available Get(long id) => GetEntity<stock_available>("stock_availables", id);
        public void Update(stock_available encja) => UpdateEntity("stock_availables", encja.id ?? 0, encja);
    }

    public class ImageFactory : WebserviceFactory
    {
        public ImageFactory(string baseUrl, string account, string password) : base(baseUrl, account, password) { }

        /// <summary>Wysyła plik obrazu jako zdjęcie produktu (POST images/products/{id}).</summary>
        public void AddProductImage(long productId, string imagePath)
            => PostFile("images/products/" + productId.ToString(CultureInfo.InvariantCulture), imagePath);
    }
}
