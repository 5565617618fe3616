using System;
using System.Drawing;

namespace TableS
{
	/// <summary>
	/// Ein Element einer TableCtrl. Es kann ein Text, eine ganze Zahl oder eine Gleitkommazahl sein.
	/// Diese Klasse implementiert auch das Editieren der Elemente und deren Anzeige. Jedes Element hat
	/// ein Rechteck an den Koordinaten, an denen es angezeigt wird.
	/// </summary>
	public class TableItem
	{
		/// <summary>
		/// Changing the family name affects every font built from it afterwards, in the field
		/// initializer and whenever FontSize is set, but not fonts already created.
		/// </summary>
		private static string FontFamilyName = "Arial";

		/// <summary>
		/// ToString and SetDouble read CultureForNumbers through this reference, so a Double item
		/// needs a non-null TC before it is shown or edited.
		/// </summary>
		private TableCtrl TC;	// the ItemControl that contains this item. Null, if the item is stand alone

		// values that are not set at the TableItem constructor

		private ItemType prType = ItemType.String;
		private string prText = "";
		private double prValD = 0.0;
		private int prValI = 0;
		
		/// <summary>
		/// While true, ToString returns NewText instead of the stored value, so the cell shows the
		/// text being typed.
		/// </summary>
		internal bool ShowNewText = false;
		private string prNewText = "";

		/// <summary>
		/// Kept in step with NofDecPlaces by SetArgs; with 3 decimal places the format becomes
		/// "0.000".
		/// </summary>
		private string prDoubleFormat = "0.00";
		private int NofDecPlaces = 2;
		private bool prEnabled = true;
		private bool prHeader = false;
		private ItemListValue prValList;
		
		private Brush prBackground = TableCtrl.CellBackgroundNormal;
		private Brush prTextBrush = TableCtrl.CellTextBrush;
		private Font TextFont = new Font(FontFamilyName,10);
		private StringFormat prAlignFormat = new StringFormat();

		private byte prVisBtnInsertA = 0;		// visualized shorter arrow on left as default insert button
		private byte prVisBtnInsertB = 0;		// visualized longer arrow opposite in the direction of prVisBtnInsertA
		private byte prVisBtnDelete = 0;		// visualized minus sign
		
		/// <summary>
		/// Starts true so every new item is drawn on the first pass; DrawMe clears it only after
		/// level 3.
		/// </summary>
		private bool prUpdateFlag  = true;
		
		private Rectangle prRect;	// rectangle of the item in TC
		private int prNRow = 0;		// row of the item's position in TC
		private int prNCol = 0;		// column of the item's position in TC


		/// <summary>
		/// Copied by Clone but otherwise unused inside the item itself.
		/// </summary>
		public int nPart = 0;	// to be used when building tables with more than one part
								// e.g the legs in the representation of a chair


		/// <summary> gets the type of the item. This can be string, int, or double.</summary>
		public ItemType Type
		{
			get
			{
				return prType;
			}
		}

		/// <summary> gets or sets the text of the item.</summary>
		public string Text
		{
			get
			{
				return prText;
			}
			set
			{
				prText = value;
				// Any change of a value marks the item for redrawing on the next update-only pass.
				prUpdateFlag = true;
			}
		}

		/// <summary> gets or sets the value of the item.
		/// </summary>
		public double ValD
		{
			get
			{
				return prValD;
			}
			set
			{
				prValD = value;
				prUpdateFlag = true;
			}
		}

		/// <summary> gets or sets the integer value of the item.
		/// </summary>
		public int ValI
		{
			get
			{
				return prValI;
			}
			set
			{
				prValI = value;
				prUpdateFlag = true;
			}
		}


		/// <summary> gets or sets the list value of the item.</summary>
		public ItemListValue ValList
		{
			get
			{
				return prValList;
			}
			set
			{
				prValList=value;
				prUpdateFlag = true;
			}
		}

		/// <summary> gets or sets the text which is shown at the position of the item during editing.</summary>
		public string NewText
		{
			get
			{
				return prNewText;
			}
			set
			{
				// On a disabled item the assignment is ignored entirely, so no edit text is ever
				// shown for it.
				if(Enabled)
				{
					prNewText = value;
					ShowNewText = true;
					prUpdateFlag=true;
				}
			}
		}

		/// <summary>
		/// Gets the format that is applied when double values are converted to strings with ToString
		/// </summary>
		public string DoubleFormat
		{
			get
			{
				return prDoubleFormat;
			}
		}

		/// <summary> gets or sets whether the item is enabled. </summary>
		public bool Enabled
		{
			get
			{
				return prEnabled;
			}
			set
			{
				prEnabled = value;
			}
		}
		
		/// <summary> gets or sets whether the item is the header of a table column or row.</summary>
		public bool Header
		{
			get
			{
				return prHeader;
			}
			set
			{
				prHeader = value;
			}
		}

		/// <summary> gets or sets the background brush. </summary>
		public Brush Background
		{
			get
			{
				return prBackground;
			}
			set
			{
				prBackground = value;
			}
		}

		/// <summary> gets or sets the text brush. </summary>
		public Brush TextBrush
		{
			get
			{
				return prTextBrush;
			}
			set
			{
				prTextBrush = value;
			}
		}

		/// <summary> gets or sets the size of the text font. Setting the size consists of new 
		/// creation of the font giving the name and new size.</summary>
		public float FontSize
		{
			get
			{
				return TextFont.Size;
			}
			set
			{
				// The family is always reset to FontFamilyName here, so a font with another family
				// is not kept across a size change.
				TextFont = new Font(FontFamilyName, value);
			}
		}

		/// <summary> gets or sets the StringFormat for alignment of the text with the item rectangle.</summary>
		public StringFormat AlignFormat
		{
			get
			{
				return prAlignFormat;
			}
			set
			{
				prAlignFormat = value;
			}
		}

		/// <summary> gets the position of the shorter arrow, if it is visualized. The arrow must be
		/// symmetrically placed c.f. the figure inTableCtrl.bmp at the program start.
		/// 0 = not visualized ; 1 = top ; 2 = right ; 3 = bottom ; 4 = left 
		/// The TableCtrl uses this to visualize the button that inserts items with the spatial position of
		/// the arrow.
		/// </summary>
		internal byte VisBtnInsertA
		{
			get
			{
				return prVisBtnInsertA;
			}
		}

		/// <summary> gets the position of the longer arrow, if it is visualized. The arrow must be
		/// symmetrically placed c.f. the figure inTableCtrl.bmp at the program start.
		/// 0 = not visualized ; 1 = top ; 2 = right ; 3 = bottom ; 4 = left 
		/// The TableCtrl uses this to visualize the button that inserts items with the spatial position of
		/// the arrow.
		/// </summary>
		internal byte VisBtnInsertB
		{
			get
			{
				return prVisBtnInsertB;
			}
		}

		/// <summary> gets the position of the minus sign, if it is visualized. It is placed symmetrically.
		/// 0 = not visualized ; 1 = top ; 2 = right ; 3 = bottom ; 4 = left 
		/// The TableCtrl uses this to visualize the button that deletes items with the spatial position of
		/// the minus sign.
		/// </summary>
		internal byte VisBtnDelete
		{
			get
			{
				return prVisBtnDelete;
			}
		}

		/// <summary>
		/// Read by the table to decide which items need drawing when only updates are painted.
		/// </summary>
		internal bool UpdateFlag
		{
			get
			{
				return prUpdateFlag;
			}
		}

		/// <summary> gets or sets the Rectangle at the position of the item in TC. This Rectangle is set by
		/// the ItemControl automatically, so it does not make sense to edit it with the Rect property.
		/// Instead, when a size max must be set, use SetWidth and SetHeight.
		/// To fulfill the demand that the rectangles must have the form of a matrix, use 
		/// MoveRectangle(int shiftX, int shiftY).
		/// </summary>
		public Rectangle Rect
		{
			get
			{
				return prRect;
			}
			set
			{
				prRect = value;
			}
		}

		/// <summary> sets the width of the rectangle </summary>
		public void SetWidth(int width)
		{
			// Only the size changes; the corner stays put, so neighbouring cells have to be moved
			// with MoveRectangle to keep the grid aligned.
			prRect.Width = width;
		}

		/// <summary> sets the height of the rectangle </summary>
		public void SetHeight(int height)
		{
			prRect.Height = height;
		}

		/// <summary> takes the position of Rect and moves it by shifting the corner. </summary>
		public void MoveRectangle(int shiftX, int shiftY)
		{
			prRect.X +=shiftX;
			prRect.Y +=shiftY;
		}
		
		/// <summary> gets the row number of the item in the table. </summary>
		public int NRow
		{
			get
			{
				return prNRow;
			}
		}

		/// <summary> sets the row number of the item in the table. </summary>
		internal void SetNRow(int nRow)
		{
			prNRow = nRow;
		}

		/// <summary> gets the column number of the item in the table. </summary>
		public int NCol
		{
			get
			{
				return prNCol;
			}
		}

		/// <summary> sets the column number of the item in the table. </summary>
		internal void SetNCol(int nCol)
		{
			prNCol = nCol;
		}
		
		/// <summary> gets whether the item is selected.</summary>
		public bool Selected
		{
			get
			{
				return prSelected;
			}
		}
		private bool prSelected = false;
		
		/// <summary> gets whether the item is selected and majored of its group (see e.g. TableSelect.jpeg) 
		/// </summary>
		public bool SelectedBlue
		{
			get
			{
				return prSelectedBlue;
			}
		}
		private bool prSelectedBlue = false;
		
		/// <summary> gets whether the item is selected and flashing focus (see TableSelect.jpeg) </summary>
		public bool SelectedFrame
		{
			get
			{
				return prSelectedFrame;
			}
		}
		private bool prSelectedFrame = false;

		/// <summary>
		/// The flag is raised only when one of the three states actually differs, so repeatedly
		/// applying the same selection causes no redraw.
		/// </summary>
		internal void SetSelectionStatus(bool selected, bool selectedBlue, bool selectedFrame)
		{
			// if any selection information changes, set prUpdateFlag=true to update the item
			if(prSelected !=  selected || prSelectedBlue !=  selectedBlue || prSelectedFrame !=  selectedFrame) 
			{	// change of values
				prUpdateFlag = true;
				prSelected = selected;
				prSelectedBlue = selectedBlue;
				prSelectedFrame = selectedFrame;
			}
		}
		

		//--------------------------------------------------------------

		/// <summary> The constructor need a reference of an ItemControl when created within the TableCtrl.</summary>
		/// <param name="tc">Reference of an TableCtrl .</param>
		internal TableItem(TableCtrl tc)
		{
			TC = tc;
		}
		
		/// <summary> The constructor need a reference of an ItemControl when created within the TableCtrl.</summary>
		/// <param name="tc">Reference of an TableCtrl .</param>
		/// <param name="text">Text of the item.</param>
		internal TableItem(TableCtrl tc, string text)
		{
			TC = tc;
			Text = text;
			prType = ItemType.String;
			// Text cells are centred, number cells right-aligned and list cells left-aligned; the
			// one-argument constructor keeps the default StringFormat.
			prAlignFormat.Alignment = StringAlignment.Center;
			prAlignFormat.LineAlignment = StringAlignment.Center;
		}

		/// <summary> The constructor need a reference of an TableCtrl when created within the TableCtrl.</summary>
		/// <param name="tc">Reference of an ItemControl .</param>
		/// <param name="valD">Value of the item.</param>
		internal TableItem(TableCtrl tc, double valD)
		{
			TC = tc;
			ValD = valD;
			prType = ItemType.Double;
			prAlignFormat.Alignment = StringAlignment.Far;
			prAlignFormat.LineAlignment = StringAlignment.Center;
		}

		/// <summary> The constructor need a reference of an TableCtrl when created within the TableCtrl.</summary>
		/// <param name="tc">Reference of an TableCtrl .</param>
		/// <param name="valI">Value of the item.</param>
		internal TableItem(TableCtrl tc, int valI)
		{
			TC = tc;
			ValI = valI;
			prType = ItemType.Int;
			prAlignFormat.Alignment = StringAlignment.Far;
			prAlignFormat.LineAlignment = StringAlignment.Center;
		}

		/// <summary> The constructor need a reference of an TableCtrl when created within the TableCtrl.</summary>
		/// <param name="tc">Reference of an TableCtrl .</param>
		/// <param name="valList">ValList of the item.</param>
		internal TableItem(TableCtrl tc, ItemListValue valList)
		{
			TC = tc;
			ValList = valList;
			prType = ItemType.List;
			prAlignFormat.Alignment = StringAlignment.Near;
			prAlignFormat.LineAlignment = StringAlignment.Center;
		}

		/// <summary> Sets several items of the item. </summary>
		/// <param name="header">whether it is header item</param>
		/// <param name="enabled">whether the item is enabled</param>
		/// <param name="rect">the rectangle belonging to the item</param>
		/// <param name="nCol">the column number of item</param>
		/// <param name="nRow">the row number of item</param>
		/// <param name="fontSize">the font size of the text</param>
		/// <param name="nofDecPlaces">The number of decimal places to be shown when converting the item to a string</param>
		public void SetArgs(bool header, bool enabled, Rectangle rect, int nRow, int nCol, float fontSize, int nofDecPlaces)
		{
			// Only a header gets a new background; a non-header keeps its current brush rather
			// than being reset to the normal one.
			if(header)
				prBackground = TableCtrl.CellBackgroundHeader;

			prHeader = header;
			prEnabled = enabled;
			prRect = rect;
			prNRow = nRow;
			prNCol = nCol;
			FontSize = fontSize;
			NofDecPlaces = nofDecPlaces;
			// With nofDecPlaces 0 this gives "0.", which prints a whole number such as 3 as "3".
			prDoubleFormat = "0." + new String('0',nofDecPlaces);
		}

		/// <summary> Sets the visualized insert and delete buttons. </summary>
		/// <param name="visBtnInsertA">0 = no button ; 1 = top ; 2 = right ; 3 = bottom ; 4 = left
		/// The short arrow of the button is oriented in this direction.</param>
		/// <param name="visBtnInsertB">0 = no button ; 1 = top ; 2 = right ; 3 = bottom ; 4 = left
		/// The long arrow of the button is oriented in this direction.</param>
		/// <param name="visBtnDelete">The direction where the minus sign button appears
		/// 0 = no button ; 1 = top ; 2 = right ; 3 = bottom ; 4 = left</param>
		public void SetVisButtons(byte visBtnInsertA, byte visBtnInsertB, byte visBtnDelete)
		{
			prVisBtnInsertA = visBtnInsertA;
			prVisBtnInsertB = visBtnInsertB;
			prVisBtnDelete = visBtnDelete;
		}
		
		/// <summary> returns the text of the item (which can be different from ItemValue, if we deal with values). </summary>
		public override string ToString()
		{
			// The edit text takes priority over the stored value of every type.
			if(ShowNewText)
				return NewText;
			
			// An item of any unknown type shows as an empty string.
			if(Type == ItemType.String)
				return Text;
			else if(Type == ItemType.Double)
				return ValD.ToString(DoubleFormat,TC.CultureForNumbers);
			else if(Type == ItemType.Int)
				return ValI.ToString();
			else if(Type == ItemType.List)
				return ValList.ToString();
			else
				return "";			
		}

		/// <summary> This method tries to convert val from string to int at set the ItemValue.
		/// If this fails, the error is simply ignored.</summary>
		private void SetInt(string val)
		{
			try
			{
				// Convert.ToInt32 uses the current culture, unlike SetDouble, which uses the table
				// culture; on failure ValI keeps its old value.
				ValI = Convert.ToInt32(val);
			}
			catch
			{
				// nothing
			}
		}

		/// <summary> This method tries to convert val from string to double at set the ItemValue.
		/// If this fails, the error is simply ignored.</summary>
		private void SetDouble(string val)
		{
			try
			{
				// A failed parse leaves ValD unchanged, so an invalid entry quietly keeps the
				// previous number.
				ValD = Convert.ToDouble(val,TC.CultureForNumbers);
			}
			catch
			{
				// nothing
			}
		}

		/// <summary>
		/// This method sets prValList to an ItemListValue corresponding to string val.
		/// It works only of the item ist of type ItemType.List.
		/// </summary>
		/// <param name="val">a string corresponding to one of the possible member of the enumeration 
		/// prValList.ItemList.</param>
		/// <returns>True, if possible, else false.</returns>
		private bool SetList(string val)
		{
			return prValList.SetSelectedIndex(val);
		}
		
		/// <summary> Takes over the edited text as the new value of the item. </summary>
		internal bool PutNeuText()
		{
			// The edit text is left showing on a disabled item, because ShowNewText is not cleared
			// on this path.
			if(!Enabled)
				return false;	// no changes are made

			bool b = true;

			if(Type == ItemType.String)
				Text = NewText;
			else if (Type == ItemType.Double)
				SetDouble(NewText); // it is not guaranteed to convert to the double value
			else if(Type == ItemType.Int)
				SetInt(NewText);	// itis not guaranteed to convert to the integer value
			else if(Type == ItemType.List)
				b = SetList(NewText);

			// Editing mode ends even when the list lookup failed, so the old selection is shown
			// again.
			ShowNewText = false;
			prUpdateFlag = true;
			return b;
		}

		internal void CancelNeuText()
		{
			ShowNewText = false;
			prUpdateFlag = true;
		}
		
		//___________________________________________________________
		internal void DrawMe(int level,Graphics g, bool updateOnly)
		{
			// In update-only mode, items that have not changed are skipped at every level.
			if(updateOnly && !prUpdateFlag)
				return;

			// Levels are drawn in separate passes: 1 fills and writes every cell, 2 adds header
			// borders, and 3 adds the focus frame on top so it is not painted over by neighbouring
			// cells.
			if(level == 1)
			{
				DrawItemText(g,ToString(),Rect);
			}
			else if(level == 2)
			{
				if(prNCol == -1)	// the cell on the matrix to the corner (left,top)
					g.DrawLine(Pens.White,prRect.X+1,prRect.Y+1,prRect.X+prRect.Width-1,prRect.Y+1);
				if(NRow == -1)	// the cell on the matrix to the corner (left,top)
					g.DrawLine(Pens.White,prRect.X+1,prRect.Y+1,prRect.X+1,prRect.Y+prRect.Height-1);
			
				if(Header)	// draw 3D-Effect
				{
					g.DrawRectangle(Pens.Gray,prRect);
				}
				if(Header && SelectedBlue)
				{
					g.DrawRectangle(Pens.Black,prRect);
					g.DrawRectangle(Pens.Gray,prRect.X+1,prRect.Y+1,prRect.Width-2,prRect.Height-2);
				}
			}
			else if(level == 3)
			{
				if(SelectedFrame)
				{	// make a thick black rectangle to indicate a focus on the cell
					Pen p = new Pen(Color.Black,3f);
					g.DrawRectangle(p,prRect);
					p.Dispose();
				}

				// This is cleared only at level 3, so levels 1 and 2 of an update pass still see
				// the flag set.
				prUpdateFlag = false;	// no additional update is required; all the levels have been visualized
			}
		}

		/// <summary> This draws text similar to g.DrawString but always adjusts the text to the
		/// width of the rectangle by changing the font size. The alignment format works within the
		/// rectangle rect and gives the text a space of some pixels to the boundary of the rectangle.
		/// Most of the tested fonts works well, but e.g. Times always exceed the border of the rectangle.
		/// The problem was measuring the length of a string. In some cases, g.MeasureString(textBox.Text,font).Width
		///	and the actual size on the screen are not the same. By adding a factor of 5% to the measured size, most
		/// fonts works, with the warning, that the last letter of the text does not fit in the rectangle.</summary>
		/// <param name="g">graphics of the form</param>
		/// <param name="text">the text to be written</param>
		/// <param name="rect">the rectangle, in which the text should be written</param>
		private void DrawItemText(Graphics g, string text, Rectangle rect)
		{
			Font fN = TextFont;
			float f;

			
			// if it was necesssary to write the text in several lines, the length ha to be measured of an
			// exemplary string. Here, we measure the length of text and try to fit it into the rectangle.

			if(g.MeasureString(text,fN).Width * 1.05 > rect.Width)
			{	// compute the reduction factor of the font size
				// Example: text 200 px wide in a 105 px cell gives f = 105 / 210 = 0.5, so the
				// font is drawn at half size.
				f = rect.Width / (g.MeasureString(text,fN).Width * 1.05f);
				// Below half size the text would be hard to read, so it is replaced by an ellipsis
				// instead.
				if(f < 0.5)
				{	// if the reduction factor is too small, 
					// we have to cut the string, because only one line is written
					text = "...";
					f = rect.Width / (g.MeasureString(text,fN).Width * 1.05f);
					// If the ellipsis already fits, it is kept at full size rather than being
					// enlarged.
					if(f > 1)
						f = 1;	// in the case that text has a lenth zero
					fN = new Font(fN.FontFamily,fN.Size * f);
				}
				else
				{	// the text fits into the rectangle when we reduce the font size by the factor of f
					fN = new Font(fN.FontFamily,fN.Size * f);
				}
			}


			if(!SelectedBlue)
			{
				g.FillRectangle(prBackground,rect);
				g.DrawRectangle(Pens.LightGray,rect);
				g.DrawString(text,fN,prTextBrush,rect,prAlignFormat);
			}
			else
			{
				if(!Header)
				{
					g.FillRectangle(Brushes.LightSkyBlue,rect);
					g.DrawRectangle(Pens.LightGray,rect);
					g.DrawString(text,fN,prTextBrush,rect,prAlignFormat);
				}
				else
				{	// Header drawing has to take the task of making 3D boxes
					g.FillRectangle(prBackground,rect);
					g.DrawRectangle(Pens.LightGray,rect);
					// Moving the text 1 px right and down makes a selected header look pressed in.
					Rectangle r = new Rectangle(rect.X+1,rect.Y+1,rect.Width,rect.Height);
					g.DrawString(text,fN,prTextBrush,r,prAlignFormat); // right lower a bit
				}
			}
			if(fN != TextFont)
				fN.Dispose();
		}

		/// <summary> Clone one item of the item control. The parameter TC Stands allways for
		/// the reference to the creating TableCtrl, the other parameters remain the same. </summary>
		public TableItem Clone()
		{
			// The clone shares TC and the reference-type members, such as the brushes, font,
			// StringFormat and the list inside prValList, with this item; only value-type fields
			// are independent.
			TableItem newItem = new TableItem(TC);
			
			newItem.prType = prType;
			
			// These go through the property setters, which also raise prUpdateFlag; it is set
			// explicitly below anyway.
			newItem.Text = Text;
			newItem.ShowNewText = ShowNewText;
			newItem.prNewText = prNewText;
			newItem.ValD = ValD;
			newItem.ValI = ValI;
			newItem.prValList = prValList;
			newItem.prDoubleFormat = prDoubleFormat;
			newItem.NofDecPlaces = NofDecPlaces;
			
			newItem.prEnabled = prEnabled;
			newItem.prHeader = prHeader;
			newItem.prBackground = prBackground;
			newItem.prTextBrush = prTextBrush;
			newItem.TextFont = TextFont;
			newItem.prAlignFormat = prAlignFormat;
			
			newItem.prVisBtnInsertA = prVisBtnInsertA;
			newItem.prVisBtnInsertB = prVisBtnInsertB;
			newItem.prVisBtnDelete = prVisBtnDelete;
			
			newItem.prUpdateFlag = true;		
			
			newItem.prRect = prRect;
			newItem.prNRow = prNRow;
			newItem.prNCol = prNCol;
			
			newItem.nPart = nPart;
			
			newItem.prSelected = prSelected;
			newItem.prSelectedBlue = prSelectedBlue;
			newItem.prSelectedFrame = prSelectedFrame;

			return newItem;
		}
	}
}
