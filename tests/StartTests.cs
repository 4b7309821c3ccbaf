using UnityEngine;
using Xunit;

public class StartTests
{
	// Job 1: the loader fades out, "main" loads, saved progress loads, the main menu shows credits
	// and name, and the player is signed in to Play Games.
	[Fact]
	public void StartShowsMainMenuWithSavedCreditsAndSignsIn()
	{
		using (var w = new World(new { playername = "ACE" }, new { credits = 1234 }))
		{
			Assert.Equal("main", Application.loadedLevelName);
			Assert.False(w.Visible("loaderLabel"));
			Assert.Equal("1,234", w.Label("creditLabel0"));
			Assert.Equal("ACE", w.Label("creditLabelName0"));
			Assert.True(w.Visible("raceBTN"));
			Assert.True(Prime31.PlayGameServices.isSignedIn());
			Assert.Equal(0, Engine.ErrorCount);
		}
	}
}
