/*
 * Holds a board's positions, which can be looked up by ordinal or by name, and the piece that sits
 * on each. GenerateMoves pulls move text from AxiomEngine one string at a time until it gets an
 * empty string. It builds a Move from each string and files every non-pass move under the position
 * of its first key position, so the Plausable queries can filter by source and destination.
 * MakeAMove records whether the move is partial before applying its primitives, and GenerateMoves
 * reads that flag to build its result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing;

using CustomCollections;
using GameDefinitions;

namespace Axiom
{
    public class Board
    {
        /// <summary>
        /// Entries are cast to Position on every read; AddPiece and RemovePiece index by ordinal,
        /// so each ordinal used must belong to an item added through AddPosition.
        /// </summary>
        IndexedHash positions;  // A collection of Position;
        GameDefinition gameDefinition;
        /// <summary>
        /// Set from the move last passed to MakeAMove or SetMoveContext; only GenerateMoves reads
        /// it.
        /// </summary>
        bool isPartialMove;
        MovesList movesList;

        public Board(GameDefinition gameDefinition)
        {
            this.gameDefinition = gameDefinition;
            this.positions = new IndexedHash();
            this.movesList = new MovesList();
            this.isPartialMove = false;
        }

        public void Clear()
        {
            foreach (Position position in positions)
                position.Piece = null;
        }

        /// <summary>
        /// Both overloads look the square up by ordinal in this board's collection, so a definition
        /// position and a board position with the same ordinal reach the same square; any piece
        /// already there is replaced.
        /// </summary>
        public void AddPiece(Piece piece, GameDefinitions.Position position)
        {
            ((Position)positions[position.Ordinal]).Piece = piece;
        }

        public void AddPiece(Piece piece, Position position)
        {
            ((Position)positions[position.Ordinal]).Piece = piece;
        }

        public void RemovePiece(GameDefinitions.Position position)
        {
            ((Position)positions[position.Ordinal]).Piece = null;
        }

        public void RemovePiece(Position position)
        {
            ((Position)positions[position.Ordinal]).Piece = null;
        }

        public void AddPosition(Position position)
        {
            positions.AddItem(position);
        }

        public IndexedHash Positions
        {
            get
            {
                return positions;
            }
        }

        public Position Position(string positionName)
        {
            return (Position)positions[positionName];
        }
        
        public Position Position(int positionIndex)
        {
            return (Position)positions[positionIndex];
        }

        /// <summary>
        /// Hit-tests a point against each position's rectangle, with all four bounds inclusive; the
        /// first match in collection order wins, and null means the point lies on no position.
        /// </summary>
        public Position Position(Point point)
        {
            foreach (Position position in positions)
            {
                if (point.X >= position.Type.Left && point.X <= position.Type.Right &&
                    point.Y >= position.Type.Top && point.Y <= position.Type.Bottom)
                    return position;
            }

            return null;
        }

        /// <summary>
        /// Read from the first board image's bitmap, so board images must be loaded before this is
        /// used.
        /// </summary>
        public Size Size
        {
            get
            {
                return gameDefinition.BoardImages[0].Bitmap.Size;
            }
        }

        /// <summary>
        /// Returns true only when the last move applied was partial and the engine offered no
        /// follow-up move.
        /// </summary>
        public bool GenerateMoves()
        {
            movesList.Clear();
            movesList.PassMovePresent = false;

            // Clears every position's lists so stale moves cannot show up in the Plausable
            // queries.
            foreach (Position position in positions)
            {
                position.Drops.Clear();
                position.Moves.Clear();
            }

            string moveText;

            Move move;

            for (;;)
            {
                AxiomEngine.GenerateMoves(out moveText);

                if (moveText == "")
                    break;

                move = new Move(gameDefinition, moveText);

                // A pass has no source square, so it is only flagged and counted, not attached to
                // a position.
                if (moveText == "Pass")
                    movesList.PassMovePresent = true;
                else
                    ((Position)positions[move.KeyMovePosition1.Ordinal]).AddMove(move);

                movesList.Add(move);
            }

            return isPartialMove && movesList.Count == 0;
        }

        public MovesList MovesList
        {
            get
            {
                return movesList;
            }
        }

        /// <summary>
        /// For example, a list holding only "Pass" has Count 1 with the flag set, so this is true.
        /// </summary>
        public bool PassIsOnlyMove {
            get {
                return MovesList.PassMovePresent && movesList.Count == 1;
            }
        }

        public void SetMoveContext(Move move)
        {
            isPartialMove = move.IsPartial;
        }

        public void MakeAMove(Move move)
        {
            // The partial flag is stored before the primitives run so the next GenerateMoves call
            // can use it.
            SetMoveContext(move);
            foreach (MovePrimitive movePrimitive in move.Items)
                movePrimitive.Apply(this);
        }

        public List<Move> PlausableDrops(Position position)
        {
            List<Move> plausableDrops = new List<Move>();

            foreach (Move move in position.Drops)
            {
                if (move.KeyMovePosition1.Ordinal == position.Ordinal)
                    plausableDrops.Add(move);
            }

            return plausableDrops;
        }

        /// <summary>
        /// Positions are compared by ordinal, not by reference, so equal ordinals match even across
        /// different objects.
        /// </summary>
        public List<Move> PlausableMoves(Position fromPosition, Position toPosition)
        {
            List<Move> plausableMoves = new List<Move>();

            foreach (Move move in fromPosition.Moves)
            {
                if (move.KeyMovePosition2.Ordinal == toPosition.Ordinal)
                {
                    plausableMoves.Add(move);
                }
            }

            return plausableMoves;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the position's own move
        /// list.
        /// </summary>
        public List<Move> PlausableMoves(Position fromPosition)
        {
            List<Move> plausableMoves = new List<Move>();

            foreach (Move move in fromPosition.Moves)
                plausableMoves.Add(move);

            return plausableMoves;
        }
    }
}
