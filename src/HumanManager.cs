/*
 * Drives the player's avatar in the shop scene. Taps on the floor or on placed elements send a
 * NavMeshAgent there, a long press on an element opens it for editing, and dragging in edit mode
 * spins the avatar. Unless a tutorial step ends the frame early, Update reads the mouse, then
 * CalculateSpeed, MoveToCashRegister and either the owner or the worker routine pass the agent's
 * desired velocity to HumanMoveManager. Orders queued by SetOrderEndElement are carried stop by
 * stop: FinishLooking places each one on a rack and MoveOrderToNextElement picks the next stop
 * until the queue is empty. TryClothes keeps one outfit per category and mirrors its meshes and
 * materials onto a clone set of parts. Shared fields such as moveToPos, goToElement,
 * moveCustomerToObj and currentTime link these steps, so they rely on Update's order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;


public class HumanManager : MonoBehaviour
{
    /// <summary>
    /// Scratch result shared by every raycast in this class. Each Physics.Raycast overwrites it, so
    /// read it right after the call that filled it.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Set to true on each press. CalculateSpeed uses the distance-based speeds only while this is
    /// false.
    /// </summary>
    bool oneClick = true;

    /// <summary>
    /// CalculateSpeed chooses among the normal, slow-down and run speeds. setOrderSpeed is applied
    /// when an order is queued, and normalSpeed is restored when the queue finishes.
    /// </summary>
    public float normalSpeed = 0.7f;
    public float slowDownSpeed = 0.6f;
    public float runSpeed = 1f;
    public float setOrderSpeed = 0.9f;

    public NavMeshAgent human;
    public HumanMoveManager humanMover;
    public GameObject button;
    public GameObject lookAt; //Emptyobject in scene where human should look

    /// <summary>
    /// Scene marker found under 3DScene/Target. It is moved to the chosen destination and its
    /// Selection child is animated, both only once the tutorial is finished.
    /// </summary>
    GameObject target;

    /// <summary>
    /// While true, Update ignores taps and ClickedOnEditHumanBtn ignores the edit toggle.
    /// </summary>
    public bool learping;
    Vector3 mousePosition;


    /// <summary>
    /// Element the avatar is heading to; null means a plain floor point. MoveToCashRegister
    /// replaces it with a random cash register once the avatar has stood still long enough.
    /// </summary>
    ElementObject goToElement;

    private float previousTime;
    /// <summary>
    /// Seconds since the last press, or since the last re-targeting while an order is carried.
    /// Update adds deltaTime once per frame and a second time while the button is held, so held
    /// time counts double.
    /// </summary>
    public float currentTime;

    public bool editHuman;
    public bool dontZoom;
    public bool slow;

    /// <summary>
    /// Stand spot claimed by FindNearestPositionForElement. It is hidden on arrival and shown again
    /// when a new tap or the next order stop begins.
    /// </summary>
    GameObject refToPosForHuman;


    /// <summary>
    /// Walls hidden by HideWallsThatCoverHuman, keyed by wall id so each wall is stored once.
    /// </summary>
    Dictionary<int, Wall> wallsThatCoverHuman;

    /// <summary>
    /// Filled only through TryClothes, which keeps at most one worn order per category.
    /// </summary>
    public List<ClothesOrder> listOfUsedClothes;
    /// <summary>
    /// Order queue for the carry run. It has one entry per order, while listOfElementsToSetOrder
    /// has two stops per order.
    /// </summary>
    List<ClothesOrder> listOfOrderToSet;
    List<ElementObject> listOfElementsToSetOrder;
    /// <summary>
    /// While an order is carried, once currentTime passes this many seconds Update targets the head
    /// stop again and restarts the timer.
    /// </summary>
    public float maxNotMoveingTime;
    public bool settingOrder;
    public bool moveCustomerToObj;
    public Vector3 moveToPos;

    public GameObject dressTopHolder;
    public GameObject dressBottomHolder;
    public GameObject dressLSleeveHolder;
    public GameObject dressRSleeveHolder;
    public GameObject dressBeltHolder;
    public GameObject leftHand;
    public GameObject rightHand;
    public GameObject face;

    public GameObject dressTopHolderClone;
    public GameObject dressBottomHolderClone;
    public GameObject dressLSleeveHolderClone;
    public GameObject dressRSleeveHolderClone;
    public GameObject dressBeltHolderClone;
    public GameObject leftHandClone;
    public GameObject rightHandClone;
    public GameObject faceClone;

    /// <summary>
    /// Maps part names to the avatar's part objects and is handed to SetClothOrderToParts.
    /// dressPartsClone maps the same keys to the mirror set.
    /// </summary>
    Dictionary<string, GameObject> dressParts;
    Dictionary<string, GameObject> dressPartsClone;

    public Color skinColor;
    /// <summary>
    /// Built lazily by InitializeSkin. TryClothes uses a null value here to detect its first call.
    /// </summary>
    Material skinMaterial;

    public GameObject progressLoading;
    public bool isProgressing;


    Vector3 lastPosition;
    /// <summary>
    /// Still time in seconds before MoveToCashRegister sends the avatar to a register: 0.5 after
    /// moving toward a dress rack, 3 otherwise.
    /// </summary>
    float standing = 3;

    /// <summary>
    /// Still time accumulated so far. It resets on movement and when the wait fires.
    /// </summary>
    float currentStanding;



    /// <summary>
    /// Held time needed to open an element for editing. Held time counts double, so this is reached
    /// after about 0.75 real seconds.
    /// </summary>
    float durationForEditElement = 1.5f;


    public Transform rotationHolderForHuman;

    public Color shoeColor;

    public GameObject shoes;
    public GameObject shoesClone;


    public ClothesOrder currentClothes;
    /// <summary>
    /// The first skin material from InitializeSkin, used on the body parts. It is re-attached to
    /// the bottom part in TryClothes, while skinMaterial ends up pointing at the second one made
    /// for the shoes.
    /// </summary>
    Material originalSkin;

    /// <summary>
    /// Degrees of spin per frame. It decays by 10% each frame, so a flick keeps turning for a while
    /// after release.
    /// </summary>
    float deltaRotate;
    Vector3 lastMousePosition;

    /// <summary>
    /// True while the EditElement coroutine runs. It blocks long-press and tap handling.
    /// </summary>
    bool waiting;

    /// <summary>
    /// Layers tested in this order for the long press: elements, holders, then wall elements. The
    /// first hit wins.
    /// </summary>
    List<int> layers = new List<int>();

    public bool editElement;

    /// <summary>
    /// Latches the short 0.5 s wait once the avatar has moved toward a dress rack. It stays set
    /// until that wait fires.
    /// </summary>
    bool changedWaiting = false;

    /// <summary>
    /// Chooses what the human button does. When true it toggles in-place edit mode with a camera
    /// lerp; when false it opens the change-clothes menu.
    /// </summary>
    public bool lerpToHuman;

    /// <summary>
    /// Builds the lookup tables and finds the scene marker. Find throws at start unless both
    /// 3DScene and its Target child exist.
    /// </summary>
    void Start()
    {
        layers.Add(GlobalVariables.layerElement);
        layers.Add(GlobalVariables.layerHolder);
        layers.Add(GlobalVariables.layerWallElement);

        listOfUsedClothes = new List<ClothesOrder>();
        wallsThatCoverHuman = new Dictionary<int, Wall>();

        humanMover = human.transform.GetComponent<HumanMoveManager>();

        target = GameObject.Find("3DScene").transform.Find("Target").gameObject;




        // These keys are the part names SetClothOrderToParts receives. The face and shoes are not
        // included, so outfits never change them.
        dressParts = new Dictionary<string, GameObject>();

        dressParts.Add("DressTop", dressTopHolder);
        dressParts.Add("DressBottom", dressBottomHolder);
        dressParts.Add("DressBelt", dressBeltHolder);
        dressParts.Add("SleeveLeft", dressLSleeveHolder);
        dressParts.Add("SleeveRight", dressRSleeveHolder);
        dressParts.Add("RHand", rightHand);
        dressParts.Add("LHand", leftHand);

        dressPartsClone = new Dictionary<string, GameObject>();

        dressPartsClone.Add("DressTop", dressTopHolderClone);
        dressPartsClone.Add("DressBottom", dressBottomHolderClone);
        dressPartsClone.Add("DressBelt", dressBeltHolderClone);
        dressPartsClone.Add("SleeveLeft", dressLSleeveHolderClone);
        dressPartsClone.Add("SleeveRight", dressRSleeveHolderClone);
        dressPartsClone.Add("RHand", rightHandClone);
        dressPartsClone.Add("LHand", leftHandClone);
        // The human button stays hidden until the tutorial is done.
        if (SC.tutorialManager.IsFinished())
        {
            ShowBtn(true);

        }
        else
        {
            ShowBtn(false);
        }
    }
    /// <summary>
    /// Makes a skin material from the Skin shader tinted with skinColor and sets it on both hands
    /// and in slot 1 of every dress part, so each dress renderer needs at least two material slots.
    /// The face tint is written onto its shared material, which changes every renderer that uses
    /// that material.
    /// </summary>
    void InitializeSkin()
    {

        skinMaterial = new Material(GlobalVariables.dicOfShaders["Skin"]);
        skinMaterial.SetColor("_Color", skinColor);
        originalSkin = skinMaterial;
        rightHand.GetComponent<SkinnedMeshRenderer>().sharedMaterial = skinMaterial;
        leftHand.GetComponent<SkinnedMeshRenderer>().sharedMaterial = skinMaterial;

        Material[] materials = dressTopHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        materials[1] = skinMaterial;
        dressTopHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = materials;

        materials = dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        materials[1] = skinMaterial;
        dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = materials;

        materials = dressLSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        materials[1] = skinMaterial;
        dressLSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = materials;

        materials = dressRSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        materials[1] = skinMaterial;
        dressRSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = materials;


        face.GetComponent<SkinnedMeshRenderer>().sharedMaterial.SetColor("_Color", skinColor);

        // materials returns this renderer's own copies, so the slot 2 tint only affects these
        // shoes. A second skin material fills slot 0. The clone below edits its shared materials
        // instead, and both need at least three slots.
        materials = shoes.GetComponent<SkinnedMeshRenderer>().materials;
        skinMaterial = new Material(GlobalVariables.dicOfShaders["Skin"]);
        skinMaterial.SetColor("_Color", skinColor);
        materials[0] = skinMaterial;
        materials[2].SetColor("_Color", shoeColor);
        shoes.GetComponent<SkinnedMeshRenderer>().materials = materials;


        materials = shoesClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        materials[0] = skinMaterial;
        materials[2].SetColor("_Color", shoeColor);
        shoesClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = materials;
    }
    public void DontZoom()
    {
        dontZoom = true;
    }
    /// <summary>
    /// Applies an outfit piece. It builds the skin on first use, records the order as current,
    /// swaps out any worn order of the same category, applies the meshes and materials, then
    /// mirrors the result onto the clone.
    /// </summary>
    public void TryClothes(ClothesOrder order)
    {

        if (skinMaterial == null)
        {
            InitializeSkin();
        }

        currentClothes = order;
        int deleteID = -1;

        int cnt = 0;
        // If several worn orders share the category, only the last one is removed.
        foreach (ClothesOrder clothe in listOfUsedClothes)
        {
            if (order.category == clothe.category)
            {
                deleteID = cnt;
            }
            cnt++;
        }

        if (deleteID != -1)
        {
            listOfUsedClothes.RemoveAt(deleteID);
        }

        listOfUsedClothes.Add(order);


        // The parts are updated before the bottom's materials are fixed below, because the check
        // reads the newly applied mesh.
        SC.houseManager.SetClothOrderToParts(dressParts, order);

        // A bottom mesh with one submesh keeps only its cloth material. With more, slot 1 is reset
        // to originalSkin. Example: a mesh with 2 submeshes ends with cloth in slot 0 and body
        // skin in slot 1.
        if (dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh.subMeshCount == 1)
        {
            Material[] materials = dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;

            dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = new Material[] { materials[0] };
        }
        else
        {
            Material[] materials = dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;

            dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = new Material[] { materials[0], originalSkin };
        }

        // Runs last so the clone receives the final bottom materials.
        CopyToClone();

    }

    /// <summary>
    /// Points each clone renderer at the same shared mesh and material array as its original, the
    /// face included. The shoes are not touched here.
    /// </summary>
    void CopyToClone()
    {
        dressTopHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = dressTopHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        dressBottomHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        dressBeltHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = dressBeltHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        dressLSleeveHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = dressLSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        dressRSleeveHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = dressRSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh;

        rightHandClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = rightHand.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        leftHandClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = leftHand.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        faceClone.GetComponent<SkinnedMeshRenderer>().sharedMesh = face.GetComponent<SkinnedMeshRenderer>().sharedMesh;

        dressTopHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = dressTopHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        dressBottomHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        dressBeltHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = dressBeltHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        dressLSleeveHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = dressLSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        dressRSleeveHolderClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = dressRSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;

        rightHandClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = rightHand.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        leftHandClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = leftHand.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        faceClone.GetComponent<SkinnedMeshRenderer>().sharedMaterials = face.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
    }
    /// <summary>
    /// Creates the empty order and stop queues. SetOrderEndElement calls it on demand.
    /// </summary>
    void Initialize()
    {
        Debug.Log("AwakeAwakeAwakeAwakeAwakeAwakeAwakeAwakeAwakeAwake");
        listOfOrderToSet = new List<ClothesOrder>();
        listOfElementsToSetOrder = new List<ElementObject>();
    }
    /// <summary>
    /// Queues an order to be carried. Unless an order with the same id is already queued, it adds a
    /// random cash register stop, then the given element as a stop, and the order itself once.
    /// Example: two distinct orders give stops [register, A, register, B] and orders [A, B].
    /// Movement starts from Update once currentTime passes maxNotMoveingTime.
    /// </summary>
    public void SetOrderEndElement(ClothesOrder order, ElementObject element)
    {
        SC.scrollManger.SelectOrderedClothes(order, false);
        human.speed = setOrderSpeed;
        if (listOfElementsToSetOrder == null)
        {
            Initialize();
        }
        bool isInList = false;
        int orderIndex = 0;

        int cnt = 0;
        foreach (ClothesOrder clothee in listOfOrderToSet)
        {
            if (clothee.id == order.id)
            {
                orderIndex = cnt;
                isInList = true;
            }
            cnt++;
        }
        if (isInList == false)
        {
            // The integer overload of Random.Range excludes its upper bound, so any index from 0
            // to Count-1 can be picked.
            listOfElementsToSetOrder.Add(SC.storageManager.listOfCashRegisters[Random.Range(0, SC.storageManager.listOfCashRegisters.Count)]);
            listOfElementsToSetOrder.Add(element);
            listOfOrderToSet.Add(order);
        }

        // The queue is non-empty here whether the order was new or already queued, so carrying
        // mode turns on and owner movement stops.
        if (listOfOrderToSet.Count > 0)
        {
            settingOrder = true;
            if (SC.tutorialManager.IsFinished() == false)
            {
                if (SC.tutorialManager.ReturnCurrentState() == TutorialState.SetOnRack)
                {
                    SC.menuManager.OpenOrderedClothesScroll(false);
                }
            }
        }
        OpenTargetSelection(false);
    }
    /// <summary>
    /// Closes the long-press ring, plays the element's Show trigger and waits 0.2 s. It then
    /// switches the camera to the top view and hands the element to the edit manager. waiting stays
    /// true throughout, so Update ignores presses until the handover is done.
    /// </summary>
    IEnumerator EditElement(ElementObject el)
    {
        isProgressing = false;
        Debug.Log("EditElement EditElement EditElement EditElement EditElement EditElementEditElement");
        waiting = true;
        progressLoading.GetComponent<Animator>().SetBool("Open", false);
        el.refToModel.GetComponent<Animator>().SetTrigger("Show");
        yield return new WaitForSeconds(0.2f);
        SC.cameraManager.LookFromTop(true);
        editElement = true;
        SC.editElementManager.FindElementObject(el);
        waiting = false;
    }

    /// <summary>
    /// Each frame runs the edit-mode spin, the tutorial gate, press handling, the speed update and
    /// then movement. The movement steps run even while a press is in progress.
    /// </summary>
    private void Update()
    {
        #region Rotate

        if (editHuman)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastMousePosition = Input.mousePosition;
            }

            if (Input.GetMouseButton(0))
            {
                // Dragging left gives a positive delta. The 0.5 factor halves the screen-space
                // rate.
                deltaRotate = (lastMousePosition.x - Input.mousePosition.x) * GlobalVariables.multiplierForScrennSpace * 0.5f;
                lastMousePosition = Input.mousePosition;
            }
            // Example: a flick that leaves the delta at 1 decays to 0.9, 0.81 and so on. It falls
            // under the 0.05 cut-off after 29 frames (0.9^29 ≈ 0.047).
            if (Mathf.Abs(deltaRotate) > 0.05f)
            {
                if (!GlobalVariables.clickedOnGUI && editHuman)
                {
                    rotationHolderForHuman.transform.Rotate(Vector3.up, deltaRotate);
                }
            }
            deltaRotate *= 0.9f;



        }


        #endregion

        // During any other tutorial step nothing below runs: no taps, no speed update and no
        // movement.
        if (SC.tutorialManager.ReturnCurrentState() != TutorialState.SetOnRack &&
            SC.tutorialManager.ReturnCurrentState() != TutorialState.CollectMoney &&
            SC.tutorialManager.ReturnCurrentState() != TutorialState.Finished)
        {
            return;
        }

        // Any release hides the edit progress ring and empties its fill.
        if (Input.GetMouseButtonUp(0))
        {
            progressLoading.GetComponent<Animator>().SetBool("Open", false);
            progressLoading.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
        }

        currentTime += Time.deltaTime;



        //------------Enable customer go toward----------

        if (!settingOrder &&
        !GlobalVariables.clickedOnGUI &&
        !SC.cameraManager.lookFromTop &&
        !SC.cameraManager.rotateing &&
        !SC.cameraManager.zooming &&
        !SC.cameraManager.moveing &&
        !learping &&
        !editHuman)
        {

            // A new press resets the timer and the press position, so the long press and the tap
            // both measure from here.
            if (Input.GetMouseButtonDown(0))
            {
                currentTime = 0;
                mousePosition = Input.mousePosition;
                oneClick = true;
                previousTime = currentTime;

            }
            // Long press. Held time counts twice per frame here. Example with
            // durationForEditElement 1.5: the ring shows after about 0.1 s, its Start animation
            // fires past 0.9 (value 0.6) after about 0.45 s, and the element opens after about
            // 0.75 s.
            if (Input.GetMouseButton(0) && !waiting && SC.storageManager.clothesOrderForSettingOnRack == null)
            {
                currentTime += Time.deltaTime;


                // Moving the pointer more than 5% of the screen width from the press point, or
                // pressing before the tutorial ends, closes the ring.
                if (Vector3.Distance(mousePosition, Input.mousePosition) < Screen.width * 0.05f && SC.tutorialManager.IsFinished())
                {
                    if (currentTime > 0.2f)
                    {
                        foreach (int layer in layers)
                        {
                            if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layer))
                            {
                                progressLoading.GetComponent<Animator>().SetBool("Open", true);
                                float value = currentTime / durationForEditElement;
                                progressLoading.transform.GetChild(0).GetComponent<Image>().fillAmount = value;
                                isProgressing = true;


                                // Screen-space overlay places UI at pixel coordinates. Switching
                                // to it for this assignment puts the ring under the cursor, and
                                // camera mode is restored right after.
                                Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
                                canvas.renderMode = RenderMode.ScreenSpaceOverlay;

                                RectTransform rectTransform = (RectTransform)progressLoading.transform;
                                rectTransform.position = Input.mousePosition;

                                canvas.renderMode = RenderMode.ScreenSpaceCamera;

                                // Past 60% the Start trigger is set again every frame while the
                                // press is held.
                                if (value > 0.6f)
                                {
                                    progressLoading.transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetTrigger("Start");
                                }

                                break;
                            }
                        }
                    }
                    // The ring and the opening can both happen in the same frame. Opening also
                    // closes the marker ring.
                    if (currentTime > durationForEditElement)
                    {
                        foreach (int layer in layers)
                        {
                            if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layer))
                            {
                                isProgressing = false;
                                OpenTargetSelection(false);
                                ElementObject chosenObj = SC.editElementManager.ReturnClickedElementObj(hit.transform);

                                if (chosenObj != null)
                                {
                                    StartCoroutine(EditElement(chosenObj));
                                }
                                break;

                            }
                        }
                    }
                }
                else
                {
                    progressLoading.GetComponent<Animator>().SetBool("Open", false);
                    isProgressing = false;
                }

            }
            // A tap is a release within 20 pixels of the press point, with no cloth being placed
            // and no edit handover running.
            if (Input.GetMouseButtonUp(0) && Vector3.Distance(mousePosition, Input.mousePosition) < 20 && SC.storageManager.GetClothOrderForSettingOnRack() == null && !waiting)
            {

                humanMover.lookAtPosition = false;

                goToElement = null;
                // The ray tests run in priority order and the first layer hit decides the action.
                // Locked rooms, cash, boxes and the avatar itself swallow the tap.
                if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerUnlockRoom)) //Door
                {
                    ClickedOnUnlockRoom(hit.transform.parent.name);
                    return;
                }
                else if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerLockedRoom))
                {
                    return;
                }
                else if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerCash))
                {
                    return;
                }
                else if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerBox)) //If you want to collect box
                {
                    return;
                }
                else if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerHuman)) //If clicked on human it will not activate this
                {
                    return;
                }
                else if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerHumanBtn))
                {
                    ClickedOnEditHumanBtn();
                    return;
                }
                else if (!FindElementToMoveHumanToward() && !editHuman && Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerFloor))
                {
                    // Reached only when FindElementToMoveHumanToward, which runs before the floor
                    // test, found no element. Its side effects, such as releasing the stand spot
                    // and opening panels, happen either way.
                    goToElement = null;
                    moveToPos = hit.point;
                    moveCustomerToObj = true;
                    // moveToPos changes even during the tutorial, but the marker and the agent's
                    // path change only after it.
                    if (SC.tutorialManager.ReturnCurrentState() == TutorialState.Finished)
                    {
                        target.transform.position = hit.point;
                        human.SetDestination(hit.point);
                    }
                }

            }
        }
        CalculateSpeed();
        // While carrying, once the timer passes maxNotMoveingTime the head stop is targeted again.
        // Otherwise the idle-register check runs, followed by one of the two movement modes.
        if (settingOrder && currentTime > maxNotMoveingTime)
        {
            Debug.Log("CHANGE TO NEXT ELEMENT OBJECT");
            MoveOrderToNextElement();
            currentTime = 0;
        }
        else
        {
            MoveToCashRegister();
            if (settingOrder)
            {
                MoveLikeWorker();
            }
            else
            {
                MoveLikeOvner();
            }
        }

    }
    /// <summary>
    /// Runs in both owner and carrying modes on every frame without a re-target. An avatar standing
    /// anywhere is sent to a random register once the wait elapses.
    /// </summary>
    public void MoveToCashRegister()
    {
        float distance = Vector3.Distance(human.transform.position, lastPosition);
        // Example: while heading to a dress rack and moving more than 0.1 × deltaTime, the latch
        // sets and the wait becomes 0.5 s. The wait stays 0.5 until it fires, even if goToElement
        // changes meanwhile.
        if ((goToElement != null && goToElement.rackForDresses && distance > 0.1f * Time.deltaTime) || changedWaiting == true)
        {
            changedWaiting = true;
            standing = 0.5f;
        }
        else
        {
            standing = 3f;
        }

        // If the avatar moves slower than 0.1 units a second, it counts as standing. Once it has
        // stood still for the wait time, it picks a random cash register. Both branches below
        // choose the same way.
        if (distance < 0.1f * Time.deltaTime)
        {

            currentStanding += Time.deltaTime;

            if (currentStanding >= standing)
            {
                changedWaiting = false;
                moveCustomerToObj = true;
                if (goToElement != null && goToElement.rackForDresses)
                {

                    goToElement = SC.storageManager.listOfCashRegisters[Random.Range(0, SC.storageManager.listOfCashRegisters.Count)];
                }
                else
                {
                    goToElement = SC.storageManager.listOfCashRegisters[Random.Range(0, SC.storageManager.listOfCashRegisters.Count)];
                }
                // The path changes only if the register's selling position is more than 0.2 units
                // from moveToPos.
                FindNearestPositionForElement(goToElement);
                currentStanding = 0;

            }
        }
        else
        {
            currentStanding = 0;
        }



        // Stored last, so the next frame measures exactly one frame of movement.
        lastPosition = human.transform.position;
    }
    /// <summary>
    /// Example with oneClick false and slow off: 8 units from moveToPos gives runSpeed, and 5 units
    /// or less gives normalSpeed. This runs every frame, so it overrides speeds set elsewhere,
    /// setOrderSpeed included.
    /// </summary>
    void CalculateSpeed()
    {
        if (oneClick == false)
        {
            if (slow)
            {
                human.speed = slowDownSpeed;
            }
            else
            {
                if (Vector3.Distance(human.transform.position, moveToPos) <= 5)
                {
                    human.speed = normalSpeed;
                }
                else
                {
                    human.speed = runSpeed;
                }
            }
        }
        else
        {
            human.speed = normalSpeed;
        }

    }
    /// <summary>
    /// Owner mode. Within 1 unit of moveToPos the avatar stops, hides its stand spot and marker
    /// ring, and turns to face the element if there is one. Farther away it re-checks the nearest
    /// stand spot and follows the agent's desired velocity with the ring shown.
    /// </summary>
    void MoveLikeOvner()
    {

        if (moveCustomerToObj)
        {

            float distance = Vector3.Distance(human.transform.position, moveToPos);
            if (distance <= 1f)
            {
                if (refToPosForHuman != null)
                {
                    refToPosForHuman.SetActive(false);
                }
                humanMover.Move(Vector3.zero);
                OpenTargetSelection(false);
                if (refToPosForHuman != null && goToElement != null)
                {
                    refToPosForHuman.SetActive(false);
                }
                moveCustomerToObj = false;



                // The look rotation is built once per target. FindNearestPositionForElement clears
                // the flag whenever the target moves.
                if (humanMover.createdLookAtRotation == false)
                {
                    humanMover.CreateRotation();
                }
                if (goToElement != null)
                {
                    humanMover.lookAtPosition = true;
                }


            }
            else
            {
                humanMover.lookAtPosition = false;
                FindNearestPositionForElement(goToElement);
                humanMover.Move(human.desiredVelocity);
                OpenTargetSelection(true);
            }
        }
        else
        {
            humanMover.Move(Vector3.zero);
        }
    }
    /// <summary>
    /// Carrying mode. Arrival is judged by the agent's stoppingDistance rather than a fixed unit,
    /// and the destination is pushed every frame. Arrival starts FinishLooking, which handles the
    /// stop and moves on.
    /// </summary>
    void MoveLikeWorker()
    {

        if (moveCustomerToObj)
        {
            if (Vector3.Distance(humanMover.transform.position, moveToPos) < human.stoppingDistance)
            {
                humanMover.CreateRotation();
                humanMover.lookAtPosition = true;
                if (refToPosForHuman != null)
                {
                    refToPosForHuman.SetActive(false);
                }
                humanMover.Move(Vector3.zero);
                moveCustomerToObj = false;
                StartCoroutine(FinishLooking(0f));
            }
            else
            {
                humanMover.lookAtPosition = false;
                FindNearestPositionForElement(goToElement);
                human.destination = moveToPos;
                humanMover.Move(human.desiredVelocity);
            }
        }
        else
        {
            humanMover.Move(Vector3.zero);
        }
    }

    /// <summary>
    /// Handles the head stop. A stop with a rack manager receives the head order, grants 10
    /// experience with a particle, pops the head of both queues, drops the carried box, advances
    /// the tutorial's rack step and refreshes every show window's mannequins. A stop without one
    /// removes the head order from storage and pops only the stop, so that order stays at the head
    /// for the next stop.
    /// </summary>
    IEnumerator FinishLooking(float sec)
    {
        if (listOfElementsToSetOrder != null)
        {
            if (listOfElementsToSetOrder[0].refToRackManager != null)
            {

                listOfElementsToSetOrder[0].refToRackManager.SetOrderToRack(listOfOrderToSet[0], listOfOrderToSet[0].numberOfClothes);
                SC.particleManager.LerpParticle(button.transform, SC.cameraManager.endHolderForExp, "Exp", 10);
                ExperienceManager.Instance.AddExperience(10,"SetOnRack",listOfOrderToSet[0].XML_ID.ToString());
                listOfElementsToSetOrder[0].ShowRackPanel();
                listOfElementsToSetOrder.RemoveAt(0);
                listOfOrderToSet.RemoveAt(0);
                humanMover.DeleteBox();
                if (SC.tutorialManager.IsFinished() == false)
                {
                    if (SC.tutorialManager.ReturnCurrentState() == TutorialState.SetOnRack)
                    {
                        SC.tutorialManager.FinishSetOnRack();
                    }
                }
                foreach (ElementObject el in SC.storageManager.listOfShowWindows)
                {
                    el.refToModel.transform.Find("Model").GetComponent<FashionWindowManager>().UpdateManaquins();
                }
            }
            else
            {
                SC.storageManager.RemoveOrderFromStorage(listOfOrderToSet[0]);
                listOfElementsToSetOrder.RemoveAt(0);
            }
        }

        // With sec at 0, as MoveLikeWorker passes it, the wait still yields, so the next stop is
        // chosen on a later frame.
        yield return new WaitForSeconds(sec);
        MoveOrderToNextElement();
    }

    /// <summary>
    /// Targets the head stop without removing it; only FinishLooking removes stops. An empty or
    /// never-created queue ends carrying mode.
    /// </summary>
    void MoveOrderToNextElement()
    {
        if (listOfElementsToSetOrder != null && listOfElementsToSetOrder.Count > 0)
        {
            if (refToPosForHuman != null)
            {
                // Shows the previously claimed stand spot again before heading to the next stop.
                refToPosForHuman.SetActive(true);
            }


            MoveHumanToStarageShelf(listOfElementsToSetOrder[0]);
            human.SetDestination(moveToPos);
            moveCustomerToObj = true;
        }
        else
        {
            FinishSettingOrder();
        }
    }
    /// <summary>
    /// The nearest free, active stand spot wins; only when none is free does the first stand spot
    /// stay the target.
    /// </summary>
    void MoveHumanToStarageShelf(ElementObject element)
    {
        if (element.positionForHuman != null && element.positionForHuman.Count != 0)
        {

            // positionForHuman and freePositionForHuman are read at the same index, so the second
            // list needs at least as many entries.
            moveToPos = element.positionForHuman[0].transform.position;
            float distance = Mathf.Infinity;
            for (int i = 0; i < element.positionForHuman.Count; i++)
            {
                if (element.positionForHuman[i].activeSelf == true && element.freePositionForHuman[i])
                {
                    float tmpDistance = Vector3.Distance(element.positionForHuman[i].transform.position, human.transform.position);
                    if (tmpDistance < distance)
                    {
                        moveToPos = element.positionForHuman[i].transform.position;
                        distance = tmpDistance;
                    }
                }
            }
        }
        else
        {
            // Elements without stand spots are approached at their model's position.
            moveToPos = element.refToModel.transform.position;
        }

        // refToPosForHuman is not set here. FindNearestPositionForElement, called from
        // MoveLikeWorker each frame, claims a spot.
        goToElement = element;
    }
    /// <summary>
    /// Leaves carrying mode. With goToElement null and moveCustomerToObj set, owner mode takes over
    /// next frame and walks to whatever moveToPos holds, at normal speed.
    /// </summary>
    void FinishSettingOrder()
    {
        Debug.Log("ExitButique");
        goToElement = null;
        moveCustomerToObj = true;
        settingOrder = false;
        human.speed = normalSpeed;
    }

    /// <summary>
    /// Returns true when the tap hit a finished element on the element or holder layer that is not
    /// in the Rugs category. Customer elements only open their rack panel, after the tutorial.
    /// Other elements are copied into goToElement and become the walk target. The stand spot from
    /// the previous tap is shown again and released first.
    /// </summary>
    public bool FindElementToMoveHumanToward()
    {
        if (refToPosForHuman != null)
        {
            refToPosForHuman.SetActive(true);
            refToPosForHuman = null;
        }

        // The element rays stop at the floor point's distance, so only elements between the camera
        // and the floor hit count. With no floor hit, any distance counts.
        float distance = Mathf.Infinity;
        if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, GlobalVariables.layerFloor))
        {
            distance = Vector3.Distance(SC.cameraManager.mainCamera.transform.position, hit.point);
        }
        // This local list shadows the field and leaves out the wall-element layer.
        List<int> layers = new List<int>();
        layers.Add(GlobalVariables.layerElement);
        layers.Add(GlobalVariables.layerHolder);

        bool foundObj = false;
        foreach (int layer in layers)
        {
            if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(Input.mousePosition), out hit, distance, layer))
            {
                OpenTargetSelection(false);
                ElementObject chosenObj = FindElementObj(hit.transform);

                // An unfinished or rug element does not end the loop, so the holder layer is still
                // tried.
                if (chosenObj.finishCreation && chosenObj.category != "Rugs")
                {
                    SC.materialManager.ClickedOnElement(chosenObj.refToModel);
                    if (chosenObj.elementForCustomer)
                    {
                        if (SC.tutorialManager.IsFinished())
                        {
                            chosenObj.ShowRackPanel();
                        }

                        foundObj = true;
                    }
                    else
                    {
                        // Update clears goToElement before calling this, so on a tap a new
                        // ElementObject is created here and filled through SetValues.
                        if (goToElement == null)
                        {
                            goToElement = new ElementObject();
                        }
                        goToElement.SetValues(chosenObj);
                        moveToPos = goToElement.refToModel.transform.position;
                        moveCustomerToObj = true;
                        foundObj = true;
                    }

                    break;
                }
            }
        }
        return foundObj;
    }
    /// <summary>
    /// Matches the clicked door's room by name across all floors; with duplicate names the last
    /// match wins. roomToUnlock is not cleared first, so with no match the previously stored room
    /// is used. Below the room's unlock level a level popup shows; otherwise a purchase popup shows
    /// with the room's price.
    /// </summary>
    void ClickedOnUnlockRoom(string roomName)
    {
        foreach (Floor floor in GlobalVariables.house.listOfFloors)
        {

            foreach (Room room in floor.listOfRooms)
            {
                if (room.name == roomName)
                {
                    GlobalVariables.house.roomToUnlock = room;
                }
            }
        }
        if (GlobalVariables.house.roomToUnlock != null)
        {
            if (GlobalVariables.house.roomToUnlock.unlockAfterLvl > ExperienceManager.Instance.Level)
            {
                SC.popUpManager.ShowPopWithQuestion(1, GlobalVariables.house.roomToUnlock.unlockAfterLvl.ToString(), false, true);
            }
            else
            {
                SC.popUpManager.ShowPopupBuyMaterial(9, GlobalVariables.house.roomToUnlock.price, true, true, string.Empty, true, false);
            }
        }
    }
    /// <summary>
    /// With lerpToHuman set, it toggles edit mode unless a camera lerp is running: the button hides
    /// while editing, movement stops, the order scroll and in-game buttons flip, and the camera
    /// lerps to the avatar. Otherwise it opens the change-clothes menu and hides the in-game
    /// buttons, closing the design menu during the DesignCloth tutorial step.
    /// </summary>
    public void ClickedOnEditHumanBtn()
    {
        if (lerpToHuman)
        {
            if (learping == false)
            {
                Debug.Log("ClickedOnEditHumanBtn");
                editHuman = !editHuman;
                ShowBtn(!editHuman);
                moveCustomerToObj = false;
                SC.menuManager.OpenOrdersCategoryScroll(editHuman);
                SC.cameraManager.LerpPosRotZoomToHuman(lerpToHuman);
                SC.menuManager.ShowAllButtonsInIngameMenu(!editHuman);
            }
        }
        else
        {
            if (SC.tutorialManager.IsFinished() == false)
            {
                if (SC.tutorialManager.ReturnCurrentState() == TutorialState.DesignCloth)
                {
                    SC.tutorialManager.designClothesMenu.IsOpen = false;
                }
            }
            SC.menuManager.ShowMenuOnTop(SC.menuManager.changeClothes);
            SC.menuManager.ShowAllButtonsInIngameMenu(false);
        }

    }
    /// <summary>
    /// Entering swaps the main camera for the edit camera and refreshes the store's clothes list.
    /// Leaving swaps them back. Only the enabled flags change.
    /// </summary>
    public void LookAtHumanForEdit(bool look)
    {
        if (look)
        {
            editHuman = true;
            SC.cameraManager.mainCamera.enabled = false;
            SC.cameraManager.cameraEditHuman.enabled = true;
            SC.scrollManger.RefreshStoreClothesChangeClothes();
        }
        else
        {
            editHuman = false;
            SC.cameraManager.mainCamera.enabled = true;
            SC.cameraManager.cameraEditHuman.enabled = false;
        }

    }
    public void ShowBtn(bool show)
    {
        button.SetActive(show);
    }

    public Vector3 GetHumanPosition()
    {
        return human.transform.position;
    }
    public void SetPosition(Vector3 pos)
    {
        human.transform.position = pos;
    }
    public float GetHumanRotation()
    {
        return human.transform.localEulerAngles.y;
    }
    /// <summary>
    /// Only the local Y angle changes; X and Z are kept.
    /// </summary>
    public void SetRotation(float rotY)
    {
        Vector3 rot = human.transform.localEulerAngles;
        rot.y = rotY;
        human.transform.localEulerAngles = rot;
    }

    /// <summary>
    /// Climbs the parent chain until a transform with an ElementObjectInspector is found. It then
    /// returns the current floor's element with the same id, the last one if ids repeat. An element
    /// that is not on the current floor gives null.
    /// </summary>
    public ElementObject FindElementObj(Transform root)
    {
        Debug.Log("root " + root);
        ElementObject chosenObj = null;

        if (root.GetComponent<ElementObjectInspector>() != null)
        {
            chosenObj = root.GetComponent<ElementObjectInspector>().element;

        }
        else
        {
            chosenObj = FindElementObj(root.parent);
        }

        ElementObject elementOnFloor = null;

        foreach (ElementObject el in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfElements)
        {
            if (el.id == chosenObj.id)
            {
                elementOnFloor = el;
            }
        }
        return elementOnFloor;
    }
    /// <summary>
    /// Casts a camera ray through the avatar's screen point after ShowHideOuterWalls has run. The
    /// first wall hit is recorded and hidden.
    /// </summary>
    public void HideWallsThatCoverHuman()
    {
        Vector3 posOnScreen = SC.cameraManager.mainCamera.WorldToScreenPoint(human.transform.position);
        SC.houseManager.ShowHideOuterWalls();

        if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(posOnScreen), out hit, Mathf.Infinity, GlobalVariables.layerWall)) //If it hits the wall. Wall should have WallInspector script connected.
        {
            Wall wall = new Wall();
            // The WallInspector sits two levels above the hit collider.
            wall = hit.transform.parent.parent.GetComponent<WallInspector>().wall;
            if (!wallsThatCoverHuman.ContainsKey(wall.id))
            {
                wallsThatCoverHuman.Add(wall.id, wall);
            }
            hit.transform.parent.parent.GetComponent<WallInspector>().wall.ShowHideWall(false);
        }
    }
    /// <summary>
    /// Points the agent at an element's approach position. A cash register uses its SellingPos
    /// child. Other elements use the nearest free, active stand spot, or the model itself. Null and
    /// customer elements are ignored.
    /// </summary>
    public void FindNearestPositionForElement(ElementObject element)
    {
        if (element != null)
        {
            if (element.elementForCustomer)
            {
                return;
            }
            Vector3 moveThere = Vector3.zero;
            if (element.cashRegister)
            {
                moveThere = element.refToModel.transform.Find("SellingPos").transform.position;
            }
            else
            {
                moveThere = element.refToModel.transform.position;
                if (element.positionForHuman != null && element.positionForHuman.Count != 0)
                {
                    // The search starts at the model's own distance, so a spot wins only if it is
                    // nearer than the model, unlike MoveHumanToStarageShelf, which starts at
                    // infinity. Example: model 3 units away with free spots at 2 and 1.5 picks the
                    // 1.5 spot; spots all 4 units away leave the model position.
                    float distance = Vector3.Distance(element.refToModel.transform.position, human.transform.position);
                    for (int i = 0; i < element.positionForHuman.Count; i++)
                    {
                        if (element.positionForHuman[i].activeSelf == true && element.freePositionForHuman[i])
                        {
                            float tmpDistance = Vector3.Distance(element.positionForHuman[i].transform.position, human.transform.position);
                            if (tmpDistance < distance)
                            {
                                moveThere = element.positionForHuman[i].transform.position;
                                distance = tmpDistance;
                                refToPosForHuman = element.positionForHuman[i];
                            }
                        }
                    }
                }
            }

            if (SC.tutorialManager.IsFinished())
            {
                target.transform.position = moveThere;
            }

            // This runs every frame during movement, so the 0.2 unit threshold keeps the path from
            // being reset each frame. A new target also clears createdLookAtRotation so the
            // arrival rotation is rebuilt.
            if (Vector3.Distance(moveToPos, moveThere) > 0.2f)
            {
                humanMover.createdLookAtRotation = false;
                moveToPos = moveThere;
                human.ResetPath();
                human.destination = moveToPos;

                if (element.cashRegister)
                {
                    humanMover.LookAtObject(element.refToModel.transform.Find("SellingPos").gameObject, true);
                }
                else
                {
                    humanMover.LookAtObject(element.refToModel.transform.Find("Model").gameObject, true);
                }
            }




        }

    }
    /// <summary>
    /// Shows or hides the marker's selection ring. Before the tutorial ends this does nothing.
    /// </summary>
    void OpenTargetSelection(bool open)
    {
        if (SC.tutorialManager.IsFinished())
        {
            target.transform.Find("Selection").GetComponent<Animator>().SetBool("Open", open);
        }
    }
}
