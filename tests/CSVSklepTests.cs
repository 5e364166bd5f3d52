/*
 * Tests of the CSV shop. Each test makes a profile with Profil.Nowy and writes goods to towary.xml
 * through Helpers, then takes the shop from Program.ProviderSklepowy and has it translate that
 * file into towary.csv. The first test checks the CSV text row by row. The second sends the
 * package to the FTP server and compares the bytes received. Profile paths are joined to file
 * names by plain concatenation.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace Tests
{
    public class CSVSklepTests
    {
        /// <summary>
        /// The second good has no promotional prices and a name with quotation marks, so the rows
        /// cover empty fields and quote escaping.
        /// </summary>
        private static List<Towar> Towary()
        {
            return new List<Towar>
            {
                new Towar { ID = 1, Symbol = "K1", NazwaTowaru = "Kubek", StanDostepnyTowaru = 4, CenaNetto = 10m, CenaBrutto = 12.3m, CenaPromocyjnaNetto = 8m, CenaPromocyjnaBrutto = 9.84m },
                new Towar { ID = 2, Symbol = "T2", NazwaTowaru = "Talerz \"Biały\"", StanDostepnyTowaru = 0, CenaNetto = 20m, CenaBrutto = 24.6m },
            };
        }

        private static string[] Wiersze(string plik)
        {
            // Reads in the system's default code page, so the header with "ilość" matches only if
            // the CSV was written in that same encoding.
            return File.ReadAllLines(plik, Encoding.Default);
        }

        [Fact]
        public void DuzaIMalaPaczkaDajaWierszCSVNaTowar()
        {
            string profil = Profil.Nowy("<Sklep>CSV</Sklep>");
            ISklep sklep = Program.ProviderSklepowy;
            Helpers.ZapiszTowary(Towary(), profil + "towary.xml");
            string plik = sklep.ITranslacjaDuzaPaczka();
            Assert.Equal(profil + "towary.csv", plik);
            string[] wiersze = Wiersze(plik);
            Assert.Equal("nazwa;kod;ilość;cena_detaliczna_brutto;cena_detaliczna_netto;cena_promocyjna_brutto;cena_promocyjna_netto", wiersze[0]);
            // Every value is quoted and semicolon-separated, and prices get a decimal comma with
            // two places: 12.3m becomes "12,30".
            Assert.Equal("\"Kubek\";\"K1\";\"4\";\"12,30\";\"10,00\";\"9,84\";\"8,00\"", wiersze[1]);
            // The embedded quotes are doubled, and the promotional prices left at their default
            // come out as two empty, unquoted fields.
            Assert.Equal("\"Talerz \"\"Biały\"\"\";\"T2\";\"0\";\"24,60\";\"20,00\";;", wiersze[2]);

            Helpers.ZapiszTowaryMaly(Towary().Take(1).ToList(), profil + "towaryMaly.xml");
            // One good in the small package gives the header plus one row.
            Assert.Equal(2, Wiersze(sklep.ITranslacjaMalaPaczka()).Length);
        }

        [Fact]
        public void PaczkaTrafiaNaSerwerFTP()
        {
            Assert.False(string.IsNullOrEmpty(Profil.KatalogFtp), "tests/run starts the FTP server and sets FTP_KATALOG");
            // The csv folder is created under the FTP root beforehand, so the CSV_KatalogNaSklepie
            // target already exists.
            Directory.CreateDirectory(Path.Combine(Profil.KatalogFtp, "csv"));
            string profil = Profil.Nowy("<Sklep>CSV</Sklep><CSV_SerwerFTP>" + Profil.AdresFtp + "</CSV_SerwerFTP><CSV_KatalogNaSklepie>csv/</CSV_KatalogNaSklepie>"
                + "<CSV_FTPLogin>sklep</CSV_FTPLogin><CSV_FTPHaslo>haslo</CSV_FTPHaslo>");
            Helpers.ZapiszTowary(Towary(), profil + "towary.xml");
            ISklep sklep = Program.ProviderSklepowy;
            sklep.ZaimportujDużąPaczkęNaSklepie(sklep.ITranslacjaDuzaPaczka());
            Assert.Equal(File.ReadAllBytes(profil + "towary.csv"), File.ReadAllBytes(Path.Combine(Profil.KatalogFtp, "csv", "towary.csv")));
        }
    }
}
