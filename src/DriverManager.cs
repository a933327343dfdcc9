/*
 * Drives a delivery worker through one errand: walk from the truck to a queued element, play the
 * unload animations, carry the box to a randomly chosen cash register, return to the truck's door,
 * then deactivate and send the truck back. SetOrderEndElement queues work and activates the
 * object, and OnEnable starts the walk toward the first queued element. Update runs a per-frame
 * state machine: while moveCustomerToObj is set it steers the NavMeshAgent's desired velocity
 * through HumanMoveManager, and within 3 units it turns toward the target, with getBox,
 * arriredToShelf and enterInTruck deciding what a finished turn means. A stall timer retargets the
 * first queued element when the body barely moves.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class DriverManager : MonoBehaviour
{
    private NavMeshAgent customer;
    public HumanMoveManager custumerMover;
    private ElementObject goToElement;
    /// <summary>
    /// While true, Update walks toward moveToPos and then turns in place; clearing it stops the
    /// body and lets the finished-phase branch run.
    /// </summary>
    private bool moveCustomerToObj = false;
    public Vector3 moveToPos;
    private GameObject refToHumanPos;

    public float distance;
    public bool moveing = false;

    /// <summary>
    /// previousPos and currentTime form the stall timer: currentTime grows while the body moves
    /// less than 0.1 units per frame and resets otherwise.
    /// </summary>
    Vector3 previousPos;
    public float maxNotMoveingTime;
    public float currentTime = 0;

    public float maxNotMoveingTimeInRadius;
    public float currentTimeInRadius = 0;

    public float radius;

    public float remainingDistance;

    /// <summary>
    /// Each new order adds one entry here and two to listOfElementsToSetOrder, its storage shelf
    /// and then its element, so the element list is twice as long.
    /// </summary>
    private List<ClothesOrder> listOfOrderToSet;
    private List<ElementObject> listOfElementsToSetOrder;

    public NavMeshObstacle obstacle;

    public TruckManager truck;

    private GameObject targetToFollow;

    public Animator driverAnimator;

    public GameObject getBoxObject;

    public int id;

    /// <summary>
    /// Phase flags reset in OnEnable: getBox while the box is still to be taken from the truck,
    /// arriredToShelf after the drop at the register, enterInTruck once the driver has turned at
    /// the door.
    /// </summary>
    private bool getBox = true;

    private bool arriredToShelf;

    private bool enterInTruck;

    // Initialization function (called from OnEnable)
    void Initialize()
    {
        Debug.Log("AwakeAwakeAwakeAwakeAwakeAwakeAwakeAwakeAwakeAwake");
        listOfOrderToSet = new List<ClothesOrder>();
        listOfElementsToSetOrder = new List<ElementObject>();
        custumerMover = GetComponent<HumanMoveManager>();

        customer = GetComponent<NavMeshAgent>();
        // With indexForIds at 3, id becomes 4 while the name uses the unincremented value,
        // Driver_3.
        id = SC.deliverManager.indexForIds;
        id++;
        name = "Driver_" + SC.deliverManager.indexForIds;
    }

    void OnEnable()
    {    
       
        // Orders queued by SetOrderEndElement before activation are kept; a driver activated
        // again starts with the flags of a new one.
        if(listOfElementsToSetOrder==null)
        {
            Initialize();
        }
        getBox = true;
        arriredToShelf = false;
        enterInTruck = false;
        MoveOrderToNextElement();
                        
    }

    /// <summary>
    /// Recursively replaces every material slot on each SkinnedMeshRenderer below root with mat;
    /// root's own renderer is not touched because only children are visited.
    /// </summary>
    private void InstantiateMaterialsRec(Transform root, Material mat)
    {
        foreach (Transform child in root.transform)
        {
            var skinnedMeshRenderer = child.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {
                Material[] newMats = skinnedMeshRenderer.sharedMaterials;

                for (int k = 0; k < newMats.Length; k++)
                {
                    newMats[k] = mat;
                }
                skinnedMeshRenderer.materials = newMats;
            }

            InstantiateMaterialsRec(child, mat);
        }
    }

    void SetColor(Color col)
    {
        SetColorToCustomer(customer.transform, col);
    }

    /// <summary>
    /// Writes _Color on the sharedMaterials of descendant renderers, so the change reaches every
    /// renderer that uses those same material assets, not only this driver.
    /// </summary>
    void SetColorToCustomer(Transform root, Color col)
    {
        foreach (Transform child in root.transform)
        {
            var skinnedMeshRenderer = child.GetComponent<SkinnedMeshRenderer>();
            if (skinnedMeshRenderer != null)
            {

                for (int k = 0; k < skinnedMeshRenderer.sharedMaterials.Length; k++)
                {
                    skinnedMeshRenderer.sharedMaterials[k].SetColor("_Color", col);
                }

            }

            SetColorToCustomer(child, col);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (targetToFollow != null)
        {
            // While a follow target is set, the driver is pinned to it each frame, so the stall
            // timer sees movement only when the target moves.
            transform.position = targetToFollow.transform.position;
        }
        if (Vector3.Distance(previousPos, transform.position) < 0.1f)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            currentTime = 0;
        }
        previousPos = transform.position;

        // Example: with maxNotMoveingTime 5, five seconds of standing still, including a long turn
        // at a target, retargets element 0 and skips the rest of this frame.
        if (currentTime > maxNotMoveingTime)
        {
            Debug.Log("CHANGE TO NEXT ELEMENT OBJECT");
            MoveOrderToNextElement();
            currentTime = 0;
            return;
        }


        distance = Vector3.Distance(transform.position, moveToPos);

        if (moveCustomerToObj)
        {
            // Within 3 units the agent is no longer steered; the body rotates toward the target
            // and the phase advances only once HumanMoveManager reports the rotation finished.
            if (Vector3.Distance(transform.position, moveToPos) < 3)
            {
                custumerMover.lookAtPosition = true;
                if (!custumerMover.createdLookAtRotation)
                {
                    custumerMover.CreateRotation();
                }
                custumerMover.Move(Vector3.zero);

                moveCustomerToObj = !custumerMover.finishRotation;
                if (!moveCustomerToObj)
                {
                    if (getBox)
                    {
                        driverAnimator.SetTrigger("RemoveOrder");
                        truck.GetComponent<Animator>().SetTrigger("RemoveOrder");
                    }
                    else
                    {
                        // The first finished turn after SetBoxToFreeStoragePlace is at the
                        // register: the box is dropped and goToElement cleared so the far branch
                        // stops retargeting it; the next finished turn, at the truck door, sets
                        // enterInTruck.
                        if (!arriredToShelf)
                        {
                            arriredToShelf = true;
                            moveCustomerToObj = false;
                            goToElement = null;
                            custumerMover.DeleteBox();
                        }
                        else
                        {
                            enterInTruck = true;
                        }
                    }
                }
            }
            else
            {

                moveing = true;
                custumerMover.lookAtPosition = false;
                // Re-picks the nearest free standing slot each frame; with goToElement null, as on
                // the way to the door, moveToPos is left as set.
                FindNearestPositionForElement(goToElement);
                customer.destination = moveToPos;
                custumerMover.Move(customer.desiredVelocity);

            }
        }
        else
        {
            custumerMover.Move(Vector3.zero);

            // enterInTruck is checked first, so after the door turn the driver disappears and the
            // truck leaves; otherwise a dropped box sends the driver toward the door, which sets
            // moveCustomerToObj again.
            if (enterInTruck)
            {
                gameObject.SetActive(false);
                truck.GoBack();
            }else
            if (arriredToShelf)
            {
                MoveToDoorPosition();
            }

        }

    }

    public void MoveToDoorPosition()
    {
        custumerMover.lookAtPosition = true;
        custumerMover.LookAtObject(truck.gameObject, true);
        MoveToPosition(truck.doorPositionForDriver);
    }

    public void MoveToStartPosition()
    {
        // Re-enables the agent before a destination is needed; the obstacle is switched on only
        // after the target is stored.
        customer.enabled = true;
        custumerMover.lookAtPosition = true;
        custumerMover.LookAtObject(truck.gameObject, true);
        MoveToPosition(truck.startDriverPosition);
        obstacle.enabled = true;
    }


    /// <summary>
    /// Only stores the target and starts walking; Update hands moveToPos to the agent each frame in
    /// its far branch.
    /// </summary>
    public void MoveToPosition(GameObject toPos)
    {
        moveToPos = toPos.transform.position;
        moveCustomerToObj = true;
    }

    public void SetOrderEndElement(ClothesOrder order, ElementObject element, ElementObject storageShelf)
    {
        SC.scrollManger.SelectOrderedClothes(order, false);
        if(listOfElementsToSetOrder==null)
        {
            Initialize();
        }

        // Orders are matched by id, so queuing the same order twice adds nothing, though the
        // object is still activated.
        bool added = false;
        int indexOfOrder = 0;
        int counter = 0;
        foreach (ClothesOrder queuedOrder in listOfOrderToSet)
        {
            if (queuedOrder.id == order.id)
            {
                indexOfOrder = counter;
                added = true;
            }
            counter++;
        }

        if (!added)
        {
            listOfElementsToSetOrder.Add(storageShelf);
            listOfElementsToSetOrder.Add(element);
            listOfOrderToSet.Add(order);
        }
        // Activating the object runs OnEnable, which starts the walk to the first queued element.
        gameObject.SetActive(true);
    }

    public void FollowTarget(GameObject target)
    {
        targetToFollow = target;
    }

    public void GetBoxFromTruck()
    {
        // The log reads the box's parent name, so getBoxObject must have a parent when this runs.
        Debug.Log("getBoxObject " + getBoxObject.transform.parent.name);
        custumerMover.SetBox(getBoxObject, false);
    }

    public void SetBoxToFreeStoragePlace()
    {
        getBox = false;
        // Random.Range with int bounds excludes the maximum, so any register index from 0 to
        // Count-1 can be chosen; the list must not be empty.
        goToElement = SC.storageManager.listOfCashRegisters[Random.Range(0, SC.storageManager.listOfCashRegisters.Count)];
        moveToPos = goToElement.refToModel.transform.position;
        customer.SetDestination(goToElement.refToModel.transform.position);
        moveCustomerToObj = true;
    }

    IEnumerator FinishLooking(float sec)
    {
        yield return new WaitForSeconds(sec);
    }

    private void MoveOrderToNextElement()
    {
        // Always takes index 0, which for the first queued order is its storage shelf; nothing
        // here removes entries, so repeated calls pick the same element.
        if (listOfElementsToSetOrder.Count > 0)
        {
            goToElement = listOfElementsToSetOrder[0];
            moveToPos = goToElement.refToModel.transform.position;
            customer.SetDestination(goToElement.refToModel.transform.position);
            moveCustomerToObj = true;
            gameObject.SetActive(true);
        }
    }

    private void ExitButique()
    {
        goToElement = null;
        // With goToElement null the far branch in Update does not retarget, so the agent heads to
        // whatever moveToPos already holds.
        moveCustomerToObj = true;
        customer.SetDestination(moveToPos);
    }

    public void FindNearestPositionForElement(ElementObject element)
    {
        if (element != null)
        {
            Vector3 nearestPosition = element.refToModel.transform.position;
            // A slot is used only when it is active, marked free at the same index in
            // freePositionForHuman, and nearer than the model itself; refToHumanPos keeps its old
            // value if no slot wins.
            if (element.positionForHuman != null && element.positionForHuman.Count > 0)
            {
                float minDistance = Vector3.Distance(element.refToModel.transform.position, customer.transform.position);
                for (int k = 0; k < element.positionForHuman.Count; k++)
                {
                    if (element.positionForHuman[k].activeSelf && element.freePositionForHuman[k])
                    {
                        float newDistance = Vector3.Distance(element.positionForHuman[k].transform.position, customer.transform.position);
                        if (newDistance < minDistance)
                        {
                            nearestPosition = element.positionForHuman[k].transform.position;
                            minDistance = newDistance;
                            refToHumanPos = element.positionForHuman[k];
                        }
                    }
                }
            }
            // The 0.2-unit threshold avoids resetting the path every frame: moveToPos at (0,0,0)
            // and nearest at (0,0,0.1) leaves the destination unchanged.
            if (Vector3.Distance(moveToPos, nearestPosition) > 0.2f)
            {
                Debug.Log("MOVE ");
                moveToPos = nearestPosition;
                customer.SetDestination(moveToPos);
            }
        }
    }
}
