/*
 * Scrolls the material's texture sideways while the game is in MAIN or GAMEPLAY.
 */
using UnityEngine;

public class BackgroundBehaviour : MonoBehaviour {

	private MeshRenderer mainRenderer;
	public float moveSpeed = 0.25f;

	// Use this for initialization
	void Start () {
		moveSpeed *= 10;

		mainRenderer = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		if(GameController.GetCurrentState() == GameStates.GAMEPLAY || GameController.GetCurrentState() == GameStates.MAIN)
		{
			Vector2 newOffset = mainRenderer.material.mainTextureOffset;
			// Start's multiply by 10 and this divide by 10 cancel, so 0.25 moves the offset 0.25
			// per second, and % 1 wraps it back below 1.
			newOffset.x += moveSpeed * ((Time.deltaTime)/10);
			newOffset.x = newOffset.x %1;
			mainRenderer.material.mainTextureOffset = newOffset;
		}
	}
}
