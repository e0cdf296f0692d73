/*
 * Resizes and shifts a few options-form controls when the form runs above the standard 96 DPI. It
 * also supplies thin static wrappers that read or set one WinForms property or attach one event
 * handler through object-typed arguments. The nested adjuster needs Init before AdjustOnDpiChange.
 * Init records each targeted control's baseline height, location or maximum size, and the
 * adjustment recomputes every value as that baseline plus a fixed offset, so repeating it never
 * stacks offsets. Every wrapper casts its arguments to the WinForms type it expects, so a
 * mismatched object throws InvalidCastException.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AlnoZa.AppFx;
using AlnoZa.Controls;
using AlnoZa.DialogForms;
using AlnoZa.Presets;
using AlnoZa.RockIdHelper;
using AlnoZa.SubscriptionMgr2;
using AlnoZa.TroubleShooter;
using AlnoZa.Utils;
using AlnoZa.VideoUtils;

namespace RalveMex
{
    public partial class OptionsForm : OptionsFormBase
    {
        private partial class OptionsFormLayoutAdjuster : LayoutAdjusterBase
        {
            /// <summary>
            /// Calls the base Init first, then snapshots the unscaled measurements of seven
            /// controls. Each control is reached by casting OwnerForm to OptionsForm, so OwnerForm
            /// must already hold that form here.
            /// </summary>
            public override void Init(Form form = null)
            {
                base.Init(form);
                listViewHeight = GetControlHeight(((OptionsForm)OwnerForm).itemList);
                lowerPanelHeight = GetControlHeight(((OptionsForm)OwnerForm).lowerPanel);
                rowHeight = GetControlHeight(((OptionsForm)OwnerForm).rowPanel);
                anchorLocation = GetControlLocation(((OptionsForm)OwnerForm).lowerAnchorControl);
                topLocation = GetControlLocation(((OptionsForm)OwnerForm).activateButton);
                middleLocation = GetControlLocation(((OptionsForm)OwnerForm).middleControl);
                originalMaximumSize = GetControlMaximumSize(((OptionsForm)OwnerForm).heightCappedLabel);
            }

            public override void AdjustOnDpiChange()
            {
                // Compares horizontal DPI with 96, the Windows 100% setting. At 120 DPI (125%) the
                // test is true and a recorded list height of 200 becomes 209; at exactly 96 it is
                // false.
                bool isHighDpi = ((LocalizableForm)OwnerForm).dpiX > 96f;
                // Runs before the early return, so scrolling is turned on at high DPI and off
                // otherwise on every call.
                SetListViewScrollable(((OptionsForm)OwnerForm).itemList, isHighDpi);
                if (!isHighDpi)
                {
                    // At 96 DPI or below nothing else is changed; sizes and locations keep their
                    // current values.
                    return;
                }

                // Adds to the stored baseline, not the current Height, so a second high-DPI call
                // still ends at baseline + 9 rather than baseline + 18.
                SetControlHeight(((OptionsForm)OwnerForm).itemList, this.listViewHeight + 9);
                SetControlHeight(((OptionsForm)OwnerForm).lowerPanel, this.lowerPanelHeight + 9);
                SetControlHeight(((OptionsForm)OwnerForm).rowPanel, this.rowHeight + 9);
                // The anchor control moves down by the same 9 pixels that the lower panel and row
                // grow.
                SetControlLocation(((OptionsForm)OwnerForm).lowerAnchorControl, new
                    Point(this.anchorLocation.X, this.anchorLocation.Y + 9));
                // Smaller nudges follow: the activate button drops 1 pixel and the middle control
                // drops 2.
                SetControlLocation(((OptionsForm)OwnerForm).activateButton, new
                    Point(this.topLocation.X,
                        this.topLocation.Y + 1));
                SetControlLocation(((OptionsForm)OwnerForm).middleControl, new
                    Point(this.middleLocation.X,
                        this.middleLocation.Y + 2));
                // Only the height cap rises, by 4, and the width stays as recorded, so a 300x40
                // cap becomes 300x44.
                SetControlMaximumSize(((OptionsForm)OwnerForm).heightCappedLabel,
                    new Size(this.originalMaximumSize.Width,
                        this.originalMaximumSize.Height + 4));
            }

            /// <summary>
            /// Typed as object, so every use casts it, and a null here makes Init and
            /// AdjustOnDpiChange throw NullReferenceException.
            /// </summary>
            public object OwnerForm;
            /// <summary>
            /// These baselines are written by Init and read by AdjustOnDpiChange. Before Init they
            /// are zero, which would yield heights of 9 and a 0x4 cap.
            /// </summary>
            private int listViewHeight;
            private int lowerPanelHeight;
            private int rowHeight;
            private Point anchorLocation;
            private Point topLocation;
            private Point middleLocation;
            private Size originalMaximumSize;

            /// <summary>
            /// NoInlining keeps this and every other wrapper here a separate call. Reading through
            /// a Control cast means any non-Control argument throws InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetControlHeight(object e)
            {
                return ((Control)e).Height;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Point GetControlLocation(object e)
            {
                return ((Control)e).Location;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static Size GetControlMaximumSize(object e)
            {
                return ((Control)e).MaximumSize;
            }

            /// <summary>
            /// Casts to ListView, so any other control throws even though it is a Control.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetListViewScrollable(object e, bool m)
            {
                ((ListView)e).Scrollable = m;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetControlHeight(object e, int m)
            {
                ((Control)e).Height = m;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetControlLocation(object e, Point m)
            {
                ((Control)e).Location = m;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetControlMaximumSize(object e, Size m)
            {
                ((Control)e).MaximumSize = m;
            }
        }

        /// <summary>
        /// Returns the system control-text color, which follows the user's theme rather than a
        /// fixed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlTextColor()
        {
            return SystemColors.ControlText;
        }

        /// <summary>
        /// Each call adds another subscriber, so the same handler passed twice runs twice per text
        /// change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindTextChanged(object e, object m)
        {
            ((Control)e).TextChanged += (EventHandler)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetContextMenuStrip(object e, object m)
        {
            ((Control)e).ContextMenuStrip = (ContextMenuStrip)m;
        }

        /// <summary>
        /// Returned as object so it can go straight into SetCursor, which casts it back to Cursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHandCursor()
        {
            return Cursors.Hand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCursor(object e, object m)
        {
            ((Control)e).Cursor = (Cursor)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabHotTrack(object e, bool m)
        {
            ((TabControl)e).HotTrack = m;
        }

        /// <summary>
        /// TabControl rejects an index below -1 with ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabSelectedIndex(object e, int m)
        {
            ((TabControl)e).SelectedIndex = m;
        }

        /// <summary>
        /// With an accept button set, pressing Enter on the form clicks it; an object not
        /// implementing IButtonControl throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAcceptButton(object e, object m)
        {
            ((Form)e).AcceptButton = (IButtonControl)m;
        }

        /// <summary>
        /// Accepts any ContainerControl, not only a Form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleMode(object e, AutoScaleMode m)
        {
            ((ContainerControl)e).AutoScaleMode = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void
            SetCancelButton(object e, object m)
        {
            ((Form)e).CancelButton = (IButtonControl)m;
        }

        /// <summary>
        /// Returns the live child collection as object, so changes made through it affect the
        /// control itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControls(object e)
        {
            return ((Control)e).Controls;
        }

        /// <summary>
        /// With KeyPreview on, the form gets key events before the focused control, so a form-level
        /// KeyUp handler sees them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetKeyPreview(object e, bool m)
        {
            ((Form)e).KeyPreview = m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMinimizeBox(object e, bool m)
        {
            ((Form)e).MinimizeBox = m;
        }

        /// <summary>
        /// The string cast lets null through, but any other non-string type throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlName(object e, object m)
        {
            ((Control)e).Name = (string)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowInTaskbar(
            object e, bool m)
        {
            ((Form)e).ShowInTaskbar = m;
        }

        /// <summary>
        /// Each event helper casts the handler to that event's exact delegate type, so a plain
        /// EventHandler passed for FormClosing or KeyUp throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddActivatedHandler(object e, object m)
        {
            ((Form)e).Activated += (EventHandler)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddFormClosingHandler(object e, object m)
        {
            ((Form)e).FormClosing += (FormClosingEventHandler)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddLoadHandler(object e, object m)
        {
            ((Form)e).Load += (EventHandler)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddShownHandler(object e, object m)
        {
            ((Form)e).Shown += (EventHandler)m;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddKeyUpHandler(object e, object m)
        {
            ((Control)e).KeyUp += (KeyEventHandler)m;
        }

        /// <summary>
        /// ResumeLayout(true) runs any pending layout at once, while false only lifts the
        /// suspension. ResumeChildLayout has an identical body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(object e, bool m)
        {
            ((Control)e).ResumeLayout(m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PerformControlLayout(object e)
        {
            ((Control)e).PerformLayout();
        }

        /// <summary>
        /// Works on any component implementing ISupportInitialize, not only controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EndInitialize(object e)
        {
            ((System.ComponentModel.ISupportInitialize)e).EndInit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResumeChildLayout(object e, bool m)
        {
            ((Control)e).ResumeLayout(m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PerformChildLayout(object e)
        {
            ((Control)e).PerformLayout();
        }

        /// <summary>
        /// NicoVideo is 0 and DailyMotion is 1, by declaration order.
        /// </summary>
        private enum VideoSite
        {
            NicoVideo,
            DailyMotion
        }

    }
}
