/*
 * Wraps a UI panel whose open state lives in its Animator's IsOpen bool, so IsOpen works only
 * after Awake has cached the Animator. Awake also zeroes the RectTransform offsets so the panel's
 * edges sit on its anchors, and LockGUI and UnlockGUI set or clear a global GUI-click flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

    private Animator animtor;
    private CanvasGroup cancvasGroup;

    public bool IsOpen
    {
        get
        {
            return animtor.GetBool("IsOpen");
        }
        set
        {
            animtor.SetBool("IsOpen", value);
        }
    }

    public void Awake()
    {
        animtor = GetComponent<Animator>();
        cancvasGroup = GetComponent<CanvasGroup>();
        var rectTransForm = GetComponent<RectTransform>();
        rectTransForm.offsetMin = new Vector2(0, 0);
        rectTransForm.offsetMax = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void LockGUI()
    {
        GlobalVariables.clickedOnGUI = true;
    }

    public void UnlockGUI()
    {
        GlobalVariables.clickedOnGUI = false;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
