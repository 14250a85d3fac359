/*
 * Checks the game's behaviour end to end by building the example's scene in code and driving it
 * with the same text commands the example reads from input. A fresh scene is loaded for each test,
 * console output is caught while commands run, and the tests assert on that printed text or on the
 * state of scene objects afterwards. Helpers start a run, end a run by moving the player, and
 * clone obstacle prefabs by hand. Scene and Engine keep static state, so the tests must not run
 * side by side.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test loads the example's scene afresh, runs its commands and reads what the game did.
public class GameTests
{
	GameController game;

	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts on a newly loaded scene.
	/// Because that scene lives in static fields, test parallelization is turned off for the
	/// assembly.
	/// </summary>
	public GameTests ()
	{
		Scene.Load ();
		game = Scene.game;
	}

	PlayerBehaviour Player { get { return GameController.GetPlayer (); } }

	// The console lines that the commands print.
	string Run (params string [] commands)
	{
		// Output is caught from this point on, and the writer is left in place after the call.
		// Each Run therefore returns only what its own commands printed.
		var output = new StringWriter ();
		System.Console.SetOut (output);
		foreach (var command in commands)
			Scene.Run (command);
		return output.ToString ();
	}

	static bool Shown (Component part)
	{
		return part.gameObject.activeSelf;
	}

	void Play ()
	{
		// The splash lasts about 3 seconds, so 4 seconds reaches the main menu. The second after
		// Play lets the run begin.
		Run ("wait 4", "Play", "wait 1");
	}

	string GameOver ()
	{
		// An x of -12 is outside the |x| <= 9 box that isVisible checks, which is what ends the
		// run.
		Player.transform.position = new Vector3 (-12, -2.5f, 0);
		return Run ("wait 0.5");
	}

	NPCBehaviour Obstacle (int prefab, float ahead)
	{
		var original = game.spawnerControllerObjs.GetComponent<SpawnerBehaviour> ().prefabs [prefab];
		// The clone's x is -5 + ahead, so ahead is measured from the run's start x of -5. The
		// clone has no parent, so it does not count as a spawner child.
		var clone = (GameObject) Object.Instantiate (original, new Vector3 (-5 + ahead, -3, 0), Quaternion.identity);
		return clone.GetComponent<NPCBehaviour> ();
	}

	[Fact]
	public void SplashGivesWayToTheMainMenuAfterThreeSeconds ()
	{
		Assert.Contains ("animate startFade", Run ("wait 0.02"));
		Run ("wait 2.9");
		Assert.False (Shown (game.mainPanel));
		Run ("wait 0.2");
		Assert.True (Shown (game.mainPanel));
		Assert.False (Shown (game.splashScreenPanel));
		Assert.True (SoundController.instance.musicGame.activeSelf);
	}

	[Fact]
	public void PlayStartsARun ()
	{
		Run ("wait 4");
		Assert.StartsWith ("sound click", Run ("Play"));
		Run ("wait 1");
		Assert.True (Shown (game.gamePlayPanel) && Shown (game.normalClock));
		Assert.False (Shown (game.mainPanel));
		Assert.Equal (-5, Player.transform.position.x);
		Assert.False (Player.GetComponent<Rigidbody2D> ().isKinematic);
	}

	[Fact]
	public void TapJumpsAndThePlayerLandsOnTheGround ()
	{
		Play ();
		Assert.Contains ("sound jump", Run ("tap"));
		Run ("wait 0.3");
		Assert.True (Player.transform.position.y > -1);
		Assert.Contains ("show GraphicRun", Run ("wait 2"));
		// The last argument asks for one decimal place of precision.
		Assert.Equal (-2.5, Player.transform.position.y, 1);
	}

	[Fact]
	public void SpawnerSendsObstaclesTowardThePlayer ()
	{
		Play ();
		Run ("wait 5");
		var obstacle = game.spawnerControllerObjs.GetChild (0);
		Assert.NotNull (obstacle.GetComponent<NPCBehaviour> ());
		var x = obstacle.position.x;
		Run ("wait 0.2");
		Assert.True (obstacle.position.x < x);
	}

	[Fact]
	public void ClockTurnsAlarmedWhenTheSchoolIsUnderFifteenAhead ()
	{
		Play ();
		// The player is at x -5, so the school starts 16 ahead.
		game.school.position = new Vector3 (11, -2.5f, 0);
		Run ("wait 0.2");
		Assert.False (Shown (game.alarmedClock));
		Run ("wait 0.6");
		Assert.True (Shown (game.alarmedClock));
		Assert.False (Shown (game.normalClock));
	}

	[Fact]
	public void LeavingTheScreenEndsTheRun ()
	{
		Play ();
		Assert.Contains ("sound fail", GameOver ());
		Assert.Equal (GameStates.GAMEOVER, game.currentState);
		Assert.True (Shown (game.gameOverPanel));
		Assert.False (Shown (game.gamePlayPanel));
		Assert.False (SoundController.instance.musicGame.activeSelf);
	}

	[Fact]
	public void RestartClearsTheObstaclesAndStartsANewRun ()
	{
		Play ();
		Run ("wait 5");
		GameOver ();
		Assert.NotEqual (0, game.spawnerControllerObjs.childCount);
		Run ("Restart", "wait 0.6");
		Assert.Equal (0, game.spawnerControllerObjs.childCount);
		Run ("wait 0.3");
		Assert.Equal (GameStates.GAMEPLAY, game.currentState);
		Assert.True (Shown (game.gamePlayPanel));
		Assert.False (Shown (game.gameOverPanel));
	}

	[Fact]
	public void AnAdShowsOnceKillsToShowRestartsHavePassedAndAnotherIsRequested ()
	{
		Play ();
		// Select is lazy, so the six restarts run only when Assert.Equal enumerates the sequence.
		var ads = Enumerable.Range (0, 6).Select (i => Run ("Restart", "wait 1").Contains ("ad game-over-interstitial"));
		Assert.Equal (new [] { false, false, true, false, true, false }, ads);
	}

	[Fact]
	public void CreditsSlideUpAndStopByTheCentre ()
	{
		Run ("wait 4", "ShowCredits", "wait 1");
		var panel = game.creditsPanel;
		Assert.True (Shown (panel));
		Assert.InRange (panel.position.y, -9.5, -8);
		Run ("wait 10");
		var y = panel.position.y;
		Assert.InRange (panel.GetComponent<CreditBehaviour> ().logo.position.y, -1.3, -1.2);
		Run ("wait 1");
		Assert.Equal (y, panel.position.y);
	}

	[Fact]
	public void MainMenuComesBackWithThePlayerOffScreen ()
	{
		Play ();
		GameOver ();
		Run ("MainMenu", "wait 1");
		Assert.True (Shown (game.mainPanel));
		Assert.False (Shown (game.gameOverPanel));
		Assert.False (Player.spriteRenderer.isVisible);
		Assert.True (Player.GetComponent<Rigidbody2D> ().isKinematic);
		Run ("ShowCredits", "wait 1", "MainMenu", "wait 1");
		Assert.False (Shown (game.creditsPanel));
	}

	[Fact]
	public void MoreGamesOpensTheStore ()
	{
		Assert.Contains ("open https://play.google.com/store/apps/developer?id=Fentatia+Apps", Run ("wait 4", "MoreGames", "wait 1"));
	}

	[Fact]
	public void SceneryScrollsAndTurns ()
	{
		var background = ((Component) Object.FindObjectOfType (typeof (BackgroundBehaviour))).GetComponent<MeshRenderer> ().material;
		Run ("wait 4");
		Assert.InRange (background.mainTextureOffset.x, 0.2, 0.3);
		Run ("Play", "wait 3.2");
		Assert.InRange (background.mainTextureOffset.x, 0, 0.1);
		var wheel = Obstacle (0, 20).NPCGraphic.GetChild (0);
		Run ("wait 0.5");
		Assert.True (wheel.eulerAngles.z < 0);
	}

	[Fact]
	public void NoThirdJumpInTheAirAndLandingGivesTwoAgain ()
	{
		Play ();
		// Splitting on "sound jump" gives one more piece than there are matches, so 3 means
		// exactly two jumps were heard out of three taps.
		Assert.Equal (3, Run ("tap", "wait 0.3", "tap", "wait 0.3", "tap").Split ("sound jump").Length);
		Run ("wait 2");
		Assert.Equal (3, Run ("tap", "wait 0.3", "tap").Split ("sound jump").Length);
	}

	[Fact]
	public void TapStopsTheCredits ()
	{
		Run ("wait 4", "ShowCredits", "wait 1", "tap");
		var y = game.creditsPanel.position.y;
		Run ("wait 1");
		Assert.Equal (y, game.creditsPanel.position.y);
	}

	[Fact]
	public void ObstaclesFlipOncePassedAndGoPastDistanceToDestroyUnlessStatic ()
	{
		Play ();
		// The walker clones start at x -2, -8, -12 and -12, which is 3 ahead of the player, 3
		// behind, and 7 behind for the last two.
		var ahead = Obstacle (1, 3);
		var passed = Obstacle (1, -3);
		var gone = Obstacle (1, -7);
		var kept = Obstacle (1, -7);
		kept.isStatic = true;
		Run ("wait 0.1");
		Assert.Equal (1, ahead.NPCGraphic.localScale.x);
		Assert.Equal (-1, passed.NPCGraphic.localScale.x);
		Assert.True (passed && kept);
		Assert.False (gone);
	}

	[Fact]
	public void SchoolMoreThanSixBehindEndsTheRun ()
	{
		Play ();
		// An x of -10.9 puts the school 5.9 behind the player at -5.
		game.school.position = new Vector3 (-10.9f, -2.5f, 0);
		Run ("wait 0.02");
		Assert.Equal (GameStates.GAMEPLAY, game.currentState);
		Run ("wait 0.2");
		Assert.Equal (GameStates.GAMEOVER, game.currentState);
	}

	[Fact]
	public void AWordThatIsNoButtonChangesNothing ()
	{
		Run ("wait 4");
		// Each command prints its status line last, and every line must start with "MAIN:". So the
		// unknown word prints nothing else and leaves the state unchanged for a full second.
		Assert.All (Run ("Jump", "wait 1").Trim ().Split ('\n'), line => Assert.StartsWith ("MAIN:", line));
	}
}
