/*
 * Detects which GPU transcoder the machine can use and shows a checklist of its prerequisites.
 * Each row is a status label and an Ok or Warning icon, plus a link that opens a download page in
 * the shell when something is missing. Load attaches the fixed link targets and starts a one-shot
 * timer, whose tick runs ProcessStatus. ProcessStatus tries kGpu_CUDA, falls back to kGpu_ATI,
 * stores the choice and status in curTranscoder and curStatus, and passes the status to
 * UpdateControls, which shows or hides rows, aligns icons and resizes the form. Most links start a
 * one-second recheck poll that redraws the form once the reported status changes; Cancel stops
 * that poll and exits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.VideoFileToIPOD_EXTERN;

using PrerequisiteCheck.Properties;

namespace PrerequisiteCheck
{
	public partial class Main: DvsMain
	{
		#region Fields

		/// <summary>
		/// Link targets are stored as LinkData on the link labels and read back by the click
		/// handlers.
		/// </summary>
		private const string AmdDownloadLink = @"http://www2.ati.com/drivers/auto/amddriverdownloader.exe";
		private const string NvidiaDownloadLink = @"http://www.nvidia.com/Download/Scan.aspx?lang=en-us";
		private const string AmdDriverLink = @"http://www2.ati.com/drivers/12-6_vista_win7_32-64_xcode.exe";
		private const string KLiteDownloadLink = @"http://www.codecguide.com/download_k-lite_codec_pack_full.htm";

		/// <summary>
		/// Holds the transcoder chosen by ProcessStatus, or kGpu_None when neither probe is
		/// accepted; the recheck poll and the vendor texts read it.
		/// </summary>
		private EGpuTranscoder curTranscoder;
		/// <summary>
		/// Last status drawn by UpdateControls; the recheck poll redraws only when a new probe
		/// differs from it.
		/// </summary>
		private SystemHelper.ETranscoderAvailability curStatus;
		private int	tickCount;
		private int initialHeight;

		#endregion Fields

		#region Methods

		/// <summary>
		/// The timer is disabled first, so the check runs only once; Load enables it so the check
		/// runs from the message loop after Load returns.
		/// </summary>
		private void OnTimerElapsed(object aSender, EventArgs aArgs)
		{
			timer.Enabled = false;
			ProcessStatus();
		}

		/// <summary>
		/// Returns true only for kReady, and always refreshes the controls first.
		/// </summary>
		private bool ProcessStatus()
		{
			curTranscoder = EGpuTranscoder.kGpu_None;
			curStatus = SystemHelper.GetTranscoderAvailability(EGpuTranscoder.kGpu_CUDA);

			// The kGpu_CUDA result is kept for any status other than these three, including
			// kNoDriverFound, so a CUDA device that merely needs a driver still wins over
			// kGpu_ATI.
			if ((curStatus == SystemHelper.ETranscoderAvailability.kNoGPUsFound) ||
				(curStatus == SystemHelper.ETranscoderAvailability.kUnsupported) ||
				(curStatus == SystemHelper.ETranscoderAvailability.kUnknown))
			{
				// The kGpu_ATI result is accepted for every status except kUnsupported and
				// kUnknown, kNoGPUsFound included. Otherwise curTranscoder stays kGpu_None and
				// this second status is what UpdateControls gets.
				curStatus = SystemHelper.GetTranscoderAvailability(EGpuTranscoder.kGpu_ATI);
				if ((curStatus != SystemHelper.ETranscoderAvailability.kUnsupported) &&
					(curStatus != SystemHelper.ETranscoderAvailability.kUnknown))
				{
					curTranscoder = EGpuTranscoder.kGpu_ATI;
					// The driver link target depends on the chosen vendor, so it is attached here
					// rather than in Load.
					installDriverLink.Links.Add(0, AmdDownloadLink.Length, AmdDownloadLink);
				}
			}
			else
			{
				curTranscoder = EGpuTranscoder.kGpu_CUDA;
				installDriverLink.Links.Add(0, NvidiaDownloadLink.Length, NvidiaDownloadLink);
			}

			UpdateControls(curStatus);
			return curStatus == SystemHelper.ETranscoderAvailability.kReady;
		}

		private string GetGpuAccelerationText()
		{
			// Any transcoder other than kGpu_ATI, kGpu_None included, gets the Nvidia wording.
			return string.Format(StringResources.GpuAccelerationIsSupported_template, curTranscoder == EGpuTranscoder.kGpu_ATI ? StringResources.AMD : StringResources.Nvidia);
		}

		private void UpdateHeight(Label aLabel)
		{
			// The bottom margin below the given label is 153 while the warning label has text and
			// 118 once it is emptied. For example, a label with Bottom 200 gives 318; if Height is
			// already 320, the difference of 2 is within 4, so Height is left alone.
			int height = aLabel.Bottom + (string.IsNullOrEmpty(prerequisiteWarningLabel.Text) ? 118 : 153);
			if (Math.Abs(height - Height) > 4)
				Height = height;
		}

		private void UpdateControls(SystemHelper.ETranscoderAvailability aStatus)
		{
			Text = StringResources.GpuPrerequisiteCheck;
			title.Text = StringResources.PrerequisiteCheck;

			switch (aStatus)
			{
				case SystemHelper.ETranscoderAvailability.kNoGPUsFound:
				case SystemHelper.ETranscoderAvailability.kUnsupported:
				case SystemHelper.ETranscoderAvailability.kUnknown:
				{
					int offset;
					// Above 96 dpi the two messages go on separate lines with an icon nudge of 1;
					// otherwise they are joined on one line with a nudge of -4.
					if (dpiX > 96f)
					{
						prerequisiteStatusLabel.Text = string.Format("{0}\n{1}", StringResources.GpuAccelerationNotSupported, StringResources.AccelerationNotAvailable);
						offset = 1;
					}
					else
					{
						prerequisiteStatusLabel.Text = string.Format("{0} {1}", StringResources.GpuAccelerationNotSupported, StringResources.AccelerationNotAvailable);
						offset = -4;
					}
					prerequisiteStatusPictureBox.Image = Resources.Warning;
					// Centres the icon vertically on its label. For example, label Top 100 and
					// Height 30 with icon Height 16 gives 100 - (16 - 30) / 2 = 107 before the
					// nudge.
					prerequisiteStatusPictureBox.Top = prerequisiteStatusLabel.Top - (prerequisiteStatusPictureBox.Height - prerequisiteStatusLabel.Height) / 2 + offset;
					driversStatusLabel.Visible = false;
					installDriverLink.Visible = false;
					driversStatusPictureBox.Visible = false;
					codecPackStatusLabel.Visible = false;
					fixPackLink.Visible = false;
					codecPackPictureBox.Visible = false;
					kLite64NoteLabel.Visible = false;
					// Emptying the warning text makes UpdateHeight use the smaller margin.
					prerequisiteWarningLabel.Text = "";
					UpdateHeight(prerequisiteStatusLabel);
					break;
				}
				// The driver row shows a warning and the install link; the codec and K-Lite rows
				// are hidden, so the form ends below the driver row.
				case SystemHelper.ETranscoderAvailability.kNoDriverFound:
					prerequisiteStatusLabel.AutoSize = true;
					prerequisiteStatusLabel.Text = GetGpuAccelerationText();
					prerequisiteStatusPictureBox.Image = Resources.Ok;
					driversStatusLabel.Text = string.Format(StringResources.DriversNotUpToDate_template, curTranscoder == EGpuTranscoder.kGpu_ATI ? StringResources.AMD : StringResources.Nvidia);
					driversStatusLabel.Visible = true;
					installDriverLink.Visible = true;
					driversStatusPictureBox.Image = Resources.Warning;
					driversStatusPictureBox.Visible = true;
					driversStatusPictureBox.Top = driversStatusLabel.Top - (driversStatusPictureBox.Height - driversStatusLabel.Height) / 2;
					codecPackStatusLabel.Visible = false;
					fixPackLink.Visible = false;
					codecPackPictureBox.Visible = false;
					kLiteStatusLabel.Visible = false;
					prerequisiteWebsiteLink.Visible = false;
					kLiteStatusPictureBox.Visible = false;
					kLite64NoteLabel.Visible = false;
					UpdateHeight(driversStatusLabel);
					break;
				// The driver is fine but the codec pack row warns and offers fixPackLink, so the
				// form ends below the codec row.
				case SystemHelper.ETranscoderAvailability.kNoAmdCodecs:
					prerequisiteStatusLabel.AutoSize = true;
					prerequisiteStatusLabel.Text = GetGpuAccelerationText();
					prerequisiteStatusPictureBox.Image = Resources.Ok;
					driversStatusLabel.Text = string.Format(StringResources.DriversUpToDate_template, curTranscoder == EGpuTranscoder.kGpu_ATI ? StringResources.AMD : StringResources.Nvidia);
					driversStatusLabel.Visible = true;
					installDriverLink.Visible = false;
					driversStatusPictureBox.Image = Resources.Ok;
					driversStatusPictureBox.Visible = true;
					driversStatusPictureBox.Top = driversStatusLabel.Top - (driversStatusPictureBox.Height - driversStatusLabel.Height) / 2;
					codecPackStatusLabel.Text = string.Format(StringResources.CodecPackOutOfDate_template, StringResources.AMD);
					codecPackStatusLabel.Visible = true;
					fixPackLink.Visible = true;
					codecPackPictureBox.Image = Resources.Warning;
					codecPackPictureBox.Visible = true;
					codecPackPictureBox.Top = codecPackStatusLabel.Top - (codecPackPictureBox.Height - codecPackStatusLabel.Height) / 2;
					kLiteStatusLabel.Visible = false;
					prerequisiteWebsiteLink.Visible = false;
					kLiteStatusPictureBox.Visible = false;
					kLite64NoteLabel.Visible = false;
					UpdateHeight(codecPackStatusLabel);
					break;
				// Both statuses show the K-Lite warning row with its website link; only kNoKLite32
				// also shows the note.
				case SystemHelper.ETranscoderAvailability.kNoKLite:
				case SystemHelper.ETranscoderAvailability.kNoKLite32:
					prerequisiteStatusLabel.AutoSize = true;
					prerequisiteStatusLabel.Text = GetGpuAccelerationText();
					prerequisiteStatusPictureBox.Image = Resources.Ok;
					driversStatusLabel.Text = string.Format(StringResources.DriversUpToDate_template, curTranscoder == EGpuTranscoder.kGpu_ATI ? StringResources.AMD : StringResources.Nvidia);
					driversStatusLabel.Visible = true;
					installDriverLink.Visible = false;
					driversStatusPictureBox.Image = Resources.Ok;
					driversStatusPictureBox.Visible = true;
					driversStatusPictureBox.Top = driversStatusLabel.Top - (driversStatusPictureBox.Height - driversStatusLabel.Height) / 2;
					codecPackStatusLabel.Text = string.Format(StringResources.CodecPackUpToDate_template, StringResources.AMD);
					codecPackStatusLabel.Visible = true;
					fixPackLink.Visible = false;
					codecPackPictureBox.Image = Resources.Ok;
					codecPackPictureBox.Visible = true;
					codecPackPictureBox.Top = codecPackStatusLabel.Top - (codecPackPictureBox.Height - codecPackStatusLabel.Height) / 2;
					kLiteStatusLabel.Text = string.Format(StringResources.CodecPackOutOfDate_template, "K-Lite");
					kLiteStatusLabel.Visible = true;
					prerequisiteWebsiteLink.Visible = true;
					if (aStatus == SystemHelper.ETranscoderAvailability.kNoKLite32)
					{
						kLite64NoteLabel.Visible = true;
						kLite64NoteLabel.Text = StringResources.KLite64Note;
						// Places the note directly under the K-Lite status label.
						kLite64NoteLabel.Location = new Point(kLiteStatusLabel.Left, kLiteStatusLabel.Top + kLiteStatusLabel.Height);
					}
					else
					{
						kLite64NoteLabel.Visible = false;
					}
					kLiteStatusPictureBox.Image = Resources.Warning;
					kLiteStatusPictureBox.Visible = true;
					kLiteStatusPictureBox.Top = kLiteStatusLabel.Top - (kLiteStatusPictureBox.Height - kLiteStatusLabel.Height) / 2;
					UpdateHeight(kLiteStatusLabel);
					break;
				// The codec pack and K-Lite rows exist only for kGpu_ATI, so they are shown only
				// when isAmd is true. The form is sized below kLiteStatusLabel for kGpu_ATI and
				// below driversStatusLabel otherwise.
				case SystemHelper.ETranscoderAvailability.kReady:
				{
					bool isAmd = curTranscoder == EGpuTranscoder.kGpu_ATI;
					prerequisiteStatusLabel.AutoSize = true;
					prerequisiteStatusLabel.Text = GetGpuAccelerationText();
					prerequisiteStatusPictureBox.Image = Resources.Ok;
					driversStatusLabel.Text = string.Format(StringResources.DriversUpToDate_template, isAmd ? StringResources.AMD : StringResources.Nvidia);
					driversStatusLabel.Visible = true;
					installDriverLink.Visible = false;
					driversStatusPictureBox.Image = Resources.Ok;
					driversStatusPictureBox.Visible = true;
					driversStatusPictureBox.Top = driversStatusLabel.Top - (driversStatusPictureBox.Height - driversStatusLabel.Height) / 2;
					codecPackStatusLabel.Text = string.Format(StringResources.CodecPackUpToDate_template, StringResources.AMD);
					codecPackStatusLabel.Visible = isAmd;
					fixPackLink.Visible = false;
					codecPackPictureBox.Image = Resources.Ok;
					codecPackPictureBox.Visible = isAmd;
					codecPackPictureBox.Top = codecPackStatusLabel.Top - (codecPackPictureBox.Height - codecPackStatusLabel.Height) / 2;
					kLiteStatusLabel.Text = string.Format(StringResources.CodecPackUpToDate_template, "K-Lite");
					kLiteStatusLabel.Visible = isAmd;
					prerequisiteWebsiteLink.Visible = false;
					kLite64NoteLabel.Visible = false;
					kLiteStatusPictureBox.Image = Resources.Ok;
					kLiteStatusPictureBox.Visible = isAmd;
					kLiteStatusPictureBox.Top = kLiteStatusLabel.Top - (kLiteStatusPictureBox.Height - kLiteStatusLabel.Height) / 2;
					prerequisiteWarningLabel.Text = "";
					Label lastLabel = driversStatusLabel;
					if (isAmd)
						lastLabel = kLiteStatusLabel;
					UpdateHeight(lastLabel);
					break;
				}
			}
		}

		/// <summary>
		/// Runs every 1000 ms once a link click starts it, and probes the stored transcoder rather
		/// than repeating the CUDA then ATI fallback. tickCount counts ticks since the last change
		/// and is reset on one.
		/// </summary>
		private void OnRecheckTimerTick(object sender, EventArgs e)
		{
			tickCount++;
			SystemHelper.ETranscoderAvailability status = SystemHelper.GetTranscoderAvailability(curTranscoder);
			if (curStatus == status)
				return;

			// The poll stops at the first changed status; a later link click is needed to poll
			// again.
			recheckTimer.Stop();
			tickCount = 0;
			UpdateControls(status);
			// Stored after redrawing so the next comparison is against what is now shown.
			curStatus = status;
		}

		private void Main_Load(object sender, EventArgs e)
		{
			// Called before the links are attached and before initialHeight is read.
			locMgr.ApplyCultureForAll((string)null);
			// These targets do not depend on the detected GPU, so they are attached once here.
			fixPackLink.Links.Add(0, AmdDriverLink.Length, AmdDriverLink);
			installKLiteLink.Links.Add(0, KLiteDownloadLink.Length, KLiteDownloadLink);
			prerequisiteWebsiteLink.Links.Add(0, KLiteDownloadLink.Length, KLiteDownloadLink);
			initialHeight = Height;
			timer.Enabled = true;
		}

		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			// Stops the poll first so no tick probes the hardware while the application shuts
			// down.
			recheckTimer.Stop();
			Application.Exit();
		}

		private void OnInstallDriverLinkClicked(object aSender, LinkLabelLinkClickedEventArgs aArgs)
		{
			// Starts the poll before opening the page so the form updates once the user finishes
			// installing.
			recheckTimer.Start();
			string url = aArgs.Link.LinkData as string;
			ProcUtils.ShellOpen(url);
		}

		private void OnFixPackLinkClicked(object aSender, LinkLabelLinkClickedEventArgs aArgs)
		{
			recheckTimer.Start();
			string url = aArgs.Link.LinkData as string;
			ProcUtils.ShellOpen(url);
		}

		private void OnInstallKLiteLinkClicked(object aSender, LinkLabelLinkClickedEventArgs aArgs)
		{
			// Opens the page without starting the recheck poll.
			string url = aArgs.Link.LinkData as string;
			ProcUtils.ShellOpen(url);
		}

		private void OpenKLiteWebsiteLink_LinkClicked(object aSender, LinkLabelLinkClickedEventArgs aArgs)
		{
			recheckTimer.Start();
			string url = aArgs.Link.LinkData as string;
			ProcUtils.ShellOpen(url);
		}

		private void DontShowAgainCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Stores 1 when checked and 0 when cleared, under the Manager program's key, in a
			// value named after Defs.PN.ShowPrerequisiteForm.
			Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.Manager), Defs.PN.ShowPrerequisiteForm.ToString(), 
				dontShowAgainCheckBox.Checked ? 1: 0);
		}

		#endregion Methods
	}
}
