/*
 * Options dialog that shows settings pages in a tree and commits or reverts them as one edit. The
 * constructor checks out user settings and import excludes, unregisters all hotkeys and builds the
 * tree. Each node's Tag holds a descriptor that creates its page only when the node is first
 * selected. Selecting a node hides the previous page and shows the new one, and Apply and OK save
 * every page created so far. On close the checked-out settings are checked in after OK or reverted
 * otherwise, the selected node is remembered, and hotkeys are registered again.
 */
using System;
using System.Windows.Forms;

using TeachMe.Application.Configuration;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Forms.Options
{
	public class OptionsForm : PseudoModalForm
	{
		private readonly Root _root;
		/// <summary>
		/// Descriptor of the page now shown; OnBeforeSelect uses it to hide that page.
		/// </summary>
		private IOptionsControlDescriptor _current;

		public OptionsForm(Root root)
		{
			_root = root;
			// CheckOut pairs with the CheckIn or Revert in OnFormClosed, and pages edit these
			// objects in between.
			_root.UserSettings.CheckOut();
			_root.ImportExcludes.CheckOut();

			InitializeComponent();
			WindowProportions.Lock(this, _root.MachineSettings);

			// Hotkeys stay unregistered while the dialog is open; OnFormClosed calls RegisterAll
			// on every close path.
			_root.HotkeysManager.UnregisterAll();

			// Every node must carry a descriptor in Tag, since OnAfterSelect and RecursiveSave
			// throw on a node without one.
			tvMain.Nodes.Add(Resources.General).Tag = new OptionsControlDescriptor<General>();
			TreeNode entries = tvMain.Nodes.Add(Resources.Entries);
			entries.Tag = new OptionsControlDescriptor<Entries>();
			entries.Nodes.Add(Resources.Priorities).Tag = new OptionsControlDescriptor<Priorities>();
			entries.Nodes.Add(Resources.Appearance).Tag = new OptionsControlDescriptor<Appearance>();
			tvMain.Nodes.Add(Resources.Intervals).Tag = new OptionsControlDescriptor<Intervals>();
			tvMain.Nodes.Add(Resources.Hotkeys).Tag = new OptionsControlDescriptor<Hotkeys>();
			tvMain.Nodes.Add(Resources.Import).Tag = new OptionsControlDescriptor<Import>();

			tvMain.ExpandAll();

			if (!String.IsNullOrEmpty(_root.MachineSettings.LastOptionsNode))
			{
				SelectNodeByName(tvMain.Nodes, _root.MachineSettings.LastOptionsNode);
			}

			// Falls back to the first node when no name was stored or none matched. Setting
			// SelectedNode fires OnAfterSelect, which creates and loads that page.
			if (tvMain.SelectedNode == null && tvMain.Nodes != null && tvMain.Nodes.Count > 0)
			{
				tvMain.SelectedNode = tvMain.Nodes[0];
			}
		}

		private void SelectNodeByName(TreeNodeCollection nodes, string name)
		{
			// Depth-first, case-insensitive match on node text; break stops only the loop over the
			// current level.
			foreach (TreeNode node in nodes)
			{
				if (String.Compare(node.Text, name, true) == 0)
				{
					tvMain.SelectedNode = node;
					break;
				}

				if (node.Nodes != null && node.Nodes.Count > 0)
				{
					SelectNodeByName(node.Nodes, name);
				}
			}			
		}

		private void OnAfterSelect(object sender, TreeViewEventArgs e)
		{
			IOptionsControlDescriptor ocd = e.Node.Tag as IOptionsControlDescriptor;
			if (ocd == null)
			{
				throw new InvalidOperationException();
			}

			_current = ocd;

			// Pages are built lazily. Root and Parent are set before LoadOptions because the pages
			// read Root while loading.
			if (ocd.Instance == null)
			{
				ocd.Create();
				if (ocd.Instance == null)
				{
					throw new InvalidOperationException();
				}
				ocd.Instance.Root = _root;
				ocd.Instance.Parent = container.Panel2;
				ocd.Instance.Dock = DockStyle.Fill;
				ocd.Instance.LoadOptions();
			}

			ocd.Instance.Show();
		}

		private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			if (_current != null && _current.Instance != null)
			{
				_current.Instance.Hide();
			}
		}

		private void SaveOptions()
		{
			RecursiveSave(tvMain.Nodes);
		}

		/// <summary>
		/// Saves only pages that were created; a page never opened was never loaded, so its
		/// settings are left untouched.
		/// </summary>
		private static void RecursiveSave(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				IOptionsControlDescriptor ocd = node.Tag as IOptionsControlDescriptor;
				if (ocd == null)
				{
					throw new InvalidOperationException();
				}

				if (ocd.Instance != null)
				{
					ocd.Instance.SaveOptions();	
				}

				if (node.Nodes != null && node.Nodes.Count > 0)
				{
					RecursiveSave(node.Nodes);
				}
			}
		}

		private void OnApplyClick(object sender, EventArgs e)
		{
			SaveOptions();

			// The dialog stays open after Apply; the same checked-out objects keep being edited
			// and are checked in or reverted in OnFormClosed.
			_root.UserSettings.CheckIn(true);
			_root.ImportExcludes.CheckIn(true);
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			// Checking in happens in OnFormClosed, which sees the DialogResult.OK set by this
			// button.
			SaveOptions();
		}

		private void OnFormClosed(object sender, FormClosedEventArgs e)
		{
			// Any close other than OK, including Cancel or the window's close box, reverts the
			// checked-out edits.
			if (DialogResult == DialogResult.OK)
			{
				_root.UserSettings.CheckIn();
				_root.ImportExcludes.CheckIn();
			}
			else
			{
				_root.UserSettings.Revert();
				_root.ImportExcludes.Revert();
			}

			if (tvMain.SelectedNode != null)
			{
				using (_root.MachineSettings.Edit())
				{
					// Stored as display text, which SelectNodeByName matches the next time the
					// dialog opens.
					_root.MachineSettings.LastOptionsNode = tvMain.SelectedNode.Text;
				}
			}

			_root.HotkeysManager.RegisterAll();
		}

		private class OptionsControlDescriptor<T> : IOptionsControlDescriptor where T : OptionsControl, new()
		{
			private T _instance;

			/// <summary>
			/// Each call replaces the instance; OnAfterSelect calls it only while Instance is null.
			/// </summary>
			public void Create()
			{
				_instance = new T();
			}

			public OptionsControl Instance
			{
				get { return _instance; }
			}
		}

	    private interface IOptionsControlDescriptor
	    {
	        void Create();

	        OptionsControl Instance { get; }
	    }

		#region Designer generated code

		private System.ComponentModel.IContainer components = null;
		private Panel panelDown;
		private Button bCancel;
		private Button bOk;
		private SplitContainer container;
		private TreeView tvMain;
		private Button bApply;
		private Label tcLine;

		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
			this.bOk = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.container = new System.Windows.Forms.SplitContainer();
			this.tvMain = new System.Windows.Forms.TreeView();
			this.tcLine = new System.Windows.Forms.Label();
			this.panelDown = new System.Windows.Forms.Panel();
			this.bApply = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.container)).BeginInit();
			this.container.Panel1.SuspendLayout();
			this.container.Panel2.SuspendLayout();
			this.container.SuspendLayout();
			this.panelDown.SuspendLayout();
			this.SuspendLayout();
			// 
			// bOk
			// 
			resources.ApplyResources(this.bOk, "bOk");
			this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOk.Name = "bOk";
			this.bOk.UseVisualStyleBackColor = true;
			this.bOk.Click += new System.EventHandler(this.OnOkClick);
			// 
			// bCancel
			// 
			resources.ApplyResources(this.bCancel, "bCancel");
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Name = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// container
			// 
			resources.ApplyResources(this.container, "container");
			this.container.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.container.Name = "container";
			// 
			// container.Panel1
			// 
			this.container.Panel1.Controls.Add(this.tvMain);
			// 
			// container.Panel2
			// 
			this.container.Panel2.Controls.Add(this.tcLine);
			// 
			// tvMain
			// 
			resources.ApplyResources(this.tvMain, "tvMain");
			this.tvMain.HideSelection = false;
			this.tvMain.Name = "tvMain";
			this.tvMain.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnBeforeSelect);
			this.tvMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
			// 
			// tcLine
			// 
			this.tcLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.tcLine, "tcLine");
			this.tcLine.Name = "tcLine";
			// 
			// panelDown
			// 
			this.panelDown.BackColor = System.Drawing.SystemColors.Control;
			this.panelDown.Controls.Add(this.bApply);
			this.panelDown.Controls.Add(this.bCancel);
			this.panelDown.Controls.Add(this.bOk);
			resources.ApplyResources(this.panelDown, "panelDown");
			this.panelDown.Name = "panelDown";
			// 
			// bApply
			// 
			resources.ApplyResources(this.bApply, "bApply");
			this.bApply.Name = "bApply";
			this.bApply.UseVisualStyleBackColor = true;
			this.bApply.Click += new System.EventHandler(this.OnApplyClick);
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.bOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.container);
			this.Controls.Add(this.panelDown);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
			this.container.Panel1.ResumeLayout(false);
			this.container.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.container)).EndInit();
			this.container.ResumeLayout(false);
			this.panelDown.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#endregion
	}
}
