/*
 * Copies the import settings (excluded words, minimum word length, regex flag) from Root into the
 * controls on load and back on save.
 */
using System.Windows.Forms;

namespace TeachMe.Application.Forms.Options
{
	public partial class Import : OptionsControl
	{
		public Import()
		{
			InitializeComponent();
		}

		#region Overrides of OptionsControl

		internal override void LoadOptions()
		{
			tbImportExcludes.Text = Root.ImportExcludes.Words.Value;
			// A value outside the track bar's Minimum..Maximum range throws
			// ArgumentOutOfRangeException.
			tbMinimalWordLen.Value = Root.UserSettings.MinImportedWordLen.Value;
			cbUseRegExForExcludedWords.Checked = Root.UserSettings.UseRegExForExcludedWords.Value;
		}

		internal override void SaveOptions()
		{
			Root.ImportExcludes.Words.Value = tbImportExcludes.Text;
			Root.UserSettings.MinImportedWordLen.Value = tbMinimalWordLen.Value;
			Root.UserSettings.UseRegExForExcludedWords.Value = cbUseRegExForExcludedWords.Checked;
		}

		#endregion
	}
}
