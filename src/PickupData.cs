/*
 * Pickup type plus a picked-up flag; CreateClone casts the object returned by ClassCloneCreator
 * back to PickupData.
 */
using UnityEngine;

public class PickupData : ICloneableClass
{
	public PickupType type;
	public bool isPickedUp;

	public PickupData(PickupType type)
	{
		this.type = type;
		isPickedUp = false;
	}

	public PickupData()
	{
	}

	public PickupData CreateClone()
	{
		return (PickupData) Clone();
	}

	public object Clone()
	{
		return ClassCloneCreator.Clone(this);
	}
}
