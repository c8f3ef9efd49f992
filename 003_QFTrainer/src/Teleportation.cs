/*
 * Builds a "Teleportation" trainer submenu whose buttons move the player, or the vehicle they are
 * in, to fixed landmarks, the map waypoint or a position saved this session. The constructor turns
 * a name-to-coordinate dictionary and a name list into button arrays whose closures call
 * TeleportTo or TeleportAdvanced. Both end in GetPlayerEntityForTeleport followed by a direct
 * position assignment. savedSpot is shared by the save and recall buttons, with Vector3.Zero
 * meaning nothing stored.
 */
using System.Collections.Generic;
using GTA;
using GTA.Math;
using GTA.Native;

/// <summary>
/// Teleport functions
/// </summary>
public partial class Teleportation : CoreScript
{
    /// <summary>
    /// The spot manually saved for the "Session Spot"
    /// </summary>
    public Vector3 savedSpot = Vector3.Zero;

    public Teleportation()
    {
        var basicLevels = new Dictionary<string, Vector3>()
        {
            {"Chilliad",        new Vector3(425.4f, 5614.3f, 766.5f)    },
            {"Michael's House", new Vector3(-852.4f, 160f, 65.6f)       },
            {"Franklin's House",new Vector3(7.9f, 548.1f, 175.5f)       },
            {"Trevor's Trailer",new Vector3(1985.7f,3812.2f,32.2f)      },
            {"Airport Entrance",new Vector3(-1034.6f,-2733.6f,13.8f)    },
            {"Airport Field",   new Vector3(-1336.0f,-3044.0f,13.9f)    },
            {"Elysian Island",  new Vector3(338.2f, -2715.9f, 38.5f)    },
            {"Jetsam",          new Vector3(760.4f, -2943.2f, 5.8f)     },
            {"Strip Club",      new Vector3(127.4f, -1307.7f, 29.2f)    },
            {"Elburro Heights", new Vector3(1384.0f, -2057.1f, 52.0f)   },
            {"Ferris Wheel",    new Vector3(-1670.7f, -1125.0f, 13.0f)  },
            {"Chumash",         new Vector3(-3192.6f, 1100.0f, 20.2f)   },
            {"Windfarm",        new Vector3(2354.0f, 1830.3f, 101.1f)   },
            {"Military Base",   new Vector3(-2047.4f, 3132.1f, 32.8f)   },
            {"Mckenzie Airfield",new Vector3(2121.7f, 4796.3f, 41.1f)   },
            {"Desert Airfield", new Vector3(1747.0f, 3273.7f, 41.1f)    },
        };

        var advancedLevels = new string[]
        {
            "Broken Hospital",
            "Yacht"
        };

        //Build basic locations menu
        var basicLocationButtons = new IMenuItem[basicLevels.Count];
        {
            // i fills the array in dictionary enumeration order, which sets the order the buttons
            // appear in.
            int i = 0;
            foreach (var level in basicLevels)
            {
                // The closure captures loc, so each button keeps its own entry's name and
                // coordinates.
                var loc = level;
                basicLocationButtons[i] = new QFMenuButton(level.Key, () =>
                {
                    // An entry keyed "Marker" would go to the map waypoint; every other entry goes
                    // to its stored coordinates.
                    if (loc.Key == "Marker") TeleportToMarker();
                    else TeleportTo(loc.Value);
                });
                i++;
            }
        }

        //Build advanced locations
        var advancedLocationButtons = new IMenuItem[advancedLevels.Length];
        {
            int i = 0;
            foreach (string level in advancedLevels)
            {
                var loc = level;
                advancedLocationButtons[i] = new QFMenuButton(level, () => {TeleportAdvanced(loc); });
                i++;
            }
        }

        // The basic and advanced button arrays are built once here; each press of their opening
        // buttons wraps the same arrays in a new Menu.
        ModMenu.AddSubMenu("Teleportation",
            "The quickest way to get around Los Santos", 
            "Trainer", 
            1, 
            new IMenuItem[]
            {
                new QFMenuButton("Recall Session Spot", () =>
                {
                    // Vector3.Zero stands for "nothing saved", so a spot saved exactly at the
                    // world origin would be reported as missing.
                    if (savedSpot != Vector3.Zero)
                    {
                        TeleportTo(savedSpot);
                        return;
                    }
                    ModMenu.ShowStatusText("No Session Spot Stored");
                }),

                new QFMenuButton("Save Session Spot", ()=> {
                    // Stores the character's position even when driving; recalling later moves
                    // whatever entity GetPlayerEntityForTeleport returns at that time.
                    savedSpot = Game.Player.Character.Position;
                    ModMenu.ShowStatusText("Session Spot Saved");
                }),
                new QFMenuButton("Goto Map Waypoint", "Place a waypoint and go right there", TeleportToMarker),
                new QFMenuButton("Basic Locations",   "Quick access to some standard Landmarks", () => { ModMenu.AddMenu(new Menu("Teleport - Basic", basicLocationButtons)); }),
                new QFMenuButton("Advanced / Hidden Locations", "Access to unreachable areas that also require loading IPLS", () => { ModMenu.AddMenu(new Menu("Teleport - Advanced", advancedLocationButtons)); }),
        });
    }

    /// <summary>
    /// Teleport to some advanced locations, this is hard coded as these locations require more
    /// careful handling
    /// </summary>
    /// <param name="location"></param>
    private void TeleportAdvanced(string location)
    {
        // Names without a case do nothing, so a new entry in advancedLevels also needs a case
        // here.
        switch (location)
        {
            case "Broken Hospital":
                // The IPLs are requested before moving so the map data for the destination is
                // asked to load before the player arrives.
                Function.Call(Hash.REQUEST_IPL, "RC12B_Destroyed");
                Function.Call(Hash.REQUEST_IPL, "RC12B_HospitalInterior");
                TeleportTo(new Vector3(356.8f, -590.1f, 43.3f));
                break;
            case "Yacht":
                Function.Call(Hash.REQUEST_IPL, "smboat");
                TeleportTo(new Vector3(-2045.8f, -1031.2f, 11.9f));
                break;
        }
    }

    /// <summary>
    /// Which entity will be teleported, player character or vehicle
    /// </summary>
    /// <returns></returns>
    private Entity GetPlayerEntityForTeleport()
    {
        // When the player is in a vehicle, the vehicle is returned so it is moved instead of the
        // character alone.
        if (Game.Player.Character.IsInVehicle())
        {
            return Game.Player.Character.CurrentVehicle;
        }
        return Game.Player.Character;
    }

    /// <summary>
    /// Teleport to location
    /// </summary>
    /// <param name="location"></param>
    private void TeleportTo(Vector3 location)
    {
        Entity player = GetPlayerEntityForTeleport();
        // The position is set as given with no ground check, so each stored height must already
        // match the destination.
        player.Position = location;
    }
}
