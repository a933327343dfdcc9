/*
 * Runs one shop customer in a Unity scene, from a randomized look through a walk over racks,
 * dressing rooms, mirrors and cash registers, and out through a door. CreateCustomer must be
 * called first: it picks colors and an outfit, caches components, builds the route in
 * listOfHouseElements and calls LookNextElement, which takes the head of that list as goToElement
 * or calls ExitButique when the list is empty. Each frame Update steers the NavMeshAgent toward
 * moveToPos; on arrival it either joins the element's queue or stops and starts the FinishLooking
 * coroutine. FinishLooking and the Finish... methods refill listOfHouseElements and call
 * LookNextElement again, so the route is rebuilt step by step rather than fixed up front. Standing
 * spots (refToHumanPos), queue state (refToQueueManager, addedInQueue, currentPosInQueue) and
 * waitOnElement are shared with SC.customersManger and the queue managers, which read them to hand
 * out spots and wake waiting customers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// One instance per customer GameObject; it expects a NavMeshAgent, HumanMoveManager, Animator and
/// child objects named "Emoji" and "Needs" on the same object.
/// </summary>
public class CustomerManager : MonoBehaviour
{
	private int numberOfPlacesToVisit;

    /// <summary>
    /// Taken from this GameObject in CreateCustomer; its destination and desiredVelocity are what
    /// Update passes to custumerMover.
    /// </summary>
    private NavMeshAgent customer;
    /// <summary>
    /// Receives a velocity every frame through Move, and also handles the look-at rotation, the
    /// cloth held in hand and the hand transform the bag is parented to.
    /// </summary>
    private HumanMoveManager custumerMover;
    /// <summary>
    /// Target of the current leg; null means the customer is heading to an exit, and arriving with
    /// it null removes and destroys the customer.
    /// </summary>
    public ElementObject goToElement;
    /// <summary>
    /// Rack the customer has decided to buy from, set in FinishLooking when the order is copied;
    /// ResetCustomer keeps it as the only route entry so the customer returns to it.
    /// </summary>
    private ElementObject elemtToBuyFrom;


    /// <summary>
    /// While false, Update only sends a zero velocity; arrival sets it false, and LookNextElement,
    /// SetRefToHumanPos or another customer's ContinueMoveingCustomersThatWaiting set it true
    /// again.
    /// </summary>
    public bool moveCustomerToObj;
    /// <summary>
    /// Pending stops; LookNextElement always takes index 0 and removes it, and the Set... methods
    /// clear it and put a single element in.
    /// </summary>
    public List<ElementObject> listOfHouseElements;
    private bool goToExit;
    /// <summary>
    /// Point Update measures distance to; under 1.5 units counts as arrived.
    /// </summary>
    public Vector3 moveToPos;
    /// <summary>
    /// One-based route position of the first rack that had clothes when the route was built, or -1;
    /// FinishLooking decrements it at each rack, so it hits 0 at the target. Example: route [A, B,
    /// C] with only B stocked gives 2; after A it is 1, after B it is 0 and the customer picks at
    /// B.
    /// </summary>
    public int buyOnItem = -1;
    /// <summary>
    /// Standing spot reserved at the current element; it is deactivated while occupied and
    /// reactivated on leaving, and FindNearestPositionForElement skips inactive spots.
    /// </summary>
    public GameObject refToHumanPos;
    public float distance;
    /// <summary>
    /// True from arrival until FinishLooking hands off to the next element in its non-queue branch.
    /// </summary>
    public bool looking;
    
    private Vector3 previousPos;
    /// <summary>
    /// Seconds spent moving less than 1 unit between frames; reset by a larger move and by
    /// SetRefToHumanPos.
    /// </summary>
    public float currentTime;
    /// <summary>
    /// Copied from goToElement.wait each time LookNextElement picks a new target.
    /// </summary>
    public int maxWaitTime;
    /// <summary>
    /// buying is set by CretePath when a route was built; tryClothes is true when the rack just
    /// reached had clothes on arrival.
    /// </summary>
    public bool buying, tryClothes;
   
    public bool purchased;
    /// <summary>
    /// Copy of the rack's current order, made when the customer decides to buy; sold at the cash
    /// register and then set to null.
    /// </summary>
    public ClothesOrder buyFromOrder;
    public QueueManager refToQueueManager;
    /// <summary>
    /// Position given by the queue manager through SetRefToHumanPos; only 0, the front, is served
    /// in FinishLooking, and RemoveCustomerFromRow sets it to -1.
    /// </summary>
    int currentPosInQueue;
    /// <summary>
    /// True once the element's queue manager holds this customer; it makes Update skip the queue
    /// join and FinishLooking take its queue branch.
    /// </summary>
    bool addedInQueue;
    /// <summary>
    /// Filled only by UpdateRemainingDistance.
    /// </summary>
    public float remainingDistance;
    /// <summary>
    /// Animators on the child objects "Emoji" and "Needs", looked up in CreateCustomer.
    /// </summary>
    Animator emojiAnimator;
    Animator needsAnimator;
    /// <summary>
    /// True while the customer wears the bought order; GoToCashRegister and GoToMirror branch on it
    /// to either continue or give up and change back.
    /// </summary>
    public bool clothesOnCustomer;
    /// <summary>
    /// Element this customer stands still for, either because its queue is full or because no rack
    /// spot was free; another customer leaving that element's queue clears it and restarts
    /// movement.
    /// </summary>
    public ElementObject waitOnElement;

    /// <summary>
    /// Holder objects keyed by part name; SC.houseManager.SetClothOrderToParts reads it, and this
    /// class looks up "DressBottom" in it directly.
    /// </summary>
    Dictionary<string, GameObject> dressParts;

    /// <summary>
    /// Random standard outfit put on at creation and restored whenever the customer gives up a
    /// tried-on order.
    /// </summary>
    ClothesOrder defaultClothes;
    //Parts
    public GameObject dressTopHolder;
    public GameObject dressBottomHolder;
    public GameObject dressLSleeveHolder;
    public GameObject dressRSleeveHolder;
    public GameObject dressBeltHolder;

    public GameObject leftHand;
    public GameObject rightHand;
    public GameObject face;

    /// <summary>
    /// Gate that lets ShowNeeds act at most once every 2 seconds.
    /// </summary>
    private bool enableNeedsToShow = true;
    /// <summary>
    /// Reassigned in InitializeSkin, so it ends up holding the shoe skin material; the first
    /// instance stays on the hands and dress slots.
    /// </summary>
    private Material skinMaterial;
    Color skinColor;
    /// <summary>
    /// Each color list needs at least one entry, since CreateCustomer indexes it with
    /// Random.Range(0, Count).
    /// </summary>
    public List<Color> skinColors;

    public List<Color> hairColors;
    Color hairColor;
    /// <summary>
    /// CreateHair expects children "Bangs" (with "MastHave" and "Bangs"), "Ponytail" (with "Back",
    /// "Base" and "Front") and "Short" under this root.
    /// </summary>
    public GameObject rootOfHair;

    Color shoeColor;
    public List<Color> shoeColors;
    public GameObject rootOfShoes;

    /// <summary>
    /// Each child is one hat; CreateHat activates at most one of them.
    /// </summary>
    public GameObject rootToHats;
    public List<Color> hatsColors;
    Color hatColor;

    /// <summary>
    /// Each child is one pair of glasses; CreateGlasses activates at most one of them.
    /// </summary>
    public GameObject rootOfGlasses;
    public List<Color> glassesColors;
    Color glassColor;

    /// <summary>
    /// Hair pieces activated by CreateHair; element 0 supplies the hair material shared by all of
    /// them.
    /// </summary>
    List<GameObject> hairObjects;
    HairType hair;

    bool clicked;
    Vector3 hitPosition;
    RaycastHit hit;
    /// <summary>
    /// Set by FinishPicking and polled every frame by FinishLooking's wait loops, which reset it
    /// after each wait.
    /// </summary>
    bool finishPicking;
    /// <summary>
    /// Shown after a purchase by a customer not wearing the order; Update keeps it upright each
    /// frame.
    /// </summary>
    public GameObject bag;
    /// <summary>
    /// Set after a mirror visit; it makes the next dressing-room visit end by changing back and
    /// leaving.
    /// </summary>
    bool loockedOnMirror;

    /// <summary>
    /// Second skin material built in InitializeSkin, reused as slot 1 of a two-submesh dress
    /// bottom.
    /// </summary>
    Material originalSkin;

    /// <summary>
    /// Must run before the customer is used, since Update and the route methods rely on the
    /// components and route set here.
    /// </summary>
    public void CreateCustomer()
    {
        // Colors are picked first because InitializeSkin, CreateHair, CreateHat and CreateGlasses
        // only read these fields.
        skinColor = skinColors[Random.Range(0, skinColors.Count)];
        hairColor = hairColors[Random.Range(0, hairColors.Count)];
        hatColor = hatsColors[Random.Range(0, hatsColors.Count)];
        glassColor = glassesColors[Random.Range(0, glassesColors.Count)];
        shoeColor = shoeColors[Random.Range(0, shoeColors.Count)];

        dressParts = new Dictionary<string, GameObject>();

        dressParts = new Dictionary<string, GameObject>();
        dressParts.Add("DressTop", dressTopHolder);
        dressParts.Add("DressBottom", dressBottomHolder);
        dressParts.Add("DressBelt", dressBeltHolder);
        dressParts.Add("SleeveLeft", dressLSleeveHolder);
        dressParts.Add("SleeveRight", dressRSleeveHolder);
        dressParts.Add("RHand", rightHand);
        dressParts.Add("LHand", leftHand);

        // Standard outfit drawn from the global list; it is also what the customer changes back
        // into.
        defaultClothes = GlobalVariables.listOfStandardClothes[Random.Range(0, GlobalVariables.listOfStandardClothes.Count)];

        SetClothOrderToParts(dressParts, defaultClothes);

        // Components are cached before CretePath and LookNextElement, which call ShowNeeds
        // (needsAnimator) and set the agent destination.
        custumerMover = transform.GetComponent<HumanMoveManager>();
        customer = transform.GetComponent<NavMeshAgent>();
        emojiAnimator = transform.Find("Emoji").GetComponent<Animator>();
        needsAnimator = transform.Find("Needs").GetComponent<Animator>();

        // Float Random.Range includes both ends, so the walking speed is somewhere from 0.6 to
        // 0.8.
        customer.speed = Random.Range(0.6f, 0.8f);
        customer.enabled = true;

        listOfHouseElements = new List<ElementObject>();    



        
		// Builds the route, then makes its first entry the target; an empty route sends the
		// customer straight to a door.
		CretePath ();
        	LookNextElement ();
        
       
 
        // CreateHair runs before CreateHat because the hat check reads the hair type and piece
        // count set by CreateHair.
        InitializeSkin();
        CreateHair();
        CreateHat();
        CreateGlasses();

      



    }


    /// <summary>
    /// With a 50% chance, activates one random glasses child and tints its frame.
    /// </summary>
    void CreateGlasses()
    {
        // Integer Random.Range excludes the upper bound, so this yields 0 or 1.
        if (Random.Range(0, 2) == 0)
        {
            int glassesIndex = Random.Range(0, rootOfGlasses.transform.childCount);
            GameObject glasses = rootOfGlasses.transform.GetChild(glassesIndex).gameObject;
            glasses.SetActive(true);
            // Reading materials gives per-renderer copies; storing them back as sharedMaterials
            // means the tint below changes only this customer's glasses.
            glasses.GetComponent<SkinnedMeshRenderer>().sharedMaterials = glasses.GetComponent<SkinnedMeshRenderer>().materials;
            Material frameGlass = null;
            // The last material whose name equals "FrameGlass" gets glassColor; with no match the
            // glasses keep their original colors.
            foreach (Material gMat in glasses.GetComponent<SkinnedMeshRenderer>().sharedMaterials)
            {
                if (gMat.name == "FrameGlass")
                {
                    frameGlass = gMat;
                }
            }
            if (frameGlass != null)
            {
                frameGlass.SetColor("_Color", glassColor);
            }
        }

    }
    /// <summary>
    /// With a 50% chance, activates one random hat tinted with hatColor, but only for Short or
    /// Bangs hair made of a single piece; for example, Bangs that also drew the optional fringe
    /// piece has two pieces and gets no hat.
    /// </summary>
    void CreateHat()
    {
        if (Random.Range(0, 2) == 0)
        {
            if (hair == HairType.Short || hair == HairType.Bangs)
            {
                if (hairObjects.Count == 1)
                {
                    int hatIndex = Random.Range(0, rootToHats.transform.childCount);
                    GameObject hat = rootToHats.transform.GetChild(hatIndex).gameObject;
                    hat.SetActive(true);
                    // The renderer's own material copy becomes its shared material, so the tint
                    // affects only this hat.
                    hat.GetComponent<SkinnedMeshRenderer>().sharedMaterial = hat.GetComponent<SkinnedMeshRenderer>().material;
                    hat.GetComponent<SkinnedMeshRenderer>().sharedMaterial.SetColor("_Color", hatColor);
                }
            }
        }

    }

    /// <summary>
    /// Picks one of the first three HairType values and activates the matching pieces, then gives
    /// every piece one shared hair material tinted with hairColor.
    /// </summary>
    void CreateHair()
    {
        hairObjects = new List<GameObject>();

        // Integer Random.Range(0, 3) yields 0, 1 or 2.
        hair = (HairType)Random.Range(0, 3);
        int index = 0;
        GameObject gO = null;
        switch (hair)
        {
            case HairType.Bangs:
                // Bangs always has one piece from "MastHave" and, on a coin flip, a second from
                // "Bangs".
                Transform root = rootOfHair.transform.Find("Bangs").transform;
                index = Random.Range(0, root.Find("MastHave").childCount);
                gO = root.Find("MastHave").GetChild(index).gameObject;
                gO.SetActive(true);
                hairObjects.Add(gO);
                if (Random.Range(0, 2) == 0)
                {
                    index = Random.Range(0, root.Find("Bangs").childCount);
                    gO = root.Find("Bangs").GetChild(index).gameObject;
                    gO.SetActive(true);
                    hairObjects.Add(gO);
                }
                break;
            case HairType.Ponytail:
                // Ponytail parts are matched by the last character of their names: once a Back
                // piece is chosen, every Base child ending in the same character is shown, and on
                // a coin flip one matching Front child is shown too. Example: a Back piece whose
                // name ends in 2 enables all Base children ending in 2.
                Transform back = rootOfHair.transform.Find("Ponytail").transform.Find("Back").transform;
                Transform baseP = rootOfHair.transform.Find("Ponytail").transform.Find("Base").transform;
                Transform front = rootOfHair.transform.Find("Ponytail").transform.Find("Front").transform;
                index = Random.Range(0, back.childCount);
                gO = back.GetChild(index).gameObject;
                gO.SetActive(true);
                hairObjects.Add(gO);
                char lastChar = gO.name[gO.name.Length - 1];
                foreach (Transform t in baseP)
                {
                    if (lastChar == t.name[t.name.Length - 1])
                    {
                        gO = t.gameObject;
                        gO.SetActive(true);
                        hairObjects.Add(gO);
                    }

                }
                if (Random.Range(0, 2) == 0)
                {
                    List<GameObject> listOfFrontGO = new List<GameObject>();
                    foreach (Transform t in front)
                    {
                        if (lastChar == t.name[t.name.Length - 1])
                        {
                            listOfFrontGO.Add(t.gameObject);
                        }

                    }
                    // Any matching front piece can be chosen; with none, the ponytail has no front.
                    if (listOfFrontGO.Count > 0)
                    {
                        gO = listOfFrontGO[Random.Range(0, listOfFrontGO.Count)];
                        gO.SetActive(true);
                        hairObjects.Add(gO);
                    }
                }

                break;
            case HairType.Short:
                Transform short_t = rootOfHair.transform.Find("Short").transform;
                index = Random.Range(0, short_t.childCount);
                gO = short_t.GetChild(index).gameObject;
                gO.SetActive(true);
                hairObjects.Add(gO);
                break;
        }



        // The last slot of the first piece whose material name contains "Hair" is found; the first
        // piece must have such a material for the tint step below.
        int materialIndex = -1;
        Material hairMaterial = null;
        for (int i = 0; i < hairObjects[0].GetComponent<SkinnedMeshRenderer>().sharedMaterials.Length; i++)
        {
            if (hairObjects[0].GetComponent<SkinnedMeshRenderer>().sharedMaterials[i].name.Contains("Hair"))
            {
                materialIndex = i;
            }
        }
        if (materialIndex != -1)
        {
            // Reading materials creates this renderer's own copy, so tinting it leaves the asset
            // and other customers unchanged.
            hairMaterial = hairObjects[0].GetComponent<SkinnedMeshRenderer>().materials[materialIndex];
        }
        hairMaterial.SetColor("_Color", hairColor);

        // Every "Hair" slot of every piece is replaced with that one copy, so all pieces share the
        // same tinted material.
        foreach (var hairItem in hairObjects)
        {
            Material[] arrayOfMaterial = hairItem.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            for (int i = 0; i < arrayOfMaterial.Length; i++)
            {
                if (arrayOfMaterial[i].name.Contains("Hair"))
                {
                    arrayOfMaterial[i] = hairMaterial;
                }
            }
            hairItem.GetComponent<SkinnedMeshRenderer>().sharedMaterials = arrayOfMaterial;
        }



    }
    /// <summary>
    /// Gives the body one skin color: a new material built from the "Skin" shader goes on both
    /// hands and on slot 1 of the dress top, sleeves and, when it has two submeshes, the bottom.
    /// Each of those renderers needs at least two material slots.
    /// </summary>
    void InitializeSkin()
    {
        skinMaterial = new Material(GlobalVariables.dicOfShaders["Skin"]);
        skinMaterial.SetColor("_Color", skinColor);

        rightHand.GetComponent<SkinnedMeshRenderer>().sharedMaterial = skinMaterial;
        leftHand.GetComponent<SkinnedMeshRenderer>().sharedMaterial = skinMaterial;

        Material[] sharedMat = dressTopHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        sharedMat[1] = skinMaterial;
        dressTopHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = sharedMat;

        // A bottom mesh with one submesh has no skin slot, so it is left alone.
        if (dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMesh.subMeshCount == 2)
        {

            sharedMat = dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            sharedMat[1] = skinMaterial;
            dressBottomHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = sharedMat;
        }

        sharedMat = dressLSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        sharedMat[1] = skinMaterial;
        dressLSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = sharedMat;

        sharedMat = dressRSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials;
        sharedMat[1] = skinMaterial;
        dressRSleeveHolder.GetComponent<SkinnedMeshRenderer>().sharedMaterials = sharedMat;

        // Slot 0 keeps the face's own material. Only slot 1 gets the tinted, per-renderer face
        // material.
        Material[] mats = new Material[2];
        mats[0] = face.GetComponent<SkinnedMeshRenderer>().sharedMaterial;
        mats[1] = face.GetComponent<SkinnedMeshRenderer>().material;
        mats[1].SetColor("_Color", skinColor);
        face.GetComponent<SkinnedMeshRenderer>().sharedMaterials = mats;


        // Shoes get a second skin material, which also sets "_Skin"; the shoe renderer needs at
        // least three slots, slot 0 skin and slot 2 tinted with shoeColor.
        Material[] shoesMats = rootOfShoes.GetComponent<SkinnedMeshRenderer>().materials;
        skinMaterial = new Material(GlobalVariables.dicOfShaders["Skin"]);
        skinMaterial.SetColor("_Skin", skinColor);
        skinMaterial.SetColor("_Color", skinColor);

        // This second material is kept so SetClothOrderToParts can restore skin on a two-submesh
        // bottom.
        originalSkin = skinMaterial;
        shoesMats[0] = skinMaterial;
        shoesMats[2].SetColor("_Color", shoeColor);


        rootOfShoes.GetComponent<SkinnedMeshRenderer>().sharedMaterials = shoesMats;
    }

    /// <summary>
    /// Hides every icon under Needs/Panel so that ShowNeeds can then show just one.
    /// </summary>
    void DisableAllNeeds()
    {
        foreach (Transform tObj in needsAnimator.transform.Find("Panel").transform)
        {
            tObj.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Builds the route by drawing random elements from
    /// SC.customersManger.listOfElementsForCustomers and marks which stop to buy at.
    /// </summary>
    void CretePath()
    {
        listOfHouseElements = new List<ElementObject>();

        if (Random.Range(1, 2) == 1)
        {
            // Number of draws, not of stops: duplicates are skipped, so draws of A, A, B give the
            // route [A, B].
            int min = CountOfVisitingPlaces();
            if (min > 0)
            {

                //Find all elements that can be used from creators
                listOfHouseElements = new List<ElementObject>();
                int countOfElements = SC.customersManger.listOfElementsForCustomers.Count;
                for (int i = 0; i < min; i++)
                {


                    ElementObject oE = SC.customersManger.listOfElementsForCustomers[Random.Range(0, countOfElements)];
                    if (!listOfHouseElements.Contains(oE))
                    {
                        listOfHouseElements.Add(oE);

                    }


                }
                // Stores the first stocked rack's index plus one; if no rack has clothes,
                // buyOnItem keeps its previous value, -1 by default.
                for (int i = 0; i < listOfHouseElements.Count; i++)
                {
                    if (listOfHouseElements[i].refToRackManager.countOfClothes > 0)
                    {
                        buyOnItem = i;
                        buyOnItem++;
                        break;
                    }
                }


                buying = true;
            }
            else
            {
                // With nothing to visit the route stays empty, so LookNextElement sends the
                // customer to a door.
                ShowNeeds("NO RACKS");
                buyOnItem = -1;
                buying = false;
            }
        }
        else
        {
            buyOnItem = -1;
           
            buying = false;
        }

    }

    /// <summary>
    /// Returns how many random draws CretePath makes.
    /// </summary>
    int CountOfVisitingPlaces()
    {
        int minVisitingPlaces = 0;
        //if count visiting place is smaller then maxVisitingPlaces and max count not 0 create random visiting count
        if (SC.customersManger.listOfElementsForCustomers.Count < SC.customersManger.maxVisitingPlaces)
        {
            if (SC.customersManger.listOfElementsForCustomers.Count != 0)
            {
                // The upper bound is exclusive, so with 4 elements this gives 2 to 4; with 1
                // element Range(2, 2) returns 2, and both draws hit the same element, giving a
                // one-stop route.
                minVisitingPlaces = Random.Range(2, SC.customersManger.listOfElementsForCustomers.Count + 1);
            }

        }
        else
        {// else set count of visiting places
            // Also returns 0 when both the list and maxVisitingPlaces are 0, which leads CretePath
            // to the "NO RACKS" branch.
            minVisitingPlaces = SC.customersManger.maxVisitingPlaces;
        }
        return minVisitingPlaces;
    }
    /// <summary>
    /// Walks every descendant of root depth-first, not root itself, and puts mat into every slot of
    /// each SkinnedMeshRenderer found.
    /// </summary>
    void InstantiateMaterialsRec(Transform root, Material mat)
    {
        foreach (Transform t in root.transform)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = t.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                Material[] materials = skinnedMeshRenderer.sharedMaterials;

                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = mat;
                }

                // Assigning through materials rather than sharedMaterials makes the renderer hold
                // its own instances.
                skinnedMeshRenderer.materials = materials;
            }
            InstantiateMaterialsRec(t, mat);
        }

    }

    /// <summary>
    /// Tints the whole customer by setting "_Color" on every material below the agent's transform.
    /// </summary>
    void SetColor(Color col)
    {
        SetColorToCustomer(customer.transform, col);
    }

    /// <summary>
    /// Recurses through all descendants; since it edits shared materials, every other renderer
    /// using the same material changes too.
    /// </summary>
    void SetColorToCustomer(Transform root, Color col)
    {
        foreach (Transform t in root.transform)
        {
            SkinnedMeshRenderer skinnedMeshRenderer = t.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                for (int i = 0; i < skinnedMeshRenderer.sharedMaterials.Length; i++)
                {
                    skinnedMeshRenderer.sharedMaterials[i].SetColor("_Color", col);
                }
            }
            SetColorToCustomer(t, col);
        }
    }

    /// <summary>
    /// Both icons are hidden before one is turned on, so only Happy or Angry shows; Emoji/Panel
    /// must hold children named "Happy" and "Angry".
    /// </summary>
    public void ShowEmoji(bool happy)
    {
        emojiAnimator.transform.Find("Panel").Find("Happy").gameObject.SetActive(false);
        emojiAnimator.transform.Find("Panel").Find("Angry").gameObject.SetActive(false);
        emojiAnimator.gameObject.SetActive(true);

        if (happy)
        {
            emojiAnimator.transform.Find("Panel").Find("Happy").gameObject.SetActive(true);
        }
        else
        {
            emojiAnimator.transform.Find("Panel").Find("Angry").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Shows the need icon named by what, plus an angry emoji and a message through
    /// SC.customersManger. Calls made within 2 seconds of an accepted one are dropped entirely,
    /// message included. Example: "Jammed" at t=0 is shown, "Empty" at t=1 is ignored, and another
    /// call at t=2.5 is accepted.
    /// </summary>
    public void ShowNeeds(string what)
    {
        if (enableNeedsToShow)
        {
            enableNeedsToShow = false;
            DisableAllNeeds();
            // Needs/Panel must contain a child with exactly this name.
            needsAnimator.transform.Find("Panel").Find(what).gameObject.SetActive(true);

          

            // For "Empty", "Jammed" and "DontLike" the icon is switched on, but the Needs object
            // itself is not activated here.
            if (what != "Empty" && what != "Jammed" && what != "DontLike")
            {
                needsAnimator.gameObject.SetActive(true);
            }
            ShowEmoji(false);
            SC.customersManger.ShowMessage(what); 
            StartCoroutine(EnableShowingNeeds(2f));
        }
    }

    /// <summary>
    /// Reopens the ShowNeeds gate after the delay.
    /// </summary>
    IEnumerator EnableShowingNeeds(float sec)
    {
        yield return new WaitForSeconds(sec);
        enableNeedsToShow = true;
    }

    /// <summary>
    /// Wakes at most one other customer waiting on this customer's goToElement: the first match in
    /// createdCustomers gets its wait cleared and starts moving again. Nothing happens when
    /// goToElement is null.
    /// </summary>
    void ContinueMoveingCustomersThatWaiting()
    {
        bool found = false;
        if (goToElement != null)
        {
            foreach (GameObject c in SC.customersManger.createdCustomers)
            {
                if (found == false)
                {
                    if (c.GetInstanceID() != this.gameObject.GetInstanceID())
                    {
                        if (c.GetComponent<CustomerManager>() != null)
                        {
                            if (c.GetComponent<CustomerManager>().waitOnElement != null)
                            {
                                if (c.GetComponent<CustomerManager>().waitOnElement == goToElement)
                                {
                                    c.GetComponent<CustomerManager>().moveCustomerToObj = true;
                                    c.GetComponent<CustomerManager>().waitOnElement = null;
                                    found = true;
                                }
                            }
                        }
                    }
                }
            }
        }


    }
    void ClickeOnCustomer()
    {
    }

    // Update is called once per frame
    void Update()
    {
        ClickeOnCustomer();

        // The bag is kept upright and turned only around the vertical axis to the right hand's
        // yaw.
        if (bag.activeSelf)
        {
            bag.transform.up = Vector3.up;
            bag.transform.Rotate(0f, custumerMover.rightHendCloth.eulerAngles.y, 0f);
        }
        //Set up time information
        if (Vector3.Distance(previousPos, transform.position) < 1f)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            currentTime = 0f;
        }
        previousPos = transform.position;

        //Set up time distance information
        distance = Vector3.Distance(transform.position, moveToPos);

        //if customer has set destination to move
        if (moveCustomerToObj)
        {
            //check if customer reach destination. distance is small then maximum tolorated distance.
            if (distance < 1.5f)
            {
                if (addedInQueue == false) //if element where customer is going is cashregister or others to work
                {
                    if (goToElement != null)
                    {
                        if (goToElement.refToQueueManager != null)//check if them to belong queue. if they belongs add customer to queue
                        {
                            // ContainsCustomer prevents a second insert; SetCustomerToQueue
                            // reports whether the queue accepted the customer.
                            refToQueueManager = goToElement.refToQueueManager;
                            if (refToQueueManager.ContainsCustomer(this) == true)
                            {
                                addedInQueue = true;
                            }
                            else
                            {
                                addedInQueue = refToQueueManager.SetCustomerToQueue(this);
                            }
                            // A register that refuses the customer sends them to a dressing room
                            // if they wear the order, or else resets the route to the purchase
                            // rack.
                            if (goToElement.cashRegister)
                            {
                                Debug.Log("CAHS REGISTER " + addedInQueue);
                                if (!addedInQueue)
                                {
                                    if (clothesOnCustomer)
                                    {
                                        //if he has clothes on him he goes to dressroom
                                        SetDressingRoom();
                                        LookNextElement();
                                    }
                                    else
                                    {
                                        //if not he goes to anouter element
                                        ResetCustomer();
                                        LookNextElement();
                                    }
                                }
                            }
							
								
                            // Leaves the customer flagged to move; on a later frame with
                            // addedInQueue true this block is skipped and the arrival steps below
                            // run. A non-register element that refuses is retried every frame
                            // while the customer is within 1.5.
                            return;
                        }
                    }
                    // Reached for elements without a queue manager, and for the exit, where
                    // goToElement is null.
                    refToQueueManager = null;
                    addedInQueue = false;
                }
                // Hiding the spot while it is occupied keeps FindNearestPositionForElement from
                // giving it to someone else.
                if (goToElement != null)
                {
                    EnableRefToHumanPos(false);
                }

                custumerMover.Move(Vector3.zero);
                moveCustomerToObj = false;

                // Runs once per arrival, because moveCustomerToObj has just been set false.
                StartCoroutine(FinishLooking());

                //exit of boutique
                if (goToElement == null)
                {
                    SC.customersManger.RemoveCreatedCustomers(this.gameObject.name);
                    Destroy(this.gameObject);
                }
                // The look-at rotation is built once per leg; LookNextElement clears the flag for
                // the next leg.
                if (custumerMover.createdLookAtRotation == false)
                {
                    custumerMover.CreateRotation();
                }
                if (goToElement != null)
                {
                    custumerMover.lookAtPosition = true;
                }

            }
            else //the customer needs to move
            {
                //if  refToHumanPos contains referecn to human position on queue set it to null
                if (goToElement == null)
                {
                    refToHumanPos = null;
                }

                custumerMover.lookAtPosition = false;
                bool foundNearestPos = false;
                if (goToElement != null)
                {
                    // Within 15 units of a target it has not queued for, the customer searches
                    // each frame for a free standing spot, which can redirect moveToPos.
                    if (!addedInQueue && distance < 15f)
                    {
                        if (waitOnElement == null)
                        {
                            foundNearestPos = FindNearestPositionForElement(goToElement);
                            moveCustomerToObj = true;
                        }
                    }
                }
                if (goToElement != null)
                {
                    // Dressing rooms, registers and mirrors must have a queue manager here; if it
                    // is full and the customer is within 20 units, they stop where they are and
                    // wait.
                    if (goToElement.dressingRoom || goToElement.cashRegister || goToElement.mirror)
                    {
                        if (goToElement.refToQueueManager.full)
                        {
                            if (distance < 20f && addedInQueue == false)
                            {
                                waitOnElement = goToElement;
                                customer.destination = transform.position;
                                moveCustomerToObj = false;
                                return;
                            }
                        }
                    }
                }

                if (goToElement != null)
                {
                    // A customer coming back to their purchase rack with no free spot within 20
                    // units waits there as well.
                    if (goToElement.rackForDresses)
                    {
                        if (distance < 20f)
                        {
                            if (goToElement == elemtToBuyFrom)
                            {
                                if (foundNearestPos == false)
                                {
                                    waitOnElement = goToElement;
                                    customer.destination = transform.position;
                                    moveCustomerToObj = false;
                                    return;
                                }
                            }
                        }
                    }
                }




                // With at most one customer waiting on the element everyone walks; otherwise the
                // customer at wait index 0 gets no velocity this frame and the rest move on.
                if (SC.customersManger.CountOfCustomerWaitingOnEl(goToElement) <= 1)
                {
                    waitOnElement = null;
                    customer.destination = moveToPos;
                    custumerMover.Move(customer.desiredVelocity);
                }
                else
                {
                    if (SC.customersManger.IndexOfCustomerThatWait(this, goToElement) > 0)
                    {
                        waitOnElement = null;
                        customer.destination = moveToPos;
                        custumerMover.Move(customer.desiredVelocity);
                    }
                }


            }
        }
        else
        {

            custumerMover.Move(Vector3.zero);
        }
    }

    /// <summary>
    /// Reserves a standing spot at element and points the agent at it, returning whether one was
    /// found.
    /// </summary>
    public bool FindNearestPositionForElement(ElementObject element)
    {
        bool found = false;
        if (element != null)
        {
            // The customer's own reservation is cleared first so their current spot counts as
            // free; it is restored below if the search fails.
            GameObject refToHumanPosCopy = refToHumanPos;
            refToHumanPos = null;
            Vector3 newElPos = element.refToModel.transform.position;
            if (element.positionForHuman != null)
            {
                if (element.positionForHuman.Count != 0)
                {
                    bool freepositionFound = false;
                    int indexForTheMostFreePosition = -1;
                    // First pass: the last active spot not held by any customer. Second pass: any
                    // active spot marked in freePositionForHuman that is closer. Example: P0 2
                    // units away and P1 6 away, both free, give P1 first and then P0.
                    for (int i = 0; i < element.positionForHuman.Count; i++)
                    {
                        if (element.positionForHuman[i].activeSelf == true)
                        {
                            if (SC.customersManger.IsCustomerHasRefToHumanPos(element.positionForHuman[i]) == false)
                            {
                                indexForTheMostFreePosition = i;
                                freepositionFound = true;
                            }
                        }
                    }
                    if (freepositionFound)
                    {
                        newElPos = element.positionForHuman[indexForTheMostFreePosition].transform.position;
                        refToHumanPos = element.positionForHuman[indexForTheMostFreePosition];
                        found = true;
                        float min = Vector3.Distance(element.positionForHuman[indexForTheMostFreePosition].transform.position, customer.transform.position);

                        //Find closest pos to customer
                        for (int i = 0; i < element.positionForHuman.Count; i++)
                        {
                            if (element.positionForHuman[i].activeSelf == true)
                            {
                                if (element.freePositionForHuman[i] == true)
                                {
                                    float distance = Vector3.Distance(element.positionForHuman[i].transform.position, customer.transform.position);
                                    if (distance < min)
                                    {
                                        newElPos = element.positionForHuman[i].transform.position;
                                        min = distance;
                                        refToHumanPos = element.positionForHuman[i];
                                    }
                                }
                            }
                        }
                    }

                }
            }
            if (found == true)
            {
                moveToPos = newElPos;
                customer.destination = moveToPos;
                custumerMover.LookAtObject(refToHumanPos, true);
   
            }
            else
            {
				refToHumanPos = refToHumanPosCopy;

                // At a rack the customer is not buying from, a failed search drops the route and
                // moves on.
                if (goToElement.rackForDresses)
                {
                    if (elemtToBuyFrom == null)
                    {
                        ResetCustomer();
                        LookNextElement();


                    }
                }

                // Shown whenever no spot was found, subject to the 2-second gate.
                ShowNeeds("Jammed");
            }
        }
        return found;
    }

    /// <summary>
    /// Handles the stay at an element, then picks where to go next; it snaps the customer onto
    /// moveToPos and waits the element's wait time, or 4 seconds without an element.
    /// </summary>
    IEnumerator FinishLooking()
    {
        float sec = 4f;
        transform.position = moveToPos;
        looking = true;

        if (goToElement != null)
        {
            sec = goToElement.wait;
        }
        if (goToElement != null)
        {
            if (goToElement.rackForDresses)
            {
                // An empty rack shortens the stay to 0.5 seconds and shows "Empty".
                if (goToElement.refToRackManager.countOfClothes == 0)
                {
                    sec = 0.5f;

                    ShowNeeds("Empty");
                }
            }
        }


        //if Custoer arrives to location and he wait in row.
        if (addedInQueue)
        {

            if (refToQueueManager != null)
            {
                //check if he is the first in queue

                if (currentPosInQueue == 0)
                {

                    if (goToElement != null)
                    {
                        if (goToElement.dressingRoom)
                        {
                            // Entering a dressing room without the order on hides the cloth held
                            // in hand.
                            if (!clothesOnCustomer)
                            {
                                custumerMover.ShowCloth(false);
                            }
                        }
                    }

                    //Wait on cashregister while create order
                    yield return new WaitForSeconds(sec);

                    //Remove customer from queue and reset some variables
                    if (goToElement != null)
                    {
                        // Dressing rooms keep the customer queued; FinishedWithDressingRoom
                        // removes them after deciding where to go next.
                        if (!goToElement.dressingRoom)
                        {
                            RemoveCustomerFromRow();
                        }
                    }

                    if (goToElement != null)
                    {
                        if (goToElement.cashRegister)
                        {

                            FinishedWithCashRegister();
                        }
                        else if (goToElement.mirror)
                        {
                            FinishWithMirror();
                        }
                        else if (goToElement.dressingRoom)
                        {
                            FinishedWithDressingRoom();
                        }
                    }
                }
            }

        }
        else
        {


            // With a purchase rack already chosen, every other stop is skipped: at the purchase
            // rack (same id) a picking animation plays and the order goes back to the rack;
            // anywhere else the route is dropped and FinishWithRack picks a dressing room or
            // register.
            if (elemtToBuyFrom != null)
            {
                yield return new WaitForSeconds(1f);


                buyOnItem--;
                if (goToElement != null)
                {
                    if (elemtToBuyFrom.id == goToElement.id)
                    {
						GetComponent<Animator>().SetLayerWeight(1,1f);
						Debug.Log("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");	
						GetComponent<Animator> ().SetBool ("PickClothes", false);
                        
                         // Waits frame by frame until FinishPicking is called, then resets the
                         // flag for the next pick.
                         while (!finishPicking)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        finishPicking = false;    
                        elemtToBuyFrom.refToRackManager.SetOrderToRack(buyFromOrder, 1);
                        elemtToBuyFrom.ShowRackPanel();
                    }
                    else
                    {

                        listOfHouseElements.Clear();
                        FinishWithRack();
                    }
                }
            }
            else
            {
                // Each rack visited without a purchase rack counts down toward the one chosen in
                // CretePath.
                buyOnItem--;
                if (goToElement != null)
                {
                    tryClothes = goToElement.refToRackManager.countOfClothes > 0;


                    //SetLayer
                    if (tryClothes)
                    {

                        if (goToElement.rackForDresses)
                        {
							GetComponent<Animator>().SetLayerWeight(1,1f);
							GetComponent<Animator> ().SetBool ("StartPicking", true);
                        }
                    }
                }

                yield return new WaitForSeconds(sec);

				// goToElement is dereferenced here without a check, so this branch relies on a
				// non-null target.
				ClothesOrder lastOrder = null;
                lastOrder = goToElement.refToRackManager.currentOrder;



                // At the target, with clothes still there, one cloth is taken from the rack and
                // put in the hand, then the picking animation must finish.
                if (buyOnItem == 0 && goToElement != null)
                {
                    if (goToElement.refToRackManager.countOfClothes > 0)
                    {
                        if (tryClothes)
                        {
							
                            goToElement.refToRackManager.RemoveCloth();
                            custumerMover.SetCloth(goToElement.refToRackManager.refToLastCloth, true);
                            while (!finishPicking)
                            {
                                yield return new WaitForEndOfFrame();
                            }
                            finishPicking = false;
                            goToElement.ShowRackPanel();
                        }
                        else
                        {
                            ShowNeeds("Empty");
                            ResetCustomer();
                        }

                    }
                    else // if he hasn't set destination to next element or to go outside of shop
                    {
                        ShowNeeds("Empty");
                        ResetCustomer();
                    }
                }
                else if (buyOnItem < 0) // the chosen rack was passed or none had clothes; an empty rack before the chosen one is passed by
                {
                    GetComponent<Animator>().SetLayerWeight(1, 0f);
                    ShowNeeds("Empty");
                    ResetCustomer();

                    tryClothes = false;
                }

                // The rack's order is copied into a new ClothesOrder, so later changes to the
                // rack's order do not alter what the customer buys.
                if (tryClothes == true)
                { 
                    if (buyFromOrder == null)
                    {
                        if (goToElement.refToRackManager != null)
                        { 

                            buyFromOrder = new ClothesOrder();
                            buyFromOrder.SetValues(lastOrder);
                            elemtToBuyFrom = goToElement;
                        }
                    }

                    FinishWithRack();
                }
            }
          

            // Frees the standing spot before the next element is chosen.
            EnableRefToHumanPos(true);

            looking = false;
            LookNextElement();

        }
    }

    /// <summary>
    /// Runs only when the route is empty: on a coin flip it queues a dressing room, or a register.
    /// FinishLooking's LookNextElement then heads for it.
    /// </summary>
    void FinishWithRack()
    {
        if (listOfHouseElements.Count == 0)
        {
            int whereToGo = Random.Range(0, 2);
            if (whereToGo != 0)
            {
                if (SC.customersManger.listOfDressingRooms.Count > 0)
                {
                    SetDressingRoom();
                }
                else
                {
                    // With no dressing rooms, the customer complains and falls back to the
                    // purchase rack.
                    ShowNeeds("DressingRoom");
                    ResetCustomer();
                }
            }
            else
            {
                SetCashRegister();
            }

           
        }
    }

    /// <summary>
    /// Public signal that ends the wait loops in FinishLooking; each pick needs its own call.
    /// </summary>
    public void FinishPicking()
    {
        Debug.Log("FinishPicking");
        finishPicking = true;
    }

    /// <summary>
    /// After the mirror, goes to a register if there is one, otherwise back to a dressing room.
    /// </summary>
    void FinishWithMirror()
    {
        if (goToElement != null)
        {
            if (goToElement.mirror)
            {
                loockedOnMirror = true;
                if (SC.customersManger.listOfCashRegisters.Count != 0)
                {
                    SetCashRegister();
                    LookNextElement();
                }
                else
                {
                    SetDressingRoom();
                    LookNextElement();
                }
            }
        }
    }

    /// <summary>
    /// Sells buyFromOrder at the current register. With no order it returns without choosing a next
    /// element.
    /// </summary>
    void FinishedWithCashRegister()
    {
        if (goToElement.cashRegister)
        {
            if (buyFromOrder != null)
            {
                ShowEmoji(true);
                //Buy cloth and instantiate bag to particles layer
                SC.houseManager.SellCloth(buyFromOrder, goToElement);
                // When the sale emptied the rack, the order is taken off the show windows.
                if(elemtToBuyFrom.refToRackManager != null)
                {
                    if (elemtToBuyFrom.refToRackManager.countOfClothes == 0)
                    {
                        elemtToBuyFrom.refToRackManager.RemoveOrderFromShowWindows(buyFromOrder);
                    }
                }            
                SC.particleManager.LerpParticle(needsAnimator.transform, SC.cameraManager.endHolderForExp, "Exp", buyFromOrder.itemSellExp);

      

                // A customer wearing the order gets no bag; otherwise the held cloth is hidden and
                // a bag with the store's material goes into the right hand.
                if (!clothesOnCustomer)
                {
                    if (custumerMover.currentCloth != null)
                    {
                        custumerMover.currentCloth.gameObject.SetActive(false);
                    }
                    bag.transform.SetParent(custumerMover.rightHendCloth);
                    bag.transform.localPosition = Vector3.zero;
                    bag.SetActive(true);
                    bag.transform.GetChild(0).GetComponent<MeshRenderer>().material = SC.storageManager.listOfBagsMaterials[buyFromOrder.idOfStore];
                    custumerMover.ChangeLayerFromPickingToRightHand(true);
                }

                if (elemtToBuyFrom != null)
                {
                    // The rack's order is cleared only if the rack is empty and no other customer
                    // still holds that order.
                    if (elemtToBuyFrom.refToRackManager.countOfClothes == 0 && SC.customersManger.IsCustomerHaveClothes(buyFromOrder, this) == false)
                    {
                        elemtToBuyFrom.refToRackManager.currentOrder = null;
                    }
                }
                buyFromOrder = null;
                LookNextElement();
            }



        }
    }

    /// <summary>
    /// Puts the order on the customer if they are not wearing it yet, then decides where to go
    /// next. After a mirror visit they always change back and return to the purchase rack;
    /// otherwise a coin flip sends them to a register or a mirror, changing back when neither
    /// exists.
    /// </summary>
    void FinishedWithDressingRoom()
    {
        if (goToElement != null)
        {
            if (goToElement.dressingRoom)
            {
                if (!clothesOnCustomer)
                {
                    SetClothOrderToParts(dressParts, buyFromOrder);
                    // Weight 0 turns off animator layer 1 while the order is worn; changing back
                    // sets it to 1 again.
                    GetComponent<Animator>().SetLayerWeight(1, 0f);
                }
                if (loockedOnMirror)
                {
                    RemoveCustomerFromRow();
                 


                    //GoBack
                    if (SC.customersManger.listOfCashRegisters.Count == 0)
                    {
                        ShowNeeds("CashRegister");
                    }
                    ResetCustomer();
                    clothesOnCustomer = false;

                    //Change material back to skin
                    //Renew clothes on avatar
                    custumerMover.ShowCloth(true);
                    SetClothOrderToParts(dressParts, defaultClothes);
                    GetComponent<Animator>().SetLayerWeight(1, 1f);
                    LookNextElement();

                }
                else
                {
                    RemoveCustomerFromRow();
                    // The queue was left just above, so the RemoveCustomerFromRow inside
                    // GoToMirror finds no queue and does nothing.
                    int whereToGoFromDressingRoom = Random.Range(0, 2);
                    if (whereToGoFromDressingRoom == 0)
                    {
                        if (SC.customersManger.listOfCashRegisters.Count > 0)
                        {
                            GoToCashRegister();
                            LookNextElement();
                        }
                        else
                        {
                            ShowNeeds("CashRegister");
                            ResetCustomer();
                            clothesOnCustomer = false;

                            //Change material back to skin
                            //Renew clothes on avatar
                            custumerMover.ShowCloth(true);
                            SetClothOrderToParts(dressParts, defaultClothes);
                            GetComponent<Animator>().SetLayerWeight(1, 1f);
                            LookNextElement();
                        }

                    }
                    else // go to mirror
                    {

                        if (SC.customersManger.listOfMirrors.Count > 0)
                        {
                            GoToMirror();
                            LookNextElement();
                        }
                        else
                        {
                            custumerMover.ShowCloth(true);
                            SetClothOrderToParts(dressParts, defaultClothes);
                            GetComponent<Animator>().SetLayerWeight(1, 1f);
                            ResetCustomer();
                            ShowNeeds("Mirror");
                            LookNextElement();
                        }

                    }
                }

            }
        }

    }

    /// <summary>
    /// After the house manager dresses the parts, the bottom's slots are made to match its mesh:
    /// one submesh keeps only slot 0, two submeshes get slot 0 plus originalSkin.
    /// </summary>
    void SetClothOrderToParts(Dictionary<string, GameObject> dicOfParts, ClothesOrder order)
    {
        SC.houseManager.SetClothOrderToParts(dicOfParts, order);

        if (dicOfParts["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMesh.subMeshCount == 1)
        {
            Material[] materials = dicOfParts["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            Material[] newMat = new Material[1];
            newMat[0] = materials[0];
            dicOfParts["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials = newMat;
        }
        else
        {
            Material[] materials = dicOfParts["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials;
            Material[] newMat = new Material[2];
            newMat[0] = materials[0];
            newMat[1] = originalSkin;
            dicOfParts["DressBottom"].GetComponent<SkinnedMeshRenderer>().sharedMaterials = newMat;
        }
    }

    /// <summary>
    /// A customer already wearing the order gives up: they change back, reset the route to the
    /// purchase rack and move on; otherwise they are marked as wearing it and sent to a register.
    /// </summary>
    void GoToCashRegister()
    {
       
        if (clothesOnCustomer)
        {
            RemoveCustomerFromRow();

            ShowNeeds("CashRegister");
            custumerMover.ShowCloth(true);
            SetClothOrderToParts(dressParts, defaultClothes);
            ResetCustomer();
            clothesOnCustomer = false;
            LookNextElement();
        }
        else
        {
            clothesOnCustomer = true;
            SetCashRegister();
        }
    }

    /// <summary>
    /// A customer already wearing the order goes back to a dressing room; otherwise they leave
    /// their queue, are marked as wearing it and are sent to a mirror.
    /// </summary>
    void GoToMirror()
    {
        if (clothesOnCustomer)
        {
            SetDressingRoom();
        }
        else
        {
            RemoveCustomerFromRow();
            clothesOnCustomer = true;
            SetMirror();
        }
    }

    /// <summary>
    /// Order matters: the waiting customer is woken while goToElement still names this element, and
    /// the queue reference is dropped last. Without a queue manager nothing changes.
    /// </summary>
    void RemoveCustomerFromRow()
    {
        if (refToQueueManager != null)
        {
            refToQueueManager.RemoveCustomerFromQueue(this);
            addedInQueue = false;
            currentPosInQueue = -1;
            ContinueMoveingCustomersThatWaiting();
            refToQueueManager = null;
        }
    }

    //Function sets new position to go and eanables looking animation of customer
    public void SetRefToHumanPos(GameObject refToPos, int idOfCurrentPos)
    {
        // The previous spot is reactivated before being replaced; goToElement must be set, since
        // the customer is turned toward its model.
        currentTime = 0f;
        EnableRefToHumanPos(true);
        refToHumanPos = refToPos;
        moveToPos = refToHumanPos.transform.position;
        customer.SetDestination(moveToPos);
        custumerMover.LookAtObject(goToElement.refToModel, false);
        currentPosInQueue = idOfCurrentPos;

        moveCustomerToObj = true;
    }

    /// <summary>
    /// No-op when no spot is reserved.
    /// </summary>
    public void EnableRefToHumanPos(bool enable)
    {
        if (refToHumanPos != null)
        {
            refToHumanPos.SetActive(enable);
        }
    }
    /// <summary>
    /// Only with a reserved spot: re-issues the agent destination and sums the distance to the spot
    /// and to the element's model.
    /// </summary>
    public void UpdateRemainingDistance()
    {
        if (refToHumanPos != null)
        {
            customer.SetDestination(refToHumanPos.transform.position);
            remainingDistance = Vector3.Distance(refToHumanPos.transform.position, transform.position);
            if (goToElement != null)
            {
                remainingDistance += Vector3.Distance(goToElement.refToModel.transform.position, transform.position);
            }
        }
    }
    //reset to position before cashregister 
    public void ResetCustomer()
    {
        // Replaces the route with just the purchase rack, if any, and releases the standing spot;
        // refToQueueManager is left unchanged.
        Debug.Log("ResetCustomer");
        listOfHouseElements.Clear();
        if (elemtToBuyFrom != null)
        {
            listOfHouseElements.Add(elemtToBuyFrom);
        }
        addedInQueue = false;
        EnableRefToHumanPos(true);
        refToHumanPos = null;

    }
    //function set next destination to customer
    public void LookNextElement()
    {
        // Cleared so Update builds a fresh look-at rotation on the next arrival.
        custumerMover.createdLookAtRotation = false;
        //set destinatin of customer to cash registers
        if (listOfHouseElements.Count > 0)
        {
            addedInQueue = false;
            goToElement = listOfHouseElements[0];
            maxWaitTime = goToElement.wait;
            moveToPos = goToElement.refToModel.transform.position;
            customer.SetDestination(goToElement.refToModel.transform.position);
            refToQueueManager = goToElement.refToQueueManager;
            refToHumanPos = null;
            listOfHouseElements.RemoveAt(0);
            moveCustomerToObj = true;
        }
        else // if there isn't element in list set destination to door to buitique
        {
            ExitButique();
        }
    }


    /// <summary>
    /// Chooses a random door among the first floor's wall elements of category "Doors" and walks to
    /// its "StartPos" child, or to the spawn point if there are none. Setting goToElement to null
    /// is what makes Update destroy the customer on arrival.
    /// </summary>
    void ExitButique()
    {
        moveCustomerToObj = true;
        int chooseDoor = 0;
        List<ElementObject> listOfDoors = new List<ElementObject>();
        foreach (ElementObject item in GlobalVariables.house.listOfFloors[0].listOfWallElements)
        {
            if (item.category == "Doors")
            {
                listOfDoors.Add(item);
            }
        }

        int randDoor = Random.Range(0, listOfDoors.Count);

        if (listOfDoors.Count > 0)
        {
            moveToPos = listOfDoors[randDoor].refToModel.transform.Find("StartPos").transform.position;
        }
        else
        {
            moveToPos = SC.customersManger.refToSpawn.transform.position; ;
        }
        
        goToElement = null;
        refToQueueManager = null;
        customer.destination = moveToPos;
    }

    /// <summary>
    /// Replaces the route with one random dressing room; the caller must call LookNextElement to
    /// head there.
    /// </summary>
    public void SetDressingRoom()
    {
        Debug.Log("SetDressingRoom");
        if (SC.customersManger.listOfDressingRooms.Count != 0)
        {
            listOfHouseElements.Clear();
            ElementObject oE = new ElementObject();
            int randDressing = Random.Range(0, SC.customersManger.listOfDressingRooms.Count);
            oE = SC.customersManger.listOfDressingRooms[randDressing];
            if (oE != null)
            {
                listOfHouseElements.Add(oE);
            }
        }
        else
        {
            ShowNeeds("DressingRoom");
            ResetCustomer();
        }

    }

    /// <summary>
    /// Replaces the route with one random cash register, or complains and resets to the purchase
    /// rack when there are none.
    /// </summary>
    void SetCashRegister()
    {
        Debug.Log("SetCashRegister ");
        if (SC.customersManger.listOfCashRegisters.Count != 0)
        {


            listOfHouseElements.Clear();
            ElementObject oE = new ElementObject();
            oE = SC.customersManger.listOfCashRegisters[Random.Range(0, SC.customersManger.listOfCashRegisters.Count)];
            if (oE != null)
            {
                listOfHouseElements.Add(oE);
            }
        }
        else
        {
            ShowNeeds("CashRegister");
             ResetCustomer();
        }

    }

    /// <summary>
    /// Replaces the route with one random mirror; without mirrors a customer wearing the order goes
    /// back to a dressing room, and anyone else resets.
    /// </summary>
    void SetMirror()
    {
        Debug.Log("SetMirror");
        if (SC.customersManger.listOfMirrors.Count != 0)
        {
            listOfHouseElements.Clear();
            ElementObject oE = new ElementObject();
            int randDressing = Random.Range(0, SC.customersManger.listOfMirrors.Count);
            oE = SC.customersManger.listOfMirrors[randDressing];
            if (oE != null)
            {
                listOfHouseElements.Add(oE);
            }
        }
        else
        {
            ShowNeeds("Mirror");
            if (clothesOnCustomer)
            {
                SetDressingRoom();
            }
            else
            {
                ResetCustomer();
            }

        }
    }
}
