using UnityEngine;
using FendaTo;
using FendaTo.TextQuest;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class TqWrapZone : WrapZone
	{
		// NOTE: For the tutorial we are using this WrapZone to rotate the screen 180 degrees
		// because the player is facing to the other side.
        protected override void FlipRotation(Transform target)
        {
			// With an FPSMouseLook the view turns 180 degrees so the player keeps facing forward
			// after the wrap.
			FPSMouseLook rotator = target.GetComponent<FPSMouseLook>();
			if (rotator != null)
			{
				rotator.RotationY += 180f;
			}
			else
			{
            	base.FlipRotation(target);
			}
        }
	} // class TqWrapZone
} // namespace FendaTo.TextQuest
