using UnityEngine;

/// <summary>
/// The player's gems. The two strings of each call name the reason and the item.
/// </summary>
public class GemsManager : BalanceManager {

	private static GemsManager instance = null;
	public static GemsManager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(GemsManager)) as GemsManager;
			}
			return instance;
		}
	}

	protected override string PrefsKey { get { return "Gems"; } }
	protected override int StartBalance { get { return GlobalVariables.startGems; } }

	public int Gems
	{
		get { return balance; }
	}

	public void AddGems (int amount, string category, string id) {
		Add (amount);
	}

	public bool ReduceGems (int amount, string category, string id) {
		return Reduce (amount);
	}
}
