/*
 * Builds a Strings table from JSON and checks that Get follows a slash path into nested keys and
 * returns an ERROR string quoting any missing path.
 */
using UnityEngine;
using Xunit;

public class StringsTests
{
	[Fact]
	public void GetFindsANestedKeyAndReportsAMissingOne()
	{
		Engine.Reset();
		Engine.Build(() => new GameObject("Strings").AddComponent<Strings>().strings = new TextAsset("{ \"English\": { \"shop\": { \"title\": \"Shop\" } } }"));

		Assert.Equal("Shop", Strings.Get("shop/title"));
		Assert.Equal("ERROR: \"shop/nothing/here\"", Strings.Get("shop/nothing/here"));
	}
}
