/*
 * Builds a Misc submenu holding a button that calls a native and a toggle that stores its state in
 * Active and shows a status note, then calls another native from Update on every frame.
 */
using GTA;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace QFTrainer
{
    public class MiscFeatures : CoreScript
    {
        public bool hudHidden = false;

        public MiscFeatures()
        {
            MainMenu.AddSubMenu("Misc", "Miscellenous features that don't fit anywhere else.", "Trainer", 5, new IMenuItem[]
            {
                new QFMenuButton("Next Radio Track", "Skip the current radio track if you can hear one", delegate()
                {
                    // The native runs only while the player's character is in a vehicle; otherwise
                    // the press does nothing.
                    if (Game.Player.Character.IsInVehicle())
                    {
                        Function.Call((Hash)0x6DDBBDD98E2E9C25);
                    }
                }),
                new QFMenuToggle("Hide HUD", "Toggles showing the radar / weapon display etc.", Active, delegate(bool b)
                {
                    // Active also gave the toggle its starting state when the menu was built.
                    Active = b;
                    MainMenu.ShowStatusText("HUD Hidden", Active, 4f);
                })
            });
        }

        public override void Update(float dt)
        {
            Function.Call((Hash)0x719FF505F097FD20);
        }
    }
}
