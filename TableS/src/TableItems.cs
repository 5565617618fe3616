using System;
using System.Collections;

namespace TableS
{
	/// <summary>
	/// A Collection of TableItem. However, this class is not in use without the TableCtrl.
	/// </summary>
	public class TableItems : System.Collections.CollectionBase
	{
		/// <summary> An indexer, that makes it possible to Items[i] instead of
		/// Items.List[i] </summary>
		public TableItem this[int index]
		{
			get
			{
				// The cast throws if a non-TableItem was placed into the underlying List.
				return (TableItem)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary> Adds a line of the class TableItem to the collection. </summary>
		public int Add(TableItem value)
		{
			return(this.List.Add(value));
		}


		/// <summary> Searches the first appearance of value. </summary>
		public int IndexOf(TableItem value)
		{
			return(this.List.IndexOf(value));
		}


		/// <summary> Inserts a TableItem to the collection. </summary>
		public void Insert(int index, TableItem value)
		{
			this.List.Insert(index,value);
		}


		/// <summary> Removes a TableItem from the collection. </summary>
		public void Remove(TableItem value)
		{
			this.List.Remove(value);
		}
		

		/// <summary> Tests, whether a item value is contained. </summary>
		public bool Contains(TableItem value)
		{
			// If value is not of type TableItem, this will return false.
			return(this.List.Contains(value));
		}
	}
}
