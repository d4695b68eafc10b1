using System.Windows.Forms;

namespace Axiom
{
    /// <summary>
    /// A row of the move history: the turn number, shown on the first move of a turn ("3.") and
    /// left blank for the later movers of that turn and for board edits.
    /// </summary>
    public class TurnListViewItem : ListViewItem
    {
        public TurnListViewItem(int turnNumber, bool isNewTurn, bool isEdit)
        {
            this.Text = (isNewTurn && !isEdit) ? turnNumber.ToString() + "." : "";
        }
    }

    /// <summary>
    /// The move column of a history row: shows the terse move and keeps the move for replay.
    /// </summary>
    public class MoveListViewSubItem : ListViewItem.ListViewSubItem
    {
        private Move move;

        public MoveListViewSubItem(Move move)
        {
            this.move = move;
            this.Text = move.ToTerseString();
        }

        public Move Move                        { get { return move; } }
    }
}
