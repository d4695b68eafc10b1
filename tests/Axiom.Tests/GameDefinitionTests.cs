/*
 * Checks what the sample ZRF and small hand-written files yield once read: squares from the grid,
 * dummy and kill-positions, piece types with their images, the set-up and turn order, texts,
 * options and variants, the Forth export, and the messages for broken files. Each test builds its
 * own Game from a file, and Sample.WriteZrf gives a file with the given text for the cases the
 * sample lacks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GameDefinitions;
using Xunit;

namespace Axiom.Tests
{
    public class GameDefinitionTests
    {
        [Fact]
        public void SampleBoardHasItsGridDummyAndNoKilledSquares()
        {
            Game game = new Game(Sample.Path);
            var positions = game.GameDefinition.Positions.Cast<GameDefinitions.Position>().ToList();

            // Sixteen grid squares less the killed b3 and c2 leave fourteen, and the dummy off
            // makes fifteen, numbered 1 to 15 without gaps.
            Assert.Equal(new[] { "a4", "a3", "a2", "a1", "b4", "b2", "b1", "c4", "c3", "c1", "d4", "d3", "d2", "d1", "off" },
                positions.Select(p => p.Name));
            Assert.Equal(Enumerable.Range(1, 15), positions.Select(p => p.Ordinal));
            GameDefinitions.Position a1 = game.GameDefinition.Positions["a1"];
            // d4 lies three steps right and a1 three steps down from a4 at 10 10 70 70, so each
            // step is 60: 10 + 3 × 60 = 190.
            Assert.Equal(new[] { 10, 190, 70, 250, 60, 60 }, new[] { a1.Left, a1.Top, a1.Right, a1.Bottom, a1.Width, a1.Height });
            GameDefinitions.Position d4 = game.GameDefinition.Positions["d4"];
            Assert.Equal(new[] { 190, 10, 250, 70 }, new[] { d4.Left, d4.Top, d4.Right, d4.Bottom });
            Assert.True(game.GameDefinition.Positions["off"].IsDummy);
            Assert.False(a1.IsDummy);
            Assert.Null(game.GameDefinition.Positions["b3"]);
            Assert.Null(game.GameDefinition.Positions["c2"]);
            Assert.Equal(new Size(260, 260), game.Board.Size);
        }
    
        [Fact]
        public void SamplePieceTypesHaveTheirImagesLoadedWithTheChromaKeyTransparent()
        {
            Game game = new Game(Sample.Path);
            PieceTypes pieceTypes = game.GameDefinition.PieceTypes;
            GameDefinitions.Player black = game.GameDefinition.Players["Black"];

            Assert.False(pieceTypes["Disc"].IsDummy);
            Assert.Null(pieceTypes["King"]);
            // "images\black-block.bmp" names its folder with a backslash.
            Bitmap blackBlock = pieceTypes["Block"].ImageDefs.PlayerValueToImageDef(black.Ordinal).Images[0].Bitmap;
            Assert.Equal(new Size(50, 50), blackBlock.Size);
            // The corner pixel has alpha 0, so the transparent colour was applied, while the
            // centre stays opaque black.
            Assert.Equal(0, blackBlock.GetPixel(1, 1).A);
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), blackBlock.GetPixel(25, 25));
            // There is no image def for player ordinal 3, so null comes back.
            Assert.Null(pieceTypes["Disc"].ImageDefs.PlayerValueToImageDef(3));
        }

        [Fact]
        public void SampleSetupStandsOnTheBoardAndTheTurnOrderAlternates()
        {
            Game game = new Game(Sample.Path);
            game.Start();

            Piece a1 = game.Board.Position("a1").Piece;
            Assert.Equal("White", a1.Owner.Name);
            Assert.Equal("Disc", a1.Type.Name);
            Assert.Equal("Block", game.Board.Position("a4").Piece.Type.Name);
            Assert.Equal("Black", game.Board.Position("a4").Piece.Owner.Name);
            Assert.True(game.Board.Position("b2").IsEmpty);
            Assert.Equal(8, game.GameDefinition.BoardSetup.Count);

            Assert.Equal(new[] { "White", "Black" }, game.GameDefinition.TurnOrder.Cast<TurnEntry>().Select(t => t.Player.Name));
            Assert.Equal("White", game.CurrentPlayer.Name);
            game.NextTurn();
            Assert.Equal("Black", game.CurrentPlayer.Name);
            // After one NextTurn it is Black's move in turn 1, shown as "1...".
            Assert.Equal("1...", game.TurnOrder.TurnNumberString);
        }

        [Fact]
        public void SampleTextsOptionAndVariantAreRead()
        {
            Game game = new Game(Sample.Path);
            GameDefinition definition = game.GameDefinition;

            // Quotes are stripped and the two strings joined by Environment.NewLine, which
            // AppendLine writes.
            Assert.Equal("Each side has discs and blocks on a small board with two holes." + Environment.NewLine +
                "Take all of the other side's pieces to win.", definition.Description.Text);
            Assert.Equal("Made as the sample game of this program.", definition.History.Text);
            Assert.StartsWith("Keep your pieces", definition.Strategy.Text);
            // Options are read by the name without its quotes; an unknown name gives null.
            Assert.Equal("true", definition.Options["animate captures"]);
            Assert.Null(definition.Options["no such option"]);
            Assert.Equal(new[] { "Disc Duel", "-", "Disc Duel, small board" }, definition.Variants.Select(v => v.Title));
            // The "-" entry is a separator among the variants.
            Assert.True(definition.Variants[1].IsSeparator);

            // Selecting the third variant before Start makes the definition read its 2 by 2 board,
            // its options and its four-piece set-up.
            game.Select(definition, definition.Variants[2]);
            game.Start();

            Assert.Equal("Disc Duel, small board", game.Title);
            Assert.Equal(new[] { "a2", "b2", "a1", "b1" }, definition.Positions.Cast<GameDefinitions.Position>().Select(p => p.Name));
            Assert.Equal(new[] { 70, 70, 130, 130 }, new[] { definition.Positions["b1"].Left, definition.Positions["b1"].Top, definition.Positions["b1"].Right, definition.Positions["b1"].Bottom });
            Assert.Equal(new Size(140, 140), game.Board.Size);
            Assert.Equal("false", definition.Options["animate captures"]);
            Assert.Equal(4, definition.BoardSetup.Count);
            Assert.Equal("Block", game.Board.Position("b1").Piece.Type.Name);
            // The texts are the game's, as the variant has none of its own.
            Assert.Equal("Made as the sample game of this program.", definition.History.Text);
        }

        [Fact]
        public void ExportForthWritesPositionsPlayersPiecesTurnOrderAndSetup()
        {
            Game game = new Game(Sample.Path);
            MemoryStream memory = new MemoryStream();
            using (StreamWriter outputStream = new StreamWriter(memory))
                game.GameDefinition.StreamAsForth(outputStream);
            // Disposing the writer flushes it and closes the MemoryStream, whose ToArray still
            // works afterwards; dropping "\r" lets the split on "\n" work with either line ending.
            string[] lines = Encoding.UTF8.GetString(memory.ToArray()).Replace("\r", "").Split('\n');

            string[] expected = { "{positions", "\t{position}\ta4 10 10 70 70", "\t{dummy}\toff", "positions}",
                "{players", "\t{player}\tWhite", "\t{player}\tBlack", "players}", "{pieces", "\t{piece}\tDisc", "\t{piece}\tBlock", "pieces}",
                "{turn-order", "\t{repeat}", "\t{turn}\tWhite", "\t{turn}\tBlack", "turn-order}",
                "{board-setup", "\t{setup}\tWhite Disc a1", "\t{setup}\tBlack Block a4", "board-setup}" };
            // Where keeps the output's order, so this checks that each expected line is there and
            // in this order, ignoring any others.
            Assert.Equal(expected, lines.Where(l => expected.Contains(l)));
            // Fifteen position and dummy lines, one per square.
            Assert.Equal(15, lines.Count(l => l.StartsWith("\t{position}") || l.StartsWith("\t{dummy}")));
        }

        [Fact]
        public void BrokenFilesGiveTheirOwnMessages()
        {
            Exception syntax = Assert.Throws<Exception>(() => new Game(Sample.WriteZrf("(game\n (title \"Broken\")\n (players A B)\n")));
            Assert.Equal("Expecting \"RightParen\", found \"EOF\" at line 4", syntax.Message);

            string unknownPlayer = "(game (title \"Bad\") (players A B) (turn-order A B) (board (grid (start-rectangle 0 0 10 10)" +
                " (dimensions (\"a/b\" (10 0)) (\"1/2\" (0 10))))) (piece (name P)) (board-setup (C (P a1))))";
            Exception definition = Assert.Throws<Exception>(() => new Game(Sample.WriteZrf(unknownPlayer)));
            // C is not among the players A and B.
            Assert.Equal("\"C\" found in \"board-setup\" is not a defined player.", definition.Message);

            // A string still open at the end of the file is reported, not read for ever.
            Exception openString = null;
            // Run on a background thread and joined for 10 seconds, so a parser that loops fails
            // the test instead of hanging the run, and does not keep the process alive.
            Thread open = new Thread(() => openString = Record.Exception(() => new Game(Sample.WriteZrf("(game\n (title \"Open)\n")))) { IsBackground = true };
            open.Start();
            Assert.True(open.Join(TimeSpan.FromSeconds(10)));
            Assert.Equal("Expecting \"RightParen\", found \"_UNKNOWN_\" at line 3", openString.Message);
        }

        [Fact]
        public void AccentedLettersInCommentsAndStringsAreRead()
        {
            string accented = "; Café\n(game (title \"Duel à la café\") (engine \"axiom.dll\") (players A B) (turn-order A B)" +
                " (board (grid (start-rectangle 0 0 10 10) (dimensions (\"a/b\" (10 0)) (\"1/2\" (0 10))))) (piece (name P)) (board-setup (A (P a1))))";
            // Accented letters in the comment and the title come through unchanged.
            Assert.Equal("Duel à la café", new Game(Sample.WriteZrf(accented)).Title);
        }
    }
}
