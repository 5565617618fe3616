using System;
using System.Globalization;
using System.Windows.Forms;
using TableS;

namespace TableExample
{
	/// <summary>
	/// A form with one TableCtrl: a column of each cell type (int, double, string, list). Select with
	/// mouse and keys, type or press F2 to edit, drag a column header's right edge to resize,
	/// Ctrl+Z / Ctrl+Shift+Z to undo and redo. Committed changes are written to the console.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			ItemList greek = new ItemList("Greek",new string[]{"alpha","beta","gamma","delta"});
			TableCtrl table = new TableCtrl();
			table.CultureForNumbers = CultureInfo.InvariantCulture;
			table.CreateTable(new string[]{"1","2","3","4"},new string[]{"Int","Double","String","List"});
			for(int nRow=0; nRow<4; nRow++)
			{
				table.SetItem(nRow,0,(nRow+1)*10);
				table.SetItem(nRow,1,(nRow+1)*1.25);
				table.SetItem(nRow,2,"Text " + (nRow+1));
				table.SetItem(nRow,3,new ItemListValue(greek,nRow));
			}
			table.TableColWidthChanged += delegate(object sender, TableEditEventArgs e)
			{
				Console.WriteLine("column {0} is {1} pixels wide ({2} items changed)",
					e.ChangedItems[0].NCol,e.ChangedItems[0].Rect.Width,e.ChangedItems.Count);
			};
			table.Location = new System.Drawing.Point(10,10);

			Form form = new Form();
			form.Text = "TableS example";
			form.ClientSize = new System.Drawing.Size(420,160);
			form.Controls.Add(table);
			Console.WriteLine("TableCtrl with {0} items; close the window to end.",table.Items.Count);
			Application.Run(form);
			for(int nRow=0; nRow<4; nRow++)
				Console.WriteLine("row {0}: {1} | {2} | {3} | {4}",nRow+1,table.GetItem(nRow,0),
					table.GetItem(nRow,1),table.GetItem(nRow,2),table.GetItem(nRow,3));
		}
	}
}
