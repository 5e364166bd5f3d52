/*
 * Turns dictionary data into categories with their translations, and builds a category tree from a
 * nested id/children structure. Kategorie copies a category's numbers and wraps its pl_PL
 * translation in KategorieTranslations. KategorieDrzewo then walks the tree recursively. It
 * matches each node's id against a list of already built Kategorie and takes its display name from
 * there, so that list must be filled before the tree is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ShoperSklep
{
    public class Kategorie
    {
        public int category_id;
        public int root;
        public int order;
        public Dictionary<string, KategorieTranslations> translations;

        public Kategorie(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("category_id")) category_id = Convert.ToInt32(słownik["category_id"]);
            if (słownik.ContainsKey("root")) root = Convert.ToInt32(słownik["root"]);
            if (słownik.ContainsKey("order")) order = Convert.ToInt32(słownik["order"]);
            // Only the pl_PL entry of the translations dictionary is read, and a missing pl_PL key
            // throws KeyNotFoundException. Without a translations key the field becomes an empty
            // dictionary, so it is never null after construction.
            if (słownik.ContainsKey("translations"))
            {
                translations = new Dictionary<string, KategorieTranslations>(1);
                var s = (Dictionary<string, object>)słownik["translations"];
                translations.Add("pl_PL", new KategorieTranslations((Dictionary<string, object>)s["pl_PL"]));
            }
            else
                translations = new Dictionary<string, KategorieTranslations>(0);
        }
    }
    
    public class KategorieTranslations
    {
        public int translation_id;
        public int category_id;
        public string name;
        public string description;
        public string seo_title;
        public string seo_description;
        public string seo_keywords;
        public int active;
        public int isdefaults;
        public int? pres_id;
        public int lang_id;
        public int items;

        public KategorieTranslations(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("translation_id")) translation_id = Convert.ToInt32(słownik["translation_id"]);
            if (słownik.ContainsKey("category_id")) category_id = Convert.ToInt32(słownik["category_id"]);
            if (słownik.ContainsKey("name")) name = słownik["name"].ToString();
            if (słownik.ContainsKey("description")) description = słownik["description"].ToString();
            if (słownik.ContainsKey("seo_description")) seo_description = słownik["seo_description"].ToString();
            if (słownik.ContainsKey("seo_keywords")) seo_keywords = słownik["seo_keywords"].ToString();
            if (słownik.ContainsKey("seo_title")) seo_title = słownik["seo_title"].ToString();
            if (słownik.ContainsKey("active")) active = Convert.ToInt32(słownik["active"]);
            if (słownik.ContainsKey("isdefaults")) isdefaults = Convert.ToInt32(słownik["isdefaults"]);
            // pres_id is null both when the key is absent and when its value is null; otherwise it
            // holds the converted number, e.g. "5" gives 5.
            if (słownik.ContainsKey("pres_id")) pres_id = słownik["pres_id"] == null ? (int?)null : Convert.ToInt32(słownik["pres_id"]);
            if (słownik.ContainsKey("lang_id")) lang_id = Convert.ToInt32(słownik["lang_id"]);
            if (słownik.ContainsKey("items")) items = Convert.ToInt32(słownik["items"]);
        }

        /// <summary>
        /// This form gives an empty name instead of null; every other field keeps its default.
        /// </summary>
        public KategorieTranslations()
        {
            name = "";
        }
    }

    public class KategorieDrzewo
    {
        public int id;
        public string name;
        public List<KategorieDrzewo> children;
        /// <summary>
        /// Both "id" and "children" are required, and a missing key throws KeyNotFoundException.
        /// children must be an object array of dictionaries, and each one becomes a child node by
        /// recursion, so leaves need an empty array.
        /// </summary>
        public KategorieDrzewo(Dictionary<string, object> słownik, ref List<Kategorie> listaKategorii)
        {
            this.id = Convert.ToInt32(słownik["id"]);
            try
            {
                // The name is the first translation's name of the category with the same id, found
                // by a linear search of listaKategorii for every node. If no category matches,
                // FirstOrDefault returns null, or if it has no translations First throws; either
                // exception is swallowed and name stays null.
                this.name = listaKategorii.FirstOrDefault(a => a.category_id == this.id).translations.First().Value.name;
            }
            catch { }
            children = new List<KategorieDrzewo>(1000);
            var o = (object[])słownik["children"];
            for (int c = 0; c < o.Length; c++)
            {
                Dictionary<string, object> tree = (Dictionary<string, object>)o[c];
                children.Add(new KategorieDrzewo(tree, ref listaKategorii));
            }
        }
    }
}
