/*
 * Adds two world toggles whose callbacks keep Active true while either one is on. Each Update runs
 * the enabled branches against one shared timer and nextTimeout. Insanity mode periodically calls
 * InsanityGo, which ragdolls vehicles, their occupants and nearby peds and pulls them toward a
 * point above the player. Angry & Armed periodically arms idle peds and orders each to shoot a
 * random neighbour.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;


public class ChaosModes : CoreScript 
{
    const float ForceRange = 300f;
    const float CarForce = 50.0f;
    const float PedForce = 50.0f;

    WeaponHash[] weaponsToGivePeds = 
    {
        WeaponHash.Pistol, 
        WeaponHash.Minigun, 
        WeaponHash.AssaultRifle, 
        WeaponHash.AssaultShotgun, 
        WeaponHash.AssaultSMG,
        WeaponHash.RPG,
        WeaponHash.GrenadeLauncher
    };

    bool angryPeds;    
    bool psychoMode;

    /// <summary>
    /// Seconds since a branch last fired. Both modes share it, so with both on each branch adds dt
    /// in the same frame, and a reset by one branch restarts the wait for the other.
    /// </summary>
    float timer;
    
    /// <summary>
    /// Wait threshold in seconds. It starts at zero, so the first frame only adds dt and the
    /// following frame fires.
    /// </summary>
    float nextTimeout;

    public ChaosModes()
    {
        // Toggle to make ALL peds REALLY angry
        ModMenu.AddMainMenuItem(
            new QFMenuToggle(
            "Angry & Armed",
            "All pedestrians have serious weapons and are all angry.",
            angryPeds, 
            (bool active) => 
            {
                angryPeds = active;

                Active = angryPeds || psychoMode;

                ModMenu.ShowStatusText("Angry & Armed", angryPeds, 4f);
            }
        ), "World Mods", 1);

        // Toggle to Launch Everything
        ModMenu.AddMainMenuItem(
            new QFMenuToggle(
            "Insanity Mode", 
            "Pedestrians and Cars flying everywhere. Raw stupidity.",
            psychoMode, 
            (bool active) => 
            {
                psychoMode = active;

                Active = angryPeds || psychoMode;
    
                ModMenu.ShowStatusText("Insanity", psychoMode, 4f);
            }
        ), "World Mods", 2);
    }

    public override void Update(float dt)
    {
        // PSYCHO MODE - yeet stuff across the map
        if(psychoMode)
        {
            if(timer > nextTimeout) 
            {
                nextTimeout = Random.Range(1, 5); // variable frequency, cause it more chaotic
                timer = 0f;
                
                InsanityGo();
            }
            else
            {
                timer += dt;
            }
        }

        // make all peds murderous
        if(angryPeds)
        {
            if(timer > nextTimeout) 
            {
                timer = 0f;
                nextTimeout = Random.Range(1, 3); // variable frequency, cause it more chaotic
                
                // Peds still in a vehicle are only told to leave on this pass; they are armed and
                // given a target on a later pass, once they are on foot.
                Ped[] nearbyPeds = World.GetNearbyPeds(Game.Player.Character, 200f);
                foreach (Ped p in nearbyPeds)
                {
                    if (!p.IsInCombat) // everyone's a suspect
                    {
			            if (p.IsInVehicle()) { p.Task.LeaveVehicle(); } // kick em out, dude
                        else 
                        {
				            // Only unarmed peds get one of weaponsToGivePeds with 999 rounds, so a
				            // ped that already carries a weapon keeps it.
				            if (p.Weapons.Current.Hash == WeaponHash.Unarmed)
				            p.Weapons.Give(weaponsToGivePeds[Random.Range(0, weaponsToGivePeds.Length)], 999, true, true);
                        
				            // The target is drawn from peds within 100 units of this ped, not of
				            // the player.
				            Ped[] nearbyPeds2 = World.GetNearbyPeds(p, 100f);
				            if ((nearbyPeds2 != null) && (nearbyPeds2.Length > 0))
                                p.Task.ShootAt(nearbyPeds2[Random.Range(0, nearbyPeds2.Length)]);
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

    void InsanityGo()
    {
        // Each vehicle's engine is started and every occupant except the player is warped out,
        // ragdolled and pushed. Then all the vehicle's doors are opened and the vehicle gets its
        // own push.
        Vehicle[] nearbyVehicles = World.GetNearbyVehicles(Game.Player.Character, ForceRange);
        foreach (Vehicle veh in nearbyVehicles)
        {
            Function.Call(Hash.SET_VEHICLE_ENGINE_ON, veh, true);

            foreach (VehicleSeat vehSeat in Enum.GetValues(typeof(VehicleSeat)))
            {
                Ped p = veh.GetPedOnSeat(vehSeat);
                if ((p != null) && (p != Game.Player.Character))
                {
                    p.Task.WarpOutOfVehicle(veh);
                    Function.Call<bool>(Hash.SET_PED_TO_RAGDOLL, p, 0, 0, 10, false, false, false);

                    // Direction runs from the ped to a point 4 units above the player. With the
                    // player at the origin and a ped at (10, 0, 0), the vector (-10, 0, 4)
                    // normalises to about (-0.93, 0, 0.37), and times 50 it gives (-46.4, 0,
                    // 18.6).
                    Vector3 force = Game.Player.Character.Position + new Vector3(0, 0, 4) - p.Position;
                    force.Normalize();
                    p.ApplyForce(force * CarForce);
                }
            }

            foreach (VehicleDoor vehDoor in Enum.GetValues(typeof(VehicleDoor)))
                veh.OpenDoor(vehDoor, true, true); //open all of the doors

            Vector3 force2 = Game.Player.Character.Position + new Vector3(0, 0, 4) - veh.Position;
            force2.Normalize();
            veh.ApplyForce(force2 * CarForce);
        }

        // A second pass ragdolls and pushes every ped within range the same way, so occupants just
        // pulled out can be pushed again if they fall inside it.
        Ped[] nearbyPeds = World.GetNearbyPeds(Game.Player.Character, ForceRange);
        foreach (Ped p in nearbyPeds)
        {
            Function.Call<bool>(Hash.SET_PED_TO_RAGDOLL, p, 0, 0, 10, false, false, false);

            Vector3 force2 = Game.Player.Character.Position + new Vector3(0, 0, 4) - p.Position;
            force2.Normalize();
            p.ApplyForce(force2 * PedForce);
        }
    }
}
