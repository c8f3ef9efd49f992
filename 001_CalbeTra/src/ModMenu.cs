/*
 * Runs a menu system driven by a per-frame tick. A short tap of the look-behind control opens a
 * root menu. While any menu is open, the tick disables every game control not listed in
 * enableControls, hides the radar, and turns the menu controls into View navigation calls with
 * hold-to-repeat timing. Other scripts register content through the static Add methods, which fill
 * the shared subMenus dictionary and mainMenuItems list. OpenMenu rebuilds the root menu from
 * those each time it opens. The constructor sets the static instance, so menus can only be pushed
 * after the script exists, and a single paged menu keeps its state in static fields that OnTick
 * and ChangePage share.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Control = GTA.Control;
using Menu = GTA.Menu;

public class ModMenu : Script
{
    /// <summary>
    /// Category order at the top of the root menu; OpenMenu sorts any category not in this array
    /// after all listed ones.
    /// </summary>
    public static string[] knownModulePriorities = { "Trainer", "Player Mods", "Weapon Mods", "World Mods", "Camera" };
    public static Color GroupTitleBgColor = Color.FromArgb(200, 35, 45, 69);
    public static Color GroupTitleTextColor = Color.FromArgb(255, 200, 202, 201);

    /// <summary>
    /// Seconds between repeated steps once a held button has passed initialRepeatDelay.
    /// </summary>
    private const float repeatDelay = 0.08f;
    /// <summary>
    /// Seconds a button must be held before auto-repeat starts; the first step happens on the press
    /// itself.
    /// </summary>
    private const float initialRepeatDelay = 0.45f;
    /// <summary>
    /// Target line width in characters for WrapText; descriptions shorter than this are left
    /// unwrapped.
    /// </summary>
    private const int descriptionLineWidth = 35;

    /// <summary>
    /// One repeat state is shared by all four directions, and a fresh press of any direction resets
    /// it.
    /// </summary>
    private bool repeatInitialized;
    private float repeatTimer;

    /// <summary>
    /// Keyed by menu name and filled with Dictionary.Add, so registering an existing name throws
    /// ArgumentException.
    /// </summary>
    public static Dictionary<string, Menu> subMenus = new Dictionary<string, Menu>();
    /// <summary>
    /// Root menu entries with their category and priority; OpenMenu groups and orders them on every
    /// open.
    /// </summary>
    public static List<MainMenuItem> mainMenuItems = new List<MainMenuItem>();
    public static Viewport instance;
    /// <summary>
    /// Seconds the look-behind control has been held while no menu is open, used to tell a tap from
    /// a hold.
    /// </summary>
    private float timer;

	/// <summary>
	/// Passes an empty coloured part and a 4-second duration.
	/// </summary>
	public static void ShowStatusText(string text)
    {
        ShowStatusText(text, "", 4.0f);
    }

    /// <summary>
    /// Appends a blue "On" or red "Off" using the game's tilde colour codes; duration is in seconds
    /// and becomes milliseconds, e.g. 4.0 gives 4000.
    /// </summary>
    public static void ShowStatusText(string text, bool active, float duration = 4.0f)
    {
        string activeText = active ? "~b~ On" : "~r~ Off";

        UI.ShowSubtitle(text + activeText, (int)Math.Round(duration * 1000.0f));
    }

    public static void ShowStatusText(string text, string coloredPart, float duration = 4.0f)
    {
        UI.ShowSubtitle(text + "~b~ " + coloredPart, (int)Math.Round(duration * 1000.0f));
    }

    /// <summary>
    /// False while the menu holds the controls; the first tick after all menus close restores the
    /// radar and the native state, then sets it back to true.
    /// </summary>
    private bool playerControl = true;
    /// <summary>
    /// Built once in the constructor as every Control value not found in enableControls.
    /// </summary>
    private Control[] disableControls;
    /// <summary>
    /// Controls left working while a menu is open, so the player can still move, drive, fly and
    /// aim.
    /// </summary>
    private Control[] enableControls = new Control[] {
        Control.MenuUp, Control.MenuDown, Control.MenuLeft, Control.MenuRight,
        Control.LookBackVehicle, Control.LookZoom, Control.LookLeftRight, Control.LookUpDown, Control.MenuSelect, Control.MenuCancel,
        Control.MoveLeftright, Control.Pause, Control.MoveUpDown, Control.MoveUp, Control.MoveDown, Control.MoveLeft, Control.MoveRight,
        Control.EnterVehicle, Control.Fire, Control.Aim, Control.Special, Control.SpecialSecond, Control.Dive, Control.Cover, Control.Stealth,
        Control.WeaponInSlotNext,Control.WeaponInSlotPrevious,Control.WeaponNext,Control.WeaponPrevious,Control.WeaponWheel,Control.Zoom,
        Control.ZoomIn,Control.ZoomOut,
        Control.Reload, Control.AccurateAim, Control.WeaponSlotUnarmed, Control.MeleeAlt, Control.WeaponSlotPistol, Control.WeaponSlotShotgun,
        Control.WeaponSlotSMG, Control.WeaponSlotAssault, Control.WeaponSlotSniper, Control.WeaponSlotHeavy, Control.WeaponSlotGrenade,
        Control.SteerLeftRight, Control.SteerLeft, Control.SteerRight, Control.DrivebyAim, Control.DrivebyFire,
        Control.PassengerAim, Control.PassengerFire, Control.Accelerate, Control.Brake, Control.ExitVehicle, Control.Handbrake, Control.BikeJump, Control.Horn,
        Control.WeaponNextVehicle, Control.WeaponPreviousVehicle, Control.MouseDrive, Control.BikeFrontBrake, Control.BikeBackBreak,
        Control.VehAimDown, Control.VehAimLeft, Control.VehAimRight, Control.VehAimUp,
        Control.JumpSpeedUp, Control.JumpSpeedDown, Control.JumpSpeedUpDown, Control.WeaponWheelUpDown, Control.WeaponWheelLeftRight,
        Control.AirThrottleDown, Control.AirThrottleUp, Control.AirLeft, Control.AirRight, Control.AirRollLR,
        Control.AirRollLeft, Control.AirRollRight, Control.AirPitchBackward, Control.AirPitchForward, Control.AirPitchFrontBack,
        Control.AirLandingGear, Control.AirWeaponCamera, Control.AirMouseDrive,
        Control.SubLeft, Control.SubLeft, Control.SubRight, Control.SubPitchFrontBack,
        Control.SubPitchForward, Control.SubPitchBackward, Control.SubThrottleDown, Control.SubThrottleUp, Control.SubUp,
        Control.SubHardLeft, Control.SubHardRight,Control.SubMouseDrive,
        Control.ChuteDetach, Control.ChuteLeftRight, Control.ChuteLeft, Control.ChuteRight, Control.ChuteForwardBackward,
        Control.ChuteForward, Control.ChuteBackward, Control.ChuteHardLeft, Control.ChuteHardRight, Control.ChuteFineControl
    };

    public ModMenu()
    {
        // All six navigation keys are set to Keys.None; navigation is read from game controls in
        // OnTick instead.
        this.ActivateKey = Keys.None;
        this.LeftKey = Keys.None;
        this.RightKey = Keys.None;
        this.UpKey = Keys.None;
        this.DownKey = Keys.None;
        this.BackKey = Keys.None;

        this.Tick += OnTick;
        // An interval of 0 makes OnTick run on every script tick.
        this.Interval = 0;
        instance = this.View;
        
        instance.MenuPosition = new System.Drawing.Point(10, 10);
        
        // initialize list of control actions that HAVE to be disabled
        List<Control> tempDisableControls = new List<Control>();
        // Each enum value is checked against enableControls with a linear search; this runs once,
        // at construction.
        foreach(Control _control in (Control[])Enum.GetValues(typeof(Control)))
        {
            if(Array.IndexOf(enableControls, _control) != -1)
            {
                continue;
            }
            tempDisableControls.Add(_control);
        }
        disableControls = tempDisableControls.ToArray();

    }

    private void OnTick(object sender, EventArgs eventArgs)
    {
        // Frame time divided by Core.TimeScale serves as the clock for both hold-to-repeat and the
        // tap timer.
        float time = Game.LastFrameTime / Core.TimeScale;

        if (this.View.ActiveMenus > 0)
        {
            playerControl = false;
            // switch off all disabled controls so player has no effect on game world
            foreach (Control _control in disableControls)
            {
                // A disabled control action only stays disabled for the current frame, so the
                // whole list is disabled again on every tick.
                Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)_control, true);
            }

            // This native hash is called with true while menus are open and with false when
            // control is restored below.
            Function.Call((Hash)0x6F1554B0CC2089FA, true);
            Function.Call(Hash.DISPLAY_RADAR, false);

            // Death or arrest closes every menu and clears the paged-menu state, so left and right
            // go back to changing item values.
            if (!Game.Player.IsAlive || Function.Call<bool>(Hash.IS_PLAYER_BEING_ARRESTED, Game.Player, true))
            {
                this.View.CloseAllMenus();
                multipageMenu = null;
            }

            //menu navigation
            if (Input.GetButtonDown(Control.MenuDown))
            {
                // A fresh press moves once at once and restarts the repeat clock.
                repeatTimer = 0.0f;
                repeatInitialized = false;
                // Records the direction of the last move in the public static lastMove, where true
                // means down.
                lastMove = true;
                View.HandleChangeSelection(true);
            }

            if (Input.GetButton(Control.MenuDown))
            {
                repeatTimer += time;

                // Example: held until the timer reads 0.46, it becomes 0.01 after the 0.45 delay
                // is removed; after that it steps each time the timer exceeds 0.08 and keeps the
                // remainder, about twelve steps a second.
                if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                {
                    repeatInitialized = true;
                    repeatTimer %= initialRepeatDelay;
                }

                if (repeatInitialized && repeatTimer > repeatDelay)
                {
                    repeatTimer %= repeatDelay;
                    View.HandleChangeSelection(true);
                }
            }

            if (Input.GetButtonDown(Control.MenuUp))
            {
                repeatTimer = 0.0f;
                repeatInitialized = false;
                lastMove = false;
                View.HandleChangeSelection(false);
            }

            if (Input.GetButton(Control.MenuUp))
            {
                repeatTimer += time;

                if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                {
                    repeatInitialized = true;
                    repeatTimer %= initialRepeatDelay;
                }

                if (repeatInitialized && repeatTimer > repeatDelay)
                {
                    repeatTimer %= repeatDelay;
                    View.HandleChangeSelection(false);
                }
            }

            // While a paged menu is on top, left and right flip pages instead of changing item
            // values.
            if (multipageMenu != null && View.ActiveMenus == multipageDepth)
            {
                if (Input.GetButtonDown(Control.MenuRight))
                {
                    // A press flips the page at once; holding repeats with the same timing as
                    // vertical movement.
                    repeatTimer = 0.0f;
                    repeatInitialized = false;
                    ChangePage(1);
                }

                if (Input.GetButton(Control.MenuRight))
                {
                    repeatTimer += time;

                    if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                    {
                        repeatInitialized = true;
                        repeatTimer %= initialRepeatDelay;
                    }

                    if (repeatInitialized && repeatTimer > repeatDelay)
                    {
                        repeatTimer %= repeatDelay;
                        ChangePage(1);
                    }
                }

                if (Input.GetButtonDown(Control.MenuLeft))
                {
                    repeatTimer = 0.0f;
                    repeatInitialized = false;
                    ChangePage(-1);
                }

                if (Input.GetButton(Control.MenuLeft))
                {
                    repeatTimer += time;

                    if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                    {
                        repeatInitialized = true;
                        repeatTimer %= initialRepeatDelay;
                    }

                    if (repeatInitialized && repeatTimer > repeatDelay)
                    {
                        repeatTimer %= repeatDelay;
                        ChangePage(-1);
                    }
                }
            }
            else
            {
                if (Input.GetButtonDown(Control.MenuLeft))
                {
                    repeatTimer = 0.0f;
                    repeatInitialized = false;
                    View.HandleChangeItem(false);
                }

                if (Input.GetButton(Control.MenuLeft))
                {
                    repeatTimer += time;

                    if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                    {
                        repeatInitialized = true;
                        repeatTimer %= initialRepeatDelay;
                    }

                    // Value changes compare against repeatTimerOverride rather than repeatDelay,
                    // so other code can set this rate; at its starting value of -1, any held time
                    // passes the check.
                    if (repeatInitialized && repeatTimer > repeatTimerOverride)
                    {
                        repeatTimer %= repeatDelay;
                        View.HandleChangeItem(false);
                    }
                }

                if (Input.GetButtonDown(Control.MenuRight))
                {
                    repeatTimer = 0.0f;
                    repeatInitialized = false;
                    View.HandleChangeItem(true);
                }

                if (Input.GetButton(Control.MenuRight))
                {
                    repeatTimer += time;

                    if (!repeatInitialized && repeatTimer >= initialRepeatDelay)
                    {
                        repeatInitialized = true;
                        repeatTimer %= initialRepeatDelay;
                    }

                    if (repeatInitialized && repeatTimer > repeatTimerOverride)
                    {
                        repeatTimer %= repeatDelay;
                        View.HandleChangeItem(true);
                    }
                }
            }

            // PhoneSelect and PhoneCancel are not in enableControls, so they are disabled each
            // tick and must be read with GetDisabledButtonUp; both act on release.
            if (Input.GetDisabledButtonUp(Control.PhoneSelect))
            {
                View.HandleActivate();
            }

            if (Input.GetDisabledButtonUp(Control.PhoneCancel))
            {
                View.HandleBack();
                // Backing out of the paged menu drops its state, so left and right return to
                // changing item values.
                if (View.ActiveMenus < multipageDepth) multipageMenu = null;
            }

            // Releasing look-behind while a menu is open closes the whole stack.
            if (Input.GetButtonUp(Control.LookBackVehicle))
            {
                View.CloseAllMenus();
                multipageMenu = null;
            }
        }
        else
        {
            // open mod menu if button is just pressed
            if (Input.GetButtonDown(Control.LookBackVehicle))
            {
                // A fresh press starts timing the hold so a short tap can be told apart from a
                // longer hold.
                this.timer = 0f;
            }

            if (Input.GetButton(Control.LookBackVehicle))
            {
                this.timer += time;
            }

            // Only a release within 0.5 seconds of the press opens the root menu, and only while
            // the player is alive.
            if (Input.GetButtonUp(Control.LookBackVehicle) && this.timer < 0.5f && Game.Player.IsAlive)
            {
                OpenMenu("QF Mod Menu");
                playerControl = false;
            }

            // restore original player control and world state
            if (!playerControl)
            {
                playerControl = true;
                Function.Call(Hash.DISPLAY_RADAR, true);
                Function.Call((Hash)0x6F1554B0CC2089FA, false);
            }
        }
    }

    /// <summary>
    /// Wraps the descriptions of the given items in place, builds their menu, and adds a root
    /// button that opens it by name. The root entry is added before subMenus.Add, so a duplicate
    /// name leaves that entry in the list and then throws.
    /// </summary>
    public static void AddSubMenu(string menuName, string description, string category, int priority, IMenuItem[] menuItems)
    {
        description = WrapText(description);

        foreach(IMenuItem menuItem in menuItems)
        {
            menuItem.Description = WrapText(menuItem.Description);
        }

        Menu submenu = new Menu(menuName, menuItems);
        SetDefaultMenuProperties(submenu);

        MainMenuItem mainMenuItem = new MainMenuItem
        {
            category = category,
            menuItem = new QFMenuButton(menuName, description, () =>
            {
                OpenMenu(menuName);

                return;
            }),
            priority = priority
        };

        mainMenuItems.Add(mainMenuItem);
        subMenus.Add(menuName, submenu);
    }

    /// <summary>
    /// The first call for a name creates the submenu and its root button; later calls ignore
    /// description, category and priority. They build a new Menu from the existing items plus the
    /// new one and replace the dictionary entry.
    /// </summary>
    public static void AddSubMenuItem(string menuName, string description, string category, int priority, IMenuItem menuItem)
    {
        menuItem.Description = WrapText(menuItem.Description);

        if (!subMenus.ContainsKey(menuName))
        {
            QFMenuButton mainMenuButton = new QFMenuButton(menuName, description, () =>
            {
                OpenMenu(menuName);
            });

            Menu subMenu = new Menu(menuName, new[] { menuItem });
            
            SetDefaultMenuProperties(subMenu);

            mainMenuItems.Add(new MainMenuItem
            {
                category = category,
                menuItem = mainMenuButton,
                priority = priority
            });
            subMenus.Add(menuName, subMenu);
            return;
        }

        List<IMenuItem> subMenuItems = subMenus[menuName].Items;
        subMenuItems.Add(menuItem);

        Menu menu = new Menu(menuName, subMenuItems.ToArray());
        SetDefaultMenuProperties(menu);
        subMenus[menuName] = menu;
    }

    /// <summary>
    /// Shared look for every menu built here; all menus pushed through this class get it first.
    /// </summary>
    public static void SetDefaultMenuProperties(Menu menu)
    {
        menu.ItemHeight = 27;
        menu.HeaderHeight = 35;
        menu.FooterHeight = 45;
        menu.FooterTextScale = 0.45f;
        menu.HeaderTextScale = 0.65f;
        menu.ItemTextScale = 0.45f;
        menu.TextOffset = new System.Drawing.Point(8, 2);

        menu.ItemTextCentered = false;
        menu.FooterCentered = true;
        menu.HeaderCentered = true;

        menu.FooterColor = Color.FromArgb(180, 0, 168, 255);
        menu.HeaderColor = Color.FromArgb(180, 0, 168, 255);

        menu.FooterTextColor = Color.White;

        menu.SelectedItemColor = Color.White;
        menu.SelectedTextColor = Color.Black;
        menu.UnselectedItemColor = Color.FromArgb(150, 0, 0, 0);
        menu.UnselectedTextColor = Color.White;

        menu.HeaderFont = GTA.Font.ChaletComprimeCologne;
        menu.FooterFont = GTA.Font.ChaletComprimeCologne;
        menu.ItemFont = GTA.Font.ChaletComprimeCologne;
    }

    /// <summary>
    /// The root name rebuilds the root menu from mainMenuItems on every open, so items registered
    /// later appear next time. Any other name must already be in subMenus, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    public static void OpenMenu(string menuName)
    {
        if (menuName == "QF Mod Menu")
        {
            lastMove = true;

            Dictionary<string, List<MainMenuItem>> subCategories = new Dictionary<string, List<MainMenuItem>>();

            foreach (MainMenuItem mainMenuItem in mainMenuItems)
            {
                if (!subCategories.ContainsKey(mainMenuItem.category))
                {
                    subCategories.Add(mainMenuItem.category, new List<MainMenuItem>());
                }

                subCategories[mainMenuItem.category].Add(mainMenuItem);
            }

            // Sort the modules
            List<string> sortedCategories = new List<string>(subCategories.Keys.ToArray());
            // Unknown categories all get int.MaxValue and compare equal, and List.Sort is not
            // stable, so their relative order is not guaranteed.
            sortedCategories.Sort((a, b) =>
            {
                int aPrio = Array.IndexOf(knownModulePriorities, a), bPrio = Array.IndexOf(knownModulePriorities, b);

                if (aPrio == -1)
                {
                    aPrio = int.MaxValue;
                }
                if (bPrio == -1)
                {
                    bPrio = int.MaxValue;
                }

                if (aPrio < bPrio)
                {
                    return -1;
                }

                if (aPrio > bPrio)
                {
                    return 1;
                }

                return 0;
            });

            // Sort the Maps
            string[] categories = subCategories.Keys.ToArray();
            // OrderBy is stable, so entries with equal priority keep their registration order
            // inside a category.
            for (int i = 0; i < subCategories.Count; i++)
            {
                subCategories[categories[i]] = new List<MainMenuItem>(subCategories[categories[i]].OrderBy(o => o.priority));
            }

            // Add Maps to main menu
            List<IMenuItem> newMainMenuItems = new List<IMenuItem>();
            foreach (string categoryKey in sortedCategories)
            {
                // Each category starts with a group title row, followed by its entries.
                newMainMenuItems.Add(new QFMenuGroupTitle(categoryKey));

                foreach (MainMenuItem mainMenuItem in subCategories[categoryKey])
                {
                    newMainMenuItems.Add(mainMenuItem.menuItem);
                }
            }

            Menu mainMenu = new Menu(menuName, newMainMenuItems.ToArray());
            SetDefaultMenuProperties(mainMenu);
            // A new root Menu is pushed on each open rather than reusing an earlier one.
            instance.AddMenu(mainMenu);
        }
        else
        {
            instance.AddMenu(subMenus[menuName]);
        }
    }

    /// <summary>
    /// Splits on spaces and adds words greedily; a word that would push the running count past 35
    /// starts a new line. Example: two 20-letter words give 20, then 40 &gt; 35, so the result is
    /// word, newline, word. Null becomes an empty string.
    /// </summary>
    private static string WrapText(string description)
    {
        if (description == null)
        {
            return "";
        }

        if (description.Length < descriptionLineWidth)
        {
            return description;
        }

        string[] original = description.Split(' ');
        string newString = "";
        int lineLength = 0;

        for (int i = 0; i < original.Length; i++)
        {
            lineLength += original[i].Length;

            if (lineLength > descriptionLineWidth)
            {
                newString += "\n";
                // The new line's count starts with the word that moved down; the space is counted
                // only when a word stays on the same line.
                lineLength = original[i].Length;
            }
            else
            {
                if (i != 0)
                {
                    newString += " ";
                    lineLength += 1;
                }
            }
            
            newString += original[i];
        }
        return newString;
    }

    /// <summary>
    /// Adds an item straight to the root menu without a submenu; it shows on the next OpenMenu.
    /// </summary>
    public static void AddMainMenuItem(IMenuItem mainMenuItem, string category, int priority)
    {
        mainMenuItem.Description = WrapText(mainMenuItem.Description);

        mainMenuItems.Add(new MainMenuItem
        {
            category = category,
            menuItem = mainMenuItem,
            priority = priority
        });
    }

    /// <summary>
    /// Applies the shared style, then pushes the menu on top of the open stack.
    /// </summary>
    public static void AddMenu(Menu menu)
    {
        SetDefaultMenuProperties(menu);
        instance.AddMenu(menu);
    }

    /// <summary>
    /// Threshold for repeated left and right value changes in OnTick; public so other code can set
    /// the rate.
    /// </summary>
    public static float repeatTimerOverride = -1f;
    
    /// <summary>
    /// The paged-menu fields below are static, so only one paged menu is tracked at a time, and a
    /// new call replaces the previous state.
    /// </summary>
    static bool inMultipageMenu = false;
    static int itemsPerPage;
    static Menu multipageMenu;
    /// <summary>
    /// How many menus are open while the paged menu is on top.
    /// </summary>
    static int multipageDepth;
    /// <summary>
    /// Copy of every item; ChangePage cuts each page from this array.
    /// </summary>
    static IMenuItem[] allMultipageItems;
    static IMenuItem[] currentMultipageItems;
    static int currentPage;
    static int totalPages;
    static string multipageMenuTitle;
    
    public static bool lastMove = false;

    /// <summary>
    /// With fewer items than numPerPage, a plain menu is pushed and no paging state is set.
    /// Example: 25 items at 10 per page give ceil(2.5) = 3 pages, and the first shows items 0 to 9
    /// titled "(1/3)". The stack depth is recorded after the push so OnTick knows when the paged
    /// menu is on top.
    /// </summary>
    public static void AddMultiPageMenu(string title, IMenuItem[] allMenuItems, int numPerPage)
    {
        if (allMenuItems.Length < numPerPage)
        {
            AddMenu(new Menu(title, allMenuItems));
            return;
        }

        itemsPerPage = numPerPage;
        multipageMenuTitle = title;


        allMultipageItems = new IMenuItem[allMenuItems.Length];

        Array.Copy(allMenuItems, allMultipageItems, allMenuItems.Length);
        totalPages = (int)Math.Ceiling((float)allMenuItems.Length / numPerPage);
        currentPage = 0;

        currentMultipageItems = new IMenuItem[itemsPerPage];
        Array.Copy(allMenuItems, 0, currentMultipageItems, 0, itemsPerPage);

        multipageMenu = new Menu(multipageMenuTitle + " (" + (currentPage + 1) + "/" + totalPages + ")", currentMultipageItems);
        SetDefaultMenuProperties(multipageMenu);
        instance.AddMenu(multipageMenu);
        multipageDepth = instance.ActiveMenus;
    }

    /// <summary>
    /// Moves by dir pages, clamped to the first and last page; at an edge it still rebuilds the
    /// same page. Example: with 25 items, 10 per page, page index 2 holds min(10, 25 - 20) = 5
    /// items, copied from index 20.
    /// </summary>
    public void ChangePage(int dir)
    {
        currentPage += dir;

        if (currentPage < 0)
        {
            currentPage = 0;
        }

        if (currentPage >= totalPages)
        {
            currentPage = totalPages - 1;
        }

        int numItems = Math.Min(itemsPerPage, allMultipageItems.Length - (currentPage * itemsPerPage));
        currentMultipageItems = new IMenuItem[numItems];

        Array.Copy(allMultipageItems, currentPage * itemsPerPage, currentMultipageItems, 0, numItems);

        // OnTick calls this only while the paged menu is on top, so popping and re-adding swaps
        // the page at the same depth.
        instance.PopMenu();

        multipageMenu = new Menu(multipageMenuTitle + " (" + (currentPage + 1) + "/" + totalPages + ")", currentMultipageItems);
        SetDefaultMenuProperties(multipageMenu);
        instance.AddMenu(multipageMenu);
    }

    public int currentMaskValue = 0;
}
