using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// This is helper class. In order to change back an animation along with all params.
/// This way you can go back and force animation to do the same thing again.
/// </summary>
public class AnimatorState
{
	public List<AnimParam> listOfParameters;

	private Animator currentAnimator;
	private int currentState;
	private float normalizedTime;

	/// <summary>
	/// Captures layer 0 only; other layers are neither saved nor restored.
	/// </summary>
	public AnimatorState(Animator anim)
	{
		currentAnimator = anim;
		listOfParameters = new List<AnimParam>();

		for(int i = 0; i < anim.parameters.Length; i ++)
		{
			AnimatorControllerParameter parameter = anim.parameters[i];
			AnimParam newParam = new AnimParam (currentAnimator, parameter.name, parameter.type);
			listOfParameters.Add(newParam);	
		}

		// The whole part of normalizedTime counts completed loops, so 2.25 means a quarter into
		// the third loop.
		normalizedTime = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
		currentState = anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
	}

	public void SetCurrentStateBack()
	{
		foreach(AnimParam param in listOfParameters)
		{
			param.SetParametersToAnimator(currentAnimator);
		}

		currentAnimator.Play(currentState, 0, normalizedTime);
	}

	public void SetCurrentStateBackWithoutTime()
	{
		foreach(AnimParam param in listOfParameters)
		{
			param.SetParametersToAnimator(currentAnimator);
		}

		// Same state and parameters, but playing from the start.
		currentAnimator.Play(currentState, 0, 0);
	}
}
