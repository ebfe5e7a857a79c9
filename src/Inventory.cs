/*
 * Keeps a count per Item in a dictionary; adding and removing both start from GetNumItemsOfType,
 * so a kind never added counts as 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : MonoBehaviour
{
    private Dictionary<Item, int> bag = new Dictionary<Item, int>();

    public void AddToBag(Item item, int quantity)
    {
        bag[item] = GetNumItemsOfType(item) + quantity;
    }

    public void RemoveFromBag(Item item, int quantity)
    {
        bag[item] = GetNumItemsOfType(item) - quantity;
    }

    public int GetNumItemsOfType(Item item)
    {
        int num;
        bag.TryGetValue(item, out num);
        return num;
    }
}
