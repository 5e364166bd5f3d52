/*
 * Declares what an accounting system or wholesaler module offers: the full and mini product files,
 * order import, order status data, and the lookup dictionaries that fill its settings choices.
 * Program creates each public class with a parameterless constructor that implements it. The
 * active one, named by setting Provider, supplies extra settings tabs to the main window.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;

namespace SynchronizatorECommerce2Ksiegowy.Kontract
{
    /// <summary>
    /// An accounting system or wholesaler: writes the product files, imports orders and lists
    /// what its settings tabs offer.
    /// </summary>
    public interface IProviderKsiegowy
    {
        /// <summary>
        /// Program keys Providerzy by this name, so a later module with the same name replaces an
        /// earlier one. The main window prefixes this provider's tab setting keys with it.
        /// </summary>
        string Nazwa();
        string GetNIP();
        string GetSerialNumber();
        void ImportZamowienia(XElement o);
        void ZresetujProgram();
        void Dispose();
        IDictionary<string, string> FormyPlatnosci();
        void TestujKonfiguracjeBazaDanych();
        void TestujKonfiguracjeSystemKsiegowy();
        void TestujCechyIPola();
        IDictionary<string, string> FormyDokumentow();
        IDictionary<string, string> NazwyCen();
        IDictionary<string, string> SymboleMagazynow();
        IDictionary<string, string> StatusyDokumentow();
        IDictionary<string, string> NazwyTowarów();
        /// <summary>
        /// Each control becomes a tab in the main window. Its settings are loaded and saved under
        /// Nazwa() plus the control name's suffix.
        /// </summary>
        List<UserControl> PobierzTabyKonfiguracja();
        string NazwaPlikuZBaza();
        IDictionary<string, string> CechyKontrahentow();
        IDictionary<string, string> Pola();
        IDictionary<string, string> NazwaPolaKategorii();
        string Wersja();
        void Wersja(string wersja);
        void Nazwa(string nazwa);
        string DomyślnaNazwa();
        void SaveFullXML(string nazwaPliku);
        void SaveMiniXML(string nazwaPliku);
        IDictionary<string, string> FormyDostawy();
        List<string> DodatkoweJednostkiMiary();
        bool CzyDostawaIstnieje(string symbolDostawy);
        List<ZamowienieGlobal> PobierzZrealizowaneZamowienia();
        bool ObsługujeSynchronizacjęStatusówZamówień();
        bool ObsługujeZapisZamówień();
        void ZaimportujTowary(List<Towar> listaTowarow);
        bool ObslugujeImportTowarow();
    }
}
