/*
 * Static helpers on the options form, each performing one operation on a WinForms control or
 * collection, a string, a BackgroundWorker event-args object, or a subscription or resource
 * library value. Most take their parameters as object and cast them to the concrete type before
 * acting, so a mistyped argument fails with an InvalidCastException at that call. The helpers keep
 * no fields; the cache reset is the one helper that touches state beyond its arguments. Several
 * helpers form pairs that depend on call order: a work result set in DoWork is read back on
 * completion, BeginUpdate must be matched by EndUpdate, and enumerator reads need MoveNext first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Drawing;

using AlnoZa.DialogForms;
using AlnoZa.Resources;
using AlnoZa.YouTubeDownloader;
using AlnoZa.YouTubeResources;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;

namespace RalveMex
{
	public partial class OptionsForm: OptionsFormBase
	{
		/// <summary>
		/// Delegate.Combine returns the other operand when one is null and throws ArgumentException
		/// when the two delegates differ in type.
		/// </summary>
		internal static object CombineDelegates(object first, object second)
		{
			return Delegate.Combine((Delegate)first, (Delegate)second);
		}

		internal static bool AlwaysTrue()
		{
			return true;
		}

		internal static bool AlwaysFalse()
		{
			return false;
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence from the invocation list and returns
		/// null once the list is empty.
		/// </summary>
		internal static object RemoveDelegate(object source, object value)
		{
			return Delegate.Remove((Delegate)source, (Delegate)value);
		}

		internal static void ResetSharedState()
		{
			// Re-runs the cache manager's initialization, which reaches shared state rather than
			// anything passed in.
			CacheSupport.CacheManager.Initialize();
		}

		/// <summary>
		/// The cast accepts any collection of string-to-string pairs, Dictionary&lt;string,
		/// string&gt; included. A dictionary with other type arguments fails the cast.
		/// </summary>
		internal static void ClearDictionary(object dictionary)
		{
			((ICollection<KeyValuePair<string, string>>)dictionary).Clear();
		}

		internal static object GetComboItems(object comboBox)
		{
			// Returns the combo box's own item collection, so the collection helpers below change
			// what the box displays.
			return ((ComboBox)comboBox).Items;
		}

		internal static void ClearComboItems(object items)
		{
			((ComboBox.ObjectCollection)items).Clear();
		}

		internal static int AddComboItem(object items, object item)
		{
			// Returns the zero-based index where the item landed. When the box is sorted, that
			// index need not be the last position.
			return ((ComboBox.ObjectCollection)items).Add(item);
		}

		internal static void SetSelectedIndex(object listControl, int index)
		{
			((ListControl)listControl).SelectedIndex = index;
		}

		internal static int GetSelectedIndex(object listControl)
		{
			// Returns -1 when nothing is selected. On the setter, -1 clears the selection, and
			// values outside -1 to Count-1 throw ArgumentOutOfRangeException.
			return ((ListControl)listControl).SelectedIndex;
		}

		internal static int GetComboItemCount(object items)
		{
			return ((ComboBox.ObjectCollection)items).Count;
		}

		internal static object GetNoProxyOption()
		{
			return CommonData.NoProxy;
		}

		internal static object GetSystemProxyOption()
		{
			return CommonData.SystemProxy;
		}

		internal static object GetManualProxyOption()
		{
			return CommonData.ManualProxy;
		}

		internal static object GetDailyText()
		{
			return AlnoZa.YouTubeResources.Strings.Daily;
		}

		internal static object GetWeeklyText()
		{
			return AlnoZa.YouTubeResources.Strings.Weekly;
		}

		internal static object GetMonthlyText()
		{
			return AlnoZa.YouTubeResources.Strings.Monthly;
		}

		internal static object GetWorkArgument(object args)
		{
			// Argument holds the value given to RunWorkerAsync. The Result set in SetWorkResult
			// becomes RunWorkerCompletedEventArgs.Result, which GetWorkerResult reads back.
			return ((DoWorkEventArgs)args).Argument;
		}

		internal static void SetWorkResult(object args, object result)
		{
			((DoWorkEventArgs)args).Result = result;
		}

		internal static int GetSystemErrorCode(object exception)
		{
			// Reads one of the two codes a SubscriptionMgrException carries; GetCustomErrorCode
			// reads the other. The setters below store codes on an ActivationResult, and the
			// matching getters read them back.
			return ((SubscriptionMgrException)exception).SystemError;
		}

		internal static void SetActivationErrorCode(object result, int code)
		{
			((ActivationResult)result).ErrorCode = code;
		}

		internal static int GetCustomErrorCode(object exception)
		{
			return ((SubscriptionMgrException)exception).CustomError;
		}

		internal static void SetActivationExtendedErrorCode(object result, int code)
		{
			((ActivationResult)result).ExtendedErrorCode = code;
		}

		internal static object ConcatObjects(object values)
		{
			// Null elements of the array become empty text, but a null array throws
			// ArgumentNullException.
			return string.Concat((object[])values);
		}

		internal static object ConcatStrings(object first, object second)
		{
			// A null operand is treated as empty, so "a" joined with null gives "a".
			return string.Concat((string)first, (string)second);
		}

		internal static object GetWorkerResult(object args)
		{
			return ((RunWorkerCompletedEventArgs)args).Result;
		}

		internal static int GetActivationErrorCode(object result)
		{
			return ((ActivationResult)result).ErrorCode;
		}

		internal static int GetActivationExtendedErrorCode(object result)
		{
			return ((ActivationResult)result).ExtendedErrorCode;
		}

		internal static object GetRegistrationResultText(int code)
		{
			return SubscriptionHelper.GetRegistrationResultString(code);
		}

		internal static bool IsControlVisible(object control)
		{
			return ((Control)control).Visible;
		}

		internal static object GetRegistrationCompleteText()
		{
			return CommonData.RegistrationIsComplete;
		}

		internal static DialogResult ShowMessageBox(object owner, object text, object caption, MessageBoxButtons buttons)
		{
			// Returns the button the user pressed, for example DialogResult.OK or
			// DialogResult.Cancel, depending on the buttons shown.
			return MessageBox.Show((IWin32Window)owner, (string)text, (string)caption, buttons);
		}

		internal static decimal ToDecimal(int value)
		{
			// Every int converts to decimal exactly, so 5 becomes 5m.
			return value;
		}

		/// <summary>
		/// Lowering Maximum below the current Value pulls Value down to the new maximum. Set the
		/// maximum before the value, because a Value outside Minimum to Maximum throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal static void SetNumericMaximum(object numeric, decimal maximum)
		{
			((NumericUpDown)numeric).Maximum = maximum;
		}

		internal static void SetNumericValue(object numeric, decimal value)
		{
			((NumericUpDown)numeric).Value = value;
		}

		internal static object GetPremiumMembershipText()
		{
			return CommonData.PremiumMembership;
		}

		internal static void SetControlEnabled(object control, bool enabled)
		{
			((Control)control).Enabled = enabled;
		}

		internal static object ResolveHostObject(object name)
		{
			// Passes the name unchanged to SharedTables.LoadResourceImage and returns whatever
			// that call produces.
			return DownloadHelpers.SharedTables.LoadResourceImage(name);
		}

		internal static object GetListViewItems(object listView)
		{
			return ((ListView)listView).Items;
		}

		internal static void ClearListViewItems(object items)
		{
			((ListView.ListViewItemCollection)items).Clear();
		}

		/// <summary>
		/// Handlers added with += accumulate, so adding the same handler twice makes it run twice
		/// per event.
		/// </summary>
		internal static void AddGotFocusHandler(object control, object handler)
		{
			((Control)control).GotFocus += (EventHandler)handler;
		}

		internal static void AddLostFocusHandler(object control, object handler)
		{
			((Control)control).LostFocus += (EventHandler)handler;
		}

		internal static object GetNumberingColumnText()
		{
			return AlnoZa.YouTubeResources.Strings.numberingListViewItem;
		}

		internal static void SetListViewItemName(object item, object name)
		{
			((ListViewItem)item).Name = (string)name;
		}

		internal static object GetOriginalTitleColumnText()
		{
			return AlnoZa.YouTubeResources.Strings.origYouTubeTitleListViewItem;
		}

		internal static object GetAuthorColumnText()
		{
			return AlnoZa.YouTubeResources.Strings.authorListViewItem;
		}

		internal static object GetResolutionColumnText()
		{
			return AlnoZa.YouTubeResources.Strings.resolutionStandardListViewItem;
		}

		internal static object GetDownloadDateColumnText()
		{
			return AlnoZa.YouTubeResources.Strings.downloadDateListViewItem;
		}

		internal static object GetUploadDateColumnText()
		{
			return AlnoZa.YouTubeResources.Strings.uploadDateListViewItem;
		}

		internal static void SetListViewItemTag(object item, object tag)
		{
			((ListViewItem)item).Tag = tag;
		}

		internal static Point GetControlLocation(object control)
		{
			// Location, Left and Top are measured in pixels from the parent's client area.
			return ((Control)control).Location;
		}

		internal static void SetControlLocation(object control, Point location)
		{
			((Control)control).Location = location;
		}

		internal static int GetControlLeft(object control)
		{
			return ((Control)control).Left;
		}

		internal static int GetControlTop(object control)
		{
			return ((Control)control).Top;
		}

		internal static int GetControlHeight(object control)
		{
			return ((Control)control).Height;
		}

		internal static int GetControlWidth(object control)
		{
			return ((Control)control).Width;
		}

		internal static object GetUseCookiesTooltipText()
		{
			return AlnoZa.YouTubeResources.Strings.UseCookiesTooltip;
		}

		internal static void SetControlToolTip(object toolTip, object control, object text)
		{
			((ToolTip)toolTip).SetToolTip((Control)control, (string)text);
		}

		internal static void SetControlBackColor(object control, Color color)
		{
			((Control)control).BackColor = color;
		}

		internal static void SetControlLeft(object control, int left)
		{
			((Control)control).Left = left;
		}

		internal static void SetControlWidth(object control, int width)
		{
			((Control)control).Width = width;
		}

		internal static object ConcatFourStrings(object first, object second, object third, object fourth)
		{
			// Null parts count as empty text.
			return string.Concat((string)first, (string)second, (string)third, (string)fourth);
		}

		internal static bool MoveNextItem(object enumerator)
		{
			// Returns false once the enumerator has moved past the last item. GetEnumeratorCurrent
			// is valid only after this has returned true.
			return ((System.Collections.IEnumerator)enumerator).MoveNext();
		}

		internal static void DisposeResource(object resource)
		{
			((IDisposable)resource).Dispose();
		}

		internal static void AddComboItems(object items, object values)
		{
			((ComboBox.ObjectCollection)items).AddRange((object[])values);
		}

		internal static int GetComboItemIndex(object items, object item)
		{
			// Returns -1 when the item is not in the collection.
			return ((ComboBox.ObjectCollection)items).IndexOf(item);
		}

		internal static object FormatTextWithTwoArgs(object format, object first, object second)
		{
			// With "{0} of {1}", 3 and 10, the result is "3 of 10". A placeholder such as {2}
			// throws FormatException.
			return string.Format((string)format, first, second);
		}

		internal static object GetBestQualityText()
		{
			return CommonData.BestQuality;
		}

		internal static object GetStandardQualityText()
		{
			return CommonData.Standard;
		}

		internal static object GetAdvancedQualityText()
		{
			return CommonData.Advanced;
		}

		internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		internal static object ToLowerText(object text)
		{
			// Lowercases using the current culture.
			return ((string)text).ToLower();
		}

		internal static bool IsStringEqual(object first, object second)
		{
			// String.Equals(string) compares ordinally and case-sensitively, so "A" and "a"
			// differ. A null first argument throws NullReferenceException.
			return ((string)first).Equals((string)second);
		}

		internal static object GetResourceString(object resourceManager, object name)
		{
			// Returns null when the resource manager has no string under that name.
			return ((ResourceManager)resourceManager).GetString((string)name);
		}

		internal static bool IsNullOrEmptyText(object text)
		{
			// Checks null before emptiness, so a null text returns true rather than throwing.
			return string.IsNullOrEmpty((string)text);
		}

		internal static object GetControlText(object control)
		{
			return ((Control)control).Text;
		}

		internal static void SetControlText(object control, object text)
		{
			((Control)control).Text = (string)text;
		}

		internal static bool StartsWithText(object text, object prefix)
		{
			// Compares using the current culture. An empty prefix always matches.
			return ((string)text).StartsWith((string)prefix);
		}

		internal static void RemoveItemCheckedHandler(object listView, object handler)
		{
			((ListView)listView).ItemChecked -= (ItemCheckedEventHandler)handler;
		}

		internal static object GetListViewItemEnumerator(object items)
		{
			// The enumerator walks the live collection, so adding or removing items during
			// enumeration invalidates it.
			return ((ListView.ListViewItemCollection)items).GetEnumerator();
		}

		internal static object GetEnumeratorCurrent(object enumerator)
		{
			return ((System.Collections.IEnumerator)enumerator).Current;
		}

		internal static object GetListViewItemTag(object item)
		{
			return ((ListViewItem)item).Tag;
		}

		internal static object ConcatThreeValues(object first, object second, object third)
		{
			// Each value goes through ToString and nulls become empty, so 1, "/" and 2 give "1/2".
			return string.Concat(first, second, third);
		}

		internal static bool IsListViewItemChecked(object item)
		{
			return ((ListViewItem)item).Checked;
		}

		internal static void SetListViewItemChecked(object item, bool isChecked)
		{
			((ListViewItem)item).Checked = isChecked;
		}

		internal static void AddItemCheckedHandler(object listView, object handler)
		{
			((ListView)listView).ItemChecked += (ItemCheckedEventHandler)handler;
		}

		internal static void BeginListViewUpdate(object listView)
		{
			((ListView)listView).BeginUpdate();
		}

		internal static object ToCharArrayValue(object text)
		{
			return ((string)text).ToCharArray();
		}

		internal static object SplitText(object text, object separators, StringSplitOptions options)
		{
			// Splitting "a,,b" on ',' gives "a", "", "b"; with RemoveEmptyEntries it gives "a" and
			// "b".
			return ((string)text).Split((char[])separators, options);
		}

		internal static int ParseInt(object text)
		{
			// Parses with the current culture, so "42" gives 42. Non-numeric text throws
			// FormatException, and values beyond the int range throw OverflowException.
			return int.Parse((string)text);
		}

		internal static void SetListViewItemText(object item, object text)
		{
			((ListViewItem)item).Text = (string)text;
		}

		internal static object CloneListViewItem(object item)
		{
			// The copy belongs to no list view, so it can be added to one. Adding an item that a
			// list view already owns throws ArgumentException.
			return ((ListViewItem)item).Clone();
		}

		internal static object AddListViewItem(object items, object item)
		{
			// Returns the same item that was added.
			return ((ListView.ListViewItemCollection)items).Add((ListViewItem)item);
		}

		internal static void EndListViewUpdate(object listView)
		{
			((ListView)listView).EndUpdate();
		}

		internal static void SetCheckBoxChecked(object checkBox, bool isChecked)
		{
			((CheckBox)checkBox).Checked = isChecked;
		}

		internal static bool IsCheckBoxChecked(object checkBox)
		{
			return ((CheckBox)checkBox).Checked;
		}

		internal static void SetControlVisible(object control, bool visible)
		{
			((Control)control).Visible = visible;
		}

		internal static void SetControlTop(object control, int top)
		{
			((Control)control).Top = top;
		}

		internal static object GetExceptionMessage(object exception)
		{
			return ((Exception)exception).Message;
		}

		internal static object GetTabPages(object tabControl)
		{
			return ((TabControl)tabControl).TabPages;
		}

		internal static bool ContainsTabPage(object tabPages, object tabPage)
		{
			// Lets a caller test for a page before removing it or adding it back.
			return ((TabControl.TabPageCollection)tabPages).Contains((TabPage)tabPage);
		}

		internal static void RemoveTabPage(object tabPages, object tabPage)
		{
			((TabControl.TabPageCollection)tabPages).Remove((TabPage)tabPage);
		}

		internal static void SetPictureBoxSizeMode(object pictureBox, PictureBoxSizeMode sizeMode)
		{
			((PictureBox)pictureBox).SizeMode = sizeMode;
		}

		internal static object ConcatThreeStrings(object first, object second, object third)
		{
			return string.Concat((string)first, (string)second, (string)third);
		}

		internal static object GetEmbeddedResourceStream(object assembly, object name)
		{
			// Returns null when the assembly has no manifest resource with that exact,
			// case-sensitive name.
			return ((Assembly)assembly).GetManifestResourceStream((string)name);
		}

		internal static void SetPictureBoxImage(object pictureBox, object image)
		{
			((PictureBox)pictureBox).Image = (Image)image;
		}

		internal static object GetAccelerateEncodingText()
		{
			return CommonData.AccelerateVideoEncodingWithFmtString;
		}

		internal static object FormatTextWithOneArg(object format, object arg)
		{
			// The format needs only {0}. Any higher index throws FormatException.
			return string.Format((string)format, arg);
		}

		internal static object ReplaceText(object text, object oldValue, object newValue)
		{
			// An empty oldValue throws ArgumentException, and a null newValue removes each
			// occurrence of oldValue.
			return ((string)text).Replace((string)oldValue, (string)newValue);
		}

		internal static decimal GetNumericValue(object numeric)
		{
			return ((NumericUpDown)numeric).Value;
		}

		internal static int ToInt32Value(decimal value)
		{
			// The explicit cast truncates toward zero, so 3.9m gives 3 and -3.9m gives -3. Values
			// beyond the int range throw OverflowException.
			return (int)value;
		}
	}
}
