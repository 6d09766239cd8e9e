/*
 * Sprint tutorial room whose corridor grows ahead of the player. Each physics step compares the
 * player's distance to the end wall with a buffer, moves the end wall forward or back, and resizes
 * the side walls and floor so they span from wall to wall. Awake caches the values this needs, and
 * CompleteTutorial restores the floor tiling.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class SprintRoom : TutorialRoom
	{
	    public Transform startWall;
        public Transform endWall;
        public Transform leftWall;
        public Transform rightWall;
        public Transform floor;
        /// <summary>
        /// Distance ahead of the player at which the end wall starts moving forward; it moves back
        /// only when the distance is beyond bufferSize + 2.
        /// </summary>
        public float bufferSize = 20f;

        private Transform playerPos;
        private Vector2 floorMatScale = Vector2.one;
        private Vector3 floorInitialScale = Vector3.one;
        private Vector3 wallInitialPosition = Vector3.zero;
        private float moveSpeed;

		public override void StartTutorial()
		{
			base.StartTutorial();
		}

		public override void FinishTutorial()
		{
	        UI.Get<HUDView>().SetInfoText(string.Empty, true, 5.0f, 0.5f, 1.0f);
			// Unlike the base, this does not activate the exit; it only empties the HUD text and
			// raises completion.
			CompleteTutorial();
		}

        public override void CompleteTutorial()
        {
			// Restores the tiling captured in Awake, undoing the stretching from resizing.
			floor.GetComponent<Renderer>().material.mainTextureScale = floorMatScale;
			
			base.CompleteTutorial();
        }

		public override void ShowText(int index)
		{
            string text = tutorialText[index];

            text = text.Replace("SPRINT", Options.Sprint.ToString());

			UI.Get<HUDView>().SetInfoText(text, false, 5.0f, 0.5f, 1.0f);
		}

		void ExpandWall ()
		{
			endWall.Translate(Vector3.forward * moveSpeed * Time.fixedDeltaTime);
			// Side wall length is endZ + |startZ|, and its centre sits half that length behind the
			// end wall. With startZ = -10 and endZ = 30, the length is 40 and the centre is 10.
			leftWall.localPosition = new Vector3(leftWall.localPosition.x, leftWall.localPosition.y, endWall.localPosition.z - (endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z))/2);
			leftWall.localScale = new Vector3(endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z), leftWall.localScale.y, leftWall.localScale.z);
			rightWall.localPosition = new Vector3(rightWall.localPosition.x, rightWall.localPosition.y, endWall.localPosition.z - (endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z))/2);
			rightWall.localScale = new Vector3(endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z), rightWall.localScale.y, rightWall.localScale.z);
			floor.localPosition = new Vector3(floor.localPosition.x, floor.localPosition.y, (endWall.localPosition.z + startWall.localPosition.z)/2);
			floor.localScale = new Vector3(floor.localScale.x, endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z), floor.localScale.z);
			// Tiling is scaled by the ratio to the initial scale so the pattern keeps its density:
			// a floor stretched from 20 to 40 tiles twice as often along that axis.
			floor.GetComponent<Renderer>().material.mainTextureScale = new Vector2(floor.localScale.x/floorInitialScale.x, floor.localScale.y/floorInitialScale.y);
		}

		void ShrinkWall ()
		{
			endWall.Translate(Vector3.back * moveSpeed * Time.fixedDeltaTime);
			leftWall.localPosition = new Vector3(leftWall.localPosition.x, leftWall.localPosition.y, endWall.localPosition.z - (endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z))/2);
			leftWall.localScale = new Vector3(endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z), leftWall.localScale.y, leftWall.localScale.z);
			rightWall.localPosition = new Vector3(rightWall.localPosition.x, rightWall.localPosition.y, endWall.localPosition.z - (endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z))/2);
			rightWall.localScale = new Vector3(endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z), rightWall.localScale.y, rightWall.localScale.z);
			floor.localPosition = new Vector3(floor.localPosition.x, floor.localPosition.y, (endWall.localPosition.z + startWall.localPosition.z)/2);
			floor.localScale = new Vector3(floor.localScale.x, endWall.localPosition.z + Mathf.Abs(startWall.localPosition.z), floor.localScale.z);
			floor.GetComponent<Renderer>().material.mainTextureScale = new Vector2(floor.localScale.x/floorInitialScale.x, floor.localScale.y/floorInitialScale.y);
		}

		void Awake()
		{
			playerPos = Global.Hero.transform;
			moveSpeed = Global.Hero.movement.movement.WalkSpeed;
			floorMatScale = floor.GetComponent<Renderer>().material.mainTextureScale;
			floorInitialScale = floor.localScale;
			wallInitialPosition = endWall.position;
		}

        void FixedUpdate()
        {
            if (!complete)
            {
				// The range between the buffer and buffer + 2 is a dead zone. With bufferSize 20,
				// a gap of 20 expands, 23 shrinks and 21 leaves the wall alone, so the wall does
				// not move back and forth every step.
				if (endWall.position.z - playerPos.position.z <= bufferSize)
				{
					ExpandWall();
				}
				else if (endWall.position.z - playerPos.position.z > bufferSize + 2)
				{
					// Shrinking stops once the end wall is back at its starting world z, so the
					// room never gets shorter than it was at the start.
					if (endWall.position.z > wallInitialPosition.z)
					{
						ShrinkWall();
					}
				}
            }
        }

		void Start ()
		{
			StartTutorial();		
		}
	} // class SprintRoom
} // namespace FendaTo.TextQuest
