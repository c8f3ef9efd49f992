/*
 * Builds the trainer's vehicle submenu: a categorised spawn browser plus paint, repair, dirt,
 * indestructibility, bike-grip and speed-boost controls. Field initializers fill parallel arrays
 * of model hashes and display names for each category. The constructor removes every listed hash
 * from the full VehicleHash enum to get an uncategorised remainder, then turns each category into
 * a group title followed by one spawn button per model. That item array is built once and handed
 * to a multi-page menu each time "Spawn Vehicle" is pressed. Toggle callbacks write shared flags
 * that Update reads to set the current vehicle's damage behaviour and speed boost, and
 * SpawnVehicle reads wrapInSpawn to decide whether to seat the player.
 */
using System.Collections.Generic;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;

/// <summary>
/// Do all of the basic menu's vehicles tasks, such as spawn any vehicle, wrap into the car you spawn,
/// god mode and paint options.
/// </summary>
public class VehicleEdit : CoreScript
{
    /// <summary>
    /// Every VehicleColor value, filled once in the constructor; "Paint Random" draws the primary
    /// and secondary colours from it in two separate picks, so they can differ.
    /// </summary>
    private readonly VehicleColor[] allColors;

    /// <summary>
    /// Written only by the Indestructible toggle and read by Update on every call; when false,
    /// Update still writes to the current vehicle, turning its invincibility and proofs off and its
    /// tyre, wheel and visual damage back on.
    /// </summary>
    private bool godModeOn = false;

    /// <summary>
    /// When true, SpawnVehicle turns the new vehicle to the player's heading and puts the player in
    /// its driver seat; when false it only places the vehicle.
    /// </summary>
    private bool wrapInSpawn = false;

    /// <summary>
    /// Read by Update while the duck control is held; together with godModeOn it decides the Active
    /// flag.
    /// </summary>
    private bool speedBoost = false;

    /// <summary>
    /// Holds the inverse of what the toggle writes to CanBeKnockedOffBike; that property is set
    /// once, at toggle time, and Update does not reapply it.
    /// </summary>
    private bool dontFallOffBike = false;

    /// These are all of the vehicle data.
    private VehicleHash[] super =
        {
            VehicleHash.Bullet, VehicleHash.Adder, VehicleHash.Vacca, VehicleHash.Infernus,
            VehicleHash.Zentorno, VehicleHash.EntityXF, VehicleHash.Cheetah, VehicleHash.Turismor,
            VehicleHash.Voltic
        };

    /// <summary>
    /// Display names parallel to super: entry i labels hash i. AddToVehicleBrowser uses a names
    /// array only when its length equals the hash array's, so adding a hash without its name makes
    /// that whole category fall back to game text labels.
    /// </summary>
    private string[] superNames =
        {
            "Vapid Bullet", "Truffade Adder", "Pegassi Vacca", "Pegassi Infernus", 
            "Pegassi Zentorno", "Overflod Entity XF", "Grotti Cheetah", "Grotti Turismo R", 
            "Coil Voltic"
        };
    private VehicleHash[] sports =
        {
            VehicleHash.Fusilade, VehicleHash.Comet2, VehicleHash.Ninef2, VehicleHash.Ninef,
            VehicleHash.Penumbra, VehicleHash.Furoregt, VehicleHash.Sultan, VehicleHash.Futo,
            VehicleHash.Coquette, VehicleHash.Carbonizzare, VehicleHash.Jester, VehicleHash.RapidGT, 
            VehicleHash.Buffalo, VehicleHash.Banshee, VehicleHash.Surano, VehicleHash.Schwarzer,
            VehicleHash.Feltzer2, VehicleHash.Elegy2, VehicleHash.Khamelion
        };

    private string[] sportNames =
        {
            "Schyster Fusilade", "Pfister Comet", "Obey 9F Cabrio", "Obey 9F", "Maibatsu Penumbra",
            "Lampadati Furore GT", "Karin Sultan", "Karin Futo", "Inverto Coquette", "Grotti Carbonizzare",
            "Dinka Jester", "Dewbauchee Rapid GT", "Bravado Buffalo", "Bravado Banshee",
            "Benefactor Surano", "Benefactor Schwartzer", "Benefactor Feltzer", "Annis Elegy RH8", 
            "Hijak Khamelion"
        };
    private VehicleHash[] sportsClassic =
        {
            VehicleHash.Peyote, VehicleHash.Ztype, VehicleHash.Monroe, VehicleHash.Pigalle,
            VehicleHash.Coquette2, VehicleHash.StingerGT, VehicleHash.Jb700, VehicleHash.Tornado,
            VehicleHash.Manana
        };

    private string[] sportsClassicNames =
        {
            "Vapid Peyote", "Truffade Z-Type", "Pegassi Monroe", "Lampadati Pigalle", 
            "Invetero Coquette Classic", "Grotti Stinger GT", "Dewbauchee JB 700", "Declasse Tornado", 
            "Albany Manana"
        };

    private VehicleHash[] coupes =
        {
            VehicleHash.Sentinel, VehicleHash.Oracle, VehicleHash.Oracle2, VehicleHash.Zion,
            VehicleHash.Jackal, VehicleHash.F620, VehicleHash.Felon, VehicleHash.Cogcabrio,
            VehicleHash.Exemplar, VehicleHash.Prairie
        };

    private string[] coupesNames =
        {
            "Ubermacht Sentinel XS", "Ubermacht Oracle XS", "Ubermacht Oracle",
            "Ubermacht Zion / Cabrio", "Ocelot Jackal", "Ocelot F620", "Lampadati Felon",
            "Enus Cognoscenti Cabrio", "Dewbauchee Exemplar", "Bollokan Prairie"
        };
    private VehicleHash[] muscle =
        {
            VehicleHash.Dominator, VehicleHash.Blade, VehicleHash.RatLoader, VehicleHash.Ruiner,
            VehicleHash.Phoenix, VehicleHash.Hotknife, VehicleHash.Voodoo2, VehicleHash.Vigero,
            VehicleHash.Sabregt, VehicleHash.Picador, VehicleHash.Gauntlet, VehicleHash.Buccaneer
        };

    private string[] muscleNames =
        {
            "Vapid Dominator", "Vapid Blade", "Rat-Loader", "Imponte Ruiner", "Imponte Phoenix",
            "Vapid Hotknife", "Declasse Voodoo", "Declasse Vigero", "Declasse Sabre Turbo",
            "Cheval Picador", "Bravado Gauntlet", "Albany Buccaneer"
        };
    private VehicleHash[] sedan =
        {
            VehicleHash.Stratum, VehicleHash.Ingot, VehicleHash.Stanier, VehicleHash.Tailgater,
            VehicleHash.Intruder, VehicleHash.Asterope, VehicleHash.Superd, VehicleHash.Stretch,
            VehicleHash.Regina, VehicleHash.Premier, VehicleHash.Asea, VehicleHash.Surge,
            VehicleHash.Fugitive, VehicleHash.Romero, VehicleHash.Schafter2, VehicleHash.Washington,
            VehicleHash.Primo, VehicleHash.Emperor
        };

    private string[] sedanNames =
        {
            "Zirconium Stratum", "Vulcan Ingot", "Vapid Stanier", "Obey Tailgater",
            "Karin Intruder", "Karin Asterope", "Enus Super Diamond", "Dundreary Stretch",
            "Dundreary Regina", "Declasse Premier", "Declasse Asea", "Cheval Surge", 
            "Cheval Fugitive", "Chariot Romero Hearse", "Benefactor Schafter", "Albany Washington", 
            "Albany Primo", "Albany Emperor"
        };
    private VehicleHash[] compacts =
        {
            VehicleHash.Issi2, VehicleHash.Dilettante, VehicleHash.Blista, VehicleHash.Rhapsody,
            VehicleHash.Panto
        };

    private string[] compactsNames =
        {
            "Weeny Issi", "Karin Dilettante", "Dinka Blista", "Declasse Rhapsody", "Benefactor Panto"
        };
    private VehicleHash[] suv =
        {
            VehicleHash.Radi, VehicleHash.Rocoto, VehicleHash.Patriot, VehicleHash.BJXL,
            VehicleHash.Baller, VehicleHash.FQ2, VehicleHash.Huntley, VehicleHash.Habanero,
            VehicleHash.Landstalker, VehicleHash.Granger, VehicleHash.Seminole, VehicleHash.Gresley,
            VehicleHash.Serrano, VehicleHash.Dubsta, VehicleHash.Cavalcade
        };

    private string[] suvNames =
        {
            "Vapid Radius", "Obey Rocoto", "Mammoth Patriot", "Karin BeeJay XL",
            "Gallivanter Baller", "Fathom FQ 2", "Enus Huntley S", "Emperor Habanero", "Dundreary Landstalker",
            "Dundreary Granger", "Canis Seminole", "Bravado Gresley", "Benefactor Serrano",
            "Benefactor Dubsta", "Albany Cavalcade"
        };
    private VehicleHash[] offRoad =
        {
            VehicleHash.Sandking2, VehicleHash.Sandking, VehicleHash.Blazer, VehicleHash.Blazer2,
            VehicleHash.Rebel2, VehicleHash.Rancherxl, VehicleHash.Mesa, VehicleHash.Mesa3,
            VehicleHash.Bodhi2, VehicleHash.Dloader, VehicleHash.Bfinjection, VehicleHash.Dune,
            VehicleHash.Bifta
        };

    private string[] offRoadNames =
        {
            "Vapid Sandking SWB", "Vapid Sandking XL", "Nagasaki Blazer", "Nagasaki Blazer Lifeguard", 
            "Karin Rebel", "Declasse Rancher XL", "Canis Mesa", "Canis Mesa (Merryweather)", "Canis Bodhi",
            "Bravado Duneloader", "BF Injection", "BF Dune Buggy", "BF Bifta"
        };
    private VehicleHash[] motorcycles =
        {
            VehicleHash.Sovereign, VehicleHash.Daemon, VehicleHash.Bagger, VehicleHash.Vader,
            VehicleHash.Pcj, VehicleHash.Hakuchou, VehicleHash.Nemesis,
            VehicleHash.Ruffian, VehicleHash.Faggio2, VehicleHash.Bati,
            VehicleHash.CarbonRS, VehicleHash.Sanchez, VehicleHash.Innovation, VehicleHash.Hexer,
            VehicleHash.Thrust, VehicleHash.Double, VehicleHash.Akuma
        };

    private string[] motorocycleNames =
        {
            "Western Sovereign", "Western Daemon", "Western Bagger", "Shitzu Vader",
            "Shitzu PCJ 600", "Shitzu Hakuchou", "Principe Nemesis", "Pegassi Ruffian", 
            "Pegassi Faggio", "Pegassi Bati 801", "Nagasaki Carbon RS", "Maibatsu Sanchez (Livery)", 
            "LCC Innovation", "LCC Hexer", "Dinka Thrust", "Dinka Double-T", "Dinka Akuma"
        };
    private VehicleHash[] vans =
        {
            VehicleHash.Journey, VehicleHash.Speedo, VehicleHash.Minivan, VehicleHash.BobcatXL,
            VehicleHash.Taco, VehicleHash.Burrito, VehicleHash.Pony, VehicleHash.Camper,
            VehicleHash.Boxville, VehicleHash.Youga, VehicleHash.Rumpo, VehicleHash.Bison,
            VehicleHash.Boxville, VehicleHash.Surfer
        };

    private string[] vanNames =
        {
            "Zirconium Journey", "Vapid Speedo", "Vapid Minivan", "Vapid Bobcat XL",
            "Taco Van", "Declasse Burrito", "Brute Pony", "Brute Camper", "Boxville",
            "Bravado Youga", "Bravado Rumpo", "Bravado Bison", "Boxville", "BF Surfer"
        };
    private VehicleHash[] military =
        {
            VehicleHash.Rhino, VehicleHash.Barracks2, VehicleHash.Crusader, VehicleHash.Barracks
        };

    private string[] militaryNames = 
        {
            "Rhino Tank", "HVY Barracks Semi", "Canis Crusader", "Barracks"
        };
    private VehicleHash[] emergency =
        {
            VehicleHash.Police4, VehicleHash.Sheriff2, VehicleHash.Sheriff, VehicleHash.Policet,
            VehicleHash.Riot, VehicleHash.Pbus, VehicleHash.Police, VehicleHash.Policeb,
            VehicleHash.Pranger, VehicleHash.Lguard, VehicleHash.Firetruk, VehicleHash.Fbi2,
            VehicleHash.Fbi, VehicleHash.Ambulance
        };

    private string[] emergencyNames = 
        {
            "Unmarked Cruiser", "Sheriff SUV", "Sheriff Cruiser", "Police Transporter",
            "Police Riot", "Police Prison Bus", "Police Cruiser", "Police Bike", "Park Ranger",
            "Lifeguard", "Fire Truck", "FIB SUV", "FIB", "Ambulance"
        };
    private VehicleHash[] utility =
        {
            VehicleHash.Sadler, VehicleHash.Utillitruck, VehicleHash.Tractor, VehicleHash.Towtruck,
            VehicleHash.Towtruck2, VehicleHash.Tractor2, VehicleHash.Scrap, VehicleHash.Ripley,
            VehicleHash.Mower, VehicleHash.Docktug, VehicleHash.Caddy, VehicleHash.Airtug,
            VehicleHash.Forklift
        };

    private string[] utilityNames =
        {
            "Vapid Sadler", "Utility Truck", "Tractor", "Towtruck", "Classic Towtruck",
            "Stanley Fieldmaster", "Scrap Truck", "Ripley", "Lawn Mower", "Docktug", 
            "Caddy", "Airtug", "HVY Forklift"
        };
    private VehicleHash[] service =
        {
            VehicleHash.Trash, VehicleHash.Tourbus, VehicleHash.Taxi, VehicleHash.Rentalbus,
            VehicleHash.Coach, VehicleHash.Bus, VehicleHash.Airbus
        };

    private string[] serviceNames =
        {
            "Trashmaster", "Tourbus", "Taxi", "Rental Shuttle Bus", "Dashhound", "Bus", 
            "Airport Bus"
        };
    private VehicleHash[] industrial =
        {
            VehicleHash.Tiptruck2, VehicleHash.Flatbed, VehicleHash.Rubble, VehicleHash.Mixer,
            VehicleHash.Dump, VehicleHash.Bulldozer, VehicleHash.Handler, VehicleHash.Tiptruck,
            VehicleHash.Cutter
        };

    private string[] industrialNames =
        {
            "Tipper", "MTL Flatbed", "JoBuilt Rubble", "HVY Mixer", "HVY Dump",
            "HVY Dozer", "Dock Handler", "Brute Tipper", "HVY Cutter"
        };
    private VehicleHash[] commercial =
        {
            VehicleHash.Benson, VehicleHash.Pounder, VehicleHash.Packer, VehicleHash.Mule,
            VehicleHash.Phantom, VehicleHash.Hauler, VehicleHash.Biff, VehicleHash.Stockade
        };

    private string[] commercialNames =
        {
            "Vapid Benson", "MTL Pounder", "MTL Packer", "Maibatsu Mule", "JoBuilt Phantom",
            "JoBuilt Hauler", "HVY Biff", "Brute Stockade"
        };
    private VehicleHash[] cycles =
        {
            VehicleHash.TriBike, VehicleHash.TriBike2, VehicleHash.Scorcher, VehicleHash.Fixter,
            VehicleHash.TriBike3, VehicleHash.Cruiser, VehicleHash.Bmx
        };

    private string[] cyclesNames =
        {
            "Whippet Race Bike", "Tri-Cycles Race Bike", "Scorcher", "Fixter",
            "Endurex Race Bike", "Cruiser", "BMX"
        };
    private VehicleHash[] helicopters =
        {
            VehicleHash.Annihilator, VehicleHash.Buzzard2, VehicleHash.Buzzard, VehicleHash.Cargobob,
            VehicleHash.Frogger, VehicleHash.Maverick, VehicleHash.Polmav, VehicleHash.Skylift
        };

    private string[] helicoptersNames =
        {
            "Annihilator", "Buzzard", "Buzzard Attack Chopper", "Cargobob", "Frogger",
            "Maverick", "Police Maverick", "Skylift"
        };
    private VehicleHash[] planes =
            {
            VehicleHash.Blimp, VehicleHash.Luxor, VehicleHash.Shamal, VehicleHash.Cargoplane,
            VehicleHash.Cuban800, VehicleHash.Duster, VehicleHash.Jet, VehicleHash.Stunt,
            VehicleHash.Mammatus, VehicleHash.Lazer, VehicleHash.Titan, VehicleHash.Velum
        };

    private string[] planeesNames =
        {
            "Atomic Blimp", "Buckingham Luxor", "Buckingham Shamal", "Cargo Plane", "Cuban 800", 
            "Duster", "Jet", "Mallard", "Mammatus", "P-996 Lazer", "Titan", "Velum"
        };
    private VehicleHash[] boats =
        {
            VehicleHash.Marquis, VehicleHash.Dinghy, VehicleHash.Predator, VehicleHash.Jetmax,
            VehicleHash.Squalo, VehicleHash.Suntrap, VehicleHash.Tropic, VehicleHash.Seashark,
            VehicleHash.Submersible
        };

    private string[] boatsNames =
        {
            "Dinka Marquis", "Nagasaki Dinghy", "Police Predator", "Shitzu Jetmax", "Shitzu Squalo",
            "Shitzu Suntrap", "Shitzu Tropic", "Speedophile Seashark", "Submersible"
        };
    /// <summary>
    /// Every VehicleHash value that appears in none of the category arrays, in enum order; filled
    /// by the constructor and shown last, under "Uncategorized".
    /// </summary>
    private VehicleHash[] uncategorised;

    /// <summary>
    /// The whole spawn browser: group titles, each followed by that group's spawn buttons, built
    /// once in the constructor and reused every time the spawn menu opens.
    /// </summary>
    private IMenuItem[] spawnVehicleMenuItems;
    /// <summary>
    /// Field initializers have already filled the category arrays when this body runs, which the
    /// subtraction and the browser building below rely on.
    /// </summary>
    public VehicleEdit()
    {
        // Starts from every value of the enum; anything still in this list after the loop below
        // becomes the uncategorised group.
        List<VehicleHash> allVehicles = new List<VehicleHash>((VehicleHash[])System.Enum.GetValues(typeof(VehicleHash)));
        // Only arrays listed here are subtracted; a category array left out of this list would
        // have its vehicles appear both in its own group and under "Uncategorized".
        VehicleHash[][] removeFromAllVehicles = new VehicleHash[][]
        {
            super,
            sports,
            sportsClassic,
            coupes,
            muscle,
            sedan,
            compacts,
            suv,
            offRoad,
            motorcycles,
            vans,
            military,
            emergency,
            utility,
            service,
            industrial,
            commercial,
            cycles,
            helicopters,
            planes,
            boats
        };

        for (int j = 0; j < removeFromAllVehicles.Length; j++)
        {
            for (int i = 0; i < removeFromAllVehicles[j].Length; i++)
            {
                // The Contains check lets a hash that occurs in several arrays, or twice in one,
                // be handled on its first hit and skipped after that; List.Remove drops only the
                // first match.
                if (allVehicles.Contains(removeFromAllVehicles[j][i]))
                    allVehicles.Remove(removeFromAllVehicles[j][i]);
            }
        }

        // The remainder is whatever survives: for example, an enum of 300 values with 250 distinct
        // hashes across the categories leaves 50 here.
        uncategorised = allVehicles.ToArray();

        List<IMenuItem> allMenuItems = new List<IMenuItem>();

        // Each call appends a title and its buttons to the same list, so the order of these calls
        // is the order of groups in the browser.
        AddToVehicleBrowser(ref allMenuItems, "Super", super, superNames);
        AddToVehicleBrowser(ref allMenuItems, "Sports", sports, sportNames);
        AddToVehicleBrowser(ref allMenuItems, "Sports Classic", sportsClassic, sportsClassicNames);
        AddToVehicleBrowser(ref allMenuItems, "Coupes", coupes, coupesNames);
        AddToVehicleBrowser(ref allMenuItems, "Muscle", muscle, muscleNames);
        AddToVehicleBrowser(ref allMenuItems, "Sedans", sedan, sedanNames);
        AddToVehicleBrowser(ref allMenuItems, "Compacts", compacts, compactsNames);
        AddToVehicleBrowser(ref allMenuItems, "SUVs", suv, suvNames);
        AddToVehicleBrowser(ref allMenuItems, "Off Road", offRoad, offRoadNames);
        AddToVehicleBrowser(ref allMenuItems, "Motorcycles", motorcycles, motorocycleNames);
        AddToVehicleBrowser(ref allMenuItems, "Vans", vans, vanNames);
        AddToVehicleBrowser(ref allMenuItems, "Military", military, militaryNames);
        AddToVehicleBrowser(ref allMenuItems, "Emergency", emergency, emergencyNames);
        AddToVehicleBrowser(ref allMenuItems, "Utility", utility, utilityNames);
        AddToVehicleBrowser(ref allMenuItems, "Service", service, serviceNames);
        AddToVehicleBrowser(ref allMenuItems, "Industrial", industrial, industrialNames);
        AddToVehicleBrowser(ref allMenuItems, "Commercial", commercial, commercialNames);
        AddToVehicleBrowser(ref allMenuItems, "Cycles", cycles, cyclesNames);
        AddToVehicleBrowser(ref allMenuItems, "Helicopters", helicopters, helicoptersNames);
        AddToVehicleBrowser(ref allMenuItems, "Planes", planes, planeesNames);
        AddToVehicleBrowser(ref allMenuItems, "Boats", boats, boatsNames);

        // Passing null names forces a text-label lookup for each entry, falling back to the enum
        // name.
        AddToVehicleBrowser(ref allMenuItems, "Uncategorized", uncategorised, null);

        // Snapshotted as an array here; later changes to the category arrays would not reach the
        // menu.
        spawnVehicleMenuItems = allMenuItems.ToArray();

        // Set here because the field is readonly and can only be assigned in the constructor or
        // its initializer.
        allColors = (VehicleColor[])System.Enum.GetValues(typeof(VehicleColor));

        // Each toggle gets the current flag value as its starting state, and each callback writes
        // the new state back into that flag.
        ModMenu.AddSubMenu("Vehicle", "Spawn vehicles, change paint and make indestructible.", "Trainer", 3,
            new QFMenuToggle("Jump To Spawned", "Automatically be driving any spawned vehicle (If possible).",
             wrapInSpawn,
                b =>
                    {
                        // Read later by SpawnVehicle, so it takes effect on the next spawn only.
                        wrapInSpawn = b;
                        ModMenu.ShowStatusText("Jump to Spawned", wrapInSpawn, 4);
                    }),
            new QFMenuButton("Spawn Vehicle", "Spawn any vehicle into the world.",
                () =>
                    {
                        // Hands over the prebuilt array, so button titles and hashes are fixed
                        // after construction and no GXT lookups repeat per press.
                        ModMenu.AddMultiPageMenu("Spawn Vehicle", spawnVehicleMenuItems, 20);
                    }),
                    new QFMenuButton("Paint Random", "Change to a random paint color.",
                () =>
                    {
                        // Every vehicle action checks IsInVehicle first and otherwise only shows a
                        // status message, so CurrentVehicle is never touched while the player is
                        // on foot.
                        if (Game.Player.Character.IsInVehicle())
                        {
                            // Primary and secondary colours are drawn in two separate calls.
                            Game.Player.Character.CurrentVehicle.PrimaryColor = allColors[Random.Range(0, allColors.Length)];
                            Game.Player.Character.CurrentVehicle.SecondaryColor = allColors[Random.Range(0, allColors.Length)];
                        }
                        else
                            ModMenu.ShowStatusText("Player isn't in a vehicle");
                    }),
            new QFMenuButton("Repair", "Restore vehicle To full health",
                () =>
                    {
                        // Repair acts on the vehicle the player is in at the moment of the press;
                        // it does not change any flag.
                        if (Game.Player.Character.IsInVehicle())
                            Game.Player.Character.CurrentVehicle.Repair();

                        else
                            ModMenu.ShowStatusText("Player isn't in a vehicle");
                    }),

            new QFMenuSlider("Dirt Level", "Change the dirt level on the car you're in", 
                f =>
                    {
                        // The slider value goes straight to the dirt native; the slider is set up
                        // for 0 to 15 in steps of 0.2.
                        if (Game.Player.Character.IsInVehicle())
                            Function.Call(Hash._SET_VEHICLE_DIRT_LEVEL, Game.Player.Character.CurrentVehicle,
                                f);
                        else
                            ModMenu.ShowStatusText("Player isn't in a vehicle");
                    }, 0f, 15f, 0.2f, 0f, 0f),
            new QFMenuToggle("Indestructible", "God Mode for vehicles", godModeOn, 
                b =>
                    {
                        godModeOn = b;
                        // Switching off updates once first, so the current vehicle loses its
                        // invincibility and proofs.
                        if (!godModeOn) Update(0f);
                        // Active is the OR of the two flags that Update acts on, and the speed
                        // boost toggle computes the same expression, so turning one feature off
                        // leaves Active set while the other is still on.
                        Active = godModeOn || speedBoost;
                        ModMenu.ShowStatusText("Vehicle Indestructible", godModeOn, 4);
                    }),
            new QFMenuToggle("Always Stay On Bike", "Immune to falling off motobikes and cycles", dontFallOffBike,
                b =>
                    {
                        dontFallOffBike = b;
                        // Applied to the character object current at toggle time.
                        Game.Player.Character.CanBeKnockedOffBike = !dontFallOffBike;
                    }),
            new QFMenuToggle("Speed Boost", "Press the duck key in vehicles for a speed boost", speedBoost,
                                b =>
                                    {
                                        speedBoost = b;
                                        // Same expression as in the Indestructible toggle, so
                                        // whichever toggle changes last gives the same result.
                                        Active = godModeOn || speedBoost;
                                        ModMenu.ShowStatusText("Vehicle Speed Boost", speedBoost, 4);
                                    }));
    }

    /// <summary>
    /// Appends a group title and then one spawn button per hash to allMenuItems. Titles come from
    /// names when its length matches hashes, otherwise from the game's text label for each hash's
    /// enum name, otherwise from the enum name itself.
    /// </summary>
    private void AddToVehicleBrowser(ref List<IMenuItem> allMenuItems, string groupTitle, VehicleHash[] hashes, string[] names)
    {
        allMenuItems.Add(new QFMenuGroupTitle(groupTitle));
        for (int i = 0; i < hashes.Length; i++)
        {
            // A C# for-loop variable is shared by every iteration, so lambdas capturing i would
            // all see hashes.Length after the loop and index past the end; this per-iteration copy
            // gives each button its own index.
            int index = i;
            string title;
            // Names are used only on an exact length match: 9 hashes with 9 names take names[i],
            // while 9 hashes with 8 names ignores the array and looks up every title.
            if (names != null && names.Length == hashes.Length)
                title = names[i];
            else
            {
                // Looks up the game text entry keyed by the enum name; the check below treats
                // "NULL" as no label and shows the raw enum name, such as "Adder", instead.
                title = Game.GetGXTEntry(hashes[i].ToString());
                if (title == "NULL")
                    title = hashes[i].ToString();
            }
            // The lambda keeps the hashes array and its own index, so each button spawns exactly
            // one model.
            allMenuItems.Add(new QFMenuButton(title, () => SpawnVehicle(hashes[index])));
        }
    }

    #region Updates
    /// <summary>
    /// Acts on whichever vehicle the player is in when called, and writes the godModeOn settings on
    /// each call, so a newly entered vehicle picks up the current state while a vehicle already
    /// left keeps whatever was last written to it. Does nothing while the player is on foot.
    /// </summary>
    public override void Update(float dt)
    {
        if (Game.Player.Character.CurrentVehicle != null)
        {
            Vehicle playerVehicle = Game.Player.Character.CurrentVehicle;
            // Invincibility and all eight proof arguments take godModeOn; the tyre, wheel and
            // visual damage natives take its inverse because they switch damage on rather than
            // off.
            playerVehicle.IsInvincible = godModeOn;
            Function.Call(Hash.SET_ENTITY_PROOFS, playerVehicle, godModeOn, godModeOn, godModeOn, godModeOn,
                godModeOn, godModeOn, godModeOn, godModeOn);
            Function.Call(Hash.SET_VEHICLE_TYRES_CAN_BURST, playerVehicle, !godModeOn);
            Function.Call(Hash.SET_VEHICLE_TYRES_CAN_BURST, playerVehicle, !godModeOn);
            Function.Call(Hash.SET_VEHICLE_WHEELS_CAN_BREAK, playerVehicle, !godModeOn);
            Function.Call(Hash.SET_VEHICLE_CAN_BE_VISIBLY_DAMAGED, playerVehicle, !godModeOn);

            // While the duck control is held, each call adds 5% of the current speed, compounding:
            // 20 becomes 21, then 22.05, then about 23.15. dt is not used, so how fast speed grows
            // depends on how often Update is called, and a stationary vehicle gains nothing.
            if (speedBoost && Input.GetButton(Control.VehicleDuck))
                playerVehicle.Speed += playerVehicle.Speed * 0.05f;
        }
    }
    #endregion

    #region Vehicles
    /// <summary>
    /// Creates the given model 5 units in front of the player and releases it to the game; when
    /// wrapInSpawn is set it also turns it to the player's heading, seats the player as driver and
    /// shows its name.
    /// </summary>
    private void SpawnVehicle(VehicleHash vehicleHash)
    {
        // The offset (0, 5, 0) is in the player's own frame, so the point is 5 units straight
        // ahead at the same height, whichever way the player faces.
        Vector3 spawnPosition = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS,
            Game.Player.Character, 0f, 5f, 0f);

        Vehicle newVehicle;
        if (wrapInSpawn)
        {
            // The player's heading is passed so the new vehicle points the way the player faces
            // when seated.
            newVehicle = World.CreateVehicle(new Model(vehicleHash), spawnPosition, Game.Player.Character.Heading);
            // A model that fails to load or spawn gives no vehicle.
            if (newVehicle == null) return;
            // Releasing script ownership hands the vehicle back to the game's own cleanup instead
            // of keeping it held by this script.
            newVehicle.MarkAsNoLongerNeeded();
            // Seat -1 is the driver seat, so the player ends up driving the new vehicle.
            Function.Call(Hash.SET_PED_INTO_VEHICLE, Game.Player.Character, newVehicle, -1);
            // The name notification appears only on this jump-in path.
            UI.Notify(newVehicle.DisplayName);
        }
        else
        {
            // No heading is passed here, so the player's facing is not applied to this vehicle.
            newVehicle = World.CreateVehicle(new Model(vehicleHash), spawnPosition);
            if (newVehicle == null) return;
            newVehicle.MarkAsNoLongerNeeded();
        }
    }
    #endregion
}
