// Stand-in for the script host's GTA.Native: native calls are answered by the stand-in's state (Sim.Native).
using System;
using GTA.Math;

namespace GTA.Native
{
	/// <summary>
	/// The natives the mods call by name. The values are the stand-in's own; the game's hashes
	/// are not needed here.
	/// </summary>
	public enum Hash : ulong
	{
		/// <summary>
		/// Function.Call passes its wrapped values to Sim.Native, which answers by name from Sim's
		/// state, and Convert turns the answer into the type asked for.
		/// </summary>
		CLEAR_PLAYER_WANTED_LEVEL,
		CLEAR_TIMECYCLE_MODIFIER,
		CREATE_CAM_WITH_PARAMS,
		CREATE_GROUP,
		CREATE_RANDOM_COPS,
		DISABLE_CONTROL_ACTION,
		DISPLAY_RADAR,
		DOES_BLIP_EXIST,
		DOES_ENTITY_EXIST,
		DOES_GROUP_EXIST,
		DRAW_BOX,
		DRAW_DEBUG_SPHERE,
		DRAW_LINE,
		DRAW_RECT,
		ENABLE_CONTROL_ACTION,
		GET_BLIP_INFO_ID_COORD,
		GET_BLIP_INFO_ID_TYPE,
		GET_CONTROL_NORMAL,
		GET_DISABLED_CONTROL_NORMAL,
		GET_ENTITY_VELOCITY,
		GET_FIRST_BLIP_INFO_ID,
		GET_GAMEPLAY_CAM_ROT,
		GET_GROUND_Z_FOR_3D_COORD,
		GET_HASH_KEY,
		GET_IS_TASK_ACTIVE,
		GET_NEXT_BLIP_INFO_ID,
		GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS,
		GET_PLAYER_MAX_ARMOUR,
		GET_SHAPE_TEST_RESULT,
		GET_VEHICLE_PED_IS_USING,
		GIVE_DELAYED_WEAPON_TO_PED,
		GIVE_WEAPON_TO_PED,
		HAS_MODEL_LOADED,
		HAS_NAMED_PTFX_ASSET_LOADED,
		HAS_WEAPON_ASSET_LOADED,
		IS_CONTROL_JUST_PRESSED,
		IS_CONTROL_JUST_RELEASED,
		IS_CONTROL_PRESSED,
		IS_DISABLED_CONTROL_JUST_PRESSED,
		IS_DISABLED_CONTROL_JUST_RELEASED,
		IS_DISABLED_CONTROL_PRESSED,
		IS_ENTITY_DEAD,
		IS_ENTITY_PLAYING_ANIM,
		IS_PED_COMPONENT_VARIATION_VALID,
		IS_PED_DOING_DRIVEBY,
		IS_PED_RUNNING,
		IS_PLAYER_BEING_ARRESTED,
		NETWORK_SET_IN_FREE_CAM_MODE,
		RENDER_SCRIPT_CAMS,
		REQUEST_IPL,
		REQUEST_MODEL,
		REQUEST_NAMED_PTFX_ASSET,
		REQUEST_WEAPON_ASSET,
		RESET_PED_RAGDOLL_TIMER,
		SET_CAM_ACTIVE,
		SET_CAM_ACTIVE_WITH_INTERP,
		SET_CLOCK_DATE,
		SET_DEBUG_LINES_AND_SPHERES_DRAWING_ACTIVE,
		SET_ENTITY_COLLISION,
		SET_ENTITY_COORDS_NO_OFFSET,
		SET_ENTITY_PROOFS,
		SET_EXPLOSIVE_AMMO_THIS_FRAME,
		SET_EXPLOSIVE_MELEE_THIS_FRAME,
		SET_FIRE_AMMO_THIS_FRAME,
		SET_FIRST_PERSON_SHOOTER_CAMERA_HEADING_THIS_UPDATE,
		SET_GRAVITY_LEVEL,
		SET_MODEL_AS_NO_LONGER_NEEDED,
		SET_PED_AS_GROUP_LEADER,
		SET_PED_AS_GROUP_MEMBER,
		SET_PED_CAN_RAGDOLL_FROM_PLAYER_IMPACT,
		SET_PED_COMPONENT_VARIATION,
		SET_PED_DEFAULT_COMPONENT_VARIATION,
		SET_PED_INTO_VEHICLE,
		SET_PED_IS_DRUNK,
		SET_PED_MOVE_RATE_IN_WATER_OVERRIDE,
		SET_PED_RAGDOLL_ON_COLLISION,
		SET_PED_TO_RAGDOLL,
		SET_PLAYER_INVINCIBLE,
		SET_PLAYER_MODEL,
		SET_PLAYER_NOISE_MULTIPLIER,
		SET_RANDOM_EVENT_FLAG,
		SET_RIOT_MODE_ENABLED,
		SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER,
		SET_SUPER_JUMP_THIS_FRAME,
		SET_SWIM_MULTIPLIER_FOR_PLAYER,
		SET_TIMECYCLE_MODIFIER,
		SET_TIMECYCLE_MODIFIER_STRENGTH,
		SET_VEHICLE_CAN_BE_VISIBLY_DAMAGED,
		SET_VEHICLE_DIRT_LEVEL,
		SET_VEHICLE_ENGINE_ON,
		SET_VEHICLE_TYRES_CAN_BURST,
		SET_VEHICLE_WHEELS_CAN_BREAK,
		SET_WIND,
		SET_WIND_DIRECTION,
		SET_WIND_SPEED,
		SHOOT_SINGLE_BULLET_BETWEEN_COORDS,
		SPECIAL_ABILITY_FILL_METER,
		START_EXPENSIVE_SYNCHRONOUS_SHAPE_TEST_LOS_PROBE,
		START_PARTICLE_FX_NON_LOOPED_AT_COORD,
		TASK_FOLLOW_TO_OFFSET_OF_ENTITY,
		USE_PARTICLE_FX_ASSET,
		_GET_BLIP_INFO_ID_ITERATOR,
	}

	public class InputArgument
	{
		internal object Value;

		internal InputArgument(object value)
		{
			Value = value;
		}

		public static implicit operator InputArgument(bool value) { return new InputArgument(value); }
		public static implicit operator InputArgument(int value) { return new InputArgument(value); }
		public static implicit operator InputArgument(uint value) { return new InputArgument(value); }
		public static implicit operator InputArgument(float value) { return new InputArgument(value); }
		public static implicit operator InputArgument(double value) { return new InputArgument((float)value); }
		public static implicit operator InputArgument(string value) { return new InputArgument(value); }
		public static implicit operator InputArgument(Entity value) { return new InputArgument(value); }
		public static implicit operator InputArgument(Player value) { return new InputArgument(value); }
		public static implicit operator InputArgument(Blip value) { return new InputArgument(value); }
	}

	public class OutputArgument : InputArgument
	{
		public OutputArgument() : base(null)
		{
		}

		public T GetResult<T>()
		{
			// Holds whatever Sim.Native wrote into Value; if no native set it, the result is the
			// default of T.
			return Function.Convert<T>(Value);
		}
	}

	public static class Function
	{
		public static void Call(Hash hash, params InputArgument[] arguments)
		{
			Sim.Native(hash, arguments);
		}

		public static T Call<T>(Hash hash, params InputArgument[] arguments)
		{
			return Convert<T>(Sim.Native(hash, arguments));
		}

		internal static T Convert<T>(object value)
		{
			if (value is T) return (T)value;
			Type type = typeof(T);
			if (value == null) return default(T);
			if (type == typeof(Vehicle) || type == typeof(Ped) || type == typeof(Entity)) return (T)(object)Sim.EntityOf(System.Convert.ToInt32(value));
			if (type == typeof(Blip)) return (T)(object)new Blip(System.Convert.ToInt32(value));
			if (value is Entity) value = ((Entity)value).Handle;
			return (T)System.Convert.ChangeType(value, type);
		}
	}
}
