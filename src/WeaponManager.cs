/*
 * Holds the weapons the player owns and cycles the selection among them. It shows only the
 * matching child model under WeaponsObject and gives each weapon's fixed stats. The list is saved
 * as one enum number per line and read back at start when a saved game exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public struct WeaponInfo
{
    public float Damage;

    public float DamageVTrees;
    public float DamageVRocks;
    public float DamageVBushes;

    public float Speed;
    public float Range;

    public WeaponInfo(float damage, float damageVTrees, float damageVRocks, float damageVBushes, float speed, float range)
    {
        Damage = damage;
        DamageVTrees = damageVTrees;
        DamageVRocks = damageVRocks;
        DamageVBushes = damageVBushes;
        Speed = speed;
        Range = range;
    }
}

public class WeaponManager : MonoBehaviour
{
    public Transform WeaponsObject;
    public Weapon SelectedWeapon;

    public static string filename_weapons = "weapons.txt";

    /// <summary>
    /// Only grows: NextWeapon wraps it with a modulo, and AddWeapon leaves it unchanged.
    /// </summary>
    private int selectedWeaponIndex;
    public List<Weapon> Weapons = new List<Weapon>();

    // Use this for initialization
    void Start()
    {
		if(PlayerPrefs.GetInt ("GameStarted") == 1)
			Load();

		// Without an entry, the modulo in NextWeapon would divide by zero.
		if(Weapons.Count == 0)
			Weapons.Add(Weapon.None);
		
        SelectWeapon(Weapons[0]);
        // Start ends on Weapons[1 % Count]. With [None, Axe] the Axe is held; with a single
        // weapon, that weapon is selected twice.
        NextWeapon();
    }

    // Update is called once per frame
    void Update()
    {
		if(Input.GetKeyUp(KeyCode.N))
		{
			NextWeapon();
		}
    }

    public void NextWeapon()
    {
        selectedWeaponIndex++;
        // For example, index 4 with three weapons selects Weapons[1].
        SelectWeapon(Weapons[selectedWeaponIndex % Weapons.Count]);
    }

    public WeaponInfo GetWeaponInfo()
    {
        return GetWeaponInfo(SelectedWeapon);
    }

    /// <summary>
    /// Speed is the cooldown in milliseconds that PlayerController.Attack waits between swings, and
    /// Range is the ray length. Any weapon not listed gets all zeros.
    /// </summary>
    public static WeaponInfo GetWeaponInfo(Weapon weapon)
    {
        switch (weapon)
        {
            case Weapon.Axe: // dmg, Dmg Trees, Dmg Rocks, dmg bushes. Speed, Range
                return new WeaponInfo(8, 20, 8, 20, 1000, 6f);
            case Weapon.Machete:
                return new WeaponInfo(12, 5, 0, 34, 800, 6f);
            case Weapon.PickAxe:
                return new WeaponInfo(5, 5, 25, 0, 1500, 6f);
            default:
                return new WeaponInfo(0f, 0, 0, 0f, 0f, 0f);
        }
    }

    public void AddWeapon(Weapon weapon)
    {
        if (!Weapons.Contains(weapon))
        {
            Weapons.Add(weapon);
        }

        // Selecting here doesn't move selectedWeaponIndex, so the next NextWeapon steps from the
        // old position.
        SelectWeapon(weapon);

        GameObject.Find("Sound - Chop Bush").GetComponent<AudioSource>().Play();
    }

    public void SelectWeapon(Weapon weapon)
    {
        SelectedWeapon = weapon;

        // Every child is hidden first, so at most one weapon model is visible, and None shows
        // none.
        for (int i = 0; i < WeaponsObject.childCount; i++)
        {
            WeaponsObject.GetChild(i).gameObject.SetActive(false);
        }

        if (weapon != Weapon.None)
            GetWeaponObject(weapon).SetActive(true);
    }

    private GameObject GetWeaponObject(Weapon weapon)
    {
        switch (weapon)
        {
            case Weapon.Axe:
                return WeaponsObject.FindChild("Axe").gameObject;
            case Weapon.Machete:
                return WeaponsObject.FindChild("Machete").gameObject;
            case Weapon.PickAxe:
                return WeaponsObject.FindChild("PickAxe").gameObject;
        }

        return null;
    }

    public void Save()
    {
		// File.Create replaces any earlier file.
		using (FileStream fs = File.Create(TerrainGenerator.GetDocumentsPath() + "_" + filename_weapons))
        {
            foreach (Weapon weapon in Weapons)
            {
                WriteToFile(fs, ((int)weapon).ToString());
				WriteToFile(fs, "\n");
            }
        }

        Debug.Log ("Saved weapons.");
    }

    void WriteToFile(FileStream fs, string val)
    {
        byte[] info = new System.Text.UTF8Encoding(true).GetBytes(val);
        fs.Write(info, 0, info.Length);
    }

    public void Load()
    {
		FileStream fs = null;
		StreamReader sr = null;

		try{
			// Loaded numbers are appended to the current list, which is not cleared first. Reading
			// stops at the first empty line or at the end of the file.
			fs = new FileStream(TerrainGenerator.GetDocumentsPath() + "_" + filename_weapons, FileMode.OpenOrCreate);
			sr = new StreamReader(fs);

			
			while (true)
			{
				string line = sr.ReadLine();

				if(string.IsNullOrEmpty(line))
					break;
				
				if(line != string.Empty)
				{
					int weaponInt = int.Parse(line);
					Weapons.Add((Weapon)weaponInt);
				}
			}
		}
		finally
		{
			if(sr != null)
				sr.Close();

			if(fs != null)
				fs.Close();
		}
	}
}
