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
		/// <summary>
		/// Nothing in this class assigns these fields, so they keep their default values.
		/// </summary>
		private Rectangle prRect;
		private int prNCol;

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
