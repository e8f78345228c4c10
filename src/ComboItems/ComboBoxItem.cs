/*
 * Wraps a value of type T with a display caption, so WinForms combo boxes show the caption, and
 * finds or reads the wrapped value in a combo whose items are all of this type.
 */
using System.Windows.Forms;

namespace TeachMe.Application.ComboItems {
	public class ComboBoxItem<T>
	{

		#region Properties 

		public T Item
		{
			get;
			set;
		} // Item

		public string Caption { get; set; }

		#endregion

		#region ToString 

		public override string ToString() {
			return Caption;
		} // ToString

		#endregion

		#region Methods

		/// <summary>
		/// Compares with Equals and selects the first match; with no match it throws
		/// InvalidOperationException and leaves the selection unchanged.
		/// </summary>
		public static void Select(ComboBox combo, T value)
		{
			foreach (ComboBoxItem<T> item in combo.Items)
			{
				if (item.Item.Equals(value))
				{
					combo.SelectedItem = item;
					return;
				} // if
			} // foreach
			throw new System.InvalidOperationException();
		} // Select

		public static T GetSelection(ComboBox combo)
		{
			return ((ComboBoxItem<T>)combo.SelectedItem).Item;
		} // GetSelection

		#endregion

		#region Methods

		public static T GetSelection(ToolStripComboBox combo) {
			return ((ComboBoxItem<T>)combo.SelectedItem).Item;
		} // GetSelection

		#endregion

		public ComboBoxItem(T item, string caption)
		{
			Item = item;
			Caption = caption;
		} // ComboBoxItem

		/// <summary>
		/// Caption stays null here, so ToString returns null for such an item.
		/// </summary>
		public ComboBoxItem(T item)
		{
			Item = item;
		} // ComboBoxItem

	} // ComboBoxItem

} // TeachMe
