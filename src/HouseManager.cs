/*
 * Caches dress meshes and clothing materials, then uses them to dress mannequin parts from
 * clothing orders and to drive the house-editing view: which floors and outer walls show, and
 * where new floor and wall elements are placed. Start fills three dictionaries, keyed by transform
 * name or resource path. SetClothOrderToParts and SetClothOrderToPartsBacked read the mesh
 * dictionaries and pass each part to SetDiffuseTextureToDressPart, which fills the material cache
 * as textures are first used. The editing methods share GlobalVariables.house (its currentFloor,
 * floor lists and currentSelectedElement) and call other managers through SC. A new element must
 * be made currentSelectedElement before the screen-centre raycast, because snapping reads its
 * sticky and house-element flags and sets its rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class HouseManager : MonoBehaviour {

    /// <summary>
    /// Set together with editMaterial by EditElement and by both instantiate methods; the two are
    /// kept so that editing an element switches material editing off.
    /// </summary>
    public bool editElement;
    public bool editMaterial;

    public GameObject dressPrefab;
    public GameObject dressPrefabBottomPrefab;
    public GameObject dressBackedPrefab;
    /// <summary>
    /// Baked (MeshFilter) meshes keyed by transform name from dressBackedPrefab, read by
    /// SetClothOrderToPartsBacked.
    /// </summary>
    Dictionary<string, Mesh> dicOfDressBackedMeshes;
    /// <summary>
    /// Skinned meshes keyed by transform name, filled from both dressPrefab and
    /// dressPrefabBottomPrefab, read by SetClothOrderToParts.
    /// </summary>
    Dictionary<string, Mesh> dicOfDressMeshes;
    /// <summary>
    /// Materials keyed by "Orders/Dresses/" plus the diffuse texture name, so every part using the
    /// same texture shares one material.
    /// </summary>
    Dictionary<string, Material> dicOfCreatedMaterials;

    public RackManager currentRackForSellingClothes;
    /// <summary>
    /// Put in the second material slot of two-submesh dress bottoms by SetClothOrderToParts.
    /// </summary>
    private Material originalSkin;

    /// <summary>
    /// Walks the whole hierarchy depth-first and records every MeshFilter's shared mesh by its
    /// transform's name. Dictionary.Add throws if two transforms share a name, so names must be
    /// unique in the prefab.
    /// </summary>
    private void GetDressBackedMashes(Transform root)
    {
        MeshFilter meshFilter = root.GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            dicOfDressBackedMeshes.Add(root.name, meshFilter.sharedMesh);
        }

        foreach (Transform child in root)
        {
            GetDressBackedMashes(child);
        }
    }
    /// <summary>
    /// Records skinned meshes from the bottoms prefab into dicOfDressMeshes, skipping transforms
    /// whose name contains "Shoes". Children of a skipped transform are still visited.
    /// </summary>
    private void GetDressBackedMashesBottom(Transform root)
    {
        if (!root.name.Contains("Shoes"))
        {
            SkinnedMeshRenderer smr = root.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                Mesh originalBottomMesh = smr.sharedMesh;

                Mesh tempMesh = new Mesh();
                tempMesh.vertices = originalBottomMesh.vertices;
                tempMesh.triangles = originalBottomMesh.triangles;
                tempMesh.uv = originalBottomMesh.uv;
                tempMesh.normals = originalBottomMesh.normals;
                tempMesh.colors = originalBottomMesh.colors;
                tempMesh.tangents = originalBottomMesh.tangents;
                
                // Shares the key space with GetDressMashes, so a bottom with the same name as a
                // dress mesh makes Add throw.
                dicOfDressMeshes.Add(root.name, smr.sharedMesh);
            }
        }

        foreach (Transform child in root)
        {
            GetDressBackedMashesBottom(child);
        }
    }
    /// <summary>
    /// Records skinned meshes from the main dress prefab, skipping names containing "Bottom";
    /// bottoms come from dressPrefabBottomPrefab instead. Recursion continues under skipped
    /// transforms.
    /// </summary>
    private void GetDressMashes(Transform root)
    {
        if (!root.name.Contains("Bottom"))
        {
            SkinnedMeshRenderer smr = root.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                dicOfDressMeshes.Add(root.name, smr.sharedMesh);
            }
        }
        foreach (Transform child in root)
        {
            GetDressMashes(child);
        }
    }
    /// <summary>
    /// The caches must be built before any order is dressed, since the dressing methods and
    /// SetDiffuseTextureToDressPart index these dictionaries directly.
    /// </summary>
    void Start()
    {
        dicOfCreatedMaterials = new Dictionary<string, Material>();
        dicOfDressBackedMeshes = new Dictionary<string, Mesh>();
        GetDressBackedMashes(dressBackedPrefab.transform);

        // Created before both fill calls, because each adds into this same dictionary.
        dicOfDressMeshes = new Dictionary<string, Mesh>();
        GetDressMashes(dressPrefab.transform);
        GetDressBackedMashesBottom(dressPrefabBottomPrefab.transform);

        // In the MaterialGenerator scene only the caches are built; the house, parsed data, scroll
        // lists, wall visibility and clothes selling are set up in every other scene.
        if (Application.loadedLevelName != "MaterialGenerator")
        {
            // The house is created and initialized before parsing and the scroll refreshes, which
            // presumably read it; ShowHideOuterWalls needs its floors and the camera.
            GlobalVariables.house = new House();			
            GlobalVariables.house.Initialize();
            Parser.ParseXMLSButique();
            SC.scrollManger.RefreshElementCategoryScroll();
            SC.scrollManger.RefreshOrdersCategoryScroll();
            SC.scrollManger.RefreshOrdersCategoryScrollChangeClothes();
           
            ShowHideOuterWalls();
            SC.menuManager.ShowEditElementBtns(false);
            SC.storageManager.SellClothes();
        }
    }

    /// <summary>
    /// Records the sale with the quest manager, grants the order's sell XP, logs a money event
    /// tagged "storeId_XMLID", and credits the sell price to the cash register of the rack with
    /// that id.
    /// </summary>
    public void SellCloth(ClothesOrder order, ElementObject rack)
    {
        SC.questManager.SellCloth(order, true);

        // ADD NEEDED XP
        ExperienceManager.Instance.AddExperience(order.itemSellExp, "Buy", "Clothes");

        // ADD NEEDED CASH
        MoneyManager.Instance.AddMoney(0, "BuyClothItem", order.idOfStore + "_" + order.XML_ID);
        SC.storageManager.AddCashToCashRegister( order.itemSellPrice, rack.id);
    }

    /// <summary>
    /// Dresses skinned parts: both hands are switched on, every part not named "Hand" is emptied,
    /// then each design entry fills its part. Parts with no matching design or an unknown model
    /// stay without a mesh. dicOfParts must hold "LHand", "RHand" and every typeOfDress used, or
    /// the indexer throws.
    /// </summary>
    public void SetClothOrderToParts(Dictionary<string, GameObject> dicOfParts, ClothesOrder order)
    {
        dicOfParts["LHand"].SetActive(true);
        dicOfParts["RHand"].SetActive(true);
        foreach (GameObject part in dicOfParts.Values)
        {

            if (!part.name.Contains("Hand"))
            {
                part.GetComponent<SkinnedMeshRenderer>().sharedMesh = null;
            }

        }

        foreach (DressPartDesign dpt in order.desingOfParts)
        {

            string nameOfMesh = dpt.nameOfModel;
            // Looked up before the model check, so an unknown typeOfDress throws even when the
            // model name is absent.
            GameObject part = dicOfParts[dpt.typeOfDress];
            if (dicOfDressMeshes.ContainsKey(nameOfMesh))
            {
                part.GetComponent<SkinnedMeshRenderer>().sharedMesh = dicOfDressMeshes[nameOfMesh];
                // A bottom mesh with one submesh keeps only the first material; one with two gets
                // the first material plus originalSkin. For example, a two-submesh bottom whose
                // materials were [Cloth, X] ends as [Cloth, originalSkin].
                if (dpt.typeOfDress == "DressBottom")
                {
                    if (part.GetComponent<SkinnedMeshRenderer>().sharedMesh.subMeshCount == 1)
                    {
                        Material[] materials = part.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
                        part.GetComponent<SkinnedMeshRenderer>().sharedMaterials = new Material[] { materials[0] };
                    }
                    else
                    {
                        Material[] materials = part.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
                        part.GetComponent<SkinnedMeshRenderer>().sharedMaterials = new Material[] { materials[0], originalSkin };
                    }
                }

                SetDiffuseTextureToDressPart(part, dpt.nameOfDiffuseTex, dpt.nameOfModel);

                // A sleeve covers its arm, so the matching hand is hidden; this runs after the
                // hands were re-enabled above, so the last order wins.
                if (dpt.typeOfDress == "SleeveLeft")
                {
                    dicOfParts["LHand"].SetActive(false);
                }
                if (dpt.typeOfDress == "SleeveRight")
                {
                    dicOfParts["RHand"].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Baked counterpart of SetClothOrderToParts: every part must carry a MeshFilter. All meshes
    /// are cleared first, then each design entry sets its part's mesh or leaves it empty when the
    /// model is unknown.
    /// </summary>
    public void SetClothOrderToPartsBacked(Dictionary<string, GameObject> dicOfParts, ClothesOrder order)
    {
        foreach (GameObject part in dicOfParts.Values)
        {
            part.GetComponent<MeshFilter>().sharedMesh = null;
        }
        foreach (DressPartDesign dpt in order.desingOfParts)
        {
            string nameOfMesh = dpt.nameOfModel;
            GameObject part = dicOfParts[dpt.typeOfDress];
            if (dicOfDressBackedMeshes.ContainsKey(nameOfMesh))
            {
                part.GetComponent<MeshFilter>().sharedMesh = dicOfDressBackedMeshes[nameOfMesh];
                SetDiffuseTextureToDressPart(part, dpt.nameOfDiffuseTex, dpt.nameOfModel);
            }
            else
            {
                part.GetComponent<MeshFilter>().sharedMesh = null;
            }
        }
    }

    /// <summary>
    /// Gives a part the clothing material for a diffuse texture, creating and caching it on first
    /// use. Slot choice depends on the model: "DressTop01Back02" carries cloth in slot 1 and skin
    /// in slot 0; every other model carries cloth in slot 0. A material counts as skin when its
    /// name contains "Skin" or "MannequinMat". A part with neither renderer type throws.
    /// </summary>
    public void SetDiffuseTextureToDressPart(GameObject part, string nameOfDiffuseTex, string nameOfModel)
    {
        SkinnedMeshRenderer skinnedMeshRenderer = part.GetComponent<SkinnedMeshRenderer>();
        MeshRenderer meshRenderer = part.GetComponent<MeshRenderer>();
        string pathToTex = "Orders/Dresses/" + nameOfDiffuseTex;
        if (dicOfCreatedMaterials.ContainsKey(pathToTex))
        {
            if (skinnedMeshRenderer != null)
            {
                Material[] originalMatArr = skinnedMeshRenderer.sharedMaterials;
                // Trace for [Old, Skin]: setting material gives [New, Skin], the swap gives [Skin,
                // New]. When slot 1 is not skin, it is replaced directly and slot 0 is kept. Both
                // paths need at least two slots.
                if (nameOfModel == "DressTop01Back02")
                {
                    if (originalMatArr[1].name.Contains("Skin") || originalMatArr[1].name.Contains("MannequinMat"))
                    {
                        skinnedMeshRenderer.material = dicOfCreatedMaterials[pathToTex];
                        ReverseMaterials(skinnedMeshRenderer);
                    }
                    else
                    {
                        Material[] currentMats = skinnedMeshRenderer.materials;
                        currentMats[1] = dicOfCreatedMaterials[pathToTex];
                        skinnedMeshRenderer.materials = currentMats;
                    }
                }
                else
                {
                    // Trace for [Skin, Old]: the swap gives [Old, Skin], then setting material
                    // gives [New, Skin], so skin moves to slot 1. If slot 0 is not skin, only slot
                    // 0 is replaced.
                    if (originalMatArr[0].name.Contains("Skin") || originalMatArr[0].name.Contains("MannequinMat"))
                    {
                        ReverseMaterials(skinnedMeshRenderer);
                    }
                    skinnedMeshRenderer.material = dicOfCreatedMaterials[pathToTex];
                }

            }
            else
            {
                meshRenderer.material = dicOfCreatedMaterials[pathToTex];
            }
        }
        else
        {
            // First use of this texture: the diffuse map is loaded from Resources and the normal
            // map from "DressNormalMaps/" by nameOfModel. dressPartsNormalMaps must contain the
            // model name, or the indexer throws before anything is cached.
            Texture2D diffuseTex = Resources.Load(pathToTex, typeof(Texture2D)) as Texture2D;
            Material newMat = new Material(GlobalVariables.dicOfShaders["ClothesShader"]);
            string pathToNormalTex = "DressNormalMaps/" + GlobalVariables.dressPartsNormalMaps[nameOfModel];
            Texture2D normalTex = Resources.Load(pathToNormalTex, typeof(Texture2D)) as Texture2D;
            newMat.SetTexture("_MainTex", diffuseTex);
            newMat.SetTexture("_NormalMap", normalTex);
            // Cached before assignment so later parts with the same texture take the branch above;
            // the slot logic below mirrors it.
            dicOfCreatedMaterials.Add(pathToTex, newMat);
            if (skinnedMeshRenderer != null)
            {
                Material[] originalMatArr = skinnedMeshRenderer.sharedMaterials;
                if (nameOfModel == "DressTop01Back02")
                {
                    if (originalMatArr[1].name.Contains("Skin") || originalMatArr[1].name.Contains("MannequinMat"))
                    {
                        skinnedMeshRenderer.material = newMat;
                        ReverseMaterials(skinnedMeshRenderer);
                    }
                    else
                    {
                        Material[] currentMats = skinnedMeshRenderer.materials;
                        currentMats[1] = newMat;
                        skinnedMeshRenderer.materials = currentMats;
                    }
                }
                else
                {
                    if (originalMatArr[0].name.Contains("Skin") || originalMatArr[0].name.Contains("MannequinMat"))
                    {
                        ReverseMaterials(skinnedMeshRenderer);
                    }
                    skinnedMeshRenderer.material = newMat;
                }

            }
            else
            {
                meshRenderer.material = newMat;
            }
        }
    }
    /// <summary>
    /// Swaps the first two shared materials; the renderer must have at least two slots.
    /// </summary>
    void ReverseMaterials(SkinnedMeshRenderer smr)
    {
        Material[] matArr = smr.sharedMaterials;
        Material tmpMat = matArr[0];
        matArr[0] = matArr[1];
        matArr[1] = tmpMat;
        smr.sharedMaterials = matArr;
    }
    void ReverseMaterials(MeshRenderer meshRenderer)
    {
        Material[] matArr = meshRenderer.sharedMaterials;
        Material tmpMat = matArr[0];
        matArr[0] = matArr[1];
        matArr[1] = tmpMat;
        meshRenderer.sharedMaterials = matArr;
    }

    /// <summary>
    /// Shows or hides the poles and wall of every outer wall in mainRoom, but only while
    /// currentFloor is a real floor index rather than the roof view.
    /// </summary>
    public void DisableOuterWalls(bool disable) {
        if (GlobalVariables.house.currentFloor < GlobalVariables.house.listOfFloors.Count)
        { 
            foreach (Wall wall in GlobalVariables.house.mainRoom.listOuterWalls)
            {
                wall.ShowHideEndPole(disable);
                wall.ShowHideStartPole(disable);
                wall.ShowHideWall(disable);
            }
        }
    }

    
    /// <summary>
    /// Moves one floor up or down. Going up may set currentFloor equal to listOfFloors.Count, which
    /// stands for the roof view; going down stops at 0. Floors up to currentFloor are shown and
    /// those above are hidden, and only the current floor's movement plane stays active.
    /// </summary>
    public void ShowUpperFloor(bool upper) {
        if (upper)
        {
            if (GlobalVariables.house.currentFloor < GlobalVariables.house.listOfFloors.Count)
            {
                GlobalVariables.house.currentFloor++;
               
            }
        }
        else {
            if (GlobalVariables.house.currentFloor != 0) {
                GlobalVariables.house.currentFloor--;
            }
           
        }
        SC.menuManager.ShowUpperFloor(upper);
        SC.cameraManager.LookRoof(upper);
        for (int i = 0; i < GlobalVariables.house.listOfFloors.Count; i++)
        {
            if (i <= GlobalVariables.house.currentFloor)
            {
                GlobalVariables.house.listOfFloors[i].Show(true);
            }
            else
            {
                GlobalVariables.house.listOfFloors[i].Show(false);
            }

            GlobalVariables.house.listOfFloors[i].planeForMoveing.SetActive(false);
            if (i == GlobalVariables.house.currentFloor)
            {
                GlobalVariables.house.listOfFloors[i].planeForMoveing.SetActive(true);
            }

        }
        // In the roof view no index matches currentFloor in the loop, so the top floor's plane is
        // switched back on and the roof is shown. With 3 floors, currentFloor 3 shows floors 0 to
        // 2, the plane of floor 2 and the roof.
        if (GlobalVariables.house.currentFloor == GlobalVariables.house.listOfFloors.Count)
        {
            GlobalVariables.house.listOfFloors[GlobalVariables.house.listOfFloors.Count-1].planeForMoveing.SetActive(true);
            GlobalVariables.house.roof.SetActive(true);
        }
        else
        {
            GlobalVariables.house.roof.SetActive(false);
        }
        SC.cameraManager.RotateEdit();
        SC.cameraManager.SetHeightOfCameraHolderForFloor();

    }

    /// <summary>
    /// currentFloor must be a real floor index here; in the roof view it equals the list count and
    /// the indexer throws.
    /// </summary>
    public void ShowAllOuterWalls(bool show) {
        foreach (Wall wall in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfOuterWalls)
        {
            wall.ShowHideEndPole(show);
            wall.ShowHideStartPole(show);
            wall.ShowHideWall(show);
        }
    }
    /// <summary>
    /// Shows the current floor's outer walls by their facing relative to the camera. Both
    /// directions are flattened to the ground plane first, so camera pitch does not change the
    /// result. For example, a flat camera forward of (0,0,1) and a wall direction of (1,0,1) give
    /// 45 degrees and the wall shows; a direction of (0,0,-1) gives 180 and it hides.
    /// </summary>
    public void ShowHideOuterWalls() {
        Transform cameraTransform = SC.cameraManager.mainCamera.transform;
        if (GlobalVariables.house.currentFloor < GlobalVariables.house.listOfFloors.Count)
        {
            foreach (Wall wall in GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].listOfOuterWalls)
            {
                Vector3 wallDirection = wall.ReturnDirenction();
                Vector3 cameraDirection = cameraTransform.forward;
                cameraDirection.y = 0;
                wallDirection.y = 0;
                float angle = Vector3.Angle(wallDirection, cameraDirection);
                bool show = false;
                // Walls less than 90 degrees from the flat camera forward show, the one it looks
                // straight at included; those at exactly 90 degrees are hidden.
                if (angle >= 0f && angle < 90f)
                {
                    show = true;
                }
                wall.ShowHideWall(show);
            }
        }
    }

    /// <summary>
    /// Clears editMaterial whether edit is true or false.
    /// </summary>
    public void EditElement(bool edit) {
        editElement = edit;
        if (editMaterial) {
            editMaterial = false;
        }
    }

    /// <summary>
    /// Indexes by currentFloor, so it needs a real floor index, not the roof view.
    /// </summary>
    public void ShowGrid(bool show) {
        GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor].grid.SetActive(show);
    }

    /// <summary>
    /// Places a new floor element: it is created, made currentSelectedElement and inserted into the
    /// current floor before its position is found. Selection must come first because the
    /// screen-centre snap reads its stickyElement flag.
    /// </summary>
    public void InstantiateHouseElement(ElementObject el)
    {
        
        Floor currentFloorStructure = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
        GlobalVariables.house.currentSelectedElement = GlobalVariables.house.InstantiateElement(el);
        currentFloorStructure.InsertElement(GlobalVariables.house.currentSelectedElement);

        Vector3 pos = Vector3.zero;
        
        // While the tutorial is running the element goes to the "Center" child of the first room;
        // afterwards it goes to the snapped screen-centre hit point.
        if (SC.tutorialManager.ReturnCurrentState() != TutorialState.Finished)
        {
            pos = currentFloorStructure.listOfRooms[0].refToModel.transform.Find("Center").transform.position;
        } else {
            pos = MoveHouseElementToCenterOfScreen();
            
        }
        // A position with no floor cell under it, including the Vector3.zero returned when the ray
        // misses, is pulled to the nearest floor cell of mainRoom.
        FloorCell FC = GlobalVariables.house.mainRoom.ReturnFloorCell(pos);
        if (FC == null)
        {
            pos = GlobalVariables.house.mainRoom.ReturnNearestFloorCell(pos);

        }
        
        pos.y = 0f;
        SC.editElementManager.MoveElement(pos);
        GlobalVariables.house.currentSelectedElement.SetCurrentPosition(pos);
        
        SC.editElementManager.editElementPosition = GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel();
        SC.menuManager.OpenElementScroll(false);
        SC.menuManager.ShowEditElementBtns(true);
        SC.editElementManager.DisableDeleteBtn(GlobalVariables.house.currentSelectedElement, true);
        SC.houseManager.editElement = true;
        SC.houseManager.editMaterial = false;
        GlobalVariables.house.FocusCurrentSelectedElementOnGrid(GlobalVariables.house.currentSelectedElement.refToModel);
        // Sticky elements and sinks are snapped against a wall and lose the rotate button, since
        // their rotation comes from the wall.
        if (el.stickyElement || el.isSink) {
            SC.menuManager.ShowEditElementRotateBtn(false);
                    SC.editElementManager.MoveStickyHouseElement(pos);   
        }
        SC.cameraManager.SetPositionToFocus(GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel());

        // The model must carry an Animator with a "Show" trigger.
        GlobalVariables.house.currentSelectedElement.refToModel.GetComponent<Animator>().SetTrigger("Show");
    }

    /// <summary>
    /// Places a new wall element: it is inserted into the current floor, then the last entry of
    /// listOfWallElements is taken as currentSelectedElement before the screen-centre snap reads
    /// it.
    /// </summary>
    public void InstantiateWallHouseElement(ElementObject el) {
        Floor currentFloorStructure = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
        currentFloorStructure.InsertWallElement(GlobalVariables.house.InstantiateWallElement(el));
        GlobalVariables.house.currentSelectedElement = currentFloorStructure.listOfWallElements[currentFloorStructure.listOfWallElements.Count - 1];

        ElementObject wallElement = GlobalVariables.house.currentSelectedElement;
        SC.menuManager.OpenElementScroll(false);
        SC.menuManager.ShowEditElementBtns(true);
        Vector3 pos = MoveHouseElementToCenterOfScreen();
        FloorCell FC = GlobalVariables.house.mainRoom.ReturnFloorCell(pos);
        // Off-floor positions are moved to the nearest sticky wall cell rather than the nearest
        // floor cell.
        if (FC == null)
        {
            pos = GlobalVariables.house.mainRoom.ReturnNearestStickyWallCell(pos);

        }

        wallElement.SetCurrentPosition(pos);

        // Cleared before the rotation update, then refilled from the cells the element covers at
        // its new rotation.
        wallElement.onStickyWallCells = new List<WallCell>();
        SC.houseManager.editElement = true;
        SC.houseManager.editMaterial = false;
        SC.editElementManager.editElementPosition = GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel();
        GlobalVariables.house.FocusCurrentSelectedElementOnGrid(wallElement.refToModel);


        SC.editElementManager.UpdateWallElementRotation();
        wallElement.refToModel.transform.localEulerAngles = new Vector3(0, wallElement.GetCurrentRotation(), 0);
        wallElement.onStickyWallCells = new List<WallCell>(wallElement.FindWallCellsWhereIsWallElement(true, true, false, false));
        
        wallElement.UseMaterialsFromWall();
            

        // Each covered cell points back at the element, then the cells are hidden.
        foreach (WallCell wc in wallElement.onStickyWallCells) {
            wc.refToWallElement = wallElement;
        }
        wallElement.ShowHideWallCells(false);
        // The rotate button is hidden when FindWallCellForWallElement returns true.
        bool selectRotationButton = wallElement.FindWallCellForWallElement(wallElement.onStickyWallCells);
        SC.menuManager.ShowEditElementRotateBtn(!selectRotationButton);
        if (el.category == "FashionWindows") {
            SC.storageManager.AddShowWindows(wallElement);
        }
        // The element glows red while IsOnCorrectPosition is false.
        SC.materialManager.GlowElementToRed(!wallElement.IsOnCorrectPosition(), wallElement);
        SC.cameraManager.SetPositionToFocus(GlobalVariables.house.currentSelectedElement.CalculateCenterOfModel());
        SC.editElementManager.DisableDeleteBtn(GlobalVariables.house.currentSelectedElement, true);
    }

    /// <summary>
    /// Casts from the middle of the screen, found by integer division (1920x1080 gives 960,540),
    /// against the floor layer only, and snaps the hit point. A miss returns Vector3.zero.
    /// </summary>
    public Vector3 MoveHouseElementToCenterOfScreen() {
        Vector3 rayPosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        RaycastHit hit;
        Vector3 centerPos = Vector3.zero;
        if (Physics.Raycast(SC.cameraManager.mainCamera.ScreenPointToRay(rayPosition), out hit, Mathf.Infinity, GlobalVariables.layerFloor))
        {
            centerPos = FindNearestPositionOnFloorCell(hit.point, GlobalVariables.house.currentSelectedElement.stickyElement);
            Debug.Log(hit.transform.name + "   " + centerPos);
        }
        return centerPos;

    }

    /// <summary>
    /// Sticky elements snap to a wall through GetPosAndRotateSticky, which also sets their
    /// rotation. Others round each axis to the nearest multiple of 10: (23, 0.4, -17) becomes (20,
    /// 0, -20). Mathf.RoundToInt rounds halves to even, so 25 gives 20 while 35 gives 40.
    /// </summary>
    public Vector3 FindNearestPositionOnFloorCell(Vector3 pos, bool sticky) {
        Vector3 nearestPos = new Vector3();
        if (sticky) {
            nearestPos = GetPosAndRotateSticky(pos);
        } else {
            nearestPos = new Vector3(Mathf.RoundToInt(pos.x / 10f) * 10f, Mathf.RoundToInt(pos.y / 10f) * 10f, Mathf.RoundToInt(pos.z / 10f) * 10f);
        }
        return nearestPos;
    }

    /// <summary>
    /// Finds the wall point closest to pos on the current floor's outer walls. House elements
    /// compare every sticky space of every cell; others compare cell model positions. The floor
    /// needs at least one outer wall with one cell. Ties keep the earlier point because the
    /// comparison is strict.
    /// </summary>
    public Vector3 GetPosAndRotateSticky(Vector3 pos) {
        Floor floor = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
        // If nothing beats the seed distance, the seed cell is the one used for the rotation
        // below.
        WallCell closestWallCell = floor.listOfOuterWalls[0].listOfWallCells[0];
        Vector3 closestPos = floor.listOfOuterWalls[0].listOfWallCells[0].refToModel.transform.position; ;
        float closest = Vector3.Distance(pos, closestPos);
        if (GlobalVariables.house.currentSelectedElement.isHouseElement)
        {

            foreach (Wall wall in floor.listOfOuterWalls)
            {
                foreach (WallCell wallCell in wall.listOfWallCells)
                {
                    foreach (Vector3 spacePos in wallCell.stickySpaces)
                    {
                        if (closest > Vector3.Distance(pos, spacePos))
                        {
                            closest = Vector3.Distance(pos, spacePos);
                            closestPos = spacePos;
                            closestWallCell = wallCell;

                        }
                    }

                }
            }
        } else {
            foreach (Wall wall in floor.listOfOuterWalls)
            {
                foreach (WallCell wallCell in wall.listOfWallCells)
                {
                    Vector3 spacePos = wallCell.refToModel.transform.position;
                    if (closest > Vector3.Distance(pos, spacePos))
                    {
                        closest = Vector3.Distance(pos, spacePos);
                        closestPos = spacePos;
                        closestWallCell = wallCell;

                    }
                }
            }
        }
        // Unity's Vector3 equality allows tiny differences. A point equal to the cell's current
        // position takes the cell's correct rotation; any other point faces the opposite way, so
        // 90 becomes 270.
        if (closestWallCell.GetCurrentPosition() == closestPos)
        {
            GlobalVariables.house.currentSelectedElement.SetCurrentRotation(closestWallCell.GetCorrectRotation());
        }
        else {
            GlobalVariables.house.currentSelectedElement.SetCurrentRotation(closestWallCell.GetCorrectRotation() + 180);
        }
        return closestPos;
    }

    /// <summary>
    /// Copies the selected element's values into its stored copy on the current floor: the
    /// dictionary entry and every list entry with the same id. House elements use the element
    /// collections and others use the wall-element collections. Nothing changes when no element is
    /// selected or its id is not in the dictionary.
    /// </summary>
    public void UpdateRotationPosition() {
        if (GlobalVariables.house.currentSelectedElement != null)
        {
            Floor currentFloor = GlobalVariables.house.listOfFloors[GlobalVariables.house.currentFloor];
            if (GlobalVariables.house.currentSelectedElement.isHouseElement)
            {
                if (currentFloor.dicOfElements.ContainsKey(GlobalVariables.house.currentSelectedElement.id))
                {
                    ElementObject storedElement = currentFloor.dicOfElements[GlobalVariables.house.currentSelectedElement.id];
                    storedElement.SetValues(GlobalVariables.house.currentSelectedElement);

                    foreach (ElementObject element in currentFloor.listOfElements)
                    {
                        if (GlobalVariables.house.currentSelectedElement.id == element.id)
                        {
                            element.SetValues(GlobalVariables.house.currentSelectedElement);
                        }

                    }
                }
            }
            else
            {
                if (currentFloor.dicOfWallElements.ContainsKey(GlobalVariables.house.currentSelectedElement.id))
                {
                    ElementObject storedElement = currentFloor.dicOfWallElements[GlobalVariables.house.currentSelectedElement.id];
                    storedElement.SetValues(GlobalVariables.house.currentSelectedElement);
                    foreach (ElementObject element in currentFloor.listOfWallElements)
                    {
                        if (GlobalVariables.house.currentSelectedElement.id == element.id)
                        {
                            element.SetValues(GlobalVariables.house.currentSelectedElement);
                        }
                    }
                }
            }
        }
    }


}
