/*
 * Renders a PNG thumbnail of each house element in GlobalVariables.dicOfListOfHouseElements. Start
 * runs the XML parser and then starts a coroutine that walks each category's list. For each
 * element it places a copy under refToModel, renders mainCamera into its target texture, reads
 * that back, writes the file and then destroys the copy and the texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ThumbGenerator : MonoBehaviour
{
	public Camera mainCamera;
	public GameObject refToModel;

	void Start ()
	{
		Parser.ParseXMLSButique ();
		StartCoroutine (CreateThumbs ());
	}

	IEnumerator CreateThumbs ()
	{
		foreach (string category in GlobalVariables.dicOfListOfHouseElements.Keys) {
			foreach (ElementObject tmpHouseElement in GlobalVariables.dicOfListOfHouseElements[category]) {
				CreateThumb (tmpHouseElement);
				// Waits a tenth of a second after each element, so thumbnails are made one per
				// step rather than all in one frame.
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	void CreateThumb (ElementObject tmpHouseElement)
	{
		GameObject go = SetHouseElement (tmpHouseElement);
		// Keeps the active render texture, since ReadPixels reads from RenderTexture.active, and
		// restores it afterwards.
		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = mainCamera.targetTexture;
		mainCamera.Render ();
		Texture2D tex = new Texture2D (mainCamera.targetTexture.width, mainCamera.targetTexture.height);
		tex.ReadPixels (new Rect (0, 0, mainCamera.targetTexture.width, mainCamera.targetTexture.height), 0, 0);
		tex.Apply ();

		RenderTexture.active = currentRT;

		var bytes = tex.EncodeToPNG ();

		string spritePath = Path.Combine (Application.persistentDataPath, "Sprites");
		if (!Directory.Exists (spritePath)) {
			Directory.CreateDirectory (spritePath);
		}

		// A model named Rack with XML_ID 12 gives Rack_12.png, and any existing file with that
		// name is overwritten.
		spritePath = Path.Combine (spritePath, tmpHouseElement.refToModel.name + "_" + tmpHouseElement.XML_ID + ".png");
		File.WriteAllBytes (spritePath, bytes);
		Destroy (tex);
		Destroy (go);
	}

	GameObject SetHouseElement (ElementObject tmpEl)
	{
		ElementObject houseElement = new ElementObject ();
		houseElement.SetValues (tmpEl);
		houseElement.refToModel = GameObject.Instantiate (tmpEl.refToModel);
		houseElement.SetMaterial ();
		houseElement.refToModel.transform.SetParent (refToModel.transform);
		houseElement.refToModel.transform.localPosition = Vector3.zero;
		// Aims the camera at the first child under the copy's child named Model.
		mainCamera.transform.LookAt (houseElement.refToModel.transform.Find ("Model").GetChild (0).transform.position);

		return houseElement.refToModel;
	}
}
