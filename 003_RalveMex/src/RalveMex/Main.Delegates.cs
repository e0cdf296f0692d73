/*
 * Gives the main form two small static helpers: one shows a message box and one ends the
 * application. It also declares several private delegate types for callbacks of different shapes,
 * and the public PrefNames enum that lists preference keys by name. None of these members holds
 * any state.
 */
using System.Windows.Forms;

using AlnoZa.AppFx;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;
using AlnoZa.DialogForms;
using AlnoZa.DialogFormsApi;
using AlnoZa.Controls;
using AlnoZa.ChildProcessRunner;
using AlnoZa.Messaging;
using AlnoZa.ReflectionEmitUtils;
using AlnoZa.VideoUtils;
using AlnoZa.RockIdHelper;
using AlnoZa.Updates;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.SlibPinv;

namespace RalveMex
{
	public partial class Main:DvsMain
	{
		private sealed partial class UiHelper
		{
			/// <summary>
			/// The arguments are cast rather than converted. A non-null owner that is not an
			/// IWin32Window, or a text or caption that is not a string, throws
			/// InvalidCastException. The box has only an OK button, so the result is normally
			/// DialogResult.OK.
			/// </summary>
			internal static DialogResult ShowMessage(object owner, object text, object caption)
			{
				return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption);
			}

			/// <summary>
			/// Application.Exit asks every message loop to end and closes the forms; it returns to
			/// the caller instead of ending the process at once.
			/// </summary>
			internal static void ExitApplication()
			{
				Application.Exit();
			}
		}

		private delegate void UrlOpenHandler(string url, int view, int delayInMs);
		private delegate void ParameterlessNotifier();
		private delegate void VoidCallback();
		
		#region Preferences
		/// <summary>
		/// Members take the numbers 0, 1, 2 and so on in the order written: AddArtWork is 0 and
		/// AddToChromeCtxMenu is 1. Inserting or reordering members shifts every later value.
		/// </summary>
		public enum PrefNames{AddArtWork, AddToChromeCtxMenu, AddToFFCtxMenu, AddToIECtxMenu, AskAboutItunesUnsupportedFiles, AskToPasteAddedUrls, AskToPastePlaylist, AudioOnlyOptimizedDetection, AutoDownload, AutoPasteUrl, AutoRedownloadFailedVideos, ConversionNeeded, ConversionTaskCount, ClearHistoryIndex, CreateFolderForPlaylist, ConversionAfterDownload, DateFormat, DontShow3rdPartyWarning, DownloadSubtitles, EnableAcceleratedDownload, EnableExtraDebugLogs, EnumerateOutputFileNames, FIFOProcessing, FullDetection, HistoryFormHeight, HistoryFormLocation, IncludeAuthorName, IncludeResolutionStandard, MaxVideoCountForPlaylist, MinimizeToSystemTray, MoreYTPrograms, NameFormatOrder, NeedAccount, NicoVideoLogin, NicoVideoPasswd, NonVisualAccessSupport, NotifyAboutRunningAvg, NumberOfConnections, NumberOfConnectionsThroughProxy, OverrideExistingFiles, ParseDMPlaylists, PasteAddedUrls, PasteVideoAsPlaylist, PreferMP4, Reserved, ReverseEnumeration, ReplaceUmlauts, SaveDownloadList, SaveHistory, SeparateEnumeration, Show3DFormats, ShowPopularMenu, SkipDownloading, SlotsForContentDownload, SlotsForConversion, SlotsForInfoDownload, SimplifiedPlaylist, LastClearHistoryTme, LimitDownloadTo3threads, LimitTitleSize, MaxTitleLength, UseYTTitle, UseAlternativeAlgorithm, CollectStatistics, CollectStatisticsExtMethod, LogginLevelMistake, LogginLevelDebug, LogginLevelExtended, LogginLevelUnusual, LogginLevelMinimum};
		#endregion

		private delegate void TagsErrorHandler(TagsInfo tagsInfo, int errId, DictHelper dict, bool silence);
		private delegate void DliItemErrorHandler(DliItem it, string sError);
		private delegate void VoidNotifier();
	}
}
