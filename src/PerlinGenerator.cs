/*
 * Fills each column from a Perlin-noise height down to the last row, with x scaled by levelHeight
 * and one random seed per map.
 */
using UnityEngine;

public class PerlinGenerator : LevelGenerator {

	public override bool[,] GetLevelMap(int levelWidth, int levelHeight)
	{
		bool[,] result = new bool[levelWidth, levelHeight];
		
		var seed = Random.value;
		for( int x = 0; x < levelWidth; x++ )
		{
			var  noise = Mathf.PerlinNoise( (float)x/levelHeight, seed );
			var  columnHeight = (int)( noise*levelHeight-2 )+1;
			for( int y = columnHeight; y < levelHeight; y++ )
			{
				result[x,y] = true;
			}
		}	
		return result;
	}
}
