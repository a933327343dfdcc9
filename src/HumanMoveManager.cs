/*
 * Drives a humanoid's Animator and Rigidbody. Move turns a world-space direction into local
 * forward and turn amounts, rotates the body and feeds the Animator, while OnAnimatorMove turns
 * root-motion displacement into Rigidbody velocity. Look-at targets are stored by LookAtObject or
 * LookAtObjectWhileWait, turned into a target rotation by CreateRotation or
 * CreateRotationWhileWait, and applied by ApplyExtraTurnRotation only while lookAtPosition is set.
 * In the IK pass the head eases toward the target and both hands are pulled onto the carried box's
 * "RHand" and "LHand" children. Update hides the first child outside the current floor's height
 * band, keeps a held cloth level, and blends animator layers.
 */
using UnityEngine;

// the missing components will be added automatically
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Animator))]
public class HumanMoveManager : MonoBehaviour
{
    [SerializeField] float movingTurnSpeed = 360;
    [SerializeField] float stationaryTurnSpeed = 180;
    [SerializeField] float runCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    [SerializeField] float moveSpeedMultiplier = 1f;
    [SerializeField] float animSpeedMultiplier = 1f;


    
    Rigidbody rigidbody;

    Animator animator;
    const float half = 0.5f;
    float turnAmount;
    float forwardAmount;
    public bool lookAtPosition;
    private Vector3 lookAtPos;
    private Quaternion toRatation;
    public bool createdRotation;
    public Transform rightHendCloth;
    private GameObject lookAtGameObj;
    private bool rotateHead;
    public bool createdLookAtRotation;
    public bool finishRotation;
    private float lookAtWeight;
    private bool changeLayerFromPickToRight;
    float grabingBox;
    GameObject currentBox;
    float grabingCloth;
    public GameObject currentCloth;

    void Awake()
    {
        animator = GetComponent<Animator>();
        rigidbody = GetComponent<Rigidbody>();
        // Physics cannot rotate the body, so rotation comes only from transform writes here and
        // from the animator.
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;

    }

    void Update()
    {
        // Each floor n spans heights within 8 units of n*20. For example, currentFloor 2 shows the
        // first child only for y strictly between 32 and 48.
        if (transform.position.y < GlobalVariables.house.currentFloor * 20 + 8 && transform.position.y > GlobalVariables.house.currentFloor * 20 - 8)
            transform.GetChild(0).gameObject.SetActive(true);
        else
            transform.GetChild(0).gameObject.SetActive(false);
        if (currentCloth != null)
        {
            // Reset to world up, then yaw by the hand's world yaw, so the cloth stays level
            // however the hand tilts.
            currentCloth.transform.up = Vector3.up;
            currentCloth.transform.Rotate(0, rightHendCloth.eulerAngles.y, 0);
        }
        ChangeLayerFromPickingToRightHandUpdate();
    }

public void Move(Vector3 move)
    {
        // Only inputs longer than 1 are clamped, so smaller inputs keep their size and
        // forwardAmount stays within -1..1.
        if (move.magnitude > 1f) move.Normalize();
        move = transform.InverseTransformDirection(move);
        // Now in local space with the vertical part dropped. Local (0.707, 0, 0.707) gives
        // turnAmount atan2 = π/4 radians and forwardAmount 0.707.
        move = Vector3.ProjectOnPlane(move, Vector3.up);
        turnAmount = Mathf.Atan2(move.x, move.z);
        forwardAmount = move.z;

        

        ApplyExtraTurnRotation();
        UpdateAnimator(move);
    }



    void UpdateAnimator(Vector3 move)
    {
        // update the animator parameters
        animator.SetFloat("Forward", forwardAmount, 0.1f, Time.deltaTime);
        // With no forward input the Turn parameter is zeroed, but ApplyExtraTurnRotation has
        // already rotated the transform by the unzeroed turnAmount. Input straight sideways still
        // yaws the body at stationaryTurnSpeed.
        if (forwardAmount == 0)
            turnAmount = 0;
        animator.SetFloat("Turn", turnAmount, 0.1f, Time.deltaTime);

        // animSpeedMultiplier applies only while there is input; idle playback runs at normal
        // speed.
        if (move.magnitude > 0)
        {
            animator.speed = animSpeedMultiplier;
        }
        else
        {
            animator.speed = 1;
        }
    }

    #region Не Перемещение и ротация.
    public void LookAtObject(GameObject lookAt, bool rotateHead)
    {
        lookAtGameObj = lookAt;
        // Targets one unit in front of the object along its forward axis, while the WhileWait
        // variant uses the object's position. Neither rotates anything yet.
        lookAtPos = lookAtGameObj.transform.position + lookAtGameObj.transform.forward;
        this.rotateHead = rotateHead;
    }
    public void LookAtObjectWhileWait(GameObject lookAt, bool rotateHead)
    {
        lookAtGameObj = lookAt;
        lookAtPos = lookAtGameObj.transform.position;
        this.rotateHead = rotateHead;

    }

    public void CreateRotation()
    {
        if (lookAtGameObj != null)
        {
            // The transform is pointed at the target only to capture that rotation, then restored,
            // so nothing visibly turns until ApplyExtraTurnRotation runs.
            Quaternion lastRot = transform.rotation;
            lookAtPos = lookAtGameObj.transform.position + lookAtGameObj.transform.forward;
            transform.LookAt(lookAtPos);
            toRatation = transform.rotation;
            transform.rotation = lastRot;
        }
        // Set even without a target, in which case toRatation keeps its previous value (identity
        // if never set).
        createdLookAtRotation = true;
    }

    public void CreateRotationWhileWait()
    {
        if (lookAtGameObj != null)
        {
            Quaternion lastRot = transform.rotation;
            lookAtPos = lookAtGameObj.transform.position;
            transform.LookAt(lookAtPos);
            toRatation = transform.rotation;
            transform.rotation = lastRot;
        }
        createdLookAtRotation = true;
    }
    void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(stationaryTurnSpeed, movingTurnSpeed, forwardAmount);
        if (lookAtPosition)
        {
            // The target rotation is assigned in one step rather than eased over frames.
            transform.rotation = toRatation;
            if (Quaternion.Angle(transform.rotation, toRatation) > 5f)
            {
                finishRotation = false;
            }
            else
            {
                finishRotation = true;
            }
        }
        else
        {
            // turnAmount is in radians but scales a degrees-per-second speed. π/4 at 360 over 0.02
            // s yaws about 5.65 degrees.
            transform.Rotate(0, turnAmount * turnSpeed * Time.deltaTime, 0);
        }
    }
    #endregion

    public void OnAnimatorMove()
    {
        // we implement this function to override the default root motion.
        // this allows us to modify the positional speed before it's applied.
        if (Time.deltaTime > 0)
        {
            // Per-frame root displacement divided by frame time gives a velocity. 0.05 m in 0.02 s
            // with multiplier 1 gives 2.5 m/s. The guard avoids dividing by zero while paused.
            Vector3 v = (animator.deltaPosition * moveSpeedMultiplier) / Time.deltaTime;

            // we preserve the existing y part of the current velocity.
            v.y = rigidbody.velocity.y;
            rigidbody.velocity = v;
        }
    }

    #region Анимация головы и рук, подьем, бег и опускание коробки и ковра
    void OnAnimatorIK()
    {
        if (animator)
        {
            LookAtObj();
            GetBox();
        }
    }
    void LookAtObj()
    {
        if (rotateHead && lookAtGameObj != null)
        {

            // The weight eases in at rate 5 and out at rate 10 per second. At 60 fps the first
            // frame moves it about 8% toward 1.
            lookAtWeight = Mathf.Lerp(lookAtWeight, 1, Time.deltaTime * 5);
            animator.SetLookAtWeight(lookAtWeight);
            // The head aims at the object's own position, not at lookAtPos.
            animator.SetLookAtPosition(lookAtGameObj.transform.position);
        }
        else
        {
            lookAtWeight = Mathf.Lerp(lookAtWeight, 0, Time.deltaTime * 10);
            animator.SetLookAtWeight(lookAtWeight);
        }
    }

    public void ChangeLayerFromPickingToRightHand(bool change)
    {
        changeLayerFromPickToRight = change;
    }

    void ChangeLayerFromPickingToRightHandUpdate()
    {
        if (changeLayerFromPickToRight)
        {
            // Once enabled, each frame blends layer 1 toward 0 and layer 2 toward 1. Passing false
            // stops the blend but leaves the weights where they are.
            animator.SetLayerWeight(1, Mathf.Lerp(animator.GetLayerWeight(1), 0, Time.deltaTime));
            animator.SetLayerWeight(2, Mathf.Lerp(animator.GetLayerWeight(2), 1, Time.deltaTime));
        }
    }

    public void SetBox(GameObject box, bool instantiate)
    {
        if (instantiate)
        {
            // Only an instantiated copy is activated; a reused object keeps its current active
            // state.
            currentBox = Instantiate(box);
            currentBox.SetActive(true);
        }
        else
        {
            currentBox = box;
        }
        // The box sits at the origin of the "BoxPosition" child at 0.4 scale relative to that
        // parent.
        currentBox.transform.SetParent(transform.Find("BoxPosition"));
        currentBox.transform.localPosition = Vector3.zero;
        currentBox.transform.localEulerAngles = Vector3.zero;
        currentBox.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
    }

    public void SetCloth(GameObject cloth, bool instantiate)
    {
        if (instantiate)
        {
            currentCloth = Instantiate(cloth);
        }
        else
        {
            currentCloth = cloth;
        }
        // This only sets the animator flag; attaching the cloth to the hand is left to GetClothes.
        animator.SetBool("PickClothes", true);
    }

    public void GetClothes()
    {

        // Needs currentCloth set by SetCloth first.
        currentCloth.SetActive(true);
        currentCloth.transform.SetParent(rightHendCloth);
        currentCloth.transform.localPosition = Vector3.zero;
        currentCloth.transform.up = Vector3.up;

        currentCloth.transform.Rotate(0, rightHendCloth.eulerAngles.y, 0);
        currentCloth.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }
    public void RemoveClothesss()
    {
        Debug.Log("RemoveClothes AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAa");
        if (currentCloth != null)
        {
            // The field is not cleared, but Unity's null comparison treats the destroyed object as
            // null afterward, so Update and ShowCloth skip it.
            Destroy(currentCloth);
        }
    }

    public void DeleteBox()
    {
        // Once destroyed, currentBox compares as null and GetBox moves to its release branch.
        Destroy(currentBox);
    }

    public void ShowCloth(bool show)
    {
        if (currentCloth != null)
        {
            currentCloth.SetActive(show);
        }
    }

    void GetBox()
    {
        if (currentBox != null)
        {
            // The grip eases in at rate 5 per second but is released at only 0.1, so the hands let
            // go far more slowly than they grab.
            grabingBox = Mathf.Lerp(grabingBox, 1, Time.deltaTime * 5);
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, grabingBox);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, grabingBox);
            // IK goals come from the box's children named "RHand" and "LHand".
            animator.SetIKPosition(AvatarIKGoal.RightHand, currentBox.transform.Find("RHand").transform.position);
            animator.SetIKRotation(AvatarIKGoal.RightHand, currentBox.transform.Find("RHand").transform.rotation);
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, grabingBox);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, grabingBox);
            animator.SetIKPosition(AvatarIKGoal.LeftHand, currentBox.transform.Find("LHand").transform.position);
            animator.SetIKRotation(AvatarIKGoal.LeftHand, currentBox.transform.Find("LHand").transform.rotation);
        }
        else if (currentCloth == null)
        {
            // No release happens while a cloth is held. Otherwise at 60 fps each frame removes
            // about 0.17% of the remaining weight.
            grabingBox = Mathf.Lerp(grabingBox, 0, Time.deltaTime * 0.1f);
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, grabingBox);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, grabingBox);
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, grabingBox);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, grabingBox);
        }
    }
    #endregion
}
