/*
 * Builds the player list from the players section of the variant, or of the game when the variant
 * lists none, and writes it back in bracketed text form. Players sit in an IndexedHash, so they
 * can be read by name or by ordinal from 1, and enumeration follows list order. A name starting
 * with '?' marks a random player; neutral is a separate flag that starts false.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using CustomCollections;

namespace GameDefinitions
{
	public class Players: IEnumerable
	{
		private CustomCollections.IndexedHash players;
		private int mainPlayersCount;

		public Players(Variant variant)
		{
			players = new CustomCollections.IndexedHash();
			mainPlayersCount = 0;
			XmlNodeList playerList = variant.VariantNode.SelectNodes("players/Ident/text()");
			if (playerList.Count == 0) playerList = variant.GameNode.SelectNodes("players/Ident/text()");
			for (int i=0;i<playerList.Count;++i)
			{
				string playerName = playerList[i].Value;
				// Ordinals count from 1 in list order; a repeated name makes the Hashtable in
				// IndexedHash throw ArgumentException, reported here as a duplicate player.
				try	{players.AddItem(new Player(playerName, i+1));}
				catch (ArgumentException)
				{
					throw new Exception(string.Format("Duplicate player name \"{0}\".", playerName));
				}
			}
		}

		public void StreamAsForth(StreamWriter outputStream)
		{
			outputStream.WriteLine("{players");
			string playerStr;
			foreach (Player player in players)
			{
				playerStr = string.Format("\t{{{0}}}\t{1}",player.IsNeutral ? "neutral" : "player", player.Name);
				if (player.IsRandom)
					playerStr += "\t{random}";
				outputStream.WriteLine(playerStr);
			}
			outputStream.WriteLine("players}");
		}

		public int Count
		{
			get {return players.Count;}
		}

		public int MainPlayersCount
		{
			get
			{
				// Counted on first read and cached; when no player is a side the result stays 0
				// and is counted again on every read.
				if (mainPlayersCount == 0)
				{
					foreach (Player player in players)
					{
						if (!player.IsRandom && !player.IsNeutral)
							mainPlayersCount++;
					}
				}
				return mainPlayersCount;
			}
		}

		// reads by Name
		public Player this[string name]
		{
			get{return (Player)players[name];}
		}

		// reads by ordinal
		public Player this[int val]
		{
			get{return (Player)players[val];}
		}

		public IEnumerator GetEnumerator()
		{
			return players.GetEnumerator();
		}
	}

	public class Player: CustomCollections.Item
	{
		private bool isNeutral;

		public Player(string name, int ordinal):base(name, ordinal)
		{
			isNeutral = false;
		}

		public bool IsRandom
		{
			// A leading '?' marks a random player; IsASide excludes both random and neutral
			// players.
			get {return Name[0] == '?';}
		}

		public bool IsNeutral
		{
			get{return isNeutral;}
			set{isNeutral = value;}
		}

		public bool IsASide
		{
			get{return!(IsNeutral || IsRandom);}
		}
	}
}
