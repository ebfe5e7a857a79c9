/*
 * Runs the player's survival and combat. Health and energy are shown on two sliders and regenerate
 * slowly every 10 seconds. An attack casts a ray from the screen centre and acts on whatever
 * tagged object it hits. Most hits spend energy and berries refill it. Damage can kill the player,
 * after which Update stops taking input. Save writes weapons and buildings through their own
 * components.
 */
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour
{
    public GameObject ArmsModel;
    public GameObject ChoppingWoodChips;
    public GameObject ChoppingBushLeaves;
    public GameObject Blood;

    /// <summary>
    /// Start sets this to true, so Update takes the touch branch and the mouse and key bindings are
    /// skipped.
    /// </summary>
    private bool useTouch = false;

    private WeaponManager weaponManager;
    private Inventory inventory;
    private Crafting crafting;

    private DateTime lastAttack = DateTime.Now;
    /// <summary>
    /// The point of the latest hit, read by the effect methods that Invoke calls half a second
    /// later.
    /// </summary>
    private Vector3 lastHit = Vector3.zero;

    public bool Dead = false;

    public float Health = 100.0f;
    public float Energy = 100.0f;

    public float Speed = 8f;

    public bool Attacking = false;

    public AudioClip SwooshClip;

    private UISlider healthBar;
    private UISlider energyBar;

    private TerrainGenerator terrainGenerator;

    // Use this for initialization
    void Start()
    {
        weaponManager = GetComponent<WeaponManager>();
        inventory = GetComponent<Inventory>();
        crafting = GetComponent<Crafting>();

        terrainGenerator = GameObject.Find("Terrain Generator").GetComponent<TerrainGenerator>();

        healthBar = GameObject.Find("Health Bar").GetComponent<UISlider>();
        energyBar = GameObject.Find("Energy Bar").GetComponent<UISlider>();

        // Tick first runs 10 seconds in and then every 10 seconds after that.
        InvokeRepeating("Tick", 10.0f, 10.0f);

        useTouch = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Both values run from 0 to 100 and are mapped to the slider's 0 to 1; they refresh even
        // while dead.
        healthBar.sliderValue = (Health / 100.0f);
        energyBar.sliderValue = (Energy / 100.0f);

        if (Dead)
            return;

        if (!useTouch)
        {
            if (Input.GetMouseButton(0))
            {
                Attack();
            }

            if (Input.GetKeyUp(KeyCode.Alpha1))
            {
                crafting.Craft(Craftable.Fire);
            }

            if (Input.GetKeyUp(KeyCode.K))
            {
                Save();
            }
        }
        else
        {
            // Attacking is set by other components. While it stays true, Attack is tried every
            // frame and its cooldown limits the rate.
            if (Attacking)
                Attack();

            gameObject.GetComponent<MouseLook>().enabled = false;
            Camera.main.GetComponent<MouseLook>().enabled = false;
        }
    }

    void Tick()
    {
        // Each tick gives 0.5 energy and 1 health, so refilling energy from 50 takes 100 ticks,
        // about 1000 seconds.
        if (Energy < 100.0f)
        {
            Energy += 0.5f;
        }

        if (Health < 100.0f)
        {
            Health += 1;
        }
    }

    public void Attack()
    {
        if (weaponManager.SelectedWeapon == Weapon.None)
            return;

        if (Energy <= 0.0f)
            return;

        // An attack needs a weapon, some energy, no open window, and the weapon's Speed in
        // milliseconds since the last swing. The Axe, at 1000, swings at most once a second.
        TimeSpan diff = DateTime.Now - lastAttack;

        WeaponInfo wi = weaponManager.GetWeaponInfo();

        if (diff.TotalMilliseconds > wi.Speed)
        {
            if (GameObject.Find("UI Root").GetComponent<UIManager>().WindowOpen())
                return;

            ArmsModel.GetComponent<Animation>().Play("attack");

            lastAttack = DateTime.Now;

            bool playSwoosh = true;

            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
            RaycastHit hit;

            // The ray length is the weapon's Range, which is 6 units for every listed weapon; the
            // hit object's tag picks the action.
            if (Physics.Raycast(ray, out hit, wi.Range))
            {
                if (hit.transform.gameObject.tag == "Tree")
                {
                    UseEnergy();

                    Tree tree = hit.transform.gameObject.GetComponent<Tree>();

                    lastHit = hit.point;

                    // Felled is read before Chop, so the chips play for the blow that fells the
                    // tree but not for any later blow.
                    if (!tree.Felled)
                        Invoke("PlayWoodChips", 0.5f);

                    tree.Chop(wi.DamageVTrees);
                }
                else if (hit.transform.gameObject.tag == "Rocks")
                {
                    UseEnergy();

                    lastHit = hit.point;

                    Rocks rock = hit.transform.gameObject.GetComponent<Rocks>();
                    rock.Mine(wi.DamageVRocks);
                }
                else if (hit.transform.gameObject.tag == "Bush")
                {
                    UseEnergy();

                    lastHit = hit.point;

                    Bush bush = hit.transform.gameObject.GetComponent<Bush>();
                    bush.Chop(wi.DamageVBushes);

                    Invoke("PlayLeaves", 0.5f);
                }
                else if (hit.transform.gameObject.tag == "Log")
                {
                    // Picking up a log costs no energy, stops the swing animation and suppresses
                    // the swoosh.
                    ArmsModel.GetComponent<Animation>().Stop();

                    playSwoosh = false;

                    inventory.AddToBag(Item.Log, 1);
                    Destroy(hit.transform.gameObject);

                    GameObject.Find("HUD Message").GetComponent<HUDMessage>().ShowMessage("Picked up log");

                    GameObject.Find("Sound - Chop Bush").GetComponent<AudioSource>().Play();
                }
                else if(hit.transform.gameObject.tag == "Mob")
                {
                    UseEnergy();

                    lastHit = hit.point;

                    Mob mob = hit.transform.gameObject.GetComponent<Mob>();
                    if(!mob.Dead)
                        Invoke("PlayBlood", 0.5f);

                    mob.TakeDamage(wi.Damage);
                }
                else if (hit.transform.gameObject.tag == "Berries")
                {
                    lastHit = hit.point;
                    PlayLeaves();

                    GameObject.Find("Sound - Chop Bush").GetComponent<AudioSource>().Play();

                    ArmsModel.GetComponent<Animation>().Stop();

                    playSwoosh = false;

                    // Berries refill energy to full and cost none.
                    Energy = 100;
                    Destroy(hit.transform.gameObject);

                    GameObject.Find("HUD Message").GetComponent<HUDMessage>().ShowMessage("You eat some berries");

					// Destroy takes effect at the end of the frame, so the transform can still be
					// read here.
					terrainGenerator.FelledTrees.Add(hit.transform.position);
                }
            }

            if (playSwoosh)
                Invoke("PlaySwoosh", 0.25f);
        }
    }

    private void PlaySwoosh()
    {
        GetComponent<AudioSource>().PlayOneShot(SwooshClip);
    }

    private void UseEnergy()
    {
        // Each hit costs 5 energy, floored at 0. From 12, the next hit leaves 7 and shows the
        // warning.
        Energy -= 5.0f;

        if (Energy < 0)
        {
            Energy = 0;
        }

        if (Energy < 10.0f)
        {
            GameObject.Find("HUD Message").GetComponent<HUDMessage>().ShowMessage("You are low on energy\nEat something or rest by a fire");
        }
    }

    private void PlayBlood()
    {
        Instantiate(Blood, lastHit, Quaternion.identity);
    }

    private void PlayWoodChips()
    {
        Instantiate(ChoppingWoodChips, lastHit, Quaternion.identity);
    }

    private void PlayLeaves()
    {
        Instantiate(ChoppingBushLeaves, lastHit, Quaternion.identity);
    }

    public void TakeDamage(float amount)
    {
        GameObject.Find("DamageIndicator").SendMessage("FlashWhenHit");

        Health -= amount;
        
        // Once health reaches or passes 0, it is floored at 0 and Die is called.
        if(Health <= 0.0f)
        {
            Health = 0.0f;
            Die();
        }
    }
	
	void Die()
	{
		// Dead stops Update from handling input and makes NextWeaponButton and TouchLook ignore
		// touches.
		Dead = true;
		
		GetComponent<CharacterController>().enabled = false;
		
		Camera.main.GetComponent<GrayscaleEffect>().enabled = true;
		
		GameObject.Find("UI Root").GetComponent<UIManager>().ShowDeathMenu();
	}

    public void Save()
    {
        weaponManager.Save();
        crafting.Save();

        // WeaponManager and Crafting load what was saved at the next start once this is set.
        PlayerPrefs.SetInt("GameStarted", 1);
    }
}
