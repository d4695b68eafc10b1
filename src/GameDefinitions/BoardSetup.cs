/*
 * Reads the initial piece placements from the parsed game tree and writes them back in bracketed
 * text form. The constructor takes the board-setup expressions of the variant, or of the game when
 * the variant has none, resolves each player, piece type and position name against the given
 * definitions, and throws on any name they do not hold. Each resolved triple becomes a Placement
 * kept in source order, which StreamAsForth, the indexer and the enumerator all read.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Axiom;
using Parser;

namespace GameDefinitions
{
	public class BoardSetup
	{
		private ArrayList boardSetup;

		public BoardSetup(Variant variant, Players players, PieceTypes pieceTypes, Positions positions)
		{
			boardSetup = new ArrayList();
			// Variant entries replace the game's entirely; the game's list is read only when the
			// variant has none.
			XmlNodeList setups = variant.VariantNode.SelectNodes("board-setup/Expr");
			if ( setups.Count == 0 )
				setups = variant.GameNode.SelectNodes("board-setup/Expr");
			foreach (XmlNode setup in setups)
			{
				XmlNodeList setupParts = setup.ChildNodes;
				// Child 0 of each expression names the player, and every later child is a group
				// made of a piece type followed by its positions.
				string playerStr = setupParts[0].FirstChild.Value;
				Player player = players[playerStr];
				if (player == null)
					throw new Exception(string.Format("\"{0}\" found in \"board-setup\" is not a defined player.", playerStr));
				for(int i = 1; i < setupParts.Count; ++i)
				{
					XmlNodeList pieceParts = setupParts[i].ChildNodes;
					// A group holding only a type name adds nothing.
					if(pieceParts.Count > 1)
					{
						string pieceTypeStr = pieceParts[0].FirstChild.Value;
						PieceType pieceType = pieceTypes[pieceTypeStr];
						if (pieceType == null)
							throw new Exception(string.Format("\"{0}\" found in \"board-setup\" is not a defined piece type.", pieceTypeStr));
						for(int j = 1; j < pieceParts.Count; ++j)
						{
							string posStr = pieceParts[j].FirstChild.Value;
							// Number nodes are skipped, as is off in the first position slot; for
							// example Pawn off 3 a2 b2 places pieces only on a2 and b2.
							if (pieceParts[j].Name != ZRF_Parser.NodeType.Number.ToString() &&
								!(j==1 && posStr=="off"))
							{
								Position position = positions[posStr];
								if (position == null)
									throw new Exception(string.Format("Position \"{0}\" found in \"board-setup\" is not a legal position.", posStr));
								boardSetup.Add(new Placement(player, pieceType, position));
							}
						}
					}
				}
			}
		}

		public void StreamAsForth(StreamWriter outputStream)
		{
			if (boardSetup.Count > 0)
			{
				outputStream.WriteLine("{board-setup");
				string lastPlayerName = "";
				foreach (Placement placement in boardSetup)
				{
					string playerName = placement.Player.Name;
					// A blank line goes between runs of different players and never before the
					// first line; White, White, Black writes one blank line, just before Black.
					if (lastPlayerName != "" && lastPlayerName != playerName)
						outputStream.WriteLine();
					outputStream.WriteLine("\t{{setup}}\t{0} {1} {2}",
						playerName, placement.PieceType.Name, placement.Position.Name);
					lastPlayerName = playerName;
				}
				outputStream.WriteLine("board-setup}");
			}
		}

		public int Count
		{
			get{return boardSetup.Count;}
		}

		public Placement this[int index]
		{
			get{return (Placement)boardSetup[index];}
		}

		public IEnumerator GetEnumerator()
		{
			return boardSetup.GetEnumerator();
		}
	}

	public class Placement
	{
		private Player _player;
		private PieceType _pieceType;
		private Position _position;

		public Placement(Player player, PieceType pieceType, Position position)
		{
			_player = player;
			_pieceType = pieceType;
			_position = position;
		}

		public Player Player
		{
			get{ return _player;}
		}

		public PieceType PieceType
		{
			get{ return _pieceType;}
		}

		public Position Position
		{
			get{ return _position;}
		}

		public override string ToString()
		{
			return string.Format("({0} {1} {2})",
				_player.Name, _pieceType.Name, _position.Name);
		}
	}
}
