/*
 * A text box that treats every key, including arrows, as input.
 */
using System.Windows.Forms;

namespace TableS
{
	public class TableTextBox : System.Windows.Forms.TextBox
	{

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

		public TableTextBox()
		{
		}
	}
}
