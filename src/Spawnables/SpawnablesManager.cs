using System.Collections.Generic;
using System.Linq;
using Arena;
using Assets.Scripts.GameManager;
using Spawnables.Hazards;
using UnityEngine;
using Grid = Arena.Grid;

namespace Spawnables
{
    /// <summary>
    /// Puts one of its spawnables on the field at each wave, on the cell that the spawnable's own
    /// getter picks for the player's current cell.
    /// </summary>
    public abstract class SpawnablesManager : MonoBehaviour
    {
        public List<SpawnableBase> spawnables = new List<SpawnableBase>();
        private HazardManager hazardManager;

        private void Start()
        {
            hazardManager = HazardManager.Instance;
            hazardManager.OnWaveSpawn += Spawn;
        }

        protected abstract SpawnableBase GetSpawnable();

        private void Spawn()
        {
            var spawnable = GetSpawnable();
            var grid = GameObject.FindGameObjectWithTag(Grid.Tag).GetComponent<Grid>();
            var player = hazardManager.CurrentPlayerObject.Value.GetComponent<PlayerController>();
            var cell = spawnable.cellSpawnGetter.GetSpawnCell(grid.Cells.Cast<Cell>().ToList(), player.CurrentPosition);
            Instantiate(spawnable, cell.position, Quaternion.identity);
        }
    }
}
