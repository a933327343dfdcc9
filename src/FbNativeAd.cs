/*
 * Component holding one public flag, logedImpresion, and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class FbNativeAd : MonoBehaviour
{
	public bool logedImpresion;

}
