/*
 * Provides a drop-down list limited to the three repeat intervals, each shown by its localized
 * caption. Callers fill it with FillIntervals and then read or set the choice through the Interval
 * property. Each list entry is a private IntervalItem that pairs an Interval value with its
 * caption.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Controls
{
    public class IntervalComboBox : ComboBox
    {
        public IntervalComboBox()
        {
            // DropDownList stops free typing, so the selection can only be one of the added items.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void FillIntervals()
        {
            // Items are appended without clearing, so each call adds another set of three.
            Items.Add(new IntervalItem { Caption = Resources.IntervalNever, Interval = Interval.Never });
            Items.Add(new IntervalItem { Caption = Resources.IntervalDaily, Interval = Interval.Daily });
            Items.Add(new IntervalItem { Caption = Resources.IntervalWeekly, Interval = Interval.Weekly });
        }

        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Interval Interval
        {
            get
            {
                var selected = SelectedItem as IntervalItem;
                // Reading the value before FillIntervals has run, or while nothing is selected,
                // throws rather than returning a default.
                if (selected == null)
                    throw new InvalidOperationException();

                return selected.Interval;
            }

            set
            {
                // Setting a value that matches no item leaves the current selection unchanged; if
                // several items match, the last one ends up selected.
                foreach (IntervalItem item in Items)
                {
                    if (item.Interval == value)
                        SelectedItem = item;
                }
            }
        }

        public object GetValue()
        {
            // Returns the displayed caption, not the Interval value.
            return Text;
        }

        private class IntervalItem
        {
            public Interval Interval { get; set; }
            public string Caption { private get; set; }

            public override string ToString()
            {
                // The combo box displays each item through ToString, so this caption is what the
                // user sees.
                return Caption;
            }
        }
    }
}
