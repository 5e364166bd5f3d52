using System;
using System.IO;
using System.Net;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>The shop's FTP server, reached with the shop's FTP login and password.</summary>
    public static class FTP
    {
        private static Uri Adres(string adres)
        {
            return new Uri(adres.Contains("://") ? adres : "ftp://" + adres);
        }

        private static FtpWebRequest Zadanie(string adres, string metoda)
        {
            FtpWebRequest zadanie = (FtpWebRequest)WebRequest.Create(Adres(adres));
            zadanie.Method = metoda;
            zadanie.Credentials = new NetworkCredential(Konfiguracja.LoginFTP, Konfiguracja.HasloFTP);
            zadanie.UsePassive = true;
            return zadanie;
        }

        /// <summary>Uploads a local file to the given ftp address, in text or binary mode.</summary>
        public static void UploadFTP(string plikLokalny, string adresNaSerwerze, bool trybTekstowy)
        {
            FtpWebRequest zadanie = Zadanie(adresNaSerwerze, WebRequestMethods.Ftp.UploadFile);
            zadanie.UseBinary = !trybTekstowy;
            byte[] dane = File.ReadAllBytes(plikLokalny);
            zadanie.ContentLength = dane.Length;
            using (Stream strumien = zadanie.GetRequestStream())
                strumien.Write(dane, 0, dane.Length);
            using (zadanie.GetResponse()) { }
        }
    }
}
