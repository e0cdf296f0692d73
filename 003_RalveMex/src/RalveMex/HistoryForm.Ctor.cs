using System.Collections.Generic;
using System.Windows.Forms;
using AlnoZa.Utils;

namespace RalveMex
{
    public partial class HistoryForm
    {
        /// <summary>
        /// The history window of the given main window; the items it removes are collected in
        /// ItemsToRemove.
        /// </summary>
        public HistoryForm(Form owner)
        {
            _owner = owner;
            _itemsToRemove = new List<DliItem>();
            InitializeComponent();
            textBoxSearch.TextChanged += SearchTextChanged;
            // The output folder, as a link in the search bar that opens it.
            outputFolderLink = new LinkLabel { AutoSize = true, Location = new System.Drawing.Point(labelTitle.Right + 16, labelTitle.Top) };
            outputFolderLink.LinkClicked += OutputFolderLinkClicked;
            panelSearch.Controls.Add(outputFolderLink);
        }

        LinkLabel outputFolderLink;
    }
}
