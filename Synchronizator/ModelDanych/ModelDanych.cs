namespace SynchronizatorECommerce2Ksiegowy.ModelDanych
{
    /// <summary>A wholesaler's category as the profile's mapping gives it.</summary>
    public class KategoriaHurtowni
    {
        /// <summary>The shop's category; empty: the wholesaler's path is used.</summary>
        public string KategoriaSklepu { get; set; }
        public PrzeliczanieCen PrzeliczanieCen { get; set; }
    }

    /// <summary>How the prices of a category's products are recalculated.</summary>
    public class PrzeliczanieCen
    {
        /// <summary>
        /// The price the product gets: "bazowa", "klienta" or "detaliczna" (none: bazowa), then
        /// optionally a percent it is changed by, e.g. "detaliczna-5", "klienta+20", "+10".
        /// </summary>
        public string PoziomCeny { get; set; }
    }

    /// <summary>A wholesaler's producer as the profile's mapping gives it.</summary>
    public class ProducentHurtowni
    {
        /// <summary>The producer's products are left out of the product files.</summary>
        public bool NieEksportuj { get; set; }
    }
}
