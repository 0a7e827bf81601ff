// Stand-in for NGUI's inventory example classes (item database, items, equipment).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
    public enum Slot
    {
        None,
        Weapon,
        Shield,
        Body,
        Shoulders,
        Bracers,
        Boots,
        Trinket,
        _LastDoNotUse
    }

    public int id16;
    public string name;
    public Slot slot = Slot.None;
    public int minItemLevel = 1, maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary,
        _LastDoNotUse
    }

    public readonly InvBaseItem baseItem;
    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    public InvGameItem(int id, InvBaseItem bi)
    {
        baseItem = bi;
    }
}

public class InvDatabase : MonoBehaviour
{
    public int databaseID;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    // Every database on an active object in the scene.
    public static InvDatabase[] list
    {
        get
        {
            var all = new List<InvDatabase>();
            foreach (GameObject go in Engine.Roots)
            {
                all.AddRange(go.GetComponentsInChildren<InvDatabase>());
            }
            return all.ToArray();
        }
    }

    // The ID holds the database ID in its upper 16 bits and the item's id16 in the lower ones.
    public static InvBaseItem FindByID(int id32)
    {
        foreach (InvDatabase db in list)
        {
            if (db.databaseID == id32 >> 16)
            {
                return db.items.Find(item => item.id16 == (id32 & 0xFFFF));
            }
        }
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    InvGameItem[] mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse];

    public InvGameItem[] equippedItems
    {
        get { return mItems; }
    }

    // Puts the item in its slot and returns the one it replaces; an item with no slot comes back.
    public InvGameItem Equip(InvGameItem item)
    {
        if (item.baseItem.slot == InvBaseItem.Slot.None)
        {
            Debug.LogWarning("Can't equip \"" + item.baseItem.name + "\" because it doesn't specify an item slot");
            return item;
        }
        int index = (int)item.baseItem.slot - 1;
        InvGameItem prev = mItems[index];
        mItems[index] = item;
        return prev;
    }
}
