/*
 * Plain data holders for the shop catalogue: a store with its scene model, one designed dress
 * part, and a clothes order whose fields track prices, delivery timing, shelf placement and
 * learning state. SetValues copies one order into another field by field, so callers can refresh
 * an existing order object in place rather than replacing the reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Store {
	public string nameOfStore;
	public int id;
	public string nameOfthumb; 
	public GameObject refToModelOfStore;
}

public class DressPartDesign {
	public string typeOfDress;
	public string nameOfModel;
	public string nameOfDiffuseTex;
	public float specular;
}

public class ClothesOrder {
	public int slotId;
	public GameObject refToScrollItem;
	public int id;
	public int XML_ID;
	public bool usedByHuman;
	public string category;
	public string nameOfOrder;
	public string typeOfOrder;
	public int buyPrice;
	public int itemSellPrice;
	public int itemSellExp;
	public int level;
	public int numberOfClothes;
	public int numOfSecToFinishOrder;
	public string nameOfThumb;
	public bool arrived;
	public DateTime orderedTime;
	public bool ordered;
	public bool ordering;
	public StorageShelf refToShelf;
	/// <summary>
	/// Starts at -1 instead of the int default of 0; SetValues overwrites it with the source
	/// order's value.
	/// </summary>
	public int shelfSlotId = -1;
	public int idOfStore;
	public bool learned;
	public bool learning;
	public DateTime startLearning;
	public int timeForLearning;
	public int skipLearningPrice;
	public int learningPrice;
	public List<DressPartDesign> desingOfParts;

	public ClothesOrder() {
	}
	
	/// <summary>
	/// Copies the fields one at a time. The ordering flag is not copied, so the target keeps its
	/// own value for it. Reference fields such as refToScrollItem and refToShelf end up pointing at
	/// the same objects as the source.
	/// </summary>
	public void SetValues(ClothesOrder order) {
		slotId = order.slotId;
		refToScrollItem = order.refToScrollItem;
		shelfSlotId = order.shelfSlotId;
		usedByHuman = order.usedByHuman;
		typeOfOrder = order.typeOfOrder;
		id = order.id;
		XML_ID = order.XML_ID;
		category = order.category;
		nameOfOrder = order.nameOfOrder;
		buyPrice = order.buyPrice;
		itemSellPrice = order.itemSellPrice;
		itemSellExp = order.itemSellExp;
		level = order.level;
		numberOfClothes = order.numberOfClothes;
		numOfSecToFinishOrder = order.numOfSecToFinishOrder;
		nameOfThumb = order.nameOfThumb;
		arrived = order.arrived;
		orderedTime = order.orderedTime;
		idOfStore = order.idOfStore;
		learned = order.learned;
		startLearning = order.startLearning;
		timeForLearning = order.timeForLearning;
		skipLearningPrice = order.skipLearningPrice;
		ordered = order.ordered;
		learning = order.learning;
		learningPrice = order.learningPrice;
		refToShelf = order.refToShelf;
		// A new List is built so that adding or removing parts on either order leaves the other's
		// list alone, though the DressPartDesign objects inside are still shared.
		// order.desingOfParts must be non-null, since the List constructor throws on null.
		desingOfParts = new List<DressPartDesign> (order.desingOfParts);
	}
}
