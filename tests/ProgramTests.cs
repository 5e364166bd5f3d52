using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Solex;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public void UstawieniaZakladkiWracajaPrzezKonfiguracjePodPrefiksemProvideraISklepu()
        {
            string profil = Profil.Nowy("<Sklep>CSV</Sklep>");
            var zakladka = new UserControl();
            var grupa = new GroupBox();
            zakladka.Controls.Add(grupa);
            var serwer = new CustomTextBox { Name = "Enova_BazaSerwer", TextBox = "db1" };
            var status = new CustomComboBox { Name = "Enova_NazwaProduktowNaSklep", GetValueInseadOfKey = true };
            status.AddItem(new WpisUstawienia("Pole nazwa", 0));
            status.AddItem(new WpisUstawienia("Atrybut", 1));
            status.SelectedIndex = 1;
            var magazyny = new CustomCheckBoxComboBox { Name = "Enova_NazwaMagazynu", GetValueInseadOfKey = true, Separator = ';' };
            magazyny.AddItem(new WpisUstawienia("Główny", "MAG1"));
            magazyny.AddItem(new WpisUstawienia("Drugi", "MAG2"));
            magazyny.SelectedItems = "MAG1;MAG2";
            grupa.Controls.AddRange(new Control[] { serwer, status, magazyny });
            Konfiguracja.ZapiszUstawieniaZakladki(zakladka, "Enova");

            var csv = (UserControl)Program.ProviderSklepowy.PobierzListeUstawien().Single();
            csv.Controls.Find("CSVSklep_SerwerFTP", true).OfType<CustomTextBox>().Single().TextBox = "ftp://127.0.0.1:2121/";
            Konfiguracja.ZapiszUstawieniaZakladki(csv, "CSV");
            Konfiguracja.Zapisz();

            Program.WczytajProfil(profil);
            Konfiguracja.Prowajder = "Enova";
            Assert.Equal("db1", Konfiguracja.SerwerBazyDdanychSystemuKsiegowego);
            Assert.Equal("1", Konfiguracja.NazwaTowarowNaSklep);
            Assert.Equal(new List<string> { "MAG1", "MAG2" }, Konfiguracja.SymbolNazwaMagazynuSystemuKsiegowego);
            Assert.Equal("ftp://127.0.0.1:2121/", Konfiguracja.SerwerFTP);

            var ponownie = new CustomComboBox { Name = "Enova_NazwaProduktowNaSklep", GetValueInseadOfKey = true };
            var zakladka2 = new UserControl();
            zakladka2.Controls.Add(ponownie);
            Konfiguracja.WczytajUstawieniaZakladki(zakladka2, "Enova");
            ponownie.AddItem(new WpisUstawienia("Pole nazwa", 0));
            ponownie.AddItem(new WpisUstawienia("Atrybut", 1));
            Assert.Equal(1, ponownie.SelectedIndex);
        }

        [Fact]
        public void PlikTowarowWracaZeWszystkimiFragmentami()
        {
            string profil = Profil.Nowy("<Sklep>CSV</Sklep>");
            var towar = new Towar
            {
                ID = 7, Symbol = "A&1", NazwaTowaru = "Kubek <duży>", NazwaGrupy = "Dom / Kuchnia", StanDostepnyTowaru = 3.5m,
                CenaNetto = 10m, CenaBrutto = 12.3m, CenaPromocyjnaNetto = 8m, CenaPromocyjnaBrutto = 9.84m, StawkaVAT = 23m, Opis = "opis <b>x</b>",
                Masa = 0.25m, JednostkaMiary = "szt", Rodzina = "Kubki", ProducentID = 5, ProducentNazwa = "Firma", ProducentWWW = "http://firma",
                PodstawowyKodKreskowy = "590", Provider = "Hurtownia",
                PolaWlasne = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Nowość", "Tak") },
                DodatkoweOpisy = new Dictionary<string, string> { { "opis1", "krótki ]]> opis" } },
                Zdjęcia = new List<string> { "a.jpg" },
                HttpZdjęcia = new Dictionary<string, string> { { "a.jpg", "http://x/a.jpg?b=1&c=2" } },
            };
            Helpers.ZapiszTowary(new List<Towar> { towar }, profil + "towary.xml");
            Helpers.ZapiszTowaryMaly(new List<Towar> { towar }, profil + "towaryMaly.xml");

            Towar t = Helpers.ListaTowarowXML().Single();
            Assert.Equal(new object[] { 7, "A&1", "Kubek <duży>", "Dom / Kuchnia", 3.5m, 10m, 12.3m, 8m, 9.84m, 23m, "opis <b>x</b>", 0.25m, "szt", "Kubki", 5, "Firma", "http://firma", "590", "Hurtownia" },
                new object[] { t.ID, t.Symbol, t.NazwaTowaru, t.NazwaGrupy, t.StanDostepnyTowaru, t.CenaNetto, t.CenaBrutto, t.CenaPromocyjnaNetto, t.CenaPromocyjnaBrutto, t.StawkaVAT, t.Opis, t.Masa, t.JednostkaMiary, t.Rodzina, t.ProducentID, t.ProducentNazwa, t.ProducentWWW, t.PodstawowyKodKreskowy, t.Provider });
            Assert.Equal(towar.PolaWlasne, t.PolaWlasne);
            Assert.Equal(towar.DodatkoweOpisy, t.DodatkoweOpisy);
            Assert.Equal(towar.Zdjęcia, t.Zdjęcia);
            Assert.Equal(towar.HttpZdjęcia, t.HttpZdjęcia);

            Towar maly = Helpers.ListaTowarowMałyXML().Single();
            Assert.Equal(new object[] { 7, "A&1", 3.5m, 10m, 12.3m, 9.84m, "Kubek <duży>" }, new object[] { maly.ID, maly.Symbol, maly.StanDostepnyTowaru, maly.CenaNetto, maly.CenaBrutto, maly.CenaPromocyjnaBrutto, maly.NazwaTowaru });
        }

        [Fact]
        public void ProfilBezZnanegoSklepuNieStartuje()
        {
            var ex = Assert.Throws<InvalidOperationException>(() => Profil.Nowy("<Sklep>Nieznany</Sklep>"));
            Assert.Contains("CSV", ex.Message);
        }

        [Fact]
        public void LiczbyZPrzecinkiemIKropkaCzytaneWKulturzePolskiej()
        {
            Profil.Nowy("<Sklep>CSV</Sklep>");
            Assert.Equal(12.5m, Convert.ToDecimal(Helpers.ParserPrzecinekKropka(" 12.50")));
            Assert.Equal(12.5m, Convert.ToDecimal(Helpers.ParserPrzecinekKropka("12,50")));
        }
    }
}
