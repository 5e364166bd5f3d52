/*
 * Declares what a shop module offers the synchronizer: capability flags, call and FTP addresses,
 * product-file translation and import, orders and their statuses, and delete commands. In the
 * shown code, Program picks the shop whose NazwaSklepu() equals setting Sklep. Konfiguracja
 * prefixes every shop setting key with that name. The main window adds each control from
 * PobierzListeUstawien() as a settings tab and puts the four Usun* methods in its Sklep menu.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// A shop module: what it can do, its addresses, the translation of the product files into
    /// its own format and the sending of them, its orders and its settings tabs.
    /// </summary>
    public interface ISklep
    {
        bool ObslugujeEksportTowarow();
        bool ObslugujeImportTowarow();
        bool WymagaDużejPaczki();
        string AdresWywolaniaMalejPaczki();
        string AdresWywolaniaDuzejPaczki();
        string AdresWywolaniaPobieraniaZamowien();
        string AdresSprawdzanieLicencjiSklepu();
        string AdresFTPWrzuceniaMalejPaczki();
        string AdresFTPWrzuceniaDuzejPaczki();
        string AdresFTPWrzuceniaPlikow();
        string AdresFTPPobieraniaZamowien();
        string AdresPotwierdzeniaZamowienia(string id);
        string AdresSynchronizacji();
        /// <summary>
        /// Program takes the first loaded shop with this name, so two shops with the same name
        /// cannot both be chosen. The name also prefixes the shop's keys: "X" plus "_AdresSklepu"
        /// gives "X_AdresSklepu".
        /// </summary>
        string NazwaSklepu();
        string AdresWysylaniaBledow(string idzamowienia, string trescbledu);
        string AdresSklepuDoPrzyciskuOProgramie();
        string ITranslacjaDuzaPaczka();
        string ITranslacjaMalaPaczka();
        string Wersja();
        void Wersja(string wersja);
        string AdresSynchronizacjiProvidera(string provider);
        Dictionary<string, string> RodzajePlatnosci();
        /// <summary>
        /// Each control becomes a tab named NazwaSklepu(). Its KontrolkaUstawienia descendants
        /// whose names contain '_' are loaded from and saved to the profile under that name.
        /// </summary>
        List<Control> PobierzListeUstawien();
        void ZaimportujDużąPaczkęNaSklepie(string nazwaPliku);
        List<string> PobierzListeZdjec();
        void PobierzZamowienia();
        void ZaimportujMałąPaczkęNaSklepie(string nazwaPliku);
        bool ImportZdjecPoStronieSklepu();
        bool ObsługujePobieranieZamówień();
        bool AdresSklepuBezFormatowania();
        void ZmienStatusyZamowien(List<ZamowienieGlobal> listaZamowien);
        string AdresZmianyStatusuZamowienia(string id);
        bool ObsługujeSynchronizacjęStatusówZamówień();
        bool ObsługujePobieranieDostaw();
        List<string> PobierzDostawy();
        /// <summary>
        /// The menu runs this and the other Usun* commands through OknoGlowne.Uruchom, so an
        /// exception is logged rather than closing the window.
        /// </summary>
        void UsunProducentow();
        void UsunKategorie();
        void UsunTowary();
        void UsunZdjecia();
        bool ObsługujePobieraniePlatnosci();
        List<string> PobierzPlatnosci();
        bool ObsługujePobieranieKategorii();
        List<string> PobierzListeKateogrii();
        bool WymagaCechDlaMalejpaczki();
        List<Towar> PobierzTowary();
    }
}
