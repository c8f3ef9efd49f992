using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra.ModMenu.Components;

namespace CalbeTra.ModMenu
{
    /// <summary>
    /// Represents an `IMenuItem` on the main `ModMenu`, categorized and with a priority.
    /// </summary>
    public class MainMenuItem
    {
        /// <summary>
        /// The underlying item to show.
        /// </summary>
        public IMenuItem menuItem;

        /// <summary>
        /// The item's priority. Lower values show first.
        /// </summary>
        public int priority;

        /// <summary>
        /// The item's category (used for showing category headers/titles).
        /// </summary>
        public string category;
    }
    /// <summary>
    /// Registry and view are static and shared by every instance. The instance holds only input and
    /// repeat state, and Update must run once per frame.
    /// </summary>
    public class MainMenu
    {
        /// <summary>
        /// Bool to store whether the initial repeat delay has expired
        /// </summary>
        bool repeatInitialized = false;
        /// <summary>
        /// The repeat delay for repeating button presses within menus
        /// </summary>
        const float repeatDelay = 0.08f;
        /// <summary>
        /// The initial repeat delay for repeating button presses within menus
        /// </summary>
        const float initialRepeatDelay = 0.45f;
        /// <summary>
        /// The current repeat timer
        /// </summary>
        float repeatTimer = 0.0f;

        /// <summary>
        /// Threshold the repeat timer must exceed when changing item values with left/right.
        /// </summary>
        public static float repeatTimerOverride = -1f;

        /// <summary>
        /// How many characters to go until we wrap to the next line in a menu description.
        /// </summary>
        const int descriptionLineWidth = 35;

        /// <summary>
        /// Used to manage key press hold
        /// </summary>
        private float timer = 0;

        /// <summary>
        /// Order in which to show sub-menus on the main `ModMenu`.
        /// </summary>
        public static string[] knownModulePriorities = { "Trainer", "Player Mods", "Weapon Mods", "World Mods", "Camera Mods" };
        /// <summary>
        /// Background color for `QFMenuGroupTitle` headers.
        /// </summary>
        public static Color GroupTitleBgColor = Color.FromArgb(200, 35, 45, 69);

        /// <summary>
        /// Text color for `QFMenuGroupTitle` headers.
        /// </summary>
        public static Color GroupTitleTextColor = Color.FromArgb(255, 200, 202, 201);

        /// <summary>
        /// The number of items to show at a time for multi-page menus.
        /// </summary>
        static int itemsPerPage;

        /// <summary>
        /// The current multi-page menu.
        /// </summary>
        static Menu multipageMenu;

        /// <summary>
        /// How many menus are open while the multi-page menu is on top.
        /// </summary>
        static int multipageDepth;

        /// <summary>
        /// All the items for the current multi-page menu.
        /// </summary>
        static IMenuItem[] allMultipageItems;

        /// <summary>
        /// The items currently shown for the multi-page menu.
        /// </summary>
        static IMenuItem[] currentMultipageItems;

        /// <summary>
        /// The current page shown for a multi-page menu.
        /// </summary>
        static int currentPage;

        /// <summary>
        /// How many total pages there are for the current multi-page menu.
        /// </summary>
        static int totalPages;

        /// <summary>
        /// The title of the current multi-page menu.
        /// </summary>
        static string multipageMenuTitle;


        /// <summary>
        /// Reference to the viewport of this instance.
        /// </summary>
        public static Viewport View = new Viewport();

        /// <summary>
        /// Dictionary containging all created sub menus mapped to their names as keys.
        /// </summary>
        public static Dictionary<string, Menu> subMenus = new Dictionary<string, Menu>();

        /// <summary>
        /// `List` of `MainMenuItem`s for the `ModMenu`.
        /// </summary>
        public static List<MainMenuItem> MainMenuItems = new List<MainMenuItem>();

        /// <summary>
        /// With an empty coloured part the subtitle ends with the "~b~ " colour token and nothing
        /// after it.
        /// </summary>
        public static void ShowStatusText(string text)
        {
            ShowStatusText(text, "");
        }
        public static void ShowStatusText(string text, bool active, float duration = 4.0f)
        {
            // The status string starts with a space, so the text is joined to it directly. The
            // duration is in seconds and converted to milliseconds, so 4.0 gives 4000.
            string status = active ? "~b~ On" : "~r~ Off";
            UI.ShowSubtitle(text + status, (int)Math.Round(duration * 1000));
        }
        public static void ShowStatusText(string text, string coloredPart, float duration = 4.0f)
        {
            UI.ShowSubtitle(text + "~b~ " + coloredPart, (int)Math.Round(duration * 1000));
        }


        /// <summary>
        /// True when the last selection move was downward. Labels read it to keep skipping in the
        /// same direction.
        /// </summary>
        public static bool LastMove;
        public int currentMaskValue = 0;
        Control[] disableControls;

        bool menuOn = false;



        /// <summary>
        /// Field initializers run before the constructor body, so enableControls is already filled
        /// here even though it is declared below.
        /// </summary>
        public MainMenu()
        {   
            View.MenuPosition = new Point(10, 10);

            // Every Control not in enableControls is disabled each frame while the menu is open.
            // The list is computed once here rather than per frame.
            List<Control> disableControls = new List<Control>();
            foreach (Control value in Enum.GetValues(typeof(Control)))
            {
                if (Array.IndexOf(enableControls, value) == -1)
                {
                    disableControls.Add(value);
                }
            }
            this.disableControls = disableControls.ToArray();
        }

        /// <summary>
        /// These stay usable while the menu is open: menu navigation, the open/close key, and
        /// on-foot, weapon, vehicle, aircraft, submarine and parachute controls, so the player can
        /// keep moving.
        /// </summary>
        Control[] enableControls = {
            Control.MenuUp, Control.MenuDown, Control.MenuLeft, Control.MenuRight, Control.LookBackVehicle,
            Control.LookZoom, Control.LookLeftRight, Control.LookUpDown, Control.MenuSelect, Control.MenuCancel,
            Control.MoveLeftright, Control.Pause, Control.MoveUpDown, Control.MoveUp, Control.MoveDown, Control.MoveLeft,
            Control.MoveRight, Control.EnterVehicle, Control.Fire, Control.Aim, Control.Special, Control.SpecialSecond,
            Control.Dive, Control.Cover, Control.Stealth, Control.WeaponInSlotNext, Control.WeaponInSlotPrevious,
            Control.WeaponNext, Control.WeaponPrevious, Control.WeaponWheel, Control.Zoom, Control.ZoomIn, Control.ZoomOut,
            Control.Reload, Control.AccurateAim, Control.WeaponSlotUnarmed, Control.MeleeAlt, Control.WeaponSlotPistol,
            Control.WeaponSlotShotgun, Control.WeaponSlotSMG, Control.WeaponSlotAssault, Control.WeaponSlotSniper,
            Control.WeaponSlotHeavy, Control.WeaponSlotGrenade, Control.SteerLeftRight, Control.SteerLeft, Control.SteerRight,
            Control.DrivebyAim, Control.DrivebyFire, Control.PassengerAim, Control.PassengerFire, Control.Accelerate,
            Control.Brake, Control.ExitVehicle, Control.Handbrake, Control.BikeJump, Control.Horn, Control.WeaponNextVehicle,
            Control.WeaponPreviousVehicle, Control.MouseDrive, Control.BikeFrontBrake, Control.BikeBackBreak, Control.VehAimDown,
            Control.VehAimLeft, Control.VehAimRight, Control.VehAimUp, Control.JumpSpeedUp, Control.JumpSpeedDown, Control.JumpSpeedUpDown,
            Control.WeaponWheelUpDown, Control.WeaponWheelLeftRight, Control.AirThrottleDown, Control.AirThrottleUp, Control.AirLeft,
            Control.AirRight, Control.AirRollLR, Control.AirRollLeft, Control.AirRollRight, Control.AirPitchBackward, Control.AirPitchForward,
            Control.AirPitchFrontBack, Control.AirLandingGear, Control.AirWeaponCamera, Control.AirMouseDrive, Control.SubLeft, Control.SubLeft,
            Control.SubRight, Control.SubPitchFrontBack, Control.SubPitchForward, Control.SubPitchBackward, Control.SubThrottleDown,
            Control.SubThrottleUp, Control.SubUp, Control.SubHardLeft, Control.SubHardRight, Control.SubMouseDrive, Control.ChuteDetach,
            Control.ChuteLeftRight, Control.ChuteLeft, Control.ChuteRight, Control.ChuteForwardBackward, Control.ChuteForward,
            Control.ChuteBackward, Control.ChuteHardLeft, Control.ChuteHardRight, Control.ChuteFineControl };

        /// <summary>
        /// False while the menu is open. The closed branch uses it to restore the radar only once
        /// after closing.
        /// </summary>
        bool playerControl = true;

        public void Update()
        {
            // All hold and repeat timers below accumulate this value, in seconds.
            float delta = Game.LastFrameTime / Core.TimeScale;
            
            // Both must hold. Releasing the open key clears menuOn but keeps the menu stack, and
            // backing out of every menu empties the stack. Either one drops into the restore
            // branch.
            if (View.ActiveMenus > 0 && menuOn)
            {
                View.Draw();
                
                playerControl = false;
                // Disable menu control:
                foreach(Control control in disableControls) Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)control, true);
                Function.Call((Hash)0xF5A2C681787E579D, 0f, 0f, 0f, 0f);
                // Called with false in the closed branch once the menu is gone.
                Function.Call((Hash)0x6F1554B0CC2089FA, true);
                Function.Call(Hash.DISPLAY_RADAR, false);

                // When all menus close on death or arrest, the next frame takes the closed branch
                // and restores the radar.
                if (!Game.Player.IsAlive || Function.Call<bool>(Hash.IS_PLAYER_BEING_ARRESTED, Game.Player, true))
                {
                    View.CloseAllMenus();
                    multipageMenu = null;
                }

                // Up/down
                if (Input.GetButtonDown(Control.MenuDown))
                {
                    // Hold-to-repeat: one step on press, then after 0.45 s held one step each time
                    // 0.08 s passes. At 60 fps (about 0.0167 s a frame) the first repeat comes
                    // after 27 frames, then every 5 frames. All four directions share this one
                    // timer, so a new press of any arrow restarts it.
                    repeatTimer = 0.0f;
                    repeatInitialized = false;   // Reset the repeat timer and initial repeat delay for first time key press.
                    LastMove = true;
                    View.HandleChangeSelection(true);
                }
                if (Input.GetButton(Control.MenuDown))
                {
                    repeatTimer += delta;
                    if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                    {
                        repeatInitialized = true;
                        // Keeps the overshoot past the initial delay, so 0.46 becomes 0.01 and
                        // counts toward the first repeat.
                        repeatTimer %= initialRepeatDelay;
                    }
                    if (repeatInitialized && repeatTimer > repeatDelay)   // If initial repeat delay has passed, and repeat timer has exceeded the repeatDelay, select menu item
                    {
                        repeatTimer %= repeatDelay;     // Reset the repeatTimer, using the modulo operator in case the timer has exceeded the repeatDelay multiple times (for low framerates).
                        View.HandleChangeSelection(true);
                    }
                }

                if (Input.GetButtonDown(Control.MenuUp))
                {
                    repeatTimer = 0.0f;
                    repeatInitialized = false;   // Reset the repeat timer and initial repeat delay for first time key press.
                    LastMove = false;
                    View.HandleChangeSelection(false);
                }
                if (Input.GetButton(Control.MenuUp))
                {
                    repeatTimer += delta;
                    if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                    {
                        repeatInitialized = true;
                        repeatTimer %= initialRepeatDelay;
                    }
                    if (repeatInitialized && repeatTimer > repeatDelay)   // If initial repeat delay has passed, and repeat timer has exceeded the repeatDelay, select menu item
                    {
                        repeatTimer %= repeatDelay;     // Reset the repeatTimer, using the modulo operator in case the timer has exceeded the repeatDelay multiple times (for low framerates).
                        View.HandleChangeSelection(false);
                    }
                }


                // We're a multipage menu so we enable left/right keys for page changes.
                if (multipageMenu != null && View.ActiveMenus == multipageDepth)
                {
                    if (Input.GetButtonDown(Control.MenuRight))
                    {
                        repeatTimer = 0.0f;
                        repeatInitialized = false;   // Reset the repeat timer and initial repeat delay for first time key press.
                        ChangePage(1);
                    }
                    if (Input.GetButton(Control.MenuRight))
                    {
                        repeatTimer += delta;
                        if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                        {
                            repeatInitialized = true;
                            repeatTimer %= initialRepeatDelay;
                        }
                        if (repeatInitialized && repeatTimer > repeatDelay)   // If initial repeat delay has passed, and repeat timer has exceeded the repeatDelay, select menu item
                        {
                            repeatTimer %= repeatDelay;     // Reset the repeatTimer, using the modulo operator in case the timer has exceeded the repeatDelay multiple times (for low framerates).
                            ChangePage(1);
                        }
                    }

                    if (Input.GetButtonDown(Control.MenuLeft))
                    {
                        repeatTimer = 0.0f;
                        repeatInitialized = false;   // Reset the repeat timer and initial repeat delay for first time key press.
                        ChangePage(-1);
                    }
                    if (Input.GetButton(Control.MenuLeft))
                    {
                        repeatTimer += delta;
                        if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                        {
                            repeatInitialized = true;
                            repeatTimer %= initialRepeatDelay;
                        }
                        if (repeatInitialized && repeatTimer > repeatDelay)   // If initial repeat delay has passed, and repeat timer has exceeded the repeatDelay, select menu item
                        {
                            repeatTimer %= repeatDelay;     // Reset the repeatTimer, using the modulo operator in case the timer has exceeded the repeatDelay multiple times (for low framerates).
                            ChangePage(-1);
                        }
                    }
                }

                // Not a multipage menu, so we enable left/right item modification.
                else
                {
                    // Left/Right
                    if (Input.GetButtonDown(Control.MenuLeft))
                    {
                        repeatTimer = 0.0f;
                        repeatInitialized = false;   // Reset the repeat timer and initial repeat delay for first time key press.
                        View.HandleChangeItem(false);
                    }
                    if (Input.GetButton(Control.MenuLeft))
                    {
                        repeatTimer += delta;
                        if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                        {
                            repeatInitialized = true;
                            repeatTimer %= initialRepeatDelay;
                        }
                        // repeatTimerOverride defaults to -1, which the timer always exceeds. With
                        // the default, once 0.45 s has passed the item changes every frame the key
                        // is held, for example 60 changes a second at 60 fps. Setting it to 0.08
                        // gives the same rate as up/down.
                        if (repeatInitialized && repeatTimer > repeatTimerOverride)   // If initial repeat delay has passed, and repeat timer has exceeded the repeatTimerOverride, change the menu item
                        {
                            repeatTimer %= repeatDelay;     // Reset the repeatTimer, using the modulo operator in case the timer has exceeded the repeatDelay multiple times (for low framerates).
                            View.HandleChangeItem(false);
                        }
                    }

                    if (Input.GetButtonDown(Control.MenuRight))
                    {
                        repeatTimer = 0.0f;
                        repeatInitialized = false;   // Reset the repeat timer and initial repeat delay for first time key press.
                        View.HandleChangeItem(true);
                    }
                    if (Input.GetButton(Control.MenuRight))
                    {
                        repeatTimer += delta;
                        if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                        {
                            repeatInitialized = true;
                            repeatTimer %= initialRepeatDelay;
                        }
                        if (repeatInitialized && repeatTimer > repeatTimerOverride)   // If initial repeat delay has passed, and repeat timer has exceeded the repeatTimerOverride, change the menu item
                        {
                            repeatTimer %= repeatDelay;     // Reset the repeatTimer, using the modulo operator in case the timer has exceeded the repeatDelay multiple times (for low framerates).
                            View.HandleChangeItem(true);
                        }
                    }
                }

                // PhoneSelect and PhoneCancel are not in enableControls, so they are disabled for
                // the game. The disabled-state read still sees them. The action fires on release.
                if (Input.GetDisabledButtonUp(Control.PhoneSelect))
                {
                    View.HandleActivate();
                }

                if (Input.GetDisabledButtonUp(Control.PhoneCancel))
                {
                    // Backing out of the multi-page menu leaves multi-page mode, so left/right
                    // return to changing item values; backing out of a menu opened from one of
                    // its items returns to it.
                    View.HandleBack();

                    // Unset our multipage menu once it is popped.
                    if (View.ActiveMenus < multipageDepth) multipageMenu = null;
                }

                // Only hides the menu. The stack is kept, so the next tap reopens where the player
                // left off, because the main menu is only built when the stack is empty.
                if (Input.GetButtonUp(Control.LookBackVehicle))
                {
                    menuOn = false;
                }
            }
            else
            {
                // Keypress handler, to hold key press:
                if (Input.GetButtonDown(Control.LookBackVehicle))
                {
                    // Measures how long the open key is held while the menu is closed.
                    timer = 0;
                }
                if (Input.GetButton(Control.LookBackVehicle))
                {
                    timer += delta;
                }

                // Only a tap shorter than 0.5 s opens the menu, so holding the key for its normal
                // game use does not. The menu never opens while the player is dead.
                if (Input.GetButtonUp(Control.LookBackVehicle) && timer < 0.5f && Game.Player.IsAlive)
                {
                    if(View.ActiveMenus == 0)
                    {
                        OpenMenu("QF Mod Menu");
                    }
                    menuOn = true;
                    playerControl = false;
                }
                // Runs every closed frame but acts only on the first one after the menu was open.
                if (!playerControl)
                {
                    playerControl = true;
                    Function.Call(Hash.DISPLAY_RADAR, true);
                    Function.Call((Hash)0x6F1554B0CC2089FA, false);
                }
            }
        }

        /// <summary>
        /// Create and register a new sub menu and add a `QFMenuButton` item to the main `ModMenu`.
        /// </summary>
        /// <param name="menuName">Name of the menu.</param>
        /// <param name="description">Description of the item displayed on the main `ModMenu`.</param>
        /// <param name="category">Category the menu falls within on the main `ModMenu`.</param>
        /// <param name="priority">Priority of the item, lower values show first.</param>
        /// <param name="menuItems">Array of menu items that the sub menu should display.</param>
        public static void AddSubMenu(string menuName, string description, string category, int priority, params IMenuItem[] menuItems)
        {
            // Wrap descriptions that are too long.
            description = WrapText(description);

            // Wrap description for sub items.
            foreach(IMenuItem menuItem in menuItems)
            {
                // Descriptions are overwritten in place. A null one becomes "".
                menuItem.Description = WrapText(menuItem.Description);
            }


            Menu menu = new Menu(menuName, menuItems);
            QFMenuButton menuButton = new QFMenuButton(menuName, description, () =>
            {
                // The name is looked up when the button is pressed, so a menu later replaced by
                // AddSubMenuItem is the one that opens.
                OpenMenu(menuName);
            });

            MainMenuItems.Add(new MainMenuItem()
            {
                category = category,
                menuItem = menuButton,
                priority = priority
            });

            // Dictionary.Add throws ArgumentException if menuName is already registered. The main
            // menu button above has already been added by then. Use AddSubMenuItem to append to an
            // existing menu.
            subMenus.Add(menuName, menu);
        }

        /// <summary>
        /// Add an item to a sub menu, creating the sub menu if it wasn't already there.
        /// </summary>
        /// <param name="menuName">The name of the sub menu. If a sub menu already exists with this name it will get added to.</param>
        /// <param name="description">Description of the item displayed on the main menu, ignored if the item already exists.</param>
        /// <param name="category">Category of the item displayed on the main menu, ignored if the item already exists.</param>
        /// <param name="priority">Priority of the item displayed on the main menu, ignored if the item already exists.</param>
        /// <param name="menuItem">The menu item to add to the sub menu.</param>
        public static void AddSubMenuItem(string menuName, string description, string category, int priority, IMenuItem menuItem)
        {
            // Check if our sub menu already exists.
            if (subMenus.ContainsKey(menuName))
            {
                // Get our existing list of items.
                List<IMenuItem> items = subMenus[menuName].Items;
                if (items == null) items = new List<IMenuItem>();

                // Add the new one. Wrap description, if provided.
                menuItem.Description = WrapText(menuItem.Description);

                items.Add(menuItem);

                // Create our new sub menu with the new list of items and set it in the collection of sub menus.
                Menu menu = new Menu(menuName, items.ToArray());
                // A new Menu replaces the entry. The main menu button picks it up by name. A menu
                // instance already on the view stack keeps showing its old items.
                subMenus[menuName] = menu;
            }
            else
            {
                // Description, category and priority are used only here, on first creation.
                AddSubMenu(menuName, description, category, priority, new IMenuItem[] { menuItem });
            }
        }

        /// <summary>
        /// Opens the specified menu and adds it to the current stack of active menus. If the menu name is 'QF Mod Menu' then the main `ModMenu` will be opened.
        /// </summary>
        /// <param name="menuName">The name of the menu to open.</param>
        public static void OpenMenu(string menuName)
        {
            // Open our main ModMenu if that's what we're trying to open.
            if(menuName == "QF Mod Menu")
            {
                // The first entry is a group title. Resetting to downward keeps any label skip
                // moving toward later items when the new menu selects its first entry.
                LastMove = true;

                // Build categories.
                Dictionary<string, List<MainMenuItem>> categories = new Dictionary<string, List<MainMenuItem>>();

                // Group our items by their category.
                foreach(MainMenuItem item in MainMenuItems)
                {
                    if(!categories.ContainsKey(item.category))
                    {
                        categories.Add(item.category, new List<MainMenuItem>());
                    }
                    categories[item.category].Add(item);
                }

                // Order our categories by their respective priority
                List<string> orderedCategories = new List<string>(categories.Keys.ToArray());
                // Known categories follow knownModulePriorities and unknown ones all rank
                // Int32.MaxValue, after them. For example {"Camera", "Misc", "Trainer"} sorts to
                // Trainer, Camera, Misc. List.Sort is not stable, so the order among unknown
                // categories is not guaranteed.
                orderedCategories.Sort(delegate(string a, string b) {
                    int indexA = Array.IndexOf(knownModulePriorities, a);
                    int indexB = Array.IndexOf(knownModulePriorities, b);

                    if (indexA == -1)
                    {
                        indexA = Int32.MaxValue;
                    }
                    if (indexB == -1)
                    {
                        indexB = Int32.MaxValue;
                    }

                    if (indexA < indexB)
                    {
                        return -1;
                    }
                    else if (indexA > indexB)
                    {
                        return +1;
                    }
                    else
                    {
                        return 0;
                    }
                });

                // Order our inner category lists by our priority parameter.
                string[] keys = categories.Keys.ToArray();
                for(int i = 0; i < categories.Count; i++)
                {
                    // The keys were copied to an array first because assigning through the indexer
                    // while enumerating Keys would throw. OrderBy is stable, so equal priorities
                    // keep registration order.
                    categories[keys[i]] = new List<MainMenuItem>(categories[keys[i]].OrderBy(o => o.priority));
                }

                // Create our new main menu list.
                List<IMenuItem> menuItems = new List<IMenuItem>();
                foreach(string category in orderedCategories)
                {
                    // Every category here has at least one item, so no title appears without
                    // entries under it.
                    menuItems.Add(new QFMenuGroupTitle(category)); // Create a menu group title to display which section we're in.
                    foreach(MainMenuItem item in categories[category])
                    {
                        menuItems.Add(item.menuItem);
                    }
                }

                Menu mainMenu = new Menu(menuName, menuItems.ToArray());
                // Pushed on top of whatever is already on the view stack.
                View.AddMenu(mainMenu);
            }
            else
            {
                // An unregistered name throws KeyNotFoundException.
                View.AddMenu(subMenus[menuName]);
            }
        }

        /// <summary>
        /// Takes a descriptio string and attempts to wrap it around "descriptionLineWidth" number of character per line.
        /// </summary>
        /// <param name="description">Description to wrap.</param>
        /// <returns>A string where lines are wrapped around descriptionLineWidth.</returns>
        private static string WrapText(string description)
        {
            // Null descriptions become "", so callers never store null.
            if (description == null) return "";
            
            // Strings of exactly 35 characters still take the split path below.
            if (description.Length < descriptionLineWidth)
            {
                return description;
            }

            // Splits on single spaces only. Existing line breaks are not counted, and consecutive
            // spaces keep empty words, so double spaces survive.
            string[] split = description.Split(' ');
            string wrappedDescription = "";
            int charCount = 0;

            for(var i = 0; i < split.Length; i++)
            {
                charCount += split[i].Length;

                // The joining space is counted only after this check, so a line can reach 36
                // characters: 30 + a 5-letter word passes, then the space makes 36. A word over 35
                // stays unbroken on its own line. If the first word is that long, the result
                // begins with a line break.
                if(charCount > descriptionLineWidth)
                {
                    wrappedDescription += "\n";
                    charCount = split[i].Length;
                }
                else if(i > 0)
                {
                    wrappedDescription += " ";
                    charCount++;
                }
                wrappedDescription += split[i];
            }

            return wrappedDescription;
        }

        /// <summary>
        /// Adds a new `IMenuItem` to the main `ModMenu`.
        /// </summary>
        /// <param name="mainMenuItem">Reference to the menu item.</param>
        /// <param name="category">Category the item falls within.</param>
        /// <param name="priority">Priority of the item, lower values show first.</param>
        public static void AddMainMenuItem(IMenuItem mainMenuItem, string category, int priority = 0)
        {
            // Wrap the description, if it's too long.
            mainMenuItem.Description = WrapText(mainMenuItem.Description);
            
            MainMenuItems.Add(new MainMenuItem()
            {
                category = category,
                menuItem = mainMenuItem,
                priority = priority
            });
        }

        /// <summary>
        /// Adds the specified menu to the active menu stack and visable area.
        /// </summary>
        /// <param name="menu">The menu to add.</param>
        public static void AddMenu(Menu menu)
        {
            View.AddMenu(menu);
        }

        /// <summary>
        /// Adds a multi-page menu, that is - a menu which can scroll through pages of X number of items.
        /// </summary>
        /// <param name="title">The name/title of the menu.</param>
        /// <param name="allMenuItems">ALL the items for this menu, this will be broken into pages.</param>
        /// <param name="numPerPage">Number of items per page.</param>
        public static void AddMultiPageMenu(string title, IMenuItem[] allMenuItems, int numPerPage)
        {
            // Don't use the multipage menu if we are not going to use more than a single page.
            if(allMenuItems.Length < numPerPage)
            {
                AddMenu(new Menu(title, allMenuItems));
                return;
            }

            // Initialize our variables for keeping track of multi-page menu items.
            itemsPerPage = numPerPage;
            multipageMenuTitle = title;

            // Make a copy of our entire list of items we plan to include in the multi-page menu.
            allMultipageItems = new IMenuItem[allMenuItems.Length];
            // The copy keeps later changes to the caller's array out of the pages.
            Array.Copy(allMenuItems, allMultipageItems, allMenuItems.Length);

            // For example, 25 items at 10 per page gives 3 pages, the last holding 5.
            totalPages = (int)Math.Ceiling(((float)allMenuItems.Length / numPerPage));

            // Initialize a new menu reference with only the amount of items that will be on the first page.
            currentPage = 0;

            // The first page is always full, since Length is at least numPerPage here.
            currentMultipageItems = new IMenuItem[itemsPerPage];
            Array.Copy(allMenuItems, 0, currentMultipageItems, 0, itemsPerPage);

            // The title shows the page, for example "Title (1/3)".
            multipageMenu = new Menu(multipageMenuTitle + " (" + (currentPage + 1) + "/" + totalPages + ")", currentMultipageItems);
            
            // Add this menu to the viewport.
            View.AddMenu(multipageMenu);
            multipageDepth = View.ActiveMenus;
        }

        /// <summary>
        /// Change the current page for the multi-page menu.
        /// </summary>
        /// <param name="dir">Direction to change the menu by.</param>
        public void ChangePage(int dir)
        {
            // Change our currentPage while preventing upper and lower bounds.
            currentPage += dir;
            // Pages are clamped, not wrapped. At either end the same page is rebuilt and pushed
            // again.
            if (currentPage < 0) currentPage = 0;
            if (currentPage >= totalPages) currentPage = totalPages - 1;

            // Copy our new segment of menu items into a new multipageMenu.
            int numItems = Math.Min(itemsPerPage, allMultipageItems.Length - (currentPage * itemsPerPage));

            currentMultipageItems = new IMenuItem[numItems];
            Array.Copy(allMultipageItems, currentPage * itemsPerPage, currentMultipageItems, 0, numItems);

            // Pop off the last instance of 'multipageItems'.
            View.PopMenu();

            multipageMenu = new Menu(multipageMenuTitle + " (" + (currentPage + 1) + "/" + totalPages + ")", currentMultipageItems);
            View.AddMenu(multipageMenu);
        }
    }
}
