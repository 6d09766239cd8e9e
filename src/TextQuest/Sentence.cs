using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Our sentence class that holds the player's input for processing in TextQuest.
	/// </summary>
	public class Sentence
	{
		/// <summary>
		/// Create a new sentence.
		/// </summary>
		public Sentence()
		{
			// This builds a separate Sentence and discards it; this instance keeps only the field
			// initialisers, which set the same defaults.
			new Sentence(new List<TQWord>());
		}

		/// <summary>
		/// Create a new sentence from a list of input words.
		/// </summary>
		/// <param name="_sentence">List of input words.</param>
		public Sentence(List<TQWord> _sentence)
		{
			// The list is stored, not copied, so later changes by the caller show up in this
			// sentence.
			sentence = _sentence;
			directObjects = new List<InteractiveObject>();
			indirectObjects = new List<InteractiveObject>();
			indirectObject = null;
			doAdjectives = new List<TQWord>();
			ioAdjectives = new List<TQWord>();
			verb = null;
			direction = null;
			determiner = null;
			// Quantity defaults to 1 so a sentence with no number acts on a single object.
			quantity = 1;
		}

		/// <summary>
		/// Holds our sentence which contains individual words.
		/// </summary>
		public List<TQWord> sentence = new List<TQWord>();

		/// <summary>
		/// Holds our direct objects.
		/// </summary>
		public List<InteractiveObject> directObjects = new List<InteractiveObject>();

		/// <summary>
		/// Holds our indirect objects.
		/// </summary>
		public List<InteractiveObject> indirectObjects = new List<InteractiveObject>();

		/// <summary>
		/// The indirect object of the sentence.
		/// </summary>
		public InteractiveObject indirectObject;

		/// <summary>
		/// Holds our direct adjectives.
		/// </summary>
		public List<TQWord> doAdjectives = new List<TQWord>();

		/// <summary>
		/// Holds our indirect adjectives.
		/// </summary>
		public List<TQWord> ioAdjectives = new List<TQWord>();

		public TQWord verb;

		public TQWord direction;

		public TQWord determiner;

		public int quantity = 1;

		public bool isConversation;

		/// <summary>
		/// Gets the value of our sentence as a string.
		/// </summary>
		public string Value
		{
			get
			{
				string result = string.Empty;
				for (int i = 0; i < sentence.Count; i++)
				{
					// Every word is followed by a space, so the result ends with a trailing space
					// and is empty for no words.
					result += sentence[i].word + " ";
				}

				return result;
			}
		}

		/// <summary>
		/// Gets the final direct object of our sentence.
		/// </summary>
		public InteractiveObject DirectObject
		{
			get
			{
				if (directObjects.Count == 0)
				{
					return null;
				}
				
				// Both branches yield the last element, so the most recently added object is the
				// direct object.
				return directObjects.Count == 1 ? 
					directObjects[0] : 
					directObjects[directObjects.Count - 1];
			}
		}

		/// <summary>
		/// Sets one or more objects for use in our sentence.
		/// </summary>
		/// <param name="objects">One or more InteractiveObject to add.</param>
		public void SetDirectObjects(params InteractiveObject[] objects)
		{
			// Appends to the existing list; earlier objects remain.
			foreach (InteractiveObject obj in objects)
			{
				directObjects.Add(obj);
			}
		}

		/// <summary>
		/// Sets one or more secondary objects for use in our sentence.
		/// </summary>
		/// <param name="objects">One or more InteractiveObject to add.</param>
		public void SetIndirectObjects(params InteractiveObject[] objects)
		{
			foreach (InteractiveObject obj in objects)
			{
				indirectObjects.Add(obj);
			}
		}
	}
}
