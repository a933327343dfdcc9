using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class StorageManager : MonoBehaviour {

	public Animator orderIndicator;
	public List<ClothesOrder> listOfOrderedClothesInStorage;
	public List<ClothesOrder> listOfLearningClothesInStorage;
	public List<StorageShelf> listOfStorageShelves;
	public int numOfUnlockedSlots;
	public List<ElementObject> listOfShowWindows;
	public List<ElementObject> listOfRacks;
	public List<ElementObject> listOfCashRegisters;

	public ClothesOrder clothesOrderForSettingOnRack;
	RaycastHit hit;
	Vector3 lastMousePosition;

	public HumanManager storageGirl;

	public List<Material> listOfBoxMaterials;
	public List<Material> listOfBagsMaterials;

	public GameObject refToHumanBox;

	[HideInInspector]
	public bool finishSelling;

	void Awake(){
		listOfCashRegisters = new List<ElementObject> ();
		listOfRacks = new List<ElementObject> ();
		listOfShowWindows = new List<ElementObject> ();
		listOfLearningClothesInStorage = new List<ClothesOrder> ();
		listOfStorageShelves = new List<StorageShelf> ();
		listOfOrderedClothesInStorage = new List<ClothesOrder> ();
	}

	public void RemoveElement(ElementObject el){
		int index = -1;
		if(el.rackForDresses){
			for(int i =0 ; i<listOfRacks.Count;i++){
				if(listOfRacks[i].id == el.id){
					index = i;
				}
			}
			if(index!=-1)listOfRacks.RemoveAt(index);
		}
		index = -1;
		if(el.cashRegister){
			for(int i =0 ; i<listOfCashRegisters.Count;i++){
				if(listOfCashRegisters[i].id == el.id){
					index = i;
				}
			}
			if(index!=-1)listOfCashRegisters.RemoveAt(index);
		}

	}

	public void SellClothes(){
		if (listOfCashRegisters.Count == 0 || listOfRacks.Count == 0) {
			finishSelling = true;
			return;
		}
		StartCoroutine (UpdateSellClothesAfterStart ());
		StopNotification ();
	}

	void StopNotification(){
		int id = -1;

		if (PlayerPrefs.HasKey ("NotificationId")) {
			id = PlayerPrefs.GetInt ("NotificationId");
		}

		if (id != -1) {
			#if UNITY_ANDROID
			AndroidExtension.CallMethod("cancelNotification",id);
			#elif UNITY_IPHONE
			IPhoneExtension.CancelNotification(id);
			#endif
		}
	}

	IEnumerator UpdateSellClothesAfterStart(){

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		TimeSpan offset = DateTime.Now.Subtract (GlobalVariables.house.savedHouse);

		Debug.Log ("offset.TotalMinutes " + offset.TotalMinutes);

		float tmpSellPerMinute = GlobalVariables.listOfLevels [GlobalVariables.listOfLevels.Count - 1].selPerMinute;

		if (ExperienceManager.Instance.Level < GlobalVariables.listOfLevels.Count) {
			tmpSellPerMinute = GlobalVariables.listOfLevels [(ExperienceManager.Instance.Level - 1)].selPerMinute;
		}

		int numOfClothes = Mathf.RoundToInt (tmpSellPerMinute * Math.Abs((float)offset.TotalMinutes));
		Debug.Log ("COUNT FOR SELL " + numOfClothes);

		int i = 0;
		List<ElementObject> tmpListOfRacks = new List<ElementObject> ();
		foreach (ElementObject obj in listOfRacks) {
			tmpListOfRacks.Add (obj);
		}
		Dictionary<int,int> amountOfCashByCahsReg = new Dictionary<int, int> ();
		int amountOfExp = 0;
		while (i < numOfClothes) {
			if (tmpListOfRacks.Count > 0) {
				int removeId = -1;
				for (int j = 0; j < tmpListOfRacks.Count; j++) {

					if (tmpListOfRacks [j].refToRackManager.countOfClothes != 0 && i < numOfClothes) {

						ElementObject tmpCashReg = listOfCashRegisters [UnityEngine.Random.Range (0, listOfCashRegisters.Count)];
						int amountOfMoneyTmp = 0;

						if (amountOfCashByCahsReg.ContainsKey (tmpCashReg.id)) {
							amountOfMoneyTmp = amountOfCashByCahsReg [tmpCashReg.id];
							amountOfCashByCahsReg.Remove (tmpCashReg.id);
						}
							
						amountOfMoneyTmp+=tmpListOfRacks [j].refToRackManager.currentOrder.itemSellPrice;

						amountOfCashByCahsReg.Add (tmpCashReg.id, amountOfMoneyTmp);

						amountOfExp += tmpListOfRacks [j].refToRackManager.currentOrder.itemSellExp;

						SC.questManager.SellCloth (tmpListOfRacks [j].refToRackManager.currentOrder,false);

						tmpListOfRacks [j].refToRackManager.RemoveCloth ();
						i += 1;

					} else {
						removeId = j;
					}
				}
				if (removeId != -1) {
					tmpListOfRacks.RemoveAt (removeId);
				}
			} else {
				i = numOfClothes;
			}

		}
		int amountOfCash = 0;
		foreach (ElementObject cashReg in listOfCashRegisters) {
			foreach (int key in amountOfCashByCahsReg.Keys) {
				if (cashReg.id == key) {
					AddCashToCashRegister (amountOfCashByCahsReg [key], cashReg.id);
				}
			}
		}
		foreach (int key in amountOfCashByCahsReg.Keys) {
			amountOfCash += amountOfCashByCahsReg [key];
		}
			
		ExperienceManager.Instance.AddExperience (amountOfExp, "Buy", "ExpAfterStart");

		Debug.Log ("EARNED MONEY  " + amountOfCash);

		SC.questManager.IsFinishedQuest ();

		foreach (ElementObject rack in listOfRacks) {
			if (rack.refToRackManager.countOfClothes <= 0) {
				rack.refToRackManager.currentOrder = null;
			}
		}
		finishSelling = true;

	}

	public void SellClothAfterStart(ClothesOrder order, ElementObject cashReg){

		SC.questManager.SellCloth (order, false);

		ExperienceManager.Instance.AddExperience (order.itemSellExp, "Buy", "Clothes");
		MoneyManager.Instance.AddMoney (0, "BuyClothItem", order.idOfStore + "_" + order.XML_ID);
		AddCashToCashRegister (order.itemSellPrice, cashReg.id);
	}


	void AutoCollectMoney(){
		foreach (ElementObject cashReg in listOfCashRegisters) {
			CollctMoneyFromCashRegister (cashReg);
		}
	}

	void CollctMoneyFromCashRegister(ElementObject cash){
		if (cash != null) {
			ElementObject currentCashRegister = FindCashRegister (cash.id);

			int amountOfMoney = currentCashRegister.amountOfCash;
			if (amountOfMoney >= 0) {
				currentCashRegister.amountOfCash = 0;
				currentCashRegister.UpdateCashRegister ();
				MoneyManager.Instance.AddMoney (amountOfMoney, "CollectMoney", currentCashRegister.XML_ID.ToString());
				SC.particleManager.LerpParticle (currentCashRegister.refToModel.transform.Find ("Money").transform, SC.cameraManager.endHolderForCoins, "Coins", amountOfMoney);
				SC.particleManager.LerpParticle (currentCashRegister.refToModel.transform.Find ("Money").transform, SC.cameraManager.endHolderForExp, "Exp", 10);


				ExperienceManager.Instance.AddExperience (10, "CollectMoney", currentCashRegister.XML_ID.ToString());

				if (!SC.tutorialManager.IsFinished ()) {
					SC.tutorialManager.HideHand ();
				}

				Animator cashAnimator = currentCashRegister.refToModel.transform.Find ("Money").transform.GetComponent<Animator> ();
				if (cashAnimator != null) {
					cashAnimator.SetBool ("Show", false);
				}

				if(!SC.tutorialManager.IsFinished() && SC.tutorialManager.ReturnCurrentState()==TutorialState.CollectMoney){
					SC.tutorialManager.FinishCollcetMoney();
				}
			}
		}
	}

	float currentTimeAutoCollect;
	void Update () {

		if (currentTimeAutoCollect < 60) {
			currentTimeAutoCollect += Time.deltaTime;
		} else {
			currentTimeAutoCollect = 0;

			if (SC.tutorialManager.ReturnCurrentState () == TutorialState.Finished) {
				AutoCollectMoney ();
			}
		}


		if (listOfOrderedClothesInStorage.Count > 0) {
			orderIndicator.SetBool ("Start", true);
		}else{
			orderIndicator.SetBool ("Start", false);
		}

		if (!GlobalVariables.clickedOnGUI && !SC.cameraManager.lookFromTop && !SC.cameraManager.rotateing && !SC.cameraManager.zooming && !SC.cameraManager.moveing) {
		
			//CHECK DE TOUCH FOR COLLECT MONEY
			if (Input.GetMouseButtonUp (0) && Vector3.Distance (lastMousePosition, Input.mousePosition) < 20f) {
				if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerBox)) {
					BoxManager boxManager = hit.transform.parent.GetComponent<BoxManager> ();
					if (boxManager != null) {
						boxManager.ClickedOnBox ();
					}
				} else {
					if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerCash)) {
						ElementObjectInspector el = hit.transform.parent.GetComponent<ElementObjectInspector> ();
						CollctMoneyFromCashRegister (el.element);

					}
				}
			}

			//CHECK DE TOUCH FOR SET CLOTHES ON RACK
			if (Input.GetMouseButtonUp (0) && Vector3.Distance (lastMousePosition, Input.mousePosition) < 20f && clothesOrderForSettingOnRack != null) {

				float distanceTmp = Mathf.Infinity;

				if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerFloor)) {
					distanceTmp = Vector3.Distance (SC.cameraManager.mainCamera.transform.position, hit.point);
				}

				if (Physics.Raycast (SC.cameraManager.mainCamera.ScreenPointToRay (Input.mousePosition), out hit, distanceTmp, GlobalVariables.layerElement)) {
					
					ElementObject el = FindElementObj (hit.transform);
					if ((el != null && el.refToRackManager != null && el.refToRackManager.currentOrder == null)
						|| (el != null && el.refToRackManager != null && el.refToRackManager.currentOrder != null
							&& el.refToRackManager.currentOrder.XML_ID == clothesOrderForSettingOnRack.XML_ID
							&& el.refToRackManager.currentOrder.category == clothesOrderForSettingOnRack.category)) {
						storageGirl.SetOrderEndElement (clothesOrderForSettingOnRack, el);
					}
				}
					
				if(!SC.tutorialManager.IsFinished() && SC.tutorialManager.ReturnCurrentState()==TutorialState.SetOnRack){
					SC.menuManager.ShowOrderBtnInIngameMenu(true);
				}

				SC.menuManager.ShowArrowsOnRacks (false);
				clothesOrderForSettingOnRack = null;
			}
		}
		if (!GlobalVariables.clickedOnGUI && Input.GetMouseButtonDown (0)) {
			lastMousePosition = Input.mousePosition;
		}

	}

	public void AddRack(ElementObject rack){
		listOfRacks.Add (rack);
	}

	public void AddShowWindows(ElementObject ob){
		listOfShowWindows.Add (ob);
	}

	public void AddStorageShelf(ElementObject shelf){
		StorageShelf shelfForAdd = new StorageShelf(shelf.refToModel);
		listOfStorageShelves.Add (shelfForAdd);

		numOfUnlockedSlots += shelfForAdd.listOfBoxes.Count;
	}

	public void SetCashToCashRegister(int idOfCashRegister){
		StartCoroutine (SetCashToCashRegisterCorutine (idOfCashRegister));
	}

	IEnumerator SetCashToCashRegisterCorutine(int idOfCashRegister){
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

		ElementObject currentCashRegister = FindCashRegister (idOfCashRegister);
		currentCashRegister.refToModel.transform.Find ("Money").gameObject.SetActive (true);

		TextMesh moneyLabelTM = currentCashRegister.refToModel.transform.Find ("Money").GetChild (0).Find ("MoneyLabel").GetComponent<TextMesh> ();
		moneyLabelTM.text = currentCashRegister.amountOfCash.ToString ();

		Animator cashAnimator = currentCashRegister.refToModel.transform.Find ("Money").transform.GetComponent<Animator> ();
		if (cashAnimator != null) {

			if(currentCashRegister.amountOfCash > 0 && SC.tutorialManager.IsFinished()){
				cashAnimator.SetBool ("Show", true);
			}
		}
	}

	ElementObject FindCashRegister(int idOfCashRegister){

		ElementObject retElement = null;
		foreach (ElementObject cashReg in listOfCashRegisters) {
			if (cashReg.id == idOfCashRegister) {
				retElement = cashReg;
			}
		}

		return retElement;
	}

	public void AddCashToCashRegister(int amountOfCash, int idOfCashRegister){

		ElementObject currentCashRegister = FindCashRegister (idOfCashRegister);

		currentCashRegister.amountOfCash += amountOfCash;
		TextMesh moneyLabelTM = currentCashRegister.refToModel.transform.Find ("Money").GetChild (0).Find ("MoneyLabel").GetComponent<TextMesh> ();
		moneyLabelTM.text = currentCashRegister.amountOfCash.ToString ();

		currentCashRegister.UpdateCashRegister ();
		Animator cashAnimator = currentCashRegister.refToModel.transform.Find ("Money").transform.GetComponent<Animator> ();
		if (cashAnimator != null && currentCashRegister.amountOfCash > 0) {
			cashAnimator.SetBool ("Show", true);
		}

	}

	public void AddCashRegister(ElementObject cash){

		listOfCashRegisters.Add (cash);
		SetCashToCashRegister (cash.id);
	}

	public void RemoveOrderFromStorage(ClothesOrder order){
		StartCoroutine (RemoveOrderFromStorageCorutine(order));
	}

	IEnumerator RemoveOrderFromStorageCorutine(ClothesOrder order){
		order.ordered = false;
		int indexToDelete = -1;
		int id = 0;
		foreach (ClothesOrder orderOr in listOfOrderedClothesInStorage) {
			if (orderOr.id == order.id) {
				indexToDelete = id;
			}
			id++;
		}

		ClothesOrder tmpClothesOrder = new ClothesOrder ();
		tmpClothesOrder.SetValues (listOfOrderedClothesInStorage [indexToDelete]);

		listOfOrderedClothesInStorage.RemoveAt (indexToDelete);

		SC.scrollManger.RefreshOrderedClothesScroll ();

		yield return new WaitForEndOfFrame ();
		if (clothesOrderForSettingOnRack != null) {
			if (clothesOrderForSettingOnRack.id != order.id) {
				Debug.Log ("HERE " + clothesOrderForSettingOnRack.id);
				SC.scrollManger.SelectOrderedClothes (clothesOrderForSettingOnRack, false);
			} else {
				SC.storageManager.SetClothesOrderForSettingOnRack (null);
				SC.menuManager.ShowArrowsOnRacks (false);
			}
		} else {
			SC.storageManager.SetClothesOrderForSettingOnRack (null);
			SC.menuManager.ShowArrowsOnRacks (false);
		}

		refToHumanBox.transform.Find ("Mesh").GetComponent<MeshRenderer> ().sharedMaterial = listOfBoxMaterials [order.idOfStore];
		storageGirl.humanMover.SetBox (refToHumanBox, true);
	}

	public ElementObject FindElementObj(Transform root){
		ElementObject retElement = null;
		if(root.GetComponent<ElementObjectInspector>()!=null){
			retElement = root.GetComponent<ElementObjectInspector>().element;
		}else{
			retElement = FindElementObj(root.parent);
		}

		ElementObject elObj = null;

		foreach (ElementObject el in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfElements) {
			if (el.id == retElement.id) {
				elObj = el;
			}
		}

		return elObj;
	}

	public void UpdateLearnedOrder(ClothesOrder order){

		int id = -1;
		int i = 0;
		foreach (ClothesOrder tmpOrder in listOfLearningClothesInStorage) {
			if (tmpOrder.XML_ID == order.XML_ID && tmpOrder.category == order.category) {
				id = i;
			}
			i++;
		}
		listOfLearningClothesInStorage [id].SetValues (order);
	}

	public int GetNumberOfFreeSlots(){
	
		return  numOfUnlockedSlots- listOfOrderedClothesInStorage.Count;
	}

	public void UpdateArrivedOrder(ClothesOrder order){

		int id = -1;
		int i = 0;
		foreach (ClothesOrder tmpOrder in listOfOrderedClothesInStorage) {
			if (tmpOrder.id == order.id) {
				id = i;
			}
			i++;
		}
		listOfOrderedClothesInStorage [id].SetValues (order);
	}

	public void UpdateParsedOrders(ClothesOrder order){

		int idInArray = -1;
		int i = 0;
		foreach (ClothesOrder tmpOrder in GlobalVariables.dicOfClothOredersByStores [GlobalVariables.listOfStores[order.idOfStore].nameOfStore]) {
			if (tmpOrder.XML_ID == order.XML_ID && tmpOrder.category == order.category) {
				idInArray = i;
			}
			i++;
		}
		GlobalVariables.dicOfClothOredersByStores [GlobalVariables.listOfStores[order.idOfStore].nameOfStore] [idInArray].SetValues (order);

		i = 0;
		foreach (ClothesOrder tmpOrder in GlobalVariables.dicOfClothOredersByCategories[order.category]) {
			if (tmpOrder.XML_ID == order.XML_ID && tmpOrder.idOfStore == order.idOfStore) {
				idInArray = i;
			}
			i++;
		}
		GlobalVariables.dicOfClothOredersByCategories [order.category] [idInArray].SetValues (order);

		idInArray = -1;
		i = 0;
		foreach (ClothesOrder lOrder in listOfLearningClothesInStorage) {
			if (lOrder.XML_ID == order.XML_ID && lOrder.idOfStore == order.idOfStore) {
				idInArray = i;
			}
			i++;
		}
		if (idInArray != -1) {
			listOfLearningClothesInStorage.RemoveAt (idInArray);
			listOfLearningClothesInStorage.Insert (idInArray, order);
		}
	}

	//RACK SETTER

	public void SetClothesOrderForSettingOnRack(ClothesOrder order){
		clothesOrderForSettingOnRack = order;
	}

	public ClothesOrder GetClothOrderForSettingOnRack(){
		return clothesOrderForSettingOnRack;
	}

	public void AddOrderedClothes(ClothesOrder order, bool setCurrentTime){

		int id = -1;
		foreach (ClothesOrder tmpCloth in listOfOrderedClothesInStorage) {
			if (tmpCloth.id > id) {
				id = tmpCloth.id;
			}
		}
		id++;
		order.id = id;

		order.ordered = true;


		if (setCurrentTime) {
			order.orderedTime = DateTime.Now;
		}
		listOfOrderedClothesInStorage.Add (order);

		UpdateArrived (order);
		UpdateArrivedOrder (order);
	}

	public void AddLearningClothes(ClothesOrder order, bool setCurrentTime){
		if (setCurrentTime) {
			order.startLearning = DateTime.Now;
		}

		bool isExist = false;
		foreach (ClothesOrder o in listOfLearningClothesInStorage) {
			if (o.XML_ID == order.XML_ID && o.category == order.category) {
				isExist = true;
			}
		}

		if (!isExist) {
			listOfLearningClothesInStorage.Add (order);
		}
		UpdateLearning (order);
	}

	public void AddSlotToStorage(){
		
		numOfUnlockedSlots ++;
	}

	public int GetNumberOfSlots(){
		return numOfUnlockedSlots;
	}

	public void AddBoxToStorage(ClothesOrder order){

	}

	public void RemoveBoxFromStorage(ClothesOrder order){
		Debug.Log ("RemoveBoxFromStorage");

		int id = -1;
		for (int i = 0; i < order.refToShelf.listOfBoxes.Count; i++) {

			BoxManager box = order.refToShelf.listOfBoxes [i].GetComponent<BoxManager> ();
			if (box != null && box.GetCurrentOrder() != null) {
				if (box.GetCurrentOrder ().XML_ID == order.XML_ID && box.GetCurrentOrder ().category == order.category) {
					box.SetOrder (null);
					id = i;
					break;
				}
			}
		}
		storageGirl.humanMover.SetBox (order.refToShelf.listOfBoxes [id], true);


		order.refToShelf.UpdateBoxes ();
	}
	public void UpdateLearning(ClothesOrder order){

		if (!order.learned) {
			TimeSpan elapsedTime = DateTime.Now - order.startLearning;

			int elapsedMiliSec = (int)Math.Min(elapsedTime.TotalMilliseconds, int.MaxValue);

			int learningMilisecs = order.timeForLearning * 1000;

			if (elapsedMiliSec > learningMilisecs) {
				if (!order.learned) {
					SC.questManager.FinishLearnSubQuest (order.category, order.XML_ID);
					SC.menuManager.ShowAlertWithMessageAndComment (1, order.nameOfOrder);
					SC.scrollManger.RefreshSubQuestsPanel (SC.scrollManger.currentSelectedQuest);
					SC.scrollManger.RefreshQuestScroll ();
				}
				order.learned = true;
					
				SC.scrollManger.RefreshOrdersScroll ();
			} else {
				order.learning = true;
				float timeForLearning = Math.Abs ((elapsedMiliSec - learningMilisecs) / 1000f);

				StartCoroutine (ShowLearningMessage (timeForLearning, order));
			}
		}
	}

	public void UpdateArrived(ClothesOrder order){

		Debug.Log ("UpdateArrived");
		if (!order.arrived) {

			TimeSpan elapsedTime = DateTime.Now - order.orderedTime;

			int elapsedMiliSec = (int)Math.Min(elapsedTime.TotalMilliseconds, int.MaxValue);

			int arrivalMilisecs = order.numOfSecToFinishOrder * 1000;

			if (elapsedMiliSec > arrivalMilisecs) {
				if (!order.arrived) {
					SC.menuManager.ShowAlertWithMessageAndComment (0, order.nameOfOrder);
				}
				order.arrived = true;
				UpdateArrivedOrder (order);


				SC.scrollManger.RefreshOrderedClothesScroll ();
				AddBoxToStorage (order);
				SC.scrollManger.RefreshOrdersCategoryScroll ();

			} else {
				float timeToArrive = Math.Abs ((elapsedMiliSec - arrivalMilisecs) / 1000f);

				StartCoroutine (ShowArriveMessage (timeToArrive, order));
				StartCoroutine (CallDeliveryTruck (timeToArrive-19, order));
			}
		}else{
			AddBoxToStorage(order);
		}
	}

	IEnumerator ShowLearningMessage(float sec, ClothesOrder order){
		string nameOfCLoth = order.nameOfOrder;
		string category = order.category;
		int xmlIdOfOrder = order.XML_ID;
		int idInArray = -1;
		for (int i = 0; i < GlobalVariables.dicOfClothOredersByCategories [category].Count; i++) {
			if (GlobalVariables.dicOfClothOredersByCategories [category] [i].XML_ID == order.XML_ID) {
				idInArray = i;
			}
		}
		yield return new WaitForSeconds (sec);

		order = GlobalVariables.dicOfClothOredersByCategories [category][idInArray];

		if (!order.learned) {
			order.learning = false;
			order.learned = true;
			UpdateLearnedOrder (order);
			UpdateParsedOrders (order);

			SC.questManager.FinishLearnSubQuest (order.category, order.XML_ID);

			SC.scrollManger.RefreshQuestScroll ();
			SC.scrollManger.RefreshSubQuestsPanel (SC.scrollManger.currentSelectedQuest);

			if (order.refToScrollItem != null && SC.menuManager.changeClothes.IsOpen) {
				order.refToScrollItem.GetComponent<ScrollItemButique.ScrollItem> ().SetCurrentOrder (order);
			}
			SC.menuManager.ShowAlertWithMessageAndComment (1, nameOfCLoth);

		if (!SC.tutorialManager.IsFinished () && SC.tutorialManager.ReturnCurrentState () == TutorialState.DesignCloth) {
			SC.tutorialManager.FinishDesignClothes ();
		}
		}
	}

	IEnumerator ShowArriveMessage(float sec, ClothesOrder order){
		Debug.Log ("ShowArriveMessage"+order.id);
		string nameOfCLoth = order.nameOfOrder;

		yield return new WaitForSeconds (sec);
		if (!order.arrived) {
			string urlToThumb = "OrderThumbs/" + order.category + "/Order_" + order.XML_ID;

			SC.popUpManager.ShowOrderPopWithMessage (0, urlToThumb);

			order.arrived = true;
			AddBoxToStorage (order);
			UpdateArrivedOrder (order);

			if (!SC.tutorialManager.IsFinished () && SC.tutorialManager.ReturnCurrentState () == TutorialState.OrderClothes) {
				SC.tutorialManager.FinishOrderClothes ();
			}
		}
			
	}

	IEnumerator CallDeliveryTruck(float sec, ClothesOrder order){
		
		yield return new WaitForSeconds (sec);


		if (!order.arrived) {
			SC.deliverManager.SetOrderToDeliver (order);
		}
	}

}
