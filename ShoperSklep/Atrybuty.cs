/*
 * Maps a string-keyed dictionary, whose nested objects are dictionaries and nested lists are
 * object arrays, into an attribute group (Atrybuty). The group holds category ids and a list of
 * AtrybutyInfo entries, each built from its own nested dictionary. Every field is read only when
 * its key is present. An absent key leaves the field at its default: 0 for ints and null for
 * strings and lists.
 */
using System;
using System.Collections.Generic;

namespace ShoperSklep
{
    public class Atrybuty
    {
        public int pres_id;
        public string name;
        public int lang_id;
        public int active;
        public List<int> categories;
        public List<AtrybutyInfo> attributes;

        /// <summary>
        /// Starts with an empty category list so callers can add ids at once; attributes stays null
        /// here.
        /// </summary>
        public Atrybuty()
        {
            categories = new List<int>(1000);
        }

        public Atrybuty(Dictionary<string, object> słownik)
        {
            // Convert.ToInt32 accepts boxed numbers and numeric strings, so "pres_id": "7" and
            // "pres_id": 7 both give 7. A null value gives 0, while ToString on a null name throws
            // NullReferenceException.
            if (słownik.ContainsKey("pres_id")) pres_id = Convert.ToInt32(słownik["pres_id"]);
            if (słownik.ContainsKey("name")) name = słownik["name"].ToString();
            if (słownik.ContainsKey("lang_id")) lang_id = Convert.ToInt32(słownik["lang_id"]);
            if (słownik.ContainsKey("active")) active = Convert.ToInt32(słownik["active"]);
            if (słownik.ContainsKey("categories")) 
            {
                categories = new List<int>(1000);
                var category = słownik["categories"];
                // A categories value that is null or not an object array leaves the list empty but
                // not null.
                if (category != null && category is object[])
                {
                    var cats = category as object[];
                    foreach (var cat in cats)
                    {
                        categories.Add(Convert.ToInt32(cat));
                    }                
                }
            }
            if (słownik.ContainsKey("attributes"))
            {
                // These direct casts throw InvalidCastException if attributes is not an object
                // array or if any element is not a dictionary.
                var attributes = (object[])słownik["attributes"];
                this.attributes = new List<AtrybutyInfo>(attributes.Length);
                foreach (var attribute in attributes)
                {
                    var d = (Dictionary<string, object>)attribute;
                    this.attributes.Add(new AtrybutyInfo(d));
                }
            }
        }
    }

    public class AtrybutyInfo
    {
        public int attribute_id;
        public string name;
        public string description;
        public int pres_id;
        public int order;
        public int type;
        public int active;
        public string default_;
        public List<object> options;

        public AtrybutyInfo(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("attribute_id")) attribute_id = Convert.ToInt32(słownik["attribute_id"]);
            if (słownik.ContainsKey("name")) name = słownik["name"].ToString();
            if (słownik.ContainsKey("description")) description = słownik["description"].ToString();
            if (słownik.ContainsKey("pres_id")) pres_id = Convert.ToInt32(słownik["pres_id"]);
            if (słownik.ContainsKey("order")) order = Convert.ToInt32(słownik["order"]);
            if (słownik.ContainsKey("type")) type = Convert.ToInt32(słownik["type"]);
            if (słownik.ContainsKey("active")) active = Convert.ToInt32(słownik["active"]);
            if (słownik.ContainsKey("default")) default_ = słownik["default"].ToString();
            if (słownik.ContainsKey("options"))
            {
                var options = słownik["options"];                                
                // An options value that is not an object array becomes an empty list, so options
                // is null only when the key is absent.
                this.options = new List<object>(options as object[] ?? new object[0]);
            }
        }
    }
}
