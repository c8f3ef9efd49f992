// Stand-in for the script host's entity types. Each entity keeps its state here; the host's commands and the natives in Sim change it.
using System;
using System.Collections.Generic;
using System.Drawing;
using GTA.Math;

namespace GTA
{
	public abstract class Entity
	{
		internal Vector3 position;
		internal Vector3 rotation;
		internal Vector3 velocity;
		internal int health = 200;
		internal bool exists = true;
		internal readonly SortedDictionary<string, object> Flags = new SortedDictionary<string, object>();

		internal Entity(int handle, Model model, Vector3 position, float heading)
		{
			Handle = handle;
			Model = model;
			this.position = position;
			rotation.Z = heading;
		}

		public int Handle { get; private set; }
		public Model Model { get; internal set; }

		public virtual Vector3 Position
		{
			get { return position; }
			set { Sim.Write(this, "Position", value); position = value; }
		}

		public float Heading
		{
			get { return rotation.Z; }
			set { Sim.Write(this, "Heading", value); rotation.Z = value; }
		}

		public Vector3 Rotation
		{
			get { return rotation; }
			set { Sim.Write(this, "Rotation", value); rotation = value; }
		}

		public Vector3 ForwardVector
		{
			// The direction comes from the heading alone, so pitch and roll never tilt it.
			// ScriptHookVDotNet asks the game for the entity's forward vector, which follows its
			// full orientation.
			get { return Sim.Forward(rotation.Z); }
		}

		public virtual Vector3 Velocity
		{
			// There is no setter here, unlike ScriptHookVDotNet, where Velocity can also be set.
			get { return velocity; }
		}

		public int Health
		{
			get { return health; }
			set { Sim.Write(this, "Health", value); health = value; }
		}

		/// <summary>
		/// This is a fixed 200 with no setter. In ScriptHookVDotNet, MaxHealth is read from the
		/// game and can be set.
		/// </summary>
		public int MaxHealth { get { return 200; } }

		public bool IsDead { get { return health <= 0; } }

		public bool IsUpright { get { return System.Math.Abs(rotation.X) < 90f && System.Math.Abs(rotation.Y) < 90f; } }

		public bool IsInvincible
		{
			get { return Sim.Flag(this, "IsInvincible"); }
			set { Sim.Write(this, "IsInvincible", value); }
		}

		/// <summary>
		/// Treated as an impulse on a body of unit mass: the velocity changes by the force.
		/// </summary>
		public void ApplyForce(Vector3 force)
		{
			Sim.Call(this + ".ApplyForce" + Sim.Format(force));
			velocity += force;
		}

		public void Delete()
		{
			Sim.Call(this + ".Delete()");
			Sim.Remove(this);
		}

		public void MarkAsNoLongerNeeded()
		{
			Sim.Call(this + ".MarkAsNoLongerNeeded()");
			Flags["NoLongerNeeded"] = true;
		}

		public override string ToString()
		{
			return GetType().Name.ToLowerInvariant() + "#" + Handle;
		}
	}

	public sealed class Ped : Entity
	{
		internal Vehicle vehicle;
		internal VehicleSeat seat;
		internal int ragdollUntil = -1;
		internal int gettingUpUntil = -1;
		internal int gettingInUntil = -1;
		internal string task = "";
		internal string animDict;
		internal string animClip;
		internal int animUntil;
		internal Entity followTarget;
		internal Vehicle enteringVehicle;
		internal VehicleSeat enteringSeat;
		internal bool inCombat;
		internal int armor;

		internal Ped(int handle, Model model, Vector3 position, float heading) : base(handle, model, position, heading)
		{
			Task = new Tasks(this);
			Weapons = new WeaponCollection(this);
		}

		public Tasks Task { get; private set; }
		public WeaponCollection Weapons { get; private set; }

		public override Vector3 Position
		{
			get { return vehicle != null ? vehicle.position : position; }
			set { base.Position = value; }
		}

		public override Vector3 Velocity
		{
			get { return vehicle != null ? vehicle.velocity : velocity; }
		}

		public bool IsInVehicle() { return vehicle != null; }
		public Vehicle CurrentVehicle { get { return vehicle; } }

		public bool IsRagdoll { get { return ragdollUntil == int.MaxValue || Sim.GameTime < ragdollUntil; } }
		public bool IsGettingUp { get { return !IsRagdoll && Sim.GameTime < gettingUpUntil; } }
		public bool IsGettingIntoAVehicle { get { return enteringVehicle != null; } }
		public bool IsInCombat { get { return this == Sim.PlayerPed ? Sim.Combat : inCombat; } }
		/// <summary>
		/// In this stub, this and IsShooting are only true for the player and come from the host's
		/// combat and shoot switches, so any other ped reads false. ScriptHookVDotNet asks the game
		/// about any ped.
		/// </summary>
		public bool IsInMeleeCombat { get { return this == Sim.PlayerPed && Sim.Combat && Weapons.Current.Hash == WeaponHash.Unarmed; } }
		public bool IsShooting { get { return this == Sim.PlayerPed && Sim.Shooting; } }

		public int Armor
		{
			get { return armor; }
			set { Sim.Write(this, "Armor", value); armor = value; }
		}

		public int RelationshipGroup
		{
			get { return Sim.Flags(this, "RelationshipGroup", 0); }
			set { Sim.Write(this, "RelationshipGroup", value); }
		}

		public float WetnessHeight
		{
			get { return Sim.Flags(this, "WetnessHeight", 0f); }
			set { Sim.Write(this, "WetnessHeight", value); }
		}

		public bool CanBeKnockedOffBike
		{
			get { return Sim.Flags(this, "CanBeKnockedOffBike", true); }
			set { Sim.Write(this, "CanBeKnockedOffBike", value); }
		}

		public bool CanSwitchWeapons
		{
			get { return Sim.Flag(this, "CanSwitchWeapons"); }
			set { Sim.Write(this, "CanSwitchWeapons", value); }
		}

		public bool AlwaysKeepTask
		{
			get { return Sim.Flag(this, "AlwaysKeepTask"); }
			set { Sim.Write(this, "AlwaysKeepTask", value); }
		}

		public bool AlwaysDiesOnLowHealth
		{
			get { return Sim.Flag(this, "AlwaysDiesOnLowHealth"); }
			set { Sim.Write(this, "AlwaysDiesOnLowHealth", value); }
		}
	}

	public sealed class Vehicle : Entity
	{
		internal readonly Dictionary<VehicleSeat, Ped> seats = new Dictionary<VehicleSeat, Ped>();

		internal Vehicle(int handle, Model model, Vector3 position, float heading) : base(handle, model, position, heading)
		{
			health = 1000;
		}

		public Ped GetPedOnSeat(VehicleSeat seat)
		{
			Ped ped;
			return seats.TryGetValue(seat, out ped) ? ped : null;
		}

		public void OpenDoor(VehicleDoor door, bool loose, bool instantly)
		{
			Sim.Call(this + ".OpenDoor(" + door + ", " + Sim.Format(loose) + ", " + Sim.Format(instantly) + ")");
			Flags["Door " + door] = "open";
		}

		public Color NeonLightsColor
		{
			get { return Sim.Flags(this, "NeonLightsColor", Color.Black); }
			set { Sim.Write(this, "NeonLightsColor", value); }
		}

		public bool LightsOn
		{
			get { return Sim.Flag(this, "LightsOn"); }
			set { Sim.Write(this, "LightsOn", value); }
		}

		public void SetNeonLightsOn(VehicleNeonLight light, bool on)
		{
			Sim.Call(this + ".SetNeonLightsOn(" + light + ", " + Sim.Format(on) + ")");
			Flags["Neon " + light] = on;
		}

		public VehicleColor PrimaryColor
		{
			get { return Sim.Flags(this, "PrimaryColor", VehicleColor.MetallicBlack); }
			set { Sim.Write(this, "PrimaryColor", value); }
		}

		public VehicleColor SecondaryColor
		{
			get { return Sim.Flags(this, "SecondaryColor", VehicleColor.MetallicBlack); }
			set { Sim.Write(this, "SecondaryColor", value); }
		}

		public void Repair()
		{
			Sim.Call(this + ".Repair()");
			health = 1000;
			Flags.Remove("VEHICLE_DIRT_LEVEL");
		}

		public float Speed
		{
			get { return velocity.Length(); }
			set { Sim.Write(this, "Speed", value); velocity = ForwardVector * value; }
		}

		/// <summary>
		/// The stand-in has no game text, so the label is the model's name in capitals.
		/// </summary>
		public string DisplayName { get { return Model.Name.ToUpperInvariant(); } }
	}

	public sealed class Prop : Entity
	{
		internal Prop(int handle, Model model, Vector3 position, float heading) : base(handle, model, position, heading)
		{
		}
	}

	public struct Model
	{
		/// <summary>
		/// This and the VehicleHash constructor are internal, and there is no constructor from a
		/// name. ScriptHookVDotNet lets callers build a Model publicly from an int hash or a name.
		/// </summary>
		internal Model(int hash) : this()
		{
			Hash = hash;
		}

		public Model(PedHash hash) : this((int)hash)
		{
		}

		internal Model(VehicleHash hash) : this((int)hash)
		{
		}

		/// <summary>
		/// The hash is internal here, but public in ScriptHookVDotNet.
		/// </summary>
		internal int Hash { get; private set; }

		internal bool IsPed { get { return Enum.IsDefined(typeof(PedHash), (uint)Hash); } }
		internal bool IsVehicle { get { return Enum.IsDefined(typeof(VehicleHash), (uint)Hash); } }
		internal string Name { get { return IsPed ? ((PedHash)Hash).ToString() : IsVehicle ? ((VehicleHash)Hash).ToString() : "0x" + Hash.ToString("X8"); } }

		/// <summary>
		/// Only hashes named in PedHash or VehicleHash count, so every other model, a prop for
		/// example, reports false here, even where the game has it.
		/// </summary>
		public bool IsInCdImage { get { return IsPed || IsVehicle; } }
		public bool IsLoaded { get { return Sim.LoadedModels.Contains(Hash); } }

		public void Request()
		{
			Sim.Native(Native.Hash.REQUEST_MODEL, new Native.InputArgument[] { Hash });
		}

		/// <summary>
		/// The dimensions of the stand-in's models: peds are 1 by 1 by 2, vehicles 2 by 5 by 1.5.
		/// </summary>
		public void GetDimensions(out Vector3 minimum, out Vector3 maximum)
		{
			maximum = IsVehicle ? new Vector3(1f, 2.5f, 0.75f) : new Vector3(0.5f, 0.5f, 1f);
			minimum = -maximum;
		}

		public static implicit operator Model(PedHash hash) { return new Model(hash); }
		public static implicit operator Model(VehicleHash hash) { return new Model(hash); }
		public static bool operator ==(Model left, Model right) { return left.Hash == right.Hash; }
		public static bool operator !=(Model left, Model right) { return left.Hash != right.Hash; }
		public override bool Equals(object obj) { return obj is Model && ((Model)obj).Hash == Hash; }
		public override int GetHashCode() { return Hash; }
		public override string ToString() { return Name; }
	}

	public sealed class Tasks
	{
		private readonly Ped ped;

		internal Tasks(Ped ped)
		{
			this.ped = ped;
		}

		void Set(string task, string call)
		{
			Sim.Call(ped + ".Task." + call);
			Start(task);
		}

		/// <summary>
		/// A new task replaces the ped's walk, boarding and animation.
		/// </summary>
		internal void Start(string task)
		{
			ped.task = task;
			ped.followTarget = null;
			ped.enteringVehicle = null;
			ped.animDict = ped.animClip = null;
		}

		public void ClearAll()
		{
			Set("", "ClearAll()");
			ped.inCombat = false;
		}

		public void ClearAllImmediately()
		{
			Set("", "ClearAllImmediately()");
			ped.inCombat = false;
		}

		public void FightAgainstHatedTargets(float radius)
		{
			Set("FightAgainstHatedTargets " + Sim.Format(radius), "FightAgainstHatedTargets(" + Sim.Format(radius) + ")");
			ped.inCombat = true;
		}

		public void ShootAt(Ped target)
		{
			Set("ShootAt " + target, "ShootAt(" + target + ")");
			ped.inCombat = true;
		}

		public void EnterVehicle(Vehicle vehicle, VehicleSeat seat, int timeout)
		{
			// The timeout only appears in the recorded call, and boarding always ends after 1000
			// ms of game time. ScriptHookVDotNet hands the timeout to the game's task.
			Set("EnterVehicle " + vehicle + " " + seat, "EnterVehicle(" + vehicle + ", " + seat + ", " + timeout + ")");
			ped.inCombat = false;
			ped.enteringVehicle = vehicle;
			ped.enteringSeat = seat;
			ped.gettingInUntil = Sim.GameTime + 1000;
		}

		public void LeaveVehicle()
		{
			Set("LeaveVehicle", "LeaveVehicle()");
			// The ped is out of the vehicle at once, with no exit animation taking time as in the
			// game.
			Sim.Leave(ped);
		}

		public void WarpOutOfVehicle(Vehicle vehicle)
		{
			Set("WarpOutOfVehicle " + vehicle, "WarpOutOfVehicle(" + vehicle + ")");
			// The vehicle argument only appears in the recorded call; the ped leaves whatever
			// vehicle it is in.
			Sim.Leave(ped);
		}

		public void PlayAnimation(string animDict, string animName, float speed, int duration, bool lastAnimation, float playbackRate)
		{
			// Speed, lastAnimation and playbackRate only appear in the recorded call. Only the
			// dictionary, clip and duration change the ped's state.
			Set("PlayAnimation", "PlayAnimation(\"" + animDict + "\", \"" + animName + "\", " + Sim.Format(speed) + ", " + duration + ", " + Sim.Format(lastAnimation) + ", " + Sim.Format(playbackRate) + ")");
			ped.animDict = animDict;
			ped.animClip = animName;
			ped.animUntil = duration < 0 ? int.MaxValue : Sim.GameTime + duration;
		}
	}

	public sealed class Weapon
	{
		private int ammo;
		private int ammoInClip;

		private readonly Ped owner;

		internal Weapon(Ped owner, WeaponHash hash)
		{
			this.owner = owner;
			Hash = hash;
			IsPresent = hash == WeaponHash.Unarmed;
		}

		public WeaponHash Hash { get; private set; }
		public bool IsPresent { get; internal set; }

		/// <summary>
		/// The stand-in's weapon data: every weapon but fists and the parachute holds 9999 rounds,
		/// 30 to a clip.
		/// </summary>
		public int MaxAmmo { get { return Hash == WeaponHash.Unarmed ? 0 : Hash == WeaponHash.Parachute ? 1 : 9999; } }
		public int MaxAmmoInClip { get { return MaxAmmo > 1 ? 30 : MaxAmmo; } }

		public int Ammo
		{
			get { return ammo; }
			set { Sim.Write(this, "Ammo", value); ammo = System.Math.Max(0, System.Math.Min(value, MaxAmmo)); ammoInClip = System.Math.Min(ammoInClip, ammo); }
		}

		public int AmmoInClip
		{
			get { return ammoInClip; }
			set { Sim.Write(this, "AmmoInClip", value); ammoInClip = System.Math.Max(0, System.Math.Min(value, System.Math.Min(MaxAmmoInClip, ammo))); }
		}

		/// <summary>
		/// Unlike the other setters in this stub, this one records no write and has no other
		/// effect. ScriptHookVDotNet sets the ped's infinite ammo in the game.
		/// </summary>
		public bool InfiniteAmmo { get; set; }

		public override string ToString()
		{
			return owner + ".Weapons[" + Hash + "]";
		}
	}

	public sealed class WeaponCollection
	{
		private readonly Ped owner;
		private readonly Dictionary<WeaponHash, Weapon> weapons = new Dictionary<WeaponHash, Weapon>();
		internal WeaponHash current = WeaponHash.Unarmed;

		internal WeaponCollection(Ped owner)
		{
			this.owner = owner;
		}

		public Weapon Current { get { return this[current]; } }

		public Weapon this[WeaponHash hash]
		{
			get
			{
				Weapon weapon;
				if (!weapons.TryGetValue(hash, out weapon))
				{
					weapons[hash] = weapon = new Weapon(owner, hash);
				}
				return weapon;
			}
		}

		internal IEnumerable<Weapon> Present
		{
			get
			{
				foreach (Weapon weapon in weapons.Values)
				{
					if (weapon.IsPresent && weapon.Hash != WeaponHash.Unarmed) yield return weapon;
				}
			}
		}

		public Weapon Give(WeaponHash hash, int ammo, bool equipNow, bool isAmmoLoaded)
		{
			Sim.Call(owner + ".Weapons.Give(" + hash + ", " + ammo + ", " + Sim.Format(equipNow) + ", " + Sim.Format(isAmmoLoaded) + ")");
			// isAmmoLoaded only appears in the recorded call: Add always fills the clip up to
			// MaxAmmoInClip, capped by the ammo held.
			return Add(hash, ammo, equipNow);
		}

		internal Weapon Add(WeaponHash hash, int ammo, bool equip)
		{
			Weapon weapon = this[hash];
			weapon.IsPresent = true;
			int total = weapon.Ammo + ammo;
			Sim.Quiet(() => { weapon.Ammo = total; weapon.AmmoInClip = weapon.MaxAmmoInClip; });
			if (equip) current = hash;
			return weapon;
		}
	}
}
