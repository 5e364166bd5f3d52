using System.Net;
using System.Text;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>Calls to web addresses: shops' import links and wholesalers' feeds.</summary>
    public static class Wywolania
    {
        /// <summary>Returns the text that the address answers, read as UTF-8.</summary>
        public static string PobierzXMLZeStrony(string adres)
        {
            return Pobierz(adres, null);
        }

        /// <summary>
        /// Returns the text that the address answers, read as UTF-8, sending the login and password
        /// as HTTP credentials. The call is tried up to liczbaProb times; the last failure is thrown.
        /// </summary>
        public static string PobierzXMLZeStrony(string adres, string login, string haslo, int liczbaProb)
        {
            for (int proba = 1; ; proba++)
            {
                try
                {
                    return Pobierz(adres, new NetworkCredential(login, haslo));
                }
                catch (WebException) when (proba < liczbaProb)
                {
                }
            }
        }

        private static string Pobierz(string adres, ICredentials dane)
        {
            using (WebClient klient = new WebClient { Encoding = Encoding.UTF8, Credentials = dane })
                return klient.DownloadString(adres);
        }
    }
}
