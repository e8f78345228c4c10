/*
 * Fills a drop-down-only combo with translation directions between two language codes. Each
 * language shows its localized name when the Languages singleton knows the code, and the raw code
 * otherwise. The EntryTextDirection property reads and sets the selected item's direction, and a
 * pair of matching codes gets a single, disabled choice.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Controls
{
    public class DirectionComboBox : ComboBox, IControlValueProvider
    {
        private bool _oneWay;

        public DirectionComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void FillDirections(string from, string to)
        {
            Items.Clear();

            // Codes compare case-insensitively, so "EN" and "en" count as the same language and
            // the pair is treated as one-way.
            _oneWay = string.Compare(from, to, true) == 0;

            string fromLoc = Singleton<Languages>.Instance.GetByCode(from)!=null ? Singleton<Languages>.Instance.GetByCode(from).Localized :  from;
            string toLoc = Singleton<Languages>.Instance.GetByCode(to)!=null ? Singleton<Languages>.Instance.GetByCode(to).Localized: to;

            // Items are added in FromTo, ToFrom, Both order; for from "en" and to "de", the ToFrom
            // caption formats OneDirection with the de name first, then the en name.
            if (!_oneWay)
            {

                this.Items.Add(new DirectionItem
                                   {
                                       EntryTextDirection = EntryTextDirection.FromTo,
                                       Caption = string.Format(Resources.OneDirection, fromLoc, toLoc)
                                   });

                
                this.Items.Add(new DirectionItem
                                   {
                                       EntryTextDirection = EntryTextDirection.ToFrom,
                                       Caption = string.Format(Resources.OneDirection, toLoc,fromLoc)
                                   });

                this.Items.Add(new DirectionItem
                                   {
                                       EntryTextDirection = EntryTextDirection.Both,
                                       Caption = string.Format(Resources.BothDirections , fromLoc, toLoc)
                                   });
            }
            else
            {
                this.Items.Add(new DirectionItem
                                   {
                                       EntryTextDirection = EntryTextDirection.FromTo,
                                       Caption = string.Format(Resources.OneDirection, fromLoc,toLoc)
                                   });

            }

            // FillDirections never sets SelectedItem, and Items.Clear empties the selection. The
            // caller must therefore set EntryTextDirection afterwards, or the getter throws.
            this.Enabled = !_oneWay;
        }

        [Browsable(false)]
        public EntryTextDirection EntryTextDirection
        {
            get
            {
                DirectionItem item = this.SelectedItem as DirectionItem;
                if (item == null)
                {
                    throw new System.InvalidOperationException();
                }
                return item.EntryTextDirection;
            }

            set
            {
                // Every item is scanned and any match is selected. A value not in the list, such
                // as Both on a one-way pair, leaves the selection as it was without error.
                foreach (DirectionItem item in Items)
                {
                    if (item.EntryTextDirection == value)
                    {
                        this.SelectedItem = item;

                    }
                }

            }
        }

        
        public bool OneWay
        {
            get { return _oneWay; }
        }

        #region IControlValueProvider Members


        /// <summary>
        /// Return the value currently held in the control
        /// </summary>
        /// <returns>An object</returns>
        public object GetValue()
        {
            // Returns the displayed caption text, not the EntryTextDirection.
            return this.Text;
        }

        #endregion

        /// <summary>
        /// Caption's getter is private, so outside code can only set it; ToString exposes it as the
        /// text the combo displays.
        /// </summary>
        private class DirectionItem
        {
            public EntryTextDirection EntryTextDirection { get; set; }

            public string Caption
            {
                private get; set;
            }
            public override string ToString()
            {
                return Caption;
            }
        }
    }
}
