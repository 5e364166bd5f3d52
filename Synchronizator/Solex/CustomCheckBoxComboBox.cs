/*
 * Shows WpisUstawienia entries as a checked list whose value is a Separator-joined string. A value
 * set before the entries exist is kept pending, and each entry is checked as it is added. Clear
 * saves the current value as pending, so refilling the list restores the checks.
 */
using System.Linq;
using System.Windows.Forms;

namespace Solex
{
    /// <summary>
    /// A captioned choice of several WpisUstawienia. SelectedItems is the stored value: the
    /// chosen entries' keys (or values, where GetValueInseadOfKey is set) joined by Separator.
    /// </summary>
    public class CustomCheckBoxComboBox : KontrolkaUstawienia
    {
        /// <summary>
        /// The stored strings waiting to be matched. While the list is empty, these are the value.
        /// </summary>
        private string[] oczekujace = new string[0];

        public CustomCheckBoxComboBox() : base(new CheckedListBox { CheckOnClick = true, Height = 60 })
        {
            Height = 60;
        }

        private CheckedListBox Lista { get { return (CheckedListBox)edytor; } }

        public bool GetValueInseadOfKey { get; set; }
        public bool BlockVisibility { get; set; }
        public char Separator { get; set; } = ';';

        public void AddItem(WpisUstawienia wpis)
        {
            // An entry arrives checked when its stored string is among the pending ones.
            Lista.Items.Add(wpis, oczekujace.Contains(Zapisywane(wpis)));
        }

        public void Clear()
        {
            // The current value is saved before the list empties, so the entries added next regain
            // their checks.
            oczekujace = SelectedItems.Split(Separator);
            Lista.Items.Clear();
        }

        public int Count()
        {
            return Lista.Items.Count;
        }

        public string SelectedItems
        {
            get
            {
                // With no entries yet, the pending value is returned, so saving a tab before its
                // list is filled keeps the stored setting.
                if (Lista.Items.Count == 0) return string.Join(Separator.ToString(), oczekujace);
                return string.Join(Separator.ToString(), Lista.CheckedItems.Cast<WpisUstawienia>().Select(Zapisywane));
            }
            set
            {
                // "A;B;" gives ["A", "B"], and null gives no entries. Every present entry is then
                // re-checked against this.
                oczekujace = (value ?? "").Split(new[] { Separator }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < Lista.Items.Count; i++)
                    Lista.SetItemChecked(i, oczekujace.Contains(Zapisywane((WpisUstawienia)Lista.Items[i])));
            }
        }

        private string Zapisywane(WpisUstawienia wpis)
        {
            return GetValueInseadOfKey ? wpis.Wartosc : wpis.Klucz;
        }
    }
}
