/*
 * Connects the synchronizer to Enova through the IProviderKsiegowy contract by passing most
 * requests on to EnovaLib. Before most calls it writes this provider's name into the shared
 * Konfiguracja.Prowajder, either directly or through Nazwa(). That puts the setting in step with
 * this instance before EnovaLib runs. Some lists, such as document statuses and name sources, are
 * fixed here. Others, such as delivery forms and contractor features, come back empty. The
 * capability flags tell the caller which operations it may use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using SynchronizatorECommerce2Ksiegowy.Kontract;
using SynchronizatorECommerce2Ksiegowy;


namespace EnovaProvider{
    public class Provider : IProviderKsiegowy
    {
        /// <summary>
        /// Besides returning the name, this writes it into the shared setting, and most other
        /// methods call it for that side effect alone.
        /// </summary>
        public string Nazwa(){
            Konfiguracja.Prowajder = nazwa;
            return nazwa;
        }
        public string GetNIP(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.PobierzNIPFirm();
        }

        public string GetSerialNumber(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.GetSerialNumber();
        }
        /// <summary>
        /// Writing the field straight into the setting here has the same effect as calling Nazwa().
        /// </summary>
        public void ImportZamowienia(XElement o){
            Konfiguracja.Prowajder = nazwa;
            EnovaLib.ImportZamowienia(o);
        }
        public void ZresetujProgram(){Konfiguracja.Prowajder = Nazwa();
            EnovaLib.KillProgram();
        }
        /// <summary>
        /// Shuts the program down without touching the shared setting.
        /// </summary>
        public void Dispose()
        {
            EnovaLib.KillProgram();
        }
        public IDictionary<string, string> FormyPlatnosci(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.FormyPlatnosci();
        }
        /// <summary>
        /// Reading the tax number is enough to show the connection works. The program is then shut
        /// down, also when the reading fails, so the test leaves nothing running.
        /// </summary>
        public void TestujKonfiguracjeBazaDanych(){
            try{
                Konfiguracja.Prowajder = Nazwa();
                EnovaLib.PobierzNIPFirm();
            }finally{EnovaLib.KillProgram();}
        }
        /// <summary>
        /// Runs the same check as the database test: read the tax number, then shut the program
        /// down whether or not the reading succeeded.
        /// </summary>
        public void TestujKonfiguracjeSystemKsiegowy()
        {
            try
            {
                Konfiguracja.Prowajder = Nazwa();
                EnovaLib.PobierzNIPFirm();
            }
            finally { EnovaLib.KillProgram(); }
        }
        public void TestujCechyIPola(){
            throw new Exception("Jeszcze nie zaimplementowane");
        }

        public IDictionary<string, string> FormyDokumentow(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.FormyDokumentow();
        }

        public IDictionary<string, string> NazwyCen(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.GetNazwyCen();
        }

        public IDictionary<string, string> SymboleMagazynow(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.GetSymboleMagazynow();
        }

        /// <summary>
        /// Keys are display labels and values are codes. "Zatwierdzone" maps to "0" and "Bufor"
        /// maps to "1".
        /// </summary>
        public IDictionary<string, string> StatusyDokumentow(){Konfiguracja.Prowajder = Nazwa();
            var s = new Dictionary<string, string>();
            s.Add("Zatwierdzone", "0");
            s.Add("Bufor", "1");
            return s;

        }

        /// <summary>
        /// Value "0" takes names from the goods' name field. Value "1" takes them from the
        /// attribute named in the configuration.
        /// </summary>
        public IDictionary<string, string> NazwyTowarów(){Konfiguracja.Prowajder = Nazwa();
            var s = new Dictionary<string, string>();
            s.Add("Pole nazwa w towarze", "0");
            s.Add("Dowolny atrybut - zdefiniowany w konfiguracji w ustawieniu 'ATRYBUT Z KTOREGO SA POBIERANE NAZWY TOWARÓW' ", "1");
            return s;
        }

        /// <summary>
        /// Each call builds a new tab control, so callers get a fresh instance every time.
        /// </summary>
        public List<UserControl> PobierzTabyKonfiguracja(){Konfiguracja.Prowajder = Nazwa();
            return new List<UserControl>() { new TabKonfiguracja1() };
        }
        public string NazwaPlikuZBaza(){
            return "";
        }
        public IDictionary<string, string> CechyKontrahentow(){Konfiguracja.Prowajder = Nazwa();
           return new Dictionary<string, string>(0);
        }
        public IDictionary<string, string> Pola(){Konfiguracja.Prowajder = Nazwa();
            return EnovaLib.PobierzPolaTowarow();
        }
        public IDictionary<string, string> NazwaPolaKategorii()
        {
            Konfiguracja.Prowajder = Nazwa();
            return new Dictionary<string, string>(0);
        }
        /// <summary>
        /// Returns whatever was last passed to Wersja(string), or an empty string if it was never
        /// set.
        /// </summary>
        public string Wersja()
        {
            return _wersja;
        }
        public void Wersja(string wersja){_wersja = wersja;}
        
        private string _wersja = string.Empty;
        
        /// <summary>
        /// The new name reaches Konfiguracja.Prowajder only on the next method that writes it.
        /// </summary>
        public void Nazwa(string nazwa){this.nazwa = nazwa;}
        /// <summary>
        /// Stays "Enova" even after Nazwa(string) renames the provider.
        /// </summary>
        public string DomyślnaNazwa(){return domyślnanazwa;}
        private string nazwa = "Enova";
        private string domyślnanazwa = "Enova";
        /// <summary>
        /// The full and mini exports differ only in which EnovaLib export they start. Both write to
        /// the file named by the caller.
        /// </summary>
        public void SaveFullXML(string nazwaPliku){
            Konfiguracja.Prowajder = nazwa;
            EnovaLib.StartExportTowaryDuzy(nazwaPliku);
        }
        public void SaveMiniXML(string nazwaPliku){
            Konfiguracja.Prowajder = nazwa;
            EnovaLib.StartExportTowaryMaly(nazwaPliku);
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
        /// <summary>
        /// Reports that order status synchronization is not supported.
        /// </summary>
        public bool ObsługujeSynchronizacjęStatusówZamówień()
        {
            return false;
        }
        /// <summary>
        /// Reports that saving orders is supported, which ImportZamowienia provides.
        /// </summary>
        public bool ObsługujeZapisZamówień()
        {
            return true;
        }

        public void ZaimportujTowary(List<Towar> listaTowarow)
        {
        }


        /// <summary>
        /// Reports that importing goods is not supported.
        /// </summary>
        public bool ObslugujeImportTowarow()
        {
            return false;
        }
    }
}
