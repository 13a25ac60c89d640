// Stand-in for NGUI (the UI toolkit): a small working replacement of its inventory example classes, called members only.
// A database of base items found by id; equipment keeps one item a slot and attaches its model; storage keeps items by index.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InvBaseItem
{
	public enum Slot { None, Weapon, Shield, Body, Shoulders, Bracers, Boots, Trinket, _LastDoNotUse }

	public int id16;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
	public GameObject attachment;
}

public class InvGameItem
{
	public enum Quality { Broken, Worn, Plain, Sturdy, Fine, Polished, Superior, Crafted, Enchanted, Rare, Epic, Legendary }

	public readonly int id;
	public readonly InvBaseItem baseItem;
	public Quality quality;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem bi)
	{
		this.id = id;
		baseItem = bi;
	}
}

public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item.id16 == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

	public InvGameItem Equip(InvGameItem item)
	{
		return Replace(item.baseItem.slot, item);
	}

	// Puts the item in the slot and returns the one it held; an item made for another slot is handed back.
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && item.baseItem.slot != slot) return item;

		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;

		// InvAttachmentPoint is one of the game's scripts, which this assembly cannot name: found by name, called late-bound.
		GameObject model = item != null ? item.baseItem.attachment : null;
		foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true))
		{
			if (mb.GetType().Name != "InvAttachmentPoint") continue;
			dynamic point = mb;
			if (point.slot == slot) point.Attach(model);
		}
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		return mItems[(int)slot];
	}
}

public class UIItemStorage : MonoBehaviour
{
	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot)
	{
		return slot < mItems.Count ? mItems[slot] : null;
	}

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	// The item picked up by the last click, which the next click puts down.
	public static InvGameItem itemInHand;

	protected abstract InvGameItem observedItem { get; }

	protected abstract InvGameItem Replace(InvGameItem item);

	// A click swaps the slot's item with the item in hand.
	void OnClick()
	{
		if (itemInHand != null || observedItem != null) itemInHand = Replace(itemInHand);
	}
}
