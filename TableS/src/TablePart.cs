using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace TableS
{
	/// <summary>
	/// TablePart is part of the TableCtrl
	/// It is responsible for displaying and editing the TableItems 
	/// </summary>
	internal class TablePart : System.Windows.Forms.Control
	{
        /// <summary>
        /// Holds the part's bounds, exposed through Dim.
        /// </summary>
        private Rectangle prDim;
        private bool prIsRowHeader;
        private bool prIsColHeader;
        private TableCtrl TC;
        // prItems contains all TableItems, which should be displayed in this TablePart
        private TableItems prItems;                    
        // TranslateX/Y are the translation values for TablePart (since it could contain
        // negative values)
        private float prTranslateX;
        private float prTranslateY;
        // SplitCols contains a List of Rectangle, which are splitter between Table columns
        private ArrayList SplitCols = new ArrayList();
        private int LastMouseX;
        private int LastMouseY;
        private bool MoveSplitCol;
        private SplitCol MovingSplitCol;
        private System.ComponentModel.Container components;


        /// <summary>
        /// Static, so all TableParts share these values; a drag in one part changes them for every
        /// part.
        /// </summary>
        private static int AddSpaceRight = 20;        // space on the right
        /// <summary>
        /// Holds the right-hand space from before a drag, so MouseUp can restore AddSpaceRight
        /// after a drag to the left has grown it.
        /// </summary>
        private static int AddSpaceRightBuffer = 20;  // used for dragging with the mouse
        private static int AddSpaceBottom = 0;        // space on the bottom

        [System.ComponentModel.DescriptionAttribute(
            "Das Ereignis, das ausgel\x00f6st wird, wenn sich der selektierte Bereich \x00e4ndert.")]

        internal event System.EventHandler SelectionChanged;
        internal delegate void TextEditEventHandler(object sender, TextEditEventArgs e);
        internal event TextEditEventHandler TextEdit;

        
        /// <summary>
        /// Constructor of TablePart
        /// </summary>
        internal TablePart()
        {
            // initializes control components
            this.InitializeComponent();
        }

        #region Accessors and Setters

        internal Rectangle Dim
        {
            get
            {
                return prDim;
            }
        }

        internal bool IsRowHeader
        {
            get
            {
                return prIsRowHeader;
            }
        }

        internal bool IsColHeader
        {
            get
            {
                return prIsColHeader;
            }
        }

        internal void SetHeaderStatus(bool isRowHeader, bool isColHeader)
        {
            prIsRowHeader = isRowHeader;
            prIsColHeader = isColHeader;
        }

        internal TableItems Items
        {
            get
            {
                return prItems;
            }
        }

        internal float TranslateX
        {
            get
            {
                return prTranslateX;
            }
        }

        internal float TranslateY
        {
            get
            {
                return prTranslateY;
            }
        }

        #endregion

        #region Disposing

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }


        #endregion

        #region Initialization TablePart

        private void InitializeComponent()
		{
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TablePart_KeyPress);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TablePart_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TablePart_KeyDown);
            this.DoubleClick += new System.EventHandler(this.TablePart_DoubleClick);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TablePart_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TablePart_MouseDown);

        }

        #endregion

        #region Private methods
        /// <summary>
        /// Every key goes to KeyDown, so arrows, Tab and PageUp/Down are never swallowed by focus
        /// navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }


        /// <summary>
        /// Draws in three passes (backgrounds, text, lines), so lines of one cell are never covered
        /// by a neighbour's background.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
		{
            Graphics g = pe.Graphics;
            // The translation is applied first, so items keep their untranslated coordinates.
            g.TranslateTransform(TranslateX, TranslateY);
            foreach (TableItem it in Items )                             // background
                it.DrawMe(1, g, false);
            foreach (TableItem it in Items)                             // text            
                it.DrawMe(2, g, false);
            foreach (TableItem it in Items)                              // lines
                it.DrawMe(3, g, false);      
		}



        #endregion

        #region Public TablePart methods

        /// <summary>
        /// Repaints only cells whose UpdateFlag is set, merged into one region.
        /// </summary>
        internal void UpdateTable()
        {
            Region upDate = null;
            Rectangle upDateRect;
            // collects all rectangles, which have to be updated
            foreach (TableItem it in Items)
                if (it.UpdateFlag)
                {
                    upDateRect = it.Rect;
                    // The rectangle grows by 1 pixel left and top and by 2 to the right and
                    // bottom, so border lines are repainted too; e.g. (10,10,50,20) becomes
                    // (9,9,53,23).
                    upDateRect.X -= 1;
                    upDateRect.Y -= 1;
                    upDateRect.Width += 3;
                    upDateRect.Height += 3;
                    // collect rect in the variable "upDate"
                    if (upDate == null)
                        upDate = new Region(upDateRect);
                    else
                        upDate.Union(upDateRect);
                }
            if (upDate != null)
            {
                // Items hold untranslated coordinates, so the region is shifted like in OnPaint.
                upDate.Translate(TranslateX, TranslateY);
                this.Invalidate(upDate);      
                upDate.Dispose();
           }
        }

        internal void ActualizeTable()
        {
            Invalidate();
        }

        // This routine obtains the row and col indice of a specified coordinate (cX, cY)
        // return-value = true => indice are valid
        // return-value = false => cX and cY are outside the TablePart (or TableCtrl-Control)
        private bool GetCellOfCoordinate(int cX, int cY, ref int nRow, ref int nCol)
        {
            // Turns the mouse point into item coordinates by undoing the paint translation.
            cX -= (int)TranslateX;
            cY -= (int)TranslateY;
            foreach (TableItem it in Items)
            {
                // A negative product means cX lies strictly between the left and right edges; a
                // point exactly on an edge matches no cell.
                if ((it.Rect.X - cX) * (it.Rect.X + it.Rect.Width - cX) < 0)
                {
                     if ((it.Rect.Y - cY) * (it.Rect.Y + it.Rect.Height - cY) < 0)
                     {
                         nRow = it.NRow;
                         nCol = it.NCol;
                         return true;
                     }
                }
            }
            // nRow and nCol are left as they were when no cell matches.
            return false;
        }

        /// <summary>
        /// Every character goes to KeyPress, including Enter and Tab.
        /// </summary>
        protected override bool IsInputChar(char charCode)
        {
            return true;
        }


        #endregion

        #region Event Handlers

        // TablePart handles keyboard entry
        // KeyDown: handles keys like pg_up, key_up ...
        private void TablePart_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // handles the cursor keys and pg_up/down, home/end
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Up || e.KeyCode == Keys.Down ||
                e.KeyCode == Keys.Home || e.KeyCode == Keys.End ||
                e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
            {
                // gets enum equivalent of pressed key
                Direction direction = Direction.Left;
                // Direction starts as Left, so each key overrides it and the last match wins.
                if (e.KeyCode == Keys.Left) 
                    direction = Direction.Left;
                if (e.KeyCode == Keys.Right)
                    direction = Direction.Right;
                if (e.KeyCode == Keys.Up)
                    direction = Direction.Up;
                if (e.KeyCode == Keys.Down)
                    direction = Direction.Down;
                if (e.Control)
                {
                    if (e.KeyCode == Keys.Home)
                        direction = Direction.CtrlHome;
                    if (e.KeyCode == Keys.End)
                        direction = Direction.CtrlEnd;
                }
                else
                {
                    if (e.KeyCode == Keys.Home)
                        direction = Direction.Home;
                    if (e.KeyCode == Keys.End)
                        direction = Direction.End;
                }
                if (e.KeyCode == Keys.PageUp)
                    direction = Direction.PageUp;
                if (e.KeyCode == Keys.PageDown)
                    direction = Direction.PageDown;

                // Shift extends the selection rather than moving it.
                TC.MoveSelection(direction, e.Shift);       // forwards arrow-keys to method behind

                OnSelectionChanged(new EventArgs());

            }

            // shifts keyboard focus to enter control if it exists
            if (e.KeyCode == Keys.F2)
                TC.FocusEnterControl(true);

            //handles undo-/redo
            if (e.KeyCode == Keys.Z && e.Control)
            {
                // Ctrl+Z undoes; Ctrl+Shift+Z redoes.
                if (!e.Shift)
                    TC.Undo();
                else
                    TC.Redo();
            }
        }
        // KeyPress: text-input in table cells is accepted
        internal void TablePart_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only printable characters start editing; control characters such as Enter (13) and
            // Tab (9) are handled below.
            if (!Char.IsControl(e.KeyChar))     // text is initially accepted
            {
                TextEditEventHandler handler = TextEdit;
                // TextEdit is called without a null check, so a subscriber must be attached before
                // typing.
                handler(this, new TextEditEventArgs(e.KeyChar.ToString()));
                e.Handled = true;
            }

            // Table MoveSelection by pressing enter or tab
            if (e.KeyChar == 13)
            {
                TC.MoveSelection(Direction.Enter, false);
                OnSelectionChanged(new EventArgs());

            }
            if (e.KeyChar == 9)
            {
                TC.MoveSelection(Direction.Tab, false);
                OnSelectionChanged(new EventArgs());

            }

        }

        // MouseDown and - Up: for MouseSelecting a range of TableCells or split up a TableCol
        private void TablePart_MouseDown(object sender, MouseEventArgs e)
        {
            // on left mouse button
            if (e.Button == MouseButtons.Left)
            {
                // finds out if user has clicked on splitter
                foreach (SplitCol splitCol in SplitCols)
                {
                    // The first splitter under the pointer starts a column resize, and no
                    // selection starts.
                    if (splitCol.Rect.Contains(new Point(e.X, e.Y)))
                    {
                        MoveSplitCol = true;
                        MovingSplitCol = splitCol;
                        LastMouseX = e.X;
                        LastMouseY = e.Y;
                        break;
                    }
                }
                // no splitter clicked => command MouseSelecting
                if (!MoveSplitCol)
                {
                    this.Focus();
                    // The current selection is passed in as default, so a click outside every cell
                    // keeps the old anchor.
                    int nCol = TC.Sel.X;
                    int nRow = TC.Sel.Y;
                    GetCellOfCoordinate(e.X, e.Y, ref nRow, ref nCol);
                    TC.Sel.X = nCol;
                    TC.Sel.Y = nRow;
                    // A click makes a single-cell selection; dragging sets the lengths later.
                    TC.Sel.LenX = 0;
                    TC.Sel.LenY = 0;
                    TC.MouseSelecting = true;
                    // Saves the right-hand space before a drag can change it.
                    AddSpaceRightBuffer = AddSpaceRight;
                    OnSelectionChanged(new EventArgs());
                }
            }
        }

        private void TablePart_MouseMove(object sender, MouseEventArgs e)
        {
            // split the Columns
            if (MoveSplitCol)
            {
                // The shift is measured from the last mouse event, so the width grows step by step
                // during the drag.
                int ShiftX = e.X - LastMouseX;    // calculates x-Movement
                int minWidth = int.MaxValue;
                int minSize = 4;
                foreach (TableItem it in TC.Items)
                    if (it.NCol == MovingSplitCol.NCol)
                        if (minWidth > it.Rect.Width)
                            minWidth = it.Rect.Width;
                // Clamps the shift so the narrowest cell in the column keeps at least minSize (4)
                // pixels; e.g. width 10 with shift -9 becomes -6.
                if (minSize > minWidth + ShiftX)        // widths can't get < minSize pixel
                    ShiftX = minSize - minWidth;


                // The column is widened and all columns to its right are moved by the same amount,
                // so no gaps or overlaps appear.
                foreach (TableItem it in TC.Items)        // all the Items in left columns must maintain the same position
                {                                                // the Items of the right have to be moved
                    if (it.NCol == MovingSplitCol.NCol)
                        it.SetWidth(it.Rect.Width + ShiftX);
                    if (it.NCol > MovingSplitCol.NCol)
                        it.MoveRectangle(ShiftX, 0);
                }
                LastMouseX = e.X;
                LastMouseY = e.Y;
                // A drag to the left adds the lost width to the right-hand space, so the control
                // does not shrink under the pointer.
                if (ShiftX < 0)
                    AddSpaceRight -= ShiftX; // the part length is decreased while dragging to left
                                            // (to recover lost space when dragging backward)

                TC.ActualizeTable(false);
            }
            // MouseSelecting
            else
            {
                // MouseSelecting active
                if (TC.MouseSelecting)     // indicator mouse-down has been done
                {
                    int tCol = 0, tRow = 0;
                    // When the pointer is off every cell, the selection stays as it is.
                    if (!GetCellOfCoordinate(e.X, e.Y, ref tRow, ref tCol))     // mouse position not over Cell
                        return;
                    // Updates only when the pointer reaches a new end cell; -1 marks a header row
                    // or column.
                    if (tCol != TC.Sel.X + TC.Sel.LenX && TC.Sel.X != -1 && tCol != -1 ||
                        tRow != TC.Sel.Y + TC.Sel.LenY && TC.Sel.Y != -1 && tRow != -1)
                    {
                        // A drag from the body into a header stops at index 0 rather than
                        // selecting the header.
                        if (tCol == -1 && TC.Sel.X >= 0)
                            tCol = 0;
                        if (tRow == -1 && TC.Sel.Y >= 0)
                            tRow = 0;

                        TC.Sel.LenX = tCol - TC.Sel.X;      // prepare MoveSelection to selected cells
                        TC.Sel.LenY = tRow - TC.Sel.Y;

                        // A selection anchored in a header keeps zero length on that axis.
                        if (TC.Sel.X == -1)
                            TC.Sel.LenX = 0;
                        if (TC.Sel.Y == -1)
                            TC.Sel.LenY = 0;

                        OnSelectionChanged(new EventArgs());
                    }
                }
                //MouseMove without Selecting
                else
                {
                    // check whether mouse position is over any Splitter
                    bool isInSplit = false;
                    foreach (SplitCol splitCol in SplitCols)
                    {
                        if (splitCol.Rect.Contains(new Point(e.X, e.Y)))
                        {
                            isInSplit = true;
                            break;
                        }
                    }
                    if (isInSplit)
                    {
                        // Shows the split cursor over a splitter, and the default cursor
                        // elsewhere.
                        Cursor = Cursors.VSplit;
                        return;
                    }
                    else
                    {
                        if (Cursor != Cursors.Default)
                        {
                            Cursor = Cursors.Default;
                        }
                    }
                }
            }
        }

        private void TablePart_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (MoveSplitCol)       // if splitter is moved
            {
                TableItems changedItems = new TableItems();
                // Falls back to 40 if no column-header cell (row -1) exists for the dragged
                // column.
                int newWidth = 40;                // new width of column, which is increased

                // find out the new width of new column (width of column -1 -> obtain new width of col MovingSplitCol.NCol 
                foreach (TableItem it in TC.Items)
                    if (it.NRow == -1 && it.NCol == MovingSplitCol.NCol )
                        newWidth = it.Rect.Width;

                // handles multiple selects of columns
                foreach (TableItem it in TC.Items)
                {
                    // All other selected header columns get the dragged column's new width, and
                    // the columns to their right shift by the difference.
                    if (it.NCol >= 0 && it.NRow == -1 && it.Selected)
                    {
                        int currentCol = it.NCol;
                        int currentWidth = it.Rect.Width;
                        // The offset is taken before SetWidth, from this column's old width.
                        int offsetX = newWidth - currentWidth;
                        foreach (TableItem it2 in TC.Items)             // adjacent width
                        {
                            if (it2.NCol == currentCol)
                            {
                                it2.SetWidth(newWidth);
                                changedItems.Add(it2);
                            }
                            if (it2.NCol > currentCol)           // positional offset
                                it2.MoveRectangle(offsetX, 0);
                        }
                    }
                }

                // to get the changed items the width of the column, where the item has been selected, must be done
                bool isIncluded = false;
                foreach (TableItem it in changedItems)
                    if (it.NCol == MovingSplitCol.NCol)
                        isIncluded = true;
                // The dragged column itself is added when it was not among the selected columns,
                // so the event always reports it.
                if (!isIncluded)
                    foreach (TableItem it in TC.Items)
                        if (it.NCol == MovingSplitCol.NCol)
                            changedItems.Add(it);


                MoveSplitCol = false;                               // splitting done

                // Restores the right-hand space saved at the start of the drag.
                AddSpaceRight = AddSpaceRightBuffer;                // recover lost spaces by dragging to left



                TC.ActualizeTable(true);

                // Raised after the repaint, with every cell whose width changed.
                TC.OnTableColWidthChanged(new TableEditEventArgs(TC, changedItems));        // event to TableChange



            }
            // Cleared on every release, so a later move without the button down does not extend
            // the selection.
            TC.MouseSelecting = false;
        }
        #endregion

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }


        internal void SetTableCtrl(TableCtrl tc)
        {
            TC = tc;
        }

        internal void SetItems(TableItems items)
        {
            prItems = items;
        }

        // sets Dim to the bounds of the items; the parts right of the row headers get AddSpaceRight,
        // the parts below the column headers AddSpaceBottom and 2 pixels for the lower lines
        internal void SetDim()
        {
            Rectangle dim = Rectangle.Empty;
            foreach (TableItem it in Items)
                dim = dim.IsEmpty ? it.Rect : Rectangle.Union(dim, it.Rect);
            if (!IsRowHeader)
                dim.Width += AddSpaceRight;
            if (!IsColHeader)
                dim.Height += AddSpaceBottom + 2;
            prDim = dim;
        }

        internal void SetTranslateValues(float TranslateX, float TranslateY)
        {
            prTranslateX = TranslateX;
            prTranslateY = TranslateY;
        }

        // this function builds a list (SplitCols) with Rresctangle, which are positions of Col-Splitter
        internal void SetSplitter()
        {
            SplitCols.Clear();
            if (IsColHeader && !IsRowHeader && TC.ColumnsHaveSplitter)
                foreach (TableItem it in Items)
                    if (it.Header == true)
                    {
                        Point p = new Point(it.Rect.Right, it.Rect.Top);
                        // Splitters are stored in control coordinates, the ones MouseDown and
                        // MouseMove use, so the translation is added.
                        p.Offset((int)TranslateX, (int)TranslateY);
                        this.SplitCols.Add(new SplitCol(p, it.Rect.Height, it.NCol));
                    }
        }

        private void TablePart_DoubleClick(object sender, System.EventArgs e)
        {
            TC.FocusEnterControl(true);
        }

    }
}
