/*
 * Event argument classes that carry the table control raising an event, the items changed by an
 * edit, or text typed into a cell.
 */
using System;

namespace TableS
{
    public class TableEventArgs : EventArgs
	{
        public TableCtrl TCtrl;

        public TableEventArgs(TableCtrl tCtrl)
        {
            this.TCtrl = tCtrl;
        }
	}

    public class TableEditEventArgs : EventArgs
    {
        public TableCtrl TCtrl;
        /// <summary>
        /// On a column resize, these are the items of each resized column.
        /// </summary>
        public TableItems ChangedItems;

        public TableEditEventArgs(TableCtrl tCtrl, TableItems ChangedItems)
        {
            this.TCtrl = tCtrl;
            this.ChangedItems = ChangedItems;
        }
    }

    public class TextEditEventArgs : EventArgs
    {
        /// <summary>
        /// Typing into a table part fills this with one non-control character.
        /// </summary>
        public string Text;

        public TextEditEventArgs(string text)
        {
            Text = text;
        }
    }
}
