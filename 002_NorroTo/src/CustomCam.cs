/*
 * Provides a free-flying scripted camera for screenshots, plus timecycle filter controls in a
 * Camera Settings submenu. Enabling the toggle creates a camera that copies the gameplay view and
 * renders through it; disabling it destroys all scripted cameras. Update blocks the player's look,
 * move and combat inputs and reads them as disabled controls to move, turn and zoom the camera.
 * One slider picks a timecycle modifier by name and another sets its strength.
 */
using GTA;
using GTA.Math;
using GTA.Native;


public class CustomCam : CoreScript
{    
    const float Speed = 5.0f;
    const float RotationSpeed = -75.0f;

    /// <summary>
    /// Assigned only when the toggle is turned on, and Update reads it without a null check, so
    /// Update depends on the camera having been created first. After turning off, it still holds
    /// the destroyed camera until the next enable replaces it.
    /// </summary>
    Camera photoModeCam;

    int selectedFilter = 0;
    /// <summary>
    /// Rotation is kept here and written into the camera each frame, so turns accumulate in this
    /// field rather than being read back from the camera.
    /// </summary>
    Vector3 currentRot = new Vector3();

    string[] filters = new string[]{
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

    QFMenuToggle toggleItem;

    /// <summary>
    /// These controls are disabled every frame so the player ped stays still while the inputs drive
    /// the camera; the GetDisabled reads in Update still see them.
    /// </summary>
    Control[] disabledControls = new Control[]{ 
        GTA.Control.LookLeftRight, //Disable horizontal head movement
        GTA.Control.LookUpDown,//Disable vertical head movement
        GTA.Control.MoveUpDown,  // Disable moving on the y-axis
        GTA.Control.MoveLeftRight, // Disable moving on the x-axis
        GTA.Control.Aim,
        GTA.Control.Attack,
        GTA.Control.Cover,
        GTA.Control.SelectWeapon
    };

    public CustomCam() 
    {
        toggleItem = new QFMenuToggle(
            "Free Camera Edit",
            "Allows complete control of the camera, ideal for screenshots",
            Active, 
            
            (bool b) =>
            {
                Active = b;

                if (Active) 
                {
                    var cam = Function.Call<int>(
                        Hash.CREATE_CAM_WITH_PARAMS,
                        "default_scripted_camera",
                        150f,  // Posit X
                        -599f, // Posit Y
                        205f,  // Posit Z
                        -90f,  // Rot (X)
                        0f, 
                        0f, // Rot (Z)
                        45f,
                        false,
                        2);

                    // The position, rotation and field of view passed at creation are overwritten
                    // at once with the gameplay camera's, so the free cam starts from the current
                    // view.
                    photoModeCam = new Camera(cam);
                    photoModeCam.Position = GameplayCamera.Position;
                    photoModeCam.Rotation = GameplayCamera.Rotation;
                    photoModeCam.FieldOfView = GameplayCamera.FieldOfView;
                    currentRot = photoModeCam.Rotation;

                    Function.Call(Hash.SET_CAM_ACTIVE, photoModeCam.Handle, true);
                    World.RenderingCamera = photoModeCam;
                } 
                else 
                {
                    Function.Call(Hash.DESTROY_ALL_CAMS, true);
                    Function.Call(Hash._RENDER_FIRST_PERSON_CAM, 1, 0, 3, 0);
                }
            }
        );

        // FILTERS
        var filterSlider = new QFMenuSlider(
            "Effect Intensity",
            "Change the amount of the selected image effect",
            (float f) => { 
                // Maps the percentage to a 0 to 1 strength, so a value of 75 becomes 0.75.
                Function.Call(Hash.SET_TIMECYCLE_MODIFIER_STRENGTH, (float)(f * 0.01f)); 
            }, 1f, 100f, 1f, 75f, 0f
            );

        filterSlider.postfix = "%";

        ModMenu.AddSubMenu("Camera Settings", "Enable and control effects and take control of a free cam.", "Camera Mods", 0, toggleItem,

            new QFMenuTextSlider("Filter", "Choose A Filter",
                (int i) =>
                {
                    selectedFilter = i;
                    // The slider index selects from filters, so the array's entries and order
                    // decide what each slider position applies.
                    Function.Call(Hash.SET_TIMECYCLE_MODIFIER, filters[selectedFilter]);
                }, filters, 0, 0.15f),

            filterSlider
            );
    }

    public override void Update(float dt)
    {
        for (int i = 0; i < disabledControls.Length; i++) {Input.DisableControl(disabledControls[i]);}

        float leftRight = Input.GetDisabledAxis(GTA.Control.MoveLeftRight) * dt * Speed;
        float upDown = Input.GetDisabledAxis(GTA.Control.MoveUpDown) * dt * Speed;
        Vector3 rel = photoModeCam.Position;
        Vector3 forward = photoModeCam.Rotation.ToDirection();

        // Right and up form a camera-relative basis built from the look direction. Their length
        // shrinks as forward nears vertical, so strafing and rising slow down when looking
        // straight up or down.
        Vector3 right = Vector3.Cross(forward, Vector3.WorldUp);
        Vector3 up = Vector3.Cross(right, forward);

        rel += up * Input.GetDisabledAxis(GTA.Control.Aim) * Speed * dt;
        rel -= up * Input.GetDisabledAxis(GTA.Control.Attack) * Speed * dt;

        // A negative MoveUpDown value moves the camera along forward: an axis of -1 with dt 0.02
        // moves it 0.02 * 5 = 0.1 units forward.
        rel -= forward * upDown;
        rel += right * leftRight;

        // RotationSpeed is negative, so positive look input lowers the angle: an axis of 1 held
        // for one second turns Z by -75 degrees.
        currentRot.Z += Input.GetDisabledAxis(GTA.Control.LookLeftRight) * dt * RotationSpeed;
        currentRot.X += Input.GetDisabledAxis(GTA.Control.LookUpDown) * dt * RotationSpeed;

        photoModeCam.Rotation = currentRot;
        photoModeCam.Position = rel;

        // Field of view changes by 1 per frame while a button is held, so the zoom rate depends on
        // frame rate, and no limit is applied here.
        if (Input.GetDisabledButton(GTA.Control.Cover)) photoModeCam.FieldOfView -= 1.0f;
        if (Input.GetDisabledButton(GTA.Control.SelectWeapon)) photoModeCam.FieldOfView += 1.0f;
    }
}
