/*
 * Provides a combo box of languages drawn from the shared Languages singleton that also accepts
 * free text. Code reads or sets either a known language item or raw text. A Modified flag records
 * any text or selection change until the caller resets it.
 */
using System.Windows.Forms;

namespace TeachMe.Application.Controls
{
    public class LanguagesComboBox : ComboBox
    {
        public void Fill()
        {
            // Clearing first keeps repeated calls from duplicating the list.
            Items.Clear();
            foreach (var item in Singleton<Languages>.Instance.Items)
                Items.Add(item);
        }

        public string Code
        {
            // With no selected item, whatever the user typed is returned as the code.
            get { return (SelectedItem != null) ? ((Languages.Item)SelectedItem).Code : Text; }
            set
            {
                var item = Singleton<Languages>.Instance.GetByCode(value);
                // A code that the shared list doesn't know is kept as plain text rather than
                // rejected.
                if (item != null)
                    SelectedItem = item;
                else
                    Text = value;
            }
        }

        private bool _modified;

        protected override void OnTextChanged(System.EventArgs e)
        {
            // Changes made in code, such as through the Code setter, also set the flag, so callers
            // reset Modified after loading values.
            _modified = true;
            base.OnTextChanged(e);
        }

        protected override void OnSelectedItemChanged(System.EventArgs e)
        {
            _modified = true;
            base.OnSelectedItemChanged(e);
        }

        public bool Modified
        {
            get { return _modified; }
            set { _modified = value; }
        }
    }
}
