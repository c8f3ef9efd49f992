/*
 * Adds a Misc trainer submenu with a radio-skip button and a HUD toggle, and hides the HUD and
 * radar during Update.
 */
using GTA;
using GTA.Native;


public class MiscFeatures : CoreScript
{
    public MiscFeatures()
    {
        ModMenu.AddSubMenu("Misc", 
            "Miscellenous features that don't fit anywhere else.", 
            "Trainer", 
            5,
            new QFMenuButton("Next Radio Track", "Skip the current radio track if you can hear one", () =>
            {
                // On foot the button does nothing; the skip native is called only inside a
                // vehicle.
                if (Game.Player.Character.IsInVehicle())
                {
                    Function.Call(Hash.SKIP_RADIO_FORWARD);
                }
            }),
            new QFMenuToggle("Hide HUD", "Toggles showing the radar / weapon display etc.", Active, (b) =>
            {
                Active = b;
                ModMenu.ShowStatusText("HUD Hidden", Active, 4.0f);
            })
        );
    }

    public bool hudHidden = false;

    public override void Update(float dt)
    {
        // This native hides the HUD for the current frame only, so it must repeat on each Update.
        Function.Call(Hash.HIDE_HUD_AND_RADAR_THIS_FRAME);
    }
}
