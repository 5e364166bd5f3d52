/*
 * Connects the synchronizer to an iStore shop by implementing ISklep. Most interface members
 * return fixed flags or empty addresses. The real work is done by direct iStoreLib calls. The
 * large-package import reads goods from XML and adds missing categories, producers and properties.
 * It then adds or updates simple products, then family products with their variants, and finally
 * uploads photos using a shop product list fetched again after the product passes. The
 * small-package import only updates products and variants already on the shop. Order download
 * writes zamowienia.xml into the profile directory, and the only state kept between calls is the
 * version string.
 */
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SynchronizatorECommerce2Ksiegowy;
using System.IO;
using System.Linq;
using System.Security;
using iStoreSklep.test;

namespace iStoreSklep
{
    /// <summary>
    /// Klasa odpowiedzialna za integrację synchronizatora z systemem sklepu internetowego iStore
    /// </summary>
    public class Sklep : ISklep
    {
        #region Funkcje Interfejsu
        /// <summary>
        /// Fixed answer; nothing in this class changes it.
        /// </summary>
        public bool ObslugujeEksportTowarow()
        {
            return true;
        }
        /// <summary>
        /// Czy dany sklep obsługuje import towarów
        /// </summary>
        public bool ObslugujeImportTowarow()
        {
            return true;
        }
        /// <summary>
        /// Zmienna prywatna odpowiedzialna za przechowywanie wersji sklepu
        /// </summary>
        string _wersja = string.Empty;

        /// <summary>
        /// Konstruktor Klasy odpowiedzialnej za integrację synchronizatora z systemem sklepu internetowego iStore
        /// </summary>
        public Sklep()
        { }

        /// <summary>
        /// Fixed false; the address methods that follow return empty strings, because the import
        /// and order methods here call iStoreLib directly and build no request address.
        /// </summary>
        public bool WymagaDużejPaczki()
        {
            return false;
        }

        public string AdresWywolaniaMalejPaczki()
        {
            return "";
        }

        public string AdresWywolaniaDuzejPaczki()
        {
            return "";
        }

        public string AdresWywolaniaPobieraniaZamowien()
        {
            return "";
        }

        public string AdresSprawdzanieLicencjiSklepu()
        {
            return "";
        }

        public string AdresFTPWrzuceniaMalejPaczki()
        {
            return "";
        }

        public string AdresFTPWrzuceniaDuzejPaczki()
        {
            return "";
        }

        public string AdresFTPWrzuceniaPlikow()
        {
            return "";
        }

        public string AdresFTPPobieraniaZamowien()
        {
            return "";
        }

        /// <summary>
        /// Returns no address, but as a side effect looks up the order with the given id and sets
        /// its status to the value 2 through changeOrderStatus. It returns an empty string whether
        /// or not the order was found.
        /// </summary>
        public string AdresPotwierdzeniaZamowienia(string id)
        {
            // A null order list is tolerated and the method just returns an empty string without
            // changing any status.
            var orders = iStoreLib.getOrders();
            if (orders != null)
            {
                // The match is made on the textual form of the shop id, so "15" matches Id 15 but
                // "015" or " 15" does not.
                var pos = orders.FirstOrDefault(a => a.Id.ToString() == id);
                if (pos != null)
                    iStoreLib.changeOrderStatus(pos.Id, 2, pos);
            }
            return "";
        }

        public string AdresSynchronizacji()
        {
            return "";
        }

        public string NazwaSklepu()
        {
            return "iStore";
        }

        public string AdresWysylaniaBledow(string idzamowienia, string trescbledu)
        {
            return "";
        }

        public string AdresSklepuDoPrzyciskuOProgramie()
        {
            // The only non-empty address this class gives; the synchronizer shows it in its about
            // box.
            return "http://istore.pl";
        }

        /// <summary>
        /// ścieżka, do pliku duzej paczki produktów
        /// </summary>
        /// <returns></returns>
        public string ITranslacjaDuzaPaczka()
        {
            // Plain concatenation with no separator added, so KatalogWybranegoProfilu must already
            // end with a path separator for the file to land inside the profile folder.
            return Konfiguracja.KatalogWybranegoProfilu + "towary.xml";
        }

        /// <summary>
        /// ścieżka, do pliku małej paczki produktów
        /// </summary>
        /// <returns></returns>
        public string ITranslacjaMalaPaczka()
        {
            // Same concatenation rule as the large package path, with its own file name.
            return Konfiguracja.KatalogWybranegoProfilu + "towaryMaly.xml";
        }

        /// <summary>
        /// Getter half of a pair of overloads; returns whatever the setter below last stored, or an
        /// empty string before any call.
        /// </summary>
        public string Wersja()
        {
            return _wersja;
        }
        /// <summary>
        /// Setter half; only keeps the value in _wersja, nothing else reads it here.
        /// </summary>
        public void Wersja(string wersja)
        {
            _wersja = wersja;
        }
        /// <summary>
        ///  Surowy adres synchronizacji z włączoną rozdzielczością providera i paczki
        /// </summary>
        /// <returns></returns>
        public string AdresSynchronizacjiProvidera(string provider)
        {
            return "";
        }

        /// <summary>
        /// Runs in four stages that must stay in this order: preparing shop dictionaries, then
        /// simple products, then families and variants, then photos. The ids returned by later
        /// stages depend on products created in earlier ones. The nazwaPliku argument is not read;
        /// the goods come from Helpers.ListaTowarowXML.
        /// </summary>
        public void ZaimportujDużąPaczkęNaSklepie(string nazwaPliku)
        {
            Log.Tip("Uruchomienie importu dużej paczki po stronie sklepu");
            // Shop data is fetched once as snapshots; only the product list is fetched again
            // before the family stage.
            List<Category> categories = iStoreLib.getCategories();
            Dictionary<string, int> normalizedHandlerCategories = iStoreHelper.StworzNormalnaListeZKategoriami(categories);
            List<Product> prods = iStoreLib.getProducts();
            List<Producer> producers = iStoreLib.getProducersAPI();
            List<Currency> currency = iStoreLib.getCurrencies();
            List<Tax> taxs = iStoreLib.getTaxes();
            List<Unit> units = iStoreLib.getUnits();
            List<MainCategory> mainCategories = iStoreLib.getMainCategories();
            List<Language> languages = iStoreLib.getLanguages();

            // Goods from the large XML package; the same Towar objects are mutated below
            // (IDSklepu, NazwaTowaru) and reused by every later stage.
            List<Towar> produkty = Helpers.ListaTowarowXML();

            // Adds categories missing on the shop and returns their keys and ids, which
            // ZnajdźKategorie consults along with the original list; languages go by ref so the
            // helper may replace the list.
            Dictionary<string, int> dodaneKategorie = iStoreHelper.DodajBrakujaceKategorie(normalizedHandlerCategories, categories, produkty, ref languages);
            // Product lookups below search only this returned list, comparing against the
            // lower-cased producer name. A shop producer name with capitals in it never matches,
            // and a null ProducentNazwa would throw.
            List<Producer> dodaniProducenci = iStoreHelper.DodajBrakujacychProducentow(producers, produkty);
            // Runs before getAllProductProperties so the property list fetched next reflects
            // whatever this call has done on the shop.
            iStoreHelper.SynchronizujCechy(ref produkty, ref languages);
            List<ShopProductProperty> cechy = iStoreLib.getAllProductProperties();
            // Default language symbol, used to find property and value ids in that language.
            string lang = iStoreHelper.PobierzSymbolDomyślnegoJęzyka(ref languages);
            // Each iteration of the loop below calls StatusPerformStep exactly once, on whichever
            // path it takes, so the bar reaches this maximum.
            Log.StatusMax(produkty.Count);
            Log.Tip("Wysyłanie na sklep towarów bez rodzin");
            int i = 0;
            // Collects only products created in this run; the family stage searches it to find the
            // product it has just added.
            List<Towar> dodaneProdukty = new List<Towar>(produkty.Count);
            foreach (Towar produkt in produkty)
            {
                // Products with zero gross price are skipped outright, and family members are left
                // for the second stage.
                if (produkt.CenaBrutto == 0 || !String.IsNullOrEmpty(produkt.Rodzina))
                {
                    Log.StatusPerformStep(++i);
                    continue;
                }
                //Obiekt dodawanego produktu
                Product p = null;
                //Sprawdzamy czy produkt jest na sklepie
                if (produkt.ID != null && produkt.ID > 0)
                {
                    var idTowarSklep = TabelaIdentyfikatorowHelpers.PobierzIdentyfikator(produkt.ID, produkt.Provider);
                    p = prods.FirstOrDefault(a => a.Id == idTowarSklep);
                }
                else
                    p = prods.FirstOrDefault(a => a.Symbol == produkt.Symbol);

                //Jeżeli nie ma produktu na sklepie, to go dodajemy
                if (p == null)
                {
                    Log.Tip(String.Format("Towaru o ID {0} (symbol: {1}) nie ma na sklepie.", produkt.ID, produkt.Symbol));

                    // Producer, VAT rate and category are required; if any is missing the product
                    // is logged as an error and skipped, not added.
                    Producer producer = dodaniProducenci.FirstOrDefault(a => a.Name == produkt.ProducentNazwa.ToLower());
                    //Jezeli nie ma na sklepie producenta
                    if (producer == null)
                    {
                        Log.Error("Nie znaleziono producenta dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }
                    //Znajdujemy id stawki VAT na sklepie
                    Tax tax = taxs.FirstOrDefault(a => a.Rate == (float)produkt.StawkaVAT);
                    if (tax == null)
                    {
                        Log.Error("Nie znaleziono stawki VAT dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }

                    //Znajdujemy ID kategori dla produktu
                    string fullhashpath;
                    // Only used as a gate: zero means the group path is unknown and the product is
                    // skipped. The ids sent to the shop come from the per-segment loop below.
                    var categoryId = iStoreHelper.ZnajdźKategorie(categories, dodaneKategorie, produkt.NazwaGrupy, out fullhashpath);
                    if (categoryId == 0)
                    {
                        Log.Error("Nie znaleziono kategorii dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }
                    //Znajdujemy ID kategori  (bez kategori głównej) dla produktu
                    List<int> allcategoryId = new List<int>(100);
                    // Each ";"-separated segment is looked up on its own and unknown ones are
                    // silently dropped. For example "A;B;;C" gives the segments A, B and C, and if
                    // B is unknown only the ids of A and C are sent.
                    foreach (string item in produkt.NazwaGrupy.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string hashpath = "";
                        int catId = iStoreHelper.ZnajdźKategorie(categories, dodaneKategorie, item, out hashpath);
                        if (catId != 0)
                            allcategoryId.Add(catId);
                    }
                    //Pobieramy obiekt jednostki na miarę z konfiguracji
                    Unit jm = units.FirstOrDefault(a => a.Symbol == Konfiguracja.DomyslnaJednostkaMiary);
                    if (jm == null)
                        jm = units.First();
                    //Pobieramy obiekt waluty na miarę konfiguracji
                    Currency cur = currency.FirstOrDefault(a => a.Symbol == Konfiguracja.DomyślnaWaluta);
                    if (cur == null)
                        cur = currency.First();

                    // Property ids, then their value ids, both resolved in the default language;
                    // the value lookup takes the property ids just found.
                    List<int> productPropertiesIDs = iStoreHelper.ZnajdźCechyDlaProduktu(lang, produkt, ref cechy);
                    List<int> productPropertiesValueIDs = iStoreHelper.ZnajdźWartościCechyDlaProduktu(lang, produkt, ref cechy, productPropertiesIDs);
                    // Always uses the first main category of the shop.
                    int idTowaru = iStoreLib.addProduct(produkt, allcategoryId, producer, cur, null, tax, jm, mainCategories.First(), ref languages, productPropertiesIDs, productPropertiesValueIDs);
                    // A positive id means the shop accepted the product; zero or less is only
                    // logged. The product is then not in dodaneProdukty and has no identifier
                    // mapping.
                    if (idTowaru > 0)
                    {
                        // The identifier mapping is stored only when the XML product had an ID, so
                        // Symbol-matched products stay matched by Symbol next time.
                        if (produkt.ID != null)
                            TabelaIdentyfikatorowHelpers.DodajIdentyfikator(produkt.ID, idTowaru, produkt.Provider);
                        produkt.IDSklepu = idTowaru;
                        Log.Tip(String.Format("Towar o symbolu {0} został dodany poprawnie, ma ID {1}", produkt.Symbol, idTowaru.ToString()));
                        dodaneProdukty.Add(produkt);
                    }
                    else
                        Log.Tip(String.Format("Towar o symbolu {0} nie został dodany poprawnie", produkt.Symbol));
                }
                else //jeżeli już jest na sklepie, to go aktualizujemy
                {
                    // The update path repeats the add path's lookups and skip rules but calls
                    // saveProduct with the existing shop product p instead of adding one.
                    Log.Tip(String.Format("Towar o symbolu {0} jest na sklepie, zostanie zaktualizowany.", produkt.Symbol));
                    Producer producer = dodaniProducenci.FirstOrDefault(a => a.Name == produkt.ProducentNazwa.ToLower());
                    //Jezeli nie ma na sklepie producenta
                    if (producer == null)
                    {
                        Log.Error("Nie znaleziono producenta dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }
                    //Znajdujemy id stawki VAT na sklepie
                    Tax tax = taxs.FirstOrDefault(a => a.Rate == (float)produkt.StawkaVAT);
                    if (tax == null)
                    {
                        Log.Error("Nie znaleziono stawki VAT dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }

                    //Znajdujemy ID kategori dla produktu
                    string fullhashpath;
                    var categoryId = iStoreHelper.ZnajdźKategorie(categories, dodaneKategorie, produkt.NazwaGrupy, out fullhashpath);
                    if (categoryId == 0)
                    {
                        Log.Error("Nie znaleziono kategorii dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }
                    //Pobieramy obiekt jednostki na miarę z konfiguracji
                    Unit jm = units.FirstOrDefault(a => a.Symbol == Konfiguracja.DomyslnaJednostkaMiary);
                    if (jm == null)
                        jm = units.First();

                    //Pobieramy obiekt waluty na miarę konfiguracji
                    Currency cur = currency.FirstOrDefault(a => a.Symbol == Konfiguracja.DomyślnaWaluta);
                    if (cur == null)
                        cur = currency.First();


                    //Znajdujemy ID kategori  (bez kategori głównej) dla produktu
                    List<int> allcategoryId = new List<int>(100);
                    foreach (string item in produkt.NazwaGrupy.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string hashpath = "";
                        int catId = iStoreHelper.ZnajdźKategorie(categories, dodaneKategorie, item, out hashpath);
                        if (catId != 0)
                            allcategoryId.Add(catId);
                    }

                    List<int> productPropertiesIDs = iStoreHelper.ZnajdźCechyDlaProduktu(lang, produkt, ref cechy);
                    List<int> productPropertiesValueIDs = iStoreHelper.ZnajdźWartościCechyDlaProduktu(lang, produkt, ref cechy, productPropertiesIDs);
                    iStoreLib.saveProduct(produkt, allcategoryId, producer, cur, null, tax, jm, mainCategories.First(), p, ref languages, productPropertiesIDs, productPropertiesValueIDs);
                }
                // Reached after both add and update, whether or not the shop call succeeded; a
                // progress message is logged every tenth product.
                Log.StatusPerformStep(++i);

                if (i % 10 == 0)
                    Log.Tip("Wysłano " + i + " produktów");
            }

            Log.Tip("Wysyłanie na sklep towarów z rodzinami");
            i = 0;
            //pobieramy ponownie towary ze sklepu
            prods = iStoreLib.getProducts();

            //dodawanie lub uaktualnianie produktu, ktory jest rodziną innych produktów.
            var produktyRodziny = produkty.Where(p => !String.IsNullOrEmpty(p.Rodzina)).GroupBy(p => new { p.Rodzina, p.CenaBrutto }).Select(prod => new { prod.Key.Rodzina, prod.Key.CenaBrutto }).ToList();
            Log.StatusReset();
            Log.StatusMax(produktyRodziny.Count);
            foreach (var produktrodziny in produktyRodziny)
            {
                // All XML goods of this family at this price; they are passed together to
                // saveVariant.
                List<Towar> towaryRodziny = produkty.Where(a => a.Rodzina == produktrodziny.Rodzina && a.CenaBrutto == produktrodziny.CenaBrutto).ToList();
                // A shop product counts as the family when its first name equals the family name
                // and its gross price equals the group price as a float. Names.First throws for a
                // shop product with no names.
                Product rodzinaNaSklepie = prods.FirstOrDefault(a => a.Names.First().Name == produktrodziny.Rodzina && a.Brutto == (float)produktrodziny.CenaBrutto);
                if (rodzinaNaSklepie == null)
                {
                    // When the family is missing it is created from its first member, with the
                    // same producer, VAT and category checks as in the first stage.
                    Towar produkt = towaryRodziny.First();
                    Log.Tip(String.Format("Towaru o symbolu {0} nie ma na sklepie.", produkt.Symbol));

                    Producer producer = dodaniProducenci.FirstOrDefault(a => a.Name == produkt.ProducentNazwa.ToLower());
                    //Jezeli nie ma na sklepie producenta
                    if (producer == null)
                    {
                        Log.Error("Nie znaleziono producenta dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }
                    //Znajdujemy id stawki VAT na sklepie
                    Tax tax = taxs.FirstOrDefault(a => a.Rate == (float)produkt.StawkaVAT);
                    if (tax == null)
                    {
                        Log.Error("Nie znaleziono stawki VAT dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }

                    //Znajdujemy ID kategori dla produktu
                    string fullhashpath;
                    var categoryId = iStoreHelper.ZnajdźKategorie(categories, dodaneKategorie, produkt.NazwaGrupy, out fullhashpath);
                    if (categoryId == 0)
                    {
                        Log.Error("Nie znaleziono kategorii dla towaru " + produkt.Symbol);
                        Log.StatusPerformStep(++i);
                        continue;
                    }
                    //Znajdujemy ID kategori  (bez kategori głównej) dla produktu
                    List<int> allcategoryId = new List<int>(100);
                    foreach (string item in produkt.NazwaGrupy.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string hashpath = "";
                        int catId = iStoreHelper.ZnajdźKategorie(categories, dodaneKategorie, item, out hashpath);
                        if (catId != 0)
                            allcategoryId.Add(catId);
                    }
                    //Pobieramy obiekt jednostki na miarę z konfiguracji
                    Unit jm = units.FirstOrDefault(a => a.Symbol == Konfiguracja.DomyslnaJednostkaMiary);
                    if (jm == null)
                        jm = units.First();
                    //Pobieramy obiekt waluty na miarę konfiguracji
                    Currency cur = currency.FirstOrDefault(a => a.Symbol == Konfiguracja.DomyślnaWaluta);
                    if (cur == null)
                        cur = currency.First();

                    List<int> productPropertiesIDs = iStoreHelper.ZnajdźCechyDlaProduktu(lang, produkt, ref cechy);
                    List<int> productPropertiesValueIDs = iStoreHelper.ZnajdźWartościCechyDlaProduktu(lang, produkt, ref cechy, productPropertiesIDs);
                    int idTowar = iStoreLib.addProduct(produkt, allcategoryId, producer, cur, null, tax, jm, mainCategories.First(), ref languages, productPropertiesIDs, productPropertiesValueIDs);
                    if (idTowar > 0)
                    {
                        if (produkt.ID != null)
                            TabelaIdentyfikatorowHelpers.DodajIdentyfikator(produkt.ID, idTowar, produkt.Provider);
                        produkt.IDSklepu = idTowar;
                        // The name is changed only after addProduct, so the shop got the member's
                        // own name. The Towar object in produkty now carries the family name,
                        // which lets the lookup below find it by family name.
                        produkt.NazwaTowaru = produkt.Rodzina;
                        Log.Tip(String.Format("Towar o symbolu {0} został dodany poprawnie, ma ID {1}", produkt.Symbol, idTowar.ToString()));
                        dodaneProdukty.Add(produkt);
                    }
                    else
                        Log.Tip(String.Format("Towar o symbolu {0} nie został dodany poprawnie", produkt.Symbol));
                }
                // When the family was created in this run, the freshly added shop product is read
                // back, so that its variants can be saved against it, and joins the list that the
                // photo pass searches.
                Towar towarWzorzec = dodaneProdukty.FirstOrDefault(a => a.CenaBrutto == produktrodziny.CenaBrutto && a.NazwaTowaru == produktrodziny.Rodzina);
                // Only a product added in this run and given a shop id is read back; an existing
                // family keeps the rodzinaNaSklepie found above.
                if (towarWzorzec != null)
                    if (towarWzorzec.IDSklepu != null)
                        prods.Add(rodzinaNaSklepie = iStoreLib.GetProduct((int)towarWzorzec.IDSklepu));

                // Variants are saved only when a family product exists or was just created; the
                // positive return value is only used for logging.
                if (rodzinaNaSklepie != null)
                {
                    //save variants
                    int idProduktuWPrestashop = iStoreLib.saveVariant(rodzinaNaSklepie, towaryRodziny, cechy, lang);
                    if (idProduktuWPrestashop > 0)
                        Log.Tip(String.Format("Towar o symbolu {0} został zaktualizowany poprawnie", rodzinaNaSklepie.Symbol));
                }
                Log.StatusPerformStep(++i);
            }
            // The photo stage runs over all goods, including zero-price products and family
            // members that the earlier stages skipped.
            Log.Tip("Synchronizowanie zdjęć");
            Log.StatusReset();
            Log.StatusMax(produkty.Count);
            int j = 0;
            // Photos already on the shop; passed by ref so each upload is recorded and later goods
            // see it.
            var listaZdjecTowarow = iStoreHelper.ListaIDZdjecNaSklepie();
            //synchornziacja zdjęć produktów
            foreach (Towar produkt in produkty)
            {
                Product p = null;
                // Same ID-or-Symbol lookup as the first stage, now in the refreshed list, so goods
                // that were never added get no photos.
                if (produkt.ID != null && produkt.ID > 0)
                {
                    var idTowarSklep = TabelaIdentyfikatorowHelpers.PobierzIdentyfikator(produkt.ID, produkt.Provider);
                    p = prods.FirstOrDefault(a => a.Id == idTowarSklep);
                }
                else
                    p = prods.FirstOrDefault(a => a.Symbol == produkt.Symbol);
                if (p != null)
                {
                    SynchronizujZdjecia(produkt, p, ref listaZdjecTowarow);
                }

                Log.StatusPerformStep(++j);
            }
            //Koniec
        }

        /// <summary>
        /// Synchornizacja zdjec
        /// </summary>
        /// <param name="produkt"></param>
        /// <param name="p"></param>
        /// <param name="listaIDZdjec"></param>
        private void SynchronizujZdjecia(Towar produkt, Product p, ref List<ZdjecieTowaru> listaIDZdjec)
        {
            if (produkt != null)
            {
                // Only the first successful upload to a product with no images gets the flag. For
                // example, with no images and three files, the first addPhoto gets true and the
                // next two get false.
                bool przypiszDoCalosci = p.ImagesIds.Length == 0;

                foreach (var fileName in produkt.Zdjęcia)
                {

                    // The lower-cased file name is what gets encoded and sent; an empty encoding
                    // skips the file.
                    string itemData = iStoreLib.EncodeTo64(fileName.ToLower());

                    // The duplicate check uses the shop product id and the file name as given, so
                    // each file is uploaded at most once per product across runs.
                    var zdjecia = listaIDZdjec.Where(a => a.IDTowaru == p.Id && a.NazwaPliku == fileName).ToList();
                    if (zdjecia.Count == 0 && !string.IsNullOrEmpty(itemData))
                    {
                        int idzdjecia = iStoreLib.addPhoto(itemData, (int)p.Id, przypiszDoCalosci);
                        if (idzdjecia > 0)
                        {
                            // The helper's returned list replaces the caller's through ref, so a
                            // second identical name later in the same call is not uploaded again.
                            listaIDZdjec = iStoreHelper.DodajIDZdjecia(idzdjecia, (int)p.Id, fileName, listaIDZdjec); ;
                            przypiszDoCalosci = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update-only: goods not found on the shop are passed over without a log entry, and
        /// families not found are not created. No categories or producers are added, and the
        /// nazwaPliku argument is not read.
        /// </summary>
        public void ZaimportujMałąPaczkęNaSklepie(string nazwaPliku)
        {
            Log.Tip("Uruchomienie importu małej paczki po stronie sklepu");
            List<Product> produkty = iStoreLib.getProducts();
            List<Language> languages = iStoreLib.getLanguages();
            List<ShopProductProperty> cechy = iStoreLib.getAllProductProperties();
            string lang = iStoreHelper.PobierzSymbolDomyślnegoJęzyka(ref languages);
            List<Towar> produktyXml = Helpers.ListaTowarowMałyXML();
            iStoreHelper.SynchronizujCechy(ref produktyXml, ref languages);

            Log.StatusMax(produktyXml.Count);
            Log.Tip("Aktualizowanie na sklepie towarów bez rodzin");
            int i = 0;
            foreach (Towar produkt in produktyXml)
            {
                // Same skip rule as the large import: zero price or family members.
                if (produkt.CenaBrutto == 0 || !String.IsNullOrEmpty(produkt.Rodzina))
                {
                    Log.StatusPerformStep(++i);
                    continue;
                }
                Product p = null;
                if (produkt.ID != null && produkt.ID > 0)
                {
                    var idTowarSklep = TabelaIdentyfikatorowHelpers.PobierzIdentyfikator(produkt.ID, produkt.Provider);
                    p = produkty.FirstOrDefault(a => a.Id == idTowarSklep);
                }
                else
                    p = produkty.FirstOrDefault(a => a.Symbol == produkt.Symbol);
                if (p != null)
                {
                    Log.Tip(String.Format("Towar o symbolu {0} jest na sklepie, zostanie zaktualizowany.", produkt.Symbol));
                    // Uses the short saveProduct overload, which receives only the XML product,
                    // the shop product and the languages.
                    iStoreLib.saveProduct(produkt, p, ref languages);
                }
                Log.StatusPerformStep(++i);
                if (i % 10 == 0)
                    Log.Tip("Wysłano " + i + " produktów");
            }
            Log.Tip("Aktualizowanie na sklepie towarów z rodzinami");
            i = 0;

            //dodawanie lub uaktualnianie produktu, ktory jest rodziną innych produktów.
            var produktyRodziny = produktyXml.Where(p => !String.IsNullOrEmpty(p.Rodzina)).GroupBy(p => new { p.Rodzina, p.CenaBrutto }).Select(prod => new { prod.Key.Rodzina, prod.Key.CenaBrutto }).ToList();
            Log.StatusReset();
            Log.StatusMax(produktyRodziny.Count);
            foreach (var produktrodziny in produktyRodziny)
            {
                List<Towar> towaryRodziny = produktyXml.Where(a => a.Rodzina == produktrodziny.Rodzina && a.CenaBrutto == produktrodziny.CenaBrutto).ToList();
                // Same name-and-price match as the large import; the product list is not fetched
                // again here, so it is the state at the start of the method.
                Product rodzinaNaSklepie = produkty.FirstOrDefault(a => a.Names.First().Name == produktrodziny.Rodzina && a.Brutto == (float)produktrodziny.CenaBrutto);
                //save variants
                if (rodzinaNaSklepie != null)
                    iStoreLib.saveVariant(rodzinaNaSklepie, towaryRodziny, cechy, lang);
                Log.StatusPerformStep(++i);
            }
        }

        /// <summary>
        /// Builds one XML document of orders by string concatenation and writes it out in a single
        /// call at the end.
        /// </summary>
        public void PobierzZamowienia()
        {
            var languages = iStoreLib.getLanguages();
            // Prefers a language named "polski", otherwise the first language; First throws if the
            // shop returns no languages. Its symbol selects delivery and payment names.
            var language = languages.FirstOrDefault(a => a.Name == "polski");
            // Nothing in this method writes the last imported id back to the configuration.
            int ostatniId = Konfiguracja.OstatnieZaimportowaneZamowienie;
            string symbolJęzyka = language != null ? language.Symbol : languages.First().Symbol;
            // Asks for the orders after the last imported id. With 0 stored it lists the whole
            // date range of getOrders.
            var orders = iStoreLib.getOrdersFrom(ostatniId);
            string result = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
            result += "<zamowienia>";
            foreach (var order in orders)
            {
                String products = "";
                foreach (var position in order.Positions)
                {
                    // Both name and base unit receive the unit symbol and the conversion factor is
                    // fixed at 1; positions without a unit get no unit element.
                    String databuilder = "";
                    if (position.Product.Unit != null)
                    {
                        databuilder =
                            String.Format("<jednostka_miary>\r\n" +
                                      "<nazwa><![CDATA[{0}]]></nazwa>\r\n" +
                                      "<jednostka_podstawowa><![CDATA[{1}]]></jednostka_podstawowa>\r\n" +
                                      "<przelicznik>{2}</przelicznik>\r\n" +
                                      "</jednostka_miary>",
                                      position.Product.Unit.Symbol, position.Product.Unit.Symbol, 1
                                      );
                    }
                    String properties = "";
                    // Each position property becomes a custom field made from the first name of
                    // the property and the first name of its value.
                    foreach (OrderPositionProperty item in position.Properties)
                    {
                        properties += String.Format("\n\t\t\t<pole>" +
                                      "\n\t\t\t\t<nazwa><![CDATA[{0}]]></nazwa>" +
                                      "\n\t\t\t\t<wartosc><![CDATA[{1}]]></wartosc>" +
                                      "\n\t\t\t</pole>", item.Name.Names.First().Name, item.Value.Names.First().Name);
                    }
                    // The custom fields element is written only when at least one property exists.
                    databuilder += string.IsNullOrEmpty(properties) ? "" : String.Format("<pola_wlasne>{0}</pola_wlasne>", properties);
                    // Line totals are unit price times quantity, for example netto 10 and quantity
                    // 3 give 30. Numbers are formatted with the current culture, so the decimal
                    // separator follows it.
                    products += String.Format("\r\n<produkt>" +
                        "\r\n\t\t\t\t\t\t<id></id>" +
                        "\r\n\t\t\t\t\t\t<indeks><![CDATA[{0}]]></indeks>" +
                        "\r\n\t\t\t\t\t\t<nazwa><![CDATA[{1}]]></nazwa>" +
                        "\r\n\t\t\t\t\t\t<ilosc>{2}</ilosc>" +
                        "\r\n\t\t\t\t\t\t<netto_jedn>{3}</netto_jedn>" +
                        "\r\n\t\t\t\t\t\t<brutto_jedn>{4}</brutto_jedn>" +
                        "\r\n\t\t\t\t\t\t<netto>{5}</netto>" +
                        "\r\n\t\t\t\t\t\t<brutto>{6}</brutto>" +
                        "\r\n                        {7}" +
                        "\r\n\t\t\t\t\t</produkt>", position.Product.Symbol, position.Name, position.Quantity, position.Netto, position.Brutto,
                position.Netto * position.Quantity, position.Brutto * position.Quantity, databuilder);
                }
                // The delivery price goes into the delivery brutto field, while the delivery netto
                // and the company field receive empty strings.
                string deliveryPrice = order.DeliveryPrice.ToString();
                // A delivery or payment with no name in the chosen language is written empty.
                string deliveryCompany = order.DeliveryCompany.Name.FirstOrDefault(a => a.Symbol == symbolJęzyka)?.Name;
                string paymentMethod = order.PaymentServiceType.Names.FirstOrDefault(a => a.Symbol == symbolJęzyka)?.Name;

                // The NIP and the payment name are escaped with SecurityElement.Escape, while
                // other client text goes through Helpers.TekstDoCDATA inside CDATA sections.
                // Placeholders 3, 12 and 17 receive empty strings, and the document type is
                // written empty.
                result += String.Format("\r\n        <zamowienie>" +
                "\r\n\t\t\t\t<numer>{0}</numer>" +
                "\r\n\t\t\t\t<kwota_brutto>{1}</kwota_brutto>" +
                "\r\n\t\t\t\t<kwota_netto>{2}</kwota_netto>" +
                "\r\n\t\t\t\t<klient>\t\t\t\t\t" +
                "\r\n\t\t\t\t\t<firma><![CDATA[{3}]]></firma>" +
                "\r\n\t\t\t\t\t<nip>{4}</nip>" +
                "\r\n\t\t\t\t\t<imie_nazwisko><![CDATA[{5}]]></imie_nazwisko>" +
                "\r\n\t\t\t\t\t<adres><![CDATA[{6}]]></adres>" +
                "\r\n\t\t\t\t\t<kod_pocztowy><![CDATA[{7}]]></kod_pocztowy>" +
                "\r\n\t\t\t\t\t<miasto><![CDATA[{8}]]></miasto>" +
                "\r\n\t\t\t\t\t<panstwo><![CDATA[{9}]]></panstwo>" +
                "\r\n\t\t\t\t\t<email><![CDATA[{10}]]></email>" +
                "\r\n                    <telefon><![CDATA[{18}]]></telefon>" +
                "\r\n\t\t\t\t</klient>" +
                "\r\n                {17}" +
                "\r\n                <produkty>{11}</produkty>" +
                "\r\n                <wysylka>" +
                "\r\n\t\t\t\t\t<netto>{12}</netto>" +
                "\r\n\t\t\t\t\t<brutto>{13}</brutto>" +
                "\r\n\t\t\t\t\t<nazwa><![CDATA[{14}]]></nazwa>" +
                "\r\n\t\t\t\t</wysylka>" +
                "\r\n\t\t\t\t<platnosc_nazwa>{15}</platnosc_nazwa>" +
                "\r\n\t\t\t\t<uwagi><![CDATA[{16}]]></uwagi>" +
                "\r\n                <typ_dokumentu><![CDATA[]]></typ_dokumentu>" +
                "\r\n    </zamowienie>", order.Id, order.Brutto, order.Netto, "", SecurityElement.Escape(order.Client.Nip), Helpers.TekstDoCDATA(order.Client.ContactAddress.FirstName + " " + order.Client.ContactAddress.LastName),
               Helpers.TekstDoCDATA(order.Client.ContactAddress.Street), Helpers.TekstDoCDATA(order.Client.ContactAddress.Postcode), Helpers.TekstDoCDATA(order.Client.ContactAddress.City), Helpers.TekstDoCDATA(order.Client.ContactAddress.CountrySymbol),
               Helpers.TekstDoCDATA(order.Client.Email), products, "", deliveryPrice, Helpers.TekstDoCDATA(deliveryCompany), SecurityElement.Escape(paymentMethod), Helpers.TekstDoCDATA(order.Comments), "", Helpers.TekstDoCDATA(order.Client.Phone)
                    );
            }
            result += "</zamowienia>";
            // Overwrites any earlier zamowienia.xml in the profile folder; File.WriteAllText
            // writes UTF-8, matching the declared encoding.
            File.WriteAllText(Konfiguracja.KatalogWybranegoProfilu + "zamowienia.xml", result);
        }

        /// <summary>
        /// Czy import zdjęć odbywa się po stronie sklepu
        /// </summary>
        /// <returns></returns>
        public bool ImportZdjecPoStronieSklepu()
        {
            return true;
        }
        /// <summary>
        /// No payment mapping is offered; an empty dictionary is returned.
        /// </summary>
        public Dictionary<string, string> RodzajePlatnosci()
        {
            return new Dictionary<string, string>(0);
        }

        /// <summary>
        /// Pobierz listę ustawień
        /// </summary>
        /// <returns></returns>
        public List<Control> PobierzListeUstawien()
        {
            // A single settings tab control is given to the host.
            return new List<Control>(1) { new TabKonfiguracja1() };
        }

        /// <summary>
        /// Pobierz listę zdjęc znajdujących się na sklepie
        /// </summary>
        /// <returns></returns>
        public List<string> PobierzListeZdjec()
        {
            // No shop photo list is returned, while ImportZdjecPoStronieSklepu reports true and
            // photos are uploaded during the large import.
            return new List<string>(0);
        }

        /// <summary>
        /// Czy Sklep obsługuje pobieranie zamówień
        /// </summary>
        /// <returns></returns>
        public bool ObsługujePobieranieZamówień()
        {
            return true;
        }

        public bool AdresSklepuBezFormatowania()
        {
            return true;
        }

        /// <summary>
        /// Empty body; status synchronization is also reported as unsupported below.
        /// </summary>
        public void ZmienStatusyZamowien(List<ZamowienieGlobal> listaZamowien)
        {
        }

        public string AdresZmianyStatusuZamowienia(string id)
        {
            return "";
        }

        public bool ObsługujeSynchronizacjęStatusówZamówień()
        {
            return false;
        }


        #endregion

        #region Metody Pomocnicze - obsługa wymiany danych

        /// <summary>
        /// Czy Sklep obsługuje pobieranie dostaw
        /// </summary>
        /// <returns></returns>
        public bool ObsługujePobieranieDostaw()
        {
            return true;
        }

        /// <summary>
        /// Pobranie Dostaw ze sklepu
        /// </summary>
        /// <returns></returns>
        public List<string> PobierzDostawy()
        {
            // The shop is queried only when an address is configured; otherwise an empty list is
            // returned without a call. Each delivery contributes its first name.
            if (!String.IsNullOrEmpty(Konfiguracja.AdresSklepu))
                return iStoreLib.getDelivery().Select(a => a.Name.First().Name).ToList();
            else
                return new List<string>(0);
        }

        /// <summary>
        /// Wysyła polecenie usunięcia producentów
        /// </summary>
        public void UsunProducentow()
        {
            // This and the three removal methods below only show a message box and change nothing
            // on the shop.
            System.Windows.Forms.MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        /// <summary>
        /// Usuwa wszystkie kategoria ze sklepu
        /// </summary>
        public void UsunKategorie()
        {
            System.Windows.Forms.MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        /// <summary>
        /// Usuwa wszystkie towary ze sklepu
        /// </summary>
        public void UsunTowary()
        {
            System.Windows.Forms.MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        /// <summary>
        /// Usuwa wszystkie zdjęcia ze sklepu
        /// </summary>
        public void UsunZdjecia()
        {
            System.Windows.Forms.MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        /// <summary>
        /// Czy sklep obsługuje pobieranie płatności
        /// </summary>
        /// <returns></returns>
        public bool ObsługujePobieraniePlatnosci()
        {
            return true;
        }

        /// <summary>
        /// Pobiera z sklepu nazwy sposobów płatności
        /// </summary>
        /// <returns></returns>
        public List<string> PobierzPlatnosci()
        {
            // Unlike the delivery list there is no address check here; each payment contributes
            // its first name.
            return iStoreLib.getPayments().Select(a => a.Names.First().Name).ToList();
        }

        /// <summary>
        /// Czy sklep obsługuje pobieranie kateogrii
        /// </summary>
        /// <returns></returns>
        public bool ObsługujePobieranieKategorii()
        {
            return true;
        }

        /// <summary>
        /// Pobiera Listę kategorii ze sklepu
        /// </summary>
        /// <returns></returns>
        public List<string> PobierzListeKateogrii()
        {
            // Returns the keys of the same normalized category dictionary used by the large
            // import.
            var kategoriapobrane = iStoreLib.getCategories();
            var sklepowa = iStoreHelper.StworzNormalnaListeZKategoriami(kategoriapobrane);
            return sklepowa.Select(a => a.Key).ToList();
        }

        public bool WymagaCechDlaMalejpaczki()
        {
            return true;
        }

        public List<Towar> PobierzTowary()
        {
            // Goods are never read from the shop; an empty list is returned.
            return new List<Towar>(0);
        }

        #endregion
    }
}
