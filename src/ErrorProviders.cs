/*
 * Keeps a pool of ErrorProvider instances so that several controls can show an invalid-value icon
 * at once, one provider per flagged control. Clear hides every error and marks each provider free
 * for reuse without removing it from the pool. Count reports how many controls are currently
 * flagged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TeachMe.Application.Properties;

namespace TeachMe.Application
{
    public class ErrorProviders
    {
        private class ErrorProviderInfo
        {
            public ErrorProvider Provider { get; set; }
            public bool Used { get; set; }
        }

        /// <summary>
        /// Grows but never shrinks; providers freed by Clear are reused before new ones are
        /// created.
        /// </summary>
        private List<ErrorProviderInfo> _errors = new List<ErrorProviderInfo>();

        public void AddError(Control ctrl)
        {
            // Reuses the first free provider. Example: add three errors, Clear, then add one; the
            // first provider is reused, Count is 1 and the pool still holds three.
            foreach (var error in _errors)
            {
                if (!error.Used)
                {
                    error.Provider.SetError(ctrl, Resources.StrictEditInvalidValue);
                    error.Used = true;
                    return;
                }
            }

            // Created only when every pooled provider is in use.
            var provider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            provider.SetError(ctrl, Resources.StrictEditInvalidValue);

            _errors.Add(new ErrorProviderInfo { Provider = provider, Used = true });
        }

        public void Clear()
        {
            foreach (var error in _errors)
            {
                error.Provider.Clear();
                error.Used = false;
            }
        }

        public int Count
        {
            // Counts only providers marked in use, not the pool's size.
            get { return _errors.Count(x => x.Used); }
        }
    }
}
