/*
 * Forwards its trigger events to the parent's DoorManager, passing its own name as the animator
 * bool.
 */
using UnityEngine;

public class DoorManagerDirectionEnter : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		transform.parent.GetComponent<DoorManager>().OnDirectionEnter(other, transform.name);
	}
	
	void OnTriggerExit(Collider other)
	{
		transform.parent.GetComponent<DoorManager>().OnDirectionExit(other, transform.name);
	}
}
