/*
 * Adds a "Player" menu whose buttons act at once and whose toggles only store flags, which Update
 * then applies on every frame. Changing the model takes two steps: ChangePlayer asks the game to
 * load a model and sets requestingPlayer, and a later Update swaps the character once
 * HAS_MODEL_LOADED reports the model ready. Toggles that change a lasting game setting pair their
 * flag with an "Updated" flag, so Update writes the default value back once when the toggle is
 * turned off. Effects that are re-applied on every frame need no such pair.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;

public class PlayerEdit : CoreScript
{
	/// <summary>
	/// Set by ChangePlayer and cleared by Update in the frame that performs the swap; while it is
	/// true, Update polls the model's load state on each frame.
	/// </summary>
	bool requestingPlayer;
	/// <summary>
	/// The PedHash is cast through uint into int, so hash values above int.MaxValue wrap to
	/// negative ints instead of throwing.
	/// </summary>
	int requestingPlayerHash;
	

	bool fastRun = false;
	/// <summary>
	/// Each "Updated" flag is raised by its toggle and cleared by Update after the default is
	/// restored; without it, turning an effect off would leave the last multiplier or invincibility
	/// in force.
	/// </summary>
	bool fastRunUpdated = false;
	bool fastSwim = false;
	bool fastSwimUpdated = false;
	bool godModeOn = false;
	bool godModeUpdated = false;
	bool neverWanted = false;
	bool noiseless = false;
	bool noiselessUpdated = false;
	/// <summary>
	/// Set on every ChangePlayer call: true for picks made from the menu, false for the automatic
	/// fallback to Franklin.
	/// </summary>
	bool randomVariant = false;
	bool superJump = false;
	bool unlimitedAbility = false;

	public PlayerEdit() 
	{
		Active = true;

		ModMenu.AddSubMenu("Player", "Edit player model, invincibility, wanted level, super powers, etc.", "Trainer", 0,
			new QFMenuButton("Player Model", "Choose your player model", OpenPlayerModelSelect),
			new QFMenuButton("Reset Skin", "Reset to the default variant of the current selected model", ResetSkin),
			new QFMenuSlider("Wetness Level", "The height of the wetness on the player model", f => { Game.Player.Character.WetnessHeight = f; }, -1.0f, 1.0f, 0.05f, -1.0f, 0.0f),
			new QFMenuButton("Heal", "Restore health and armor to full", RestoreHealth),
			new QFMenuButton("Add Cash", "Give yourself a $100,000 bonus", AddCash),


			new QFMenuToggle("Invincible", "Toggle God Mode", godModeOn, b => { 
				godModeOn = b;
				ModMenu.ShowStatusText("God Mode", godModeOn, 4f);
				godModeUpdated = true;
			}),
			new QFMenuButton("Wanted Level UP", "Raise your wanted level by 1 star", () => { Game.Player.WantedLevel += 1; }),
			new QFMenuButton("Wanted Level DOWN", "Lower your wanted level by 1 star", () => { Game.Player.WantedLevel -= 1; }),
			new QFMenuToggle("Never Wanted", "Makes it so you can't get a wanted level", neverWanted, b => { 
				neverWanted = b; 
				ModMenu.ShowStatusText("Never Wanted", neverWanted, 4f);
			}),
			new QFMenuToggle("Unlimited Ability", "Your character's special ability is unlimited", unlimitedAbility, b => { 
				unlimitedAbility = b; 
				ModMenu.ShowStatusText("Unlimited Ability", unlimitedAbility, 4f);
			}),
			new QFMenuToggle("Noiseless", "Your character makes zero noise so has perfect stealth.", noiseless, b => { 
				noiseless = b; 
				ModMenu.ShowStatusText("Noiseless", noiseless, 4f);
				noiselessUpdated = true;
			}),
			new QFMenuToggle("Fast Swim", "Double speed swimming", fastSwim, b => { 
				fastSwim = b; 
				ModMenu.ShowStatusText("Fast Swimming", fastSwim, 4f);
				fastSwimUpdated = true;
			}),
			new QFMenuToggle("Fast Run", "Double speed Running.", fastRun, b => { 
				fastRun = b; 
				ModMenu.ShowStatusText("Fast Running", fastRun, 4f);
				fastRunUpdated = true;
			}),
			new QFMenuToggle("Super Jump", "Gives you Matrix like jumping ability", superJump, b => { 
				superJump = !superJump;
				ModMenu.ShowStatusText("Super Jump", superJump, 4f);
			})
		);

	}

	void OpenPlayerModelSelect() 
	{
		var players = new List<IMenuItem>();
		var hashes = (PedHash[])Enum.GetValues(typeof(PedHash));

		for (int i = 0; i < hashes.Length; i++)
		{
			// The loop variable is copied into a local because the lambdas capture variables, not
			// values; capturing i would make every button read hashes[hashes.Length] once the loop
			// ends.
			int index = i;
			// Each story character is inserted at index 0, so all three lead the list, in the
			// reverse of their enum order.
			if (hashes[i] == PedHash.Michael || hashes[i] == PedHash.Trevor || hashes[i] == PedHash.Franklin) {
				players.Insert(0, new QFMenuButton(hashes[i].ToString(),  "Change model to " + hashes[i].ToString(), () => { ChangePlayer(hashes[index], true); }));				
			}
			else {
				players.Add(new QFMenuButton(hashes[i].ToString(),  "Change model to " + hashes[i].ToString(), () => { ChangePlayer(hashes[index], true); }));
			}
		}
		ModMenu.AddMultiPageMenu ("Player Model", players.ToArray (), 20);
	}

	void RestoreHealth()
	{
		Game.Player.Character.Health = Game.Player.Character.MaxHealth;
		// Health comes from the ped's MaxHealth, while armour comes from the player-level maximum
		// that the native returns.
		Game.Player.Character.Armor = Function.Call<int>(Hash.GET_PLAYER_MAX_ARMOUR, Game.Player);
	}

	void AddCash()
	{
		Game.Player.Money += 100000;
		ModMenu.ShowStatusText("$100,000 dollars added to your account.");
	}

	void ResetSkin ()
	{
		Function.Call (Hash.SET_PED_DEFAULT_COMPONENT_VARIATION, Game.Player.Character);
	}


	public override void Update(float dt) {

		if (requestingPlayer) {
			if (Function.Call<bool>(Hash.HAS_MODEL_LOADED, requestingPlayerHash)) {
				// The old ped is released before SET_PLAYER_MODEL replaces it, so
				// Game.Player.Character refers to the new ped from then on.
				Game.Player.Character.MarkAsNoLongerNeeded();

				requestingPlayer = false;
				Function.Call(Hash.SET_PLAYER_MODEL, Game.Player, requestingPlayerHash);
				Function.Call(Hash.SET_PED_DEFAULT_COMPONENT_VARIATION, Game.Player.Character);
				// Yields one frame so that the new ped exists before its components are checked or
				// changed.
				Script.Wait(0);


				if (randomVariant) {
					// For each of 12 component slots, up to 100 random drawable/texture pairs are
					// tried, and the first pair the game reports as valid is applied; a slot with
					// no valid hit keeps its default variation.
					for (int iComponent = 0; iComponent < 12; iComponent++) {
						for (int iNumTry = 0; iNumTry < 100; iNumTry++) {
							int randomDrawableID = Random.Range (0, 10);
							int randomTextureID = Random.Range (0, 10);
							if (Function.Call<bool>(Hash.IS_PED_COMPONENT_VARIATION_VALID, Game.Player.Character.Handle, iComponent, randomDrawableID, randomTextureID)) {
								Function.Call (Hash.SET_PED_COMPONENT_VARIATION, Game.Player.Character.Handle, iComponent, randomDrawableID, randomTextureID, 0);
								break;
							}
						}
					}
				}

				Script.Wait(100);
				// The load request is released after the swap and a 100 ms wait, since the player
				// ped now uses the model.
				Function.Call(Hash.SET_MODEL_AS_NO_LONGER_NEEDED, requestingPlayerHash);
			}
		}


		// On death or arrest, a non-story model is switched back to Franklin without randomizing;
		// ChangePlayer only starts the load, so the swap happens in a later Update.
		if ( Function.Call<bool>(Hash.IS_ENTITY_DEAD, Game.Player.Character) ||
			Function.Call<bool>(Hash.IS_PLAYER_BEING_ARRESTED, Game.Player, true))
		{
			if (Game.Player.Character.Model != PedHash.Michael && Game.Player.Character.Model != PedHash.Trevor && Game.Player.Character.Model != PedHash.Franklin) {
				Script.Wait(1000);
				ChangePlayer(PedHash.Franklin, false);
			}
		}

		// Every effect below targets the live character, so they are all skipped while none
		// exists.
		bool playerExists = Function.Call<bool> (Hash.DOES_ENTITY_EXIST, Game.Player.Character);
		if (!playerExists) {
			return;
		}


		// If God Mode is switched off, godModeUpdated is true and godModeOn is false, so
		// invincibility is set false once and the flag is cleared; while it is on, invincibility
		// is set again on every frame.
		if(godModeUpdated && !godModeOn)
		{
			Function.Call(Hash.SET_PLAYER_INVINCIBLE, Game.Player, godModeOn);
			godModeUpdated = false;
		}
		if (godModeOn) {
			Function.Call(Hash.SET_PLAYER_INVINCIBLE, Game.Player, godModeOn);
		}


		if (unlimitedAbility) {
			Function.Call (Hash.SPECIAL_ABILITY_FILL_METER, Game.Player, true);
		}


		if(noiselessUpdated && !noiseless)
		{
			Function.Call(Hash.SET_PLAYER_NOISE_MULTIPLIER, Game.Player, 1.0f);
			noiselessUpdated = false;
		}
		if (noiseless) {
			// A multiplier of 0.0 is written on every frame while the toggle is on; the block
			// above restores 1.0 only once.
			Function.Call(Hash.SET_PLAYER_NOISE_MULTIPLIER, Game.Player, 0.0f);
		}
		

		if(fastSwimUpdated && !fastSwim)
		{
			Function.Call(Hash.SET_SWIM_MULTIPLIER_FOR_PLAYER, Game.Player, 1.0f);
			fastSwimUpdated = false;
		}
		if (fastSwim) {
			// Swim and sprint speeds use 1.49 while their toggle is on, and Update returns them to
			// 1.0 once when it is turned off.
			Function.Call(Hash.SET_SWIM_MULTIPLIER_FOR_PLAYER, Game.Player, 1.49f);
		}
		

		if(fastRunUpdated && !fastRun)
		{
			Function.Call(Hash.SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER, Game.Player, 1.0f);
			fastRunUpdated = false;
		}
		if (fastRun) {
			Function.Call(Hash.SET_RUN_SPRINT_MULTIPLIER_FOR_PLAYER, Game.Player, 1.49f);
		}
		

		if (neverWanted) {
			// The wanted level is cleared on every frame, so stars gained from crimes or from the
			// "UP" button are removed on the next Update.
			Function.Call (Hash.CLEAR_PLAYER_WANTED_LEVEL, Game.Player);
		}
		

		if (superJump) {
			Function.Call (Hash.SET_SUPER_JUMP_THIS_FRAME, Game.Player);
		}
	}


	/// <summary>
	/// Only starts the model load and records the target; Update does the swap once
	/// HAS_MODEL_LOADED returns true, and a second call before then replaces the pending hash.
	/// </summary>
	void ChangePlayer(PedHash newPlayerHash, bool randomize) 
	{
		requestingPlayer = true;
		requestingPlayerHash = (int)(uint)newPlayerHash;
		randomVariant = randomize;
		Function.Call(Hash.REQUEST_MODEL, requestingPlayerHash);
	}
}
