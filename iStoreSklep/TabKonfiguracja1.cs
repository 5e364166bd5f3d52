/*
 * A settings tab where the user enters a shop address, login and password. Depending on the stored
 * values it shows either a red no-connection warning or drop-downs of units and currencies fetched
 * through iStoreLib. The constructor builds the controls and then calls PrzeładujFormatke, which
 * reads Konfiguracja and iStoreLib.Klucz to choose which view appears. TestujCechyIPola copies the
 * typed values into Konfiguracja and writes its progress to the Testowanie log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Solex;
using iStoreSklep.Properties;
using iStoreSklep.test;
using SynchronizatorECommerce2Ksiegowy;

namespace iStoreSklep
{
    public class TabKonfiguracja1 : UserControl, ITabTest
    {
        private string provider;

        private System.ComponentModel.IContainer components = null;
        private CustomTextBox iStoreSklep_AdresSklepu;
        private CustomTextBox iStoreSklep_FTPHaslo;
        private CustomTextBox iStoreSklep_FTPLogin;
        private GroupBox groupBox1;
        private GroupBox OpcjeDodatkowe;
        private CustomComboBox iStoreSklep_DomyslnaJednostkaMiary;
        private CustomComboBox iStoreSklep_DomyslnaWaluta;
        private PictureBox BrakPolaczeniaZnak;
        private Label BrakPolaczenia;
        private GroupBox groupBox3;
        private CustomTextBox Magento_SymbolSklepu;

        public TabKonfiguracja1()
        {
            InitializeComponent();
            PrzeładujFormatke();
        }

        /// <summary>
        /// An exception thrown by the check below reaches the outer catch and switches to the
        /// warning view. A failure while fetching a list is only logged, so the options group stays
        /// visible, and that list may be empty because it is cleared before the fetch.
        /// </summary>
        public void PrzeładujFormatke()
        {
            try
            {
                // && binds tighter than ||, so this throws when all three connection values are
                // empty, or when the key is empty. For example, with a login set, password and
                // address empty and a key present, this gives false || false and the options are
                // shown.
                if (string.IsNullOrEmpty(Konfiguracja.LoginFTP) && string.IsNullOrEmpty(Konfiguracja.HasloFTP) && string.IsNullOrEmpty(Konfiguracja.AdresSklepu) || string.IsNullOrEmpty(iStoreLib.Klucz))
                {
                    throw new Exception();
                }
                BrakPolaczenia.Visible = BrakPolaczeniaZnak.Visible = false;
                OpcjeDodatkowe.Visible = true;

                try
                {
                    iStoreSklep_DomyslnaJednostkaMiary.Clear();
                    List<Unit> jednostki = iStoreLib.getUnits();
                    foreach (Unit jednostka in jednostki)
                    {
                        iStoreSklep_DomyslnaJednostkaMiary.AddItem(new WpisUstawienia(jednostka.Symbol, jednostka.Symbol));
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Nie udało się pobrać jednostek z powodu błędu: " + ex.Message, ex);
                }

                try
                {
                    iStoreSklep_DomyslnaWaluta.Clear();
                    List<Currency> waluty = iStoreLib.getCurrencies();
                    foreach (Currency waluta in waluty)
                    {
                        iStoreSklep_DomyslnaWaluta.AddItem(new WpisUstawienia(waluta.Symbol, waluta.Symbol));
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Nie udało się pobrać walut z powodu błędu: " + ex.Message, ex);
                }
            }
            catch
            {
                BrakPolaczenia.Visible = BrakPolaczeniaZnak.Visible = true;
                OpcjeDodatkowe.Visible = false;
            }
        }

        public bool TestujCechyIPola(Testowanie testowanie)
        {
            // The typed values are written to Konfiguracja before the key is checked, so they stay
            // stored even when the test fails.
            Konfiguracja.HasloFTP = iStoreSklep_FTPHaslo.TextBox;
            Konfiguracja.LoginFTP = iStoreSklep_FTPLogin.TextBox;
            Konfiguracja.AdresSklepu = iStoreSklep_AdresSklepu.TextBox;
            // Klucz is cleared here, so the value read below is not one left over from before this
            // call.
            iStoreLib.Klucz = null;
            try
            {
                testowanie.Log = "Łączenie ze sklepem...";
                if (string.IsNullOrEmpty(iStoreLib.Klucz))
                {
                    throw new Exception("Nie udało się połączyć ze sklepem");
                }
                testowanie.Log = "Logowanie do sklepu...OK";
            }
            catch (Exception ex)
            {
                // On failure the message replaces the progress line and false is returned. On
                // success the log ends with the OK line and true is returned.
                testowanie.Log = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// This overload and the one taking a string act as the getter and setter for the provider
        /// field.
        /// </summary>
        public string NazwaProvidera()
        {
            return provider;
        }

        public void NazwaProvidera(string nazwa)
        {
            provider = nazwa;
        }

        /// <summary>
        /// Both hooks required by ITabTest have empty bodies here.
        /// </summary>
        public void ZapiszDodatkoweUstawienia()
        {
        }

        public void WczytajDodatkoweUstawienia()
        {
        }

        /// <summary>
        /// Both VisibleChanged handlers pass the group box as both arguments to
        /// Helpers.ZmienWidzialnoscKontrolek.
        /// </summary>
        private void OpcjeDodatkowe_VisibleChanged(object sender, EventArgs e)
        {
            Helpers.ZmienWidzialnoscKontrolek(sender as Control, sender as Control);
        }

        private void groupBox3_VisibleChanged(object sender, EventArgs e)
        {
            Helpers.ZmienWidzialnoscKontrolek(sender as Control, sender as Control);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: connection fields in groupBox1, the unit and currency drop-downs in
        /// OpcjeDodatkowe, the warning icon and label at the top, and a prefix field with
        /// TextLength 3 in groupBox3. It also wires the two VisibleChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.iStoreSklep_AdresSklepu = new CustomTextBox();
            this.iStoreSklep_FTPLogin = new CustomTextBox();
            this.iStoreSklep_FTPHaslo = new CustomTextBox();
            this.OpcjeDodatkowe = new GroupBox();
            this.iStoreSklep_DomyslnaWaluta = new CustomComboBox();
            this.iStoreSklep_DomyslnaJednostkaMiary = new CustomComboBox();
            this.BrakPolaczeniaZnak = new PictureBox();
            this.BrakPolaczenia = new Label();
            this.groupBox3 = new GroupBox();
            this.Magento_SymbolSklepu = new CustomTextBox();
            this.groupBox1.SuspendLayout();
            this.OpcjeDodatkowe.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BrakPolaczeniaZnak)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.iStoreSklep_AdresSklepu);
            this.groupBox1.Controls.Add(this.iStoreSklep_FTPLogin);
            this.groupBox1.Controls.Add(this.iStoreSklep_FTPHaslo);
            this.groupBox1.Location = new Point(3, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(770, 55);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Opcje połączenia";
            // 
            // iStoreSklep_AdresSklepu
            // 
            this.iStoreSklep_AdresSklepu.AutoScroll = true;
            this.iStoreSklep_AdresSklepu.CustomWidth = 180;
            this.iStoreSklep_AdresSklepu.DefaultValue = "";
            this.iStoreSklep_AdresSklepu.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.iStoreSklep_AdresSklepu.IsDecimal = false;
            this.iStoreSklep_AdresSklepu.IsPath = false;
            this.iStoreSklep_AdresSklepu.IsRequired = true;
            this.iStoreSklep_AdresSklepu.Label = "Adres sklepu";
            this.iStoreSklep_AdresSklepu.Location = new Point(6, 19);
            this.iStoreSklep_AdresSklepu.MinimumSize = new Size(90, 0);
            this.iStoreSklep_AdresSklepu.Name = "iStoreSklep_AdresSklepu";
            this.iStoreSklep_AdresSklepu.PasswordChar = '\0';
            this.iStoreSklep_AdresSklepu.Size = new Size(257, 23);
            this.iStoreSklep_AdresSklepu.TabIndex = 4;
            this.iStoreSklep_AdresSklepu.TextBox = "";
            this.iStoreSklep_AdresSklepu.TextLength = 100;
            this.iStoreSklep_AdresSklepu.ToolTip = "";
            this.iStoreSklep_AdresSklepu.ZalezneOdInnejKontrolki = true;
            // 
            // iStoreSklep_FTPLogin
            // 
            this.iStoreSklep_FTPLogin.AutoScroll = true;
            this.iStoreSklep_FTPLogin.CustomWidth = 180;
            this.iStoreSklep_FTPLogin.DefaultValue = "";
            this.iStoreSklep_FTPLogin.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.iStoreSklep_FTPLogin.IsDecimal = false;
            this.iStoreSklep_FTPLogin.IsPath = false;
            this.iStoreSklep_FTPLogin.IsRequired = false;
            this.iStoreSklep_FTPLogin.Label = "Login";
            this.iStoreSklep_FTPLogin.Location = new Point(269, 19);
            this.iStoreSklep_FTPLogin.MinimumSize = new Size(90, 0);
            this.iStoreSklep_FTPLogin.Name = "iStoreSklep_FTPLogin";
            this.iStoreSklep_FTPLogin.PasswordChar = '\0';
            this.iStoreSklep_FTPLogin.Size = new Size(245, 23);
            this.iStoreSklep_FTPLogin.TabIndex = 2;
            this.iStoreSklep_FTPLogin.TextBox = "";
            this.iStoreSklep_FTPLogin.TextLength = 100;
            this.iStoreSklep_FTPLogin.ToolTip = "";
            this.iStoreSklep_FTPLogin.ZalezneOdInnejKontrolki = true;
            // 
            // iStoreSklep_FTPHaslo
            // 
            this.iStoreSklep_FTPHaslo.AutoScroll = true;
            this.iStoreSklep_FTPHaslo.CustomWidth = 180;
            this.iStoreSklep_FTPHaslo.DefaultValue = "";
            this.iStoreSklep_FTPHaslo.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.iStoreSklep_FTPHaslo.IsDecimal = false;
            this.iStoreSklep_FTPHaslo.IsPath = false;
            this.iStoreSklep_FTPHaslo.IsRequired = false;
            this.iStoreSklep_FTPHaslo.Label = "Hasło";
            this.iStoreSklep_FTPHaslo.Location = new Point(525, 19);
            this.iStoreSklep_FTPHaslo.MinimumSize = new Size(90, 0);
            this.iStoreSklep_FTPHaslo.Name = "iStoreSklep_FTPHaslo";
            this.iStoreSklep_FTPHaslo.PasswordChar = '*';
            this.iStoreSklep_FTPHaslo.Size = new Size(229, 23);
            this.iStoreSklep_FTPHaslo.TabIndex = 3;
            this.iStoreSklep_FTPHaslo.TextBox = "";
            this.iStoreSklep_FTPHaslo.TextLength = 100;
            this.iStoreSklep_FTPHaslo.ToolTip = "";
            this.iStoreSklep_FTPHaslo.ZalezneOdInnejKontrolki = true;
            // 
            // OpcjeDodatkowe
            // 
            this.OpcjeDodatkowe.Controls.Add(this.iStoreSklep_DomyslnaWaluta);
            this.OpcjeDodatkowe.Controls.Add(this.iStoreSklep_DomyslnaJednostkaMiary);
            this.OpcjeDodatkowe.Location = new Point(3, 88);
            this.OpcjeDodatkowe.Name = "OpcjeDodatkowe";
            this.OpcjeDodatkowe.Size = new Size(773, 82);
            this.OpcjeDodatkowe.TabIndex = 8;
            this.OpcjeDodatkowe.TabStop = false;
            this.OpcjeDodatkowe.Text = "Opcje wysyłki towarów";
            this.OpcjeDodatkowe.VisibleChanged += new EventHandler(this.OpcjeDodatkowe_VisibleChanged);
            // 
            // iStoreSklep_DomyslnaWaluta
            // 
            this.iStoreSklep_DomyslnaWaluta.BlockVisibility = false;
            this.iStoreSklep_DomyslnaWaluta.CustomWidth = 90;
            this.iStoreSklep_DomyslnaWaluta.DefaultValue = "";
            this.iStoreSklep_DomyslnaWaluta.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.iStoreSklep_DomyslnaWaluta.GetValueInseadOfKey = false;
            this.iStoreSklep_DomyslnaWaluta.IsRequired = false;
            this.iStoreSklep_DomyslnaWaluta.Label = "Domyślna waluta";
            this.iStoreSklep_DomyslnaWaluta.Location = new Point(9, 51);
            this.iStoreSklep_DomyslnaWaluta.MinimumSize = new Size(220, 26);
            this.iStoreSklep_DomyslnaWaluta.Name = "iStoreSklep_DomyslnaWaluta";
            this.iStoreSklep_DomyslnaWaluta.SelectedIndex = -1;
            this.iStoreSklep_DomyslnaWaluta.SelectedItem = "";
            this.iStoreSklep_DomyslnaWaluta.Size = new Size(257, 26);
            this.iStoreSklep_DomyslnaWaluta.TabIndex = 8;
            this.iStoreSklep_DomyslnaWaluta.ToolTip = "";
            // 
            // iStoreSklep_DomyslnaJednostkaMiary
            // 
            this.iStoreSklep_DomyslnaJednostkaMiary.BlockVisibility = false;
            this.iStoreSklep_DomyslnaJednostkaMiary.CustomWidth = 90;
            this.iStoreSklep_DomyslnaJednostkaMiary.DefaultValue = "";
            this.iStoreSklep_DomyslnaJednostkaMiary.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.iStoreSklep_DomyslnaJednostkaMiary.GetValueInseadOfKey = false;
            this.iStoreSklep_DomyslnaJednostkaMiary.IsRequired = false;
            this.iStoreSklep_DomyslnaJednostkaMiary.Label = "Domyślna jednostka miary";
            this.iStoreSklep_DomyslnaJednostkaMiary.Location = new Point(9, 19);
            this.iStoreSklep_DomyslnaJednostkaMiary.MinimumSize = new Size(220, 26);
            this.iStoreSklep_DomyslnaJednostkaMiary.Name = "iStoreSklep_DomyslnaJednostkaMiary";
            this.iStoreSklep_DomyslnaJednostkaMiary.SelectedIndex = -1;
            this.iStoreSklep_DomyslnaJednostkaMiary.SelectedItem = "";
            this.iStoreSklep_DomyslnaJednostkaMiary.Size = new Size(257, 26);
            this.iStoreSklep_DomyslnaJednostkaMiary.TabIndex = 7;
            this.iStoreSklep_DomyslnaJednostkaMiary.ToolTip = "";
            // 
            // BrakPolaczeniaZnak
            // 
            this.BrakPolaczeniaZnak.Image = Resources.warning;
            this.BrakPolaczeniaZnak.Location = new Point(3, 1);
            this.BrakPolaczeniaZnak.Name = "BrakPolaczeniaZnak";
            this.BrakPolaczeniaZnak.Size = new Size(20, 20);
            this.BrakPolaczeniaZnak.SizeMode = PictureBoxSizeMode.StretchImage;
            this.BrakPolaczeniaZnak.TabIndex = 10;
            this.BrakPolaczeniaZnak.TabStop = false;
            // 
            // BrakPolaczenia
            // 
            this.BrakPolaczenia.AutoSize = true;
            this.BrakPolaczenia.ForeColor = Color.Red;
            this.BrakPolaczenia.Location = new Point(29, 5);
            this.BrakPolaczenia.Name = "BrakPolaczenia";
            this.BrakPolaczenia.Size = new Size(512, 13);
            this.BrakPolaczenia.TabIndex = 9;
            this.BrakPolaczenia.Text = "Brak połączenia ze sklepem. Wpisz dane do połączenia i kliknij Testuj aby sprawdzić poprawność danych.";
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.Magento_SymbolSklepu);
            this.groupBox3.Location = new Point(3, 176);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(773, 50);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Dodatkowe";
            this.groupBox3.VisibleChanged += new EventHandler(this.groupBox3_VisibleChanged);
            // 
            // Magento_SymbolSklepu
            // 
            this.Magento_SymbolSklepu.CustomWidth = 50;
            this.Magento_SymbolSklepu.DefaultValue = "";
            this.Magento_SymbolSklepu.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.Magento_SymbolSklepu.IsDecimal = false;
            this.Magento_SymbolSklepu.IsPath = false;
            this.Magento_SymbolSklepu.IsRequired = false;
            this.Magento_SymbolSklepu.Label = "Prefix dla ściągniętego zamówienia";
            this.Magento_SymbolSklepu.Location = new Point(6, 15);
            this.Magento_SymbolSklepu.MinimumSize = new Size(220, 26);
            this.Magento_SymbolSklepu.Name = "Magento_SymbolSklepu";
            this.Magento_SymbolSklepu.PasswordChar = '\0';
            this.Magento_SymbolSklepu.Size = new Size(257, 26);
            this.Magento_SymbolSklepu.TabIndex = 0;
            this.Magento_SymbolSklepu.TextBox = "";
            this.Magento_SymbolSklepu.TextLength = 3;
            this.Magento_SymbolSklepu.ToolTip = "";
            this.Magento_SymbolSklepu.ZalezneOdInnejKontrolki = false;
            // 
            // TabKonfiguracja1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.BrakPolaczeniaZnak);
            this.Controls.Add(this.BrakPolaczenia);
            this.Controls.Add(this.OpcjeDodatkowe);
            this.Controls.Add(this.groupBox1);
            this.Name = "TabKonfiguracja1";
            this.Size = new Size(802, 234);
            this.groupBox1.ResumeLayout(false);
            this.OpcjeDodatkowe.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.BrakPolaczeniaZnak)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
