using UnityEngine;

public class CarManager : MonoBehaviour
{
    GameObject path;
    GameObject endPos;

    public void SetPath(GameObject p)
    {
        endPos = p.transform.Find("End").gameObject;
        this.transform.position = p.transform.Find("Start").transform.position;
        this.transform.LookAt(endPos.transform);
        // LookAt aims the forward axis at End; the half turn then points the car's forward axis
        // away from End.
        this.transform.Rotate(0, 180, 0);
        this.path = p;
    }

    private void Update()
    {
        if (Vector3.Distance(this.transform.position, endPos.transform.position) > 5f)
        {
            // Each frame covers about deltaTime/10 of the remaining gap, so the car slows as it
            // nears End and never quite arrives.
            this.transform.position = Vector3.Lerp(this.transform.position, endPos.transform.position, Time.deltaTime * 0.1f);
        }
        else
        {
            // The 5-unit radius ends the trip; the route is freed before the replacement is
            // queued. The material instance CarsManager made for this car goes with it.
            SC.carsManager.ReturnPath(path);
            SC.carsManager.GenerateCar();
            Destroy(this.transform.GetChild(0).GetComponent<MeshRenderer>().material);
            Destroy(this.gameObject);
        }
    }
}
