/*
 * Holds one level's experience, sell rate, quest reward ranges and customer and quest counts.
 */
using UnityEngine;

public struct Level
{
	public int id;
	public int exp;
	public float selPerMinute;
	public int minQuestCoins;
	public int maxQuestCoins;
	public int minQuestExp;
	public int maxQuestExp;
	public int numOfCustomers;
	public int numOfQuests;
}
