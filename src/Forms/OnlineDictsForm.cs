/*
 * Dialog that fetches the list of downloadable dictionaries when it first appears and lets the
 * user tick some of them. The constructor checks out the machine settings, which the window and
 * column proportions are then locked to, and closing the form checks them back in. The Shown
 * handler starts the download with FillList as its callback, which adds one checkable row per
 * descriptor and keeps the descriptor in the row's Tag. On OK the ticked descriptors are copied
 * into Result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TeachMe.Application.Configuration;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Lists the dictionaries the dictionaries server offers; OK closes it with the ticked ones
    /// in Result.
    /// </summary>
    public class OnlineDictsForm : PseudoModalForm
    {
        private readonly Root _root;
        /// <summary>
        /// Filled once, by OnOKClick; the same list instance is handed out through Result.
        /// </summary>
        private readonly List<OnlineDictDescriptor> _result = new List<OnlineDictDescriptor>();

        private ListView lvDicts;
        private ColumnHeader chName;
        private ColumnHeader chDescription;
        private ColumnHeader chLanguages;
        private ColumnHeader chAuthor;
        private ColumnHeader chEntries;
        private ColumnHeader chDownloads;
        private Button bOK;
        private Button bCancel;

        public OnlineDictsForm(Root root)
        {
            _root = root;
            // Paired with the CheckIn in OnFormClosed; the proportion locks below read and store
            // these settings.
            _root.MachineSettings.CheckOut();

            InitializeComponent();

            WindowProportions.Lock(this, _root.MachineSettings);
            ListViewColumnsProportions.Lock(this, lvDicts, _root.MachineSettings);
        }

        /// <summary>
        /// The ticked dictionaries; empty unless the form was closed with OK.
        /// </summary>
        public List<OnlineDictDescriptor> Result
        {
            get { return _result; }
        }

        /// <summary>
        /// Download callback; it reads only the first job, since OnShown creates exactly one.
        /// </summary>
        private void FillList(WebContentDownloader<OnlineDictDescriptor[], object>.Job[] jobs)
        {
            // A failed download leaves the list empty.
            if (jobs[0].Result == null)
            {
                return;
            }

            foreach (var descriptor in jobs[0].Result)
            {
                var item = new ListViewItem(descriptor.Name) { Tag = descriptor };
                item.SubItems.Add(descriptor.Description);
                // The languages column joins the localized source and target names through the
                // OneDirection format resource.
                item.SubItems.Add(String.Format(Properties.Resources.OneDirection, GetLanguageName(descriptor.From), GetLanguageName(descriptor.To)));
                item.SubItems.Add(descriptor.Author);
                item.SubItems.Add(descriptor.Entries);
                item.SubItems.Add(descriptor.Downloads);
                lvDicts.Items.Add(item);
            }
        }

        private static string GetLanguageName(string code)
        {
            var language = Singleton<Languages>.Instance.GetByCode(code);
            // A code that Languages does not know is shown as it stands.
            return language != null ? language.Localized : code;
        }

        #region Event Handlers

        private void OnShown(object sender, EventArgs e)
        {
            var jobs = new[] { new WebContentDownloader<OnlineDictDescriptor[], object>.Job { Link = "http://www.dictionaries.example/list_dicts.php" } };
            // The downloader takes this form and a progress caption, and calls FillList with the
            // same jobs array once it is done.
            WebContentDownloader<OnlineDictDescriptor[], object>.Download(_root, this, jobs, Properties.Resources.DownloadingDictionaries, FillList);
        }

        /// <summary>
        /// Registered on bOK in InitializeComponent, so it runs before the close handler that
        /// PseudoModalForm adds in OnLoad; Result is filled before the form closes.
        /// </summary>
        private void OnOKClick(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvDicts.CheckedItems)
            {
                // The Tag was set to the descriptor in FillList.
                _result.Add((OnlineDictDescriptor)item.Tag);
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            _root.MachineSettings.CheckIn();
        }

        #endregion Event Handlers

        #region Windows

        private void InitializeComponent()
        {
            this.lvDicts = new ListView();
            this.chName = new ColumnHeader();
            this.chDescription = new ColumnHeader();
            this.chLanguages = new ColumnHeader();
            this.chAuthor = new ColumnHeader();
            this.chEntries = new ColumnHeader();
            this.chDownloads = new ColumnHeader();
            this.bOK = new Button();
            this.bCancel = new Button();
            this.SuspendLayout();
            // 
            // columns
            // 
            this.chName.Text = Properties.Resources.ColumnName;
            this.chName.Width = 170;
            this.chDescription.Text = Properties.Resources.ColumnDescription;
            this.chDescription.Width = 200;
            this.chLanguages.Text = Properties.Resources.ColumnLanguages;
            this.chLanguages.Width = 130;
            this.chAuthor.Text = Properties.Resources.ColumnAuthor;
            this.chAuthor.Width = 100;
            this.chEntries.Text = Properties.Resources.Entries;
            this.chEntries.TextAlign = HorizontalAlignment.Right;
            this.chEntries.Width = 60;
            this.chDownloads.Text = Properties.Resources.ColumnDownloads;
            this.chDownloads.TextAlign = HorizontalAlignment.Right;
            this.chDownloads.Width = 70;
            // 
            // lvDicts
            // 
            this.lvDicts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvDicts.CheckBoxes = true;
            this.lvDicts.Columns.AddRange(new[] { this.chName, this.chDescription, this.chLanguages, this.chAuthor, this.chEntries, this.chDownloads });
            this.lvDicts.FullRowSelect = true;
            this.lvDicts.Location = new Point(12, 12);
            this.lvDicts.Name = "lvDicts";
            this.lvDicts.Size = new Size(750, 300);
            this.lvDicts.View = View.Details;
            // 
            // bOK
            // 
            this.bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bOK.DialogResult = DialogResult.OK;
            this.bOK.Location = new Point(606, 322);
            this.bOK.Name = "bOK";
            this.bOK.Size = new Size(75, 25);
            this.bOK.Text = "OK";
            this.bOK.UseVisualStyleBackColor = true;
            this.bOK.Click += new EventHandler(this.OnOKClick);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bCancel.DialogResult = DialogResult.Cancel;
            this.bCancel.Location = new Point(687, 322);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new Size(75, 25);
            this.bCancel.Text = Properties.Resources.Cancel;
            this.bCancel.UseVisualStyleBackColor = true;
            // 
            // OnlineDictsForm
            // 
            this.AcceptButton = this.bOK;
            this.CancelButton = this.bCancel;
            this.ClientSize = new Size(774, 359);
            this.Controls.Add(this.lvDicts);
            this.Controls.Add(this.bOK);
            this.Controls.Add(this.bCancel);
            this.MinimizeBox = false;
            this.Name = "OnlineDictsForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Properties.Resources.MenuItemDownloadDictionaries.TrimEnd('.');
            this.Shown += new EventHandler(this.OnShown);
            this.FormClosed += new FormClosedEventHandler(this.OnFormClosed);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
