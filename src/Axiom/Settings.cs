using System.Configuration;

namespace Axiom
{
    /// <summary>
    /// The program's settings: the dialogs' choices for this run, and the time scale texts from the
    /// appSettings of the program's .config ("" when absent).
    /// </summary>
    public static class Settings
    {
        private static bool useEngine = true;
        private static bool animateMoves = true;
        private static bool animateAllMoves = true;
        private static bool animateCaptures = true;
        private static bool animateMoveCaptures = true;
        private static bool animateCreations = true;
        private static bool animateAllCreations = true;
        private static bool highlightMovable = false;
        private static int thinkingTime = 5000;     // an entry of ComputerOpponent's time table
        private static int strength = 290;          // 1 to 10, or 290 for the strongest
        private static int variety = 0;             // 0 to 10

        #region Properties

        public static bool UseEngine                { get { return useEngine; } set { useEngine = value; } }
        public static bool AnimateMoves             { get { return animateMoves; } set { animateMoves = value; } }
        public static bool AnimateAllMoves          { get { return animateAllMoves; } set { animateAllMoves = value; } }
        public static bool AnimateCaptures          { get { return animateCaptures; } set { animateCaptures = value; } }
        public static bool AnimateMoveCaptures      { get { return animateMoveCaptures; } set { animateMoveCaptures = value; } }
        public static bool AnimateCreations         { get { return animateCreations; } set { animateCreations = value; } }
        public static bool AnimateAllCreations      { get { return animateAllCreations; } set { animateAllCreations = value; } }
        public static bool HighlightMovable         { get { return highlightMovable; } set { highlightMovable = value; } }
        public static int ThinkingTime              { get { return thinkingTime; } set { thinkingTime = value; } }
        public static int Strength                  { get { return strength; } set { strength = value; } }
        public static int Variety                   { get { return variety; } set { variety = value; } }

        public static string TimeScale              { get { return AppSetting("TimeScale"); } }
        public static string TimeUnits              { get { return AppSetting("TimeUnits"); } }
        public static string TimeValues             { get { return AppSetting("TimeValues"); } }

        #endregion

        // Read from the file each time, so that a changed .config counts from the next dialog on.
        private static string AppSetting(string key)
        {
            KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
            return setting == null ? "" : setting.Value;
        }
    }
}
