/*
 * Casts a line-of-sight probe between two points against the surfaces selected by the mask,
 * ignoring the player's character. The result is read within the same call.
 */
using GTA;
using GTA.Math;
using GTA.Native;

namespace CalbeTra
{
    public static class Physics
    {
        public static bool Raycast(Vector3 start, Vector3 end, RaycastMask bitMask, out RaycastHit hitInfo)
        {
            int handle = Function.Call<int>(Hash.START_EXPENSIVE_SYNCHRONOUS_SHAPE_TEST_LOS_PROBE, start.X, start.Y, start.Z, end.X, end.Y, end.Z, (int)bitMask, Game.Player.Character, 0);
            OutputArgument hit = new OutputArgument();
            OutputArgument endCoords = new OutputArgument();
            OutputArgument surfaceNormal = new OutputArgument();
            OutputArgument entityHit = new OutputArgument();
            Function.Call<int>(Hash.GET_SHAPE_TEST_RESULT, handle, hit, endCoords, surfaceNormal, entityHit);

            bool isHit = hit.GetResult<bool>();

            // With no hit, the out value stays a default RaycastHit, so only the return value
            // tells whether point, normal and objectHit hold anything.
            hitInfo = new RaycastHit();
            if (isHit)
            {
                hitInfo = new RaycastHit
                {
                    point = endCoords.GetResult<Vector3>(),
                    normal = surfaceNormal.GetResult<Vector3>(),
                    objectHit = entityHit.GetResult<int>()
                };
            }
            return isHit;
        }
    }
}
