/*
 * Drives the iStore shop module end to end against a per-test copy of a seed shop XML file. Each
 * test builds a profile pointing at the copy, writes goods with the shared helpers, runs a shop
 * job through Program.ProviderSklepowy, then deserializes the copy to check what the job wrote.
 * The static plikSklepu field links Profil and Sklep, so Profil must run before any Sklep call in
 * a test. The settings tests drive the WinForms tab and the main window instead and read their
 * controls' state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Serialization;
using iStoreSklep;
using iStoreSklep.test;
using Solex;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace Tests
{
    public class IStoreSklepTests
    {
        /// <summary>
        /// Path of the current test's shop file: set by Profil, read by Sklep and by tests that
        /// edit the file directly.
        /// </summary>
        private static string plikSklepu;

        /// <summary>A profile with shop iStore at a fresh copy of the stand-in's seed file.</summary>
        private static string Profil(string haslo = "haslo")
        {
            iStoreLib.Klucz = null;
            // A random file name gives every test its own copy, so what one job writes never
            // reaches the seed or another test.
            plikSklepu = Path.Combine(Path.GetTempPath(), "istore_" + Path.GetRandomFileName() + ".xml");
            // The seed is found two folders above the test assembly, under stubs/iStoreApi.
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(IStoreSklepTests).Assembly.Location), "..", "..", "stubs", "iStoreApi", "sklep.xml"), plikSklepu);
            // The qualified name reaches the Profil class, which this method's own name hides. The
            // argument becomes the FTP password setting, so Profil("zle") yields a profile whose
            // login fails, as the settings tests show.
            return Tests.Profil.Nowy("<Sklep>iStore</Sklep><iStore_AdresSklepu>" + plikSklepu + "</iStore_AdresSklepu>"
                + "<iStore_FTPLogin>sklep</iStore_FTPLogin><iStore_FTPHaslo>" + haslo + "</iStore_FTPHaslo>");
        }

        private static DaneSklepu Sklep()
        {
            // Reads the file afresh on each call, so the result shows what the last job saved.
            using (var plik = File.OpenRead(plikSklepu))
                return (DaneSklepu)new XmlSerializer(typeof(DaneSklepu)).Deserialize(plik);
        }

        private static string Pl(TranslationName[] nazwy)
        {
            // Picks the Polish translation; First throws when no entry has the symbol pl.
            return nazwy.First(n => n.Symbol == "pl").Name;
        }

        /// <summary>
        /// Builds a good taxed at 23% with netto = brutto / 1.23, stock 3 and provider Hurtownia.
        /// Each extra argument is a Key=Value custom field split at '=', e.g. "Kolor=Zielony" gives
        /// Kolor with value Zielony. An argument without '=' throws on index 1, and text after a
        /// second '=' is dropped.
        /// </summary>
        private static Towar Towar(int id, string symbol, string nazwa, string grupa, decimal brutto, string producent, params string[] pola)
        {
            return new Towar
            {
                ID = id, Symbol = symbol, NazwaTowaru = nazwa, NazwaGrupy = grupa, CenaBrutto = brutto, CenaNetto = brutto / 1.23m, StawkaVAT = 23,
                StanDostepnyTowaru = 3, ProducentNazwa = producent, Provider = "Hurtownia", Opis = "<p>Opis</p>",
                PolaWlasne = pola.Select(p => new KeyValuePair<string, string>(p.Split('=')[0], p.Split('=')[1])).ToList(),
            };
        }

        [Fact]
        public void DuzaPaczkaTworzyKategorieProducentowCechyTowaryRodzinyIZdjeciaADrugaAktualizuje()
        {
            string profil = Profil();
            // The photo lies in the provider's photo folder, where the wholesaler provider downloads it.
            Konfiguracja.Prowajder = "Hurtownia";
            Directory.CreateDirectory(profil + "hurtownia_zdjecia");
            using (var zdjecie = new Bitmap(2, 2)) zdjecie.Save(profil + "hurtownia_zdjecia/t1.png", ImageFormat.Png);
            using (var zdjecie = new Bitmap(3, 3)) zdjecie.Save(profil + "hurtownia_zdjecia/ks.png", ImageFormat.Png);
            // The group names two categories split at ';', and the asserts expect "Dom/ Jadalnia"
            // to come out as "Dom / Jadalnia".
            var talerz = Towar(1, "T1", "Talerz", "Dom/ Jadalnia;Ogród", 24.6m, "NowaFirma", "Kolor=Zielony");
            talerz.Zdjęcia.Add("T1.png");
            talerz.CenaPromocyjnaBrutto = 20m;
            talerz.CenaPromocyjnaNetto = 16.26m;
            // ID 0 and symbol K1: the asserts below expect this good to update the seed's product
            // 23 rather than add one, and producer FIRMA to match the existing Firma.
            var kubek = Towar(0, "K1", "Kubek", "Dom / Kuchnia", 15m, "FIRMA");
            kubek.StanDostepnyTowaru = 0;
            var s = Towar(5, "KS-S", "Koszulka S", "Odzież", 50m, "Firma", "Rozmiar=S");
            var m = Towar(6, "KS-M", "Koszulka M", "Odzież", 50m, "Firma", "Rozmiar=M");
            // Two goods sharing a Rodzina are expected to become one shop product named after the
            // family, with one variant per Rozmiar value.
            s.Rodzina = m.Rodzina = "Koszulka";
            s.Zdjęcia.Add("KS.png");
            Helpers.ZapiszTowary(new List<Towar> { talerz, kubek, s, m }, profil + "towary.xml");
            ISklep sklep = Program.ProviderSklepowy;
            // The big package is translated first and then imported; the same pair runs again
            // below for the update.
            sklep.ZaimportujDużąPaczkęNaSklepie(sklep.ITranslacjaDuzaPaczka());

            DaneSklepu d = Sklep();
            Dictionary<string, int> kategorie = iStoreHelper.StworzNormalnaListeZKategoriami(d.Categories);
            // The seed's Dom and Dom / Kuchnia come first, then the new categories in the order
            // the goods name them.
            Assert.Equal(new[] { "Dom", "Dom / Kuchnia", "Dom / Jadalnia", "Ogród", "Odzież" }, kategorie.Keys);
            // FIRMA and Firma both resolve to the seed's Firma, so only NowaFirma is added, at
            // index 1.
            Assert.Equal(new[] { "Firma", "NowaFirma" }, d.Producers.Select(p => p.Name));
            int idNowejFirmy = d.Producers[1].Id.Value;
            ShopProductProperty kolor = d.Properties.Single(c => Pl(c.Names) == "Kolor"), rozmiar = d.Properties.Single(c => Pl(c.Names) == "Rozmiar");
            // Zielony is appended after the seed's two Kolor values, which is why index 2 is used
            // for T1's variant below.
            Assert.Equal(new[] { "Czerwony", "Niebieski", "Zielony" }, kolor.Values.Select(v => Pl(v.Names)));
            Assert.Equal(new[] { "S", "M" }, rozmiar.Values.Select(v => Pl(v.Names)));
            // Three products: T1, the seed's K1 and one for the KS family.
            Assert.Equal(3, d.Products.Count);

            Product t1 = d.Products.Single(p => p.Symbol == "T1");
            Assert.Equal(new[] { kategorie["Dom / Jadalnia"], kategorie["Ogród"] }, t1.CategoriesIds);
            // Unit szt and currency PLN are expected although the goods name neither; brutto comes
            // back as the float 24.6.
            Assert.Equal(new object[] { "Talerz", 24.6f, 23f, "szt", "PLN", true }, new object[] { Pl(t1.Names), t1.Brutto, t1.Tax.Rate, t1.Unit.Symbol, t1.Currency.Symbol, t1.Available });
            Assert.Equal("Opis", t1.Description.Single(o => o.Symbol == "pl").Description);
            Assert.Equal(new[] { kolor.Id.Value }, t1.PropertiesIds);
            Assert.Equal(idNowejFirmy, t1.Producer.Id);
            Assert.Equal(new[] { kolor.Values[2].Id.Value }, t1.Variants.Single().ShopProductPropertyValueIds);
            // T1's one photo is stored and flagged as main.
            Assert.True(d.Images.Single(i => i.Id == t1.ImagesIds.Single()).Main);
            // The import records source id 1 of provider Hurtownia against the new shop id, in the
            // table the small package reads.
            Assert.Equal(t1.Id.Value, TabelaIdentyfikatorowHelpers.PobierzIdentyfikator(1, "Hurtownia"));

            Product k1 = d.Products.Single(p => p.Id == 23);
            // Available is false because stock is 0; the expected category and producer ids, 18
            // and 19, come from the seed file.
            Assert.Equal(new object[] { 15f, false, 18, 19 }, new object[] { k1.Brutto, k1.Available, k1.CategoriesIds.Single(), k1.Producer.Id });

            Product rodzina = d.Products.Single(p => p.Symbol == "KS-S");
            Assert.Equal("Koszulka", Pl(rodzina.Names));
            Assert.Equal(new[] { rozmiar.Id.Value }, rodzina.PropertiesIds);
            // Each variant carries exactly one value id, S and then M, in the order the goods were
            // given.
            Assert.Equal(rozmiar.Values.Select(v => new[] { v.Id.Value }), rodzina.Variants.Select(w => w.ShopProductPropertyValueIds));
            Assert.Single(rodzina.ImagesIds);

            // Second pass: a new price and a cleared promotion on an otherwise unchanged
            // catalogue.
            talerz.CenaBrutto = 30m;
            talerz.CenaPromocyjnaBrutto = talerz.CenaPromocyjnaNetto = 0m;
            Helpers.ZapiszTowary(new List<Towar> { talerz, kubek, s, m }, profil + "towary.xml");
            sklep.ZaimportujDużąPaczkęNaSklepie(sklep.ITranslacjaDuzaPaczka());
            DaneSklepu po = Sklep();
            // No product is added or replaced: the same three ids remain.
            Assert.Equal(new[] { 23, t1.Id.Value, rodzina.Id.Value }, po.Products.Select(p => p.Id.Value).OrderBy(i => i));
            Assert.Equal(new object[] { 30f, false }, new object[] { po.Products.Single(p => p.Id == t1.Id).Brutto, po.Products.Single(p => p.Id == t1.Id).Promotion });
            // Categories, producers and properties keep their counts and the images stay at two,
            // so a repeated import adds no duplicates.
            Assert.Equal(new[] { d.Categories.Count, d.Producers.Count, d.Properties.Count, 2 }, new[] { po.Categories.Count, po.Producers.Count, po.Properties.Count, po.Images.Count });
        }

        [Fact]
        public void MalaPaczkaZmieniaCenyIDostepnoscTowaruZTabeliIdentyfikatorow()
        {
            string profil = Profil();
            // Maps source id 7 of Hurtownia to the seed's product 23. Good 8 gets no mapping.
            TabelaIdentyfikatorowHelpers.DodajIdentyfikator(7, 23, "Hurtownia");
            var kubek = Towar(7, "K1-nowy", "Kubek", "", 20m, "");
            kubek.StanDostepnyTowaru = 0;
            // The second good has no entry in the table, and the single product asserted below
            // shows it is not created.
            Helpers.ZapiszTowaryMaly(new List<Towar> { kubek, Towar(8, "X", "Nieznany", "", 5m, "") }, profil + "towaryMaly.xml");
            ISklep sklep = Program.ProviderSklepowy;
            sklep.ZaimportujMałąPaczkęNaSklepie(sklep.ITranslacjaMalaPaczka());

            Product k1 = Sklep().Products.Single();
            // Netto 16.26 is 20 / 1.23 rounded. Stock 0 turns off both Available and Active, and
            // the symbol stays K1 rather than taking K1-nowy from the package.
            Assert.Equal(new object[] { 20f, 16.26f, false, false, "K1" }, new object[] { k1.Brutto, k1.Netto, k1.Available, k1.Active, k1.Symbol });
        }

        [Fact]
        public void ZamowieniaTrafiajaDoPlikuIPotwierdzoneMajaStatus2()
        {
            string profil = Profil();
            // Order 31 from a customer abroad, with markup in the text and no Polish name for its delivery; 11 more follow it.
            XElement dane = XElement.Load(plikSklepu), z31 = dane.Element("Orders").Elements("Order").Last();
            // Markup characters and a CDATA terminator check that the text reaches zamowienia.xml
            // unchanged.
            z31.Element("Comments").Value = "Zadzwoń ]]> <b> &";
            z31.Element("Client").Element("Nip").Value = "<PL> &";
            z31.Element("Client").Element("ContactAddress").Element("CountrySymbol").Value = "de";
            // With the delivery's name given only in English, the exported delivery name is
            // expected to be empty.
            z31.Element("DeliveryCompany").Element("Name").Element("TranslationName").Element("Symbol").Value = "en";
            // Expected numbers: 30, 31, then 40 to 50, thirteen orders in all.
            var numery = new[] { "30", "31" }.Concat(Enumerable.Range(40, 11).Select(n => n.ToString())).ToArray();
            foreach (string numer in numery.Skip(2))
                dane.Element("Orders").Add(new XElement(z31.Name, z31.Elements().Select(e => e.Name == "Id" ? new XElement("Id", numer) : new XElement(e))));
            dane.Save(plikSklepu);
            ISklep sklep = Program.ProviderSklepowy;
            // With nothing imported yet, all thirteen orders are exported to zamowienia.xml in the
            // profile folder.
            sklep.PobierzZamowienia();
            XElement[] zamowienia = XDocument.Load(profil + "zamowienia.xml").Root.Elements("zamowienie").ToArray();
            Assert.Equal(numery, zamowienia.Select(z => (string)z.Element("numer")));
            Assert.Equal(new[] { "<PL> &", "de", "Zadzwoń ]]> <b> &", "" }, new[] { (string)zamowienia[1].Element("klient").Element("nip"),
                (string)zamowienia[1].Element("klient").Element("panstwo"), (string)zamowienia[1].Element("uwagi"), (string)zamowienia[1].Element("wysylka").Element("nazwa") });
            XElement z30 = zamowienia[0];
            Assert.Equal(new[] { "Jan Kowalski", "Polna 1", "Warszawa", "5260001246", "Kurier", "Przelew", "Proszę o szybką wysyłkę" },
                new[] { "imie_nazwisko", "adres", "miasto", "nip" }.Select(e => (string)z30.Element("klient").Element(e))
                .Concat(new[] { (string)z30.Element("wysylka").Element("nazwa"), (string)z30.Element("platnosc_nazwa"), (string)z30.Element("uwagi") }));
            XElement pozycja = z30.Element("produkty").Element("produkt");
            Assert.Equal(new[] { "K1", "2", "szt", "Kolor", "Czerwony" }, new[] { (string)pozycja.Element("indeks"), (string)pozycja.Element("ilosc"),
                (string)pozycja.Element("jednostka_miary").Element("nazwa"), (string)pozycja.Element("pola_wlasne").Element("pole").Element("nazwa"),
                (string)pozycja.Element("pola_wlasne").Element("pole").Element("wartosc") });

            // Confirming order 30 returns an empty address, and the next check expects its status
            // to become 15 while the twelve others stay at 14.
            Assert.Equal("", sklep.AdresPotwierdzeniaZamowienia("30"));
            Assert.Equal(new[] { 15 }.Concat(Enumerable.Repeat(14, 12)), Sklep().Orders.Select(o => o.StatusId));

            // With 30 marked as last imported, the next fetch exports only the orders after it.
            Konfiguracja.OstatnieZaimportowaneZamowienie = 30;
            sklep.PobierzZamowienia();
            Assert.Equal(numery.Skip(1), XDocument.Load(profil + "zamowienia.xml").Root.Elements("zamowienie").Select(z => (string)z.Element("numer")));
            // Deliveries, payments and categories are read from the shop file.
            Assert.Equal(new[] { "Kurier", "Odbiór osobisty" }, sklep.PobierzDostawy());
            Assert.Equal(new[] { "Przelew", "Pobranie" }, sklep.PobierzPlatnosci());
            Assert.Equal(new[] { "Dom", "Dom / Kuchnia" }, sklep.PobierzListeKateogrii());
        }

        [Fact]
        public void ZakladkaPokazujeJednostkiIWalutyPoZalogowaniuAOstrzezeniePrzyZlymHasle()
        {
            Profil();
            // The iStore module offers exactly one settings tab.
            var zakladka = (UserControl)Program.ProviderSklepowy.PobierzListeUstawien().Single();
            Konfiguracja.WczytajUstawieniaZakladki(zakladka, "iStore");
            Control Kontrolka(string nazwa) { return zakladka.Controls.Find(nazwa, true).Single(); }
            // Both lists are filled from the shop after login, with two entries each.
            Assert.Equal(2, ((CustomComboBox)Kontrolka("iStoreSklep_DomyslnaJednostkaMiary")).Count());
            Assert.Equal(2, ((CustomComboBox)Kontrolka("iStoreSklep_DomyslnaWaluta")).Count());
            Assert.False(Kontrolka("BrakPolaczenia").Visible);
            // One Testowanie collects the log across both runs, which is why the second check uses
            // Contains.
            var test = new Testowanie();
            Assert.True(((ITabTest)zakladka).TestujCechyIPola(test));
            Assert.Equal("Logowanie do sklepu...OK", test.Log);

            ((CustomTextBox)Kontrolka("iStoreSklep_FTPHaslo")).TextBox = "zle";
            // A wrong password typed into the tab makes the test fail with a message about the
            // password.
            Assert.False(((ITabTest)zakladka).TestujCechyIPola(test));
            Assert.Contains("hasło", test.Log);
            ((ITabTest)zakladka).PrzeładujFormatke();
            // After the reload, the no-connection warning shows and the extra options hide. The
            // typed password has also reached the configuration.
            Assert.True(Kontrolka("BrakPolaczenia").Visible);
            Assert.False(Kontrolka("OpcjeDodatkowe").Visible);
            Assert.Equal("zle", Konfiguracja.HasloFTP);
        }

        [Fact]
        public void TestujWOknieBezRestartuWczytujeJednostkiIUkrywaOstrzezenie()
        {
            // The profile starts with a bad password, so the window opens with the warning shown.
            Profil("zle");
            using (var okno = new OknoGlowne())
            {
                okno.Show();
                Control Kontrolka(string nazwa) { return okno.Controls.Find(nazwa, true).Single(); }
                Assert.True(Kontrolka("BrakPolaczenia").Visible);
                ((CustomTextBox)Kontrolka("iStoreSklep_FTPHaslo")).TextBox = "haslo";
                // The Testuj button sits in the window's only FlowLayoutPanel; clicking it retests
                // with the new password without reopening the window.
                okno.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Testuj").PerformClick();
                Assert.Equal(2, ((CustomComboBox)Kontrolka("iStoreSklep_DomyslnaJednostkaMiary")).Count());
                Assert.False(Kontrolka("BrakPolaczenia").Visible);
                // Detaches the static log from this window's controls before the using block
                // disposes the window.
                Log.Lista = null;
                Log.Pasek = null;
            }
        }

        [Fact]
        public void TowarBezCenyVatKategoriiLubProducentaNieTrafiaNaSklep()
        {
            string profil = Profil();
            var bezVat = Towar(1, "A", "A", "Dom", 10m, "Firma");
            bezVat.StawkaVAT = 7;
            // Each good lacks one thing: an accepted VAT rate, a category, a producer or a price.
            Helpers.ZapiszTowary(new List<Towar> { bezVat, Towar(2, "B", "B", "", 10m, "Firma"), Towar(3, "C", "C", "Dom", 10m, ""), Towar(4, "D", "D", "Dom", 0m, "Firma") }, profil + "towary.xml");
            ISklep sklep = Program.ProviderSklepowy;
            sklep.ZaimportujDużąPaczkęNaSklepie(sklep.ITranslacjaDuzaPaczka());
            // None is sent, so only the seed's K1 remains.
            Assert.Equal(new[] { "K1" }, Sklep().Products.Select(p => p.Symbol));
        }
    }
}
