/*
 * Adds a Dance Party toggle that sets the world to midnight and fog, turns on riot mode and keeps
 * the area around the player dancing. Update lets the player start or stop a random dance with the
 * context button. It also recolours nearby vehicles' neon and headlights every 0.469 s and, once a
 * second, puts every nearby pedestrian that is not dancing into a random dance. A dance is
 * recognised by testing the entity against each dictionary and clip pair, and that test decides
 * when the player's tasks are cleared.
 */
using System;
using System.Drawing;
using GTA;
using GTA.Native;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using CalbeTra;

namespace NorroTo.Fun
{
    public class DanceParty : CalbeTra.CoreScript
    {
        private float pedCheckEvery = 1f;
        private float pedCheckTimer = 0f;

        private float vehicleLightsEvery = 0.469f;
        private float vehicleLightTimer = 0f;

        /// <summary>
        /// animDicts and animClips are read as pairs at the same index, so both arrays must keep
        /// the same length and order. Several clips are named base but belong to different
        /// dictionaries.
        /// </summary>
        private string[] animDicts =
        {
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

        private string[] animClips =
        {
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


        public DanceParty()
        {
            MainMenu.AddMainMenuItem(new QFMenuToggle("Dance Party!", "Everyone's invited to the Dance Party!", Active, delegate(bool b)
            {
                Active = b;

                // Random cops and random events are passed the toggle state in each direction.
                Function.Call(Hash.CREATE_RANDOM_COPS, Active);
                Function.Call(Hash.SET_RANDOM_EVENT_FLAG, Active);

                if (Active)
                {
                    // Switching on sets the clock to 00:00 and the weather to fog; switching off
                    // leaves both as they are.
                    World.CurrentDayTime = TimeSpan.FromHours(0);
                    World.Weather = Weather.Foggy;
                    Function.Call(Hash.SET_RIOT_MODE_ENABLED, 6);
                }
                else
                {
                    // The player's tasks are cleared only when one of the party animations is
                    // running, so switching off does not interrupt anything else the player is
                    // doing.
                    Function.Call(Hash.SET_RIOT_MODE_ENABLED, false);

                    bool wasInAnim = false;
                    for (int i = 0; i < animDicts.Length; i++)
                    {
                        if (Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, Game.Player.Character.Handle, animDicts[i], animClips[i], true))
                        {
                            wasInAnim = true;
                            break;
                        }
                    }

                    if (wasInAnim)
                    {
                        Game.Player.Character.Task.ClearAll();
                    }
                }

                MainMenu.ShowStatusText("Dance Party", Active);

            }), "World Mods", 3);
        }

        public override void Update(float dt)
        {
            // The context button toggles the player's own dance. A running party animation is
            // stopped; otherwise a random pair plays looped, with a speed of 0.5 plus
            // Random.Range(0f, 3f).
            if (Input.GetButtonDown(CalbeTra.Control.ContextAction))
            {
                bool wasInAnim = false;
                for (int i = 0; i < animDicts.Length; i++)
                {
                    if (Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, Game.Player.Character.Handle, animDicts[i], animClips[i], true))
                    {
                        wasInAnim = true;
                        break;
                    }
                }

                if (wasInAnim)
                {
                    Game.Player.Character.Task.ClearAll();
                }
                else
                {
                    int index = CalbeTra.Random.Range(0, animDicts.Length);
                    Game.Player.Character.Task.PlayAnimation(animDicts[index], animClips[index], 0.5f + CalbeTra.Random.Range(0f, 3f), -1, true, 1f);
                }
            }

            vehicleLightTimer += dt;
            if (vehicleLightTimer > vehicleLightsEvery)
            {
                // Keeping the remainder holds the beat steady instead of restarting from zero. For
                // example, a timer at 0.5 becomes 0.031, so the next change comes 0.438 s later.
                vehicleLightTimer = vehicleLightTimer % vehicleLightsEvery;
                Vehicle[] vehicleArray = World.GetNearbyVehicles(Game.Player.Character, 50f);
                foreach (Vehicle v in vehicleArray)
                {
                    // Each vehicle within 50 m gets a random neon colour and a coin flip for its
                    // headlights, and all four neon strips are switched on.
                    v.NeonLightsColor = Color.FromArgb(CalbeTra.Random.Range(0, 255), CalbeTra.Random.Range(0, 255), CalbeTra.Random.Range(0, 255));
                    v.LightsOn = CalbeTra.Random.Range(0, 2) < 1;
                    v.SetNeonLightsOn(VehicleNeonLight.Back, true);
                    v.SetNeonLightsOn(VehicleNeonLight.Front, true);
                    v.SetNeonLightsOn(VehicleNeonLight.Left, true);
                    v.SetNeonLightsOn(VehicleNeonLight.Right, true);
                }
            }

            pedCheckTimer += dt;

            if (pedCheckTimer < pedCheckEvery)
            {
                return;
            }

            // This uses the same remainder step as the lights: a timer at 1.02 carries 0.02 into
            // the next second.
            pedCheckTimer = pedCheckTimer % pedCheckEvery;

            Ped[] pedArray = World.GetNearbyPeds(Game.Player.Character, 50f);
            foreach (Ped p in pedArray)
            {
                // The dance is drawn before the check but is used only when the pedestrian is not
                // already playing a party animation, so current dancers keep their dance.
                int index = CalbeTra.Random.Range(0, animDicts.Length);
                bool wasInAnim = false;
                for (int i = 0; i < animDicts.Length; i++)
                {
                    if (Function.Call<bool>(Hash.IS_ENTITY_PLAYING_ANIM, p.Handle, animDicts[i], animClips[i], true))
                    {
                        wasInAnim = true;
                        break;
                    }
                }
                if (!wasInAnim)
                {
                    if (p.IsInVehicle())
                    {
                        // A pedestrian in a vehicle is only told to leave it and starts dancing on
                        // a later check, once on foot. Ragdolled pedestrians are skipped until
                        // they recover.
                        p.Task.LeaveVehicle();
                    }
                    else if (!p.IsRagdoll)
                    {
                        // Current tasks are cleared at once, and AlwaysKeepTask is set before the
                        // looped animation starts.
                        p.Task.ClearAllImmediately();
                        p.AlwaysKeepTask = true;
                        p.Task.PlayAnimation(animDicts[index], animClips[index], 0.5f + CalbeTra.Random.Range(0f, 3f), -1, true, 1f);
                    }
                }
            }
        }
    }
}
