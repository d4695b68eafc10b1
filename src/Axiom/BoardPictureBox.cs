using System.Drawing;
using System.Windows.Forms;

namespace Axiom
{
    /// <summary>
    /// Draws the game's board image, the pieces on their squares, the marks of movable squares when
    /// Settings.HighlightMovable is on, and the piece of the animation item in flight.
    /// </summary>
    public class BoardPictureBox : PictureBox
    {
        private Game game;
        private AnimationItem animationItem;    // Item being animated, or null

        public Game Game
        {
            set
            {
                game = value;
                Size = game.Board.Size;
                Invalidate();
            }
        }

        public AnimationItem AnimationItem
        {
            set
            {
                animationItem = value;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (game == null)
                return;

            Graphics g = e.Graphics;
            g.DrawImage(game.GameDefinition.BoardImages[0].Bitmap, new Rectangle(new Point(0, 0), game.Board.Size));

            foreach (Position position in game.Board.Positions)
            {
                GameDefinitions.Position square = position.Type;
                if (square.IsDummy)
                    continue;
                if (Settings.HighlightMovable && position.HasMoves)
                {
                    using (Pen pen = new Pen(Color.Yellow, 3))
                        g.DrawRectangle(pen, square.Left + 1, square.Top + 1, square.Width - 2, square.Height - 2);
                }
                // The square that an animated piece leaves is drawn without it.
                if (position.Piece != null && !position.Piece.Type.IsDummy &&
                    (animationItem == null || square != animationItem.ErasePosition))
                {
                    Bitmap bitmap = position.Piece.Bitmap;
                    if (bitmap != null)
                        DrawBitmap(g, bitmap, square.Left + (square.Width - bitmap.Width + 1) / 2, square.Top + (square.Height - bitmap.Height + 1) / 2);
                }
            }

            if (animationItem != null && animationItem.AnimationPiece != null)
                DrawBitmap(g, animationItem.AnimationPiece.Bitmap, animationItem.AnimationPoint.X, animationItem.AnimationPoint.Y);
        }

        // At its pixel size, whatever the bitmap's resolution.
        private void DrawBitmap(Graphics g, Bitmap bitmap, int x, int y)
        {
            g.DrawImage(bitmap, x, y, bitmap.Width, bitmap.Height);
        }
    }
}
