/*
 * Describes one game variant taken from an XML rules document: its texts, options, engine
 * settings, players, piece types, turn order, board positions and images, and the starting setup.
 * The constructor reads only the list of variants. SelectGame must run with one of them before the
 * other properties, LoadImages or StreamAsForth are used, because it builds all the parts in
 * dependency order. StreamAsForth writes positions, players, piece types, turn order and setup as
 * Forth text, in that order, each followed by a blank line.
 */
using System.Xml;
using System.IO;
using System.Drawing;

namespace GameDefinitions
{
    public class GameDefinition
    {
        string title;
        TextBlock description;
        TextBlock history;
        TextBlock strategy;

        Variants variants;  // Handles loading a variant for gui viewing
        Options  options;   // Handles parsing of the options element

        Engine engine;      // Handles parsing of the engine element

        Players players;
        PieceTypes pieceTypes;
        TurnOrder turnOrder;
        KillPositions killPositions;   // Must do kill positions before board positions.
        Positions positions;
        BoardImages boardImages;
        BoardSetup boardSetup;
        /// <summary>
        /// Path of the rules file; its directory becomes basePath, which is passed to the engine,
        /// piece types and board images.
        /// </summary>
        string referenceFileName;
        string basePath;

        /// <summary>
        /// The document is used only to build Variants; every other part stays null until
        /// SelectGame runs.
        /// </summary>
        public GameDefinition(XmlDocument zrfDoc, string referenceFileName)
        {
            this.variants = new Variants(zrfDoc);
            this.referenceFileName = referenceFileName;
            this.basePath = Path.GetDirectoryName(referenceFileName);
        }

        /// <summary>
        /// Order matters: piece types and turn order take the players, positions take the kill
        /// positions, and the setup takes players, piece types and positions.
        /// </summary>
        public void SelectGame(Variant variant)
        {
            this.title = variant.Title;
            this.description = new TextBlock(variant, "description");
            this.history = new TextBlock(variant, "history");
            this.strategy = new TextBlock(variant, "strategy");

            this.options = new Options(variant);

            this.engine = new Engine(variant, basePath);

            this.players = new Players(variant);
            this.pieceTypes = new PieceTypes(variant, this.players, basePath);
            this.turnOrder = new TurnOrder(variant, players);
            this.killPositions = new KillPositions(variant);
            this.positions = new Positions(variant, killPositions);
            this.boardImages = new BoardImages(variant, basePath);
            this.boardSetup = new BoardSetup(variant, players, pieceTypes, positions);

            // Runs last because it needs both the players and the turn order.
            MarkNeutralPlayers();
        }

        /// <summary>
        /// A player is neutral when no turn entry names it, compared with ==. Example: if turn
        /// entries name only two of three defined players, the third gets IsNeutral true and the
        /// other two false.
        /// </summary>
        void MarkNeutralPlayers()
        {
            bool isTurnEntry;

            foreach (Player player in this.Players)
            {
                isTurnEntry = false;

                foreach (TurnEntry turnEntry in this.TurnOrder)
                {
                    if (player == turnEntry.Player)
                    {
                        isTurnEntry = true;
                        break;
                    }
                }

                player.IsNeutral = !isTurnEntry;
            }
        }

        /// <summary>
        /// Loads the board images first, then the piece images, with the given color treated as
        /// transparent.
        /// </summary>
        public void LoadImages(Color transparentColor)
        {
            this.boardImages.LoadImages();

            this.pieceTypes.LoadImages(transparentColor);
        }

        /// <summary>
        /// Requires SelectGame, since every section written here is built there.
        /// </summary>
        public void StreamAsForth(StreamWriter outputStream)
        {
            positions.StreamAsForth(outputStream);
            outputStream.WriteLine();

            this.players.StreamAsForth(outputStream);
            outputStream.WriteLine();

            this.pieceTypes.StreamAsForth(outputStream);
            outputStream.WriteLine();

            this.turnOrder.StreamAsForth(outputStream);
            outputStream.WriteLine();
            
            this.boardSetup.StreamAsForth(outputStream);
            outputStream.WriteLine();
        }

        public Variants Variants
        {
            get
            {
                return variants;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }
        }


        public TextBlock Description
        {
            get
            {
                return description;
            }
        }

        public TextBlock History
        {
            get
            {
                return history;
            }
        }

        public TextBlock Strategy
        {
            get
            {
                return strategy;
            }
        }

        /// <summary>
        /// This and the properties below it return null until SelectGame has run.
        /// </summary>
        public Options Options
        {
            get
            {
                return options;
            }
        }

        public Engine Engine
        {
            get
            {
                return engine;
            }
        }


        public Players Players
        {
            get
            {
                return players;
            }
        }

        public PieceTypes PieceTypes
        {
            get
            {
                return pieceTypes;
            }
        }

        public TurnOrder TurnOrder
        {
            get
            {
                return turnOrder;
            }
        }

        public KillPositions KillPositions
        {
            get
            {
                return killPositions;
            }
        }

        public BoardImages BoardImages
        {
            get
            {
                return boardImages;
            }
        }

        public Positions Positions
        {
            get
            {
                return positions;
            }
        }

        public BoardSetup BoardSetup
        {
            get
            {
                return boardSetup;
            }
        }

    }

}
