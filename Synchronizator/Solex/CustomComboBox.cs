using System;
using System.Linq;
using System.Windows.Forms;

namespace Solex
{
    /// <summary>
    /// A captioned choice of WpisUstawienia. SelectedItem is the stored value: the chosen entry's
    /// key, or its value where GetValueInseadOfKey is set. A value set before the entries are
    /// added is chosen once its entry comes.
    /// </summary>
    public class CustomComboBox : KontrolkaUstawienia
    {
        private string oczekujacy = "";

        public CustomComboBox() : base(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList })
        {
            Lista.SelectedIndexChanged += (s, e) => { if (SelectedItemChanged != null) SelectedItemChanged(this, e); };
        }

        private ComboBox Lista { get { return (ComboBox)edytor; } }

        public event EventHandler SelectedItemChanged;
        public bool GetValueInseadOfKey { get; set; }
        public bool BlockVisibility { get; set; }

        public void AddItem(WpisUstawienia wpis)
        {
            Lista.Items.Add(wpis);
            if (Lista.SelectedIndex < 0 && oczekujacy != "" && Zapisywane(wpis) == oczekujacy)
                Lista.SelectedItem = wpis;
        }

        public void Clear()
        {
            oczekujacy = SelectedItem;
            Lista.Items.Clear();
        }

        public int Count()
        {
            return Lista.Items.Count;
        }

        public int SelectedIndex { get { return Lista.SelectedIndex; } set { Lista.SelectedIndex = value; } }

        public string SelectedItem
        {
            get { return Lista.SelectedItem == null ? oczekujacy : Zapisywane((WpisUstawienia)Lista.SelectedItem); }
            set
            {
                oczekujacy = value ?? "";
                Lista.SelectedItem = Lista.Items.Cast<WpisUstawienia>().FirstOrDefault(w => Zapisywane(w) == oczekujacy);
            }
        }

        private string Zapisywane(WpisUstawienia wpis)
        {
            return GetValueInseadOfKey ? wpis.Wartosc : wpis.Klucz;
        }

        /// <summary>Whether an entry has the given key.</summary>
        public bool Contains(string klucz)
        {
            return Lista.Items.Cast<WpisUstawienia>().Any(w => w.Klucz == klucz);
        }
    }
}
