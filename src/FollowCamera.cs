/*
 * Each frame, outside the MaterialGenerator scene, turns this object to face the main camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class FollowCamera : MonoBehaviour
{
	void Update () 
	{
		if(SceneManager.GetActiveScene().name != "MaterialGenerator")
		{
			if(SC.cameraManager.lookFromTop)
			{
				Vector3 targetPosition = SC.cameraManager.mainCamera.transform.position;
				// In top-down view the target keeps this object's own x, and the object is rolled
				// 180 degrees when its z is less than the camera's.
				targetPosition.x = transform.position.x;
				transform.LookAt(targetPosition);

				if(transform.position.z < SC.cameraManager.mainCamera.transform.position.z)
					transform.Rotate(Vector3.forward, 180);
			}
			else
			{
				transform.LookAt(SC.cameraManager.mainCamera.transform.position);
			}
		}
	}
}
