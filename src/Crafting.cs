/*
 * Keeps the recipe table and a record of every building the player has placed, grouped by the
 * position of the terrain tile each one stands on. Craft aims a ray from the screen centre, and
 * CraftAtTile spawns the prefab under that tile, charges the ingredients to the Inventory on the
 * same GameObject and records a BuildingInfo. Save writes the record to a text file, and Awake
 * reads it back through Load once the recipes exist. GetBuildingsForTile later respawns a tile's
 * buildings from that record without charging or recording them again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// One placed building: its craftable kind and the world position and rotation the spawned clone
/// ended up with, lift included.
/// </summary>
public struct BuildingInfo
{
    public Craftable Craftable;
    public Vector3 Loc;
    public Quaternion Rotation;

    public BuildingInfo(Craftable craftable, Vector3 loc, Quaternion rotation)
    {
        this.Craftable = craftable;
        this.Loc = loc;
        this.Rotation = rotation;
    }
}

public struct Ingredient
{
    public Item Item;
    public int Quantity;

    public Ingredient(Item item, int quantity)
    {
        this.Item = item;
        this.Quantity = quantity;
    }
}

public class Crafting : MonoBehaviour
{
    Inventory inventory;
    /// <summary>
    /// Filled in Awake. A craftable missing here can't be crafted, and the indexers in
    /// GetIngredientsForItem and CraftAtTile throw for it.
    /// </summary>
    public Dictionary<Craftable, List<Ingredient>> RecipeList = new Dictionary<Craftable, List<Ingredient>>();
    /// <summary>
    /// Keyed by the tile's transform position; each list holds that tile's buildings in the order
    /// they were placed or loaded.
    /// </summary>
    public Dictionary<Vector3, List<BuildingInfo>> Buildings = new Dictionary<Vector3, List<BuildingInfo>>();

    public static string filename_buildings = "buildings.txt";

    void Awake()
    {
        List<Ingredient> cabinRecipe = new List<Ingredient>();
        cabinRecipe.Add(new Ingredient(Item.Log, 16));
        RecipeList.Add(Craftable.Cabin, cabinRecipe);

        List<Ingredient> fenceRecipe = new List<Ingredient>();
        fenceRecipe.Add(new Ingredient(Item.Log, 6));
        RecipeList.Add(Craftable.Fence, fenceRecipe);

        List<Ingredient> wallRecipe = new List<Ingredient>();
        wallRecipe.Add(new Ingredient(Item.Stone, 12));
        RecipeList.Add(Craftable.Wall, wallRecipe);

        List<Ingredient> FireRecipe = new List<Ingredient>();
        FireRecipe.Add(new Ingredient(Item.Stick, 6));
        FireRecipe.Add(new Ingredient(Item.Stone, 4));
        FireRecipe.Add(new Ingredient(Item.Leaf, 6));
        RecipeList.Add(Craftable.Fire, FireRecipe);

        inventory = GetComponent<Inventory>();

        // PlayerController.Save sets this flag, so a fresh game skips reading the file.
        if (PlayerPrefs.GetInt("GameStarted") == 1)
        {
            Load();
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// Returns true only if the bag holds at least the needed quantity of each ingredient, and
    /// removes nothing. For example, Fire with 5 sticks fails on the first ingredient even when
    /// there is enough stone and leaves.
    /// </summary>
    public bool CanBeCrafted(Craftable craftable)
    {
        if (RecipeList.ContainsKey(craftable))
        {
            List<Ingredient> recipe = RecipeList[craftable];

            foreach (Ingredient i in recipe)
            {
                if (inventory.GetNumItemsOfType(i.Item) < i.Quantity)
                {
                    return false;
                }
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    public List<Ingredient> GetIngredientsForItem(Craftable item)
    {
        return RecipeList[item];
    }

    /// <summary>
    /// CanBeCrafted is not consulted here, so a caller that needs the ingredient check makes it
    /// first.
    /// </summary>
    public void Craft(Craftable itemToCraft)
    {
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
        RaycastHit hit;

        // Only a terrain object within 80 units of the camera takes a building; anything else, or
        // no hit at all, falls through to the message below.
        if (Physics.Raycast(ray, out hit, 80f))
        {
            if (hit.transform.gameObject.tag == "Terrain")
            {
                CraftAtTile(hit.transform, itemToCraft, hit.point, transform.rotation, true);
                return;
            }
        }

        GameObject.Find("HUD Message").GetComponent<HUDMessage>().ShowMessage("Too far to build");
    }

    /// <summary>
    /// With save true this is a new craft: the clone is lifted 10 units, the recipe is removed from
    /// the bag and the result is recorded. With save false it only respawns a recorded building.
    /// </summary>
    void CraftAtTile(Transform tile, Craftable itemToCraft, Vector3 pos, Quaternion rotation, bool save)
    {
        GameObject prefab = Resources.Load("Buildings/" + GetPrefabName(itemToCraft)) as GameObject;
        // A reload passes the stored position, which already holds the 10-unit lift.
        pos = new Vector3(pos.x, pos.y + (save ? 10f : 0f), pos.z);
        GameObject clone = Instantiate(prefab, pos, rotation) as GameObject;
        clone.transform.parent = tile;

        if (save)
        {
            List<Ingredient> recipe = RecipeList[itemToCraft];

            foreach (Ingredient i in recipe)
            {
                inventory.RemoveFromBag(i.Item, i.Quantity);
            }

            BuildingInfo info = new BuildingInfo(itemToCraft, clone.transform.position, clone.transform.rotation);
            // The key is the tile's position, not the building's own, because that is what
            // GetBuildingsForTile looks up.
            AddToBuildings(tile.position, info);
        }
    }

    void AddToBuildings(Vector3 loc, BuildingInfo info)
    {
        if (Buildings.ContainsKey(loc))
        {
            Buildings[loc].Add(info);
        }
        else
        {
            List<BuildingInfo> infoList = new List<BuildingInfo>();
            infoList.Add(info);
            Buildings[loc] = infoList;
        }
    }

    public void GetBuildingsForTile(Transform tile)
    {
        Vector3 loc = tile.position;

        if (Buildings.ContainsKey(loc))
        {
            foreach (BuildingInfo info in Buildings[loc])
            {
                // save is false, so the replay neither charges ingredients nor adds a second copy
                // of the entry.
                CraftAtTile(tile, info.Craftable, info.Loc, info.Rotation, false);
            }
        }
    }

    public void Save()
    {
		using (FileStream fs = File.Create(TerrainGenerator.GetDocumentsPath() + "_" + filename_buildings))
        {
            foreach (KeyValuePair<Vector3, List<BuildingInfo>> pair in Buildings)
            {
                // Each tile becomes one line: its position cut to whole numbers, then ';', then
                // each building as 'kind|x,y,z|qx,qy,qz,qw$'. A tile at (10.7, 0, 20) with one
                // kind-2 building at (10.7, 10, 20) gives '10,0,20;2|10.7,10,20|0,0,0,1$'.
                WriteToFile(fs, ((int)pair.Key.x) + "," + ((int)pair.Key.y) + "," + ((int)pair.Key.z));
                WriteToFile(fs, ";");

                foreach (BuildingInfo info in pair.Value)
                {
                    WriteToFile(fs, ((int)info.Craftable) + "|");
                    // Floats are written and read back in the invariant culture, so a decimal
                    // comma can't split them.
                    WriteToFile(fs, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}|", info.Loc.x, info.Loc.y, info.Loc.z));
                    WriteToFile(fs, string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", info.Rotation.x, info.Rotation.y, info.Rotation.z, info.Rotation.w));
                    WriteToFile(fs, "$");
                }

                WriteToFile(fs, "\n");
            }
        }

        Debug.Log("Saved buildings");
    }

    void WriteToFile(FileStream fs, string val)
    {
        // GetBytes adds no byte-order mark, so the written pieces join into one plain UTF-8 text.
        byte[] info = new System.Text.UTF8Encoding(true).GetBytes(val);
        fs.Write(info, 0, info.Length);
    }

    void Load()
    {
		FileStream fs = null;
		StreamReader sr = null;

		try{
			// OpenOrCreate leaves an empty file when none exists, so the first ReadLine returns
			// null and nothing loads. Reading stops at the first empty line.
			fs = new FileStream(TerrainGenerator.GetDocumentsPath() + "_" + filename_buildings, FileMode.OpenOrCreate);
			sr = new StreamReader(fs);

			while (true)
			{
				string line = sr.ReadLine();
				
				if(string.IsNullOrEmpty(line))
					break;
				
				string[] fullParts = line.Split(';');
				
				string[] loc = fullParts[0].Split(',');
				Vector3 tileLoc = new Vector3(int.Parse(loc[0]), int.Parse(loc[1]), int.Parse(loc[2]));
				
				// The trailing '$' leaves an empty last piece, which splits into a single part and
				// so fails the three-part check.
				string[] buildings = fullParts[1].Split('$');
				for (int i = 0; i < buildings.Length; i++)
				{
					string[] bPieces = buildings[i].Split('|');
					
					if (bPieces.Length == 3)
					{
						Craftable craftable = (Craftable)(int.Parse(bPieces[0]));
						string[] l = bPieces[1].Split(',');
						Vector3 buildingLoc = new Vector3(float.Parse(l[0], CultureInfo.InvariantCulture), float.Parse(l[1], CultureInfo.InvariantCulture), float.Parse(l[2], CultureInfo.InvariantCulture));
						string[] r = bPieces[2].Split(',');
						Quaternion rotation = new Quaternion(float.Parse(r[0], CultureInfo.InvariantCulture), float.Parse(r[1], CultureInfo.InvariantCulture),
							float.Parse(r[2], CultureInfo.InvariantCulture), float.Parse(r[3], CultureInfo.InvariantCulture));
						
						BuildingInfo info = new BuildingInfo(craftable, buildingLoc, rotation);
						
						if (Buildings.ContainsKey(tileLoc))
						{
							Buildings[tileLoc].Add(info);
						}
						else
						{
							List<BuildingInfo> infos = new List<BuildingInfo>();
							infos.Add(info);
							Buildings[tileLoc] = infos;
						}
					}
				}
			}
		}
		finally{
			if(sr != null)
				sr.Close();
			
			if(fs != null)
				fs.Close();
		}
    }

    /// <summary>
    /// Maps a craftable to its prefab name under Resources/Buildings; any kind not listed falls
    /// back to the cabin.
    /// </summary>
    string GetPrefabName(Craftable item)
    {
        switch (item)
        {
            case Craftable.Wall:
                return "Stone Wall";
            case Craftable.Fence:
                return "Wooden Wall";
            case Craftable.Cabin:
                return "Cabin";
            case Craftable.Fire:
                return "Fire";
        }

        return "Cabin";
    }
}
