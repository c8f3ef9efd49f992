using System;
using GTA;
using GTA.Native;

/// <summary>
/// Spawns one armed random ped who follows the player and joins the player's fights.
/// </summary>
public class Companion : CoreScript
{
    int group2;
    Ped companion;
    /// <summary>
    /// groupId is passed to CREATE_GROUP, which returns the group's handle in groupHash; the group
    /// is created only while that handle names no group.
    /// </summary>
    int groupHash, groupId = 9929921;

    public Companion()
    {
        ModMenu.AddMainMenuItem(new QFMenuButton("Spawn Companion", "Spawn A companion who will protect and follow you.", SpawnCompanion), "Player Mods");
    }

    readonly WeaponHash[] weaponsToGivePeds =
    {
        WeaponHash.Pistol, WeaponHash.AssaultRifle, WeaponHash.AssaultShotgun, WeaponHash.AssaultSMG
    };

    void SpawnCompanion()
    {
        // The relationship group is made once and reused by later spawns; 0 means it has not been
        // made yet.
        if (group2 == 0)
        {//Our custom group for the mobster's relationship to the player.
            group2 = World.AddRelationshipGroup("QFSpawnedPlayerCompanion");
            World.SetRelationshipBetweenGroups(Relationship.Companion, Game.Player.Character.RelationshipGroup, group2);
        }

        if (!Function.Call<bool>(Hash.DOES_GROUP_EXIST, groupHash))
        {
            groupHash = Function.Call<int>(Hash.CREATE_GROUP, groupId);
        }

        // Only one companion at a time: pressing the button again deletes the old one.
        if (companion != null)
        {
            companion.Delete();
            companion = null;
        }

        //Spawn Mobster//
        companion = World.CreateRandomPed(Game.Player.Character.Position + Game.Player.Character.ForwardVector * 2.2f);
        // Gives 999 rounds of one weapon chosen at random from the list, equipped at once.
        companion.Weapons.Give(weaponsToGivePeds[Random.Range(0, weaponsToGivePeds.Length)], 999, true, true);
        companion.CanSwitchWeapons = true;
        // For each of the 12 component slots, tries up to 100 random drawable/texture pairs under
        // 10 and keeps the first valid one; if none is valid the slot is left as it is.
        for (int i = 0; i < 12; i++)
        {
            for (int u = 0; u < 100; u++) //Prop
            {
                int randomizeProps = Random.Range(0, 10);
                int randomizeTextures = Random.Range(0, 10);

                if (Function.Call<bool>(Hash.IS_PED_COMPONENT_VARIATION_VALID, companion.Handle, i, randomizeProps, randomizeTextures))
                {
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, companion.Handle, i, randomizeProps, randomizeTextures, false);
                    break;
                }
            }
        }
        // Once released, the game may remove the companion, while the field still holds the old
        // reference.
        companion.MarkAsNoLongerNeeded();
        companion.RelationshipGroup = group2; //Set our custom group for the mobster's relationship to the player.

        //Make the player lead the group and add the companion to it.
        Function.Call(Hash.SET_PED_AS_GROUP_LEADER, Game.Player.Character, groupHash);
        Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, companion, groupHash);
        Active = true;
    }

    public override void Update(float dt)
    {
        // Update reads companion with no null check, so it relies on Active being set only after a
        // spawn.
        if (!Game.Player.Character.IsInCombat && !Game.Player.Character.IsInMeleeCombat && !companion.IsInCombat && !companion.IsGettingIntoAVehicle)
        {
            // While no one is fighting, a companion more than 15 away is sent back to follow the
            // player, and the rest of the frame is skipped.
            if (!Function.Call<bool>(Hash.IS_ENTITY_AT_ENTITY, companion, Game.Player.Character, 15f, 15f, 15f, false, true, 0))
            {
                Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, companion, Game.Player.Character, 1f, -0.2f, 0.0f, 2.0f, -1, 0.0f, 1);
                return;
            }
        }

        if (Game.Player.Character.IsInCombat || Game.Player.Character.IsInMeleeCombat)
        {
            companion.Task.FightAgainstHatedTargets(50f); //Fights anything that the player is engaged with.
        }
        else if (Game.Player.Character.IsInVehicle() && !companion.IsGettingIntoAVehicle)
        { //So the pedestrian will enter the player's vehicle.
            // Passenger seat only; the task is issued each frame until the companion starts
            // getting in.
            companion.Task.EnterVehicle(Game.Player.Character.CurrentVehicle, VehicleSeat.Passenger);
        } 
        else if (!Game.Player.Character.IsInVehicle() && companion.IsInVehicle())
        { //So the ped will leave the player's vehicle when the player leaves.
            companion.Task.LeaveVehicle();
        }
    }
}
