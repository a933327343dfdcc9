/*
 * Wraps a UI panel whose Animator bool "IsOpen" holds its open state, and on Awake zeroes its
 * RectTransform offsets; ResetObject deactivates the panel and Destroy removes its GameObject.
 */
using UnityEngine;

namespace DressDesigner
{ 
public class Menu : MonoBehaviour {

        private Animator _animtor;
    private CanvasGroup _cancvasGroup;

    public bool IsOpen
    {
        get
        {
            return _animtor.GetBool("IsOpen");
        }

        set
        {
            _animtor.SetBool("IsOpen", value);
        }
    } 

    public void Awake()
    {
        _animtor = GetComponent<Animator>();
        _cancvasGroup = GetComponent<CanvasGroup>();

        RectTransform rect =  GetComponent<RectTransform>();

        // With both offsets at zero, the rect's edges sit exactly on its anchors.
        rect.offsetMax = rect.offsetMin = new Vector2(0, 0);
    }

    public void ResetObject()
    {
        gameObject.SetActive(false);
    }

    public void Destroy()
    {
        Object.Destroy(this.gameObject);
    }

    void Update () {
	
	}
}
}
