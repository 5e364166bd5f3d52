/*
 * Builds the main window from the loaded profile: a tab for each settings control of the chosen
 * shop and, when setting Provider is set, of the active provider. It also adds job buttons, the
 * shop's delete menu, the log list and the progress bar. Each tab control is remembered with the
 * name that prefixes its setting keys. Zapisz and Testuj walk that map. Every button and menu
 * action goes through Uruchom, so errors end up in the log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SynchronizatorECommerce2Ksiegowy
{
    /// <summary>
    /// The main window: a tab for each settings control of the shop and of the active provider,
    /// the job buttons, the shop's delete commands in a menu, the log and the progress bar.
    /// </summary>
    public class OknoGlowne : Form
    {
        private readonly TabControl zakladki = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Maps each tab's control to the name its keys are stored under, shop name or provider
        /// name. This is the only record Zapisz and Testuj use.
        /// </summary>
        private readonly Dictionary<Control, string> nazwyZakladek = new Dictionary<Control, string>();

        public OknoGlowne()
        {
            Text = "Synchronizator - " + Konfiguracja.KatalogWybranegoProfilu;
            Size = new Size(920, 720);
            // Program.WczytajProfil must have chosen the shop before the window is built.
            ISklep sklep = Program.ProviderSklepowy;

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem menuSklep = new ToolStripMenuItem("Sklep");
            menuSklep.DropDownItems.Add("Usuń towary", null, (s, e) => Uruchom(sklep.UsunTowary));
            menuSklep.DropDownItems.Add("Usuń kategorie", null, (s, e) => Uruchom(sklep.UsunKategorie));
            menuSklep.DropDownItems.Add("Usuń producentów", null, (s, e) => Uruchom(sklep.UsunProducentow));
            menuSklep.DropDownItems.Add("Usuń zdjęcia", null, (s, e) => Uruchom(sklep.UsunZdjecia));
            menu.Items.Add(menuSklep);

            FlowLayoutPanel przyciski = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            przyciski.Controls.Add(Przycisk("Zapisz", Zapisz));
            przyciski.Controls.Add(Przycisk("Testuj", Testuj));
            przyciski.Controls.Add(Przycisk("Duża paczka", Synchronizacja.DuzaPaczka));
            przyciski.Controls.Add(Przycisk("Mała paczka", Synchronizacja.MalaPaczka));
            przyciski.Controls.Add(Przycisk("Zamówienia", Synchronizacja.Zamowienia));

            // From here on, Log writes into this list and bar as well as the console.
            Log.Lista = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
            Log.Pasek = new ProgressBar { Dock = DockStyle.Bottom };
            SplitContainer podzial = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 420 };
            podzial.Panel1.Controls.Add(zakladki);
            podzial.Panel2.Controls.Add(Log.Lista);

            // WinForms docks the last-added control first. The menu therefore sits topmost, the
            // buttons below it, and the bar at the bottom, while the split panel fills what is
            // left.
            Controls.Add(podzial);
            Controls.Add(przyciski);
            Controls.Add(menu);
            Controls.Add(Log.Pasek);
            MainMenuStrip = menu;

            foreach (Control kontrolka in sklep.PobierzListeUstawien())
                DodajZakladke(kontrolka, sklep.NazwaSklepu());
            // Provider tabs are loaded inside Uruchom, so a failing provider is logged and the
            // window still opens with the shop tabs.
            if (!string.IsNullOrEmpty(Konfiguracja.Provider))
                Uruchom(() =>
                {
                    var provider = Synchronizacja.Provider;
                    foreach (UserControl kontrolka in provider.PobierzTabyKonfiguracja())
                        DodajZakladke(kontrolka, provider.Nazwa());
                });
        }

        private void DodajZakladke(Control kontrolka, string nazwa)
        {
            // The tab learns its name before its values are loaded.
            if (kontrolka is ITabTest) ((ITabTest)kontrolka).NazwaProvidera(nazwa);
            // Stored values are put into the controls before the tab is shown.
            Konfiguracja.WczytajUstawieniaZakladki(kontrolka, nazwa);
            nazwyZakladek[kontrolka] = nazwa;
            TabPage strona = new TabPage(nazwa) { AutoScroll = true };
            strona.Controls.Add(kontrolka);
            zakladki.TabPages.Add(strona);
        }

        private Button Przycisk(string tekst, Action akcja)
        {
            Button przycisk = new Button { Text = tekst, AutoSize = true };
            przycisk.Click += (s, e) => Uruchom(akcja);
            return przycisk;
        }

        /// <summary>Runs a job, logging its error instead of ending the program.</summary>
        private static void Uruchom(Action akcja)
        {
            try
            {
                akcja();
            }
            catch (Exception ex)
            {
                // Only the message reaches the list. Log.Error prints the exception itself to the
                // console only with Debug on.
                Log.Error(ex.Message, ex);
            }
        }

        private void Zapisz()
        {
            foreach (var zakladka in nazwyZakladek)
            {
                // Values go to memory tab by tab, along with each tab's own extra settings. The
                // file is written once, after all tabs.
                Konfiguracja.ZapiszUstawieniaZakladki(zakladka.Key, zakladka.Value);
                if (zakladka.Key is ITabTest) ((ITabTest)zakladka.Key).ZapiszDodatkoweUstawienia();
            }
            Konfiguracja.Zapisz();
            Log.Tip("Zapisano ustawienia w " + Konfiguracja.PlikKonfiguracji);
        }

        private void Testuj()
        {
            foreach (ITabTest zakladka in nazwyZakladek.Keys.OfType<ITabTest>())
            {
                // A fresh Testowanie for each tab keeps one tab's log out of the next tab's line.
                Testowanie testowanie = new Testowanie();
                bool wynik = zakladka.TestujCechyIPola(testowanie);
                Log.Tip(string.Format("Test {0}: {1} {2}", zakladka.NazwaProvidera(), wynik ? "OK" : "błąd", testowanie.Log));
                // The form is reloaded only when its test passes.
                if (wynik) zakladka.PrzeładujFormatke();
            }
        }
    }
}
