using System.Collections.Generic;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>A wholesaler's feed turned into the program's product files.</summary>
    public interface IProviderHurtowni
    {
        void SaveFullXML(string nazwaPliku);
        void SaveMiniXML(string nazwaPliku);
        string GetXML(string adres, string login, string haslo);
        void GetContents(string oferta, ref List<string> listaKategorii, ref List<string> listaProducentów);
    }
}
