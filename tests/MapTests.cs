/*
 * Checks the height map that the map command prints after level 1 loads, and the animation
 * package.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : Game
{
	[Fact]
	public void TheMapIsSolidFromEachColumnsNoiseHeightDown_AndDiffersEachRun()
	{
		Run("click OnButtonLevel_1");
		string[] map = Run("map 30 10").Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(10, map.Length);
		Assert.All(map, row => Assert.Equal(30, row.Length));
		int[] heights = Enumerable.Range(0, 30).Select(x => Enumerable.Range(0, 10).Count(y => map[y][x] == '.')).ToArray();
		for (int x = 0; x < 30; x++)
			Assert.All(map.Skip(heights[x]), row => Assert.Equal('#', row[x]));
		// Some seed below 100000 must give each column's count of open rows as 10 times the Perlin
		// value minus 2, truncated, plus 1, and never below 0: a value of 0.5 gives 4.
		Assert.Contains(Enumerable.Range(0, 100000), seed => Enumerable.Range(0, 30)
			.All(x => System.Math.Max(0, (int)(Mathf.PerlinNoise(x / 10f, seed / 100000f) * 10 - 2) + 1) == heights[x]));
		Assert.NotEqual(string.Join("\n", map), Run("map 30 10").Trim());
	}

	[Fact]
	public void AnAnimationPackagePlaysItsClipOnItsTarget()
	{
		Run("click OnButtonLevel_1");
		Assert.Equal("Enemy plays Walk at speed 2\n", Run("play Enemy Walk 2"));
		// A package with only a name passes as long as Play does not throw.
		new AnimationPackage { animationName = "Walk" }.Play();
	}
}
