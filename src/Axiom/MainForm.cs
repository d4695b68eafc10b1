/*
 * Loads a game file into a Game and runs play as a loop. Ready shows the position and either
 * starts computerTimer for a computer side or plays a lone pass. MakeMove makes a move in the
 * engine, animates its items on boardPictureBox, records it in MoveHistory, advances the turn and
 * calls Ready again. A person picks moves by pressing and releasing on the board, with a context
 * menu when several fit. Selecting in the history list replays an earlier position through the
 * Restart callback. The game, move history and pressed square are shared by all handlers, and game
 * is set only by a successful OpenGame, which also enables the menus that read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Axiom
{
    /// <summary>
    /// The main window: the board, the move history and the status line, with the menus that open
    /// a game, choose its variant and sides, and start it; people move with the pointer and the
    /// computer's sides move by the engine's search.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Each animation frame sleeps this long on the window's own thread, so a larger value
        /// slows every animated item in proportion.
        /// </summary>
        private const int AnimationFrameTime = 10;  // ms between two frames of an animation

        private string gameFileFullPath;            // Game file named at start, or null
        /// <summary>
        /// Null until the first OpenGame succeeds; the Game and Help menus and Export Forth that
        /// read it start disabled until then.
        /// </summary>
        private Game game;
        /// <summary>
        /// Replaced by each NewGame around moveHistoryListView; it is null before any game, which
        /// the list's selection handler checks.
        /// </summary>
        private MoveHistory moveHistory;
        /// <summary>
        /// Set on every MouseDown and read on the following MouseUp.
        /// </summary>
        private Position fromPosition;              // Square where a person pressed, or null

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem fileMenuItem;
        private System.Windows.Forms.MenuItem openMenuItem;
        private System.Windows.Forms.MenuItem exportForthMenuItem;
        private System.Windows.Forms.MenuItem fileSeparatorMenuItem;
        private System.Windows.Forms.MenuItem exitMenuItem;
        private System.Windows.Forms.MenuItem gameMenuItem;
        private System.Windows.Forms.MenuItem newGameMenuItem;
        private System.Windows.Forms.MenuItem variantsMenuItem;
        private System.Windows.Forms.MenuItem passMenuItem;
        private System.Windows.Forms.MenuItem gameSeparatorMenuItem;
        private System.Windows.Forms.MenuItem chooseSidesMenuItem;
        private System.Windows.Forms.MenuItem computerOpponentMenuItem;
        private System.Windows.Forms.MenuItem optionsMenuItem;
        private System.Windows.Forms.MenuItem helpMenuItem;
        private System.Windows.Forms.MenuItem descriptionMenuItem;
        private System.Windows.Forms.MenuItem historyMenuItem;
        private System.Windows.Forms.MenuItem strategyMenuItem;
        private Axiom.BoardPictureBox boardPictureBox;
        private System.Windows.Forms.ListView moveHistoryListView;
        private System.Windows.Forms.ColumnHeader turnColumnHeader;
        private System.Windows.Forms.ColumnHeader moveColumnHeader;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.StatusBarPanel turnStatusBarPanel;
        private System.Windows.Forms.StatusBarPanel searchStatusBarPanel;
        private System.Windows.Forms.Timer computerTimer;
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Disposing components also disposes the main menu and computerTimer, which
        /// InitializeComponent created inside it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The Game and Help menus, Pass and Export Forth start disabled, so nothing reaches game
        /// before one loads; computerTimer's 200 ms interval is the pause between Ready and a
        /// computer search.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
            this.fileMenuItem = new System.Windows.Forms.MenuItem();
            this.openMenuItem = new System.Windows.Forms.MenuItem();
            this.exportForthMenuItem = new System.Windows.Forms.MenuItem();
            this.fileSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.exitMenuItem = new System.Windows.Forms.MenuItem();
            this.gameMenuItem = new System.Windows.Forms.MenuItem();
            this.newGameMenuItem = new System.Windows.Forms.MenuItem();
            this.variantsMenuItem = new System.Windows.Forms.MenuItem();
            this.passMenuItem = new System.Windows.Forms.MenuItem();
            this.gameSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this.chooseSidesMenuItem = new System.Windows.Forms.MenuItem();
            this.computerOpponentMenuItem = new System.Windows.Forms.MenuItem();
            this.optionsMenuItem = new System.Windows.Forms.MenuItem();
            this.helpMenuItem = new System.Windows.Forms.MenuItem();
            this.descriptionMenuItem = new System.Windows.Forms.MenuItem();
            this.historyMenuItem = new System.Windows.Forms.MenuItem();
            this.strategyMenuItem = new System.Windows.Forms.MenuItem();
            this.boardPictureBox = new Axiom.BoardPictureBox();
            this.moveHistoryListView = new System.Windows.Forms.ListView();
            this.turnColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.moveColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.turnStatusBarPanel = new System.Windows.Forms.StatusBarPanel();
            this.searchStatusBarPanel = new System.Windows.Forms.StatusBarPanel();
            this.computerTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.boardPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.turnStatusBarPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchStatusBarPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.fileMenuItem,
            this.gameMenuItem,
            this.helpMenuItem});
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.Index = 0;
            this.fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.openMenuItem,
            this.exportForthMenuItem,
            this.fileSeparatorMenuItem,
            this.exitMenuItem});
            this.fileMenuItem.Text = "&File";
            // 
            // openMenuItem
            // 
            this.openMenuItem.Index = 0;
            this.openMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            // 
            // exportForthMenuItem
            // 
            this.exportForthMenuItem.Enabled = false;
            this.exportForthMenuItem.Index = 1;
            this.exportForthMenuItem.Text = "&Export Forth...";
            this.exportForthMenuItem.Click += new System.EventHandler(this.exportForthMenuItem_Click);
            // 
            // fileSeparatorMenuItem
            // 
            this.fileSeparatorMenuItem.Index = 2;
            this.fileSeparatorMenuItem.Text = "-";
            // 
            // exitMenuItem
            // 
            this.exitMenuItem.Index = 3;
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // gameMenuItem
            // 
            this.gameMenuItem.Enabled = false;
            this.gameMenuItem.Index = 1;
            this.gameMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.newGameMenuItem,
            this.variantsMenuItem,
            this.passMenuItem,
            this.gameSeparatorMenuItem,
            this.chooseSidesMenuItem,
            this.computerOpponentMenuItem,
            this.optionsMenuItem});
            this.gameMenuItem.Text = "&Game";
            // 
            // newGameMenuItem
            // 
            this.newGameMenuItem.Index = 0;
            this.newGameMenuItem.Shortcut = System.Windows.Forms.Shortcut.CtrlN;
            this.newGameMenuItem.Text = "&New Game";
            this.newGameMenuItem.Click += new System.EventHandler(this.newGameMenuItem_Click);
            // 
            // variantsMenuItem
            // 
            this.variantsMenuItem.Index = 1;
            this.variantsMenuItem.Text = "&Variant";
            // 
            // passMenuItem
            // 
            this.passMenuItem.Enabled = false;
            this.passMenuItem.Index = 2;
            this.passMenuItem.Text = "&Pass";
            this.passMenuItem.Click += new System.EventHandler(this.passMenuItem_Click);
            // 
            // gameSeparatorMenuItem
            // 
            this.gameSeparatorMenuItem.Index = 3;
            this.gameSeparatorMenuItem.Text = "-";
            // 
            // chooseSidesMenuItem
            // 
            this.chooseSidesMenuItem.Index = 4;
            this.chooseSidesMenuItem.Text = "Choose &Sides...";
            this.chooseSidesMenuItem.Click += new System.EventHandler(this.chooseSidesMenuItem_Click);
            // 
            // computerOpponentMenuItem
            // 
            this.computerOpponentMenuItem.Index = 5;
            this.computerOpponentMenuItem.Text = "&Computer Opponent...";
            this.computerOpponentMenuItem.Click += new System.EventHandler(this.computerOpponentMenuItem_Click);
            // 
            // optionsMenuItem
            // 
            this.optionsMenuItem.Index = 6;
            this.optionsMenuItem.Text = "&Options...";
            this.optionsMenuItem.Click += new System.EventHandler(this.optionsMenuItem_Click);
            // 
            // helpMenuItem
            // 
            this.helpMenuItem.Enabled = false;
            this.helpMenuItem.Index = 2;
            this.helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.descriptionMenuItem,
            this.historyMenuItem,
            this.strategyMenuItem});
            this.helpMenuItem.Text = "&Help";
            // 
            // descriptionMenuItem
            // 
            this.descriptionMenuItem.Index = 0;
            this.descriptionMenuItem.Text = "&Description";
            this.descriptionMenuItem.Click += new System.EventHandler(this.descriptionMenuItem_Click);
            // 
            // historyMenuItem
            // 
            this.historyMenuItem.Index = 1;
            this.historyMenuItem.Text = "&History";
            this.historyMenuItem.Click += new System.EventHandler(this.historyMenuItem_Click);
            // 
            // strategyMenuItem
            // 
            this.strategyMenuItem.Index = 2;
            this.strategyMenuItem.Text = "&Strategy";
            this.strategyMenuItem.Click += new System.EventHandler(this.strategyMenuItem_Click);
            // 
            // boardPictureBox
            // 
            this.boardPictureBox.Location = new System.Drawing.Point(0, 0);
            this.boardPictureBox.Name = "boardPictureBox";
            this.boardPictureBox.Size = new System.Drawing.Size(400, 400);
            this.boardPictureBox.TabIndex = 0;
            this.boardPictureBox.TabStop = false;
            this.boardPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.boardPictureBox_MouseDown);
            this.boardPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.boardPictureBox_MouseUp);
            // 
            // moveHistoryListView
            // 
            this.moveHistoryListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.turnColumnHeader,
            this.moveColumnHeader});
            this.moveHistoryListView.Dock = System.Windows.Forms.DockStyle.Right;
            this.moveHistoryListView.FullRowSelect = true;
            this.moveHistoryListView.HideSelection = false;
            this.moveHistoryListView.Location = new System.Drawing.Point(400, 0);
            this.moveHistoryListView.MultiSelect = false;
            this.moveHistoryListView.Name = "moveHistoryListView";
            this.moveHistoryListView.Size = new System.Drawing.Size(200, 400);
            this.moveHistoryListView.TabIndex = 1;
            this.moveHistoryListView.UseCompatibleStateImageBehavior = false;
            this.moveHistoryListView.View = System.Windows.Forms.View.Details;
            this.moveHistoryListView.SelectedIndexChanged += new System.EventHandler(this.moveHistoryListView_SelectedIndexChanged);
            this.moveHistoryListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.moveHistoryListView_KeyDown);
            // 
            // turnColumnHeader
            // 
            this.turnColumnHeader.Text = "Turn";
            this.turnColumnHeader.Width = 45;
            // 
            // moveColumnHeader
            // 
            this.moveColumnHeader.Text = "Move";
            this.moveColumnHeader.Width = 150;
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 400);
            this.statusBar.Name = "statusBar";
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.turnStatusBarPanel,
            this.searchStatusBarPanel});
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(600, 22);
            this.statusBar.TabIndex = 2;
            // 
            // turnStatusBarPanel
            // 
            this.turnStatusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.turnStatusBarPanel.Name = "turnStatusBarPanel";
            // 
            // searchStatusBarPanel
            // 
            this.searchStatusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.searchStatusBarPanel.Name = "searchStatusBarPanel";
            // 
            // computerTimer
            // 
            this.computerTimer.Interval = 200;
            this.computerTimer.Tick += new System.EventHandler(this.computerTimer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(600, 422);
            this.Controls.Add(this.boardPictureBox);
            this.Controls.Add(this.moveHistoryListView);
            this.Controls.Add(this.statusBar);
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Text = "Axiom";
            ((System.ComponentModel.ISupportInitialize)(this.boardPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.turnStatusBarPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.searchStatusBarPanel)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// A null path opens the window with no game, waiting for File, Open.
        /// </summary>
        public MainForm(string gameFileFullPath)
        {
            InitializeComponent();

            this.gameFileFullPath = gameFileFullPath;
        }

        /// <summary>
        /// The game named at start is opened once the window shows: Mono loses a paint made before.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (gameFileFullPath != null)
                OpenGame(gameFileFullPath);
        }

        #region Game

        /// <summary>
        /// A file that fails to parse or to define is reported with its own message, and the game
        /// that was loaded stays.
        /// </summary>
        public void OpenGame(string gameFileFullPath)
        {
            Game newGame;
            // The Game is built before anything changes, so a failure leaves the current game, its
            // variants menu and the enabled menus as they were.
            try
            {
                newGame = new Game(gameFileFullPath);
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, Path.GetFileName(gameFileFullPath), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Separators are added as items too, so each menu item's index equals its variant's
            // index, which variantMenuItem_Click relies on.
            variantsMenuItem.MenuItems.Clear();
            foreach (GameDefinitions.Variant variant in newGame.GameDefinition.Variants)
                variantsMenuItem.MenuItems.Add(variant.IsSeparator ? new MenuItem("-") : new MenuItem(variant.Title, new EventHandler(variantMenuItem_Click)));

            gameMenuItem.Enabled = true;
            helpMenuItem.Enabled = true;
            exportForthMenuItem.Enabled = true;
            SetGame(newGame);
        }

        /// <summary>
        /// Shows the selected game and variant and starts it; the variant's "animate captures"
        /// option says whether the pieces that a move takes are animated.
        /// </summary>
        private void SetGame(Game game)
        {
            this.game = game;
            // Any option value other than exactly "false" turns animated captures on.
            Settings.AnimateMoveCaptures = game.GameDefinition.Options["animate captures"] != "false";
            Text = game.Title;
            boardPictureBox.Game = game;
            // Width is the board plus the history list, height the board but at least 300 pixels
            // plus the status bar: a 250 by 150 board gives a 450 by 322 client area with the
            // designer's sizes.
            ClientSize = new System.Drawing.Size(boardPictureBox.Width + moveHistoryListView.Width,
                Math.Max(boardPictureBox.Height, 300) + statusBar.Height);
            NewGame();
        }

        public void NewGame()
        {
            // Stops a computer search still pending for the previous game before the history is
            // replaced.
            computerTimer.Stop();
            moveHistoryListView.Items.Clear();
            moveHistory = new MoveHistory(game, moveHistoryListView);
            searchStatusBarPanel.Text = "";
            game.Start();
            Ready();
        }

        private bool IsComputerToMove
        {
            get
            {
                Player side;
                // A player whose ordinal is missing from Sides counts as a person.
                return game.Sides.TryGetValue(game.CurrentPlayer.Ordinal, out side) && side.IsComputer;
            }
        }

        /// <summary>
        /// Shows the position, and whose turn it is or how the game ended.
        /// </summary>
        private void ShowPosition()
        {
            boardPictureBox.Invalidate();
            // Pass is offered only on a person's turn in a running game whose generated moves
            // include a pass.
            passMenuItem.Enabled = !game.IsOver && !IsComputerToMove && game.MovesList.PassMovePresent;
            if (game.IsOver)
                turnStatusBarPanel.Text = OutcomeText();
            else
                turnStatusBarPanel.Text = String.Format("{0} {1} to move", game.TurnOrder.TurnNumberString, game.CurrentPlayer.Name);
        }

        /// <summary>
        /// Shows the position; then the computer's side gets its search once the window has
        /// painted, and a person's only move, a pass, is made.
        /// </summary>
        private void Ready()
        {
            ShowPosition();
            if (game.IsOver)
                return;
            // The timer delays the search so the window paints the new position first; its tick
            // stops it again.
            if (IsComputerToMove)
                computerTimer.Start();
            else if (game.MovesList.PassIsOnlyMove)
                MakeMove(game.MovesList[0], true);
        }

        private string OutcomeText()
        {
            Player player = null;
            // Outcome fills player through the ref argument with the side that the result refers
            // to.
            AxiomEngine.GameResult result = game.Outcome(ref player);
            string text;
            if (result == AxiomEngine.GameResult.WIN_SCORE)
                text = String.Format("{0} wins.", player);
            else if (result == AxiomEngine.GameResult.LOSS_SCORE)
                text = String.Format("{0} loses.", player);
            else
                text = "The game is a draw.";
            if (!String.IsNullOrEmpty(game.ZComment))
                text += " " + game.ZComment;
            return text;
        }

        /// <summary>
        /// Makes the move in the engine, then animates and applies its items one by one; the turn
        /// passes on as MoveHistory's replay does.
        /// </summary>
        public void MakeMove(Move move, bool isHuman)
        {
            try
            {
                // If the engine rejects the move nothing below runs, so the board, history and
                // turn stay as they were.
                game.EngineMakeAMove(move);
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Items come one at a time, and each is applied before the next is taken, so a later
            // item starts from the board that the earlier ones changed.
            AnimationItems animationItems = new AnimationItems(new AnimationItemFactory(game), move, isHuman);
            for (AnimationItem item = animationItems.NextItem(); item != null; item = animationItems.NextItem())
            {
                if (item.IsAnimatable)
                {
                    // Refresh paints at once, unlike Invalidate, so each frame shows during the
                    // Sleep; the window takes no input until the whole move is done.
                    item.Initialize();
                    boardPictureBox.AnimationItem = item;
                    while (!item.IsAnimationComplete())
                    {
                        item.NextFrame();
                        boardPictureBox.Refresh();
                        Thread.Sleep(AnimationFrameTime);
                    }
                    // Cleared before Apply so the square the piece left is drawn from the board
                    // again rather than skipped.
                    boardPictureBox.AnimationItem = null;
                }
                item.Apply();
            }

            game.Board.SetMoveContext(move);
            moveHistory.Update(move);
            // This order of NextTurn, GenerateMoves and CheckGameOver has to match MoveHistory's
            // replay, or a replayed position could show a different side to move.
            if (move.AdvancesTurn)
                game.NextTurn();
            if (move.IsPartial && game.GenerateMoves())
                game.NextTurn();
            // Moves are generated only for a game still running, so ShowPosition's Pass check and
            // the next pointer release see the new list.
            if (!game.CheckGameOver())
                game.GenerateMoves();
            Ready();
            // Ready has already put the outcome text in the status bar, and the box repeats it.
            if (game.IsOver)
                MessageBox.Show(this, turnStatusBarPanel.Text, "Game Over");
        }

        private void computerTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each Ready gives at most one search.
            computerTimer.Stop();
            // The game may have ended or the sides changed since the timer was started.
            if (game.IsOver || !IsComputerToMove)
                return;

            game.Search(Settings.ThinkingTime, Settings.Strength, Settings.Variety);

            // The search leaves its results in AxiomEngine's static fields, which are read right
            // after it returns.
            int score = AxiomEngine._plScore;
            Game.ScoreClass scoreClass = game.ClassifyScore(score);
            string scoreText = scoreClass.ToString();
            if (scoreClass == Game.ScoreClass.WinInX)
                scoreText = String.Format("Win in {0}", game.MovesToWin(score));
            else if (scoreClass == Game.ScoreClass.LossInX)
                scoreText = String.Format("Loss in {0}", game.MovesToLose(score));
            searchStatusBarPanel.Text = String.Format("{0} ({1})   Depth {2}   Nodes {3}", scoreText, score, AxiomEngine._plDepth, AxiomEngine._plNodes);

            // _bestMove holds the move as NUL-terminated bytes; the text before the first '\0' is
            // the notation that Move parses.
            string bestMove = Encoding.Default.GetString(AxiomEngine._bestMove);
            MakeMove(new Move(game.GameDefinition, bestMove.Substring(0, bestMove.IndexOf('\0'))), false);
        }

        #endregion
        #region Moves by people

        private void boardPictureBox_MouseDown(object sender, MouseEventArgs e)
        {
            // With no game loaded the press is recorded as null, so MouseUp never touches game.
            fromPosition = (game == null) ? null : game.Board.Position(e.Location);
        }

        /// <summary>
        /// A release on another square makes the moves from the pressed square to it; a click on
        /// one square makes its drops. Several moves are offered in a menu; none changes nothing.
        /// </summary>
        private void boardPictureBox_MouseUp(object sender, MouseEventArgs e)
        {
            // Board presses are ignored once the game is over or while the computer's side is to
            // move.
            if (fromPosition == null || game.IsOver || IsComputerToMove)
                return;
            Position toPosition = game.Board.Position(e.Location);
            if (toPosition == null)
                return;

            // Releasing on the pressed square asks for drops there; releasing elsewhere asks for
            // moves from the pressed square to this one, for example a piece's step from one
            // square to its neighbour.
            List<Move> moves = (toPosition == fromPosition) ? game.Board.PlausableDrops(toPosition) : game.Board.PlausableMoves(fromPosition, toPosition);
            if (moves.Count == 1)
                MakeMove(moves[0], true);
            else if (moves.Count > 1)
            {
                // Each item carries its own move; choosing one runs movesMenuItem_Click, and
                // closing the menu without a choice makes no move.
                ContextMenu movesMenu = new ContextMenu();
                foreach (Move move in moves)
                {
                    MovesMenuItem movesMenuItem = new MovesMenuItem(move);
                    movesMenuItem.Click += new EventHandler(movesMenuItem_Click);
                    movesMenu.MenuItems.Add(movesMenuItem);
                }
                movesMenu.Show(boardPictureBox, e.Location);
            }
        }

        private void movesMenuItem_Click(object sender, EventArgs e)
        {
            MakeMove(((MovesMenuItem)sender).Move, true);
        }

        private void passMenuItem_Click(object sender, EventArgs e)
        {
            // The first pass in the generated moves is made; the menu item is enabled only when
            // ShowPosition found one.
            foreach (Move move in game.MovesList)
            {
                if (move.IsPassMove)
                {
                    MakeMove(move, true);
                    break;
                }
            }
        }

        #endregion
        #region Move history

        private void moveHistoryListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MoveHistory may replay a position and then call Restart; the null check covers
            // selection events before any game is opened.
            if (moveHistory != null)
                moveHistory.SelectedIndexChanged(new MoveHistory.Restart(Restart));
        }

        private void moveHistoryListView_KeyDown(object sender, KeyEventArgs e)
        {
            // MoveHistory keeps the selection of an earlier game's list, which New Game empties.
            if (moveHistoryListView.Items.Count > 0)
                moveHistory.KeyDown(boardPictureBox);
        }

        /// <summary>
        /// After a replay: the position is shown and its moves listed; the computer does not move
        /// from it until the sides are chosen again (a person's side may move at once).
        /// </summary>
        private void Restart(bool generateMoves)
        {
            // The timer stops so a queued computer search does not play from the replayed
            // position.
            computerTimer.Stop();
            if (generateMoves && !game.CheckGameOver())
                game.GenerateMoves();
            ShowPosition();
        }

        #endregion
        #region Menus

        private void openMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "ZRF game files (*.zrf)|*.zrf|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                OpenGame(Path.GetFullPath(openFileDialog.FileName));
        }

        private void exportForthMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Forth files (*.4th)|*.4th|All files (*.*)|*.*";
            // The suggested file name is the game's title with the .4th extension.
            saveFileDialog.FileName = game.Title + ".4th";
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // The writer is closed when the export ends, even if StreamAsForth throws.
                using (StreamWriter outputStream = new StreamWriter(saveFileDialog.FileName))
                    game.GameDefinition.StreamAsForth(outputStream);
            }
        }

        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The engine is cleaned up only if a game was loaded and the engine is in use.
            if (game != null && Settings.UseEngine)
                AxiomEngine.CleanUp();
            base.OnClosed(e);
        }

        private void newGameMenuItem_Click(object sender, EventArgs e)
        {
            NewGame();
        }

        /// <summary>
        /// The variant's menu item sits at the variant's index; the sides chosen stay chosen.
        /// </summary>
        private void variantMenuItem_Click(object sender, EventArgs e)
        {
            // Definition, title and sides are read first because Select replaces them; if the new
            // variant fails, the old one is selected again by its title.
            GameDefinitions.GameDefinition gameDefinition = game.GameDefinition;
            string title = game.Title;
            string sides = game.GetSidesToPlay();
            try
            {
                // The item at menu index 2 selects Variants[2], as OpenGame built the menu in
                // variant order.
                game.Select(gameDefinition, gameDefinition.Variants[((MenuItem)sender).Index]);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ((MenuItem)sender).Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                game.Select(gameDefinition, gameDefinition.Variants[title]);
            }
            // Reapplied so the sides set as person or computer stay set after the switch; SetGame
            // then starts the variant from its opening position.
            game.SetSidesToPlay(sides);
            SetGame(game);
        }

        private void chooseSidesMenuItem_Click(object sender, EventArgs e)
        {
            ChooseSides chooseSides = new ChooseSides();
            foreach (Player side in game.Sides.Values)
                chooseSides.AddSide(side);
            if (chooseSides.ShowDialog(this) == DialogResult.OK)
            {
                StringBuilder sides = new StringBuilder();
                // One letter per side in Sides order, H for the sides ticked in the dialog and C
                // for the rest: a two-side game with only the first ticked gives "HC".
                foreach (Player side in game.Sides.Values)
                    sides.Append(chooseSides.SideSelections.Contains(side) ? 'H' : 'C');
                game.SetSidesToPlay(sides.ToString());
                // Ready lets a side just handed to the computer start its search at once.
                Ready();
            }
        }

        private void computerOpponentMenuItem_Click(object sender, EventArgs e)
        {
            ComputerOpponent computerOpponent = new ComputerOpponent();
            if (computerOpponent.ShowDialog(this) == DialogResult.OK)
            {
                // The new values are read by the next computer search.
                Settings.ThinkingTime = computerOpponent.ThinkingTime;
                Settings.Strength = computerOpponent.Strength;
                Settings.Variety = computerOpponent.Variety;
            }
        }

        private void optionsMenuItem_Click(object sender, EventArgs e)
        {
            Options options = new Options(Settings.AnimateMoves, Settings.AnimateAllMoves, Settings.AnimateCreations,
                Settings.AnimateAllCreations, Settings.AnimateCaptures, Settings.HighlightMovable);
            if (options.ShowDialog(this) == DialogResult.OK)
            {
                Settings.AnimateMoves = options.AnimateMoves;
                Settings.AnimateAllMoves = options.AnimateAllMoves;
                Settings.AnimateCreations = options.AnimateCreations;
                Settings.AnimateAllCreations = options.AnimateAllCreations;
                Settings.AnimateCaptures = options.AnimateCaptures;
                Settings.HighlightMovable = options.HighlightMovable;
                // Repaints so a change to HighlightMovable shows at once.
                boardPictureBox.Invalidate();
            }
        }

        private void descriptionMenuItem_Click(object sender, EventArgs e)
        {
            // Description, History and Strategy show the definition's text as it stands in the
            // game file.
            MessageBox.Show(this, game.GameDefinition.Description.Text, "Description");
        }

        private void historyMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, game.GameDefinition.History.Text, "History");
        }

        private void strategyMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, game.GameDefinition.Strategy.Text, "Strategy");
        }

        #endregion
    }
}
