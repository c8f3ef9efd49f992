/*
 * Adds a "Weapon" menu whose toggles store flags, and Update applies those flags on every frame
 * while the player's character exists. The fire, explosive-ammo and melee effects use "THIS_FRAME"
 * natives, so they are called again on each frame. For vehicle rockets, holding the next-weapon
 * control inside a vehicle fires a pair of rockets, one past each side of the vehicle's front,
 * with at most one pair every 150 ms of game time.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;

public class WeaponEdit : CoreScript
{
	bool noReload;
	bool fireAmmo = false;
	bool explosiveAmmo = false;
	bool explosiveMelee = false;
	bool vehicleRockets = false;
	/// <summary>
	/// Game.GameTime when the last rocket pair was fired; it starts at 0, so the first pair is not
	/// held back.
	/// </summary>
	int lastShotTime;

	public WeaponEdit() 
	{
		Active = true;
		
		ModMenu.AddSubMenu("Weapon", "Get all the weapons, enable fire punch, exploding rounds, etc.", "Trainer", 2,
			new QFMenuButton("All Weapons", "Gives the player all weapons", GiveAllWeapons),
			new QFMenuToggle("No Reload", "Infinite Ammo & No Reloading", noReload, ToggleNoReload),
			new QFMenuToggle("Fire Ammo", "Enables Incendiary Rounds", fireAmmo, ToggleFireAmmo),
			new QFMenuToggle("Explosive Ammo", "Enables Explosive Rounds", explosiveAmmo, ToggleExplosiveAmmo),
			new QFMenuToggle("Explosive Melee", "Enables Explosive Punches And Melee Attacks", explosiveMelee, ToggleExplosiveMelee),
			new QFMenuToggle("Vehicle Rockets", "Use change weapon to fire Rockets from vehicles", vehicleRockets, ToggleVehicleRockets)
		);
	}


	public override void Update(float dt) {
		bool playerExists = Function.Call<bool> (Hash.DOES_ENTITY_EXIST, Game.Player.Character);
		if (!playerExists) {
			return;
		}
			
		// Total ammo and the clip are refilled on every frame; a weapon whose MaxAmmo is zero or
		// negative skips the clip write.
		if( noReload && Game.Player.Character.Weapons.Current.IsPresent )
		{
			Game.Player.Character.Weapons.Current.Ammo = Game.Player.Character.Weapons.Current.MaxAmmo;
			if (Game.Player.Character.Weapons.Current.MaxAmmo > 0) {
				Game.Player.Character.Weapons.Current.AmmoInClip = Game.Player.Character.Weapons.Current.MaxAmmoInClip;
			}
		}

		if (fireAmmo) {
			Function.Call (Hash.SET_FIRE_AMMO_THIS_FRAME, Game.Player);
		}

		if (explosiveAmmo) {
			Function.Call (Hash.SET_EXPLOSIVE_AMMO_THIS_FRAME, Game.Player);
		}

		if (explosiveMelee) {
			Function.Call (Hash.SET_EXPLOSIVE_MELEE_THIS_FRAME, Game.Player);
		}

		// Throttle example: a pair fired at GameTime 10000 blocks the next one until GameTime
		// exceeds 10150.
		if ( vehicleRockets && Input.GetButton(Control.VehicleSelectNextWeapon) &&
			lastShotTime + 150 < Game.GameTime &&
			Game.Player.Character.IsInVehicle() &&
			Game.Player.CanControlCharacter)
		{
			var playerVehicle = Game.Player.Character.CurrentVehicle;
			var minDimensions = new Vector3 ();
			var maxDimensions = new Vector3 ();
			// The model's bounding box is read in vehicle-local space; its max corner sets how far
			// out to the side and ahead the rockets start.
			playerVehicle.Model.GetDimensions(out minDimensions, out maxDimensions);

			int rocketHash = Function.Call<int> (Hash.GET_HASH_KEY, "WEAPON_VEHICLE_ROCKET");
			bool hasWeapon = false;
			// Blocks this script, yielding one frame at a time, until the rocket weapon asset is
			// loaded; the load is requested only once.
			while (!hasWeapon) {
				hasWeapon = Function.Call<bool> (Hash.HAS_WEAPON_ASSET_LOADED, rocketHash);
				if (hasWeapon == false) {
					Function.Call (Hash.REQUEST_WEAPON_ASSET, rocketHash, 31, 0);
					while (!hasWeapon) {
						hasWeapon = Function.Call<bool> (Hash.HAS_WEAPON_ASSET_LOADED, rocketHash);
						Script.Wait(0);
					}
				}
			}

			// The launch points sit 0.25 outside each side and 1.25 past the front, and the
			// targets lie 100 units ahead on the same sides; local offsets are turned into world
			// positions so they follow the vehicle's heading.
			var launcherOffsetRelL = playerVehicle.GetOffsetInWorldCoords (new Vector3 (-(maxDimensions.X + 0.25f), maxDimensions.Y + 1.25f, 0.1f));
			var launcherOffsetRelR = playerVehicle.GetOffsetInWorldCoords (new Vector3 ((maxDimensions.X + 0.25f), maxDimensions.Y + 1.25f, 0.1f));
			var targetOffsetRelL = playerVehicle.GetOffsetInWorldCoords (new Vector3 (-maxDimensions.X, maxDimensions.Y + 100f, 0.1f));
			var targetOffsetRelR = playerVehicle.GetOffsetInWorldCoords (new Vector3 (maxDimensions.X, maxDimensions.Y + 100f, 0.1f));
			Function.Call (Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, launcherOffsetRelL.X, launcherOffsetRelL.Y, launcherOffsetRelL.Z,
				targetOffsetRelL.X, targetOffsetRelL.Y, targetOffsetRelL.Z, 250, true, rocketHash, Game.Player.Character, true, false, -1.0f);
			Function.Call (Hash.SHOOT_SINGLE_BULLET_BETWEEN_COORDS, launcherOffsetRelR.X, launcherOffsetRelR.Y, launcherOffsetRelR.Z,
				targetOffsetRelR.X, targetOffsetRelR.Y, targetOffsetRelR.Z, 250, true, rocketHash, Game.Player.Character, true, false, -1.0f);

			// Stamped after both rockets are fired, which starts the next 150 ms wait.
			lastShotTime = Game.GameTime;
		}
	}


	void GiveAllWeapons ()
	{
		// Every WeaponHash enum value is given with 1000 ammo and cast through uint, because hash
		// values can exceed int.MaxValue; the parachute is then added through the separate
		// delayed-weapon native.
		var hashes = (WeaponHash[])Enum.GetValues(typeof(WeaponHash));
		for (int i = 0; i < hashes.Length; i++)
		{
			Function.Call(Hash.GIVE_WEAPON_TO_PED, Game.Player.Character.Handle, (int)(uint)hashes[i], 1000, true, false);
		}

		Function.Call(Hash.GIVE_DELAYED_WEAPON_TO_PED, Game.Player.Character, (int)(uint)WeaponHash.Parachute, 1, 0);
		ModMenu.ShowStatusText("All weapons added.");
	}

	void ToggleNoReload(bool b)
	{
		noReload = b;
		ModMenu.ShowStatusText("No Reload", noReload, 4f);
	}


	void ToggleFireAmmo(bool b)
	{
		fireAmmo = b;
		ModMenu.ShowStatusText("Fire Ammo", fireAmmo, 4f);
	}


	void ToggleExplosiveAmmo(bool b)
	{
		explosiveAmmo = b;
		ModMenu.ShowStatusText("Explosive Ammo", explosiveAmmo, 4f);
	}


	void ToggleExplosiveMelee(bool b)
	{
		explosiveMelee = b;
		ModMenu.ShowStatusText("Explosive Melee", explosiveMelee, 4f);
	}


	void ToggleVehicleRockets(bool b)
	{
		vehicleRockets = b;
		ModMenu.ShowStatusText("Vehicle Rockets", vehicleRockets, 4f);
	}
}
