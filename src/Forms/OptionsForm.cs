/*
 * Runs the options dialog. It checks out the user settings and import excludes, then fills a tree
 * whose nodes each hold a descriptor for one options page; a page's control is created and loaded
 * only when its node is first selected. Apply and OK write every created page back. Closing checks
 * the settings in when the result is OK and reverts them otherwise, stores the selected node's
 * text for reselection on the next open, and re-registers the hotkeys that the constructor
 * unregistered.
 */
using System;
using System.Windows.Forms;
using TeachMe.Application.Configuration;
using TeachMe.Application.Forms.Options;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Forms
{
	public partial class OptionsForm : PseudoModalForm
	{
		private readonly Root _root;
		/// <summary>
		/// Descriptor of the page now shown, so OnBeforeSelect can hide it before the next page
		/// appears.
		/// </summary>
		private IOptionsControlDescriptor _current;

		public OptionsForm(Root root)
		{
			_root = root;

			// Each checkout here is paired with a CheckIn or Revert in OnFormClosed.
			_root.UserSettings.CheckOut();
			_root.ImportExcludes.CheckOut();

			InitializeComponent();

			WindowProportions.Lock(this, _root.MachineSettings);

			// Hotkeys stay unregistered while the dialog is open and are re-registered only in
			// OnFormClosed.
			_root.HotkeysManager.UnregisterAll();

			// Every node needs a descriptor in its Tag, because OnAfterSelect and RecursiveSave
			// throw when one is missing.
			tvMain.Nodes.Add(Resources.General)
				.Tag = new OptionsControlDescriptor<General>();
			TreeNode entries = tvMain.Nodes.Add(Resources.Entries);
			entries.Tag = new OptionsControlDescriptor<Entries>();
			entries.Nodes.Add(Resources.Priorities)
				.Tag = new OptionsControlDescriptor<Priorities>();
			entries.Nodes.Add(Resources.Appearance)
				.Tag = new OptionsControlDescriptor<Options.Appearance>();
			tvMain.Nodes.Add(Resources.Intervals)
				.Tag = new OptionsControlDescriptor<Intervals>();
			tvMain.Nodes.Add(Resources.Hotkeys)
				.Tag = new OptionsControlDescriptor<Hotkeys>();
			tvMain.Nodes.Add(Resources.Import)
				.Tag = new OptionsControlDescriptor<Import>();

			tvMain.ExpandAll();

			if(!string.IsNullOrEmpty(_root.MachineSettings.LastOptionsNode))
			{
				SelectNodeByName(tvMain.Nodes, _root.MachineSettings.LastOptionsNode);
			}
			// Falls back to the first node when no name was saved or no node text matched it.
			if(tvMain.SelectedNode == null &&
				tvMain.Nodes != null && tvMain.Nodes.Count > 0)
			{
				tvMain.SelectedNode = tvMain.Nodes[0];
			}
		}

		#region " Select Node "
		private void SelectNodeByName(TreeNodeCollection nodes, string name)
		{
			foreach(TreeNode node in nodes)
			{
				// A match found inside a subtree does not stop the outer loop, so a later node
				// with the same text can take over the selection.
				if(string.Compare(node.Text, name, true) == 0)
				{
					tvMain.SelectedNode = node;
					break;
				}
				if(node.Nodes != null && node.Nodes.Count > 0)
				{
					SelectNodeByName(node.Nodes, name);
				}
			}
		}
		#endregion

		#region " Optins Management "
		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			IOptionsControlDescriptor descriptor = e.Node.Tag as IOptionsControlDescriptor;
			if(descriptor == null)
			{
				throw new InvalidOperationException();
			}
			_current = descriptor;

			// The first selection creates the page, docks it in Panel2 and loads it. Later
			// selections only show it again, so its edits survive page switches.
			if(descriptor.Instance == null)
			{
				descriptor.Create();
				if(descriptor.Instance == null)
				{
					throw new InvalidOperationException();
				}
				descriptor.Instance.Root = _root;
				descriptor.Instance.Parent = container.Panel2;
				descriptor.Instance.Dock = DockStyle.Fill;
				descriptor.Instance.LoadOptions();
			}

			descriptor.Instance.Show();
		}

		private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if(_current != null && _current.Instance != null)
			{
				_current.Instance.Hide();
			}
		}

		private void SaveOptions()
		{
			RecursiveSave(tvMain.Nodes);
		}

		private static void RecursiveSave(TreeNodeCollection nodes)
		{
			foreach(TreeNode node in nodes)
			{
				IOptionsControlDescriptor descriptor = node.Tag as IOptionsControlDescriptor;
				if(descriptor == null)
				{
					throw new InvalidOperationException();
				}
				// Pages that were never opened have no instance and are skipped.
				if(descriptor.Instance != null)
				{
					descriptor.Instance.SaveOptions();
				}
				if(node.Nodes != null && node.Nodes.Count > 0)
				{
					RecursiveSave(node.Nodes);
				}
			}
		}

		private void OnApplyClick(object sender, EventArgs e)
		{
			SaveOptions();
			_root.UserSettings.CheckIn(true);
			_root.ImportExcludes.CheckIn(true);
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			// Check-in happens in OnFormClosed, because bOk closes the form with DialogResult.OK.
			SaveOptions();
		}
		#endregion
		private void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			// Cancel or any other close reverts both settings objects.
			if(DialogResult == DialogResult.OK)
			{
				_root.UserSettings.CheckIn();
				_root.ImportExcludes.CheckIn();
			}
			else
			{
				_root.UserSettings.Revert();
				_root.ImportExcludes.Revert();
			}

			if(tvMain.SelectedNode != null)
			{
				using(_root.MachineSettings.Edit())
					_root.MachineSettings.LastOptionsNode = tvMain.SelectedNode.Text;
			}

			_root.HotkeysManager.RegisterAll();
		}
	}
}
