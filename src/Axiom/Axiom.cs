/*
 * Runs one game session: a ZRF file is parsed into a game definition, a variant is selected, and
 * from that the board, its positions, the turn order and the table of sides are built. Start
 * resets per-game state and, when the engine is in use, points the engine at its directory and
 * starts a new game. It then fills the board from the setup placements, sending each to the engine
 * as a move, resets the turn order and generates the first moves unless the game is already over.
 * Each move goes through MakeAMove, engine before board, then NextTurn advances the TurnOrder and
 * recomputes the side to move. TurnOrder walks the definition's turn list as an opening prefix
 * followed by a repeating tail, and MovesMenuItem wraps a Move for a menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Parser;

namespace Axiom
{
    #region Game

    // The following items can be passed 'by value' (actually, by reference)...
    // - definition (derived from ZRF)
    // - variant (derived from ZRF)

    public class Game
    {
        // Local members...
        private Board                               board;                      // The game board (state)
        private GameDefinitions.GameDefinition      gameDefinition;             // Game definition (@static)
        private GameDefinitions.Variant             variant;                    // Selected variant of game (@static)
        private bool                                isOver;                     // Game is over when true
        /// <summary>
        /// Set only by CheckGameOver from the engine, and put back to UNKNOWN_SCORE by each
        /// ResetState.
        /// </summary>
        private AxiomEngine.GameResult              lResult;                    // Local result to determine outcome
        private string                              zcomment;                   // Game comment (e.g. W_WINS)
        private Dictionary<int, Player>             sides;                      // Sides playing
        /// <summary>
        /// Null when the player whose turn it is has no entry in sides, because TryGetValue writes
        /// null on a miss.
        /// </summary>
        private Player                              currentSide;                // Current side to move
        /// <summary>
        /// Read by Outcome only when there are no sides at all.
        /// </summary>
        private GameDefinitions.Player              previousPlayer;             // Previous player to move
        private TurnOrder                           turnOrder;                  // Turn order provides a player for each turn
        
  		#region Constructors

        /// <summary>
        /// Parses the file and selects the first entry of the definition's variant list.
        /// </summary>
        public Game(string referenceFileFullPath)
        {
            ResetState();
            Load(referenceFileFullPath);
        }
    
        public Game(GameDefinitions.GameDefinition gameDefinition, GameDefinitions.Variant variant)
		{
            ResetState();
            Select(gameDefinition, variant);
        }
        
		#endregion
		#region State-oriented methods

        /// <summary>
        /// Pure green, passed to LoadImages as the colour to treat as transparent.
        /// </summary>
        private Color TransparentColor
        {
            get
            {
                // Chroma key
               return Color.FromArgb(0x00, 0xff, 0x00);
            }
        }
        
        /// <summary>
        /// Clears per-game results but not the board, sides or turn order; Start calls it before
        /// each new game, so a finished game's isOver no longer blocks CheckGameOver.
        /// </summary>
        private void ResetState()
        {
            isOver = false;
            currentSide = null;
            previousPlayer = null;
            lResult = AxiomEngine.GameResult.UNKNOWN_SCORE;
            zcomment = null;
        }

		private void Load(string referenceFileFullPath)
		{
            Parser.ZRF_Parser parser = new Parser.ZRF_Parser(referenceFileFullPath);
		    XmlDocument zrfDoc = parser.Parse();

            gameDefinition = new GameDefinitions.GameDefinition(zrfDoc, referenceFileFullPath);
            Select(gameDefinition, gameDefinition.Variants[0]);
		}
        
        /// <summary>
        /// Select game and variant.
        /// </summary>
        /// <param name="gameDefinition"></param>
        /// <param name="variant"></param>
        public void Select(GameDefinitions.GameDefinition gameDefinition, GameDefinitions.Variant variant)
        {
            this.gameDefinition = gameDefinition;
            this.variant = variant;
            this.gameDefinition.SelectGame(variant);
            this.gameDefinition.LoadImages(TransparentColor);
            
            // A fresh board is built on each call, so selecting another variant discards the
            // previous board and its pieces.
            this.board = new Board(this.gameDefinition);
            foreach (GameDefinitions.Position p in this.gameDefinition.Positions)
                this.board.AddPosition(new Position(p));
            
            if (this.gameDefinition.Engine.FullPath == null)
                Settings.UseEngine = false;     // Temporary override; used to debug ZTemp parts of ZRF files

            turnOrder = new TurnOrder(this.gameDefinition);
            GameDefinitions.Player firstSide = turnOrder.FirstSide;
            
            // Rebuilt on each call and keyed by player ordinal; players that are not sides get no
            // entry, which is why lookups elsewhere can yield null.
            sides = new Dictionary<int, Player>();
            Player newSide;
            foreach(GameDefinitions.Player player in this.gameDefinition.Players)
            {
                if(player.IsASide)
                {
                    newSide = new Player(player);
                    // Only the first side in turn order starts as human and every other side as
                    // computer; if no turn-order entry is a side, FirstSide is null and all sides
                    // start as computer.
                    newSide.IsComputer = player != firstSide;
                    sides.Add(player.Ordinal, newSide);
                }
            }
        }
        #endregion
        #region Methods for the main loop

        public bool Start()
        {
            ResetState();
            if (Settings.UseEngine)
            {
                // The process's current directory and the engine's working directory are both set
                // to the folder of the engine file before the new game starts; a negative status
                // aborts Start with an exception.
                string bookPath = Path.GetDirectoryName(gameDefinition.Engine.FullPath);
                Directory.SetCurrentDirectory(bookPath);

                // Set Path to game file
                AxiomEngine.DLL_SetWorkingDirectory(bookPath);

                // Start a new game
                int status = AxiomEngine.StartNewGame(gameDefinition.Title);
                if (status < 0) throw new Exception(String.Format("Error {0} invoking \"DLL_StartNewGame()\"", status));
            }

            // Order matters: the board is cleared, placements are applied, the turn order goes
            // back to turn 1, and only then is currentSide recomputed from the first turn-order
            // entry.
            board.Clear();
            SetupBoard();
            turnOrder.Reset();
            SetCurrentSide();

            if (Settings.UseEngine)
            {
                // Without the engine no moves are generated here, and isOver stays false.
                if (!CheckGameOver())
                {
                    // Determine moves available to the side to play
                    GenerateMoves();
                }
            }
            return isOver;
        }

        private void SetCurrentSide()
        {
            sides.TryGetValue(CurrentPlayer.Ordinal, out currentSide);
        }

        #endregion

        /// <summary>
        /// Reads one character per side in the dictionary's enumeration order: 'C' makes that side
        /// computer, any other character human. Extra characters are ignored and sides past the
        /// string's end keep their setting; e.g. "HC" with two sides makes the first human and the
        /// second computer.
        /// </summary>
        public void SetSidesToPlay(string sidesString)
        {
            int i = 0;
            foreach (KeyValuePair<int, Player> pair in sides)
            {
                if (i < sidesString.Length)
                    pair.Value.IsComputer = (sidesString[i++] == 'C');
            }
        }

        /// <summary>
        /// Inverse of SetSidesToPlay over the same enumeration order, one 'C' or 'H' per side.
        /// </summary>
        public string GetSidesToPlay()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<int, Player> pair in sides)
                sb.Append(pair.Value.IsComputer ? 'C' : 'H');
            return sb.ToString();
        }
        
		#region Check for 'game over'

        public bool CheckGameOver()
        {
            // Once the game is over the result is kept and the engine is not queried again until
            // ResetState; without the engine zcomment becomes empty and isOver stays false.
            if (!isOver)
            {
                // Get game status
                zcomment = "";
                if (Settings.UseEngine)
                {
                    AxiomEngine.IsGameOver(out lResult, out zcomment);
                    // Only a win, loss or draw ends the game; UNKNOWN_SCORE or any other value
                    // keeps it running.
                    isOver = (lResult == AxiomEngine.GameResult.WIN_SCORE || lResult == AxiomEngine.GameResult.LOSS_SCORE || lResult == AxiomEngine.GameResult.DRAW_SCORE);
                }
            }

            return isOver;
        }

        /// <summary>
        /// Returns the result and when >0 sides, the winning player
        /// </summary>
        public AxiomEngine.GameResult Outcome(ref Player referencePlayer)
        {
            // With one side or more than two, the result is returned unchanged with the side to
            // move, or a Player wrapped around a current non-side player. With no sides,
            // previousPlayer is wrapped instead.
            AxiomEngine.GameResult result = GameResult;
            if (sides.Count == 1 || sides.Count > 2)
                referencePlayer = (currentSide != null) ? currentSide : new Player(CurrentPlayer);
            else if (sides.Count == 2)
            {
                TurnOrder to = turnOrder.Clone();
                Player side = currentSide;
                // If the turn belongs to a non-side, the turn order is advanced until it reaches a
                // side. A copy is advanced, so the live turn order and side to move stay unchanged.
                while (side == null)
                {
                    to.Advance();
                    sides.TryGetValue(to.Player.Ordinal, out side);
                }
                // A loss is taken as the side to move losing, so it becomes a win for the next
                // other side in turn order; e.g. White and Black with Black to move and LOSS_SCORE
                // returns WIN_SCORE with White.
                if (result == AxiomEngine.GameResult.LOSS_SCORE)
                {
                    result = AxiomEngine.GameResult.WIN_SCORE;
                    referencePlayer = null;
                    // Skips entries that are not sides (null lookups) and the losing side itself.
                    while (referencePlayer == null || referencePlayer == side)
                    {
                        to.Advance();
                        sides.TryGetValue(to.Player.Ordinal, out referencePlayer);
                    }
                }
                else
                {
                    // For any other result the reference is the side to move.
                    referencePlayer = side;
                }
            }
            else
                referencePlayer = new Player(previousPlayer);

            return result;
        }
		#region Properties

        public bool IsOver                                      { get { return isOver; } }
        public string ZComment                                  { get { return zcomment; } }
        public AxiomEngine.GameResult GameResult                { get { return lResult; } }
        
		#endregion

        #endregion

        /// <summary>
        /// Comes from the selected variant, which may differ from gameDefinition.Title, the name
        /// Start passes to the engine.
        /// </summary>
        public string Title                                     { get { return variant.Title; } }
        
        #region Methods for the main loop
        
        /// <summary>
        /// Do any initial work and then call generate moves
        /// </summary>
        public void SetupBoard()
        {
            int status;
            // Board and engine receive the same placements in the same order so both start from
            // one position; a negative status throws and leaves the board partly set up.
            foreach (GameDefinitions.Placement p in gameDefinition.BoardSetup)
            {
                board.AddPiece(new Piece(p.PieceType, p.Player), p.Position);
                if (Settings.UseEngine)
                {
                    status = AxiomEngine.MakeAMove(p.ToString());
                    if (status < 0)
                        throw new Exception(String.Format("Error {0} invoking \"DLL_MakeAMove(\"{1}\")\"", status, p.ToString()));
                }
            }
        }

        public bool GenerateMoves()
        {
            // Delegates to the board, whose filled list is exposed through MovesList.
            return Board.GenerateMoves();
        }
        
		#region Properties

        public MovesList MovesList                              {  get { return Board.MovesList; } }
        
		#endregion

        /// <summary>
        /// Search for moves
        /// </summary>
        /// <param name="lSearchTime"></param>
        /// <param name="lDepthLimit"></param>
        /// <param name="lVariety"></param>
        public void Search(int lSearchTime, int lDepthLimit, int lVariety)
        {
            // A negative engine status is raised as an exception.
            int status = AxiomEngine.Search(lSearchTime, lDepthLimit, lVariety);
			if (status < 0) throw new Exception(String.Format("Error {0} invoking \"DLL_Search()\"", status));
        }

        /// <summary>
        /// Used both for the user's moves and for the computer's moves
        /// </summary>
        /// <param name="move"></param>
        public void EngineMakeAMove(Move move)
        {
            if (Settings.UseEngine)
            {
                // The engine receives the move in its string form.
                int status = AxiomEngine.MakeAMove(move.ToString());
                if (status < 0)
                    throw new Exception(String.Format("Error {0} invoking \"DLL_MakeAMove(\"{1}\")\"", status, move.ToString()));
            }
        }
        
        /// <summary>
        /// Used both for the user's moves and for the computer's moves
        /// </summary>
        /// <param name="move"></param>
        public void MakeAMove(Move move)
        {
            // Engine first: if it rejects the move, the exception is thrown before the board
            // changes.
            EngineMakeAMove(move);
        	Board.MakeAMove(move);
        }

        /// <summary>
        /// Called after making a move in MakeAMove()
        /// </summary>
        public void NextTurn()
        {
			// previousPlayer must be captured before Advance changes CurrentPlayer; Outcome relies
			// on it when there are no sides.
			previousPlayer = CurrentPlayer;
            turnOrder.Advance();
            SetCurrentSide();
        }
        
		#endregion
		#region Properties

        public GameDefinitions.Player CurrentPlayer                 { get { return turnOrder.Player; } }
        public GameDefinitions.GameDefinition GameDefinition        { get { return gameDefinition; } }
        public Board Board                                          { get { return board; } }
        public Dictionary<int, Player> Sides                        { get { return sides; } }
        public TurnOrder TurnOrder                                  { get { return turnOrder; } }

        #endregion
		#region Nested types

        /// <summary>
        /// Ordered from worst to best for the side to move, as produced by ClassifyScore.
        /// </summary>
        public enum ScoreClass
        {
            Unknown,
            Loss,
            LossInX,
            BadForSideToMove,
            CloseGame,
            GoodForSideToMove,
            WinInX,
            Win
        }

		#endregion
		#region Interpret scores
        
        public ScoreClass ClassifyScore(int score)
        {
            ScoreClass result;
            // Scores from -1000 to 1000 count as close. Above that, scores up to WIN_SCORE-150 are
            // good, exactly WIN_SCORE is a win and the rest are WinInX, e.g. WIN_SCORE-3. Below,
            // scores down to LOSS_SCORE+150 are bad, then UNKNOWN_SCORE, LOSS_SCORE and LossInX
            // are told apart, so UNKNOWN_SCORE is recognised only when it falls under both
            // thresholds.
            if (score >= -1000 && score <= 1000)
                result = ScoreClass.CloseGame;
            else if (score > 0)
                result = (score <= (int)AxiomEngine.GameResult.WIN_SCORE - 150) ? ScoreClass.GoodForSideToMove : ((score == (int)AxiomEngine.GameResult.WIN_SCORE) ? ScoreClass.Win : ScoreClass.WinInX);
            else
                result = (score >= (int)AxiomEngine.GameResult.LOSS_SCORE + 150) ? ScoreClass.BadForSideToMove : ((score == (int)AxiomEngine.GameResult.UNKNOWN_SCORE) ? ScoreClass.Unknown : ((score == (int)AxiomEngine.GameResult.LOSS_SCORE) ? ScoreClass.Loss : ScoreClass.LossInX));
            return result;
        }

        public int MovesToWin(int score)
        {
            // Distance below WIN_SCORE; e.g. a score of WIN_SCORE-3 gives 3.
            return (int)AxiomEngine.GameResult.WIN_SCORE - score;
        }

        public int MovesToLose(int score)
        {
            // Distance above LOSS_SCORE; e.g. a score of LOSS_SCORE+4 gives 4.
            return score - (int)AxiomEngine.GameResult.LOSS_SCORE;
        }

		#endregion
	}

    #endregion
    #region TurnOrder

    /// <summary>
    /// Entries before RepeatOffset in the definition's turn list are played once, and after the
    /// last entry play wraps back to RepeatOffset.
    /// </summary>
    public class TurnOrder
    {
        // Local members...
        private GameDefinitions.GameDefinition  gameDefinition;
        /// <summary>
        /// Starts at 1 and rises each time play reaches or returns to RepeatOffset.
        /// </summary>
        private int                             turnNumber;
        /// <summary>
        /// Index into gameDefinition.TurnOrder of the player to move.
        /// </summary>
        private int                             turnOrderOffset;
        
        #region Constructors

        public TurnOrder(GameDefinitions.GameDefinition gameDefinition)
        {
            this.gameDefinition = gameDefinition;
            Reset();
        }

        public void Reset()
        {
            turnNumber = 1;
            turnOrderOffset = 0;
        }

		#endregion
		#region Public methods

        public GameDefinitions.Player Player
        {
            get
            {
                return gameDefinition.TurnOrder[turnOrderOffset].Player;
            }
        }
        
        /// <summary>
        /// Memberwise copy: the integer counters are copied and the definition is shared, so
        /// advancing the clone leaves this instance unchanged; Outcome relies on that.
        /// </summary>
        public TurnOrder Clone()
        {
            return (TurnOrder)MemberwiseClone();
        }

        public void Advance()
        {
            // Selects the next player.  The turn number increments after the last player acts in any turn.
            
            turnOrderOffset++;

            // E.g. Count 4 and RepeatOffset 2: offsets 0 and 1 are turn 1, reaching 2 starts turn
            // 2, 3 stays in turn 2, and 4 wraps to 2 as turn 3. With RepeatOffset 0 only the Count
            // test can fire, wrapping to 0.
            if (turnOrderOffset == gameDefinition.TurnOrder.Count || turnOrderOffset == gameDefinition.TurnOrder.RepeatOffset)
            {
                turnOrderOffset = gameDefinition.TurnOrder.RepeatOffset;
                turnNumber++;
            }
        }
        
        public GameDefinitions.Player FirstSide
        {
            get
            {
                // Stays null when no turn-order entry is a side.
                GameDefinitions.Player firstSide = null;
                int i = 0;

                while (i < gameDefinition.TurnOrder.Count)
                {
                    if (gameDefinition.TurnOrder[i].Player.IsASide)
                    {
                        firstSide = gameDefinition.TurnOrder[i].Player;
                        break;
                    }
                    i++;
                }
                return firstSide;
            }
        }
        
		#endregion
		#region Properties

        public int TurnNumber                   { get { return turnNumber; } }
        /// <summary>
        /// True at offset 0 and at the start of each repeat cycle; a RepeatOffset of 0 is excluded
        /// from the second test because offset 0 already covers it.
        /// </summary>
        public bool IsNewTurn                   { get { return turnOrderOffset == 0 || (gameDefinition.TurnOrder.RepeatOffset > 0 && turnOrderOffset == gameDefinition.TurnOrder.RepeatOffset); } }
        
        public string TurnNumberString
        {
            // Used as a display string to indicate which side's turn it is...

            get
            {
                StringBuilder sb = new StringBuilder(turnNumber.ToString());
                sb.Append('.');
                // The negation of IsNewTurn: a new turn shows as "3.", and later players in the
                // same turn as "3...".
                if (turnOrderOffset != 0 && !(gameDefinition.TurnOrder.RepeatOffset > 0 && turnOrderOffset == gameDefinition.TurnOrder.RepeatOffset))
                    sb.Append("..");
                return sb.ToString();
            }
        }

		#endregion
	}
    #endregion

    #region MovesMenuItem

    /// <summary>
    /// Menu entry that carries a Move and is labelled with its terse string.
    /// </summary>
    public class MovesMenuItem : MenuItem
    {
        // Local members...
        private Move move;                      // Normal or NULL (Move encapsulates the NULL move construct used by Axiom)
        
        #region Constructors

        public MovesMenuItem(Move move)
        {
            this.move = move;
            // The move must be non-null, since its terse text is read here.
            this.Text = move.ToTerseString();
        }
        
		#endregion
		#region Properties

        public Move Move                        { get { return move; } }
        
		#endregion
	}
    #endregion
}
