/*
 * Opens OptionsDialog twice against the static Settings. The first time the test edits every
 * control and clicks OK; the second it edits them back and clicks Cancel. Settings must hold the
 * OK values after both.
 */
using System.Windows.Forms;
using Xunit;
using CD_Creator;

namespace CdCreator.Tests
{
	public class OptionsDialogTests
	{
		static T Get<T>(Form form, string name) where T : Control
		{
			// Looks a control up by its designer Name; a name not found gives null.
			return (T)form.Controls[name];
		}

		[Fact]
		public void OkStoresTheValuesAndCancelLeavesSettingsAsTheyWere()
		{
			Settings.TemponaryPath = "";
			Settings.PrependWord = true;
			Settings.ShowAllDevices = false;
			Settings.AllowAddressEdit = false;

			OptionsDialog dialog = new OptionsDialog();
			// Show, not ShowDialog, so the test can drive the controls without blocking;
			// PerformClick raises Click.
			dialog.Show();
			Assert.Equal("", Get<TextBox>(dialog, "txtTempPath").Text);
			Assert.True(Get<CheckBox>(dialog, "chkPrependWord").Checked);
			Get<TextBox>(dialog, "txtTempPath").Text = "/tmp";
			Get<CheckBox>(dialog, "chkPrependWord").Checked = false;
			Get<CheckBox>(dialog, "chkShowAllDevices").Checked = true;
			Get<CheckBox>(dialog, "chkAllowAddressEdit").Checked = true;
			Get<Button>(dialog, "btnOK").PerformClick();
			dialog.Close();

			Assert.Equal("/tmp", Settings.TemponaryPath);
			Assert.False(Settings.PrependWord);
			Assert.True(Settings.ShowAllDevices);
			Assert.True(Settings.AllowAddressEdit);

			dialog = new OptionsDialog();
			dialog.Show();
			// The new dialog starts from the values the OK click stored.
			Assert.True(Get<CheckBox>(dialog, "chkAllowAddressEdit").Checked);
			Get<TextBox>(dialog, "txtTempPath").Text = "";
			Get<CheckBox>(dialog, "chkPrependWord").Checked = true;
			Get<CheckBox>(dialog, "chkShowAllDevices").Checked = false;
			Get<CheckBox>(dialog, "chkAllowAddressEdit").Checked = false;
			// Cancel has no Click handler, so none of these edits reach Settings.
			Get<Button>(dialog, "btnCancel").PerformClick();
			dialog.Close();

			Assert.Equal("/tmp", Settings.TemponaryPath);
			Assert.False(Settings.PrependWord);
			Assert.True(Settings.ShowAllDevices);
			Assert.True(Settings.AllowAddressEdit);
		}
	}
}
