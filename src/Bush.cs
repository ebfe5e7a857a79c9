using UnityEngine;

public class Bush : MonoBehaviour
{
    public float Health = 100.0f;

    public void Chop(float damage)
    {
        Health -= damage;

        // A cut bush gives 6 sticks and 6 leaves, what a Fire needs, and is removed.
        if (Health <= 0.0f)
        {
            Inventory inventory = GameObject.Find("Player").GetComponent<Inventory>();
            inventory.AddToBag(Item.Stick, 6);
            inventory.AddToBag(Item.Leaf, 6);
            Destroy(gameObject);
        }
    }
}
