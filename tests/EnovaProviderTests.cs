using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Solex;
using SynchronizatorECommerce2Ksiegowy;
using SynchronizatorECommerce2Ksiegowy.Kontract;
using Xunit;

namespace Tests
{
    /// <summary>The enova provider on the stand-in's data file stubs/Soneta/Firma.xml.</summary>
    public class EnovaProviderTests
    {
        /// <summary>
        /// Copies Firma.xml from stubs/Soneta, two folders above the test assembly, and resets the
        /// provider only after the copy is in place.
        /// </summary>
        private static string NowyProfil(string ustawienia)
        {
            string profil = Profil.Nowy("<Sklep>CSV</Sklep><Provider>Enova</Provider><Enova_NazwaPodmiotu>Firma</Enova_NazwaPodmiotu>"
                + "<Enova_NazwaMagazynu>Firma</Enova_NazwaMagazynu><Enova_NazwaCeny>Detaliczna</Enova_NazwaCeny>" + ustawienia);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(EnovaProviderTests).Assembly.Location), "..", "..", "stubs", "Soneta", "Firma.xml"), profil + "Firma.xml");
            Enova.ZresetujProgram();
            return profil;
        }

        /// <summary>
        /// Looks the provider up by name in Program.Providerzy each time it is read.
        /// </summary>
        private static IProviderKsiegowy Enova { get { return Program.Providerzy["Enova"]; } }

        /// <summary>
        /// Settings for the order tests: document definition ZO, TRANSPORT as the shipping service,
        /// status Bufor, contractor codes WWW numbered from 1, "Przelew bankowy" mapped to
        /// "Przelew", and SKLEP- put in front of the shop's order number.
        /// </summary>
        private const string UstawieniaZamowien = "<Enova_TypDokumentuWstawianegoDoSystemuKsiegowego>ZO</Enova_TypDokumentuWstawianegoDoSystemuKsiegowego>"
            + "<Enova_SymbolUslugiTransportowej>TRANSPORT</Enova_SymbolUslugiTransportowej><Enova_StatusDokumentu>Bufor</Enova_StatusDokumentu>"
            + "<Enova_PrefixSymboluKontrahenta>WWW</Enova_PrefixSymboluKontrahenta><Enova_PoczatkowaWartoscNumeratoraKlientow>1</Enova_PoczatkowaWartoscNumeratoraKlientow>"
            + "<Enova_MapowaniePlatnosci>Przelew bankowy=Przelew</Enova_MapowaniePlatnosci><CSV_SymbolSklepu>SKLEP-</CSV_SymbolSklepu>";

        /// <summary>An order as the iStore shop writes it into zamowienia.xml (firma and shipping net left empty).</summary>
        private static XElement Zamowienie(int numer, string nip, string imieNazwisko, string email, string indeks, string wysylka, string platnosc)
        {
            // Every order has one line of two KUB1 at 24.6 gross. Its kwota_brutto is always 39,6,
            // whatever the shipping, and its uwagi has spaces around the text. The tests later
            // expect the trimmed "Proszę dzwonić" and amounts that differ from kwota_brutto.
            return XElement.Parse(string.Format(@"<zamowienie><numer>{0}</numer><kwota_brutto>39,6</kwota_brutto><kwota_netto>32,2</kwota_netto>
  <klient><firma><![CDATA[]]></firma><nip>{1}</nip><imie_nazwisko><![CDATA[{2}]]></imie_nazwisko><adres><![CDATA[Polna 1]]></adres>
    <kod_pocztowy><![CDATA[00-950]]></kod_pocztowy><miasto><![CDATA[Warszawa]]></miasto><panstwo><![CDATA[]]></panstwo><email><![CDATA[{3}]]></email><telefon><![CDATA[]]></telefon></klient>
  <produkty><produkt><id></id><indeks><![CDATA[{4}]]></indeks><nazwa><![CDATA[Kubek]]></nazwa><ilosc>2</ilosc><netto_jedn>10</netto_jedn><brutto_jedn>12,3</brutto_jedn><netto>20</netto><brutto>24,6</brutto></produkt></produkty>
  <wysylka><netto></netto><brutto>{5}</brutto><nazwa><![CDATA[Kurier]]></nazwa></wysylka>
  <platnosc_nazwa>{6}</platnosc_nazwa><uwagi><![CDATA[ Proszę dzwonić ]]></uwagi><typ_dokumentu><![CDATA[]]></typ_dokumentu></zamowienie>",
                numer, nip, imieNazwisko, email, indeks, wysylka, platnosc));
        }

        private static XElement Dane(string profil)
        {
            return XElement.Load(profil + "Firma.xml");
        }

        private static string[] Wiersze(XElement dokument)
        {
            // Turns each document line into "Towar Ilosc Wartosc", for example "KUB1 2 24.6".
            return dokument.Elements("PozycjaDokHandlowego").Select(p => (string)p.Attribute("Towar") + " " + (string)p.Attribute("Ilosc") + " " + (string)p.Attribute("Wartosc")).ToArray();
        }

        [Fact]
        public void PelnaIMalaPaczkaZPlikuDanych()
        {
            // Group names come from the fields Kategoria or Grupa, names from the attribute
            // NazwaSklep, and stock is reduced by a minimum of 2. The producer is read from field
            // Producent and custom field Kolor is exported.
            string profil = NowyProfil("<Enova_NazwaPolaKategorii>Kategoria;Grupa</Enova_NazwaPolaKategorii><Enova_NazwaProduktowNaSklep>1</Enova_NazwaProduktowNaSklep>"
                + "<Enova_AtrybutNazwaNaSklep>NazwaSklep</Enova_AtrybutNazwaNaSklep><Enova_StanMinimalny>2</Enova_StanMinimalny>"
                + "<Enova_NazwaPolaProducent>Producent</Enova_NazwaPolaProducent><Enova_PolaWlasneIRozszerzone>Kolor</Enova_PolaWlasneIRozszerzone>");
            // Puts an ampersand, escaped as &amp; in the XML text, into the producer's name, so
            // the export must give back the plain "Ćmielów & Syn".
            File.WriteAllText(profil + "Firma.xml", File.ReadAllText(profil + "Firma.xml").Replace(">Ćmielów<", ">Ćmielów &amp; Syn<"));

            Enova.SaveFullXML(profil + "towary.xml");
            List<Towar> towary = Helpers.ListaTowarowXML();
            // LYZ3 has a zero price, NOZ4 and TRANSPORT no category.
            Assert.Equal(new[] { "KUB1", "TAL2" }, towary.Select(t => t.Symbol));
            Towar kubek = towary[0], talerz = towary[1];
            // The expected group names start with the name of the field that supplied them
            // ("KategoriaKuchnia", and below "GrupaZastawa"), and Provider is "Enova".
            Assert.Equal(new object[] { 1, "Kubek biały 300 ml", "KategoriaKuchnia", 3m, 10m, 12.3m, 23m, "Kubek porcelanowy", 0.3m, "szt", "Ćmielów & Syn", "5901234123457", "Enova" },
                new object[] { kubek.ID, kubek.NazwaTowaru, kubek.NazwaGrupy, kubek.StanDostepnyTowaru, kubek.CenaNetto, kubek.CenaBrutto, kubek.StawkaVAT, kubek.Opis, kubek.Masa, kubek.JednostkaMiary, kubek.ProducentNazwa, kubek.PodstawowyKodKreskowy, kubek.Provider });
            Assert.Equal(new[] { new KeyValuePair<string, string>("Kolor", "biały") }, kubek.PolaWlasne);
            // No name attribute: the name field; stock 1 less minimum 2 is 0.
            Assert.Equal(new object[] { "Talerz", "GrupaZastawa", 0m, 8m }, new object[] { talerz.NazwaTowaru, talerz.NazwaGrupy, talerz.StanDostepnyTowaru, talerz.StawkaVAT });

            Enova.SaveMiniXML(profil + "towaryMaly.xml");
            // The small file holds the same minimum back.
            Assert.Equal(new[] { "1 KUB1 Kubek biały 300 ml 3 10,00 12,30", "2 TAL2 Talerz 0 20,00 21,60" },
                Helpers.ListaTowarowMałyXML().Select(t => string.Join(" ", t.ID, t.Symbol, t.NazwaTowaru, t.StanDostepnyTowaru, t.CenaNetto, t.CenaBrutto)));
        }

        [Fact]
        public void ZamowieniaZapisujaDokumentyIKontrahentow()
        {
            string profil = NowyProfil(UstawieniaZamowien);
            // Only the first order has a NIP and shipping (15 gross). Orders 103 and 104 share the
            // name Jan Nowak but differ in e-mail.
            Enova.ImportZamowienia(Zamowienie(101, "5250001234", "Piotr Nowak", "piotr@nowak.pl", "KUB1", "15", "Przelew bankowy"));
            Enova.ImportZamowienia(Zamowienie(102, "", "Anna Kowalska", "anna@kowalska.pl", "KUB1", "0", "Gotówka"));
            Enova.ImportZamowienia(Zamowienie(103, "", "Jan Nowak", "jan@nowak.pl", "KUB1", "0", "Pobranie"));
            Enova.ImportZamowienia(Zamowienie(104, "", "Jan Nowak", "jan@example.pl", "KUB1", "0", "Pobranie"));
            // An unknown product symbol makes the import throw, with the symbol in the message;
            // this fifth order adds no document.
            var ex = Assert.ThrowsAny<Exception>(() => Enova.ImportZamowienia(Zamowienie(105, "", "Ewa Lis", "ewa@lis.pl", "BRAK", "15", "Przelew")));
            Assert.Contains("BRAK", ex.Message);

            XElement dane = Dane(profil);
            var dokumenty = dane.Element("DokHandlowe").Elements("DokumentHandlowy").ToList();
            // The two Jan Nowak orders get two new codes, prefix WWW plus name plus numbers 1 and
            // 2, so a matching name alone does not reuse a contractor.
            Assert.Equal(new[] { "NOWAK", "KOWALSKA", "WWWJan Nowak1", "WWWJan Nowak2" }, dokumenty.Select(d => (string)d.Attribute("Kontrahent")));
            Assert.All(dokumenty, d => Assert.Equal(new[] { "ZO", "Firma", "Brutto", "Bufor", "Proszę dzwonić" },
                new[] { "Definicja", "Magazyn", "LiczOd", "Stan", "Opis" }.Select(a => (string)d.Attribute(a))));
            Assert.Equal("SKLEP-101", (string)dokumenty[0].Attribute("NumerObcy"));
            // A transport line appears only where shipping is non-zero, and its value 15 is the
            // shipping gross from the order.
            Assert.Equal(new[] { "KUB1 2 24.6", "TRANSPORT 1 15" }, Wiersze(dokumenty[0]));
            Assert.Equal(new[] { "KUB1 2 24.6" }, Wiersze(dokumenty[1]));
            // Kwota is the sum of the lines plus shipping (24.6 + 15 = 39.6), not kwota_brutto.
            // Only "Przelew bankowy" is renamed by the mapping; Gotówka and Pobranie pass
            // unchanged.
            Assert.Equal(new[] { "Przelew 39.6", "Gotówka 24.6", "Pobranie 24.6", "Pobranie 24.6" },
                dokumenty.Select(d => (string)d.Element("Naleznosc").Attribute("SposobZaplaty") + " " + (string)d.Element("Naleznosc").Attribute("Kwota")));

            var kontrahenci = dane.Element("Kontrahenci").Elements("Kontrahent").ToList();
            Assert.Equal(4, kontrahenci.Count);
            // The third contractor is the one created for order 103: its address and e-mail come
            // from the order, with the name as Nazwa.
            Assert.Equal(new[] { "WWWJan Nowak1", "Jan Nowak", "Polna 1", "Warszawa", "00-950", "jan@nowak.pl" },
                new[] { "Kod", "Nazwa", "Ulica", "Miejscowosc", "KodPocztowy", "EMAIL" }.Select(a => (string)kontrahenci[2].Attribute(a)));
        }

        [Fact]
        public void ZakladkaWypelniaListyZEnovyAJejWartosciWracajaPoZapisie()
        {
            string profil = NowyProfil("<Enova_BazaSerwer>localhost</Enova_BazaSerwer>");
            // The provider gives exactly one tab, and loading its settings fills its lists from
            // the enova data.
            Control zakladka = Enova.PobierzTabyKonfiguracja().Single();
            Konfiguracja.WczytajUstawieniaZakladki(zakladka, "Enova");
            Func<string, Control> kontrolka = nazwa => zakladka.Controls.Find(nazwa, true).Single();
            var magazyny = (CustomCheckBoxComboBox)kontrolka("Enova_NazwaMagazynu");
            var ceny = (CustomComboBox)kontrolka("Enova_NazwaCeny");
            var status = (CustomComboBox)kontrolka("Enova_StatusDokumentu");
            var nazwy = (CustomComboBox)kontrolka("Enova_NazwaProduktowNaSklep");
            var atrybut = (CustomComboBox)kontrolka("Enova_AtrybutNazwaNaSklep");
            Assert.Equal(new[] { 2, 2, 2, 2, 5 }, new[] { magazyny.Count(), ceny.Count(), status.Count(), nazwy.Count(), atrybut.Count() });
            // The attribute list offers NazwaSklep but not Branza.
            Assert.True(ceny.Contains("Hurtowa") && status.Contains("Bufor") && atrybut.Contains("NazwaSklep") && !atrybut.Contains("Branza"));
            Assert.Equal(5, ((CustomCheckBoxComboBox)kontrolka("Enova_PolaWlasneIRozszerzone")).Count());
            var test = new Testowanie();
            // TestujCechyIPola passes with a server set, fails once the server box is emptied and
            // writes "Serwer bazy danych" to the log. The server is then set back.
            Assert.True(((ITabTest)zakladka).TestujCechyIPola(test));
            ((CustomTextBox)kontrolka("Enova_BazaSerwer")).TextBox = "";
            Assert.False(((ITabTest)zakladka).TestujCechyIPola(test));
            Assert.Contains("Serwer bazy danych", test.Log);
            ((CustomTextBox)kontrolka("Enova_BazaSerwer")).TextBox = "localhost";

            magazyny.SelectedItems = "Hurt";
            ceny.SelectedItem = "Hurtowa";
            status.SelectedItem = "Bufor";
            nazwy.SelectedIndex = 1;
            atrybut.SelectedItem = "NazwaSklep";
            // The tab's choices go into the settings, and Zapisz writes them to disk before the
            // profile is read again.
            Konfiguracja.ZapiszUstawieniaZakladki(zakladka, "Enova");
            Konfiguracja.Zapisz();

            // The profile is reloaded from disk and the provider is set to Enova before the values
            // are read back. The name choice, saved from SelectedIndex 1, comes back as the string
            // "1".
            Program.WczytajProfil(profil);
            Konfiguracja.Prowajder = "Enova";
            Assert.Equal(new object[] { "Hurt", "Hurtowa", "Bufor", "1", "NazwaSklep" }, new object[] { Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego.Single(),
                Konfiguracja.NazwaCenyDoEksportuNaSklep, Konfiguracja.StatusDokumentuZapisywanegoDoSystemuKsiegowego, Konfiguracja.NazwaTowarowNaSklep, Konfiguracja.AtrybutZKtoregoPobieracNazweTowaru });
            // A new tab loaded from the saved settings selects index 1 again.
            Control ponownie = Enova.PobierzTabyKonfiguracja().Single();
            Konfiguracja.WczytajUstawieniaZakladki(ponownie, "Enova");
            Assert.Equal(1, ((CustomComboBox)ponownie.Controls.Find("Enova_NazwaProduktowNaSklep", true).Single()).SelectedIndex);
        }

        [Fact]
        public void ZamowienieBezKompletuDanychNieZapisujeNiczego()
        {
            string profil = NowyProfil(UstawieniaZamowien);
            string przed = File.ReadAllText(profil + "Firma.xml");
            var bledy = new List<string>();
            // Sets one key to a bad value, expects the import to throw, keeps the message and
            // restores the old value. The next call therefore starts from the valid settings.
            Action<string, string, XElement> sprawdz = (klucz, wartosc, zamowienie) =>
            {
                string stara = Konfiguracja.Pobierz(klucz);
                Konfiguracja.Ustaw(klucz, wartosc);
                bledy.Add(Assert.ThrowsAny<Exception>(() => Enova.ImportZamowienia(zamowienie)).Message);
                Konfiguracja.Ustaw(klucz, stara);
            };
            // The expected errors, in order: unknown definition XX, shipping service KURIER for an
            // order with shipping 15, "Przelew bankowy" with an empty payment map, and an empty
            // prefix together with an empty customer name.
            sprawdz("Enova_TypDokumentuWstawianegoDoSystemuKsiegowego", "XX", Zamowienie(1, "", "Ewa Lis", "ewa@lis.pl", "KUB1", "0", "Przelew"));
            sprawdz("Enova_SymbolUslugiTransportowej", "KURIER", Zamowienie(2, "", "Ewa Lis", "ewa@lis.pl", "KUB1", "15", "Przelew"));
            sprawdz("Enova_MapowaniePlatnosci", "", Zamowienie(3, "", "Ewa Lis", "ewa@lis.pl", "KUB1", "0", "Przelew bankowy"));
            sprawdz("Enova_PrefixSymboluKontrahenta", "", Zamowienie(4, "", "", "ewa@lis.pl", "KUB1", "0", "Przelew"));
            Assert.Collection(bledy, b => Assert.Contains("definicja dokumentu", b), b => Assert.Contains("KURIER", b),
                b => Assert.Contains("Przelew bankowy", b), b => Assert.Contains("nazwie klienta", b));
            // After all four failures Firma.xml is byte for byte as before, so a failing import
            // writes nothing.
            Assert.Equal(przed, File.ReadAllText(profil + "Firma.xml"));

            // Any other status approves; a long name is cut so that the code with its number keeps to 20 characters.
            Konfiguracja.Ustaw("Enova_StatusDokumentu", "Zatwierdzone");
            Enova.ImportZamowienia(Zamowienie(5, "", "Przedsiębiorstwo Handlowe Lis", "biuro@lis.pl", "KUB1", "0", "Przelew"));
            XElement dokument = Dane(profil).Element("DokHandlowe").Elements("DokumentHandlowy").Single();
            // The cut code is 20 characters long: 3 for WWW, 16 for "Przedsiębiorstwo" and 1 for
            // the number.
            Assert.Equal(new[] { "Zatwierdzony", "WWWPrzedsiębiorstwo1" }, new[] { (string)dokument.Attribute("Stan"), (string)dokument.Attribute("Kontrahent") });
        }
    }
}
