/*
 * Reads one JSON text, from the file named by the first argument or else from standard input, and
 * prints a console report from it. Main builds the data objects and hands them to the printing
 * helpers. The order comes first, then the category tree. When the tree is missing, the flat
 * category list is printed instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web.Script.Serialization;
using RedCartSklep.Orders;
using ShoperSklep;

namespace RedCartShoper
{
    /// <summary>
    /// Example: reads JSON text (the file given as the first argument, or standard input) holding
    /// "zamowienie" (one RedCart order), "kategorie" (Shoper's flat category list) and "drzewo"
    /// (Shoper's category tree), and prints what the data classes make of them.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Sets the culture before anything is printed, so every "0.00" format uses the Polish
            // decimal comma: 12.5 prints as "12,50".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            string tekst = args.Length > 0 ? File.ReadAllText(args[0]) : Console.In.ReadToEnd();
            // A top-level JSON object becomes a Dictionary<string, object>; a top-level array or
            // plain value fails the as cast and gives exit code 1. JSON arrays arrive as object[],
            // which the casts below rely on.
            var json = new JavaScriptSerializer().DeserializeObject(tekst) as Dictionary<string, object>;
            if (json == null)
            {
                Console.Error.WriteLine("Oczekiwany obiekt JSON z kluczami zamowienie, kategorie, drzewo.");
                return 1;
            }
            if (json.ContainsKey("zamowienie"))
                WypiszZamowienie(new Zamówienia((Dictionary<string, object>)json["zamowienie"]));
            // Starts empty so that a missing "kategorie" still leaves a valid list for the tree or
            // the flat listing.
            var kategorie = new List<Kategorie>();
            if (json.ContainsKey("kategorie"))
                kategorie = ((object[])json["kategorie"]).Select(k => new Kategorie((Dictionary<string, object>)k)).ToList();
            // The flat listing runs only when "drzewo" is absent. Each category shows its first
            // translation's name, or nothing when it has no translations.
            if (json.ContainsKey("drzewo"))
            {
                Console.WriteLine("Drzewo kategorii:");
                foreach (Dictionary<string, object> węzeł in (object[])json["drzewo"])
                    WypiszWezel(new KategorieDrzewo(węzeł, ref kategorie), 1);
            }
            else
                foreach (var k in kategorie)
                    Console.WriteLine("Kategoria {0}: {1}", k.category_id, k.translations.Values.Select(t => t.name).FirstOrDefault());
            return 0;
        }

        private static void WypiszZamowienie(Zamówienia z)
        {
            Console.WriteLine("Zamówienie {0} z {1:yyyy-MM-dd HH:mm}, {2}", z.order_id, z.date, z.email);
            WypiszAdres("Nabywca", z.billingAddress);
            WypiszAdres("Dostawa", z.deliveryAddress);
            // Null products count as no lines. The line total is quantity × price: 2 × 10.50 gives
            // "21,00".
            foreach (var p in z.products ?? new List<Towar>())
                Console.WriteLine("  {0} {1}: {2} {3} x {4:0.00} (VAT {5}%) = {6:0.00}", p.code, p.name, p.quantity, p.unit, p.price, p.tax_value, p.quantity * p.price);
            Console.WriteLine("Wysyłka: {0:0.00}, razem: {1:0.00}, zapłacono: {2:0.00}", z.shipping_cost, z.sum, z.paid);
        }

        private static void WypiszAdres(string rodzaj, AdresyZamówienia a)
        {
            // A missing address prints no line.
            if (a == null) return;
            Console.WriteLine("{0}: {1} {2}{3}, {4}, {5} {6}{7}", rodzaj, a.firstname, a.lastname,
                string.IsNullOrEmpty(a.company) ? "" : " (" + a.company + ")", a.street1, a.postcode, a.city,
                string.IsNullOrEmpty(a.tax_id) ? "" : ", NIP " + a.tax_id);
        }

        private static void WypiszWezel(KategorieDrzewo węzeł, int poziom)
        {
            // Indents two spaces per level: roots at level 1 get 2 spaces and their children get
            // 4.
            Console.WriteLine("{0}{1} [{2}]", new string(' ', 2 * poziom), węzeł.name, węzeł.id);
            foreach (var dziecko in węzeł.children)
                WypiszWezel(dziecko, poziom + 1);
        }
    }
}
