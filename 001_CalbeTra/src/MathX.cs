/// <summary>
/// Degree/radian factors (180/π and π/180) and an unclamped lerp: Lerp(0, 10, 1.5) gives 15.
/// </summary>
public static class MathX
{
	public const float RadToDeg = 57.29578f;

	public const float DegToRad = 0.017453292f;

	public static float Lerp(float start, float end, float percent)
	{
		return start + percent * (end - start);
	}
}
