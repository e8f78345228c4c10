/*
 * Dialog that shows a read-only, scrollable text under a caption, closed by one OK button that
 * both Enter and Escape trigger; callers set the caption and text before showing it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Shows a read-only text under a caption.
    /// </summary>
    public class MemoForm : PseudoModalForm
    {
        private TextBox tbText;
        private Button bClose;

        public MemoForm()
        {
            InitializeComponent();
        }

        public void SetCaption(string caption)
        {
            Text = caption;
        }

        public void SetText(string text)
        {
            tbText.Text = text;
            // Leaves an empty selection at the start of the text, so none of it is shown selected.
            tbText.Select(0, 0);
        }

        private void InitializeComponent()
        {
            this.tbText = new TextBox();
            this.bClose = new Button();
            this.SuspendLayout();
            // 
            // tbText
            // 
            this.tbText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tbText.Location = new Point(12, 12);
            this.tbText.Multiline = true;
            this.tbText.Name = "tbText";
            this.tbText.ReadOnly = true;
            this.tbText.ScrollBars = ScrollBars.Vertical;
            this.tbText.Size = new Size(410, 200);
            // 
            // bClose
            // 
            this.bClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bClose.DialogResult = DialogResult.OK;
            this.bClose.Location = new Point(347, 222);
            this.bClose.Name = "bClose";
            this.bClose.Size = new Size(75, 25);
            this.bClose.Text = "OK";
            this.bClose.UseVisualStyleBackColor = true;
            // 
            // MemoForm
            // 
            this.AcceptButton = this.bClose;
            this.CancelButton = this.bClose;
            this.ClientSize = new Size(434, 259);
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.bClose);
            this.MinimizeBox = false;
            this.Name = "MemoForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
