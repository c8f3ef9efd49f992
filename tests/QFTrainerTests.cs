/*
 * Runs the trainer's menus inside a simulated game and checks what reaches the game. Each test
 * builds a `Play` from setup commands, walks menus with `Menu`, `Select` and `Run` (taps, key
 * holds, frames, seconds), then asserts on the logged output, the on-screen menu lines, or the
 * state of `Play.Player`, vehicles and `Sim`. `Play`, `Sim` and `World` are static, so each test
 * reads state set up by its own `Play` and the steps it ran.
 */
using System;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace Tests
{
    public class QFTrainerTests
    {
        /// <summary>
        /// Positions count as equal within half a unit, so teleport targets may be nudged slightly
        /// by the harness without failing; the message shows both vectors when they differ.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected.DistanceTo(actual) < 0.5f, expected + " != " + actual);

        /// <summary>
        /// Counts matching lines rather than occurrences, so two matches on one output line count
        /// once; for example a frame log with three lines holding the call gives 3.
        /// </summary>
        static int CountOf(string text, string part) => text.Split('\n').Count(l => l.Contains(part));

        [Fact]
        public void PlayerModelListsTheMainCharactersFirstAndSwapsOnceLoaded()
        {
            var play = new Play().Menu("Player", "Player Model");
            Assert.Equal(new[] { "Franklin", "Michael", "Trevor" }, play.Screen().Skip(1).Take(3).Select(l => l.Substring(2)).OrderBy(n => n));
            play.Select("Cat");
            play.Run("tap 176");
            // Activating the model only requests it here; the swap itself waits for a later frame.
            Assert.Contains("REQUEST_MODEL(" + (int)PedHash.Cat + ")", play.Output);
            play.Run("frames 1");
            // One frame later the model has loaded and the player has become the cat.
            Assert.Equal(new Model(PedHash.Cat), Play.Player.Model);
            // Swapping the model also sets at least one component on the new ped.
            Assert.Contains(Play.Player.Flags.Keys, k => k.StartsWith("Component "));
        }

        [Fact]
        public void PlayerButtonsHealPayAndChangeTheWantedLevel()
        {
            var play = new Play("frames 1");
            // Health is set through the field so the Heal button has something to restore.
            Play.Player.health = 50;
            play.Menu("Player", "Heal", "Add Cash", "Wanted Level UP", "Wanted Level UP", "Wanted Level DOWN");
            Assert.Equal(200, Play.Player.Health);
            Assert.Equal(100, Play.Player.Armor);
            Assert.Equal(100000, Sim.Money);
            Assert.Contains("subtitle: $100,000 dollars added to your account.", play.Output);
            // Two raises and one lowering leave the wanted level at 1.
            Assert.Equal(1, Sim.WantedLevel);
            play.Select("Wetness Level");
            // Tapping 190 twice moves the wetness setting two steps from its start.
            play.Run("tap 190", "tap 190");
            Assert.Equal(-0.9f, Play.Player.WetnessHeight, 3);
            play.Select("Reset Skin");
            play.Run("tap 176");
            Assert.Contains("SET_PED_DEFAULT_COMPONENT_VARIATION(ped#1)", play.Output);
        }

        [Fact]
        public void PlayerTogglesApplyEveryFrameAndWriteTheDefaultOnceWhenOff()
        {
            var play = new Play().Menu("Player", "Invincible", "Never Wanted", "Unlimited Ability", "Noiseless", "Fast Swim", "Fast Run", "Super Jump");
            play.Run("frames 1");
            foreach (string call in new[] { "SET_PLAYER_INVINCIBLE(player, true)", "CLEAR_PLAYER_WANTED_LEVEL(player)", "SPECIAL_ABILITY_FILL_METER(player, true)",
                "SET_PLAYER_NOISE_MULTIPLIER(player, 0)", "SET_SWIM_MULTIPLIER_FOR_PLAYER(player, 1.49)", "SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER(player, 1.49)", "SET_SUPER_JUMP_THIS_FRAME(player)" })
            {
                Assert.Contains(call, Play.Calls);
            }
            Assert.True(Play.Player.IsInvincible);
            play.Select("Invincible");
            // The toggle is switched off, then three frames run so the result of repeated frames
            // can be seen.
            string off = play.Run("tap 176", "frames 3");
            // Turning Invincible off writes the default exactly once across the three frames.
            Assert.Equal(1, CountOf(off, "SET_PLAYER_INVINCIBLE(player, false)"));
            // The write happened on an earlier frame than the ones in `Play.Calls`, so the toggle
            // stops issuing the call afterwards.
            Assert.DoesNotContain("SET_PLAYER_INVINCIBLE", Play.Calls);
            Assert.False(Play.Player.IsInvincible);
        }

        [Fact]
        public void DeadOrArrestedPlayerOfAnotherModelTurnsBackIntoFranklin()
        {
            var play = new Play().Menu("Player", "Player Model");
            play.Select("Cat");
            play.Run("tap 176", "frames 1");
            Assert.Equal(new Model(PedHash.Cat), Play.Player.Model);
            // Two frames after death, a player who had another model is back to Franklin.
            play.Run("die", "frames 2");
            Assert.Equal(new Model(PedHash.Franklin), Play.Player.Model);
            play.Run("arrest", "frames 2");
            // The arrest check is asked with its second argument set to true.
            Assert.Contains("IS_PLAYER_BEING_ARRESTED(player, true)", play.Output);
            Assert.Equal(new Model(PedHash.Franklin), Play.Player.Model);
        }

        [Fact]
        public void TeleportSavesRecallsAndReportsAMissingSpot()
        {
            var play = new Play("player 5 6 7").Menu("Teleportation", "Recall Session Spot");
            // Recalling before any save only shows a message, and the player stays at 5, 6, 7.
            Assert.Contains("subtitle: No Session Spot Stored", play.Output);
            play.Menu("Save Session Spot");
            // The player is moved away so the recall has a visible effect.
            play.Run("player 0 0 0");
            play.Select("Recall Session Spot");
            play.Run("tap 176");
            Near(new Vector3(5f, 6f, 7f), Play.Player.Position);
        }

        [Fact]
        public void WaypointTeleportFindsTheGroundOrGoesHighAndNeedsAWaypoint()
        {
            var play = new Play().Menu("Teleportation", "Goto Map Waypoint");
            Assert.Contains("subtitle: Map marker isn't set.", play.Output);
            Assert.Equal(Vector3.Zero, Play.Player.Position);
            // With ground found at height 40 the player lands at 43, three units above it.
            play.Run("waypoint 100 200", "ground 40", "tap 176");
            Near(new Vector3(100f, 200f, 43f), Play.Player.Position);
            // With no ground found the player is put at height 1000 instead.
            play.Run("waypoint -50 20", "ground none", "tap 176");
            Near(new Vector3(-50f, 20f, 1000f), Play.Player.Position);
        }

        [Fact]
        public void LocationsMoveThePlayersVehicleWithThePlayerInIt()
        {
            var play = new Play("vehicle Adder 0 5 0", "enter 2").Menu("Teleportation", "Basic Locations", "Michael's House");
            // The only vehicle in the world is moved to the location, with the player still seated
            // in it.
            Near(new Vector3(-852.4f, 160f, 65.6f), Play.All<Vehicle>().Single().position);
            Assert.NotNull(Play.Player.CurrentVehicle);
            // Tapping 177 steps back so the next `Menu` call starts from the parent list.
            play.Run("tap 177", "frames 1");
            play.Menu("Advanced / Hidden Locations", "Yacht");
            // The yacht needs its map data requested before the player arrives there.
            Assert.Contains("REQUEST_IPL(\"smboat\")", play.Output);
            Near(new Vector3(-2045.8f, -1031.2f, 11.9f), Play.Player.Position);
        }

        [Fact]
        public void WeaponMenuGivesEverythingAndKeepsTheClipFull()
        {
            var play = new Play().Menu("Weapon", "All Weapons", "No Reload", "Fire Ammo", "Explosive Ammo", "Explosive Melee");
            Assert.Contains("subtitle: All weapons added.", play.Output);
            // One value fewer than the `WeaponHash` enum count must be held.
            Assert.Equal(Enum.GetValues(typeof(WeaponHash)).Length - 1, Play.Player.Weapons.Present.Count());
            Assert.Contains("GIVE_DELAYED_WEAPON_TO_PED(ped#1, " + (uint)WeaponHash.Parachute + ", 1, 0)", play.Output);
            Play.Player.Weapons.current = WeaponHash.Pistol;
            // With the pistol drawn and firing, three frames pass; No Reload then keeps the clip
            // at 30 and the ammo at 9999.
            play.Run("shoot on", "frames 3");
            Assert.Equal(30, Play.Player.Weapons.Current.AmmoInClip);
            Assert.Equal(9999, Play.Player.Weapons.Current.Ammo);
            foreach (string call in new[] { "SET_FIRE_AMMO_THIS_FRAME(player)", "SET_EXPLOSIVE_AMMO_THIS_FRAME(player)", "SET_EXPLOSIVE_MELEE_THIS_FRAME(player)" })
            {
                Assert.Contains(call, Play.Calls);
            }
        }

        [Fact]
        public void VehicleRocketsFireAPairAtMostEvery150Milliseconds()
        {
            // `Close` hides the menu so the following key presses act on the game.
            var play = new Play("vehicle Adder 0 5 0").Menu("Weapon", "Vehicle Rockets").Close();
            // Holding 99 on foot for ten frames fires nothing.
            play.Run("press 99", "frames 10");
            Assert.DoesNotContain("SHOOT_SINGLE_BULLET_BETWEEN_COORDS", play.Output);
            play.Run("release 99", "enter 2", "frames 1");
            // Once seated, holding 99 for half a second is measured on its own output.
            string fired = play.Run("press 99", "seconds 0.5");
            // Only shots from the one start point are counted, so this checks how often a pair
            // fires, not how many shots in total: 3 pairs in 0.5 seconds.
            Assert.Equal(3, CountOf(fired, "SHOOT_SINGLE_BULLET_BETWEEN_COORDS(-1.25, 8.75, 0.1, -1, 107.5, 0.1, 250, true, " + (int)Sim.Joaat("WEAPON_VEHICLE_ROCKET")));
        }

        [Fact]
        public void SpawnListGroupsTheCategoriesAndPutsTheRestUnderUncategorized()
        {
            var play = new Play().Menu("Vehicle", "Spawn Vehicle");
            string[] page = play.Screen();
            // The first category heading, SUPER, comes right after the title with its first
            // vehicle under it.
            Assert.Equal(new[] { "SUPER", "Vapid Bullet" }, page.Skip(1).Take(2).Select(l => l.Substring(2)));
            // Twelve taps of 190 reach the last page of the spawn list.
            for (int i = 0; i < 12; i++) play.Run("tap 190");
            play.Run("frames 1");
            page = play.Screen();
            // `page.Length - 5` with `Take(4)` reads the four entries above the last screen line.
            Assert.Equal(new[] { "UNCATEGORIZED", "Dukes", "Insurgent", "Kuruma" }, page.Skip(page.Length - 5).Take(4).Select(l => l.Substring(2)));
        }

        [Fact]
        public void SpawnedVehicleAppearsAheadAndJumpToSpawnedSeatsThePlayer()
        {
            var play = new Play("heading 90").Menu("Vehicle", "Spawn Vehicle", "Truffade Adder");
            Vehicle first = Play.All<Vehicle>().Single();
            // With the player at heading 90 the car appears five units along negative X, but keeps
            // heading 0.
            Assert.Equal(-5f, first.Position.X, 3);
            Assert.Equal(0f, first.Heading);
            play.Run("tap 177", "frames 1");
            play.Menu("Jump To Spawned", "Spawn Vehicle", "Truffade Adder");
            Vehicle second = Play.All<Vehicle>().Last();
            // With Jump To Spawned on, the new vehicle takes the player's heading of 90 and the
            // player is seated in it.
            Assert.Equal(90f, second.Heading);
            Assert.Equal(second, Play.Player.CurrentVehicle);
            Assert.Contains("notification: ADDER", play.Output);
        }

        [Fact]
        public void VehicleButtonsNeedAVehicle()
        {
            var play = new Play().Menu("Vehicle", "Paint Random");
            // Without a vehicle the button only shows a message.
            Assert.Contains("subtitle: Player isn't in a vehicle", play.Output);
            play.Run("vehicle Adder 0 5 0", "enter 2");
            Vehicle car = Play.All<Vehicle>().Single();
            // Damage is set first so that Repair can be seen to restore 1000.
            car.health = 10;
            play.Select("Paint Random");
            play.Run("tap 176");
            Assert.True(car.Flags.ContainsKey("PrimaryColor"));
            play.Select("Repair");
            play.Run("tap 176");
            Assert.Equal(1000, car.Health);
            play.Select("Dirt Level");
            play.Run("tap 190");
            // One tap of 190 from the start puts dirt at 0.2.
            Assert.Equal("0.2", car.Flags["VEHICLE_DIRT_LEVEL"]);
        }

        [Fact]
        public void IndestructibleBikeAndSpeedBoostActOnTheCurrentVehicle()
        {
            var play = new Play("vehicle Adder 0 5 0", "enter 2").Menu("Vehicle", "Indestructible", "Always Stay On Bike", "Speed Boost");
            Vehicle car = Play.All<Vehicle>().Single();
            Assert.True(car.IsInvincible);
            // All eight proof flags are set on the car.
            Assert.Equal("true, true, true, true, true, true, true, true", car.Flags["ENTITY_PROOFS"]);
            Assert.Equal("false", car.Flags["VEHICLE_TYRES_CAN_BURST"]);
            Assert.Equal("false", car.Flags["VEHICLE_WHEELS_CAN_BREAK"]);
            Assert.Equal("false", car.Flags["VEHICLE_CAN_BE_VISIBLY_DAMAGED"]);
            Assert.False(Play.Player.CanBeKnockedOffBike);
            // The car is driven for a second first, so the boost has a non-zero speed to scale.
            play.Close().Run("press 71", "seconds 1", "release 71", "frames 1");
            float speed = car.Speed;
            play.Run("press 73", "frames 1");
            // One frame holding 73 multiplies the speed by 1.05.
            Assert.Equal(speed * 1.05f, car.Speed, 2);
            play.Run("release 73");
            // Turning both options off again must undo the vehicle settings.
            play.Menu("Speed Boost", "Indestructible");
            Assert.False(car.IsInvincible);
            Assert.Equal("true", car.Flags["VEHICLE_TYRES_CAN_BURST"]);
        }

        [Fact]
        public void SyncAndFreezeTurnEachOtherOffOnScreenToo()
        {
            var play = new Play().Menu("World", "Freeze Time");
            play.Run("seconds 4");
            // With time frozen, four seconds pass and the clock stays at 12:00.
            Assert.Equal("12:00", World.CurrentDayTime.ToString(@"hh\:mm"));
            play.Select("Sync To System");
            play.Run("tap 176", "frames 1");
            // Enabling sync switches Freeze Time off, and the menu line shows it too.
            Assert.Contains("  Freeze Time :  ~r~ Off", play.Screen());
            // The game clock now matches the system clock to within a minute.
            Assert.InRange((World.CurrentDayTime - DateTime.Now.TimeOfDay).TotalMinutes, -1, 1);
            play.Select("Freeze Time");
            play.Run("tap 176", "frames 1");
            // Enabling freeze in turn switches sync off.
            Assert.Contains("  Sync To System :  ~r~ Off", play.Screen());
        }

        [Fact]
        public void WeatherWindAndGravityChangeTheWorld()
        {
            var play = new Play("heading 45").Menu("World", "Weather", "Raining");
            Assert.Equal(Weather.Raining, World.Weather);
            Assert.Contains("subtitle: Weather changed to~b~ Raining", play.Output);
            play.Run("tap 177", "frames 1");
            play.Select("Wind");
            play.Run("tap 190", "tap 190", "tap 190");
            // Three taps turn the wind on at speed 0.3, and its direction follows the player's
            // heading of 45.
            Assert.Equal("1", Sim.Settings["SET_WIND"]);
            Assert.Equal("0.3", Sim.Settings["SET_WIND_SPEED"]);
            Assert.Equal("45", Sim.Settings["SET_WIND_DIRECTION"]);
            // Three taps back turn the wind off again.
            play.Run("tap 189", "tap 189", "tap 189");
            Assert.Equal("0", Sim.Settings["SET_WIND"]);
            play.Menu("Moon Gravity");
            Assert.Equal("true", Sim.Settings["SET_GRAVITY_LEVEL"]);
        }

        [Fact]
        public void SlowMotionWhileAimingOrRagdollUntilJumpIsHeld()
        {
            var play = new Play().Menu("World", "Enabled When Aiming", "Enabled When Ragdoll").Close();
            play.Run("aim on", "frames 1");
            // Aiming slows the game to 0.3.
            Assert.Equal(0.3f, Game.TimeScale, 3);
            // Holding 22 restores normal speed even while aiming.
            play.Run("press 22", "frames 1");
            Assert.Equal(1f, Game.TimeScale);
            play.Run("release 22", "aim off", "ragdoll on", "frames 1");
            Assert.Equal(0.3f, Game.TimeScale, 3);
            play.Run("ragdoll off", "frames 1");
            Assert.Equal(1f, Game.TimeScale);
            play.Run("aim on", "frames 1");
            // Turning both options off restores normal speed while still aiming.
            play.Menu("Enabled When Ragdoll", "Enabled When Aiming");
            Assert.Equal(1f, Game.TimeScale);
        }

        [Fact]
        public void RadioSkipsOnlyInAVehicleAndHiddenHudHidesEveryFrame()
        {
            var play = new Play().Menu("Misc", "Next Radio Track");
            // Outside a vehicle the button must not reach the native named by this identifier.
            Assert.DoesNotContain("0x6DDBBDD98E2E9C25", play.Output);
            play.Run("vehicle Adder 0 5 0", "enter 2", "tap 176");
            Assert.Contains("SKIP_RADIO_FORWARD()", play.Output);
            play.Menu("Hide HUD").Run("frames 5");
            Assert.Contains("subtitle: HUD Hidden~b~ On", play.Output);
            // Hide HUD is issued again on the last frame, not only once when switched on.
            Assert.Contains("HIDE_HUD_AND_RADAR_THIS_FRAME", Sim.LastFrameEffects);
        }
    }
}
