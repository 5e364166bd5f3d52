// Stand-in for the iStore shop's SOAP API client, IstoreApi_SalesManagerApiService of the web
// reference iStoreSklep.test: a working shop kept in one XML file (layout: DaneSklepu), whose path
// is the shop address given to doLogin. Only the calls iStoreSklep makes. Each call reads the file,
// each change writes it back; faults come as SoapException, as from the real service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace iStoreSklep.test
{
    public class IstoreApi_SalesManagerApiService
    {
        private static readonly XmlSerializer format = new XmlSerializer(typeof(DaneSklepu));
        /// <summary>Session key to the path of the shop's file.</summary>
        private static readonly Dictionary<string, string> sesje = new Dictionary<string, string>();

        private static SoapException Blad(string tekst)
        {
            return new SoapException(tekst, SoapException.ClientFaultCode);
        }

        /// <summary>
        /// Reads the shop's file. An order with no SentDate is one the shop has not seen yet: it is
        /// dated now and the file is written back.
        /// </summary>
        private static DaneSklepu Wczytaj(string plik)
        {
            if (!File.Exists(plik))
                throw Blad("Nie ma sklepu pod adresem " + plik);
            DaneSklepu dane;
            using (var strumien = File.OpenRead(plik))
                dane = (DaneSklepu)format.Deserialize(strumien);
            var nowe = dane.Orders.Where(o => string.IsNullOrEmpty(o.SentDate)).ToList();
            foreach (Order order in nowe)
                order.SentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (nowe.Count > 0)
                Zapisz(plik, dane);
            return dane;
        }

        private static void Zapisz(string plik, DaneSklepu dane)
        {
            using (var strumien = File.Create(plik))
                format.Serialize(strumien, dane);
        }

        private static string Plik(string klucz)
        {
            string plik;
            if (klucz == null || !sesje.TryGetValue(klucz, out plik))
                throw Blad("Nieprawidłowy klucz sesji");
            return plik;
        }

        private static T Czytaj<T>(string klucz, Func<DaneSklepu, T> odczyt)
        {
            return odczyt(Wczytaj(Plik(klucz)));
        }

        private static T Zmien<T>(string klucz, Func<DaneSklepu, T> zmiana)
        {
            string plik = Plik(klucz);
            DaneSklepu dane = Wczytaj(plik);
            T wynik = zmiana(dane);
            Zapisz(plik, dane);
            return wynik;
        }

        private static int NoweId(DaneSklepu dane)
        {
            return ++dane.OstatnieId;
        }

        private static IEnumerable<Category> Wszystkie(IEnumerable<Category> kategorie)
        {
            return kategorie.SelectMany(k => new[] { k }.Concat(Wszystkie(k.Children)));
        }

        private static Product Towar(DaneSklepu dane, int id)
        {
            Product towar = dane.Products.FirstOrDefault(p => p.Id == id);
            if (towar == null) throw Blad("Nie ma towaru o ID " + id);
            return towar;
        }

        private static DateTime Data(string data)
        {
            return DateTime.Parse(data, CultureInfo.CurrentCulture);
        }

        /// <summary>Checks the login and password stored in the shop's file and opens a session.</summary>
        public string doLogin(string login, string password, string shopAddress, string appKey, int lifetime)
        {
            DaneSklepu dane = Wczytaj(shopAddress);
            if (login != dane.Login || password != dane.Haslo)
                throw Blad("Nieprawidłowy login lub hasło");
            string klucz = Guid.NewGuid().ToString("N");
            sesje[klucz] = Path.GetFullPath(shopAddress);
            return klucz;
        }

        public Language[] getActiveLanguages(string klucz) { return Czytaj(klucz, d => d.Languages.ToArray()); }
        public Tax[] getTaxes(string klucz) { return Czytaj(klucz, d => d.Taxes.ToArray()); }
        public Unit[] getUnits(string klucz) { return Czytaj(klucz, d => d.Units.ToArray()); }
        public Currency[] getCurrencies(string klucz) { return Czytaj(klucz, d => d.Currencies.ToArray()); }
        public MainCategory[] getMainCategories(string klucz) { return Czytaj(klucz, d => d.MainCategories.ToArray()); }
        public DeliveryCompany[] getDeliveryCompany(string klucz) { return Czytaj(klucz, d => d.DeliveryCompanies.ToArray()); }
        public PaymentServiceType[] getPayments(string klucz) { return Czytaj(klucz, d => d.Payments.ToArray()); }
        public OrderStatus[] getOrderStatuses(string klucz) { return Czytaj(klucz, d => d.OrderStatuses.ToArray()); }
        public Producer[] getProducers(string klucz) { return Czytaj(klucz, d => d.Producers.ToArray()); }
        public ShopProductProperty[] getShopProductProperties(string klucz) { return Czytaj(klucz, d => d.Properties.ToArray()); }

        /// <summary>The root categories, each with its subcategories.</summary>
        public Category[] getCategoryTree(string klucz) { return Czytaj(klucz, d => d.Categories.ToArray()); }

        /// <summary>Adds a category (id 0) under the category parentId, or at the root for 0; another id renames that one.</summary>
        public Category doCategory(string klucz, int id, TranslationName[] names, TranslationDescription[] descriptions,
            TranslationName[] tempNames, TranslationName[] mnemonicNames, int parentId)
        {
            return Zmien(klucz, d =>
            {
                if (names == null || names.Length == 0) throw Blad("Kategoria musi mieć nazwę");
                if (id != 0)
                {
                    Category istniejaca = Wszystkie(d.Categories).FirstOrDefault(k => k.Id == id);
                    if (istniejaca == null) throw Blad("Nie ma kategorii o ID " + id);
                    istniejaca.Names = names;
                    return istniejaca;
                }
                var kategoria = new Category { Id = NoweId(d), Names = names };
                if (parentId == 0)
                    d.Categories.Add(kategoria);
                else
                {
                    Category nadrzedna = Wszystkie(d.Categories).FirstOrDefault(k => k.Id == parentId);
                    if (nadrzedna == null) throw Blad("Nie ma kategorii nadrzędnej o ID " + parentId);
                    nadrzedna.Children = nadrzedna.Children.Concat(new[] { kategoria }).ToArray();
                }
                return kategoria;
            });
        }

        /// <summary>Adds a producer (no Id) or replaces the one with its Id.</summary>
        public Producer doProducer(string klucz, Producer producer)
        {
            return Zmien(klucz, d =>
            {
                if (string.IsNullOrEmpty(producer.Name)) throw Blad("Producent musi mieć nazwę");
                if (producer.Id.GetValueOrDefault() == 0)
                    producer.Id = NoweId(d);
                else if (d.Producers.RemoveAll(p => p.Id == producer.Id) == 0)
                    throw Blad("Nie ma producenta o ID " + producer.Id);
                d.Producers.Add(producer);
                return producer;
            });
        }

        /// <summary>Adds a property (no Id) or replaces the one with its Id; values without an Id get one.</summary>
        public ShopProductProperty doShopProductProperty(string klucz, ShopProductProperty property)
        {
            return Zmien(klucz, d =>
            {
                if (property.Names == null || property.Names.Length == 0) throw Blad("Cecha musi mieć nazwę");
                if (property.Id.GetValueOrDefault() == 0)
                    property.Id = NoweId(d);
                else if (d.Properties.RemoveAll(p => p.Id == property.Id) == 0)
                    throw Blad("Nie ma cechy o ID " + property.Id);
                foreach (ShopProductPropertyValue wartosc in property.Values.Where(w => w.Id.GetValueOrDefault() == 0))
                    wartosc.Id = NoweId(d);
                d.Properties.Add(property);
                return property;
            });
        }

        /// <summary>The ids of the products, in order, count of them from position start (1 is the first).</summary>
        public int[] getProducts(string klucz, int start, int count)
        {
            return Czytaj(klucz, d => d.Products.Select(p => p.Id.Value).OrderBy(id => id).Skip(start - 1).Take(count).ToArray());
        }

        public Product getProduct(string klucz, int id)
        {
            return Czytaj(klucz, d => Towar(d, id));
        }

        /// <summary>Adds a product (no Id) or replaces the one with its Id; its images stay as doImage left them.</summary>
        public Product doProduct(string klucz, Product product)
        {
            return Zmien(klucz, d =>
            {
                if (product.Names == null || product.Names.Length == 0) throw Blad("Towar musi mieć nazwę");
                if (product.Id.GetValueOrDefault() == 0)
                {
                    product.Id = NoweId(d);
                    product.ImagesIds = new int[0];
                }
                else
                {
                    Product istniejacy = Towar(d, product.Id.Value);
                    product.ImagesIds = istniejacy.ImagesIds;
                    d.Products.Remove(istniejacy);
                }
                d.Products.Add(product);
                return product;
            });
        }

        public bool doDeleteProduct(string klucz, int id)
        {
            return Zmien(klucz, d =>
            {
                Product towar = Towar(d, id);
                d.Images.RemoveAll(i => towar.ImagesIds.Contains(i.Id));
                return d.Products.Remove(towar);
            });
        }

        /// <summary>Adds a photo to a product and returns its id; a main photo takes the place of the former main one.</summary>
        public int doImage(string klucz, Image image, int productId)
        {
            return Zmien(klucz, d =>
            {
                Product towar = Towar(d, productId);
                if (string.IsNullOrEmpty(image.Data)) throw Blad("Zdjęcie nie ma danych");
                Convert.FromBase64String(image.Data);
                image.Id = NoweId(d);
                if (image.Main)
                    foreach (Image inne in d.Images.Where(i => towar.ImagesIds.Contains(i.Id)))
                        inne.Main = false;
                d.Images.Add(image);
                towar.ImagesIds = towar.ImagesIds.Concat(new[] { image.Id }).ToArray();
                return image.Id;
            });
        }

        /// <summary>The main photo of a product, or its first one.</summary>
        public Image getImage(string klucz, int productId)
        {
            return Czytaj(klucz, d =>
            {
                Product towar = Towar(d, productId);
                Image zdjecie = d.Images.Where(i => towar.ImagesIds.Contains(i.Id)).OrderByDescending(i => i.Main).FirstOrDefault();
                if (zdjecie == null) throw Blad("Towar o ID " + productId + " nie ma zdjęć");
                return zdjecie;
            });
        }

        /// <summary>
        /// The ids of the orders placed from dateFrom to dateTo, both days whole, in order of id,
        /// count of them from position start (1 is the first).
        /// </summary>
        public int[] getOrders(string klucz, string dateFrom, string dateTo, int start, int count)
        {
            DateTime od = Data(dateFrom).Date, @do = Data(dateTo).Date.AddDays(1);
            return Czytaj(klucz, d => d.Orders.Where(o => Data(o.SentDate) >= od && Data(o.SentDate) < @do)
                .Select(o => o.Id).OrderBy(id => id).Skip(start - 1).Take(count).ToArray());
        }

        public Order getOrder(string klucz, int id)
        {
            return Czytaj(klucz, d =>
            {
                Order order = d.Orders.FirstOrDefault(o => o.Id == id);
                if (order == null) throw Blad("Nie ma zamówienia o ID " + id);
                return order;
            });
        }

        /// <summary>Moves an order to the status record statusId.</summary>
        public bool doChangeOrderStatus(string klucz, int orderId, int statusId, string date, string comment, int deliveryCompanyId, string trackingNumber)
        {
            return Zmien(klucz, d =>
            {
                Order order = d.Orders.FirstOrDefault(o => o.Id == orderId);
                if (order == null) throw Blad("Nie ma zamówienia o ID " + orderId);
                if (!d.OrderStatuses.Any(s => s.Id == statusId)) throw Blad("Nie ma statusu o ID " + statusId);
                order.StatusId = statusId;
                return true;
            });
        }
    }
}
