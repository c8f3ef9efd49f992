/*
 * Adds two player toggles under Fun Stuff and runs both from one Update while either is on. Clumsy
 * Mode makes the player ragdoll on collisions and player impacts, setting those flags again only
 * after half a second upright. Drunk mode keeps the player drunk and lets the melee button knock
 * the player over. It keeps the ragdoll going until the player runs or holds Sprint, and lets the
 * movement stick steer the fallen body relative to the camera.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace NorroTo.PlayerMods
{
    public class ClumsyMode : CoreScript
    {
        bool clumsyModeOn = false;
        bool drunkModeOn = false;

        /// <summary>
        /// Counts time spent upright since the last fall; it is set to zero while the player is
        /// ragdolled or getting up.
        /// </summary>
        float timer = 0f;

        /// <summary>
        /// Alternates between 2 and 3 on each melee press; starting at 3 makes the first press use
        /// 2.
        /// </summary>
        int ragdollType = 3;

        float forceMagnitude = 7f;

        public ClumsyMode()
        {
            Debug.Log("Running start method on clumsymode");
            MainMenu.AddSubMenuItem("Fun Stuff", "Some silly and fun player mods", "Player Mods", 0, new QFMenuToggle("Clumsy Mode", "Makes Player randomly trip over, watch those kerbs :)", clumsyModeOn, delegate(bool b) {
                clumsyModeOn = b;
                // Switching off stops the tripping the flag set while the mode was on.
                if (!clumsyModeOn) Function.Call(Hash.SET_PED_RAGDOLL_ON_COLLISION, Game.Player.Character, false);
                Active = clumsyModeOn || drunkModeOn;
                MainMenu.ShowStatusText("Clumsy Mode", clumsyModeOn);
            }));

            MainMenu.AddSubMenuItem("Fun Stuff", "Some silly and fun player mods", "Player Mods", 0, new QFMenuToggle("YOU DRUNK...", "Press MELEE to get drunk. Hold Sprint to Reset.", drunkModeOn, delegate(bool b) {
                drunkModeOn = b;
                Active = clumsyModeOn || drunkModeOn;
                MainMenu.ShowStatusText("YOU DRUNK...", drunkModeOn);
            }));
        }

        public override void Update(float dt)
        {
            if (clumsyModeOn)
            {
                if ((!Game.Player.Character.IsRagdoll) && (!Game.Player.Character.IsGettingUp))
                {
                    // Once the player has stayed upright for more than 0.5 s, both ragdoll flags
                    // are set on every frame; the timer keeps its value until the next fall.
                    if (timer > 0.5f)
                    {
                        Function.Call(Hash.SET_PED_RAGDOLL_ON_COLLISION, Game.Player.Character, clumsyModeOn);
                        Function.Call(Hash.SET_PED_CAN_RAGDOLL_FROM_PLAYER_IMPACT, Game.Player.Character, clumsyModeOn);
                    }
                    else
                    {
                        timer += dt;
                    }
                }
                else
                {
                    timer = 0.0f;
                }
            }

            if (drunkModeOn)
            {
                Function.Call(Hash.SET_PED_IS_DRUNK, Game.Player.Character, true);
                if (Input.GetButtonDown(CalbeTra.Control.MeleeLight))
                {
                    ragdollType = ragdollType == 2 ? 3 : 2;
                    Function.Call(Hash.SET_PED_TO_RAGDOLL, Game.Player.Character, 50, 50, ragdollType, true, true, true);
                }
                // While the player is not running, not doing a drive-by and not holding Sprint,
                // the ragdoll timer restarts every frame, so a fall lasts until one of those
                // changes.
                if( ! Function.Call<bool>(Hash.IS_PED_RUNNING, Game.Player.Character) &&  
                    ! Function.Call<bool>(Hash.IS_PED_DOING_DRIVEBY, Game.Player.Character, true) &&
                    ! Input.GetButton(CalbeTra.Control.Sprint))
                {
                    Function.Call(Hash.RESET_PED_RAGDOLL_TIMER, Game.Player.Character);
                    Function.Call(Hash.SET_PED_MOVE_RATE_IN_WATER_OVERRIDE, Game.Player, true);
                }

                if (Game.Player.Character.IsRagdoll)
                {
                    // The forward stick pushes along the camera direction, and the sideways stick
                    // pushes along that direction turned 90 degrees about the vertical axis. Both
                    // axis values are negated.
                    Vector3 forceDirection = GameplayCamera.Direction * -Input.GetAxis(CalbeTra.Control.MoveUpDown);
                    Vector3 right = Quaternion.Euler(0f, 0f, 90f) * GameplayCamera.Direction;
                    forceDirection += right * (-Input.GetAxis(CalbeTra.Control.MoveLeftright));
                    Vector3 entityVelocity = Function.Call<Vector3>(Hash.GET_ENTITY_VELOCITY, Game.Player.Character);
                    float magnitude = entityVelocity.Length();
                    // The push shrinks as the body speeds up. At 3.5 m/s the factor is 7 / 3.5 = 2
                    // per second, and below 1 m/s it stays at the full 7; both are scaled by dt.
                    forceDirection *= dt * (forceMagnitude / Math.Max(1.0f, magnitude));
                    // The force is applied only while the ragdolled body reports itself upright.
                    if (Game.Player.Character.IsUpright)
                    {
                        Game.Player.Character.ApplyForce(forceDirection);
                    }
                }
            }
        }
    }
}
