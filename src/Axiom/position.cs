/*
 * A board square as a named item with an ordinal, holding at most one piece and the moves
 * generated for it, kept as drops and ordinary moves in two lists.
 */
namespace Axiom
{
	using System.Collections.Generic;
	using CustomCollections;
	using GameDefinitions;

	public class Position: Item
	{
		private Piece piece;
		private GameDefinitions.Position positionType;
		private List<Move> drops;
		private List<Move> moves;

		/// <summary>
		/// The base item takes the definition's name and ordinal, so Index always equals the
		/// definition's ordinal.
		/// </summary>
		public Position(GameDefinitions.Position positionType)
			: base(positionType.Name, positionType.Ordinal)
		{
			this.positionType = positionType;
			piece = null;
			drops = new List<Move>();
			moves = new List<Move>();
		}

		public bool IsEmpty
		{
			get {return piece==null;}
		}

		public void RemovePiece()
		{
			piece = null;
		}

		public Piece Piece
		{
			get{return piece;}
			set{piece = value;}
		}

		public int Index
		{
			get{return Ordinal;}
		}

		public GameDefinitions.Position Type
		{
			get{return positionType;}
		}

		/// <summary>
		/// Routes by IsDrop, so Drops and Moves never share a move; HasMoves checks both lists.
		/// </summary>
		public void AddMove(Move move)
		{
			if(move.IsDrop)
				drops.Add(move);
			else
				moves.Add(move);
		}

		public bool HasMoves
		{
			get {return drops.Count>0 || moves.Count>0;}
		}

		public List<Move> Drops
		{
			get {return drops;}
		}

		public List<Move> Moves
		{
			get {return moves;}
		}
	}
}
