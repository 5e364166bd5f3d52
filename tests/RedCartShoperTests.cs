/*
 * Feeds JSON text to the RedCart and Shoper data-class constructors and checks the typed fields
 * they fill. JavaScriptSerializer first parses the text into dictionaries and object arrays.
 * Numbers arrive either as strings or as numbers, and the tests pin how each class converts them
 * under the pl-PL and en-US cultures.
 */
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
using Xunit;

namespace Tests
{
    /// <summary>The data classes of RedCart and Shoper, fed the shop's JSON parsed as JavaScriptSerializer parses it.</summary>
    public class RedCartShoperTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test starts in pl-PL, where the decimal
        /// mark is a comma.
        /// </summary>
        public RedCartShoperTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
        }

        /// <summary>JSON written with ' for ", parsed into Dictionary/object[].</summary>
        private static object Json(string tekst)
        {
            // Every apostrophe becomes a double quote, so the text cannot hold a literal
            // apostrophe.
            return new JavaScriptSerializer().DeserializeObject(tekst.Replace('\'', '"'));
        }

        private static Dictionary<string, object> Obiekt(string tekst)
        {
            return (Dictionary<string, object>)Json(tekst);
        }

        [Fact]
        public void ZamowienieRedCartIDrzewoKategoriiShoper()
        {
            var z = new Zamówienia(Obiekt(@"{'order_id':'501','date':'2024-03-01 12:30:00','sum':'123.45','shipping_cost':'15.00',
                'billingAddress':{'type':1,'firstname':'Jan','lastname':'Kowalski','city':'Łódź','street1':'Piotrkowska 1'},
                'products':[{'id':1,'code':'K1','quantity':'2','price':'10.50'},{'id':2,'code':'T2','quantity':1,'price':'87.45','weight':'0.75'}]}"));
            // The strings 501 and 123.45 become an int and a decimal although pl-PL uses a comma,
            // so the parse does not follow the culture's decimal mark.
            Assert.Equal(new object[] { 501, new DateTime(2024, 3, 1, 12, 30, 0), 123.45m, 15m, "Kowalski", "Łódź" },
                new object[] { z.order_id, z.date, z.sum, z.shipping_cost, z.billingAddress.lastname, z.billingAddress.city });
            // Quantity comes as the string '2' or the number 1. Printed under pl-PL, 10.50 shows
            // as 10,50, keeping both decimals.
            Assert.Equal(new[] { "K1 2 10,50", "T2 1 87,45" }, z.products.Select(p => p.code + " " + p.quantity + " " + p.price));
            // Where the culture's decimal mark is a dot, amounts read the same; a currency rate keeps its fraction.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            var en = new Zamówienia(Obiekt("{'sum':'123.45','currency_rate':'4.25','products':[{'price':'10.50'}]}"));
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            Assert.Equal(new[] { 123.45m, 4.25m, 10.50m }, new[] { en.sum, en.currency_rate, en.products.Single().price });

            var lista = ((object[])Json(@"[{'category_id':1,'translations':{'pl_PL':{'name':'Kuchnia'}}},{'category_id':2,'translations':{'pl_PL':{'name':'Kubki'}}},
                {'category_id':3,'translations':{'pl_PL':{'name':'Talerze'}}}]")).Select(k => new Kategorie((Dictionary<string, object>)k)).ToList();
            // Names are filled by matching each node's id against category_id in the flat list.
            var korzen = new KategorieDrzewo(Obiekt("{'id':1,'children':[{'id':2,'children':[]},{'id':3,'children':[{'id':9,'children':[]}]}]}"), ref lista);
            Assert.Equal("Kuchnia", korzen.name);
            Assert.Equal(new[] { "Kubki", "Talerze" }, korzen.children.Select(k => k.name));
            // A node whose id is not in the flat list keeps no name.
            Assert.Null(korzen.children[1].children.Single().name);
        }

        [Fact]
        public void ProduktRedCart()
        {
            var t = new RedCartTowar(Obiekt("{'products_id':'12','products_price':'10.50','tax_value':'1.23','promotions_date_from':'jutro','promotions_date_to':'2024-05-31 00:00:00'}"));
            // A tax_value of 1.23 gives the rate text "23". A date that fails to parse, jutro,
            // falls back to DateTime.MinValue, and products_price comes back as a double.
            Assert.Equal(new object[] { 12, 10.5, "23", DateTime.MinValue, new DateTime(2024, 5, 31) },
                new object[] { t.products_id, t.products_price, t.tax_value, t.promotions_date_from, t.promotions_date_to });

            var d = t.TowarDictionary(new SynchronizatorECommerce2Ksiegowy.Towar { ProducentID = 7, StawkaVAT = 23 });
            // The tax rate comes across as the decimal 23 from StawkaVAT.
            Assert.Equal(new object[] { 7, 23m }, new[] { d["products_id"], d["tax_value"] });
        }

        [Fact]
        public void AtrybutyIDostawaZWartosciamiInnegoTypu()
        {
            // An attribute group reads each of its keys, and hands its options on.
            var a = new Atrybuty(Obiekt("{'pres_id':5,'name':'Kolor','lang_id':1,'active':1,'categories':[2,3],"
                + "'attributes':[{'attribute_id':9,'name':'Barwa','default':'czerwony','options':[{'value':'czerwony'},{'value':'zielony'}]}]}"));
            Assert.Equal(new[] { 5, 1, 1 }, new[] { a.pres_id, a.lang_id, a.active });
            Assert.Equal(new[] { 2, 3 }, a.categories);
            Assert.Equal(2, a.attributes.Single().options.Count);
            // Tolerated: categories or ranges of another type.
            Assert.Empty(new Atrybuty(Obiekt("{'categories':'2,3'}")).categories);
            // Here ranges is an array and from is a string; from is expected to stay 0.
            Assert.Equal(0, new Dostawa(Obiekt("{'ranges':[{'from':'1'}]}")).ranges.from);
        }
    }
}
