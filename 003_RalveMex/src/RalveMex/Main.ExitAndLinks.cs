/*
 * Handles shutdown and link clicks for the main window. Before exit, ConfirmSelectedItems asks the
 * user for confirmation when a download-list item is flagged, and cleans up item files once the
 * user agrees. ShowLinkedInfoDialog builds a dialog of stacked labels, sized to the widest label's
 * text; its OK button opens URLs and then runs the same shutdown sequence as CleanUpOnExit. The
 * remaining handlers react to link labels: one opens the proxy options, one opens a URL stored on
 * the link, and one launches a helper executable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.RockIdHelper;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using RtmpDownloader;
using AlnoZa.Controls;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
	    /// <summary>
	    /// Returns true when exit may go ahead. It stops scanning at the first item for which
	    /// IsNativeFlagSet is true; if no item matches, including an empty list, it skips the
	    /// prompt.
	    /// </summary>
	    private bool ConfirmSelectedItems()
	    {
            bool fIsHasValidItem = false;
            // The enumerator is driven by hand, so the finally block disposes it only if it
            // implements IDisposable, as foreach would.
            var en = downloadView.Items.GetEnumerator();
            try
            {
                while (en.MoveNext())
                {
                    // Every list item must be a DliItem, or this cast throws.
                    DliItem item = (DliItem)en.Current;

                    if (IsNativeFlagSet(item))
                    {
                        fIsHasValidItem = true;
                        break;
                    }
                }
            }
            finally
            {
                IDisposable disp = en as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }

            if (!fIsHasValidItem)
            {
                return true;
            }

            string txt = (string)FormatTextWithTwoArgs(NativeInterop.GetResourceString(15798), GetDownloadInProgressText(), GetStopDownloadQuestionText());

            DialogResult dr = MessageBoxEx.Show(this, txt,
                (string)GetConfirmText(), MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1);
            // Any answer other than Yes returns false and leaves the files in place.
            if (dr != DialogResult.Yes)
            {
                return false;
            }

            // Cleanup runs only after the user confirms, with null passed as the argument.
            CleanUpItemFiles(null);
            return true;
	    }

	    /// <summary>
	    /// Stacks five auto-sized labels at fixed x 12 and rising y offsets, and tracks the widest
	    /// measured text. The dialog is that width plus 50 pixels wide, with a fixed height of 235:
	    /// a widest label of 380 gives a 430-pixel-wide dialog.
	    /// </summary>
	    private void ShowLinkedInfoDialog()
		{
            IList<Control> ctrls = new List<Control>();

            Label label1 = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label4 = new Label();
            Label label5 = new Label();

            float labelWidthMax = 0;
            float labelWidth = 0;

            label1.AutoSize = true;
            label1.Location = new Point(12, 15);
            label1.Name = "1";
            label1.Size = new Size(353, 17);
            SetLabelFlag(label1, true);
            label1.Text = (string)CombineText(NativeInterop.GetResourceString(15854), GetSignInYouTubeText());
            ctrls.Add(label1);

            SizeF labelSize1 = MeasureTextSize(GetGraphics(), label1.Text, label1.Font);
            labelWidthMax = labelSize1.Width;

            label2.AutoSize = true;
            label2.Location = new Point(12, 41);
            label2.Name = "Label2";
            label2.Size = new Size(389, 17);
            SetLabelFlag(label2, true);
            label2.Text = (string)CombineText(NativeInterop.GetResourceString(15902), GetRestartBrowserText());

            SizeF labelSize2 = MeasureTextSize(GetGraphics(), label2.Text, label2.Font);
            labelWidth = labelSize2.Width;
            if (labelWidth > labelWidthMax)
            {
                labelWidthMax = labelWidth;
            }
            ctrls.Add(label2);

            label3.AutoSize = true;
            label3.Location = new Point(12, 67);
            label3.Name = "Label3";
            label3.Size = new Size(388, 13);
            label3.Text = (string)CombineText(NativeInterop.GetResourceString(15950), GetRestartProgramText());

            SizeF labelSize3 = MeasureTextSize(GetGraphics(), label3.Text, label3.Font);
            labelWidth = labelSize3.Width;
            if (labelWidth > labelWidthMax)
            {
                labelWidthMax = labelWidth;
            }
            SetLabelFlag(label3, true);
            ctrls.Add(label3);

            label4.AutoSize = true;
            label4.Location = new Point(12, 93);
            label4.Name = "Label4";
            label4.Size = new Size(420, 17);
            SetLabelFlag(label4, true);
            label4.Text = (string)CombineText(NativeInterop.GetResourceString(15992), GetRePasteLinkText());

            SizeF labelSize4 = MeasureTextSize(GetGraphics(), label4.Text, label4.Font);
            labelWidth = labelSize4.Width;
            if (labelWidth > labelWidthMax)
            {
                labelWidthMax = labelWidth;
            }
            ctrls.Add(label4);

            label5.AutoSize = true;
            label5.Location = new Point(12, 125);
            label5.Name = "Label5";
            label5.Size = new Size(420, 17);
            SetLabelFlag(label5, true);
            label5.Text = (string)GetCloseBrowserQuestionText();

            SizeF labelSize5 = MeasureTextSize(GetGraphics(), label5.Text, label5.Font);
            labelWidth = labelSize5.Width;
            if (labelWidth > labelWidthMax)
            {
                labelWidthMax = labelWidth;
            }
            ctrls.Add(label5);

            CommonLinkedMsgBox infoDialog = new CommonLinkedMsgBox(this);
            // Truncating to int drops the fractional part of the measured width before the margin
            // is added.
            infoDialog.Size = new Size((int)labelWidthMax + 50, 235);
            infoDialog.Text = (string)GetInformationText();

            // The dialog is shown with the OkLater buttons, and only the OK click is wired here.
            infoDialog.onBtnOkClicked += OnOkButtonClicked;

            infoDialog.Show(ctrls, CommonLinkedMsgBox.Buttons.OkLater);
		}

        /// <summary>
        /// Opens the URLs first, so the browser request is made before PrepareForExit and
        /// ExitApplication run.
        /// </summary>
        private void OnOkButtonClicked(object sender, EventArgs e)
        {
            OnOpenUrlsInBrowserClick(sender, e);
            PrepareForExit();
            ExitApplication();
        }

        /// <summary>
        /// The same shutdown sequence as the OK handler, without opening any URLs.
        /// </summary>
        private void CleanUpOnExit(object sender, EventArgs e)
        {
            PrepareForExit();
            ExitApplication();
        }

	    /// <summary>
	    /// Selects the Advanced tab and focuses the proxy options before ApplySettings is called.
	    /// Both calls go through GetOptionsForm, so they act on whatever form it returns.
	    /// </summary>
	    private void OnProxySettingsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	    {
            GetOptionsForm().SetNecessaryTab(OptionsForm.TabType.Advanced);

            GetOptionsForm().SetFocusToProxyOptions();

	        ApplySettings(this, null);
	    }

	    private void linkLabelHrefs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	    {
	        // LinkData that is not a string yields null here, and that null is passed on to
	        // OpenUrlInBrowser.
	        string url = e.Link.LinkData as string;

            // A non-zero return is treated as failure and logged with the URL between two resource
            // strings; no error is shown to the user.
            if (AlnoZa.Utils.NetUtils.OpenUrlInBrowser(url) != 0)
            {
                Main.Log.Error(NativeInterop.GetResourceString(16106) + url + NativeInterop.GetResourceString(16148));
            }
	    }

        private void OnOpenFolderLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Resolves UAC.exe in the CommonBin folder and does nothing if the file is missing.
            string uacPath = AlnoZa.Utils.FileUtils.GetDvsPath(AlnoZa.Utils.FileUtils.DvsFolderType.CommonBin, "UAC.exe");
            
            if (System.IO.File.Exists(uacPath) == false)
            {
                return;
            }

            ProcessStartInfo startInfo = new ProcessStartInfo(uacPath);

            // The process is started without waiting for it or keeping the returned handle.
            Process.Start(startInfo);
        }
    }
}
