/*
 * Casts a shape-test ray between two points, excluding the player's character. It reads the result
 * straight away and fills RaycastHit with point, normal and entity handle only when something was
 * hit.
 */
using GTA;
using GTA.Math;
using GTA.Native;

public static class Physics
{
    public static bool Raycast(Vector3 start, Vector3 end, RaycastMask bitMask, out RaycastHit hitInfo)
    {
        // The mask is passed as integer flags, and the player's character is given as the entity
        // the ray ignores.
        int shapeTest = Function.Call<int>(Hash.START_SHAPE_TEST_RAY, start.X, start.Y, start.Z, end.X, end.Y, end.Z, (int)bitMask, Game.Player.Character, 0);

        OutputArgument hit = new OutputArgument();
        OutputArgument endCoords = new OutputArgument();
        OutputArgument surfaceNormal = new OutputArgument();
        OutputArgument entityHit = new OutputArgument();
        Function.Call<int>(Hash.GET_SHAPE_TEST_RESULT, shapeTest, hit, endCoords, surfaceNormal, entityHit);
        bool didHit = hit.GetResult<bool>();

        // The out parameter must be assigned, so a miss returns a default RaycastHit with false.
        hitInfo = new RaycastHit();
        if (didHit)
        {
            hitInfo =new RaycastHit()
            {
                point = endCoords.GetResult<Vector3>(),
                normal = surfaceNormal.GetResult<Vector3>(),
                objectHit = entityHit.GetResult<int>()
            };
        }

        return didHit;
    }
}
