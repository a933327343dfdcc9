using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadLevelMenager : MonoBehaviour {
	AsyncOperation async;
	public Image progressBar;

	/// <summary>
	/// Opens the first house scene as soon as the loading screen starts.
	/// </summary>
	void Start() {
		StartCoroutine(LoadALevel("House_01"));
	}

	void LateUpdate() {
		//check if there is anything to load or if is connected with progress bar
		if(async != null && progressBar != null) {
			// Steps fillAmount by 0.01 within one frame until it equals progress, so the bar jumps
			// to progress every frame.
			while(async.progress - progressBar.fillAmount != 0) {
				if(async.progress - progressBar.fillAmount > 0.01f) {
					progressBar.fillAmount += 0.01f;
				}
				else {
					progressBar.fillAmount = async.progress;
				}
			}
		}
	}

	IEnumerator LoadALevel(string levelName) {
		//show to user that something is happning
		yield return null;

		async = Application.LoadLevelAsync(levelName);
	}

	IEnumerator LoadALevel(int index) {
		//show to user that something is happning
		yield return null;

		async = Application.LoadLevelAsync(index);
	}
}
