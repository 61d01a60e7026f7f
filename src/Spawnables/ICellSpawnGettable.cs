/*
 * Chooses one spawn cell from a cell list, given the player's cell.
 */
using System.Collections.Generic;
using Arena;

namespace Spawnables
{
    public interface ICellSpawnGettable
    {
        Cell GetSpawnCell(IList<Cell> cells, Cell playerPosition);
    }
}
