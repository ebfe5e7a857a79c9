using UnityEngine;
using System;

public class Mob : MonoBehaviour
{
    public bool Dead = false;
    public float Health = 100.0f;

    private PlayerController player;
    private DateTime lastHit = DateTime.MinValue;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<PlayerController>();
    }

    // A live mob hits the player within 2 units for 20, at most once a second.
    void Update()
    {
        if (Dead || Vector3.Distance(transform.position, player.transform.position) > 2.0f)
            return;

        if ((DateTime.Now - lastHit).TotalMilliseconds >= 1000)
        {
            lastHit = DateTime.Now;
            player.TakeDamage(20.0f);
        }
    }

    // At 0 health the mob is dead and stays where it fell.
    public void TakeDamage(float amount)
    {
        Health -= amount;

        if (Health <= 0.0f)
        {
            Health = 0.0f;
            Dead = true;
        }
    }
}
