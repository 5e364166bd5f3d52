/*
 * Holds one profile's settings in a shared in-memory dictionary that is filled from
 * konfiguracja.xml by WczytajProfil and written back whole by Zapisz. The typed properties read it
 * through Pobierz under three kinds of key: bare program keys, keys prefixed with Prowajder, and
 * keys prefixed with the chosen shop's name. WczytajProfil must run before any property is read.
 * The shop properties also need Program.ProviderSklepowy to be set. The tab methods copy values
 * between that dictionary and the settings controls found under a tab.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Solex;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// The settings of the chosen profile, kept as key and value in its konfiguracja.xml
    /// (&lt;konfiguracja&gt;&lt;Klucz&gt;wartość&lt;/Klucz&gt;…). A provider's setting is read under
    /// Prowajder + "_" + name, a shop's under the shop's NazwaSklepu() + "_" + name.
    /// </summary>
    public static class Konfiguracja
    {
        /// <summary>
        /// Shared by every property and tab method. Setters and Ustaw change only memory until
        /// Zapisz writes the file. Zapisz makes an element from each key, so a key must be a valid
        /// XML name.
        /// </summary>
        private static readonly Dictionary<string, string> ustawienia = new Dictionary<string, string>();

        /// <summary>
        /// Always ends with a directory separator, so plain concatenation builds file paths: "C:\p"
        /// becomes "C:\p\" and PlikKonfiguracji becomes "C:\p\konfiguracja.xml".
        /// </summary>
        public static string KatalogWybranegoProfilu { get; private set; }

        /// <summary>Name of the provider whose settings the provider properties read.</summary>
        public static string Prowajder { get; set; }

        public static string PlikKonfiguracji { get { return KatalogWybranegoProfilu + "konfiguracja.xml"; } }

        /// <summary>Chooses the profile folder and loads its settings.</summary>
        public static void WczytajProfil(string katalog)
        {
            // A relative folder is resolved against the current directory at the moment of the
            // call.
            katalog = Path.GetFullPath(katalog);
            KatalogWybranegoProfilu = katalog.EndsWith(Path.DirectorySeparatorChar.ToString()) ? katalog : katalog + Path.DirectorySeparatorChar;
            // Clearing first keeps a previously loaded profile's keys out. With no file, every key
            // is absent and every string getter returns "".
            ustawienia.Clear();
            // One entry per child element of the root, keyed by local name. A repeated element
            // overwrites the earlier one, and XElement.Value joins the text of any nested
            // elements.
            if (File.Exists(PlikKonfiguracji))
                foreach (XElement el in XDocument.Load(PlikKonfiguracji).Root.Elements())
                    ustawienia[el.Name.LocalName] = el.Value;
        }

        public static void Zapisz()
        {
            // Rewrites the whole file from memory, including keys that were loaded and never
            // touched.
            new XDocument(new XElement("konfiguracja", ustawienia.Select(u => new XElement(u.Key, u.Value)))).Save(PlikKonfiguracji);
        }

        public static string Pobierz(string klucz)
        {
            string wartosc;
            // A missing key gives "" and never null, so Tak, Lista and Split never receive null.
            return ustawienia.TryGetValue(klucz, out wartosc) ? wartosc : "";
        }

        public static void Ustaw(string klucz, string wartosc)
        {
            // Null is stored as "", keeping the rule that stored values are never null.
            ustawienia[klucz] = wartosc ?? "";
        }

        /// <summary>
        /// With Prowajder "Optima" and nazwa "NazwaCeny", the key is "Optima_NazwaCeny". A null
        /// Prowajder concatenates as "", giving "_NazwaCeny".
        /// </summary>
        private static string Dostawcy(string nazwa) { return Pobierz(Prowajder + "_" + nazwa); }
        private static string Sklepu(string nazwa) { return Pobierz(Program.ProviderSklepowy.NazwaSklepu() + "_" + nazwa); }
        private static void UstawSklepu(string nazwa, string wartosc) { Ustaw(Program.ProviderSklepowy.NazwaSklepu() + "_" + nazwa, wartosc); }

        private static bool Tak(string wartosc)
        {
            // Only "1" or "true" in any letter case counts as set. "", "0", "yes" and everything
            // else read as false.
            return wartosc == "1" || wartosc.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private static List<string> Lista(string wartosc)
        {
            // " a; b;;c " gives ["a", "b", "c"]. An empty value gives an empty list.
            return wartosc.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToList();
        }

        /// <summary>
        /// Stores the value of each settings control of a tab under the tab's name plus the
        /// control's name from its first '_' on (Enova_NazwaCeny on tab "Enova" → Enova_NazwaCeny).
        /// </summary>
        public static void ZapiszUstawieniaZakladki(Control zakladka, string nazwa)
        {
            foreach (Control kontrolka in KontrolkiUstawien(zakladka))
            {
                string klucz = KluczKontrolki(kontrolka, nazwa);
                // The control's type decides which text is stored: a text box's text, a combo's
                // selected key or value, or the joined checked entries.
                if (kontrolka is CustomTextBox) Ustaw(klucz, ((CustomTextBox)kontrolka).TextBox);
                else if (kontrolka is CustomComboBox) Ustaw(klucz, ((CustomComboBox)kontrolka).SelectedItem);
                else Ustaw(klucz, ((CustomCheckBoxComboBox)kontrolka).SelectedItems);
            }
        }

        /// <summary>Puts the stored values back into a tab's settings controls.</summary>
        public static void WczytajUstawieniaZakladki(Control zakladka, string nazwa)
        {
            foreach (Control kontrolka in KontrolkiUstawien(zakladka))
            {
                string klucz = KluczKontrolki(kontrolka, nazwa);
                // A key absent from the file leaves the control's default in place. A key stored
                // as "" does overwrite it.
                if (!ustawienia.ContainsKey(klucz)) continue;
                if (kontrolka is CustomTextBox) ((CustomTextBox)kontrolka).TextBox = Pobierz(klucz);
                else if (kontrolka is CustomComboBox) ((CustomComboBox)kontrolka).SelectedItem = Pobierz(klucz);
                else ((CustomCheckBoxComboBox)kontrolka).SelectedItems = Pobierz(klucz);
            }
        }

        /// <summary>
        /// Walks the tree depth-first and does not look inside a KontrolkaUstawienia. Only those
        /// whose Name contains '_' are returned, which guarantees KluczKontrolki finds an
        /// underscore.
        /// </summary>
        private static IEnumerable<Control> KontrolkiUstawien(Control rodzic)
        {
            foreach (Control kontrolka in rodzic.Controls)
            {
                if (kontrolka is KontrolkaUstawienia)
                {
                    if (kontrolka.Name.Contains("_")) yield return kontrolka;
                }
                else
                    foreach (Control dziecko in KontrolkiUstawien(kontrolka))
                        yield return dziecko;
            }
        }

        private static string KluczKontrolki(Control kontrolka, string nazwa)
        {
            // The suffix starts at the first '_', so control "X_Pole_A" on tab "Optima" gives
            // "Optima_Pole_A".
            return nazwa + kontrolka.Name.Substring(kontrolka.Name.IndexOf('_'));
        }

        // The program's own settings.
        public static string Sklep { get { return Pobierz("Sklep"); } }
        public static string Provider { get { return Pobierz("Provider"); } }
        public static bool Debug { get { return Tak(Pobierz("Debug")); } }
        /// <summary>
        /// Assigning this changes memory only; the file changes on the next Zapisz.
        /// </summary>
        public static string DataDuzejPaczki { get { return Pobierz("DataDuzejPaczki"); } set { Ustaw("DataDuzejPaczki", value); } }
        public static string PobierzKlucz() { return Pobierz("Klucz"); }

        // The active provider's settings.
        public static string SerwerBazyDdanychSystemuKsiegowego { get { return Dostawcy("BazaSerwer"); } }
        public static string LoginDoBazyDanychSystemuKsiegowego { get { return Dostawcy("BazaLogin"); } }
        public static string HasloDoBazyDanychSystemuKsiegowego { get { return Dostawcy("BazaHaslo"); } }
        public static string NazwaPodmiotuSystemuKsiegowegoBazyDanych { get { return Dostawcy("NazwaPodmiotu"); } }
        public static string UzytkownikSystemuKsiegowego { get { return Dostawcy("Uzytkownik"); } }
        public static string HasloUzytkownikaSystemuKsięgowego { get { return Dostawcy("Haslo"); } }
        public static List<string> SymbolNazwaMagazynuSystemuKsiegowego { get { return Lista(Dostawcy("NazwaMagazynu")); } }
        public static string NazwaCenyDoEksportuNaSklep { get { return Dostawcy("NazwaCeny"); } }
        public static string PolaWlasneRozszerzoneAtrybutyDoEksportu { get { return Dostawcy("PolaWlasneIRozszerzone"); } }
        public static string NazwaTowarowNaSklep { get { return Dostawcy("NazwaProduktowNaSklep"); } }
        public static string AtrybutZKtoregoPobieracNazweTowaru { get { return Dostawcy("AtrybutNazwaNaSklep"); } }
        public static string StatusDokumentuZapisywanegoDoSystemuKsiegowego { get { return Dostawcy("StatusDokumentu"); } }
        public static string NazwaPolaKategorii { get { return Dostawcy("NazwaPolaKategorii"); } }
        public static string NazwaPolaRodzina { get { return Dostawcy("NazwaPolaRodzina"); } }
        public static string NazwaPolaProducent { get { return Dostawcy("NazwaPolaProducent"); } }
        public static string NazwaPolaOpis { get { return Dostawcy("NazwaPolaOpis"); } }
        public static string NazwaProducenta { get { return Dostawcy("NazwaProducenta"); } }
        public static string PoleZdjecia { get { return Dostawcy("PoleZdjecia"); } }
        /// <summary>
        /// An empty setting is turned into null, so callers see "no delimiter" rather than "".
        /// </summary>
        public static string DelimiterWNazwachZdjec { get { string d = Dostawcy("DelimiterWNazwachZdjec"); return d == "" ? null : d; } }
        public static string SkadPobieracNazwyKategoriiOptima { get { return Dostawcy("SkadPobieracNazwyKategoriiOptima"); } }
        public static List<string> PoczatekKategoriiDoEksportu { get { return Lista(Dostawcy("PoczatekKategoriiDoEksportu")); } }
        public static string SciezkaNaDyskuDoKataloguZeZdjeciami { get { return Dostawcy("SciezkaNaDyskuDoKataloguZeZdjeciami"); } }
        public static string SciezkaNaDyskuDoKataloguZPlikami { get { return Dostawcy("SciezkaNaDyskuDoKataloguZPlikami"); } }
        public static bool EksportowanieZdjecZSystemuKsiegowegoNaSklep { get { return Tak(Dostawcy("EksportowanieZdjecZSystemuKsiegowegoNaSklep")); } }
        public static bool NieWysylajTowarowBezKategoriiNaSklepie { get { return Tak(Dostawcy("NieWysylajTowarowBezKategoriiNaSklepie")); } }
        public static bool NieWysylajTowarowBezZdjec { get { return Tak(Dostawcy("NieWysylajTowarowBezZdjec")); } }
        public static bool SzukajNajwyższejCenyPrzyWieluKategoriach { get { return Tak(Dostawcy("SzukajNajwyższejCenyPrzyWieluKategoriach")); } }
        public static string Filtry { get { return Dostawcy("Filtry"); } }
        /// <summary>
        /// The comma is turned into a dot before an invariant-culture parse, so "2,5" gives 2.5.
        /// Text that still fails to parse, such as "abc" or "1,000.5" (which becomes "1.000.5"),
        /// leaves TryParse's 0.
        /// </summary>
        public static double StanMinimalny { get { double s; double.TryParse(Dostawcy("StanMinimalny").Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out s); return s; } }
        public static string TypDokumentuWstawianegoDoSystemuKsiegowego { get { return Dostawcy("TypDokumentuWstawianegoDoSystemuKsiegowego"); } }
        public static string SymbolUslugiTransportowej { get { return Dostawcy("SymbolUslugiTransportowej"); } }
        public static string PrefixSymboluKontrahenta { get { return Dostawcy("PrefixSymboluKontrahenta"); } }
        public static string PoczatkowaWartoscNumeratoraKlientow { get { return Dostawcy("PoczatkowaWartoscNumeratoraKlientow"); } }

        // The shop's settings.
        public static string AdresSklepu { get { return Sklepu("AdresSklepu"); } set { UstawSklepu("AdresSklepu", value); } }
        /// <summary>
        /// This setter and the other shop setters write under the shop's prefix, so they are read
        /// back by the matching getter.
        /// </summary>
        public static string LoginFTP { get { return Sklepu("FTPLogin"); } set { UstawSklepu("FTPLogin", value); } }
        public static string HasloFTP { get { return Sklepu("FTPHaslo"); } set { UstawSklepu("FTPHaslo", value); } }
        public static string SerwerFTP { get { return Sklepu("SerwerFTP"); } }
        public static string KatalogNaSklepie { get { return Sklepu("KatalogNaSklepie"); } }
        public static string PelnyAdresSklepuHttp { get { return Sklepu("PelnyAdresSklepuHttp"); } }
        public static string LinkDoPlikuZamowien { get { return Sklepu("LinkDoPlikuZamowien"); } }
        public static string DomyslnaJednostkaMiary { get { return Sklepu("DomyslnaJednostkaMiary"); } }
        public static string DomyślnaWaluta { get { return Sklepu("DomyslnaWaluta"); } }
        public static string PrefixZamówienZeSklepu { get { return Sklepu("SymbolSklepu"); } }
        public static int OstatnieZaimportowaneZamowienie
        {
            // A missing or non-numeric value reads as 0.
            get { int n; int.TryParse(Sklepu("OstatnieZaimportowaneZamowienie"), out n); return n; }
            set { UstawSklepu("OstatnieZaimportowaneZamowienie", value.ToString()); }
        }
        /// <summary>The provider's names for the shop's payment names: "shop name=provider name;…".</summary>
        public static string MapowaniePlatnosci { get { return Dostawcy("MapowaniePlatnosci"); } }
    }
}
