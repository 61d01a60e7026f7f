/*
 * Picks a random cell and retries recursively when it lands on the player's position, so at least
 * one other cell must exist.
 */
using System.Collections.Generic;
using Arena;
using UnityEngine;

namespace Spawnables {
  public class RandomSpawnCell : ICellSpawnGettable {
    public Cell GetSpawnCell(IList<Cell> cells, Cell playerPosition) {
      var cell = cells[Random.Range(0, cells.Count)];
      return cell.position == playerPosition.position ? GetSpawnCell(cells, playerPosition) : cell;
    }
  }
}
