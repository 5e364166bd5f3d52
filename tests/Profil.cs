using System.Globalization;
using System.IO;
using System.Threading;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A new profile folder with the given settings, loaded as the program loads it.</summary>
    public static class Profil
    {
        public static string Nowy(string ustawienia)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            string katalog = Path.Combine(Path.GetTempPath(), "profil_" + Path.GetRandomFileName());
            Directory.CreateDirectory(katalog);
            File.WriteAllText(Path.Combine(katalog, "konfiguracja.xml"), "<konfiguracja>" + ustawienia + "</konfiguracja>");
            Program.WczytajProfil(katalog);
            return Konfiguracja.KatalogWybranegoProfilu;
        }

        /// <summary>Address of the FTP server that tests/run starts.</summary>
        public static string AdresFtp
        {
            get { return "ftp://127.0.0.1:" + System.Environment.GetEnvironmentVariable("FTP_PORT") + "/"; }
        }

        /// <summary>The folder the FTP server of tests/run serves, where it runs.</summary>
        public static string KatalogFtp
        {
            get { return System.Environment.GetEnvironmentVariable("FTP_KATALOG"); }
        }
    }
}
