/*
 * Base for option pages: it holds the Root that pages read settings through and defines empty
 * LoadOptions and SaveOptions for pages to override.
 */
using System;
using System.Windows.Forms;

using TeachMe.Application.Controls;
using TeachMe.Application.Configuration;

namespace TeachMe.Application.Forms.Options
{
    public class OptionsControl : UserControl
    {
        private Root _root;

        /// <summary>
        /// Refreshes every TrackBarLabel on the page when it loads, so their text matches track bar
        /// values set before display.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            foreach (TrackBarLabel trackBarLabel in Utilities.GetControls<TrackBarLabel>(this))
            {
                trackBarLabel.UpdateText();
            }
        }

        #region Properties

        public UserSettings UserSettings
        {
            // Dereferences Root, so Root must be assigned before any page reads settings.
            get { return Root.UserSettings; }
        }

        public Root Root
        {
            get { return _root; }
            set { _root = value; }
        }
        
        #endregion Properties

        #region Virtual methods

        internal virtual void LoadOptions() { }
        internal virtual void SaveOptions() { }

        #endregion       
    }
}
