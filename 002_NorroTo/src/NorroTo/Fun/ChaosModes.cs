/*
 * Adds two world toggles to the main menu and runs both from one Update. Insanity Mode waits a
 * random interval, then empties nearby vehicles and throws every nearby vehicle and pedestrian
 * toward a point above the player. Angry & Armed waits a random interval, then pulls nearby
 * pedestrians out of vehicles, arms the unarmed ones and sets each one on a random neighbour. Both
 * modes share one timer and one timeout, so while both are on, a firing in either branch resets
 * the wait for the other.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using CalbeTra;

namespace NorroTo.Fun
{
    public class ChaosModes : CalbeTra.CoreScript
    {
        /// <summary>
        /// ForceRange is the search radius in metres for Insanity Mode, and CarForce is the push
        /// given to every vehicle and pedestrian it throws.
        /// </summary>
        private const float ForceRange = 300.0f;
        private const float CarForce = 50.0f;
        private const float PedForce = 50.0f;
        private bool angryPeds = false;
        private float nextTimeout = 0.0f;
        private bool psychoMode;
        private float timer = 0.0f;

        /// <summary>
        /// One entry is picked at random for each unarmed pedestrian.
        /// </summary>
        private readonly WeaponHash[] weaponsToGivePeds =
        {
            WeaponHash.Pistol,
            WeaponHash.Minigun,
            WeaponHash.AssaultRifle,
            WeaponHash.AssaultShotgun,
            WeaponHash.AssaultSMG,
            WeaponHash.RPG,
            WeaponHash.GrenadeLauncher
        };

        public ChaosModes()
        {
            MainMenu.AddMainMenuItem(new QFMenuToggle("Angry & Armed", "All pedestrians have serious weapons and are all angry.", angryPeds, delegate(bool b)
            {
                angryPeds = b;
                // Active is recomputed from both flags, so switching one mode off leaves it set
                // while the other mode is still on.
                Active = angryPeds || psychoMode;
                MainMenu.ShowStatusText("Angry & Armed", angryPeds);
            }), "World Mods", 1);

            MainMenu.AddMainMenuItem(new QFMenuToggle("Insanity Mode", "Pedestrians and Cars flying everywhere. Raw stupidity.", psychoMode, delegate(bool b)
            {
                psychoMode = b;
                Active = angryPeds || psychoMode;
                MainMenu.ShowStatusText("Insanity", psychoMode);
            }), "World Mods", 2);
        }

        public override void Update(float dt)
        {
            if (psychoMode)
            {
                // With both modes on, a frame where neither fires adds dt here and again in the
                // branch below, so the shared timer advances twice per frame.
                if (timer > nextTimeout)
                {
                    nextTimeout = CalbeTra.Random.Range(1, 5);
                    timer = 0f;
                    InsanityGo();
                }
                else
                {
                    timer += dt;
                }
            }

            if (angryPeds)
            {
                if (timer > nextTimeout)
                {
                    timer = 0f;
                    nextTimeout = CalbeTra.Random.Range(1, 3);
                    // Only pedestrians within 200 m that are not already in combat are handled.
                    Ped[] pedArray = World.GetNearbyPeds(Game.Player.Character, 200.0f);
                    foreach (Ped p in pedArray)
                    {
                        if (! p.IsInCombat)
                        {
                            if (p.IsInVehicle())
                            {
                                // On this pass a pedestrian in a vehicle is only told to get out;
                                // it is armed and given a target on a later pass, once it is on
                                // foot.
                                p.Task.LeaveVehicle();
                            }
                            else
                            {
                                if (p.Weapons.Current.Hash == WeaponHash.Unarmed)
                                {
                                    // Only unarmed pedestrians get a weapon, with 999 rounds, so
                                    // anyone already carrying one keeps it.
                                    p.Weapons.Give(weaponsToGivePeds[CalbeTra.Random.Range(0, weaponsToGivePeds.Length)], 999, true, true);
                                }

                                // The target is a random pedestrian within 100 m of this one; if
                                // none is found, it gets no order this pass.
                                Ped[] nearbyPeds = World.GetNearbyPeds(p, 100f);
                                if (nearbyPeds != null && nearbyPeds.Length > 0)
                                {
                                    p.Task.ShootAt(nearbyPeds[CalbeTra.Random.Range(0, nearbyPeds.Length)]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    timer += dt;
                }
            }
        }

        private void InsanityGo()
        {
            Vehicle[] vehicleArray = World.GetNearbyVehicles(Game.Player.Character, ForceRange);
            foreach (Vehicle v in vehicleArray)
            {
                Function.Call(Hash.SET_VEHICLE_ENGINE_ON, v, true);
                // Every VehicleSeat value is tried, and the player is skipped, so a player riding
                // in a nearby vehicle stays seated.
                foreach (VehicleSeat seat in Enum.GetValues(typeof(VehicleSeat)))
                {
                    Ped pedOnSeat = v.GetPedOnSeat(seat);
                    if (pedOnSeat != null && pedOnSeat != Game.Player.Character)
                    {
                        pedOnSeat.Task.WarpOutOfVehicle(v);
                        Function.Call(Hash.SET_PED_TO_RAGDOLL, pedOnSeat, 0, 0, 10, false, false, false);
                        // Normalize keeps only the direction to a point 4 m above the player, so
                        // the push is always CarForce. Example: player at (0,0,0) and ped at
                        // (30,0,0) give (-30,0,4), which normalizes to about (-0.99,0,0.13), for a
                        // force near (-49.6,0,6.6).
                        Vector3 pedToPlayer = (Game.Player.Character.Position + new Vector3(0f, 0f, 4f)) - pedOnSeat.Position;
                        pedToPlayer.Normalize();
                        pedOnSeat.ApplyForce(pedToPlayer * CarForce);
                    }
                }
                foreach (VehicleDoor door in Enum.GetValues(typeof(VehicleDoor)))
                {
                    v.OpenDoor(door, true, true);
                }
                Vector3 vehicleToPlayer = (Game.Player.Character.Position + new Vector3(0f, 0f, 4f)) - v.Position;
                vehicleToPlayer.Normalize();
                v.ApplyForce(vehicleToPlayer * CarForce);
            }
            // A second search then ragdolls and throws every pedestrian within ForceRange in the
            // same way.
            Ped[] pedArray = World.GetNearbyPeds(Game.Player.Character, ForceRange);
            foreach (Ped p in pedArray)
            {
                Function.Call(Hash.SET_PED_TO_RAGDOLL, p, 0, 0, 10, false, false, false);
                Vector3 pedToPlayer = (Game.Player.Character.Position + new Vector3(0f, 0f, 4f)) - p.Position;
                pedToPlayer.Normalize();
                p.ApplyForce(pedToPlayer * CarForce);
            }
        }
    }
}
