/*
 * Options page for auto start, interface language and how often to check for a new version.
 * LoadOptions lists each supported culture by its native name and selects the one matching the
 * current UI culture; SaveOptions writes back auto start and the interval only when they changed,
 * and the chosen language's culture name whenever one is selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

using TeachMe.Application.Configuration;
using TeachMe.Application.Controls;
using TeachMe.Application.ComboItems;

namespace TeachMe.Application.Forms.Options
{
    /// <summary>
    /// Template of an options page
    /// </summary>
    public class General : OptionsControl
    {
        private IContainer components;
        private Label txNewVersionCheckInterval;
        private ComboBox cbLanguages;
        private IntervalComboBox cbNewVersionCheckInterval;
        private CheckBox cbAutoStart;
        private Label label1;
        private CaptionGroup captionGroup1;

        public General()
        {
            InitializeComponent();
        }

        internal override void LoadOptions()
        {
            cbAutoStart.Checked = Root.AutoStart;
            ComboBoxItem<CultureInfo> selected = null;
            // Items are appended to the list without clearing it first.
            foreach (String localization in Root.SupportedCultures)
            {
                CultureInfo culture = null;
                try
                {
                    // Names the runtime does not recognize throw; they are logged and left out of
                    // the list.
                    culture = CultureInfo.GetCultureInfo(localization);
                }
                catch(Exception ex)
                {
                    Logging.Error(GetType(), ex, "Cannot get culture info for '{0}'.", localization);
                    continue;
                }
                
                // The shown text is the culture's native name passed through ConvertToPascalCase,
                // while the item keeps the CultureInfo itself.
                ComboBoxItem<CultureInfo> cbi = new ComboBoxItem<CultureInfo>(culture, Utilities.ConvertToPascalCase(culture.NativeName));
                // Equality compares whole cultures, so an en-US UI culture does not select an en
                // item.
                if(culture.Equals(Thread.CurrentThread.CurrentUICulture))
                    selected = cbi;
                cbLanguages.Items.Add(cbi);
            }
            // If no culture matched, selected is null and the list shows no selection.
            cbLanguages.SelectedItem = selected;

            // Intervals must be filled before Interval is set, so there is an item to select.
            cbNewVersionCheckInterval.FillIntervals();
            cbNewVersionCheckInterval.Interval = Root.UserSettings.NewVersionCheckInterval.Value;
        }

        internal override void SaveOptions()
        {
            // Root.AutoStart is only assigned when the box differs from its current value.
            if(cbAutoStart.Checked != Root.AutoStart)
            {
                Root.AutoStart = cbAutoStart.Checked;
            }
            if (cbNewVersionCheckInterval.Interval != Root.UserSettings.NewVersionCheckInterval.Value)
            {
                Root.UserSettings.NewVersionCheckInterval.Value = cbNewVersionCheckInterval.Interval;
            }
            if (cbLanguages.SelectedItem != null)
            {
                ComboBoxItem<CultureInfo> cbi = cbLanguages.SelectedItem as ComboBoxItem<CultureInfo>;
                if(cbi == null)
                    throw new InvalidOperationException();
                // Stores the culture name, for example "de-DE", not the displayed native name.
                Root.UserSettings.Language.Value = cbi.Item.Name;
            } 
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(General));
            this.txNewVersionCheckInterval = new System.Windows.Forms.Label();
            this.cbLanguages = new System.Windows.Forms.ComboBox();
            this.cbNewVersionCheckInterval = new TeachMe.Application.Controls.IntervalComboBox();
            this.cbAutoStart = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.captionGroup1 = new TeachMe.Application.Controls.CaptionGroup();
            this.captionGroup1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txNewVersionCheckInterval
            // 
            resources.ApplyResources(this.txNewVersionCheckInterval, "txNewVersionCheckInterval");
            this.txNewVersionCheckInterval.Name = "txNewVersionCheckInterval";
            // 
            // cbLanguages
            // 
            this.cbLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguages.FormattingEnabled = true;
            resources.ApplyResources(this.cbLanguages, "cbLanguages");
            this.cbLanguages.Name = "cbLanguages";
            // 
            // cbNewVersionCheckInterval
            // 
            this.cbNewVersionCheckInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNewVersionCheckInterval.FormattingEnabled = true;
            resources.ApplyResources(this.cbNewVersionCheckInterval, "cbNewVersionCheckInterval");
            this.cbNewVersionCheckInterval.Name = "cbNewVersionCheckInterval";
            // 
            // cbAutoStart
            // 
            resources.ApplyResources(this.cbAutoStart, "cbAutoStart");
            this.cbAutoStart.Name = "cbAutoStart";
            this.cbAutoStart.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // captionGroup1
            // 
            resources.ApplyResources(this.captionGroup1, "captionGroup1");
            this.captionGroup1.Controls.Add(this.cbLanguages);
            this.captionGroup1.Controls.Add(this.txNewVersionCheckInterval);
            this.captionGroup1.Controls.Add(this.label1);
            this.captionGroup1.Controls.Add(this.cbAutoStart);
            this.captionGroup1.Controls.Add(this.cbNewVersionCheckInterval);
            this.captionGroup1.Name = "captionGroup1";
            // 
            // General
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.captionGroup1);
            this.Name = "General";
            this.captionGroup1.ResumeLayout(false);
            this.captionGroup1.PerformLayout();
            this.ResumeLayout(false);
            
        }
        #endregion
    }
}
