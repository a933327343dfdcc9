/*
 * Generates random quests for the player. A Quest draws a boss picture, a number of sub-quests, a
 * name made from their kinds, and experience, coin and sometimes gem rewards that scale with the
 * player's level. Each SubQuest finds which kinds (Buy, Learn, Order, Sell, Try) have a candidate
 * category at the current level, then picks a kind, a category and an item at random. Both read
 * shared state: the catalogue and orders in GlobalVariables, ExperienceManager's level, and the
 * lists held by SC.questManager, storageManager and humanManager. The parameterless constructors
 * make empty objects that Parser.LoadQuests fills from a save.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;



public class Quest {
	public bool finished;
	public string name;
	public int id;
	public List<SubQuest> listOfSubQuests;
	public int exp;
	public int money;
	public int gems;
	public bool valid;
	public int bossType;
	public int questTip;
	
	/// <summary>
	/// Used when restoring a saved quest; only the sub-quest list is created here, and the caller
	/// sets every other field.
	/// </summary>
	public Quest() {
		listOfSubQuests = new List<SubQuest>();
	}
	
	public Quest(int id) {
		// The integer Random.Range excludes its upper bound, so bossType is always a valid index
		// into bossesLargeImages.
		bossType = UnityEngine.Random.Range (0, SC.questManager.bossesLargeImages.Count);
		this.id = id;
		finished = false;
		listOfSubQuests = new List<SubQuest> ();
		int numOfSubQuests;
		// Up to level 5, Range(1, 3) draws 1 or 2 sub-quests; above it, from 1 to
		// numOfQuestsInQuests minus one.
		if(ExperienceManager.Instance.Level <= 5) {
			numOfSubQuests = UnityEngine.Random.Range (1, 3);
		} else {
			numOfSubQuests = UnityEngine.Random.Range (1, GlobalVariables.numOfQuestsInQuests);
		}

		for (int i = 0; i < numOfSubQuests; i++) {
			// The id is the count of sub-quests kept so far, so kept sub-quests are numbered 0, 1,
			// 2 even when an attempt is dropped.
			SubQuest subquest = new SubQuest(listOfSubQuests.Count);
			bool subSame = false;
			foreach(SubQuest sq in listOfSubQuests) {
				if(subquest.catToBuyOrderLearn == sq.catToBuyOrderLearn && subquest.idToBuyOrderLearn == sq.idToBuyOrderLearn) {
					subSame = true;
				}
			}
			// An attempt that chose nothing (created false) or repeats an earlier category and
			// item is dropped, so a quest can end up with fewer sub-quests than were drawn.
			if(subquest.created && !subSame) {
				listOfSubQuests.Add (subquest);
			}
		}
		// With every attempt dropped the quest is marked invalid, and the caller decides what to
		// do with it.
		if(listOfSubQuests.Count != 0) {
			valid = true;
		} else {
			valid = false;
		}
		List<QuestType> listOfTypes = new List<QuestType> ();
		foreach (SubQuest subQuest in listOfSubQuests) {
			listOfTypes.Add(subQuest.typeOfQuest);
		}
		// Kinds are listed once each, in first-seen order, each followed by a space; Buy, Sell,
		// Buy gives "Buy Sell ". name starts out null, and appending to null in C# yields just the
		// appended text.
		listOfTypes = listOfTypes.ToList().Distinct().ToList();

		foreach (QuestType type in listOfTypes) {
			name = name + type.ToString() + " ";
		}
		
		// listOfLevels is sorted by id. Level L uses row L-1 while L is below the row count, and
		// the last row otherwise; with 10 rows, level 3 reads index 2 and level 12 reads index 9.
		Level lvl = GlobalVariables.listOfLevels[GlobalVariables.listOfLevels.Count-1];
		if(ExperienceManager.Instance.Level < GlobalVariables.listOfLevels.Count) {
			lvl = GlobalVariables.listOfLevels [ExperienceManager.Instance.Level-1];
		}
		int tempExp = UnityEngine.Random.Range (lvl.minQuestExp, lvl.maxQuestExp);
		// Rewards are rounded down to a multiple of ten; a draw of 237 from Range(120, 260)
		// becomes 230. The upper bound itself is never drawn.
		tempExp = tempExp - tempExp % 10;
		if(ExperienceManager.Instance.Level == 1) {
			exp = 400;
		} else {
			exp = tempExp;
		}
		int currentLevel = ExperienceManager.Instance.Level;
		int tempCoins = UnityEngine.Random.Range (lvl.minQuestCoins, lvl.maxQuestCoins);
		tempCoins = tempCoins - tempCoins % 10;
		money = tempCoins;

		// questTip is drawn from 0 to 3.
		questTip = UnityEngine.Random.Range (0, 4);

		// questCount is also restored from the save, so the cycle runs on across sessions. Every
		// tenth quest generated (count 10, 20, ...) also pays 1 or 2 gems; all other quests keep
		// gems at 0.
		SC.questManager.questCount++;
		Debug.Log ("SC.questManager.questCount " + SC.questManager.questCount);
		if (SC.questManager.questCount % 10 == 0) {
			gems = UnityEngine.Random.Range(1,3);
		}
	}
}

public class SubQuest {

	public int id;
	public bool finished;
	public QuestType typeOfQuest;
	public string nameOfItem;
	public int idToBuyOrderLearn;
	public string catToBuyOrderLearn;
	/// <summary>
	/// How many items the sub-quest asks for; it is always 1 except for Sell quests.
	/// </summary>
	public int countToBuyOrderLearn;
	/// <summary>
	/// Set once a kind and an item have been chosen; Quest(int) drops sub-quests that leave it
	/// false.
	/// </summary>
	public bool created;

	/// <summary>
	/// Empty sub-quest, filled field by field when a save is restored.
	/// </summary>
	public SubQuest() {}

	/// <summary>
	/// Each CanCreate method returns the categories that have at least one candidate. Only
	/// non-empty results become keys, so any key drawn below is a kind with work to give. With no
	/// keys, created stays false.
	/// </summary>
	public SubQuest(int id) {
		created = false;
		this.id = id;
		finished = false;
		Dictionary<QuestType, List<string>> dicOfPosibleQuests = new Dictionary<QuestType, List<string>> ();
		List<string> listOfPosibleCatForSingleQuest = new List<string> ();
		listOfPosibleCatForSingleQuest = CanCreateBuyQuest ();
		if (listOfPosibleCatForSingleQuest.Count != 0) {
			dicOfPosibleQuests.Add(QuestType.Buy, listOfPosibleCatForSingleQuest);
		} 
		listOfPosibleCatForSingleQuest = CanCreateLearnQuest ();
		if (listOfPosibleCatForSingleQuest.Count != 0) {
			dicOfPosibleQuests.Add(QuestType.Learn, listOfPosibleCatForSingleQuest);
		}
		listOfPosibleCatForSingleQuest = CanCreateOrderQuest ();
		if (listOfPosibleCatForSingleQuest.Count != 0) {
			dicOfPosibleQuests.Add(QuestType.Order, listOfPosibleCatForSingleQuest);
		}
		listOfPosibleCatForSingleQuest = CanCreateSellQuest ();
		if (listOfPosibleCatForSingleQuest.Count != 0) {
			dicOfPosibleQuests.Add(QuestType.Sell, listOfPosibleCatForSingleQuest);
		}
		listOfPosibleCatForSingleQuest = CanCreateTryQuest ();
		if (listOfPosibleCatForSingleQuest.Count != 0) {
			dicOfPosibleQuests.Add(QuestType.Try, listOfPosibleCatForSingleQuest);
		}
			List<QuestType> listOfTypeKeys = new List<QuestType> (dicOfPosibleQuests.Keys.Distinct());
			// Range(0, 0) returns 0 when no kind qualified; that value is not used, because of the
			// check that follows.
			int rand = UnityEngine.Random.Range (0, listOfTypeKeys.Count);
		if(listOfTypeKeys.Count != 0) {
			switch (listOfTypeKeys [rand]) {
			case QuestType.Buy:
				BuyQuest (dicOfPosibleQuests[QuestType.Buy]);
				break;
			case QuestType.Order:
				OrderQuest (dicOfPosibleQuests[QuestType.Order]);
				break;
			case QuestType.Learn:
				LearnQuest (dicOfPosibleQuests[QuestType.Learn]);
				break;
			case QuestType.Sell:
				SellQuest (dicOfPosibleQuests[QuestType.Sell]);
				break;
			case QuestType.Try:
				TryQuest (dicOfPosibleQuests[QuestType.Try]);
				break;
			}
		}
	}
	
	/// <summary>
	/// Scans namesOfAllCategories, to which the parser appends "Walls" and "Floors". An element
	/// category qualifies when any of its elements is unlocked at the current level; CashRegisters
	/// qualify only above level 5, and StaticElements and StorageShelves never qualify. Walls and
	/// Floors qualify when any of their materials is unlocked. The break adds each category at most
	/// once per branch.
	/// </summary>
	private List<string> CanCreateBuyQuest () {
		List<string> listOfCategories = new List<string> ();
		foreach (string category in GlobalVariables.namesOfAllCategories) {
			int level = ExperienceManager.Instance.Level;
			if(category == "CashRegisters") {
				if (GlobalVariables.dicOfListOfHouseElements.ContainsKey (category) && level > 5) {
					foreach (ElementObject el in GlobalVariables.dicOfListOfHouseElements[category]) {
						if (el.unlockAfterLvl <= ExperienceManager.Instance.Level) {
							listOfCategories.Add (category);
							break;
						}
					}
				}
			} else if (GlobalVariables.dicOfListOfHouseElements.ContainsKey (category) && category != "StaticElements" && category != "StorageShelves") {
				foreach (ElementObject el in GlobalVariables.dicOfListOfHouseElements[category]) {
					if (el.unlockAfterLvl <= ExperienceManager.Instance.Level) {
						listOfCategories.Add (category);
						break;
					}
				}
			}

			if (category == "Walls") {
				foreach (HouseMaterial mat in GlobalVariables.dicOfWallMaterials.Values) {
					if (mat.unlockAfterLvl <= ExperienceManager.Instance.Level) {
						listOfCategories.Add (category);
						break;
					}
				}			
			}

			if (category == "Floors") {
				foreach (HouseMaterial mat in GlobalVariables.dicOfFloorMaterials.Values) {
					if (mat.unlockAfterLvl <= ExperienceManager.Instance.Level) {
						listOfCategories.Add (category);
						break;
					}
				}
			}
		}
		return listOfCategories;
	}
	
	/// <summary>
	/// usedCategories is shared across quests and restored from the save, so each category is asked
	/// for by at most one Buy sub-quest. If every candidate category is already used, nothing is
	/// set and created stays false.
	/// </summary>
	private void BuyQuest (List<string> listOfCategories) {
		foreach (string cat in SC.questManager.usedCategories) {
			listOfCategories.RemoveAll (c => c == cat);
		}
		if (listOfCategories.Count > 0) {

			typeOfQuest = QuestType.Buy;

			int rand = UnityEngine.Random.Range (0, listOfCategories.Count);
			catToBuyOrderLearn = listOfCategories [rand];
			
			if (catToBuyOrderLearn == "Walls") {
				List<HouseMaterial> listOfWallMaterials = new List<HouseMaterial> ();
				foreach (HouseMaterial mat in GlobalVariables.dicOfWallMaterials.Values) {
					if (mat.unlockAfterLvl <= ExperienceManager.Instance.Level) {
						listOfWallMaterials.Add (mat);
					}
				}
				// This list has at least one entry, because CanCreateBuyQuest accepted this
				// category only when it had an unlocked material.
				int index = UnityEngine.Random.Range (0, listOfWallMaterials.Count);
				idToBuyOrderLearn = listOfWallMaterials [index].XML_ID;
				nameOfItem = listOfWallMaterials [index].nameOfMat;
			} else if (catToBuyOrderLearn == "Floors") {
				List<HouseMaterial> listOfFloorMaterials = new List<HouseMaterial> ();
				foreach (HouseMaterial mat in GlobalVariables.dicOfFloorMaterials.Values) {
					if (mat.unlockAfterLvl <= ExperienceManager.Instance.Level) {
						listOfFloorMaterials.Add (mat);
					}
				}
				int index = UnityEngine.Random.Range (0, listOfFloorMaterials.Count);
				idToBuyOrderLearn = listOfFloorMaterials [index].XML_ID;
				nameOfItem = listOfFloorMaterials [index].nameOfMat;
			} else {
				List<ElementObject> listOfElementsForQuest = new List<ElementObject> ();
				foreach (ElementObject element in GlobalVariables.dicOfListOfHouseElements[catToBuyOrderLearn]) {
					if (element.unlockAfterLvl <= ExperienceManager.Instance.Level) {
						listOfElementsForQuest.Add (element);
					}
				}
				int index = UnityEngine.Random.Range (0, listOfElementsForQuest.Count);
				
				idToBuyOrderLearn = listOfElementsForQuest [index].XML_ID;
				nameOfItem = listOfElementsForQuest[index].name;

			}
			created = true;
			countToBuyOrderLearn = 1;
			// Recording the category here is what excludes it from later Buy sub-quests.
			SC.questManager.usedCategories.Add (catToBuyOrderLearn);
		}
	}

	/// <summary>
	/// A category qualifies when it holds a learned order at or below the player's level whose
	/// XML_ID is not among the orders already in storage. The comparison uses XML_ID only, so an
	/// order in another category with the same id counts as a match.
	/// </summary>
	private List<string> CanCreateOrderQuest () {
		List<string> listOfCategories = new List<string> ();
		foreach (string category in GlobalVariables.namesOfOrderCategoryNames) {
			foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[category]) {
				bool sameOrder = false;
				foreach (ClothesOrder orderInStorageShelf in SC.storageManager.listOfOrderedClothesInStorage) {
					if (orderInStorageShelf.XML_ID == order.XML_ID) {
						sameOrder = true;
					}
				}
				if (!sameOrder && order.learned && order.level <= ExperienceManager.Instance.Level) {
					listOfCategories.Add (category);
					break;
				}
			}
		}
		return listOfCategories;
	}

	private void OrderQuest (List<string> listOfCategories) {
		created = true;
		typeOfQuest = QuestType.Order;
		int rand = UnityEngine.Random.Range (0, listOfCategories.Count);
		catToBuyOrderLearn = listOfCategories [rand];

		List<ClothesOrder> listOfPossibleOrder = new List<ClothesOrder> ();
		// The chosen category passed CanCreateOrderQuest, which demands an order meeting these
		// tests and the level test too, so this list has at least one entry.
		foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[catToBuyOrderLearn]) {
			bool sameOrder = false;
			foreach (ClothesOrder orderInStorageShelf in SC.storageManager.listOfOrderedClothesInStorage) {
				if (orderInStorageShelf.XML_ID == order.XML_ID) {
					sameOrder = true;
				}
			}
			if (!sameOrder && order.learned) {
				listOfPossibleOrder.Add(order);
			}
		}
		if (listOfPossibleOrder.Count > 0) {

			int rand1 = UnityEngine.Random.Range (0, listOfPossibleOrder.Count);
			idToBuyOrderLearn = listOfPossibleOrder [rand1].XML_ID;
			nameOfItem = listOfPossibleOrder [rand1].nameOfOrder;
			countToBuyOrderLearn = 1;
		}
	}

	/// <summary>
	/// A category qualifies when it holds an order at or below the player's level that is not yet
	/// learned.
	/// </summary>
	private List<string> CanCreateLearnQuest () {
		List<string> listOfCategories = new List<string> ();
		foreach (string category in GlobalVariables.namesOfOrderCategoryNames) {
			foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[category]) {
				if (!order.learned && order.level <= ExperienceManager.Instance.Level) {
					listOfCategories.Add (category);
					break;
				}
			}
		}
		return listOfCategories;
	}

	private void LearnQuest (List<string> listOfCategories) {
		created = true;
		typeOfQuest = QuestType.Learn;
		int rand = UnityEngine.Random.Range (0, listOfCategories.Count);
		catToBuyOrderLearn = listOfCategories [rand];

		List<ClothesOrder> listOfPossibleOrder = new List<ClothesOrder> ();
		foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[catToBuyOrderLearn]) {
			if (!order.learned && order.level <= ExperienceManager.Instance.Level) {
				listOfPossibleOrder.Add(order);
			}
		}
		// The list cannot be empty, because its filter is the same one CanCreateLearnQuest used to
		// accept the category.
		int rand1 = UnityEngine.Random.Range (0, listOfPossibleOrder.Count);
		idToBuyOrderLearn = listOfPossibleOrder [rand1].XML_ID;
		nameOfItem = listOfPossibleOrder [rand1].nameOfOrder;
		countToBuyOrderLearn = 1;
	}

	/// <summary>
	/// A category qualifies when it holds a learned order at or below the player's level.
	/// </summary>
	private List<string> CanCreateSellQuest () {
		List<string> listOfCategories = new List<string> ();
		foreach (string category in GlobalVariables.namesOfOrderCategoryNames) {
			foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[category]) {
				if (order.learned && order.level <= ExperienceManager.Instance.Level) {
					listOfCategories.Add (category);
					break;
				}
			}
		}
		return listOfCategories;
	}

	private void SellQuest (List<string> listOfCategories) {
		created = true;
		typeOfQuest = QuestType.Sell;
		int rand = UnityEngine.Random.Range (0, listOfCategories.Count);
		catToBuyOrderLearn = listOfCategories [rand];
		
		List<ClothesOrder> listOfPossibleOrder = new List<ClothesOrder> ();
		foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[catToBuyOrderLearn]) {
			if (order.learned && order.level <= ExperienceManager.Instance.Level) {
				listOfPossibleOrder.Add(order);
			}
		}
		int rand1 = UnityEngine.Random.Range (0, listOfPossibleOrder.Count);
		ClothesOrder chosenOrder = listOfPossibleOrder [rand1];
		idToBuyOrderLearn = chosenOrder.XML_ID;
		nameOfItem = listOfPossibleOrder [rand1].nameOfOrder;
		int currentLevel = ExperienceManager.Instance.Level;
		// Levels 1 and 2 ask for 5 and 7 items; level 0 or below is clamped to 5.
		if (currentLevel <= 2) {
			int index = currentLevel - 1;
			if(index < 0) {
				index = 0;
			}
			countToBuyOrderLearn = 5 + index * 2;
		} else {
			// Above level 2 the count is drawn between 5+(L-3)*2 and 5+(L-1)*2, excluding the
			// upper bound. Level 3 draws from 5 to 8, and level 5 from 9 to 12.
			countToBuyOrderLearn = UnityEngine.Random.Range (5 + (currentLevel - 3) * 2, 5 + (currentLevel - 1) * 2);
		}
	}

	/// <summary>
	/// A category qualifies when it holds a learned order at or below the player's level that, by
	/// XML_ID, is not in humanManager.listOfUsedClothes.
	/// </summary>
	private List<string> CanCreateTryQuest () {
		List<string> listOfCategories = new List<string> ();
		foreach (string category in GlobalVariables.namesOfOrderCategoryNames) {
			foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[category]) {
				bool sameOrder = false;
				foreach (ClothesOrder orderInUsedClothes in SC.humanManager.listOfUsedClothes) {
					if (orderInUsedClothes.XML_ID == order.XML_ID) {
						sameOrder = true;
					}
				}
				if (!sameOrder && order.level <= ExperienceManager.Instance.Level && order.learned) {
					listOfCategories.Add (category);
					break;
				}
			}
		}
		return listOfCategories;
	}

	private void TryQuest (List<string> listOfCategories) {
		created = true;
		typeOfQuest = QuestType.Try;
		int rand = UnityEngine.Random.Range (0, listOfCategories.Count);
		catToBuyOrderLearn = listOfCategories [rand];
		
		List<ClothesOrder> listOfPossibleOrder = new List<ClothesOrder> ();
		foreach (ClothesOrder order in GlobalVariables.dicOfClothOredersByCategories[catToBuyOrderLearn]) {
			bool sameOrder = false;
			foreach (ClothesOrder orderInUsedClothes in SC.humanManager.listOfUsedClothes) {
				if (orderInUsedClothes.XML_ID == order.XML_ID) {
					sameOrder = true;
				}
			}
			if (!sameOrder && order.learned && order.level <= ExperienceManager.Instance.Level) {
				listOfPossibleOrder.Add(order);
			}
		}
		// The filter matches CanCreateTryQuest's, so the chosen category yields at least one order
		// here.
		int rand1 = UnityEngine.Random.Range (0, listOfPossibleOrder.Count);
		idToBuyOrderLearn = listOfPossibleOrder [rand1].XML_ID;
		nameOfItem = listOfPossibleOrder [rand1].nameOfOrder;
		countToBuyOrderLearn = 1;
	}
}
