/*
 * Converts a wholesaler's feeds into the product XML files the synchronizer reads, and lists the
 * categories and producers a feed holds. SaveFullXML and SaveMiniXML download five lists from one
 * endpoint: products, then base prices, stock, client prices and retail prices via typ=1 to 4.
 * They match those lists to each product by its trimmed code and apply producer and category
 * settings loaded into Model.KategorieModel. The kept products are written through a StreamWriter.
 * SaveFullXML also downloads images, uploads missing ones over FTP against the static FTPzdjecia
 * list it fills first, and applies attribute filters, while GetContents parses an already fetched
 * feed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SynchronizatorECommerce2Ksiegowy;
using System.IO;

namespace HurtowniaProvider
{
    /// <summary>
    /// Wholesaler provider behind IProviderHurtowni: the two Save methods build full and reduced
    /// product files from the wholesaler endpoint, GetXML fetches the product feed for a given
    /// address and login, and GetContents extracts category and producer names from such a feed.
    /// </summary>
    public class ProviderB2B : IProviderHurtowni
    {
        /// <summary>
        /// File names already present on the shop server, as returned by PobierzListeZdjec. Being
        /// static, it is shared by every instance and replaced on each SaveFullXML run that meets
        /// the condition before the product loop; the image upload step reads it to skip files the
        /// shop already has.
        /// </summary>
        private static List<string> FTPzdjecia;
        public void SaveFullXML(string nazwaPliku)
        {
            Log.Tip("Pobieranie pliku xml z towarami");
            // The address is joined with an added '/', so here the configured server value is
            // expected without a trailing slash; the plain request returns the product list and
            // typ=1 to typ=4 below return the other lists.
            var plikTowaryXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}/sferahandler.ashx?login={1}", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml z cenami towarów");
            var plikCenyXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}/sferahandler.ashx?login={1}&typ=1", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml ze stanami towarów");
            var plikStanyXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}/sferahandler.ashx?login={1}&typ=2", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml z cenami klienta");
            var plikCenyKlientaXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}/sferahandler.ashx?login={1}&typ=3", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml z cenami detalicznymi towarów");
            var plikCenyDetalicznychXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}/sferahandler.ashx?login={1}&typ=4", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            // The product feed is parsed as received, unlike the four lists below, so a bare '&'
            // in it makes XElement.Parse throw and ends the export before any file is written.
            XElement doc = XElement.Parse(plikTowaryXML);
            List<XElement> towary = doc.Descendants("produkt").ToList();
            var lista = new List<Towar>(towary.Count);

            Log.Tip(string.Format("Pobrano {0} towarów z hurtowni", towary.Count));

            // Categories and producers must be loaded before the loop, because ListaKategorii and
            // ListaProducentów are read for every product and the hidden-producer count below is
            // taken from them.
            Model.KategorieModel.OdczytajKategorie("hurtownia");
            Model.KategorieModel.OdczytajProducentów("hurtownia");

            Log.Tip("Parsowanie stanów");
            // Each '"&' pair becomes ' "', removing an ampersand that directly follows a quote; a
            // bare '&' is not allowed in XML and would make parsing fail. Ampersands in any other
            // position are left as they are.
            XElement stany = XElement.Parse(plikStanyXML.Replace("\"&", " \""));

            Log.Tip("Parsowanie cen hurtowni");
            XElement ceny = XElement.Parse(plikCenyXML.Replace("\"&", " \""));

            Log.Tip("Parsowanie cen klienta");
            XElement cenyKlient = XElement.Parse(plikCenyKlientaXML.Replace("\"&", " \""));

            Log.Tip("Parsowanie cen detalicznych");
            XElement cenyDetaliczne = XElement.Parse(plikCenyDetalicznychXML.Replace("\"&", " \""));

            // Fallback IDs for products whose id cannot be read: the first such product gets -1,
            // the next -2 and so on, so these IDs stay distinct from each other within one run.
            int idTowaru = -1;
            Log.StatusMax(towary.Count);
            int licznik = 0;
            // The list of images already on the shop server is fetched once before the loop, so
            // uploads later in the loop check against this snapshot. A shop that does not import
            // images itself always needs it.
            if (Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami) || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZPlikami) || !Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
            {  
                //pobranie plików z serwera via ftp
                FTPzdjecia = new List<string>();

                FTPzdjecia = Program.ProviderSklepowy.PobierzListeZdjec();  
            }
            // Number of producers flagged NieEksportuj. When at least one exists, products with an
            // empty producer name are dropped as well.
            int iloscProducentowDoPominiecia = Model.KategorieModel.ListaProducentów.Where(x => x.Value.NieEksportuj==true).ToList().Count;
            int nieprzetworzoneTowary = 0;

            Log.Tip("Przetwarzanie towarów");
            foreach (XElement towarXML in towary)
            {
                var nowyTowar = new Towar();
                // kod, nazwa, producent, kod_kreskowy, kategorie, opisDlugi and opisKrotki are
                // read outside any try, so a product lacking one of them throws and stops the
                // whole export instead of skipping only that product.
                nowyTowar.Symbol = towarXML.Element("kod").Value.Trim();
                nowyTowar.NazwaTowaru = HurtowniaHelpers.OczyscTekst(Helpers.WyczyscTekstZeSmieciHTML(towarXML.Element("nazwa").Value.Trim()));

                try
                {
                    // Linear scan of the stock list for the first entry whose trimmed kodProduktu
                    // equals the symbol; later duplicates are ignored. No match makes First throw
                    // InvalidOperationException, which the general handler logs and turns into
                    // stock 0, while a missing child element gives a NullReferenceException that
                    // sets 0 silently.
                    var stan = stany.Descendants("stan").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First().Element("ilosc").Value;
                    nowyTowar.StanDostepnyTowaru = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(stan));
                }
                catch (NullReferenceException ex)
                {
                    nowyTowar.StanDostepnyTowaru = 0;
                }
                catch (Exception ex)
                {
                    nowyTowar.StanDostepnyTowaru = 0;
                    Log.Error("Nie udało się pobrać stanu dla towaru " + nowyTowar.Symbol + " z powodu błędu: " + ex.Message, ex);
                }

                // Prices start at zero and change only when one of the product's category paths is
                // found in ListaKategorii, so a product whose paths are all unknown can still be
                // exported at 0.00 when NieWysylajTowarowBezKategoriiNaSklepie is off.
                nowyTowar.CenaBrutto = 0;
                nowyTowar.CenaNetto = 0;
                nowyTowar.CenaPromocyjnaBrutto = 0;
                nowyTowar.CenaPromocyjnaNetto = 0;

                //ceny bazowe
                decimal cenaBazowaNetto = 0;
                decimal cenaBazowaBrutto = 0;
                try
                {                    
                    // The base price list is the only required one: if the product has no entry,
                    // or cenaNetto, cenaBrutto or vat is missing or not a number, the error is
                    // logged, the progress bar advances and the product is left out.
                    var cena = ceny.Descendants("cena").Where(a => a.Element("kodProduktu").Value.Trim()== nowyTowar.Symbol).First();
                    cenaBazowaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaNetto").Value));
                    cenaBazowaBrutto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaBrutto").Value));
                    nowyTowar.StawkaVAT = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("vat").Value));
                }
                catch (Exception ex)
                {
                    Log.Error("Nie udało się pobrać ceny dla towaru o symbolu " + nowyTowar.Symbol + " z powodu błędu: " + ex.Message);
                    Log.StatusPerformStep(++licznik);
                    continue;
                }

                try
                {
                    // A missing id element throws NullReferenceException and an unparsable one
                    // FormatException; both fall to the bare catch and take the next negative
                    // fallback ID.
                    nowyTowar.ID = Convert.ToInt32(towarXML.Element("id").Value);
                }
                catch
                {
                    nowyTowar.ID = idTowaru--;
                }

                //wyliczanie nowej ceny na podstawie grup do jakich należy towar
                var producent = towarXML.Element("producent").Value;
                // The raw producer text goes to ObliczNowąCenę, while the cleaned text is stored
                // on the product and used for the exclusion lookup below.
                nowyTowar.ProducentNazwa = HurtowniaHelpers.OczyscTekst(producent);

                //ceny klienta
                decimal cenaKlientaBazowaNetto = 0;
                decimal cenaKlientaBazowaBrutto = 0;
                // Client prices are optional: on any failure both stay 0 and are passed to the
                // price calculation as 0.
                try
                {
                    var cena = cenyKlient.Descendants("cena").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First();
                    cenaKlientaBazowaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaNetto").Value));
                    cenaKlientaBazowaBrutto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaBrutto").Value));
                }
                catch (Exception ex)
                { 
                }

                //ceny detaliczne
                decimal cenaDetalicznaBrutto = 0;
                decimal cenaDetalicznaNetto = 0;
                // Retail prices are optional in the same way and stay 0 when the product has no
                // usable entry.
                try
                {
                    var cena = cenyDetaliczne.Descendants("cena").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First();
                    cenaDetalicznaBrutto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaBrutto").Value));
                    cenaDetalicznaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaNetto").Value));
                }
                catch (Exception ex)
                {
                }

                nowyTowar.PodstawowyKodKreskowy = towarXML.Element("kod_kreskowy").Value;

                //jeżeli nie wybrano żadnej kategorii i nie ma ani jednego producenta do wyświetlania lub produkt posiada któregoś z producentów do niewidzialnego
                if ((string.IsNullOrEmpty(nowyTowar.ProducentNazwa) && iloscProducentowDoPominiecia > 0)
                    || (Model.KategorieModel.ListaProducentów.ContainsKey(nowyTowar.ProducentNazwa) && Model.KategorieModel.ListaProducentów[nowyTowar.ProducentNazwa].NieEksportuj))
                {
                    // Reached when the producer name is empty while at least one producer is
                    // hidden, or when the producer is in ListaProducentów with NieEksportuj set.
                    // Example: with one hidden producer, a product whose producer is "" is
                    // dropped; with none hidden it passes this check.
                    Log.StatusPerformStep(++licznik);
                        continue;
                }                

                // kategorie holds one ';'-separated list of category paths; First throws when the
                // product has no kategorie element.
                var kategorie = towarXML.Descendants("kategorie").First().Value.Split(';');
                nowyTowar.NazwaGrupy = "";
                foreach (var _kat in kategorie)
                {
                    // Normalises a path: trailing '>' and spaces are removed, then it is split on
                    // '/' if present, otherwise on '\', and rejoined with the separator padded by
                    // spaces. Example: "Dom/Ogród >" becomes "Dom/Ogród" and then "Dom / Ogród"; a
                    // path with neither separator comes out only trimmed. The result is the key
                    // looked up in ListaKategorii.
                    var kat = _kat.TrimEnd('>').Trim();
                    //na jakie strony wstawiona jest ukośnik? bo niektóre systemu wstawiają w postaci "aaa>bbb/ccc" lub "aaa>bbb\ccc" zależy na jaki system najdzie
                    var kreska = kat.Contains("/") ? '/' : '\\';
                    string dokleicKategorie = "";
                    foreach (var _dokleicKat in kat.Split(kreska))
                    {
                        dokleicKategorie += (!string.IsNullOrEmpty(dokleicKategorie) ? " " + kreska + " " : "") + _dokleicKat.Trim();
                    }
                    kat = dokleicKategorie;
                    // With NieWysylajTowarowBezKategoriiNaSklepie set, a path is ignored unless it
                    // is in ListaKategorii with a non-empty KategoriaSklepu. Otherwise a known
                    // path contributes its shop category, or itself when none is mapped, and
                    // recomputes both prices, while an unknown path is added as it is without
                    // touching prices.
                    if (Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie &&
                        ((Model.KategorieModel.ListaKategorii.ContainsKey(kat) && string.IsNullOrEmpty(Model.KategorieModel.ListaKategorii[kat].KategoriaSklepu))
                        || !Model.KategorieModel.ListaKategorii.ContainsKey(kat)))
                    {
                        //jeżeli nie wysyłać towarów do kategorii do których nie masz wgranych oferty
                        continue;
                    }
                    else if (Model.KategorieModel.ListaKategorii.ContainsKey(kat))
                    {
                        nowyTowar.NazwaGrupy += (string.IsNullOrEmpty(Model.KategorieModel.ListaKategorii[kat].KategoriaSklepu) ? kat : Model.KategorieModel.ListaKategorii[kat].KategoriaSklepu) + ";";

                        // Each matching path passes the current price as the last argument, so
                        // with several matching paths every call receives the result of the one
                        // before; the base, client and retail values are the same for all of them.
                        // Gross and net are computed separately with the same PoziomCeny.
                        nowyTowar.CenaBrutto = Model.KategorieModel.ObliczNowąCenę(kat, producent, cenaBazowaBrutto, cenaKlientaBazowaBrutto, cenaDetalicznaBrutto, Model.KategorieModel.ListaKategorii[kat].PrzeliczanieCen.PoziomCeny, nowyTowar.CenaBrutto);
                        nowyTowar.CenaNetto = Model.KategorieModel.ObliczNowąCenę(kat, producent, cenaBazowaNetto, cenaKlientaBazowaNetto, cenaDetalicznaNetto, Model.KategorieModel.ListaKategorii[kat].PrzeliczanieCen.PoziomCeny, nowyTowar.CenaNetto);

                    }
                    else
                    {
                        nowyTowar.NazwaGrupy += kat + ";";
                    }
                }
                // Example: "Dom / Ogród;RTV;" becomes "Dom / Ogród;RTV"; newlines are removed and
                // each '&' becomes a space before the name is written into CDATA.
                nowyTowar.NazwaGrupy = nowyTowar.NazwaGrupy.Replace("\n", "").TrimEnd(';').Replace("&", " ");


                // An empty group list here means no path was accepted, so with the flag set the
                // product is left out.
                if (String.IsNullOrEmpty(nowyTowar.NazwaGrupy) && Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie)
                {
                    if (nieprzetworzoneTowary % 50 == 0) Log.StatusPerformStep(++licznik);
                    continue;
                }

                var zdjecia = towarXML.Descendants("zdjecie");

                nowyTowar.Zdjęcia = new List<string>(zdjecia.Count());
                nowyTowar.HttpZdjęcia = new Dictionary<string, string>(1000);
                // Images are downloaded into hurtownia_zdjecia under the selected profile folder.
                // The returned local file name is the key of HttpZdjęcia, which maps it to the
                // source URL, and also the name used on the FTP server. A repeated local name
                // keeps its first URL.
                var sciezka = Konfiguracja.KatalogWybranegoProfilu + "hurtownia_zdjecia\\";
                foreach (var zdj in zdjecia)
                {
                    var nazwaZdjeciaNaKomputerze = "";
                    try
                    {
                        //pobranie zdjęcia z serwera
                        nazwaZdjeciaNaKomputerze = Helpers.PobierzIZapiszPlikZSerwera(zdj.Value, sciezka);
                        if (!nowyTowar.HttpZdjęcia.ContainsKey(nazwaZdjeciaNaKomputerze))
                        nowyTowar.HttpZdjęcia.Add(nazwaZdjeciaNaKomputerze, zdj.Value);
                    }
                    catch (Exception ex)
                    {
                        // A failed download leaves the image out of both collections and moves on
                        // to the next image; the product itself is kept.
                        Log.Error(string.Format("Nie udało się pobrać zdjęcia {0} dla towaru {1}", zdj.Value, nowyTowar.Symbol), ex);
                        continue;
                    }

                    // The upload path relies on FTPzdjecia, filled before the loop.
                    if (!Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
                    {
                        //klikając w pobierz zdjęcia masz wcześniej pobrać posiadane zdjęcia ze sklepu
                        //sprawdzanie czy zdjęcie juz istnieje na serwerze czy je wysłać
                        try
                        {
                            // Uploads only when the name is not already on the server list and the
                            // shop gives a non-empty FTP address; the target is that address with
                            // the file name appended. If the upload throws, the image stays in
                            // HttpZdjęcia but is not added to Zdjęcia.
                            if (!FTPzdjecia.Contains(nazwaZdjeciaNaKomputerze) && !string.IsNullOrEmpty(Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow()))
                                FTP.UploadFTP(sciezka + nazwaZdjeciaNaKomputerze, Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow() + nazwaZdjeciaNaKomputerze, false);
                        }
                        catch (Exception ex)
                        {
                            Log.Error(string.Format("Nie udało się wysłać zdjęcia dla {0} z powodu błędu: {1}", nowyTowar.Symbol, ex), ex);
                            continue;
                        }
                    }

                    //wrzucenie do tablicy, ze wszytkimi zdjęciami aktualnego towaru
                    nowyTowar.Zdjęcia.Add(nazwaZdjeciaNaKomputerze);
                }

                // Zdjęcia holds only images that were downloaded and, where an upload was
                // attempted, uploaded, so with NieWysylajTowarowBezZdjec set a product whose image
                // transfers all failed is dropped.
                if (Konfiguracja.NieWysylajTowarowBezZdjec && nowyTowar.Zdjęcia.Count == 0)
                {
                    Log.StatusPerformStep(++licznik);
                    continue;
                }

                nowyTowar.PolaWlasne = new List<KeyValuePair<string, string>>(100);

                // opisDlugi becomes the main description; opisKrotki is kept as the single extra
                // description under the key opis1.
                nowyTowar.Opis = Helpers.WyczyscTekstZeSmieciHTML(towarXML.Element("opisDlugi").Value);
                nowyTowar.DodatkoweOpisy = new Dictionary<string, string>(1);
                nowyTowar.DodatkoweOpisy.Add("opis1", HurtowniaHelpers.OczyscTekst(towarXML.Element("opisKrotki").Value));

                var atrybuty = towarXML.Descendants("atrybut").ToList();
                // Each atrybut element becomes a custom field named by its name attribute; an
                // atrybut without that attribute throws and ends the export.
                foreach (XElement atrybut in atrybuty)
                {
                    nowyTowar.PolaWlasne.Add(
                        new KeyValuePair<string, string>(
                            atrybut.Attribute("name").Value,
                            HurtowniaHelpers.OczyscTekst(atrybut.Value)
                        )
                    );
                }

                //jeżeli cos wpadlo do filtrow to go wypisz
                var _listaFiltrow = Konfiguracja.Filtry.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
                // Filtry is a ';'-separated list of name:value pairs with empty entries dropped.
                // Example: "Kolor:Czerwony;;Typ:A:B" gives two entries; the second splits into
                // three parts and is compared only as name Typ, value A.
                bool czyWyfiltrowac = false;
                foreach (var _filtr in _listaFiltrow)
                {
                    var filtr = _filtr.Split(new char[]{':'});
                    // A product matches only when an attribute has exactly this name and value.
                    // Both are compared as written, including case and spaces. An entry with no
                    // ':' matches nothing.
                    if (filtr.Length > 1 && nowyTowar.PolaWlasne.Contains(new KeyValuePair<string,string>(filtr[0], filtr[1])))
                        czyWyfiltrowac = true;
                }
                // && binds tighter than ||. With Filtry empty every product reaching this point is
                // kept, since no filter can set czyWyfiltrowac; with Filtry set, only products
                // that matched at least one pair are kept.
                if (czyWyfiltrowac && !string.IsNullOrEmpty(Konfiguracja.Filtry) || (!czyWyfiltrowac && string.IsNullOrEmpty(Konfiguracja.Filtry))) //akceptuj wszystkie pozycje, które nie na liscie filtrów
                    lista.Add(nowyTowar);

                Log.StatusPerformStep(++licznik);
            }

            Log.StatusReset();

            //zapisanie towarów do pliku
            StreamWriter fout = new StreamWriter(nazwaPliku);
            // StreamWriter(string) writes UTF-8 without a byte order mark, matching the declared
            // encoding, and replaces any existing file. With AutoFlush off the text is buffered
            // and reaches disk on Close.
            fout.AutoFlush = false;

            fout.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<produkty>");
            Log.Tip("Otwieranie pliku: " + nazwaPliku + " do zapisu");
            Log.StatusMax(lista.Count);
            int licznik2 = 0;

            Log.Tip("Zapisywanie towarów do pliku xml");
  
            foreach (var towar in lista)
            {
                // Placeholders are filled out of order: {19} takes DodatkowyOpisXML after the
                // description, {20} after the gross price receives an empty string, {14} and {17}
                // both take ProducentID, and {21} is empty when HttpZdjęcia is null. Prices and
                // VAT use F2, two decimals with the current culture's decimal separator.
                fout.WriteLine(string.Format(@"    <produkt>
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
                towar.PolaWłasneXML(), towar.PodstawowyKodKreskowy,     towar.ProducentID != null ? towar.ProducentID.ToString() : "", towar.ZdjeciaXML(), towar.DodatkowyOpisXML(), "",towar.HttpZdjęcia != null ? towar.ZdjeciaHttpXML() : "", Konfiguracja.Prowajder));
                Log.StatusPerformStep(++licznik2);
            }

            // The closing tag is written only after all products; Close flushes the buffer and
            // releases the file.
            fout.WriteLine("</produkty>");
            fout.Close();

            Log.Tip("Zapis pliku z towarami przebiegł pomyślnie");
            Log.StatusReset();
        }

        /// <summary>
        /// Reduced export using the same feeds, producer check and category handling, without
        /// images, attributes or filters. For each kept product it writes the ID, code, stock, both
        /// prices, name, DodatkowyOpisXML and provider.
        /// </summary>
        public void SaveMiniXML(string nazwaPliku)
        {
            Log.Tip("Pobieranie pliku xml z towarami");
            // Here the address is joined without a separator, so the configured server must end
            // with '/' for the path to be formed; GetXML below builds its request the same way.
            var plikTowaryXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}sferahandler.ashx?login={1}", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));
            
            Log.Tip("Pobieranie pliku xml z cenami towarów");
            var plikCenyXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}sferahandler.ashx?login={1}&typ=1", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml ze stanami towarów");
            var plikStanyXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}sferahandler.ashx?login={1}&typ=2", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml z cenami klienta");
            var plikCenyKlientaXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}sferahandler.ashx?login={1}&typ=3", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            Log.Tip("Pobieranie pliku xml z cenami detalicznymi towarów");
            var plikCenyDetalicznychXML = Wywolania.PobierzXMLZeStrony(string.Format("{0}sferahandler.ashx?login={1}&typ=4", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, Konfiguracja.LoginDoBazyDanychSystemuKsiegowego));

            // Settings are loaded before any parsing; the loop below reads them for every product.
            Model.KategorieModel.OdczytajKategorie("hurtownia");
            Model.KategorieModel.OdczytajProducentów("hurtownia");

            XElement doc = XElement.Parse(plikTowaryXML);

            Log.Tip("Parsowanie stanów");
            XElement stany = XElement.Parse(plikStanyXML.Replace("\"&", " \""));
            
            Log.Tip("Parsowanie cen");
            XElement ceny = XElement.Parse(plikCenyXML.Replace("\"&", " \""));

            Log.Tip("Parsowanie cen klienta");
            XElement cenyKlient = XElement.Parse(plikCenyKlientaXML.Replace("\"&", " \""));

            Log.Tip("Parsowanie cen detalicznych");
            XElement cenyDetaliczne = XElement.Parse(plikCenyDetalicznychXML.Replace("\"&", " \""));

            List<XElement> towary = doc.Descendants("produkt").ToList();
            var lista = new List<Towar>(towary.Count);

            Log.Tip("Przetwarzanie towarów");
            int idTowaru = -1;
            int licznik = 0;

            Log.StatusReset();
            Log.StatusMax(towary.Count);

            foreach (XElement towarXML in towary)
            {
                var nowyTowar = new Towar();
                nowyTowar.Symbol = towarXML.Element("kod").Value.Trim();
                // The name is cleaned with OczyscTekst only, without the HTML cleaning applied in
                // SaveFullXML.
                nowyTowar.NazwaTowaru = HurtowniaHelpers.OczyscTekst(towarXML.Element("nazwa").Value);

                // Stock is looked up as in SaveFullXML, but every failure, including a missing
                // entry, sets 0 without logging.
                try
                {
                    var stan = stany.Descendants("stan").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First().Element("ilosc").Value;
                    nowyTowar.StanDostepnyTowaru = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(stan));
                }
                catch (NullReferenceException ex)
                {
                    nowyTowar.StanDostepnyTowaru = 0;
                }
                catch (Exception ex)
                {
                    nowyTowar.StanDostepnyTowaru = 0;
                }

                //ceny bazowe
                decimal cenaBazowaNetto = 0;
                decimal cenaBazowaBrutto = 0;
                try
                {
                    // A missing base price still drops the product; no VAT rate is read in this
                    // export.
                    var cena = ceny.Descendants("cena").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First();
                    cenaBazowaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaNetto").Value));
                    cenaBazowaBrutto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaBrutto").Value));
                }
                catch (Exception ex)
                {
                    Log.Error("Nie udało się pobrać ceny dla towaru o symbolu " + nowyTowar.Symbol + " z powodu błędu: " + ex.Message);
                    Log.StatusPerformStep(++licznik);
                    continue;
                }

                //ceny klienta
                decimal cenaKlientaBazowaNetto = 0;
                decimal cenaKlientaBazowaBrutto = 0;
                try
                {
                    var cena = cenyKlient.Descendants("cena").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First();
                    cenaKlientaBazowaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaNetto").Value));
                    cenaKlientaBazowaBrutto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaBrutto").Value));
                }
                catch (Exception ex)
                {
                    // When the client or retail price cannot be read it falls back to the base
                    // price, so ObliczNowąCenę gets the base value instead of 0. Example: base
                    // gross 100 with no client entry makes the client gross 100 as well.
                    cenaKlientaBazowaBrutto = cenaBazowaBrutto;
                    cenaKlientaBazowaNetto = cenaBazowaNetto;
                }

                //ceny detaliczne
                decimal cenaDetalicznaBrutto = 0;
                decimal cenaDetalicznaNetto = 0;
                try
                {
                    var cena = cenyDetaliczne.Descendants("cena").Where(a => a.Element("kodProduktu").Value.Trim() == nowyTowar.Symbol).First();
                    cenaDetalicznaBrutto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaBrutto").Value));
                    cenaDetalicznaNetto = Convert.ToDecimal(Helpers.ParserPrzecinekKropka(cena.Element("cenaNetto").Value));
                }
                catch (Exception ex)
                {
                    cenaDetalicznaBrutto = cenaBazowaBrutto;
                    cenaDetalicznaNetto = cenaBazowaNetto;
                }

                try
                {
                    nowyTowar.ID = Convert.ToInt32(towarXML.Element("id").Value);
                }
                catch
                {
                    nowyTowar.ID = idTowaru--;
                }

                //wyliczanie nowej ceny na podstawie grup do jakich należy towar
                nowyTowar.NazwaGrupy = "";
                var kategorie = towarXML.Descendants("kategorie").First().Value.Split(';');


                var producent = towarXML.Element("producent").Value;
                nowyTowar.ProducentNazwa = HurtowniaHelpers.OczyscTekst(producent);
                // The producer ID is the cleaned name's string hash code, so equal names give
                // equal IDs within one run; it is computed even for products skipped just below.
                nowyTowar.ProducentID = nowyTowar.ProducentNazwa.GetHashCode();

                //jeżeli producent jest na liście do niewidzialnych nie eskportuj do XML
                if (Model.KategorieModel.ListaProducentów.ContainsKey(nowyTowar.ProducentNazwa) && Model.KategorieModel.ListaProducentów[nowyTowar.ProducentNazwa].NieEksportuj)
                {
                    // Only the NieEksportuj flag is checked here; an empty producer name alone
                    // does not skip a product in this export.
                    Log.StatusPerformStep(++licznik);
                    continue;

                }
                foreach (var _kat in kategorie)
                {
                    var kat = _kat.TrimEnd('>').Trim();
                    //na jakie strony wstawiona jest ukośnik? bo niektóre systemu wstawiają w postaci "aaa>bbb/ccc" lub "aaa>bbb\ccc" zależy na jaki system najdzie
                    var kreska = kat.Contains("/") ? '/' : '\\';
                    string dokleicKategorie = "";
                    foreach (var _dokleicKat in kat.Split(kreska))
                    {
                        dokleicKategorie += (!string.IsNullOrEmpty(dokleicKategorie) ? " " + kreska + " " : "") + _dokleicKat.Trim();
                    }
                    kat = dokleicKategorie;
                    if (Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie &&
                        ((Model.KategorieModel.ListaKategorii.ContainsKey(kat) && string.IsNullOrEmpty(Model.KategorieModel.ListaKategorii[kat].KategoriaSklepu))
                        || !Model.KategorieModel.ListaKategorii.ContainsKey(kat)))
                    {
                        //jeżeli nie wysyłać towarów do kategorii do których nie masz wgranych oferty
                        continue;
                    }
                    else if (Model.KategorieModel.ListaKategorii.ContainsKey(kat))
                    {
                        nowyTowar.NazwaGrupy += (string.IsNullOrEmpty(Model.KategorieModel.ListaKategorii[kat].KategoriaSklepu) ? kat : Model.KategorieModel.ListaKategorii[kat].KategoriaSklepu) + ";";

                        nowyTowar.CenaBrutto = Model.KategorieModel.ObliczNowąCenę(kat, producent, cenaBazowaBrutto, cenaKlientaBazowaBrutto, cenaDetalicznaBrutto, Model.KategorieModel.ListaKategorii[kat].PrzeliczanieCen.PoziomCeny, nowyTowar.CenaBrutto);
                        nowyTowar.CenaNetto = Model.KategorieModel.ObliczNowąCenę(kat, producent, cenaBazowaNetto, cenaKlientaBazowaNetto, cenaDetalicznaNetto, Model.KategorieModel.ListaKategorii[kat].PrzeliczanieCen.PoziomCeny, nowyTowar.CenaNetto);
                    }
                    else
                    {
                        nowyTowar.NazwaGrupy += kat + ";";
                    }
                }
                nowyTowar.NazwaGrupy = nowyTowar.NazwaGrupy.Replace("\n", "").TrimEnd(';').Replace("&", " ");


                // No image, attribute or filter steps follow, so a product with a non-empty group
                // list, or any product when the flag is off, goes straight to the output.
                if (String.IsNullOrEmpty(nowyTowar.NazwaGrupy) && Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie)
                {
                    Log.StatusPerformStep(++licznik);
                    continue;
                }
                lista.Add(nowyTowar);
                Log.StatusPerformStep(++licznik);
            }

            //zapisanie towarów do pliku
            StreamWriter fout = new StreamWriter(nazwaPliku);
            fout.AutoFlush = false;

            fout.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<produkty>");

            Log.Tip("Zapisywanie towarów");
            Log.StatusReset();
            Log.StatusMax(lista.Count);
            int licznik2 = 0;
            // promo fills {8} at the end of each product element and is an empty string here.
            string promo = "";
            foreach (var towar in lista)
            {
                // Tabs and newlines come from escape sequences in a regular string; prices use F2
                // as in SaveFullXML and the name is wrapped in CDATA.
                fout.WriteLine(string.Format("\t<produkt>\n\t\t<id>{0}</id>\n\t\t<indeks><![CDATA[{1}]]></indeks>\n\t\t<ilosc>{2}</ilosc>\n\t\t<cena_netto>{3}</cena_netto>\n\t\t<cena_brutto>{4}</cena_brutto>\n\t\t{6}\n\t\t<nazwa><![CDATA[{5}]]></nazwa>\n\t<provider>{7}</provider>\n\t{8}</produkt>", towar.ID, towar.Symbol, towar.StanDostepnyTowaru, towar.CenaNetto.ToString("F2"), towar.CenaBrutto.ToString("F2"), towar.NazwaTowaru, towar.DodatkowyOpisXML(), Konfiguracja.Prowajder,promo));
                Log.StatusPerformStep(++licznik2);
            }

            fout.WriteLine("</produkty>");
            // Close flushes the buffered output to the file.
            fout.Close();
        }

        /// <summary>
        /// Fetches the raw product feed for the address and login passed in rather than the
        /// configured ones; the address must end with '/' since nothing is inserted before
        /// sferahandler.ashx.
        /// </summary>
        public string GetXML(string adres, string login, string haslo)
        {
            return Wywolania.PobierzXMLZeStrony(string.Format("{0}sferahandler.ashx?login={1}", adres, login));
        }

        public void GetContents(string oferta, ref List<string> listaKategorii, ref List<string> listaProducentów)
        {
            // A feed that is not valid XML shows a message box with at most its first 100
            // characters, for example characters 0 to 99 of a 250-character error page, and leaves
            // doc null.
            XElement doc = null;
            try
            {
                doc = XElement.Parse(oferta);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Nie udało się wczytać pliku z hurtowni. Hurtownia zwróciła: " + (oferta.Substring(0, oferta.Length > 100 ? 100 : oferta.Length)));
            }
            // Both ref lists are replaced with new ones whether or not parsing succeeded, so the
            // caller's previous contents are discarded and a failed parse returns two empty lists.
            listaKategorii = new List<string>(1000);
            listaProducentów = new List<string>(10000);

            if (doc != null)
            {
                var ofertaZHurtowni = doc.Descendants("produkt").ToList();
                if (ofertaZHurtowni.Count > 0)
                {
                    foreach (var produkt in ofertaZHurtowni)
                    {
                        //pobieranie producentów
                        var producent = produkt.Element("producent").Value.Trim();
                        // Producer names are trimmed and kept once each; List.Contains makes every
                        // check a linear scan of the names collected so far.
                        if (!listaProducentów.Contains(producent))
                            listaProducentów.Add(producent);

                        var kategorie = produkt.Descendants("kategorie").First().Value.Split(';');
                        if (kategorie.Length > 0)
                        {
                            foreach (var _kategoria in kategorie)
                            {
                                //poprawienie i wrzucenie w bazę kategorii
                                var kategoria = _kategoria.Replace(@"\", "/");
                                // Backslashes become '/' and the path is trimmed, so "A\B " and
                                // "A/B" give one entry "A/B"; a trailing ';' in the feed yields an
                                // empty-string entry.
                                var dokleicKategorie = kategoria.Trim();
                                if (!listaKategorii.Contains(dokleicKategorie))
                                    listaKategorii.Add(dokleicKategorie);
                            }
                        }
                    }
                }
            }
        }
    }
}
