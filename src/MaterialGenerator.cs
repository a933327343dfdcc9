/*
 * Runs a catalogue editor for house elements and wall or floor materials. It shows one selected
 * item in a preview, lets the mouse orbit, tilt, pan and zoom around it, and writes the edited
 * price, experience, unlock level and creation time back into the shared GlobalVariables
 * collections before saving them as XML. SetHouseElement and SetHouseMaterial pick the item, make
 * an edit copy of it and fill the input fields; selecting one kind clears the other, so at most
 * one copy is being edited. Save either copies the values and material settings into the
 * catalogue, re-sorts by unlock level and saves, or, with the thumbnail toggle on, runs a
 * coroutine that also renders a PNG thumbnail in a fixed order: colour capture, depth-shader swap,
 * depth capture, alpha merge, file write, shader restore. MoveLeftRight and DeleteCurrenElement
 * change the catalogue lists and mirror the change in the element scroll.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class MaterialGenerator : MonoBehaviour {
    
    /// <summary>
    /// Hidden while a thumbnail is captured and shown again near the end of the capture coroutine.
    /// </summary>
    public GameObject canvas;
    /// <summary>
    /// Pivot for the element preview: the edit copy's model is parented under it at zero local
    /// position and rotation, and a horizontal left-drag turns it about its local up axis.
    /// </summary>
    public GameObject refToModel;
    /// <summary>
    /// Zoomed by changing its field of view. Both captures render through it into renderTexture,
    /// and its target is then set back to null so it draws to the screen again.
    /// </summary>
    public Camera mainCamera;
    /// <summary>
    /// Moved by a middle-button drag, tilted about its local X axis by a vertical left-drag, and
    /// placed at the model's centre when the camera is recentred.
    /// </summary>
    public GameObject mainCameraHolder;
    /// <summary>
    /// Preview meshes for wall and floor materials. SetHouseMaterial edits the second material on
    /// the renderer, and values are read back from a material named MaterialForGeneration.
    /// </summary>
    public GameObject refToMaterialModelWall;
    public GameObject refToMaterialModelFloor;

    /// <summary>
    /// Offscreen target for both captures; its width and height set the size of the thumbnail and
    /// of both CPU textures.
    /// </summary>
    public RenderTexture renderTexture;
    /// <summary>
    /// Read with int.Parse in Save and in the thumbnail coroutine, so each of these four fields
    /// must hold a whole number. Otherwise those calls throw a FormatException before any value is
    /// stored.
    /// </summary>
    public InputField price;
    public InputField exp;
    public InputField unlockAfterLvl;
    public InputField secForCreation;

    /// <summary>
    /// MoveLeftRight hides one of these when the item reaches an end of its list; both are shown
    /// again whenever a new item is selected.
    /// </summary>
    public GameObject moveLeftBtn;
    public GameObject moveRightBtn;

    /// <summary>
    /// When on, Save takes the thumbnail path, which stores the values and also writes a PNG.
    /// </summary>
    public Toggle createThumb;

    /// <summary>
    /// SetHouseElement sets this when the category or model changes, and the first selection that
    /// recentres the camera clears it, so picking the same model again keeps the current view.
    /// </summary>
    public bool refreshCameraPosition;

    private ScrollManger scrollManagerScript;

    /// <summary>
    /// Edit copies made with SetValues from the selected catalogue entry; the catalogue changes
    /// only when a save writes them back. After a selection, at most one of the two is non-null.
    /// </summary>
    private ElementObject currentElementForEdit;
    private HouseMaterial currentHouseMaterialForEdit;
    
    /// <summary>
    /// Mouse position from the previous frame while dragging, so each frame measures a per-frame
    /// delta.
    /// </summary>
    private Vector3 lastMousePosition;
    /// <summary>
    /// Axis lock for a left-drag: the first axis to move more than two pixels in a frame wins and
    /// holds until a button is released.
    /// </summary>
    private bool moveHorisontal;
    private bool moveVertical;

    /// <summary>
    /// Catalogue entry the element copy was made from. Its model reference is the one stored back
    /// into the catalogue, and the copy is pointed back at it after a delete or a thumbnail
    /// capture.
    /// </summary>
    private ElementObject originalModel;

    /// <summary>
    /// Each name is written to its own field, so the order of this array does not change the
    /// result.
    /// </summary>
    private string[] propertiesNames = new string[] { "_AO", "_Specular", "_Color", "_MainTex" };

    /// <summary>
    /// Category and model name of the last selected element; a change in either triggers a camera
    /// recentre.
    /// </summary>
    private string oldCategory = string.Empty;
    private string oldModelName = string.Empty;

    /// <summary>
    /// CPU copies of the colour capture and the depth capture. Each capture destroys the previous
    /// texture before making a new one. CreateThumb merges the two into originalTexture, which
    /// SaveToResources then encodes.
    /// </summary>
    private Texture2D originalTexture;
    private Texture2D depthTexture;

    /// <summary>
    /// Original shader of each material swapped to the depth shader, keyed by material instance ID.
    /// It is cleared before each swap. The key check keeps the first shader seen, so a material
    /// shared by several renderers records its real shader, not the depth shader it has already
    /// received.
    /// </summary>
    private Dictionary<int, Shader> listOfOldShaders = new Dictionary<int, Shader>();

    /// <summary>
    /// Fills the static SC references from the ScriptsHolder object first, because the scroll and
    /// menu calls below go through them. It then parses the XML catalogue and builds and opens the
    /// category scroll.
    /// </summary>
    void Start() {
        SC.scrollManger = GameObject.Find("ScriptsHolder").GetComponent<ScrollManger>();
        SC.menuManager = GameObject.Find("ScriptsHolder").GetComponent<MenuManager>();
        SC.materialGenerator = GameObject.Find("ScriptsHolder").GetComponent<MaterialGenerator>();
        SC.saveManager = GameObject.Find("ScriptsHolder").GetComponent<SaveManager>();
        SC.houseManager = GameObject.Find("ScriptsHolder").GetComponent<HouseManager>();
        SC.tutorialManager = GameObject.Find("ScriptsHolder").GetComponent<TutorialManager>();

        Parser.ParseXMLSButique();

        SC.scrollManger.RefreshElementCategoryScroll();

        SC.menuManager.OpenElementCategoryScroll(true);
    }

    /// <summary>
    /// Starts both delete coroutines. Each does nothing when its edit target is null, so only the
    /// one matching the current selection removes anything.
    /// </summary>
    public void DeleteCurrenElement() {
        StartCoroutine(DeleteSelecetedHouseElement());
        StartCoroutine(DeleteSelecetedMaterial());
    }

    /// <summary>
    /// Moves the selected item one slot by removing it and reinserting it left or right in its
    /// catalogue list, updates the move buttons, then moves the matching row in the element scroll.
    /// Nothing is saved here.
    /// </summary>
    public void MoveLeftRight(bool left) {
        // id keeps the index before the move and destinationId the index after it; both are used
        // for the scroll row at the end. For example, a left move from index 3 gives id 3 and
        // destinationId 2.
        int id = -1;
        int destinationId = -1;
        // The catalogue's own entry is moved; the edited copy stays out of the catalogue, so a
        // later "save as new" can't renumber an entry that is already saved.
        ElementObject movedElement = null;
        HouseMaterial movedMaterial = null;
        if (left) {
            if (currentElementForEdit != null) {
                // The last match wins. If the XML_ID is not found, destinationId stays -1 and
                // the lookup throws.
                for (int i = 0; i < GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Count; i++) {
                    if (GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category][i].XML_ID == currentElementForEdit.XML_ID) {
                        destinationId = i;
                    }
                }
                movedElement = GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category][destinationId];
                GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].RemoveAt(destinationId);
                id = destinationId;
                destinationId -= 1;
                // At index 0 the item goes back to 0, so a left move from the first slot leaves
                // the list unchanged.
                if (destinationId >= 0) {
                    GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Insert(destinationId, movedElement);
                } else {
                    destinationId = 0;
                    GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Insert(0, movedElement);
                }

                // The left button hides once the item is first; the right button is shown again
                // after any left move.
                if (destinationId <= 0) {
                    moveLeftBtn.SetActive(false);
                }
                moveRightBtn.SetActive(true);
            }

            if (currentHouseMaterialForEdit != null) {
                // Any category other than Walls is handled as a floor material, here and in the
                // other methods.
                if (currentHouseMaterialForEdit.category == "Walls") {
                    for (int i = 0; i < GlobalVariables.listOfWallMaterials.Count; i++) {
                        if (GlobalVariables.listOfWallMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                            destinationId = i;
                        }
                    }
                    Debug.Log("destinationId" + destinationId);
                    movedMaterial = GlobalVariables.listOfWallMaterials[destinationId];
                    GlobalVariables.listOfWallMaterials.RemoveAt(destinationId);
                    id = destinationId;
                    destinationId -= 1;
                    if (destinationId >= 0) {
                        GlobalVariables.listOfWallMaterials.Insert(destinationId, movedMaterial);
                    } else {
                        destinationId = 0;
                        GlobalVariables.listOfWallMaterials.Insert(0, movedMaterial);
                    }

                    if (destinationId <= 0) {
                        moveLeftBtn.SetActive(false);
                    }
                    moveRightBtn.SetActive(true);
                } else {
                    for (int i = 0; i < GlobalVariables.listOfFloorMaterials.Count; i++) {
                        if (GlobalVariables.listOfFloorMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                            destinationId = i;
                        }
                    }
                    movedMaterial = GlobalVariables.listOfFloorMaterials[destinationId];
                    GlobalVariables.listOfFloorMaterials.RemoveAt(destinationId);
                    id = destinationId;
                    destinationId -= 1;
                    if (destinationId >= 0) {
                        GlobalVariables.listOfFloorMaterials.Insert(destinationId, movedMaterial);
                    } else {
                        destinationId = 0;
                        GlobalVariables.listOfFloorMaterials.Insert(0, movedMaterial);
                    }

                    if (destinationId <= 0) {
                        moveLeftBtn.SetActive(false);
                    }
                    moveRightBtn.SetActive(true);
                }
            }
        } else {
            if (currentElementForEdit != null) {
                // The count is taken before removal, so count - 1 is the last valid index once the
                // item is reinserted.
                int count = GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Count;
                for (int i = 0; i < GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Count; i++) {
                    if (GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category][i].XML_ID == currentElementForEdit.XML_ID) {
                        destinationId = i;
                    }
                }
                movedElement = GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category][destinationId];
                GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].RemoveAt(destinationId);
                id = destinationId;
                destinationId += 1;
                // Removal shortens the list by one, so an index up to count - 1 is still valid for
                // Insert. For example, with count 5 an item at 1 is removed and reinserted at 2.
                if (destinationId <= count - 1) {
                    GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Insert(destinationId, movedElement);
                } else {
                    // The item was already last, so it goes back to the end. For example, with count
                    // 5 and the item at 4, it is reinserted at 4.
                    GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Insert(count - 1, movedElement);
                }
                // The right button hides when the new index reaches the last slot: with count 5, a
                // move from 3 to 4 hides it and a move from 2 to 3 does not.
                if (destinationId >= count - 1) {
                    moveRightBtn.SetActive(false);
                }
                moveLeftBtn.SetActive(true);
            }
            
            if (currentHouseMaterialForEdit != null) {
                if (currentHouseMaterialForEdit.category == "Walls") {
                    int count = GlobalVariables.listOfWallMaterials.Count;
                    for (int i = 0; i < GlobalVariables.listOfWallMaterials.Count; i++) {
                        if (GlobalVariables.listOfWallMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                            destinationId = i;
                        }
                    }
                    movedMaterial = GlobalVariables.listOfWallMaterials[destinationId];
                    GlobalVariables.listOfWallMaterials.RemoveAt(destinationId);
                    id = destinationId;
                    destinationId += 1;
                    if (destinationId <= count - 1) {
                        GlobalVariables.listOfWallMaterials.Insert(destinationId, movedMaterial);
                    } else {
                        GlobalVariables.listOfWallMaterials.Insert(count - 1, movedMaterial);

                    }

                    if (destinationId >= count - 1) {
                        moveRightBtn.SetActive(false);
                    }
                    moveLeftBtn.SetActive(true);
                } else {
                    int count = GlobalVariables.listOfFloorMaterials.Count;
                    for (int i = 0; i < GlobalVariables.listOfFloorMaterials.Count; i++) {
                        if (GlobalVariables.listOfFloorMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                            destinationId = i;
                        }
                    }
                    movedMaterial = GlobalVariables.listOfFloorMaterials[destinationId];
                    GlobalVariables.listOfFloorMaterials.RemoveAt(destinationId);
                    id = destinationId;
                    destinationId += 1;
                    if (destinationId <= count - 1) {
                        GlobalVariables.listOfFloorMaterials.Insert(destinationId, movedMaterial);
                    } else {
                        GlobalVariables.listOfFloorMaterials.Insert(count - 1, movedMaterial);

                    }

                    if (destinationId >= count - 1) {
                        moveRightBtn.SetActive(false);
                    }
                    moveLeftBtn.SetActive(true);
                }
            }
        }

        // The scroll rows sit under ScrollRect/Holder/Content of the element scroll.
        Transform content = SC.menuManager.elementScroll.transform.Find("ScrollRect").Find("Holder").Find("Content").transform;
        // Rows sit one child later than their list index, so both indices shift by one: a list
        // move from 3 to 2 moves child 4 to sibling index 3. At the first slot both indices are 1,
        // so the row stays put.
        destinationId += 1;
        id += 1;
        content.GetChild(id).SetSiblingIndex(destinationId);
    }

    /// <summary>
    /// Removes the selected material from its dictionary and list, deletes its thumbnail named
    /// Wall_ or FloorCell_ plus its id, and saves the XML. After the frame ends it rebuilds the
    /// element scroll, hides both preview meshes and clears the selection.
    /// </summary>
    IEnumerator DeleteSelecetedMaterial() {
        if (currentHouseMaterialForEdit != null) {

            string nameOfElement = string.Empty;

            if (currentHouseMaterialForEdit.category == "Walls") {
                nameOfElement = "Wall_" + currentHouseMaterialForEdit.XML_ID;
                // The dictionary is keyed by XML_ID, so removal needs no search; the list must be
                // scanned, and the last match is removed.
                GlobalVariables.dicOfWallMaterials.Remove(currentHouseMaterialForEdit.XML_ID);
                int idForDelete = -1;
                for (int i = 0; i < GlobalVariables.listOfWallMaterials.Count; i++) {
                    if (GlobalVariables.listOfWallMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                        idForDelete = i;
                    }
                }
                GlobalVariables.listOfWallMaterials.RemoveAt(idForDelete);
            } else {
                nameOfElement = "FloorCell_" + currentHouseMaterialForEdit.XML_ID;
                GlobalVariables.dicOfFloorMaterials.Remove(currentHouseMaterialForEdit.XML_ID);
                int idForDelete = -1;
                for (int i = 0; i < GlobalVariables.listOfFloorMaterials.Count; i++) {
                    if (GlobalVariables.listOfFloorMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                        idForDelete = i;
                    }
                }
                GlobalVariables.listOfFloorMaterials.RemoveAt(idForDelete);
            }



            // In the editor Application.dataPath is the project's Assets folder, so thumbnails
            // live in Assets/Resources/Thumbs, the folder SaveToResources writes to.
            string filePath = Path.Combine(Application.dataPath, "Resources");
            filePath = Path.Combine(filePath, "Thumbs");
            if (File.Exists(filePath + "/" + nameOfElement + ".png")) {
                File.Delete(filePath + "/" + nameOfElement + ".png");
            }

            SC.saveManager.SaveXml();
            yield return new WaitForEndOfFrame();
            SC.scrollManger.RefreshElementScroll();
            SC.menuManager.OpenElementScroll(true);
            refToMaterialModelFloor.SetActive(false);
            refToMaterialModelWall.SetActive(false);
            currentHouseMaterialForEdit = null;
        }
    }

    /// <summary>
    /// Finds the selected element in its category list, deletes its thumbnail, removes the entry if
    /// found, and saves. After the frame ends it rebuilds the scroll, hides the copy's model and
    /// clears the selection.
    /// </summary>
    IEnumerator DeleteSelecetedHouseElement() {
        if (currentElementForEdit != null) {
            int idForDelete = -1;
            for (int i = 0; i < GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Count; i++) {
                if (GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category][i].XML_ID == currentElementForEdit.XML_ID) {
                    idForDelete = i;
                }
            }
            
            // Built the same way as the name the thumbnail coroutine passes to SaveToResources:
            // the copy's model name, an underscore and the id.
            string nameOfElement = currentElementForEdit.refToModel.name + "_" + currentElementForEdit.XML_ID;
            string filePath = Path.Combine(Application.dataPath, "Resources");
            filePath = Path.Combine(filePath, "Thumbs");
            if (File.Exists(filePath + "/" + nameOfElement + ".png")) {
                File.Delete(filePath + "/" + nameOfElement + ".png");
            }

            if (idForDelete != -1) {
                GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].RemoveAt(idForDelete);
            }
            SC.saveManager.SaveXml();
            yield return new WaitForEndOfFrame();
            SC.scrollManger.RefreshElementScroll();
            SC.menuManager.OpenElementScroll(true);
            if (currentElementForEdit != null) {
                // The copy's model is hidden and the copy is pointed back at the original model
                // before the reference is dropped.
                currentElementForEdit.refToModel.SetActive(false);
                currentElementForEdit.refToModel = originalModel.refToModel;
            }
            currentElementForEdit = null;
        }
    }

    /// <summary>
    /// Handles camera and preview input each frame: wheel zoom, left-drag rotate or tilt, and
    /// middle-drag pan.
    /// </summary>
    void Update() {

        Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);
        // Input is ignored while the pointer is over GUI, as flagged in GlobalVariables, or
        // outside the game window.
        if (!GlobalVariables.clickedOnGUI && screenArea.Contains(Input.mousePosition)) {
            if (Input.GetAxis("Mouse ScrollWheel") < 0f) {

                // Each wheel step changes the field of view by 0.5 degrees within 2 to 40, and
                // scrolling down widens it. For example, 39.8 becomes 40, not 40.3.
                mainCamera.fieldOfView = Mathf.Min(mainCamera.fieldOfView + 0.5f, 40);

            }
            if (Input.GetAxis("Mouse ScrollWheel") > 0f) {

                mainCamera.fieldOfView = Mathf.Max(mainCamera.fieldOfView - 0.5f, 2);

            }
            // Recorded on press so the first drag frame measures from where the button went down.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(2)) {
                lastMousePosition = Input.mousePosition;
            }

            if (Input.GetMouseButton(0)) {
                
                // The test uses the previous frame's position, so a lock needs more than two
                // pixels of movement in a single frame. x is checked first, and y only when x
                // moved two pixels or less.
                if (Mathf.Abs(Input.mousePosition.x - lastMousePosition.x) > 2) {
                    if (!moveVertical) {
                        moveHorisontal = true;
                    }
                } else {
                    if (Mathf.Abs(Input.mousePosition.y - lastMousePosition.y) > 2) {
                        if (!moveHorisontal) {
                            moveVertical = true;
                        }
                    }
                }

                if (moveHorisontal) {
                    if (currentElementForEdit != null && currentElementForEdit.refToModel != null) {
                        // The angle in degrees equals the pixel delta with its sign reversed: a
                        // 10-pixel move right turns the pivot by -10 degrees about its local up
                        // axis.
                        refToModel.transform.Rotate(Vector3.up, (lastMousePosition.x - Input.mousePosition.x));
                    }
                    if (currentHouseMaterialForEdit != null) {
                        // Both meshes turn together, hidden or not, so they stay aligned whichever
                        // one is shown next.
                        refToMaterialModelWall.transform.Rotate(Vector3.up, (lastMousePosition.x - Input.mousePosition.x));
                        refToMaterialModelFloor.transform.Rotate(Vector3.up, (lastMousePosition.x - Input.mousePosition.x));
                    }
                }

                if (moveVertical) {
                    // Moving the mouse up by 5 pixels tilts the holder by -5 degrees about its
                    // local X axis.
                    mainCameraHolder.transform.Rotate(Vector3.right, (lastMousePosition.y - Input.mousePosition.y));
                }

                lastMousePosition = Input.mousePosition;
            }

            // Pans the holder in world X and Y by 0.01 units per pixel, against the mouse: a drag
            // 100 pixels right changes its X by -1.
            if (Input.GetMouseButton(2)) {
                Vector3 holderPosition = mainCameraHolder.transform.position;
                float x = (Input.mousePosition.x - lastMousePosition.x);
                x *= 0.01f;
                float y = (Input.mousePosition.y - lastMousePosition.y);
                y *= 0.01f;
                holderPosition.y -= y;
                holderPosition.x -= x;
                mainCameraHolder.transform.position = holderPosition;
                lastMousePosition = Input.mousePosition;
            }

            // Releasing either button clears the axis lock.
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(2)) {
                moveHorisontal = false;
                moveVertical = false;
                lastMousePosition = Input.mousePosition;
            }
        }
    } 

    /// <summary>
    /// With the toggle on, the thumbnail coroutine does all the work, including storing values and
    /// saving. Otherwise the values are stored, the list re-sorted and the XML saved at once, and
    /// the selection stays in place.
    /// </summary>
    public void Save() {
        if (createThumb.isOn) {
            if (currentElementForEdit != null || currentHouseMaterialForEdit != null) {
                StartCoroutine(CreateThumbForCurrentElement());
            }
        } else {
            // All four fields are parsed before any is stored, so one bad field leaves the item
            // unchanged.
            int tmpPrice = int.Parse(price.text);
            int tmpExp = int.Parse(exp.text);
            int tmpUnlockAfterLvl = int.Parse(unlockAfterLvl.text);
            int tmpSecForCreation = int.Parse(secForCreation.text);
            if (currentElementForEdit != null) {
                currentElementForEdit.unlockAfterLvl = tmpUnlockAfterLvl;
                currentElementForEdit.price = tmpPrice;
                currentElementForEdit.exp = tmpExp;
                currentElementForEdit.numOfSecForCreation = tmpSecForCreation;

                // Copies the copy's material settings and values into the catalogue entry with the
                // same id, or adds a new entry when none has it.
                SetMaterialPropertiesForModel();


                string category = currentElementForEdit.category;
                List<ElementObject> listForSort = GlobalVariables.dicOfListOfHouseElements[category];
                // OrderBy is a stable sort, so items with the same unlock level keep the order set
                // with MoveLeftRight. The sorted result is a new list that replaces the old one
                // under the same category key.
                listForSort = listForSort.OrderBy(o => o.unlockAfterLvl).ToList();

                GlobalVariables.dicOfListOfHouseElements.Remove(category);
                GlobalVariables.dicOfListOfHouseElements.Add(category, listForSort);
            }

            if (currentHouseMaterialForEdit != null) {
                currentHouseMaterialForEdit.unlockAfterLvl = tmpUnlockAfterLvl;
                currentHouseMaterialForEdit.price = tmpPrice;
                currentHouseMaterialForEdit.exp = tmpExp;
                currentHouseMaterialForEdit.numOfSecForCreation = tmpSecForCreation;

                // Writes into the dictionary and list before sorting, so a newly added material is
                // sorted with the rest.
                SetMaterialPropertiesForHouseMaterial();

                List<HouseMaterial> listForSort = null;
                if (currentHouseMaterialForEdit.category == "Walls") {
                    listForSort = GlobalVariables.listOfWallMaterials;
                } else {
                    listForSort = GlobalVariables.listOfFloorMaterials;
                }

                // Stable sort again; the GlobalVariables list is then replaced by the sorted copy.
                listForSort = listForSort.OrderBy(o => o.unlockAfterLvl).ToList();

                if (currentHouseMaterialForEdit.category == "Walls") {
                    GlobalVariables.listOfWallMaterials = listForSort;
                } else {
                    GlobalVariables.listOfFloorMaterials = listForSort;
                }
            }

            SC.saveManager.SaveXml();
            SC.scrollManger.RefreshElementScroll();
            SC.menuManager.OpenElementScroll(true);
        }
    }

    /// <summary>
    /// Gives the edited item a new id, one above the highest id in its category, then saves as Save
    /// does: finding no entry with that id, Save appends a new catalogue entry with the item's values.
    /// For example, if the highest id is 7 the new id is 8, and an empty category starts at 0.
    /// The editor goes on editing the new entry.
    /// </summary>
    public void SaveAsNew() {
        if (currentElementForEdit != null) {
            int maxId = -1;
            foreach (ElementObject tmpEl in GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category]) {
                if (tmpEl.XML_ID > maxId) {
                    maxId = tmpEl.XML_ID;
                }
            }
            maxId += 1;
            currentElementForEdit.XML_ID = maxId;
        }

        if (currentHouseMaterialForEdit != null) {
            int maxId = -1;
            if (currentHouseMaterialForEdit.category == "Walls") {
                // Wall and floor ids are counted separately, each from its own dictionary, so a
                // new wall and a new floor material can get the same number.
                foreach (HouseMaterial tmpEl in GlobalVariables.dicOfWallMaterials.Values) {
                    if (tmpEl.XML_ID > maxId) {
                        maxId = tmpEl.XML_ID;
                    }
                }
            } else {
                foreach (HouseMaterial tmpEl in GlobalVariables.dicOfFloorMaterials.Values) {
                    if (tmpEl.XML_ID > maxId) {
                        maxId = tmpEl.XML_ID;
                    }
                }
            }
            maxId += 1;
            currentHouseMaterialForEdit.XML_ID = currentHouseMaterialForEdit.id = maxId;
            // A material is named after its thumbnail, which is named after its id.
            currentHouseMaterialForEdit.tumbSpriteName = currentHouseMaterialForEdit.nameOfMat = (currentHouseMaterialForEdit.category == "Walls" ? "Wall_" : "FloorCell_") + maxId;
        }

        Save();
    }

    /// <summary>
    /// Captures a thumbnail for the selected item and stores its values. The four fields are parsed
    /// first, the canvas is hidden and a frame end awaited. Then values and materials go into the
    /// catalogue, the colour image is rendered, materials on active non-Shadow objects are swapped
    /// to the depth shader, the depth image is rendered, alpha merged, the PNG written and shaders
    /// restored. Save starts this only when one edit target is set, so the material branch always
    /// has a material.
    /// </summary>
    IEnumerator CreateThumbForCurrentElement() {
        int tmpPrice = int.Parse(price.text);
        int tmpExp = int.Parse(exp.text);
        int tmpUnlockAfterLvl = int.Parse(unlockAfterLvl.text);
        int tmpSecForCreation = int.Parse(secForCreation.text);
        canvas.SetActive(false);
        yield return new WaitForEndOfFrame();
        if (currentElementForEdit != null) {
            currentElementForEdit.unlockAfterLvl = tmpUnlockAfterLvl;
            currentElementForEdit.price = tmpPrice;
            currentElementForEdit.exp = tmpExp;
            currentElementForEdit.numOfSecForCreation = tmpSecForCreation;

            // Writes values and materials into the catalogue before any capture, so the XML saved
            // at the end includes them.
            SetMaterialPropertiesForModel();
            
            // The colour capture comes before the shader swap, so it shows the real materials.
            CreateThumbImage();
            // Cleared so the table holds only shaders recorded from this model.
            listOfOldShaders.Clear();
            ChangeToDepthShader(currentElementForEdit.refToModel.transform);
            yield return new WaitForEndOfFrame();
            CreateDepthImage();
            yield return new WaitForEndOfFrame();
            // Sets each colour pixel's alpha from the depth image. It must follow both captures,
            // and SaveToResources must follow it because it encodes originalTexture.
            CreateThumb();
            yield return new WaitForEndOfFrame();
            SaveToResources(currentElementForEdit.refToModel.name + "_" + currentElementForEdit.XML_ID);
            // Restores shaders on the same tree. Objects must keep their active state and names
            // between swap and restore, or a material that was never recorded is looked up.
            ReturnOldShader(currentElementForEdit.refToModel.transform);
        } else {
            currentHouseMaterialForEdit.unlockAfterLvl = tmpUnlockAfterLvl;
            currentHouseMaterialForEdit.price = tmpPrice;
            currentHouseMaterialForEdit.exp = tmpExp;
            currentHouseMaterialForEdit.numOfSecForCreation = tmpSecForCreation;

            // Named Wall_ or FloorCell_ plus the id, the same names SaveAsNew assigns and
            // DeleteSelecetedMaterial removes.
            string nameOfTumb = "FloorCell_" + currentHouseMaterialForEdit.XML_ID;
            if (currentHouseMaterialForEdit.category == "Walls") {
                nameOfTumb = "Wall_" + currentHouseMaterialForEdit.XML_ID;
            }

            SetMaterialPropertiesForHouseMaterial();

            CreateThumbImage();
            listOfOldShaders.Clear();
            if (currentHouseMaterialForEdit.category == "Walls") {
                ChangeToDepthShader(refToMaterialModelWall.transform);
            } else {
                ChangeToDepthShader(refToMaterialModelFloor.transform);
            }
            
            yield return new WaitForEndOfFrame();
            CreateDepthImage();
            yield return new WaitForEndOfFrame();
            CreateThumb();
            yield return new WaitForEndOfFrame();
            SaveToResources(nameOfTumb);
            if (currentHouseMaterialForEdit.category == "Walls") {
                ReturnOldShader(refToMaterialModelWall.transform);
            } else {
                ReturnOldShader(refToMaterialModelFloor.transform);
            }
            // Unlike the element branch, this clears the material selection and hides both preview
            // meshes once the file is written. Neither branch re-sorts by unlock level.
            currentHouseMaterialForEdit = null;
            refToMaterialModelWall.SetActive(false);
            refToMaterialModelFloor.SetActive(false);
        }


        SC.saveManager.SaveXml();

        canvas.SetActive(true);

        SC.scrollManger.RefreshElementScroll();
        yield return new WaitForEndOfFrame();
        SC.menuManager.OpenElementScroll(true);
        // Only an element can still be selected here, because the material branch cleared its
        // selection. The model is hidden and the copy pointed back at the original model, but the
        // copy stays selected.
        if (currentElementForEdit != null) {
            currentElementForEdit.refToModel.SetActive(false);
            currentElementForEdit.refToModel = originalModel.refToModel;
        }
    }

    /// <summary>
    /// Walks the transform tree depth first and swaps each material on each MeshRenderer to the
    /// depth shader, recording the previous shader first. Objects that are themselves inactive or
    /// whose name contains Shadow are skipped, but their children are still visited.
    /// sharedMaterials are the material assets, so the swap affects every renderer that uses them.
    /// </summary>
    private void ChangeToDepthShader(Transform root) {
        if (root.gameObject.activeSelf &&
            !root.name.Contains("Shadow")) {
            MeshRenderer tmpRendererForMaterial = root.GetComponent<MeshRenderer>();
            if (tmpRendererForMaterial != null) {
                foreach (Material tmpObj in tmpRendererForMaterial.sharedMaterials) {
                    if (!listOfOldShaders.ContainsKey(tmpObj.GetInstanceID())) {
                        listOfOldShaders.Add(tmpObj.GetInstanceID(), tmpObj.shader);
                    }
                    tmpObj.shader = GlobalVariables.dicOfShaders["Depth"];
                }
            }
        }
        foreach (Transform child in root) {
            ChangeToDepthShader(child);
        }
    }

    /// <summary>
    /// Walks the same tree with the same filter and sets each material's shader back from the
    /// table. If a material's instance ID was not recorded, the dictionary lookup throws a
    /// KeyNotFoundException. The array written back holds the same materials in the same order.
    /// </summary>
    private void ReturnOldShader(Transform root) {
        if (root.gameObject.activeSelf &&
            !root.name.Contains("Shadow")) {
            MeshRenderer tmpRendererForMaterial = root.GetComponent<MeshRenderer>();
            if (tmpRendererForMaterial != null) {
                Material[] restoredMaterials = new Material[tmpRendererForMaterial.sharedMaterials.Length];
                int index = 0;
                foreach (Material tmpObj in tmpRendererForMaterial.sharedMaterials) {
                    Shader oldShader = listOfOldShaders[tmpObj.GetInstanceID()];
                    tmpObj.shader = oldShader;
                    restoredMaterials[index] = tmpObj;
                    index++;
                }
                tmpRendererForMaterial.sharedMaterials = restoredMaterials;
            }
        }
        foreach (Transform child in root) {
            ReturnOldShader(child);
        }
    }

    /// <summary>
    /// Renders the camera once into renderTexture and copies the result into a new depthTexture of
    /// the same size. ReadPixels reads from RenderTexture.active, so the active target is switched
    /// to renderTexture for the read and restored afterwards.
    /// </summary>
    private void CreateDepthImage() {
        mainCamera.targetTexture = renderTexture;
        RenderTexture currentTarget = RenderTexture.active;
        RenderTexture.active = mainCamera.targetTexture;

        mainCamera.Render();

        Destroy(depthTexture);
        depthTexture = new Texture2D(mainCamera.targetTexture.width, mainCamera.targetTexture.height);
        depthTexture.ReadPixels(new Rect(0, 0, mainCamera.targetTexture.width, mainCamera.targetTexture.height), 0, 0);
        depthTexture.Apply();
        // Runs while renderTexture is still active, so it clears that texture's colour and depth
        // to white, not the screen.
        GL.Clear(true, true, Color.white);
        RenderTexture.active = currentTarget;
        mainCamera.targetTexture = null;
    }

    /// <summary>
    /// Same capture as CreateDepthImage but into originalTexture. The two must stay alike so their
    /// pixel arrays line up in CreateThumb.
    /// </summary>
    private void CreateThumbImage() {
        mainCamera.targetTexture = renderTexture;
        RenderTexture currentTarget = RenderTexture.active;
        RenderTexture.active = mainCamera.targetTexture;

        mainCamera.Render();

        Destroy(originalTexture);
        originalTexture = new Texture2D(mainCamera.targetTexture.width, mainCamera.targetTexture.height);
        originalTexture.ReadPixels(new Rect(0, 0, mainCamera.targetTexture.width, mainCamera.targetTexture.height), 0, 0);
        originalTexture.Apply();
        GL.Clear(true, true, Color.white);
        RenderTexture.active = currentTarget;
        mainCamera.targetTexture = null;
    }

    public void SaveToResources(string nameOfElement) {
        // Encodes originalTexture as it stands, so CreateThumb must already have set its alpha.
        var bytes = originalTexture.EncodeToPNG();
        string filePath = Path.Combine(Application.dataPath, "Resources");
        filePath = Path.Combine(filePath, "Thumbs");
        if (!Directory.Exists(filePath)) {

            Directory.CreateDirectory(filePath);
        }
        // Any existing file of the same name is deleted before writing. For example, Wall_8 run in
        // the editor ends up at Assets/Resources/Thumbs/Wall_8.png.
        if (File.Exists(filePath + "/" + nameOfElement + ".png")) {
            File.Delete(filePath + "/" + nameOfElement + ".png");
        }
        filePath = Path.Combine(filePath, nameOfElement + ".png");
        File.WriteAllBytes(filePath, bytes);
        mainCamera.targetTexture = null;
    }

    /// <summary>
    /// Uses the depth capture as an inverted alpha mask: each colour pixel gets alpha 1 minus the
    /// depth pixel's alpha. A depth alpha of 1 gives a transparent pixel, and 0.25 gives 0.75. Both
    /// arrays come from same-sized renderTexture captures, so index i is the same pixel in each.
    /// </summary>
    public void CreateThumb() {

        Color[] allDepth = depthTexture.GetPixels();
        Color[] allOriginal = originalTexture.GetPixels();
        int i = 0;
        foreach (Color depthColor in allDepth) {
            allOriginal[i].a = 1f - depthColor.a;
            i++;
        }

        originalTexture.SetPixels(allOriginal);
        // Mipmaps are not updated and the texture stays readable, which EncodeToPNG needs.
        originalTexture.Apply(false, false);
    }

    /// <summary>
    /// Copies the textures, tiling, specular and colour of the "MaterialForGeneration" material
    /// into the edited material. The values are then written into the catalogue entry with the same
    /// id, or a new entry is added; the list's slot with that id holds the same entry.
    /// </summary>
    private void SetMaterialPropertiesForHouseMaterial() {
        MeshRenderer tmpRendererForMaterial = null;
        if (currentHouseMaterialForEdit.category == "Walls") {
            tmpRendererForMaterial = refToMaterialModelWall.GetComponent<MeshRenderer>();
        } else {
            tmpRendererForMaterial = refToMaterialModelFloor.GetComponent<MeshRenderer>();
        }
        // Only materials named exactly MaterialForGeneration are read. When none is found, the
        // edit copy keeps its values, and they are still written to the catalogue below.
        foreach (Material tmpObj in tmpRendererForMaterial.sharedMaterials) {
            if (tmpObj.name == "MaterialForGeneration") {
                foreach (string propertyName in propertiesNames) {
                    if (tmpObj.HasProperty(propertyName)) {
                        Texture texture = null;
                        switch (propertyName) {
                            case "_MainTex":
                                texture = tmpObj.GetTexture(propertyName);
                                if (texture != null) {
                                    Debug.Log(texture.name);
                                    // Only the texture's name is stored. SetHouseMaterial loads it
                                    // back from Resources/Textures, so the texture must live there
                                    // for the round trip.
                                    currentHouseMaterialForEdit.nameOfMainTex = texture.name;
                                    Vector2 tiling = tmpObj.GetTextureScale(propertyName);
                                    currentHouseMaterialForEdit.mainTileX = tiling.x;
                                    currentHouseMaterialForEdit.mainTileY = tiling.y;

                                }
                                break;
                            case "_AO":
                                texture = tmpObj.GetTexture(propertyName);
                                if (texture != null) {
                                    Debug.Log(texture.name);
                                    currentHouseMaterialForEdit.nameOfAOTex = texture.name;
                                    Vector2 tiling = tmpObj.GetTextureScale(propertyName);
                                    currentHouseMaterialForEdit.aoTileX = tiling.x;
                                    currentHouseMaterialForEdit.aoTileY = tiling.y;
                                }
                                break;
                            case "_Specular":
                                Debug.Log(tmpObj.GetFloat(propertyName));
                                currentHouseMaterialForEdit.specular = tmpObj.GetFloat(propertyName);

                                break;
                            case "_Color":
                                Debug.Log(tmpObj.GetColor(propertyName));
                                currentHouseMaterialForEdit.mainColor = tmpObj.GetColor(propertyName);
                                break;
                            case "_Normal":
                                texture = tmpObj.GetTexture(propertyName);
                                if (texture != null) {
                                    Debug.Log(texture.name);
                                }
                                break;
                        }
                    }
                }
            }
        }
        bool wasAdded = false;
        if (currentHouseMaterialForEdit.category == "Walls") {
            // Every dictionary value with this id receives the values, not only the one under the
            // matching key.
            foreach (HouseMaterial tmpHouseEl in GlobalVariables.dicOfWallMaterials.Values) {
                if (tmpHouseEl.XML_ID == currentHouseMaterialForEdit.XML_ID) {
                    wasAdded = true;
                    tmpHouseEl.SetValues(currentHouseMaterialForEdit);
                }
            }
            if (!wasAdded) {
                HouseMaterial newMat = new HouseMaterial();
                newMat.SetValues(currentHouseMaterialForEdit);
                GlobalVariables.dicOfWallMaterials.Add(currentHouseMaterialForEdit.XML_ID, newMat);
            }
            int idForMaterial = -1;
            for (int i = 0; i < GlobalVariables.listOfWallMaterials.Count; i++) {
                if (GlobalVariables.listOfWallMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                    idForMaterial = i;
                }
            }
            // The list holds the dictionary's entry; a new id is appended.
            if (idForMaterial >= 0) {
                GlobalVariables.listOfWallMaterials[idForMaterial] = GlobalVariables.dicOfWallMaterials[currentHouseMaterialForEdit.XML_ID];
            } else {
                GlobalVariables.listOfWallMaterials.Add(GlobalVariables.dicOfWallMaterials[currentHouseMaterialForEdit.XML_ID]);
            }
        } else {
            foreach (HouseMaterial tmpHouseEl in GlobalVariables.dicOfFloorMaterials.Values) {
                if (tmpHouseEl.XML_ID == currentHouseMaterialForEdit.XML_ID) {
                    wasAdded = true;
                    tmpHouseEl.SetValues(currentHouseMaterialForEdit);
                }
            }
            if (!wasAdded) {
                HouseMaterial newMat = new HouseMaterial();
                newMat.SetValues(currentHouseMaterialForEdit);
                GlobalVariables.dicOfFloorMaterials.Add(currentHouseMaterialForEdit.XML_ID, newMat);
            }
            int idForMaterial = -1;
            for (int i = 0; i < GlobalVariables.listOfFloorMaterials.Count; i++) {
                if (GlobalVariables.listOfFloorMaterials[i].XML_ID == currentHouseMaterialForEdit.XML_ID) {
                    idForMaterial = i;
                }
            }
            if (idForMaterial >= 0) {
                GlobalVariables.listOfFloorMaterials[idForMaterial] = GlobalVariables.dicOfFloorMaterials[currentHouseMaterialForEdit.XML_ID];
            } else {
                GlobalVariables.listOfFloorMaterials.Add(GlobalVariables.dicOfFloorMaterials[currentHouseMaterialForEdit.XML_ID]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the copy's material list from its model's materials, then writes the copy into the
    /// matching catalogue entry or adds a new one. For each kept material it stores the shader
    /// name, main texture name and tiling, specular and colour; _AO has no case here, so models
    /// store no AO data.
    /// </summary>
    private void SetMaterialPropertiesForModel() {
        List<Material> myMaterials = currentElementForEdit.GetMaterialsForModel();
        currentElementForEdit.listOfMaterials = new List<ElementObjectMaterial>();
        foreach (Material tmpMaterial in myMaterials) {
            // An empty slot keeps an empty entry, as SetMaterial counts every slot.
            if (tmpMaterial == null) {
                currentElementForEdit.listOfMaterials.Add(new ElementObjectMaterial { nameOfShader = string.Empty });
                continue;
            }
            string tmpName = tmpMaterial.name;
            // Materials with these names add no entry at all, unlike empty slots.
            if (tmpName != "Glass" &&
                tmpName != "FloorOut" &&
                tmpName != "InnerWall" &&
                tmpName != "OuterWall" &&
                tmpName != "Crossection") {

                ElementObjectMaterial emo = new ElementObjectMaterial();
                emo.nameOfShader = tmpMaterial.shader.name;
                foreach (string propertyName in propertiesNames) {
                    if (tmpMaterial.HasProperty(propertyName)) {
                        Texture texture = null;
                        switch (propertyName) {
                            case "_MainTex":
                                texture = tmpMaterial.GetTexture(propertyName);
                                if (texture != null) {
                                    Debug.Log(texture.name);
                                    emo.nameOfMainTex = texture.name;
                                    Vector2 tiling = tmpMaterial.GetTextureScale(propertyName);
                                    emo.mainTileX = tiling.x;
                                    emo.mainTileY = tiling.y;
                                }
                                break;
                            case "_Specular":
                                Debug.Log(tmpMaterial.GetFloat(propertyName));
                                emo.specular = tmpMaterial.GetFloat(propertyName);

                                break;
                            case "_Color":
                                Debug.Log(tmpMaterial.GetColor(propertyName));
                                emo.color = tmpMaterial.GetColor(propertyName);
                                break;
                        }
                    }
                }

                currentElementForEdit.listOfMaterials.Add(emo);
            }
        }
        bool wasAdded = false;
        foreach (ElementObject tmpEl in GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category]) {
            if (tmpEl.XML_ID == currentElementForEdit.XML_ID) {
                wasAdded = true;
                // The copy's model reference is swapped for the original's only while SetValues
                // runs, so the catalogue entry keeps the original model and the copy keeps its
                // own.
                GameObject tmpModel = currentElementForEdit.refToModel;
                currentElementForEdit.refToModel = originalModel.refToModel;
                tmpEl.SetValues(currentElementForEdit);
                currentElementForEdit.refToModel = tmpModel;
            }
        }
        if (!wasAdded) {
            // A new entry of its own, so the edited copy stays out of the catalogue.
            ElementObject newEl = new ElementObject();
            newEl.SetValues(currentElementForEdit);
            newEl.refToModel = originalModel.refToModel;
            GlobalVariables.dicOfListOfHouseElements[currentElementForEdit.category].Add(newEl);
        }

    }
    /// <summary>
    /// Selects a material for editing. It hides the element preview and both meshes, clears the
    /// element selection and shows the mesh for the category. It then makes an edit copy, applies
    /// its textures, specular, colour and main tiling to the mesh's second material, and fills the
    /// input fields.
    /// </summary>
    public void SetHouseMaterial(HouseMaterial tmpMat) {
        moveLeftBtn.SetActive(true);
        moveRightBtn.SetActive(true);
        if (currentElementForEdit != null && currentElementForEdit.refToModel != null) {
            currentElementForEdit.refToModel.SetActive(false);
        }
        refToMaterialModelWall.SetActive(false);
        refToMaterialModelFloor.SetActive(false);
        currentElementForEdit = null;

        if (tmpMat.category == "Walls") {
            // Recentres only when the flag is set, which SetHouseElement does on a change of
            // category or model; this consumes the flag.
            if (refreshCameraPosition) {
                refreshCameraPosition = false;
                mainCamera.transform.LookAt(refToMaterialModelWall.GetComponent<MeshRenderer>().bounds.center);
                mainCameraHolder.transform.position = refToMaterialModelWall.transform.GetComponent<MeshRenderer>().bounds.center;
            }
            refToMaterialModelWall.SetActive(true);
        } else {
            if (refreshCameraPosition) {
                refreshCameraPosition = false;
                mainCameraHolder.transform.position = refToMaterialModelFloor.transform.GetComponent<MeshRenderer>().bounds.center;
                mainCamera.transform.LookAt(refToMaterialModelFloor.GetComponent<MeshRenderer>().bounds.center);
            }
            refToMaterialModelFloor.SetActive(true);
        }
        currentHouseMaterialForEdit = new HouseMaterial();
        currentHouseMaterialForEdit.SetValues(tmpMat);
        string tmpPath = "Textures/";
        Material editedMaterial = null;
        if (tmpMat.category == "Walls") {
            // Slot 1 of the preview renderer is the material being edited, so these meshes need at
            // least two materials.
            editedMaterial = refToMaterialModelWall.GetComponent<MeshRenderer>().sharedMaterials[1];
        } else {
            editedMaterial = refToMaterialModelFloor.GetComponent<MeshRenderer>().sharedMaterials[1];
        }
        // Textures load by stored name from Resources/Textures; a missing one loads as null and
        // clears that slot on the material.
        Texture2D mainTex = Resources.Load(tmpPath + currentHouseMaterialForEdit.nameOfMainTex) as Texture2D;
        Texture2D aoTex = Resources.Load(tmpPath + currentHouseMaterialForEdit.nameOfAOTex) as Texture2D;

        editedMaterial.SetTexture("_AO", aoTex);
        editedMaterial.SetFloat("_Specular", currentHouseMaterialForEdit.specular);
        editedMaterial.SetColor("_Color", currentHouseMaterialForEdit.mainColor);
        editedMaterial.SetTexture("_MainTex", mainTex);
        // Only the main texture's tiling is applied; the stored AO tiling is not set on the
        // preview.
        editedMaterial.SetTextureScale("_MainTex", new Vector2(currentHouseMaterialForEdit.mainTileX, currentHouseMaterialForEdit.mainTileY));

        exp.text = currentHouseMaterialForEdit.exp.ToString();
        price.text = currentHouseMaterialForEdit.price.ToString();
        unlockAfterLvl.text = currentHouseMaterialForEdit.unlockAfterLvl.ToString();
        secForCreation.text = currentHouseMaterialForEdit.numOfSecForCreation.ToString();

    }

    /// <summary>
    /// Selects an element for editing. It recentres the camera when the category or model changed,
    /// puts the previous copy's model away and shows the chosen entry's model. It then makes an
    /// edit copy with its own materials, parents the copy's model under the pivot, and fills the
    /// input fields.
    /// </summary>
    public void SetHouseElement(ElementObject tmpEl) {
        moveLeftBtn.SetActive(true);
        moveRightBtn.SetActive(true);

        if (oldCategory != tmpEl.category ||
            oldModelName != tmpEl.refToModel.name) {
            oldCategory = tmpEl.category;
            oldModelName = tmpEl.refToModel.name;
            refreshCameraPosition = true;
        }
        refToMaterialModelWall.SetActive(false);
        refToMaterialModelFloor.SetActive(false);
        currentHouseMaterialForEdit = null;
        // The previous copy's model is moved under the parent of the new entry's model and hidden.
        if (currentElementForEdit != null) {
            currentElementForEdit.refToModel.transform.SetParent(tmpEl.refToModel.transform.parent);
            currentElementForEdit.refToModel.SetActive(false);
        }
        // The chosen entry is kept for writing back later, and its model is switched on.
        originalModel = tmpEl;
        tmpEl.refToModel.SetActive(true);

        currentElementForEdit = new ElementObject();
        currentElementForEdit.SetValues(tmpEl);

        currentElementForEdit.InstantiateMaterials();
        currentElementForEdit.SetMaterial();
        // The copy's model sits at the pivot's origin with no local rotation, so turning the pivot
        // turns the model in place.
        currentElementForEdit.refToModel.transform.SetParent(refToModel.transform);
        currentElementForEdit.refToModel.transform.localPosition = Vector3.zero;
        currentElementForEdit.refToModel.transform.localEulerAngles = Vector3.zero;

        List<MeshRenderer> tmpRend = new List<MeshRenderer>();
        if (currentElementForEdit.isHouseElement) {
            tmpRend.Add(currentElementForEdit.refToModel.transform.Find("Model").GetChild(0).GetComponent<MeshRenderer>());
        } else if (currentElementForEdit.isWindow) {
            tmpRend.Add(currentElementForEdit.refToModel.transform.Find("Model").GetChild(0).GetComponent<MeshRenderer>());
        } else {
            foreach (Transform child in currentElementForEdit.refToModel.transform.Find("Model").Find("door").transform) {
                if (child.GetComponent<MeshRenderer>() != null) {
                    tmpRend.Add(child.GetComponent<MeshRenderer>());
                }
            }
        }

        // The centre is the average of renderer bounds centres on the element layers under Model;
        // the holder moves there and the camera looks at it.
        if (refreshCameraPosition) {
            refreshCameraPosition = false;

            Vector3 boundsPlus = FindCenterOfModel(currentElementForEdit.refToModel.transform.Find("Model"));
            mainCameraHolder.transform.position = boundsPlus;
            mainCamera.transform.LookAt(boundsPlus);
        }
        // A ProgBar child is hidden when present; without one, finishCreation is set on the copy.
        if (currentElementForEdit.refToModel.transform.Find("ProgBar") != null) {
            currentElementForEdit.refToModel.transform.Find("ProgBar").gameObject.SetActive(false);
        } else {
            currentElementForEdit.finishCreation = true;
        }

        exp.text = currentElementForEdit.exp.ToString();
        price.text = currentElementForEdit.price.ToString();
        unlockAfterLvl.text = currentElementForEdit.unlockAfterLvl.ToString();
        secForCreation.text = currentElementForEdit.numOfSecForCreation.ToString();
    }

    /// <summary>
    /// Takes a plain average of the bounds centres, not weighted by size: centres (0,0,0) and
    /// (2,4,0) give (1,2,0). With no matching renderer the sum is zero, and dividing by a count of
    /// zero gives NaN components.
    /// </summary>
    private Vector3 FindCenterOfModel(Transform root) {
        List<Vector3> allPositions = FindPositionsOfModel(root);
        Vector3 boundsPlus = Vector3.zero;

        foreach (Vector3 tmpVect in allPositions) {
            boundsPlus += tmpVect;
        }

        boundsPlus /= allPositions.Count;
        return boundsPlus;
    }

    /// <summary>
    /// Collects bounds centres depth first from each MeshRenderer whose object is on one of the
    /// three element layers. Children are searched whatever the parent's layer.
    /// </summary>
    private List<Vector3> FindPositionsOfModel(Transform root) {
        List<Vector3> allPositions = new List<Vector3>();
        // Turns the layer number into a one-bit mask, so layer 9 gives 512. The equality test
        // needs each GlobalVariables value to be a single-layer mask.
        int layerInBits = 1 << root.gameObject.layer;
        if (layerInBits == GlobalVariables.layerWallElement ||
            layerInBits == GlobalVariables.layerElement ||
            layerInBits == GlobalVariables.layerHolder) {
            MeshRenderer tmpRend = root.GetComponent<MeshRenderer>();
            if (tmpRend != null) {
                allPositions.Add(tmpRend.bounds.center);
            }
        }

        foreach (Transform child in root) {
            allPositions.AddRange(FindPositionsOfModel(child));
        }

        return allPositions;
    }
}
