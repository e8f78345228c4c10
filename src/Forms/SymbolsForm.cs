/*
 * Tool window holding a SymbolsControl filled from the symbols string in the user settings. Its
 * height follows the control up to a limit, with scrolling for the rest, and it opens beside its
 * owner without taking the focus. A symbol chosen in the control is passed on through
 * SymbolSelected, with the same event arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TeachMe.Application.Controls;
using TeachMe.Application.Events;

namespace TeachMe.Application.Forms
{
    /// <summary>
    /// Tool window with the symbols palette of the user settings; a click on a symbol raises
    /// SymbolSelected.
    /// </summary>
    public class SymbolsForm : Form
    {
        private readonly SymbolsControl _symbolsControl;

        public event EventHandler<SymbolEventArgs> SymbolSelected;

        public SymbolsForm(Root root)
        {
            // Docked to the top at a fixed width, so its height alone decides how much room it
            // needs.
            _symbolsControl = new SymbolsControl { Dock = DockStyle.Top, Width = 300 };
            _symbolsControl.Selected += OnSymbolSelected;

            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            AutoScroll = true;
            ClientSize = new Size(300, 120);
            Controls.Add(_symbolsControl);

            // Each character of the setting becomes one symbol.
            _symbolsControl.SetSymbols(root.UserSettings.Symbols.Value.ToCharArray());
            // Sized after SetSymbols, once the control's height is known; a control 450 pixels
            // high gets a 300-pixel client area, and AutoScroll reaches the rest.
            ClientSize = new Size(300, Math.Min(_symbolsControl.Height, 300));
        }

        /// <summary>
        /// The window appears without taking the focus from the window that owns it.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Placed beside the editor that owns it.
            if (Owner != null)
            {
                // Its top-left corner goes to the owner's top-right corner.
                Location = new Point(Owner.Right, Owner.Top);
            }
            base.OnLoad(e);
        }

        private void OnSymbolSelected(object sender, SymbolEventArgs e)
        {
            // Nothing is raised when no handler is attached.
            if (SymbolSelected != null)
            {
                SymbolSelected(this, e);
            }
        }
    }
}
