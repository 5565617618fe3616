/*
 * A combo box that fills itself from an item list value and keeps every key for itself, rather
 * than letting the form use it.
 */
using System.Windows.Forms;


namespace TableS
{
    class TableComboBox : System.Windows.Forms.ComboBox
    {

        #region Initialization

        internal void LoadItemListValue(ItemListValue valList)
        {
            ItemList thisList = valList.ItemList;
            int nofElements = thisList.NofElements;
            this.BeginUpdate();
            this.Items.Clear();
            for ( int n=0; n<nofElements; n++)
            {
                this.Items.Add(thisList.GetElement(n));
            }
            // SelIndex must be -1 or a valid index into the items just loaded, otherwise setting
            // SelectedIndex throws.
            this.SelectedIndex = valList.SelIndex;
            this.EndUpdate();
        }

        /// <summary>
        /// Claiming every key keeps arrows, Tab and Enter in the box.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }
        #endregion
    }

}
