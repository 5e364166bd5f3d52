/*
 * Uploads local files to the shop's FTP server and lists its file folder. Both public methods
 * build their requests through Zadanie, which adds the configured login and passive mode, so
 * addresses without a scheme are read as ftp ones.
 */
using System;
using System.Collections.Generic;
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
            // In passive mode the client opens the data connection to a port the server names.
            zadanie.UsePassive = true;
            return zadanie;
        }

        /// <summary>Uploads a local file to the given ftp address, in text or binary mode.</summary>
        public static void UploadFTP(string plikLokalny, string adresNaSerwerze, bool trybTekstowy)
        {
            FtpWebRequest zadanie = Zadanie(adresNaSerwerze, WebRequestMethods.Ftp.UploadFile);
            // Text mode lets FTP convert line endings, while binary mode sends the bytes
            // unchanged.
            zadanie.UseBinary = !trybTekstowy;
            // The whole file is read into memory so that ContentLength can be set before sending.
            byte[] dane = File.ReadAllBytes(plikLokalny);
            zadanie.ContentLength = dane.Length;
            using (Stream strumien = zadanie.GetRequestStream())
                strumien.Write(dane, 0, dane.Length);
            // Getting the response waits until the server has finished the transfer, and FTP
            // errors surface here as a WebException.
            using (zadanie.GetResponse()) { }
        }

        /// <summary>Names of the files in the shop's FTP folder for files (its photos).</summary>
        public static List<string> PobierzListeZdjecSklepu()
        {
            FtpWebRequest zadanie = Zadanie(Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow(), WebRequestMethods.Ftp.ListDirectory);
            List<string> lista = new List<string>();
            using (WebResponse odpowiedz = zadanie.GetResponse())
            using (StreamReader czytnik = new StreamReader(odpowiedz.GetResponseStream()))
                for (string linia = czytnik.ReadLine(); linia != null; linia = czytnik.ReadLine())
                    if (linia.Trim() != "")
                        lista.Add(Path.GetFileName(linia.Trim()));
            return lista;
        }
    }
}
