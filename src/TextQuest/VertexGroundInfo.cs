/*
 * One inspector entry for VertexGround, pairing a ground type with the vertex colour that selects
 * it and a fall message.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class VertexGroundInfo 
	{
		public GroundType type;
		public Color color = Color.red;
		public string fallMessage = "The ground might not like you, but you were dying to meet it.";
	}
}
