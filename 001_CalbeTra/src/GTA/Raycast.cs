using System;

namespace GTA
{
    /// <summary>
    /// A structure containing information of an object hit by a raycast.
    /// </summary>
    public struct RaycastHit
    {
        /// <summary>
        /// The exact point in worldspace the raycast collided with.
        /// </summary>
        public Math.Vector3 point;

        /// <summary>
        /// The surface normal of the hit.
        /// </summary>
        public Math.Vector3 normal;

        /// <summary>
        /// The object the raycast hit.
        /// </summary>
        /// <remarks>
        /// Can be an <see cref="Entity"/>, a <see cref="Vehicle"/>, a <see cref="Ped"/>, or a <see cref="Prop"/>, or the <see cref="GTA.World.GetGroundHeight"/>.
        /// </remarks>
        public object objectHit;
    }

	/// <summary>
	/// An enum to easily filter objects to hit raycast against.
	/// </summary>
	/// <remarks>
	/// <para><i>THESE ARE NOT THE REAL NAMES!</i></para>
	/// <para>We don't know what the raycast flags actually are.</para>
	/// </remarks>
	[Flags]
	public enum RaycastMask : int
	{
		/// <summary>
		/// Map/Props, can also be triggered by 'World.GetGroundHeight'.
		/// </summary>
		Map = 1,
		/// <summary>
		/// General entities, gets triggered by mission created vehicles and props.
		/// </summary>
		MissionEntities = 2,
		/// <summary>
		/// Peds, if they aren't invincible.
		/// </summary>
		Pedestrians = 4,
		/// <summary>
		/// "Some" peds... We have no idea what peds get triggered by this.
		/// </summary>
		Pedestrians2 = 8,
		/// <summary>
		/// General objects, (All?) getting triggered by the previously un checked vehicles and props.
		/// </summary>
		Objects = 16,
		/// <summary>
		/// Unknown, does respond to "Some" props.
		/// </summary>
		UnknownLayer6 = 32,
		/// <summary>
		/// Unknown, shares the same prop group as "UnknownLayer6" and "UnknownLayer8".
		/// </summary>
		UnknownLayer7 = 64,
		/// <summary>
		/// Unknown, our default None/All flag?
		/// </summary>
		UnknownLayer8 = 128,
		/// <summary>
		/// Responds to the "Bush" prop group.
		/// </summary>
		Vegetation = 256,

		/// <summary>
		/// Each member is a single bit, 512 here, so masks combine with |, for example Map |
		/// Pedestrians = 5. No member is 0, so an empty mask has no name and prints as "0".
		/// </summary>
		UnknownLAyer10 = 512,
	}
}
