/*
 * Turns the rail gun into a gravity gun. While the rail gun is equipped and aim is held, Update
 * grabs the targeted entity and pulls it each frame toward a point in front of the player along
 * the camera direction. On attack it flings the entity and lets it go. State carries across frames
 * in currentEntity, in previous (the last position, used as a per-frame velocity) and in the
 * allowedEntity and fireTimer pair, which blocks a new grab for a while after a shot. Releasing
 * aim clears all of it, and the constructor's menu entries set Active, shootForce,
 * attractionStrength and targetEverything.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

public class GravityGun : CoreScript
{
    const WeaponHash WeaponHashToUse = WeaponHash.Railgun;
    /// <summary>
    /// Set false after a grab or a shot; while it is false and nothing is held, aiming only
    /// advances fireTimer until it passes multishotDelay.
    /// </summary>
    bool allowedEntity = true;

    /// <summary>
    /// diff1 scales the pull toward target and diff2 damps the per-frame velocity;
    /// attractionStrength acts as a percentage applied to diff1.
    /// </summary>
    public float attractionStrength = 45f, diff1 = 5f, diff2 = 20f;
    Entity currentEntity;

    float shootForce = 70;
    Vector3 previous;
    public Vector3 target;

    float fireTimer, multishotDelay = 2f;

    /// <summary>
    /// Hold distance along the aim direction, reset to the default on each grab and kept between
    /// the min and max.
    /// </summary>
    float distanceFromPlayer = 5f, defaultDistanceFromPlayer = 5f;
    float minDistanceFromPlayer = 4f, maxDistanceFromPlayer = 20f;

    bool targetEverything = false;

    public GravityGun()
    {
        ModMenu.AddSubMenu("Gravity Gun", "Otherwise know as the 'Zero Point Energy Field Manipulator'.", "Weapon Mods", 0,
            new QFMenuToggle("Enable Gravity Gun", "Convert the rail gun to a gravity gun", Active, b =>
            {
                Active = b;
                if (Active)
                {
                    // Gives and equips the rail gun with no ammo; Update then keeps its ammo at
                    // zero.
                    Game.Player.Character.Weapons.Give(WeaponHashToUse, 0, true, true);
                    Game.Player.Character.Weapons[WeaponHashToUse].InfiniteAmmo = false;
                    Game.Player.Character.Weapons[WeaponHashToUse].Ammo = 0;
                }
                ModMenu.ShowStatusText("Gravity Gun", Active, 4);
            }),
        new QFMenuSlider("Punch Force", "How much force is applied when you shoot", ChangeForce, 0, 150, 1, shootForce),
        new QFMenuSlider("Attraction", "The strength of the attraction force", ChangeAttraction, 10, 90, 1, attractionStrength),
        new QFMenuToggle("Target All Entities", "Smaller objects, debris, bins etc. ", targetEverything, b =>
        {
            targetEverything = b;
        }));
    }

    void ChangeAttraction(float newAttraction)
    {
        attractionStrength = newAttraction;
    }

    void ChangeForce(float newForce)
    {
        shootForce = newForce;
    }


    public override void Update(float dt)
    {
        if (Game.Player.Character.Weapons.Current.Hash == WeaponHashToUse)
        {
            // Forced to zero on every frame the rail gun is the current weapon.
            Game.Player.Character.Weapons[WeaponHashToUse].Ammo = 0;

            if (Input.GetButton(Control.Aim))
            {
                // No grabbing or pulling while the player is ragdolled, getting up or dead; a held
                // entity stays in currentEntity until these end.
                if (Game.Player.Character.IsRagdoll || Game.Player.Character.IsGettingUp || Game.Player.Character.IsDead)
                {
                    return;
                }

                if (currentEntity == null)
                {
                    if (!allowedEntity)
                    {
                        // This is the lockout after a shot. fireTimer counts aimed seconds since
                        // the shot, and the return below runs on every frame of the lockout. A
                        // grab is therefore tried only on the frame after the timer passes 2 s.
                        fireTimer += Game.LastFrameTime;
                        if (fireTimer > multishotDelay)
                            allowedEntity = true; return;
                    }

                    Entity entity = Game.Player.GetTargetedEntity();

                    // By default only vehicles and peds are taken; with targetEverything, any
                    // targeted entity, props included, is taken.
                    if (!targetEverything)
                    {
                        if (entity is Vehicle || entity is Ped)
                            currentEntity = entity;
                    }
                    else
                    {
                        currentEntity = entity;
                    }

                    if (currentEntity != null)
                    {
                        allowedEntity = false;
                        distanceFromPlayer = defaultDistanceFromPlayer;

                        if (currentEntity is Ped)
                        {
                            if (currentEntity.Handle == Game.Player.Character.Handle)
                            {
                                allowedEntity = true; //so you cant target your players
                                currentEntity = null;
                                return;
                            }

                            Ped ped = (Ped)currentEntity;

                            // A ped inside a vehicle is swapped for that vehicle, so the whole
                            // vehicle is held.
                            if (ped.IsInVehicle())
                            {
                                Vehicle veh = Function.Call<Vehicle>(Hash.GET_VEHICLE_PED_IS_USING, ped);
                                currentEntity = veh;
                            }
                            else
                                ped.ApplyForce(new Vector3(0, 0, 10)); //so u just cant target the equivalent of a rag doll
                        }

                        // Seeds the last position so the first holding frame sees zero velocity.
                        previous = currentEntity.Position;
                    }
                }
                else
                {
                    if (currentEntity is Ped) //so the peds arent always ragdolling
                        if (((Ped)currentEntity).IsGettingUp || !((Ped)currentEntity).IsRagdoll)
                            Function.Call<bool>(Hash.SET_PED_TO_RAGDOLL, (Ped)currentEntity, 0, 0, 10, false, false, false);

                    // Aim direction from the gameplay camera rotation; it sets both where the
                    // entity is held and which way a shot pushes it.
                    Vector3 dir = Vector3X.ToDirection(
                        Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 0));

                    // Raw control indices; disabling them each frame keeps the wheel and phone shut,
                    // and the disabled-button reads below use them to change the hold distance.
                    const int CONTROL_CHARACTER_WHEEL = 19;
                    const int CONTROL_PHONE_UP = 172;
                    Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, CONTROL_CHARACTER_WHEEL, 1);
                    Function.Call(Hash.DISABLE_CONTROL_ACTION, 0, CONTROL_PHONE_UP, 1);


                    // On each frame the wheel control is down, the hold distance shrinks by 0.5 m,
                    // to no less than 4 m. The phone control grows it up to 20 m, so going from 5
                    // to 20 takes 30 frames.
                    if (Input.GetDisabledButton(Control.CharacterWheel))
                    {
                        distanceFromPlayer -= 0.5f; if (distanceFromPlayer < minDistanceFromPlayer)
                            distanceFromPlayer = minDistanceFromPlayer;
                    }

                    if (Input.GetDisabledButton(Control.PhoneUp))
                    {
                        distanceFromPlayer += 0.5f;
                        if (distanceFromPlayer > maxDistanceFromPlayer)
                            distanceFromPlayer = maxDistanceFromPlayer;
                    }

                    // Hold point: 0.9 m above the player's position plus distanceFromPlayer along
                    // the camera direction.
                    target = Game.Player.Character.Position
                           + new Vector3(0, 0, 0.9f)
                           + dir * distanceFromPlayer;


                    Vector3 vel = currentEntity.Position - previous;

                    // This is a spring with damping. With attractionStrength 45 the gain is 5 ×
                    // 0.45 = 2.25, so a still entity 4 m from the target gets a force of 9 toward
                    // it. Moving 0.1 m per frame subtracts 20 × 0.1 = 2 along that motion.
                    Vector3 force = ((target - currentEntity.Position) * (diff1 * (attractionStrength / 100))) - (vel * diff2);
                    currentEntity.ApplyForce(force);

                    // Stored after the force is applied, so next frame's difference is this
                    // frame's movement.
                    previous = currentEntity.Position;

                    // A shot resets the lockout timer, blocks new grabs, pushes the entity along
                    // the camera direction by shootForce and lets it go.
                    if (Input.GetButtonDown(Control.Attack))
                    {
                        fireTimer = 0;

                        Game.Player.Character.Task.PlayAnimation("weapons@rifle@lo@rail_gun", "w_fire", 1f, 500, false);

                        Function.Call(Hash.PLAY_SOUND_FROM_ENTITY, -1, "Chopper_Destroyed", Game.Player.Character.Handle, "FBI_HEIST_FIGHT_CHOPPER_SOUNDS", 0, 0);

                        allowedEntity = false;
                        currentEntity.ApplyForce(dir * shootForce);
                        currentEntity = null;


                        // The effect asset is requested if needed, and the script yields frame by
                        // frame until it has loaded before spawning the impact effect.
                        if (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_martin1"))
                        {
                            Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, "scr_martin1");
                            while (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_martin1"))
                                Script.Wait(0);
                        }


                        // Places the effect 0.1 m back from the hold point, toward the player.
                        Vector3 start = target - Game.Player.Character.Position;
                        start.Normalize();
                        Vector3 fxpos = target - start * 0.1f;
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, "scr_martin1");
                        Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, "scr_sol1_sniper_impact", fxpos.X, fxpos.Y, fxpos.Z, 0, 0, 0, 1f, false, false, false);
                    }
                }
            }
            else
            {
                // Releasing aim drops the entity and lifts the lockout, so the next aim can grab
                // at once.
                fireTimer = multishotDelay;
                allowedEntity = true;
                currentEntity = null;
            }
        }
    }
}
