using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace OptimaProvider
{
    /// <summary>
    /// LINQ to SQL context of the company database (CDN schema): the tables and the view that
    /// OptimaLib reads, with only the columns it uses.
    /// </summary>
    public class OptimaDbDataContext : DataContext
    {
        public OptimaDbDataContext(string connection) : base(connection)
        {
        }

        public Table<TwrGrupyView> TwrGrupyViews { get { return GetTable<TwrGrupyView>(); } }
        public Table<Firma> Firmas { get { return GetTable<Firma>(); } }
        public Table<FormyPlatnosci> FormyPlatnoscis { get { return GetTable<FormyPlatnosci>(); } }
        public Table<DefCeny> DefCenies { get { return GetTable<DefCeny>(); } }
        public Table<Magazyny> Magazynies { get { return GetTable<Magazyny>(); } }
    }

    /// <summary>A product group: its code, name and level in the tree.</summary>
    [Table(Name = "CDN.TwrGrupyView")]
    public class TwrGrupyView
    {
        [Column] public string Kod { get; set; }
        [Column] public string Nazwa { get; set; }
        [Column] public int Poziom { get; set; }
    }

    /// <summary>A numbered entry of the company's data (1101 is its tax number).</summary>
    [Table(Name = "CDN.Firma")]
    public class Firma
    {
        [Column(IsPrimaryKey = true)] public int Fir_Numer { get; set; }
        [Column] public string Fir_Wartosc { get; set; }
    }

    [Table(Name = "CDN.FormyPlatnosci")]
    public class FormyPlatnosci
    {
        [Column(IsPrimaryKey = true)] public int FPl_FPlId { get; set; }
        [Column] public string FPl_Nazwa { get; set; }
        [Column] public int FPl_NieAktywny { get; set; }
    }

    /// <summary>A price definition: its name and number (the number GetTowary selects by).</summary>
    [Table(Name = "CDN.DefCeny")]
    public class DefCeny
    {
        [Column(IsPrimaryKey = true)] public int DfC_Lp { get; set; }
        [Column] public string DfC_Nazwa { get; set; }
    }

    [Table(Name = "CDN.Magazyny")]
    public class Magazyny
    {
        [Column(IsPrimaryKey = true)] public int Mag_MagId { get; set; }
        [Column] public string Mag_Nazwa { get; set; }
    }
}
