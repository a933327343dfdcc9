using UnityEngine;

public class BuildingsDisableManager : MonoBehaviour {


	void OnTriggerEnter(Collider col)
	{
		// Compares the layer bit to a mask, so this only matches if the mask holds just the
		// buildings layer.
		if (1 << col.gameObject.layer == GlobalVariables.layerBuildings) {
			
			DisableMeshRenderers(col.transform,false);


		} 
	}

	void OnTriggerExit(Collider col)
	{
		if (1 << col.gameObject.layer == GlobalVariables.layerBuildings) {

			DisableMeshRenderers(col.transform,true);
				

		} 
	}
	// Get all building child mesh in order to disable them if there is a collider
	void DisableMeshRenderers(Transform root,bool show)
	{
		if (root.GetComponent<MeshRenderer>()!=null) {
			root.GetComponent<MeshRenderer>().enabled = show;
		}
		foreach (Transform child in root) {
			DisableMeshRenderers (child,show);
		}
	}

}
