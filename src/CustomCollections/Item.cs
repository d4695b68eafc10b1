namespace CustomCollections
{
	/// <summary>
	/// An entry of an IndexedHash: read by its Name, and by its Ordinal from the collection's base.
	/// </summary>
	public class Item
	{
		private string name;
		private int ordinal;

		public Item(string name, int ordinal)
		{
			this.name = name;
			this.ordinal = ordinal;
		}

		public string Name
		{
			get{return name;}
		}

		public int Ordinal
		{
			get{return ordinal;}
		}
	}
}
