/*
 * Pairs a value with a display caption so a ComboBox shows the caption through ToString, while the
 * static helpers select items and read them back by their underlying value.
 */
using System;
using System.Windows.Forms;

namespace TeachMe.Application
{
    public class ComboBoxItem<T>
    {
        public ComboBoxItem(T item, string caption)
        {
            Item = item;
            Caption = caption;
        }

        public T Item { get; private set; }
        protected string Caption { get; private set; }

        public override string ToString()
        {
            return Caption;
        }

        public static void Select(ComboBox combo, T value)
        {
            foreach (ComboBoxItem<T> cbItem in combo.Items)
            {
                // Items are matched by Equals on the stored value, and the first match found is
                // selected.
                if (cbItem.Item.Equals(value))
                {
                    combo.SelectedItem = cbItem;
                    return;
                }
            }

            // Reached only when no item holds the requested value; the selection is left
            // unchanged.
            throw new InvalidOperationException();
        }

        public static T GetSelection(ComboBox combo)
        {
            ComboBoxItem<T> item = (ComboBoxItem<T>)combo.SelectedItem;
            return item.Item;
        }
    }
}
