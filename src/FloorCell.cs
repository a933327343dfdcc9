/*
 * Tracks a floor cell's material ids and rotation; SetCellRotation passes the angle, in radians,
 * to the second material's _Angle shader property.
 */
using UnityEngine;

public class FloorCell : ElementObject
{
	public Material currentMaterial;
	public Material prevMaterial;
	public int currentMatID;
	public int prevMatID;
	public int currentRotation;
	/// <summary>
	/// -1 marks that no rotation is set yet, so the first call stores its own angle as the previous
	/// one.
	/// </summary>
	private int prevRotation = -1;
	public FloorCell () : base ()
	{
	}

	public int GetCellRotation()
	{
		return (int)refToModel.transform.localEulerAngles.y;
	}

	public void SetCellRotation(int angle)
	{
		if (prevRotation < 0) {
			prevRotation = angle;
		}
		else {
			prevRotation = currentRotation;
		}
		currentRotation = angle;
		Material[] mats = (refToModel.GetComponent<MeshRenderer> ()).sharedMaterials;
		mats[1].SetFloat("_Angle", currentRotation * Mathf.Deg2Rad);
		(refToModel.GetComponent<MeshRenderer>()).sharedMaterials = mats;
	}

	public void ReturnPrevCellRotation()
	{
		SetCellRotation (prevRotation);
	}
}
