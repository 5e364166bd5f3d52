/*
 * Downloads the wholesaler's product file ("towary.xml") from the configured accounting-system
 * server, then filters and remaps it using the category and producer settings loaded under
 * "hurtownia". SaveFullXML and SaveMiniXML share the same category pass. Each ';'-separated
 * category path is normalised, mapped to a shop category when one is set, and reprices the gross
 * and net prices. The full variant also downloads each product's photos into the profile folder
 * and may upload them by FTP, checking the static FTPzdjecia list that it fills first. GetContents
 * parses a raw offer to collect the distinct producer and category names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using HurtowniaProvider.Model;
using SynchronizatorECommerce2Ksiegowy;

namespace HurtowniaProvider
{
    public class ProviderSolexSync : IProviderHurtowni
    {
        /// <summary>
        /// File names already on the shop side, as returned by PobierzListeZdjec. It is static, so
        /// a list filled by an earlier call stays in place until SaveFullXML fills it again.
        /// </summary>
        private static List<string> FTPzdjecia;

        public void SaveFullXML(string nazwaPliku)
        {
            // The same base address serves the product file and, under "zdjecia/", every photo of
            // every product.
            string adres = Helpers.PoprawAdresLinka(Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, true);

            string result = Wywolania.PobierzXMLZeStrony(adres + "towary.xml");
            if ((Konfiguracja.EksportowanieZdjecZSystemuKsiegowegoNaSklep || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZeZdjeciami)) || !string.IsNullOrEmpty(Konfiguracja.SciezkaNaDyskuDoKataloguZPlikami) || !Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
            {
                // FTPzdjecia is only filled here: with one of these photo or file settings, or for
                // a shop that does not import photos itself, whose upload check further down needs it.
                FTPzdjecia = new List<string>();
                FTPzdjecia = Program.ProviderSklepowy.PobierzListeZdjec();
            }

            // Both dictionaries must be loaded before the loop, because ListaKategorii and
            // ListaProducentów are read for every product.
            KategorieModel.OdczytajKategorie("hurtownia");
            KategorieModel.OdczytajProducentów("hurtownia");

            int step = 0;
            // Number of producers flagged NieEksportuj. When there is at least one, products with
            // an empty producer name are dropped as well.
            int iloscProducentowDoPominiecia = KategorieModel.ListaProducentów.Where(a => a.Value.NieEksportuj).ToList().Count;

            List<Towar> listtowar = Helpers.ListaTowarowXML(result);
            var lista_towarow = new List<Towar>(listtowar.Count);
            Log.Tip("Przetwarzanie towarów");
            Log.StatusReset();
            Log.StatusMax(listtowar.Count);
            foreach (var towar in listtowar)
            {
                // Progress advances before any filtering, so skipped products still move the
                // status bar.
                Log.StatusPerformStep(step++);
                towar.ProducentNazwa = HurtowniaHelpers.OczyscTekst(towar.ProducentNazwa);
                // A product is skipped when its cleaned producer name is empty and some producer
                // is excluded, or when its own producer is flagged NieEksportuj.
                if ((string.IsNullOrEmpty(towar.ProducentNazwa) && iloscProducentowDoPominiecia > 0) || (KategorieModel.ListaProducentów.ContainsKey(towar.ProducentNazwa) && KategorieModel.ListaProducentów[towar.ProducentNazwa].NieEksportuj)) continue;
                towar.Provider = "Hurtownia";
                // NazwaGrupy arrives as several category paths joined by ';'. It is cleared and
                // rebuilt from the paths that survive.
                var kategorie = towar.NazwaGrupy.Split(';');

                towar.NazwaGrupy = "";
                foreach (string kategoria in kategorie)
                {
                    string nazwakategorii;

                    var tmpkategoria = kategoria.TrimEnd('>').Trim();
                    // The separator is chosen per path: '/' if it appears, otherwise a backslash.
                    // For example, "Dom\Kuchnia>" becomes "Dom\Kuchnia" and then "Dom / Kuchnia".
                    // "A/B\C" splits only on '/', giving "A / B\C".
                    char separator = tmpkategoria.Contains("/") ? '/' : '\\';
                    nazwakategorii = "";
                    foreach (var item in tmpkategoria.Split(separator))
                        nazwakategorii += (!string.IsNullOrEmpty(nazwakategorii) ? " / " : "") + item.Trim();

                    // With this setting on, a path that has no mapping, or whose mapping has an
                    // empty KategoriaSklepu, is dropped from the product.
                    if (Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie && ((KategorieModel.ListaKategorii.ContainsKey(nazwakategorii) && string.IsNullOrEmpty(KategorieModel.ListaKategorii[nazwakategorii].KategoriaSklepu)) || !KategorieModel.ListaKategorii.ContainsKey(nazwakategorii))) continue;

                    if (KategorieModel.ListaKategorii.ContainsKey(nazwakategorii))
                    {
                        // A mapped path contributes its shop category. It contributes its own
                        // normalised name only when KategoriaSklepu is empty, which can happen
                        // only with the setting above off.
                        towar.NazwaGrupy += (string.IsNullOrEmpty(KategorieModel.ListaKategorii[nazwakategorii].KategoriaSklepu) ? nazwakategorii : KategorieModel.ListaKategorii[nazwakategorii].KategoriaSklepu) + ";";
                        // Each call passes the current price as its base prices, so a product in
                        // several mapped categories is repriced once per category, each time
                        // starting from the price the previous category produced.
                        towar.CenaBrutto = KategorieModel.ObliczNowąCenę(nazwakategorii, towar.ProducentNazwa, towar.CenaBrutto, towar.CenaBrutto, towar.CenaBrutto, KategorieModel.ListaKategorii[nazwakategorii].PrzeliczanieCen.PoziomCeny, towar.CenaBrutto);
                        towar.CenaNetto = KategorieModel.ObliczNowąCenę(nazwakategorii, towar.ProducentNazwa, towar.CenaNetto, towar.CenaNetto, towar.CenaNetto, KategorieModel.ListaKategorii[nazwakategorii].PrzeliczanieCen.PoziomCeny, towar.CenaNetto);
                    }
                    else towar.NazwaGrupy += nazwakategorii + ";";
                }
                // Removes the trailing ';', any newlines, and replaces '&' with a space. For
                // example, "Dom / Kuchnia;Ogród;" becomes "Dom / Kuchnia;Ogród".
                towar.NazwaGrupy = towar.NazwaGrupy.Replace("\n", "").TrimEnd(';').Replace("&", " ");
                if (string.IsNullOrEmpty(towar.NazwaGrupy) && Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie) continue;

                // Collects the local names of the photos that pass both download and upload. Those
                // names replace the source list below.
                var ftpZdjecia = new List<string>(towar.Zdjęcia.Count);
                var dir = Konfiguracja.KatalogWybranegoProfilu + "hurtownia_zdjecia\\";
                foreach (var zdjecie in towar.Zdjęcia)
                {
                    string plik = "";
                    try
                    {
                        // Stores the file in dir and returns its local name. HttpZdjęcia maps that
                        // name to its source URL, keeping the first URL when two photos share a
                        // name.
                        plik = Helpers.PobierzIZapiszPlikZSerwera(adres + "zdjecia/" + zdjecie, dir);
                        if (!towar.HttpZdjęcia.ContainsKey(plik)) towar.HttpZdjęcia.Add(plik, adres + "zdjecia/" + zdjecie);
                    }
                    catch (System.Exception ex)
                    {
                        Log.Error(string.Format("Nie udało się pobrać zdjęcia {0} dla towaru {1}", zdjecie, towar.Symbol), ex);
                        // A failed download leaves the photo out, and the product keeps its other
                        // photos.
                        continue;
                    }

                    if (!Program.ProviderSklepowy.ImportZdjecPoStronieSklepu())
                    {
                        try
                        {
                            // Uploads only files not already listed on the shop side, and only
                            // when the shop provider gives an FTP address. A failed upload drops
                            // the photo, just like a failed download.
                            if (!FTPzdjecia.Contains(plik) && !string.IsNullOrEmpty(Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow())) FTP.UploadFTP(dir + plik, Program.ProviderSklepowy.AdresFTPWrzuceniaPlikow() + plik, false);
                        }
                        catch (System.Exception ex)
                        {
                            Log.Error(string.Format("Nie udało się wysłać zdjęcia dla {0} z powodu błędu: {1}", towar.Symbol, ex), ex);
                            continue;
                        }
                    }
                    ftpZdjecia.Add(plik);
                }
                // From here on Zdjęcia holds local file names, not the names found in the source
                // file.
                towar.Zdjęcia = ftpZdjecia;

                // With this setting on, a product whose photos all failed, or which had none, is
                // left out.
                if (Konfiguracja.NieWysylajTowarowBezZdjec && towar.Zdjęcia.Count == 0) continue;
                lista_towarow.Add(towar);
            }
            // Only products that passed every filter are written to nazwaPliku.
            Helpers.ZapiszTowary(lista_towarow, nazwaPliku);
        }

        public void SaveMiniXML(string nazwaPliku)
        {
            Log.Tip("Pobieranie pliku xml z towarami");
            string result = Wywolania.PobierzXMLZeStrony(Helpers.PoprawAdresLinka(Konfiguracja.SerwerBazyDdanychSystemuKsiegowego, true) + "towary.xml");

            KategorieModel.OdczytajKategorie("hurtownia");
            KategorieModel.OdczytajProducentów("hurtownia");
            List<Towar> listtowar = Helpers.ListaTowarowXML(result);
            var lista_towarow = new List<Towar>(listtowar.Count);
            Log.Tip("Przetwarzanie towarów");
            int step = -1;
            // Counts processed products. Every branch below advances it exactly once, so the
            // status bar reaches listtowar.Count.
            int i = 0;
            Log.StatusReset();
            Log.StatusMax(listtowar.Count);
            foreach (var towar in listtowar)
            {
                towar.Provider = "Hurtownia";
                var kategorie = towar.NazwaGrupy.Split(';');
                // Producer names are cleaned before the NieEksportuj lookup, as in SaveFullXML.
                towar.ProducentNazwa = HurtowniaHelpers.OczyscTekst(towar.ProducentNazwa);

                // Unlike SaveFullXML, products with an empty producer name are kept here even when
                // some producers are excluded.
                if (KategorieModel.ListaProducentów.ContainsKey(towar.ProducentNazwa) && KategorieModel.ListaProducentów[towar.ProducentNazwa].NieEksportuj) Log.StatusPerformStep(++i);
                else
                {
                    towar.NazwaGrupy = "";
                    foreach (string kategoria in kategorie)
                    {
                        string nazwakategorii;
                        var tmpkategoria = kategoria.TrimEnd('>').Trim();
                        char separator = tmpkategoria.Contains("/") ? '/' : '\\';
                        nazwakategorii = "";
                        foreach (var item in tmpkategoria.Split(separator))
                            nazwakategorii += (!string.IsNullOrEmpty(nazwakategorii) ? " / " : "") + item.Trim();

                        if (Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie && ((KategorieModel.ListaKategorii.ContainsKey(nazwakategorii) && string.IsNullOrEmpty(KategorieModel.ListaKategorii[nazwakategorii].KategoriaSklepu)) || !KategorieModel.ListaKategorii.ContainsKey(nazwakategorii))) continue;

                        if (KategorieModel.ListaKategorii.ContainsKey(nazwakategorii))
                        {
                            towar.NazwaGrupy += (string.IsNullOrEmpty(KategorieModel.ListaKategorii[nazwakategorii].KategoriaSklepu) ? nazwakategorii : KategorieModel.ListaKategorii[nazwakategorii].KategoriaSklepu) + ";";
                            towar.CenaBrutto = KategorieModel.ObliczNowąCenę(nazwakategorii, towar.ProducentNazwa, towar.CenaBrutto, towar.CenaBrutto, towar.CenaBrutto, KategorieModel.ListaKategorii[nazwakategorii].PrzeliczanieCen.PoziomCeny, towar.CenaBrutto);
                            // The short file skips photos.
                            towar.CenaNetto = KategorieModel.ObliczNowąCenę(nazwakategorii, towar.ProducentNazwa, towar.CenaNetto, towar.CenaNetto, towar.CenaNetto, KategorieModel.ListaKategorii[nazwakategorii].PrzeliczanieCen.PoziomCeny, towar.CenaNetto);
                        }
                        else towar.NazwaGrupy += nazwakategorii + ";";
                    }
                    // Same clean-up as in SaveFullXML: newlines removed, trailing ';' trimmed, '&'
                    // replaced by a space.
                    towar.NazwaGrupy = towar.NazwaGrupy.Replace("\n", "").TrimEnd(';').Replace("&", " ");

                    if (string.IsNullOrEmpty(towar.NazwaGrupy) && Konfiguracja.NieWysylajTowarowBezKategoriiNaSklepie)
                    {
                        Log.StatusPerformStep(++i); continue;
                    }

                    lista_towarow.Add(towar);
                    Log.StatusPerformStep(++i);
                }
            }
            // Writes the filtered products in the short format. Their Zdjęcia lists are left as
            // read from the source file.
            Helpers.ZapiszTowaryMaly(lista_towarow, nazwaPliku);
        }

        public string GetXML(string adres, string login, string haslo)
        {
            // adres is joined directly to "towary.xml", so it needs to end with a path separator.
            return Wywolania.PobierzXMLZeStrony(adres + "towary.xml");
        }

        public void GetContents(string oferta, ref List<string> listaKategorii, ref List<string> listaProducentów)
        {
            XElement xml = null;
            try
            {
                // When parsing fails, the first 100 characters of the response are shown and xml
                // stays null.
                xml = XElement.Parse(oferta);
            }
            catch { MessageBox.Show("Nie udało się wczytać pliku z hurtowni. Hurtownia zwróciła: " + oferta.Substring(0, oferta.Length > 100 ? 100 : oferta.Length)); }

            // Both ref lists are always replaced, so after a failed parse the caller receives
            // empty lists rather than its previous contents.
            listaKategorii = new List<string>(1000); listaProducentów = new List<string>(10000);

            if (xml != null)
            {
                var produkty = xml.Descendants("produkt").ToList();

                if (produkty.Count > 0)
                    foreach (var produkt in produkty)
                    {
                        // Each produkt needs a producent/nazwa element. Names are trimmed, and
                        // duplicates are skipped by a linear Contains check.
                        string prod = produkt.Element("producent").Element("nazwa").Value.Trim();
                        if (!listaProducentów.Contains(prod)) listaProducentów.Add(prod);
                        // Backslashes become '/', and empty entries between ';' are dropped. For
                        // example, "\Dom\Kuchnia;;Ogród" gives "/Dom/Kuchnia" and "Ogród", and the
                        // leading '/' is then trimmed to "Dom/Kuchnia". Unlike the Save methods,
                        // segments are not joined with " / ".
                        var kategoria = produkt.Element("kategoria").Value.Replace("\\", "/").Trim().Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);
                        foreach (var kat in kategoria)
                        {
                            var kat2 = kat.Trim().TrimStart('/');
                            if (!string.IsNullOrEmpty(kat2) && !listaKategorii.Contains(kat2)) listaKategorii.Add(kat2);
                        }
                    }
            }
        }
    }
}
