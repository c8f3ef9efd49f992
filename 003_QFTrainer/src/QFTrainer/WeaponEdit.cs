/*
 * Registers a Weapon submenu whose button hands the player every weapon and whose toggles set five
 * flags, and Update reads those flags and reapplies each effect on every call. Fire ammo,
 * explosive ammo and explosive melee use per-frame natives, so they are reissued on each Update
 * while enabled. Vehicle rockets fire a pair of rockets forward from the car's front corners while
 * the select-next-weapon control is held, throttled through lastShotTime.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace QFTrainer
{
    public class WeaponEdit : CoreScript
    {
        /// <summary>
        /// Toggle state written only by the menu lambdas and read in every Update; each effect is
        /// applied while its flag is true and simply stops being applied once it is false.
        /// </summary>
        bool noReload = false;
        bool fireAmmo = false;
        bool explosiveAmmo = false;
        bool explosiveMelee = false;
        bool vehicleRockets = false;

        /// <summary>
        /// Game.GameTime in milliseconds of the last rocket pair; a new pair needs GameTime to pass
        /// lastShotTime + 150, so after a pair at 10000 the next can fire from 10151.
        /// </summary>
        int lastShotTime = 0;

        public WeaponEdit()
        {
            Active = true;

            // Each toggle starts from the field's current value, and its lambda stores the new
            // value before showing the status text.
            MainMenu.AddSubMenu
            (
                "Weapon", 
                "Get all the weapons, enable fire punch, exploding rounds, etc.", 
                "Trainer",
                2,
                new QFMenuButton("All Weapons", "Gives the player all weapons", GiveAllWeapons),
                new QFMenuToggle("No Reload", "Infinite Ammo & No Reloading", noReload, b => { noReload = b; MainMenu.ShowStatusText("No Reload", noReload, 4); }),
                new QFMenuToggle("Fire Ammo", "Enables Incendiary Rounds", fireAmmo, b => { fireAmmo = b; MainMenu.ShowStatusText("Fire Ammo", fireAmmo, 4); }),
                new QFMenuToggle("Explosive Ammo", "Enables Explosive Rounds", explosiveAmmo, b => { explosiveAmmo = b; MainMenu.ShowStatusText("Explosive Ammo", explosiveAmmo, 4); }),
                new QFMenuToggle("Explosive Melee", "Enables Explosive Punches And Melee Attacks", explosiveMelee, b => { explosiveMelee = b; MainMenu.ShowStatusText("Explosive Melee", explosiveMelee, 4); }),
                new QFMenuToggle("Vehicle Rockets", "Use change weapon to fire Rockets from vehicles", vehicleRockets, b => { vehicleRockets = b; MainMenu.ShowStatusText("Vehicle Rockets", vehicleRockets, 4); })
            );
        }
        public override void Update(float dt)
        {
            // Skips every effect while the player ped does not exist, so none of the calls below
            // target a missing entity.
            if (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Game.Player.Character))
                return;

            if (noReload)
            {
                if (Game.Player.Character.Weapons.Current.IsPresent)
                {
                    // Refills the reserve to MaxAmmo on every call so the count never drops, and
                    // the clip is topped up as well, which removes reloading.
                    Game.Player.Character.Weapons.Current.Ammo = Game.Player.Character.Weapons.Current.MaxAmmo;
                    // The clip is only filled when the weapon reports a positive MaxAmmo; with
                    // zero it is left as it is.
                    if (Game.Player.Character.Weapons.Current.MaxAmmo > 0)
                        Game.Player.Character.Weapons.Current.AmmoInClip = Game.Player.Character.Weapons.Current.MaxAmmoInClip;
                }
            }

            if (fireAmmo)
            {
                Function.Call(Hash.SET_FIRE_AMMO_THIS_FRAME, Game.Player);
            }

            if (explosiveAmmo)
            {
                Function.Call(Hash.SET_EXPLOSIVE_AMMO_THIS_FRAME, Game.Player);
            }

            if (explosiveMelee)
            {
                Function.Call(Hash.SET_EXPLOSIVE_MELEE_THIS_FRAME, Game.Player);
            }

            if (vehicleRockets)
            {
                // All four conditions must hold: the button held, more than 150 ms since the last
                // pair, the player in a vehicle and able to control the character. Holding the
                // button therefore repeats a pair about every 150 ms.
                if (Input.GetButton(CalbeTra.Control.WeaponNextVehicle) && lastShotTime + 150 < Game.GameTime && Game.Player.Character.IsInVehicle() && Game.Player.CanControlCharacter)
                {
                    var vehicle = Game.Player.Character.CurrentVehicle;

                    // vmax is the model's maximum corner; its X and Y place the start points
                    // beyond the sides and front of the body.
                    vehicle.Model.GetDimensions(out Vector3 vmin, out Vector3 vmax);
                    int hash = Function.Call<int>(Hash.GET_HASH_KEY, "WEAPON_VEHICLE_ROCKET");

                    // If the rocket weapon asset is not loaded, it is requested and this script
                    // waits frame by frame until it is, so both shots below always have the asset.
                    if (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, hash))
                    {
                        Function.Call(Hash.REQUEST_WEAPON_ASSET, hash, 31, 0);
                        while (!Function.Call<bool>(Hash.HAS_WEAPON_ASSET_LOADED, hash)) Script.Wait(0);
                    }

                    // Start points sit 0.25 outside each side, 1.25 ahead of the front and 0.1 up;
                    // with vmax X 1.0 and Y 2.5 they are at offsets (-1.25, 3.75, 0.1) and (1.25,
                    // 3.75, 0.1).
                    Vector3 targetLeft = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, vehicle, -(vmax.X + 0.25f), vmax.Y + 1.25, 0.1f);
                    Vector3 targetRight = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, vehicle, vmax.X + 0.25f, vmax.Y + 1.25, 0.1f);
                    // End points lie 100 ahead on the lines through ±vmax.X, so each rocket flies
                    // along the vehicle's heading, drifting 0.25 inward over that distance.
                    Vector3 endTargetLeft = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, vehicle, -vmax.X, vmax.Y + 100, 0.1f);
                    Vector3 endTargetRight = Function.Call<Vector3>(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, vehicle, vmax.X, vmax.Y + 100, 0.1f);

                    // The player's ped is passed as the shooter of both rockets.
                    Function.Call
                    (
                        Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS,
                        targetLeft.X, targetLeft.Y, targetLeft.Z,
                        endTargetLeft.X, endTargetLeft.Y, endTargetLeft.Z,
                        250,
                        true,
                        hash,
                        Game.Player.Character,
                        true, false, -1.0
                    );

                    Function.Call
                    (
                        Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS,
                        targetRight.X, targetRight.Y, targetRight.Z,
                        endTargetRight.X, endTargetRight.Y, endTargetRight.Z,
                        250,
                        true,
                        hash,
                        Game.Player.Character,
                        true, false, -1.0
                    );

                    // Stamped after both shots so the throttle counts from this pair.
                    lastShotTime = Game.GameTime;
                }
            }
        }

        private void GiveAllWeapons()
        {
            // Every WeaponHash enum value is given with 1000 ammo, so the enum alone decides which
            // weapons are granted.
            foreach (var weapon in (WeaponHash[])System.Enum.GetValues(typeof(WeaponHash)))
            {
                Function.Call
                (
                    Hash.GIVE_WEAPON_TO_PED,
                    Game.Player.Character.Handle,
                    (uint)weapon,
                    1000,
                    true,
                    false
                );
            }

            // The parachute is also handed over through the delayed-give native, with an ammo
            // count of 1.
            Function.Call(Hash.GIVE_DELAYED_WEAPON_TO_PED, Game.Player.Character, (uint)WeaponHash.Parachute, 1, 0);

            CalbeTra.ModMenu.MainMenu.ShowStatusText("All weapons added.");
        }
    }
}
