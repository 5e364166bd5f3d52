/*
 * Settings tab of the CSV shop module: the constructor lays out six labeled text boxes in one
 * group box, and TestujCechyIPola checks only the FTP server field, writing the result into
 * testowanie.Log. NazwaProvidera stores and returns the provider name, while the load, save and
 * reload hooks do nothing.
 */
using System.Drawing;
using System.Windows.Forms;
using Solex;
using SynchronizatorECommerce2Ksiegowy;

namespace CSVSklep
{
    /// <summary>
    /// Settings tab of the CSV shop: where towary.csv is uploaded over FTP and which addresses are
    /// called after the upload and for the order file.
    /// </summary>
    public class TabKonfiguracja1 : UserControl, ITabTest
    {
        /// <summary>
        /// Null until NazwaProvidera(string) sets it.
        /// </summary>
        private string provider;

        private GroupBox groupBox1;
        private CustomTextBox CSVSklep_SerwerFTP;
        private CustomTextBox CSVSklep_KatalogNaSklepie;
        private CustomTextBox CSVSklep_FTPLogin;
        private CustomTextBox CSVSklep_FTPHaslo;
        private CustomTextBox CSVSklep_PelnyAdresSklepuHttp;
        private CustomTextBox CSVSklep_LinkDoPlikuZamowien;

        public TabKonfiguracja1()
        {
            InitializeComponent();
        }

        public void PrzeładujFormatke()
        {
        }

        /// <summary>Checks the required fields; a failure is left in testowanie.Log.</summary>
        public bool TestujCechyIPola(Testowanie testowanie)
        {
            // SerwerFTP is the only field marked IsRequired, and on failure the log is replaced
            // rather than appended to.
            if (!CSVSklep_SerwerFTP.Validate())
            {
                testowanie.Log = "Podaj adres serwera FTP";
                return false;
            }
            testowanie.Log = "Ustawienia sklepu CSV poprawne";
            return true;
        }

        public string NazwaProvidera()
        {
            return provider;
        }

        public void NazwaProvidera(string nazwa)
        {
            provider = nazwa;
        }

        public void ZapiszDodatkoweUstawienia()
        {
        }

        public void WczytajDodatkoweUstawienia()
        {
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.CSVSklep_SerwerFTP = new CustomTextBox();
            this.CSVSklep_KatalogNaSklepie = new CustomTextBox();
            this.CSVSklep_FTPLogin = new CustomTextBox();
            this.CSVSklep_FTPHaslo = new CustomTextBox();
            this.CSVSklep_PelnyAdresSklepuHttp = new CustomTextBox();
            this.CSVSklep_LinkDoPlikuZamowien = new CustomTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CSVSklep_SerwerFTP);
            this.groupBox1.Controls.Add(this.CSVSklep_KatalogNaSklepie);
            this.groupBox1.Controls.Add(this.CSVSklep_FTPLogin);
            this.groupBox1.Controls.Add(this.CSVSklep_FTPHaslo);
            this.groupBox1.Controls.Add(this.CSVSklep_PelnyAdresSklepuHttp);
            this.groupBox1.Controls.Add(this.CSVSklep_LinkDoPlikuZamowien);
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(520, 193);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Serwer sklepu";
            // 
            // CSVSklep_SerwerFTP
            // 
            this.CSVSklep_SerwerFTP.CustomWidth = 300;
            this.CSVSklep_SerwerFTP.DefaultValue = "";
            this.CSVSklep_SerwerFTP.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.CSVSklep_SerwerFTP.IsRequired = true;
            this.CSVSklep_SerwerFTP.Label = "Serwer FTP";
            this.CSVSklep_SerwerFTP.Location = new Point(6, 19);
            this.CSVSklep_SerwerFTP.Name = "CSVSklep_SerwerFTP";
            this.CSVSklep_SerwerFTP.PasswordChar = '\0';
            this.CSVSklep_SerwerFTP.Size = new Size(500, 23);
            this.CSVSklep_SerwerFTP.TabIndex = 0;
            this.CSVSklep_SerwerFTP.TextBox = "";
            this.CSVSklep_SerwerFTP.TextLength = 200;
            this.CSVSklep_SerwerFTP.ToolTip = "Adres serwera FTP sklepu, np. ftp://127.0.0.1:2121/";
            // 
            // CSVSklep_KatalogNaSklepie
            // 
            this.CSVSklep_KatalogNaSklepie.CustomWidth = 300;
            this.CSVSklep_KatalogNaSklepie.DefaultValue = "";
            this.CSVSklep_KatalogNaSklepie.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.CSVSklep_KatalogNaSklepie.IsRequired = false;
            this.CSVSklep_KatalogNaSklepie.Label = "Katalog na serwerze";
            this.CSVSklep_KatalogNaSklepie.Location = new Point(6, 48);
            this.CSVSklep_KatalogNaSklepie.Name = "CSVSklep_KatalogNaSklepie";
            this.CSVSklep_KatalogNaSklepie.PasswordChar = '\0';
            this.CSVSklep_KatalogNaSklepie.Size = new Size(500, 23);
            this.CSVSklep_KatalogNaSklepie.TabIndex = 1;
            this.CSVSklep_KatalogNaSklepie.TextBox = "";
            this.CSVSklep_KatalogNaSklepie.TextLength = 200;
            this.CSVSklep_KatalogNaSklepie.ToolTip = "Katalog na serwerze FTP, do którego trafia towary.csv (z ukośnikiem na końcu)";
            // 
            // CSVSklep_FTPLogin
            // 
            this.CSVSklep_FTPLogin.CustomWidth = 300;
            this.CSVSklep_FTPLogin.DefaultValue = "";
            this.CSVSklep_FTPLogin.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.CSVSklep_FTPLogin.IsRequired = false;
            this.CSVSklep_FTPLogin.Label = "Login FTP";
            this.CSVSklep_FTPLogin.Location = new Point(6, 77);
            this.CSVSklep_FTPLogin.Name = "CSVSklep_FTPLogin";
            this.CSVSklep_FTPLogin.PasswordChar = '\0';
            this.CSVSklep_FTPLogin.Size = new Size(500, 23);
            this.CSVSklep_FTPLogin.TabIndex = 2;
            this.CSVSklep_FTPLogin.TextBox = "";
            this.CSVSklep_FTPLogin.TextLength = 200;
            this.CSVSklep_FTPLogin.ToolTip = "";
            // 
            // CSVSklep_FTPHaslo
            // 
            this.CSVSklep_FTPHaslo.CustomWidth = 300;
            this.CSVSklep_FTPHaslo.DefaultValue = "";
            this.CSVSklep_FTPHaslo.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.CSVSklep_FTPHaslo.IsRequired = false;
            this.CSVSklep_FTPHaslo.Label = "Hasło FTP";
            this.CSVSklep_FTPHaslo.Location = new Point(6, 106);
            this.CSVSklep_FTPHaslo.Name = "CSVSklep_FTPHaslo";
            this.CSVSklep_FTPHaslo.PasswordChar = '*';
            this.CSVSklep_FTPHaslo.Size = new Size(500, 23);
            this.CSVSklep_FTPHaslo.TabIndex = 3;
            this.CSVSklep_FTPHaslo.TextBox = "";
            this.CSVSklep_FTPHaslo.TextLength = 200;
            this.CSVSklep_FTPHaslo.ToolTip = "";
            // 
            // CSVSklep_PelnyAdresSklepuHttp
            // 
            this.CSVSklep_PelnyAdresSklepuHttp.CustomWidth = 300;
            this.CSVSklep_PelnyAdresSklepuHttp.DefaultValue = "";
            this.CSVSklep_PelnyAdresSklepuHttp.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.CSVSklep_PelnyAdresSklepuHttp.IsRequired = false;
            this.CSVSklep_PelnyAdresSklepuHttp.Label = "Adres importu";
            this.CSVSklep_PelnyAdresSklepuHttp.Location = new Point(6, 135);
            this.CSVSklep_PelnyAdresSklepuHttp.Name = "CSVSklep_PelnyAdresSklepuHttp";
            this.CSVSklep_PelnyAdresSklepuHttp.PasswordChar = '\0';
            this.CSVSklep_PelnyAdresSklepuHttp.Size = new Size(500, 23);
            this.CSVSklep_PelnyAdresSklepuHttp.TabIndex = 4;
            this.CSVSklep_PelnyAdresSklepuHttp.TextBox = "";
            this.CSVSklep_PelnyAdresSklepuHttp.TextLength = 200;
            this.CSVSklep_PelnyAdresSklepuHttp.ToolTip = "Adres HTTP wywoływany po wysłaniu pliku; puste - bez wywołania";
            // 
            // CSVSklep_LinkDoPlikuZamowien
            // 
            this.CSVSklep_LinkDoPlikuZamowien.CustomWidth = 300;
            this.CSVSklep_LinkDoPlikuZamowien.DefaultValue = "";
            this.CSVSklep_LinkDoPlikuZamowien.DifficultyLevel = DifficultyLevels.Difficulty.Basic;
            this.CSVSklep_LinkDoPlikuZamowien.IsRequired = false;
            this.CSVSklep_LinkDoPlikuZamowien.Label = "Link do pliku zamówień";
            this.CSVSklep_LinkDoPlikuZamowien.Location = new Point(6, 164);
            this.CSVSklep_LinkDoPlikuZamowien.Name = "CSVSklep_LinkDoPlikuZamowien";
            this.CSVSklep_LinkDoPlikuZamowien.PasswordChar = '\0';
            this.CSVSklep_LinkDoPlikuZamowien.Size = new Size(500, 23);
            this.CSVSklep_LinkDoPlikuZamowien.TabIndex = 5;
            this.CSVSklep_LinkDoPlikuZamowien.TextBox = "";
            this.CSVSklep_LinkDoPlikuZamowien.TextLength = 200;
            this.CSVSklep_LinkDoPlikuZamowien.ToolTip = "Adres pliku zamówień; {0} zastępowany kluczem";
            // 
            // TabKonfiguracja1
            // 
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.groupBox1);
            this.Name = "TabKonfiguracja1";
            this.Size = new Size(530, 199);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
