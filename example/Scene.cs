// The host's part, which Unity plays for the game and no more: it builds the scene in code as the game's scene
// holds it, with blank art, then runs frames on the commands read from standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Scene
{
	public static GameController game;
	static CreditBehaviour credits;
	static Transform player;

	/// <summary>
	/// Load runs before the first command is read, and the loop ends when standard input ends,
	/// because ReadLine returns null there. Each line is trimmed before Run splits it.
	/// </summary>
	static void Main ()
	{
		Load ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Run (line.Trim ());
	}

	public static void Load ()
	{
		// The old writer is kept so that the last step of Load can put it back. If Load throws
		// part way, console output stays discarded after that.
		var console = Console.Out;
		Console.SetOut (TextWriter.Null); // the scene's hidden objects are no news
		// This empties the engine's object, destroy and coroutine lists, so that each call builds
		// the scene from nothing. The tests rely on this when they call Load once per test.
		Engine.Clear ();
		var camera = Make ("camera");
		camera.tag = "UICamera";
		camera.AddComponent<Camera> ();

		var sound = Make ("sound");
		sound.AddComponent<AudioSource> ();
		var sounds = sound.AddComponent<SoundController> ();
		sounds.splashScreenSound = new AudioClip { name = "splash" };
		sounds.clickSound = new AudioClip { name = "click" };
		sounds.jumpSound = new AudioClip { name = "jump" };
		sounds.failSound = new AudioClip { name = "fail" };
		// Music starts hidden under the sound object, and only the game shows or hides it.
		sounds.musicGame = Make ("music", sound.transform, shown: false);

		var ads = Make ("ads").AddComponent<AdsController> ();
		ads.BlockID = "game-over-interstitial";
		ads.KillsToShow = 2;

		var background = Make ("background");
		background.AddComponent<MeshRenderer> ();
		background.AddComponent<BackgroundBehaviour> ();

		var scene = Make ("scene").transform;
		var ground = Make ("ground", scene, 0, -4.5f);
		ground.tag = "Ground";
		// The ground is 2 high and centred at y -4.5, so its top is at -3.5. The player is also 2
		// high and centred at -2.5, so its bottom is at -3.5 as well: the player stands exactly on
		// the ground, with no overlap and no gap.
		ground.AddComponent<Collider2D> ().size = new Vector2 (40, 2);

		var kid = Make ("player", scene, -15, -2.5f);
		player = kid.transform;
		var playerBehaviour = kid.AddComponent<PlayerBehaviour> ();
		// Step skips kinematic bodies, so the player neither falls nor collides while the menus
		// are up.
		kid.AddComponent<Rigidbody2D> ().isKinematic = true;
		kid.AddComponent<Collider2D> ().size = new Vector2 (1, 2);
		kid.AddComponent<AudioSource> ();
		playerBehaviour.spriteRenderer = kid.AddComponent<SpriteRenderer> ();
		playerBehaviour.GraphicJump = Make ("GraphicJump", player, shown: false);
		playerBehaviour.GraphicRun = Make ("GraphicRun", player);
		playerBehaviour.jumpForce = 7;
		playerBehaviour.jumpForce2 = 6;

		var school = Make ("school", scene, 60, -2.5f);
		school.AddComponent<TranslateBehaviour> ().direction = new Vector3 (-2, 0, 0);

		// The prefab holder is hidden, so the car and walker under it are never active in the
		// hierarchy and get no Start or Update. Instantiate gives clones that are active and have
		// no parent.
		var prefabs = Make ("prefabs", shown: false).transform;
		var car = Obstacle ("car", prefabs, -4, new Vector2 (2, 1));
		car.isCar = true;
		Make ("wheel", car.NPCGraphic).AddComponent<RotateBehaviour> ().direction = new Vector3 (0, 0, -360);
		var spawner = Make ("spawner", scene, 10, -3).AddComponent<SpawnerBehaviour> ();
		// Car obstacles get translation direction (-4, 0, 0) and walkers (-2, 0, 0).
		spawner.prefabs = new [] { car.gameObject, Obstacle ("walker", prefabs, -2, new Vector2 (1, 1)).gameObject };

		var splash = Panel ("splash", null, true);
		Make ("fade", splash).AddComponent<Animator> ();
		var creditsPanel = Panel ("credits");
		credits = creditsPanel.gameObject.AddComponent<CreditBehaviour> ();
		credits.panel = creditsPanel;
		credits.logo = Make ("logo", creditsPanel, 0, 2).transform;
		credits.CenterScreenPivot = Make ("center").transform;
		credits.startPositionY = -10;
		credits.speed = 2;

		game = Make ("game").AddComponent<GameController> ();
		game.currentState = GameStates.SPLASH_SCREEN;
		game.splashScreenPanel = splash;
		game.mainPanel = Panel ("main");
		game.gamePlayPanel = Panel ("gameplay");
		game.normalClock = Panel ("normalClock", game.gamePlayPanel);
		game.alarmedClock = Panel ("alarmedClock", game.gamePlayPanel);
		game.gameOverPanel = Panel ("gameOver");
		game.creditsPanel = creditsPanel;
		game.pivotScene = scene;
		game.school = school.transform;
		// The player is built at x -15, outside the |x| <= 9 box that the stub's
		// SpriteRenderer.isVisible counts as on screen. This is the place the game is given to
		// start a run from.
		game.startPlayerPosition = new Vector3 (-5, -2.5f, 0);
		game.spawnerControllerObjs = spawner.transform;
		Console.SetOut (console);
	}

	// One command: "wait SECONDS", "tap", or the name of a button; then the state of the game.
	public static void Run (string command)
	{
		// Words are split on single spaces. "wait" reads its second word invariantly and runs that
		// many 0.02 s frames, rounded half to even: "wait 0.3" gives 15 frames, and "wait 0.01"
		// gives 0 frames. A missing number throws.
		var words = command.Split (' ');
		if (words [0] == "wait")
			for (int frames = (int) Math.Round (double.Parse (words [1], CultureInfo.InvariantCulture) / 0.02); frames > 0; frames--)
				Engine.Frame (0.02f, false);
		else if (words [0] == "tap")
			Engine.Frame (0.02f, true);
		else {
			// Any other word goes to OnClick as it stands, button name or not, followed by one
			// frame with no tap.
			game.OnClick (words [0]);
			if (words [0] == "ShowCredits")
				credits.ResetCredits ();
			Engine.Frame (0.02f, false);
		}
		// "school" is the school's x minus the player's x, and "obstacles" counts the spawner's
		// direct children.
		Console.WriteLine (string.Format (CultureInfo.InvariantCulture, "{0}: player at ({1:0.00}, {2:0.00}), school {3:0.0} ahead, {4} obstacles",
			game.currentState, player.position.x, player.position.y, game.school.position.x - player.position.x, game.spawnerControllerObjs.childCount));
	}

	/// <summary>
	/// The position is local to the parent. SetActive prints only on a change, so shown: true
	/// prints nothing and shown: false prints "hide NAME".
	/// </summary>
	static GameObject Make (string name, Transform parent = null, float x = 0, float y = 0, bool shown = true, bool ui = false)
	{
		var g = new GameObject (name, parent, ui);
		g.transform.localPosition = new Vector3 (x, y, 0);
		g.SetActive (shown);
		return g;
	}

	static RectTransform Panel (string name, Transform parent = null, bool shown = false)
	{
		// The cast holds because ui: true makes the GameObject build a RectTransform.
		return (RectTransform) Make (name, parent, 0, 0, shown, true).transform;
	}

	static NPCBehaviour Obstacle (string name, Transform prefabs, float speed, Vector2 size)
	{
		var g = Make (name, prefabs);
		var npc = g.AddComponent<NPCBehaviour> ();
		npc.NPCGraphic = Make (name + "Graphic", g.transform).transform;
		npc.distanceToDestroy = -6;
		g.AddComponent<AudioSource> ();
		g.AddComponent<Collider2D> ().size = size;
		g.AddComponent<TranslateBehaviour> ().direction = new Vector3 (speed, 0, 0);
		return npc;
	}
}
