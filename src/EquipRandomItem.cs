using UnityEngine;

/// <summary>
/// Equips one random database item on each click.
/// </summary>
[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		// Returns early when no equipment is set. The code below also needs at least one database
		// list.
		if (equipment == null) return;

		// List of all items in the database
		var items = InvDatabase.list[0].items;

		// No list, no point in continuing
		if (items.Count == 0) return;

		// Maximum random quality
		int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;

		// Select a random item ID
		int index = Random.Range(0, items.Count);

		// Get the base item from the database using its ID
		InvBaseItem template = items[index];

		// Create a new item
		InvGameItem gmItem = new InvGameItem(index, template);

		// Assign a random quality. White quality means no random quality,
		// so it should use base item's quality. Other qualities override the base quality.
		gmItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

		// Random item level
		gmItem.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);

		// Equip the item!
		equipment.Equip(gmItem);
	}
}
