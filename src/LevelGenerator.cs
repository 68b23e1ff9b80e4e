using UnityEngine;

/// <summary>
/// Base of the level map generators: a map is levelWidth x levelHeight cells, true where solid.
/// </summary>
public abstract class LevelGenerator : MonoBehaviour {

	public abstract bool[,] GetLevelMap(int levelWidth, int levelHeight);
}
