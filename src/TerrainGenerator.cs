using UnityEngine;
using System.Collections.Generic;

public class TerrainGenerator : MonoBehaviour
{
    // Where trees were cut down and berries eaten.
    public List<Vector3> FelledTrees = new List<Vector3>();

    // The terrain tiles are this object's children. Crafting loads the saved buildings in Awake,
    // so by now it can stand them again on their tiles.
    void Start()
    {
        Crafting crafting = GameObject.Find("Player").GetComponent<Crafting>();

        for (int i = 0; i < transform.childCount; i++)
        {
            crafting.GetBuildingsForTile(transform.GetChild(i));
        }
    }

    // The save files are named by appending "_" and a file name to this path.
    public static string GetDocumentsPath()
    {
        return Application.persistentDataPath + "/";
    }
}
