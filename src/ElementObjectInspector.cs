/*
 * Turns the flags set in the inspector on a scene object into an ElementObject. Initialize builds
 * the element once and copies each flag onto it. It also links a QueueManager for queue-using
 * elements, records the model height of upper elements, and hides helper children.
 * UpdateElementObject instead replaces the element with a copy of another element's values and
 * syncs the shown direction.
 */
using UnityEngine;


public class ElementObjectInspector : MonoBehaviour 
{
	public ElementObject element;
	public char currentDirection;
	public int coverSpace = 1;
	public bool isHouseElement;

	public bool isStickyElement;
	public bool isHolderForUpperElement;
	public bool isHolderForSink;
	public bool upElement;
	public bool isSink;
	public bool onlyOnOuterWall;
	public bool isWindow;
	public bool coverMoreThanOneSpace;
	public bool floorElement;

	public bool elementForCustomer;
	public bool rackForDresses;
	public bool dressingRoom;
	public bool cashRegister;
	public bool isMirror;
	public bool storageShelf;

	public void Initialize()
	{
		// The guard makes later calls do nothing once an element exists, including one set by
		// UpdateElementObject.
		if(element == null)
		{
			element = new ElementObject();
			element.InitializeElement(gameObject, isStickyElement, isHouseElement);
			currentDirection = element.direction;
			element.mirror = isMirror;
			element.dressingRoom = dressingRoom;
			element.elementForCustomer = elementForCustomer;
			element.coverMoreThanOneSpace = coverMoreThanOneSpace;
			element.covetSpace = coverSpace;
			element.isHolderForUpperElement = isHolderForUpperElement;
			element.up = upElement;
			element.floorElement = floorElement;
			element.isSink = isSink;
			element.isHolderForSink = isHolderForSink;
			element.onlyOnOuterWall = onlyOnOuterWall;
			element.isWindow = isWindow;
			element.coverMoreThanOneSpace = coverMoreThanOneSpace;
			element.rackForDresses = rackForDresses;
			element.cashRegister = cashRegister;
			element.storageShelf = storageShelf;

			// Only cash registers, dressing rooms and mirrors get a queue reference, and it is
			// null when no QueueManager is attached.
			if(cashRegister || dressingRoom || isMirror)
				element.refToQueueManager = GetComponent<QueueManager>();

			if(upElement)
			{
				// Relies on InitializeElement having set refToModel, with a child named Model
				// under it.
				element.startYPosForUpperElement = element.refToModel.transform.Find("Model").transform.position.y;
			}

			if(transform.Find("Panel") != null)
				transform.Find("Panel").gameObject.SetActive(false);

			if(transform.Find("Arrow") != null)
				transform.Find("Arrow").gameObject.SetActive(false);

			if(transform.Find("IsCorrectPosition") != null)
			{
				Vector3 newPosition = transform.Find("IsCorrectPosition").localPosition;
				// Pins the marker at local height 0.05 and keeps its x and z.
				newPosition.y = 0.05f;
				transform.Find("IsCorrectPosition").localPosition = newPosition;
			}
		}
	}

	public void UpdateElementObject(ElementObject houseEl)
	{
		element = new ElementObject();
		element.SetValues(houseEl);
		currentDirection = houseEl.direction;
	}
}
