using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// List of item IDs that will get automatically equipped when the script starts. To find the ID of an item, check your inventory database.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Equip the listed items with a random quality and level.
	/// </summary>

	void Start ()
	{
		// Equipping runs once; the component removes itself afterwards, even when the list is
		// empty.
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			// Adds equipment when missing so the listed items always have a place to go.
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			// The int overload of Random.Range excludes the upper bound, so quality is 0 to 11.
			int qualityCount = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int itemID = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(itemID);

				if (baseItem != null)
				{
					InvGameItem item = new InvGameItem(itemID, baseItem);
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);
					item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + itemID);
			}
		}

		// When it's done, the script destroys itself.
		Destroy(this);
	}
}
