/*
 * Builds a fixed 6 by 6 table of cell positions, starting at a given point and stepping xShift
 * right for each column and yShift down for each row, and answers neighbour lookups for movement.
 * The table is built lazily on the first read of Cells. In the editor, Update rebuilds it every
 * frame and, when debug is on, respawns marker objects under parent after destroying the old ones.
 * CanMove checks the board edge for a direction, and GetCellFromDirection calls it before
 * indexing, so a move off the board gives null instead of an index error.
 */
using System;
using UnityEngine;

namespace Arena
{
    [ExecuteInEditMode]
    public class Grid : MonoBehaviour
    {
        public const string Tag = "Grid";
        public GameObject debugObject;
        public Transform parent;
        public float cellStartXPos;
        public float cellStartYPos;
        public float xShift;
        public float yShift;
        public bool debug;

        /// <summary>
        /// Indexed as [column, row]; null until the first build.
        /// </summary>
        private Cell[,] _cells;

        public Cell[,] Cells
        {
            get
            {
                if (_cells == null)
                {
                    CalculateGrid();
                }
                return _cells;
            }
        }

        public Cell PlayerSpawnCell
        {
            // With the layout below, this is the third column from the left and the fourth row
            // from the top.
            get { return Cells[2, 3]; }
        }

        private void Update()
        {
            if (Application.isPlaying)
                return;

            // Removing every child first stops debug markers from piling up, since CalculateGrid
            // spawns a fresh set on each editor frame while debug is on.
            while (parent.childCount != 0)
            {
                DestroyImmediate(parent.GetChild(0).gameObject);
            }

            CalculateGrid();
        }

        private void CalculateGrid()
        {
            var yPos = cellStartYPos;
            var xPos = cellStartXPos;
            var columnGrid = 6;
            var rowGrid = 6;
            _cells = new Cell[columnGrid, rowGrid];
            for (var column = 0; column < columnGrid; column++)
            {
                for (var row = 0; row < rowGrid; row++)
                {
                    _cells[column, row] = new Cell { column = column, row = row, position = new Vector2(xPos, yPos) };
                    if (debug)
                    {
                        Instantiate(debugObject, _cells[column, row].position, Quaternion.identity, parent);
                    }
                    // Rows run downward. With cellStartYPos 3 and yShift 1, rows 0 to 5 sit at y
                    // 3, 2, 1, 0, -1 and -2.
                    yPos -= yShift;
                }
                // Each column starts again at the top row.
                yPos = cellStartYPos;
                xPos += xShift;
            }
        }

        public bool CanMove(Cell playerPosition, MoveDirection direction)
        {
            switch (direction)
            {
                case MoveDirection.Up:
                    return playerPosition.row > 0;
                case MoveDirection.Left:
                    return playerPosition.column != 0;
                case MoveDirection.Right:
                    // The edge values 0 and 5 match the hardcoded size of 6 in CalculateGrid, so
                    // changing the size means changing these too.
                    return playerPosition.column != 5;
                case MoveDirection.Bottom:
                    return playerPosition.row < 5;
                default:
                    // None, and any value outside the four directions, throws.
                    throw new ArgumentException();
            }
        }

        public Cell GetCellFromDirection(Cell playerPosition, MoveDirection direction)
        {
            if (!CanMove(playerPosition, direction))
            {
                // Null means a blocked move, and callers must check for it.
                return null;
            }
            switch (direction)
            {
                case MoveDirection.Up:
                    return Cells[playerPosition.column, playerPosition.row - 1];
                case MoveDirection.Left:
                    return Cells[playerPosition.column - 1, playerPosition.row];
                case MoveDirection.Right:
                    return Cells[playerPosition.column + 1, playerPosition.row];
                case MoveDirection.Bottom:
                    return Cells[playerPosition.column, playerPosition.row + 1];
                default:
                    throw new ArgumentException();
            }
        }

        public enum MoveDirection
        {
            None = -1,
            Up = 0,
            Left = 1,
            Right = 2,
            Bottom = 3
        }
    }
}
