/*
 * Implements a text box that checks its own text on every change and shows or clears an error icon
 * beside itself. Each concrete subclass supplies the format check through InternalIsValid.
 * Subscribers to ValidatingValue can then reject text that passes the format check. IsValid
 * combines both checks. OnTextChanged passes the result to UpdateErrorProvider, which owns a
 * lazily created ErrorProvider that Dispose releases.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TeachMe.Application.Events;
using TeachMe.Application.Properties;

namespace TeachMe.Application.Controls
{
    public abstract class ErrorEdit : TextBox
    {
        /// <summary>
        /// Message shown next to the icon; when null or empty the shared invalid-value resource
        /// string is used instead.
        /// </summary>
        private string _errorText;
        private ErrorProvider _errorProvider;

        /// <summary>
        /// Raised after the format check succeeds; a handler rejects the value by setting Valid to
        /// false on the shared arguments.
        /// </summary>
        public event EventHandler<ValidatingEventArgs> ValidatingValue;

        [Browsable(true)]
        public string ErrorText
        {
            get { return _errorText; }
            set { _errorText = value; }
        }

        /// <summary>
        ///     Checks the text and fires the ValidatingValue event if it has handlers.
        /// </summary>
        /// <returns>Function return true if text format valid otherwise function returns false.</returns>
        public bool IsValid()
        {
            // Short-circuits, so ValidatingValue handlers run only for text that already passes
            // the subclass's format check.
            return InternalIsValid() && FireValidatingValue();
        }

        protected abstract bool InternalIsValid();

        protected override void Dispose(bool disposing)
        {
            if (disposing && _errorProvider != null)
                _errorProvider.Dispose();
            base.Dispose(disposing);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // The error state is updated before base raises TextChanged, so TextChanged handlers
            // already see the icon matching the new text.
            UpdateErrorProvider(!IsValid());
            base.OnTextChanged(e);
        }

        private void UpdateErrorProvider(bool visible)
        {
            // No provider is created just to clear an error, so a control whose text has always
            // been valid never allocates one.
            if (!visible && _errorProvider == null)
                return;

            if (_errorProvider == null)
            {
                _errorProvider = new ErrorProvider {BlinkStyle = ErrorBlinkStyle.NeverBlink};
            }

            if (visible)
            {
                _errorProvider.SetIconAlignment(this, ErrorIconAlignment.MiddleRight);
                _errorProvider.SetIconPadding(this, 2);
                // Alignment and padding are reapplied each time an error is shown, placing the
                // icon two pixels to the right of the box's middle.
                _errorProvider.SetError(this, string.IsNullOrEmpty(ErrorText) ? Resources.StrictEditInvalidValue : ErrorText);
            }
            else
            {
                // Clear removes the error from every control on this provider, which here is only
                // this control.
                _errorProvider.Clear();
            }
        }

        private bool FireValidatingValue()
        {
            if (ValidatingValue != null)
            {
                // Valid starts true, so handlers that don't touch it accept the value; with
                // several handlers they share one instance and the last write wins.
                var eventArgs = new ValidatingEventArgs {Valid = true};
                ValidatingValue(this, eventArgs);

                return eventArgs.Valid;
            }

            // With no subscribers the event check has nothing to reject, so it counts as passing.
            return true;
        }
    }
}
