/*
 * Implements a top-down camera that hovers straight above the player and rises with speed.
 * Enabling it records the current rendering camera's handle and blends from it into a new scripted
 * camera. Disabling it returns rendering to the game and destroys the camera. Each Update forces
 * script-camera rendering and disables the look controls. While the player aims, it turns the
 * character toward a smoothed stick direction. It then lerps a target height, limits it with an
 * upward raycast so the camera stays under ceilings, and places the camera above the player.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using System;
using System.Drawing;

using Control = CalbeTra.Control;

namespace NorroTo.Cam
{
    public class OldschoolGTACam : CoreScript
    {
        /// <summary>
        /// Created when the mode is enabled. Only its position is updated afterwards.
        /// </summary>
        Camera oldschoolCam;
        /// <summary>
        /// Smoothed camera height above the player's position, carried between frames.
        /// </summary>
        float currentHeight;

        public string[] hashes = new string[] { "F745B37630DF176B", "29961D490E5814FD" };

        /// <summary>
        /// Extra height per unit of speed. At speed 7 the target is 13 + 7 × 1 = 20.
        /// </summary>
        float speedHeightRatio = 1f;
        float defaultHeight = 13f;

        /// <summary>
        /// Lerp factor per second. At dt 0.016 the height closes 2 × 0.016 = 3.2% of the gap each
        /// frame.
        /// </summary>
        float heightSmoothing = 2f;
        /// <summary>
        /// Lerp factor per second for turning the aim direction toward new stick input.
        /// </summary>
        float aimSmoothing = 4f;
        float aimHeading = 0;

        float lastSuccessfulHeight = 0;

        /// <summary>
        /// Rendering camera handle at the moment the mode is enabled. It is the source of the blend
        /// into the new camera.
        /// </summary>
        int defaultCamHandle = 0;

        float height = -1.46f;
        float distance = 1.71f;

        Prop aimEntity;
        /// <summary>
        /// Aim direction in the XY plane, kept at unit length after each update.
        /// </summary>
        Vector3 aimPos = new Vector3();

        public OldschoolGTACam()
        {
            MainMenu.AddMainMenuItem(new QFMenuToggle("Old-School GTA Mode (WIP)", "Old School GTA Mode (Currently Weaposn do not aim correctly)", Active, ToggleOldSchoolMode), "Camera Mods");
        }

        float rotate = 0.0f;

        void ToggleOldSchoolMode(bool oldSchoolMode)
        {
            Active = oldSchoolMode;

            if (Active)
            {
                // Setup camera
                defaultCamHandle = World.RenderingCamera.Handle;

                // The camera is created with -90 on its X rotation. Update never changes the
                // rotation, so the camera keeps the angle it was given here.
                var camHandle = Function.Call<int>(Hash.CREATE_CAM_WITH_PARAMS, "default_scripted_camera", 150f, -599f, 205f, -90f, 0f, 0f, 45f, false, 2);

                oldschoolCam = new Camera(camHandle);
                // Starting height only; Update sets the position every frame.
                oldschoolCam.Position = Game.Player.Character.Position + new Vector3(0, 0, 5);

                // Blends in from the handle captured from the current rendering camera.
                Function.Call(Hash.SET_CAM_ACTIVE_WITH_INTERP, oldschoolCam.Handle, defaultCamHandle, 1f, true, true);
                World.RenderingCamera = oldschoolCam;

                Function.Call(Hash.SET_FIRST_PERSON_SHOOTER_CAMERA_HEADING_THIS_UPDATE, true);
            }
            else
            {
                // Restore camera to how it should be
                Function.Call(Hash.RENDER_SCRIPT_CAMS, false);
                oldschoolCam.Destroy();
                Function.Call(Hash.CLEAR_TIMECYCLE_MODIFIER, 1, 0, 3, 0);
                Function.Call(Hash.NETWORK_SET_IN_FREE_CAM_MODE);
            }
        }

        bool bool1 = false;
        bool bool2 = false;
        bool bool3 = false;
        bool bool4 = false;

        int int1 = 0;
        bool bool5 = false;

        bool col1 = false;
        bool col2 = false;

        bool doEveryFrame = false;

        public override void Update(float dt)
        {
            // Called every frame so the scripted camera stays the one being rendered.
            Function.Call(Hash.RENDER_SCRIPT_CAMS, true);

            Input.DisableControl(Control.LookLeftRight);
            Input.DisableControl(Control.LookRight);
            Input.DisableControl(Control.LookLeft);
            Input.DisableControl(Control.LookUpDown);
            Input.DisableControl(Control.LookUp);
            Input.DisableControl(Control.LookDown);

            // Rotate Player
            if (Game.Player.IsAiming)
            {
                var x = Input.GetDisabledAxis(Control.LookLeftRight);
                var y = -Input.GetDisabledAxis(Control.LookUpDown);
                
                var newAimPos = aimPos;

                // Input only replaces the aim when either axis is beyond 0.6. For example, x 0.3
                // and y 0.5 are ignored and the last direction is kept.
                if (Math.Abs(x) > 0.6f || Math.Abs(y) > 0.6f) // Deadzone for Controller
                {
                    newAimPos.X = x;
                    newAimPos.Y = y;
                }
                newAimPos.Normalize();
                aimPos = Vector3.Lerp(aimPos, newAimPos, aimSmoothing * dt);
                // The lerp between two unit vectors gives a shorter vector, so it is normalised
                // again to keep aimPos a direction.
                aimPos.Normalize();

                var targetPos = Game.Player.Character.Position + new Vector3(0f, 0f, 0.2f) + (aimPos * 10);

                Debug.DrawLine(Game.Player.Character.Position + new Vector3(0f, 0f, 0.2f), targetPos, Color.FromArgb(128, 0, 220, 0));

                Vector3 rotatedAim = aimPos;
                {
                    // rotate stays 0, so rotatedAim equals aimPos unless rotate is changed.
                    float angle = rotate * (float)(Math.PI / 180.0f);
                    rotatedAim.X = (float)(aimPos.X * Math.Cos(angle) - aimPos.Y * Math.Sin(angle));
                    rotatedAim.Y = (float)(aimPos.X * Math.Sin(angle) + aimPos.Y * Math.Cos(angle));
                }

                // Heading of the aim vector turned by rotate.
                aimHeading = (float)(180f / Math.PI * -Math.Atan2(rotatedAim.X, rotatedAim.Y));

                Game.Player.Character.Heading = aimHeading;
            }

            // Both bounds are -90, which pins the gameplay camera's pitch to a single value.
            GameplayCamera.ClampPitch(-90, -90);

            float speed = Game.Player.Character.Velocity.Length();
            // The target grows with the player's velocity magnitude on top of the 13-unit base.
            float targetHeight = defaultHeight + speed * speedHeightRatio;

            currentHeight = MathX.Lerp(currentHeight, targetHeight, heightSmoothing * dt);

            Vector3 bottomPos = Game.Player.Character.Position;
            Vector3 topPos = bottomPos + new Vector3(0, 0, currentHeight + 0.6f);

            RaycastHit res = default(RaycastHit);

            // Casts upward from the player to 0.6 past the smoothed height, against map geometry
            // only. On a hit the height drops to 0.5 below the hit point, so a ceiling 4 units up
            // gives 3.5. The next frame's lerp starts from that value.
            if (CalbeTra.Physics.Raycast(bottomPos, topPos, RaycastMask.Map, out res))
            {
                currentHeight = res.point.Z - Game.Player.Character.Position.Z - 0.5f;
            }

            // The camera sits directly above the player with no horizontal offset.
            oldschoolCam.Position = Game.Player.Character.Position + new Vector3(0, 0, currentHeight);
        }
    }
}
