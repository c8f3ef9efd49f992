/*
 * Builds the Teleportation submenu: save and recall one position per session, jump to the map
 * waypoint, and pick from fixed landmarks or hidden interiors. Every move ends in TeleportTo,
 * which moves the player's vehicle when they are in one and otherwise the ped, so the vehicle
 * comes along. The waypoint path finds the waypoint blip and probes heights for ground before
 * moving, and the hidden locations request map IPLs before moving there.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using System;
using System.Collections.Generic;

namespace QFTrainer
{
    public class Teleportation : CoreScript
    {
        /// <summary>
        /// Vector3.Zero means nothing has been saved, so a spot saved exactly at the origin is
        /// reported as missing.
        /// </summary>
        public Vector3 savedSpot;

        public Teleportation()
        {
            // Names become button labels and each maps to the world coordinates the button moves
            // to.
            Dictionary<string, Vector3> localBasicLocations = new Dictionary<string, Vector3>()
            {
                { "Chilliad", new Vector3(425.4f, 5614.3f, 766.5f) },
                { "Michael's House", new Vector3(-852.4f, 160f, 65.6f) },
                { "Franklin's House", new Vector3(7.9f, 548.1f, 175.5f) },
                { "Trevor's Trailer", new Vector3(1985.7f, 3812.2f, 32.2f) },
                { "Airport Entrance", new Vector3(-1034.6f, -2733.6f, 13.8f) },
                { "Airport Field", new Vector3(-1336f, -3044f, 13.9f) },
                { "Elysian Island", new Vector3(338.2f, -2715.9f, 38.5f) },
                { "Jetsam", new Vector3(760.4f, -2943.2f, 5.8f) },
                { "Strip Club", new Vector3(127.4f, -1307.7f, 29.2f) },
                { "Elburro Heights", new Vector3(1384f, -2057.1f, 52f) },
                { "Ferris Wheel", new Vector3(-1670.7f, -1125f, 13f) },
                { "Chumash", new Vector3(-3192.6f, 1100f, 20.2f) },
                { "Windfarm", new Vector3(2354f, 1830.3f, 101.1f) },
                { "Military Base", new Vector3(-2047.4f, 3132.1f, 32.8f) },
                { "Mckenzie Airfield", new Vector3(2121.7f, 4796.3f, 41.1f) },
                { "Desert Airfield", new Vector3(1747f, 3273.7f, 41.1f) }
            };

            List<string> localAdvLocations = new List<string>()
            {
                "Broken Hospital",
                "Yacht"
            };

            // The button arrays are built once here; the menu buttons below wrap the same arrays
            // in a new Menu each time they open.
            IMenuItem[] basicLocationButtons = new IMenuItem[localBasicLocations.Count];
            int i = 0;
            foreach (var location in localBasicLocations)
            {
                // A key equal to "Marker" would use the waypoint path, any other key its stored
                // coordinates.
                basicLocationButtons[i] = new QFMenuButton(location.Key, () => 
                {
                    if (location.Key == "Marker")
                        TeleportToMarker();
                    else
                        TeleportTo(location.Value);
                });
                i++;
            }

            IMenuItem[] advancedLocationButtons = new IMenuItem[localAdvLocations.Count];
            i = 0;
            foreach (string name in localAdvLocations)
            {
                // Only the name is captured, and TeleportAdvanced maps it to IPLs and coordinates,
                // so names here must match its case labels exactly; a name without a case does
                // nothing.
                advancedLocationButtons[i] = new QFMenuButton(name, () => TeleportAdvanced(name));
                i++;
            }

            MainMenu.AddSubMenu
            (
                "Teleportation", 
                "The quickest way to get around Los Santos",
                "Trainer",
                1,
                new QFMenuButton("Recall Session Spot", () => 
                {
                    if (savedSpot != Vector3.Zero)
                        TeleportTo(savedSpot);
                    else
                        MainMenu.ShowStatusText("No Session Spot Stored");
                }),
                new QFMenuButton("Save Session Spot", () => 
                {
                    // Stores the ped's position even when in a vehicle; recalling then moves the
                    // vehicle there.
                    savedSpot = Game.Player.Character.Position;
                    MainMenu.ShowStatusText("Session Spot Saved");
                }),
                new QFMenuButton("Goto Map Waypoint", "Place a waypoint and go right there", TeleportToMarker),
                
                new QFMenuButton("Basic Locations", "Quick access to some standard Landmarks", () => 
                    MainMenu.AddMenu(new Menu("Teleport - Basic", basicLocationButtons))),
                
                new QFMenuButton("Advanced / Hidden Locations", "Access to unreachable areas that also require loading IPLS", () => 
                    MainMenu.AddMenu(new Menu("Teleport - Advanced", advancedLocationButtons)))
            );
        }

        private void TeleportAdvanced(string loc)
        {
            // Each case requests the IPLs for its map section and then moves straight there,
            // without waiting for them to load.
            switch (loc)
            {
                case "Broken Hospital":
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

        private Entity GetPlayerEntityForTeleport()
        {
            // Moving the vehicle rather than the ped keeps the player seated in it.
            if (Game.Player.Character.IsInVehicle())
                return Game.Player.Character.CurrentVehicle;
            else
                return Game.Player.Character;
        }

        private void TeleportToMarker()
        {
            var playerEntity = GetPlayerEntityForTeleport();

            bool found = false;
            // Walks the blip list through the iterator and takes the first blip whose type is 4 as
            // the waypoint; if the list ends with no match, found stays false.
            int blipIterator = Function.Call<int>(Hash._GET_BLIP_INFO_ID_ITERATOR);
            var coordinates = new Vector3();
            bool success = false;
            var blip = Function.Call<Blip>(Hash.GET_FIRST_BLIP_INFO_ID, blipIterator);
            while (Function.Call<bool>(Hash.DOES_BLIP_EXIST, blip))
            {
                if (Function.Call<int>(Hash.GET_BLIP_INFO_ID_TYPE, blip) == 4)
                {
                    coordinates = Function.Call<Vector3>(Hash.GET_BLIP_INFO_ID_COORD, blip);
                    found = true;
                    break;
                }

                blip = Function.Call<Blip>(Hash.GET_NEXT_BLIP_INFO_ID, blipIterator);
            }

            if (found)
            {
                bool groundFound = false;
                // Heights probed in this order, starting with 100, 150, 50 and 0, then rising to
                // 800; at each one the entity is placed there and given 100 ms before ground is
                // queried.
                var heights = new float[]
                {
                100f, 150f, 50f, 0f, 200f, 250f, 300f, 350f, 400f, 450f, 500f, 550f, 600f, 650f, 700f, 750f,
                800f
                };
                foreach (float height in heights)
                {
                    Function.Call(Hash.SET_ENTITY_COORDS_NO_OFFSET, playerEntity, coordinates.X, coordinates.Y, height,
                        false, false, true);
                    Script.Wait(100);
                    var groundZ = new OutputArgument();
                    // At the first height where ground is found, Z becomes ground + 3, so a ground
                    // of 42.0 gives 45.0.
                    if (Function.Call<bool>(Hash.GET_GROUND_Z_FOR_3D_COORD, coordinates.X,
                        coordinates.Y, height, groundZ))
                    {
                        groundFound = true;
                        coordinates.Z = groundZ.GetResult<float>() + 3f;
                        break;
                    }
                }

                // If no probe finds ground, the entity is sent to Z 1000.
                if (!groundFound)
                    coordinates.Z = 1000f;

                success = true;
            }
            else
                MainMenu.ShowStatusText("Map marker isn't set.");

            // success is set only on the found path, so a missing waypoint shows the message and
            // moves nothing.
            if (success)
                TeleportTo(coordinates);
        }


        private void TeleportTo(Vector3 location)
        {
            var playerEntity = GetPlayerEntityForTeleport();

            // The position is set directly with no ground check, so callers supply a Z that is
            // already above ground.
            playerEntity.Position = location;
        }
    }
}
