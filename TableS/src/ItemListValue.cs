using System;

namespace TableS
{
	/// <summary>
	/// ItemListValue represents the selection value of ItemList and makes it usable in the TableCtrl.
	/// An ItemListValue keeps the reference of the ItemList and the index of the actual selection.
	/// The same list can be added several times with different selection values.
	/// </summary>
	public struct ItemListValue
	{
		/// <summary>
		/// As a struct this is copied on assignment, so SetSelectedIndex changes only the copy it
		/// is called on; the ItemList itself stays shared.
		/// </summary>
		private ItemList prItemList;
		private int prSelIndex;

		/// <summary>
		/// The parameterless constructor is only internally in this dll and presets all values 
		/// to null (resp. -1).
		/// </summary>
		internal ItemListValue(int nullArgument)
		{
			// The parameter is ignored; it exists because a struct cannot declare its own
			// parameterless constructor.
			prItemList = null;
			prSelIndex = -1;
		}

		/// <summary>
		/// This is the only publicly available constructor. Set the selection value to be the selIndex element
		/// of itemList.GetElement(nElement).
		/// </summary>
		/// <param name="itemList">The ItemList.</param>
		/// <param name="selIndex">The selection value.</param>
		public ItemListValue(ItemList itemList, int selIndex)
		{
			prItemList = itemList;
			prSelIndex = selIndex;
		}

		/// <summary>
		/// prItemList.GetElement(prSelIndex)
		/// </summary>
		public override string ToString()
		{
			// A value with no list, such as one made by the internal constructor or default,
			// shows as an empty string.
			return prItemList == null ? "" : prItemList.GetElement(prSelIndex);
		}

		/// <summary>
		/// gets the value of the ItemList this state consists of.
		/// </summary>
		public ItemList ItemList
		{
			get
			{
				return prItemList;
			}
		}
		/// <summary>
		/// gets the index of the selected element of the ItemList this state consists of.
		/// </summary>
		public int SelIndex
		{
			get
			{
				return prSelIndex;
			}
		}

		/// <summary>
		/// Allows comparison of two ItemListValue structures by "==" sign.
		/// </summary>
		public static bool operator ==(ItemListValue val1, ItemListValue val2) 
		{
			// A value with no list never equals anything, not even itself, so == is not reflexive
			// for such values.
			if(val1.prItemList == null || val2.prItemList == null)
				return false;

			// Lists compare by reference, so two lists with the same name and elements are still
			// different.
			return (val1.prItemList == val2.prItemList && val1.prSelIndex == val2.prSelIndex);
		}
		
		/// <summary>
		/// Allows comparison of two ItemListValue structures by "!=" sign.
		/// </summary>
		public static bool operator !=(ItemListValue val1, ItemListValue val2) 
		{
			if(val1.prItemList == null || val2.prItemList == null)
				return true;

			return (val1.prItemList != val2.prItemList || !(val1.prSelIndex == val2.prSelIndex) );
		}

		/// <summary>
		/// Compare one ItemListValue object with another ItemListValue object. obj must be a ItemListValue or
		/// the functions returns allways false.
		/// </summary>
		/// <param name="obj">The object to be compared.</param>
		/// <returns>true of the objects are identical</returns>
		public override bool Equals(object obj)
		{
			if(!(obj is ItemListValue))
				return false;
			
			return this == (ItemListValue)obj;
		}

		/// <summary>
		/// Generates a hash code from the ItemListValue structure.
		/// </summary>
		public override int GetHashCode()
		{
			// Throws for a value with no list; such values cannot be used as dictionary keys.
			return prSelIndex.GetHashCode() ^ prItemList.GetHashCode();
		}

		/// <summary>
		/// Searches the ItemList for an entry with itemString and sets the selected item of this ItemListValue object
		/// accordingly to the entry found. Comparison is done by the string.Compare function, namely
		/// string.Compare(prItemList.GetElement(i),itemString,false)
		/// </summary>
		/// <param name="itemString">the entry to be selected</param>
		/// <returns>true, if an entry could be found. If this function returned false, the object has not been
		/// changes.</returns>
		public bool SetSelectedIndex(string itemString)
		{
			for(int nofElements = prItemList.NofElements, i=0; i<nofElements; i++)
			{
				// A case-sensitive, culture-aware comparison: "Alpha" does not select "alpha".
				// When elements repeat, the first match wins.
				if(string.Compare(prItemList.GetElement(i),itemString,false)==0)
				{
					prSelIndex = i;
					return true;
				}
			}

			return false;	// no such entry in this itemlist has been found
		}
	}
}
