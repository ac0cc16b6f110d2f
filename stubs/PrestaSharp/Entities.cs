// Stand-in for the PrestaSharp library (Bukimedia.PrestaSharp): the PrestaShop webservice entities
// the program reads and writes. Property names are the webservice's XML field names.
using System.Collections.Generic;
using Bukimedia.PrestaSharp.Entities.AuxEntities;

namespace Bukimedia.PrestaSharp.Entities
{
    /// <summary>Zasób webservice'u: nazwa elementu XML to nazwa klasy.</summary>
    public abstract class PrestaShopEntity
    {
        public long? id { get; set; }
    }

    /// <summary>
    /// These classes carry only the fields listed, a small part of PrestaSharp's, and this stub's
    /// XML translation reads and writes only properties that exist, so any other field of a
    /// resource is dropped on reading and never sent.
    /// </summary>
    public class order : PrestaShopEntity
    {
        public long? id_address_delivery { get; set; }
        public long? id_address_invoice { get; set; }
        public long? id_customer { get; set; }
        public long? current_state { get; set; }
        public string payment { get; set; }
        public string reference { get; set; }
        public decimal total_products { get; set; }
        public decimal total_paid { get; set; }
        public string date_add { get; set; }
        public string delivery_date { get; set; }
        public AssociationsOrder associations { get; set; }
    }

    public class order_row
    {
        public long? id { get; set; }
        public long? product_id { get; set; }
        public string product_name { get; set; }
        public string product_reference { get; set; }
        public long product_quantity { get; set; }
        public decimal product_price { get; set; }
    }

    public class customer : PrestaShopEntity
    {
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string email { get; set; }
    }

    public class address : PrestaShopEntity
    {
        public long? id_customer { get; set; }
        public string address1 { get; set; }
        public string postcode { get; set; }
        public string city { get; set; }
    }

    public class order_state : PrestaShopEntity
    {
        public List<language> name { get; set; }
    }

    public class product : PrestaShopEntity
    {
        public List<language> name { get; set; }
        public List<language> link_rewrite { get; set; }
        public string reference { get; set; }
        public long? id_tax_rules_group { get; set; }
        public decimal price { get; set; }
        public int active { get; set; }
        public AssociationsProduct associations { get; set; }

        public void AddName(language nazwa)
        {
            if (name == null)
                name = new List<language>();
            name.Add(nazwa);
        }
    }

    public class tax : PrestaShopEntity
    {
        public decimal rate { get; set; }
        public List<language> name { get; set; }
    }

    public class tax_rule : PrestaShopEntity
    {
        public long? id_tax_rules_group { get; set; }
        public long? id_country { get; set; }
        public long? id_tax { get; set; }
    }

    public class stock_available : PrestaShopEntity
    {
        public long? id_product { get; set; }
        public long? id_product_attribute { get; set; }
        public int quantity { get; set; }
    }
}

namespace Bukimedia.PrestaSharp.Entities.AuxEntities
{
    /// <summary>Wartość pola wielojęzycznego (element language z atrybutem id).</summary>
    public class language
    {
        public long id { get; set; } = 1;
        public string Value { get; set; }
    }

    public class AssociationsOrder
    {
        public List<order_row> order_rows { get; set; } = new List<order_row>();
    }

    public class AssociationsProduct
    {
        public List<stock_available> stock_availables { get; set; } = new List<stock_available>();
    }

    /// <summary>Powiązanie produktu ze stanem magazynowym (w elemencie associations).</summary>
    public class stock_available
    {
        public long? id { get; set; }
        public long? id_product_attribute { get; set; }
    }
}

namespace Bukimedia.PrestaSharp.Exceptions
{
    /// <summary>Błąd odpowiedzi webservice'u (kod HTTP inny niż 2xx albo brak odpowiedzi).</summary>
    public class PrestaSharpException : System.Exception
    {
        public PrestaSharpException(string message, int statusCode, System.Exception inner = null)
            : base(message, inner)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }
    }
}
