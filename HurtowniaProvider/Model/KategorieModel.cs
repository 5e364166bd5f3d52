using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SynchronizatorECommerce2Ksiegowy;
using SynchronizatorECommerce2Ksiegowy.ModelDanych;

namespace HurtowniaProvider.Model
{
    /// <summary>
    /// The profile's mapping of a wholesaler's categories to the shop's and of its producers, and
    /// the price rule of a category. The mapping is kept in the profile folder as UTF-8 text, one
    /// entry a line, columns separated by ';': NAME_kategorie.csv "wholesaler's category;shop's
    /// category;price level" and NAME_producenci.csv "producer;1" (1: not exported).
    /// </summary>
    public static class KategorieModel
    {
        /// <summary>Keyed by the category path as the providers build it ("Dom / Kuchnia").</summary>
        public static Dictionary<string, KategoriaHurtowni> ListaKategorii = new Dictionary<string, KategoriaHurtowni>();
        public static Dictionary<string, ProducentHurtowni> ListaProducentów = new Dictionary<string, ProducentHurtowni>();

        /// <summary>
        /// Reads NAME_kategorie.csv (none: no category mapped). A path is keyed as the providers
        /// build it: split on '/' (on '\' where it has no '/'), its parts trimmed and joined with
        /// " / " (" \ ").
        /// </summary>
        public static void OdczytajKategorie(string nazwa)
        {
            ListaKategorii = new Dictionary<string, KategoriaHurtowni>();
            foreach (string[] kolumny in Wiersze(nazwa + "_kategorie.csv"))
            {
                string sciezka = kolumny[0].TrimEnd('>').Trim();
                char kreska = sciezka.Contains("/") ? '/' : '\\';
                sciezka = string.Join(" " + kreska + " ", sciezka.Split(new[] { kreska }, StringSplitOptions.RemoveEmptyEntries).Select(k => k.Trim()));
                ListaKategorii[sciezka] = new KategoriaHurtowni
                {
                    KategoriaSklepu = Kolumna(kolumny, 1),
                    PrzeliczanieCen = new PrzeliczanieCen { PoziomCeny = Kolumna(kolumny, 2) }
                };
            }
        }

        /// <summary>Reads NAME_producenci.csv (none: every producer exported).</summary>
        public static void OdczytajProducentów(string nazwa)
        {
            ListaProducentów = new Dictionary<string, ProducentHurtowni>();
            foreach (string[] kolumny in Wiersze(nazwa + "_producenci.csv"))
                ListaProducentów[kolumny[0].Trim()] = new ProducentHurtowni { NieEksportuj = Kolumna(kolumny, 1) == "1" };
        }

        /// <summary>
        /// The price of a product in a category: the base, client or retail price as the price
        /// level names it ("bazowa", "klienta", "detaliczna"; none: the base price), changed by the
        /// percent that follows it ("klienta+20", "detaliczna-5", "+10"), rounded to 0.01. A client
        /// or retail price of 0 (none in the feed) gives way to the base price.
        /// </summary>
        public static decimal ObliczNowąCenę(string kategoria, string producent, decimal cenaBazowa, decimal cenaKlienta, decimal cenaDetaliczna, string poziomCeny)
        {
            Match poziom = Regex.Match(poziomCeny ?? "", @"^\s*(bazowa|klienta|detaliczna)?\s*([+-]\s*\d+(?:[.,]\d+)?)?\s*%?\s*$", RegexOptions.IgnoreCase);
            if (!poziom.Success)
                throw new FormatException(string.Format("Nieznany poziom ceny \"{0}\" kategorii {1}", poziomCeny, kategoria));
            string cena = poziom.Groups[1].Value.ToLowerInvariant();
            decimal procent = poziom.Groups[2].Success ? decimal.Parse(poziom.Groups[2].Value.Replace(" ", "").Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture) : 0;
            decimal wybrana = cena == "klienta" ? cenaKlienta : cena == "detaliczna" ? cenaDetaliczna : cenaBazowa;
            return Math.Round((wybrana == 0 ? cenaBazowa : wybrana) * (100 + procent) / 100, 2);
        }

        /// <summary>
        /// The price in one more category of a product with several: the new price replaces the
        /// price found so far (0: none yet) when it is higher, or lower where setting
        /// SzukajNajwyższejCenyPrzyWieluKategoriach is off; else the price found so far stays.
        /// </summary>
        public static decimal ObliczNowąCenę(string kategoria, string producent, decimal cenaBazowa, decimal cenaKlienta, decimal cenaDetaliczna, string poziomCeny, decimal dotychczasowaCena)
        {
            decimal nowaCena = ObliczNowąCenę(kategoria, producent, cenaBazowa, cenaKlienta, cenaDetaliczna, poziomCeny);
            if (dotychczasowaCena == 0) return nowaCena;
            return Konfiguracja.SzukajNajwyższejCenyPrzyWieluKategoriach ? Math.Max(nowaCena, dotychczasowaCena) : Math.Min(nowaCena, dotychczasowaCena);
        }

        private static IEnumerable<string[]> Wiersze(string plik)
        {
            plik = Konfiguracja.KatalogWybranegoProfilu + plik;
            if (!File.Exists(plik)) return new string[0][];
            return File.ReadAllLines(plik).Where(w => w.Trim() != "").Select(w => w.Split(';'));
        }

        private static string Kolumna(string[] kolumny, int numer)
        {
            return kolumny.Length > numer ? kolumny[numer].Trim() : "";
        }
    }
}
