using UnityEngine;
using System.Linq;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest {
[AddComponentMenu("Text Quest/Player/Movement/Input")]
	public class FPSInput : MonoBehaviour 
{


	private FPSController motor;

	// Use this for initialization	
	void  Awake (){
		motor = GetComponent<FPSController>();
	}

	void  Update (){
		// GetKeyDown is true only on the frame the key goes down, so holding jump does not set
		// inputJump again on later frames.
		motor.inputJump = Input.GetKeyDown(Options.Jump);
		// The setting defaults to true, so run works as a toggle unless it has been turned off;
		// when off, run lasts only while the key is held.
		if (!GameSettings.GetBool(SettingsUtility.SettingsId.GameToggleRun, true, SettingsUtility.SettingsType.Game)) 
		{
			motor.inputRun = Input.GetKey(Options.Sprint);
		}
		else
		{
			if (Input.GetKeyDown(Options.Sprint)) 
			{
				// In toggle mode inputRun keeps its value between frames and changes only on a new
				// press.
				motor.inputRun = !motor.inputRun;
			}
		}
		
		if (!GameSettings.GetBool(SettingsUtility.SettingsId.GameToggleCrouch, true, SettingsUtility.SettingsType.Game)) 
		{
			motor.inputCrouch = Input.GetKey(Options.Crouch);
		}
		else
		{
			if (Input.GetKeyDown(Options.Crouch)) 
			{
				motor.inputCrouch = !motor.inputCrouch;
			}
			
		}
	}
	
	// Called once per frame, after Update
	void  LateUpdate (){
		// Get the input vector from kayboard or analog stick
		Vector3 directionVector = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));

		// Skipping zero input avoids dividing by a zero length. Example: half stick tilt gives
		// length 0.5, squared to 0.25, so a quarter of full input; a diagonal near (1,1) has
		// length about 1.41 and is capped to 1.
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		
		// Apply the direction to the FPSController
		motor.inputMoveDirection = transform.rotation * directionVector;


	}
}

}
