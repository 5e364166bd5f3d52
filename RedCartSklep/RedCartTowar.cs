/*
 * Maps one product record, given as a string-keyed dictionary of loosely typed values, onto public
 * fields, and builds a two-key map from a synchronizer Towar. The constructor reads each known key
 * only when it is present, so absent keys leave strings null, numbers zero and dates at
 * DateTime.MinValue. Prices go through Helpers.ParserPrzecinekKropka before numeric conversion.
 * The two promotion dates are parsed inside catch-all blocks, so a bad date does not stop
 * construction.
 */
using System;
using System.Collections.Generic;

namespace RedCartSklep
{
    public class RedCartTowar
    {
        public int products_id;
        public string products_name;
        public string products_description_short;
        public string products_description;
        /// <summary>
        /// Net and gross prices come from separate keys; nothing here derives one from the other.
        /// </summary>
        public double products_price;
        public double products_price_brutto;
        public double promotions_price;
        public double promotions_price_brutto;
        public DateTime promotions_date_from;
        public DateTime promotions_date_to;
        public string products_model;
        public string ean;
        public string deliverer_code;
        public string products_status;
        public string tax_value;
        /// <summary>
        /// Quantity and tax value are kept as text, not numbers.
        /// </summary>
        public string quantity;
        public string fk_symbol;

        public RedCartTowar(Dictionary<string, object> o)
        {
            if (o.ContainsKey("products_id"))
            {
                // Convert.ToInt32 takes a boxed number or a numeric string; a value that fits
                // neither throws and aborts construction.
                this.products_id = Convert.ToInt32(o["products_id"]);
            }
            if (o.ContainsKey("products_name"))
            {
                // A key that is present with a null value throws on ToString here, while the date
                // keys below swallow that error.
                this.products_name = o["products_name"].ToString();
            }
            if (o.ContainsKey("products_description"))
            {
                this.products_description = o["products_description"].ToString();
            }
            if (o.ContainsKey("products_description_short"))
            {
                this.products_description_short = o["products_description_short"].ToString();
            }
            if (o.ContainsKey("products_price"))
            {
                this.products_price = Convert.ToDouble(SynchronizatorECommerce2Ksiegowy.Helpers.ParserPrzecinekKropka(o["products_price"].ToString()));
            }
            if (o.ContainsKey("products_price_brutto"))
            {
                this.products_price_brutto = Convert.ToDouble(SynchronizatorECommerce2Ksiegowy.Helpers.ParserPrzecinekKropka(o["products_price_brutto"].ToString()));
            }
            if (o.ContainsKey("promotions_price"))
            {
                this.promotions_price = Convert.ToDouble(SynchronizatorECommerce2Ksiegowy.Helpers.ParserPrzecinekKropka(o["promotions_price"].ToString()));
            }
            if (o.ContainsKey("promotions_price_brutto"))
            {
                this.promotions_price_brutto = Convert.ToDouble(SynchronizatorECommerce2Ksiegowy.Helpers.ParserPrzecinekKropka(o["promotions_price_brutto"].ToString()));
            }
            // Failures here are swallowed, so an unparseable date leaves the field at
            // DateTime.MinValue, and an empty string is skipped before conversion.
            try
            {
                if (o.ContainsKey("promotions_date_from") && !string.IsNullOrEmpty(o["promotions_date_from"].ToString()))
                {
                    this.promotions_date_from = Convert.ToDateTime(o["promotions_date_from"]);
                }
            }
            catch
            {
            }
            try
            {
                if (o.ContainsKey("promotions_date_to") && !string.IsNullOrEmpty(o["promotions_date_to"].ToString()))
                {
                    this.promotions_date_to = Convert.ToDateTime(o["promotions_date_to"].ToString());
                }
            }
            catch
            {
            }
            if (o.ContainsKey("products_model"))
            {
                this.products_model = o["products_model"].ToString();
            }
            if (o.ContainsKey("ean"))
            {
                this.ean = o["ean"].ToString();
            }
            if (o.ContainsKey("deliverer_code"))
            {
                this.deliverer_code = o["deliverer_code"].ToString();
            }
            if (o.ContainsKey("tax_value"))
            {
                // Every occurrence of the substring "1." is removed, so "1.23" becomes "23".
                this.tax_value = o["tax_value"].ToString().Replace("1.", "");
            }
            if (o.ContainsKey("quantity"))
            {
                this.quantity = o["quantity"].ToString();
            }
            if (o.ContainsKey("fk_symbol"))
            {
                this.fk_symbol = o["fk_symbol"].ToString();
            }
        }


        /// <summary>
        /// Builds a two-entry map from a Towar of the synchronizer: products_id from
        /// produkt.ProducentID, tax_value from produkt.StawkaVAT.
        /// </summary>
        public Dictionary<string, object> TowarDictionary(SynchronizatorECommerce2Ksiegowy.Towar produkt)
        {
            // Reads no field of this instance; feeding the result back to the constructor sets
            // only products_id and tax_value.
            Dictionary<string, object> o = new Dictionary<string, object>(2);
            o.Add("products_id", produkt.ProducentID);
            o.Add("tax_value", produkt.StawkaVAT);
            return o;
        }
    }
}
