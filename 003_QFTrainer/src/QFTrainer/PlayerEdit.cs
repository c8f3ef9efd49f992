/*
 * Builds the Player submenu and applies its choices: buttons act at once, while toggles set flags
 * that Update reapplies on each call. Model changes go through ChangePlayer, which only requests
 * the model and sets requestingPlayer; a later Update swaps the model once it has loaded and, if
 * asked, randomises clothing. Settings the game keeps by itself (invincibility, noise, swim and
 * run multipliers) carry an ...Updated flag so that Update writes the default once when the toggle
 * goes off. Update also switches back to Franklin when another model is dead or being arrested.
 */
using GTA;
using GTA.Math;
using GTA.Native;
using CalbeTra;
using CalbeTra.ModMenu;
using CalbeTra.ModMenu.Components;
using System.Collections.Generic;

namespace QFTrainer
{

    public class PlayerEdit : CoreScript
    {
        /// <summary>
        /// Each ...Updated flag is set by its toggle and cleared only after Update has written the
        /// game default with the toggle off; while the toggle stays on the flag stays set.
        /// </summary>
        private bool fastRun = false;
        private bool fastRunUpdated = false;
        private bool fastSwim = false;
        private bool fastSwimUpdated = false;
        private bool godModeOn = false;
        private bool godModeUpdated;
        private bool neverWanted = false;
        private bool noiseless = false;
        private bool noiselessUpdated = false;
        /// <summary>
        /// Pending model change handed from ChangePlayer to Update: whether one is waiting, which
        /// model hash, and whether to randomise components afterwards.
        /// </summary>
        private bool randomVariant = false;
        private bool requestingPlayer = false;
        private int requestingPlayerHash = 0;
        private bool superJump = false;
        private bool unlimitedAbility = false;

        public PlayerEdit()
        {
            Active = true;

            MainMenu.AddSubMenu
            (
                "Player",
                "Edit player model, invincibility, wanted level, super powers, etc.",
                "Trainer",
                0,
                new QFMenuButton("Player Model", "Choose your player model", OpenPlayerModelSelect),

                new QFMenuButton("Reset Skin", "Reset to the default variant of the current selected model", ResetSkin),

                new QFMenuSlider("Wetness Level", "The height of the wetness on the player model", f =>
                {
                    Game.Player.Character.WetnessHeight = f;
                }, -1, 1, 0.05f, -1, 0),

                new QFMenuButton("Heal", "Restore health and armor to full", RestoreHealth),

                new QFMenuButton("Add Cash", "Give yourself a $100,000 bonus", AddCash),

                new QFMenuToggle("Invincible", "Toggle God Mode", godModeOn, b => {
                    godModeOn = b;
                    MainMenu.ShowStatusText("God Mode", godModeOn, 4);
                    // Tells Update to write invincibility off once, after the toggle has been
                    // turned off.
                    godModeUpdated = true;
                }),
                new QFMenuButton("Wanted Level UP", "Raise your wanted level by 1 star", () => { Game.Player.WantedLevel++; }),
                new QFMenuButton("Wanted Level DOWN", "Lower your wanted level by 1 star", () => { Game.Player.WantedLevel--; }),
                new QFMenuToggle("Never Wanted", "Makes it so you can't get a wanted level", neverWanted, b => { neverWanted = b; MainMenu.ShowStatusText("Never Wanted", neverWanted, 4); }),
                new QFMenuToggle("Unlimited Ability", "Your character's special ability is unlimited", unlimitedAbility, b => { unlimitedAbility = b; MainMenu.ShowStatusText("Unlimited Ability", unlimitedAbility, 4); }),

                new QFMenuToggle("Noiseless", "Your character makes zero noise so has perfect stealth.", noiseless, b => 
                {
                    noiseless = b; 
                    MainMenu.ShowStatusText("Noiseless", noiseless, 4); 
                    noiselessUpdated = true;
                }),

                new QFMenuToggle("Fast Swim", "Double speed swimming", fastSwim, b => {
                    fastSwim = b;
                    MainMenu.ShowStatusText("Fast Swimming", fastSwim, 4);
                    fastSwimUpdated = true;
                }),
                new QFMenuToggle("Fast Run", "Double speed Running.", fastRun, b => {
                    fastRun = b;
                    MainMenu.ShowStatusText("Fast Running", fastRun, 4);
                    fastRunUpdated = true;
                }),
                new QFMenuToggle("Super Jump", "Gives you Matrix like jumping ability", superJump, b => { superJump = !superJump; MainMenu.ShowStatusText("Super Jump", superJump, 4); })
            );
        }

        private void OpenPlayerModelSelect()
        {
            var buttons = new List<IMenuItem>();

            PedHash[] hashes = (PedHash[])System.Enum.GetValues(typeof(PedHash));
            for (var i = 0; i < hashes.Length; i++)
            {
                // i1 gives each lambda its own index; capturing i directly would share the single
                // loop variable, and every button would read its final value.
                int i1 = i;
                // The three main characters are inserted at the front so they head the first page;
                // inserting each at 0 reverses their enum order among themselves.
                if (hashes[i] == PedHash.Franklin
                    || hashes[i] == PedHash.Michael
                    || hashes[i] == PedHash.Trevor)
                    buttons.Insert(0, new QFMenuButton(hashes[i].ToString(), "Change model to " + hashes[i].ToString(), () => ChangePlayer(hashes[i1], true)));
                else
                    buttons.Add(new QFMenuButton(hashes[i].ToString(), "Change model to " + hashes[i].ToString(), () => ChangePlayer(hashes[i1], true)));
            }

            // Pages of 20 buttons; every model picked here is swapped in with randomised
            // components.
            MainMenu.AddMultiPageMenu("Player Model", buttons.ToArray(), 20);
        }

        private void RestoreHealth() 
        {
            Game.Player.Character.Health = Game.Player.Character.MaxHealth;
            // Armor comes from the player's max-armour native rather than a fixed number.
            Game.Player.Character.Armor = Function.Call<int>(Hash.GET_PLAYER_MAX_ARMOUR, Game.Player);
        }

        private void AddCash()
        {
            Game.Player.Money += 100000;
            MainMenu.ShowStatusText("$100,000 dollars added to your account.");
        }

        private void ResetSkin()
        {
            // Restores the model's default components, undoing any clothing randomised by Update.
            Function.Call(Hash.SET_PED_DEFAULT_COMPONENT_VARIATION, Game.Player.Character);
        }

        public override void Update(float dt)
        {
            // The swap waits until the requested model is loaded; until then the request stays
            // pending across calls.
            if (requestingPlayer && Function.Call<bool>(Hash.HAS_MODEL_LOADED, requestingPlayerHash))
            {
                // The old ped is released to the game before SET_PLAYER_MODEL puts the player into
                // the new model.
                Game.Player.Character.MarkAsNoLongerNeeded();

                // Cleared first so each request is carried out once, even though the Wait calls
                // below yield.
                requestingPlayer = false;
                Function.Call(Hash.SET_PLAYER_MODEL, Game.Player, requestingPlayerHash);
                Function.Call(Hash.SET_PED_DEFAULT_COMPONENT_VARIATION, Game.Player.Character);
                // Yields one frame after the model swap before the components are touched.
                Script.Wait(0);
                
                if (randomVariant)
                {
                    // For each of 12 component slots, up to 100 random drawable and texture pairs
                    // from Random.Range(0, 10) are tested and the first valid one applied; a slot
                    // with no valid pair keeps its default.
                    for (int j = 0; j < 12; j++)
                    {
                        for (int i = 0; i < 100; i++)
                        {
                            int drawable = CalbeTra.Random.Range(0, 10);
                            int texture = CalbeTra.Random.Range(0, 10);
                            if (Function.Call<bool>(Hash.IS_PED_COMPONENT_VARIATION_VALID, Game.Player.Character.Handle, j, drawable, texture))
                            {
                                Function.Call(Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character.Handle, j, drawable, texture, 0);
                                break;
                            }
                        }
                    }
                }

                Script.Wait(100);

                // Once the new ped holds the model, the request is released so the game may unload
                // it when nothing else uses it.
                Function.Call(Hash.SET_MODEL_AS_NO_LONGER_NEEDED, requestingPlayerHash);
            }

            // Runs before the existence check: a dead or arrested ped that is not one of the
            // three main characters waits a second and then queues Franklin without randomising,
            // with the swap itself done on a later Update.
            if (Function.Call<bool>(Hash.IS_ENTITY_DEAD, Game.Player.Character) || Function.Call<bool>(Hash.IS_PLAYER_BEING_ARRESTED, Game.Player, true))
                if (Game.Player.Character.Model != PedHash.Franklin
                    && Game.Player.Character.Model != PedHash.Trevor
                    && Game.Player.Character.Model != PedHash.Michael)
                {
                    Script.Wait(1000);
                    ChangePlayer(PedHash.Franklin, false);
                }

            if (!Function.Call<bool>(Hash.DOES_ENTITY_EXIST, Game.Player.Character))
                return;

            // With the toggle off, invincibility is written false once; while on, it is reasserted
            // on every call.
            if (godModeUpdated && !godModeOn)
            {
                Function.Call(Hash.SET_PLAYER_INVINCIBLE, Game.Player, godModeOn);
                godModeUpdated = false;
            }
            if (godModeOn)
                Function.Call(Hash.SET_PLAYER_INVINCIBLE, Game.Player, godModeOn);

            if (unlimitedAbility)
                Function.Call(Hash.SPECIAL_ABILITY_FILL_METER, Game.Player, true);

            if (noiselessUpdated && !noiseless)
            {
                // Multiplier 1 restores normal noise once after switching off; 0 is held on every
                // call while noiseless.
                Function.Call(Hash.SET_PLAYER_NOISE_MULTIPLIER, Game.Player, 1f);
                noiselessUpdated = false;
            }
            if (noiseless)
                Function.Call(Hash.SET_PLAYER_NOISE_MULTIPLIER, Game.Player, 0f);

            if (fastSwimUpdated && !fastSwim)
            {
                // Swim and run share one pattern: 1.49 is written on every call while on, and 1
                // once after switching off.
                Function.Call(Hash.SET_SWIM_MULTIPLIER_FOR_PLAYER, Game.Player, 1f);
                fastSwimUpdated = false;
            }
            if (fastSwim)
                Function.Call(Hash.SET_SWIM_MULTIPLIER_FOR_PLAYER, Game.Player, 1.49f);

            if (fastRunUpdated && !fastRun)
            {
                Function.Call(Hash.SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER, Game.Player, 1f);
                fastRunUpdated = false;
            }
            if (fastRun)
                Function.Call(Hash.SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER, Game.Player, 1.49f);

            if (neverWanted)
                Function.Call(Hash.CLEAR_PLAYER_WANTED_LEVEL, Game.Player);

            if (superJump)
                Function.Call(Hash.SET_SUPER_JUMP_THIS_FRAME, Game.Player);
        }

        /// <summary>
        /// Only queues the change: sets the pending fields and asks the game to load the model,
        /// leaving the swap to Update. A second call before the swap replaces the pending hash and
        /// randomise choice.
        /// </summary>
        private void ChangePlayer(PedHash newPlayerHash, bool randomize)
        {
            requestingPlayer = true;
            requestingPlayerHash = (int)newPlayerHash;
            randomVariant = randomize;
            Function.Call(Hash.REQUEST_MODEL, requestingPlayerHash);
        }
    }
}
