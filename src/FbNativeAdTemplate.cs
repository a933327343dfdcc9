/*
 * Empty component whose attributes make Unity add a RectTransform and a CanvasRenderer with it.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(CanvasRenderer))]
public class FbNativeAdTemplate : MonoBehaviour
{
	
}
