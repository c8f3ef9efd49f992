/*
 * Adds a Pedestrian Bullets toggle. While it is on, every frame in which the player is shooting
 * spawns a pedestrian of a random model just in front of the player and launches it ragdolled
 * along the camera direction.
 */
using System;
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using CalbeTra;

namespace NorroTo.Weapons
{
    public class PedCannon : CalbeTra.CoreScript
    {
        private const float ShootForce = 90.0f;
        private PedHash[] pedsToUse;

        public PedCannon()
        {
            MainMenu.AddMainMenuItem(new QFMenuToggle("Pedestrian Bullets", "Fire pedestrians s as well as bullets", Active, delegate(bool b) {
                Active = b;
                MainMenu.ShowStatusText("Pedestrian Bullets", Active);
            }), "Weapon Mods", 1);

            // Every PedHash value is a candidate model, and one is picked at random for each
            // spawn.
            pedsToUse = (PedHash[]) Enum.GetValues(typeof(PedHash));
        }

        public override void Update(float dt)
        {
            // IsShooting is checked every frame, so shooting that lasts several frames spawns a
            // pedestrian on each of them.
            if (Game.Player.Character.IsShooting)
            {
                Fire();
            }
        }

        private void Fire()
        {
            Vector3 cameraRotation = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 0);
            // The pedestrian is spawned 2.2 m ahead of the player and 0.5 m lower.
            Ped p = World.CreatePed(new Model(pedsToUse[CalbeTra.Random.Range(0,pedsToUse.Length)]), Game.Player.Character.Position + Game.Player.Character.ForwardVector * 2.2f - new Vector3(0f, 0f, 0.5f));
            // A model that fails to load or spawn gives no ped, and this shot fires none.
            if (p == null) return;
            Function.Call(Hash.SET_ENTITY_COLLISION, p, true);
            p.Rotation = cameraRotation + new Vector3(ShootForce, 0f, 0f);
            // Marking it as no longer needed lets the game remove the pedestrian on its own.
            p.MarkAsNoLongerNeeded();
            p.AlwaysDiesOnLowHealth = true;
            // This second assignment replaces the earlier rotation, so the pedestrian faces along
            // the camera rotation before it is ragdolled and pushed with ShootForce.
            p.Rotation = cameraRotation;
            Function.Call(Hash.SET_PED_TO_RAGDOLL, p, 0, 0, 10, false, false, false);
            p.ApplyForce(Vector3X.ToDirection(cameraRotation) * ShootForce);
        }
    }
}
