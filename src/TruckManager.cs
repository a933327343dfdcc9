/*
 * Moves a truck from the manager's start position to an assigned finish spot, eased by startCurve,
 * and on request on to the end position, eased by endCurve, pulling its driver along. SetDriver
 * and SetFinishPosition both turn on the outbound leg, so both must have run before the next
 * Update reads the driver and target. GoBack frees the spot and starts the return leg. That leg
 * unregisters and destroys truck and driver on arrival.
 */
using UnityEngine;

public class TruckManager : MonoBehaviour {

	GameObject finishPosition;
	bool startTruck;

	DriverManager refToDriver;
	bool arrived;

	GameObject driverSeat;

	public GameObject startDriverPosition;
	public GameObject doorPositionForDriver;

	Animator truckAnimator;

	public AnimationCurve startCurve;
	public AnimationCurve endCurve;

	float startToFinishDistance;
	float finishToEndDistance;

	bool goBack;

	int indexOfFinishSpace;

	public int id;

	// Use this for initialization
	void Start () {
		
		// The id is the counter plus one while the name uses the counter itself: a counter of 3
		// gives id 4 and "Truck_3".
		id = SC.deliverManager.indexForIds;
		id++;

		name = "Truck_" + SC.deliverManager.indexForIds;


		truckAnimator = GetComponent<Animator> ();

		driverSeat = transform.Find ("PositionsForDriver").Find ("Driving").gameObject;
		startDriverPosition = transform.Find ("PositionsForDriver").Find ("StartDriverPosition").gameObject;
		doorPositionForDriver = transform.Find ("PositionsForDriver").Find ("DoorPosition").gameObject;
	}

	public void SetDriver(DriverManager driver){
		refToDriver = driver;

		startTruck = true;
	}

	public void SetFinishPosition(GameObject f, int indexOfFinish){

		indexOfFinishSpace = indexOfFinish;
		finishPosition = f;
		startTruck = true;

		// Both distances are fixed here and act as denominators for the progress fractions in
		// Update.
		finishToEndDistance = Vector3.Distance (finishPosition.transform.position, SC.deliverManager.endPosition.transform.position);
		startToFinishDistance = Vector3.Distance (SC.deliverManager.startPosition.transform.position, finishPosition.transform.position);
	}
	// Update is called once per frame
	void Update () {

		if (startTruck) {

			if (!arrived) {
				refToDriver.FollowTarget (driverSeat);

				float currentDist = Vector3.Distance (transform.position, finishPosition.transform.position);
				if (currentDist > 2f) {
					// A 20-unit leg with 15 units left gives 0.25. The curve value at that
					// progress is the Lerp factor, so each frame closes that share of the
					// remaining gap.
					float distancePercent = (startToFinishDistance - currentDist) / startToFinishDistance;
					// Progress at or behind the start is sampled at 0.01 rather than at zero or
					// below.
					distancePercent = distancePercent <= 0 ? 0.01f : distancePercent;
					transform.position = Vector3.Lerp (transform.position, finishPosition.transform.position, startCurve.Evaluate(distancePercent));
				} else {
					// Within 2 units both animators get ExitTruck once, because arrived stops this
					// branch.
					truckAnimator.SetTrigger ("ExitTruck");
					refToDriver.driverAnimator.SetTrigger ("ExitTruck");
					arrived = true;
				}

			}

			if (arrived) {
				refToDriver.FollowTarget (null);
			}
		}

		if (goBack) {
			
				// This runs after the outbound branch's release, so during the return the driver
				// ends each frame following the seat.
				refToDriver.FollowTarget (driverSeat);

			float currentDist = Vector3.Distance (transform.position, SC.deliverManager.endPosition.transform.position);
				if (currentDist > 2f) {
				float distancePercent = (finishToEndDistance - currentDist) / finishToEndDistance;
				distancePercent = distancePercent <= 0 ? 0.01f : distancePercent;
				transform.position = Vector3.Lerp (transform.position, SC.deliverManager.endPosition.transform.position, endCurve.Evaluate(distancePercent));
			} else {
					// The truck leaves the manager's bookkeeping before either object is
					// destroyed.
					SC.deliverManager.RemoveCreated (GetComponent<TruckManager> (), refToDriver);

					Destroy (refToDriver.gameObject);
					Destroy (gameObject);
				}
		}
	}

	public void GoBack(){

		// The finish spot is freed as soon as the return starts, not when the truck leaves.
		SC.deliverManager.SetFreeSpace (indexOfFinishSpace);
		goBack = true;
	}
}
