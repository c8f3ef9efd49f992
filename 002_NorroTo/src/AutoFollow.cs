/*
 * Lets the player pick the one pedestrian standing nearby and walk after it. While no ped is
 * followed and the player is on foot, a lone ped within 10 units gets a red marker, and a Cover
 * press starts the follow task; a later Cover press clears the player's tasks and forgets the ped.
 * The menu toggle only sets Active.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using MxXUIHook;
using System.Drawing;

public class AutoFollow : CoreScript
{

    float float0;
    float float1;
    float float2;
    float float3;
    float float5;


    /// <summary>
    /// Null while nothing is followed; it is set only by the press that starts the follow and reset
    /// by the cancelling press.
    /// </summary>
    Ped followingPed;


    public AutoFollow()
    {   
        ModMenu.AddMainMenuItem(new QFMenuToggle("Auto Follow", "Choose a pedestrian and click COVER to auto follow.",
            Active, 
            
            (bool b) =>
            {
                Active = b;

                ModMenu.ShowStatusText("Auto Follow", Active, 4f);
            }
    ), 
                "Player Mods", 0);
    }

    public override void Update(float dt)
    {
        Input.DisableControl(GTA.Control.Cover);

        if(followingPed == null && !Game.Player.Character.IsInVehicle()) 
        {
            Ped[] peds = World.GetNearbyPeds(Game.Player.Character, 10f, 1);

            if(peds != null && peds.Length == 1)
            {
                Debug.DrawCube(peds[0].Position + new Vector3(0f, 0f, 1.3f), new Vector3(0.25f, 0.25f, 0.25f), Color.Red);

                if(Input.GetDisabledButtonDown(GTA.Control.Cover))
                {
                    followingPed = peds[0];
                    // Follows 1.5 m behind with a -1 timeout so the task continues until cleared.
                    Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, Game.Player.Character, peds[0], 0, -1.5f, 0f, 2f, -1, 0f, 1);
                    // Returning keeps the same Cover press from reaching the cancel check below,
                    // which would otherwise clear the new task at once.
                    return;
                }            
            }
        }

        if(Input.GetDisabledButtonDown(GTA.Control.Cover))
        {
            Game.Player.Character.Task.ClearAllImmediately();
            followingPed = null;
        }
    }
}
