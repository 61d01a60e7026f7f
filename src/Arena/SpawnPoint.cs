/*
 * Marks a spawn location by its board edge and its column and row.
 */
using UnityEngine;

namespace Arena
{
	public class SpawnPoint : MonoBehaviour 
	{
		public SpawnLine spawnLine;
		public int column;
		public int row;

		public enum SpawnLine
		{
			Top = 0,
			Right = 1,
			Bottom = 2,
			Left = 3
		}
	}
}
