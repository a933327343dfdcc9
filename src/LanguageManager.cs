using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// The game's texts by id, read from the TextAsset "Texts/&lt;language&gt;" (Resources/Texts):
/// Message, Question and QuestTip elements with an id, and NotificationSell.
/// </summary>
public class LanguageManager : MonoBehaviour {

	public string language = "English";

	public string[] messages;
	public string[] questions;
	public string[] questTips;
	public string notificationSell;

	private static LanguageManager instance = null;
	public static LanguageManager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(LanguageManager)) as LanguageManager;
			}
			return instance;
		}
	}

	void Awake () {
		XElement root = XDocument.Parse (Resources.Load<TextAsset> ("Texts/" + language).text).Root;
		messages = ReadTexts (root, "Message");
		questions = ReadTexts (root, "Question");
		questTips = ReadTexts (root, "QuestTip");
		notificationSell = (string)root.Element ("NotificationSell");
	}

	/// <summary>
	/// The texts of one kind, each at the index of its id.
	/// </summary>
	string[] ReadTexts (XElement root, string kind) {
		List<XElement> list = root.Elements (kind).ToList ();
		string[] texts = new string[list.Count == 0 ? 0 : list.Max (e => (int)e.Attribute ("id")) + 1];
		foreach (XElement e in list) {
			texts[(int)e.Attribute ("id")] = e.Value;
		}
		return texts;
	}
}
