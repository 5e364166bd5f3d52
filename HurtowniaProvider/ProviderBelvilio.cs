/*
 * Turns the wholesaler's product XML feed into the program's own product XML file, either in full
 * form with categories, photos and custom fields or in a short form with stock and prices. Both
 * paths download the whole feed with the accounting-system server settings, load the category and
 * producer mappings into KategorieModel, then build one Towar per produkt element. Each
 * ';'-separated category path is normalized, mapped to a shop category and used to recalculate
 * prices, keeping the highest or lowest result. Products are dropped according to configuration,
 * collected in memory and only then written out as hand-formatted XML. The full path also
 * downloads each photo and, when the shop does not import photos itself, uploads it by FTP unless
 * the shop's photo list already names it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SynchronizatorECommerce2Ksiegowy;
using System.Xml.Linq;
using System.IO.Compression;
using SynchronizatorECommerce2Ksiegowy.ModelDanych;
using HurtowniaProvider.Model;

namespace HurtowniaProvider
{
    /// <summary>
    /// Wholesaler provider behind IProviderHurtowni. Both save methods depend on the static
    /// KategorieModel lists being loaded first, and GetXML and GetContents do no work here.
    /// </summary>
    public class ProviderBelvilio : IProviderHurtowni
    {
        /// <summary>
        /// File names of photos already on the shop, replaced by the shop provider's list at the
        /// start of SaveFullXML when that run needs it. It is static, so a list from an earlier run
        /// stays until it is reassigned.
        /// </summary>
        static List<string> FTPzdjecia = null;

        /// <summary>
        /// Metoda służąca do pobrania i zapisania całego pliku xml z towarami z hurtowni
        /// </summary>
        /// <param name="nazwaPliku">nazwa pliku xml w którym są zapisani towary</param>
        public void SaveFullXML(string nazwaPliku)
        {
            Log.Tip("Pobieranie pliku xml z towarami");
            // The address is the configured server followed by "xml_interface". The whole response
            // is held as one string before it is parsed.
            string xmlString = Wywolania.PobierzXMLZeStrony(string.Format("{0}xml_interface",
                Konfiguracja.SerwerBazyDdanychSystemuKsiegowego), 
                Konfiguracja.LoginDoBazyDanychSystemuKsiegowego,
                Konfiguracja.HasloDoBazyDanychSystemuKsiegowego, 2);
            
            XElement xmlElement = XElement.Parse(xmlString);

            // Descendants finds produkt elements at any depth, so the exact nesting of the feed
            // does not matter.
            List<XElement> produkty = xmlElement.Descendants("produkt").ToList();

            List<Towar> towary = new List<Towar>(produkty.Count);

            Log.Tip(string.Format("Pobrano {0} produktów z hurtowni", produkty.Count));

            // Fills KategorieModel.ListaKategorii and ListaProducentów, which the loop reads. This
            // must run before any product is processed.
            KategorieModel.OdczytajKategorie("hurtownia");
            KategorieModel.OdczytajProducentów("hurtownia");

            int ID = 1;
            Log.StatusMax(produkty.Count);
            int progressBarCount = 0;

            // The shop's photo list is fetched when one of these settings is enabled, or when the
            // shop does not import photos itself and the FTP check further down needs it.
            if (Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep || !String.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami) || !String.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZPlikami) || !Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
            {
                FTPzdjecia = new List<string>();
                FTPzdjecia = Program.ProviderSklepowy.PobierzListeZdjec();
            }
            // Pętla przygotowująca towary do wysłania na sklep
            int nieprzetworzoneTowary = 0;
            Log.Tip("Przetwarzanie towarów");
            foreach (XElement item in produkty)
            {
                Towar towar = new Towar();
                towar.Symbol = item.Element("nr_kat").Value.Trim();

                towar.NazwaTowaru = item.Element("symbol").Value.Trim();

                // The text goes through Helpers.ParserPrzecinekKropka before Convert.ToDecimal,
                // which parses with the current culture.
                towar.StanDostepnyTowaru = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(item.Element("na_stanie").Value));

                towar.CenaNetto = Convert.ToDecimal(
                    Helpers.ParserPrzecinekKropka(item.Element("cena").Value)); // test konwersji z , na . dla decimala
                // Gross is net times 1.22, rounded to two places with Decimal.Round's default
                // to-even rule, for example 10.00 → 12.20 and 9.99 → 12.1878 → 12.19.
                towar.CenaBrutto = Decimal.Round(towar.CenaNetto * 1.22m, 2);
                towar.ID = ID++;

                // The full path does not read a producer from the feed. SaveMiniXML takes it from
                // the producent element.
                towar.ProducentNazwa = "";

                towar.PodstawowyKodKreskowy = item.Element("nr_kat").Value;

                // Pominięcie towaru jeżeli jest na liście producentów do pominięcia
                if (KategorieModel.ListaProducentów.ContainsKey(towar.ProducentNazwa) && KategorieModel.ListaProducentów[towar.ProducentNazwa].NieEksportuj)
                {
                    // A skipped product still moves the progress bar so the bar can reach its
                    // maximum.
                    Log.StatusPerformStep(++progressBarCount);
                    continue;
                }
                // Przypisanie kategorii
                string[] linieKategorii = item.Descendants("kategoria").First().Value.Split(';');

                bool szukajNajwyższejCenyPrzyWieluKategoriach = Konfiguracja.SzukajNajwyższejCenyPrzyWieluKategoriach;
                towar.NazwaGrupy = "";

                // The feed prices are kept apart so each category's recalculation starts from them
                // and not from a price that an earlier category already changed.
                decimal cenaBrutto = towar.CenaBrutto;
                decimal cenaNetto = towar.CenaNetto;

                foreach (string kategoria in linieKategorii)
                {
                    // Normalizes one path. Trailing '>' characters are cut, '/' is the separator
                    // if present and otherwise '\', empty parts are dropped and the parts are
                    // rejoined with spaces around the separator, for example "Rings/Gold>" →
                    // "Rings / Gold".
                    string kategoriaStripped = kategoria.TrimEnd('>').Trim();
                    char separator = kategoriaStripped.Contains("/") ? '/' : '\\'; // separator części ścieżki: '/' albo '\'
                    string kategoriaNormalized = "";
                    foreach (string s in kategoriaStripped.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries)) // części ścieżki kategorii
                    {
                        kategoriaNormalized = kategoriaNormalized + ((!string.IsNullOrEmpty(kategoriaNormalized)) ? (" " + separator + " ") : "") + s.Trim();
                    }

                    // Pominięcie towaru jeżeli ma dostać kategorię z łączonej listy kategorii do przeliczenia, 
                    // a nie ma jej na tej liście
                    if (Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie
                        && (KategorieModel.ListaKategorii.ContainsKey(kategoriaNormalized) &&
                        (string.IsNullOrEmpty(KategorieModel.ListaKategorii[kategoriaNormalized].KategoriaSklepu))
                            || !KategorieModel.ListaKategorii.ContainsKey(kategoriaNormalized)))
                    {
                        continue;
                    }

                    // Wyliczanie ceny i ostatecznej listy kategoria dla towaru
                    if (KategorieModel.ListaKategorii.ContainsKey(kategoriaNormalized))
                    {
                        // The group name gets the mapped shop category, or the normalized path if
                        // the mapping leaves it empty, followed by ';'.
                        towar.NazwaGrupy += (string.IsNullOrEmpty(KategorieModel.ListaKategorii[kategoriaNormalized].KategoriaSklepu) ? kategoriaNormalized : KategorieModel.ListaKategorii[kategoriaNormalized].KategoriaSklepu) +
                            ";";
                        // The feed price is passed three times together with the category's price
                        // level, and an empty producer name is given because none is read in this
                        // method.
                        decimal nowaCenaBrutto = KategorieModel.
                            ObliczNowąCenę(kategoriaNormalized, "", cenaBrutto, cenaBrutto, cenaBrutto, KategorieModel.ListaKategorii[kategoriaNormalized].PrzeliczanieCen.PoziomCeny);
                        decimal nowaCenaNetto = KategorieModel.
                            ObliczNowąCenę(kategoriaNormalized, "", cenaNetto, cenaNetto, cenaNetto, KategorieModel.ListaKategorii[kategoriaNormalized].PrzeliczanieCen.PoziomCeny);
                        // The recalculated prices are compared with the current ones, which start
                        // at the feed values. With feed gross 100 and categories giving 110 and
                        // 95, the highest mode ends at 110 and the lowest mode at 95. Net and
                        // gross are picked separately, so they can come from different categories.
                        if (szukajNajwyższejCenyPrzyWieluKategoriach)
                        {
                            if (nowaCenaBrutto > towar.CenaBrutto)
                                towar.CenaBrutto = nowaCenaBrutto;
                            if (nowaCenaNetto > towar.CenaNetto)
                                towar.CenaNetto = nowaCenaNetto;

                        }
                        else
                        {
                            if (nowaCenaBrutto < towar.CenaBrutto)
                                towar.CenaBrutto = nowaCenaBrutto;
                            if (nowaCenaNetto < towar.CenaNetto)
                                towar.CenaNetto = nowaCenaNetto;
                        }
                    }
                    else
                        towar.NazwaGrupy += kategoriaNormalized + ";";
                }
                // Usuwanie pustej ostatniej kategorii
                towar.NazwaGrupy = towar.NazwaGrupy.Replace("\n", "").TrimEnd(';');

                // A product whose paths were all skipped is dropped when the skip setting is on.
                if (string.IsNullOrEmpty(towar.NazwaGrupy) && Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie)
                {
                    if (nieprzetworzoneTowary % 50 == 0)
                        Log.StatusPerformStep(++progressBarCount);
                    continue;
                }

                // Dodawanie zdjęć w location
                List<string> zdjęcia = new List<string>(1);
                // One photo URL per product is taken from zdjecie_link. A missing element throws
                // here and ends the run.
                zdjęcia.Add(item.Element("zdjecie_link").Value);
                towar.Zdjęcia = new List<string>(zdjęcia.Count());
                towar.HttpZdjęcia = new Dictionary<string, string>(1);
                // The path is built by concatenation, so KatalogWybranegoProfilu needs a trailing
                // separator for the files to land in the hurtownia_zdjecia folder.
                string sciezka = Konfiguracja.KatalogWybranegoProfilu + @"hurtownia_zdjecia\";
                foreach (string zdjecie in zdjęcia)
                {
                    string plik = "";
                    try
                    {
                        // The returned local file name becomes the key in HttpZdjęcia, mapped to
                        // its source URL. If the download fails, the error is logged and the photo
                        // is left out.
                        plik = Helpers.PobierzIZapiszPlikZSerwera(zdjecie, sciezka);
                        towar.HttpZdjęcia.Add(plik, zdjecie);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(String.Format("Nie udało się pobrać zdjęcia {0} dla towaru {1}", zdjecie, towar.Symbol), ex);
                        continue;
                    }

                    if (!Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
                    {
                        try
                        {
                            // A file already listed on the shop is not sent again. If the upload
                            // fails, the photo is left out of Zdjęcia, but its HttpZdjęcia entry
                            // stays.
                            if (!FTPzdjecia.Contains(plik))
                                FTP.UploadFTP(sciezka + plik, Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow() + plik, false);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(String.Format("Nie udało się wysłać zdjęcia dla {0} z powodu błędu: {1}", towar.Symbol, ex.Message), ex);
                            continue;
                        }
                    }
                    // Zdjęcia lists only photos that were downloaded and, where needed, uploaded.
                    // This is the list that the no-photo filter below checks.
                    towar.Zdjęcia.Add(plik);
                }

                // With NieWysylajTowarowBezZdjec on, a product whose one photo failed is dropped
                // here.
                if (Konfiguracja.NieWysylajTowarowBezZdjec && towar.Zdjęcia.Count() == 0)
                {
                    // Pominięcie towaru przy braku zdjęć
                    Log.StatusPerformStep(++progressBarCount);
                    continue;
                }

                // Custom fields keep the order of the try blocks below.
                towar.PolaWlasne = new List<KeyValuePair<string, string>>(10);
                towar.Opis = "";
                towar.DodatkoweOpisy = new Dictionary<string, string>(0);
                string Kolor_złota="";
                string Szlif="";
                string Średnica="";
                string Długość="";
                string Szerokość="";
                string Wysokość="";
                string IlośćDiamentów="";
                string MasaDiamentów="";
                string CzystośćDiamentów="";

                // Each optional attribute has its own try. A missing element makes .Value throw,
                // the catch swallows it and the field is left out, while an empty element is added
                // with an empty value.
                try
                {
                    Kolor_złota = item.Element("kolor_zlota").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Kolor złota", Kolor_złota));  
                }
                catch { }
                try
                {
                    Szlif = item.Element("diamenty_szlif").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Szlif", Szlif));  
                }
                catch { }
                try
                {
                    Średnica = item.Element("srednica").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Średnica", Średnica));  
                }
                catch { }
                try
                {
                    Długość = item.Element("dlugosc").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Długość", Długość));  
                }
                catch { }
                try
                {
                    Szerokość = item.Element("szerokosc").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Szerokość", Szerokość));  
                }
                catch { }
                try
                {
                    Wysokość = item.Element("wysokosc").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Wysokość", Wysokość));  
                }
                catch { }
                try
                {
                    IlośćDiamentów = item.Element("diamenty_ilosc").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Ilość diamentów", IlośćDiamentów));  
                }
                catch { }
                try
                {
                    MasaDiamentów = item.Element("diamenty_masa").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Masa diamentów", MasaDiamentów));  
                }
                catch { }
                try
                {
                    CzystośćDiamentów = item.Element("diamenty_czystosc").Value;
                    towar.PolaWlasne.Add(new KeyValuePair<string, string>("Czystość diamentów", CzystośćDiamentów));  
                }
                catch { }

                // Only products that passed every filter reach the output list.
                towary.Add(towar);
                Log.StatusPerformStep(++progressBarCount);
            }
            Log.StatusReset();
            // Opening the writer by path overwrites any existing file. StreamWriter writes UTF-8
            // by default, which matches the declared header.
            StreamWriter sw = new StreamWriter(nazwaPliku);
            sw.AutoFlush = false;
            sw.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<produkty>");

            Log.Tip("Otwieranie pliku: " + nazwaPliku + " do zapisu");
            Log.StatusMax(towary.Count);
            int progres = 0;
            Log.Tip("Zapisywanie towarów do pliku xml");
            foreach (Towar towar in towary)
            {
                // Placeholders are not in output order. {14} and {17} both take ProducentID, {19}
                // takes the extra descriptions and {20} is always empty. Text fields go inside
                // CDATA so characters like & and < need no escaping, while numbers are formatted
                // with the current culture and prices with two decimals, for example 12.2 →
                // "12.20".
                sw.WriteLine(string.Format(@"    <produkt>
        <id>{0}</id>
        <indeks><![CDATA[{1}]]></indeks>
        <nazwa><![CDATA[{2}]]></nazwa>
        <kategoria><![CDATA[{3}]]></kategoria>
        <ilosc>{4}</ilosc>
        <cena_netto>{5}</cena_netto>
        <cena_brutto>{6}</cena_brutto>
        {20}
        <stawka_vat>{7}</stawka_vat>
        <opis><![CDATA[{8}]]></opis>
        {19}
        <waga>{9}</waga>
        <jednostka>{10}</jednostka>
        <rodzina><![CDATA[{11}]]></rodzina>
        <producent>
            <id><![CDATA[{17}]]></id>
            <nazwa><![CDATA[{12}]]></nazwa>
            <link_www><![CDATA[{13}]]></link_www>
            <indeks_prod>{14}</indeks_prod>
        </producent>
        <pola_wlasne>{15}
        </pola_wlasne>
        <kod_kreskowy>{16}</kod_kreskowy>
        <zdjecia>{18}</zdjecia>
        <zdjeciaHttp>{21}</zdjeciaHttp>
        <provider>{22}</provider>
    </produkt>"
            , towar.ID
            , towar.Symbol
            , towar.NazwaTowaru
            , towar.NazwaGrupy
            , towar.StanDostepnyTowaru
            , towar.CenaNetto.ToString("F2")
            , towar.CenaBrutto.ToString("F2")
            , towar.StawkaVAT.ToString("F2")
            , towar.Opis
            , (!towar.Masa.HasValue ? "" : towar.Masa.Value.ToString())
            , towar.JednostkaMiary
            , towar.Rodzina
            , (towar.ProducentNazwa != null ? towar.ProducentNazwa : "")
            , (towar.ProducentWWW != null ? towar.ProducentWWW : "")
            , (towar.ProducentID.HasValue ? towar.ProducentID.ToString() : "")
            , towar.PolaWłasneXML()
            , towar.PodstawowyKodKreskowy
            , (towar.ProducentID.HasValue ? towar.ProducentID.ToString() : "")
            , towar.ZdjeciaXML()
            , towar.DodatkowyOpisXML()
            , ""
            , (towar.HttpZdjęcia != null ? towar.ZdjeciaHttpXML() : "")
            , Konfiguracja.Prowajder
            ));
                Log.StatusPerformStep(++progres);
            }
            // Close flushes the buffer and releases the file.
            sw.WriteLine(@"</produkty>");
            sw.Close();
            Log.Tip("Zapis pliku z towarami przebiegł pomyślnie");
            Log.StatusReset();
        }

        /// <summary>
        /// Metoda służąca do pobrania i zapisania małego pliku xml z towarami z hurtowni
        /// </summary>
        /// <param name="nazwaPliku">nazwa pliku xml w którym są zapisani towary</param>
        public void SaveMiniXML(string nazwaPliku)
        {
            // This download is the same one used by the full save.
            Log.Tip("Pobieranie pliku xml z towarami");
            string xmlString = Wywolania.PobierzXMLZeStrony(string.Format("{0}xml_interface",
                Konfiguracja.SerwerBazyDdanychSystemuKsiegowego), 
                Konfiguracja.LoginDoBazyDanychSystemuKsiegowego,
                Konfiguracja.HasloDoBazyDanychSystemuKsiegowego, 2);
            
            // In this method the mappings are loaded before parsing, but still before the product
            // loop that reads them.
            KategorieModel.OdczytajKategorie("hurtownia");
            KategorieModel.OdczytajProducentów("hurtownia");

            XElement xmlElement = XElement.Parse(xmlString);
            List<XElement> produkty = xmlElement.Descendants("produkt").ToList();
            
            List<Towar> towary = new List<Towar>(produkty.Count);

            Log.Tip("Przetwarzanie towarów");

            int ID = 1;
            Log.StatusReset();
            Log.StatusMax(produkty.Count);
            
            // Pętla przygotowująca towary do wysłania na sklep
            foreach (XElement item in produkty)
            {
                Towar towar = new Towar();
                // Only symbol, stock, prices, producer and categories are read. Photos and custom
                // fields are not touched.
                towar.Symbol = item.Element("nr_kat").Value.Trim();
                
                towar.StanDostepnyTowaru = Convert.ToDecimal(
                    Helpers.ParserPrzecinekKropka(item.Element("na_stanie").Value));
                towar.CenaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(item.Element("cena").Value));
                // Gross is worked out the same way as in the full save, for example 10.00 → 12.20.
                towar.CenaBrutto = Decimal.Round(towar.CenaNetto * 1.22m, 2);
                
                towar.ID = ID++;
                towar.ProducentNazwa = "";
                towar.PodstawowyKodKreskowy = item.Element("nr_kat").Value;
                
                // Przypisanie kategorii
                bool szukajNajwyższejCenyPrzyWieluKategoriach = Konfiguracja.SzukajNajwyższejCenyPrzyWieluKategoriach;
                towar.NazwaGrupy = "";
                string[] linieKategorii = item.Descendants("kategoria").First().Value.Split(';');
                // Here the producer comes from the feed and is used both in the skip check and in
                // the price recalculation. A missing producent element throws.
                string producent = item.Element("producent").Value;
                towar.ProducentNazwa = producent;

                // Pominięcie towaru jeżeli jest na liście producentów do pominięcia
                if (KategorieModel.ListaProducentów.ContainsKey(towar.ProducentNazwa) && KategorieModel.ListaProducentów[towar.ProducentNazwa].NieEksportuj)
                {
                    // The progress bar is given ID, which was already incremented, instead of a
                    // separate counter.
                    Log.StatusPerformStep(ID);
                    continue;
                }

                decimal cenaBrutto = towar.CenaBrutto;
                decimal cenaNetto = towar.CenaNetto;

                // Uses the same path normalization, skip rule and highest or lowest price choice
                // as the full save.
                foreach (string kategoria in linieKategorii)
                {
                    string kategoriaStripped = kategoria.TrimEnd('>').Trim();
                    char separator = kategoriaStripped.Contains("/") ? '/' : '\\'; // separator części ścieżki: '/' albo '\'
                    string kategoriaNormalized = "";
                    foreach (string s in kategoriaStripped.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries)) // części ścieżki kategorii
                    {
                        kategoriaNormalized = kategoriaNormalized + ((!string.IsNullOrEmpty(kategoriaNormalized)) ? (" " + separator + " ") : "") + s.Trim();
                    }
                    
                    // Pominięcie towaru jeżeli ma dostać kategorię z łączonej listy kategorii do przeliczenia, 
                    // a nie ma jej na tej liście
                    if(Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie
                        && (KategorieModel.ListaKategorii.ContainsKey(kategoriaNormalized) &&
                        (string.IsNullOrEmpty(KategorieModel.ListaKategorii[kategoriaNormalized].KategoriaSklepu))
                            || !KategorieModel.ListaKategorii.ContainsKey(kategoriaNormalized)))
                    {
                        continue;
                    }
                    
                    // Wyliczanie ceny i ostatecznej listy kategoria dla towaru
                    if (KategorieModel.ListaKategorii.ContainsKey(kategoriaNormalized))
                    {
                        towar.NazwaGrupy += (string.IsNullOrEmpty(KategorieModel.ListaKategorii[kategoriaNormalized].KategoriaSklepu) ? kategoriaNormalized : KategorieModel.ListaKategorii[kategoriaNormalized].KategoriaSklepu) +
                            ";";
                        // Unlike the full save, the feed's producer name is passed, so
                        // producer-specific recalculation can apply.
                        decimal nowaCenaBrutto = KategorieModel.
                            ObliczNowąCenę(kategoriaNormalized, producent, cenaBrutto, cenaBrutto, cenaBrutto, KategorieModel.ListaKategorii[kategoriaNormalized].PrzeliczanieCen.PoziomCeny);
                        decimal nowaCenaNetto = KategorieModel.
                            ObliczNowąCenę(kategoriaNormalized, producent, cenaNetto, cenaNetto, cenaNetto, KategorieModel.ListaKategorii[kategoriaNormalized].PrzeliczanieCen.PoziomCeny);
                        
                        if (szukajNajwyższejCenyPrzyWieluKategoriach)
                        {
                            if (nowaCenaBrutto > towar.CenaBrutto)
                                towar.CenaBrutto = nowaCenaBrutto;
                            if (nowaCenaNetto > towar.CenaNetto)
                                towar.CenaNetto = nowaCenaNetto;
                            
                        }
                        else
                        {
                            if (nowaCenaBrutto < towar.CenaBrutto)
                                towar.CenaBrutto = nowaCenaBrutto;
                            if (nowaCenaNetto < towar.CenaNetto)
                                towar.CenaNetto = nowaCenaNetto;
                        }
                    }
                    else
                        towar.NazwaGrupy += kategoriaNormalized + ";";
                }
                // Usuwanie pustej ostatniej kategorii
                towar.NazwaGrupy = towar.NazwaGrupy.Replace("\n", "").TrimEnd(';');
                
                // Usuwanie towaru jeżeli nie otrzymał żadnej kategorii i włączone jest niewysyłanie towarów bez kategorii na sklep.
                if(string.IsNullOrEmpty(towar.NazwaGrupy) && Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie)
                {
                    // A dropped product updates the bar only when ID is a multiple of 50.
                    if (ID % 50 == 0)
                        Log.StatusPerformStep(ID);
                    continue;
                }

                towary.Add(towar);
                Log.StatusPerformStep(ID);
            }

            // The file is overwritten and buffered in the same way as in the full save.
            StreamWriter sw = new StreamWriter(nazwaPliku);
            sw.AutoFlush = false;
            sw.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<produkty>");

            Log.Tip("Zapisywanie towarów");
            Log.StatusReset();
            Log.StatusMax(towary.Count);
            int progres = 0;
            // Each record carries only id, index, quantity, prices, an empty name, the extra
            // description XML and the provider.
            foreach (Towar towar in towary)
            {
                // {8} gets the first of the two trailing empty strings; string.Format ignores the
                // second.
                sw.WriteLine(string.Format(@"	<produkt>
		<id>{0}</id>
		<indeks><![CDATA[{1}]]></indeks>
		<ilosc>{2}</ilosc>
		<cena_netto>{3}</cena_netto>
		<cena_brutto>{4}</cena_brutto>
		{6}
		<nazwa><![CDATA[{5}]]></nazwa>
	<provider>{7}</provider>
	{8}</produkt>"
                , towar.ID
                , towar.Symbol
                , towar.StanDostepnyTowaru
                , towar.CenaNetto.ToString("F2")
                , towar.CenaBrutto.ToString("F2")
                , string.Empty
                , towar.DodatkowyOpisXML()
                , Konfiguracja.Prowajder
                ,""
                , ""
                ));
                // Counts written records for the progress bar.
                Log.StatusPerformStep(++progres);
            }
            sw.WriteLine(@"</produkty>");
            // Close flushes the buffered records to disk.
            sw.Close();
        }

        /// <summary>
        /// Metoda nie używana w tym providerze
        /// </summary>
        public string GetXML(string adres, string login, string haslo)
        {
            // Returns an empty string whatever the arguments are.
            return "";
        }

        /// <summary>
        /// Metoda nie używana w tym providerze
        /// </summary>
        /// <param name="oferta">Adres strony z ofertą</param>
        /// <param name="listaKategorii">Lista kategorii dostępnych na stronie oferty</param>
        /// <param name="listaProducentów">Lista producentów</param>
        public void GetContents(string oferta, ref List<string> listaKategorii, ref List<string> listaProducentów)
        {
        }
    }
}
