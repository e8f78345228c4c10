using TeachMe.Application.Forms.Options;

namespace TeachMe.Application.Forms
{
	partial class OptionsForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
			this.container = new System.Windows.Forms.SplitContainer();
			this.tvMain = new System.Windows.Forms.TreeView();
			this.tcLine = new System.Windows.Forms.Label();
			this.panelDown = new System.Windows.Forms.Panel();
			this.bApply = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOk = new System.Windows.Forms.Button();
			this.container.Panel1.SuspendLayout();
			this.container.Panel2.SuspendLayout();
			this.container.SuspendLayout();
			this.panelDown.SuspendLayout();
			this.SuspendLayout();
			// 
			// container
			// 
			this.container.AccessibleDescription = null;
			this.container.AccessibleName = null;
			resources.ApplyResources(this.container, "container");
			this.container.BackgroundImage = null;
			this.container.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.container.Font = null;
			this.container.Name = "container";
			// 
			// container.Panel1
			// 
			this.container.Panel1.AccessibleDescription = null;
			this.container.Panel1.AccessibleName = null;
			resources.ApplyResources(this.container.Panel1, "container.Panel1");
			this.container.Panel1.BackgroundImage = null;
			this.container.Panel1.Controls.Add(this.tvMain);
			this.container.Panel1.Font = null;
			// 
			// container.Panel2
			// 
			this.container.Panel2.AccessibleDescription = null;
			this.container.Panel2.AccessibleName = null;
			resources.ApplyResources(this.container.Panel2, "container.Panel2");
			this.container.Panel2.BackgroundImage = null;
			this.container.Panel2.Controls.Add(this.tcLine);
			this.container.Panel2.Font = null;
			// 
			// tvMain
			// 
			this.tvMain.AccessibleDescription = null;
			this.tvMain.AccessibleName = null;
			resources.ApplyResources(this.tvMain, "tvMain");
			this.tvMain.BackgroundImage = null;
			this.tvMain.Font = null;
			this.tvMain.HideSelection = false;
			this.tvMain.Name = "tvMain";
			this.tvMain.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
			this.tvMain.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnBeforeSelect);
			// 
			// tcLine
			// 
			this.tcLine.AccessibleDescription = null;
			this.tcLine.AccessibleName = null;
			resources.ApplyResources(this.tcLine, "tcLine");
			this.tcLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.tcLine.Font = null;
			this.tcLine.Name = "tcLine";
			// 
			// panelDown
			// 
			this.panelDown.AccessibleDescription = null;
			this.panelDown.AccessibleName = null;
			resources.ApplyResources(this.panelDown, "panelDown");
			this.panelDown.BackColor = System.Drawing.SystemColors.Control;
			this.panelDown.BackgroundImage = null;
			this.panelDown.Controls.Add(this.bApply);
			this.panelDown.Controls.Add(this.bCancel);
			this.panelDown.Controls.Add(this.bOk);
			this.panelDown.Font = null;
			this.panelDown.Name = "panelDown";
			// 
			// bApply
			// 
			this.bApply.AccessibleDescription = null;
			this.bApply.AccessibleName = null;
			resources.ApplyResources(this.bApply, "bApply");
			this.bApply.BackgroundImage = null;
			this.bApply.Font = null;
			this.bApply.Name = "bApply";
			this.bApply.UseVisualStyleBackColor = true;
			this.bApply.Click += new System.EventHandler(this.OnApplyClick);
			// 
			// bCancel
			// 
			this.bCancel.AccessibleDescription = null;
			this.bCancel.AccessibleName = null;
			resources.ApplyResources(this.bCancel, "bCancel");
			this.bCancel.BackgroundImage = null;
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Font = null;
			this.bCancel.Name = "bCancel";
			this.bCancel.UseVisualStyleBackColor = true;
			// 
			// bOk
			// 
			this.bOk.AccessibleDescription = null;
			this.bOk.AccessibleName = null;
			resources.ApplyResources(this.bOk, "bOk");
			this.bOk.BackgroundImage = null;
			this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOk.Font = null;
			this.bOk.Name = "bOk";
			this.bOk.UseVisualStyleBackColor = true;
			this.bOk.Click += new System.EventHandler(this.OnOkClick);
			// 
			// OptionsForm
			// 
			this.AcceptButton = this.bOk;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.bCancel;
			this.Controls.Add(this.container);
			this.Controls.Add(this.panelDown);
			this.Font = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
			this.container.Panel1.ResumeLayout(false);
			this.container.Panel2.ResumeLayout(false);
			this.container.ResumeLayout(false);
			this.panelDown.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Panel panelDown;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOk;
		private System.Windows.Forms.SplitContainer container;
		private System.Windows.Forms.TreeView tvMain;
		private System.Windows.Forms.Button bApply;
		private System.Windows.Forms.Label tcLine;

		private interface IOptionsControlDescriptor
		{
			void Create();
			OptionsControl Instance { get; }
		}

		private class OptionsControlDescriptor<T> : IOptionsControlDescriptor 
			where T: OptionsControl, new()
		{
			T _instance;
			public void Create()
			{
				_instance = new T();
			}

			public OptionsControl Instance
			{
				get { return _instance; }
			}
		}
	}
}
