/*
 * Opens a door while humans stand in its trigger zones and closes it when the last one leaves.
 * Awake gathers the Animators of children named "door" and the NavMeshObstacles beneath them.
 * Direction triggers forward enter and exit events, and namesOfHumans tracks who is inside by
 * object name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoorManager : MonoBehaviour {

	private List<Animator> doorAnimators;
	private List<UnityEngine.AI.NavMeshObstacle> obstacles;

	private bool open;
	private string openDirection;

	private List<string> namesOfHumans;

	private bool isColliding;
	
	void Awake()
	{
		obstacles = new List<UnityEngine.AI.NavMeshObstacle>();
		doorAnimators = new List<Animator>();
		foreach(Transform tmpTrans in transform)
		{
			if(tmpTrans.name == "door" && tmpTrans.GetComponent<Animator>() != null)
			{
				doorAnimators.Add(tmpTrans.GetComponent<Animator>());
			}
			
			if(tmpTrans.name == "door")
			{
				foreach(Transform part in tmpTrans)
				{
					if(part.GetComponent<UnityEngine.AI.NavMeshObstacle>() != null)
					{
						obstacles.Add(part.GetComponent<UnityEngine.AI.NavMeshObstacle>());
					}
				}
			}
		}

		namesOfHumans = new List<string>();
	}

	// Update is called once per frame
	void Update () {

	}

	public void OnDirectionEnter(Collider other, string direction)
	{
		
		// Only colliders on layer 16 count, and a name already inside is ignored.
		if(other.gameObject.layer == 16 && !namesOfHumans.Contains(other.gameObject.name))
		{
			namesOfHumans.Add(other.gameObject.name);
			if(!open)
			{				
				open = true;			
				
				StartCoroutine (EnableDisableObstacle(true));
						
				// Remembered so closing resets the same animator bool even if the human leaves
				// through the other trigger.
				openDirection = direction;
				foreach(Animator tmpAnim in doorAnimators)
				{
					tmpAnim.SetBool(direction, true);
				}
				
				// Set while the door is open and cleared when it closes.
				SC.humanManager.slow = true;
			}
		}
	}

	public void OnDirectionExit(Collider other, string direction)
	{
		if(other.gameObject.layer == 16  && open && namesOfHumans.Contains(other.gameObject.name))
		{
			for(int i = namesOfHumans.Count-1; i >= 0; i--){
				if(namesOfHumans[i] == other.gameObject.name){
					namesOfHumans.RemoveAt(i);
				}
			}

			namesOfHumans.Remove(other.gameObject.name);
			// The door closes only once every tracked name has left.
			if(namesOfHumans.Count == 0)
			{
				open = false;
		
				StartCoroutine (EnableDisableObstacle(false));

				SC.humanManager.slow = false;

				foreach(Animator tmpAnim in doorAnimators)
				{
					tmpAnim.SetBool(openDirection, false);
				}
			}			
			Debug.Log("namesOfHumans EXIT " + namesOfHumans.Count);
		}
	}

	IEnumerator EnableDisableObstacle (bool enable) {
		yield return new WaitForSeconds(0.2f);
	}
}
