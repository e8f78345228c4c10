/*
 * Options page for the theme folder, the active theme and how entries look: opacity, highlighting
 * and font size. LoadOptions copies user settings into the controls and then rebuilds the theme
 * list; SaveOptions writes the controls back and switches the root to the selected theme.
 * LoadThemes reads the folder from the text box, not from the settings, so the box must be filled
 * before it runs. The list starts with a default entry whose Tag is null, and SaveOptions relies
 * on that null to tell it apart from loaded themes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using Button = System.Windows.Forms.Button;

using TeachMe.Application.Themes;
using TeachMe.Application.Enums;
using TeachMe.Application.ComboItems;

namespace TeachMe.Application.Forms.Options
{
    /// <summary>
    /// Template of an options page
    /// </summary>
    public class Appearance : OptionsControl
    {
        private IContainer components;
        private TeachMe.Application.Controls.CaptionGroup captionGroup1;
        private Button bReloadThemes;
        private Label label541;
        private TeachMe.Application.Controls.CaptionGroup captionGroup3;
        private TeachMe.Application.Controls.TrackBarLabel trackBarLabel7;
        private TrackBar tbEntryOpacity;
        private Label label20;
        private FolderBrowserDialog dlgThemesFolder;
        private Button bSelectThemesDirectory;
        private TextBox tbThemesDirectory;
        private Label txThemesDirectory;
        private CheckBox cbHighlightFromInExample;
        private Label label1;
        private ComboBox cbEntryFontSize;
        private ListView listThemes;

        public Appearance()
        {
            // InitializeComponent creates cbEntryFontSize, so the font size items can only be
            // added after it.
            InitializeComponent();
            InitializeComboBoxes();
        }

        #region Option page methods implementations
        
        internal override void LoadOptions()
        {
            // An empty setting or a folder that no longer exists falls back to the default themes
            // folder, shown in the text box rather than written to settings here.
            if (String.IsNullOrEmpty(UserSettings.ThemesDirectory) || !Directory.Exists(UserSettings.ThemesDirectory))
            {
                this.tbThemesDirectory.Text = PathsProvider.DefaultThemesFolder;
            }
            else
            {
                this.tbThemesDirectory.Text = UserSettings.ThemesDirectory;
            }
            // Must follow the text box assignment above, because LoadThemes scans whatever folder
            // the box holds.
            this.LoadThemes();
            // The opacity track bar runs from 0 to 255 as set in InitializeComponent; a stored
            // value outside that range would make this assignment throw.
            this.tbEntryOpacity.Value = UserSettings.EntryOpacity.Value;
            this.cbHighlightFromInExample.Checked = UserSettings.HighlightFromInExample.Value;            
            // Select picks the item holding the stored font size; the three items were added in
            // InitializeComboBoxes.
            ComboBoxItem<FontSize>.Select(this.cbEntryFontSize, UserSettings.EntryFontSize.Value);
        }

        private void InitializeComboBoxes()
        {
            this.cbEntryFontSize.Items.Add(new ComboBoxItem<FontSize>(FontSize.Default, Properties.Resources.FontSizeDefault));
            this.cbEntryFontSize.Items.Add(new ComboBoxItem<FontSize>(FontSize.Medium, Properties.Resources.FontSizeMedium));
            this.cbEntryFontSize.Items.Add(new ComboBoxItem<FontSize>(FontSize.Large, Properties.Resources.FontSizeLarge));
        }

        internal override void SaveOptions()
        {
            // Whatever the box holds is saved, including a path the user typed by hand.
            this.UserSettings.ThemesDirectory = tbThemesDirectory.Text;
            // With no selection, which happens when the folder did not exist during LoadThemes,
            // the current theme is left as it is.
            if(listThemes.SelectedItems.Count > 0)
            {
                // A null Tag marks the default entry added first by LoadThemes; a null theme path
                // then stands for the default theme.
                if (listThemes.SelectedItems[0].Tag == null)
                {
                    Root.UseDefaultTheme();
                    this.UserSettings.CurrentThemePath = null;
                }
                else
                {
                    Theme theme = listThemes.SelectedItems[0].Tag as Theme;
                    if(theme == null)
                        throw new InvalidOperationException();
                    this.Root.UseTheme(theme);
                    this.UserSettings.CurrentThemePath = theme.Path;
                }
            }
            this.UserSettings.EntryOpacity.Value = this.tbEntryOpacity.Value;
            this.UserSettings.HighlightFromInExample.Value = this.cbHighlightFromInExample.Checked;             
            this.UserSettings.EntryFontSize.Value = ComboBoxItem<FontSize>.GetSelection(this.cbEntryFontSize);
        }

        #endregion

        #region Event handlers

        private void OnRefreshThemesClick(object sender, EventArgs e)
        {
            this.LoadThemes();
        }

        private void OnSelectThemesDirectoryClick(object sender, EventArgs e)
        {
            if (Directory.Exists(UserSettings.ThemesDirectory))
            {
                dlgThemesFolder.SelectedPath = UserSettings.ThemesDirectory;
            }
            else
            {
                dlgThemesFolder.SelectedPath = PathsProvider.DefaultThemesFolder;
            }
            dlgThemesFolder.Description = TeachMe.Application.Properties.Resources.SelectThemesFolder;
            if (dlgThemesFolder.ShowDialog(this) == DialogResult.OK)
            {
                tbThemesDirectory.Text = dlgThemesFolder.SelectedPath;
                // The setting is written here, before SaveOptions runs, and the list is rebuilt
                // from the new folder.
                UserSettings.ThemesDirectory = dlgThemesFolder.SelectedPath;
                this.LoadThemes();
            }
        }
        #endregion Event handlers

        private void LoadThemes()
        {
            String directory = this.tbThemesDirectory.Text;
            // Clear also drops the previous selection, so the default entry added next becomes
            // index 0.
            this.listThemes.Clear();
            this.listThemes.Items.Add(TeachMe.Application.Properties.Resources.DefaultThemeName);
            if (Directory.Exists(directory))
            {
                Logging.Debug(GetType(), "Loading themes from directory '{0}'", directory);
                // Searches subfolders too; every .tme file found is a candidate theme.
                string[] files = Directory.GetFiles(directory, "*.tme", SearchOption.AllDirectories);
                ListViewItem currentThemeItem = null;
                foreach (String file in files)
                {
                    Logging.Debug(GetType(), "Loading theme '{0}'", file);
                    Theme theme = null;
                    try
                    {
                        // Loaded through the root's temporary content manager; an archive that
                        // throws is logged and skipped, so one broken file does not stop the rest.
                        theme = ThemeLoader.LoadFromArchive(this.Root.TemporaryContentManager, file);
                    }
                    catch (Exception ex)
                    {
                        Logging.Error(GetType(), ex, "Theme '{0}' could not be loaded.", file);
                        continue;
                    }
                    ListViewItem item = new ListViewItem(theme.Name);
                    item.Tag = theme;
                    // Case-insensitive comparison, so a stored "c:\themes\blue.tme" matches
                    // "C:\Themes\Blue.tme"; if several files match, the last one wins.
                    if (String.Compare(this.UserSettings.CurrentThemePath, file, true) == 0)
                        currentThemeItem = item;
                    this.listThemes.Items.Add(item);
                }
                // Falls back to the default entry when the stored theme path matched no loaded
                // file.
                if (currentThemeItem == null)
                    this.listThemes.Items[0].Selected = true;
                else
                    currentThemeItem.Selected = true;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Appearance));
            this.captionGroup1 = new TeachMe.Application.Controls.CaptionGroup();
            this.listThemes = new System.Windows.Forms.ListView();
            this.bSelectThemesDirectory = new System.Windows.Forms.Button();
            this.tbThemesDirectory = new System.Windows.Forms.TextBox();
            this.txThemesDirectory = new System.Windows.Forms.Label();
            this.bReloadThemes = new System.Windows.Forms.Button();
            this.label541 = new System.Windows.Forms.Label();
            this.captionGroup3 = new TeachMe.Application.Controls.CaptionGroup();
            this.cbEntryFontSize = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbHighlightFromInExample = new System.Windows.Forms.CheckBox();
            this.trackBarLabel7 = new TeachMe.Application.Controls.TrackBarLabel();
            this.tbEntryOpacity = new System.Windows.Forms.TrackBar();
            this.label20 = new System.Windows.Forms.Label();
            this.dlgThemesFolder = new System.Windows.Forms.FolderBrowserDialog();
            this.captionGroup1.SuspendLayout();
            this.captionGroup3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbEntryOpacity)).BeginInit();
            this.SuspendLayout();
            // 
            // captionGroup1
            // 
            resources.ApplyResources(this.captionGroup1, "captionGroup1");
            this.captionGroup1.Controls.Add(this.listThemes);
            this.captionGroup1.Controls.Add(this.bSelectThemesDirectory);
            this.captionGroup1.Controls.Add(this.tbThemesDirectory);
            this.captionGroup1.Controls.Add(this.txThemesDirectory);
            this.captionGroup1.Controls.Add(this.bReloadThemes);
            this.captionGroup1.Controls.Add(this.label541);
            this.captionGroup1.Name = "captionGroup1";
            // 
            // listThemes
            // 
            resources.ApplyResources(this.listThemes, "listThemes");
            this.listThemes.FullRowSelect = true;
            this.listThemes.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listThemes.HideSelection = false;
            this.listThemes.MultiSelect = false;
            this.listThemes.Name = "listThemes";
            this.listThemes.ShowGroups = false;
            this.listThemes.UseCompatibleStateImageBehavior = false;
            this.listThemes.View = System.Windows.Forms.View.List;
            // 
            // bSelectThemesDirectory
            // 
            resources.ApplyResources(this.bSelectThemesDirectory, "bSelectThemesDirectory");
            this.bSelectThemesDirectory.Name = "bSelectThemesDirectory";
            this.bSelectThemesDirectory.UseVisualStyleBackColor = true;
            this.bSelectThemesDirectory.Click += new System.EventHandler(this.OnSelectThemesDirectoryClick);
            // 
            // tbThemesDirectory
            // 
            resources.ApplyResources(this.tbThemesDirectory, "tbThemesDirectory");
            this.tbThemesDirectory.Name = "tbThemesDirectory";
            // 
            // txThemesDirectory
            // 
            resources.ApplyResources(this.txThemesDirectory, "txThemesDirectory");
            this.txThemesDirectory.Name = "txThemesDirectory";
            // 
            // bReloadThemes
            // 
            resources.ApplyResources(this.bReloadThemes, "bReloadThemes");
            this.bReloadThemes.Name = "bReloadThemes";
            this.bReloadThemes.UseVisualStyleBackColor = true;
            this.bReloadThemes.Click += new System.EventHandler(this.OnRefreshThemesClick);
            // 
            // label541
            // 
            resources.ApplyResources(this.label541, "label541");
            this.label541.Name = "label541";
            // 
            // captionGroup3
            // 
            resources.ApplyResources(this.captionGroup3, "captionGroup3");
            this.captionGroup3.Controls.Add(this.cbEntryFontSize);
            this.captionGroup3.Controls.Add(this.label1);
            this.captionGroup3.Controls.Add(this.cbHighlightFromInExample);
            this.captionGroup3.Controls.Add(this.trackBarLabel7);
            this.captionGroup3.Controls.Add(this.tbEntryOpacity);
            this.captionGroup3.Controls.Add(this.label20);
            this.captionGroup3.Name = "captionGroup3";
            // 
            // cbEntryFontSize
            // 
            this.cbEntryFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEntryFontSize.FormattingEnabled = true;
            resources.ApplyResources(this.cbEntryFontSize, "cbEntryFontSize");
            this.cbEntryFontSize.Name = "cbEntryFontSize";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbHighlightFromInExample
            // 
            resources.ApplyResources(this.cbHighlightFromInExample, "cbHighlightFromInExample");
            this.cbHighlightFromInExample.Name = "cbHighlightFromInExample";
            this.cbHighlightFromInExample.UseVisualStyleBackColor = true;
            // 
            // trackBarLabel7
            // 
            resources.ApplyResources(this.trackBarLabel7, "trackBarLabel7");
            this.trackBarLabel7.Name = "trackBarLabel7";
            this.trackBarLabel7.TrackBar = this.tbEntryOpacity;
            // 
            // tbEntryOpacity
            // 
            resources.ApplyResources(this.tbEntryOpacity, "tbEntryOpacity");
            this.tbEntryOpacity.Maximum = 255;
            this.tbEntryOpacity.Name = "tbEntryOpacity";
            this.tbEntryOpacity.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // dlgThemesFolder
            // 
            this.dlgThemesFolder.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // Appearance
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.captionGroup1);
            this.Controls.Add(this.captionGroup3);
            this.Name = "Appearance";
            this.captionGroup1.ResumeLayout(false);
            this.captionGroup1.PerformLayout();
            this.captionGroup3.ResumeLayout(false);
            this.captionGroup3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbEntryOpacity)).EndInit();
            this.ResumeLayout(false);
            
        }
        #endregion
    }
}
