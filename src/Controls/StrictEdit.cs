/*
 * Text box that drops typed characters not matching one regular expression and judges the whole
 * text valid by matching another; both patterns default to ".*" and accept everything.
 */
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace TeachMe.Application.Controls
{
    public class StrictEdit : ErrorEdit
    {
        private string _allowedCharacters = ".*";
        private string _allowedValue = ".*";

        [Browsable(true)]
        public string AllowedCharacters
        {
            get { return _allowedCharacters; }
            set { _allowedCharacters = value; }
        }

        [Browsable(true)]
        public string AllowedValue
        {
            get { return _allowedValue; }
            set { _allowedValue = value; }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Backspace is always let through so deleting still works.
            if (e.KeyChar != '\b')
            {
                if (!Regex.IsMatch(e.KeyChar.ToString(), _allowedCharacters))
                {
                    e.Handled = true;
                }
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Regex.IsMatch is unanchored: an AllowedValue of "[0-9]+" accepts "a1" because it
        /// contains a digit, so whole-value rules need ^ and $.
        /// </summary>
        protected override bool InternalIsValid()
        {
            return Regex.IsMatch(Text, _allowedValue);
        }
    }
}
