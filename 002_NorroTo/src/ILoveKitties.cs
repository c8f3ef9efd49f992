/*
 * Spawns a pack of cats that follow the player, replacing the previous pack on each press of the
 * menu button. SpawnKitties deletes the cats held in spawnedKitties. It creates the relationship
 * group once, and the player-led ped group whenever its handle names no group. It then waits for
 * the cat model and creates 12 cats within 2 m of the player. Each cat gets random component
 * variations, joins both groups and is tasked to follow.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;
using GTA.Math;

public class ILoveKitties : CoreScript
{
    Model model = PedHash.Cat;
    int group2;
    /// <summary>
    /// groupId goes to CREATE_GROUP, whose returned handle is kept in groupHash.
    /// </summary>
    int groupHash, groupId = 985439;
    const int numOfKittiesPerSpawn = 12;

    public ILoveKitties()
    {
        spawnedKitties = new List<Ped>();
        ModMenu.AddSubMenuItem("Fun Stuff", "Some silly and fun player mods", "Player Mods", 0, new QFMenuButton("I Love Kitties...", "Spawns a load of cats that follow you around.", () =>
        {
            SpawnKitties();
            ModMenu.ShowStatusText("Kitties spawned");
        }));
    }

    List<Ped> spawnedKitties;

    void SpawnKitties()
    {
        // Cats from the last press are deleted before a new list is started.
        for (int i = 0; i < spawnedKitties.Count; i++)
        {
            spawnedKitties[i].Delete();
        }

        spawnedKitties = new List<Ped>();

        //Spawn a load of kitties and have them follow you around."//
        if (group2 == 0)
        {//Our custom group for the mobster's relationship to the player.
            group2 = World.AddRelationshipGroup("QFSpawnedKitties");
            World.SetRelationshipBetweenGroups(Relationship.Companion, Game.Player.Character.RelationshipGroup, group2);
        }

        if (!Function.Call<bool>(Hash.DOES_GROUP_EXIST, groupHash))
        {
            groupHash = Function.Call<int>(Hash.CREATE_GROUP, groupId);
        }

        // Requests the model and yields one frame at a time until it loads; a model not in the CD
        // image skips the wait.
        while (!model.IsLoaded && model.IsInCdImage) { model.Request(); Script.Wait(0); }

        for (int i = 0; i < numOfKittiesPerSpawn; i++)
        {
            //Spawn Kitty//

            Ped kitty = World.CreatePed(model, Game.Player.Character.Position + Vector3.RandomXY() * 2f);
            spawnedKitties.Add(kitty);

            // Component slots 0 to 11, using the same count as cats per spawn. Each slot gets up
            // to 100 random drawable and texture picks and keeps the first valid one, or stays
            // unchanged.
            for(int i2 = 0; i2 < numOfKittiesPerSpawn; i2++)
            {
                for (int u = 0; u < 100; u++) //Prop
                {
                    int randomizeProps = Random.Range(0, 10);
                    int randomizeTextures = Random.Range(0, 10);

                    if (Function.Call<bool>(Hash.IS_PED_COMPONENT_VARIATION_VALID, kitty.Handle, i2, randomizeProps, randomizeTextures))
                    {
                        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, kitty.Handle, i2, randomizeProps, randomizeTextures, false);
                        break;
                    }
                }
            }
            kitty.MarkAsNoLongerNeeded();
            kitty.RelationshipGroup = group2; //Set our custom group for the mobster's relationship to the player.

            //Make the player lead the group and add the kitty to it.
            Function.Call(Hash.SET_PED_AS_GROUP_LEADER, Game.Player.Character, groupHash);
            Function.Call(Hash.SET_PED_AS_GROUP_MEMBER, kitty, groupHash);

            Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, kitty, Game.Player.Character, 1f, -0.2f, 0.0f, 2.0f, -1, 0.0f, 1);
        }
    }
}
