/*
 * Each test drives the example through text commands given to Game.Run after a fresh Game.Begin,
 * then checks the active scene name, the quit flag and the story scroll position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the example afresh and plays it by its own commands.</summary>
public abstract class GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test starts from its own Begin.
	/// </summary>
	protected GameTest() => Game.Begin();

	protected static void Do(params string[] commands)
	{
		// The loop stops at the first command whose result isn't empty, so later commands don't
		// run.
		foreach (var command in commands) Assert.Equal("", Game.Run(command));
	}

	protected static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
}

public class MenuTests : GameTest
{
	[Fact]
	public void ButtonsLoadTheSceneThatEachNamesAndQuitIsRecorded()
	{
		foreach (var (button, scene) in new[] { ("OnClickHelp", "HelpScene"), ("OnClickBack", "StartScene"), ("OnClickStory", "StoryScene"),
			("OnClickStory2", "Story2"), ("OnClickStory3", "Story3"), ("OnClickStart", "MainScene") })
		{
			Do("click StartSceneJump." + button, "wait 0.05");
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
		}
		Assert.False(Application.quitCalled);
		// Quit is clicked last because the flag it sets is never reset within the test.
		Do("click StartSceneJump.OnClickQuit");
		Assert.True(Application.quitCalled);
	}

	[Fact]
	public void StoryPagesSettleOnThePageNearestTheDrop()
	{
		Do("click StartSceneJump.OnClickStory", "wait 0.05");
		var pages = (ScrollRect)Object.FindObjectOfType(typeof(ScrollRect));
		// Drops at 0.3, 0.8 and -0.2 settle on 0.5, 1 and 0, the nearest of the pages at 0, 0.5
		// and 1.
		foreach (var (drop, page) in new[] { ("0.3", 0.5f), ("0.8", 1f), ("-0.2", 0f) })
		{
			Do("drag " + drop, "wait 3");
			Assert.Equal(page, pages.horizontalNormalizedPosition, 0.001f);
		}
	}
}
