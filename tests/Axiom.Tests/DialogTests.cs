/*
 * Drives the ChooseSides, ComputerOpponent and Options dialogs through their named controls and
 * checks what they hand back. Control finds one control of a type anywhere in a form, Scroll moves
 * a track bar as a user would, and AppSettings rewrites the running program's .config, which
 * Settings rereads for each dialog built afterwards. Settings.ThinkingTime and the .config are
 * shared by every test, so the tests that change them put them back in finally blocks.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Axiom.Tests
{
    public class DialogTests
    {
        static T Control<T>(Form form, string name) where T : Control
        {
            // Single throws on no match or on several, so a renamed or duplicated control fails
            // the test.
            return form.Controls.Find(name, true).OfType<T>().Single();
        }

        static void Scroll(TrackBar trackBar, int value)
        {
            trackBar.Value = value;
            // Setting Value raises ValueChanged but not Scroll, so the protected OnScroll is
            // invoked by reflection to run the dialog's Scroll handlers.
            typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(trackBar, new object[] { EventArgs.Empty });
        }

        // Gives the running program's .config these appSettings, none for null.
        static void AppSettings(string timeScale, string timeValues)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Cleared first so no key from an earlier call is left; a key not added reads as ""
            // through Settings.
            config.AppSettings.Settings.Clear();
            if (timeScale != null)
                config.AppSettings.Settings.Add("TimeScale", timeScale);
            if (timeValues != null)
                config.AppSettings.Settings.Add("TimeValues", timeValues);
            config.Save(ConfigurationSaveMode.Full);
        }

        static int ThinkingTimePosition(ComputerOpponent computerOpponent)
        {
            return Control<TrackBar>(computerOpponent, "thinkingTimeTrackBar").Value;
        }

        [Fact]
        public void ChooseSidesGivesTheSelectedSidesOnOk()
        {
            Game game = new Game(Sample.Path);
            using (ChooseSides chooseSides = new ChooseSides())
            {
                foreach (Player side in game.Sides.Values)
                    chooseSides.AddSide(side);
                chooseSides.Show();
                ListBox playerList = Control<ListBox>(chooseSides, "playerList");
                // The people's sides come selected: White is, Black is the computer's.
                Assert.Equal(new[] { "White" }, playerList.SelectedItems.Cast<Player>().Select(p => p.ToString()));
                // SideSelections stays null until OK is clicked.
                Assert.Null(chooseSides.SideSelections);

                // Index 0 is White and index 1 is Black, so after OK only Black is chosen.
                playerList.SetSelected(0, false);
                playerList.SetSelected(1, true);
                Control<Button>(chooseSides, "chooseSidesOK").PerformClick();

                Assert.Equal(new[] { "Black" }, chooseSides.SideSelections.Cast<Player>().Select(p => p.ToString()));
            }
        }

        [Fact]
        public void ComputerOpponentTakesElevenTimeValuesFromTheConfigAndKeepsItsTableForTen()
        {
            Settings.ThinkingTime = 5000;
            try
            {
                // 5 s is the fifth of these eleven values.
                AppSettings("1 2 3 4 5", "500,1000,2000,3000,5000,8000,13000,21000,34000,55000,0");
                using (ComputerOpponent computerOpponent = new ComputerOpponent())
                {
                    Assert.Equal(4, ThinkingTimePosition(computerOpponent));
                    // The label shows the TimeScale text as given.
                    Assert.Equal("1 2 3 4 5", Control<Label>(computerOpponent, "timeScaleLabel").Text);
                }

                // With ten values the config list is not used: there 5000 is first, at position 0,
                // yet the dialog still opens at 4, the place of 5000 in its own table.
                AppSettings(null, "5000,1000,2000,3000,8000,13000,21000,34000,55000,0");
                using (ComputerOpponent computerOpponent = new ComputerOpponent())
                    Assert.Equal(4, ThinkingTimePosition(computerOpponent));
            }
            finally
            {
                // Removes both keys so later dialogs read "".
                AppSettings(null, null);
            }
        }

        [Fact]
        public void ComputerOpponentOpensOnATimeItsTableLacks()
        {
            Settings.ThinkingTime = 7000;
            try
            {
                // 7000 is not in the table, and the dialog opens at position 10.
                using (ComputerOpponent computerOpponent = new ComputerOpponent())
                    Assert.Equal(10, ThinkingTimePosition(computerOpponent));
            }
            finally
            {
                Settings.ThinkingTime = 5000;
            }
        }

        [Fact]
        public void ComputerOpponentGivesTheChosenTimeStrengthAndVariety()
        {
            using (ComputerOpponent computerOpponent = new ComputerOpponent())
            {
                Scroll(Control<TrackBar>(computerOpponent, "thinkingTimeTrackBar"), 10);
                Scroll(Control<TrackBar>(computerOpponent, "strengthTrackBar"), 10);
                Scroll(Control<TrackBar>(computerOpponent, "varietyTrackBar"), 3);
                // Track bar positions are not the values given back: time position 10 reads as 0
                // and strength position 10 as 290, while variety 3 stays 3.
                Assert.Equal(new[] { 0, 290, 3 }, new[] { computerOpponent.ThinkingTime, computerOpponent.Strength, computerOpponent.Variety });
                Scroll(Control<TrackBar>(computerOpponent, "strengthTrackBar"), 6);
                // Strength position 6 reads as 7.
                Assert.Equal(7, computerOpponent.Strength);
            }
        }

        [Fact]
        public void OptionsShowTheSettingsAndGiveTheChoices()
        {
            using (Options options = new Options(true, false, false, true, true, false))
            {
                Assert.True(Control<RadioButton>(options, "animateFirstMoveRadioButton").Checked);
                // The six flags set the controls: here the first-move choice is checked and the
                // all-creations choice is disabled.
                Assert.False(Control<RadioButton>(options, "animateAllCreationsRadioButton").Enabled);

                options.animateMovesCheckBox.Checked = false;
                options.animateCreationsCheckBox.Checked = true;
                Control<CheckBox>(options, "highlightMovableCheckBox").Checked = true;

                // Turning moves off disables the all-moves choice, turning creations on enables
                // the all-creations one, and the properties then read the changed controls.
                Assert.False(Control<RadioButton>(options, "animateAllMovesRadioButton").Enabled);
                Assert.True(Control<RadioButton>(options, "animateAllCreationsRadioButton").Enabled);
                Assert.Equal(new[] { false, false, true, true, true, true },
                    new[] { options.AnimateMoves, options.AnimateAllMoves, options.AnimateCreations, options.AnimateAllCreations, options.AnimateCaptures, options.HighlightMovable });
            }
        }
    }
}
