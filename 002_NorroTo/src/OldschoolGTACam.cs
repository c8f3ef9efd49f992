/*
 * Replaces the game camera with a scripted top-down camera over the player. The toggle creates the
 * camera and renders it, remembering the previous rendering camera; turning the mode off destroys
 * it. Each Update hides the HUD and disables the look controls. While aiming, it turns the
 * disabled look stick into a smoothed aim direction, draws it as a line and tilts the camera
 * slightly. Camera height grows with the player's speed and is pulled under any world geometry an
 * upward ray hits; Update uses oldschoolCam, so it relies on the toggle having created it.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using System.Drawing;

public class OldschoolGTACam : CoreScript
{
    Camera oldschoolCam;
    float currentHeight, aimHeading, lastSuccessfulHeight;
    int defaultCamHandle;
    Prop aimEntity;
    Vector3 aimPos;
    float rotate;
    bool bool1, bool2, bool3, bool4;
    int int1;
    bool bool5;
    bool col1, col2, doEveryFrame;
    public string[] hashes = new string[] { "F745B37630DF176B", "29961D490E5814FD" };

    float speedHeightRatio = 1f;
    float defaultHeight = 13f;
    float heightSmoothing = 2f;
    float aimSmoothing = 4f;

    float height = -1.46f;
    float distance = 1.71f;

    public OldschoolGTACam()
    {
        ModMenu.AddMainMenuItem(new QFMenuToggle("Old-School GTA Mode (WIP)", "Old School GTA Mode (Currently Weaposn do not aim correctly)", Active, ToggleOldSchoolMode), "Camera Mods");
    }

    void ToggleOldSchoolMode(bool oldSchoolMode)
    {
        Active = oldSchoolMode;
        if (Active)
        {
            defaultCamHandle = World.RenderingCamera.Handle;
            // Created looking straight down (pitch -90) with a 45 degree field of view; the
            // position is replaced on the next line.
            int newCamHandle = Function.Call<int>(Hash.CREATE_CAM_WITH_PARAMS, "default_scripted_camera", 150f, -599f, 205f, -90f, 0f, 0f, 45f, false, 2);
            oldschoolCam = new Camera(newCamHandle);
            oldschoolCam.Position = Game.Player.Character.Position + new Vector3(0, 0, 5);
            Function.Call(Hash.SET_CAM_ACTIVE_WITH_INTERP, oldschoolCam.Handle, defaultCamHandle, 1.0f, true, true);
            World.RenderingCamera = oldschoolCam;
            Function.Call(Hash.RENDER_SCRIPT_CAMS, true);
        }
        else
        {
            // Turning the mode off restores the radar and focus, stops rendering the scripted
            // camera and destroys it.
            Function.Call(Hash.RENDER_SCRIPT_CAMS, false);
            oldschoolCam.Destroy();
            Function.Call(Hash.DISPLAY_RADAR, true);
            Function.Call(Hash.SET_THIRD_PERSON_CAM_RELATIVE_PITCH_LIMITS_THIS_UPDATE, 1, 0, 3, 0);
            Function.Call(Hash.CLEAR_FOCUS);
        }
    }

    public override void Update(float dt)
    {
        Function.Call(Hash.HIDE_HUD_AND_RADAR_THIS_FRAME);

        // Look input is disabled so it no longer turns the game camera, while the aiming code
        // below still reads it through the disabled-axis calls.
        Input.DisableControl(Control.LookLeftRight);
        Input.DisableControl(Control.LookUpDown);
        Input.DisableControl(Control.LookUpOnly);
        Input.DisableControl(Control.LookDownOnly);
        Input.DisableControl(Control.LookLeftOnly);
        Input.DisableControl(Control.LookRightOnly);

        if (Game.Player.IsAiming)
        {
            float disabledHorizontalAxis = Input.GetDisabledAxis(Control.LookLeftRight);
            float disabledVerticalAxis = -Input.GetDisabledAxis(Control.LookUpDown);

            Vector3 aimVec = this.aimPos;

            // A new aim direction is taken only when either stick axis passes 0.6; a lighter push
            // keeps the last direction.
            if (Math.Abs(disabledHorizontalAxis) > 0.6f || Math.Abs(disabledVerticalAxis) > 0.6f)
            {
                aimVec.X = disabledHorizontalAxis;
                aimVec.Y = disabledVerticalAxis;
            }

            aimVec.Normalize();
            // Moves aimPos part of the way toward the new direction, then renormalises it. At
            // aimSmoothing 4 and dt 0.016, the step is 0.064 of the gap per frame.
            aimPos = Vector3.Lerp(aimPos, aimVec, aimSmoothing * dt);
            aimPos.Normalize();

            Vector3 aimTarget = Game.Player.Character.Position + new Vector3(0, 0, 0.2f) + aimPos * 10.0f;

            //Draw Aiming Line //
            Debug.DrawLine(Game.Player.Character.Position + new Vector3(0, 0, 0.2f), aimTarget, Color.FromArgb(128, 0, 220, 0));

            //Aiming Implementation//
            Vector3 a = aimPos;

            // a is aimPos rotated 45 degrees about the vertical axis; 0.017453292 converts degrees
            // to radians.
            a.X = (float)(aimPos.X * Math.Cos(45 * 0.017453292f) - aimPos.Y * Math.Sin(45 * 0.017453292f));
            a.Y = (float)(aimPos.X * Math.Sin(45 * 0.017453292f) + aimPos.Y * Math.Cos(45 * 0.017453292f));

            Vector3 b = aimPos;
            float rotValue = rotate * 0.017453292f; // Convert degrees to radians //
            b.X = (float)(aimPos.X * Math.Cos(rotValue) - aimPos.Y * Math.Sin(rotValue));
            b.Y = (float)(aimPos.X * Math.Sin(rotValue) + aimPos.Y * Math.Cos(rotValue));

            // Heading in degrees of the aim rotated by rotate, from -atan2(x, y) times 57.29578
            // degrees per radian.
            aimHeading = (float)(57.29578f * -Math.Atan2(b.X, b.Y));

            // Tilts the camera away from straight down by a fifth of the rotated aim components.
            oldschoolCam.Rotation = new Vector3(-90, 0, 0) - new Vector3(-a.Y * 0.2f, a.X * 0.2f, 0);
        }

        //Pitch Correction//
        GameplayCamera.ClampPitch(-90, -90);

        float pedSpeed = Game.Player.Character.Velocity.Length();
        // Standing still, the target height is 13 m; at 10 m/s it is 23 m. currentHeight eases
        // toward it by heightSmoothing × dt per frame.
        float expectedHeight = defaultHeight + pedSpeed * speedHeightRatio;
        currentHeight = MathX.Lerp(currentHeight, expectedHeight, heightSmoothing * dt);

        Vector3 traceStart = Game.Player.Character.Position;

        // Ray from the player straight up to 0.6 m above the intended camera height.
        Vector3 traceDest = traceStart + new Vector3(0, 0, currentHeight + 0.6f);

        RaycastHit Hit = default(RaycastHit);

        if (Physics.Raycast(traceStart, traceDest, RaycastMask.World, ref Hit))
        {
            // On a hit, the camera is kept 0.5 m below the hit point. A ceiling 8 m above the
            // player gives a height of 7.5 m, which is also where the next frame's easing starts.
            currentHeight = Hit.point.Z - Game.Player.Character.Position.Z - 0.5f;
        }

        oldschoolCam.Position = Game.Player.Character.Position + new Vector3(0, 0, currentHeight);
    }
}
