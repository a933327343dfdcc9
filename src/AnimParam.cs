/*
 * Captures one Animator parameter's current value by name and type, then writes that same value
 * back to any Animator later. The constructor reads the value once, and SetParametersToAnimator
 * replays it. Between the two calls the value is kept boxed as an object.
 */
using UnityEngine;


public class AnimParam 
{
	public AnimatorControllerParameterType type;
	public string paramName;
	private object data;

	public AnimParam(Animator anim, string paramName, AnimatorControllerParameterType type)
	{
		this.type = type;
		this.paramName = paramName;

		// Trigger parameters match no case, so their data stays null and replaying them writes
		// nothing.
		switch (type) 
		{
		case AnimatorControllerParameterType.Int:
			//int only
			data = anim.GetInteger(paramName);
			break;
		case AnimatorControllerParameterType.Float:   
			//floats only
			data = anim.GetFloat(paramName);
			break;
		case AnimatorControllerParameterType.Bool:                
			//bool only
			data = anim.GetBool(paramName);
			break;
		}
	}

	public void SetParametersToAnimator(Animator anim)
	{
		switch (type) 
		{
		case AnimatorControllerParameterType.Int:
			//int only
			anim.SetInteger(paramName, (int)data);
			break;
		case AnimatorControllerParameterType.Float:   
			//floats only
			anim.SetFloat(paramName, (float)data);
			break;
		case AnimatorControllerParameterType.Bool:                
			//bool only
			anim.SetBool(paramName, (bool)data);
			break;
		}
	}
}
