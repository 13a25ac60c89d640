/*
 * Ties an item slot to one storage index. Without storage it shows no item, and Replace returns
 * the given item unchanged.
 */
using UnityEngine;

/// <summary>
/// Inventory storage slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	protected override InvGameItem observedItem { get { return (storage != null ? storage.GetItem(slot) : null); } }

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (storage != null ? storage.Replace(slot, item) : item);
	}
}
