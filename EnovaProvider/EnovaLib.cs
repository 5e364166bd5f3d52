/*
 * Links the accounting system's business layer with an online shop. It exports the product
 * catalogue with prices and warehouse stock to XML files, in a short and a full form. It books a
 * shop order as a trade document, finding or creating the buyer along the way, and it lists
 * prices, warehouses, payment methods, document definitions and product features for settings
 * screens. Every database call goes through the login property, which reuses Program's context or
 * builds and caches its own login until KillProgram clears it. Each operation opens and disposes
 * its own session, and the full export fills the shared picture list FTPzdjecia that the
 * per-product file export then reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Soneta.Business;
using Soneta.Towary;
using Towar = Soneta.Towary.Towar;
using System.IO;
using Soneta.Handel;
using SynchronizatorECommerce2Ksiegowy;
using Soneta.Magazyny;
using System.Windows.Forms;
using Soneta.CRM;
using System.Xml.Linq;
using Solex;
using Soneta.Kasa;
using Soneta.Core;

namespace EnovaProvider
{
    /// <summary>
    /// All members are static, so every caller shares the cached login and the picture list
    /// declared below.
    /// </summary>
    public static class EnovaLib
    {
        /// <summary>
        /// Login built here only when Program supplies no context. It is null until first use and
        /// again after KillProgram succeeds.
        /// </summary>
        private static Soneta.Business.App.Login _login;
        /// <summary>
        /// Names of pictures already held by the shop, filled by the full export before its loop
        /// and handed to the per-product file export. It keeps its last value between calls and is
        /// null until first filled.
        /// </summary>
        private static List<string> FTPzdjecia;

        /// <summary>
        /// Gives every operation its login, so every session in this class comes from here.
        /// </summary>
        public static Soneta.Business.App.Login login
        {
            get
            {
                // An external context takes priority over the cached login and is never stored in
                // _login.
                if (Program.EnovaContext != null)
                    return Program.EnovaContext.Login;
                if (_login == null)
                {
                    try
                    {
                        // The platform must be loaded with its extensions before the application
                        // instance can resolve the database by its configured name.
                        Soneta.Start.Loader loader = new Soneta.Start.Loader();
                        loader.WithExtensions = true;
                        loader.Load();
                        Soneta.Business.App.Database db = Soneta.Business.App.BusApplication.Instance[Konfiguracja.NazwaPodmiotuSystemuKsiegowegoBazyDanych];
                        // Logs in with the configured user name and password, and caches the
                        // result so later reads skip the load and login.
                        _login = db.Login(false, Konfiguracja.UzytkownikSystemuKsiegowego, Konfiguracja.HasloUzytkownikaSystemuKsięgowego);
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged and rethrown unchanged, so _login stays null and
                        // the next read tries the whole load again.
                        Log.Error("Nie można uruchomić Enovy. Błąd: "+ex.Message,ex);
                        throw ;
                    }
                }
                return _login;
            }
        }

        /// <summary>
        /// Ends the cached login's configuration session so the next read of login logs in anew. It
        /// does nothing while a context login is in use or before anything was cached.
        /// </summary>
        public static void KillProgram()
        {
            // A login owned by an external context is left to its owner.
            if (Program.EnovaContext != null)
                return;
            if (_login == null)
                return;
            try
            {
                // Goes through the property, which returns _login here because the context is null
                // and the field is set.
                login.DisposeConfigSession();
                // Cleared only after disposing succeeds; on an exception the field keeps the old
                // login.
                _login = null;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns an empty string without reading the database.
        /// </summary>
        public static string PobierzNIPFirm()
        {
            String NIP = "";
            return NIP;
        }

        /// <summary>
        /// Builds a key from the company value and the local clock, so it changes every hour and
        /// every day of the month.
        /// </summary>
        public static string GetSerialNumber()
        {
            string a = PobierzNIPFirm();

            // Hashes the company value, appends the current hour and day as decimal text, and
            // hashes again. At 14:05 on the 3rd, for example, the text "143" follows the inner
            // hash.
            string key = Helpers.GenerujMD5(Helpers.GenerujMD5(a) + System.DateTime.Now.Hour + System.DateTime.Now.Day);

            return key;
        }



        /// <summary>
        /// Writes the short product list. Each product with a nonzero net price in the configured
        /// price definition and a non-empty category becomes one produkt element with id, code,
        /// stock, net and gross price, name and provider.
        /// </summary>
        public static void StartExportTowaryMaly(string nazwaPliku)
        {
            using (Session session = login.CreateSession(true, false))
            {
                var tm = TowaryModule.GetInstance(session);
                var mm = MagazynyModule.GetInstance(session);
                Log.Tip("Ładowanie magazynu o nazwie: " + Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First());
                // Stock is read for the warehouse found by the first entry of the configured
                // warehouse setting.
                var magazyn = mm.Magazyny.WgNazwa[Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First()];
                Soneta.Towary.Towary towary = tm.Towary;
                var towArr = towary.CreateView();
                // The one price definition used both for the zero-price filter and for the
                // exported net and gross values.
                string cena = Konfiguracja.NazwaCenyDoEksportuNaSklep;
                Log.Tip("Tworzenie pliku towaryMaly.xml");

                try
                {
                    // Removes any earlier file before a new one is created. A failure here is
                    // ignored, because File.Create below truncates an existing file anyway.
                    System.IO.File.Delete(nazwaPliku);
                }
                catch
                { }

                // The writer uses UTF-8 by default, which matches the encoding declared in the
                // header line.
                FileStream plik = System.IO.File.Create(nazwaPliku);
                StreamWriter plikStrumien = new StreamWriter(plik);

                // The opening <produkty> tag written here is closed in the finally block below, after
                // the loop or when a product throws.
                plikStrumien.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<produkty>");
                Log.Tip("Lista towarów do eksportu zawiera: " + towArr.Count + " towarów");
                int indeks = 0;
                towArr.LoadingRowsCount = 350;
                // One stock calculator serves the whole loop, and each product is assigned to it
                // before its stock is read.
                var stankalk = new StanMagazynuWorker();

                // The file is closed whatever a product throws, as in the full export.
                try
                {
                    foreach (Towar towar in towArr)
                    {
                        // Products with zero net price are skipped but still advance indeks, so
                        // the counter counts every product, written or not.
                        if (((TowaryModule.TowarRow)towar).Ceny[cena].Netto == 0)
                        {
                            Log.StatusPerformStep(++indeks);
                            continue;
                        }

                        string nazwaKategorii = "";
                        try
                        {
                            // NazwaPolaKategorii holds feature names separated by semicolons, and
                            // the first one with a non-empty value on the product wins.
                            if (!string.IsNullOrEmpty(Konfiguracja.NazwaPolaKategorii))
                                foreach (var pole in Konfiguracja.NazwaPolaKategorii.ToString().Split(';'))
                                {
                                    nazwaKategorii = PobierzCecheTowaru(towar, pole);
                                    if (nazwaKategorii != "")
                                    {
                                        // With several features configured, the feature name is
                                        // prefixed to its value. For "Kat;Grupa", with Kat empty
                                        // and Grupa equal to "Buty", the result is "GrupaButy".
                                        // With one feature, the value alone is used.
                                        if (Konfiguracja.NazwaPolaKategorii.ToString().Split(';').Count() > 1) // jeżeli mamy podane więcej niż jedno pole to je łączymy
                                            nazwaKategorii = pole + nazwaKategorii;
                                        break;
                                    }
                                }
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Błąd pobierania kategorii towaru", ex);
                            throw;
                        }

                        // Products with no category from any listed feature are left out of the
                        // file.
                        if (string.IsNullOrEmpty(nazwaKategorii))
                        {
                            Log.StatusPerformStep(++indeks);
                            continue;
                        }

                        stankalk.Towar = towar;
                        var stan = stankalk.WgMagazynu[magazyn].StanRazem;
                        // Exported stock is the warehouse total less the configured minimum,
                        // floored at zero. Stock 12 with minimum 5 gives "7"; stock 3 gives "0".
                        string stanStr = Math.Max(stan.Value - Konfiguracja.StanMinimalny, 0).ToString();

                        string nazwa = ((TowaryModule.TowarRow)towar).Nazwa;
                        // With setting "1" and a name feature configured, a non-empty value of
                        // that feature replaces the catalogue name; an empty value keeps it.
                        if (Konfiguracja.NazwaTowarowNaSklep == "1" && !string.IsNullOrEmpty(Konfiguracja.AtrybutZKtoregoPobieracNazweTowaru))
                        {
                            string nazwa1 = PobierzCecheTowaru(towar, Konfiguracja.AtrybutZKtoregoPobieracNazweTowaru);
                            if (!string.IsNullOrEmpty(nazwa1))
                                nazwa = nazwa1;
                        }

                        string iloscPrevious = "";

                        // Formatting uses the current culture, so decimal separators in prices and
                        // stock follow the machine's locale. Code and name go into CDATA sections
                        // unescaped, and slots {6} and {8} receive empty text.
                        plikStrumien.WriteLine(string.Format("\t<produkt>\n" +
                            "\t\t<id>{0}</id>\n" +
                            "\t\t<indeks><![CDATA[{1}]]></indeks>\n" +
                            "\t\t<ilosc>{2}</ilosc>\n" +
                            "\t\t<cena_netto>{3}</cena_netto>\n" +
                            "\t\t<cena_brutto>{4}</cena_brutto>\n" +
                            "\t\t{6}\n" +
                            "\t\t<nazwa><![CDATA[{5}]]></nazwa>\n" +
                            "\t<provider>{7}</provider>\n" +
                            "\t{8}</produkt>"
                            , towar.ID //0
                            , towar.Kod //1
                            , stanStr //2
                            , ((TowaryModule.TowarRow)towar).Ceny[cena].Netto.Value //3
                            , ((TowaryModule.TowarRow)towar).Ceny[cena].Brutto.Value //4
                            , nazwa //5
                            , "" //6
                            , Konfiguracja.Prowajder //7
                            , iloscPrevious//8
                            ));
                        indeks++;
                        Log.StatusPerformStep(indeks);
                        // The check runs only after a written product, so a multiple of 350
                        // reached by a skipped product gives no tip or doEvents call that round.
                        if (indeks % 350 == 0)
                        {
                            Log.Tip("Wyliczono towarów: " + indeks);
                            Program.doEvents();
                        }

                    }
                }
                finally
                {
                    // Closes the root element even when a product threw, so the file ends with
                    // every product written so far. The exception still propagates once this block
                    // finishes.
                    plikStrumien.WriteLine("</produkty>");
                    plikStrumien.Flush();
                    plikStrumien.Close();
                    plik.Close();
                    Log.Tip("Zapisanie i zamkniecie pliku towaryMaly.xml");
                }
            }
        }

        /// <summary>
        /// Writes the full product list. It applies the same price, category and stock rules as the
        /// short export, and adds category, VAT rate, description, weight, unit, family, producer,
        /// custom features, EAN and picture names.
        /// </summary>
        public static void StartExportTowaryDuzy(string nazwaPliku)
        {
            using (Session session = login.CreateSession(true, false))
            {
                var tm = TowaryModule.GetInstance(session);
                var mm = MagazynyModule.GetInstance(session);
                Log.Tip("Ładowanie magazynu o numerze: " + Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First());
                var magazyn = mm.Magazyny.WgNazwa[Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First()];
                Soneta.Towary.Towary towary = tm.Towary;
                var towArr = towary.CreateView();
                // Custom feature names come from a semicolon-separated setting. Empty entries stay
                // in the list and are skipped inside the loop.
                List<string> polaWlasne = new List<string>();
                if (!string.IsNullOrEmpty(Konfiguracja.PolaWlasneRozszerzoneAtrybutyDoEksportu))
                    polaWlasne = Konfiguracja.PolaWlasneRozszerzoneAtrybutyDoEksportu.ToString().Split(';').ToList();

                string cena = Konfiguracja.NazwaCenyDoEksportuNaSklep;

                // The shop's picture list is fetched only when the shop provider does not import
                // pictures itself and a picture or file export is configured. Otherwise FTPzdjecia
                // keeps whatever an earlier call left in it.
                if (!Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
                    if (Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami) || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZPlikami))
                    {
                        FTPzdjecia = new List<string>();
                        FTPzdjecia = FTP.PobierzListeZdjecSklepu();
                    }

                Log.Tip("Tworzenie pliku " + nazwaPliku);

                try
                {
                    System.IO.File.Delete(nazwaPliku);
                }
                catch
                { }

                FileStream plik = System.IO.File.Create(nazwaPliku);
                StreamWriter plikStrumien = new StreamWriter(plik);

                plikStrumien.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<produkty>");
                var licznik = 0;

                Log.Tip("Wszystkich towarów: " + towArr.Count);
                towArr.LoadingRowsCount = 500;
                var stankalk = new StanMagazynuWorker();
                try
                {
                    Log.StatusReset();
                    // The progress maximum is the total product count, and each product steps it
                    // once whether it is written or skipped.
                    Log.StatusMax(towArr.Count);
                    foreach (Towar towar in towArr)
                    {
                        try
                        {
                            // Unlike the short export, a product whose price cannot be read is
                            // logged and skipped, and the export carries on.
                            if (((TowaryModule.TowarRow)towar).Ceny[cena].Netto == 0)
                            {
                                Log.StatusPerformStep(++licznik);
                                continue;
                            }
                        }
                        catch (Exception fe)
                        {
                            Log.Error($"Nie znaleziono ceny {cena} dla towaru {towar.Kod}",fe);
                            Log.StatusPerformStep(++licznik);
                            continue;
                            
                        }
                        #region
                        string rodzina = "";
                        try
                        {
                            // Family is the feature's value converted with ToString. It stays
                            // empty when the setting is blank or the product lacks the feature.
                            if (!string.IsNullOrEmpty(Konfiguracja.NazwaPolaRodzina))
                                if (towar.Features.Exists(Konfiguracja.NazwaPolaRodzina))
                                    rodzina = towar.Features[Konfiguracja.NazwaPolaRodzina].ToString();
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Błąd pobiernaie rodziny", ex);
                            // A failed family read ends the whole export; the finally block below
                            // still closes the file.
                            throw;
                        }
                        #endregion
                        string nazwaKategorii = "";
                        try
                        {
                            if (!string.IsNullOrEmpty(Konfiguracja.NazwaPolaKategorii))
                                foreach (var pole in Konfiguracja.NazwaPolaKategorii.ToString().Split(';'))
                                {
                                    nazwaKategorii = PobierzCecheTowaru(towar, pole);
                                    if (nazwaKategorii != "")
                                    {
                                        if (Konfiguracja.NazwaPolaKategorii.ToString().Split(';').Count() > 1) // jeżeli mamy podane więcej niż jedno pole to je łączymy
                                            nazwaKategorii = pole + nazwaKategorii;
                                        break;
                                    }
                                }

                        }
                        catch (Exception ex)
                        {
                            Log.Error("Błąd pobierania kategorii towaru", ex);
                            throw;
                        }
                        string producent = "";
                        int producentID = 0;
                        try
                        {
                            #region
                            // The producer is the text of one configured feature, read through
                            // PobierzCecheTowaru.
                            if (!string.IsNullOrEmpty(Konfiguracja.NazwaPolaProducent))
                                producent = PobierzCecheTowaru(towar, Konfiguracja.NazwaPolaProducent);
                        }
                        catch (Exception ex)
                        {
                            // A failed producer read ends the export with a wrapped exception that
                            // keeps the original as its inner exception.
                            throw new Exception("Błąd pobierania producenta: " + producent + ". Upewnij się że atrybut istnieje. Błąd=" + ex.Message, ex);

                        }
                        #endregion
                        #region wiele zdjęć stąd - szukanie zdjęć
                        string zdjecia = "";
                        // Picture names are built from the product code and the shop picture list.
                        // This branch needs picture export on and the shop not importing pictures,
                        // and under both conditions FTPzdjecia was filled above in this same call.
                        if (Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep && !Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
                            zdjecia = Helpers.EksportPlikowDlaTowaru(towar.Kod, FTPzdjecia);
                        #endregion
                        string opis = "";
                        #region
                        try
                        {
                            // A configured description feature replaces the product's own
                            // description entirely, even when that feature is empty on the
                            // product.
                            if (!string.IsNullOrEmpty(Konfiguracja.NazwaPolaOpis))
                                opis = PobierzCecheTowaru(towar, Konfiguracja.NazwaPolaOpis);
                            else
                                opis = (string)towar.Opis;
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Błąd pobierania opisu", ex);
                            throw;
                        }
                        #endregion
                        string polaWlasneXmlek = "";
                        #region pola własne
                        // Each custom feature becomes one pole element with its name and value in
                        // CDATA; "Kolor;Rozmiar", for example, yields two pole blocks. A feature
                        // that cannot be read is logged and left out, and the product is still
                        // exported.
                        foreach (var pr in polaWlasne)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(pr))
                                {
                                    var wartPW = PobierzCecheTowaru(towar, pr);
                                    polaWlasneXmlek += string.Format("\n\t\t\t<pole>\n\t\t\t\t<nazwa><![CDATA[{0}]]></nazwa>\n\t\t\t\t<wartosc><![CDATA[{1}]]></wartosc>\n\t\t\t</pole>", pr, wartPW);
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error("Błąd przy pobieraniu wartości atrybutu: " + pr + ". Upewnij się że atrybut istnieje i jest typu SŁOWNIKOWEGO!. Błąd:" + ex.Message, ex);
                            }
                        }
                        #endregion
                        string nazwa = ((TowaryModule.TowarRow)towar).Nazwa;
                        // Same name rule as the short export: a non-empty feature value replaces
                        // the catalogue name only when the setting is "1".
                        if (Konfiguracja.NazwaTowarowNaSklep == "1" && !string.IsNullOrEmpty(Konfiguracja.AtrybutZKtoregoPobieracNazweTowaru))
                        {
                            string nazwa1 = PobierzCecheTowaru(towar, Konfiguracja.AtrybutZKtoregoPobieracNazweTowaru);
                            if (!string.IsNullOrEmpty(nazwa1))
                                nazwa = nazwa1;
                        }

                        // The category check comes after all feature reads. A product without a
                        // category is therefore read in full, and a failed read can still stop the
                        // export, before it is skipped.
                        if (string.IsNullOrEmpty(nazwaKategorii))
                        {
                            Log.StatusPerformStep(++licznik);
                            continue;
                        }
                        stankalk.Towar = towar;

                        string stanStr = "";
                        var ilosc = stankalk.WgMagazynu[magazyn].StanRazem;
                        // Same stock rule as the short export: total 4.5 with minimum 2 gives 2.5,
                        // and any negative result becomes 0.
                        double stanDoEksportu = ilosc.Value - Konfiguracja.StanMinimalny;
                        if (stanDoEksportu < 0)
                            stanDoEksportu = 0;
                        stanStr = stanDoEksportu.ToString();


                        // Slots 13, 19, 20 and 21 receive empty text. The producer appears twice,
                        // in CDATA as nazwa and XML-escaped as indeks_prod, and the VAT rate is
                        // written without its percent sign.
                        plikStrumien.WriteLine(string.Format("    <produkt>\r\n" +
                        "        <id>{0}</id>\r\n" +
                        "        <indeks><![CDATA[{1}]]></indeks>\r\n" +
                        "        <nazwa><![CDATA[{2}]]></nazwa>\r\n" +
                        "        <kategoria><![CDATA[{3}]]></kategoria>\r\n" +
                        "        <ilosc>{4}</ilosc>\r\n" +
                        "        <cena_netto>{5}</cena_netto>\r\n" +
                        "        <cena_brutto>{6}</cena_brutto>\r\n" +
                        "        {20}\r\n" +
                        "        <stawka_vat>{7}</stawka_vat>\r\n" +
                        "        <opis><![CDATA[{8}]]></opis>\r\n" +
                        "        {19}\r\n" +
                        "        <waga>{9}</waga>\r\n" +
                        "        <jednostka>{10}</jednostka>\r\n" +
                        "        <rodzina><![CDATA[{11}]]></rodzina>\r\n" +
                        "        <producent>\r\n" +
                        "            <id><![CDATA[{17}]]></id>\r\n" +
                        "            <nazwa><![CDATA[{12}]]></nazwa>\r\n" +
                        "            <link_www><![CDATA[{13}]]></link_www>\r\n" +
                        "            <indeks_prod>{14}</indeks_prod>\r\n" +
                        "        </producent>\r\n" +
                        "        <pola_wlasne>{15}\r\n" +
                        "        </pola_wlasne>\r\n" +
                        "        <kod_kreskowy>{16}</kod_kreskowy>\r\n" +
                        "        <zdjecia>{18}</zdjecia>\r\n" +
                        "        <zdjeciaHttp>{21}</zdjeciaHttp>\r\n" +
                        "        <provider>{22}</provider>\r\n" +
                        "    </produkt>"
                        , towar.ID //0
                        , towar.Kod //1
                        , nazwa //2
                        , nazwaKategorii //3
                        , stanStr //4
                        , ((TowaryModule.TowarRow)towar).Ceny[cena].Netto.Value //5
                        , ((TowaryModule.TowarRow)towar).Ceny[cena].Brutto.Value //6
                        , ((CoreModule.DefinicjaStawkiVatRow)towar.DefinicjaStawki).Stawka.Procent.ToString().Replace("%", "") //7
                        , opis //8
                        , towar.MasaBrutto.Value //9
                        , towar.Jednostka //10
                        , rodzina //11
                        , producent //12
                        , "" //13
                        , SecurityElement.Escape(producent) //14
                        , polaWlasneXmlek //15
                        , towar.EAN //16
                        , producentID == 0 ? "" : producentID.ToString() //17
                        , zdjecia //18
                        , "" //19
                        , "" //20
                        , "" //21
                        , Konfiguracja.Prowajder)); //22
                        // Progress steps after every written product. The tip and doEvents fire
                        // only when a written product lands on a multiple of 350.
                        Log.StatusPerformStep(++licznik);
                        if (licznik % 350 == 0)
                        {
                            Log.Tip("Wyliczono towarów: " + licznik);
                            Program.doEvents();
                        }
                    }

                }
                catch
                {
                    throw;
                }
                finally
                {
                    // Closes the root element and the file on success or failure alike, as in the
                    // short export.
                    plikStrumien.WriteLine("</produkty>");
                    plikStrumien.Flush();
                    plikStrumien.Close();
                    plik.Close();
                    Log.Tip("Zapisanie i zamkniecie pliku towary.xml");
                }
            }
        }

        /// <summary>
        /// Finds the buyer of an order element by NIP, then by e-mail. Failing both, it creates a
        /// new buyer with a generated unique code inside a transaction on the caller's session.
        /// </summary>
        public static Kontrahent PobierzLubUtworzNowegoKontrahenta(CRMModule cm, Session session, XElement o)
        {
            // Element(...).Value throws when an element is absent. The elements nip, email, firma,
            // imie_nazwisko and the address ones must all exist, though they may be empty.
            string nip = o.Element("nip").Value;
            Kontrahent kontrahent = null;
            if (!string.IsNullOrEmpty(nip))
            {
                Log.Tip("Szukanie klienta po nip = " + nip);
                // The NIP is tried as given and then in the form produced by Helpers.formatNip,
                // and the first matching record is returned.
                if (!cm.Kontrahenci.WgNIP[nip].IsEmpty)
                    return ((Kontrahent)cm.Kontrahenci.WgNIP[nip].CreateView()[0]);
                // nip keeps the reformatted value, so a buyer created below is stored with this
                // form.
                nip = Helpers.formatNip(nip);
                if (!cm.Kontrahenci.WgNIP[nip].IsEmpty)
                    return ((Kontrahent)cm.Kontrahenci.WgNIP[nip].CreateView()[0]);
            }

            string email = o.Element("email").Value;
            if (!string.IsNullOrEmpty(email))
            {
                Log.Tip("Szukanie klienta po emailu = " + email);
                var kontrahenci = cm.Kontrahenci.CreateView();
                // Matches the e-mail exactly on Kontakt.EMAIL and returns the first record found.
                kontrahenci.Condition &= new Soneta.Business.FieldCondition.Equal("Kontakt.EMAIL", email);
                kontrahent = (Kontrahent)kontrahenci.GetFirst();
                if (kontrahent != null)
                    return kontrahent;
            }
            string nazwa = "";
            // A company name wins over a person's name. With both empty, the order cannot be
            // booked and the exception stops the import.
            if (!string.IsNullOrEmpty(o.Element("firma").Value))
                nazwa = o.Element("firma").Value;
            else
                if (!string.IsNullOrEmpty(o.Element("imie_nazwisko").Value))
                nazwa = o.Element("imie_nazwisko").Value;
            else
                throw new Exception("Brak informacji o nazwie klienta. Cofnij zamówienie do wyjaśnienia.");

            Log.Tip("Dodawanie nowego kontrahenta");
            // The new record is added and filled inside this transaction, which is committed at
            // its end.
            using (ITransaction t = session.Logout(true))
            {

                var akronim = nazwa;
                var prefix = Konfiguracja.PrefixSymboluKontrahenta;
                if (!string.IsNullOrEmpty(prefix))
                {
                    Log.Tip("Ustawianie prefiksa");
                    akronim = prefix + akronim;
                }
                // The code base is prefix plus name, cut to 20 characters before a number is
                // appended.
                if (akronim.Length > 20)
                    akronim = akronim.Remove(20);

                int ktorysklient = 1;


                int numerBazowy = 1;
                // When the setting cannot be parsed, TryParse sets numerBazowy to 0 rather than
                // keeping 1, so the search then starts at 0.
                int.TryParse(Konfiguracja.PoczatkowaWartoscNumeratoraKlientow, out numerBazowy);

                Log.Tip("Szukanie wolnego numeru");
                ktorysklient = numerBazowy;
                // Tries numbers upward from the base until the code with that number appended is
                // not found.
                for (; ktorysklient < 999999; ktorysklient++)
                {
                    // The base shrinks as the number grows: 19 characters up to 99, 18 from 100,
                    // 17 from 1000, 16 from 10000 and 15 from 100000. The cuts accumulate, because
                    // akronim keeps its shortened value between iterations.
                    akronim = akronim.Length > 19 ? akronim.Remove(19) : akronim;
                    if (ktorysklient > 99)
                        akronim = akronim.Length > 18 ? akronim.Remove(18) : akronim;
                    if (ktorysklient > 999)
                        akronim = akronim.Length > 17 ? akronim.Remove(17) : akronim;
                    if (ktorysklient > 9999)
                        akronim = akronim.Length > 16 ? akronim.Remove(16) : akronim;
                    if (ktorysklient > 99999)
                        akronim = akronim.Length > 15 ? akronim.Remove(15) : akronim;
                    if (ktorysklient > 999999)
                        akronim = akronim.Length > 14 ? akronim.Remove(14) : akronim;

                    try
                    {
                        // A found record means the code is taken, so the next number is tried. A
                        // null result or an exception from the lookup ends the search at the
                        // current number.
                        var k = cm.Kontrahenci.WgKodu[akronim + ktorysklient.ToString()];
                        if (k != null)
                            continue;
                        break;
                    }
                    catch
                    {
                        break;
                    }
                }
                // Appends the chosen number to the base. Prefix "WWW", name "Kowalski" and a free
                // base number 1 give "WWWKowalski1".
                akronim += ktorysklient.ToString();

                Log.Tip("Znaleziono wolny akronim: " + akronim);

                kontrahent = new Kontrahent();
                // The row joins the table before its code, name and other fields are set.
                cm.Kontrahenci.AddRow(kontrahent);
                kontrahent.Kod = akronim;
                kontrahent.Nazwa = nazwa;
                // The NIP is stored only when the order gave one, in the reformatted form from the
                // lookup above.
                if (!string.IsNullOrEmpty(nip))
                {
                    Log.Tip("Ustawianie NIP: " + nip);
                    kontrahent.NIP = nip;
                }
                // Address and e-mail are copied straight from the order's client element without
                // conversion.
                kontrahent.Adres.Ulica = o.Element("adres").Value;
                kontrahent.Adres.Miejscowosc = o.Element("miasto").Value;
                kontrahent.Adres.KodPocztowyS = o.Element("kod_pocztowy").Value;
                kontrahent.Adres.Kraj = o.Element("panstwo").Value;
                kontrahent.Kontakt.EMAIL = o.Element("email").Value;

                Log.Tip("Zapisywanie tranzakcji");
                // Commits the new buyer within the caller's session; the caller then continues its
                // own transaction with the returned record.
                t.Commit();
            }
            return kontrahent;
        }

        /// <summary>
        /// Fills the combo list with the distinct non-empty values of one product feature across
        /// all products. The feature name is the part of pole before the first colon, so
        /// "Kolor:abc" reads Kolor.
        /// </summary>
        internal static void WartościPól(string pole, CustomComboBox lista)
        {
            using (Session session = login.CreateSession(true, false))
            {
                var tm = TowaryModule.GetInstance(session);
                var mm = MagazynyModule.GetInstance(session);
                Log.Tip("Ładowanie magazynu o numerze: " + Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First());
                var magazyn = mm.Magazyny.WgNazwa[Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First()];
                Soneta.Towary.Towary towary = tm.Towary;
                var towArr = towary.CreateView();
                foreach (Towar towar in towArr)
                {
                    string wartosc = PobierzCecheTowaru(towar, pole.Split(':').First());
                    // Empty values and values already in the list are not added.
                    if (!(lista.Contains(wartosc)) & wartosc != "")
                        lista.AddItem(new WpisUstawienia(wartosc, 0));
                }
            }
        }

        /// <summary>
        /// Maps each payment method name to itself for a selection list. Add throws on a repeated
        /// name.
        /// </summary>
        public static IDictionary<string, string> FormyPlatnosci()
        {
            IDictionary<string, string> wynik = new Dictionary<string, string>(5);

            using (Session session = login.CreateSession(false, false))
            {
                var km = KasaModule.GetInstance(session);
                foreach (SposobZaplaty sz in km.SposobyZaplaty.CreateView())
                    wynik.Add(sz.Nazwa, sz.Nazwa);
            }
            return wynik;
        }

        /// <summary>
        /// Books one shop order as a trade document. It sets the definition and warehouse, attaches
        /// the buyer, adds one line per product and an optional shipping line, then sets the
        /// payment method, remarks, external number and state before committing and saving.
        /// </summary>
        public static void ImportZamowienia(XElement o)
        {

            Log.Tip("Tworzenie nowego dokumentu");

            using (Session session = login.CreateSession(false, false))
            {
                var hm = HandelModule.GetInstance(session);
                var tm = TowaryModule.GetInstance(session);
                var mm = MagazynyModule.GetInstance(session);
                var cm = CRMModule.GetInstance(session);

                using (ITransaction t = session.Logout(true))
                {
                    DokumentHandlowy dokument = new DokumentHandlowy();
                    // Fails early when the configured symbol has no definition, before the
                    // document gets any data.
                    var dd = hm.DefDokHandlowych.WgSymbolu[Konfiguracja.TypDokumentuWstawianegoDoSystemuKsiegowego];
                    if (dd == null)
                        throw new InvalidOperationException("Nieznaleziona definicja dokumentu:" + Konfiguracja.TypDokumentuWstawianegoDoSystemuKsiegowego);
                    dokument.Definicja = dd;
                    dokument.Magazyn = mm.Magazyny.WgNazwa[Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.First()];
                    // The document joins its table before LiczOd, the buyer and the lines are set
                    // on it.
                    hm.DokHandlowe.AddRow(dokument);
                    // Values are counted from gross, which matches the gross amounts set on each
                    // line and on shipping below.
                    dokument.LiczOd = SposobLiczeniaVAT.Brutto;
                    // The buyer lookup may commit its own transaction on this session before this
                    // one commits.
                    var kontrahent = PobierzLubUtworzNowegoKontrahenta(cm, session, o.Element("klient"));

                    if (kontrahent == null)
                        throw new InvalidOperationException("Nieznaleziony kontrahent!");
                    dokument.Kontrahent = kontrahent;

                    foreach (XElement produkt in o.Element("produkty").Elements("produkt"))
                    {
                        try
                        {
                            // Lines are matched by product code from the indeks element. A failure
                            // on any line throws before Commit and Save are reached, so the import
                            // stops at that product.
                            var towar = tm.Towary.WgKodu[produkt.Element("indeks").Value];
                            if (towar != null)
                            {
                                var pozycja = new PozycjaDokHandlowego(dokument);
                                hm.PozycjeDokHan.AddRow(pozycja);
                                pozycja.Towar = towar;
                                // Quantity and gross value are parsed with the current culture.
                                // Text such as "59.98" reads as 59.98 only where the point is the
                                // decimal separator.
                                pozycja.Ilosc = new Soneta.Towary.Quantity(Double.Parse(produkt.Element("ilosc").Value), null);
                                pozycja.UstawWartośćPLN(Decimal.Parse(produkt.Element("brutto").Value));
                            }
                            else
                                throw new Exception("Nie można załadować towaru o kodzie: " + produkt.Element("indeks").Value);
                        }
                        catch (Exception ex)
                        {
                            // The rethrown message includes the code and gross value of the line
                            // that failed. The original exception is not kept as the inner
                            // exception.
                            throw new Exception("Nie można dodać towaru do faktury: " + produkt.Element("indeks").Value + " w cenie wartość brutto =" + produkt.Element("brutto").Value + ". Upewnij się czy towar jest w Enova. Bład: " + ex.Message);
                        }
                        Log.Tip(string.Format("Dodano towar o symbolu {0} i ilości {1}", produkt.Element("indeks").Value, produkt.Element("ilosc").Value));
                    }
                    //dodaj towar z ceny transportu
                    if ((decimal.Parse(o.Element("wysylka").Element("brutto").Value)) > 0)
                    {
                        // A shipping line is added only when the gross shipping cost is above
                        // zero. It is always quantity 1, with the gross shipping value (the shop
                        // may leave the net one empty; the document counts from gross).
                        var towar = tm.Towary.WgKodu[Konfiguracja.SymbolUslugiTransportowej];
                        // The shipping line uses the product whose code is set in
                        // SymbolUslugiTransportowej; if that code is not found, the import stops.
                        if (towar != null)
                        {
                            var pozycja = new PozycjaDokHandlowego(dokument);
                            hm.PozycjeDokHan.AddRow(pozycja);
                            pozycja.Towar = towar;
                            pozycja.Ilosc = new Soneta.Towary.Quantity(1, null);
                            pozycja.UstawWartośćPLN(Decimal.Parse(o.Element("wysylka").Element("brutto").Value));
                        }
                        else
                            throw new Exception("Nie można dodać usługi dostawy do zamówienia. Sprawdź czy w Enova jest dostępna usługa: " + Konfiguracja.SymbolUslugiTransportowej);
                    }

                    // Runs the session's pending events before the document's first payment record
                    // is read below.
                    session.Events.Invoke();
                    var km = KasaModule.GetInstance(session);
                    // Only the first payment record gets the method, and when there is none the
                    // method stays unset.
                    var zaplata = (Naleznosc)dokument.Platnosci.GetNext();
                    if (zaplata != null)
                    {
                        var platnosc = Helpers.PobierzPlatnoscDoZamowienia(o);
                        Log.Tip("ustawienia płatności: " + platnosc);
                        try
                        {
                            // An unknown payment method name is reported in a wrapped exception
                            // that names it, and the import stops.
                            zaplata.SposobZaplaty = km.SposobyZaplaty.WgNazwy[platnosc];
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("Nie można odnaleźć płatności w systemie księgowym o nazwie " + platnosc + " .Proszę zmienić kod płatności w Sklepie Internetowym lub stworzyć odpowiednią płatność. Błąd: " + ex.Message);

                        }
                    }

                    dokument.Opis = Helpers.ParserUwagDoZamowienia(o);
                    try
                    {
                        // The external number is the configured prefix plus the shop's order
                        // number, so "SKL/" and "1024" give "SKL/1024". Any failure here,
                        // including a missing numer element, leaves it unset and the import
                        // continues.
                        dokument.Obcy.Numer = Konfiguracja.PrefixZamówienZeSklepu + o.Element("numer").Value;
                    }
                    catch
                    {
                    }

                    // Only the exact text "Bufor" leaves the document in the buffer; every other
                    // value approves it.
                    if (Konfiguracja.StatusDokumentuZapisywanegoDoSystemuKsiegowego == "Bufor")
                    {
                        dokument.Stan = StanDokumentuHandlowego.Bufor;
                    }
                    else
                    {
                        dokument.Stan = StanDokumentuHandlowego.Zatwierdzony;
                    }

                    // Commit comes before Save, and Save runs only when every step above
                    // succeeded.
                    t.Commit();
                }

                session.Save();
            }
        }

        /// <summary>
        /// Maps each trade document definition symbol to itself for a selection list. Add throws on
        /// a repeated symbol.
        /// </summary>
        public static IDictionary<string, string> FormyDokumentow()
        {
            Dictionary<string, string> wynik = new Dictionary<string, string>(10);

            using (Session session = login.CreateSession(false, false))
            {
                var hm = HandelModule.GetInstance(session);
                var dd = hm.DefDokHandlowych.CreateView();
                foreach (DefDokHandlowego d in dd)
                    wynik.Add(d.Symbol, d.Symbol);
            }
            return wynik;
        }

        /// <summary>
        /// Maps each price definition name to itself; these are the names
        /// NazwaCenyDoEksportuNaSklep is matched against in the exports.
        /// </summary>
        internal static IDictionary<string, string> GetNazwyCen()
        {
            Dictionary<string, string> wynik = new Dictionary<string, string>(10);

            using (Session session = login.CreateSession(false, false))
            {

                var mm = MagazynyModule.GetInstance(session);
                var dc = mm.Towary.DefinicjeCen.CreateView();
                foreach (DefinicjaCeny d in dc)
                    wynik.Add(d.Nazwa, d.Nazwa);
            }
            return wynik;
        }

        /// <summary>
        /// Maps each warehouse name to itself, the names later looked up through Magazyny.WgNazwa.
        /// </summary>
        internal static IDictionary<string, string> GetSymboleMagazynow()
        {
            var wynik = new Dictionary<string, string>(10);

            using (var session = login.CreateSession(false, false))
            {
                var mm = MagazynyModule.GetInstance(session);
                var mg = mm.Magazyny.CreateView();
                foreach (Magazyn m in mg)
                    wynik.Add(m.Nazwa, m.Nazwa);
            }
            return wynik;
        }

        /// <summary>
        /// Lists feature definitions whose TableName is "Towary", the features defined for
        /// products, each name mapped to itself.
        /// </summary>
        public static IDictionary<string, string> PobierzPolaTowarow()
        {
            Dictionary<string, string> wynik = new Dictionary<string, string>(15);

            using (Session session = login.CreateSession(false, false))
            {

                var bm = Soneta.Business.Db.BusinessModule.GetInstance(session);
                var fd = bm.FeatureDefs.CreateView();
                fd.Condition &= new Soneta.Business.FieldCondition.Equal("TableName", "Towary");
                foreach (FeatureDefinition f in fd)
                    wynik.Add(f.Name, f.Name);
            }
            return wynik;
        }

        /// <summary>
        /// Returns a product feature as text. It gives empty text when the name is empty or the
        /// product lacks the feature, the first element when the value is a string array
        /// (["Buty","Sport"] gives "Buty"), and the value's ToString otherwise.
        /// </summary>
        private static string PobierzCecheTowaru(Soneta.Towary.Towar t, string nazwaCechy)
        {
            if (!string.IsNullOrEmpty(nazwaCechy) && t.Features.Exists(nazwaCechy))
                if (t.Features[nazwaCechy].GetType().Name == "String[]")
                    return ((string[])t.Features[nazwaCechy])[0];
                else
                    return t.Features[nazwaCechy].ToString();
            return "";
        }
    }
}
