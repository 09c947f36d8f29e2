using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace Atari
{
	/// <summary>
	/// Summary description for AboutBox.
	/// </summary>
	public class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.LinkLabel linkLabel;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblCopyright;
		private System.Windows.Forms.TextBox txtThanks;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutBox() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// The click handler opens this LinkData rather than the displayed text; Links[0] is
			// the link that covers the whole Text set in InitializeComponent.
			linkLabel.Links[0].LinkData = @"www.author.example";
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutBox));
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblCopyright = new System.Windows.Forms.Label();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.txtThanks = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.SystemColors.Control;
			this.lblTitle.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(8, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(464, 24);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Text set by code";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblCopyright
			// 
			this.lblCopyright.BackColor = System.Drawing.SystemColors.Control;
			this.lblCopyright.Location = new System.Drawing.Point(8, 24);
			this.lblCopyright.Name = "lblCopyright";
			this.lblCopyright.Size = new System.Drawing.Size(464, 16);
			this.lblCopyright.TabIndex = 1;
			this.lblCopyright.Text = "(C) Pat Sample  2003";
			this.lblCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// linkLabel
			// 
			this.linkLabel.BackColor = System.Drawing.SystemColors.Control;
			this.linkLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.linkLabel.Location = new System.Drawing.Point(8, 432);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(464, 16);
			this.linkLabel.TabIndex = 2;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "http://www.author.example";
			this.linkLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackColor = System.Drawing.SystemColors.Control;
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(8, 48);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(464, 304);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox2.TabIndex = 4;
			this.pictureBox2.TabStop = false;
			// 
			// txtThanks
			// 
			this.txtThanks.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtThanks.Location = new System.Drawing.Point(8, 360);
			this.txtThanks.Multiline = true;
			this.txtThanks.Name = "txtThanks";
			this.txtThanks.ReadOnly = true;
			this.txtThanks.Size = new System.Drawing.Size(464, 72);
			this.txtThanks.TabIndex = 6;
			this.txtThanks.Text = "Thanks must go to:\r\nAlex Sample for helping me out with the CDK & Jukebox load" +
				"ers.\r\nChris Sample for finding the Atari CDK loaders.\r\nDana Sample for the defau" +
				"lt audio track.\r\nEvan Sample for cd-record.";
			this.txtThanks.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// AboutBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(482, 455);
			this.Controls.Add(this.txtThanks);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.linkLabel);
			this.Controls.Add(this.lblCopyright);
			this.Controls.Add(this.lblTitle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.Load += new System.EventHandler(this.AboutBox_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string target = e.Link.LinkData as string;
			Process.Start(target);
		}

		private void AboutBox_Load(object sender, System.EventArgs e)
		{
			lblTitle.Text = Application.ProductName + " V" + Application.ProductVersion;

			// FORM: colors
			Color base0 = Color.FromArgb(0x72, 0x9f, 0x8f);
			Color dark1 = Color.FromArgb(0x00, 0x33, 0x20);
			
			this.BackColor = base0;
			foreach(Control c in this.Controls)
			{
				c.BackColor = base0;
				c.ForeColor = dark1;
			}		
		}
	}
}
