/*
 * Collects, for each menu, every Animator found below the menu's transform, and can then snapshot
 * each one as an AnimatorState and later restore it. Start must run first, and for a given menu
 * GetAllAnimators must precede GetAnimatorsParametersForMenu, which must precede
 * SetBackAnimatorParametersForMenu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnimationsManager : MonoBehaviour {

	public Animator levelUpScrollAnimator ; 
	private Dictionary<Menu,List<AnimatorState>> allAnimatorsStatesForMenu;
	private Dictionary<Menu,List<Animator>> allAnimatorsInScenePerMenu;

	// Use this for initialization
	void Start () {
		allAnimatorsStatesForMenu = new Dictionary<Menu, List<AnimatorState>> () ; 
		allAnimatorsInScenePerMenu = new Dictionary<Menu, List<Animator>> () ; 
	}

	public void SetBackAnimatorParametersForMenu(Menu m)
	{
		foreach (AnimatorState animState in allAnimatorsStatesForMenu[m]) {

			animState.SetCurrentStateBack();

		}
	}


	public void GetAllAnimators(Menu m)
	{
		if (m != null) {
			
			List<Animator> anims = new List<Animator> ();
			GetAllAnimatorsFromObjectRec (m.transform, anims);

			// Dictionary.Add throws if this menu was already collected, so each menu can be
			// gathered only once.
			allAnimatorsInScenePerMenu.Add (m, anims);
		}

	}

	private void GetAllAnimatorsFromObjectRec(Transform root,List<Animator> list)
	{
		// Only descendants are searched, so an Animator on the root itself is not collected.
		foreach(Transform child in root)
		{
			if (child.GetComponent<Animator> ()!=null) {
				list.Add (child.GetComponent<Animator> ());
			}
			GetAllAnimatorsFromObjectRec (child,list);
		}
	}
		
	public void GetAnimatorsParametersForMenu(Menu m)
	{
		// Removing first lets a new snapshot replace the old one.
		if (allAnimatorsStatesForMenu.ContainsKey (m)) {
			allAnimatorsStatesForMenu.Remove (m);
		}
		List<AnimatorState> states = new List<AnimatorState> ();

		foreach (Animator anim in allAnimatorsInScenePerMenu[m]) {

			AnimatorState newST = new AnimatorState(anim);
			states.Add(newST);

		}

		allAnimatorsStatesForMenu.Add (m,states);

	}



}
