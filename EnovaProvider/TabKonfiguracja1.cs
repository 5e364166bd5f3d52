/*
 * Defines a configuration tab that gathers connection settings and read/write options for the
 * accounting system. On construction the designer controls are built, and their lists are then
 * filled from the "Enova" entry of Program.Providerzy, but only once a database server is
 * configured. TestujCechyIPola checks the text fields and reports every missing one in the test
 * log. ZaładujUstawienia publishes the provider name, which must first be set through
 * NazwaProvidera(string).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Solex;
using SynchronizatorECommerce2Ksiegowy;

namespace EnovaProvider
{
    public partial class TabKonfiguracja1 : UserControl, ITabTest
    {
        /// <summary>
        /// Becomes true only when Enova_WartoscPolaEliminacji_Load runs.
        /// </summary>
        private bool oknoZaladowane = false;
        /// <summary>
        /// Stays null until NazwaProvidera(string) is called.
        /// </summary>
        private string provider;

        public TabKonfiguracja1()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because filling the lists needs the controls to
            // exist.
            WczytajDodatkoweUstawienia();
        }
        public void PrzeładujFormatke() 
        {

        }

        #region ITabTest Members

        public bool TestujCechyIPola(Testowanie testowanie)
        {
            // The fields inside the group boxes are visited too; an empty required field fails the test.
            bool poprawne = true;
            // Only one level of nesting is searched: each top-level control and its direct
            // children.
            foreach (Control grupa in this.Controls)
            foreach (CustomTextBox pole in grupa.Controls.Cast<Control>().Concat(new[] { grupa }).OfType<CustomTextBox>())
            {
                // Only CustomTextBox fields are checked, so a required combo box such as the
                // document status is never validated here.
                if (!pole.Validate())
                {
                    testowanie.Log += "Uzupełnij pole: " + pole.Label + ". ";
                    // The loop continues after a failure, so every missing field is listed, not
                    // just the first.
                    poprawne = false;
                }
            }

            return poprawne;
        }


        public void ZaładujUstawienia()
        {
            // If the name was never set, null is stored.
            Konfiguracja.Prowajder = this.NazwaProvidera();
        }

        #endregion

        public void ZapiszDodatkoweUstawienia() 
        {

        }

        public void WczytajDodatkoweUstawienia()
        {
            // With no database server set, every list is left empty.
            if (String.IsNullOrEmpty(Konfiguracja.SerwerBazyDdanychSystemuKsiegowego)) { return; }

            // Each list is filled only while it is still empty, so repeated calls do not duplicate
            // entries. Each list also has its own try block, so one failing provider call does not
            // stop the others.
            if (Enova_NazwaMagazynu.Count() == 0)
                    try {

                        foreach (KeyValuePair<string, string> item in Program.Providerzy["Enova"].SymboleMagazynow())
                        {
                            Enova_NazwaMagazynu.AddItem(new WpisUstawienia(item.Key, item.Key));
                        }
                    }
                    catch (Exception e) { Log.Error("Nie udało się wczytać symboli magazynów z powodu błędu: " + e.Message, e); }

            if (Enova_NazwaCeny.Count() == 0)
                try
                {
                    foreach (KeyValuePair<string, string> item in Program.Providerzy["Enova"].NazwyCen())
                    {
                        Enova_NazwaCeny.AddItem(new WpisUstawienia(item.Key, item.Key));
                    }
                }
                catch (Exception e) { Log.Error("Nie udało się wczytać nazwy cen z powodu błędu: " + e.Message, e); }

            if (Enova_StatusDokumentu.Count() == 0)
                try
                {
                    foreach (KeyValuePair<string, string> item in Program.Providerzy["Enova"].StatusyDokumentow())
                    {
                        // The value must parse as an integer; a non-numeric value throws, and
                        // items added before it stay in the list.
                        Enova_StatusDokumentu.AddItem(new WpisUstawienia(item.Key, Convert.ToInt32(item.Value)));
                    }
                }
                catch (Exception e) { Log.Error("Nie udało się wczytać nazwy cen z powodu błędu: " + e.Message, e); }

            if (Enova_NazwaProduktowNaSklep.Count() == 0)
                try
                {
                    foreach (KeyValuePair<string, string> item in Program.Providerzy["Enova"].NazwyTowarów())
                    {
                        Enova_NazwaProduktowNaSklep.AddItem(new WpisUstawienia(item.Key, Convert.ToInt32(item.Value)));
                    }
                }
                catch (Exception e) { Log.Error("Nie udało się wczytać nazwy cen z powodu błędu: " + e.Message, e); }

            if (Enova_AtrybutNazwaNaSklep.Count() == 0)
                try {
                    // Only the attribute combo's count guards this loop, yet each key is also
                    // added to the four other field lists, whatever they already contain.
                    foreach (KeyValuePair<string, string> item in Program.Providerzy["Enova"].Pola())
                    {
                        Enova_AtrybutNazwaNaSklep.AddItem(new WpisUstawienia(item.Key, item.Key));

                        Enova_PolaWlasneIRozszerzone.AddItem(new WpisUstawienia(item.Key, item.Key));

                        Enova_NazwaPolaKategorii.AddItem(new WpisUstawienia(item.Key, item.Key));

                        Enova_NazwaPolaRodzina.AddItem(new WpisUstawienia(item.Key, item.Key));

                        Enova_NazwaPolaProducent.AddItem(new WpisUstawienia(item.Key, item.Key));
                    }
                }
                catch (Exception e) { Log.Error("Nie udało się wczytać nazwy cen z powodu błędu: " + e.Message, e); }
        }

        private void Enova_PrzeglądajKatalog_Click(object sender, EventArgs e)
        {
            // Only an existing folder chosen with OK replaces the path field, so a cancel or an
            // empty selection leaves the field unchanged.
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK && System.IO.Directory.Exists(folderBrowserDialog1.SelectedPath))
            {
                Enova_Katalog.TextBox = folderBrowserDialog1.SelectedPath;
            }
        }

        private void Enova_NazwaProduktowNaSklep_SelectedItemChanged(object sender, EventArgs e)
        {
            if (sender == null) return;

            // Index 1 shows the attribute picker and any other index hides it. For example, index
            // 0 hides it, matching the designer's initial Visible = false.
            if((sender as CustomComboBox).SelectedIndex == 1)
            {
                Enova_AtrybutNazwaNaSklep.Visible = true;
            }
            else
            {
                Enova_AtrybutNazwaNaSklep.Visible = false;
            }
        }

        private void Enova_WartoscPolaEliminacji_Load(object sender, EventArgs e)
        {
            this.oknoZaladowane = true;
        }

        public string NazwaProvidera()
        {
            // Returns null until the setter below has run.
            return this.provider;
        }

        public void NazwaProvidera(string nazwa)
        {
            this.provider = nazwa;
        }
    }
}
