/*
 * Drives a Unity camera rig in which a holder object is panned, rotated and eased toward targets,
 * while a child main camera orbits and aims at it and uses its field of view as zoom. Awake fills
 * the SC registry and a grid of screen points, and Start gives the camera a frustum-shaped
 * collider and begins the intro move. Update does nothing until both intro coroutines set their
 * flags, then turns drag, pinch and twist input into momentum values that decay by 0.9 per frame,
 * with tutorial state deciding which gestures apply. Entering character editing starts four named
 * coroutines, each clearing and then setting its entry in dicOfFinishedCorutines and calling
 * FinishLearping. Once every entry is true, FinishLearping starts a once-per-second raycast loop
 * that hides whatever stands between the camera and the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera cameraEditHuman;

    /// <summary>
    /// Pan scale used by HitFloor and HitRoof as moveSpeed / fieldOfView. Update overwrites this
    /// start value with 8 to 12 when it first sees the field of view change.
    /// </summary>
    private float moveSpeed = 220f;
    /// <summary>
    /// Scales the change in pinch distance into a field-of-view change in PitchZoom.
    /// </summary>
    private float zoomSpeed = 0.1f;
    private float rotationSpeed = 0.09f;
    /// <summary>
    /// Field-of-view limits: minZoom 19 is the narrowest view (closest) and maxZoom 60 the widest.
    /// Several methods map fov to procentZoom = (fov - 60) / (19 - 60), which is 0 at 60 and 1 at
    /// 19; fov 39.5 gives 0.5.
    /// </summary>
    private float minZoom = 19f;
    private float maxZoom = 60f;

    /// <summary>
    /// Both positions are shared by Move, HitFloor, HitRoof and the character-edit drag in Update.
    /// After a drag ends they keep their last values, so the momentum phase of Move still casts
    /// with the final drag offset.
    /// </summary>
    private Vector3 lastMousePosition;
    private Vector3 previousMousePosition;

    public GameObject cameraHolder;
    public Camera mainCamera;
    public Camera canvasCamera;
    /// <summary>
    /// Shared hit result. HitFloor writes it and Move reads hit.point right after HitFloor returns
    /// true; FindElementToDisable also writes it.
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// Last field of view Update acted on, so the edit-button height, button scale and moveSpeed
    /// are recomputed only when the zoom actually changes.
    /// </summary>
    private float currentFieldOfView;

    Vector3 lastCameraHolderPos;
    Quaternion lastCameraHolderRot;

    /// <summary>
    /// Yaw momentum in degrees, added to the holder each frame and multiplied by 0.9 afterwards.
    /// </summary>
    public float deltaRotate;
    float deltaZoom;
    /// <summary>
    /// Pan momentum in world units applied to the holder each frame and decayed by 0.9; Update also
    /// reads it to hold back the cash-register lerp while it is non-zero.
    /// </summary>
    public Vector3 deltaPosition;

    /// <summary>
    /// Local position Update eases the main camera toward; LookRoof switches it between the near
    /// start and the higher end position.
    /// </summary>
    private Vector3 currentCameraPos;
    private Vector3 startCameraPos = new Vector3(0, 7, -10);
    private Vector3 endCameraPos = new Vector3(0, 15, -20);

    Vector2 prevTuchPosition1 = Vector2.zero;
    Vector2 prevTuchPosition2 = Vector2.zero;
    /// <summary>
    /// True while no two-finger gesture is active, so the next two-finger frame records fresh
    /// finger positions and a new pivot.
    /// </summary>
    private bool intitRotate = true;

    /// <summary>
    /// Midpoint of the two fingers at the start of a twist. It stays fixed for the whole gesture
    /// and every finger angle is measured around it.
    /// </summary>
    Vector2 ceneterTouch;

    /// <summary>
    /// False while RotateEdit still has to ease the holder's rotation toward the top view or back;
    /// RotateEdit sets it true on arrival.
    /// </summary>
    bool finishFocus = true;

    Vector3 positionToFocus;
    /// <summary>
    /// Set by SetPositionToFocus and cleared by FocusElement on arrival or by Move when a drag
    /// starts.
    /// </summary>
    bool focusElement;

    public bool lookFromTop;
    /// <summary>
    /// Holder Euler angles restored when leaving the top view; Rotate refreshes it after each twist
    /// step.
    /// </summary>
    Vector3 rotationBeforeEdit;

    /// <summary>
    /// Gesture flags read by Update to keep panning from running during a pinch or a twist.
    /// </summary>
    public bool rotateing;
    public bool zooming;
    public bool moveing;

    public bool moveCamera = true;

    /// <summary>
    /// Everything FindElementToDisable hid, kept so that its next pass, or the pass after editing
    /// ends, can switch them back on.
    /// </summary>
    List<MeshRenderer> listOfDisabledMeshes;
    List<Collider> listOfDisabledColliders;
    List<GameObject> listOfDisabledObjects;
    /// <summary>
    /// 256 screen points laid out by CreateListForRaycasts, each cast into the scene during
    /// character editing.
    /// </summary>
    List<Vector3> listOfScrPosForDisable;
    /// <summary>
    /// Each value is passed as the layer mask of a separate raycast in FindElementToDisable.
    /// </summary>
    List<int> listOfLayersForDisable;

    /// <summary>
    /// False while LerpRotationToHuman is still turning the holder to face the character;
    /// drag-to-rotate in edit mode waits for true.
    /// </summary>
    bool finishLerpToHuman;

    /// <summary>
    /// One entry per character-edit coroutine: false while it runs and true when it ends.
    /// FinishLearping treats the whole transition as done only when all entries are true.
    /// </summary>
    public Dictionary<string, bool> dicOfFinishedCorutines = new Dictionary<string, bool>();

    public Transform endHolderForCoins;
    public Transform endHolderForExp;
    public Transform coinsHolder;
    public Transform expHolder;

    /// <summary>
    /// When set, Update eases the holder toward cashRegisterPos, but only while the tutorial is
    /// unfinished and the user is not panning.
    /// </summary>
    bool lerpCameraToCashRegister;
    Vector3 cashRegisterPos;

    public GameObject clouds;
    public Animator transitionAnim;
    /// <summary>
    /// Maps normalized intro time to a lerp factor, shaping the speed of the start position and
    /// rotation moves.
    /// </summary>
    public AnimationCurve startLearp;
    Vector3 endPos = new Vector3(0, 7, -10);
    Vector3 endRot = new Vector3(35, 0, 0);

    /// <summary>
    /// Seconds the intro position and rotation moves take; both coroutines use the same value, so
    /// they end together.
    /// </summary>
    float duratonOfStartLerp = 3.0f;
    public bool finishStartLerpingPos;
    bool finishStartLerpingRot;

    bool lerpToHuman;
    /// <summary>
    /// Set while FindElementToDisable runs, so FinishLearping does not start a second copy.
    /// </summary>
    bool disableingObjects;

    float durationLookFromTop = 1.0f;
    /// <summary>
    /// Seconds since the last top-view toggle. RotateEdit divides it by durationLookFromTop to get
    /// a factor that grows from 0 to 1 over one second.
    /// </summary>
    float tmpTimeLookFromTop;

    /// <summary>
    /// Only picks the target; Update moves the camera toward it gradually.
    /// </summary>
    public void LookRoof(bool top)
    {
        if (top)
        {
            currentCameraPos = endCameraPos;
        }
        else
        {
            currentCameraPos = startCameraPos;
        }
    }

    /// <summary>
    /// Needs at least one cash register in storageManager. y is zeroed so the holder stays on the
    /// ground plane during its lerp.
    /// </summary>
    public void LerpCameraHolderTo()
    {
        lerpCameraToCashRegister = true;
        cashRegisterPos = SC.storageManager.listOfCashRegisters[0].CalculateCenterOfModel();
        cashRegisterPos.y = 0;
    }

    void Awake()
    {
        // Camera target starts at the near position; LookRoof can switch it later.
        currentCameraPos = startCameraPos;

        // Entries start true so FinishLearping sees nothing pending before the first character
        // edit. Add would throw if a key were already present.
        dicOfFinishedCorutines.Add("LerpCameraPosToHuman", true);
        dicOfFinishedCorutines.Add("LerpZoomToHuman", true);
        dicOfFinishedCorutines.Add("LerpLookAtToHuman", true);
        dicOfFinishedCorutines.Add("LerpPosToHuman", true);

        listOfLayersForDisable = new List<int>();
        listOfLayersForDisable.Add(GlobalVariables.layerElement);
        listOfLayersForDisable.Add(GlobalVariables.layerWallElement);
        listOfLayersForDisable.Add(GlobalVariables.layerWall);
        listOfLayersForDisable.Add(GlobalVariables.layerClothes);

        listOfScrPosForDisable = new List<Vector3>();
        // The grid uses the screen size at Awake time.
        CreateListForRaycasts();

        listOfDisabledMeshes = new List<MeshRenderer>();
        listOfDisabledColliders = new List<Collider>();
        listOfDisabledObjects = new List<GameObject>();

        // Fills the SC registry from ScriptsHolder so that other components, including this one
        // through SC.cameraManager, can reach each other.
        GameObject holder = GameObject.Find("ScriptsHolder").gameObject;
        SC.materialManager = holder.GetComponent<MaterialManager>();
        SC.editElementManager = holder.GetComponent<EditElementManager>();
        SC.cameraManager = holder.GetComponent<CameraManager>();
        SC.scrollManger = holder.GetComponent<ScrollManger>();
        SC.houseManager = holder.GetComponent<HouseManager>();

        SC.menuManager = holder.GetComponent<MenuManager>();
        SC.editElementManager = holder.GetComponent<EditElementManager>();
        SC.saveManager = holder.GetComponent<SaveManager>();
        SC.customersManger = holder.GetComponent<CustomersManager>();
        SC.humanManager = holder.GetComponent<HumanManager>();
        SC.popUpManager = holder.GetComponent<PopUpManager>();
        SC.storageManager = holder.GetComponent<StorageManager>();
        SC.deliverManager = holder.GetComponent<DeliveryManager>();
        SC.questManager = holder.GetComponent<QuestManager>();
        SC.particleManager = holder.GetComponent<ParticlesManager>();
        SC.animationsManager = holder.GetComponent<AnimationsManager>();
        SC.screenShotManager = holder.GetComponent<ScreenShotManager>();
        SC.carsManager = holder.GetComponent<CarsManager>();
        SC.tutorialManager = holder.GetComponent<TutorialManager>();

        // Screen.dpi / 2.54 is pixels per centimetre, and 0.01 of that is the gesture scale: 254
        // dpi gives 1.0. If Screen.dpi reports 0, the multiplier is 0 and every gesture delta
        // scaled by it is 0.
        GlobalVariables.multiplierForScrennSpace = 0.01f * Screen.dpi / 2.54f;
    }

    /// <summary>
    /// Starts from the main room's Center child; each unlocked room on the current floor that has a
    /// Center overrides it, so the last such room in listOfRooms wins. Height is forced to 0.
    /// </summary>
    void SetStartPositionOfCameraHolder()
    {
        var pos = GlobalVariables.house.mainRoom.refToModel.transform.Find("Center").transform.position;
        var floor = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];

        foreach (Room r in floor.listOfRooms)
        {
            if (r.unlocked)
            {
                if (r.refToModel.transform.Find("Center") != null)
                {
                    pos = r.refToModel.transform.Find("Center").transform.position;
                }
            }
        }
        pos.y = 0;
        cameraHolder.transform.position = pos;
    }

    IEnumerator LerpMainCameraToStartPos()
    {
        // Waits to the end of a frame, places the holder, opens the transition, waits half a
        // second, then runs the position and rotation moves side by side.
        yield return new WaitForEndOfFrame();
        SetStartPositionOfCameraHolder();
        transitionAnim.SetBool("IsOpen", true);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(LerpToStartPos());
        StartCoroutine(LeroToStartRot());
    }

    /// <summary>
    /// The progress ratio is computed before time advances, so the first frame uses 0. The loop
    /// stops once the ratio passes 1; with a 3 s duration, 1.5 s in gives 0.5 on the curve. The
    /// flag it sets unblocks Update together with the rotation flag.
    /// </summary>
    IEnumerator LerpToStartPos()
    {
        Vector3 startPos = mainCamera.transform.localPosition;
        var tmpTime = 0f;
        var procent = 0f;

        while (procent <= 1)
        {
            procent = tmpTime / duratonOfStartLerp;
            mainCamera.transform.localPosition = Vector3.Lerp(startPos, endPos, startLearp.Evaluate(procent));
            yield return new WaitForEndOfFrame();
            tmpTime += Time.deltaTime;
        }
        finishStartLerpingPos = true;
    }

    /// <summary>
    /// Euler angles are interpolated component by component, so the move follows straight numeric
    /// paths between angle values. At the end it removes the clouds and opens the in-game menu,
    /// then either shows the top menu or starts the next tutorial step, depending on the tutorial
    /// state.
    /// </summary>
    IEnumerator LeroToStartRot()
    {
        var tmpTime = 0f;
        var procent = 0f;
        Vector3 startRot = mainCamera.transform.localEulerAngles;

        while (procent <= 1)
        {
            procent = tmpTime / duratonOfStartLerp;
            mainCamera.transform.localEulerAngles = Vector3.Lerp(startRot, endRot, startLearp.Evaluate(procent));
            yield return new WaitForEndOfFrame();
            tmpTime += Time.deltaTime;
        }
        finishStartLerpingRot = true;

        Destroy(clouds);

        yield return new WaitForEndOfFrame();
        SC.menuManager.inGameMenu.gameObject.SetActive(true);
        SC.menuManager.inGameMenu.IsOpen = true;
        if (SC.tutorialManager.IsFinished()) {
            SC.menuManager.ShowMenu(SC.menuManager.onTopMenu);
        } else {
            SC.tutorialManager.StartNextTutorial();
        }

        if (SC.tutorialManager.IsFinished()) {
            SC.menuManager.ShowAllButtonsInIngameMenu(true);
        }
    }

    /// <summary>
    /// 16 × 16 = 256 points. Cell sizes use integer division and indices run from 1 to 16, so 0 is
    /// skipped and the far edge is reached. At 1920×1080 the steps are 120 and 67, giving x from
    /// 120 to 1920 and y from 67 to 1072.
    /// </summary>
    void CreateListForRaycasts()
    {
        var nmbOfRays = 16;

        var xSize = Screen.width / nmbOfRays;
        var ySize = Screen.height / nmbOfRays;

        for (int x = 1; x <= nmbOfRays; x++)
        {
            for (int y = 1; y <= nmbOfRays; y++)
            {
                Vector3 pos = Vector3.zero;
                pos.x += x * xSize;
                pos.y += y * ySize;
                listOfScrPosForDisable.Add(pos);
            }
        }
    }

    void Start()
    {
        cameraHolder = GameObject.Find("CameraHolder").gameObject;

        mainCamera = cameraHolder.transform.Find("MainCamera").GetComponent<Camera>();
        // Starts fully zoomed out. This must happen before CalculateCoinsHolderPosition, because
        // GetWorldPositionOnPlane reads the field of view.
        mainCamera.fieldOfView = maxZoom;
        CalculateCoinsHolderPosition();

        rotationBeforeEdit = cameraHolder.transform.localEulerAngles;

        // Gives the camera a MeshCollider shaped like its view volume between depths 1 and 40. The
        // shape matches the field of view and aspect the camera has at this moment.
        mainCamera.gameObject.AddComponent<MeshFilter>();
        mainCamera.gameObject.AddComponent<MeshCollider>();
        mainCamera.GetComponent<MeshFilter>().mesh = GenerateFrustumMesh(mainCamera);
        mainCamera.GetComponent<MeshCollider>().sharedMesh = mainCamera.GetComponent<MeshFilter>().mesh;

        StartCoroutine(LerpMainCameraToStartPos());
    }

    /// <summary>
    /// Turns the screen positions of the coin and experience UI holders, seen by canvasCamera, into
    /// world points in front of the main camera, stored in the end holders.
    /// </summary>
    void CalculateCoinsHolderPosition()
    {
        endHolderForCoins.transform.position = GetWorldPositionOnPlane(RectTransformUtility.WorldToScreenPoint(canvasCamera, coinsHolder.position), 10f);
        endHolderForExp.transform.position = GetWorldPositionOnPlane(RectTransformUtility.WorldToScreenPoint(canvasCamera, expHolder.position), 10f);
    }

    /// <summary>
    /// Distance along the ray is 10 + procentZoom × 30: 10 at fov 60, 40 at fov 19, and 25 at fov
    /// 39.5.
    /// </summary>
    public Vector3 GetWorldPositionOnPlane(Vector3 screenPosition, float z)
    {
        Ray ray = mainCamera.ScreenPointToRay(screenPosition);
        var procentZoom = (mainCamera.fieldOfView - maxZoom) / (minZoom - maxZoom);
        return ray.GetPoint(10f + procentZoom * 30);
    }

    void Update()
    {
        // This returns before the top-view timer advances, so the timer pauses while the character
        // is progressing.
        if (SC.humanManager.isProgressing) return;
        tmpTimeLookFromTop += Time.deltaTime;
        if (!finishStartLerpingPos || !finishStartLerpingRot)
            return;

        // A mouse release with no touches ends both gestures; on touch devices the gesture methods
        // clear the flags instead.
        if (Input.GetMouseButtonUp(0) && Input.touchCount == 0)
        {
            rotateing = false;
            zooming = false;
        }

        // Normal mode, only when not editing the character and not in a character transition;
        // Update's own LookAt here therefore never fights the edit coroutines.
        if ((!SC.humanManager.editHuman) && !SC.humanManager.learping)
        {
            if (SC.tutorialManager.CanZoom()) {
                PitchZoom();
            } else {
                zooming = false;
            }

            if (SC.tutorialManager.CanRotate()) {
                Rotate();
            } else {
                rotateing = false;
            }

            // Panning runs only when no pinch or twist is active and the press did not start on
            // the GUI.
            if (!GlobalVariables.clickedOnGUI && !zooming && !rotateing && SC.tutorialManager.CanMove())
            {
                Move();
            }

            FocusElement();
            RotateEdit();

            // Re-aims the camera at the holder every frame, so holder moves and rotations orbit
            // the view around it.
            mainCamera.transform.LookAt(cameraHolder.transform.position);

            // Moves a share of deltaTime × 3 of the remaining gap each frame, stopping within 0.1.
            if (Vector3.Distance(mainCamera.transform.localPosition, currentCameraPos) > 0.1f)
            {
                mainCamera.transform.localPosition = Vector3.Lerp(mainCamera.transform.localPosition, currentCameraPos, Time.deltaTime * 3f);
            }
        }
        else if (SC.humanManager.lerpToHuman)//If edit human was started
        {
            // After the camera faces the character, a horizontal drag spins the holder. The drag
            // is scaled by the dpi multiplier and 0.05 and keeps spinning with 0.9 decay after
            // release.
            if (finishLerpToHuman)// If lerping to human is finished
            {
                if (!GlobalVariables.clickedOnGUI)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        lastMousePosition = Input.mousePosition;
                    }

                    if (Input.GetMouseButton(0))
                    {
                        deltaRotate = (lastMousePosition.x - Input.mousePosition.x) * GlobalVariables.multiplierForScrennSpace * 0.05f; ;
                        lastMousePosition = Input.mousePosition;
                    }

                    if (Mathf.Abs(deltaRotate) > 0.05f)
                    {
                        // Re-runs the completion check, which can start the occlusion loop once
                        // all four coroutines are done.
                        FinishLearping();
                        cameraHolder.transform.Rotate(Vector3.up, deltaRotate);
                    }
                    deltaRotate *= 0.9f;
                }
            }
            else
            {
                LerpRotationToHuman();
            }
        }

        if (!GlobalVariables.clickedOnGUI && rotateing)
        {
        }

        // Height of the edit element goes from 25 (wide) to 30 (close). Button scale goes from 4.5
        // at fov 60 down to 1.5 at fov 19, and moveSpeed goes from 12 to 8. At p = 0.5 these are
        // 27.5, 3.0 and 10.
        if (mainCamera.fieldOfView != currentFieldOfView)
        {
            var procentZoom = (mainCamera.fieldOfView - maxZoom) / (minZoom - maxZoom);
            SC.editElementManager.SetEditElementHeightPosition((5f * procentZoom) + 25f);

            Vector3 addToStart = new Vector3(3f, 3f, 3f);
            SC.editElementManager.SetScaleForEditButtons(new Vector3(1.5f, 1.5f, 1.5f) + addToStart * (1f - procentZoom));

            currentFieldOfView = mainCamera.fieldOfView;
            moveSpeed = 8 + (1 - procentZoom) * 4;
        }

        // Cash-register guidance applies only during the tutorial and only while no pan is in
        // progress or coasting.
        if (!moveing && deltaPosition == Vector3.zero && lerpCameraToCashRegister && !SC.tutorialManager.IsFinished())
        {
            cameraHolder.transform.position = Vector3.Lerp(cameraHolder.transform.position, cashRegisterPos, Time.deltaTime);
        }
    }

    /// <summary>
    /// With false it only marks the transition finished and starts nothing. With true it sets
    /// learping and clears all four flags before starting the coroutines, so the first one to
    /// finish sees the others as pending.
    /// </summary>
    public void LerpPosRotZoomToHuman(bool lerpToHuman)
    {
        this.lerpToHuman = lerpToHuman;
        finishLerpToHuman = true;
        if (lerpToHuman)
        {
            SC.humanManager.learping = true;
            finishLerpToHuman = false;

            dicOfFinishedCorutines["LerpCameraPosToHuman"] = false;
            dicOfFinishedCorutines["LerpZoomToHuman"] = false;
            dicOfFinishedCorutines["LerpLookAtToHuman"] = false;
            dicOfFinishedCorutines["LerpPosToHuman"] = false;

            // Started by name, so StopCoroutine stops the copy still running from a previous call.
            StopCoroutine("LerpPosToHumanCorutine");
            StartCoroutine("LerpPosToHumanCorutine");

            StopCoroutine("LerpZoomToHuman");
            StartCoroutine("LerpZoomToHuman");

            StopCoroutine("LerpCameraPosToHuman");
            StartCoroutine("LerpCameraPosToHuman");

            StopCoroutine("LerpLookAtToHumanCorutine");
            StartCoroutine("LerpLookAtToHumanCorutine");
        }
    }

    /// <summary>
    /// 24 entries: six faces with four corners each, taken from the eight frustum corners. Corners
    /// are duplicated per face so each face can have its own flat normal.
    /// </summary>
    static int[] m_VertOrder = new int[] { 0, 1, 2, 3, 6, 5, 4, 7, 0, 4, 5, 1, 3, 2, 6, 7, 1, 5, 6, 2, 0, 3, 7, 4 };
    /// <summary>
    /// 36 indices: two triangles per face. Face k uses (4k, 4k+1, 4k+2) and (4k+3, 4k, 4k+2).
    /// </summary>
    static int[] m_Indices = new int[] { 0, 1, 2, 3, 0, 2, 4, 5, 6, 7, 4, 6, 8, 9, 10, 11, 8, 10, 12, 13, 14, 15, 12, 14, 16, 17, 18, 19, 16, 18, 20, 21, 22, 23, 20, 22 };

    /// <summary>
    /// Corners are first given in viewport terms, with x and y from 0 to 1 and z as distance from
    /// the camera: four at depth 1 and four at depth 40. They are then converted to world points
    /// and back into the camera's local space, so the mesh moves with the camera.
    /// </summary>
    public static Mesh GenerateFrustumMesh(Camera cam)
    {
        Mesh m = new Mesh();

        // Set up verts
        Vector3[] vertices = new Vector3[8];
        vertices[0].z = vertices[1].z = vertices[2].z = vertices[3].z = 1;
        vertices[4].z = vertices[5].z = vertices[6].z = vertices[7].z = 40;
        vertices[0].x = vertices[1].x = vertices[4].x = vertices[5].x = 0.0f;
        vertices[0].y = vertices[2].y = vertices[4].y = vertices[6].y = 0.0f;
        vertices[1].y = vertices[5].y = 1.0f;
        vertices[2].x = vertices[6].x = 1.0f;
        vertices[2].y = vertices[6].y = 1.0f;
        vertices[3].x = vertices[7].x = 1.0f;

        for (int i = 0; i < 8; ++i)
        {
            vertices[i] = cam.transform.InverseTransformPoint(cam.ViewportToWorldPoint(vertices[i]));
        }

        Vector3[] finalVertices = new Vector3[24];
        Vector3[] normals = new Vector3[24];

        for (int i = 0; i < 24; ++i)
        {
            finalVertices[i] = vertices[m_VertOrder[i]];
        }

        for (int i = 0; i < 6; ++i)
        {
            // Face normal is the cross product of two edges that meet at the face's second corner,
            // and is shared by all four of that face's vertices.
            Vector3 normal = Vector3.Cross(finalVertices[i * 4 + 2] - finalVertices[i * 4 + 1], finalVertices[i * 4] - finalVertices[i * 4 + 1]);
            normals[i * 4] = normals[i * 4 + 1] = normals[i * 4 + 2] = normals[i * 4 + 3] = normal;
        }

        m.vertices = finalVertices;
        m.normals = normals;
        m.triangles = m_Indices;

        return m;
    }

    /// <summary>
    /// learping is reset and then set again if any coroutine flag is still false. When all are
    /// done, the occlusion loop starts, at most once. While any are pending, the loop is stopped
    /// and the outer walls are updated through ShowHideOuterWalls.
    /// </summary>
    void FinishLearping()
    {
        SC.humanManager.learping = false;
        if (lerpToHuman)
        {
            foreach (var item in SC.cameraManager.dicOfFinishedCorutines.Keys)
            {
                var finished = SC.cameraManager.dicOfFinishedCorutines[item];
                if (!finished)
                {
                    SC.humanManager.learping = true;
                }
            }
            if (!SC.humanManager.learping)
            {
                if (!disableingObjects)
                {
                    StartCoroutine("FindElementToDisable");
                }
            }
            else
            {
                StopCoroutine("FindElementToDisable");
                disableingObjects = false;
                SC.houseManager.ShowHideOuterWalls();
            }
        }
    }

    /// <summary>
    /// Runs until stopped by FinishLearping. Each second it first restores everything hidden in the
    /// previous pass. During editing it then re-hides what now lies between the camera and the
    /// character. When editing has ended it only restores.
    /// </summary>
    IEnumerator FindElementToDisable()
    {
        disableingObjects = true;
        while (true)
        {
            if (SC.humanManager.editHuman)
            {
                SC.houseManager.ShowAllOuterWalls(true);
                foreach (MeshRenderer mr in listOfDisabledMeshes)
                {
                    mr.enabled = true;
                }
                listOfDisabledMeshes.Clear();

                foreach (Collider col in listOfDisabledColliders)
                {
                    col.enabled = true;
                }
                listOfDisabledColliders.Clear();
                foreach (GameObject gameObj in listOfDisabledObjects)
                {
                    if (!gameObj.activeSelf) gameObj.SetActive(true);
                }
                listOfDisabledObjects.Clear();

                // The distance to the character's look-at point is the ray length, so only objects
                // in front of the character are hidden.
                var distance = Vector3.Distance(mainCamera.transform.position, SC.humanManager.lookAt.transform.position);
                foreach (Vector3 point in listOfScrPosForDisable)
                {
                    foreach (var layer in listOfLayersForDisable)
                    {
                        // Each hit's collider is switched off before the next cast, so the same
                        // ray passes through it and finds the next object behind. The loop ends
                        // when a ray hits nothing. That makes up to 1024 casts per pass, plus one
                        // per hit.
                        while (Physics.Raycast(mainCamera.ScreenPointToRay(point), out hit, distance, layer))
                        {
                            GameObject gameObject = hit.transform.gameObject;
                            Collider col = hit.collider;
                            col.enabled = false;
                            // Clothes and mannequin objects are deactivated as a whole rather than
                            // only losing their renderers.
                            if (gameObject.name.Contains("Clothes") ||
                                gameObject.name.Contains("Mannequin"))
                            {
                                if (gameObject.activeSelf)
                                {
                                    listOfDisabledObjects.Add(gameObject);
                                    gameObject.SetActive(false);
                                }
                            }
                            listOfDisabledColliders.Add(col);
                            FindAllEnabledMeshRenderers(gameObject);
                        }
                    }
                }
            }
            else
            {
                foreach (MeshRenderer mr in listOfDisabledMeshes)
                {
                    mr.enabled = true;
                }
                listOfDisabledMeshes.Clear();

                foreach (Collider col in listOfDisabledColliders)
                {
                    col.enabled = true;
                }
                listOfDisabledColliders.Clear();

                foreach (GameObject gameObj in listOfDisabledObjects)
                {
                    if (!gameObj.activeSelf) gameObj.SetActive(true);
                }
                listOfDisabledObjects.Clear();
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Walks the object and all its children depth-first. Only renderers that are currently enabled
    /// are recorded and turned off, so restoring later does not switch on ones that were already
    /// off.
    /// </summary>
    void FindAllEnabledMeshRenderers(GameObject root)
    {
        var meshRend = root.GetComponent<MeshRenderer>();
        if (null != meshRend && meshRend.enabled)
        {
            listOfDisabledMeshes.Add(meshRend);

            meshRend.enabled = false;
        }

        foreach (Transform child in root.transform)
        {
            FindAllEnabledMeshRenderers(child.gameObject);
        }
    }

    /// <summary>
    /// Each frame it covers a deltaTime × 2.7 share of the remaining gap; at 60 fps that is about
    /// 4.5 %. It moves to a low, close local position when editing, or back to (0, 7, -10)
    /// otherwise, then marks itself done and runs the completion check.
    /// </summary>
    IEnumerator LerpCameraPosToHuman()
    {
        Vector3 humanPos = new Vector3(0, 1.2f, -2.75f);
        Vector3 defaultPos = new Vector3(0, 7f, -10f);
        dicOfFinishedCorutines["LerpCameraPosToHuman"] = false;
        if (SC.humanManager.editHuman)
        {

            while (Vector3.Distance(mainCamera.transform.localPosition, humanPos) > 0.2f)
            {
                mainCamera.transform.localPosition = Vector3.Lerp(mainCamera.transform.localPosition, humanPos, Time.deltaTime * 2.7f);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (Vector3.Distance(mainCamera.transform.localPosition, defaultPos) > 0.8f)
            {
                mainCamera.transform.localPosition = Vector3.Lerp(mainCamera.transform.localPosition, defaultPos, Time.deltaTime * 3f);
                yield return new WaitForEndOfFrame();
            }
        }
        dicOfFinishedCorutines["LerpCameraPosToHuman"] = true;
        FinishLearping();
    }

    /// <summary>
    /// Same easing pattern as the position move, with a field of view of 43 when editing or maxZoom
    /// otherwise.
    /// </summary>
    IEnumerator LerpZoomToHuman()
    {
        dicOfFinishedCorutines["LerpZoomToHuman"] = false;
        if (SC.humanManager.editHuman)
        {
            while ((Mathf.Abs(mainCamera.fieldOfView - 43)) > 0.6f)
            {
                mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, 43, Time.deltaTime * 2f);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while ((Mathf.Abs(mainCamera.fieldOfView - maxZoom)) > 0.8f)
            {
                mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, maxZoom, Time.deltaTime * 3f);
                yield return new WaitForEndOfFrame();
            }
        }
        dicOfFinishedCorutines["LerpZoomToHuman"] = true;
        FinishLearping();
    }

    /// <summary>
    /// A temporary point slides from the holder to the character's look-at point, or back, and the
    /// camera aims at it each frame. Update's LookAt does not run while learping is set, so this
    /// aim holds.
    /// </summary>
    IEnumerator LerpLookAtToHumanCorutine()
    {
        dicOfFinishedCorutines["LerpLookAtToHuman"] = false;
        if (SC.humanManager.editHuman)
        {
            var tmpLookAtObject = cameraHolder.transform.position;
            while (Vector3.Distance(SC.humanManager.lookAt.transform.position, tmpLookAtObject) > 0.1f)
            {
                tmpLookAtObject = Vector3.Lerp(tmpLookAtObject, SC.humanManager.lookAt.transform.position, Time.deltaTime * 4f);
                mainCamera.transform.LookAt(tmpLookAtObject);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            var tmpLookAtObject = SC.humanManager.lookAt.transform.position;
            while (Vector3.Distance(cameraHolder.transform.position, tmpLookAtObject) > 0.2f)
            {
                tmpLookAtObject = Vector3.Lerp(tmpLookAtObject, cameraHolder.transform.position, Time.deltaTime * 6f);
                mainCamera.transform.LookAt(tmpLookAtObject);
                yield return new WaitForEndOfFrame();
            }
        }
        dicOfFinishedCorutines["LerpLookAtToHuman"] = true;
        FinishLearping();
    }

    /// <summary>
    /// Faces the holder against the character's yaw: 30 becomes 210 and 200 becomes 20. The
    /// rotation is interpolated as quaternions but counts as reached when the Euler angles are
    /// within 2. Update calls this every frame until finishLerpToHuman is set.
    /// </summary>
    void LerpRotationToHuman()
    {
        var humanRotationEuler = SC.humanManager.human.transform.eulerAngles;
        if (humanRotationEuler.y >= 180)
        {
            humanRotationEuler.y -= 180;
        }
        else
        {
            humanRotationEuler.y += 180;
        }
        Quaternion humanLookAtRot = new Quaternion();
        humanLookAtRot.eulerAngles = humanRotationEuler;

        if (Vector3.Distance(cameraHolder.transform.eulerAngles, humanRotationEuler) > 2)
        {
            rotateing = true;
            cameraHolder.transform.rotation = Quaternion.Lerp(cameraHolder.transform.rotation, humanLookAtRot, Time.deltaTime * 2f);
        }
        else
        {
            finishLerpToHuman = true;
            rotateing = false;
        }
    }

    /// <summary>
    /// The character's position is re-read every frame, so the holder follows it if it moves,
    /// stopping within 0.35.
    /// </summary>
    IEnumerator LerpPosToHumanCorutine()
    {
        dicOfFinishedCorutines["LerpPosToHuman"] = false;
        while (Vector3.Distance(cameraHolder.transform.position,
                 SC.humanManager.human.transform.position) > 0.35f)
        {
            cameraHolder.transform.position = Vector3.Lerp(cameraHolder.transform.position, SC.humanManager.human.transform.position, Time.deltaTime * 2.5f);
            yield return new WaitForEndOfFrame();
        }
        dicOfFinishedCorutines["LerpPosToHuman"] = true;
        FinishLearping();
    }

    /// <summary>
    /// Flips lookFromTop whatever look is; look only decides whether piggy banks and rack panels
    /// are shown, after the tutorial. Resetting the timer restarts RotateEdit's lerp factor from 0.
    /// </summary>
    public void LookFromTop(bool look)
    {
        tmpTimeLookFromTop = 0;
        if (SC.tutorialManager.IsFinished()) {
            SC.editElementManager.EnablePiggyBanksAndRackPanels(!look);
        }
        lookFromTop = !lookFromTop;
        finishFocus = false;
    }

    /// <summary>
    /// Like LookFromTop, but sets the top view to look instead of flipping it.
    /// </summary>
    public void LookFromTopBackBtn(bool look)
    {
        tmpTimeLookFromTop = 0;
        if (SC.tutorialManager.IsFinished()) {
            SC.editElementManager.EnablePiggyBanksAndRackPanels(!look);
        }
        lookFromTop = look;
        finishFocus = false;
    }

    /// <summary>
    /// Floor 0 puts the holder at height 0. Any other floor uses that floor model's height, and a
    /// currentFloor equal to the floor count uses the last floor: with 3 floors and currentFloor 3,
    /// index 2. Clearing finishFocus lets RotateEdit settle the rotation again.
    /// </summary>
    public void SetHeightOfCameraHolderForFloor()
    {
        Vector3 pos = cameraHolder.transform.position;

        if (GlobalVariables.house.currentFloor == 0)
        {
            pos.y = 0;
        }
        else
        {
            float height = 0f;
            if (GlobalVariables.house.currentFloor != GlobalVariables.house.listOfFloors.Count)
            {
                height = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].refToModel.transform.position.y;
            }
            else
            {
                height = GlobalVariables.house.listOfFloors[GlobalVariables.house.listOfFloors.Count - 1].refToModel.transform.position.y;
            }
            pos.y = height;
        }

        cameraHolder.transform.position = (pos);
        finishFocus = false;
    }

    /// <summary>
    /// The lerp factor rises from 0 to 1 over one second and is applied to the current angles each
    /// frame, so the move speeds up and is complete once the factor reaches 1. Vector3.Lerp clamps
    /// it there.
    /// </summary>
    public void RotateEdit()
    {
        if (!finishFocus)
        {
            if (lookFromTop)
            {
                Vector3 euler;
                // Target yaw is 0 or 360, whichever is on the holder's side, so a yaw of 300 moves
                // up to 360 instead of sweeping back down to 0.
                if (cameraHolder.transform.eulerAngles.y < 180)
                {
                    euler = new Vector3(54, 0, 0);
                }
                else
                {
                    euler = new Vector3(54, 360, 0);
                }
                SC.houseManager.DisableOuterWalls(lookFromTop);
                if (Vector3.Distance(euler, cameraHolder.transform.eulerAngles) > 0.2f)
                {
                    // Marks input as GUI-owned during the transition, which keeps Update from
                    // panning.
                    GlobalVariables.clickedOnGUI = true;
                    cameraHolder.transform.eulerAngles = Vector3.Lerp(cameraHolder.transform.eulerAngles, euler, tmpTimeLookFromTop / durationLookFromTop);
                }
                else
                {
                    GlobalVariables.clickedOnGUI = false;
                    finishFocus = true;
                }
            }
            else
            {
                // Only yaw is restored; once within 8 of the target, the outer walls are
                // re-evaluated.
                rotationBeforeEdit.x = 0;
                if (Vector3.Distance(rotationBeforeEdit, cameraHolder.transform.eulerAngles) < 8f)
                {
                    SC.houseManager.ShowHideOuterWalls();
                }

                if (Vector3.Distance(rotationBeforeEdit, cameraHolder.transform.eulerAngles) > 0.2f)
                {
                    cameraHolder.transform.eulerAngles = Vector3.Lerp(cameraHolder.transform.eulerAngles, rotationBeforeEdit, tmpTimeLookFromTop / durationLookFromTop);
                }
                else
                {
                    finishFocus = true;
                }
            }
        }
    }

    public Vector4 QuaternionToVector4(Quaternion q)
    {
        Vector4 v;
        v.x = q.x;
        v.y = q.y;
        v.z = q.z;
        v.w = q.w;
        return v;
    }

    /// <summary>
    /// Update eases the holder toward this point through FocusElement until it arrives or a drag
    /// interrupts.
    /// </summary>
    public void SetPositionToFocus(Vector3 position)
    {
        positionToFocus = position;
        focusElement = true;
    }

    private void FocusElement()
    {
        if (Vector3.Distance(cameraHolder.transform.position, positionToFocus) > 0.1f && focusElement)
        {
            // Uses the fixed timestep rather than the frame time; with a timestep of 0.02 the
            // holder covers 12 % of the gap per Update frame.
            cameraHolder.transform.position = Vector3.Lerp(cameraHolder.transform.position, positionToFocus, Time.fixedDeltaTime * 6f);
        }
        else
        {
            focusElement = false;
        }
    }

    /// <summary>
    /// A press resets the drag positions and momentum. While one finger or the mouse is held, each
    /// move of more than 2 px records a new position and recomputes deltaPosition. The holder then
    /// moves by deltaPosition for as long as HitFloor still finds floor, so panning stops where the
    /// offset ray leaves the floor.
    /// </summary>
    void Move()
    {
        if (Input.GetMouseButtonDown(0))
        {
            previousMousePosition = Input.mousePosition;
            lastMousePosition = Input.mousePosition;
            deltaPosition = Vector3.zero;
        }

        if (Input.GetMouseButton(0) && Input.touchCount != 2)
        {
            previousMousePosition = lastMousePosition;
            if (Vector3.Distance(Input.mousePosition, previousMousePosition) > 2)
            {
                focusElement = false;
                lastMousePosition = Input.mousePosition;
                if (lastMousePosition != previousMousePosition)
                {
                    SC.editElementManager.moveing = true;
                    moveing = true;
                    if (HitFloor())
                    {
                        // Momentum is 0.6 of the way from the holder to the floor point, scaled by
                        // the dpi multiplier; the tutorial receives a tenth of its length.
                        deltaPosition = (hit.point - cameraHolder.transform.position) * 0.6f;
                        deltaPosition *= GlobalVariables.multiplierForScrennSpace;

                        SC.tutorialManager.CheckFinishMoveTut(
                            Vector3.Distance(deltaPosition, Vector3.zero) * 0.1f
                        );
                    }
                }
                else
                {
                    moveing = false;
                }
            }
        }
        else
        {
            moveing = false;
        }

        // Coasting ends once momentum falls to 0.1 or below; it is then zeroed exactly so Update's
        // cash-register check can see zero.
        if (Vector3.Distance(deltaPosition, Vector3.zero) > 0.1f)
        {
            if (HitFloor())
            {
                lastCameraHolderPos = cameraHolder.transform.position;
                cameraHolder.transform.position += deltaPosition;
            }
        }
        else
        {
            deltaPosition = Vector3.zero;
        }
        deltaPosition *= 0.9f;
    }

    /// <summary>
    /// Same offset-ray scheme as HitFloor with a factor of 2, against the roof layer, and counts
    /// only hits within 30 of the camera.
    /// </summary>
    bool HitRoof()
    {
        var hitRoof = false;
        var raycastPosX = (lastMousePosition.x - previousMousePosition.x) * 2;
        var raycastPosY = (lastMousePosition.y - previousMousePosition.y) * 2;
        Vector3 screenPos = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        screenPos.x -= raycastPosX * moveSpeed / mainCamera.fieldOfView;
        screenPos.y -= raycastPosY * moveSpeed / mainCamera.fieldOfView;

        RaycastHit hit;
        if (Physics.Raycast(mainCamera.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, GlobalVariables.layerRoof))
        {
            if (Vector3.Distance(mainCamera.transform.position, hit.point) < 30)
            {
                hitRoof = true;
            }
        }
        return hitRoof;
    }

    /// <summary>
    /// Casts from the screen centre, offset against the last drag step by step × 4 × moveSpeed /
    /// fov. A 10 px step with moveSpeed 12 at fov 60 gives an 8 px offset. Because the offset is
    /// opposite the drag, the holder moves so the scene follows the finger.
    /// </summary>
    bool HitFloor()
    {
        var hitFloor = false;

        var raycastPosX = (lastMousePosition.x - previousMousePosition.x) * 4;
        var raycastPosY = (lastMousePosition.y - previousMousePosition.y) * 4;
        Vector3 screenPos = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        screenPos.x -= raycastPosX * moveSpeed / mainCamera.fieldOfView;
        screenPos.y -= raycastPosY * moveSpeed / mainCamera.fieldOfView;

        if (Physics.Raycast(mainCamera.ScreenPointToRay(screenPos), out hit, Mathf.Infinity, GlobalVariables.layerFloor))
        {
            hitFloor = true;
        }
        return hitFloor;
    }

    /// <summary>
    /// Finger spread is compared with the previous frame. Spreading the fingers makes deltaZoom
    /// negative, which narrows the field of view and zooms in: 100 px wider with a multiplier of 1
    /// gives -10. Momentum above 0.05 keeps applying, decaying by 0.9, and the result is clamped to
    /// 19–60.
    /// </summary>
    void PitchZoom()
    {
        if (Input.touchCount == 0)
        {
            zooming = false;
            rotateing = false;
        }
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            zooming = true;
            deltaZoom = (prevTouchDeltaMag - touchDeltaMag) * GlobalVariables.multiplierForScrennSpace * zoomSpeed;
            if (SC.tutorialManager.ReturnCurrentState() != TutorialState.Finished) {
                SC.tutorialManager.CheckFinishZoomTut(Mathf.Abs(deltaZoom));
            }
        }
        if (Mathf.Abs(deltaZoom) > 0.05f)
        {
            zooming = true;
            mainCamera.fieldOfView += deltaZoom;
            mainCamera.fieldOfView = Mathf.Clamp(mainCamera.fieldOfView, minZoom, maxZoom);
        }
        deltaZoom *= 0.9f;
    }

    /// <summary>
    /// Returns at once in the top view, leaving deltaRotate unchanged. Each finger's swing around
    /// the fixed pivot is measured as an angle, signed by the z of the cross product, scaled by
    /// 0.09 and the dpi multiplier, and the two swings are summed. Two 10° swings the same way give
    /// 1.8 × multiplier.
    /// </summary>
    void Rotate()
    {
        if (lookFromTop)
        {
            return;
        }

        if (Input.touchCount == 0)
        {
            rotateing = false;
        }

        if (Input.touchCount < 2)
        {
        }
        if (Input.touchCount == 2)
        {
            rotateing = true;
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            if (intitRotate)
            {
                prevTuchPosition1 = touchZero.position;
                prevTuchPosition2 = touchOne.position;
                ceneterTouch = touchZero.position + (touchOne.position - touchZero.position) / 2f;
                intitRotate = false;
            }

            Vector2 currentVector = ceneterTouch - touchZero.position;
            Vector2 prevVector = ceneterTouch - prevTuchPosition1;
            float addRot1 = Vector3.Angle((Vector3)currentVector, (Vector3)prevVector) * rotationSpeed;
            float sign = Vector3.Cross((Vector3)prevVector, (Vector3)currentVector).z;
            if (sign < 0)
                addRot1 *= -1;

            Vector2 currentVector2 = ceneterTouch - touchOne.position;
            Vector2 previousVector2 = ceneterTouch - prevTuchPosition2;
            float addRot2 = Vector3.Angle((Vector3)currentVector2, (Vector3)previousVector2) * rotationSpeed;
            float sign2 = Vector3.Cross((Vector3)previousVector2, (Vector3)currentVector2).z;
            if (sign2 < 0)
                addRot2 *= -1;

            deltaRotate += addRot1 * GlobalVariables.multiplierForScrennSpace;
            deltaRotate += addRot2 * GlobalVariables.multiplierForScrennSpace;
            prevTuchPosition1 = touchZero.position;
            prevTuchPosition2 = touchOne.position;
            SC.tutorialManager.CheckFinishRotateTut(Mathf.Abs(deltaRotate));
        }
        else
        {
            intitRotate = true;
        }

        // Moves toward current yaw + deltaRotate by a deltaTime × 20 share (about a third at 60
        // fps). The reached yaw is stored as rotationBeforeEdit so that leaving the top view
        // returns to the user's angle.
        if (Mathf.Abs(deltaRotate) > 0.1f)
        {
            lastCameraHolderRot = cameraHolder.transform.rotation;
            float lookAtObjectRot = cameraHolder.transform.localEulerAngles.y;
            lookAtObjectRot += deltaRotate;
            Vector3 euler = new Vector3(0, lookAtObjectRot, 0);
            Quaternion eulerQ;
            eulerQ = new Quaternion();
            eulerQ.eulerAngles = euler;

            cameraHolder.transform.rotation = Quaternion.Lerp(cameraHolder.transform.rotation, eulerQ, Time.deltaTime * 20f);
            rotationBeforeEdit = cameraHolder.transform.localEulerAngles;

            finishFocus = false;

        }
        deltaRotate *= 0.9f;
    }
}
