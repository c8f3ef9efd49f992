using System;
using System.Linq;
using GTA;
using GTA.Math;
using Xunit;

namespace Tests
{
    public class NorroToTests
    {
        [Fact]
        public void AutoFollowMarksThePedAheadAndCoverStartsAndCancelsTheFollow()
        {
            var play = new Play("ped Hipster01AMY 0.5 9 0").Menu("Auto Follow").Close();
            Ped ped = Play.All<Ped>().Single();
            Assert.Contains("DRAW_BOX(0.375, 8.875, 1.175, 0.625, 9.125, 1.425, 255, 0, 0, 255)", Play.Calls);
            play.Run("tap 44");
            Assert.Equal("FollowToOffsetOfEntity " + ped, Play.Player.task);
            play.Run("seconds 1");
            Assert.True(Play.Player.Position.Y > 1f);
            play.Run("tap 44");
            Assert.Equal("", Play.Player.task);
        }

        [Fact]
        public void ClumsyModeWaitsHalfASecondStandingAndAFallRestartsTheWait()
        {
            var play = new Play().Menu("Fun Stuff", "Clumsy Mode").Close();
            play.Run("frames 20");
            Assert.DoesNotContain("SET_PED_RAGDOLL_ON_COLLISION", Play.Calls);
            play.Run("seconds 0.2");
            Assert.Contains("SET_PED_RAGDOLL_ON_COLLISION(ped#1, true)", Play.Calls);
            Assert.Contains("SET_PED_CAN_RAGDOLL_FROM_PLAYER_IMPACT(ped#1, true)", Play.Calls);
            play.Run("ragdoll on", "frames 2", "ragdoll off", "frames 20");
            Assert.DoesNotContain("SET_PED_RAGDOLL_ON_COLLISION", Play.Calls);
            play.Menu("Clumsy Mode");
            Assert.Equal("false", Play.Player.Flags["PED_RAGDOLL_ON_COLLISION"]);
        }

        [Fact]
        public void DrunkPlayerFallsOnMeleeAndIsPushedAlongTheCamera()
        {
            var play = new Play().Menu("Fun Stuff", "YOU DRUNK").Close();
            Assert.Equal("true", Play.Player.Flags["PED_IS_DRUNK"]);
            Assert.Contains("SET_PED_TO_RAGDOLL(ped#1, 50, 50, 2, true, true, true)", play.Run("tap 140"));
            Assert.Contains("SET_PED_TO_RAGDOLL(ped#1, 50, 50, 3, true, true, true)", play.Run("tap 140"));
            Assert.True(Play.Player.IsRagdoll);
            play.Run("heading 90", "press 31 -1", "frames 10");
            Assert.True(Play.Player.Velocity.X < -0.5f, Play.Player.Velocity.ToString());
        }

        [Fact]
        public void OneFunToggleOffLeavesTheOtherRunning()
        {
            var play = new Play().Menu("Fun Stuff", "Clumsy Mode");
            play.Select("YOU DRUNK");
            play.Run("tap 176");
            play.Select("Clumsy Mode");
            play.Run("tap 176", "frames 1");
            Assert.Contains("SET_PED_IS_DRUNK(ped#1, true)", Play.Calls);
            play.Select("YOU DRUNK");
            play.Run("tap 176", "frames 1");
            Assert.DoesNotContain("SET_PED_IS_DRUNK", Play.Calls);
        }

        [Fact]
        public void KittiesFollowThePlayerAndASecondPressReplacesTheBatch()
        {
            var play = new Play().Menu("Fun Stuff", "I Love Kitties");
            Assert.Contains("subtitle: Kitties spawned", play.Output);
            Ped[] first = Play.All<Ped>();
            Assert.Equal(12, first.Length);
            Assert.All(first, cat =>
            {
                Assert.Equal(new Model(PedHash.Cat), cat.Model);
                Assert.Equal("FollowToOffsetOfEntity " + Play.Player, cat.task);
                Assert.Equal(Play.Player.Flags["GroupLeader"], cat.Flags["GroupMember"]);
            });
            Assert.Contains("REQUEST_MODEL(" + (int)PedHash.Cat + ")", play.Output);
            object group = Play.Player.Flags["GroupLeader"];
            play.Run("tap 176");
            Ped[] second = Play.All<Ped>();
            Assert.Equal(12, second.Length);
            Assert.Empty(second.Intersect(first));
            Assert.Equal(group, Play.Player.Flags["GroupLeader"]);
        }

        [Fact]
        public void CompanionIsArmedFollowsFightsAndIsReplaced()
        {
            var play = new Play().Menu("Spawn Companion");
            Ped companion = Play.All<Ped>().Single();
            Assert.InRange(companion.Position.Y, 2f, 2.2f);
            Assert.NotEqual(WeaponHash.Unarmed, companion.Weapons.Current.Hash);
            Assert.Equal(Play.Player.Flags["GroupLeader"], companion.Flags["GroupMember"]);
            Assert.NotEqual(0, companion.RelationshipGroup);
            play.Run("frames 1");
            Assert.Equal("FollowToOffsetOfEntity " + Play.Player, companion.task);
            play.Run("combat on", "frames 1");
            Assert.StartsWith("FightAgainstHatedTargets", companion.task);
            object group = Play.Player.Flags["GroupLeader"];
            play.Run("tap 176");
            Assert.NotSame(companion, Play.All<Ped>().Single());
            Assert.False(companion.exists);
            Assert.Equal(group, Play.Player.Flags["GroupLeader"]);
        }

        [Fact]
        public void CompanionBoardsThePlayersVehicleLeavesItWithThePlayerAndBoardsAfterAFight()
        {
            var play = new Play("vehicle Adder 0 5 0").Menu("Spawn Companion").Close();
            Ped companion = Play.All<Ped>().Single();
            play.Run("enter " + Play.All<Vehicle>().Single().Handle, "frames 1");
            Assert.StartsWith("EnterVehicle", companion.task);
            play.Run("seconds 1.1");
            Assert.Equal(Play.Player.CurrentVehicle, companion.CurrentVehicle);
            play.Run("exit", "frames 1");
            Assert.Null(companion.CurrentVehicle);
            play.Run("combat on", "frames 1", "enter " + Play.All<Vehicle>().Single().Handle, "combat off", "frames 1");
            Assert.StartsWith("EnterVehicle", companion.task);
            play.Run("seconds 1.1");
            Assert.Equal(Play.Player.CurrentVehicle, companion.CurrentVehicle);
        }

        [Fact]
        public void FreeCameraMovesTurnsAndZoomsWithTheSticks()
        {
            var play = new Play().Menu("Camera Settings", "Free Camera Edit").Close();
            int cam = Sim.RenderingCam;
            Assert.True(cam > 0);
            Assert.Equal(GameplayCamera.Position, Sim.Cameras[cam].Position);
            play.Run("press 31 -1", "seconds 1", "release 31");
            Assert.Equal(GameplayCamera.Position.Y + 5f, Sim.Cameras[cam].Position.Y, 1);
            play.Run("press 1 1", "seconds 1", "release 1");
            Assert.Equal(-75f, Sim.Cameras[cam].Rotation.Z, 0);
            play.Run("press 44", "frames 10", "release 44");
            Assert.Equal(40f, Sim.Cameras[cam].FieldOfView);
            play.Run("press 37", "frames 5", "release 37");
            Assert.Equal(45f, Sim.Cameras[cam].FieldOfView);
            Vector3 before = Sim.Cameras[cam].Position;
            play.Run("press 25", "seconds 1", "release 25");
            Assert.Equal(5f, (Sim.Cameras[cam].Position - before).Length(), 1);
            play.Run("tap 79", "frames 1", "tap 176");
            Assert.Equal(-1, Sim.RenderingCam);
            Assert.Contains("CLEAR_TIMECYCLE_MODIFIER(1, 0, 3, 0)", play.Output);
        }

        [Fact]
        public void FilterAndIntensitySetTheTimecycleModifier()
        {
            var play = new Play().Menu("Camera Settings");
            play.Select("Filter");
            play.Run("tap 190", "tap 190");
            Assert.Equal("\"phone_cam2\"", Sim.Settings["SET_TIMECYCLE_MODIFIER"]);
            play.Select("Effect Intensity");
            play.Run("tap 189", "frames 1");
            Assert.Equal("0.74", Sim.Settings["SET_TIMECYCLE_MODIFIER_STRENGTH"]);
            Assert.Equal("Effect Intensity :  ~r~74%", play.Selected());
        }

        [Fact]
        public void OldSchoolCameraRisesAboveThePlayerAndStopsUnderACeiling()
        {
            var play = new Play().Menu("Old-School").Close();
            int cam = Sim.RenderingCam;
            Assert.True(cam > 0);
            play.Run("seconds 3");
            Assert.Equal(13f, Sim.Cameras[cam].Position.Z, 0);
            play.Run("ceiling 6", "frames 1");
            Assert.Equal(5.5f, Sim.Cameras[cam].Position.Z, 1);
            play.Run("aim on", "press 1 1", "seconds 1");
            Assert.Equal(-90f, Play.Player.Heading, 0);
            play.Run("ceiling none", "aim off", "release 1", "vehicle Adder 0 0 0");
            play.Run("enter " + Play.All<Vehicle>().Single().Handle, "press 71", "seconds 3");
            Assert.True(Sim.Cameras[cam].Position.Z > 20f);
            play.Menu("Old-School").Close();
            Assert.Equal(-1, Sim.RenderingCam);
        }

        [Fact]
        public void PlayerInfoWindowFollowsThePlayerUntilClosed()
        {
            var play = new Play().Menu("DEV", "Player Info");
            play.Run("player 12 -3 4", "frames 2");
            Assert.Contains("  X : 12", play.Screen());
            Assert.Contains("  Z : 4", play.Screen());
            play.Run("tap 176", "frames 1");
            Assert.DoesNotContain("  X : 12", play.Screen());
        }

        [Fact]
        public void AngryPedsLeaveTheirVehiclesOrArmAndShoot()
        {
            var play = new Play("ped Hipster01AMY 10 0 0", "ped Beach01AFY 20 0 0", "vehicle Adder 30 0 0", "ped Business01AMY 30 0 0", "enter 4 Driver 5");
            Ped[] peds = Play.All<Ped>();
            Assert.NotNull(peds[2].CurrentVehicle);
            play.Menu("Angry & Armed").Close().Run("seconds 3");
            Assert.Null(peds[2].CurrentVehicle);
            Assert.NotEqual(WeaponHash.Unarmed, peds[0].Weapons.Current.Hash);
            Assert.StartsWith("ShootAt", peds[0].task);
            Assert.True(peds[0].IsInCombat);
        }

        [Fact]
        public void InsanityFlingsVehiclesAndPedsTowardThePlayer()
        {
            var play = new Play("vehicle Adder 30 0 0", "ped Hipster01AMY 0 40 0", "enter 2 Driver 3");
            Vehicle car = Play.All<Vehicle>().Single();
            Ped ped = Play.All<Ped>().Single();
            Assert.NotNull(ped.CurrentVehicle);
            play.Menu("Insanity Mode").Close();
            for (int i = 0; i < 400 && ped.CurrentVehicle != null; i++) play.Run("frames 1");
            Assert.Null(ped.CurrentVehicle);
            Assert.True(ped.IsRagdoll);
            Assert.True(car.Velocity.X < -40f);
            Assert.Equal("open", car.Flags["Door Trunk"]);
        }

        [Fact]
        public void DancePartyLightsCarsMakesPedsDanceAndContextTogglesThePlayersDance()
        {
            var play = new Play("ped Hipster01AMY 5 0 0", "vehicle Adder 0 10 0").Menu("Dance Party").Close();
            Assert.Equal("00:00", World.CurrentDayTime.ToString(@"hh\:mm"));
            Assert.Equal(Weather.Foggy, World.Weather);
            play.Run("seconds 1");
            Vehicle car = Play.All<Vehicle>().Single();
            Assert.True((bool)car.Flags["Neon Front"]);
            Assert.True(car.Flags.ContainsKey("NeonLightsColor"));
            Assert.NotNull(Play.All<Ped>().Single().animDict);
            play.Run("tap 51");
            Assert.NotNull(Play.Player.animDict);
            play.Run("tap 51");
            Assert.Null(Play.Player.animDict);
            Assert.Equal("true", Sim.Settings["SET_RANDOM_EVENT_FLAG"]);
            play.Run("tap 51", "tap 79", "frames 1", "tap 176");
            Assert.Null(Play.Player.animDict);
            Assert.Equal("false", Sim.Settings["SET_RIOT_MODE_ENABLED"]);
        }

        [Fact]
        public void GravityGunPullsTheTargetAndThrowsIt()
        {
            var play = new Play("vehicle Adder 0 15 0").Menu("Gravity Gun", "Enable Gravity Gun").Close();
            Vehicle car = Play.All<Vehicle>().Single();
            Assert.Equal(WeaponHash.RailGun, Play.Player.Weapons.Current.Hash);
            Assert.Equal(0, Play.Player.Weapons.Current.Ammo);
            play.Run("target " + Play.Player.Handle, "press 25", "frames 10");
            Assert.DoesNotContain("SET_PED_TO_RAGDOLL(ped#1", play.Output);
            Assert.DoesNotContain("ped#1.ApplyForce", play.Output);
            play.Run("target " + car.Handle, "seconds 3");
            Assert.Equal(5f, car.Position.Y, 0);
            play.Run("tap 24");
            Assert.Contains("START_PARTICLE_FX_NON_LOOPED_AT_COORD(\"scr_sol1_sniper_impact\"", play.Output);
            Assert.True(car.Velocity.Y > 50f);
        }

        [Fact]
        public void GravityGunHoldDistanceStaysBetweenFourAndTwenty()
        {
            var play = new Play("vehicle Adder 0 15 0").Menu("Gravity Gun", "Enable Gravity Gun").Close();
            Vehicle car = Play.All<Vehicle>().Single();
            play.Run("target " + car.Handle, "press 25", "press 172", "seconds 1", "release 172", "seconds 4");
            Assert.Equal(20f, car.Position.Y, 0);
            Assert.Contains(19, Sim.Disabled);
            Assert.Contains(172, Sim.Disabled);
            play.Run("press 19", "seconds 1", "release 19", "seconds 4");
            Assert.Equal(4f, car.Position.Y, 0);
        }

        [Fact]
        public void GravityGunWaitsBeforeGrabbingAgainAfterAThrow()
        {
            var play = new Play("vehicle Adder 0 15 0", "ped Hipster01AMY 3 15 0").Menu("Gravity Gun", "Enable Gravity Gun").Close();
            Vehicle car = Play.All<Vehicle>().Single();
            Ped ped = Play.All<Ped>().Single();
            play.Run("target " + car.Handle, "press 25", "frames 2", "tap 24", "target " + ped.Handle, "seconds 1");
            Assert.Equal(15f, ped.Position.Y, 0);
            play.Run("seconds 2");
            Assert.True(ped.Position.Y < 10f);
        }

        [Fact]
        public void PedestrianBulletsLaunchAPedEachFrameThePlayerShoots()
        {
            var play = new Play().Menu("Pedestrian Bullets").Close();
            play.Run("shoot on", "frames 3", "shoot off", "frames 1");
            Ped[] peds = Play.All<Ped>();
            Assert.Equal(3, peds.Length);
            Assert.All(peds, p => Assert.True(p.IsRagdoll));
            Assert.True(peds[2].Velocity.Y > 50f);
        }
    }
}
