/*
 * Declares fields for ad objects grouped by string key, a button cap of 10 and a static instance
 * slot, with no methods.
 */
using System.Collections.Generic;
using UnityEngine;


public class FacebookNativeManager : MonoBehaviour 
{
	public List<GameObject> 						listOfAds;
	public Dictionary <string, List<GameObject>> 	listOfAllAds;
	private int 									maxBtns = 10;
	private int 									id;
	private string 									placement_Id = string.Empty;

	private  static FacebookNativeManager manager;

}
