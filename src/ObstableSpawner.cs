/*
 * Spawns at most one obstacle, in the first Update, with a one-in-two chance, and gives it this
 * object's Rigidbody velocity.
 */
using UnityEngine;

public class ObstableSpawner : MonoBehaviour {

    public GameObject obstacle1;
    public int randomizer;
    private bool fired;
    // Use this for initialization
    void Start ()
    {
        fired = false;
        // The int overload excludes 10, giving 0 to 9; values 0 to 4 spawn.
        randomizer = Random.Range(0, 10);
    }
	
	// Update is called once per frame
	void Update () {
        if(randomizer < 5 && !fired)
        {
      
            GameObject obstacle = (GameObject)Instantiate(obstacle1, Vector3.zero, transform.rotation);
            obstacle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
            fired = true;
        }
    }
}
