/*
 * Builds a fixed-size options form whose constructor copies four values from the static Settings
 * into its controls. Only the OK button's Click handler copies them back, so the controls act as a
 * scratch copy until then. Cancel has no handler; closing by Cancel, Escape or the title bar
 * leaves Settings untouched.
 */
using System;
using System.Windows.Forms;
using CD_Creator;

/// <summary>
/// Lets the user set the options kept in Settings. OK stores them, Cancel leaves Settings as they
/// were; MainForm saves them with the other settings when it closes.
/// </summary>
public class OptionsDialog : System.Windows.Forms.Form
{
	private System.Windows.Forms.Label lblTempPath;
	private System.Windows.Forms.TextBox txtTempPath;
	private System.Windows.Forms.CheckBox chkPrependWord;
	private System.Windows.Forms.CheckBox chkShowAllDevices;
	private System.Windows.Forms.CheckBox chkAllowAddressEdit;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.ToolTip toolTip;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	public OptionsDialog()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();

		// Values are read once, when the dialog is built, so a change to Settings while it is open
		// is not shown.
		txtTempPath.Text = Settings.TemponaryPath;
		chkPrependWord.Checked = Settings.PrependWord;
		chkShowAllDevices.Checked = Settings.ShowAllDevices;
		chkAllowAddressEdit.Checked = Settings.AllowAddressEdit;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.lblTempPath = new System.Windows.Forms.Label();
		this.txtTempPath = new System.Windows.Forms.TextBox();
		this.chkPrependWord = new System.Windows.Forms.CheckBox();
		this.chkShowAllDevices = new System.Windows.Forms.CheckBox();
		this.chkAllowAddressEdit = new System.Windows.Forms.CheckBox();
		this.btnOK = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.SuspendLayout();
		// 
		// lblTempPath
		// 
		this.lblTempPath.Location = new System.Drawing.Point(8, 11);
		this.lblTempPath.Name = "lblTempPath";
		this.lblTempPath.Size = new System.Drawing.Size(96, 16);
		this.lblTempPath.TabIndex = 0;
		this.lblTempPath.Text = "Temporary folder";
		// 
		// txtTempPath
		// 
		this.txtTempPath.Location = new System.Drawing.Point(104, 8);
		this.txtTempPath.Name = "txtTempPath";
		this.txtTempPath.Size = new System.Drawing.Size(288, 20);
		this.txtTempPath.TabIndex = 1;
		this.txtTempPath.Text = "";
		this.toolTip.SetToolTip(this.txtTempPath, "The folder for the temporary track files while burning. Empty or \".\" means the program folder");
		// 
		// chkPrependWord
		// 
		this.chkPrependWord.Location = new System.Drawing.Point(8, 40);
		this.chkPrependWord.Name = "chkPrependWord";
		this.chkPrependWord.Size = new System.Drawing.Size(384, 16);
		this.chkPrependWord.TabIndex = 2;
		this.chkPrependWord.Text = "Write two zero bytes before each ATRI header";
		this.toolTip.SetToolTip(this.chkPrependWord, "Prepend a zero word to the header of the boot and program tracks");
		// 
		// chkShowAllDevices
		// 
		this.chkShowAllDevices.Location = new System.Drawing.Point(8, 64);
		this.chkShowAllDevices.Name = "chkShowAllDevices";
		this.chkShowAllDevices.Size = new System.Drawing.Size(384, 16);
		this.chkShowAllDevices.TabIndex = 3;
		this.chkShowAllDevices.Text = "Show all devices on the bus";
		this.toolTip.SetToolTip(this.chkShowAllDevices, "List every device when burning, not only the CD recorders");
		// 
		// chkAllowAddressEdit
		// 
		this.chkAllowAddressEdit.Location = new System.Drawing.Point(8, 88);
		this.chkAllowAddressEdit.Name = "chkAllowAddressEdit";
		this.chkAllowAddressEdit.Size = new System.Drawing.Size(384, 16);
		this.chkAllowAddressEdit.TabIndex = 4;
		this.chkAllowAddressEdit.Text = "Allow editing of auto-detected addresses";
		this.toolTip.SetToolTip(this.chkAllowAddressEdit, "Let the load and run addresses found in a file be changed by hand");
		// 
		// btnOK
		// 
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOK.Location = new System.Drawing.Point(232, 120);
		this.btnOK.Name = "btnOK";
		this.btnOK.Size = new System.Drawing.Size(72, 24);
		this.btnOK.TabIndex = 5;
		this.btnOK.Text = "OK";
		this.toolTip.SetToolTip(this.btnOK, "Keep the options");
		this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(320, 120);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(72, 24);
		this.btnCancel.TabIndex = 6;
		this.btnCancel.Text = "Cancel";
		this.toolTip.SetToolTip(this.btnCancel, "Leave the options as they were");
		// 
		// OptionsDialog
		// 
		this.AcceptButton = this.btnOK;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(400, 152);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.btnCancel,
			this.btnOK,
			this.chkAllowAddressEdit,
			this.chkShowAllDevices,
			this.chkPrependWord,
			this.txtTempPath,
			this.lblTempPath});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OptionsDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Options";
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Runs on a click and on Enter, since btnOK is the AcceptButton. Its DialogResult of OK closes
	/// a modal dialog once this returns.
	/// </summary>
	private void btnOK_Click(object sender, System.EventArgs e)
	{
		// The text is stored exactly as typed, with no trimming or check. The tooltip says empty
		// or "." means the program folder.
		Settings.TemponaryPath = txtTempPath.Text;
		Settings.PrependWord = chkPrependWord.Checked;
		Settings.ShowAllDevices = chkShowAllDevices.Checked;
		Settings.AllowAddressEdit = chkAllowAddressEdit.Checked;
	}
}
