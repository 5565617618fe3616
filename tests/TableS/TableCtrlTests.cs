/*
 * Tests TableCtrl in a shown form with six rows and four columns of int, double, string and list
 * cells. It covers display and painting, mouse and key selection, typing and editor commits,
 * column resizing, and undo and redo. The helpers under User input find the child control at a
 * point and call its protected event methods by reflection. Each test then reads the resulting
 * selection and item values through Sel and GetItem.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TableS;
using Xunit;

namespace TableSTests
{
	/// <summary>
	/// Drives a TableCtrl in a shown form as a user does: mouse and key events go to the control
	/// under the pointer (a TablePart or an editor) through its protected On* methods.
	/// </summary>
	public class TableCtrlTests : IDisposable
	{
		private readonly Form form = new Form();
		private readonly TableCtrl table = new TableCtrl();
		private readonly ItemList greek = new ItemList("Greek", new[] { "alpha", "beta", "gamma", "delta" });

		public TableCtrlTests()
		{
			// A fixed culture makes doubles show and parse with a dot, as in "2.50" and "2.5"
			// below.
			table.CultureForNumbers = CultureInfo.InvariantCulture;
			table.CreateTable(new[] { "1", "2", "3", "4", "5", "6" }, new[] { "Int", "Double", "String", "List" });
			for (int nRow = 0; nRow < 6; nRow++)
			{
				table.SetItem(nRow, 0, (nRow + 1) * 10);
				table.SetItem(nRow, 1, (nRow + 1) * 1.25);
				table.SetItem(nRow, 2, "Text " + (nRow + 1));
				// Row r gets 10·(r+1), 1.25·(r+1), "Text r+1" and list index r % 4, so row 1 holds
				// 20, 2.50, "Text 2" and beta.
				table.SetItem(nRow, 3, new ItemListValue(greek, nRow % 4));
			}
			form.ClientSize = new Size(500, 110);	// shows the headers and four rows
			form.Controls.Add(table);
			form.Show();
			// Lets the form lay out its parts before any item rectangle is read.
			Application.DoEvents();
			// Selects cell (0, 0), so every test starts with Sel at 0, 0, 0, 0.
			Click(0, 0);
		}

		public void Dispose()
		{
			form.Close();
			form.Dispose();
			Application.DoEvents();
		}

		#region User input

		private static void Raise(Control c, string method, object args)
		{
			// The method is looked up on Control with exactly the runtime type of args, such as
			// OnMouseDown(MouseEventArgs), and the call still reaches the part's override.
			// DoEvents afterwards lets any work the handler posted run before the test reads the
			// result.
			MethodInfo m = typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic,
				null, new[] { args.GetType() }, null);
			m.Invoke(c, new[] { args });
			Application.DoEvents();
		}

		private Point Center(int nRow, int nCol)
		{
			Rectangle r = table.GetItem(nRow, nCol).Rect;
			return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
		}

		private static MouseEventArgs At(Control part, Point p, int clicks = 1)
		{
			// Item rectangles are in table coordinates, so the part's Left and Top are subtracted
			// to give the point in the part's own coordinates.
			return new MouseEventArgs(MouseButtons.Left, clicks, p.X - part.Left, p.Y - part.Top, 0);
		}

		/// <summary> presses the button at from, moves through path and releases it at the last point. </summary>
		private void Drag(Point from, params Point[] path)
		{
			// Every event goes to the part under the start point, even when the path leaves it, as
			// while the mouse is captured.
			Control part = table.GetChildAtPoint(from);
			Raise(part, "OnMouseDown", At(part, from));
			foreach (Point p in path)
				Raise(part, "OnMouseMove", At(part, p));
			// With no path, the button is released where it was pressed, which makes a click.
			Raise(part, "OnMouseUp", At(part, path.Length > 0 ? path[path.Length - 1] : from));
		}

		private void Click(int nRow, int nCol)
		{
			Drag(Center(nRow, nCol));
		}

		private void DoubleClick(int nRow, int nCol)
		{
			// The button goes down and up before OnDoubleClick, the order in which Windows
			// delivers them.
			Click(nRow, nCol);
			Raise(table.GetChildAtPoint(Center(nRow, nCol)), "OnDoubleClick", EventArgs.Empty);
		}

		/// <summary> a key goes to the focused part (or editor): KeyDown, then KeyPress for Enter and Tab. </summary>
		private void Key(Keys keyData, Control target = null)
		{
			// The part under cell (0, 0) is the cells part, which receives keys while no editor is
			// open.
			target = target ?? table.GetChildAtPoint(Center(0, 0));
			KeyEventArgs e = new KeyEventArgs(keyData);
			Raise(target, "OnKeyDown", e);
			Keys code = keyData & Keys.KeyCode;
			// KeyPress follows only for Enter and Tab, and only if the KeyDown handler did not set
			// SuppressKeyPress.
			if (!e.SuppressKeyPress && (code == Keys.Enter || code == Keys.Tab))
				Raise(target, "OnKeyPress", new KeyPressEventArgs(code == Keys.Enter ? '\r' : '\t'));
		}

		private void Type(string text)
		{
			foreach (char c in text)
				Raise(table.GetChildAtPoint(Center(0, 0)), "OnKeyPress", new KeyPressEventArgs(c));
		}

		private Control Editor()
		{
			// The open editor is the one visible TextBox or ComboBox among the table's children,
			// or null when none is shown.
			return table.Controls.Cast<Control>().SingleOrDefault(c => c.Visible && (c is TextBox || c is ComboBox));
		}

		private void AssertSel(int x, int y, int lenX, int lenY)
		{
			// Sel.X is the column and Sel.Y the row, and LenX and LenY are signed spans from that
			// cell. An X or Y of -1 marks a whole row or column picked by its header.
			Assert.Equal(new[] { x, y, lenX, lenY }, new[] { table.Sel.X, table.Sel.Y, table.Sel.LenX, table.Sel.LenY });
		}

		#endregion

		[Fact]
		public void Shows_headers_and_cells_of_each_type()
		{
			// Row and column -1 are the headers. Column -1 of row -1 is the empty corner, and
			// column -1 of row 1 shows its row header "2".
			Assert.Equal(new[] { "", "Int", "Double", "String", "List" },
				Enumerable.Range(-1, 5).Select(nCol => table.GetItem(-1, nCol).ToString()));
			Assert.Equal(new[] { "2", "20", "2.50", "Text 2", "beta" },
				Enumerable.Range(-1, 5).Select(nCol => table.GetItem(1, nCol).ToString()));

			// each part paints its items where the control shows them
			Control cells = table.GetChildAtPoint(Center(1, 1));
			// The headers and the cells are drawn by different child controls.
			Control headers = table.GetChildAtPoint(Center(-1, 1));
			Assert.NotSame(cells, headers);
			using (Bitmap bmp = new Bitmap(table.Width, table.Height))
			{
				foreach (Control part in new[] { cells, headers })
					part.DrawToBitmap(bmp, part.Bounds);
				Point h = Center(-1, 1);
				// 30 pixels left of a header's centre lies header background, painted in the
				// system control colour.
				Assert.Equal(SystemColors.Control.ToArgb(), bmp.GetPixel(h.X - 30, h.Y).ToArgb());
				Rectangle r = table.GetItem(1, 1).Rect;
				// Three pixels inside a cell's corner lies cell background, which is white.
				Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(r.X + 3, r.Y + 3).ToArgb());
				Assert.Contains(Enumerable.Range(r.X, r.Width).Select(x => bmp.GetPixel(x, r.Y + r.Height / 2)),
					c => c.GetBrightness() < 0.3);	// the text
			}
		}

		[Fact]
		public void Mouse_selects_cells_ranges_rows_and_columns()
		{
			Click(2, 1);
			// A click selects one cell: X 1 is column 1 and Y 2 is row 2, and that cell gets the
			// frame.
			AssertSel(1, 2, 0, 0);
			Assert.True(table.GetItem(2, 1).SelectedFrame);

			Drag(Center(1, 2), Center(2, 2), Center(3, 0));
			// The anchor stays at the pressed cell (column 2, row 1). Moving to column 0, row 3
			// gives spans -2 and 2, and the cells in that range are marked blue.
			AssertSel(2, 1, -2, 2);
			Assert.True(table.GetItem(3, 0).SelectedBlue);
			Assert.False(table.GetItem(0, 0).Selected);

			Click(-1, 3);	// column header
			// A column header sets Y to -1 and selects every row of that column only.
			AssertSel(3, -1, 0, 0);
			Assert.True(Enumerable.Range(0, 6).All(nRow => table.GetItem(nRow, 3).Selected));
			Assert.False(table.GetItem(0, 2).Selected);

			Click(4, -1);	// row header
			// A row header sets X to -1 and selects every column of that row only.
			AssertSel(-1, 4, 0, 0);
			Assert.True(Enumerable.Range(0, 4).All(nCol => table.GetItem(4, nCol).Selected));
			Assert.False(table.GetItem(3, 0).Selected);
		}

		[Fact]
		public void Keys_move_and_extend_the_selection()
		{
			Key(Keys.Right); AssertSel(1, 0, 0, 0);
			Key(Keys.Down); AssertSel(1, 1, 0, 0);
			// End jumps to the last column, 3, keeping the row.
			Key(Keys.End); AssertSel(3, 1, 0, 0);
			Key(Keys.Right); AssertSel(3, 1, 0, 0);		// stays at the edge
			Key(Keys.Home); AssertSel(0, 1, 0, 0);
			// Control with Home or End goes to the first or last cell of the whole table, here
			// column 3, row 5.
			Key(Keys.Control | Keys.End); AssertSel(3, 5, 0, 0);
			Key(Keys.Control | Keys.Home); AssertSel(0, 0, 0, 0);
			Key(Keys.PageDown); AssertSel(0, 4, 0, 0);	// the form shows four rows
			Key(Keys.PageUp); AssertSel(0, 0, 0, 0);
			Key(Keys.Up); AssertSel(0, 0, 0, 0);
			Key(Keys.Enter); AssertSel(0, 1, 0, 0);
			Key(Keys.Tab); AssertSel(1, 1, 0, 0);
			Key(Keys.Shift | Keys.Right); Key(Keys.Shift | Keys.Down); Key(Keys.Shift | Keys.Down);
			// Shift moves the far corner, not the anchor. One step right and two down from column
			// 1, row 1 gives spans 1 and 2, which puts row 3, column 2 inside.
			AssertSel(1, 1, 1, 2);
			Assert.True(table.GetItem(3, 2).SelectedBlue);
			Key(Keys.Shift | Keys.Left); Key(Keys.Shift | Keys.Left);
			// Two Shift+Left steps take the span from 1 across the anchor to -1. A plain Left then
			// drops the range and moves the anchor itself.
			AssertSel(1, 1, -1, 2);
			Key(Keys.Left); AssertSel(0, 1, 0, 0);
			Assert.False(table.GetItem(3, 2).Selected);
		}

		[Fact]
		public void Enter_and_Tab_go_on_at_the_next_column_or_row()
		{
			Click(5, 1);
			// Enter in the last row wraps to row 0 of the next column, here column 1 to column 2.
			Key(Keys.Enter); AssertSel(2, 0, 0, 0);
			Click(2, 3);
			// Tab in the last column wraps to column 0 of the next row.
			Key(Keys.Tab); AssertSel(0, 3, 0, 0);
			Click(-1, 2);	// a whole column is left from its first cell
			// From a selected column, Enter starts at its row 0 and moves to row 1.
			Key(Keys.Enter); AssertSel(2, 1, 0, 0);
		}

		[Fact]
		public void Typing_into_a_cell_commits_with_Enter()
		{
			Click(1, 0);
			Type("42");
			// Typed text shows in the cell at once, but ValI keeps 20 until Enter commits it and
			// moves down a row.
			Assert.Equal("42", table.GetItem(1, 0).ToString());
			Assert.Equal(20, table.GetItem(1, 0).ValI);
			Key(Keys.Enter);
			Assert.Equal(42, table.GetItem(1, 0).ValI);
			AssertSel(0, 2, 0, 0);

			Type("x7"); Key(Keys.Enter);	// no number: the old value stays
			// "x7" does not parse as an int, so Enter keeps 30 and the cell shows that value
			// again.
			Assert.Equal(30, table.GetItem(2, 0).ValI);
			Assert.Equal("30", table.GetItem(2, 0).ToString());

			Click(0, 1); Type("2.5"); Click(0, 2);	// a click elsewhere commits as well
			// "2.5" is parsed with the invariant culture set in the constructor.
			Assert.Equal(2.5, table.GetItem(0, 1).ValD);
			Type("Hi"); Key(Keys.Tab);
			// Tab commits the text and moves right to the list column.
			Assert.Equal("Hi", table.GetItem(0, 2).Text);
			Type("gamma"); Key(Keys.Enter);
			// Typed text that matches an item selects it; gamma is index 2.
			Assert.Equal(2, table.GetItem(0, 3).ValList.SelIndex);
			Click(1, 3); Type("omega"); Key(Keys.Enter);	// not in the list
			// Text that is not in the list is dropped, leaving beta.
			Assert.Equal("beta", table.GetItem(1, 3).ToString());
		}

		[Fact]
		public void F2_and_double_click_open_the_editor()
		{
			Click(2, 2);
			Key(Keys.F2);
			// F2 opens a TextBox holding the cell's text, placed at the cell's rectangle.
			TextBox box = Assert.IsAssignableFrom<TextBox>(Editor());
			Assert.Equal("Text 3", box.Text);
			Assert.Equal(table.GetItem(2, 2).Rect.Location, box.Location);
			box.Text = "Edited";
			Key(Keys.Enter, box);
			// Enter sent to the editor commits the text, hides the editor and moves the selection
			// down to row 3, as with typing.
			Assert.Null(Editor());
			Assert.Equal("Edited", table.GetItem(2, 2).Text);
			AssertSel(2, 3, 0, 0);

			Key(Keys.F2);
			Editor().Text = "dropped";
			// Escape hides the editor and drops its text, so row 3 keeps "Text 4".
			Key(Keys.Escape, Editor());
			Assert.Null(Editor());
			Assert.Equal("Text 4", table.GetItem(3, 2).ToString());

			DoubleClick(1, 3);
			ComboBox combo = Assert.IsAssignableFrom<ComboBox>(Editor());
			Assert.Equal(new[] { "alpha", "beta", "gamma", "delta" }, combo.Items.Cast<string>());
			// A double-click on a list cell opens a ComboBox with the list's items, set to the
			// cell's current index.
			Assert.Equal(1, combo.SelectedIndex);
			combo.SelectedIndex = 3;
			Key(Keys.Enter, combo);
			Assert.Equal(3, table.GetItem(1, 3).ValList.SelIndex);
			Assert.Equal("delta", table.GetItem(1, 3).ToString());

			DoubleClick(-1, 1);		// headers are not edited
			Assert.Null(Editor());
		}

		[Fact]
		public void Dragging_a_splitter_resizes_the_selected_columns()
		{
			TableEditEventArgs reported = null;
			table.TableColWidthChanged += (s, e) => reported = e;
			Rectangle listBefore = table.GetItem(0, 3).Rect;
			// Dragging along the header row over columns 1 and 2 selects both columns.
			Drag(Center(-1, 1), Center(-1, 2));		// selects the columns Double and String
			Rectangle header = table.GetItem(-1, 1).Rect;
			Point edge = new Point(header.Right, header.Y + 5);
			// The press lands on the right edge of header 1, which acts as the splitter; the last
			// point is 30 pixels to its right.
			Drag(edge, new Point(edge.X + 10, edge.Y), new Point(edge.X + 30, edge.Y));

			int newWidth = header.Width + 30;
			// Both selected columns grow by 30 in all seven rows: the header row -1 and rows 0 to
			// 5.
			Assert.True(Enumerable.Range(-1, 7).All(nRow =>
				table.GetItem(nRow, 1).Rect.Width == newWidth && table.GetItem(nRow, 2).Rect.Width == newWidth));
			// Column 3 moves right by both widenings, 2 × 30 = 60.
			Assert.Equal(listBefore.X + 60, table.GetItem(0, 3).Rect.X);
			// The test expects column 0 to keep the width that header 1 had before the drag.
			Assert.Equal(header.Width, table.GetItem(0, 0).Rect.Width);
			Assert.Same(table, reported.TCtrl);
			// The event lists every changed item, 2 columns × 7 items = 14, none of them outside
			// columns 1 and 2.
			Assert.Equal(14, reported.ChangedItems.Count);
			Assert.True(reported.ChangedItems.Cast<TableItem>().All(ti => ti.NCol == 1 || ti.NCol == 2));
			// The table grows so the widened columns still fit.
			Assert.True(table.Width >= table.GetItem(0, 3).Rect.Right);

			// an unselected column changes alone, and no narrower than 4 pixels
			Click(0, 0);
			header = table.GetItem(-1, 3).Rect;
			edge = new Point(header.Right, header.Y + 5);
			Drag(edge, new Point(edge.X - 200, edge.Y));
			// Dragging 200 pixels left of column 3's edge stops at the 4-pixel minimum.
			Assert.Equal(4, table.GetItem(2, 3).Rect.Width);
			// Only column 3's seven items are reported, and column 2 keeps its new width.
			Assert.Equal(7, reported.ChangedItems.Count);
			Assert.Equal(newWidth, table.GetItem(2, 2).Rect.Width);
		}

		[Fact]
		public void Ctrl_Z_undoes_and_Ctrl_Shift_Z_redoes_edits()
		{
			Click(0, 0); Type("1"); Key(Keys.Enter);
			Type("2"); Key(Keys.Enter);
			Assert.Equal(new[] { 1, 2 }, new[] { table.GetItem(0, 0).ValI, table.GetItem(1, 0).ValI });

			Key(Keys.Control | Keys.Z);
			// Each Ctrl+Z undoes the newest edit first: row 1 goes back to 20, then row 0 to 10.
			Assert.Equal(new[] { 1, 20 }, new[] { table.GetItem(0, 0).ValI, table.GetItem(1, 0).ValI });
			Key(Keys.Control | Keys.Z);
			Assert.Equal(new[] { 10, 20 }, new[] { table.GetItem(0, 0).ValI, table.GetItem(1, 0).ValI });
			Key(Keys.Control | Keys.Z);		// nothing older
			Assert.Equal(10, table.GetItem(0, 0).ValI);

			Key(Keys.Control | Keys.Shift | Keys.Z);
			Key(Keys.Control | Keys.Shift | Keys.Z);
			Key(Keys.Control | Keys.Shift | Keys.Z);	// nothing newer
			Assert.Equal(new[] { 1, 2 }, new[] { table.GetItem(0, 0).ValI, table.GetItem(1, 0).ValI });

			// the restored items are selected and edited like the others
			Assert.True(table.GetItem(2, 0).SelectedFrame);

			// a new change drops what could be redone
			Key(Keys.Control | Keys.Z);
			Click(3, 2); Type("new"); Key(Keys.Enter);
			Key(Keys.Control | Keys.Shift | Keys.Z);
			// Row 1 stays at its undone 20, while the new text in row 3, column 2 is kept.
			Assert.Equal(new[] { 1, 20 }, new[] { table.GetItem(0, 0).ValI, table.GetItem(1, 0).ValI });
			Assert.Equal("new", table.GetItem(3, 2).Text);
		}
	}
}
