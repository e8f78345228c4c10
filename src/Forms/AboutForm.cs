/*
 * A fixed dialog showing the program caption in large bold text and the version string taken from
 * Root; its one button both accepts and cancels.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Shows the program's name and version.
    /// </summary>
    public class AboutForm : PseudoModalForm
    {
        private Label lbName;
        private Label lbVersion;
        private Button bClose;

        public AboutForm(Root root)
        {
            InitializeComponent();

            lbVersion.Text = root.CurrentVersion;
        }

        private void InitializeComponent()
        {
            this.lbName = new Label();
            this.lbVersion = new Label();
            this.bClose = new Button();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.Font = new Font(this.Font.FontFamily, 14F, FontStyle.Bold);
            this.lbName.Location = new Point(12, 15);
            this.lbName.Name = "lbName";
            this.lbName.Size = new Size(260, 30);
            this.lbName.Text = Properties.Resources.MessageBoxCaption;
            this.lbName.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbVersion
            // 
            this.lbVersion.Location = new Point(12, 50);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new Size(260, 20);
            this.lbVersion.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // bClose
            // 
            this.bClose.DialogResult = DialogResult.OK;
            this.bClose.Location = new Point(105, 85);
            this.bClose.Name = "bClose";
            this.bClose.Size = new Size(75, 25);
            this.bClose.Text = "OK";
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // AboutForm
            // 
            this.AcceptButton = this.bClose;
            this.CancelButton = this.bClose;
            this.ClientSize = new Size(284, 122);
            this.Controls.Add(this.lbName);
            this.Controls.Add(this.lbVersion);
            this.Controls.Add(this.bClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = Properties.Resources.MenuItemAbout.TrimEnd('.');
            this.ResumeLayout(false);
        }
    }
}
