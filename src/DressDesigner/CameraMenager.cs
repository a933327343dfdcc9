using UnityEngine;

namespace DressDesigner
{
    /// <summary>
    /// Moves the camera to the position kept for the part being edited (GlobalVariables.cameraPositions,
    /// the top's while zoomIn is set for accessories) and turns the model to face it.
    /// </summary>
    public class CameraMenager : MonoBehaviour
    {
        public bool zoomIn;
        public Transform cameraTransform;
        public float speed = 5f;
        private Vector3 targetPosition = GlobalVariables.startPosition;

        public void MoveCameraIn()
        {
            string key = GlobalVariables.typeOfDressPart;
            if (GlobalVariables.cameraPositions.ContainsKey(key))
            {
                targetPosition = GlobalVariables.cameraPositions[key];
                GetComponent<RotationOfModel>().SetAngleForRotation(key);
            }
        }

        void Update()
        {
            Vector3 target = zoomIn ? GlobalVariables.cameraPositions["DressTops"] : targetPosition;
            cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, target, Time.deltaTime * speed);
        }
    }
}
