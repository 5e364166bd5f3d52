using iStoreSklep.test;
using SynchronizatorECommerce2Ksiegowy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace iStoreSklep
{
    /// <summary>
    /// Photo of a product already sent to the shop: the shop's photo id, the shop's product id and
    /// the photo's file name.
    /// </summary>
    public class ZdjecieTowaru
    {
        public int IDZdjecia { get; set; }
        public int IDTowaru { get; set; }
        public string NazwaPliku { get; set; }
    }

    /// <summary>
    /// Pomocnicze funkcje wysyłki towarów do iStore: kategorie po ścieżce, producenci, cechy z pól
    /// własnych towarów, język domyślny, zdjęcia już wysłane i czyszczenie opisów z HTML.
    /// </summary>
    public static class iStoreHelper
    {
        private static readonly char[] separatoryKategorii = { '/', '\\' };

        /// <summary>
        /// Ścieżka kategorii w jednej postaci: pierwsza z kategorii rozdzielonych ";", części
        /// rozdzielone "/" lub "\" łączone " / " ("Dom/ Kuchnia;Ogród" → "Dom / Kuchnia").
        /// </summary>
        private static string NormalnaSciezka(string nazwa)
        {
            string pierwsza = (nazwa ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "";
            return string.Join(" / ", CzesciSciezki(pierwsza));
        }

        private static List<string> CzesciSciezki(string sciezka)
        {
            return sciezka.Split(separatoryKategorii).Select(a => a.Trim()).Where(a => a != "").ToList();
        }

        /// <summary>
        /// Mapa ścieżka kategorii → ID dla drzewa kategorii sklepu: "Dom", "Dom / Kuchnia", …
        /// Nazwą kategorii jest jej pierwsza nazwa.
        /// </summary>
        public static Dictionary<string, int> StworzNormalnaListeZKategoriami(List<Category> kategorie)
        {
            var mapa = new Dictionary<string, int>();
            DodajDoMapy(mapa, kategorie, "");
            return mapa;
        }

        private static void DodajDoMapy(Dictionary<string, int> mapa, IEnumerable<Category> kategorie, string sciezkaNadrzednej)
        {
            foreach (Category kategoria in kategorie)
            {
                string sciezka = (sciezkaNadrzednej == "" ? "" : sciezkaNadrzednej + " / ") + kategoria.Names.First().Name.Trim();
                if (!mapa.ContainsKey(sciezka))
                    mapa.Add(sciezka, kategoria.Id);
                DodajDoMapy(mapa, kategoria.Children ?? new Category[0], sciezka);
            }
        }

        /// <summary>
        /// Dodaje na sklep każdą kategorię ze ścieżek towarów (wszystkich, rozdzielonych ";"), której
        /// nie ma w mapie, wraz z brakującymi nadrzędnymi. Zwraca mapę ścieżka → ID dodanych.
        /// </summary>
        public static Dictionary<string, int> DodajBrakujaceKategorie(Dictionary<string, int> mapaKategorii, List<Category> kategorie, List<Towar> produkty, ref List<Language> języki)
        {
            var dodane = new Dictionary<string, int>();
            foreach (string grupa in produkty.SelectMany(p => (p.NazwaGrupy ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                string sciezka = "";
                int idNadrzednej = 0;
                foreach (string czesc in CzesciSciezki(grupa))
                {
                    sciezka = sciezka == "" ? czesc : sciezka + " / " + czesc;
                    int id;
                    if (!mapaKategorii.TryGetValue(sciezka, out id) && !dodane.TryGetValue(sciezka, out id))
                    {
                        id = iStoreLib.addCategory(czesc, idNadrzednej, ref języki);
                        if (id == 0)
                            break;
                        dodane.Add(sciezka, id);
                    }
                    idNadrzednej = id;
                }
            }
            return dodane;
        }

        /// <summary>
        /// ID kategorii sklepu dla nazwy grupy towaru (pierwszej, gdy jest ich kilka), szukanej w
        /// drzewie kategorii, a potem wśród dodanych; 0, gdy jej nie ma.
        /// </summary>
        public static int ZnajdźKategorie(List<Category> kategorie, Dictionary<string, int> dodaneKategorie, string nazwa, out string pełnaŚcieżka)
        {
            pełnaŚcieżka = NormalnaSciezka(nazwa);
            int id;
            if (StworzNormalnaListeZKategoriami(kategorie).TryGetValue(pełnaŚcieżka, out id) || dodaneKategorie.TryGetValue(pełnaŚcieżka, out id))
                return id;
            return 0;
        }

        /// <summary>
        /// Dodaje na sklep producentów towarów, których tam nie ma (porównanie bez wielkości liter).
        /// Zwraca producentów sklepu i dodanych, z nazwami małymi literami.
        /// </summary>
        public static List<Producer> DodajBrakujacychProducentow(List<Producer> producenci, List<Towar> produkty)
        {
            var wynik = producenci.ToList();
            foreach (string nazwa in produkty.Select(p => (p.ProducentNazwa ?? "").Trim()).Where(n => n != "").GroupBy(n => n.ToLower()).Select(g => g.First()))
            {
                if (wynik.Any(p => p.Name == nazwa.ToLower()))
                    continue;
                int id = iStoreLib.addProducer(nazwa);
                if (id > 0)
                    wynik.Add(new Producer { Id = id, Name = nazwa.ToLower() });
            }
            return wynik;
        }

        /// <summary>Nazwa w danym języku.</summary>
        private static string Nazwa(TranslationName[] nazwy, string symbolJęzyka)
        {
            var nazwa = (nazwy ?? new TranslationName[0]).FirstOrDefault(a => a.Symbol == symbolJęzyka);
            return nazwa == null ? null : nazwa.Name;
        }

        /// <summary>
        /// Cechy sklepu odpowiadające polom własnym towarów: każde pole z niepustą wartością staje
        /// się cechą o jego nazwie, a jego wartości wartościami tej cechy. Dodaje brakujące cechy i
        /// brakujące wartości istniejących (nazwy w języku domyślnym).
        /// </summary>
        public static void SynchronizujCechy(ref List<Towar> produkty, ref List<Language> języki)
        {
            var pola = produkty.SelectMany(p => p.PolaWlasne).Where(p => !string.IsNullOrEmpty(p.Key) && !string.IsNullOrEmpty(p.Value))
                .GroupBy(p => p.Key, p => p.Value).ToList();
            if (pola.Count == 0)
                return;
            string język = PobierzSymbolDomyślnegoJęzyka(ref języki);
            List<ShopProductProperty> cechy = iStoreLib.getAllProductProperties();
            foreach (var pole in pola)
            {
                var cecha = cechy.FirstOrDefault(c => Nazwa(c.Names, język) == pole.Key);
                var wartości = pole.Distinct().ToList();
                if (cecha != null && wartości.All(w => cecha.Values.Any(v => Nazwa(v.Names, język) == w)))
                    continue;
                iStoreLib.addProductProperties(pole.Key, wartości, ref języki, cecha);
            }
        }

        /// <summary>Symbol języka domyślnego sklepu, a bez niego pierwszego z języków.</summary>
        public static string PobierzSymbolDomyślnegoJęzyka(ref List<Language> języki)
        {
            var domyślny = języki.FirstOrDefault(a => a.Default) ?? języki.First();
            return domyślny.Symbol;
        }

        /// <summary>ID cech sklepu nazwanych (w języku) jak pola własne towaru; pola bez cechy pomija.</summary>
        public static List<int> ZnajdźCechyDlaProduktu(string symbolJęzyka, Towar produkt, ref List<ShopProductProperty> cechy)
        {
            var wynik = new List<int>();
            foreach (var pole in produkt.PolaWlasne)
            {
                var cecha = cechy.FirstOrDefault(c => Nazwa(c.Names, symbolJęzyka) == pole.Key);
                if (cecha != null && cecha.Id.HasValue && !wynik.Contains(cecha.Id.Value))
                    wynik.Add(cecha.Id.Value);
            }
            return wynik;
        }

        /// <summary>
        /// ID wartości cech (spośród cech o podanych ID) równych wartościom pól własnych towaru;
        /// wartości, których cecha nie zna, pomija.
        /// </summary>
        public static List<int> ZnajdźWartościCechyDlaProduktu(string symbolJęzyka, Towar produkt, ref List<ShopProductProperty> cechy, List<int> idCech)
        {
            var wynik = new List<int>();
            foreach (var pole in produkt.PolaWlasne)
            {
                var cecha = cechy.FirstOrDefault(c => c.Id.HasValue && idCech.Contains(c.Id.Value) && Nazwa(c.Names, symbolJęzyka) == pole.Key);
                var wartość = cecha == null ? null : cecha.Values.FirstOrDefault(v => Nazwa(v.Names, symbolJęzyka) == pole.Value);
                if (wartość != null && wartość.Id.HasValue)
                    wynik.Add(wartość.Id.Value);
            }
            return wynik;
        }

        /// <summary>Plik profilu z listą zdjęć wysłanych już na sklep.</summary>
        private static string PlikZdjec
        {
            get { return Konfiguracja.KatalogWybranegoProfilu + "iStoreZdjecia.xml"; }
        }

        /// <summary>Zdjęcia wysłane już na sklep, zapamiętane w profilu; pusta lista, gdy nie było żadnego.</summary>
        public static List<ZdjecieTowaru> ListaIDZdjecNaSklepie()
        {
            if (!File.Exists(PlikZdjec))
                return new List<ZdjecieTowaru>();
            return XDocument.Load(PlikZdjec).Root.Elements("zdjecie").Select(a => new ZdjecieTowaru
            {
                IDZdjecia = (int)a.Attribute("id"),
                IDTowaru = (int)a.Attribute("towar"),
                NazwaPliku = (string)a.Attribute("plik"),
            }).ToList();
        }

        /// <summary>Dopisuje wysłane zdjęcie do listy, zapisuje ją w profilu i zwraca.</summary>
        public static List<ZdjecieTowaru> DodajIDZdjecia(int idZdjecia, int idTowaru, string nazwaPliku, List<ZdjecieTowaru> lista)
        {
            var wynik = lista.ToList();
            wynik.Add(new ZdjecieTowaru { IDZdjecia = idZdjecia, IDTowaru = idTowaru, NazwaPliku = nazwaPliku });
            new XDocument(new XElement("zdjecia", wynik.Select(z => new XElement("zdjecie",
                new XAttribute("id", z.IDZdjecia), new XAttribute("towar", z.IDTowaru), new XAttribute("plik", z.NazwaPliku))))).Save(PlikZdjec);
            return wynik;
        }

        /// <summary>
        /// Opis długi (HTML) bez skryptów, stylów i komentarzy; pozostałe znaczniki formatowania zostają.
        /// </summary>
        public static string StripHTMLDługi(string html)
        {
            return Regex.Replace(html ?? "", @"<(script|style)\b.*?</\1\s*>|<!--.*?-->", "", RegexOptions.Singleline | RegexOptions.IgnoreCase).Trim();
        }

        public static class HtmlRemoval
        {
            private static readonly Regex znaczniki = new Regex("<[^>]*>", RegexOptions.Compiled);

            /// <summary>Tekst bez znaczników HTML ("&lt;b&gt;x&lt;/b&gt;" → "x").</summary>
            public static string StripTagsRegexCompiled(string source)
            {
                return znaczniki.Replace(source ?? "", string.Empty);
            }
        }
    }
}
