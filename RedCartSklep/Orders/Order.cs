/*
 * Builds typed order objects from loosely typed maps of string keys to boxed values, such as a
 * parsed JSON object. Zamówienia reads its scalar keys first. It then passes the nested billing
 * and delivery maps to AdresyZamówienia and each element of the products array to Towar, so one
 * constructor call yields the whole order tree. The three classes share no state: each constructor
 * reads only the map it is given and writes only its own properties, which stay publicly settable
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RedCartSklep.Orders
{
    /// <summary>
    /// Typed view of one shop order, including its two addresses and its line items. Missing keys
    /// leave fields at their defaults; unparsable values throw.
    /// </summary>
    public class Zamówienia
    {
        /// <summary>
        /// Every int property below is filled by Convert.ToInt32. A boxed long outside the int
        /// range throws OverflowException. A boxed double is rounded to the nearest even integer,
        /// so 7.5 becomes 8 and 6.5 becomes 6.
        /// </summary>
        public int order_id
        {
            get; set;
        }
	    public int user_id
        {
            get; set;
        }
	    /// <summary>
	    /// Stays DateTime.MinValue when the key is absent. A boxed DateTime is taken as it is, and
	    /// a key present with a null value also gives DateTime.MinValue.
	    /// </summary>
	    public DateTime date
        {
            get; set;
        }
	    public int status_id
        {
            get; set;
        }
	    /// <summary>
	    /// Decimal amounts such as this one stay 0 when their key is absent. With the invariant
	    /// culture a comma is read as a group separator, not a decimal one, so the text "12,50"
	    /// becomes 1250 rather than 12.5.
	    /// </summary>
	    public decimal sum
        {
            get; set;
        }

	    public int payment_id
        {
            get; set;
        }
	    public int user_order
        {
            get; set;
        }
	    public int shipping_id
        {
            get; set;
        }
	    public decimal shipping_cost
        {
            get; set;
        }
	    /// <summary>
	    /// String properties stay null when their key is absent. A key present with a null value
	    /// throws NullReferenceException from ToString, and a non-string value is kept as its
	    /// ToString text.
	    /// </summary>
	    public string email
        {
            get; set;
        }
	    public string delivery_code
        {
            get; set;
        }
	    public string code
        {
            get; set;
        }

	    public int confirm
        {
            get; set;
        }
	    public string notes
        {
            get; set;
        }
	    public int currency_id
        {
            get; set;
        }
	    public decimal currency_rate
        {
            get; set;
        }
	    public decimal paid
        {
            get; set;
        }
	    public string ip_address
        {
            get; set;
        }
        public decimal shipping_vat_value
        {
            get; set;
        }
	    public int code_id
        {
            get; set;
        }
	    public int lang_id
        {
            get; set;
        }
	    public int origin
        {
            get; set;
        }

	    /// <summary>
	    /// Null when the key is absent, so code that reads the address must check for null first.
	    /// Both addresses use the same type and are filled the same way.
	    /// </summary>
	    public AdresyZamówienia billingAddress
        {
            get; set;
        }
	    public AdresyZamówienia deliveryAddress
        {
            get; set;
        }
	    public List<Towar> products
        {
            get; set;
        }

        /// <summary>
        /// Decimal amounts are read with a dot as the decimal separator, whatever the current
        /// culture: "12.50" reads as 12.50.
        /// </summary>
        public Zamówienia(Dictionary<string, object> o)
        {
            // Each key is checked and converted on its own, in the order written. The first
            // conversion that throws ends the constructor, so the caller never receives a partly
            // filled order.
            if (o.ContainsKey("order_id"))
            {
                this.order_id = Convert.ToInt32(o["order_id"]);
            }
            if (o.ContainsKey("user_id"))
            {
                this.user_id = Convert.ToInt32(o["user_id"]);
            }
            if (o.ContainsKey("date"))
            {
                // Convert.ToDateTime also parses text with the current culture.
                this.date = Convert.ToDateTime(o["date"]);
            }
            if (o.ContainsKey("status_id"))
            {
                this.status_id = Convert.ToInt32(o["status_id"]);
            }
            if (o.ContainsKey("sum"))
            {
                this.sum = Convert.ToDecimal(o["sum"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("payment_id"))
            {
                this.payment_id = Convert.ToInt32(o["payment_id"]);
            }
            if (o.ContainsKey("user_order"))
            {
                this.user_order = Convert.ToInt32(o["user_order"]);
            }
            if (o.ContainsKey("shipping_id"))
            {
                this.shipping_id = Convert.ToInt32(o["shipping_id"]);
            }
            if (o.ContainsKey("shipping_cost"))
            {
                this.shipping_cost = Convert.ToDecimal(o["shipping_cost"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("email"))
            {
                this.email = o["email"].ToString();
            }
            if (o.ContainsKey("delivery_code"))
            {
                this.delivery_code = o["delivery_code"].ToString();
            }
            if (o.ContainsKey("code"))
            {
                this.code = o["code"].ToString();
            }
            if (o.ContainsKey("confirm"))
            {
                // A boxed bool converts as well: true gives 1 and false gives 0.
                this.confirm = Convert.ToInt32(o["confirm"]);
            }
            if (o.ContainsKey("notes"))
            {
                this.notes = o["notes"].ToString();
            }
            if (o.ContainsKey("currency_id"))
            {
                this.currency_id = Convert.ToInt32(o["currency_id"]);
            }
            if (o.ContainsKey("currency_rate"))
            {
                // When the key is absent the rate stays 0, not 1.
                this.currency_rate = Convert.ToDecimal(o["currency_rate"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("paid"))
            {
                this.paid = Convert.ToDecimal(o["paid"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("ip_address"))
            {
                this.ip_address = o["ip_address"].ToString();
            }
            if (o.ContainsKey("shipping_vat_value"))
            {
                this.shipping_vat_value = Convert.ToDecimal(o["shipping_vat_value"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("code_id"))
            {
                this.code_id = Convert.ToInt32(o["code_id"]);
            }
            if (o.ContainsKey("lang_id"))
            {
                this.lang_id = Convert.ToInt32(o["lang_id"]);
            }       
            if (o.ContainsKey("origin"))
            {
                this.origin = Convert.ToInt32(o["origin"]);
            }

            // If the value is not a Dictionary<string, object>, the cast yields null and the
            // AdresyZamówienia constructor fails on ContainsKey.
            if (o.ContainsKey("billingAddress"))
            {
                // Any exception from the nested constructor, such as an unparsable address_id,
                // propagates out of this constructor as well.
                this.billingAddress = new AdresyZamówienia(o["billingAddress"] as Dictionary<string, object>);
            }
            if (o.ContainsKey("deliveryAddress"))
            {
                this.deliveryAddress = new AdresyZamówienia(o["deliveryAddress"] as Dictionary<string, object>);
            }
            // products stays null when the key is absent; it is an empty list only when an empty
            // array is present.
            if (o.ContainsKey("products"))
            {
                // The 1000 is only the starting capacity; more items still fit.
                this.products = new List<Towar>(1000);
                // The value must be an object[]; any other type makes lista null and the foreach
                // throws. Each element must be a Dictionary<string, object>, because the foreach
                // casts it explicitly.
                object[] lista = o["products"] as object[];
                // A null element passes the explicit cast and then throws inside the Towar
                // constructor. An element of any other type throws InvalidCastException here.
                foreach (Dictionary<string, object> item in lista)
                {
                    Towar t = new Towar(item);
                    // Items keep the order of the source array and duplicates are not merged, so
                    // the same product_id can appear twice.
                    this.products.Add(t);
                }
            }
        }
    }

    /// <summary>
    /// One address of an order, either billing or delivery. All text fields are kept as raw strings
    /// with no validation.
    /// </summary>
    public class AdresyZamówienia
    {
        public int address_id
        {
            get; set;
        }
	    public int order_id
        {
            get; set;
        }
	    public int type
        {
            get; set;
        }
	    public string firstname
        {
            get; set;
        }
        public string lastname
        {
            get; set;
        }
	    public string company
        {
            get; set;
        }
	    public string tax_id
        {
            get; set;
        }
	    public string pesel
        {
            get; set;
        }
	    public string city
        {
            get; set;
        }
	    public string postcode
        {
            get; set;
        }
	    public string street1
        {
            get; set;
        }
	    public string street2
        {
            get; set;
        }
	    public string state
        {
            get; set;
        }
	    public string country
        {
            get; set;
        }
	    public string phone
        {
            get; set;
        }
	    public string country_code
        {
            get; set;
        }

        /// <summary>
        /// Reads each key independently, as Zamówienia does, with no checks across fields. An empty
        /// map gives an address with all ids 0 and all text fields null.
        /// </summary>
        public AdresyZamówienia(Dictionary<string, object> o)
        {
            if (o.ContainsKey("address_id"))
            {
                this.address_id = Convert.ToInt32(o["address_id"]);
            }
            if (o.ContainsKey("order_id"))
            {
                this.order_id = Convert.ToInt32(o["order_id"]);
            }
            if (o.ContainsKey("type"))
            {
                // billingAddress and deliveryAddress are both built by this same constructor, so
                // nothing here ties a type value to the property that holds the address.
                this.type = Convert.ToInt32(o["type"]);
            }
            if (o.ContainsKey("firstname"))
            {
                this.firstname = o["firstname"].ToString();
            }
            if (o.ContainsKey("lastname"))
            {
                this.lastname = o["lastname"].ToString();
            }
            if (o.ContainsKey("company"))
            {
                this.company = o["company"].ToString();
            }
            if (o.ContainsKey("tax_id"))
            {
                this.tax_id = o["tax_id"].ToString();
            }
            if (o.ContainsKey("pesel"))
            {
                this.pesel = o["pesel"].ToString();
            }
            if (o.ContainsKey("city"))
            {
                this.city = o["city"].ToString();
            }
            if (o.ContainsKey("postcode"))
            {
                // A value arriving as a number is stored as its text, so 12345 becomes "12345". No
                // format check is made.
                this.postcode = o["postcode"].ToString();
            }
            if (o.ContainsKey("street1"))
            {
                this.street1 = o["street1"].ToString();
            }
            if (o.ContainsKey("street2"))
            {
                this.street2 = o["street2"].ToString();
            }
            if (o.ContainsKey("state"))
            {
                this.state = o["state"].ToString();
            }
            if (o.ContainsKey("country"))
            {
                this.country = o["country"].ToString();
            }
            if (o.ContainsKey("phone"))
            {
                this.phone = o["phone"].ToString();
            }
            if (o.ContainsKey("country_code"))
            {
                this.country_code = o["country_code"].ToString();
            }
        
        }
    }

    /// <summary>
    /// One line item of an order, distinct from RedCartSklep.RedCartTowar and from the
    /// synchronizer's own Towar.
    /// </summary>
    public class Towar
    {
        public int id
        {
            get; set;
        }
	    public int order_id
        {
            get; set;
        }
	    public int product_id
        {
            get; set;
        }
	    public int stock_id
        {
            get; set;
        }
	    public decimal price
        {
            get; set;
        }
        public decimal discount_perc
        {
            get; set;
        }
	    public int quantity
        {
            get; set;
        }
	    public string name
        {
            get; set;
        }
	    public string code
        {
            get; set;
        }
	    public decimal tax_value
        {
            get; set;
        }
	    public string unit
        {
            get; set;
        }
	    public decimal weight
        {
            get; set;
        }

        /// <summary>
        /// quantity is read as an int, so a fractional amount such as "1.5" throws. Decimal fields
        /// are read with a dot, as in Zamówienia.
        /// </summary>
        public Towar(Dictionary<string, object> o)
        {
            // quantity is converted before the decimal fields. When quantity and price are both
            // unparsable, the exception therefore comes from quantity.
            if (o.ContainsKey("id"))
            {
                this.id = Convert.ToInt32(o["id"]);
            }
            if (o.ContainsKey("order_id"))
            {
                this.order_id = Convert.ToInt32(o["order_id"]);
            }
            if (o.ContainsKey("product_id"))
            {
                this.product_id = Convert.ToInt32(o["product_id"]);
            }
            if (o.ContainsKey("stock_id"))
            {
                this.stock_id = Convert.ToInt32(o["stock_id"]);
            }
            if (o.ContainsKey("quantity"))
            {
                // A quantity boxed as a double is rounded to the nearest even integer instead of
                // throwing, so 2.5 becomes 2, while the text "2.5" throws.
                this.quantity = Convert.ToInt32(o["quantity"]);
            }
            if (o.ContainsKey("price"))
            {
                this.price = Convert.ToDecimal(o["price"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("discount_perc"))
            {
                // Stored as given with no range check, so a value of 150 or -5 is kept unchanged.
                this.discount_perc = Convert.ToDecimal(o["discount_perc"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("tax_value"))
            {
                this.tax_value = Convert.ToDecimal(o["tax_value"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("weight"))
            {
                // Stays 0 when absent, as every decimal here does. The same comma rule as in
                // Zamówienia applies, so the text "1,5" reads as 15.
                this.weight = Convert.ToDecimal(o["weight"], CultureInfo.InvariantCulture);
            }
            if (o.ContainsKey("name"))
            {
                this.name = o["name"].ToString();
            }
            if (o.ContainsKey("code"))
            {
                this.code = o["code"].ToString();
            }
            if (o.ContainsKey("unit"))
            {
                this.unit = o["unit"].ToString();
            }
        }
    }
}
