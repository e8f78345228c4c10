namespace TeachMe.Application.Forms
{
    partial class DictionariesManagerForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DictionariesManagerForm));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dictionaryContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmiEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.cmiDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cmiPriority = new System.Windows.Forms.ToolStripMenuItem();
            this.dlgAddDictionary = new System.Windows.Forms.OpenFileDialog();
            this.bOk = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.pDicts = new System.Windows.Forms.Panel();
            this.grid = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colEnabled = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.From = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.To = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDirection = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colPriority = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.prioritiesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.colCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dictionariesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panelDown = new System.Windows.Forms.Panel();
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.tsbAddExisting = new System.Windows.Forms.ToolStripButton();
            this.tsbCreateNew = new System.Windows.Forms.ToolStripButton();
            this.tsbGetOnlineDicts = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbEditDict = new System.Windows.Forms.ToolStripButton();
            this.tsbRefreshDict = new System.Windows.Forms.ToolStripButton();
            this.tsbRemoveDict = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbEnabled = new System.Windows.Forms.ToolStripDropDownButton();
            this.miEnable = new System.Windows.Forms.ToolStripMenuItem();
            this.miDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbPriority = new System.Windows.Forms.ToolStripDropDownButton();
            this.dictionaryContextMenu.SuspendLayout();
            this.pDicts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.prioritiesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dictionariesBindingSource)).BeginInit();
            this.panelDown.SuspendLayout();
            this.tsMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // dictionaryContextMenu
            // 
            this.dictionaryContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmiEdit,
            this.cmiRefresh,
            this.cmiRemove,
            this.toolStripSeparator3,
            this.cmiEnable,
            this.cmiDisable,
            this.toolStripSeparator4,
            this.cmiPriority});
            this.dictionaryContextMenu.Name = "dictionaryContextMenu";
            resources.ApplyResources(this.dictionaryContextMenu, "dictionaryContextMenu");
            this.dictionaryContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnDictionaryContextMenuOpening);
            // 
            // cmiEdit
            // 
            this.cmiEdit.Image = global::TeachMe.Application.Properties.Resources.data_edit;
            this.cmiEdit.Name = "cmiEdit";
            resources.ApplyResources(this.cmiEdit, "cmiEdit");
            this.cmiEdit.Click += new System.EventHandler(this.OnContextMenuEditEntries);
            // 
            // cmiRefresh
            // 
            this.cmiRefresh.Image = global::TeachMe.Application.Properties.Resources.data_refresh;
            this.cmiRefresh.Name = "cmiRefresh";
            resources.ApplyResources(this.cmiRefresh, "cmiRefresh");
            this.cmiRefresh.Click += new System.EventHandler(this.OnContextMenuDictsRefreshClick);
            // 
            // cmiRemove
            // 
            this.cmiRemove.Image = global::TeachMe.Application.Properties.Resources.data_delete;
            this.cmiRemove.Name = "cmiRemove";
            resources.ApplyResources(this.cmiRemove, "cmiRemove");
            this.cmiRemove.Click += new System.EventHandler(this.OnContextMenuDictsRemoveClick);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // cmiEnable
            // 
            this.cmiEnable.Name = "cmiEnable";
            resources.ApplyResources(this.cmiEnable, "cmiEnable");
            this.cmiEnable.Click += new System.EventHandler(this.OnEnableSelection);
            // 
            // cmiDisable
            // 
            this.cmiDisable.Name = "cmiDisable";
            resources.ApplyResources(this.cmiDisable, "cmiDisable");
            this.cmiDisable.Click += new System.EventHandler(this.OnDisableSelection);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // cmiPriority
            // 
            this.cmiPriority.Image = global::TeachMe.Application.Properties.Resources.priority;
            this.cmiPriority.Name = "cmiPriority";
            resources.ApplyResources(this.cmiPriority, "cmiPriority");
            // 
            // dlgAddDictionary
            // 
            resources.ApplyResources(this.dlgAddDictionary, "dlgAddDictionary");
            this.dlgAddDictionary.Multiselect = true;
            // 
            // bOk
            // 
            resources.ApplyResources(this.bOk, "bOk");
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Name = "bOk";
            this.bOk.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // pDicts
            // 
            this.pDicts.Controls.Add(this.grid);
            resources.ApplyResources(this.pDicts, "pDicts");
            this.pDicts.Name = "pDicts";
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.AutoGenerateColumns = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.Padding = new System.Windows.Forms.Padding(0, 2, 2, 2);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colDescription,
            this.colEnabled,
            this.From,
            this.To,
            this.colDirection,
            this.colPriority,
            this.colCount});
            this.grid.ContextMenuStrip = this.dictionaryContextMenu;
            this.grid.DataSource = this.dictionariesBindingSource;
            resources.ApplyResources(this.grid, "grid");
            this.grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellDoubleClick);
            // 
            // colName
            // 
            this.colName.DataPropertyName = "Name";
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colDescription
            // 
            this.colDescription.DataPropertyName = "Description";
            resources.ApplyResources(this.colDescription, "colDescription");
            this.colDescription.Name = "colDescription";
            this.colDescription.ReadOnly = true;
            // 
            // colEnabled
            // 
            this.colEnabled.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colEnabled.DataPropertyName = "Enabled";
            resources.ApplyResources(this.colEnabled, "colEnabled");
            this.colEnabled.Name = "colEnabled";
            // 
            // From
            // 
            this.From.DataPropertyName = "From";
            resources.ApplyResources(this.From, "From");
            this.From.Name = "From";
            this.From.ReadOnly = true;
            // 
            // To
            // 
            this.To.DataPropertyName = "To";
            resources.ApplyResources(this.To, "To");
            this.To.Name = "To";
            this.To.ReadOnly = true;
            // 
            // colDirection
            // 
            this.colDirection.DataPropertyName = "GridDirection";
            this.colDirection.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colDirection.DisplayStyleForCurrentCellOnly = true;
            resources.ApplyResources(this.colDirection, "colDirection");
            this.colDirection.Name = "colDirection";
            this.colDirection.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colDirection.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // colPriority
            // 
            this.colPriority.DataPropertyName = "GridPriority";
            this.colPriority.DataSource = this.prioritiesBindingSource;
            this.colPriority.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colPriority.DisplayStyleForCurrentCellOnly = true;
            resources.ApplyResources(this.colPriority, "colPriority");
            this.colPriority.Name = "colPriority";
            this.colPriority.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colPriority.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // prioritiesBindingSource
            // 
            this.prioritiesBindingSource.DataSource = typeof(TeachMe.Application.ComboItems.PriorityComboBoxItem);
            // 
            // colCount
            // 
            this.colCount.DataPropertyName = "Count";
            resources.ApplyResources(this.colCount, "colCount");
            this.colCount.Name = "colCount";
            this.colCount.ReadOnly = true;
            // 
            // dictionariesBindingSource
            // 
            this.dictionariesBindingSource.DataSource = typeof(EditedDictionaryDescriptor);
            // 
            // panelDown
            // 
            this.panelDown.Controls.Add(this.bCancel);
            this.panelDown.Controls.Add(this.bOk);
            resources.ApplyResources(this.panelDown, "panelDown");
            this.panelDown.Name = "panelDown";
            // 
            // tsMain
            // 
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbAddExisting,
            this.tsbCreateNew,
            this.tsbGetOnlineDicts,
            this.toolStripSeparator2,
            this.tsbEditDict,
            this.tsbRefreshDict,
            this.tsbRemoveDict,
            this.toolStripSeparator1,
            this.tsbEnabled,
            this.tsbPriority});
            resources.ApplyResources(this.tsMain, "tsMain");
            this.tsMain.Name = "tsMain";
            // 
            // tsbAddExisting
            // 
            this.tsbAddExisting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddExisting.Image = global::TeachMe.Application.Properties.Resources.data_add;
            resources.ApplyResources(this.tsbAddExisting, "tsbAddExisting");
            this.tsbAddExisting.Name = "tsbAddExisting";
            this.tsbAddExisting.Click += new System.EventHandler(this.OnAddDictButtonClick);
            // 
            // tsbCreateNew
            // 
            this.tsbCreateNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCreateNew.Image = global::TeachMe.Application.Properties.Resources.data_new;
            resources.ApplyResources(this.tsbCreateNew, "tsbCreateNew");
            this.tsbCreateNew.Name = "tsbCreateNew";
            this.tsbCreateNew.Click += new System.EventHandler(this.OnCreateDictButtonClick);
            // 
            // tsbGetOnlineDicts
            // 
            this.tsbGetOnlineDicts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGetOnlineDicts.Image = global::TeachMe.Application.Properties.Resources.download;
            resources.ApplyResources(this.tsbGetOnlineDicts, "tsbGetOnlineDicts");
            this.tsbGetOnlineDicts.Name = "tsbGetOnlineDicts";
            this.tsbGetOnlineDicts.Click += new System.EventHandler(this.OnAddOnlineDictsButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsbEditDict
            // 
            this.tsbEditDict.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEditDict.Image = global::TeachMe.Application.Properties.Resources.data_edit;
            resources.ApplyResources(this.tsbEditDict, "tsbEditDict");
            this.tsbEditDict.Name = "tsbEditDict";
            this.tsbEditDict.Click += new System.EventHandler(this.OnEditSelectedDict);
            // 
            // tsbRefreshDict
            // 
            this.tsbRefreshDict.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRefreshDict.Image = global::TeachMe.Application.Properties.Resources.data_refresh;
            resources.ApplyResources(this.tsbRefreshDict, "tsbRefreshDict");
            this.tsbRefreshDict.Name = "tsbRefreshDict";
            this.tsbRefreshDict.Click += new System.EventHandler(this.OnRefreshDictsButtonClick);
            // 
            // tsbRemoveDict
            // 
            this.tsbRemoveDict.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRemoveDict.Image = global::TeachMe.Application.Properties.Resources.data_delete;
            resources.ApplyResources(this.tsbRemoveDict, "tsbRemoveDict");
            this.tsbRemoveDict.Name = "tsbRemoveDict";
            this.tsbRemoveDict.Click += new System.EventHandler(this.OnRemoveDictsButtonClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsbEnabled
            // 
            this.tsbEnabled.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbEnabled.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miEnable,
            this.miDisable});
            this.tsbEnabled.Image = global::TeachMe.Application.Properties.Resources.check_uncheck;
            resources.ApplyResources(this.tsbEnabled, "tsbEnabled");
            this.tsbEnabled.Name = "tsbEnabled";
            this.tsbEnabled.DropDownOpening += new System.EventHandler(this.OnEnabledDisabledMenuOpening);
            // 
            // miEnable
            // 
            this.miEnable.Name = "miEnable";
            resources.ApplyResources(this.miEnable, "miEnable");
            this.miEnable.Click += new System.EventHandler(this.OnEnableSelection);
            // 
            // miDisable
            // 
            this.miDisable.Name = "miDisable";
            resources.ApplyResources(this.miDisable, "miDisable");
            this.miDisable.Click += new System.EventHandler(this.OnDisableSelection);
            // 
            // tsbPriority
            // 
            this.tsbPriority.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPriority.Image = global::TeachMe.Application.Properties.Resources.priority;
            resources.ApplyResources(this.tsbPriority, "tsbPriority");
            this.tsbPriority.Name = "tsbPriority";
            // 
            // DictionariesManagerForm
            // 
            this.AcceptButton = this.bOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.pDicts);
            this.Controls.Add(this.panelDown);
            this.Controls.Add(this.tsMain);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DictionariesManagerForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.dictionaryContextMenu.ResumeLayout(false);
            this.pDicts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.prioritiesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dictionariesBindingSource)).EndInit();
            this.panelDown.ResumeLayout(false);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton tsbAddExisting;
        private System.Windows.Forms.ToolStripButton tsbCreateNew;
        private System.Windows.Forms.ToolStripButton tsbGetOnlineDicts;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbEditDict;
        private System.Windows.Forms.ToolStripButton tsbRefreshDict;
        private System.Windows.Forms.ToolStripButton tsbRemoveDict;
        private System.Windows.Forms.Panel panelDown;
        private System.Windows.Forms.Button bCancel;
        private System.Windows.Forms.Button bOk;
        private System.Windows.Forms.OpenFileDialog dlgAddDictionary;
        private System.Windows.Forms.ContextMenuStrip dictionaryContextMenu;
        private System.Windows.Forms.ToolStripMenuItem cmiEdit;
        private System.Windows.Forms.ToolStripMenuItem cmiRefresh;
        private System.Windows.Forms.ToolStripMenuItem cmiRemove;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripDropDownButton tsbEnabled;
        private System.Windows.Forms.ToolStripMenuItem miEnable;
        private System.Windows.Forms.ToolStripMenuItem miDisable;
        private System.Windows.Forms.ToolStripDropDownButton tsbPriority;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cmiEnable;
        private System.Windows.Forms.ToolStripMenuItem cmiDisable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem cmiPriority;
        private System.Windows.Forms.Panel pDicts;
        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.BindingSource dictionariesBindingSource;
        private System.Windows.Forms.BindingSource prioritiesBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDescription;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn From;
        private System.Windows.Forms.DataGridViewTextBoxColumn To;
        private System.Windows.Forms.DataGridViewComboBoxColumn colDirection;
        private System.Windows.Forms.DataGridViewComboBoxColumn colPriority;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCount;
    }
}
