/*
 * Moves the credits panel along its y axis at speed per second until its logo comes within 1.3
 * units of the pivot or the screen is pressed. ResetCredits puts the panel back at startPositionY
 * so it slides again.
 */
using UnityEngine;

public class CreditBehaviour : MonoBehaviour {

	public float speed;
	public Transform panel;
	public Transform logo;
	public Transform CenterScreenPivot;
	public float startPositionY;
	private bool stopSlide;

	// Use this for initialization
	void Start () {
		stopSlide = false;
	}

	public void ResetCredits()
	{
		panel.position = new Vector3(panel.position.x, startPositionY, panel.position.z);
		stopSlide = false;
	}

	// Update is called once per frame
	void Update () {
		float distance = Vector3.Distance(logo.position, CenterScreenPivot.position);
		// A press stops the slide early, and stopSlide stays set until ResetCredits.
		if(distance < 1.3f || Input.GetMouseButtonDown(0))
		{
			stopSlide = true;
		}
		if(!stopSlide)
		{
			panel.Translate(0, speed * Time.deltaTime, 0);
		}
	}
}
