using UnityEngine;

public class WeaponPickup : MonoBehaviour
{
    // The weapon lying here.
    public Weapon Weapon;

    private Transform player;

    void Start()
    {
        player = GameObject.Find("Player").transform;
    }

    // The player picks it up by coming within 1.5 units.
    void Update()
    {
        if (Vector3.Distance(transform.position, player.position) < 1.5f)
        {
            player.GetComponent<WeaponManager>().AddWeapon(Weapon);
            Destroy(gameObject);
        }
    }
}
