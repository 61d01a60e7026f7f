/*
 * Drives the in-game arena overlay. Init zeroes the per-game booster spending counters and applies
 * the selected background's sprites. LateInit binds the flash and shield stock counts to their
 * button texts. Once the hazard manager has a player object, LateInit builds commands that spend a
 * booster only while the round runs, the player is alive, no booster is active and one is in
 * stock. It also pops the score counter at set attack counts, and shows a tutorial until the
 * player first moves when there is no high score.
 */
using System;
using UnityEngine;
using System.Linq;

using GraphicsInterface.Menu.Base;
using Spawnables.Hazards;
using UniRx;
using Spawnables.Boosters;
using Firebase.Analytics;
using Assets.Scripts.GameManager;
using Assets.Scripts.GraphicsInterface.Menu.Arena;

namespace GraphicsInterface.Menu.Arena {

	public class ArenaMenuPresenter : GUIMenuPresenterBase {
		/// <summary>
		/// Attack counts are matched exactly, so counts that fall between two entries trigger
		/// nothing.
		/// </summary>
		int[]			scoresToPost = new int[] { 10, 20, 50, 80, 100, 125, 150, 175, 200, 225, 250, 300, 500, 750, 1000 };

		public SpriteRenderer				arenaBackgroundSpriteRenderer;
		public SpriteRenderer				topHoverSpriteRenderer;
		public ScoreCounterPrefabPresenter				counterPrefab;
		public BoosterButtonPrefabPresenter flashBoosterPrefabPresenter;
		public BoosterButtonPrefabPresenter	shieldBoosterPrefabPresenter;
		public Animator						tutorialAnimator;

		public override void Init() {
			Player.PlayerData		playerData = GameLogicController.Instance.PlayerData;

			// Zeroed on each Init and incremented by the booster commands built in LateInit.
			playerData.PlayerStats.FlashPerksSpentForOneGame = 0;
			playerData.PlayerStats.ShieldPerksSpentForOneGame = 0;
			arenaBackgroundSpriteRenderer.sprite = playerData.SelectedBackground.Value.BackgroundSprite;
			topHoverSpriteRenderer.sprite = playerData.SelectedBackground.Value.TopCornerSprite;
		}
		public override void LateInit()
		{
			FirebaseAnalytics.SetCurrentScreen("Arena", MenuName);

			Player.PlayerData				playerData = GameLogicController.Instance.PlayerData;
			Player.Inventory.InventoryItemList	inventoryItems = playerData.Inventory.InventoryItemList;
			HazardManager			hazardManager = HazardManager.Instance;

			Player.Inventory.BoosterInventoryItem		speedBooster = inventoryItems.GetBoosterItem<SpeedBooster>();

			speedBooster.Count
				.SubscribeToText(flashBoosterPrefabPresenter.countText)
				.AddTo(this);

			
			Player.Inventory.BoosterInventoryItem		shieldBooster = inventoryItems.GetBoosterItem<InvincibilityBooster>();

			shieldBooster.Count
				.SubscribeToText(shieldBoosterPrefabPresenter.countText)
				.AddTo(this);

			// Runs each time a non-null player object is set, wiring fresh commands to that
			// object's controller.
			hazardManager.CurrentPlayerObject
				.Where(playerObj => playerObj != null)
							.Subscribe(_ => {
								PlayerController	controller = hazardManager.CurrentPlayerObject.Value.GetComponent<PlayerController>();


								// True only while the manager state is Running, the controller is
								// alive and no booster is active. CombineLatest emits nothing
								// until every source has produced a value.
								IObservable<bool>		newLifeCondition = hazardManager.ManagerState
									.Select(state => state == HazardManager.HazardManagerState.Running)
									.CombineLatest(controller.Alive, (isRunning, alive) => isRunning && alive)
									.CombineLatest(controller.ActiveBooster
										.Select(booster => booster == null),(alive, nullBooster) => alive && nullBooster);

								// The command can execute only with stock above 0 and the life
								// condition true. BindTo makes the button interactable only then,
								// so a click cannot spend a booster during a boost or after death.
								ReactiveCommand		flashBoosterCommand = speedBooster.Count
									.Select(count => count > 0)
									.CombineLatest(newLifeCondition, (count, nullBooster) => count && nullBooster)
									.ToReactiveCommand();

								// Captured once per player object, so the analytics level names
								// the round that was current when that player appeared.
								Round	currentRound = hazardManager.CurrentRound.Value;

								flashBoosterCommand.Subscribe(__ => {
									FirebaseAnalytics.LogEvent("spent_booster",
										new Parameter(FirebaseAnalytics.ParameterItemId, "Flash booster"),
										new Parameter(FirebaseAnalytics.ParameterCharacter, playerData.SelectedPlayer.Value.productName),
										new Parameter("background", playerData.SelectedBackground.Value.productName),
										new Parameter(FirebaseAnalytics.ParameterLevel, currentRound.description),
										new Parameter(FirebaseAnalytics.ParameterScore, hazardManager.AttackCount.Value));

									// The lowered count updates the button text and, at zero,
									// disables the command.
									speedBooster.DecrementCount();
									playerData.PlayerStats.FlashPerksSpentForOneGame++;


									// The spawn position is read at click time, not captured when
									// the command was built.
									Vector2		position = hazardManager.CurrentPlayerObject.Value.GetComponent<PlayerController>().CurrentPosition.position;

									Instantiate(speedBooster.Booster, position, Quaternion.identity);
								})
								.AddTo(this);
								flashBoosterCommand.BindTo(flashBoosterPrefabPresenter.boosterButton)
									.AddTo(this);

								// Same gating as the flash command, using the shield stock
								// instead.
								ReactiveCommand shieldBoosterCommand = newLifeCondition
									.CombineLatest(shieldBooster.Count.Select(count => count > 0), (nullBooster, count) => nullBooster && count)
									.ToReactiveCommand();

								shieldBoosterCommand
									.Subscribe(__ => {
										FirebaseAnalytics.LogEvent("spent_booster",
										new Parameter(FirebaseAnalytics.ParameterItemId, "Shield booster"),
										new Parameter(FirebaseAnalytics.ParameterCharacter, playerData.SelectedPlayer.Value.productName),
										new Parameter("background", playerData.SelectedBackground.Value.productName),
										new Parameter(FirebaseAnalytics.ParameterLevel, currentRound.description),
										new Parameter(FirebaseAnalytics.ParameterScore, hazardManager.AttackCount.Value));

										shieldBooster.DecrementCount();
										playerData.PlayerStats.ShieldPerksSpentForOneGame++;


										Vector2		position = hazardManager.CurrentPlayerObject.Value.GetComponent<PlayerController>().CurrentPosition.position;

										Instantiate(shieldBooster.Booster, position, Quaternion.identity);
									})
									.AddTo(this);

								shieldBoosterCommand.BindTo(shieldBoosterPrefabPresenter.boosterButton)
									.AddTo(this);
							})
							.AddTo(this);

			// For example, a count of 50 writes "50" to the counter and fires its Score trigger,
			// while 51 does nothing.
			hazardManager.AttackCount
				.Where(count => scoresToPost.Contains(count))
				.Subscribe(_ => {
					counterPrefab.counterText.text = hazardManager.AttackCount.Value.ToString();
					counterPrefab.animator.SetTrigger("Score");
				})
				.AddTo(this);

			// A high score of 0 marks a first game. The tutorial starts at once and stops the
			// first time the first non-null player object enters Moving.
			if(playerData.PlayerStats.SurikenHighScore == 0) {
				HazardManager.Instance.CurrentPlayerObject
					.First(p => p != null)
					.Subscribe(_ => {
						PlayerController	playerController = HazardManager.Instance.CurrentPlayerObject.Value.GetComponent<PlayerController>();

						playerController.PlayerState
							.First(state => state == PlayerController.State.Moving)
							.Subscribe(__ => {
								tutorialAnimator.SetTrigger("Stop");
								tutorialAnimator.gameObject.SetActive(false);
							})
							.AddTo(this);
					})
					.AddTo(this);
				tutorialAnimator.SetTrigger("Start");
			}
		}
	}
}
