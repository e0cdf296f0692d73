/*
 * Static adapters that take untyped object arguments, cast them to the Windows Forms, resource,
 * path or sorting type they expect, and forward to one member of that type. They hold no state and
 * do not call one another. The one ordering they imply is the usual Windows Forms pairing, where
 * SuspendControlLayout is later matched by ResumeControlLayout or ResumeControlLayoutNow. Because
 * most parameters are typed as object, passing the wrong type fails only at run time, with an
 * InvalidCastException at the cast.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using AlnoZa.AppFx;
using AlnoZa.Presets;
using AlnoZa.Utils;
using Sorting;

namespace RalveMex
{
    public partial class PlaylistForm : LocalizableForm, IPlaylist
    {
        #region Private Methods

        /// <summary>
        /// Adds a text-only item to the collection and returns the item the collection creates for
        /// it, typed as object.
        /// </summary>
        internal static object AddToolStripItem2(object e, object m)
        {
            return ((ToolStripItemCollection)e).Add((string)m);
        }

        internal static object GetLayoutEnumerator(object e)
        {
            return ((ArrangedElementCollection)e).GetEnumerator();
        }

        /// <summary>
        /// Reads the count of the layout collection directly. A null argument casts without error
        /// and then throws on the member access.
        /// </summary>
        internal static int GetLayoutCount(object e)
        {
            return ((ArrangedElementCollection)e).Count;
        }

        /// <summary>
        /// The indexer throws ArgumentOutOfRangeException outside 0 to Count-1, so callers should
        /// check the index against the collection's count first.
        /// </summary>
        internal static object GetToolStripItemAt(object e, int m)
        {
            return ((ToolStripItemCollection)e)[m];
        }

        internal static object GetClickedItem(object e)
        {
            return ((ToolStripItemClickedEventArgs)e).ClickedItem;
        }

        internal static bool IsMenuItemChecked(object e)
        {
            return ((ToolStripMenuItem)e).Checked;
        }

        /// <summary>
        /// Returns -1 when the item is not in the collection. Callers that use the result as an
        /// index must handle that case.
        /// </summary>
        internal static int FindToolStripItemIndex(object e, object m)
        {
            return ((ToolStripItemCollection)e).IndexOf((ToolStripItem)m);
        }

        internal static object GetShowAllFormatsText()
        {
            return AlnoZa.YouTubeResources.Strings.ShowAllFormatsForThisVideo;
        }

        /// <summary>
        /// Together with GetSortOrder, SetSortOrder and SetSortType, reads or writes the two
        /// settings on the same comparer object, namely the sort kind and the direction. Changing
        /// them does not re-sort anything by itself.
        /// </summary>
        internal static MediaFormatHelper.SortType GetSortType(object e)
        {
            return ((DliItemComparer)e).SortKind;
        }

        internal static SortOrder GetSortOrder(object e)
        {
            return ((DliItemComparer)e).Direction;
        }

        internal static void SetSortOrder(object e, SortOrder m)
        {
            ((DliItemComparer)e).Direction = m;
        }

        internal static void SetSortType(object e, MediaFormatHelper.SortType m)
        {
            ((DliItemComparer)e).SortKind = m;
        }

        /// <summary>
        /// A null string among the four arguments is treated as empty by string.Concat. For
        /// example, ("a", null, "b", "c") yields "abc".
        /// </summary>
        internal static object ConcatFourStrings(object e, object m, object o, object x)
        {
            return string.Concat((string)e, (string)m, (string)o, (string)x);
        }

        /// <summary>
        /// On Windows, ("dir", "file.txt") gives "dir\file.txt". If the second path is rooted, the
        /// first is dropped. A null argument throws ArgumentNullException.
        /// </summary>
        internal static object CombinePaths(object e, object m)
        {
            return System.IO.Path.Combine((string)e, (string)m);
        }

        /// <summary>
        /// Calls the form's protected Dispose overload. Passing true also releases managed
        /// components, and false releases only unmanaged resources.
        /// </summary>
        internal static void ReleaseForm(object e, bool m)
        {
            ((PlaylistForm)e).Dispose(m);
        }

        /// <summary>
        /// Layout stays suspended until a matching ResumeLayout call on the same control.
        /// Suspensions nest, so each one needs its own resume.
        /// </summary>
        internal static void SuspendControlLayout(object e)
        {
            ((Control)e).SuspendLayout();
        }

        internal static void AddToolStripItems(object e, object m)
        {
            ((System.Windows.Forms.ToolStripItemCollection)e).AddRange((System.Windows.Forms.ToolStripItem[])m);
        }

        internal static void SetControlName(object e, object m)
        {
            ((System.Windows.Forms.Control)e).Name = (string)m;
        }

        /// <summary>
        /// Applies the resources stored under the given name prefix to the object passed as m.
        /// Properties with no matching resource are left unchanged.
        /// </summary>
        internal static void ApplyLocalizedResources(object e, object m, object o)
        {
            ((System.ComponentModel.ComponentResourceManager)e).ApplyResources(m, (string)o);
        }

        /// <summary>
        /// Each handler-adding method here uses +=, so adding the same handler twice makes it run
        /// twice per event.
        /// </summary>
        internal static void AddDropDownOpeningHandler(object e, object m)
        {
            ((ToolStripDropDown)e).Opening += (CancelEventHandler)m;
        }

        internal static void SetToolStripItemName(object e, object m)
        {
            ((ToolStripItem)e).Name = (string)m;
        }

        internal static void AddTimerTickHandler(object e, object m)
        {
            ((Timer)e).Tick += (EventHandler)m;
        }

        internal static void AddDropDownClosingHandler(object e, object m)
        {
            ((ToolStripDropDown)e).Closing += (ToolStripDropDownClosingEventHandler)m;
        }

        internal static void SetDefaultExtension(object e, object m)
        {
            ((System.Windows.Forms.FileDialog)e).DefaultExt = (string)m;
        }

        internal static void SetUseVisualStyleBackColor(object e, bool m)
        {
            ((ButtonBase)e).UseVisualStyleBackColor = m;
        }

        /// <summary>
        /// Wraps the delegate in a new EventHandler, which invokes the same target and method as
        /// the one passed in.
        /// </summary>
        internal static void AddControlClickHandler(object e, object m)
        {
            ((System.Windows.Forms.Control)e).Click += new System.EventHandler((System.EventHandler)m);
        }

        /// <summary>
        /// Builds an opaque colour with alpha 255. Each component must be 0 to 255 or
        /// ArgumentException is thrown. For example, (255, 0, 0) gives opaque red.
        /// </summary>
        internal static Color CreateColorFromArgb(int e, int m, int o)
        {
            return Color.FromArgb(e, m, o);
        }

        internal static void SetControlBackColor(object e, Color m)
        {
            ((Control)e).BackColor = m;
        }

        internal static void SetButtonDialogResult(object e, System.Windows.Forms.DialogResult m)
        {
            ((System.Windows.Forms.Button)e).DialogResult = m;
        }

        internal static Color GetWhiteColor()
        {
            return Color.White;
        }

        internal static void SetContextMenuStrip(object e, object m)
        {
            ((Control)e).ContextMenuStrip = (ContextMenuStrip)m;
        }

        internal static Color GetBlackColor()
        {
            return Color.Black;
        }

        internal static void SetControlForeColor(object e, Color m)
        {
            ((Control)e).ForeColor = m;
        }

        /// <summary>
        /// Returns null when no resource with that name exists, so the result must be checked
        /// before it is cast.
        /// </summary>
        internal static object GetResourceObject(object e, object m)
        {
            return ((ResourceManager)e).GetObject((string)m);
        }

        internal static void SetControlTabStop(object e, bool m)
        {
            ((Control)e).TabStop = m;
        }

        internal static void SetListViewBorderStyle(object e, BorderStyle m)
        {
            ((ListView)e).BorderStyle = m;
        }

        internal static void SetListViewCheckBoxes(object e, bool m)
        {
            ((ListView)e).CheckBoxes = m;
        }

        /// <summary>
        /// Returns the live column collection of the list view, so changes made through it, as in
        /// AddColumnHeaders, show up on that list view.
        /// </summary>
        internal static object GetListViewColumns(object e)
        {
            return ((ListView)e).Columns;
        }

        internal static void AddColumnHeaders(object e, object m)
        {
            ((ListView.ColumnHeaderCollection)e).AddRange((ColumnHeader[])m);
        }

        internal static void SetListViewFullRowSelect(object e, bool m)
        {
            ((System.Windows.Forms.ListView)e).FullRowSelect = m;
        }

        internal static void SetListViewCompatibleStateImageBehavior(object e, bool m)
        {
            ((ListView)e).UseCompatibleStateImageBehavior = m;
        }

        internal static void SetListViewView(object e, View m)
        {
            ((ListView)e).View = m;
        }

        internal static void AddListViewColumnClickHandler(object e, object m)
        {
            ((ListView)e).ColumnClick += (ColumnClickEventHandler)m;
        }

        internal static void AddListViewItemCheckHandler(object e, object m)
        {
            ((ListView)e).ItemCheck += (ItemCheckEventHandler)m;
        }

        /// <summary>
        /// The button passed as m must implement IButtonControl or the cast fails. The same holds
        /// for SetFormCancelButton.
        /// </summary>
        internal static void SetFormAcceptButton(object e, object m)
        {
            ((Form)e).AcceptButton = (IButtonControl)m;
        }

        internal static void SetAutoScaleMode(object e, AutoScaleMode m)
        {
            ((ContainerControl)e).AutoScaleMode = m;
        }

        internal static void SetFormCancelButton(object e, object m)
        {
            ((System.Windows.Forms.Form)e).CancelButton = (System.Windows.Forms.IButtonControl)m;
        }

        internal static object GetControlControls(object e)
        {
            return ((Control)e).Controls;
        }

        /// <summary>
        /// Adding a control that already has a parent moves it into this collection.
        /// </summary>
        internal static void AddControlToCollection(object e, object m)
        {
            ((Control.ControlCollection)e).Add((Control)m);
        }

        internal static void SetControlIdentifier(object e, object m)
        {
            ((Control)e).Name = (string)m;
        }

        internal static void SetFormShowInTaskbar(object e, bool m)
        {
            ((Form)e).ShowInTaskbar = m;
        }

        internal static void AddFormActivatedHandler(object e, object m)
        {
            ((Form)e).Activated += (EventHandler)m;
        }

        internal static void AddFormClosingHandler(object e, object m)
        {
            ((Form)e).FormClosing += (FormClosingEventHandler)m;
        }

        internal static void AddFormShownHandler(object e, object m)
        {
            ((Form)e).Shown += (EventHandler)m;
        }

        internal static void AddControlResizeHandler(object e, object m)
        {
            ((Control)e).Resize += (EventHandler)m;
        }

        /// <summary>
        /// Passing true applies any layout requests that piled up while layout was suspended.
        /// Passing false only lifts the suspension, and layout waits for a later PerformLayout.
        /// </summary>
        internal static void ResumeControlLayout(object e, bool m)
        {
            ((Control)e).ResumeLayout(m);
        }

        internal static void ResumeControlLayoutNow(object e, bool m)
        {
            ((System.Windows.Forms.Control)e).ResumeLayout(m);
        }

        /// <summary>
        /// Forces an immediate layout pass.
        /// </summary>
        internal static void PerformControlLayout(object e)
        {
            ((Control)e).PerformLayout();
        }

        #endregion Private Methods
    }
}
