using UnityEngine;

/// <summary>
/// The player's coins. The two strings of each call name the reason and the item.
/// </summary>
public class MoneyManager : BalanceManager {

	private static MoneyManager instance = null;
	public static MoneyManager Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(MoneyManager)) as MoneyManager;
			}
			return instance;
		}
	}

	protected override string PrefsKey { get { return "Money"; } }
	protected override int StartBalance { get { return GlobalVariables.startMoney; } }

	public int Money
	{
		get { return balance; }
	}

	public void AddMoney (int amount, string category, string id) {
		Add (amount);
	}

	public bool ReduceMoney (int amount, string category, string id) {
		return Reduce (amount);
	}
}
