/*
 * Options page with four track bars, one per priority rate, each ranging from 0 to 100. AddRate
 * builds each row from a caption, the track bar and a TrackBarLabel tied to it. LoadOptions clamps
 * the stored rates into the bars' range before setting them, and SaveOptions writes the bar
 * positions back unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using TeachMe.Application.Controls;

namespace TeachMe.Application.Forms.Options
{
    /// <summary>
    /// The four priority rates by which Root weighs the entries of each priority when it picks the
    /// next one.
    /// </summary>
    public class Priorities : OptionsControl
    {
        private TeachMe.Application.Controls.CaptionGroup captionGroup1;
        private TrackBar tbVeryLow;
        private TrackBar tbLow;
        private TrackBar tbNormal;
        private TrackBar tbHigh;

        public Priorities()
        {
            InitializeComponent();
        }

        #region Option page methods implementations

        internal override void LoadOptions()
        {
            // Clamped first because setting a TrackBar Value outside Minimum..Maximum throws.
            this.tbVeryLow.Value = Clamp(this.tbVeryLow, UserSettings.VeryLowPriorityRate.Value);
            this.tbLow.Value = Clamp(this.tbLow, UserSettings.LowPriorityRate.Value);
            this.tbNormal.Value = Clamp(this.tbNormal, UserSettings.NormalPriorityRate.Value);
            this.tbHigh.Value = Clamp(this.tbHigh, UserSettings.HighPriorityRate.Value);
        }

        internal override void SaveOptions()
        {
            // Stored as the plain bar position, 0 to 100.
            UserSettings.VeryLowPriorityRate.Value = this.tbVeryLow.Value;
            UserSettings.LowPriorityRate.Value = this.tbLow.Value;
            UserSettings.NormalPriorityRate.Value = this.tbNormal.Value;
            UserSettings.HighPriorityRate.Value = this.tbHigh.Value;
        }

        /// <summary>
        /// Minimum stays at its default 0 and Maximum is 100, so a stored 120 loads as 100 and -5
        /// as 0.
        /// </summary>
        private static int Clamp(TrackBar trackBar, int value)
        {
            return Math.Max(trackBar.Minimum, Math.Min(trackBar.Maximum, value));
        }

        #endregion

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.captionGroup1 = new TeachMe.Application.Controls.CaptionGroup();
            this.SuspendLayout();
            // 
            // captionGroup1
            // 
            this.captionGroup1.Caption = Properties.Resources.Priorities;
            this.captionGroup1.Dock = DockStyle.Top;
            this.captionGroup1.Name = "captionGroup1";
            this.captionGroup1.Size = new Size(400, 210);
            this.tbVeryLow = AddRate(Properties.Resources.VeryLowPriority, 0);
            this.tbLow = AddRate(Properties.Resources.LowPriority, 1);
            this.tbNormal = AddRate(Properties.Resources.NormalPriority, 2);
            this.tbHigh = AddRate(Properties.Resources.HighPriority, 3);
            // 
            // Priorities
            // 
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.captionGroup1);
            this.Name = "Priorities";
            this.Size = new Size(400, 300);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One row of the group: a caption, a track bar of 0..100 and the label showing its value.
        /// </summary>
        private TrackBar AddRate(string caption, int row)
        {
            // Rows are 42 pixels apart and the caption sits 8 pixels lower than its bar; row 3
            // gives a bar at y 161 and a caption at y 169.
            int y = 35 + row * 42;
            var label = new Label { AutoSize = true, Location = new Point(10, y + 8), Text = caption };
            var trackBar = new TrackBar
                               {
                                   Location = new Point(130, y),
                                   Size = new Size(200, 45),
                                   Maximum = 100,
                                   TickStyle = TickStyle.None,
                                   LargeChange = 10
                               };
            var trackBarLabel = new TrackBarLabel { AutoSize = true };
            this.captionGroup1.Controls.Add(label);
            this.captionGroup1.Controls.Add(trackBar);
            this.captionGroup1.Controls.Add(trackBarLabel);
            // Ties the label to this bar, whose value it shows.
            trackBarLabel.TrackBar = trackBar;
            return trackBar;
        }

        #endregion
    }
}
