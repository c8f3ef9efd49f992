/*
 * Builds the vehicle trainer submenu and keeps the player's current vehicle in line with its
 * settings. At construction, each category's VehicleHash array is paired with the display-name
 * array after it. Every enum value that no category lists is gathered into an uncategorised set.
 * All of them become one flat list of group titles and spawn buttons, shown as a paged menu. The
 * menu's toggles write the four bool fields. Update reads godModeOn and speedBoost for the
 * player's vehicle, and SpawnVehicle reads wrapInSpawn. The field initialisers fill the category
 * arrays before the constructor body runs, so the constructor can use them safely.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System;
using System.Collections.Generic;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace QFTrainer
{
    // Handles the Vehicle Trainer tab
    public class VehicleEdit : CoreScript
    {
        // Array for all possible colors. Used in random paint
        VehicleColor[] allColors;

        // Main Variables
        bool godModeOn;
        /// <summary>
        /// These flags, like godModeOn, start false by default. Their values at construction are
        /// passed to the toggles as each toggle's initial state.
        /// </summary>
        bool wrapInSpawn;
        bool speedBoost;
        bool dontFallOffBike;

        /// <summary>
        /// Filled in the constructor with every VehicleHash value that no category array lists.
        /// There is no name array for it, so its labels come from the game text lookup.
        /// </summary>
        VehicleHash[] uncategorised;
        /// <summary>
        /// Built once in the constructor and handed to the paged menu on every press of Spawn
        /// Vehicle, so the per-vehicle buttons are not rebuilt each time.
        /// </summary>
        IMenuItem[] spawnVehicleMenuItems;

        /// <summary>
        /// Each hash array is matched index by index with the names array after it.
        /// AddToVehicleBrowser uses the names only when both arrays have the same length; otherwise
        /// every label in that category falls back to the game text lookup.
        /// </summary>
        VehicleHash[] super = new VehicleHash[] { VehicleHash.Bullet, VehicleHash.Adder, VehicleHash.Vacca, VehicleHash.Infernus, VehicleHash.Zentorno, VehicleHash.Entityxf, VehicleHash.Cheetah, VehicleHash.Turismor, VehicleHash.Voltic };
        string[] superNames = new string[] { "Vapid Bullet", "Truffade Adder", "Pegassi Vacca", "Pegassi Infernus", "Pegassi Zentorno", "Overflod Entity XF", "Grotti Cheetah", "Grotti Turismo R", "Coil Voltic" };

        /// <summary>
        /// Nineteen hashes and nineteen names, so the custom labels are used and position i of one
        /// labels position i of the other.
        /// </summary>
        VehicleHash[] sports = new VehicleHash[] { VehicleHash.Fusilade, VehicleHash.Comet2, VehicleHash.Ninef2, VehicleHash.Ninef, VehicleHash.Penumbra, VehicleHash.Furoregt, VehicleHash.Sultan, VehicleHash.Futo, VehicleHash.Coquette, VehicleHash.Carbonizzare, VehicleHash.Jester, VehicleHash.RapidGT, VehicleHash.Buffalo, VehicleHash.Banshee, VehicleHash.Surano, VehicleHash.Schwarzer, VehicleHash.Feltzer2, VehicleHash.Elegy2, VehicleHash.Khamelion };
        string[] sportNames = new string[] { "Schyster Fusilade", "Pfister Comet", "Obey 9F Cabrio", "Obey 9F", "Maibatsu Penumbra", "Lampadati Furore GT", "Karin Sultan", "Karin Futo", "Inverto Coquette", "Grotti Carbonizzare", "Dinka Jester", "Dewbauchee Rapid GT", "Bravado Buffalo", "Bravado Banshee", "Benefactor Surano", "Benefactor Schwartzer", "Benefactor Feltzer", "Annis Elegy RH8", "Hijak Khamelion" };

        /// <summary>
        /// Order here is the order the buttons appear under the Sports Classic title.
        /// </summary>
        VehicleHash[] sportsClassic = new VehicleHash[] { VehicleHash.Peyote, VehicleHash.Ztype, VehicleHash.Monroe, VehicleHash.Pigalle, VehicleHash.Coquette2, VehicleHash.Stingergt, VehicleHash.Jb700, VehicleHash.Tornado, VehicleHash.Manana };
        string[] sportsClassicNames = new string[] { "Vapid Peyote", "Truffade Z-Type", "Pegassi Monroe", "Lampadati Pigalle", "Invetero Coquette Classic", "Grotti Stinger GT", "Dewbauchee JB 700", "Declasse Tornado", "Albany Manana" };

        /// <summary>
        /// Ten entries in each array keep the lengths equal, which is the condition for the custom
        /// labels to be used.
        /// </summary>
        VehicleHash[] coupes = new VehicleHash[] { VehicleHash.Sentinel, VehicleHash.Oracle, VehicleHash.Oracle2, VehicleHash.Zion, VehicleHash.Jackal, VehicleHash.F620, VehicleHash.Felon, VehicleHash.Cogcabrio, VehicleHash.Exemplar, VehicleHash.Prairie };
        string[] coupesNames = new string[] { "Ubermacht Sentinel XS", "Ubermacht Oracle XS", "Ubermacht Oracle", "Ubermacht Zion / Cabrio", "Ocelot Jackal", "Ocelot F620", "Lampadati Felon", "Enus Cognoscenti Cabrio", "Dewbauchee Exemplar", "Bollokan Prairie" };

        /// <summary>
        /// Adding a hash without adding a name at the same index would make the lengths differ and
        /// switch the whole Muscle group to game text labels.
        /// </summary>
        VehicleHash[] muscle = new VehicleHash[] { VehicleHash.Dominator, VehicleHash.Blade, VehicleHash.Ratloader, VehicleHash.Ruiner, VehicleHash.Phoenix, VehicleHash.Hotknife, VehicleHash.Voodoo2, VehicleHash.Vigero, VehicleHash.Sabregt, VehicleHash.Picador, VehicleHash.Gauntlet, VehicleHash.Buccaneer };
        string[] muscleNames = new string[] { "Vapid Dominator", "Vapid Blade", "Rat-Loader", "Imponte Ruiner", "Imponte Phoenix", "Vapid Hotknife", "Declasse Voodoo", "Declasse Vigero", "Declasse Sabre Turbo", "Cheval Picador", "Bravado Gauntlet", "Albany Buccaneer" };

        /// <summary>
        /// Eighteen hashes and eighteen names.
        /// </summary>
        VehicleHash[] sedan = new VehicleHash[] { VehicleHash.Stratum, VehicleHash.Ingot, VehicleHash.Stanier, VehicleHash.Tailgater, VehicleHash.Intruder, VehicleHash.Asterope, VehicleHash.Superd, VehicleHash.Stretch, VehicleHash.Regina, VehicleHash.Premier, VehicleHash.Asea, VehicleHash.Surge, VehicleHash.Fugitive, VehicleHash.Romero, VehicleHash.Schafter2, VehicleHash.Washington, VehicleHash.Primo, VehicleHash.Emperor };
        string[] sedanNames = new string[] { "Zirconium Stratum", "Vulcan Ingot", "Vapid Stanier", "Obey Tailgater", "Karin Intruder", "Karin Asterope", "Enus Super Diamond", "Dundreary Stretch", "Dundreary Regina", "Declasse Premier", "Declasse Asea", "Cheval Surge", "Cheval Fugitive", "Chariot Romero Hearse", "Benefactor Schafter", "Albany Washington", "Albany Primo", "Albany Emperor" };

        /// <summary>
        /// Five hashes and five names.
        /// </summary>
        VehicleHash[] compacts = new VehicleHash[] { VehicleHash.Issi2, VehicleHash.Dilettante, VehicleHash.Blista, VehicleHash.Rhapsody, VehicleHash.Panto };
        string[] compactsNames = new string[] { "Weeny Issi", "Karin Dilettante", "Dinka Blista", "Declasse Rhapsody", "Benefactor Panto" };

        /// <summary>
        /// Fifteen hashes and fifteen names.
        /// </summary>
        VehicleHash[] suv = new VehicleHash[] { VehicleHash.Radi, VehicleHash.Rocoto, VehicleHash.Patriot, VehicleHash.Bjxl, VehicleHash.Baller, VehicleHash.Fq2, VehicleHash.Huntley, VehicleHash.Habanero, VehicleHash.Landstalker, VehicleHash.Granger, VehicleHash.Seminole, VehicleHash.Gresley, VehicleHash.Serrano, VehicleHash.Dubsta, VehicleHash.Cavalcade2 };
        string[] suvNames = new string[] { "Vapid Radius", "Obey Rocoto", "Mammoth Patriot", "Karin BeeJay XL", "Gallivanter Baller", "Fathom FQ 2", "Enus Huntley S", "Emperor Habanero", "Dundreary Landstalker", "Dundreary Granger", "Canis Seminole", "Bravado Gresley", "Benefactor Serrano", "Benefactor Dubsta", "Albany Cavalcade" };

        /// <summary>
        /// Thirteen hashes and thirteen names.
        /// </summary>
        VehicleHash[] offRoad = new VehicleHash[] { VehicleHash.Sandking2, VehicleHash.Sandking, VehicleHash.Blazer, VehicleHash.Blazer2, VehicleHash.Rebel2, VehicleHash.Rancherxl, VehicleHash.Mesa, VehicleHash.Mesa3, VehicleHash.Bodhi2, VehicleHash.Dloader, VehicleHash.Bfinjection, VehicleHash.Dune, VehicleHash.Bifta };
        string[] offRoadNames = new string[] { "Vapid Sandking SWB", "Vapid Sandking XL", "Nagasaki Blazer", "Nagasaki Blazer Lifeguard", "Karin Rebel", "Declasse Rancher XL", "Canis Mesa", "Canis Mesa (Merryweather)", "Canis Bodhi", "Bravado Duneloader", "BF Injection", "BF Dune Buggy", "BF Bifta" };

        /// <summary>
        /// Seventeen hashes and seventeen names.
        /// </summary>
        VehicleHash[] motorcycles = new VehicleHash[] { VehicleHash.Sovereign, VehicleHash.Daemon, VehicleHash.Bagger, VehicleHash.Vader, VehicleHash.Pcj, VehicleHash.Hakuchou, VehicleHash.Nemesis, VehicleHash.Ruffian, VehicleHash.Faggio2, VehicleHash.Bati, VehicleHash.Carbonrs, VehicleHash.Sanchez, VehicleHash.Innovation, VehicleHash.Hexer, VehicleHash.Thrust, VehicleHash.Double, VehicleHash.Akuma };
        string[] motorcycleNames = new string[] { "Western Sovereign", "Western Daemon", "Western Bagger", "Shitzu Vader", "Shitzu PCJ 600", "Shitzu Hakuchou", "Principe Nemesis", "Pegassi Ruffian", "Pegassi Faggio", "Pegassi Bati 801", "Nagasaki Carbon RS", "Maibatsu Sanchez (Livery)", "LCC Innovation", "LCC Hexer", "Dinka Thrust", "Dinka Double-T", "Dinka Akuma" };

        /// <summary>
        /// Boxville sits at two positions, each matched by a Boxville name. The Vans group
        /// therefore lists two buttons that spawn the same model.
        /// </summary>
        VehicleHash[] vans = new VehicleHash[] { VehicleHash.Journey, VehicleHash.Speedo, VehicleHash.Minivan, VehicleHash.Bobcatxl, VehicleHash.Taco, VehicleHash.Burrito, VehicleHash.Pony, VehicleHash.Camper, VehicleHash.Boxville, VehicleHash.Youga, VehicleHash.Rumpo, VehicleHash.Bison, VehicleHash.Boxville, VehicleHash.Surfer };
        string[] vanNames = new string[] { "Zirconium Journey", "Vapid Speedo", "Vapid Minivan", "Vapid Bobcat XL", "Taco Van", "Declasse Burrito", "Brute Pony", "Brute Camper", "Boxville", "Bravado Youga", "Bravado Rumpo", "Bravado Bison", "Boxville", "BF Surfer" };

        /// <summary>
        /// Four hashes and four names.
        /// </summary>
        VehicleHash[] military = new VehicleHash[] { VehicleHash.Rhino, VehicleHash.Barracks2, VehicleHash.Crusader, VehicleHash.Barracks };
        string[] militaryNames = new string[] { "Rhino Tank", "HVY Barracks Semi", "Canis Crusader", "Barracks" };

        /// <summary>
        /// Fourteen hashes and fourteen names.
        /// </summary>
        VehicleHash[] emergency = new VehicleHash[] { VehicleHash.Police4, VehicleHash.Sheriff2, VehicleHash.Sheriff, VehicleHash.Policet, VehicleHash.Riot, VehicleHash.Pbus, VehicleHash.Police, VehicleHash.Policeb, VehicleHash.Pranger, VehicleHash.Lguard, VehicleHash.Firetruk, VehicleHash.Fbi2, VehicleHash.Fbi, VehicleHash.Ambulance };
        string[] emergencyNames = new string[] { "Unmarked Cruiser", "Sheriff SUV", "Sheriff Cruiser", "Police Transporter", "Police Riot", "Police Prison Bus", "Police Cruiser", "Police Bike", "Park Ranger", "Lifeguard", "Fire Truck", "FIB SUV", "FIB", "Ambulance" };

        /// <summary>
        /// Thirteen hashes and thirteen names.
        /// </summary>
        VehicleHash[] utility = new VehicleHash[] { VehicleHash.Sadler, VehicleHash.Utilitytruck, VehicleHash.Tractor, VehicleHash.Towtruck, VehicleHash.Towtruck2, VehicleHash.Tractor2, VehicleHash.Scrap, VehicleHash.Ripley, VehicleHash.Mower, VehicleHash.Tug, VehicleHash.Caddy, VehicleHash.Airtug, VehicleHash.Forklift };
        string[] utilityNames = new string[] { "Vapid Sadler", "Utility Truck", "Tractor", "Towtruck", "Classic Towtruck", "Stanley Fieldmaster", "Scrap Truck", "Ripley", "Lawn Mower", "Docktug", "Caddy", "Airtug", "HVY Forklift" };

        /// <summary>
        /// Seven hashes and seven names.
        /// </summary>
        VehicleHash[] service = new VehicleHash[] { VehicleHash.Trash, VehicleHash.Tourbus, VehicleHash.Taxi, VehicleHash.Rentalbus, VehicleHash.Coach, VehicleHash.Bus, VehicleHash.Airbus };
        string[] serviceNames = new string[] { "Trashmaster", "Tourbus", "Taxi", "Rental Shuttle Bus", "Dashhound", "Bus", "Airport Bus" };

        /// <summary>
        /// Nine hashes and nine names.
        /// </summary>
        VehicleHash[] industrial = new VehicleHash[] { VehicleHash.Tiptruck2, VehicleHash.Flatbed, VehicleHash.Rubble, VehicleHash.Mixer, VehicleHash.Dump, VehicleHash.Bulldozer, VehicleHash.Handler, VehicleHash.Tiptruck, VehicleHash.Cutter };
        string[] industrialNames = new string[] { "Tipper", "MTL Flatbed", "JoBuilt Rubble", "HVY Mixer", "HVY Dump", "HVY Dozer", "Dock Handler", "Brute Tipper", "HVY Cutter" };

        /// <summary>
        /// Eight hashes and eight names.
        /// </summary>
        VehicleHash[] commercial = new VehicleHash[] { VehicleHash.Benson, VehicleHash.Pounder, VehicleHash.Packer, VehicleHash.Mule, VehicleHash.Phantom, VehicleHash.Hauler, VehicleHash.Biff, VehicleHash.Stockade };
        string[] commercialNames = new string[] { "Vapid Benson", "MTL Pounder", "MTL Packer", "Maibatsu Mule", "JoBuilt Phantom", "JoBuilt Hauler", "HVY Biff", "Brute Stockade" };

        /// <summary>
        /// Seven hashes and seven names.
        /// </summary>
        VehicleHash[] cycles = new VehicleHash[] { VehicleHash.Tribike, VehicleHash.Tribike2, VehicleHash.Scorcher, VehicleHash.Fixter, VehicleHash.Tribike3, VehicleHash.Cruiser, VehicleHash.Bmx };
        string[] cyclesNames = new string[] { "Whippet Race Bike", "Tri-Cycles Race Bike", "Scorcher", "Fixter", "Endurex Race Bike", "Cruiser", "BMX" };

        /// <summary>
        /// Eight hashes and eight names.
        /// </summary>
        VehicleHash[] helicopters = new VehicleHash[] { VehicleHash.Annihilator, VehicleHash.Buzzard2, VehicleHash.Buzzard, VehicleHash.Cargobob, VehicleHash.Frogger, VehicleHash.Maverick, VehicleHash.Polmav, VehicleHash.Skylift };
        string[] helicoptersNames = new string[] { "Annihilator", "Buzzard", "Buzzard Attack Chopper", "Cargobob", "Frogger", "Maverick", "Police Maverick", "Skylift" };

        /// <summary>
        /// Twelve hashes and twelve names.
        /// </summary>
        VehicleHash[] planes = new VehicleHash[] { VehicleHash.Blimp, VehicleHash.Luxor, VehicleHash.Shamal, VehicleHash.Cargoplane, VehicleHash.Cuban800, VehicleHash.Duster, VehicleHash.Jet, VehicleHash.Stunt, VehicleHash.Mammatus, VehicleHash.Lazer, VehicleHash.Titan, VehicleHash.Velum };
        string[] planesNames = new string[] { "Atomic Blimp", "Buckingham Luxor", "Buckingham Shamal", "Cargo Plane", "Cuban 800", "Duster", "Jet", "Mallard", "Mammatus", "P-996 Lazer", "Titan", "Velum" };

        /// <summary>
        /// Nine hashes and nine names.
        /// </summary>
        VehicleHash[] boats = new VehicleHash[] { VehicleHash.Marquis, VehicleHash.Dinghy, VehicleHash.Predator, VehicleHash.Jetmax, VehicleHash.Squalo, VehicleHash.Suntrap, VehicleHash.Tropic, VehicleHash.Seashark, VehicleHash.Submersible };
        string[] boatsNames = new string[] { "Dinka Marquis", "Nagasaki Dinghy", "Police Predator", "Shitzu Jetmax", "Shitzu Squalo", "Shitzu Suntrap", "Shitzu Tropic", "Speedophile Seashark", "Submersible" };

        // Constructor for clean syntax
        public VehicleEdit()
        {
            // Construct uncategorized
            List<VehicleHash> leftOver = new List<VehicleHash>((VehicleHash[])Enum.GetValues(typeof(VehicleHash)));
            // These arrays are listed here only to strip their members from the full enum list, so
            // their order here has no effect. The browser calls below set the displayed order.
            VehicleHash[][] categories = new VehicleHash[][] { super, sports, sportsClassic, coupes, muscle, sedan, compacts, suv, offRoad, motorcycles, vans, military, emergency, utility, service, industrial, commercial, cycles, helicopters, planes, boats };
            // Walks every category and every entry. The cost is roughly the number of categorised
            // entries times the size of the remaining list, paid once per construction.
            for (int i = 0; i < categories.Length; i++)
            {
                for (int j = 0; j < categories[i].Length; j++)
                {
                    // The Contains check turns a second sighting of a hash into a no-op. That
                    // covers a hash that appears in two categories or twice in one array.
                    if (leftOver.Contains(categories[i][j]))
                        leftOver.Remove(categories[i][j]);
                }
            }
            // For example, if the enum held 400 values and the categories named 250 distinct ones,
            // this array would hold the other 150.
            uncategorised = leftOver.ToArray();

            // Collects group titles and buttons in call order. This list becomes the single array
            // that the paged menu splits into pages.
            List<IMenuItem> itemsList = new List<IMenuItem>();

            // Spawn Vehicle sub-sub-sub-sub-menu stuff
            AddToVehicleBrowser(ref itemsList, "Super", super, superNames);
            // Each call appends one group title followed by one button per hash. Super therefore
            // comes first and Uncategorized last.
            AddToVehicleBrowser(ref itemsList, "Sports", sports, sportNames);
            AddToVehicleBrowser(ref itemsList, "Sports Classic", sportsClassic, sportsClassicNames);
            AddToVehicleBrowser(ref itemsList, "Coupes", coupes, coupesNames);
            AddToVehicleBrowser(ref itemsList, "Muscle", muscle, muscleNames);
            AddToVehicleBrowser(ref itemsList, "Sedans", sedan, sedanNames);
            AddToVehicleBrowser(ref itemsList, "Compacts", compacts, compactsNames);
            AddToVehicleBrowser(ref itemsList, "SUVs", suv, suvNames);
            AddToVehicleBrowser(ref itemsList, "Off Road", offRoad, offRoadNames);
            AddToVehicleBrowser(ref itemsList, "Motorcycles", motorcycles, motorcycleNames);
            AddToVehicleBrowser(ref itemsList, "Vans", vans, vanNames);
            AddToVehicleBrowser(ref itemsList, "Military", military, militaryNames);
            AddToVehicleBrowser(ref itemsList, "Emergency", emergency, emergencyNames);
            AddToVehicleBrowser(ref itemsList, "Utility", utility, utilityNames);
            AddToVehicleBrowser(ref itemsList, "Service", service, serviceNames);
            AddToVehicleBrowser(ref itemsList, "Industrial", industrial, industrialNames);
            AddToVehicleBrowser(ref itemsList, "Commercial", commercial, commercialNames);
            AddToVehicleBrowser(ref itemsList, "Cycles", cycles, cyclesNames);
            AddToVehicleBrowser(ref itemsList, "Helicopters", helicopters, helicoptersNames);
            AddToVehicleBrowser(ref itemsList, "Planes", planes, planesNames);
            AddToVehicleBrowser(ref itemsList, "Boats", boats, boatsNames);
            // Passing null names makes every uncategorised button use the game text entry, or the
            // enum name when that lookup gives NULL.
            AddToVehicleBrowser(ref itemsList, "Uncategorized", uncategorised, null);

            // From here on the array is what the menu shows. Later changes to the list would not
            // reach it.
            spawnVehicleMenuItems = itemsList.ToArray();

            // Other stuffs
            allColors = (VehicleColor[])Enum.GetValues(typeof(VehicleColor));

            // Items appear in the order given. The lambdas capture this instance, so the toggles
            // write the same fields that Update and SpawnVehicle read. Spawn Vehicle shows 20
            // items per page. Paint Random picks the primary and secondary colours independently,
            // using Random.Range(0, allColors.Length) as an index. The dirt slider sends values
            // from 0 to 15 in 0.2 steps straight to the native call. Paint, Repair and Dirt only
            // show a status message when the player is on foot.
            MainMenu.AddSubMenu("Vehicle", "Spawn vehicles, change paint and make indestructible.", "Trainer", 3,
                new QFMenuToggle("Jump To Spawned", "Automatically be driving any spawned vehicle (If possible).", wrapInSpawn, b => { wrapInSpawn = b; MainMenu.ShowStatusText("Jump to Spawned", wrapInSpawn); }),
                new QFMenuButton("Spawn Vehicle", "Spawn any vehicle into the world.", () => { MainMenu.AddMultiPageMenu("Spawn Vehicle", spawnVehicleMenuItems, 20); }),
                new QFMenuButton("Paint Random", "Change to a random paint color.", () => { if (Game.Player.Character.IsInVehicle()) { Game.Player.Character.CurrentVehicle.PrimaryColor = allColors[CalbeTra.Random.Range(0, allColors.Length)]; Game.Player.Character.CurrentVehicle.SecondaryColor = allColors[CalbeTra.Random.Range(0, allColors.Length)]; } else { MainMenu.ShowStatusText("Player isn't in a vehicle"); } }),
                new QFMenuButton("Repair", "Restore vehicle To full health", () => { if (Game.Player.Character.IsInVehicle()) { Game.Player.Character.CurrentVehicle.Repair(); } else { MainMenu.ShowStatusText("Player isn't in a vehicle"); } }),
                new QFMenuSlider("Dirt Level", "Change the dirt level on the car you're in", f => { if (Game.Player.Character.IsInVehicle()) { Function.Call(Hash.SET_VEHICLE_DIRT_LEVEL, Game.Player.Character.CurrentVehicle, f); } else { MainMenu.ShowStatusText("Player isn't in a vehicle"); } }, 0f, 15f, 0.2f),
                new QFMenuToggle("Indestructible", "God Mode for vehicles", godModeOn, ToggleGodMode),
                new QFMenuToggle("Always Stay On Bike", "Immune to falling off motobikes and cycles", dontFallOffBike, b => { dontFallOffBike = b; Game.Player.Character.CanBeKnockedOffBike = !dontFallOffBike; }),
                new QFMenuToggle("Speed Boost", "Press the duck key in vehicles for a speed boost", speedBoost, ToggleSpeedBoost)
            );
        }

        /// <summary>
        /// Appends a group title, then one spawn button per hash. For example, Compacts has 5
        /// hashes and 5 names, so it adds a title plus five buttons labelled Weeny Issi through
        /// Benefactor Panto.
        /// </summary>
        void AddToVehicleBrowser(ref List<IMenuItem> allMenuItems, string groupTitle, VehicleHash[] hashes, string[] names)
        {
            allMenuItems.Add(new QFMenuGroupTitle(groupTitle));
            for (int i = 0; i < hashes.Length; i++)
            {
                // ci copies the loop index so each button's closure keeps its own value. A closure
                // over i would see its final value, hashes.Length, and index past the end when
                // clicked.
                int ci = i;
                // Names are used only when they are present and the same length as hashes.
                // Otherwise the enum name, for example Adder, is looked up as a game text key.
                string label = names != null && names.Length == hashes.Length ? names[ci] : Game.GetGXTEntry(hashes[ci].ToString());
                // A lookup that returns the text NULL is treated as missing and replaced with the
                // enum name, so no button shows NULL.
                if (label == "NULL")
                    label = hashes[ci].ToString();
                // The closure keeps both the hashes array and ci. Each button spawns the model at
                // its own index whenever it is pressed.
                allMenuItems.Add(new QFMenuButton(label, () => { SpawnVehicle(hashes[ci]); }));
            }
        }

        /// <summary>
        /// dt is not used. When it runs, it reapplies the god mode state to whatever vehicle the
        /// player is in, so a vehicle entered later picks up the setting. With godModeOn false, the
        /// same calls turn invincibility and all proofs off and allow tyre bursts, wheel breaks and
        /// visible damage again.
        /// </summary>
        public override void Update(float dt)
        {
            // On foot nothing is touched, including the speed boost.
            if (Game.Player.Character.CurrentVehicle != null)
            {
                Vehicle v = Game.Player.Character.CurrentVehicle;
                v.IsInvincible = godModeOn;
                // All eight proof flags follow godModeOn together.
                Function.Call(Hash.SET_ENTITY_PROOFS, v, godModeOn, godModeOn, godModeOn, godModeOn, godModeOn, godModeOn, godModeOn, godModeOn);
                // The argument is the inverse of godModeOn: true god mode stops tyres bursting,
                // false lets them burst.
                Function.Call(Hash.SET_VEHICLE_TYRES_CAN_BURST, v, !godModeOn);
                Function.Call(Hash.SET_VEHICLE_TYRES_CAN_BURST, v, !godModeOn);
                Function.Call(Hash.SET_VEHICLE_WHEELS_CAN_BREAK, v, !godModeOn);
                Function.Call(Hash.SET_VEHICLE_CAN_BE_VISIBLY_DAMAGED, v, !godModeOn);
                // While the duck control is held, speed grows by 5% per call and compounds: 20
                // becomes 21, then 22.05. The gain depends on how often Update runs, since dt is
                // not applied.
                if (speedBoost && Input.GetButton(CalbeTra.Control.Duck))
                {
                    v.Speed += v.Speed * 0.05f;
                }
            }
        }

        /// <summary>
        /// The spawn point is the player's local offset (0, 5, 0) turned into world coordinates.
        /// That is 5 units ahead along the player's facing, whatever the heading.
        /// </summary>
        void SpawnVehicle(VehicleHash vehicleHash)
        {
            Vector3 spawnPos = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, Game.Player.Character, 0.0, 5.0, 0.0);
            // Only this branch passes the player's heading, so the driver faces the way they were
            // already facing.
            if (wrapInSpawn)
            {
                Vehicle v = World.CreateVehicle(vehicleHash, spawnPos, Game.Player.Character.Heading);
                // A model that fails to load or spawn gives no vehicle.
                if (v == null) return;
                v.MarkAsNoLongerNeeded();
                Function.Call(Hash.SET_PED_INTO_VEHICLE, Game.Player.Character, v, (int)VehicleSeat.Driver);
                // Shows the model's display name as confirmation of what was spawned.
                UI.Notify(v.DisplayName);
            }
            else
            {
                // No heading is passed here, so the vehicle uses the default orientation rather
                // than the player's.
                Vehicle v = World.CreateVehicle(vehicleHash, spawnPos);
                if (v == null) return;
                v.MarkAsNoLongerNeeded();
            }
        }

        // Methods that are only called once, but still need to access class level variables can be written here
        void ToggleGodMode(bool b) // Godmode
        {
            // Setting Active from both flags keeps the script active while either feature is on.
            // Turning god mode off while speed boost stays on leaves Active true; turning it off
            // updates once first, so the current vehicle loses its invincibility and proofs.
            godModeOn = b;
            if (!godModeOn) Update(0f);
            Active = godModeOn || speedBoost;
            MainMenu.ShowStatusText("Vehicle Indestructible", godModeOn);
        }

        void ToggleSpeedBoost(bool b) // SpeedBoost
        {
            // Mirrors ToggleGodMode: the same Active rule, so the order in which the two toggles
            // change does not matter.
            speedBoost = b;
            Active = godModeOn || speedBoost;
            MainMenu.ShowStatusText("Vehicle Speed Boost", speedBoost);
        }
    }
}
