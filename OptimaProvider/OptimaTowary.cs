using System.Collections.Generic;

namespace OptimaProvider
{
    /// <summary>
    /// One row of GetTowary's select (the members are named as its columns), plus the item's
    /// groups gathered from its rows and its producer.
    /// </summary>
    public class OptimaTowary
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string CatalogNo { get; set; }
        public decimal CenaNetto { get; set; }
        public decimal CenaBrutto { get; set; }
        public decimal StawkaVat { get; set; }
        public int twr_gidNumer { get; set; }
        public int groNum { get; set; }
        public int UdostepniajWCenniku { get; set; }
        public string KategoriaKod { get; set; }
        public decimal Quantity { get; set; }
        public decimal MinQuantity { get; set; }
        public int? rGroNum { get; set; }
        public string Ean { get; set; }
        public decimal Waga { get; set; }
        public string Opis { get; set; }
        public string JednostkaMiary { get; set; }

        /// <summary>Group number to the category path or name written for it.</summary>
        public Dictionary<int, string> Categories { get; set; }
        public int? ProducentID { get; set; }
    }

    public class OptimaProducent
    {
        public int Id { get; set; }
        public string Nazwa { get; set; }
        public string Symbol { get; set; }
        public string WWW { get; set; }
    }
}
