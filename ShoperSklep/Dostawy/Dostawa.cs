/*
 * Converts one delivery method object from a parsed JSON dictionary into a Dostawa, along with its
 * nested weight band as a Ranges. The Dostawa constructor reads each known key only if it is
 * present. Whole numbers go through Convert.ToInt32, and decimals are turned into text, adjusted
 * to the current culture and then parsed. The Dostawa constructor builds Ranges itself from the
 * "ranges" value, so a Ranges is only created when that key exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShoperSklep.Dostawy
{
    /// <summary>
    /// One delivery method read from the parsed JSON; only keys that are present are copied, so the
    /// rest keep their type defaults.
    /// </summary>
    public class Dostawa
    {
        /// <summary>
        /// Each property only wraps its backing field with no checks, so callers can overwrite any
        /// value the constructor set.
        /// </summary>
        int _shipping_id;
        public int shipping_id { get { return _shipping_id; } set { _shipping_id = value; } }
        
        string _name;
        public string name { get { return _name; } set { _name = value; } }
        
        string _url;
        public string url { get { return _url; } set { _url = value; } }

        string _description;
        public string description { get { return _description; } set { _description = value; } }

        double _cost;
        public double cost { get { return _cost; } set { _cost = value; } }

        int _lang_id;
        public int lang_id { get { return _lang_id; } set { _lang_id = value; } }

        int _depend_on_w;
        public int depend_on_w { get { return _depend_on_w; } set { _depend_on_w = value; } }

        int _tax_id;
        public int tax_id { get { return _tax_id; } set { _tax_id = value; } }

        float _max_weight;
        public float max_weight { get { return _max_weight; } set { _max_weight = value; } }
        
        float _free_shipping;
        public float free_shipping { get { return _free_shipping; } set { _free_shipping = value; } }

        int _order;
        public int order { get { return _order; } set { _order = value; } }

        int _is_default;
        public int is_default { get { return _is_default; } set { _is_default = value; } }

        string _pkwiu;
        public string pkwiu { get { return _pkwiu; } set { _pkwiu = value; } }

        double _max_cost;
        public double max_cost { get { return _max_cost; } set { _max_cost = value; } }

        int _active;
        public int active { get { return _active; } set { _active = value; } }

        Ranges _ranges;
        public Ranges ranges { get { return _ranges; } set { _ranges = value; } } 

        public Dostawa(Dictionary<string, object> o)
        {
            // Convert.ToInt32 accepts a boxed number or a numeric string. A double 2.5 rounds to
            // even and gives 2, and 3.5 gives 4, while a string such as "3.5" throws
            // FormatException.
            if (o.ContainsKey("shipping_id")) shipping_id = Convert.ToInt32(o["shipping_id"]);
            if (o.ContainsKey("lang_id")) lang_id = Convert.ToInt32(o["lang_id"]);
            if (o.ContainsKey("depend_on_w")) depend_on_w = Convert.ToInt32(o["depend_on_w"]);
            if (o.ContainsKey("tax_id")) tax_id = Convert.ToInt32(o["tax_id"]);
            if (o.ContainsKey("order")) order = Convert.ToInt32(o["order"]);
            if (o.ContainsKey("is_default")) is_default = Convert.ToInt32(o["is_default"]);
            if (o.ContainsKey("active")) active = Convert.ToInt32(o["active"]);
            // Unlike pkwiu just below, a present key holding null throws NullReferenceException
            // for name, url and description, because ToString is called without a check.
            if (o.ContainsKey("name")) name = o["name"].ToString();
            if (o.ContainsKey("url")) url = o["url"].ToString();
            if (o.ContainsKey("description")) description = o["description"].ToString();
            if (o.ContainsKey("pkwiu")) pkwiu = o["pkwiu"]?.ToString();
            if (o.ContainsKey("max_cost")) max_cost = Convert.ToDouble(o["max_cost"].ToString().Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
            if (o.ContainsKey("cost")) cost = Convert.ToDouble(o["cost"].ToString().Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
            // Weight and free-shipping threshold are narrowed to float, so they keep about seven
            // significant digits.
            if (o.ContainsKey("max_weight")) max_weight = (float)Convert.ToDouble(o["max_weight"].ToString().Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
            if (o.ContainsKey("free_shipping")) free_shipping =  (float)Convert.ToDouble(o["free_shipping"].ToString().Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
            // A "ranges" value that is not a dictionary passes null, which Ranges accepts and
            // leaves all fields at zero.
            if (o.ContainsKey("ranges")) {
                // Only one weight band is kept per delivery method, since a single Ranges object
                // is built from this value.
                ranges = new Ranges(o["ranges"] as Dictionary<string, object>);
            }
        }
    }

    /// <summary>
    /// A single weight band of a delivery method: from and to bound the weight and price is the
    /// cost for it. Numbers use the same dot-to-culture-separator parsing as Dostawa.
    /// </summary>
    public class Ranges
    {
        int _weight_id;
        public int weight_id { get { return _weight_id; } set { _weight_id = value; } }

        int _shipping_id;
        public int shipping_id { get { return _shipping_id; } set { _shipping_id = value; } }

        double _from;
        public double from { get { return _from; } set { _from = value; } }

        double _to;
        public double to { get { return _to; } set { _to = value; } }

        double _price;
        public double price { get { return _price; } set { _price = value; } }

        public Ranges(Dictionary<string, object> o)
        {
            // Null is tolerated so that a missing or wrongly typed "ranges" value still yields an
            // object.
            if (o == null) return;
            // This uses the same integer conversion as Dostawa, and shipping_id here is read on
            // its own without being compared to the owning Dostawa's shipping_id.
            if (o.ContainsKey("weight_id")) weight_id = Convert.ToInt32(o["weight_id"]);
            if (o.ContainsKey("shipping_id")) shipping_id = Convert.ToInt32(o["shipping_id"]);
            // A bound of "0.5" under a comma culture becomes "0,5" and parses as 0.5. A null value
            // for from, to or price throws when ToString is called.
            if (o.ContainsKey("from")) from = Convert.ToDouble(o["from"].ToString().Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
            if (o.ContainsKey("to")) to = Convert.ToDouble(o["to"].ToString().Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
            if (o.ContainsKey("price")) price = Convert.ToDouble(o["price"].ToString().Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator));
        }
    }
}
