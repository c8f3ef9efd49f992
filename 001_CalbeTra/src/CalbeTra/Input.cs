/*
 * Thin static wrappers over the game's control natives: held, just pressed and just released
 * checks, the same checks for disabled controls, analog values, and disabling a control. Each
 * passes the Control enum as its integer value.
 */
using GTA;
using GTA.Native;

namespace CalbeTra
{
    public static class Input
    {
        public static bool GetButtonDown(Control control)
        {
            return Function.Call<bool>(Hash.IS_CONTROL_JUST_PRESSED, 2, (int)control);
        }

        public static bool GetButton(Control control)
        {
            return Function.Call<bool>(Hash.IS_CONTROL_PRESSED, 2, (int)control);
        }

        public static bool GetButtonUp(Control control)
        {
            return Function.Call<bool>(Hash.IS_CONTROL_JUST_RELEASED, 2, (int)control);
        }

        /// <summary>
        /// The disabled variants still report a control after DisableControl has blocked it, so a
        /// script can stop the game's own use of a button and still read it.
        /// </summary>
        public static bool GetDisabledButtonDown(Control control)
        {
            return Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, 2, (int)control);
        }

        public static bool GetDisabledButton(Control control)
        {
            return Function.Call<bool>(Hash.IS_DISABLED_CONTROL_PRESSED, 2, (int)control);
        }

        public static bool GetDisabledButtonUp(Control control)
        {
            return Function.Call<bool>(Hash.IS_DISABLED_CONTROL_JUST_RELEASED, 2, (int)control);
        }

        public static void DisableControl(Control control)
        {
            // The block lasts only for the current frame, so this must be called every tick.
            Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, (int)control, 1);
        }

        public static float GetAxis(Control control)
        {
            return Function.Call<float>(Hash.GET_CONTROL_NORMAL, 2, (int)control);
        }

        public static float GetDisabledAxis(Control control)
        {
            return Function.Call<float>(Hash.GET_DISABLED_CONTROL_NORMAL, 2, (int)control);
        }
    }
}
