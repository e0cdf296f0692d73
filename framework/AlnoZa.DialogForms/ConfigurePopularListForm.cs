/*
 * Edits the order and membership of Popular-menu entries in a modal list. ShowModal loads the
 * entries through UpdatePopularList, then Up, Down and Remove rearrange the list box in place
 * while the dialog stays open. Reset only raises ResetToDefaultClick, so the list changes only if
 * a handler pushes entries back through UpdatePopularList. On OK the list box contents are copied
 * into a new List.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AlnoZa.AppFxApi;
using AlnoZa.Utils;

namespace AlnoZa.DialogForms
{
    /// <summary>
    /// Lets the user order and remove the entries of the Popular menu. "Reset" asks the host (ResetToDefaultClick) to send
    /// the default list back with UpdatePopularList.
    /// </summary>
    public class ConfigurePopularListForm : Form
    {
        private readonly IWin32Window owner;
        private readonly ListBox listBox = new ListBox();

        public event VoidDelegate ResetToDefaultClick;

        public ConfigurePopularListForm(IWin32Window owner)
        {
            this.owner = owner;
            Text = "Popular list";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 260);
            listBox.SetBounds(12, 12, 260, 236);
            // Each entry is shown by its Title property.
            listBox.DisplayMember = "Title";
            Controls.Add(listBox);
            // These buttons have no DialogResult, so clicking them leaves the dialog open.
            AddButton("Up", 12).Click += delegate { MoveSelected(-1); };
            AddButton("Down", 41).Click += delegate { MoveSelected(1); };
            AddButton("Remove", 70).Click += delegate
            {
                if (listBox.SelectedIndex >= 0)
                    listBox.Items.RemoveAt(listBox.SelectedIndex);
            };
            // With no handler attached, Reset does nothing.
            AddButton("Reset", 99).Click += delegate
            {
                if (ResetToDefaultClick != null)
                    ResetToDefaultClick();
            };
            // OK is not set as AcceptButton, so Enter does not confirm the dialog.
            AddButton("OK", 196).DialogResult = DialogResult.OK;
            CancelButton = AddButton("Cancel", 225);
            ((Button)CancelButton).DialogResult = DialogResult.Cancel;
        }

        private Button AddButton(string text, int top)
        {
            Button button = new Button();
            button.Text = text;
            button.SetBounds(283, top, 85, 23);
            Controls.Add(button);
            return button;
        }

        private void MoveSelected(int step)
        {
            int index = listBox.SelectedIndex;
            // Ignores having no selection and moves past either end. With three items, Up on index
            // 0 (0-1<0) and Down on index 2 (2+1>=3) both return without change.
            if (index < 0 || index + step < 0 || index + step >= listBox.Items.Count)
                return;
            object item = listBox.Items[index];
            listBox.Items.RemoveAt(index);
            listBox.Items.Insert(index + step, item);
            // Reselecting the moved item lets repeated clicks keep moving it.
            listBox.SelectedIndex = index + step;
        }

        /// <summary>Shows these entries instead of the current ones.</summary>
        public void UpdatePopularList(IList<MediaFormatHelper.PopularListItem> items)
        {
            listBox.Items.Clear();
            foreach (MediaFormatHelper.PopularListItem item in items)
                listBox.Items.Add(item);
        }

        /// <summary>The entries as the user left them (a List), or the given ones when cancelled.</summary>
        public IList<MediaFormatHelper.PopularListItem> ShowModal(IList<MediaFormatHelper.PopularListItem> items)
        {
            UpdatePopularList(items);
            // On any result other than OK, a new List copied from the input is returned, so the
            // caller never gets back the same list object it passed in.
            if (ShowDialog(owner) != DialogResult.OK)
                return new List<MediaFormatHelper.PopularListItem>(items);
            List<MediaFormatHelper.PopularListItem> result = new List<MediaFormatHelper.PopularListItem>();
            foreach (MediaFormatHelper.PopularListItem item in listBox.Items)
                result.Add(item);
            return result;
        }
    }
}
