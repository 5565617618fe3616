using System.Collections;

namespace TableS
{
	/// <summary>
	/// Contains a collection of TableItems to realize an infinite deep undo function for the TableCtrl.
	/// The collection is able to undo itself sequentially, so that you can apply several Undo/Redo
	/// actions on it very efficient. An Undo action can be canceled by Redo ONLY IF NO CHANGE HAS BEEN
	/// MADE UNTIL THEN, OTHERWISE THE HISTORY IS DELETED INTO THE FUTURE!
	/// </summary>
	internal class TableUndo
	{
		internal TableCtrl TC;
		/// <summary>
		/// ItemSet and ItemSetIsComplete are parallel lists and must always have the same length;
		/// entry i of the second tells whether set i is a full snapshot.
		/// </summary>
		internal ArrayList ItemSet = new ArrayList();
		internal ArrayList ItemSetIsComplete = new ArrayList();
		/// <summary>
		/// This always counts the sets up to and including the current state; entries from nItemSet
		/// onward are redo history.
		/// </summary>
		internal int nItemSet = 0;	// zero after first clear, increased after every changes of a set is added
									// decreased if changes are undone
		
		internal TableUndo(TableCtrl tc)
		{
			TC = tc;
		}

		/// <summary> Clears the collection, so that no history remains. </summary>
		internal void Clear()
		{
			ItemSet.Clear();
			ItemSetIsComplete.Clear();
			nItemSet = 0;
		}

		/// <summary> Adds a Dataset with the changes that has just been made. This means actions that
		/// are reversable (not identical data is stored for each item, but only the new) with
		/// undo(). </summary>
		internal void AddItemSet()
		{
			// delete the old history, if one position in the list of Itemsets has been undone
			if(ItemSet.Count > nItemSet)
			{
				// A new change drops every redoable set beyond the current position.
				ItemSet.RemoveRange(nItemSet,ItemSet.Count-nItemSet);
				ItemSetIsComplete.RemoveRange(nItemSet,ItemSetIsComplete.Count-nItemSet);
			}

			// make a collection with all the items of the table
			nItemSet++;
			TableItems copiedItems = new TableItems();
			// A complete snapshot clones every item, so undo can stop its search at this set.
			foreach(TableItem ti in TC.Items)
				copiedItems.Add(ti.Clone());
			ItemSet.Add(copiedItems);
			ItemSetIsComplete.Add(true);
		}

		/// <summary> Adds a set of undoable changes that has just been made. This means all the values
		/// are changed with the exception of the values in ChangedItems. </summary>
		internal void AddItemSet(TableItems ChangedItems)
		{
			// delete the old history, if one position in the list of Itemsets has been undone
			if(ItemSet.Count > nItemSet)
			{
				ItemSet.RemoveRange(nItemSet,ItemSet.Count-nItemSet);
				ItemSetIsComplete.RemoveRange(nItemSet,ItemSetIsComplete.Count-nItemSet);
			}

			nItemSet++;
			TableItems copiedItems = new TableItems();
			foreach(TableItem ti in ChangedItems)
				copiedItems.Add(ti.Clone());
			ItemSet.Add(copiedItems);
			// A partial set holds only the changed cells, so Undo and Redo must walk back to an
			// earlier complete set to fill in the rest.
			ItemSetIsComplete.Add(false);	// this change is not complete, so that the undo functions has to 
											// search for the next complete set
		}

		/// <summary> Takes the current history position and reverts all the operations. This means it does
		/// not strictly take the last record and make an operation undo. It searches all the collections
		/// that belong to the current collection to get the remaining values, only. It this search ends
		/// the function clears the current table and places an actual table with only the values that are 
		/// necessary to display after the undo operation. </summary>
		internal void Undo()
		{
			// The first set is the base state; with one set or none there is nothing earlier to go
			// back to.
			if(nItemSet <= 1)
				return;	// no Undo action can be done

			// search the last complete set and use this to get the undo values for the existing table
			// and all changed values
			TableItems presentItems = new TableItems();
			// Walking backwards, the first set containing a given row and column wins, so newer
			// values override older ones for that cell.
			for(int i = nItemSet-2; i >= 0; i--)
			{
				foreach(TableItem ti in (TableItems)ItemSet[i])
				{
					bool contTI = false;
					foreach(TableItem ti2 in presentItems)
					{
						if(ti.NRow == ti2.NRow && ti.NCol == ti2.NCol)
						{
							contTI = true;
							break;
						}
					}
					if(!contTI)
						presentItems.Add(ti.Clone());
				}

				// A complete set holds every cell, so nothing older is needed.
				if((bool)(ItemSetIsComplete[i]))
					break;
			}

			nItemSet--;
			// The table is replaced with the rebuilt items, which are clones, so later edits do
			// not alter the stored history.
			TC.SetItems(presentItems);
		}

		/// <summary> Takes the next available history position and restores all the operations of this
		/// position. See Undo(). </summary>
		internal void Redo()
		{
			// ItemSetIsComplete.Count equals ItemSet.Count, so nothing lies beyond the current
			// position to restore.
			if(ItemSetIsComplete.Count == nItemSet)
				return;	// no Redo action can be done
			
			// search the last complete set and use this to get the redo values for the existing table
			// and all changed values
			TableItems presentItems = new TableItems();
			// Starts at the next set after the current one (index nItemSet) and merges backwards
			// to the nearest complete set, just as Undo does.
			for(int i = nItemSet; i >= 0; i--)
			{
				foreach(TableItem ti in (TableItems)ItemSet[i])
				{
					bool contTI = false;
					foreach(TableItem ti2 in presentItems)
					{
						if(ti.NRow == ti2.NRow && ti.NCol == ti2.NCol)
						{
							contTI = true;
							break;
						}
					}
					if(!contTI)
						presentItems.Add(ti.Clone());
				}
				
				if((bool)(ItemSetIsComplete[i]))
					break;
			}

			nItemSet++;
			TC.SetItems(presentItems);
		}
	}
}
