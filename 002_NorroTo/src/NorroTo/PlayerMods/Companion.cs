/*
 * Implements a single armed companion. Each button press lazily sets up a companion relationship
 * group and a ped group. It deletes any earlier companion, then spawns a random ped in front of
 * the player with a random weapon and random clothing and puts it in the player's group. It then
 * sets Active so Update runs. Each Update re-chooses one task: follow, fight, enter the player's
 * vehicle or leave it.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace NorroTo.PlayerMods
{
    public class Companion : CoreScript
    {
        /// <summary>
        /// One of these is given to each new companion, picked with Random.Range over 0 to Length.
        /// </summary>
        readonly WeaponHash[] weaponsToGivePeds = {
            WeaponHash.Pistol,
            WeaponHash.AssaultRifle,
            WeaponHash.AssaultShotgun,
            WeaponHash.AssaultSMG
        };

        /// <summary>
        /// 0 means the relationship group has not been created yet; it is created once on first
        /// spawn.
        /// </summary>
        int relationshipGroup = 0;
        Ped companion;

        /// <summary>
        /// Passed to CREATE_GROUP. The resulting handle is kept in groupHandle.
        /// </summary>
        int groupId = 9929921;
        int groupHandle;

        public Companion()
        {
            MainMenu.AddMainMenuItem(new QFMenuButton("Spawn Companion", "Spawn A companion who will protect and follow you.", SpawnCompanion), "Player Mods");
        }

        void SpawnCompanion()
        {
            if (relationshipGroup == 0)
            {
                relationshipGroup = World.AddRelationshipGroup("QFSpawnedPlayerCompanion");
                World.SetRelationshipBetweenGroups(Relationship.Companion, Game.Player.Character.RelationshipGroup, relationshipGroup);
            }

            // The group made by the first spawn is reused; it is created only when absent.
            if (!Function.Call<bool>(Hash.DOES_GROUP_EXIST, groupHandle))
            {
                groupHandle = Function.Call<int>(Hash.CREATE_GROUP, groupId);
            }

            // Only one companion exists at a time; the earlier one is deleted before spawning.
            if (companion != null)
            {
                companion.Delete();
                companion = null;
            }

            companion = World.CreateRandomPed(Game.Player.Character.Position + Game.Player.Character.ForwardVector * 2.2f);
            // Gives 999 ammo and equips the weapon.
            companion.Weapons.Give(weaponsToGivePeds[Random.Range(0, weaponsToGivePeds.Length)], 999, true, true);
            companion.CanSwitchWeapons = true;

            // For each of 12 component slots it tries up to 100 random drawable/texture pairs in 0
            // to 10 and applies the first valid one. A slot with no valid pick in 100 tries keeps
            // its default.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 100; j++)
                {
                    var drawable = Random.Range(0, 10);
                    var texture = Random.Range(0, 10);

                    if (!Function.Call<bool>(Hash.IS_PED_COMPONENT_VARIATION_VALID, companion, i, drawable, texture)) continue;
                    Function.Call(Hash.SET_PED_COMPONENT_VARIATION, companion, i, drawable, texture, 0);
                    break;
                }
            }

            // Releases the ped from script ownership, but the field still holds it for Update and
            // the next spawn.
            companion.MarkAsNoLongerNeeded();
            companion.RelationshipGroup = relationshipGroup;
            Function.Call(Hash.SET_PED_AS_GROUP_LEADER, Game.Player.Character, groupHandle);
            Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, companion, groupHandle);

            // Update reads companion from here on, so Active is turned on only after a companion
            // exists.
            Active = true;
        }

        public override void Update(float dt)
        {
            // Follows the player only when nobody is fighting, neither is in or boarding a vehicle
            // and task 15 is not active; otherwise the branches below pick fight, enter or leave.
            if (!Game.Player.Character.IsInCombat && !Game.Player.Character.IsInMeleeCombat && !companion.IsInCombat && !companion.IsGettingIntoAVehicle 
                && !Game.Player.Character.IsInVehicle() && !companion.IsInVehicle()
                && !Function.Call<bool>(Hash.GET_IS_TASK_ACTIVE, companion, 15))
            {
                // Re-issued every frame at offset (1, -0.2, 0) and speed 2.0.
                Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, companion, Game.Player.Character, 1f, -0.2f, 0f, 2.0f, -1, 0f, 1);
            }
            else if (Game.Player.Character.IsInCombat || Game.Player.Character.IsInMeleeCombat)
            {
                // Combat takes priority over the vehicle branches; the companion fights hated
                // targets within 50.
                companion.Task.FightAgainstHatedTargets(50);
            }
            else if (Game.Player.Character.IsInVehicle() && !companion.IsGettingIntoAVehicle)
            {
                // Re-issued each frame until the companion starts boarding, with a 10000 ms
                // timeout for the passenger seat.
                companion.Task.EnterVehicle(Game.Player.Character.CurrentVehicle, VehicleSeat.Passenger, 10000);
            }
            else if (!Game.Player.Character.IsInVehicle() && companion.IsInVehicle())
            {
                // Makes the companion leave when the player is on foot but the companion is still
                // in a vehicle.
                companion.Task.LeaveVehicle();
            }
        }
    }
}
