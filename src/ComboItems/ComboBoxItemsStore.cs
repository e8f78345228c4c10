/*
 * Builds the shared lists of priority and text-direction items that combo boxes can bind to, once
 * per application domain in the static constructor; list order follows the Add calls.
 */
using System.Collections.Generic;
using TeachMe.Application.Data;

namespace TeachMe.Application.ComboItems {
	public static class ComboBoxItemsStore
	{
		#region Properties

		public static List<PriorityComboBoxItem> Priorities { get; private set; } // Priorities

		public static List<DirectionComboBoxItem> Directions { get; private set; } // Directions

		#endregion

		#region Constructors

		/// <summary>
		/// Runs before the first access to either property, so both lists are already filled when
		/// anyone reads them.
		/// </summary>
		static ComboBoxItemsStore()
		{
			Priorities = new List<PriorityComboBoxItem>();
			Priorities.Add(new PriorityComboBoxItem(Priority.VeryLow));
			Priorities.Add(new PriorityComboBoxItem(Priority.Low));
			Priorities.Add(new PriorityComboBoxItem(Priority.Normal));
			Priorities.Add(new PriorityComboBoxItem(Priority.High));

			Directions = new List<DirectionComboBoxItem>();
			Directions.Add(new DirectionComboBoxItem(EntryTextDirection.FromTo));
			Directions.Add(new DirectionComboBoxItem(EntryTextDirection.ToFrom));
			Directions.Add(new DirectionComboBoxItem(EntryTextDirection.Both));
		} // ComboBoxItemsStore
		
		#endregion

	} // ComboBoxItemsStore

} // TeachMe
