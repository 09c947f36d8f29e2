/*
 * Lets the user pick a CD recorder and a burn speed, then blank a CD-RW or burn the given layout,
 * showing the recorder's output in a list. The constructor connects a CdRecord to the error and
 * standard output handlers. The load handler fills both combo boxes from Settings, and each
 * selection pushes the choice into the CdRecord and back into Settings. Both action handlers clear
 * the list, run synchronously under a wait cursor, and report a nonzero result or an exception in
 * red and in a message box.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CdCreator;
using CD_Creator;
using AtariST.CDCreator;

public class BurnCdForm : Form
{
    private Button		btnExit;
    private Button		btnBlankCD;
    private ListView 		lstOutput;
    private ColumnHeader	colOutput;
    private ComboBox 		cmbDevices;
    private Label 		lblDevice;
    private Button 		btnBurnCd;
    private CheckBox		chkShowAll;
    private Label               lblBurnSpeed;
    private ComboBox            cmbBurnSpeed;
    private Label	        lblBurnSpeedRemark;
    private ToolTip		toolTip;

    /// <summary>
    /// Only these speeds are offered, so a saved Settings.BurnSpeed that is not in this list leaves
    /// the speed box unselected.
    /// </summary>
    private readonly int[] 	m_burnSpeeds = new int[] { 1,2,4,8,16,20,24,32,40,48 };
    private CdLayout		m_cdLayout = null;
    private CdRecord		m_cdRecord = null;
    private System.ComponentModel.IContainer components;

    public BurnCdForm(CdLayout layout)  {
	InitializeComponent();
	
	m_cdLayout = layout;
	// The recorder reports through these two callbacks, so its output reaches lstOutput for both
	// blanking and burning.
	m_cdRecord = new CdRecord(new ErrorOutputDelegate(ProcessErrorOutput),
				  new StandardOutputDelegate(ProcessStandardOutput));

    }

    private void BurnCdForm_Load(object sender, EventArgs e) {
	foreach (int burnSpeed in m_burnSpeeds) {
	    cmbBurnSpeed.Items.Add(burnSpeed);
	    // Setting SelectedIndex here raises cmbBurnSpeed_SelectedIndexChanged, which applies the
	    // speed to m_cdRecord and writes it back to Settings.
	    if (burnSpeed == Settings.BurnSpeed)
		cmbBurnSpeed.SelectedIndex = cmbBurnSpeed.Items.Count - 1; 
	}

	ArrayList devs = m_cdRecord.AvailableDevices(Settings.ShowAllDevices);
	foreach (CdRecord.CdDevice dev in devs) {
	    cmbDevices.Items.Add(dev);
	    if (dev.Device == Settings.Device)
		cmbDevices.SelectedIndex = cmbDevices.Items.Count - 1;
	}

	// without devices, blanking is not possible
	if (devs.Count < 1) {
		// Returning here skips the first-device fallback below, so with no devices nothing is
		// selected and no device is pushed into m_cdRecord.
		btnBlankCD.Enabled = false;
		return;
	}

	// if we don't have a device yet, let's just pick the first one
	if (cmbDevices.SelectedIndex == -1)
	    cmbDevices.SelectedIndex = 0;

    }

    protected override void Dispose( bool disposing) {
	if (disposing && components != null)
	    components.Dispose();

	base.Dispose( disposing );
    }

    private void InitializeComponent() {
        this.components = new System.ComponentModel.Container();
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BurnCdForm));
        this.btnExit = new System.Windows.Forms.Button();
        this.btnBlankCD = new System.Windows.Forms.Button();
        this.lstOutput = new System.Windows.Forms.ListView();
        this.colOutput = new System.Windows.Forms.ColumnHeader();
        this.cmbDevices = new System.Windows.Forms.ComboBox();
        this.lblDevice = new System.Windows.Forms.Label();
        this.btnBurnCd = new System.Windows.Forms.Button();
        this.chkShowAll = new System.Windows.Forms.CheckBox();
        this.lblBurnSpeed = new System.Windows.Forms.Label();
        this.cmbBurnSpeed = new System.Windows.Forms.ComboBox();
        this.lblBurnSpeedRemark = new System.Windows.Forms.Label();
        this.toolTip = new System.Windows.Forms.ToolTip(this.components);
        this.SuspendLayout();
        // 
        // btnExit
        // 
        this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnExit.Location = new System.Drawing.Point(248, 80);
        this.btnExit.Name = "btnExit";
        this.btnExit.Size = new System.Drawing.Size(104, 24);
        this.btnExit.TabIndex = 8;
        this.btnExit.Text = "Exit";
        this.toolTip.SetToolTip(this.btnExit, "I won\'t say anything about this");
        // 
        // btnBlankCD
        // 
        this.btnBlankCD.Location = new System.Drawing.Point(8, 80);
        this.btnBlankCD.Name = "btnBlankCD";
        this.btnBlankCD.Size = new System.Drawing.Size(104, 24);
        this.btnBlankCD.TabIndex = 6;
        this.btnBlankCD.Text = "Blank CD-RW";
        this.toolTip.SetToolTip(this.btnBlankCD, "Blank CD-RW disk. Since a Jaguar can\'t read CD-RW, this feature is only for easin" +
                "g testing and debugging of the burn process on CD-RWs only");
        this.btnBlankCD.Click += new System.EventHandler(this.btnBlankCD_Click);
        // 
        // lstOutput
        // 
        this.lstOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lstOutput.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                    this.colOutput});
        this.lstOutput.Location = new System.Drawing.Point(8, 120);
        this.lstOutput.Name = "lstOutput";
        this.lstOutput.Size = new System.Drawing.Size(440, 120);
        this.lstOutput.TabIndex = 9;
        this.toolTip.SetToolTip(this.lstOutput, "The output of CD-Record");
        this.lstOutput.View = System.Windows.Forms.View.Details;
        this.lstOutput.Layout += new System.Windows.Forms.LayoutEventHandler(this.lstOutput_Layout);
        // 
        // colOutput
        // 
        this.colOutput.Text = "CD-Record output";
        this.colOutput.Width = 342;
        // 
        // cmbDevices
        // 
        this.cmbDevices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.cmbDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbDevices.Location = new System.Drawing.Point(80, 8);
        this.cmbDevices.Name = "cmbDevices";
        this.cmbDevices.Size = new System.Drawing.Size(368, 21);
        this.cmbDevices.TabIndex = 1;
        this.toolTip.SetToolTip(this.cmbDevices, "Select the CD-Burner to use");
        this.cmbDevices.SelectedIndexChanged += new System.EventHandler(this.cmbDevices_SelectedIndexChanged);
        // 
        // lblDevice
        // 
        this.lblDevice.Location = new System.Drawing.Point(8, 8);
        this.lblDevice.Name = "lblDevice";
        this.lblDevice.Size = new System.Drawing.Size(72, 16);
        this.lblDevice.TabIndex = 0;
        this.lblDevice.Text = "CD-R device";
        // 
        // btnBurnCd
        // 
        this.btnBurnCd.Location = new System.Drawing.Point(128, 80);
        this.btnBurnCd.Name = "btnBurnCd";
        this.btnBurnCd.Size = new System.Drawing.Size(104, 24);
        this.btnBurnCd.TabIndex = 7;
        this.btnBurnCd.Text = "Burn CD";
        this.toolTip.SetToolTip(this.btnBurnCd, "Burn the CD stupid!");
        this.btnBurnCd.Click += new System.EventHandler(this.btnBurnCd_Click);
        // 
        // chkShowAll
        // 
        this.chkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.chkShowAll.Location = new System.Drawing.Point(8, 56);
        this.chkShowAll.Name = "chkShowAll";
        this.chkShowAll.Size = new System.Drawing.Size(440, 16);
        this.chkShowAll.TabIndex = 5;
        this.chkShowAll.Text = "Show all CD-Record output";
        this.toolTip.SetToolTip(this.chkShowAll, "Show most of CD-Records output. (For debugging only)");
        // 
        // lblBurnSpeed
        // 
        this.lblBurnSpeed.Location = new System.Drawing.Point(8, 32);
        this.lblBurnSpeed.Name = "lblBurnSpeed";
        this.lblBurnSpeed.Size = new System.Drawing.Size(72, 16);
        this.lblBurnSpeed.TabIndex = 2;
        this.lblBurnSpeed.Text = "Burn speed";
        // 
        // cmbBurnSpeed
        // 
        this.cmbBurnSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbBurnSpeed.Location = new System.Drawing.Point(80, 32);
        this.cmbBurnSpeed.Name = "cmbBurnSpeed";
        this.cmbBurnSpeed.Size = new System.Drawing.Size(80, 21);
        this.cmbBurnSpeed.TabIndex = 3;
        this.toolTip.SetToolTip(this.cmbBurnSpeed, "Select the burning speed. High speeds can produce unreliable Jaguar CD\'s. Use 2 s" +
                "peed to be save");
        this.cmbBurnSpeed.SelectedIndexChanged += new System.EventHandler(this.cmbBurnSpeed_SelectedIndexChanged);
        // 
        // lblBurnSpeedRemark
        // 
        this.lblBurnSpeedRemark.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.lblBurnSpeedRemark.Location = new System.Drawing.Point(168, 32);
        this.lblBurnSpeedRemark.Name = "lblBurnSpeedRemark";
        this.lblBurnSpeedRemark.Size = new System.Drawing.Size(280, 16);
        this.lblBurnSpeedRemark.TabIndex = 4;
        this.lblBurnSpeedRemark.Text = "High speeds may be unreliable. Use 2 speed.";
        // 
        // BurnCdForm
        // 
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
        this.CancelButton = this.btnExit;
        this.ClientSize = new System.Drawing.Size(456, 245);
        this.Controls.Add(this.lblBurnSpeedRemark);
        this.Controls.Add(this.lblBurnSpeed);
        this.Controls.Add(this.cmbBurnSpeed);
        this.Controls.Add(this.chkShowAll);
        this.Controls.Add(this.btnBurnCd);
        this.Controls.Add(this.lblDevice);
        this.Controls.Add(this.cmbDevices);
        this.Controls.Add(this.lstOutput);
        this.Controls.Add(this.btnBlankCD);
        this.Controls.Add(this.btnExit);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "BurnCdForm";
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Burn CD";
        this.Load += new System.EventHandler(this.BurnCdForm_Load);
        this.ResumeLayout(false);
    }

    private void btnBlankCD_Click(object sender, EventArgs e) {
	lstOutput.Items.Clear();
	ListViewItem li = lstOutput.Items.Add("Blanking started...");
	li.EnsureVisible();
	try {
	    // The wait cursor is reset both after BlankCd returns and in the catch, so an exception
	    // does not leave it showing.
	    Cursor = Cursors.WaitCursor;
	    int blankResult = m_cdRecord.BlankCd();
	    Cursor = Cursors.Default;
	    string msg;
	    // Any nonzero result from BlankCd is treated as an error and shown as its numeric code.
	    if (blankResult != 0) {
		msg = string.Format("Error while blanking CD: {0}", blankResult);
		li = lstOutput.Items.Add(msg);
		li.ForeColor = Color.Red;
		li.EnsureVisible();
		MessageBox.Show(msg);
	    }
	    else { 
		msg = "CD-RW blanked successfully.";
		li = lstOutput.Items.Add(msg);
		li.EnsureVisible();
		MessageBox.Show(msg);
	    }
	}
	catch (Exception ex) {
	    Cursor = Cursors.Default;
	    string msg = "An exception occurred while blanking CD\n" + ex.Message;
	    li = lstOutput.Items.Add(msg);
	    li.ForeColor = Color.Red;
	    li.EnsureVisible();
	    MessageBox.Show(msg);
	}
    }

    private void ProcessErrorOutput(string output) {
	ListViewItem li = lstOutput.Items.Add(output);
	li.ForeColor = Color.Red;
	li.EnsureVisible();
	// Refresh repaints each new line at once, because the blank and burn handlers run
	// synchronously on the UI thread.
	lstOutput.Refresh();
    }

    private void ProcessStandardOutput(string output) {
	// Standard output is added in green only while chkShowAll is checked, whereas error output is
	// always shown.
	if (! chkShowAll.Checked)
	    return;

	ListViewItem li = lstOutput.Items.Add(output);
	li.ForeColor = Color.Green;
	li.EnsureVisible();
	lstOutput.Refresh();
    }
    private void ProcessInfoOutput(string output) {
	ListViewItem li = lstOutput.Items.Add(output);
	li.EnsureVisible();
	lstOutput.Refresh();
    }

    private void cmbDevices_SelectedIndexChanged(object sender, EventArgs e) {
	// The cast relies on every item added in BurnCdForm_Load being a CdRecord.CdDevice.
	m_cdRecord.Device = ((CdRecord.CdDevice)cmbDevices.SelectedItem).Device;	
	Settings.Device = m_cdRecord.Device;
    }

    private void cmbBurnSpeed_SelectedIndexChanged(object sender, EventArgs e) {
	m_cdRecord.BurnSpeed = (int)cmbBurnSpeed.SelectedItem;
	Settings.BurnSpeed = m_cdRecord.BurnSpeed;
    }

    private void btnBurnCd_Click(object sender, EventArgs e) {
	lstOutput.Items.Clear();
	ListViewItem li = lstOutput.Items.Add("Checking preconditions...");
	li.EnsureVisible();
	// CheckFiles returns one message per problem, and any entry stops the burn before the recorder
	// is started.
	ArrayList inconsistents = m_cdLayout.CheckFiles();
	if (inconsistents.Count > 0) {
	    foreach (string s in inconsistents) {
		li = lstOutput.Items.Add("\t" + s);
		li.ForeColor = Color.Red;
		li.EnsureVisible();
	    }
	    MessageBox.Show("Could not burn CD due to precondition errors.");
	    return;
	}
	li = lstOutput.Items.Add("Burning started...");
	// li is overwritten here, so only this line is scrolled into view.
	li = lstOutput.Items.Add("Using: " + m_cdLayout.TrackFormatToString(m_cdLayout.TrackFormat));
	li.EnsureVisible();
	try {
	    Cursor = Cursors.WaitCursor;

	    // ProcessInfoOutput is passed in so the burn can add uncoloured progress lines to the
	    // list.
	    BurnCd burnCd = BurnCd.BurnCdFactory(m_cdLayout, 
						 m_cdRecord, 
						 new InfoOutputDelegate(ProcessInfoOutput));
	    int burnResult = burnCd.Burn();
	    Cursor = Cursors.Default;
	    
	    string msg;
	    if (burnResult != 0) {
		msg = string.Format("Error while burning CD: {0}", burnResult);
		li = lstOutput.Items.Add(msg);
		li.ForeColor = Color.Red;
		li.EnsureVisible();
		MessageBox.Show(msg);
	    }
	    else {
		msg = "Jaguar CD burned successfully.";
		li = lstOutput.Items.Add(msg);
		li.EnsureVisible();
		MessageBox.Show(msg);
	    }
	    
	}
	catch (Exception ex) {
	    Cursor = Cursors.Default;
	    string msg = "An exception occurred while burning CD \n" + ex.Message;
	    li = lstOutput.Items.Add(msg);
	    li.ForeColor = Color.Red;
	    li.EnsureVisible();
	    MessageBox.Show(msg);
	}
    }

    private void lstOutput_Layout(object sender, LayoutEventArgs e) {
	// The single column is kept 5 pixels narrower than the anchored list so it spans the list
	// after each resize; for example, a width of 440 gives 435.
	lstOutput.Columns[0].Width = lstOutput.Width - 5;
    }
}
