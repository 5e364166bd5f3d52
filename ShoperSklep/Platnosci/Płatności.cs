/*
 * Builds a payment method (Płatności) and its Polish translation from string-keyed dictionaries.
 * Płatności copies the payment's id, install value, order and name. It then hands the nested pl_PL
 * dictionary to Translations, which copies titles, descriptions, notification texts and flags.
 * Each value is read only when its key is present, and all data is exposed through get/set
 * properties over private fields.
 */
using System;
using System.Collections.Generic;

namespace ShoperSklep.Platnosci
{
    public class Płatności
    {
        int _payment_id;
        public int payment_id { get { return _payment_id; } set { _payment_id = value; } }

        int _install;
        public int install { get { return _install; } set { _install = value; } }

        int _order;
        public int order { get { return _order; } set { _order = value; } }

        string _name;
        public string name { get { return _name; } set { _name = value; } }

        Dictionary<string, Translations> _translations;
        public Dictionary<string, Translations> translations { get { return _translations; } set { _translations = value; } }

        public Płatności(Dictionary<string, object> o) {
            if (o.ContainsKey("payment_id")) payment_id = Convert.ToInt32(o["payment_id"]);
            if (o.ContainsKey("install")) install = Convert.ToInt32(o["install"]);
            if (o.ContainsKey("order")) order = Convert.ToInt32(o["order"]);
            if (o.ContainsKey("name")) name = o["name"].ToString();
            // Only pl_PL is taken from the translations object. A missing pl_PL key throws
            // KeyNotFoundException. If the translations value is not a dictionary, the as cast
            // yields null and the indexer throws NullReferenceException. Without the translations
            // key the property stays null.
            if (o.ContainsKey("translations"))
            {
                translations = new Dictionary<string, Translations>(1000);
                var dictionary = o["translations"] as Dictionary<string, object>;
                translations.Add("pl_PL", new Translations(dictionary["pl_PL"] as Dictionary<string, object>));
            }
        }
    }

    public class Translations
    {
        int _translation_id;
        public int translation_id { get { return _translation_id; } set { _translation_id = value; } }

        int _payment_id;
        public int payment_id { get { return _payment_id; } set { _payment_id = value; } }

        string _title;
        public string title { get { return _title; } set { _title = value; } }

        string _description;
        public string description { get { return _description; } set { _description = value; } }

        string _notify;
        public string notify { get { return _notify; } set { _notify = value; } }

        string _notify_mail;
        public string notify_mail { get { return _notify_mail; } set { _notify_mail = value; } }

        int _active;
        public int active { get { return _active; } set { _active = value; } }

        int _lang_id;
        public int lang_id { get { return _lang_id; } set { _lang_id = value; } }

        /// <summary>
        /// Integers go through Convert.ToInt32, so a numeric string such as "1" gives 1 and a null
        /// value gives 0. String fields call ToString and throw NullReferenceException on a null
        /// value.
        /// </summary>
        public Translations(Dictionary<string, object> o)
        {
            if (o.ContainsKey("translation_id")) translation_id = Convert.ToInt32(o["translation_id"]);                                  
            if (o.ContainsKey("payment_id")) payment_id = Convert.ToInt32(o["payment_id"]);
            if (o.ContainsKey("title")) title = o["title"].ToString();
            if (o.ContainsKey("description")) description = o["description"].ToString();
            if (o.ContainsKey("title")) title = o["title"].ToString();
            if (o.ContainsKey("notify")) notify = o["notify"].ToString();
            if (o.ContainsKey("notify_mail")) notify_mail = o["notify_mail"].ToString();
            if (o.ContainsKey("active")) active = Convert.ToInt32(o["active"]);
            if (o.ContainsKey("lang_id")) lang_id = Convert.ToInt32(o["lang_id"]);
       }
    }
}
