/*
 * A combo box limited to a drop-down list, whose items pair a Priority value with a localized
 * caption from Resources. Callers fill it once, then read or set the selection through the
 * Priority property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TeachMe.Application.Data;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Controls
{
	public class PriorityComboBox : ComboBox
	{
		/// <summary>
		/// The ComboBox displays each item through ToString, so the user sees the caption while the
		/// Priority value stays hidden for the property below. The caption's getter is private, so
		/// only ToString reads it.
		/// </summary>
		class PriorityItem
		{
			public Priority Priority { get; set; }

			public string Caption
			{
				private get;
				set;
			}

			public override string ToString()
			{
				return Caption;
			}
		}

		public PriorityComboBox()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public void FillPriorities()
		{
			// The default set is the four known priorities in ascending order.
			FillPriorities(Priority.VeryLow, Priority.Low, Priority.Normal, Priority.High);
		}

		public void FillPriorities(params Priority[] priorities)
		{
			// Do not call this function the second time.
			if (Items.Count > 0)
			{
				// Returning here turns any later fill into a no-op, even when it asks for
				// different priorities, so the list never holds duplicate entries.
				return;
			}

			// Fill 'em uppp!
			foreach (var priority in priorities)
			{
				switch (priority)
				{
					case Priority.VeryLow:
						Items.Add(new PriorityItem { Caption = Resources.VeryLowPriority, Priority = Priority.VeryLow });
						break;

					case Priority.Low:
						Items.Add(new PriorityItem { Caption = Resources.LowPriority, Priority = Priority.Low });
						break;

					case Priority.Normal:
						Items.Add(new PriorityItem { Caption = Resources.NormalPriority, Priority = Priority.Normal });
						break;

					case Priority.High:
						Items.Add(new PriorityItem { Caption = Resources.HighPriority, Priority = Priority.High });
						break;

					// Any value outside the four cases throws, and items added earlier in the same
					// call stay in the list.
					default:
						throw new InvalidOperationException();
				}
			}
		}
	
		[Localizable(false)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Priority Priority
		{
			// Throws when nothing is selected, for example after filling but before the first
			// assignment.
			get
			{
				var priorityItem = SelectedItem as PriorityItem;

				if (priorityItem == null)
				{
					throw new InvalidOperationException();
				}
				
				return priorityItem.Priority;
			}
			// Selects the first item with a matching value. If that value was never filled in, the
			// selection stays unchanged. The cast requires every item to be a PriorityItem.
			set
			{
				foreach (var item in Items)
				{
					var priorityItem = (PriorityItem)item;

					if (priorityItem.Priority == value)
					{
						SelectedItem = priorityItem;
						break;
					}
				}
			}
		}

		// Made public for Automatic Settings Binding.
		public object GetValue()
		{
			// Returns the displayed caption, not the Priority value.
			return Text;
		}
	}
}
