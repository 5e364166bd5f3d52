using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using HurtowniaProvider.Model;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace Tests
{
    /// <summary>The wholesaler provider against the stand-in server that tests/run starts (stubs/hurtownia).</summary>
    public class HurtowniaTests
    {
        private static string Serwer
        {
            // Without HURTOWNIA_PORT the URL has no port number.
            get { return "http://127.0.0.1:" + Environment.GetEnvironmentVariable("HURTOWNIA_PORT") + "/"; }
        }

        /// <summary>A profile with the CSV shop on the tests' FTP server and provider Hurtownia of the given kind.</summary>
        private static string Profil(string rodzaj, string ustawienia, string kategorie, string producenci)
        {
            // The hurtownia folder under the FTP root must exist for the upload.
            Directory.CreateDirectory(Path.Combine(Tests.Profil.KatalogFtp, "hurtownia"));
            string profil = Tests.Profil.Nowy("<Sklep>CSV</Sklep><Provider>Hurtownia</Provider><Hurtownia_Rodzaj>" + rodzaj + "</Hurtownia_Rodzaj>" + ustawienia
                + "<CSV_SerwerFTP>" + Tests.Profil.AdresFtp + "</CSV_SerwerFTP><CSV_KatalogNaSklepie>hurtownia/</CSV_KatalogNaSklepie><CSV_FTPLogin>sklep</CSV_FTPLogin><CSV_FTPHaslo>haslo</CSV_FTPHaslo>");
            // Each category line is "feed category;shop category;price rule". A producer line
            // ending in 1 is left out, as Zakazana is, while Firma with 0 is kept.
            File.WriteAllText(profil + "hurtownia_kategorie.csv", kategorie);
            File.WriteAllText(profil + "hurtownia_producenci.csv", producenci);
            return profil;
        }

        private static string ProfilB2B()
        {
            // Only offers whose Kolor is Biały pass, and Dom/Kuchnia maps to Kuchnia at the client
            // price plus 10%.
            return Profil("ProviderB2B", "<Hurtownia_BazaSerwer>" + Serwer + "b2b/</Hurtownia_BazaSerwer><Hurtownia_BazaLogin>sklep</Hurtownia_BazaLogin><Hurtownia_Filtry>Kolor:Biały</Hurtownia_Filtry>",
                "Dom/Kuchnia;Kuchnia;klienta+10\n", "Zakazana;1\nFirma;0\n");
        }

        private static string ProfilBelvilio(string ustawienia, string kategorie, string producenci = "")
        {
            return Profil("ProviderBelvilio", "<Hurtownia_BazaSerwer>" + Serwer + "belvilio/</Hurtownia_BazaSerwer><Hurtownia_BazaLogin>sklep</Hurtownia_BazaLogin><Hurtownia_BazaHaslo>tajne</Hurtownia_BazaHaslo>" + ustawienia,
                kategorie, producenci);
        }

        private static string ProfilSolexSync()
        {
            return Profil("ProviderSolexSync", "<Hurtownia_BazaSerwer>" + Serwer.Substring(7) + "solexsync</Hurtownia_BazaSerwer>", "Ogród/Narzędzia;Narzędzia ogrodowe;-10\n", "Zakazana Sp;1\n");
        }

        private static object[] Ceny(List<Towar> towary, string symbol)
        {
            Towar t = towary.Single(a => a.Symbol == symbol);
            return new object[] { t.CenaNetto, t.CenaBrutto };
        }

        [Fact]
        public void B2BDuzaPaczkaMapujeKategoriePrzeliczaCenyIPomija()
        {
            string profil = ProfilB2B();
            Synchronizacja.DuzaPaczka();

            Towar t = Helpers.ListaTowarowXML().Single(); // T2: producer left out, P3: no price, L4: filtered, N5: no producer
            // The net price 8.80 fits rule klienta+10 on a client price of 8, and the gross is
            // 8.80 × 1.23 = 10.824, rounded to 10.82. Opis keeps a non-breaking space, while opis1
            // below has a plain one.
            Assert.Equal(new object[] { 1, "K1", "Kubek duży", "Kuchnia;Prezenty", 5m, 8.80m, 10.82m, 23m, "Kubek\u00a0na kawę", "Firma", "5900001", "Hurtownia" },
                new object[] { t.ID, t.Symbol, t.NazwaTowaru, t.NazwaGrupy, t.StanDostepnyTowaru, t.CenaNetto, t.CenaBrutto, t.StawkaVAT, t.Opis, t.ProducentNazwa, t.PodstawowyKodKreskowy, t.Provider });
            Assert.Equal("Kubek na kawę", t.DodatkoweOpisy["opis1"]);
            Assert.Equal(new[] { new KeyValuePair<string, string>("Kolor", "Biały") }, t.PolaWlasne);
            Assert.Equal(new[] { "kubek.png" }, t.Zdjęcia);
            Assert.Equal(Serwer + "b2b/zdjecia/kubek.png", t.HttpZdjęcia["kubek.png"]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(HurtowniaTests).Assembly.Location), "../../stubs/hurtownia/oferty/b2b/zdjecia/kubek.png")), File.ReadAllBytes(profil + "hurtownia_zdjecia/kubek.png"));
        }

        [Fact]
        public void B2BMalaPaczkaBierzeCeneBazowaGdyBrakCenyKlienta()
        {
            ProfilB2B();
            Synchronizacja.MalaPaczka();

            // The feed's "K1 " symbol, " K1" base price and its stock file's "& are read as the full file reads them.
            List<Towar> towary = Helpers.ListaTowarowMałyXML();
            // The small package keeps L4 and N5, which the full package leaves out for the filter
            // and the missing producer.
            Assert.Equal(new[] { "K1", "L4", "N5" }, towary.Select(a => a.Symbol));
            Assert.Equal(new object[] { 8.80m, 10.82m }, Ceny(towary, "K1"));
            // 4.40 × 1.23 = 5.412, rounded to 5.41.
            Assert.Equal(new object[] { 4.40m, 5.41m }, Ceny(towary, "L4"));
            Assert.Equal(5m, towary.Single(a => a.Symbol == "K1").StanDostepnyTowaru);
        }

        [Fact]
        public void BelvilioDuzaPaczkaZLoginemIHaslem()
        {
            // With the highest-price setting on, Pierścionki takes the base price plus 10%.
            string profil = ProfilBelvilio("<Hurtownia_SzukajNajwyższejCenyPrzyWieluKategoriach>1</Hurtownia_SzukajNajwyższejCenyPrzyWieluKategoriach>", "Biżuteria/Pierścionki;Pierścionki;+10\n");
            Synchronizacja.DuzaPaczka();

            List<Towar> towary = Helpers.ListaTowarowXML();
            Towar br = towary.Single(a => a.Symbol == "BR-1"), bk = towary.Single(a => a.Symbol == "BK-2");
            // Both Belvilio gross prices are 1.22 times the net: 1100 gives 1342 and 200.50 gives
            // 244.61.
            Assert.Equal(new object[] { "Pierścionek Aurora", "Pierścionki", 2m, 1100m, 1342m }, new object[] { br.NazwaTowaru, br.NazwaGrupy, br.StanDostepnyTowaru, br.CenaNetto, br.CenaBrutto });
            Assert.Equal(new[] { "aurora.png" }, br.Zdjęcia);
            Assert.True(File.Exists(profil + "hurtownia_zdjecia/aurora.png"));
            Assert.Contains(new KeyValuePair<string, string>("Kolor złota", "żółte"), br.PolaWlasne);
            Assert.Contains(new KeyValuePair<string, string>("Czystość diamentów", "VS1"), br.PolaWlasne);
            // BK-2's categories have no mapping, so its group keeps the feed path with " / "
            // between levels, joined by a semicolon to Wyprzedaż.
            Assert.Equal(new object[] { "Biżuteria / Kolczyki;Wyprzedaż", 200.50m, 244.61m }, new object[] { bk.NazwaGrupy, bk.CenaNetto, bk.CenaBrutto });
            Assert.Empty(bk.Zdjęcia); // luna.png is not on the server
        }

        [Fact]
        public void BelvilioMalaPaczkaMaTeSameIndeksyICenyCoDuzaIPomijaProducenta()
        {
            ProfilBelvilio("<Hurtownia_SzukajNajwyższejCenyPrzyWieluKategoriach>1</Hurtownia_SzukajNajwyższejCenyPrzyWieluKategoriach>", "Biżuteria/Pierścionki;Pierścionki;+10\n", "Luna;1\n");
            Synchronizacja.MalaPaczka();

            // BR-1's feed category "Biżuteria/Pierścionki/" finds its mapping; BK-2's producer Luna is left out.
            List<Towar> towary = Helpers.ListaTowarowMałyXML();
            Assert.Equal(new[] { "BR-1" }, towary.Select(a => a.Symbol));
            Assert.Equal(new object[] { 1100m, 1342m }, Ceny(towary, "BR-1"));
            Assert.Equal(2m, towary.Single().StanDostepnyTowaru);
        }

        [Fact]
        public void SolexSyncDuzaPaczkaZeZdjeciamiZSerwera()
        {
            string profil = ProfilSolexSync();
            Synchronizacja.DuzaPaczka();

            // S2's producer "Zakazana  Sp" is left out as "Zakazana Sp".
            List<Towar> towary = Helpers.ListaTowarowXML();
            // S2 is missing because of its producer.
            Assert.Equal(new[] { "G1", "W3" }, towary.Select(a => a.Symbol));
            Towar g = towary[0];
            // G1 is in Narzędzia ogrodowe via the -10 mapping and 45 × 1.23 = 55.35. W3 has no
            // mapping and keeps "Ogród / Węże" with 30 × 1.23 = 36.90.
            Assert.Equal(new object[] { "Narzędzia ogrodowe;Promocje", 45m, 55.35m, "Hurtownia" }, new object[] { g.NazwaGrupy, g.CenaNetto, g.CenaBrutto, g.Provider });
            Assert.Equal(new[] { "grabie.png" }, g.Zdjęcia);
            Assert.Equal(Serwer + "solexsync/zdjecia/grabie.png", g.HttpZdjęcia["grabie.png"]);
            Assert.True(File.Exists(profil + "hurtownia_zdjecia/grabie.png"));
            Assert.Equal(new object[] { "Ogród / Węże", 30m, 36.90m }, new object[] { towary[1].NazwaGrupy, towary[1].CenaNetto, towary[1].CenaBrutto });
        }

        [Fact]
        public void SolexSyncMalaPaczka()
        {
            ProfilSolexSync();
            Synchronizacja.MalaPaczka();

            List<Towar> towary = Helpers.ListaTowarowMałyXML();
            Assert.Equal(new[] { "G1", "W3" }, towary.Select(a => a.Symbol));
            Assert.Equal(new object[] { 45m, 55.35m }, Ceny(towary, "G1"));
            Assert.Equal(new object[] { 30m, 36.90m }, Ceny(towary, "W3"));
        }

        [Fact]
        public void CenaWedlugPoziomuIProcentuAPrzyWieluKategoriachNajnizszaLubNajwyzsza()
        {
            Tests.Profil.Nowy("<Sklep>CSV</Sklep>");
            Konfiguracja.Prowajder = "Hurtownia";
            // The three prices are 10, 8 and 15. An empty rule gives 10. "Klienta + 10" gives 8 ×
            // 1.1 = 8.8, with case and spaces ignored. "detaliczna-10%" gives 15 × 0.9 = 13.5.
            Assert.Equal(10m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, ""));
            Assert.Equal(8.8m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "Klienta + 10"));
            Assert.Equal(13.5m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "detaliczna-10%"));
            // A client price of 0 makes the rule use 10 instead: 10 × 1.1 = 11. "+12,5" reads the
            // decimal comma: 10 × 1.125 = 11.25.
            Assert.Equal(11m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 0m, 15m, "klienta+10"));
            Assert.Equal(11.25m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "+12,5"));
            // An unknown price name throws a FormatException that names the category.
            Assert.Contains("Dom / Kuchnia", Assert.Throws<FormatException>(() => KategorieModel.ObliczNowąCenę("Dom / Kuchnia", "P", 10m, 8m, 15m, "hurtowa")).Message);

            // A seventh argument of 0 changes nothing. Given 10.5, the lower price wins: 10.5 over
            // 11, and 9 over 10.5.
            Assert.Equal(11m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "+10", 0m));
            Assert.Equal(10.5m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "+10", 10.5m));
            Assert.Equal(9m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "-10", 10.5m));
            Konfiguracja.Ustaw("Hurtownia_SzukajNajwyższejCenyPrzyWieluKategoriach", "1");
            // With the highest-price setting, 11 beats 10.5, and 10.5 beats 9.
            Assert.Equal(11m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "+10", 10.5m));
            Assert.Equal(10.5m, KategorieModel.ObliczNowąCenę("K", "P", 10m, 8m, 15m, "-10", 10.5m));
        }

        [Fact]
        public void GetContentsB2BISolexSyncDajaKategorieIProducentowOferty()
        {
            Tests.Profil.Nowy("<Sklep>CSV</Sklep>");
            List<string> kategorie = null, producenci = null;
            IProviderHurtowni b2b = Program.ProvideryHurtowni["ProviderB2B"];
            // The lists start null and are filled through ref with the feed's raw values,
            // including "Dom/ Kuchnia >" and an empty producer.
            b2b.GetContents(b2b.GetXML(Serwer + "b2b/", "sklep", ""), ref kategorie, ref producenci);
            Assert.Equal(new[] { "Dom/ Kuchnia >", "Prezenty", "Dom/Kuchnia", "AGD" }, kategorie);
            Assert.Equal(new[] { "Firma", "Zakazana", "" }, producenci);

            IProviderHurtowni solex = Program.ProvideryHurtowni["ProviderSolexSync"];
            // The same variables are reused, and the second call leaves only SolexSync's values,
            // double space in "Zakazana  Sp" included.
            solex.GetContents(solex.GetXML(Serwer + "solexsync/", "", ""), ref kategorie, ref producenci);
            Assert.Equal(new[] { "Ogród/Narzędzia", "Promocje", "Ogród/Węże" }, kategorie);
            Assert.Equal(new[] { "Ogrodnik", "Zakazana  Sp" }, producenci);
        }

        [Fact]
        public void BezKategoriiSklepuIBezZdjecTowaryPominiete()
        {
            // An empty shop category counts as no category, so Biżuteria/Kolczyki maps to nothing
            // while Wyprzedaż maps to Promocja.
            ProfilBelvilio("<Hurtownia_NieWysylajTowarowBezKategoriiNaSklepie>1</Hurtownia_NieWysylajTowarowBezKategoriiNaSklepie><Hurtownia_NieWysylajTowarowBezZdjec>1</Hurtownia_NieWysylajTowarowBezZdjec>",
                "Biżuteria/Pierścionki;Pierścionki;\nBiżuteria/Kolczyki;;\nWyprzedaż;Promocja;\n");
            Synchronizacja.DuzaPaczka();
            Assert.Equal(new[] { "BR-1:Pierścionki" }, Helpers.ListaTowarowXML().Select(a => a.Symbol + ":" + a.NazwaGrupy)); // BK-2 has Promocja, but no photo

            Synchronizacja.MalaPaczka();
            // The small package applies neither filter, so BK-2 is back.
            Assert.Equal(new[] { "BR-1", "BK-2" }, Helpers.ListaTowarowMałyXML().Select(a => a.Symbol));
        }

        [Fact]
        public void ZlyRodzajLubHasloHurtowniKonczyPaczkeBledem()
        {
            ProfilBelvilio("", "");
            Konfiguracja.Ustaw("Hurtownia_BazaHaslo", "zle");
            // The server's 401 surfaces as a WebException from the full package.
            var ex = Assert.Throws<WebException>(() => Synchronizacja.DuzaPaczka());
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)ex.Response).StatusCode);

            Konfiguracja.Ustaw("Hurtownia_Rodzaj", "ProviderNieznany");
            // An unknown kind throws InvalidOperationException, and its message contains
            // ProviderSolexSync.
            Assert.Contains("ProviderSolexSync", Assert.Throws<InvalidOperationException>(() => Synchronizacja.MalaPaczka()).Message);
        }
    }
}
