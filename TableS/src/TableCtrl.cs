using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TableS
{
	/// <summary>
	/// A table of TableItems with column and row headers. The control shows its items in four
	/// TableParts (corner, column headers, row headers, cells), selects them by mouse and keys, edits
	/// them by typing or in an editor (TableTextBox or TableComboBox) and keeps an undo history.
	/// </summary>
	public class TableCtrl : System.Windows.Forms.UserControl
	{
		public static Brush CellBackgroundNormal = Brushes.White;
		public static Brush CellBackgroundHeader = SystemBrushes.Control;
		public static Brush CellTextBrush = Brushes.Black;

		private TableItems prItems = new TableItems();
		private Selection prSel = new Selection();
		private bool prMouseSelecting = false;
		private bool prColumnsHaveSplitter = true;
		private CultureInfo prCultureForNumbers = CultureInfo.CurrentCulture;

		private TableUndo UndoList;
		private TablePart[] Parts = new TablePart[4];		// indexed by TablePartPosition
		private TableTextBox EditTextBox = new TableTextBox();
		private TableComboBox EditComboBox = new TableComboBox();
		private TableItem EditItem = null;	// the item shown in an editor, null if no editor is open

		private int NofRows = 0;
		private int NofCols = 0;
		private int ColWidth = 80;			// sizes of the items made by CreateTable
		private int RowHeight = 22;
		private int RowHeaderWidth = 40;
		private float FontSize = 10;
		private int NofDecPlaces = 2;

		public delegate void TableEditEventHandler(object sender, TableEditEventArgs e);

		/// <summary> raised when the user has dragged a column splitter; ChangedItems holds every item
		/// whose width changed. </summary>
		public event TableEditEventHandler TableColWidthChanged;

		public TableCtrl()
		{
			UndoList = new TableUndo(this);
			for(int n=0; n<Parts.Length; n++)
			{
				TablePart part = new TablePart();
				part.SetTableCtrl(this);
				part.SelectionChanged += new EventHandler(TablePart_SelectionChanged);
				part.TextEdit += new TablePart.TextEditEventHandler(TablePart_TextEdit);
				Parts[n] = part;
				Controls.Add(part);
			}
			Parts[(int)TablePartPosition.Corner].SetHeaderStatus(true,true);
			Parts[(int)TablePartPosition.Top].SetHeaderStatus(false,true);
			Parts[(int)TablePartPosition.Left].SetHeaderStatus(true,false);

			EditTextBox.Visible = false;
			EditTextBox.KeyDown += new KeyEventHandler(EditControl_KeyDown);
			EditComboBox.Visible = false;
			EditComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			EditComboBox.KeyDown += new KeyEventHandler(EditControl_KeyDown);
			EditComboBox.SelectionChangeCommitted += new EventHandler(EditComboBox_SelectionChangeCommitted);
			Controls.Add(EditTextBox);
			Controls.Add(EditComboBox);

			SetItems(prItems);
		}

		#region Properties

		/// <summary> gets all items of the table, headers included (row -1 holds the column headers,
		/// column -1 the row headers). </summary>
		public TableItems Items
		{
			get
			{
				return prItems;
			}
		}

		/// <summary> gets the selection of the table. </summary>
		public Selection Sel
		{
			get
			{
				return prSel;
			}
		}

		/// <summary> whether the mouse button is held down to select a range. </summary>
		internal bool MouseSelecting
		{
			get
			{
				return prMouseSelecting;
			}
			set
			{
				prMouseSelecting = value;
			}
		}

		/// <summary> gets or sets whether the columns can be resized by dragging the right edge of
		/// their headers. </summary>
		public bool ColumnsHaveSplitter
		{
			get
			{
				return prColumnsHaveSplitter;
			}
			set
			{
				prColumnsHaveSplitter = value;
				ActualizeTable(true);
			}
		}

		/// <summary> gets or sets the culture used to show and to read double values. </summary>
		public CultureInfo CultureForNumbers
		{
			get
			{
				return prCultureForNumbers;
			}
			set
			{
				prCultureForNumbers = value;
			}
		}

		#endregion

		#region Filling the table

		/// <summary> Makes a table with a row for each of rowHeaders and a column for each of
		/// colHeaders; the cells hold empty strings until they are set with SetItem. </summary>
		public void CreateTable(string[] rowHeaders, string[] colHeaders)
		{
			TableItems items = new TableItems();
			for(int nRow=-1; nRow<rowHeaders.Length; nRow++)
			{
				for(int nCol=-1; nCol<colHeaders.Length; nCol++)
				{
					bool header = nRow == -1 || nCol == -1;
					string text = "";
					if(nRow == -1 && nCol >= 0)
						text = colHeaders[nCol];
					if(nCol == -1 && nRow >= 0)
						text = rowHeaders[nRow];
					Rectangle rect = new Rectangle(nCol == -1 ? 0 : RowHeaderWidth + nCol*ColWidth,
						(nRow+1)*RowHeight, nCol == -1 ? RowHeaderWidth : ColWidth, RowHeight);
					TableItem ti = new TableItem(this,text);
					ti.SetArgs(header,!header,rect,nRow,nCol,FontSize,NofDecPlaces);	// headers are not edited
					items.Add(ti);
				}
			}

			Sel.X = 0;
			Sel.Y = 0;
			Sel.LenX = 0;
			Sel.LenY = 0;
			UndoList.Clear();
			SetItems(items);
		}

		/// <summary> Sets the cell at nRow, nCol to the integer valI. </summary>
		public void SetItem(int nRow, int nCol, int valI)
		{
			PutItem(new TableItem(this,valI),nRow,nCol);
		}

		/// <summary> Sets the cell at nRow, nCol to the double valD. </summary>
		public void SetItem(int nRow, int nCol, double valD)
		{
			PutItem(new TableItem(this,valD),nRow,nCol);
		}

		/// <summary> Sets the cell at nRow, nCol to the text. </summary>
		public void SetItem(int nRow, int nCol, string text)
		{
			PutItem(new TableItem(this,text),nRow,nCol);
		}

		/// <summary> Sets the cell at nRow, nCol to the list value valList. </summary>
		public void SetItem(int nRow, int nCol, ItemListValue valList)
		{
			PutItem(new TableItem(this,valList),nRow,nCol);
		}

		/// <summary> Puts ti in place of the cell at nRow, nCol; the history starts anew. </summary>
		private void PutItem(TableItem ti, int nRow, int nCol)
		{
			TableItem old = GetItem(nRow,nCol);
			ti.SetArgs(false,true,old.Rect,nRow,nCol,FontSize,NofDecPlaces);
			Items[Items.IndexOf(old)] = ti;
			UndoList.Clear();
			SetItems(Items);
		}

		/// <summary> Returns the item at nRow, nCol (-1 for the headers), or null if there is none. </summary>
		public TableItem GetItem(int nRow, int nCol)
		{
			foreach(TableItem ti in Items)
			{
				if(ti.NRow == nRow && ti.NCol == nCol)
					return ti;
			}
			return null;
		}

		/// <summary> Replaces all items of the table by items and hands each TablePart its items. </summary>
		public void SetItems(TableItems items)
		{
			FocusEnterControl(false);
			prItems = items;
			NofRows = 0;
			NofCols = 0;
			TableItems[] partItems = new TableItems[Parts.Length];
			for(int n=0; n<Parts.Length; n++)
				partItems[n] = new TableItems();
			foreach(TableItem ti in items)
			{
				TablePartPosition position = TablePartPosition.Main;
				if(ti.NRow == -1)
					position = ti.NCol == -1 ? TablePartPosition.Corner : TablePartPosition.Top;
				else if(ti.NCol == -1)
					position = TablePartPosition.Left;
				partItems[(int)position].Add(ti);
				NofRows = Math.Max(NofRows,ti.NRow+1);
				NofCols = Math.Max(NofCols,ti.NCol+1);
			}
			for(int n=0; n<Parts.Length; n++)
				Parts[n].SetItems(partItems[n]);

			ApplySelection();
			ActualizeTable(true);
		}

		#endregion

		#region Layout and drawing

		/// <summary> Places the TableParts after the sizes of their items, sizes the control to them
		/// and redraws everything. setSplitter renews the column splitters as well. </summary>
		public void ActualizeTable(bool setSplitter)
		{
			Size size = new Size(0,0);
			foreach(TablePart part in Parts)
			{
				part.SetDim();
				part.Bounds = part.Dim;
				part.SetTranslateValues(-part.Dim.X,-part.Dim.Y);
				if(setSplitter)
					part.SetSplitter();
				part.ActualizeTable();
				size.Width = Math.Max(size.Width,part.Dim.Right);
				size.Height = Math.Max(size.Height,part.Dim.Bottom);
			}
			Size = size;
		}

		/// <summary> Marks each item selected or not after Sel and redraws the changed items. </summary>
		private void ApplySelection()
		{
			foreach(TableItem ti in Items)
				Sel.SetSelection(ti);
			UpdateParts();
		}

		private void UpdateParts()
		{
			foreach(TablePart part in Parts)
				part.UpdateTable();
		}

		protected override void OnEnter(EventArgs e)
		{
			Sel.SetTableHasFocus(true);
			ApplySelection();
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			Sel.SetTableHasFocus(false);
			ApplySelection();
			base.OnLeave(e);
		}

		#endregion

		#region Selection

		/// <summary> Moves the selected cell in direction; with extend the selection grows or shrinks
		/// from its corner instead. Enter moves down and Tab right, both going on at the start of the
		/// next column or row at the end of the table. A text typed into a cell is committed first. </summary>
		public void MoveSelection(Direction direction, bool extend)
		{
			CommitNewText();
			if(NofRows == 0 || NofCols == 0)
				return;

			// a whole row or column (-1) moves on from its first cell
			int x = !extend && Sel.X == -1 ? 0 : Sel.X;
			int y = !extend && Sel.Y == -1 ? 0 : Sel.Y;
			// the moving corner of the selection
			int mX = extend ? x + Sel.LenX : x;
			int mY = extend ? y + Sel.LenY : y;

			switch(direction)
			{
				case Direction.Left:		mX--; break;
				case Direction.Right:		mX++; break;
				case Direction.Up:			mY--; break;
				case Direction.Down:		mY++; break;
				case Direction.Home:		mX = 0; break;
				case Direction.End:			mX = NofCols-1; break;
				case Direction.Top:			mY = 0; break;
				case Direction.Bottom:		mY = NofRows-1; break;
				case Direction.PageUp:		mY -= PageRows(); break;
				case Direction.PageDown:	mY += PageRows(); break;
				case Direction.CtrlHome:	mX = 0; mY = 0; break;
				case Direction.CtrlEnd:		mX = NofCols-1; mY = NofRows-1; break;
				case Direction.Enter:
					if(++mY >= NofRows)
					{
						mY = 0;
						mX = (mX+1) % NofCols;
					}
					break;
				case Direction.Tab:
					if(++mX >= NofCols)
					{
						mX = 0;
						mY = (mY+1) % NofRows;
					}
					break;
			}
			mX = Math.Max(0,Math.Min(NofCols-1,mX));
			mY = Math.Max(0,Math.Min(NofRows-1,mY));

			if(extend)
			{
				Sel.LenX = mX - x;
				Sel.LenY = mY - y;
			}
			else
			{
				Sel.X = mX;
				Sel.Y = mY;
				Sel.LenX = 0;
				Sel.LenY = 0;
			}
			ApplySelection();
		}

		/// <summary> the number of rows that fit into the visible height of the table. </summary>
		private int PageRows()
		{
			int height = Parent == null ? Height : Math.Min(Height,Parent.ClientSize.Height - Top);
			return Math.Max(1,height/RowHeight - 1);
		}

		private void TablePart_SelectionChanged(object sender, EventArgs e)
		{
			FocusEnterControl(false);
			CommitNewText();
			ApplySelection();
		}

		#endregion

		#region Editing

		/// <summary> Starts the history with the present table, if there is none. </summary>
		private void StartUndoHistory()
		{
			if(UndoList.nItemSet == 0)
				UndoList.AddItemSet();
		}

		/// <summary> A key typed into the table is added to the text of the selected cell. </summary>
		private void TablePart_TextEdit(object sender, TextEditEventArgs e)
		{
			TableItem ti = GetItem(Sel.Y,Sel.X);
			if(ti == null)
				return;

			if(ti.ShowNewText)
				ti.NewText += e.Text;
			else
			{
				StartUndoHistory();
				ti.NewText = e.Text;
			}
			UpdateParts();
		}

		/// <summary> Takes over the texts typed into cells and records the changed items in the history. </summary>
		private void CommitNewText()
		{
			TableItems changedItems = new TableItems();
			foreach(TableItem ti in Items)
			{
				if(ti.ShowNewText && ti.PutNeuText())
					changedItems.Add(ti);
			}
			if(changedItems.Count > 0)
				UndoList.AddItemSet(changedItems);
			UpdateParts();
		}

		/// <summary> With enter, the selected cell opens its editor (a combo box for list items) and
		/// the editor gets the focus; else an open editor closes, its text left as the cell's new text,
		/// and the table gets the focus back. </summary>
		public void FocusEnterControl(bool enter)
		{
			if(enter)
			{
				TableItem ti = GetItem(Sel.Y,Sel.X);
				if(ti == null || !ti.Enabled)
					return;

				StartUndoHistory();
				EditItem = ti;
				Control editor = EditTextBox;
				if(ti.Type == ItemType.List)
				{
					EditComboBox.LoadItemListValue(ti.ValList);
					editor = EditComboBox;
				}
				else
				{
					EditTextBox.Text = ti.ToString();
					EditTextBox.SelectionStart = EditTextBox.Text.Length;
				}
				editor.Bounds = ti.Rect;
				editor.Visible = true;
				editor.BringToFront();
				editor.Focus();
			}
			else if(EditItem != null)
			{
				TableItem ti = EditItem;
				EditItem = null;
				ti.NewText = ti.Type == ItemType.List ? EditComboBox.Text : EditTextBox.Text;
				bool editorFocused = EditTextBox.Focused || EditComboBox.Focused;
				EditTextBox.Visible = false;
				EditComboBox.Visible = false;
				if(editorFocused)
					Parts[(int)TablePartPosition.Main].Focus();
			}
		}

		/// <summary> Enter and Tab commit the editor's text and move on, Escape cancels it. </summary>
		private void EditControl_KeyDown(object sender, KeyEventArgs e)
		{
			if(EditItem == null)
				return;

			if(e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
			{
				FocusEnterControl(false);
				MoveSelection(e.KeyCode == Keys.Enter ? Direction.Enter : Direction.Tab,false);
				e.SuppressKeyPress = true;
			}
			else if(e.KeyCode == Keys.Escape)
			{
				TableItem ti = EditItem;
				FocusEnterControl(false);
				ti.CancelNeuText();
				UpdateParts();
				e.SuppressKeyPress = true;
			}
		}

		/// <summary> A choice made in the combo box is committed at once. </summary>
		private void EditComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if(EditItem == null)
				return;

			FocusEnterControl(false);
			CommitNewText();
		}

		/// <summary> Returns to the state before the last change. </summary>
		public void Undo()
		{
			UndoList.Undo();
		}

		/// <summary> Makes the last undone change again. </summary>
		public void Redo()
		{
			UndoList.Redo();
		}

		/// <summary> Records the new widths in the history and raises TableColWidthChanged. </summary>
		protected internal virtual void OnTableColWidthChanged(TableEditEventArgs e)
		{
			UndoList.AddItemSet();
			if(TableColWidthChanged != null)
				TableColWidthChanged(this,e);
		}

		#endregion
	}
}
