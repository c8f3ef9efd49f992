/*
 * Thin static wrappers that read or disable a game control through natives. They cover
 * just-pressed, held and just-released checks, their disabled-control counterparts, and analog
 * readings.
 */
using GTA;
using GTA.Native;

public static class Input
{
    /// <summary>
    /// Every read passes 2 as the first native argument, and DisableControl passes 0; new wrappers
    /// should pass the same values.
    /// </summary>
    public static bool GetButtonDown(Control control) => Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, (int)control);

    public static bool GetButton(Control control) => Function.Call<bool>(Hash.IS_CONTROL_PRESSED, 2, (int)control);

    public static bool GetButtonUp(Control control) => Function.Call<bool>(Hash.IS_CONTROL_JUST_RELEASED, 2, (int)control);

    /// <summary>
    /// The Disabled variants still report input for controls that were switched off with
    /// DisableControl.
    /// </summary>
    public static bool GetDisabledButtonDown(Control control) => Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)control);

    public static bool GetDisabledButton(Control control) => Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)control);

    public static bool GetDisabledButtonUp(Control control) => Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_RELEASED, 2, (int)control);

    public static void DisableControl(Control control) => Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)control, 1);

    public static float GetAxis(Control control) => Function.Call<float>(Hash.GET_CONTROL_NORMAL, 2, (int)control);

    public static float GetDisabledAxis(Control control) => Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 2, (int)control);
}
