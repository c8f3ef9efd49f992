/*
 * Implements a button in the "Fun Stuff" submenu that spawns a pack of cats that follow the
 * player. Each press deletes the cats from the last press. It sets up a companion relationship
 * group and a ped group once, loads the cat model by waiting frame by frame, then spawns 12 cats
 * close to the player. Each cat gets random component variations, joins the player's group and is
 * given a follow task. There is no Update, so the follow task is issued only once, at spawn.
 */
using System.Collections.Generic;
using GTA;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace NorroTo.PlayerMods
{
    public class ILoveKitties : CoreScript
    {
        Model model = new Model(PedHash.Cat);
        int relationshipGroup = 0;
        const int groupId = 985439;
        int groupHandle;
        /// <summary>
        /// Used both as the number of cats and as the number of component slots tried per cat.
        /// </summary>
        const int numOfKittiesPerSpawn = 12;
        List<Ped> spawnedKitties;

        public ILoveKitties()
        {
            spawnedKitties = new List<Ped>();

            MainMenu.AddSubMenuItem("Fun Stuff", "Some silly and fun player mods", "Player Mods", 0, new QFMenuButton("I Love Kitties...", "Spawns a load of cats that follow you around.", () =>
            {
                SpawnKitties();
                MainMenu.ShowStatusText("Kitties spawned");
            }));
        }

        void SpawnKitties()
        {
            // Removes the previous batch so repeated presses do not pile up cats.
            for (int i = 0; i < spawnedKitties.Count; i++)
            {
                spawnedKitties[i].Delete();
            }

            spawnedKitties = new List<Ped>();

            if (relationshipGroup == 0)
            {
                relationshipGroup = World.AddRelationshipGroup("QFSpawnedKitties");
                World.SetRelationshipBetweenGroups(Relationship.Companion, Game.Player.Character.RelationshipGroup, relationshipGroup);
            }

            if (!Function.Call<bool>(Hash.DOES_GROUP_EXIST, groupHandle))
            {
                groupHandle = Function.Call<int>(Hash.CREATE_GROUP, groupId);
            }

            // Blocks the script one frame at a time until the model loads. If the model is not in
            // the CD image, the loop is skipped and creation goes ahead.
            while (!model.IsLoaded && model.IsInCdImage)
            {
                model.Request();
                Script.Wait(0);
            }

            for (int i = 0; i < numOfKittiesPerSpawn; i++)
            {
                // Each cat spawns at a random horizontal offset scaled by 2 from the player.
                var cat = World.CreatePed(model, Game.Player.Character.Position + GTA.Math.Vector3.RandomXY() * 2);
                spawnedKitties.Add(cat);

                // Tries slots 0 to 11. Each slot gets up to 100 random drawable/texture pairs, and
                // the first valid one is kept.
                for (int j = 0; j < numOfKittiesPerSpawn; j++)
                {
                    for (int k = 0; k < 100; k++)
                    {
                        var drawable = Random.Range(0, 10);
                        var texture = Random.Range(0, 10);

                        if (!Function.Call<bool>(Hash.IS_PED_COMPONENT_VARIATION_VALID, cat, j, drawable, texture)) continue;
                        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, cat, j, drawable, texture, 0);
                        break;
                    }
                }

                cat.MarkAsNoLongerNeeded();
                cat.RelationshipGroup = relationshipGroup;
                // The player is set as leader on every iteration; all cats join the same group.
                Function.Call(Hash.SET_PED_AS_GROUP_LEADER, Game.Player.Character, groupHandle);
                Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, cat, groupHandle);

                // Every cat gets the same offset (1, -0.2, 0) and speed 2.0.
                Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, cat, Game.Player.Character, 1f, -0.2f, 0f, 2.0f, -1, 0f, 1);
            }
        }
    }
}
