using System;
using GTA;
using GTA.Math;
using GTA.Native;

/// <summary>
/// Class to modify in-game time, weather, slow-motion, gravity etc.
/// </summary>
public class WorldEdit : CoreScript
{
    /// <summary>
    /// Time of day progress bar
    /// </summary>
    private readonly QFMenuTimeOfDaySlider todprogressBar;

    /// <summary>
    /// Weather menu, where user can select weather
    /// </summary>
    private readonly Menu weatherMenu;

    /// <summary>
    /// Wind strength
    /// </summary>
    private float windStrength = 0.0f;

    /// <summary>
    /// Is low gravity mode enabled?
    /// </summary>
    private bool lowGravity = false;

    /// <summary>
    /// Is time automatically synced to system time
    /// </summary>
    private bool timeSyncToSystem = false;

    /// <summary>
    /// Is time frozen? (freezes at current time of day)
    /// </summary>
    private bool freezeTime = false;

    /// <summary>
    /// Storage for the Freeze toggle.
    /// </summary>
    private QFMenuToggle freezeTimeToggle;

    /// <summary>
    /// Storage for the Auto-Sync to system time toggle
    /// </summary>
    private QFMenuToggle timeSyncToggle;

    /// <summary>
    /// Storage for the frozen game time
    /// </summary>
    private TimeSpan frozenTime;

    /// <summary>
    /// Time scale for slow motion
    /// </summary>
    private float timeScale = 0.3f;

    /// <summary>
    /// Should slow motion be enabled when player is in ragdoll state
    /// </summary>
    private bool sloMoRagdoll = false;

    /// <summary>
    /// Should slow motion be enabled when player is aiming
    /// </summary>
    private bool sloMoAiming = false;

    /// <summary>
    /// The date control slider
    /// </summary>
    QFDateSlider dateBar;

    public WorldEdit()
    {
        this.Active = true;

        //Create weather menu
        Weather[] weatherTypes = (Weather[])Enum.GetValues(typeof(Weather));
        var weatherbuttons = new IMenuItem[weatherTypes.Length];
        for (int i = 0; i < weatherTypes.Length; i++)
        {
            // A for-loop variable is shared by all iterations. Without this copy every button
            // would read weatherTypes[weatherTypes.Length] and go out of range.
            int i1 = i;
            weatherbuttons[i] = new QFMenuButton(weatherTypes[i].ToString(), "", () =>
            {
                World.Weather = weatherTypes[i1];
                ModMenu.ShowStatusText("Weather changed to", weatherTypes[i1].ToString());
            });
        }
        weatherMenu = new Menu("Weather", weatherbuttons);

        timeSyncToggle = new QFMenuToggle("Sync To System", "Match the game time to your system clock", timeSyncToSystem, ( b) => {
            this.timeSyncToSystem = b;
            // Sync and freeze exclude each other. Turning sync on or off clears freeze.
            if (freezeTime)
            {
                freezeTime = false;
                freezeTimeToggle.Value = false;
            }
            ModMenu.ShowStatusText("Sync to System Time", timeSyncToSystem);

        });

        freezeTimeToggle = new QFMenuToggle("Freeze Time", "Stop the time from moving automatically", freezeTime, ( b) => {
            this.freezeTime = b;

            if (freezeTime)
            {
                // Freezing keeps the time of day at the moment of the switch. Update re-applies it
                // every frame.
                frozenTime = World.CurrentDayTime;
            }

            // Changing freeze in either direction clears sync.
            if (timeSyncToSystem)
            {
                timeSyncToSystem = false;
                timeSyncToggle.Value = false;
            }
        });

        // The range is minutes in a day, 0 to 1440, in steps of 10. The starting value is read
        // once at construction.
        todprogressBar = new QFMenuTimeOfDaySlider("Time of Day", "Change the current time of day", ChangeTOD, 
            0, 1440, 10, (float)World.CurrentDayTime.TotalMinutes);

        dateBar = new QFDateSlider("Date", "Change The date (Adjusts moon phase etc.", (dt) =>
        {
            GTA.Native.Function.Call(Hash.SET_CLOCK_DATE, dt.Day, dt.Month, dt.Year);
        }, World.CurrentDate);

        var slomoScale = new QFMenuSlider("Slow Motion Speed", "Change the time scale for slow motion effects", (f) => {
            // The slider is a percentage. The default 30 gives 0.3, the initial timeScale, and 1
            // gives 0.01.
            this.timeScale = f * 0.01f;
        }, 1, 100, 1, 30)
        {
            postfix = "%"
        };

        ModMenu.AddSubMenu("World",
            "Edit World settings such as Weather / Time", 
            "Trainer", 
            4, 
            new IMenuItem[] {
                new QFMenuGroupTitle("Time of Day"),
                todprogressBar,
                dateBar,
                timeSyncToggle,
                freezeTimeToggle,

                new QFMenuGroupTitle("Environment"),
                new QFMenuButton("Weather", "Change the current weather", ()=> {
                    ModMenu.AddMenu(weatherMenu);
                }),
                new QFMenuSlider("Wind", "Change the strength of the wind, (The direction is where your facing)", WindChanged, 0, 12, 0.1f, this.windStrength),
                new QFMenuToggle("Moon Gravity", "Enable low gravity mode", lowGravity, (b) => 
                {
                    this.lowGravity = b;
                    Function.Call(Hash.SET_GRAVITY_LEVEL, lowGravity);
                    ModMenu.ShowStatusText("Moon Gravity", lowGravity);
                }),

                new QFMenuGroupTitle("Slow Motion"),
                slomoScale,
                new QFMenuToggle("Enabled When Aiming", "Hold JUMP to temporarily goto real time during aiming", this.sloMoAiming, (b) => { this.sloMoAiming = b; if (!sloMoAiming && !sloMoRagdoll) Core.TimeScale = 1f; }),
                new QFMenuToggle("Enabled When Ragdoll", "Hold JUMP to temporarily goto real time during ragdoll", this.sloMoRagdoll, (b) => { this.sloMoRagdoll = b; if (!sloMoAiming && !sloMoRagdoll) Core.TimeScale = 1f; })
        });
    }

    /// <summary>
    /// Wind strength was changed
    /// </summary>
    /// <param name="newWind"></param>
    void WindChanged(float newWind)
    {
        windStrength = newWind;

        // Zero turns wind off. Any positive strength blows toward the player's heading at the
        // moment the slider changed.
        if (windStrength > 0)
        {
            Function.Call(Hash.SET_WIND, 1.0f);
            Function.Call(Hash.SET_WIND_SPEED, (float)windStrength);
            Function.Call(Hash.SET_WIND_DIRECTION, (float)Game.Player.Character.Heading);
        }
        else
        {
            Function.Call(Hash.SET_WIND, 0.0f);
            Function.Call(Hash.SET_WIND_SPEED, 0.0f);
        }
    }

    /// <summary>
    /// Called once per frame to check for changes in world state
    /// </summary>
    /// <param name="dt"></param>
    public override void Update(float dt)
    {
        // Sync is checked first, so it wins if both flags were ever set.
        if (timeSyncToSystem)
        {
            World.CurrentDayTime = DateTime.Now.TimeOfDay;
        }
        else if (freezeTime)
        {
            World.CurrentDayTime = frozenTime;
        }

        if (sloMoAiming || sloMoRagdoll)
        {
            float aimTime = 1.0f;
            // Aiming and ragdoll each drop to timeScale. Holding Jump restores real time, 1.0, for
            // that frame.
            if (sloMoAiming && Game.Player.IsAiming)
            {
                aimTime = timeScale;
                if (Input.GetButton(Control.Jump))
                {
                    aimTime = 1.0f;
                }
            }

            if (sloMoRagdoll && Game.Player.Character.IsRagdoll)
            {
                aimTime = timeScale;
                if (Input.GetButton(Control.Jump))
                {
                    aimTime = 1.0f;
                }
            }
            // Core.TimeScale is written here while at least one slow-motion option is on, and set
            // back to 1 when the last one is switched off.
            Core.TimeScale = aimTime;
        }

        // The slider follows the game clock every frame, so it reflects sync, freeze and normal
        // time passing.
        todprogressBar.Value = (float)World.CurrentDayTime.TotalMinutes;
        if (timeSyncToSystem) dateBar.Value = DateTime.Now;
    }

    /// <summary>
    /// Time of day slider was changed, sets the game time (and the frozen time) to it
    /// </summary>
    private void ChangeTOD(float tod)
    {
        // The frozen time is updated too. With freeze on, the new slider time holds instead of
        // snapping back to the old frozen value.
        frozenTime = TimeSpan.FromMinutes(tod);
        World.CurrentDayTime = TimeSpan.FromMinutes(tod);
    }
}
