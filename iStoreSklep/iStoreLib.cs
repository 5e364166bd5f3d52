/*
 * Static helpers that read and write shop data through one shared IstoreApi_SalesManagerApiService
 * client: taxes, units, currencies, producers, categories, products with their variants, product
 * properties, photos and orders. Every remote call except doLogin passes Klucz, a session key
 * fetched on first use and cached in a static field, so callers need no login step of their own.
 * Product and order ID lists are read page by page until a short page arrives, and then each
 * record is fetched by its ID. Write methods build request objects from a Towar plus lookup
 * objects the caller has already resolved. They copy names and descriptions once per shop
 * language, and most of them log failures and return 0 instead of throwing. Photo files are looked
 * up in the profile folders and re-encoded as base64 JPEG before upload.
 */
using iStoreSklep.test;
using SynchronizatorECommerce2Ksiegowy;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services.Protocols;
using static SynchronizatorECommerce2Ksiegowy.Konfiguracja;
      
namespace iStoreSklep
{
    /// <summary>
    /// All state is held in static fields, so every caller in the process shares one client, one
    /// session key and one cached status list.
    /// </summary>
    public static class iStoreLib
    {
        /// <summary>
        /// Backing field for API; it stays null until the first access to API creates the client.
        /// </summary>
        static IstoreApi_SalesManagerApiService api;
        /// <summary>
        /// Session key returned by doLogin, cached so that each later call reuses it instead of
        /// logging in again.
        /// </summary>
        static string klucz;
        /// <summary>
        /// Order statuses cached by ListaStatusow after their first download; nothing in this class
        /// clears the cache.
        /// </summary>
        static List<OrderStatus> _listaStatusow;

        /// <summary>
        /// Creates the client on first access and returns the same instance afterwards.
        /// </summary>
        public static IstoreApi_SalesManagerApiService API { get { if (api == null) { api = new IstoreApi_SalesManagerApiService();} return api; } }

        public static string Klucz { get {
                if (String.IsNullOrEmpty(klucz)) {
                    // Logs in with the FTP login, the FTP password and the shop address from
                    // Konfiguracja. If doLogin returns null or an empty string, the next read of
                    // Klucz tries to log in again.
                    klucz = API.doLogin(LoginFTP, HasloFTP, AdresSklepu, "YOUR_APP_KEY", 0);
                }
                return klucz;
            }
            set
            {
                // Lets callers replace the cached key. Setting it to null or an empty string makes
                // the next read of Klucz log in again.
                klucz = value;
            }
        }
        #region Lista
        /// <summary>
        /// Pobiera dostępne w sklepie stawki podatków
        /// </summary>
        /// <returns></returns>
        public static List<Tax> getTaxes(){
            Log.Tip("Pobieranie wartości podatków");
            List<Tax> taxes = API.getTaxes(Klucz).ToList() ;
            return taxes;
        }
        /// <summary>
        /// Pobiera dostępne w sklepie rodzaje dostaw
        /// </summary>
        /// <returns></returns>
        public static List<DeliveryCompany> getDelivery()
        {
            Log.Tip("Pobieranie dostaw");
            var AvailableDelivery = API.getDeliveryCompany(Klucz);
            return AvailableDelivery.ToList(); ;
        }
        /// <summary>
        /// Pobiera dostępne w sklepie rodzaje płatności
        /// </summary>
        /// <returns></returns>
        public static List<PaymentServiceType> getPayments()
        {
            Log.Tip("Pobieranie płatności");
            var AvailablePayments =  API.getPayments(Klucz);
            return AvailablePayments.ToList(); ;
        }
        /// <summary>
        /// Pobiera listę dostępnych w sklepie jednostek produktu
        /// </summary>
        /// <returns></returns>
        public static List<Unit> getUnits()
        {
            Log.Tip("Pobieranie jednostek");
            List<Unit> jednostki = API.getUnits(Klucz).ToList();
            return jednostki;
        }
        /// <summary>
        /// Pobiera listę dostępnych w sklepie kategorii
        /// </summary>
        /// <returns></returns>
        public static List<Category> getCategories()
        {
            Log.Tip("Pobieranie drzewa kategorii");
            var kategorie = API.getCategoryTree(Klucz);
            return kategorie.ToList();

        }
        /// <summary>
        /// Pobiera listę dostępnych w sklepie producentów
        /// </summary>
        /// <returns></returns>
        public static List<Producer> getProducersAPI()
        {
            Log.Tip("Pobieranie producentów");
            var producenci = API.getProducers(Klucz).ToList();
            foreach (Producer producer in producenci)
            {
                // Names are lower-cased in the objects returned, so callers compare them in lower
                // case, the same way as the keys built by getProducers.
                producer.Name = producer.Name.ToLower();
            }
            return producenci;
            
        }
        public static Dictionary<string, int> getProducers()
        {
            Log.Tip("Pobieranie producentów");
            var producenci = API.getProducers(Klucz);
            // Maps each lower-cased producer name to its shop ID. Two producers whose names differ
            // only in letter case give the same key, and Dictionary.Add throws on that duplicate.
            var dict = new Dictionary<string, int>(producenci.Length);
            foreach (Producer producer in producenci)
            {
                // Id.Value throws InvalidOperationException for a producer that has no ID.
                dict.Add(producer.Name.ToLower(),producer.Id.Value);
                
            }
            return dict;

        }
        /// <summary>
        /// Pobiera dostępne w sklepie waluty
        /// </summary>
        /// <returns></returns>
        public static List<Currency> getCurrencies()
        {
            Log.Tip("Pobieranie walut");
            List<Currency> waluty = API.getCurrencies(Klucz).ToList();
            return waluty;
        }

        public static List<MainCategory> getMainCategories()
        {
            Log.Tip("Pobieranie kategorii głównych");
            List<MainCategory> kategorieGłówne = API.getMainCategories(Klucz).ToList();
            return kategorieGłówne;
        }
        public static test.Image getImage(int idtowaru)
        {
            try
            {
                // Any exception from the service is logged, and null is returned in its place, so
                // callers must treat null as "no photo".
                var image = API.getImage(Klucz, idtowaru);
                return image;

            }
            catch (Exception e)
            {
                Log.Error(String.Format("Nie udało się pobrać zdjęcia dla towaru o ID {0} z powodu błędu: {1}", idtowaru, e.Message),e);
                return null;
            }
        }
        #endregion

        
        #region produkty
        /// <summary>
        /// Pobiera dostępne w sklepie produkty
        /// </summary>
        /// <returns></returns>
        public static List<Product> getProducts() 
        {
            Log.Tip("Pobieranie identyfikatorów towarów");
            // Downloads the complete ID list first. This gives the progress total before any
            // product is fetched one by one.
            var IDTowarow = getProductsIDs();
            var towary = new List<Product>(IDTowarow.Count);
            Log.Tip(String.Format("Pobieranie towarów: {0}", IDTowarow.Count));
            Log.StatusReset();
            Log.StatusMax(IDTowarow.Count);
            // Step counter for the progress status. It is advanced once per ID, whether the
            // download of that product succeeded or not.
            int i = 0;
            Product towar;
            foreach (int id in IDTowarow)
            {
                try
                {
                    towar = API.getProduct(Klucz, id);
                    towary.Add(towar);
                }
                catch (Exception) {
                    // A product that fails to download is logged and left out, so the returned
                    // list can be shorter than the ID list.
                    Log.Error("Nie udało się pobrać danych dla towaru o ID " + id);
              
                }
                Log.StatusPerformStep(++i);
            }
            return towary;

        }
        /// <summary>
        /// Zwraca towar o podanym ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Product GetProduct(int id)
        {
            // No error handling here: any exception from getProduct reaches the caller.
            return API.getProduct(Klucz, id);
        }
        /// <summary>
        /// Pobiera z serwera ID istniejących towarów
        /// </summary>
        /// <returns></returns>
        public static List<int> getProductsIDs()
        {
            
            // Pages are requested from offset 1 in blocks of 100. For example, 250 products give
            // calls at 1, 101 and 201; the last call returns 50 IDs and ends the loop. With
            // exactly 200 products, a third call returns an empty page and ends it.
            List<int> IDTowarow = new List<int>(1000000);
            int start = 1;
            while (true)
            {
                var tempIDTowarow = API.getProducts(Klucz, start, 100);
                IDTowarow.AddRange(tempIDTowarow.ToList());
                // A page shorter than the requested 100 is taken as the last one.
                if (tempIDTowarow.Length < 100)
                {
                    break;
                }
                else
                {
                    start = start + 100;
                }

            }

            return IDTowarow;
        }
        #endregion produkty

        #region statusy
        /// <summary>
        /// Loads the shop's order statuses on the first read and keeps them for the rest of the
        /// process.
        /// </summary>
        static List<OrderStatus> ListaStatusow { get { 
                if (_listaStatusow == null)
                {
                    _listaStatusow = API.getOrderStatuses(Klucz).ToList();
                }
                return _listaStatusow; 
            } }



        #endregion

        public static bool changeOrderStatus(int idzamowienia, int status, Order order)
        {
            // The status argument is matched against OrderStatus.Status, and the matching entry's
            // Id is what the service receives. An unknown status is logged and returns false
            // without any call.
            var NowyStatus = ListaStatusow.FirstOrDefault(a => a.Status == status);
            if (NowyStatus == null)
            {
                Log.Error("Nie znaleziono statusu " + status);
                return false;
            }
            // Sends today's date formatted with ToShortDateString in the current culture, two
            // empty strings, and the delivery company ID of the given order. order.DeliveryCompany
            // must therefore be set. The boolean result from the service is returned unchanged.
            var ret = API.doChangeOrderStatus(Klucz, idzamowienia, NowyStatus.Id, System.DateTime.Now.ToShortDateString(), "", order.DeliveryCompany.Id, "");

            return ret;
        }
        public static int addPhoto(string zdjecieBase64, int idTowaru, bool główne)
        {
            try
            {
                // The Main flag is set from główne; the result of doImage is passed back to the
                // caller as it is.
                var res = API.doImage(Klucz, new test.Image() { Data = zdjecieBase64, Main = główne }, idTowaru);
                return res;
            }
            catch (Exception e)
            {
                // Any failure is logged and reported as 0, so 0 means "photo not added".
                Log.Error(String.Format("Nie udało się dodać zdjęcia do towaru o ID {0} z powodu błędu: {1}", idTowaru, e.Message), e);
                return 0;
            }
        }
        private static string ZnajdzSciezke(String nazwaPliku)
        {
            // Lookup order: the profile folder, then the provider's "<name>_zdjecia" subfolder,
            // then any known file whose path ends with a separator and the name. The first hit wins.
            if (System.IO.File.Exists(KatalogWybranegoProfilu + nazwaPliku))
            {
                return KatalogWybranegoProfilu + nazwaPliku;
            }
            else if (System.IO.File.Exists(KatalogWybranegoProfilu + Program.Providerzy[Prowajder].Nazwa().ToLower()+"_zdjecia\\" + nazwaPliku))
            {
                return KatalogWybranegoProfilu + Program.Providerzy[Prowajder].Nazwa().ToLower() + "_zdjecia\\" + nazwaPliku;
            }
            else if (Helpers.ListaPlikow.FirstOrDefault(a => a.EndsWith(System.IO.Path.DirectorySeparatorChar + nazwaPliku)) != null)
            {
                return Helpers.ListaPlikow.FirstOrDefault(a => a.EndsWith(System.IO.Path.DirectorySeparatorChar + nazwaPliku));
            }
            // Second pass with underscores turned into spaces. For example, "foto_1.jpg" is
            // searched again as "foto 1.jpg" in the same three places.
            nazwaPliku = nazwaPliku.Replace("_", " ");
            if (System.IO.File.Exists(KatalogWybranegoProfilu + nazwaPliku))
            {
                return KatalogWybranegoProfilu + nazwaPliku;
            }
            else if (System.IO.File.Exists(KatalogWybranegoProfilu + Program.Providerzy[Prowajder].Nazwa().ToLower()+ "_zdjecia\\" + nazwaPliku))
            {
                return KatalogWybranegoProfilu + Program.Providerzy[Prowajder].Nazwa().ToLower() + "_zdjecia\\" + nazwaPliku;
            }
            else if (Helpers.ListaPlikow.FirstOrDefault(a => a.EndsWith(System.IO.Path.DirectorySeparatorChar + nazwaPliku)) != null)
            {
                return Helpers.ListaPlikow.FirstOrDefault(a => a.EndsWith(System.IO.Path.DirectorySeparatorChar + nazwaPliku));
            }

            // An empty string means the file was not found; EncodeTo64 checks for it.
            return "";
        }

        /// <summary>
        /// Koduje obraz z podanego pliku na base64 string używany to przesyłania do iStore
        /// </summary>
        /// <param name="toEncode">Nazwa pliku ze zdjęciem</param>
        /// <returns></returns>
        public static string EncodeTo64(string toEncode)
        {
            string returnValue = "";
            try
            {
                // A missing file is turned into an exception, so it takes the same
                // log-and-return-empty path as a decode failure.
                string pathFind = ZnajdzSciezke(toEncode);
                if (String.IsNullOrEmpty(pathFind))
                {
                    throw new Exception("Nie znaleziono pliku ze zdjęciem o nazwie "+toEncode);
                }
                // The Bitmap is built from an in-memory copy of the bytes, so ReadAllBytes has
                // already closed the file before decoding. Any format GDI+ can read is accepted.
                using (Bitmap bmp1 = new Bitmap(new MemoryStream(File.ReadAllBytes(pathFind))))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The image is always re-encoded as JPEG, whatever the source format; the
                        // JPEG bytes are what get base64-encoded.
                        bmp1.Save(ms, ImageFormat.Jpeg);
                        returnValue = Convert.ToBase64String(ms.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                // On any failure the error is logged and the method returns the initial empty
                // string instead of throwing.
                Log.Error(String.Format("Nie udało się poprawnie zakodować zdjęcia {0} z powodu błędu {1}", toEncode, e.Message));
            }

            return returnValue;

        }
        /// <summary>
        /// Turns an image into a string of width × height characters, row by row: "0" for a pixel
        /// that is fully opaque white (A, R, G and B all 255) and "1" for any other pixel. A 2×2
        /// image with one white pixel gives, for example, "0111".
        /// </summary>
        private static string ConvertoToString(string imagePath)
        {
            string filestring = "";


            Bitmap bmp1 = new Bitmap(imagePath);

            for (int y = 0; y < bmp1.Height; y++)
            {
                for (int x = 0; x < bmp1.Width; x++)
                {
                    if (bmp1.GetPixel(x, y).A.ToString() == "255" && bmp1.GetPixel(x, y).B.ToString() == "255" && bmp1.GetPixel(x, y).G.ToString() == "255" && bmp1.GetPixel(x, y).R.ToString() == "255")
                    {
                        filestring += "0";
                    }
                    else
                    {
                        filestring += "1";
                    }

                }
                filestring = filestring ?? "";
            }

            return filestring;
        }
        public static int addProducer(string producer)
        {
            Log.Tip(String.Format("Dodawanie producenta {0}",producer));
            
            try
            {
                var prod = new Producer();
                prod.Name = producer;
                var p = API.doProducer(Klucz, prod);
                // Returns the ID the server assigned to the new producer; 0 after a logged
                // failure.
                return p.Id.Value;
            }
            catch(Exception e){
                Log.Error(String.Format("Nie udało się dodać producenta {0} z powodu błędu {1}", producer, e.Message),e);
            }
            return 0;

        }
        public static int addCategory(string nazwa, int idnadrzednej,ref List<Language> języki)
        {
            Log.Tip(String.Format("Dodawanie kategorii {0}",nazwa));
            // One entry per shop language goes into each of the four translation lists, all with
            // the same name, because the service expects a value for every language.
            var NameList = new List<TranslationName>(języki.Count);
            var Description = new List<TranslationDescription>(języki.Count);
            var TempNameList = new List<TranslationName>(języki.Count);
            var MnemonicName = new List<TranslationName>(języki.Count);
            foreach (var j in języki)
            {
                NameList.Add(new TranslationName() { Name = nazwa, Symbol = j.Symbol });
                // The description is a single space instead of an empty string.
                Description.Add(new TranslationDescription() { Description = " ", Symbol = j.Symbol });
                TempNameList.Add(new TranslationName() { Name = nazwa, Symbol = j.Symbol });
                MnemonicName.Add(new TranslationName() { Name = nazwa, Symbol = j.Symbol });
            }

            Category c =null;
            try
            {
                // The second argument is 0, and idnadrzednej is passed as the last argument. A
                // null result falls through to return 0 without a log entry.
                c = API.doCategory(Klucz, 0, NameList.ToArray(), Description.ToArray(), TempNameList.ToArray(), MnemonicName.ToArray(), idnadrzednej);
                if (c != null)
                {
                    return c.Id;
                }
            }
            catch (SoapHeaderException e)
            {
                // Server-side header faults log only the fault code name; any other exception logs
                // its message along with the exception.
                Log.Error(String.Format("Nie udało się dodać kategorii {0} z powodu błędu na serwerze: {1}", nazwa, e.Code.Name));
            }
            catch (Exception e)
            {

                Log.Error(String.Format("Nie udało się dodać kategorii {0} z powodu błędu: {1}", nazwa, e.Message),e);
            }

            return 0;
        }
        #region dodawanie towarów
        /// <summary>
        /// Usuwa wszystkie towary z serwera
        /// </summary>
        public static void removeAllProducts()
        {
            // Each ID is deleted in turn with no exception handling, so the first failed delete
            // stops the loop and leaves the remaining products in place.
            var idTowarow = getProductsIDs();

            Log.Tip("Trwa usuwanie towarów");
            Log.StatusReset();
            Log.StatusMax(idTowarow.Count);
            int iterator = 0;
            foreach (int id in idTowarow)
            {
                API.doDeleteProduct(Klucz, id);
                Log.StatusPerformStep(++iterator);
            }
        }
        internal static int addProduct(Towar towar, List<int> idKategorii, Producer producent, Currency waluta, Producer producer, Tax tax, Unit unit, MainCategory main, ref List<Language> języki, List<int> listaCech, List<int> listaWartościCech)
        {
            // When Rodzina is set, it overwrites the caller's Towar.NazwaTowaru, so the product is
            // named after the family, and the caller's object stays changed afterwards.
            if (!String.IsNullOrEmpty(towar.Rodzina))
            {
                towar.NazwaTowaru = towar.Rodzina;
            }   
            var product = new test.Product();
            product.Currency = waluta;
            // Active and Available are true only for positive available stock. Zero or negative
            // stock sends an inactive product.
            product.Active = towar.StanDostepnyTowaru > 0;
            product.Available = towar.StanDostepnyTowaru > 0;
            product.Brutto = (float)towar.CenaBrutto;
            product.CategoriesIds = idKategorii.ToArray();
            product.MainCategory = main;
            product.Producer = producent;
            product.PropertiesIds = listaCech.ToArray();
            // Only the gross promotional price is sent here. With no positive promo price,
            // Promotion is left at its default.
            if (towar.CenaPromocyjnaBrutto > 0)
            {
                product.Promotion = true;
                product.PromotionBrutto = (float)towar.CenaPromocyjnaBrutto;
            }
            //dane wariantu
            var variant = new ProductVariant();
            variant.Available = towar.StanDostepnyTowaru > 0;
            variant.Quantity = (float?)towar.StanDostepnyTowaru;
            variant.ShopProductPropertyValueIds = listaWartościCech.ToArray();

            // Every product is created with exactly one variant, which carries the stock quantity
            // and the given property value IDs.
            ProductVariant[] variants = { variant };
            product.Variants = variants;

            // The short description is the value of the first additional description with tags
            // stripped and HTML entities decoded; with no additional descriptions it is empty.
            string opisKrótki = towar.DodatkoweOpisy.Count > 0 ? HttpUtility.HtmlDecode(iStoreHelper.HtmlRemoval.StripTagsRegexCompiled(towar.DodatkoweOpisy.First().Value)) : "";
            var opisDługi = HttpUtility.HtmlDecode(towar.Opis);
            // The plain description prefers the short one. Otherwise it uses the long description
            // with tags stripped, or a single space when there is no long description.
            var opis = string.IsNullOrEmpty(opisKrótki) ? string.IsNullOrEmpty(opisDługi) ? " " : HttpUtility.HtmlDecode(iStoreHelper.HtmlRemoval.StripTagsRegexCompiled(towar.Opis)) : opisKrótki;
            var opisDlugiString = HttpUtility.HtmlDecode(iStoreHelper.HtmlRemoval.StripTagsRegexCompiled(opisDługi));
            // The HTML description is the encoded long text. The encoded "<br/><br/>" and the
            // plain description are appended only when the stripped long text does not already
            // contain the short one. An empty short description is always "contained", so nothing
            // is appended; a missing long text gives " ".
            var opisHtml = string.IsNullOrEmpty(opisDługi) ? " " : opisDlugiString.Contains(opisKrótki) ? HttpUtility.HtmlEncode(iStoreHelper.StripHTMLDługi(opisDługi)) : HttpUtility.HtmlEncode(iStoreHelper.StripHTMLDługi(opisDługi)) + HttpUtility.HtmlEncode("<br/><br/>") + opis;
            var Description = new List<TranslationDescription>(języki.Count);
            var HtmlDescription = new List<TranslationDescription>(języki.Count);
            var NameList = new List<TranslationName>(języki.Count);



            foreach (var j in języki)
            {
                Description.Add(new TranslationDescription() { Symbol = j.Symbol, Description = opis });
                HtmlDescription.Add(new TranslationDescription() { Symbol = j.Symbol, Description = opisHtml });
                NameList.Add(new TranslationName() { Symbol = j.Symbol, Name = towar.NazwaTowaru });
            }
            product.Description = Description.ToArray();
            product.HTMLDescription = HtmlDescription.ToArray();
            product.Ean = towar.PodstawowyKodKreskowy;
            product.Names = NameList.ToArray();
            product.Netto = (float)towar.CenaNetto;
            // The product is marked new only when a custom field with key "Nowość" has exactly the
            // value "Tak".
            product.New = towar.PolaWlasne.Where(a => a.Key == "Nowość" && a.Value == "Tak").ToList().Count > 0;
            product.Symbol = towar.Symbol;
            product.Tax = tax;
            product.Unit = unit;
            // Weight falls back to 0 when Masa has no value.
            product.Weight = towar.Masa.HasValue ? (float)towar.Masa.Value : 0;

            test.Product p;
            try
            {
                // doProduct both creates and updates. The ID of the returned product is what this
                // method returns; 0 means the failure was logged.
                p = API.doProduct(Klucz, product);
                return p.Id.Value;
            }
            catch (SoapHeaderException e)
            {
                Log.Error(String.Format("Nie udało się dodać towaru o symbolu {0} z powodu błędu na serwerze: {1}",towar.Symbol, e.Code.Name));
            }
            catch (Exception e)
            {

                Log.Error(String.Format("Nie udało się dodać towaru o symbolu {0} z powodu błędu: {1}", towar.Symbol, e.Message),e);
            }

            return 0;

        }
        internal static int saveProduct(Towar towar, List<int> idKategorii, Producer producent, Currency waluta, Producer producer, Tax tax, Unit unit, MainCategory main,Product product, ref List<Language> języki, List<int> listaCech, List<int> listaWartościCech)
        {
                      
            // Overwrites fields on the existing shop product passed in. Fields not set here keep
            // their values from that object when it is sent back through doProduct.
            product.Currency = waluta;
            product.Active = towar.StanDostepnyTowaru > 0;
            product.Available = towar.StanDostepnyTowaru > 0;
            product.Brutto = (float)towar.CenaBrutto;
            product.CategoriesIds = idKategorii.ToArray();
            product.MainCategory = main;
            product.Producer = producent;
            product.PropertiesIds = listaCech.ToArray();
            // Unlike addProduct, both promotional prices must be positive here. When they are not,
            // the promotion is switched off.
            if (towar.CenaPromocyjnaBrutto > 0 && towar.CenaPromocyjnaNetto > 0)
            {
                product.Promotion = true;
                product.PromotionBrutto = (float)towar.CenaPromocyjnaBrutto;
                product.PromotionNetto = (float)towar.CenaPromocyjnaNetto;
            }
            else
            {
                product.Promotion = false;
            }
            //dane wariantu
            var variant = new ProductVariant();
            // Any variants already on the product are replaced by this single variant.
            variant.Available = towar.StanDostepnyTowaru > 0;
            variant.Quantity = (float?)towar.StanDostepnyTowaru;
            variant.ShopProductPropertyValueIds = listaWartościCech.ToArray();

            ProductVariant[] variants = { variant };
            product.Variants = variants;
            
            string opisKrótki = towar.DodatkoweOpisy.Count > 0 ? HttpUtility.HtmlDecode(iStoreHelper.HtmlRemoval.StripTagsRegexCompiled(towar.DodatkoweOpisy.First().Value)) : "";
            var opisDługi = HttpUtility.HtmlDecode(towar.Opis);
            var opis = string.IsNullOrEmpty(opisKrótki) ? string.IsNullOrEmpty(opisDługi) ? " " : HttpUtility.HtmlDecode(iStoreHelper.HtmlRemoval.StripTagsRegexCompiled(towar.Opis)) : opisKrótki;
            var opisDlugiString = HttpUtility.HtmlDecode(iStoreHelper.HtmlRemoval.StripTagsRegexCompiled(opisDługi));
            // The descriptions are built by the same rules as in addProduct.
            var opisHtml = string.IsNullOrEmpty(opisDługi) ? " " : opisDlugiString.Contains(opisKrótki) ? HttpUtility.HtmlEncode(iStoreHelper.StripHTMLDługi(opisDługi)) : HttpUtility.HtmlEncode(iStoreHelper.StripHTMLDługi(opisDługi)) + HttpUtility.HtmlEncode("<br/><br/>") + opis ;
            var Description = new List<TranslationDescription>(języki.Count);
            var HtmlDescription = new List<TranslationDescription>(języki.Count);
            var NameList = new List<TranslationName>(języki.Count);



            foreach (var j in języki)
            {
                Description.Add(new TranslationDescription() { Symbol = j.Symbol, Description = opis });
                HtmlDescription.Add(new TranslationDescription() { Symbol = j.Symbol, Description = opisHtml });
                NameList.Add(new TranslationName() { Symbol = j.Symbol, Name = towar.NazwaTowaru });
            }
            product.Description = Description.ToArray();
            product.HTMLDescription = HtmlDescription.ToArray();
            product.Ean = towar.PodstawowyKodKreskowy;
            product.Names = NameList.ToArray();
            product.Netto = (float)towar.CenaNetto;
            product.New = towar.PolaWlasne.Where(a => a.Key == "Nowość" && a.Value == "Tak").ToList().Count > 0;
            product.Symbol = towar.Symbol;
            product.Tax = tax;
            product.Unit = unit;
            product.Weight = towar.Masa.HasValue ? (float)towar.Masa.Value : 0;

            test.Product p;
            try
            {
                p = API.doProduct(Klucz, product);
                return p.Id.Value;
            }
            catch (SoapHeaderException e)
            {
                // Unlike addProduct, this method does not apply Rodzina, so the name sent is
                // always towar.NazwaTowaru.
                Log.Error(String.Format("Nie udało się zaktualizować towaru o symbolu {0} z powodu błędu serwera: {1}", towar.Symbol, e.Code.Name),e);
            }
            catch (Exception e)
            {

                // Logs the inner exception, which can be null, in place of the exception message.
                Log.Error(String.Format("Nie udało się zaktualizować towaru o symbolu {0} z powodu błędu: {1}", towar.Symbol, e.InnerException),e);
            }

            return 0;

        }

        /// <summary>
        /// Rebuilds all variants of one shop product, with one variant per Towar in towary. Name,
        /// novelty flag and prices come from the first Towar. An empty list makes First throw
        /// before the try block.
        /// </summary>
        public static int saveVariant(Product towar, List<Towar> towary, List<test.ShopProductProperty> cechy, string symbolJęzyka)
        {
            var warianty = new List<test.ProductVariant>(towary.Count);
            var tow = towary.First();
            List<int> listaCech = new List<int>(1000);

            foreach (Towar towarWariantu in towary)
            {
                // Property IDs for each variant come from the helper, which receives the cechy
                // list by ref. IDs repeated across variants are collected here and deduplicated
                // below.
                var cechaID = iStoreHelper.ZnajdźCechyDlaProduktu(symbolJęzyka, towarWariantu, ref cechy);
                listaCech.AddRange(cechaID);
                var wartośćCechyId = iStoreHelper.ZnajdźWartościCechyDlaProduktu(symbolJęzyka, towarWariantu, ref cechy,cechaID);

                var variant = new test.ProductVariant();

                variant.Available = towarWariantu.StanDostepnyTowaru > 0;
                variant.Quantity = (float?)towarWariantu.StanDostepnyTowaru;

                variant.ShopProductPropertyValueIds = wartośćCechyId.ToArray();
                warianty.Add(variant);
            }

            // Only the first Towar decides the novelty flag, the gross price and the promotion.
            // For example, if the first Towar has no promo price, Promotion is switched off even
            // when other variants have one.
            towar.New = tow.PolaWlasne.Where(a => a.Key == "Nowość" && a.Value == "Tak").ToList().Count > 0;
            towar.Brutto = (float)tow.CenaBrutto;
            if (tow.CenaPromocyjnaBrutto > 0)
            {
                towar.Promotion = true;
                towar.PromotionBrutto = (float)towary.First().CenaPromocyjnaBrutto;
            }
            else
            {
                towar.Promotion = false;
            }
            // GroupBy on the ID itself keeps each property ID once. For example, [3, 5, 3] becomes
            // [3, 5].
            towar.PropertiesIds = listaCech.GroupBy(a => a).Select(a => a.Key).ToArray();
            towar.Variants = warianty.ToArray();
            
            test.Product p;
            try
            {
                // The whole product goes back to the server with the new variants array.
                p = API.doProduct(Klucz, towar);
                return p.Id.Value;
            }
            catch(Exception e)
            {
                Log.Error(String.Format("Nie udało się zaktualizować towaru o symbolu {0} z powodu błędu: {1}", towary.First().Symbol, e.InnerException),e);
            }

            return 0;


        }

        /// <summary>
        /// Light update: only activity, availability and the gross and net prices are changed on
        /// the already downloaded product, which is then sent back whole.
        /// </summary>
        public static int saveProduct(Towar towar, Product towarNaSklepie, ref List<Language> języki)
        {         
            towarNaSklepie.Active = towar.StanDostepnyTowaru > 0;
            towarNaSklepie.Available = towar.StanDostepnyTowaru > 0;
            towarNaSklepie.Brutto = (float)towar.CenaBrutto;
            towarNaSklepie.Netto = (float)towar.CenaNetto;

            test.Product p;
            try
            {
                p = API.doProduct(Klucz, towarNaSklepie);
                return p.Id.Value;
            }
            catch(Exception e)
            {
                Log.Error(String.Format("Nie udało się zaktualizować towaru o symbolu {0} z powodu błędu: {1}", towar.Symbol, e.InnerException),e);
            }

            return 0;
        }
        #endregion

        #region zamówienia
        public static List<int> getOrdersId()
        {
            List<int> IDZamowien = new List<int>(1000000);
            int start = 1;
            while (true)
            {
                // The range starts at DataDuzejPaczki when it is set, parsed with
                // Convert.ToDateTime in the current culture; otherwise it starts today. It always
                // ends today. Both date strings are rebuilt on every page, and paging works as in
                // getProductsIDs.
                var tempIDZamowien = API.getOrders(Klucz, !String.IsNullOrEmpty(DataDuzejPaczki) ? Convert.ToDateTime(DataDuzejPaczki).ToShortDateString() : System.DateTime.Now.ToShortDateString(), System.DateTime.Now.ToShortDateString(), start, 100);
                IDZamowien.AddRange(tempIDZamowien.ToList());
                if (tempIDZamowien.Length < 100)
                {
                    break;
                }
                else
                {
                    start = start + 100;
                }

            }

            return IDZamowien;
        }
        public static Order GetOrderByID(int id)
        {
            Order order = API.getOrder(Klucz, id);
            return order;
        }
        /// <summary>
        /// Returns orders newer than the given order ID, or all orders from getOrders when the ID
        /// is 0 or negative.
        /// </summary>
        public static List<Order> getOrdersFrom(int ostatnieZamowienie)
        {
            List<Order> zamowienia = new List<Order>(0);
            if (ostatnieZamowienie > 0)
            {
                var order = GetOrderByID(ostatnieZamowienie);
                // The date range starts at the SentDate of the last known order. Only IDs above
                // that order's ID are then fetched. For example, with last order 1500, orders sent
                // on the same day with IDs up to 1500 are skipped. Any exception from GetOrderByID
                // reaches the caller.
                zamowienia = getOrdersFromDate(order.SentDate, ostatnieZamowienie);
            }
            else
            {
                zamowienia = getOrders().ToList();
            }

            return zamowienia;
        }

        public static List<Order> getOrdersFromDate(string dataod, int idOstatniegoZamowienia)
        {
            // Reads the IDs for the range from dataod to today a page of 10 at a time, until a page
            // comes back short.
            List<int> zamowienia = new List<int>();
            int[] strona;
            do
            {
                // The start offset is the number of IDs already read plus one. For example, pages
                // start at 1, 11 and 21, and a page of 7 IDs ends the loop.
                strona = API.getOrders(Klucz, dataod, System.DateTime.Now.ToShortDateString(), zamowienia.Count + 1, 10);
                zamowienia.AddRange(strona);
            } while (strona.Length == 10);
            List<Order> returnOrders = new List<Order>(zamowienia.Count);
            foreach (int id in zamowienia)
            {
                // Only IDs strictly greater than idOstatniegoZamowienia are downloaded; with 0,
                // every ID in the range is downloaded.
                if (id > idOstatniegoZamowienia)
                {
                    try
                    {
                        var order = API.getOrder(Klucz, id);
                        // Null orders are skipped silently. Orders that fail are logged and
                        // skipped, so one bad order does not stop the rest.
                        if (order != null)
                        {
                            returnOrders.Add(order);
                        }
                    }
                    catch (SoapException e)
                    {
                        Log.Error(String.Format("Nie udało się pobrać zamówienia o ID {0} z powodu błędu po stronie sklepu: {1}", id,e.Code.Name ));
                    }

                    catch (Exception e)
                    {
                        Log.Error(String.Format("Nie udało się pobrać zamówienia o ID {0} z powodu błędu: {1}", id, e.Message));
                    }

                }
            }
            return returnOrders;
        }

        /// <summary>
        /// Fetches every order in the date range chosen by getOrdersId, one call per ID. Null
        /// results and failed orders are left out of the list.
        /// </summary>
        internal static List<Order> getOrders()
        {
            var listaZamówień = getOrdersId();

            List<Order> returnList = new List<Order>(listaZamówień.Count);
            
            foreach (int id in listaZamówień)
            {
                try
                {
                    var order = API.getOrder(Klucz, id);
                    if (order != null)
                    {
                        returnList.Add(order);
                    }
                }
                catch(SoapException e)
                {
                    Log.Error(String.Format("Nie udało się pobrać zamówienia o ID {0} z powodu błędu po stronie sklepu: {1}", id, e.Code.Name));

                }
                catch (Exception e)
                {
                    Log.Error(String.Format("Nie udało się pobrać zamówienia o ID {0} z powodu błędu: {1}", id, e.Message));

                }
            }
            return returnList;
        }
        #endregion

        internal static List<Language> getLanguages()
        {
            // Only active languages are returned; the add and save methods build one translation
            // entry for each language in this list.
            var jezyki = API.getActiveLanguages(Klucz);
            
            return jezyki.ToList();
        }

        #region cechy iStore
        public static List<test.ShopProductProperty> getAllProductProperties()
        {
            Log.Tip("Pobieranie cech towarów");
            // Sorted by the first translated name of each property. A property with no names makes
            // First throw, and the exception is not caught here.
            List<test.ShopProductProperty> cechy = API.getShopProductProperties(Klucz).OrderBy(a => a.Names.First().Name).ToList();
            return cechy;
        }
        /// <summary>
        /// Dodaje cechę towarów w sklepie, wsadzając ją do słownika
        /// </summary>
        /// <param name="nazwaCechy">Nazwa cechy</param>
        /// <param name="wartość">Wartość cechy, przekazywana jako list ze względu na to, że w wielu przypadkach cech może mieć kilka wartości</param>
        /// <param name="języki">Lista języków dołączonych do sklepu, bez pobrania ich ciężko tworzyć jakiekolwiek cechy, kilka funckji jest używanych "jako ref"</param>
        /// <param name="cechaNaSklepie">Cecha istniejąca już w sklepie, do której dopisywane są brakujące wartości; null, gdy cecha ma zostać utworzona</param>
        public static void addProductProperties(string nazwaCechy, List<string> wartość, ref List<test.Language> języki, test.ShopProductProperty cechaNaSklepie)
        {
            // These names are used only when a new property is created; an existing property keeps
            // its own names.
            var nazwy = new test.TranslationName[języki.Count];
            for (int tempI = 0; tempI < języki.Count; tempI++)
            {
                nazwy[tempI] = new TranslationName() { Name = nazwaCechy, Symbol = języki[tempI].Symbol };
            }
            var wartościCech = new List<ShopProductPropertyValue>(wartość.Count);
            if (cechaNaSklepie != null)
            {
                // Starts from the values the property already has on the server, so existing
                // values are kept and only missing ones are appended.
                wartościCech = cechaNaSklepie.Values.ToList();
                foreach (String w in wartość)
                {
                    try
                    {
                        //jeżeli ta wartość nie istnieje to w try się nie wykona, a przejdzie do catcha
                        var n = wartościCech.FirstOrDefault(a => a.Names.FirstOrDefault(b => b.Name == w) != null).Names.FirstOrDefault(a => a.Name == w);
                    }
                    catch(NullReferenceException)
                    {
                        // A value is appended only when no existing value has a translation with
                        // exactly this name, compared case-sensitively. The list grows inside the
                        // loop, so a value repeated in wartość is added only once.
                        wartościCech.Add(NowaWartośćCechy(języki, w));
                    }
                    catch (Exception)
                    {
                        Log.Error(String.Format("Nie udało się pobrać cechy {0} o wartości {1}", nazwaCechy, w));
                    }
                }
            }
            else
            {
                // For a new property every given value is added, duplicates included.
                foreach (String w in wartość)
                {
                    wartościCech.Add(NowaWartośćCechy(języki, w));
                }
            }
            var p = cechaNaSklepie;
            if (p != null)
            {
                p.Values = wartościCech.ToArray();
            }
            else
            {
                
                p = new ShopProductProperty();
                p.Names = nazwy;
                p.Values = wartościCech.ToArray();
            }
            try
            {
                // The same call creates a new property or updates the existing one. Failures are
                // only logged, and the caller gets no result.
                API.doShopProductProperty(Klucz, p);
             }
            catch(SoapException e)
            {

                Log.Error(String.Format("Nie udało się dodać cechy {0}={1} z powodu błędu po stronie serwera: {2}", nazwaCechy, String.Join(", ", wartość), e.Code.Name));
            }
            catch (Exception e)
            {

                Log.Error(String.Format("Nie udało się dodać cechy {0}={1} z powodu błędu: {2}", nazwaCechy, String.Join(", ", wartość), e.Message));
            }
        }

        /// <summary>
        /// Builds a value with no ID, named w in every shop language, for addProductProperties to
        /// append.
        /// </summary>
        private static ShopProductPropertyValue NowaWartośćCechy(List<Language> języki, string w)
        {
            var wartość = new ShopProductPropertyValue();
            var nazwy = new TranslationName[języki.Count];

            for (int i = 0; i < języki.Count; i++)
            {
                nazwy[i] = new TranslationName() { Name = w, Symbol = języki[i].Symbol };
            }
            wartość.Names = nazwy;
            return wartość;
        }
        #endregion
    }

}
