using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using RedCartSklep;
using RedCartSklep.Orders;
using ShoperSklep;
using ShoperSklep.Dostawy;
using ShoperSklep.Platnosci;
using Xunit;

namespace Tests
{
    /// <summary>The data classes of RedCart and Shoper, fed the shop's JSON parsed as JavaScriptSerializer parses it.</summary>
    public class RedCartShoperTests
    {
        public RedCartShoperTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
        }

        /// <summary>JSON written with ' for ", parsed into Dictionary/object[].</summary>
        private static object Json(string tekst)
        {
            return new JavaScriptSerializer().DeserializeObject(tekst.Replace('\'', '"'));
        }

        private static Dictionary<string, object> Obiekt(string tekst)
        {
            return (Dictionary<string, object>)Json(tekst);
        }

        [Fact]
        public void ProduktRedCart()
        {
            var t = new RedCartTowar(Obiekt("{'products_id':'12','products_name':'Kubek','products_price':'10.50','products_price_brutto':12.92,"
                + "'tax_value':'1.23','promotions_date_from':'jutro','promotions_date_to':'2024-05-31 00:00:00','quantity':'4'}"));
            Assert.Equal(12, t.products_id);
            Assert.Equal("Kubek", t.products_name);
            Assert.Equal(10.5, t.products_price);
            Assert.Equal(12.92, t.products_price_brutto);
            Assert.Equal("23", t.tax_value);
            Assert.Equal(DateTime.MinValue, t.promotions_date_from);
            Assert.Equal(new DateTime(2024, 5, 31), t.promotions_date_to);

            var d = t.TowarDictionary(new SynchronizatorECommerce2Ksiegowy.Towar { ProducentID = 7 });
            Assert.Equal(new object[] { 7, 7 }, new[] { d["products_id"], d["tax_value"] });
        }

        [Fact]
        public void ZamowienieRedCartZAdresamiIDwiemaPozycjami()
        {
            var z = new Zamówienia(Obiekt(@"{'order_id':'501','user_id':3,'date':'2024-03-01 12:30:00','sum':'123.45','shipping_cost':'15.00',
                'paid':'0','email':'jan@example.com','currency_rate':'1',
                'billingAddress':{'type':1,'firstname':'Jan','lastname':'Kowalski','company':'Kowal sp. z o.o.','tax_id':'5250000000','city':'Łódź','postcode':'90-001','street1':'Piotrkowska 1'},
                'deliveryAddress':{'type':2,'firstname':'Anna','lastname':'Nowak','city':'Kraków','postcode':'30-001','street1':'Rynek 2'},
                'products':[{'id':1,'product_id':12,'name':'Kubek','code':'K1','quantity':'2','price':'10.50','tax_value':'23','unit':'szt.'},
                            {'id':2,'product_id':13,'name':'Talerz','code':'T2','quantity':1,'price':'87.45','tax_value':'8','weight':'0.75'}]}"));
            Assert.Equal(501, z.order_id);
            Assert.Equal(new DateTime(2024, 3, 1, 12, 30, 0), z.date);
            Assert.Equal(123.45m, z.sum);
            Assert.Equal(15m, z.shipping_cost);
            Assert.Equal(1, z.currency_rate);
            Assert.Equal("Kowalski", z.billingAddress.lastname);
            Assert.Equal("5250000000", z.billingAddress.tax_id);
            Assert.Equal("Łódź", z.billingAddress.city);
            Assert.Equal(2, z.deliveryAddress.type);
            Assert.Equal("Rynek 2", z.deliveryAddress.street1);
            Assert.Equal(new[] { "K1", "T2" }, z.products.Select(p => p.code));
            Assert.Equal(new[] { 2, 1 }, z.products.Select(p => p.quantity));
            Assert.Equal(new[] { 10.5m, 87.45m }, z.products.Select(p => p.price));
            Assert.Equal(0.75m, z.products[1].weight);
            Assert.Equal("szt.", z.products[0].unit);
        }

        private static List<Kategorie> ListaKategorii()
        {
            return ((object[])Json(@"[{'category_id':1,'root':1,'order':1,'translations':{'pl_PL':{'name':'Kuchnia','active':1,'items':3}}},
                {'category_id':2,'root':0,'order':1,'translations':{'pl_PL':{'name':'Kubki'}}},
                {'category_id':3,'root':0,'order':2,'translations':{'pl_PL':{'name':'Talerze'}}}]"))
                .Select(k => new Kategorie((Dictionary<string, object>)k)).ToList();
        }

        [Fact]
        public void KategorieShoperWDrzewieZNazwamiZListy()
        {
            var lista = ListaKategorii();
            Assert.Equal("Kuchnia", lista[0].translations["pl_PL"].name);
            Assert.Equal(3, lista[0].translations["pl_PL"].items);
            var korzen = new KategorieDrzewo(Obiekt("{'id':1,'children':[{'id':2,'children':[]},{'id':3,'children':[{'id':9,'children':[]}]}]}"), ref lista);
            Assert.Equal("Kuchnia", korzen.name);
            Assert.Equal(new[] { "Kubki", "Talerze" }, korzen.children.Select(k => k.name));
            // A node whose id is not in the flat list keeps no name.
            Assert.Equal(9, korzen.children[1].children.Single().id);
            Assert.Null(korzen.children[1].children.Single().name);
        }

        [Fact]
        public void StockDajeDziesiecWartosciWKolejnosci()
        {
            object[] wartosci = new Stock(Obiekt("{'price':'19.99','stock':'5','stock_relative':'5.5','warn_level':1,'sold':'2',"
                + "'sold_relative':'0','weight':'0.25','availability_id':'3','delivery_id':4,'gfx_id':null}"));
            Assert.Equal(new object[] { 19.99, 5f, 5.5f, 1f, 2f, 0f, 0.25f, 3, 4, null }, wartosci);
            Assert.Equal(11, ((object[])new Stock(Obiekt("{'gfx_id':'11'}")))[9]);
        }

        [Fact]
        public void DostawaZZakresemWagi()
        {
            var d = new Dostawa(Obiekt("{'shipping_id':'6','name':'Kurier','cost':'14.90','max_weight':'30','free_shipping':'200.00','depend_on_w':1,"
                + "'ranges':{'weight_id':2,'shipping_id':6,'from':'0.5','to':'10','price':'12.50'}}"));
            Assert.Equal("Kurier", d.name);
            Assert.Equal(14.9, d.cost);
            Assert.Equal(30f, d.max_weight);
            Assert.Equal(200f, d.free_shipping);
            Assert.Equal(6, d.ranges.shipping_id);
            Assert.Equal(new[] { 0.5, 10, 12.5 }, new[] { d.ranges.from, d.ranges.to, d.ranges.price });
        }

        [Fact]
        public void PlatnoscZPolskimTlumaczeniem()
        {
            var p = new Płatności(Obiekt("{'payment_id':'4','name':'przelew','install':1,'translations':{"
                + "'en_US':{'title':'Bank transfer'},'pl_PL':{'translation_id':8,'payment_id':4,'title':'Przelew bankowy','notify':'Dziękujemy','active':'1','lang_id':1}}}"));
            Assert.Equal("przelew", p.name);
            Assert.Equal(new[] { "pl_PL" }, p.translations.Keys);
            Assert.Equal("Przelew bankowy", p.translations["pl_PL"].title);
            Assert.Equal("Dziękujemy", p.translations["pl_PL"].notify);
            Assert.Equal(1, p.translations["pl_PL"].active);
        }

        [Fact]
        public void BrakujaceKluczeZostawiajaWartosciDomyslne()
        {
            var pusty = new Dictionary<string, object>();
            var t = new RedCartTowar(Obiekt("{'promotions_date_from':'','products_name':'Kubek'}"));
            Assert.Equal(0, t.products_id);
            Assert.Null(t.tax_value);
            Assert.Equal(DateTime.MinValue, t.promotions_date_from);
            var z = new Zamówienia(pusty);
            Assert.Null(z.billingAddress);
            Assert.Null(z.products);
            Assert.Empty(new Zamówienia(Obiekt("{'products':[]}")).products);
            Assert.Empty(new Kategorie(pusty).translations);
            Assert.Null(new Płatności(pusty).translations);
            Assert.Null(new Atrybuty(pusty).categories);
            Assert.Null(new Atrybuty(pusty).attributes);
            Assert.Null(new Dostawa(pusty).ranges);
            Assert.Null(new Stock(pusty).gfx_id);

            // An attribute group reads each of its keys, and hands its options on.
            var a = new Atrybuty(Obiekt("{'pres_id':5,'name':'Kolor','lang_id':1,'active':1,'categories':[2,3],"
                + "'attributes':[{'attribute_id':9,'name':'Barwa','default':'czerwony','options':[{'value':'czerwony'},{'value':'zielony'}]}]}"));
            Assert.Equal(new[] { 5, 1, 1 }, new[] { a.pres_id, a.lang_id, a.active });
            Assert.Equal(new[] { 2, 3 }, a.categories);
            Assert.Equal("czerwony", a.attributes.Single().default_);
            Assert.Equal(2, a.attributes.Single().options.Count);
        }

        [Fact]
        public void WartosciZlegoTypu()
        {
            // Tolerated: a promotion date, categories or ranges of another type.
            Assert.Equal(DateTime.MinValue, new RedCartTowar(Obiekt("{'promotions_date_to':'31.02.2024'}")).promotions_date_to);
            Assert.Empty(new Atrybuty(Obiekt("{'categories':'2,3'}")).categories);
            Assert.Equal(0, new Dostawa(Obiekt("{'ranges':[{'from':'1'}]}")).ranges.from);
            // Refused: everything else.
            Assert.Throws<FormatException>(() => new RedCartTowar(Obiekt("{'products_price':'dużo'}")));
            Assert.Throws<NullReferenceException>(() => new RedCartTowar(Obiekt("{'products_name':null}")));
            Assert.Throws<FormatException>(() => new Zamówienia(Obiekt("{'currency_rate':'4.25'}")));
            Assert.Throws<NullReferenceException>(() => new Zamówienia(Obiekt("{'billingAddress':'Jan Kowalski'}")));
            Assert.Throws<NullReferenceException>(() => new Zamówienia(Obiekt("{'products':{'id':1}}")));
            Assert.Throws<FormatException>(() => new Towar(Obiekt("{'quantity':'1.5'}")));
            Assert.Throws<InvalidCastException>(() => new Atrybuty(Obiekt("{'attributes':[5]}")));
            Assert.Throws<KeyNotFoundException>(() => new Kategorie(Obiekt("{'translations':{'en_US':{'name':'Kitchen'}}}")));
            Assert.Throws<KeyNotFoundException>(() => new Płatności(Obiekt("{'translations':{'en_US':{'title':'Transfer'}}}")));
            var lista = ListaKategorii();
            Assert.Throws<KeyNotFoundException>(() => new KategorieDrzewo(Obiekt("{'id':1}"), ref lista));
            Assert.Throws<FormatException>(() => new Stock(Obiekt("{'price':'12,50 zł'}")));
        }
    }
}
