/*
 * Implements the shop interface for a CSV target: most capability checks return false and most
 * addresses are empty, and the real work is turning a product XML into a semicolon-separated
 * towary.csv in the selected profile folder. Both package exports feed a different XML file into
 * one private translator. Both imports clear old files and hand the file to a shared helper. A
 * version string is kept in one field, set and read through the two Wersja overloads.
 */
using System;
using System.Windows.Forms;
using SynchronizatorECommerce2Ksiegowy;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;

namespace CSVSklep
{
	public class Sklep:ISklep
	{
		/// <summary>
		/// Stays empty until Wersja(string) is called.
		/// </summary>
		string _wersja = string.Empty;

		#region ISklep Members

		public bool ObslugujeEksportTowarow()
		{
			return true;
		}

		public bool ObslugujeImportTowarow()
		{
			return true;
		}

		public bool WymagaDużejPaczki()
		{
			return false;
		}

		public string AdresWywolaniaMalejPaczki()
		{
            return Konfiguracja.PelnyAdresSklepuHttp;
		}

		public string AdresWywolaniaDuzejPaczki()
		{
            return Konfiguracja.PelnyAdresSklepuHttp;
		}

		public string AdresWywolaniaPobieraniaZamowien()
		{
            // LinkDoPlikuZamowien acts as a format string, and its {0} placeholder receives the
            // key from PobierzKlucz.
            return string.Format(Konfiguracja.LinkDoPlikuZamowien, Konfiguracja.PobierzKlucz());
		}

		public string AdresSprawdzanieLicencjiSklepu()
		{
			return "";
		}

		public string AdresFTPWrzuceniaMalejPaczki()
		{
            // Plain concatenation adds no separators, so SerwerFTP and KatalogNaSklepie must carry
            // their own slashes.
            return Konfiguracja.SerwerFTP + Konfiguracja.KatalogNaSklepie + "towary.csv";
		}

		public string AdresFTPWrzuceniaDuzejPaczki()
		{
			return "";
		}

		public string AdresFTPWrzuceniaPlikow()
		{
			return "";
		}

		public string AdresFTPPobieraniaZamowien()
		{
			return "";
		}

		public string AdresPotwierdzeniaZamowienia(string id)
		{
			return "";
		}

		public string AdresSynchronizacji()
		{
			return "";
		}

		public string NazwaSklepu()
		{
			return "CSV";
		}

		public string AdresWysylaniaBledow(string idzamowienia, string trescbledu)
		{
			return "";
		}

		public string AdresSklepuDoPrzyciskuOProgramie()
		{
			return "http://producent.example";
		}

		public string ITranslacjaDuzaPaczka()
		{
            // The large package reads towary.xml from the profile folder but uses the same
            // translator as the small one, so both write the same towary.csv.
            return ITranslacjaMalaPaczka(Konfiguracja.KatalogWybranegoProfilu + "towary.xml");
		}

		private string ITranslacjaMalaPaczka(string nazwaXMLa)
		{
			Log.Tip("Tworzenie CSV towary.csv");
			// Reads produkty/produkt elements and writes one CSV row per product after a header
			// row, then returns the CSV path.
			XDocument xml = XDocument.Load(nazwaXMLa);
			// File.Create overwrites any earlier towary.csv, and Encoding.Default is the system
			// code page.
			FileStream csv = File.Create(Konfiguracja.KatalogWybranegoProfilu + "towary.csv");
			StreamWriter sw = new StreamWriter(csv, System.Text.Encoding.Default);
			// The writer is closed whatever a product throws.
			// Column order here must match the order of the String.Format arguments below; the
			// file uses semicolons as separators.
			try
			{
				sw.WriteLine("nazwa;kod;ilość;cena_detaliczna_brutto;cena_detaliczna_netto;cena_promocyjna_brutto;cena_promocyjna_netto");
                foreach (XElement el in xml.Element("produkty").Elements("produkt"))
				{
                    // The promotional prices are optional. A missing element makes .Value throw on
                    // null, the catch leaves the field empty, and the row ends ";;". A present
                    // value such as 9.99 becomes "9.99" with its quotes.
                    string netto = "";
                    try { netto = "\"" + el.Element("cena2_netto").Value + "\""; }
					catch { netto = ""; }
                    string brutto = "";
                    try { brutto = "\"" + el.Element("cena2_brutto").Value + "\""; }
					catch { brutto = ""; }
					// Only the name and code have inner quotes doubled, so Ala "x" becomes "Ala
					// ""x""". A missing nazwa, indeks, ilosc, cena_brutto or cena_netto throws out
					// of the loop, and the finally still closes a partly written file.
					sw.WriteLine(String.Format("\"{0}\";\"{1}\";\"{2}\";\"{3}\";\"{4}\";{5};{6}",
					                           el.Element("nazwa").Value.Replace("\"", "\"\""),
					                           el.Element("indeks").Value.Replace("\"", "\"\""),
					                           el.Element("ilosc").Value,
					                           el.Element("cena_brutto").Value,
					                           el.Element("cena_netto").Value,
					                           brutto,
					                           netto));
				}
			}
			finally
			{
				sw.Flush();
				sw.Close();
			}
			xml = null;
			Log.Tip("Plik zapisany.");
            return Konfiguracja.KatalogWybranegoProfilu + "towary.csv";
		}

		public string ITranslacjaMalaPaczka()
		{
			// This relative name is resolved against the current working directory, not the
			// profile folder.
			return ITranslacjaMalaPaczka("towaryMaly.xml");
		}

		public string Wersja()
		{
			return _wersja;
		}

		public void Wersja(string wersja)
		{
			_wersja = wersja;
		}

		public string AdresSynchronizacjiProvidera(string provider)
		{
			return "";
		}

		public Dictionary<string, string> RodzajePlatnosci()
		{
			// Returns null rather than an empty dictionary.
			return null;
		}

		public List<Control> PobierzListeUstawien()
		{
			List<Control> lista = new List<Control>();
			// The settings UI consists of this single tab.
			lista.Add(new TabKonfiguracja1());
			return lista;
		}

		public void ZaimportujDużąPaczkęNaSklepie(string nazwaPliku)
		{
            Helpers.SkasujStarePliki();
            // There is no large-package upload, so the helper is called the same way as for the
            // small package, after a log note.
            Log.Tip(String.Format("Moduł {0} nie obsługuje wysyłki dużej paczki. Zostanie wysłana mała paczka.", NazwaSklepu()));
            Helpers.WyślijPlikXMLNaSklepIZaimportujGo(nazwaPliku, true);
		}

		public List<string> PobierzListeZdjec()
		{
			return new List<string>(0);
		}

		/// <summary>
		/// Left empty, which matches ObsługujePobieranieZamówień returning false.
		/// </summary>
		public void PobierzZamowienia()
		{
		}

		public void ZaimportujMałąPaczkęNaSklepie(string nazwaPliku)
		{
            Helpers.SkasujStarePliki();
            Helpers.WyślijPlikXMLNaSklepIZaimportujGo(nazwaPliku, true);
		}

		public bool ImportZdjecPoStronieSklepu()
		{
			return true;
		}

		public bool ObsługujePobieranieZamówień()
		{
			return false;
		}

		public bool AdresSklepuBezFormatowania()
		{
			return false;
		}

		public void ZmienStatusyZamowien(List<ZamowienieGlobal> listaZamowien)
		{
		}

		public string AdresZmianyStatusuZamowienia(string id)
		{
			return "";
		}

		public bool ObsługujeSynchronizacjęStatusówZamówień()
		{
			return false;
		}

		public bool ObsługujePobieranieDostaw()
		{
			return false;
		}

		public List<string> PobierzDostawy()
		{
			return new List<string>(0);
		}

		public void UsunProducentow()
		{
			// This and the other deletion methods only show a message and change nothing.
			MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
		}

		public void UsunKategorie()
		{
			MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
		}

		public void UsunTowary()
		{
			MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
		}

		public void UsunZdjecia()
		{
			MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
		}

		public bool ObsługujePobieraniePlatnosci()
		{
			return false;
		}

		public List<string> PobierzPlatnosci()
		{
			return new List<string>(0);
		}

		public bool ObsługujePobieranieKategorii()
		{
			return false;
		}

		public List<string> PobierzListeKateogrii()
		{
			return new List<string>(0);
		}

		public bool WymagaCechDlaMalejpaczki()
		{
			return false;
		}

		public List<Towar> PobierzTowary()
		{
			return new List<Towar>(0);
		}
		#endregion
	}
}
