using UnityEngine;

/// <summary>
/// Holds no behaviour; Start and Update are empty.
/// </summary>
public class CollectibleProperties : MonoBehaviour {
	
	
	// Start
	void Start () {
		
		
	}// End of Start
	
	void Update () {		
	}// End of Update
	
}// End of Class
