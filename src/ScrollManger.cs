/*
 * Builds and refreshes the game's scrollable UI lists: house elements, wall and floor materials,
 * clothes orders by store or category, ordered clothes in storage slots, level-up unlocks and
 * quests. Each list is built by cloning an inactive template child under that list's content
 * object. Clicks on those items go to popups and to the house and storage managers. Click handlers
 * check the player's level first, then ownership or learning state, and keep the chosen element,
 * material, order or slot in fields that other code reads back through the getters.
 * SetCurrentStorageShelf arms currentSlotId and ClickedOnOrder consumes and resets it;
 * ClickedOnEmptyRack arms a rack that the next click on an arrived order uses. The rebuild methods
 * destroy the previous clones first, and the focus helpers wait for the end of the frame before
 * moving the content panel.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using ScrollItemButique;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the selection state behind the scroll menus as plain fields, so it lasts only as long as
/// this component does.
/// </summary>
public class ScrollManger : MonoBehaviour {

	/// <summary>
	/// Key into GlobalVariables.dicOfListOfHouseElements. When the key is missing,
	/// RefreshElementScroll falls back to wall materials for "Walls" and to floor materials for any
	/// other value.
	/// </summary>
	string currentSelectedCategory;
	/// <summary>
	/// Category key into dicOfClothOredersByCategories, used when orders are sorted by category;
	/// GetCurrentSelectedClothForSelling also returns it.
	/// </summary>
	string currentSelectedCategoryForOrder;
	/// <summary>
	/// Store name used as the key into dicOfClothOredersByStores. It starts empty so that a
	/// category refresh with getFirstScrollItem set can fill it with the first store it lists.
	/// </summary>
	string currentSelectedStoreForOrder=string.Empty;

	ElementObject currentSelectedHouseElement;
	HouseMaterial currentSelectedHouseMaterial;
	/// <summary>
	/// Created on the first selection and then overwritten through SetValues, so a caller holding
	/// the returned reference sees later selections in the same object.
	/// </summary>
	ClothesOrder currentSelectedClothesOrder;
	StorageShelf currentSelectedStorageShelf;
	/// <summary>
	/// Storage slot picked from a free-slot tile. -1 means none, which makes ClickedOnOrder search
	/// for the first free slot itself.
	/// </summary>
	int currentSlotId=-1;

	/// <summary>
	/// Inactive template for quest buttons; its parent is the container that RefreshQuestScroll
	/// clears and refills.
	/// </summary>
	public GameObject questBtn;

	bool refreshedOrderCategoryScroll;
	bool refreshedElementCategoryScroll;
	/// <summary>
	/// When true, the category list shows one tile per category name instead of one per store, and
	/// the order list reads orders by category.
	/// </summary>
	bool sortOrdersByCat;
	public bool dontShowButtons;

	/// <summary>
	/// Brand sprites, matched to stores by comparing the sprite name with Store.nameOfthumb.
	/// </summary>
	public List<Sprite> listOfBrandTypes;

	/// <summary>
	/// Quest to reselect after RefreshQuestScroll rebuilds the list. When it matches no active
	/// quest, the first active quest is clicked instead.
	/// </summary>
	public Quest currentSelectedQuest;

	//ChageClothes
	Image currentSelectedStoreChangeClothes;

	//NativeAds
	public GameObject fbNative_elementScroll;
	/// <summary>
	/// Native ad templates for the element, learned-order and design scrolls. Each clone is
	/// parented under the same parent as its template.
	/// </summary>
	public GameObject fbNative_orderScroll;
	public GameObject fbNative_designClothesScroll;

	//ChangeClothes
	public void  SetCurrentSelectedStore(Image selection){
		currentSelectedStoreChangeClothes = selection;
	}
	public Image GetCurrentSelectedStore(){
		return currentSelectedStoreChangeClothes;
	}
	//end


	public void RefreshSubQuestsPanel(Quest tmpQuest)
	{
		// Quest buttons are siblings of the template, so the template's parent is searched; the
		// template itself is skipped by name.
		Transform parentOfQuests=questBtn.transform.parent;
		foreach(Transform qstBtn in parentOfQuests)
		{
			if(qstBtn.name!="ButtonForInstantiate")
			{
				ScrollItem item=qstBtn.GetComponent<ScrollItem> ();
				if(item!=null)
				{
					// Matches by reference, so only the button built for this exact Quest instance
					// refreshes its sub-quests.
					if(item.currentQuest==tmpQuest)
					{
						item.RefreshSubQuests ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Rack chosen by tapping an empty rack. While it is set, picking an arrived order places it
	/// directly on this rack instead of showing the rack arrows.
	/// </summary>
	ElementObject clickedOnEmptyRack;

	public void ClickedOnEmptyRack(GameObject rootOfRack)
	{
		// Set before the scroll is rebuilt and opened, because ClickedOnOrderedClothes reads it
		// when the player picks an arrived order.
		clickedOnEmptyRack = rootOfRack.GetComponent<ElementObjectInspector> ().element;
		RefreshOrderedClothesScroll ();
		SC.menuManager.OpenOrderedClothesScroll (true);
	}

	public void DontShowButtons()
	{
		dontShowButtons = true;
	}

	public void SetCurrentSelectedCategory(string cat)
	{
		currentSelectedCategory = cat;
	}

	public void SetCurrentSelectedHouseElement(ElementObject el)
	{
		currentSelectedHouseElement = el;
		if (el != null) {
			// Each placement takes a fresh id from the global counter and writes it onto the
			// passed element before instantiation. The counter is incremented before use, so the
			// first placement gets the counter's start value plus one.
			GlobalVariables.idForInitialize++;
			el.id = GlobalVariables.idForInitialize;
			// isHouseElement chooses between floor placement and wall placement.
			if (el.isHouseElement) {
				SC.houseManager.InstantiateHouseElement (currentSelectedHouseElement);
			} else {
				SC.houseManager.InstantiateWallHouseElement (currentSelectedHouseElement);
			}
		}
	}

	public void ClickedOnHouseObject(ElementObject el)
	{
		// A locked element only shows the level-requirement popup with its unlock level. The
		// edit-color button is hidden in both branches.
		if (el.unlockAfterLvl > ExperienceManager.Instance.Level) {
			SC.popUpManager.ShowPopWithQuestion(1, el.unlockAfterLvl.ToString(),false,true);
		} else {
			SC.scrollManger.SetCurrentSelectedHouseElement (el);
			SC.houseManager.ShowGrid (true);
		}
		SC.menuManager.ShowEditElementColorAllBtn (false);
	}

	public void ClickedOnHouseMaterial(HouseMaterial mat)
	{
		// Stored before the level check so that the popups below can read the material through
		// GetCurrentSelectedHouseMaterial.
		SetCurrentSelectedHouseMaterial (mat);
		if (currentSelectedHouseMaterial.unlockAfterLvl > ExperienceManager.Instance.Level) {
			SC.popUpManager.ShowPopWithQuestion (1, currentSelectedHouseMaterial.unlockAfterLvl.ToString(),false,true);
		} else {

			bool buyThisMat = false; 
			// Floors are looked up in the unlocked floor list and every other category in the
			// unlocked wall list, both by XML_ID. buyThisMat ends up true when the material is
			// already owned.
			if (currentSelectedHouseMaterial.category == "Floors") {
				if (GlobalVariables.house.unlockedFloorMaterials.Contains(mat.XML_ID)) {
					buyThisMat = true;
				}
			} else {
				if (GlobalVariables.house.unlockedWallMaterials.Contains(mat.XML_ID)) {
					buyThisMat = true;
				}
			}

			// Not owned yet: a purchase popup is shown with a thumbnail path built from category
			// and XML_ID, for example "Thumbs/Wall_12" for wall material 12.
			if (!buyThisMat) {
				string matPath = string.Empty;
				if (currentSelectedHouseMaterial.category == "Floors") {
					matPath = "Thumbs/FloorCell_" + currentSelectedHouseMaterial.XML_ID;
				} else {
					matPath = "Thumbs/Wall_" + currentSelectedHouseMaterial.XML_ID;
				}
				SC.scrollManger.SetCurrentSelectedHouseMaterial (currentSelectedHouseMaterial);
				SC.popUpManager.ShowPopupBuyMaterial (14, currentSelectedHouseMaterial.price, true, true, matPath, true, false);

			} else {

				SC.scrollManger.SetCurrentSelectedHouseMaterial (currentSelectedHouseMaterial);
				SC.houseManager.editMaterial = true;
				// An owned floor enters cell-by-cell editing with the grid shown. An owned wall
				// closes the element scroll, is applied to the main room, and then a question
				// popup follows.
				if (currentSelectedHouseMaterial.category == "Floors") {
					SC.editElementManager.FindFloorCell (false);
					SC.houseManager.ShowGrid (true);
					SC.menuManager.ShowEditElementColorAllBtn (true);
					SC.menuManager.ShowAllButtonsInIngameMenu (false);
				} else {
					SC.menuManager.OpenElementScroll (false);
					GlobalVariables.house.currentSelectedRoom = GlobalVariables.house.mainRoom;
					SC.materialManager.ChangeRoomMaterial ();
					SC.popUpManager.ShowMatPopWithQuestion(10,string.Empty,true,true,string.Empty);
				}
			}
		}
	}
		
	//OrderedClothes
	public void ClickedOnOrderedClothes(ClothesOrder or)
	{
		// Handles three cases: the order is still on its way; it has arrived and a rack is already
		// chosen; or it has arrived with no rack chosen. In the last case, storage holds the order
		// until the player taps one of the racks marked by arrows.
		ClothesOrder cl = or;
		if (!cl.arrived) {
			SC.scrollManger.SetCurrentSelectedClothesOrder (cl);
			float tmpTime = (float)DateTime.Now.Subtract (or.orderedTime).TotalSeconds;
			// procent is the fraction of waiting time left and scales the skip price. Example: 600
			// s total with 150 s elapsed gives 0.75, so a buyPrice of 40 costs 30 to skip, and
			// rTimeInSec is 449.
			float procent = ((or.numOfSecToFinishOrder - tmpTime) / or.numOfSecToFinishOrder);
			float rTimeInSec = or.numOfSecToFinishOrder - tmpTime - 1;
			// The skip popup is offered only after the tutorial is finished and only while time
			// remains; otherwise the click shows nothing.
			if (SC.tutorialManager.IsFinished() == true) {
				if (rTimeInSec > 0) {
					SC.popUpManager.ShowPopupSkipWaiting (6, Mathf.RoundToInt (or.buyPrice * procent), true, false, string.Empty, true, rTimeInSec);
				}
			}
		}else if(clickedOnEmptyRack!=null){
			SC.storageManager.storageGirl.SetOrderEndElement (or, clickedOnEmptyRack);
		
			// Cleared right after use, so the next arrived order falls back to the rack-arrow
			// flow.
			clickedOnEmptyRack = null;
			SC.menuManager.OpenOrderedClothesScroll (false);

		}else {
			SC.storageManager.SetClothesOrderForSettingOnRack (cl);
			SC.menuManager.OpenOrderedClothesScroll (false);
			SC.menuManager.ShowArrowsOnRacks (true);
		}
	}

	//OrderClothes
	public void ClickedOnOrder(ClothesOrder or)
	{
		ClothesOrder cl = or;
		// Orders above the player's level only show the level-requirement popup.
		if (cl.level > ExperienceManager.Instance.Level) {
			SC.popUpManager.ShowPopWithQuestion (3, cl.level.ToString(),false,true);
		} else {
			SC.scrollManger.SetCurrentSelectedClothesOrder(cl);

			string thumbPath = "OrderThumbs/" + cl.category + "/Order_" + cl.XML_ID;

			// An unlearned order either offers learning or, while learning runs, offers to skip
			// the remaining time. That skip price is scaled by the fraction left, the same way as
			// for deliveries.
			if (cl.learned == false) {
				if (cl.learning == false) {

					SC.popUpManager.ShowPopWithQuestionAndTexture (5, string.Empty, true, true, thumbPath);
				} else {
					float tmpTime = (float)DateTime.Now.Subtract (cl.startLearning).TotalSeconds;
					float procent = ((cl.timeForLearning - tmpTime) / cl.timeForLearning);
					float rTimeInSec = cl.timeForLearning - tmpTime - 1;
					if (SC.tutorialManager.IsFinished() == true) {
						if (rTimeInSec > 0) {
							SC.popUpManager.ShowPopupSkipWaiting (7, Mathf.RoundToInt (cl.learningPrice * procent), true, false, thumbPath, true, rTimeInSec);
						}
					}
				}
			} else {

				// While a human is being edited, a learned order goes to a dressing question
				// instead of the purchase flow.
				if (SC.humanManager.editHuman) {
					
					SC.popUpManager.ShowPopWithQuestionAndTexture(8,cl.nameOfOrder, true,true,thumbPath);

				} else {
					
					// Buying needs at least one free storage slot. Otherwise a message popup is
					// shown and no slot is assigned.
					if (SC.storageManager.GetNumberOfFreeSlots () > 0) {

						// No slot was picked from a free-slot tile, so the code takes the lowest
						// unlocked slot index that no stored order uses. Example: 4 unlocked slots
						// with orders in slots 0 and 2 give index 1.
						if (SC.scrollManger.GetCurrentSlotId () == -1) {
							bool foundFreeSlot = false;
							int index=-1;

							for (int i = 0; i < SC.storageManager.numOfUnlockedSlots; i++) 
							{
								if(!foundFreeSlot)
								{
									bool isFree=true;
									foreach(ClothesOrder nextCl in SC.storageManager.listOfOrderedClothesInStorage)
									{
										if(nextCl.slotId==i)
										{
											isFree=false;
										}
									}
									if(isFree)
									{ foundFreeSlot=true;
										index=i;
										}
								}
							}
							if(foundFreeSlot)
							{
							if (index != -1) {
							
								// The slot is written onto the passed order object itself and then
								// copied into the current selection.
								cl.slotId = index;
								SC.scrollManger.SetCurrentSelectedClothesOrder (cl);
							}
								}
						} else {
							// A slot was picked in the ordered-clothes scroll. It goes to this
							// order, and any stored entry with the same id, store and slot is
							// overwritten with the order's values.
							cl.slotId = GetCurrentSlotId ();
							SC.scrollManger.SetCurrentSelectedClothesOrder (cl);
							int tmpSlotId = SC.scrollManger.GetCurrentSlotId ();
							if (tmpSlotId != -1) {
								int index2 = -1;
								for (int i = 0; i < SC.storageManager.listOfOrderedClothesInStorage.Count; i++) {
									if (SC.storageManager.listOfOrderedClothesInStorage [i].id == cl.id
									    && SC.storageManager.listOfOrderedClothesInStorage [i].idOfStore == cl.idOfStore
									    && cl.slotId == SC.storageManager.listOfOrderedClothesInStorage [i].slotId) {
										index2 = i;
									}
								}

								if (index2 != -1) {
									SC.storageManager.listOfOrderedClothesInStorage [index2].SetValues (cl);
								}
								// Reset so the next order falls back to the free-slot search.
								SC.scrollManger.SetSlotId (-1);
							}
						}
						// The purchase popup is shown after either slot path whenever at least one
						// slot is free.
						string tmpThumbPath = "OrderThumbs/" + cl.category + "/Order_" + cl.XML_ID;
						SC.popUpManager.ShowPopupBuyMaterial (2, cl.buyPrice, true, true,tmpThumbPath,true,false);
				
					} else {
						SC.popUpManager.ShowPopWithMessage (9);
					}
				}
			}
		}
	}

	public void SetCurrentSelectedHouseMaterial(HouseMaterial el)
	{
		currentSelectedHouseMaterial = el;
	}
	/// <summary>
	/// Keeps one ClothesOrder instance and fills it through SetValues, instead of keeping the
	/// caller's reference.
	/// </summary>
	public void SetCurrentSelectedClothesOrder(ClothesOrder or)
	{
		if (currentSelectedClothesOrder == null)
			currentSelectedClothesOrder = new ClothesOrder ();

		currentSelectedClothesOrder.SetValues (or);
	}

	public void SetSortOrderByCat(bool cat)
	{
		// Switching the mode rebuilds the category list at once.
		sortOrdersByCat = cat;
		RefreshOrdersCategoryScroll ();
	}

	/// <summary>
	/// Stores the shelf and the slot chosen from a free-slot tile; ClickedOnOrder later consumes
	/// the slot and resets it to -1.
	/// </summary>
	public void SetCurrentStorageShelf(StorageShelf s, int currentSlotId)
	{
		currentSelectedStorageShelf = s;
		this.currentSlotId = currentSlotId;
	}

	public void SetSlotId(int tmpId)
	{
		currentSlotId = tmpId;
	}
	public StorageShelf GetCurrentStorageShelf()
	{
		return currentSelectedStorageShelf;
	}
	public int GetCurrentSlotId()
	{
		return currentSlotId;
	}
	public bool GetSortOrderByCat()
	{
		return sortOrdersByCat;
	}

	public void SetCurrentSelectedCategoryForOrder(string cat)
	{
		currentSelectedCategoryForOrder = cat;
	}
	public void SetCurrentSelectedStoreForOrder(string storeName)
	{
		currentSelectedStoreForOrder = storeName;
	}
	public string GetCurrentSelectedStoreForOrder()
	{
		return currentSelectedStoreForOrder;
	}

	/// <summary>
	/// Returns the order category key, not a store name.
	/// </summary>
	public string GetCurrentSelectedClothForSelling(){
		return currentSelectedCategoryForOrder;
	}
	public ClothesOrder GetCurrentSelectedClothesOrder()
	{
		return currentSelectedClothesOrder;
	}
	public HouseMaterial GetCurrentSelectedHouseMaterial()
	{
		return currentSelectedHouseMaterial;
	}
	//MATGEN
	public void SetCurrentSelectedElementForMatGen(ElementObject tmpObj)
	{
		// Sets the element without the id stamp and instantiation that
		// SetCurrentSelectedHouseElement performs.
		currentSelectedHouseElement = tmpObj;
	}
	public ElementObject GetCurrentSelectedElementObject()
	{
		return currentSelectedHouseElement;
	}

	public void RefreshElementCategoryScroll()
	{
	}

	/// <summary>
	/// Rebuilds a category list under root. It adds one tile per category name when sortOrdersByCat
	/// is set; otherwise it adds one per store that passes the level filter chosen by
	/// designedClothes. getFirstScrollItem fills an empty store selection with the first store
	/// listed.
	/// </summary>
	public void RefreshOrdersCategoryScrollTemplate(Transform root,bool getFirstScrollItem,bool designedClothes)
	{
		// Every child except the template is destroyed. Unity destroys objects at the end of the
		// frame, so the old tiles still exist while the new ones are added.
		foreach (Transform child in root) {
			if (child.name != "ButtonForInstantiate") {
				Destroy (child.gameObject);
			}
		}

		GameObject btnInst = root.Find ("ButtonForInstantiate").gameObject;

		if (sortOrdersByCat) {
			
			foreach (string name in GlobalVariables.namesOfOrderCategoryNames) {
				GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);

				tmpBtn.GetComponent<ScrollItem> ().SetCurrentOrderCategory (name);
				tmpBtn.name = name;
				tmpBtn.SetActive (true);
				tmpBtn.transform.SetParent (root);
				tmpBtn.transform.localScale = Vector3.one;
			}
		} else {

			foreach (Store st in GlobalVariables.listOfStores) 
			{
				// Without designedClothes, a store is listed when any of its orders is at or below
				// the player's level. With it, a store is listed only when such an order is also
				// learned.
				if ((!designedClothes && HasOrdersHigherLevelThenCurrent(st.nameOfStore)) || (designedClothes && HasDesginedClothesHigherLevelThenCurrent(st.nameOfStore))) {
					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);

					tmpBtn.GetComponent<ScrollItem> ().SetCurrentOrderStore (st.nameOfStore);


					for (int i = 0; i < listOfBrandTypes.Count; i++) 
					{
						// The logo sits at a different depth in the two button layouts, so the
						// lookup path depends on designedClothes.
						if (listOfBrandTypes [i].name == st.nameOfthumb) 
						{
							if (designedClothes) 
							{
								//for tutorial "OrderClothes"
								tmpBtn.transform.Find ("BrandBag").Find ("brandLogo").GetComponent<Image> ().sprite = listOfBrandTypes [i];
								// During the OrderClothes tutorial step, the hand moves to each
								// store tile that has a matching brand sprite, so it ends on the
								// last one built.
								if (!SC.tutorialManager.IsFinished () &&
								    SC.tutorialManager.ReturnCurrentState () == TutorialState.OrderClothes ) {
									SC.tutorialManager.SetTutHandTo (tmpBtn.transform, new Vector3 (0, 0, 80));
									SC.tutorialManager.orderClothesMenu.IsOpen = false;
								}
						
							} else 
							{
								tmpBtn.transform.Find ("Image").Find ("BrandBag").Find ("brandLogo").GetComponent<Image> ().sprite = listOfBrandTypes [i];

							}
				
						}
				
					}


					// Only fills an empty selection, so a store chosen earlier survives the
					// rebuild.
					if (getFirstScrollItem) {
						if (currentSelectedStoreForOrder == string.Empty) {
							currentSelectedStoreForOrder = st.nameOfStore;
						}
					}
					tmpBtn.name = st.nameOfStore;

					tmpBtn.SetActive (true);
					tmpBtn.transform.SetParent (root);
					tmpBtn.transform.localScale = Vector3.one;
				}
			}

		}
	}
	/// <summary>
	/// Returns true when at least one of the store's orders is at or below the current level and
	/// learned. The store name must be a key of dicOfClothOredersByStores, or the lookup throws.
	/// </summary>
	public bool HasDesginedClothesHigherLevelThenCurrent(string storeName)
	{
		int currentLvl = ExperienceManager.Instance.Level;
		int numClothesUnderCurrentLvl = 0;
		foreach(ClothesOrder cl in GlobalVariables.dicOfClothOredersByStores[storeName])
		{
			if (cl.level <= currentLvl && cl.learned == true) {
				numClothesUnderCurrentLvl++;
			}
		}
		if (numClothesUnderCurrentLvl > 0)
			return true;

		return false;
	}
	/// <summary>
	/// Returns true when any of the store's orders is at or below the current level. The same key
	/// requirement applies.
	/// </summary>
	public bool HasOrdersHigherLevelThenCurrent(string storeName)
	{
		int currentLvl = ExperienceManager.Instance.Level;
		bool hasHigherOrder = false;
		foreach(ClothesOrder cl in GlobalVariables.dicOfClothOredersByStores[storeName])
		{
			if (cl.level <= currentLvl) {
				hasHigherOrder = true;
			}
		}
		return hasHigherOrder;
	}
	int scrollId;
	bool focus=false;
	/// <summary>
	/// Arms a one-time vertical focus that the next RefreshStoreClothesChangeClothes performs.
	/// </summary>
	public void FocusScrollElementChangeClothes(int scrollId)
	{
		this.scrollId = scrollId;
		focus = true;
	}
	public void RefreshStoreClothesChangeClothes()
	{
		//set selection:
		Transform currentSelectedStoreParent=SC.menuManager.ordersCategoryScrollChangeClothes.transform.Find("ScrollRect").Find("Holder").Find("Content").transform;
		// Simulates a click on the active category tile whose store matches the current store, so
		// that store's orders are shown.
		foreach (Transform child in currentSelectedStoreParent) {
			Debug.Log ("child " + child.name);
			if (child.gameObject.activeSelf &&
			    child.GetComponent<ScrollItem> ().currentOrderStore == currentSelectedStoreForOrder) {
				child.GetComponent<ScrollItem> ().OnCurrentOrderCategoryClickChangeClothes ();

			}

		}
		// The focus runs after that click and the flag is then cleared, so each arm produces one
		// focus.
		if (focus) {
			FocusScrollToElementVertical (scrollId, SC.menuManager.ordersScrollChangeClothes.transform.Find ("ScrollRect").GetComponent<ScrollRect> ());
			focus = false;
		}
		
	}

	public void RefreshOrdersCategoryScrollChangeClothes()
	{
		Transform root =SC.menuManager.ordersCategoryScrollChangeClothes.transform.Find("ScrollRect").Find("Holder").Find("Content").transform;
		// Stores are listed when they have any order within the level, and the first one becomes
		// the selection if none is set.
		RefreshOrdersCategoryScrollTemplate (root, true,false);

	}

	public void RefreshOrdersCategoryScroll()
	{
		Transform root =SC.menuManager.ordersCategoryScroll.transform.Find("ScrollRect").Find("Holder").Find("Content").transform;
		// Stores are listed only when they have learned orders within the level; the store
		// selection is left unchanged.
		RefreshOrdersCategoryScrollTemplate (root,false,true);
	}

	public void FocusScrollToElement(int indexForFocus,ScrollRect scroll)
	{
		StartCoroutine (FocusScrollToElementCorutine (indexForFocus, scroll));
	}

	/// <summary>
	/// Waits for the end of the frame so layout has sized the tiles before their positions are
	/// read.
	/// </summary>
	IEnumerator FocusScrollToElementCorutine(int indexForFocus,ScrollRect scroll)
	{
		yield return new WaitForEndOfFrame ();
		// The first child of the ScrollRect's first child is treated as the content panel, and it
		// must carry a HorizontalLayoutGroup.
		RectTransform contentPanel= scroll.transform.GetChild(0).GetChild(0).transform as RectTransform;
		RectTransform target=null;
		int indexInScroll=0;
		int i = 0;

		// i counts only active children, so it matches the visible order. The item type comes from
		// the first non-null of element, material, order and ordered clothes, and a later tile
		// with the same XML_ID wins.
		foreach (Transform child in contentPanel.transform) {
			if (child.gameObject.activeSelf) {
				ScrollItem item = child.GetComponent<ScrollItem> ();
				if (item != null) {
					if (item.currentHouseElement != null) {
						if (item.currentHouseElement.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					} 
					else if (item.currentHouseMaterial != null) {
						if (item.currentHouseMaterial.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					}else if (item.currentOrder != null) {
						if (item.currentOrder.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					}else if (item.currentOrderedClothes != null) {
						if (item.currentOrderedClothes.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					}


				}
				i++;
			}
		}


		Vector2 posOfTarget=new Vector2();
		float spaceing=contentPanel.GetComponent<HorizontalLayoutGroup>().spacing;
		RectOffset padding=contentPanel.GetComponent<HorizontalLayoutGroup>().padding;
		if (target != null) {
			// Moves the content left by whole tile steps. Example: width 100, spacing 10, left
			// padding 20 and index 3 give -(110*3) - 20 + 5 = -345. Nothing moves when no tile
			// matches.
			posOfTarget.x = (((target.rect.width + spaceing) * indexInScroll) * -1) - padding.left+spaceing/2;
			contentPanel.anchoredPosition = posOfTarget;
		}
	}
	public void FocusScrollToElementVertical(int indexForFocus,ScrollRect scroll)
	{
		StartCoroutine (FocusScrollToElementVerticalCorutine (indexForFocus, scroll));
	}

	IEnumerator FocusScrollToElementVerticalCorutine(int indexForFocus,ScrollRect scroll)
	{
		yield return new WaitForEndOfFrame ();
		// Same lookup as the horizontal version, but the content panel must carry a
		// GridLayoutGroup.
		RectTransform contentPanel= scroll.transform.GetChild(0).GetChild(0).transform as RectTransform;
		RectTransform target=null;
		int indexInScroll=0;
		int i = 0;

		foreach (Transform child in contentPanel.transform) {

			if (child.gameObject.activeSelf) {
				
				ScrollItem item = child.GetComponent<ScrollItem> ();

				if (item != null) {
					if (item.currentHouseElement != null) {
						if (item.currentHouseElement.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					} 
					else if (item.currentHouseMaterial != null) {
						if (item.currentHouseMaterial.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					}else if (item.currentOrder != null) {
						if (item.currentOrder.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					}else if (item.currentOrderedClothes != null) {
						if (item.currentOrderedClothes.XML_ID == indexForFocus) {
							indexInScroll = i;
							target = child as RectTransform;
						}
					}

				}
				i++;
			}
		}
		Vector2 posOfTarget=new Vector2();
		float spaceing=contentPanel.GetComponent<GridLayoutGroup>().spacing.y;
		RectOffset padding=contentPanel.GetComponent<GridLayoutGroup>().padding;
		int count=contentPanel.GetComponent<GridLayoutGroup>().constraintCount;
		if (target != null) {
			// The row is indexInScroll / constraintCount in integer division. Example: height 200,
			// spacing 20, top padding 10, index 7 and 3 columns give row 2 and 440 - 10 + 10 =
			// 440.
			posOfTarget.y = (((target.rect.height + spaceing) * (Mathf.RoundToInt (indexInScroll/count)))) - padding.top+spaceing/2;
			contentPanel.anchoredPosition = posOfTarget;
		}
		Debug.Log ("NAME OF SCROLL " + posOfTarget.y);
	}

	/// <summary>
	/// Waits two frames before toggling the fitter, which lets layout run with the fitter's current
	/// state first.
	/// </summary>
	IEnumerator DisableContentSizeFitter(ContentSizeFitter fitter,bool enable)
	{
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		fitter.enabled = enable;
	}

	/// <summary>
	/// Returns the highest unlock level to show. The list is walked in order, each change to a new
	/// locked level counts once, and the walk stops after showNextLockedElements levels. Example:
	/// level 3, unlock levels 1,2,4,4,5,7 and a limit of 2 give 5. With nothing locked, it returns
	/// the current level.
	/// </summary>
	int ReturnMaxLevel(List<ElementObject> tmpList)
	{
		int numberOfElements = 0;
		int currentLevel = 0;
		foreach (ElementObject el in tmpList) {
			if (el.unlockAfterLvl > ExperienceManager.Instance.Level) {
				// Compares only with the previous locked level, so a level that reappears after a
				// different one is counted again.
				if (currentLevel != el.unlockAfterLvl) {
					currentLevel = el.unlockAfterLvl;
					numberOfElements++;
				}
			}
			if (numberOfElements == GlobalVariables.showNextLockedElements)
				break;
		}
		if (currentLevel == 0) {
			currentLevel = ExperienceManager.Instance.Level;
		}
		return currentLevel;
	}
	/// <summary>
	/// Same rule, applied to materials.
	/// </summary>
	int ReturnMaxLevel(List<HouseMaterial> tmpList)
	{
		int numberOfElements = 0;
		int currentLevel = 0;
		foreach (HouseMaterial el in tmpList) {
			if (el.unlockAfterLvl > ExperienceManager.Instance.Level) {
				if (currentLevel != el.unlockAfterLvl) {
					currentLevel = el.unlockAfterLvl;
					numberOfElements++;
				}
			}
			if (numberOfElements == GlobalVariables.showNextLockedElements)
				break;
		}
		if (currentLevel == 0) {
			currentLevel = ExperienceManager.Instance.Level;
		}
		return currentLevel;
	}
	/// <summary>
	/// Same rule, using the order level instead of unlockAfterLvl.
	/// </summary>
	int ReturnMaxLevel(List<ClothesOrder> tmpList)
	{
		int numberOfElements = 0;
		int currentLevel = 0;
		foreach (ClothesOrder el in tmpList) {
			if (el.level > ExperienceManager.Instance.Level) {
				if (currentLevel != el.level) {
					currentLevel = el.level;
					numberOfElements++;
				}
			}
			if (numberOfElements == GlobalVariables.showNextLockedElements)
				break;
		}
		if (currentLevel == 0) {
			currentLevel = ExperienceManager.Instance.Level;
		} 
		return currentLevel;
	}
	public void RefreshElementScroll()
	{
		Debug.Log ("RefreshElementScroll");

		Transform root =SC.menuManager.elementScroll.transform.Find("ScrollRect").Find("Holder").Find("Content").transform;
		foreach (Transform child in root) 
		{
			// Only the template and the named ad template are kept; every other child of root is
			// destroyed.
			if (child.name != "ButtonForInstantiate" && child.name!="NativeAd_elementsScroll") {
				Destroy (child.gameObject);
			}
		}

		GameObject btnInst = root.Find ("ButtonForInstantiate").gameObject;
		int indexForNativeAd = 0;
		// Categories missing from the element dictionary are treated as material lists.
		if (GlobalVariables.dicOfListOfHouseElements.ContainsKey (currentSelectedCategory)) {
			
			foreach (ElementObject el in GlobalVariables.dicOfListOfHouseElements[currentSelectedCategory]) {
				// The MaterialGenerator scene lists every element. Otherwise the list stops at
				// ReturnMaxLevel, so elements of the next few locked levels also appear.
				if (SceneManager.GetActiveScene ().name == "MaterialGenerator"  ||
				    (ExperienceManager.Instance != null && el.unlockAfterLvl <= ReturnMaxLevel (GlobalVariables.dicOfListOfHouseElements [currentSelectedCategory])))
				{
					

					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);




				
					tmpBtn.GetComponent<ScrollItem> ().SetCurrentHouseElement (el);
					tmpBtn.SetActive (true);
					tmpBtn.transform.SetParent (root);
					tmpBtn.transform.localScale = Vector3.one;
					//for tutorial "SetRack"
					if (currentSelectedCategory == "Racks") {
						if (!SC.tutorialManager.IsFinished () &&
						    SC.tutorialManager.ReturnCurrentState () == TutorialState.SetRack &&
						    el.unlockAfterLvl == 1) {
							SC.tutorialManager.SetTutHandTo (tmpBtn.transform, new Vector3 (180, 0, 240));
						}
					}


					// An ad follows the item at each nonzero multiple of stepForNativeAds, unless
					// the RemoveAds key exists. Example: a step of 5 puts ads after the 6th and
					// 11th items.
					if (indexForNativeAd >= GlobalVariables.stepForNativeAds &&
						indexForNativeAd % GlobalVariables.stepForNativeAds == 0 && !PlayerPrefs.HasKey ("RemoveAds")) {

						GameObject tmpAD = GameObject.Instantiate (fbNative_elementScroll);
						if (tmpAD != null) {
							tmpAD.transform.SetParent (fbNative_elementScroll.transform.parent, false);
							tmpAD.transform.localScale = new Vector3 (1, 1, 1);
							tmpAD.SetActive (true);
						}
					}

					indexForNativeAd++;
				}
			}
		} else {
			List<HouseMaterial> tmpList = null;
			if (currentSelectedCategory == "Walls") {
				tmpList = GlobalVariables.listOfWallMaterials;
			} else {
				tmpList = GlobalVariables.listOfFloorMaterials;
			}

			foreach (HouseMaterial el in tmpList) {
				if (SceneManager.GetActiveScene ().name == "MaterialGenerator" ||
				    (ExperienceManager.Instance != null && el.unlockAfterLvl <= ReturnMaxLevel (tmpList))) {
					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);

					tmpBtn.GetComponent<ScrollItem> ().SetCurrentHouseMaterial (el);
					tmpBtn.SetActive (true);
					tmpBtn.transform.SetParent (root);
					tmpBtn.name = el.category + "_" + el.XML_ID;
					tmpBtn.transform.localScale = Vector3.one;
					// Links the material back to its tile.
					el.refToScrollItem = tmpBtn;


					if (indexForNativeAd >= GlobalVariables.stepForNativeAds &&
						indexForNativeAd % GlobalVariables.stepForNativeAds == 0 && !PlayerPrefs.HasKey ("RemoveAds")) {

						GameObject tmpAD = GameObject.Instantiate (fbNative_elementScroll);
						if (tmpAD != null) {
							tmpAD.transform.SetParent (fbNative_elementScroll.transform.parent, false);
							tmpAD.transform.localScale = new Vector3 (1, 1, 1);
							tmpAD.SetActive (true);
						}
					}
				
					indexForNativeAd++;
				}
			}
		}
	}

	public void RefreshLevelUpScroll()
	{
		// Lists the orders and house elements that unlock at exactly the current level. Every
		// store must have an entry in dicOfClothOredersByStores.
		int level = ExperienceManager.Instance.Level;
		Transform root = SC.menuManager.levelUpScroll.transform.Find ("ScrollRect").Find ("Holder").Find ("Content").transform;
		GameObject btnInst = root.Find ("BtnForInstantiate").gameObject;
		//clear
		foreach (Transform tr in root) {
			if (tr.name != "BtnForInstantiate") {
				Destroy (tr.gameObject);
			}
		}
		foreach (Store tmpStore in GlobalVariables.listOfStores) {
			foreach (ClothesOrder cl in GlobalVariables.dicOfClothOredersByStores[tmpStore.nameOfStore]) {
				if (cl.level == level) {
					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);

					string tmpPath = "OrderThumbs/" + cl.category + "/Order_" + cl.XML_ID;
					tmpBtn.GetComponent<LazyLoadManager> ().SetPathForImage (tmpPath);
					tmpBtn.SetActive (true);
					tmpBtn.transform.SetParent (root);
					tmpBtn.transform.localScale = Vector3.one;
				}
			}
		}
		foreach(string key in GlobalVariables.dicOfListOfHouseElements.Keys)
		{
			foreach (ElementObject el in GlobalVariables.dicOfListOfHouseElements[key]) {
				if (el.unlockAfterLvl == level) {
					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);
					// The thumbnail path joins the model name and XML_ID, in the same form as the
					// tile name.
					string tmpPath = "Thumbs/" + el.refToModel.name + "_" + el.XML_ID;
					tmpBtn.GetComponent<LazyLoadManager> ().SetPathForImage (tmpPath);
					tmpBtn.SetActive (true);
					tmpBtn.transform.SetParent (root);
					tmpBtn.transform.localScale = Vector3.one;
					tmpBtn.name = el.refToModel.name + "_" + el.XML_ID;
				}

			}
		}
	
	}

	/// <summary>
	/// Rebuilds the order list under root. With onlyLearned, it shows learned orders within the
	/// level and spaces ads regularly; without it, it shows all orders up to ReturnMaxLevel and
	/// alternates the ad spacing.
	/// </summary>
	public void RefreshOrdersScrollTemplate(Transform root,bool onlyLearned)
	{
		// Only active children are destroyed, so the inactive template stays.
		foreach (Transform child in root) {
			if (child.gameObject.activeSelf) {
				Destroy (child.gameObject);
			}
		}
		GameObject btnInst = root.Find ("ButtonForInstantiate").gameObject;

		//NativeAds

		int indexForNativeAd = 0;
		// Starting at 7 shifts where ads fall. Example: with a step of 5, the counts 7, 8, 9 and
		// 10 belong to the first four learned items, so the first ad follows the fourth.
		if (onlyLearned)
			indexForNativeAd = 7;
		else
			indexForNativeAd = 0;

		int indexOfRepeat = 0;

		if (sortOrdersByCat) {
			// In category mode onlyLearned is not applied and no ads are added.
			int maxLevel = ReturnMaxLevel (GlobalVariables.dicOfClothOredersByCategories [currentSelectedCategoryForOrder]);
			foreach (ClothesOrder cl in GlobalVariables.dicOfClothOredersByCategories[currentSelectedCategoryForOrder]) {
				if (cl.level <= ExperienceManager.Instance.Level || (ExperienceManager.Instance != null && cl.level <= maxLevel)) {
					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);
					tmpBtn.GetComponent<ScrollItem> ().SetCurrentOrder (cl);
					tmpBtn.SetActive (true);
					tmpBtn.transform.SetParent (root);
					tmpBtn.transform.localScale = Vector3.one;
					cl.refToScrollItem = tmpBtn;
				}
			}
		} else {
			Debug.Log (currentSelectedStoreForOrder);
			// The store must be a key of dicOfClothOredersByStores. The sorted copy leaves the
			// stored list in its original order.
			List<ClothesOrder> list = GlobalVariables.dicOfClothOredersByStores [currentSelectedStoreForOrder];

			//Ordres the list by it's level
			list=list.OrderBy (o => o.level).ToList ();

			int maxLevel = ReturnMaxLevel (list);
			foreach (ClothesOrder tmpOrder in list) {
				if (onlyLearned) {
					if (tmpOrder.level <= ExperienceManager.Instance.Level && tmpOrder.learned == true) {
						GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);
						tmpBtn.GetComponent<ScrollItem> ().SetCurrentOrder (tmpOrder);
						tmpBtn.SetActive (true);
						tmpBtn.transform.SetParent (root);
						tmpBtn.transform.localScale = Vector3.one;
						tmpOrder.refToScrollItem = tmpBtn;
						//for tutorial "OrderClothes"
						if (!SC.tutorialManager.IsFinished () &&
						    SC.tutorialManager.ReturnCurrentState () == TutorialState.OrderClothes &&
						    tmpOrder.level == 1) {
							SC.tutorialManager.SetTutHandTo (tmpBtn.transform, new Vector3 (0, 0, 80));
							SC.tutorialManager.orderClothesMenu.IsOpen = false;
						}
					
	
						if (indexForNativeAd >= GlobalVariables.stepForNativeAds &&
							indexForNativeAd % GlobalVariables.stepForNativeAds == 0 && !PlayerPrefs.HasKey ("RemoveAds")) {
						
							GameObject tmpAD = GameObject.Instantiate (fbNative_orderScroll);
							if (tmpAD != null) {
								tmpAD.transform.SetParent (fbNative_orderScroll.transform.parent, false);
								tmpAD.transform.localScale = new Vector3 (1, 1, 1);
								tmpAD.SetActive (true);
							}
						}

						indexForNativeAd++;
					}
				} else {
					// The modulus switches between 7 and 8 each time an ad is actually placed.
					int indexAd;
					if (indexOfRepeat % 2 == 0) {
						indexAd = 7;
					} else {
						indexAd = 8;
					}

					if (tmpOrder.level <= ExperienceManager.Instance.Level || (ExperienceManager.Instance != null && tmpOrder.level <= maxLevel)) {
						GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);
						tmpBtn.GetComponent<ScrollItem> ().SetCurrentOrder (tmpOrder);
						tmpBtn.SetActive (true);
						tmpBtn.transform.SetParent (root);
						tmpBtn.transform.localScale = Vector3.one;
						tmpOrder.refToScrollItem = tmpBtn;

						//for tutorial "DesignCloth"
						if (!SC.tutorialManager.IsFinished () &&
						    SC.tutorialManager.ReturnCurrentState () == TutorialState.DesignCloth &&
						    tmpOrder.level == 1) {
							SC.tutorialManager.SetTutHandTo (tmpBtn.transform, new Vector3 (180, 0, 240));
						}

						// The counter starts at 0, so an ad follows the first item. Example: ads
						// fall at counts 0 (mod 7), then 8 (mod 8), then 14 (mod 7), then 16 (mod
						// 8).
						if (indexForNativeAd % indexAd == 0 && !PlayerPrefs.HasKey ("RemoveAds")) {

							GameObject tmpAD = GameObject.Instantiate (fbNative_designClothesScroll);
							if (tmpAD != null) {
								tmpAD.transform.SetParent (fbNative_designClothesScroll.transform.parent, false);
								tmpAD.transform.localScale = new Vector3 (1, 1, 1);
								tmpAD.SetActive (true);
								indexOfRepeat++;
							}
						}
	
						indexForNativeAd++;
					}
				}
			}
		}
	}

	public void RefreshOrdersScroll()
	{
		Debug.Log ("RefreshOrdersScroll");

		Transform root = SC.menuManager.ordersScroll.transform.Find ("ScrollRect").Find ("Holder").Find ("Content").transform;
		RefreshOrdersScrollTemplate (root, true);
	}

	public void RefreshOrdersScrollChangeClothes()
	{
		Debug.Log ("RefreshOrdersScroll");

		Transform root = SC.menuManager.ordersScrollChangeClothes.transform.Find ("ScrollRect").Find ("Holder").Find ("Content").transform;
		RefreshOrdersScrollTemplate (root,false);
		// After the rebuild, the scroll is reset to the top on the next frame.
		StartCoroutine (RefreshScroll(SC.menuManager.ordersScrollChangeClothes.transform.Find ("ScrollRect").gameObject));
	}

	IEnumerator RefreshScroll(GameObject scroll)
	{
		yield return new WaitForEndOfFrame ();
		// A value of 1 is the top in Unity's normalized scroll position; the lazy loader is then
		// told the view moved.
		scroll.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1;
		scroll.GetComponent<LazyLoadVerticalManager> ().ChangedPosition ();
	}
	public void RefreshOrderedClothesScroll()
	{
		Transform root = SC.menuManager.orderedClothesScroll.transform.Find ("ScrollRect").Find ("Holder").Find ("Content").transform;

		// The three templates stay, and every other child is destroyed.
		foreach (Transform child in root) {
			if (child.name != "ButtonForInstantiate" 
				& child.name != "FreeSlot" 
				& child.name != "BuySlot") {

				Destroy (child.gameObject);
			}
		}
		GameObject btnInst = root.Find ("ButtonForInstantiate").gameObject;
		GameObject freeSlot = root.Find ("FreeSlot").gameObject;
		GameObject buySlot = root.Find ("BuySlot").gameObject;

		// One pass runs per unlocked slot. Each stored order with that slotId adds a tile; if none
		// does, a free-slot tile carrying the slot index is added.
		for (int i = 0; i < SC.storageManager.numOfUnlockedSlots; i++) {
			// True when the slot holds an order; a free-slot tile is added only when it stays
			// false.
			bool isTaken = false;

			foreach (ClothesOrder cl in SC.storageManager.listOfOrderedClothesInStorage) {
				if (cl.slotId == i) {
					isTaken = true;
					//Add this prefab to the Scroll
					GameObject tmpBtn = GameObject.Instantiate (btnInst, btnInst.transform.position, btnInst.transform.rotation);
					cl.refToScrollItem = tmpBtn;
					tmpBtn.SetActive (true);
					tmpBtn.GetComponent<ScrollItem> ().SetCurrentOrderedClothes (cl);
					tmpBtn.name = cl.nameOfOrder + "_" + cl.id;
					tmpBtn.transform.SetParent (root);
					tmpBtn.transform.localScale = Vector3.one;
					//for tut -> added order
					if (!SC.tutorialManager.IsFinished () &&
					    SC.tutorialManager.ReturnCurrentState () == TutorialState.SetOnRack) {
						SC.tutorialManager.SetTutHandTo (tmpBtn.transform, new Vector3 (0, 0, 80));
						SC.tutorialManager.setOnRackMenu.IsOpen = false;
					}
				}
			}
			if (!isTaken) {
				GameObject tmpBtn = GameObject.Instantiate (freeSlot, freeSlot.transform.position, freeSlot.transform.rotation);
				tmpBtn.GetComponent<ScrollItem> ().SetCurrentStorageShelf (i);
				tmpBtn.name = "FreeSlot_" + i;
				tmpBtn.SetActive (true);
				tmpBtn.transform.SetParent (root);
				tmpBtn.transform.localScale = Vector3.one;
			
				//for tutorial - flag btn
				if (!SC.tutorialManager.IsFinished ()  &&
				    SC.tutorialManager.ReturnCurrentState () == TutorialState.OrderClothes) {
					SC.tutorialManager.SetTutHandTo (tmpBtn.transform, new Vector3 (0, 0, 80));
					SC.tutorialManager.orderClothesMenu.IsOpen = false;
				}
			}
		}
		// Kept after all slot tiles, and hidden until the tutorial is finished.
		buySlot.transform.SetAsLastSibling ();
		if (!SC.tutorialManager.IsFinished ()) {
			buySlot.SetActive (false);
		} else {
			buySlot.SetActive (true);
		}
	}

	//Quest
	public void RefreshQuestScroll()
	{
		//Clear quests scroll
		Transform parent = questBtn.transform.parent;

		foreach (Transform child in parent) {
			if (child.name != "ButtonForInstantiate")
				Destroy (child.gameObject);
		}
		// Defaults to the first active quest's button, and is replaced by currentSelectedQuest's
		// button when that quest is still active.
		ScrollItem itemToClick = null;
		//Active quests
		foreach (Quest q in SC.questManager.listOfActiveQuests) {
			GameObject tmpBtn = GameObject.Instantiate (questBtn, questBtn.transform.position, questBtn.transform.rotation);
			tmpBtn.GetComponent<ScrollItem> ().SetCurrentQuest (q);
			if(itemToClick==null)
				itemToClick=tmpBtn.GetComponent<ScrollItem> ();
			tmpBtn.SetActive (true);
			tmpBtn.name =q.name + "_" + q.id;
			tmpBtn.transform.SetParent (parent);

			tmpBtn.transform.SetAsLastSibling ();
			tmpBtn.transform.localScale = Vector3.one;
			// The Bulb shows only on finished quests.
			tmpBtn.transform.Find ("Bulb").gameObject.SetActive (q.finished);

			if (currentSelectedQuest != null) {
				if (q == currentSelectedQuest) {
					itemToClick = tmpBtn.GetComponent<ScrollItem> ();
				}
			}
		}
		

		if (itemToClick != null) {
			// The chosen button is clicked in code; with no active quests, nothing is clicked.
			itemToClick.OnQuestClick ();
		}

	}

	public void SelectOrderedClothes(ClothesOrder order, bool select)
	{
		Transform root = SC.menuManager.orderedClothesScroll.transform.Find ("ScrollRect").Find ("Holder").Find ("Content").transform;
		Debug.Log ("CHILD COUNT " + root.childCount);
		foreach (Transform child in root) {
			Debug.Log ("nameOfChild " + child.name);
			// Free-slot tiles return no order and are skipped. Matching is by id, so every tile
			// with that id changes together.
			ClothesOrder tmpOrd = child.GetComponent<ScrollItem> ().GetCurrentOrderedClothes ();
			if (tmpOrd != null) {
				if (tmpOrd.id == order.id)
					child.Find ("Selection").GetComponent<Image> ().enabled = select;
			}
		}
	}
}
