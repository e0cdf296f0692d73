/*
 * Handles the options dialog's events. The logging, connection-limit and audio/video check boxes
 * enable or check their dependent controls; the folder buttons fill the output-folder text box.
 * Two handlers reorder the selected rows of itemsListView up or down one place and then call
 * OnItemsReordered. Activation reads the typed key and disk serial on the UI thread, runs the
 * registration handler on a new thread, and passes the result to AfterPerformRegistration. The
 * shared registrationInProgress flag blocks a second activation until the worker clears it.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using App.Native;
using AlnoZa.AppFxApi;
using AlnoZa.DialogForms;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;

namespace RalveMex
{
	public partial class OptionsForm : OptionsFormBase
	{
		private void RefreshLogSettings(object sender, System.EventArgs e)
		{
			SetControlEnabled(logLevelLabel, IsCheckBoxChecked(logEnabledCheckBox));
			SetControlEnabled(logLevelComboBox, IsCheckBoxChecked(logEnabledCheckBox));
			// Restores the selection from the stored logLevel only when the combo is enabled, has
			// items and has nothing selected, so a choice the user already made is kept.
			if (IsControlEnabled(logLevelComboBox) && CountComboItems(GetComboItems(logLevelComboBox)) > 0 && GetComboSelectedIndex(logLevelComboBox) == -1)
			{
				SetComboSelectedIndex(logLevelComboBox, GetComboIndexByLogLevel(logLevel));
			}
		}

		private void RestrictKeyPress(object sender, KeyPressEventArgs e)
		{
			// Only characters above 'A' are changed, so 'A' itself, digits and lower punctuation
			// pass through. For example 'b' (98) becomes "B" and its first character 'B' replaces
			// the key.
			if (GetKeyChar(e) > 'A')
			{
				SetKeyChar(e, GetCharAt(ToUpperString(GetKeyChar(e).ToString()), 0));
			}
		}

		private void NoOpHandler(object sender, System.EventArgs e)
		{
		}

		private void ActivateButtonClick(object sender, System.EventArgs e)
		{
			string text = (string)TrimString(GetControlText(activationKeyTextBox));
			// An empty key or an activation still running makes the click do nothing.
			if (IsTextEmpty(text) || registrationInProgress)
			{
				return;
			}
			// The flag and the disabled key box and button keep a second click from starting
			// another registration thread while this one runs.
			registrationInProgress = true;
			SetControlEnabled(activationKeyTextBox, false);
			SetControlEnabled(activateButton, false);
			string strProductID = NativeInterop.GetResourceString(50728);
			string strCommonKey = NativeInterop.GetResourceString(50736);
			// The serial of the disk that holds the system folder is sent as a decimal string
			// alongside the key.
			ulong diskSerialNumber = SysUtils.GetDiskSerialNumber((string)GetFolderPath(Environment.SpecialFolder.System));
			string text2 = diskSerialNumber.ToString();
			ActivationData data = new ActivationData(text, text2, "", strProductID, strCommonKey, "", "");
			// Registration runs on a separate thread, so the UI thread does not wait for
			// performRegistrationHandler.
			Thread thread = new Thread(new ParameterizedThreadStart(RunRegistration));
			StartThread(thread, data);
		}

		private void RunRegistration(object data)
		{
			if (!(data is ActivationData))
			{
				return;
			}
			log.Debug(NativeInterop.GetResourceString(50744));
			ActivationData activationData = data as ActivationData;
			// With no handler assigned, this default ActivationResult is what gets reported.
			ActivationResult data2 = new ActivationResult();
			try
			{
				if (performRegistrationHandler != null)
				{
					data2 = performRegistrationHandler(activationData);
				}
			}
			catch (SubscriptionMgrException ex)
			{
				// Subscription errors carry their own system and custom codes into the result; any
				// other exception falls to the next handler.
				data2 = new ActivationResult();
				data2.ErrorCode = ex.SystemError;
				data2.ExtendedErrorCode = ex.CustomError;
				log.Debug((string)ConcatObjectArray(new object[]
				{
					NativeInterop.GetResourceString(50814),
					ex.SystemError,
					NativeInterop.GetResourceString(50896),
					ex.CustomError,
					NativeInterop.GetResourceString(50938),
					ex.ToString()
				}));
			}
			catch (Exception ex2)
			{
				data2 = new ActivationResult();
				// Any other exception is reported with 100001 in both error fields.
				data2.ErrorCode = 100001;
				data2.ExtendedErrorCode = 100001;
				log.Debug((string)ConcatTwoStrings(NativeInterop.GetResourceString(50944), ex2.ToString()));
			}
			// The flag is cleared on every path, including errors, so a later click can try again.
			registrationInProgress = false;
			// The result is passed on only while the form is visible.
			if (IsControlVisible(this))
			{
				AfterPerformRegistration(data2);
			}
			log.Debug(NativeInterop.GetResourceString(51020));
		}

		private void ResetOutputFolder(object sender, System.EventArgs e)
		{
			// The parent is taken to be a Main, which supplies the default folder.
			SetControlText(outputFolderTextBox, (parent as Main).GetDefaultOutputFolder());
		}

		private void LimitCheckChanged(object sender, System.EventArgs e)
		{
			SetControlEnabled(ConnectionCountUpDown, IsCheckBoxChecked(limitCheckBox));
			SetControlEnabled(limitLabel, IsCheckBoxChecked(limitCheckBox));
		}

		private void OnActivationChanged(object sender, System.EventArgs e)
		{
			UpdateActivationControls();
		}

		private void OpenTranscoderHelp(object sender, System.EventArgs e)
		{
			string url = DvsUrls.AboutCuda;
			// The stored transcoder type, read with a default of 0, decides which help page opens;
			// only kGpu_ATI switches away from the default link.
			AlnoZa.VideoFileToIPOD_EXTERN.EGpuTranscoder transcoder = (AlnoZa.VideoFileToIPOD_EXTERN.EGpuTranscoder)provider.get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);
			if (transcoder == AlnoZa.VideoFileToIPOD_EXTERN.EGpuTranscoder.kGpu_ATI)
			{
				url = DvsUrls.AboutAti;
			}
			// A non-zero return from the browser call is treated as failure and logged with the
			// URL.
			if (NetUtils.OpenUrlInBrowser(url) != 0)
			{
				log.Error((string)ConcatThreeStrings(NativeInterop.GetResourceString(51092), url, NativeInterop.GetResourceString(51134)));
			}
		}

		private void HandleLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Each link carries its LinkType in its link data; other types are ignored, and
			// InstallToolbar is ignored when no callback is set.
			OptionsForm.LinkType lT = (OptionsForm.LinkType)GetLinkData(GetClickedLink(e));
			if (lT == OptionsForm.LinkType.Store)
			{
				if (NetUtils.OpenStoreUrl() != 0)
				{
					log.Error(NativeInterop.GetResourceString(51162));
				}
			}
			else if (lT == OptionsForm.LinkType.InstallToolbar && installToolbarCallback != null)
			{
				installToolbarCallback();
			}
		}

		private void UpdateSubOptionsEnabled(object sender, System.EventArgs e)
		{
			UpdateCheckBoxState(audioCheckBox, IsCheckBoxChecked(audioAndVideoCheckBox));
			UpdateCheckBoxState(videoCheckBox, IsCheckBoxChecked(audioAndVideoCheckBox));
		}

		/// <summary>
		/// audioAndVideoCheckBox stays checked while either audioCheckBox or videoCheckBox is checked.
		/// </summary>
		private void UpdateCombinedCheck(object sender, System.EventArgs e)
		{
			UpdateCheckBoxState(audioAndVideoCheckBox, IsCheckBoxChecked(audioCheckBox) || IsCheckBoxChecked(videoCheckBox));
		}

		private void BrowseOutputFolder(object sender, System.EventArgs e)
		{
			// The browser starts at the current path only if that directory exists.
			if (DirectoryExists(GetControlText(outputFolderTextBox)))
			{
				SetFolderBrowserSelectedPath(folderBrowser, GetControlText(outputFolderTextBox));
			}
			if (ShowCommonDialog(folderBrowser) != DialogResult.OK)
			{
				return;
			}
			SetOutputFolder((string)GetFolderBrowserSelectedPath(folderBrowser));
		}

		private void RemoveSelectedItems(object sender, System.EventArgs e)
		{
			// If the first selected index is 0, nothing can move up, so the list only gets focus.
			if (GetSelectedIndexCount(GetSelectedIndices(itemsListView)) != 0 && GetSelectedIndexAt(GetSelectedIndices(itemsListView), 0) < 1)
			{
				FocusControl(itemsListView);
				return;
			}
			BeginListViewUpdate(itemsListView);
			// Indices are visited in ascending order, so each row moves into the slot its
			// predecessor just left. For example, with rows 2 and 3 selected, 2 swaps with 1, then
			// 3 swaps with 2, and the block lands at 1 and 2.
			IEnumerator enumerator = (IEnumerator)GetSelectedIndexEnumerator(GetSelectedIndices(itemsListView));
			try
			{
				while (MoveEnumeratorNext(enumerator))
				{
					int num = (int)GetEnumeratorCurrent(enumerator);
					// Clones are swapped rather than the items themselves, because a ListViewItem
					// that already belongs to a list cannot be assigned into it again.
					ListViewItem listViewItem = CloneListViewItem(GetListViewItemAt(GetListViewItems(itemsListView), num)) as ListViewItem;
					SetListViewItemAt(GetListViewItems(itemsListView), num, CloneListViewItem(GetListViewItemAt(GetListViewItems(itemsListView), num - 1)) as ListViewItem);
					SetListViewItemAt(GetListViewItems(itemsListView), num - 1, listViewItem);
					FocusControl(itemsListView);
					// The selection and focus follow the moved row to its new index.
					SetItemSelected(GetListViewItemAt(GetListViewItems(itemsListView), num), false);
					SetItemFocused(GetListViewItemAt(GetListViewItems(itemsListView), num - 1), true);
					SetItemSelected(GetListViewItemAt(GetListViewItems(itemsListView), num - 1), true);
					EnsureItemVisible(GetListViewItemAt(GetListViewItems(itemsListView), num - 1));
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					DisposeObject(disposable);
				}
			}
			EndListViewUpdate(itemsListView);
			// Listeners get the reorder notification once, after all the swaps.
			OnItemsReordered(sender, e);
		}

		private void MoveSelectedItems(object sender, System.EventArgs e)
		{
			int count = GetSelectedIndexCount(GetSelectedIndices(itemsListView));
			// If the last selected index is the last row, nothing can move down. With 5 rows,
			// index 4 > 3 stops the move.
			if (count != 0 && GetSelectedIndexAt(GetSelectedIndices(itemsListView), count - 1) > GetListViewItemCount(GetListViewItems(itemsListView)) - 2)
			{
				FocusControl(itemsListView);
				return;
			}
			BeginListViewUpdate(itemsListView);
			// Walking from the highest selected index down keeps lower rows from swapping back
			// over rows already moved. For example, with rows 1 and 2 selected, 2 swaps with 3
			// first, then 1 swaps with 2.
			for (int i = count - 1; i >= 0; i--)
			{
				int num = GetSelectedIndexAt(GetSelectedIndices(itemsListView), i);
				ListViewItem listViewItem = CloneListViewItem(GetListViewItemAt(GetListViewItems(itemsListView), num)) as ListViewItem;
				SetListViewItemAt(GetListViewItems(itemsListView), num, CloneListViewItem(GetListViewItemAt(GetListViewItems(itemsListView), num + 1)) as ListViewItem);
				SetListViewItemAt(GetListViewItems(itemsListView), num + 1, listViewItem);
				FocusControl(itemsListView);
				SetItemSelected(GetListViewItemAt(GetListViewItems(itemsListView), num), false);
				SetItemFocused(GetListViewItemAt(GetListViewItems(itemsListView), num + 1), true);
				SetItemSelected(GetListViewItemAt(GetListViewItems(itemsListView), num + 1), true);
				EnsureItemVisible(GetListViewItemAt(GetListViewItems(itemsListView), num + 1));
			}
			EndListViewUpdate(itemsListView);
			OnItemsReordered(sender, e);
		}

		private void UpdateFormatLabel(object sender, System.EventArgs e)
		{
			// The format box is enabled only for presets after the first.
			SetControlEnabled(formatCheckBox, GetComboSelectedIndex(presetComboBox) > 0);
			// The selected preset's file extension decides which format text fills the label.
			AlnoZa.dlhpr_extern.WebMediaFormatType formatType = MediaFormatHelper.GetFormatByExt(presets[GetComboSelectedIndex(presetComboBox)].Extension);
			string mimetype = "";
			switch (formatType)
			{
				case AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_WEBM:
				{
					mimetype = NativeInterop.GetResourceString(51244);
					break;
				}
				case AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_3GP:
				{
					mimetype = NativeInterop.GetResourceString(51266);
					break;
				}
				case AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_FLV:
				{
					mimetype = NativeInterop.GetResourceString(51256);
					break;
				}
				case AlnoZa.dlhpr_extern.WebMediaFormatType.MEDIA_FORMAT_TYPE_MP4:
				{
					mimetype = NativeInterop.GetResourceString(51234);
					break;
				}
				default:
				{
					// Formats not listed above all share this default text.
					mimetype = NativeInterop.GetResourceString(51276);
					break;
				}
			}
			// The chosen text is inserted into the label template as its single argument.
			SetControlText(formatCheckBox, FormatWithOneArgument(GetFormatLabelTemplate(), mimetype));
		}
	}
}
