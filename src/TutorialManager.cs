/*
 * Runs a step-by-step tutorial as a state machine over TutorialState, storing the current step in
 * PlayerPrefs under "tutorial" so that a restart resumes at that step. StartNextTutorial saves the
 * state and shows that step's menu and pointer hand. The public Finish methods close a step and,
 * through ChangeToStateAfter, move to a fixed next step two seconds later. The camera steps
 * advance once CheckFinishMoveTut, CheckFinishRotateTut or CheckFinishZoomTut have summed enough
 * input, while CanMove, CanRotate and CanZoom decide which camera control works in each step.
 * Update keeps the hand on its followed object and hides the gesture sub-menus while a mouse
 * button is held.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {

    /// <summary>
    /// The step in progress; it is written to PlayerPrefs only when StartNextTutorial runs, so a
    /// step reached but not yet started is not saved.
    /// </summary>
    private TutorialState currentState;

    public Menu wellcomeMenu;
    public Menu moveMenu;
    public Menu rotateMenu;
    public Menu zoomMenu;
    public Menu setRackMenu;
    public Menu designClothesMenu;
    public Menu questMenu;
    public Menu orderClothesMenu;
    public Menu setOnRackMenu;
    public Menu collectMoneyMenu;
    public Menu finishedMessageMenu;

    public Animator moveSubMenu;
    public Animator rotateSubMenu;
    public Animator zoomSubMenu;

    /// <summary>
    /// Thresholds the summed input must exceed before the Move, Rotate and Zoom steps count as
    /// done.
    /// </summary>
    private float endDeltaMove = 10;
    private float endDeltaRotate = 150;
    private float endDeltaZoom = 100;
    /// <summary>
    /// Running sums that start at zero and are never reset. Deltas are added with their sign, so
    /// input back and forth can cancel out.
    /// </summary>
    private float deltaMove = 0;
    private float deltaRotate = 0;
    private float deltaZoom = 0;

    /// <summary>
    /// These buttons are hidden for the whole tutorial and shown again once it reaches Finished.
    /// </summary>
    public List<GameObject> backBtnsToDisable;

    public RectTransform hand;
    /// <summary>
    /// When true, the hand tracks a 3D object by projecting it through the main camera; when false,
    /// it tracks a transform it can be parented to directly.
    /// </summary>
    private bool worldToScreenSpace;
    public Transform canvas;
    private Transform followObj;
    /// <summary>
    /// The target of the pending ChangeToStateAfter. It is set at once and never cleared, so the
    /// Check methods can tell that a change is already scheduled.
    /// </summary>
    private TutorialState changeToState;

    /// <summary>
    /// Restores the saved step or starts at Wellcome. Awake shows no step itself; a step's menus
    /// appear only when StartNextTutorial runs.
    /// </summary>
    void Awake()
    {
        string state = String.Empty;

        if (PlayerPrefs.HasKey("tutorial")) {

            state = PlayerPrefs.GetString("tutorial");
            currentState = (TutorialState)(Enum.Parse(typeof(TutorialState), state));

        } else {

            currentState = TutorialState.Wellcome;

        }

        if (hand != null) {

            hand.gameObject.SetActive(false);

        }

        // On a finished tutorial the parent object of wellcomeMenu is destroyed and the back
        // buttons are shown; otherwise the buttons stay hidden until the Finished step.
        if (IsFinished()) {
            Destroy(wellcomeMenu.transform.parent.gameObject);
            foreach(GameObject btn in backBtnsToDisable)
            {
                btn.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject btn in backBtnsToDisable)
            {
                btn.SetActive(false);
            }
        }
    }

    void Update() {

        if (IsFinished())
            return;

        if (followObj != null) {

            if (worldToScreenSpace) {
                
                // Maps the 0..1 viewport point to an offset from the canvas centre. With a
                // 1920x1080 canvas, viewport (0.75, 0.5) gives (0.75*1920 - 960, 0.5*1080 - 540) =
                // (480, 0).
                RectTransform CanvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
                
                Vector2 ViewportPosition = SC.cameraManager.mainCamera.WorldToViewportPoint(followObj.transform.position);
                Vector2 WorldObject_ScreenPosition = new Vector2(
                ((ViewportPosition.x*CanvasRect.sizeDelta.x)-(CanvasRect.sizeDelta.x*0.5f)),
                ((ViewportPosition.y*CanvasRect.sizeDelta.y)-(CanvasRect.sizeDelta.y*0.5f)));
                
                //Now you can set the position of the ui element
                hand.anchoredPosition = WorldObject_ScreenPosition;

                hand.transform.SetParent(canvas);

            } else {

                // Parenting briefly and zeroing the local position reads the followed object's
                // world position. The hand is then put back under the canvas at that same
                // position, so it stays a canvas child yet sits on the target, and this repeats
                // every frame.
                hand.SetParent(followObj.transform);
                hand.transform.localPosition = Vector3.zero;

                Vector3 pos = hand.position;

                hand.transform.SetParent(canvas);
                hand.position = pos;

            }

        }

        // Any of the three mouse buttons hides the move, rotate and zoom hint animators while
        // pressed and shows them again on release, in every step before Finished.
        if (Input.GetMouseButtonDown(0) ||
            Input.GetMouseButtonDown(1) ||
            Input.GetMouseButtonDown(2)
        )
        {
            moveSubMenu.SetBool("Hide", true);
            rotateSubMenu.SetBool("Hide", true);
            zoomSubMenu.SetBool("Hide", true);
        }

        if (Input.GetMouseButtonUp(0) ||
            Input.GetMouseButtonUp(1) ||
            Input.GetMouseButtonUp(2)
        ) {
            moveSubMenu.SetBool("Hide", false);
            rotateSubMenu.SetBool("Hide", false);
            zoomSubMenu.SetBool("Hide", false);
        }

        

    }

    /// <summary>
    /// Sets the target that Update follows and the hand's angle. The worldToScreenSpace mode is
    /// left as it is.
    /// </summary>
    public void SetTutHandTo(Transform pos, Vector3 rot) {

        followObj = pos;
        hand.gameObject.SetActive(true);
        hand.transform.localEulerAngles = rot;

    }

    /// <summary>
    /// Clearing followObj stops Update from moving the hand.
    /// </summary>
    public void HideHand() {

        hand.gameObject.SetActive(false);
        followObj = null;

    }

    public bool IsFinished() {

        if (currentState == TutorialState.Finished)
            return true;

        return false;

    }

    /// <summary>
    /// Input is counted only while the Move step is active; calls in other states are ignored.
    /// </summary>
    public void CheckFinishMoveTut(float deltaPos) {

        if (ReturnCurrentState() == TutorialState.Move) {

            UnityEngine.Debug.Log("CheckFinishMoveTut " + deltaMove);
            deltaMove += deltaPos;

            // The sum keeps growing during the 2 second delay, so the pending change to Rotate
            // keeps FinishMoveTut from starting another one.
            if (deltaMove > endDeltaMove && changeToState != TutorialState.Rotate) {

                FinishMoveTut();

            }

        }

    }

    public void CheckFinishRotateTut(float deltaRot) {

        if (ReturnCurrentState() == TutorialState.Rotate) {

            deltaRotate += deltaRot;

            // With deltas of 60 per call, the sum reaches 60, 120 and then 180, and the third call
            // passes 150 and finishes the step.
            if (deltaRotate > endDeltaRotate && changeToState != TutorialState.Zoom) {

                FinishRotate();

            }

        }

    }

    public void CheckFinishZoomTut(float deltaZo) {

        if (ReturnCurrentState() == TutorialState.Zoom) {

            deltaZoom += deltaZo;

            if (deltaZoom > endDeltaZoom && changeToState != TutorialState.SetRack) {

                FinishZoom();

            }

        }

    }

    public TutorialState ReturnCurrentState() {

        return currentState;

    }

    /// <summary>
    /// The state is saved before its menus are shown, so reaching Finished here is what makes Awake
    /// treat the tutorial as done on the next launch.
    /// </summary>
    public void StartNextTutorial() {

        PlayerPrefs.SetString("tutorial", currentState.ToString());

        switch (currentState)
        {

            case TutorialState.Wellcome:

                // Started by name so that FinishWellcomeTutWithClick can stop it by name.
                StartCoroutine("FinishWellcomeTut");

                break;
            
            case TutorialState.Move:

                SC.menuManager.ShowMenuOnTop(moveMenu);

                break;

            case TutorialState.Rotate:

                SC.menuManager.ShowMenuOnTop(rotateMenu);

                break;

            case TutorialState.Zoom:

                SC.menuManager.ShowMenuOnTop(zoomMenu);

                break;

            case TutorialState.SetRack:

                // The rotation of (180, 0, 240) turns the hand to point at the button from another
                // side than the zero rotation used for the design and quest buttons.
                SetTutHandTo(SC.menuManager.insertElementBtn.transform, new Vector3(180, 0, 240));

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.menuManager.ShowElCategoryBtnInIngameMenu(true);

                SC.menuManager.ShowMenuOnTop(setRackMenu);

                break;

            case TutorialState.DesignCloth:

                SetTutHandTo(SC.menuManager.tryClothesBtn.transform, new Vector3(0, 0, 0));

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.menuManager.ShowMenuOnTop(designClothesMenu);

                SC.menuManager.ShowDesignClothesInIngameMenu(true);

                break;

            case TutorialState.FinishQuest:

                SetTutHandTo(SC.menuManager.questsBtn.transform, new Vector3(0, 0, 0));

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.menuManager.ShowQuestBtnInIngameMenu(true);

                SC.menuManager.ShowMenuOnTop(questMenu);

                break;

            case TutorialState.OrderClothes:

                SetTutHandTo(SC.menuManager.storageBtn.transform, new Vector3(180, 0, 240));

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.menuManager.ShowOrderBtnInIngameMenu(true);

                SC.menuManager.ShowMenuOnTop(orderClothesMenu);

                break;

            case TutorialState.SetOnRack:

                SetTutHandTo(SC.menuManager.storageBtn.transform, new Vector3(180, 0, 240));

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.menuManager.ShowOrderBtnInIngameMenu(true);

                SC.menuManager.ShowMenuOnTop(setOnRackMenu);

                break;

            case TutorialState.CollectMoney:

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.cameraManager.LerpCameraHolderTo();

                // Needs at least one cash register whose model has a child named "Money". The hand
                // follows that world object, so it switches to viewport projection.
                SetTutHandTo(SC.storageManager.listOfCashRegisters[0].refToModel.transform.Find("Money").transform, Vector3.zero);
                worldToScreenSpace = true;

                foreach (ElementObject clone in SC.storageManager.listOfCashRegisters) {

                    Animator anim = clone.refToModel.transform.Find("Money").transform.GetComponent<Animator>();

                    // Only registers with an Animator on their "Money" child and a cash amount of
                    // zero or more show the money animation.
                    if (anim != null && clone.amountOfCash >= 0) {

                        anim.SetBool("Show", true);

                    }

                }

                SC.menuManager.ShowMenuOnTop(collectMoneyMenu);

                break;

            case TutorialState.Finished:

                SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);

                SC.menuManager.sideBtnsAnimator.SetBool("Open", true);

                foreach (ElementObject clone in SC.storageManager.listOfRacks) {

                    clone.ShowRackPanel();

                }

                SC.humanManager.button.SetActive(true);

                // Uses the room at index 1 on the current floor, so that floor must have at least
                // two rooms.
                GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfRooms[1].ShowUpgradeRoomPanels(true);

                foreach (GameObject btn in backBtnsToDisable)
                {
                    btn.SetActive(true);
                }

                break;

            case TutorialState.ShowEndMessage:

                SC.menuManager.ShowMenuOnTop(finishedMessageMenu);

                // Leaves the end message up for 4 seconds, then FinishTutorial closes it.
                // SkipWaiting cancels this.
                Invoke("FinishTutorial", 4);


                break;

        }

    }

    /// <summary>
    /// Shows the welcome menu for 5 seconds and closes it, then waits 1 more second before starting
    /// the Move step.
    /// </summary>
    private IEnumerator FinishWellcomeTut() {

        SC.menuManager.ShowMenuOnTop(wellcomeMenu);

        yield return new WaitForSeconds(5);

        SC.menuManager.CloseMenu(wellcomeMenu);

        yield return new WaitForSeconds(1);

        currentState = TutorialState.Move;

        StartNextTutorial();

    }

    public void FinishWellcomeTutWithClick()
    {
        // Stopping the timed coroutine keeps it from later setting Move and starting that step a
        // second time.
        StopCoroutine("FinishWellcomeTut");

        SC.menuManager.ShowMenuOnTop(wellcomeMenu);

        SC.menuManager.CloseMenu(wellcomeMenu);

        currentState = TutorialState.Move;

        StartNextTutorial();

    }

    /// <summary>
    /// Sets changeToState at once but commits currentState only after 2 seconds. Until then the
    /// Check methods and the Can methods still see the old step.
    /// </summary>
    private IEnumerator ChangeToStateAfter(TutorialState s) {

        changeToState = s;

        yield return new WaitForSeconds(2);

        currentState = s;

        StartNextTutorial();

    }

    public void SkipWaiting()
    {
        // Stopping by name only works because the coroutine was started by name; this and the
        // cancelled invoke keep a pending change to Finished from running StartNextTutorial a
        // second time.
        StopCoroutine("ChangeToStateAfter");
        CancelInvoke("FinishTutorial");

        SC.menuManager.CloseMenu(finishedMessageMenu);

        currentState = TutorialState.Finished;

        StartNextTutorial();
    }

    /// <summary>
    /// Each Finish method closes its own menu and schedules the fixed next step: Move to Rotate,
    /// Rotate to Zoom, Zoom to SetRack, SetRack to DesignCloth, DesignCloth to FinishQuest,
    /// FinishQuest to OrderClothes, OrderClothes to SetOnRack, SetOnRack to CollectMoney,
    /// CollectMoney to ShowEndMessage.
    /// </summary>
    public void FinishMoveTut() {

        SC.menuManager.CloseMenu(moveMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.Rotate);

    }

    public void FinishRotate() {

        SC.menuManager.CloseMenu(rotateMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.Zoom);

    }

    public void FinishZoom() {

        SC.menuManager.CloseMenu(zoomMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.SetRack);

    }

    public void FinishSetOnRack() {

        SC.menuManager.ShowOrderBtnInIngameMenu(false);
        SC.menuManager.CloseMenu(setOnRackMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.CollectMoney);

    }

    public void FinishSetRack() {

        SC.menuManager.OpenElementScroll(false);
        SC.menuManager.ShowElCategoryBtnInIngameMenu(false);
        SC.menuManager.CloseMenu(setRackMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.DesignCloth);

    }

	public void FinishDesignClothes(){

		SC.menuManager.ShowDesignClothesInIngameMenu(false);
		SC.menuManager.CloseMenu(SC.menuManager.changeClothes);
		SC.menuManager.CloseMenu(designClothesMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.FinishQuest);

	}

    public void FinishQuest() {

        SC.menuManager.ShowQuestBtnInIngameMenu(false);
        SC.menuManager.CloseMenu(SC.menuManager.questMenu);
        SC.menuManager.CloseMenu(questMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.OrderClothes);

    }

    public void FinishOrderClothes() {

        SC.menuManager.ShowQuestBtnInIngameMenu(false);
        SC.menuManager.OpenOrderedClothesScroll(false);

        SC.menuManager.CloseMenu(orderClothesMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.SetOnRack);


    }

    public void FinishCollcetMoney() {

        SC.menuManager.ShowOrderBtnInIngameMenu(false);
        SC.menuManager.CloseMenu(collectMoneyMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.ShowEndMessage);

    }

    /// <summary>
    /// Reached from the 4-second invoke in ShowEndMessage; the switch to Finished follows 2 seconds
    /// later.
    /// </summary>
    public void FinishTutorial() {

        SC.menuManager.CloseMenu(finishedMessageMenu);

        StartCoroutine("ChangeToStateAfter", TutorialState.Finished);

    }

    /// <summary>
    /// During Wellcome no camera control works, and in each of Move, Rotate and Zoom only the
    /// matching control works. Every other state, Finished included, allows all three; in Rotate,
    /// for example, CanMove and CanZoom are false and CanRotate is true.
    /// </summary>
    public bool CanMove() {
        if (currentState == TutorialState.Rotate || currentState == TutorialState.Zoom || currentState == TutorialState.Wellcome)
            return false;
        else
            return true;
    }

    public bool CanRotate() {
        if (currentState == TutorialState.Move || currentState == TutorialState.Zoom || currentState == TutorialState.Wellcome)
            return false;
        else
            return true;
    }

    public bool CanZoom() {
        if (currentState == TutorialState.Rotate || currentState == TutorialState.Move || currentState == TutorialState.Wellcome)
            return false;
        else
            return true;
    }

}
