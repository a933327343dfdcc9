using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Its Start and Update methods are empty.
/// </summary>
public class RoomsManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
