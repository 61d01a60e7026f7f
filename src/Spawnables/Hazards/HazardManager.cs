/*
 * Runs the game's round loop. Awake builds RoundsToPlay from the session's selected indices and
 * resets each round's attack type getter, and Start enters the first round. Each round spawns a
 * player and shows the round-start animation. SpawnWaves then loops without end, asking the
 * round's getter for an attack type and running its spawn coroutine TimesToExecute times. When the
 * player's Alive turns false, the coroutines are stopped, the attack count becomes the round's
 * score, and NextRound advances; once no round remains, the state becomes GameOver and the score
 * menu follows. Counters, state, round and player are exposed as reactive properties.
 */
using System;
using System.Collections;
using System.Linq;
using Arena;
using Assets.Scripts.GameManager;
using GameManager;
using GraphicsInterface.Menu;
using GraphicsInterface.Menu.GameOver;
using Spawnables.Hazards;
using Spawnables.Hazards.AttackTypes;
using Spawnables.Hazards.AttackTypes.PointsGetter;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Grid = Arena.Grid;
using Object = UnityEngine.Object;

namespace Spawnables.Hazards {
  // ReSharper disable once ClassNeverInstantiated.Global
  public class HazardManager : global::GameManager.Singleton<HazardManager> {
    public const string Tag = "HazardManager";

    public Round[] rounds = new Round[0];
    public Grid grid;
    public SpawnPoint[] spawnPoints = new SpawnPoint[0];
    public PlayerController playerController;
    public event Action OnWaveSpawn;

    public GameObject highlightObject;
    public GameObject restartPanel;
    [HideInInspector]
    public Round[] RoundsToPlay;
    private PlayerController player;

    public float startWait;
    public float timeScale;
    public float waveWait;
    public Canvas ui;

    private IEnumerator _waveCoroutine;
    private IEnumerator _spawnCoroutine;
    public event Action PlayerSpawned;

    public IntReactiveProperty AttackCount { get; private set; }
    public ReactiveProperty<GameObject> CurrentPlayerObject { get; private set; }
    public ReactiveProperty<Round> CurrentRound { get; private set; }
    public ReactiveProperty<HazardManagerState> ManagerState { get; private set; }
    public WaitForSeconds StartWaitSeconds { get; set; }
    public WaitForSeconds WaveWaitSeconds { get; set; }
    public IntReactiveProperty WaveCount { get; private set; }

    private void Awake() {
      AttackCount = new IntReactiveProperty();
      CurrentRound = new ReactiveProperty<Round>();
      CurrentPlayerObject = new ReactiveProperty<GameObject>();
      ManagerState = new ReactiveProperty<HazardManagerState>(HazardManagerState.None);
      WaveCount = new IntReactiveProperty(1);
      StartWaitSeconds = new WaitForSeconds(startWait);
      WaveWaitSeconds = new WaitForSeconds(3);

      var roundsToPlaySettings = SessionSettings.level.roundsToPlay;
      var roundsToPlayCount = roundsToPlaySettings.Length;
      RoundsToPlay = new Round[roundsToPlayCount];

      // Each entry of the session's roundsToPlay is an index into rounds, so the session decides
      // order and selection; an out-of-range index throws.
      for (var i = 0; i < roundsToPlayCount; i++) {
        RoundsToPlay[i] = rounds[roundsToPlaySettings[i]];
      }

      // Swapping in a reset getter makes each session start the round's type cycle from its
      // initial state.
      foreach (var round in RoundsToPlay) {
        round.attackTypeGetter = round.attackTypeGetter.ResetState();
      }
    }

    private void Start() {
      NextRound();
    }

    private void OnPlayerDead() {
      // Halts the wave loop and the spawn pass in progress before the round is scored and changed.
      StopCoroutine(_waveCoroutine);
      StopCoroutine(_spawnCoroutine);
      // The round's score is its attack count at death; the counters are then zeroed for the next
      // round.
      CurrentRound.Value.Score.Value = AttackCount.Value;
      ManagerState.Value = HazardManagerState.RoundChanging;
      AttackCount.Value = 0;
      WaveCount.Value = 0;
      MusicManager.Instance.Pause();
      NextRound();
    }

    private void CalculateTotalScore() {
      var gameOverPresenter = GUIManager.Instance.GetMenu<GameOverMenuPresenter>();
      gameOverPresenter.Show();
      gameOverPresenter.CalculateScore(RoundsToPlay);
    }

    private void SpawnPlayer() {
      MusicManager.Instance.Play();
      CurrentPlayerObject.Value = Instantiate(playerController.gameObject, grid.PlayerSpawnCell.position, Quaternion.identity);
      player = CurrentPlayerObject.Value.GetComponent<PlayerController>();
      player.CurrentPosition = grid.PlayerSpawnCell;
      // A false value on this player's Alive ends the round through OnPlayerDead.
      player.Alive.Where(isAlive => !isAlive).Subscribe(_ => OnPlayerDead());
      // Raised after CurrentPlayerObject is set, so handlers such as those in SpawnableBase read
      // the new player.
      PlayerSpawned?.Invoke();
    }

    public void NextRound() {
      // The manager treats a null result as no rounds remaining.
      CurrentRound.Value = RoundsToPlay.Next(CurrentRound.Value);
      if (CurrentRound.Value != null) {
        StartCoroutine(StartRounds());
      } else {
        ManagerState.Value = HazardManagerState.GameOver;
        // Waits two seconds after game over before showing the menu and totalling the scores of
        // all RoundsToPlay.
        Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ => { CalculateTotalScore(); });
      }
    }

    public IEnumerator StartRounds() {
      // Rounds after the first wait startWait before the player appears. With startWait 2, the
      // first round spawns the player at once, removes the start animation at 2 s and reaches
      // Running at 4 s.
      if (Array.IndexOf(RoundsToPlay, CurrentRound.Value) != 0) {
        yield return new WaitForSeconds(startWait);
      }
      SpawnPlayer();
      var roundStartAnimatedObject = Instantiate(CurrentRound.Value.startAnimatorObject, ui.transform, false);
      roundStartAnimatedObject.GetComponent<Image>().sprite = CurrentRound.Value.startSprite;
      yield return new WaitForSeconds(startWait);
      Destroy(roundStartAnimatedObject);
      // The wave enumerator is kept so OnPlayerDead can stop it; yielding it runs the loop inside
      // this coroutine.
      _waveCoroutine = SpawnWaves();
      yield return _waveCoroutine;
    }

    public int currentRoundIndex() {
      return Array.IndexOf(RoundsToPlay, CurrentRound.Value);
    }

    public IEnumerator SpawnWaves() {
      yield return new WaitForSeconds(startWait);
      ManagerState.Value = HazardManagerState.Running;

      // There is no exit condition; the loop ends only when the coroutine is stopped, as
      // OnPlayerDead does.
      while (true) {
        OnWaveSpawn?.Invoke();
        var currentRound = CurrentRound.Value;
        // The getter's internal state decides the sequence of types, and the chosen type is
        // published on the round as CurrentAttackType.
        var hazardAttack = currentRound.attackTypeGetter.GetAttackType(currentRound.attackTypes);
        currentRound.CurrentAttackType = hazardAttack;
        int timesToExecute = hazardAttack.TimesToExecute;

        // Each repetition bumps WaveCount, waits for the whole spawn pass, then pauses
        // waveBreakTime. For example, TimesToExecute 3 with waveBreakTime 1 gives three passes and
        // three one-second breaks before the next type is chosen.
        for (var i = 0; i < timesToExecute; i++) {
          WaveCount.Value++;
          _spawnCoroutine = hazardAttack.SpawnHazards();
          yield return StartCoroutine(_spawnCoroutine);
          yield return new WaitForSeconds(hazardAttack.waveBreakTime);
        }

      }
    }

    /// <summary>
    /// This count becomes the round's score and drives HazardHighLight's fade check.
    /// </summary>
    public void FireAttackSpawn() {
      AttackCount.Value++;
    }

    public enum HazardManagerState {
      None,
      RoundChanging,
      Running,
      GameOver
    }
  }
}
