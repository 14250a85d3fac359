using UnityEngine;

public class RotateBehaviour : MonoBehaviour {

	public Vector3 direction;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// direction is in degrees per second per axis. Unlike TranslateBehaviour, this runs in
		// every state.
		transform.Rotate(direction * Time.deltaTime);
	}
}
