using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FacebookManager : MonoBehaviour
{

	public string shareTo;
	public List<GameObject> logInBtns;
	public List<GameObject> logOutBtns;
	private bool sharePhoto;
	private List<string> permissions;

	void Awake()
	{
		permissions = new List<string>();
		permissions.Add("publish_actions");

		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
	}

	private void OnInitComplete()
	{
		SetLoginButtonText();
	}

	//***** Facebook Login methods *****
	public void SetLoginButtonText()
	{
	}
	//End login methods

	//************************ Facebook loging *************************
	public void UserLogin()
	{
	}

	IEnumerator UserLogOut()
	{
		yield return null;

	}

	//********************** UploadScreenShot to facebook ************************
	private void UploadPhotoOnFacebook()
	{
	}

	public void ShareTo(string type)
	{
		shareTo = type;

		if(type == "ShareToInstagram")
		{
			SharePost();
		}
		else
		{
			SC.menuManager.ShowMenu(SC.menuManager.textSareMenu);
			SC.menuManager.shareTextInputField.GetComponent<Text>().text = "...";
			SC.menuManager.shareTextInputField.transform.parent.GetComponent<InputField>().text = string.Empty;
		}
	}

	public void SharePost()
	{
		if(shareTo == "ShareToFacebook")
		{
		}
		else
		{
			Debug.Log("ShareTo: " + shareTo);
			SC.menuManager.StartCmsAction("Share");


			#if UNITY_ANDROID
			using(AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					if(shareTo == "ShareToInstagram")
					{
						currentActivity.Call(shareTo, Parser.GetDataPath(false) + "/screenImage.png", string.Empty);
					}
					else
					{
						SC.menuManager.ShowMenu(SC.menuManager.screenShotMenu);
						string messageToInitiator = SC.menuManager.shareTextInputField.GetComponent<Text>().text;
						currentActivity.Call(shareTo, Parser.GetDataPath(false) + "/screenImage.png", messageToInitiator);
					}
				}
			}
			#endif
		}


	}

}
