/*
 * Turns the direction flags set by other components into a rigidbody velocity on each physics
 * step. It adds gravity, a decaying jump pulse, and vertical movement when flying or underwater,
 * and rotates the motion by the object's current yaw only.
 */
using UnityEngine;
using System;


[RequireComponent(typeof(Rigidbody))]
public class MovementController : MonoBehaviour {
	
	public bool Flying = false;

	public bool MOVING_FORWARDS;
	public bool MOVING_BACKWARDS;
	public bool MOVING_LEFT;
	public bool MOVING_RIGHT;

	public bool MOVING_UP;
	public bool MOVING_DOWN;

	private DateTime lastJump = DateTime.Now;
	public bool Underwater = false;
	public float JumpAmount = 0.0f;
	private int jumpDuration;

	public float XRot = 0.0f;
	public float YRot = 0.0f;
	
	public float MoveSpeed = 5.0f;
	public float Gravity = 15.0f;

	void FixedUpdate()
	{
		// The yaw that TouchLook turns the player to.
		XRot = transform.localEulerAngles.y;

		if(YRot < -90.0f) YRot = -90.0f;
		if(YRot > 90.0f) YRot = 90.0f;

		if (XRot < -180.0f) XRot += 360.0f;
		if (XRot >= 180.0f) XRot -= 360.0f;

		Vector3 localMotion = new Vector3(0.0f, 0.0f, 0.0f);
		Vector3 worldMotion = new Vector3(0.0f, 0.0f, 0.0f);

		if(!Flying)
		{
			// Underwater, gravity drops to 5%, which is 0.75 with the default of 15.
			localMotion.y -= Underwater ? Gravity * 0.05f : Gravity;
		}
		
		float speedToUse = Underwater ? MoveSpeed * 0.5f : MoveSpeed;
		
		// Jump(10) starts at 10. Each step subtracts 0.5 and uses the rest as upward speed (9.5 on
		// the first step) until 350 ms have passed.
		if(JumpAmount > 0)
		{
			if((DateTime.Now - lastJump).TotalMilliseconds > jumpDuration)
			{
				JumpAmount = 0.0f;
			}
			else
			{
				JumpAmount -= 0.5f;
				localMotion.y = Underwater ? JumpAmount * 0.25f : JumpAmount;
			}
		}

		if(MOVING_FORWARDS)
			localMotion.z = speedToUse;
		else if (MOVING_BACKWARDS)
			localMotion.z = -speedToUse;

		if(MOVING_LEFT)
			localMotion.x = -speedToUse;
		else if(MOVING_RIGHT)
			localMotion.x = speedToUse;

		if(Flying || Underwater)
		{
			if(MOVING_UP)
				localMotion.y += speedToUse;

			if(MOVING_DOWN)
				localMotion.y -= speedToUse;
		}
		
		RaycastHit hit;

		// When moving down with terrain within 10 units below, vertical motion is zeroed, which
		// also stops any descent inside that range.
		if(localMotion.y < 0.0f && Physics.Raycast(transform.position, -Vector3.up, out hit, 10.0f))
		{
			if(hit.transform.gameObject.tag == "Terrain")
				localMotion.y = 0.0f;
		}

		if(localMotion.sqrMagnitude > 0.0f)
		{
			worldMotion = Quaternion.Euler(new Vector3(0.0f, XRot, 0.0f)) * localMotion;
		}

		rigidbody.velocity = worldMotion;
	}
	
	public void Jump()
	{
		Jump(10);
	}
	
	public void Jump(int amount)
	{
		// A new jump is refused until the running one resets JumpAmount to 0.
		if(JumpAmount == 0)
		{
			lastJump = DateTime.Now;
			JumpAmount = amount;
			jumpDuration = 350;
		}
	}
}
