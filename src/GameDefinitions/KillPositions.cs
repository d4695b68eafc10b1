/*
 * Gathers the position names listed under board/kill-positions, from the variant or else the game,
 * into a set that tells whether a name is listed.
 */
using System.Collections;
using System.Xml;

namespace GameDefinitions
{
	public class KillPositions
	{
		private Hashtable killPositions;

		public KillPositions(Variant variant)
		{
			killPositions = new Hashtable();
			// ZRF::(...(kill-positions::(Ident::(...))))
			XmlNodeList boardKillPositions =
				variant.VariantNode.SelectNodes("board/kill-positions");
			if (boardKillPositions.Count == 0)
				boardKillPositions = variant.GameNode.SelectNodes("board/kill-positions");
			if (boardKillPositions != null)
			{
				foreach (XmlNode killPositionsNode in boardKillPositions)
				{
					// Hashtable.Add throws ArgumentException when a name is listed twice.
					foreach (XmlNode kill in killPositionsNode.ChildNodes)
						killPositions.Add(kill.FirstChild.Value, true);
				}
			}
		}

		public int Count
		{
			get{return killPositions.Count;}
		}

		public bool this[string name]
		{
			// Unlisted names read as false, listed ones as true.
			get{return killPositions[name]!=null;}
		}

		public IEnumerator GetEnumerator()
		{
			return killPositions.GetEnumerator();
		}
	}
}
