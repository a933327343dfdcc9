using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's experience and level (1-based). Reaching the current level's exp raises the level,
/// opens the level-up screen and brings new quests; the rest carries over. Levels past the end of
/// GlobalVariables.listOfLevels use its last entry. Kept in PlayerPrefs "Experience" and "Level".
/// </summary>
public class ExperienceManager : MonoBehaviour {

	public Text levelText;
	public Text experienceText;

	private int level;
	private int experience;

	private static ExperienceManager instance = null;
	public static ExperienceManager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(ExperienceManager)) as ExperienceManager;
			}
			return instance;
		}
	}

	public int Level
	{
		get { return level; }
	}

	public int Experience
	{
		get { return experience; }
	}

	void Awake () {
		level = PlayerPrefs.GetInt ("Level", 1);
		experience = PlayerPrefs.GetInt ("Experience", 0);
		UpdateText ();
	}

	public void AddExperience (int amount, string category, string id) {
		experience += amount;
		bool levelUp = false;
		while (GlobalVariables.listOfLevels != null && GlobalVariables.listOfLevels.Count > 0) {
			int needed = GlobalVariables.listOfLevels[Mathf.Min (level, GlobalVariables.listOfLevels.Count) - 1].exp;
			if (needed <= 0 || experience < needed) {
				break;
			}
			experience -= needed;
			level++;
			levelUp = true;
		}
		PlayerPrefs.SetInt ("Level", level);
		PlayerPrefs.SetInt ("Experience", experience);
		UpdateText ();
		if (levelUp) {
			SC.menuManager.ShowLevelUpPopUp ();
			SC.questManager.UpdateAfterLevelUp ();
		}
	}

	void UpdateText () {
		if (levelText != null) {
			levelText.text = level.ToString ();
		}
		if (experienceText != null) {
			experienceText.text = experience.ToString ();
		}
	}
}
