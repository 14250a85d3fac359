using UnityEngine;

public class SpawnerBehaviour : MonoBehaviour {

	float currentTimeToSpawn;
	public float minTimeSpawn = 1; //tempo minimo para spawnar
	public float maxTimeSpawn = 5; //tempo maximo para spawnar
	public int amountGroupsToSpawn;
	public GameObject[] prefabs;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(GameController.GetCurrentState() == GameStates.GAMEPLAY)
		{
			// A new target is drawn each frame, so gaps tend to end sooner than a single draw from
			// [min, max] would suggest.
			float timeToSpawn = Random.Range(minTimeSpawn, maxTimeSpawn);
			currentTimeToSpawn += Time.deltaTime;

			if(currentTimeToSpawn > timeToSpawn)
			{
				currentTimeToSpawn = 0;
				
				Spawn();
			}
		}
	}
	
	public void Spawn()
	{
		// The integer Range excludes the max, so every prefab can be picked. An empty array
		// throws.
		int choice = Random.Range(0, prefabs.Length);
		

		GameObject obj = Instantiate(prefabs[choice], transform.position , Quaternion.identity) as GameObject;
		// Spawned objects are kept as children so they can be cleared through this transform.
		obj.transform.SetParent(transform);
	}
}
