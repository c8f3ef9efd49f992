/*
 * Implements an auto-follow mode for the player. While active and on foot with no target, it marks
 * the pedestrian nearest a point 10 units along the camera's view and lets a Cover press start the
 * player following them. A later Cover press clears the player's tasks and forgets the target.
 */
using System;
using GTA;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

using Control = CalbeTra.Control;

namespace NorroTo.PlayerMods
{
    public class AutoFollow : CoreScript
    {
        /// <summary>
        /// The pedestrian being followed. Null means the script is looking for a target.
        /// </summary>
        Ped followingPed;

        public AutoFollow()
        {
            MainMenu.AddMainMenuItem(new QFMenuToggle("Auto Follow", "Choose a pedestrian and click COVER to auto follow.", Active,
                (b) =>
                {
                    Active = b;

                    MainMenu.ShowStatusText("Auto Follow", Active);
                }), "Player Mods");
        }

        public override void Update(float dt)
        {
            // Cover is disabled so pressing it does not put the player into cover. It is still
            // read through GetDisabledButtonDown.
            Input.DisableControl(Control.Cover);

            if (followingPed == null && !Game.Player.Character.IsInVehicle())
            {
                // Searches within radius 10 around a point 10 units along the camera direction, so
                // the pick follows where the player looks.
                Ped closestPed = World.GetClosestPed(Game.Player.Character.Position + GameplayCamera.Direction * 10, 10);

                if (closestPed != null && closestPed != Game.Player.Character)
                {
                    Debug.DrawCube(closestPed.Position + new GTA.Math.Vector3(0, 0, 1.3f), new GTA.Math.Vector3(0.25f, 0.25f, 0.25f), System.Drawing.Color.Red);

                    if (Input.GetDisabledButtonDown(Control.Cover))
                    {
                        followingPed = closestPed;
                        // Follows at offset (0, -1.5, 0) from the chosen ped at speed 2.0, with -1
                        // for the timeout.
                        Function.Call(Hash.TASK_FOLLOW_TO_OFFSET_OF_ENTITY, Game.Player.Character, closestPed, 0, -1.5f, 0f, 2.0f, -1, 0f, 1);
                        // Returning here stops the same Cover press from reaching the cancel check
                        // below and ending the follow straight away.
                        return;
                    }
                }
            }

            // Reached while following, in a vehicle, or when no press chose a target. A Cover
            // press in any of these cases clears the player's tasks.
            if (Input.GetDisabledButtonDown(Control.Cover))
            {
                Game.Player.Character.Task.ClearAllImmediately();
                followingPed = null;
            }
        }
    }
}
