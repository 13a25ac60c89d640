/*
 * When clicked, equips a random item from the first inventory database with a random quality and
 * level.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Just take the first database for this example
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualityCount = 12;

		// Random item
		int index = Random.Range(0, items.Count);
		InvBaseItem bi = items[index];

		InvGameItem item = new InvGameItem(index, bi);
		// With integer arguments Random.Range excludes the upper bound, so quality is one of
		// values 0 to 11.
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
