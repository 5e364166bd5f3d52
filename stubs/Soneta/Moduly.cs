// Stands in for enova's modules (Soneta.Towary, .Core, .Magazyny, .Handel, .CRM, .Kasa) over the
// data file of Business.cs: only the types and members EnovaLib uses. Goods, prices, stock and
// features, warehouses, payment methods and document definitions are read from the file; customers
// and trade documents (with their lines and payments) are added to it.
using System;
using System.Linq;
using Soneta.Business;
using Soneta.CRM;
using Soneta.Kasa;
using Soneta.Magazyny;
using Soneta.Towary;
using Soneta.Types;

namespace Soneta.Towary
{
    public class TowaryModule
    {
        private readonly Session sesja;

        private TowaryModule(Session sesja)
        {
            this.sesja = sesja;
        }

        public static TowaryModule GetInstance(Session sesja)
        {
            return new TowaryModule(sesja);
        }

        public Towary Towary { get { return new Towary(sesja); } }

        public Table<DefinicjaCeny> DefinicjeCen { get { return new Table<DefinicjaCeny>(sesja, sesja.Tabela("DefinicjeCen")); } }

        /// <summary>
        /// A good: attributes Kod, Nazwa, Opis, EAN, Jednostka, MasaBrutto and StawkaVat (percent);
        /// children &lt;Cena Nazwa Netto Brutto/&gt;, &lt;Stan Magazyn&gt;quantity&lt;/Stan&gt; and &lt;Cecha&gt;.
        /// </summary>
        public class TowarRow : Row
        {
            public string Kod { get { return Tekst("Kod"); } }
            public string Nazwa { get { return Tekst("Nazwa"); } }
            public string Opis { get { return Tekst("Opis"); } }
            public string EAN { get { return Tekst("EAN"); } }
            public string Jednostka { get { return Tekst("Jednostka"); } }
            public Quantity MasaBrutto { get { return new Quantity((double)Liczba("MasaBrutto"), "kg"); } }
            public Soneta.Core.CoreModule.DefinicjaStawkiVatRow DefinicjaStawki { get { return new Soneta.Core.CoreModule.DefinicjaStawkiVatRow(Liczba("StawkaVat")); } }
            public Features Features { get { return new Features(this); } }

            /// <summary>The good's price of the given price definition; throws where it has none.</summary>
            public Indeks<string, Cena> Ceny
            {
                get
                {
                    return new Indeks<string, Cena>(nazwa =>
                    {
                        var cena = E.Elements("Cena").FirstOrDefault(c => Row.Rowne((string)c.Attribute("Nazwa"), nazwa));
                        if (cena == null)
                            throw new ArgumentException("Towar " + Kod + " nie ma ceny " + nazwa);
                        return new Cena(new Currency((decimal?)cena.Attribute("Netto") ?? 0), new Currency((decimal?)cena.Attribute("Brutto") ?? 0));
                    });
                }
            }
        }
    }

    public class Towar : TowaryModule.TowarRow
    {
    }

    public class Towary : Table<Towar>
    {
        internal Towary(Session sesja) : base(sesja, sesja.Tabela("Towary"))
        {
        }

        public Indeks<string, Towar> WgKodu { get { return Wg("Kod"); } }
    }

    public class DefinicjaCeny : Row
    {
        public string Nazwa { get { return Tekst("Nazwa"); } }
    }

    public class Cena
    {
        internal Cena(Currency netto, Currency brutto)
        {
            Netto = netto;
            Brutto = brutto;
        }

        public Currency Netto { get; private set; }
        public Currency Brutto { get; private set; }
    }

    public class Quantity
    {
        /// <summary>
        /// The unit argument is dropped, so a Quantity here carries only its number, whereas
        /// enova's Quantity also keeps its unit symbol.
        /// </summary>
        public Quantity(double wartosc, string jednostka)
        {
            Value = wartosc;
        }

        public double Value { get; private set; }
    }
}

namespace Soneta.Core
{
    public class CoreModule
    {
        public class DefinicjaStawkiVatRow
        {
            internal DefinicjaStawkiVatRow(decimal procent)
            {
                Stawka = new StawkaVat(procent);
            }

            public StawkaVat Stawka { get; private set; }
        }
    }

    public class StawkaVat
    {
        internal StawkaVat(decimal procent)
        {
            Procent = new Percent(procent);
        }

        public Percent Procent { get; private set; }
    }
}

namespace Soneta.Magazyny
{
    public class MagazynyModule
    {
        private readonly Session sesja;

        private MagazynyModule(Session sesja)
        {
            this.sesja = sesja;
        }

        public static MagazynyModule GetInstance(Session sesja)
        {
            return new MagazynyModule(sesja);
        }

        public Magazyny Magazyny { get { return new Magazyny(sesja); } }

        public TowaryModule Towary { get { return TowaryModule.GetInstance(sesja); } }
    }

    public class Magazyny : Table<Magazyn>
    {
        internal Magazyny(Session sesja) : base(sesja, sesja.Tabela("Magazyny"))
        {
        }

        public Indeks<string, Magazyn> WgNazwa { get { return Wg("Nazwa"); } }
    }

    public class Magazyn : Row
    {
        public string Nazwa { get { return Tekst("Nazwa"); } }
    }

    /// <summary>A good's stock: the sum of its &lt;Stan&gt; quantities in a warehouse.</summary>
    public class StanMagazynuWorker
    {
        public Towar Towar { get; set; }

        public Indeks<Magazyn, StanMagazynu> WgMagazynu
        {
            get
            {
                return new Indeks<Magazyn, StanMagazynu>(magazyn => new StanMagazynu(new Quantity(
                    (double)Towar.E.Elements("Stan").Where(s => Row.Rowne((string)s.Attribute("Magazyn"), magazyn.Nazwa)).Sum(s => (decimal)s), null)));
            }
        }
    }

    public class StanMagazynu
    {
        internal StanMagazynu(Quantity stan)
        {
            StanRazem = stan;
        }

        public Quantity StanRazem { get; private set; }
    }
}

namespace Soneta.Handel
{
    public class HandelModule
    {
        private readonly Session sesja;

        private HandelModule(Session sesja)
        {
            this.sesja = sesja;
        }

        public static HandelModule GetInstance(Session sesja)
        {
            return new HandelModule(sesja);
        }

        public DefDokHandlowych DefDokHandlowych { get { return new DefDokHandlowych(sesja); } }

        public Table<DokumentHandlowy> DokHandlowe { get { return new Table<DokumentHandlowy>(sesja, sesja.Tabela("DokHandlowe")); } }

        public PozycjeDokHan PozycjeDokHan { get { return new PozycjeDokHan(); } }
    }

    public class DefDokHandlowych : Table<DefDokHandlowego>
    {
        internal DefDokHandlowych(Session sesja) : base(sesja, sesja.Tabela("DefDokHandlowych"))
        {
        }

        public Indeks<string, DefDokHandlowego> WgSymbolu { get { return Wg("Symbol"); } }
    }

    public class DefDokHandlowego : Row
    {
        public string Symbol { get { return Tekst("Symbol"); } }
    }

    public enum SposobLiczeniaVAT { Brutto }

    public enum StanDokumentuHandlowego { Bufor, Zatwierdzony }

    /// <summary>
    /// A trade document: references are kept as the other row's key (definition symbol, warehouse
    /// name, customer code); its lines and payments are its children.
    /// </summary>
    public class DokumentHandlowy : Row
    {
        public DefDokHandlowego Definicja { set { Ustaw("Definicja", value.Symbol); } }
        public Magazyn Magazyn { set { Ustaw("Magazyn", value.Nazwa); } }
        public Kontrahent Kontrahent { set { Ustaw("Kontrahent", value.Kod); } }
        public SposobLiczeniaVAT LiczOd { set { Ustaw("LiczOd", value); } }
        public StanDokumentuHandlowego Stan { set { Ustaw("Stan", value); } }
        public string Opis { set { Ustaw("Opis", value); } }
        public DokumentObcy Obcy { get { return new DokumentObcy(this); } }
        public Table<Naleznosc> Platnosci { get { return new Table<Naleznosc>(Sesja, E); } }

        /// <summary>A new document gets its payment, for the sum of its lines, when the session's events run.</summary>
        internal override void Dodany()
        {
            Sesja.Oczekujace.Add(() =>
            {
                if (!Platnosci.IsEmpty)
                    return;
                var naleznosc = new Naleznosc();
                Platnosci.AddRow(naleznosc);
                naleznosc.Ustaw("Kwota", E.Elements("PozycjaDokHandlowego").Sum(p => (decimal?)p.Attribute("Wartosc") ?? 0));
            });
        }
    }

    /// <summary>The number the document has in another system.</summary>
    public class DokumentObcy
    {
        private readonly DokumentHandlowy dokument;

        internal DokumentObcy(DokumentHandlowy dokument)
        {
            this.dokument = dokument;
        }

        public string Numer { set { dokument.Ustaw("NumerObcy", value); } }
    }

    public class PozycjaDokHandlowego : Row
    {
        internal readonly DokumentHandlowy Dokument;

        private PozycjaDokHandlowego()
        {
        }

        public PozycjaDokHandlowego(DokumentHandlowy dokument)
        {
            Dokument = dokument;
        }

        public Towar Towar { set { Ustaw("Towar", value.Kod); } }
        public Quantity Ilosc { set { Ustaw("Ilosc", value.Value); } }

        public void UstawWartośćPLN(decimal wartosc)
        {
            Ustaw("Wartosc", wartosc);
        }
    }

    /// <summary>Document lines: each is added under its own document.</summary>
    public class PozycjeDokHan
    {
        internal PozycjeDokHan()
        {
        }

        public void AddRow(PozycjaDokHandlowego pozycja)
        {
            new Table<PozycjaDokHandlowego>(pozycja.Dokument.Sesja, pozycja.Dokument.E).AddRow(pozycja);
        }
    }
}

namespace Soneta.CRM
{
    public class CRMModule
    {
        private readonly Session sesja;

        private CRMModule(Session sesja)
        {
            this.sesja = sesja;
        }

        public static CRMModule GetInstance(Session sesja)
        {
            return new CRMModule(sesja);
        }

        public Kontrahenci Kontrahenci { get { return new Kontrahenci(sesja); } }
    }

    public class Kontrahenci : Table<Kontrahent>
    {
        internal Kontrahenci(Session sesja) : base(sesja, sesja.Tabela("Kontrahenci"))
        {
        }

        public Indeks<string, Kontrahent> WgKodu { get { return Wg("Kod"); } }

        public Indeks<string, Table<Kontrahent>> WgNIP { get { return new Indeks<string, Table<Kontrahent>>(nip => Gdzie("NIP", nip)); } }
    }

    /// <summary>A customer: attributes Kod, Nazwa, NIP, the address's and EMAIL.</summary>
    public class Kontrahent : Row
    {
        public string Kod { get { return Tekst("Kod"); } set { Ustaw("Kod", value); } }
        public string Nazwa { set { Ustaw("Nazwa", value); } }
        public string NIP { set { Ustaw("NIP", value); } }
        public Adres Adres { get { return new Adres(this); } }
        public Kontakt Kontakt { get { return new Kontakt(this); } }
    }

    public class Adres
    {
        private readonly Row wiersz;

        internal Adres(Row wiersz)
        {
            this.wiersz = wiersz;
        }

        public string Ulica { set { wiersz.Ustaw("Ulica", value); } }
        public string Miejscowosc { set { wiersz.Ustaw("Miejscowosc", value); } }
        public string KodPocztowyS { set { wiersz.Ustaw("KodPocztowy", value); } }
        public string Kraj { set { wiersz.Ustaw("Kraj", value); } }
    }

    public class Kontakt
    {
        private readonly Row wiersz;

        internal Kontakt(Row wiersz)
        {
            this.wiersz = wiersz;
        }

        public string EMAIL { set { wiersz.Ustaw("EMAIL", value); } }
    }
}

namespace Soneta.Kasa
{
    public class KasaModule
    {
        private readonly Session sesja;

        private KasaModule(Session sesja)
        {
            this.sesja = sesja;
        }

        public static KasaModule GetInstance(Session sesja)
        {
            return new KasaModule(sesja);
        }

        public SposobyZaplaty SposobyZaplaty { get { return new SposobyZaplaty(sesja); } }
    }

    public class SposobyZaplaty : Table<SposobZaplaty>
    {
        internal SposobyZaplaty(Session sesja) : base(sesja, sesja.Tabela("SposobyZaplaty"))
        {
        }

        public Indeks<string, SposobZaplaty> WgNazwy { get { return Wg("Nazwa"); } }
    }

    public class SposobZaplaty : Row
    {
        public string Nazwa { get { return Tekst("Nazwa"); } }
    }

    /// <summary>A document's payment: its amount (Kwota) and payment method.</summary>
    public class Naleznosc : Row
    {
        public SposobZaplaty SposobZaplaty { set { Ustaw("SposobZaplaty", value.Nazwa); } }
    }
}
