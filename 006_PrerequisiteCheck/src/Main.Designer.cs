namespace PrerequisiteCheck
{
	partial class Main
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
			this.prerequisiteStatusLabel = new System.Windows.Forms.Label();
			this.driversStatusLabel = new System.Windows.Forms.Label();
			this.codecPackStatusLabel = new System.Windows.Forms.Label();
			this.fixPackLink = new System.Windows.Forms.LinkLabel();
			this.installDriverLink = new System.Windows.Forms.LinkLabel();
			this.headerBackgroundLabel = new System.Windows.Forms.Label();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.recheckTimer = new System.Windows.Forms.Timer(this.components);
			this.title = new System.Windows.Forms.Label();
			this.footerBackgroundLabel = new System.Windows.Forms.Label();
			this.installKLiteLink = new System.Windows.Forms.LinkLabel();
			this.prerequisiteWarningLabel = new System.Windows.Forms.Label();
			this.codecPackPictureBox = new System.Windows.Forms.PictureBox();
			this.driversStatusPictureBox = new System.Windows.Forms.PictureBox();
			this.prerequisiteStatusPictureBox = new System.Windows.Forms.PictureBox();
			this.dontShowAgainCheckBox = new System.Windows.Forms.CheckBox();
			this.kLiteStatusPictureBox = new System.Windows.Forms.PictureBox();
			this.prerequisiteWebsiteLink = new System.Windows.Forms.LinkLabel();
			this.kLiteStatusLabel = new System.Windows.Forms.Label();
			this.kLite64NoteLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.codecPackPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.driversStatusPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.prerequisiteStatusPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.kLiteStatusPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// prerequisiteStatusLabel
			// 
			resources.ApplyResources(this.prerequisiteStatusLabel, "prerequisiteStatusLabel");
			this.prerequisiteStatusLabel.Name = "prerequisiteStatusLabel";
			// 
			// driversStatusLabel
			// 
			resources.ApplyResources(this.driversStatusLabel, "nvidiaStatusLabel");
			this.driversStatusLabel.Name = "driversStatusLabel";
			// 
			// codecPackStatusLabel
			// 
			resources.ApplyResources(this.codecPackStatusLabel, "codecPackStatusLabel");
			this.codecPackStatusLabel.Name = "codecPackStatusLabel";
			// 
			// fixPackLink
			// 
			resources.ApplyResources(this.fixPackLink, "fixPackLink");
			this.fixPackLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(157)))), ((int)(((byte)(226)))));
			this.fixPackLink.Name = "fixPackLink";
			this.fixPackLink.TabStop = true;
			this.fixPackLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnFixPackLinkClicked);
			// 
			// installDriverLink
			// 
			resources.ApplyResources(this.installDriverLink, "installDriverLink");
			this.installDriverLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(157)))), ((int)(((byte)(226)))));
			this.installDriverLink.Name = "installDriverLink";
			this.installDriverLink.TabStop = true;
			this.installDriverLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnInstallDriverLinkClicked);
			// 
			// headerBackgroundLabel
			// 
			resources.ApplyResources(this.headerBackgroundLabel, "headerBackgroundLabel");
			this.headerBackgroundLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(240)))), ((int)(((byte)(242)))));
			this.headerBackgroundLabel.Name = "headerBackgroundLabel";
			//
			// cancelBtn
			// 
			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelBtn, "cancelBtn");
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new System.EventHandler(this.OnCancelButtonClick);
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.OnTimerElapsed);
			// 
			// recheckTimer
			// 
			this.recheckTimer.Interval = 1000;
			this.recheckTimer.Tick += new System.EventHandler(this.OnRecheckTimerTick);
			// 
			// title
			// 
			resources.ApplyResources(this.title, "title");
			this.title.Name = "title";
			// 
			// footerBackgroundLabel
			// 
			resources.ApplyResources(this.footerBackgroundLabel, "footerBackgroundLabel");
			this.footerBackgroundLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(238)))), ((int)(((byte)(240)))), ((int)(((byte)(242)))));
			this.footerBackgroundLabel.Name = "footerBackgroundLabel";
			// 
			// installKLiteLink
			// 
			resources.ApplyResources(this.installKLiteLink, "installKLiteLink");
			this.installKLiteLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(157)))), ((int)(((byte)(226)))));
			this.installKLiteLink.Name = "installKLiteLink";
			this.installKLiteLink.TabStop = true;
			this.installKLiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnInstallKLiteLinkClicked);
			// 
			// prerequisiteWarningLabel
			// 
			resources.ApplyResources(this.prerequisiteWarningLabel, "prerequisiteWarningLabel");
			this.prerequisiteWarningLabel.Name = "prerequisiteWarningLabel";
			// 
			// codecPackPictureBox
			// 
			this.codecPackPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.codecPackPictureBox.Image = global::PrerequisiteCheck.Properties.Resources.Ok;
			resources.ApplyResources(this.codecPackPictureBox, "codecPackPictureBox");
			this.codecPackPictureBox.Name = "codecPackPictureBox";
			this.codecPackPictureBox.TabStop = false;
			// 
			// driversStatusPictureBox
			// 
			this.driversStatusPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.driversStatusPictureBox.Image = global::PrerequisiteCheck.Properties.Resources.Warning;
			resources.ApplyResources(this.driversStatusPictureBox, "nvidiaStatusPictureBox");
			this.driversStatusPictureBox.Name = "driversStatusPictureBox";
			this.driversStatusPictureBox.TabStop = false;
			// 
			// prerequisiteStatusPictureBox
			// 
			this.prerequisiteStatusPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.prerequisiteStatusPictureBox.Image = global::PrerequisiteCheck.Properties.Resources.Ok;
			resources.ApplyResources(this.prerequisiteStatusPictureBox, "prerequisiteStatusPictureBox");
			this.prerequisiteStatusPictureBox.Name = "prerequisiteStatusPictureBox";
			this.prerequisiteStatusPictureBox.TabStop = false;
			// 
			// dontShowAgainCheckBox
			// 
			resources.ApplyResources(this.dontShowAgainCheckBox, "dontShowAgainCheckBox");
			this.dontShowAgainCheckBox.Name = "dontShowAgainCheckBox";
			this.dontShowAgainCheckBox.UseVisualStyleBackColor = true;
			this.dontShowAgainCheckBox.CheckedChanged += new System.EventHandler(this.DontShowAgainCheckBox_CheckedChanged);
			// 
			// kLiteStatusPictureBox
			// 
			this.kLiteStatusPictureBox.BackColor = System.Drawing.Color.Transparent;
			this.kLiteStatusPictureBox.Image = global::PrerequisiteCheck.Properties.Resources.Ok;
			resources.ApplyResources(this.kLiteStatusPictureBox, "kLiteStatusPictureBox");
			this.kLiteStatusPictureBox.Name = "kLiteStatusPictureBox";
			this.kLiteStatusPictureBox.TabStop = false;
			// 
			// prerequisiteWebsiteLink
			// 
			resources.ApplyResources(this.prerequisiteWebsiteLink, "prerequisiteWebsiteLink");
			this.prerequisiteWebsiteLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(157)))), ((int)(((byte)(226)))));
			this.prerequisiteWebsiteLink.Name = "prerequisiteWebsiteLink";
			this.prerequisiteWebsiteLink.TabStop = true;
			this.prerequisiteWebsiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OpenKLiteWebsiteLink_LinkClicked);
			// 
			// kLiteStatusLabel
			// 
			resources.ApplyResources(this.kLiteStatusLabel, "kLiteStatusLabel");
			this.kLiteStatusLabel.Name = "kLiteStatusLabel";
			// 
			// kLite64NoteLabel
			// 
			resources.ApplyResources(this.kLite64NoteLabel, "kLite64NoteLabel");
			this.kLite64NoteLabel.Name = "kLite64NoteLabel";
			// 
			// Main
			// 
			resources.ApplyResources(this, "$this");
			this.AcceptButton = this.cancelBtn;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.cancelBtn;
			this.Controls.Add(this.kLite64NoteLabel);
			this.Controls.Add(this.dontShowAgainCheckBox);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.prerequisiteWebsiteLink);
			this.Controls.Add(this.installKLiteLink);
			this.Controls.Add(this.installDriverLink);
			this.Controls.Add(this.fixPackLink);
			this.Controls.Add(this.kLiteStatusPictureBox);
			this.Controls.Add(this.codecPackPictureBox);
			this.Controls.Add(this.driversStatusPictureBox);
			this.Controls.Add(this.prerequisiteStatusPictureBox);
			this.Controls.Add(this.footerBackgroundLabel);
			this.Controls.Add(this.title);
			this.Controls.Add(this.headerBackgroundLabel);
			this.Controls.Add(this.codecPackStatusLabel);
			this.Controls.Add(this.driversStatusLabel);
			this.Controls.Add(this.prerequisiteStatusLabel);
			this.Controls.Add(this.kLiteStatusLabel);
			this.Controls.Add(this.prerequisiteWarningLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Main";
			this.Load += new System.EventHandler(this.Main_Load);
			((System.ComponentModel.ISupportInitialize)(this.codecPackPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.driversStatusPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.prerequisiteStatusPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.kLiteStatusPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private System.Windows.Forms.Label prerequisiteStatusLabel;
		private System.Windows.Forms.Label driversStatusLabel;
		private System.Windows.Forms.Label codecPackStatusLabel;
		private System.Windows.Forms.LinkLabel fixPackLink;
		private System.Windows.Forms.LinkLabel installDriverLink;
		private System.Windows.Forms.Label headerBackgroundLabel;
		private System.Windows.Forms.Button cancelBtn;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Timer recheckTimer;
		private System.Windows.Forms.Label title;
		private System.Windows.Forms.Label footerBackgroundLabel;
		private System.Windows.Forms.LinkLabel installKLiteLink;
		private System.Windows.Forms.Label prerequisiteWarningLabel;
		private System.Windows.Forms.PictureBox codecPackPictureBox;
		private System.Windows.Forms.PictureBox driversStatusPictureBox;
		private System.Windows.Forms.PictureBox prerequisiteStatusPictureBox;
		private System.Windows.Forms.CheckBox dontShowAgainCheckBox;
		private System.Windows.Forms.PictureBox kLiteStatusPictureBox;
		private System.Windows.Forms.LinkLabel prerequisiteWebsiteLink;
		private System.Windows.Forms.Label kLiteStatusLabel;
		private System.Windows.Forms.Label kLite64NoteLabel;
	}
}
