/*
 * Drives one tile of a 3D scrolling picker. Setting MyCurrentCardNum maps a card number onto the
 * list for the part type named in GlobalVariables.partToRefresh and wraps it into range.
 * PrepareThumb then fills the tile from that list entry through one of the Set* methods, or turns
 * it into an ad slot when FacebookNativeManager has ads pooled. Most Set* methods first call
 * ClearScrollItem, keep the one part they were given in a field, and paint either the model or the
 * second background material. A click applies whichever part field is set to GlobalVariables.dress
 * or to the current accessory, while saved-design tiles use SetSaveItem, OnLoadClick and
 * RemoveSavedDesign instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DressDesigner {
public class ScrollItem : MonoBehaviour {
	
	DressBottom dressBottom;
	DressTop dressTop;
	
	Belt belt;

	Sleeve leftSleeve;
	
	Sleeve rightSleeve;

	/// <summary>
	/// Writing this field directly changes only the number. Assigning MyCurrentCardNum is what
	/// rebuilds the tile.
	/// </summary>
	public int myCurrentCardNum = -1;

	/// <summary>
	/// Created once in Start and reused for the tile's whole life. SetPattern copies values into it
	/// instead of replacing it, and ClearScrollItem does not null it.
	/// </summary>
	Pattern pattern;

	MaterialColor redColor;
	
	MaterialColor greenColor;
	
	MaterialColor blueColor;

	DressMaterial dressMaterial;

	Ribbon ribbon;

	Rhinestone rhinestone;

	DressParts currentModel;

	SaveItem saveItem;

	/// <summary>
	/// Position in the current part list that the MyCurrentCardNum setter derives. It is -1 until
	/// the setter computes it, and every list read in PrepareThumb uses it.
	/// </summary>
	int  	  index;

	AccessoriesMenager accessoriesMenagerScript;
	MenuMenager        menuMenagerScript;
	ScrollMenager	   scrollMenagerSctipt;

	/// <summary>
	/// These hold the neutral specular colour and smoothness that Awake sets. ClearScrollItem and
	/// the colour setters write them back into the background material.
	/// </summary>
	Color 	 specColorToReset;
	float    smoothnessToReset;

	int      spriteSize;
	 

	/// <summary>
	/// Looks up the shared manager scripts by object name. GameObject.Find only returns active
	/// objects, so "ScriptsHolder" and "3DScroll/ScrollHolder" must be present and active when this
	/// runs.
	/// </summary>
	public void Awake () {
		menuMenagerScript = GameObject.Find ("ScriptsHolder").GetComponent<MenuMenager>();
		scrollMenagerSctipt = GameObject.Find ("3DScroll").transform.Find("ScrollHolder").GetComponent<ScrollMenager>();

			GameObject HolderOfScrips = GameObject.Find ("ScriptsHolder").gameObject;
		accessoriesMenagerScript = GameObject.Find ("ScriptsHolder").GetComponent<AccessoriesMenager>();

			specColorToReset  = Color.black;
			smoothnessToReset = 0.5f;
	}
	// Use this for initialization
	public void Start () {
		pattern = new Pattern();
	}

	/// <summary>
	/// Setting this rebuilds the tile. It derives index from the signed card number, flags the
	/// parent ScrollMenager when the number runs past either end, clears the tile, fills it from
	/// the list, and then shows or hides it.
	/// </summary>
	public int MyCurrentCardNum{
		get{ return myCurrentCardNum;}
		set{ 			
			myCurrentCardNum = value;
			// Reset first so that a stale index from the previous card cannot survive.
			index = -1;
			int num = 0;

			// The length comes from the same list, with or without ads, that PrepareThumb indexes.
			num = ReturnLengthOfList (GlobalVariables.partToRefresh); 
			// When the list is empty (or partToRefresh is unknown), nothing is cleared or redrawn,
			// and the tile keeps its previous content.
			if (num != 0) {
				// Negative numbers wrap from the end. For num 5 and card -2, index = 5 - 2 = 3.
				// For card -5, this gives 5, which is out of range, but the check below resets it
				// to 0.
				if(myCurrentCardNum < 0)
				{
					transform.parent.GetComponent<ScrollMenager>().startStop = true;
					index = num - (Mathf.Abs(myCurrentCardNum)%num);
				
				}
				
				// Positive numbers wrap by modulo. For num 5 and card 7, index = 2, and endStop is
				// raised because 7 >= 5.
				if(myCurrentCardNum > 0 && num > 0)
				{
					if(myCurrentCardNum >= num)
					{
						transform.parent.GetComponent<ScrollMenager>().endStop = true;
					}
					index = Mathf.Abs(myCurrentCardNum)%num;
				}
				// Covers card 0 and any exact multiple of num, such as -5 or 10 with num 5. Both
				// map to index 0.
				if(myCurrentCardNum == 0 || (num > 0 && Mathf.Abs(myCurrentCardNum)%num == 0))
				{
					index = 0;
				}
				
				// Drops the textures and references held from the previous card before
				// PrepareThumb loads the new entry.
				ClearScrollItem ();
			
				bool lockedElement = false;
				int id = PrepareThumb (out lockedElement);
				// Cards outside 0..num-1 are still filled from their wrapped index but stay
				// invisible. Only in-range cards show their model, background and ID text.
				if(myCurrentCardNum < 0 || myCurrentCardNum >= num)
					HideScrollItem(false, false);
				else
				{
					HideScrollItem(true, false);
					if (GlobalVariables.unlockAll)
					{
						lockedElement = true;
					}
					// The shown ID is the id of the list entry, not the card number.
					transform.Find ("ID").GetComponent<TextMesh> ().text = id.ToString ();
				}
			}
		}
	}

	/// <summary>
	/// Fills the tile from entry index of the list chosen by partToRefresh and returns that entry's
	/// id. The out value carries the entry's unlocked flag. The plain lists are used when
	/// FacebookNativeManager is missing or its pool is empty. Otherwise the "WithNative" lists are
	/// used. ReturnLengthOfList must choose the same list so that index stays in range.
	/// </summary>
	int   PrepareThumb(out bool lockItem){


		// Any ad object still parented here from an earlier card is deactivated and handed to
		// FacebookNativeManager.SetNativeAdBtn before the tile is refilled.
		foreach(Transform o in transform){
			if(o.name.Contains("NATIVE")){
				o.gameObject.SetActive(false);
				FacebookNativeManager.Instance.SetNativeAdBtn(o.gameObject);
			}
		}
		lockItem = false;
		int id = -1;

		// Each case calls the matching Set* method, which stores the part in its field.
		// OnScrollItemClick later branches on that field.
		if(FacebookNativeManager.Instance == null || FacebookNativeManager.Instance.IsEmptyPool())
		{

		switch(GlobalVariables.partToRefresh)
		{
			case "DressBelts":
				id = GlobalVariables.listOfDressBelts[index].id;
				SetDressBelt(GlobalVariables.listOfDressBelts[index]);
				lockItem = GlobalVariables.listOfDressBelts[index].unlocked;
				break;
			case "DressBottoms":
				id = GlobalVariables.listOfDressBottoms[index].id;
			
					SetDressBottom(GlobalVariables.listOfDressBottoms[index]);
				lockItem = GlobalVariables.listOfDressBottoms[index].unlocked;
					break;
			case "DressTops":
				id = GlobalVariables.listOfDressTops[index].id;
				SetDressTop(GlobalVariables.listOfDressTops[index]);
				lockItem = GlobalVariables.listOfDressTops[index].unlocked;
				break;
			case "DressRightSleeves":
				id = GlobalVariables.dress.dressTop.listRightSleeves[index].id;
				SetDressRightSleeve(GlobalVariables.dress.dressTop.listRightSleeves[index]);
				lockItem = GlobalVariables.dress.dressTop.listRightSleeves[index].unlocked;
				break;
			case "DressLeftSleeves":

				id = GlobalVariables.dress.dressTop.listLeftSleeves[index].id;

				SetDressLeftSleeve(GlobalVariables.dress.dressTop.listLeftSleeves[index]);
				lockItem = GlobalVariables.dress.dressTop.listLeftSleeves[index].unlocked;
				break;
			case "Ribbons":
				id = GlobalVariables.listOfRibbons[index].id;
				
				SetRibbon(GlobalVariables.listOfRibbons[index]);
				lockItem = GlobalVariables.listOfRibbons[index].unlocked;
				Debug.Log("Ribbons");
				
				break;
			case "Rhinestones":
				id = GlobalVariables.listOfRhinestones[index].id;
				SetRhinestone(GlobalVariables.listOfRhinestones[index]);
				lockItem = GlobalVariables.listOfRhinestones[index].unlocked;
				break;
			case "RedColor":
			// For the red channel only, a rhinestone accessory uses its own colour list. Green and
			// blue always use listOfColors.
			if(GlobalVariables.currentAccessories != null && GlobalVariables.currentAccessories.isRhinestone)
				{
					id = GlobalVariables.listOfColorsForAccessories[index].id;
					
					SetRedColor(GlobalVariables.listOfColorsForAccessories[index]);
					lockItem = GlobalVariables.listOfColorsForAccessories[index].unlocked;
				}
				else
				{
					id = GlobalVariables.listOfColors[index].id;
					
					SetRedColor(GlobalVariables.listOfColors[index]);
					lockItem = GlobalVariables.listOfColors[index].unlocked;
				}
				break;
			case "GreenColor":
				id = GlobalVariables.listOfColors[index].id;

				SetGreenColor(GlobalVariables.listOfColors[index]);
				lockItem = GlobalVariables.listOfColors[index].unlocked;
				break;
			case "BlueColor":
				id = GlobalVariables.listOfColors[index].id; 
			
				SetBlueColor(GlobalVariables.listOfColors[index]);
				lockItem = GlobalVariables.listOfColors[index].unlocked;
				break;
			case "Pattern":
				id = GlobalVariables.listOfPatterns[index].id;
				SetPattern(GlobalVariables.listOfPatterns[index]);
				lockItem = GlobalVariables.listOfPatterns[index].unlocked;
				break;
			case "Detail":
				id = GlobalVariables.listOfDetailMaps[index].id; 
		
				SetDressMaterial(GlobalVariables.listOfDetailMaps[index]);
				lockItem = GlobalVariables.listOfDetailMaps[index].unlocked; 
				break;
		}

			
		}else{
			
			// In these lists, an entry whose name contains "NATIVE" marks an ad slot. That slot
			// gets SetNativeBtn(true), no part is stored, and lockItem stays false. A normal entry
			// restores the tile with SetNativeBtn(false) and is set as in the plain branch.
			switch(GlobalVariables.partToRefresh)
			{
			case "DressBelts":
					id = GlobalVariables.listOfDressBeltsWithNative[index].id;

					if(GlobalVariables.listOfDressBeltsWithNative[index].name.Contains("NATIVE")){

						
						SetNativeBtn(true);
					}else{
						SetNativeBtn(false);
						
					SetDressBelt(GlobalVariables.listOfDressBeltsWithNative[index]);
					lockItem = GlobalVariables.listOfDressBeltsWithNative[index].unlocked;
					}
				break;
			case "DressBottoms":
					id = GlobalVariables.listOfDressBottomsWithNative[index].id;
					if(GlobalVariables.listOfDressBottomsWithNative[index].name.Contains("NATIVE")){
						SetNativeBtn(true);
						
					}else{
						SetNativeBtn(false);
						
						SetDressBottom(GlobalVariables.listOfDressBottomsWithNative[index]);
						lockItem = GlobalVariables.listOfDressBottomsWithNative[index].unlocked;
					}
				break;
			case "DressTops":
						id = GlobalVariables.listOfDressTopsWithNative[index].id;
						if(GlobalVariables.listOfDressTopsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						SetDressTop(GlobalVariables.listOfDressTopsWithNative[index]);
						lockItem = GlobalVariables.listOfDressTopsWithNative[index].unlocked;
						}
				break;
			case "DressRightSleeves":
						id = GlobalVariables.dress.dressTop.listRightSleevesWithNative[index].id;
						if(GlobalVariables.dress.dressTop.listRightSleevesWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						SetDressRightSleeve(GlobalVariables.dress.dressTop.listRightSleevesWithNative[index]);
						lockItem = GlobalVariables.dress.dressTop.listRightSleevesWithNative[index].unlocked;
						}
				break;
			case "DressLeftSleeves":
						id = GlobalVariables.dress.dressTop.listLeftSleevesWithNative[index].id;
						if(GlobalVariables.dress.dressTop.listLeftSleevesWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						SetDressLeftSleeve(GlobalVariables.dress.dressTop.listLeftSleevesWithNative[index]);
						lockItem = GlobalVariables.dress.dressTop.listLeftSleevesWithNative[index].unlocked;
						}
				break;
			case "Ribbons":
						id = GlobalVariables.listOfRibbonsWithNative[index].id;
						if(GlobalVariables.listOfRibbonsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						SetRibbon(GlobalVariables.listOfRibbonsWithNative[index]);
						lockItem = GlobalVariables.listOfRibbonsWithNative[index].unlocked;
						}
				break;
			case "Rhinestones":
						id = GlobalVariables.listOfRhinestonesWithNative[index].id;
						if(GlobalVariables.listOfRhinestonesWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						SetRhinestone(GlobalVariables.listOfRhinestonesWithNative[index]);
						lockItem = GlobalVariables.listOfRhinestonesWithNative[index].unlocked;
						}
				break;
			case "RedColor":
					if(GlobalVariables.currentAccessories != null && GlobalVariables.currentAccessories.isRhinestone)
				{
						id = GlobalVariables.listOfColorsForAccessoriesWithNative[index].id;
						if(GlobalVariables.listOfColorsForAccessoriesWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
					
					SetRedColor(GlobalVariables.listOfColorsForAccessoriesWithNative[index]);
					lockItem = GlobalVariables.listOfColorsForAccessoriesWithNative[index].unlocked;
						}
				}
				else
				{
						id = GlobalVariables.listOfColorsWithNative[index].id;
						if(GlobalVariables.listOfColorsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);

					SetRedColor(GlobalVariables.listOfColorsWithNative[index]);
					lockItem = GlobalVariables.listOfColorsWithNative[index].unlocked;
						}
				}
				break;
			case "GreenColor":
						id = GlobalVariables.listOfColorsWithNative[index].id;
						if(GlobalVariables.listOfColorsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);

						SetGreenColor(GlobalVariables.listOfColorsWithNative[index]);
						lockItem = GlobalVariables.listOfColorsWithNative[index].unlocked;
						}
				break;
			case "BlueColor":
						id = GlobalVariables.listOfColorsWithNative[index].id;
						if(GlobalVariables.listOfColorsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						SetBlueColor(GlobalVariables.listOfColorsWithNative[index]);
						lockItem = GlobalVariables.listOfColorsWithNative[index].unlocked;
						}
				break;
			case "Pattern":
						id = GlobalVariables.listOfPatternsWithNative[index].id;
						if(GlobalVariables.listOfPatternsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
					SetPattern(GlobalVariables.listOfPatternsWithNative[index]);
					lockItem = GlobalVariables.listOfPatternsWithNative[index].unlocked;
						}
				break;
			case "Detail":
						id = GlobalVariables.listOfDetailMapsWithNative[index].id;
						if(GlobalVariables.listOfDetailMapsWithNative[index].name.Contains("NATIVE")){
							SetNativeBtn(true);
							
						}else{
							SetNativeBtn(false);
						
					SetDressMaterial(GlobalVariables.listOfDetailMapsWithNative[index]);
					lockItem = GlobalVariables.listOfDetailMapsWithNative[index].unlocked;
						}
				break;
			}

		}



		return id;
	}

	/// <summary>
	/// True turns the tile into an ad holder, and false restores it as a normal part tile. Both
	/// states are set explicitly because tiles are reused across cards.
	/// </summary>
	void SetNativeBtn(bool set){

		if(set){
			
			// With the collider off, taps on an ad slot no longer reach the tile's own click
			// handling.
			GetComponent<BoxCollider>().enabled = false;
			transform.Find("ModelHolder").gameObject.SetActive(false);
			transform.Find ("Background").gameObject.SetActive (false);
			// When GetNativeAd returns null, the tile stays blank, with the model and background
			// hidden. Otherwise the ad is reparented onto the tile at its local origin with unit
			// scale.
			GameObject t  = FacebookNativeManager.Instance.GetNativeAd();
			if(t != null){
				t.SetActive(true);
				t.transform.SetParent(transform);
				t.transform.localPosition = Vector3.zero;
				t.transform.localScale = Vector3.one;
			}
			
			Debug.Log("NATIVE");

		}else{
			
			GetComponent<BoxCollider>().enabled = true;
			
			transform.Find("ModelHolder").gameObject.SetActive(true);
			transform.Find ("Background").gameObject.SetActive (true);
		}
		
	}

	/// <summary>
	/// Returns the number of entries in the list PrepareThumb reads for the given part (the plain
	/// one, or the one with ads while the ad pool holds any), or 0 for an unknown name. The switch
	/// must stay in step with PrepareThumb.
	/// </summary>
	public int ReturnLengthOfList(string typeOfDressPart){
		int num = 0;
		bool plain = FacebookNativeManager.Instance == null || FacebookNativeManager.Instance.IsEmptyPool();
		switch(typeOfDressPart)
		{
		case "DressBelts":
			num = (plain ? GlobalVariables.listOfDressBelts : GlobalVariables.listOfDressBeltsWithNative).Count;
			break;
		case "DressBottoms":
			num = (plain ? GlobalVariables.listOfDressBottoms : GlobalVariables.listOfDressBottomsWithNative).Count;
			break;
		case "DressTops":
			num = (plain ? GlobalVariables.listOfDressTops : GlobalVariables.listOfDressTopsWithNative).Count;
			break;
		case "DressRightSleeves":
			num = (plain ? GlobalVariables.dress.dressTop.listRightSleeves : GlobalVariables.dress.dressTop.listRightSleevesWithNative).Count;
			break;
		case "DressLeftSleeves":
			num = (plain ? GlobalVariables.dress.dressTop.listLeftSleeves : GlobalVariables.dress.dressTop.listLeftSleevesWithNative).Count;
			break;
		case "Ribbons":
			num = (plain ? GlobalVariables.listOfRibbons : GlobalVariables.listOfRibbonsWithNative).Count;
			break;
		case "Rhinestones":
			num = (plain ? GlobalVariables.listOfRhinestones : GlobalVariables.listOfRhinestonesWithNative).Count;
			break;
		case "RedColor":
			// This must stay in step with the RedColor case of PrepareThumb. Otherwise index would
			// be computed against a different list's length.
			if(GlobalVariables.currentAccessories != null && GlobalVariables.currentAccessories.isRhinestone)
			{
				num = (plain ? GlobalVariables.listOfColorsForAccessories : GlobalVariables.listOfColorsForAccessoriesWithNative).Count;
			}
			else
			{
				num = (plain ? GlobalVariables.listOfColors : GlobalVariables.listOfColorsWithNative).Count;
			}
			break;
		case "GreenColor":
			num = (plain ? GlobalVariables.listOfColors : GlobalVariables.listOfColorsWithNative).Count;
			break;
		case "BlueColor":
			num = (plain ? GlobalVariables.listOfColors : GlobalVariables.listOfColorsWithNative).Count;
			break;
		case "Pattern":
			num = (plain ? GlobalVariables.listOfPatterns : GlobalVariables.listOfPatternsWithNative).Count;
			break;
		case "Detail":
			num = (plain ? GlobalVariables.listOfDetailMaps : GlobalVariables.listOfDetailMapsWithNative).Count;
			break;
		}

		return num;
	}

	/// <summary>
	/// Takes the card number from the text after the first "_" in the object name, so "Item_3"
	/// gives 3 and "Item_-2" gives -2. A name without "_" or with a non-numeric part throws, from
	/// the indexer or from int.Parse.
	/// </summary>
	public void SetStartNum()
	{
		MyCurrentCardNum = int.Parse(gameObject.name.Split(new string[] {"_"}, System.StringSplitOptions.None)[1]);
	}
	public void LockScrollItem (bool lockItem) {

	}

	/// <summary>
	/// Puts the part's thumbnail mesh on the Model child and picks the shader from the part kind.
	/// Dress parts and ribbons get AO and normal maps on a white material. Other accessories get
	/// the rhinestone material tinted with the first colour of the part's dress material.
	/// </summary>
	public void SetModelOnScrollItem(DressParts part) {
		Animator animatorModel = transform.Find ("ModelHolder").GetComponent<Animator>();
		
		Mesh mesh;
		if(part.isDressPart)
		{
			animatorModel.SetBool("DressPart", true);
			animatorModel.SetBool("Accessories", false);
		}
		else
		{
			animatorModel.SetBool("DressPart", false);
			animatorModel.SetBool("Accessories", true);
		}
		
		// A part without a thumb model or MeshFilter leaves the Model child with no mesh, so only
		// the background shows.
		if(part.refToThumbModel != null && part.refToThumbModel.GetComponent<MeshFilter>() != null )
		{
			mesh = part.refToThumbModel.GetComponent<MeshFilter>().sharedMesh;
		}
		else
		{
			mesh = null;
		}
		
		Transform transformModel = transform.Find("ModelHolder").Find ("Model").transform;
		MeshFilter meshFilterModel = transformModel.GetComponent<MeshFilter>(); 
		
		meshFilterModel.sharedMesh = mesh;
		
		// Slot 1 of the background renderer is the slot that the colour, detail and pattern
		// setters paint. Here it is reset from the shared "Background" material.
		transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials [1].
			CopyPropertiesFromMaterial(GlobalVariables.materials["Background"]);

		// Renderer.material gives this renderer its own material instance, so the shader and
		// texture changes below do not go through the shared asset.
		Material mat = transform.Find("ModelHolder").Find ("Model").GetComponent<MeshRenderer>().material; 

		if(part.isDressPart)
		{
			
			// The branch tests GlobalVariables.typeOfDressPart, not partToRefresh. Bottoms use the
			// normal slider shader, and every other dress part uses the CullOff variant.
			if(GlobalVariables.typeOfDressPart == "DressBottoms")
			{
				mat.shader = GlobalVariables.materials["MaterialForSliderModels"].shader;
			}
			if(GlobalVariables.typeOfDressPart != "DressBottoms")
			{
				mat.shader = GlobalVariables.materials["MaterialForSliderModelsCullOff"].shader;
			}
			
			mat.mainTexture = part.ambientOcclusionMap;
			mat.EnableKeyword ("_NORMALMAP");
			mat.SetTexture("_BumpMap", part.normalMap);
			mat.SetColor("_Color",Color.white);
		}
		else{
			if(GlobalVariables.typeOfAccessories == "Ribbons")
			{
				mat.shader = GlobalVariables.materials["MaterialForSliderModelsCullOff"].shader;
				mat.mainTexture = part.ambientOcclusionMap;
				mat.EnableKeyword ("_NORMALMAP");
				mat.SetTexture("_BumpMap", part.normalMap);
				mat.color = Color.white;
				
			}else{
				// CopyPropertiesFromMaterial overwrites the textures and colours. That is why the
				// base colour is set after it.
				mat.shader = GlobalVariables.materials["RhinestoneShader"].shader;
				mat.CopyPropertiesFromMaterial(GlobalVariables.materials["RhinestoneShader"]);
				mat.SetColor("_BaseColor",part.refToDressMat.color1.color);
			}
		}
		
		mat.SetTextureScale("_MainTex", new Vector2(1f,1f));
	}
	
	/// <summary>
	/// True makes the model renderer and the background visible, and false hides them. The lock
	/// object follows showHideLock on its own.
	/// </summary>
	public void HideScrollItem(bool hide, bool showHideLock)
	{

		transform.Find("ModelHolder").Find ("Model").GetComponent<MeshRenderer>().enabled = hide;
		transform.Find ("Background").gameObject.SetActive (hide);
		transform.Find ("Lock").gameObject.SetActive (showHideLock);
	}

	/// <summary>
	/// Forgets every part this tile held and returns its visuals to neutral defaults. The part
	/// objects are entries of the GlobalVariables lists, so nulling their AO and normal maps also
	/// clears them on those shared entries. The unload at the end can then free textures that
	/// nothing else references.
	/// </summary>
	void ClearScrollItem()
	{

		if(ribbon != null)
		{
			ribbon.ambientOcclusionMap = null;
			ribbon.normalMap = null;
		}
		if(dressBottom != null)
		{
			dressBottom.ambientOcclusionMap = null;
			dressBottom.normalMap = null;
		}
		if(dressTop != null)
		{
			dressTop.ambientOcclusionMap = null;
			dressTop.normalMap = null;
		}
		if(belt != null)
		{
			belt.ambientOcclusionMap = null;
			belt.normalMap = null;
		}
		if(leftSleeve != null)
		{
			leftSleeve.ambientOcclusionMap = null;
			leftSleeve.normalMap = null;
		}
		if(rightSleeve != null)
		{
			rightSleeve.ambientOcclusionMap = null;
			rightSleeve.normalMap = null;
		}
		if(dressMaterial != null)
		{
			dressMaterial.detailNormalMap = null;
		}
		if(pattern != null)
		{
			pattern.ambientOcclusionMap = null;
			pattern.channelMap = null;
		}

		// Nulling every part field matters because OnScrollItemClick acts on the first non-null
		// field. A stale field would apply the wrong part.
		dressBottom = null;
		dressTop = null;
		belt = null;
		leftSleeve = null;
		rightSleeve = null;
		redColor = null;
		greenColor = null;
		blueColor = null;
		dressMaterial = null;
		ribbon = null;
		rhinestone = null;
		saveItem = null;
		
		// Once Renderer.material has been read in SetModelOnScrollItem, sharedMaterial returns
		// that same instance, so this clears the tile's own model material.
		if(transform.Find("ModelHolder") != null)
		{
			Transform transformModel = transform.Find("ModelHolder").Find ("Model").transform;
			MeshFilter meshFilterModel = transformModel.GetComponent<MeshFilter>(); 
			Material mat = meshFilterModel.GetComponent<MeshRenderer>().sharedMaterial;
			
			meshFilterModel.sharedMesh = null;
			mat.SetTexture("_MainTex", null);
			mat.SetTexture("_BumpMap", null);
		}
		if(transform.Find ("Background") != null)
		{
			// Restores the defaults for white, bump scale 1 and tile 1, using the smoothness and
			// spec colour saved in Awake. This ensures that a colour or detail tile does not leak
			// onto the next card.
			Material mat = transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials[1];
			
			mat.SetTexture("_MainTex", null);
			mat.SetTexture("_BumpMap", null);
			mat.SetFloat ("_BumpScale", 1f);
			mat.SetTextureScale("_MainTex", new Vector2(1f,1f));
			mat.SetColor("_Color",Color.white);
			mat.SetFloat("_Glossiness",smoothnessToReset);
			mat.SetColor("_SpecColor",specColorToReset);
		}
		
		// This runs on every card change, so scrolling triggers repeated unloads.
		Resources.UnloadUnusedAssets();	
	}
	
	/// <summary>
	/// Material-type tiles (colour, detail and pattern) are selected when their id equals the id
	/// that the dress reports for the part type being refreshed.
	/// </summary>
	void ResetSelectionForMaterialParts(int id)
	{
		int idOfEl = GlobalVariables.dress.ReturnIdForMaterialPart(GlobalVariables.partToRefresh);
		if(idOfEl == id)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
	}
	/// <summary>
	/// Loads the ribbon's AO and normal maps before SetModelOnScrollItem reads them.
	/// </summary>
	public void SetRibbon(Ribbon r)
	{
		ClearScrollItem();
		ribbon = r;
		
		r.LoadTextures_AO_N();

		// Ribbons and rhinestones are selected by comparing ids with the accessory waiting to be
		// placed, not the one already placed. Neither is selected when nothing is pending.
		if(GlobalVariables.dress.currentAccesoriesForPlaceing != null && r.id == GlobalVariables.dress.currentAccesoriesForPlaceing.id)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(r);
	}
	
	public void SetRhinestone(Rhinestone r)
	{
		ClearScrollItem();
		rhinestone = r;
		
		if(GlobalVariables.dress.currentAccesoriesForPlaceing != null  && r.id == GlobalVariables.dress.currentAccesoriesForPlaceing.id)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(r);		
	}
	
	/// <summary>
	/// Needs pattern from Start to exist. The chosen pattern's values are copied into that
	/// persistent object, and its channel-map preview is shown on background slot 1.
	/// </summary>
	public void SetPattern(Pattern newPattern) {
		
		ClearScrollItem();
		// Copying instead of keeping newPattern lets OnScrollItemClick read pattern, and write
		// colours into it, independently of the list entry.
		pattern.SetValues(newPattern);
		pattern.LoadTextures();
		ResetSelectionForMaterialParts(pattern.id);
				
		Material mat = transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials [1];
		mat.mainTexture = pattern.channelMapPreview;
	}

	/// <summary>
	/// Shows a detail map as a bumped grey swatch on the background. The tile scale is
	/// detailNormalMapTile * 0.09, so a tile value of 10 gives 0.9 in both directions.
	/// </summary>
	public void SetDressMaterial(DressMaterial dressMat)
	{
		ClearScrollItem();
		dressMaterial = dressMat;
		dressMat.LoadTextures();
		ResetSelectionForMaterialParts(dressMat.id);
		
		Material mat = transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials [1];
		mat.EnableKeyword ("_NORMALMAP");	
		mat.SetTexture ("_BumpMap", dressMat.detailNormalMap);
		mat.SetFloat ("_BumpScale", dressMat.intensity);
		
		// Together with the bump map, the fixed grey colour and the material's own smoothness and
		// spec, this previews only the surface detail, not a dress colour.
		mat.SetTextureScale ("_MainTex", new Vector2 (dressMat.detailNormalMapTile*0.09f, dressMat.detailNormalMapTile*0.09f));
		mat.SetColor ("_Color", new Color (0.78f, 0.78f, 0.78f,1f));

		mat.SetFloat("_Glossiness",dressMat.smoothness);
		mat.SetColor("_SpecColor",dressMat.specularColor);
	}

	/// <summary>
	/// The three colour setters differ only in which field they fill. That field later decides
	/// whether a click writes color1, color2 or color3.
	/// </summary>
	public void SetRedColor(MaterialColor col)
	{
		ClearScrollItem();
		redColor = col;
		ResetSelectionForMaterialParts(col.id);
		Transform transformModel = transform.Find("ModelHolder").Find ("Model").transform;
		MeshFilter meshFilterModel = transformModel.GetComponent<MeshFilter>(); 
		// The mesh is removed so that only the background swatch, tinted with the colour, is
		// visible.
		meshFilterModel.sharedMesh = null;
		
		Material mat = transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials[1];
		mat.color = col.color;
		mat.SetFloat("_Glossiness",smoothnessToReset);
		mat.SetColor("_SpecColor",specColorToReset);
		mat.SetTextureScale("_MainTex", new Vector2(1f,1f));
	}
	
	public void SetGreenColor(MaterialColor col)
	{
		ClearScrollItem();
		greenColor = col;
		ResetSelectionForMaterialParts(col.id);
		Transform transformModel = transform.Find("ModelHolder").Find ("Model").transform;
		MeshFilter meshFilterModel = transformModel.GetComponent<MeshFilter>(); 
		meshFilterModel.sharedMesh = null;
		
		Material mat = transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials[1];
		mat.color = col.color;
		mat.SetFloat("_Glossiness",smoothnessToReset);
		mat.SetColor("_SpecColor",specColorToReset);
		mat.SetTextureScale("_MainTex", new Vector2(1f,1f));
	}
	
	public void SetBlueColor(MaterialColor col)
	{
	
		ClearScrollItem();
		blueColor = col;
		ResetSelectionForMaterialParts(col.id);
		Transform transformModel = transform.Find("ModelHolder").Find ("Model").transform;
		MeshFilter meshFilterModel = transformModel.GetComponent<MeshFilter>(); 
		meshFilterModel.sharedMesh = null;
		
		Material mat = transform.Find ("Background").GetComponent<MeshRenderer>().sharedMaterials[1];
		mat.color = col.color;
		mat.SetFloat("_Glossiness",smoothnessToReset);
		mat.SetColor("_SpecColor",specColorToReset);
		mat.SetTextureScale("_MainTex", new Vector2(1f,1f));
	}

	/// <summary>
	/// Dress parts are selected by reference equality with the part that GlobalVariables.dress is
	/// currently wearing. Textures load first so that SetModelOnScrollItem can use them.
	/// </summary>
	public void SetDressBottom(DressBottom db)
	{
		ClearScrollItem();
		dressBottom = db;
	
		db.LoadTextures_AO_N();
		
		if(db == GlobalVariables.dress.dressBottom)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(db);
	}
	
	public void SetDressTop(DressTop dt)
	{
		ClearScrollItem();
		
		dt.LoadTextures_AO_N();
		
		dressTop = dt;
		
		if(dt == GlobalVariables.dress.dressTop)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(dt);
	}
	
	public void SetDressBelt(Belt b)
	{
		ClearScrollItem();
		b.LoadTextures_AO_N();
		
		belt = b;
		
		if(b == GlobalVariables.dress.belt)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(b);
	}
	
	public void SetDressLeftSleeve(Sleeve s)
	{
		ClearScrollItem();
		s.LoadTextures_AO_N();
		
		leftSleeve = s;
		
		if(s == GlobalVariables.dress.sleeveLeft)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(s);
	}
	
	/// <summary>
	/// The right sleeve is selected when it is the same object as dress.sleeveRight.
	/// </summary>
	public void SetDressRightSleeve(Sleeve s)
	{
		s.LoadTextures_AO_N();
		rightSleeve = s;
		
		if(s == GlobalVariables.dress.sleeveRight)
		{
			ActivateSlection(true);
		}
		else
		{
			ActivateSlection(false);
		}
		
		SetModelOnScrollItem(s);
	}
	
	/// <summary>
	/// Sets up a saved-design tile and shows the logo of the store that owns the design's cloth
	/// order. The logo is found through the "Dresses" order list, or else the standard clothes
	/// list, then the store with that id, and then the sprite whose name matches the store's thumb
	/// name.
	/// </summary>
	public void SetSaveItem(SaveItem item)
	{
		ClearScrollItem();
		
		saveItem = item;

		Image ImageLogo = transform.GetChild(0).Find("StoreLogo").GetChild(0).
			GetComponent<Image>();
		
		ClothesOrder cO = null;
		
		int i = -1;
		
		Debug.Log("saveItem.indexName " +saveItem.indexName);
		
		// The last matching order wins. Only positive indexName values are matched here, while the
		// fallback list below matches any value.
		for(int j = 0; j < GlobalVariables.dicOfClothOredersByCategories["Dresses"].Count; j++)
		{
			if (GlobalVariables.dicOfClothOredersByCategories["Dresses"][j].XML_ID == saveItem.indexName
			    && saveItem.indexName > 0)
				i= j;
			
		}
		if (i != -1)
			cO = GlobalVariables.dicOfClothOredersByCategories["Dresses"][i];
		else {
			for(int j = 0; j < GlobalVariables.listOfStandardClothes.Count; j++)
			{
				if(GlobalVariables.listOfStandardClothes[j].XML_ID == saveItem.indexName)
					i=j;
			}
			
			if(i != -1)
				cO = GlobalVariables.listOfStandardClothes[i];
		}
		
		Sprite logo  = null;
		
		Store StoreRef = null;
		
		foreach(Store store in GlobalVariables.listOfStores)
		{
			if(cO != null && store.id == cO.idOfStore)
			{
				StoreRef = store;
			}
		}
		
		// An order with idOfStore -1 gets no logo, even when one of the stores carries that id.
		if(cO != null && cO.idOfStore != -1)
		{
			foreach(Sprite sprite in scrollMenagerSctipt.listOfStoreLogo)
			{
				if(sprite.name == StoreRef.nameOfthumb)
				{
					logo = sprite;
				}
			}
		}
		
		ImageLogo.sprite = logo;
		
		Color c = Color.white;
		// With no logo, the alpha is set to 0 so that the empty Image does not draw as a white
		// box.
		if(logo == null)
			c.a = 0;
		else
			c.a = 1;
		
		ImageLogo.color = c;
	}

	/// <summary>
	/// The scroll manager drops the saved item first, and then this tile's object is destroyed at
	/// the end of the frame.
	/// </summary>
	public void RemoveSavedDesign()
	{
		scrollMenagerSctipt.RemoveSavedDesign(saveItem);
		Destroy(gameObject);
	}

	/// <summary>
	/// Selection is tracked by the parent ScrollMenager through this tile's Background object, so
	/// the tile must be a direct child of that manager.
	/// </summary>
	void ActivateSlection(bool activate)
	{
		if(activate)
		{
			transform.parent.GetComponent<ScrollMenager>().SetSelectedItem(transform.Find("Background").gameObject);
		}
		else
		{
			transform.parent.GetComponent<ScrollMenager>().ClearSelectedItem(transform.Find("Background").gameObject);
		}
	}

	/// <summary>
	/// Applies the tile's stored part. Dress parts go straight to GlobalVariables.dress. Ribbons
	/// and rhinestones become a new pending accessory or replace the current one. Colour, detail
	/// and pattern tiles build a new Pattern from the current material and assign it back.
	/// </summary>
	public void OnScrollItemClick()
	{
		// The sound setting is stored as a string. bool.Parse accepts only "True" or "False" (in
		// any case) and throws on other text.
		if(PlayerPrefs.HasKey("sound") && bool.Parse(PlayerPrefs.GetString("sound")))
		{
			GameObject.Find("ScriptsHolder").GetComponent<AudioSource>().Play();
		}
		
		ActivateSlection(true);
		transform.Find("Background").GetComponent<Animator>().SetTrigger("Click");
		Pattern newPattern = null;
		
		// Only the first non-null field in this chain is acted on. The final else covers tiles
		// that hold none of these fields, such as colour, detail and pattern tiles.
		if (dressBottom != null)
		{

			GlobalVariables.dress.SetDressBottom(dressBottom);
		}
		else if(dressTop != null)
		{
			GlobalVariables.dress.SetDressTop(dressTop);
			
			GameObject.Find("ScriptsHolder").GetComponent<MenuMenager>().
				DisableLeftRightSleeveButtons();
		}
		else if(belt != null)
		{
			GlobalVariables.dress.SetBelt(belt);
		}
		else if(leftSleeve != null)
		{
			GlobalVariables.dress.SetLeftSleeve(leftSleeve);
		}
		
		else if(rightSleeve != null)
		{
			GlobalVariables.dress.SetRightSleeve(rightSleeve);
		}
		else if(ribbon != null || rhinestone != null)
		{
			if(ribbon != null)
			{
				// A fresh Accessories is built for every click. Ribbons copy through SetValues,
				// and rhinestones through SetValuesForInstantiate.
				GlobalVariables.dress.currentAccesoriesForPlaceing = new Accessories();
			GlobalVariables.dress.currentAccesoriesForPlaceing.SetValues(ribbon);
			}
			else
			{
				GlobalVariables.dress.currentAccesoriesForPlaceing = new Accessories();
				GlobalVariables.dress.currentAccesoriesForPlaceing.SetValuesForInstantiate(rhinestone);
				}
			
			// With changeMesh set, the pending accessory's model, type, id and maps are moved onto
			// the accessory already placed, and then the pending one is dropped.
			if(accessoriesMenagerScript.changeMesh)
			{
				GlobalVariables.currentAccessories.SetModel(
					GlobalVariables.dress.currentAccesoriesForPlaceing.refToModel);
				GlobalVariables.currentAccessories.isRhinestone = 
					GlobalVariables.dress.currentAccesoriesForPlaceing.isRhinestone;
				GlobalVariables.currentAccessories.id = GlobalVariables.dress.currentAccesoriesForPlaceing.id;
				
				GlobalVariables.currentAccessories.refToDressMat.ambientOcclusionMap = 
					GlobalVariables.dress.currentAccesoriesForPlaceing.ambientOcclusionMap;
				GlobalVariables.currentAccessories.refToDressMat.normalMap = 
					GlobalVariables.dress.currentAccesoriesForPlaceing.normalMap;
				
				GlobalVariables.currentAccessories.SetMaterial();
			
				GlobalVariables.dress.currentAccesoriesForPlaceing = null;
			}
			else if(ribbon != null)
			{
				// Without changeMesh, a ribbon keeps its AO and normal maps on the pending
				// accessory so that they are ready when it is placed.
				Debug.Log("TURI AO");
				GlobalVariables.dress.currentAccesoriesForPlaceing.ambientOcclusionMap = 
					 ribbon.ambientOcclusionMap;
				GlobalVariables.dress.currentAccesoriesForPlaceing.normalMap = 
					ribbon.normalMap;
			}
		}else{
		{
			// Material changes cancel any accessory waiting to be placed.
			GlobalVariables.dress.currentAccesoriesForPlaceing = null;
			
			 newPattern = new Pattern();
			// The new pattern starts as a copy of the current accessory's material when one is
			// selected. Otherwise it copies the material of the dress part named by
			// typeOfDressPart.
			if(GlobalVariables.currentAccessories != null)
			{
				newPattern.SetValues(GlobalVariables.currentAccessories.refToDressMat);
			}
			else
			{
				newPattern.SetValues(GlobalVariables.dress.GetPartOfDress(
					GlobalVariables.typeOfDressPart).refToDressMat);
			}
			// Colour tiles regenerate only the diffuse map. The colour is also written into this
			// tile's own pattern so that later pattern clicks carry it.
			if(redColor != null)
			{
				newPattern.color1 = redColor;
				pattern.color1 = redColor;
				newPattern.generateDiffuse = true;
				newPattern.generateNormal = false;
			}
			else if(greenColor != null)
			{
				newPattern.color2 = greenColor;
				pattern.color2 = greenColor;
				
				newPattern.generateDiffuse = true;
				newPattern.generateNormal = false;
			}
			else if(blueColor != null)
			{
				newPattern.color3 = blueColor;
				pattern.color3 = blueColor;
				
				newPattern.generateDiffuse = true;
				newPattern.generateNormal = false;
			}
			else if(dressMaterial != null)
			{
				// Detail tiles regenerate only the normal map.
				newPattern.detailMap.SetValues(dressMaterial);
				pattern.detailMap.SetValues(dressMaterial);
				newPattern.generateNormal = true;
				newPattern.generateDiffuse = false;
			}
			else
			{
				// Pattern tiles take their channel map, tiling and colours from this tile's
				// pattern. This keeps the material's other values, such as its detail map.
				newPattern.generateDiffuse = true;
				newPattern.generateNormal = false;
				newPattern.aoIntensity = pattern.aoIntensity;
				newPattern.numOfColors = pattern.numOfColors;
				newPattern.id = pattern.id;
				newPattern.channelMap = pattern.channelMap;
				newPattern.channelMapPreview = pattern.channelMapPreview;
				newPattern.nameOfChannelMap = pattern.nameOfChannelMap;
				newPattern.unlocked = pattern.unlocked;
				newPattern.currentTile = pattern.currentTile;
				newPattern.startTile = pattern.startTile;

				newPattern.color1 = pattern.color1;
				
				// Colours beyond numOfColors are left as copied from the material. For example, a
				// two-colour pattern keeps the material's existing color3.
				if(newPattern.numOfColors >= 2)
				{
					newPattern.color2 = pattern.color2;
				}
				if(newPattern.numOfColors == 3)
				{
					newPattern.color3 = pattern.color3;
				}
				
				// The tile-size holder opens only when tiling is enabled and the pattern has more
				// than one colour.
				if(scrollMenagerSctipt.HAS_TILLING && pattern.numOfColors > 1)
				{
					menuMenagerScript.OpenTileHolder(true, pattern.currentTile);
				}
				else
				{
					menuMenagerScript.OpenTileHolder(false, 0);
				}
			}

		}
			
		// newPattern is non-null only in the material branch. Its idOfAccessory ties it to the
		// placed instance before it is assigned.
		if(newPattern != null)
		{
			
			if(GlobalVariables.currentAccessories != null)
			{
				newPattern.idOfAccessory = 
					GlobalVariables.currentAccessories.instantiateId;
				GlobalVariables.currentAccessories.SetRefToDressMaterial(newPattern);
			}
			else
			{
				GlobalVariables.dress.GetPartOfDress(GlobalVariables.typeOfDressPart).
					SetRefToDressMaterial(newPattern);	
			}
			// Rhinestone accessories skip the thumbnail refresh.
			if(GlobalVariables.typeOfAccessories != "Rhinestones")
			{
			scrollMenagerSctipt.RefreshPictursOnThumbs();
			}
		}
			
		}
	}

	/// <summary>
	/// Changes the tiling of the current material in place, not on a copy. It marks the diffuse for
	/// regeneration and hands the same object back so the owner applies it.
	/// </summary>
	public void ChangedTile(int value)
	{
		Pattern newPattern = null;
		
		// The target is the selected accessory when there is one, and otherwise the dress part
		// named by typeOfDressPart. This is the same rule that OnScrollItemClick uses.
		if(GlobalVariables.currentAccessories != null)
		{
			newPattern = GlobalVariables.currentAccessories.refToDressMat;
		}
		else
		{
			newPattern = GlobalVariables.dress.GetPartOfDress(
				GlobalVariables.typeOfDressPart).refToDressMat;
		}
		if(newPattern != null)
		{
			newPattern.currentTile = value;
			newPattern.generateDiffuse = true;
			newPattern.generateNormal = false;
		}
		
		if(GlobalVariables.currentAccessories != null)
		{
			GlobalVariables.currentAccessories.SetRefToDressMaterial(newPattern);
		}
		else
		{
			GlobalVariables.dress.GetPartOfDress(GlobalVariables.typeOfDressPart).
				SetRefToDressMaterial(newPattern);	
		}
		if(GlobalVariables.typeOfAccessories != "Rhinestones")
		{
			scrollMenagerSctipt.RefreshPictursOnThumbs();
		}
	}
	
	public void OnLockClick()
	{
		if(PlayerPrefs.HasKey("sound") && bool.Parse(PlayerPrefs.GetString("sound")))
		{
			GameObject.Find("ScriptsHolder").GetComponent<AudioSource>().Play();
		}
		
		// Plays the click sound under the same PlayerPrefs rule as OnScrollItemClick, then shows
		// alert 4 from MenuMenager.
		menuMenagerScript.ShowAlert(4);
	}
	
	/// <summary>
	/// Clears the current design before Parser rebuilds it from the saved item.
	/// </summary>
	public void OnLoadClick()
	{
		GlobalVariables.dress.RemoveDesign();
		
		Parser.GetCurrentDesign(saveItem);
		
		// The scroll manager records which item was loaded and that the load came from here,
		// before ModelMenager sets up its panel for that item.
		scrollMenagerSctipt.currentSaveItem = saveItem;
		scrollMenagerSctipt.fromLoad = true;
		GameObject.Find("ScriptsHolder").GetComponent<ModelMenager>().SetUpPanel(saveItem);
	}
}
}
