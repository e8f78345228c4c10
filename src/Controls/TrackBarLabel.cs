using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TeachMe.Application.Controls
{
    /// <summary>
    /// Label with TrackBar data representation.
    /// </summary>
    public class TrackBarLabel : Label
    {
        /// <summary>
        /// Label that shows a TrackBar's value with an optional unit and keeps itself just right of
        /// the bar.
        /// </summary>
        private TrackBar _trackBar;
        private string _unit;

        [Localizable(true)]
        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// TrackBar instance to represent data from.
        /// </summary>
        public TrackBar TrackBar
        {
            get { return _trackBar; }
            set
            {
                // A replaced bar no longer updates this label.
                if (_trackBar != null)
                    _trackBar.ValueChanged -= OnTrackBarValueChanged;
                _trackBar = value;
                if (_trackBar != null)
                {
                    _trackBar.ValueChanged += OnTrackBarValueChanged;
                    UpdateText();
                }
            }
        }

        private void OnTrackBarValueChanged(object sender, EventArgs e)
        {
            UpdateText();
        }

        /// <summary>
        /// Updates label text with current TrackBar value.
        /// </summary>
        public void UpdateText()
        {
            // A value of 5 with Unit "s" gives "5 s"; with no unit just "5".
            Text = _trackBar.Value + (string.IsNullOrEmpty(_unit) ? string.Empty : string.Format(" {0}", _unit));
            // Centred vertically on the bar and shifted up 2 pixels.
            Location = new Point(_trackBar.Location.X + _trackBar.Width, _trackBar.Location.Y + (_trackBar.Height / 2) - (Height / 2) - 2);
        }
    }
}
