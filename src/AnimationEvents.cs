/*
 * Exposes parameterless public methods that either forward to shared managers reached through SC
 * or deactivate or destroy the GameObject this component is attached to.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour 
{
	public void StartAlert()
	{
		SC.menuManager.StartAlert();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Destroy()
	{
		GameObject.Destroy(gameObject);
	}
	public void DisableLevelUpMenu()
	{
		SC.menuManager.CloseCurrentMenu();
	}

	public void PlayLevelUpParticles()
	{
		SC.particleManager.levelUpParticles.Play();
	}

	public void OpenScrollForLevelUp()
	{
		SC.animationsManager.levelUpScrollAnimator.SetBool("Open", true);
		// Hides the level label by setting Show to false on the Animator of the child named Level
		// under the level-up menu.
		SC.menuManager.levelUpMenu.transform.Find("Level").GetComponent<Animator>().SetBool("Show", false);
	}

	public void LookAtHumanForEdit()
	{
		SC.humanManager.LookAtHumanForEdit(true);
	}

	public void LookBackHumanForEdit()
	{
		SC.humanManager.LookAtHumanForEdit(false);
	}
}
