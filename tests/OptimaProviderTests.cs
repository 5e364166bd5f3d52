/*
 * Builds Optima profiles in fresh folders and checks two things: the SQL connection string derived
 * from the settings, and that sends started from the window log either a missing warehouse or the
 * SQL connection error. Kliknij opens the main window and clicks a button found anywhere in its
 * control tree. It then returns a copy of the log before detaching it.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using OptimaProvider;
using SynchronizatorECommerce2Ksiegowy;
using SynchronizatorECommerce2Ksiegowy.Kontract;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Optima's jobs need its Microsoft SQL Server database, which these machines lack: what needs
    /// none is tested here, and that a send without it fails with the connection error logged.
    /// </summary>
    public class OptimaProviderTests
    {
        private static IProviderKsiegowy Optima(string ustawienia)
        {
            Profil.Nowy("<Sklep>CSV</Sklep><Provider>Optima</Provider>" + ustawienia);
            IProviderKsiegowy provider = Synchronizacja.Provider;
            // Resets the provider picked by the newly loaded profile before returning it.
            provider.ZresetujProgram();
            return provider;
        }

        [Fact]
        public void ConnectionStringZLoginemSQLLubLogowaniemWindows()
        {
            Optima("<Optima_BazaSerwer>serwer\\OPTIMA</Optima_BazaSerwer><Optima_NazwaPodmiotu>Firma-1</Optima_NazwaPodmiotu>"
                + "<Optima_BazaLogin>sa</Optima_BazaLogin><Optima_BazaHaslo>tajne</Optima_BazaHaslo><Enova_BazaLogin>inny</Enova_BazaLogin>");
            // Firma-1 becomes the catalog CDN_Firma_1. A login selects SQL authentication, and the
            // Enova login is ignored.
            Assert.Equal("Data Source=serwer\\OPTIMA;Initial Catalog=CDN_Firma_1;User ID=sa;Password=tajne", OptimaLib.OptimaConnectionString);

            Optima("<Optima_BazaSerwer>serwer</Optima_BazaSerwer><Optima_NazwaPodmiotu>A-B-C</Optima_NazwaPodmiotu><Optima_BazaHaslo>tajne</Optima_BazaHaslo>");
            // Without a login, Windows authentication is used even though a password is set; A-B-C
            // gives CDN_A_B_C.
            Assert.Equal("Data Source=serwer;Initial Catalog=CDN_A_B_C;Integrated Security=SSPI", OptimaLib.OptimaConnectionString);
        }

        [Fact]
        public void WysylkaBezBazyKonczySieZapisanymBledemPolaczenia()
        {
            // Nothing listens on this port; the server setting carries a short connect timeout.
            string baza = "<Optima_BazaSerwer>127.0.0.1,8161;Connect Timeout=3</Optima_BazaSerwer><Optima_NazwaPodmiotu>Firma</Optima_NazwaPodmiotu>"
                + "<Optima_BazaLogin>sa</Optima_BazaLogin><Optima_BazaHaslo>x</Optima_BazaHaslo>";
            Optima(baza);
            List<string> log = Kliknij("Mała paczka");
            // Without a warehouse, the send stops with this error before the database is touched.
            Assert.Contains(log, l => l.StartsWith("BŁĄD: Nie wybrano magazynu"));

            Optima(baza + "<Optima_NazwaMagazynu>MAGAZYN</Optima_NazwaMagazynu>");
            log = Kliknij("Duża paczka");
            // A direct call of the small package supplies the SqlException text; the click's log
            // must hold its first line after "BŁĄD: ".
            var blad = Assert.Throws<SqlException>(() => Synchronizacja.MalaPaczka());
            Assert.Contains(log, l => l.StartsWith("BŁĄD: " + blad.Message.Split('\n')[0]));
        }

        /// <summary>Opens the main window, clicks its button and gives the window's log.</summary>
        private static List<string> Kliknij(string przycisk)
        {
            using (var okno = new OknoGlowne())
            {
                try
                {
                    okno.Show();
                    // Lets the window finish loading, so start-up errors reach the log before the
                    // check.
                    Application.DoEvents();
                    Assert.DoesNotContain(Log.Lista.Items.Cast<string>(), l => l.StartsWith("BŁĄD"));
                    Wszystkie(okno).OfType<Button>().Single(b => b.Text == przycisk).PerformClick();
                    // Copied to a list because the finally block detaches Log.Lista.
                    return Log.Lista.Items.Cast<string>().ToList();
                }
                finally
                {
                    Log.Lista = null;
                    Log.Pasek = null;
                }
            }
        }

        private static IEnumerable<Control> Wszystkie(Control rodzic)
        {
            // Depth-first, each control before its children, so buttons nested inside panels are
            // found too.
            return rodzic.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(Wszystkie(k)));
        }
    }
}
