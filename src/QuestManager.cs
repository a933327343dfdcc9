/*
 * Keeps the player's active quests in an ordered list and connects them to the game's menus and
 * rewards. New quests are added to fill the per-level quota, or inserted at the index of a quest
 * that was just removed, so the list order stays the same. Game actions report progress through
 * the Finish*SubQuest methods and SellCloth, which mark matching sub-quests finished;
 * IsFinishedQuest then flags quests whose sub-quests are all done, and FinishQuest pays the reward
 * and replaces the quest. Clicking a sub-quest opens the store, orders, clothes or storage screen
 * that matches its type, through the SC managers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestManager : MonoBehaviour {

	public List<string> usedCategories;
	public int questCount;
	/// <summary>
	/// Order matters here: a quest's index is passed to the Quest constructor and is the slot its
	/// replacement takes.
	/// </summary>
	public List<Quest> listOfActiveQuests;

	[Header("Dynamic objects")]
	public GameObject refToSubQuest;
	public Text tip;
	public GameObject collectBtn;
	public GameObject rootOfQuestBtns;
	public GameObject skipCurrentQuest;
	public GameObject rewardCoins;
	public GameObject rewardGems;
	public GameObject rewardExp;
	public ParticleSystem expParticles;
	public ParticleSystem gemsParticles;
	public ParticleSystem coinsParticles;

	private Text rewardCoinsText;
	private Text rewardExpText;
	private Text rewardGemsText;

	[Header("Sprites")]
	public List<Sprite> bossesLargeImages;
	public List<Sprite> bossesThumbsImages;
	public UnityEngine.UI.Image largeBossImage;

	/// <summary>
	/// Set to true when a Buy sub-quest is clicked; nothing in this class sets it back to false.
	/// </summary>
	public bool settingElementFromQuest;

	// Awake, so the quests the loader restores in HouseManager.Start are not wiped by a later Start.
	void Awake () {
		usedCategories = new List<string>();
		listOfActiveQuests = new List<Quest>();

		// Each reward object needs a child named "Text" with a Text component, or Find returns
		// null and GetComponent throws.
		rewardCoinsText = rewardCoins.transform.Find("Text").GetComponent<Text>();
		rewardGemsText = rewardGems.transform.Find("Text").GetComponent<Text>();
		rewardExpText = rewardExp.transform.Find("Text").GetComponent<Text>();
	}

	/// <summary>
	/// Only nonzero amounts are shown, and a zero hides its badge; for example, exp 50, money 0 and
	/// gems 3 show the exp and gems badges and hide the coins badge.
	/// </summary>
	public void SetReward(Quest q)
	{
		if(q.exp != 0)
		{
			rewardExp.SetActive(true);
			rewardExpText.text = q.exp.ToString();
		} else {
			rewardExp.SetActive(false);	
		}

		if(q.money != 0)
		{
			rewardCoins.SetActive(true);
			rewardCoinsText.text = q.money.ToString();
		} else {
			rewardCoins.SetActive(false);	
		}

		if(q.gems != 0)
		{
			rewardGemsText.text = q.gems.ToString();
			rewardGems.SetActive(true);
		} else {
			rewardGems.SetActive(false);	
		}
	}

	public void UpdateAfterLevelUp()
	{
		int questToAdd = 1; 

		// Level is 1-based, because entry Level - 1 is read. Levels past the table use its last
		// entry. For example, at level 3 with listOfLevels[2].numOfQuests = 4 and 2 active quests,
		// two quests are created. If more quests are active than the quota allows, questToAdd is
		// negative and the loop does not run.
		if(ExperienceManager.Instance.Level < GlobalVariables.listOfLevels.Count)
		{
			questToAdd = GlobalVariables.listOfLevels[ExperienceManager.Instance.Level - 1].numOfQuests - listOfActiveQuests.Count;		
		} else {
			questToAdd = GlobalVariables.listOfLevels[GlobalVariables.listOfLevels.Count - 1].numOfQuests - listOfActiveQuests.Count;		
		}

		for(int i = 0; i < questToAdd; i ++)
		{
			CreateQuest();
		}
	}

	/// <summary>
	/// Create completely q for first time
	/// </summary>
	public void CreateQuest()
	{
		// The quest gets the position it will take at the end of the list. An invalid quest is
		// dropped after this one try, but the scroll is still refreshed.
		Quest q = new Quest(listOfActiveQuests.Count);

		if(q.valid)
		{
			AddQuest(q, listOfActiveQuests.Count);
		}

		SC.scrollManger.RefreshQuestScroll();
	}

	/// <summary>
	/// Create a new quest to replace the quest on position index.
	/// </summary>
	/// <param name="index">Index.</param>
	public void CreateQuest(int index)
	{
		// Makes up to five tries. If all of them are invalid, no replacement is inserted and the
		// list is one quest shorter.
		for(int i = 0; i < 5; i ++)
		{
			Quest q = new Quest(index);
			
			if(q.valid)
			{
				AddQuest(q, index);
				// Pushing i to the bound ends the loop after the first valid quest.
				i = 5; //Exit loop
			}
		}
	}

	/// <summary>
	/// Appends with no validity check and no scroll refresh, unlike CreateQuest.
	/// </summary>
	public void AddQuest(Quest q)
	{
		listOfActiveQuests.Add(q);
	}

	private void AddQuest(Quest q, int index)
	{
		// Insert moves every quest at or after index one place to the right.
		listOfActiveQuests.Insert(index, q);
	}
	
	public void RemoveCurrentQuest(Quest currentQuest)
	{
		int index = -1;

		for(int i = 0; i < listOfActiveQuests.Count; i ++)
		{
			// Quests are matched by id, and when several share an id the last one wins.
			if(currentQuest.id == listOfActiveQuests[i].id)
			{
				index = i;
			}
		}

		if(index != -1)
		{
			listOfActiveQuests.RemoveAt(index);
		} else {
			// When the quest is not found, nothing is removed and a new quest is still inserted at
			// the front.
			index = 0;
		}

		CreateQuest(index);

		//if index is bigger than quest count - 1 then the scroll will do auto scroll
		if(index != -1 && index < listOfActiveQuests.Count - 1) //When user finish quest then automaticallya scroll quest to next quest and set the current to this
		{
			// Example: with 4 quests and index 1, slot 1 now holds the replacement, or, if no
			// valid replacement was made, the quest that used to follow.
			SC.scrollManger.currentSelectedQuest = listOfActiveQuests[index];
		}
	}

	public void ClickedOnSubQuest(Quest currentQuest, int idOfSubQuest)
	{
		// idOfSubQuest is a position in listOfSubQuests, not a sub-quest id.
		SubQuest tmpSubQuest = currentQuest.listOfSubQuests[idOfSubQuest];

		switch(tmpSubQuest.typeOfQuest)
		{
		case QuestType.Buy:
			//Buy

			settingElementFromQuest = true;

			// Floor and wall materials are bought through a purchase popup; every other category
			// is placed directly as a house element.
			if(tmpSubQuest.catToBuyOrderLearn == "Floors" || tmpSubQuest.catToBuyOrderLearn == "Walls")
			{
				if(tmpSubQuest.catToBuyOrderLearn == "Floors")
				{
					SC.scrollManger.SetCurrentSelectedCategory("Floors");
					SC.scrollManger.SetCurrentSelectedHouseMaterial(GlobalVariables.dicOfFloorMaterials[tmpSubQuest.idToBuyOrderLearn]);
				} else {
					SC.scrollManger.SetCurrentSelectedCategory("Walls");
					SC.scrollManger.SetCurrentSelectedHouseMaterial(GlobalVariables.dicOfWallMaterials[tmpSubQuest.idToBuyOrderLearn]);
				} 
				HouseMaterial hm = SC.scrollManger.GetCurrentSelectedHouseMaterial();

				string image = string.Empty;

				if(hm.category == "Floors")
				{
					// The thumbnail path is built from the material's category and XML_ID.
					image = "Thumbs/FloorCell_" + hm.XML_ID;
				} else {
					image = "Thumbs/Wall_" + hm.XML_ID;
				}

				SC.popUpManager.ShowPopupBuyMaterial(14, hm.price, true, true, image, true, true);

				SC.menuManager.ShowMenu(SC.menuManager.inGameMenu);
				SC.cameraManager.LookFromTop(true);

			} else {

				// Throws KeyNotFoundException if the category or id is not in the element
				// dictionaries.
				ElementObject eObject = GlobalVariables.dicOfDicOfHouseElements[tmpSubQuest.catToBuyOrderLearn][tmpSubQuest.idToBuyOrderLearn];

				// An element the player's level has not unlocked shows a popup with the required
				// level instead of being placed.
				if(eObject.unlockAfterLvl > ExperienceManager.Instance.Level)
				{
					SC.popUpManager.ShowPopWithQuestion(1, eObject.unlockAfterLvl.ToString(), false, true);
				} else {
					
					SC.menuManager.ShowMenu(SC.menuManager.inGameMenu);
					SC.cameraManager.LookFromTop(true);

					// The global counter is increased before it is assigned, so each placed
					// element gets a new id.
					GlobalVariables.idForInitialize ++;
					SC.scrollManger.SetCurrentSelectedHouseElement(null);

					eObject.id = GlobalVariables.idForInitialize;
					if(eObject.isHouseElement)
					{
						SC.houseManager.InstantiateHouseElement(eObject);
					} else {
						SC.houseManager.InstantiateWallHouseElement(eObject);
					}
					SC.houseManager.ShowGrid(true);
					SC.menuManager.ShowAllButtonsInIngameMenu(false);
					SC.menuManager.ShowEditElementColorAllBtn(false);
				}
			}	
			break;
		case QuestType.Order:
			//Order
			//Open OrderScroll with selected ClothOrder

			ShowOrdersScroll(tmpSubQuest);

			break;
		case QuestType.Learn:
			//Learn
			//Open ChangeScroll + OrderScroll

			ShowLearnScroll(tmpSubQuest);

			break;
		case QuestType.Sell:
			//Sell

			ClickedOnSellSubQuest(tmpSubQuest);

			break;
		case QuestType.Try:
			//TryClothes
			//Open ChangeScroll + OrderScroll

			ClickedOnTrySubQuest(tmpSubQuest);

			break;
		}
	}

	private void ShowOrdersScroll(SubQuest tmpSubQuest)
	{
		ClothesOrder selectedOrder = null;
		// Linear search where the last match wins. If no order matches, selectedOrder stays null
		// and the next line throws.
		foreach(ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[tmpSubQuest.catToBuyOrderLearn])
		{
			if(order.XML_ID == tmpSubQuest.idToBuyOrderLearn)
			{
				selectedOrder = order;
			}
		}

		// idOfStore is used as an index into listOfStores.
		Store store = GlobalVariables.listOfStores[selectedOrder.idOfStore];
		SC.scrollManger.SetCurrentSelectedStoreForOrder(store.nameOfStore);

		// The refresh runs before FocusScrollToElement so the focus works on the list built for
		// the store just selected.
		SC.scrollManger.RefreshOrdersScroll();
		
		ScrollRect sr = SC.menuManager.ordersScroll.transform.Find("ScrollRect").GetComponent<ScrollRect>();
		SC.scrollManger.FocusScrollToElement(tmpSubQuest.idToBuyOrderLearn, sr);
		
		SC.menuManager.ShowMenu(SC.menuManager.inGameMenu);
		SC.menuManager.OpenOrdersScroll(true);
		SC.menuManager.ShowAllButtonsInIngameMenu(false);
	}

	private void ShowLearnScroll(SubQuest tmpSubQuest)
	{
		// Does the same steps as ClickedOnTrySubQuest: it turns on human editing, selects the
		// store of the matching order and opens the change-clothes menu focused on the item.
		SC.humanManager.editHuman = true;

		ClothesOrder selectedOrder = null;
		foreach(ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[tmpSubQuest.catToBuyOrderLearn])
		{
			if(order.XML_ID == tmpSubQuest.idToBuyOrderLearn)
			{
				selectedOrder = order;
			}
		}

		Store store = GlobalVariables.listOfStores[selectedOrder.idOfStore];
		SC.scrollManger.SetCurrentSelectedStoreForOrder(store.nameOfStore);

		SC.scrollManger.FocusScrollElementChangeClothes(tmpSubQuest.idToBuyOrderLearn);
		
		SC.menuManager.ShowMenu(SC.menuManager.changeClothes);
		SC.menuManager.ShowAllButtonsInIngameMenu(false);
	}

	private void ClickedOnTrySubQuest(SubQuest tmpSubQuest)
	{
		SC.humanManager.editHuman = true;

		ClothesOrder selectedOrder = null;
		foreach(ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[tmpSubQuest.catToBuyOrderLearn])
		{
			if(order.XML_ID == tmpSubQuest.idToBuyOrderLearn)
			{
				selectedOrder = order;
			}
		}

		Store store = GlobalVariables.listOfStores[selectedOrder.idOfStore];
		SC.scrollManger.SetCurrentSelectedStoreForOrder(store.nameOfStore);
		
		SC.scrollManger.FocusScrollElementChangeClothes(tmpSubQuest.idToBuyOrderLearn);
		
		SC.menuManager.ShowMenu(SC.menuManager.changeClothes);
		SC.menuManager.ShowAllButtonsInIngameMenu(false);
	}

	private void ClickedOnSellSubQuest(SubQuest tmpSubQuest)
	{
		bool has = false;
		
		for(int i = 0; i < SC.storageManager.listOfOrderedClothesInStorage.Count; i ++)
		{
			// An item counts as in storage only when both its XML_ID and its category match.
			if(SC.storageManager.listOfOrderedClothesInStorage[i].XML_ID == tmpSubQuest.idToBuyOrderLearn &&
			   SC.storageManager.listOfOrderedClothesInStorage[i].category == tmpSubQuest.catToBuyOrderLearn)
			{
				has = true;
				break;
			}
		}
		
		if(has)
		{
			SC.scrollManger.RefreshOrderedClothesScroll();
			
			ScrollRect sr = SC.menuManager.orderedClothesScroll.transform.Find("ScrollRect").GetComponent<ScrollRect>();
			SC.scrollManger.FocusScrollToElement(tmpSubQuest.idToBuyOrderLearn, sr);
			
			SC.menuManager.ShowMenu(SC.menuManager.inGameMenu);
			SC.menuManager.OpenOrderedClothesScroll(true);
		} else {

			//Show orderScroll
			ShowOrdersScroll(tmpSubQuest);

		}
	}

	private void ClickedOnBuySubQuest(SubQuest tmpSubQuest)
	{
		// Opens the element scroll on the sub-quest's category and focuses it on the element's id.
		SC.menuManager.ShowAllButtonsInIngameMenu(false);
		
		SC.scrollManger.SetCurrentSelectedCategory(tmpSubQuest.catToBuyOrderLearn);
		SC.scrollManger.RefreshElementScroll();
		
		ScrollRect sr = SC.menuManager.elementScroll.transform.Find("ScrollRect").GetComponent<ScrollRect>();
		SC.scrollManger.FocusScrollToElement(tmpSubQuest.idToBuyOrderLearn, sr);
		
		SC.menuManager.ShowMenu(SC.menuManager.inGameMenu);
		SC.menuManager.OpenElementScroll(true);
	}

	//Finish
	public void FinishBuySubQuest(string category, int idOfEl)
	{
		// These four wrappers differ only in the QuestType they pass, and they swap the argument
		// order to id first.
		FinishSubQuest(idOfEl, category, QuestType.Buy);
	}
	
	public void FinishLearnSubQuest(string category, int idOfEl)
	{
		FinishSubQuest(idOfEl, category, QuestType.Learn);
	}
	
	public void FinishTrySubQuest(string category, int idOfEl)
	{
		FinishSubQuest(idOfEl, category, QuestType.Try);
	}

	public void FinishOrderSubQuest(string category, int idOfEl)
	{
		FinishSubQuest(idOfEl, category, QuestType.Order);
	}
	
	private void FinishSubQuest(int xmlId, string category, QuestType qType)
	{
		foreach(Quest q in listOfActiveQuests)
		{
			foreach(SubQuest sq in q.listOfSubQuests)
			{
				if(sq.typeOfQuest == qType)
				{
					// Every matching sub-quest in every active quest is marked, so one action can
					// complete several quests. No count is checked for these types.
					if(category == sq.catToBuyOrderLearn && xmlId == sq.idToBuyOrderLearn )
					{
						sq.finished = true;
					}
				}
			}
		}

		IsFinishedQuest();
	}

	/// <summary>
	/// Only Sell sub-quests are counted down, matched by category and id.
	/// </summary>
	public void SellCloth(ClothesOrder order, bool refreshScrolls)
	{
		foreach(Quest q in listOfActiveQuests)
		{
			foreach(SubQuest sq in q.listOfSubQuests)
			{
				if(sq.typeOfQuest == QuestType.Sell && order.category == sq.catToBuyOrderLearn && order.XML_ID == sq.idToBuyOrderLearn )
				{
					// Each sale counts down every matching Sell sub-quest. Example: a count of 2
					// becomes 1 and then 0, which marks it finished; a third sale makes it -1, and
					// the clamp below sets it back to 0 without running the finish block again.
					sq.countToBuyOrderLearn --;

					if(sq.countToBuyOrderLearn == 0)
					{
						sq.finished = true;

						SC.scrollManger.RefreshOrderedClothesScroll();

						// The store is switched only when no unfinished Order sub-quest exists for
						// this item.
						if(!HasFinishSubQuest(order.category, order.XML_ID, QuestType.Order)) //If no finish order if first selected store was container of order than refresh else no not be necessary!
						{
							ClothesOrder selectedOrder = null;
							foreach(ClothesOrder orderDic in GlobalVariables.dicOfClothOredersByCategories[sq.catToBuyOrderLearn])
							{
								if(orderDic.XML_ID == sq.idToBuyOrderLearn)
								{
									selectedOrder = orderDic;
								}
							}

							Store store = GlobalVariables.listOfStores[selectedOrder.idOfStore];
							SC.scrollManger.SetCurrentSelectedStoreForOrder(store.nameOfStore);

							if(refreshScrolls)
							{
								SC.scrollManger.RefreshOrdersScroll();
							}
						}
					}

					if(refreshScrolls)
					{
						SC.scrollManger.RefreshSubQuestsPanel(SC.scrollManger.currentSelectedQuest);
					}

					if(sq.countToBuyOrderLearn < 0)
					{
						sq.countToBuyOrderLearn = 0;
					}
				}
			}
		}

		// When refreshScrolls is false, this call does not flag completed quests.
		if(refreshScrolls)
		{
			IsFinishedQuest();
		}
	}

	/// <summary>
	/// Returns true when an active quest still has an unfinished sub-quest of this type for this
	/// category and id.
	/// </summary>
	public bool HasFinishSubQuest(string category, int idOfEl, QuestType type)
	{
		foreach(Quest q in listOfActiveQuests)
		{
			foreach(SubQuest sq in q.listOfSubQuests)
			{
				if(category == sq.catToBuyOrderLearn && idOfEl == sq.idToBuyOrderLearn && sq.typeOfQuest == type && !sq.finished)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Same as the overload above, but matches sub-quests of any type.
	/// </summary>
	public bool HasFinishSubQuest(string category, int idOfEl)
	{
		foreach(Quest q in listOfActiveQuests)
		{
			foreach(SubQuest sq in q.listOfSubQuests)
			{
				if(category == sq.catToBuyOrderLearn && idOfEl == sq.idToBuyOrderLearn && !sq.finished)
				{
					return true;
				}
			}
		}
		
		return false;
	}

	public void IsFinishedQuest()
	{
		bool isFinished = false;

		foreach(Quest q in listOfActiveQuests)
		{
			// A quest with no sub-quests also counts as finished.
			bool finished = true;

			foreach(SubQuest sq in q.listOfSubQuests)
			{
				if(sq.finished == false)
				{
					finished = false;
				}
			}

			if(finished == true)
			{
				isFinished = true;

				// The alert is shown only the first time a quest becomes finished.
				if(!q.finished)
				{
					q.finished = true;
					SC.menuManager.ShowAlertWithMessageAndComment(3, string.Empty);
				}
			}
		}

		// The scrolls are refreshed whenever any quest is fully finished, even one flagged on an
		// earlier call.
		if(isFinished)
		{
			SC.scrollManger.RefreshQuestScroll();
			SC.scrollManger.RefreshSubQuestsPanel(SC.scrollManger.currentSelectedQuest);
		}
	}

	public void FinishQuest(Quest currentQuest)
	{
		//add money 
		//add xp
		//add gems

		if(currentQuest.gems > 0)
		{
			gemsParticles.Play();
		}
		if(currentQuest.exp > 0)
		{
			expParticles.Play();
		}
		if(currentQuest.money > 0)
		{
			coinsParticles.Play();
		}

		// Each reward is tagged with the source "FinishedQuest" and the quest id.
		GemsManager.Instance.AddGems(currentQuest.gems, "FinishedQuest", currentQuest.id.ToString());
		ExperienceManager.Instance.AddExperience(currentQuest.exp, "FinishedQuest", currentQuest.id.ToString());
		MoneyManager.Instance.AddMoney(currentQuest.money, "FinishedQuest", currentQuest.id.ToString());

		// The reward is paid before the quest is removed and replaced at its index.
		RemoveCurrentQuest(currentQuest);
	}
}
