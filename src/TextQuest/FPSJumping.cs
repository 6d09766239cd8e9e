// this script add Crysis-style jumping to the character controller
// by making it jump in the direction of the character controller

using UnityEngine;
using System;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest {
/// <summary>
/// Serializable so these values show up and are saved in the inspector of the component that holds
/// this object.
/// </summary>
[System.Serializable]
public class FPSJumping
{
	public bool enabled = true;             // if false, no jumping.

	public float baseHeight = 1f;           // the minimum jump height
	public float extraHeight = 4.1f;        // if we're holding the jump button, the additional velocity that we'll jump with
	public float perpAmount = 0f;           // if non-zero, jump perpendicular to what we're moving on.
	// eg if we are running up a hill, we'll jump mostly upwards instead of forwards away from the ground.

	public float steepPerpAmount = .5f;     // when steep sliding, an extra a mount of slide is added.

	private bool isJumping = false;
	private bool isHoldingJumpButton = false;
	private float lastStartTime;
	/// <summary>
	/// Starts at -100 so the first button press time lies well before any game time.
	/// </summary>
	private float lastButtonDownTime = -100;
	/// <summary>
	/// Defaults to straight up until something else sets it.
	/// </summary>
	private Vector3 jumpDirection = Vector3.up;

	public bool IsJumping 
	{
		get {return isJumping;}
		set {isJumping = value;}
	}

	public bool IsHoldingJumpButton 
	{
		get {return isHoldingJumpButton;}
		set {isHoldingJumpButton = value;}
	}

	public float LastStartTime 
	{
		get {return lastStartTime;}
		set {lastStartTime = value;}
	}

	public float LastButtonDownTime 
	{
		get {return lastButtonDownTime;}
		set {lastButtonDownTime = value;}
	}

	public Vector3 JumpDirection
	{
		get {return jumpDirection;}
		set {jumpDirection = value;}
	}

}

}
