/*
 * A Unity UI component placed on each entry of a scrollable list. One of its setters binds the
 * entry to a house element, house material, clothes order, ordered clothes, storage shelf slot or
 * quest, and fills the entry's child widgets from that object. The setters that bind an object
 * call ClearScrollItem first, so normally only one of those fields is non-null. The click handlers
 * then pass that object to the shared SC managers. Update runs countdown bars for orders being
 * learned and for ordered clothes on their way. Child widgets are found by name with
 * transform.Find, so the prefab's hierarchy names must match the strings used here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ScrollItemButique
{
	public class ScrollItem : MonoBehaviour
	{
		string currentElementCategory;
		/// <summary>
		/// Read by OnCurrentOrderCategoryClick and its change-clothes variant when orders are
		/// sorted by category.
		/// </summary>
		string currentOrderCategory;
		/// <summary>
		/// Used instead of the category when orders are sorted by store.
		/// </summary>
		public string currentOrderStore;

		public ElementObject currentHouseElement;
		public HouseMaterial currentHouseMaterial;
		public ClothesOrder currentOrder;
		public ClothesOrder currentOrderedClothes;
		public StorageShelf currentShelf;
		public Quest currentQuest;
		/// <summary>
		/// -1 means no slot. ClearScrollItem resets it to -1, and OnScrollClick sends the slot id
		/// on only when it is not -1.
		/// </summary>
		public int currentSlotId = -1;

		/// <summary>
		/// Filled and hidden by SetCurrentOrderedClothes from the "Selection" child. It is public
		/// so other code can toggle the highlight.
		/// </summary>
		public Image orderedSelection;

		/// <summary>
		/// Copied from XML_ID by the element, material and order setters. ClearScrollItem does not
		/// reset it, so the ordered-clothes, shelf and quest setters leave it at whatever value it
		/// held before.
		/// </summary>
		public int ID;

		/// <summary>
		/// Gates the per-frame countdowns. It is set by SetCurrentOrder and
		/// SetCurrentOrderedClothes, and cleared once a countdown reaches its end so that the
		/// end-of-countdown branch runs once.
		/// </summary>
		bool updateTime;

		/// <summary>
		/// The two checks are independent, but after any setter at most one of
		/// currentOrderedClothes and currentOrder is non-null. The arrival countdown waits until
		/// the ordered copy is marked learned.
		/// </summary>
		void Update()
		{
			if (currentOrderedClothes != null)
			{
				if (currentOrderedClothes.learned)
				{
					if (updateTime)
					{
						UpdateTimeForOrderedClothesArrivel();
					}
				}
			}
			if (currentOrder != null)
			{
				if (updateTime)
				{
					UpdateTimeForOrderedClothesLearning();
				}
			}
		}

		/// <summary>
		/// Turns milliseconds into text such as "1h 2m 5s". For 3725000 ms: sec=3725, remaindSec=5,
		/// min=62%60=2, hour=1, giving "1h 2m 5s". 90000 ms gives "1m 30s". Zero seconds are left
		/// out, so 60000 gives "1m " and 3600000 gives "1h 0m ". Input that rounds to 0 s returns
		/// an empty string, and SetCurrentHouseElement relies on that to hide its TimeTab.
		/// </summary>
		public string ParseTime(int numOfMillSec)
		{
			// Milliseconds are rounded to whole seconds before they are split into parts.
			int sec = Mathf.RoundToInt((float)numOfMillSec / 1000);
			int remaindSec = sec % 60;
			int min = Mathf.RoundToInt(Mathf.FloorToInt((float)sec / 60) % 60);
			// Integer division happens before the rounding, so hours are floored. 7199 s gives 1,
			// not 2.
			int hour = Mathf.RoundToInt(sec / 3600);

			if (hour != 0)
			{
				min = Mathf.RoundToInt(min % (hour * 60));
			}

			// Stays empty when the seconds part is zero, so the text then ends with the minutes
			// and a trailing space.
			string modifiedsec = string.Empty;
			if (remaindSec != 0)
			{
				modifiedsec = remaindSec.ToString() + "s";
			}

			// With hours present, minutes are always shown, even when they are 0.
			if (hour != 0)
			{
				modifiedsec = min.ToString() + "m " + modifiedsec;
				modifiedsec = hour.ToString() + "h " + modifiedsec;
			}
			else if (min != 0)
			{
				modifiedsec = min.ToString() + "m " + modifiedsec;
			}

			return modifiedsec;
		}

		/// <summary>
		/// Shows the remaining delivery time and fills the bar with elapsed/total. For example,
		/// with 60 s to deliver and 15 s elapsed, fill is 0.25 and the text reads "45s". When the
		/// time is up, it marks the order arrived, stops the updates and hides the bar.
		/// </summary>
		void UpdateTimeForOrderedClothesArrivel()
		{
			Image image = transform.Find("Time").Find("Fill Area").Find("Fill").GetComponent<Image>();
			transform.Find("Time").gameObject.SetActive(true);
			TimeSpan span = DateTime.Now - currentOrderedClothes.orderedTime;
			// Elapsed time is capped at int.MaxValue before the cast, so a very old orderedTime
			// cannot wrap into a negative count.
			int numOfPassedMillSec = (int)Math.Min(span.TotalMilliseconds, int.MaxValue);
			int numOfMillSecForOrderDelivery = currentOrderedClothes.numOfSecToFinishOrder * 1000;
			GameObject textObject = transform.Find("Time").transform.Find("ParsedTime").gameObject;
			// The text is written before the end check, so on the last frame it may be computed
			// from a zero or negative remainder. The Time object is hidden in that same frame.
			textObject.GetComponent<Text>().text = ParseTime(numOfMillSecForOrderDelivery - numOfPassedMillSec);
			if (numOfPassedMillSec < numOfMillSecForOrderDelivery)
			{
				float value = (float)numOfPassedMillSec / (float)numOfMillSecForOrderDelivery;
				image.fillAmount = value;
			}
			else
			{
				// Sets arrived on this item's own ClothesOrder instance, the one made in
				// SetCurrentOrderedClothes. Clearing updateTime keeps this branch from running
				// again.
				currentOrderedClothes.arrived = true;
				updateTime = false;
				transform.Find("Time").gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Same scheme as the arrival countdown, measured from startLearning over timeForLearning
		/// seconds.
		/// </summary>
		void UpdateTimeForOrderedClothesLearning()
		{
			// The outer "TimeTab" holds the text. Its child, also named "TimeTab", is the fill
			// image.
			Transform timeTab = transform.Find("Content_Price_Level").Find("TimeTab").transform;
			Image image = transform.Find("Content_Price_Level").Find("TimeTab").Find("TimeTab").GetComponent<Image>();
			timeTab.gameObject.SetActive(true);
			TimeSpan span = DateTime.Now - currentOrder.startLearning;
			int numOfPassedMillSec = (int)Math.Min(span.TotalMilliseconds, int.MaxValue);
			int numOfMillSecForLearning = currentOrder.timeForLearning * 1000;
			GameObject textObject = timeTab.Find("Time").gameObject;
			textObject.GetComponent<Text>().text = ParseTime(numOfMillSecForLearning - numOfPassedMillSec);
			if (numOfPassedMillSec < numOfMillSecForLearning)
			{
				float value = (float)numOfPassedMillSec / (float)numOfMillSecForLearning;
				image.fillAmount = value;
			}
			else
			{
				updateTime = false;
				// Only the fill image is hidden. The time text under the outer TimeTab stays
				// visible.
				image.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Resets every bound-object field, but leaves ID, updateTime, the categories and the store
		/// as they are. Update needs currentOrder or currentOrderedClothes to be non-null, so
		/// clearing those two also stops any countdown.
		/// </summary>
		void ClearScrollItem()
		{
			currentQuest = null;
			currentHouseElement = null;
			currentHouseMaterial = null;
			currentOrder = null;
			currentOrderedClothes = null;
			currentShelf = null;
			currentSlotId = -1;
		}

		public void SetCurrentElementCategory(string category)
		{
			currentElementCategory = category;
		}

		public void SetCurrentOrderCategory(string category)
		{
			currentOrderCategory = category;
		}

		/// <summary>
		/// Also caches the optional "Image/Selection" highlight for
		/// OnCurrentOrderCategoryClickChangeClothes. If either child is missing, the cached field
		/// keeps its previous value.
		/// </summary>
		public void SetCurrentOrderStore(string storeName)
		{
			if (transform.Find("Image") != null)
			{
				if (transform.Find("Image").Find("Selection") != null)
				{
					selecetedStoreForChangeClothes = transform.Find("Image").Find("Selection").GetComponent<Image>();
				}
			}
			currentOrderStore = storeName;
		}

		/// <summary>
		/// Null until SetCurrentOrderStore finds a Selection image.
		/// </summary>
		Image selecetedStoreForChangeClothes;

		/// <summary>
		/// The thumbnail path is "Thumbs/&lt;model name&gt;_&lt;XML_ID&gt;". For a model named
		/// Chair with id 7, that gives "Thumbs/Chair_7".
		/// </summary>
		public void SetCurrentHouseElement(ElementObject el)
		{
			ClearScrollItem();

			currentHouseElement = el;
			ID = el.XML_ID;
			string path = "Thumbs/" + currentHouseElement.refToModel.name + "_" + currentHouseElement.XML_ID;
			GetComponent<LazyLoadManager>().SetPathForImage(path);

			GameObject textObject = transform.Find("Content_Price_Level").Find("ExpTab").Find("Experience").gameObject;
			textObject.GetComponent<Text>().text = currentHouseElement.exp.ToString();

			textObject = transform.Find("Content_Price_Level").Find("Coin").Find("Price").gameObject;
			textObject.GetComponent<Text>().text = currentHouseElement.price.ToString();

			// The MaterialGenerator scene skips quest indicators and level locks.
			if (SceneManager.GetActiveScene().name != "MaterialGenerator")
			{
				bool isActive = SC.questManager.HasFinishSubQuest(el.category, el.XML_ID, QuestType.Buy);
				transform.Find("QuestIndicator").gameObject.SetActive(isActive);

				// An item is unlocked when the player level is at least unlockAfterLvl. Locked
				// items hide price, experience and time, and show the lock background.
				if (ExperienceManager.Instance.Level >= currentHouseElement.unlockAfterLvl){
					transform.Find("Background_Lock").gameObject.SetActive(false);
					transform.Find("Background").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("TimeTab").gameObject.SetActive(true);
				}else{
					transform.Find("Background_Lock").gameObject.SetActive(true);
					transform.Find("Background").gameObject.SetActive(false);
					transform.Find("Lv").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(false);
					transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(false);
					transform.Find("Content_Price_Level").Find("TimeTab").gameObject.SetActive(false);
				}

				// The opposite of the previous test. It shows the required level only on locked
				// items.
				if(currentHouseElement.unlockAfterLvl > ExperienceManager.Instance.Level){
					transform.Find("Lv").gameObject.SetActive(true);
					transform.Find("Lv").Find("level").GetComponent<Text>().text = currentHouseElement.unlockAfterLvl.ToString();
				}else{
					transform.Find("Lv").gameObject.SetActive(false);
				}
			}
			else
			{
				transform.Find("QuestIndicator").gameObject.SetActive(false);
				transform.Find("Lv").gameObject.SetActive(false);
			}

			// Runs after the lock branch, so a creation time of 0 hides the TimeTab even on
			// unlocked items.
			string parsedTime = ParseTime(currentHouseElement.numOfSecForCreation * 1000);
			if (parsedTime != string.Empty)
			{
				textObject = transform.Find("Content_Price_Level").Find("TimeTab").Find("Time").gameObject;
				textObject.GetComponent<Text>().text = parsedTime;
			}
			else
			{
				transform.Find("Content_Price_Level").Find("TimeTab").gameObject.SetActive(false);
			}

			// Renames the GameObject after the model, which lets lookups by child name find it.
			transform.name = currentHouseElement.refToModel.name;
		}

		/// <summary>
		/// The learned state is worked out before ClearScrollItem. A "Floors" category checks the
		/// floor list, and any other category checks the wall list. In MaterialGenerator it stays
		/// false.
		/// </summary>
		public void SetCurrentHouseMaterial(HouseMaterial el)
		{
			bool alreadyLearned = false;
			if (SceneManager.GetActiveScene().name != "MaterialGenerator")
			{
				if (el.category == "Floors")
				{
					if (GlobalVariables.house.unlockedFloorMaterials.Contains(el.XML_ID))
					{
						alreadyLearned = true;
					}
				}
				else
				{
					if (GlobalVariables.house.unlockedWallMaterials.Contains(el.XML_ID))
					{
						alreadyLearned = true;
					}
				}
			}

			ClearScrollItem();

			currentHouseMaterial = el;
			ID = el.XML_ID;
			string path = string.Empty;
			// Only "Walls" uses the Wall_ prefix. Every other category is treated as a floor, for
			// example "Thumbs/FloorCell_3".
			if (el.category == "Walls")
			{
				path = "Thumbs/Wall_" + currentHouseMaterial.XML_ID;
			}
			else
			{
				path = "Thumbs/FloorCell_" + currentHouseMaterial.XML_ID;
			}

			GetComponent<LazyLoadManager>().SetPathForImage(path);

			GameObject textObject = transform.Find("Content_Price_Level").Find("ExpTab").Find("Experience").gameObject;
			textObject.GetComponent<Text>().text = currentHouseMaterial.exp.ToString();

			textObject = transform.Find("Content_Price_Level").Find("Coin").Find("Price").gameObject;
			textObject.GetComponent<Text>().text = currentHouseMaterial.price.ToString();

			if (SceneManager.GetActiveScene().name != "MaterialGenerator")
			{
				bool isActive = SC.questManager.HasFinishSubQuest(el.category, el.XML_ID, QuestType.Buy);
				transform.Find("QuestIndicator").gameObject.SetActive(isActive);

				if (ExperienceManager.Instance.Level >= currentHouseMaterial.unlockAfterLvl){
					transform.Find("Background_Lock").gameObject.SetActive(false);
					transform.Find("Background").gameObject.SetActive(true);
					transform.Find("Lv").gameObject.SetActive(false);
					transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(true);
				}else{
					transform.Find("Background_Lock").gameObject.SetActive(true);
					transform.Find("Background").gameObject.SetActive(false);
					transform.Find("Lv").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(false);
					transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(false);
				}
			}
			else
			{
				transform.Find("QuestIndicator").gameObject.SetActive(false);
				transform.Find("Lv").gameObject.SetActive(false);
			}

			// The level text is filled in every case, even when Lv is hidden.
			transform.Find("Lv").Find("level").GetComponent<Text>().text = currentHouseMaterial.unlockAfterLvl.ToString();
			// Materials never show a time tab.
			transform.Find("Content_Price_Level").Find("TimeTab").gameObject.SetActive(false);
			// Applied last, so a learned material hides price and experience whatever its lock
			// state.
			if (alreadyLearned)
			{
				transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(false);
				transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows an order in one of two modes. When SC.humanManager.editHuman is set, it shows the
		/// learning cost and learning time. Otherwise it shows the buy price, sell experience,
		/// delivery time and clothes count.
		/// </summary>
		public void SetCurrentOrder(ClothesOrder or)
		{
			ClearScrollItem();

			currentOrder = or;
			ID = currentOrder.XML_ID;

			string path = "OrderThumbs/" + or.category + "/" + "Order_" + or.XML_ID;
			// The entry may carry either lazy loader. Each one present gets the path.
			if (GetComponent<LazyLoadManager>())
			{
				GetComponent<LazyLoadManager>().SetPathForImage(path);
			}
			if (GetComponent<LazyLoadVerticalManager>())
			{
				GetComponent<LazyLoadVerticalManager>().SetPathForImage(path);
			}

			bool isActive = false;
			// In this mode, learned orders hide price and time. The quest marker shows for a
			// finished Try sub-quest, or failing that a finished Learn sub-quest.
			if (SC.humanManager.editHuman)
			{
				if (currentOrder.learned)
				{
					transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(false);	
					transform.Find("Content_Price_Level").Find("TimeTab").Find("TimeTab").gameObject.SetActive(false);	
					transform.Find("Content_Price_Level").Find("TimeTab").Find("Time").gameObject.SetActive(false);	
				}
				else
				{
					transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("TimeTab").Find("Time").gameObject.SetActive(true);
					transform.Find("Content_Price_Level").Find("Coin").Find("Price").gameObject.SetActive(true);	
					transform.Find("Content_Price_Level").Find("TimeTab").Find("Time").GetComponent<Text>().text = ParseTime(currentOrder.timeForLearning * 1000);
					transform.Find("Content_Price_Level").Find("Coin").Find("Price").GetComponent<Text>().text = currentOrder.learningPrice.ToString();

				}
				transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(false);
				isActive = SC.questManager.HasFinishSubQuest(or.category, or.XML_ID, QuestType.Try);
				if (!isActive)
				{
					isActive = SC.questManager.HasFinishSubQuest(or.category, or.XML_ID, QuestType.Learn);
				}
			}
			else
			{
				// Buy mode. The quest marker checks Order sub-quests first, then Sell.
				transform.Find("Content_Price_Level").Find("Coin").gameObject.SetActive(true);
				transform.Find("Content_Price_Level").Find("ExpTab").gameObject.SetActive(true);
				transform.Find("Content_Price_Level").Find("TimeTab").Find("Time").gameObject.SetActive(true);
				transform.Find("Content_Price_Level").Find("Coin").Find("Price").gameObject.SetActive(true);	
				transform.Find("Content_Price_Level").Find("Coin").Find("Price").GetComponent<Text>().text = currentOrder.buyPrice.ToString();
				transform.Find("Content_Price_Level").Find("ExpTab").Find("Experience").GetComponent<Text>().text = currentOrder.itemSellExp.ToString();
				transform.Find("Content_Price_Level").Find("TimeTab").Find("Time").GetComponent<Text>().text = ParseTime(currentOrder.numOfSecToFinishOrder * 1000);
				transform.Find("Count").GetComponent<Text>().text = "X" + currentOrder.numberOfClothes.ToString();
				isActive = SC.questManager.HasFinishSubQuest(or.category, or.XML_ID, QuestType.Order);
				if (!isActive)
				{
					isActive = SC.questManager.HasFinishSubQuest(or.category, or.XML_ID, QuestType.Sell);
				}
			}

			// Order locking compares currentOrder.level with the player level. Unlike the element
			// setter, the mode branch above does not depend on it.
			if (currentOrder.level > ExperienceManager.Instance.Level)
			{
				transform.Find("Background_Lock").gameObject.SetActive(true);
				transform.Find("Background").gameObject.SetActive(false);
				transform.Find("Lv").gameObject.SetActive(true);
				transform.Find("Lv").Find("level").GetComponent<Text>().text = currentOrder.level.ToString();
			}
			else
			{
				transform.Find("Background_Lock").gameObject.SetActive(false);
				transform.Find("Background").gameObject.SetActive(true);
				transform.Find("Lv").gameObject.SetActive(false);
			}
			transform.Find("QuestIndicator").gameObject.SetActive(isActive);


			// Only an order that is being learned and is not yet learned starts the learning
			// countdown in Update.
			if (or.learning && !or.learned)
			{
				updateTime = true;
			}
			else
			{
				updateTime = false;
			}

			// The fill is reset so a reused entry shows no stale progress before Update's first
			// tick.
			transform.Find("Content_Price_Level").Find("TimeTab").Find("TimeTab").GetComponent<Image>().fillAmount = 0;
			transform.name = "Order_" + or.XML_ID;
		}

		/// <summary>
		/// Binds to a new ClothesOrder filled from the argument by SetValues, so later changes such
		/// as arrived go to that instance and not to the one passed in.
		/// </summary>
		public void SetCurrentOrderedClothes(ClothesOrder or)
		{
			Debug.Log("NAMEW "+gameObject.name);
			ClearScrollItem();

			currentOrderedClothes = new ClothesOrder();
			currentOrderedClothes.SetValues(or);
			// Always on, but Update runs the arrival countdown only while
			// currentOrderedClothes.learned is true.
			updateTime = true;
			// Overwritten further down. The final name is nameOfOrder alone.
			transform.name = currentOrderedClothes.nameOfOrder + "_" + or.id;
			string path = "OrderThumbs/" + or.category + "/" + "Order_" + or.XML_ID;
			GetComponent<LazyLoadManager>().SetPathForImage(path);
			GetComponent<LazyLoadManager>().LoadImage();
			bool isActive = SC.questManager.HasFinishSubQuest(or.category, or.XML_ID, QuestType.Sell);
			transform.Find("Holder").Find("QuestIndicator").gameObject.SetActive(isActive);

			transform.Find("Holder").Find("CountImg").GetChild(0).GetComponent<Text>().text = "x" + currentOrderedClothes.numberOfClothes.ToString();

			// The brand sprite is picked by the order's idOfStore, used as an index into
			// listOfBrandTypes.
			transform.Find("Holder").Find("Brand").GetChild(0).GetComponent<Image>().sprite = SC.scrollManger.listOfBrandTypes[or.idOfStore];

			// Hidden here. UpdateTimeForOrderedClothesArrivel makes it visible again on its next
			// run.
			transform.Find("Time").gameObject.SetActive(false);

			transform.name = currentOrderedClothes.nameOfOrder;

			orderedSelection = transform.Find("Selection").GetComponent<Image>();
			orderedSelection.enabled = false;
		}

		/// <summary>
		/// Binds to a shelf and slot. OnScrollClick then forwards both.
		/// </summary>
		public void SetCurrentStorageShelf(StorageShelf s, int currentSlotId)
		{
			ClearScrollItem();
			currentShelf = s;
			this.currentSlotId = currentSlotId;
		}

		/// <summary>
		/// Slot only, with no shelf. OnScrollClick forwards just the slot id.
		/// </summary>
		public void SetCurrentStorageShelf(int currentSlotId)
		{
			ClearScrollItem();
			this.currentSlotId = currentSlotId;
		}

		/// <summary>
		/// Besides storing the quest, it updates the shared quest panel. It scans the active quest
		/// buttons for the one bound to the same quest id and wires collect and skip to that
		/// button's handlers. RemoveAllListeners runs first so handlers do not stack across
		/// selections.
		/// </summary>
		public void SetCurrentQuest(Quest q)
		{
			ClearScrollItem();
			currentQuest = q;
			if (transform.Find("BossType"))
			{
				transform.Find("BossType").GetComponent<Image>().sprite = SC.questManager.bossesThumbsImages[q.bossType];
			}
			foreach (Transform t in SC.questManager.rootOfQuestBtns.transform)
			{
				if (t.gameObject.activeSelf)
				{
					if (t.GetComponent<ScrollItem>() != null)
					{
						if (t.GetComponent<ScrollItem>().currentQuest.id == q.id)
						{
							SC.questManager.collectBtn.GetComponent<Button>().onClick.RemoveAllListeners();
							SC.questManager.collectBtn.GetComponent<Button>().onClick.AddListener(() =>
							{
								FinishQuest();
							});

							SC.questManager.skipCurrentQuest.GetComponent<Button>().onClick.RemoveAllListeners();
							SC.questManager.skipCurrentQuest.GetComponent<Button>().onClick.AddListener(() =>
							{
								RemoveCurrentQuest();
							});

							SC.questManager.tip.text = LanguageManager.Instance.questTips[q.questTip];
							SC.questManager.largeBossImage.sprite = SC.questManager.bossesLargeImages[q.bossType];
						}
					}
				}
			}

			// Exactly one of collect and skip is shown, based on whether the quest is finished.
			if (q.finished)
			{
				SC.questManager.collectBtn.SetActive(true);
				SC.questManager.skipCurrentQuest.SetActive(false);
			}
			else
			{
				SC.questManager.collectBtn.SetActive(false);
				SC.questManager.skipCurrentQuest.SetActive(true);
			}
			// Only starts the finished animation. FinishQuest is what stops it.
			if (currentQuest.finished)
			{
				SC.menuManager.questFinishedAnim.SetBool("Start", true);
			}
			SC.questManager.SetReward(currentQuest);
		}

		/// <summary>
		/// Rebuilds the sub-quest list under the template's parent. It destroys every child except
		/// the one named "ButtonForInstantiate", then clones refToSubQuest once per sub-quest.
		/// </summary>
		public void RefreshSubQuests()
		{
			foreach (Transform t in SC.questManager.refToSubQuest.transform.parent)
			{
				if (t.name != "ButtonForInstantiate")
				{
					Destroy(t.gameObject);
				}
			}

			foreach (SubQuest sq in currentQuest.listOfSubQuests)
			{
				GameObject sqElement = Instantiate(SC.questManager.refToSubQuest, SC.questManager.refToSubQuest.transform.position, SC.questManager.refToSubQuest.transform.rotation);
				// The listener captures this per-iteration copy, so each button reports its own
				// sub-quest id.
				int id = sq.id;
				sqElement.GetComponent<Button>().onClick.AddListener(() =>
				{
					ClickedOnSubQuest(id);
				});
				sqElement.SetActive(true);
				sqElement.name = sq.typeOfQuest.ToString() + " from " + sq.catToBuyOrderLearn + " " + sq.countToBuyOrderLearn + " " + sq.nameOfItem;
				sqElement.transform.SetParent(SC.questManager.refToSubQuest.transform.parent);

				// Finished rows lose their button and show only the Finished mark.
				if (sq.finished)
				{
					sqElement.GetComponent<Button>().enabled = false;
					sqElement.transform.Find("Finished").gameObject.SetActive(true);
					sqElement.transform.Find("Go").gameObject.SetActive(false);
					sqElement.transform.Find("TypeHolder").gameObject.SetActive(false);
					sqElement.transform.Find("CountImg").gameObject.SetActive(false);
					sqElement.transform.Find("Price").gameObject.SetActive(false);
				}
				else
				{
					sqElement.transform.Find("Go").gameObject.SetActive(true);
					sqElement.transform.Find("Finished").gameObject.SetActive(false);
				}

				// Only Sell sub-quests show a count, for example "X3".
				if (sq.typeOfQuest == QuestType.Sell)
				{
					sqElement.transform.Find("CountImg").Find("Count").GetComponent<Text>().text = "X" + sq.countToBuyOrderLearn.ToString();
				}
				else
				{
					sqElement.transform.Find("CountImg").gameObject.SetActive(false);
				}
				sqElement.transform.Find("TypeHolder").GetChild(0).GetComponent<Text>().text = sq.typeOfQuest.ToString();

				string path = string.Empty;
				// Buy rows show the catalog price and thumbnail. Walls and floors come from their
				// own dictionaries, and other categories from the house-element list.
				if (sq.typeOfQuest == QuestType.Buy)
				{
					sqElement.transform.Find("CountImg").gameObject.SetActive(false);

					if (!sq.finished)
					{
						sqElement.transform.Find("Price").gameObject.SetActive(true);
					}

					Debug.Log("sq.catToBuyOrderLearn " + sq.catToBuyOrderLearn);
					if (sq.catToBuyOrderLearn == "Walls")
					{
						path = "Thumbs/Wall_" + sq.idToBuyOrderLearn;
						sqElement.transform.Find("Price").Find("Count").GetComponent<Text>().text = GlobalVariables.dicOfWallMaterials[sq.idToBuyOrderLearn].price.ToString();
					}
					else if (sq.catToBuyOrderLearn == "Floors")
					{
						path = "Thumbs/FloorCell_" + sq.idToBuyOrderLearn;
						sqElement.transform.Find("Price").Find("Count").GetComponent<Text>().text = GlobalVariables.dicOfFloorMaterials[sq.idToBuyOrderLearn].price.ToString();
					}
					else
					{
						// A linear search in which the last match wins. If no element has that id,
						// index stays -1 and the indexing below throws
						// ArgumentOutOfRangeException.
						int index = -1;
						for (int i = 0; i < GlobalVariables.dicOfListOfHouseElements[sq.catToBuyOrderLearn].Count; i++)
						{
							if (GlobalVariables.dicOfListOfHouseElements[sq.catToBuyOrderLearn][i].XML_ID == sq.idToBuyOrderLearn)
							{
								index = i;
							}
						}

						ElementObject el = GlobalVariables.dicOfListOfHouseElements[sq.catToBuyOrderLearn][index];
						path = "Thumbs/" + el.refToModel.name + "_" + el.XML_ID;
						sqElement.transform.Find("Price").Find("Count").GetComponent<Text>().text = el.price.ToString();
					}
				}
				else
				{
					// For all other types the thumbnail is the order image, for example
					// "OrderThumbs/<category>/Order_<id>".
					sqElement.transform.Find("Price").gameObject.SetActive(false);

					path = "OrderThumbs/" + sq.catToBuyOrderLearn + "/" + "Order_" + sq.idToBuyOrderLearn;
				}

				sqElement.GetComponent<LazyLoadManager>().SetPathAndLoad(path);
				// Reparenting keeps world scale, so the local scale is reset to one to match the
				// template.
				sqElement.transform.localScale = Vector3.one;
			}
		}
		/// <summary>
		/// Passes the clicked sub-quest together with this item's quest to the quest manager.
		/// </summary>
		public void ClickedOnSubQuest(int id)
		{
			SC.questManager.ClickedOnSubQuest(currentQuest, id);
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.ClickAudio();
			}
		}

		/// <summary>
		/// Advances the tutorial when it is waiting at its FinishQuest step. It then asks the quest
		/// manager to finish the quest, clears the selection, refreshes the quest list and destroys
		/// this entry.
		/// </summary>
		public void FinishQuest()
		{
			if (!SC.tutorialManager.IsFinished() && SC.tutorialManager.ReturnCurrentState() == TutorialState.FinishQuest)
			{
				SC.tutorialManager.HideHand();
				SC.tutorialManager.FinishQuest();
			}
			SC.questManager.FinishQuest(currentQuest);
			Debug.Log("FinishQuest");
			bool haveFinishedQuests = false;
			// Runs after questManager.FinishQuest, so it sees the active list as that call leaves
			// it. The animation is stopped only when no finished quest remains.
			foreach (Quest q in SC.questManager.listOfActiveQuests)
			{
				if (q.finished)
				{
					haveFinishedQuests = true;
				}
			}

			if (!haveFinishedQuests)
			{
				haveFinishedQuests = true;
				Debug.Log("haveFinishedQuests " + haveFinishedQuests);
				Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
				SC.menuManager.questFinishedAnim.SetBool("Start", false);
			}
			SC.scrollManger.currentSelectedQuest = null;
			SC.scrollManger.RefreshQuestScroll();
			Destroy(gameObject);
		}

		/// <summary>
		/// Only opens the confirmation popup. The removal itself happens elsewhere.
		/// </summary>
		public void RemoveCurrentQuest()
		{
			SC.popUpManager.ShowPopWithQuestion(11, string.Empty, true, true);
		}

		public ClothesOrder GetCurrentOrderedClothes()
		{
			return currentOrderedClothes;
		}

		/// <summary>
		/// Marks this quest button as selected and every sibling as deselected, then repeats the
		/// panel setup and rebuilds the sub-quests.
		/// </summary>
		public void OnQuestClick()
		{
			foreach (Transform t in SC.questManager.rootOfQuestBtns.transform)
			{
				if (t.Find("Selected") != null)
				{					
					t.Find("Selected").gameObject.SetActive(false);					
				}
				if (t.Find("Deselected") != null)
				{
					t.Find("Deselected").gameObject.SetActive(true);
				}

			}

			if (transform.Find("Selected") != null)
			{
				transform.Find("Selected").gameObject.SetActive(true);
			}

			if (transform.Find("Deselected") != null)
			{
				transform.Find("Deselected").gameObject.SetActive(false);
			}

			if (transform.Find("BossType"))
			{
				transform.Find("BossType").GetComponent<Image>().sprite = SC.questManager.bossesThumbsImages[currentQuest.bossType];
			}
			// Passing the item's own field is valid because SetCurrentQuest reads its parameter
			// after ClearScrollItem nulls the field.
			SetCurrentQuest(currentQuest);
			SC.scrollManger.currentSelectedQuest = currentQuest;
			RefreshSubQuests();
		}

		/// <summary>
		/// Both order scrolls are refreshed so the normal and change-clothes views stay in step
		/// with the new sort mode.
		/// </summary>
		public void OnSortOderByCatClick(bool cat)
		{
			SC.scrollManger.SetSortOrderByCat(cat);
			SC.scrollManger.RefreshOrdersCategoryScroll();
			SC.scrollManger.RefreshOrdersCategoryScrollChangeClothes();
		}
		/// <summary>
		/// The popup text appends the gem cost of a new slot.
		/// </summary>
		public void OnBuyNewSlotClick()
		{
			SC.popUpManager.ShowPopWithQuestion(4, " " + GlobalVariables.numOfGemsToUnlockSlot + "gems", true, true);
		}

		/// <summary>
		/// Replaces the category scroll with the element scroll for the chosen category. Outside
		/// MaterialGenerator, Floors and Walls also tint the matching layer's materials.
		/// </summary>
		public void OnCurrentElementCategoryClick(string cat)
		{
			SC.scrollManger.SetCurrentSelectedCategory(cat);
			SC.menuManager.OpenElementCategoryScroll(false);
			SC.scrollManger.RefreshElementScroll();
			SC.menuManager.OpenElementScroll(true);

			if (SceneManager.GetActiveScene().name != "MaterialGenerator")
			{
				if (cat == "Floors")
				{
					SC.materialManager.TintMaterials(GlobalVariables.layerFloorCell, true);
				}
				if (cat == "Walls")
				{
					SC.materialManager.TintMaterials(GlobalVariables.layerWall, true);
				}
			}
		}

		/// <summary>
		/// In category mode the category scroll closes. In store mode it is left open (true)
		/// alongside the orders scroll.
		/// </summary>
		public void OnCurrentOrderCategoryClick()
		{
			if (SC.scrollManger.GetSortOrderByCat())
			{
				SC.scrollManger.SetCurrentSelectedCategoryForOrder(currentOrderCategory);
				SC.menuManager.OpenOrdersCategoryScroll(false);
				SC.scrollManger.RefreshOrdersScroll();
				SC.menuManager.OpenOrdersScroll(true);
			}
			else
			{
				SC.scrollManger.SetCurrentSelectedStoreForOrder(currentOrderStore);
				SC.menuManager.OpenOrdersCategoryScroll(true);
				SC.scrollManger.RefreshOrdersScroll();
				SC.menuManager.OpenOrdersScroll(true);
			}

			SC.menuManager.ShowAllButtonsInIngameMenu(false);
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.ClickAudio();
			}
		}

		/// <summary>
		/// Moves the highlight from the previously selected store to this one. The selection is
		/// registered only when this entry has its own Selection image.
		/// </summary>
		public void OnCurrentOrderCategoryClickChangeClothes()
		{
			Image previousSelectedImage = SC.scrollManger.GetCurrentSelectedStore();
			if (previousSelectedImage != null)
			{
				previousSelectedImage.enabled = false;
			}
			if (selecetedStoreForChangeClothes != null)
			{
				selecetedStoreForChangeClothes.enabled = true;
			}
			if (selecetedStoreForChangeClothes != null)
			{
				SC.scrollManger.SetCurrentSelectedStore(selecetedStoreForChangeClothes);
			}

			if (SC.scrollManger.GetSortOrderByCat())
			{
				SC.scrollManger.SetCurrentSelectedCategoryForOrder(currentOrderCategory);
				SC.scrollManger.RefreshOrdersScrollChangeClothes();
			}
			else
			{
				SC.scrollManger.SetCurrentSelectedStoreForOrder(currentOrderStore);
				SC.scrollManger.RefreshOrdersScrollChangeClothes();
			}
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.ClickAudio();
			}
		}

		/// <summary>
		/// In MaterialGenerator, anything without a house element is sent as a material, which may
		/// be null for other entry types. Elsewhere each non-null binding is forwarded. A shelf
		/// entry forwards both the shelf and its slot id.
		/// </summary>
		public void OnScrollClick()
		{
			if (SceneManager.GetActiveScene().name == "MaterialGenerator")
			{
				if (currentHouseElement != null)
				{
					SC.materialGenerator.SetHouseElement(currentHouseElement);
				}
				else
				{
					SC.materialGenerator.SetHouseMaterial(currentHouseMaterial);
				}
			}
			else
			{
				if (currentHouseElement != null)
				{
					SC.scrollManger.ClickedOnHouseObject(currentHouseElement);
				}
				if (currentHouseMaterial != null)
				{
					SC.scrollManger.ClickedOnHouseMaterial(currentHouseMaterial);
				}
				if (currentOrder != null)
				{
					SC.scrollManger.ClickedOnOrder(currentOrder);
				}
				if (currentOrderedClothes != null)
				{
					// Stores a back-reference to this entry on the order before the scroll manager
					// receives it.
					currentOrderedClothes.refToScrollItem = gameObject;
					SC.scrollManger.ClickedOnOrderedClothes(currentOrderedClothes);
				}
				if (currentShelf != null)
				{
					SC.scrollManger.SetCurrentStorageShelf(currentShelf, currentSlotId);
				}
				if (currentSlotId != -1)
				{
					SC.scrollManger.SetSlotId(currentSlotId);
				}
				if (SoundManager.Instance != null)
				{
					SoundManager.Instance.ClickAudio();
				}
			}
		}
	}

}
