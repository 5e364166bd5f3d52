using System;
using System.Xml.Linq;
using SynchronizatorECommerce2Ksiegowy.Kontract;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// The jobs the main window starts: the full and the small product package from the active
    /// provider to the shop, and the shop's orders into the provider.
    /// </summary>
    public static class Synchronizacja
    {
        /// <summary>The provider named by setting Provider, made the active one.</summary>
        public static IProviderKsiegowy Provider
        {
            get
            {
                IProviderKsiegowy provider;
                if (!Program.Providerzy.TryGetValue(Konfiguracja.Provider, out provider))
                    throw new InvalidOperationException("Ustawienie Provider nie wskazuje żadnego systemu: " + Konfiguracja.Provider);
                Konfiguracja.Prowajder = provider.Nazwa();
                return provider;
            }
        }

        public static void DuzaPaczka()
        {
            Provider.SaveFullXML(Konfiguracja.KatalogWybranegoProfilu + "towary.xml");
            ISklep sklep = Program.ProviderSklepowy;
            string plik = sklep.ITranslacjaDuzaPaczka();
            sklep.ZaimportujDużąPaczkęNaSklepie(plik);
            Konfiguracja.DataDuzejPaczki = DateTime.Now.ToString("s");
            Konfiguracja.Zapisz();
        }

        public static void MalaPaczka()
        {
            Provider.SaveMiniXML(Konfiguracja.KatalogWybranegoProfilu + "towaryMaly.xml");
            ISklep sklep = Program.ProviderSklepowy;
            string plik = sklep.ITranslacjaMalaPaczka();
            sklep.ZaimportujMałąPaczkęNaSklepie(plik);
        }

        /// <summary>
        /// Hands each order of the shop's zamowienia.xml to the provider, confirms it on the shop
        /// and remembers it as the last imported. A failing order is logged and the next goes on.
        /// </summary>
        public static void Zamowienia()
        {
            ISklep sklep = Program.ProviderSklepowy;
            if (!sklep.ObsługujePobieranieZamówień())
            {
                Log.Tip("Sklep " + sklep.NazwaSklepu() + " nie obsługuje pobierania zamówień.");
                return;
            }
            IProviderKsiegowy provider = Provider;
            sklep.PobierzZamowienia();
            XDocument zamowienia = XDocument.Load(Konfiguracja.KatalogWybranegoProfilu + "zamowienia.xml");
            if (!provider.ObsługujeZapisZamówień())
            {
                Log.Tip("System " + provider.Nazwa() + " nie obsługuje zapisu zamówień.");
                return;
            }
            foreach (XElement zamowienie in zamowienia.Root.Elements("zamowienie"))
            {
                string numer = (string)zamowienie.Element("numer");
                try
                {
                    provider.ImportZamowienia(zamowienie);
                    sklep.AdresPotwierdzeniaZamowienia(numer);
                    Konfiguracja.OstatnieZaimportowaneZamowienie = int.Parse(numer);
                    Konfiguracja.Zapisz();
                    Log.Tip("Zaimportowano zamówienie " + numer, true);
                }
                catch (Exception ex)
                {
                    Log.Error("Nie udało się zaimportować zamówienia " + numer + ": " + ex.Message, ex);
                }
            }
        }
    }
}
