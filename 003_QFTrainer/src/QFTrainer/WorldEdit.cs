/*
 * Builds a "World" submenu whose callbacks change the game's weather, time of day, date, wind,
 * gravity and slow-motion settings. The constructor wires each menu item to a lambda or method
 * that either calls the game directly or stores a flag in a field. Update then runs every frame
 * and enforces the stored flags. It rewrites the clock for system sync or frozen time, sets the
 * core time scale for aiming and ragdoll slow motion, and keeps the sliders showing the live game
 * values.
 */
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using System;
using GTA;
using GTA.Native;

namespace QFTrainer
{
    public class WorldEdit : CoreScript
    {
        /// <summary>
        /// Starts at 0.3, which matches the speed slider's default of 30 scaled by 0.01.
        /// </summary>
        private float timeScale = 0.3f;
        QFMenuTimeOfDaySlider timeOfDaySlider;
        QFDateSlider dateSlider;

        Menu weatherMenu;
        float windStrength;
        bool lowGravity;

        bool timeSyncToSystem;
        bool freezeTime;

        QFMenuToggle freezeTimeToggle;
        QFMenuToggle timeSyncToggle;

        /// <summary>
        /// Update writes this time back every frame while freezing is on. It is set when freezing
        /// starts and whenever the time slider moves.
        /// </summary>
        private TimeSpan frozenTime;

        bool sloMoRagdoll;
        bool sloMoAiming;

        public WorldEdit()
        {
            Active = true;

            Weather[] weatherTypes = (Weather[])Enum.GetValues(typeof(Weather));
            var weatherTypeButtons = new IMenuItem[weatherTypes.Length];

            for (int i = 0; i < weatherTypes.Length; i++)
            {
                // The loop variable i is shared by every iteration, so without this per-iteration
                // copy each lambda would read the final i (equal to Length) and index past the
                // array.
                int idx = i;
                weatherTypeButtons[i] = new QFMenuButton(weatherTypes[i].ToString(), "", () =>
                {
                    World.Weather = weatherTypes[idx];
                    MainMenu.ShowStatusText("Weather changed to", weatherTypes[idx].ToString());
                });
            }

            weatherMenu = new Menu("Weather", weatherTypeButtons);

            // Sync and freeze exclude each other: turning either one on or off clears the other's
            // flag and its displayed toggle. The lambda only runs after the constructor has
            // assigned freezeTimeToggle.
            timeSyncToggle = new QFMenuToggle("Sync To System", "Match the game time to your system clock", timeSyncToSystem, (b) =>
             {
                 timeSyncToSystem = b;

                 if (freezeTime)
                 {
                     freezeTime = false;
                     freezeTimeToggle.Value = false;
                 }

                 MainMenu.ShowStatusText("Sync to System Time", timeSyncToSystem);
             });
            freezeTimeToggle = new QFMenuToggle("Freeze Time", "Stop the time from moving automatically", freezeTime, (b) =>
            {
                freezeTime = b;
                // Captures the current game time so that freezing holds the present moment.
                if (freezeTime) { frozenTime = World.CurrentDayTime;}
                if (timeSyncToSystem)
                {
                    timeSyncToSystem = false;
                    timeSyncToggle.Value = false;
                }
            }); 

            //Time of Day
            timeOfDaySlider = new QFMenuTimeOfDaySlider("Time of Day", "Change the current time of day", ChangeTOD, 0, 1440, 10, (float)World.CurrentDayTime.TotalMinutes);
            dateSlider = new QFDateSlider("Date", "Change The date (Adjusts moon phase etc.", (dt) =>
              {
                  Function.Call(Hash.SET_CLOCK_DATE, dt.Day, dt.Month, dt.Year);
              }, World.CurrentDate);

            //Slow Motion
            var sloSpeedSlider = new QFMenuSlider("Slow Motion Speed", "Change the time scale for slow motion effects", (f) => { timeScale = f * 0.01f; }, 1.0f, 100.0f, 1.0f, 30.0f, 0);
            sloSpeedSlider.postfix = "%";

            //Main Menu
            MainMenu.AddSubMenu("World", "Edit World settings such as Weather / Time", "Trainer", 4, 
                new QFMenuGroupTitle("Time of Day"),
                timeOfDaySlider,
                dateSlider,

                timeSyncToggle,
                freezeTimeToggle,

                new QFMenuGroupTitle("Environment"),
                new QFMenuButton("Weather", "Change the current weather", () =>
                {
                    // Opens the weather list built above as a further menu level.
                    MainMenu.AddMenu(weatherMenu);
                }),
                new QFMenuSlider("Wind", "Change the strength of the wind, (The direction is where your facing)", WindChanged, 0.0f, 12.0f, 0.1f, windStrength, 0),
                new QFMenuToggle("Moon Gravity", "Enable low gravity mode", lowGravity, (b) =>
                {
                    lowGravity = b;
                    Function.Call(Hash.SET_GRAVITY_LEVEL, lowGravity);
                    MainMenu.ShowStatusText("Moon Gravity", lowGravity);
                }),

                new QFMenuGroupTitle("Slow Motion"),
                sloSpeedSlider,

                new QFMenuToggle("Enabled When Aiming", "Hold JUMP to temporarily goto real time during aiming", sloMoAiming, (b) =>
                {
                    sloMoAiming = b;
                    // Update no longer sets the time scale once both are off, so it goes back here.
                    if (!sloMoAiming && !sloMoRagdoll) Core.TimeScale = 1.0f;
                }),
                new QFMenuToggle("Enabled When Ragdoll", "Hold JUMP to temporarily goto real time during ragdoll", sloMoRagdoll, (b) =>
                {
                    sloMoRagdoll = b;
                    if (!sloMoAiming && !sloMoRagdoll) Core.TimeScale = 1.0f;
                }) 

                );
        }

        void WindChanged(float newWind)
        {
            windStrength = newWind;
            // A strength of 0 switches wind off. Any positive value switches it on with that
            // speed, blowing toward the player's heading at the moment the slider changes.
            if (windStrength > 0.0f)
            {
                Function.Call(Hash.SET_WIND, 1.0f);
                Function.Call(Hash.SET_WIND_SPEED, windStrength);
                Function.Call(Hash.SET_WIND_DIRECTION, Game.Player.Character.Heading);
            }
            else
            {
                Function.Call(Hash.SET_WIND, 0.0f);
                Function.Call(Hash.SET_WIND_SPEED, 0.0f);
            }
        }

        public override void Update(float dt)
        {
            // System sync is checked first, so it wins if both flags were ever set. The clock is
            // overwritten every frame, so the game's own time never advances.
            if (timeSyncToSystem)
            {
                World.CurrentDayTime = DateTime.Now.TimeOfDay;
            }
            else if(freezeTime)
            {
                World.CurrentDayTime = frozenTime;
            }



            if (sloMoRagdoll || sloMoAiming)
            {
                // Defaults to normal speed, so time returns to 1.0 as soon as the player is
                // neither aiming nor ragdolled. For example, with a scale of 0.3, aiming gives
                // 0.3, and aiming while holding Jump gives 1.0.
                float dTimeScale = 1.0f;

                //Slow down while aiming / ragdoll
                if(sloMoAiming && Game.Player.IsAiming)
                {
                    dTimeScale = timeScale;
                    if(Input.GetButton(Control.Jump))
                    {
                        dTimeScale = 1.0f;
                    }
                }
                if (sloMoRagdoll && Game.Player.Character.IsRagdoll)
                {
                    dTimeScale = timeScale;
                    if (Input.GetButton(Control.Jump))
                    {
                        dTimeScale = 1.0f;
                    }
                }
                //once no longer ragdoll / aiming goes back to normal
                Core.TimeScale = dTimeScale;
            }




            //Time Of Day
            timeOfDaySlider.Value = (float)World.CurrentDayTime.TotalMinutes;

            //Date
            if(timeSyncToSystem)
            {
                // Only while syncing, the date slider displays the computer's current date.
                dateSlider.Value = DateTime.Now;
            }
        }

        void ChangeTOD(float tod)
        {
            // Updating frozenTime here stops Update from snapping a frozen clock back to the old
            // time; for example, 810 sets 13:30.
            frozenTime = TimeSpan.FromMinutes(tod);
            World.CurrentDayTime = TimeSpan.FromMinutes(tod);
        }
    }
}
