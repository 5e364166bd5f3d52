/*
 * Reads products, groups, prices, stock and attributes from the accounting database through one
 * shared LINQ to SQL context, and writes them out as XML product files for the shop.
 * OptimaConnectionString builds a connection string from Konfiguracja on first use, and DBContext
 * creates the shared context from it when none exists. KilldbContext and DBRefresh drop that
 * context, so the next access builds a new one. GetTowary runs one raw SQL query and merges rows
 * of the same product into one object with a dictionary of categories, using
 * PobierzKategorieNazwyWgKodu to turn group paths into names. StartExportMaly and StartExportDuzy
 * both start from GetTowary; the large export also adds attributes, pictures, producers and
 * description files for each product.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Xml.Linq;
using SynchronizatorECommerce2Ksiegowy;

#endregion

namespace OptimaProvider
{
    /// <summary>
    /// All state is static, so every caller shares one context, one connection string and one group
    /// cache, and the class does no locking around them.
    /// </summary>
    public static class OptimaLib
    {
        #region Variables

        /// <summary>
        /// Created on demand by DBContext and set back to null by KilldbContext and DBRefresh.
        /// </summary>
        private static OptimaDbDataContext db = null;
        /// <summary>
        /// Filled by the OptimaConnectionString getter when empty; a value given to the setter is
        /// used as is instead of the one built from Konfiguracja.
        /// </summary>
        private static string optimaConnectionString = null;
        /// <summary>
        /// Filled in StartExportDuzy only when picture export is on, and passed to
        /// Helpers.EksportPlikowDlaTowaru for each product.
        /// </summary>
        private static List<string> FTPzdjecia = null;
        /// <summary>
        /// Loaded on the first PobierzKategorieNazwyWgKodu call; nothing shown clears it, so it
        /// outlives KilldbContext and DBRefresh.
        /// </summary>
        private static List<TwrGrupyView> ListaKategorii;
        /// <summary>
        /// Characters in a product code that are replaced by the configured delimiter when picture
        /// file names are built.
        /// </summary>
        private static string[] IllegalChars = { "/", "\\", ":", "*", "?", "|", "<", ">" };

        #endregion

        #region Properties

        public static string OptimaOperator
        {
            get
            {
                return Konfiguracja.UzytkownikSystemuKsiegowego;
            }
        }

        public static string OptimaOperatorHaslo
        {
            get
            {
                return Konfiguracja.HasloUzytkownikaSystemuKsięgowego;
            }
        }

        public static string OptimaTowary_NumerCeny
        {
            get { return Konfiguracja.NazwaCenyDoEksportuNaSklep; }
        }

        /// <summary>
        /// First() throws InvalidOperationException when no warehouse is selected; GetTowary checks
        /// the count first and throws its own message instead.
        /// </summary>
        public static string OptimaTowary_NumerMagazynu
        {
            get { return Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First(); }
        }

        public static string OptimaConnectionString
        {
            get
            {
                // The string is built only once, so later changes in Konfiguracja take effect only
                // after the setter is given null or an empty string.
                if (string.IsNullOrEmpty(optimaConnectionString))
                {
                    StringBuilder Builder = new StringBuilder();
                    // The catalog name is the configured company name with hyphens turned into
                    // underscores and a CDN_ prefix; for example "Firma-1" gives "CDN_Firma_1".
                    Builder.AppendFormat("Data Source={0};Initial Catalog={1};", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, "CDN_" + Konfiguracja.NazwaPodmiotuSystemuKsiegowegoBazyDanych.Replace("-", "_"));
                    // An empty database login selects Windows authentication; otherwise the SQL
                    // login and its password are appended.
                    if (string.IsNullOrEmpty(Konfiguracja.LoginDoBazyDanychSystemuKsiegowego))
                    {
                        Builder.Append("Integrated Security=SSPI");
                    }
                    else
                    {
                        Builder.AppendFormat("User ID={0};Password={1}", Konfiguracja.LoginDoBazyDanychSystemuKsiegowego, Konfiguracja.HasloDoBazyDanychSystemuKsiegowego);
                    }
                    optimaConnectionString = Builder.ToString();
                }
                return optimaConnectionString;
            }

            set
            {
                optimaConnectionString = value;
            }
        }

        public static OptimaDbDataContext DBContext
        {
            get
            {
                // Every caller gets the same instance until it is dropped by KilldbContext or
                // DBRefresh.
                if (db != null)
                {
                    return db;
                }
                db = new OptimaDbDataContext(OptimaConnectionString);
                return db;
            }
        }
        /// <summary>
        /// Disposes and forgets the shared context, and does nothing when none exists.
        /// </summary>
        public static void KilldbContext()
        {
            if (db != null)
            {
                db.Dispose();
                db = null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Groups come back ordered by Poziom; GetTowary calls this and ignores the result.
        /// </summary>
        public static List<TwrGrupyView> GetGrupy()
        {
            return DBContext.TwrGrupyViews.OrderBy(g => g.Poziom).ToList();
        }

        /// <summary>
        /// Turns a group path of codes separated by backslashes into a path of group names. For
        /// example, with the prefix list ["ROOT"], the path "\ ROOT \ K1" passes the prefix test,
        /// splits into "", " ROOT " and " K1", skips ROOT because it is a prefix, and, if group K1
        /// is named "Narzędzia", returns "\ Narzędzia" after the final Trim.
        /// </summary>
        public static string PobierzKategorieNazwyWgKodu(string path)
        {
            if (ListaKategorii == null)
            {
                ListaKategorii = DBContext.TwrGrupyViews.ToList();
            }

            // When prefixes are configured, a path that does not begin with a backslash, a space
            // and one of them yields an empty string, which GetTowary treats as no category.
            if (Konfiguracja.PoczatekKategoriiDoEksportu.Count > 0 && Konfiguracja.PoczatekKategoriiDoEksportu.FirstOrDefault(a => path.StartsWith("\\ " + a)) == null)
            {
                return "";
            }

            var arr = path.Split('\\');
            var returnString = "";
            foreach (var kat in arr)
            {
                // The configured prefix codes themselves are left out of the returned name path.
                if (!(Konfiguracja.PoczatekKategoriiDoEksportu.Count > 0 && Konfiguracja.PoczatekKategoriiDoEksportu.Contains(kat.Trim())))
                {
                    // Segments are trimmed before lookup; codes with no group, and groups with an
                    // empty name, add nothing to the result.
                    if (ListaKategorii.FirstOrDefault(k => k.Kod == kat.Trim()) != null)
                    {
                        if (!string.IsNullOrEmpty(ListaKategorii.FirstOrDefault(k => k.Kod == kat.Trim()).Nazwa))
                        {
                            returnString += " \\ " + ListaKategorii.FirstOrDefault(k => k.Kod == kat.Trim()).Nazwa;
                        }
                    }
                }

            }
            // Any "\ ;" sequence is removed, and the leading space of the first " \ " is trimmed
            // away.
            return returnString.Replace("\\ ;", "").Trim();
        }

        /// <summary>
        /// Returns one object per product with all its categories merged in, and drives the
        /// progress bar through Log while merging.
        /// </summary>
        public static List<OptimaTowary> GetTowary()
        {
            var ceny = Konfiguracja.NazwaCenyDoEksportuNaSklep;
            // The query needs a warehouse, so the method stops here with a readable message
            // instead of failing inside First().
            if (Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.Count == 0)
            {
                throw new Exception("Nie wybrano magazynu, z którego należy pobrać towary. Proszę wybrać magazyn i spróbować ponownie.");
            }
            var magazynySymbole = Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First();

            // {0} is the price number and {1} the first configured warehouse value, matched
            // against Mag_Nazwa; ExecuteQuery passes them as SQL parameters. A price of type 2 is
            // treated as gross and divided by 1 + VAT/100, and type 1 as net and multiplied; for
            // example gross 123.00 at 23 gives net 100.00. Stock is the newest twrIlosci row dated
            // up to now, or 0. The left join gives one row per product and group, so a product in
            // two groups arrives twice.
            var sql =
                @"select twr_TwrId as ID, twr_Nazwa as Name, twr_Kod as Code, twr_NumerKat as CatalogNo, 
round(CASE WHEN (twc_typ = 2) THEN (TwC_Wartosc / ( 1 + Twr_Stawka / 100)) ELSE TwC_Wartosc END, 2) as CenaNetto,
round(CASE WHEN (twc_typ = 1) THEN (TwC_Wartosc * ( 1 + Twr_Stawka / 100)) ELSE TwC_Wartosc END, 2) as CenaBrutto,
Twr_Stawka as StawkaVat, twr_gidNumer, ISNULL(twg_GrONumer, 0) as groNum, Twr_UdostepniajWCenniku as UdostepniajWCenniku, 
ISNULL((select Sciezka from cdn.TwrGrupyView gv where gv.GIDNumer = twg_GrONumer), '')  as KategoriaKod,
 Convert(decimal(8,2),  ISNULL((select top 1 twi_ilosc from cdn.twrIlosci where twi_twrId = twr_twrId and twi_magId = (SELECT Mag_MagId FROM CDN.[Magazyny] WHERE  Mag_Nazwa = {1})  and twi_data <= getdate()  order by twi_data desc), 0) ) as Quantity,
 Convert(decimal(8,2),  ISNULL(Twr_IloscMin,0) ) as MinQuantity, Twr_TwGGIDNumer as rGroNum, Twr_EAN as Ean,  ISNULL(Twr_WagaKG,0) as Waga, Twr_Opis as Opis, Twr_JM as JednostkaMiary 
from cdn.Towary t  inner join cdn.twrCeny c on t.twr_twrId = c.twc_twrId and c.twc_twCNumer = {0} left join cdn.TwrGrupy g on t.twr_gidNumer = twg_gidNumer and twg_gidTyp = 16 where t.Twr_NieAktywny = 0 and TwC_Wartosc > 0 order by twr_TwrId, twg_GrONumer";
            var results = DBContext.ExecuteQuery<OptimaTowary>(sql, ceny, magazynySymbole).ToList();
            // string.Format puts the raw values in place of the placeholders, so the logged text
            // shows the values without the quoting the parameterised query gets.
            if (Konfiguracja.Debug)
            {
                Log.Tip("Select:");
                Log.Tip(string.Format(sql, ceny, magazynySymbole));
            }

            // The capacity only presizes the list; more products still fit.
            var listaProduktow = new List<OptimaTowary>(99999);
            OptimaTowary produktTmp = null;
            GetGrupy();

            Log.Tip(string.Format("Znaleziono {0} towarow", results.Count), true);
            Log.StatusMax(results.Count);
            int i = 0;

            foreach (var item in results)
            {
                // Rows are matched on EAN, code and name together. An item is added only when no
                // match exists, so at most one entry can match and SingleOrDefault does not throw.
                produktTmp = listaProduktow.SingleOrDefault(r => r.Ean == item.Ean && r.Code == item.Code && r.Name == item.Name);
                if (produktTmp != null)
                {
                    // Only a group id not yet stored for this product is added, so repeated group
                    // rows never hit a duplicate dictionary key.
                    if (produktTmp.Categories.Count(c => c.Key == item.groNum) == 0)
                    {
                        // The setting "0" keeps the raw group path; any other value stores the
                        // name path and drops categories that come back empty.
                        if (Konfiguracja.SkadPobieracNazwyKategoriiOptima == "0")
                        {
                            produktTmp.Categories.Add(item.groNum, item.KategoriaKod);
                        }
                        else
                        {
                            var kategoria = PobierzKategorieNazwyWgKodu(item.KategoriaKod.Trim());
                            if (!string.IsNullOrEmpty(kategoria))
                            {
                                produktTmp.Categories.Add(item.groNum, kategoria);
                            }
                        }
                    }
                    // Merged rows count toward i but do not advance the progress bar.
                    i++;
                }
                else
                {
                    // Categories is created only when the mapped row has none, so the first row of
                    // each product starts the dictionary.
                    if (item.Categories == null)
                    {
                        item.Categories = new Dictionary<int, string>();
                    }

                    if (Konfiguracja.SkadPobieracNazwyKategoriiOptima == "0")
                    {
                        item.Categories.Add(item.groNum, item.KategoriaKod.Trim());
                    }
                    else
                    {
                        var kategoria = PobierzKategorieNazwyWgKodu(item.KategoriaKod.Trim());

                        if (!string.IsNullOrEmpty(kategoria))
                        {
                            item.Categories.Add(item.groNum, kategoria);
                        }
                    }
                    listaProduktow.Add(item);

                    // The progress bar moves every 200 counted rows, for example at 200, 400 and
                    // 600.
                    if ((++i % 200) == 0)
                    {
                        Log.StatusPerformStep(i);
                    }
                }
            }
            Log.StatusReset();
            return listaProduktow.ToList();
        }

        /// <summary>
        /// Returns an empty list; no producer data is read from the database here.
        /// </summary>
        public static List<OptimaProducent> GetProducenci()
        {
            return new List<OptimaProducent>(0);
        }

        /// <summary>
        /// Target type for GenerujAtrybuty, whose query columns are named Nazwa and Wartosc to
        /// match these properties.
        /// </summary>
        private class helperNameValue
        {
            public string Nazwa { get; set; }
            public string Wartosc { get; set; }
        }

        public static string GetNIP()
        {
            // Reads the Firma row with Fir_Numer 1101 and strips hyphens and spaces from its
            // value, so "123-45 67" becomes "1234567".
            return DBContext.Firmas.SingleOrDefault(f => f.Fir_Numer == 1101).Fir_Wartosc.Replace("-", "").Replace(" ", "").Trim();
        }

        public static void DBRefresh()
        {
            // Overwrites tracked objects with database values, then clears the reference so the
            // next DBContext access creates a new context.
            DBContext.Refresh(RefreshMode.OverwriteCurrentValues);
            db = null;
        }

        public static IDictionary<string, string> FormyPlatnosci()
        {
            // Only active payment forms are listed, and both key and value are the name; two
            // active forms with the same name make ToDictionary throw ArgumentException.
            return DBContext.FormyPlatnoscis.Where(p => p.FPl_NieAktywny == 0).Select(p => new { p.FPl_FPlId, p.FPl_Nazwa }).ToDictionary(p => p.FPl_Nazwa, p => p.FPl_Nazwa);
        }

        public static string GetSerialNumber()
        {
            var nip = GetNIP();
            // Helpers.GenerujMD5 is applied to the NIP, then to that hash followed by the current
            // hour and day of month; hour 9 on day 15 appends "915", so the result changes with
            // the hour.
            var serialString = Helpers.GenerujMD5(Helpers.GenerujMD5(nip) + DateTime.Now.Hour + DateTime.Now.Day);
            return serialString;
        }

        /// <summary>
        /// Writes a short product file with id, code, stock, both prices and name; the whole
        /// product list is read before the file is created.
        /// </summary>
        public static void StartExportMaly(string nazwaPliku)
        {
            //XML File
            Log.Tip("Pobieranie towarów", true);
            var produkty = GetTowary();

            Log.Tip("Tworzenie pliku:" + nazwaPliku, true);
            FileStream strumien = File.Create(nazwaPliku);
            StreamWriter plik = new StreamWriter(strumien);

            // StreamWriter writes UTF-8 by default, matching the encoding named in the header.
            plik.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "\n" + "<produkty>");
            Log.StatusReset(true);
            Log.StatusMax(produkty.Count, true);
            int i = 0;
            foreach (OptimaTowary item in produkty)
            {
                string itemIndex = item.Code;

                // Placeholders {6} and {8} receive empty strings, so those lines stay blank; code
                // and name are wrapped in CDATA so markup characters in them need no escaping.
                plik.WriteLine(string.Format(
                           "\t<produkt>\n\t\t<id>{0}</id>\n\t\t<indeks><![CDATA[{1}]]></indeks>\n\t\t<ilosc>{2}</ilosc>\n\t\t<cena_netto>{3}</cena_netto>" +
                           "\n\t\t<cena_brutto>{4}</cena_brutto>\n\t\t{6}\n\t\t<nazwa><![CDATA[{5}]]></nazwa>" +
                           "\n\t<provider>{7}</provider>\n\t{8}" +
                           "</produkt>", item.ID, itemIndex, item.Quantity, item.CenaNetto.ToString("F2"), item.CenaBrutto.ToString("F2"), item.Name, "", Konfiguracja.Prowajder, ""));
                Log.StatusPerformStep(++i, true);
            }

            plik.WriteLine("</produkty>");
            plik.Flush();
            Log.Tip("Zapisanie i zamknięcie pliku towaryMaly.xml", true);
            plik.Close();
            strumien.Close();
        }

        /// <summary>
        /// Writes the full product file and returns true once it is closed; any exception from
        /// reading or writing leaves the method without a return value.
        /// </summary>
        public static bool StartExportDuzy(string nazwaPliku)
        {
            Log.Tip("Rozpoczynanie wyciągania danych z bazy", true);

            if (Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep)
            {
                Log.Tip("Pobieranie zdjęć obecnych już na sklepie", true);
                FTPzdjecia = new List<string>();
                // The empty list is replaced by the list returned by the shop provider.
                FTPzdjecia = SynchronizatorECommerce2Ksiegowy.Program.ProviderSklepowy.PobierzListeZdjec();
            }

            var odczytywaneAtrybuty = new List<string>();

            if (!string.IsNullOrEmpty(Konfiguracja.PolaWlasneRozszerzoneAtrybutyDoEksportu))
            {
                // Trailing commas are trimmed before the split, so "kolor,rozmiar," gives two
                // names.
                string attrString = Konfiguracja.PolaWlasneRozszerzoneAtrybutyDoEksportu.TrimEnd(',');
                odczytywaneAtrybuty = attrString.Split(',').ToList();
            }

            string atrybuty = "";
            if (odczytywaneAtrybuty.Count > 0)
            {
                // Builds an SQL IN list with each name quoted and single quotes doubled; "kolor"
                // and "o'k" give ('kolor','o''k'), which GenerujAtrybuty places after IN.
                atrybuty = "(";
                foreach (string atr in odczytywaneAtrybuty)
                {
                    atrybuty += string.Format("'{0}',", atr.Replace("'", "''"));
                }
                atrybuty = atrybuty.Remove(atrybuty.Length - 1) + ")";
            }

            Log.Tip("Tworzenie pliku:" + nazwaPliku, true);
            try
            {
                // Errors from deleting are ignored; File.Create below replaces an existing file
                // anyway.
                File.Delete(nazwaPliku);
            }
            catch { }
            var produkty = GetTowary();

            var producenci = GetProducenci();
            // The file is opened once the products are read, so a failing read leaves none open.
            FileStream strumien = File.Create(nazwaPliku);
            StreamWriter plik = new StreamWriter(strumien);

            plik.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "\n" + "<produkty>");

            Log.StatusMax(produkty.Count, true);
            int i = 0;
            foreach (var item in produkty)
            {
                // Products with a zero net price are skipped but still counted in the progress
                // bar.
                if (item.CenaNetto == 0)
                {
                    Log.StatusPerformStep(++i, true);
                    continue;
                }
                string rodzina = "";
                if (!string.IsNullOrEmpty(Konfiguracja.NazwaPolaRodzina))
                {

                    rodzina = PobierzWartoscAtrybutu(item.ID, Konfiguracja.NazwaPolaRodzina);
                }

                var cenaNetto = item.CenaNetto;
                // The two prices are swapped when net is above gross; net 120.00 and gross 100.00
                // become net 100.00 and gross 120.00.
                if (item.CenaNetto > item.CenaBrutto)
                {
                    item.CenaNetto = item.CenaBrutto;
                    item.CenaBrutto = cenaNetto;
                }

                var zdjecia = "";
                if (Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep)
                {
                    // Picture files come from disk folders only when a picture or file folder is
                    // configured, while the description is always replaced by the text Helpers
                    // finds for the code, after a line break.
                    if (!string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami) || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZPlikami))
                    {
                        zdjecia = Helpers.EksportPlikowDlaTowaru(item.Code, FTPzdjecia);
                    }
                    item.Opis = "";
                    item.Opis += Environment.NewLine + Helpers.EksportOpisówZPlikowDlaTowaru(item.Code);
                }

                if (!string.IsNullOrEmpty(Konfiguracja.PoleZdjecia))
                {
                    // Pictures stored as database attributes are appended after any found on disk.
                    zdjecia += PobierzZdjeciaTowaru(item.ID, Konfiguracja.PoleZdjecia);
                }

                string kategorie = "";
                // Category values are joined with semicolons, so "A" and "B" give "A;B".
                foreach (var kat in item.Categories)
                {
                    kategorie += kat.Value + ";";
                }
                if (kategorie.Length > 0)
                {
                    kategorie = kategorie.Remove(kategorie.Length - 1);
                }

                // A product with no category is skipped, which also covers names dropped by the
                // prefix filter in PobierzKategorieNazwyWgKodu.
                if (string.IsNullOrEmpty(kategorie))
                {
                    Log.StatusPerformStep(++i, true);
                    continue;
                }
                string producent_nazwa = "";
                string producent_www = "";
                string producent_indeks = "";
                int? producent_id = null;
                if (item.ProducentID != null)
                {
                    var p = producenci.FirstOrDefault(p2 => p2.Id == item.ProducentID);
                    producent_nazwa = p.Nazwa;
                    producent_indeks = p.Symbol;
                    producent_www = p.WWW;
                    producent_id = p.Id;
                }

                // A configured producer attribute replaces any producer name set above.
                if (!string.IsNullOrEmpty(Konfiguracja.NazwaProducenta))
                {
                    producent_nazwa = PobierzWartoscAtrybutu(item.ID, Konfiguracja.NazwaProducenta);
                }

                // Arguments match placeholders by position: 19, 20 and 21 get empty strings, so
                // those elements stay empty, and 22 gets the provider; a new field must take the
                // next free index and be added at that position in the list.
                plik.WriteLine(string.Format(
@"    <produkt>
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
    </produkt>",  // 22 zmien jeżeli dodajesz następną klase do klasy produkt
                     item.ID,
                     item.Code,
                     item.Name,
                     kategorie,
                     item.Quantity,
                     item.CenaNetto.ToString("F2"),
                     item.CenaBrutto.ToString("F2"),
                     item.StawkaVat,
                     item.Opis,
                     item.Waga, item.JednostkaMiary,
                     rodzina,
                     producent_nazwa,
                     producent_www,
                     producent_indeks,
                     odczytywaneAtrybuty.Count > 0 ? GenerujAtrybuty(item.ID, atrybuty) : "",
                     item.Ean,
                     producent_id == null ? "" : producent_id.Value.ToString(),
                     zdjecia, "", "", "", Konfiguracja.Prowajder // nie dodawaj wiecej pol zostaw, bo atrybuty sie zle generuja
                     )); //22 zmien jeżeli dodajesz następną klase do klasy produkt
                // i also counts skipped products, so the message reports processed products rather
                // than written ones.
                if (++i % 50 == 0)
                {
                    Log.Tip(string.Format("Zapisano {0} towarów", i), true);
                }
                Log.StatusPerformStep(i, true);
            }


            plik.WriteLine("</produkty>");
            Log.StatusReset(true);
            plik.Flush();
            plik.Close();
            strumien.Close();
            Log.Tip("Zapisanie i zamkniecie pliku" + nazwaPliku, true);
            return true;
        }

        /// <summary>
        /// FirstOrDefault gives 0 when no warehouse has the name; database errors are rethrown with
        /// a message and the original as inner exception.
        /// </summary>
        public static int PobierzIDMagazynu(string nazwa)
        {
            string sql = @"SELECT [Mag_MagId] FROM CDN.Magazyny WHERE [Mag_Nazwa] = {0}";

            try
            {
                return DBContext.ExecuteQuery<int>(sql, nazwa).FirstOrDefault();
            }
            catch (Exception e)
            {
                throw new Exception("Nie udało się pobrać idtowaru z powodu błędu: " + e.Message, e);
            }
        }

        /// <summary>
        /// Saves the product's pictures to the profile folder under the provider name plus
        /// "_zdjecia" and returns one zdjecie element per saved file.
        /// </summary>
        private static string PobierzZdjeciaTowaru(int towar_id, string kod_zdjecia)
        {
            string returns = string.Empty;
            string sciezkaDyskowaDoZdjec = Konfiguracja.KatalogWybranegoProfilu + SynchronizatorECommerce2Ksiegowy.Program.Providerzy[Konfiguracja.Prowajder].Nazwa() + "_zdjecia\\";
            int id = 0;

            if (!string.IsNullOrEmpty(sciezkaDyskowaDoZdjec))
            {
                if (!Directory.Exists(sciezkaDyskowaDoZdjec))
                {
                    Directory.CreateDirectory(sciezkaDyskowaDoZdjec);
                }
                SqlConnection con = new SqlConnection(OptimaConnectionString);
                con.Open();
                // id is still 0 here, so the filter keeps every attribute row with a positive id.
                SqlCommand cmd = new SqlCommand(string.Format(@" select a.twa_twAid,t.Twr_NumerKat,t.Twr_Kod,glowne=1 from cdn.TwrAtrybuty a join cdn.DefAtrybuty da on a.TwA_DeAId=da.DeA_DeAId join cdn.Towary t on a.TwA_TwrId=t.Twr_TwrId where da.DeA_Kod=@symbol and a.twa_twAid>{0}  order by a.twa_twAid", id), con);
                cmd.Parameters.AddWithValue("@symbol", kod_zdjecia);

                SqlDataReader czytnik = cmd.ExecuteReader();

                // The first query lists the picture attributes of all products; files in the folder
                // that match none of them are deleted after the loop.
                List<string> istniejaceZdjeciaNaDysku = Directory.GetFiles(sciezkaDyskowaDoZdjec).ToList();
                while (czytnik.Read())
                {
                    int idAttr = czytnik.GetInt32(0);
                    bool glowne = true;


                    // The file name uses Twr_Kod. For example, code "AB/12" and attribute 345 give
                    // "AB_12_m345.jpg" with the default delimiter.
                    string fileName = string.Format("{0}_{1}{2}.jpg", czytnik.GetString(2), glowne ? "m" : "n", idAttr);
                    var del = Konfiguracja.DelimiterWNazwachZdjec ?? "_";
                    foreach (var znak in IllegalChars)
                    {
                        fileName = fileName.Replace(znak, del);
                    }

                    // A file counts as matched when its full path contains the name, and only one
                    // list entry is removed for each attribute.
                    string juzIstnieje = istniejaceZdjeciaNaDysku.FirstOrDefault(plik => plik.Contains(fileName));
                    if (!string.IsNullOrEmpty(juzIstnieje))
                    {
                        istniejaceZdjeciaNaDysku.Remove(juzIstnieje);
                    }
                }
                czytnik.Close();
                czytnik.Dispose();

                // Runs on each call, so the folder is pruned again for every exported product.
                for (int i = 0; i < istniejaceZdjeciaNaDysku.Count; i++)
                {
                    if (File.Exists(istniejaceZdjeciaNaDysku[i]))
                    {
                        File.Delete(istniejaceZdjeciaNaDysku[i]);
                    }
                }

                // The second pass writes the stored binary of each picture attribute of this product,
                // overwriting a file of the same name. A failing picture is logged, and the loop
                // goes on with the next one.
                cmd = new SqlCommand(string.Format("select a.twa_twAid,t.Twr_NumerKat,t.Twr_Kod,glowne=1,dane=DAB_Wartosc " +
                    "from cdn.TwrAtrybuty a join cdn.DefAtrybuty da on a.TwA_DeAId=da.DeA_DeAId join cdn.Towary t on a.TwA_TwrId=t.Twr_TwrId join cdn.danebinarne db on db.DAB_DABID=a.TwA_DABID where da.DeA_Kod=@symbol and a.TwA_TwrId=@towar and a.twa_twAid>{0} order by a.twa_twAid", id), con);
                cmd.Parameters.AddWithValue("@symbol", kod_zdjecia);
                cmd.Parameters.AddWithValue("@towar", towar_id);

                czytnik = cmd.ExecuteReader();

                int ii = 0;
                while (czytnik.Read())
                {
                    try
                    {
                        id = czytnik.GetInt32(0);
                        bool glowne = true;

                        // glowne is always true, so every name carries the "m" marker; the name is
                        // built the same way as in the first pass, so the files kept there are the
                        // ones rewritten here.
                        string fileName = string.Format("{0}_{1}{2}.jpg", czytnik.GetString(2), glowne ? "m" : "n", id);
                        var del = Konfiguracja.DelimiterWNazwachZdjec ?? "_";
                        foreach (var znak in IllegalChars)
                        {
                            fileName = fileName.Replace(znak, del);
                        }
                        byte[] blob = (byte[])czytnik["dane"];
                        if (File.Exists(sciezkaDyskowaDoZdjec + fileName))
                        {
                            File.Delete(sciezkaDyskowaDoZdjec + fileName);
                        }
                        File.WriteAllBytes(sciezkaDyskowaDoZdjec + fileName, blob);

                        // Only file names go into the XML; the shop side is expected to find them
                        // in the picture folder.
                        returns += string.Format("\n\t<zdjecie><![CDATA[{0}]]></zdjecie>", fileName);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Pobieranie zdjęcia z optimy " + e.Message, e);
                    }
                    ii++;
                }

                czytnik.Close();
                czytnik.Dispose();
                con.Close();
            }

            return returns;
        }

        /// <summary>
        /// Returns the text value of the first matching attribute, or an empty string when no row
        /// exists or the query throws.
        /// </summary>
        private static string PobierzWartoscAtrybutu(int towar_id, string kod_atrybutu)
        {
            try
            {
                string sql = "Select top 1 TwA_WartoscTxt as Wartosc from CDN.TwrAtrybuty a left join CDN.DefAtrybuty d on a.TwA_DeAId = d.DeA_DeAId where TwA_TwrId = {0} and DeA_Kod = {1}";

                string returns = DBContext.ExecuteQuery<string>(sql, towar_id, kod_atrybutu).FirstOrDefault();

                if (returns != null)
                {
                    return returns;
                }
            }
            catch (Exception e)
            {
            }

            return "";
        }

        /// <summary>
        /// GROUP BY makes each value appear once; errors give an empty list.
        /// </summary>
        public static List<string> PobierzWartosciDlaAtrybutu(string kod_atrybutu)
        {
            try
            {
                string sql = "select TwA_WartoscTxt from CDN.TwrAtrybuty a left join CDN.DefAtrybuty d on a.TwA_DeAId = d.DeA_DeAId where DeA_Kod = {0} GROUP BY TwA_WartoscTxt";

                var returns = DBContext.ExecuteQuery<string>(sql, kod_atrybutu).ToList();

                if (returns != null)
                {
                    return returns;
                }
            }
            catch (Exception e)
            {
            }

            return new List<string>(0);
        }

        /// <summary>
        /// Lists codes of attribute definitions with DeA_Typ 1 that are used on at least one
        /// product, or an empty list on error.
        /// </summary>
        public static List<string> PobierzAtrybuty()
        {
            try
            {
                string sql = string.Format("Select d.DeA_Kod as Kod from CDN.TwrAtrybuty a left join CDN.DefAtrybuty d on a.TwA_DeAId = d.DeA_DeAId WHERE d.DeA_Typ = 1 GROUP BY d.DeA_Kod");

                var returns = DBContext.ExecuteQuery<string>(sql).ToList();

                if (returns != null)
                {
                    return returns;
                }
            }
            catch (Exception e)
            {
            }

            return new List<string>(0);
        }

        /// <summary>
        /// listaAtrybutow is placed into the SQL text as is, so it must be the parenthesised list
        /// built in StartExportDuzy. A definition with an empty DeA_Nazwa is shown by its code, and
        /// each row becomes one pole element with name and value in CDATA.
        /// </summary>
        public static string GenerujAtrybuty(int towar_id, string listaAtrybutow)
        {
            string sql = string.Format("Select (CASE WHEN DeA_Nazwa = '' THEN DeA_Kod ELSE DeA_Nazwa END) as Nazwa, TwA_WartoscTxt as Wartosc from CDN.TwrAtrybuty a left join CDN.DefAtrybuty d on a.TwA_DeAId = d.DeA_DeAId where TwA_TwrId = '{0}' and DeA_Kod in {1}", towar_id, listaAtrybutow);

            var returns = DBContext.ExecuteQuery<helperNameValue>(sql);

            string doZwrocenia = "";
            foreach (var k in returns)
            {
                doZwrocenia +=
                    string.Format(
                        "\n\t\t\t<pole>\n\t\t\t\t<nazwa><![CDATA[{0}]]></nazwa>\n\t\t\t\t<wartosc><![CDATA[{1}]]></wartosc>\n\t\t\t</pole>",
                        k.Nazwa, k.Wartosc);
            }
            return doZwrocenia;
        }

        /// <summary>
        /// Maps each price name to its DfC_Lp as text; on an error, including a duplicate name, the
        /// pairs added so far are returned.
        /// </summary>
        public static IDictionary<string, string> NazwyCen()
        {
            var result = new Dictionary<string, string>(1);
            try
            {
                var ceny = DBContext.DefCenies.ToList();

                foreach (var cena in ceny)
                {
                    result.Add(cena.DfC_Nazwa, cena.DfC_Lp.ToString());
                }
            }
            catch (Exception e)
            {
                // The error is logged only when a company name is set, or when no server is set
                // but a user is.
                if (!string.IsNullOrEmpty(Konfiguracja.NazwaPodmiotuSystemuKsiegowegoBazyDanych)
                    || (string.IsNullOrEmpty(Konfiguracja.SerwerBazyDdanychSystemuKsiegowego) && !string.IsNullOrEmpty(Konfiguracja.UzytkownikSystemuKsiegowego)))
                    Log.Error("Nie udało się pobrać nazw cen z powodu błędu: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Maps each warehouse name to its id as text; any error, including a duplicate name, is
        /// swallowed and the pairs added so far are returned.
        /// </summary>
        public static IDictionary<string, string> SymboleMagazynow()
        {
            var result = new Dictionary<string, string>(10);
            try
            {
                var magazyny = DBContext.Magazynies.ToList();

                foreach (var m in magazyny)
                {
                    result.Add(m.Mag_Nazwa, m.Mag_MagId.ToString());
                }
            }
            catch
            {
            }
            return result;
        }


        /// <summary>
        /// Returns a fixed two-entry map of document symbols to type numbers; nothing is read from
        /// the database.
        /// </summary>
        public static IDictionary<string, string> TypyDokumentówWstawianychDoSystemu()
        {
            return new Dictionary<string, string>(2) { { "FV", "302" }, { "RO", "308" } };
        }

        #endregion
    }
}
