/*
 * Runs the order job from shop to enova. It copies the seed shop file with a shipping price and
 * one product symbol changed, then builds a profile joining the iStore shop to the enova provider
 * and a copied Firma.xml. It then calls Synchronizacja.Zamowienia. The checks read the exported
 * order list, the enova data file, the shop's order statuses and the reloaded profile.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using iStoreSklep;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace Tests
{
    /// <summary>The Zamówienia job as the window starts it: shop iStore on its stand-in, provider enova on its data file.</summary>
    public class ZamowieniaTests
    {
        private static string Plik(params string[] sciezka)
        {
            // Resolves a path two folders above the test assembly, where the stubs folder lies.
            return Path.Combine(new[] { Path.GetDirectoryName(typeof(ZamowieniaTests).Assembly.Location), "..", ".." }.Concat(sciezka).ToArray());
        }

        [Fact]
        public void ZamowieniaSklepuTrafiajaDoEnovyAZepsuteNieZatrzymujaNastepnych()
        {
            iStoreLib.Klucz = null;
            string sklep = Path.Combine(Path.GetTempPath(), "istore_" + Path.GetRandomFileName() + ".xml");
            // Order 31 names a good enova has (KUB1) and costs 7.7 to send; order 30 keeps K1, which enova lacks.
            File.WriteAllText(sklep, File.ReadAllText(Plik("stubs", "iStoreApi", "sklep.xml")).Replace("<DeliveryPrice>0</DeliveryPrice>", "<DeliveryPrice>7.7</DeliveryPrice>")
                .Replace("<Quantity>1</Quantity><Netto>10</Netto><Brutto>12.3</Brutto>\n          <Product><Id>23</Id><Symbol>K1</Symbol>",
                         "<Quantity>1</Quantity><Netto>10</Netto><Brutto>12.3</Brutto>\n          <Product><Id>23</Id><Symbol>KUB1</Symbol>"));
            // IS- prefixes the shop's order number in the enova document, and TRANSPORT is the
            // good billed for shipping.
            string profil = Profil.Nowy("<Sklep>iStore</Sklep><Provider>Enova</Provider><iStore_AdresSklepu>" + sklep + "</iStore_AdresSklepu>"
                + "<iStore_FTPLogin>sklep</iStore_FTPLogin><iStore_FTPHaslo>haslo</iStore_FTPHaslo><iStore_SymbolSklepu>IS-</iStore_SymbolSklepu>"
                + "<Enova_NazwaPodmiotu>Firma</Enova_NazwaPodmiotu><Enova_NazwaMagazynu>Firma</Enova_NazwaMagazynu>"
                + "<Enova_TypDokumentuWstawianegoDoSystemuKsiegowego>ZO</Enova_TypDokumentuWstawianegoDoSystemuKsiegowego>"
                + "<Enova_SymbolUslugiTransportowej>TRANSPORT</Enova_SymbolUslugiTransportowej><Enova_StatusDokumentu>Bufor</Enova_StatusDokumentu>"
                + "<Enova_PrefixSymboluKontrahenta>WWW</Enova_PrefixSymboluKontrahenta>");
            // The enova data file goes into the profile folder, where the provider reads it and
            // writes the new documents.
            File.Copy(Plik("stubs", "Soneta", "Firma.xml"), profil + "Firma.xml");
            Program.Providerzy["Enova"].ZresetujProgram();

            Synchronizacja.Zamowienia();

            // Both orders are exported even though only one can be booked.
            Assert.Equal(new[] { "30", "31" }, XDocument.Load(profil + "zamowienia.xml").Root.Elements("zamowienie").Select(z => (string)z.Element("numer")));
            // Only order 31 becomes a document; order 30 fails on K1 without stopping it.
            XElement dane = XElement.Load(profil + "Firma.xml"), dokument = dane.Element("DokHandlowe").Elements("DokumentHandlowy").Single();
            // The gross amounts the customer pays: the goods' line and the shipping.
            Assert.Equal(new[] { "IS-31", "Pobranie", "20.0" }, new[] { (string)dokument.Attribute("NumerObcy"), (string)dokument.Element("Naleznosc").Attribute("SposobZaplaty"), (string)dokument.Element("Naleznosc").Attribute("Kwota") });
            Assert.Equal(new[] { "KUB1 12.3", "TRANSPORT 7.7" }, dokument.Elements("PozycjaDokHandlowego").Select(p => (string)p.Attribute("Towar") + " " + (string)p.Attribute("Wartosc")));
            XElement klient = dane.Element("Kontrahenci").Elements("Kontrahent").Single(k => (string)k.Attribute("Kod") == (string)dokument.Attribute("Kontrahent"));
            Assert.Equal(new[] { "Leśna 2", "Kraków", "30-001" }, new[] { "Ulica", "Miejscowosc", "KodPocztowy" }.Select(a => (string)klient.Attribute(a)));
            // Order 30 stays at status 14, and order 31, once booked, gets 15.
            Assert.Equal(new[] { "14", "15" }, XElement.Load(sklep).Element("Orders").Elements("Order").Select(o => (string)o.Element("StatusId")));
            // Reloading the profile from disk shows the last imported number was saved, not only
            // held in memory.
            Program.WczytajProfil(profil);
            Assert.Equal(31, Konfiguracja.OstatnieZaimportowaneZamowienie);
        }
    }
}
