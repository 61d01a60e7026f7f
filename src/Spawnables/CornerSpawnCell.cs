/*
 * Spawn strategy that ignores the player's position and returns one of four cells chosen
 * uniformly: the list's first cell, or the cells at column and row (5,0), (0,5) and (5,5).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Arena;

namespace Spawnables
{
    public class CornerSpawnCell : ICellSpawnGettable
    {
        public Cell GetSpawnCell(IList<Cell> cells, Cell playerPosition)
        {
            var rand = UnityEngine.Random.Range(0, 4);
            switch (rand)
            {
                case 0:
                    return cells.First();
                case 1:
                    // First throws InvalidOperationException if no such cell is in the list.
                    return cells.First(c => c.column == 5 && c.row == 0);
                case 2:
                    return cells.First(c => c.column == 0 && c.row == 5);
                case 3:
                    return cells.First(c => c.column == 5 && c.row == 5);
                default:
                    // Range(0, 4) yields 0 to 3, so this branch is not reached.
                    throw new InvalidOperationException();
            }
        }
    }
}
