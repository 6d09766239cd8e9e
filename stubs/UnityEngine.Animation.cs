// Plain stand-in for the Unity engine's animation system (Animator, its controller asset and
// state machine behaviours): parameters are kept by name, no clip is sampled; the controller lists
// states (the first is the default) with their behaviours and simple transitions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public struct AnimatorStateInfo
	{
		internal int hash;
		public int shortNameHash { get { return hash; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash; }
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>Stand-in only: the states; the first one is entered when the animator starts.</summary>
		public List<State> states = new List<State>();

		/// <summary>Stand-in only: a state with the behaviours attached to it.</summary>
		public class State
		{
			public string name = string.Empty;
			public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			public List<Transition> transitions = new List<Transition>();
		}

		/// <summary>Stand-in only: moves to state <c>to</c> on the first update where <c>when</c> holds (always when null).</summary>
		public class Transition
		{
			public string to = string.Empty;
			public Func<Animator, bool> when;
		}

		internal State Find(string name) { return states.Find(s => s.name == name); }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		private RuntimeAnimatorController controller;
		private readonly Dictionary<string, float> values = new Dictionary<string, float>();
		[NonSerialized] private RuntimeAnimatorController.State current;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { if (controller != value) { controller = value; current = null; values.Clear(); } }
		}

		public void SetBool(string name, bool value) { values[name] = value ? 1f : 0f; }
		public bool GetBool(string name) { return GetFloat(name) != 0f; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { float v; return values.TryGetValue(name, out v) ? v : 0f; }
		public void SetInteger(string name, int value) { values[name] = value; }
		public int GetInteger(string name) { return (int)GetFloat(name); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { hash = current == null ? 0 : StringToHash(current.name) };
		}

		/// <summary>CRC-32 of the name, as Unity hashes state and parameter names.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return (int)~crc;
		}

		private void Enter(RuntimeAnimatorController.State state)
		{
			current = state;
			foreach (var b in state.behaviours.ToArray()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		private void Leave()
		{
			foreach (var b in current.behaviours.ToArray()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
			current = null;
		}

		// The state machine starts over in its default state when re-enabled, as in Unity.
		private void OnDisable() { current = null; }

		private void Update()
		{
			if (controller == null || controller.states.Count == 0) return;
			if (current == null) Enter(controller.states[0]);
			else
			{
				var t = current.transitions.Find(x => x.when == null || x.when(this));
				var next = t == null ? null : controller.Find(t.to);
				if (next != null) { Leave(); Enter(next); }
			}
			if (current != null)
				foreach (var b in current.behaviours.ToArray()) b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);
		}
	}
}
