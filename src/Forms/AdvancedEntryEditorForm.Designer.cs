using TeachMe.Application.Controls;

namespace TeachMe.Application.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Aga.Controls.Tree;
    using Aga.Controls.Tree.NodeControls;
    using TeachMe.Application.Properties;

    partial class AdvancedEntryEditorForm
    {
        private IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvancedEntryEditorForm));
            this.nodeCheckBox = new NodeCheckBox();
            this.nodeTextBox = new NodeTextBox();
            this.bOk = new Button();
            this.bCancel = new Button();
            this.label7 = new Label();
            this.label6 = new Label();
            this.cbTranslateAutomatically = new CheckBox();
            this.tsMain = new ToolStrip();
            this.tsbFirst = new ToolStripButton();
            this.tsbPrevious = new ToolStripButton();
            this.tsbNext = new ToolStripButton();
            this.tsbLast = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.tsbNew = new ToolStripButton();
            this.tstProgress = new ToolStripLabel();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.tsbDisplaySymbols = new ToolStripButton();
            this.cbDictionary = new ComboBox();
            this.label5 = new Label();
            this.tbTo = new TextBox();
            this.panel1 = new Panel();
            this.tvTranslations = new TreeViewAdv();
            this.tsTranslations = new ToolStrip();
            this.toolStripLabel1 = new ToolStripLabel();
            this.tcbTranslators = new ToolStripComboBox();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.tsbSelectAll = new ToolStripButton();
            this.tsbDeselectAll = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tsbTranslate = new ToolStripButton();
            this.label4 = new Label();
            this.tbExample = new TextBox();
            this.label3 = new Label();
            this.txTo = new Label();
            this.tbFrom = new TextBox();
            this.txFrom = new Label();
            this.errFromExists = new ErrorProvider(this.components);
            this.cbPriority = new TeachMe.Application.Controls.PriorityComboBox();
            this.tsMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tsTranslations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errFromExists)).BeginInit();
            this.SuspendLayout();
            // 
            // nodeCheckBox
            // 
            this.nodeCheckBox.DataPropertyName = "CheckState";
            this.nodeCheckBox.EditEnabled = true;
            this.nodeCheckBox.LeftMargin = 0;
            this.nodeCheckBox.ParentColumn = null;
            this.nodeCheckBox.ThreeState = true;
            // 
            // nodeTextBox
            // 
            this.nodeTextBox.DataPropertyName = "Text";
            this.nodeTextBox.IncrementalSearchEnabled = true;
            this.nodeTextBox.LeftMargin = 3;
            this.nodeTextBox.ParentColumn = null;
            // 
            // bOk
            // 
            resources.ApplyResources(this.bOk, "bOk");
            this.bOk.DialogResult = DialogResult.OK;
            this.bOk.Name = "bOk";
            this.bOk.UseVisualStyleBackColor = true;
            // 
            // bCancel
            // 
            resources.ApplyResources(this.bCancel, "bCancel");
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Name = "bCancel";
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.BorderStyle = BorderStyle.Fixed3D;
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // cbTranslateAutomatically
            // 
            resources.ApplyResources(this.cbTranslateAutomatically, "cbTranslateAutomatically");
            this.cbTranslateAutomatically.Name = "cbTranslateAutomatically";
            this.cbTranslateAutomatically.UseVisualStyleBackColor = true;
            // 
            // tsMain
            // 
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.Items.AddRange(new ToolStripItem[] {
            this.tsbFirst,
            this.tsbPrevious,
            this.tsbNext,
            this.tsbLast,
            this.toolStripSeparator2,
            this.tsbNew,
            this.tstProgress,
            this.toolStripSeparator4,
            this.tsbDisplaySymbols});
            resources.ApplyResources(this.tsMain, "tsMain");
            this.tsMain.Name = "tsMain";
            // 
            // tsbFirst
            // 
            this.tsbFirst.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbFirst.Image = Resources.navigate_beginning;
            resources.ApplyResources(this.tsbFirst, "tsbFirst");
            this.tsbFirst.Name = "tsbFirst";
            this.tsbFirst.Click += new System.EventHandler(this.OnFirstClick);
            // 
            // tsbPrevious
            // 
            this.tsbPrevious.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbPrevious.Image = Resources.navigate_left;
            resources.ApplyResources(this.tsbPrevious, "tsbPrevious");
            this.tsbPrevious.Name = "tsbPrevious";
            this.tsbPrevious.Click += new System.EventHandler(this.OnPreviousClick);
            // 
            // tsbNext
            // 
            this.tsbNext.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbNext.Image = Resources.navigate_right;
            resources.ApplyResources(this.tsbNext, "tsbNext");
            this.tsbNext.Name = "tsbNext";
            this.tsbNext.Click += new System.EventHandler(this.OnNextClick);
            // 
            // tsbLast
            // 
            this.tsbLast.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbLast.Image = Resources.navigate_end;
            resources.ApplyResources(this.tsbLast, "tsbLast");
            this.tsbLast.Name = "tsbLast";
            this.tsbLast.Click += new System.EventHandler(this.OnLastClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // tsbNew
            // 
            this.tsbNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbNew.Image = Resources.note_new;
            resources.ApplyResources(this.tsbNew, "tsbNew");
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.Click += new System.EventHandler(this.OnNewClick);
            // 
            // tstProgress
            // 
            this.tstProgress.Alignment = ToolStripItemAlignment.Right;
            this.tstProgress.Name = "tstProgress";
            resources.ApplyResources(this.tstProgress, "tstProgress");
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tsbDisplaySymbols
            // 
            this.tsbDisplaySymbols.CheckOnClick = true;
            this.tsbDisplaySymbols.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbDisplaySymbols.Image = Resources.alpha;
            resources.ApplyResources(this.tsbDisplaySymbols, "tsbDisplaySymbols");
            this.tsbDisplaySymbols.Name = "tsbDisplaySymbols";
            this.tsbDisplaySymbols.Click += new System.EventHandler(this.OnDisplaySymbolsClick);
            // 
            // cbDictionary
            // 
            resources.ApplyResources(this.cbDictionary, "cbDictionary");
            this.cbDictionary.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDictionary.FormattingEnabled = true;
            this.cbDictionary.Name = "cbDictionary";
            this.cbDictionary.SelectedIndexChanged += new System.EventHandler(this.OnSelectedDictionaryChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tbTo
            // 
            resources.ApplyResources(this.tbTo, "tbTo");
            this.tbTo.HideSelection = false;
            this.tbTo.Name = "tbTo";
            this.tbTo.TextChanged += new System.EventHandler(this.OnToChanged);
            this.tbTo.Enter += new System.EventHandler(this.OnEditorEnter);
            this.tbTo.Leave += new System.EventHandler(this.OnEditorLeave);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tvTranslations);
            this.panel1.Controls.Add(this.tsTranslations);
            this.panel1.Name = "panel1";
            // 
            // tvTranslations
            // 
            this.tvTranslations.BackColor = SystemColors.Window;
            this.tvTranslations.BorderStyle = BorderStyle.FixedSingle;
            this.tvTranslations.DefaultToolTipProvider = null;
            resources.ApplyResources(this.tvTranslations, "tvTranslations");
            this.tvTranslations.DragDropMarkColor = System.Drawing.Color.Black;
            this.tvTranslations.LineColor = SystemColors.ControlDark;
            this.tvTranslations.Model = null;
            this.tvTranslations.Name = "tvTranslations";
            this.tvTranslations.NodeControls.Add(this.nodeCheckBox);
            this.tvTranslations.NodeControls.Add(this.nodeTextBox);
            this.tvTranslations.SelectedNode = null;
            // 
            // tsTranslations
            // 
            this.tsTranslations.GripStyle = ToolStripGripStyle.Hidden;
            this.tsTranslations.Items.AddRange(new ToolStripItem[] {
            this.toolStripLabel1,
            this.tcbTranslators,
            this.toolStripSeparator3,
            this.tsbSelectAll,
            this.tsbDeselectAll,
            this.toolStripSeparator1,
            this.tsbTranslate});
            resources.ApplyResources(this.tsTranslations, "tsTranslations");
            this.tsTranslations.Name = "tsTranslations";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // tcbTranslators
            // 
            this.tcbTranslators.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.tcbTranslators, "tcbTranslators");
            this.tcbTranslators.Name = "tcbTranslators";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // tsbSelectAll
            // 
            this.tsbSelectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbSelectAll.Image = Resources.selection;
            resources.ApplyResources(this.tsbSelectAll, "tsbSelectAll");
            this.tsbSelectAll.Name = "tsbSelectAll";
            this.tsbSelectAll.Click += new System.EventHandler(this.OnSelectAllClick);
            // 
            // tsbDeselectAll
            // 
            this.tsbDeselectAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbDeselectAll.Image = Resources.selection_delete;
            resources.ApplyResources(this.tsbDeselectAll, "tsbDeselectAll");
            this.tsbDeselectAll.Name = "tsbDeselectAll";
            this.tsbDeselectAll.Click += new System.EventHandler(this.OnDeselectAllClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsbTranslate
            // 
            this.tsbTranslate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tsbTranslate.Image = Resources.translate;
            resources.ApplyResources(this.tsbTranslate, "tsbTranslate");
            this.tsbTranslate.Name = "tsbTranslate";
            this.tsbTranslate.Click += new System.EventHandler(this.OnTranslateClick);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BorderStyle = BorderStyle.Fixed3D;
            this.label4.Name = "label4";
            // 
            // tbExample
            // 
            resources.ApplyResources(this.tbExample, "tbExample");
            this.tbExample.BorderStyle = BorderStyle.FixedSingle;
            this.tbExample.HideSelection = false;
            this.tbExample.Name = "tbExample";
            this.tbExample.Enter += new System.EventHandler(this.OnEditorEnter);
            this.tbExample.Leave += new System.EventHandler(this.OnEditorLeave);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txTo
            // 
            resources.ApplyResources(this.txTo, "txTo");
            this.txTo.Name = "txTo";
            // 
            // tbFrom
            // 
            resources.ApplyResources(this.tbFrom, "tbFrom");
            this.tbFrom.HideSelection = false;
            this.tbFrom.Name = "tbFrom";
            this.tbFrom.TextChanged += new System.EventHandler(this.OnFromChanged);
            this.tbFrom.Enter += new System.EventHandler(this.OnEditorEnter);
            this.tbFrom.Leave += new System.EventHandler(this.OnEditorLeave);
            // 
            // txFrom
            // 
            resources.ApplyResources(this.txFrom, "txFrom");
            this.txFrom.Name = "txFrom";
            // 
            // errFromExists
            // 
            this.errFromExists.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errFromExists.ContainerControl = this;
            // 
            // cbPriority
            // 
            resources.ApplyResources(this.cbPriority, "cbPriority");
            this.cbPriority.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPriority.FormattingEnabled = true;
            this.cbPriority.Name = "cbPriority";
            // 
            // AdvancedEntryEditorForm
            // 
            this.AcceptButton = this.bOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bCancel;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbPriority);
            this.Controls.Add(this.cbTranslateAutomatically);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.cbDictionary);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.tbTo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbExample);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txTo);
            this.Controls.Add(this.tbFrom);
            this.Controls.Add(this.txFrom);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.bCancel);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedEntryEditorForm";
            this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.Shown += new System.EventHandler(this.OnFormShown);
            this.tsMain.ResumeLayout(false);
            this.tsMain.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tsTranslations.ResumeLayout(false);
            this.tsTranslations.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errFromExists)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button bCancel;
        private Button bOk;
        private Label txFrom;
        private TextBox tbFrom;
        private Label txTo;
        private Label label3;
        private TextBox tbExample;
        private Label label4;
        private Panel panel1;
        private TreeViewAdv tvTranslations;
        private ToolStrip tsTranslations;
        private ToolStripButton tsbSelectAll;
        private ToolStripButton tsbDeselectAll;
        private ToolStripButton tsbTranslate;
        private ToolStripSeparator toolStripSeparator1;
        private TextBox tbTo;
        private Label label5;
        private ComboBox cbDictionary;
        private ToolStrip tsMain;
        private ToolStripButton tsbFirst;
        private ToolStripButton tsbPrevious;
        private ToolStripButton tsbNext;
        private ToolStripButton tsbLast;
        private ToolStripButton tsbNew;
        private ToolStripSeparator toolStripSeparator2;
        private CheckBox cbTranslateAutomatically;
        private ToolStripLabel tstProgress;
        private PriorityComboBox cbPriority;
        private Label label6;
        private Label label7;
        private NodeCheckBox nodeCheckBox;
        private NodeTextBox nodeTextBox;
        private ToolStripComboBox tcbTranslators;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripLabel toolStripLabel1;
        private ErrorProvider errFromExists;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton tsbDisplaySymbols;
    }
}
