using UnityEngine;
using System;
using FendaTo.Common;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest {
/// <summary>
/// Moves the hero's transform every frame from the inputs FPSInput fills: walk, run and crouch
/// speeds, jumping and gravity. The ground is found with a downward ray; with nothing below, it is
/// the height the hero was last placed at.
/// </summary>
[AddComponentMenu("Text Quest/Player/Movement/Controller")]
public class FPSController : MonoBehaviour
{
	/// <summary>
	/// While false the move, jump, run and crouch inputs are ignored; gravity and
	/// autoMoveDirection still apply.
	/// </summary>
	public bool canControl = true;

	public FPSMovement movement = new FPSMovement();

	public FPSJumping jumping = new FPSJumping();

	[NonSerialized] public Vector3 inputMoveDirection = Vector3.zero;
	[NonSerialized] public bool inputJump = false;
	[NonSerialized] public bool inputRun = false;
	[NonSerialized] public bool inputCrouch = false;

	/// <summary>
	/// Added to the input direction whether or not the hero can be controlled.
	/// </summary>
	[NonSerialized] public Vector3 autoMoveDirection = Vector3.zero;

	/// <summary>
	/// Raised on every landing with the damage of the fall (0 up to safeFallHeight) and the fall
	/// message of the Ground landed on.
	/// </summary>
	public event Action<float, string> LandOnGround = delegate { };

	private bool grounded = true;
	private bool walking = false;
	private bool running = false;
	private bool crouched = false;
	private bool placed = false;
	private float fallStartHeight;
	private float baseGroundHeight;
	private Vector3 lastPosition;

	public bool IsGrounded { get { return grounded; } }

	/// <summary>
	/// True while moving at any gait, running and crouched included.
	/// </summary>
	public bool IsWalking { get { return walking; } }

	public bool IsRunning { get { return running; } }

	public bool IsCrouched { get { return crouched; } }

	private void SetCrouched(bool value)
	{
		if (crouched == value) { return; }

		crouched = value;
		HUDView hud = UI.Get<HUDView>();
		if (hud != null)
		{
			if (crouched)
				hud.ShowCrouchIndicator();
			else
				hud.HideCrouchIndicator();
		}
	}

	/// <summary>
	/// Height of the nearest solid ground below a point, searched from one step above it so ground
	/// the hero can step onto counts; triggers and the hero's own colliders are skipped. Also gives
	/// the fall message of the ground found.
	/// </summary>
	private float GroundHeight(Vector3 position, out string fallMessage)
	{
		RaycastHit hit;
		Vector3 origin = position + Vector3.up * movement.stepHeight;
		fallMessage = movement.fallMessage;

		while (Physics.Raycast(origin, Vector3.down, out hit, Mathf.Infinity))
		{
			if (!hit.collider.isTrigger && !hit.transform.IsChildOf(transform))
			{
				Ground groundInfo = hit.transform.GetComponent<Ground>();
				if (groundInfo)
				{
					fallMessage = groundInfo.GetFallMessage(hit.point);
				}
				return hit.point.y;
			}
			// Searches on from just below the collider that was skipped.
			origin = new Vector3(origin.x, Mathf.Min(hit.point.y, hit.collider.bounds.min.y) - 0.001f, origin.z);
		}

		return baseGroundHeight;
	}

	void Update()
	{
		// Anything else that moved the hero (spawning, fades, wrapping) sets it down in place:
		// that is never a fall.
		if (!placed || transform.position != lastPosition)
		{
			placed = true;
			grounded = true;
			jumping.IsJumping = false;
			baseGroundHeight = transform.position.y;
			movement.Velocity = new Vector3(movement.Velocity.x, 0f, movement.Velocity.z);
		}

		if (canControl)
		{
			SetCrouched(inputCrouch);
		}

		Vector3 direction = (canControl ? inputMoveDirection : Vector3.zero) + autoMoveDirection;
		direction.y = 0f;
		if (direction.magnitude > 1f)
		{
			direction = direction.normalized;
		}

		walking = direction.magnitude > 0.01f;
		running = walking && canControl && inputRun && !crouched;
		float speed = crouched ? movement.crouchSpeed : (running ? movement.runSpeed : movement.walkSpeed);

		Vector3 velocity = movement.Velocity;
		velocity.x = direction.x * speed;
		velocity.z = direction.z * speed;

		if (grounded)
		{
			velocity.y = 0f;
			if (canControl && inputJump && jumping.enabled)
			{
				// Starting speed that peaks baseHeight above the ground under this gravity.
				velocity.y = Mathf.Sqrt(2f * movement.gravity * jumping.baseHeight);
				grounded = false;
				jumping.IsJumping = true;
				jumping.LastStartTime = Time.time;
				fallStartHeight = transform.position.y;
			}
		}
		else
		{
			velocity.y = Mathf.Max(velocity.y - movement.gravity * Time.deltaTime, -movement.maxFallSpeed);
		}
		// A jump request is used once; FPSInput sets it again on the next key press.
		inputJump = false;

		Vector3 position = transform.position + velocity * Time.deltaTime;
		string fallMessage;
		float ground = GroundHeight(position, out fallMessage);

		if (grounded)
		{
			// Follows ground up or down by at most a step; a bigger drop starts a fall.
			if (position.y - ground > movement.stepHeight)
			{
				grounded = false;
				fallStartHeight = position.y;
			}
			else
			{
				position.y = ground;
			}
		}
		else
		{
			fallStartHeight = Mathf.Max(fallStartHeight, position.y);
			if (velocity.y <= 0f && position.y <= ground)
			{
				position.y = ground;
				velocity.y = 0f;
				grounded = true;
				jumping.IsJumping = false;

				float height = fallStartHeight - ground;
				float damage = height > movement.safeFallHeight ? (height - movement.safeFallHeight) * movement.fallDamagePerUnit : 0f;
				LandOnGround(damage, fallMessage);
			}
		}

		movement.Velocity = velocity;
		transform.position = position;
		lastPosition = transform.position;
	}
}

}
