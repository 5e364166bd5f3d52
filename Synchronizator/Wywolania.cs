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
    }
}
