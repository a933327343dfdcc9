/*
 * Keeps one audio controller alive across scenes that plays a click on each Button under the
 * Canvas and switches the mixer between mute and unmute snapshots. After each scene load other
 * than "Loading" it finds the mute button, wires it to Mute, adds click sounds and restores the
 * saved mute setting from PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour {

	public AudioMixer mainMixer;
	public AudioSource click;

	private GameObject muteObj;
	private GameObject unmuteObj;

	public AudioMixerSnapshot muteSnapshot;
	public AudioMixerSnapshot unmuteSnapshot;

	private static SoundManager instance = null;
	/// <summary>
	/// Found with FindObjectOfType on first access and then cached; returns null if no SoundManager
	/// exists.
	/// </summary>
	public static SoundManager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(SoundManager)) as SoundManager;
			}
			return instance;
		}
	}

	private bool mute = true;

	void OnEnable()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDisable()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene s, UnityEngine.SceneManagement.LoadSceneMode m)
	{
		if (s.name != "Loading") {
			GameObject muteBtn = GameObject.Find ("Canvas").transform.Find ("Settings").Find ("SettingPanel").Find ("SoundBtn").Find ("Mute").gameObject;
			muteObj = muteBtn.transform.Find ("Mute").gameObject;
			unmuteObj = muteBtn.transform.Find ("Unmute").gameObject;
			muteBtn.transform.parent.GetComponent<Button> ().onClick.AddListener (() => Mute ());
			SetSoundClickOnAllButtons (GameObject.Find ("Canvas").transform);
			if (PlayerPrefs.HasKey ("mute")) {
				// The saved value is inverted because Mute flips it again: a saved "True" sets
				// false here, then Mute makes it true and applies the mute snapshot.
				mute = !bool.Parse (PlayerPrefs.GetString ("mute"));
			}
			Mute ();
		}
	}

	void Awake () {
		DontDestroyOnLoad (gameObject);
	}

	void Start()
	{
		SetSoundClickOnAllButtons (GameObject.Find ("Canvas").transform);
		if (PlayerPrefs.HasKey ("mute")) {
			mute = !bool.Parse (PlayerPrefs.GetString ("mute"));
		}
		Mute ();
	}

	void SetSoundClickOnAllButtons(Transform root)
	{
		// Recurses depth-first, so root and every descendant that has a Button gets the click
		// listener.
		if (root.GetComponent<Button> () != null) {
			root.GetComponent<Button> ().onClick.AddListener (() => ClickAudio());
		}
		foreach (Transform child in root) {
			SetSoundClickOnAllButtons (child);
		}
	}

	public void ClickAudio()
	{
		click.Play ();
	}

	public void Mute()
	{
		mute = !mute;

		if (mute) {
			muteSnapshot.TransitionTo (0.1f);
		} else {
			unmuteSnapshot.TransitionTo (0.1f);
		}

		if (muteObj != null) {
			muteObj.SetActive (mute);
		}

		if (unmuteObj != null) {
			unmuteObj.SetActive (!mute);
		}

		// Saves "True" or "False", the form bool.Parse reads back on the next load.
		PlayerPrefs.SetString ("mute", "" + mute);
	}
}
