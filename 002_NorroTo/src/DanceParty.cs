/*
 * Turns the world into a dance party while Active. Enabling the toggle sets midnight and fog, and
 * disabling it stops the player's dance if one is playing. Each Update lets Context start or stop
 * a random dance for the player. About every 0.469 seconds it recolours the neon and switches the
 * headlights of vehicles within 50 units. Once per second, peds within 50 units that are not
 * already dancing start a random dance, or leave their vehicle first.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Drawing;
using MxXUIHook;


public class DanceParty : CoreScript 
{
    /// <summary>
    /// Parallel to animClips: entry i of each array forms one animation, so both must keep the same
    /// length and order. Every dance check walks all the pairs.
    /// </summary>
    string[] animDicts = new string[] {
		"oddjobs@assassinate@multi@yachttarget@lapdance",
		"special_ped@mountain_dancer@base",
		"special_ped@mountain_dancer@monologue_2@monologue_2a",
		"special_ped@mountain_dancer@monologue_3@monologue_3a",
        "special_ped@mountain_dancer@monologue_4@monologue_4a",
		"switch@trevor@mocks_lapdance",
		"amb@code_human_in_car_mp_actions@dance@bodhi@rds@base",
		"amb@world_human_cheering@male_b",
		"amb@world_human_cheering@female_c",
        "amb@world_human_partying@female@partying_beer@base"
	};

    string[] animClips = new string[] {
        "yacht_ld_f",
        "base",
        "mnt_dnc_angel",
        "mnt_dnc_buttwag",
        "mnt_dnc_verse",
        "001443_01_trvs_28_idle_stripper",
        "idle_c",
        "base",
        "base",
        "base"
    };
    
    float pedCheckEvery = 1f;
    float vehicleLightsEvery = 0.469f;
    float pedCheckTimer;
    float vehicleLightTimer;

    public DanceParty()
    {           
        ModMenu.AddMainMenuItem(new QFMenuToggle("Dance Party!", "Everyone's invited to the Dance Party!", Active, (bool b) 
            =>
            {
                Active = b;

                Function.Call(Hash.SET_RANDOM_EVENT_FLAG, Active);
                Function.Call(Hash.SUPPRESS_RANDOM_EVENT_THIS_FRAME, Active);

                if(Active)
                {
                    World.CurrentDayTime = TimeSpan.FromHours(0);
                    World.Weather = Weather.Foggy;
                    Function.Call(Hash.SET_WAVELOAD_DENSITY_SCALER_THIS_FRAME, 6);
                }
                else
                {
                    // The player's tasks are cleared only when one of the dance pairs is playing,
                    // so other tasks are left alone.
                    bool b2 = false;

                    for(int i=0; i<animDicts.Length; i++)
                    {
                        if(Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, Game.Player.Character.Handle, animDicts[i], animClips[i], true))
                            { b2 = true; break; }
                    }
                    if(b2) { Game.Player.Character.Task.ClearAll(); }
                }

                ModMenu.ShowStatusText("Dance Party", Active, 4f);                
            }), "World Mods", 3);
    }

    public override void Update(float dt)
    {            
        if(Input.GetButtonDown(GTA.Control.Context)) // dad dance
        {
            bool stop = false;
            
            for(int i=0; i<animDicts.Length; i++)
            {
                if(Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, Game.Player.Character.Handle, animDicts[i], animClips[i], true))
                    { stop = true; break; }
            }
            if(stop) { Game.Player.Character.Task.ClearAll(); }
            else
            {
                // One random index picks both the dictionary and the clip, and the third argument
                // is randomised to between 0.5 and 3.5 for each start.
                int index = Random.Range(0, animDicts.Length);

                Game.Player.Character.Task.PlayAnimation(
                    animDicts[index],
                    animClips[index],
                    0.5f + Random.Range(0f, 3f), -1, true, 1f);
            }
        }

        // CHANGE NEARBY CAR LIGHTS
        vehicleLightTimer += dt;
        if(vehicleLightTimer > vehicleLightsEvery)
        {
            // Modulo keeps the overshoot instead of zeroing the timer, so the period does not
            // drift: a timer of 0.48 leaves 0.011 toward the next change.
            vehicleLightTimer %= vehicleLightsEvery;

            foreach(Vehicle v in World.GetNearbyVehicles(Game.Player.Character, 50f))
            {
                v.NeonLightsColor = Color.FromArgb(
                    Random.Range(0, 255),
                    Random.Range(0, 255),
                    Random.Range(0, 255));
                v.LightsOn = Random.Range(0, 2) < 1;
                v.SetNeonLightsOn(VehicleNeonLight.Back, true);
                v.SetNeonLightsOn(VehicleNeonLight.Front, true);
                v.SetNeonLightsOn(VehicleNeonLight.Left, true);
                v.SetNeonLightsOn(VehicleNeonLight.Right, true);
            }
        }

        // FORCE CROWD TO DANCE
        pedCheckTimer += dt;
        if(pedCheckTimer < pedCheckEvery) return;        
        // The crowd pass carries over its remainder the same way, so a timer of 1.02 becomes 0.02.
        pedCheckTimer %= pedCheckEvery;
        
        foreach(Ped p in World.GetNearbyPeds(Game.Player.Character, 50f))
        {
            // The index is drawn before the check and used only when the ped is not already
            // playing one of the pairs.
            int index = Random.Range(0, animDicts.Length);
            bool skip = false;

            for(int i=0; i<animDicts.Length; i++)
            {
                if(Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, p.Handle, animDicts[i], animClips[i], true))
                    { skip = true; break; }
            }
            if(!skip)
            {
                // Peds in vehicles only get out on this pass and can be made to dance on a later
                // one.
                if(p.IsInVehicle()) { p.Task.LeaveVehicle();}
                else 
                {
                    if(!p.IsRagdoll)
                    {
                        // Current tasks are cleared first so the animation becomes the ped's task,
                        // and AlwaysKeepTask is set before it starts.
                        p.Task.ClearAllImmediately();
                        p.AlwaysKeepTask = true;
                        p.Task.PlayAnimation(
                            animDicts[index],
                            animClips[index],
                            0.5f + Random.Range(0f, 3f), -1, true, 1f);
                    }
                }
            }
        }
    }
}
