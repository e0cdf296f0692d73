/*
 * Holds the main window's event handlers that open the history form, the troubleshooter, two
 * websites and a set of pages. Most handlers look up a string by numeric id through
 * NativeInterop.GetResourceString. Some append a date string from YouTubeHelper, and all of these
 * pass the result to QueueUrls with five boolean flags. The only flag that varies is the fourth:
 * it is true for the main, weekly top and billboard handlers and false for all others. The two
 * website handlers build an address from a culture-dependent template and log an error when the
 * browser cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using AlnoZa.Utils;
using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Troubleshooter;
using App.Native;

namespace RalveMex
{
    public partial class Main : DvsMain
    {
        /// <summary>
        /// Every handler here carries NoInlining, which keeps the JIT from inlining it, so each
        /// runs as its own method frame. StopQueue is called before downloadQueue.ItemsSnapshot is
        /// read, so the snapshot is taken after the stop call has returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnShowHistory(object sender, EventArgs e)
        {
            StopQueue(downloadQueue);
            // The list holds every item of queuedItems first, then every snapshot item, each in
            // enumeration order. If both are empty, the form still receives an empty list.
            var ar = new List<DliItem>();
            foreach (DliItem i in queuedItems)
                ar.Add(i);

            foreach (DliItem i in downloadQueue.ItemsSnapshot)
                ar.Add(i);

            // OnHistoryFormClosing is subscribed before ShowHistory is called, so the handler is
            // registered by the time the form can close. ShowHistory also receives the provider
            // from GetProvider.
            GetHistoryForm().FormClosing += new FormClosingEventHandler(OnHistoryFormClosing);
            GetHistoryForm().ShowHistory(ar, GetProvider());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenMainPage(object sender, EventArgs e)
        {
            // The fourth QueueUrls flag is true here, as in the weekly top and billboard handlers.
            // The NoCache variants and the numbered page handlers pass all five flags false.
            QueueUrls(NativeInterop.GetResourceString(22090), false, false, true, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenWeeklyTopPage(object sender, EventArgs e)
        {
            // The address is the resource string followed directly by the date string
            // YouTubeHelper returns for WeeklyTop. No separator is added here, so any separator
            // must come from one of the two strings.
            QueueUrls(NativeInterop.GetResourceString(22176) + AlnoZa.Utils.YouTubeHelper.GetYouTubeTopListsDateString(AlnoZa.Utils.YouTubeHelper.YoutubeTopListType.WeeklyTop), false, false, true, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenBillboardPage(object sender, EventArgs e)
        {
            // This is built the same way as the weekly top handler but with the Billboard20 list
            // type, so only the resource id and the date string differ.
            QueueUrls(NativeInterop.GetResourceString(22264) + AlnoZa.Utils.YouTubeHelper.GetYouTubeTopListsDateString(AlnoZa.Utils.YouTubeHelper.YoutubeTopListType.Billboard20), false, false, true, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenTroubleshooter(object sender, EventArgs e)
        {
            // A new Troubleshooter is created on every call and given the provider and the shared
            // DvsMain.Log. Its OnProxySettingsChanged event is wired to ApplyProxySettings before
            // Show, so proxy changes raised by it reach this form. Show receives this window as
            // its owner.
            Troubleshooter ts = new Troubleshooter(GetProvider(), DvsMain.Log);
            ts.OnProxySettingsChanged += new VoidDelegate(ApplyProxySettings);
            ts.Show(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ApplyProxySettings()
        {
            // WriteProxySettingsToRegistry always runs first, so UpdateProxySettings is only
            // reached after the write has returned.
            WriteProxySettingsToRegistry();
            UpdateProxySettings();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenCompanyWebsite(object sender, EventArgs e)
        {
            // Three culture names are mapped to a single fourth name before the template is
            // filled. Any other current culture is passed through unchanged.
            var locale = locMgr.CurrentCulture;
            if (locale == NativeInterop.GetResourceString(22346)
                || locale == NativeInterop.GetResourceString(22360)
                || locale == NativeInterop.GetResourceString(22374))
                locale = NativeInterop.GetResourceString(22388);

            // The template is filled with the chosen culture name. One string is then appended
            // only when the result does not end with another string, and a final string is always
            // appended.
            var url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, locale, false, 0);
            if (!url.EndsWith(NativeInterop.GetResourceString(22402)))
                url += NativeInterop.GetResourceString(22408);
            url += NativeInterop.GetResourceString(22414);

            // OpenUrlInBrowser returns a status. Any non-zero value is logged as an error, with
            // the full address placed between two resource strings. Nothing else is done on
            // failure.
            var status = NetUtils.OpenUrlInBrowser(url);
            if (status != 0) DvsMain.Log.Error(NativeInterop.GetResourceString(22432) + url + NativeInterop.GetResourceString(22474));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSupportWebsite(object sender, EventArgs e)
        {
            // These are the same steps as the company website handler, using the same
            // CompanyWwwRootUrlLangTemplate. Only the resource ids differ: the culture names, the
            // ending check, the appended strings and the log text. The resulting addresses differ
            // only through those strings.
            var locale = locMgr.CurrentCulture;
            if (locale == NativeInterop.GetResourceString(22502)
                || locale == NativeInterop.GetResourceString(22516)
                || locale == NativeInterop.GetResourceString(22530))
                locale = NativeInterop.GetResourceString(22544);

            var url = LocaleUtils.FormatDvsStringWithCultureName(DvsUrls.CompanyWwwRootUrlLangTemplate, locale, false, 0);
            if (!url.EndsWith(NativeInterop.GetResourceString(22558)))
                url += NativeInterop.GetResourceString(22564);
            url += NativeInterop.GetResourceString(22570);

            var status = NetUtils.OpenUrlInBrowser(url);
            if (status != 0) DvsMain.Log.Error(NativeInterop.GetResourceString(22646) + url + NativeInterop.GetResourceString(22688));
        }

        #region GRIDMETHODS

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnEditSelectedTitle(object sender, EventArgs e)
        {
            // Only the first selected item is edited, and any further selected items are ignored.
            // Index 0 is read without checking the selection, so this needs at least one selected
            // item.
            downloadView.SelectedItems[0].EditTitle();
        }    
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenHelpPage(object sender, EventArgs e)
        {
            // All five flags are false here, unlike the main page handler, which sets the fourth.
            QueueUrls(NativeInterop.GetResourceString(22716), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenWeeklyTopPageNoCache(object sender, EventArgs e)
        {
            // This builds the same address shape as OnOpenWeeklyTopPage, a resource string plus
            // the WeeklyTop date string. It uses its own resource id and passes the fourth flag as
            // false.
            QueueUrls(NativeInterop.GetResourceString(22802) + AlnoZa.Utils.YouTubeHelper.GetYouTubeTopListsDateString(AlnoZa.Utils.YouTubeHelper.YoutubeTopListType.WeeklyTop), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenBillboardPageNoCache(object sender, EventArgs e)
        {
            // This is the Billboard20 counterpart of the handler above: its own resource id, the
            // Billboard20 date string, and all flags false.
            QueueUrls(NativeInterop.GetResourceString(22890) + AlnoZa.Utils.YouTubeHelper.GetYouTubeTopListsDateString(AlnoZa.Utils.YouTubeHelper.YoutubeTopListType.Billboard20), false, false, false, false, false);
        }

        /// <summary>
        /// Each OnOpenSitePage handler from 01 to 29 has this same shape: one resource string, no
        /// date suffix and all five flags false. Only the id changes from one handler to the next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage01(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(22972), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage02(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23034), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage03(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23140), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage04(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23234), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage05(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23316), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage06(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23412), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage07(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23518), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage08(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23612), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage09(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23708), false, false, false, false, false);
        }

        /// <summary>
        /// The resource ids of the numbered page handlers increase with the handler number, and
        /// each handler uses a distinct id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage10(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23816), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage11(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(23914), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage12(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24008), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage13(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24106), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage14(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24194), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage15(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24292), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage16(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24400), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage17(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24490), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage18(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24572), false, false, false, false, false);
        }

        /// <summary>
        /// This handler follows the same shape, so whatever GetResourceString returns for its id is
        /// passed to QueueUrls unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage19(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24664), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage20(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24754), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage21(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24848), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage22(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(24952), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage23(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(25098), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage24(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(25146), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage25(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(25206), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage26(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(25268), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage27(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(25326), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage28(object sender, EventArgs e)
        {
            QueueUrls(NativeInterop.GetResourceString(25388), false, false, false, false, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnOpenSitePage29(object sender, EventArgs e)
        {
            // As in every numbered page handler, the looked-up string is passed to QueueUrls
            // without any change and without a date suffix.
            QueueUrls(NativeInterop.GetResourceString(25450), false, false, false, false, false);
        }
    }
}
