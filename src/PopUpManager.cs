/*
 * Drives the game's modal pop-ups: a general question/message dialog, an order dialog, a material
 * dialog, and a skip-waiting dialog that is also reused for buying materials. Each Show method
 * fills one dialog, opens its Animator through the "Open" bool, and records the question id plus a
 * flag naming which dialog is up. PopUpClickedOk switches on the stored id to carry out the
 * confirmed action (charging money or gems, then updating storage, quests and scrolls through the
 * SC managers) and finally calls ClosePopUp. ClosePopUp uses the flags to pick which animator to
 * close and resets the shared state, so a Show call must come before the OK press it belongs to.
 * WathedVideo replays the OK path with the charge waived.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ScrollItemButique;

public class PopUpManager : MonoBehaviour
{
    /// <summary>
    /// Selects the branch PopUpClickedOk runs. ClosePopUp sets it to -1, which matches no case, so
    /// an OK after closing only closes again.
    /// </summary>
    int idOfQuestion;
    public Text question;
    public Animator currentAnimator;
    public GameObject okBtn;
    public GameObject cancelBtn;
    public LazyLoadManager picturePopUp;
    /// <summary>
    /// Seconds before the message pop-ups close themselves.
    /// </summary>
    float durationOfPopUp = 3;
    /// <summary>
    /// Set by both order Show methods. ClosePopUp checks it first, so while it is true the order
    /// animator is the one closed, even if another flag is also set.
    /// </summary>
    bool orderArrived = false;
    //ORDER POP UP
    public Animator orderAnimator;
    public Text orderText;
    public GameObject okBtnOrder;
    public GameObject cancelBtnOrder;
    public LazyLoadManager order;
    //MATERIAL POP UP
    bool matPopUp = false;
    public Animator matAnimator;
    public Text matText;
    public GameObject okBtnMat;
    public GameObject cancelBtnMat;
    public LazyLoadManager mat;
    //SKIP WAITING POP UP
    bool skipWaitingPopUp = false;
    public Animator skipWaitingAnimator;
    public Text skipWaitingText;
    public GameObject okBtnSkipWaiting;
    public GameObject cancelBtnSkipWaiting;
    public GameObject watchVideoBtn;
    public LazyLoadManager skipWaiting;
    public GameObject coinsLabel;
    public GameObject gemsLavel;
    public Text argumentText;
    /// <summary>
    /// Amount charged by SkipDelivery and SkipLearning. ShowPopupBuyMaterial also writes it, but
    /// material purchases charge the material's own price.
    /// </summary>
    int skippingPrice;
    /// <summary>
    /// Routes ids 5 and 14 to BuyMaterial instead of the clothes-learning purchase, and makes
    /// ClosePopUp close the skip-waiting dialog.
    /// </summary>
    bool buyMaterial = false;
    /// <summary>
    /// When still true at ClosePopUp, the element scroll is refreshed and reopened. PopUpClickedOk
    /// clears it before calling ClosePopUp, so that reopen happens only when the pop-up is closed
    /// another way.
    /// </summary>
    bool fromQuest = false;
    /// <summary>
    /// When true, the purchase and skip handlers grant their result without charging. It is cleared
    /// by ClosePopUp and after every OK.
    /// </summary>
    bool watchedVideo = false;

    /// <summary>
    /// Reuses the skip-waiting dialog for a purchase. The watch-video button is hidden, buyMaterial
    /// is set so OK goes to BuyMaterial, and withArguments is shown on the price label. Unlike the
    /// skip variant, no auto-close timer is started.
    /// </summary>
    public void ShowPopupBuyMaterial(int idOfQuestion, int withArguments, bool showCancel, bool showOk, string path, bool coins, bool fromQuest)
    {
        this.fromQuest = fromQuest;
        skippingPrice = withArguments;
        argumentText.text = withArguments.ToString();
        skipWaitingAnimator.gameObject.SetActive(true);
        watchVideoBtn.SetActive(false);
        buyMaterial = true;
        this.idOfQuestion = idOfQuestion;
        string text = LanguageManager.Instance.questions[idOfQuestion];
        skipWaitingAnimator.SetBool("Open", true);
        skipWaitingText.text = text;
        okBtnSkipWaiting.SetActive(showOk);
        // An empty path hides the picture slot instead of loading an image.
        if (path != string.Empty)
        {
            skipWaiting.gameObject.SetActive(true);
            skipWaiting.SetPathForImage(path);
            skipWaiting.LoadImage();
        }
        else
        {
            skipWaiting.gameObject.SetActive(false);
        }
        cancelBtnSkipWaiting.SetActive(showCancel);

        // Both currency labels are hidden first so that exactly one ends up visible: coins when
        // coins is true, gems otherwise.
        gemsLavel.SetActive(false);
        coinsLabel.SetActive(false);
        if (coins)
        {
            coinsLabel.SetActive(true);
        }
        else
        {
            gemsLavel.SetActive(true);
        }
    }

    /// <summary>
    /// Started by name so that ClosePopUp's StopCoroutine("DisableSkipWaitin") can cancel it.
    /// Unity's string overload of StopCoroutine only affects coroutines started with the string
    /// form.
    /// </summary>
    IEnumerator DisableSkipWaitin(float sec)
    {
        yield return new WaitForSeconds(sec);
        ClosePopUp();
    }

    /// <summary>
    /// Same dialog set-up as the buy-material one, plus a video preload and a timer. After sec
    /// seconds, DisableSkipWaitin calls ClosePopUp, which resets idOfQuestion to -1, so a later
    /// WathedVideo(true) call runs no case.
    /// </summary>
    public void ShowPopupSkipWaiting(int idOfQuestion, int withArguments, bool showCancel, bool showOk, string path, bool coins, float sec)
    {
        skippingPrice = withArguments;
        argumentText.text = withArguments.ToString();
        skipWaitingAnimator.gameObject.SetActive(true);
        SC.menuManager.LoadVideo();
        skipWaitingPopUp = true;
        this.idOfQuestion = idOfQuestion;
        string text = LanguageManager.Instance.questions[idOfQuestion];
        skipWaitingAnimator.SetBool("Open", true);
        skipWaitingText.text = text;
        okBtnSkipWaiting.SetActive(showOk);
        if (path != string.Empty)
        {
            skipWaiting.gameObject.SetActive(true);
            skipWaiting.SetPathForImage(path);
            skipWaiting.LoadImage();
        }
        else
        {
            skipWaiting.gameObject.SetActive(false);
        }
        cancelBtnSkipWaiting.SetActive(showCancel);

        gemsLavel.SetActive(false);
        coinsLabel.SetActive(false);
        if (coins)
        {
            coinsLabel.SetActive(true);
        }
        else
        {
            gemsLavel.SetActive(true);
        }
        Debug.Log("SEC " + sec);
        StartCoroutine("DisableSkipWaitin", sec);
    }

    /// <summary>
    /// Message pop-ups read from the messages table, not questions. They leave idOfQuestion and the
    /// flags unchanged, and close after durationOfPopUp by flipping only their animator's Open
    /// bool.
    /// </summary>
    public void ShowPopWithMessage(int idOfQuestion)
    {
        currentAnimator.gameObject.SetActive(true);
        string text = LanguageManager.Instance.messages[idOfQuestion];
        currentAnimator.SetBool("Open", true);
        question.text = text;
        okBtn.SetActive(true);
        cancelBtn.SetActive(false);
        StartCoroutine(CloseMessagePopUpAfterSec(currentAnimator));
        picturePopUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as ShowPopWithMessage, but also loads the image at path into picturePopUp.
    /// </summary>
    public void ShowPopWithMessageAndTexture(int idOfQuestion, string path)
    {
        currentAnimator.gameObject.SetActive(true);
        string text = LanguageManager.Instance.messages[idOfQuestion];
        currentAnimator.SetBool("Open", true);
        question.text = text;
        okBtn.SetActive(true);
        cancelBtn.SetActive(false);
        StartCoroutine(CloseMessagePopUpAfterSec(currentAnimator));
        picturePopUp.gameObject.SetActive(true);
        picturePopUp.SetPathForImage(path);
        picturePopUp.LoadImage();
    }

    /// <summary>
    /// Sets orderArrived so that a manual close targets the order animator. The order image loads
    /// only when the order slot is assigned.
    /// </summary>
    public void ShowOrderPopWithMessage(int idOfQuestion, string orderPath)
    {
        orderArrived = true;
        orderAnimator.gameObject.SetActive(true);
        string text = LanguageManager.Instance.messages[idOfQuestion];
        orderAnimator.SetBool("Open", true);
        orderText.text = text;
        okBtnOrder.SetActive(true);
        cancelBtnOrder.SetActive(false);
        StartCoroutine(CloseMessagePopUpAfterSec(orderAnimator));
        if (order != null)
        {
            order.SetPathForImage(orderPath);
            order.gameObject.SetActive(true);
            order.LoadImage();
        }
    }

    IEnumerator ClosePopUpAfterSec()
    {
        yield return new WaitForSeconds(durationOfPopUp);
        ClosePopUp();
    }

    /// <summary>
    /// Only closes the given animator. Flags and idOfQuestion stay as they are, so a flag such as
    /// orderArrived remains set until ClosePopUp runs.
    /// </summary>
    IEnumerator CloseMessagePopUpAfterSec(Animator animator)
    {
        yield return new WaitForSeconds(durationOfPopUp);
        animator.SetBool("Open", false);
    }

    /// <summary>
    /// The argument text is appended after a space: question text "Order?" with "150" shows "Order?
    /// 150".
    /// </summary>
    public void ShowPopWithQuestion(int idOfQuestion, string withArguments, bool showCancel, bool showOk)
    {

        currentAnimator.gameObject.SetActive(true); this.idOfQuestion = idOfQuestion;
        string text = LanguageManager.Instance.questions[idOfQuestion];
        currentAnimator.SetBool("Open", true);
        question.text = text + " " + withArguments;
        okBtn.SetActive(showOk);
        picturePopUp.gameObject.SetActive(false);
        cancelBtn.SetActive(showCancel);
        // Points the tutorial hand at OK only for question 2 during the OrderClothes step. Case 2
        // of PopUpClickedOk hides it again after a successful purchase.
        if (!SC.tutorialManager.IsFinished() && SC.tutorialManager.ReturnCurrentState() == TutorialState.OrderClothes && idOfQuestion == 2)
        {
            SC.tutorialManager.SetTutHandTo(okBtn.transform, new Vector3(0, 0, 80));
        }
    }

    public void ShowPopWithQuestionAndTexture(int idOfQuestion, string withArguments, bool showCancel, bool showOk, string path)
    {

        currentAnimator.gameObject.SetActive(true); this.idOfQuestion = idOfQuestion;
        string text = LanguageManager.Instance.questions[idOfQuestion];
        currentAnimator.SetBool("Open", true);
        question.text = text + " " + withArguments;
        okBtn.SetActive(showOk);
        picturePopUp.gameObject.SetActive(true);
        picturePopUp.SetPathForImage(path);
        picturePopUp.LoadImage();
        cancelBtn.SetActive(showCancel);

        // Here any question shown during the DesignCloth step moves the hand, whatever its id.
        if (!SC.tutorialManager.IsFinished() && SC.tutorialManager.ReturnCurrentState() == TutorialState.DesignCloth)
        {
            SC.tutorialManager.SetTutHandTo(okBtn.transform, new Vector3(180, 0, 240));
        }
    }

    /// <summary>
    /// Opens the order dialog with a question. Setting orderArrived and idOfQuestion makes a later
    /// OK run that id's case and then close the order animator.
    /// </summary>
    public void ShowOrderPopWithQuestion(int idOfQuestion, string withArguments, bool showCancel, bool showOk, string path)
    {
        orderAnimator.gameObject.SetActive(true);
        orderArrived = true;
        this.idOfQuestion = idOfQuestion;
        string text = LanguageManager.Instance.questions[idOfQuestion];
        orderAnimator.SetBool("Open", true);
        orderText.text = text + " " + withArguments;
        okBtnOrder.SetActive(showOk);
        cancelBtnOrder.SetActive(showCancel);
        order.SetPathForImage(path);
        order.LoadImage();
    }

    // MATERIAL

    public void ShowMatPopWithQuestion(int idOfQuestion, string withArguments, bool showCancel, bool showOk, string path)
    {
        // SetMaterial opens this dialog with id 10 for walls, so OK there runs case 10, and
        // ClosePopUp closes matAnimator because matPopUp is set.
        matAnimator.gameObject.SetActive(true);
        matPopUp = true;
        this.idOfQuestion = idOfQuestion;
        string text = LanguageManager.Instance.questions[idOfQuestion];
        matAnimator.SetBool("Open", true);
        matText.text = text + " " + withArguments;
        okBtnMat.SetActive(showOk);
        cancelBtnMat.SetActive(showCancel);
        if (path != string.Empty)
        {
            mat.gameObject.SetActive(true);
            mat.SetPathForImage(path);
            mat.LoadImage();
        }
        else
        {
            mat.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Always closes currentAnimator first, even when another dialog is up. The dialog actually
    /// showing is closed by ClosePopUp at the end, chosen by the flags. Ids without a case only
    /// close.
    /// </summary>
    public void PopUpClickedOk()
    {
        currentAnimator.SetBool("Open", false);

        switch (idOfQuestion)
        {
            // Buys the selected clothes order. The price is taken first, and only on success is
            // the order stored, its scroll refreshed and opened, and the order sub-quest finished.
            // On failure the transfer-money menu appears.
            case 2:
                {
                    ClothesOrder clothesOrder = new ClothesOrder();
                    clothesOrder.SetValues(SC.scrollManger.GetCurrentSelectedClothesOrder());
                    if (MoneyManager.Instance.ReduceMoney(clothesOrder.buyPrice, string.Empty, string.Empty))
                    {
                        SC.storageManager.AddOrderedClothes(clothesOrder, true);
                        SC.scrollManger.RefreshOrderedClothesScroll();
                        SC.menuManager.OpenOrderedClothesScroll(true);
                        SC.questManager.FinishOrderSubQuest(clothesOrder.category, clothesOrder.XML_ID);
                        if (!SC.tutorialManager.IsFinished() && SC.tutorialManager.ReturnCurrentState() == TutorialState.OrderClothes)
                        {
                            SC.tutorialManager.HideHand();
                        }
                    }
                    else
                    {
                        SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
                    }
                    break;
                }
            // Unlocks a storage slot for 2 gems. When gems are short, the buy-gems pop-up is shown
            // and a video is preloaded.
            case 4:
                {
                    if (GemsManager.Instance.ReduceGems(2, "UnlockedSlot", string.Empty))
                    {
                        SC.storageManager.AddSlotToStorage();
                        SC.scrollManger.RefreshOrderedClothesScroll();
                    }
                    else
                    {
                        SC.menuManager.ShowMenuOnTop(SC.menuManager.popUpBuyGems);
                        SC.menuManager.LoadVideo();
                    }
                    break;
                }
            case 5:
                {
                    // With buyMaterial set, id 5 is a material purchase. Otherwise it buys
                    // learning of the selected clothes design at its learningPrice.
                    if (buyMaterial)
                    {
                        BuyMaterial();
                    }
                    else
                    {
                        ClothesOrder clothesOrder = new ClothesOrder();
                        clothesOrder.SetValues(SC.scrollManger.GetCurrentSelectedClothesOrder());
                        if (MoneyManager.Instance.ReduceMoney(clothesOrder.learningPrice, "DesignDress", clothesOrder.XML_ID.ToString()))
                        {
                            SC.storageManager.AddLearningClothes(clothesOrder, true);
                            SC.storageManager.UpdateParsedOrders(clothesOrder);
                            // Updates that one row in place through its scroll item.
                            clothesOrder.refToScrollItem.GetComponent<ScrollItem>().SetCurrentOrder(clothesOrder);
                            if (!SC.tutorialManager.IsFinished())
                            {
                                SC.tutorialManager.HideHand();
                            }
                        }
                        else
                        {
                            SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
                        }
                    }
                    break;
                }
            case 6:
                {
                    SkipDelivery();
                    break;
                }
            case 7:
                {
                    SkipLearning();
                    break;
                }
            // Try-on costs nothing. The order is marked usedByHuman and persisted before the human
            // is dressed; then the try sub-quest is finished and the quest views refreshed.
            case 8:
                {
                    Debug.Log("TRY ");
                    ClothesOrder clothesOrder = new ClothesOrder();
                    clothesOrder.SetValues(SC.scrollManger.GetCurrentSelectedClothesOrder());
                    clothesOrder.usedByHuman = true;
                    SC.storageManager.UpdateParsedOrders(clothesOrder);                    
                    SC.humanManager.TryClothes(clothesOrder);
                    SC.questManager.FinishTrySubQuest(clothesOrder.category, clothesOrder.XML_ID);
                    SC.scrollManger.RefreshSubQuestsPanel(SC.scrollManger.currentSelectedQuest);
                    SC.scrollManger.RefreshQuestScroll();
                    // Without a linked scroll item, the whole orders scroll is rebuilt instead of
                    // one row being updated.
                    if (clothesOrder.refToScrollItem != null)
                    {
                        clothesOrder.refToScrollItem.GetComponent<ScrollItem>().SetCurrentOrder(clothesOrder);
                    }
                    else
                    {
                        SC.scrollManger.RefreshOrdersScrollChangeClothes();
                    }
                    break;
                }
            case 9:
                {
                    // Unlocks a room. After payment the room is unlocked, its exp awarded, and
                    // roomToUnlock cleared. The null assignment comes last because the two calls
                    // before it read from roomToUnlock.
                    if (MoneyManager.Instance.ReduceMoney(GlobalVariables.house.roomToUnlock.price, string.Empty, string.Empty))
                    {
                        GlobalVariables.house.roomToUnlock.Unlock();
                        ExperienceManager.Instance.AddExperience(GlobalVariables.house.roomToUnlock.exp, "UnlockRoom", GlobalVariables.house.roomToUnlock.id.ToString());
                        GlobalVariables.house.roomToUnlock = null;
                    }
                    else
                    {
                        SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
                    }
                    break;
                }
            // Confirms the wall material that SetMaterial applied to the main room.
            case 10:
                {
                    SC.materialManager.SetWallMaterial();
                    break;
                }
            case 11:
                {
                    // Skipping the current quest costs 1 gem; the fallback matches case 4.
                    if (GemsManager.Instance.ReduceGems(1, "SkipQuest", "Test"))
                    {
                        SC.questManager.RemoveCurrentQuest(SC.scrollManger.currentSelectedQuest);
                        SC.scrollManger.RefreshQuestScroll();
                    }
                    else
                    {
                        SC.menuManager.ShowMenuOnTop(SC.menuManager.popUpBuyGems);
                        SC.menuManager.LoadVideo();
                    }
                    break;
                }
            case 12:
                {
                    // Applies the selected floor cell's material and rotation to every floor cell
                    // of the main room.
                    HouseMaterial cellMaterial = GlobalVariables.dicOfFloorMaterials[GlobalVariables.house.currentSelectedFloorCell.currentMatID];
                    // The shader's _Angle is read from the second shared material, converted to
                    // degrees and truncated: 1.5708 rad gives about 90.0002, stored as 90.
                    int rotation = (int)(GlobalVariables.house.currentSelectedFloorCell.refToModel.GetComponent<MeshRenderer>().sharedMaterials[1].GetFloat("_Angle") * Mathf.Rad2Deg);
                    foreach (var cell in GlobalVariables.house.mainRoom.listOfFloorCellsForRoom)
                    {
                        cell.SetCellRotation(rotation);
                        GlobalVariables.house.mainRoom.SetMaterialOnFloorCell(cell.id, cellMaterial.XML_ID);
                    }
                    // Recorded as the room's start floor material and rotation, alongside the
                    // per-cell changes.
                    GlobalVariables.house.mainRoom.startFloorMat = cellMaterial.XML_ID;
                    GlobalVariables.house.mainRoom.startFloorMatRotation = rotation;
                    // Leaves floor-edit mode: the focus is cleared with -1,-1, the edit buttons
                    // and grid are hidden, the grid is reset, the previous scroll is shown and the
                    // selection is cleared.
                    GlobalVariables.house.FocusCurrentCellOnGrid(-1, -1);
                    SC.menuManager.ShowEditElementBtns(false);
                    SC.menuManager.ShowEditElementRotateBtn(false);
                    SC.houseManager.ShowGrid(false);
                    GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].ResetGrid();
                    SC.houseManager.EditElement(false);
                    SC.menuManager.ShowPreviousScroll();
                    GlobalVariables.house.currentSelectedElement = null;
                    break;
                }
            case 13:
                {
                    // Sells everything on the rack chosen earlier. ClosePopUp also nulls this
                    // rack, so a cancelled sale forgets it too.
                    SC.houseManager.currentRackForSellingClothes.SellSallClothesFromThisRack();
                    SC.houseManager.currentRackForSellingClothes = null;
                    break;
                }
            case 14:
                {
                    if (buyMaterial)
                    {
                        // Laid only when bought; otherwise BuyMaterial showed the transfer-money
                        // menu.
                        if (BuyMaterial())
                        {
                            // The coroutine's first step waits one frame, so the ClosePopUp below
                            // runs before SetMaterial opens anything new.
                            StartCoroutine(SetMaterial());
                        }
                    }
                    break;
                }
        }
        // Cleared before ClosePopUp so that a confirmed pop-up never triggers the element-scroll
        // reopen.
        fromQuest = false;
        ClosePopUp();
        watchedVideo = false;
    }

    /// <summary>
    /// Waits one frame so that the ClosePopUp at the end of PopUpClickedOk has already reset the
    /// flags. Without the wait, the material dialog opened below with matPopUp and id 10 would be
    /// closed, and its id wiped, in the same frame. Floors enter cell-picking mode with the grid
    /// shown; any other category is applied to the main room and then asks for confirmation.
    /// </summary>
    IEnumerator SetMaterial()
    {
        yield return null;
        SC.houseManager.editMaterial = true;
        if (SC.scrollManger.GetCurrentSelectedHouseMaterial().category == "Floors")
        {
            SC.editElementManager.FindFloorCell(true);
            SC.houseManager.ShowGrid(true);
            SC.menuManager.ShowEditElementColorAllBtn(true);
            SC.menuManager.ShowAllButtonsInIngameMenu(false);
        }
        else
        {
            SC.menuManager.OpenElementScroll(false);
            GlobalVariables.house.currentSelectedRoom = GlobalVariables.house.mainRoom;
            SC.materialManager.ChangeRoomMaterial();
            SC.popUpManager.ShowMatPopWithQuestion(10, string.Empty, true, true, string.Empty);
        }
    }

    /// <summary>
    /// Routes by category: "Floors" goes to the floor list, anything else to the wall list. Returns
    /// false only when the money ran short.
    /// </summary>
    bool BuyMaterial()
    {
        HouseMaterial currentMat = SC.scrollManger.GetCurrentSelectedHouseMaterial();
        if (currentMat.category == "Floors")
        {
            return PurchasedFloorMaterial(currentMat);
        }
        else
        {
            return PurchasedWallMaterial(currentMat);
        }
    }

    /// <summary>
    /// With watchedVideo set, the material is unlocked without charging. Otherwise currentMat.price
    /// is charged, and on failure the transfer-money menu opens and false is returned.
    /// </summary>
    bool PurchasedFloorMaterial(HouseMaterial currentMat)
    {
        if (!watchedVideo)
        {
            if (MoneyManager.Instance.ReduceMoney(currentMat.price, "UnlockFloorMat", currentMat.XML_ID.ToString()))
            {
                GlobalVariables.house.unlockedFloorMaterials.Add(currentMat.XML_ID);

                RefreshPurchasedMaterial(currentMat);
            }
            else
            {
                SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
                return false;
            }
        }
        else
        {
            GlobalVariables.house.unlockedFloorMaterials.Add(currentMat.XML_ID);
            RefreshPurchasedMaterial(currentMat);
        }
        return true;
    }

    /// <summary>
    /// Same as the floor version, but records into unlockedWallMaterials and logs the charge as
    /// UnlockWallMat.
    /// </summary>
    bool PurchasedWallMaterial(HouseMaterial currentMat)
    {
        if (!watchedVideo)
        {
            if (MoneyManager.Instance.ReduceMoney(currentMat.price, "UnlockWallMat", currentMat.XML_ID.ToString()))
            {
                GlobalVariables.house.unlockedWallMaterials.Add(currentMat.XML_ID);
                RefreshPurchasedMaterial(currentMat);
            }
            else
            {
                SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
                return false;
            }
        }
        else
        {
            GlobalVariables.house.unlockedWallMaterials.Add(currentMat.XML_ID);
            RefreshPurchasedMaterial(currentMat);
        }
        return true;
    }

    /// <summary>
    /// Shared follow-up after a purchase: awards experience, finishes the buy sub-quest, refreshes
    /// the quest views, and updates the material's row, or the whole element scroll when it has
    /// none.
    /// </summary>
    void RefreshPurchasedMaterial(HouseMaterial currentMat)
    {
        ExperienceManager.Instance.AddExperience(currentMat.exp, currentMat.category, currentMat.XML_ID.ToString());
        SC.questManager.FinishBuySubQuest(currentMat.category, currentMat.XML_ID);
        SC.scrollManger.RefreshQuestScroll();
        SC.scrollManger.RefreshSubQuestsPanel(SC.scrollManger.currentSelectedQuest);
        if (currentMat.refToScrollItem != null)
        {
            currentMat.refToScrollItem.GetComponent<ScrollItemButique.ScrollItem>().SetCurrentHouseMaterial(currentMat);
        }
        else
        {
            SC.scrollManger.RefreshElementScroll();
        }
    }

    /// <summary>
    /// On true, replays the OK handler with the charge waived for the id still stored in
    /// idOfQuestion. On false, only the flag changes.
    /// </summary>
    public void WathedVideo(bool watched)
    {
        watchedVideo = watched;

        if (watched)
        {
            PopUpClickedOk();
        }
    }

    /// <summary>
    /// Works on a ClothesOrder built from the current selection. A watched video skips the charge;
    /// otherwise skippingPrice is charged, and a failed charge opens the transfer-money menu.
    /// </summary>
    void SkipDelivery()
    {
        ClothesOrder tmpClothesOrder = new ClothesOrder();
        tmpClothesOrder.SetValues(SC.scrollManger.GetCurrentSelectedClothesOrder());
        if (watchedVideo)
        {
            UpdateSkippedOrder(tmpClothesOrder);
        }
        else if (MoneyManager.Instance.ReduceMoney(skippingPrice, "SkipDesignDress", tmpClothesOrder.XML_ID.ToString()))
        {
            UpdateSkippedOrder(tmpClothesOrder);
        }
        else
        {
            SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
        }
    }

    void UpdateSkippedOrder(ClothesOrder skippedOrder)
    {
        skippedOrder.arrived = true;
        // Backdates the order time by the full duration so that it reads as finished now: with
        // numOfSecToFinishOrder 600, the order time becomes ten minutes before now.
        skippedOrder.orderedTime = DateTime.Now.AddSeconds(skippedOrder.numOfSecToFinishOrder * -1);
        SC.menuManager.ShowAlertWithMessageAndComment(0, skippedOrder.nameOfOrder);
        Debug.Log("DELIVERED " + skippedOrder.id);
        SC.storageManager.UpdateArrived(skippedOrder);
        SC.storageManager.UpdateArrivedOrder(skippedOrder);
        if (skippedOrder.refToScrollItem != null)
        {
            skippedOrder.refToScrollItem.GetComponent<ScrollItem>().SetCurrentOrderedClothes(skippedOrder);
        }
        else
        {
            SC.scrollManger.RefreshOrderedClothesScroll();
        }
    }

    /// <summary>
    /// Same charge logic as SkipDelivery, also using skippingPrice and the SkipDesignDress label,
    /// but completes learning instead of delivery.
    /// </summary>
    void SkipLearning()
    {
        ClothesOrder tmpClothesOrder = new ClothesOrder();
        tmpClothesOrder.SetValues(SC.scrollManger.GetCurrentSelectedClothesOrder());
        if (watchedVideo)
        {
            UpdateSkippedLearningOrder(tmpClothesOrder);
        }
        else if (MoneyManager.Instance.ReduceMoney(skippingPrice, "SkipDesignDress", tmpClothesOrder.XML_ID.ToString()))
        {
            UpdateSkippedLearningOrder(tmpClothesOrder);
        }
        else
        {
            SC.menuManager.ShowMenuOnTop(SC.menuManager.transferMoneyMenu);
        }
    }

    void UpdateSkippedLearningOrder(ClothesOrder skippedOrder)
    {
        skippedOrder.learned = true;
        // startLearning is backdated by the remaining learning time before timeForLearning is
        // zeroed; in the other order the backdate would be zero. With timeForLearning 300, the
        // start moves five minutes into the past and then the time becomes 0.
        skippedOrder.startLearning = DateTime.Now.AddSeconds(skippedOrder.timeForLearning * -1);
        skippedOrder.timeForLearning = 0;
        SC.storageManager.UpdateParsedOrders(skippedOrder);
        SC.menuManager.ShowAlertWithMessageAndComment(1, skippedOrder.nameOfOrder);
        SC.questManager.FinishLearnSubQuest(skippedOrder.category, skippedOrder.XML_ID);
        SC.scrollManger.RefreshSubQuestsPanel(SC.scrollManger.currentSelectedQuest);
        SC.scrollManger.RefreshQuestScroll();
        if (skippedOrder.refToScrollItem != null)
        {
            skippedOrder.refToScrollItem.GetComponent<ScrollItem>().SetCurrentOrder(skippedOrder);
        }
        else
        {
            SC.scrollManger.RefreshOrdersScrollChangeClothes();
        }
        SC.questManager.FinishLearnSubQuest(skippedOrder.category, skippedOrder.XML_ID);
    }

    /// <summary>
    /// Closes exactly one animator, chosen by priority: order, then material, then skip-waiting or
    /// buy-material, else the general dialog. Every flag, the video state and idOfQuestion (set to
    /// -1) are reset afterwards, so the next OK does nothing until a Show method stores a new id.
    /// </summary>
    public void ClosePopUp()
    {
        if (orderArrived)
        {
            orderAnimator.SetBool("Open", false);
        }
        else if (matPopUp)
        {
            matAnimator.SetBool("Open", false);
        }
        else if (skipWaitingPopUp || buyMaterial)
        {
            skipWaitingAnimator.SetBool("Open", false);
        }
        else
        {
            currentAnimator.SetBool("Open", false);
        }
        orderArrived = false;
        matPopUp = false;
        skipWaitingPopUp = false;
        watchedVideo = false;
        idOfQuestion = -1;
        buyMaterial = false;
        SC.houseManager.currentRackForSellingClothes = null;
        if (fromQuest)
        {
            SC.scrollManger.RefreshElementScroll();
            SC.menuManager.OpenElementScroll(true);
        }
        fromQuest = false;
        // Cancels a pending DisableSkipWaitin timer so it cannot close a pop-up opened later.
        StopCoroutine("DisableSkipWaitin");
    }
}
