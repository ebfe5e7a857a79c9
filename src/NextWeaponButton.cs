/*
 * Cycles to the next weapon when a touch lands on this object's GUI texture, unless the player is
 * dead or a window is open.
 */
using UnityEngine;
using System;

public class NextWeaponButton : MonoBehaviour {
	
	PlayerController playerController;
	WeaponManager weaponManager;
	UIManager uiManager;
	
	DateTime lastChange = DateTime.Now;

	void Start () {
		playerController = GameObject.Find("Player").GetComponent<PlayerController>();
		weaponManager = GameObject.Find("Player").GetComponent<WeaponManager>();
		uiManager = GameObject.Find("UI Root").GetComponent<UIManager>();
	}
	
	void Update () {
	
		playerController.Attacking = false;
		
		if(playerController.Dead)
			return;
	
		if(Input.touchCount > 0)
		{			
			foreach(Touch touch in Input.touches)
			{
				if(guiTexture.HitTest(touch.position))
				{
					if(uiManager.WindowOpen())
						return;
					
					// Changes are spaced at least 500 ms apart, so a touch held across frames
					// doesn't cycle on every frame.
					if((DateTime.Now - lastChange).TotalMilliseconds < 500)
						return;

					lastChange = DateTime.Now;
					
					weaponManager.NextWeapon();
					
					if(weaponManager.SelectedWeapon != Weapon.None)
						GameObject.Find ("Sound - Chop Bush").GetComponent<AudioSource>().Play();
					
					break;
				}
			}
		}
	}
}
