/*
 * Supplies the options form with small static helpers that take controls, forms and handlers as
 * plain objects, cast them to their Windows Forms types, and then set a property, attach an event
 * handler, or finish layout and initialization. It also holds the nested types the form uses: a
 * layout adjuster, enums for link targets, file-name parts, tabs and video sources, and delegates
 * for registration. The adjuster shifts and enlarges several of the form's controls when the
 * horizontal DPI is above 96. Init must run, with OwnerForm already set, before AdjustOnDpiChange,
 * because the adjustments are computed from the sizes and locations Init records.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;
using AlnoZa.AdsHelper;
using AlnoZa.SubscriptionMgr2;

using RtmpDownloader;

namespace RalveMex {
	/// <summary>
	/// Форма настройки программы.
	/// </summary>
	public partial class OptionsForm : OptionsFormBase {
		/// <summary>
		/// Each helper casts its object arguments directly, so passing a value of another type
		/// throws InvalidCastException rather than being ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPictureBoxTabStop(object control, bool value) {
			((PictureBox)control).TabStop = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddNumericValueChangedHandler(object control, object handler) {
			((NumericUpDown)control).ValueChanged += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTabControlHotTrack(object control, bool value) {
			((TabControl)control).HotTrack = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormAcceptButton(object form, object button) {
			((Form)form).AcceptButton = (IButtonControl)button;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormCancelButton(object form, object button) {
			((Form)form).CancelButton = (IButtonControl)button;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControlCollection(object control) {
			// The collection is returned typed as object, so callers must cast it back to
			// Control.ControlCollection to use it.
			return ((Control)control).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormKeyPreview(object form, bool value) {
			((Form)form).KeyPreview = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormMinimizeBox(object form, bool value) {
			((Form)form).MinimizeBox = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormShowInTaskbar(object form, bool value) {
			((Form)form).ShowInTaskbar = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormActivatedHandler(object form, object handler) {
			((Form)form).Activated += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormLoadHandler(object form, object handler) {
			((Form)form).Load += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormShownHandler(object form, object handler) {
			((Form)form).Shown += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddControlKeyUpHandler(object control, object handler) {
			((Control)control).KeyUp += (KeyEventHandler)handler;
		}

		/// <summary>
		/// Makes the same call as ResumeControlLayoutFlag: both pass performLayout unchanged to
		/// ResumeLayout.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayoutSilently(object control, bool performLayout) {
			((Control)control).ResumeLayout(performLayout);
		}

		/// <summary>
		/// Ends the BeginInit/EndInit batch of a component that implements ISupportInitialize; a
		/// component without that interface fails the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CompleteInitialization(object component) {
			((ISupportInitialize)component).EndInit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayoutFlag(object control, bool performLayout) {
			((Control)control).ResumeLayout(performLayout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformControlLayoutPass(object control) {
			((Control)control).PerformLayout();
		}

		#region Nested types

		private class DpiLayoutAdjuster : LayoutAdjusterBase {
			/// <summary>
			/// Must reference an OptionsForm before Init or AdjustOnDpiChange runs, since both cast
			/// it to OptionsForm.
			/// </summary>
			public object OwnerForm;

			private int listHeight;

			private int otherControlHeight;

			private int extraControlHeight;

			private Point thirdControlLocation;

			private Point firstControlLocation;

			private Point secondControlLocation;

			private Size controlMaximumSize;

			/// <summary>
			/// Records the designer sizes and locations once, so each adjustment adds fixed offsets
			/// to these baselines and repeated calls don't stack the offsets.
			/// </summary>
			public override void Init(Form form = null) {
				base.Init(form);
				OptionsForm owner = (OptionsForm)OwnerForm;
				listHeight = owner.itemsListView.Height;
				otherControlHeight = owner.infoPanel.Height;
				extraControlHeight = owner.itemsPanel.Height;
				thirdControlLocation = owner.headerControl.Location;
				firstControlLocation = owner.activateButton.Location;
				secondControlLocation = owner.linkControl.Location;
				controlMaximumSize = owner.statusLabel.MaximumSize;
			}

			public override void AdjustOnDpiChange() {
				OptionsForm owner = (OptionsForm)OwnerForm;
				// 96 DPI is the 100% scaling baseline. At 120 DPI (125%) scaled is true and
				// scrolling is turned on, and a list recorded at 200 pixels high becomes 209.
				bool scaled = ((LocalizableForm)owner).dpiX > 96f;
				owner.itemsListView.Scrollable = scaled;
				// At 96 DPI or below, scrolling is turned off and the method returns without
				// moving or resizing anything.
				if (!scaled) {
					return;
				}
				owner.itemsListView.Height = listHeight + 9;
				owner.infoPanel.Height = otherControlHeight + 9;
				owner.itemsPanel.Height = extraControlHeight + 9;
				owner.headerControl.Location = new Point(thirdControlLocation.X, thirdControlLocation.Y + 9);
				owner.activateButton.Location = new Point(firstControlLocation.X, firstControlLocation.Y + 1);
				owner.linkControl.Location = new Point(secondControlLocation.X, secondControlLocation.Y + 2);
				owner.statusLabel.MaximumSize = new Size(controlMaximumSize.Width, controlMaximumSize.Height + 4);
			}
		}

		/// <summary>
		/// Куда завершить переход по ссылке.
		/// </summary>
		public enum LinkType {
			/// <summary>
			/// Покупка подписки.
			/// </summary>
			BuySubscription,
			/// <summary>
			/// Alias with the same underlying value as BuySubscription (0), so the two names
			/// compare equal and cannot be told apart once stored.
			/// </summary>
			Store = BuySubscription,
			/// <summary>
			/// Установка тулбара.
			/// </summary>
			InstallToolbar
		}

		/// <summary>
		/// Составные части имени выходного файла.
		/// </summary>
		public enum NamePart {
			/// <summary>
			/// Values run from 0 to 5 in declaration order, so reordering the members changes any
			/// stored numeric value.
			/// </summary>
			Numbering,
			Title,
			DownloadDate,
			UploadDate,
			Author,
			ResolutionStandard
		}

		/// <summary>
		/// Takes the activation data and returns the result of the registration attempt.
		/// </summary>
		public delegate ActivationResult PerformRegistrationDelegate(ActivationData data);

		/// <summary>
		/// Идентификатор вкладки, которую надо перейти (включить, выбрать).
		/// </summary>
		public enum TabType {
			/// <summary>
			/// Values run from 0 to 7 in declaration order, with Premium as 0.
			/// </summary>
			Premium,
			General,
			Output,
			Filename,
			Tags,
			Advanced,
			Proxy,
			Accounts
		}

		private enum VideoSource {
			NicoVideo,
			DailyMotion
		}

		/// <summary>
		/// Receives the activation result after registration has finished.
		/// </summary>
		private delegate void AfterRegistrationCallback(ActivationResult res);

		#endregion Nested types
	}
}
