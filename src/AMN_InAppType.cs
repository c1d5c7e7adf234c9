/*
 * Kinds of in-app product, valued 0 to 2 in declaration order.
 */
using UnityEngine;

public enum AMN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}
