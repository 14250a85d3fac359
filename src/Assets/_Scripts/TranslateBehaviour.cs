using UnityEngine;

public class TranslateBehaviour : MonoBehaviour {

	public Vector3 direction;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(GameController.GetCurrentState() == GameStates.GAMEPLAY)
		{
			// Moves direction units per second in local space, only during GAMEPLAY.
			transform.Translate(direction * Time.deltaTime);
		}
	}
}
