using System.Windows.Forms;

namespace TableS
{
	/// <summary>
	/// Contains the selection values of a TableCtrl and some methods to clear or change selection
	/// of the items.
	/// </summary>
	public class Selection
	{
		private int prX = 0;
		private int prY = 0;
		private int prLenX = 0;
		private int prLenY = 0;
		private bool TableHasFocus = false;
		
		/// <summary> gets or sets the coloumn of the selection (corner of the multiple coloumns). 
		/// The number of the column starts from the left as 0. </summary>
		public int X
		{
			get
			{
				return prX;
			}
			set
			{
				prX = value;
			}
		}

		/// <summary> gets or sets the row of the selection (corner of the multiple rows).
		/// The number of the row starts from the top as 0. </summary>
		public int Y
		{
			get
			{
				return prY;
			}
			set
			{
				prY = value;
			}
		}

		/// <summary> the number of columns the selection is made of. </summary>
		public int LenX
		{
			get
			{
				return prLenX;
			}
			set
			{
				prLenX = value;
			}
		}

		/// <summary> the number of rows the selection is made of. </summary>
		public int LenY
		{
			get
			{
				return prLenY;
			}
			set
			{
				prLenY = value;
			}
		}

		/// <summary> whether the ItemControl the collection belongs to has focus. Although only one
		/// cell displays a frame, the entire selection is found if has focus == true. </summary>
		internal void SetTableHasFocus(bool tableHasFocus)
		{
			TableHasFocus = tableHasFocus;
		}
		
		//____________________________________________________
		/// <summary> sets the Item.prSelected* values, which name therobe selected item displaying the
		/// right cell marking.</summary>
		internal void SetSelection(TableItem ti)
		{
			bool isSelected = TestSel(ti.NRow,ti.NCol);
			// A cell is highlighted blue when it is selected but is not the focus cell; header
			// cells (row or column -1) are always blue when selected.
			bool selectedBlue = isSelected && ( ti.NRow != Y || ti.NCol != X ||
				ti.NCol == -1 || ti.NRow == -1);
								// the -1 conditions are important for selecting whole rows or columns
								// by a click on the header
			bool selectedFrame  = X >= 0 && Y >= 0 && X == ti.NCol && Y == ti.NRow && TableHasFocus;
			ti.SetSelectionStatus(isSelected,selectedBlue,selectedFrame);
		}
		
		/// <summary> tests for a given line and column number, if this line and column is selected. </summary>
		private bool TestSel(int nRow, int nCol)
		{
			if(TableHasFocus)
			{
				// The product is at most zero exactly when nRow lies between Y and Y+LenY
				// inclusive, in either direction; for example Y=2, LenY=3 accepts rows 2 to 5, and
				// LenY=-2 accepts rows 0 to 2.
				if( (nRow-Y) * (nRow-Y-LenY) <=0 || Y==-1 ) // Y==-1 selects the whole line
				{
					if( (nCol-X) * (nCol-X-LenX) <=0 || X==-1 ) // X==-1 selects the whole column
						return true;
				}
			}

			return false;
		}

		
		/// <summary> Clone one selection . </summary>
		internal Selection Clone()
		{
			// TableHasFocus is not copied, so the clone tests as unselected until SetTableHasFocus
			// is called on it.
			Selection neuSelection = new Selection();
			
			neuSelection.prX = prX;
			neuSelection.prY = prY;
			neuSelection.prLenX = prLenX;
			neuSelection.prLenY = prLenY;
			
			return neuSelection;
		}
	}
}
