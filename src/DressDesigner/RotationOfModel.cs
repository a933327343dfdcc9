using UnityEngine;

namespace DressDesigner
{
    /// <summary>
    /// Turns the model about its vertical axis towards the angle kept for a part
    /// (GlobalVariables.angelsForRotation).
    /// </summary>
    public class RotationOfModel : MonoBehaviour
    {
        public Transform model;
        public float speed = 5f;
        private float targetAngle = 180f;

        /// <summary>
        /// Takes away any tilt, keeping only the turn about the vertical axis.
        /// </summary>
        public void ResotreHorisontalRotation()
        {
            model.localRotation = Quaternion.Euler(0f, model.localEulerAngles.y, 0f);
        }

        public void SetAngleForRotation(string typeOfDressPart)
        {
            targetAngle = GlobalVariables.angelsForRotation[typeOfDressPart];
            GlobalVariables.stopedRotateing = false;
        }

        void Update()
        {
            if (!GlobalVariables.stopedRotateing)
            {
                float angle = Mathf.LerpAngle(model.localEulerAngles.y, targetAngle, Time.deltaTime * speed);
                model.localRotation = Quaternion.Euler(0f, angle, 0f);
                if (Mathf.Abs(Mathf.DeltaAngle(angle, targetAngle)) < 0.1f)
                {
                    model.localRotation = Quaternion.Euler(0f, targetAngle, 0f);
                    GlobalVariables.stopedRotateing = true;
                }
            }
        }
    }
}
