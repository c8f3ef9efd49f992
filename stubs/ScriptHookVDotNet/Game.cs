// Stand-in for the script host's GTA namespace: scripts, the game, the player, cameras, the world and the screen.
using System;
using System.Drawing;
using System.Linq;
using GTA.Math;
using GTA.Native;

namespace GTA
{
	/// <summary>
	/// Scripts add themselves to Sim when constructed and are ticked from Sim.Frame, and the game
	/// classes here read and write Sim's state and record each write as a call instead of acting on
	/// a game.
	/// </summary>
	public abstract class Script
	{
		internal int nextTick;
		internal bool aborted;

		protected Script()
		{
			Sim.Scripts.Add(this);
		}

		public event EventHandler Tick;

		/// <summary>
		/// Milliseconds of game time between ticks; 0 ticks every frame.
		/// </summary>
		public int Interval { get; set; }

		internal void RaiseTick()
		{
			if (Tick != null) Tick(this, EventArgs.Empty);
		}

		/// <summary>
		/// Game time moves on, at least one frame, without ticking the scripts.
		/// </summary>
		public static void Wait(int milliseconds)
		{
			// The real host's Wait yields, so other scripts run and frames pass meanwhile; here
			// the caller just carries on, at least one frame (about 16.7 ms) later in game time,
			// so Wait(0) still moves time by 16.7 ms.
			Sim.Advance(System.Math.Max(milliseconds, Sim.FrameSeconds * 1000.0));
		}
	}

	/// <summary>
	/// The domain the scripts are loaded into; the host sets it before it creates the scripts.
	/// </summary>
	public sealed class ScriptDomain
	{
		internal ScriptDomain()
		{
		}

		public static ScriptDomain CurrentDomain { get; internal set; }

		public AppDomain AppDomain { get { return AppDomain.CurrentDomain; } }
	}

	public static class Game
	{
		public static Player Player { get { return Sim.Player; } }

		/// <summary>
		/// Always 1/60 s times TimeScale here, not a measured frame time.
		/// </summary>
		public static float LastFrameTime { get { return Sim.FrameSeconds * Sim.TimeScale; } }

		public static int GameTime { get { return Sim.GameTime; } }

		public static float TimeScale
		{
			get { return Sim.TimeScale; }
			set { Sim.Write("Game", "TimeScale", value); Sim.TimeScale = value; }
		}

		/// <summary>
		/// The stand-in holds no game text, so every label reads as missing, which the game
		/// answers with "NULL".
		/// </summary>
		public static string GetGXTEntry(string entry)
		{
			return "NULL";
		}
	}

	public sealed class Player
	{
		internal Player()
		{
		}

		public Ped Character { get { return Sim.PlayerPed; } }

		public bool IsAlive { get { return !Sim.PlayerPed.IsDead; } }

		/// <summary>
		/// Aiming by the host's command, or while the Aim control (25) is held.
		/// </summary>
		public bool IsAiming { get { return Sim.Aiming || Sim.Pressed.ContainsKey(25); } }

		public bool CanControlCharacter { get { return !Sim.PlayerPed.IsDead && !Sim.Arrested; } }

		public int WantedLevel
		{
			get { return Sim.WantedLevel; }
			set { Sim.Write("Game.Player", "WantedLevel", value); Sim.WantedLevel = System.Math.Max(0, System.Math.Min(5, value)); }
		}

		public int Money
		{
			get { return Sim.Money; }
			set { Sim.Write("Game.Player", "Money", value); Sim.Money = value; }
		}

		/// <summary>
		/// The entity the player aims at; nothing while not aiming.
		/// </summary>
		public Entity GetTargetedEntity()
		{
			return IsAiming && Sim.Target != null && Sim.Target.exists ? Sim.Target : null;
		}

		public override string ToString()
		{
			return "player";
		}
	}

	public sealed class Blip
	{
		internal Blip(int handle)
		{
			Handle = handle;
		}

		public int Handle { get; private set; }

		public override string ToString()
		{
			return "blip#" + Handle;
		}
	}

	public sealed class Camera
	{
		public Camera(int handle)
		{
			Handle = handle;
		}

		public int Handle { get; private set; }

		CamState State
		{
			get
			{
				CamState state;
				return Sim.Cameras.TryGetValue(Handle, out state) ? state : new CamState();
			}
		}

		public Vector3 Position
		{
			get { return State.Position; }
			set { Sim.Write(this, "Position", value); State.Position = value; }
		}

		public void Destroy()
		{
			Sim.Call(this + ".Destroy()");
			Sim.Cameras.Remove(Handle);
		}

		public Vector3 Rotation
		{
			get { return State.Rotation; }
			set { Sim.Write(this, "Rotation", value); State.Rotation = value; }
		}

		public float FieldOfView
		{
			get { return State.FieldOfView; }
			set { Sim.Write(this, "FieldOfView", value); State.FieldOfView = value; }
		}

		public override string ToString()
		{
			return "camera#" + Handle;
		}
	}

	public static class GameplayCamera
	{
		public static Vector3 Position { get { return Sim.GameplayCamPosition; } }

		public static Vector3 Rotation { get { return Sim.GameplayCamRotation; } }

		public static Vector3 Direction
		{
			get
			{
				Vector3 rotation = Rotation;
				double pitch = rotation.X * System.Math.PI / 180.0;
				return Sim.Forward(rotation.Z) * (float)System.Math.Cos(pitch) + new Vector3(0f, 0f, (float)System.Math.Sin(pitch));
			}
		}

		public static float FieldOfView { get { return Sim.GameplayCam.FieldOfView; } }

		public static void ClampPitch(float min, float max)
		{
			Sim.Call("GameplayCamera.ClampPitch(" + Sim.Format(min) + ", " + Sim.Format(max) + ")");
			Sim.GameplayCam.Rotation.X = System.Math.Max(min, System.Math.Min(max, Sim.GameplayCam.Rotation.X));
		}
	}

	public static class World
	{
		public static Camera RenderingCamera
		{
			get { return new Camera(Sim.RenderingCam); }
			set
			{
				Sim.Write("World", "RenderingCamera", value);
				foreach (CamState cam in Sim.Cameras.Values) cam.Active = false;
				if (value != null && Sim.Cameras.ContainsKey(value.Handle)) Sim.Cameras[value.Handle].Active = true;
				Sim.ScriptCamsRendered = value != null;
			}
		}

		public static TimeSpan CurrentDayTime
		{
			get { return Sim.Clock.TimeOfDay; }
			set { Sim.Write("World", "CurrentDayTime", value); Sim.Clock = Sim.Clock.Date + TimeSpan.FromTicks(value.Ticks % TimeSpan.TicksPerDay); }
		}

		public static DateTime CurrentDate { get { return Sim.Clock.Date; } }

		public static Weather Weather
		{
			get { return Sim.Weather; }
			set { Sim.Write("World", "Weather", value); Sim.Weather = value; }
		}

		public static Ped[] GetNearbyPeds(Ped ped, float radius)
		{
			return Sim.Near<Ped>(ped.Position, radius, ped).ToArray();
		}

		public static Vehicle[] GetNearbyVehicles(Ped ped, float radius)
		{
			return Sim.Near<Vehicle>(ped.Position, radius, null).ToArray();
		}

		public static Ped GetClosestPed(Vector3 position, float radius)
		{
			return Sim.Near<Ped>(position, radius, null).OrderBy(p => p.Position.DistanceTo(position)).FirstOrDefault();
		}

		public static Ped CreatePed(Model model, Vector3 position)
		{
			// The model is used at once; this stub neither requests it nor waits for it to load,
			// as the library's CreatePed does.
			if (!model.IsPed) return null;
			Ped ped = (Ped)Sim.Spawn(model, position, 0f);
			Sim.Call("World.CreatePed(" + model + ", " + position + ") = " + ped);
			return ped;
		}

		public static Ped CreateRandomPed(Vector3 position)
		{
			PedHash[] models = (PedHash[])Enum.GetValues(typeof(PedHash));
			Ped ped = (Ped)Sim.Spawn(models[Sim.Random.Next(models.Length)], position, 0f);
			Sim.Call("World.CreateRandomPed(" + position + ") = " + ped + " " + ped.Model);
			return ped;
		}

		public static Vehicle CreateVehicle(Model model, Vector3 position, float heading = 0f)
		{
			if (!model.IsVehicle) return null;
			Vehicle vehicle = (Vehicle)Sim.Spawn(model, position, heading);
			Sim.Call("World.CreateVehicle(" + model + ", " + position + ", " + Sim.Format(heading) + ") = " + vehicle);
			return vehicle;
		}

		public static int AddRelationshipGroup(string name)
		{
			Sim.Call("World.AddRelationshipGroup(\"" + name + "\")");
			Sim.Settings["Relationship group " + name] = ((int)Sim.Joaat(name)).ToString();
			return (int)Sim.Joaat(name);
		}

		public static void SetRelationshipBetweenGroups(Relationship relationship, int group1, int group2)
		{
			Sim.Call("World.SetRelationshipBetweenGroups(" + relationship + ", " + group1 + ", " + group2 + ")");
			Sim.Settings["Relationship " + group1 + " to " + group2] = relationship.ToString();
		}
	}

	public static class UI
	{
		public const int WIDTH = 1280;

		public static void ShowSubtitle(string message, int duration)
		{
			Sim.Subtitle = message;
			Sim.SubtitleUntil = Sim.GameTime + duration;
			Sim.Output("subtitle: " + message);
		}

		public static void Notify(string message)
		{
			Sim.Output("notification: " + message);
		}
	}

	public static class Audio
	{
		public static void PlaySoundFromEntity(Entity entity, string sound, string set)
		{
			// Only recorded as a call; no sound plays.
			Sim.Call("Audio.PlaySoundFromEntity(" + entity + ", \"" + sound + "\", \"" + set + "\")");
		}
	}

	public class UIRectangle
	{
		public UIRectangle(Point position, Size size, Color color)
		{
			Position = position;
			Size = size;
			Color = color;
		}

		internal Point Position { get; set; }
		public Size Size { get; set; }
		public Color Color { get; set; }

		public void Draw(Size offset)
		{
			// Drawing only records the rectangle, so a later UIText.Draw can find the box under
			// its text.
			Sim.Rects.Add(new System.Collections.Generic.KeyValuePair<Rectangle, Color>(new Rectangle(Position + offset, Size), Color));
		}
	}

	public class UIText
	{
		public UIText(string caption, Point position, float scale, Color color, Font font, bool centered)
		{
			Caption = caption;
			Position = position;
			Scale = scale;
			Color = color;
			Font = font;
			Centered = centered;
		}

		public string Caption { get; set; }
		internal Point Position { get; set; }
		internal float Scale { get; set; }
		public Color Color { get; set; }
		public Font Font { get; set; }
		internal bool Centered { get; set; }

		/// <summary>
		/// Text drawn darker than the box under it is shown inverted, the way a selected row is.
		/// </summary>
		public void Draw(Size offset)
		{
			Point at = Position + offset;
			var under = Sim.Rects.LastOrDefault(r => r.Key.Contains(at) && r.Value.A > 128);
			bool inverted = under.Key != Rectangle.Empty && under.Value.GetBrightness() > Color.GetBrightness();
			// Only the caption and the inverted flag are kept; font, scale, colour and centring
			// are never shown anywhere.
			Sim.Screen.Add(new ScreenText { Text = Caption, Selected = inverted });
		}
	}
}
