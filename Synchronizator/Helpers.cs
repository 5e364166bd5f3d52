using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace SynchronizatorECommerce2Ksiegowy
{
    public static class Helpers
    {
        /// <summary>
        /// Makes a number written with either ',' or '.' as its decimal mark readable in the
        /// current culture.
        /// </summary>
        public static string ParserPrzecinekKropka(string liczba)
        {
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            return liczba.Trim().Replace(",", separator).Replace(".", separator);
        }

        /// <summary>
        /// Text for the inside of a CDATA section: a "]]>" in it is split across two sections.
        /// </summary>
        public static string TekstDoCDATA(string tekst)
        {
            return (tekst ?? "").Replace("]]>", "]]]]><![CDATA[>");
        }

        /// <summary>
        /// Deletes from the profile folder the packages (towary*.csv) of sends older than a week.
        /// </summary>
        public static void SkasujStarePliki()
        {
            foreach (string plik in Directory.GetFiles(Konfiguracja.KatalogWybranegoProfilu, "towary*.csv"))
                if (File.GetLastWriteTime(plik) < DateTime.Now.AddDays(-7))
                    File.Delete(plik);
        }

        /// <summary>
        /// Uploads a package to the shop's FTP address for a small (or large) package, then calls
        /// the shop's import address over HTTP, where it has one.
        /// </summary>
        public static void WyślijPlikXMLNaSklepIZaimportujGo(string nazwaPliku, bool malaPaczka)
        {
            ISklep sklep = Program.ProviderSklepowy;
            Log.Tip("Wysyłanie pliku " + nazwaPliku + " na serwer sklepu", true);
            FTP.UploadFTP(nazwaPliku, malaPaczka ? sklep.AdresFTPWrzuceniaMalejPaczki() : sklep.AdresFTPWrzuceniaDuzejPaczki(), false);
            string adres = malaPaczka ? sklep.AdresWywolaniaMalejPaczki() : sklep.AdresWywolaniaDuzejPaczki();
            if (!string.IsNullOrEmpty(adres))
            {
                Log.Tip("Wywołanie importu na sklepie: " + adres, true);
                Wywolania.PobierzXMLZeStrony(adres);
            }
            Log.Tip("Plik wysłany.", true);
        }

        /// <summary>Writes the full product file (towary.xml) from the given products.</summary>
        public static void ZapiszTowary(List<Towar> towary, string nazwaPliku)
        {
            using (StreamWriter plik = new StreamWriter(nazwaPliku))
            {
                plik.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<produkty>");
                foreach (Towar towar in towary)
                    plik.WriteLine(string.Format(@"    <produkt>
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
    </produkt>", towar.ID, towar.Symbol, towar.NazwaTowaru, towar.NazwaGrupy, towar.StanDostepnyTowaru, towar.CenaNetto.ToString("F2"), towar.CenaBrutto.ToString("F2"), towar.StawkaVAT.ToString("F2"),
                        towar.Opis, towar.Masa != null ? towar.Masa.ToString() : "", towar.JednostkaMiary, towar.Rodzina, towar.ProducentNazwa ?? "", towar.ProducentWWW ?? "", towar.ProducentID != null ? towar.ProducentID.ToString() : "",
                        towar.PolaWłasneXML(), towar.PodstawowyKodKreskowy, towar.ProducentID != null ? towar.ProducentID.ToString() : "", towar.ZdjeciaXML(), towar.DodatkowyOpisXML(), CenaPromocyjnaXML(towar),
                        towar.HttpZdjęcia != null ? towar.ZdjeciaHttpXML() : "", towar.Provider ?? Konfiguracja.Prowajder));
                plik.WriteLine("</produkty>");
            }
        }

        /// <summary>Writes the small product file (towaryMaly.xml): stock, prices and names.</summary>
        public static void ZapiszTowaryMaly(List<Towar> towary, string nazwaPliku)
        {
            using (StreamWriter plik = new StreamWriter(nazwaPliku))
            {
                plik.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<produkty>");
                foreach (Towar towar in towary)
                    plik.WriteLine(string.Format("\t<produkt>\n\t\t<id>{0}</id>\n\t\t<indeks><![CDATA[{1}]]></indeks>\n\t\t<ilosc>{2}</ilosc>\n\t\t<cena_netto>{3}</cena_netto>\n\t\t<cena_brutto>{4}</cena_brutto>\n\t\t{6}\n\t\t<nazwa><![CDATA[{5}]]></nazwa>\n\t<provider>{7}</provider>\n\t{8}</produkt>",
                        towar.ID, towar.Symbol, towar.StanDostepnyTowaru, towar.CenaNetto.ToString("F2"), towar.CenaBrutto.ToString("F2"), towar.NazwaTowaru, towar.DodatkowyOpisXML(), towar.Provider ?? Konfiguracja.Prowajder, CenaPromocyjnaXML(towar)));
                plik.WriteLine("</produkty>");
            }
        }

        /// <summary>The promotional prices, where the product has them.</summary>
        private static string CenaPromocyjnaXML(Towar towar)
        {
            if (towar.CenaPromocyjnaBrutto <= 0) return "";
            return string.Format("<cena2_netto>{0}</cena2_netto><cena2_brutto>{1}</cena2_brutto>", towar.CenaPromocyjnaNetto.ToString("F2"), towar.CenaPromocyjnaBrutto.ToString("F2"));
        }

        /// <summary>The products of the profile's full product file.</summary>
        public static List<Towar> ListaTowarowXML()
        {
            return ListaTowarowXML(File.ReadAllText(Konfiguracja.KatalogWybranegoProfilu + "towary.xml"));
        }

        /// <summary>The products of the profile's small product file.</summary>
        public static List<Towar> ListaTowarowMałyXML()
        {
            return ListaTowarowXML(File.ReadAllText(Konfiguracja.KatalogWybranegoProfilu + "towaryMaly.xml"));
        }

        /// <summary>Reads products from the text of a full or small product file.</summary>
        public static List<Towar> ListaTowarowXML(string xml)
        {
            var lista = new List<Towar>();
            foreach (XElement p in XElement.Parse(xml).Elements("produkt"))
            {
                XElement producent = p.Element("producent");
                lista.Add(new Towar
                {
                    ID = (int)Liczba(Tekst(p, "id")),
                    Symbol = Tekst(p, "indeks"),
                    NazwaTowaru = Tekst(p, "nazwa"),
                    NazwaGrupy = Tekst(p, "kategoria"),
                    StanDostepnyTowaru = Liczba(Tekst(p, "ilosc")),
                    CenaNetto = Liczba(Tekst(p, "cena_netto")),
                    CenaBrutto = Liczba(Tekst(p, "cena_brutto")),
                    CenaPromocyjnaNetto = Liczba(Tekst(p, "cena2_netto")),
                    CenaPromocyjnaBrutto = Liczba(Tekst(p, "cena2_brutto")),
                    StawkaVAT = Liczba(Tekst(p, "stawka_vat")),
                    Opis = Tekst(p, "opis"),
                    Masa = Tekst(p, "waga") == "" ? (decimal?)null : Liczba(Tekst(p, "waga")),
                    JednostkaMiary = Tekst(p, "jednostka"),
                    Rodzina = Tekst(p, "rodzina"),
                    ProducentID = producent == null || Tekst(producent, "id") == "" ? (int?)null : (int)Liczba(Tekst(producent, "id")),
                    ProducentNazwa = producent == null ? "" : Tekst(producent, "nazwa"),
                    ProducentWWW = producent == null ? "" : Tekst(producent, "link_www"),
                    PodstawowyKodKreskowy = Tekst(p, "kod_kreskowy"),
                    Provider = Tekst(p, "provider"),
                    PolaWlasne = p.Elements("pola_wlasne").Elements("pole").Select(a => new KeyValuePair<string, string>(Tekst(a, "nazwa"), Tekst(a, "wartosc"))).ToList(),
                    DodatkoweOpisy = p.Elements("dodatkowy_opis").ToDictionary(a => (string)a.Attribute("nazwa"), a => a.Value),
                    Zdjęcia = p.Elements("zdjecia").Elements("zdjecie").Select(a => a.Value.Trim()).ToList(),
                    HttpZdjęcia = p.Elements("zdjeciaHttp").Elements("zdjecie").ToDictionary(a => (string)a.Attribute("nazwa"), a => a.Value.Trim()),
                });
            }
            return lista;
        }

        private static string Tekst(XElement element, string nazwa)
        {
            XElement e = element.Element(nazwa);
            return e == null ? "" : e.Value.Trim();
        }

        private static decimal Liczba(string tekst)
        {
            return tekst == "" ? 0 : decimal.Parse(ParserPrzecinekKropka(tekst), NumberStyles.Any, CultureInfo.CurrentCulture);
        }

        /// <summary>The MD5 of the text's UTF-8 bytes, as lower-case hex.</summary>
        public static string GenerujMD5(string tekst)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(tekst ?? "")).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// The product's pictures from the provider's picture folder (files named as the code, or
        /// the code and the delimiter, e.g. "AB_12_1.jpg" for "AB/12"): each one the shop's list
        /// lacks is sent to the shop's file address, where it has one. Gives a &lt;zdjecie&gt; per
        /// picture.
        /// </summary>
        public static string EksportPlikowDlaTowaru(string kod, List<string> zdjeciaNaSerwerze)
        {
            Towar towar = new Towar();
            string adres = Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow();
            foreach (string plik in PlikiTowaru(Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami, kod))
            {
                string nazwa = Path.GetFileName(plik);
                if (!string.IsNullOrEmpty(adres) && (zdjeciaNaSerwerze == null || !zdjeciaNaSerwerze.Contains(nazwa)))
                    FTP.UploadFTP(plik, adres + nazwa, false);
                towar.Zdjęcia.Add(nazwa);
            }
            return towar.ZdjeciaXML();
        }

        /// <summary>The text of the product's description files (.txt, .htm, .html) in the provider's files folder.</summary>
        public static string EksportOpisówZPlikowDlaTowaru(string kod)
        {
            var opisy = PlikiTowaru(Konfiguracja.SciezkaNaDyskuDoKataloguZPlikami, kod)
                .Where(p => new[] { ".txt", ".htm", ".html" }.Contains(Path.GetExtension(p).ToLowerInvariant()));
            return string.Join(Environment.NewLine, opisy.Select(p => File.ReadAllText(p)));
        }

        /// <summary>A NIP of ten digits in the layout 123-456-78-90 (other characters dropped); else its digits.</summary>
        public static string formatNip(string nip)
        {
            string cyfry = new string(nip.Where(char.IsDigit).ToArray());
            if (cyfry.Length != 10)
                return cyfry;
            return cyfry.Substring(0, 3) + "-" + cyfry.Substring(3, 3) + "-" + cyfry.Substring(6, 2) + "-" + cyfry.Substring(8, 2);
        }

        /// <summary>
        /// The order's payment name (platnosc_nazwa), or the provider's name for it where setting
        /// MapowaniePlatnosci gives one.
        /// </summary>
        public static string PobierzPlatnoscDoZamowienia(XElement o)
        {
            string platnosc = ((string)o.Element("platnosc_nazwa") ?? "").Trim();
            foreach (string para in Konfiguracja.MapowaniePlatnosci.Split(';'))
            {
                string[] nazwy = para.Split('=');
                if (nazwy.Length == 2 && nazwy[0].Trim() == platnosc)
                    return nazwy[1].Trim();
            }
            return platnosc;
        }

        /// <summary>The order's notes (uwagi), for the document's description.</summary>
        public static string ParserUwagDoZamowienia(XElement o)
        {
            return ((string)o.Element("uwagi") ?? "").Trim();
        }

        private static IEnumerable<string> PlikiTowaru(string katalog, string kod)
        {
            if (string.IsNullOrEmpty(katalog) || !Directory.Exists(katalog))
                return new string[0];
            string del = Konfiguracja.DelimiterWNazwachZdjec ?? "_";
            string nazwa = new[] { "/", "\\", ":", "*", "?", "|", "<", ">" }.Aggregate(kod, (n, znak) => n.Replace(znak, del));
            return Directory.GetFiles(katalog).OrderBy(p => p)
                .Where(p => Path.GetFileNameWithoutExtension(p) == nazwa || Path.GetFileName(p).StartsWith(nazwa + del));
        }

        private static string katalogListyPlikow;
        private static DateTime zmianaListyPlikow;
        private static List<string> listaPlikow = new List<string>();

        /// <summary>
        /// The files of the provider's photo folder (setting SciezkaNaDyskuDoKataloguZeZdjeciami)
        /// and its subfolders, read again when the folder changes; empty when it is not set or missing.
        /// </summary>
        public static List<string> ListaPlikow
        {
            get
            {
                string katalog = Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami;
                if (string.IsNullOrEmpty(katalog) || !Directory.Exists(katalog))
                    return new List<string>();
                if (katalog != katalogListyPlikow || Directory.GetLastWriteTime(katalog) != zmianaListyPlikow)
                {
                    katalogListyPlikow = katalog;
                    zmianaListyPlikow = Directory.GetLastWriteTime(katalog);
                    listaPlikow = Directory.GetFiles(katalog, "*", SearchOption.AllDirectories).ToList();
                }
                return listaPlikow;
            }
        }

        /// <summary>
        /// Shows or hides the controls inside rodzic as kontrolka is shown or hidden; a settings
        /// combo with BlockVisibility set keeps its own visibility.
        /// </summary>
        public static void ZmienWidzialnoscKontrolek(System.Windows.Forms.Control kontrolka, System.Windows.Forms.Control rodzic)
        {
            foreach (System.Windows.Forms.Control dziecko in rodzic.Controls)
            {
                if ((dziecko is Solex.CustomComboBox && ((Solex.CustomComboBox)dziecko).BlockVisibility)
                    || (dziecko is Solex.CustomCheckBoxComboBox && ((Solex.CustomCheckBoxComboBox)dziecko).BlockVisibility))
                    continue;
                dziecko.Visible = kontrolka.Visible;
            }
        }

        /// <summary>
        /// The address with "http://" in front where it names no scheme, ending with '/' when
        /// ukosnikNaKoncu is set and without it otherwise.
        /// </summary>
        public static string PoprawAdresLinka(string adres, bool ukosnikNaKoncu)
        {
            adres = adres.Trim();
            if (!adres.Contains("://")) adres = "http://" + adres;
            return adres.TrimEnd('/') + (ukosnikNaKoncu ? "/" : "");
        }

        /// <summary>
        /// Downloads the file at the address into the folder (made where missing), under the last
        /// part of the address's path, and returns that file name.
        /// </summary>
        public static string PobierzIZapiszPlikZSerwera(string adres, string katalog)
        {
            string nazwa = Path.GetFileName(Uri.UnescapeDataString(new Uri(adres).AbsolutePath));
            Directory.CreateDirectory(katalog);
            using (WebClient klient = new WebClient())
                klient.DownloadFile(adres, katalog + nazwa);
            return nazwa;
        }

        /// <summary>The text without its HTML tags and comments, with the HTML entities decoded.</summary>
        public static string WyczyscTekstZeSmieciHTML(string tekst)
        {
            return HttpUtility.HtmlDecode(Regex.Replace(tekst, "<!--.*?-->|<[^>]*>", "", RegexOptions.Singleline)).Trim();
        }
    }
}
