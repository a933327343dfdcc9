/*
 * Names the five kinds of quest: buy, order, learn, sell, try.
 */
using UnityEngine;

public enum QuestType {
	Buy,
	Order,
	Learn,
	Sell,
	Try
}
