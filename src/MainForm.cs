/*
 * Main window of an editor for a CD layout made of session-one audio tracks, a boot track and a
 * list of program files, all held in one CdLayout object that the list views and text boxes
 * mirror. Handlers change m_cdLayout directly and then call the Fill methods to redraw the
 * controls from it, and each list item's Tag holds the model object it shows. The m_isChanged flag
 * records unsaved edits; SaveChanges checks it before New, Open and closing. SaveFile and LoadFile
 * write and read the whole layout with BinaryFormatter, and settings are loaded on startup and
 * saved on close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using CdCreator;
using CD_Creator;
using AtariST.CDCreator;
using Atari;

using System.Runtime.Serialization.Formatters.Binary;

public class MainForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Path of the layout file last saved or loaded; null for a new layout, which makes SaveFile
	/// ask for a name.
	/// </summary>
	string m_layoutFile;
	private System.Windows.Forms.MainMenu mainMenu;
	private System.Windows.Forms.MenuItem mnuFile;
	private System.Windows.Forms.MenuItem mnuFileNew;
	private System.Windows.Forms.MenuItem mnuFileOpen;
	private System.Windows.Forms.MenuItem mnuFileSave;
	private System.Windows.Forms.MenuItem mnuFileSeparator;
	private System.Windows.Forms.MenuItem mnuFileExit;
	private System.Windows.Forms.MenuItem mnuHelp;
	private System.Windows.Forms.MenuItem mnuHelpAbout;
	private System.Windows.Forms.GroupBox grpAudioTracks;
	private System.Windows.Forms.GroupBox grpBootTrack;
	private System.Windows.Forms.GroupBox grpPrograms;
	private System.Windows.Forms.MenuItem mnuTools;
	private System.Windows.Forms.MenuItem mnuOptions;
	private System.Windows.Forms.ListView lstAudioTracks;
	private System.Windows.Forms.ColumnHeader clmAudioFile;
	private System.Windows.Forms.ColumnHeader clmLoadAddress;
	private System.Windows.Forms.ColumnHeader clmRunAddress;
	private System.Windows.Forms.ColumnHeader clmRemarks;
	private System.Windows.Forms.ColumnHeader clmAudioLength;
	private System.Windows.Forms.ColumnHeader clmProgramLenght;
	private System.Windows.Forms.MenuItem mnuToolSeparator;
	private System.Windows.Forms.MenuItem mnuToolsBurn;
	private System.Windows.Forms.TextBox txtBootLoadAddress;
	private System.Windows.Forms.TextBox txtBootFile;
	private System.Windows.Forms.ColumnHeader clmProgramName;
	private System.Windows.Forms.ToolTip toolTip;
	private System.Windows.Forms.Label lblBootFile;
	private System.Windows.Forms.Label lbBootlLoadAddress;
	private System.Windows.Forms.Label lblBootLength;
	private System.Windows.Forms.TextBox txtBootLength;
	private System.Windows.Forms.Button btnBootSelect;
	private System.Windows.Forms.ListView lstPrograms;
	private System.Windows.Forms.Button btnAudioAdd;
	private System.Windows.Forms.Button btnAudioRemove;
	private System.Windows.Forms.Button btnProgramAdd;
	private System.Windows.Forms.Button btnProgramRemove;
	private System.Windows.Forms.TextBox txtProgramFile;
	private System.Windows.Forms.TextBox txtProgramName;
	private System.Windows.Forms.TextBox txtProgramLoadAddress;
	private System.Windows.Forms.Label lblProgramFile;
	private System.Windows.Forms.Label lblProgramName;
	private System.Windows.Forms.Label lblProgramLoadAddress;
	private System.Windows.Forms.Label lblProgramRunAddress;
	private System.Windows.Forms.TextBox txtProgramRunAddress;
	private System.Windows.Forms.Label lblTrackFormat;
	private System.Windows.Forms.ComboBox cmbTrackFormat;
	private System.Windows.Forms.MenuItem mnuFileSaveAs;
	private System.Windows.Forms.Label lbLayoutPreset;
	private System.Windows.Forms.ComboBox cmbLayoutPreset;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// The layout being edited; NewLayout and LoadFile replace it, so list item Tags always refer
	/// to objects of the current instance only after a Fill call.
	/// </summary>
	CdLayout m_cdLayout = new CdLayout();
	
	/// <summary>
	/// List item whose program is shown in the edit boxes below the list, or null when none or
	/// several are selected; the Update methods write back to this item even after the list
	/// selection has moved on.
	/// </summary>
	ListViewItem m_selectedProgramFile = null;
	
	/// <summary>
	/// Dirty flag set by every edit and cleared only by NewLayout, a successful SaveFile or a
	/// successful LoadFile.
	/// </summary>
	bool m_isChanged = false;

	public MainForm()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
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
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
		this.mainMenu = new System.Windows.Forms.MainMenu();
		this.mnuFile = new System.Windows.Forms.MenuItem();
		this.mnuFileNew = new System.Windows.Forms.MenuItem();
		this.mnuFileOpen = new System.Windows.Forms.MenuItem();
		this.mnuFileSave = new System.Windows.Forms.MenuItem();
		this.mnuFileSaveAs = new System.Windows.Forms.MenuItem();
		this.mnuFileSeparator = new System.Windows.Forms.MenuItem();
		this.mnuFileExit = new System.Windows.Forms.MenuItem();
		this.mnuTools = new System.Windows.Forms.MenuItem();
		this.mnuToolsBurn = new System.Windows.Forms.MenuItem();
		this.mnuToolSeparator = new System.Windows.Forms.MenuItem();
		this.mnuOptions = new System.Windows.Forms.MenuItem();
		this.mnuHelp = new System.Windows.Forms.MenuItem();
		this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
		this.grpAudioTracks = new System.Windows.Forms.GroupBox();
		this.btnAudioRemove = new System.Windows.Forms.Button();
		this.btnAudioAdd = new System.Windows.Forms.Button();
		this.lstAudioTracks = new System.Windows.Forms.ListView();
		this.clmAudioFile = new System.Windows.Forms.ColumnHeader();
		this.clmAudioLength = new System.Windows.Forms.ColumnHeader();
		this.grpBootTrack = new System.Windows.Forms.GroupBox();
		this.lblTrackFormat = new System.Windows.Forms.Label();
		this.cmbTrackFormat = new System.Windows.Forms.ComboBox();
		this.lbLayoutPreset = new System.Windows.Forms.Label();
		this.cmbLayoutPreset = new System.Windows.Forms.ComboBox();
		this.btnBootSelect = new System.Windows.Forms.Button();
		this.txtBootLength = new System.Windows.Forms.TextBox();
		this.lblBootLength = new System.Windows.Forms.Label();
		this.lbBootlLoadAddress = new System.Windows.Forms.Label();
		this.lblBootFile = new System.Windows.Forms.Label();
		this.txtBootLoadAddress = new System.Windows.Forms.TextBox();
		this.txtBootFile = new System.Windows.Forms.TextBox();
		this.grpPrograms = new System.Windows.Forms.GroupBox();
		this.txtProgramRunAddress = new System.Windows.Forms.TextBox();
		this.lblProgramRunAddress = new System.Windows.Forms.Label();
		this.lblProgramLoadAddress = new System.Windows.Forms.Label();
		this.lblProgramName = new System.Windows.Forms.Label();
		this.lblProgramFile = new System.Windows.Forms.Label();
		this.txtProgramLoadAddress = new System.Windows.Forms.TextBox();
		this.txtProgramName = new System.Windows.Forms.TextBox();
		this.txtProgramFile = new System.Windows.Forms.TextBox();
		this.btnProgramRemove = new System.Windows.Forms.Button();
		this.btnProgramAdd = new System.Windows.Forms.Button();
		this.lstPrograms = new System.Windows.Forms.ListView();
		this.clmProgramName = new System.Windows.Forms.ColumnHeader();
		this.clmLoadAddress = new System.Windows.Forms.ColumnHeader();
		this.clmRunAddress = new System.Windows.Forms.ColumnHeader();
		this.clmProgramLenght = new System.Windows.Forms.ColumnHeader();
		this.clmRemarks = new System.Windows.Forms.ColumnHeader();
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.grpAudioTracks.SuspendLayout();
		this.grpBootTrack.SuspendLayout();
		this.grpPrograms.SuspendLayout();
		this.SuspendLayout();
		// 
		// mainMenu
		// 
		this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuFile,
			this.mnuTools,
			this.mnuHelp});
		// 
		// mnuFile
		// 
		this.mnuFile.Index = 0;
		this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuFileNew,
			this.mnuFileOpen,
			this.mnuFileSave,
			this.mnuFileSaveAs,
			this.mnuFileSeparator,
			this.mnuFileExit});
		this.mnuFile.Text = "&File";
		// 
		// mnuFileNew
		// 
		this.mnuFileNew.Index = 0;
		this.mnuFileNew.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
		this.mnuFileNew.Text = "&New";
		this.mnuFileNew.Click += new System.EventHandler(this.mnuFileNew_Click);
		// 
		// mnuFileOpen
		// 
		this.mnuFileOpen.Index = 1;
		this.mnuFileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
		this.mnuFileOpen.Text = "&Open...";
		this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
		// 
		// mnuFileSave
		// 
		this.mnuFileSave.Index = 2;
		this.mnuFileSave.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
		this.mnuFileSave.Text = "&Save";
		this.mnuFileSave.Click += new System.EventHandler(this.mnuFileSave_Click);
		// 
		// mnuFileSaveAs
		// 
		this.mnuFileSaveAs.Index = 3;
		this.mnuFileSaveAs.Text = "Save &As";
		this.mnuFileSaveAs.Click += new System.EventHandler(this.mnuFileSaveAs_Click);
		// 
		// mnuFileSeparator
		// 
		this.mnuFileSeparator.Index = 4;
		this.mnuFileSeparator.Text = "-";
		// 
		// mnuFileExit
		// 
		this.mnuFileExit.Index = 5;
		this.mnuFileExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
		this.mnuFileExit.Text = "E&xit";
		this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
		// 
		// mnuTools
		// 
		this.mnuTools.Index = 1;
		this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuToolsBurn,
			this.mnuToolSeparator,
			this.mnuOptions});
		this.mnuTools.Text = "&Tools";
		// 
		// mnuToolsBurn
		// 
		this.mnuToolsBurn.Index = 0;
		this.mnuToolsBurn.Text = "&Burn CD";
		this.mnuToolsBurn.Click += new System.EventHandler(this.mnuToolsBurn_Click);
		// 
		// mnuToolSeparator
		// 
		this.mnuToolSeparator.Index = 1;
		this.mnuToolSeparator.Text = "-";
		// 
		// mnuOptions
		// 
		this.mnuOptions.Index = 2;
		this.mnuOptions.Text = "&Options";
		this.mnuOptions.Click += new System.EventHandler(this.mnuOptions_Click);
		// 
		// mnuHelp
		// 
		this.mnuHelp.Index = 2;
		this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.mnuHelpAbout});
		this.mnuHelp.Text = "&Help";
		// 
		// mnuHelpAbout
		// 
		this.mnuHelpAbout.Index = 0;
		this.mnuHelpAbout.Text = "&About";
		this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
		// 
		// grpAudioTracks
		// 
		this.grpAudioTracks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.grpAudioTracks.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.btnAudioRemove,
			this.btnAudioAdd,
			this.lstAudioTracks});
		this.grpAudioTracks.Location = new System.Drawing.Point(8, 8);
		this.grpAudioTracks.Name = "grpAudioTracks";
		this.grpAudioTracks.Size = new System.Drawing.Size(632, 120);
		this.grpAudioTracks.TabIndex = 0;
		this.grpAudioTracks.TabStop = false;
		this.grpAudioTracks.Text = "Session 1 Audio Tracks";
		// 
		// btnAudioRemove
		// 
		this.btnAudioRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnAudioRemove.Location = new System.Drawing.Point(568, 56);
		this.btnAudioRemove.Name = "btnAudioRemove";
		this.btnAudioRemove.Size = new System.Drawing.Size(56, 24);
		this.btnAudioRemove.TabIndex = 2;
		this.btnAudioRemove.Text = "Remove";
		this.toolTip.SetToolTip(this.btnAudioRemove, "Remove the selected audio track(s)");
		this.btnAudioRemove.Click += new System.EventHandler(this.btnAudioRemove_Click);
		// 
		// btnAudioAdd
		// 
		this.btnAudioAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnAudioAdd.Location = new System.Drawing.Point(568, 24);
		this.btnAudioAdd.Name = "btnAudioAdd";
		this.btnAudioAdd.Size = new System.Drawing.Size(56, 24);
		this.btnAudioAdd.TabIndex = 1;
		this.btnAudioAdd.Text = "Add";
		this.toolTip.SetToolTip(this.btnAudioAdd, "Add an audio track to the audio session");
		this.btnAudioAdd.Click += new System.EventHandler(this.btnAudioAdd_Click);
		// 
		// lstAudioTracks
		// 
		this.lstAudioTracks.AllowColumnReorder = true;
		this.lstAudioTracks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.lstAudioTracks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clmAudioFile,
			this.clmAudioLength});
		this.lstAudioTracks.FullRowSelect = true;
		this.lstAudioTracks.GridLines = true;
		this.lstAudioTracks.HideSelection = false;
		this.lstAudioTracks.Location = new System.Drawing.Point(8, 24);
		this.lstAudioTracks.Name = "lstAudioTracks";
		this.lstAudioTracks.Size = new System.Drawing.Size(552, 88);
		this.lstAudioTracks.TabIndex = 0;
		this.toolTip.SetToolTip(this.lstAudioTracks, "The audio tracks for the first session");
		this.lstAudioTracks.View = System.Windows.Forms.View.Details;
		this.lstAudioTracks.Layout += new System.Windows.Forms.LayoutEventHandler(this.lstAudioTracks_Layout);
		// 
		// clmAudioFile
		// 
		this.clmAudioFile.Text = "Audio file";
		this.clmAudioFile.Width = 488;
		// 
		// clmAudioLength
		// 
		this.clmAudioLength.Text = "Lenght";
		// 
		// grpBootTrack
		// 
		this.grpBootTrack.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.grpBootTrack.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.lblTrackFormat,
			this.cmbTrackFormat,
			this.lbLayoutPreset,
			this.cmbLayoutPreset,
			this.btnBootSelect,
			this.txtBootLength,
			this.lblBootLength,
			this.lbBootlLoadAddress,
			this.lblBootFile,
			this.txtBootLoadAddress,
			this.txtBootFile});
		this.grpBootTrack.Location = new System.Drawing.Point(8, 136);
		this.grpBootTrack.Name = "grpBootTrack";
		this.grpBootTrack.Size = new System.Drawing.Size(632, 80);
		this.grpBootTrack.TabIndex = 1;
		this.grpBootTrack.TabStop = false;
		this.grpBootTrack.Text = "Boot Track";
		// 
		// lblTrackFormat
		// 
		this.lblTrackFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.lblTrackFormat.Location = new System.Drawing.Point(344, 24);
		this.lblTrackFormat.Name = "lblTrackFormat";
		this.lblTrackFormat.Size = new System.Drawing.Size(72, 16);
		this.lblTrackFormat.TabIndex = 2;
		this.lblTrackFormat.Text = "Track format";
		// 
		// cmbTrackFormat
		// 
		this.cmbTrackFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.cmbTrackFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbTrackFormat.Location = new System.Drawing.Point(424, 24);
		this.cmbTrackFormat.Name = "cmbTrackFormat";
		this.cmbTrackFormat.Size = new System.Drawing.Size(200, 21);
		this.cmbTrackFormat.TabIndex = 3;
		this.toolTip.SetToolTip(this.cmbTrackFormat, "The format of the program file track(s)");
		this.cmbTrackFormat.SelectedIndexChanged += new System.EventHandler(this.cmbTrackFormat_SelectedIndexChanged);
		// 
		// lbLayoutPreset
		// 
		this.lbLayoutPreset.Location = new System.Drawing.Point(8, 24);
		this.lbLayoutPreset.Name = "lbLayoutPreset";
		this.lbLayoutPreset.Size = new System.Drawing.Size(56, 16);
		this.lbLayoutPreset.TabIndex = 0;
		this.lbLayoutPreset.Text = "Presets";
		// 
		// cmbLayoutPreset
		// 
		this.cmbLayoutPreset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.cmbLayoutPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cmbLayoutPreset.Location = new System.Drawing.Point(64, 24);
		this.cmbLayoutPreset.Name = "cmbLayoutPreset";
		this.cmbLayoutPreset.Size = new System.Drawing.Size(264, 21);
		this.cmbLayoutPreset.TabIndex = 1;
		this.toolTip.SetToolTip(this.cmbLayoutPreset, "Select a default boot track here");
		this.cmbLayoutPreset.SelectedIndexChanged += new System.EventHandler(this.cmbLayoutPreset_SelectedIndexChanged);
		// 
		// btnBootSelect
		// 
		this.btnBootSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnBootSelect.Location = new System.Drawing.Point(280, 48);
		this.btnBootSelect.Name = "btnBootSelect";
		this.btnBootSelect.Size = new System.Drawing.Size(48, 20);
		this.btnBootSelect.TabIndex = 6;
		this.btnBootSelect.Text = "&Select";
		this.toolTip.SetToolTip(this.btnBootSelect, "Select another boot track file");
		this.btnBootSelect.Click += new System.EventHandler(this.btnBootSelect_Click);
		// 
		// txtBootLength
		// 
		this.txtBootLength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.txtBootLength.Location = new System.Drawing.Point(552, 48);
		this.txtBootLength.Name = "txtBootLength";
		this.txtBootLength.ReadOnly = true;
		this.txtBootLength.Size = new System.Drawing.Size(72, 20);
		this.txtBootLength.TabIndex = 10;
		this.txtBootLength.Text = "";
		this.toolTip.SetToolTip(this.txtBootLength, "The raw length of the boot track");
		// 
		// lblBootLength
		// 
		this.lblBootLength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.lblBootLength.Location = new System.Drawing.Point(512, 48);
		this.lblBootLength.Name = "lblBootLength";
		this.lblBootLength.Size = new System.Drawing.Size(40, 16);
		this.lblBootLength.TabIndex = 9;
		this.lblBootLength.Text = "Length";
		// 
		// lbBootlLoadAddress
		// 
		this.lbBootlLoadAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.lbBootlLoadAddress.Location = new System.Drawing.Point(344, 48);
		this.lbBootlLoadAddress.Name = "lbBootlLoadAddress";
		this.lbBootlLoadAddress.Size = new System.Drawing.Size(80, 16);
		this.lbBootlLoadAddress.TabIndex = 7;
		this.lbBootlLoadAddress.Text = "Load address";
		// 
		// lblBootFile
		// 
		this.lblBootFile.Location = new System.Drawing.Point(8, 48);
		this.lblBootFile.Name = "lblBootFile";
		this.lblBootFile.Size = new System.Drawing.Size(56, 16);
		this.lblBootFile.TabIndex = 4;
		this.lblBootFile.Text = "Boot file";
		// 
		// txtBootLoadAddress
		// 
		this.txtBootLoadAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.txtBootLoadAddress.Location = new System.Drawing.Point(424, 48);
		this.txtBootLoadAddress.Name = "txtBootLoadAddress";
		this.txtBootLoadAddress.ReadOnly = true;
		this.txtBootLoadAddress.Size = new System.Drawing.Size(72, 20);
		this.txtBootLoadAddress.TabIndex = 8;
		this.txtBootLoadAddress.Text = "";
		this.toolTip.SetToolTip(this.txtBootLoadAddress, "The load and run address of the boot track");
		this.txtBootLoadAddress.Validated += new System.EventHandler(this.txtBootLoadAddress_Validated);
		// 
		// txtBootFile
		// 
		this.txtBootFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.txtBootFile.Location = new System.Drawing.Point(64, 48);
		this.txtBootFile.Name = "txtBootFile";
		this.txtBootFile.ReadOnly = true;
		this.txtBootFile.Size = new System.Drawing.Size(208, 20);
		this.txtBootFile.TabIndex = 5;
		this.txtBootFile.Text = "";
		this.toolTip.SetToolTip(this.txtBootFile, "The filename of the boot track");
		// 
		// grpPrograms
		// 
		this.grpPrograms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.grpPrograms.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.txtProgramRunAddress,
			this.lblProgramRunAddress,
			this.lblProgramLoadAddress,
			this.lblProgramName,
			this.lblProgramFile,
			this.txtProgramLoadAddress,
			this.txtProgramName,
			this.txtProgramFile,
			this.btnProgramRemove,
			this.btnProgramAdd,
			this.lstPrograms});
		this.grpPrograms.Location = new System.Drawing.Point(8, 232);
		this.grpPrograms.Name = "grpPrograms";
		this.grpPrograms.Size = new System.Drawing.Size(632, 192);
		this.grpPrograms.TabIndex = 2;
		this.grpPrograms.TabStop = false;
		this.grpPrograms.Text = "Programs";
		// 
		// txtProgramRunAddress
		// 
		this.txtProgramRunAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.txtProgramRunAddress.Location = new System.Drawing.Point(544, 160);
		this.txtProgramRunAddress.Name = "txtProgramRunAddress";
		this.txtProgramRunAddress.ReadOnly = true;
		this.txtProgramRunAddress.Size = new System.Drawing.Size(80, 20);
		this.txtProgramRunAddress.TabIndex = 10;
		this.txtProgramRunAddress.Text = "";
		this.toolTip.SetToolTip(this.txtProgramRunAddress, "The run address of the program. For  programs in cartridge space this is always $" +
			"802000");
		this.txtProgramRunAddress.Validated += new System.EventHandler(this.txtProgramRunAddress_Validated);
		// 
		// lblProgramRunAddress
		// 
		this.lblProgramRunAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.lblProgramRunAddress.Location = new System.Drawing.Point(472, 160);
		this.lblProgramRunAddress.Name = "lblProgramRunAddress";
		this.lblProgramRunAddress.Size = new System.Drawing.Size(72, 16);
		this.lblProgramRunAddress.TabIndex = 9;
		this.lblProgramRunAddress.Text = "Run address";
		// 
		// lblProgramLoadAddress
		// 
		this.lblProgramLoadAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.lblProgramLoadAddress.Location = new System.Drawing.Point(304, 160);
		this.lblProgramLoadAddress.Name = "lblProgramLoadAddress";
		this.lblProgramLoadAddress.Size = new System.Drawing.Size(80, 16);
		this.lblProgramLoadAddress.TabIndex = 7;
		this.lblProgramLoadAddress.Text = "Load address";
		// 
		// lblProgramName
		// 
		this.lblProgramName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.lblProgramName.Location = new System.Drawing.Point(8, 160);
		this.lblProgramName.Name = "lblProgramName";
		this.lblProgramName.Size = new System.Drawing.Size(80, 16);
		this.lblProgramName.TabIndex = 5;
		this.lblProgramName.Text = "Program name";
		// 
		// lblProgramFile
		// 
		this.lblProgramFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.lblProgramFile.Location = new System.Drawing.Point(8, 136);
		this.lblProgramFile.Name = "lblProgramFile";
		this.lblProgramFile.Size = new System.Drawing.Size(72, 16);
		this.lblProgramFile.TabIndex = 3;
		this.lblProgramFile.Text = "Program file";
		// 
		// txtProgramLoadAddress
		// 
		this.txtProgramLoadAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.txtProgramLoadAddress.Location = new System.Drawing.Point(384, 160);
		this.txtProgramLoadAddress.Name = "txtProgramLoadAddress";
		this.txtProgramLoadAddress.ReadOnly = true;
		this.txtProgramLoadAddress.Size = new System.Drawing.Size(80, 20);
		this.txtProgramLoadAddress.TabIndex = 8;
		this.txtProgramLoadAddress.Text = "";
		this.toolTip.SetToolTip(this.txtProgramLoadAddress, "The load address of the program");
		this.txtProgramLoadAddress.Validated += new System.EventHandler(this.txtProgramLoadAddress_Validated);
		// 
		// txtProgramName
		// 
		this.txtProgramName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.txtProgramName.Location = new System.Drawing.Point(88, 160);
		this.txtProgramName.Name = "txtProgramName";
		this.txtProgramName.Size = new System.Drawing.Size(208, 20);
		this.txtProgramName.TabIndex = 6;
		this.txtProgramName.Text = "";
		this.toolTip.SetToolTip(this.txtProgramName, "The name of the program file as shown in the mneu (may be truncated to fit)");
		this.txtProgramName.Validated += new System.EventHandler(this.txtProgramName_Validated);
		// 
		// txtProgramFile
		// 
		this.txtProgramFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.txtProgramFile.Location = new System.Drawing.Point(88, 136);
		this.txtProgramFile.Name = "txtProgramFile";
		this.txtProgramFile.ReadOnly = true;
		this.txtProgramFile.Size = new System.Drawing.Size(536, 20);
		this.txtProgramFile.TabIndex = 4;
		this.txtProgramFile.Text = "";
		this.toolTip.SetToolTip(this.txtProgramFile, "The filename of the program file");
		// 
		// btnProgramRemove
		// 
		this.btnProgramRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnProgramRemove.Location = new System.Drawing.Point(568, 56);
		this.btnProgramRemove.Name = "btnProgramRemove";
		this.btnProgramRemove.Size = new System.Drawing.Size(56, 24);
		this.btnProgramRemove.TabIndex = 2;
		this.btnProgramRemove.Text = "Remove";
		this.toolTip.SetToolTip(this.btnProgramRemove, "Remove the selected program file(s)");
		this.btnProgramRemove.Click += new System.EventHandler(this.btnProgramRemove_Click);
		// 
		// btnProgramAdd
		// 
		this.btnProgramAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.btnProgramAdd.Location = new System.Drawing.Point(568, 24);
		this.btnProgramAdd.Name = "btnProgramAdd";
		this.btnProgramAdd.Size = new System.Drawing.Size(56, 24);
		this.btnProgramAdd.TabIndex = 1;
		this.btnProgramAdd.Text = "Add";
		this.toolTip.SetToolTip(this.btnProgramAdd, "Add a program file to the menu CD");
		this.btnProgramAdd.Click += new System.EventHandler(this.btnProgramAdd_Click);
		// 
		// lstPrograms
		// 
		this.lstPrograms.AllowColumnReorder = true;
		this.lstPrograms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.lstPrograms.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clmProgramName,
			this.clmLoadAddress,
			this.clmRunAddress,
			this.clmProgramLenght,
			this.clmRemarks});
		this.lstPrograms.FullRowSelect = true;
		this.lstPrograms.GridLines = true;
		this.lstPrograms.HideSelection = false;
		this.lstPrograms.Location = new System.Drawing.Point(8, 24);
		this.lstPrograms.Name = "lstPrograms";
		this.lstPrograms.Size = new System.Drawing.Size(552, 104);
		this.lstPrograms.TabIndex = 0;
		this.toolTip.SetToolTip(this.lstPrograms, "The program files for the data session");
		this.lstPrograms.View = System.Windows.Forms.View.Details;
		this.lstPrograms.Layout += new System.Windows.Forms.LayoutEventHandler(this.lstPrograms_Layout);
		this.lstPrograms.SelectedIndexChanged += new System.EventHandler(this.lstPrograms_SelectedIndexChanged);
		// 
		// clmProgramName
		// 
		this.clmProgramName.Text = "Program name";
		this.clmProgramName.Width = 257;
		// 
		// clmLoadAddress
		// 
		this.clmLoadAddress.Text = "Load Address";
		this.clmLoadAddress.Width = 80;
		// 
		// clmRunAddress
		// 
		this.clmRunAddress.Text = "Run Address";
		this.clmRunAddress.Width = 76;
		// 
		// clmProgramLenght
		// 
		this.clmProgramLenght.Text = "Length";
		// 
		// clmRemarks
		// 
		this.clmRemarks.Text = "Remarks";
		this.clmRemarks.Width = 112;
		// 
		// MainForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.ClientSize = new System.Drawing.Size(648, 433);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.grpPrograms,
			this.grpBootTrack,
			this.grpAudioTracks});
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.Menu = this.mainMenu;
		this.Name = "MainForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "App title set in code";
		this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
		this.Load += new System.EventHandler(this.MainForm_Load);
		this.Closed += new System.EventHandler(this.MainForm_Closed);
		this.grpAudioTracks.ResumeLayout(false);
		this.grpBootTrack.ResumeLayout(false);
		this.grpPrograms.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// The main entry point for the application.
	/// </summary>
	[STAThread]
	static void Main() 
	{
		// Runs the message loop until the main form closes, which also triggers the settings save
		// in MainForm_Closed.
		Application.Run(new MainForm());
	}

	private void mnuFileNew_Click(object sender, System.EventArgs e)
	{
		// Stops here if the user cancels or the save of pending changes fails.
		if (SaveChanges() == false)
			return;
			
		NewLayout();
	}
	
	///
	/// Check if there is unsaved data and ask the user what to do.
	///
	/// <returns>
	/// <c>True</c> if the process can continue, <c>False</c> if the caller must cancel the process.
	/// </returns>
	bool SaveChanges()
	{
		if (m_isChanged == false)
			return true;
		
		// Yes saves to the current file, or asks for a name when m_layoutFile is null.
		DialogResult result = MessageBox.Show("Do you want to save changes?", "Save...", MessageBoxButtons.YesNoCancel);
		switch(result)
		{
		case DialogResult.Yes:
			SaveFile(m_layoutFile);
			// SaveFile clears m_isChanged only on success, so a cancelled save dialog or a write
			// error returns false and the caller aborts.
			return m_isChanged == false;
			
		case DialogResult.No:
			return true;
			
		case DialogResult.Cancel:
			return false;
			
		default:
			return false;
		}
	}

	/// <summary>
	/// Builds a fresh layout with one default audio track and the CDK2 preset's boot file, and
	/// leaves it marked as unchanged.
	/// </summary>
	private void NewLayout()
	{
		// Resetting both combos to -1 first makes the later preset selection raise
		// SelectedIndexChanged even when the same preset was already selected; the handlers ignore
		// index -1.
		cmbTrackFormat.SelectedIndex = -1;
		cmbLayoutPreset.SelectedIndex = -1;
		
		// Must be created before the preset is selected, because the preset handler writes the
		// boot file and track format into m_cdLayout.
		m_cdLayout = new CdLayout();
		m_cdLayout.AudioTracks.Add(new AudioTrack("default.wav"));
		
		
		// Select the CDK2 preset
		foreach(LayoutPreset preset in cmbLayoutPreset.Items)
		{
			if (preset.TrackFormat == CdLayout.TrackFormatEnum.CDK2)
			{
				cmbLayoutPreset.SelectedItem = preset;
				break;
			}
		}
		
		// Arrange a default boot track if the preset list did not contain CDK2
		if (m_cdLayout.BootFile == null)
		{
			// Reached only when no preset with the CDK2 format exists, since the preset handler
			// would otherwise have set BootFile.
			m_cdLayout.BootFile = ProgramFileFactory.CreateProgramFile("cdk_0_2.abs");
			m_cdLayout.BootFile.LoadAddress = 0x8000;
		}

		FillAllData();
		
		// The preset handler sets m_isChanged to true, so it is cleared after all defaults are in
		// place.
		m_isChanged = false;
		m_layoutFile = null;
	}

	private void FillAllData()
	{
		FillAudioList();
		FillBootTrack();
		FillProgramList();
	}

	private void FillAudioList()
	{
		lstAudioTracks.Items.Clear();

		foreach(AudioTrack at in m_cdLayout.AudioTracks)
		{
			ListViewItem item = lstAudioTracks.Items.Add(at.FileName);
			// Audio length is shown in decimal, unlike the hex addresses and lengths elsewhere.
			item.SubItems.Add("" + at.Length);
			item.Tag = at;
		}
	}

	private void FillBootTrack()
	{
		txtBootFile.Text = m_cdLayout.BootFile.FileName;
		
		// Hex with a $ prefix, e.g. a length of 4096 shows as "$1000".
		txtBootLength.Text = String.Format("${0:x}", m_cdLayout.BootFile.Length);
		
		txtBootLoadAddress.Text = String.Format("${0:x}", m_cdLayout.BootFile.LoadAddress);
		
		// The combo items are added in enum order in MainForm_Load, so the enum value is used
		// directly as the index; setting it raises cmbTrackFormat_SelectedIndexChanged.
		cmbTrackFormat.SelectedIndex = (int) m_cdLayout.TrackFormat;

		// The address is editable unless it was read from the file and the settings forbid address
		// editing.
		if (m_cdLayout.BootFile.AddressesAutoDetected == true && Settings.AllowAddressEdit == false)
			txtBootLoadAddress.ReadOnly = true;
		else
			txtBootLoadAddress.ReadOnly = false;
	}

	private void FillProgramList()
	{
		lstPrograms.Items.Clear();
			
		foreach(ProgramFile pf in m_cdLayout.ProgramFiles)
		{
			ListViewItem item = lstPrograms.Items.Add(pf.ProgramName);
			item.SubItems.Add(String.Format("${0:x}", pf.LoadAddress));
			item.SubItems.Add(String.Format("${0:x}", pf.RunAddress));
			item.SubItems.Add(String.Format("${0:x}", pf.Length));
			item.SubItems.Add(pf.Remarks);
			// Tag links the row back to its ProgramFile so removal and editing act on the model.
			item.Tag = pf;
		}
	}

	private void mnuToolsBurn_Click(object sender, System.EventArgs e)
	{
		// The burn form receives the live layout object, not a saved file.
		BurnCdForm form = new BurnCdForm(m_cdLayout);
		// If the main form is maximized, then maximize the burn form too. 
		// If the CD burn form is larger than the mainform (default) then use the CD burn form, otherwise use the mainform size.
		if (this.WindowState == FormWindowState.Maximized)
		{
			form.WindowState = FormWindowState.Maximized;
		}
		else
		{
			if (form.Width < this.Width)
				form.Width = this.Width;
			
			if (form.Height < this.Height)
				form.Height = this.Height;
		}

		form.ShowDialog();
	}

	private void MainForm_Load(object sender, System.EventArgs e)
	{
		this.Text = Application.ProductName + " version " + Application.ProductVersion;
		
		try 
		{
			// A missing settings file is expected and ignored; other read errors are reported but
			// startup continues with the current Settings values.
			Settings.LoadSettings();
		}
		catch(Exception ex)
		{
			if (ex is FileNotFoundException == false)
			{
				MessageBox.Show("Error while reading settings.\n" + ex.Message);
			}
		}

		if (Settings.ShowStartupDialog == true)
		{
			AboutBox dialog = new AboutBox();
			dialog.StartPosition = FormStartPosition.CenterScreen;
			dialog.ShowDialog();
			// Cleared so the startup dialog appears only once; MainForm_Closed persists this.
			Settings.ShowStartupDialog = false;
		}

		// Items must exist before NewLayout runs, because FillBootTrack selects one by index.
		cmbTrackFormat.Items.Add(m_cdLayout.TrackFormatToString(CdLayout.TrackFormatEnum.ATRI));
		cmbTrackFormat.Items.Add(m_cdLayout.TrackFormatToString(CdLayout.TrackFormatEnum.CDK1));
		cmbTrackFormat.Items.Add(m_cdLayout.TrackFormatToString(CdLayout.TrackFormatEnum.CDK2));
		
		FillPresets();
		NewLayout();
	}

	private void FillPresets()
	{
		LayoutPreset[] presets = LayoutPreset.LoadPresets();
		foreach(LayoutPreset preset in presets)
		{
			cmbLayoutPreset.Items.Add(preset);
		}
	}

	private void btnBootSelect_Click(object sender, System.EventArgs e)
	{
		OpenFileDialog fileDialog = new OpenFileDialog();
 
		fileDialog.Filter = "Jaguar files (*.bin;*.abs;*.cof;*.jag)|*.bin;*.abs;*.cof;*.jag|All files (*.*)|*.*";
		fileDialog.FileName = "";
		fileDialog.DefaultExt = ".bin";
		fileDialog.Multiselect = false;
		fileDialog.CheckFileExists = true;
		fileDialog.CheckPathExists = true;
 
		DialogResult result = fileDialog.ShowDialog();
 
		if (result == DialogResult.OK) 
		{
			try
			{
				// On failure the previous boot file stays and m_isChanged is not set;
				// FillBootTrack runs either way to refresh the fields.
				m_cdLayout.BootFile = ProgramFileFactory.CreateProgramFile(fileDialog.FileName);
				m_isChanged = true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		FillBootTrack();
	}

	private void btnAudioAdd_Click(object sender, System.EventArgs e)
	{
		OpenFileDialog fileDialog = new OpenFileDialog();
 
		fileDialog.Filter = "Wave files (*.wav)|*.wav";
		fileDialog.FileName = "";
		fileDialog.DefaultExt = ".wav";
		fileDialog.Multiselect = true;
		fileDialog.CheckFileExists = true;
		fileDialog.CheckPathExists = true;
 
		DialogResult result = fileDialog.ShowDialog();
 
		if (result == DialogResult.OK) 
		{
			// Multiselect allows several wave files to be appended in one step, in the order the
			// dialog returns them.
			foreach(string fileName in fileDialog.FileNames)
			{
				m_cdLayout.AudioTracks.Add(new AudioTrack(fileName));
			}

			FillAudioList();
			m_isChanged = true;
		}
	}

	private void btnAudioRemove_Click(object sender, System.EventArgs e)
	{
		foreach(ListViewItem item in lstAudioTracks.SelectedItems)
		{
			// The AudioTrack is removed from the layout by the reference kept in Tag.
			m_cdLayout.AudioTracks.Remove(item.Tag);
			item.Remove();
			m_isChanged = true;
		}
	}

	private void btnProgramAdd_Click(object sender, System.EventArgs e)
	{
		OpenFileDialog fileDialog = new OpenFileDialog();
 
		fileDialog.Filter = "Jaguar files (*.bin;*.rom;*.abs;*.cof;*.jag)|*.bin;*.rom;*.abs;*.cof;*.jag|All files (*.*)|*.*";
		fileDialog.FileName = "";
		fileDialog.DefaultExt = ".bin";
		fileDialog.Multiselect = true;
		fileDialog.CheckFileExists = true;
		fileDialog.CheckPathExists = true;
 
		DialogResult result = fileDialog.ShowDialog();
 
		if (result == DialogResult.OK) 
		{
			foreach(string fileName in fileDialog.FileNames)
			{
				try
				{
					// A file that fails to load is reported and skipped, so the rest of the
					// selection is still added.
					m_cdLayout.ProgramFiles.Add(ProgramFileFactory.CreateProgramFile(fileName));
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				
			}
			FillProgramList();
			// Set even if every file failed, whenever the dialog was confirmed.
			m_isChanged = true;
		}
	}

	private void btnProgramRemove_Click(object sender, System.EventArgs e)
	{
		foreach(ListViewItem item in lstPrograms.SelectedItems)
		{
			m_cdLayout.ProgramFiles.Remove(item.Tag);
			item.Remove();
			m_isChanged = true;
		}
	}

	private void mnuOptions_Click(object sender, System.EventArgs e)
	{
		OptionsDialog dialog = new OptionsDialog();
		dialog.ShowDialog();
		
		// The options dialog may change Settings.AllowAddressEdit, so the read-only state of the
		// address boxes is recomputed.
		FillBootTrack();
		FillProgramFile();
	}

	private void mnuHelpAbout_Click(object sender, System.EventArgs e)
	{
		AboutBox dialog = new AboutBox();
		dialog.ShowDialog();
	}

	private void mnuFileExit_Click(object sender, System.EventArgs e)
	{
		this.Close();
	}

	private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// Cancelling the close keeps the form open when the user cancels or the save fails.
		if (SaveChanges() == false)
			e.Cancel = true;
	}

	private void txtBootLoadAddress_Validated(object sender, System.EventArgs e)
	{
		// Parses the box text, which FillBootTrack writes with a $ prefix; the boot track is given
		// the same run and load address.
		m_cdLayout.BootFile.LoadAddress = Utils.ParseHex(txtBootLoadAddress.Text);
		m_cdLayout.BootFile.RunAddress = m_cdLayout.BootFile.LoadAddress;
		
		FillBootTrack();
		m_isChanged = true;
	}

	private void lstPrograms_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		FillProgramFile();
	}
	
	/// <summary>
	/// Shows the single selected program in the edit boxes, or clears them and commits the pending
	/// edits of the previously shown item when the selection is empty or multiple.
	/// </summary>
	private void FillProgramFile()
	{
		// If no program files, or multiple program files were selected, then clear the form.
		if (lstPrograms.SelectedItems.Count == 0 || lstPrograms.SelectedItems.Count > 1)
		{
			if (m_selectedProgramFile != null)
			{
				// Writes the box contents back to the item that was shown before the boxes are
				// cleared, so edits made before the selection change are kept.
				UpdateProgramName();
				UpdateProgramLoadAddress();
				UpdateProgramRunAddress();
			}
			
			m_selectedProgramFile = null;

			txtProgramFile.Text = "";
			txtProgramName.Text = "";
			txtProgramLoadAddress.Text = "";
			txtProgramLoadAddress.ReadOnly = true;
			txtProgramRunAddress.Text = "";
			txtProgramRunAddress.ReadOnly = true;
			
			return;
		}
		
		// Fill the info for the selected file
		m_selectedProgramFile = lstPrograms.SelectedItems[0];

		ProgramFile pf = (ProgramFile) m_selectedProgramFile.Tag;

		txtProgramFile.Text = pf.FileName;
		txtProgramName.Text = pf.ProgramName;
		txtProgramLoadAddress.Text = String.Format("${0:x}", pf.LoadAddress);
		txtProgramRunAddress.Text = String.Format("${0:x}", pf.RunAddress);

		if (pf.AddressesAutoDetected == true && Settings.AllowAddressEdit == false)
		{
			txtProgramLoadAddress.ReadOnly = true;
			txtProgramRunAddress.ReadOnly = true;
		}
		else
		{
			txtProgramLoadAddress.ReadOnly = false;
			txtProgramRunAddress.ReadOnly = false;
		}
	}

	private void txtProgramName_Validated(object sender, System.EventArgs e)
	{
		// Edits are only taken from the boxes while exactly one program is selected; otherwise
		// FillProgramFile handles the write-back.
		if (lstPrograms.SelectedItems.Count == 0 || lstPrograms.SelectedItems.Count > 1)
		{
			return;
		}

		UpdateProgramName();
	}

	private void UpdateProgramName()
	{
		ProgramFile pf = (ProgramFile) m_selectedProgramFile.Tag;
		pf.ProgramName = txtProgramName.Text;
		// SubItems[0] is the name column, matching the column order filled in FillProgramList.
		m_selectedProgramFile.SubItems[0].Text = pf.ProgramName;
		
		m_isChanged = true;
	}

	private void txtProgramLoadAddress_Validated(object sender, System.EventArgs e)
	{
		if (lstPrograms.SelectedItems.Count == 0 || lstPrograms.SelectedItems.Count > 1)
		{
			return;
		}

		UpdateProgramLoadAddress();
	}

	private void UpdateProgramLoadAddress()
	{
		ProgramFile pf = (ProgramFile) m_selectedProgramFile.Tag;
		pf.LoadAddress = Utils.ParseHex(txtProgramLoadAddress.Text);
		// SubItems[1] is the load-address column; the box is rewritten in canonical form, e.g.
		// "$8000".
		m_selectedProgramFile.SubItems[1].Text = String.Format("${0:x}", pf.LoadAddress);

		txtProgramLoadAddress.Text = String.Format("${0:x}", pf.LoadAddress);
		
		m_isChanged = true;
	}

	private void txtProgramRunAddress_Validated(object sender, System.EventArgs e)
	{
		if (lstPrograms.SelectedItems.Count == 0 || lstPrograms.SelectedItems.Count > 1)
		{
			return;
		}

		UpdateProgramRunAddress();
	}
	
	private void UpdateProgramRunAddress()
	{
		ProgramFile pf = (ProgramFile) m_selectedProgramFile.Tag;
		pf.RunAddress = Utils.ParseHex(txtProgramRunAddress.Text);
		// SubItems[2] is the run-address column.
		m_selectedProgramFile.SubItems[2].Text = String.Format("${0:x}", pf.RunAddress);

		txtProgramRunAddress.Text = String.Format("${0:x}", pf.RunAddress);
		
		m_isChanged = true;
	}

	private void mnuFileSave_Click(object sender, System.EventArgs e)
	{
		SaveFile(m_layoutFile);
	}

	private void SaveFile(string fileName)
	{
		// A null name, from Save As or an unsaved new layout, asks the user for a path; cancelling
		// returns without clearing m_isChanged.
		if (fileName == null)
		{
    		SaveFileDialog fileDialog = new SaveFileDialog();
 
			fileDialog.Filter = "Jaguar CD Layout (*.jcd)|*.jcd";
			fileDialog.FileName = "";
			fileDialog.DefaultExt = ".jcd";
			DialogResult result = fileDialog.ShowDialog();
 
			if (result != DialogResult.OK) 
				return;

			fileName = fileDialog.FileName;
		}

		try
		{
			// FileMode.Create overwrites an existing file; the finally block closes the stream
			// even if serialization throws.
			Stream fileStream =  File.Open(fileName, FileMode.Create);
			try
			{
				BinaryFormatter converter = new BinaryFormatter();
				converter.Serialize(fileStream, m_cdLayout);
				fileStream.Flush();
			}
			finally
			{
				fileStream.Close();
			}
			// Reached only when serialization succeeded, so a failed save keeps the old file name
			// and the dirty flag.
			m_isChanged = false;
			m_layoutFile = fileName;
		}
		catch(Exception e)
		{
			MessageBox.Show(e.ToString());
		}
	}

	private void mnuFileOpen_Click(object sender, System.EventArgs e)
	{
		if (SaveChanges() == false)
			return;

		OpenFileDialog fileDialog = new OpenFileDialog();
 
		fileDialog.Filter = "Jaguar CD Layout (*.jcd)|*.jcd";
		fileDialog.FileName = "";
		fileDialog.DefaultExt = ".jcd";
		fileDialog.Multiselect = false;
		fileDialog.CheckFileExists = true;
		fileDialog.CheckPathExists = true;
 
		DialogResult result = fileDialog.ShowDialog();
 
		if (result != DialogResult.OK) 
			return;
			
		// Reopening the current file discards in-memory state in favour of the saved copy, so the
		// user confirms first.
		if (fileDialog.FileName == m_layoutFile)
		{
			if (MessageBox.Show("File already loaded. Refer to lasted saved version?", "Warning", MessageBoxButtons.YesNo) == DialogResult.No)
				return;
		}

		LoadFile(fileDialog.FileName);
		// Runs even when LoadFile failed; m_cdLayout then still holds the previous layout and is
		// simply redrawn.
		FillAllData();
	}
	
	private void LoadFile(string fileName)
	{
		try
		{
			Stream fileStream =  File.Open(fileName, FileMode.Open);
			CdLayout cdLayout;
			try
			{
				BinaryFormatter converter = new BinaryFormatter();
				// The layout's own binder resolves the serialized type names during
				// deserialization.
				converter.Binder = new CdLayout.LayoutBinder();

				cdLayout = (CdLayout) converter.Deserialize(fileStream);
			}
			finally
			{
				fileStream.Close();
			}

			// The current layout is replaced only after deserialization succeeded, so an error
			// leaves the previous layout and file name in place.
			m_cdLayout = cdLayout;
			m_isChanged = false;
			m_layoutFile = fileName;
		}
		catch(Exception ex)
		{
			MessageBox.Show(ex.ToString());
		}
	}

	private void mnuFileSaveAs_Click(object sender, System.EventArgs e)
	{
		SaveFile(null);
	}

	private void MainForm_Closed(object sender, System.EventArgs e)
	{
		try 
		{
			// Persists settings changed during the session, including the cleared startup-dialog
			// flag.
			Settings.SaveSettings();
		}
		catch(Exception ex)
		{
			MessageBox.Show("Error while saving settings.\n" + ex.Message);
		}
	}

	private void cmbLayoutPreset_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// Index -1 comes from NewLayout resetting the combo and carries no preset.
		if (cmbLayoutPreset.SelectedIndex == -1)
			return;
		
		LayoutPreset preset = (LayoutPreset) cmbLayoutPreset.SelectedItem;
		
		// Create new boot track
		m_cdLayout.BootFile = ProgramFileFactory.CreateProgramFile(preset.BootFileName);
		
		// If the address wasn't automaticly assigned, then set it 
		// to the address defined in the preset.
		if (m_cdLayout.BootFile.AddressesAutoDetected == false)
		{
			m_cdLayout.BootFile.LoadAddress = preset.LoadAddress;
			m_cdLayout.BootFile.RunAddress = preset.LoadAddress;	
			// Marking the preset address as detected keeps the load-address box read-only unless
			// address editing is allowed in the settings.
			m_cdLayout.BootFile.AddressesAutoDetected = true; // needed for ATRI track(s)
		}

		m_cdLayout.TrackFormat = preset.TrackFormat;
		m_isChanged = true;

		// Presets that may not be edited lock the track format and the boot file selection to the
		// preset's values.
		if (preset.MayEdit == true)
		{
			cmbTrackFormat.Enabled = true;
			btnBootSelect.Enabled = true;
		}
		else
		{
			cmbTrackFormat.Enabled = false;
			btnBootSelect.Enabled = false;
		}
		
		// This selects the preset's track format in cmbTrackFormat, whose handler then sees no
		// difference and leaves the dirty flag as set here.
		FillBootTrack();
	}

	private void lstPrograms_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
	{
		int width = 0;
		// Sums every column except the last, which is stretched to fill the remaining width.
		for(int i=0; i<lstPrograms.Columns.Count-1; i++)
		{
			width += lstPrograms.Columns[i].Width;
		}
		
		// E.g. a 552-pixel list with other columns totalling 413 gives 552 - 413 - 5 = 134;
		// anything below 100 is raised to 100.
		int lastWidth = lstPrograms.Width - width - 5;
		if (lastWidth < 100)
			lastWidth = 100;

		lstPrograms.Columns[lstPrograms.Columns.Count-1].Width = lastWidth;
	}

	private void lstAudioTracks_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
	{
		// The file column takes all width not used by the length column, less 5 pixels.
		lstAudioTracks.Columns[0].Width = lstAudioTracks.Width - lstAudioTracks.Columns[1].Width - 5;
	}

	private void cmbTrackFormat_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// Index -1 comes from NewLayout resetting the combo.
		if (cmbTrackFormat.SelectedIndex == -1)
			return;
			
		// FillBootTrack selects the layout's own format, which is no change.
		if (m_cdLayout.TrackFormat != (CdLayout.TrackFormatEnum) cmbTrackFormat.SelectedIndex)
			m_isChanged = true;
		// The combo index maps directly to the enum because the items were added in enum order.
		m_cdLayout.TrackFormat = (CdLayout.TrackFormatEnum) cmbTrackFormat.SelectedIndex;
		
		if (m_cdLayout.TrackFormat == CdLayout.TrackFormatEnum.CDK1)
		{
			MessageBox.Show("When using CDK 0.1 format, then the first program file must be the dummy track.\nThis because the CDK 0.1 loader always loads the first program track after booting. The dummy tracks jumps back to the menu.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		
		if (m_cdLayout.TrackFormat == CdLayout.TrackFormatEnum.CDK2)
		{
			MessageBox.Show("Due to a bug in the CDK 0.2 loader, you can only have 10 program files in the menu. Additional program files will just load one of the first 10.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

	}
}
