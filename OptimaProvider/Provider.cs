using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SynchronizatorECommerce2Ksiegowy.Kontract;
using SynchronizatorECommerce2Ksiegowy;


namespace OptimaProvider{
    /// <summary>
    /// Provider for Optima's database. Each call first sets Konfiguracja.Prowajder to this
    /// provider's name, so the Optima_* settings are read, then forwards to the static OptimaLib.
    /// What OptimaLib does not do is answered as Enova's provider answers it. It has no settings
    /// tab: its settings are written by hand in konfiguracja.xml.
    /// </summary>
    public class Provider : IProviderKsiegowy
    {
        public string Nazwa(){
            Konfiguracja.Prowajder = nazwa;
            return nazwa;
        }
        public string GetNIP(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.GetNIP();
        }

        public string GetSerialNumber(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.GetSerialNumber();
        }
        /// <summary>
        /// Does nothing: OptimaLib writes no orders, and ObsługujeZapisZamówień returns false to match.
        /// </summary>
        public void ImportZamowienia(XElement o){
        }
        /// <summary>
        /// Drops the context and the cached connection string, so the next call connects anew
        /// with the settings as they are then.
        /// </summary>
        public void ZresetujProgram(){Konfiguracja.Prowajder = Nazwa();
            OptimaLib.OptimaConnectionString = null;
            OptimaLib.KilldbContext();
        }
        public void Dispose()
        {
            OptimaLib.KilldbContext();
        }
        public IDictionary<string, string> FormyPlatnosci(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.FormyPlatnosci();
        }
        /// <summary>
        /// Reading the tax number is enough to show the connection works. The context is then
        /// dropped.
        /// </summary>
        public void TestujKonfiguracjeBazaDanych(){
            Konfiguracja.Prowajder = Nazwa();
            OptimaLib.GetNIP();
            OptimaLib.KilldbContext();
        }
        public void TestujKonfiguracjeSystemKsiegowy()
        {
            TestujKonfiguracjeBazaDanych();
        }
        public void TestujCechyIPola(){
            throw new Exception("Jeszcze nie zaimplementowane");
        }

        public IDictionary<string, string> FormyDokumentow(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.TypyDokumentówWstawianychDoSystemu();
        }

        public IDictionary<string, string> NazwyCen(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.NazwyCen();
        }

        public IDictionary<string, string> SymboleMagazynow(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.SymboleMagazynow();
        }

        public IDictionary<string, string> StatusyDokumentow(){Konfiguracja.Prowajder = Nazwa();
            return new Dictionary<string, string>(0);
        }

        public IDictionary<string, string> NazwyTowarów(){Konfiguracja.Prowajder = Nazwa();
            return new Dictionary<string, string>(0);
        }

        public List<UserControl> PobierzTabyKonfiguracja(){Konfiguracja.Prowajder = Nazwa();
            return new List<UserControl>(0);
        }
        public string NazwaPlikuZBaza(){
            return "";
        }
        public IDictionary<string, string> CechyKontrahentow(){Konfiguracja.Prowajder = Nazwa();
           return new Dictionary<string, string>(0);
        }
        /// <summary>The product attributes' codes, each as its own key and value.</summary>
        public IDictionary<string, string> Pola(){Konfiguracja.Prowajder = Nazwa();
            return OptimaLib.PobierzAtrybuty().ToDictionary(a => a, a => a);
        }
        public IDictionary<string, string> NazwaPolaKategorii()
        {
            Konfiguracja.Prowajder = Nazwa();
            return new Dictionary<string, string>(0);
        }
        public string Wersja()
        {
            return _wersja;
        }
        public void Wersja(string wersja){_wersja = wersja;}

        private string _wersja = string.Empty;

        public void Nazwa(string nazwa){this.nazwa = nazwa;}
        public string DomyślnaNazwa(){return domyślnanazwa;}
        private string nazwa = "Optima";
        private string domyślnanazwa = "Optima";
        public void SaveFullXML(string nazwaPliku){
            Konfiguracja.Prowajder = nazwa;
            OptimaLib.StartExportDuzy(nazwaPliku);
        }
        public void SaveMiniXML(string nazwaPliku){
            Konfiguracja.Prowajder = nazwa;
            OptimaLib.StartExportMaly(nazwaPliku);
        }
        public IDictionary<string, string> FormyDostawy(){
            return new Dictionary<string, string>(0);
        }
        public List<string> DodatkoweJednostkiMiary(){
            return new List<string>(0);
        }
        public bool CzyDostawaIstnieje(string symbolDostawy){
            return true;// nie obslugiwane
        }
        public List<ZamowienieGlobal> PobierzZrealizowaneZamowienia(){
            return new List<ZamowienieGlobal>(0);
        }
        public bool ObsługujeSynchronizacjęStatusówZamówień()
        {
            return false;
        }
        public bool ObsługujeZapisZamówień()
        {
            return false;
        }
        public void ZaimportujTowary(List<Towar> listaTowarow)
        {
        }
        public bool ObslugujeImportTowarow()
        {
            return false;
        }
    }
}
