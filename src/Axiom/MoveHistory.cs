/*
 * Keeps a ListView of played moves in step with the game and replays the game up to whichever row
 * the user selects. Before adding a row for a new move, Update removes any rows after a selected
 * earlier row, so the history continues from that point. SelectedIndexChanged restarts the game,
 * reapplies every move from the first row through the selected one, and then calls the supplied
 * restart delegate. The selection index and the playback guard are static, so every instance
 * shares them.
 */
using System;
using System.Windows.Forms;

namespace Axiom
{
    class MoveHistory
    {
        /// <summary>
        /// Sentinels for selectedMoveItemIndex; values from zero up are row indexes.
        /// </summary>
        private enum MoveHistoryIndex
        {
            NoSelection = -2,
            GameStart   = -1,
            FirstMove   =  0,
        }

        Game game;
        ListView moveHistoryListView;
        /// <summary>
        /// While set, SelectedIndexChanged ignores selection changes, such as those Update makes
        /// itself.
        /// </summary>
        static bool disablePlayback = false; // can be disabled after a move is added
        static int selectedMoveItemIndex = (int)MoveHistoryIndex.NoSelection; // default until game is started

        public MoveHistory(Game game, ListView moveHistoryListView)
        {
            this.game = game;
            this.moveHistoryListView = moveHistoryListView;
        }

        public void Update(Move move)
        {
            // Index of the last row; -1 when the list is empty.
            int itemCount = moveHistoryListView.Items.Count - 1;

            if (selectedMoveItemIndex > (int)MoveHistoryIndex.NoSelection)
            {
                // Example: five rows (itemCount 4) with row 1 selected removes rows 4, 3 and 2,
                // leaving rows 0 and 1 before the new move is added.
                if (selectedMoveItemIndex < itemCount)
                {
                    moveHistoryListView.BeginUpdate();

                    // Removes rows from the end backwards so the indexes still to be visited stay
                    // valid.
                    for (int i = itemCount; i > selectedMoveItemIndex; --i)
                        moveHistoryListView.Items[i].Remove();

                    moveHistoryListView.EndUpdate();

                    itemCount = selectedMoveItemIndex;
                }

                selectedMoveItemIndex = (int)MoveHistoryIndex.NoSelection;
            }

            disablePlayback = true;

            // The turn number and edit marker go in the first column and the move in a sub-item,
            // which SelectedIndexChanged reads back at SubItems[1].
            moveHistoryListView.Items.Add(new TurnListViewItem(game.TurnOrder.TurnNumber, game.TurnOrder.IsNewTurn, move.IsEdit))
                                     .SubItems.Add(new MoveListViewSubItem(move));

            // Set the current move as selected and make sure it is in view.

            itemCount = moveHistoryListView.Items.Count - 1;
            selectedMoveItemIndex = itemCount;

            moveHistoryListView.EnsureVisible(itemCount);

            moveHistoryListView.Focus();

            moveHistoryListView.Items[itemCount].Selected = true;
            moveHistoryListView.Items[itemCount].Focused = true;

            disablePlayback = false;
        }

        public delegate void Restart(bool generateMoves);

        /// <summary>
        /// Rebuilds the game from the start rather than undoing moves, so the board always matches
        /// the moves up to the selected row.
        /// </summary>
        public void SelectedIndexChanged(Restart restart)
        {
            if (!disablePlayback)
            {
                // Make sure the current turn order is the same as the start of turn order

                if (moveHistoryListView.SelectedItems.Count == 0 && selectedMoveItemIndex == (int)MoveHistoryIndex.GameStart)
                {
                    // No row selected after KeyDown cleared the first row: returns to the initial
                    // position and asks restart not to generate moves.
                    game.Start();
                    restart(false);
                }
                else if (moveHistoryListView.SelectedItems.Count == 1)
                {
                    game.Start();

                    ListViewItem selectedItem = moveHistoryListView.SelectedItems[0];

                    selectedMoveItemIndex = moveHistoryListView.Items.IndexOf(selectedItem);

                    ListViewItem moveItem = null;
                    bool generateMoves = true;

                    for (int i = (int)MoveHistoryIndex.FirstMove; i <= selectedMoveItemIndex; ++i)
                    {
                        // Reset at each step so only the last replayed move decides the value
                        // passed to restart.
                        generateMoves = true;

                        moveItem = moveHistoryListView.Items[i];

                        MoveListViewSubItem moveSubItem = (MoveListViewSubItem)moveItem.SubItems[1];

                        game.MakeAMove(moveSubItem.Move);

                        if (moveSubItem.Move.AdvancesTurn)
                            game.NextTurn();

                        if (moveSubItem.Move.IsPartial)
                        {
                            // When this returns true the turn is advanced; otherwise generateMoves
                            // stays false unless a later row resets it.
                            if (game.GenerateMoves())
                            {
                                // This really only enables the playback of the only remaining moves.  The player can't make any
                                // moves now so set it the next turn to prevent undo's in the history list.
                                game.NextTurn();
                            }
                            else
                                generateMoves = false;
                        }
                    }

                    restart(generateMoves);
                }
            }
        }

        /// <summary>
        /// Acts only when the first row is selected; switching to GameStart lets the next selection
        /// change, with no row selected, replay the empty game.
        /// </summary>
        public void KeyDown(BoardPictureBox boardPictureBox)
        {
            // Allows the first item to be deselected in the list view.
            if (selectedMoveItemIndex == (int)MoveHistoryIndex.FirstMove)
            {
                selectedMoveItemIndex = (int)MoveHistoryIndex.GameStart;
                moveHistoryListView.Items[(int)MoveHistoryIndex.FirstMove].Selected = false;
                moveHistoryListView.Items[(int)MoveHistoryIndex.FirstMove].Focused = false;
                // Redraws the board after the selection is cleared.
                boardPictureBox.Invalidate();
            }
        }
    }
}
