using System;
using System.Collections;

namespace TableS
{
	/// <summary>
	/// An ItemList is a generic List of possible elements a Item with Type=ItemType.List can has.
	/// It is a list of strings and a name for this collection of strings. Each Item with the State
	/// item.ItemState == ItemState.List contains the current state a reference to this collection 
	/// and the position of the element actualy selected.
	/// </summary>
	public class ItemList
	{
		private string prListName;
		private string[] prElements;

		/// <summary>
		/// gets the name of the item list.
		/// </summary>
		public string ListName
		{
			get
			{
				return prListName;
			}
		}

		/// <summary>
		/// Takes the number of an element and looks in the elements array weather this array is
		/// accessable... if this is true, the element with number nElement is returned.
		/// In every other case "" is returned.
		/// </summary>
		/// <param name="nElement"> the number of the element</param>
		/// <returns>the element string.</returns>
		public string GetElement(int nElement)
		{
			if(prElements == null)
				return "";
			
			// An index outside the list, including the -1 used for no selection, gives an empty
			// string instead of throwing.
			if(nElement >= 0 && nElement < prElements.Length)
				return prElements[nElement];
			else
				return "";
		}

		/// <summary>
		/// Gets the number of elements in the list.
		/// </summary>
		public int NofElements
		{
			get
			{
				// Unlike GetElement, this throws if the list was built with a null elements array.
				return prElements.Length;
			}
		}

		/// <summary>
		/// This is the only constructor of ItemList. Use it the following way to generate an ItemList:
		/// e.g. ItemList greekLowerCase = new ItemList("GreekLowerCase",new string[]{"alpha","beta","gamma","delta",
		/// "epsilon"}); The list elements can be used as value types (ItemListValue) in the items of a TableCtrl.
		/// </summary>
		/// <param name="listName">the name of the itemlist.</param>
		/// <param name="elements">the possible elements of the itemlist</param>
		public ItemList(string listName, string[] elements)
		{
			prListName = listName;
			// The array is stored by reference, so later changes to it by the caller show up in
			// the list.
			prElements = elements;
		}
	}

	/// <summary>
	/// A collection of ItemList objects.
	/// </summary>
	public class ItemLists : System.Collections.CollectionBase
	{
		/// <summary> An indexer, that makes it possible to Lists[i] instead of
		/// Lists.List[i] </summary>
		public ItemList this[int index]
		{
			get
			{
				return (ItemList)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary> Adds an ItemList to the collection. </summary>
		public int Add(ItemList value)
		{
			return(this.List.Add(value));
		}

		/// <summary> Searches the first appearance of value. </summary>
		public int IndexOf(ItemList value)
		{
			return(this.List.IndexOf(value));
		}

		/// <summary> Inserts an ItemList to the collection. </summary>
		public void Insert(int index, ItemList value)
		{
			this.List.Insert(index,value);
		}

		/// <summary> Removes an ItemList from the collection. </summary>
		public void Remove(ItemList value)
		{
			this.List.Remove(value);
		}

		/// <summary> Tests, whether an ItemList is contained. </summary>
		public bool Contains(ItemList value)
		{
			return(this.List.Contains(value));
		}

		/// <summary> Returns the first ItemList with the name listName, or null if there is none. </summary>
		public ItemList GetListWithName(string listName)
		{
			foreach(ItemList itemList in this.List)
			{
				// Names compare with case-sensitive ordinal equality; on duplicate names the first
				// one added wins.
				if(itemList.ListName == listName)
					return itemList;
			}

			return null;
		}
	}
}
