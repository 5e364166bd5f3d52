using System.Collections.Generic;
using System.Linq;
using System.Security;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// One product as the product files (towary.xml, towaryMaly.xml) hold it. The *XML() methods
    /// write the fragments of a &lt;produkt&gt; element that Helpers.ListaTowarowXML reads back.
    /// </summary>
    public class Towar
    {
        public int ID { get; set; }
        public string Symbol { get; set; }
        public string NazwaTowaru { get; set; }
        public string NazwaGrupy { get; set; }
        public decimal StanDostepnyTowaru { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal CenaPromocyjnaNetto { get; set; }
        public decimal CenaPromocyjnaBrutto { get; set; }
        public decimal StawkaVAT { get; set; }
        public string Opis { get; set; }
        public decimal? Masa { get; set; }
        public string JednostkaMiary { get; set; }
        public string Rodzina { get; set; }
        public int? ProducentID { get; set; }
        public string ProducentNazwa { get; set; }
        public string ProducentWWW { get; set; }
        public string PodstawowyKodKreskowy { get; set; }
        public string Provider { get; set; }
        /// <summary>The product's id in the shop, once it is known there.</summary>
        public int? IDSklepu { get; set; }
        public List<KeyValuePair<string, string>> PolaWlasne { get; set; } = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> DodatkoweOpisy { get; set; } = new Dictionary<string, string>();
        /// <summary>File names of the photos.</summary>
        public List<string> Zdjęcia { get; set; } = new List<string>();
        /// <summary>File name of a photo to the address it was downloaded from.</summary>
        public Dictionary<string, string> HttpZdjęcia { get; set; }

        public string PolaWłasneXML()
        {
            return string.Concat(PolaWlasne.Select(p => string.Format("\n\t\t\t<pole>\n\t\t\t\t<nazwa>{0}</nazwa>\n\t\t\t\t<wartosc>{1}</wartosc>\n\t\t\t</pole>", Cdata(p.Key), Cdata(p.Value))));
        }

        public string ZdjeciaXML()
        {
            return string.Concat(Zdjęcia.Select(z => string.Format("\n\t<zdjecie>{0}</zdjecie>", Cdata(z))));
        }

        public string DodatkowyOpisXML()
        {
            return string.Concat(DodatkoweOpisy.Select(o => string.Format("<dodatkowy_opis nazwa=\"{0}\">{1}</dodatkowy_opis>", SecurityElement.Escape(o.Key), Cdata(o.Value))));
        }

        public string ZdjeciaHttpXML()
        {
            return string.Concat(HttpZdjęcia.Select(z => string.Format("\n\t<zdjecie nazwa=\"{0}\">{1}</zdjecie>", SecurityElement.Escape(z.Key), Cdata(z.Value))));
        }

        private static string Cdata(string tekst)
        {
            return "<![CDATA[" + Helpers.TekstDoCDATA(tekst) + "]]>";
        }
    }
}
