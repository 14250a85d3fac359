using UnityEngine;

public class NPCBehaviour : MonoBehaviour {

	AudioSource myAudioSource;

	bool started;

	PlayerBehaviour player;
	public Transform NPCGraphic;
	public float distanceToDestroy;
	public bool isStatic;
	public bool isCar;
	// Use this for initialization
	void Start () {
		//controle de som dos carros
		myAudioSource = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {
		
		player = GameController.GetPlayer();
		
		float distance = transform.position.x - player.transform.position.x;

		if(!started)
		{
			// Sound starts once, when within 4 units ahead of the player. Cars play it only when
			// choice is 1, which is half the time.
			if(distance < 4) // distancia para o player
			{
				//choice of sound to play
				int choice = Random.Range(0, 2);
				if(isCar)
				{
					if(choice >= 1)
					{
						myAudioSource.Play();
					}
				}
				else
				{
					myAudioSource.Play();
				}
				
				started = true;
			}
		}
		
		
		// Faces the graphic the other way once the player has passed.
		if(distance < 0 && NPCGraphic)
		{
			NPCGraphic.transform.localScale = new Vector3(-1, 1, 1);
		}
		
		// distance is signed, so a negative distanceToDestroy removes the NPC that far behind the
		// player.
		if(distance < distanceToDestroy && !isStatic)
		{
			Destroy(gameObject);
		}
	}
}
