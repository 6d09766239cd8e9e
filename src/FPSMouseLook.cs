/*
 * Rotates this object from mouse movement each frame while canLook is true. MouseXAndY mode turns
 * left and right from the current angle, and tilts up and down from an accumulated rotationY
 * clamped to minimumY..maximumY. MouseX mode accumulates the turn into rotationY, clamped to
 * minAngle..maxAngle only when ClampRotation is set. MouseY mode only tilts, keeping the current
 * turn.
 */
using UnityEngine;

[AddComponentMenu("Text Quest/Player/Movement/Mouse Look")]
	public class FPSMouseLook : MonoBehaviour {

	public enum RotationAxes {MouseXAndY = 0, MouseX = 1, MouseY = 2}
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;

	public bool canLook = true;

	public float minimumY = -60F;
	public float maximumY = 60F;

	/// <summary>
	/// Holds the tilt in the Mouse Y modes but the turn in MouseX mode.
	/// </summary>
	private float rotationY = 0F;

	private float minAngle = 0;
	private float maxAngle = 90;

	private bool clampRotation = false;

	public bool ClampRotation {
		get{ return this.clampRotation; }
		set{ this.clampRotation = value; }
	}

	public float MinAngle {
		set{ this.minAngle = value; }
	}

	public float MaxAngle {
		set{ this.maxAngle = value; }
	}

	public float RotationY {
		get {return this.rotationY;}
		set {this.rotationY = value;}
	}
	
	void Update ()
	{	
		if (canLook) {
			if (axes == RotationAxes.MouseXAndY) {
				float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
			
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
				// Negating rotationY makes positive Mouse Y input tilt upward, since a positive X
				// Euler angle tilts downward.
				transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0);
			} else if (axes == RotationAxes.MouseX) {
				rotationY += Input.GetAxis("Mouse X") * sensitivityX;
				
				if (this.ClampRotation) {
					rotationY = Mathf.Clamp (rotationY, minAngle, maxAngle);
				}
				
				transform.localEulerAngles = new Vector3(0, rotationY, 0);
			} else {
				rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
				rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			
				transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
			}
		}
	}
	

}
