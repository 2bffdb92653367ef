/*
 * Builds a row of ten terrain tiles as children and moves each tile that falls 350 units behind
 * Dude to the front, giving an endless strip. FixedUpdate pushes this object's Rigidbody up and
 * toward negative z while its speed is under 30.
 */
using UnityEngine;

public class GroundManager : MonoBehaviour {
  const float MAX_SPEED = 30;

  public GameObject terrain;
  public GameObject Dude;

  public float deleteAtZPosition;

	public static readonly int numberOfTerrainTiles = 10;
	public static readonly float terrainTileLength = 100;

	GameObject[] terrains;

	private Vector3 zVector_ = new Vector3(0, 0, 1);

	void Start () {
		terrains = new GameObject[numberOfTerrainTiles];
		for (int i=0; i<terrains.Length; i++) {
			terrains[i] = Instantiate(terrain, Vector3.zero, transform.rotation) as GameObject;
      terrains[i].transform.parent = transform;
			// Tile centres sit at local z 50, 150, up to 950, so the row covers 0 to 1000.
			terrains[i].transform.localPosition = new Vector3(0, 0, terrainTileLength/2.0f + i*terrainTileLength);
		}
	}

	void  Update () {
    deleteAtZPosition = transform.TransformPoint(Dude.transform.position).z - 350;

    for (int i=0; i<terrains.Length; i++) {
			if(transform.TransformPoint(terrains[i].transform.position).z <= deleteAtZPosition) {
				// Wraps to i-1, the tile just ahead in ring order: recycling tile 0 from 50 puts
				// it at tile 9's 950 + 100 = 1050.
				int behindIndex = i+(terrains.Length-1);
				if(behindIndex >= terrains.Length) 
					behindIndex -= terrains.Length;

				terrains[i].transform.localPosition = new Vector3(0, 0, terrains[behindIndex].transform.localPosition.z + terrainTileLength);
			}
		}
	}

  void FixedUpdate() {
    if(gameObject.GetComponent<Rigidbody>().velocity.magnitude < MAX_SPEED) {
      //add force here
      gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 10);
      gameObject.GetComponent<Rigidbody>().AddForce(zVector_ * -5);
    }
  }
}
