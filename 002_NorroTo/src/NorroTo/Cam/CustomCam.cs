/*
 * Implements a free-moving photo camera and screen filters as a "Camera Settings" submenu. Turning
 * the toggle on creates a scripted camera that copies the gameplay camera's position, rotation and
 * field of view, then makes it the rendering camera. Turning it off hands rendering back, destroys
 * the camera and clears any timecycle filter. Update then moves, turns and zooms that camera each
 * frame, reading controls that it disables first. The filter text slider and the intensity slider
 * work on their own and apply a timecycle modifier and its strength directly.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

using Control = CalbeTra.Control;

namespace NorroTo.Cam
{
    public class CustomCam : CoreScript
    {
        /// <summary>
        /// Created when the toggle turns on and destroyed when it turns off; Update reads and
        /// writes it every frame.
        /// </summary>
        Camera photoModeCam;
        /// <summary>
        /// Units per second at full axis deflection, scaled by dt: an axis of 1 at dt 0.02 moves
        /// the camera 0.1 in one frame.
        /// </summary>
        const float Speed = 5f;
        /// <summary>
        /// The negative sign inverts the look axes. An axis of 1 at dt 0.02 changes the rotation by
        /// -1.5 in one frame.
        /// </summary>
        const float RotationSpeed = -75f;
        QFMenuToggle toggleItem = null;
        /// <summary>
        /// Index into filters, set by the Filter text slider.
        /// </summary>
        int selectedFilter;
        /// <summary>
        /// Current Camera Rotation.
        /// </summary>
        Vector3 currentRot;

        /// <summary>
        /// Timecycle modifier names handed to SET_TIMECYCLE_MODIFIER. The Filter slider's position
        /// is used directly as the index.
        /// </summary>
        string[] filters = {
            "No_Filter",
            "phone_cam1",
            "phone_cam2",
            "phone_cam3",
            "phone_cam4",
            "phone_cam5",
            "phone_cam6",
            "phone_cam7",
            "phone_cam9",
            "phone_cam10",
            "phone_cam11",
            "phone_cam12",
            "phone_cam13",
            "li",
            "NG_filmic01",
            "NG_filmic02",
            "NG_filmic03",
            "NG_filmic04",
            "NG_filmic05",
            "NG_filmic06",
            "NG_filmic07",
            "NG_filmic08",
            "NG_filmic09",
            "NG_filmic10",
            "NG_filmic11",
            "NG_filmic12",
            "NG_filmic13",
            "NG_filmic14",
            "NG_filmic15",
            "NG_filmic16",
            "NG_filmic17",
            "NG_filmic18",
            "NG_filmic19",
            "NG_filmic20",
            "underwater",
            "underwater_deep",
            "Vagos",
            "blackNwhite",
            "pulse",
            "traffic_skycam",
            "player_transition_scanlines",
            "BloomMid",
            "DrivingFocusLight",
            "BulletTimeLight",
            "REDMIST",
            "REDMIST_blend",
            "MP_Powerplay",
            "MP_Killstreak",
            "MP_Killstreak_blend",
            "MP_Loser",
            "MP_Loser_blend",
            "CHOP",
            "FranklinColorCode",
            "MichaelColorCode",
            "TrevorColorCode",
            "NeutralColorCode",
            "NeutralColorCodeLight",
            "michealspliff",
            "trevorspliff",
            "stoned",
            "stoned_monkeys",
            "Drunk",
            "MP_heli_cam",
            "helicamfirst",
            "phone_cam",
            "ExplosionJosh",
            "RaceTurboFlash",
            "MP_death_grade",
            "MP_death_grade_blend01",
            "MP_death_grade_blend02",
            "NG_deathfail_BW_base",
            "MP_job_lose",
            "WhiteOut",
            "BlackOut",
            "MP_job_load",
            "MP_intro_logo",
            "MP_corona_switch",
            "FranklinColorCodeBright",
            "MichaelColorCodeBright",
            "TrevorColorCodeBright",
            "NeutralColorCodeBright",
            "Kifflom",
            "MP_job_load_01",
            "MP_job_load_02",
            "MP_job_preload",
            "MP_job_preload_blend",
            "NG_filmnoir_BW01",
            "NG_filmnoir_BW02"
        };

        /// <summary>
        /// The camera is being statically controlled & the following controls disabled:
        ///     Look Left/Right
        ///     Look Up/Down
        ///     Move Left/Right
        ///     Move Up/Down
        ///     FOV Out/In
        /// </summary>
        Control[] disabledControls = {
            Control.LookLeftRight,
            Control.LookUpDown,
            Control.MoveUpDown,
            Control.MoveLeftright,
            Control.Aim,
            Control.Fire,
            Control.Cover,
            Control.WeaponWheel
        };


        public CustomCam()
        {
            // The toggle starts in the script's current Active state, and its callback both stores
            // the new state and builds or tears down the camera.
            toggleItem = new QFMenuToggle("Free Camera Edit", "Allows complete control of the camera, ideal for screenshots", Active,
                (b) =>
                {
                    Active = b;

                    if (Active)
                    {
                        // The position, rotation and FOV given here are overwritten right after by
                        // the gameplay camera's values, so the free cam starts exactly where the
                        // player was looking.
                        int scriptCam = Function.Call<int>(Hash.CREATE_CAM_WITH_PARAMS, "default_scripted_camera", 150f, -599f, 205f, -90f, 0f, 0f, 45f, false, 2);
                        photoModeCam = new Camera(scriptCam);
                        photoModeCam.Position = GameplayCamera.Position;
                        photoModeCam.Rotation = GameplayCamera.Rotation;
                        photoModeCam.FieldOfView = GameplayCamera.FieldOfView;
                        // Seeds the accumulated rotation. Update adds to currentRot rather than
                        // reading the camera back, so without this the first frame would snap to a
                        // stale rotation.
                        currentRot = photoModeCam.Rotation;

                        Function.Call(Hash.SET_CAM_ACTIVE, photoModeCam.Handle, true);
                        World.RenderingCamera = photoModeCam;
                    }
                    else
                    {
                        // Script-camera rendering is turned off before the camera is destroyed.
                        // Leaving free cam also clears whatever filter the slider had applied.
                        Function.Call(Hash.RENDER_SCRIPT_CAMS, false);
                        photoModeCam.Destroy();
                        Function.Call(Hash.CLEAR_TIMECYCLE_MODIFIER, 1, 0, 3, 0);
                    }
                });

            // Range 1 to 100, step 1, starting at 75. The value is scaled by 0.01, so 75 becomes a
            // strength of 0.75.
            QFMenuSlider intensitySlider = new QFMenuSlider("Effect Intensity", "Change the amount of the selected image effect", (f) => 
            {
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, f * 0.01f);
            }, 1, 100, 1, 75) { postfix = "%" };

            // Registers the toggle, the filter slider and the intensity slider together under the
            // "Camera Mods" parent.
            MainMenu.AddSubMenu("Camera Settings", "Enable and control effects and take control of a free cam.", "Camera Mods", 0, toggleItem, new QFMenuTextSlider("Filter", "Choose A Filter", (i) =>
            {
                selectedFilter = i;

                // The filter applies immediately, whether or not free cam is on.
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER, filters[selectedFilter]);
            }, filters), intensitySlider);
        }

        public override void Update(float dt)
        {
            // Disable controls & receive input from disabled controls.
            for (int i = 0; i < disabledControls.Length; i++) Input.DisableControl(disabledControls[i]);

            // Strafe and forward/back amounts for this frame. Both are already multiplied by dt
            // and Speed.
            float XOffset = Input.GetDisabledAxis(Control.MoveLeftright) * dt * Speed;
            float ZOffset = Input.GetDisabledAxis(Control.MoveUpDown) * dt * Speed;

            // Position & Direction of the camera
            Vector3 currentPos = photoModeCam.Position;
            // View direction derived from the camera's current rotation; it drives the movement
            // steps below.
            Vector3 direction = Vector3X.ToDirection(photoModeCam.Rotation);

            // Cross product directly left/right of direction ( perpendicular )
            Vector3 camLeft = Vector3.Cross(direction, Vector3.WorldUp);
            // Cross product directly forward/backward of direction ( perpendicular )
            Vector3 camHorizontal = Vector3.Cross(direction, camLeft);

            // Allow the camera to Zoom
            currentPos += camHorizontal * Input.GetDisabledAxis(Control.Aim) * Speed * dt;
            // With a level view, Cross(direction, camLeft) works out to straight down. Aim
            // therefore moves the camera along -up and Fire along +up, perpendicular to the view.
            currentPos -= camHorizontal * Input.GetDisabledAxis(Control.Fire) * Speed * dt;

            // Move the camera relative to where we're facing.
            currentPos -= direction * ZOffset;
            // Subtracting means a positive MoveUpDown axis moves the camera against the view
            // direction. Strafing follows the horizontal perpendicular, so it stays level.
            currentPos += camLeft * XOffset;

            // Rotate camera with disabled control inputs
            currentRot.Z += Input.GetDisabledAxis(Control.LookLeftRight) * dt * RotationSpeed;
            // Z is yaw and X is pitch. Neither is clamped, so pitch can pass straight up or down.
            currentRot.X += Input.GetDisabledAxis(Control.LookUpDown) * dt * RotationSpeed;

            // Update our camera position and rotation.
            photoModeCam.Rotation = currentRot;
            photoModeCam.Position = currentPos;

            // Check for field of view controls
            if (Input.GetDisabledButton(Control.Cover))
            {
                // Cover and WeaponWheel change the FOV by 1 each frame they are held. The change
                // is not scaled by dt and has no bounds here, so the rate follows the frame rate.
                photoModeCam.FieldOfView -= 1;
            }
            if (Input.GetDisabledButton(Control.WeaponWheel))
            {
                photoModeCam.FieldOfView += 1;
            }
        }
    }
}
