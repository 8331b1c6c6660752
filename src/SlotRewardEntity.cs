/*
 * A currency reward tied to a slot number, with a probability limited to 0 to 100 in the inspector
 * and defaulting to 100.
 */
using System;
using UnityEngine;


public class SlotRewardEntity : RewardCurrencyEntity {

	public int slotNumber;
	[Range(0,100)]
	public int Probability = 100;

}
