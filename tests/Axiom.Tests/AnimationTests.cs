/*
 * Checks how a move's AnimationItems come out of the sample game in order: Items builds them from
 * a move text, and each item from NextItem is initialized, stepped to completion by Run, checked
 * and then applied to the board, with NextItem giving null once the move is used up.
 */
using System.Drawing;
using Xunit;

namespace Axiom.Tests
{
    /// <summary>
    /// A move's animation items, as the main window steps and applies them.
    /// </summary>
    public class AnimationTests
    {
        Game game;

        public AnimationTests()
        {
            // Settings is static and shared by every test; xUnit builds a new instance for each
            // test, so this resets the flags that some tests turn off.
            Settings.AnimateMoves = Settings.AnimateAllMoves = Settings.AnimateCaptures = Settings.AnimateMoveCaptures = true;
            Settings.AnimateCreations = Settings.AnimateAllCreations = true;
            game = new Game(Sample.Path);
            game.Start();
        }

        static void Run(AnimationItem item)
        {
            item.Initialize();
            for (int frames = 0; !item.IsAnimationComplete(); ++frames)
            {
                // Allows at most 62 NextFrame calls, so an animation that never completes fails
                // the test rather than hanging it.
                Assert.True(frames < 62);
                item.NextFrame();
            }
        }

        AnimationItems Items(string move, bool isHuman)
        {
            return new AnimationItems(new AnimationItemFactory(game), new Move(game.GameDefinition, move), isHuman);
        }

        [Fact]
        public void TheComputersCaptureSlidesThePieceAndLiftsTheTakenOne()
        {
            AnimationItems items = Items("Disc a1 x a4", false);

            AnimationItem slide = items.NextItem();
            Assert.True(slide.IsAnimatable);
            slide.Initialize();
            // a1's rectangle starts at (10, 190), so the point sits 5 pixels in from its corner;
            // at a4, whose rectangle starts at (10, 10), it ends at (15, 15).
            Assert.Equal(new Point(15, 195), slide.AnimationPoint);
            Run(slide);
            Assert.Equal(new Point(15, 15), slide.AnimationPoint);
            Assert.Equal("a1", slide.ErasePosition.Name);
            slide.Apply();

            AnimationItem lift = items.NextItem();
            Assert.True(lift.IsAnimatable);
            Run(lift);
            Assert.Equal("Block", lift.AnimationPiece.Type.Name);
            Assert.Null(lift.ErasePosition);
            // The taken piece keeps a4's x of 15 and rises to y 0, and nothing is erased behind
            // it.
            Assert.Equal(new Point(15, 0), lift.AnimationPoint);
            lift.Apply();

            Assert.Null(items.NextItem());
            Assert.Equal("White", game.Board.Position("a4").Piece.Owner.Name);
            Assert.True(game.Board.Position("a1").IsEmpty);
        }

        [Fact]
        public void APersonsSlideIsNotReplayedAndTheGamesOptionStopsTheLift()
        {
            Settings.AnimateMoveCaptures = false;
            AnimationItems items = Items("Disc a1 x a4", true);

            AnimationItem slide = items.NextItem();
            // For a person's move the slide is not animated, and with AnimateMoveCaptures off the
            // capture's item is not either; the slide is still applied so that the board changes.
            Assert.False(slide.IsAnimatable);
            slide.Apply();
            Assert.False(items.NextItem().IsAnimatable);
        }

        [Fact]
        public void ADropFallsFromTheTopOntoItsSquareUnlessCreationsAreOff()
        {
            // a1 is emptied first so the drop lands on an empty square.
            game.Board.RemovePiece(game.Board.Position("a1"));
            AnimationItem drop = Items("White Block a1", true).NextItem();

            Assert.True(drop.IsAnimatable);
            drop.Initialize();
            Assert.Equal(new Point(15, 0), drop.AnimationPoint);
            Run(drop);
            Assert.Equal(new Point(15, 195), drop.AnimationPoint);
            drop.Apply();
            Assert.Equal("Block", game.Board.Position("a1").Piece.Type.Name);

            Settings.AnimateCreations = false;
            Assert.False(Items("White Block a1", true).NextItem().IsAnimatable);
        }
    }
}
