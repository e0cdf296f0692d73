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
        }
    }
}
