using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Solex
{
    /// <summary>A captioned text setting.</summary>
    public class CustomTextBox : KontrolkaUstawienia
    {
        public CustomTextBox() : base(new TextBox()) { }

        private TextBox Pole { get { return (TextBox)edytor; } }

        /// <summary>The text the setting holds.</summary>
        public string TextBox { get { return Pole.Text; } set { Pole.Text = value; } }
        public char PasswordChar { get { return Pole.PasswordChar; } set { Pole.PasswordChar = value; } }
        public int TextLength { get { return Pole.MaxLength; } set { Pole.MaxLength = value; } }
        public bool IsDecimal { get; set; }
        public bool IsPath { get; set; }
        public bool ZalezneOdInnejKontrolki { get; set; }

        /// <summary>
        /// Marks the field red and returns false when a required value is empty or a decimal one
        /// does not parse.
        /// </summary>
        public new bool Validate()
        {
            decimal liczba;
            bool poprawne = !(IsRequired && string.IsNullOrEmpty(TextBox))
                && !(IsDecimal && !string.IsNullOrEmpty(TextBox) && !decimal.TryParse(TextBox, NumberStyles.Number, CultureInfo.CurrentCulture, out liczba));
            Pole.BackColor = poprawne ? SystemColors.Window : Color.MistyRose;
            return poprawne;
        }
    }
}
