/*
 * Runs the game-scene UI. It tracks the current full-screen Menu and the ones it replaced, and
 * uses previousScroll to keep one slide-in scroll open at a time. Side-button visibility is driven
 * through Animator bools, and a queue of alert messages is shown one at a time. Update sends the
 * Escape key to ShowPreviousMenu, which closes the topmost open scroll, pop-up or menu in a fixed
 * priority order, and polls the alert queue every frame. Most actions go through the shared SC
 * registry, and many behave differently while the tutorial is unfinished.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour
{
    public Menu inGameMenu, transferMoneyMenu, levelUpMenu, textSareMenu, screenShotMenu, onTopMenu, changeClothes, questMenu, popUpBuyGems, settingsMenu, dailyRewardMenu, infoPopUpBoss, infoPopUpDelivery, infoPopChangeMaterial, infoPopSkipWaiting;
    public GameObject tryClothesBtn, storageBtn, questsBtn, insertElementBtn;
    public Animator sideBtnsAnimator;
    public GameObject editElementBtns, editElementRotateBtn, editElementDeleteBtn, editElementColorAllBtn;
    public GameObject[] disabledObjects;
    /// <summary>
    /// currentMenu is the menu last opened by ShowMenu or ShowMenuOnTop; previousMenu is the one it
    /// displaced, or null.
    /// </summary>
    private Menu currentMenu, previousMenu;
    public Menu firstMenuToShow;
    /// <summary>
    /// The scroll most recently opened or closed by an Open*Scroll method; CloseCurrentScroll and
    /// the Escape handling act on it.
    /// </summary>
    public GameObject previousScroll;
    public GameObject elementCategoryScroll, elementScroll, orderedClothesScroll, ordersCategoryScroll, ordersCategoryScrollChangeClothes, ordersScroll, ordersScrollChangeClothes, levelUpScroll;
    /// <summary>
    /// lastOpenedScroll names that scroll, and openedScroll records whether its last call opened
    /// it; OpenLastScroll needs both to reopen it.
    /// </summary>
    private string lastOpenedScroll = string.Empty;
    /// <summary>
    /// Each menu displaced by ShowMenu or ShowMenuOnTop is appended here; nothing in this class
    /// removes entries.
    /// </summary>
    private List<Menu> menuHistory;
    public Animator alertAnim;
    public Text textOfAlert;
    /// <summary>
    /// Alert ids and their comments are parallel lists: the same index in both describes one alert,
    /// so they are always added and removed together.
    /// </summary>
    private List<int> listOfMessagesForAlert;
    private List<string> listOfCommentsForAlert;
    /// <summary>
    /// While true, UpdateAlert shows nothing new; it is set when an alert is shown and cleared only
    /// by StartAlert.
    /// </summary>
    private bool stopAlert;
    public Animator questFinishedAnim;
    public GameObject shareTextInputField;
    /// <summary>
    /// Snapshot of the side-button animator, taken when the buttons are hidden during the tutorial
    /// and restored when they are shown again.
    /// </summary>
    private AnimatorState animatorStateSideButtons;
    public List<GameObject> testBtns;
    public GameObject inAppAndroid, inAppIos;
    public GameObject fbNativeHolder_questMenu, fbNativePrefab_questMenu;
    public GameObject watchVideoAddGem;
    /// <summary>
    /// Read by RewardedVideoWatched to choose between skipping a wait and granting a gem; set by
    /// SkipWaitingAddGem.
    /// </summary>
    public bool skipWaiting = false;
    private bool openedScroll = false;
    public Transform rackBtnInScroll;

    public void ClickedOnCategoryBtn()
    {
        // Acts only when no human is progressing and the side panel is open or in category mode;
        // it then switches the camera to the top view, opens the category scroll and hides the
        // side buttons.
        if (!SC.humanManager.isProgressing)
            if (sideBtnsAnimator.GetBool("Open") || sideBtnsAnimator.GetBool("Category"))
            {
                SC.cameraManager.LookFromTop(true);
                OpenElementCategoryScroll(true);
                ShowAllButtonsInIngameMenu(false);
            }
    }

    void Awake()
    {
        // Keeps the screen awake, caps the frame rate at 60 and selects the Android purchase
        // object. The alert and history lists are created here, before Update can read them, and
        // every entry of disabledObjects is deactivated at startup.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 60;
        inAppAndroid.SetActive(true);
        inAppIos.SetActive(false);
        listOfMessagesForAlert = new List<int>();
        listOfCommentsForAlert = new List<string>();
        menuHistory = new List<Menu>();
        if (disabledObjects != null)
        {
            for (int i = 0; i < disabledObjects.Length; i++)
            {
                disabledObjects[i].SetActive(false);
            }
        }
    }

    void Start()
    {
        previousMenu = null;
        // currentMenu is still null here, so opening the first menu adds nothing to menuHistory.
        ShowMenu(firstMenuToShow);
        ShowUpperFloor(false);
        ShowTestBtns(false);
        LoadVideoInoke();
        // Registers the callback so that a watched rewarded video reaches RewardedVideoWatched.
        ZenvirixCMS.Instance.onRewardedVideoWatched = RewardedVideoWatched;
    }

    /// <summary>
    /// A watched rewarded video skips the wait when skipWaiting is set, else it gives one gem.
    /// </summary>
    void RewardedVideoWatched()
    {
        if (skipWaiting)
            SC.popUpManager.WathedVideo(true);
        else
            AddGem();
    }

    public void ShowTestBtns(bool show)
    {
        foreach (GameObject o in testBtns)
        {
            o.SetActive(show);
        }
    }

    public void RateApp()
    {
        string appLink = GlobalVariables.rateUrlANDROID;
        StartCoroutine(OpenUrl(appLink));
    }

    /// <summary>
    /// Requests the URL first and hands it to the system browser only if the request succeeds; on
    /// error it logs the error and stops.
    /// </summary>
    private IEnumerator OpenUrl(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("WWW Error: " + www.error);
            yield break;
        }
        else
        {
            Application.OpenURL(url);
        }
    }

    public void StartCmsAction(string action)
    {
        // CMS actions are ignored until the tutorial is finished.
        if (SC.tutorialManager.IsFinished())
        {
            ZenvirixCMS.Instance.StartCMSAction(action);
        }
    }

    public void SkipWaitingAddGem(bool skip)
    {
        // Records which reward the next watched video gives and hides both video buttons before
        // starting the Reward action, which does nothing while the tutorial is unfinished.
        skipWaiting = skip;
        SC.popUpManager.watchVideoBtn.SetActive(false);
        SC.menuManager.ShowAddGemsBtn(false);
        this.StartCmsAction("Reward");
    }

    public void LoadVideo()
    {
        bool result = ZenvirixCMS.Instance.IsActionLoaded("Reward");
    }

    public void LoadVideoInoke()
    {
        bool result = ZenvirixCMS.Instance.IsActionLoaded("Reward");
        // Invoke reschedules this same method, so once started it runs every 10 seconds for the
        // life of this component.
        Invoke("LoadVideoInoke", 10);
    }

    public void ShowAddGemsBtn(bool show)
    {
        // Disables the Button component rather than the object, so the object stays visible while
        // only its Image/PlusBtn child is hidden.
        watchVideoAddGem.GetComponent<Button>().enabled = show;
        watchVideoAddGem.transform.Find("Image/PlusBtn").gameObject.SetActive(show);
    }

    public void AddGem()
    {
        GemsManager.Instance.AddGems(1, "WatchVideo", "AddGem");
    }

    void Update()
    {
        // Unity reports the Android back button as Escape, so both step back one UI level.
        if (Input.GetKeyDown(KeyCode.Escape))
            ShowPreviousMenu();
        UpdateAlert();
    }

    public void ShowLevelUpPopUp()
    {
        // Activates the panel, opens it, sets Show on the child Level animator and refreshes the
        // level-up scroll contents.
        levelUpMenu.gameObject.SetActive(true);
        levelUpMenu.IsOpen = true;
        levelUpMenu.transform.Find("Level").GetComponent<Animator>().SetBool("Show", true);
        SC.scrollManger.RefreshLevelUpScroll();
    }

    void UpdateAlert()
    {
        // Shows at most one alert at a time and takes the most recently queued one first. Example:
        // a queue of ids [5, 7] shows 7, leaves [5], and blocks further alerts until StartAlert
        // clears stopAlert.
        if (listOfMessagesForAlert.Count != 0 && stopAlert == false)
        {
            stopAlert = true;
            int lastMessageId = listOfMessagesForAlert[listOfMessagesForAlert.Count - 1];
            string lastComment = listOfCommentsForAlert[listOfCommentsForAlert.Count - 1];
            listOfMessagesForAlert.RemoveAt(listOfMessagesForAlert.Count - 1);
            listOfCommentsForAlert.RemoveAt(listOfCommentsForAlert.Count - 1);
            // The text is the localized message for the id, then a space, then the comment, so an
            // empty comment leaves a trailing space.
            textOfAlert.text = LanguageManager.Instance.messages[lastMessageId] + " " + lastComment;
            alertAnim.SetBool("Open", true);
            // The alert closes after 2 seconds, but stopAlert stays set, so the next queued alert
            // waits for StartAlert.
            StartCoroutine(CloseAlertAfterSec(2f));
        }
    }

    /// <summary>
    /// Each Show*InIngameMenu method toggles one side-button flag and always collapses the side
    /// panel by clearing Open.
    /// </summary>
    public void ShowElCategoryBtnInIngameMenu(bool show)
    {
        if (sideBtnsAnimator != null)
            sideBtnsAnimator.SetBool("Category", show);
        sideBtnsAnimator.SetBool("Open", false);
    }

    public void ShowDesignClothesInIngameMenu(bool show)
    {
        if (sideBtnsAnimator != null)
            sideBtnsAnimator.SetBool("Design", show);
        sideBtnsAnimator.SetBool("Open", false);
    }

    public void ShowQuestBtnInIngameMenu(bool show)
    {
        if (sideBtnsAnimator != null)
            sideBtnsAnimator.SetBool("Quest", show);
        sideBtnsAnimator.SetBool("Open", false);
    }

    public void ShowOrderBtnInIngameMenu(bool show)
    {
        if (sideBtnsAnimator != null)
            sideBtnsAnimator.SetBool("Order", show);
        sideBtnsAnimator.SetBool("Open", false);
    }

    public void ShowAllButtonsInIngameMenu(bool show)
    {
        // During the tutorial, hiding takes a snapshot of the side-button animator and clears the
        // four mode flags, and showing restores that snapshot, so flags set by tutorial steps
        // survive a hide and show. A restore happens only if a snapshot was taken.
        if (SC.tutorialManager != null && SC.tutorialManager.IsFinished() == false)
        {
            if (show == false)
            {
                animatorStateSideButtons = new AnimatorState(sideBtnsAnimator);
                sideBtnsAnimator.SetBool("Category", show);
                sideBtnsAnimator.SetBool("Design", show);
                sideBtnsAnimator.SetBool("Order", show);
                sideBtnsAnimator.SetBool("Quest", show);
            }
            else if (animatorStateSideButtons != null)
            {
                animatorStateSideButtons.SetCurrentStateBackWithoutTime();
            }
        }
        // Open is set whether or not the tutorial is running.
        if (sideBtnsAnimator != null)
            sideBtnsAnimator.SetBool("Open", show);
        bool questFinished = false;
        // Quests are not checked in the MaterialGenerator scene; elsewhere, showing the buttons
        // while any active quest is finished starts the quest-finished animation.
        if (SceneManager.GetActiveScene().name != "MaterialGenerator")
        {
            foreach (var quest in SC.questManager.listOfActiveQuests)
            {
                if (quest.finished == true)
                    questFinished = true;
            }
            if (show == true && questFinished == true)
                questFinishedAnim.SetBool("Start", true);
        }
    }

    private IEnumerator CloseAlertAfterSec(float sec)
    {
        yield return new WaitForSeconds(sec);
        alertAnim.SetBool("Open", false);
    }

    public void StartAlert()
    {
        stopAlert = false;
    }

    public void ShowAlertWithMessage(int idOfMessage)
    {
        // The empty comment also takes part in the duplicate check, so the same id can be queued
        // once bare and once with a comment.
        ShowAlertWithMessageAndComment(idOfMessage, string.Empty);
    }

    public void ShowAlertWithMessageAndComment(int idOfMessage, string comment)
    {
        Debug.Log(comment);
        // An entry is skipped only if the same id is already queued with the same comment.
        bool alreadyQueued = false;
        for (int i = 0; i < listOfMessagesForAlert.Count; i++)
            if (listOfMessagesForAlert[i] == idOfMessage && listOfCommentsForAlert[i] == comment)
                alreadyQueued = true;
        if (!alreadyQueued)
        {
            listOfMessagesForAlert.Add(idOfMessage);
            listOfCommentsForAlert.Add(comment);
        }
    }

    public void ShowEditElementBtns(bool show)
    {
        // Opening or closing the edit panel also shows or hides the rotate button; the delete and
        // colour-all buttons are toggled separately.
        editElementBtns.GetComponent<Animator>().SetBool("Open", show);
        ShowEditElementRotateBtn(show);
    }

    public void ShowEditElementRotateBtn(bool show)
    {
        editElementRotateBtn.gameObject.SetActive(show);
    }

    public void ShowEditElementDeleteBtn(bool show)
    {
        editElementDeleteBtn.gameObject.SetActive(show);
    }

    public void ShowEditElementColorAllBtn(bool show)
    {
        editElementColorAllBtn.gameObject.SetActive(show);
    }

    /// <summary>
    /// Only clears IsOpen; the object stays active until something such as Menu.ResetObject
    /// deactivates it, and ShowPreviousMenu tests activeSelf, not IsOpen.
    /// </summary>
    public void CloseMenu(Menu m)
    {
        if (m == levelUpMenu)
            SC.animationsManager.levelUpScrollAnimator.SetBool("Open", false);
        m.IsOpen = false;
    }

    public void ShowMenu(Menu menu)
    {
        // Reopening a menu whose name matches the current one does nothing, and a null menu
        // changes nothing; otherwise the current menu is closed and recorded as previous.
        if (menu != null && currentMenu != null && currentMenu.name == menu.name)
            return;
        if (menu != null)
        {
            if (currentMenu != null)
            {
                currentMenu.IsOpen = false;
                previousMenu = currentMenu;
                menuHistory.Add(previousMenu);
            }
            menu.gameObject.SetActive(true);
            currentMenu = menu;
            currentMenu.IsOpen = true;
        }
    }

    public void ShowMenuOnTop(Menu menu)
    {
        // Opens the menu on top of the current one without closing it, though the current one is
        // still recorded as previous. During the tutorial, the transfer-money, buy-gems,
        // screenshot and settings menus are refused.
        if (SC.tutorialManager.IsFinished() == false)
            if (menu == transferMoneyMenu || menu == popUpBuyGems || menu == screenShotMenu || menu == settingsMenu)
                return;
        if (menu != null)
        {
            if (currentMenu != null)
            {
                previousMenu = currentMenu;
                menuHistory.Add(previousMenu);
            }
            // At the FinishQuest tutorial step, opening the quest menu closes the tutorial's quest
            // hint and moves the tutorial hand onto the collect button.
            if (SC.tutorialManager.IsFinished() == false && SC.tutorialManager.ReturnCurrentState() == TutorialState.FinishQuest && menu == questMenu)
            {
                SC.tutorialManager.questMenu.IsOpen = false;
                SC.tutorialManager.SetTutHandTo(SC.questManager.collectBtn.transform, Vector3.zero);
            }
            menu.gameObject.SetActive(true);
            currentMenu = menu;
            currentMenu.IsOpen = true;
        }
    }

    public void ShowPreviousScroll()
    {
        previousScroll.GetComponent<Animator>().SetBool("Open", true);
    }

    public void ShowPreviousMenu()
    {
        // Takes one step back per call, in a fixed priority: an open scroll, then the info
        // pop-ups, then the change-clothes, buy-gems, screenshot, quest, share-text, settings and
        // level-up menus. Only when none of these is open does it start the CMS Exit action and
        // send the sell-clothes notification. It is ignored entirely during the tutorial.
        if (SC.tutorialManager.IsFinished() == false)
            return;
        if (previousScroll != null && previousScroll.GetComponent<Animator>().GetBool("Open") == true)
        {
            // Closing a scroll also restores tinted materials, hides the grid, takes the camera
            // back from the top view, shows the side buttons and clears previousMenu.
            CloseCurrentScroll();
            SC.materialManager.TintBackMaterials();
            SC.houseManager.ShowGrid(false);
            SC.cameraManager.LookFromTopBackBtn(false);
            ShowAllButtonsInIngameMenu(true);
            previousMenu = null;
            return;
        }
        if ((infoPopUpDelivery.gameObject.activeSelf || infoPopUpBoss.gameObject.activeSelf || infoPopSkipWaiting.gameObject.activeSelf || infoPopChangeMaterial.gameObject.activeSelf))
        {
            SC.popUpManager.ClosePopUp();
            return;
        }
        if (changeClothes.gameObject.activeSelf)
        {
            CloseMenu(changeClothes);
            // Leaving change-clothes switches back to the on-top menu instead of only closing.
            ShowMenu(onTopMenu);
            ShowAllButtonsInIngameMenu(true);
            return;
        }
        if (popUpBuyGems.gameObject.activeSelf)
        {
            CloseMenu(popUpBuyGems);
            return;
        }
        if (screenShotMenu.gameObject.activeSelf)
        {
            CloseMenu(screenShotMenu);
            ShowAllButtonsInIngameMenu(true);
            return;
        }
        if (questMenu.gameObject.activeSelf)
        {
            CloseMenu(questMenu);
            ShowAllButtonsInIngameMenu(true);
            return;
        }
        if (textSareMenu.gameObject.activeSelf)
        {
            CloseMenu(textSareMenu);
            return;
        }
        if (settingsMenu.gameObject.activeSelf)
        {
            CloseMenu(settingsMenu);
            return;
        }
        if (levelUpMenu.gameObject.activeSelf)
        {
            CloseMenu(levelUpMenu);
            return;
        }
        StartCmsAction("Exit");
        SC.saveManager.SendNotificationForSellClothes();
    }

    public void CloseCurrentMenu()
    {
        if (currentMenu != null)
        {
            currentMenu.IsOpen = false;
            // With currentMenu cleared, the next ShowMenu records no previous menu.
            currentMenu = null;
        }
    }

    public void ShowArrowsOnRacks(bool show)
    {
        if (show)
            ShowArrowsOnRacks();
        else
            HideArrowsOnRacks();
    }

    void ShowArrowsOnRacks()
    {
        // A rack gets an arrow when its type matches the pending order (dress racks for "Dresses",
        // other racks for "Shoes") and it is either empty or already holds the same category and
        // XML_ID. Example: an order with category 3 and XML_ID 12 marks empty matching racks and
        // those holding 3/12, but not one holding 3/13.
        int countOfArrows = 0;
        ClothesOrder order = SC.storageManager.GetClothOrderForSettingOnRack();
        Debug.Log(SC.customersManger.listOfElementsForCustomers.Count);
        ElementObject elementToFocus = null;
        foreach (ElementObject e in SC.customersManger.listOfElementsForCustomers)
        {
            bool showArrow = false;
            if ((e.rackForDresses == true && order.typeOfOrder == "Dresses") || (e.rackForDresses == false && order.typeOfOrder == "Shoes"))
            {
                if (e.refToRackManager.currentOrder == null || e.refToRackManager.countOfClothes <= 0)
                {
                    showArrow = true;
                }
                else if (e.refToRackManager.currentOrder.category == order.category && e.refToRackManager.currentOrder.XML_ID == order.XML_ID)
                {
                    showArrow = true;
                }
            }
            // A matching element whose model has no Arrow child is not counted.
            if (e.refToModel.transform.Find("Arrow") != null && showArrow == true)
            {
                countOfArrows++;
                // When several racks match, the camera focuses on the last one in list order.
                elementToFocus = e;
                e.refToModel.transform.Find("Arrow").gameObject.SetActive(true);
            }
        }
        if (countOfArrows == 0)
        {
            // With no suitable rack, alert message 2 is queued with the order's name.
            SC.menuManager.ShowAlertWithMessageAndComment(2, order.nameOfOrder);
        }
        else
        {
            SC.cameraManager.SetPositionToFocus(elementToFocus.CalculateCenterOfModel());
            SC.cameraManager.moveCamera = true;
        }
    }

    void HideArrowsOnRacks()
    {
        foreach (ElementObject e in SC.customersManger.listOfElementsForCustomers)
        {
            if (e.refToModel.transform.Find("Arrow") != null)
                e.refToModel.transform.Find("Arrow").gameObject.SetActive(false);
        }
        // Hiding the arrows also clears the pending order.
        SC.storageManager.SetClothesOrderForSettingOnRack(null);
    }

    public void OpenLastScroll()
    {
        if (openedScroll)
        {
            // Every Open*Scroll call overwrites previousScroll, so its value is saved here and
            // restored after reopening. Nothing happens if the last scroll call closed its scroll
            // or if lastOpenedScroll names no known scroll.
            GameObject savedPreviousScroll = previousScroll;
            switch (lastOpenedScroll)
            {
                case "CategoryScroll":
                    OpenElementCategoryScroll(true);
                    break;
                case "ElementScroll":
                    OpenElementScroll(true);
                    break;
                case "OrdersCategoryScroll":
                    OpenOrdersCategoryScroll(true);
                    break;
                case "OrdersScroll":
                    OpenOrdersScroll(true);
                    break;
                case "OrderedClothesScroll":
                    OpenOrderedClothesScroll(true);
                    break;
            }
            previousScroll = savedPreviousScroll;
        }
    }

    public void OpenElementCategoryScroll(bool open)
    {
        lastOpenedScroll = "CategoryScroll";
        openedScroll = open;
        SC.scrollManger.dontShowButtons = false;
        // Each Open*Scroll first closes whatever previousScroll points to, which keeps at most one
        // tracked scroll open; with open set to false, both end up closed.
        CloseCurrentScroll();
        elementCategoryScroll.GetComponent<Animator>().SetBool("Open", open);
        previousScroll = elementCategoryScroll;
        if (SceneManager.GetActiveScene().name != "MaterialGenerator" && open == true)
        {
            // At the SetRack tutorial step, opening the category scroll closes that step's hint
            // and points the tutorial hand at the rack button with a fixed offset.
            if (SC.tutorialManager.IsFinished() == false && SC.tutorialManager.ReturnCurrentState() == TutorialState.SetRack)
            {
                SC.tutorialManager.setRackMenu.IsOpen = false;
                SC.tutorialManager.SetTutHandTo(rackBtnInScroll, new Vector3(180f, 0, 240));
            }
        }
    }

    public void OpenElementScroll(bool open)
    {
        lastOpenedScroll = "ElementScroll";
        openedScroll = open;
        CloseCurrentScroll();
        elementScroll.GetComponent<Animator>().SetBool("Open", open);
        previousScroll = elementScroll;
    }

    public void OpenOrdersCategoryScroll(bool open)
    {
        lastOpenedScroll = "OrdersCategoryScroll";
        openedScroll = open;
        // A close request while the human is lerping and dontZoom is set only consumes dontZoom
        // and returns, leaving the scroll as it is.
        if (SC.humanManager.learping == true && open == false && SC.humanManager.dontZoom == true)
        {
            SC.humanManager.dontZoom = false;
            return;
        }
        // The scroll and side buttons change only when no lerp is running and dontZoom is clear;
        // otherwise the request has no visible effect.
        if (SC.humanManager.dontZoom == false && SC.humanManager.learping == false)
        {
            CloseCurrentScroll();
            ordersCategoryScroll.GetComponent<Animator>().SetBool("Open", open);
            previousScroll = ordersCategoryScroll;
            ShowAllButtonsInIngameMenu(!open);
        }
        // Closing the scroll after editing a human ends edit mode and zooms the camera back to
        // that human.
        if (open == false && SC.humanManager.editHuman == true && SC.humanManager.dontZoom == false && SC.humanManager.learping == false)
        {
            SC.humanManager.editHuman = false;
            SC.cameraManager.LerpPosRotZoomToHuman(SC.humanManager.lerpToHuman);
        }
        // dontZoom acts as a one-shot flag and is cleared on every path that reaches the end.
        SC.humanManager.dontZoom = false;
    }

    public void OpenOrdersScroll(bool open)
    {
        lastOpenedScroll = "OrdersScroll";
        openedScroll = open;
        // The side buttons follow the scroll, hidden while it is open, except in MaterialGenerator
        // or when the scroll manager suppresses them.
        if (SceneManager.GetActiveScene().name != "MaterialGenerator" && SC.scrollManger.dontShowButtons == false)
        {
            ShowAllButtonsInIngameMenu(!open);
        }
        CloseCurrentScroll();
        ordersScroll.GetComponent<Animator>().SetBool("Open", open);
        previousScroll = ordersScroll;
    }

    public void OpenOrderedClothesScroll(bool open)
    {
        lastOpenedScroll = "OrderedClothesScroll";
        openedScroll = open;
        CloseCurrentScroll();
        orderedClothesScroll.GetComponent<Animator>().SetBool("Open", open);
        previousScroll = orderedClothesScroll;
        // During the tutorial, the side buttons are left as they are.
        if (SC.tutorialManager.IsFinished() == true)
            ShowAllButtonsInIngameMenu(!open);
    }

    void CloseCurrentScroll()
    {
        if (previousScroll != null)
            previousScroll.GetComponent<Animator>().SetBool("Open", false);
    }

    public void ShowUpperFloor(bool upper)
    {
        // The upper floor hides the storage, try-clothes, quests and insert-element buttons, and
        // the ground floor shows them; unassigned buttons are skipped.
        if (storageBtn != null)
            storageBtn.SetActive(!upper);
        if (tryClothesBtn != null)
            tryClothesBtn.SetActive(!upper);
        if (questsBtn != null)
            questsBtn.SetActive(!upper);
        if (insertElementBtn != null)
            insertElementBtn.SetActive(!upper);
    }
}
