using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Base of the program's dialogs. A dialog with a pseudo parent stays above it and opens over
    /// it, without blocking the message loop as a modal dialog would.
    /// </summary>
    public class PseudoModalForm : Form
    {
        private PseudoModalForm _pseudoParent;

        public PseudoModalForm PseudoParent
        {
            get { return _pseudoParent; }
            set
            {
                _pseudoParent = value;
                Owner = value;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (_pseudoParent != null)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(_pseudoParent.Left + (_pseudoParent.Width - Width) / 2, _pseudoParent.Top + (_pseudoParent.Height - Height) / 2);
            }

            // Shown modeless, a form does not close on a button's DialogResult as a modal one does.
            foreach (var button in Utilities.GetControls<Button>(this).Where(x => x.DialogResult != DialogResult.None))
            {
                button.Click += (sender, args) => { if (!Modal) Close(); };
            }

            base.OnLoad(e);
        }

        /// <summary>
        /// Shows the form, or brings it back when it is already open.
        /// </summary>
        public void SuperShow()
        {
            Show();
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
            }
            BringToFront();
            Activate();
        }

        public void Center()
        {
            StartPosition = FormStartPosition.CenterScreen;
            if (Visible)
            {
                CenterToScreen();
            }
        }
    }
}
