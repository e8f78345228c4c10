/*
 * Remembers DataGridView column widths in MachineSettings, keyed by form name and grid name, as a
 * comma-separated list of integers. Lock applies the stored widths and hooks the form's Closing
 * event, so the current widths are written back when the form closes.
 */
using System.Text;
using System.Windows.Forms;

namespace TeachMe.Application.Configuration {
	public class GridProportions {

		public string ParentFormName { get; set; }

		public string Name { get; set; }

		public string Columns { get; set; }

		public static void Lock(Form parentForm, DataGridView grid, MachineSettings machineSettings) {
			foreach (var proportions in machineSettings.GridsProportions) {
				if ((proportions.ParentFormName == parentForm.Name) && (proportions.Name == grid.Name)) {
					string[] values = proportions.Columns.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < grid.Columns.Count; i++) {
						// If fewer widths are stored than there are columns, the remaining columns
						// keep their widths; extra widths are ignored, and a non-numeric entry
						// makes int.Parse throw.
						if (values.Length <= i) {
							break;
						}
						string value = values[i];
						grid.Columns[i].Width = int.Parse(value);
					}
				}
			}
			parentForm.Closing += (e, m) => SaveProportions(parentForm, grid, machineSettings);
		} // Lock
		
		private static void SaveProportions(Control parent, DataGridView grid, MachineSettings machineSettings) {
			GridProportions proportions = null;
			foreach (var p in machineSettings.GridsProportions) {
				if ((p.ParentFormName == parent.Name) && (p.Name == grid.Name)) {
					proportions = p;
				}
			}
			// Edit checks the settings out and back in, so the change is saved unless an outer
			// check-out is still open; for example, widths 120, 80 and 200 are stored as
			// "120,80,200".
			using (machineSettings.Edit()) {
				if (proportions == null) {
					proportions = new GridProportions();
					proportions.ParentFormName = parent.Name;
					proportions.Name = grid.Name;
					machineSettings.GridsProportions.Add(proportions);
				}
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < grid.Columns.Count; i++) {
					if (i > 0) {
						sb.Append(",");
					}
					sb.Append(grid.Columns[i].Width);

				}
				proportions.Columns = sb.ToString();
			}
		} // SaveProportions
	}

}
