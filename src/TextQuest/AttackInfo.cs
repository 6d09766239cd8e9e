/*
 * Value type that holds transforms, UI areas, timing values and a word list for one attack.
 * Assigning it copies the struct, but the copy still refers to the same list.
 */
namespace FendaTo.TextQuest
{
	public struct AttackInfo
	{
		public UnityEngine.Transform chargePos;
		public UnityEngine.Transform executePos;
		public UnityEngine.Transform chargeCameraPos;
		public UnityEngine.Transform executionCameraPos;

		public UnityEngine.RectTransform inactiveArea;
		public UnityEngine.RectTransform activeArea;

		public float executionStart;
		public float executionDuration;
		public float executionEnd;
		public float duration;
		public float fadeIn;
		public float fadeOut;
		public System.Collections.Generic.List<string> words;
	}
}
