using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A balance kept in PlayerPrefs under prefsKey and shown on balanceText. A new game starts with
/// StartBalance. MoneyManager and GemsManager are the two balances.
/// </summary>
public abstract class BalanceManager : MonoBehaviour {

	public Text balanceText;

	protected int balance;

	protected abstract string PrefsKey { get; }
	protected abstract int StartBalance { get; }

	protected virtual void Awake () {
		balance = PlayerPrefs.GetInt (PrefsKey, StartBalance);
		UpdateText ();
	}

	protected void Add (int amount) {
		balance += amount;
		Save ();
	}

	/// <summary>
	/// Takes the amount and returns true only when the balance covers it; otherwise takes nothing.
	/// </summary>
	protected bool Reduce (int amount) {
		if (amount > balance) {
			return false;
		}
		balance -= amount;
		Save ();
		return true;
	}

	void Save () {
		PlayerPrefs.SetInt (PrefsKey, balance);
		UpdateText ();
	}

	void UpdateText () {
		if (balanceText != null) {
			balanceText.text = balance.ToString ();
		}
	}
}
