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
		Assert.InRange(open.x, 2f, 2.99f);
		Assert.InRange(open.y, 2f, 2.99f);
		Assert.Equal(open, map.FindOpenSpace(open, new Vector2(2, 2), new Vector2(3, 3)));
	}
}
