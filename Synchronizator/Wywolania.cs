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
            using (WebClient klient = new WebClient { Encoding = Encoding.UTF8 })
                return klient.DownloadString(adres);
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
                    using (WebClient klient = new WebClient { Encoding = Encoding.UTF8, Credentials = new NetworkCredential(login, haslo) })
                        return klient.DownloadString(adres);
                }
                catch (WebException) when (proba < liczbaProb)
                {
                }
            }
        }
    }
}
