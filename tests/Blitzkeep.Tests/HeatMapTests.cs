/*
 * Tests HeatMap.FindOpenSpace on maps heated through FillSpace. With bounds, it must move off a
 * filled point, stay inside the bounds and keep an already open point. Without bounds, it searches
 * the whole map and goes on past the coolest neighbouring cell.
 */
using UnityEngine;
using Xunit;

public class HeatMapTests
{
	[Fact]
	public void FindOpenSpaceMovesAwayFromAFilledSpaceWithinTheBoundsGiven()
	{
		HeatMap map = new HeatMap(new Vector2(0, 0), new Vector2(5, 5), 0.5f, new Vector2(1000, 8), false);
		Vector2 filled = new Vector2(2.25f, 2.25f);
		map.FillSpace(filled, 100, 0);

		Vector2 open = map.FindOpenSpace(filled, new Vector2(2, 2), new Vector2(3, 3));

		Assert.NotEqual(filled, open);
		// The bounds run from 2 to 3; checking up to 2.99 keeps the point below the upper edge.
		Assert.InRange(open.x, 2f, 2.99f);
		Assert.InRange(open.y, 2f, 2.99f);
		// The point found is open, so searching again from it must return it unchanged.
		Assert.Equal(open, map.FindOpenSpace(open, new Vector2(2, 2), new Vector2(3, 3)));
	}

	// One row of cells a grid size wide, each filled with the heat given (0 is open).
	static HeatMap Row(float gridSize, params float[] heat)
	{
		HeatMap map = new HeatMap(new Vector2(0, 0), new Vector2(heat.Length * gridSize, gridSize), gridSize, new Vector2(1000, 8), false);
		for (int i = 0; i < heat.Length; i++)
		{
			// Cells with zero heat are never filled, so they stay open.
			if (heat[i] > 0)
			{
				map.FillSpace(new Vector2((i + 0.5f) * gridSize, gridSize / 2), heat[i], 0);
			}
		}
		return map;
	}

	[Fact]
	public void FindOpenSpaceSearchesTheWholeMapWhenNoBoundsAreGiven()
	{
		HeatMap map = Row(2, 100, 100, 100, 0);

		// With cells 2 wide, the start at x = 1 lies in cell 0, and the only open cell is cell 3,
		// which spans x = 6 to 8.
		Assert.InRange(map.FindOpenSpace(new Vector2(1, 1)).x, 6f, 8f);
	}

	[Fact]
	public void FindOpenSpaceGoesOnFromTheCoolestCellFound()
	{
		HeatMap map = Row(1, 0, 10, 100, 50, 0);

		// The start is cell 2 (heat 100). The expected answer is open cell 0, reached past cell 1
		// (heat 10), not open cell 4 past cell 3 (heat 50).
		Assert.InRange(map.FindOpenSpace(new Vector2(2.5f, 0.5f)).x, 0f, 1f);
	}
}
