namespace CustomCollections
{
	using System.Collections;
	
	// A hashtable keyed by Name with indexer (read-only) by an ordinal starting at that ordinal

	public class IndexedHash: IEnumerable
	{
		ArrayList arrayList;
		Hashtable hashTable;
		int baseIndex;

		public IndexedHash()
		{
			arrayList = new ArrayList();
			hashTable = new Hashtable();
			baseIndex = -1;
		}

		/// <summary>
		/// Items must arrive in consecutive ordinal order; the first item's ordinal becomes the
		/// base, e.g. ordinals 1,2,3 sit at slots 0,1,2.
		/// </summary>
		public void AddItem(Item item)
		{
			// Added to the hash first, so a duplicate name throws ArgumentException before the
			// list changes.
			hashTable.Add(item.Name, item);
			if(baseIndex == -1)	// only if the list is empty
				baseIndex = item.Ordinal;
			arrayList.Insert(item.Ordinal-baseIndex, item);
		}

		// reads by Name
		public Item this[string name]
		{
			get{return (Item)hashTable[name];}
		}

		// reads by index starting at baseIndex
		public Item this[int val]
		{
			get{return (Item)arrayList[val-baseIndex];}
		}

		public int Count
		{
			get{return arrayList.Count;}
		}

		public int BaseIndex
		{
			get{return baseIndex;}
		}

		public IEnumerator GetEnumerator()
		{
			return arrayList.GetEnumerator();
		}
	}
}
