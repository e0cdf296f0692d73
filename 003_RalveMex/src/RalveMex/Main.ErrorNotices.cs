/*
 * Error and notice dialogs for the main window. ShowProxyErrorDialog shows a native error form and
 * acts on the button code it returns. BuildLinkedMessageBox turns a network error code into a
 * stack of labels and link labels and shows them in a linked message box. The link labels route
 * clicks to handlers kept elsewhere in the class. The two notice methods show fixed text from the
 * resource table in a standard message box owned by this form.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using App.Native;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.Utils;
using System.Collections.Generic;
using AlnoZa.RockIdHelper;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		void ShowProxyErrorDialog(uint errCode, string errMessage)
		{
            // The error code is converted to text first; if that yields no string or an empty one,
            // the decimal code is shown instead, so code 12002 would display as "12002".
            string dl_id = ConvertNativeUInt(errCode) as string;
            if (string.IsNullOrEmpty(dl_id))
            {
                dl_id = errCode.ToString();
            }

            // The form gets the current UI culture in the form that LocaleUtils.csharpLangToQtLang
            // produces. Its integer result picks the follow-up action. Results other than 13 and 8
            // do nothing.
            int showAgainResult = dlforms.showInfoErrorForm(LocaleUtils.csharpLangToQtLang(locMgr.CurrentCulture), dl_id, errMessage);
            if (showAgainResult == 13)
            {
                // Result 13 opens the options form on the proxy tab with focus on the proxy
                // fields. ApplySettings then runs with this form as sender and no event args, so
                // it comes after the tab and focus are set.
                GetOptionsForm().SetNecessaryTab(OptionsForm.TabType.Proxy);
                GetOptionsForm().SetFocusToProxyOptions();
                ApplySettings(this, null);
            }
            else if (showAgainResult == 8)
            {
                // Result 8 runs the log report instead.
                Functions.RunLogReport();
            }
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        void BuildLinkedMessageBox(uint errCode, string message)
        {
            Label l01;
            Label l011;
            Label l02;
            LinkLabel ll01;
            LinkLabel ll02;
            Label l03;
            LinkLabel ll03;
            Label l04;
            LinkLabel ll04;
            // Widest measured width among ll01, ll02, l03 and ll04. It sizes both l04 and the
            // dialog.
            float maxWidth = 0;
            System.Collections.Generic.IList<System.Windows.Forms.Control> list = new System.Collections.Generic.List<System.Windows.Forms.Control>();

            string mstring = "";
            // This may be null when the code has no text form. Concatenating null below adds
            // nothing to l02.
            string errorText = ConvertNativeUInt(errCode) as string;
            // Only these codes fill mstring. Any other code leaves it as "", so the heading label
            // l01 is blank but still added.
            switch (errCode)
            {
                case VssErrCodes.ERROR_INTERNET_LOGIN_FAILURE:
                case VssErrCodes.ERROR_INTERNET_CONNECTION_ABORTED:
                case 103006:
                    {
                        mstring = GetNetworkConnectionRefusedText() + NativeInterop.GetResourceString(42810);
                    }
                    break;
                case VssErrCodes.ERROR_INTERNET_TIMEOUT:
                case 103007:
                    {
                        mstring = GetInternetConnectionErrorText() + NativeInterop.GetResourceString(42804);
                    }
                    break;
            }

            l01 = new Label();
            l02 = new Label();
            l011 = new Label();
            ll01 = new LinkLabel();
            ll02 = new LinkLabel();
            l03 = new Label();
            ll04 = new LinkLabel();
            l04 = new Label();
            ll03 = new LinkLabel();

            // The labels stack at x = 12, about 26 pixels apart from y = 15, except for the larger
            // gap before l011. Their order in the list is the order passed to the message box.
            l01.AutoSize = true;
            l01.Location = new System.Drawing.Point(12, 15);
            l01.Name = NativeInterop.GetResourceString(42816);
            l01.Size = new System.Drawing.Size(126, 13);
            l01.TabIndex = 0;
            l01.Text = mstring;
            list.Add(l01);

            l02.AutoSize = true;
            l02.Location = new System.Drawing.Point(12, 41);
            l02.Name = NativeInterop.GetResourceString(42836);
            l02.Size = new System.Drawing.Size(278, 13);
            l02.TabIndex = 1;
            l02.Text = GetDescriptionText() + NativeInterop.GetResourceString(42868) + errorText;
            list.Add(l02);

            l011.AutoSize = true;
            l011.Location = new System.Drawing.Point(12, 80);
            l011.Name = NativeInterop.GetResourceString(42874);
            l011.Size = new System.Drawing.Size(60, 13);
            l011.TabIndex = 2;
            l011.Text = GetResolutionText();
            list.Add(l011);

            ll01.AutoSize = true;
            // The link starts at character 3, so it covers the text from
            // GetTryYtDownloaderLiteText only if the prefix from resource 42960 is exactly three
            // characters long.
            ll01.LinkArea = new LinkArea(3, GetTryYtDownloaderLiteText().Length);
            ll01.Location = new System.Drawing.Point(12, 96);
            ll01.Name = NativeInterop.GetResourceString(42904);
            ll01.Size = new System.Drawing.Size(353, 17);
            ll01.TabIndex = 3;
            ll01.TabStop = true;
            ll01.Text = NativeInterop.GetResourceString(42960) + GetTryYtDownloaderLiteText() + NativeInterop.GetResourceString(42970) + GetToDownloadSingleLinkText();
            ll01.UseCompatibleTextRendering = true;
            ll01.LinkClicked += new LinkLabelLinkClickedEventHandler(OnOpenFolderLinkClicked);
            list.Add(ll01);

            SizeF sizeText;

            // Measured with the label font through GetGraphics, and it seeds maxWidth.
            sizeText = GetGraphics().MeasureString(ll01.Text, ll01.Font);
            maxWidth = sizeText.Width;

            ll02.AutoSize = true;
            ll02.Location = new System.Drawing.Point(12, 122);
            ll02.Name = NativeInterop.GetResourceString(42976);
            ll02.Size = new System.Drawing.Size(389, 17);
            ll02.TabIndex = 4;
            ll02.TabStop = true;
            ll02.Text = string.Concat(new string[] { NativeInterop.GetResourceString(43036), GetMakeSureYouCanSuccessfullyText(), NativeInterop.GetResourceString(43046), GetAccessVideoWithBrowserText(), NativeInterop.GetResourceString(43052) });
            ll02.UseCompatibleTextRendering = true;
            // The link offset 4 plus the first text's length assumes resources 43036 and 43046
            // together take four characters. The message argument is stored as the link data for
            // OnAccessVideoLinkClicked.
            ll02.Links.Add(4 + GetMakeSureYouCanSuccessfullyText().Length, GetAccessVideoWithBrowserText().Length, message);
            ll02.LinkClicked += new LinkLabelLinkClickedEventHandler(OnAccessVideoLinkClicked);

            sizeText = GetGraphics().MeasureString(ll02.Text, ll02.Font);
            if (sizeText.Width > maxWidth)
            {
                maxWidth = sizeText.Width;
            }
            list.Add(ll02);

            l03.AutoSize = true;
            l03.Location = new System.Drawing.Point(12, 148);
            l03.Name = NativeInterop.GetResourceString(43062);
            l03.Size = new System.Drawing.Size(388, 13);
            l03.TabIndex = 5;
            // l03 is plain text but is still measured, because long text here can widen the
            // dialog.
            l03.Text = NativeInterop.GetResourceString(43102) + GetTemporarilyDisableSoftwareText();

            sizeText = GetGraphics().MeasureString(l03.Text, l03.Font);
            if (sizeText.Width > maxWidth)
            {
                maxWidth = sizeText.Width;
            }
            list.Add(l03);

            ll04.AutoSize = true;
            // Offset 4 plus the proxy-text length places the link on the "configure" text. This
            // holds only if resources 43164 and 43174 together take four characters.
            ll04.LinkArea = new LinkArea(4 + GetIfNetworkBehindProxyText().Length, GetConfigureOurSoftwareText().Length);
            ll04.Location = new System.Drawing.Point(12, 174);
            ll04.Name = NativeInterop.GetResourceString(43112);
            ll04.Size = new System.Drawing.Size(420, 17);
            ll04.TabIndex = 6;
            ll04.TabStop = true;
            ll04.Text = string.Concat(new string[] { NativeInterop.GetResourceString(43164), GetIfNetworkBehindProxyText(), NativeInterop.GetResourceString(43174), GetConfigureOurSoftwareText(), NativeInterop.GetResourceString(43180), GetToUseProxyText() });

            // Measured before the font-related settings below. The measurement uses only Text and
            // Font, so the order of these lines makes no difference to it.
            sizeText = GetGraphics().MeasureString(ll04.Text, ll04.Font);
            if (sizeText.Width > maxWidth)
            {
                maxWidth = sizeText.Width;
            }
            ll04.UseCompatibleTextRendering = true;
            ll04.LinkClicked += new LinkLabelLinkClickedEventHandler(OnProxySettingsLinkClicked);
            list.Add(ll04);

            ll03.AutoSize = true;
            // The link covers the leading support text, which starts at index 0.
            ll03.LinkArea = new LinkArea(0, GetContactSupportTeamText().Length);
            ll03.Location = new System.Drawing.Point(12, 200);
            ll03.Name = NativeInterop.GetResourceString(43186);
            ll03.Size = new System.Drawing.Size(265, 17);
            ll03.TabIndex = 8;
            ll03.TabStop = true;
            ll03.Text = GetContactSupportTeamText() + NativeInterop.GetResourceString(43232) + GetDescribeProblemText();
            ll03.UseCompatibleTextRendering = true;
            ll03.LinkClicked += new LinkLabelLinkClickedEventHandler(OnSupportLinkClicked);
            list.Add(ll03);

            // l04 is not AutoSize. It takes maxWidth and a fixed height of 28, so long provider
            // text wraps onto two lines inside that width.
            l04.Location = new System.Drawing.Point(12, 226);
            l04.Name = NativeInterop.GetResourceString(43238);
            // Example: widths of 300, 410, 380 and 395 give maxWidth 410. l04 is then 410 wide and
            // the dialog 440.
            l04.Size = new System.Drawing.Size((int)maxWidth, 28);
            l04.TabIndex = 7;
            l04.Text = GetContactInternetProviderText();
            list.Add(l04);

            AlnoZa.DialogForms.CommonLinkedMsgBox cmsg = new AlnoZa.DialogForms.CommonLinkedMsgBox(this);
            // The dialog adds 30 pixels to the widest line and uses a fixed height of 347 to fit
            // the stacked controls.
            cmsg.Size = new Size((int)maxWidth + 30, 347);
            cmsg.Text = GetInformationText();
            cmsg.Show(list);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowStartupNotice()
		{
			// RemoveItems(null) runs before the message box opens, so it is done by the time the
			// user sees the notice.
			RemoveItems(null);
			MessageBox.Show(this, NativeInterop.GetResourceString(43294), NativeInterop.GetResourceString(43516));
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowClosingNotice()
		{
			// Unlike the startup notice, this one only shows text and changes no state.
			MessageBox.Show(this, NativeInterop.GetResourceString(43550), NativeInterop.GetResourceString(43788));
		}

	}
}
