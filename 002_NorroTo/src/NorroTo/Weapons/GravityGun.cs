/*
 * Turns the rail gun into a gravity gun. While the rail gun is equipped and aim is held, the
 * targeted vehicle or pedestrian, or any entity when Target All Entities is on, is grabbed and
 * held by a spring force at a point in front of the camera. Fire launches the held entity along
 * the aim with the Punch Force and plays an animation, a sound and a particle effect. After a
 * shot, new grabs wait multishotDelay seconds while aim stays held; releasing aim drops the entity
 * and allows grabbing at once. currentEntity, previous, grabAllowed and fireTimer carry this state
 * between frames.
 */
using System;
using System.Threading.Tasks;
using GTA;
using GTA.Math;
using GTA.Native;

using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;

namespace NorroTo.Weapons
{
    public class GravityGun : CalbeTra.CoreScript
    {
        const WeaponHash WeaponHashToUse = WeaponHash.RailGun;

        /// <summary>
        /// Cleared when an entity is grabbed or fired; set again after the post-shot delay or when
        /// aim is released.
        /// </summary>
        private bool grabAllowed = true;

        /// <summary>
        /// The menu slider keeps this between 10 and 90; it is divided by 100 before use, so it
        /// scales springGain by 0.1 to 0.9.
        /// </summary>
        public float attractionStrength = 45f;		//45, Range 10 - 90

        /// <summary>
        /// The entity being held, or null when nothing is held. A pedestrian in a vehicle is
        /// replaced by its vehicle when grabbed.
        /// </summary>
        private Entity currentEntity;
        /// <summary>
        /// springGain pulls toward the hold point and damping resists the per-frame movement; both
        /// feed the hold force in Update.
        /// </summary>
        public float springGain = 5;
        public float damping = 20;

        /// <summary>
        /// Position of the held entity on the previous frame; the change from it gives the
        /// per-frame movement that damping resists.
        /// </summary>
        private Vector3 previous;

        private float shootForce = 70f;
        public Vector3 target;

        /// <summary>
        /// Counts time since the last shot while aim stays held; grabbing resumes once it passes
        /// multishotDelay.
        /// </summary>
        private float fireTimer = 0.00f;
        private float multishotDelay = 2f;

        #region Distances
        /// <summary>
        /// Current hold distance along the camera direction. It resets to 5 m on each grab, and the
        /// distance buttons keep it between 4 and 20 m.
        /// </summary>
        private float distanceFromPlayer = 5.0f;
        private float defaultDistanceFromPlayer = 5.0f;
        private float minDistanceFromPlayer = 4.0f;
        private float maxDistanceFromPlayer = 20f;
        #endregion

        private bool targetEverything = false;

        public GravityGun()
        {
            CalbeTra.ModMenu.IMenuItem[] gravityGunSubItems = 
            {
                new QFMenuToggle("Enable Gravity Gun", "Convert the rail gun to a gravity gun", Active, delegate(bool b)
                {
                    this.Active = b;
                    if (this.Active)
                    {
                        // Enabling gives the rail gun with no ammo, and Update keeps its ammo at
                        // zero every frame while it is equipped.
                        GTA.Game.Player.Character.Weapons.Give(WeaponHashToUse, 0, true, true);
                        GTA.Game.Player.Character.Weapons[WeaponHashToUse].InfiniteAmmo = false;
                        GTA.Game.Player.Character.Weapons[WeaponHashToUse].Ammo = 0;
                    }
                    MainMenu.ShowStatusText("Gravity Gun", this.Active);
                    
                }),
                new QFMenuSlider("Punch Force", "How much force is applied when you shoot", ChangeForce, 0, 150, 1, shootForce),
                new QFMenuSlider("Attraction", "The strength of the attraction force", ChangeAttraction, 10, 90, 1, attractionStrength),
                new QFMenuToggle("Target All Entities", "Smaller objects, debris, bins etc. ", targetEverything, delegate(bool b)
                {
                    this.targetEverything = b;
                }),
            };

            CalbeTra.ModMenu.MainMenu.AddSubMenu("Gravity Gun", "Otherwise know as the 'Zero Point Energy Field Manipulator'.", "Weapon Mods", 0, gravityGunSubItems);
        }

        private void ChangeAttraction(float newAttraction)
        {
            attractionStrength = newAttraction;
        }

        private void ChangeForce(float newForce)
        {
            shootForce = newForce;
        }

        public override void Update(float dt)
        {
            if (GTA.Game.Player.Character.Weapons.Current.Hash == WeaponHashToUse)
            {
                GTA.Game.Player.Character.Weapons[WeaponHashToUse].Ammo = 0;

                if (CalbeTra.Input.GetButton(CalbeTra.Control.Aim))
                {
                    // While the player is ragdolled, getting up or dead, nothing happens and any
                    // held entity stays referenced but gets no force.
                    if (GTA.Game.Player.Character.IsRagdoll || GTA.Game.Player.Character.IsGettingUp || GTA.Game.Player.Character.IsDead)
                    {
                        return;
                    }

                    if (currentEntity == null)
                    {
                        if (!grabAllowed)
                        {
                            // After a shot with aim still held, grabbing waits until more than
                            // multishotDelay seconds of frame time have built up.
                            fireTimer += Game.LastFrameTime;
                            if (fireTimer > multishotDelay)
                            {
                                grabAllowed = true;
                            }
                            return;
                        }

                        Entity entity = GTA.Game.Player.GetTargetedEntity();

                        // By default only vehicles and pedestrians are grabbed; with Target All
                        // Entities any targeted entity is taken. With no valid target,
                        // currentEntity stays null and the next frame tries again.
                        if (!targetEverything)
                        {
                            if (entity is Vehicle || entity is Ped)
                            {
                                currentEntity = entity;
                            }
                        }
                        else
                        {
                            currentEntity = entity;
                        }

                        if (currentEntity != null)
                        {
                            grabAllowed = false;
                            distanceFromPlayer = defaultDistanceFromPlayer;

                            if (currentEntity is Ped)
                            {
                                // Targeting the player's own character cancels the grab and leaves
                                // grabbing allowed.
                                if (currentEntity.Handle == GTA.Game.Player.Character.Handle)
                                {
                                    grabAllowed = true;
                                    currentEntity = null;
                                    return;
                                }

                                Ped ped = currentEntity as Ped;
                                // Grabbing a pedestrian in a vehicle takes the vehicle it is using
                                // instead; a pedestrian on foot gets a small upward push.
                                if (ped.IsInVehicle())
                                {
                                    Vehicle vehicle = Function.Call<Vehicle>(Hash.GET_VEHICLE_PED_IS_USING, ped);
                                    currentEntity = vehicle;
                                }
                                else
                                {
                                    ped.ApplyForce(new Vector3(0, 0, 10f));
                                }
                            }
                            // Recording the start position means the first hold frame sees zero
                            // movement, so damping starts from rest.
                            previous = currentEntity.Position;
                            return;
                        }
                    }
                    else
                    {
                        #region RagdollOnPed
                        if (currentEntity is Ped)
                        {
                            // A held pedestrian is put back into ragdoll whenever it starts
                            // getting up or stops ragdolling.
                            if( (currentEntity as Ped).IsGettingUp || (! (currentEntity as Ped).IsRagdoll)   )
                            {
                                Function.Call(Hash.SET_PED_TO_RAGDOLL, currentEntity as Ped, 0, 0, 10, false, false, false);
                            }
                        }
                        #endregion

                        Vector3 targetDirection = CalbeTra.Vector3X.ToDirection(Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 0));
                        // Disables CharSwap and PhoneUp while holding, so the wheel and phone stay
                        // shut; the distance buttons below are read as disabled buttons.
                        CalbeTra.Input.DisableControl(CalbeTra.Control.CharSwap);
                        CalbeTra.Input.DisableControl(CalbeTra.Control.PhoneUp);

                        // Each frame a button reads as down, the hold point moves 0.5 m closer or
                        // farther, clamped to minDistanceFromPlayer and maxDistanceFromPlayer.
                        if (CalbeTra.Input.GetDisabledButton(CalbeTra.Control.CharSwap))
                        {
                            distanceFromPlayer -= 0.5f;
                            if (distanceFromPlayer < minDistanceFromPlayer)
                            {
                                distanceFromPlayer = minDistanceFromPlayer;
                            }
                        }

                        if (CalbeTra.Input.GetDisabledButton(CalbeTra.Control.PhoneUp))
                        {
                            distanceFromPlayer += 0.5f;
                            if (distanceFromPlayer > maxDistanceFromPlayer)
                            {
                                distanceFromPlayer = maxDistanceFromPlayer;
                            }
                        }

                        // The hold point is 0.9 m above the player's position, then
                        // distanceFromPlayer metres along the camera direction.
                        target = GTA.Game.Player.Character.Position + new Vector3(0f,0f,0.9f) + targetDirection * distanceFromPlayer;
                        Vector3 holdVelocity = currentEntity.Position - previous;
                        // The force is a spring toward the hold point minus damping on last
                        // frame's movement. With the defaults the spring factor is 5 * 45 / 100 =
                        // 2.25. An entity 4 m short of the point that moved 0.1 m toward it last
                        // frame gets 4 * 2.25 - 0.1 * 20 = 7 along that line.
                        Vector3 force = (target - currentEntity.Position) * (springGain * (attractionStrength / 100.0f)) - holdVelocity * damping;

                        currentEntity.ApplyForce(force);
                        // Saved after the force is applied, so the next frame's movement is
                        // measured from here.
                        previous = currentEntity.Position;

                        if (CalbeTra.Input.GetButtonDown(CalbeTra.Control.Fire))
                        {
                            // Firing restarts the post-shot delay and releases the entity after
                            // one push of shootForce along the aim.
                            fireTimer = 0.0f;
                            GTA.Game.Player.Character.Task.PlayAnimation("weapons@rifle@lo@rail_gun", "w_fire", 1f, 500, false, 1f);
                            GTA.Audio.PlaySoundFromEntity(GTA.Game.Player.Character, "Chopper_Destroyed", "FBI_HEIST_FIGHT_CHOPPER_SOUNDS");
                            grabAllowed = false;
                            currentEntity.ApplyForce(targetDirection * shootForce);
                            currentEntity = null;
                        #region EpicFX
                            // If the particle asset is not loaded, it is requested and this script
                            // waits one frame at a time until it is, so a shot can stall the
                            // script until loading finishes.
                            if (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_martin1"))
                            {
                                Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, "scr_martin1");
                                while (!Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, "scr_martin1"))
                                    Script.Wait(0);
                            }

                            Vector3 toTarget = target - Game.Player.Character.Position;
                            toTarget.Normalize();
                            // The effect is placed 0.1 m back from the hold point, toward the
                            // player.
                            Vector3 pos = target - toTarget * 0.1f;
                            Function.Call(Hash.USE_PARTICLE_FX_ASSET, "scr_martin1");
                            Function.Call(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, "scr_sol1_sniper_impact", pos.X, pos.Y, pos.Z, 0.0f, 0.0f, 0.0f, 1f, false, false, false);
                        #endregion
                        }
                    }
                }
                else
                {
                    // Letting go of aim drops the entity and sets fireTimer to multishotDelay, so
                    // the next aim can grab at once.
                    fireTimer = multishotDelay;
                    grabAllowed = true;
                    currentEntity = null;
                }
            }
        }
    }
}
