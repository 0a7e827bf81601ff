using UnityEngine;

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	// Hard-coded items with their item ID
	public int[] itemIDs;

	/// <summary>
	/// Equips each listed ID once, with a random quality and level, and then removes this
	/// component. Unknown IDs only log a warning.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			// Make sure the equipment component is on this game object
			InvEquipment equipment = GetComponent<InvEquipment>();
			if (equipment == null) equipment = gameObject.AddComponent<InvEquipment>();

			// Random.Range with int arguments excludes the upper bound, so _LastDoNotUse itself is
			// never chosen.
			int maxQuality = (int)InvGameItem.Quality._LastDoNotUse;

			// For every specified item
			foreach (int id in itemIDs)
			{
				// Find its base item
				InvBaseItem template = InvDatabase.FindByID(id);

				if (template != null)
				{
					// Create the item
					InvGameItem gmItem = new InvGameItem(id, template);

					// Assign a random quality. White quality means no random quality,
					// so it should use base item's quality. Other qualities override the base quality.
					gmItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);

					// Random item level
					gmItem.itemLevel = NGUITools.RandomRange(template.minItemLevel, template.maxItemLevel);

					// Equip the item
					equipment.Equip(gmItem);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}

		// This script is no longer needed
		Destroy(this);
	}
}
