// Scene "Loading": the loading screen that opens "House_01" (LoadLevelMenager.cs) and the sound
// manager that lives on through every later scene (SoundManager.cs, DontDestroyOnLoad).
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static class LoadingScene
	{
		public static void Setup()
		{
			Transform canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
			var loader = Root("LoadLevelMenager", typeof(LoadLevelMenager)).GetComponent<LoadLevelMenager>();
			loader.progressBar = Add<Image>(canvas.gameObject, "ProgressBar");
			var sound = Root("SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
			sound.click = sound.gameObject.AddComponent<AudioSource>();
			Fill(sound, sound.transform);
			Defaults();
		}
	}
}
