/*
 * On every frame the player is shooting, Update spawns a ped of a model picked at random from
 * every PedHash value, 2.2 m ahead of and 0.5 m below the player. Each ped is ragdolled and pushed
 * along the gameplay camera direction with force 90, so a burst of fire launches several peds.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;

public class PedCannon : CoreScript
{
    const float ShootForce = 90;

    public PedCannon()
    {
        ModMenu.AddMainMenuItem(new QFMenuToggle("Pedestrian Bullets", "Fire pedestrians s as well as bullets", Active, b =>
        {
            Active = b;
            ModMenu.ShowStatusText("Pedestrian Bullets", Active, 4);
        })
        , "Weapon Mods", 1);

        // Every PedHash enum value is a candidate model for Fire.
        pedsToUse = (PedHash[])Enum.GetValues(typeof(PedHash));
    }

    PedHash[] pedsToUse;

    public override void Update(float dt)
    {
        if (Game.Player.Character.IsShooting)
        {
            Fire();
        }
    }

    void Fire()
    {
        Vector3 playerRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 0);

        Ped p = World.CreatePed(pedsToUse[Random.Range(0, pedsToUse.Length)], Game.Player.Character.Position + Game.Player.Character.ForwardVector * 2.2f - new Vector3(0, 0, 0.5f));
        // A model that fails to spawn gives no ped, and this shot fires none.
        if (p == null) return;
        Function.Call(Hash.SET_ENTITY_COLLISION, p, true);
        p.Rotation = playerRot + new Vector3(ShootForce, 0, 0);
        p.MarkAsNoLongerNeeded();
        p.AlwaysDiesOnLowHealth = true;
        p.Rotation = playerRot;

        // Ragdolled before the push so the force throws the body.
        Function.Call<bool>(Hash.SET_PED_TO_RAGDOLL, p, 0, 0, 10, false, false, false);

        p.ApplyForce(Vector3X.ToDirection(playerRot) * ShootForce);
    }
}
