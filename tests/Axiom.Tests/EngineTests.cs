/*
 * Plays the sample game through Game and AxiomEngine as the main window does: Start lists the
 * first side's moves, MakeAMove, NextTurn and GenerateMoves advance one turn in that order, and
 * Search leaves its choice and its statistics in AxiomEngine's static fields. Listed renders the
 * move list as text, and BestMove reads the chosen move out of the engine's zero-terminated byte
 * buffer.
 */
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace Axiom.Tests
{
    /// <summary>
    /// The game loop through Game and the engine stand-in, as the main window joins them.
    /// </summary>
    public class EngineTests
    {
        static string[] Listed(Game game)
        {
            return game.MovesList.Select(m => m.ToString()).ToArray();
        }

        static string BestMove()
        {
            string bestMove = Encoding.Default.GetString(AxiomEngine._bestMove);
            // The text ends at the first zero byte; a buffer without one would make IndexOf return
            // -1 and Substring throw.
            return bestMove.Substring(0, bestMove.IndexOf('\0'));
        }

        [Fact]
        public void StartListsTheFirstSidesMovesOnTheirSquares()
        {
            Game game = new Game(Sample.Path);
            game.Start();

            // Only the set-up squares are known to the stand-in, so White can only take.
            Assert.Equal(16, game.MovesList.Count);
            Assert.All(game.MovesList, m => Assert.Equal("White", game.Board.Position(m.KeyMovePosition1.Name).Piece.Owner.Name));
            // a1's Disc has four captures, to b4, c4, d4 and a4 in that order, and no drops.
            Assert.Equal(new[] { "Disc a1 x b4", "Disc a1 x c4", "Disc a1 x d4", "Disc a1 x a4" },
                game.Board.Position("a1").Moves.Select(m => m.ToString()));
            Assert.True(game.Board.Position("d1").HasMoves);
            Assert.False(game.Board.Position("a4").HasMoves);
            Assert.Empty(game.Board.Position("a1").Drops);
            Assert.False(game.MovesList.PassMovePresent);
        }

        [Fact]
        public void AfterAMoveAndNextTurnTheOtherSideMovesAndDrops()
        {
            Game game = new Game(Sample.Path);
            game.Start();

            // Single throws unless exactly one listed move has this text; moves are generated
            // again only after NextTurn, so the new list is Black's.
            game.MakeAMove(game.MovesList.Single(m => m.ToString() == "Disc a1 x a4"));
            game.NextTurn();
            game.GenerateMoves();

            Assert.Equal("Black", game.CurrentPlayer.Name);
            Assert.True(game.Board.Position("a1").IsEmpty);
            Assert.Equal("White", game.Board.Position("a4").Piece.Owner.Name);
            Assert.Equal(17, game.MovesList.Count);
            Assert.Contains("Disc b4 - a1", Listed(game));
            Assert.Contains("Disc b4 x a4", Listed(game));
            Position a1 = game.Board.Position("a1");
            // On the emptied a1 Black may drop either piece type, and of b4's moves only the slide
            // ends on a1.
            Assert.Equal(new[] { "Black Disc a1", "Black Block a1" }, game.Board.PlausableDrops(a1).Select(m => m.ToString()));
            Assert.Equal(new[] { "Disc b4 - a1" }, game.Board.PlausableMoves(game.Board.Position("b4"), a1).Select(m => m.ToString()));
        }

        [Fact]
        public void SearchFindsAListedMoveAndScoresIt()
        {
            Game game = new Game(Sample.Path);
            game.Start();

            game.Search(Settings.ThinkingTime, Settings.Strength, Settings.Variety);

            Move best = new Move(game.GameDefinition, BestMove());
            Assert.Equal("Disc a1 x b4", best.ToString());
            Assert.Contains(best.ToString(), Listed(game));
            // Sixteen nodes at depth 1 matches the sixteen moves Start listed.
            Assert.Equal(16, AxiomEngine._plNodes);
            Assert.Equal(1, AxiomEngine._plDepth);
            // White keeps 4 pieces, Black 3 are left.
            Assert.Equal(1, AxiomEngine._plScore);
            Assert.Equal(Game.ScoreClass.CloseGame, game.ClassifyScore(AxiomEngine._plScore));
        }

        [Fact]
        public void TakingTheLastPieceEndsTheGameAndNamesTheWinner()
        {
            Game game = new Game(Sample.Path);
            game.Start();

            int moves = 0;
            while (!game.IsOver)
            {
                game.Search(Settings.ThinkingTime, Settings.Strength, Settings.Variety);
                game.MakeAMove(new Move(game.GameDefinition, BestMove()));
                game.NextTurn();
                // Moves are generated only while the game goes on; seven moves end it.
                if (!game.CheckGameOver())
                    game.GenerateMoves();
                ++moves;
            }

            Player winner = null;
            Assert.Equal(7, moves);
            // Outcome returns the score and sets the winner through its ref argument.
            Assert.Equal(AxiomEngine.GameResult.WIN_SCORE, game.Outcome(ref winner));
            Assert.Equal("White", winner.ToString());
            Assert.Equal("Black has no pieces left.", game.ZComment);
        }

        [Fact]
        public void AMoveTheEngineRejectsThrowsAndLeavesTheBoard()
        {
            Game game = new Game(Sample.Path);
            game.Start();

            Move partial = new Move(game.GameDefinition, "partial 1 Disc a1 - a2");
            Exception e = Assert.Throws<Exception>(() => game.MakeAMove(partial));

            // A rejected move throws an Exception naming the engine's return code and the call,
            // and the board keeps a1's Disc with a2 still empty.
            Assert.Equal("Error -1 invoking \"DLL_MakeAMove(\"partial 1 Disc a1 - a2\")\"", e.Message);
            Assert.Equal("Disc", game.Board.Position("a1").Piece.Type.Name);
            Assert.True(game.Board.Position("a2").IsEmpty);
        }
    }
}
