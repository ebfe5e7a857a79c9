/*
 * A tree loses health when chopped. At 0 or below, it records its position in the Terrain
 * Generator's FelledTrees, spawns three copies of LogPrefab where it stood, and destroys itself.
 */
using UnityEngine;

public class Tree : MonoBehaviour
{
    public bool Felled = false;
    public float Health = 100.0f;

    public GameObject LogPrefab;

    public void Chop(float damage)
    {
        Health -= damage;

        // A felled tree drops 3 logs where it stood and is removed.
        if (Health <= 0.0f)
        {
            Felled = true;

            GameObject.Find("Terrain Generator").GetComponent<TerrainGenerator>().FelledTrees.Add(transform.position);

            for (int i = 0; i < 3; i++)
            {
                Instantiate(LogPrefab, transform.position, Quaternion.identity);
            }

            Destroy(gameObject);
        }
    }
}
