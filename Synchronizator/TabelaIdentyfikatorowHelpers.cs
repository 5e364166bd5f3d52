using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// The table of identifiers: a product's local id and provider to its id in the shop, kept in
    /// the profile's TabelaIdentyfikatorow.xml (&lt;towar id="" provider="" sklep=""/&gt;).
    /// </summary>
    public static class TabelaIdentyfikatorowHelpers
    {
        private static string wczytanyPlik;
        private static Dictionary<string, int> tabela = new Dictionary<string, int>();

        private static string Plik { get { return Konfiguracja.KatalogWybranegoProfilu + "TabelaIdentyfikatorow.xml"; } }

        private static string Klucz(int id, string provider)
        {
            return id + "|" + (provider ?? "");
        }

        private static Dictionary<string, int> Tabela()
        {
            if (wczytanyPlik != Plik)
            {
                tabela = !File.Exists(Plik) ? new Dictionary<string, int>() : XDocument.Load(Plik).Root.Elements("towar")
                    .ToDictionary(a => Klucz((int)a.Attribute("id"), (string)a.Attribute("provider")), a => (int)a.Attribute("sklep"));
                wczytanyPlik = Plik;
            }
            return tabela;
        }

        /// <summary>The shop's id of the product with the given local id and provider; 0 when it has none.</summary>
        public static int PobierzIdentyfikator(int id, string provider)
        {
            int idSklepu;
            return Tabela().TryGetValue(Klucz(id, provider), out idSklepu) ? idSklepu : 0;
        }

        /// <summary>Remembers the shop's id of a product (replacing an earlier one) and saves the table.</summary>
        public static void DodajIdentyfikator(int id, int idSklepu, string provider)
        {
            Tabela()[Klucz(id, provider)] = idSklepu;
            new XDocument(new XElement("identyfikatory", tabela.Select(t => new XElement("towar",
                new XAttribute("id", t.Key.Substring(0, t.Key.IndexOf('|'))), new XAttribute("provider", t.Key.Substring(t.Key.IndexOf('|') + 1)),
                new XAttribute("sklep", t.Value))))).Save(Plik);
        }
    }
}
