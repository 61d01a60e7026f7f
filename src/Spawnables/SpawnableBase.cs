/*
 * Base for timed grid spawnables. Start gathers components and the manager, hooks PlayerSpawned,
 * subscribes to the current player's death, applies the screen rotation, starts the life timer,
 * then calls CustomStart for subclasses. Each player spawn adds a subscription to the new player,
 * so PlayerOnPlayerDead fires for that player too.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Arena;
using Assets.Scripts.GameManager;
using GraphicsInterface;
using Spawnables.Hazards;
using UniRx;
using UnityEngine;
using Grid = Arena.Grid;


namespace Spawnables {
  public abstract class SpawnableBase : MonoBehaviour, ISpawnable {
    protected Grid grid;
    protected BoxCollider2D boxCollider2D;
    protected HazardManager hazardManager;
    protected SpriteRenderer spriteRenderer;
    protected PlayerController player;
    protected Rigidbody2D rigidBody;
    protected IList<Cell> cells;
    protected IEnumerator lifePeriod;

    protected IList<Cell> Cells {
      get {
        if (grid == null) {
          grid = GameObject.FindGameObjectWithTag(Grid.Tag).GetComponent<Grid>();
        }
        // The grid is found and the flattened cell list cached on first use, so later reads reuse
        // the same list.
        return cells ?? (cells = grid.Cells.Cast<Cell>().ToList());
      }
    }

    protected abstract float lifeTime { get; set; }

    public abstract ICellSpawnGettable cellSpawnGetter { get; }

    /// <summary>
    /// The life coroutine is created once and cached, so every read returns the enumerator that
    /// Start runs.
    /// </summary>
    public virtual IEnumerator LifePeriod => lifePeriod ?? (lifePeriod = StartLifePeriod());

    private void Start() {
      grid = GameObject.FindGameObjectWithTag(Grid.Tag).GetComponent<Grid>();
      rigidBody = GetComponent<Rigidbody2D>();
      spriteRenderer = GetComponentInChildren<SpriteRenderer>();
      boxCollider2D = GetComponent<BoxCollider2D>();
      hazardManager = HazardManager.Instance;
      hazardManager.PlayerSpawned += HazardManagerOnPlayerSpawned;
      
      player = hazardManager.CurrentPlayerObject.Value.GetComponent<PlayerController>();
      // The manager must already hold a player when a spawnable starts; this call subscribes to
      // that player, since PlayerSpawned only covers later spawns.
      HazardManagerOnPlayerSpawned();

      transform.rotation = Quaternion.Euler(ScreenOrientationHandler.rotation);

      StartCoroutine(LifePeriod);
      CustomStart();
    }
    
    protected virtual void CustomStart(){}

    // The manager outlives its spawnables, so each one drops its handler when it is destroyed.
    private void OnDestroy() {
      if (hazardManager != null) {
        hazardManager.PlayerSpawned -= HazardManagerOnPlayerSpawned;
      }
    }

    private void HazardManagerOnPlayerSpawned() {
      if (hazardManager != null) {
        player = hazardManager.CurrentPlayerObject.Value.GetComponent<PlayerController>();
        // AddTo(this) ends the subscription when this spawnable is destroyed.
        player.Alive.Where(isAlive => !isAlive).Subscribe(_ => PlayerOnPlayerDead()).AddTo(this);
      }
    }
    
    protected virtual void PlayerOnPlayerDead() {}
    
    public virtual IEnumerator StartLifePeriod() {
      // Turns the duration into an absolute end time, overwriting lifeTime. With lifeTime 3 at
      // Time.time 10 it becomes 13, and destruction happens on the first frame after 13.
      lifeTime = Time.time + lifeTime;
      yield return new WaitUntil(() => Time.time > lifeTime);
      Destroy(gameObject);
    }

    public virtual GameObject GetSpawnObject() {
      return gameObject;
    }
  }
}
