using System.Drawing;

namespace TableS
{
	/// <summary>
	/// collects information on the form of the splitting line and allows determining whether a point
	/// falls on a splitting line (this is important for right, down, and mult resizing of columns -
	/// just like aMicrosoft Excel)
	/// </summary>
	internal class SplitCol
	{
		private Rectangle prRect;
		private int prNCol;

		/// <summary> The splitter reaches a few pixels to both sides of the column's right edge. </summary>
		/// <param name="p">the top of the column's right edge</param>
		/// <param name="height">the height of the splitter</param>
		/// <param name="nCol">the column the splitter resizes</param>
		internal SplitCol(Point p, int height, int nCol)
		{
			prRect = new Rectangle(p.X - 3, p.Y, 7, height);
			prNCol = nCol;
		}

		internal Rectangle Rect
		{
			get
			{
				return prRect;
			}
		}

		internal int NCol
		{
			get 
			{
				return prNCol;
			}
		}
	}
}
