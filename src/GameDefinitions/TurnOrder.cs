/*
 * Reads the turn sequence from the turn-order section of the variant, or of the game when the
 * variant's is empty, into a list of TurnEntry values, and writes it back in bracketed text form.
 * An entry is either a bare player identifier or an expression naming the moving player plus an
 * optional player it moves for and an optional type string. A bare repeat identifier adds no entry
 * but records how many entries precede it, and StreamAsForth writes {repeat} before the entry at
 * that index.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Axiom;
using Parser;

namespace GameDefinitions
{
	public class TurnOrder : IEnumerable
	{
		private ArrayList turnOrder;
		private int repeatOffset;

		public TurnOrder(Variant variant, Players players)
		{
			turnOrder = new ArrayList();
			repeatOffset = 0;
			// game::(turn-order::(
			XmlNodeList turnOrders = variant.VariantNode.SelectNodes("turn-order/*");
			if ( turnOrders.Count == 0 )
				turnOrders = variant.GameNode.SelectNodes("turn-order/*");
			// for-player::
			foreach (XmlNode entryNode in turnOrders)
			{
				if (entryNode.Name == ZRF_Parser.NodeType.Expr.ToString())
				{
					// Expr turn Ident [for-player Ident | of-type Ident]
					XmlNodeList entryParts = entryNode.ChildNodes;
					// Child 0 of an expression is the moving player and must be defined, else
					// Player throws.
					Player aPlayer = Player(entryParts[0].FirstChild.Value, players);
					if (entryParts.Count == 2)
					{
						// player for-player or player of-type
						Player forPlayer = null;
						// A second part that is not a player name, or whose lookup throws, is kept
						// as a type string instead.
						try
						{
							forPlayer = players[entryParts[1].FirstChild.Value];
						}
						catch
						{
						}
						if(forPlayer != null)
						{
							turnOrder.Add(new TurnEntry(aPlayer, forPlayer));
						}
						else
						{ // player of-type
							turnOrder.Add(new TurnEntry(aPlayer, entryParts[1].FirstChild.Value));
						}
					}
					else
					{ // player of-type player intersect
						// Any part count other than two is read as moving player, for-player and
						// type, in that order.
						turnOrder.Add(new TurnEntry(aPlayer, Player(entryParts[1].FirstChild.Value, players), entryParts[2].FirstChild.Value));
					}
				}
				else if (entryNode.Name == ZRF_Parser.NodeType.Ident.ToString())
				{
					// repeat
					if(entryNode.FirstChild.Value=="repeat")
						repeatOffset = turnOrder.Count;
					else // Ident player
					{
						turnOrder.Add(new TurnEntry(Player(entryNode.FirstChild.Value, players)));
					}
				}
			}
			// ))::game
		}

		/// <summary>
		/// Index of the first entry after the repeat marker: for White Black repeat White it is 2;
		/// with no marker it stays 0.
		/// </summary>
		public int RepeatOffset
		{
			get{return repeatOffset;}
		}

		/// <summary>
		/// Shares its name with the Player type; inside this class Player(name, players) calls this
		/// method, which throws for an unknown name.
		/// </summary>
		private Player Player(string playerName, Players players)
		{
			Player playerRef = players[playerName];
			if (playerRef == null)
				throw new Exception(string.Format("\"{0}\" is not a defined player.", playerName));
			return playerRef;
		}

		public void StreamAsForth(StreamWriter outputStream)
		{
			outputStream.WriteLine("{turn-order");
			int offset=0;
			foreach (TurnEntry turnEntry in turnOrder)
			{
				// With no marker the offset is 0, so {repeat} is written before the first entry;
				// an offset equal to Count writes none.
				if(offset == repeatOffset)
					outputStream.WriteLine("\t{repeat}");
				// Four line forms follow from which of ForPlayer and OfType are set.
				if (turnEntry.ForPlayer == null)
				{
					if (turnEntry.OfType == null)
						outputStream.WriteLine("\t{{turn}}\t{0}", turnEntry.Player.Name);
					else
						outputStream.WriteLine("\t{{turn}}\t{0}\t{{of-type}} {1}", turnEntry.Player.Name, turnEntry.OfType);
				}
				else
				{
					if (turnEntry.OfType == null)
						outputStream.WriteLine("\t{{turn}}\t{0}\t{{for-player}} {1}", turnEntry.Player.Name, turnEntry.ForPlayer.Name);
					else
						outputStream.WriteLine("\t{{turn}}\t{0}\t{{for-player}} {1}\t{{of-type}} {2}", turnEntry.Player.Name, turnEntry.ForPlayer.Name, turnEntry.OfType);
				}
				++offset;
			}
			outputStream.WriteLine("turn-order}");
		}

		public int Count
		{
			get
			{
				return turnOrder.Count;
			}
		}

		public TurnEntry this[int index]
		{
			get
			{
				return (TurnEntry)turnOrder[index];
			}
		}

		public IEnumerator GetEnumerator()
		{
			return turnOrder.GetEnumerator();
		}
	}

	public class TurnEntry
	{
		private Player player;
		private Player forPlayer;
		private string ofType;

		public TurnEntry(Player player)
		{
			this.player = player;
			this.forPlayer = null;
			this.ofType = null;
		}

		/// <summary>
		/// Fields a constructor does not assign keep their default null, which StreamAsForth reads
		/// as absent.
		/// </summary>
		public TurnEntry(Player player, Player forPlayer)
		{
			this.player = player;
			this.forPlayer = forPlayer;
		}

		public TurnEntry(Player player, string ofType)
		{
			this.player = player;
			this.ofType = ofType;
		}

		public TurnEntry(Player player, Player forPlayer, string ofType)
		{
			this.player = player;
			this.forPlayer = forPlayer;
			this.ofType = ofType;
		}

		public Player Player
		{
			get
			{
				return player;
			}
		}

		public Player ForPlayer
		{
			get
			{
				return forPlayer;
			}
		}

		public string OfType
		{
			get
			{
				return ofType;
			}
		}
	}
}
