/*
 * Declares the EventSE enum, whose values count from zero in declared order.
 */
using UnityEngine;

public enum EventSE
{
	Beep,
	Good,
	Bad,
	Unlock,
}
