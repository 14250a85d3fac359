/*
 * Moves the runner with a Rigidbody2D. GameController calls Jump and DesablePhysics and sets
 * canBeSaw and isGameFinished, while collisions with Ground objects track landings and reset the
 * jump count. During GAMEPLAY, once canBeSaw is set, a sprite that no camera renders schedules
 * GAMEOVER.
 */
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour 
{
	Rigidbody2D mainRigidBody;
	public GameObject GraphicJump;
	public GameObject GraphicRun;
	public SpriteRenderer spriteRenderer;
	bool isVisible;
	public bool isGrounded;
	public bool canBeSaw;
	int jumps;

	AudioSource myAudioSource;
	public float jumpForce = 10;
	public float jumpForce2 = 10;

	[HideInInspector]
	public bool isGameFinished;
	// Use this for initialization
	void Start () {
		mainRigidBody = GetComponent<Rigidbody2D> ();
		myAudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (GameController.GetCurrentState () == GameStates.GAMEPLAY)
		{
			// The step audio source is enabled only while grounded.
			ToggleSteps(isGrounded);

			if(!spriteRenderer.isVisible && canBeSaw)
			{
				GameController.ChangeState(GameStates.GAMEOVER,0.2f);
				ToggleSteps(false);

			}
		}

		if (GameController.GetCurrentState () == GameStates.GAMEOVER)
		{
			ToggleSteps(false);
			
			// isGameFinished stops the collision handlers from swapping graphics, so the jump pose
			// set here stays.
			isGameFinished = true;
			
			GraphicJump.SetActive(true);
			GraphicRun.SetActive(false);
		}
	}

	public void ToggleSteps(bool turnOnOff)
	{
		myAudioSource.enabled = turnOnOff;
	}
	
	public void DesablePhysics(bool value)
	{
		if(value)
		{
			// Kinematic bodies ignore gravity and forces, so the player holds still while physics
			// is disabled.
			mainRigidBody.isKinematic = true;
		}
		else mainRigidBody.isKinematic = false;
	}
	
	void OnCollisionEnter2D(Collision2D other)
	{
		if(other.collider.CompareTag("Ground"))
		{
			if(!isGrounded && !isGameFinished)
			{
				isGrounded = true;
				jumps = 0;
				GraphicJump.SetActive(!isGrounded);
				GraphicRun.SetActive(isGrounded);
			}
		}
	}
	
	void OnCollisionExit2D(Collision2D other)
	{
		if(other.collider.CompareTag("Ground"))
		{
			if(isGrounded && !isGameFinished)
			{
				isGrounded = false;
				GraphicJump.SetActive(!isGrounded);
				GraphicRun.SetActive(isGrounded);
			}
		}
	}
	
	public void Jump()
	{
		// A jumps value of 0 uses jumpForce, 1 uses jumpForce2, and 2 is refused until a landing
		// resets it to 0.
		if(jumps < 2)
		{
			SoundController.PlaySound(GameSounds.JUMP);
			
			if(jumps == 1)
				mainRigidBody.AddForce (transform.up * jumpForce2, ForceMode2D.Impulse);
			else mainRigidBody.AddForce (transform.up * jumpForce, ForceMode2D.Impulse);
			
			jumps++;
		}
	}


}
