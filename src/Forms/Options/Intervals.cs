/*
 * Options page for the timer intervals and for the number lists that the suspend and entry-count
 * menus offer. InitializeComponent builds six rows inside one caption group: four number boxes and
 * two text boxes, each with a label placed by its row index. LoadOptions copies the user settings
 * into the controls, clamping numbers to each box's range, and SaveOptions writes them back,
 * turning each list into numbers joined by semicolons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TeachMe.Application.Forms.Options
{
    /// <summary>
    /// The intervals that Root's timers use and the lists that the Suspend and Entries on screen
    /// menus offer.
    /// </summary>
    public class Intervals : OptionsControl
    {
        private TeachMe.Application.Controls.CaptionGroup captionGroup1;
        private NumericUpDown nudNewEntryInterval;
        private NumericUpDown nudHintInterval;
        private NumericUpDown nudTurboModeInterval;
        private NumericUpDown nudHotkeySuspendInterval;
        private TextBox tbSuspendIntervals;
        private TextBox tbMaxEntriesNumbers;

        public Intervals()
        {
            InitializeComponent();
        }

        #region Option page methods implementations

        internal override void LoadOptions()
        {
            // Values go through SetValue because a NumericUpDown rejects a Value outside
            // Minimum..Maximum with an exception.
            SetValue(this.nudNewEntryInterval, UserSettings.NewEntryInterval.Value);
            SetValue(this.nudHintInterval, UserSettings.HintInterval.Value);
            SetValue(this.nudTurboModeInterval, UserSettings.TurboModeInterval.Value);
            SetValue(this.nudHotkeySuspendInterval, UserSettings.HotkeySuspendInterval.Value);
            this.tbSuspendIntervals.Text = UserSettings.SuspendIntervals.Value;
            this.tbMaxEntriesNumbers.Text = UserSettings.MaxEntriesNumbers.Value;
        }

        internal override void SaveOptions()
        {
            // The boxes keep no decimal places, so the cast from decimal only changes the type.
            UserSettings.NewEntryInterval.Value = (int) this.nudNewEntryInterval.Value;
            UserSettings.HintInterval.Value = (int) this.nudHintInterval.Value;
            UserSettings.TurboModeInterval.Value = (int) this.nudTurboModeInterval.Value;
            UserSettings.HotkeySuspendInterval.Value = (int) this.nudHotkeySuspendInterval.Value;
            // Kept in the "10; 30; 60" form that the menus parse; anything but numbers is dropped.
            UserSettings.SuspendIntervals.Value = String.Join("; ", Utilities.ParseToNumbers(this.tbSuspendIntervals.Text));
            UserSettings.MaxEntriesNumbers.Value = String.Join("; ", Utilities.ParseToNumbers(this.tbMaxEntriesNumbers.Text));
        }

        /// <summary>
        /// Clamps into the box's range; with Minimum 1 and Maximum 600, a stored 0 loads as 1 and
        /// 900 as 600.
        /// </summary>
        private static void SetValue(NumericUpDown numericUpDown, int value)
        {
            numericUpDown.Value = Math.Max(numericUpDown.Minimum, Math.Min(numericUpDown.Maximum, value));
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Row indexes 0 to 5 set each control's vertical place; see AddLabel and AddNumber.
        /// </summary>
        private void InitializeComponent()
        {
            this.captionGroup1 = new TeachMe.Application.Controls.CaptionGroup();
            this.SuspendLayout();
            // 
            // captionGroup1
            // 
            this.captionGroup1.Caption = Properties.Resources.Intervals;
            this.captionGroup1.Dock = DockStyle.Top;
            this.captionGroup1.Name = "captionGroup1";
            this.captionGroup1.Size = new Size(400, 250);
            this.nudNewEntryInterval = AddNumber(Properties.Resources.IntervalsNewEntry, 0, 1440);
            this.nudHintInterval = AddNumber(Properties.Resources.IntervalsHint, 1, 600);
            this.nudTurboModeInterval = AddNumber(Properties.Resources.IntervalsTurboMode, 2, 600);
            this.nudHotkeySuspendInterval = AddNumber(Properties.Resources.IntervalsHotkeySuspend, 3, 1440);
            this.tbSuspendIntervals = AddList(Properties.Resources.IntervalsSuspendList, 4);
            this.tbMaxEntriesNumbers = AddList(Properties.Resources.IntervalsMaxEntriesList, 5);
            // 
            // Intervals
            // 
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.captionGroup1);
            this.Name = "Intervals";
            this.Size = new Size(400, 300);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rows are 34 pixels apart; the label sits 3 pixels below its control, so row 2 puts the
        /// label at y 106 and its control at y 103.
        /// </summary>
        private Label AddLabel(string caption, int row)
        {
            var label = new Label
                            {
                                AutoEllipsis = true,
                                Location = new Point(10, 38 + row * 34),
                                Size = new Size(250, 20),
                                Text = caption
                            };
            this.captionGroup1.Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Minimum is 1 for every box, so no interval can be saved as zero.
        /// </summary>
        private NumericUpDown AddNumber(string caption, int row, int maximum)
        {
            AddLabel(caption, row);
            var numericUpDown = new NumericUpDown
                                    {
                                        Location = new Point(265, 35 + row * 34),
                                        Size = new Size(70, 20),
                                        Minimum = 1,
                                        Maximum = maximum
                                    };
            this.captionGroup1.Controls.Add(numericUpDown);
            return numericUpDown;
        }

        /// <summary>
        /// Anchored right, so the list box widens when the page does.
        /// </summary>
        private TextBox AddList(string caption, int row)
        {
            AddLabel(caption, row);
            var textBox = new TextBox
                              {
                                  Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                                  Location = new Point(265, 35 + row * 34),
                                  Size = new Size(125, 20)
                              };
            this.captionGroup1.Controls.Add(textBox);
            return textBox;
        }

        #endregion
    }
}
