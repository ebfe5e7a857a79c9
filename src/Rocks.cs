using UnityEngine;

public class Rocks : MonoBehaviour
{
    public float Health = 100.0f;

    public void Mine(float damage)
    {
        Health -= damage;

        // A mined rock gives 4 stones, what a Fire needs, and is removed.
        if (Health <= 0.0f)
        {
            GameObject.Find("Player").GetComponent<Inventory>().AddToBag(Item.Stone, 4);
            Destroy(gameObject);
        }
    }
}
