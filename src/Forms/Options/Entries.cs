/*
 * Options page for how entries appear: when a new entry is shown, when it is revealed, how many
 * are shown at once, whether they stay on top, and the mouse hook setting. The constructor fills
 * both drop-downs with fixed enum values and resets the count track bar's maximum; LoadOptions and
 * SaveOptions then move values between these controls and the user settings, and both need Root
 * set first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using TeachMe.Application.Enums;
using TeachMe.Application.ComboItems;
using TeachMe.Application.Configuration;

namespace TeachMe.Application.Forms.Options
{
    public class Entries : OptionsControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cbNewEntryMode;
        private System.Windows.Forms.ComboBox cbEntryRevealMode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private TeachMe.Application.Controls.CaptionGroup captionGroup1;
        private TeachMe.Application.Controls.CaptionGroup captionGroup3;
        private TeachMe.Application.Controls.TrackBarLabel trackBarLabel3;
        private System.Windows.Forms.TrackBar tbDisplayedEntriesCount;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox cbEntriesAlwaysOnTop;
        private System.Windows.Forms.CheckBox cbFixHooks;

        public Entries()
        {
            InitializeComponent();

            // Select and GetSelection in LoadOptions and SaveOptions work with the enum value
            // wrapped in each item, while the resource string is only the shown text.
            this.cbNewEntryMode.Items.Add(new ComboBoxItem<NewEntryMode>(NewEntryMode.Interval, Properties.Resources.EntryDisplayInterval));
            this.cbNewEntryMode.Items.Add(new ComboBoxItem<NewEntryMode>(NewEntryMode.OnDemand, Properties.Resources.OnDemand));
            this.cbNewEntryMode.Items.Add(new ComboBoxItem<NewEntryMode>(NewEntryMode.Persistent, Properties.Resources.Persistent));

            this.cbEntryRevealMode.Items.Add(new ComboBoxItem<EntryRevealReason>(EntryRevealReason.Immediate, Properties.Resources.Immediate));
            this.cbEntryRevealMode.Items.Add(new ComboBoxItem<EntryRevealReason>(EntryRevealReason.Click, Properties.Resources.Click));
            this.cbEntryRevealMode.Items.Add(new ComboBoxItem<EntryRevealReason>(EntryRevealReason.Interval, Properties.Resources.EntryRevealInterval));

            // Replaces the maximum of 5 from InitializeComponent with
            // UserSettings.MaxEntriesCount; the minimum stays 1.
            this.tbDisplayedEntriesCount.Maximum = UserSettings.MaxEntriesCount;
        }

        #region Option page methods implementations

        internal override void LoadOptions()
        {
            ComboBoxItem<NewEntryMode>.Select(this.cbNewEntryMode, UserSettings.NewEntryMode.Value);
            ComboBoxItem<EntryRevealReason>.Select(this.cbEntryRevealMode, UserSettings.EntryRevealReason.Value);
            // Clamped because a TrackBar throws when Value exceeds Maximum; a stored 8 with a
            // limit of 5 shows 5.
            this.tbDisplayedEntriesCount.Value = Math.Min(UserSettings.MaxEntriesNumber.Value, UserSettings.MaxEntriesCount);
            this.cbEntriesAlwaysOnTop.Checked = UserSettings.TopMostEntries.Value;
            // Root.UserSettings is the same object the UserSettings property returns.
            this.cbFixHooks.Checked = Root.UserSettings.RespawnMouseHooks.Value;
        }

        internal override void SaveOptions()
        {
            UserSettings.NewEntryMode.Value = ComboBoxItem<NewEntryMode>.GetSelection(this.cbNewEntryMode);
            UserSettings.EntryRevealReason.Value = ComboBoxItem<EntryRevealReason>.GetSelection(this.cbEntryRevealMode);
            // Saves the track bar position, which may be lower than the stored value if it was
            // clamped on load.
            UserSettings.MaxEntriesNumber.Value = this.tbDisplayedEntriesCount.Value;
            UserSettings.TopMostEntries.Value = this.cbEntriesAlwaysOnTop.Checked;
            Root.UserSettings.RespawnMouseHooks.Value = this.cbFixHooks.Checked;
        }

        #endregion

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Entries));
            this.cbNewEntryMode = new System.Windows.Forms.ComboBox();
            this.cbEntryRevealMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.captionGroup1 = new TeachMe.Application.Controls.CaptionGroup();
            this.captionGroup3 = new TeachMe.Application.Controls.CaptionGroup();
            this.cbFixHooks = new System.Windows.Forms.CheckBox();
            this.cbEntriesAlwaysOnTop = new System.Windows.Forms.CheckBox();
            this.trackBarLabel3 = new TeachMe.Application.Controls.TrackBarLabel();
            this.tbDisplayedEntriesCount = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this.captionGroup1.SuspendLayout();
            this.captionGroup3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbDisplayedEntriesCount)).BeginInit();
            this.SuspendLayout();
            // 
            // cbNewEntryMode
            // 
            resources.ApplyResources(this.cbNewEntryMode, "cbNewEntryMode");
            this.cbNewEntryMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNewEntryMode.FormattingEnabled = true;
            this.cbNewEntryMode.Name = "cbNewEntryMode";
            // 
            // cbEntryRevealMode
            // 
            resources.ApplyResources(this.cbEntryRevealMode, "cbEntryRevealMode");
            this.cbEntryRevealMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEntryRevealMode.FormattingEnabled = true;
            this.cbEntryRevealMode.Name = "cbEntryRevealMode";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // captionGroup1
            // 
            resources.ApplyResources(this.captionGroup1, "captionGroup1");
            this.captionGroup1.Controls.Add(this.cbEntryRevealMode);
            this.captionGroup1.Controls.Add(this.cbNewEntryMode);
            this.captionGroup1.Controls.Add(this.label1);
            this.captionGroup1.Controls.Add(this.label2);
            this.captionGroup1.Name = "captionGroup1";
            // 
            // captionGroup3
            // 
            resources.ApplyResources(this.captionGroup3, "captionGroup3");
            this.captionGroup3.Controls.Add(this.cbFixHooks);
            this.captionGroup3.Controls.Add(this.cbEntriesAlwaysOnTop);
            this.captionGroup3.Controls.Add(this.trackBarLabel3);
            this.captionGroup3.Controls.Add(this.tbDisplayedEntriesCount);
            this.captionGroup3.Controls.Add(this.label7);
            this.captionGroup3.Name = "captionGroup3";
            // 
            // cbFixHooks
            // 
            resources.ApplyResources(this.cbFixHooks, "cbFixHooks");
            this.cbFixHooks.Name = "cbFixHooks";
            this.cbFixHooks.UseVisualStyleBackColor = true;
            // 
            // cbEntriesAlwaysOnTop
            // 
            resources.ApplyResources(this.cbEntriesAlwaysOnTop, "cbEntriesAlwaysOnTop");
            this.cbEntriesAlwaysOnTop.Name = "cbEntriesAlwaysOnTop";
            this.cbEntriesAlwaysOnTop.UseVisualStyleBackColor = true;
            // 
            // trackBarLabel3
            // 
            resources.ApplyResources(this.trackBarLabel3, "trackBarLabel3");
            this.trackBarLabel3.Name = "trackBarLabel3";
            this.trackBarLabel3.TrackBar = this.tbDisplayedEntriesCount;
            // 
            // tbDisplayedEntriesCount
            // 
            resources.ApplyResources(this.tbDisplayedEntriesCount, "tbDisplayedEntriesCount");
            this.tbDisplayedEntriesCount.Maximum = 5;
            this.tbDisplayedEntriesCount.Minimum = 1;
            this.tbDisplayedEntriesCount.Name = "tbDisplayedEntriesCount";
            this.tbDisplayedEntriesCount.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbDisplayedEntriesCount.Value = 1;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // Entries
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.captionGroup3);
            this.Controls.Add(this.captionGroup1);
            this.Name = "Entries";
            this.captionGroup1.ResumeLayout(false);
            this.captionGroup1.PerformLayout();
            this.captionGroup3.ResumeLayout(false);
            this.captionGroup3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbDisplayedEntriesCount)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
