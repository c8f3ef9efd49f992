// The stand-in's game state: time, controls, entities, cameras, blips and world settings, changed by
// the host's commands and by the scripts' calls, and the natives answered from it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GTA.Math;
using GTA.Native;

namespace GTA
{
	/// <summary>
	/// Sim keeps all game state in static fields that Reset builds anew; Frame ticks the scripts
	/// that are due, then Step moves entities and Advance moves time and finishes loads, while
	/// Native answers natives from this state and writes into it, and Call keeps each distinct call
	/// text once per frame.
	/// </summary>
	internal sealed class CamState
	{
		internal Vector3 Position;
		internal Vector3 Rotation;
		internal float FieldOfView = 50f;
		internal bool Active;
	}

	internal sealed class ScreenText
	{
		internal string Text;
		internal bool Selected;
	}

	internal static class Sim
	{
		internal const float FrameSeconds = 1f / 60f;
		internal const int Waypoint = 8;

		internal static System.Random Random;
		internal static Action<string> Output = s => { };
		internal static List<Script> Scripts;

		internal static double Time;
		internal static int GameTime { get { return (int)Time; } }
		internal static float TimeScale;
		internal static DateTime Clock;
		internal static Weather Weather;

		internal static Dictionary<int, float> Pressed;
		internal static Dictionary<int, float> Previous;
		internal static HashSet<int> Disabled;

		internal static SortedDictionary<int, Entity> Entities;
		internal static int NextHandle;
		internal static Ped PlayerPed;
		internal static Player Player;
		internal static bool Aiming, Shooting, Combat, Arrested, Dead;
		internal static Entity Target;
		internal static int WantedLevel, Money, MaxArmour;

		internal static float? GroundZ;
		internal static float? CeilingZ;
		internal static Vector3? WaypointPosition;
		internal static Dictionary<int, Vector3[]> Probes;
		internal static int BlipCursor;

		internal static Dictionary<int, CamState> Cameras;
		internal static CamState GameplayCam;
		internal static bool ScriptCamsRendered;

		internal static HashSet<int> LoadedModels, RequestedModels;
		internal static HashSet<string> LoadedAssets, RequestedAssets;
		internal static SortedDictionary<string, string> Settings;
		internal static HashSet<string> FrameEffects, LastFrameEffects;

		internal static List<string> Calls;
		internal static List<ScreenText> Screen, LastScreen;
		internal static List<KeyValuePair<Rectangle, Color>> Rects;
		internal static string Subtitle;
		internal static int SubtitleUntil;
		private static int quiet;

		internal static void Reset()
		{
			// A fixed seed, so random choices repeat from run to run.
			Random = new System.Random(1);
			Scripts = new List<Script>();
			Time = 0;
			TimeScale = 1f;
			Clock = new DateTime(2013, 9, 17, 12, 0, 0);
			Weather = Weather.ExtraSunny;
			Pressed = new Dictionary<int, float>();
			Previous = new Dictionary<int, float>();
			Disabled = new HashSet<int>();
			Entities = new SortedDictionary<int, Entity>();
			NextHandle = 1;
			Aiming = Shooting = Combat = Arrested = Dead = false;
			Target = null;
			WantedLevel = Money = 0;
			MaxArmour = 100;
			GroundZ = 0f;
			CeilingZ = null;
			WaypointPosition = null;
			Probes = new Dictionary<int, Vector3[]>();
			Cameras = new Dictionary<int, CamState>();
			GameplayCam = new CamState();
			ScriptCamsRendered = false;
			LoadedModels = new HashSet<int>();
			RequestedModels = new HashSet<int>();
			LoadedAssets = new HashSet<string>();
			RequestedAssets = new HashSet<string>();
			Settings = new SortedDictionary<string, string>();
			FrameEffects = new HashSet<string>();
			LastFrameEffects = new HashSet<string>();
			Calls = new List<string>();
			Screen = new List<ScreenText>();
			LastScreen = new List<ScreenText>();
			Rects = new List<KeyValuePair<Rectangle, Color>>();
			Subtitle = null;
			Player = new Player();
			PlayerPed = (Ped)Spawn(new Model(PedHash.Franklin), new Vector3(), 0f);
		}

		// ---- frames and time ----

		/// <summary>
		/// One game frame: the scripts whose interval has passed tick, then the world moves on.
		/// </summary>
		internal static void Frame()
		{
			Disabled.Clear();
			Calls.Clear();
			Screen = new List<ScreenText>();
			Rects.Clear();
			FrameEffects = new HashSet<string>();
			foreach (Script script in Scripts.ToArray())
			{
				if (script.aborted || GameTime < script.nextTick) continue;
				script.nextTick = GameTime + script.Interval;
				try
				{
					script.RaiseTick();
				}
				catch (Exception e)
				{
					// As in the real host, a script that throws is stopped.
					script.aborted = true;
					Output("error: " + script.GetType().FullName + " stopped: " + (e.InnerException ?? e));
				}
			}
			Step(FrameSeconds * TimeScale);
			Previous = new Dictionary<int, float>(Pressed);
			LastScreen = Screen;
			LastFrameEffects = FrameEffects;
			Arrested = false;
			Advance(FrameSeconds * 1000.0 * TimeScale);
		}

		/// <summary>
		/// Game time passes: the clock runs one game minute per two seconds and requested models
		/// and assets finish loading.
		/// </summary>
		internal static void Advance(double milliseconds)
		{
			Time += milliseconds;
			Clock = Clock.AddSeconds(milliseconds * 0.03);
			LoadedModels.UnionWith(RequestedModels);
			RequestedModels.Clear();
			LoadedAssets.UnionWith(RequestedAssets);
			RequestedAssets.Clear();
		}

		/// <summary>
		/// Every nonzero level gives the same 1.6; the game's separate gravity levels are not told
		/// apart.
		/// </summary>
		static float Gravity { get { return Settings.ContainsKey("SET_GRAVITY_LEVEL") && Settings["SET_GRAVITY_LEVEL"] != "0" && Settings["SET_GRAVITY_LEVEL"] != "false" ? 1.6f : 9.8f; } }

		static void Step(float dt)
		{
			foreach (Entity entity in Entities.Values.ToArray())
			{
				Ped ped = entity as Ped;
				Vehicle vehicle = entity as Vehicle;
				if (ped != null)
				{
					if (ped.enteringVehicle != null && GameTime >= ped.gettingInUntil)
					{
						Enter(ped, ped.enteringVehicle, ped.enteringSeat);
					}
					if (ped.animDict != null && GameTime >= ped.animUntil)
					{
						ped.animDict = ped.animClip = null;
						ped.task = "";
					}
					if (ped.task.StartsWith("FightAgainstHatedTargets") && !Combat)
					{
						// The hated targets are the ones the player fights.
						ped.task = "";
						ped.inCombat = false;
					}
					if (ped.vehicle != null) continue;
					if (ped.followTarget != null && ped.followTarget.exists && !ped.IsRagdoll)
					{
						Vector3 toTarget = ped.followTarget.Position - ped.position;
						toTarget.Z = 0f;
						if (toTarget.Length() > 2f)
						{
							ped.position += toTarget.Normalized * (1.4f * dt);
							ped.rotation.Z = (float)(System.Math.Atan2(-toTarget.X, toTarget.Y) * 180.0 / System.Math.PI);
						}
					}
				}
				if (vehicle != null && vehicle.GetPedOnSeat(VehicleSeat.Driver) == PlayerPed)
				{
					float speed = Vector3.Dot(vehicle.velocity, vehicle.ForwardVector);
					// While control 71 is held, forward speed grows by 8 per second of game time,
					// about 0.13 per frame at time scale 1; 72 lowers it, but not below 0.
					if (Pressed.ContainsKey(71)) speed += 8f * dt;
					if (Pressed.ContainsKey(72)) speed = System.Math.Max(0f, speed - 8f * dt);
					vehicle.velocity = vehicle.ForwardVector * speed + new Vector3(0f, 0f, vehicle.velocity.Z);
				}
				float ground = GroundZ ?? float.MinValue;
				if (entity.position.Z > ground + 0.01f) entity.velocity.Z -= Gravity * dt;
				entity.position += entity.velocity * dt;
				if (entity.position.Z <= ground)
				{
					entity.position.Z = ground;
					entity.velocity.Z = System.Math.Max(0f, entity.velocity.Z);
					if (vehicle == null || vehicle.GetPedOnSeat(VehicleSeat.Driver) == null)
					{
						// On the ground, anything but a driven car loses a tenth of its horizontal
						// speed every step.
						entity.velocity.X *= 0.9f;
						entity.velocity.Y *= 0.9f;
					}
				}
			}
		}

		// ---- entities ----

		internal static Entity Spawn(Model model, Vector3 position, float heading)
		{
			int handle = NextHandle++;
			if (GroundZ.HasValue && position.Z < GroundZ.Value) position.Z = GroundZ.Value;
			Entity entity = model.IsVehicle ? (Entity)new Vehicle(handle, model, position, heading)
				: model.IsPed ? (Entity)new Ped(handle, model, position, heading)
				: new Prop(handle, model, position, heading);
			Entities[handle] = entity;
			return entity;
		}

		internal static Entity EntityOf(int handle)
		{
			Entity entity;
			return Entities.TryGetValue(handle, out entity) ? entity : null;
		}

		internal static void Remove(Entity entity)
		{
			Ped ped = entity as Ped;
			if (ped != null) Leave(ped);
			Vehicle vehicle = entity as Vehicle;
			if (vehicle != null)
			{
				foreach (Ped passenger in vehicle.seats.Values.ToArray()) Leave(passenger);
			}
			entity.exists = false;
			Entities.Remove(entity.Handle);
		}

		internal static void Enter(Ped ped, Vehicle vehicle, VehicleSeat seat)
		{
			Leave(ped);
			ped.enteringVehicle = null;
			Ped occupant = vehicle.GetPedOnSeat(seat);
			if (occupant != null) Leave(occupant);
			vehicle.seats[seat] = ped;
			ped.vehicle = vehicle;
			ped.seat = seat;
			ped.velocity = new Vector3();
		}

		internal static void Leave(Ped ped)
		{
			if (ped.vehicle == null) return;
			Vehicle vehicle = ped.vehicle;
			vehicle.seats.Remove(ped.seat);
			// The ped is put 2 m to the left of a left-side seat and 2 m to the right otherwise,
			// with no exit animation.
			ped.position = vehicle.position + new Vector3(vehicle.ForwardVector.Y, -vehicle.ForwardVector.X, 0f) * (ped.seat == VehicleSeat.Driver || ped.seat == VehicleSeat.LeftRear ? -2f : 2f);
			ped.rotation.Z = vehicle.rotation.Z;
			ped.vehicle = null;
		}

		internal static void Ragdoll(Ped ped, int milliseconds)
		{
			ped.ragdollUntil = milliseconds == int.MaxValue ? int.MaxValue : GameTime + milliseconds;
			ped.gettingUpUntil = ped.ragdollUntil == int.MaxValue ? int.MaxValue : ped.ragdollUntil + 500;
			ped.task = "";
			ped.followTarget = null;
		}

		/// <summary>
		/// Heading in degrees, 0 facing +Y and 90 facing -X, as the game counts it.
		/// </summary>
		internal static Vector3 Forward(float heading)
		{
			double radians = heading * System.Math.PI / 180.0;
			return new Vector3((float)-System.Math.Sin(radians), (float)System.Math.Cos(radians), 0f);
		}

		internal static IEnumerable<T> Near<T>(Vector3 position, float radius, Entity except) where T : Entity
		{
			return Entities.Values.OfType<T>().Where(e => e != except && e.Position.DistanceTo(position) <= radius);
		}

		// ---- cameras ----

		internal static Vector3 GameplayCamPosition
		{
			get { return PlayerPed.Position - Forward(GameplayCamRotation.Z) * 4f + new Vector3(0f, 0f, 1f); }
		}

		internal static Vector3 GameplayCamRotation
		{
			get { return new Vector3(GameplayCam.Rotation.X, 0f, PlayerPed.Heading + GameplayCam.Rotation.Z); }
		}

		internal static int RenderingCam
		{
			get
			{
				if (!ScriptCamsRendered) return -1;
				foreach (var cam in Cameras)
				{
					if (cam.Value.Active) return cam.Key;
				}
				return -1;
			}
		}

		// ---- the record of calls ----

		internal static void Call(string text)
		{
			// Each text is kept once per frame; calls made inside Quiet are not kept.
			if (quiet == 0 && !Calls.Contains(text)) Calls.Add(text);
		}

		internal static void Quiet(Action action)
		{
			quiet++;
			try { action(); }
			finally { quiet--; }
		}

		static readonly HashSet<string> StateNames = new HashSet<string> { "Position", "Heading", "Rotation", "Health", "Armor", "Speed", "Ammo", "AmmoInClip" };

		/// <summary>
		/// Records a property write by a script; on an entity a setting is kept among its flags.
		/// </summary>
		internal static void Write(object owner, string name, object value)
		{
			Call(owner + "." + name + " = " + Format(value));
			Entity entity = owner as Entity;
			if (entity != null && !StateNames.Contains(name)) entity.Flags[name] = value;
		}

		internal static bool Flag(Entity entity, string name)
		{
			return Flags(entity, name, false);
		}

		internal static T Flags<T>(Entity entity, string name, T fallback)
		{
			object value;
			return entity.Flags.TryGetValue(name, out value) && value is T ? (T)value : fallback;
		}

		internal static string Format(object value)
		{
			if (value == null) return "null";
			if (value is bool) return (bool)value ? "true" : "false";
			if (value is float) return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
			if (value is double) return ((double)value).ToString("0.###", CultureInfo.InvariantCulture);
			if (value is string) return "\"" + value + "\"";
			if (value is Color) { Color c = (Color)value; return "rgb(" + c.R + ", " + c.G + ", " + c.B + ")"; }
			if (value is TimeSpan) return ((TimeSpan)value).ToString(@"hh\:mm");
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		internal static string Format(Vector3 value)
		{
			return value.ToString();
		}

		// ---- natives ----

		static readonly Dictionary<ulong, string> RawNames = new Dictionary<ulong, string>
		{
			{ 0x719FF505F097FD20, "HIDE_HUD_AND_RADAR_THIS_FRAME" },
			{ 0x6DDBBDD98E2E9C25, "SKIP_RADIO_FORWARD" }
		};

		internal static string NameOf(Hash hash)
		{
			string name;
			if (RawNames.TryGetValue((ulong)hash, out name)) return name;
			return Enum.IsDefined(typeof(Hash), hash) ? hash.ToString() : "0x" + ((ulong)hash).ToString("X16");
		}

		internal static object Native(Hash hash, InputArgument[] arguments)
		{
			object[] a = arguments.Select(x => x == null ? null : x.Value).ToArray();
			string name = NameOf(hash);
			bool controls = name.Contains("CONTROL_");
			// Control natives never appear in the record of calls.
			if (!controls) Call(name + "(" + string.Join(", ", a.Select(Format)) + ")");
			if (name.Contains("THIS_FRAME") || name.Contains("THIS_UPDATE")) FrameEffects.Add(name);

			Func<int, object> A = i => i < a.Length ? a[i] : null;
			Func<int, int> I = i => A(i) == null ? 0 : A(i) is bool ? ((bool)A(i) ? 1 : 0) : A(i) is Entity ? ((Entity)A(i)).Handle : A(i) is Blip ? ((Blip)A(i)).Handle
				: A(i) is uint ? unchecked((int)(uint)A(i)) : A(i) is float ? (int)(float)A(i) : A(i) is int ? (int)A(i) : 0;
			Func<int, float> F = i => A(i) == null ? 0f : Convert.ToSingle(A(i), CultureInfo.InvariantCulture);
			Func<int, bool> B = i => I(i) != 0;
			Func<int, Entity> E = i => A(i) is Player ? PlayerPed : A(i) is Entity ? EntityOf(((Entity)A(i)).Handle) : A(i) is int ? EntityOf((int)A(i)) : null;
			Func<int, Ped> P = i => E(i) as Ped;
			Func<int, Vector3> V = i => new Vector3(F(i), F(i + 1), F(i + 2));
			int control = controls ? I(1) : 0;
			bool pressed = Pressed.ContainsKey(control), wasPressed = Previous.ContainsKey(control), enabled = !Disabled.Contains(control);
			float value = pressed ? Pressed[control] : 0f;

			switch (name)
			{
				case "IS_CONTROL_PRESSED": return enabled && pressed;
				case "IS_CONTROL_JUST_PRESSED": return enabled && pressed && !wasPressed;
				case "IS_CONTROL_JUST_RELEASED": return enabled && !pressed && wasPressed;
				case "IS_DISABLED_CONTROL_PRESSED": return pressed;
				case "IS_DISABLED_CONTROL_JUST_PRESSED": return pressed && !wasPressed;
				case "IS_DISABLED_CONTROL_JUST_RELEASED": return !pressed && wasPressed;
				case "GET_CONTROL_NORMAL": return enabled ? value : 0f;
				case "GET_DISABLED_CONTROL_NORMAL": return value;
				case "DISABLE_CONTROL_ACTION": Disabled.Add(control); return null;
				case "ENABLE_CONTROL_ACTION": Disabled.Remove(control); return null;

				case "GET_HASH_KEY": return (int)Joaat((string)A(0));
				case "DOES_ENTITY_EXIST": return E(0) != null;
				case "GET_ENTITY_VELOCITY": return E(0) == null ? new Vector3() : E(0).Velocity;
				case "GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS":
				{
					Entity entity = E(0);
					Vector3 forward = Forward(entity.Heading);
					return entity.Position + new Vector3(forward.Y, -forward.X, 0f) * F(1) + forward * F(2) + new Vector3(0f, 0f, F(3));
				}
				case "SET_ENTITY_COORDS_NO_OFFSET": E(0).position = V(1); return null;
				case "IS_ENTITY_PLAYING_ANIM": return P(0) != null && P(0).animDict == (string)A(1) && P(0).animClip == (string)A(2);
				case "GET_VEHICLE_PED_IS_USING": return P(0) == null || P(0).vehicle == null ? 0 : P(0).vehicle.Handle;
				case "SET_PED_INTO_VEHICLE": Enter(P(0), (Vehicle)E(1), (VehicleSeat)I(2)); return null;
				// Any ragdoll lasts at least 1000 ms here, whatever time is asked for.
				case "SET_PED_TO_RAGDOLL": Ragdoll(P(0), System.Math.Max(1000, I(1))); return null;
				case "RESET_PED_RAGDOLL_TIMER": if (P(0).IsRagdoll) Ragdoll(P(0), System.Math.Max(1000, P(0).ragdollUntil - GameTime)); return null;
				case "IS_PED_RUNNING": return P(0) != null && P(0).vehicle == null && P(0).velocity.Length() > 3f;
				case "IS_PED_DOING_DRIVEBY": return P(0) != null && P(0).vehicle != null && P(0) == PlayerPed && Aiming;
				case "IS_ENTITY_DEAD": return E(0) != null && E(0).IsDead;
				case "IS_PLAYER_BEING_ARRESTED": return Arrested;
				// The stand-in's tasks carry no game task numbers, so none reads as active.
				case "GET_IS_TASK_ACTIVE": return false;
				case "TASK_FOLLOW_TO_OFFSET_OF_ENTITY":
				{
					Ped ped = P(0);
					ped.Task.Start("FollowToOffsetOfEntity " + E(1));
					ped.followTarget = E(1);
					return null;
				}
				// A fixed rule: drawables and textures 0 to 2 count as valid for every ped and
				// component.
				case "IS_PED_COMPONENT_VARIATION_VALID": return I(2) < 3 && I(3) < 3;
				case "SET_PED_COMPONENT_VARIATION": P(0).Flags["Component " + I(1)] = I(2) + "/" + I(3); return null;
				case "SET_PED_DEFAULT_COMPONENT_VARIATION":
					foreach (string key in P(0).Flags.Keys.Where(k => k.StartsWith("Component ")).ToArray()) P(0).Flags.Remove(key);
					return null;
				case "SET_PLAYER_INVINCIBLE": PlayerPed.Flags["IsInvincible"] = B(1); return null;
				case "SET_PLAYER_MODEL":
					if (LoadedModels.Contains(I(1))) PlayerPed.Model = new Model(I(1));
					return null;
				case "GET_PLAYER_MAX_ARMOUR": return MaxArmour;
				case "CLEAR_PLAYER_WANTED_LEVEL": WantedLevel = 0; return null;
				case "GIVE_WEAPON_TO_PED": P(0).Weapons.Add((WeaponHash)(uint)I(1), I(2), B(4)); return null;
				case "GIVE_DELAYED_WEAPON_TO_PED": P(0).Weapons.Add((WeaponHash)(uint)I(1), I(2), B(3)); return null;
				// Group numbers come from the same counter as entity, camera and probe handles, so
				// none equals another.
				case "CREATE_GROUP": { int group = NextHandle++; Settings["Group " + group] = "created"; return group; }
				case "DOES_GROUP_EXIST": return Settings.ContainsKey("Group " + I(0));
				case "SET_PED_AS_GROUP_LEADER": P(0).Flags["GroupLeader"] = I(1); return null;
				case "SET_PED_AS_GROUP_MEMBER": P(0).Flags["GroupMember"] = I(1); return null;

				// A request finishes at the next Advance, that is by the end of the current frame
				// or Wait.
				case "REQUEST_MODEL": if (!LoadedModels.Contains(I(0)) && new Model(I(0)).IsInCdImage) RequestedModels.Add(I(0)); return null;
				case "HAS_MODEL_LOADED": return LoadedModels.Contains(I(0));
				// Nothing is unloaded; a loaded model stays loaded until Reset.
				case "SET_MODEL_AS_NO_LONGER_NEEDED": return null;
				case "REQUEST_NAMED_PTFX_ASSET": RequestedAssets.Add("ptfx " + A(0)); return null;
				case "HAS_NAMED_PTFX_ASSET_LOADED": return LoadedAssets.Contains("ptfx " + A(0));
				case "REQUEST_WEAPON_ASSET": RequestedAssets.Add("weapon " + I(0)); return null;
				case "HAS_WEAPON_ASSET_LOADED": return LoadedAssets.Contains("weapon " + I(0));
				case "REQUEST_IPL": Settings["IPL " + A(0)] = "requested"; return null;

				case "CREATE_CAM_WITH_PARAMS":
				{
					int handle = NextHandle++;
					Cameras[handle] = new CamState { Position = V(1), Rotation = V(4), FieldOfView = F(7), Active = B(8) };
					return handle;
				}
				case "SET_CAM_ACTIVE": if (Cameras.ContainsKey(I(0))) Cameras[I(0)].Active = B(1); return null;
				case "RENDER_SCRIPT_CAMS": ScriptCamsRendered = B(0); return null;
				case "GET_GAMEPLAY_CAM_ROT": return GameplayCamRotation;
				case "CLEAR_TIMECYCLE_MODIFIER": Settings.Remove("SET_TIMECYCLE_MODIFIER"); Settings.Remove("SET_TIMECYCLE_MODIFIER_STRENGTH"); return null;
				case "SET_CLOCK_DATE": Clock = new DateTime(I(2), I(1), I(0)) + Clock.TimeOfDay; return null;

				case "_GET_BLIP_INFO_ID_ITERATOR": return Waypoint;
				case "GET_FIRST_BLIP_INFO_ID": BlipCursor = 0; return BlipAt(I(0));
				case "GET_NEXT_BLIP_INFO_ID": BlipCursor++; return BlipAt(I(0));
				case "DOES_BLIP_EXIST": return I(0) == 1 && WaypointPosition.HasValue;
				case "GET_BLIP_INFO_ID_TYPE": return I(0) == 1 && WaypointPosition.HasValue ? 4 : 0;
				case "GET_BLIP_INFO_ID_COORD": return WaypointPosition ?? new Vector3();
				case "GET_GROUND_Z_FOR_3D_COORD":
					// With no ground set, or a query height below the ground plane, the answer is
					// false and the height argument is left unwritten.
					if (!GroundZ.HasValue || F(2) < GroundZ.Value) return false;
					arguments[3].Value = GroundZ.Value;
					return true;
				case "START_EXPENSIVE_SYNCHRONOUS_SHAPE_TEST_LOS_PROBE":
				{
					int handle = NextHandle++;
					Probes[handle] = new[] { V(0), V(3) };
					return handle;
				}
				case "GET_SHAPE_TEST_RESULT": return ShapeTest(I(0), arguments);
			}

			if (name == "HIDE_HUD_AND_RADAR_THIS_FRAME" || name.StartsWith("0x")) return null;
			// Any other setting: on an entity (or the player) it is kept among that entity's flags,
			// otherwise among the world's settings.
			if (name.StartsWith("SET_") || name.StartsWith("DISPLAY_"))
			{
				Entity entity = E(0);
				if (entity != null && (A(0) is Entity || A(0) is Player))
				{
					entity.Flags[name.Substring(4)] = string.Join(", ", a.Skip(1).Select(Format));
				}
				else if (!FrameEffects.Contains(name))
				{
					Settings[name] = string.Join(", ", a.Select(Format));
				}
			}
			return null;
		}

		static int BlipAt(int sprite)
		{
			// The waypoint, handle 1, is the only blip the stand-in's map holds.
			return sprite == Waypoint && BlipCursor == 0 && WaypointPosition.HasValue ? 1 : 0;
		}

		/// <summary>
		/// The probe hits the ground plane or the ceiling plane.
		/// </summary>
		static object ShapeTest(int handle, InputArgument[] arguments)
		{
			Vector3[] probe;
			if (!Probes.TryGetValue(handle, out probe)) return 0;
			Vector3 start = probe[0], end = probe[1];
			float best = float.MaxValue;
			Vector3 normal = new Vector3();
			// The ground is hit from above, the ceiling from below.
			if (GroundZ.HasValue && start.Z > GroundZ.Value && end.Z <= GroundZ.Value)
			{
				// For example, start Z 10, end Z -10 and ground 0 give best = (0 - 10) / (-20) =
				// 0.5, the midpoint of the probe.
				best = (GroundZ.Value - start.Z) / (end.Z - start.Z);
				normal = new Vector3(0f, 0f, 1f);
			}
			if (CeilingZ.HasValue && start.Z < CeilingZ.Value && end.Z >= CeilingZ.Value)
			{
				best = (CeilingZ.Value - start.Z) / (end.Z - start.Z);
				normal = new Vector3(0f, 0f, -1f);
			}
			bool hit = best <= 1f;
			arguments[1].Value = hit;
			arguments[2].Value = hit ? start + (end - start) * best : new Vector3();
			arguments[3].Value = normal;
			// Entities are never hit, so the entity result is always 0.
			arguments[4].Value = 0;
			// 2 is returned for every known probe; an unknown handle gives 0 and leaves the
			// outputs unset.
			return 2;
		}

		internal static uint Joaat(string text)
		{
			uint hash = 0;
			foreach (char c in text.ToLowerInvariant())
			{
				hash += c;
				hash += hash << 10;
				hash ^= hash >> 6;
			}
			hash += hash << 3;
			hash ^= hash >> 11;
			hash += hash << 15;
			return hash;
		}
	}
}
