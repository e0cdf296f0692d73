/*
 * Shows a fixed dialog where the user enters an activation key to activate a premium subscription.
 * The constructor picks a UI culture from the first command-line argument or a stored registry
 * value, then builds the controls and sets their localized text. Typing uppercases letters, and
 * the Activate button is enabled only while the key box is non-empty. A click disables input and
 * passes the key and an app-data path to a BackgroundWorker, whose DoWork calls the subscription
 * manager and turns any outcome into a ProductRegistrationStatus. The completion handler shows
 * that result, may close the form, records a success in the registry and re-enables input.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using AlnoZa.AppFxApi;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.SubscriptionMgr;
using AlnoZa.Utils;

namespace PremiumMembershipOffer
{
	public class Main : Form
	{
		public Main()
		{
			// Activation runs off the UI thread with no progress reports and no cancellation, so
			// the completion handler is the only feedback.
			m_workerProc = new BackgroundWorker();
			m_workerProc.WorkerReportsProgress = false;
			m_workerProc.WorkerSupportsCancellation = false;
			m_workerProc.DoWork += Worker_DoWork;
			m_workerProc.RunWorkerCompleted += Worker_RunWorkerCompleted;

			string localeId = null;
			List<string> argList = new List<string>(Environment.GetCommandLineArgs());

			if (argList.Count > 1)
			{
				// Quotes are stripped, so an argument passed as "\"de-DE\"" becomes de-DE.
				localeId = argList[1].Replace("\"", "");
			}
			else
			{
				localeId = (string) Regedit.ReadString(false, Programs.GetRegKey(Programs.ID.Manager),
								Defs.PN.CurrentCulture.ToString(), "");
			}

			// The culture is applied before InitializeComponent, so the controls are built and
			// given their text under it; an unsupported or empty id leaves the thread culture
			// unchanged, and a CultureInfo failure is ignored.
			if (LocaleUtils.IsSupportedCulture(localeId))
			{
				try
				{
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(localeId);
					Thread.CurrentThread.CurrentCulture = new CultureInfo(localeId);
				}
				catch
				{
				}
			}

			if (string.IsNullOrEmpty(m_appDataPath))
			{
				m_appDataPath = FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData);
			}

			InitializeComponent();
			LocalizeControls();
		}

		private void LocalizeControls()
		{
			btnActivate.Text = CommonData.Activate;
			rtbOffer1.Text = CommonData.EnterActivationKey;
		}

		private void ActivationCode_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Lowercase letters sort above 'A' and are uppercased, e.g. 'k' becomes 'K'; digits
			// and 'A' itself are not above 'A' and pass unchanged.
			if (e.KeyChar > 'A')
			{
				e.KeyChar = e.KeyChar.ToString().ToUpper()[0];
			}
		}

		private void ActivationCode_TextChanged(object sender, EventArgs e)
		{
			btnActivate.Enabled = !string.IsNullOrEmpty(tbActivationCode.Text);
		}

		private void btnActivate_Click(object sender, EventArgs e)
		{
			// RunWorkerAsync throws if the worker is still running, hence the IsBusy check; input
			// stays disabled until Worker_RunWorkerCompleted re-enables it.
			if (!m_workerProc.IsBusy)
			{
				btnActivate.Enabled = false;
				tbActivationCode.Enabled = false;

				m_workerProc.RunWorkerAsync(new ProductRegistrationData(tbActivationCode.Text, "", "", m_appDataPath, null, 0, null, null));
			}
		}

		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			if (!(e.Argument is ProductRegistrationData))
			{
				return;
			}

			ProductRegistrationData inputData = (ProductRegistrationData)e.Argument;

			try
			{
				if (String.IsNullOrEmpty(inputData.LicenseFilePath))
				{
					// An empty license path is reported as error 13 through the same catch as any
					// activation failure.
					throw new SubscriptionException(13, "");
				}

				AlnoZa.SubscriptionMgr.SubscriptionMgr.ActivateSubscription(inputData.SubscriptionKey, inputData.ProductId, inputData.SubscriptionTypeId,
					inputData.LicenseFilePath, inputData.ProxyServer, inputData.ProxyPort, inputData.ProxyLogin, inputData.ProxyPassword);
				e.Result = new ProductRegistrationStatus(true, 0, "");
			}
			catch (SubscriptionException ex)
			{
				e.Result = new ProductRegistrationStatus(false, ex.ErrorCode, ex.Message);
			}
			catch (Exception ex)
			{
				// Any other exception becomes error code 1 with its message, so no exception
				// leaves DoWork and e.Result always carries a status.
				e.Result = new ProductRegistrationStatus(false, 1, ex.Message);
			}
		}

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Result is ProductRegistrationStatus)
			{
				ProductRegistrationStatus status = (ProductRegistrationStatus)e.Result;

				// Runs on the UI thread; the form closes only when the message helper returns
				// true.
				if (MessageBoxes.ShowRegistrationResultMessage(this, status))
				{
					Close();
				}

				if (status.IsRegistrationSuccess)
				{
					try
					{
						// A failure to write this flag is ignored, since the result has already
						// been shown.
						Regedit.WriteValue(false, Programs.DVS_REG_KEY, Defs.PN.RecentlyActivated.ToString(), 1);
					}
					catch (Exception)
					{
					}
				}
			}

			// Reached for every outcome, so the user can edit the key and retry.
			btnActivate.Enabled = true;
			tbActivationCode.Enabled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
			this.rtbOffer1 = new System.Windows.Forms.Label();
			this.tbActivationCode = new System.Windows.Forms.TextBox();
			this.btnActivate = new System.Windows.Forms.Button();
			this.lblSeparator = new System.Windows.Forms.Label();
			this.premiumSubscription = new AlnoZa.Controls.PremiumSubscription();
			this.SuspendLayout();
			// 
			// rtbOffer1
			// 
			this.rtbOffer1.AutoSize = true;
			this.rtbOffer1.BackColor = System.Drawing.Color.Transparent;
			this.rtbOffer1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.rtbOffer1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.rtbOffer1.Location = new System.Drawing.Point(17, 285);
			this.rtbOffer1.Name = "rtbOffer1";
			this.rtbOffer1.Size = new System.Drawing.Size(144, 14);
			this.rtbOffer1.TabIndex = 33;
			this.rtbOffer1.Text = "Upgrade to Multimedia Builder to create navigable video disks.";
			// 
			// tbActivationCode
			// 
			this.tbActivationCode.Location = new System.Drawing.Point(19, 307);
			this.tbActivationCode.Name = "tbActivationCode";
			this.tbActivationCode.Size = new System.Drawing.Size(401, 20);
			this.tbActivationCode.TabIndex = 36;
			this.tbActivationCode.TextChanged += new System.EventHandler(this.ActivationCode_TextChanged);
			this.tbActivationCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ActivationCode_KeyPress);
			// 
			// btnActivate
			// 
			this.btnActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnActivate.Enabled = false;
			this.btnActivate.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnActivate.Location = new System.Drawing.Point(429, 305);
			this.btnActivate.Name = "btnActivate";
			this.btnActivate.Size = new System.Drawing.Size(92, 23);
			this.btnActivate.TabIndex = 37;
			this.btnActivate.Text = "Activate";
			this.btnActivate.UseVisualStyleBackColor = true;
			this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
			// 
			// lblSeparator
			// 
			this.lblSeparator.BackColor = System.Drawing.Color.LightGray;
			this.lblSeparator.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblSeparator.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblSeparator.Location = new System.Drawing.Point(0, 271);
			this.lblSeparator.Name = "lblSeparator";
			this.lblSeparator.Size = new System.Drawing.Size(540, 1);
			this.lblSeparator.TabIndex = 70;
			// 
			// premiumSubscription
			// 
			this.premiumSubscription.BackColor = System.Drawing.Color.White;
			this.premiumSubscription.GlobalLocation = new System.Drawing.Point(0, 0);
			this.premiumSubscription.Location = new System.Drawing.Point(0, 0);
			this.premiumSubscription.Name = "premiumSubscription";
			this.premiumSubscription.ShowBackground = false;
			this.premiumSubscription.Size = new System.Drawing.Size(540, 270);
			this.premiumSubscription.TabIndex = 71;
			this.premiumSubscription.TitleText = "";
			// 
			// Main
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(541, 347);
			this.Controls.Add(this.premiumSubscription);
			this.Controls.Add(this.lblSeparator);
			this.Controls.Add(this.btnActivate);
			this.Controls.Add(this.tbActivationCode);
			this.Controls.Add(this.rtbOffer1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Main";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Premium Membership for Value, Flexibility & Scalability";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private BackgroundWorker m_workerProc;
		private string m_appDataPath;
		private System.ComponentModel.IContainer components;
		private PremiumSubscription premiumSubscription;
		private Label rtbOffer1;
		private TextBox tbActivationCode;
		private Button btnActivate;
		private Label lblSeparator;
	}
}
