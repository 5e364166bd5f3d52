/*
 * Delegates the product file exports to a wholesaler provider that it looks up at call time from
 * configuration, and answers the rest of the accounting-provider interface with fixed values. Each
 * save calls Hurtownia, which calls Nazwa first, so that call writes the current name into the
 * global Konfiguracja.Prowajder before the wholesaler runs. The setting key is the current name
 * plus "_Rodzaj", so renaming through Nazwa(string) changes which setting is read. Other members
 * return empty collections, empty strings or constant flags, and the three Testuj methods throw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using SynchronizatorECommerce2Ksiegowy;
using SynchronizatorECommerce2Ksiegowy.Kontract;

namespace HurtowniaProvider
{
    /// <summary>
    /// The wholesaler as the program's provider. It sets Konfiguracja.Prowajder to its name and
    /// hands the product files to the wholesaler named by setting Hurtownia_Rodzaj (ProviderB2B,
    /// ProviderBelvilio, ProviderSolexSync); the rest it does not support, and answers as Enova's
    /// Provider does there.
    /// </summary>
    public class Provider : IProviderKsiegowy
    {
        /// <summary>
        /// Starts equal to the default name, and only Nazwa(string) changes it. DomyślnaNazwa keeps
        /// returning the starting value.
        /// </summary>
        private string nazwa = "Hurtownia";
        private string domyślnanazwa = "Hurtownia";
        /// <summary>
        /// Empty until Wersja(string) sets it.
        /// </summary>
        private string _wersja = string.Empty;

        public string Nazwa()
        {
            // The B2B export writes Konfiguracja.Prowajder into each product's provider element,
            // so the files carry the name as of the latest call here.
            Konfiguracja.Prowajder = nazwa;
            return nazwa;
        }

        /// <summary>The wholesaler named by setting Rodzaj; throws when it names none.</summary>
        private IProviderHurtowni Hurtownia()
        {
            string rodzaj = Konfiguracja.Pobierz(Nazwa() + "_Rodzaj");
            IProviderHurtowni hurtownia;
            // The lookup runs on every save, so changing the setting between runs switches
            // wholesalers without recreating this object. For an unknown value, the exception
            // message lists every registered key so the setting can be corrected.
            if (!Program.ProvideryHurtowni.TryGetValue(rodzaj, out hurtownia))
                throw new InvalidOperationException(string.Format("Ustawienie {0}_Rodzaj \"{1}\" nie wskazuje żadnej z hurtowni: {2}",
                    nazwa, rodzaj, string.Join(", ", Program.ProvideryHurtowni.Keys)));
            return hurtownia;
        }

        /// <summary>
        /// Nothing is caught here, so failures of the lookup or of the wholesaler's export reach
        /// the caller.
        /// </summary>
        public void SaveFullXML(string nazwaPliku) { Hurtownia().SaveFullXML(nazwaPliku); }
        public void SaveMiniXML(string nazwaPliku) { Hurtownia().SaveMiniXML(nazwaPliku); }

        public string GetNIP() { return ""; }
        public string GetSerialNumber() { return ""; }
        public void ImportZamowienia(XElement o) { }
        public void ZresetujProgram() { }
        public void Dispose() { }
        /// <summary>
        /// Each call returns a new empty dictionary, so a caller that adds to it does not affect
        /// later calls.
        /// </summary>
        public IDictionary<string, string> FormyPlatnosci() { return new Dictionary<string, string>(0); }
        public void TestujKonfiguracjeBazaDanych() { throw new Exception("Jeszcze nie zaimplementowane"); }
        public void TestujKonfiguracjeSystemKsiegowy() { throw new Exception("Jeszcze nie zaimplementowane"); }
        public void TestujCechyIPola() { throw new Exception("Jeszcze nie zaimplementowane"); }
        public IDictionary<string, string> FormyDokumentow() { return new Dictionary<string, string>(0); }
        public IDictionary<string, string> NazwyCen() { return new Dictionary<string, string>(0); }
        public IDictionary<string, string> SymboleMagazynow() { return new Dictionary<string, string>(0); }
        public IDictionary<string, string> StatusyDokumentow() { return new Dictionary<string, string>(0); }
        public IDictionary<string, string> NazwyTowarów() { return new Dictionary<string, string>(0); }
        public List<UserControl> PobierzTabyKonfiguracja() { return new List<UserControl>(0); }
        public string NazwaPlikuZBaza() { return ""; }
        public IDictionary<string, string> CechyKontrahentow() { return new Dictionary<string, string>(0); }
        public IDictionary<string, string> Pola() { return new Dictionary<string, string>(0); }
        public IDictionary<string, string> NazwaPolaKategorii() { return new Dictionary<string, string>(0); }
        public string Wersja() { return _wersja; }
        public void Wersja(string wersja) { _wersja = wersja; }
        public void Nazwa(string nazwa) { this.nazwa = nazwa; }
        public string DomyślnaNazwa() { return domyślnanazwa; }
        public IDictionary<string, string> FormyDostawy() { return new Dictionary<string, string>(0); }
        public List<string> DodatkoweJednostkiMiary() { return new List<string>(0); }
        /// <summary>
        /// Every delivery symbol is reported as existing.
        /// </summary>
        public bool CzyDostawaIstnieje(string symbolDostawy) { return true; }
        public List<ZamowienieGlobal> PobierzZrealizowaneZamowienia() { return new List<ZamowienieGlobal>(0); }
        /// <summary>
        /// Order saving, status synchronisation and product import are reported as unsupported, and
        /// the matching methods here do nothing or return empty lists.
        /// </summary>
        public bool ObsługujeSynchronizacjęStatusówZamówień() { return false; }
        public bool ObsługujeZapisZamówień() { return false; }
        public void ZaimportujTowary(List<Towar> listaTowarow) { }
        public bool ObslugujeImportTowarow() { return false; }
    }
}
