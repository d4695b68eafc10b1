/*
 * Drives the program's main window, opened on the sample game, the way a user would, and checks
 * the results in its title, status bar, history list and board pixels. The constructor builds a
 * fresh form for each test and finds its one board, history list and status bar. Drag reaches the
 * board's protected mouse handlers through reflection at square centres from Square. WaitForMoves
 * pumps the window's messages so the computer's timed replies can land. Pixel renders the board to
 * a bitmap to read back colours.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Axiom.Tests
{
    /// <summary>
    /// The main window as the program starts it, driven through its menus, its board's pointer
    /// events and its history list.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        MainForm form;
        BoardPictureBox board;
        ListView history;
        StatusBar status;

        public MainWindowTests()
        {
            // Settings is static and shared by every test, so highlighting is switched off before
            // the form first paints.
            Settings.HighlightMovable = false;
            form = new MainForm(Sample.Path);
            form.Show();
            // Single throws unless the form holds exactly one control of that type, so a changed
            // layout fails here rather than later.
            board = form.Controls.OfType<BoardPictureBox>().Single();
            history = form.Controls.OfType<ListView>().Single();
            status = form.Controls.OfType<StatusBar>().Single();
            // Lets pending layout and paint messages run so the first assertions see a drawn
            // window.
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        // The centre of a square of the sample's 4x4 board, "a1" at the bottom left.
        static Point Square(string name)
        {
            // Squares are 60 pixels wide with the first centre 40 pixels in. For example, "a1"
            // gives (40, 220) and "b3" gives (100, 100), all within the 260-pixel board.
            return new Point(40 + 60 * (name[0] - 'a'), 40 + 60 * ('4' - name[1]));
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            // Reflection reaches the protected virtual On... method declared on Control. Invoke
            // dispatches virtually, so the control's own override handles the event.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        void Drag(string from, string to)
        {
            // No move event is raised in between, so the board sees only the press square and the
            // release square.
            Raise(board, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, Square(from).X, Square(from).Y, 0));
            Raise(board, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, Square(to).X, Square(to).Y, 0));
        }

        // Runs the window's messages until the history has that many moves (the computer's timer).
        void WaitForMoves(int count)
        {
            // A 20-second limit keeps a stalled computer from hanging the run. On timeout, the
            // assertion below fails and reports the count actually reached.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (history.Items.Count < count && DateTime.Now < end)
            {
                // The computer moves from a timer, whose ticks only run while this thread
                // processes messages. Sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.Equal(count, history.Items.Count);
        }

        string[] Moves()
        {
            // Joins the first column with the second, so White's entry reads "1." + " " + "Disc a1
            // x a4". Black's entry has an empty first column and reads " Disc b4 x b1".
            return history.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray();
        }

        Color Pixel(Point point)
        {
            using (Bitmap bitmap = new Bitmap(board.Width, board.Height))
            {
                // Renders the control as it would paint on screen. The using block disposes the
                // bitmap after the single pixel is read.
                board.DrawToBitmap(bitmap, new Rectangle(0, 0, board.Width, board.Height));
                return bitmap.GetPixel(point.X, point.Y);
            }
        }

        [Fact]
        public void StartOpensTheGameNamedOnTheCommandLine()
        {
            Assert.Equal("Disc Duel", form.Text);
            Assert.Equal(new Size(260, 260), board.Size);
            Assert.Equal("1. White to move", status.Panels[0].Text);
            // The second top-level menu's second item holds the variants. Index 1 in its list is a
            // separator.
            MenuItem variants = form.Menu.MenuItems[1].MenuItems[1];
            Assert.Equal(new[] { "Disc Duel", "-", "Disc Duel, small board" }, variants.MenuItems.Cast<MenuItem>().Select(m => m.Text));
            // The board image is drawn, and a white disc stands centred on a1.
            Assert.Equal(Color.FromArgb(232, 220, 192), Pixel(new Point(15, 15)));
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(Square("a1")));
        }

        [Fact]
        public void AVariantFromTheMenuIsSelectedAndStarted()
        {
            Assert.True(Settings.AnimateMoveCaptures);

            form.Menu.MenuItems[1].MenuItems[1].MenuItems[2].PerformClick();

            Assert.Equal("Disc Duel, small board", form.Text);
            Assert.Equal(new Size(140, 140), board.Size);
            Assert.False(Settings.AnimateMoveCaptures);
            Assert.Equal("1. White to move", status.Panels[0].Text);
        }

        [Fact]
        public void APersonsMoveIsAnsweredByTheComputer()
        {
            Drag("a1", "a4");

            Assert.Equal("1. Disc a1 x a4", Moves()[0]);
            WaitForMoves(2);
            Assert.Equal(" Disc b4 x b1", Moves()[1]);
            Assert.Equal("CloseGame (0)   Depth 1   Nodes 17", status.Panels[1].Text);
            Assert.Equal("2. White to move", status.Panels[0].Text);
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(Square("a4")));
            Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(Square("b1")));
        }

        [Fact]
        public void AReleaseWhereNoMoveGoesChangesNothing()
        {
            Drag("a1", "b2");
            Drag("a4", "a1");

            Assert.Empty(history.Items);
            Assert.Equal("1. White to move", status.Panels[0].Text);
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(Square("a1")));
        }

        [Fact]
        public void AnEarlierEntryReplaysAndAMoveFromThereCutsOffTheRest()
        {
            Drag("a1", "a4");
            WaitForMoves(2);
            Drag("c1", "c4");
            WaitForMoves(4);

            // Selecting Black's reply replays the position after it, which is move 2 with White to
            // move.
            history.Items[1].Selected = true;

            Assert.Equal("2. White to move", status.Panels[0].Text);
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(Square("c1")));
            Assert.Equal(Color.FromArgb(0, 0, 0), Pixel(Square("c4")));

            Drag("d1", "d4");
            // The new move drops the later entries, leaving three, and the computer's answer
            // brings the count back to four.
            WaitForMoves(4);
            Assert.Equal(new[] { "1. Disc a1 x a4", " Disc b4 x b1", "2. Block d1 x d4" }, Moves().Take(3));
        }

        [Fact]
        public void AKeyOnTheFirstEntryGoesBackToTheStartAndNewGameClearsTheHistory()
        {
            Drag("a1", "a4");
            WaitForMoves(2);
            history.Items[0].Selected = true;
            Assert.Equal("1... Black to move", status.Panels[0].Text);

            Raise(history, "OnKeyDown", new KeyEventArgs(Keys.Space));

            Assert.Equal("1. White to move", status.Panels[0].Text);
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(Square("a1")));

            form.Menu.MenuItems[1].MenuItems[0].PerformClick();
            Assert.Empty(history.Items);
            Assert.Equal(Color.FromArgb(255, 255, 255), Pixel(Square("a1")));
        }

        [Fact]
        public void HighlightMovableMarksTheSquaresThatHaveMoves()
        {
            // Twenty-eight pixels below the centre stays inside the 60-pixel square, near its
            // bottom edge, where the highlight is checked.
            Point a1Edge = new Point(Square("a1").X, Square("a1").Y + 28);
            Point a4Edge = new Point(Square("a4").X, Square("a4").Y + 28);
            Color plain = Pixel(a1Edge);

            Settings.HighlightMovable = true;

            Assert.Equal(Color.FromArgb(255, 255, 0), Pixel(a1Edge));
            Assert.Equal(plain, Pixel(a4Edge));
            Settings.HighlightMovable = false;
        }
    }
}
