using UnityEngine;
using System;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest {
/// <summary>
/// Speeds, gravity and fall damage settings of FPSController, plus its current velocity;
/// serializable so they are edited in the inspector.
/// </summary>
[System.Serializable]
public class FPSMovement
{
	public float walkSpeed = 4f;            // speed while walking
	public float runSpeed = 7f;             // speed while running
	public float crouchSpeed = 2f;          // speed while crouched
	public float gravity = 20f;             // downward acceleration while in the air
	public float maxFallSpeed = 30f;        // the fastest we can fall
	public float stepHeight = 0.5f;         // ground up to this far above the feet is stepped onto
	public float safeFallHeight = 4f;       // falls up to this height do no damage
	public float fallDamagePerUnit = 0.5f;  // damage for every unit fallen past safeFallHeight
	public string fallMessage = "The ground might not like you, but you were dying to meet it."; // for ground without a Ground component

	private Vector3 velocity = Vector3.zero;

	public float WalkSpeed 
	{
		get {return walkSpeed;}
		set {walkSpeed = value;}
	}

	/// <summary>
	/// World velocity applied each frame; setting it to zero stops any carried-over motion.
	/// </summary>
	public Vector3 Velocity 
	{
		get {return velocity;}
		set {velocity = value;}
	}
}

}
