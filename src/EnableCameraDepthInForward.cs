using UnityEngine;

/// <summary>
/// Sets the camera depthTextureMode to DepthTextureMode.Depth if it is DepthTextureMode.None.
/// </summary>
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
  void Start() {
    Set();
  }

  void Set() {

    // Only a camera with no depth mode is changed; other modes are kept.
    if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None) {
      GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;

    }
  }
}
