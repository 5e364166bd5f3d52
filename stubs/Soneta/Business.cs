// Stands in for the host program enova (its Soneta.Business, .Business.App, .Business.Db, .Start and
// Soneta.Types assemblies), which cannot run here: a plain stand-in with only the types and members
// that EnovaLib and Program.EnovaContext use. A database is one XML data file, its name plus ".xml"
// in the current folder (the profile folder); a session works on a copy of its tables in memory,
// and Session.Save() writes that copy back to the file. Rows are the file's elements.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Soneta.Business
{
    /// <summary>The context the program runs in when enova starts it.</summary>
    public class Context
    {
        public App.Login Login { get; private set; }
    }

    /// <summary>A lookup by key, as the tables' WgKodu, WgNazwa… give it.</summary>
    public class Indeks<K, V>
    {
        private readonly Func<K, V> szukaj;

        internal Indeks(Func<K, V> szukaj)
        {
            this.szukaj = szukaj;
        }

        public V this[K klucz] { get { return szukaj(klucz); } }
    }

    public interface ITransaction : IDisposable
    {
        void Commit();
    }

    /// <summary>
    /// A session on a copy of the database's tables. Rows added in a transaction that is not
    /// committed are taken out again when it ends; Save writes the copy to the data file.
    /// </summary>
    public class Session : IDisposable
    {
        private readonly App.Database baza;
        internal readonly XElement Dane;
        internal Transakcja Biezaca;
        internal readonly List<Action> Oczekujace = new List<Action>();

        internal Session(App.Database baza)
        {
            this.baza = baza;
            Dane = new XElement(baza.Dane);
        }

        public ITransaction Logout(bool edycja)
        {
            return Biezaca = new Transakcja(this, Biezaca);
        }

        public Zdarzenia Events { get { return new Zdarzenia(this); } }

        public void Save()
        {
            baza.Zapisz(Dane);
        }

        public void Dispose()
        {
        }

        /// <summary>The element holding a table's rows, added when the file has none.</summary>
        internal XElement Tabela(string nazwa)
        {
            XElement tabela = Dane.Element(nazwa);
            if (tabela == null)
                Dane.Add(tabela = new XElement(nazwa));
            return tabela;
        }
    }

    /// <summary>The session's pending events: Invoke runs them (a new document's payment, …).</summary>
    public class Zdarzenia
    {
        private readonly Session sesja;

        internal Zdarzenia(Session sesja)
        {
            this.sesja = sesja;
        }

        public void Invoke()
        {
            List<Action> zdarzenia = sesja.Oczekujace.ToList();
            sesja.Oczekujace.Clear();
            foreach (Action zdarzenie in zdarzenia)
                zdarzenie();
        }
    }

    internal class Transakcja : ITransaction
    {
        private readonly Session sesja;
        private readonly Transakcja nadrzedna;
        private bool zatwierdzona;
        internal readonly List<XElement> Dodane = new List<XElement>();

        internal Transakcja(Session sesja, Transakcja nadrzedna)
        {
            this.sesja = sesja;
            this.nadrzedna = nadrzedna;
        }

        /// <summary>The rows stay; inside another transaction they are that one's to keep or drop.</summary>
        public void Commit()
        {
            zatwierdzona = true;
            if (nadrzedna != null)
                nadrzedna.Dodane.AddRange(Dodane);
        }

        public void Dispose()
        {
            if (!zatwierdzona)
                foreach (XElement wiersz in Dodane.Where(w => w.Parent != null))
                    wiersz.Remove();
            Dodane.Clear();
            sesja.Biezaca = nadrzedna;
        }
    }

    /// <summary>A row: an element of the data file, named after its type, with the values as attributes.</summary>
    public abstract class Row
    {
        internal XElement E;
        internal Session Sesja;

        protected Row()
        {
            E = new XElement(GetType().Name);
        }

        public int ID { get { return (int?)E.Attribute("ID") ?? 0; } }

        internal string Tekst(string nazwa)
        {
            return (string)E.Attribute(nazwa) ?? "";
        }

        internal decimal Liczba(string nazwa)
        {
            return (decimal?)E.Attribute(nazwa) ?? 0;
        }

        internal void Ustaw(string nazwa, object wartosc)
        {
            E.SetAttributeValue(nazwa, Convert.ToString(wartosc, CultureInfo.InvariantCulture));
        }

        /// <summary>Runs when the row is added to its table.</summary>
        internal virtual void Dodany()
        {
        }

        /// <summary>Keys and conditions compare text as the database does: without regard to case.</summary>
        internal static bool Rowne(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The rows of type T under one element of the session's data, optionally filtered.</summary>
    public class Table<T> where T : Row
    {
        internal readonly Session Sesja;
        private readonly XElement kontener;
        private readonly Func<T, bool> filtr;

        internal Table(Session sesja, XElement kontener, Func<T, bool> filtr = null)
        {
            Sesja = sesja;
            this.kontener = kontener;
            this.filtr = filtr ?? (w => true);
        }

        internal IEnumerable<T> Wiersze
        {
            get { return kontener.Elements(typeof(T).Name).Select(Wiersz).Where(filtr); }
        }

        private T Wiersz(XElement e)
        {
            T wiersz = (T)Activator.CreateInstance(typeof(T), true);
            wiersz.E = e;
            wiersz.Sesja = Sesja;
            return wiersz;
        }

        /// <summary>Adds the row with the next free ID, within the session's open transaction.</summary>
        public void AddRow(T wiersz)
        {
            wiersz.Ustaw("ID", kontener.Elements(typeof(T).Name).Select(e => (int?)e.Attribute("ID") ?? 0).DefaultIfEmpty(0).Max() + 1);
            wiersz.Sesja = Sesja;
            kontener.Add(wiersz.E);
            if (Sesja.Biezaca != null)
                Sesja.Biezaca.Dodane.Add(wiersz.E);
            wiersz.Dodany();
        }

        public View CreateView()
        {
            return new View(Wiersze);
        }

        public bool IsEmpty { get { return !Wiersze.Any(); } }

        /// <summary>The first row, or null.</summary>
        public T GetNext()
        {
            return Wiersze.FirstOrDefault();
        }

        internal Indeks<string, T> Wg(string pole)
        {
            return new Indeks<string, T>(klucz => Wiersze.FirstOrDefault(w => Row.Rowne(w.Tekst(pole), klucz)));
        }

        internal Table<T> Gdzie(string pole, string wartosc)
        {
            return new Table<T>(Sesja, kontener, w => filtr(w) && Row.Rowne(w.Tekst(pole), wartosc));
        }
    }

    /// <summary>A table's rows that meet the view's Condition.</summary>
    public class View : IEnumerable
    {
        private readonly IEnumerable<Row> wiersze;

        internal View(IEnumerable<Row> wiersze)
        {
            this.wiersze = wiersze;
        }

        public Condition Condition { get; set; }

        /// <summary>Rows read at a time: here all are in memory.</summary>
        public int LoadingRowsCount { get; set; }

        private List<Row> Wybrane
        {
            get { return wiersze.Where(w => Condition == null || Condition.Spelnia(w)).ToList(); }
        }

        public int Count { get { return Wybrane.Count; } }

        public Row this[int indeks] { get { return Wybrane[indeks]; } }

        public Row GetFirst()
        {
            return Wybrane.FirstOrDefault();
        }

        public IEnumerator GetEnumerator()
        {
            return Wybrane.GetEnumerator();
        }
    }

    public class Condition
    {
        private readonly Func<Row, bool> warunek;

        internal Condition(Func<Row, bool> warunek)
        {
            this.warunek = warunek;
        }

        internal bool Spelnia(Row wiersz)
        {
            return warunek(wiersz);
        }

        public static Condition operator &(Condition a, Condition b)
        {
            if ((object)a == null)
                return b;
            return new Condition(w => a.Spelnia(w) && b.Spelnia(w));
        }
    }

    public class FieldCondition : Condition
    {
        private FieldCondition(Func<Row, bool> warunek) : base(warunek)
        {
        }

        /// <summary>
        /// The field equals the value. A field path ("Kontakt.EMAIL") names the value its row keeps
        /// under the path's last part.
        /// </summary>
        public class Equal : FieldCondition
        {
            public Equal(string pole, object wartosc)
                : base(w => Row.Rowne(w.Tekst(pole.Split('.').Last()), Convert.ToString(wartosc, CultureInfo.InvariantCulture)))
            {
            }
        }
    }

    /// <summary>A feature that rows of one table (TableName: the data file's table element) can have.</summary>
    public class FeatureDefinition : Row
    {
        public string Name { get { return Tekst("Name"); } }
    }

    /// <summary>
    /// A row's features: &lt;Cecha Nazwa="…"&gt;value&lt;/Cecha&gt; children of its element, several
    /// with one name making an array. A feature exists where FeatureDefs define it for the row's table.
    /// </summary>
    public class Features
    {
        private readonly Row wiersz;

        internal Features(Row wiersz)
        {
            this.wiersz = wiersz;
        }

        public bool Exists(string nazwa)
        {
            return wiersz.Sesja.Tabela("FeatureDefs").Elements("FeatureDefinition")
                .Any(d => (string)d.Attribute("Name") == nazwa && (string)d.Attribute("TableName") == wiersz.E.Parent.Name.LocalName);
        }

        public object this[string nazwa]
        {
            get
            {
                string[] wartosci = wiersz.E.Elements("Cecha").Where(c => (string)c.Attribute("Nazwa") == nazwa).Select(c => c.Value).ToArray();
                if (wartosci.Length > 1)
                    return wartosci;
                return wartosci.FirstOrDefault() ?? "";
            }
        }
    }
}

namespace Soneta.Business.Db
{
    public class BusinessModule
    {
        private readonly Session sesja;

        private BusinessModule(Session sesja)
        {
            this.sesja = sesja;
        }

        public static BusinessModule GetInstance(Session sesja)
        {
            return new BusinessModule(sesja);
        }

        public Table<FeatureDefinition> FeatureDefs { get { return new Table<FeatureDefinition>(sesja, sesja.Tabela("FeatureDefs")); } }
    }
}

namespace Soneta.Business.App
{
    /// <summary>The databases: the one named N is the data file N.xml in the current folder.</summary>
    public static class BusApplication
    {
        public static Indeks<string, Database> Instance
        {
            get { return new Indeks<string, Database>(nazwa => new Database(Path.GetFullPath(nazwa + ".xml"))); }
        }
    }

    public class Database
    {
        private readonly string plik;
        internal XElement Dane;

        internal Database(string plik)
        {
            this.plik = plik;
            Dane = XElement.Load(plik);
        }

        /// <summary>The stand-in keeps no operators: user and password are not checked.</summary>
        public Login Login(bool nowy, string uzytkownik, string haslo)
        {
            return new Login(this);
        }

        internal void Zapisz(XElement dane)
        {
            Dane = new XElement(dane);
            Dane.Save(plik);
        }
    }

    public class Login
    {
        private readonly Database baza;

        internal Login(Database baza)
        {
            this.baza = baza;
        }

        public Session CreateSession(bool tylkoDoOdczytu, bool konfiguracja)
        {
            return new Session(baza);
        }

        /// <summary>Nothing to free: a new login reads the data file again.</summary>
        public void DisposeConfigSession()
        {
        }
    }
}

namespace Soneta.Start
{
    /// <summary>Loads enova's modules: here they are all in this assembly.</summary>
    public class Loader
    {
        public bool WithExtensions { get; set; }

        public void Load()
        {
        }
    }
}

namespace Soneta.Types
{
    /// <summary>An amount of money.</summary>
    public struct Currency
    {
        internal Currency(decimal wartosc) : this()
        {
            Value = wartosc;
        }

        public decimal Value { get; private set; }

        public static implicit operator decimal(Currency kwota)
        {
            return kwota.Value;
        }
    }

    /// <summary>A percentage, written as "23%".</summary>
    public struct Percent
    {
        private readonly decimal procent;

        internal Percent(decimal procent)
        {
            this.procent = procent;
        }

        public override string ToString()
        {
            return procent.ToString(CultureInfo.CurrentCulture) + "%";
        }
    }
}
