/*
 * Plays MainScene through the text commands of Game.Run and checks the scripts' results: movement
 * and jumps by each player's keys, the weapon cycle, hitbox and J damage, bolts, the role swap,
 * game over, scores, water, platforms, bricks and the right edge. xUnit makes a fresh instance for
 * each test, whose constructor clicks start and waits 0.1 s. A wait of s seconds runs round(60 ×
 * s) frames, which is where the frame counts and times in the checks come from.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The jobs of the example's MainScene, played by its commands.</summary>
public class MainSceneTests : GameTest
{
	readonly PlatformerCharacter2D m_One, m_Two;
	readonly HPManager m_Bar;

	public MainSceneTests()
	{
		// The scene load happens only at the end of the first frame, and Awake and Start run in
		// the next one, so the wait must cover at least two frames; 0.1 s is six.
		Do("click StartSceneJump.OnClickStart", "wait 0.1");
		m_One = Get<PlatformerCharacter2D>("Player1");
		m_Two = Get<PlatformerCharacter2D>("Player2");
		m_Bar = Get<HPManager>("HP Bar");
	}

	/// <summary>
	/// The registered prefab is out of the scene list, so only bolts fired into the scene are
	/// counted.
	/// </summary>
	static Lightning[] Bolts => Object.FindObjectsOfType<Lightning>();

	// Three hammer hits from Player2's hitbox, each once the 2 s guard is over, empty the bar.
	static void Swap() => Do("put Player1 -1.8 -3.5", "hold LeftShift", "wait 4.5", "release LeftShift");

	[Fact]
	public void PlayersRunAndJumpByTheirOwnKeys()
	{
		// Player1 starts at x -5 and Player2 at -3; 0.2 s is 12 frames, enough to pass the bounds
		// checked below.
		Do("axis 1 1", "axis 2 -1", "wait 0.2", "axis 1 0", "axis 2 0");
		Assert.True(m_One.transform.position.x > -3.5f && m_One.checkRight());
		Assert.True(m_Two.transform.position.x < -4.5f && !m_Two.checkRight());
		Do("axis 1 -1", "wait 0.05", "axis 1 0");
		Assert.False(m_One.checkRight());
		Do("hold W", "wait 0.2");
		Assert.True(m_One.transform.position.y > -3 && !m_One.checkGrounded());
		// W lifts only Player1; Player2 stays where its bottom, at -4, rests on the ground.
		Assert.Equal(-3.5f, m_Two.transform.position.y, 0.01f);
		Do("release W", "hold UpArrow", "wait 0.2");
		Assert.True(m_Two.transform.position.y > -3);
		Do("release UpArrow", "wait 1");
		Assert.True(m_One.checkGrounded() && m_Two.checkGrounded());
		Assert.Equal(-3.5f, m_One.transform.position.y, 0.01f);
	}

	[Fact]
	public void MCyclesTheWeaponOnBothPlayers()
	{
		foreach (var type in new[] { 1, 2, 0 })
		{
			// Each press is held for 3 frames, but GetKeyDown is true only in the first, so one
			// press steps the weapon once: 0 to 1, then 2, then back to 0.
			Do("hold M", "wait 0.05", "release M", "wait 0.05");
			Assert.Equal(type, m_One.GetComponent<Animator>().GetInteger("Type"));
			Assert.Equal(type, m_Two.GetComponent<Animator>().GetInteger("Type"));
		}
	}

	[Fact]
	public void HitboxCostsPlayer1HpByWeaponOnceIn2Seconds()
	{
		// At -1.8, Player1 stands 1.2 to the right of Player2, within reach of its hitbox.
		Do("put Player1 -1.8 -3.5");
		float hp = 100;
		// Weapon 0 costs 35, and after each M press weapon 1 costs 15 and weapon 2 costs 25, so
		// the bar reads 65, 50 and 25. Holding LeftShift 1.8 s longer takes nothing, because it is
		// inside the 2 s guard.
		foreach (var loss in new[] { 35, 15, 25 })
		{
			Do("hold LeftShift", "wait 0.1");
			Assert.True(m_Two.GetComponent<CapsuleCollider2D>().enabled);
			hp -= loss;
			Assert.Equal(hp, m_Bar.HP);
			Assert.Equal(hp, m_Bar.HPslider.value);
			Do("wait 1.8");
			Assert.Equal(hp, m_Bar.HP);
			Do("release LeftShift", "hold M", "wait 0.4", "release M");
		}
	}

	[Fact]
	public void MagicFiresABoltTheWayPlayer2Faces()
	{
		// One M press selects weapon 1, Player2 turns left, and LeftShift is held for a single
		// frame.
		Do("put Player1 3 -3.5", "hold M", "wait 0.05", "release M", "axis 2 -1", "wait 0.05", "axis 2 0", "hold LeftShift", "wait 0.02", "release LeftShift");
		float x = m_Two.transform.position.x;
		int frames = 0;
		for (; Bolts.Length == 0 && frames < 60; frames++) Engine.Frame();
		// The bolt appears about 0.7 s after the tap, 41 to 43 frames, at Player2's x.
		Assert.InRange(frames, 41, 43);
		var bolt = Bolts.Single().transform;
		Assert.Equal(x, bolt.position.x, 0.01f);
		// The bolt lasts 400 frames, about 6.7 s, and ends more than 60 units to the left.
		for (frames = 0; Bolts.Length > 0 && frames < 500; frames++) Engine.Frame();
		Assert.Equal(400, frames);
		Assert.True(bolt.position.x < x - 60);

		// Facing Player1, the bolt is gone when it reaches it.
		Do("axis 2 1", "wait 0.05", "axis 2 0", "wait 1", "hold LeftShift", "wait 0.02", "release LeftShift", "wait 0.8");
		// Turned right toward Player1 at x 3, a bolt is still out 0.8 s after the tap and is gone
		// 0.6 s later.
		Assert.Single(Bolts);
		Do("wait 0.6");
		Assert.Empty(Bolts);
	}

	[Fact]
	public void EmptyingTheBarSwapsRoles()
	{
		Swap();
		Assert.Equal(100, m_Bar.HP);
		Assert.True(Get<PlayerController>("Player1").ifKilled && Get<PlayerController>("Player2").ifKilled);
		Assert.True(Get<ChangeRole>("Canvas").changeRoleUI.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Do("click ChangeRole.Resume");
		Assert.False(Get<ChangeRole>("Canvas").changeRoleUI.activeSelf);
		Assert.Equal(1, Time.timeScale);
		// After Resume the roles are swapped: Player1's axis now moves Player2 past -1.5 while
		// Player1 stays at -1.8, and W lifts Player2.
		Do("axis 1 1", "wait 0.2", "axis 1 0");
		Assert.True(m_Two.transform.position.x > -1.5f);
		Assert.Equal(-1.8f, m_One.transform.position.x, 0.01f);
		Do("hold W", "wait 0.2");
		Assert.True(m_Two.transform.position.y > -3);
		Assert.Equal(-3.5f, m_One.transform.position.y, 0.01f);
	}

	[Fact]
	public void AfterTheSwapThreeJHitsEndTheGame()
	{
		Swap();
		Do("click ChangeRole.Resume", "wait 2");
		// Each J hit costs 40, taking the bar from 100 to 60, 20 and 0. The 2.1 s wait after each
		// hit outlasts the 2 s guard, so the next hit counts.
		foreach (var hp in new[] { 60, 20, 0 })
		{
			Do("hold J", "wait 0.1", "release J", "wait 2.1");
			Assert.Equal(hp, m_Bar.HP);
		}
		Assert.True(Get<GameOver>("Canvas").gameOverUI.activeSelf);
		Assert.Equal(0, Time.timeScale);
		// The game-over pause left the time scale at 0; the main-menu click loads StartScene
		// within the three frames of 0.05 s and the scale reads 1 again.
		Do("click GameOver.MainMenu", "wait 0.05");
		Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ScoreGrowsWithTimeAndPickupsAndFallsInTheKillZone()
	{
		var manager = Get<GameManager>("Main Camera");
		Do("wait 5.1");
		Assert.Equal(10, manager.player1Score);
		// Property1 at x 0 adds 15 and Property2 at 1.5 adds 30 to Player1's 10, while Player2 on
		// Property3 at 3 gets 50.
		Do("put Player1 0 -3.5", "wait 0.1", "put Player1 1.5 -3.5", "wait 0.1", "put Player2 3 -3.5", "wait 0.1");
		Assert.Equal(10 + 15 + 30, manager.player1Score);
		Assert.Equal(50, manager.player2Score);
		// The kill zone at x 6 hides Player1 at once, and a second later its score has dropped by
		// 10, from 55 to 45.
		Do("put Player1 6 -3.5", "wait 0.1");
		Assert.False(m_One.GetComponent<Renderer>().enabled);
		Do("wait 1");
		Assert.Equal(45, manager.player1Score);
		Assert.Equal("Player1 Score: 45", manager.Player1Score.text);
		Assert.Equal("Player2 Score: 50", manager.Player2Score.text);
	}

	[Fact]
	public void WaterMakesPlayer1HeavyOrLight()
	{
		var body = m_One.GetComponent<Rigidbody2D>();
		Do("put Player2 4.5 -3.5", "wait 0.1");
		Assert.Equal(7, body.gravityScale);
		Do("put Player1 4.5 -3.5", "wait 0.1");
		Assert.Equal(3, body.gravityScale);
	}

	[Fact]
	public void MovingPlatformCarriesAPlayerAndTheRotatingOneTurns()
	{
		var moving = GameObject.Find("Moving Platform").transform;
		var turning = GameObject.Find("Rotating Platform").transform;
		// Dropped at y 2 above the moving platform at y 1, Player1 becomes its child and keeps its
		// offset as the platform goes toward Point B at x 2 and back.
		Do("put Player1 -2 2", "wait 0.4");
		Assert.Same(moving, m_One.transform.parent);
		float offset = m_One.transform.position.x - moving.position.x;
		Do("wait 0.6");
		Assert.True(moving.position.x > 1);
		Assert.Equal(moving.position.x + offset, m_One.transform.position.x, 0.01f);
		Do("wait 0.6");
		Assert.True(moving.position.x < 1.8f);
		Do("put Player1 -5 -3.5", "wait 0.1");
		Assert.Null(m_One.transform.parent);

		float angle = turning.eulerAngles.z;
		Do("put Player2 4.5 3", "wait 1");
		// Physics does not turn the rotating platform's box, so Player2 rests on its top at 2.25
		// with its centre at 2.75. It is not parented, and the platform turns 30 degrees in that
		// second.
		Assert.Equal(2.75f, m_Two.transform.position.y, 0.01f);
		Assert.Null(m_Two.transform.parent);
		Assert.Equal(angle + 30, turning.eulerAngles.z, 0.1f);
	}

	[Fact]
	public void ABrickTouchedByAPlayerIsGone()
	{
		// Three frames of overlap are enough for the brick to be removed from the scene.
		Do("put Player2 -1 -1.5", "wait 0.05");
		Assert.Null(GameObject.Find("Brick"));
	}

	[Fact]
	public void APlayerPastTheRightEdgeIsSetBack10Units()
	{
		// One frame at x 7 sets Player1 back 10 units, to -3.
		Do("put Player1 7 -3.5", "wait 0.02");
		Assert.Equal(-3, m_One.transform.position.x, 0.01f);
	}

	[Fact]
	public void FaceRightFollowsPlayer2()
	{
		var manager = Get<GameManager>("Main Camera");
		Do("axis 2 -1", "wait 0.05");
		Assert.False(manager.FaceRight);
		Do("axis 2 1", "wait 0.05");
		Assert.True(manager.FaceRight);
	}

	[Fact]
	public void NoSteeringInTheAir()
	{
		// Player1 jumps before the axis is set, so while it is in the air the axis leaves it at
		// -5.
		Do("hold W", "wait 0.1", "axis 1 1", "wait 0.1");
		Assert.Equal(-5, m_One.transform.position.x, 0.01f);
	}

	[Fact]
	public void AfterTheSwapPlayer1sObjectScoresForPlayer2()
	{
		var manager = Get<GameManager>("Main Camera");
		Swap();
		// After the swap, Player1 standing on Property1 adds its 15 to Player2's tally, giving 10
		// + 15, and Player1's score stays 0.
		Do("click ChangeRole.Resume", "put Player1 0 -3.5", "wait 1");
		Assert.Equal(0, manager.player1Score);
		Assert.Equal(10 + 15, manager.player2Score);
	}
}
