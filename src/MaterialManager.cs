/*
 * Drives material effects for the house scene. ClickedOnElement queues each distinct material of
 * an object into three lists that share one index: the materials, their start colors and their end
 * colors. Update then calls AnimateBlink every frame, which eases emission toward red and back.
 * When a material returns to its start color, AnimateBlink swaps the renderer's original shared
 * material back in, using two dictionaries keyed by material instance ID. The same component also
 * eases grid line offsets toward a focus cell, toggles red glow, tints scene materials and applies
 * or reverts room floor and wall materials. Awake must run before any of this, because it creates
 * the collections.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class MaterialManager : MonoBehaviour
{
	/// <summary>
	/// Sampled at Time.deltaTime * speeedOfBlink each frame, so the lerp fraction depends on frame
	/// time rather than on elapsed time.
	/// </summary>
	public AnimationCurve animCurve;
	
	/// <summary>
	/// Index i here, in endEmissionColors and in listOfMaterialsForAnim all describe one material,
	/// so every add and remove must touch all three lists.
	/// </summary>
	public List<Color> startEmissionColors;

	/// <summary>
	/// Once a material reaches its end color, its entry is overwritten with the start color so that
	/// the blink runs back.
	/// </summary>
	public List<Color> endEmissionColors;

	private List<Material> listOfMaterialsForAnim;

	private Vector4 endEmissionVec;

	public bool animateMaterial;

	private float horisontalLineOffset = 0;

	private float verticalLineOffset = 0;

	private float speedOfGridFocus = 10f;

	private float speeedOfBlink = 10f;

	private Material gridMaterial;
	/// <summary>
	/// Keyed by the instance ID of a per-renderer material copy; the value is the renderer whose
	/// slots must get the original material back.
	/// </summary>
	private Dictionary<int, MeshRenderer> dicOfMeshRenderers;
	/// <summary>
	/// Same keys as dicOfMeshRenderers; the value is the shared material that was in that slot
	/// before the copy was made.
	/// </summary>
	private Dictionary<int, Material> dicOfOldMaterials;
	/// <summary>
	/// Starts false, so a first GlowElementToRed(false, ...) does nothing.
	/// </summary>
	private bool previousGlow;
	
	/// <summary>
	/// Every material set to _Tint 1, with duplicates possible, so that TintBackMaterials can reset
	/// them all.
	/// </summary>
	private List<Material> tintedMaterilas = new List<Material> ();
	
	// Use this for initialization
	void Awake ()
	{
		listOfMaterialsForAnim = new List<Material>();
		dicOfOldMaterials = new Dictionary<int, Material> ();
		dicOfMeshRenderers = new Dictionary<int, MeshRenderer> ();
	}

	void OnApplicationQuit(){
		TintBackMaterials ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateGridSelection ();

		// Iterates by index because AnimateBlink can remove entry i; the material that slides into
		// i is then handled on the next frame.
		if (listOfMaterialsForAnim.Count != 0) {
			for(int i = 0; i < listOfMaterialsForAnim.Count; i++){
				Material m = listOfMaterialsForAnim[i];
				AnimateBlink(m);
			}
			
		}

	}

	/// <summary>
	/// Lerps each x offset toward its target by Time.deltaTime * speedOfGridFocus, e.g. from 0
	/// toward 4 with deltaTime 0.02 gives a fraction of 0.2, so the offset becomes 0.8. Within 0.01
	/// it snaps to the target, and once both offsets are close gridMaterial is released to stop the
	/// work.
	/// </summary>
	private void UpdateGridSelection(){
		if (gridMaterial != null) {
			float currHoirVal = gridMaterial.GetTextureOffset ("_HorisontalLine").x;
			float currVertVal = gridMaterial.GetTextureOffset ("_VerticalLine").x;
			if (Mathf.Abs (currHoirVal - horisontalLineOffset) > 0.01f) {
				currHoirVal = Mathf.Lerp (currHoirVal, horisontalLineOffset, Time.deltaTime * speedOfGridFocus);
				gridMaterial.SetTextureOffset ("_HorisontalLine", new Vector2 (currHoirVal, 0));
			} else {
				gridMaterial.SetTextureOffset ("_HorisontalLine", new Vector2 (horisontalLineOffset, 0));
			}
			
			
			if (Mathf.Abs (currVertVal - verticalLineOffset) > 0.01f) {
				currVertVal = Mathf.Lerp (currVertVal, verticalLineOffset, Time.deltaTime * speedOfGridFocus);
				gridMaterial.SetTextureOffset ("_VerticalLine", new Vector2 (currVertVal, 0));
			} else {
				gridMaterial.SetTextureOffset ("_VerticalLine", new Vector2 (verticalLineOffset, 0));
			}
			if(Mathf.Abs (currVertVal - verticalLineOffset) < 0.01f
			   && Mathf.Abs (currHoirVal - horisontalLineOffset) < 0.01f){
				gridMaterial = null;
			}
			
		}
	}
	
	public void AnimateBlink(Material matForAnim)
	{
		
		// Sets animateMaterial true while a blink runs and false when a material finishes.
		if(matForAnim == null) return;

		matForAnim.EnableKeyword("_EMISSION");
		Color currentEmissionColor = Color.black;
		animateMaterial = true;

		// Returns listOfMaterialsForAnim.Count when the material isn't queued, and the color
		// lookups below then throw.
		int i = ReturnIndexFromListOfMaterials (matForAnim);

		Color startColor = startEmissionColors [i];
		Color endeEmissionColor = endEmissionColors [i];

		endEmissionVec = ColorToVec4 (endeEmissionColor);

		// DiamondShader materials blink their _Color; other materials blink _EmissionColor when
		// they have it.
		if (matForAnim.shader.name == "Shader Forge/DiamondShader") {
			currentEmissionColor = matForAnim.GetColor ("_Color");
		} else if (matForAnim.HasProperty ("_EmissionColor")) {
			currentEmissionColor = matForAnim.GetColor ("_EmissionColor");
		}

		Vector4 curEmissionVec = ColorToVec4(currentEmissionColor);

		curEmissionVec  = Vector4.Lerp(currentEmissionColor,endEmissionVec,animCurve.Evaluate(Time.deltaTime * speeedOfBlink));
		currentEmissionColor = Vec4ToColor (curEmissionVec);


		if (matForAnim.shader.name == "Shader Forge/DiamondShader") {
			matForAnim.SetColor ("_Color", currentEmissionColor);
		} else if (matForAnim.HasProperty ("_EmissionColor")) {
			matForAnim.SetColor ("_EmissionColor", currentEmissionColor);
		}

		// Color equality goes through Vector4 equality, which is approximate, so the lerp doesn't
		// need to hit the end color exactly.
		if (currentEmissionColor == endeEmissionColor) {
			endEmissionColors.RemoveAt(i);
			endEmissionColors.Insert (i, startColor);
		}
		if (currentEmissionColor == startColor) {
			animateMaterial = false;		
			
			endEmissionVec = ColorToVec4(endeEmissionColor);

			// Puts the original shared material back into every slot holding this copy, then
			// forgets both dictionary entries.
			if(dicOfMeshRenderers.ContainsKey(matForAnim.GetInstanceID())){
				MeshRenderer mrend = dicOfMeshRenderers[matForAnim.GetInstanceID()];
				Material oldMat = dicOfOldMaterials[matForAnim.GetInstanceID()];
				if(mrend != null){
					Debug.Log("mrend " + mrend.transform.name);
					Material[] currMats = mrend.sharedMaterials;
					for(int j = 0; j <currMats.Length; j++){
						if(currMats[j] != null && currMats[j].GetInstanceID() == matForAnim.GetInstanceID()){
							currMats[j] = oldMat;
						}
					}
					mrend.sharedMaterials = currMats;
				}
				
				dicOfMeshRenderers.Remove(matForAnim.GetInstanceID());
				dicOfOldMaterials.Remove(matForAnim.GetInstanceID());
			}
			
			matForAnim = null;
			// Removing i from all three lists keeps their indices aligned.
			listOfMaterialsForAnim.RemoveAt(i);
			startEmissionColors.RemoveAt (i);
			endEmissionColors.RemoveAt (i);
		}
	}
	
	/// <summary>
	/// Acts only when the requested state differs from the last one, so repeated calls with the
	/// same flag do nothing.
	/// </summary>
	public void GlowElementToRed(bool glowElement, ElementObject refToElementObject)
	{
		if (previousGlow != glowElement) {
			GlowObjectToRed (glowElement, refToElementObject.refToModel);
			foreach (Transform t in refToElementObject.refToFloorSprite.transform) {
				GlowSpriteToRed (glowElement, t.gameObject);
			}
			previousGlow = glowElement;		
		}
	}

	/// <summary>
	/// Wall and cross-section materials are left alone. Switching glow off first restores any
	/// registered original material in the renderer, then blacks out the emission of the copy.
	/// </summary>
	private void GlowObjectToRed (bool glowElement, GameObject refToGameObject){
		List<Material> listOfMaterials = new List<Material> (GetListOfMaterialsFromGameObject (refToGameObject));
		foreach (Material mat in listOfMaterials) {
			if (mat != null && !mat.name.Contains ("InnerWall") && !mat.name.Contains ("OuterWall") && !mat.name.Contains ("Crossection")) {
				mat.EnableKeyword ("_EMISSION");
				if (glowElement) {
					mat.SetTexture ("_Illum", Texture2D.blackTexture);
					mat.SetColor ("_EmissionColor", Color.red);
				} else {
					if (dicOfMeshRenderers.ContainsKey (mat.GetInstanceID ())) {
						MeshRenderer mrend = dicOfMeshRenderers [mat.GetInstanceID ()];
						Material oldMat = dicOfOldMaterials [mat.GetInstanceID ()];
						Material[] currMats = mrend.sharedMaterials;
						for (int i = 0; i < currMats.Length; i++) {
							if (currMats [i] != null && currMats [i].GetInstanceID () == mat.GetInstanceID ()) {
								currMats [i] = oldMat;
							}
						}		
						mrend.sharedMaterials = currMats;
						dicOfMeshRenderers.Remove (mat.GetInstanceID ());
						dicOfOldMaterials.Remove (mat.GetInstanceID ());
					}
					mat.SetTexture ("_Illum", Texture2D.blackTexture);
					mat.SetColor ("_EmissionColor", Color.black);
				}// else set back color
			}
		}
	}
	
	public void GlowSpriteToRed (bool glowElement, GameObject refToGameObject)
	{
		if (glowElement) {
			refToGameObject.GetComponent<Image> ().color = Color.red;
		} else {
			refToGameObject.GetComponent<Image> ().color = Color.green;
		}
	}

	public void TintBackMaterials(){
		foreach (Material m in tintedMaterilas) {
			m.SetFloat("_Tint", 0);
		}
		tintedMaterilas.Clear ();
	}
	
	/// <summary>
	/// Searches the whole scene for "3DScene", then its child "House"; Find returns null when
	/// either is missing.
	/// </summary>
	public void TintMaterials(int layerNotTint, bool tint){
		Transform transfFloor = GameObject.Find("3DScene").transform.Find("House");
		TintMaterialsRec (transfFloor,layerNotTint,tint);
	}

	void TintMaterialsRec(Transform root, int layerNotTint, bool tint){
		foreach(Transform t in root){
			if(t != null && t.gameObject.activeSelf){
				// layerNotTint is a bit mask such as 1 << 8 = 256, or -1 to tint every layer.
				// Objects on the masked layer are not tinted, but their children are still
				// visited.
				if(layerNotTint == -1 || 1 << t.gameObject.layer != layerNotTint){
					MeshRenderer mrend = t.GetComponent<MeshRenderer>();
					if(mrend != null && mrend.enabled){
						foreach(Material m in mrend.sharedMaterials){
							// When the wall layer is excluded, materials named exactly "InnerWall"
							// stay untinted as well.
							if(layerNotTint == GlobalVariables.layerWall){
								if(m!= null && m.name != "InnerWall"){
									m.SetFloat("_Tint", 1);
									tintedMaterilas.Add(m);
								}
							}else{
								if(m!= null){
									m.SetFloat("_Tint", 1);
									tintedMaterilas.Add(m);
								}
							}					
						}
					}
				}
				// The ObjectsPool object itself can be tinted, but its children are not visited.
				if(t.name != "ObjectsPool")
					TintMaterialsRec(t, layerNotTint, tint);
			}
		}
	}
	
	/// <summary>
	/// Linear scan by instance ID that returns the first match, or Count when there is no match.
	/// </summary>
	private int ReturnIndexFromListOfMaterials(Material mat)
	{
		int index = 0;
		foreach (Material m in listOfMaterialsForAnim) {
			if (m.GetInstanceID () == mat.GetInstanceID ()) {
				break;
			}
			index++;
		}
		return index;
	}
	
	/// <summary>
	/// DiamondShader materials start from their current _Color, while the others get their emission
	/// reset to black first; every queued material ends at red.
	/// </summary>
	public void ClickedOnElement(GameObject refToElement)
	{
		List<Material>  listOfMaterials = new List<Material>(GetListOfMaterialsFromGameObject(refToElement));
		foreach(Material mat in listOfMaterials) {

			if (mat.shader.name == "Shader Forge/DiamondShader") {
				Color _color = mat.GetColor ("_Color");
				startEmissionColors.Add (_color);
			} else {
				mat.SetTexture ("_Illum", Texture2D.blackTexture);
				mat.SetColor ("_EmissionColor", Color.black);
				Color _color = Color.black;
				startEmissionColors.Add (_color);
			}
			endEmissionColors.Add(Color.red);
			listOfMaterialsForAnim.Add(mat);
		}		
	}
	
	public List<Material> GetListOfMaterialsFromGameObject(GameObject refToGameObject)
	{
		List<Material> allMaterials = new List<Material>( GetListOfMaterialsFromGameObjectRec(refToGameObject));
		// Duplicates are dropped because one material can appear under several children.
		List<Material> list = new List<Material>(allMaterials.Distinct());
		
		return list;
	}
	
	private List<Material> GetListOfMaterialsFromGameObjectRec(GameObject refToGameObject)
	{
		List<Material>  materiasWithTexture = new List<Material>();
		MeshRenderer mrend = refToGameObject.GetComponent<MeshRenderer>();
				
		if(mrend != null &&
		   refToGameObject.layer != LayerMask.NameToLayer("dontRender") &&
		   refToGameObject.layer != LayerMask.NameToLayer("wall") &&
		   refToGameObject.layer != LayerMask.NameToLayer("boxes") &&
		   refToGameObject.layer != LayerMask.NameToLayer("Default")
		   ){
			// sharedMaterials must be read before materials, because reading Renderer.materials
			// replaces the slots with per-renderer copies; the originals are kept for restoring.
			Material []oldMaterials = mrend.sharedMaterials;
			Material []materials = mrend.materials;
			for(int i = 0; i < materials.Length; i++){
				if(materials[i] != null &&
				   !materials[i].name.Contains("InnerWall") &&
				   !materials[i].name.Contains("OuterWall") &&
				   !materials[i].name.Contains("Crossection")){
					// The first registration wins, so later visits never overwrite the saved
					// original material.
					if(!dicOfOldMaterials.ContainsKey(materials[i].GetInstanceID())){
						dicOfOldMaterials.Add(materials[i].GetInstanceID(), oldMaterials[i]);
					}
					if(!dicOfMeshRenderers.ContainsKey(materials[i].GetInstanceID())){
						dicOfMeshRenderers.Add(materials[i].GetInstanceID(), mrend);
					}
					materiasWithTexture.Add(materials[i]);
				}
			}
		}
		
		foreach(Transform t in refToGameObject.transform){
			int index = 0;
			if(materiasWithTexture.Count > 0){
				index = materiasWithTexture.Count - 1;
			}
			// Child materials are inserted before the last own material, or at 0 when there is
			// none; e.g. own [A,B] with child [C] gives [A,C,B].
			materiasWithTexture.InsertRange(index,GetListOfMaterialsFromGameObjectRec(t.gameObject));
		}
		return materiasWithTexture;
	}
	
	public void ChangeRoomMaterial()
	{
		if (GlobalVariables.house.currentSelectedRoom != null) {
			HouseMaterial hMat = SC.scrollManger.GetCurrentSelectedHouseMaterial();
			// The "Floors" category targets the floor material; any other category targets the
			// inner wall material.
			if (hMat.category == "Floors") {
				GlobalVariables.house.currentSelectedRoom.SetStartFloorMaterial (hMat.XML_ID);
				SetHouseMaterial (GlobalVariables.house.currentSelectedRoom.refToMaterialForFloor, hMat);
			} else {
				GlobalVariables.house.currentSelectedRoom.SetWallMaterial (hMat.XML_ID);
				SetHouseMaterial (GlobalVariables.house.currentSelectedRoom.innerMaterial, hMat);
			}
		}
	}

	public void SetHouseMaterial(Material mat, HouseMaterial hMat)
	{
		string prefix = "Textures/";
		if (mat != null) {
			mat.color = hMat.mainColor;	
			// Resources.Load returns null for a missing texture, which leaves _Diffuse unset.
			Texture texture = Resources.Load (prefix + hMat.nameOfMainTex) as Texture2D;
			mat.SetTexture ("_Diffuse", texture);
			mat.SetFloat ("_Specular", hMat.specular);
			mat.SetTextureScale ("_Diffuse", new Vector2 (hMat.mainTileX, hMat.mainTileY));
		}
	}

	/// <summary>
	/// Restores the previous floor or wall by its stored ID; the selected scroll item's category
	/// picks which one. An ID missing from the global dictionaries throws.
	/// </summary>
	public void ReturnPreviousMat(){
		if (GlobalVariables.house.currentSelectedRoom != null) {
			HouseMaterial hMat = SC.scrollManger.GetCurrentSelectedHouseMaterial();
			if (hMat.category == "Floors") {
				SetHouseMaterial(GlobalVariables.house.currentSelectedRoom.refToMaterialForFloor, GlobalVariables.dicOfFloorMaterials[GlobalVariables.house.currentSelectedRoom.previousFloorMat]);
				GlobalVariables.house.currentSelectedRoom.SetStartFloorMaterial(GlobalVariables.house.currentSelectedRoom.previousFloorMat);
			} else {
				SetHouseMaterial(GlobalVariables.house.currentSelectedRoom.innerMaterial, GlobalVariables.dicOfWallMaterials[GlobalVariables.house.currentSelectedRoom.previousWallMat]);
				GlobalVariables.house.currentSelectedRoom.SetWallMaterial(GlobalVariables.house.currentSelectedRoom.previousWallMat);
			}
		}

	}
	
	
	/// <summary>
	/// Copies r, g, b, a into x, y, z, w; Vec4ToColor does the reverse.
	/// </summary>
	public Vector4 ColorToVec4(Color col)
	{
		Vector4 target;
		target.x = col.r;
		target.y = col.g;
		target.z = col.b;
		target.w = col.a;
		
		return target;
	}
	
	public Vector4 QuaterianionToVec(Quaternion q)
	{
		Vector4 target;
		target.x = q.x;
		target.y = q.y;
		target.z = q.z;
		target.w = q.w;
		
		return target;
	}
	
	/// <summary>
	/// Storing the material makes Update start easing its offsets; the two-argument overload only
	/// moves the targets.
	/// </summary>
	public void SetGridPositionToFocus(Material gridMaterial, int xPosition, int yPosition){
		this.gridMaterial = gridMaterial;
		SetGridPositionToFocus (xPosition, yPosition);
	}
	
	public void SetGridPositionToFocus(int xPosition, int yPosition){
		// xPosition drives the vertical line and yPosition the horizontal line.
		verticalLineOffset = xPosition;
		horisontalLineOffset = yPosition;
	}
	
	public Color Vec4ToColor(Vector4 vec)
	{
		Color target;
		target.r = vec.x;
		target.g = vec.y;
		target.b = vec.z;
		target.a = vec.w;
		
		return target;
	}

	/// <summary>
	/// Confirms the choice: closes the popup, returns to the quest menu or the element scroll,
	/// leaves edit mode, then clears the quest flag and the selected room.
	/// </summary>
	public void SetWallMaterial(){
		HouseMaterial hMat = SC.scrollManger.GetCurrentSelectedHouseMaterial ();
	
		SC.popUpManager.ClosePopUp();

		if (SC.questManager.settingElementFromQuest) {
			SC.menuManager.ShowAllButtonsInIngameMenu (true);
			SC.cameraManager.LookFromTop (false);
		} else {
			SC.menuManager.OpenElementScroll(true);
		}
		
		SC.houseManager.EditElement(false);
		ClearCurrentSelectedRoom ();
		SC.questManager.settingElementFromQuest = false;
		ClearCurrentSelectedRoom ();
	}
	
	/// <summary>
	/// Reverts the room material and leaves edit mode, but unlike SetWallMaterial it keeps
	/// currentSelectedRoom set.
	/// </summary>
	public void CancelBuyingMaterial(){
		if (SC.questManager.settingElementFromQuest) {
			SC.menuManager.ShowAllButtonsInIngameMenu (true);
			SC.cameraManager.LookFromTop(false);
			SC.menuManager.ShowEditElementBtns(false);
		} else {
			SC.menuManager.OpenElementScroll (true);
		}
		SC.materialManager.ReturnPreviousMat ();
		SC.houseManager.EditElement (false);
		SC.questManager.settingElementFromQuest = false;
	}
	
	public void ClearCurrentSelectedRoom(){
		GlobalVariables.house.currentSelectedRoom = null;
	}
	
}

/// <summary>
/// Carries one string, set at construction and read-only afterwards.
/// </summary>
public class MyEventArgs : System.EventArgs
{
	private string m_Data;
	
	public MyEventArgs(string _myData)
	{
		m_Data = _myData;
	}
	
	public string Data
	{
		get { return m_Data; }
	}
}
