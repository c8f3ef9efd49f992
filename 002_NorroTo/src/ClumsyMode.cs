/*
 * Adds two player toggles to the Fun Stuff submenu, with Active true while either one is on.
 * Clumsy mode switches on collision and player-impact ragdolling for the player once they have
 * stood for half a second. Drunk mode lets Melee knock the player over and hands control back when
 * they stand idle. It also lets the move keys nudge the ragdolled body on frames where it has
 * collided with something.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;

public class ClumsyMode : CoreScript
{
    bool clumsyModeOn;
    bool drunkModeOn;

    /// <summary>
    /// Seconds the player has been upright. It resets to zero whenever they are ragdolled or
    /// getting up and stops growing once past 0.5, after which the flags are set every frame.
    /// </summary>
    float timer;

    /// <summary>
    /// Flips between 2 and 3 on each Melee press; starting at 3 means the first press uses 2.
    /// </summary>
    int ragdollType = 3;
    float forceMagnitude = 7;

    public ClumsyMode()
    {   
        ModMenu.AddSubMenuItem("Fun Stuff", "Some silly and fun player mods", "Player Mods", 0,
            new QFMenuToggle("Clumsy Mode", "Makes Player randomly trip over, watch those kerbs :)", clumsyModeOn, EnableClumsyMode));

        ModMenu.AddSubMenuItem("Fun Stuff", "Some silly and fun player mods", "Player Mods", 0,
            new QFMenuToggle("YOU DRUNK...", "Press MELEE to get drunk. Hold Sprint to Reset.", drunkModeOn, EnableDrunkMode));            
    }

    public override void Update(float dt)
    {
        if(clumsyModeOn)
        {
            if(!Game.Player.Character.IsRagdoll && !Game.Player.Character.IsGettingUp)
            {
                if(timer > 0.5f)
                {
                    Function.Call(Hash.SET_PED_RAGDOLL_ON_COLLISION, Game.Player.Character, clumsyModeOn);
                    Function.Call(Hash.SET_PED_CAN_RAGDOLL_FROM_PLAYER_IMPACT, Game.Player.Character, clumsyModeOn);
                }
                else { timer+= dt; }
            }
            else { timer = 0f; } 
        }   
        
        if(drunkModeOn)
        {
            Function.Call(Hash.SET_PED_TO_RAGDOLL_ON_COVER, Game.Player.Character, true);
           
            if(Input.GetButtonDown(GTA.Control.MeleeAttackLight)){
                ragdollType = ragdollType == 2 ? 3 : 2;
                Function.Call(Hash.SET_PED_TO_RAGDOLL, Game.Player.Character, 50, 50, ragdollType, true, true, true);
            }

            // Control is handed back only while the player is not running, not free aiming and not
            // holding Sprint.
            if(!Function.Call<bool>(Hash.IS_PED_RUNNING, Game.Player.Character))
            {
                if(!Function.Call<bool>(Hash.IS_PLAYER_FREE_AIMING, Game.Player, true) && !Input.GetButton(GTA.Control.Sprint))
                {
                    Function.Call(Hash.ALLOW_PLAYER_SWITCH_OUTRO, Game.Player.Character);
                    Function.Call(Hash.SET_PLAYER_CONTROL, Game.Player, true);
                } 
            }

            if(Game.Player.Character.IsRagdoll)
            {
                // Move keys build a flat direction in which opposite keys cancel out.
                Vector3 accumulate = new Vector3();
                if (Input.GetButton(GTA.Control.MoveUpOnly)) accumulate.Y += 1.0f;
                if (Input.GetButton(GTA.Control.MoveDownOnly)) accumulate.Y += -1.0f;
                if (Input.GetButton(GTA.Control.MoveRightOnly)) accumulate.X += 1.0f;
                if (Input.GetButton(GTA.Control.MoveLeftOnly)) accumulate.X += -1.0f;
                accumulate.Normalize();

                Vector3 force = Function.Call<Vector3>(Hash.GET_ENTITY_VELOCITY, Game.Player.Character);
                float magnitude = force.Length();

                // The push shrinks as speed rises, and Math.Max caps it for speeds under 1 while
                // avoiding division by zero. With dt 0.016 and a speed of 3.5, the scale is 0.016
                // * 7 / 3.5 = 0.032; at a speed of 0.5 it is 0.016 * 7 / 1 = 0.112.
                accumulate *= dt * (forceMagnitude / Math.Max(1, magnitude));

                // The force is applied only on frames where the native reports a collision, so
                // nothing is added on other frames.
                if(Function.Call<bool>(Hash.HAS_ENTITY_COLLIDED_WITH_ANYTHING, Game.Player.Character, 120f))
                {
                    Function.Call(Hash.APPLY_FORCE_TO_ENTITY, Game.Player.Character, 1, accumulate.X, accumulate.Y, accumulate.Z, 0, 0, 0, false, true, true, true, true, true);                    
                }
            }
        }
    }

    void EnableClumsyMode(bool b)
    {
        clumsyModeOn = b;

        // Switching off stops the tripping the flag set while the mode was on.
        if (!clumsyModeOn) Function.Call(Hash.SET_PED_RAGDOLL_ON_COLLISION, Game.Player.Character, false);

        Active = clumsyModeOn || drunkModeOn;

        ModMenu.ShowStatusText("Clumsy Mode", clumsyModeOn, 4f);
    }

    void EnableDrunkMode(bool b)
    {
        drunkModeOn = b;

        Active = clumsyModeOn || drunkModeOn;

        ModMenu.ShowStatusText("YOU DRUNK...", drunkModeOn, 4f);
    }
}
