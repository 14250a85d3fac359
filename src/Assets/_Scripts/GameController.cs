/*
 * Runs the game's screen flow as a state machine over GameStates. ChangeState only records a
 * pending state and a delay. Update counts that delay, switches currentState, then calls
 * StateMachine every frame to show and hide panels, place the player and school, and toggle music
 * and physics for the current state. Panels are switched through the ToggleGameObjects coroutine,
 * so a state's setup block keeps running until its panel is active. Other scripts reach it through
 * the static instance, which Start assigns, so the static members need Start to have run first.
 */
using UnityEngine;
using System.Collections;

public enum GameStates
{
	SPLASH_SCREEN,
	MAIN,
	GAMEPLAY,
	GAMEOVER,
	NONE
};


public class GameController : MonoBehaviour {

	public GameStates currentState;
	/// <summary>
	/// Pending state that Update copies into currentState once the delay has elapsed.
	/// </summary>
	GameStates newState = GameStates.NONE;
	
	bool isChangingState;
	/// <summary>
	/// Delay in seconds for the pending change; each ChangeState call overwrites it.
	/// </summary>
	float timeToChangeState = 3;
	float currentTimeToChangeState;
	
	public float delayClick = 0.5f;
	
	public RectTransform splashScreenPanel;
	public RectTransform mainPanel;
	public RectTransform gamePlayPanel;
	
	private PlayerBehaviour player;
	public Transform pivotScene;
	public Transform school;

	public RectTransform normalClock;
	public RectTransform alarmedClock;

	public RectTransform gameOverPanel;

	public RectTransform creditsPanel;

	Vector3 startSchoolPosition;

	public Vector3 startPlayerPosition;
	Vector3 hidePlayerPosition;
	public Transform spawnerControllerObjs;

	//pra assistir ao player
	public float timeToSeeThePlayer = 2.0f;
	/// <summary>
	/// Seconds counted during GAMEPLAY frames, compared against timeToSeeThePlayer.
	/// </summary>
	float currentTimeToSeeThePlayer;

	public static GameController instance;
	
	bool hasStartedSplashScreen;
	
	void Start () {
		instance = this;
		
		player = FindObjectOfType(typeof(PlayerBehaviour)) as PlayerBehaviour;

		startSchoolPosition = school.position;

		hidePlayerPosition = player.transform.position;

		// The game begins on the splash animation, with MAIN scheduled three seconds later.
		PlayAnimator(splashScreenPanel.gameObject, "startFade", true);
		ChangeState(GameStates.MAIN, 3.0f);
	}

	void Update ()
	{
		if(isChangingState)
		{
			currentTimeToChangeState += Time.deltaTime;
			// The test is strictly greater, so a 0.2 s change fires on the first frame whose
			// accumulated time passes 0.2.
			if(currentTimeToChangeState > timeToChangeState)
			{
				// The timer resets only here, so a ChangeState call made while another change is
				// pending keeps the time already counted.
				currentTimeToChangeState = 0;
				currentState = newState;
				isChangingState = false;
			}
		}
		
		StateMachine();
	}

	public static PlayerBehaviour GetPlayer()
	{
		return instance.player;
	}

	/// <summary>
	/// Each recognised action defers its work to OffClick, and unknown names do nothing. Restart
	/// also counts toward the next ad.
	/// </summary>
	public void OnClick(string actionName)
	{
		if(actionName == "Play")
		{
			StartCoroutine(OffClick(actionName));
		}
		else if(actionName == "Restart")
		{
			AdsController.showAds();
			StartCoroutine(OffClick(actionName));
		}
		else if(actionName == "ShowCredits")
		{
			StartCoroutine(OffClick(actionName));
		}
		else if(actionName == "MainMenu")
		{
			StartCoroutine(OffClick(actionName));
		}
		else if(actionName == "MoreGames")
		{
			StartCoroutine(OffClick(actionName));
		}
	}
	
	
	IEnumerator OffClick(string lastClick)
	{
		SoundController.PlaySound(GameSounds.CLICK);
		
		// The action runs delayClick seconds after the click sound starts.
		yield return new WaitForSeconds(delayClick);
		
		
		if(lastClick == "Play")
		{
			ChangeState(GameStates.GAMEPLAY, 0.2f);
		}
		else if(lastClick == "Restart")
		{
			//destroi as cenas instanciadas existentes
			for(int i = 0; i < spawnerControllerObjs.childCount; i++)
				Destroy(spawnerControllerObjs.GetChild(i).gameObject);
			
			// Restart removes the spawned objects, then re-enters GAMEPLAY, whose setup puts the
			// player and school back at their start positions.
			ChangeState(GameStates.GAMEPLAY, 0.2f);
		}
		else if(lastClick == "MainMenu")
		{
			ChangeState(GameStates.MAIN, 0.2f);
			StartCoroutine(ToggleGameObjects(creditsPanel.gameObject, false, 0));
		}
		else if(lastClick == "ShowCredits")
		{
			// Credits open over the current screen without a state change.
			StartCoroutine(ToggleGameObjects(creditsPanel.gameObject, true, 0));
		}
		
		else if(lastClick == "MoreGames")
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Fentatia+Apps");
		}
	}

	/// <summary>
	/// Sets the trigger on the object's own Animator, or on the first Animator found in the object
	/// or its children.
	/// </summary>
	public static void PlayAnimator(GameObject gameObjectToAccess, string parameter, bool playAnimatorFromChild)
	{
		if(!playAnimatorFromChild)
			gameObjectToAccess.GetComponent<Animator>().SetTrigger(parameter);
		else gameObjectToAccess.GetComponentInChildren<Animator>().SetTrigger(parameter);
	}


	
	public static void ChangeDepthCamera(string cameraTag, float depth)
	{
		// Uses the first object found with the tag, which must carry a Camera.
		GameObject cam = GameObject.FindGameObjectWithTag(cameraTag);
		cam.GetComponent<Camera>().depth = depth;
	}
	
	void StateMachine()
	{
		switch(currentState)
		{
		case GameStates.SPLASH_SCREEN:
			if(!splashScreenPanel.gameObject.activeSelf)
			{
				StartCoroutine(ToggleGameObjects(gamePlayPanel.gameObject, true, 0));
				
				player.DesablePhysics(true);
				player.canBeSaw = false;

				ChangeDepthCamera("UICamera", 0);
			}
			break;
			
		case GameStates.MAIN:
			// Entering MAIN clears spawned objects and returns the player to its scene start
			// position with physics frozen.
			if(!mainPanel.gameObject.activeSelf)
			{
				player.canBeSaw = false;

				StartCoroutine(ToggleGameObjects(mainPanel.gameObject, true, 0));
				StartCoroutine(ToggleGameObjects(splashScreenPanel.gameObject, false, 0));
				StartCoroutine(ToggleGameObjects(gameOverPanel.gameObject, false, 0));
				SoundController.ToggleMusics(true);

				// Destroy is deferred to the end of the frame, so childCount does not shrink
				// during the loop and every child is removed.
				for(int i = 0; i < spawnerControllerObjs.childCount; i++)
					Destroy(spawnerControllerObjs.GetChild(i).gameObject);

				player.transform.position = hidePlayerPosition;
				school.transform.position = startSchoolPosition;
				
				player.DesablePhysics(true);

				ChangeDepthCamera("UICamera", 0);
			}
			break;
			
		case GameStates.GAMEPLAY:
			if(!gamePlayPanel.gameObject.activeSelf)
			{
				StartCoroutine(ToggleGameObjects(gamePlayPanel.gameObject, true, 0));
				StartCoroutine(ToggleGameObjects(normalClock.gameObject, true, 0));
				StartCoroutine(ToggleGameObjects(mainPanel.gameObject, false, 0));
				StartCoroutine(ToggleGameObjects(gameOverPanel.gameObject, false, 0));

				player.isGameFinished = false;

				school.transform.position = startSchoolPosition;
				// The player and school restart from their set positions and physics is
				// re-enabled, so each run begins fresh.
				player.transform.position = startPlayerPosition;
				SoundController.ToggleMusics(true);
				player.DesablePhysics(false);
				ChangeDepthCamera("UICamera", 0);

				player.canBeSaw = true;

			}
			currentTimeToSeeThePlayer += Time.deltaTime;
			if(currentTimeToSeeThePlayer > timeToSeeThePlayer)
			{
				player.canBeSaw = true;
			}

			//calcular distancia antes do player ser eliminado Gameover
			float playerDistance = school.position.x - player.transform.position.x;

			// A player more than 6 units right of the school ends the run at once, bypassing
			// ChangeState's delay; for example, school at x 0 and player at x 7 gives -7.
			if(playerDistance < -6)
			{
				currentState = GameStates.GAMEOVER;
			}

			//tempo para mudar o cronometro, o relógio muda a animação
			if(playerDistance < 15)
			{
				// Within 15 units the alarmed clock replaces the normal one, and this re-runs
				// every frame while the condition holds.
				StartCoroutine(ToggleGameObjects(alarmedClock.gameObject, true, 0));
				StartCoroutine(ToggleGameObjects(normalClock.gameObject, false, 0));
			}

			// A mouse press or touch jumps, and PlayerBehaviour limits this to two jumps per
			// landing.
			if(Input.GetMouseButtonDown(0))
			{
				player.Jump();
			}

			break;
		case GameStates.GAMEOVER:
			if(!gameOverPanel.gameObject.activeSelf)
			{
				//esconde os graficos de pulo e corrida
				player.GraphicJump.SetActive(false);
				player.GraphicRun.SetActive(false);


				player.transform.position = startPlayerPosition;
				StartCoroutine(ToggleGameObjects(gameOverPanel.gameObject, true, 0));
				StartCoroutine(ToggleGameObjects(gamePlayPanel.gameObject, false, 0));

				StartCoroutine(ToggleGameObjects(alarmedClock.gameObject, false, 0));

				SoundController.PlaySound(GameSounds.FAIL);
				SoundController.ToggleMusics(false);
				ChangeDepthCamera("UICamera", 0);
			}
			break;
		}

	}


	
	public static GameStates GetCurrentState()
	{
		return instance.currentState;
	}
	
	/// <summary>
	/// Only schedules the change; currentState updates in a later Update once the time has passed.
	/// </summary>
	public static void ChangeState(GameStates state, float time)
	{
		instance.newState = state;
		instance.timeToChangeState = time;
		instance.isChangingState = true;
	}
	
	/// <summary>
	/// The change happens when the coroutine resumes, never in the calling frame, even with delay
	/// 0. The null check covers objects destroyed in the meantime.
	/// </summary>
	public IEnumerator ToggleGameObjects(GameObject gameObjectToAccess, bool value, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(gameObjectToAccess != null)
		{
			gameObjectToAccess.SetActive(value);
		}
	}
}
