/*
 * Keeps each form's last normal position and size in the machine settings, matched by the form's
 * Name. Lock applies any stored bounds right away and hooks Closing. On Closing the bounds are
 * written back inside an Edit scope, and a record is added the first time a form closes. Both
 * steps look the record up with Find, which returns the first match.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TeachMe.Application.Configuration
{
    /// <summary>
    /// Location and size of a form, stored per form name in the machine settings.
    /// </summary>
    public class WindowProportions
    {
        public string FormName { get; set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        /// <summary>
        /// Restores the stored bounds now and stores the bounds again when the form closes.
        /// </summary>
        public static void Lock(Form form, MachineSettings machineSettings)
        {
            var proportions = Find(form, machineSettings);
            if (proportions != null)
            {
                // Without Manual, the form's start position setting would replace the assigned
                // Location.
                form.StartPosition = FormStartPosition.Manual;
                form.Location = proportions.Location;
                form.Size = proportions.Size;
            }
            form.Closing += (e, m) => SaveProportions(form, machineSettings);
        }

        private static WindowProportions Find(Form form, MachineSettings machineSettings)
        {
            return machineSettings.WindowsProportions.Find(p => p.FormName == form.Name);
        }

        private static void SaveProportions(Form form, MachineSettings machineSettings)
        {
            // A maximized or minimized form saves its RestoreBounds, so the next opening brings
            // back the normal-size window and not the maximized one.
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            using (machineSettings.Edit())
            {
                var proportions = Find(form, machineSettings);
                if (proportions == null)
                {
                    proportions = new WindowProportions { FormName = form.Name };
                    machineSettings.WindowsProportions.Add(proportions);
                }
                proportions.Location = bounds.Location;
                proportions.Size = bounds.Size;
            }
        }
    }
}
