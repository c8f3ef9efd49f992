using System;
using System.IO;
using System.Linq;
using GTA;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        static string Setting(string name) => Sim.Settings.TryGetValue(name, out string value) ? value : null;

        [Fact]
        public void CoreLogsEveryModItCreatesOnTheNextTick()
        {
            string log = "ScriptHookVDotNet-" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            File.Delete(log);
            var play = new Play();
            Assert.False(File.Exists(log));
            play.Run("frames 1");
            string text = File.ReadAllText(log);
            foreach (string mod in new[] { "CalbeTra.CoreScript", "NorroTo.PlayerMods.AutoFollow", "NorroTo.Weapons.GravityGun", "QFTrainer.WorldEdit" })
            {
                Assert.Contains("Loading EVTARIA Mod : " + mod + "\n", text);
            }
        }

        [Fact]
        public void TapOpensTheMenuAndBlocksTheGameControlsWhileItShows()
        {
            var play = new Play();
            Assert.DoesNotContain("QF Mod Menu", play.Run("press 79", "seconds 0.6", "release 79", "frames 1", "screen"));
            play.Run("tap 79", "frames 1");
            Assert.Equal("QF Mod Menu", play.Screen()[0].Trim());
            Assert.Equal("false", Setting("DISPLAY_RADAR"));
            Assert.Contains(176, Sim.Disabled);
            Assert.DoesNotContain(187, Sim.Disabled);
            play.Run("tap 79", "frames 1");
            Assert.Equal("true", Setting("DISPLAY_RADAR"));
        }

        [Fact]
        public void CategoriesFollowTheKnownOrderAndItemsTheirPriority()
        {
            string[] screen = new Play().Menu().Screen();
            string[] titles = { "TRAINER", "PLAYER MODS", "WEAPON MODS", "WORLD MODS", "CAMERA MODS", "EXPERIMENTAL" };
            Assert.Equal(titles, screen.Select(l => l.Trim()).Where(titles.Contains));
            string[] trainer = screen.SkipWhile(l => l.Trim() != "TRAINER").Skip(1).Take(6).Select(l => l.Substring(2)).ToArray();
            Assert.Equal(new[] { "Player", "Teleportation", "Weapon", "Vehicle", "World", "Misc" }, trainer);
            string[] world = screen.SkipWhile(l => l.Trim() != "WORLD MODS").Skip(1).Take(3).Select(l => l.Substring(2, 5)).ToArray();
            Assert.Equal(new[] { "Angry", "Insan", "Dance" }, world);
        }

        [Fact]
        public void SelectionSkipsTitlesWrapsAndShowsTheWrappedDescription()
        {
            var play = new Play().Menu();
            Assert.Equal("Player", play.Selected());
            Assert.Equal("Edit player model, invincibility,", play.Screen()[^2].Trim());
            play.Run("tap 188");
            Assert.Equal("DEV", play.Selected());
            play.Run("tap 187");
            Assert.Equal("Player", play.Selected());
            play.Select("Misc");
            play.Run("tap 187");
            Assert.StartsWith("Auto Follow", play.Selected());
        }

        [Fact]
        public void HeldSelectionRepeatsAfterTheInitialDelay()
        {
            var play = new Play().Menu();
            play.Run("press 187", "seconds 0.5");
            Assert.Equal("Teleportation", play.Selected());
            play.Run("seconds 0.5", "release 187", "frames 1");
            Assert.Equal("Fun Stuff", play.Selected());
        }

        [Fact]
        public void ActivatingOpensSubmenusTogglesAndBacksOut()
        {
            var play = new Play().Menu("Fun Stuff");
            Assert.Equal(new[] { "  Fun Stuff", "> Clumsy Mode :  ~r~ Off", "  YOU DRUNK... :  ~r~ Off", "  I Love Kitties..." }, play.Screen().Take(4));
            Assert.Contains("subtitle: Clumsy Mode~b~ On", play.Run("tap 176"));
            Assert.Contains("subtitle: Clumsy Mode~r~ Off", play.Run("tap 176"));
            play.Run("tap 177", "frames 1");
            Assert.Equal("QF Mod Menu", play.Screen()[0].Trim());
        }

        [Fact]
        public void PagesTurnAndStopAtTheFirstAndLast()
        {
            var play = new Play().Menu("Vehicle", "Spawn Vehicle");
            string[] screen = play.Screen();
            Assert.Equal("Spawn Vehicle (1/13)", screen[0].Trim());
            Assert.Equal(20, screen.Length - 2);
            play.Run("tap 189", "frames 1");
            Assert.Equal("Spawn Vehicle (1/13)", play.Screen()[0].Trim());
            for (int i = 0; i < 13; i++) play.Run("tap 190");
            play.Run("frames 1");
            Assert.Equal("Spawn Vehicle (13/13)", play.Screen()[0].Trim());
            play.Run("tap 177", "tap 189", "frames 1");
            Assert.Equal("Vehicle", play.Screen()[0].Trim());
        }

        [Fact]
        public void HidingKeepsTheStackAndDeathOrArrestClosesIt()
        {
            var play = new Play().Menu("Fun Stuff");
            Assert.Contains("(nothing drawn)", play.Run("tap 79", "frames 1", "screen"));
            play.Run("tap 79", "frames 1");
            Assert.Equal("Fun Stuff", play.Screen()[0].Trim());
            play.Run("arrest", "frames 2", "tap 79", "frames 1");
            Assert.Equal("QF Mod Menu", play.Screen()[0].Trim());
            play.Menu("Vehicle", "Spawn Vehicle").Run("arrest", "frames 2");
            play.Menu("World").Run("tap 190", "frames 1");
            Assert.Equal("World", play.Screen()[0].Trim());
            Assert.Equal("Time of Day :  ~r~12:10", play.Selected());
            play.Run("die", "frames 2", "tap 79", "frames 1");
            Assert.Null(play.Selected());
        }

        [Fact]
        public void SlidersClampStepAndShowTheirValues()
        {
            var play = new Play().Menu("World");
            play.Select("Wind");
            Assert.Contains("SET_WIND_SPEED(0)", play.Run("tap 189"));
            Assert.Equal("Wind :  ~r~0", play.Selected());
            play.Run("tap 190", "tap 190", "frames 1");
            Assert.Equal("Wind :  ~r~0.2", play.Selected());
            play.Select("Slow Motion Speed");
            Assert.Equal("Slow Motion Speed :  ~r~30%", play.Selected());
            for (int i = 0; i < 75; i++) play.Run("tap 190");
            play.Run("frames 1");
            Assert.Equal("Slow Motion Speed :  ~r~100%", play.Selected());
            play.Run("tap 177");
            play.Menu("Camera Settings", "Filter");
            play.Run("tap 189", "frames 1");
            Assert.Equal("Filter :  ~r~No_Filter", play.Selected());
            play.Run("tap 190", "frames 1");
            Assert.Equal("Filter :  ~r~phone_cam1", play.Selected());
        }

        [Fact]
        public void TimeOfDayWrapsAroundMidnightAndDateStepsADay()
        {
            var play = new Play().Menu("World");
            play.Select("Time of Day");
            for (int i = 0; i < 72; i++) play.Run("tap 190");
            Assert.Equal("00:00", World.CurrentDayTime.ToString(@"hh\:mm"));
            play.Run("tap 189");
            Assert.Equal("23:50", World.CurrentDayTime.ToString(@"hh\:mm"));
            play.Run("tap 190", "tap 190", "frames 1");
            Assert.Equal("Time of Day :  ~r~00:10", play.Selected());
            play.Select("Date");
            play.Run("tap 189", "tap 189");
            Assert.Equal(new DateTime(2013, 9, 15), World.CurrentDate);
            play.Run("frames 1");
            Assert.Equal("Date :  ~r~Sun 15 Sep 2013", play.Selected());
        }
    }
}
