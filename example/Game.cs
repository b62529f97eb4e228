// Does the engine's part for the scripts of src/: lays out the scenes that they name (in code, no scene files),
// runs the frames, 60 a second, and feeds them the keys, axes and button presses typed on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
	/// <summary>
	/// Ground, kill zone and platforms sit on this layer, and each player's ground mask is 1
	/// &lt;&lt; 8 = 256, so only those objects match it.
	/// </summary>
	public const int GroundLayer = 8;

	/// <summary>
	/// Maps each scene name a script may load to the method that builds it. Engine.Load clears the
	/// scene and calls the entry, so a name missing here throws KeyNotFoundException. The four menu
	/// scenes share one layout.
	/// </summary>
	static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>
	{
		["StartScene"] = Menu, ["HelpScene"] = Menu, ["Story2"] = Menu, ["Story3"] = Menu,
		["StoryScene"] = StoryScene, ["MainScene"] = MainScene,
	};

	/// <summary>Starts the game afresh in StartScene, with the bolt prefab registered.</summary>
	public static void Begin()
	{
		// Begin clears the prefabs, and loading clears the scene list, so the bolt must be made
		// and registered after this call or it would be wiped.
		Engine.Begin(s_Scenes, "StartScene");
		var bolt = Thing("Lightning", 0, 0, "Bullet");
		Box(bolt, 0.5f, 0.2f, true);
		bolt.AddComponent<Lightning>();
		// Registering takes the bolt out of the scene, so Find and Show never see it; scripts get
		// copies of it through Resources.Load and Instantiate.
		Resources.Register("Prefabs/Lightning", bolt);
	}

	static void Main()
	{
		// Show formats floats such as the time scale with the current culture, so pinning it keeps
		// a decimal point in the output on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Begin();
		// Reading stops at the end of input or once a script has called Application.Quit; Run's
		// text already carries its own newline.
		for (string line; !Application.quitCalled && (line = Console.ReadLine()) != null; )
			Console.Write(Run(line));
		if (Application.quitCalled) Console.WriteLine("The game quit.");
	}

	/// <summary>Carries out one typed command; returns what it prints.</summary>
	public static string Run(string line)
	{
		// Runs of spaces are dropped, so a blank line has no words, matches no case and is
		// reported as unreadable.
		var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Only FormatException is caught. Bad numbers and Need's misses become the unreadable
		// reply, while any other exception, such as one a script throws, leaves Run.
		try
		{
			switch (word.Length > 0 ? word[0] : "")
			{
				// Enum.TryParse also accepts numbers, so "hold 1" holds UpArrow; IsDefined turns
				// away numbers outside the five keys. A key stays held until it is released.
				case "hold" or "release" when word.Length == 2 && Enum.TryParse(word[1], out KeyCode key) && Enum.IsDefined(key):
					Input.SetKey(key, word[0] == "hold");
					return "";
				case "axis" when word.Length == 3:
					// For example "axis 2 -1" sets Player2 Horizontal to -1, and the value stays
					// until it is set again.
					Input.SetAxis($"Player{int.Parse(word[1])} Horizontal", Number(word[2]));
					return "";
				case "wait" when word.Length == 2:
					// Seconds become whole frames by rounding. For example 0.1 s is 6 frames, 0.02
					// s is 1.2 and so 1 frame, and 0.005 s rounds to 0 and runs nothing. The loop
					// stops early if a frame quits the game.
					for (int frames = (int)MathF.Round(Number(word[1]) * Engine.FramesPerSecond); frames > 0 && !Application.quitCalled; frames--)
						Engine.Frame();
					return "";
				// The list pattern needs exactly one dot. The type is looked up by name in the
				// scripts' assembly, the first live object of that type is used, and the method
				// must be public and take no parameters; each miss becomes FormatException through
				// Need.
				case "click" when word.Length == 2 && word[1].Split('.') is [var type, var name]:
					var script = Need(Object.FindObjectOfType(Need(typeof(StartSceneJump).Assembly.GetType(type))));
					// DoNotWrapExceptions lets an exception from the script come out as itself
					// rather than wrapped in TargetInvocationException.
					Need(script.GetType().GetMethod(name, Type.EmptyTypes)).Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
					return "";
				case "drag" when word.Length == 2:
					// A swipe on the first ScrollView is played in one go, with no frame in
					// between: begin the drag, set the scroll position, end the drag.
					var pages = Need(Object.FindObjectsOfType<ScrollView>().FirstOrDefault());
					pages.OnBeginDrag(new PointerEventData());
					pages.GetComponent<ScrollRect>().horizontalNormalizedPosition = Number(word[1]);
					pages.OnEndDrag(new PointerEventData());
					return "";
				case "put" when word.Length == 4:
					// Moves the first live object with that name to a world point and leaves its
					// velocity as it was.
					Need(GameObject.Find(word[1])).transform.position = new Vector2(Number(word[2]), Number(word[3]));
					return "";
				case "show" when word.Length == 1:
					return Show();
			}
		}
		catch (FormatException) { }
		// Reached when no case matches, including a known word with the wrong number of words, or
		// after a FormatException.
		return $"cannot read: {line}\n";
	}

	/// <summary>
	/// NumberStyles.Float takes a sign, a decimal point and an exponent but no group separators, so
	/// "1e-1" reads as 0.1 and "1,5" fails.
	/// </summary>
	static float Number(string text) => float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	static T Need<T>(T found) where T : class => found ?? throw new FormatException();
	/// <summary>
	/// Prints x and y with two decimals and drops z; for example (-5, -3.5, 0) prints as (-5.00,
	/// -3.50).
	/// </summary>
	static string At(Vector3 v) => FormattableString.Invariant($"({v.x:0.00}, {v.y:0.00})");

	/// <summary>
	/// Reads only live objects, so the inactive panels themselves are skipped, but the scripts
	/// holding them on the active canvas are listed. Player lines read the components that Player
	/// adds, with no null checks.
	/// </summary>
	static string Show()
	{
		var text = new StringBuilder($"scene: {SceneManager.GetActiveScene().name}, time scale {Time.timeScale}\n");
		foreach (var player in Object.FindObjectsOfType<PlayerController>())
		{
			var character = player.GetComponent<PlatformerCharacter2D>();
			var body = player.GetComponent<Rigidbody2D>();
			text.Append($"{player.gameObject.name}: position {At(player.transform.position)}, velocity {At(body.velocity)}, " +
				$"facing right {character.checkRight()}, grounded {character.checkGrounded()}, Type {player.GetComponent<Animator>().GetInteger("Type")}, " +
				$"ifKilled {player.ifKilled}, gravity scale {body.gravityScale}, visible {player.GetComponent<Renderer>().enabled}\n");
		}
		foreach (var bar in Object.FindObjectsOfType<HPManager>())
			text.Append($"HP bar: {bar.HPslider.value}\n");
		foreach (var manager in Object.FindObjectsOfType<GameManager>())
			text.Append($"scores: {manager.Player1Score.text}; {manager.Player2Score.text}\n");
		foreach (var panel in Object.FindObjectsOfType<ChangeRole>())
			text.Append($"change-role panel shown: {panel.changeRoleUI.activeSelf}\n");
		foreach (var panel in Object.FindObjectsOfType<GameOver>())
			text.Append($"game-over panel shown: {panel.gameOverUI.activeSelf}\n");
		// Bolts and bricks are listed only in MainScene, so other scenes print no empty lines for
		// them.
		if (SceneManager.GetActiveScene().name == "MainScene")
		{
			text.Append($"bolts: {string.Join(" ", Object.FindObjectsOfType<Lightning>().Select(b => At(b.transform.position)))}\n");
			text.Append($"bricks standing: {Object.FindObjectsOfType<BreakableBricks>().Length}\n");
		}
		foreach (var platform in Object.FindObjectsOfType<PlatformController>())
			text.Append($"{platform.gameObject.name}: position {At(platform.transform.position)}, angle {platform.transform.eulerAngles.z:0.0}\n");
		foreach (var pages in Object.FindObjectsOfType<ScrollRect>())
			text.Append($"story pages: {pages.horizontalNormalizedPosition:0.000}\n");
		return text.ToString();
	}

	static void Menu() => Thing("Canvas", 0, 0).AddComponent<StartSceneJump>();

	/// <summary>
	/// The drag command finds the ScrollRect through GetComponent on the ScrollView, so both must
	/// sit on one object.
	/// </summary>
	static void StoryScene()
	{
		Menu();
		var pages = Thing("Story Pages", 0, 0);
		pages.AddComponent<ScrollRect>();
		pages.AddComponent<ScrollView>();
	}

	static void MainScene()
	{
		var camera = Thing("Main Camera", 0, 0, "MainCamera");
		camera.AddComponent<Camera>();
		var manager = camera.AddComponent<GameManager>();

		var canvas = Thing("Canvas", 0, 0);
		// Both panels start as inactive children of the canvas, while their scripts stay on the
		// active canvas and keep references to them.
		canvas.AddComponent<ChangeRole>().changeRoleUI = Panel("Change Role Panel", canvas);
		canvas.AddComponent<GameOver>().gameOverUI = Panel("Game Over Panel", canvas);
		canvas.AddComponent<StartSceneJump>();
		manager.Player1Score = Thing("Player1 Score", 0, 0, parent: canvas).AddComponent<Text>();
		manager.Player2Score = Thing("Player2 Score", 0, 0, parent: canvas).AddComponent<Text>();

		var bar = Thing("HP Bar", 0, 0);
		var slider = bar.AddComponent<Slider>();
		slider.maxValue = 100;
		bar.AddComponent<HPManager>().HPslider = slider;

		// Player1 is tagged Bye and starts at x -5, Player2 is tagged Hey and starts at -3; the
		// out arguments fill the manager's character fields directly.
		manager.player1 = Player("Player1", "Bye", -5, out manager.platformer1);
		manager.player2 = Player("Player2", "Hey", -3, out manager.platformer2);

		// The screen shows x from -6.67 to 6.67 and y from -5 to 5; the ground's top is at y -4.
		Box(Thing("Ground", 0, -4.5f, layer: GroundLayer), 13, 1);
		// Places the pickups at x 0, 1.5 and 3 (for example i = 3 gives 1.5 × 2 = 3), each tagged
		// with its own name.
		for (int i = 1; i <= 3; i++)
			Box(Thing("Property" + i, 1.5f * (i - 1), -3.5f, "Property" + i), 0.5f, 0.5f, true);
		Box(Thing("Water", 4.5f, -3.5f, "Water"), 1, 1, true);
		// The kill zone is solid, on the ground layer and spans x 5.5 to 6.5. Its top is at -4,
		// level with the ground's, so a player there rests on both.
		Box(Thing("KillZone", 6, -4.25f, "KillZone", GroundLayer), 1, 0.5f);
		Box(Thing("Brick", -1, -1.5f), 1, 1, true).gameObject.AddComponent<BreakableBricks>();
		var moving = Platform("Moving Platform", -2, 1);
		moving.Moving = true;
		moving.movePos = new[] { Thing("Point A", -2, 1).transform, Thing("Point B", 2, 1).transform };
		Platform("Rotating Platform", 4.5f, 2).Rotate = true;
	}

	static PlayerController Player(string name, string tag, float x, out PlatformerCharacter2D character)
	{
		// A 1 × 1 box centred at y -3.5 has its bottom at -4, the ground's top, so the players
		// start standing.
		var player = Thing(name, x, -3.5f, tag);
		Box(player, 1, 1);
		player.AddComponent<Rigidbody2D>().gravityScale = 3;
		player.AddComponent<Animator>();
		player.AddComponent<Renderer>();
		character = player.AddComponent<PlatformerCharacter2D>();
		// Scene data sets the serialized ground mask.
		typeof(PlatformerCharacter2D).GetField("m_WhatIsGround", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(character, (LayerMask)(1 << GroundLayer));
		// The checks are placed in world coordinates before parenting, and the parent setter keeps
		// world position. GroundCheck therefore ends 0.5 below the player's centre, at its feet,
		// and CeilingCheck ends 0.5 above it.
		Thing("GroundCheck", x, -4, parent: player);
		Thing("CeilingCheck", x, -3, parent: player);
		// Added last, so in the first frame its Awake comes after the character's Awake, and its
		// Start after the character's Start.
		return player.AddComponent<PlayerController>();
	}

	static PlatformController Platform(string name, float x, float y)
	{
		var platform = Thing(name, x, y, layer: GroundLayer);
		Box(platform, 2, 0.5f);
		return platform.AddComponent<PlatformController>();
	}

	static GameObject Panel(string name, GameObject canvas)
	{
		var panel = Thing(name, 0, 0, parent: canvas);
		panel.SetActive(false);
		return panel;
	}

	/// <summary>
	/// The GameObject constructor adds the object to the scene list. The position is set before the
	/// parent, so x and y are world coordinates.
	/// </summary>
	static GameObject Thing(string name, float x, float y, string tag = "Untagged", int layer = 0, GameObject parent = null)
	{
		var thing = new GameObject(name) { tag = tag, layer = layer };
		thing.transform.position = new Vector2(x, y);
		if (parent != null) thing.transform.parent = parent.transform;
		return thing;
	}

	static BoxCollider2D Box(GameObject thing, float width, float height, bool trigger = false)
	{
		var box = thing.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}
}
