/*
 * Holds one grid cell: a 2D position with its column and row.
 */
namespace Arena {
    using UnityEngine;

    public class Cell
    {
        public Vector2 position;
        public int column;
        public int row;
    }
}
